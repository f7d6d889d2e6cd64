using System;
namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents the base class for blends. This class is abstract.
	/// </summary>
	public abstract class PdfBlendBase
	{
		#region Constants

		private const float Resolution = 1000;

		#endregion

		#region Fields

		private byte[] data;
		private int length;
		private float[] positions;

		#endregion

		#region .ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfBlendBase"/> class.
		/// </summary>
		protected PdfBlendBase() : this(1)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfBlendBase"/> class.
		/// </summary>
		/// <param name="count">The count of elements.</param>
		protected PdfBlendBase(int count)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the positions.
		/// </summary>
		/// <value>The positions.</value>
		public float[] Positions
		{
			get { return this.positions; }
			set
            {
                if (value == null)
                    throw new ArgumentNullException(@"E126");
                this.positions = (this.SetArray(value) as float[]);
            }
		}

		#endregion

		#region Protected properties

		/// <summary>
		/// Gets the count of elements.
		/// </summary>
		/// <value>The count of elements.</value>
		protected int Count
		{
			get { return this.length; }
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Gets the greatest common devisor of given value.
		/// </summary>
		/// <param name="values">The array of values.</param>
		protected static float Gcd(float[] values)
		{
            float gcd = default;
            int i = default, count = default;
            if (values == null)
                throw new ArgumentNullException(@"E126");
            if (values.Length < 1)
                throw new ArgumentException(@"E128", @"E116");
            else
                gcd = values[0];
            if (values.Length > 1)
            {
                for (i = 1, count = values.Length; i < count; ++i)
                {
                    gcd = PdfBlendBase.Gcd(values[i], gcd);
                    if (gcd == 1 / PdfBlendBase.Resolution)
                        break;
                }
            }
			return gcd;
		}

		/// <summary>
		/// Gets the greatest common devisor of given values.
		/// </summary>
		/// <param name="u">The first value.</param>
		/// <param name="v">The second value.</param>
		/// <returns>Greatest commond divison of given values.</returns>
		protected static float Gcd(float u, float v)
		{
			if (u < 0 || u > 1)
				throw new ArgumentOutOfRangeException("u");
			if (v < 0 || v > 1)
				throw new ArgumentOutOfRangeException("v");

			int iu = (int)Math.Max(1f, u * PdfBlendBase.Resolution);
			int iv = (int)Math.Max(1f, v * PdfBlendBase.Resolution);
			int iresult = PdfBlendBase.Gcd(iu, iv);
			float result = (float)iresult / PdfBlendBase.Resolution;

			return result;
		}

		/// <summary>
		/// Gets the greatest common devisor of given values.
		/// </summary>
		/// <param name="u">The first value.</param>
		/// <param name="v">The second value.</param>
		/// <returns>Greatest commond divison of given values.</returns>
		protected static int Gcd(int u, int v)
		{
			if (u <= 0)
				throw new ArgumentOutOfRangeException("E116", "E117");
			if (v <= 0)
				throw new ArgumentOutOfRangeException("E116", "E117");

			if (u == 1 || v == 1)
				return 1;

			int tmp;
			while (v != 0)
			{
				tmp = v;
				v = u % v;
				u = tmp;
			}
			return u;
		}

        private static bool AreEvenNumbers(int u, int v)
        {
            bool result = true;
            result &= (u % 2) == 0;
            result &= (v % 2) == 0;
            return result;
        }

        private static bool IsEvenNumber(int u)
        {
            return (u % 2) == 0;
        }

		#endregion

		#region Blend interpolation

		internal static PdfRGBColor BlendColors(double w, PdfRGBColor rgb1, PdfRGBColor rgb2, PdfColorSpace cs)
		{
            PdfRGBColor result = default(PdfRGBColor);
            switch (cs)
            {
                case PdfColorSpace.RGB:
                    {
                        float r = (float)Interpolate(w, rgb1.Red, rgb2.Red);
                        float g = (float)Interpolate(w, rgb1.Green, rgb2.Green);
                        float b = (float)Interpolate(w, rgb1.Blue, rgb2.Blue);
                        result = new PdfRGBColor(r, g, b);
                    }
                    break;

                case PdfColorSpace.CMYK:
                    {
                        float c = (float)Interpolate(w, rgb1.Cyan, rgb2.Cyan);
                        float m = (float)Interpolate(w, rgb1.Magenta, rgb2.Magenta);
                        float y = (float)Interpolate(w, rgb1.Yellow, rgb2.Yellow);
                        float k = (float)Interpolate(w, rgb1.Black, rgb2.Black);
                        result = new PdfRGBColor(c, m, y, k);
                    }
                    break;

                case PdfColorSpace.GrayScale:
                    {
                        float gray = (float)Interpolate(w, rgb1.Gray, rgb2.Gray);
                        result = new PdfRGBColor(gray);
                    }
                    break;

                default:
                    throw new ArgumentException("E123");
            }
            return result;
		}

		internal static double Interpolate(double w, double d1, double d2)
		{
			double result;
            if (w == 0)
            {
                result = d1;
            }
            else if (w == 1)
            {
                result = d2;
            }
            else
            {
                result = d1 + (w - 0) * (d2 - d1) / 1;
            }
            return result;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Copies the array to the current array.
		/// </summary>
		/// <param name="array">The array to copy.</param>
		/// <returns>The copied array.</returns>
		protected System.Array SetArray(System.Array array)
		{
            int length = default;
            if (array == null)
                throw new ArgumentNullException(@"E126");
            length = array.Length;
            if (length < 0)
                throw new ArgumentException(@"E128", @"E118");
            if (Count > 0)
            {
                if (length != Count)
                    throw new ArgumentException(@"E124", @"E119");
            }
            this.length = length;
			return array;
		}

		#endregion
	}
}
