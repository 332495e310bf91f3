// Stand-in for RealPlayer's play state event.
namespace AxRealAudioObjects
{
    public delegate void DRealAudioEvents_OnPlayStateChangeEventHandler(object sender, DRealAudioEvents_OnPlayStateChangeEvent e);

    public class DRealAudioEvents_OnPlayStateChangeEvent
    {
        public int lNewState;

        public DRealAudioEvents_OnPlayStateChangeEvent(int newState)
        {
            lNewState = newState;
        }
    }
}
