// Slice B: the page templates of a document (header, footer and side areas, with their own versions for even
// and odd pages, and stamps), held by no folder; written from its callers: PdfDocumentBase/PdfDocument.Template,
// the section's margins and template drawing (015 PdfSection: HasDocumentTemplates, IsAlternatePage,
// GetDocumentTop/Bottom/Left/RightTemplate(page, alternate), Stamps) and the page's client area (062 PdfPageBase:
// IsOddPage, VisibilityTemplate, GetTop/Bottom/Left/Right(page, isOdd)) and the template element (UsedTemplate).
namespace LanvoDex
{
    /// <summary>
    /// The templates drawn on every page of a document.
    /// </summary>
    public class PdfDocumentTemplate
    {
        private PdfStampCollection stamps;

        public PdfPageTemplateElement Top { get; set; }

        public PdfPageTemplateElement Bottom { get; set; }

        public PdfPageTemplateElement Left { get; set; }

        public PdfPageTemplateElement Right { get; set; }

        public PdfPageTemplateElement EvenTop { get; set; }

        public PdfPageTemplateElement EvenBottom { get; set; }

        public PdfPageTemplateElement EvenLeft { get; set; }

        public PdfPageTemplateElement EvenRight { get; set; }

        public PdfPageTemplateElement OddTop { get; set; }

        public PdfPageTemplateElement OddBottom { get; set; }

        public PdfPageTemplateElement OddLeft { get; set; }

        public PdfPageTemplateElement OddRight { get; set; }

        /// <summary>
        /// Gets the stamps drawn on every page.
        /// </summary>
        public PdfStampCollection Stamps
        {
            get
            {
                if (stamps == null)
                    stamps = new PdfStampCollection();
                return stamps;
            }
        }

        /// <summary>
        /// Whether templates of their own are set for even or odd pages.
        /// </summary>
        internal bool HasDocumentTemplates()
        {
            return EvenTop != null || EvenBottom != null || EvenLeft != null || EvenRight != null
                || OddTop != null || OddBottom != null || OddLeft != null || OddRight != null;
        }

        /// <summary>
        /// Whether the page is an odd page of its document (page number 1, 3, ...).
        /// </summary>
        internal bool IsOddPage(PdfPageBase page)
        {
            if (page == null)
                throw new System.ArgumentNullException("page");
            PdfDocumentBase document = page.Document;
            int index = document != null ? document.Pages.IndexOf(page) : 0;
            return index < 0 || index % 2 == 0;
        }

        internal bool IsAlternatePage(PdfPageBase page)
        {
            return IsOddPage(page);
        }

        // The same two questions under the names the template element's docking (015 PdfPageTemplateElement:
        // UsedTemplate(), UsedTemplate(page)) and the page's client area (062: VisibilityTemplate()) use.
        internal bool UsedTemplate()
        {
            return HasDocumentTemplates();
        }

        internal bool UsedTemplate(PdfPageBase page)
        {
            return IsOddPage(page);
        }

        internal bool VisibilityTemplate()
        {
            return HasDocumentTemplates();
        }

        // The template of the page: the odd or even page's own one when set, else the one of every page.
        internal PdfPageTemplateElement GetTop(PdfPageBase page, bool isOdd)
        {
            return (isOdd ? OddTop : EvenTop) ?? Top;
        }

        internal PdfPageTemplateElement GetBottom(PdfPageBase page, bool isOdd)
        {
            return (isOdd ? OddBottom : EvenBottom) ?? Bottom;
        }

        internal PdfPageTemplateElement GetLeft(PdfPageBase page, bool isOdd)
        {
            return (isOdd ? OddLeft : EvenLeft) ?? Left;
        }

        internal PdfPageTemplateElement GetRight(PdfPageBase page, bool isOdd)
        {
            return (isOdd ? OddRight : EvenRight) ?? Right;
        }

        internal PdfPageTemplateElement GetDocumentTopTemplate(PdfPageBase page, bool isOdd)
        {
            return GetTop(page, isOdd);
        }

        internal PdfPageTemplateElement GetDocumentBottomTemplate(PdfPageBase page, bool isOdd)
        {
            return GetBottom(page, isOdd);
        }

        internal PdfPageTemplateElement GetDocumentLeftTemplate(PdfPageBase page, bool isOdd)
        {
            return GetLeft(page, isOdd);
        }

        internal PdfPageTemplateElement GetDocumentRightTemplate(PdfPageBase page, bool isOdd)
        {
            return GetRight(page, isOdd);
        }
    }
}
