using System;
using System.Globalization;
using Veldavex.Business;
using Veldavex.Business.Model;

namespace Veldavex.Examples.SiteClient
{
    /// <summary>
    /// Calls the library's site jobs for a day and prints what comes back, one line a programme;
    /// given a user name and password, it also logs in, keeps the session and checks the version.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// SiteClient.exe &lt;yyyy-MM-dd&gt; [user password]
        /// </summary>
        public static void Main(string[] args)
        {
            DateTime day = args.Length > 0 ? DateTime.ParseExact(args[0], "yyyy-MM-dd", CultureInfo.InvariantCulture) : DateTime.Today;
            SiteManager site = SiteManager.Instance;

            if (args.Length > 2)
            {
                Console.WriteLine("Login: {0}", site.Login(args[1], args[2]));
                site.SaveSession();
                site.LoadSession();
                Console.WriteLine("Session saved and loaded, authenticated: {0}", site.IsAuthenticated);
            }

            Print("Day", site.GetDay(day));
            Print("News", site.GetNews(day));
            Print("Latest news", site.GetLatestNews());
            Print("TV guide", site.GetTvProgram(day));
            Print("Latest", site.GetLatest(new PagingInformation(0)));
            Print("Live", site.GetLive());

            Console.WriteLine("Newer version: {0}", site.CheckVersion());
            site.Logout();
            Console.WriteLine("Logged out, authenticated: {0}", site.IsAuthenticated);
        }

        private static void Print(string title, ProgramDefList programs)
        {
            Console.WriteLine("== {0}: {1}", title, programs.Count);
            foreach (ProgramDef program in programs)
            {
                Console.WriteLine("{0:yyyy-MM-dd HH:mm} | {1} | {2} | {3} | {4} | {5}", program.Date, program.Channel,
                    program.Name, program.Length, program.VideoUrl, (program.Description ?? string.Empty).Replace("\r\n", " / "));
            }
        }
    }
}
