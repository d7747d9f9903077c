/*
 * Carries the client's traffic with its servers. Login sends an AES-encrypted credential string;
 * on success it stores the account in the shared CommonUtils state and fills this instance's
 * machine-translation URL, ticket and SOAP sync address, which GetAutoTrans, UploadAutoTrans and
 * QuerySoapWebService read later. Most HTTP calls go through GetHttpRequest, which turns any
 * failure into an empty string, so callers treat "" as failure. GetTransParticiple picks
 * segmentation services from the CommonUtils language pair, and DataParse decodes their compressed
 * replies into delimited records, while TransFilter ranks translation-memory hits by string
 * similarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using MongoDB.Bson;
using System.Text.RegularExpressions;
using System.Web;
using System.Threading;
using System.Xml;
using System.Net.Sockets;
using System.Web.Services.Description;
using TransKernel;

namespace EltaRa
{
    public class WebCommunication
    {
        /// <summary>
        /// Key for encrypting the login payload in Login. Its UTF-8 bytes become the AES key, so
        /// its length must stay a valid AES key size.
        /// </summary>
        public readonly string PasswordKey = "PLACEHOLDER_PASSWORD_KEY_32CHARS";

        /// <summary>
        /// The machine-translation endpoint and ticket start empty and are filled from the login
        /// response. GetAutoTrans and UploadAutoTrans return early while the ticket is still empty.
        /// </summary>
        private string AutoTransURL = string.Empty;
        /// <summary>
        /// These upload and balance addresses are passed to ConfigManage.GetValue together with the
        /// AutoTrans/UploadURL and AutoTrans/CountURL keys.
        /// </summary>
        private string AutoTransUploadURL = "http://autotrans.service.example/api/autotrans/savetransresult";
        private string AutoTransCountURL = "http://autotrans.service.example/api/autotrans/getwordcountbyuser";
        private string AutoTransTicket = string.Empty;
        /// <summary>
        /// SOAP sync address. Once Login gets past reading the response fields, it overwrites this
        /// value with the server-supplied one or a fixed portal address.
        /// </summary>
        private string SyncURL = "http://203.0.113.18:8080/TransServices/services/TranslateInterface?wsdl";
        /// <summary>
        /// Sent both as the SOAPAction header and as the method element inside the SOAP body.
        /// </summary>
        private string Sync_FunName = "fenbeviaSync";
        #region 基础API

        /// <summary>
        /// 获取本地IP
        /// </summary>
        /// <returns></returns>
        public string GetIP()
        {
            // Takes the first IPv4 address of the local host and caches it in CommonUtils.LocalIP.
            // With no IPv4 address, the previously cached value is returned unchanged; DNS
            // failures propagate to the caller.
            IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
            for (int i = 0; i != ipEntry.AddressList.Length; i++)
            {
                if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    CommonUtils.LocalIP = ipEntry.AddressList[i].ToString();
                    break;
                }
            }
            return CommonUtils.LocalIP;
        }

        public bool SetProxy(string proxyIP, string proxyPort)
        {
            try
            {
                // An empty proxy IP is rejected before any shared state changes. A port that
                // int.Parse cannot read throws into the catch after ProxyIP has already been
                // stored, which leaves IsProxyed untouched.
                if (string.IsNullOrEmpty(proxyIP))
                {
                    return false;
                }
                CommonUtils.ProxyIP = proxyIP;
                CommonUtils.ProxyPort = int.Parse(proxyPort);
                CommonUtils.IsProxyed = true;
                return true;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return false;
            }
        }

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="appid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Login(string account, string password, string appid, ref string info)
        {
            // Needs the server base URL and non-empty credentials; otherwise nothing is sent.
            if (string.IsNullOrEmpty(CommonUtils.KoalaURL) || string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            try
            {
                // The local IP is part of both the encrypted payload and the login report, so it
                // is resolved once if not cached yet.
                if (string.IsNullOrEmpty(CommonUtils.LocalIP))
                {
                    GetIP();
                }
                // The payload is account##ip##appid##password, AES-encrypted and Base64-encoded.
                // Only '+' is percent-escaped, because a raw '+' in a query string reads as a
                // space.
                string logInfo = string.Format("{0}##{1}##{2}##{3}", account, CommonUtils.LocalIP, appid, password);
                logInfo = Transcoding.AesEncrypt(logInfo, PasswordKey);
                logInfo = logInfo.Replace("+", "%2B");
                string url = string.Format("{0}/Services/fenbevialoginl?cont={1}", CommonUtils.KoalaURL, logInfo);
                string result = GetHttpRequest(url);
                if (string.IsNullOrEmpty(result))
                {
                    return false;
                }
                // A reply that is not JSON makes Parse throw, and the catch turns that into false.
                var doc = BsonDocument.Parse(result);
                BsonValue value;
                if (doc.TryGetValue("login", out value))
                {
                    // The login flag may arrive as the string "true" in any letter case or as a
                    // value converted with ToBoolean. A false flag clears the cached account and
                    // user name and copies the server's info message into the ref parameter.
                    if (!(value.IsString ? value.AsString.Equals("true", StringComparison.OrdinalIgnoreCase) : value.ToBoolean()))
                    {
                        CommonUtils.Account = string.Empty;
                        CommonUtils.UserName = string.Empty;
                        if (doc.TryGetValue("info", out value))
                        {
                            info = value.ToString();
                        }
                        return false;
                    }
                    CommonUtils.Account = account;
                }
                if (doc.TryGetValue("username", out value))
                {
                    CommonUtils.UserName = value.ToString();
                }
                // Optional fields: a missing autotransurl or ticket leaves the previous values in
                // place, while a missing sync field resets SyncURL to the fixed portal address.
                if (doc.TryGetValue("autotransurl", out value))
                {
                    AutoTransURL = value.ToString();
                }
                if (doc.TryGetValue("ticket", out value))
                {
                    AutoTransTicket = value.ToString();
                }
                if (doc.TryGetValue("sync", out value))
                {
                    SyncURL = value.ToString();
                }
                else
                {
                     SyncURL = "http://www.portal.example/TransServices/services/TranslateInterface?wsdl";
                }
                // The login report runs on a foreground thread, so the process waits for it before
                // exiting. GetHttpRequest bounds that request with 5-second timeouts.
                Thread th = new Thread(()=>UserModel(account,CommonUtils.LocalIP));
                th.IsBackground = false;
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
                return true;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return false;
            }
        }

        public void UserModel(string account, string IP)
        {
            
            // Reports the login to the CommonUtils.UserModel service by GET and ignores the reply.
            string userCountUrl = string.Format("{0}/newTime/insertLogin?username={1}&ip={2}", CommonUtils.UserModel, account, CommonUtils.LocalIP);
            GetHttpRequest(userCountUrl, false);
        }

        private void Upload(string src, string tar, string types)
        {
            // src and tar arrive already URL-encoded from UploadAutoTrans. The language pair comes
            // from the shared CommonUtils settings, and the request is a POST with an empty body.
            string upUrl = string.Format("{0}?src={1}&tar={2}&what={3}&srclan={4}&tarlan={5}", ConfigManage.GetValue("AutoTrans/UploadURL", AutoTransUploadURL), src, tar, types, CommonUtils.SrcLan.ToString(), CommonUtils.TarLan.ToString());
            GetHttpRequest(upUrl, true);
        }

        /// <summary>
        /// 是否登录
        /// </summary>
        /// <param name="account"></param>
        /// <param name="appid"></param>
        /// <returns></returns>
        public bool IsLogined(string account, string appid)
        {
            try
            {
                // Reports the shared CommonUtils.IsLogined flag; the arguments do not affect the
                // result.
                return CommonUtils.IsLogined;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return false;
            }
        }

        /// <summary>
        /// TM结果过滤
        /// </summary>
        /// <param name="tmArray"></param>
        /// <param name="filterMatch"></param>
        /// <param name="filterCount"></param>
        /// <returns></returns>
        public BsonArray TransFilter(ref BsonArray tmArray, string src, int filterMatch, int filterCount)
        {
            // Ranks translation-memory entries by similarity to src and keeps the best. Entries
            // with a Src but no Degree get one computed from lowercase text. The array is then
            // sorted by Degree in descending order, cleared, and refilled in place with entries
            // scoring at least filterMatch, stopping at filterCount. The same array object is
            // returned, so the caller's reference sees the filtered list.
            BsonValue value = null;
            foreach (BsonDocument doc in tmArray) //TM按匹配度重排序
            {
                if (doc.TryGetValue("Src", out value))
                {
                    string curSrcStr = value.ToString();
                    if (!doc.TryGetValue("Degree", out value))
                    {
                        // Similarity is truncated, not rounded: 57.14 becomes 57.
                        int match = decimal.ToInt32(LevenshteinDistance.Instance.LevenshteinDistancePercent(src.ToLower(), curSrcStr.ToLower()));
                        doc.Add("Degree", match);
                    }
                }
            }
            // By this point every element must be a document holding an Int32 Degree, otherwise
            // the indexer or AsInt32 throws. Reversing a stable ascending sort puts later entries
            // first among equal scores: degrees 80, 95, 80 come out as 95, then the second 80,
            // then the first.
            var sortArray = tmArray.OrderBy(x => x.AsBsonDocument["Degree"].AsInt32).Reverse().ToList();
            tmArray.Clear();
            foreach (var subDoc in sortArray)
            {
                var doc = subDoc.AsBsonDocument;
                if (doc.TryGetValue("Degree", out value))
                {
                    // The cap is checked before adding, so filterCount 0 yields an empty array and
                    // a negative count sets no limit. Example: filterMatch 60, filterCount 2 and
                    // degrees 95, 80, 57 keep 95 and 80.
                    if (tmArray.Count == filterCount)
                    {
                        break;
                    }
                    if (value.AsInt32 >= filterMatch)
                    {
                        tmArray.Add(doc);
                    }
                }
            }
            return tmArray;
        }

        #endregion

        #region HTTP接口

        public string GetHttpRequest(string url, bool isPost = false)
        {
            // Sends a GET, or a POST with an empty body when isPost is set, and returns the whole
            // response text. Every exception, including the WebException that GetResponse raises
            // for error status codes and timeouts, is logged and becomes "", so a failure looks
            // the same as an empty reply.
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (isPost)
                {
                    request.Method = "POST";
                    request.ContentLength = 0;
                }
                // Turning off Expect: 100-continue lets the POST go out without waiting for an
                // interim reply. The setting lives on the ServicePoint for the host, so other
                // requests to the same host share it.
                request.ServicePoint.Expect100Continue = false;
                // 5-second limits apply to getting the response and to each stream read or write.
                request.Timeout = 5000;
                request.ReadWriteTimeout = 5000;
                string result = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.RequestTimeout)
                    {
                        return "";
                    }
                    // The reply is read with the StreamReader default encoding, UTF-8 with
                    // byte-order-mark detection, whatever charset the server declares.
                    StreamReader sr = new StreamReader(response.GetResponseStream());
                    result = sr.ReadToEnd();
                    sr.Close();
                    request.Abort();
                }
                return result;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return "";
            }
        }

        /// <summary>
        /// 获取翻译分词
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public string GetTransParticiple(string src)
        {
            // Chooses a max-match segmentation service from the CommonUtils source and target
            // languages and returns its raw reply. Language pairs not handled below return "", and
            // only Chinese sources take two calls.
            if (string.IsNullOrEmpty(src))
            {
                return "";
            }
            string srcData = HttpUtility.UrlEncode(src);
            string url = string.Empty;
            string result = string.Empty;
            if (CommonUtils.SrcLan == LangType.ENG && CommonUtils.TarLan == LangType.CHN)
            {
                // English to Chinese goes straight to the max-match service with word splitting
                // off.
                url = string.Format("{0}{1}&_prjid=0&_wordsplit=false", CommonUtils.EnMaxMatchURL, srcData);
                result = GetHttpRequest(url);
            }
            else if (CommonUtils.SrcLan == LangType.CHN) //中文
            {
                // Chinese text is segmented first. It is sent with an =MMSEG suffix, and the regex
                // below captures everything between "mmseg": " and the last =MMSEG" in the reply.
                // Line breaks and tabs become spaces first, because '.' does not match a newline.
                url = string.Format("{0}/?text={1}=MMSEG", CommonUtils.ChSegmentURL, srcData);
                result = GetHttpRequest(url);
                result = Regex.Replace(result, @"\r|\n|\t", " ");
                Match m = Regex.Match(result, @"""mmseg"": ""(.*)=MMSEG""");
                // When the reply does not match, srcData keeps the original encoded text, so the
                // max-match call still gets the unsegmented input. An empty capture ends the
                // method with "".
                if (m.Success && m.Groups.Count == 2)
                {
                    srcData = HttpUtility.UrlEncode(m.Groups[1].Value);
                }
                if (string.IsNullOrEmpty(srcData))
                {
                    return "";
                }
                // With word splitting on, the segmented text goes to the service for the chosen
                // target language.
                if (CommonUtils.TarLan == LangType.ENG)
                {
                    url = string.Format("{0}{1}&_prjid=0&_wordsplit=true", CommonUtils.ChMaxMatchURL, srcData);
                }
                else if (CommonUtils.TarLan == LangType.RUS)
                {
                    url = string.Format("{0}{1}&_prjid=0&_wordsplit=true", CommonUtils.CrMaxMatchURL, srcData);
                }
                else if (CommonUtils.TarLan == LangType.JPN)
                {
                    url = string.Format("{0}{1}&_prjid=0&_wordsplit=true", CommonUtils.CjMaxMatchURL, srcData);
                }
                else if (CommonUtils.TarLan == LangType.KOR)
                {
                    url = string.Format("{0}{1}&_prjid=0&_wordsplit=true", CommonUtils.CkMaxMatchURL, srcData);
                }
                result = GetHttpRequest(url);
            }
            else if (CommonUtils.SrcLan == LangType.RUS && CommonUtils.TarLan == LangType.CHN)
            {
                // Russian, Japanese and Korean sources are handled only toward Chinese, with word
                // splitting off.
                url = string.Format("{0}{1}&_prjid=0&_wordsplit=false", CommonUtils.RcMaxMatchURL, srcData);
                result = GetHttpRequest(url);
            }
            else if (CommonUtils.SrcLan == LangType.JPN && CommonUtils.TarLan == LangType.CHN)
            {
                url = string.Format("{0}{1}&_prjid=0&_wordsplit=false", CommonUtils.JcMaxMatchURL, srcData);
                result = GetHttpRequest(url);
            }
            else if (CommonUtils.SrcLan == LangType.KOR && CommonUtils.TarLan == LangType.CHN)
            {
                url = string.Format("{0}{1}&_prjid=0&_wordsplit=false", CommonUtils.KcMaxMatchURL, srcData);
                result = GetHttpRequest(url);
            }
            return result;
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public List<string> DataParse(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new List<string>();
            }
            json = BuildStructService(json);
            var bson = BsonDocument.Parse(json);
            List<string> result = new List<string>();
            var arr = (BsonArray)bson["words"];
            // words holds arrays of entry documents. Each inner array is walked from its last
            // entry to its first, so the k == 0 entry is handled last in each group and is the one
            // marked FALSE.
            foreach (BsonArray arrays in arr)
            {
                for (int k = arrays.Count - 1; k >= 0; k--)
                {
                    var document = arrays[k].AsBsonDocument;
                    BsonValue value;
                    if (document.TryGetValue("src", out value))
                    {
                        string src = value.ToString();
                        // Entries lacking src, level or tar are skipped and add no record.
                        if (!document.TryGetValue("level", out value))
                        {
                            continue;
                        }
                        string level = value.ToString();
                        if (!document.TryGetValue("tar", out value))
                        {
                            continue;
                        }
                        string tar = value.ToString();
                        
                        string responseTemp = "";
                        // Targets made only of nil placeholders count as having no translation.
                        if (tar == "nil\u0008nil\u0008nil" || tar == "nil\u0008nil\u0008nil\u0008nil" || string.IsNullOrEmpty(tar))
                        {
                            // A single \x03 or \x04 control character becomes its own record,
                            // built from the character, the level and FALSE joined by X1.start and
                            // X2.con. It skips the TRUE/FALSE suffix below.
                            if (Regex.IsMatch(src, @"^[\x03\x04]$"))
                            {
                                MatchCollection mc = Regex.Matches(src, @"[\x03\x04]");
                                foreach (Match m in mc)
                                {
                                    tar = string.Format("{0}" + X1.start.ToString() + "{1}" + X2.con.ToString() + "{2}", m.Value, level, "FALSE");
                                    result.Add(tar);
                                }
                                continue;
                            }

                            // An untranslated entry is kept only when it is the group's k == 0
                            // entry; the others are dropped.
                            if (k != 0) continue;

                            // The first record keeps the entry's own level. Later untranslated
                            // entries with level stopwd, or containing one of the listed
                            // punctuation marks, are recorded as stopwd.
                            if (result.Count == 0)
                            {
                                result.Add(string.Format("{0}\u0001{1}\u0002{2}", src, level, ""));
                            }
                            else if (level == "stopwd" || Regex.IsMatch(src, @"[:,?!；、。，；？！]"))
                            {
                                result.Add(string.Format("{0}\u0001{1}\u0002{2}", src, "stopwd", ""));
                            }
                            else
                            {
                                responseTemp = result[result.Count - 1];
                                if (Regex.IsMatch(responseTemp, "\u0001normal\u0001$"))
                                {
                                    responseTemp = responseTemp.Insert(responseTemp.IndexOf("\u0001"), src);
                                    result[result.Count - 1] = responseTemp;
                                    continue;
                                }
                                else
                                {
                                    result.Add(string.Format("{0}\u0001{1}\u0002{2}", src, level, ""));
                                }
                            }

                        }
                        else
                        {
                            List<string> temp = Regex.Split(tar, X6.sepC.ToString()).ToList();
                            tar = string.Format("{0}\u0001{1}\u0002", src, level);
                            List<string> strList = new List<string>();
                            foreach (string str in temp)
                            {
                                if (string.IsNullOrEmpty(str))
                                {
                                    continue;
                                }
                                string content = string.Empty;
                                string[] ss = str.Split(new char[] { '\u0006' });
                                foreach (string s in ss)
                                {
                                    content = Regex.Replace(s, "^nil|nil\u0008$|\u0008", "");
                                    if (content.Contains('\r'))
                                    {
                                        // Everything up to and including the last \r is removed.
                                        content = Regex.Replace(content, ".*?\r", "");
                                    }
                                    content = Regex.Replace(content, ".*?\u0004.*?\u0005", "");
                                    if (!string.IsNullOrEmpty(content) && strList.IndexOf(content) == -1)
                                    {
                                        strList.Add(content);
                                        tar = tar + content + "\u0006";
                                    }
                                }
                            }
                            result.Add(tar);
                        }
                        responseTemp = result[result.Count - 1];
                        if (k == 0)
                        {
                            result[result.Count - 1] = string.Format("{0}\u0002{1}", result[result.Count - 1], "FALSE"); //句尾
                        }
                        else
                        {
                            result[result.Count - 1] = string.Format("{0}\u0002{1}", result[result.Count - 1], "TRUE");
                        }
                    }
                }
            }
            return result;
        }



        /// <summary>
        /// 重构结构化数据
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private string BuildStructService(string result)
        {
            // The reply must contain the marker followed by a tab. Every occurrence is stripped,
            // and the rest is Base64 text decoded and then decompressed by LZOCompressor. Without
            // the marker, "" is returned.
            if (result.Contains("X3Jlc3VsdA==\t"))
            {
                result = result.Replace("X3Jlc3VsdA==\t", "");
            }
            else
            {
                return "";
            }
            byte[] bytes = CommonBase64.Base64ToBytes(result);
            LZOCompressor lzoComp = new LZOCompressor();
            var bytes2 = lzoComp.Decompress(bytes);
            result = Encoding.UTF8.GetString(bytes2);
            // The decompressed text is cut at its first NUL character. It must contain one,
            // because IndexOf returning -1 makes Substring throw.
            result = result.Substring(0, result.IndexOf('\0'));

            if (!string.IsNullOrEmpty(result))
            {
                // The payload is expected to be a JSON array and is wrapped as the value of a
                // words field, which DataParse reads.
                return string.Format(@"{{""words"":{0}}}", result);
            }
            return "";
        }

        /// <summary>
        /// 发表建议
        /// </summary>
        /// <param name="content"></param>
        /// <param name="appid"></param>
        /// <returns></returns>
        public bool SendSuggestions(string content,string appid)
        {

            try
            {
                if (string.IsNullOrEmpty(CommonUtils.LocalIP))
                {
                    GetIP();
                }
                // Only the content is URL-encoded; IP, account, version and appid go into the
                // query as they are.
                string url = string.Format("{0}/dict/advise?con={1}&ip={2}&acc={3}&ver={4}&pdutype={5}", CommonUtils.KoalaURL,
                                                    HttpUtility.UrlEncode(content), CommonUtils.LocalIP, CommonUtils.Account, CommonUtils.KoalaVer,appid);
                string result = GetHttpRequest(url);
                // Only a reply of TRUE in any letter case counts as success, so a failed request,
                // which returns "", gives false.
                if (result.ToUpper().Equals("TRUE"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), e);
                return false;
            }
        }

        public string UpdateKoala()
        {
            // Returns a status message, or a space-separated string of download URL, MD5,
            // configured version and latest version when the server is newer and the updater
            // executable exists.
            if (string.IsNullOrEmpty(CommonUtils.KoalaURL))
            {
                return "更新失败";
            }
            try
            {
                string url = string.Format("{0}/Services/pduLatestVersion?type=fenbevia", CommonUtils.KoalaURL);
                string result = GetHttpRequest(url);
                if (string.IsNullOrEmpty(result))
                {
                    return "更新失败,请检查网络连接";
                }
                var doc = BsonDocument.Parse(result);
                BsonValue value;
                string localAssVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Replies missing md5 or ver, and version strings that Version cannot parse, fall
                // through to the generic failure message.
                if (doc.TryGetValue("md5", out value))
                {
                    string md5 = value.ToString();
                    if (doc.TryGetValue("ver", out value))
                    {
                        string lastesVersion = value.ToString();
                        // The three versions are written to the log through KoalaError.
                        FenbeViaLog.KoalaError(typeof(WebCommunication),string.Format("本地服务程序集版本号:{0}",localAssVer));
                        FenbeViaLog.KoalaError(typeof(WebCommunication), string.Format("服务器最新版本号:{0}", lastesVersion));
                        FenbeViaLog.KoalaError(typeof(WebCommunication), string.Format("本地配置文件版本号:{0}", CommonUtils.KoalaVer));
                        Version configVer;
                        if (new Version(localAssVer).CompareTo(new Version(lastesVersion)) >= 0)
                        {
                            if (!Version.TryParse(CommonUtils.KoalaVer, out configVer) || configVer.CompareTo(new Version(localAssVer)) < 0)
                            {
                                KoalaService.KoalaDBObj.UpdateDB();
                                return "数据库更新成功";
                            }
                            return "当前已经是最新版本";
                        }
                        else
                        {
                            // The path is built by plain concatenation, so AppDirectory must end
                            // with a directory separator.
                            if (File.Exists(CommonUtils.AppDirectory + "KoalaUpdate.exe"))
                            {
                                string downloadUrl = string.Format("{0}/Services/pduFileDowload?ver={1}&type=fenbevia",
                                    CommonUtils.KoalaURL, lastesVersion);
                                return string.Format("{0} {1} {2} {3}", downloadUrl, md5, CommonUtils.KoalaVer, lastesVersion);
                            }
                            else
                            {
                                return "在线升级启动失败";
                            } 
                        }
                    }
                }
            }
            catch(Exception e)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), e);
            }
            return "更新失败";
        }

        /// <summary>
        /// 用户剩余字数
        /// </summary>
        /// <returns></returns>
        public string GetAutoTransBalance()
        {
            try
            {
                // Asks for the account's remaining character balance by POST and returns the raw
                // reply, or "" on failure.
                string account = HttpUtility.UrlEncode(CommonUtils.Account);
                string url = string.Format("{0}?account={1}", ConfigManage.GetValue("AutoTrans/CountURL", AutoTransCountURL), account);
                return GetHttpRequest(url, true);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return "";
            }
        }

        /// <summary>
        /// 机器翻译
        /// </summary>
        /// <param name="src"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        public string GetAutoTrans(string src, string types)
        {
            // Needs the ticket from a successful Login. The source text is URL-encoded while the
            // account is sent as it is, and the raw reply is returned.
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(AutoTransTicket))
            {
                return "";
            }
            try
            {
                string srcData = HttpUtility.UrlEncode(src);
                string url = string.Format("{0}?q={1}&what={2}&ticket={3}&srclan={4}&tarlan={5}&account={6}",
                    AutoTransURL, srcData, types, AutoTransTicket, CommonUtils.SrcLan.ToString(), CommonUtils.TarLan.ToString(), CommonUtils.Account);
                return GetHttpRequest(url, true);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return "";
            }
        }

        /// <summary>
        /// 上传机器翻译
        /// </summary>
        /// <param name="src"></param>
        /// <param name="tar"></param>
        /// <param name="types"></param>
        public void UploadAutoTrans(string src, string tar, string types)
        {
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(tar) || string.IsNullOrEmpty(AutoTransTicket))
            {
                return;
            }
            try
            {
                string srcdata = HttpUtility.UrlEncode(src);
                string tardata = HttpUtility.UrlEncode(tar);
                // The texts are encoded on the calling thread, and the upload runs on a background
                // thread, so neither the caller nor process exit waits for it. The catch below
                // covers only creating and starting the thread.
                Thread thWord = new Thread(() => Upload(srcdata, tardata, types));
                thWord.IsBackground = true;
                thWord.SetApartmentState(ApartmentState.STA);
                thWord.Start();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return;
            }
        }

        public string GetBilingualSen(string src, string lan, int start, int max)
        {
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(lan))
            {
                return "";
            }
            try
            {
                // Fetches bilingual sentences from the Koala server, paged by start and max. Only
                // the query text is URL-encoded.
                string srcdata = HttpUtility.UrlEncode(src);
                string url = string.Format("{0}/services/fenbevialoadword?lan={1}&q={2}&start={3}&max={4}", CommonUtils.KoalaURL, lan, srcdata, start, max);
                return GetHttpRequest(url);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(WebReference), ex);
                return "";
            }
        }
        #endregion

        #region Soap接口
        public BsonDocument QuerySoapWebService(BsonDocument bson)
        {
            // Sends the document to SyncURL as a SOAP call and returns the decoded reply. The BSON
            // goes out as Base64 JSON text inside strIn. From the reply, the first element two
            // levels under soap:Body is Base64-decoded and parsed as JSON. Any failure, including
            // a reply without that element, is logged and yields null.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SyncURL);
                request.Method = "POST";
                request.ContentType = @"text/xml; charset=utf-8";
                request.Headers.Add("SOAPAction", Sync_FunName);
                // Headers, credentials and timeout are set before WriteRequestData opens the
                // request stream, because after that they can no longer change.
                SetWebRequest(request);
                byte[] data = EncodeParsToSoap(bson, Sync_FunName);
                WriteRequestData(request, data);
                XmlDocument xmldoc;
                using (WebResponse response = request.GetResponse())
                    xmldoc = ReadXmlResponse(response);
                XmlNamespaceManager manager = new XmlNamespaceManager(xmldoc.NameTable);
                manager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                //获得返回值  
                var node = xmldoc.SelectSingleNode("//soap:Body/*/*", manager);
                string soapResult = node.InnerXml;

                soapResult = Encoding.UTF8.GetString(Convert.FromBase64String(soapResult));
                return BsonDocument.Parse(soapResult);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return null;
            }
        }

        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="bson"></param>
        /// <param name="MethodName"></param>
        /// <returns></returns>
        private byte[] EncodeParsToSoap(BsonDocument bson, string MethodName)
        {
            // Builds an empty soap:Envelope with its namespaces and adds an XML declaration. It
            // then nests Body, MethodName and strIn, with strIn holding the Base64 of the
            // document's JSON text; the method and parameter elements carry no namespace.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                        "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"></soap:Envelope>");
            AddDeclaration(doc);
            //body
            XmlElement bodyEl = doc.CreateElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");

            XmlElement soapMethod = doc.CreateElement(MethodName);

            XmlElement soapPars = doc.CreateElement("strIn");
            string temp1Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(bson.ToString()));
            // The string goes through XmlSerializer so its content comes back XML-escaped.
            soapPars.InnerXml = ObjectToSoapXml(temp1Content);

            soapMethod.AppendChild(soapPars);

            bodyEl.AppendChild(soapMethod);
            doc.DocumentElement.AppendChild(bodyEl);
            return Encoding.UTF8.GetBytes(doc.OuterXml);
        }
        /// <summary>
        /// 构造对象
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private string ObjectToSoapXml(Object o)
        {
            // Serializes o, reloads the output and returns the root element's inner XML; for a
            // string, that is its escaped text content.
            System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(o.GetType());
            MemoryStream ms = new MemoryStream();
            mySerializer.Serialize(ms, o);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(ms.ToArray()));

            if (doc.DocumentElement != null)
            {
                return doc.DocumentElement.InnerXml;
            }
            return o.ToString();
        }

        /// <summary>
        /// 设置webrequest的Header
        /// </summary>
        /// <param name="request"></param>
        private void SetWebRequest(HttpWebRequest request)
        {
            // The process's default credentials are attached, and the 100-second timeout bounds
            // the SOAP call.
            request.Credentials = System.Net.CredentialCache.DefaultCredentials;
            request.Timeout = 100000;
        }
        /// <summary>
        /// 向服务端发送数据
        /// </summary>
        /// <param name="data"></param>
        private void WriteRequestData(HttpWebRequest request, byte[] data)
        {
            // ContentLength must equal the byte count and be set before the stream is opened.
            request.ContentLength = data.Length;
            Stream stream = request.GetRequestStream();
            stream.Write(data, 0, data.Length);
            stream.Close();
        }
        /// <summary>
        /// 读取返回的XML数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private XmlDocument ReadXmlResponse(WebResponse response)
        {
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string retXml = sr.ReadToEnd();
            sr.Close();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(retXml);
            return doc;
        }

        /// <summary>
        /// 为Xml文件添加XmlDeclaration
        /// </summary>
        /// <param name="doc"></param>
        private void AddDeclaration(XmlDocument doc)
        {
            // The declaration is inserted before the root, so OuterXml begins with the utf-8
            // declaration.
            XmlDeclaration pi = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.InsertBefore(pi, doc.DocumentElement);
        }


        #endregion
    }
}
