// Stand-in for Media Center's list model.
using System.Collections;

namespace Microsoft.MediaCenter.UI
{
    public class ArrayListDataSet : ArrayList
    {
        public ArrayListDataSet(ModelItem owner)
        {
        }
    }
}
