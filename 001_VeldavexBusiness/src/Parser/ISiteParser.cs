using Veldavex.Business.Model;
using Veldavex.Business.Services;

namespace  Veldavex.Business.Parser
{
    /// <summary>
    /// Parses data from the normalized abstract
    /// data type into a specific class of objects
    /// </summary>
    public interface ISiteParser
    {
        #region Methods


        #region Parsing

        /// <summary>
        /// Callers cast the result by parser type: LoginDef for login, ProgramDefList for day and
        /// live.
        /// </summary>
        object Parse(SiteResponse response);
        #endregion

        #endregion
    }

    /// <summary>
    /// Picks the parser implementation. Keep it in step with TransformType, where an XSLT exists.
    /// </summary>
    public enum SiteParserType
    {
        /// <summary>
        /// Used for logging in
        /// </summary>
        Login,

        /// <summary>
        /// Used for parsing a given day channel 
        /// program schedule
        /// </summary>
        Day,

        /// <summary>
        /// Parser for TV programm
        /// </summary>
        TvProg,
        Live
    }
}
