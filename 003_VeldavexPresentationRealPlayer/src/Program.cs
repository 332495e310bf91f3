/*
 * Launches a Windows Forms video player for a URL given on the command line. Main wraps the first
 * argument in a PlayCommand, stores it as the start command on a presenter proxy, and passes that
 * proxy to a controller that shows the player. ApplicationPath separately resolves an install
 * directory from the registry and otherwise falls back to the folder of the running assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Veldavex.Presentation.RealPlayer.Controller;
using Veldavex.Presentation.RealPlayer.View;
using Veldavex.Presentation.RealPlayer.Model;

namespace Veldavex.Presentation.RealPlayer
{
    public static class Program
    {
        #region Properties

        public static string ApplicationPath
        {
            get
            {
                var regInstallPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Cyvedex Technology\Veldavex",
                                                       "InstallLocation",
                                                       null) as string;
                // When the native registry view has no value, the lookup is retried under
                // Wow6432Node, where Windows keeps the keys of 32-bit programs on 64-bit systems.
                if (regInstallPath == null)
                {
                    regInstallPath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Cyvedex Technology\Veldavex",
                                                       "InstallLocation",
                                                       null) as string;
                }
                if (regInstallPath != null)
                {
                    return regInstallPath;
                }

                // CodeBase is a file URI, so LocalPath turns it into a plain path before its
                // directory is taken.
                var uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(uri.LocalPath);
            }
        }

        #endregion
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        /// <param name="args">The video URL to play.</param>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var proxy = new RealPlayerPresenterProxy();
            // At least one argument is required; with none, args[0] throws before any window is
            // created.
            proxy.StartCommand = new PlayCommand { VideoUrl = args[0] };
            new RealPlayerController(proxy).ShowPlayer();
        }
    }
}
