/*
 * Acts as the Media Center entry point: Initialize logs start-up and sends any unhandled exception
 * in the app domain to the error log, and Launch builds the Application over a new history-based
 * page session, shows the menu, then runs the version check.
 */
using System;
using System.Collections.Generic;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;
using Veldavex.Business.Logging;
using Veldavex.Business;

namespace Veldavex.Presentation.MediaCenter
{
    public class MyAddIn : IAddInModule, IAddInEntryPoint
    {
        /// <summary>
        /// Static, so the session built by the most recent Launch stays reachable for the life of
        /// the app domain.
        /// </summary>
        private static HistoryOrientedPageSession s_session;
        #region IAddInModule

        public void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo)
        {
            LogManager.Trace("AddIn instance initialized.");

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        public void Uninitialize()
        {
            LogManager.Trace("AddIn instance uninitialized.");
        }

        #endregion

        #region IAddInEntryPoint Members

        public void Launch(AddInHost host)
        {
            s_session = new HistoryOrientedPageSession();
            Application app = new Application(s_session, host);
            app.GoToMenu();
            app.CheckVersion();
        }

        #endregion

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogManager.Error("Unhandled exception has occurred: " + e.ToString());
        }
    }
}
