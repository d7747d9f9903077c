/*
 * Runs each local job of the service through the WCF client of the shared ServiceFixture, so every
 * test works against one hosted service and one database in a temporary folder, and sees rows that
 * other tests left there. Libraries and entries are made with the fixture's NewLib and AddEntry,
 * which give unique names by default. Results are checked from the JSON the service returns,
 * parsed by Rows, or by reading tables back with raw SQL through Where. The current document, its
 * selected libraries, the search filter and the login are shared service state, so tests set them
 * first and some put them back at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using EltaRa;
using MongoDB.Bson;
using Xunit;

namespace EltaRa.Tests
{
    /// <summary>
    /// One test per local job of the service, called through WCF as the clients call it.
    /// </summary>
    [Collection("EltaRa")]
    public class LocalJobTests
    {
        /// <summary>
        /// One fixture serves every class of the "EltaRa" collection, so tests here never assume an
        /// empty store and match their own rows by ID.
        /// </summary>
        private readonly ServiceFixture Service;
        private readonly IKoalaService Client;

        /// <summary>
        /// xUnit passes in the collection's single ServiceFixture, and Client is its one channel,
        /// reused by every test of the class.
        /// </summary>
        public LocalJobTests(ServiceFixture service)
        {
            Service = service;
            Client = service.Client;
        }

        [Fact]
        public void EltaRaExeServesTheAddressItsConfigNames()
        {
            // A copy of the built service with its own config and port; its database goes under the
            // copy's folder, which stands in for the user's home.
            string bin = KoalaWebProcess.Bin(), folder = Path.Combine(Path.GetTempPath(), "EltaRa.Start." + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            // Only assemblies, native libraries, assembly configs and the executable are copied,
            // so any other file in the build folder stays behind.
            foreach (string file in Directory.GetFiles(bin).Where(x => x.EndsWith(".dll") || x.EndsWith(".so") || x.EndsWith(".dll.config") || x.EndsWith("EltaRa.exe")))
            {
                File.Copy(file, folder + Path.GetFileName(file));
            }
            int port = KoalaWebProcess.FreePort();
            // The copy gets a free port in place of the built address, so it cannot clash with a
            // service already listening there; if that address text is absent, the copy keeps the
            // built address and the client below cannot reach it.
            File.WriteAllText(folder + "EltaRa.exe.config", File.ReadAllText(Path.Combine(bin, "EltaRa.exe.config")).Replace("localhost:4394", "localhost:" + port));
            ProcessStartInfo start = new ProcessStartInfo(folder + "EltaRa.exe");
            // HOME and XDG_CONFIG_HOME both point into the copy's folder, which is why the
            // reported database directory must start with that folder.
            start.EnvironmentVariables["HOME"] = folder;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = folder + ".config";
            Process proc = KoalaWebProcess.Start(start, port);
            try
            {
                // This is a separate channel to the started executable's port; the fixture's
                // Client talks to the in-process host, not to this copy.
                IKoalaService client = new ChannelFactory<IKoalaService>(ServiceFixture.Binding(), "net.tcp://localhost:" + port + "/KoalaService").CreateChannel();
                Assert.StartsWith(folder, client.GetDBaseDirectory());
                // The first start writes the default settings, every language pair's match server among them.
                Assert.Contains("_dbBase=KC", client.GetConfigValue("TransKernel/KCMatch", ""));
            }
            finally
            {
                proc.Kill();
                // WaitForExit comes before the delete so the process is gone before its folder is
                // removed, and the finally block does this even when an assertion fails.
                proc.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CallbacksCarryTheLoginBroadcastAndRefreshesToTheRegisteredApps()
        {
            // The two recorders stand for two client apps. Each Sync session registers under its
            // own ID through Initialize, and each callback it receives is queued in its recorder,
            // where Next reads the callbacks in order.
            CallBackRecorder office = new CallBackRecorder(), kbase = new CallBackRecorder();
            ISyncService officeSync = Service.Sync(office), kbaseSync = Service.Sync(kbase);
            officeSync.Initialize("K001");
            kbaseSync.Initialize("K002");
            CommonUtils.Account = "alice";      // what a login through the web leaves behind
            CommonUtils.UserName = "Alice";
            try
            {
                // SyncLogin is expected to broadcast the account and name set just above to both
                // sessions, the one that asked included, and GetUserInfo joins the two values with
                // a bar.
                kbaseSync.SyncLogin();
                Assert.Equal("Login alice Alice", office.Next());
                Assert.Equal("Login alice Alice", kbase.Next());
                Assert.Equal("alice|Alice", Client.GetUserInfo());

                // The library is made the default term library, so RefreshDelLib is expected to
                // report it as selected (True). The queues are read in order, so the later Next
                // calls also require each refresh to reach only the session that sent it: a copy
                // in the other queue would come out where RefreshLibDataNum or Logout is expected.
                int lib = Service.NewLib(0);
                Client.SetSelDefLib(0, lib);
                officeSync.RefreshDelLib(lib.ToString());
                Assert.Equal("RefreshDelLib " + lib + " True", office.Next());
                kbaseSync.RefreshLibDataNum(lib, 0);
                Assert.Equal("RefreshLibDataNum " + lib + " 0", kbase.Next());

                officeSync.SyncLogout();
                Assert.Equal("Logout", office.Next());
                Assert.Equal("Logout", kbase.Next());
            }
            finally
            {
                // Cleanup sits in finally so that a failed assertion leaves no logged-in user or
                // open session behind for later tests on the shared service.
                Client.Logout();
                officeSync.CloseCallBack("K001");
                kbaseSync.CloseCallBack("K002");
            }
            Assert.Equal("|", Client.GetUserInfo());
            // Once kbase's session is closed, a refresh it sends must not come back; Next waits
            // one second and gives null.
            kbaseSync.RefreshLibDataNum(1, 1);
            Assert.Null(kbase.Next(1000));
        }

        [Fact]
        public void SettingsAreKeptInTheConfigFileOfTheAppDirectory()
        {
            Assert.Equal(Service.Folder, Client.GetAppDirectory());
            Assert.Equal(Service.Folder + "db" + Path.DirectorySeparatorChar, Client.GetDBaseDirectory());
            // SetConfigValue writes through to FenbeVia.config in the app directory, so the new
            // value is both read back by the service and found as an XML element in the file.
            Assert.True(Client.SetConfigValue("HotKeys/TWLeftMove", "Ctrl+Q"));
            Assert.Equal("Ctrl+Q", Client.GetConfigValue("HotKeys/TWLeftMove", "Ctrl+J"));
            Assert.Contains("<TWLeftMove>Ctrl+Q</TWLeftMove>", File.ReadAllText(Service.Folder + "FenbeVia.config"));
            // The file already holds 13, so the stored value wins over the passed default of 12.
            // The passed default comes back only for a missing key, as NoSuchFlag's false shows.
            Assert.Equal("13", Client.GetConfigValue("TransKernel/FontSize", "12"));
            Assert.False(Client.GetConfigBool("Trans/NoSuchFlag", false));
            Assert.True(Client.SetConfigValue("AutoLogin", "true"));
            Assert.True(Client.GetConfigBool("AutoLogin", false));
        }

        [Fact]
        public void RawSqlRunsOnTheStoreAndGivesRowsOfStrings()
        {
            // Execute returns the number of rows affected, here the one inserted row.
            Assert.Equal(1, Client.Execute("INSERT INTO Field(Name, Note) VALUES('raw field', 'by SQL')"));
            BsonArray rows = ServiceFixture.Rows(Client.Search("SELECT ID, Name, Note FROM Field WHERE Name = 'raw field'"));
            Assert.Single(rows);
            Assert.Equal("by SQL", rows[0]["Note"].AsString);
            // Every column comes back as a string, the numeric ID included. This is why the tests
            // compare IDs through ToString or parse them.
            Assert.True(rows[0]["ID"].IsString);
            Assert.Equal(1, Client.GetCount("SELECT ID FROM Field WHERE Name = 'raw field'"));

            BsonArray lans = ServiceFixture.Rows(Client.Search("SELECT No, NameCH, Abbr FROM Lan"));
            // Lan is expected to hold one row per LangType member, one of which is 1033 with the
            // abbreviation ENG.
            Assert.Equal(Enum.GetValues(typeof(LangType)).Length, lans.Count);
            Assert.Contains(lans, x => x["No"] == "1033" && x["Abbr"] == "ENG");
            // Info rows 1 and 2 are expected to exist before any test adds a library, with Type 1
            // and 0 and Author system.
            BsonArray defaults = ServiceFixture.Rows(Client.Search("SELECT ID, Type, Author FROM Info WHERE ID IN (1, 2) ORDER BY ID"));
            Assert.Equal(new[] { "1", "0" }, defaults.Select(x => x["Type"].AsString));
            Assert.All(defaults, x => Assert.Equal("system", x["Author"].AsString));
        }

        [Fact]
        public void FieldsAreAddedRenamedAndDeletedWithTheirLibraries()
        {
            int field = Client.AddField("law", "legal texts");
            Assert.True(field > 0);
            Assert.Equal(1, Client.ModifyField(field.ToString(), "law2", "contracts"));
            Assert.Equal("law2", Service.Where("SELECT ID, Name FROM Field", "ID", field)[0]["Name"].AsString);
            // The library is placed in the field. Deleting the field removes the field's row, but
            // the library is only marked, with Status 1, the same value a deleted entry gets
            // below.
            int lib = Client.AddLib("in field", "", 0, field, 1033, 2052);

            Assert.Equal(1, Client.DeleteField(field.ToString()));
            Assert.Empty(Service.Where("SELECT ID FROM Field", "ID", field));
            Assert.Equal("1", Service.Where("SELECT ID, Status FROM Info", "ID", lib)[0]["Status"].AsString);
        }

        [Fact]
        public void LibrariesAreAddedChangedDeletedAndMergedByName()
        {
            int lib = Service.NewLib(1);
            Assert.Equal(1, Client.ModifyLib(lib.ToString(), 1, 0, "renamed", "note", 1033, 2052, 0));
            BsonDocument row = Service.Where("SELECT ID, Name, Note, Type, Author FROM Info", "ID", lib)[0];
            Assert.Equal("renamed", row["Name"].AsString);
            Assert.Equal("1", row["Type"].AsString);
            int other = Service.NewLib(1);
            Service.AddEntry(lib, "Purged with its library.", "随库删除。", 1);
            // DeleteLib takes a comma-separated ID list and returns how many libraries it deleted.
            // Here the Info rows disappear outright, and their TransSen entries go with them.
            Assert.Equal(2, Client.DeleteLib(lib + "," + other));
            Assert.Empty(Service.Where("SELECT ID FROM Info", "ID", lib, other));
            Assert.Empty(Service.Where("SELECT InfoID FROM TransSen", "InfoID", lib));

            string name = "twin" + Guid.NewGuid().ToString("N");
            int first = Service.NewLib(0, name), second = Service.NewLib(0, name);
            Service.AddEntry(first, "kept", "保留", 0);
            string moved = Service.AddEntry(second, "moved", "移动", 0);
            // With every argument null, MergeLib merges libraries that share a name: the second
            // twin is marked with Status 1, and its term moves to the first library under the same
            // entry ID.
            Client.MergeLib(null, null, null, null, null);
            Assert.Equal("1", Service.Where("SELECT ID, Status FROM Info", "ID", second)[0]["Status"].AsString);
            Assert.Equal(first.ToString(), Service.Where("SELECT ID, InfoID FROM TransTerm", "ID", moved)[0]["InfoID"].AsString);
        }

        [Fact]
        public void EntriesAreAddedChangedAndDeleted()
        {
            int lib = Service.NewLib(0);
            // The source is trimmed when stored, so adding the pair again without the spaces
            // returns the existing entry's ID instead of making a new one.
            string id = Service.AddEntry(lib, " Neural Network ", "神经网络", 0);
            Assert.NotEqual("", id);
            Assert.Equal(id, Service.AddEntry(lib, "Neural Network", "神经网络", 0));
            BsonDocument data = Service.Where(
                "SELECT TransTerm.ID AS ID, Src, SrcLanNo, TarLanNo, SrcHashCode FROM Data INNER JOIN TransTerm ON TransTerm.DataID = Data.ID", "ID", id)[0];
            Assert.Equal("Neural Network", data["Src"].AsString);
            Assert.Equal("1033", data["SrcLanNo"].AsString);
            List<int> codes = new List<int>();
            // The stored SrcHashCode must be one of the codes MaxMatchingCode gives for the
            // lowercased source, so the stored hash does not depend on the case in which the
            // source was typed.
            CommonUtils.MaxMatchingCode("neural network", ref codes, 1, 15);
            Assert.Contains(int.Parse(data["SrcHashCode"].AsString), codes);

            // ModifyTrans returns the entry's ID on success. DeleteTrans then only marks the row
            // with Status 1, so it can still be read back.
            Assert.Equal(int.Parse(id), Client.ModifyTrans(id, "neural net", "神经网", lib.ToString(), 0));
            Assert.Equal("neural net", Service.Where(
                "SELECT TransTerm.ID AS ID, Src FROM Data INNER JOIN TransTerm ON TransTerm.DataID = Data.ID", "ID", id)[0]["Src"].AsString);
            Assert.True(Client.DeleteTrans(id, lib.ToString(), 0));
            Assert.Equal("1", Service.Where("SELECT ID, Status FROM TransTerm", "ID", id)[0]["Status"].AsString);
        }

        [Fact]
        public void TermLookupFindsTheSelectedLibrariesTermsInASentence()
        {
            // GetDoc picks the document whose library selection SetSelLib sets. Only lib's term is
            // found, even though its case differs from the sentence, while the unselected
            // library's phrase in the same sentence is missed.
            Client.GetDoc("terms.docx");
            int lib = Service.NewLib(0), unselected = Service.NewLib(0);
            Service.AddEntry(lib, "Machine Translation", "机器翻译", 0);
            Service.AddEntry(unselected, "every day", "每天", 0);
            Client.SetSelLib(0, lib.ToString());

            BsonArray terms = ServiceFixture.Rows(Client.AnalyseTerm("We use machine translation every day."));
            BsonDocument term = Assert.Single(terms).AsBsonDocument;
            Assert.Equal("机器翻译", term["Tar"].AsString);
            Assert.Equal(lib.ToString(), term["InfoID"].AsString);
            // A sentence without matches gives the empty JSON array, not null.
            Assert.Equal("[]", Client.AnalyseTerm("Nothing to find here."));
        }

        [Fact]
        public void MemorySearchFindsSimilarSentencesAndFiltersThemByMatch()
        {
            Client.GetDoc("memory.docx");
            int lib = Service.NewLib(1);
            Service.AddEntry(lib, "The quick brown fox jumps over the lazy dog.", "敏捷的棕色狐狸跳过了懒狗。", 1);
            Service.AddEntry(lib, "A fox is an animal.", "狐狸是一种动物。", 1);
            Client.SetSelLib(1, lib.ToString());
            // With a filter of 75, only hits with a Degree of at least 75 are kept, so the short
            // fox sentence is dropped; with 0, both come back, sorted by falling Degree.
            Client.SetSearchFilter(75, 15);

            BsonArray found = ServiceFixture.Rows(Client.SearchEx("The quick brown fox jumps over a lazy dog", 2, true, "K001"));
            BsonDocument hit = Assert.Single(found).AsBsonDocument;
            Assert.Equal("敏捷的棕色狐狸跳过了懒狗。", hit["Tar"].AsString);
            Assert.True(hit["Degree"].AsInt32 >= 75);

            Client.SetSearchFilter(0, 15);
            found = ServiceFixture.Rows(Client.SearchEx("The quick brown fox jumps over a lazy dog", 2, true, "K001"));
            Assert.Equal(2, found.Count);
            Assert.True(found[0]["Degree"].AsInt32 > found[1]["Degree"].AsInt32);
            // The filter is shared service state, so it is put back to 75 for later searches.
            Client.SetSearchFilter(75, 15);
        }

        [Fact]
        public void WebChosenWordsAreRememberedSortedFirstAndForgotten()
        {
            int id = Client.InsertSelectedWord("bank", "银行");
            Assert.True(id > 0);
            // Inserting the same pair twice returns the first ID. SortTrans moves a remembered
            // target to the front and keeps the others in their given order, so the sorted list is
            // 银行, 河岸, 堤. Once the word is deleted, the list comes back unchanged.
            Assert.Equal(id, Client.InsertSelectedWord("bank", "银行"));
            Assert.Equal(new List<string> { "银行", "河岸", "堤" }, Client.SortTrans(new List<string> { "河岸", "堤", "银行" }));

            Assert.Equal(1, Client.DeleteWebTarWord("bank", "银行"));
            Assert.Equal(0, Client.GetCount("SELECT ID FROM WebWord WHERE Src = 'bank'"));
            Assert.Equal(new List<string> { "河岸", "堤", "银行" }, Client.SortTrans(new List<string> { "河岸", "堤", "银行" }));
        }

        [Fact]
        public void PreTranslationItemsAreTheLibrarysSourcesInTheText()
        {
            int lib = Service.NewLib(0);
            Service.AddEntry(lib, "Word add-in", "Word加载项", 0);
            Service.AddEntry(lib, "ribbon", "功能区", 0);
            Service.AddEntry(lib, "task pane", "任务窗格", 0);
            BsonArray items = ServiceFixture.Rows(Client.GetPreTransData("The word add-in has a Ribbon.", lib));
            // Each library source found in the text is returned whatever its case, and the absent
            // "task pane" is left out. Sorting by length only makes the check independent of the
            // order the service returns.
            Assert.Equal(new[] { "Word add-in", "ribbon" }, items.Select(x => x.AsString).OrderByDescending(x => x.Length));
        }

        [Fact]
        public void EachDocumentKeepsItsLanguagesAndLibraries()
        {
            string name = "doc" + Guid.NewGuid().ToString("N") + ".docx";
            // GetDoc gives false for an unseen document, creates its Doc row and makes that row's
            // ID CommonUtils.DocID; it gives true when the document is opened again.
            Assert.False(Client.GetDoc(name));
            string docID = Service.Where("SELECT ID, Name FROM Doc", "Name", name)[0]["ID"].AsString;
            Assert.Equal(docID, CommonUtils.DocID);
            Assert.True(Client.SetLan(LangType.CHN, LangType.ENG));
            Client.SetSelLib(1, "1");
            Client.SetSelLib(0, "2,7");
            Client.SetSelDefLib(0, 7);

            // Setting the same language pair again keeps the selections. Switching to another
            // document and back restores this document's languages, selected libraries and default
            // library.
            Assert.True(Client.SetLan(LangType.CHN, LangType.ENG));
            Assert.Equal("2,7", Client.GetSelLib(0));
            Client.GetDoc("other" + name);
            Assert.True(Client.GetDoc(name));
            Assert.Equal(LangType.CHN, Client.GetSrcLan());
            Assert.Equal(LangType.ENG, Client.GetTarLan());
            Assert.Equal("1", Client.GetSelLib(1));
            Assert.Equal(7, Client.GetSelDefLib(0));
            Assert.Equal(docID, CommonUtils.DocID);

            // A different language pair starts with no selected term libraries and no default
            // library, which is reported as -1.
            Assert.True(Client.SetLan(LangType.ENG, LangType.JPN));
            Assert.Equal("", Client.GetSelLib(0));
            Assert.Equal(-1, Client.GetSelDefLib(0));
        }

        [Fact]
        public void PasswordsAreEncryptedAndDecrypted()
        {
            string crypted = Client.StringToEncrypt("s3cret pw", true);
            Assert.NotEqual("s3cret pw", crypted);
            Assert.Equal("s3cret pw", Client.StringToEncrypt(crypted, false));
            // Encrypting with true and decrypting with false must round-trip, and an empty string
            // stays empty.
            Assert.Equal("", Client.StringToEncrypt("", true));
        }
    }
}
