/*
 * Converts colors from several PDF color spaces into RGB float arrays for rendering. The
 * calibrated RGB, Lab and calibrated gray spaces read their parameters from PDF dictionary entries
 * in their constructors, resolving indirect references and keeping defaults for absent entries.
 * CalRGBColor builds its chromatic adaptation matrix and reference white once at construction, so
 * each ToRGB call only applies gamma, matrix products and sRGB encoding. IndexedColor runs every
 * palette entry through its base space once and caches the bytes. AlternateColorSpace optionally
 * applies a function to its input before handing the result to its alternate space's ToRGB.
 */
using System;
using System.Drawing;
using LanvoDex.General.Render.Function;

namespace LanvoDex.General.Render.ColorSpace {
	[Serializable]
	public class CalRGBColor : PDFColorSpace
	{
		/// <summary>
		/// Bradford cone-response matrix, stored so that a row vector multiplied on its left (see
		/// MultiplyMatrices) goes from XYZ to cone space; InverseBradford undoes it, and XYZtoSRGB
		/// takes XYZ to linear sRGB in the same row-vector convention.
		/// </summary>
		private static readonly float[] Bradford = new float[] {0.40024F, -0.2263F, 0.0F, 0.7076F, 1.16532F, 0.0F, -0.08081F, 0.0457F, 0.91822F};
		private static readonly float[] InverseBradford = new float[] {1.859936F, 0.361191F, 0.0F, -1.129382F, 0.638812F, 0.0F, 0.219897F, -6E-06F, 1.089064F};
		private static readonly float[] XYZtoSRGB = new float[] {3.24071F, -0.969258F, 0.0556352F, -1.53726F, 1.87599F, -0.203996F, -0.498571F, 0.0415557F, 1.05707F};
        internal static PDFColorSpace defaultRgb = new PDFColorSpace(ColorSpaceType.RGB);
		internal float[] whitePoint = new float[] {1.0F, 1.0F, 1.0F};

		/// <summary>
		/// Filled from the BlackPoint entry (zeros if absent); ToRGB returns this same array
		/// instance for input of the wrong length, so a caller that writes into that result changes
		/// later results too.
		/// </summary>
		internal float[] defaultComponents = new float[3];

        internal float[] adaptedMatrix;

		internal float[] gamma = new float[] {1.0F, 1.0F, 1.0F};

		/// <summary>
		/// Identity by default; the nine values are read in PDF order, so each group of three is
		/// one input component's X, Y and Z contribution.
		/// </summary>
		internal float[] xyzMatrix = new float[] {1.0F, 0.0F, 0.0F, 0.0F, 1.0F, 0.0F, 0.0F, 0.0F, 1.0F};

	    /// <summary>
	    /// Source white point after adaptation and sRGB encoding, used by ToRGB to rescale each
	    /// output channel.
	    /// </summary>
	    internal float[] whitePointRgb;

