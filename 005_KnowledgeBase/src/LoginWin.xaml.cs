/*
 * Runs the knowledge base login dialog. It checks the typed account and password, asks
 * MainWindow.ServerClient to log in under a fixed application ID, and on success starts the sync
 * client, copies the user's account and name into MainWindow's static fields and hides itself.
 * Login can also be called without a password, to check whether a session already exists. After an
 * interactive login, the remember-password and auto-login choices are written to the server
 * client's config, and they are read back each time the window becomes visible. The window is
 * hidden rather than closed, so one instance is reused, and a swapped placeholder control fakes
 * watermark text in both input boxes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace KnowledgeBase
{
    /// <summary>
    /// Interaction logic for LoginWin.xaml
    /// </summary>
    public partial class LoginWin : Window
    {
        /// <summary>
        /// Passed with every login and session check that Login makes.
        /// </summary>
        private string AppID = "K002";                  //知识库全局应用ID
        public LoginWin()
        {
            InitializeComponent();
            UserEdit.Focus();
        }
        // 返回值：登录成功返回true,否则返回false
        public bool Login(string account, ref string loginInfo, string password = "", bool IsInitial = false)
        {
            // An empty password only asks the server whether the account already has a session for
            // AppID, and loginInfo is left untouched. Otherwise a real login runs, and the server
            // may write a failure message into loginInfo.
            if (String.IsNullOrEmpty(password))
            {
                MainWindow.IsLogin = MainWindow.ServerClient.IsLogined(account, AppID);
            }
            else
            {
                MainWindow.IsLogin = MainWindow.ServerClient.Login(account, password, AppID, ref loginInfo);
            }
            if (MainWindow.IsLogin)
            {
                MainWindow.SyncSerClient.SyncLogin();
                // User info is expected in the form account|name. Any other number of parts, such
                // as a name that itself contains '|', leaves Account and Username unchanged.
                string[] result = MainWindow.ServerClient.GetUserInfo().Split('|');
                if (result.Length == 2)
                {
                    MainWindow.Account = result[0];
                    MainWindow.Username = result[1];
                }
                this.Visibility = Visibility.Hidden;

                // When IsInitial is true, the saved password and auto-login settings are left
                // exactly as they were.
                if (!IsInitial)                 //记住本用户名密码 
                {
                    string pw;
                    if (chkRememberPassword.IsChecked == true)
                    {
                        // StringToEncrypt with true encrypts the password for storage;
                        // Window_IsVisibleChanged reverses it with false.
                        pw = MainWindow.ServerClient.StringToEncrypt(password, true); //加密传递
                        MainWindow.ServerClient.SetConfigValue("PW", pw);
                    }
                    else
                    {
                        MainWindow.ServerClient.SetConfigValue("PW", String.Empty);
                    }
                    // This stores the text of a bool?, so a null checkbox state writes an empty
                    // string.
                    MainWindow.ServerClient.SetConfigValue("AutoLogin", chkAutoLogin.IsChecked.ToString());
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        private void Btn_Submit(object sender, RoutedEventArgs e)
        {
            // The password is copied out of SecurePassword into a BSTR and read into a managed
            // string, and the BSTR is then zeroed and freed at once. The managed copy is what
            // Login sends.
            IntPtr bstr = Marshal.SecureStringToBSTR(PasswordBox.SecurePassword);
            string strPwd = Marshal.PtrToStringBSTR(bstr);
            Marshal.ZeroFreeBSTR(bstr);
            // The placeholder text counts as an empty account.
            if (UserEdit.Text == "用户名" || string.IsNullOrEmpty(UserEdit.Text))
            {
                KMessageBox.Show("帐号不能为空", "提示");
                UserEdit.Focus();
                return;
            }
            if (string.IsNullOrEmpty(strPwd))
            {
                KMessageBox.Show("密码不能为空", "提示");
                // Focusing the placeholder box triggers Pwremind_GotFocus, which swaps in the real
                // PasswordBox and focuses it.
                Pwremind.Focus();
                return;
            }
            string loginInfo = string.Empty;
            if (!Login(UserEdit.Text, ref loginInfo, strPwd))
            {
                // Only these two server messages are shown as they are, and each one moves focus
                // to the field at fault. Any other failure text, including an empty one, is
                // replaced by a generic network and firewall message.
                if (loginInfo == "密码错误")
                {
                    PasswordBox.SelectAll();
                    PasswordBox.Focus();
                }
                else if (loginInfo == "账号不存在")
                {
                    UserEdit.SelectAll();
                    UserEdit.Focus();
                }
                else
                {
                    loginInfo = "登录超时，请检查您的网络或者本机防火墙设置。";
                }
                KMessageBox.Show(loginInfo, "提示");
            }
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter submits the form. The KeyEventArgs is passed on as the RoutedEventArgs that
            // Btn_Submit expects.
            if (e.Key == Key.Enter)
                Btn_Submit(sender, e);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled and the window is only hidden, so the same instance can be
            // shown again and reload its saved values.
            this.Visibility = Visibility.Hidden;
            e.Cancel = true;
        }
        //显示透明水印文字
        private void UserEdit_Focus(object sender, RoutedEventArgs e)
        {
            // Clears the light-gray placeholder on focus, so typing starts in an empty box with
            // black text.
            if (UserEdit.Text == "用户名")
            {
                UserEdit.Text = "";
                UserEdit.Foreground = Brushes.Black;
            }
        }

        private void UserEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            if (UserEdit.Text == "")
            {
                UserEdit.Text = "用户名";
                UserEdit.Foreground = Brushes.LightGray;
            }
        }

        private void Pwremind_GotFocus(object sender, RoutedEventArgs e)
        {
            Pwremind.Visibility = Visibility.Hidden;
            PasswordBox.Visibility = Visibility.Visible;
            PasswordBox.Focus();

        }
        private void PasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // With nothing typed, the real box is hidden again and the placeholder box is shown in
            // its place.
            if (PasswordBox.SecurePassword.Length == 0)
            {
                Pwremind.Visibility = Visibility.Visible;
                PasswordBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 窗体拖动
        /// </summary>
        private void MouseLeftBtnDn(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 立即注册
        /// </summary>
        private void Register_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(MainWindow.KoalaURL + "/centralize/register");
        }

        /// <summary>
        /// 忘记密码链接
        /// </summary>
        private void FindPassWord_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(MainWindow.KoalaURL + "/centralize/forgotPassword");
        }

        /// <summary>
        /// 关闭登录窗口
        /// </summary>
        private void WinClose_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            // Dismissing the window counts as not logged in.
            MainWindow.IsLogin = false;
        }

        /// <summary>
        /// 检测窗口显示状态
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This handler also fires when the window is hidden. Saved values are reloaded only
            // when it is shown, but the select-and-focus below runs in both cases.
            if (this.Visibility == Visibility.Visible)
            {
                UserEdit.Text = MainWindow.ServerClient.GetConfigValue("Account", "");
                PasswordBox.Visibility = Visibility.Visible;
                string pw = MainWindow.ServerClient.GetConfigValue("PW", "");
                PasswordBox.Password = MainWindow.ServerClient.StringToEncrypt(pw, false); //解密 
                // Any non-empty decrypted password marks the password as remembered.
                if (String.Empty != PasswordBox.Password)
                {
                    chkRememberPassword.IsChecked = true;
                }
                if (MainWindow.ServerClient.GetConfigBool("AutoLogin", false))
                {
                    chkAutoLogin.IsChecked = true;
                }
            }
            UserEdit.SelectAll();
            UserEdit.Focus();
        }
        private void chkAutoLogin_Click(object sender, RoutedEventArgs e)
        {
            // Checking auto-login also checks remember password, and chkRememberPassword_Click
            // clears auto-login when remember password is unchecked. Through these clicks,
            // auto-login can only be turned on together with remember password.
            if (chkAutoLogin.IsChecked.Value == true)
            {
                chkRememberPassword.IsChecked = true;
            }
        }

        private void chkRememberPassword_Click(object sender, RoutedEventArgs e)
        {
            if (chkRememberPassword.IsChecked.Value == false)
            {
                chkAutoLogin.IsChecked = false;
            }
        }
    }
}
