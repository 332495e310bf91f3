/*
 * Keeps a static table that maps each command type to an app-command code and a handler.
 * RegisterBinding fills the table, and the two dispatchers read it: one looks up the command
 * object's runtime type, the other scans the table for a matching code.
 */
using System;
using System.Collections.Generic;
using Veldavex.Presentation.RealPlayer.Model;

namespace Veldavex.Presentation.RealPlayer.Controller
{
    /// <summary>
    /// Binds each command type and its app-command code to a handler.
    /// </summary>
    internal static class CommandManager
    {
        private class Binding
        {
            public Int16 Code;
            public CommandDelegate Handler;
        }

        private static readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();

        /// <summary>
        /// Binds the command's type, replacing an earlier binding of that type.
        /// </summary>
        public static void RegisterBinding(ICommand command, Int16 code, CommandDelegate handler)
        {
            _bindings[command.GetType()] = new Binding { Code = code, Handler = handler };
        }

        public static void DispatchCommand(object sender, ICommand command, CommandArgs e)
        {
            Binding binding;
            // A null command or a type that was never registered does nothing.
            if (command != null && _bindings.TryGetValue(command.GetType(), out binding))
            {
                binding.Handler(sender, e);
            }
        }

        public static void DispatchCommand(object sender, Int16 code, CommandArgs e)
        {
            // When several bindings share a code, only the first one the scan meets runs; an
            // unknown code does nothing.
            foreach (Binding binding in _bindings.Values)
            {
                if (binding.Code == code)
                {
                    binding.Handler(sender, e);
                    return;
                }
            }
        }
    }
}
