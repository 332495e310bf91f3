namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Shows the player full screen.
    /// </summary>
    public class FullScreenCommand : ICommand
    {
    }
}
