namespace Veldavex
{
    /// <summary>
    /// Different XSLT transforms
    /// </summary>
    public enum TransformType
    {
        /// <summary>
        /// Used for parsing a given day channel 
        /// program schedule
        /// </summary>
        Day,

        /// <summary>
        /// Used for parsing the login site
        /// </summary>
        Login,

        /// <summary>
        /// Used for parsing TV programm by categories
        /// </summary>
        TvProg,

        /// <summary>
        /// Used for parsing live pages
        /// </summary>
        Live
    }
}