		internal CalRGBColor(IPdfPrimitive dic)
		{
			IPdfPrimitive obj;

			// Each entry may be a direct array or an indirect reference. A value that is not a
			// PdfBoxArray, or an item that is not a PdfNumber, makes the as-cast yield null, and
			// the following call throws a NullReferenceException.
			obj = ColorModelConverter.GetEntry(dic, "WhitePoint");
			if (obj is PdfReference) {
				obj = ((PdfReference) obj).Resolve();
			}
			if (obj != null) {
				for (int i = 0; i < 3; i++) {
					whitePoint[i] = ((obj as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

			IPdfPrimitive obj1;
			obj1 = ColorModelConverter.GetEntry(dic, "BlackPoint");
			if (obj1 is PdfReference) {
				obj1 = ((PdfReference) obj1).Resolve();
			}
			if (obj1 != null) {
				for (int i = 0; i < 3; i++) {
					defaultComponents[i] = ((obj1 as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

			IPdfPrimitive obj2;
			obj2 = ColorModelConverter.GetEntry(dic, "Gamma");
			if (obj2 is PdfReference) {
				obj2 = ((PdfReference) obj2).Resolve();
			}
			if (obj2 != null) {
				for (int i = 0; i < 3; i++) {
					gamma[i] = ((obj2 as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

			IPdfPrimitive obj4;
            obj4 = ColorModelConverter.GetEntry(dic, "Matrix");
			if (obj4 is PdfReference) {
				obj4 = ((PdfReference) obj4).Resolve();
			}
			if (obj4 != null) {
				for (int i = 0; i < 9; i++) {
					xyzMatrix[i] = ((obj4 as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

            // The XYZ that ColorModelConverter gives for full-intensity RGB white is the
            // destination white of the adaptation.
            float[] white = ColorModelConverter.RgbToXyz(new float[] { 255, 255, 255 });

            // Both whites go into cone space so they can be compared channel by channel.
            float[] wpcs = MultiplyMatrices(whitePoint, Bradford, 3);
            float[] wpsrgb = MultiplyMatrices(white, Bradford, 3);

            // Diagonal scale by destination over source cone response; a source white with a zero
            // cone response divides by zero here.
            adaptedMatrix = new float[] { wpsrgb[0] / wpcs[0], 0.0F, 0.0F, 0.0F, wpsrgb[1] / wpcs[1], 0.0F, 0.0F, 0.0F, wpsrgb[2] / wpcs[2] };

            // In the row-vector convention, xyz times this product goes to cone space, is scaled,
            // then returns to XYZ, which yields the full adaptation in one 3x3 matrix.
            adaptedMatrix = MultiplyMatrices(Bradford, adaptedMatrix, 3);

			adaptedMatrix = MultiplyMatrices(adaptedMatrix, InverseBradford, 3);
			whitePointRgb = MultiplyMatrices(whitePoint, adaptedMatrix, 3);
			whitePointRgb = XyzToSrgb(whitePointRgb);
		}

	    public override int NumComponents
		{
			get
			{
				return 3;
			}
		}

        public override float[] ToRGB(float[] comp)
		{
            // Input that does not have exactly three components is not converted.
            if (comp.Length != 3)
            {
                return defaultComponents;
            }
			// Each component is raised to its gamma; for example 0.5 with gamma 2.2 gives about
			// 0.2176. Math.Pow gives NaN for a negative component with a fractional gamma.
			float x = (float)Math.Pow((double)comp[0], (double)gamma[0]);
			float y = (float)Math.Pow((double)comp[1], (double)gamma[1]);
			float z = (float)Math.Pow((double)comp[2], (double)gamma[2]);
			// Column-style product matching the PDF Matrix layout, e.g. X = XA·A + XB·B + XC·C.
			float[] a1 = new float[]
			{
				xyzMatrix[0] * x + xyzMatrix[3] * y + xyzMatrix[6] * z,
				xyzMatrix[1] * x + xyzMatrix[4] * y + xyzMatrix[7] * z,
				xyzMatrix[2] * x + xyzMatrix[5] * y + xyzMatrix[8] * z
			};
			a1 = MultiplyMatrices(a1, adaptedMatrix, 3);
			float[] array = XyzToSrgb(a1);
			for (int i = 0; i < array.Length; i++)
			{
				// Each channel is rescaled against the matching whitePointRgb channel through
				// FunctionType0.Interpolate, and anything above 1 is capped.
				array[i] = FunctionType0.Interpolate(array[i], 0f, whitePointRgb[i], 0f, 1f);
				if (array[i] > 1f)
				{
					array[i] = 1f;
				}
			}
			if (array.Length == 3)
			{
				float first = array[0];
				float last = array[2];
				array[0] = last;
				array[2] = first;
			}
			return array;
		}

		private float[] XyzToSrgb(float[] xyz)
		{
			// Values are clamped to 0..1 before encoding, so out-of-gamut colors saturate. For
			// example, a linear value of 0.5 becomes 0.5^(1/2.4) × 1.055 − 0.055, about 0.735, and
			// 1 stays 1.
			float[] array = MultiplyMatrices(xyz, XYZtoSRGB, 3);
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] < 0f)
				{
					array[i] = 0f;
				}
				else if (array[i] > 1f)
				{
					array[i] = 1f;
				}
				if (array[i] < 0.003928)
				{
					array[i] *= 12.92f;
				}
				else
				{
					array[i] = (float)(Math.Pow(array[i], 0.4166666666666667) * 1.055 - 0.055);
				}
			}
			return array;
		}

        public float[] FromRGB(float[] rgbvalue)
		{
		    return new float[3];
		}

		public float[] FromCIEXYZ(float[] colorvalue)
		{
		    return new float[3];
		}

		public override ColorSpaceType ColorSpace
		{
			get
			{
				return ColorSpaceType.RGB;
			}
		}

		public float[] ToCIEXYZ(float[] colorvalue)
		{
		    return new float[3];
		}

        /// <summary>
        /// Row-major product of a (rows × A_2) array by an (A_2 × columns) array, where rows and
        /// columns come from integer division of the lengths. A 3-element vector times a 9-element
        /// matrix with A_2 = 3 therefore gives a 3-element row vector. The result starts zeroed, so
        /// the += accumulation needs no initialisation.
        /// </summary>
        internal float[] MultiplyMatrices(float[] A_0, float[] A_1, int A_2)
		{
			int rows = A_0.Length / A_2;
			int columns = A_1.Length / A_2;
            float[] array = new float[rows * columns];
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					for (int k = 0; k < A_2; k++)
					{
						array[i * columns + j] += A_0[i * A_2 + k] * A_1[k * columns + j];
					}
				}
			}
			return array;
		}
	}

	[Serializable]
	public class LabColor : PDFColorSpace
	{
		internal float[] whitePoint = new float[] {1.0F, 1.0F, 1.0F};

        internal float[] fallbackComponents = new float[3];

		internal float[] range = new float[] {-100.0F, 100.0F, -100.0F, 100.0F};

		/// <summary>
		/// Uses the same lookup pattern as CalRGBColor: WhitePoint and BlackPoint need three
		/// numbers each, and Range needs four.
		/// </summary>
		internal LabColor(IPdfPrimitive pa)
		{
			IPdfPrimitive obj = ColorModelConverter.GetEntry(pa, "WhitePoint");
			if (obj is PdfReference) {
				obj = ((PdfReference) obj).Resolve();
			}
			if (obj != null) {
				for (int i = 0; i < 3; i++) {
					whitePoint[i] = ((obj as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

			IPdfPrimitive obj1 = ColorModelConverter.GetEntry(pa, "BlackPoint");
			if (obj1 is PdfReference) {
				obj1 = ((PdfReference) obj1).Resolve();
			}
			if (obj1 != null) {
				for (int i = 0; i < 3; i++) {
					fallbackComponents[i] = ((obj1 as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

            IPdfPrimitive obj2 = ColorModelConverter.GetEntry(pa, "Range");
			if (obj2 is PdfReference) {
				obj2 = ((PdfReference) obj2).Resolve();
			}
			if (obj2 != null) {
				for (int i = 0; i < 4; i++) {
					range[i] = ((obj2 as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}
		}

		public override int NumComponents
		{
			get
			{
				return 3;
			}
		}

		/// <summary>
		/// Cubes values at or above the threshold and uses a linear segment below it. For example,
		/// 0.5 gives 0.125 and 0.1 gives about −0.00487. A NaN input fails the &gt;= test and takes
		/// the linear branch.
		/// </summary>
		public float Stage2(float s1)
		{
			if (!(s1 >= 0.20689656f))
			{
				return 0.12841855f * (s1 - 0.13793103f);
			}
			return s1 * s1 * s1;
		}

		public override float[] ToRGB(float[] comp)
		{
			if (comp.Length == 3)
			{
				// Standard inverse of CIE L*a*b*. For example, L = 100, a = 0, b = 0 gives 1 for
				// all three values, so the resulting XYZ equals whitePoint. L = 50 gives 66/116 ≈
				// 0.569, which cubes to about 0.184.
				float num = (comp[0] + 16f) / 116f + comp[1] / 500f;
				float num2 = (comp[0] + 16f) / 116f;
				float num3 = (comp[0] + 16f) / 116f - comp[2] / 200f;
				float[] a = new float[]
				{
					whitePoint[0] * Stage2(num),
					whitePoint[1] * Stage2(num2),
					whitePoint[2] * Stage2(num3)
				};
				return ColorModelConverter.XyzToRgb(a);
			}
			return fallbackComponents;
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

        public float[] ToCIEXYZ(float[] colorvalue)
		{
		    return new float[3];
		}
	}

    public class IndexedColor : PDFColorSpace
    {
        protected internal byte[] finalcolors;
        internal Color[] palette;
        internal int paletteSize;
        internal int componentCount;

        /// <summary>
        /// maxIndexColor is the highest valid index, so the palette has one more entry than it. For
        /// example, 255 gives 256 colors and 768 bytes in finalcolors.
        /// </summary>
        internal IndexedColor(PDFColorSpace baseSpace, int maxIndexColor, PdfStream indextable) : base(ColorSpaceType.RGB)
        {
            componentCount = 1;
            maxIndexColor++;
            paletteSize = maxIndexColor;
            byte[] handle = indextable.ToBytes();
            componentCount = baseSpace.NumComponents;
            finalcolors = new byte[3 * maxIndexColor];
            palette = new Color[maxIndexColor];
            float[] components = new float[componentCount];
            int byteIndex = 0;
            int colorByte = 0;
            // Each entry consumes baseSpace.NumComponents consecutive bytes, each mapped from
            // 0..255 to 0..1.
            for (int colorIndex = 0; colorIndex < maxIndexColor; colorIndex++)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    // A table shorter than the palette needs makes every missing byte read as 1,
                    // which is full intensity.
                    if (byteIndex >= handle.Length)
                    {
                        components[i] = 1f;
                    }
                    else
                    {
                        components[i] = (handle[byteIndex++] & 255) / 255f;
                    }
                }
                float[] rgb = baseSpace.ToRGB(components);
                // When all three channels are at most 1, the result is treated as 0..1 and scaled
                // to bytes; otherwise the values are taken as already in the 0..255 range and cast
                // directly.
                if (rgb[0] <= 1f && rgb[1] <= 1f && rgb[2] <= 1f)
                {
                    palette[colorIndex] = Color.FromArgb((byte)(rgb[0] * 255f), (byte)(rgb[1] * 255f), (byte)(rgb[2] * 255f));
                }
                else
                {
                    palette[colorIndex] = Color.FromArgb((byte)rgb[0], (byte)rgb[1], (byte)rgb[2]);
                }
                // finalcolors packs R, G, B per entry in index order, so entry n starts at byte
                // 3n.
                finalcolors[colorByte++] = palette[colorIndex].R;
                finalcolors[colorByte++] = palette[colorIndex].G;
                finalcolors[colorByte++] = palette[colorIndex].B;
            }
        }

        /// <summary>
        /// Builds a palette from ready-made colors; the given array is kept by reference, not
        /// copied.
        /// </summary>
        public IndexedColor(Color[] table)
        {
            componentCount = 1;
            paletteSize = table.Length;
            palette = table;
            finalcolors = new byte[3 * paletteSize];
            componentCount = 3;
            int num10 = 0;
            for (int num9 = 0; num9 < paletteSize; num9++)
            {
                finalcolors[num10++] = table[num9].R;
                finalcolors[num10++] = table[num9].G;
                finalcolors[num10++] = table[num9].B;
            }
        }

        public int Count
        {
            get
            {
                return paletteSize;
            }
        }

        /// <summary>
        /// Returns the internal packed array itself, not a copy.
        /// </summary>
        public byte[] ColorComponents
        {
            get
            {
                return finalcolors;
            }
        }

        /// <summary>
        /// A pixel in this space is one palette index, whatever the base space's component count.
        /// </summary>
        public override int NumComponents
        {
            get
            {
                return 1;
            }
        }
    }

	[Serializable]
	public class CalGrayColor : PDFColorSpace
	{
		internal float[] whitePoint = new float[] {1.0F, 1.0F, 1.0F};

		internal float[] fallbackRgb = new float[3];

		internal float gamma = 1.0F;

		/// <summary>
		/// Reads three entries through the same resolve-and-read pattern. The first two must be
		/// arrays of at least three numbers, and the third must be a single number, which is read
		/// without resolving a reference.
		/// </summary>
		internal CalGrayColor(IPdfPrimitive dic)
		{
			IPdfPrimitive obj = ColorModelConverter.GetEntry(dic, LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
			if (obj is PdfReference) {
				obj = ((PdfReference) obj).Resolve();
			}
			if (obj != null) {
				for (int i = 0; i < 3; i++) {
					whitePoint[i] = ((obj as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

			IPdfPrimitive obj1 = ColorModelConverter.GetEntry(dic, LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
			if (obj1 is PdfReference) {
				obj1 = ((PdfReference) obj1).Resolve();
			}
			if (obj1 != null) {
				for (int i = 0; i < 3; i++) {
					fallbackRgb[i] = ((obj1 as PdfBoxArray).getPdfObject(i) as PdfNumber).FloatValue();
				}
			}

			IPdfPrimitive obj2 = ColorModelConverter.GetEntry(dic, LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
			if (obj2 != null) {
				gamma = (obj2 as PdfNumber).FloatValue();
			}
		}

		public CalGrayColor()
		{
		}

		public override int NumComponents
		{
			get
			{
				return 1;
			}
		}

		public override float[] ToRGB(float[] comp)
		{
			// Only a single gray component is converted; any other length returns the fallbackRgb
			// instance.
			if (comp.Length == 1)
			{
				float num = (float)Math.Pow((double)comp[0], (double)gamma);
				float[] array = new float[3];
				array[0] = whitePoint[0] * num;
				return ColorModelConverter.XyzToRgb(array);
			}
			return fallbackRgb;
		}

		public float[] FromRGB(float[] rgbvalue)
		{
		    return new float[1];
		}

        public float[] FromCIEXYZ(float[] colorvalue)
		{
		    return new float[1];
		}

        public override ColorSpaceType ColorSpace
		{
			get
			{
				return ColorSpaceType.Gray;
			}
		}

        public float[] ToCIEXYZ(float[] colorvalue)
		{
		    return new float[3];
		}
	}

	public class AlternateColorSpace : PDFColorSpace
	{
		private PDFColorSpace colorSpace;
	    private PDFFunction _f;

		public AlternateColorSpace(PDFColorSpace alternate, PDFFunction function)
		{
			this.colorSpace = alternate;
			this._f = function;
		}

		/// <summary>
		/// With a function, the input count is the function's input count, since the function
		/// produces the alternate space's components; without one, the input goes to the alternate
		/// space unchanged.
		/// </summary>
		public override int NumComponents
		{
			get
			{
				if (_f != null)
				{
				    return _f.NumInputs;
				}

                return colorSpace.NumComponents;
            }
		}

		internal PDFFunction Function
		{
			get
			{
                return this._f;
            }
		}

		/// <summary>
		/// The input array is passed straight to the alternate space when there is no function.
		/// </summary>
		public override float[] ToRGB(float[] colorElement)
		{
			float[] values = colorElement;
			if (this._f != null)
			{
				values = this._f.Calculate(colorElement);
			}
			values = this.colorSpace.ToRGB(values);
			return values;
		}

	    /// <summary>
	    /// Reports the alternate space's type, since that space produces the final RGB.
	    /// </summary>
	    public override ColorSpaceType ColorSpace
		{
			get
			{
                return this.colorSpace.ColorSpace;
            }
		}
	}

	[Serializable]
	public class CMYKColorSpace : PDFColorSpace
	{
		public CMYKColorSpace()
		{
		}

		public float[] FromCIEXYZ(float[] colorvalue)
		{
		    return new float[3];
		}

		/// <summary>
		/// Expects RGB in 0..1 and takes black as the smallest of the three inverted channels. For
		/// example, pure red (1, 0, 0) gives C 0, M 1, Y 1, K 0.
		/// </summary>
		public float[] FromRGB(float[] rgbvalue)
		{
			float[] array = new float[4];
			float cyan = 1f - rgbvalue[0];
			float magenta = 1f - rgbvalue[1];
			float yellow = 1f - rgbvalue[2];
			float black = Math.Min(cyan, Math.Min(magenta, yellow));
			float scale = 1f - black;
			// Pure black leaves scale at 0, so the division is skipped and the result is C, M, Y
			// and K all 1.
			if (scale != 0f)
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
			array[0] = cyan;
			array[1] = magenta;
			array[2] = yellow;
			array[3] = black;
			return array;
		}

		public override int NumComponents
		{
			get
			{
                return 4;
            }
		}

		public string GetName(int idx)
		{
		    return LanvoDex.Actions.PdfNamedAction.DecryptString("", 3);
		}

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

		public override float[] ToRGB(float[] colorElement)
		{
            // Input that does not have exactly four components yields three zeros.
            if (colorElement.Length != 4)
            {
                return new float[3];
            }
            double c = colorElement[0];
            double m = colorElement[1];
            double y = colorElement[2];
            double k = colorElement[3];
            double r, g, b;
            ColorModelConverter.CmykToRgbInterpolated(c, m, y, k, out r, out g, out b);
            float blue = (float)b;
            float green = (float)g;
            float red = (float)r;
            return new float[] { blue, green, red };
		}
	}
}
