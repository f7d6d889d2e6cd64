// The text-format enums of 057's WPFStringFormat (Graphics/WPFStringFormat.cs), written from their callers, values as the
// project's own table of them (065 SL/Graphics/GraphicsEnums.cs); the format flags are the GDI+ string format flags, as
// LanvoDex names them (062 src/RenamedTypes.WPFStringFormatFlags.cs).
global using WPFStringFormatFlags = global::System.Drawing.StringFormatFlags;
// The viewer's Unit (Page, DocDocumentViewer, VirtualizingPagePanel) is the library's page length, as 056 names it
// (056 Page/VirtualizingPagePanel import WelriTec.Documents.Rendering); 057's files do not import that namespace.
global using Unit = global::WelriTec.Documents.Rendering.Unit;
// The bookmark links of a rendered page (Page.Bookmarkhyperlink, VirtualizingPagePanel) are the library's, as
// DocDocumentViewer.PreloadPage takes them from PageDataSet.GetBookmarkHyperlinks; Page.cs does not import WelriTec.
global using BookmarkTarget = global::WelriTec.BookmarkTarget;

namespace Spire.DorveLioer.Wpf.Graphics
{
    public enum WPFLineAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
        BaseLine = 3,
    }

    public enum WPFStringAlignment
    {
        Near = 0,
        Center = 1,
        Far = 2,
    }
}
