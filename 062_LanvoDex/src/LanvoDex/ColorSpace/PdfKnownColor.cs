namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Defines the colors in selected color space.
    /// Implements the <see cref="LanvoDex.ColorSpace.PdfComplexColor"/>
    /// </summary>
    public class PdfKnownColor : PdfComplexColor
    {
        #region Fields

        /// <summary>
        /// Stores the index of selected color.
        /// </summary>
        private int selectColorIndex = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PdfKnownColor class with the specified color space.
        /// </summary>
        /// <param name="colorspace">The color space.</param>
        public PdfKnownColor(PdfKnownColorSpace colorspace)
            : base(colorspace)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the index of selected color.
        /// </summary>
        /// <value>The select color index.</value>
        public int SelectColorIndex
        {
            get
            {
                return selectColorIndex;
            }
            set
            {
                selectColorIndex = value;
            }
        }
        #endregion
    }
}
