using System.Collections.Generic;
using System.Collections;
using Microsoft.MediaCenter.UI;

namespace Veldavex.Presentation.MediaCenter
{
    /// <summary>
    /// Menu command with a title, subtitle and item list. Each setter raises a property change only
    /// when the value differs.
    /// </summary>
    public class MenuCategory : Command
    {
        private string title;
        private string subtitle;
        private IList items;
        
        /// <summary>
        /// Setting Title also copies it into the base Description, and does so even when the title
        /// is unchanged.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                // This check isn't needed, but it does stop the event firing when there is no change
                if (this.title != value)
                {
                    this.title = value;

                    // Trigger the event handler to update any open views
                    base.FirePropertyChanged("Title");
                }

                // Update the description
                base.Description = this.title;
            }
        }

        public string SubTitle
        {
            get
            {
                return this.subtitle;
            }

            set
            {
                // This check isn't needed, but it does stop the event firing when there is no change
                if (this.subtitle != value)
                {
                    this.subtitle = value;

                    // Trigger the event handler to update any open views
                    base.FirePropertyChanged("SubTitle");
                }
            }
        }

        public IList Items
        {
            get
            {
                return this.items;
            }

            set
            {
                // This check isn't needed, but it does stop the event firing when there is no change
                if (this.items != value)
                {
                    // Compared by reference, so assigning another list with the same items still
                    // fires. Changing the current list in place fires nothing.
                    this.items = value;

                    // Trigger the event handler to update any open views
                    base.FirePropertyChanged("Items");
                }
            }
        }
    }
}
