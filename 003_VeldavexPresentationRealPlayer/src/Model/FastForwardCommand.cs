namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Skips forward.
    /// </summary>
    public class FastForwardCommand : ICommand
    {
    }
}
