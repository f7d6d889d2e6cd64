using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Represents composite destination page number field
    /// </summary>
    public class PdfDestinationPageNumberField : PdfPageNumberField
    {
        #region Fields

        private PdfNewPage page;

        private PdfPageWidget pageWidget;

        #endregion

        #region Constructor
        /// <summary>
        /// Represents composite destination page number field
        /// </summary>
        public PdfDestinationPageNumberField()
        {

        }

        /// <summary>
        /// Represents composite destination page number field
        /// </summary>
        /// <param name="font">Special font for destination page number field</param>
        public PdfDestinationPageNumberField(PdfFontBase font)
            : base(font)
        {

        }

        /// <summary>
        /// Represents composite destination page number field
        /// </summary>
        /// <param name="font">Special font for destination page number field</param>
        /// <param name="brush">Special brush</param>
        public PdfDestinationPageNumberField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {

        }

        /// <summary>
        /// Represents composite destination page number field
        /// </summary>
        /// <param name="font">Special font for destination page number field</param>
        /// <param name="bounds">Bounds for destination page number field</param>
        public PdfDestinationPageNumberField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets destination page widget
        /// </summary>
        public PdfPageWidget PageWidget
        {
            get
            {
                return pageWidget;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException(PdfNamedAction.l + 5);
                }
                pageWidget = value;
            }
        }

        /// <summary>
        /// Gets or sets destination page
        /// </summary>
        public PdfNewPage Page
        {
            get
            {
                return page;
            }
            set
            {
                if (value==null)
                {
                    throw new System.ArgumentNullException(PdfNamedAction.l + 4);
                }
                page = value;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Return value of current automatic field
        /// </summary>
        /// <param name="graphics">The graphic context where the field will be drawn</param>
        /// <returns>Current field value</returns>
        protected internal override string GetValue(PdfCanvas graphics)
        {
            if (this.pageWidget != null)
            {
                return InternalLoadedGetValue(pageWidget);
            }

            return InternalGetValue(this.page);
        }

        #endregion
    }
}
