using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
    /// <summary>
    /// Base class for all PDF fields which can have a multiple numbered values.
    /// </summary>
    public abstract class PdfMultipleNumberValueField : PdfMultipleValueField
    {
        #region Fields

        private PdfNumberStyle formats = PdfNumberStyle.Numeric;

        #endregion

        #region Constructors

        public PdfMultipleNumberValueField()
            : base()
        {
        }
        public PdfMultipleNumberValueField(PdfFontBase font)
            : base(font)
        {
        }
        public PdfMultipleNumberValueField(PdfFontBase font, PdfBrush brush)
            : base(font, brush)
        {
        }
        public PdfMultipleNumberValueField(PdfFontBase font, RectangleF bounds)
            : base(font, bounds)
        {
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value that represents the display format of a field.
        /// </summary>
        public PdfNumberStyle NumberStyle
        {
            get
            {
                return this.formats;
            }
            set
            {
                this.formats = value;
            }
        }

        #endregion
    }
}
