// Stand-in for Media Center's environment: a dialog is shown as text on the host's output.
using System.IO;

namespace Microsoft.MediaCenter
{
    public class MediaCenterEnvironment
    {
        private readonly TextWriter _output;

        public MediaCenterEnvironment(TextWriter output)
        {
            _output = output;
        }

        public void Dialog(string text, string caption, DialogButtons buttons, int timeout, bool isModal)
        {
            _output.WriteLine("[{0}] {1} ({2})", caption, text, buttons);
        }
    }
}
