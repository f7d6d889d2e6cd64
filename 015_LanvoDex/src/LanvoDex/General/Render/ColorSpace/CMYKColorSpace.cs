using System;
using LanvoDex.Actions;

namespace LanvoDex.General.Render.ColorSpace
{
    [Serializable]
    public class CMYKColorSpace : PDFColorSpace
    {

        /// <summary> Initializes this CMYK object.
        /// </summary>
        public CMYKColorSpace()
        {
        }

        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        /// <summary>
        /// Convert the given values to CMYK representation
        /// </summary>
        public float[] FromRGB(float[] rgbvalue)
        {
            float[] fArray;
            float cyan;
            float magenta;
            float yellow;
            float black;
            float scale;

            fArray = new float[4];
            cyan = 1f - rgbvalue[0];
            magenta = 1f - rgbvalue[1];
            yellow = 1f - rgbvalue[2];
            black = Math.Min(cyan, Math.Min(magenta, yellow));
            scale = 1f - black;
            if (scale != 0)
            {
                cyan = (cyan - black) / scale;
                magenta = (magenta - black) / scale;
                yellow = (yellow - black) / scale;
            }
            else
            {
                cyan = 1f;
                magenta = 1f;
                yellow = 1f;
            }
            fArray[0] = cyan;
            fArray[1] = magenta;
            fArray[2] = yellow;
            fArray[3] = black;
            return fArray;
        }

        /// <summary> Returns the number of components that this color space requires to
        /// specify a color.
        /// </summary>
        public override int NumComponents
        {
            get
            {
                return 4;
            }
        }

        /// <summary> Returns this CMYK color space as a string object.
        /// </summary>
        public string GetName(int idx)
        {
            int oId = 0x10;
            return PdfNamedAction.DecryptString("", oId);
        }

        /// <summary>
        /// Implementation of this function of the class PDFColorSpace.
        /// </summary>
        public override ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.CMYK;
            }
        }

        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        /// <summary>Function to convert CMYK to RGB.
        /// </summary>
        public override float[] ToRGB(float[] colorElement)
        {

            if (colorElement.Length == 4)
            {
                double cyan = colorElement[0];
                double magenta = colorElement[1];
                double yellow = colorElement[2];
                double black = colorElement[3];

                double blue, green, red;
                MatrixHelper.Cmyk2Rgb(cyan, magenta, yellow, black, out blue, out green, out red);
                float b = (float)blue;
                float g = (float)green;
                float r = (float)red;
                return new float[3] { r, g, b };
            }
            return new float[3];
        }
    }
}
