using System;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// The base class for all PDF Blend calculations.
    /// </summary>
    public abstract class PdfBlendBase
    {
        #region Fields
        private const float m_epsilon = 0.001f;
        private const float m_decimalNumber = 1000;
        private int m_count;
        private float[] m_positions;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="PdfBlendBase"/> class with default parameters.
        /// </summary>
        protected PdfBlendBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfBlendBase"/> class with the specified count of elements.
        /// </summary>
        /// <param name="count">Specified count of elements.</param>
        protected PdfBlendBase(int count)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets an array representing specific positions in a gradient blend associated.
        /// </summary>
        /// <remarks>
        /// This values represents positions in a color blend. A value of 0 specifies the start of the gradient.
        /// A value of 1 specifies the end of the gradient.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.ArgumentException"/>
        /// <value>An array representing specific positions in a gradient blend associated.</value>
        public float[] Positions
        {
            get
            {
                return m_positions;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                m_positions = SetArray(value) as float[];
            }
        }

        /// <summary>
        /// Gets the count of elements in the blend.
        /// </summary>
        protected int Count
        {
            get
            {
                return m_count;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Finds the greatest common divisor.
        /// </summary>
        /// <param name="values">Array of numbers to find R of.</param>
        /// <returns>The R of the specified array.</returns>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.ArgumentException">
        /// The array should contain at least one element.
        /// </exception>
        protected static float Gcd(float[] values)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            if (values.Length < 1)
                throw new ArgumentException("The array should contain at least one element.", "values");

            float result = values[0];
            for (int i = 1, count = values.Length; i < count; ++i)
            {
                result = Gcd(values[i], result);
                if (result == m_epsilon)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Finds the greatest common divisor.
        /// </summary>
        /// <param name="u">Specifies value in a greatest common divisor calculation.</param>
        /// <param name="v">Value to divide by in order to obtain R.</param>
        /// <returns>The R of the specified numbers.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"/>
        protected static float Gcd(float u, float v)
        {
            int a;
            int b;
            int result;

            if (u < 0f || u > 1f)
                throw new ArgumentOutOfRangeException("u");
            if (v < 0f || v > 1f)
                throw new ArgumentOutOfRangeException("v");

            a = (int)Math.Max(1f, u * m_decimalNumber);
            b = (int)Math.Max(1f, v * m_decimalNumber);

            result = Gcd(a, b);

            return result / m_decimalNumber;
        }

        /// <summary>
        /// Finds the greatest common divisor.
        /// </summary>
        /// <param name="u">Specifies value in a greatest common divisor calculation.</param>
        /// <param name="v">Value to divide by in order to obtain R.</param>
        /// <returns>The R of the specified numbers.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"/>
        protected static int Gcd(int u, int v)
        {
            int tempElement;

            if (u <= 0 || v <= 0)
                throw new ArgumentOutOfRangeException("u", "The elements should be greater than 0.");

            if (u == 1)
                return 1;
            if (v == 1)
                return 1;

            while (true)
            {
                tempElement = v;
                v = u % v;
                u = tempElement;
                if (v == 0)
                {
                    return u;
                }
            }
        }

        internal static PdfRGBColor Interpolate(double dOpacity, PdfRGBColor crColor1, PdfRGBColor crColor2, PdfColorSpace pd)
        {
            var result = new PdfRGBColor();

            switch (pd)
            {
                case PdfColorSpace.RGB:
                    float red = (float)Lerp(dOpacity, (double)crColor1.Red, (double)crColor2.Red);

                    float green = (float)Lerp(dOpacity,(double)crColor1.Green, (double)crColor2.Green);

                    float blue = (float)Lerp(dOpacity, (double)crColor1.Blue, (double)crColor2.Blue);
                    result = new PdfRGBColor(red, green, blue);
                    break;
                case PdfColorSpace.CMYK:
                    {
                     float dCyan = (float)Lerp(dOpacity, (double)crColor1.Cyan, (double)crColor2.Cyan);

                    float dMagenta = (float)Lerp(dOpacity, (double)crColor1.Magenta, (double)crColor2.Magenta);

                    float dYellow = (float)Lerp(dOpacity, (double)crColor1.Yellow, (double)crColor2.Yellow);

                    float dKey = (float)Lerp(dOpacity, (double)crColor1.Black, (double)crColor2.Black);
                    result = new PdfRGBColor(dCyan, dMagenta, dYellow, dKey);
                    }
                    break;
                case PdfColorSpace.GrayScale:
                    float gray = (float) Lerp(dOpacity, (double) crColor1.Gray, (double) crColor2.Gray);
                    result = new PdfRGBColor(gray);
                    break;
                default:
                    throw new ArgumentException("Unknown pdf color space");
            }

            return result;
        }

        internal static double Lerp(double dOpacity, double dA, double dB)
        {
            double dOutput;

            if (dOpacity == 0)
                dOutput = dA;
            else if (dOpacity == 1)
                dOutput = dB;
            else
                dOutput = dA + (dOpacity - 0) * (dB - dA) / (1 - 0);

            return dOutput;
        }

        /// <summary>
        /// Sets the blend array.
        /// </summary>
        /// <param name="array">Array to set.</param>
        /// <returns>An array equal to <see cref="array">specified array</see>.</returns>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.ArgumentException"/>
        protected System.Array SetArray(System.Array array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            int size = array.Length;
            
            if (size < 0)
                throw new ArgumentException("The size can't be shorter than 0.", "size");
            if (Count <= 0)
            {
                m_count = size;
                return array;
            }
            if (size != Count)
                throw new ArgumentException("The size of the array should be the same as the number of elements which you passed in the constructor.", "array");

            return array;
        }
        #endregion

    }
}
