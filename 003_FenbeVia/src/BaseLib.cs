/*
 * A row model with change notification: only IsCheck raises PropertyChanged, so a bound checkbox
 * picks up changes made in code, while the other text properties are plain auto-properties whose
 * changes a binding won't see.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Microsoft.Win32;
using System.ServiceModel;
using System.Windows.Resources;
using Koala.AutoTrans;

namespace FenbeVia
{
    public class BaseLib : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for IsCheck; writing it directly skips the notification, so code should go
        /// through IsCheck.
        /// </summary>
        private Boolean ischeck { get; set; }
        public String InfoID { get; set; }
        public String InfoName { get; set; }
        public String InfoNote { get; set; }
        public String FieldName { get; set; }
        public String Type { get; set; }
        public String Lan { get; set; }
        public String Count { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String str)
        {
            // No subscribers means no binding is attached, so the event is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(str));
            }
        }

        public Boolean IsCheck
        {
            get
            {
                return this.ischeck;
            }
            set
            {
                // Setting the same value returns early, so listeners are told only when the state
                // actually flips.
                if (this.ischeck == value)
                {
                    return;
                }
                this.ischeck = value;
                this.NotifyPropertyChanged("IsCheck");
            }
        }
    }
}
