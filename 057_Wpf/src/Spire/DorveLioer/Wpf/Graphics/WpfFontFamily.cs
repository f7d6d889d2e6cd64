// WpfFontFamily.HyperLink, read by VirtualizingPagePanel and held by no folder: the name of the highlight label HighlightRegion
// adds, and the parts of the link labels' names (HyperLinksList, BookMarkLinkList: HyperLink + page + HyperLink + index).
// DocDocumentViewer.ClearHighlights removes that highlight label by its name, "pagesViewPageSelection"; the WinForms twin
// (056 PagePreviewPanel.HighlightRegion/RemoveHighlights) likewise sets and removes its highlight under one plain name.
// No twin holds a hidden-string call at these places (056 names its links "_" + page + "_" + index, plain text).
namespace Spire.DorveLioer.Wpf.Graphics
{
    public sealed partial class WpfFontFamily
    {
        internal const string HyperLink = "pagesViewPageSelection";
    }
}
