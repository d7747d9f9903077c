// KoalaWeb: a plain stand-in for the company's web servers that EltaRa's WebCommunication calls
// (sign-in and the login ping, Chinese segmentation and the MaxMatch dictionary lookup, machine
// translation with its word balance and upload, bilingual example sentences, root words, feedback,
// the latest version and its download, and the SOAP cloud sync). It is not the real service:
// sign-in checks the small accounts file, the dictionary, sentence and update files are the small
// files in its data folder, and the word balance is billing: every account is unpaid until a
// test's own call to /test/setbalance sets it (no product code calls that route).
// Start: mono KoalaWeb.exe <port> [dataDir]; it listens on http://127.0.0.1:<port>/ only, and
// dataDir defaults to the KoalaWeb folder beside the exe (bin/Debug/KoalaWeb/), where the build also
// puts FenbeVia.config: EltaRa's settings with every web address pointing at 127.0.0.1:8090.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml;
using MongoDB.Bson;

namespace KoalaWeb
{
    static class Program
    {
        // The key the client encrypts its sign-in with (WebCommunication.PasswordKey).
        const string PasswordKey = "PLACEHOLDER_PASSWORD_KEY_32CHARS";
        // The answers the clients check for (003 TransReferForm.SearchAutoTrans).
        const string Unpaid = "自动翻译字数不足，请充值";
        const string ForeignPair = "暂不支持外文对外文翻译";
        const string NoTar = "nil\bnil\bnil";
        static readonly string[] Engines = { "google", "youdao", "baidu", "xiaoniu", "sougou" };
        static readonly Regex Tokens = new Regex(@"[\u4e00-\u9fa5]+|[^\W\d_\u4e00-\u9fa5]+(?:['-][^\W\d_\u4e00-\u9fa5]+)*|\d+(?:[.,]\d+)*|\S");

        static string DataDir;
        static readonly object Lock = new object();
        static readonly Dictionary<string, List<string>> EnZh = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, List<string>> ZhEn = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, string> Irregular = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static int MaxEnWords = 1, MaxZhChars = 1;
        static readonly Dictionary<string, string> Tickets = new Dictionary<string, string>();   // ticket -> account
        static readonly Dictionary<string, long> Balances = new Dictionary<string, long>();      // account -> characters left

        [DllImport("lzo.dll", EntryPoint = "compress", CallingConvention = CallingConvention.Cdecl)]
        static extern int compress(byte[] src, int src_len, byte[] dst, ref int dst_len, byte[] wrkmem);

