// The page-record members of PdfDocumentBase the converters call (024 PdfToImageConverter; 024 SvgConverter names them
// CollectPageFonts/CreatePageContext, 024 PdfImageExporter PreparePage/GetPage, 024 PdfToHtmlExporter bie/bih), written
// from those callers over the page's render context (PdfPageBase.RenderPage) and the renderer PdfDocumentBase.RenderPageImage uses.
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Graphics;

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

        // The page as a page-shape document for the SVG writer (024 SvgConverter names it CreatePageContext, 024
        // PdfImageExporter GetPage): recorded as a metafile, played back into a shape group by the metafile
        // page player over the document's font cache, and held by a page shape of the page's size in points (the
        // steps 024 PdfToImageConverter.ConvertPagesInMemory runs for each page). The built player yields the 015 page
        // tree (a ChartSeriesElement group), so the page is the 015 SizedShape the 015 SVG writer HtmlFragmentBuilder
        // walks (015 PathDataParser.3 holds a played page the same way).
        internal SizedShape CreatePageContext(int index)
        {
            MemoryStream memoryStream = new MemoryStream();
            ᜀ(memoryStream, index);
            memoryStream.Position = 0L;
            PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
            Rectangle rect = Pages[index].RenderPage.PageRect;
            float width = pdfUnitConvertor.ConvertFromPixels(rect.Width, PdfGraphicsUnit.Point);
            float height = pdfUnitConvertor.ConvertFromPixels(Math.Abs(rect.Height), PdfGraphicsUnit.Point);
            SizeF size = new SizeF(width, height);
            Bounds3 bounds = new Bounds3(memoryStream);
            bounds.Owner = DocumentFontCache;
            PageTextState textState = new PageTextState();
            textState.IsSuppressed = true;
            EmfPagePlayer player = new EmfPagePlayer(bounds, textState);
            ChartSeriesElement shapes = player.TryLoad(size, false);
            player.Dispose();
            SizedShape page = new SizedShape(size.Width, size.Height);
            page.Add3(shapes);
            return page;
        }
    }
}
