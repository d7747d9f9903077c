using System;
using System.ServiceModel;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using FenbeVia.ServiceReference;

namespace FenbeVia
{
    /// <summary>
    /// The add-in that Word loads: its service clients, the translation pane (TransKernelForm) and
    /// the reference pane (TransReferForm) in their task panes, and the document engine. Everything
    /// else starts from the ribbon.
    /// </summary>
    public partial class ThisAddIn
    {
        public KoalaServiceClient client;
        public SyncServiceClient clientSync;
        public bool IsInitError = false;
        public TransEditer TransEditerObj;
        public TransKernelForm TransKernelFormObj;
        public TransReferForm TransReferFormObj;
        public CustomTaskPane TransTaskPaneObj;
        public CustomTaskPane ReferTaskPaneObj;

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Globals.Ribbons.ToolsRibbon.CloseTimer();
            try
            {
                if (clientSync != null) clientSync.CloseCallBack(CommonUtils.AppID);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ThisAddIn), ex);
            }
        }

        protected override IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[] { new ToolsRibbon() };
        }

        /// <summary>
        /// Connects to the service (app.config's endpoints) anew, registers the ribbon's callbacks
        /// as this add-in, and reads the paths and settings that the add-in keeps in CommonUtils.
        /// The ribbon calls it again every receive timeout to reconnect. IsInitError tells whether
        /// the service could not be reached; the clients are then left as they were.
        /// </summary>
        public void InitKoalaService(ToolsRibbon ribbon)
        {
            try
            {
                KoalaServiceClient newClient = new KoalaServiceClient();
                SyncServiceClient newClientSync = new SyncServiceClient(new InstanceContext(new KoalaCallBack(ribbon)));
                newClientSync.Initialize(CommonUtils.AppID);
                CommonUtils.AppDirectory = newClient.GetAppDirectory();
                CommonUtils.ServerAddress = newClient.Endpoint.Address.ToString();
                client = newClient;
                clientSync = newClientSync;
                CommonUtils.KoalaVer = client.GetConfigValue("Ver", "");
                CommonUtils.KoalaURL = client.GetConfigValue("URL", CommonUtils.KoalaURL);
                CommonUtils.WebTrans = client.GetConfigValue("Reference/WebTrans", "TRUE");
                CommonUtils.EdiInsertWT = client.GetConfigValue("WebTrans/EdiInsertWT", "TRUE");
                CommonUtils.isCheck = client.GetConfigValue("WebTrans/IsCheck", "youdao");
                CommonUtils.tarReferMode = client.GetConfigValue("Trans/SingleOrCombine", "TRUE").ToUpper() == "FALSE"
                    ? WindowLayout.SingleMode : WindowLayout.CombineMode;
                KoalaHotKeys.Init();
                IsInitError = false;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ThisAddIn), ex);
                IsInitError = true;
            }
        }

        /// <summary>Creates the two panes once: the translation pane and the reference pane.</summary>
        public void InitThisAddIn()
        {
            if (TransKernelFormObj != null)
            {
                return;
            }
            TransKernelFormObj = new TransKernelForm();
            TransKernelFormObj.FuncSetCTPWidth += new SetCustomTaskPaneWidth(SetTransTaskPaneWidth);
            TransTaskPaneObj = CustomTaskPanes.Add(TransKernelFormObj, "考拉翻译");
            TransTaskPaneObj.VisibleChanged += new EventHandler(TransTaskPane_VisibleChanged);
            TransReferFormObj = new TransReferForm();
            ReferTaskPaneObj = CustomTaskPanes.Add(TransReferFormObj, "翻译参考");
        }

        // The narrowest width that TransKernelForm accepts.
        private void SetTransTaskPaneWidth()
        {
            TransTaskPaneObj.Width = 341;
        }

        // Closing the translation pane by its own button releases the ribbon's toggle.
        private void TransTaskPane_VisibleChanged(object sender, EventArgs e)
        {
            if (!TransTaskPaneObj.Visible)
            {
                Globals.Ribbons.ToolsRibbon.TransEditer_CancelCheck();
            }
        }

        /// <summary>
        /// Starting Koala turns the ribbon's controls on; stopping it turns them off and hides the
        /// panes. The document engine follows the translation pane, as the ribbon's toggle has it.
        /// </summary>
        public void SetEnableThisAddIn(bool isEnable)
        {
            if (isEnable)
            {
                Globals.Ribbons.ToolsRibbon.UserStart_Down();
            }
            else
            {
                Globals.Ribbons.ToolsRibbon.UserStart_Up();
                if (TransTaskPaneObj != null) TransTaskPaneObj.Visible = false;
                if (ReferTaskPaneObj != null) ReferTaskPaneObj.Visible = false;
            }
            if (TransEditerObj != null && (!isEnable || TransTaskPaneObj.Visible))
            {
                TransEditerObj.SetEnable(isEnable);
            }
        }

        /// <summary>
        /// In the single layout the reference pane stands alone, and the text chosen in it ("使用")
        /// goes into the translation pane as the target; in the combined layout the pane inside
        /// the translation pane does that, and this one is let go.
        /// </summary>
        public void TransReferEvent(bool isSubscribe)
        {
            TransReferFormObj.insertTarFromHTML -= new TransReferForm.InsertTarFromHTML(InsertTarFromHTML);
            if (isSubscribe)
            {
                TransReferFormObj.insertTarFromHTML += new TransReferForm.InsertTarFromHTML(InsertTarFromHTML);
            }
        }

        private void InsertTarFromHTML(string tar, int nlang)
        {
            TransKernelFormObj.TransPanelObj.SetTarText(tar);
        }

        private void InternalStartup()
        {
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
    }
}
