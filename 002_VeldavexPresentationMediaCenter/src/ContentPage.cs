using System.Collections;
using Microsoft.MediaCenter.UI;

namespace Veldavex.Presentation.MediaCenter
{
    /// <summary>
    /// A page with a title (Description) and a list of content items.
    /// </summary>
    public class ContentPage : ModelItem
    {
        private IList content;

        public IList Content
        {
            get
            {
                return this.content;
            }

            set
            {
                if (this.content != value)
                {
                    this.content = value;

                    // Trigger the event handler to update any open views
                    base.FirePropertyChanged("Content");
                }
            }
        }
    }
}
