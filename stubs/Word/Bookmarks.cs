// Stand-in for Word's object model (Microsoft.Office.Interop.Word): bookmarks and paragraphs of
// the in-memory document described in Document.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The document's bookmarks, in the order of their places in the text.</summary>
    public partial class Bookmarks : IEnumerable
    {
        private readonly Document doc;

        internal Bookmarks(Document doc)
        {
            this.doc = doc;
        }

        private List<Bookmark> Sorted
        {
            get { return doc.Marks.OrderBy(b => b.Span.Start).ThenBy(b => b.Span.End).ToList(); }
        }

        /// <summary>
        /// Marks the range (the selection when none is given) with the name; a bookmark of that
        /// name already there moves to the range. Names start with a letter and hold letters,
        /// digits and '_', 40 at most, as in Word.
        /// </summary>
        public Bookmark Add(string Name, object Range = null)
        {
            if (Name == null || !Regex.IsMatch(Name, @"^\p{L}\w{0,39}$"))
            {
                throw new COMException("Bad bookmark name.");
            }
            Range range = Range as Range;
            Span place = range != null ? range.Span : doc.Selection.Span;
            Bookmark mark = doc.Marks.Find(b => b.Name.Equals(Name, StringComparison.OrdinalIgnoreCase));
            if (mark == null)
            {
                mark = new Bookmark(doc, Name);
                doc.Marks.Add(mark);
            }
            mark.Span.Start = place.Start;
            mark.Span.End = place.End;
            return mark;
        }

        public bool Exists(string Name)
        {
            return doc.Marks.Exists(b => b.Name.Equals(Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A bookmark by its name.</summary>
        public Bookmark this[object Index]
        {
            get
            {
                Bookmark mark = doc.Marks.Find(b => b.Name.Equals(Index.ToString(), StringComparison.OrdinalIgnoreCase));
                if (mark == null)
                {
                    throw new COMException("The requested member of the collection does not exist.");
                }
                return mark;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Sorted.GetEnumerator();
        }
    }

    public partial class Bookmark
    {
        internal readonly Span Span = new Span();
        private readonly Document doc;

        internal Bookmark(Document doc, string name)
        {
            this.doc = doc;
            Name = name;
        }

        public string Name { get; private set; }

        public int Start
        {
            get { return Span.Start; }
        }

        public int End
        {
            get { return Span.End; }
        }

        /// <summary>A new range over the bookmark's text.</summary>
        public Range Range
        {
            get { return new Range(doc, Span.Start, Span.End); }
        }

        public void Select()
        {
            Range.Select();
        }

        public void Delete()
        {
            doc.Marks.Remove(this);
        }
    }

    /// <summary>The paragraphs that a range touches, each up to and with its '\r'.</summary>
    public partial class Paragraphs : IEnumerable
    {
        private readonly List<Paragraph> list = new List<Paragraph>();

        internal Paragraphs(Document doc, int start, int end)
        {
            string text = doc.Chars.ToString();
            for (int at = 0; at < text.Length;)
            {
                int next = text.IndexOf('\r', at) + 1;
                if (next > start && (at < end || at == start))
                {
                    list.Add(new Paragraph(new Range(doc, at, next)));
                }
                at = next;
            }
        }

        public Paragraph First
        {
            get { return list[0]; }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public partial class Paragraph
    {
        internal Paragraph(Range range)
        {
            Range = range;
        }

        public Range Range { get; private set; }
    }
}
