/*
 * Shows one class entry (name, count, kind marker and a new-class flag) from a FieldData set
 * through the Termclass dependency property, and lets the user type a new class name in an inline
 * text box. When that box becomes visible it is cleared and focused, which pauses the hover
 * handlers. Finishing input by Enter, Escape or losing focus builds a fresh FieldData from the
 * shown values and assigns it back to Termclass, so the change callback redraws the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
 
 namespace KnowledgeBase
{
    /// <summary>
    /// ClassUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ClassUserControl : UserControl
    {
        /// <summary>
        /// 类属性
        /// </summary>
        public FieldData Termclass
        {
            get { return (FieldData)GetValue(TermclassProperty); }
            set { SetValue(TermclassProperty, value); }
        }
        /// <summary>
        /// Every new value runs OnProChanged, which fills the name, count and tags of the child
        /// elements from the data.
        /// </summary>
        public static readonly DependencyProperty TermclassProperty =
                    DependencyProperty.Register("Termclass", typeof(FieldData),typeof( ClassUserControl),new FrameworkPropertyMetadata(new PropertyChangedCallback(OnProChanged)));
        /// <summary>
        /// 类属性改变
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private static void OnProChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {  
           // tbkName.Tag and txbNum double as the stored id and count that tboxInputFinished
           // parses back later; for example id 42, num 3 and no "F" give Tag 42, text "3" and
           // imgNo tag "file".
           ClassUserControl userC= o as ClassUserControl;
           FieldData field = (FieldData)e.NewValue;
           userC.tbkName.Text = field.name;
           userC.tbkName.ToolTip = field.name;
           userC.tbkName.Tag = field.id;
           userC.txbNum.Text = field.num.ToString();
           if (field.no== "U")
           {
               userC.imgNo.Tag = "user";
           }
           else
           {
               userC.imgNo.Tag = "file";
           }
           // The flag is stored as the text "True" or "False".
           userC.tboxNew.Tag = field.isCreateNewClass.ToString();
        }

        public ClassUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// False while the new-class text box has focus, so hovering leaves the rectangle fill
        /// alone; tboxInputFinished sets it back to true.
        /// </summary>
        private bool isMouseEvent = true;
        #region userControl事件
        /// <summary>
        /// 进控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!isMouseEvent)
            {
                return;
            }
            SolidColorBrush brush= new SolidColorBrush();
            brush.Color = Color.FromArgb(0,0,0, 0);
            this.rect.Fill=brush;
        }
        /// <summary>
        /// 离控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!isMouseEvent)
            {
                return;
            }
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = Color.FromArgb(0, 0, 0, 0);
            this.rect.Fill = brush;
        }
        #endregion

        #region 文本框事件

        /// <summary>
        /// 文本框内 获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tboxNew_GotFocus(object sender, RoutedEventArgs e)
        {
            this.isMouseEvent = false;
        }
        /// <summary>
        /// 文本框内 失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tboxNew_LostFocus(object sender, RoutedEventArgs e)
        {
            this.tboxInputFinished();
        }
        /// <summary>
        /// 文本框失去焦点后,创建新类再创建完成之前点击其他按钮进行处理
        /// </summary>
        private void tboxInputFinished()
        {
            // Acts only while the text box is shown, so later focus loss or key presses do
            // nothing. Termclass must have been set before, since the id and count are parsed from
            // tbkName.Tag and txbNum.
            if (this.tboxNew.Visibility == Visibility.Visible)
            {
                SolidColorBrush brush = new SolidColorBrush();
                brush.Color = Color.FromArgb(0, 0, 0, 0);
                this.rect.Fill = brush;
                this.isMouseEvent = true;
                // A new instance makes the property callback fire. With id 42, num 3 and typed
                // "Sub", the result has name "Sub", prename the old name, id 42, num 3 and no "U",
                // so imgNo's tag becomes "user".
                FieldData field = new FieldData();
                field.name = this.tboxNew.Text.ToString();
                field.prename = this.tbkName.Text.ToString();
                field.id =long.Parse(this.tbkName.Tag.ToString());
                field.no = "U";
                field.isCreateNewClass = true;
                field.num = int.Parse(this.txbNum.Text);
                this.SetValue(TermclassProperty, field);
            }
        }
        #endregion


        /// <summary>
        /// 文本框是否显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tboxNew_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.tboxNew.Visibility == Visibility.Visible)
            {
                this.tboxNew.Text = "";
                // Taking focus raises GotFocus, which turns off the hover handlers until input
                // finishes.
                this.tboxNew.Focus();
                this.rect.Fill = Brushes.White;
            }
        }

        /// <summary>
        /// 回车或Esc事件：完成新类输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Escape both keep the typed text; neither discards it.
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                this.tboxInputFinished();
            }
        }
  
    }
}