        static void Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono KoalaWeb.exe <port> [dataDir]");
                Environment.Exit(2);
                return;
            }
            DataDir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KoalaWeb");
            foreach (string[] f in ReadData("dict.txt", 2))
            {
                foreach (string zh in f[1].Split('|'))
                {
                    Add(EnZh, f[0], zh);
                    Add(ZhEn, zh, f[0]);
                    MaxZhChars = Math.Max(MaxZhChars, zh.Length);
                }
                MaxEnWords = Math.Max(MaxEnWords, f[0].Split(' ').Length);
            }
            foreach (string[] f in ReadData("irregular.txt", 2))
            {
                Irregular[f[0]] = f[1];
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Console.WriteLine("KoalaWeb listening on http://127.0.0.1:{0}/ with data in {1}", port, DataDir);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        static void Serve(HttpListenerContext ctx)
        {
            byte[] body = null;
            int status;
            string type = "text/plain; charset=utf-8";
            try
            {
                string raw = ctx.Request.RawUrl;
                int q = raw.IndexOf('?');
                string path = (q < 0 ? raw : raw.Substring(0, q)).TrimEnd('/').ToLowerInvariant();
                NameValueCollection p = HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1), Encoding.UTF8);
                string self = "http://" + ctx.Request.UserHostName;
                string text = null;
                switch (path)
                {
                    case "/services/fenbevialoginl": text = Login(p["cont"], self); break;
                    case "/newtime/insertlogin": text = Append("logins.txt", p["username"], p["ip"]); break;
                    case "": text = Segment(p["text"]); break;
                    case "/rpc/play_script": text = MaxMatch(p["_dbBase"], p["_src"], p["_wordsplit"] == "true"); break;
                    case "/api/autotrans/get": text = AutoTrans(p); break;
                    case "/api/autotrans/getwordcountbyuser": lock (Lock) text = Balance(p["account"]).ToString(); break;
                    case "/api/autotrans/savetransresult": text = Append("uploads.txt", p["src"], p["tar"], p["what"], p["srclan"], p["tarlan"]); break;
                    case "/test/setbalance": lock (Lock) Balances[p["account"] ?? ""] = long.Parse(p["words"]); text = "TRUE"; break;
                    case "/services/fenbevialoadword": text = Sentences(p["lan"], p["q"] ?? "", p["start"], p["max"]); break;
                    case "/index.aspx": text = RootWords(p["text"] ?? ""); break;
                    case "/dict/advise": text = string.IsNullOrEmpty(p["con"]) ? "FALSE" : Append("feedback.txt", p["acc"], p["ip"], p["ver"], p["pdutype"], p["con"]); break;
                    case "/services/pdulatestversion": text = LatestVersion(p["type"]); break;
                    case "/services/pdufiledowload":
                        string file = UpdateFiles(p["type"]).Where(f => f.Value.ToString() == p["ver"]).Select(f => f.Key).FirstOrDefault();
                        body = file == null ? null : File.ReadAllBytes(file);
                        type = "application/octet-stream";
                        break;
                    case "/transservices/services/translateinterface":
                        text = Soap(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                        type = "text/xml; charset=utf-8";
                        break;
                }
                if (text != null)
                {
                    body = Encoding.UTF8.GetBytes(text);
                }
                status = body == null ? 404 : 200;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                status = 500;
                body = Encoding.UTF8.GetBytes(ex.Message);
            }
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                if (body != null)
                {
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                ctx.Response.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }

        #region Data files
        /// <summary>Tab-separated lines of a data file with at least min fields; '#' starts a comment line.</summary>
        static IEnumerable<string[]> ReadData(string name, int min)
        {
            string path = Path.Combine(DataDir, name);
            if (!File.Exists(path))
            {
                return new string[0][];
            }
            return File.ReadAllLines(path, Encoding.UTF8).Where(l => l.Length > 0 && l[0] != '#')
                .Select(l => l.Split('\t')).Where(f => f.Length >= min).ToList();
        }

        static string Append(string name, params string[] fields)
        {
            string line = string.Join("\t", fields.Select(f => Regex.Replace(f ?? "", @"[\t\r\n]", " ")));
            lock (Lock)
            {
                File.AppendAllText(Path.Combine(DataDir, name), DateTime.Now.ToString("yyyyMMddHHmmss") + "\t" + line + "\n");
            }
            return "TRUE";
        }

        static void Add(Dictionary<string, List<string>> dict, string key, string value)
        {
            List<string> list;
            if (!dict.TryGetValue(key, out list))
            {
                dict[key] = list = new List<string>();
            }
            if (!list.Contains(value))
            {
                list.Add(value);
            }
        }
        #endregion

        #region Sign-in and machine translation
        /// <summary>cont = Base64(AES-256-ECB(UTF-8 "account##ip##appid##password")), checked against accounts.txt (account, password, user name).</summary>
        static string Login(string cont, string self)
        {
            string[] parts = EltaRa.Transcoding.AesDecrypt(cont, PasswordKey).Split(new[] { "##" }, 4, StringSplitOptions.None);
            string[] user = parts.Length < 4 ? null : ReadData("accounts.txt", 3).FirstOrDefault(f => f[0] == parts[0] && f[1] == parts[3]);
            if (user == null)
            {
                return new BsonDocument { { "login", false }, { "info", "账号或密码错误" } }.ToJson();
            }
            string ticket = Guid.NewGuid().ToString("N");
            lock (Lock)
            {
                Tickets[ticket] = user[0];
            }
            return new BsonDocument
            {
                { "login", true }, { "info", "" }, { "username", user[2] }, { "ticket", ticket },
                { "autotransurl", self + "/api/autotrans/get" },
                { "sync", self + "/TransServices/services/TranslateInterface?wsdl" }
            }.ToJson();
        }

        static long Balance(string account)
        {
            long left;
            return Balances.TryGetValue(account ?? "", out left) ? left : 0;
        }

        /// <summary>Word-by-word translation of q for each engine asked in "what" (names or initials; none known = all), paid from the ticket's account by q's length.</summary>
        static string AutoTrans(NameValueCollection p)
        {
            string account, q = p["q"] ?? "", srclan = p["srclan"], tarlan = p["tarlan"];
            lock (Lock)
            {
                if (!Tickets.TryGetValue(p["ticket"] ?? "", out account))
                {
                    return null;
                }
            }
            string[] asked = Regex.Split((p["what"] ?? "").ToLowerInvariant(), "[^a-z]+").Where(w => w.Length > 0).ToArray();
            string[] engines = Engines.Where(e => asked.Any(w => w == e || (w.Length == 1 && e[0] == w[0]))).ToArray();
            string result;
            if (srclan != "CHN" && tarlan != "CHN")
            {
                result = ForeignPair;
            }
            else
            {
                lock (Lock)
                {
                    long left = Balance(account);
                    if (left < q.Length)
                    {
                        result = Unpaid;
                    }
                    else
                    {
                        Balances[account] = left - q.Length;
                        result = Translate(q, srclan, tarlan);
                    }
                }
            }
            BsonDocument doc = new BsonDocument();
            foreach (string e in engines.Length == 0 ? Engines : engines)
            {
                doc.Add(e, result);
            }
            return doc.ToJson();
        }

        /// <summary>Each word's first dictionary translation (English and Chinese only; other words stay as they are).</summary>
        static string Translate(string q, string srclan, string tarlan)
        {
            bool dict = srclan == "ENG" || tarlan == "ENG";
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, List<string>> w in srclan == "CHN" ? MatchZh(q, false) : MatchEn(q))
            {
                string t = dict && w.Value != null ? w.Value[0] : w.Key;
                if (sb.Length > 0 && Regex.IsMatch(sb[sb.Length - 1] + t.Substring(0, 1), @"^[^\W_\u4e00-\u9fa5]{2}$"))
                {
                    sb.Append(' ');
                }
                sb.Append(t);
            }
            return sb.ToString();
        }
        #endregion

