// Stand-in for Media Center's RegisterMCEApp.exe, which cannot be had here. Given
// /allusers "<Registration.xml>" it writes the application and entry-point keys the file names
// under Media Center's Extensibility key; with /u it removes them.
using System;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

namespace Veldavex.Stubs.RegisterMCEApp
{
    public static class Program
    {
        private const string Extensibility = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Extensibility\";

        public static void Main(string[] args)
        {
            bool uninstall = args.Contains("/u");
            var registration = new XmlDocument();
            // /allusers is skipped and ignored, so keys always go under HKLM, whereas
            // RegisterMCEApp.exe without /allusers registers for the current user only.
            registration.Load(args.First(arg => arg != "/allusers" && arg != "/u"));

            var application = (XmlElement)registration.SelectSingleNode("application");
            Register(@"Applications\", application, null, uninstall);
            foreach (XmlElement entryPoint in application.SelectNodes("entrypoint"))
            {
                Register(@"Entry Points\", entryPoint, application.GetAttribute("id"), uninstall);
            }
        }

        private static void Register(string folder, XmlElement element, string applicationId, bool uninstall)
        {
            string key = Extensibility + folder + element.GetAttribute("id");
            if (uninstall)
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
                Console.WriteLine("Removed HKLM\\" + key);
                return;
            }

            using (RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(key))
            {
                foreach (XmlAttribute attribute in element.Attributes)
                {
                    registryKey.SetValue(attribute.Name, attribute.Value);
                }
                if (applicationId != null)
                {
                    registryKey.SetValue("AppId", applicationId);
                }
            }
            Console.WriteLine("Registered HKLM\\" + key);
        }
    }
}
