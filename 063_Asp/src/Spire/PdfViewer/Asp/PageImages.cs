// Written from its callers (PdfDocumentViewer.LoadFileCached/LoadStreamDocument): a page of the document as an image at the viewer's zoom, rendered by LanvoDex (96 dpi at zoom 1).
using System;
using System.Drawing;
using LanvoDex;

namespace Spire.PdfViewer.Asp
{
    internal static class PageImages
    {
        // writeWarning: the evaluation warning the viewer would write on the page is a hidden string (empty, see README).
        public static Image __n5feceb66ffc86f38d952786c(this PdfDocument document, int pageIndex, float zoom, bool writeWarning)
        {
            int dpi = Math.Max(1, (int)Math.Round(96 * zoom));
            return document.SaveAsImage(pageIndex, dpi, dpi);
        }
    }
}
