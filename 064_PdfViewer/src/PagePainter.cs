// Written from its callers (PdfDocumentViewer RenderPage, RenderPageFromStream, DrawPrintPage): draws one page's LanvoDex rendering on a Graphics at the page's pixel size.
using System.Drawing;
using LanvoDex;

internal class PagePainter
{
    private readonly PageItem item;
    private readonly Graphics graphics;

    public PagePainter(PdfPageBase page, PdfDocumentBase document, Graphics graphics, PageItem item, bool highQuality)
    {
        this.item = item;
        this.graphics = graphics;
    }

    public PagePainter(PdfPageBase page, SizeF pageSize, Graphics graphics, PageItem item, bool highQuality)
    {
        this.item = item;
        this.graphics = graphics;
    }

    public void Paint() { Paint(false); }

    // overlay: keep what the graphics already holds (the source image) under the page.
    public void Paint(bool overlay)
    {
        Bitmap image = item.Render(1f);
        if (image != null)
            graphics.DrawImage(image, new Rectangle(0, 0, item.GetWidth(), item.GetHeight()));
    }

    public void DrawPageInPrinter() { Paint(false); }
}
