/*
 * Writes timestamped lines to log files, one file for each LoggingSource, kept in a folder named
 * after that source under a store directory. The static constructor fixes the store from the
 * LoggingStore setting, or a temp-folder fallback, before any call runs. Each public method, such
 * as Error or Trace, goes through WriteMessage. WriteMessage fetches the cached writer for its
 * source or creates one on first use, so a source's file name is set by the time of its first
 * message and later lines append to that file. Writers live in a static dictionary shared by all
 * callers until Dispose closes them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;

namespace Veldavex.Business.Logging
{
    public class LogManager
    {

        static LogManager()
        {
            _writers = new Dictionary<LoggingSource, StreamWriter>();

            string logging = ConfigurationManager.AppSettings["LoggingStore"];
            if (string.IsNullOrEmpty(logging))
            {
                // With no setting, logs go under a Veldavex folder in the user's temp path.
                logging = Path.Combine(Path.GetTempPath(), "Veldavex");
            }

            _store = logging;
        }

        ~LogManager()
        {
            Dispose(true);
        }

        /// <summary>
        /// Closes every cached writer, but only when disposing is true; the dictionary keeps the
        /// closed writers, so later messages for those sources still find them cached.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var writer in _writers.Values)
                {
                    writer.Close(); 
                }
            }
        }
        
        public static void Debug(string message)
        {
            WriteMessage(LoggingSource.Debug, message);
        }

        public static void Warning(string message)
        {
            WriteMessage(LoggingSource.Warning, message);
        }

        public static void Trace(string message)
        {
            WriteMessage(LoggingSource.Trace, message);
        }
        
        /// <summary>
        /// Prints an error message to the log.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void Error(string message)
        {
            WriteMessage(LoggingSource.Error, message);   
        }

        /// <summary>
        /// Prints an error message for the specified exception to the log.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public static void Error(Exception ex)
        {
            WriteMessage(LoggingSource.Error, ex.ToString());
        }

        private static StreamWriter CreateSource(LoggingSource source)
        {
            // LoggingFilenameFormat can be customized to make each log a unique file.
            string format = ConfigurationManager.AppSettings["LoggingFilenameFormat"];
            if (string.IsNullOrEmpty(format))
            {
                format = "{0:yyyyMMddHHmmss}.log";
            }

            // The file sits in a subfolder named by the enum value, such as Error under the store,
            // and the default format gives a 14-digit year-to-second stamp, so the name is fixed
            // when the writer is created.
            string filepath = Path.Combine(_store, source + @"\" + string.Format(format, DateTime.Now));
            try
            {
                if (!Directory.Exists(_store))
                {
                    Directory.CreateDirectory(_store);
                }
                
                if (!Directory.Exists(Path.GetDirectoryName(filepath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filepath));
                }
            
                // Append mode keeps earlier lines if the same name comes up again, and AutoFlush
                // puts each line on disk as it is written.
                var writer = new StreamWriter(new FileStream(filepath, FileMode.Append, FileAccess.Write));
                writer.AutoFlush = true;
                _writers.Add(source, writer);
                return writer;
            }
            catch (SecurityException e)
            {
                // Only a SecurityException is wrapped, with the path and assembly location added;
                // IO errors pass through unchanged.
                throw new ApplicationException(string.Format("Cannot create {0}. Assembly: {1}",filepath, 
                    Assembly.GetExecutingAssembly().CodeBase), e);
            }
        }

        private static StreamWriter GetWriterOrCreate(LoggingSource source)
        {
            if (_writers.ContainsKey(source))
            {
                return _writers[source];
            }

            return CreateSource(source);
        }

        private static void WriteMessage(LoggingSource source, string message)
        {
            StreamWriter writer = GetWriterOrCreate(source);
            // Lines are dropped without notice when the base stream no longer reports that it can
            // write.
            if (writer.BaseStream.CanWrite)
            {
                writer.WriteLine(string.Format("[{0:G}] {1}", DateTime.Now, message));   
            }
        }
        
        private static readonly Dictionary<LoggingSource, StreamWriter> _writers;
        private static readonly string _store;
    }
}
