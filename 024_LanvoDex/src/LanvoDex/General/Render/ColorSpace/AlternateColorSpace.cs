using System;
using LanvoDex.General.Render.Function;

namespace LanvoDex.General.Render.ColorSpace
{
    /// <summary>
    /// A PDF Colour Space that exists alongside other colour spaces
    /// returning the equivalent sRGB colour
    /// </summary>
    public class AlternateColorSpace : PDFColorSpace
    {
        private PDFColorSpace alternate;
        private PDFFunction function;

        /// <summary>
        /// Create a new Alternate Colour space object
        /// </summary>
        /// <param name="alternate">Alternate Colour space to use when returning colours</param>
        /// <param name="function">Colour conversion function</param>
        public AlternateColorSpace(PDFColorSpace alternate, PDFFunction function)
        {
            this.alternate = alternate;
            this.function = function;
        }

        /// <summary>
        /// Get the number of components in this colour space
        /// </summary>
        public override int NumComponents
        {
            get
            {
                if (function != null)
                {
                    return function.NumInputs;
                }
                return alternate.NumComponents;
            }
        }

        internal PDFFunction Function
        {
            get
            {
                return function;
            }
        }
        
        /// <summary>
        /// Return an set of colour values converted by the function
        /// </summary>
        /// <param name="colorElement">colour values to convert</param>
        /// <returns>converted colour values</returns>
        public override float[] ToRGB(float[] colorElement)
        {
            float[] converted;

            if (function != null)
            {
                converted = function.Calculate(colorElement);
            }
            else
            {
                converted = colorElement;
            }

            return alternate.ToRGB(converted);
        }

        /// <summary>
        /// Get the Colour Space Type
        /// </summary>
        public override ColorSpaceType ColorSpace
        {
            get
            {
                return alternate.ColorSpace;
            }
        }
    }
}
