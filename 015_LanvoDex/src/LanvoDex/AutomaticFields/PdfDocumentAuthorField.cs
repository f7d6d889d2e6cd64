using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents composite Document Author field
    /// </summary>
    public class PdfDocumentAuthorField : PdfSingleValueField
    {
        #region Constructor
        /// <summary>
        /// Represents composite Document Author field
        /// </summary>
        public PdfDocumentAuthorField()
        {
        }

        /// <summary>
        /// Represents composite Document Author field
        /// </summary>
        /// <param name="font">Special font</param>
        public PdfDocumentAuthorField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents composite Document Author field
        /// </summary>
        /// <param name="font">Special font</param>
        /// <param name="brush">Special brush</param>
        public PdfDocumentAuthorField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents composite Document Author field
        /// </summary>
        /// <param name="font">Special font</param>
        /// <param name="bounds">Bounds</param>
        public PdfDocumentAuthorField(PdfFontBase font, RectangleF bounds)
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
            string value = null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = PdfDynamicField.GetNewPage(graphics);
                PdfDocumentBase document = page.Document;
                value = document.DocumentInformation.Author;
            }
            if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget pageWidget = PdfDynamicField.GetPageWidget(graphics);
                value = pageWidget.Document.DocumentInformation.Author;
            }
            return value;
        }

        #endregion
    }
}
