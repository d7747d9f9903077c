using System.ComponentModel;

namespace KnowledgeBase
{
    /// <summary>
    /// Wraps a FieldData for binding. The TermC setter passes the new value to trimTermClass before
    /// storing it, so subscribers can still read the old one from termC.
    /// </summary>
    public class TermClassBinding : INotifyPropertyChanged
    {
        public delegate void TrimTermClass(FieldData termC);
        public event TrimTermClass trimTermClass;

        public FieldData termC { get; set; }

        public TermClassBinding()
        {
            termC = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public FieldData TermC
        {
            get
            {
                return this.termC;
            }
            set
            {
                if (this.termC != value)
                {
                    if (trimTermClass != null)
                    {
                        trimTermClass(value);
                    }
                    this.termC = value;
                    this.NotifyPropertyChanged("TermC");
                }
            }
        }
    }
}
