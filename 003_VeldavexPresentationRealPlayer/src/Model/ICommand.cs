namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// A player command; CommandManager binds each command type to its handler.
    /// </summary>
    public interface ICommand
    {
    }
}
