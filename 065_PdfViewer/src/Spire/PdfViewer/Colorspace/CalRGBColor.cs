/*
 * Converts three-component calibrated RGB values to sRGB. The internal constructor reads
 * WhitePoint, BlackPoint, Gamma and Matrix from a PDF dictionary. It then precomputes a
 * chromatic-adaptation matrix and the sRGB value of the adapted white point. ToRGB raises each
 * component to its gamma, maps the result to XYZ with the dictionary matrix, and adapts it. It
 * then converts to gamma-encoded sRGB, rescales against the white value and returns the channels
 * in reverse order. All matrices are 3×3 float arrays, multiplied by MultiplyMatrices with a row
 * vector on the left.
 */
namespace Spire.PdfViewer.Colorspace
{
    using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
    using Spire.PdfViewer.Function;
    using Spire.PdfViewer.SL.Misc;
    using System;

    [Serializable]
    public class CalRGBColor : PDFColorSpace
    {
        /// <summary>
        /// Fixed 3×3 matrices laid out so that a row vector times them through MultiplyMatrices
        /// performs the transform. XyzToLms and LmsToXyz move between XYZ and a cone-response
        /// space, and XyzToSrgb gives linear sRGB from XYZ.
        /// </summary>
        private static readonly float[] XyzToLms = new float[] { 0.40024f, -0.2263f, 0f, 0.7076f, 1.16532f, 0f, -0.08081f, 0.0457f, 0.91822f };
        private static readonly float[] LmsToXyz = new float[] { 1.859936f, 0.361191f, 0f, -1.129382f, 0.638812f, 0f, 0.219897f, -6E-06f, 1.089064f };
        private static readonly float[] XyzToSrgb = new float[] { 3.24071f, -0.969258f, 0.0556352f, -1.53726f, 1.87599f, -0.203996f, -0.498571f, 0.0415557f, 1.05707f };
        private static readonly float[] XyzToAdobeRgb = new float[] { 2.04148f, -0.969258f, 0.0134455f, -0.564977f, 1.87599f, -0.118373f, -0.344713f, 0.0415557f, 1.01527f };
        /// <summary>
        /// XYZ-to-XYZ matrix built in the constructor. It scales cone responses by per-channel
        /// ratios derived from the dictionary WhitePoint.
        /// </summary>
        internal float[] ChromaticAdaptation;
        /// <summary>
        /// Gamma-encoded sRGB of the adapted white point. ToRGB uses it as the per-channel upper
        /// input bound when rescaling.
        /// </summary>
        internal float[] RgbMatrix;
        internal float[] WhitePoint;
        /// <summary>
        /// Filled from BlackPoint. ToRGB returns it as-is, the same instance, when it gets other
        /// than three components.
        /// </summary>
        internal float[] FallbackColor;
        /// <summary>
        /// Uses the column-wise layout of the PDF Matrix entry: elements 0–2 are the X, Y, Z
        /// contributions of the first component. Defaults to identity.
        /// </summary>
        internal float[] XyzMatrix;
        internal float[] Gamma;
        internal static PDFColorSpace DefaultRgb;

        static CalRGBColor()
        {
            DefaultRgb = new PDFColorSpace(ColorSpaceType.RGB);
        }