        #region Segmentation, MaxMatch and root words
        /// <summary>Forward maximum matching of English words (case-insensitive, inflections restored) over dict.txt; Value null = not found.</summary>
        static List<KeyValuePair<string, List<string>>> MatchEn(string text)
        {
            List<string> tokens = Tokens.Matches(text).Cast<Match>().Select(m => m.Value).ToList();
            List<KeyValuePair<string, List<string>>> words = new List<KeyValuePair<string, List<string>>>();
            for (int i = 0; i < tokens.Count;)
            {
                int n = Math.Min(MaxEnWords, tokens.Count - i);
                List<string> tar = null;
                for (; n > 1; n--)
                {
                    if (EnZh.TryGetValue(string.Join(" ", tokens.GetRange(i, n)), out tar))
                    {
                        break;
                    }
                }
                if (n == 1 && !EnZh.TryGetValue(tokens[i], out tar))
                {
                    EnZh.TryGetValue(Root(tokens[i]), out tar);
                }
                words.Add(new KeyValuePair<string, List<string>>(string.Join(" ", tokens.GetRange(i, n)), tar));
                i += n;
            }
            return words;
        }

        /// <summary>Forward maximum matching of Chinese over dict.txt: of whole words when split (tokens between spaces), else of characters.</summary>
        static List<KeyValuePair<string, List<string>>> MatchZh(string text, bool split)
        {
            List<string> units = new List<string>();
            foreach (string t in split ? text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : Tokens.Matches(text).Cast<Match>().Select(m => m.Value))
            {
                if (!split && Regex.IsMatch(t, "^[\u4e00-\u9fa5]"))
                {
                    units.AddRange(t.Select(c => c.ToString()));
                }
                else
                {
                    units.Add(t);
                }
            }
            List<KeyValuePair<string, List<string>>> words = new List<KeyValuePair<string, List<string>>>();
            for (int i = 0; i < units.Count;)
            {
                int n = Math.Min(units.Count - i, MaxZhChars);
                List<string> tar = null;
                for (; n > 0; n--)
                {
                    string w = string.Concat(units.GetRange(i, n));
                    if (w.Length <= MaxZhChars && ZhEn.TryGetValue(w, out tar) || n == 1)
                    {
                        break;
                    }
                }
                words.Add(new KeyValuePair<string, List<string>>(string.Concat(units.GetRange(i, n)), tar));
                i += n;
            }
            return words;
        }

