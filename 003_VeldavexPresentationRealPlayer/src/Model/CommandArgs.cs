using System;

namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Carries the command to its handler; Command is null for a hardware key.
    /// </summary>
    public class CommandArgs : EventArgs
    {
        public CommandArgs(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; private set; }
    }

    /// <summary>
    /// Handler shape taking a sender and CommandArgs; internal, so only this assembly can use it.
    /// </summary>
    internal delegate void CommandDelegate(object sender, CommandArgs e);
}
