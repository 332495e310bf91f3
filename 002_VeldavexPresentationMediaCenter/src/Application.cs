/*
 * Holds the add-in's page session and host, and opens every page through them. GoToMenu makes one
 * category from each experience and opens the Menu page; GoToPrograms and GoToLive open
 * ProgramListPage with the page model they are given. Each page gets this Application under
 * "Application" so that its view can call back into it. The constructor stores the newest instance
 * for Current, so Current stays null until one is built. CheckVersion reloads the stored settings
 * and shows a dialog through the host only when the check is on and the site gives a non-empty
 * answer.
 */
using System.Collections.Generic;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;
using Veldavex.Business;
using Veldavex.Business.Configuration;

namespace Veldavex.Presentation.MediaCenter
{
    /// <summary>
    /// The running add-in: opens its pages in the page session and shows dialogs through the host.
    /// </summary>
    public class Application : ModelItem
    {
        /// <summary>
        /// Page names are appended to this base, so each page must be an embedded resource under
        /// this assembly and resource base name.
        /// </summary>
        private const string PageSource = "resx://Veldavex.Presentation.MediaCenter/Veldavex.Presentation.MediaCenter.Resources/";

        private static Application singleApplicationInstance;

        private readonly HistoryOrientedPageSession session;
        private readonly AddInHost host;

        public Application(HistoryOrientedPageSession session, AddInHost host)
        {
            this.session = session;
            this.host = host;
            // A later instance replaces this one as Current.
            singleApplicationInstance = this;
        }

        public static Application Current
        {
            get { return singleApplicationInstance; }
        }

        /// <summary>
        /// Opens the main menu with a category for each experience.
        /// </summary>
        public void GoToMenu()
        {
            List<MenuCategory> categories = new List<MenuCategory>();
            categories.Add(new Programs().CreateMenuCategory());
            categories.Add(new Live().CreateMenuCategory());

            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties["Application"] = this;
            properties["Categories"] = categories;
            this.session.GoToPage(PageSource + "Menu", properties);
        }

        public void GoToPrograms(ProgramPage page)
        {
            GoToProgramListPage(page);
        }

        public void GoToLive(ProgramPage page)
        {
            GoToProgramListPage(page);
        }

        /// <summary>
        /// Tells the viewer of a newer version, while the stored settings leave the check on.
        /// </summary>
        public void CheckVersion()
        {
            ConfigurationManager configuration = ConfigurationManager.Instance;
            configuration.LoadSettings();
            // Any non-empty answer from the site counts as a newer version; because && stops at
            // false, the site is only asked when the setting is on.
            if (configuration.Settings.CheckVersion && SiteManager.Instance.CheckVersion().Length > 0)
            {
                this.host.MediaCenterEnvironment.Dialog(Resources.Shell_VersionMessage, Resources.DialogCaption,
                                                        DialogButtons.Ok, 10, true);
            }
        }

        /// <summary>
        /// Both experiences end here, so they share one page and differ only in the ProgramPage
        /// passed.
        /// </summary>
        private void GoToProgramListPage(ProgramPage page)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties["Application"] = this;
            properties["Page"] = page;
            this.session.GoToPage(PageSource + "ProgramListPage", properties);
        }
    }
}
