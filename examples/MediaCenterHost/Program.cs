/*
 * Acts as the Media Center host for the add-in from the command line. It reads Registration.xml
 * beside the executable, creates the type named by the entry point's addin attribute, and
 * initializes and launches it with a host whose dialogs print to the console. It then invokes each
 * menu category in turn, chooses the filter whose description matches the channel argument, and
 * pages forward and back. After each step it prints whatever page the session now holds. Show
 * reads the session's Current state, so it has to run after a step that opens a page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;
using Veldavex.Presentation.MediaCenter;

namespace Veldavex.Examples.MediaCenterHost
{
    /// <summary>
    /// Does the host's part: starts the add-in that Registration.xml names, prints each page and
    /// dialog it is shown, and acts as a viewer would.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// MediaCenterHost.exe [channel]
        /// </summary>
        public static void Main(string[] args)
        {
            string channel = args.Length > 0 ? args[0] : "Первый";
            var registration = new XmlDocument();
            registration.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Registration.xml"));
            var entryPoint = (XmlElement)registration.SelectSingleNode("application/entrypoint");

            // Passing true makes Type.GetType throw when the named type cannot be loaded, instead
            // of returning null.
            object addIn = Activator.CreateInstance(Type.GetType(entryPoint.GetAttribute("addin"), true));
            ((IAddInModule)addIn).Initialize(new Dictionary<string, object>(), new Dictionary<string, object>());
            ((IAddInEntryPoint)addIn).Launch(new AddInHost(new MediaCenterEnvironment(Console.Out)));
            // Launch is expected to open the menu, and Show returns null for the menu.
            Show();

            foreach (MenuCategory category in (IList)HistoryOrientedPageSession.Current.Properties["Categories"])
            {
                Console.WriteLine("> {0}", category.Title);
                category.Invoke();
                ProgramPage page = Show();
                // A page without filters also skips the paging below, because continue moves
                // straight to the next category.
                if (page.Filters == null)
                {
                    continue;
                }

                // Each option whose description equals the channel is chosen and shown; when none
                // matches, the page stays as it was.
                foreach (Filter filter in page.Filters.Options)
                {
                    if (filter.Description == channel)
                    {
                        Console.WriteLine("> {0}", channel);
                        page.Filters.Chosen = filter;
                        Show();
                    }
                }
                Console.WriteLine("> next");
                // Paging is raised on the page model kept from the category, and the add-in must
                // reopen a page for Show to print anything new.
                page.RaiseNextPage();
                Show();
                Console.WriteLine("> previous");
                page.RaisePreviousPage();
                Show();
            }
        }

        private static ProgramPage Show()
        {
            HistoryOrientedPageSession session = HistoryOrientedPageSession.Current;
            Console.WriteLine("== {0}", session.Source.Substring(session.Source.LastIndexOf('/') + 1));
            // The menu is recognised by its "Categories" property; any other page is assumed to
            // carry a ProgramPage under "Page".
            if (session.Properties.ContainsKey("Categories"))
            {
                foreach (MenuCategory category in (IList)session.Properties["Categories"])
                {
                    Console.WriteLine("  [{0}]", category.Title);
                }
                return null;
            }

            var page = (ProgramPage)session.Properties["Page"];
            Console.WriteLine("{0} {1:yyyy-MM-dd}", page.Description, page.ProgramDate);
            if (page.Filters != null)
            {
                foreach (Filter filter in page.Filters.Options)
                {
                    // The chosen option prints in parentheses: an option A prints as " (A)" when
                    // chosen and as " A" otherwise.
                    Console.Write(filter == page.Filters.Chosen ? " ({0})" : " {0}", filter.Description);
                }
                Console.WriteLine();
            }
            foreach (ProgramItem item in page.Content)
            {
                Console.WriteLine("  {0:HH:mm} {1} | {2} | {3}", item.ProgramInfo.Date, item.ProgramInfo.Channel, item.ProgramName, item.VideoUrl);
            }
            return page;
        }
    }
}
