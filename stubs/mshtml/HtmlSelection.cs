// Stand-in for Internet Explorer's HTML object model (Microsoft.mshtml): the three interfaces
// through which the reference pane reads the text selected in its page. They are plain
// interfaces, not Internet Explorer's COM ones: the pane's WebBrowser, which would hand them out,
// runs only on Windows, where the real library is referenced.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        IHTMLSelectionObject selection { get; }
    }

    public interface IHTMLSelectionObject
    {
        /// <summary>An IHTMLTxtRange over the selected text.</summary>
        object createRange();
    }

    public interface IHTMLTxtRange
    {
        string text { get; }
    }
}
