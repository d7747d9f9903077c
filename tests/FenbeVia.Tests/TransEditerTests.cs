/*
 * Drives the document engine end to end through xUnit. A class fixture hosts the translation
 * service on a loopback net.tcp port, keeps its directories in a fresh temporary folder and wires
 * the add-in globals to a client for it. It also offers helpers that open a text as a new document
 * and that create and select a library of term or sentence pairs. The fixture is built once and
 * shared by every test in TransEditerTests, so libraries, selections and filters set by one test
 * stay in the service for the next. Each test therefore opens its own document and selects its own
 * library before relying on lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using FenbeVia.ServiceReference;
using MongoDB.Bson;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace FenbeVia.Tests
{
    /// <summary>
    /// Word (the stand-in) with the add-in loaded, as Word loads it once, and the service hosted on
    /// a free loopback port with its AppDirectory and database in a temporary folder.
    /// </summary>
    public class AddInFixture : IDisposable
    {
        public readonly string Folder;
        public readonly Word.Application App = new Word.Application();
        private readonly ServiceHost Host;

        public AddInFixture()
        {
            // A new folder per fixture; the trailing separator lets later paths be built by plain
            // concatenation, as in Folder + "db".
            Folder = Path.Combine(Path.GetTempPath(), "FenbeVia.Tests." + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Folder);
            // Set before the host opens, so the service and its database work inside the folder
            // that Dispose removes.
            EltaRa.CommonUtils.AppDirectory = Folder;
            EltaRa.CommonUtils.DBaseDirectory = Folder + "db" + Path.DirectorySeparatorChar;
            // Port 0 lets the OS pick a free port, which is read and then released so the service
            // host can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = string.Format("net.tcp://localhost:{0}/KoalaService", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            Host = new ServiceHost(typeof(EltaRa.KoalaService));
            // Host and client both take their binding from Binding(), so the two ends agree on no
            // security and the raised size limits.
            Host.AddServiceEndpoint(typeof(EltaRa.IKoalaService), Binding(), address);
            Host.Open();
            // What the add-in's Initialize sets, without its visual styles, which Mono's Windows Forms
            // can't set up without a display.
            ThisAddIn addIn = new ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), App);
            addIn.Application = App;
            Globals.ThisAddIn = addIn;
            // The engine and SelectLib reach the service through this client in Globals.
            Globals.ThisAddIn.client = new KoalaServiceClient(Binding(), new EndpointAddress(address));
        }

        private static NetTcpBinding Binding()
        {
            // Limits are raised to int.MaxValue so that whole-document messages and long strings
            // are not rejected by the default quotas.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            return binding;
        }

        /// <summary>A new document file with the text, opened by a new engine.</summary>
        public TransEditer Open(string text)
        {
            string path = Folder + Guid.NewGuid().ToString("N") + ".docx";
            // The text is written as plain text under a .docx name and handed to OpenDocument;
            // each call gets a new file and a new engine, so tests never share a document.
            File.WriteAllText(path, text);
            TransEditer editer = new TransEditer();
            editer.OpenDocument(path);
            return editer;
        }

        /// <summary>A new library of the type (0 terms, 1 sentences) holding the pairs, selected in the service.</summary>
        public void SelectLib(int type, params string[] pairs)
        {
            KoalaServiceClient client = Globals.ThisAddIn.client;
            // A uniquely named library; 1033 and 2052 are the LangType codes for English and
            // simplified Chinese.
            int lib = client.AddLib("lib" + Guid.NewGuid().ToString("N"), "", type, 0, 1033, 2052);
            // Pairs are read as source, target, source, target…; an odd count throws on the
            // missing last target.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                client.AddTrans(new BsonDocument { { "Src", pairs[i] }, { "Tar", pairs[i + 1] }, { "LibID", lib.ToString() }, { "Type", type.ToString() } }.ToJson());
            }
            client.SetSelLib(type, lib.ToString());
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed so that a folder still in use cannot fail the run.
            try
            {
                Host.Close();
                Directory.Delete(Folder, true);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>One test for each job of the document engine, through its own members as the ribbon and windows call them.</summary>
    public class TransEditerTests : IClassFixture<AddInFixture>
    {
        private readonly AddInFixture AddIn;

        public TransEditerTests(AddInFixture addIn)
        {
            AddIn = addIn;
        }

        private static string[] Units(TransEditer editer)
        {
            // Only bookmarks named KoalaSrc… are source units; target bookmarks are left out, and
            // each unit is shown as name:text so both are compared.
            return editer.Doc.Bookmarks.Cast<Word.Bookmark>().Where(bk => bk.Name.StartsWith("KoalaSrc")).Select(bk => bk.Name + ":" + bk.Range.Text).ToArray();
        }

        private static string Text(TransEditer editer, string name)
        {
            return editer.Doc.Bookmarks[name].Range.Text;
        }

        [Fact]
        public void OpeningCutsTheDocumentIntoSentenceUnitsAndReopeningKeepsThemWithTheirTargets()
        {
            // The empty paragraph from \r\r yields no unit, and a unit keeps the space after its
            // sentence end, so three units result.
            TransEditer editer = AddIn.Open("The cat sat. The dog ran!\r\rThird line");
            string[] units = { "KoalaSrc1:The cat sat. ", "KoalaSrc2:The dog ran!", "KoalaSrc3:Third line" };
            Assert.Equal(units, Units(editer));
            Assert.Equal(3, editer.GetTotalSrcBKNum(editer.Doc.Bookmarks));

            Assert.True(editer.SetTarText("KoalaSrc2", "狗跑了！"));
            TransEditer again = new TransEditer();
            // A second engine opened with an empty path must find the same units and, through
            // TransInfoObj, the target stored for unit 2 by its source text.
            again.OpenDocument("");
            Assert.Equal(units, Units(again));
            Assert.Equal("狗跑了！", again.TransInfoObj.SearchTarText("The dog ran!"));
        }

        [Fact]
        public void UnitsMergeWithTheNextOfTheirParagraphAndSplitAtTheCursor()
        {
            TransEditer editer = AddIn.Open("One two. Three four. Five six.\rSeven eight.");
            // Unit 1 gets a target first so that merging can be seen to drop KoalaTar1.
            editer.SetTarText("KoalaSrc1", "一二。");
            Assert.Equal("Three four. ", Text(editer, "KoalaSrc2"));

            // A cursor inside unit 1 merges it with the next unit of the same paragraph; the text
            // is unchanged, and Content.Text simply ends with the final paragraph mark.
            editer.Doc.Range(2, 2).Select();
            editer.BookmarkCombine();
            Assert.Equal("One two. Three four. ", Text(editer, "KoalaSrc1"));
            Assert.False(editer.Doc.Bookmarks.Exists("KoalaSrc2") || editer.Doc.Bookmarks.Exists("KoalaTar1"));
            Assert.Equal("One two. Three four. Five six.\rSeven eight.\r", editer.Doc.Content.Text);

            // Unit 3 is the last of its paragraph, so combining it changes nothing.
            editer.Doc.Bookmarks["KoalaSrc3"].Select();
            editer.BookmarkCombine();
            Assert.Equal("Five six.", Text(editer, "KoalaSrc3"));

            // Position 9 is just after "One two. " (nine characters), so the split gives unit 1
            // back its first sentence and names the rest KoalaSrc5, not the freed KoalaSrc2.
            editer.Doc.Range(9, 9).Select();
            editer.BookmarkSplit();
            Assert.Equal("One two. ", Text(editer, "KoalaSrc1"));
            Assert.Equal("Three four. ", Text(editer, "KoalaSrc5"));
        }

        [Fact]
        public void ExportWritesTheTargetAndTheBilingualDocumentAndLeavesTheOpenOne()
        {
            TransEditer editer = AddIn.Open("Hello. World.");
            editer.SetTarText("KoalaSrc1", "你好。");
            int open = AddIn.App.Documents.Count;

            // The extension picks the format: .docx holds the target view, .doc the bilingual
            // view, and .csv one quoted source,target line per unit with "" for no target.
            // Untranslated units keep their source in the target view.
            editer.TarExport(AddIn.Folder + "tar.docx", ViewType.Tar);
            editer.TarExport(AddIn.Folder + "bil.doc", ViewType.Bilingual);
            editer.TarExport(AddIn.Folder + "bil.csv", ViewType.Bilingual);
            Assert.Equal("你好。World.", File.ReadAllText(AddIn.Folder + "tar.docx").TrimEnd());
            Assert.Equal("Hello. 你好。World.", File.ReadAllText(AddIn.Folder + "bil.doc").TrimEnd());
            Assert.Equal(new[] { "\"Hello.\",\"你好。\"", "\"World.\",\"\"" }, File.ReadAllLines(AddIn.Folder + "bil.csv"));
            // Exporting must leave the open document's text, its active status and the number of
            // open documents unchanged.
            Assert.Equal("Hello. 你好。World.\r", editer.Doc.Content.Text);
            Assert.Same(editer.Doc, AddIn.App.ActiveDocument);
            Assert.Equal(open, AddIn.App.Documents.Count);
        }

        [Fact]
        public void AnalysisCountsTheChosenPagesMatchesByGradeAndAddingInsertsTheChosenGrades()
        {
            TransEditer editer = AddIn.Open("The quick brown fox jumps over the lazy dog. The cat sat on the mats.\r"
                + "Nothing like this is stored.\fThe quick brown fox jumps over the lazy dog.");
            AddIn.SelectLib(1, "The quick brown fox jumps over the lazy dog.", "敏捷的棕色狐狸跳过了懒狗。", "The cat sat on the mat.", "猫坐在垫子上。");
            Globals.ThisAddIn.client.SetSearchFilter(75, 15);
            // Analysis is limited to page 1, so the page-2 repeat is neither counted nor filled.
            CommonUtils.PreStartPages = 1;
            CommonUtils.PreEndPages = 1;

            List<string> changed = new List<string>();
            editer.DocStats.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            editer.PreTrans();
            Assert.Equal(new[] { "KoalaSrc1", "KoalaSrc2", "KoalaSrc3" }, editer.SrcBookNameList);
            // By grade, the fox sentence matches exactly, "mats" against the stored "mat" falls in
            // the second grade, and the unstored sentence matches nothing; WordCount holds the 9
            // and 6 words of the two matched sentences.
            Assert.Equal(new[] { 1, 1, 0, 0, 0 }, editer.SenCount);
            Assert.Equal(new[] { 9, 6, 0, 0, 0 }, editer.WordCount);

            // The chosen grade covers only the exact match, so only KoalaTar1 is filled, and the
            // chosen list is emptied afterward.
            editer.bkMoldList.Add(10);
            editer.PreAddSen();
            Assert.Equal("敏捷的棕色狐狸跳过了懒狗。", Text(editer, "KoalaTar1"));
            Assert.False(editer.Doc.Bookmarks.Exists("KoalaTar2") || editer.Doc.Bookmarks.Exists("KoalaTar4"));
            Assert.Empty(editer.bkMoldList);
            // 20 is the page-1 word total, 9 + 6 + 5, and 9 is the words now translated.
            Assert.Equal(20, editer.DocStats.TotalTransWords);
            Assert.Equal(9, editer.DocStats.TransWords);
            // The pre-translation window shows the derived counts through bindings.
            Assert.Subset(new HashSet<string>(changed), new HashSet<string> { "UnFarEastWords", "UnTransWords", "TransProgress" });
        }

        [Fact]
        public void EachCheckFindsItsFault()
        {
            TransEditer editer = AddIn.Open("Call 110 now.\rWe use machine translation.\rGood morning.\rGood morning.\rHello.\rMissing one.");
            // A term pair whose target the translation of the second sentence leaves out.
            AddIn.SelectLib(0, "machine translation", "机器翻译");
            // Each target for units 1–5 carries one fault: 119 for 110, the term left out, two
            // renderings of the repeated "Good morning.", and a far too long target for "Hello.";
            // unit 6 gets none.
            string[] targets = { "现在拨打119。", "我们用它。", "早上好。", "上午好。", "你好，很高兴见到你，今天天气真的非常不错。" };
            for (int i = 0; i < targets.Length; i++)
            {
                editer.SetTarText("KoalaSrc" + (i + 1), targets[i]);
            }

            // The checks run in this order, and their error lists are then read from static
            // members of TransEditer, not from the instance.
            editer.CheckMissingTrans();
            editer.GetTarText(editer.ExistTarBKsList);
            editer.TermChecking();
            editer.SymbolChecking();
            editer.LengthChecking();
            Assert.Equal("KoalaSrc6", Assert.Single(TransEditer.MissingTransErrors).Bk);
            Assert.Single(editer.BksList);
            Assert.Equal(5, editer.ExistTarBKsList.Count);
            // The repeated source with differing targets is reported on its second occurrence,
            // KoalaTar4.
            Assert.Equal("KoalaTar4", Assert.Single(TransEditer.SenTransErrors).Bk);
            Assert.Equal("KoalaTar2", Assert.Single(TransEditer.TermErrors).Bk);
            Assert.Equal("KoalaTar1", Assert.Single(TransEditer.SymbolErrors).Bk);
            Assert.Equal("KoalaTar5", Assert.Single(TransEditer.LengthErrors).Bk);
            Assert.Equal(6, editer.GetTotalSrcBKNum(editer.Doc.Bookmarks));
        }
    }
}
