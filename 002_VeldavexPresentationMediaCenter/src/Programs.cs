/*
 * Builds the daily TV schedule experience: a menu entry opens a ProgramPage holding one day's
 * programs, a channel filter choice, and previous/next handlers that step between days. The
 * pageIndex field counts days back from today and is shared by every page this instance creates;
 * CreateContent reads it to fetch that day's programs and caches them in _entireDayContent, which
 * FilterContent then narrows by channel. Navigation changes pageIndex first, then reloads content
 * and date, then reapplies the current filter.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.MediaCenter.UI;
using Veldavex.Business;
using Veldavex.Business.Model;

namespace Veldavex.Presentation.MediaCenter
{
    public class Programs : ApplicationExperience
    {
        private IList _entireDayContent;
        /// <summary>
        /// Kept as a string and converted each time it is used; "0" means today.
        /// </summary>
        private string pageIndex = "0";

        public Programs()
        {
            this.Description = Resources.Programs_Experience;
        }

        public override MenuCategory CreateMenuCategory()
        {
            MenuCategory menuCategory = new MenuCategory();
            menuCategory.Title = this.Description;
            menuCategory.Invoked += delegate(object sender, EventArgs args)
            {
                ProgramPage page = CreateProgramPage();
                Application.Current.GoToPrograms(page);
            };

            return menuCategory;
        }

        public ProgramPage CreateProgramPage()
        {
            ProgramPage page = new ProgramPage();
            page.Description = this.Description;
            page.Content = CreateContent();
            page.ProgramDate = GetProgramDate();
            CreateProgramFilters(page);
            HookNavigationEvents(page);

            return page;
        }

        private IList CreateContent()
        {
            SiteManager manager = SiteManager.Instance;
            ProgramDefList programs = null;
            Dictionary<string, object> programList = null;

            // Index 2 gives today minus two days, so a larger index means an earlier date.
            DateTime eventsDate = DateTime.Today.AddDays(Convert.ToInt32(pageIndex) * -1);
            programs = manager.GetTvProgram(eventsDate);
            programList = CreateProgramList(pageIndex, programs);
            _entireDayContent = (List<ProgramItem>)programList["ProgramList"];

            return _entireDayContent;
        }

        private Dictionary<string, object> CreateProgramList(string pageIndex, ProgramDefList programs)
        {
            List<ProgramItem> programList = new List<ProgramItem>();
            if (programs != null)
            {
                foreach (ProgramDef program in programs)
                {
                    programList.Add(new ProgramItem(program));
                }
            }
            
            // For index "0" this gives next "1" and previous "0", the previous index being clamped
            // at zero.
            int nextPageInt = Convert.ToInt32(pageIndex);
            nextPageInt++;

            int previousPageInt = Convert.ToInt32(pageIndex);
            previousPageInt--;
            if (previousPageInt < 0)
            {
                previousPageInt = 0;
            }

            Dictionary<string, object> result = new Dictionary<string, object>();
            result["Application"] = this;
            result["ProgramList"] = programList;
            result["PreviousPageIndex"] = previousPageInt.ToString();
            result["NextPageIndex"] = nextPageInt.ToString();
            return result;
        }

        void CreateProgramFilters(ProgramPage page)
        {
            ArrayListDataSet dataSet = new ArrayListDataSet(page);

            string[] channels = { "Первый", "Россия", "Спорт", "ТВЦ", "НТВ" };
            foreach (string channel in channels)
            {
                // dataSet.Count is read before Add, so the five filters get ids 0 to 4, matching
                // their positions.
                ModelItem item = new Filter(page, channel, dataSet.Count);
                dataSet.Add(item);
            }

            Choice choice = new Choice(page, null, dataSet);
            // The first channel is chosen before the choice is attached to the page, so a chosen
            // filter exists when the handler below first reads it.
            choice.Chosen = dataSet[0];

            page.ActiveFilterChanged += delegate(object sender, EventArgs e)
            {
                Filter filter = (Filter)page.Filters.Chosen;
                FilterContent(page, filter.FilterId);
            };

            page.Filters = choice;
        }

        void FilterContent(ProgramPage page, int filterId)
        {
            List<ProgramItem> filteredContent = new List<ProgramItem>();
            // Filters the cached full day list rather than page.Content, so switching channels
            // never narrows an already filtered list; an item matches when its channel name
            // contains the chosen filter's description.
            foreach (ProgramItem item in _entireDayContent)
            {
                if (item.ProgramInfo.Channel.Contains((page.Filters.Chosen as Filter).Description))
                {
                    filteredContent.Add(item);
                }
            }

            page.Content = filteredContent;
        }

        private void HookNavigationEvents(ProgramPage page)
        {
            page.PreviousPage += delegate(object sender, EventArgs e)
            {
                // Moving back lowers the index toward today and stops at zero, so the page never
                // asks for a future date.
                int pageIndex = Convert.ToInt32(this.pageIndex);
                pageIndex -= 1;
                if (pageIndex < 0)
                {
                    pageIndex = 0;
                }
                this.pageIndex = pageIndex.ToString();

                page.Content = CreateContent();
                page.ProgramDate = GetProgramDate();
                // Reapplies the chosen channel to the freshly loaded day, since CreateContent has
                // just replaced page.Content with the unfiltered list.
                FilterContent(page, 1);
            };

            page.NextPage += delegate(object sender, EventArgs e)
            {
                int pageIndex = Convert.ToInt32(this.pageIndex);
                // There is no upper bound here; each step fetches the schedule one more day in the
                // past.
                pageIndex += 1;
                this.pageIndex = pageIndex.ToString();

                page.Content = CreateContent();
                page.ProgramDate = GetProgramDate();
                FilterContent(page, 1);
            };
        }

        private DateTime GetProgramDate()
        {
            DateTime programDate = DateTime.Today.AddDays(Convert.ToInt32(pageIndex) * -1);
            return programDate;
        }
    }
}
