/*
 * Runs the add-in's Word ribbon tab. The start toggle connects to the translation service, opens
 * the document in the editor, logs in automatically when configured, builds the settings, progress
 * and check windows, and enables the other controls. Unchecking it hides those windows and logs
 * out unless auto-login is on. Login state lives in CommonUtils flags, the ribbon labels and the
 * "LoginState" config value. Every login or language change reloads knowledge bases through the
 * settings window and search libraries through the translation panel. Helpers launch companion
 * executables from the application directory and bring their windows to the front.
 */
using System;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using System.IO;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using MongoDB.Bson;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using FenbeVia.ServiceReference;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using WPFMessageBox = FenbeVia.KMessageBox;
using FormsMsgBox = System.Windows.Forms.MessageBox;
using System.Text.RegularExpressions;
namespace FenbeVia
{
    // 功能模块<Tab页>控制类
    public partial class ToolsRibbon : RibbonBase
    {
        // The windows are kept behind object fields: a class with a field of a WPF type can't even
        // be loaded where WPF is missing (the tests under Mono).
        private object settingWin, preTransWin, checkTrans, loginWin, feedbackWin, aboutWin;
        /// <summary>
        /// Each property casts its object field back to the window type. A null field comes back as
        /// null, which the null checks in UserStart_Click depend on. A field holding another type
        /// throws InvalidCastException on read.
        /// </summary>
        public SettingWin SettingWinObj { get { return (SettingWin)settingWin; } set { settingWin = value; } }
        public PreTransWin PreTransWinObj { get { return (PreTransWin)preTransWin; } set { preTransWin = value; } }
        public CheckTrans CheckTransObj { get { return (CheckTrans)checkTrans; } set { checkTrans = value; } }
        public LoginWin Login { get { return (LoginWin)loginWin; } set { loginWin = value; } }
        public TransHelp FeedbackWinObj { get { return (TransHelp)feedbackWin; } set { feedbackWin = value; } }
        public TransHelp AboutWinObj { get { return (TransHelp)aboutWin; } set { aboutWin = value; } }
        // 原文分析窗口跟随Word窗口状态
        public System.Timers.Timer timer = new System.Timers.Timer(500);
        /// <summary>
        /// Holds the background thread that starts the tray program; it is created only when the
        /// service client is first initialised.
        /// </summary>
        private Thread TrayThread;
        /// <summary>
        /// Set to true once a start completes. SetLan, UserLogin_Click and UserLogout check it
        /// before reloading knowledge bases through SettingWinObj, which does not exist before the
        /// first start.
        /// </summary>
        public bool IsEnable = false;
        /// <summary>
        /// Cleared whenever the add-in is switched off by UserStart_Uncheck.
        /// </summary>
        public string StartPath = "";
        /// <summary>
        /// Filled by InitLan in the same order as the SrcLan and TarLan drop-down items, so a
        /// drop-down's SelectedItemIndex also indexes this list.
        /// </summary>
        public System.Collections.Generic.List<NationLan> NationRList = new System.Collections.Generic.List<NationLan>();
        /// <summary>
        /// The last accepted drop-down indexes. When both drop-downs end up on the same language,
        /// the selection handlers use them to move the other side back.
        /// </summary>
        private int PreSrcSelIndex = 0;
        private int PreTarSelIndex = 0;

        /// <summary>
        /// Win32 imports used to find a window by its title, restore it (ShowWindow with 1) and
        /// bring it to the foreground.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        // 功能区加载：登录、反馈及关于窗口
        private void ToolsRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            // These three windows are created up front because UserStart_Uncheck, HelpIdea_Click
            // and HelpAbout_Click read their Visibility without null checks.
            Login = new LoginWin();
            FeedbackWinObj = new TransHelp(TransHelp.WinType.Feedback);
            AboutWinObj = new TransHelp(TransHelp.WinType.About);
        }

        //启动考拉托盘程序
        private void StartKoalaTray()
        {
            // The path is built by plain concatenation, so AppDirectory must end with a path
            // separator.
            string strExeFile = CommonUtils.AppDirectory + "KoalaTray.exe";
            // 验证托盘是否已经启动
            if (Process.GetProcessesByName("KoalaTray").Length == 0
                && System.IO.File.Exists(strExeFile))
            {
                // The tray is started only when no process named "KoalaTray" exists and the
                // executable is present, so repeated starts never launch a second copy.
                this.ProcessStart("KoalaTray.exe", "");
            }
        }

