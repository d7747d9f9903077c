using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using Word = Microsoft.Office.Interop.Word;

namespace FenbeVia
{
    /// <summary>
    /// The engine that works on the Word document (Doc). It cuts the document's text into
    /// translation units, one sentence each as CommonUtils.SplitSens cuts it, and marks them with
    /// bookmarks: the source of unit N is "KoalaSrcN", and its target, once written, is "KoalaTarN",
    /// standing right after the source. On these units it follows the cursor (the current unit is
    /// shown in the panes), merges and splits them, exports the target or bilingual document,
    /// analyses and pre-translates them from the memory, and checks the translation.
    /// </summary>
    public class TransEditer
    {
        private const string SrcBKHead = "KoalaSrc";
        private const string TarBKHead = "KoalaTar";
        // The lowest match degree of grades A to E: SenCount and WordCount 0 to 4, and the grade
        // codes 10 to 50 that PreTransWin puts in bkMoldList. 60 asks for machine translation.
        private static readonly int[] GradeDegrees = { 100, 95, 85, 75, 0 };
        private const int AutoGrade = 60;
        // The marks that the symbol check counts in source and target, each with its full-width form.
        private static readonly string[] Symbols = { "?？", "!！", "(（", ")）", "[【", "]】" };

        #region 译文检查结果
        // Filled by the checks, read and cleared by CheckTrans. Bk is the bookmark of the unit's
        // target, or of its source for a unit without one (MissingTransErrors).
        public static List<ErrorData> MissingTransErrors = new List<ErrorData>();
        public static List<ErrorData> SenTransErrors = new List<ErrorData>();
        public static List<ErrorData> TermErrors = new List<ErrorData>();
        public static List<ErrorData> SymbolErrors = new List<ErrorData>();
        public static List<ErrorData> LengthErrors = new List<ErrorData>();
        public static List<string> MissingTransSrcBKNameList = new List<string>();
        public static List<string> SenSrcBKNameList = new List<string>();
        public static List<string> SymbolSrcBKNameList = new List<string>();
        public static List<string> LengthSrcBKNameList = new List<string>();
        public static List<string> TermBKNameList = new List<string>();
        #endregion

        public Word.Document Doc;
        /// <summary>The document's translations, source to target.</summary>
        public TransInfo TransInfoObj = new TransInfo();
        /// <summary>The statistics of the pages last asked for (GetComputeStatistics).</summary>
        public DocStatistics DocStats = new DocStatistics();
        /// <summary>The source bookmarks of the units without a target (CheckMissingTrans).</summary>
        public List<Word.Bookmark> BksList = new List<Word.Bookmark>();
        /// <summary>The target bookmarks of the units that have one (CheckMissingTrans).</summary>
        public List<Word.Bookmark> ExistTarBKsList = new List<Word.Bookmark>();
        /// <summary>The units that the analysis (PreTrans) took, in the document's order.</summary>
        public List<string> SrcBookNameList = new List<string>();
        /// <summary>The grade codes whose matches PreAddSen inserts.</summary>
        public List<int> bkMoldList = new List<int>();
        public int[] SenCount = new int[5];
        public int[] WordCount = new int[5];
        /// <summary>While true, moving the cursor doesn't change the current unit.</summary>
        public bool IsIgnoreEvent = false;

        private bool IsEnable = false;
        private int NextID = 1;
        private Word.WdColorIndex SrcColor = Word.WdColorIndex.wdBlue;
        private Word.WdColorIndex TarColor = Word.WdColorIndex.wdBrightGreen;
        // The analysis' best memory match of each unit it took, by source bookmark.
        private readonly Dictionary<string, BsonDocument> PreMatches = new Dictionary<string, BsonDocument>();

        /// <summary>The source bookmark of the unit at the cursor, null when there is none.</summary>
        public string CurSrcBK { get; private set; }

