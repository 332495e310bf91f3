/*
 * Registers or unregisters a Media Center application during setup by running the Windows
 * RegisterMCEApp.exe tool on a Registration.xml found in the install folder. Install and Uninstall
 * both go through MceInstall, which first deletes two fixed Media Center extensibility registry
 * keys, then runs the tool and waits for it. A non-zero exit code from the tool is thrown as an
 * InstallException. ApplicationPath finds the install folder from the registry, or falls back to
 * the folder of the running assembly.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using System.Security.Permissions;
using Microsoft.MediaCenter.UI;
using Microsoft.MediaCenter;
using Microsoft.Win32;

namespace Veldavex.Presentation.MediaCenter
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as installutil, and setup custom actions, find
    /// and run this class.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class InstallerClass : Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        public InstallerClass()
        {
            InitializeComponent();
        }

        private void MceInstall(bool install)
        {
            // For a folder C:\App this gives /allusers "C:\App\Registration.xml", and uninstall
            // adds " /u" to the end.
            string args = string.Format("/allusers \"{0}\"", Path.Combine(ApplicationPath, "Registration.xml"));

            // Build the path to the MCE Registration Exe
            string mceRegExe = Path.Combine(Environment.GetEnvironmentVariable("windir"), @"ehome\RegisterMCEApp.exe");

            if (!install)
            {
                args = args + " /u";
            }
            // Both install and uninstall clear these keys first, and DeleteSubKey with false does
            // not throw when a key is already gone.
            RemovePreviousRegistryKeys();
            // Install or Uninstall waits for the registration tool, and fails if the tool does.
            using (Process process = System.Diagnostics.Process.Start(mceRegExe, args))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InstallException(string.Format("{0} {1} exited with code {2}.", mceRegExe, args, process.ExitCode));
                }
            }
        }


        public override void Install(System.Collections.IDictionary stateSaver)
        {
            MceInstall(true);
            // Registration runs before base.Install, so if the tool fails the exception skips the
            // base call.
            base.Install(stateSaver);
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            MceInstall(false);
            base.Uninstall(savedState);
        }

        public static string ApplicationPath
        {
            get
            {
                // The native registry path is read first, then the Wow6432Node path. A value that
                // is missing or not a string becomes null.
                string result = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Cyvedex Technology\Veldavex", "InstallLocation", null) as string;
                if (result == null)
                {
                    result = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Cyvedex Technology\Veldavex", "InstallLocation", null) as string;
                }
                if (result != null)
                {
                    return result;
                }
                // CodeBase is a file URI, and LocalPath turns it into a normal path whose folder
                // is used.
                Uri uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
                return System.IO.Path.GetDirectoryName(uri.LocalPath);
            }
        }

        private void RemovePreviousRegistryKeys()
        {
            //Remove application
            string reg = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Extensibility\Applications\{322836fe-cefc-49df-b1e9-7d2ceb4a4008}";
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(reg, false);

            //Remove entry points
            reg = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Extensibility\Entry Points\{26b07b9a-339a-476f-b066-147d938d32e2}";
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(reg, false);
        }
    }
}