        #region 考拉翻译菜单============================
        /// <summary>
        /// 启动<Toggle>按钮事件
        /// </summary>
        private void UserStart_Click(object sender, RibbonControlEventArgs e)
        {
            // A checked toggle runs the start sequence and an unchecked toggle runs
            // UserStart_Uncheck. Either way the update check at the end runs afterwards.
            try
            {
                bool state = false;
                if (btnUserStart.Checked)
                {
                    // 非退出（取消勾选）启动考拉，取消注销考拉
                    if (Globals.ThisAddIn.TransEditerObj != null && Globals.ThisAddIn.TransEditerObj.DocumentsIsSame()) return;
                    // ThisObj is kept for the static ReconnectServer, which has no instance of its
                    // own to pass to InitKoalaService.
                    ThisObj = this;
#region 启动考拉服务
                    // 与考拉服务端联网
                    if (Globals.ThisAddIn.client == null)
                    {
                        // The connection is set up only while the client is null, so later toggles
                        // reuse the existing client and the tray is not relaunched.
                        Globals.ThisAddIn.InitKoalaService(ThisObj);
                        if (Globals.ThisAddIn.IsInitError)
                        {
                            // If the application directory was never set, it falls back to the
                            // AppDomain base directory so the repair tool path below can still be
                            // built.
                            if (string.IsNullOrEmpty(CommonUtils.AppDirectory))
                            {
                                CommonUtils.AppDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                            }
                            if (System.IO.File.Exists(CommonUtils.AppDirectory + "RepairTool.exe"))
                            {
                                WPFMessageBox.Show("您的Koala产品未能正常启动，请点击“确定”启动修复工具。", "致歉");
                                this.ProcessStart("RepairTool.exe", "");
                            }
                            else
                            {
                                WPFMessageBox.Show("启动失败，请联系技术人员。\nQQ群:000000000", "致歉", System.Windows.MessageBoxButton.OK);
                            }
                            // Unchecking the toggle and disabling the update button leave the
                            // ribbon showing the not-started state after a failed connection.
                            btnUserStart.Checked = false;
                            btnHelpUpdate.Enabled = false;
                            return;
                        }

                        // The tray check and launch run on a background STA thread so the process
                        // search does not hold up the ribbon click. IsBackground keeps this thread
                        // from keeping the process alive.
                        TrayThread = new Thread(new ThreadStart(StartKoalaTray));
                        TrayThread.IsBackground = true;
                        TrayThread.SetApartmentState(ApartmentState.STA);
                        TrayThread.Start();
                    }
                    // 定时器是否已经完成工作
                    if (TimerObj == null && !Globals.ThisAddIn.IsInitError)
                    {
                        // 连接超时时间
                        long interval = (long)Globals.ThisAddIn.client.Endpoint.Binding.ReceiveTimeout.TotalMilliseconds;
                        // The callback period equals the binding's receive timeout. A 10-minute
                        // ReceiveTimeout gives 600000 ms, so CallTimerObj fires every ten minutes.
                        // The timer is created only while TimerObj is null; CloseTimer resets it
                        // so a later start creates a new one.
                        TimerObj = new Timer(CallTimerObj, "", interval, interval);
                    }
#endregion
                    // 检测翻译窗口是否已启动
                    if (null == Globals.ThisAddIn.TransEditerObj || !Globals.ThisAddIn.TransEditerObj.IsActivate())
                    {
                        // When an editor exists but is not active, its highlighting is cleared
                        // before InitThisAddIn rebuilds state, and the same editor object is
                        // reused.
                        if (Globals.ThisAddIn.TransEditerObj != null) Globals.ThisAddIn.TransEditerObj.ClearGroundColour();
                        Globals.ThisAddIn.InitThisAddIn();
                        if (null == Globals.ThisAddIn.TransEditerObj) Globals.ThisAddIn.TransEditerObj = new TransEditer();
                        #region 启动内部工作过程
                        // The ":4394/" fragment in the server address picks the branch. Without
                        // it, all open documents are closed and a fixed test document is opened;
                        // with it, OpenDocument gets an empty path.
                        if (!(CommonUtils.ServerAddress.Contains(":4394/")))
                        {
                            // Documents.Close(false) closes every open document without saving
                            // changes.
                            if (Globals.ThisAddIn.Application.Documents.Count > 0)
                                Globals.ThisAddIn.Application.Documents.Close(false);
                            string docPath = CommonUtils.AppDirectory;
                            if (docPath.Contains("\\Debug\\"))
                                docPath = docPath.Substring(0, docPath.LastIndexOf("Debug\\")) + @"多语种测试.docx";
                            else docPath = "";
                            // With AppDirectory "C:\p\bin\Debug\", docPath becomes
                            // "C:\p\bin\多语种测试.docx". Outside a Debug folder docPath is "",
                            // File.Exists fails and only the message is shown.
                            if (System.IO.File.Exists(docPath))
                            {
                                Globals.ThisAddIn.TransEditerObj.OpenDocument(docPath);
                            }
                            else
                            {
                                WPFMessageBox.Show("以下测试文档不存在，请修改 ToolsRibbon.cs 文件中 UserSatrt_Click 函数 #if DEBUG docPath = 路径\n" + docPath, "Debug调试信息");
                            }
                        }
                        else
                        {
                            Globals.ThisAddIn.TransEditerObj.OpenDocument("");
                        }
                        // The stored account and password are read from the client's config. The
                        // password goes through StringToEncrypt with false before it is handed to
                        // Login.
                        string account = Globals.ThisAddIn.client.GetConfigValue("Account", "");
                        string password = Globals.ThisAddIn.client.GetConfigValue("PW", "");
                        password = Globals.ThisAddIn.client.StringToEncrypt(password, false);
                        string outStr = string.Empty;
                        // In single-window mode the separate reference pane is shown and the panel
                        // is split out. In combined mode the embedded panel just gets auto-search.
                        if (CommonUtils.tarReferMode == WindowLayout.SingleMode)
                        {
                            Globals.ThisAddIn.ReferTaskPaneObj.Visible = true;
                            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.Comb(true, null);
                            Globals.ThisAddIn.TransReferEvent(true);
                        }
                        else
                        {
                            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetAutoSearch();
                        }

                        // state becomes true only when auto-login is configured and the stored
                        // credentials succeed. Every other case ends in UserLogout further down.
                        if (Globals.ThisAddIn.client.GetConfigBool("AutoLogin", false))
                        {
                            if (Login.Login(account, ref outStr, password, true))
                            {
                                state = true;
                            }
                        }

                        // InitLan runs only together with the first SettingWin creation. The
                        // language lists are therefore built once, and later starts keep them.
                        if (null == SettingWinObj)
                        {
                            InitLan();
                            SettingWinObj = new SettingWin();
                        }
                        SettingWinObj.SetHtmlModules();

                        // 进度查询窗口
                        if (null != PreTransWinObj)
                        {
                            // An existing progress window is closed and dropped so a fresh
                            // PreTransWin is built for this start. The editor's pre-translation
                            // info is updated in between.
                            PreTransWinObj.Close();
                            PreTransWinObj = null;
                            Globals.ThisAddIn.TransEditerObj.UpdatePreTransInfo();
                        }
                        if (null == PreTransWinObj)
                            PreTransWinObj = new PreTransWin();
                        // 检查窗口
                        if (null == CheckTransObj)
                            CheckTransObj = new CheckTrans();
                        // The update button is enabled only after a full start. A failed
                        // connection leaves it disabled.
                        btnHelpUpdate.Enabled = true;
                        Globals.ThisAddIn.TransEditerObj.ClearTempSrcBK();
#endregion
                    }
                    else if (CommonUtils.tarReferMode == WindowLayout.SingleMode)
                    {
                        Globals.ThisAddIn.ReferTaskPaneObj.Visible = true;
                    }

                    // Whether the translation pane shows follows the settings window checkbox.
                    // SettingWinObj must already exist, which the first start ensures.
                    btnTransEditerBtn.Checked = SettingWinObj.cboTransWnd.IsChecked.Value;
                    Globals.ThisAddIn.TransTaskPaneObj.Visible = btnTransEditerBtn.Checked;

                    // 启动部分功能窗体
                    Globals.ThisAddIn.SetEnableThisAddIn(true);
                    if (Globals.ThisAddIn.TransEditerObj != null)
                    {
                        Globals.ThisAddIn.TransEditerObj.GotoLastSrcBK();
                    }
                    // Setting End to Start collapses the Word selection to an insertion point at
                    // its beginning.
                    Globals.ThisAddIn.Application.Selection.End = Globals.ThisAddIn.Application.Selection.Start;
                    IsEnable = true;
                    // Because IsEnable is already true here, UserLogout on the not-logged-in path
                    // also reloads knowledge bases for the anonymous state.
                    if (state)
                    {
                        btnUserName.Visible = true;
                        btnUserLogin.Label = "注销\r";
                        Globals.Ribbons.ToolsRibbon.PreTransWinObj.UpdateMainLib();
                        Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Sen);
                        Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Term);
                    }
                    else
                    {
                        UserLogout();
                    }
                }
                else
                {
                    // The unchecked toggle ends up here and is followed by the same update check
                    // as a start.
                    UserStart_Uncheck();
                }

