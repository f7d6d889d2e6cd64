/*
 * Models a single-component calibrated gray colour space. The internal constructor fills
 * WhitePoint, DefaultOutput and Gamma from a PDF dictionary, keeping the defaults for absent
 * entries. ToRGB applies the gamma and a white-point scale, then passes a three-value array to
 * CharClassifier.ᜀ.
 */
namespace Spire.PdfViewer.Colorspace
{
    using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
    using Spire.PdfViewer.SL.Misc;
    using System;

    [Serializable]
    public class CalGrayColor : PDFColorSpace
    {
        /// <summary>
        /// Three entries, defaulting to 1, 1, 1. ToRGB reads only element 0.
        /// </summary>
        internal float[] WhitePoint;
        /// <summary>
        /// Filled from the BlackPoint entry. ToRGB returns this same array instance, not a copy,
        /// when it receives the wrong number of components.
        /// </summary>
        internal float[] DefaultOutput;
        internal float Gamma;

        internal CalGrayColor(PdfObject dictionary)
        {
            this.WhitePoint = new float[] { 1f, 1f, 1f };
            this.DefaultOutput = new float[3];
            this.Gamma = 1f;
            PdfObject s = CharClassifier.ᜁ(dictionary, "WhitePoint");
            // A PdfReference result is replaced by what its ᜅ returns before the array is read. A
            // null result leaves the default in place.
            if (s is PdfReference)
            {
                s = (s as PdfReference).ᜅ();
            }
            if (s != null)
            {
                // Exactly three array elements are read, and each must be a PdfNumber for the cast
                // chain to succeed.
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
                    this.DefaultOutput[i] = (float) ((s as PdfArray).ᜂ(i) as PdfNumber).ᜂ();
                }
            }
            PdfObject num4 = CharClassifier.ᜁ(dictionary, "Gamma");
            if (num4 != null)
            {
                this.Gamma = (float) (num4 as PdfNumber).ᜂ();
            }
        }

        public CalGrayColor()
        {
            this.WhitePoint = new float[] { 1f, 1f, 1f };
            this.DefaultOutput = new float[3];
            this.Gamma = 1f;
        }

        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[1];
        }

        public float[] FromRGB(float[] rgbvalue)
        {
            return new float[1];
        }

        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public override float[] ToRGB(float[] comp)
        {
            if (comp.Length == 1)
            {
                // Example: comp 0.5 with Gamma 2.2 gives 0.5^2.2 ≈ 0.218, which is scaled by
                // WhitePoint[0]. Indexes 1 and 2 stay 0.
                float num = (float) Math.Pow((double) comp[0], (double) this.Gamma);
                float[] rgbvalue = new float[3];
                rgbvalue[0] = this.WhitePoint[0] * num;
                return CharClassifier.ᜀ(rgbvalue);
            }
            return this.DefaultOutput;
        }

        public override ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.Gray;
            }
        }

        public override int NumComponents
        {
            get
            {
                return 1;
            }
        }
    }
}
