using System;
using LanvoDex.Exceptions;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Abstract class containing the common properties fot the <see cref="PdfBlend"/>.
    /// </summary>
    public abstract class PdfBlendBase
    {
        private const float NormalizingConstant = 1000.0f;
        private int _count;
        private readonly string errorMessage;
        private readonly int errorCode;
        private float[] _positions;

        //Constractors
        /// <summary>
        /// Instance a empty <see cref="PdfBlendBase"/>.
        /// </summary>
        protected PdfBlendBase()
        {
        }

        /// <summary>
        /// Instance a <see cref="PdfBlendBase"/> with a count.
        /// </summary>
        /// <param name="count">Count of positions</param>
        protected PdfBlendBase(int count)
        {
        }

        /// <summary>
        /// Positions and count  of the factors in the <see cref="PdfBlend"/>.
        /// </summary>
        public float[] Positions 
        {
            get 
            {
                return _positions;
            }
            set
            {
                if (value == null) throw new ArgumentNullException(SR.GetString("IDS_GRAPHICS_VALUENULL"));
                _positions = SetArray(value) as float[];
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        protected int Count 
        {
            get 
            {
                return _count;
            }
        }
        //Methods
        /// <summary>
        /// Greatest commonn divisor.
        /// </summary>
        /// <param name="values">Specified float values.</param>
        /// <returns>Returns a greatest commonn divisor value.</returns>
        protected static float Gcd(float[] values)
        {
            float gcd = 0;
            if (values == null) throw new ArgumentNullException(SR.GetString("IDS_GRAPHICS_VALUENULL"));
            else if (values.Length < 1) throw new ArgumentException(SR.GetString("IDS_GRAPHICS_LENGTH"), SR.GetString("IDS_GRAPHICS_LENGTH"));
            else if (values.Length <= 1) return values[0];
            gcd = values[0];
            int start = 1, end = values.Length;
            while (start < end) 
            {
                gcd = Gcd(values[start], gcd);
                if (gcd == 0.001f) break;
                start++;
            }
            return gcd;
        }

        /// <summary>
        /// Greatest commonn divisor.
        /// </summary>
        /// <param name="u">Value 'u'.</param>
        /// <param name="v">Value 'v'.</param>
        /// <returns>Returns a greatest commonn divisor value.</returns>
        protected static float Gcd(float u, float v)
        {
            if (u < 0) throw new ArgumentOutOfRangeException(SR.GetString("IDS_GRAPHICS_VALUE"));
            if (u > 1) throw new ArgumentOutOfRangeException(SR.GetString("IDS_GRAPHICS_VALUE"));
            if (v < 0) throw new ArgumentOutOfRangeException(SR.GetString("IDS_GRAPHICS_VALUE"));
            if (v > 1) throw new ArgumentOutOfRangeException(SR.GetString("IDS_GRAPHICS_VALUE"));

            int _u = (int)Math.Max(1, u * NormalizingConstant);
            int _v = (int)Math.Max(1, v * NormalizingConstant);
            int gcd = Gcd(_u, _v);
            return gcd / NormalizingConstant;
        }

        /// <summary>
        /// Greatest commonn divisor.
        /// </summary>
        /// <param name="u">First value.</param>
        /// <param name="v">Second value.</param>
        /// <returns>Returns a greatest commonn divisor value.</returns>
        protected static int Gcd(int u, int v)
        {
            if (u <= 0) throw new ArgumentOutOfRangeException(SR.GetString("IDS_GRAPHICS_VALUE"), SR.GetString("IDS_GRAPHICS_VALUE"));
            if (v <= 0) throw new ArgumentOutOfRangeException(SR.GetString("IDS_GRAPHICS_VALUE"), SR.GetString("IDS_GRAPHICS_VALUE"));
            if (u == 1 || v == 1) return 1;

            int a = 0, b = v, c = u;

            do 
            {
                a = b;
                b = c % b;
                c = a;
            }
            while (b > 0);

            return c;
        }

        private static bool even(int x, int y) 
        {
            bool result = true;
            result &= (x & 1) <= 0;
            result &= (y & 1) <= 0;
            return result;
        }

        private static bool even(int x) 
        {
            return (x & 1) <= 0;
        }

        /// <summary>
        /// Blends two colors in the specified depth.
        /// </summary>
        /// <param name="depth">Blending depth.</param>
        /// <param name="firstColor">First color.</param>
        /// <param name="secondColor">Second color.</param>
        /// <returns>Returns a <see cref="PdfRGBColor"/> color.</returns>
        internal static PdfRGBColor InterpolateColor(double depth, PdfRGBColor firstColor, PdfRGBColor secondColor, PdfColorSpace colorSpace)
        {
            PdfRGBColor result = new PdfRGBColor();
            switch (colorSpace) 
            {
                default:
                    throw new ArgumentException();
                case PdfColorSpace.RGB:
                    float red = (float)Lerp(depth, firstColor.Red, secondColor.Red);
                    float greem = (float)Lerp(depth, firstColor.Green, secondColor.Green);
                    float blue = (float)Lerp(depth, firstColor.Blue, secondColor.Blue);
                    result =  new PdfRGBColor(red, greem, blue);
                    break;
                case PdfColorSpace.CMYK:
                    float cyan = (float)Lerp(depth, firstColor.Cyan, secondColor.Cyan);
                    float magenta = (float)Lerp(depth, firstColor.Magenta, secondColor.Magenta);
                    float yellow = (float)Lerp(depth, firstColor.Yellow, secondColor.Yellow);
                    float blank = (float)Lerp(depth, firstColor.Black, secondColor.Black);
                    result = new PdfRGBColor(cyan, magenta, yellow, blank);
                    break;
                case PdfColorSpace.GrayScale:
                    float gray = (float)Lerp(depth, firstColor.Gray, secondColor.Gray);
                    result = new PdfRGBColor(gray);
                    break;
            }
            return result;
        }

        /// <summary>
        ///  Linear interpolation algorithm.
        /// </summary>
        /// <param name="depth">Blending depth.</param>
        /// <param name="firstValue">The first color.</param>
        /// <param name="secondValue">The second color.</param>
        /// <returns>Returns a color.</returns>
        internal static double Lerp(double depth, double firstValue, double secondValue)
        {
            if (depth == 0.0) return firstValue;
            else if (depth == 1.0) return secondValue;
            else return firstValue + (depth - 0.0) * (secondValue - firstValue) / 1.0;
        }

        /// <summary>
        /// Set the values of the array.
        /// </summary>
        /// <param name="array">Specified array.</param>
        /// <returns>An array with the same values as specified.</returns>
        protected Array SetArray(Array array)
        {
            if (array == null) throw new ArgumentNullException();
            int length = array.Length;
            if (length < 0) throw new ArgumentException();
            if (Count > 0) 
            {
                if (length != Count) throw new ArgumentException();
            }
            _count = length;
            return array;
        }
    }
}
