/*
 * Finds the install folder, loads XSLT stylesheets from a file or a string, and stores one
 * XML-serialized object per type in isolated storage. Saving serializes into a memory stream that
 * is handed to IsolatedStorageHelper.Save. Loading fills a memory stream through
 * IsolatedStorageHelper.Load, which rewinds it, and then deserializes from it. The file name comes
 * from the type's short name, so objects of the same type share one file and each save replaces
 * the last. Instance is the shared object callers use.
 */
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System;

namespace Veldavex.Business.Persistence
{
    public class PersistanceManager
    {
        private const string VeldavexMomentoName = "VeldavexMomento";
        private const string VeldavexMomentoExtension = "xml";

        public static readonly PersistanceManager Instance = new PersistanceManager();

        public static string ApplicationPath
        {
            get
            {
                // Tries the Software key, then its Wow6432Node copy, and falls back to the
                // executing assembly's folder only when both lack a string InstallLocation.
                var path = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Cyvedex Technology\Veldavex", "InstallLocation", null) as string;

                if (path == null)
                {
                    path = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Cyvedex Technology\Veldavex", "InstallLocation", null) as string;    
                }

                if (path != null)
                {
                    return path;
                }

                // CodeBase is a URI, so it is converted to a local path before its directory is
                // taken.
                Uri uri = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(uri.LocalPath);    
            }
        }
        

        public XslCompiledTransform LoadStyleSheetFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    XslCompiledTransform stylesheet = new XslCompiledTransform();
                    StringReader tr = new StringReader(reader.ReadToEnd());
                    XmlTextReader xtr = new XmlTextReader(tr);
                    // Neither the reader nor Load gets a resolver, so external references in the
                    // stylesheet are not fetched.
                    xtr.XmlResolver = null;
                    stylesheet.Load(xtr, null, null);
                    return stylesheet;
                }
            }
        }

        /// <summary>
        /// Works like LoadStyleSheetFile, but the stylesheet text is passed in, as TransformManager
        /// does with embedded resource strings.
        /// </summary>
        public XslCompiledTransform LoadStyleSheet(string resourceString)
        {
            XslCompiledTransform stylesheet = new XslCompiledTransform();
            StringReader tr = new StringReader(resourceString);
            XmlTextReader xtr = new XmlTextReader(tr);
            xtr.XmlResolver = null;
            stylesheet.Load(xtr, null, null);
            return stylesheet;
        }

        public void SaveIsolatedStorage(object data)
        {
            // load the file via serializer
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    // data must not be null, since its runtime type picks both the serializer and
                    // the file name.
                    XmlSerializer serializer = new XmlSerializer(data.GetType());
                    serializer.Serialize(writer, data);
                    
                    // For example, a SessionDef is stored as VeldavexMomento$SessionDef.xml.
                    string mementoName = GetMementoName(data.GetType().Name);
                    IsolatedStorageHelper.Save(mementoName, stream);
                }
            }
        }
        
        public object LoadIsolatedStorage(Type dataType)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                string mementoName = GetMementoName(dataType.Name);
                IsolatedStorageHelper.Load(mementoName, stream);

                XmlSerializer serializer = new XmlSerializer(dataType);
                // Reads from the start because Load rewound the stream; the caller casts the
                // returned object.
                return serializer.Deserialize(stream);
            }
        }

        private static string GetMementoName(string suffix)
        {
            return string.Format("{0}${1}.{2}", VeldavexMomentoName, suffix, VeldavexMomentoExtension);
        }
    }
}
