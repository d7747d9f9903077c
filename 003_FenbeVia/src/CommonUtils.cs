/*
 * Holds the program's shared state as public static fields, such as account, document counters,
 * language pair, library selections and layout mode, which any code reads and writes directly,
 * plus two text helpers. SplitSens cuts a paragraph into sentences. A regex split keeps the
 * delimiters as separate pieces, the pieces are re-joined into a buffer, and the buffer goes into
 * the output list once its ending and its bracket or quote balance allow a break. SplitSens reads
 * the static TrimFilter, so changing that field affects every later call.
 */
using FenbeVia.ServiceReference;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Koala.AutoTrans;
namespace FenbeVia
{
    public class CommonUtils
    {
        #region 系统属性变量
        public static String AppID = "K001";
        public static String Account = string.Empty;
        public static String UserName = string.Empty;
        public static String DocName = string.Empty;
        public static int DocID = 0;
        public static int Pages = 0;
        public static int SrcWc = 0;
        public static int SrcTransWc = 0;
        public static int DefSenInfoID = -1;
        public static int DefTermInfoID = -1;
        public static int MainInfoID = 0;
        public static String ServerAddress = string.Empty;
        public static String SelSenLibIDs = string.Empty;
        public static String SelTermLibIDs = string.Empty;
        public static String KoalaURL = "http://www.vendor.example";
        public static Boolean IsLogined = false;
        public static string UpdateInfo = string.Empty;
        public static string KoalaVer = string.Empty;
        public static string WebTrans = string.Empty;
        public static string EdiInsertWT = string.Empty;//手动插入机器翻译状态
        public static string isCheck = string.Empty;//是否双写中开启双写
        public static int PreStartPages = 1;
        public static int PreEndPages = 0;
        public static WindowLayout tarReferMode = WindowLayout.CombineMode;
        public static LangType SrcLan = LangType.ENG;
        public static LangType TarLan = LangType.CHN;

       

        public enum InfoType { Term, Sen }

        #region 过滤字符
        public static string TrimFilter = "";
        #endregion
        #endregion

        public static string AppDirectory = String.Empty;
        /// <summary>
        /// 机器翻译规则
        /// </summary>
        public static Dictionary<string, string> _autoTransDict = new Dictionary<string, string>();
        public static AutoTrans autoWebTrans = new AutoTrans();
        /// <summary>
        /// Fills sens with the sentences of para and returns how many there are. The list is
        /// cleared first, and a null or empty para gives 0. Japanese uses the Chinese rules and
        /// every other language uses the English ones. Example: "Hi there. How are you? Fine"
        /// splits into "Hi there", ". ", "How are you", "?" and " Fine". The ". " and "?" pieces
        /// each flush a balanced buffer, giving "Hi there. ", "How are you?" and the leftover "
        /// Fine", so 3 is returned.
        /// </summary>
        public static int SplitSens(String para, ref List<String> sens, LangType lanType = LangType.ENG)
        {
            sens.Clear();
            if (String.IsNullOrEmpty(para)) return 0;
            if (lanType == LangType.JPN || lanType == LangType.CHN)  lanType = LangType.CHN;
            else lanType = LangType.ENG;
            para = para.Trim(TrimFilter.ToCharArray());
            // The capturing group makes Regex.Split return each delimiter as its own element, so
            // it can be appended back and sentences keep their ending punctuation.
            string[] strs = Regex.Split(para, @"([.][""]|[.][ ]+|\x09|\x0B|[;?!]|[”|""|（]?[。；？！][”|）|""]?)");
            StringBuilder temp = new StringBuilder();
            foreach (string str in strs)
            {
                // A vertical tab never joins a sentence: any buffered text is flushed first and
                // the tab becomes an entry of its own.
                if (str == "\x0B")
                {
                    if (temp.Length > 0) sens.Add(temp.ToString());
                    sens.Add(str);
                    temp.Length = 0;
                    continue;
                }
                temp.Append(str);
               
                //以下是断句控制，例如不可以出现没有(), {}, [], <>匹配的名子
                if (!Regex.IsMatch(temp.ToString(), @"No[.]\s?$"))
                {
                    // In English, a word of two or more letters followed directly by a period and
                    // an uppercase letter or '(' (as in "end.Next") marks a break the split
                    // missed. The buffer is re-split on periods, each earlier part is emitted when
                    // the next one starts with an uppercase letter or '(', and only the last part
                    // stays buffered. This whole block is skipped while the buffer ends in "No.",
                    // so "No. 5" stays together.
                    if (lanType == LangType.ENG && Regex.IsMatch(temp.ToString(), @"[a-zA-Z]{2,}[.][(A-Z]"))
                    {
                        StringBuilder tempSen = new StringBuilder();
                        foreach (string s in Regex.Split(temp.ToString(), @"([.])"))
                        {
                            if (Regex.IsMatch(s, @"^[(A-Z]") && tempSen.ToString() != "")
                            {
                                sens.Add(tempSen.ToString());
                                tempSen.Length = 0;
                            }
                            tempSen.Append(s);
                        }
                        temp.Length = 0;
                        temp.Append(tempSen.ToString());
                    }
                    // A buffer that is only a list label followed by blanks, such as "12. " or
                    // "(A) ", becomes an entry of its own.
                    if (Regex.IsMatch(temp.ToString(), @"^[\[\(]?[A-Z0-9][0-9]*[\]\).]?[\t ]+$"))
                    {
                        sens.Add(temp.ToString());
                        temp.Length = 0;
                    }
                    // Chinese text breaks after 。；？！ only when the opening “ and （ marks are as
                    // many as the closing ” and ）, so a quotation or parenthesis stays whole.
                    if (lanType == LangType.CHN && Regex.IsMatch(str, "。|；|？|！"))
                    {
                        if (Regex.Matches(temp.ToString(), "“|（").Count ==
                            Regex.Matches(temp.ToString(), "”|）").Count)
                        {
                            sens.Add(temp.ToString());
                            temp.Length = 0;
                        }
                    }
                    else if (lanType == LangType.ENG && Regex.IsMatch(str, @"[.][;?!"" ]|[;?!]"))
                    {
                        if (!(str == ". " && Regex.IsMatch(str, @"[A-Z][a-zA-Z0-9]*[.] $")))
                        {
                            // English text breaks only when bracket openers and closers are
                            // equally many and double quotes come in pairs; otherwise the buffer
                            // keeps growing across delimiters.
                            if (Regex.Matches(temp.ToString(), @"[(<({\[]").Count == Regex.Matches(temp.ToString(), @"[)>}\]]").Count &&
                                Regex.Matches(temp.ToString(), "\"").Count % 2 == 0)
                            {
                                sens.Add(temp.ToString());
                                temp.Length = 0;
                            }
                        }
                    }
                }
            }
            // Text after the last accepted break is kept as the final sentence.
            if (temp.Length > 0) sens.Add(temp.ToString());
            return sens.Count;
        }

        /// <summary>
        /// Doubles single quotes for an SQL string literal and puts '/' before %, &amp; and _. The
        /// '/' prefix only protects LIKE wildcards when the query names '/' as its ESCAPE
        /// character. A null keyWord throws NullReferenceException.
        /// </summary>
        public static string sqliteEscape(string keyWord)
        {
            keyWord = keyWord.Replace("'", "''");
            keyWord = keyWord.Replace("%", "/%");
            keyWord = keyWord.Replace("&", "/&");
            keyWord = keyWord.Replace("_", "/_");
            return keyWord;
        }
 
    }
}
