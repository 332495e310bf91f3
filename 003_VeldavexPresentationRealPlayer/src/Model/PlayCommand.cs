namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Plays VideoUrl; sent again while playing, it toggles the zoom.
    /// </summary>
    public class PlayCommand : ICommand
    {
        public string VideoUrl { get; set; }
    }
}
