// Stand-in for Word's object model (Microsoft.Office.Interop.Word), which exists only with Word on
// Windows: the plainest in-memory document that lets the add-in's code run.
// - The text is one string of characters; paragraphs end in '\r', and the document always ends in
//   its final paragraph mark, which no edit removes (text put at or after it goes just before it).
// - Ranges, the selection and bookmarks are spans [Start, End) of that text that move with every
//   edit as Word's do: text inserted at a span's start goes inside it, at its end outside it; text
//   that replaces part of a span is counted in it; a bookmark whose whole text is replaced or
//   deleted is removed (re-add it, as in Word).
// - Files are read and written as plain UTF-8 text whatever their extension; lines become
//   paragraphs. Pages are the parts between manual page breaks ('\f').
// - Formatting, fields, tables, undo and windows are not modelled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>A tracked piece of the text: what ranges, the selection and bookmarks are.</summary>
    internal class Span
    {
        internal int Start, End;
    }

    public partial class Document
    {
        internal readonly StringBuilder Chars;
        internal readonly List<Bookmark> Marks = new List<Bookmark>();
        private readonly List<WeakReference> ranges = new List<WeakReference>();

        internal Document(Application app, string name, string path, string text)
        {
            Application = app;
            Name = name;
            Path = path;
            Chars = new StringBuilder(Regex.Replace(text, "\r\n|\n", "\r").TrimEnd('\r') + "\r");
            Bookmarks = new Bookmarks(this);
            Selection = new Selection(this);
        }

        internal Application Application { get; private set; }

        public string Name { get; private set; }

        /// <summary>The folder of the document's file, "" before it is saved.</summary>
        public string Path { get; private set; }

        public string FullName
        {
            get { return Path == "" ? Name : System.IO.Path.Combine(Path, Name); }
        }

        public Bookmarks Bookmarks { get; private set; }

        internal Selection Selection { get; private set; }

        internal int Length
        {
            get { return Chars.Length; }
        }

        public Range Content
        {
            get { return new Range(this, 0, Length); }
        }

        public Range Range(object Start = null, object End = null)
        {
            return new Range(this, Start == null ? 0 : Convert.ToInt32(Start), End == null ? Length : Convert.ToInt32(End));
        }

        public Paragraphs Paragraphs
        {
            get { return Content.Paragraphs; }
        }

        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes)
        {
            return Content.ComputeStatistics(Statistic);
        }

        public int ComputeStatistics(WdStatistic Statistic)
        {
            return Content.ComputeStatistics(Statistic);
        }

        public void Activate()
        {
            Application.Active = this;
        }

        /// <summary>Writes the text to the file, which becomes the document's file.</summary>
        public void SaveAs2(object FileName = null, object FileFormat = null, object LockComments = null,
            object Password = null, object AddToRecentFiles = null)
        {
            string path = System.IO.Path.GetFullPath(FileName.ToString());
            Name = System.IO.Path.GetFileName(path);
            Path = System.IO.Path.GetDirectoryName(path);
            File.WriteAllText(FullName, Chars.ToString().Replace("\r", "\r\n"));
        }

        /// <summary>Closes the document without saving it (the add-in closes with SaveChanges false).</summary>
        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            Application.Documents.Remove(this);
        }

        internal Range Track(Range range)
        {
            ranges.RemoveAll(r => !r.IsAlive);
            ranges.Add(new WeakReference(range));
            return range;
        }

        internal int Clamp(int position)
        {
            return Math.Max(0, Math.Min(position, Length));
        }

        /// <summary>
        /// Called after every edit with the edited place and the new text's length, so members
        /// added in other files can keep data of their own in step with the text.
        /// </summary>
        partial void OnReplaced(int start, int end, int length);

        /// <summary>
        /// The one edit: the text [start, end) becomes text, and every span but the editing one
        /// moves with it. Gives the place of the new text.
        /// </summary>
        internal int Replace(Span editor, int start, int end, string text)
        {
            int last = Length - 1;
            start = Math.Min(Clamp(start), last);
            end = Math.Max(start, Math.Min(Clamp(end), last));
            text = Regex.Replace(text ?? "", "\r\n|\n", "\r");
            Chars.Remove(start, end - start).Insert(start, text);
            if (end > start)
            {
                Marks.RemoveAll(b => b.Span.Start >= start && b.Span.End <= end && b.Span.End > b.Span.Start);
            }
            IEnumerable<Span> spans = ranges.Select(r => r.Target as Range).Where(r => r != null).Select(r => r.Span)
                .Concat(Marks.Select(b => b.Span)).Concat(new[] { Selection.Span });
            foreach (Span span in spans.Where(s => s != editor))
            {
                span.Start = Move(span.Start, start, end, text.Length, true);
                span.End = Math.Max(span.Start, Move(span.End, start, end, text.Length, false));
            }
            OnReplaced(start, end, text.Length);
            return start;
        }

        private static int Move(int position, int start, int end, int length, bool isStart)
        {
            if (position <= start)
            {
                return position;
            }
            if (position >= end)
            {
                return position + length - (end - start);
            }
            return isStart ? start : start + length;
        }
    }

    public partial class Range
    {
        internal readonly Span Span = new Span();

        internal Range(Document doc, int start, int end)
        {
            Document = doc;
            SetRange(start, end);
            doc.Track(this);
        }

        internal Document Document { get; private set; }

        public int Start
        {
            get { return Span.Start; }
        }

        public int End
        {
            get { return Span.End; }
        }

        public string Text
        {
            get { return Document.Chars.ToString(Span.Start, Span.End - Span.Start); }
            set
            {
                string text = value ?? "";
                Span.Start = Document.Replace(Span, Span.Start, Span.End, text);
                Span.End = Span.Start + text.Length;
            }
        }

        public void SetRange(int Start, int End)
        {
            Span.Start = Document.Clamp(Math.Min(Start, End));
            Span.End = Document.Clamp(Math.Max(Start, End));
        }

        /// <summary>A new range with the same extent.</summary>
        public Range Duplicate
        {
            get { return new Range(Document, Span.Start, Span.End); }
        }

        /// <summary>Makes this range the document's selection and activates the document.</summary>
        public void Select()
        {
            Document.Activate();
            Document.Selection.SetRange(Span.Start, Span.End);
        }

        /// <summary>The paragraphs that this range touches.</summary>
        public Paragraphs Paragraphs
        {
            get { return new Paragraphs(Document, Span.Start, Span.End); }
        }

        public int ComputeStatistics(WdStatistic Statistic)
        {
            string text = Text;
            switch (Statistic)
            {
                case WdStatistic.wdStatisticPages:
                    return text.Count(c => c == '\f') + 1;
                case WdStatistic.wdStatisticFarEastCharacters:
                    return text.Count(IsFarEast);
                default:
                    // Each East Asian character is a word, and so is each run of other non-blanks.
                    return text.Count(IsFarEast) + Regex.Matches(new string(text.Select(c => IsFarEast(c) ? ' ' : c).ToArray()), @"\S+").Count;
            }
        }

        private static bool IsFarEast(char c)
        {
            return (c >= '\u3040' && c <= '\u9fff') || (c >= '\uac00' && c <= '\ud7af') || (c >= '\uff00' && c <= '\uffef') || (c >= '\u3000' && c <= '\u303f');
        }
    }

    /// <summary>The document's selection (Word keeps one per window; here one per document).</summary>
    public partial class Selection
    {
        internal readonly Span Span = new Span();

        internal Selection(Document doc)
        {
            Document = doc;
        }

        internal Document Document { get; private set; }

        /// <summary>Called after the selection was moved through its members.</summary>
        partial void OnChanged();

        public int Start
        {
            get { return Span.Start; }
        }

        public int End
        {
            get { return Span.End; }
            set { SetRange(Math.Min(value, Span.Start), value); }
        }

        public void SetRange(int Start, int End)
        {
            Span.Start = Document.Clamp(Math.Min(Start, End));
            Span.End = Document.Clamp(Math.Max(Start, End));
            OnChanged();
        }
    }
}
