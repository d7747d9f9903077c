using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MongoDB.Bson;
using FenbeVia.ServiceReference;

namespace FenbeVia
{
    /// <summary>
    /// The settings dialog: the libraries searched and the default library of each kind for the
    /// current language pair, the memory match filter, machine translation and its auto-insert, the
    /// reference pane's modules, the cloud sync ranges and the translation window's hot keys. The
    /// ribbon keeps one instance; closing only hides it.
    /// </summary>
    public partial class SettingWin : Window
    {
        // Every library that is not deleted; the language pair and the owner are picked in code.
        private const string LibSql = @"SELECT Info.ID, Info.Name, Info.Note, Info.Type, Info.SrcLanNo, Info.TarLanNo, Info.Author,
                                        Field.Name AS FieldName,
                                        (SELECT COUNT(ID) FROM TransSen WHERE InfoID = Info.ID AND Status <> 1) +
                                        (SELECT COUNT(ID) FROM TransTerm WHERE InfoID = Info.ID AND Status <> 1) AS Num
                                        FROM Info LEFT JOIN Field ON Field.ID = Info.FieldID WHERE Info.Status <> 1";

        private List<BaseLib> SenLibs = new List<BaseLib>();
        private List<BaseLib> TermLibs = new List<BaseLib>();
        // The sync ranges last sent with SyncAll52yee (0 keeps the libraries as they are).
        private int TermSyncRange = 0;
        private int SenSyncRange = 0;

        public SettingWin()
        {
            InitializeComponent();
            InitControlValue();
        }

        /// <summary>
        /// Reads every option from the service's settings into the dialog, then the libraries.
        /// </summary>
        public void InitControlValue()
        {
            KoalaServiceClient client = Globals.ThisAddIn.client;
            txtMatch.Text = client.GetConfigValue("Trans/MatchingDegree", "75").TrimEnd('%');
            txtCount.Text = client.GetConfigValue("Trans/SenCount", "15");
            chkBaidu.IsChecked = client.GetConfigBool("WebTrans/Baidu", true);
            chkBing.IsChecked = client.GetConfigBool("WebTrans/Bing", false);
            chkGoogle.IsChecked = client.GetConfigBool("WebTrans/Google", false);
            chkYoudao.IsChecked = client.GetConfigBool("WebTrans/Youdao", true);
            chkXiaoniu.IsChecked = client.GetConfigBool("WebTrans/Xiaoniu", false);
            chkSougou.IsChecked = client.GetConfigBool("WebTrans/Sougou", false);
            chkEdiInsertWT.IsChecked = client.GetConfigBool("WebTrans/EdiInsertWT", true);
            cboIsCheck.SelectedValue = client.GetConfigValue("WebTrans/IsCheck", "youdao");
            cboTransWnd.IsChecked = client.GetConfigBool("Trans/TransWnd", true);
            chkRefWebTrans.IsChecked = client.GetConfigBool("Reference/WebTrans", true);
            chkRefUserTerm.IsChecked = client.GetConfigBool("Reference/UserTerm", true);
            chkRefUserSen.IsChecked = client.GetConfigBool("Reference/UserSen", true);
            chkRefWebSen.IsChecked = client.GetConfigBool("Reference/WebSen", true);
            cboTermSync.SelectedIndex = TermSyncRange;
            cboSenSync.SelectedIndex = SenSyncRange;
            txtTWLeftMove.Text = KoalaHotKeys.TWLeftMove;
            txtTWRightMove.Text = KoalaHotKeys.TWRightMove;
            txtTWListUp.Text = KoalaHotKeys.TWListUp;
            txtTWListDown.Text = KoalaHotKeys.TWListDown;
            InitKnowledgeBase();
        }

