using LanvoDex.General.Render.Function;

namespace LanvoDex.General.Render.ColorSpace
{
    /// <summary>A special color space that must be accompanied by an "alternate" color space in PDF files, as well as
    /// an optional PDFFunction object that uses the color space.
    /// </summary>
    public class AlternateColorSpace : PDFColorSpace
    {
        private PDFColorSpace cs;
        private PDFFunction fcn = null ;

        /// <summary>Create an AlternateColorSpace object.
        /// </summary>
        /// <param name="alternate">The "alternate" color space to use for this color space.</param>
        /// <param name="function">Using "alternate", this is the function that converts a component
        /// into an RGB representation, on which the color space
        /// specified by "alternate" is based.</param>
        public AlternateColorSpace(PDFColorSpace alternate, PDFFunction function)
        {
            cs=alternate;
            fcn=function;
        }

        public override int NumComponents
        {
            get
            {
                if (fcn != null)
                {
                    return fcn.NumInputs;
                }
                return cs.NumComponents;
            }
        }

        /// <summary>Returns the function specified in the constructor.</summary>
        internal PDFFunction Function
        {
            get { return fcn; }
        }

        /// <summary>Use the alternate color space and optional Function to convert the given values to RGB representation</summary>
        /// <param name="colorElement"/>
        public override float[] ToRGB(float[] colorElement)
        {
            float[] fArray;
            fArray = colorElement;
            if (fcn != null)
            {
                fArray = fcn.Calculate(colorElement);
            }
            return cs.ToRGB(fArray);
        }

        /// <summary>Indicates the colorspace that this object wraps around. If, for example, this colorspace represents
        /// an ICC profile in CMYK colorspace (in which AlternateColorSpace must be specified), this method will return
        /// ColorSpaceType.CMYK.</summary>
        public override ColorSpaceType ColorSpace
        {
            get { return cs.ColorSpace; }
        }
    }
}
