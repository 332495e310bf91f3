// Stand-in for Media Center's UI model: an object with a description that tells when its
// properties change.
using System.ComponentModel;

namespace Microsoft.MediaCenter.UI
{
    public class ModelItem : INotifyPropertyChanged
    {
        private string _description;

        public ModelItem()
        {
        }

        /// <summary>
        /// The owner is ignored here; Media Center's ModelItem registers the item with its owner.
        /// </summary>
        public ModelItem(ModelItem owner, string description)
        {
            _description = description;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    FirePropertyChanged("Description");
                }
            }
        }

        protected void FirePropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
