// Stand-in for Media Center's command: what a view invokes.
using System;

namespace Microsoft.MediaCenter.UI
{
    public class Command : ModelItem
    {
        public event EventHandler Invoked;

        /// <summary>
        /// What the host does when the viewer selects the command.
        /// </summary>
        public void Invoke()
        {
            if (Invoked != null)
            {
                Invoked(this, EventArgs.Empty);
            }
        }
    }
}
