/*
 * Receives server push calls on the sync service's callback contract and forwards each one to the
 * MainWindow given at construction. Most handlers do nothing when no window is held, and they
 * write any exception to the console instead of letting it escape the callback. Login and logout
 * notices are checked against the static MainWindow.Account before the window's signed-in state
 * changes, and both then refresh the clean count.
 */
using System;

namespace KnowledgeBase
{
    public class KoalaCallBack : KnowledgeBase.ServiceReference.ISyncServiceCallback
    {
        private MainWindow MainWindowObj;
        public KoalaCallBack(MainWindow instance)
        {
            this.MainWindowObj = instance;
        }
        public void CallBack_RefreshLib(string libBson)
        {
            try
            {
                // RefreshLib is called only with a non-empty payload.
                if (this.MainWindowObj == null || String.IsNullOrEmpty(libBson))
                {
                    return;
                }
                else
                {
                    this.MainWindowObj.RefreshLib(libBson);  
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex); 
            }
        }
        public void CallBack_Login(string account, string username)
        {
            try
            {
                if (this.MainWindowObj == null)
                {
                    return;
                }
                else
                {
                    // SuccessLogin runs only when the pushed account differs from the one already
                    // signed in, so a repeat notice for the same account just refreshes the count.
                    if (!MainWindow.Account.Equals(account))
                    {
                        
                        this.MainWindowObj.SuccessLogin(account, username);
                    }
                    this.MainWindowObj.RefreshCleanNum();
                } 
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex); 
            }
        }
        public void CallBack_Logout()
        {
            try
            {
                if (this.MainWindowObj == null)
                {
                    return;
                }
                else
                {
                    // The logout view is applied only if an account is currently set.
                    if (!String.IsNullOrEmpty(MainWindow.Account))
                    {
                        this.MainWindowObj.SuccessLogout();
                    }
                    this.MainWindowObj.RefreshCleanNum();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex); 
            }
        }

        public void CallBack_RefreshCleanNum()//更新清库成功后  回收站中数据（无论是本地的或者注销前登录用户的清空）
        {
            try
            {
                if (this.MainWindowObj == null)
                {
                    return;
                }
                else
                {
                    this.MainWindowObj.RefreshCleanNum();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        public void CallBack_RefreshDelLib(int libId, bool isSelected)//暂时没用此方法
        {

        }

        public void CallBack_RefreshLibDataNum(int libId,int type)
        {
            // There is no null check or try block here, so an exception propagates to the caller.
            MainWindowObj.RefreshLibDataNum(libId, type);
        }
    }
}
