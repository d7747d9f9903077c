/*
 * Receives the sync service's callback notifications and forwards them to the tools ribbon and its
 * settings window, reached through Globals.Ribbons.ToolsRibbon. The ToolsRibbon given to the
 * constructor is never called; it only serves as a guard that lets the handlers run. Exceptions
 * from the forwarded calls are logged instead of being thrown back to the service, except in
 * CallBack_RefreshDelLib.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using FenbeVia.ServiceReference;
using System.Windows;

namespace FenbeVia
{
    public partial class KoalaCallBack : ISyncServiceCallback
    {
        /// <summary>
        /// Only checked for null in the handlers; every call is made on the global ribbon instead.
        /// </summary>
        private ToolsRibbon ToolsRibbonObj;

        public KoalaCallBack(ToolsRibbon instance)
        {
            ToolsRibbonObj = instance;
        }

        public void CallBack_RefreshLib(String libBson)
        {
            // An empty or null library payload is ignored, so RefreshLib never receives one.
            if (ToolsRibbonObj == null || (String.IsNullOrEmpty(libBson)))
            {
                return;
            }
            try
            {
                Globals.Ribbons.ToolsRibbon.SettingWinObj.RefreshLib(libBson);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ToolsRibbon), ex);
            }
        }
        public void CallBack_Login(String account, String username)
        {
            if (ToolsRibbonObj == null)
            {
                return;
            }
            try
            {
                // A login for the account already held in CommonUtils.Account is ignored, so
                // SuccessLogin runs only when a different account signs in. A null account throws
                // here and lands in the catch below.
                if (!account.Equals(CommonUtils.Account))
                {
                    Globals.Ribbons.ToolsRibbon.SuccessLogin(account, username);
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ToolsRibbon), ex);
            }

        }

        public void CallBack_Logout()
        {
            if (ToolsRibbonObj == null)
            {
                return;
            }

            try
            {
                // An empty Account means nobody is logged in locally, so there is nothing to log
                // out.
                if (!CommonUtils.Account.Equals(""))
                {
                    Globals.Ribbons.ToolsRibbon.UserLogout();
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ToolsRibbon), ex);
            }
        }

        public void CallBack_RefreshCleanNum()
        {
            
        }

        public void CallBack_RefreshDelLib(int libId, bool isSelected)
        {
            // This handler checks the ribbon and settings window for null rather than
            // ToolsRibbonObj, and it has no try/catch, so an exception from RefreshDelLib reaches
            // the caller.
            if (Globals.Ribbons.ToolsRibbon != null && Globals.Ribbons.ToolsRibbon.SettingWinObj != null)
                Globals.Ribbons.ToolsRibbon.SettingWinObj.RefreshDelLib(libId, isSelected);
        }

        public void CallBack_RefreshLibDataNum(int libId, int type)
        {
            
        }
    }
}
