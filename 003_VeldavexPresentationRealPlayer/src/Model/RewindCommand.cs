namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Skips back.
    /// </summary>
    public class RewindCommand : ICommand
    {
    }
}