        #region 文档与翻译单元
        /// <summary>
        /// Opens the document (the active one for an empty path), takes the service's languages and
        /// libraries of it, and cuts it into units unless it already holds them.
        /// </summary>
        public void OpenDocument(string path)
        {
            try
            {
                Word.Application app = Globals.ThisAddIn.Application;
                Doc = string.IsNullOrEmpty(path) ? app.ActiveDocument : app.Documents.Open(path);
                CurSrcBK = null;
                CommonUtils.DocName = Doc.FullName;
                Globals.ThisAddIn.client.GetDoc(CommonUtils.DocName);
                CommonUtils.SrcLan = Globals.ThisAddIn.client.GetSrcLan();
                CommonUtils.TarLan = Globals.ThisAddIn.client.GetTarLan();
                SrcColor = ConfigColor("Trans/SrcBKColorIndex", Word.WdColorIndex.wdBlue);
                TarColor = ConfigColor("Trans/TarBKColorIndex", Word.WdColorIndex.wdBrightGreen);

                List<Word.Bookmark> units = SrcBKs();
                NextID = units.Select(bk => int.Parse(bk.Name.Substring(SrcBKHead.Length))).DefaultIfEmpty(0).Max() + 1;
                if (units.Count == 0)
                {
                    SplitDocument();
                }
                TransInfoObj.Clear();
                foreach (Word.Bookmark bk in SrcBKs())
                {
                    TransInfoObj.SaveTarText(bk.Range.Text, TarText(bk.Name));
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        private Word.WdColorIndex ConfigColor(string key, Word.WdColorIndex defColor)
        {
            int index;
            return int.TryParse(Globals.ThisAddIn.client.GetConfigValue(key, ((int)defColor).ToString()), out index) ? (Word.WdColorIndex)index : defColor;
        }

        // Each paragraph's text, cut at page and cell marks, into sentences: one unit each.
        private void SplitDocument()
        {
            List<string> sens = new List<string>();
            foreach (Word.Paragraph para in Doc.Paragraphs)
            {
                int paraStart = para.Range.Start;
                foreach (Match piece in Regex.Matches(para.Range.Text, "[^\r\f\a]+"))
                {
                    CommonUtils.SplitSens(piece.Value, ref sens, CommonUtils.SrcLan);
                    int at = 0;
                    foreach (string sen in sens)
                    {
                        int index = piece.Value.IndexOf(sen, at, StringComparison.Ordinal);
                        if (index < 0) continue;
                        at = index + sen.Length;
                        if (sen.Trim().Length == 0) continue;
                        int start = paraStart + piece.Index + index;
                        Doc.Bookmarks.Add(SrcBKHead + NextID++, Doc.Range(start, start + sen.Length));
                    }
                }
            }
        }

        /// <summary>Whether the engine's document is the active one.</summary>
        public bool IsActivate()
        {
            try
            {
                return Doc != null && Globals.ThisAddIn.Application.ActiveDocument == Doc;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Whether the engine already follows the active document.</summary>
        public bool DocumentsIsSame()
        {
            return IsEnable && IsActivate();
        }

        /// <summary>Starts or stops following the cursor through the units.</summary>
        public void SetEnable(bool isEnable)
        {
            if (IsEnable == isEnable) return;
            IsEnable = isEnable;
            Word.Application app = Globals.ThisAddIn.Application;
            if (isEnable)
            {
                app.WindowSelectionChange += new Word.ApplicationEvents4_WindowSelectionChangeEventHandler(Application_WindowSelectionChange);
                FollowSelection();
            }
            else
            {
                app.WindowSelectionChange -= new Word.ApplicationEvents4_WindowSelectionChangeEventHandler(Application_WindowSelectionChange);
                ClearTempSrcBK();
            }
        }

        private void Application_WindowSelectionChange(Word.Selection Sel)
        {
            if (!IsIgnoreEvent) FollowSelection();
        }

        /// <summary>
        /// The unit at the cursor becomes the current one: it is coloured, the reference pane of the
        /// layout in use searches its source, and the ribbon's merge and split follow the cursor.
        /// </summary>
        private void FollowSelection()
        {
            try
            {
                if (!IsActivate()) return;
                int at = Globals.ThisAddIn.Application.Selection.Start;
                Word.Bookmark unit = UnitAt(at);
                string name = unit == null ? null : unit.Name;
                if (name != CurSrcBK)
                {
                    ClearGroundColour();
                    CurSrcBK = name;
                    SetGroundColour();
                    if (unit != null) RefreshReference(null);
                }
                bool canCombine = NextUnit(unit) != null, canSplit = unit != null && unit.Start < at && at < unit.End;
                ToWindows(() => SetUnitButtons(canCombine, canSplit));
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        /// <summary>The reference pane of the layout in use searches the current unit's source anew.</summary>
        public void RefreshReference(object obj)
        {
            try
            {
                if (CurSrcBK == null || !Doc.Bookmarks.Exists(CurSrcBK)) return;
                string src = Doc.Bookmarks[CurSrcBK].Range.Text.Trim();
                ToWindows(() => SearchReference(src));
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        /// <summary>Takes the cursor to the unit after the last translated one.</summary>
        public void GotoLastSrcBK()
        {
            try
            {
                List<Word.Bookmark> units = SrcBKs();
                if (units.Count == 0) return;
                Word.Bookmark unit = units[Math.Min(units.FindLastIndex(bk => HasTar(bk.Name)) + 1, units.Count - 1)];
                Doc.Range(unit.Start, unit.Start).Select();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        /// <summary>Takes the current unit's colours off the document.</summary>
        public void ClearGroundColour()
        {
            SetGroundColour(Word.WdColorIndex.wdNoHighlight, Word.WdColorIndex.wdNoHighlight);
        }

        /// <summary>Lets the current unit go, so that the cursor's next unit is shown afresh.</summary>
        public void ClearTempSrcBK()
        {
            ClearGroundColour();
            CurSrcBK = null;
        }

        private void SetGroundColour()
        {
            SetGroundColour(SrcColor, TarColor);
        }

        private void SetGroundColour(Word.WdColorIndex srcColor, Word.WdColorIndex tarColor)
        {
            try
            {
                if (CurSrcBK == null || !Doc.Bookmarks.Exists(CurSrcBK)) return;
                Doc.Bookmarks[CurSrcBK].Range.HighlightColorIndex = srcColor;
                if (Doc.Bookmarks.Exists(TarName(CurSrcBK))) Doc.Bookmarks[TarName(CurSrcBK)].Range.HighlightColorIndex = tarColor;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        /// <summary>
        /// Writes the unit's target in the document, right after its source ("" takes it away),
        /// and keeps it in TransInfoObj. The unit is named by its source or target bookmark.
        /// </summary>
        public bool SetTarText(string srcBKName, string tarText)
        {
            if (srcBKName != null && srcBKName.StartsWith(TarBKHead)) srcBKName = SrcName(srcBKName);
            if (Doc == null || srcBKName == null || !Doc.Bookmarks.Exists(srcBKName)) return false;
            Word.Bookmark src = Doc.Bookmarks[srcBKName];
            string tarName = TarName(srcBKName), srcText = src.Range.Text;
            int start = src.End, end = src.End;
            if (Doc.Bookmarks.Exists(tarName))
            {
                start = Doc.Bookmarks[tarName].Start;
                end = Doc.Bookmarks[tarName].End;
            }
            Replace(tarName, start, end, tarText ?? "");
            TransInfoObj.SaveTarText(srcText, tarText);
            if (srcBKName == CurSrcBK) SetGroundColour();
            return true;
        }

        /// <summary>
        /// Puts text in place of [start, end) and marks it with the bookmark (none for ""). Word
        /// moves the bookmarks that touch the place (text put at a bookmark's start goes into it),
        /// so those are set back to their own text.
        /// </summary>
        private void Replace(string name, int start, int end, string text)
        {
            if (start == end && text.Length == 0) return;
            var touching = new List<Tuple<string, int, int>>();
            foreach (Word.Bookmark bk in Doc.Bookmarks)
            {
                if (bk.Name != name && IsUnitBK(bk.Name) && bk.Start < bk.End && (bk.End == start || bk.Start == end))
                    touching.Add(Tuple.Create(bk.Name, bk.Start, bk.End));
            }
            Doc.Range(start, end).Text = text;
            int shift = text.Length - (end - start);
            foreach (var bk in touching)
            {
                int move = bk.Item2 >= end ? shift : 0;
                Doc.Bookmarks.Add(bk.Item1, Doc.Range(bk.Item2 + move, bk.Item3 + move));
            }
            if (Doc.Bookmarks.Exists(name)) Doc.Bookmarks[name].Delete();
            if (text.Length > 0) Doc.Bookmarks.Add(name, Doc.Range(start, start + text.Length));
        }
        #endregion

        #region 单元合并与拆分
        /// <summary>
        /// Merges the unit at the cursor with the next one of its paragraph; the targets of both go,
        /// since the merged source needs its own.
        /// </summary>
        public void BookmarkCombine()
        {
            try
            {
                Word.Bookmark unit = UnitAt(Globals.ThisAddIn.Application.Selection.Start);
                Word.Bookmark next = NextUnit(unit);
                if (next == null) return;
                string name = unit.Name, nextName = next.Name;
                ClearTempSrcBK();
                SetTarText(nextName, "");
                SetTarText(name, "");
                Doc.Bookmarks.Add(name, Doc.Range(Doc.Bookmarks[name].Start, Doc.Bookmarks[nextName].End));
                Doc.Bookmarks[nextName].Delete();
                if (IsEnable) FollowSelection();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        /// <summary>Splits the unit's source at the cursor into two units; its target goes.</summary>
        public void BookmarkSplit()
        {
            try
            {
                int at = Globals.ThisAddIn.Application.Selection.Start;
                Word.Bookmark unit = UnitAt(at);
                if (unit == null || at <= unit.Start || at >= unit.End) return;
                string name = unit.Name;
                int start = unit.Start, end = unit.End;
                ClearTempSrcBK();
                SetTarText(name, "");
                Doc.Bookmarks.Add(name, Doc.Range(start, at));
                Doc.Bookmarks.Add(SrcBKHead + NextID++, Doc.Range(at, end));
                if (IsEnable) FollowSelection();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }
        #endregion

        #region 译文导出
        /// <summary>
        /// Saves the target document (the units' targets in place of their sources; a source without
        /// target stays) or the bilingual one (source and target, as the document holds them; a .csv
        /// file gets one row of source and target per unit) in the file's format.
        /// </summary>
        public void TarExport(string fileName, ViewType type)
        {
            try
            {
                string ext = Path.GetExtension(fileName).ToLower();
                List<Word.Bookmark> units = SrcBKs();
                if (type == ViewType.Bilingual && ext == ".csv")
                {
                    StringBuilder csv = new StringBuilder();
                    foreach (Word.Bookmark bk in units)
                    {
                        csv.AppendLine(CsvField(bk.Range.Text) + "," + CsvField(TarText(bk.Name)));
                    }
                    File.WriteAllText(fileName, csv.ToString(), Encoding.UTF8);
                    return;
                }
                ClearGroundColour();
                Word.Document copy = Globals.ThisAddIn.Application.Documents.Add(Visible: false);
                try
                {
                    copy.Content.FormattedText = Doc.Content.FormattedText;
                    if (type == ViewType.Tar)
                    {
                        // From the end, so that the places still to delete keep theirs.
                        foreach (Word.Bookmark bk in units.Where(bk => HasTar(bk.Name)).Reverse())
                        {
                            copy.Range(bk.Start, bk.End).Text = "";
                        }
                    }
                    List<string> names = new List<string>();
                    foreach (Word.Bookmark bk in copy.Bookmarks)
                    {
                        if (IsUnitBK(bk.Name)) names.Add(bk.Name);
                    }
                    names.ForEach(name => copy.Bookmarks[name].Delete());
                    copy.SaveAs2(fileName, ext == ".doc" ? Word.WdSaveFormat.wdFormatDocument : Word.WdSaveFormat.wdFormatDocumentDefault);
                }
                finally
                {
                    copy.Close(false);
                    Doc.Activate();
                    SetGroundColour();
                }
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        private static string CsvField(string text)
        {
            return "\"" + text.Trim().Replace("\"", "\"\"") + "\"";
        }
        #endregion

        #region 文档分析与预翻译
        /// <summary>
        /// DocStats of the pages [startPage, endPage): their words, and those of the units on
        /// them that are to translate and that are translated.
        /// </summary>
        public void GetComputeStatistics(int startPage, int endPage)
        {
            try
            {
                int start, end;
                PageRange(startPage, endPage, out start, out end);
                int total = 0, trans = 0;
                foreach (Word.Bookmark bk in SrcBKs().Where(bk => bk.Start >= start && bk.Start < end))
                {
                    int words = Words(bk.Range);
                    total += words;
                    if (HasTar(bk.Name)) trans += words;
                }
                Word.Range range = Doc.Range(start, end);
                DocStats.Pages = endPage - startPage;
                DocStats.Words = range.ComputeStatistics(Word.WdStatistic.wdStatisticWords);
                DocStats.FarEastWords = range.ComputeStatistics(Word.WdStatistic.wdStatisticFarEastCharacters);
                DocStats.TotalTransWords = total;
                DocStats.TransWords = trans;
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
        }

        /// <summary>
        /// The analysis (PreTransWin's thread): the untranslated units on the chosen pages
        /// (CommonUtils.PreStartPages to PreEndPages), then the best memory match of each (the main
        /// library's, when one is chosen), counted by grade in SenCount and WordCount. Each pass
        /// reports its progress to PreTransWin.
        /// </summary>
        public void PreTrans()
        {
            IsIgnoreEvent = true;
            try
            {
                ClearAdvanceSrcBK();
                SrcBookNameList.Clear();
                Array.Clear(SenCount, 0, SenCount.Length);
                Array.Clear(WordCount, 0, WordCount.Length);
                List<Word.Bookmark> units = SrcBKs();
                int firstPage = CommonUtils.PreStartPages, endPage = CommonUtils.PreEndPages + 1;
                // PreTransWin moves to its next stage when a pass reaches its maximum, so each pass
                // has one step at least and reaches it once.
                int steps = Math.Max(1, endPage - firstPage);
                ShowProgress(steps, true);
                for (int page = firstPage; page < endPage; page++)
                {
                    int start, end;
                    PageRange(page, page + 1, out start, out end);
                    SrcBookNameList.AddRange(units.Where(bk => bk.Start >= start && bk.Start < end && !HasTar(bk.Name)).Select(bk => bk.Name));
                    if (page + 1 - firstPage < steps) ShowProgress(page + 1 - firstPage, false);
                }
                ShowProgress(steps, false);

                string mainLib = "";
                ToWindows(() => mainLib = MainLibID());
                steps = Math.Max(1, SrcBookNameList.Count);
                ShowProgress(steps, true);
                for (int i = 0; i < SrcBookNameList.Count; i++)
                {
                    Word.Bookmark bk = Doc.Bookmarks[SrcBookNameList[i]];
                    BsonDocument match = BestMatch(bk.Range.Text.Trim(), mainLib);
                    if (match != null)
                    {
                        PreMatches[bk.Name] = match;
                        SenCount[Grade(match)]++;
                        WordCount[Grade(match)] += Words(bk.Range);
                    }
                    if (i + 1 < steps) ShowProgress(i + 1, false);
                }
                ShowProgress(steps, false);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
            finally
            {
                IsIgnoreEvent = false;
            }
        }

        /// <summary>
        /// Adding (PreTransWin's thread): the analysed units of the grades in bkMoldList get their
        /// match as target; with machine translation asked for (60), the others get the engine's.
        /// </summary>
        public void PreAddSen()
        {
            IsIgnoreEvent = true;
            try
            {
                List<string> names = SrcBookNameList.Where(name => IsChosen(name) || bkMoldList.Contains(AutoGrade)).ToList();
                int steps = Math.Max(1, names.Count);
                ShowProgress(steps, true);
                for (int i = 0; i < names.Count; i++)
                {
                    string tar = IsChosen(names[i]) ? PreMatches[names[i]].GetValue("Tar", "").ToString() : AutoTrans(Doc.Bookmarks[names[i]].Range.Text.Trim());
                    if (tar != "") SetTarText(names[i], tar);
                    if (i + 1 < steps) ShowProgress(i + 1, false);
                }
                GetComputeStatistics(CommonUtils.PreStartPages, CommonUtils.PreEndPages + 1);
                ShowProgress(steps, false);
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaError(typeof(TransEditer), ex);
            }
            finally
            {
                bkMoldList.Clear();
                IsIgnoreEvent = false;
            }
        }

        private bool IsChosen(string name)
        {
            return PreMatches.ContainsKey(name) && bkMoldList.Contains((Grade(PreMatches[name]) + 1) * 10);
        }

        /// <summary>Forgets the analysis' matches.</summary>
        public void ClearAdvanceSrcBK()
        {
            PreMatches.Clear();
        }

        /// <summary>A new pre-translation window starts with no analysis.</summary>
        public void UpdatePreTransInfo()
        {
            ClearAdvanceSrcBK();
            SrcBookNameList.Clear();
            bkMoldList.Clear();
            Array.Clear(SenCount, 0, SenCount.Length);
            Array.Clear(WordCount, 0, WordCount.Length);
            IsIgnoreEvent = false;
        }

        // The memory's best match of the text (the service sorts them by degree), of the library when one is given.
        private static BsonDocument BestMatch(string text, string libID)
        {
            string json = Globals.ThisAddIn.client.SearchEx(text, 2, true, CommonUtils.AppID);
            foreach (BsonValue row in BsonDocument.Parse("{\"json\":" + (string.IsNullOrEmpty(json) ? "[]" : json) + "}")["json"].AsBsonArray)
            {
                if (libID == "" || row.AsBsonDocument.GetValue("InfoID", "").ToString() == libID) return row.AsBsonDocument;
            }
            return null;
        }

        private static int Grade(BsonDocument match)
        {
            int degree = match.GetValue("Degree", 0).ToInt32();
            return Array.FindIndex(GradeDegrees, least => degree >= least);
        }

        // The machine translation of the engine chosen in the settings; "" when none can be had.
        private static string AutoTrans(string src)
        {
            string tar = "";
            if (CommonUtils.IsLogined) ToWindows(() => tar = WebTrans(src));
            return tar.Contains("自动翻译字数不足，请充值") || tar.Contains("暂不支持外文对外文翻译") ? "" : tar;
        }

        // Start and end of the pages [startPage, endPage) in the document.
        private void PageRange(int startPage, int endPage, out int start, out int end)
        {
            int pages = Doc.ComputeStatistics(Word.WdStatistic.wdStatisticPages);
            start = startPage <= 1 ? 0 : Doc.GoTo(Word.WdGoToItem.wdGoToPage, Word.WdGoToDirection.wdGoToAbsolute, Math.Min(startPage, pages)).Start;
            end = endPage > pages ? Doc.Content.End : Doc.GoTo(Word.WdGoToItem.wdGoToPage, Word.WdGoToDirection.wdGoToAbsolute, endPage).Start;
        }
        #endregion

        #region 译文检查
        /// <summary>The units without target go to BksList and MissingTransErrors; the targets there are, to ExistTarBKsList.</summary>
        public void CheckMissingTrans()
        {
            BksList.Clear();
            ExistTarBKsList.Clear();
            MissingTransErrors.Clear();
            MissingTransSrcBKNameList.Clear();
            foreach (Word.Bookmark bk in SrcBKs())
            {
                if (HasTar(bk.Name))
                {
                    ExistTarBKsList.Add(Doc.Bookmarks[TarName(bk.Name)]);
                    continue;
                }
                BksList.Add(bk);
                MissingTransErrors.Add(new ErrorData { Src = bk.Range.Text, Tar = "", Bk = bk.Name });
                MissingTransSrcBKNameList.Add(bk.Name);
            }
        }

        /// <summary>
        /// The sentence check: a source that comes again is to have the target it had the first
        /// time; the targets that differ go to SenTransErrors.
        /// </summary>
        public void GetTarText(List<Word.Bookmark> tarBKs)
        {
            SenTransErrors.Clear();
            SenSrcBKNameList.Clear();
            Dictionary<string, string> firstTars = new Dictionary<string, string>();
            foreach (Word.Bookmark tarBK in tarBKs)
            {
                string srcName = SrcName(tarBK.Name), src = Doc.Bookmarks[srcName].Range.Text, tar = tarBK.Range.Text;
                string key = src.Trim().ToLower();
                if (!firstTars.ContainsKey(key))
                {
                    firstTars[key] = tar.Trim();
                }
                else if (firstTars[key] != tar.Trim())
                {
                    AddFault(SenTransErrors, SenSrcBKNameList, tarBK.Name, src, tar);
                }
            }
        }

        /// <summary>The term check: a term of the libraries (AnalyseTerm) in the source is to have one of its translations in the target.</summary>
        public void TermChecking()
        {
            TermErrors.Clear();
            TermBKNameList.Clear();
            foreach (Word.Bookmark tarBK in ExistTarBKsList)
            {
                string srcName = SrcName(tarBK.Name), src = Doc.Bookmarks[srcName].Range.Text, tar = tarBK.Range.Text;
                string json = Globals.ThisAddIn.client.AnalyseTerm(src.Trim());
                var terms = BsonDocument.Parse("{\"list\":" + (string.IsNullOrEmpty(json) ? "[]" : json) + "}")["list"].AsBsonArray.Select(term => term.AsBsonDocument);
                if (terms.GroupBy(term => term.GetValue("Src", "").ToString().ToLower())
                    .Any(group => !group.Any(term => tar.ToLower().Contains(term.GetValue("Tar", "").ToString().ToLower()))))
                {
                    AddFault(TermErrors, TermBKNameList, tarBK.Name, src, tar);
                }
            }
        }

        /// <summary>The symbol check: the target is to hold the source's numbers and as many of the marks in Symbols.</summary>
        public void SymbolChecking()
        {
            SymbolErrors.Clear();
            SymbolSrcBKNameList.Clear();
            foreach (Word.Bookmark tarBK in ExistTarBKsList)
            {
                string srcName = SrcName(tarBK.Name), src = Doc.Bookmarks[srcName].Range.Text, tar = tarBK.Range.Text;
                if (Symbols.Any(marks => src.Count(c => marks.IndexOf(c) >= 0) != tar.Count(c => marks.IndexOf(c) >= 0))
                    || Regex.Matches(src, @"\d+").Cast<Match>().Any(number => !tar.Contains(number.Value)))
                {
                    AddFault(SymbolErrors, SymbolSrcBKNameList, tarBK.Name, src, tar);
                }
            }
        }

        /// <summary>The length check: the target's words are to be a third to three times the source's.</summary>
        public void LengthChecking()
        {
            LengthErrors.Clear();
            LengthSrcBKNameList.Clear();
            foreach (Word.Bookmark tarBK in ExistTarBKsList)
            {
                string srcName = SrcName(tarBK.Name);
                Word.Range src = Doc.Bookmarks[srcName].Range, tar = tarBK.Range;
                int srcWords = Words(src), tarWords = Words(tar);
                if (tarWords * 3 < srcWords || tarWords > srcWords * 3)
                {
                    AddFault(LengthErrors, LengthSrcBKNameList, tarBK.Name, src.Text, tar.Text);
                }
            }
        }

        /// <summary>The number of units (source bookmarks) among the bookmarks.</summary>
        public int GetTotalSrcBKNum(Word.Bookmarks bookmarks)
        {
            int count = 0;
            foreach (Word.Bookmark bk in bookmarks)
            {
                if (bk.Name.StartsWith(SrcBKHead)) count++;
            }
            return count;
        }

        // A fault in a target: Bk is the target's bookmark, so that CheckTrans goes to the target and
        // writes an edited one back there. The name lists keep the units' source bookmarks.
        private static void AddFault(List<ErrorData> faults, List<string> names, string tarName, string src, string tar)
        {
            faults.Add(new ErrorData { Src = src, Tar = tar, Bk = tarName });
            names.Add(SrcName(tarName));
        }
        #endregion

        #region 书签辅助
        private static bool IsUnitBK(string name)
        {
            return name.StartsWith(SrcBKHead) || name.StartsWith(TarBKHead);
        }

        private static string TarName(string srcName)
        {
            return TarBKHead + srcName.Substring(SrcBKHead.Length);
        }

        private static string SrcName(string tarName)
        {
            return SrcBKHead + tarName.Substring(TarBKHead.Length);
        }

        // The units' source bookmarks in the document's order.
        private List<Word.Bookmark> SrcBKs()
        {
            List<Word.Bookmark> units = new List<Word.Bookmark>();
            foreach (Word.Bookmark bk in Doc.Bookmarks)
            {
                if (bk.Name.StartsWith(SrcBKHead)) units.Add(bk);
            }
            return units.OrderBy(bk => bk.Start).ToList();
        }

        private string TarText(string srcName)
        {
            return Doc.Bookmarks.Exists(TarName(srcName)) ? Doc.Bookmarks[TarName(srcName)].Range.Text : "";
        }

        private bool HasTar(string srcName)
        {
            return TarText(srcName).Trim().Length > 0;
        }

        // The unit whose source or target holds the place (its source bookmark).
        private Word.Bookmark UnitAt(int at)
        {
            foreach (Word.Bookmark bk in Doc.Bookmarks)
            {
                if (!IsUnitBK(bk.Name) || at < bk.Start || at >= bk.End) continue;
                if (bk.Name.StartsWith(SrcBKHead)) return bk;
                if (Doc.Bookmarks.Exists(SrcName(bk.Name))) return Doc.Bookmarks[SrcName(bk.Name)];
            }
            return null;
        }

        // The unit after this one in its paragraph.
        private Word.Bookmark NextUnit(Word.Bookmark unit)
        {
            if (unit == null) return null;
            List<Word.Bookmark> units = SrcBKs();
            int index = units.FindIndex(bk => bk.Name == unit.Name);
            if (index < 0 || index + 1 >= units.Count) return null;
            Word.Bookmark next = units[index + 1];
            return unit.Range.Paragraphs.First.Range.Start == next.Range.Paragraphs.First.Range.Start ? next : null;
        }

        private static int Words(Word.Range range)
        {
            return range.ComputeStatistics(Word.WdStatistic.wdStatisticWords);
        }
        #endregion

        #region 窗口调用
        // The ribbon, the panes and the pre-translation window are WPF and WinForms views of the
        // work: each call to them goes through here and stands in its own method, and a failing
        // view doesn't stop the work on the document.
        private static void ToWindows(Action call)
        {
            try
            {
                call();
            }
            catch (Exception ex)
            {
                FenbeViaLog.KoalaWarn(typeof(TransEditer), ex);
            }
        }

        private static void ShowProgress(double value, bool isMax)
        {
            ToWindows(() => SetProgressBar(value, isMax));
        }

        private static void SetProgressBar(double value, bool isMax)
        {
            PreTransWin preTransWin = Globals.Ribbons.ToolsRibbon.PreTransWinObj;
            if (isMax) preTransWin.SetProgressBarMaxValue(value);
            else preTransWin.SetProgressBarCurrValue(value);
        }

        // The library chosen as main in the pre-translation window ("" for none).
        private static string MainLibID()
        {
            List<BaseLib> libs = Globals.Ribbons.ToolsRibbon.PreTransWinObj.MainList;
            return CommonUtils.MainInfoID >= 0 && CommonUtils.MainInfoID < libs.Count ? libs[CommonUtils.MainInfoID].InfoID : "";
        }

        private static void SetUnitButtons(bool canCombine, bool canSplit)
        {
            Globals.Ribbons.ToolsRibbon.BookmarkCombine_SetEnable(canCombine);
            Globals.Ribbons.ToolsRibbon.BookmarkSplit_SetEnable(canSplit);
        }

        private static void SearchReference(string src)
        {
            TransReferForm refer = CommonUtils.tarReferMode == WindowLayout.SingleMode
                ? Globals.ThisAddIn.TransReferFormObj : Globals.ThisAddIn.TransKernelFormObj.TransPanelObj.TransReferFormObj;
            refer.AutoSearch(src);
        }

        private static string WebTrans(string src)
        {
            string json = CommonUtils.autoWebTrans.GetTransResult(src, CommonUtils.isCheck, ((int)CommonUtils.SrcLan).ToString(), ((int)CommonUtils.TarLan).ToString());
            return Globals.ThisAddIn.TransReferFormObj.GetWebTrans(new object[] { json });
        }
        #endregion
    }
}
