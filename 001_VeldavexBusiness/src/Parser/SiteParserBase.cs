/*
 * Gives parsers optional hooks with empty default bodies, which TvProgramSiteParser calls before
 * normalizing and after transforming.
 */
using Veldavex.Business.Model;

namespace Veldavex.Business.Parser
{
    public abstract class SiteParserBase
    {
        public virtual void Preprocessor(RawDataDef data)
        {
        }
        
        public virtual void Postprocessor(XmlDataDef data)
        {
        }
    }
}
