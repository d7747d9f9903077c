/*
 * Checks the rules and failure paths of the store through the same shared fixture as the local job
 * tests. Bad SQL, missing rows and malformed input are expected to give empty JSON, -1, false or
 * an empty string rather than a fault over WCF. The other tests build libraries and entries,
 * select them for a document with GetDoc and SetSelLib, change or delete them, and then check that
 * term lookup, pre-translation and memory search follow. Library selections belong to the current
 * document, so each searching test first opens a document of its own.
 */
using System.Collections.Generic;
using System.Linq;
using EltaRa;
using MongoDB.Bson;
using Xunit;

namespace EltaRa.Tests
{
    /// <summary>
    /// The rules and error paths that the local jobs rest on.
    /// </summary>
    [Collection("EltaRa")]
    public class StoreRuleTests
    {
        private readonly ServiceFixture Service;
        private readonly IKoalaService Client;

        public StoreRuleTests(ServiceFixture service)
        {
            Service = service;
            Client = service.Client;
        }

        [Fact]
        public void FailedStatementsGiveEmptyResults()
        {
            Assert.Equal("[]", Client.Search("SELECT * FROM NoSuchTable"));
            Assert.Equal("[]", Client.Search(""));
            Assert.Equal(-1, Client.Execute("UPDATE NoSuchTable SET X = 1"));
            Assert.Equal(-1, Client.GetCount("SELECT FROM"));
            // DeleteLib gives -1 when its ID list holds something that is not a number.
            Assert.Equal(-1, Client.DeleteLib("1,x"));
            Assert.False(Client.DeleteTrans("x", "1", 0));
            Assert.Equal("[]", Client.AnalyseTerm(""));
            // A library ID that does not exist gives an empty array rather than an error.
            Assert.Equal("[]", Client.GetPreTransData("text", 999999));
        }

        [Fact]
        public void EntriesNeedALiveLibraryAndBothTexts()
        {
            int lib = Service.NewLib(0), deleted = Service.NewLib(0);
            Client.DeleteLib(deleted.ToString());
            // AddTrans gives the empty string instead of an ID in three cases: a deleted library,
            // a source that is only blanks, and input that is not JSON.
            Assert.Equal("", Service.AddEntry(deleted, "a", "b", 0));
            Assert.Equal("", Service.AddEntry(lib, "  ", "b", 0));
            Assert.Equal("", Client.AddTrans("{ not json"));
            // ModifyTrans gives -1 for an entry ID that does not exist.
            Assert.Equal(-1, Client.ModifyTrans("999999", "a", "b", lib.ToString(), 0));
            string id = Service.AddEntry(lib, "a", "b", 0);
            // Deleting through a library that is itself deleted fails and leaves the entry's
            // Status at 0.
            Assert.False(Client.DeleteTrans(id, deleted.ToString(), 0));
            Assert.Equal("0", Service.Where("SELECT ID, Status FROM TransTerm", "ID", id)[0]["Status"].AsString);
        }

        [Fact]
        public void DeletedEntriesAndLibrariesAreNoLongerFound()
        {
            Client.GetDoc("deleted.docx");
            int terms = Service.NewLib(0), sentences = Service.NewLib(1);
            string term = Service.AddEntry(terms, "solar panel", "太阳能板", 0);
            Service.AddEntry(sentences, "Solar panels turn light into power.", "太阳能板把光变成电。", 1);
            Client.SetSelLib(0, terms.ToString());
            Client.SetSelLib(1, sentences.ToString());
            Assert.Single(ServiceFixture.Rows(Client.AnalyseTerm("A solar panel on the roof.")));
            Assert.Single(ServiceFixture.Rows(Client.GetPreTransData("A solar panel on the roof.", terms)));
            Assert.Single(ServiceFixture.Rows(Client.SearchEx("Solar panels turn light into power", 2, true, "K001")));

            // The term is only marked deleted and the sentence library is removed, yet all three
            // lookups must then come back empty. So each lookup skips marked entries and entries
            // of removed libraries.
            Client.DeleteTrans(term, terms.ToString(), 0);
            Client.DeleteLib(sentences.ToString());
            Assert.Equal("[]", Client.AnalyseTerm("A solar panel on the roof."));
            Assert.Equal("[]", Client.GetPreTransData("A solar panel on the roof.", terms));
            Assert.Empty(ServiceFixture.Rows(Client.SearchEx("Solar panels turn light into power", 2, true, "K001")));
        }

