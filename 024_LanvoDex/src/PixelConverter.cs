/*
 * Converts YCbCr pixel samples to RGB through lookup tables. BuildTables must run first: it turns
 * the luma weights and the per-channel input ranges into 16.16 fixed-point chroma terms for each
 * byte value, and builds a saturating clamp table. ConvertYuvToRgb then adds a pixel's luma and
 * chroma entries and reads the clamped byte. Until BuildTables runs, every output is zero.
 */
using System;

internal class PixelConverter
{
	private const int RoundingHalf = 32768;
	/// <summary>
	/// Indexed by 256 plus a channel sum, so sums from -256 to 767 map to 0, the sum itself, or
	/// 255.
	/// </summary>
	private byte[] clampTable;
	private int[] redFromCr;
	private int[] blueFromCb;
	private int[] greenFromCr;
	private int[] greenFromCb;
	private int[] lumaTable;
	public PixelConverter()
	{
		clampTable = new byte[1024];
		redFromCr = new int[256];
		blueFromCb = new int[256];
		greenFromCr = new int[256];
		greenFromCb = new int[256];
		lumaTable = new int[256];
	}

	public void BuildTables(float[] lumaCoefficients, float[] ranges)
	{
		Array.Clear(clampTable, 0, 256);
		int index = 0;
		while (index < 256)
		{
			clampTable[256 + index] = (byte)index;
			index++;
		}
		float redWeight = lumaCoefficients[0];
		float greenWeight = lumaCoefficients[1];
		float blueWeight = lumaCoefficients[2];
		// With a red weight of 0.299 this is 1.402, which ToFixed turns into 91881.
		float crToRed = 2f - 2f * redWeight;
		int crToRedFixed = ToFixed(crToRed);
		float crToGreen = redWeight * crToRed / greenWeight;
		int crToGreenFixed = -ToFixed(crToGreen);
		float cbToBlue = 2f - 2f * blueWeight;
		int cbToBlueFixed = ToFixed(cbToBlue);
		float cbToGreen = blueWeight * cbToBlue / greenWeight;
		int cbToGreenFixed = -ToFixed(cbToGreen);
		int entry = 0;
		int centered = -128;
		while (entry < 256)
		{
			// Entry i stands for chroma i - 128. The ranges array holds low and high values for
			// luma at 0 and 1, Cb at 2 and 3, and Cr at 4 and 5.
			int cr = Scale(centered, ranges[4] - 128f, ranges[5] - 128f, 127f);
			int cb = Scale(centered, ranges[2] - 128f, ranges[3] - 128f, 127f);
			redFromCr[entry] = (crToRedFixed * cr + RoundingHalf) >> 16;
			blueFromCb[entry] = (cbToBlueFixed * cb + RoundingHalf) >> 16;
			// Green terms stay unshifted, with the rounding half added once, so their sum is
			// rounded by a single shift.
			greenFromCr[entry] = crToGreenFixed * cr;
			greenFromCb[entry] = cbToGreenFixed * cb + RoundingHalf;
			lumaTable[entry] = Scale(centered + 128, ranges[0], ranges[1], 255f);
			entry++;
			centered++;
		}
		int saturationStart = 512;
		int saturationEnd = saturationStart + 512;
		int position = saturationStart;
		while (position < saturationEnd)
		{
			clampTable[position] = byte.MaxValue;
			position++;
		}
	}

	public void ConvertYuvToRgb(int y, int cb, int cr, out int red, out int green, out int blue)
	{
		y = Min(y, byte.MaxValue);
		cb = Clamp(cb, 0, byte.MaxValue);
		cr = Clamp(cr, 0, byte.MaxValue);
		red = clampTable[256 + lumaTable[y] + redFromCr[cr]];
		green = clampTable[256 + lumaTable[y] + ((greenFromCb[cb] + greenFromCr[cr]) >> 16)];
		blue = clampTable[256 + lumaTable[y] + blueFromCb[cb]];
	}

	private static int ToFixed(float value)
	{
		return (int)(value * 65536f + 0.5);
	}

	private static int Scale(int value, float low, float high, float maxOutput)
	{
		float scaled = (value - (int)low) * maxOutput;
		// A range that truncates to zero is replaced by 1, so the division cannot be by zero.
		float range = ((int)(high - low) == 0) ? 1f : (high - low);
		return (int)(scaled / range);
	}

	private static int Clamp(int value, int minimum, int maximum)
	{
		if (value < minimum)
		{
			return minimum;
		}
		if (value > maximum)
		{
			return maximum;
		}
		return value;
	}

	private static int Min(int first, int second)
	{
		return (first <= second) ? first : second;
	}
}