        /// <summary>The segment server: text is "source=MMSEG"; the reply carries the words split by spaces.</summary>
        static string Segment(string text)
        {
            if (text == null)
            {
                return null;
            }
            text = Regex.Replace(text, "=MMSEG$", "");
            return "{\"mmseg\": \"" + string.Join(" ", MatchZh(text, false).Select(w => w.Key)) + "=MMSEG\"}";
        }

        /// <summary>
        /// The MaxMatch server. _dbBase names the pair (EC.. English to Chinese, CE.. Chinese to English; the other
        /// pairs have no dictionary here). Reply: "_result" in Base64, a tab, then Base64 of the LZO1X-compressed,
        /// NUL-ended UTF-8 JSON [[{"src","level","tar"}],...] followed by its length in KiB (4 bytes, little-endian),
        /// the frame LZOCompressor.Decompress reads. tar holds the translations ended by \u0006, or nil\bnil\bnil.
        /// </summary>
        static string MaxMatch(string dbBase, string src, bool split)
        {
            dbBase = dbBase ?? "";
            List<KeyValuePair<string, List<string>>> words;
            if (dbBase.StartsWith("EC"))
            {
                words = MatchEn(src ?? "");
            }
            else if (dbBase.StartsWith("CE"))
            {
                words = MatchZh(src ?? "", split);
            }
            else
            {
                words = Tokens.Matches(src ?? "").Cast<Match>().Select(m => new KeyValuePair<string, List<string>>(m.Value, null)).ToList();
            }
            BsonArray arr = new BsonArray();
            foreach (KeyValuePair<string, List<string>> w in words)
            {
                string level = Regex.IsMatch(w.Key, @"^\w") ? "normal" : "stopwd";
                string tar = w.Value == null ? NoTar : string.Concat(w.Value.Select(t => t + "\u0006"));
                arr.Add(new BsonArray { new BsonDocument { { "src", w.Key }, { "level", level }, { "tar", tar } } });
            }
            byte[] data = Encoding.UTF8.GetBytes(arr.ToJson() + "\0");
            byte[] dst = new byte[data.Length + data.Length / 16 + 64 + 3];
            int dstLen = 0;
            if (compress(data, data.Length, dst, ref dstLen, new byte[1024000]) != 0)
            {
                throw new InvalidOperationException("LZO compression failed");
            }
            byte[] frame = new byte[dstLen + 4];
            Array.Copy(dst, frame, dstLen);
            Array.Copy(BitConverter.GetBytes((data.Length + 1023) / 1024), 0, frame, dstLen, 4);
            return "X3Jlc3VsdA==\t" + Convert.ToBase64String(frame);
        }

