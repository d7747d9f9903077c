/*
 * Static entry points that mirror MessageBox.Show. Each call creates a new KTMessageBox window,
 * passes the arguments to the matching SetShow overload and returns its result. Only the overload
 * taking a MessageBoxButton can return anything other than OK; the others focus the OK button and
 * return OK however the window was closed.
 */
using System;  
using System.Windows;  
using System.Windows.Controls;  
using System.Windows.Media.Animation;  
using System.Windows.Controls.Primitives;  
  
namespace KnowledgeBase {     
    public static class KMessageBox {  
        #region == 公共压屉方法 ==    
  
        // == Show方法 ==  
        public static System.Windows.MessageBoxResult Show(Exception ex) {  
            KTMessageBox ktmb = new KTMessageBox();  
            return ktmb.SetShow(ex);  
        }  
        public static System.Windows.MessageBoxResult Show(string messageBoxText) {  
            KTMessageBox ktmb = new KTMessageBox();  
            return ktmb.SetShow(messageBoxText);  
        }         
        public static System.Windows.MessageBoxResult Show(string messageBoxText, string caption) {  
            KTMessageBox ktmb = new KTMessageBox();  
            return ktmb.SetShow(messageBoxText, caption);  
        }  
        public static System.Windows.MessageBoxResult Show(string messageBoxText, string caption, System.Windows.MessageBoxButton button) {  
            KTMessageBox ktmb = new KTMessageBox();  
            return ktmb.SetShow(messageBoxText, caption, button);  
        }         
        #endregion 公共方法
    }
}  
