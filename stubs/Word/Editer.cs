// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the members that the add-in's
// document engine (TransEditer) calls beyond the others', on the in-memory document of
// Document.cs: the highlight of the text, going to a page, copying a range's text with its
// highlight, the save formats, and the event that tells of a moved selection.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public enum WdColorIndex
    {
        wdNoHighlight = 0,
        wdBlue = 2,
        wdBrightGreen = 4
    }

    public enum WdGoToItem
    {
        wdGoToPage = 1
    }

    public enum WdGoToDirection
    {
        wdGoToAbsolute = 1
    }

    public enum WdSaveFormat
    {
        wdFormatDocument = 0,
        wdFormatDocumentDefault = 16
    }

    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);

    public partial class Application
    {
        /// <summary>Raised whenever the selection of the active document moves.</summary>
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

        internal void SelectionChanged(Selection selection)
        {
            if (WindowSelectionChange != null && Active == selection.Document)
            {
                WindowSelectionChange(selection);
            }
        }
    }

    public partial class Selection
    {
        partial void OnChanged()
        {
            Document.Application.SelectionChanged(this);
        }
    }

    public partial class Document
    {
        // The highlight of each character, made at the first highlight.
        private List<WdColorIndex> colours;

        /// <summary>A collapsed range at the start of the page (the last page for a larger number).</summary>
        public Range GoTo(object What = null, object Which = null, object Count = null, object Name = null)
        {
            string text = Chars.ToString();
            int at = 0;
            for (int page = System.Convert.ToInt32(Count); page > 1 && text.IndexOf('\f', at) >= 0; page--)
            {
                at = text.IndexOf('\f', at) + 1;
            }
            return new Range(this, at, at);
        }

        internal WdColorIndex ColourAt(int position)
        {
            return colours == null || position < 0 || position >= colours.Count ? WdColorIndex.wdNoHighlight : colours[position];
        }

        internal void Colour(int start, int end, System.Func<int, WdColorIndex> colour)
        {
            if (colours == null)
            {
                colours = Enumerable.Repeat(WdColorIndex.wdNoHighlight, Length).ToList();
            }
            for (int at = start; at < end; at++)
            {
                colours[at] = colour(at);
            }
        }

        // New text takes the highlight of the character before it, as typing does in Word.
        partial void OnReplaced(int start, int end, int length)
        {
            if (colours == null) return;
            WdColorIndex before = ColourAt(start - 1);
            colours.RemoveRange(start, end - start);
            colours.InsertRange(start, Enumerable.Repeat(before, length));
        }
    }

    public partial class Range
    {
        /// <summary>The highlight of the range's text (9999999, Word's "undefined", when it is mixed).</summary>
        public WdColorIndex HighlightColorIndex
        {
            get
            {
                List<WdColorIndex> found = Enumerable.Range(Span.Start, Span.End - Span.Start).Select(Document.ColourAt).Distinct().ToList();
                return found.Count == 1 ? found[0] : found.Count == 0 ? WdColorIndex.wdNoHighlight : (WdColorIndex)9999999;
            }
            set { Document.Colour(Span.Start, Span.End, at => value); }
        }

        /// <summary>
        /// The range's text with its highlight; setting it puts another range's in place of this
        /// one's. The document's final paragraph mark stays its own.
        /// </summary>
        public Range FormattedText
        {
            get { return Duplicate; }
            set
            {
                string text = value.Text;
                if (Span.End == Document.Length && value.End == value.Document.Length && text.EndsWith("\r"))
                {
                    text = text.Substring(0, text.Length - 1);
                }
                Text = text;
                int shift = value.Start - Span.Start;
                Document.Colour(Span.Start, Span.End, at => value.Document.ColourAt(at + shift));
            }
        }
    }
}
