using System;

namespace LanvoDex.General.Render.ColorSpace
{
    /// <summary>
    /// Represents a CMYK <see cref="PDFColorSpace"/>.
    /// CMYK colours use the DeviceCMYK colour space, in which colours
    /// are specified by cyan, magenta, yellow and black components
    /// in the range 0.0 to 1.0
    /// </summary>
    [Serializable]
    public class CMYKColorSpace : PDFColorSpace
    {
        /// <summary>
        /// Create a new CMYK colour space object
        /// </summary>
        public CMYKColorSpace()
        {
        }

        #region FromCIEXYZ
        /// <summary>
        /// Converts a CIEXYZ colour value to the form represented by the colour space instance.
        /// </summary>
        /// <param name="colorvalue">Value to convert.</param>
        /// <returns>Converted value.</returns>
        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }
        #endregion

        #region FromRGB
        public float[] FromRGB(float[] rgbvalue)
        {
            float[] retValue = new float[4];

            float cyan = 1.0f - rgbvalue[0];
            float magenta = 1.0f - rgbvalue[1];
            float yellow = 1.0f - rgbvalue[2];
            float black = Math.Min(cyan, Math.Min(magenta, yellow));//取最小

            float W = 1.0f - black;
            if (W != 0.0f)//如果不是纯黑
            {
                //去除其中的灰色成份
                cyan = (cyan - black) / W;
                magenta = (magenta - black) / W;
                yellow = (yellow - black) / W;
            }
            else
            {
                //保持纯黑
                cyan = 1.0f;
                magenta = 1.0f;
                yellow = 1.0f;
            }

            retValue[0] = cyan;
            retValue[1] = magenta;
            retValue[2] = yellow;
            retValue[3] = black;

            return retValue;
        }
        #endregion

        #region NumComponents
        /// <summary>
        /// Gets the number of colour components associated with this colour space. It will always return 4.
        /// (all CMYK colour spaces are CMYK 4 components)
        /// </summary>
        public override int NumComponents
        {
            get
            {
                return 4;
            }
        }
        #endregion

        #region GetName
        public String GetName(int idx)
        {
            return "暂未处理";
        }
        #endregion

        #region Colorspace
        /// <summary>
        /// Gets the type of this <see cref="PDFColorSpace"/>. It will always return <see cref="ColorSpaceType.CMYK"/>.
        /// </summary>
        public override ColorSpaceType ColorSpace
        {
            get { return ColorSpaceType.CMYK; }
        }
        #endregion

        #region toCIEXYZ
        /// <summary>
        /// Converts the colour value defined in this <see cref="PDFColorSpace"/>'s colour space to CIEXYZ.
        /// </summary>
        /// <param name="colorvalue">Value to convert. Its length can be assumed to be 3.
        /// Each value is in the range [0.0, 1.0].</param>
        /// <returns>An array of 3 floats representing the converted value. Each
        /// value should be in the range [0.0, 1.0].</returns>
        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }
        #endregion

        #region ToRGB
        /// <summary>
        /// Converts colour value form given <see cref="ColorSpaceType"/> to RGB.
        /// </summary>
        /// <param name="colorElement">An array of colour components appropriate to the colour space.</param>
        /// <returns>An array of colour components representing RGB values.
        /// Each value should be in the range [0.0, 1.0].</returns>
        public override float[] ToRGB(float[] colorElement)
        {
            if (colorElement.Length == 4)
            {
                double c = colorElement[0];
                double m = colorElement[1];
                double y = colorElement[2];
                double k = colorElement[3];
                double r,g,b;
                PdfResolver.CMYKtoRGB(c, m, y, k, out r, out g, out b);

                float r1 = (float)r;
                float g1 = (float)g;
                float b1 = (float)b;
                return new float[] { b1, g1, r1 };
            }
            else
                return new float[3];

        }
        #endregion
    }
}
