using System;
using LanvoDex.Native;
using LanvoDex.Actions;

namespace LanvoDex.ColorSpace
{
    /// <summary>
    /// Represents a color indicated in ICC-based color space.
    /// </summary>
    public class PdfICCColor : PdfComplexColor
    {
        // Hidden-string helper that no folder holds: returns its text argument unchanged.
        internal static string b(string A_0, int A_1) { return A_0; }

        /// <summary>
        ///  Initializes a new instance of the PdfICCColor class with the specified color space.
        /// </summary>
        /// <param name="colorspace">The color space.</param>
        public PdfICCColor(PdfColorSpaces colorspace)
            : base(colorspace)
        {
            iccColorSpace = colorspace as PdfICCColorSpace;
        }
        private double[] colorComponents;
        /// <summary>
        /// Gets or sets the color components of the Color.
        /// </summary>
        public double[] ColorComponents
        {
            get
            {
                return colorComponents;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12),
                        PdfNamedAction.DecryptString("", 12));
                }

                PdfICCColorSpace colorSpce = this.ColorSpace as PdfICCColorSpace;
                if (value.Length != colorSpce.ColorComponents)
                {
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 12),
                        PdfNamedAction.DecryptString("", 12));
                }
                colorComponents = value;
            }
        }
        private PdfICCColorSpace iccColorSpace;
        internal PdfICCColorSpace ColorSpaces
        {
            get
            {
                return iccColorSpace;
            }
        }
    }
}
