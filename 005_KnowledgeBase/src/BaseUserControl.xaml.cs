/*
 * Shows one knowledge-base library as a card and holds the in-place form for creating or editing
 * one. Everything is driven by the Termbase dependency property, and OnProChanged redraws the card
 * from each new LibData. The button handlers never change the shown LibData directly: they clone
 * it, set a status string ("add", "edit", "delete", "restore", "realdelete") and store the clone
 * back through SetValue, so whoever binds Termbase sees the request. Four grid columns hold the
 * card, the new-library button, the form and the recycle-bin card, and exactly one of them gets
 * star width at a time. The static bucEdit lets only one card sit in the form at once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;  //正则表达式类
using MongoDB.Bson;

namespace KnowledgeBase
{
    public partial class BaseUserControl : UserControl
    {
        /// <summary>
        /// Card whose form is currently open, shared by every instance; opening the form on another
        /// card first cancels this one.
        /// </summary>
        public static BaseUserControl bucEdit = null; //词库

        /// <summary>
        /// OnProChanged runs as the change callback, so every SetValue of a new LibData redraws the
        /// card.
        /// </summary>
        public static readonly DependencyProperty TermbaseProperty = DependencyProperty.Register("Termbase", typeof(LibData), typeof(BaseUserControl),
                                              new FrameworkPropertyMetadata(new PropertyChangedCallback(OnProChanged)));

        private enum defaultDictID : int
        {
            /// <summary>
            /// Ids 1 and 2 are the system libraries, whose edit and delete buttons are hidden.
            /// </summary>
            TermDictID = 2,
            SenDictID = 1,
        }

        public LibData Termbase
        {
            get
            {
                return (LibData)GetValue(TermbaseProperty);
            }
            set
            {
                SetValue(TermbaseProperty, value);
            }
        }

        /// <summary>
        /// Redraws the card from the new LibData. winIndex picks which of the four grid columns is
        /// visible.
        /// </summary>
        private static void OnProChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            BaseUserControl card = o as BaseUserControl;
            // The null-name check guards only the colour and style choice below; the labels are
            // still filled from termB, so it is assumed non-null.
            LibData termB = (LibData)e.NewValue;
            if (termB.name != null)
            {
                if (termB.type == (int)Constant_CommonTermBase.typeT)
                {
                    if (termB.winIndex == (int)WinIndex.WinManager || termB.winIndex==(int)WinIndex.WinClean)
                    {
                        card.rect.Tag = "blueBase";
                    }
                }
                else if(termB.type == (int)Constant_CommonTermBase.typeS)
                {
                    if (termB.winIndex == (int)WinIndex.WinManager)
                    {
                        card.rect.Tag = "orangeBase";
                        // Creating a reference instance also runs its constructor, including
                        // LoadLanInfo and its server query, just to look up the sentence-library
                        // button styles.
                        BaseUserControl reference = new BaseUserControl();
                        card.editBtn.Style = (Style)reference.FindResource("SenbaseEditbtnStyle");
                        card.delBtn.Style = (Style)reference.FindResource("SenbaseDelbtnStyle");
                    }
                    else if (termB.winIndex == (int)WinIndex.WinClean)
                    {
                        card.rect.Tag = "orangeBase";
                        BaseUserControl reference = new BaseUserControl();
                        card.cleanGoback.Style = (Style)reference.FindResource("SenbaseRebackbtnStyle");
                        card.cleandelBtn.Style = (Style)reference.FindResource("SenbaseClearbtnStyle");
                    }
                }
            }
            card.labName.Text = termB.name;
            card.labName.ToolTip = termB.name;
            card.labNote.Content = termB.note;
            // Shows the entry count followed by the unit 条, e.g. 12 gives "12 条".
            card.labCount.Content = termB.count + " 条";
            card.cleansourceName.Content = termB.source;
            card.cleanlabName.Text = termB.name;
            card.labLanguage.Content = termB.lan;
            card.cleanlabLanguage.Content = termB.lan;

            if (termB.id == (int)defaultDictID.TermDictID||termB.id==(int)defaultDictID.SenDictID)
            {
                //系统库不能编辑和删除
                card.delBtn.Visibility = Visibility.Hidden;
                card.editBtn.Visibility = Visibility.Hidden;
            }

            GridLengthConverter myGridLengthConverter = new GridLengthConverter();
            // Collapses all four columns before the switch widens one; an unknown winIndex leaves
            // every column at zero width.
            card.gc1.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            card.gc2.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            card.gc3.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            card.gc4.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);

            switch (termB.winIndex)
            {
                case (int)WinIndex.WinManager:
                    card.gc1.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    // Only the card and new-library views reset the height to 148; the form and
                    // clean views keep the current height.
                    card.Height = 148;
                    break;
                case (int)WinIndex.WinEdit:
                    card.gc2.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    card.Height = 148;
                    break;
                case (int)WinIndex.WinAdd:
                    card.gc3.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                case (int)WinIndex.WinClean:
                    card.gc4.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                default:
                    break;
            }

        }
        
        /// <summary>
        /// Set to "add" or "edit" when the form opens; OKbtn_Click copies it into LibData.status,
        /// and Cancelbtn_Click uses it to pick which view to return to.
        /// </summary>
        string status = ""; //编辑标志为，增加或修改
        string lanconnect = "—"; //原语言和目标语言的连接符
        /// <summary>
        /// Placeholder for the name box; while it is shown the text is LightGray, and OKbtn_Click
        /// uses that colour to treat the name as empty.
        /// </summary>
        string originalBName = "请勿以数字、特殊符号开头";  //原始内容
        /// <summary>
        /// Filled once per instance by LoadLanInfo and shared as ItemsSource by both language
        /// boxes.
        /// </summary>
        public List<string> lanList = new List<string>();  //当前数据库的语言
        GridLengthConverter myGridLengthConverter = new GridLengthConverter();

        public BaseUserControl()
        {
            InitializeComponent();
            LoadLanInfo();
            tboxBaseName.Text = originalBName;

            cmboxSrcLang.ItemsSource = null;
            cmboxSrcLang.ItemsSource = lanList;
            // Source starts on the second language and target on the first, so the two boxes never
            // start out equal; this needs at least two languages.
            cmboxSrcLang.SelectedIndex = 1;
            preSrcSelIndex = cmboxSrcLang.SelectedIndex;
            cmboxTarLang.ItemsSource = null;
            cmboxTarLang.ItemsSource = lanList;
            cmboxTarLang.SelectedIndex = 0;
            preTarSelIndex = cmboxTarLang.SelectedIndex;
        }

        private void LoadLanInfo()
        {
            // The server returns a JSON array of rows; wrapping it as the value of a key makes it
            // a document that BsonDocument.Parse accepts, and the array is read back by the same
            // key.
            string sql = MainWindow.ServerClient.Search("SELECT No,NameCH FROM Lan;");
            sql = "{ \"\" :" + sql + "}";
            BsonDocument doc = BsonDocument.Parse(sql);   //把得到字符串转换成Bson格式
            BsonValue value;
            doc.TryGetValue("", out value);    //获取到我们需要的数组
            BsonArray ba = value.AsBsonArray;

            foreach (BsonValue lan in ba)
            {
                BsonDocument td = lan.AsBsonDocument;
                td.TryGetValue("NameCH", out value);
                // Keeps only each row's NameCH, in server order, so combo indices follow that
                // order.
                lanList.Add(value.ToString());
            }
        }

        private void AddBase_MouseDown(object sender, RoutedEventArgs e)
        {
            if (bucEdit != null) //若已经有打开的库编辑状态，则取消
            {
                // Closes the form on any other card before this one takes over bucEdit.
                bucEdit.Cancelbtn_Click(sender, e);
            }


            btnSure.IsDefault = true;
            bucEdit = this;
            status = "add"; //编辑状态设为添加
            tboxBaseName.Text = originalBName;  //清空库名
            tboxBaseName.Foreground = Brushes.LightGray;
            this.Height = 240;
            tboxBaseName.Focus();

            // Switches to the form column (WinAdd); SetMyGridLength does not touch
            // Termbase.winIndex.
            SetMyGridLength(this, (int)WinIndex.WinAdd);
        }

        private void OKbtn_Click(object sender, RoutedEventArgs e)
        {
            string tName = tboxBaseName.Text.Trim();
            // A non-black name is still the placeholder, so it counts as no name.
            if (tboxBaseName.Foreground != Brushes.Black)
                tName = "";

            if (string.IsNullOrEmpty(tName))
            {
                KMessageBox.Show("请输入库名", "提示");
                return;
            }

            // isNumStart is true when the first character is not an ASCII letter, underscore or
            // CJK ideograph, e.g. "3abc" or "-x" are rejected while "_x" passes.
            if (isNumStart(tName))
            {
                KMessageBox.Show("库名请以字母、中文或下划线开头", "提示");
                return;
            }

            // The displayed combo text decides the type, so the item texts must stay exactly 术语库
            // and 句子库.
            string libType = (string)cmbBaseChoose.SelectionBoxItem;
            string lanS = (string)cmboxSrcLang.SelectionBoxItem;
            string lanT = (string)cmboxTarLang.SelectionBoxItem;

            // Works on a clone so that the change reaches Termbase only through SetValue and
            // OnProChanged.
            LibData temp = (LibData)Termbase.Clone();
            temp.name = tName;
            temp.lan = lanS + lanconnect + lanT;
            temp.note = rtboxNote.Text.Trim();

            if (libType == "术语库")
            {
                temp.type = (int)Constant_CommonTermBase.typeT;
                rect.Tag = "blueBase";
                editBtn.Style = (Style)this.FindResource("baseEditbtnStyle");
                delBtn.Style = (Style)this.FindResource("baseDelbtnStyle");
            }
            else if (libType == "句子库")
            {
                temp.type = (int)Constant_CommonTermBase.typeS;
                rect.Tag = "orangeBase";
                editBtn.Style = (Style)this.FindResource("SenbaseEditbtnStyle");
                delBtn.Style = (Style)this.FindResource("SenbaseDelbtnStyle");
            }

            // Leaves the card in the neutral "base" look until the receiver of the new value
            // redraws it.
            if (status == "edit" || status == "add")
            {
                rect.Tag = "base";
                temp.status = status;
            }

            SetValue(TermbaseProperty, temp);
        }

        public bool isNumStart(String strName)
        {
            Regex myRegex = new Regex("^[a-zA-Z_\u4e00-\u9fa5]");//首字母为字母、下划线或中文
            if (!myRegex.IsMatch(strName))
                return true;
            return false;
        }

        /// <summary>
        /// Restores the shown name, note, language and colour from the pre* fields of the current
        /// LibData, then returns to the view that was open before the form.
        /// </summary>
        private void Cancelbtn_Click(object sender, RoutedEventArgs e)
        {        
            this.Height = 148;
            labName.Text = Termbase.prebname;
            labNote.Content = Termbase.prebnote;
            Termbase.name = Termbase.prebname;
            if (Termbase.prebname != null)
            {
                // A pretype of 1 is typeT, the term library, shown blue; anything else is shown as
                // a sentence library.
                if (Termbase.pretype == 1)
                {
                    rect.Tag = "blueBase";
                    editBtn.Style = (Style)this.FindResource("baseEditbtnStyle");
                    delBtn.Style = (Style)this.FindResource("baseDelbtnStyle");
                }
                else
                {
                    rect.Tag = "orangeBase";
                    editBtn.Style = (Style)this.FindResource("SenbaseEditbtnStyle");
                    delBtn.Style = (Style)this.FindResource("SenbaseDelbtnStyle");
                }
            }
            labLanguage.Content = Termbase.preblanguage;
            Termbase.lan = Termbase.preblanguage;
            Termbase.note = Termbase.prebnote;

            if (status == "edit")
            {

                // Edit started from the card, so the card view comes back and winIndex is put back
                // to WinManager.
                Termbase.winIndex=(int)WinIndex.WinManager;
                SetMyGridLength(this, (int)WinIndex.WinManager);
            }
            else if(status=="add")
            {
                // Add started from the new-library button, so that column is shown again.
                SetMyGridLength(this, (int)WinIndex.WinEdit);
            }
        }

        private void Delbtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxButton buttons = MessageBoxButton.OKCancel;
            // Asks for confirmation first; only OK sends the "delete" status.
            var result = KMessageBox.Show("是否删除该库？", "警告", buttons);
            if (result == MessageBoxResult.OK)
            {
                LibData temp = (LibData)Termbase.Clone();
                temp.status = "delete";

                SetValue(TermbaseProperty, temp);
            }
        }

        private void Editbtn_Click(object sender, RoutedEventArgs e)
        {
            if (bucEdit != null)
            {
                    bucEdit.Cancelbtn_Click(sender, e);
   
            }       
            
            btnSure.IsDefault = true;
            bucEdit = this;
            rect.Tag = "base";
            status = "edit"; //编辑状态设为修改

            // Marks the shared LibData as in the form before cloning, so the clone and the
            // original both carry WinAdd.
            Termbase.winIndex = (int)WinIndex.WinAdd;
            LibData temp = (LibData)Termbase.Clone();
            // Relies on Constant_CommonTermBase values matching the item order of cmbBaseChoose: 0
            // for sentence, 1 for term.
            cmbBaseChoose.SelectedIndex = temp.type;
            // Splits on the dash connector, e.g. "A—B" gives source "A" and target "B"; a language
            // string without the dash would have no second part.
            cmboxSrcLang.Text = temp.preblanguage.Split(lanconnect.ToCharArray())[0];
            cmboxTarLang.Text = temp.preblanguage.Split(lanconnect.ToCharArray())[1];
            tboxBaseName.Text = labName.Text;
            tboxBaseName.Foreground = Brushes.Black;
            tboxBaseName.SelectAll();
            rtboxNote.Text = (string)labNote.Content;
            this.Height = 240;

            SetMyGridLength(this, (int)WinIndex.WinAdd);
        }

        private void CleanReturnbtn_Click(object sender, RoutedEventArgs e)
        {
            // Restoring from the recycle bin needs no confirmation, unlike the two delete actions.
            LibData temp = (LibData)Termbase.Clone();
            temp.status = "restore";

            SetValue(TermbaseProperty, temp);
        }

        private void CleanDelbtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxButton buttons = MessageBoxButton.OKCancel;
            var result = KMessageBox.Show("彻底删除后将不可恢复，确定要彻底删除该术语库吗？", "警告", buttons);
            if (result == MessageBoxResult.OK)
            {
                LibData temp = (LibData)Termbase.Clone();
                temp.status = "realdelete";

                SetValue(TermbaseProperty, temp);
            }
        }

        /// <summary>
        /// Same column switching as OnProChanged but for any card and without changing its height.
        /// </summary>
        private void SetMyGridLength(BaseUserControl buc, int index)
        {
            buc.gc1.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            buc.gc2.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            buc.gc3.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            buc.gc4.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);

            switch (index)
            {
                case (int)WinIndex.WinManager:
                    buc.gc1.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                case (int)WinIndex.WinEdit:
                    buc.gc2.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                case (int)WinIndex.WinAdd:
                    buc.gc3.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                case (int)WinIndex.WinClean:
                    buc.gc4.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                default:
                    break;
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = e.Source as TextBox;
            string strText = txtBox.Text.Trim();
            // A blank name brings the placeholder back in grey.
            if (strText == string.Empty)
            {
                txtBox.Foreground = Brushes.LightGray;
                txtBox.Text = originalBName;
            }
            else
            {
                // Removing before adding keeps exactly one PreviewMouseDown handler however many
                // times focus is lost.
                txtBox.PreviewMouseDown -= OnPreviewMouseDown;
                txtBox.PreviewMouseDown += OnPreviewMouseDown;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The first click on an unfocused box only focuses it and is swallowed, so
            // OnGotFocus's SelectAll is not undone by the click placing the caret.
            if (!tboxBaseName.IsFocused)
            {
                tboxBaseName.Focus();
                e.Handled = true;
            }
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            string strText = tboxBaseName.Text.Trim();
            // Clears the placeholder on entry and switches to black, the colour OKbtn_Click treats
            // as real input.
            if (strText == originalBName)
            {
                tboxBaseName.Text = string.Empty;
                tboxBaseName.Foreground = Brushes.Black;
            }
            else
            {
                tboxBaseName.SelectAll();
            }
        }

        private void ChangeLan(object sender, RoutedEventArgs e)
        {
            // Setting the source to the target index first makes them collide; the source handler
            // then moves the target to the old source, and the next line sets the same value.
            int tmp = cmboxSrcLang.SelectedIndex;
            cmboxSrcLang.SelectedIndex = cmboxTarLang.SelectedIndex;
            cmboxTarLang.SelectedIndex = tmp;
        }

        /// <summary>
        /// Last indices seen by the selection handlers; used to swap the other box back when both
        /// would pick the same language.
        /// </summary>
        public int preSrcSelIndex = -1;
        public int preTarSelIndex = -1;
        private void cmboxSrcLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmboxSrcLang.SelectedItem == null || cmboxTarLang.SelectedItem == null) return;
            // Example: source 1, target 0, user picks source 0; they collide, so target takes
            // preSrcSelIndex 1. That assignment runs the target handler, which finds no collision
            // and records 0 and 1.
            if (cmboxSrcLang.SelectedItem == cmboxTarLang.SelectedItem)
            {
                cmboxTarLang.SelectedIndex = preSrcSelIndex;
            }
            preSrcSelIndex = cmboxSrcLang.SelectedIndex;
            preTarSelIndex = cmboxTarLang.SelectedIndex;
        }

        private void cmboxTarLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirror of the source handler: a collision moves the source box to the target's
            // previous index.
            if (cmboxSrcLang.SelectedItem == null || cmboxTarLang.SelectedItem == null) return;
            if (cmboxSrcLang.SelectedItem == cmboxTarLang.SelectedItem)
            {
                cmboxSrcLang.SelectedIndex = preTarSelIndex;
            }
            preSrcSelIndex = cmboxSrcLang.SelectedIndex;
            preTarSelIndex = cmboxTarLang.SelectedIndex;
        }
    }

    /// <summary>
    /// BaseUserControl's views, one grid column each: the card, the "+ 新建库" button, the form
    /// and the recycle-bin card.
    /// </summary>
    public enum WinIndex
    {
        WinManager = 1,
        WinEdit = 2,
        WinAdd = 3,
        WinClean = 4
    }

    /// <summary>
    /// BaseUserControl's library types, in the order of its cmbBaseChoose items.
    /// </summary>
    public enum Constant_CommonTermBase
    {
        /// <summary>
        /// Cancelbtn_Click's pretype == 1 check matches typeT here.
        /// </summary>
        typeS = 0,
        typeT = 1
    }
}
