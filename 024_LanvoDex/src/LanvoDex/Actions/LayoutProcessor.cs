/*
 * Abstract base that checks arguments before handing layout work to subclasses: Layout forwards to
 * the abstract DoLayout and LayoutHtml to the overridable DoHtmlLayout, and each throws
 * ArgumentNullException on null input. Subclasses can call GetPaginatedBounds to get the area to
 * lay out in, and LayoutPages gives the page that follows a given page in its section.
 */
using System.Resources;
using System.Web;
using System.Web.SessionState;
using System;
namespace LanvoDex.Actions
{
    internal abstract class LayoutProcessor
    {
        /// <summary>
        /// Set only by the constructor, which rejects null, so it is never null afterwards.
        /// </summary>
        private Graphics.PdfLayoutWidget widget;
        public LayoutProcessor(Graphics.PdfLayoutWidget element)
        {
            int messageId = 9;
            if (element == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", messageId));
            }
            widget = element;
        }
        public Graphics.PdfLayoutWidget GetLayoutWidget()
        {
            return widget;
        }
        protected abstract Graphics.PdfLayoutResult DoLayout(Graphics.PdfLayoutParams param);
        public Graphics.PdfLayoutResult Layout(Graphics.PdfLayoutParams param)
        {
            int messageId = 11;
            if (param == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", messageId));
            }
            return DoLayout(param);
        }
        public Graphics.PdfLayoutResult LayoutHtml(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
        {
            int messageId = 2;
            if (param == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", messageId));
            }
            return DoHtmlLayout(param);
        }
        public PdfNewPage LayoutPages(PdfPageBase currentPage)
        {
            int messageId = 11;
            if (currentPage == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", messageId));
            }
            PdfSection pdfSection = currentPage.Section;
            PdfNewPage result = null;
            // The value pdfSection.bwe gives for currentPage is compared with the last position:
            // for an earlier page the existing following page is returned, and for the last page a
            // new page is appended to the section.
            int index = pdfSection.bwe(currentPage);
            if (index != pdfSection.Count - 1)
            {
                result = pdfSection[index + 1];
            }
            else
            {
                result = pdfSection.Add();
            }
            return result;
        }
        /// <summary>
        /// The default returns null, so a subclass that does not override it makes LayoutHtml
        /// return null.
        /// </summary>
        protected virtual Graphics.PdfLayoutResult DoHtmlLayout(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
        {
            return null;
        }
        protected System.Drawing.RectangleF GetPaginatedBounds(Graphics.PdfLayoutParams param)
        {
            int messageId = 6;
            if (param == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", messageId));
            }
            if (param.Format.UsePaginateBounds)
            {
                return param.Format.PaginateBounds;
            }
            // Without paginate bounds, the top is reset to 0 while X, width and height come from
            // param.Bounds; for example, bounds (10, 50, 200, 300) become (10, 0, 200, 300).
            System.Drawing.RectangleF bounds = param.Bounds;
            return new System.Drawing.RectangleF(bounds.X, 0f, param.Bounds.Width, param.Bounds.Height);
        }
    }
}
