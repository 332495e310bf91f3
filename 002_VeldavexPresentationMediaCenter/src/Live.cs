/*
 * Builds the live-broadcast experience: a menu entry whose invocation fetches the current live
 * programs from the shared SiteManager, wraps each one as a ProgramItem and opens them on a new
 * ProgramPage. Each invocation builds a fresh page, so the list is fetched again every time the
 * entry is chosen.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.MediaCenter.UI;
using Veldavex.Business;
using Veldavex.Business.Model;

namespace Veldavex.Presentation.MediaCenter
{
    public class Live : ApplicationExperience
    {
        private IList _entireChannelContent;
        public Live()
        {
            this.Description = Resources.Live_Experience;
        }

        public override MenuCategory CreateMenuCategory()
        {
            MenuCategory menuCategory = new MenuCategory();
            menuCategory.Title = this.Description;
            // The handler runs later, when the menu entry is invoked, not when the category is
            // created.
            menuCategory.Invoked += delegate(object sender, EventArgs args)
            {
                ProgramPage page = CreateProgramPage();
                Application.Current.GoToLive(page);
            };

            return menuCategory;
        }

        public ProgramPage CreateProgramPage()
        {
            ProgramPage page = new ProgramPage();
            page.Description = this.Description;
            page.Content = CreateContent();

            return page;
        }

        /// <summary>
        /// A null result from GetLive yields an empty list rather than null, and the same list is
        /// kept in _entireChannelContent.
        /// </summary>
        private IList CreateContent()
        {
            SiteManager manager = SiteManager.Instance;
            ProgramDefList programs = null;
            Dictionary<string, object> channelList = null;

            programs = manager.GetLive();
            channelList = CreateChannelList(programs);
            _entireChannelContent = (List<ProgramItem>)channelList["ProgramList"];

            return _entireChannelContent;
        }

        private Dictionary<string, object> CreateChannelList(ProgramDefList programs)
        {
            List<ProgramItem> programList = new List<ProgramItem>();
            if (programs != null)
            {
                foreach (ProgramDef program in programs)
                {
                    programList.Add(new ProgramItem(program));
                }
            }
            // Only the ProgramList entry is read back, by CreateContent.
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["Application"] = this;
            result["ProgramList"] = programList;

            return result;
        }
    }
}
