/*
 * Converts CIE L*a*b* values for a PDF Lab colour space. The internal constructor reads
 * WhitePoint, BlackPoint and Range from a dictionary, keeping the defaults for absent entries.
 * ToRGB inverts the Lab encoding with Stage2, then passes the result to CharClassifier.ᜀ.
 */
namespace Spire.PdfViewer.Colorspace
{
    using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
    using Spire.PdfViewer.SL.Misc;
    using System;

    [Serializable]
    public class LabColor : PDFColorSpace
    {
        internal float[] WhitePoint;
        /// <summary>
        /// Filled from BlackPoint. ToRGB returns this same instance when it gets other than three
        /// components.
        /// </summary>
        internal float[] FallbackColor;
        /// <summary>
        /// Holds a* min, a* max, b* min and b* max. Defaults to −100..100 for both.
        /// </summary>
        internal float[] Range;

        internal LabColor(PdfObject dictionary)
        {
            this.WhitePoint = new float[] { 1f, 1f, 1f };
            this.FallbackColor = new float[3];
            this.Range = new float[] { -100f, 100f, -100f, 100f };
            // Each key is fetched, and a PdfReference result is replaced by its ᜅ result. A null
            // result keeps the default, and array elements must be PdfNumbers.
            PdfObject s = CharClassifier.ᜁ(dictionary, "WhitePoint");
            if (s is PdfReference)
            {
                s = (s as PdfReference).ᜅ();
            }
            if (s != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    this.WhitePoint[i] = (float) ((s as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
            s = CharClassifier.ᜁ(dictionary, "BlackPoint");
            if (s is PdfReference)
            {
                s = (s as PdfReference).ᜅ();
            }
            if (s != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    this.FallbackColor[i] = (float) ((s as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
            s = CharClassifier.ᜁ(dictionary, "Range");
            if (s is PdfReference)
            {
                s = (s as PdfReference).ᜅ();
            }
            if (s != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    this.Range[i] = (float) ((s as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
        }

        public ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.Lab;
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

        /// <summary>
        /// Inverts the Lab companding. At or above 6/29 the value is cubed; below it the linear
        /// segment 3(6/29)²·(s1 − 4/29) is used. Example: 0.2 gives 0.1284 × 0.0621 ≈ 0.00797.
        /// </summary>
        public float Stage2(float s1)
        {
            if (s1 >= 0.20689656f)
            {
                return ((s1 * s1) * s1);
            }
            return (0.12841855f * (s1 - 0.13793103f));
        }

        public override float[] ToRGB(float[] comp)
        {
            if (comp.Length != 3)
            {
                return this.FallbackColor;
            }
            // Standard Lab inverse: fy = (L + 16)/116, fx = fy + a/500, fz = fy − b/200. Example:
            // L 50, a 0, b 0 gives 0.569 for all three, which Stage2 cubes to about 0.184.
            float num = ((comp[0] + 16f) / 116f) + (comp[1] / 500f);
            float num2 = (comp[0] + 16f) / 116f;
            float num3 = ((comp[0] + 16f) / 116f) - (comp[2] / 200f);
            float[] rgbvalue = new float[3];
            // All three results are scaled by WhitePoint[0].
            rgbvalue[0] = this.WhitePoint[0] * this.Stage2(num);
            rgbvalue[1] = this.WhitePoint[0] * this.Stage2(num2);
            rgbvalue[2] = this.WhitePoint[0] * this.Stage2(num3);
            return CharClassifier.ᜀ(rgbvalue);
        }

        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public override int NumComponents
        {
            get
            {
                return 3;
            }
        }
    }
}
