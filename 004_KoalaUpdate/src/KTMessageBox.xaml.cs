/*
 * Provides a modal message dialog modelled on the standard message box. Each SetShow overload
 * fills the title and text, shows the window with ShowDialog and returns a MessageBoxResult. Only
 * the overload taking a MessageBoxButton chooses the visible button row and maps the outcome to
 * Yes, No, OK or Cancel; the other overloads always return OK. The button handlers set
 * DialogResult and the isNo flag, and SetShow reads both after the dialog closes.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace KoalaUpdate
{
    /// <summary>
    /// KTMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class KTMessageBox : Window
    {
        // ShowDialog gives false both for No and for a box closed without a choice.
        bool isNo;

        public KTMessageBox()
        {
            InitializeComponent();
        }

        public MessageBoxResult SetShow(string MessageBoxText)
        {
            this.tbInfo.Text = MessageBoxText;
            ShowDialog();
            return MessageBoxResult.OK;
        }

        public MessageBoxResult SetShow(string MessageBoxText, string caption)
        {
            this.tbTitle.Text = caption;
            this.tbInfo.Text = MessageBoxText;
            ShowDialog();
            return MessageBoxResult.OK;
        }


        public MessageBoxResult SetShow(string MessageBoxText, string caption, MessageBoxButton button)
        {
            SetMessageBoxButton(button);
            this.tbTitle.Text = caption;
            this.tbInfo.Text = MessageBoxText;
            bool? result = ShowDialog();
            // For YesNoCancel, any non-true result without the isNo flag counts as Cancel, so the
            // Cancel button and a plain close both give Cancel, and only the No button gives No.
            if (result != true && !isNo && button == MessageBoxButton.YesNoCancel) return MessageBoxResult.Cancel;
            // For the other button sets the bool is mapped directly; for example YesNo with false
            // gives No.
            return GetMBoxBtnResult(button, result.Value);
        }

        public MessageBoxResult SetShow(Exception ex)
        {
            this.tbTitle.Text = "异常";
            this.tbInfo.Text = String.Format("{0}\n{1}\n{2}\n{3}",
                 ex.Message, ex.Source, ex.StackTrace, ex.TargetSite);
            ShowDialog();
            return MessageBoxResult.OK;
        }

        //set button
        public void SetMessageBoxButton(MessageBoxButton button)
        {
            // Collapses the OK row to zero height, then gives the row for the chosen set star
            // height so its buttons take the space; for OK the OK row goes back to star, and for
            // YesNo the YesNo row grows.
            GridLengthConverter gridConverter = new GridLengthConverter();
            this.gRow.Height = (GridLength)gridConverter.ConvertFromString("0");
            switch (button)
            {
                case MessageBoxButton.OK:
                    this.gRow.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
                case MessageBoxButton.OKCancel:
                    this.gRowOC.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
                case MessageBoxButton.YesNo:
                    this.gRowYN.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
                case MessageBoxButton.YesNoCancel:
                    this.gRowYNC.Height = (GridLength)gridConverter.ConvertFromString("*");
                    break;
            }

        }

        //get result
        public MessageBoxResult GetMBoxBtnResult(MessageBoxButton button, bool result)
        {
            // Because the argument is a plain bool, the YesNoCancel case yields only Yes or No
            // here; Cancel for that set is settled earlier in SetShow.
            switch (button)
            {
                case MessageBoxButton.OK:
                    return MessageBoxResult.OK;
                case MessageBoxButton.OKCancel:
                    if (result == true)
                        return MessageBoxResult.OK;
                    else
                        return MessageBoxResult.Cancel;
                case MessageBoxButton.YesNo:
                    if (result == true)
                        return MessageBoxResult.Yes;
                    else
                        return MessageBoxResult.No;
                case MessageBoxButton.YesNoCancel:
                    if (result == true)
                        return MessageBoxResult.Yes;
                    else
                        if (result == false)
                            return MessageBoxResult.No;
                        else
                            return MessageBoxResult.Cancel;
            }
            // Button values not listed above give OK for true and None otherwise.
            if (result == true)
                return MessageBoxResult.OK;
            else
                return MessageBoxResult.None;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a box taller than the primary screen is changed: the window and text grow 300
            // wider, and the text height is capped 100 below the screen height.
            if (this.ActualHeight > SystemParameters.PrimaryScreenHeight)
            {
                double widthDis = 300;
                // If 300 extra would overrun the screen, the growth is cut to what fits with a 20
                // margin; for example, a screen width of 1920 and a text MaxWidth of 1700 give
                // 1920 - 1700 - 20 = 200.
                if (this.tbInfo.MaxWidth + widthDis > SystemParameters.PrimaryScreenWidth)
                {
                    widthDis = SystemParameters.PrimaryScreenWidth - this.tbInfo.MaxWidth - 20;
                }
                this.MaxWidth += widthDis;
                this.tbInfo.MaxWidth += widthDis;

                this.tbInfo.MaxHeight = SystemParameters.PrimaryScreenHeight - 100;
            }

        }

        private void rtTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging is skipped while the right button is also held.
            if (e.RightButton == MouseButtonState.Pressed) return;
            DragMove();
        }

        private void btnClose_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closes without setting DialogResult, so ShowDialog returns false.
            Close();
        }

        private void btnOK_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnOCOK_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnOCCancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnYNCYes_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnYNCNo_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Set before closing so SetShow reports No for this button.
            isNo = true;
            DialogResult = false;
            Close();
        }

        private void btnYNCCancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null result with isNo unset makes SetShow return Cancel.
            DialogResult = null;
            Close();
        }

        private void btnYNYes_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnYNNo_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
            Close();
        }


    }
}
