/*
 * Converts 8-bit L*a*b* components to XYZ against a stored white point, and XYZ to integer RGB
 * through the profile's 3x3 matrix obn and one lookup table per channel. Initialize must run
 * before either conversion. It fills three 1501-entry tables; entry i is the channel's scale field
 * (obr, obs, obt) times (i/1500) raised to one over its exponent field (obx, oby, obz). It also
 * sets the step that maps the channel ranges obu..obo, obv..obp and obw..obq onto those entries.
 */
using System;

internal class ColorConverter
{
	public const int DefaultTableSize = 1500;

	private int tableSize;

	private float[] redTable = new float[1501];

	private float[] greenTable = new float[1501];

	private float[] blueTable = new float[1501];

	private float redStep;

	private float greenStep;

	private float blueStep;

	private float whiteX;

	private float whiteY;

	private float whiteZ;

	private ColorProfile profile;

	public void Initialize(ColorProfile colorProfile, float[] whitePoint)
	{
		int i;
		tableSize = 1500;
		profile = colorProfile;
		double exponent = 1.0 / (double)profile.obx;
		redStep = (profile.obo - profile.obu) / (float)tableSize;
		for (i = 0; i <= tableSize; i++)
		{
			redTable[i] = profile.obr * (float)Math.Pow((float)i / (float)tableSize, exponent);
		}
		exponent = 1.0 / (double)profile.obz;
		blueStep = (profile.obq - profile.obw) / (float)tableSize;
		for (i = 0; i <= tableSize; i++)
		{
			blueTable[i] = profile.obt * (float)Math.Pow((float)i / (float)tableSize, exponent);
		}
		exponent = 1.0 / (double)profile.oby;
		greenStep = (profile.obp - profile.obv) / (float)tableSize;
		for (i = 0; i <= tableSize; i++)
		{
			greenTable[i] = profile.obs * (float)Math.Pow((float)i / (float)tableSize, exponent);
		}
		whiteX = whitePoint[0];
		whiteY = whitePoint[1];
		whiteZ = whitePoint[2];
	}

	public void LabToXyz(int lStar, int aStar, int bStar, out float x, out float y, out float z)
	{
		// L* arrives as 0..255 and is scaled to 0..100. For example, 255 gives 100, so fy is
		// 116/116 = 1 and y equals whiteY. Below 8.856 the linear branch of the CIE inverse
		// applies instead.
		float lightness = (float)lStar * 100f / 255f;
		float fy;
		if (lightness < 8.856f)
		{
			y = lightness * whiteY / 903.292f;
			fy = 7.787f * (y / whiteY) + 0.13793103f;
		}
		else
		{
			fy = (lightness + 16f) / 116f;
			y = whiteY * fy * fy * fy;
		}
		float fx = (float)aStar / 500f + fy;
		if (fx < 0.2069f)
		{
			x = whiteX * (fx - 0.13793f) / 7.787f;
		}
		else
		{
			x = whiteX * fx * fx * fx;
		}
		float fz = fy - (float)bStar / 200f;
		if (fz < 0.2069f)
		{
			z = whiteZ * (fz - 0.13793f) / 7.787f;
		}
		else
		{
			z = whiteZ * fz * fz * fz;
		}
	}

	public void XyzToRgb(float x, float y, float z, out int red, out int green, out int blue)
	{
		float linearRed = profile.obn[0][0] * x + profile.obn[0][1] * y + profile.obn[0][2] * z;
		float linearGreen = profile.obn[1][0] * x + profile.obn[1][1] * y + profile.obn[1][2] * z;
		float linearBlue = profile.obn[2][0] * x + profile.obn[2][1] * y + profile.obn[2][2] * z;
		linearRed = Math.Max(linearRed, profile.obu);
		linearGreen = Math.Max(linearGreen, profile.obv);
		linearBlue = Math.Max(linearBlue, profile.obw);
		linearRed = Math.Min(linearRed, profile.obo);
		linearGreen = Math.Min(linearGreen, profile.obp);
		linearBlue = Math.Min(linearBlue, profile.obq);
		// The clamps above keep each offset inside its channel range, so the index runs from 0 to
		// 1500. A value at obo gives (obo - obu) / redStep = 1500, and Math.Min catches float
		// results just above that.
		int index = (int)((linearRed - profile.obu) / redStep);
		index = Math.Min(tableSize, index);
		red = Round(redTable[index]);
		index = (int)((linearGreen - profile.obv) / greenStep);
		index = Math.Min(tableSize, index);
		green = Round(greenTable[index]);
		index = (int)((linearBlue - profile.obw) / blueStep);
		index = Math.Min(tableSize, index);
		blue = Round(blueTable[index]);
		red = Math.Min(red, profile.obr);
		green = Math.Min(green, profile.obs);
		blue = Math.Min(blue, profile.obt);
	}

	/// <summary>
	/// Rounds half away from zero: 2.5 becomes 3 and -2.5 becomes -3.
	/// </summary>
	private static int Round(float value)
	{
		double result;
		if (value > 0f)
		{
			result = (double)value + 0.5;
		}
		else
		{
			result = (double)value - 0.5;
		}
		return (int)result;
	}
}
