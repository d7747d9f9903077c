using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;

namespace TransKernel
{
    /// <summary>
    /// FloatTerm.xaml 的交互逻辑
    /// </summary>
    public partial class FloatTerm : Window
    {
        public Hashtable htTerm = new Hashtable();

        public FloatTerm()
        {
            InitializeComponent();
        }

        public void InitData(string term)
        {
            // Unknown terms leave the list showing whatever it held before.
            if (htTerm[term] != null)
            {
                // Clearing first makes the ListBox rebind even when the same list instance is
                // assigned again.
                lstTermTrans.ItemsSource = null;
                lstTermTrans.ItemsSource = htTerm[term] as List<UserTermInfo>;
            }
        }

        public delegate void FuncInsertText(string text);

        public FuncInsertText DropTermInsertText;
        private void ListBoxItem_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Any TextBlock in the row is sent, so clicking the library, author or time inserts
            // that text too.
            TextBlock t  = e.OriginalSource as TextBlock;
            if (t != null)
            {
                // Throws if the host has not set this delegate.
                DropTermInsertText(t.Text);
            }
        }

        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        private void BtnFix(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("fix");
        }

        private void BtnDelete(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("del");
        }
    }
}
