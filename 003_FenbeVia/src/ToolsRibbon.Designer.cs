namespace FenbeVia
{
    partial class ToolsRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        #region 组件设计器生成的代码
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public ToolsRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolsRibbon));
            this.TransAddIn = this.Factory.CreateRibbonTab();
            this.GroupUser = this.Factory.CreateRibbonGroup();
            this.Trans = this.Factory.CreateRibbonGroup();
            this.SrcLan = this.Factory.CreateRibbonDropDown();
            this.TarLan = this.Factory.CreateRibbonDropDown();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.Tools = this.Factory.CreateRibbonGroup();
            this.Assist = this.Factory.CreateRibbonGroup();
            this.Help = this.Factory.CreateRibbonGroup();
            this.btnUserStart = this.Factory.CreateRibbonToggleButton();
            this.btnUserLogin = this.Factory.CreateRibbonButton();
            this.btnUserName = this.Factory.CreateRibbonButton();
            this.btnUserSetting = this.Factory.CreateRibbonButton();
            this.btnExchangeLan = this.Factory.CreateRibbonButton();
            this.btnTransEditerBtn = this.Factory.CreateRibbonToggleButton();
            this.btnBookmarkCombine = this.Factory.CreateRibbonButton();
            this.btnBookmarkSplit = this.Factory.CreateRibbonButton();
            this.btnUserTermDB = this.Factory.CreateRibbonButton();
            this.btnExportTar = this.Factory.CreateRibbonButton();
            this.btnExportBil = this.Factory.CreateRibbonButton();
            this.btnTransPreTrans = this.Factory.CreateRibbonButton();
            this.btnCheckTransBtn = this.Factory.CreateRibbonButton();
            this.btnSingleWnd = this.Factory.CreateRibbonButton();
            this.btnCombWnd = this.Factory.CreateRibbonButton();
            this.btnHelpIdea = this.Factory.CreateRibbonButton();
            this.btnHelpUpdate = this.Factory.CreateRibbonButton();
            this.btnHelpAbout = this.Factory.CreateRibbonButton();
            this.TransAddIn.SuspendLayout();
            this.GroupUser.SuspendLayout();
            this.Trans.SuspendLayout();
            this.Tools.SuspendLayout();
            this.Assist.SuspendLayout();
            this.Help.SuspendLayout();
            // 
            // TransAddIn
            // 
            this.TransAddIn.Groups.Add(this.GroupUser);
            this.TransAddIn.Groups.Add(this.Trans);
            this.TransAddIn.Groups.Add(this.Tools);
            this.TransAddIn.Groups.Add(this.Assist);
            this.TransAddIn.Groups.Add(this.Help);
            this.TransAddIn.Label = "考拉翻译";
            this.TransAddIn.Name = "TransAddIn";
            // 
            // GroupUser
            // 
            this.GroupUser.Items.Add(this.btnUserStart);
            this.GroupUser.Items.Add(this.btnUserLogin);
            this.GroupUser.Items.Add(this.btnUserName);
            this.GroupUser.Label = "用户\r";
            this.GroupUser.Name = "GroupUser";
            // 
            // Trans
            // 
            this.Trans.Items.Add(this.btnUserSetting);
            this.Trans.Items.Add(this.SrcLan);
            this.Trans.Items.Add(this.btnExchangeLan);
            this.Trans.Items.Add(this.TarLan);
            this.Trans.Items.Add(this.separator1);
            this.Trans.Items.Add(this.btnTransEditerBtn);
            this.Trans.Items.Add(this.btnBookmarkCombine);
            this.Trans.Items.Add(this.btnBookmarkSplit);
            this.Trans.Items.Add(this.btnUserTermDB);
            this.Trans.Items.Add(this.btnExportTar);
            this.Trans.Items.Add(this.btnExportBil);
            this.Trans.Label = "翻译\r";
            this.Trans.Name = "Trans";
            // 
            // SrcLan
            // 
            this.SrcLan.Enabled = false;
            this.SrcLan.Label = "原文";
            this.SrcLan.Name = "SrcLan";
            this.SrcLan.ScreenTip = "原文";
            this.SrcLan.SizeString = "aaaaaaaa";
            this.SrcLan.SuperTip = "选取原文语种";
            this.SrcLan.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SrcLan_SelectionChanged);
            // 
            // TarLan
            // 
            this.TarLan.Enabled = false;
            this.TarLan.Label = "译文";
            this.TarLan.Name = "TarLan";
            this.TarLan.ScreenTip = "译文";
            this.TarLan.SizeString = "aaaaaaaa";
            this.TarLan.SuperTip = "选取译文语种";
            this.TarLan.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TarLan_SelectionChanged);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // Tools
            // 
            this.Tools.Items.Add(this.btnTransPreTrans);
            this.Tools.Items.Add(this.btnCheckTransBtn);
            this.Tools.Label = "工具\r";
            this.Tools.Name = "Tools";
            // 
            // Assist
            // 
            this.Assist.Items.Add(this.btnSingleWnd);
            this.Assist.Items.Add(this.btnCombWnd);
            this.Assist.Label = "布局\r";
            this.Assist.Name = "Assist";
            // 
            // Help
            // 
            this.Help.Items.Add(this.btnHelpIdea);
            this.Help.Items.Add(this.btnHelpUpdate);
            this.Help.Items.Add(this.btnHelpAbout);
            this.Help.Label = "帮助\r";
            this.Help.Name = "Help";
            // 
            // btnUserStart
            // 
            this.btnUserStart.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUserStart.Image = ((System.Drawing.Image)(resources.GetObject("UserStart.Image")));
            this.btnUserStart.Label = "启动\r";
            this.btnUserStart.Name = "UserStart";
            this.btnUserStart.ScreenTip = "启动";
            this.btnUserStart.ShowImage = true;
            this.btnUserStart.SuperTip = "启动考拉翻译。\r\r开启辅助翻译工具，帮您提高翻译速度与正确率。";
            this.btnUserStart.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UserStart_Click);
            // 
            // btnUserLogin
            // 
            this.btnUserLogin.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUserLogin.Enabled = false;
            this.btnUserLogin.Image = ((System.Drawing.Image)(resources.GetObject("UserLogin.Image")));
            this.btnUserLogin.Label = "登录\r";
            this.btnUserLogin.Name = "UserLogin";
            this.btnUserLogin.ScreenTip = "登录";
            this.btnUserLogin.ShowImage = true;
            this.btnUserLogin.SuperTip = "登录个人账户。\r\r登录后系提供自动翻译和网络例句资源。";
            this.btnUserLogin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UserLogin_Click);
            // 
            // btnUserName
            // 
            this.btnUserName.Label = "Name";
            this.btnUserName.Name = "UserName";
            this.btnUserName.Visible = false;
            // 
            // btnUserSetting
            // 
            this.btnUserSetting.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUserSetting.Enabled = false;
            this.btnUserSetting.Image = ((System.Drawing.Image)(resources.GetObject("UserSetting.Image")));
            this.btnUserSetting.Label = "设置\r";
            this.btnUserSetting.Name = "UserSetting";
            this.btnUserSetting.ScreenTip = "设置";
            this.btnUserSetting.ShowImage = true;
            this.btnUserSetting.SuperTip = "可设置翻译基本信息，知识库选择库信息和网络设置。";
            this.btnUserSetting.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UserSetting_Click);
            // 
            // btnExchangeLan
            // 
            this.btnExchangeLan.Enabled = false;
            this.btnExchangeLan.Image = ((System.Drawing.Image)(resources.GetObject("ExchangeLan.Image")));
            this.btnExchangeLan.Label = "交换";
            this.btnExchangeLan.Name = "ExchangeLan";
            this.btnExchangeLan.ScreenTip = "交换";
            this.btnExchangeLan.ShowImage = true;
            this.btnExchangeLan.ShowLabel = false;
            this.btnExchangeLan.SuperTip = "原文语种与译文语种交换。";
            this.btnExchangeLan.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ExchangeLan_Click);
            // 
            // btnTransEditerBtn
            // 
            this.btnTransEditerBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnTransEditerBtn.Enabled = false;
            this.btnTransEditerBtn.Image = ((System.Drawing.Image)(resources.GetObject("TransEditerBtn.Image")));
            this.btnTransEditerBtn.Label = "翻译\r";
            this.btnTransEditerBtn.Name = "TransEditerBtn";
            this.btnTransEditerBtn.ScreenTip = "翻译";
            this.btnTransEditerBtn.ShowImage = true;
            this.btnTransEditerBtn.SuperTip = "启动翻译窗口，开始翻译工作。";
            this.btnTransEditerBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TransEditer_Click);
            // 
            // btnBookmarkCombine
            // 
            this.btnBookmarkCombine.Enabled = false;
            this.btnBookmarkCombine.Image = ((System.Drawing.Image)(resources.GetObject("BookmarkCombine.Image")));
            this.btnBookmarkCombine.Label = "单元合并\r";
            this.btnBookmarkCombine.Name = "BookmarkCombine";
            this.btnBookmarkCombine.ScreenTip = "单元合并";
            this.btnBookmarkCombine.ShowImage = true;
            this.btnBookmarkCombine.SuperTip = "对下一个翻译单元进行合并。";
            this.btnBookmarkCombine.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BookmarkCombine_Click);
            // 
            // btnBookmarkSplit
            // 
            this.btnBookmarkSplit.Enabled = false;
            this.btnBookmarkSplit.Image = ((System.Drawing.Image)(resources.GetObject("BookmarkSplit.Image")));
            this.btnBookmarkSplit.Label = "单元拆分\r";
            this.btnBookmarkSplit.Name = "BookmarkSplit";
            this.btnBookmarkSplit.ScreenTip = "单元拆分";
            this.btnBookmarkSplit.ShowImage = true;
            this.btnBookmarkSplit.SuperTip = "对已合并的翻译单元进行拆分。";
            this.btnBookmarkSplit.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BookmarkSplit_Click);
            // 
            // btnUserTermDB
            // 
            this.btnUserTermDB.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUserTermDB.Enabled = false;
            this.btnUserTermDB.Image = ((System.Drawing.Image)(resources.GetObject("UserTermDB.Image")));
            this.btnUserTermDB.Label = "知识库\r";
            this.btnUserTermDB.Name = "UserTermDB";
            this.btnUserTermDB.ScreenTip = "知识库";
            this.btnUserTermDB.ShowImage = true;
            this.btnUserTermDB.SuperTip = "管理用户术语库和翻译记忆库，支持百万级数据导入和导出。";
            this.btnUserTermDB.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UserTermDB_Click);
            // 
            // btnExportTar
            // 
            this.btnExportTar.Enabled = false;
            this.btnExportTar.Image = ((System.Drawing.Image)(resources.GetObject("ExportTar.Image")));
            this.btnExportTar.Label = "导出译文\r";
            this.btnExportTar.Name = "ExportTar";
            this.btnExportTar.ScreenTip = "导出译文";
            this.btnExportTar.ShowImage = true;
            this.btnExportTar.SuperTip = "以原文格式为标准导出最终译文。";
            this.btnExportTar.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ExportTar_Click);
            // 
            // btnExportBil
            // 
            this.btnExportBil.Enabled = false;
            this.btnExportBil.Image = ((System.Drawing.Image)(resources.GetObject("ExportBil.Image")));
            this.btnExportBil.Label = "导出双语\r";
            this.btnExportBil.Name = "ExportBil";
            this.btnExportBil.ScreenTip = "导出双语";
            this.btnExportBil.ShowImage = true;
            this.btnExportBil.SuperTip = "以原文和译文段落上下对照格式导出，支持Word文档和Excel文档。";
            this.btnExportBil.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ExportBil_Click);
            // 
            // btnTransPreTrans
            // 
            this.btnTransPreTrans.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnTransPreTrans.Enabled = false;
            this.btnTransPreTrans.Image = ((System.Drawing.Image)(resources.GetObject("TransPreTrans.Image")));
            this.btnTransPreTrans.Label = "文档分析\r";
            this.btnTransPreTrans.Name = "TransPreTrans";
            this.btnTransPreTrans.ScreenTip = "文档分析";
            this.btnTransPreTrans.ShowImage = true;
            this.btnTransPreTrans.SuperTip = "快速分析文档中待译单元，匹配原文与翻译记忆相似度。";
            this.btnTransPreTrans.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TransPreTrans_Click);
            // 
            // btnCheckTransBtn
            // 
            this.btnCheckTransBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCheckTransBtn.Enabled = false;
            this.btnCheckTransBtn.Image = ((System.Drawing.Image)(resources.GetObject("CheckTransBtn.Image")));
            this.btnCheckTransBtn.Label = "译文检查\r";
            this.btnCheckTransBtn.Name = "CheckTransBtn";
            this.btnCheckTransBtn.ScreenTip = "译文检查";
            this.btnCheckTransBtn.ShowImage = true;
            this.btnCheckTransBtn.SuperTip = "检查译文中可能存在的错误。";
            this.btnCheckTransBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CheckTransBtn_Click);
            // 
            // btnSingleWnd
            // 
            this.btnSingleWnd.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSingleWnd.Enabled = false;
            this.btnSingleWnd.Image = ((System.Drawing.Image)(resources.GetObject("SingleWnd.Image")));
            this.btnSingleWnd.Label = "独立窗口\r";
            this.btnSingleWnd.Name = "SingleWnd";
            this.btnSingleWnd.ScreenTip = "独立窗口";
            this.btnSingleWnd.ShowImage = true;
            this.btnSingleWnd.SuperTip = "将翻译窗口与翻译参考分离。";
            this.btnSingleWnd.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SingleWnd_Click);
            // 
            // btnCombWnd
            // 
            this.btnCombWnd.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCombWnd.Enabled = false;
            this.btnCombWnd.Image = ((System.Drawing.Image)(resources.GetObject("CombWnd.Image")));
            this.btnCombWnd.Label = "组合窗口\r";
            this.btnCombWnd.Name = "CombWnd";
            this.btnCombWnd.ScreenTip = "组合窗口";
            this.btnCombWnd.ShowImage = true;
            this.btnCombWnd.SuperTip = "将翻译窗口与翻译参考合并。";
            this.btnCombWnd.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CombWnd_Click);
            // 
            // btnHelpIdea
            // 
            this.btnHelpIdea.Image = ((System.Drawing.Image)(resources.GetObject("HelpIdea.Image")));
            this.btnHelpIdea.Label = "提供建议";
            this.btnHelpIdea.Name = "HelpIdea";
            this.btnHelpIdea.ScreenTip = "提供建议";
            this.btnHelpIdea.ShowImage = true;
            this.btnHelpIdea.SuperTip = "留下您对考拉的宝贵建议，让考拉更简单易用。";
            this.btnHelpIdea.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HelpIdea_Click);
            // 
            // btnHelpUpdate
            // 
            this.btnHelpUpdate.Enabled = false;
            this.btnHelpUpdate.Image = ((System.Drawing.Image)(resources.GetObject("HelpUpdate.Image")));
            this.btnHelpUpdate.Label = "检查更新";
            this.btnHelpUpdate.Name = "HelpUpdate";
            this.btnHelpUpdate.ScreenTip = "检查更新";
            this.btnHelpUpdate.ShowImage = true;
            this.btnHelpUpdate.SuperTip = "更新考拉到最新版本，获得最新的用户体验。";
            this.btnHelpUpdate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HelpUpdate_Click);
            // 
            // btnHelpAbout
            // 
            this.btnHelpAbout.Image = ((System.Drawing.Image)(resources.GetObject("HelpAbout.Image")));
            this.btnHelpAbout.Label = "联系我们";
            this.btnHelpAbout.Name = "HelpAbout";
            this.btnHelpAbout.ScreenTip = "联系我们";
            this.btnHelpAbout.ShowImage = true;
            this.btnHelpAbout.SuperTip = "快速联系我们，关注考拉最新动态。";
            this.btnHelpAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HelpAbout_Click);
            // 
            // ToolsRibbon
            // 
            this.Name = "ToolsRibbon";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.TransAddIn);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.ToolsRibbon_Load);
            this.TransAddIn.ResumeLayout(false);
            this.TransAddIn.PerformLayout();
            this.GroupUser.ResumeLayout(false);
            this.GroupUser.PerformLayout();
            this.Trans.ResumeLayout(false);
            this.Trans.PerformLayout();
            this.Tools.ResumeLayout(false);
            this.Tools.PerformLayout();
            this.Assist.ResumeLayout(false);
            this.Assist.PerformLayout();
            this.Help.ResumeLayout(false);
            this.Help.PerformLayout();

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab TransAddIn;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup GroupUser;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup Trans;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown SrcLan;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown TarLan;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup Tools;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup Assist;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup Help;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnUserStart;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUserLogin;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUserName;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUserSetting;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnExchangeLan;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnTransEditerBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnBookmarkCombine;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnBookmarkSplit;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUserTermDB;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnExportTar;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnExportBil;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnTransPreTrans;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCheckTransBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSingleWnd;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCombWnd;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnHelpIdea;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnHelpUpdate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnHelpAbout;

        // Runtime定时器
        static readonly System.Threading.TimerCallback CallTimerObj = new System.Threading.TimerCallback(ReconnectServer);
        static System.Threading.Timer TimerObj = null;
        static ToolsRibbon ThisObj = null;
    }
}
