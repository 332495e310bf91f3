/*
 * Pairs a display description with an integer id, so that an entry in a choice list can be mapped
 * back to a filter by number.
 */
using Microsoft.MediaCenter.UI;

namespace Veldavex.Presentation.MediaCenter
{
    public class Filter : ModelItem
    {
        private int filterId;

        public Filter(ContentPage page, string description, int id)
            : base(page, description)
        {
            this.filterId = id;
        }

        public int FilterId
        {
            get { return filterId; }
            set { filterId = value; }
        }
    }
}
