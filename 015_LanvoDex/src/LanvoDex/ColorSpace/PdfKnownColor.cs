namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Represents the Complex(known) color object.
    /// </summary>
   public class PdfKnownColor : PdfComplexColor
   {
        #region Members
        /// <summary>
        /// The selected colorvalue string.
        /// </summary>
        string m_selectedColorValue;
        /// <summary>
        /// THe selected color now.
        /// </summary>
        float m_selectedDrawColor;
        /// <summary>
        /// THe selected index.
        /// </summary>
        int m_selectedIndex;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfKnownColor"/> class.
        /// </summary>
        /// <param name="colorspace">The colorspace.</param>
       public PdfKnownColor(PdfKnownColorSpace colorspace)
            : base(colorspace)
        {
            
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the index of the select color.
        /// </summary>
        /// <value>The index of the select color.</value>
        public int SelectColorIndex
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                m_selectedIndex = value;
            }
        }
        #endregion
    }
}
