namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Pauses or resumes playback.
    /// </summary>
    public class PauseCommand : ICommand
    {
    }
}
