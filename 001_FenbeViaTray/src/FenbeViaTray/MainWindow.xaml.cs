using System.Threading;
using System.Windows;

namespace FenbeViaTray {
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window {
        // Held while the tray runs, so that a later copy finds the name taken.
        private Mutex mutex;

        public MainWindow() {
            InitializeComponent();

            bool createnew;
            // createnew is false when a mutex named "KoalaTray" already exists, and then this copy
            // shuts down.
            mutex = new Mutex(false, "KoalaTray", out createnew);
            if (mutex == null) {
                return;
            }
            if (!createnew) {
                App.Current.Shutdown();
            }

            // The Exit menu item ends the whole application through this handler.
            syncNI.FuncExitNotifyIcon += new KoalaTray.ExitNotifyIcon(ExitNotifyIcon);

            // The window stays hidden, so its Loaded never comes to create the icon.
            syncTb.ForceCreate(false);
        }

        private void ExitNotifyIcon() => System.Windows.Application.Current.Shutdown();

        private void BtnLeftClick_startWnd(object sender, RoutedEventArgs e) => KoalaTray.LoadExe("KoalaStart", "KoalaStart", true);

        /// <summary>
        /// Makes the menu visible again after the About item hid it.
        /// </summary>
        private void TrayMouseRightBtnDown(object sender, RoutedEventArgs e) => syncNI.Visibility = Visibility.Visible;
    }
}
