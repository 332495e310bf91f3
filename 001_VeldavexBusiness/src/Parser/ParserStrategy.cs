/*
 * Maps a SiteParserType to a new parser instance on every call; any value without a case throws
 * ArgumentOutOfRangeException naming the type parameter, before any parser is created.
 */
using System;

namespace Veldavex.Business.Parser
{
    public class ParserStrategy
    {
        public static ISiteParser CreateParser(SiteParserType type)
        {
            switch (type)
            {
                case SiteParserType.Login:
                    return new LoginSiteParser();
                case SiteParserType.TvProg:
                    return new TvProgramSiteParser();
                case SiteParserType.Live:
                    return new LiveParser();
                case SiteParserType.Day:
                    return new DaySiteParser();
                

                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