        internal CalRGBColor(PdfObject dictionary)
        {
            this.WhitePoint = new float[] { 1f, 1f, 1f };
            this.FallbackColor = new float[3];
            this.XyzMatrix = new float[] { 1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f };
            this.Gamma = new float[] { 1f, 1f, 1f };
            // Each entry below is fetched by key, and a PdfReference result is replaced by its ᜅ
            // result. A null result keeps the default.
            PdfObject entry = CharClassifier.ᜁ(dictionary, "WhitePoint");
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).ᜅ();
            }
            if (entry != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    this.WhitePoint[i] = (float) ((entry as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
            entry = CharClassifier.ᜁ(dictionary, "BlackPoint");
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).ᜅ();
            }
            if (entry != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    this.FallbackColor[i] = (float) ((entry as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
            entry = CharClassifier.ᜁ(dictionary, "Gamma");
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).ᜅ();
            }
            if (entry != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    this.Gamma[i] = (float) ((entry as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
            entry = CharClassifier.ᜁ(dictionary, "Matrix");
            if (entry is PdfReference)
            {
                entry = (entry as PdfReference).ᜅ();
            }
            if (entry != null)
            {
                for (int i = 0; i < 9; i++)
                {
                    this.XyzMatrix[i] = (float) ((entry as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
            // a comes from CharClassifier.ᜁ on (1, 1, 1). b and dc are the dictionary WhitePoint
            // and a, each taken into cone space by XyzToLms.
            float[] a = CharClassifier.ᜁ(new float[] { 1f, 1f, 1f });
            float[] b = this.MultiplyMatrices(this.WhitePoint, XyzToLms, 3);
            float[] dc = this.MultiplyMatrices(a, XyzToLms, 3);
            // Diagonal scale dc/b per cone channel. When WhitePoint equals a, each ratio is 1.
            this.ChromaticAdaptation = new float[] { dc[0] / b[0], 0f, 0f, 0f, dc[1] / b[1], 0f, 0f, 0f, dc[2] / b[2] };
            // Wrapping the diagonal between XyzToLms and LmsToXyz, in this order, yields a matrix
            // that takes XYZ in and gives adapted XYZ out.
            this.ChromaticAdaptation = this.MultiplyMatrices(XyzToLms, this.ChromaticAdaptation, 3);
            this.ChromaticAdaptation = this.MultiplyMatrices(this.ChromaticAdaptation, LmsToXyz, 3);
            // The adapted white point is converted here, once, so that ToRGB can rescale each
            // channel against it.
            this.RgbMatrix = this.MultiplyMatrices(this.WhitePoint, this.ChromaticAdaptation, 3);
            this.RgbMatrix = this.ConvertToSrgb(this.RgbMatrix);
        }

        public override int NumComponents
        {
            get
            {
                return 3;
            }
        }

        public override ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.RGB;
            }
        }

        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public float[] FromRGB(float[] rgbvalue)
        {
            return new float[3];
        }

        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public override float[] ToRGB(float[] comp)
        {
            // Any input length other than three returns FallbackColor directly, so a caller that
            // edits the result changes the stored array.
            if (comp.Length != 3)
            {
                return this.FallbackColor;
            }
            // Per-component gamma from the dictionary. With the default of 1, the component passes
            // through unchanged.
            float a = (float) Math.Pow((double) comp[0], (double) this.Gamma[0]);
            float b = (float) Math.Pow((double) comp[1], (double) this.Gamma[1]);
            float c = (float) Math.Pow((double) comp[2], (double) this.Gamma[2]);
            float[] xyz = new float[3];
            // Applies XyzMatrix column-wise: X = M0·a + M3·b + M6·c, and likewise for Y and Z.
            // With the identity default, XYZ equals the gamma-adjusted input.
            xyz[0] = (this.XyzMatrix[0] * a) + (this.XyzMatrix[3] * b) + (this.XyzMatrix[6] * c);
            xyz[1] = (this.XyzMatrix[1] * a) + (this.XyzMatrix[4] * b) + (this.XyzMatrix[7] * c);
            xyz[2] = (this.XyzMatrix[2] * a) + (this.XyzMatrix[5] * b) + (this.XyzMatrix[8] * c);
            xyz = this.MultiplyMatrices(xyz, this.ChromaticAdaptation, 3);
            float[] rgb = this.ConvertToSrgb(xyz);
            for (int i = 0; i < rgb.Length; i++)
            {
                // Passes the range 0..RgbMatrix[i] and 0..1 to FunctionType0.Interpolate, then
                // caps the result at 1. No lower cap is applied here.
                rgb[i] = FunctionType0.Interpolate(rgb[i], 0f, this.RgbMatrix[i], 0f, 1f);
                if (rgb[i] > 1.0)
                {
                    rgb[i] = 1f;
                }
            }
            // rgb has three elements here, since a 3-element row times a 3×3 matrix gives three.
            // Red and blue are therefore swapped, giving blue-green-red order.
            if (rgb.Length == 3)
            {
                float num3 = rgb[0];
                float num4 = rgb[2];
                rgb[0] = num4;
                rgb[2] = num3;
            }
            return rgb;
        }

        private float[] ConvertToSrgb(float[] xyz)
        {
            // Clamps each channel to 0..1, then applies the sRGB transfer curve. Below 0.003928
            // the value is multiplied by 12.92; otherwise it becomes 1.055·x^(1/2.4) − 0.055.
            // Example: 0.5 becomes about 0.735.
            float[] dst = this.MultiplyMatrices(xyz, XyzToSrgb, 3);
            for (int i = 0; i < dst.Length; i++)
            {
                if (dst[i] < 0.0)
                {
                    dst[i] = 0f;
                }
                else if (dst[i] > 1.0)
                {
                    dst[i] = 1f;
                }
                if (dst[i] < 0.003928)
                {
                    dst[i] *= 12.92f;
                }
                else
                {
                    dst[i] = (float) ((Math.Pow((double) dst[i], 0.4166666666666667) * 1.055) - 0.055);
                }
            }
            return dst;
        }

        internal float[] MultiplyMatrices(float[] left, float[] right, int size)
        {
            // left is treated as left.Length / size rows of size columns, and right as size rows.
            // A 3-element left with a 9-element right gives a 3-element row, and two 9-element
            // inputs give a 3×3 product.
            int length = left.Length / size;
            int num2 = right.Length / size;
            float[] dst = new float[length * num2];
            for (int row = 0; row < length; row++)
            {
                for (int column = 0; column < num2; column++)
                {
                    for (int k = 0; k < size; k++)
                    {
                        // dst starts at zero, so each cell accumulates the dot product of a row of
                        // left with a column of right.
                        dst[(row * num2) + column] += left[(row * size) + k] * right[(k * num2) + column];
                    }
                }
            }
            return dst;
        }
    }
}
