using System.Collections.Generic;
using System.Drawing;
using LanvoDex;

/// <summary>
/// The page-render context's members under the method names the page content renderer
/// (024 GraphicsRenderer) calls them by; 062 PageContentRenderer calls the same ones on its page
/// context as Page(), Rotation(), CropBox(), RenderWidth()/RenderHeight() and Resources2().
/// </summary>
internal partial class DocumentContext
{
    // The page being rendered.
    internal PdfPageBase GetPage() { return Page; }
    internal PdfPageBase CurrentPage() { return Page; }
    internal PdfPageBase GetPdfDocument() { return Page; }
    internal PdfPageBase GetDocument() { return Page; }
    internal PdfPageBase ᜅ() { return Page; }

    // The page rotation and its crop box in points.
    internal PdfPageRotateAngle GetRotation() { return RotateAngle; }
    internal RectangleF GetBounds() { return Bounds; }
    internal RectangleF GetPageBounds() { return Bounds; }

    // The page size in points (the renderer draws with GraphicsUnit.Point).
    internal float GetWidth() { return PageWidth; }
    internal float GetHeight() { return PageHeight; }
    internal float GetPageHeight() { return PageHeight; }

    // The page resources (fonts, images, forms) the renderer looks names up in.
    internal ResourceDictionary2 GetResources() { return ImageCache; }

    // The rendered page rectangle in pixels (024 PdfToImageConverter reads its Width/Height).
    internal Rectangle ᜃ() { return PageRect; }

    // The names 062 PdfPageBase calls its page renderer's by (062 PageImageRenderer: HasContent, LoadPageContent
    // as Load, GetImages(enabled) = GetPageImages(false, enabled), which is ExtractImages(false, includeInline) here).
    internal bool HasContent() { return CanRender(); }
    internal void Load(PdfPageBase page, bool reload) { LoadLayers(page, reload); }

    internal Image[] GetImages(bool includeInline)
    {
        List<RectangleF> imageBounds = new List<RectangleF>();
        return ExtractImages(false, includeInline, ref imageBounds);
    }
}
