/*
 * Turns a source text into a tree of segmented words with candidate translations. GetParticiples
 * cleans the text and gets a reply from the CallTransParticiple delegate through
 * BuildStructService. BuildStructService unpacks a marked, Base64-encoded, LZO-compressed reply
 * into a {"words":...} JSON string and passes any other reply through unchanged. DataParse
 * flattens JSON replies into control-character-delimited records, plain replies are split on
 * newlines, and DataStructuring turns either kind into WordInfo objects in WordList. WordList and
 * the Count ID counter are shared state that every non-empty call to GetParticiples resets, so a
 * caller must copy the returned list before calling again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace TransKernel
{

    /// <summary>
    ///     语言分词处理
    /// </summary>
    public class Participles
    {
        #region 公共属性

        /// <summary>
        ///     单词包数据
        /// </summary>
        public List<WordInfo> WordList;

        /// <summary>
        /// Produces the raw reply for a text; it must be set before GetParticiples, which calls it
        /// through BuildStructService.
        /// </summary>
        public FuncTransParticiple CallTransParticiple;

        /// <summary>
        /// 源语种类型
        /// </summary>
        public LangType SrcLan = LangType.ENG;

        /// <summary>
        /// 目标语种类型
        /// </summary>
        public LangType TarLan = LangType.CHN;
        
        #endregion

        #region 私有属性

        /// <summary>
        /// Next ID to hand out. Top-level words and nested pieces share one sequence, so IDs run 0,
        /// 1, 2 in record order, and GetMaxID returns how many were handed out since the last
        /// ClearAll.
        /// </summary>
        private int Count;

        /// <summary>
        /// Used only by BuildStructService to decompress packed replies.
        /// </summary>
        private LZOCompressor lzo;

        #endregion //END 私有属性

        #region 构造函数

        public Participles()
        {
            if (WordList == null)
                WordList = new List<WordInfo>();

            if (lzo == null)
                lzo = new LZOCompressor();
        }


        /// <summary>
        /// 设置分词语种类型
        /// </summary>
        /// <param name="srcLan">源语种类型</param>
        /// <param name="tarLan">目标语种类型</param>
        public void SetLan(LangType srcLan, LangType tarLan)
        {
            SrcLan = srcLan;
            TarLan = tarLan;
        }

        public int GetMaxID()
        {
            return Count;
        }

        #endregion //END 构造函数


        public enum LangType
        {
            ENG = 1033,     //	English	LANG_ENGLISH
            JPN = 1041,     //	Japanese	LANG_JAPANESE
            KOR = 1042,     //	Korean	LANG_KOREAN
            RUS = 1049,     //	Russian	LANG_RUSSIAN
            CHN = 2052,     //	Chinese (Simplified)	LANG_CHINESE_SIMPLIFIED
            DEU = 1031,     //	Germany	LANG_GERMANY
            FRA = 1036,     //	French	LANG_FRENCH
            ESN = 3082,     //  Spanish     LANG_SPANISH
            ARA = 1025,	//  Arabic  LANG_ARABIC
            POR = 2070,	//  Portuguese (Portuguese only)   LANG_PORTUGUESE (SUBLANG_PORTUGUESE)
            ITA = 1040,	//  Italian     LANG_ITALIAN (SUBLANG_ITALIAN)
        }

        /// <summary>
        /// 清空分词列表
        /// </summary>
        public void ClearAll()
        {
            Count = 0;
            WordList.Clear();
        }

        /// <summary>
        /// 返回分词列表
        /// </summary>
        /// <param name="text">原文</param>
        /// <returns></returns>
        public List<WordInfo> GetParticiples(string text)
        {
            // Null or empty input returns null rather than an empty list and leaves WordList and
            // Count from the previous call untouched.
            if (string.IsNullOrEmpty(text))
                return null;


            // Each bell character or ideographic space becomes one ordinary space, so the text
            // keeps its length while the segmenter sees plain word breaks.
            if (Regex.IsMatch(text, "\a|[\u3000]"))
                text = Regex.Replace(text, "\a|[\u3000]", " ");
        
            string res = BuildStructService(text);

            // Clearing comes after the service call, so a call that throws there leaves the
            // previous results in place.
            ClearAll();
            if (!string.IsNullOrEmpty(res))
            {
                // A framed server reply arrives as the JSON that BuildStructService unpacked; the
                // service's GetTransParticiple list arrives already parsed, one item per line.
                List<string> items = res.StartsWith("{\"words\":") ? DataParse(res) : res.Split('\n').ToList();
                DataStructuring(text, items);
            }

            return WordList;

        }

        /// <summary>
        /// 将语言包数据结构化
        /// </summary>
        /// <param name="text">需要翻译的文本</param>
        /// <param name="words">分词表</param>
        private void DataStructuring(string text, List<string> words)
        {

            // The word whose remaining SplitSrc still expects pieces; null means the next record
            // starts a new top-level word.
            WordInfo wordinfo = null;
            for (int i = 0; i < words.Count; i++)
            {
                var word = words[i];
                string[] val = Regex.Split(word, "[\u0001\u0002\u0003]");
                if (val.Length >= 4)
                {
                    string hasMore = val[3];
                    WordInfo worddata = new WordInfo();
                    worddata.Src = val[0].Trim();

                    worddata.SplitSrc = worddata.Src;

                    worddata.Level = val[1];
                    var tarvalues = val[2].Split((char)0x6);

                    foreach (var item in tarvalues)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            TarInfo tarObj = new TarInfo();

                            //XX\u0005123\u0005456\u0005789
                            if (item.Contains((char)0x5))
                            {
                                val = item.Split((char)0x5);
                                if (val.Length == 4)
                                {
                                    tarObj.Text = val[0].Trim();
                                    // int.Parse throws on a non-numeric count, which abandons the
                                    // whole call with WordList partly filled.
                                    tarObj.UsageCount = int.Parse(val[1]);
                                    tarObj.Time = val[3];
                                }
                            }
                            else
                            {
                                tarObj.Text = item.Trim();
                            }

                            // Tar takes the first kept target text, so it is the preferred
                            // translation; TarList holds all candidates in reply order.
                            if (string.IsNullOrEmpty(worddata.Tar))
                            {
                                worddata.Tar = tarObj.Text;
                            }

                            if (worddata.TarList == null)
                                worddata.TarList = new List<TarInfo>();

                            // Duplicate texts are dropped, and once ten candidates are kept the
                            // remaining entries are ignored.
                            if (worddata.TarList.Find(value => value.Text == tarObj.Text) == null)
                                worddata.TarList.Add(tarObj);

                            if (10 == worddata.TarList.Count)
                                break;

                        }
                    }

                    // With no open word the record becomes a top-level word; it stays open to
                    // collect pieces only when its flag is not FALSE.
                    if (wordinfo == null)
                    {
                        worddata.ID = Count++;
                        WordList.Add(worddata);
                        if (hasMore.Equals("FALSE"))
                            continue;
                        wordinfo = worddata;
                    }
                    else
                    {
                        // A piece must begin the open word's unconsumed text, otherwise it is
                        // dropped without an ID. Example: "New York City" (TRUE) opens with
                        // SplitSrc "New York City"; "New York" (FALSE) matches at 0 and leaves
                        // SplitSrc "City".
                        int index = wordinfo.SplitSrc.IndexOf(worddata.Src);
                        if (index == 0)
                        {
                            if (wordinfo.SplitList == null)
                                wordinfo.SplitList = new List<WordInfo>();

                            worddata.Parent = wordinfo;
                            worddata.ID = Count++;
                            wordinfo.SplitList.Add(worddata);
                            // Removes the matched prefix and trims, so the space between pieces
                            // does not stop the next piece matching at index 0.
                            wordinfo.SplitSrc = wordinfo.SplitSrc.Substring(index + worddata.Src.Length).Trim();

                            if (hasMore.Equals("FALSE"))
                            {
                                // A closing piece climbs while the open word is fully consumed: in
                                // the example, "City" (FALSE) empties "New York City", the climb
                                // reaches its null Parent, and the next record starts a new
                                // top-level word.
                                while (string.IsNullOrEmpty(wordinfo.SplitSrc))
                                {
                                    wordinfo = wordinfo.Parent;
                                    if (wordinfo == null)
                                        break;
                                }

                            }
                            else
                                wordinfo = worddata;
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解析比差数据结构
        /// </summary>
        /// <param name="json">分词数据</param>
        /// <returns>分词表</returns>
        private List<string> DataParse(string json)
        {

            // Expects {"words":[[{src,level,tar},...],...]} where each inner array is one group; a
            // missing words key or a group that is not an array throws.
            BsonDocument bsonDoc = BsonDocument.Parse(json);

            List<string> listWords = new List<string>();

            BsonArray words = bsonDoc["words"].AsBsonArray;

            //格式化目标语种数据，将目标语种数据结构化
            foreach (BsonArray item in words)
            {
                // Each group is read from its last element to its first, so element 0 is emitted
                // last and is the one flagged FALSE, closing the group for DataStructuring; every
                // other emitted element is flagged TRUE.
                for (int i = item.Count - 1; i >= 0; i--)
                {
                    var data = item[i].AsBsonDocument;

                    BsonValue val;
                    //因JSON解析需要转义反斜杠，所以反序列化需要替换字符来正确显示实际原文
                    //如JSON \" 反序列显示会带反斜杠，替换处理后可正确显示 "
                    if (data.TryGetValue("src", out val))
                    {
                        var src = val.ToString();
                        src = src.Replace(@"\""", @"""");
                        if (data.TryGetValue("level", out val))
                        {
                            var lev = val.ToString();

                            if (data.TryGetValue("tar", out val))
                            {
                                string out_str = val.ToString();
                                out_str = out_str.Replace(@"\""", @"""");

                                string normal_res = "";
                                // A target of three nil parts joined by \b, or no target, counts
                                // as untranslated; such an element is dropped entirely unless it
                                // is element 0.
                                if ((out_str == "nil" + (char)8 + "nil" + (char)8 + "nil")
                                    || string.IsNullOrEmpty(out_str))
                                {
                                    if (i != 0)
                                        continue;

                                    // An untranslated element 0 is emitted as is when it is the
                                    // first record of the whole list; later ones are marked stopwd
                                    // when the level says so or the source holds punctuation.
                                    if (listWords.Count == 0)
                                    {
                                        listWords.Add(String.Format("{0}{1}{2}{3}", src, (char)1,
                                            lev, (char)2));
                                    }
                                    else if (lev == "stopwd" || Regex.IsMatch(src, "[:,?!；、。，；？！]"))
                                    {
                                        listWords.Add(String.Format("{0}{1}{2}{3}", src, (char)1,
                                            "stopwd", (char)2));
                                    }
                                    else
                                    {
                                        normal_res = listWords[listWords.Count - 1];
                                        if (Regex.IsMatch(normal_res, "" + (char)1 + "normal" + (char)1 + "$"))
                                        {
                                            normal_res = normal_res.Insert(normal_res.IndexOf("" + (char)1), src);
                                            listWords[listWords.Count - 1] = normal_res;
                                            continue;
                                        }
                                        else
                                        {
                                            listWords.Add(String.Format("{0}{1}{2}{3}", src, (char)1,
                                            lev, (char)2));
                                        }

                                    }
                                }
                                else
                                {

                                    var tarSplits = Regex.Split(out_str, "\u0006").ToList();

                                    out_str = String.Format("{0}{1}{2}{3}", src, (char)1, lev, (char)2);

                                    List<string> results = new List<string>();
                                    foreach (string x in tarSplits)
                                    {
                                        if (!string.IsNullOrEmpty(x))
                                        {
                                            string[] parts = x.Split((char)0x6);
                                            foreach (var v in parts)
                                            {
                                                var result = Regex.Replace(v, "^nil|nil" + (char)8 + "$|" + (char)8, "");
                                                if (result.Contains((char)0x0d))
                                                    result = Regex.Replace(result, ".*?" + (char)0x0d + "", "");

                                                result = Regex.Replace(result, ".*?" + (char)0x4 + ".*?" + (char)0x5, "");

                                                if (!string.IsNullOrEmpty(result) && results.IndexOf(result) == -1)
                                                {

                                                    results.Add(result);
                                                    out_str = out_str + result + (char)0x6;
                                                }
                                            }
                                        }
                                    }


                                    listWords.Add(out_str);
                                }

                                normal_res = listWords[listWords.Count - 1];
                                if (i == 0)
                                    listWords[listWords.Count - 1] = String.Format("{0}{1}{2}", listWords[listWords.Count - 1], (char)3, "FALSE");
                                else
                                    listWords[listWords.Count - 1] = String.Format("{0}{1}{2}", listWords[listWords.Count - 1], (char)3, "TRUE");
                            }

                        }


                    }
                }
                
            }
            return listWords;
        }

        /// <summary>
        /// Only a reply containing the marker followed by a tab is unpacked: every such marker is
        /// removed, then the rest is Base64-decoded, LZO-decompressed, read as UTF-8 and cut at its
        /// first NUL. Any other reply is returned unchanged.
        /// </summary>
        private string BuildStructService(string src)
        {
            string res = "";

            res = CallTransParticiple(src);


            if (res.Contains("X3Jlc3VsdA==\t"))
            {
                res = res.Replace("X3Jlc3VsdA==\t", "");
            }
            else
            {
                return res;
            }
            
            var compressValue = CommonBase64.Base64ToBytes(res);
            var words = lzo.Decompress(compressValue);
            res = System.Text.Encoding.UTF8.GetString(words);
            res=res.Substring(0, res.IndexOf('\0'));

            // The payload is the bare words array; wrapping it supplies the {"words": prefix
            // GetParticiples checks for, and an empty payload returns an empty string, which
            // GetParticiples treats as no words.
            if (!string.IsNullOrEmpty(res))
            {
                return string.Format("{{\"words\":{0}}}", res);
            }
            return "";
        }

        #region 全角 半角

        /// <summary>
        /// 半角转换为全角
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string ToSBC(string data)
        {
            // Printable ASCII 33–126 moves up by 65248 into the fullwidth block, so 'A' (65)
            // becomes 65313 'Ａ'; a space becomes the ideographic space 12288, and all other
            // characters are kept.
            char[] c = data.ToCharArray();
            for (int i = 0;i< c.Length;i++)
            {
                if (c[i] == ' ')
                {
                    c[i] = (char)12288;
                }
                else if(c[i] > 32 && c[i] < 127)
                {
                    c[i] = (char)(c[i] + 65248);
                }
            }
            return new string(c);
        }

        /// <summary>
        /// 全角转换为半角
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string ToDBC(string data)
        {
            // Inverse of ToSBC on the same ranges: 12288 becomes a space and 65281–65374 drop by
            // 65248, so '！' (65281) becomes '!' (33).
            char[] c = data.ToCharArray();
            for(int i =0;i< c.Length;i++)
            {
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                }
                else if(c[i] > 65280 && c[i] < 65375)
                {
                    c[i] = (char)(c[i] - 65248);
                }
            }
            return new string(c);
        }

        #endregion
    }
}
