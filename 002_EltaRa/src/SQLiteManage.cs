using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MongoDB.Bson;

namespace EltaRa
{
    /// <summary>
    /// KoalaDB: the SQLite store of the service, KoalaDB.db under DBaseDirectory. Libraries are
    /// Info rows (Type 0 term, 1 sentence; Status 1 = deleted), grouped in Field rows; an entry is a
    /// Data pair (Src, Tar, languages, SrcHashCode) linked to a library by TransTerm or TransSen;
    /// sentences are indexed in the full-text table ViRData. Rows are returned as BsonDocuments of
    /// strings keyed by column name; null means the statement failed.
    /// </summary>
    public class SQLiteManage
    {
        /// <summary>
        /// Range of a cloud sync: Maintain keeps the one SetSyncStatus stored, None syncs nothing,
        /// Selected the libraries whose sync is on, All every library of the account. The add-in's
        /// settings send 0 (保持现状) and 1 (随心云同步).
        /// </summary>
        public enum SyncRangeType { Maintain, All, Selected, None }

        public const string DBName = "KoalaDB.db";
        private readonly object DBLock = new object();
        private SQLiteConnection Conn;

        //Lan表:语种编码、中文名称、缩写
        private static readonly object[][] Lans =
        {
            new object[] { LangType.ENG, "英语" }, new object[] { LangType.JPN, "日语" }, new object[] { LangType.KOR, "韩语" },
            new object[] { LangType.RUS, "俄语" }, new object[] { LangType.CHN, "中文" }, new object[] { LangType.DEU, "德语" },
            new object[] { LangType.FRA, "法语" }, new object[] { LangType.ESN, "西班牙语" }, new object[] { LangType.ARA, "阿拉伯语" },
            new object[] { LangType.POR, "葡萄牙语" }, new object[] { LangType.ITA, "意大利语" }
        };

        private const string Schema = @"
            CREATE TABLE IF NOT EXISTS Field(ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Note TEXT);
            CREATE TABLE IF NOT EXISTS Info(ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Note TEXT, Type INTEGER, FieldID INTEGER DEFAULT 0,
                SrcLanNo INTEGER, TarLanNo INTEGER, Status INTEGER DEFAULT 0, Author TEXT, Time TEXT, Sync INTEGER DEFAULT 0, LastSync TEXT);
            CREATE TABLE IF NOT EXISTS Data(ID INTEGER PRIMARY KEY AUTOINCREMENT, Src TEXT, Tar TEXT, SrcLanNo INTEGER, TarLanNo INTEGER, SrcHashCode INTEGER);
            CREATE INDEX IF NOT EXISTS IdxDataHash ON Data(SrcHashCode);
            CREATE TABLE IF NOT EXISTS TransTerm(ID INTEGER PRIMARY KEY AUTOINCREMENT, DataID INTEGER, InfoID INTEGER, Status INTEGER DEFAULT 0, Time TEXT, Author TEXT);
            CREATE TABLE IF NOT EXISTS TransSen(ID INTEGER PRIMARY KEY AUTOINCREMENT, DataID INTEGER, InfoID INTEGER, Status INTEGER DEFAULT 0, Time TEXT, Author TEXT);
            CREATE VIRTUAL TABLE IF NOT EXISTS ViRData USING fts4(DataID, src);
            CREATE TABLE IF NOT EXISTS Doc(ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, SrcWc INTEGER, SrcTransWc INTEGER, Pages INTEGER, Authors TEXT,
                SrcLanNo INTEGER, TarLanNo INTEGER, DefSenLibID INTEGER, DefTermLibID INTEGER, SelSenLibIDS TEXT, SelTermLibIDS TEXT, Time TEXT);
            CREATE TABLE IF NOT EXISTS Lan(ID INTEGER PRIMARY KEY AUTOINCREMENT, No INTEGER UNIQUE, NameCH TEXT, Abbr TEXT);
            CREATE TABLE IF NOT EXISTS WebWord(ID INTEGER PRIMARY KEY AUTOINCREMENT, Src TEXT, Tar TEXT, Time TEXT);";