        /// <summary>The word's root: irregular.txt, else the first inflection-stripped form found in dict.txt, else the word.</summary>
        static string Root(string word)
        {
            string w = word.ToLowerInvariant(), root;
            if (Irregular.TryGetValue(w, out root) || EnZh.ContainsKey(w))
            {
                return root ?? w;
            }
            string[][] rules = { new[] { "ies", "y" }, new[] { "ied", "y" }, new[] { "ier", "y" }, new[] { "iest", "y" }, new[] { "es", "" }, new[] { "s", "" },
                                 new[] { "ed", "" }, new[] { "ed", "e" }, new[] { "ing", "" }, new[] { "ing", "e" }, new[] { "er", "" }, new[] { "est", "" } };
            foreach (string[] r in rules.Where(r => w.Length > r[0].Length + 1 && w.EndsWith(r[0])))
            {
                string stem = w.Substring(0, w.Length - r[0].Length);
                // A doubled final consonant (running, stopped) is undoubled.
                foreach (string c in new[] { stem + r[1], stem.Length > 2 && stem[stem.Length - 1] == stem[stem.Length - 2] ? stem.Substring(0, stem.Length - 1) : null })
                {
                    if (c != null && EnZh.ContainsKey(c))
                    {
                        return c;
                    }
                }
            }
            return w;
        }

        /// <summary>The text followed by the root of each of its words.</summary>
        static string RootWords(string text)
        {
            return (text + " " + string.Join(" ", Tokens.Matches(text).Cast<Match>().Where(m => Regex.IsMatch(m.Value, "^[A-Za-z]")).Select(m => Root(m.Value)))).Trim();
        }

        /// <summary>sentences.txt (lan, source, translation): those of the pair that hold q on either side, from start, at most max (8 if not given).</summary>
        static string Sentences(string lan, string q, string start, string max)
        {
            int from, count;
            BsonArray arr = new BsonArray();
            foreach (string[] f in ReadData("sentences.txt", 3).Where(f => f[0] == lan && (f[1].IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0 || f[2].Contains(q)))
                .Skip(int.TryParse(start, out from) ? from : 0).Take(int.TryParse(max, out count) ? count : 8))
            {
                arr.Add(new BsonDocument { { "src", f[1] }, { "tar", f[2] } });
            }
            return arr.ToJson();
        }
        #endregion

        #region Update
        /// <summary>The files of update/ named "type_version.ext", with their versions.</summary>
        static Dictionary<string, Version> UpdateFiles(string type)
        {
            Dictionary<string, Version> files = new Dictionary<string, Version>();
            string dir = Path.Combine(DataDir, "update");
            foreach (string f in Directory.Exists(dir) ? Directory.GetFiles(dir, (type ?? "") + "_*") : new string[0])
            {
                Version v;
                if (Version.TryParse(Path.GetFileNameWithoutExtension(f).Substring((type ?? "").Length + 1), out v))
                {
                    files[f] = v;
                }
            }
            return files;
        }

        static string LatestVersion(string type)
        {
            KeyValuePair<string, Version> latest = UpdateFiles(type).OrderByDescending(f => f.Value).FirstOrDefault();
            if (latest.Key == null)
            {
                return null;
            }
            using (MD5 md5 = MD5.Create())
            {
                string hash = string.Concat(md5.ComputeHash(File.ReadAllBytes(latest.Key)).Select(b => b.ToString("x2")));
                return new BsonDocument { { "md5", hash }, { "ver", latest.Value.ToString() } }.ToJson();
            }
        }
        #endregion

