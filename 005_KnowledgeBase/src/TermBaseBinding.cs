/*
 * Holds a LibData behind a change-notifying TermB property so a view can bind to it, and runs the
 * trimTermBase hook just before PropertyChanged on each actual change.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace KnowledgeBase
{
    /// <summary>
    /// Wraps a LibData for binding. trimTermBase runs inside NotifyPropertyChanged, after the new
    /// value is stored, and only while PropertyChanged has a subscriber.
    /// </summary>
    public class TermBaseBinding : INotifyPropertyChanged
    {
        /// <summary>
        /// The hook gets the whole wrapper, so it can read or replace termB before listeners are
        /// told.
        /// </summary>
        public delegate void TrimTermBase(TermBaseBinding termB);
        public event TrimTermBase trimTermBase;

        /// <summary>
        /// Public auto property that bypasses notification; setting it directly raises neither
        /// trimTermBase nor PropertyChanged.
        /// </summary>
        public LibData termB { get; set; }

        public TermBaseBinding()
        {
            termB = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                if (trimTermBase != null)
                {
                    trimTermBase(this);
                }
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public LibData TermB
        {
            get
            {
                return this.termB;
            }
            set
            {
                // Assigning the LibData already held changes nothing and raises no events.
                if (this.termB != value)
                {
                    this.termB = value;
                    this.NotifyPropertyChanged("TermB");
                }
            }
        }
    }
}
