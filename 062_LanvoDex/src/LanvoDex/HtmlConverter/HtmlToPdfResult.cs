using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.HtmlConverter
{
    // Written from its caller (PdfSection.ConvertHtml): the page image an HtmlConverter rendered, the heights
    // (points) of its parts between page breaks, and drawing it over pages.
    internal class HtmlToPdfResult : IDisposable
    {
        private Image renderedImage;
        private readonly ArrayList pageBreakCollection;

        internal HtmlToPdfResult(Image renderedImage, ArrayList pageBreakCollection)
        {
            this.renderedImage = renderedImage;
            this.pageBreakCollection = pageBreakCollection ?? new ArrayList();
        }

        public Image RenderedImage
        {
            get { return renderedImage; }
        }

        public ArrayList PageBreakCollection
        {
            get { return pageBreakCollection; }
        }

        /// <summary>
        /// Draws the image from the top of the page, a page-high slice per page (the next pages of the
        /// section follow; only one page for a one-page layout). Returns the last page and the bounds drawn on it.
        /// </summary>
        public PdfLayoutResult Render(PdfPageBase page, PdfTextLayout format)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            Bitmap bitmap = renderedImage as Bitmap ?? new Bitmap(renderedImage);
            PdfUnitConvertor convertor = new PdfUnitConvertor();
            int pageHeight = Math.Max((int)convertor.ConvertToPixels(page.GetClientSize().Height, PdfGraphicsUnit.Point), 1);
            RectangleF bounds = RectangleF.Empty;
            int y = 0;
            while (true)
            {
                int height = Math.Min(pageHeight, bitmap.Height - y);
                Bitmap part = bitmap.Clone(new Rectangle(0, y, bitmap.Width, height), bitmap.PixelFormat);
                page.Canvas.DrawImage(PdfImage.FromImage(part), new PointF(0f, 0f));
                bounds = new RectangleF(PointF.Empty, convertor.ConvertFromPixels(new SizeF(bitmap.Width, height), PdfGraphicsUnit.Point));
                y += height;
                if (y >= bitmap.Height || (format != null && format.Layout == PdfLayoutType.OnePage))
                {
                    break;
                }
                PdfSection section = page.Section;
                int index = section.IndexOfPageBase(page);
                page = index == section.Count - 1 ? section.Add() : section[index + 1];
            }
            return new PdfLayoutResult(page, bounds);
        }

        public void Dispose()
        {
            if (renderedImage != null)
            {
                renderedImage.Dispose();
                renderedImage = null;
            }
        }
    }
}
