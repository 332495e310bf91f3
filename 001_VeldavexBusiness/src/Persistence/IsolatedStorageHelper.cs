/*
 * Copies text between a caller's stream and a file in the Veldavex folder of the user-and-assembly
 * isolated store. Save rewinds the source, reads it to the end and overwrites the file. Load reads
 * the file into the output stream and rewinds that stream. This lets PersistanceManager serialize
 * into a stream before saving and deserialize right after loading.
 */
using System.IO;
using Veldavex.Business.Logging;
using System.IO.IsolatedStorage;

namespace Veldavex.Business.Persistence
{
    class IsolatedStorageHelper
    {
        private const string IsolatedStorageFolderName = "Veldavex";

        public static void Save(string fileName, Stream stream)
        {
            // For example, VeldavexMomento$SessionDef.xml becomes
            // Veldavex\VeldavexMomento$SessionDef.xml inside the store.
            string filename = Path.Combine(IsolatedStorageFolderName, fileName);
            using (IsolatedStorageFile file = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly,
                                                                           null, null))
            {
                file.CreateDirectory(IsolatedStorageFolderName);
                // FileMode.Create replaces any earlier file, so only the latest save is kept.
                using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(filename, FileMode.Create, file))
                {
                    using (StreamWriter writer = new StreamWriter(isfs))
                    {
                        StreamReader reader = new StreamReader(stream);
                        // Rewinding before ReadToEnd reads everything the caller wrote, not the
                        // empty tail after its position.
                        stream.Seek(0, SeekOrigin.Begin);
                        string xmlData = reader.ReadToEnd();
                        writer.Write(xmlData);
                        writer.Flush();
                        LogManager.Trace("Save from isolated storage " + filename);
                    }
                }
            }
        }

        public static void Load(string fileName, Stream output)
        {
            // The FileMode.Open below fails when nothing has been saved under this name.
            string filename = Path.Combine(IsolatedStorageFolderName, fileName);
            using (IsolatedStorageFile file = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly,
                                                                           null, null))
            using (IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(filename, FileMode.Open, file))
            {
                using (StreamReader reader = new StreamReader(isfs))
                {
                    StreamWriter writer = new StreamWriter(output);
                    string xmlData = reader.ReadToEnd();
                    writer.Write(xmlData);
                    writer.Flush();
                    // Rewound so the caller reads the loaded content from its start.
                    output.Seek(0, SeekOrigin.Begin);
                    LogManager.Trace("Loaded from isolated storage " + filename);
                }
            }
        }
    }
}
