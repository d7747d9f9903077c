/*
 * Static entry points for showing a message box: every overload creates a new KTMessageBox and
 * returns the MessageBoxResult from the SetShow overload that takes the same arguments.
 */
using System;
using System.Windows;

namespace KoalaUpdate
{
    public static class KMessageBox
    {
        /// <summary>
        /// Passes the whole exception to SetShow, not just its message text.
        /// </summary>
        public static MessageBoxResult Show(Exception ex)
        {
            KTMessageBox m = new KTMessageBox();
            return m.SetShow(ex);
        }

        public static MessageBoxResult Show(String messageBoxText)
        {
            KTMessageBox m = new KTMessageBox();
            return m.SetShow(messageBoxText);
        }

        public static MessageBoxResult Show(String messageBoxText, String caption)
        {
            KTMessageBox m = new KTMessageBox();
            return m.SetShow(messageBoxText, caption);
        }

        /// <summary>
        /// Only this overload lets the caller choose the buttons.
        /// </summary>
        public static MessageBoxResult Show(String messageBoxText, String caption, MessageBoxButton button)
        {
            KTMessageBox m = new KTMessageBox();
            return m.SetShow(messageBoxText, caption, button);
        }
    }
}
