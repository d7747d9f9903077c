/*
 * Wraps a WordInfo as a bindable item for WPF and raises PropertyChanged when its display values
 * change. The constructor copies the word's text, ID, level and lists, and sets the IsSplit and
 * IsMerge flags from whether the word has a split list or a parent. Each PascalCase property
 * stores into a matching lowercase auto-property. Those stay public and can be set without raising
 * a notification. The flags are held as the strings "True" and "False".
 */
using System.ComponentModel;
using System.Windows.Media;

namespace TransKernel
{
    public class SrcTarValue : WordInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts black; the setter notifies even when the same brush is assigned again.
        /// </summary>
        private Brush foreground = Brushes.Black;

        /// <summary>
        /// Src and Tar here hide the WordInfo fields of the same names, so the text goes into the
        /// lowercase properties. Read through a WordInfo reference, this object's Src and Tar are
        /// the base fields, which the constructor leaves unset.
        /// </summary>
        public SrcTarValue(WordInfo word)
        {
            this.isMerge = "False";
            this.isSplit = "False";
            this.isSelected = "False";
            this.isMouseOver = "False";
            this.src = word.Src;
            this.tar = word.Tar;
            // Any list, even an empty one, counts as split; only null leaves the flag "False".
            if (word.SplitList != null) this.isSplit = "True";
            if (word.Parent != null) this.isMerge = "True";
            this.ID = word.ID;
            this.Level = word.Level;
            this.TarList = word.TarList;
            this.SplitList = word.SplitList;
            this.Parent = word.Parent;
        }

        public string num { get; set; }

        public string src { get; set; }

        public string tar { get; set; }

        public string fontSize { get; set; }

        public string isMerge { get; set; }

        public string isSplit { get; set; }

        public string isSelected { get; set; }

        public string isMouseOver { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        //调用此方法引发更改通知事件  
        public void NotifyPropertyChanged(string info)
        {
            // With no subscriber the call does nothing.
            if (null != PropertyChanged)
            {
                //引发事件  
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public Brush Foreground
        {
            get { return this.foreground; }
            set { foreground = value; NotifyPropertyChanged("Foreground"); }
        }

        public string Num
        {
            get { return (num); }
            set
            {
                // Strings compare by value, so assigning equal text raises no event.
                if (num == value) return;

                num = value;
                NotifyPropertyChanged("Num");

            }
        }
        public string Src
        {
            get { return (src); }
            set
            {
                if (src == value) return;

                src = value;
                NotifyPropertyChanged("Src");

            }
        }
        public string Tar
        {
            get { return (tar); }
            set
            {
                if (tar == value) return;

                tar = value;
                NotifyPropertyChanged("Tar");

            }
        }
        public string FontSize
        {
            get { return (fontSize); }
            set
            {
                if (fontSize == value) return;

                fontSize = value;
                NotifyPropertyChanged("FontSize");

            }
        }
        public string IsMerge
        {
            get { return (isMerge); }
            set
            {
                if (isMerge == value) return;

                isMerge = value;
                NotifyPropertyChanged("IsMerge");

            }
        }
        public string IsSplit
        {
            get { return (isSplit); }
            set
            {
                if (isSplit == value) return;

                isSplit = value;
                NotifyPropertyChanged("IsSplit");

            }
        }
        public string IsSelected
        {
            get { return (isSelected); }
            set
            {
                if (isSelected == value) return;

                isSelected = value;
                NotifyPropertyChanged("IsSelected");

            }
        }
        public string IsMouseOver
        {
            get { return (isMouseOver); }
            set
            {
                if (isMouseOver == value) return;

                isMouseOver = value;
                NotifyPropertyChanged("IsMouseOver");

            }
        }
    }
}
