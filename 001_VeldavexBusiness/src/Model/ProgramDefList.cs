using System.Collections.Generic;

namespace Veldavex.Business.Model
{
    public partial class ProgramDefList : List<ProgramDef>
    {
    }
}