        /// <summary>
        /// Lists the sentence and term libraries of the current language pair that the signed-in
        /// account sees, ticks the ones the service searches and picks the default of each kind.
        /// </summary>
        public void InitKnowledgeBase()
        {
            KoalaServiceClient client = Globals.ThisAddIn.client;
            string lan = client.LanConvertInfo(CommonUtils.SrcLan) + "-" + client.LanConvertInfo(CommonUtils.TarLan);
            string[] selSen = client.GetSelLib(1).Split(',');
            string[] selTerm = client.GetSelLib(0).Split(',');
            SenLibs = new List<BaseLib>();
            TermLibs = new List<BaseLib>();
            foreach (BsonDocument row in BsonDocument.Parse("{\"rows\":" + client.Search(LibSql) + "}")["rows"].AsBsonArray)
            {
                string author = Str(row, "Author");
                if (Str(row, "SrcLanNo") != ((int)CommonUtils.SrcLan).ToString() || Str(row, "TarLanNo") != ((int)CommonUtils.TarLan).ToString()
                    || !(author == "" || author == "system" || author == CommonUtils.Account))
                {
                    continue;
                }
                BaseLib lib = new BaseLib
                {
                    InfoID = Str(row, "ID"),
                    InfoName = Str(row, "Name"),
                    InfoNote = Str(row, "Note"),
                    FieldName = Str(row, "FieldName"),
                    Type = Str(row, "Type"),
                    Lan = lan,
                    Count = Str(row, "Num")
                };
                bool isSen = lib.Type == "1";
                lib.IsCheck = (isSen ? selSen : selTerm).Contains(lib.InfoID);
                (isSen ? SenLibs : TermLibs).Add(lib);
            }
            lvSenLib.ItemsSource = SenLibs;
            lvTermLib.ItemsSource = TermLibs;
            cboDefSenLib.ItemsSource = SenLibs;
            cboDefTermLib.ItemsSource = TermLibs;
            string defSen = client.GetSelDefLib(1).ToString(), defTerm = client.GetSelDefLib(0).ToString();
            cboDefSenLib.SelectedItem = SenLibs.Find(lib => lib.InfoID == defSen);
            cboDefTermLib.SelectedItem = TermLibs.Find(lib => lib.InfoID == defTerm);
        }

        /// <summary>
        /// Hands the ticked libraries and the two defaults to the service, which keeps them for the
        /// open document, and mirrors them in CommonUtils.
        /// </summary>
        public void SaveSetting()
        {
            KoalaServiceClient client = Globals.ThisAddIn.client;
            CommonUtils.SelSenLibIDs = string.Join(",", SenLibs.Where(lib => lib.IsCheck).Select(lib => lib.InfoID));
            CommonUtils.SelTermLibIDs = string.Join(",", TermLibs.Where(lib => lib.IsCheck).Select(lib => lib.InfoID));
            CommonUtils.DefSenInfoID = cboDefSenLib.SelectedItem == null ? -1 : int.Parse(((BaseLib)cboDefSenLib.SelectedItem).InfoID);
            CommonUtils.DefTermInfoID = cboDefTermLib.SelectedItem == null ? -1 : int.Parse(((BaseLib)cboDefTermLib.SelectedItem).InfoID);
            client.SetSelLib(1, CommonUtils.SelSenLibIDs);
            client.SetSelLib(0, CommonUtils.SelTermLibIDs);
            client.SetSelDefLib(1, CommonUtils.DefSenInfoID);
            client.SetSelDefLib(0, CommonUtils.DefTermInfoID);
        }

        /// <summary>
        /// The ticked sentence libraries, for the pre-translation's main library; index is set to
        /// the default sentence library's place among them, or -1.
        /// </summary>
        public List<BaseLib> GetDefSenList(ref int index)
        {
            List<BaseLib> libs = SenLibs.Where(lib => lib.IsCheck).ToList();
            index = libs.IndexOf(cboDefSenLib.SelectedItem as BaseLib);
            return libs;
        }

        /// <summary>
        /// Opens the dialog on the library page, at the sentence or the term libraries.
        /// </summary>
        public void DefaultSelected(bool isLibPage, CommonUtils.InfoType type)
        {
            if (isLibPage)
            {
                tabSetting.SelectedIndex = 0;
                tabLib.SelectedIndex = type == CommonUtils.InfoType.Sen ? 0 : 1;
            }
        }

        /// <summary>
        /// Sync callback: a library was added or changed elsewhere, so the lists are read again.
        /// </summary>
        public void RefreshLib(string libBson)
        {
            Dispatcher.Invoke(new Action(InitKnowledgeBase));
        }

