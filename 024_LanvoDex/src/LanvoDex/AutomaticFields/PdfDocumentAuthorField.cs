using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Widget;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// This class encapsulates logic to draw automatic field representing a DocumentInformation.Author.
    /// </summary>
    public class PdfDocumentAuthorField : PdfSingleValueField
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentAuthorField"/> class.
        /// </summary>
        public PdfDocumentAuthorField()
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentAuthorField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        public PdfDocumentAuthorField(PdfFontBase font)
            : base(font)
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentAuthorField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfDocumentAuthorField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no ocde
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentAuthorField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="bounds">The <see cref="RectangleF"/>that represents the bounds of the field. </param>
        public PdfDocumentAuthorField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            // no code
        }

        #endregion

        #region Overrides


        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            string str=null;
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = PdfDynamicField.GetPageFromCanvas(graphics);
                str=page.Document.DocumentInformation.Author;
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget page = PdfDynamicField.GetPageWidgetFromCanvas(graphics);
                str = page.Document.DocumentInformation.Author;
            }
            return str;
        }
        #endregion
    }
}
