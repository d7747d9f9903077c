/*
 * Offers static Show calls in the style of MessageBox, backed by the custom KTMessageBox window.
 * Each call builds a fresh window, so no highlighted button or isNo state carries over between
 * dialogs. It blocks until the modal window closes and returns the result mapped by the matching
 * SetShow overload.
 */
using System;
using System.Windows;

namespace FenbeVia
{
    public static class KMessageBox
    {

        public static MessageBoxResult Show (Exception ex)
        {
            KTMessageBox km = new KTMessageBox();
            return km.SetShow(ex);
        }

        public static MessageBoxResult Show(string messageBoxText)
        {
            KTMessageBox km = new KTMessageBox();
            return km.SetShow(messageBoxText);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            KTMessageBox km = new KTMessageBox();
            return km.SetShow(messageBoxText, caption);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            KTMessageBox km = new KTMessageBox();
            return km.SetShow(messageBoxText, caption, button);
        }

    }
}