        /// <summary>
        /// Sync callback: a library was deleted. Reading the lists again drops it, and saving hands
        /// the service the selection without it; when it was a default (isSelected) that default
        /// becomes -1.
        /// </summary>
        public void RefreshDelLib(int libId, bool isSelected)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                InitKnowledgeBase();
                SaveSetting();
            }));
        }

        /// <summary>
        /// Gives both reference panes their layout, "engines|modules": the machine translation
        /// engines ticked, then a digit per module shown (1 machine translation, 2 terms,
        /// 3 translation memory, 4 web sentences).
        /// </summary>
        public void SetHtmlModules()
        {
            string engines = string.Join(",", new[] { chkBaidu, chkBing, chkGoogle, chkYoudao, chkXiaoniu, chkSougou }
                .Where(chk => chk.IsChecked == true).Select(chk => chk.Tag.ToString()));
            string modules = (chkRefWebTrans.IsChecked == true ? "1" : "") + (chkRefUserTerm.IsChecked == true ? "2" : "")
                + (chkRefUserSen.IsChecked == true ? "3" : "") + (chkRefWebSen.IsChecked == true ? "4" : "");
            Globals.ThisAddIn.TransReferFormObj.SetHtmlLayout(engines + "|" + modules);
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.TransReferFormObj.SetHtmlLayout(engines + "|" + modules);
        }

        /// <summary>
        /// A key pressed in a hot-key box becomes its text, as "Ctrl+J"; modifier keys alone are
        /// left out.
        /// </summary>
        private void HotKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            e.Handled = true;
            if (key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftShift || key == Key.RightShift
                || key == Key.LeftAlt || key == Key.RightAlt)
            {
                return;
            }
            (sender as TextBox).Text = HotKeyText(Keyboard.Modifiers, key);
        }

        /// <summary>
        /// The text of a key with its modifiers, as KoalaHotKeys keeps them ("Ctrl+J").
        /// </summary>
        public static string HotKeyText(ModifierKeys modifiers, Key key)
        {
            return ((modifiers & ModifierKeys.Control) != 0 ? "Ctrl+" : "") + ((modifiers & ModifierKeys.Shift) != 0 ? "Shift+" : "")
                + ((modifiers & ModifierKeys.Alt) != 0 ? "Alt+" : "") + key;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            KoalaServiceClient client = Globals.ThisAddIn.client;
            SaveSetting();
            int match, count;
            if (int.TryParse(txtMatch.Text, out match) && int.TryParse(txtCount.Text, out count))
            {
                client.SetSearchFilter(match, count);
            }
            foreach (CheckBox chk in new[] { chkBaidu, chkBing, chkGoogle, chkYoudao, chkXiaoniu, chkSougou })
            {
                client.SetConfigValue("WebTrans/" + chk.Name.Substring(3), (chk.IsChecked == true).ToString());
            }
            CommonUtils.EdiInsertWT = (chkEdiInsertWT.IsChecked == true).ToString().ToUpper();
            CommonUtils.isCheck = (cboIsCheck.SelectedValue ?? "").ToString();
            CommonUtils.WebTrans = (chkRefWebTrans.IsChecked == true).ToString().ToUpper();
            client.SetConfigValue("WebTrans/EdiInsertWT", CommonUtils.EdiInsertWT);
            client.SetConfigValue("WebTrans/IsCheck", CommonUtils.isCheck);
            client.SetConfigValue("Trans/TransWnd", (cboTransWnd.IsChecked == true).ToString());
            client.SetConfigValue("Reference/WebTrans", CommonUtils.WebTrans);
            client.SetConfigValue("Reference/UserTerm", (chkRefUserTerm.IsChecked == true).ToString());
            client.SetConfigValue("Reference/UserSen", (chkRefUserSen.IsChecked == true).ToString());
            client.SetConfigValue("Reference/WebSen", (chkRefWebSen.IsChecked == true).ToString());
            SetHtmlModules();
            KoalaHotKeys.TWLeftMove = txtTWLeftMove.Text;
            KoalaHotKeys.TWRightMove = txtTWRightMove.Text;
            KoalaHotKeys.TWListUp = txtTWListUp.Text;
            KoalaHotKeys.TWListDown = txtTWListDown.Text;
            if (cboTermSync.SelectedIndex != TermSyncRange || cboSenSync.SelectedIndex != SenSyncRange)
            {
                TermSyncRange = cboTermSync.SelectedIndex;
                SenSyncRange = cboSenSync.SelectedIndex;
                Globals.ThisAddIn.clientSync.SyncAll52yee(TermSyncRange, SenSyncRange);
            }
            this.Visibility = Visibility.Hidden;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        // The ribbon keeps this window, so closing only hides it.
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }

        private static string Str(BsonDocument row, string key)
        {
            BsonValue value;
            return row.TryGetValue(key, out value) && !value.IsBsonNull ? value.ToString() : "";
        }
    }
}