        [Fact]
        public void MemorySearchSplitsChineseByCharacterAndIgnoresQuerySyntax()
        {
            Client.GetDoc("chinese.docx");
            // Source and target languages are swapped compared with NewLib's, so this search runs
            // on Chinese source text, and a query without spaces must still find its sentence.
            int lib = Client.AddLib("中英句库", "", 1, 0, 2052, 1033);
            Service.AddEntry(lib, "今天天气很好。", "The weather is fine today.", 1);
            Service.AddEntry(lib, "He said stop now and went home.", "他说现在停下，然后回家了。", 1);
            Client.SetSelLib(1, lib.ToString());
            Assert.Equal("The weather is fine today.", Assert.Single(ServiceFixture.Rows(Client.SearchEx("今天天气很好", 2, true, "K001")))["Tar"].AsString);
            // Quotes, a hyphen and an asterisk in the query must not break the search, so the
            // sentence is still found by its words.
            Assert.Equal("他说现在停下，然后回家了。", Assert.Single(ServiceFixture.Rows(Client.SearchEx("He said \"stop\" - now* and went home", 2, true, "K001")))["Tar"].AsString);
        }

        [Fact]
        public void OtherAppsSearchTheSharedAndOwnLibrariesButNotOtherAccounts()
        {
            int own = Service.NewLib(1), foreign = Service.NewLib(1, "library of bob");
            Service.AddEntry(own, "Tidal energy comes from the moon.", "潮汐能来自月亮。", 1);
            Service.AddEntry(foreign, "Tidal energy comes from the moon!", "潮汐能来自月球！", 1);
            // The Author is changed with raw SQL so that the second library belongs to another
            // account. A search from the other app, K002, finds the own library's sentence but not
            // that library's near twin.
            Client.Execute("UPDATE Info SET Author = 'bob' WHERE Name = 'library of bob'");
            BsonArray found = ServiceFixture.Rows(Client.SearchEx("Tidal energy comes from the moon", 0, false, "K002"));
            Assert.Contains(own.ToString(), found.Select(x => x["InfoID"].AsString));
            Assert.DoesNotContain(foreign.ToString(), found.Select(x => x["InfoID"].AsString));
        }

        [Fact]
        public void ChangedSentenceIsFoundByItsNewText()
        {
            Client.GetDoc("changed.docx");
            int lib = Service.NewLib(1);
            string id = Service.AddEntry(lib, "Old wording of the sentence.", "旧的说法。", 1);
            Client.SetSelLib(1, lib.ToString());
            // After ModifyTrans, the same entry ID is found by its new source and nothing by the
            // old one, so the search data changes along with the text.
            Client.ModifyTrans(id, "Brand new phrasing here.", "全新的说法。", lib.ToString(), 1);
            BsonDocument hit = Assert.Single(ServiceFixture.Rows(Client.SearchEx("Brand new phrasing here", 2, true, "K001"))).AsBsonDocument;
            Assert.Equal(id, hit["TransID"].AsString);
            Assert.Empty(ServiceFixture.Rows(Client.SearchEx("Old wording of the sentence", 2, true, "K001")));
        }

        [Fact]
        public void MergeIntoAGivenLibraryKeepsOnePerPair()
        {
            string name = "given" + System.Guid.NewGuid().ToString("N");
            int target = Service.NewLib(1, name), twin = Service.NewLib(1, name);
            Service.AddEntry(target, "Shared line.", "共有的句子。", 1);
            string dup = Service.AddEntry(twin, "Shared line.", "共有的句子。", 1);
            Service.AddEntry(twin, "Only in twin.", "只在副本。", 1);
            // Merging into the given target keeps one entry per pair. The duplicate pair stays in
            // the twin, the other entry moves over, the target ends with two live sentences, and
            // the twin is marked with Status 1.
            Client.MergeLib(target.ToString(), name, "", "1033", "2052");
            Assert.Equal(2, Service.Where("SELECT InfoID FROM TransSen WHERE Status <> 1", "InfoID", target).Length);
            Assert.Equal(twin.ToString(), Service.Where("SELECT ID, InfoID FROM TransSen", "ID", dup)[0]["InfoID"].AsString);
            Assert.Single(Service.Where("SELECT ID FROM Info WHERE Status = 1", "ID", twin));
        }

        [Fact]
        public void LookedUpTermsSortFirstAndGoWithTheirWebWord()
        {
            Client.GetDoc("sorted.docx");
            int lib = Service.NewLib(0);
            string term = Service.AddEntry(lib, "spring", "春天", 0);
            Client.SetSelLib(0, lib.ToString());
            Client.InsertSelectedWord("spring", "弹簧");
            // Once AnalyseTerm has found the term, its target sorts first, ahead of the web-chosen
            // word, which in turn comes before the untouched third.
            Client.AnalyseTerm("In spring the garden blooms.");
            Assert.Equal(new List<string> { "春天", "弹簧", "泉水" }, Client.SortTrans(new List<string> { "泉水", "弹簧", "春天" }));

            // Deleting the term's target as a web word marks the library term itself deleted,
            // while the remembered web word is still there and its deletion counts 1.
            Client.DeleteWebTarWord("spring", "春天");
            Assert.Equal("1", Service.Where("SELECT ID, Status FROM TransTerm", "ID", term)[0]["Status"].AsString);
            Assert.Equal(1, Client.DeleteWebTarWord("spring", "弹簧"));
        }
    }
}
