using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Widget;
using LanvoDex.Graphics;


namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Automatic field that holds the destination page number.
    /// </summary>
    public class PdfDestinationPageNumberField : PdfPageNumberField
    {
        #region Fields

        PdfNewPage page;
        PdfPageWidget pageWidget;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
        /// </summary>
        public PdfDestinationPageNumberField()
        {
            // no code.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFontBase"/> that represents the font 
        /// for text of this <see cref="PdfDestinationPageNumberField"/>.</param>
        public PdfDestinationPageNumberField(PdfFontBase font)
            : base(font)
        {
            // no code.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFontBase"/> that represents the font 
        /// for text of this <see cref="PdfDestinationPageNumberField"/>.</param>
        /// <param name="brush">A <see cref="PdfBrush"/> that determines the color 
        /// and texture of the drawn text.</param>
        public PdfDestinationPageNumberField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
            // no code
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDestinationPageNumberField"/> class.
        /// </summary>
        /// <param name="font">A <see cref="PdfFontBase"/> that represents the font for text
        /// of this <see cref="PdfDestinationPageNumberField"/>.</param>
        /// <param name="bounds">A System.Drawing.RectangleF that represents the bounds 
        /// of this <see cref="PdfDestinationPageNumberField"/>.</param>
        public PdfDestinationPageNumberField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
            // no code
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the destination PageWidget.
        /// </summary>
        /// <value>The PageWidget.</value>
        public PdfPageWidget PageWidget
        {
            get
            {
                return pageWidget;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("PageWaidget");
                pageWidget = value;
            }
        }
        /// <summary>
        /// Gets or sets the destination page.
        /// </summary>
        /// <value>The page.</value>
        public PdfNewPage Page
        {
            get
            {
                return page;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Page");
                page = value;
            }
        }
        #endregion //Properties

        #region Overrides

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            if (pageWidget != null)
            {
                return InternalLoadedGetValue(pageWidget);
            }
            return InternalGetValue(page);
        }
        #endregion //Overrides

    }
}
