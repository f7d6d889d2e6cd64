namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// A colour in a separation colour space, given by its tint; the solid brush draws it as the gray
    /// level of its tint and the canvas selects the gray operators for it.
    /// </summary>
    public class PdfSeparationColor : PdfComplexColor
    {
        private double tint;

        public PdfSeparationColor(PdfColorSpaces colorspace)
            : base(colorspace)
        {
        }

        /// <summary>
        /// Gets or sets the tint, from 0.0 to 1.0.
        /// </summary>
        public double Tint
        {
            get
            {
                return tint;
            }
            set
            {
                tint = value;
            }
        }
    }
}
