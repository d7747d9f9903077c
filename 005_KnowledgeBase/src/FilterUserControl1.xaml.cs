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
            // Clearing first forces a rebind even when FilterList is the same instance, so its
            // current contents are re-read.
            filterbox.ItemsSource = null;
            filterbox.ItemsSource = MainWindow.FilterList;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
           MainWindow.MainObj.FilterChanged();
            MainWindow.MainObj.dgdTransData.Focus();
            
          
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Cancel only returns focus; the term list is left unchanged.
            MainWindow.MainObj.dgdTransData.Focus();
        }
    }
}
