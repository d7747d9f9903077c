using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EltaRa;
using MongoDB.Bson;
using Xunit;

namespace EltaRa.Tests
{
    /// <summary>
    /// KoalaWeb (stubs/KoalaWeb, built into bin/Debug/) on a free loopback port with a copy of its data
    /// in the service's folder, and FenbeVia.config there pointing every web address at it. Started by
    /// ServiceFixture before the service reads the file.
    /// </summary>
    public class KoalaWebProcess : IDisposable
    {
        public readonly string Url;
        public readonly string DataDir;
        private readonly Process Proc;

        public KoalaWebProcess(string appDirectory)
        {
            string bin = Bin();
            DataDir = Path.Combine(appDirectory, "web");
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "KoalaWeb"), "*", SearchOption.AllDirectories))
            {
                // Stripping the source folder prefix leaves the relative part, separator included,
                // so bin/Debug/KoalaWeb/a/b.txt becomes DataDir/a/b.txt; File.Copy throws if the
                // copy already exists, so DataDir must start empty.
                string copy = DataDir + file.Substring(Path.Combine(bin, "KoalaWeb").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            int port = FreePort();
            Url = "http://127.0.0.1:" + port;
            // appDirectory is concatenated, not combined, so it must end with a directory
            // separator; every occurrence of the fixed 8090 address in KoalaWeb's config is
            // replaced by the chosen port's URL.
            File.WriteAllText(appDirectory + "FenbeVia.config", File.ReadAllText(Path.Combine(DataDir, "FenbeVia.config")).Replace("http://127.0.0.1:8090", Url));
            // KoalaWeb takes the port and the quoted data folder as its two arguments, so it
            // serves the copied data rather than the build output.
            Proc = Start(new ProcessStartInfo(Path.Combine(bin, "KoalaWeb.exe"), port + " \"" + DataDir + "\""), port);
        }

        /// <summary>bin/Debug/ of the repository, where the programs are built.</summary>
        public static string Bin()
        {
            // Climbs parent folders until one holds FenbeVia.sln, so the tests must run from
            // somewhere inside the repository.
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(bin, "FenbeVia.sln")))
            {
                bin = Path.GetDirectoryName(bin.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Path.Combine(bin, "bin", "Debug");
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port, which is read back and
            // released for KoalaWeb to take.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Starts the program (through mono under Mono) and waits until it listens on the port.</summary>
        public static Process Start(ProcessStartInfo start, int port)
        {
            // Under Mono the executable cannot be started directly, so it becomes the first
            // argument of the mono command.
            if (Type.GetType("Mono.Runtime") != null)
            {
                start.Arguments = "\"" + start.FileName + "\" " + start.Arguments;
                start.FileName = "mono";
            }
            start.UseShellExecute = false;
            Process proc = Process.Start(start);
            // Polls up to 200 times at 100 ms, about 20 seconds; the first successful connection
            // ends the wait, and if none succeeds the process is returned anyway.
            for (int i = 0; i < 200; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return proc;
        }

        /// <summary>The text of a file that KoalaWeb writes in its data folder, waiting for it to hold the text.</summary>
        public string Record(string name, string text)
        {
            string path = Path.Combine(DataDir, name), content = "";
            // The sleep sits in the loop's step, so there are up to 100 reads about 100 ms apart.
            // The last content is returned even if it lacks the text, so the caller's
            // Assert.Contains reports what was actually written. An empty text ends the loop
            // before any read and returns an empty string.
            for (int i = 0; i < 100 && !content.Contains(text); i++, Thread.Sleep(100))
            {
                content = File.Exists(path) ? File.ReadAllText(path) : "";
            }
            return content;
        }

        public void Dispose()
        {
            // Killing an already exited process would throw, hence the check.
            if (!Proc.HasExited)
            {
                Proc.Kill();
            }
        }
    }

    /// <summary>
    /// One test per web job of the service, called through WCF, with KoalaWeb standing in for the
    /// company's servers.
    /// </summary>
    [Collection("EltaRa")]
    public class WebJobTests
    {
        private const string Account = "demo@example.com";
        private readonly ServiceFixture Service;
        private readonly IKoalaService Client;

        public WebJobTests(ServiceFixture service)
        {
            Service = service;
            Client = service.Client;
        }

        private void Login()
        {
            string info = "";
            Assert.True(Client.Login(Account, "demo123", "K001", ref info));
        }

        [Fact]
        public void LoginChecksTheAccountAndItsPassword()
        {
            string info = "";
            try
            {
                Assert.False(Client.Login(Account, "wrong", "K001", ref info));
                Assert.Equal("账号或密码错误", info);
                Assert.False(Client.IsLogined(Account, "K001"));
                // GetUserInfo answers account and name joined by a bar, and only the bar while
                // nobody is logged in.
                Assert.Equal("|", Client.GetUserInfo());

                Assert.True(Client.Login(Account, "demo123", "K001", ref info));
                Assert.True(Client.IsLogined(Account, "K001"));
                Assert.Equal(Account + "|演示用户", Client.GetUserInfo());
            }
            finally
            {
                Client.Logout();
            }
        }

        [Fact]
        public void LoginPingsTheUserServerThatTheSettingNames()
        {
            Login();
            Client.Logout();
            // The login ping is written by KoalaWeb after the call returns, so Record waits for
            // the account to appear in logins.txt; the account is a tab-separated field there.
            Assert.Contains("\t" + Account + "\t", Service.Web.Record("logins.txt", Account));
        }

        [Fact]
        public void SegmentationLooksUpEnglishAndChineseWords()
        {
            Client.SetLan(LangType.ENG, LangType.CHN);
            Assert.Equal(new[]
            {
                "I\u0001normal\u0002我\u0006\u0002FALSE", "like\u0001normal\u0002喜欢\u0006\u0002FALSE",
                "apples\u0001normal\u0002苹果\u0006\u0002FALSE", ".\u0001stopwd\u0002\u0002FALSE"
            }, Client.GetTransParticiple("I like apples."));
            try
            {
                Client.SetLan(LangType.CHN, LangType.ENG);
                Assert.Equal(new[]
                {
                    "机器翻译\u0001normal\u0002machine translation\u0006\u0002FALSE", "很\u0001normal\u0002very\u0006\u0002FALSE",
                    "有用\u0001normal\u0002useful\u0006\u0002FALSE", "。\u0001stopwd\u0002\u0002FALSE"
                }, Client.GetTransParticiple("机器翻译很有用。"));
            }
            finally
            {
                // Restores the English-to-Chinese pair so later tests see the default direction.
                Client.SetLan(LangType.ENG, LangType.CHN);
            }
        }

        [Fact]
        public void MachineTranslationIsRefusedUntilTheBalanceIsSet()
        {
            Login();
            try
            {
                Assert.Equal("0", Client.GetAutoTransBalance());
                // With a zero balance every engine in the comma list gets a row with its display
                // name and the same refusal text, in list order.
                BsonArray unpaid = ServiceFixture.Rows(Client.GetAutoTrans("I like apples.", "google,baidu"));
                Assert.Equal(new BsonArray
                {
                    new BsonDocument { { "from", "谷歌" }, { "tar", "自动翻译字数不足，请充值" } },
                    new BsonDocument { { "from", "百度" }, { "tar", "自动翻译字数不足，请充值" } }
                }, unpaid);

                using (WebClient web = new WebClient())
                {
                    // KoalaWeb's test endpoint stores a 100-word balance for the account, after
                    // which translation goes through.
                    web.UploadString(Service.Web.Url + "/test/setbalance?account=" + Uri.EscapeDataString(Account) + "&words=100", "");
                }
                BsonArray paid = ServiceFixture.Rows(Client.GetAutoTrans("I like apples.", "youdao"));
                Assert.Equal(new BsonArray { new BsonDocument { { "from", "有道" }, { "tar", "我喜欢苹果." } } }, paid);

                Client.UploadAutoTrans("I like apples.", "我喜欢吃苹果。", "youdao");
                // The upload is recorded tab-separated as source, corrected translation, engine
                // and the two language codes.
                Assert.Contains("I like apples.\t我喜欢吃苹果。\tyoudao\tENG\tCHN", Service.Web.Record("uploads.txt", "我喜欢吃苹果"));
            }
            finally
            {
                Client.Logout();
            }
        }

        [Fact]
        public void ExampleSentencesAreThoseOfThePairThatHoldTheWord()
        {
            BsonArray sentences = ServiceFixture.Rows(Client.GetBilingualSen("weather", "CE", 0, 8));
            Assert.Equal(new BsonArray { new BsonDocument { { "src", "The weather is good today." }, { "tar", "今天天气很好。" } } }, sentences);
        }

        [Fact]
        public void RootWordFollowsTheWords()
        {
            // The reply is the word followed by its root, separated by a space.
            Assert.Equal("running run", Client.GetRootWord("running"));
        }

        [Fact]
        public void FeedbackIsStoredAndAcknowledged()
        {
            Assert.True(Client.SendSuggestions("很好用", "fenbevia"));
            // KoalaWeb stores each suggestion tab-separated after the product name.
            Assert.Contains("\tfenbevia\t很好用", Service.Web.Record("feedback.txt", "很好用"));
        }

        [Fact]
        public void UpdateCheckOffersANewerVersionAndMigratesOnTheSame()
        {
            string ver = typeof(KoalaService).Assembly.GetName().Version.ToString();
            Version v = new Version(ver), newer = new Version(v.Major, v.Minor, v.Build + 10, 0);
            string update = Path.Combine(Service.Web.DataDir, "update");
            // Packages left by earlier runs are removed so only those written here are visible.
            foreach (string old in Directory.GetFiles(update))
            {
                File.Delete(old);
            }
            File.WriteAllText(Path.Combine(update, "fenbevia_" + v.Major + "." + v.Minor + "." + (v.Build + 9) + ".0.pkg"), "older");
            File.WriteAllText(Path.Combine(update, "fenbevia_" + newer + ".pkg"), "newer package");
            // An empty KoalaUpdate.exe is present in the service folder for the duration of the
            // test and deleted in finally.
            File.WriteAllText(Service.Folder + "KoalaUpdate.exe", "");
            try
            {
                string[] offer = Client.UpdateKoala().Split(' ');
                // The offer is four space-separated fields, none empty: the download URL first and
                // the offered version last.
                Assert.Equal(4, offer.Length);
                Assert.DoesNotContain("", offer);
                Assert.Equal(Service.Web.Url + "/Services/pduFileDowload?ver=" + newer + "&type=fenbevia", offer[0]);
                Assert.Equal(newer.ToString(), offer[3]);

                foreach (string old in Directory.GetFiles(update))
                {
                    File.Delete(old);
                }
                File.WriteAllText(Path.Combine(update, "fenbevia_" + ver + ".pkg"), "same");
                // A package with the running version triggers a one-off database migration; it may
                // already have run in this fixture, so either reply is accepted, and the next call
                // must report the latest version.
                Assert.Contains(Client.UpdateKoala(), new[] { "数据库更新成功", "当前已经是最新版本" });   // the migration runs once
                Assert.Equal("当前已经是最新版本", Client.UpdateKoala());
            }
            finally
            {
                File.Delete(Service.Folder + "KoalaUpdate.exe");
            }
        }

        [Fact]
        public void CloudSyncBringsAnEntryMadeInOneDatabaseIntoAnother()
        {
            Login();
            // The current database and its folder are saved because the test swaps in a second one
            // and must restore them for other tests.
            SQLiteManage first = KoalaService.KoalaDBObj;
            string firstDir = CommonUtils.DBaseDirectory;
            CallBackRecorder kbase = new CallBackRecorder();
            ISyncService sync = Service.Sync(kbase);
            // A second client id sets the sync service up as another machine whose callbacks are
            // captured by the recorder.
            sync.Initialize("K002");
            // A fresh GUID makes the library name unique across runs, so the row can be matched by
            // name.
            string name = "cloud" + Guid.NewGuid().ToString("N");
            try
            {
                int lib = Service.NewLib(0, name);
                Service.AddEntry(lib, "cloud term", "云术语", 0);
                sync.SyncLib(lib.ToString(), 1);
                // The upload is stored by KoalaWeb asynchronously, so this waits until the
                // account's sync file holds the term before the second database pulls it.
                Service.Web.Record(Path.Combine("sync", Account + ".json"), "云术语");

                // Another machine's store: a new database, synced with every library of the account.
                CommonUtils.DBaseDirectory = Service.Folder + "db2" + Path.DirectorySeparatorChar;
                KoalaService.KoalaDBObj = new SQLiteManage();
                sync.SyncAll52yee((int)SQLiteManage.SyncRangeType.All, (int)SQLiteManage.SyncRangeType.None);
                // A full sync reports RefreshLib first, then RefreshLibDataNum whose second
                // space-separated field is the library id in the new database.
                Assert.StartsWith("RefreshLib ", kbase.Next());
                string num = kbase.Next();
                Assert.StartsWith("RefreshLibDataNum ", num);
                // Joins term rows to their library and text and keeps those whose ID equals the id
                // from the callback; exactly one row must arrive, marked as synced.
                BsonDocument[] rows = Service.Where(
                    "SELECT Info.ID, Info.Name, Info.Sync, Data.Src, Data.Tar FROM TransTerm t JOIN Info ON Info.ID = t.InfoID JOIN Data ON Data.ID = t.DataID",
                    "ID", num.Split(' ')[1]);
                Assert.Equal(new[] { new BsonDocument { { "ID", num.Split(' ')[1] }, { "Name", name }, { "Sync", "1" }, { "Src", "cloud term" }, { "Tar", "云术语" } } }, rows);
            }
            finally
            {
                KoalaService.KoalaDBObj = first;
                CommonUtils.DBaseDirectory = firstDir;
                sync.CloseCallBack("K002");
                Client.Logout();
            }
        }
    }
}
