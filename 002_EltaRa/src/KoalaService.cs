using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using System.Web;
using MongoDB.Bson;
using System.Collections;

namespace EltaRa
{
    /// <summary>
    /// InstanceContextMode.Single makes one object serve every client, so the instance field
    /// SyncTimerObj is shared by all callers. ConcurrencyMode.Reentrant lets an operation call back
    /// into a client channel while it is running.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class KoalaService : IKoalaService, ISyncService
    {
        #region 属性声明
        /// <summary>
        /// The delegate is built once per instance and reused every time SyncStartTimer creates a
        /// new Timer.
        /// </summary>
        private readonly TimerCallback CallRunSync = RunSyncTimer;           //同步相关回调函数
        /// <summary>
        /// Stays null until SyncStartTimer runs. Logout, and CloseCallBack once both callbacks are
        /// gone, dispose it and set it back to null. Dispose only disposes it.
        /// </summary>
        private Timer SyncTimerObj;                                          //同步定时器
        /// <summary>
        /// Static, because the static timer and thread methods RunSyncTimer and SyncThread use it
        /// as well as the instance operations.
        /// </summary>
        public static SQLiteManage KoalaDBObj = new SQLiteManage();          //KoalaDB数据操作对象，SQLiteManage类只有实例化一次
        public static WebCommunication WebComObj = new WebCommunication();   //网络通信对象，WebCommunication类只有实例化一次
                                                                             //为了兼容原来的调用，对某些静态函数进行调用（由于静态函数调用比较简单，而非静态函数调用方法较为复杂）
        public static IKoalaCallBack CallBackOfficeObj = null;               //对KoalaOffice的回调
        /// <summary>
        /// Initialize sets this for AppID K002, and CloseCallBack clears it. SyncThread also sets
        /// it to null when a sync or notification throws. While it is null, every KBase
        /// notification in this class is skipped.
        /// </summary>
        public static IKoalaCallBack CallBackKBaseObj = null;                //对KBase的回调

        /// <summary>
        /// AnalyseTerm clears this and then replaces it with its last non-empty result. SortTrans
        /// receives it by ref, so that call may replace the cached array.
        /// </summary>
        public static BsonArray TermList = new BsonArray();                  //Term站词LIST
        #endregion

        #region 构造/析构函数
        /// <summary>
        /// Nothing is set up here; all shared state is static or is created later by Login and the
        /// sync methods.
        /// </summary>
        public KoalaService()
        {

        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原字符串</param>
        /// <returns>转义后的字符串</returns>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, e.g.
            // O'Neil becomes O''Neil. A null value comes back as null, and string.Format then
            // renders it as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        #region IService接口实现
        /// <summary>
        /// 启动代理服务器
        /// </summary>
        /// <param name="proxyIP">代理地址</param>
        /// <param name="proxyPort">代理端口</param>
        public void StartProxy(string proxyIP, string proxyPort)
        {
            try
            {
                // A missing IP or port returns at once and leaves any existing proxy setting in
                // WebComObj unchanged.
                if (string.IsNullOrEmpty(proxyIP) || string.IsNullOrEmpty(proxyPort))
                {
                    return;
                }
                WebComObj.SetProxy(proxyIP, proxyPort);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
            }
        }

        /// <summary>
        /// 关闭代理服务
        /// </summary>
        public void CloseProxy()
        {
            // Only clears the shared flag; WebComObj is not called, so whatever reads IsProxyed
            // decides what happens next.
            CommonUtils.IsProxyed = false;
        }

        /// <summary>
        /// 设置Sqlite数据库存放目录
        /// </summary>
        /// <returns></returns>
        public string GetDBaseDirectory()
        {
            // Only reads the stored directory; nothing is set here.
            return CommonUtils.DBaseDirectory;
        }

        /// <summary>
        /// 获取应用程序路径
        /// </summary>
        /// <returns></returns>
        public string GetAppDirectory()
        {
            try
            {
                // The directory is filled in lazily. KoalaDBObj.GetAppDirectory's return value is
                // not used; the value returned below is always read from CommonUtils.AppDirectory.
                if (string.IsNullOrEmpty(CommonUtils.AppDirectory))
                {
                    KoalaDBObj.GetAppDirectory();
                }
                return CommonUtils.AppDirectory;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                // An empty string means the lookup threw.
                return "";
            }
        }

        /// <summary>
        /// 设置过滤参数
        /// </summary>
        /// <param name="filterMatch">单词匹配百分比</param>
        /// <param name="filterCount">显示的句子数</param>
        public void SetSearchFilter(int filterMatch, int filterCount)
        {
            // SearchVRData reads these two values when its isFilter argument is true and passes
            // them to TransFilter. They also supply the Degree value given to merged rows.
            CommonUtils.FilterMatch = filterMatch;
            CommonUtils.FilterCount = filterCount;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sql">查询的SQL语句</param>
        /// <returns>相关查询结果</returns>
        public string Search(string sql)
        {
            try
            {
                // Empty SQL gives the empty JSON array text without touching the database. A null
                // result and an exception give the same text, so callers cannot tell them apart.
                if (string.IsNullOrEmpty(sql))
                {
                    return "[]";
                }
                BsonArray arrTmp = KoalaDBObj.Search(sql);
                if (arrTmp == null)
                {
                    return "[]";
                }
                // The BsonArray's JSON text is returned. SearchEx splices these strings together
                // and reparses them.
                return arrTmp.ToString();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return "[]";
            }
        }

        /// <summary>
        /// 按条件查询
        /// </summary>
        /// <param name="src">要查询的源文</param>
        /// <param name="type">查询类型1：本地双语库2：互联网0:全部</param>
        /// <param name="isFilter">是否开启句子过滤功能</param>
        /// <param name="appid">应用程序编码</param>
        /// <returns>查询结果</returns>
        public string SearchEx(string src, int type, bool isFilter, string appid)
        {
            try
            {
                // Empty source text returns "[]" before any query is built.
                if (string.IsNullOrEmpty(src))
                {
                    return "[]";
                }

                //1.查询KoalaDB中当前库
                string sqlCur = string.Empty;

                // Looks up term translations whose source or target contains src. Rows are
                // excluded when their Info library has Status 1 or the TransTerm row has Status 1.
                // Only libraries whose Author is 'system', the current account, empty or NULL are
                // kept. Single quotes in src are doubled, and '/' is declared as the LIKE escape
                // character. Results are ordered by Src.
                sqlCur = string.Format(@"SELECT Src,Tar,dataObj.SrcLanNo,dataObj.TarLanNo,Name,transObj.ID TransID,infoObj.Type,
                                            infoObj.ID AS InfoID FROM Data dataObj INNER JOIN {0} transObj INNER JOIN Info infoObj
                                             ON dataObj.ID = transObj.DataID
                                             AND infoObj.ID = transObj.InfoID
                                             WHERE transObj.InfoID IN (SELECT ID FROM Info WHERE Status <> {1}) AND transObj.Status <>1 AND
                                             (infoObj.Author IN ('system', '{2}', '') OR infoObj.Author ISNULL)
                                             AND (Src LIKE '%{3}%' ESCAPE '/' OR Tar LIKE '%{3}%' ESCAPE '/') ORDER BY Src;",
                                             "TransTerm", 1, EscapeSql(CommonUtils.Account), src.Replace("'", "''"));
                // From here on the result is built as JSON text, not as a BsonArray.
                string strResult = string.Empty;
                //根据查询类型操作
                if (type == 0)
                {
                    // Joins the two array texts into one bracketed string by dropping the trailing
                    // ']' from the first and the leading '[' from the second. For example, "[]"
                    // and "[{...}]" become "[" and "{...}]", giving "[{...}]".
                    strResult = SearchVRData(src, isFilter, appid).TrimEnd(']') + Search(sqlCur).TrimStart('[');
                }
                else if (type == 1)
                {
                    // Type 1 searches only the local term library, through the public Search
                    // wrapper, so a failed query comes back as "[]".
                    strResult = Search(sqlCur);
                }
                else
                {
                    // Any type other than 0 or 1 returns the sentence search text as it is and
                    // skips the parse and TransFilter steps below.
                    return SearchVRData(src, isFilter, appid);
                }
                // BsonDocument.Parse needs a document, not a bare array, so the array text is
                // wrapped under an empty-string key. The doubled braces in the format string
                // produce literal braces, e.g. { "" :[...]}.
                strResult = string.Format("{{ \"\" :{0}}}", strResult);
                BsonValue resultType;
                // The key always exists in the text built above, so the bool result is ignored. A
                // malformed array text throws in Parse and ends in the catch block.
                BsonDocument.Parse(strResult).TryGetValue("", out resultType);
                BsonArray mergeResults = (BsonArray)resultType;
                // Passes -1 for both numeric arguments, while SearchVRData passes FilterMatch and
                // FilterCount. The returned array is what gets serialised.
                mergeResults = WebComObj.TransFilter(ref mergeResults, src, -1, -1);
                return mergeResults.ToString();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return "[]";
            }
        }

        /// <summary>
        /// 查询结果集的数目
        /// </summary>
        /// <param name="sql">查询的SQL语句</param>
        /// <returns>相关查询结果记录数目</returns>
        public int GetCount(string sql)
        {
            try
            {
                // -1 is the only failure value: it covers an empty statement and any exception.
                if (string.IsNullOrEmpty(sql))
                {
                    return -1;
                }
                // The second argument is null, so no extra value goes with the statement.
                return KoalaDBObj.GetCount(sql, null);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">需要执行的SQL语句</param>
        /// <returns>不为-1则表示SQL语句执行成功，其它表示失败</returns>
        public int Execute(string sql)
        {
            try
            {
                if (string.IsNullOrEmpty(sql))
                {
                    return -1;
                }
                // The database result comes back unchanged. -1 also stands for empty input and for
                // an exception.
                return KoalaDBObj.Execute(sql);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 添加域名
        /// </summary>
        /// <param name="name">域名名称</param>
        /// <param name="note">域名描述</param>
        /// <returns>=-1表示添加成功,其它表示失败</returns>
        public int AddField(string name, string note)
        {
            try
            {
                // Like the other library and field wrappers below, this returns -1 for missing
                // required text and for an exception, and otherwise passes through the value from
                // KoalaDBObj.
                if (string.IsNullOrEmpty(name))
                {
                    return -1;
                }
                return KoalaDBObj.AddField(name, note);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 修改域名
        /// </summary>
        /// <param name="id">需要修改域名的域ID</param>
        /// <param name="name">域名名称</param>
        /// <param name="note">域名描述</param>
        /// <returns>>=-1表示修改成功,其它表示失败</returns>
        public int ModifyField(string id, string name, string note)
        {
            try
            {
                // Both the field ID and the new name are required. note may be empty or null and
                // is passed through.
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
                {
                    return -1;
                }
                return KoalaDBObj.ModifyField(id, name, note);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 删除域名(该域名下的所有词典都将被删除)
        /// </summary>
        /// <param name="id">需要删除域名的域ID</param>
        /// <returns>=-1表示删除成功,其它表示失败</returns>
        public int DeleteField(string id)
        {
            try
            {
                // The deletion, and any libraries it removes with the field, are left entirely to
                // KoalaDBObj.DeleteField.
                if (string.IsNullOrEmpty(id))
                {
                    return -1;
                }
                return KoalaDBObj.DeleteField(id);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 添加词典
        /// </summary>
        /// <param name="name">词典名称</param>
        /// <param name="note">词典描述</param>
        /// <param name="type">词典类型(双语库=1,句词库=0)</param>
        /// <param name="fieldID">词典所属域ID</param>
        /// <param name="srcLanNo">源语言ID</param>
        /// <param name="tarLanNo">目标语言ID</param>
        /// <returns>=-1表示添加成功,其它表示失败</returns>
        public int AddLib(string name, string note, int type, int fieldID, int srcLanNo, int tarLanNo)
        {
            try
            {
                // Only the name is checked. The numeric type, field and language IDs go to
                // KoalaDBObj unvalidated.
                if (string.IsNullOrEmpty(name))
                {
                    return -1;
                }
                return KoalaDBObj.AddLib(name, note, type, fieldID, srcLanNo, tarLanNo);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 修改词典
        /// </summary>
        /// <param name="id">词典ID</param>
        /// <param name="type">词典类型(双语库=1,句词库=0)</param>
        /// <param name="status">词典状态</param>
        /// <param name="name">词典名称</param>
        /// <param name="note">词典描述</param>
        /// <param name="srcLanNo">源语言</param>
        /// <param name="tarLanNo">目标语言</param>
        /// <param name="fieldID">所属域ID</param>
        /// <returns>>=-1表示修改成功,其它表示失败</returns>
        public int ModifyLib(string id, int type, int status, string name, string note, int srcLanNo, int tarLanNo, int fieldID)
        {
            try
            {
                // id and name are required; status, languages and field ID are passed through as
                // given.
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
                {
                    return -1;
                }
                return KoalaDBObj.ModifyLib(id, type, status, name, note, srcLanNo, tarLanNo, fieldID);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 删除词典
        /// </summary>
        /// <param name="type">删除词典的ID,多个用逗号隔开</param>
        /// <returns>=-1表示删除成功,其它表示失败</returns>
        public int DeleteLib(string ids)
        {
            try
            {
                // ids is passed as a single string, so a comma-separated list such as "3,7"
                // reaches KoalaDBObj.DeleteLib unchanged.
                if (string.IsNullOrEmpty(ids))
                {
                    return -1;
                }
                return KoalaDBObj.DeleteLib(ids);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 添加翻译
        /// </summary>
        /// <param name="data">{Src":"源文","Tar":"译文","LibID":"词典ID","Type":"翻译类型"}</param>
        /// <returns><表示添加失败，其他表示成功</returns>
        public string AddTrans(string data)
        {
            try
            {
                // The JSON payload is not parsed here. An empty string is returned both for empty
                // input and for an exception.
                if (string.IsNullOrEmpty(data))
                {
                    return "";
                }
                // The null second argument matches the GetCount call pattern; no extra value is
                // supplied.
                return KoalaDBObj.AddTrans(data, null);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return "";
            }
        }

        /// <summary>
        /// 修改翻译
        /// </summary>
        /// <param name="id">需要修改的翻译ID</param>
        /// <param name="src">修改后的源文</param>
        /// <param name="tar">修改后的译文</param>
        /// <param name="libID">词典ID</param>
        /// <param name="libType">词典</param>
        /// <returns>翻译句ID表示成功,=-1表示失败</returns>
        public int ModifyTrans(string id, string src, string tar, string libID, int libType)
        {
            try
            {
                // id, src and tar must all be non-empty. libID and libType are passed through even
                // when empty.
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(src) || string.IsNullOrEmpty(tar))
                {
                    return -1;
                }
                return KoalaDBObj.ModifyTrans(id, src, tar, libID, libType);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return -1;
            }
        }

        /// <summary>
        /// 删除翻译
        /// </summary>
        /// <param name="ids">需要删除的翻译句ID（可以是多个翻译ID，用“,”隔开）</param>
        /// <param name="libID">词典ID</param>
        /// <param name="libType">词典类型=0则为句词库,其它为双语库</param>
        /// <returns>true表示成功,false表示失败</returns>
        public bool DeleteTrans(string ids, string libID, int libType)
        {
            try
            {
                // Both the translation IDs and the library ID are required. false covers invalid
                // input as well as a logged exception.
                if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(libID))
                {
                    return false;
                }
                return KoalaDBObj.DeleteTrans(ids, libID, libType);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return false;
            }
        }

        /// <summary>
        /// 分析
        /// </summary>
        /// <param name="text">需要分析源文</param>
        /// <returns>拆分结果</returns>
        public string AnalyseTerm(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return "[]";
                }
                // Clearing first means a call that finds nothing leaves TermList empty.
                // DeleteWebTarWord and SortTrans then see no cached terms.
                TermList.Clear();
                List<int> codeList = new List<int>();
                // Only a positive return value continues. The codes collected in codeList are then
                // matched against Data.SrcHashCode; the arguments 1 and 15 are passed through as
                // they stand.
                if (CommonUtils.MaxMatchingCode(text, ref codeList, 1, 15) > 0)
                {
                    // Turns the code list into an SQL IN list, e.g. [12, -7] becomes "12,-7".
                    string srcCode = string.Join(",", codeList);
                    string sqlCode = string.Format("SELECT ID, Src, Tar FROM Data WHERE SrcHashCode IN ({0})", srcCode);
                    BsonArray arrayData = KoalaDBObj.Search(sqlCode);
                    // If no Data row has a matching hash, "[]" is returned and TermList stays
                    // cleared.
                    if (null == arrayData || arrayData.Count == 0)
                    {
                        return "[]";
                    }
                    string dataIDs = "";
                    foreach (BsonDocument temp in arrayData)
                    {
                        // Builds a comma-separated list of Data IDs, e.g. "4,9,15". AsString
                        // throws if an ID is not stored as a BSON string, and the catch block then
                        // turns that into "[]".
                        dataIDs = string.IsNullOrEmpty(dataIDs) ? temp["ID"].AsString : dataIDs + "," + temp["ID"].AsString;
                    }
                    // Fetches term translations for those Data rows, limited to the term libraries
                    // in CommonUtils.SelTermLibIDS. Libraries or translations with Status 1 are
                    // left out, and the newest rows come first.
                    sqlCode = string.Format(@"SELECT Src, Tar,infoObj.ID AS InfoID,infoObj.Name,infoObj.Type AS InfoType,transObj.ID AS TransID, transObj.Time, transObj.Author
                                        FROM Data dataObj INNER JOIN TransTerm transObj INNER JOIN Info infoObj ON transObj.DataID = dataObj.ID AND
                                       transObj.infoID=infoObj.ID
                                        WHERE infoObj.ID IN ({0}) AND transObj.DataID IN ({1}) AND  transObj.InfoID IN (SELECT ID FROM Info WHERE Status <>1) AND transObj.Status <>1
                                        ORDER BY transObj.Time DESC", CommonUtils.SelTermLibIDS, dataIDs);
                    BsonArray arrTerm = KoalaDBObj.Search(sqlCode);
                    if (null != arrTerm && arrTerm.Count != 0)
                    {
                        // The result is cached only when it is non-empty, for the later
                        // DeleteWebTarWord and SortTrans calls.
                        TermList = arrTerm;
                        return arrTerm.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
            }

            // Reached when no codes were produced, when the second query found nothing, or after a
            // logged exception.
            return "[]";
        }

        /// <summary>
        /// 合并词典
        /// </summary>
        /// <param name="givenId">目标词典ID</param>
        /// <param name="givenName">目标词典名字</param>
        /// <param name="givenAccout">目标词典拥有者</param>
        /// <param name="givenSrc">合并词典的源语种</param>
        /// <param name="givenTar">合并词典的目标语种</param>
        public void MergeLib(string givenId, string givenName, string givenAccout, string givenSrc, string givenTar)
        {
            // No argument checks and no try/catch, so an exception from MergeLib reaches the WCF
            // caller.
            KoalaDBObj.MergeLib(givenId, givenName, givenAccout, givenSrc, givenTar);
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="account">用户账号</param>
        /// <param name="password">用户密码</param>
        /// <param name="appid">应用程序ID</param>
        /// <param name="info">返回错误信息</param>
        /// <returns>true表示登录成功,false登录失败</returns>
        public bool Login(string account, string password, string appid, ref string info)
        {
            try
            {
                // account and appid are required; an empty password is still passed to the web
                // login.
                if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(appid))
                {
                    return false;
                }
                // The web result becomes the shared login flag that other operations read.
                CommonUtils.IsLogined = WebComObj.Login(account, password, appid, ref info);
                if (CommonUtils.IsLogined)
                {
                    // 15 minutes becomes a 900000 ms period, and the Timer's first callback also
                    // comes after 900000 ms, not at once.
                    SyncSetTime(15); //登录后立即启动同步器
                    // Runs only after a successful login, once the account details are known from
                    // the server.
                    KoalaDBObj.InitAccount();  //联网获得用户信息后，修改本地数据库用户名信息
                }
                return CommonUtils.IsLogined;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return false;
            }
        }

        /// <summary>
        /// 退出服务器
        /// </summary>
        public void Logout()
        {
            // With Account empty, RunSyncTimer returns at once, even for a tick already scheduled.
            CommonUtils.Account = "";
            CommonUtils.UserName = "";
            CommonUtils.IsLogined = false;
            // The timer is disposed and set to null so a later SyncStartTimer starts a new one.
            if (SyncTimerObj != null)
            {
                SyncTimerObj.Dispose();  //停止同步器
                SyncTimerObj = null;
            }
        }

        /// <summary>
        /// 查询用户是否已经登录
        /// </summary>
        /// <returns>true表示已登录，false表示未登录</returns>
        public bool IsLogined(string account, string appid)
        {
            // Asks the web layer; CommonUtils.IsLogined is not read.
            return WebComObj.IsLogined(account, appid);
        }
        /// <summary>
        /// 获得用户名和帐户
        /// </summary>
        /// <returns>用户名和帐户,“|”间隔</returns>
        public string GetUserInfo()
        {
            // Gives "account|name", e.g. "a01|user01". Both parts are empty after Logout.
            return string.Format("{0}|{1}", CommonUtils.Account, CommonUtils.UserName);
        }

        /// <summary>
        /// 在Web端获得与源文关联度最高的双语句对
        /// </summary>
        /// <param name="src">源文</param>
        /// <param name="lan">语言</param>
        /// <param name="start">起点</param>
        /// <param name="max">返回条数</param>
        /// <returns>双语句对（逗号隔开）</returns>
        public string GetBilingualSen(string src, string lan, int start, int max)
        {
            // No try/catch here, so web errors reach the caller. Empty src or lan gives "".
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(lan))
            {
                return "";
            }
            return WebComObj.GetBilingualSen(src, lan, start, max);
        }

        /// <summary>
        /// 获得Json构造文档
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="value">结果</param>
        /// <returns>Json格式字符串</returns>
        private BsonDocument GetBsonDocument(string type, BsonValue value)
        {
            // Every entry has a "from" label and a "tar" value. A missing value or a BSON null
            // becomes an empty string, so clients always get a string there.
            BsonDocument doc = new BsonDocument();
            doc.Add("from", type);
            if (value == null || value == BsonNull.Value)
            {
                doc.Add("tar", "");
            }
            else
            {
                doc.Add("tar", value);
            }
            return doc;
        }

        /// <summary>
        /// 获得自动翻译余额
        /// </summary>
        /// <returns>自动翻译余额</returns>
        public string GetAutoTransBalance()
        {
            return WebComObj.GetAutoTransBalance();
        }

        /// <summary>
        /// 添加人工翻译
        /// </summary>
        /// <param name="src">源文</param>
        /// <param name="tar">译文</param>
        /// <param name="types">源文的次语种和目标文的次语种</param>
        public void UploadAutoTrans(string src, string tar, string types)
        {
            WebComObj.UploadAutoTrans(src, tar, types);
        }

        /// <summary>
        /// 自动翻译
        /// </summary>
        /// <param name="src">源文</param>
        /// <param name="types">源文的次语种和目标文的次语种</param>
        /// <returns>{"from":"谷歌","tar":"给你的"},{"from":"有道","tar":"你的"},{"from":"百度","tar":"您的"},{"from":"搜狗","tar":"你的"},{"from":"小牛","tar":""}</returns>
        public string GetAutoTrans(string src, string types)
        {
            try
            {
                // Whitespace-only text gives "[]". A null src throws on Trim and is turned into
                // "[]" by the catch block.
                if (string.IsNullOrEmpty(src.Trim()))
                {
                    return "[]";
                }
                // The trimmed text is what the web layer receives.
                string valueResult = WebComObj.GetAutoTrans(src.Trim(), types);
                if (string.IsNullOrEmpty(valueResult))
                {
                    return "[]";
                }
                BsonArray arrayResult = new BsonArray();
                // The web response must be a JSON document; a parse failure ends in the catch
                // block.
                BsonDocument doc = BsonDocument.Parse(valueResult);
                BsonValue value;

                // Each known provider key that is present adds one labelled entry, always in the
                // order of these checks whatever the order in the response. Missing keys add
                // nothing, so the array can have anywhere from zero to five entries.
                if (doc.TryGetValue("google", out value))
                {
                    arrayResult.Add(GetBsonDocument("谷歌", value));
                }
                if (doc.TryGetValue("youdao", out value))
                {
                    arrayResult.Add(GetBsonDocument("有道", value));
                }
                if (doc.TryGetValue("baidu", out value))
                {
                    arrayResult.Add(GetBsonDocument("百度", value));
                }
                if (doc.TryGetValue("xiaoniu", out value))
                {
                    arrayResult.Add(GetBsonDocument("小牛", value));
                }
                if (doc.TryGetValue("sougou", out value))
                {
                    arrayResult.Add(GetBsonDocument("搜狗", value));
                }
                return arrayResult.ToString();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return "[]";
            }
        }

        /// <summary>
        /// 获得语种信息
        /// </summary>
        /// <param name="lan">语种ID</param>
        /// <returns>语种信息</returns>
        public string LanConvertInfo(LangType lan)
        {
            return CommonUtils.LanConvertInfo(lan);
        }

        /// <summary>
        /// 更新Koala
        /// </summary>
        /// <returns>显示信息</returns>
        public string UpdateKoala()
        {
            try
            {
                return WebComObj.UpdateKoala();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                // Any exception becomes this fixed message, not an empty string.
                return "更新失败";
            }
        }

        /// <summary>
        /// 获得本机IP
        /// </summary>
        /// <returns>如果没有联网则返回空值，如果联网则返回本机IP</returns>
        public string GetIP()
        {
            // A plain pass-through with no try/catch.
            return WebComObj.GetIP();
        }

        /// <summary>
        /// 发送反馈意见
        /// </summary>
        /// <param name="content">反馈内容</param>
        /// <param name="appid">应用程序ID</param>
        /// <returns>true表示发送成功,false发送失败</returns>
        public bool SendSuggestions(string content, string appid)
        {
            try
            {
                // Empty content is rejected before any network call. appid is not checked.
                if (string.IsNullOrEmpty(content))
                {
                    return false;
                }
                return WebComObj.SendSuggestions(content, appid);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return false;
            }
        }

        /// <summary>
        /// 句子切分
        /// </summary>
        /// <param name="src">源文</param>
        /// <returns>切分后句子</returns>
        public List<string> GetTransParticiple(string src)
        {
            try
            {
                if (string.IsNullOrEmpty(src))
                {
                    return new List<string>();
                }
                // The raw web response is split into sentences by WebComObj.DataParse.
                string response = WebComObj.GetTransParticiple(src);
                return WebComObj.DataParse(response);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(KoalaService), ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// 获得单词词根
        /// </summary>
        /// <param name="src">单词或者词组</param>
        /// <returns>单词后面加词根</returns>
        public string GetRootWord(string src)
        {
            if (string.IsNullOrEmpty(src))
            {
                return "";
            }
            // The endpoint comes from the "RootWordURL" setting, falling back to the built-in
            // default. src is URL-encoded into the text parameter, e.g. "a b" becomes "a+b".
            string url = string.Format("{0}?text={1}", ConfigManage.GetValue("RootWordURL", "http://203.0.113.25/index.aspx"), HttpUtility.UrlEncode(src));
            // The response body is returned as it is.
            return WebComObj.GetHttpRequest(url,false);
        }

        /// <summary>
        /// 保存web端选择的译文
        /// </summary>
        /// <param name="src">源文</param>
        /// <param name="tar">译文</param>
        /// <returns>0表示保存失败 </returns>
        public int InsertSelectedWord(string src, string tar)
        {
            // 0 is the failure value here, not -1 as in the library wrappers.
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(tar))
            {
                return 0;
            }
            return KoalaDBObj.InsertSelectedWord(src, tar);
        }

        /// <summary>
        /// 删除试图中的选中项同时需要删除选中项的译文（如果该译文是web端译文）
        /// </summary>
        /// <param name="src">源文</param>
        /// <param name="tar">视图中选中项的译文</param>
        /// <returns></returns>
        public int DeleteWebTarWord(string src, string tar)
        {
            // Both source and target text are required; otherwise 0 is returned before any
            // deletion.
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(tar))
            {
                return 0;
            }

            // Uses the term list cached by the last AnalyseTerm call. With no cached terms, it
            // skips straight to the final mode 0 deletion.
            if (TermList != null && TermList.Count != 0)
            {
                BsonValue transIDBv, infoIDBv, srcBv, tarBv;
                string ids = string.Empty, infoIDs = string.Empty;
                foreach (BsonDocument bt in TermList)
                {
                    // A row counts only when it has all four fields and its Src and Tar string
                    // forms match exactly, case included.
                    if (bt.TryGetValue("Src", out srcBv) && bt.TryGetValue("Tar", out tarBv) && bt.TryGetValue("TransID", out transIDBv) && bt.TryGetValue("InfoID", out infoIDBv) &&
                        src == srcBv.ToString() && tar == tarBv.ToString())
                    {
                        // Collects IDs with a trailing comma, e.g. TransIDs 5 and 9 give "5,9,".
                        ids = ids + transIDBv + ",";
                        infoIDs = infoIDs + infoIDBv + ",";
                    }
                }
                // No cached row matched, so only the mode 1 deletion runs and its result is
                // returned.
                if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(infoIDs))
                {
                    return KoalaDBObj.DeleteWebTarWord(src, tar, 1);//1：仅删除web端词库中真真对应web端数据（w0，w1）
                }
                // Drops the trailing comma, turning "5,9," into "5,9".
                ids = ids.Remove(ids.Length - 1);
                infoIDs = infoIDs.Remove(infoIDs.Length - 1);
                // Deletes the matched cached translations, passing the collected InfoIDs as the
                // library argument with type 0. Its bool result is ignored.
                KoalaDBObj.DeleteTrans(ids, infoIDs, 0);
            }
            // Runs after the cached rows were deleted, or when TermList was empty.
            return KoalaDBObj.DeleteWebTarWord(src, tar, 0);//删除web端词库中第二，三，四，五项联网数据
        }

        /// <summary>
        /// 对下拉框译文进行排序
        /// </summary>
        /// <param name="words">译文列表</param>
        /// <returns>排序后的译文</returns>
        public List<string> SortTrans(List<string> words)
        {
            if (words == null || words.Count == 0)
            {
                return new List<string>();
            }
            // TermList goes by ref so the sort can use, and may replace, the terms cached by
            // AnalyseTerm.
            return KoalaDBObj.SortTrans(words, ref TermList);
        }

        /// <summary>
        /// 字符串加密或者解密
        /// </summary>
        /// <param name="text">需要加密或解密的字符串</param>
        /// <param name="isEncrypt">true加密，false解密</param>
        /// <returns>加密或解密之后的字符串</returns>
        public string StringToEncrypt(string text, bool isEncrypt)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            if (isEncrypt)
            {
                // Encryption and decryption use the same WebComObj.PasswordKey, so decrypting with
                // that key reverses a value encrypted here.
                return Transcoding.AesEncrypt(text, WebComObj.PasswordKey);
            }
            return Transcoding.AesDecrypt(text, WebComObj.PasswordKey);
        }

        /// <summary>
        /// 获得预翻译项
        /// </summary>
        /// <param name="sen">需要预翻译的源文</param>
        /// <param name="libId">词典的ID</param>
        /// <returns>返回一个json格式的源文数组,而且该源文数组都是该词典的预翻译项</returns>
        public string GetPreTransData(string sen, int libId)
        {
            // Empty text returns "" rather than "[]"; libId is not checked.
            if (string.IsNullOrEmpty(sen))
            {
                return "";
            }
            return KoalaDBObj.GetPreTransData(sen, libId);
        }
        /// <summary>
        /// 保存源语种和目标语种
        /// </summary>
        /// <param name="srcLan">源语言编码</param>
        /// <param name="tarLan">目标语言编码</param>
        /// <returns>true表示操作成功,false操作失败</returns>
        public bool SetLan(LangType srcLan, LangType tarLan)
        {
            try
            {
                // When either language changes, the selected and default libraries are reset to ""
                // and -1, so selections made for the old pair are not carried to the new one.
                if (!CommonUtils.SrcLan.Equals(srcLan) || !CommonUtils.TarLan.Equals(tarLan))
                {
                    CommonUtils.SelSenLibIDS = "";
                    CommonUtils.SelTermLibIDS = "";
                    CommonUtils.DefSenLibID = -1;
                    CommonUtils.DefTermLibID = -1;
                }
                CommonUtils.SrcLan = srcLan;
                CommonUtils.TarLan = tarLan;
                // Saves the new settings to the current Doc row. Without a DocName the change
                // stays in memory only.
                UpdateDoc();
                return true;
            }
            catch (Exception ex)
            {
                // The log entry is filed under ConfigManage, as in the document and sync methods
                // below.
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
                return false;
            }
        }
        /// <summary>
        /// 保存选中的词库信息
        /// </summary>
        /// <param name="type">词库类型</param>
        /// <param name="ids">选中词库的ID</param>
        public void SetSelLib(int type, string ids)
        {
            // Type 1 stores sentence libraries; any other value stores term libraries.
            if (type == 1)
            {
                CommonUtils.SelSenLibIDS = ids;
            }
            else
            {
                CommonUtils.SelTermLibIDS = ids;
            }
            // Saves the selection to the Doc row of the current document, if one is set.
            UpdateDoc();
        }

        /// <summary>
        /// 保存默认词库
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="id">词库ID</param>
        public void SetSelDefLib(int type, int id)
        {
            // Uses the same type rule as SetSelLib: 1 for sentences, anything else for terms.
            if (type == 1)
            {
                CommonUtils.DefSenLibID = id;
            }
            else
            {
                CommonUtils.DefTermLibID = id;
            }
            UpdateDoc();
        }

        /// <summary>
        /// 切换文档，获得并设置新的文档信息
        /// </summary>
        /// <param name="DocName">新的文档</param>
        /// <returns>true表示成功，false表示失败</returns>
        public bool GetDoc(string DocName)
        {
            try
            {
                // The name is stored first, so it is set even if a later step throws.
                CommonUtils.DocName = DocName;
                // Config values are loaded first as defaults for a document that has no row yet.
                // int.Parse throws on a non-numeric setting, and the catch then returns false with
                // only the earlier fields updated.
                CommonUtils.SrcLan = (LangType)int.Parse(GetConfigValue("Trans/SrcLan", "1033"));
                CommonUtils.TarLan = (LangType)int.Parse(GetConfigValue("Trans/TarLan", "2052"));
                CommonUtils.SelSenLibIDS = GetConfigValue("Trans/SelSenLib", "");
                CommonUtils.SelTermLibIDS = GetConfigValue("Trans/SelTermLib", "");
                CommonUtils.DefSenLibID = int.Parse(GetConfigValue("Trans/DefSenLib", "-1"));
                CommonUtils.DefTermLibID = int.Parse(GetConfigValue("Trans/DefTermLib", "-1"));
                // Looks up the document by name, with single quotes doubled.
                string sql = string.Format("SELECT * FROM Doc WHERE Name='{0}'", DocName.Replace("'", "''"));
                BsonArray arrayData = KoalaDBObj.Search(sql);
                // No row exists: one is created from the config defaults loaded above, with zero
                // word counts and pages.
                if (null == arrayData || arrayData.Count == 0)
                {
                    const string TEMPLATE = @"INSERT INTO Doc(Name,SrcWc,SrcTransWc,Pages, Authors, SrcLanNo, TarLanNo, DefSenLibID, DefTermLibID, SelSenLibIDS, SelTermLibIDS, Time)
                                      VALUES('{0}',0, 0, 0, '{1}', {2:D}, {3:D}, {4}, {5}, '{6}', '{7}', '{8}')";
                    // {2:D} and {3:D} write the LangType values as their integer numbers. The time
                    // is stamped as a 14-digit yyyyMMddHHmmss string.
                    sql = string.Format(TEMPLATE, DocName.Replace("'", "''"), EscapeSql(CommonUtils.Account), CommonUtils.SrcLan, CommonUtils.TarLan, CommonUtils.DefSenLibID, CommonUtils.DefTermLibID, EscapeSql(CommonUtils.SelSenLibIDS), EscapeSql(CommonUtils.SelTermLibIDS), DateTime.Now.ToString("yyyyMMddHHmmss"));
                    KoalaDBObj.Execute(sql);
                    // Reads back the new row's ID, passing the name as a separate value for the ?
                    // placeholder.
                    arrayData = KoalaDBObj.Search("SELECT ID FROM Doc WHERE Name = ?", DocName);
                    // DocID is empty when the new row cannot be found.
                    CommonUtils.DocID = (null == arrayData || arrayData.Count == 0) ? "" : arrayData[0]["ID"].ToString();
                    // false here means a new document was created, so false stands for both this
                    // case and a logged failure.
                    return false;
                }
                else
                {
                    // An existing row overrides the config defaults.
                    BsonDocument doc = arrayData[0].AsBsonDocument;
                    BsonValue value;
                    CommonUtils.DocID = doc.TryGetValue("ID", out value) ? value.ToString() : "";
                    // A missing language column keeps the config value loaded above.
                    CommonUtils.SrcLan = doc.TryGetValue("SrcLanNo", out value) ? (LangType)(value.ToInt32()) : CommonUtils.SrcLan;
                    CommonUtils.TarLan = doc.TryGetValue("TarLanNo", out value) ? (LangType)(value.ToInt32()) : CommonUtils.TarLan;
                    CommonUtils.SelSenLibIDS = doc.TryGetValue("SelSenLibIDS", out value) ? value.ToString() : "";
                    CommonUtils.SelTermLibIDS = doc.TryGetValue("SelTermLibIDS", out value) ? value.ToString() : "";
                    // Missing default library columns give 0, not the -1 default used for new
                    // documents.
                    CommonUtils.DefSenLibID = doc.TryGetValue("DefSenLibID", out value) ? value.ToInt32() : 0;
                    CommonUtils.DefTermLibID = doc.TryGetValue("DefTermLibID", out value) ? value.ToInt32() : 0;
                    return true;
                }

            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
                return false;
            }
        }
        /// <summary>
        /// 获得选中词库的ID
        /// </summary>
        /// <param name="type">词库类型</param>
        /// <returns>词库ID</returns>
        public string GetSelLib(int type)
        {
            // Type 1 returns sentence libraries; any other value returns term libraries.
            if (type == 1)
            {
                return CommonUtils.SelSenLibIDS;
            }
            return CommonUtils.SelTermLibIDS;
        }

        /// <summary>
        /// 获得选中的默认词库ID值
        /// </summary>
        /// <param name="type">词库类型</param>
        /// <returns>词库ID</returns>
        public int GetSelDefLib(int type)
        {
            // Same type rule: 1 for the sentence default, anything else for the term default.
            if (type == 1)
            {
                return CommonUtils.DefSenLibID;
            }
            return CommonUtils.DefTermLibID;
        }

        /// <summary>
        /// 获得文档当前语种
        /// </summary>
        /// <returns></returns>
        public LangType GetSrcLan()
        {
            return CommonUtils.SrcLan;
        }
        /// <summary>
        /// 获得文档当前语种
        /// </summary>
        /// <returns></returns>
        public LangType GetTarLan()
        {
            return CommonUtils.TarLan;
        }

        /// <summary>
        /// 更新当前文档的文档信息
        /// </summary>
        public void UpdateDoc()
        {
            try
            {
                // Without a current document nothing is written; e.g. SetLan called before GetDoc
                // changes only memory.
                if (string.IsNullOrEmpty(CommonUtils.DocName))
                {
                    return;
                }
                // Rows are matched by Name, not DocID, and every stored setting is rewritten at
                // once. The language enums are written as integers by {1:D} and {2:D}.
                const string TEMPLATE = @"UPDATE Doc SET Authors = '{0}', SrcLanNo = {1:D}, TarLanNo = {2:D}, DefSenLibID = {3}, DefTermLibID = {4}, SelSenLibIDS = '{5}', SelTermLibIDS = '{6}'
                                          WHERE Name = '{7}'";
                // Text values have their quotes doubled; the numeric IDs are inserted as they are.
                string sql = string.Format(TEMPLATE, EscapeSql(CommonUtils.Account), CommonUtils.SrcLan, CommonUtils.TarLan, CommonUtils.DefSenLibID, CommonUtils.DefTermLibID, EscapeSql(CommonUtils.SelSenLibIDS), EscapeSql(CommonUtils.SelTermLibIDS), EscapeSql(CommonUtils.DocName));
                KoalaDBObj.Execute(sql);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }

        /// <summary>
        /// 查询KoalaDB中的VrData数据
        /// </summary>
        /// <param name="src">查询的源文</param>
        /// <param name="isFilter">是否开启过滤功能</param>
        /// <param name="appid">应用程序编码</param>
        /// <returns>查询结果</returns>
        private string SearchVRData(string src, bool isFilter, string appid)
        {
            try
            {
                if (string.IsNullOrEmpty(src))
                {
                    return "[]";
                }

                string sqlText = string.Empty;
                string sqlCur = string.Empty;
                string sqlNeibu = string.Empty;
                // For K001, ViRData rows are ranked by OrderSim against src and kept only if they
                // have a TransSen row in one of the CommonUtils.SelSenLibIDS libraries. The source
                // language number is passed to Split, a positive similarity is required, and at
                // most 5000 rows are returned.
                if (appid == "K001")
                {      
                    sqlText = string.Format(@"SELECT DataID,OrderSim(src,'{0}') sim  FROM ViRData virObj WHERE
                                      EXISTS (SELECT DataID FROM TransSen term WHERE DataID=virObj.DataID AND EXISTS
                                      (SELECT ID FROM Info WHERE ID IN({2}) AND term.InfoID=ID)) AND
                                      src MATCH Split('{0}','{3}') AND sim>0 ORDER BY sim DESC LIMIT 0, {1}"
                        , src.Replace("'", "''"), 5000, CommonUtils.SelSenLibIDS, (int)CommonUtils.SrcLan);
                }
                else
                {
                    // Other app IDs search every library: Split gets -1, the similarity must
                    // exceed 0.1, and at most 50 rows are returned.
                    sqlText = string.Format("SELECT DataID,OrderSim(src,'{0}') sim  FROM ViRData WHERE src MATCH Split('{0}',-1) AND sim>0.1 ORDER BY sim DESC LIMIT 0, {1}", src.Replace("'", "''"), 50);
                }
                BsonArray arrSen = KoalaDBObj.Search(sqlText);
                // A null result from the similarity query ends the search with "[]".
                if (arrSen == null)
                {
                    return "[]";
                }
                BsonValue dataIDBv;
                string dataIDs = string.Empty;
                Hashtable hashsim = new Hashtable();//存储每一句的相似度
                foreach (BsonDocument bt in arrSen)
                {
                    string dataID = bt.TryGetValue("DataID", out dataIDBv) ? dataIDBv.ToString() : "";
                    if (!string.IsNullOrEmpty(dataID))
                    {
                        // Builds the ID list for the next query in similarity order, e.g.
                        // "3,8,15".
                        dataIDs += string.IsNullOrEmpty(dataIDs) ? dataID : "," + dataID;
                        if (!hashsim.ContainsKey(dataID))
                        {
                            string sim = bt.TryGetValue("sim", out dataIDBv) ? dataIDBv.ToString() : "";
                            hashsim.Add(dataID, sim);
                        }
                    }
                }


                // For K001 only sqlCur is built, again limited to SelSenLibIDS; sqlNeibu stays
                // empty.
                if (appid == "K001")
                {
                    //句子的查找中加入内库的校验
                    sqlCur = string.Format(@"SELECT Src, Tar,infoObj.Type AS InfoType, infoObj.Name Name,transObj.Time, transObj.Author,transObj.InfoID AS InfoID,transObj.ID AS TransID, transObj.DataID AS DataID FROM Data dataObj
                                        INNER JOIN (SELECT InfoID,ID,DataID,Time,Author,Status FROM TransSen WHERE DataID IN ({0})) transObj INNER JOIN
										(SELECT ID,Type,Name FROM Info WHERE Status <>1) infoObj ON transObj.DataID = dataObj.ID AND transObj.InfoID=infoObj.ID
                                        WHERE transObj.Status<>1 AND EXISTS (SELECT ID FROM Info WHERE ID IN ({1}) AND ID=infoObj.ID)", dataIDs, CommonUtils.SelSenLibIDS);
                }
                else
                {
                    // Substring search on Src across all sentence translations, with the same
                    // status and author rules as SearchEx but without similarity ranking.
                    sqlNeibu = string.Format(@"SELECT Src,Tar,Data.SrcLanNo,Data.TarLanNo,TransSen.ID TransID,Info.Type AS InfoType,Info.ID AS InfoID,Info.Name
                                        FROM TransSen INNER JOIN Data INNER JOIN Info
                                        WHERE TransSen.InfoID IN (SELECT ID FROM Info WHERE Status <> {0}) AND TransSen.DataID = Data.ID AND TransSen.Status <>1 AND
                                        TransSen.InfoID = Info.ID AND (Info.Author IN ('system', '{1}', '') OR Info.Author ISNULL) AND
                                        Src LIKE '%{2}%'", 1, EscapeSql(CommonUtils.Account), src.Replace("'", "''"));
                    // Fetches the translations for the Data IDs that ranked in the similarity
                    // query, with the same status and author rules.
                    sqlCur = string.Format(@"SELECT Src,Tar,dataObj.SrcLanNo,dataObj.TarLanNo,TransObj.ID TransID,infoObj.Type AS InfoType,infoObj.ID AS InfoID,infoObj.Name Name
                                        FROM TransSen TransObj INNER JOIN (SELECT Src,Tar,SrcLanNo,TarLanNo,ID FROM Data WHERE ID IN ({2})) dataObj INNER JOIN
									    (SELECT ID,Type,Name,Author FROM Info WHERE Status<>{0} AND (Author IN ('system', '{1}', '') OR Author ISNULL)) infoObj
										ON TransObj.DataID=dataObj.ID AND TransObj.InfoID=infoObj.ID WHERE TransObj.Status <>1 ", 1, EscapeSql(CommonUtils.Account), dataIDs);
                }

                arrSen = KoalaDBObj.Search(sqlCur);
                // For K001, a null result gives "[]", and with filtering on the filtered result is
                // returned. Without filtering, the code carries on into the merge below.
                if (appid == "K001")
                {
                    if (null != arrSen)
                    {
                        if (isFilter) //根据filter结果对arrSen结果进行过滤（KoalaDB中句子过滤・２００１/１０/３）
                        {
                            // Filtering uses the match percentage and sentence count stored by
                            // SetSearchFilter.
                            arrSen = WebComObj.TransFilter(ref arrSen, src, CommonUtils.FilterMatch, CommonUtils.FilterCount);
                            return arrSen.ToString();
                        }
                    }
                    else
                    {
                        return "[]";
                    }
                }


                BsonArray arrNeibu = KoalaDBObj.Search(sqlNeibu);
                BsonArray mergeResult = new BsonArray();
                List<BsonValue> list = new List<BsonValue>();
                // Only when both searches return null is "[]" returned.
                if (arrSen == null && arrNeibu == null)
                {
                    return "[]";
                }
                // Merges the two searches. The ranked rows are filtered first, and their TransIDs
                // are collected. Substring rows whose TransID is not already present are appended,
                // each tagged with Degree = FilterMatch. Example: ranked TransIDs {4,7} and
                // substring TransIDs {7,9} add only row 9.
                if (arrSen != null && arrNeibu != null)
                {
                    if (isFilter) //根据filter结果对arrSen结果进行过滤（KoalaDB中句子过滤・２００１/１０/３）
                    {
                        arrSen = WebComObj.TransFilter(ref arrSen, src, CommonUtils.FilterMatch, CommonUtils.FilterCount);
                    }
                    foreach (BsonValue bv in arrSen)
                    {
                        if (bv.AsBsonDocument.TryGetValue("TransID", out dataIDBv))
                        {
                            list.Add(dataIDBv);
                        }
                    }
                    foreach (BsonDocument bd in arrNeibu)
                    {
                        if (bd.AsBsonDocument.TryGetValue("TransID", out dataIDBv) && !list.Contains(dataIDBv))
                        {
                            bd.Add("Degree", CommonUtils.FilterMatch);
                            mergeResult.Add(bd);
                        }
                    }
                    arrSen.AddRange(mergeResult);//将网络查找的结果与内网查找结果进行合并
                }
                else
                {
                    // When only one search returned rows, that array is returned without
                    // filtering.
                    arrSen = arrSen == null ? arrNeibu : arrSen;
                }
                return arrSen.ToString();
            }
            catch (Exception ex)
            {
                // An exception anywhere in the search gives "[]".
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
                return "[]";
            }
        }
        /// <summary>
        /// 设置配置文件的信息
        /// </summary>
        /// <param name="key">Key值</param>
        /// <param name="value">要设置的值</param>
        /// <returns>true表示设置成功,false设置失败</returns>
        public bool SetConfigValue(string key, string value)
        {
            // The true third argument is passed through to ConfigManage, as in the two getters
            // below.
            return ConfigManage.SetValue(key, value, true);
        }
        /// <summary>
        /// 获得配置信息
        /// </summary>
        /// <param name="key">Key值</param>
        /// <param name="defvar">默认值</param>
        /// <returns>获得的值</returns>
        public string GetConfigValue(string key, string defvar)
        {
            // defvar is what comes back when the key has no value. GetDoc and SyncAll52yee rely on
            // it for their defaults.
            return ConfigManage.GetValue(key, defvar, true);
        }
        /// <summary>
        /// 获得配置信息值
        /// </summary>
        /// <param name="key">Key值</param>
        /// <param name="defvar">默认值</param>
        /// <returns>获得的值</returns>
        public bool GetConfigBool(string key, bool defvar)
        {
            // Boolean version of GetConfigValue, with the same default handling.
            return ConfigManage.GetValueBool(key, defvar, true);
        }
        #endregion

        #region 同步器的相关操作
        #region 同步器
        /// <summary>
        /// 运行同步定时器
        /// </summary>
        /// <param name="obj">运行线程，暂时废弃</param>
        private static void RunSyncTimer(object obj)
        {
            // Timer ticks do nothing while no account is logged in.
            if (string.IsNullOrEmpty(CommonUtils.Account))
            {
                return;
            }
            // The run is skipped while IsSync52yee is true, e.g. while a SyncAll52yee thread is
            // working. Otherwise the flag is set, Maintain is run for both 0 and 1, and the flag
            // is cleared.
            if (KoalaDBObj.IsSync52yee.Equals(false))
            {
                KoalaDBObj.IsSync52yee = true;
                KoalaDBObj.Sync52yee(SQLiteManage.SyncRangeType.Maintain, 0);
                KoalaDBObj.Sync52yee(SQLiteManage.SyncRangeType.Maintain, 1);
                KoalaDBObj.IsSync52yee = false;
            }
        }

        /// <summary>
        /// 同步器的线程函数
        /// </summary>
        /// <param name="obj"></param>
        private static void SyncThread(object obj)
        {
            string objectStr = obj.ToString();
            if (string.IsNullOrEmpty(objectStr))
            {
                return;
            }
            string[] objs = objectStr.Split((char)1);
            string flag = objs[0];
            if (flag.Equals("SyncLib"))
            {
                // objs[1] is the library ID and objs[2] the sync value. int.Parse throws if it is
                // not numeric.
                string syncIDs = objs[1];
                int sync = int.Parse(objs[2]);
                KoalaDBObj.SyncLib(syncIDs, sync);   //同步指定词库
                // Removes any SyncThreadHash entry keyed by this ID once the sync returns.
                if (CommonUtils.SyncThreadHash.ContainsKey(syncIDs))
                {
                    CommonUtils.SyncThreadHash.Remove(syncIDs);

                }
            }
            else if (flag.Equals("SyncAll52yee"))//说明是心云词库同步
            {
                try
                {
                    // The flag is checked again before each range, so a flag cleared during the
                    // first sync skips the second.
                    if (KoalaDBObj.IsSync52yee.Equals(true))
                    {
                        // objs[1] is the term range, synced with 0; objs[2] is the sentence range,
                        // synced with 1.
                        KoalaDBObj.Sync52yee((SQLiteManage.SyncRangeType)int.Parse(objs[1]), 0); //同步心云所有的词库
                    }
                    if (KoalaDBObj.IsSync52yee.Equals(true))
                    {
                        KoalaDBObj.Sync52yee((SQLiteManage.SyncRangeType)int.Parse(objs[2]), 1);
                    }
                    if (CallBackKBaseObj != null)
                    {
                        CallBackKBaseObj.CallBack_RefreshCleanNum();
                    }
                }
                catch (Exception ex)
                {
                    // After a failure the KBase callback is dropped, so later notifications skip
                    // it until Initialize runs again.
                    CallBackKBaseObj = null;
                    FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                }
                // The thread entry is removed and the flag cleared even after a failure, so
                // RunSyncTimer can run again.
                if (CommonUtils.SyncThreadHash.ContainsKey("dorladex"))
                {
                    CommonUtils.SyncThreadHash.Remove("dorladex");
                }
                KoalaDBObj.IsSync52yee = false;
            }
        }
        #endregion

        #region ISyncService接口实现
        /// <summary>
        /// 设置同步器的周期
        /// </summary>
        /// <param name="minute">同步时间</param>
        public void SyncSetTime(int minute)
        {
            // Minutes become milliseconds, e.g. 15 becomes 900000. Above 35791 minutes the int
            // product wraps, and a negative result is ignored by SyncStartTimer.
            SyncStartTimer(minute * 60 * 1000);
        }

        /// <summary>
        /// 启动同步定时器
        /// </summary>
        public void SyncStartTimer(int period)
        {
            try
            {
                // A negative period leaves any current timer running. A period of 0 makes a timer
                // that fires once, at once.
                if (period < 0)
                {
                    return;
                }
                // The period is also recorded in KoalaDBObj.SyncTime.
                KoalaDBObj.SyncTime = period;
                // Any earlier timer is disposed so only one sync timer runs per service instance.
                if (SyncTimerObj != null)
                {
                    SyncTimerObj.Dispose();
                    SyncTimerObj = null;
                }
                // The first tick comes after one full period. The empty state string is not read
                // by RunSyncTimer.
                SyncTimerObj = new Timer(CallRunSync, "", period, period);//按周期运行同步
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }

        /// <summary>
        /// 释放同步器
        /// </summary>
        public void Dispose()
        {
            // The field is not set to null here, unlike in Logout and CloseCallBack.
            if (SyncTimerObj != null)
            {
                SyncTimerObj.Dispose();
            }
        }

        /// <summary>
        /// callback创建入口
        /// </summary>
        public void Initialize(string AppID)
        {
            try
            {
                // The callback channel belongs to the current operation, so this must run inside a
                // call from the client being registered. A null AppID throws and is only logged.
                if (AppID.Equals("K001"))
                {
                    CallBackOfficeObj = OperationContext.Current.GetCallbackChannel<IKoalaCallBack>();
                }
                else if (AppID.Equals("K002"))
                {
                    CallBackKBaseObj = OperationContext.Current.GetCallbackChannel<IKoalaCallBack>();
                }
                // Each app ID is listed only once, however many times Initialize is called.
                if (!CommonUtils.AppIDs.Contains(AppID))
                {
                    CommonUtils.AppIDs.Add(AppID);
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }

        /// <summary>
        /// 关闭callback
        /// </summary>
        public void CloseCallBack(string AppID)
        {
            try
            {
                if (string.IsNullOrEmpty(AppID))
                {
                    return;
                }
                if (CommonUtils.AppIDs.Contains(AppID))
                {
                    CommonUtils.AppIDs.Remove(AppID);
                }
                if (AppID.Equals("K001"))
                {
                    CallBackOfficeObj = null;
                }
                else if (AppID.Equals("K002"))
                {
                    CallBackKBaseObj = null;
                }
                // Once neither client has a callback, the sync timer is stopped and set to null.
                if ((CallBackOfficeObj == null) && (CallBackKBaseObj == null) && (SyncTimerObj != null))
                {
                    SyncTimerObj.Dispose();
                    SyncTimerObj = null;
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }

        /// <summary>
        /// 同步器登录时调用
        /// </summary>
        public void SyncLogin()
        {
            try
            {
                // Both account and user name must be known; otherwise no client is told.
                if (string.IsNullOrEmpty(CommonUtils.Account) || string.IsNullOrEmpty(CommonUtils.UserName))
                {
                    return;
                }
                // Each registered client is notified in turn. An exception from the office
                // callback stops the KBase one from being called.
                if (CallBackOfficeObj != null)
                {
                    CallBackOfficeObj.CallBack_Login(CommonUtils.Account, CommonUtils.UserName);
                }
                if (CallBackKBaseObj != null)
                {
                    CallBackKBaseObj.CallBack_Login(CommonUtils.Account, CommonUtils.UserName);
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }

        /// <summary>
        /// 同步器退出时调用
        /// </summary>
        public void SyncLogout()
        {
            try
            {
                if (CallBackOfficeObj != null)
                {
                    CallBackOfficeObj.CallBack_Logout();
                }
                if (CallBackKBaseObj != null)
                {
                    CallBackKBaseObj.CallBack_Logout();
                }
                // A running all-library sync thread is aborted, its entry removed and the sync
                // flag cleared. A stopped thread's entry is left in place.
                if (CommonUtils.SyncThreadHash.ContainsKey("dorladex"))
                {
                    Thread thread = (Thread)CommonUtils.SyncThreadHash["dorladex"];
                    if (thread.ThreadState != System.Threading.ThreadState.Stopped)
                    {
                        thread.Abort();
                        CommonUtils.SyncThreadHash.Remove("dorladex");
                        KoalaDBObj.IsSync52yee = false;
                    }
                }

                // The keys are copied into an ArrayList first because values are changed inside
                // the loop, which would break a live enumeration of the Hashtable.
                foreach (object key in new ArrayList(CommonUtils.SyncThreadHash.Keys))
                {
                    string syncID = key.ToString();

                    if (syncID == "dorladex")
                    {
                        continue;
                    }
                    // Entries holding true are set to false; entries with other values are left as
                    // they are.
                    if (CommonUtils.SyncThreadHash[syncID].Equals(true))
                    {
                        CommonUtils.SyncThreadHash[syncID] = false;
                    }
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }

        /// <summary>
        /// 用户选择新的同步范围后重新设置并同步心云词库
        /// </summary>
        /// <param name="termSyncRange">术语同步范围</param>
        /// <param name="senSyncRange">句子同步范围</param>
        public void SyncAll52yee(int termSyncRange, int senSyncRange)
        {
            // Sync ranges are stored through SetSyncStatus first, so the thread started below and
            // later timer runs use the new ranges.
            try
            {
                //设置词库的同步范围    
                KoalaDBObj.SetSyncStatus((SQLiteManage.SyncRangeType)termSyncRange, (SQLiteManage.SyncRangeType)senSyncRange);
                //先停止正在运行的同步线程然后再启动
                if (CommonUtils.SyncThreadHash.ContainsKey("dorladex") && KoalaDBObj.IsSync52yee)
                {
                    // A running all-library sync is removed from the table and aborted before a
                    // new one starts.
                    Thread thre = (Thread)CommonUtils.SyncThreadHash["dorladex"];
                    CommonUtils.SyncThreadHash.Remove("dorladex");
                    thre.Abort();
                }
                // The flag is set before the thread starts, so SyncThread's checks pass and
                // RunSyncTimer skips its run in the meantime.
                KoalaDBObj.IsSync52yee = true;
                Thread thread = new Thread(SyncThread);
                // Hashtable.Add throws if a "dorladex" entry is still present. The catch block
                // logs it, and neither the thread nor the timer restart runs.
                CommonUtils.SyncThreadHash.Add("dorladex", thread);
                // The thread must be set to STA before Start, as done here.
                thread.SetApartmentState(ApartmentState.STA);
                //构造要同步的参数
                string objectStr = string.Format("SyncAll52yee{0}{1}{0}{2}", (char)1, termSyncRange, senSyncRange);
                thread.Start(objectStr);
                //重新启动定时器
                string time = GetConfigValue("Sync/Time", "15");
                // An empty or "0" interval falls back to 15 minutes.
                if (string.IsNullOrEmpty(time) || time.Equals("0"))
                {
                    time = "15";
                }
                // E.g. "30" becomes 1800000 ms. A non-numeric value throws after the thread has
                // already started, and the existing timer stays in place.
                int period = int.Parse(time) * 60 * 1000;
                SyncStartTimer(period);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }

        /// <summary>
        /// 词库视图中的同步/取消同步
        /// </summary>
        /// <param name="ids">要同步的词典ID</param>
        /// <param name="sync">是否同步</param>
        public void SyncLib(string ids, int sync)
        {
            try
            {
                // A null ids throws here and is only logged. Each comma-separated ID, e.g. "3,5",
                // gets its own thread.
                string[] idsArr = ids.Split(',');
                foreach (string id in idsArr)
                {
                    Thread thread = new Thread(SyncThread);
                    // These are background threads, unlike the all-library sync thread.
                    thread.IsBackground = true;
                    thread.SetApartmentState(ApartmentState.STA);
                    string objectStr = string.Format("SyncLib{0}{1}{0}{2}", (char)1, id, sync);
                    thread.Start(objectStr);
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
        }
        #region 通知Office刷新界面
        /// <summary>
        /// 刷新删除词库
        /// </summary>
        /// <param name="libId"></param>
        public void RefreshDelLib(string libId)
        {
            if (CallBackOfficeObj != null)
            {
                // IDs are compared as strings, e.g. default sentence library 12 matches "12", and
                // true is sent as the second argument. int.Parse throws on non-numeric input with
                // no catch.
                if (libId == CommonUtils.DefSenLibID.ToString() || libId == CommonUtils.DefTermLibID.ToString())
                {//若默认词库被删除
                    CallBackOfficeObj.CallBack_RefreshDelLib(int.Parse(libId), true);//重置文档默认词库为-1
                }
                else
                {
                    CallBackOfficeObj.CallBack_RefreshDelLib(int.Parse(libId), false);
                }
            }
        }
        #endregion

        #region 通知Kbase刷新词库数据量
        /// <summary>
        /// 通知Kbase刷新词库数据量
        /// </summary>
        /// <param name="libId">词库标识</param>
        /// <param name="Type">1为句子库，词条库</param>
        public void RefreshLibDataNum(int libId, int type)
        {
            // Does nothing when no KBase client is registered.
            if (CallBackKBaseObj != null)
            {
                CallBackKBaseObj.CallBack_RefreshLibDataNum(libId, type);
            }
        }
        #endregion
        #endregion

        #endregion

    }
}
