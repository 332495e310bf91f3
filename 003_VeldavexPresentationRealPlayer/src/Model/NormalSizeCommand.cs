namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Shows the player in a normal window.
    /// </summary>
    public class NormalSizeCommand : ICommand
    {
    }
}
