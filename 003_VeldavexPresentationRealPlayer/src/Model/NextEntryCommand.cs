namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Goes to the next entry.
    /// </summary>
    public class NextEntryCommand : ICommand
    {
    }
}
