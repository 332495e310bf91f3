// Stand-in for the TV video site and its version service, which cannot be had here: a console
// program that serves SiteServer on the port it is given until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace Veldavex.Stubs.Site
{
    public static class Program
    {
        /// <summary>
        /// Site.exe &lt;port&gt; [latest version]
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site.xml");
            using (var server = new SiteServer(port, data))
            {
                if (args.Length > 1)
                {
                    server.LatestVersion = args[1];
                }
                server.Start();
                Console.WriteLine("Site stand-in on http://127.0.0.1:{0}/ (latest version {1})", port, server.LatestVersion);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
