/*
 * A WPF login window that takes an account and password, logs in through the shared client and, on
 * success, stores the account and user name in CommonUtils, updates the ribbon label, hides
 * itself, merges duplicated library entries, refreshes references and starts sync login. Login can
 * also run with no password to check an existing session, and with IsInitial true to skip saving
 * the remember and auto-login choices. Each time the window is shown it reloads the saved account,
 * password and auto-login setting. Closing only hides it, so the same instance is reused.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

namespace FenbeVia
{
    public partial class LoginWin : Window
    {
        public LoginWin()
        {
            InitializeComponent();
            UserEdit.Focus();
        }

        /// <summary>
        /// Returns CommonUtils.IsLogined. An empty password only asks the client whether the
        /// account is already logged in. loginInfo is filled only on the password path.
        /// </summary>
        public bool Login(string account, ref string loginInfo, string password = "", bool IsInitial = false)
        {
            if (string.IsNullOrEmpty(password))
            {
                CommonUtils.IsLogined = Globals.ThisAddIn.client.IsLogined(account, CommonUtils.AppID);
            }
            else
            {
                CommonUtils.IsLogined = Globals.ThisAddIn.client.Login(account, password, CommonUtils.AppID, ref loginInfo);
            }

            if (CommonUtils.IsLogined)
            {
                // The user info is expected as "account|name". Any other number of parts leaves
                // Account and UserName as they were, yet the ribbon label is still set from
                // UserName.
                string[] userInfo = Globals.ThisAddIn.client.GetUserInfo().Split('|');
                if (userInfo.Length == 2)
                {
                    CommonUtils.Account = userInfo[0];
                    CommonUtils.UserName = userInfo[1];
                    Globals.ThisAddIn.client.SetConfigValue("Account", CommonUtils.Account);
                }

                Globals.Ribbons.ToolsRibbon.btnUserName.Label = CommonUtils.UserName;
                this.Visibility = System.Windows.Visibility.Hidden;

                // Finds names that occur on more than one active (Status 0) Info row among rows
                // with an empty or null author, the current account or the listed authors. Single
                // quotes in the account are doubled so it stays one SQL literal, e.g. O'Neil
                // becomes O''Neil.
                string sql = string.Format("SELECT count(ID) countID FROM Info WHERE (Author IN ('', '{0}', 'system', 'bridaria') OR Author ISNULL) AND Status=0\r\n                                            GROUP BY Name HAVING (countID>1)", (CommonUtils.Account ?? string.Empty).Replace("'", "''"));
                string ret = Globals.ThisAddIn.client.Search(sql);
                // A result that is neither empty nor "[]" means at least one duplicated name was
                // found, so the library merge runs.
                if (!string.IsNullOrEmpty(ret) && ret != "[]")
                {
                    Globals.ThisAddIn.client.MergeLib(null, null, null, null, null);
                }
                
                Globals.ThisAddIn.TransEditerObj.RefreshReference(null);

                Globals.ThisAddIn.clientSync.SyncLogin();

                // The initial call skips this block, so the saved password and auto-login setting
                // are not overwritten.
                if (!IsInitial)
                {
                    //记住密码
                    if (chkRememberPassword.IsChecked.Value)
                    {
                        // The stored value is reversed on show by the same call with false.
                        var passwordCrypted = Globals.ThisAddIn.client.StringToEncrypt(password, true);
                        Globals.ThisAddIn.client.SetConfigValue("PW", passwordCrypted);
                    }
                    else
                    {
                        Globals.ThisAddIn.client.SetConfigValue("PW", string.Empty);
                    }
                    // IsChecked is a nullable bool, so this stores its text form, which is read
                    // back with GetConfigBool.
                    Globals.ThisAddIn.client.SetConfigValue("AutoLogin", chkAutoLogin.IsChecked.ToString());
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
            // Copies the secure password into unmanaged memory and then into an ordinary string.
            string str = Marshal.PtrToStringUni(Marshal.SecureStringToGlobalAllocUnicode(PasswordBox.SecurePassword));

            // The placeholder text counts as an empty account.
            if (UserEdit.Text == "用户名" || string.IsNullOrEmpty(UserEdit.Text))
            {
                KMessageBox.Show("帐号不能为空", "提示");
                UserEdit.Focus();
                return;

            }

            if (string.IsNullOrEmpty(str))
            {
                KMessageBox.Show("密码不能为空", "提示");
                // Focusing Pwremind triggers its GotFocus handler, which swaps in the real
                // PasswordBox.
                Pwremind.Focus();
                return;

            }

            string loginInfo = string.Empty;
            if (!this.Login(UserEdit.Text, ref loginInfo, str, false))
            {
                // Only the wrong-password and unknown-account messages are kept, and each selects
                // the field to correct. Any other result, including an empty one, is shown as the
                // timeout message.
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
                return;
            }
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the password box submits, the same as the button.
                Btn_Submit(sender, e);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
            // Cancelling the close keeps the window alive so it can be shown again later.
            e.Cancel = true;
        }

        private void UserEdit_Focus(object sender, RoutedEventArgs e)
        {
            // Clears the grey placeholder text on focus so the user types into an empty black
            // field.
            if (UserEdit.Text == "用户名")
            {
                UserEdit.Text = "";
                UserEdit.Foreground = Brushes.Black;
            }
        }

        private void UserEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Restores the placeholder only when nothing was typed.
            if (UserEdit.Text == "")
            {
                UserEdit.Text = "用户名";
                UserEdit.Foreground = Brushes.LightGray;
            }
        }

        private void Pwremind_GotFocus(object sender, RoutedEventArgs e)
        {
            Pwremind.Visibility = System.Windows.Visibility.Hidden;
            PasswordBox.Visibility = System.Windows.Visibility.Visible;
            PasswordBox.Focus();
        }

        private void PasswordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Returns to the Pwremind placeholder only if the password is still empty.
            if (PasswordBox.SecurePassword.Length == 0)
            {
                Pwremind.Visibility = System.Windows.Visibility.Visible;
                PasswordBox.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void MouseLeftBtnDn(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by dragging it with the left button.
            this.DragMove();
        }

        private void Register_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(CommonUtils.KoalaURL + "/centralize/register");
        }

        private void FindPassWord_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(CommonUtils.KoalaURL + "/centralize/forgotPassword");
        }

        private void WinClose_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This handler also runs on hide, but settings reload only when the window becomes
            // visible. Selection and focus are reset in both cases.
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                UserEdit.Text = Globals.ThisAddIn.client.GetConfigValue("Account", "");
                PasswordBox.Visibility = System.Windows.Visibility.Visible;
                string passwordCrypted = Globals.ThisAddIn.client.GetConfigValue("PW", "");
                PasswordBox.Password = Globals.ThisAddIn.client.StringToEncrypt(passwordCrypted, false);
                // A non-empty recovered password ticks the remember box. Nothing here ever unticks
                // it.
                if (string.Empty != PasswordBox.Password)
                {
                    chkRememberPassword.IsChecked = true;
                }
                if (Globals.ThisAddIn.client.GetConfigBool("AutoLogin", false))
                {
                    chkAutoLogin.IsChecked = true;
                }
            }
            UserEdit.SelectAll();
            UserEdit.Focus();
        }

        private void chkAutoLogin_Click(object sender, RoutedEventArgs e)
        {
            // Auto-login needs a saved password, so ticking it also ticks remember-password.
            if (chkAutoLogin.IsChecked.Value)
            {
                chkRememberPassword.IsChecked = true;
            }
        }

        private void chkRememberPassword_Click(object sender, RoutedEventArgs e)
        {
            // Unticking remember-password also clears auto-login, the reverse of the rule above.
            if (!chkRememberPassword.IsChecked.Value)
            {
                chkAutoLogin.IsChecked = false;
            }
        }
    }
}
