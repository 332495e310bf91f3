namespace Veldavex.Business.Logging
{
    /// <summary>
    /// For which kind
    /// the file is used
    /// </summary>
    public enum LoggingSource
    {
        /// <summary>
        /// Selects which log file an entry is written to.
        /// </summary>
        Debug,
        Error,
        Warning,
        Trace
    }
}
