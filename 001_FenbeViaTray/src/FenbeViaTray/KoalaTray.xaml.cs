/*
 * This is the tray pop-up menu. Once loaded, it builds six entries on a worker thread and binds
 * them to the list on the UI thread. A click reads the entry's id back from the clicked grid and
 * acts on it: it opens a web page, raises or starts a companion program, shows the shared about
 * window, or raises FuncExitNotifyIcon so the host can quit. LoadExe is public and static so other
 * code can reach the same programs. It uses Win32 calls to raise an existing window, or else finds
 * the install folder in the registry and starts the executable from there.
 */
using FenbeVia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenbeViaTray {

    /// <summary>
    /// KoalaTray.xaml 的交互逻辑
    /// </summary>
    public partial class KoalaTray : System.Windows.Controls.UserControl {
        /// <summary>
        /// These are flags for SetWindowPos. NOMOVE and NOSIZE keep the window's position and size,
        /// so only its Z-order changes.
        /// </summary>
        public const int SWP_NOMOVE = 2;
        public const int SWP_NOSIZE = 1;
        public const int SWP_SHOWWINDOW = 0x0040;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        /// <summary>
        /// 查找窗体
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// 激活指定窗口
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32", ExactSpelling = true, SetLastError = true)]
        public static extern bool SetForegroundWindow(IntPtr hwnd);

        /// <summary>
        /// 显示或隐藏
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        public delegate void ExitNotifyIcon();

        /// <summary>
        /// Raised only for the exit entry (id 6); the subscriber decides how to quit.
        /// </summary>
        public event ExitNotifyIcon FuncExitNotifyIcon;

        /// <summary>
        /// One about window is kept for the control's lifetime. It hides rather than closes, so
        /// Show can be called on every click.
        /// </summary>
        private readonly TransHelp trayHelp = new TransHelp();

        public KoalaTray() {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            // The list is built off the UI thread, and ControlLoaded marshals back before it
            // touches the list control.
            System.Threading.Thread addItem = new System.Threading.Thread(new System.Threading.ThreadStart(ControlLoaded));
            addItem.Start();
        }

        /// <summary>
        /// Each entry's id is the value Grid_MouseDown switches on, so the ids and the switch cases
        /// must stay matched.
        /// </summary>
        private void ControlLoaded() {
            List<FuncClass> listItem = new List<FuncClass>();
            FuncClass func_Web = new FuncClass {
                id = 1,
                text = "  考拉门户",
                imageWidth = 15,
                imageMargin = "3.8,3.8,6.2,6.2",
                imageSource = "Icons/考拉主页选中.ico"
            };
            listItem.Add(func_Web);

            FuncClass func_Trans = new FuncClass {
                id = 2,
                text = "  考拉翻译",
                imageWidth = 16,
                imageMargin = "4,4,5,6",
                imageSource = "Icons/考拉选中.ico"
            };
            listItem.Add(func_Trans);

            FuncClass func_Knowledge = new FuncClass {
                id = 3,
                text = "  考拉知识库",
                imageWidth = 14,
                imageMargin = "4.2,3.8,5.6,6.2",
                imageSource = "Icons/知识库选中.ico"
            };
            listItem.Add(func_Knowledge);

            FuncClass func_Update = new FuncClass {
                id = 4,
                text = "  更新&修复",
                imageWidth = 14,
                imageMargin = "5,4,6,6",
                imageSource = "Icons/修复选中.ico"
            };
            listItem.Add(func_Update);

            // No image fields are set here, so this entry carries imageWidth 0 and a null
            // imageSource and imageMargin.
            FuncClass func_About = new FuncClass {
                id = 5,
                text = "  关于"
            };
            listItem.Add(func_About);

            FuncClass func_Exit = new FuncClass {
                id = 6,
                text = "  退出",
                imageWidth = 14,
                imageMargin = "5,4,6,6",
                imageSource = "Icons/退出选中.ico"
            };
            listItem.Add(func_Exit);

            Action action = delegate {
                // Clearing first makes the control drop its earlier items before the new list is
                // bound.
                lstFunction.ItemsSource = null;
                lstFunction.ItemsSource = listItem;
            };
            // Invoke blocks the worker thread until the UI thread has set ItemsSource, since only
            // the UI thread may change the control.
            Dispatcher.Invoke(action);

        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e) {
            // This relies on the item layout: the grid's fifth child must be a TextBlock whose
            // trimmed text parses as an integer. Otherwise the cast or Convert throws.
            int funcID = Convert.ToInt32((((sender as Grid).Children[4] as TextBlock).Text).Trim());

            switch (funcID) {
                case 1:
                    Process.Start("http://www.dorladex.com");
                    break;
                case 2:
                    // The first argument is the process and executable name; the second is the
                    // window title that FindWindow looks for.
                    LoadExe("KoalaStart", "KoalaStart");
                    break;
                case 3:
                    LoadExe("KnowledgeBase", "用户知识库");
                    break;
                case 4:
                    LoadExe("RepairTool", "修复工具");
                    break;
                case 5:
                    trayHelp.Show();
                    // The pop-up hides itself while the about window is shown.
                    Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 6:
                    FuncExitNotifyIcon();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        ///此方法供外部调用
        /// </summary>
        public static void LoadExe(string processName, string winShowName, bool isTopShow = false) {
            // If a process with this name is already running, its window is found by title and
            // raised, and no second copy is started.
            if (Process.GetProcessesByName(processName).Length > 0) {
                IntPtr _ptrFindWindow = FindWindow(null, winShowName);
                // An hWndInsertAfter of 0 is HWND_TOP, so with these flags the call only lifts the
                // window to the top of the Z-order. If no window has the title, the handle is
                // zero.
                SetWindowPos(_ptrFindWindow, 0, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
                // Callers pass true to also restore and focus the window, as the tray's left-click
                // handler does.
                if (isTopShow) {
                    ShowTop(_ptrFindWindow);
                }
            } else {
                // The path is the install folder plus the name plus ".exe". GetPathData's result
                // already ends in a backslash, so no separator is added.
                Process.Start(string.Format("{0}{1}.exe", GetPathData(), processName));
            }
        }

        //获取插件的安装路径
        private static string GetPathData() {
            string keyPath = "Software\\Microsoft\\Office\\Word\\Addins\\FenbeVia"; //HKEY_CURRENT_USER下完整的注册表项
            Microsoft.Win32.RegistryKey addinKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath, true);
            // The value is "file:///" + the .vsto path (forward or back slashes) + "|vstolocal".
            string installPath = addinKey.GetValue("Manifest").ToString().Replace(@"file:\\\", "").Replace("file:///", "").Replace('/', '\\'); //获取插件的安装路径
            addinKey.Close();
            // This removes everything after the last backslash and keeps the folder with its
            // trailing backslash. For example, C:\Addin\FenbeVia.vsto|vstolocal becomes C:\Addin\.
            installPath = System.Text.RegularExpressions.Regex.Replace(installPath, @"[^\\]*$", "");

            return installPath;
        }

        //窗体置顶
        private static void ShowTop(IntPtr _ptrFindWindow) {
            // A zero handle means FindWindow found no window with that title, so nothing is shown.
            if (_ptrFindWindow != IntPtr.Zero) {
                // Command 1 is SW_SHOWNORMAL, which restores a minimized window before it is
                // brought to the foreground.
                ShowWindow(_ptrFindWindow, 1);
                SetForegroundWindow(_ptrFindWindow);
            }
        }
    }

    /// <summary>
    /// One menu entry: id selects the action in Grid_MouseDown, and the other fields are display
    /// text and icon layout, with imageMargin kept as a comma-separated string.
    /// </summary>
    public class FuncClass {
        public int id { get; set; }

        public string text { get; set; }

        public string imageSource { get; set; }

        public int imageWidth { get; set; }

        public String imageMargin { get; set; }
    }
}
