/*
 * Shows one FieldData as a name, a count and an icon tag, and lets the user rename it in place.
 * Setting Termclass copies the record into the display elements. Those elements also act as
 * storage: when editing ends, tboxInputFinished reads the id and count back from them, builds a
 * new record from the edit box text and sets Termclass again, which refreshes the display. While
 * the edit box has focus, IsMouseEvent is false, so the hover handlers leave the background alone.
 * ClassComparer treats two records as equal when their names match.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MongoDB;
using MongoDB.Bson;

namespace KnowledgeBase
{
    /// <summary>
    /// FieldUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FieldUserControl : UserControl
    {
        /// <summary>
        /// True except between the edit box getting focus and the input being finished; the mouse
        /// enter and leave handlers do nothing while it is false.
        /// </summary>
        private bool IsMouseEvent = true;       //设置属性事件
        public FieldUserControl()
        {
            InitializeComponent();
        }              
     
        #region 自定义属性
        public FieldData Termclass
        { 
            get { return (FieldData)this.GetValue(TermclassProperty); }
            set { this.SetValue(TermclassProperty, value); }
        }        
        public static readonly DependencyProperty TermclassProperty =
            DependencyProperty.Register("Termclass",typeof(FieldData),typeof(FieldUserControl), 
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnProChanged)));
        /// <summary>
        /// Runs on each new Termclass value and pushes its fields into the display. The id is kept
        /// in tblFieldName.Tag. A no of "U" sets the icon tag to "user" and any other value sets it
        /// to "file". isCreateNewClass is stored as its string form in the edit box Tag.
        /// </summary>
        private static void OnProChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            FieldUserControl control = o as FieldUserControl;
            FieldData field = (FieldData)e.NewValue;
            control.tblFieldName.Text = field.name;
            control.tblFieldName.ToolTip = field.name;
            control.tblFieldName.Tag = field.id;
            control.tblFieldNum.Text = field.num.ToString();
            if (field.no == "U")
            {
                control.rectImgNo.Tag = "user";
            }
            else
            {
                control.rectImgNo.Tag = "file";
            }
            control.txtFieldName.Tag = field.isCreateNewClass.ToString();
            
        }
        #endregion

        #region 文本输入完成及相关事件方法
        /// <summary>
        /// Commits only while the edit box is visible. The new record keeps the old id and count,
        /// parsed back from the display, and records the old shown name as prename. It is always
        /// marked "U" with isCreateNewClass true. SetValue with this new instance then runs
        /// OnProChanged, which shows the new name.
        /// </summary>
        private void tboxInputFinished()
        {
            if (txtFieldName.Visibility == Visibility.Visible)
            {
                SolidColorBrush bgcolor = new SolidColorBrush()
                {
                    //设置为透明
                    Color = Color.FromArgb(0, 0, 0, 0),
                };
                this.rectField.Fill = bgcolor;
                IsMouseEvent = true;

                //数据交互
                FieldData field = new FieldData();
                field.name = txtFieldName.Text.ToString();
                field.prename = tblFieldName.Text.ToString();
                // A Termclass must have been set earlier, since the id exists only in this Tag.
                field.id = long.Parse(tblFieldName.Tag.ToString());
                field.no = "U";
                field.isCreateNewClass = true;
                field.num = int.Parse(tblFieldNum.Text.ToString());
                this.SetValue(TermclassProperty, field);
            }
        }
        private void TxtLostFocus(object sender, RoutedEventArgs e)
        {
            tboxInputFinished();
        }
        private void TxtIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Showing the edit box starts an edit: the icon is shown as a user item, the text is
            // cleared and focused, and that focus sets IsMouseEvent false through TxtGotFocus.
            if (this.txtFieldName.Visibility == Visibility.Visible)
            {
                rectImgNo.Tag = "user";
                rectImgNo.Visibility = Visibility.Visible;
                this.txtFieldName.Text = "";
                txtFieldName.Focus();
                SolidColorBrush bgcolor = new SolidColorBrush()
                {
                    Color = Color.FromArgb(0,0,0,0),
                };
                this.rectField.Fill = bgcolor;
            }
        }
        private void TxtKeyDown(object sender, KeyEventArgs e)
        {
            // Escape commits the typed text exactly as Return does; the old name is not restored.
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                tboxInputFinished();
            }
        }
        private void UserControlMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!IsMouseEvent)
                return;
            SolidColorBrush bgcolor = new SolidColorBrush()
            {
                Color = Color.FromArgb(0, 0, 0, 0),
            };
            this.rectField.Fill = bgcolor;  
        }
        /// <summary>
        /// Both hover handlers set the background to fully transparent (alpha 0), and both are
        /// skipped during editing.
        /// </summary>
        private void UserControlMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!IsMouseEvent)
                return;
            SolidColorBrush bgcolor = new SolidColorBrush()
            {
                Color = Color.FromArgb(0, 0, 0, 0),
            };
            this.rectField.Fill = bgcolor;
        }
        private void TxtGotFocus(object sender, RoutedEventArgs e)
        {
            IsMouseEvent = false;
        }
        #endregion           
    }
    /// <summary>
    /// Equality and hash both use name alone, so two records with the same name and different ids
    /// count as one; a null name in the first argument throws.
    /// </summary>
    public class ClassComparer : IEqualityComparer<FieldData>
    {
        public static ClassComparer Default = new ClassComparer();

        public bool Equals(FieldData x, FieldData y)
        {
            return x.name.Equals(y.name);
        }
        public int GetHashCode(FieldData obj)
        {
            return obj.name.GetHashCode();
        }
    } 
}
