using System;
using Microsoft.MediaCenter.UI;

namespace Veldavex.Presentation.MediaCenter
{
    /// <summary>
    /// Program list page: the programmes of one date, the channel filters and day paging.
    /// </summary>
    public class ProgramPage : ContentPage
    {
        private DateTime programDate;
        private Choice filters;

        /// <summary>
        /// Raised when another filter is chosen.
        /// </summary>
        public event EventHandler ActiveFilterChanged;

        public event EventHandler PreviousPage;

        public event EventHandler NextPage;

        public DateTime ProgramDate
        {
            get
            {
                return this.programDate;
            }

            set
            {
                if (this.programDate != value)
                {
                    this.programDate = value;

                    // Trigger the event handler to update any open views
                    base.FirePropertyChanged("ProgramDate");
                }
            }
        }

        public Choice Filters
        {
            get
            {
                return this.filters;
            }

            set
            {
                if (this.filters != value)
                {
                    this.filters = value;
                    this.filters.ChosenChanged += this.Filters_ChosenChanged;

                    // Trigger the event handler to update any open views
                    base.FirePropertyChanged("Filters");
                }
            }
        }

        /// <summary>
        /// Called by the page's view for its previous button.
        /// </summary>
        public void RaisePreviousPage()
        {
            Raise(this.PreviousPage);
        }

        /// <summary>
        /// Called by the page's view for its next button.
        /// </summary>
        public void RaiseNextPage()
        {
            Raise(this.NextPage);
        }

        private void Filters_ChosenChanged(object sender, EventArgs e)
        {
            Raise(this.ActiveFilterChanged);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
