namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Goes to the previous entry.
    /// </summary>
    public class PreviousEntryCommand : ICommand
    {
    }
}
