/*
 * Converts between RGB and four-component CMYK values for a PDF colour space. FromRGB derives CMYK
 * with plain arithmetic. ToRGB hands the four components to CharClassifier.ᜀ and stores the three
 * values it writes back in reverse order. The CIE XYZ conversions return zero-filled arrays, and
 * GetName returns a fixed name. Nothing is kept between calls.
 */
namespace Spire.PdfViewer.Colorspace
{
    using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
    using Spire.PdfViewer.SL.Misc;
    using System;

    [Serializable]
    public class CMYKColorSpace : PDFColorSpace
    {
        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public float[] FromRGB(float[] rgbvalue)
        {
            // K is the smallest of the three inverted channels, and C, M and Y are then rescaled
            // by 1 − K. Example: (0.2, 0.2, 0.2) inverts to 0.8 each, K = 0.8, and each of C, M, Y
            // becomes (0.8 − 0.8) / 0.2 = 0, giving (0, 0, 0, 0.8).
            float[] numArray = new float[4];
            float num2 = 1f - rgbvalue[0];
            float num3 = 1f - rgbvalue[1];
            float num4 = 1f - rgbvalue[2];
            float num5 = Math.Min(num2, Math.Min(num3, num4));
            float num6 = 1f - num5;
            // 1 − K is zero only when every input channel is 0. This branch avoids dividing by
            // zero and sets C, M and Y to 1 alongside K = 1.
            if (num6 != 0f)
            {
                num2 = (num2 - num5) / num6;
                num3 = (num3 - num5) / num6;
                num4 = (num4 - num5) / num6;
            }
            else
            {
                num2 = 1f;
                num3 = 1f;
                num4 = 1f;
            }
            numArray[0] = num2;
            numArray[1] = num3;
            numArray[2] = num4;
            numArray[3] = num5;
            return numArray;
        }

        public string GetName(int idx)
        {
            return "Cyan";
        }

        public override float[] ToRGB(float[] colorElement)
        {
            // An input of any length other than four yields a zero array. The three out values
            // from ᜀ are written in reverse, the third into index 0 and the first into index 2.
            if (colorElement.Length == 4)
            {
                double num = colorElement[0];
                double num2 = colorElement[1];
                double num3 = colorElement[2];
                double num4 = colorElement[3];
                double num5;
                double num6;
                double num7;
                CharClassifier.ᜀ(num, num2, num3, num4, out num5, out num6, out num7);
                float num8 = (float) num5;
                float num9 = (float) num6;
                float num10 = (float) num7;
                float[] result = new float[3];
                result[0] = num10;
                result[1] = num9;
                result[2] = num8;
                return result;
            }
            return new float[3];
        }

        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public override ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.CMYK;
            }
        }

        public override int NumComponents
        {
            get
            {
                return 4;
            }
        }
    }
}
