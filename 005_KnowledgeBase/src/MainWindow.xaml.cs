/*
 * Hosts the knowledge-base window: it connects to the Koala service, keeps the shared login state,
 * and shows fields, library cards and the terms of one chosen library. Every view is rebuilt from
 * SQL results that SearchRows turns into BSON rows, and rows authored by other accounts are
 * filtered out by IsOwnLib. Edits come back as value changes on the card and field controls, each
 * change is sent to the service, and the lists are then reloaded. Service callbacks arrive through
 * the sync client and are marshalled to the UI thread with Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KnowledgeBase.ServiceReference;
using MongoDB.Bson;

namespace KnowledgeBase
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string AppID = "K002";                 //知识库全局应用ID
        /// <summary>
        /// These statics are set in the constructor and read elsewhere through MainWindow, so they
        /// are valid only after the first window has been built.
        /// </summary>
        public static KoalaServiceClient ServerClient;
        public static SyncServiceClient SyncSerClient;
        public static bool IsLogin = false;
        public static string Account = "";
        public static string Username = "";
        public static string KoalaURL = "";
        public static MainWindow MainObj;
        /// <summary>
        /// Replaced on every LoadTerms with one checked entry per distinct term source;
        /// FilterChanged reads the IsCheck flags.
        /// </summary>
        public static List<FilterItem> FilterList = new List<FilterItem>();

        private LoginWin loginWin;
        private LibData curLib;                               //其词条显示在dgdTransData中的库
        private List<Term> curTerms = new List<Term>();
        private Dictionary<string, string> lanNames = new Dictionary<string, string>();  //No → NameCH
        private Dictionary<string, int> lanNos = new Dictionary<string, int>();          //NameCH → No
        /// <summary>
        /// Shared descriptors for watching the Termbase and Termclass properties on every card;
        /// each handler added here must be removed before its control is discarded, or the
        /// descriptor keeps the old control referenced.
        /// </summary>
        private static readonly DependencyPropertyDescriptor LibDescriptor =
            DependencyPropertyDescriptor.FromProperty(LibUserControl.TermbaseProperty, typeof(LibUserControl));
        private static readonly DependencyPropertyDescriptor FieldDescriptor =
            DependencyPropertyDescriptor.FromProperty(FieldUserControl.TermclassProperty, typeof(FieldUserControl));

        public MainWindow()
        {
            InitializeComponent();
            // Set before the service clients are created, so that callbacks that arrive during
            // start-up can already reach this window.
            MainObj = this;
            try
            {
                ServerClient = new KoalaServiceClient();
                // The callback object receives this window, and the server calls back through it
                // into SuccessLogin, RefreshLib and the other notification methods.
                SyncSerClient = new SyncServiceClient(new InstanceContext(new KoalaCallBack(this)));
                SyncSerClient.Initialize(AppID);
                KoalaURL = ServerClient.GetConfigValue("URL", "http://www.transportal.example");
                // The two maps translate both ways between language numbers and names; if a name
                // appears twice, the later row wins in lanNos.
                foreach (BsonValue lan in SearchRows("SELECT No,NameCH FROM Lan;"))
                {
                    lanNames[Str(lan, "No")] = Str(lan, "NameCH");
                    lanNos[Str(lan, "NameCH")] = ToInt(Str(lan, "No"));
                }
                loginWin = new LoginWin();
                // 已在其他考拉程序中登录则沿用，否则按设置自动登录
                string info = string.Empty;
                string account = ServerClient.GetConfigValue("Account", "");
                // The first attempt reuses a session that is already open; only if it fails and
                // AutoLogin is set is the stored password sent in a second attempt.
                if (!loginWin.Login(account, ref info) && ServerClient.GetConfigBool("AutoLogin", false))
                {
                    string pw = ServerClient.StringToEncrypt(ServerClient.GetConfigValue("PW", ""), false);
                    loginWin.Login(account, ref info, pw, true);
                }
                // IsLogin is not set here, so the login window is expected to set it when one of
                // the attempts succeeds; without a login, only system and unsigned libraries are
                // shown.
                if (IsLogin)
                {
                    SuccessLogin(Account, Username);
                }
                else
                {
                    LoadFields();
                    LoadLibs();
                }
            }
            catch (Exception ex)
            {
                // Any failure during start-up, including a failed language query, ends the
                // process, because every view depends on the service.
                KMessageBox.Show("无法连接考拉服务：" + ex.Message, "提示");
                Environment.Exit(0);
            }
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // The callback is unregistered before the channels are closed; errors are only
                // written to the console, so closing the window is never cancelled.
                SyncSerClient.CloseCallBack(AppID);
                SyncSerClient.Close();
                ServerClient.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        #region 登录与注销
        private void LoginBtnClick(object sender, RoutedEventArgs e)
        {
            if (!IsLogin)
            {
                loginWin.ShowDialog();
                // 本窗口发起的登录，回调时帐号已相同而不再刷新，故在此刷新
                if (IsLogin)
                {
                    SuccessLogin(Account, Username);
                }
            }
            else if (KMessageBox.Show("是否需要注销？", "提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The server and sync sessions are ended first, then the local state and the lists
                // are reset for the anonymous view.
                ServerClient.Logout();
                SyncSerClient.SyncLogout();
                SuccessLogout();
            }
        }

        public void SuccessLogin(string account, string username)
        {
            // Invoke runs synchronously on the UI thread, so the method also works when the sync
            // service calls it from a worker thread.
            Dispatcher.Invoke(new Action(() =>
            {
                Account = account;
                Username = username;
                IsLogin = true;
                tblUserName.Text = username;
                btnLogin.Content = "注销";
                LoadFields();
                LoadLibs();
            }));
        }

        public void SuccessLogout()
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Account = "";
                Username = "";
                IsLogin = false;
                tblUserName.Text = "";
                btnLogin.Content = "登录";
                LoadFields();
                LoadLibs();
            }));
        }
        #endregion

        #region 服务端通知
        public void RefreshCleanNum()
        {
            Dispatcher.Invoke(new Action(LoadLibs));
        }

        public void RefreshLib(string libBson)
        {
            Dispatcher.Invoke(new Action(LoadLibs));
        }

        /// <summary>
        /// The library counts are always reloaded, but the term grid is reloaded only when the
        /// changed library is the one on display.
        /// </summary>
        public void RefreshLibDataNum(int libId, int type)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                LoadLibs();
                if (curLib != null && curLib.id == libId)
                {
                    LoadTerms();
                }
            }));
        }
        #endregion

        #region 领域
        private void LoadFields()
        {
            // Remembers the selected field by id, because the controls are recreated. With nothing
            // selected the sentinel -1 never matches, so the first field stays selected.
            long selId = lstField.SelectedItem == null ? -1 : ((FieldUserControl)lstField.SelectedItem).Termclass.id;
            foreach (FieldUserControl ctl in lstField.Items)
            {
                FieldDescriptor.RemoveValueChanged(ctl, FieldChanged);
            }
            lstField.Items.Clear();
            // Only libraries outside the recycle bin and owned by the current user are counted per
            // field.
            List<BsonValue> libs = SearchRows("SELECT FieldID, Author FROM Info WHERE Status <> 1;").Where(IsOwnLib).ToList();
            foreach (BsonValue row in SearchRows("SELECT * FROM Field ORDER BY ID;"))
            {
                FieldData field = new FieldData();
                field.id = ToInt(Str(row, "ID"));
                field.name = Str(row, "Name");
                field.num = libs.Count(lib => Str(lib, "FieldID") == Str(row, "ID"));
                FieldUserControl ctl = AddFieldItem(field);
                // Because the list was cleared, the first field is always selected first; a later
                // field whose id equals selId then takes over. For example, with fields 1, 2 and 3
                // and selId 3, selection moves from 1 to 3, and if field 3 is gone it stays on 1.
                if (field.id == selId || lstField.SelectedItem == null)
                {
                    lstField.SelectedItem = ctl;
                }
            }
        }

        private FieldUserControl AddFieldItem(FieldData field)
        {
            FieldUserControl ctl = new FieldUserControl();
            ctl.Termclass = field;
            FieldDescriptor.AddValueChanged(ctl, FieldChanged);
            ctl.MouseDoubleClick += FieldMouseDoubleClick;
            lstField.Items.Add(ctl);
            return ctl;
        }

        private void AddFieldClick(object sender, RoutedEventArgs e)
        {
            // The id is left at its default of 0, so FieldChanged sends this entry to AddField
            // rather than to ModifyField.
            FieldData field = new FieldData();
            field.name = "";
            FieldUserControl ctl = AddFieldItem(field);
            lstField.ScrollIntoView(ctl);
            ctl.txtFieldName.Visibility = Visibility.Visible;
        }

        private void FieldMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((FieldUserControl)sender).txtFieldName.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// FieldUserControl 输入完成后推送新的 FieldData：id 为 0 的新建，否则改名
        /// </summary>
        private void FieldChanged(object sender, EventArgs e)
        {
            FieldUserControl ctl = (FieldUserControl)sender;
            FieldData field = ctl.Termclass;
            // The control pushes values at other times as well; only a finished edit with
            // isCreateNewClass set reaches the service.
            if (!field.isCreateNewClass)
            {
                return;
            }
            ctl.txtFieldName.Visibility = Visibility.Collapsed;
            string name = field.name.Trim();
            if (field.id == 0)
            {
                ServerClient.AddField(name, "");
            }
            else if (name != field.prename)
            {
                ServerClient.ModifyField(field.id.ToString(), name, "");
            }
            // Rebuilding the list removes this handler from the old controls and restores the
            // selection by id.
            LoadFields();
        }
        #endregion

        #region 知识库卡片
        private void LoadLibs()
        {
            LibUserControl.bucEdit = null;
            // Cards in both panels are unhooked before the panels are cleared, so that no stale
            // card keeps a handler.
            foreach (LibUserControl card in wrpLib.Children.OfType<LibUserControl>().Concat(wrpClean.Children.OfType<LibUserControl>()))
            {
                LibDescriptor.RemoveValueChanged(card, LibChanged);
            }
            wrpLib.Children.Clear();
            wrpClean.Children.Clear();
            // The counts skip rows whose Status is 1; ORDER BY Type puts the cards of each type
            // together.
            string sql = @"SELECT Info.*,
                                         (SELECT count(ID) FROM TransTerm WHERE InfoID = Info.ID AND Status <> 1) AS TermNum,
                                         (SELECT count(ID) FROM TransSen WHERE InfoID = Info.ID AND Status <> 1) AS SenNum
                                         FROM Info ORDER BY Type, ID;";
            LibData shown = null;
            foreach (BsonValue row in SearchRows(sql).Where(IsOwnLib))
            {
                LibData lib = new LibData();
                lib.id = ToInt(Str(row, "ID"));
                lib.fieldID = ToInt(Str(row, "FieldID"));
                lib.type = ToInt(Str(row, "Type"));
                lib.name = Str(row, "Name");
                lib.note = Str(row, "Note");
                // The language pair is stored as one string joined by a dash, which LibChanged
                // splits again. A number with no Lan row stays visible as the number itself, so 7
                // becomes "7—…".
                lib.lan = LanName(Str(row, "SrcLanNo")) + "—" + LanName(Str(row, "TarLanNo"));
                // Type 0 libraries show their term count, and other types show their sentence
                // count.
                lib.count = ToInt(Str(row, lib.type == 0 ? "TermNum" : "SenNum"));
                lib.sync = ToInt(Str(row, "Sync"));
                lib.source = Str(row, "Author") == "" ? "本地" : Str(row, "Author");
                // Status 1 marks a library as in the recycle bin, and it goes to wrpClean; every
                // other status goes to the main panel.
                lib.winIndex = Str(row, "Status") == "1" ? 4 : 1;
                lib.pretype = lib.type;
                lib.prebname = lib.name;
                lib.prebnote = lib.note;
                lib.preblanguage = lib.lan;
                AddLibCard(lib, lib.winIndex == 4 ? wrpClean : wrpLib);
                if (lib.winIndex == 1 && curLib != null && curLib.id == lib.id)
                {
                    shown = lib;
                }
            }
            // A data-less card with winIndex 2 always ends the main panel; clicking it does not
            // change the term grid, since only winIndex 1 cards are selectable.
            AddLibCard(new LibData() { winIndex = 2 }, wrpLib);
            tabClean.Header = string.Format("回收站 ({0})", wrpClean.Children.Count);
            // If the shown library is gone or is now in the recycle bin, curLib is cleared before
            // LoadTerms so that the grid empties; otherwise curLib points to the newly built
            // object without reloading the terms.
            if (shown == null && curLib != null)
            {
                curLib = null;
                LoadTerms();
            }
            curLib = shown;
        }

        private void AddLibCard(LibData lib, Panel panel)
        {
            // Each card gets the login state as 1 or 0 at the moment it is built.
            lib.isLogin = IsLogin ? 1 : 0;
            LibUserControl card = new LibUserControl();
            card.Termbase = lib;
            card.Margin = new Thickness(6);
            LibDescriptor.AddValueChanged(card, LibChanged);
            card.MouseLeftButtonUp += LibCardMouseLeftButtonUp;
            panel.Children.Add(card);
        }

        /// <summary>
        /// 卡片推送带 status 的新 LibData 后，按其状态调用服务
        /// </summary>
        private void LibChanged(object sender, EventArgs e)
        {
            LibData lib = ((LibUserControl)sender).Termbase;
            // Without a status the change is only a display update and no service call is made.
            if (string.IsNullOrEmpty(lib.status))
            {
                return;
            }
            string[] lans = lib.lan.Split('—');
            // LanNo reverses LanName: known names map to their number, a bare number such as "7"
            // parses back to 7, and any other text gives 0.
            int srcLanNo = LanNo(lans[0]);
            int tarLanNo = LanNo(lans[lans.Length - 1]);
            string id = lib.id.ToString();
            switch (lib.status)
            {
                case "add":
                    // A new library is placed in the selected field, or in field 0 when none is
                    // selected.
                    int fieldID = lstField.SelectedItem == null ? 0 : (int)((FieldUserControl)lstField.SelectedItem).Termclass.id;
                    ServerClient.AddLib(lib.name, lib.note, lib.type, fieldID, srcLanNo, tarLanNo);
                    break;
                case "edit":
                    ServerClient.ModifyLib(id, lib.type, 0, lib.name, lib.note, srcLanNo, tarLanNo, (int)lib.fieldID);
                    break;
                case "delete":
                    // Deleting only writes status 1, which moves the card to the recycle bin;
                    // restore writes 0 back, and only realdelete removes the library.
                    ServerClient.ModifyLib(id, lib.type, 1, lib.name, lib.note, srcLanNo, tarLanNo, (int)lib.fieldID);
                    SyncSerClient.RefreshDelLib(id);
                    break;
                case "restore":
                    ServerClient.ModifyLib(id, lib.type, 0, lib.name, lib.note, srcLanNo, tarLanNo, (int)lib.fieldID);
                    break;
                case "realdelete":
                    ServerClient.DeleteLib(id);
                    break;
            }
            // Fields are reloaded too, because their library counts depend on what was added,
            // deleted or restored.
            LoadFields();
            LoadLibs();
        }

        private void LibCardMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LibData lib = ((LibUserControl)sender).Termbase;
            if (lib.winIndex == 1)
            {
                curLib = lib;
                LoadTerms();
            }
        }
        #endregion

        #region 词条与筛选
        private void LoadTerms()
        {
            curTerms.Clear();
            if (curLib != null)
            {
                // The join reads from TransTerm for type 0 libraries and from TransSen otherwise;
                // the rows are sorted by source text.
                string sql = string.Format(@"SELECT transObj.ID AS ID, dataObj.Src AS Src, dataObj.Tar AS Tar, dataObj.SrcLanNo AS SrcLanNo,
                                             dataObj.TarLanNo AS TarLanNo, transObj.Author AS Author, transObj.InfoID AS InfoID FROM Data dataObj
                                             INNER JOIN {0} transObj ON dataObj.ID = transObj.DataID WHERE transObj.Status <> 1 ORDER BY Src;",
                                             curLib.type == 0 ? "TransTerm" : "TransSen");
                // The library is picked here: Search takes SQL alone.
                foreach (BsonValue row in SearchRows(sql).Where(x => Str(x, "InfoID") == curLib.id.ToString()))
                {
                    Term term = new Term();
                    term.Id = ToInt(Str(row, "ID"));
                    term.Src = Str(row, "Src");
                    term.Tar = Str(row, "Tar");
                    term.SrcLan = ToInt(Str(row, "SrcLanNo"));
                    term.TarLan = ToInt(Str(row, "TarLanNo"));
                    term.Type = curLib.type;
                    term.Source = Str(row, "Author") == "" ? "本地" : Str(row, "Author");
                    curTerms.Add(term);
                }
            }
            tblCurLib.Text = curLib == null ? "" : curLib.name;
            // The filter is rebuilt with every source checked, so earlier unchecked choices do not
            // carry over to the next library.
            FilterList = new List<FilterItem>();
            foreach (string source in curTerms.Select(t => t.Source).Distinct())
            {
                FilterList.Add(new FilterItem() { filteritem = source, IsCheck = true });
            }
            FilterChanged();
        }

        /// <summary>
        /// 只显示来源被勾选的词条
        /// </summary>
        public void FilterChanged()
        {
            // A term is shown only if its source is checked. With sources 本地 and system,
            // unchecking system leaves only the 本地 terms; with an empty term list the grid is
            // empty.
            List<string> sources = FilterList.Where(f => f.IsCheck).Select(f => f.filteritem).ToList();
            dgdTransData.ItemsSource = ConverHelper.ConverToObservableCollection(curTerms.Where(t => sources.Contains(t.Source)));
        }

        private void FilterBtnClick(object sender, RoutedEventArgs e)
        {
            popFilter.IsOpen = true;
        }

        private void TransDataGotFocus(object sender, RoutedEventArgs e)
        {
            popFilter.IsOpen = false;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// Search 返回行数组的JSON，包成文档后取出
        /// </summary>
        private static BsonArray SearchRows(string sql)
        {
            // Parse needs a document, so the returned array is wrapped as the only field of a
            // document and read back out as a BsonArray; the doubled braces are format escapes.
            BsonDocument doc = BsonDocument.Parse(string.Format("{{ \"\" :{0}}}", ServerClient.Search(sql)));
            return doc[""].AsBsonArray;
        }

        /// <summary>
        /// 系统库、本账号的库和未署名的库
        /// </summary>
        private static bool IsOwnLib(BsonValue row)
        {
            string author = Str(row, "Author");
            // Str turns a missing or null Author into an empty string, so rows without an author
            // field pass as well.
            return author == "system" || author == "" || author == Account;
        }

        private static string Str(BsonValue row, string key)
        {
            BsonValue value;
            // A missing key and a BSON null both read as an empty string, so callers compare with
            // "" and do not check for null.
            if (row.AsBsonDocument.TryGetValue(key, out value) && !value.IsBsonNull)
            {
                return value.ToString();
            }
            return "";
        }

        private static int ToInt(string text)
        {
            int value;
            // TryParse leaves 0 on failure, so "" or any non-numeric text gives 0, while "12"
            // gives 12.
            int.TryParse(text, out value);
            return value;
        }

        private string LanName(string no)
        {
            string name;
            // An unknown number comes back as the number text itself, which lets LanNo recover it
            // later.
            return lanNames.TryGetValue(no, out name) ? name : no;
        }

        private int LanNo(string name)
        {
            int no;
            return lanNos.TryGetValue(name, out no) ? no : ToInt(name);
        }
        #endregion
    }
}
