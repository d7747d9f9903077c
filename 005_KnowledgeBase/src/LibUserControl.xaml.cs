/*
 * Displays one library as a card whose visible grid column follows LibData.winIndex, and lets the
 * user add, edit, delete, restore, purge and toggle sync for it. Each action is reported by
 * cloning Termbase, setting the clone's status ("add", "edit", "delete", "restore", "realdelete")
 * and assigning it back through the dependency property, which reruns OnProChanged to redraw the
 * card. The static bucEdit points at the one control showing the add/edit form, and opening
 * another form cancels that one first. Language choices come from a server query in the
 * constructor and are kept distinct by the two combo handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MongoDB.Bson;

namespace KnowledgeBase
{
    /// <summary>
    /// LibUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class LibUserControl : UserControl
    {
        private enum defaultDictID:int
        {
            TermDictID = 2,
            SenDictID = 1
        }
        /// <summary>
        /// Shared by all instances: the control whose add/edit form is open, or null.
        /// AddLibMouseDown and EditbtnClick cancel it before taking over.
        /// </summary>
        public static LibUserControl bucEdit = null;

        public LibData Termbase
        {
            get { return (LibData)GetValue(TermbaseProperty); }
            set { SetValue(TermbaseProperty, value); }
        }

        public static readonly DependencyProperty TermbaseProperty = DependencyProperty.Register(
                "Termbase", typeof(LibData), typeof(LibUserControl)
                , new FrameworkPropertyMetadata(new PropertyChangedCallback(OnProChanged)));

        /// <summary>
        /// Redraws the card each time Termbase is assigned. It reads wD fields at once, so the new
        /// value must be non-null. Colour tags are set only when name is present. The sync toggle
        /// and its visibility always follow sync and isLogin. Every column is zeroed before the one
        /// for winIndex is stretched.
        /// </summary>
        private static void OnProChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            LibUserControl wUc = o as LibUserControl;
            LibData wD = (LibData)e.NewValue;
            if (wD.name != null)
            {
                if (wD.type == 0)
                {
                    if (wD.winIndex == 1 || wD.winIndex == 4)
                    {
                        wUc.rect.Tag = "blueBase";
                    }
                }
                else if (wD.type == 1)
                {
                    if (wD.winIndex == 1)
                    {
                        wUc.rect.Tag = "orangeBase";
                        // Building it runs the full constructor, language query included, only so
                        // its style resources can be read.
                        LibUserControl lib = new LibUserControl();//自己弄个参考的控件出来
                        wUc.btnEdit.Style = (Style)lib.FindResource("SenbaseEditbtnStyle");//再用它的属性供它用
                        wUc.btnDel.Style = (Style)lib.FindResource("SenbaseDelbtnStyle");
                    }
                    else if (wD.winIndex == 4)
                    {
                        wUc.rect.Tag = "orangeBase";
                        LibUserControl lib = new LibUserControl();//自己弄个参考的控件出来
                        wUc.btnRestore.Style = (Style)lib.FindResource("SenbaseRebackbtnStyle");//再用它的属性供它用
                        wUc.btnCleanDel.Style = (Style)lib.FindResource("SenbaseClearbtnStyle");
                    }
                }
            }
            if (wD.sync == 1)
            {
                wUc.syncBtn.IsChecked = true;
            }
            else
            {
                wUc.syncBtn.IsChecked = false;
            }
            if (wD.isLogin == 1)
            {
                wUc.syncBtn.Visibility = Visibility.Visible;
            }
            else
            {
                wUc.syncBtn.Visibility = Visibility.Hidden;
            }
            wUc.tblLibName.Text = wD.name;
            wUc.tblLibName.ToolTip = wD.name;
            wUc.lblLibNote.Content = wD.note;
            wUc.lblLibCount.Content = wD.count + " 条";
            wUc.lblRecycleLibSource.Content = wD.source;
            wUc.tblRecycleLibName.Text = wD.name;
            wUc.lblLibLan.Content = wD.lan;
            wUc.lblRecycleLibLan.Content = wD.lan;
            GridLengthConverter gridLengthCvtr = new GridLengthConverter();
            wUc.gc1.Width = (GridLength)gridLengthCvtr.ConvertFrom(0);
            wUc.gc2.Width = (GridLength)gridLengthCvtr.ConvertFrom(0);
            wUc.gc3.Width = (GridLength)gridLengthCvtr.ConvertFrom(0);
            wUc.gc4.Width = (GridLength)gridLengthCvtr.ConvertFrom(0);
            // Only winIndex 1 and 2 reset Height to 148; for 3 and 4 the current height is kept.
            // Any other value leaves all four columns at zero width.
            switch (wD.winIndex)
            {
                case 1:
                    wUc.gc1.Width = (GridLength)gridLengthCvtr.ConvertFromString("*");
                    wUc.Height = 148;
                    break;
                case 2:
                    wUc.gc2.Width = (GridLength)gridLengthCvtr.ConvertFromString("*");
                    wUc.Height = 148;
                    break;
                case 3:
                    wUc.gc3.Width = (GridLength)gridLengthCvtr.ConvertFromString("*");
                    break;
                case 4:
                    wUc.gc4.Width = (GridLength)gridLengthCvtr.ConvertFromString("*");
                    break;
            }
        }

        private string status = "";
        /// <summary>
        /// Joins the source and target names into LibData.lan and is split on again in
        /// EditbtnClick, so language names must not contain it.
        /// </summary>
        private string lanconnect = "—";
        /// <summary>
        /// Placeholder text. OKBtnClick tracks whether it is showing by foreground colour, not by
        /// comparing text.
        /// </summary>
        private const string txtLibNameStr = "请输入库名";
        public List<string> LanList = new List<string>();

        GridLengthConverter myGridLengthConverter = new GridLengthConverter();

        #region 初始化
        public LibUserControl()
        {
            InitializeComponent();
            LoadLanInfo();
            txtLibName.Text = txtLibNameStr;
            cboSrcLan.ItemsSource = null;
            cboSrcLan.ItemsSource = LanList;
            // The target has no selection yet when this fires the source handler, so that
            // handler's null guard returns early. The Pre indexes are recorded afterwards so the
            // swap logic starts from these defaults.
            cboSrcLan.SelectedIndex = 1;
            PreSrcSelIndex = cboSrcLan.SelectedIndex;

            cboTarLan.ItemsSource = null;
            cboTarLan.ItemsSource = LanList;
            cboTarLan.SelectedIndex = 0;
            PreTarSelIndex = cboTarLan.SelectedIndex;
        }
        #endregion

        private void LoadLanInfo()
        {
            #region 语言列表数据库读取
            // Asks the server for the language table; only the NameCH column is used.
            string content = MainWindow.ServerClient.Search("SELECT No,NameCH FROM Lan;");

            // This exact text is treated as an empty result and leaves LanList empty.
            if (content != "{ \"\" :}")
            {
                // The reply is an array, which BsonDocument.Parse cannot take on its own, so it is
                // wrapped as the value of an empty-named key and read back out below.
                content = string.Format("{{ \"\" :{0}}}", content);
                BsonDocument jsonobj = BsonDocument.Parse(content);
                BsonValue lans;
                jsonobj.TryGetValue("", out lans);
                BsonArray uArray = lans.AsBsonArray;
                foreach (BsonValue item in uArray)
                {
                    BsonDocument lan = item.AsBsonDocument;
                    BsonValue name;
                    lan.TryGetValue("NameCH", out name);
                    LanList.Add(name.ToString());
                }
            }
            #endregion
        }

        #region 增加库
        private void AddLibMouseDown(object sender, RoutedEventArgs e)
        {
            // Only one card may show the form, so the previous editor is reverted first.
            if (bucEdit != null)
            {
                bucEdit.CancelBtnClick(sender, e);
            }
            btnSure.IsDefault = true;
            bucEdit = this;
            status = "add";
            txtLibName.Text = txtLibNameStr;
            txtLibName.Foreground = Brushes.LightGray;
            this.Height = 240;
            txtLibName.Focus();
            SetMyGridLength(this, 3);
        }
        #endregion

        #region OK按钮
        private void OKBtnClick(object sender, RoutedEventArgs e)
        {
            btnSure.IsDefault = false;
            string libName = txtLibName.Text.Trim();
            // Gray text means the placeholder is still showing, so it counts as no name. The check
            // relies on OnGotFocus and EditbtnClick setting Brushes.Black.
            if (txtLibName.Foreground != Brushes.Black)
            {
                libName = string.Empty;
            }
            if (string.IsNullOrEmpty(libName))
            {
                KMessageBox.Show("请输入库名", "提示");
                return;
            }
            string libType = (string)cboLibType.SelectionBoxItem;
            string srcLan = (string)cboSrcLan.SelectionBoxItem;
            string tarLan = (string)cboTarLan.SelectionBoxItem;
            // Changes go into a clone, so Termbase keeps its pre* snapshot for the unchanged check
            // below and for cancel.
            LibData wL = (LibData)Termbase.Clone();
            wL.name = libName;
            // For example, source A and target B give "A—B".
            wL.lan = srcLan + lanconnect + tarLan;
            wL.note = txtLibNote.Text.Trim();
            if (libType == "术语库")
            {
                wL.type = 0;
                rect.Tag = "blueBase";
                btnEdit.Style = (Style)this.FindResource("baseEditbtnStyle");
                btnDel.Style = (Style)this.FindResource("baseDelbtnStyle");
            }
            else if (libType == "翻译记忆库")
            {
                wL.type = 1;
                rect.Tag = "orangeBase";
                btnEdit.Style = (Style)this.FindResource("SenbaseEditbtnStyle");
                btnDel.Style = (Style)this.FindResource("SenbaseDelbtnStyle");
            }
            // For add and edit, the colour tag set above is replaced by the neutral "base", and
            // the clone's status records which action produced it.
            if (status == "edit" || status == "add")
            {
                rect.Tag = "base";
                wL.status = status;
            }
            if (wL.isLogin == 1)
            {
                syncBtn.Visibility = Visibility.Visible;
            }
            else
            {
                syncBtn.Visibility = Visibility.Hidden;
            }
            // Sync is taken from the toggle only when editing; an added library keeps the cloned
            // value.
            if (status == "edit" && syncBtn.IsChecked == true)
            {
                wL.sync = 1;
            }
            else if (status == "edit" && syncBtn.IsChecked == false)
            {
                wL.sync = 0;
            }
            // If name, languages and note all match the snapshot, nothing is published and the
            // form closes as a cancel. Type is not compared because EditbtnClick locks the type
            // box.
            if (Termbase.prebname == libName && Termbase.preblanguage == wL.lan && Termbase.prebnote == wL.note)
            {
                CancelBtnClick(sender, e);
            }
            else
            {
                // Assigning a new object triggers OnProChanged, which redraws the card from the
                // edited values.
                SetValue(TermbaseProperty, wL);
            }
        }
        #endregion

        #region 取消按钮
        /// <summary>
        /// Reverts the shown and stored name, note and languages to the pre* snapshot. It then
        /// returns edit mode to the normal card (column 1) and add mode to the add tile (column 2).
        /// It is also called on the previous bucEdit when another card opens its form.
        /// </summary>
        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            btnSure.IsDefault = false;
            this.Height = 148;
            tblLibName.Text = Termbase.prebname;
            lblLibNote.Content = Termbase.prebnote;
            Termbase.name = Termbase.prebname;
            if (Termbase.prebname != null)
            {
                if (Termbase.pretype == 0)
                {
                    rect.Tag = "blueBase";
                    btnEdit.Style = (Style)this.FindResource("baseEditbtnStyle");
                    btnDel.Style = (Style)this.FindResource("baseDelbtnStyle");
                }
                else
                {
                    rect.Tag = "orangeBase";
                    btnEdit.Style = (Style)this.FindResource("SenbaseEditbtnStyle");
                    btnDel.Style = (Style)this.FindResource("SenbaseDelbtnStyle");
                }
            }
            lblLibLan.Content = Termbase.preblanguage;
            Termbase.lan = Termbase.preblanguage;
            Termbase.note = Termbase.prebnote;
            if (status == "edit")
            {
                if (Termbase.isLogin == 1)
                {
                    syncBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    syncBtn.Visibility = Visibility.Hidden;
                }
                // A checked toggle sets sync to 1; an unchecked one leaves the stored value.
                if (syncBtn.IsChecked == true)
                {
                    Termbase.sync = 1;
                }
                // Set directly on Termbase, so OnProChanged does not run; SetMyGridLength applies
                // the column instead.
                Termbase.winIndex = 1;
                SetMyGridLength(this, 1);
            }
            else if (status == "add")
            {
                SetMyGridLength(this, 2);
            }
        }
        #endregion

        #region  删除术语库
        private void DelbtnClick(object sender, RoutedEventArgs e)
        {
            MessageBoxButton buttons = MessageBoxButton.OKCancel;
			MessageBoxResult result = KMessageBox.Show("是否删除该库？","警告",buttons);
			if (result == MessageBoxResult.OK)
			{
                LibData wL = (LibData)Termbase.Clone();
                wL.status = "delete";
                SetValue(TermbaseProperty, wL);
			} 
        }
        #endregion

        #region  编辑术语库
        private void EditbtnClick(object sender, RoutedEventArgs e)
        {
            // Type is locked while editing, so OKBtnClick's unchanged check need not compare it.
            cboLibType.IsEnabled = false;
            var bc = (Color)ColorConverter.ConvertFromString("Gray");
            cboLibType.Foreground = new SolidColorBrush(bc);
            if (bucEdit != null)
            {
                bucEdit.CancelBtnClick(sender, e);
            }
            btnSure.IsDefault = true;
            bucEdit = this;
            rect.Tag = "base";
            status = "edit";
            // Marks the data as showing the form without raising a property change.
            Termbase.winIndex = 3;
            LibData wL = (LibData)Termbase.Clone();
            cboLibType.SelectedIndex = wL.type;
            // Splitting "A—B" on the separator yields A and B. The stored language must contain
            // it, or index 1 fails.
            cboSrcLan.Text = wL.preblanguage.Split(lanconnect.ToCharArray())[0];
            cboTarLan.Text = wL.preblanguage.Split(lanconnect.ToCharArray())[1];
            txtLibName.Text = tblLibName.Text;
            // Black marks real text, so OKBtnClick accepts the prefilled name even if it is
            // untouched.
            txtLibName.Foreground = Brushes.Black;
            txtLibName.SelectAll();
            txtLibNote.Text = (string)lblLibNote.Content;
            this.Height = 240;
            SetMyGridLength(this, 3);
        }
        #endregion

        #region 恢复术语库数据
        private void RestoreBtnClick(object sender, RoutedEventArgs e)
        {
            // Restore and purge follow the same clone-and-assign pattern, each with its own status
            // value.
            LibData wL = (LibData)Termbase.Clone();
            wL.status = "restore";
            SetValue(TermbaseProperty, wL);
        }
        #endregion

        #region  彻底删除数据
        private void CompleteDelClick(object sender, RoutedEventArgs e)
        {
            MessageBoxButton buttons = MessageBoxButton.OKCancel;
            MessageBoxResult result = KMessageBox.Show("彻底删除后将不可恢复，确定要彻底删除该术语库吗？", "警告", buttons);
            if (result == MessageBoxResult.OK)
            {
                LibData wL = (LibData)Termbase.Clone();
                wL.status = "realdelete";
                SetValue(TermbaseProperty, wL);
            }  
        }
        #endregion

        #region 调整列宽
        /// <summary>
        /// Zeroes all four columns and stretches only the one for index; an index outside 1–4 hides
        /// them all. Unlike OnProChanged, it leaves Height alone.
        /// </summary>
        private void SetMyGridLength(LibUserControl buc, int index)
        {
            buc.gc1.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            buc.gc2.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            buc.gc3.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            buc.gc4.Width = (GridLength)myGridLengthConverter.ConvertFrom(0);
            switch (index)
            {
                case 1:
                    buc.gc1.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                case 2:
                    buc.gc2.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                case 3:
                    buc.gc3.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
                case 4:
                    buc.gc4.Width = (GridLength)myGridLengthConverter.ConvertFromString("*");
                    break;
            }
        }
        #endregion

        #region  输入文本框
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox wTxtBox = e.Source as TextBox;
            string wStr = wTxtBox.Text.Trim();
            if (wStr == string.Empty)
            {
                wTxtBox.Foreground = Brushes.LightGray;
                wTxtBox.Text = txtLibNameStr;
                return;
            }
            else
            {
                // Removing the handler before adding it keeps exactly one subscription, however
                // often focus is lost.
                wTxtBox.PreviewMouseDown -= OnPreviewMouseDown;
                wTxtBox.PreviewMouseDown += OnPreviewMouseDown;
            }
        }
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The first click only focuses the box and is marked handled, so it does not place a
            // caret over the selection that OnGotFocus makes.
            if (txtLibName.IsFocused == false)
            {
                txtLibName.Focus();
                e.Handled = true;
            }
        }
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            string wStr = txtLibName.Text.Trim();
            if (wStr == txtLibNameStr)
            {
                txtLibName.Text = string.Empty;
                txtLibName.Foreground = Brushes.Black;
            }
            else
            {
                txtLibName.SelectAll();
            }
        }
        #endregion
        #region 交换语言次序
        public int PreSrcSelIndex = -1;
        public int PreTarSelIndex = -1;
        private void ChangeLan(object sender, RoutedEventArgs e)
        {
            // Trace with source 1 and target 0: setting source to 0 makes both equal, so its
            // handler moves the target to the old source index 1. The second assignment then
            // changes nothing.
            int srcSelIndex = cboSrcLan.SelectedIndex;
            int tarSelIndex = cboTarLan.SelectedIndex;
            cboSrcLan.SelectedIndex = tarSelIndex;
            cboTarLan.SelectedIndex = srcSelIndex;
        }
        #endregion

        #region  下拉框改变语言时
        private void CmboxSrcLanSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboSrcLan.SelectedItem == null || cboTarLan.SelectedItem == null)
            {
                return;
            }
            // Both combos share LanList, so the same choice is the same string instance. Example:
            // with source 1 and target 0, picking source 0 moves the target to 1, a swap.
            if (cboSrcLan.SelectedItem == cboTarLan.SelectedItem)
            {
                cboTarLan.SelectedIndex = PreSrcSelIndex;
            }
            
            // Records the settled pair for the next conflict.
            PreSrcSelIndex = cboSrcLan.SelectedIndex;
            PreTarSelIndex = cboTarLan.SelectedIndex;
        }

        private void cmboxTarLanSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboSrcLan.SelectedItem == null || cboTarLan.SelectedItem == null)
            {
                return;
            }
            // Mirrors the source handler: here the source takes the target's previous index.
            if (cboSrcLan.SelectedItem == cboTarLan.SelectedItem)
            {
                cboSrcLan.SelectedIndex = PreTarSelIndex;
            }

            PreSrcSelIndex = cboSrcLan.SelectedIndex;
            PreTarSelIndex = cboTarLan.SelectedIndex;
        }
        #endregion

        #region 双击同步按钮
        public static bool sync = false;
        private void SyncBtnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                // Sets the flag shared by all instances; only a true ClickCount of 2 reaches here.
                sync = true;
            } 
        }
        #endregion
        private void EnterKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return re-arms the OK button as the default, which OKBtnClick and
                    // CancelBtnClick switch off.
                    btnSure.IsDefault = true;
                    break;
            }
        }

        private void SyncBtnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This runs in the preview phase, before the toggle flips. An unchecked button
            // therefore means sync is being turned on, and the server is told 1; otherwise it is
            // told 0. Termbase.sync is updated in place without a property change.
            if (!syncBtn.IsChecked)
            {
                MainWindow.SyncSerClient.SyncLib(Termbase.id.ToString(), 1);
                Termbase.sync = 1;
            }
            else
            {
                MainWindow.SyncSerClient.SyncLib(Termbase.id.ToString(), 0); 
                Termbase.sync = 0;
            }
        }
    }
}
