/*
 * Holds process-wide static state: session values, service addresses that ConfigManage.Init copies
 * in from the config file, and settings whose properties persist through ConfigManage.SetValue.
 * The private fields carry built-in defaults until Init overwrites them. A setter that writes
 * reaches ConfigManage.KeyValidity, which runs Init first if it has not run yet. MaxMatchingCode
 * stands apart from the settings: it cuts a sentence into clauses and tokens, collects the hash
 * code of every sub-phrase up to a word limit, and caches the result for each text.
 */
using System;
using System.ServiceModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace EltaRa
{
    /// <summary>
    /// Static holder for session state and persisted settings. Each settable property writes
    /// through to the config file via ConfigManage only when the value actually changes, so assigning the
    /// same value costs no disk write.
    /// </summary>
    public class CommonUtils
    {
        //一些公共函数方法
        public static bool IsLogined = false;                   //是否已经登录
        public static string AppID = "K000";                    //应用ID
        public static string DocName = string.Empty;            //打开的文档名字
        public static string DocID = string.Empty;              //打开的文档ID
        public static string KoalaURL = string.Empty;           //考拉地址
        public static string UserModel = string.Empty;          //考拉内部数据服务地址
        /// <summary>
        /// ConfigManage.Init appends the config file name straight onto this value. It must
        /// therefore be set, ending with a path separator, before any setting is read or written.
        /// </summary>
        public static string AppDirectory = string.Empty;       //应用程序目录
        public static string DBaseDirectory = string.Empty;     //库目录
        public static string LocalIP = string.Empty;
        /// <summary>
        /// Init reads each of these from a TransKernel key with an empty default. A key absent from
        /// the file leaves the field empty and is not added to the file.
        /// </summary>
        public static string EnMaxMatchURL = string.Empty;      //MaxMatch接口
        public static string ChMaxMatchURL = string.Empty;      //MaxMatch接口
        public static string RcMaxMatchURL = string.Empty;      //MaxMatch接口
        public static string CrMaxMatchURL = string.Empty;      //MaxMatch接口
        public static string CjMaxMatchURL = string.Empty;      //MaxMatch接口
        public static string JcMaxMatchURL = string.Empty;      //MaxMatch接口
        public static string CkMaxMatchURL = string.Empty;      //MaxMatch接口
        public static string KcMaxMatchURL = string.Empty;      //MaxMatch接口
        //分词
        public static string ChSegmentURL = string.Empty;       //Segment接口
        public static List<string> AppIDs = new List<string>();

        public enum InfoType { Term, Sen }	//定义考拉翻译单位的数据类型
        public static Hashtable SyncThreadHash = new Hashtable();
        #region CommonUtils.Language
        /// <summary>
        /// Init replaces these defaults only when the file holds all-digit text for the key.
        /// </summary>
        private static LangType _SrcLan = LangType.ENG;     //源语言
        private static LangType _TarLan = LangType.CHN;     //目标语言
        private static int _ProxyPort = 0;                      //代理端口
        private static string _Account = string.Empty;          //考拉账号
        private static string _UserName = string.Empty;         //考拉名字
        private static string _ProxyIP = string.Empty;          //代理IP
        private static string _KoalaVer = string.Empty;         //版本
        /// <summary>
        /// Init loads none of DefSenLib, DefTermLib, SelSenLib or SelTermLib. These four fields
        /// keep -1 or empty until they are assigned, even when the file holds values.
        /// </summary>
        private static int _DefSenLibID = -1;                   //默认句库ID
        private static string _SelSenLibIDS = string.Empty;
        private static int _DefTermLibID = -1;
        private static string _SelTermLibIDS = string.Empty;
        /// <summary>
        /// These two are internal rather than private so that ConfigManage.Init can set them
        /// directly. That skips the property setters and so skips the write back to the file.
        /// </summary>
        internal static int _FilterMatch = 75;                   //句库匹配度
        internal static int _FilterCount = 15;                   //句库结果显示范围
        private static bool _IsProxyed = false;                 //是否开启代理
        public static string Account
        {
            get { return CommonUtils._Account; }
            set
            {
                // Only a non-empty account is written. Assigning an empty string clears the field
                // in memory, while the file keeps the previous account.
                if (!CommonUtils._Account.Equals(value))
                {
                    CommonUtils._Account = value;
                    if (!string.IsNullOrEmpty(CommonUtils._Account))
                        ConfigManage.SetValue("Account", CommonUtils._Account, true);
                }
            }
        }
        public static string UserName
        {
            get { return CommonUtils._UserName; }
            set
            {
                // Unlike Account, an empty name is written to the file too.
                if (!CommonUtils._UserName.Equals(value))
                {
                    CommonUtils._UserName = value;
                    ConfigManage.SetValue("UserName", CommonUtils._UserName, true);
                }
            }
        }
        public static string ProxyIP
        {
            get { return CommonUtils._ProxyIP; }
            set
            {
                if (!CommonUtils._ProxyIP.Equals(value))
                {
                    CommonUtils._ProxyIP = value;
                    ConfigManage.SetValue("Proxy/IP", CommonUtils._ProxyIP, true);
                }
            }
        }
        public static int ProxyPort
        {
            get { return CommonUtils._ProxyPort; }
            set
            {
                // Stored as decimal text; Init parses it back only when it is all digits.
                if (!CommonUtils._ProxyPort.Equals(value))
                {
                    CommonUtils._ProxyPort = value;
                    ConfigManage.SetValue("Proxy/Port", CommonUtils._ProxyPort.ToString(), true);
                }
            }
        }
        public static bool IsProxyed
        {
            get { return CommonUtils._IsProxyed; }
            set
            {
                // Saved as "TRUE" or "FALSE". GetValueBool compares against TRUE in any letter
                // case, so any other text reads back as false.
                if (!CommonUtils._IsProxyed.Equals(value))
                {
                    CommonUtils._IsProxyed = value;
                    ConfigManage.SetValue("Proxy/Start", CommonUtils._IsProxyed.ToString().ToUpper(), true);
                }
            }
        }
        public static string KoalaVer
        {
            get { return CommonUtils._KoalaVer; }
            set
            {
                // FenbeViaLog puts this value into its exception log messages, so it is empty
                // there until Init has read Ver.
                if (!CommonUtils._KoalaVer.Equals(value))
                {
                    CommonUtils._KoalaVer = value;
                    ConfigManage.SetValue("Ver", CommonUtils._KoalaVer, true);
                }
            }
        }
        public static LangType SrcLan
        {
            get { return CommonUtils._SrcLan; }
            set
            {
                if (!CommonUtils._SrcLan.Equals(value))
                {
                    CommonUtils._SrcLan = value;
                    // The "D" format stores the enum's numeric value, for example 1033 for the
                    // default source. ConfigManage.Init only accepts all-digit text when it reads the
                    // value back.
                    ConfigManage.SetValue("Trans/SrcLan", string.Format("{0:D}", CommonUtils._SrcLan), true);
                }
            }
        }
        public static LangType TarLan
        {
            get { return CommonUtils._TarLan; }
            set
            {
                // Stored in the same numeric form as SrcLan; a newly generated file holds 2052
                // here.
                if (!CommonUtils._TarLan.Equals(value))
                {
                    CommonUtils._TarLan = value;
                    ConfigManage.SetValue("Trans/TarLan", string.Format("{0:D}", CommonUtils._TarLan), true);
                }
            }
        }
        public static int DefSenLibID
        {
            get { return CommonUtils._DefSenLibID; }
            set
            {
                if (!CommonUtils._DefSenLibID.Equals(value))
                {
                    CommonUtils._DefSenLibID = value;
                    ConfigManage.SetValue("Trans/DefSenLib", CommonUtils._DefSenLibID.ToString(), true);
                }
            }
        }
        public static int DefTermLibID
        {
            get { return CommonUtils._DefTermLibID; }
            set
            {
                if (!CommonUtils._DefTermLibID.Equals(value))
                {
                    CommonUtils._DefTermLibID = value;
                    ConfigManage.SetValue("Trans/DefTermLib", CommonUtils._DefTermLibID.ToString(), true);
                }
            }
        }
        public static int FilterMatch
        {
            get { return CommonUtils._FilterMatch; }
            set
            {
                if (!CommonUtils._FilterMatch.Equals(value))
                {
                    CommonUtils._FilterMatch = value;
                    // This stores the bare integer, for example "75". The default file holds
                    // "80%"; ConfigManage.Init reads either form back at start.
                    ConfigManage.SetValue("Trans/MatchingDegree", CommonUtils._FilterMatch.ToString(), true);
                }
            }
        }
        public static int FilterCount
        {
            get { return CommonUtils._FilterCount; }
            set
            {
                if (!CommonUtils._FilterCount.Equals(value))
                {
                    // Init reads Trans/SenCount into the field directly. The 25 in a newly
                    // generated file therefore replaces this default of 15 without a write.
                    CommonUtils._FilterCount = value;
                    ConfigManage.SetValue("Trans/SenCount", CommonUtils._FilterCount.ToString(), true);
                }
            }
        }
        public static string SelSenLibIDS
        {
            get { return CommonUtils._SelSenLibIDS; }
            set
            {
                if (!CommonUtils._SelSenLibIDS.Equals(value))
                {
                    CommonUtils._SelSenLibIDS = value;
                    ConfigManage.SetValue("Trans/SelSenLib", CommonUtils._SelSenLibIDS.ToString(), true);
                }
            }
        }
        public static string SelTermLibIDS
        {
            get { return CommonUtils._SelTermLibIDS; }
            set
            {
                if (!CommonUtils._SelTermLibIDS.Equals(value))
                {
                    CommonUtils._SelTermLibIDS = value;
                    ConfigManage.SetValue("Trans/SelTermLib", CommonUtils._SelTermLibIDS.ToString(), true);
                }
            }
        }
        /// <summary>
        /// Returns the short Chinese label for a language. Any language not listed gets an empty
        /// string, including a number cast from the config file that matches no member.
        /// </summary>
        public static string LanConvertInfo(LangType lan)
        {
            switch (lan)
            {
                case LangType.ENG: return "英";
                case LangType.CHN: return "中";
                case LangType.JPN: return "日";
                case LangType.KOR: return "韩";
                case LangType.RUS: return "俄";
                case LangType.DEU: return "德";
                case LangType.FRA: return "法";
                case LangType.ESN: return "西班牙";
                case LangType.ARA: return "阿拉伯";
                case LangType.POR: return "葡萄牙";
                case LangType.ITA: return "意大利";
                default: return "";
            }
        }
        #endregion
        #region CommonUtils.MaxMatch
        //将引擎中MaxMarch中的部分代码提出来以便一次执行可收集全部的HashCode
        private static Hashtable srcHashCodeTable = new Hashtable();
        /// <summary>
        /// Appends to codeList the hash code of the lower-cased text of every phrase the text
        /// yields, and returns how many codes the list holds. A phrase starts and ends at a
        /// non-whitespace token and keeps the spacing between them. It spans at most maxLength
        /// non-whitespace tokens and at least minLength tokens counted with whitespace. Equal codes
        /// are stored once. A null codeList or empty text returns 0 and leaves the list alone.
        /// </summary>
        public static int MaxMatchingCode(string text, ref List<int> codeList, int minLength = 1, int maxLength = 15)
        {
            if (codeList == null || string.IsNullOrEmpty(text))
            {
                return 0;
            }
            text = text.Trim();
            // The cache key is the trimmed text alone, so a later call with other minLength or
            // maxLength values gets the first call's codes. On a hit the caller's reference is
            // replaced by the stored list itself, so both point at one object.
            if (CommonUtils.srcHashCodeTable.ContainsKey(text))
            {
                codeList = (List<int>)CommonUtils.srcHashCodeTable[text];
                return codeList.Count;
            }
            try
            {
                // Clauses are split on ASCII ; , ! ? : and on ，。；！？、／. The ASCII period is not a
                // delimiter, so trailing dots stay in phrases and are handled below.
                string[] clauses = Regex.Split(text, "[;,!?:]|，|。|；|！|？|、|／");
                for (int i = 0; i < clauses.Length; i++)
                {
                    string clause = clauses[i];
                    if ("" != clause)
                    {
                        // The capture group makes Regex.Split keep the delimiters as tokens.
                        // Whitespace runs, numbers and single characters in the listed Unicode
                        // ranges each become a token, and text between them, such as a Latin word,
                        // is another. "Hello world 2024" gives Hello, space, world, space, 2024
                        // once the empty pieces are removed.
                        List<string> list = Regex.Split(clause.Trim(), "(\\s+|[0-9][0-9.,]*|[\\u4e00-\\u9fa5]|[\\uac00-\\ud7ff]|[\\u0800-\\u4e00])").ToList<string>();
                        list.RemoveAll((string x) => { return x.Equals(""); });
                        int count = list.Count;
                        for (int j = 0; j < count; j++)
                        {
                            string phrase = string.Empty;
                            if (!Regex.IsMatch(list[j], "\\s"))
                            {
                                int end = j;
                                int words = 1;
                                // This finds the far end of the window starting at j. words counts
                                // the non-whitespace tokens, so end stops where the window holds
                                // maxLength of them, or is clamped to the last token.
                                while (words != maxLength)
                                {
                                    end++;
                                    if (end < count && !Regex.IsMatch(list[end], "\\s"))
                                    {
                                        words++;
                                    }
                                    if (words == maxLength)
                                    {
                                        break;
                                    }
                                    // Past the last token, the loop clamps end and stops. With the
                                    // tokens above and j = 0, maxLength 15 never fills, so end
                                    // reaches 5 and is clamped to 4. With maxLength 2, end stops
                                    // at 2 once world is counted.
                                    if (end > count - 1)
                                    {
                                        end = count - 1;
                                        break;
                                    }
                                }
                                // Walks the window back from its far end, so the longest phrase is
                                // hashed first. For j = 0 this yields "Hello world 2024", "Hello
                                // world" and "Hello". Positions that hold whitespace are skipped,
                                // so no phrase ends in a space.
                                while (end >= j)
                                {
                                    if (end != list.Count && !Regex.IsMatch(list[end], "\\s") && end - j + 1 >= minLength)
                                    {
                                        phrase = string.Join("", list.GetRange(j, end - j + 1));
                                        if (phrase.Length >= 1)
                                        {
                                            // Lower-casing first makes Hello and hello give the
                                            // same code.
                                            int hashcode = phrase.ToLower().GetHashCode();
                                            if (!codeList.Contains(hashcode))
                                            {
                                                codeList.Add(hashcode);
                                            }
                                            // A phrase ending in dots, such as "end.", also adds
                                            // the code of "end" so that both forms are listed.
                                            if (!phrase.TrimEnd(new char[]
                                                {
                                                    '.'
                                                }).Equals(phrase))
                                            {
                                                phrase = phrase.TrimEnd(new char[]
                                                    {
                                                        '.'
                                                    });
                                                hashcode = phrase.ToLower().GetHashCode();
                                                if (!codeList.Contains(hashcode))
                                                {
                                                    codeList.Add(hashcode);
                                                }
                                            }
                                        }
                                    }
                                    end--;
                                }
                            }
                        }
                    }
                }
                // Only a run that finishes without an exception is cached. After a logged
                // exception, the codes gathered so far stay in the list and their count is still
                // returned.
                CommonUtils.srcHashCodeTable.Add(text, codeList);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(ConfigManage), ex);
            }
            return codeList.Count;
        }
        #endregion
    }
}
