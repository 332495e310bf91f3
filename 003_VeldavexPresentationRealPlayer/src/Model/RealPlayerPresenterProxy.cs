namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Hands commands to the player: StartCommand once it is shown, the others through Command.
    /// </summary>
    public class RealPlayerPresenterProxy
    {
        internal event CommandDelegate Command;

        public ICommand StartCommand { get; set; }

        public void SendCommand(ICommand command)
        {
            if (Command != null)
            {
                Command(this, new CommandArgs(command));
            }
        }
    }
}
