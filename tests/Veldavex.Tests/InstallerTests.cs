using System;
using System.Collections;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Veldavex.Presentation.MediaCenter;
using Xunit;

namespace Veldavex.Tests
{
    public class InstallerTests
    {
        private const string Extensibility = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Extensibility\";

        private static readonly string[] Keys =
        {
            Extensibility + @"Applications\{322836fe-cefc-49df-b1e9-7d2ceb4a4008}",
            Extensibility + @"Entry Points\{26b07b9a-339a-476f-b066-147d938d32e2}"
        };

        private static bool Registered(bool expected)
        {
            return Keys.All(key => (Registry.LocalMachine.OpenSubKey(key) != null) == expected);
        }

        [Fact]
        public void InstallRegistersTheAddInAndUninstallRemovesIt()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Veldavex.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            Environment.SetEnvironmentVariable("windir", Path.Combine(root, "stubs", "RegisterMCEApp", "bin", "windir"));

            new InstallerClass().Install(new Hashtable());
            Assert.True(Registered(true));

            new InstallerClass().Uninstall(new Hashtable());
            Assert.True(Registered(false));
        }
    }
}