        #region Cloud sync
        static string Soap(string envelope)
        {
            XmlDocument xml = new XmlDocument { XmlResolver = null };
            xml.LoadXml(envelope);
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(xml.GetElementsByTagName("strIn")[0].InnerText));
            string reply = Convert.ToBase64String(Encoding.UTF8.GetBytes(Sync(BsonDocument.Parse(json)).ToJson()));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                   "<soap:Body><fenbeviaSyncResponse><return>" + reply + "</return></fenbeviaSyncResponse></soap:Body></soap:Envelope>";
        }

        /// <summary>
        /// The sync call (SOAP action fenbeviaSync; strIn and the reply are Base64 of UTF-8 JSON). Values are strings.
        /// Request: {"account", "kind": "0" terms | "1" sentences, "all": "1" to get every library of that kind,
        ///   "libs": [{"Name", "Note", "SrcLanNo", "TarLanNo", "Time": the "time" of this library's last sync ("" never),
        ///             "entries": [{"Src", "Tar", "Status": "0" | "1" deleted}] changed here since then}]}.
        /// The store (sync/account.json) keeps each account's libraries by kind and name, and their entries by
        /// source and translation, each stamped with the time it reached the store.
        /// Reply: {"time": now (yyyyMMddHHmmss), "libs": every library sent (and with "all", every other one of that kind),
        ///   in the same layout, with the entries stamped at or after the library's Time}.
        /// </summary>
        static BsonDocument Sync(BsonDocument req)
        {
            string account = req["account"].ToString(), kind = req["kind"].ToString();
            string file = Path.Combine(DataDir, "sync", Regex.Replace(account, @"[^\w.@-]", "_") + ".json");
            string now = DateTime.Now.ToString("yyyyMMddHHmmss");
            BsonArray replyLibs = new BsonArray();
            lock (Lock)
            {
                BsonDocument store = File.Exists(file) ? BsonDocument.Parse(File.ReadAllText(file, Encoding.UTF8)) : new BsonDocument("libs", new BsonArray());
                BsonArray libs = store["libs"].AsBsonArray;
                Dictionary<string, string> since = new Dictionary<string, string>();
                foreach (BsonDocument lib in req["libs"].AsBsonArray)
                {
                    string name = lib["Name"].ToString();
                    BsonDocument stored = libs.Cast<BsonDocument>().FirstOrDefault(l => l["Type"] == kind && l["Name"] == name);
                    if (stored == null)
                    {
                        libs.Add(stored = new BsonDocument { { "Type", kind }, { "Name", name }, { "entries", new BsonArray() } });
                    }
                    foreach (string key in new[] { "Note", "SrcLanNo", "TarLanNo" })
                    {
                        if (lib.Contains(key) || !stored.Contains(key))
                        {
                            stored[key] = lib.GetValue(key, "").ToString();
                        }
                    }
                    BsonArray entries = stored["entries"].AsBsonArray;
                    foreach (BsonDocument e in lib["entries"].AsBsonArray)
                    {
                        BsonDocument old = entries.Cast<BsonDocument>().FirstOrDefault(x => x["Src"] == e["Src"].ToString() && x["Tar"] == e["Tar"].ToString());
                        if (old != null)
                        {
                            entries.Remove(old);
                        }
                        entries.Add(new BsonDocument { { "Src", e["Src"].ToString() }, { "Tar", e["Tar"].ToString() }, { "Status", e.GetValue("Status", "0").ToString() }, { "Time", now } });
                    }
                    since[name] = lib.GetValue("Time", "").ToString();
                }
                bool all = req.GetValue("all", "0").ToString() == "1";
                foreach (BsonDocument lib in libs.Cast<BsonDocument>().Where(l => l["Type"] == kind && (all || since.ContainsKey(l["Name"].ToString()))))
                {
                    string from;
                    since.TryGetValue(lib["Name"].ToString(), out from);
                    BsonDocument reply = new BsonDocument { { "Name", lib["Name"] }, { "Note", lib["Note"] }, { "SrcLanNo", lib["SrcLanNo"] }, { "TarLanNo", lib["TarLanNo"] } };
                    reply["entries"] = new BsonArray(lib["entries"].AsBsonArray.Cast<BsonDocument>().Where(e => string.CompareOrdinal(e["Time"].ToString(), from ?? "") >= 0)
                        .Select(e => new BsonDocument { { "Src", e["Src"] }, { "Tar", e["Tar"] }, { "Status", e["Status"] } }));
                    replyLibs.Add(reply);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, store.ToJson());
            }
            return new BsonDocument { { "time", now }, { "libs", replyLibs } };
        }
        #endregion
    }
}
