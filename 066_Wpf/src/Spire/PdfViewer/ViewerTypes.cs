// Written from their callers (DocumentToolbar, ThumbnailPanel, PageCanvas, PdfDocumentBookmark, PdfDocumentAttachmentAnnotation, PdfDocumentFactory): the viewer's enums, events, page point and the two document names the callers use for LanvoDex's documents.
global using PdfDocumentSource = LanvoDex.PdfDocumentBase;
global using PdfDocumentHandle = LanvoDex.PdfDocument;
using System;
using System.Windows;

namespace Spire.PdfViewer
{
    public delegate void DocumentOpenedEventHandler(object sender, EventArgs args);
    public delegate void PageNumberChangedEventHandler(object sender, EventArgs args);
    public delegate void ZoomChangedEventHandler(object sender, int zoomFactor);
}

namespace Spire.PdfViewer.Wpf
{
    public delegate void NavigationStatesChangedHandler(object sender, EventArgs e);

    public enum PageLayoutMode
    {
        SinglePageContinuous,
        SinglePageDiscontinuous,
        TwoPageContinuous,
        TwoPageDiscontinuous
    }

    public enum ZoomMode
    {
        Default,
        FitPage,
        FitWidth
    }

    [Flags]
    public enum PdfDocumentTextStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2
    }

    // Same order as LanvoDex's PdfAttachmentIcon, which the annotation casts to it.
    public enum PdfDocumentAttachmentIcon
    {
        PushPin,
        Tag,
        Graph,
        PaperClip
    }

    // A page index with a point on that page (pixels).
    public class PdfPagePonit
    {
        private readonly int pageIndex;
        private readonly Point location;

        public PdfPagePonit() { }

        internal PdfPagePonit(int pageIndex, Point location)
        {
            this.pageIndex = pageIndex;
            this.location = location;
        }

        public int PageIndex { get { return pageIndex; } }
        public Point Location { get { return location; } }

        // Hidden-string helper: returns its text unchanged (see README).
        internal static string b(string text, int key) { return text; }
    }
}

namespace Spire.PdfViewer.Wpf
{
    // Written from its one caller (PageCanvas's pageHelper field): made there and never used; no member is called.
    internal class spr᪸
    {
    }
}
