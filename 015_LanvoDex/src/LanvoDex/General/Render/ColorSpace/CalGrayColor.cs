/*
 * Holds a one-component calibrated gray color space. The dictionary constructor reads WhitePoint,
 * BlackPoint and Gamma over defaults set first. ToRGB raises the gray value to Gamma, scales it by
 * the first white-point value and passes it as X to MatrixHelper.XyzToRgb. FromRGB, FromCIEXYZ and
 * ToCIEXYZ return zero-filled arrays.
 */
using System;
namespace LanvoDex.General.Render.ColorSpace
{
    [Serializable]
    public class CalGrayColor : PDFColorSpace
    {

        internal float[] WhitePoint;
        internal float[] FallbackValues;
        internal float Gamma;


        internal CalGrayColor(ContentStreamBase element)
        {
            ContentStreamBase obj;

            // Defaults are set before parsing, so any entry absent from the dictionary keeps them:
            // white point 1,1,1, fallback 0,0,0 and gamma 1.
            WhitePoint = new float[] { 1f, 1f, 1f };
            FallbackValues = new float[3];
            Gamma = 1.0f;

            obj = MatrixHelper.GetEntry(element, "WhitePoint");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle)obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    // The entry must be an array of at least three numbers; otherwise the as casts
                    // yield null and the access throws.
                    WhitePoint[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }


            // The BlackPoint values are stored as FallbackValues, which ToRGB returns for input of
            // the wrong length.
            obj = MatrixHelper.GetEntry(element, "BlackPoint");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle)obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    FallbackValues[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }


            obj = MatrixHelper.GetEntry(element, "Gamma");
            if (obj != null)
            {
                Gamma = (obj as PdfNumber).FloatValue();
            }
        }

        /// <summary>
        /// Builds the same defaults as the dictionary constructor without reading any entries.
        /// </summary>
        public CalGrayColor()
        {
            WhitePoint = new float[] { 1f, 1f, 1f };
            FallbackValues = new float[3];
            Gamma = 1.0f;
        }

        ///<summary> Returns the number of components required to specify a color
        ///class of colorspace.
        ///</summary>
        public override int NumComponents
        {
            get { return 1; }
        }
        
        /// <summary>
        /// Implementation of this function of the class PDFColorSpace
        /// </summary>
        public override float[] ToRGB(float[] comp)
        {
            float[] colorvalue;
            if (comp.Length != 1)
            {
                // The field's own array is returned, so a caller that writes into the result
                // changes the fallback for later calls.
                return FallbackValues;
            }
            // Only X is set; Y and Z stay 0. For example, gray 0.5 with Gamma 2.2 and the default
            // white point gives X = 0.5^2.2 ≈ 0.2176.
            colorvalue = new float[3] { WhitePoint[0] * (float)Math.Pow(comp[0], Gamma), 0f, 0f };
            return MatrixHelper.XyzToRgb(colorvalue);
        }

        ///<summary>Convert the given values to Gray representation.
        ///</summary>
        public float[] FromRGB(float[] rgbvalue)
        {
            return new float[1];
        }

        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[1];
        }

        /// <summary>
        /// Implementation of this function of the class PDFColorSpace
        /// </summary>
        public override ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.Gray;
            }
        }

        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }
    }
}
