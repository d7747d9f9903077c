/*
 * Holds the LeftPicture string for data binding and reports each assignment to bindings through
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;

namespace KnowledgeBase.ViewModel
{
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        private string leftPicture;
        public event PropertyChangedEventHandler PropertyChanged;
        public string LeftPicture
        {
            get { return leftPicture; }
            set
            {
                // Notifies on every assignment, even when the new value equals the old one.
                leftPicture = value;
                this.OnPropertyChanged("LeftPicture");
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanged(this, e);
            }
        }
    }
}
