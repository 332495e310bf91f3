// Stand-in for Media Center's choice model: one chosen item out of its options.
using System;
using System.Collections;

namespace Microsoft.MediaCenter.UI
{
    public class Choice : ModelItem
    {
        private object _chosen;

        /// <summary>
        /// Chosen starts null here even when there are options; Media Center's Choice starts on its
        /// default option.
        /// </summary>
        public Choice(ModelItem owner, string description, IList options)
            : base(owner, description)
        {
            Options = options;
        }

        public event EventHandler ChosenChanged;

        public IList Options { get; private set; }

        public object Chosen
        {
            get { return _chosen; }
            set
            {
                if (_chosen != value)
                {
                    _chosen = value;
                    FirePropertyChanged("Chosen");
                    if (ChosenChanged != null)
                    {
                        ChosenChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
