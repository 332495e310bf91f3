/*
 * Named list type for the ProgramDef items built by TvProgramSiteParser.
 */
using System.Collections.Generic;

using Veldavex.Business.Logging;

namespace Veldavex.Business.Model
{
    public class ProgramDefList : List<ProgramDef>
    {
    }
}
