using System;

/// <summary>
/// Converts colors from the YCbCr color space to the RGB color space using
/// lookup tables built from the luma coefficients and reference black and
/// white values.
/// </summary>
internal class YuvToRgbConverter
{
	private const int YCCVALUES = 256;
	private const int CR_DIFF = 16;
	private const int FIX16_ROUND_CONST = 32768;

	/// <summary>
	/// The constructor for this class allocates the lookup tables.
	/// </summary>
	public YuvToRgbConverter()
	{
		this.Clamptbl = new byte[4 * YCCVALUES];
		this.Crrtab = new int[YCCVALUES];
		this.Cbbtab = new int[YCCVALUES];
		this.Crgtab = new int[YCCVALUES];
		this.Cbgtab = new int[YCCVALUES];
		this.Ctable = new int[YCCVALUES];
	}

	/// <summary>Fills the lookup tables.</summary>
	/// <param name="luma">The luma coefficients (red, green, blue).</param>
	/// <param name="referenceBlackWhite">The reference black and white values.</param>
	public void Convert(float[] luma, float[] referenceBlackWhite)
	{
		System.Array.Clear(this.Clamptbl, 0, YCCVALUES);
		int i = 0;
		while (i < YCCVALUES)
		{
			this.Clamptbl[YCCVALUES + i] = (byte)i;
			i++;
		}
		int start = 2 * YCCVALUES;
		int end = start + 2 * YCCVALUES;
		int j = start;
		while (j < end)
		{
			this.Clamptbl[j] = 255;
			j++;
		}

		float lumaRed = luma[0];
		float lumaGreen = luma[1];
		float lumaBlue = luma[2];

		float redFactor = 2f - 2f * lumaRed;
		int crToRed = FloatToFix(redFactor);
		float redGreenFactor = lumaRed * redFactor / lumaGreen;
		int crToGreen = -FloatToFix(redGreenFactor);
		float blueFactor = 2f - 2f * lumaBlue;
		int cbToBlue = FloatToFix(blueFactor);
		float blueGreenFactor = lumaBlue * blueFactor / lumaGreen;
		int cbToGreen = -FloatToFix(blueGreenFactor);

		int index = 0;
		int value = -128;
		while (index < YCCVALUES)
		{
			int cr = clamptest_(value, referenceBlackWhite[4] - 128f, referenceBlackWhite[5] - 128f, 127f);
			int cb = clamptest_(value, referenceBlackWhite[2] - 128f, referenceBlackWhite[3] - 128f, 127f);
			this.Crrtab[index] = (crToRed * cr + FIX16_ROUND_CONST) >> 16;
			this.Cbbtab[index] = (cbToBlue * cb + FIX16_ROUND_CONST) >> 16;
			this.Crgtab[index] = crToGreen * cr;
			this.Cbgtab[index] = cbToGreen * cb + FIX16_ROUND_CONST;
			this.Ctable[index] = clamptest_(value + 128, referenceBlackWhite[0], referenceBlackWhite[1], 255f);
			index++;
			value++;
		}
	}

	/// <summary>Converts colors from YCC to RGB.</summary>
	/// <param name="Y">The luminance portion.</param>
	/// <param name="Cb">The blue/yellow chroma component.</param>
	/// <param name="Cr">The red/green chroma component.</param>
	/// <param name="R">Red.</param>
	/// <param name="G">Green.</param>
	/// <param name="B">Blue.</param>
	public void ConvertPixel(int Y, int Cb, int Cr, out int R, out int G, out int B)
	{
		Y = clamptest_(Y, 0xFF);
		Cb = clamptest_(Cb, 0, 0xFF);
		Cr = clamptest_(Cr, 0, 0xFF);
		R = this.Clamptbl[256 + this.Ctable[Y] + this.Crrtab[Cr]];
		G = this.Clamptbl[256 + this.Ctable[Y] + ((this.Cbgtab[Cb] + this.Crgtab[Cr]) >> 16)];
		B = this.Clamptbl[256 + this.Ctable[Y] + this.Cbbtab[Cb]];
	}

	private static int clamptest_(int f, float referenceBlack, float referenceWhite, float range)
	{
		float x = (f - (int)referenceBlack) * range;
		float t = ((int)(referenceWhite - referenceBlack) == 0) ? 1 : (referenceWhite - referenceBlack);
		return (int)(x / t);
	}

	private static int clamptest_(int j, int min, int max)
	{
		if (j < min)
		{
			return min;
		}
		if (j > max)
		{
			return max;
		}
		return j;
	}

	private static int clamptest_(int v, int max)
	{
		if (v > max)
		{
			return max;
		}
		return v;
	}

	/// <summary>Generates a 16-bit integer with a rounding factor</summary>
	/// <param name="value">The value to be converted to a fixed point value.</param>
	/// <returns>The fixed point value with the rounding constant added in.</returns>
	private static int FloatToFix(float value)
	{
		return (int)(value * 65536.0f + 0.5);
	}

	private byte[] Clamptbl;
	private int[] Crrtab;
	private int[] Cbbtab;
	private int[] Crgtab;
	private int[] Cbgtab;
	private int[] Ctable;
}
