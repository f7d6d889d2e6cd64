using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents composite page count field
    /// </summary>
    public class PdfPageCountField : PdfSingleValueField
    {
        #region Fields - public

        private PdfNumberStyle numberStyle = PdfNumberStyle.Numeric;
        #endregion

        #region Constructor

        /// <summary>
        /// Represents composite page count field
        /// </summary>
        public PdfPageCountField()
        {

        }

        /// <summary>
        /// Represents composite page count field
        /// </summary>
        /// <param name="font">Special font</param>
        public PdfPageCountField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents composite page count field
        /// </summary>
        /// <param name="font">Special font</param>
        /// <param name="brush">Special brush</param>
        public PdfPageCountField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents composite page count field
        /// </summary>
        /// <param name="font">Special font</param>
        /// <param name="bounds">Rectangle bounds</param>
        public PdfPageCountField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {

        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets number style
        /// </summary>
        public PdfNumberStyle NumberStyle
        {
            get
            {
                return numberStyle;
            }
            set
            {
                numberStyle = value;
            }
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
                if (page.Section.ownerDocument is PdfLoadedDocument)
                {
                    PdfLoadedDocument document = page.Section.ownerDocument as PdfLoadedDocument;
                    value = NumberFormatter.FormatNumber(document.Pages.Count, NumberStyle);
                }
                else
                {
                    PdfDocumentBase document = page.Section.Parent.Document;
                    value = NumberFormatter.FormatNumber(document.Pages.Count, NumberStyle);
                }
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget pageWidget = PdfDynamicField.GetPageWidget(graphics);
                PdfLoadedDocument document = pageWidget.Document as PdfLoadedDocument;
                value = NumberFormatter.FormatNumber(document.Pages.Count, NumberStyle);
            }
            return value;
        }

        #endregion
    }
}
