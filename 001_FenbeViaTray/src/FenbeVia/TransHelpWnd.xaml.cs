/*
 * An about window that appends the running assembly's version to its version text and can be
 * dragged with the mouse. It hides instead of closing, so the same window object can be shown
 * again.
 */
namespace FenbeVia {

    /// <summary>
    /// TransHelpWnd.xaml 的交互逻辑
    /// </summary>
    public partial class TransHelp : System.Windows.Window {

        public TransHelp() {
            InitializeComponent();
            txtVersion.Text += string.Format("（{0}）", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e) => Close();

        /// <summary>
        /// Cancelling the close keeps the window usable, because a closed WPF window cannot be
        /// shown again and the tray reuses one instance of it.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            e.Cancel = true;
            Visibility = System.Windows.Visibility.Hidden;
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) => DragMove();
    }
}
