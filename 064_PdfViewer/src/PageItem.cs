// Written from its callers (PdfDocumentViewer, PdfPagesPanel): one page of the viewer: its LanvoDex page, rotation, layout bounds (unscaled pixels) and cached rendering.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex;

internal class PageItem
{
    private PdfPageBase page;
    private PdfPageRotateAngle rotation;
    private bool visible = true;
    private Rectangle bounds;
    private Bitmap rendered;
    private float renderedZoom;

    public PageItem(PdfPageBase page)
    {
        SetPage(page, false);
        rotation = page.Rotation;
        bounds = new Rectangle(0, 0, GetWidth(), GetHeight());
    }

    // The page's document as LanvoDex renders it: PdfDocument wraps the PdfDocumentBase a page belongs to and
    // offers no way back, so the wrapper is made once per document from the document's own saved bytes.
    private static readonly ConditionalWeakTable<PdfDocumentBase, PdfDocument> renderDocuments = new ConditionalWeakTable<PdfDocumentBase, PdfDocument>();

    public PdfPageBase GetPdfPage() { return page; }
    public PdfDocumentBase GetPdfDocument() { return page == null ? null : page.Document; }

    private static PdfDocument GetRenderDocument(PdfDocumentBase document)
    {
        return renderDocuments.GetValue(document, d =>
        {
            MemoryStream stream = new MemoryStream();
            d.Save(stream);
            stream.Position = 0;
            return new PdfDocument(stream);
        });
    }

    public void SetPage(PdfPageBase value, bool reload)
    {
        page = value;
        if (reload) Release();
    }

    public void LoadPage(PdfPageBase value, bool reload) { SetPage(value, reload); }
    public void ClonePage(PdfPageBase value, bool reload) { SetPage(value, reload); }

    public PdfPageRotateAngle GetRotation() { return rotation; }

    public void SetRotation(PdfPageRotateAngle value)
    {
        value = (PdfPageRotateAngle)((int)value % 4);
        if (value != rotation) Release();
        rotation = value;
    }

    public void SetVisible(bool value) { visible = value; }
    public bool IsVisible() { return visible; }

    private bool IsTurned()
    {
        return (((int)rotation - (int)page.Rotation) & 1) != 0;
    }

    // Page size in points, as the page is shown (turned a quarter: width and height swap).
    public SizeF GetPageSize()
    {
        SizeF size = page.Size;
        return IsTurned() ? new SizeF(size.Height, size.Width) : size;
    }

    public float GetPageWidth() { return GetPageSize().Width; }
    public float GetPageHeight() { return GetPageSize().Height; }

    // Size in pixels at 96 dpi.
    public int GetWidth() { return (int)Math.Round(GetPageWidth() * 96f / 72f); }
    public int GetHeight() { return (int)Math.Round(GetPageHeight() * 96f / 72f); }
    public int GetDisplayWidth() { return bounds.Width; }
    public int GetDisplayHeight() { return bounds.Height; }

    public Rectangle GetBounds() { return bounds; }
    public void SetBounds(Rectangle value) { bounds = value; }

    // The page rendered by LanvoDex at the zoom, turned by the viewer's rotation.
    internal Bitmap Render(float zoom)
    {
        if (rendered != null && renderedZoom == zoom)
            return rendered;
        Release();
        if (page == null || page.Document == null)
            return null;
        PdfDocument document = GetRenderDocument(page.Document);
        int dpi = Math.Max(1, (int)Math.Round(96f * zoom));
        Image image = document.SaveAsImage(page.Document.Pages.IndexOf(page), dpi, dpi);
        Bitmap bitmap = image as Bitmap ?? new Bitmap(image);
        switch ((((int)rotation - (int)page.Rotation) % 4 + 4) % 4)
        {
            case 1: bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
            case 2: bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
            case 3: bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
        }
        rendered = bitmap;
        renderedZoom = zoom;
        return rendered;
    }

    // Draws the page at its bounds; the graphics is already scaled by zoom and offsetY is the scaled scroll position.
    public void Paint(Graphics graphics, float offsetY, float zoom, bool zoomChanged, int contentWidth, bool drawBorder)
    {
        if (!visible)
            return;
        if (zoomChanged)
            Release();
        Rectangle rect = new Rectangle(bounds.X, (int)(bounds.Y - offsetY / zoom), bounds.Width, bounds.Height);
        if (!graphics.IsVisible(rect))
            return;
        graphics.FillRectangle(Brushes.White, rect);
        Bitmap image = Render(zoom);
        if (image != null)
            graphics.DrawImage(image, rect);
        if (drawBorder)
            graphics.DrawRectangle(Pens.Black, rect);
    }

    public Image GetCachedImage() { return rendered; }

    // Loads the page and renders it at the last zoom (1 before the first paint).
    public Image GetPageImage(PdfPageBase value, bool reload)
    {
        SetPage(value, reload);
        return Render(renderedZoom > 0 ? renderedZoom : 1f);
    }

    // The images the page holds (LanvoDex turns them as the page shows them when asked).
    public Image[] GetPageImage(bool adjustRotate)
    {
        return page.ExtractImages(adjustRotate);
    }

    public void Release() { Release(false); }

    public void Release(bool disposing)
    {
        if (rendered != null)
            rendered.Dispose();
        rendered = null;
        if (disposing)
            page = null;
    }

    public static Image CreateBitmap(Stream source, int width, int height)
    {
        using (Image image = Image.FromStream(source))
            return new Bitmap(image, width, height);
    }
}
