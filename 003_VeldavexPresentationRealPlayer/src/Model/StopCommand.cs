namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Stops playback and ends the player.
    /// </summary>
    public class StopCommand : ICommand
    {
    }
}
