using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Widget;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// This class encapsulates logic to draw automatic field representing a number of pages in the document.
    /// </summary>
    public class PdfPageCountField : PdfSingleValueField
    {
        #region Fields (1)

        PdfNumberStyle m_numberStyle = PdfNumberStyle.Numeric;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
        /// </summary>
        public PdfPageCountField()
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        public PdfPageCountField(PdfFontBase font)
            : base(font)
        {
            // no code
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/>.</param>
        public PdfPageCountField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no ocde
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageCountField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFont"/>.</param>
        /// <param name="bounds">The <see cref="RectangleF"/>that represents the bounds of the field. </param>
        public PdfPageCountField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            // no code
        }

        #endregion

        #region Properties (1)

        /// <summary>
        /// Gets or sets the number style.
        /// </summary>
        /// <value>The number style.</value>
        public PdfNumberStyle NumberStyle
        {
            get { return m_numberStyle; }
            set { m_numberStyle = value; }
        }

        #endregion Properties

        #region Methods (1)

        // Protected Methods (1) 

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            string pages=null;
            
            if (graphics.Page is PdfNewPage)
            {
                PdfNewPage page = PdfDynamicField.GetPageFromCanvas(graphics);
                if (page.Section.ParentDocument is LoadedPdfDocument)
                {
                    int count1 = (page.Section.ParentDocument as LoadedPdfDocument).Pages.Count;
                    pages = count1.ToString();
                }
                else
                {
                    int count = page.Section.Parent.Document.Pages.Count;
                    pages = count.ToString(NumberStyle);
                }
            }
            else if (graphics.Page is PdfPageWidget)
            {
                PdfPageWidget page = PdfDynamicField.GetPageWidgetFromCanvas(graphics);
                LoadedPdfDocument doc = page.Document as LoadedPdfDocument;

                int count = doc.Pages.Count;
                pages = count.ToString(NumberStyle);
            }
            return pages;
        }

        #endregion Methods
    }
}