        #region 构造
        /// <summary>
        /// Sets AppDirectory and DBaseDirectory where they are still empty, loads the config file,
        /// and opens (or creates) the database. Runs at KoalaService type-init, so it never throws.
        /// </summary>
        public SQLiteManage()
        {
            try
            {
                GetAppDirectory();
                if (string.IsNullOrEmpty(CommonUtils.DBaseDirectory))
                {
                    string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BrileNor", "FenbeVia", "database");
                    CommonUtils.DBaseDirectory = Path.Combine(root, Version) + Path.DirectorySeparatorChar;
                }
                ConfigManage.Init();
                SQLiteFunction.RegisterFunction(typeof(OrderSim));
                SQLiteFunction.RegisterFunction(typeof(Split));
                Open();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaFatal(typeof(SQLiteManage), ex);
            }
        }

        private static string Version
        {
            get { return typeof(SQLiteManage).Assembly.GetName().Version.ToString(); }
        }

        private string DBFile
        {
            get { return CommonUtils.DBaseDirectory + DBName; }
        }

        /// <summary>
        /// Opens the database file, creating the tables that are missing, the Lan rows and, in a
        /// new file, the default libraries that the config file's defaults point at (1 sentences,
        /// 2 terms).
        /// </summary>
        private void Open()
        {
            Directory.CreateDirectory(CommonUtils.DBaseDirectory);
            Conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = DBFile }.ToString());
            Conn.Open();
            Run(Schema);
            foreach (object[] lan in Lans)
            {
                Run("INSERT OR IGNORE INTO Lan(No, NameCH, Abbr) VALUES(?, ?, ?)", (int)lan[0], lan[1], lan[0].ToString());
            }
            if (Convert.ToInt64(Scalar("SELECT COUNT(*) FROM Info")) == 0)
            {
                const string DEFLIB = "INSERT INTO Info(ID, Name, Note, Type, FieldID, SrcLanNo, TarLanNo, Status, Author, Time) VALUES(?, ?, '', ?, 0, 1033, 2052, 0, 'system', ?)";
                Run(DEFLIB, 1, "默认句库", 1, Now);
                Run(DEFLIB, 2, "默认术语库", 0, Now);
            }
        }

        /// <summary>
        /// Sets CommonUtils.AppDirectory, when empty, to the folder of this program, and gives it its
        /// trailing separator.
        /// </summary>
        public string GetAppDirectory()
        {
            string dir = CommonUtils.AppDirectory;
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.GetDirectoryName(typeof(SQLiteManage).Assembly.Location);
            }
            CommonUtils.AppDirectory = dir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return CommonUtils.AppDirectory;
        }
        #endregion

        #region SQL执行
        private static string Now
        {
            get { return DateTime.Now.ToString("yyyyMMddHHmmss"); }
        }

        private SQLiteCommand Command(string sql, object[] values)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, Conn);
            if (values != null)
            {
                foreach (object value in values)
                {
                    cmd.Parameters.Add(new SQLiteParameter { Value = value });
                }
            }
            return cmd;
        }

        private int Run(string sql, params object[] values)
        {
            lock (DBLock)
            {
                using (SQLiteCommand cmd = Command(sql, values))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        private object Scalar(string sql, params object[] values)
        {
            lock (DBLock)
            {
                using (SQLiteCommand cmd = Command(sql, values))
                {
                    return cmd.ExecuteScalar();
                }
            }
        }

        private long Insert(string sql, params object[] values)
        {
            lock (DBLock)
            {
                Run(sql, values);
                return Conn.LastInsertRowId;
            }
        }

        private static string Text(object value)
        {
            if (value == null || value is DBNull)
            {
                return "";
            }
            return value is double ? ((double)value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs a query; each row becomes a BsonDocument of BsonStrings keyed by column name (NULL
        /// gives ""). The values fill the statement's ? parameters in order. Null on failure.
        /// </summary>
        public BsonArray Search(string sql, params object[] values)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return null;
            }
            try
            {
                lock (DBLock)
                {
                    using (SQLiteCommand cmd = Command(sql, values))
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        BsonArray rows = new BsonArray();
                        while (reader.Read())
                        {
                            BsonDocument row = new BsonDocument();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                if (!row.Contains(reader.GetName(i)))
                                {
                                    row.Add(reader.GetName(i), Text(reader.GetValue(i)));
                                }
                            }
                            rows.Add(row);
                        }
                        return rows;
                    }
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return null;
            }
        }

        /// <summary>
        /// Number of rows that the query gives, -1 on failure.
        /// </summary>
        public int GetCount(string sql, params object[] values)
        {
            BsonArray rows = Search(sql, values);
            return rows == null ? -1 : rows.Count;
        }

        /// <summary>
        /// Runs a statement; the number of rows changed, -1 on failure.
        /// </summary>
        public int Execute(string sql, params object[] values)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return -1;
            }
            try
            {
                return Run(sql, values);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return -1;
            }
        }

        /// <summary>
        /// The "?,?,?" list and its values for a comma-separated list of IDs.
        /// </summary>
        private static string IdList(string ids, List<object> values)
        {
            foreach (string id in ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                values.Add(long.Parse(id.Trim()));
            }
            return string.Join(",", values.Select(x => "?"));
        }

        private static string TransTable(int libType)
        {
            return libType == 0 ? "TransTerm" : "TransSen";
        }
        #endregion

        #region 域
        /// <summary>
        /// Adds a field; its ID, or -1 on failure.
        /// </summary>
        public int AddField(string name, string note)
        {
            try
            {
                return (int)Insert("INSERT INTO Field(Name, Note) VALUES(?, ?)", name, note ?? "");
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return -1;
            }
        }

        public int ModifyField(string id, string name, string note)
        {
            return Execute("UPDATE Field SET Name = ?, Note = ? WHERE ID = ?", name, note ?? "", id);
        }

        /// <summary>
        /// Deletes a field and marks the libraries in it deleted.
        /// </summary>
        public int DeleteField(string id)
        {
            if (Execute("UPDATE Info SET Status = 1 WHERE FieldID = ?", id) == -1)
            {
                return -1;
            }
            return Execute("DELETE FROM Field WHERE ID = ?", id);
        }
        #endregion

        #region 词典
        /// <summary>
        /// Adds a library owned by the current account; its ID, or -1 on failure.
        /// </summary>
        public int AddLib(string name, string note, int type, int fieldID, int srcLanNo, int tarLanNo)
        {
            try
            {
                return (int)Insert(@"INSERT INTO Info(Name, Note, Type, FieldID, SrcLanNo, TarLanNo, Status, Author, Time, Sync)
                                     VALUES(?, ?, ?, ?, ?, ?, 0, ?, ?, 0)", name, note ?? "", type, fieldID, srcLanNo, tarLanNo, CommonUtils.Account, Now);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return -1;
            }
        }

        public int ModifyLib(string id, int type, int status, string name, string note, int srcLanNo, int tarLanNo, int fieldID)
        {
            return Execute("UPDATE Info SET Type = ?, Status = ?, Name = ?, Note = ?, SrcLanNo = ?, TarLanNo = ?, FieldID = ? WHERE ID = ?",
                type, status, name, note ?? "", srcLanNo, tarLanNo, fieldID, id);
        }

        /// <summary>
        /// Purges the libraries of a comma-separated ID list with their entries (the recycle bin is
        /// ModifyLib's status 1).
        /// </summary>
        public int DeleteLib(string ids)
        {
            try
            {
                List<object> values = new List<object>();
                string idList = IdList(ids, values);
                if (Execute(string.Format("DELETE FROM TransTerm WHERE InfoID IN ({0})", idList), values.ToArray()) == -1
                    || Execute(string.Format("DELETE FROM TransSen WHERE InfoID IN ({0})", idList), values.ToArray()) == -1)
                {
                    return -1;
                }
                return Execute(string.Format("DELETE FROM Info WHERE ID IN ({0})", idList), values.ToArray());
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return -1;
            }
        }

        /// <summary>
        /// Merges same-named libraries of one type and language pair: with no givenId, every such
        /// group that the current account sees goes into its oldest library; else the libraries
        /// named givenName that givenAccout sees go into givenId. The entries move (those already in
        /// the target stay behind) and the emptied libraries are marked deleted.
        /// </summary>
        public void MergeLib(string givenId, string givenName, string givenAccout, string givenSrc, string givenTar)
        {
            const string VISIBLE = " AND Status <> 1 AND (Author IN ('system', 'bridaria', '', ?) OR Author ISNULL)";
            try
            {
                BsonArray targets;
                if (string.IsNullOrEmpty(givenId))
                {
                    targets = Search("SELECT MIN(ID) AS ID, Name, Type, SrcLanNo, TarLanNo FROM Info WHERE 1=1" + VISIBLE +
                                     " GROUP BY Name, Type, SrcLanNo, TarLanNo HAVING COUNT(ID) > 1", CommonUtils.Account);
                }
                else
                {
                    targets = Search("SELECT ID, IFNULL(?, Name) AS Name, Type, IFNULL(?, SrcLanNo) AS SrcLanNo, IFNULL(?, TarLanNo) AS TarLanNo FROM Info WHERE ID = ?",
                                     givenName, givenSrc, givenTar, givenId);
                }
                string account = string.IsNullOrEmpty(givenId) ? CommonUtils.Account : givenAccout ?? "";
                foreach (BsonDocument target in targets ?? new BsonArray())
                {
                    string[] row = target.Values.Select(x => x.AsString).ToArray();    //ID, Name, Type, SrcLanNo, TarLanNo
                    string table = TransTable(int.Parse(row[2]));
                    BsonArray others = Search("SELECT ID FROM Info WHERE Name = ? AND Type = ? AND SrcLanNo = ? AND TarLanNo = ? AND ID <> ?" + VISIBLE,
                                              row[1], row[2], row[3], row[4], row[0], account);
                    foreach (BsonDocument other in others ?? new BsonArray())
                    {
                        Execute(string.Format(@"UPDATE {0} SET InfoID = ? WHERE InfoID = ? AND DataID NOT IN
                                                (SELECT DataID FROM {0} WHERE InfoID = ? AND Status <> 1)", table), row[0], other["ID"].AsString, row[0]);
                        Execute("UPDATE Info SET Status = 1 WHERE ID = ?", other["ID"].AsString);
                    }
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
            }
        }

        /// <summary>
        /// After a login, gives the libraries, entries and documents that have no author the
        /// logged-in account.
        /// </summary>
        public void InitAccount()
        {
            if (string.IsNullOrEmpty(CommonUtils.Account))
            {
                return;
            }
            foreach (string table in new string[] { "Info", "TransTerm", "TransSen" })
            {
                Execute(string.Format("UPDATE {0} SET Author = ? WHERE Author = '' OR Author ISNULL", table), CommonUtils.Account);
            }
            Execute("UPDATE Doc SET Authors = ? WHERE Authors = '' OR Authors ISNULL", CommonUtils.Account);
        }
        #endregion

        #region 翻译
        /// <summary>
        /// The Data row of a pair, added when missing; SrcHashCode is the hash that
        /// CommonUtils.MaxMatchingCode gives the same text in a sentence.
        /// </summary>
        private long DataID(string src, string tar, string srcLanNo, string tarLanNo)
        {
            object id = Scalar("SELECT ID FROM Data WHERE Src = ? AND Tar = ? AND SrcLanNo = ? AND TarLanNo = ?", src, tar, srcLanNo, tarLanNo);
            if (id != null)
            {
                return Convert.ToInt64(id);
            }
            return Insert("INSERT INTO Data(Src, Tar, SrcLanNo, TarLanNo, SrcHashCode) VALUES(?, ?, ?, ?, ?)",
                src, tar, srcLanNo, tarLanNo, src.ToLower().GetHashCode());
        }

        /// <summary>
        /// Puts a sentence into the full-text table (once per Data row), as its lower-case tokens.
        /// </summary>
        private void IndexSentence(long dataID, string src)
        {
            Run("INSERT INTO ViRData(docid, DataID, src) SELECT ?, ?, ? WHERE NOT EXISTS (SELECT 1 FROM ViRData WHERE docid = ?)",
                dataID, dataID, string.Join(" ", Split.Tokens(src)), dataID);
        }

        /// <summary>
        /// Adds an entry from {"Src","Tar","LibID","Type"} (Type 0 term, else sentence; the library's
        /// type when missing) in the library's languages, by author (the current account when null).
        /// Gives the TransTerm/TransSen ID (the existing one when the entry is already there), "" on
        /// failure.
        /// </summary>
        public string AddTrans(string data, string author)
        {
            try
            {
                BsonDocument doc = BsonDocument.Parse(data);
                string src = doc["Src"].ToString().Trim(), tar = doc["Tar"].ToString().Trim();
                BsonArray lib = Search("SELECT Type, SrcLanNo, TarLanNo FROM Info WHERE ID = ? AND Status <> 1", doc["LibID"].ToString());
                if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(tar) || lib == null || lib.Count == 0)
                {
                    return "";
                }
                int type = int.Parse(doc.Contains("Type") ? doc["Type"].ToString() : lib[0]["Type"].AsString);
                string table = TransTable(type);
                lock (DBLock)
                {
                    long dataID = DataID(src, tar, lib[0]["SrcLanNo"].AsString, lib[0]["TarLanNo"].AsString);
                    object transID = Scalar(string.Format("SELECT ID FROM {0} WHERE DataID = ? AND InfoID = ? AND Status <> 1", table), dataID, doc["LibID"].ToString());
                    if (transID == null)
                    {
                        transID = Insert(string.Format("INSERT INTO {0}(DataID, InfoID, Status, Time, Author) VALUES(?, ?, 0, ?, ?)", table),
                            dataID, doc["LibID"].ToString(), Now, author ?? CommonUtils.Account);
                    }
                    if (type != 0)
                    {
                        IndexSentence(dataID, src);
                    }
                    return Text(transID);
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return "";
            }
        }

        /// <summary>
        /// Points an entry at the pair (src, tar) in library libID (its own library when empty);
        /// gives the entry's ID, -1 on failure.
        /// </summary>
        public int ModifyTrans(string id, string src, string tar, string libID, int libType)
        {
            try
            {
                string table = TransTable(libType);
                BsonArray old = Search(string.Format(@"SELECT t.InfoID, d.SrcLanNo, d.TarLanNo FROM {0} t INNER JOIN Data d ON d.ID = t.DataID
                                                        WHERE t.ID = ?", table), id);
                if (old == null || old.Count == 0)
                {
                    return -1;
                }
                lock (DBLock)
                {
                    long dataID = DataID(src.Trim(), tar.Trim(), old[0]["SrcLanNo"].AsString, old[0]["TarLanNo"].AsString);
                    Run(string.Format("UPDATE {0} SET DataID = ?, InfoID = ?, Time = ?, Author = ? WHERE ID = ?", table),
                        dataID, string.IsNullOrEmpty(libID) ? old[0]["InfoID"].AsString : libID, Now, CommonUtils.Account, id);
                    if (libType != 0)
                    {
                        IndexSentence(dataID, src.Trim());
                    }
                }
                return int.Parse(id);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return -1;
            }
        }

        /// <summary>
        /// Marks entries deleted (and stamps them, so that the cloud sync sends the deletion): ids and
        /// libIDs are comma-separated lists (libType 0 terms, else sentences). True when any entry was
        /// marked.
        /// </summary>
        public bool DeleteTrans(string ids, string libIDs, int libType)
        {
            try
            {
                List<object> values = new List<object>();
                string idList = IdList(ids, values);
                values.Insert(0, Now);
                List<object> libValues = new List<object>();
                string libList = IdList(libIDs, libValues);
                values.AddRange(libValues);
                return Execute(string.Format("UPDATE {0} SET Status = 1, Time = ? WHERE ID IN ({1}) AND InfoID IN ({2})", TransTable(libType), idList, libList), values.ToArray()) > 0;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return false;
            }
        }

        /// <summary>
        /// The sources of the library's entries that occur in the text, as a JSON array of strings.
        /// </summary>
        public string GetPreTransData(string sen, int libId)
        {
            BsonArray lib = Search("SELECT Type FROM Info WHERE ID = ? AND Status <> 1", libId);
            if (lib == null || lib.Count == 0)
            {
                return "[]";
            }
            BsonArray rows = Search(string.Format(@"SELECT DISTINCT Src FROM Data INNER JOIN {0} t ON t.DataID = Data.ID
                                                    WHERE t.InfoID = ? AND t.Status <> 1 AND instr(lower(?), lower(Src)) > 0", TransTable(int.Parse(lib[0]["Type"].AsString))), libId, sen);
            return new BsonArray((rows ?? new BsonArray()).Select(x => x["Src"])).ToJson();
        }
        #endregion

        #region web端译文
        /// <summary>
        /// Remembers a translation chosen from the web results; its ID, 0 on failure.
        /// </summary>
        public int InsertSelectedWord(string src, string tar)
        {
            try
            {
                lock (DBLock)
                {
                    if (Run("UPDATE WebWord SET Time = ? WHERE Src = ? AND Tar = ?", Now, src, tar) > 0)
                    {
                        return Convert.ToInt32(Scalar("SELECT ID FROM WebWord WHERE Src = ? AND Tar = ?", src, tar));
                    }
                    return (int)Insert("INSERT INTO WebWord(Src, Tar, Time) VALUES(?, ?, ?)", src, tar, Now);
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                return 0;
            }
        }

        /// <summary>
        /// Forgets a remembered web translation; the number of rows removed, 0 when none.
        /// </summary>
        public int DeleteWebTarWord(string src, string tar, int mode)
        {
            return Math.Max(Execute("DELETE FROM WebWord WHERE Src = ? AND Tar = ?", src, tar), 0);
        }

        /// <summary>
        /// Orders dropdown translations: those of the last term lookup first (newest first), then
        /// the remembered web translations (last chosen first), then the rest as given.
        /// </summary>
        public List<string> SortTrans(List<string> words, ref BsonArray termList)
        {
            List<string> terms = new List<string>();
            foreach (BsonValue term in termList ?? new BsonArray())
            {
                BsonValue tar;
                if (term.IsBsonDocument && term.AsBsonDocument.TryGetValue("Tar", out tar))
                {
                    terms.Add(tar.ToString());
                }
            }
            List<object> values = new List<object>(words);
            BsonArray chosen = Search(string.Format("SELECT Tar FROM WebWord WHERE Tar IN ({0}) ORDER BY Time DESC, ID DESC",
                string.Join(",", words.Select(x => "?"))), values.ToArray());
            List<string> web = (chosen ?? new BsonArray()).Select(x => x["Tar"].AsString).ToList();
            return words.OrderBy(x => terms.Contains(x) ? terms.IndexOf(x) : web.Contains(x) ? terms.Count + web.IndexOf(x) : int.MaxValue).ToList();
        }
        #endregion

        #region 数据库升级
        /// <summary>
        /// After an install: copies the database of the version that the config file names (Ver)
        /// into this version's folder, completes its tables, and records this version.
        /// </summary>
        public void UpdateDB()
        {
            try
            {
                lock (DBLock)
                {
                    string root = Path.GetDirectoryName(CommonUtils.DBaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                    string oldFile = Path.Combine(root, CommonUtils.KoalaVer, DBName);
                    if (!string.IsNullOrEmpty(CommonUtils.KoalaVer) && CommonUtils.KoalaVer != Version && File.Exists(oldFile))
                    {
                        Conn.Close();
                        File.Copy(oldFile, DBFile, true);
                        Open();
                    }
                }
                CommonUtils.KoalaVer = Version;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
            }
        }
        #endregion

        #region 心云同步
        private const string Visible = " AND Status <> 1 AND (Author IN ('system', 'bridaria', '', ?) OR Author ISNULL)";

        public bool IsSync52yee { get; set; }

        /// <summary>
        /// Period of the sync timer in ms.
        /// </summary>
        public int SyncTime { get; set; }

        /// <summary>
        /// Syncs the account's libraries of one kind (0 terms, 1 sentences) in the range with the
        /// cloud; Maintain takes the range that SetSyncStatus stored (Selected when none is).
        /// </summary>
        public void Sync52yee(SyncRangeType range, int kind)
        {
            try
            {
                if (string.IsNullOrEmpty(CommonUtils.Account))
                {
                    return;
                }
                if (range == SyncRangeType.Maintain)
                {
                    range = (SyncRangeType)int.Parse(ConfigManage.GetValue(SyncKey(kind), ((int)SyncRangeType.Selected).ToString()));
                }
                if (range == SyncRangeType.None)
                {
                    return;
                }
                BsonArray libs = Search("SELECT * FROM Info WHERE Type = ?" + Visible + (range == SyncRangeType.All ? "" : " AND Sync = 1"), kind, CommonUtils.Account);
                SyncLibs(kind, libs, range == SyncRangeType.All, null);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
            }
        }

        /// <summary>
        /// Turns one library's sync on (1, and syncs it now) or off (0). A sync in progress stops
        /// when SyncLogout sets its SyncThreadHash entry to false.
        /// </summary>
        public void SyncLib(string infoId, int sync)
        {
            try
            {
                Execute("UPDATE Info SET Sync = ? WHERE ID = ?", sync, infoId);
                BsonArray libs = Search("SELECT * FROM Info WHERE ID = ? AND Status <> 1", infoId);
                if (sync != 1 || string.IsNullOrEmpty(CommonUtils.Account) || libs == null || libs.Count == 0)
                {
                    return;
                }
                lock (CommonUtils.SyncThreadHash.SyncRoot)
                {
                    CommonUtils.SyncThreadHash[infoId] = true;
                }
                SyncLibs(int.Parse(libs[0]["Type"].AsString), libs, false, infoId);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
            }
        }

        /// <summary>
        /// Stores the sync range of terms and of sentences (Maintain leaves one as it is).
        /// </summary>
        public void SetSyncStatus(SyncRangeType term, SyncRangeType sen)
        {
            if (term != SyncRangeType.Maintain)
            {
                ConfigManage.SetValue(SyncKey(0), ((int)term).ToString());
            }
            if (sen != SyncRangeType.Maintain)
            {
                ConfigManage.SetValue(SyncKey(1), ((int)sen).ToString());
            }
        }

        private static string SyncKey(int kind)
        {
            return kind == 0 ? "Sync/TermRange" : "Sync/SenRange";
        }

        /// <summary>
        /// One sync call (layout in stubs/KoalaWeb, Sync): sends the libraries, each with the entries
        /// stamped since its last sync; adds the libraries and entries the reply brings that are
        /// missing here and marks those it brings deleted; records the reply's time as each library's
        /// last sync, and tells the clients.
        /// </summary>
        private void SyncLibs(int kind, BsonArray libs, bool all, string stopKey)
        {
            string table = TransTable(kind);
            BsonArray sent = new BsonArray();
            foreach (BsonDocument lib in libs ?? new BsonArray())
            {
                BsonArray entries = Search(string.Format(@"SELECT d.Src, d.Tar, t.Status FROM {0} t INNER JOIN Data d ON d.ID = t.DataID
                                                          WHERE t.InfoID = ? AND IFNULL(t.Time, '') >= ? ORDER BY t.ID", table), lib["ID"].AsString, lib["LastSync"].AsString);
                sent.Add(new BsonDocument { { "Name", lib["Name"] }, { "Note", lib["Note"] }, { "SrcLanNo", lib["SrcLanNo"] }, { "TarLanNo", lib["TarLanNo"] },
                                            { "Time", lib["LastSync"] }, { "entries", entries ?? new BsonArray() } });
            }
            BsonDocument reply = KoalaService.WebComObj.QuerySoapWebService(new BsonDocument
            {
                { "account", CommonUtils.Account }, { "kind", kind.ToString() }, { "all", all ? "1" : "0" }, { "libs", sent }
            });
            if (reply == null || (stopKey != null && !true.Equals(CommonUtils.SyncThreadHash[stopKey])))
            {
                return;
            }
            foreach (BsonDocument lib in reply["libs"].AsBsonArray)
            {
                BsonArray local = Search("SELECT ID FROM Info WHERE Name = ? AND Type = ?" + Visible, lib["Name"].ToString(), kind, CommonUtils.Account);
                string id = local != null && local.Count > 0 ? local[0]["ID"].AsString : null;
                if (id == null)
                {
                    id = AddLib(lib["Name"].ToString(), lib["Note"].ToString(), kind, 0, int.Parse(lib["SrcLanNo"].ToString()), int.Parse(lib["TarLanNo"].ToString())).ToString();
                    Execute("UPDATE Info SET Sync = 1 WHERE ID = ?", id);
                    CallBack(x => x.CallBack_RefreshLib(Search("SELECT * FROM Info WHERE ID = ?", id)[0].ToString()), true);
                }
                bool changed = false;
                foreach (BsonDocument entry in lib["entries"].AsBsonArray)
                {
                    string src = entry["Src"].ToString(), tar = entry["Tar"].ToString();
                    if (entry["Status"].ToString() == "1")
                    {
                        changed |= Execute(string.Format("UPDATE {0} SET Status = 1 WHERE InfoID = ? AND Status <> 1 AND DataID IN (SELECT ID FROM Data WHERE Src = ? AND Tar = ?)", table),
                                           id, src, tar) > 0;
                    }
                    else if (GetCount(string.Format("SELECT t.ID FROM {0} t INNER JOIN Data d ON d.ID = t.DataID WHERE t.InfoID = ? AND t.Status <> 1 AND d.Src = ? AND d.Tar = ?", table),
                                      id, src, tar) == 0)
                    {
                        changed |= AddTrans(new BsonDocument { { "Src", src }, { "Tar", tar }, { "LibID", id }, { "Type", kind.ToString() } }.ToJson(), CommonUtils.Account) != "";
                    }
                }
                Execute("UPDATE Info SET LastSync = ? WHERE ID = ?", reply["time"].ToString(), id);
                if (changed)
                {
                    CallBack(x => x.CallBack_RefreshLibDataNum(int.Parse(id), kind), false);
                }
            }
        }

        /// <summary>
        /// Calls the term-base manager back (and the Word add-in too when office is set); a client
        /// that is gone is skipped.
        /// </summary>
        private static void CallBack(Action<IKoalaCallBack> call, bool office)
        {
            foreach (IKoalaCallBack client in new IKoalaCallBack[] { office ? KoalaService.CallBackOfficeObj : null, KoalaService.CallBackKBaseObj })
            {
                try
                {
                    if (client != null)
                    {
                        call(client);
                    }
                }
                catch (Exception ex)
                {
                    FenbeViaLog.KoalaError(typeof(SQLiteManage), ex);
                }
            }
        }
        #endregion

        #region SQL函数
        /// <summary>
        /// OrderSim(src, text): similarity of the two texts' tokens (Dice coefficient, 0 to 1).
        /// </summary>
        [SQLiteFunction(Name = "OrderSim", Arguments = 2, FuncType = FunctionType.Scalar)]
        public class OrderSim : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                List<string> a = Split.Tokens(Text(args[0])), rest = Split.Tokens(Text(args[1]));
                int total = a.Count + rest.Count, common = a.Count(x => rest.Remove(x));
                return total == 0 ? 0.0 : 2.0 * common / total;
            }
        }

        /// <summary>
        /// Split(text, lanNo): the full-text query for the text, its tokens joined by OR. A token is
        /// a single CJK/kana/Hangul character, a number, or a run of other letters.
        /// </summary>
        [SQLiteFunction(Name = "Split", Arguments = 2, FuncType = FunctionType.Scalar)]
        public class Split : SQLiteFunction
        {
            private static readonly Regex TokenRegex = new Regex(@"[\u0800-\u9fff\uac00-\ud7ff]|[0-9]+|[^\W\d_\u0800-\u9fff\uac00-\ud7ff]+");

            public static List<string> Tokens(string text)
            {
                return TokenRegex.Matches(text.ToLower()).Cast<Match>().Select(m => m.Value).ToList();
            }

            public override object Invoke(object[] args)
            {
                return string.Join(" OR ", Tokens(Text(args[0])).Distinct().Select(x => "\"" + x + "\""));
            }
        }
        #endregion
    }
}
