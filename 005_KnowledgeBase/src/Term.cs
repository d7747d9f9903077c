/*
 * Term holds one record: an id, a source string, source and target text, source and target
 * language codes, a type code and a selection flag. Each property setter stores the new value and
 * then raises PropertyChanged with that property's name, so bound views re-read it. The event
 * fires on every set, even when the new value equals the old one.
 */
using System;
using System.ComponentModel;

namespace KnowledgeBase
{
    public class Term : INotifyPropertyChanged
    {
        private long id;
        private string source;
        private string src;
        private string tar;
        private int srcLan;
        private int tarLan;
        private int type;
       
        /// <summary>
        /// This field is public, so code that writes it directly skips the notification that
        /// Selected raises, and bound views will not refresh.
        /// </summary>
        public bool _Selected;
        public long Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                // Bindings match the event by name, so each string must equal its property's name
                // exactly or the view will not update.
                OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }
        public string Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Source"));
            }
        }

        public string Src
        {
            get
            {
                return src;
            }
            set
            {
                src = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Src"));
            }
        }

        public string Tar
        {
            get
            {
                return tar;
            }
            set
            {
                tar = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Tar"));
            }
        }

        public int SrcLan
        {
            get
            {
                return srcLan;
            }
            set
            {
                srcLan = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SrcLan"));
            }
        }

        public int TarLan
        {
            get
            {
                return tarLan;
            }
            set
            {
                tarLan = value;
                OnPropertyChanged(new PropertyChangedEventArgs("TarLan"));
            }
        }

        public int Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Type"));
            }
        }

        public bool Selected
        {
            get
            {
                return _Selected;
            }
            set
            {
                _Selected = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Selected"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler) handler(this, e);
        }

      
       
    }
}
