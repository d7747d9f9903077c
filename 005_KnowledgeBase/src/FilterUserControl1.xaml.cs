using System.Windows;
namespace KnowledgeBase
{
    public partial class FilterUserControl1 : System.Windows.Controls.UserControl
    {
        public FilterUserControl1()
        {
            InitializeComponent();
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first forces a rebind even when filterList is the same instance, so its
            // current contents are re-read.
            filterbox.ItemsSource = null;
            filterbox.ItemsSource = MainWindow.filterList;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
           MainWindow.mainObj.FilterChanged();
            MainWindow.mainObj.termlv.Focus();
            
          
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Cancel only returns focus; the term list is left unchanged.
            MainWindow.mainObj.termlv.Focus();
        }
    }
}
