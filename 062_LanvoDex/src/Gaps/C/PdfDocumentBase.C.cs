// The page-record members of PdfDocumentBase the converters call (024 PdfToImageConverter; 024 SvgConverter names them
// CollectPageFonts/CreatePageContext, 024 PdfImageExporter PreparePage/GetPage, 024 PdfToHtmlExporter bie/bih), written
// from those callers over the page's render context (PdfPageBase.RenderPage) and the renderer PdfDocumentBase.3 uses.
using System;
using System.Drawing;
using System.IO;

namespace LanvoDex
{
    public abstract partial class PdfDocumentBase
    {
        // Runs the page's content through the renderer's font pass (GraphicsRenderer.RenderWithFontCache), which
        // registers each font the page shows with DocumentFontCache; the converters call it for every page after
        // ResetFonts and before they subset the fonts the cache then holds.
        internal void ᜃ(int index)
        {
            if (index < 0 || index >= Pages.Count)
                throw new IndexOutOfRangeException("PDF doesn't contain a page #");
            DocumentContext context = Pages[index].RenderPage;
            context.LoadLayers(Pages[index], true);
            using (GraphicsRenderer renderer = new GraphicsRenderer(context.Layers, context.ImageCache, context))
            {
                renderer.RenderWithFontCache();
            }
        }

        // Records the page as a metafile into the stream (the converters rewind it and read it back with the
        // metafile reader), sized as the page's render context (RenderPage.ᜃ(), the rectangle they size the page by).
        internal void ᜀ(Stream stream, int index)
        {
            if (index < 0 || index >= Pages.Count)
                throw new IndexOutOfRangeException("PDF doesn't contain a page #");
            DocumentContext context = Pages[index].RenderPage;
            context.LoadLayers(Pages[index], true);
            Rectangle rect = context.PageRect;
            using (Image metafile = DocumentContext.CreateMetafile(stream, rect.Width, Math.Abs(rect.Height)))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(metafile))
                {
                    using (GraphicsRenderer renderer = new GraphicsRenderer(context.Layers, context.ImageCache, g, context, true))
                    {
                        renderer.RenderContent();
                    }
                }
            }
        }
    }
}
