// Stand-in for RealPlayer's error event.
namespace AxRealAudioObjects
{
    public delegate void DRealAudioEvents_OnErrorMessageEventHandler(object sender, DRealAudioEvents_OnErrorMessageEvent e);

    public class DRealAudioEvents_OnErrorMessageEvent
    {
        public string pErrorString;

        public DRealAudioEvents_OnErrorMessageEvent(string errorString)
        {
            pErrorString = errorString;
        }

        public override string ToString()
        {
            return pErrorString;
        }
    }
}
