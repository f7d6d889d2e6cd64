// ICC-based colour space: written from its callers (PdfICCColor, PdfCanvas.PensAndPaths, PdfSolidBrush).
namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// An ICC-based colour space. PdfICCColor checks its colour components against ColorComponents;
    /// the canvas and the solid brush choose the colour operators from AlternateColorSpace
    /// (a device, CalGray, CalRGB or Lab colour space).
    /// </summary>
    public class PdfICCColorSpace : PdfColorSpaces
    {
        private PdfColorSpaces alternateColorSpace;
        private int colorComponents;

        public PdfICCColorSpace()
        {
        }

        /// <summary>
        /// Gets or sets the alternate colour space.
        /// </summary>
        public PdfColorSpaces AlternateColorSpace
        {
            get
            {
                return alternateColorSpace;
            }
            set
            {
                alternateColorSpace = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of colour components.
        /// </summary>
        public int ColorComponents
        {
            get
            {
                return colorComponents;
            }
            set
            {
                colorComponents = value;
            }
        }
    }
}
