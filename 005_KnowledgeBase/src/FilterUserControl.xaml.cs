/*
 * Filter popup content: on load it binds the list box to the shared MainWindow.FilterList, the
 * confirm button applies the filter through MainWindow.MainObj.FilterChanged, and both buttons
 * return focus to the data grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace KnowledgeBase
{
    /// <summary>
    /// FilterUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FilterUserControl : UserControl
    {
        public FilterUserControl()
        {
            InitializeComponent();
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Clearing first makes the list box rebuild its items even when FilterList is the same
            // list object as before.
            filterbox.ItemsSource = null;
            filterbox.ItemsSource = MainWindow.FilterList;
        }

        private void SureBtnClick(object sender, RoutedEventArgs e)
        {
            MainWindow.MainObj.FilterChanged();
            MainWindow.MainObj.dgdTransData.Focus();
        }

        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            MainWindow.MainObj.dgdTransData.Focus();            
        }
    }
}
