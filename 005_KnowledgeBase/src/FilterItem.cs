/*
 * Holds one filter entry with a checked flag for data binding; only the flag raises
 * PropertyChanged, and only when it is set through IsCheck.
 */
using System.ComponentModel;

namespace KnowledgeBase
{
    public class FilterItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Writing ischeck directly bypasses notification, so bound views see changes only through
        /// IsCheck.
        /// </summary>
        public bool ischeck { get; set; }

        public string filteritem { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string str)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(str));
            }
        }

        public bool IsCheck 
        {
            get
            {
                return this.ischeck;
            }
            set
            {
                // An unchanged value returns early, so no event fires when the flag is set to what
                // it already holds.
                if (this.ischeck == value)
                {
                    return;
                }

                this.ischeck = value;

                NotifyPropertyChanged("IsCheck");
            }
        }
    }
}
