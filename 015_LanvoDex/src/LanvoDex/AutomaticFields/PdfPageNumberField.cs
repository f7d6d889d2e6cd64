using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents page number field
    /// </summary>
    public class PdfPageNumberField : PdfMultipleNumberValueField
    {

        #region Constructor

        /// <summary>
        /// Represents page number field
        /// </summary>
        public PdfPageNumberField()
        {
        }

        /// <summary>
        /// Represents page number field
        /// </summary>
        /// <param name="font">Special font for page number field</param>
        public PdfPageNumberField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents page number field
        /// </summary>
        /// <param name="font">Special font for page number field</param>
        /// <param name="brush">Special brush</param>
        public PdfPageNumberField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents page number field
        /// </summary>
        /// <param name="font">Special font for page number field</param>
        /// <param name="bounds">Rectangle area for page number</param>
        public PdfPageNumberField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {

        }

        #endregion

        #region Override methods

        /// <summary>
        /// Return value of current automatic field
        /// </summary>
        /// <param name="graphics">The graphic context where the field will be drawn</param>
        /// <returns>Current field value</returns>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            string result = null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
                if (page.Section.ownerDocument is PdfLoadedDocument)
                {
                    PdfLoadedDocument document = page.Section.ownerDocument as PdfLoadedDocument;
                    int count = document.Pages.Count;
                    for (int i = 0; i < count; i++)
                    {
                        PdfNewPage holder = document.Pages[i] as PdfNewPage;
                        if (holder != null && holder.Dictionary.Equals(graphics.Page.Dictionary))
                        {
                            result = NumberFormatter.FormatNumber(i + 1, NumberStyle);
                        }
                    }
                }
                else
                {
                    result = InternalGetValue(page);
                }
            }
            if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget pageWidget = PdfDynamicField.GetPageWidget(graphics);
                result = InternalLoadedGetValue(pageWidget);
            }
            return result;
        }

        /// <summary>
        /// Gets actual value of automatic page number field
        /// </summary>
        /// <param name="page">New page</param>
        /// <returns>Current page number</returns>
        protected string InternalGetValue(PdfNewPage page)
        {
            int pageIndex = page.Section.Parent.Document.Pages.IndexOf(page) + 1;

            return NumberFormatter.FormatNumber(pageIndex, NumberStyle);
        }

        /// <summary>
        /// Gets actual value of automatic page number field from loaded page
        /// </summary>
        /// <param name="pageWidget">Loaded page</param>
        /// <returns>Current page number</returns>
        protected string InternalLoadedGetValue(PdfPageWidget pageWidget)
        {
            PdfLoadedDocument loadedDocument = pageWidget.Document as PdfLoadedDocument;
            int pageIndex = loadedDocument.Pages.IndexOf(pageWidget) + 1;
            return NumberFormatter.FormatNumber(pageIndex, NumberStyle);
        }

        #endregion
    }
}
