/*
 * Shows a modal dialog with a title, a message and one of four button rows, and turns the way it
 * was closed into a MessageBoxResult. Each SetShow overload fills in the text, marks the default
 * button, blocks in ShowDialog and maps the dialog result afterwards. copyBtn points at the
 * highlighted button, whose Tag is the string "True" while the button it replaced is set back to
 * "False". Arrow keys move the highlight, and Enter commits it just as a mouse press on that
 * button would. Because ShowDialog reports only true or false, isNo is what lets the three-button
 * box tell No apart from Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenbeVia
{
    public partial class KTMessageBox : Window
    {
        /// <summary>
        /// The button currently highlighted and focused; Enter acts on it and the arrow keys move
        /// it. It stays null until BtnStatusInitialize or a matching SetMessageBoxButton case
        /// assigns it.
        /// </summary>
        Button copyBtn;
        // ShowDialog gives false both for No and for a box closed without a choice.
        bool isNo;

        public KTMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the message with OK highlighted and returns OK however the window was closed,
        /// including by Escape or the close button.
        /// </summary>
        public MessageBoxResult SetShow(string MessageBoxText)
        {
            BtnStatusInitialize();

            this.tbInfo.Text = MessageBoxText;
            this.ShowDialog();

            return MessageBoxResult.OK;
        }

        public MessageBoxResult SetShow(string MessageBoxText, string caption)
        {
            BtnStatusInitialize();

            this.tbTitle.Text = caption;
            this.tbInfo.Text = MessageBoxText;
            this.ShowDialog();

            return MessageBoxResult.OK;

        }

        /// <summary>
        /// 区分MessageBoxButton
        /// </summary>
        /// <param name="MessageBoxText"></param>
        /// <param name="caption"></param>
        /// <param name="button"></param>
        /// <returns></returns>
        public MessageBoxResult SetShow(string MessageBoxText, string caption, MessageBoxButton button)
        {
            // Chooses and highlights the button row for this kind of box; this overload does not
            // go through BtnStatusInitialize.
            SetMessageBoxButton(button);

            this.tbTitle.Text = caption;
            this.tbInfo.Text = MessageBoxText;
            bool? result = this.ShowDialog();

            // GetMBoxBtnResult only receives a bool, so for Yes/No/Cancel it can return only Yes
            // or No, and Cancel must be decided here. Example: Escape or the close button leaves
            // result false and isNo false, which gives Cancel; the No button sets isNo and falls
            // through to give No. For OK/Cancel and Yes/No, a window closed without a choice maps
            // to Cancel and No.
            if (result != true && !isNo && button == MessageBoxButton.YesNoCancel) return MessageBoxResult.Cancel;
            return GetMBoxBtnResult(button, result == true);
        }

        public MessageBoxResult SetShow(Exception ex)
        {
            BtnStatusInitialize();

            this.tbTitle.Text = "异常";
            // Shows message, source, stack trace and target method on separate lines; a null part
            // prints as an empty line.
            this.tbInfo.Text = string.Format("{0}\n{1}\n{2}\n{3}", ex.Message, ex.Source, ex.StackTrace, ex.TargetSite);
            this.ShowDialog();


            return MessageBoxResult.OK;
        }

        /// <summary>
        /// Clears the Tag of the previously highlighted button so that only one button carries
        /// "True", then makes btnOK the focused, highlighted button.
        /// </summary>
        private void BtnStatusInitialize()
        {
            if (copyBtn != null)
                copyBtn.Tag = "False";

            this.btnOK.Focus();
            this.copyBtn = this.btnOK;
            this.copyBtn.Tag = "True";
        }

        /// <summary>
        /// 根据MessageBoxButton显示对应的Tag
        /// </summary>
        /// <param name="button"></param>
        public void SetMessageBoxButton(MessageBoxButton button)
        {
            // Collapses gRow to zero height, then sets the chosen row to star height. gRow is the
            // only row collapsed here, so it stays hidden unless the OK case restores it.
            GridLengthConverter gridConverter = new GridLengthConverter();
            this.gRow.Height = (GridLength)gridConverter.ConvertFromString("0");

            switch (button)
            {
                case MessageBoxButton.OK:
                    this.btnOK.Focus();
                    this.btnOK.Tag = "True";
                    this.copyBtn = this.btnOK;
                    this.gRow.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
                case MessageBoxButton.OKCancel:
                    this.btnOCOK.Focus();
                    this.btnOCOK.Tag = "True";
                    this.copyBtn = this.btnOCOK;
                    this.gRowOC.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
                case MessageBoxButton.YesNo:
                    this.btnYNYes.Focus();
                    this.btnYNYes.Tag = "True";
                    this.copyBtn = this.btnYNYes;
                    this.gRowYN.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
                case MessageBoxButton.YesNoCancel:
                    this.btnYNCYes.Focus();
                    this.btnYNCYes.Tag = "True";
                    this.copyBtn = this.btnYNCYes;
                    this.gRowYNC.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
            }
        }

        /// <summary>
        /// 得到messagebox操作的结果(bool)
        /// </summary>
        /// <param name="button">Window的DialogResult</param>
        /// <param name="result">操作的结果</param>
        /// <returns>返回message的MessageBoxResult</returns>
        public MessageBoxResult GetMBoxBtnResult(MessageBoxButton button, bool result)
        {
            // A true result means the affirmative button (OK or Yes) and false means the negative
            // one (Cancel or No); a box with only OK always reports OK.
            switch (button)
            {
                case MessageBoxButton.OK:
                    return MessageBoxResult.OK;
                case MessageBoxButton.OKCancel:
                    if (result == true) return MessageBoxResult.OK;
                    else if (result == false) return MessageBoxResult.Cancel;
                    else return MessageBoxResult.None;
                case MessageBoxButton.YesNo:
                    if (result == true) return MessageBoxResult.Yes;
                    else if (result == false) return MessageBoxResult.No;
                    break;
                case MessageBoxButton.YesNoCancel:
                    if (result == true) return MessageBoxResult.Yes;
                    else if (result == false) return MessageBoxResult.No;
                    else return MessageBoxResult.Cancel;
            }

            // Reached only for a button value that none of the cases above handles.
            if (result == true) return MessageBoxResult.OK;
            else return MessageBoxResult.None;
        }

        /// <summary>
        /// 当对话框的高度大于屏幕时，控制加宽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the dialog is taller than the primary screen, the window and the text both grow
            // wider by 300 units, or by less if that would push the text past the screen width.
            // The text height is then capped 100 units below the screen height. Example: screen
            // width 1920 and text MaxWidth 1700 give 1920 - 1700 - 20 = 200, so the text may grow
            // to 1900.
            if (this.ActualHeight > SystemParameters.PrimaryScreenHeight)
            {
                double width = 300;
                if (this.tbInfo.MaxWidth + width > SystemParameters.PrimaryScreenWidth)
                    width = SystemParameters.PrimaryScreenWidth - this.tbInfo.MaxWidth - 20;

                this.MaxWidth += width;
                this.tbInfo.MaxWidth += width;

                this.tbInfo.MaxHeight = SystemParameters.PrimaryScreenHeight - 100;
            }
        }

        #region 鼠标拖动
        /// <summary>
        /// 鼠标在标题栏拖动，移动对话框的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rtTitle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Dragging is skipped while the right button is also held down.
            if(e.RightButton != MouseButtonState.Pressed) 
                this.DragMove();
        }
        #endregion

        #region 关闭、按钮事件设置
        private void btnClose_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Closes without setting DialogResult, so ShowDialog returns false. That maps to
            // Cancel for OK/Cancel and Yes/No/Cancel, to No for Yes/No, and to OK in the overloads
            // that always return OK.
            this.Close();
        }

        private void btnOK_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnOCOK_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnOCCancel_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnYNCYes_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnYNCNo_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // isNo is set before closing so that SetShow reports No rather than Cancel for this
            // false result.
            isNo = true;
            this.DialogResult = false;
            this.Close();
        }

        private void btnYNCCancel_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Leaves DialogResult null, so ShowDialog returns false while isNo stays false, and
            // SetShow turns that into Cancel.
            this.DialogResult = null;
            this.Close();
        }

        private void btnYNYes_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnYNNo_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        #endregion

        #region 键盘操作方式
        /// <summary>
        /// 鼠标焦点变化，同时调整copybtn对Tag的值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_KeyDown(object sender, KeyEventArgs e)
        {
            // For OK/Cancel and Yes/No, either arrow toggles between the two buttons. For
            // Yes/No/Cancel, Left cycles Yes, No, Cancel and back to Yes, while Right cycles in
            // the opposite order. A box with only OK matches no group, so nothing moves.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                if (copyBtn.Name != "btnOK")
                    copyBtn.Tag = "False";//只有OK按钮时，不用调整tag的值，否则将变为隐藏

                #region OK/Cancel对话框
                if (copyBtn.Name == "btnOCOK" || copyBtn.Name == "btnOCCancel")
                {
                    if (copyBtn.Name == "btnOCOK")
                    {
                        this.btnOCCancel.Focus();
                        this.btnOCCancel.Tag = "True";
                        copyBtn = this.btnOCCancel;
                    }
                    else
                    {
                        this.btnOCOK.Focus();
                        this.btnOCOK.Tag = "True";
                        copyBtn = this.btnOCOK;
                    }
                    return;
                }
                #endregion

                #region Yes/NO对话框
                if (copyBtn.Name == "btnYNYes" || copyBtn.Name == "btnYNNo")
                {
                    if (copyBtn.Name == "btnYNYes")
                    {
                        this.btnYNNo.Focus();
                        this.btnYNNo.Tag = "True";
                        copyBtn = this.btnYNNo;
                    }
                    else
                    {
                        this.btnYNYes.Focus();
                        this.btnYNYes.Tag = "True";
                        copyBtn = this.btnYNYes;
                    }
                    return;
                }
                #endregion

                #region YesNoCancel对话框
                if (copyBtn.Name == "btnYNCYes" || copyBtn.Name == "btnYNCNo" || copyBtn.Name == "btnYNCCancel")
                {
                    if (e.Key == Key.Left)
                    {
                        if (copyBtn.Name == "btnYNCYes")
                        {
                            this.btnYNCNo.Focus();
                            this.btnYNCNo.Tag = "True";
                            copyBtn = this.btnYNCNo;
                        }
                        else if (copyBtn.Name == "btnYNCNo")
                        {
                            this.btnYNCCancel.Focus();
                            this.btnYNCCancel.Tag = "True";
                            copyBtn = this.btnYNCCancel;
                        }
                        else
                        {
                            this.btnYNCYes.Focus();
                            this.btnYNCYes.Tag = "True";
                            copyBtn = this.btnYNCYes;
                        }
                    }
                    else
                    {
                        if (copyBtn.Name == "btnYNCYes")
                        {
                            this.btnYNCCancel.Focus();
                            this.btnYNCCancel.Tag = "True";
                            copyBtn = this.btnYNCCancel;
                        }
                        else if (copyBtn.Name == "btnYNCNo")
                        {
                            this.btnYNCYes.Focus();
                            this.btnYNCYes.Tag = "True";
                            copyBtn = this.btnYNCYes;
                        }
                        else
                        {
                            this.btnYNCNo.Focus();
                            this.btnYNCNo.Tag = "True";
                            copyBtn = this.btnYNCNo;
                        }
                    }
                }
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// 键盘操作事件 Enter=OK, Esc = Close 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // isNo is recomputed from the highlighted button, so Enter on No in the
                // three-button box is reported as No, just as a mouse press would be.
                isNo = copyBtn.Name == "btnYNCNo";
                // Each button yields here the same DialogResult that its mouse handler sets.
                if (copyBtn.Name == "btnOK" || copyBtn.Name == "btnOCOK" || copyBtn.Name == "btnYNCYes" || copyBtn.Name == "btnYNYes")
                    this.DialogResult = true;
                else if (copyBtn.Name == "btnYNCNo" || copyBtn.Name == "btnYNNo")
                    this.DialogResult = false;
                else if (copyBtn.Name == "btnOCCancel" || copyBtn.Name == "btnYNCCancel")
                    this.DialogResult = null;

                this.Close();

                // Marking the key handled stops it from being routed any further.
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Escape)
            {
                // Escape closes without a result, which behaves the same as the close button.
                this.Close();
                e.Handled = true;
            }
        }
    }
}