                #region 检测最新的产品升级
                //检测更新
                string ret = Globals.ThisAddIn.client.UpdateKoala();
                // The updater is launched only when the service's reply contains the configured
                // URL (with a default) and KoalaUpdate.exe exists. The whole reply is passed as
                // its command-line arguments.
                if (ret.Contains(Globals.ThisAddIn.client.GetConfigValue("URL", "http://www.transportal.example"))
                    && System.IO.File.Exists(CommonUtils.AppDirectory + "KoalaUpdate.exe"))
                {
                    this.ProcessStart("KoalaUpdate.exe", ret);
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception in the start or stop sequence is logged and shown with its stack
                // trace. The toggle keeps whatever state Word gave it.
                FenbeViaLog.KoalaError(typeof(ToolsRibbon), ex);
                WPFMessageBox.Show(string.Format("{0}\n{1}\n{2}", ex.Message, ex.Source, ex.StackTrace));
            }
        }
        /// <summary>
        /// Disables the add-in, clears StartPath, hides the help and progress windows and stops the
        /// progress timer. Only when auto-login is off does it clear the user name and log out both
        /// the client and the sync client. With auto-login on, the session survives until the next
        /// start.
        /// </summary>
        public void UserStart_Uncheck()
        {
            Globals.ThisAddIn.SetEnableThisAddIn(false);
            StartPath = "";
            if (!Globals.ThisAddIn.client.GetConfigBool("AutoLogin", false))
            {
                btnUserName.Label = string.Empty;
            }
            if (FeedbackWinObj.Visibility == System.Windows.Visibility.Visible)
                FeedbackWinObj.Visibility = System.Windows.Visibility.Hidden;
            if (AboutWinObj.Visibility == System.Windows.Visibility.Visible)
                AboutWinObj.Visibility = System.Windows.Visibility.Hidden;
            // The progress window is only hidden here. The next start closes and recreates it, so
            // this call needs PreTransWinObj to exist from an earlier start.
            PreTransWinObj.Visibility = System.Windows.Visibility.Hidden;
            timer.Stop();
            if (!Globals.ThisAddIn.client.GetConfigBool("AutoLogin", false))
            {
                Globals.ThisAddIn.client.Logout();
                UserLogout();
                Globals.ThisAddIn.clientSync.SyncLogout();
            }
        }
        /// <summary>
        /// Enables every control in the TransAddIn groups except the start toggle and the two
        /// bookmark buttons. The bookmark buttons are switched by the combine and split handlers
        /// and their SetEnable methods.
        /// </summary>
        public void UserStart_Down()
        {
            btnUserStart.SuperTip = "点击后，退出考拉翻译。";
            // 设为启动状态
            foreach (RibbonGroup group in TransAddIn.Groups)
            {
                foreach (RibbonControl ctl in group.Items)
                {
                    if (ctl.Id != "UserStart"
                        && ctl.Id != "BookmarkCombine" && ctl.Id != "BookmarkSplit")
                        ctl.Enabled = true;
                }
            }
            btnUserStart.Checked = true;
        }
        /// <summary>
        /// Disables every control except the start toggle and the three help buttons, so feedback,
        /// update and about keep working while the add-in is off.
        /// </summary>
        public void UserStart_Up()
        {
            btnUserStart.SuperTip = "启动考拉翻译。\r\r开启辅助翻译工具，帮您提高翻译速度与正确率。";
            // 设为退出状态
            foreach (RibbonGroup group in TransAddIn.Groups)
            {
                foreach (RibbonControl ctl in group.Items)
                {
                    if (ctl.Id != "UserStart" && ctl.Id != "HelpIdea"
                        && ctl.Id != "HelpUpdate" && ctl.Id != "HelpAbout")
                        ctl.Enabled = false;
                }
            }
            btnUserStart.Checked = false;
        }
        /// <summary>
        /// 翻译<Toggle>按钮事件
        /// </summary>
        private void TransEditer_Click(object sender, RibbonControlEventArgs e)
        {
            // The pane follows the toggle. The editor is re-enabled only when the pane becomes
            // visible.
            Globals.ThisAddIn.TransTaskPaneObj.Visible = btnTransEditerBtn.Checked;
            if (Globals.ThisAddIn.TransTaskPaneObj.Visible) Globals.ThisAddIn.TransEditerObj.SetEnable(true);
        }
        public void TransEditer_CancelCheck()
        {
            btnTransEditerBtn.Checked = false;
        }
        /// <summary>
        /// 设置功能按钮
        /// </summary>
        private void UserSetting_Click(object sender, RibbonControlEventArgs e)
        {
            #region 配置原文语种及译文语种
            // Current values are loaded into the dialog before it opens modally. After it closes,
            // the progress window's library list is refreshed because the settings may have
            // changed it.
            SettingWinObj.InitControlValue();
            #endregion
            SettingWinObj.ShowDialog();
            // Runs after ShowDialog returns, whatever button closed the dialog.
            Globals.Ribbons.ToolsRibbon.PreTransWinObj.UpdateMainLib();
        }
        /// <summary>
        /// 原文分析功能按钮
        /// </summary>
        private void TransPreTrans_Click(object sender, RibbonControlEventArgs e)
        {
            //译文锁定进度条窗体
            if (PreTransWinObj.Visibility == System.Windows.Visibility.Visible)
            {
                //toggle function
                PreTransWinObj.Visibility = System.Windows.Visibility.Hidden;
                timer.Stop();
            }
            else
            {
                // 统计文档页数
                CommonUtils.PreStartPages = 1;
                // The default range covers the whole document, from page 1 to Word's page count.
                Document doc = Globals.ThisAddIn.TransEditerObj.Doc;
                object missing = Type.Missing;
                CommonUtils.PreEndPages = doc.ComputeStatistics(WdStatistic.wdStatisticPages, ref missing);
                // GetComputeStatistics receives one past the last page. A 12-page document gives 1
                // and 13, while the window shows 1 and 12.
                Globals.Ribbons.ToolsRibbon.PreTransWinObj.tblEndPage.Text = CommonUtils.PreEndPages.ToString();
                Globals.Ribbons.ToolsRibbon.PreTransWinObj.txtStartPage.Text = CommonUtils.PreStartPages.ToString();
                //译文锁定进度条
                Globals.ThisAddIn.TransEditerObj.GetComputeStatistics(CommonUtils.PreStartPages, CommonUtils.PreEndPages + 1);
                // Showing the window starts the 500 ms timer. Hiding it through the same button
                // stops the timer, so updates run only while the window is visible.
                PreTransWinObj.Visibility = System.Windows.Visibility.Visible;

                // The handler is removed before it is added so repeated shows never subscribe it
                // twice. A System.Timers.Timer without a synchronizing object raises Elapsed on a
                // thread-pool thread.
                timer.Elapsed -= new System.Timers.ElapsedEventHandler(Globals.Ribbons.ToolsRibbon.PreTransWinObj.timer_Elapsed);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(Globals.Ribbons.ToolsRibbon.PreTransWinObj.timer_Elapsed);
                timer.Start();
            }
        }
        private void CheckTransBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // The window is found by its title "译文检查" after Show. If no window has that title, it
            // is left where Show put it.
            CheckTransObj.Show();
            //置顶窗体
            IntPtr hWnd = FindWindow(null, "译文检查");
            // ShowWindow with 1 restores a minimised window before SetForegroundWindow brings it
            // to the front.
            if (hWnd != IntPtr.Zero)
            {
                ShowWindow(hWnd, 1);
                SetForegroundWindow(hWnd);
            }
        }
        #endregion

        #region 帮助菜单================================
        /// <summary>
        /// 检测更新功能按钮
        /// </summary>
        private void HelpUpdate_Click(object sender, RibbonControlEventArgs e)
        {
            // If the reply contains the configured URL and the updater exists, the updater starts.
            // If the URL is there but the updater is missing, nothing happens. Any other non-empty
            // reply is shown as a message. Exceptions are only logged.
            try
            {
                //检测更新
                string ret = Globals.ThisAddIn.client.UpdateKoala();
                // The URL check here is the same as the one at the end of UserStart_Click, but
                // this one also reports non-URL replies.
                if (ret.Contains(Globals.ThisAddIn.client.GetConfigValue("URL", "http://www.transportal.example")))
                {
                    if (System.IO.File.Exists(CommonUtils.AppDirectory + "KoalaUpdate.exe"))
                    {
                        this.ProcessStart("KoalaUpdate.exe", ret);
                        return;
                    }
                }
                else if (!string.IsNullOrEmpty(ret))
                {
                    WPFMessageBox.Show(ret, "提示");
                }
            }
            catch(Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ToolsRibbon), ex);
            }
        }
        /// <summary>
        /// 提供建议功能按钮
        /// </summary>
        private void HelpIdea_Click(object sender, RibbonControlEventArgs e)
        {
            // Feedback and about share the TransHelp window type. Each button hides the other
            // window first, so at most one of them is visible.
            if (AboutWinObj.Visibility == System.Windows.Visibility.Visible)
                AboutWinObj.Visibility = System.Windows.Visibility.Hidden;
            FeedbackWinObj.Show();
        }
        /// <summary>
        /// 联系我们功能按钮
        /// </summary>
        private void HelpAbout_Click(object sender, RibbonControlEventArgs e)
        {
            if (FeedbackWinObj.Visibility == System.Windows.Visibility.Visible)
                FeedbackWinObj.Visibility = System.Windows.Visibility.Hidden;
            AboutWinObj.Show();
        }
        #endregion

        #region 知识库管理菜单==========================
        /// <summary>
        /// 知识库（词典管理软件）管理功能按钮
        /// </summary>
        private void UserTermDB_Click(object sender, RibbonControlEventArgs e)
        {
            StartTermDB();
        }
        public void StartTermDB()
        {
            // KnowledgeBase.exe is launched only when no process with that exact image name exists
            // and the file is present. Process.Start does not wait for a window, so a
            // just-launched instance may not be found by FindWindow below.
            if (IsProcessNotRunning("KnowledgeBase.exe")
                && System.IO.File.Exists(CommonUtils.AppDirectory + "KnowledgeBase.exe"))
            {
                this.ProcessStart("KnowledgeBase.exe", "");
            }
            //置顶窗体
            IntPtr hWnd = FindWindow(null, "用户知识库");
            if (hWnd != IntPtr.Zero)
            {
                ShowWindow(hWnd, 1);
                SetForegroundWindow(hWnd);
            }
        }

        /// <summary>
        /// the method used to detect whether a special process is start or not
        /// </summary>
        /// <param name="name">process`s name</param>
        /// <returns>true if the process is not start</returns>
        private bool IsProcessNotRunning(string name)
        {
            // A null or empty name returns false, which reads as "running", so no launch happens.
            if (name == null || name.Length <= 0)
                return false;

            // The count of matching processes found so far.
            int iProcessInstance = 0;
            // Takes a Toolhelp snapshot of all processes. A non-positive handle skips the scan,
            // and the method returns true.
            IntPtr hSnapshot = Kernel32.CreateToolhelp32Snapshot(Kernel32.TH32CS_SNAPPROCESS, 0);
            if (hSnapshot.ToInt32() > 0)
            {
                Kernel32.ProcessEntry32 pe = new Kernel32.ProcessEntry32();
                // The Toolhelp API requires dwSize to be set to the structure size before
                // Process32First is called.
                pe.dwSize = (uint)Marshal.SizeOf(pe);
                int last = Kernel32.Process32First(hSnapshot, ref pe);
                while (last == 1)
                {
                    // Each entry is copied through an unmanaged buffer into p. The buffer is freed
                    // on both the match path and the next-entry path.
                    IntPtr ptr = Marshal.AllocHGlobal((int)pe.dwSize);
                    Marshal.StructureToPtr(pe, ptr, true);
                    Kernel32.ProcessEntry32 p = (Kernel32.ProcessEntry32)Marshal.PtrToStructure(ptr, typeof(Kernel32.ProcessEntry32));
                    // The image name is compared with == on strings, so it is case-sensitive and
                    // must include ".exe", as in "KnowledgeBase.exe".
                    if (p.szExeFile == name)
                    {
                        iProcessInstance++;
                        if (iProcessInstance > 1)
                        {
                            System.Windows.Application.Current.Shutdown();
                        }
                        // The buffer and the snapshot handle are released before the early return
                        // on the first match.
                        Marshal.FreeHGlobal(ptr);
                        Kernel32.CloseHandle(hSnapshot);
                        return false;
                    }
                    Marshal.FreeHGlobal(ptr);
                    last = Kernel32.Process32Next(hSnapshot, ref pe);
                }
                Kernel32.CloseHandle(hSnapshot);
            }

            // Reached when no entry matched or the snapshot could not be taken.
            return true;
        }
        #endregion

        #region 译文导出菜单============================
        // 设置默认导出文件名
        private string SetExportFileName(ViewType type)
        {
            // Removes a leading "[翻译]" tag from the active document's name and adds a prefix for
            // the export kind. "[翻译]报告.docx" becomes "[译文]报告.docx" for Tar and "[双语]报告.docx" for
            // any other view type.
            string fileName = System.IO.Path.GetFileName(Globals.ThisAddIn.Application.ActiveDocument.Name);
            // The ^ anchor strips the tag only at the start, and at most once.
            fileName = Regex.Replace(fileName, @"^\[翻译\]", "");
            if (type == ViewType.Tar)
            {
                fileName = "[译文]" + fileName;
            }
            else
            {
                fileName = "[双语]" + fileName;
            }
            return fileName;
        }
        // 译文导出
        private void ExportTar_Click(object sender, RibbonControlEventArgs e)
        {
            // The dialog proposes the derived name in the active document's folder. Only an OK
            // result exports, and the chosen path goes to TarExport unchanged.
            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
            fileDialog.FileName = SetExportFileName(ViewType.Tar);
            fileDialog.InitialDirectory = Globals.ThisAddIn.Application.ActiveDocument.Path;
            fileDialog.Title = "另存为";
            fileDialog.Filter = "文档文件(*.docx)|*.docx|文档文件(*.doc)|*.doc|所有文件(*.*)|*.*";
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Globals.ThisAddIn.TransEditerObj.TarExport(fileDialog.FileName, ViewType.Tar);
            }
        }
        private void ExportBil_Click(object sender, RibbonControlEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
            fileDialog.FileName = SetExportFileName(ViewType.Bilingual);
            fileDialog.InitialDirectory = Globals.ThisAddIn.Application.ActiveDocument.Path;
            fileDialog.Title = "另存为";
            // Unlike the target export, the bilingual export also offers a CSV filter. The
            // extension the user picks decides the output format inside TarExport.
            fileDialog.Filter = "文档文件(*.docx)|*.docx|文档文件(*.doc)|*.doc|CSV文件(*.csv)|*.csv|所有文件(*.*)|*.*";
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Globals.ThisAddIn.TransEditerObj.TarExport(fileDialog.FileName, ViewType.Bilingual);
            }
        }
        #endregion

        #region 用户登录================================
        private void UserLogin_Click(object sender, RibbonControlEventArgs e)
        {
            // Labels are stored with a trailing "\r", so Trim is needed for "登录\r" to match "登录".
            if (btnUserLogin.Label.Trim() == "登录")
            {
                Login.PasswordBox.Clear();
                Login.ShowDialog();
                // Success is read from CommonUtils.IsLogined after the modal login dialog closes,
                // not from the dialog's result.
                if (CommonUtils.IsLogined)
                {
                    btnUserName.Visible = true;
                    btnUserLogin.Label = "注销\r";
                    CommonUtils.IsLogined = true;
                    // 记录登录状态
                    Globals.ThisAddIn.client.SetConfigValue("LoginState", "true");
                }
            }
            else
            {
                // Logout needs a Yes. It logs out the service client, resets the ribbon and
                // CommonUtils through UserLogout, then logs out the sync client.
                if (MessageBoxResult.Yes == WPFMessageBox.Show("是否需要注销？", "提示", MessageBoxButton.YesNo))
                {
                    Globals.ThisAddIn.client.Logout();
                    UserLogout();
                    Globals.ThisAddIn.clientSync.SyncLogout();
                    // 记录登录状态
                    Globals.ThisAddIn.client.SetConfigValue("LoginState", "false");
                }
            }

            // Tooltips follow the label as it stands after the branch above. The comparison
            // includes the "\r" that every label assignment in this class adds.
            if (btnUserLogin.Label == "登录\r")
            {
                btnUserLogin.ScreenTip = "登录";
                btnUserLogin.SuperTip = "登录个人账户。\r\r登录后系提供自动翻译和网络例句资源。";
            }
            else if (btnUserLogin.Label == "注销\r")
            {
                // In the logged-in state, knowledge bases are reloaded (only once started) and the
                // sentence and term search libraries are reset.
                btnUserLogin.ScreenTip = "注销";
                btnUserLogin.SuperTip = "注销个人账户。\r\r注销后系统关闭自动翻译和网络例句资源。";
                // 读取远程知识库
                if (IsEnable)
                {
                    Globals.Ribbons.ToolsRibbon.SettingWinObj.InitKnowledgeBase();
                    Globals.Ribbons.ToolsRibbon.SettingWinObj.SaveSetting();
                    //清空进度查询窗口
                    Globals.Ribbons.ToolsRibbon.PreTransWinObj.UpdateMainLib();
                }
                //设置搜索库
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Sen);
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Term);
            }
        }
        public void UserLogout()
        {
            // Resets the ribbon and CommonUtils to the logged-out state and records LoginState
            // false.
            btnUserLogin.Label = "登录\r";
            //底部状态栏设置登录状态 
            btnUserName.Visible = false;
            CommonUtils.Account = "";
            CommonUtils.UserName = "";
            CommonUtils.IsLogined = false;
            // 记录登录状态
            Globals.ThisAddIn.client.SetConfigValue("LoginState", "false");
            // 加载知识库
            Globals.Ribbons.ToolsRibbon.SettingWinObj.Dispatcher.Invoke(new Action(() =>
            {
                // Dispatcher.Invoke runs this synchronously on the settings window's thread, so
                // UserLogout can be called off that thread. The reload is skipped until the add-in
                // has been started.
                if (IsEnable)
                {
                    Globals.Ribbons.ToolsRibbon.SettingWinObj.InitKnowledgeBase();
                    Globals.Ribbons.ToolsRibbon.SettingWinObj.SaveSetting();
                    //清空进度查询窗口
                    Globals.Ribbons.ToolsRibbon.PreTransWinObj.UpdateMainLib();
                }
            }));
            //设置搜索库
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.Dispatcher.Invoke(new Action(() =>
            {
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Sen);
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Term);
            }));
        }
        public void SuccessLogin(string account, string username)
        {
            // Stores the account and user name, shows the name on the ribbon and records
            // LoginState true.
            CommonUtils.Account = account;
            CommonUtils.UserName = username;
            CommonUtils.IsLogined = true;
            //底部状态栏设置登录状态 
            btnUserName.Visible = true;
            btnUserName.Label = username;
            btnUserLogin.Label = "注销\r";
            // 记录登录状态
            Globals.ThisAddIn.client.SetConfigValue("LoginState", "true");
            // 读取知识库
            Globals.Ribbons.ToolsRibbon.SettingWinObj.Dispatcher.Invoke(new Action(() =>
            {
                // Unlike UserLogout, the knowledge-base reload here has no IsEnable check, so
                // SettingWinObj and PreTransWinObj must already exist.
                Globals.Ribbons.ToolsRibbon.SettingWinObj.InitKnowledgeBase();
                Globals.Ribbons.ToolsRibbon.SettingWinObj.SaveSetting();
                //清空进度查询窗口
                Globals.Ribbons.ToolsRibbon.PreTransWinObj.UpdateMainLib();
            }));
            //设置搜索库
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.Dispatcher.Invoke(new Action(() =>
            {
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Sen);
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Term);
            }));
        }
        #endregion

        #region 窗体布局菜单============================
        private void CombWnd_Click(object sender, RibbonControlEventArgs e)
        {
            // The pane is shown on every click, but the layout switch runs only when the mode
            // actually changes, so repeated clicks do nothing more.
            Globals.ThisAddIn.TransTaskPaneObj.Visible = true;
            if (CommonUtils.tarReferMode != WindowLayout.CombineMode)
            {
                // "TRUE" stores combined mode. The reference form's current HTML is passed into
                // the combined panel so the last search stays visible.
                Globals.ThisAddIn.client.SetConfigValue("Trans/SingleOrCombine", "TRUE");
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.Comb(false,
                    Globals.ThisAddIn.TransReferFormObj.GetWebHtml());
                Globals.ThisAddIn.ReferTaskPaneObj.Visible = false;
                Globals.ThisAddIn.TransReferEvent(false);
                CommonUtils.tarReferMode = WindowLayout.CombineMode;
            }
        }

        private void SingleWnd_Click(object sender, RibbonControlEventArgs e)
        {
            // The separate reference pane is shown on every click, and the switch runs only when
            // leaving combined mode.
            Globals.ThisAddIn.ReferTaskPaneObj.Visible = true;
            if (CommonUtils.tarReferMode != WindowLayout.SingleMode)
            {
                Globals.ThisAddIn.client.SetConfigValue("Trans/SingleOrCombine", "FALSE");
                Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.Comb(true, null);
                // After the panel is split with Comb(true), the embedded reference form's HTML and
                // search-library values are copied into the standalone reference form.
                string webHtml = Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.TransReferFormObj.GetWebHtml();
                var searchLibs = Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.TransReferFormObj.GetValuesFromHtml();
                Globals.ThisAddIn.TransReferFormObj.SetValuesFromHtml(searchLibs);
                Globals.ThisAddIn.TransReferFormObj.SetWebHtml(webHtml); // 打开新窗口显示上次搜索 
                Globals.ThisAddIn.TransReferEvent(true);
                CommonUtils.tarReferMode = WindowLayout.SingleMode;
            }
        }
        #endregion

        #region 文档处理菜单============================
        /// <summary>
		/// 单元合并
		/// </summary>
		private void BookmarkCombine_Click(object sender, RibbonControlEventArgs e)
        {
            // A combine leaves split available. A split disables split and re-enables combine.
            // Both do nothing before an editor exists.
            if (Globals.ThisAddIn.TransEditerObj != null)
            {
                Globals.ThisAddIn.TransEditerObj.BookmarkCombine();
                btnBookmarkSplit.Enabled = true;
            }
        }

        /// <summary>
        /// 单元拆分
        /// </summary>
        private void BookmarkSplit_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.TransEditerObj != null)
            {
                Globals.ThisAddIn.TransEditerObj.BookmarkSplit();
                btnBookmarkSplit.Enabled = false;
                btnBookmarkCombine.Enabled = true;
            }
        }
        /// <summary>
        /// 设置合并按钮
        /// </summary>
        public void BookmarkCombine_SetEnable(bool isEnable = true)
        {
            // Called with no argument, this enables the button.
            btnBookmarkCombine.Enabled = isEnable;
        }
        /// <summary>
        /// 设置拆分按钮
        /// </summary>
        public void BookmarkSplit_SetEnable(bool isEnable = true)
        {
            btnBookmarkSplit.Enabled = isEnable;
        }
        #endregion

        #region 语种选择菜单============================
        /// <summary>
        /// 初始化语言选择列表项
        /// </summary>
        private void InitLan()
        {
            // Both drop-downs are cleared first. If the query returns nothing, the method returns
            // with them empty and NationRList left unchanged, because its Clear comes later.
            SrcLan.Items.Clear();
            TarLan.Items.Clear();

            // 支持的翻译语种列表
            RibbonFactory ribbonFactory = Globals.Factory.GetRibbonFactory();
            // The service returns the language rows as a JSON array text.
            string answer = Globals.ThisAddIn.client.Search("SELECT No, NameCH, Abbr FROM Lan");
            if (string.IsNullOrEmpty(answer)) return;
            // BsonDocument.Parse needs a document, so the array is wrapped under an empty key.
            // "[{...}]" becomes "{ "" :[{...}]}", which is read back through that key.
            answer = string.Format("{{ \"\" :{0}}}", answer);
            var doc = BsonDocument.Parse(answer);
            BsonValue rows; doc.TryGetValue("", out rows);
            var arr = rows.AsBsonArray;
            NationRList.Clear();
            // Each row adds one entry at the same index to NationRList, SrcLan and TarLan. That
            // shared index lets the selection handlers and SetLan use SelectedItemIndex directly.
            foreach (var value in arr)
            {
                var row = value.AsBsonDocument;
                BsonValue No, NameCH;
                row.TryGetValue("No", out No);
                row.TryGetValue("NameCH", out NameCH);
                var node = new NationLan
                {
                    Name = NameCH.ToString(),
                    Lan = (LangType)No.ToInt32()
                };
                NationRList.Add(node);
                var srcItem = ribbonFactory.CreateRibbonDropDownItem();
                srcItem.Label = NameCH.ToString();
                // The item Tag holds the row's No converted to LangType; SetLan reads it back.
                srcItem.Tag = (LangType)No.ToInt32();
                SrcLan.Items.Add(srcItem);
                var tarItem = ribbonFactory.CreateRibbonDropDownItem();
                tarItem.Label = NameCH.ToString();
                tarItem.Tag = (LangType)No.ToInt32();
                TarLan.Items.Add(tarItem);
            }

            // The stored languages are selected if they appear in the list. If not, the drop-down
            // keeps its default and the remembered index stays unchanged.
            CommonUtils.SrcLan = Globals.ThisAddIn.client.GetSrcLan();
            CommonUtils.TarLan = Globals.ThisAddIn.client.GetTarLan();
            int index = NationRList.FindIndex(node => node.Lan == CommonUtils.SrcLan);
            if (index != -1)
            {
                SrcLan.SelectedItemIndex = index;
                PreSrcSelIndex = SrcLan.SelectedItemIndex;
            }
            index = NationRList.FindIndex(node => node.Lan == CommonUtils.TarLan);
            if (index != -1)
            {
                TarLan.SelectedItemIndex = index;
                PreTarSelIndex = TarLan.SelectedItemIndex;
            }
            // Passing false applies the loaded languages without writing them back to the service.
            SetLan(false);
        }

        /// <summary>
        /// 源言语种选择
        /// </summary>
        private void SrcLan_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // If the new source equals the target, the target moves to the previous source. With
            // source 0 and target 1, picking source 1 sets the target to 0, so the pair is
            // swapped.
            if (SrcLan.SelectedItemIndex == TarLan.SelectedItemIndex)
            {
                TarLan.SelectedItemIndex = PreSrcSelIndex;
            }
            PreSrcSelIndex = SrcLan.SelectedItemIndex;
            PreTarSelIndex = TarLan.SelectedItemIndex;
            SetLan();
            // 设置字体
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.rtxSrc.FontFamily = Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.GetFontFamily(CommonUtils.SrcLan);
        }

        /// <summary>
        /// 目标语种选择
        /// </summary>
        private void TarLan_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // This mirrors the source handler: if both sides clash, the source moves to the
            // previous target, which swaps the pair.
            if (SrcLan.SelectedItemIndex == TarLan.SelectedItemIndex)
            {
                SrcLan.SelectedItemIndex = PreTarSelIndex;
            }
            PreSrcSelIndex = SrcLan.SelectedItemIndex;
            PreTarSelIndex = TarLan.SelectedItemIndex;
            SetLan();
            // 设置字体
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.rtxTar.FontFamily = Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.GetFontFamily(CommonUtils.TarLan);
        }
        /// <summary>
        /// 两种语言交换
        /// </summary>
        private void ExchangeLan_Click(object sender, RibbonControlEventArgs e)
        {
            // The two indexes are swapped and the remembered indexes updated to match, so the
            // equality guards in the selection handlers see the new pair.
            int srcIndex = SrcLan.SelectedItemIndex;
            int tarIndex = TarLan.SelectedItemIndex;
            SrcLan.SelectedItemIndex = tarIndex;
            TarLan.SelectedItemIndex = srcIndex;
            PreSrcSelIndex = tarIndex;
            PreTarSelIndex = srcIndex;
            SetLan();
            // 设置字体
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.rtxSrc.FontFamily = Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.GetFontFamily(CommonUtils.SrcLan);
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.rtxTar.FontFamily = Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.GetFontFamily(CommonUtils.TarLan);
        }

        /// <summary>
        /// 更改原文语种或译文语种
        /// </summary>
        public void SetLan(bool isinit = true)
        {
            // The languages come from the selected items' Tags, so both drop-downs must have a
            // selection.
            CommonUtils.SrcLan = ((LangType)SrcLan.SelectedItem.Tag);
            CommonUtils.TarLan = ((LangType)TarLan.SelectedItem.Tag);
            // The service gets the pair on user changes. InitLan passes false because it has just
            // read the pair from the service.
            if (isinit)
            {
                Globals.ThisAddIn.client.SetLan(CommonUtils.SrcLan, CommonUtils.TarLan);
            }

            // 切换译文语种的定时检索
            // 原言语切换后，设置历史记录搜索到原文公共事件
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetTransPanelLan(CommonUtils.SrcLan, CommonUtils.TarLan);
            var title = string.Format("{0}-{1}", NationRList[SrcLan.SelectedItemIndex].Name, NationRList[TarLan.SelectedItemIndex].Name).Replace("文", "");
            // Knowledge bases are reloaded for the new pair only after a start, when SettingWinObj
            // and PreTransWinObj exist. The panel's search libraries and target language are
            // updated either way.
            if (IsEnable)
            {
                //读取语种对应知识库
                Globals.Ribbons.ToolsRibbon.SettingWinObj.InitKnowledgeBase();
                Globals.Ribbons.ToolsRibbon.SettingWinObj.SaveSetting();
                //进度查询窗口
                Globals.Ribbons.ToolsRibbon.PreTransWinObj.UpdateMainLib();
            }

            // 设置搜索库
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Sen);
            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetSaveLibInfo(CommonUtils.InfoType.Term);

            Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.SetTarLan();
        }
        #endregion
        #region 辅助功能函数============================
        // 统一执行.exe操作
        public void ProcessStart(string name, string info)
        {
            // The executable name and working directory are both resolved against AppDirectory,
            // and info is passed as the raw argument string.
            Process process = new Process();
            process.StartInfo.FileName = CommonUtils.AppDirectory + name;
            process.StartInfo.WorkingDirectory = CommonUtils.AppDirectory;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.Arguments = info;
            process.Start();
        }
        // 获取实例对象
        public ToolsRibbon GetInstance()
        {
            return this;
        }
        public void CloseTimer()
        {
            // Disposing and nulling the timer lets the next start in UserStart_Click create a new
            // one.
            if (TimerObj != null)
            {
                TimerObj.Dispose();
                TimerObj = null;
            }
        }
        static void ReconnectServer(object obj)
        {
            // Reconnects with the ribbon instance stored in ThisObj during UserStart_Click.
            Globals.ThisAddIn.InitKoalaService(ThisObj);
        }
        #endregion
    }
}
