using System.Collections.Generic;

namespace Veldavex.Business.Model
{
    public class ProgramDefList : List<ProgramDef>
    {
    }
}
