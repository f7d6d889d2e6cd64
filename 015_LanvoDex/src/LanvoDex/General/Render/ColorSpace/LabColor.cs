/*
 * Converts CIE L*a*b* colors to RGB. The dictionary constructor reads WhitePoint, BlackPoint and
 * Range over defaults. ToRGB turns L, a and b into three intermediate values, maps each through
 * Stage2 and scales it by the white point to get XYZ. It then converts XYZ with
 * MatrixHelper.XyzToRgb and returns the result in reverse order.
 */
using System;

namespace LanvoDex.General.Render.ColorSpace
{
    [Serializable]
    public class LabColor : PDFColorSpace
    {
        internal float[] WhitePoint;
        internal float[] FallbackValues;
        internal float[] Range;


        #region "constructors"
        internal LabColor(ContentStreamBase element)
        {
            ContentStreamBase obj;
            // Defaults are kept for any absent entry: white 1,1,1, fallback 0,0,0, and a and b
            // each ranging from -100 to 100.
            WhitePoint = new float[] { 1f, 1f, 1f };
            FallbackValues = new float[3];
            Range = new float[] { -100f, 100f, -100f, 100f };

            obj = MatrixHelper.GetEntry(element, "WhitePoint");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle)obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    WhitePoint[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }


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

            obj = MatrixHelper.GetEntry(element, "Range");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle)obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    // Range needs at least four numbers; an entry that is not an array of numbers
                    // makes the as casts yield null and the access throw.
                    Range[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }
        }
        #endregion


        #region"Initialize the LabColor as new color space."

        /// <summary> Returns the number of components that this color space requires to
        /// specify a color.
        /// </summary>
        public override int NumComponents
        {
            get { return 3; }
        }

        public float Stage2(float s1)
        {
            // Inverts the CIE Lab companding: it cubes values at or above 6/29 and uses a linear
            // segment below. Both branches give about 0.00886 at 6/29.
            if (s1 >= 6.0f / 29.0f)
            {
                return s1 * s1 * s1;
            }
            else return 3f * (6.0f / 29.0f) * (6.0f / 29.0f) * (s1 - 4.0f / 29.0f);
        }

        /// <summary>
        /// Implementation of this function of the class PDFColorSpace.
        /// </summary>
        /// <param name="comp">A PDF-specified color value, that
        /// must contain at least as many values as this color space requires
        /// to specify a color</param>
        public override float[] ToRGB(float[] comp)
        {
            // The FallbackValues array itself is returned, so writing into the result changes the
            // field.
            if (comp.Length != 3)
                return FallbackValues;

            float[] XYZ;
            float l, L, s;

            // For example, L=100 with a=b=0 gives 1 for all three values, so XYZ equals the white
            // point. L=0 gives 16/116, which is below 6/29, so Stage2 returns 0.
            l = (comp[0] + 16.0f) / 116.0f + comp[1] / 500.0f;
            L = (comp[0] + 16.0f) / 116.0f;
            s = (comp[0] + 16.0f) / 116.0f - comp[2] / 200.0f;

            // When white X and Z are within 0.0001 of these values, the field itself is
            // overwritten, so the change lasts for every later call and any other reader of
            // WhitePoint.
            if (Math.Abs(0.964203f - WhitePoint[0]) < .0001 && Math.Abs(0.824905f - WhitePoint[2]) < .0001)
            {
                WhitePoint[0] = 0.95407f;
                WhitePoint[2] = 1.08883f;
            }

            XYZ = new float[3] { WhitePoint[0] * Stage2(l), WhitePoint[1] * Stage2(L), WhitePoint[2] * Stage2(s) };
            float[] RGB;
            RGB = MatrixHelper.XyzToRgb(XYZ);

            // Reverses the three values from XyzToRgb before returning them.
            Array.Reverse(RGB);

            return RGB;
        }

        public float[] FromRGB(float[] rgbvalue)
        {
            return new float[3];
        }

        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.Lab;
            }
        }

        #endregion

        #region"Private functions"


        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }
        #endregion
    }
}
