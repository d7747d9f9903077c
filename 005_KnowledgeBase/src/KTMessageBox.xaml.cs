/*
 * A modal message window with four button sets: OK, OK/Cancel, Yes/No and Yes/No/Cancel. A SetShow
 * overload fills the title and text, prepares the buttons and blocks in ShowDialog. The click
 * handlers and the Return key then set DialogResult, and SetShow turns that bool? into a
 * MessageBoxResult. copyBtn tracks the button that counts as focused; the arrow keys move it and
 * Return activates it, with its Tag set to "True" and the button it leaves set to "False". isNo
 * separates a No choice from a plain close, since both yield false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Diagnostics;

namespace KnowledgeBase {
    /// <summary>
    /// KTMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class KTMessageBox : Window {
        #region== 内部变量 ==
        /// <summary>
        /// Set by BtnStatusInitialize or SetMessageBoxButton before ShowDialog. The key handlers
        /// compare its Name against the button names declared in the XAML.
        /// </summary>
        Button copyBtn = null;                                                  // 现焦点按扭
        // ShowDialog gives false both for No and for a box closed without a choice.
        bool isNo;
        #endregion 内部变量

        #region == 构造函数 ==

        public KTMessageBox() {
            InitializeComponent();                                              // 调用初始界面
        }

        #endregion 构造函数

        #region == 公共方法 ==

        // == MessageBox Show方法 ==
        public MessageBoxResult SetShow(string MessageBoxText) {
            // This overload sets no title, so the title text stays as the XAML sets it.
            BtnStatusInitialize();
            tbInfo.Text = MessageBoxText;

            ShowDialog();

            // OK is returned however the window closed, including through the close button or
            // Escape.
            return MessageBoxResult.OK;
        }
        public MessageBoxResult SetShow(string MessageBoxText, string caption) {
            BtnStatusInitialize();
            tbTitle.Text = caption;
            tbInfo.Text = MessageBoxText;

            ShowDialog();

            return MessageBoxResult.OK;
        }

        public MessageBoxResult SetShow(string MessageBoxText, string caption, MessageBoxButton button) {
            // Unlike the other overloads, this one does not call BtnStatusInitialize;
            // SetMessageBoxButton focuses and marks the first button of the chosen set itself.
            SetMessageBoxButton(button);

            tbTitle.Text = caption;
            tbInfo.Text = MessageBoxText;

            // Worked cases for Yes/No/Cancel: Yes gives true, which maps to Yes. No sets isNo and
            // gives false, which maps to No. Cancel, the close button or Escape give a result that
            // is not true with isNo still false, so the check below returns Cancel. For the other
            // sets the bool goes straight to GetMBoxBtnResult.
            var result = this.ShowDialog();

            // A Yes/No/Cancel box closed without Yes or No is Cancel; otherwise GetMBoxBtnResult
            // maps true and false to the button set.
            if (result != true && !isNo && button == MessageBoxButton.YesNoCancel) return MessageBoxResult.Cancel;
            return GetMBoxBtnResult(button, result.Value);
        }

        // == 异常处理 ==
        public MessageBoxResult SetShow(Exception ex) {
            BtnStatusInitialize();
            tbTitle.Text = "异常";
            // Each part of the exception goes on its own line: the message, the source, the stack
            // trace and then the method that threw.
            tbInfo.Text = string.Format("{0}\n{1}\n{2}\n{3}", ex.Message, ex.Source, ex.StackTrace, ex.TargetSite);

            ShowDialog();

            return MessageBoxResult.OK;
        }

        #endregion 公共方法

        #region == 私有方法 ==

        // == 按钮状态初始化 ==
        private void BtnStatusInitialize() {
            // Clears the mark on the previously tracked button, so only one button carries Tag
            // "True".
            if (copyBtn != null) {
                copyBtn.Tag = "False";                                          // 设置Tag属性为 False
            }
            btnOK.Focus();                                                      // 将焦点置于“确定”按钮
            copyBtn = btnOK;
            copyBtn.Tag = "True";                                               // 设置Tag属性为 True            
        }

        // ＝＝设置按扭状态＝＝
        public void SetMessageBoxButton(MessageBoxButton button) {
            GridLengthConverter converter = new GridLengthConverter();          // 控件大小转换器
            // Only the OK row is collapsed here; the matching case then gives its own row a star
            // height so it fills the button area.
            gRow.Height = (GridLength)converter.ConvertFromString("0");         // 默认状态下隐藏所有按钮层
            switch (button) {
                // A value outside the four sets leaves the OK row collapsed and copyBtn unchanged.
                default:
                    break;
                case MessageBoxButton.OK:
                    btnOK.Focus();                                              // 将焦点置于“确定”按钮 
                    btnOK.Tag = "True";                                         // 设置Tag属性为 True
                    copyBtn = btnOK;                                            // 给当前焦点按钮赋值
                    gRow.Height = (GridLength)converter.ConvertFromString("*"); // 显示当前需要的那层按钮（其他的覆盖它）
                    break;
                case MessageBoxButton.OKCancel:
                    btnOCOK.Focus();                                            // 将焦点置于“确定”按钮 
                    btnOCOK.Tag = "True";                                       // 设置Tag属性为 True
                    copyBtn = btnOCOK;                                          // 给当前焦点按钮赋值
                    gRowOC.Height = (GridLength)converter.ConvertFromString("*"); // 显示当前需要的那层按钮（其他的覆盖它）
                    break;
                case MessageBoxButton.YesNo:
                    btnYNYes.Focus();                                           // 将焦点置于“是”按钮 
                    btnYNYes.Tag = "True";                                      // 设置Tag属性为 True
                    copyBtn = btnYNYes;                                         // 给当前焦点按钮赋值
                    gRowYN.Height = (GridLength)converter.ConvertFromString("*"); // 显示当前需要的那层按钮（其他的覆盖它）
                    break;
                case MessageBoxButton.YesNoCancel:
                    btnYNCYes.Focus();                                          // 将焦点置于“是”按钮 
                    btnYNCYes.Tag = "True";                                     // 设置Tag属性为 True
                    copyBtn = btnYNCYes;                                        // 给当前焦点按钮赋值
                    gRowYNC.Height = (GridLength)converter.ConvertFromString("*"); // 显示当前需要的那层按钮（其他的覆盖它）
                    break;
            }
        }

        // == 转换自定义Message的返回值 ==
        public MessageBoxResult GetMBoxBtnResult(MessageBoxButton button, bool result) {
            // Maps the dialog bool onto the button set. True means OK or Yes. False means Cancel
            // for OK/Cancel and No for both Yes/No sets, and the OK set always gives OK. Cancel
            // for Yes/No/Cancel never comes from here, since SetShow returns it before calling
            // this.
            switch (button) {
                case MessageBoxButton.OK:
                    return MessageBoxResult.OK;
                case MessageBoxButton.OKCancel:
                    if (result == true) {
                        return MessageBoxResult.OK;
                    } else {
                        return MessageBoxResult.Cancel;
                    }
                case MessageBoxButton.YesNo:
                    if (result == true) {
                        return MessageBoxResult.Yes;
                    } else {
                        return MessageBoxResult.No;
                    }
                case MessageBoxButton.YesNoCancel:
                    if (result == true) {
                        return MessageBoxResult.Yes;
                    } else {
                        return MessageBoxResult.No;
                    }
                // Reached only for a button value outside the four sets: true gives OK, anything
                // else gives None.
                default:
                    if (result == true) {
                        return MessageBoxResult.OK;
                    } else {
                        return MessageBoxResult.None;
                    }
            }
        }
        #endregion 私有方法

        #region == 事件方法及私有方法 ==

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Widens the box only when its rendered height exceeds the primary screen, so long
            // text wraps into fewer lines.
            if (this.ActualHeight > System.Windows.SystemParameters.PrimaryScreenHeight) {
                double WidthAppend = 300.00;
                // Worked case: a screen width of 1920 and a tbInfo.MaxWidth of 1700 give 2000 >
                // 1920. The extra width then becomes 1920 - 1700 - 20 = 200, leaving the text 20
                // units short of the screen edge.
                if (tbInfo.MaxWidth + WidthAppend > System.Windows.SystemParameters.PrimaryScreenWidth) {
                    WidthAppend = System.Windows.SystemParameters.PrimaryScreenWidth - tbInfo.MaxWidth - 20;    // 如果加宽后超出屏幕宽了，宽度还原
                }
                this.MaxWidth += WidthAppend;
                tbInfo.MaxWidth += WidthAppend;
                // Caps the text height at 100 units below the screen height.
                tbInfo.MaxHeight = System.Windows.SystemParameters.PrimaryScreenHeight - 100;
            }
        }

        private void rtTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // DragMove needs the left button down, which holds in this handler; a press made while
            // the right button is also held does not drag.
            if (e.RightButton != MouseButtonState.Pressed) {
                this.DragMove();
            }
        }

        private void btnClose_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // Closing without a DialogResult makes ShowDialog return false, which SetShow treats
            // the same as Escape.
            this.Close();
        }

        /// <summary>
        /// These buttons act on press rather than release because they handle the preview
        /// mouse-down event.
        /// </summary>
        private void btnOK_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DialogResult = true;
            this.Close();
        }

        private void btnOCOK_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DialogResult = true;
            this.Close();
        }

        private void btnOCCancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DialogResult = false;
            this.Close();
        }

        private void btnYNCYes_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DialogResult = true;
            this.Close();
        }

        private void btnYNCNo_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // isNo lets SetShow report No instead of Cancel, since both leave ShowDialog returning
            // false.
            isNo = true;
            DialogResult = false;
            this.Close();
        }

        private void btnYNCCancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Leaves the result not true with isNo false, which SetShow reports as Cancel.
            DialogResult = null;
            this.Close();
        }

        private void btnYNYes_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DialogResult = true;
            this.Close();
        }

        private void btnYNNo_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DialogResult = false;
            this.Close();
        }

        // 单纯的焦点按扭切换
        private void Btn_KeyDown(object sender, KeyEventArgs e) {
            // Left and Right move the mark within the visible set. In two-button sets either key
            // toggles. With btnOK alone nothing moves and its Tag stays "True".
            if (e.Key == Key.Left || e.Key == Key.Right) {
                if (copyBtn.Name != "btnOK") {
                    copyBtn.Tag = "False";
                }
                if (copyBtn.Name == "btnOCOK" || copyBtn.Name == "btnOCCancel") {
                    if (copyBtn.Name == "btnOCOK") {
                        btnOCCancel.Focus();                                    // 将焦点置于另一个按钮
                        btnOCCancel.Tag = "True";
                        copyBtn = btnOCCancel;
                    } else {
                        btnOCOK.Focus();                                        // 将焦点置于另一个按钮
                        btnOCOK.Tag = "True";
                        copyBtn = btnOCOK;
                    }
                } else if (copyBtn.Name == "btnYNYes" || copyBtn.Name == "btnYNNo") {
                    if (copyBtn.Name == "btnYNYes") {
                        btnYNNo.Focus();                                        // 将焦点置于另一个按钮
                        btnYNNo.Tag = "True";
                        copyBtn = btnYNNo;
                    } else {
                        btnYNYes.Focus();                                       // 将焦点置于另一个按钮
                        btnYNYes.Tag = "True";
                        copyBtn = btnYNYes;
                    }
                } else if (copyBtn.Name == "btnYNCYes" || copyBtn.Name == "btnYNCNo" || copyBtn.Name == "btnYNCCancel") {
                    // Three-button cycle: Left goes Yes → No → Cancel → Yes, and Right goes Yes →
                    // Cancel → No → Yes.
                    if (e.Key == Key.Left) {
                        if (copyBtn.Name == "btnYNCYes") {
                            btnYNCNo.Focus();                                   // 将焦点置于另一个按钮
                            btnYNCNo.Tag = "True";
                            copyBtn = btnYNCNo;
                        } else if (copyBtn.Name == "btnYNCNo") {
                            btnYNCCancel.Focus();                               // 将焦点置于另一个按钮
                            btnYNCCancel.Tag = "True";
                            copyBtn = btnYNCCancel;
                        } else {
                            btnYNCYes.Focus();                                  // 将焦点置于另一个按钮
                            btnYNCYes.Tag = "True";
                            copyBtn = btnYNCYes;
                        }
                    } else {
                        if (copyBtn.Name == "btnYNCYes") {
                            btnYNCCancel.Focus();                               // 将焦点置于另一个按钮
                            btnYNCCancel.Tag = "True";
                            copyBtn = btnYNCCancel;
                        } else if (copyBtn.Name == "btnYNCNo") {
                            btnYNCYes.Focus();                                  // 将焦点置于另一个按钮
                            btnYNCYes.Tag = "True";
                            copyBtn = btnYNCYes;
                        } else {
                            btnYNCNo.Focus();                                   // 将焦点置于另一个按钮
                            btnYNCNo.Tag = "True";
                            copyBtn = btnYNCNo;
                        }
                    }
                }
            }
        }

        private void KM_KeyDown(object sender, KeyEventArgs e) {
            // Return activates copyBtn, the button tracked by the arrow keys, rather than the
            // control with keyboard focus. Escape closes without a DialogResult, which the
            // Yes/No/Cancel path reports as Cancel. Handled keeps the key from reaching further
            // handlers.
            if (e.Key == Key.Return) {                                          // 执行控件
                // Recomputed on every Return, so isNo is true only when No itself is activated.
                isNo = copyBtn.Name == "btnYNCNo";
                if (copyBtn.Name == "btnOK" || copyBtn.Name == "btnOCOK" || copyBtn.Name == "btnYNCYes" || copyBtn.Name == "btnYNYes") {
                    DialogResult = true;
                } else if (copyBtn.Name == "btnYNCNo" || copyBtn.Name == "btnYNNo") {
                    DialogResult = false;
                } else if (copyBtn.Name == "btnOCCancel" || copyBtn.Name == "btnYNCCancel") {
                    DialogResult = null;
                }
                this.Close();
                e.Handled = true;
            } else if (e.Key == Key.Escape) {                                   // 退出窗口
                this.Close();
                e.Handled = true;
            }
        }
        #endregion 事件方法及私有方法
    }
}
