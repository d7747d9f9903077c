/*
 * A popup window lists the stored translations of one source term and lets the user insert, edit
 * or delete them. The host fills htTerm, which maps each source term to its List<UserTermInfo>,
 * then calls InitData to show one term's list. A click on an item's text goes out through
 * DropTermInsertText, and Fix and Delete go out through CallModifyTerm and CallDeleteTerm, so the
 * host must set these delegates first. Moving the mouse off the window hides it rather than
 * closing it.
 */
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
            // A term that is not in htTerm leaves the previous list on screen.
            if (htTerm[term] != null)
            {
                // Setting the source to null first makes the list redraw even when it is the same
                // list instance as before.
                lstTermTrans.ItemsSource = null;
                lstTermTrans.ItemsSource = htTerm[term] as List<UserTermInfo>;
            }
        }

        public delegate void FuncInsertText(string text);

        public FuncInsertText DropTermInsertText;
        private void ListBoxItem_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Only clicks that land on a TextBlock insert text; other clicks are ignored.
            TextBlock t  = e.OriginalSource as TextBlock;
            if (t != null)
            {
                DropTermInsertText(t.Text);
            }
        }

        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        public delegate bool FuncEditTerm(UserTermInfo term);

        /// <summary>
        /// Set by the host: store the row's changed translation, and delete the row's translation.
        /// Each returns whether the service did it.
        /// </summary>
        public FuncEditTerm CallModifyTerm;
        public FuncEditTerm CallDeleteTerm;

        private void BtnFix(object sender, RoutedEventArgs e)
        {
            UserTermInfo term = (sender as Button).DataContext as UserTermInfo;
            string tar = Microsoft.VisualBasic.Interaction.InputBox(term.Src, "修改译文", term.Tar);
            // InputBox returns an empty string on Cancel, so Cancel or unchanged text does
            // nothing.
            if (string.IsNullOrEmpty(tar) || tar == term.Tar) return;

            string oldTar = term.Tar;
            term.Tar = tar;
            // The row object is shared with the list in htTerm, so the old text is put back when
            // the service refuses the change.
            if (!CallModifyTerm(term))
            {
                term.Tar = oldTar;
            }
            InitData(term.Src);
        }

        private void BtnDelete(object sender, RoutedEventArgs e)
        {
            UserTermInfo term = (sender as Button).DataContext as UserTermInfo;
            if (CallDeleteTerm(term))
            {
                // The host may have read the terms anew meanwhile; either way the row is gone.
                List<UserTermInfo> terms = htTerm[term.Src] as List<UserTermInfo>;
                if (terms != null) terms.Remove(term);
                lstTermTrans.ItemsSource = null;
                lstTermTrans.ItemsSource = terms;
            }
        }
    }
}
