/*
 * Converts a lightness, a, b triple into X, Y and Z against a stored white point, then maps X, Y,
 * Z through the profile's 3x3 matrix ᜀ into integer channel values read from precomputed
 * power-curve tables. The first ᜀ overload must run before the other two, since it fills the
 * tables, per-channel steps and white point they read.
 */
using System;

internal class sprᤢ
{
    public const int lkv = 1500;

    private int tableSize;

    private float stepX;

    private float stepY;

    private float stepZ;

    private float whiteX;

    private float whiteY;

    private float whiteZ;

    private jl profile;

    /// <summary>
    /// Each table has lkv + 1 entries, so index tableSize, reached when a clamped value sits at its
    /// upper bound, stays in range.
    /// </summary>
    private float[] redTable = new float[lkv + 1];

    private float[] greenTable = new float[lkv + 1];

    private float[] blueTable = new float[lkv + 1];

    public void ᜀ(jl colorProfile, float[] whitePoint)
	{
		this.tableSize = lkv;
		this.profile = colorProfile;
		double exponent = 1.0 / this.profile.ᜊ;
		// The range [ᜇ, ᜁ] is split into tableSize steps; entry i holds ᜄ times (i / 1500) raised
		// to 1 / ᜊ, so entry 0 is 0 and entry 1500 is ᜄ.
		this.stepX = (this.profile.ᜁ - this.profile.ᜇ) / (float)this.tableSize;
		for (int i = 0; i <= this.tableSize; i++)
		{
			this.redTable[i] = this.profile.ᜄ * (float)Math.Pow((double)i / (double)this.tableSize, exponent);
		}
		exponent = 1.0 / this.profile.ᜋ;
		this.stepY = (this.profile.ᜂ - this.profile.ᜈ) / (float)this.tableSize;
		for (int i = 0; i <= this.tableSize; i++)
		{
			this.greenTable[i] = this.profile.ᜅ * (float)Math.Pow((double)i / (double)this.tableSize, exponent);
		}
		exponent = 1.0 / this.profile.ᜌ;
		this.stepZ = (this.profile.ᜃ - this.profile.ᜉ) / (float)this.tableSize;
		for (int i = 0; i <= this.tableSize; i++)
		{
			this.blueTable[i] = this.profile.ᜆ * (float)Math.Pow((double)i / (double)this.tableSize, exponent);
		}
		this.whiteX = whitePoint[0];
		this.whiteY = whitePoint[1];
		this.whiteZ = whitePoint[2];
	}

	public void ᜀ(int lightness, int a, int b, out float x, out float y, out float z)
	{
		// Lightness 0..255 is rescaled to 0..100, e.g. 255 gives 100 and 128 gives about 50.2;
		// below 8.856 a linear segment replaces the cubic one.
		float scaledLightness = lightness * 100f / 255f;
		float fy;
		if (scaledLightness < 8.856f)
		{
			y = scaledLightness * this.whiteY / 903.292f;
			fy = 7.787f * (y / this.whiteY) + 0.13793103f;
		}
		else
		{
			fy = (scaledLightness + 16f) / 116f;
			y = this.whiteY * fy * fy * fy;
		}
		float f = a / 500f + fy;
		// Below 0.2069 the linear segment is used instead of cubing f.
		if (f < 0.2069f)
		{
			x = this.whiteX * (f - 0.13793f) / 7.787f;
		}
		else
		{
			x = this.whiteX * f * f * f;
		}
		f = fy - b / 200f;
		if (f < 0.2069f)
		{
			z = this.whiteZ * (f - 0.13793f) / 7.787f;
		}
		else
		{
			z = this.whiteZ * f * f * f;
		}
	}

	public void ᜀ(float x, float y, float z, out int red, out int green, out int blue)
	{
		float num = this.profile.ᜀ[0][0] * x + this.profile.ᜀ[0][1] * y + this.profile.ᜀ[0][2] * z;
		float num2 = this.profile.ᜀ[1][0] * x + this.profile.ᜀ[1][1] * y + this.profile.ᜀ[1][2] * z;
		float num3 = this.profile.ᜀ[2][0] * x + this.profile.ᜀ[2][1] * y + this.profile.ᜀ[2][2] * z;
		num = Math.Max(num, this.profile.ᜇ);
		num2 = Math.Max(num2, this.profile.ᜈ);
		num3 = Math.Max(num3, this.profile.ᜉ);
		num = Math.Min(num, this.profile.ᜁ);
		num2 = Math.Min(num2, this.profile.ᜂ);
		num3 = Math.Min(num3, this.profile.ᜃ);
		// Index is the offset from the lower bound divided by the step, e.g. a value equal to ᜁ
		// gives 1500; Min keeps float rounding from passing the last entry.
		int num4 = (int)((num - this.profile.ᜇ) / this.stepX);
		num4 = Math.Min(this.tableSize, num4);
		red = sprᤢ.RoundAwayFromZero(this.redTable[num4]);
		num4 = (int)((num2 - this.profile.ᜈ) / this.stepY);
		num4 = Math.Min(this.tableSize, num4);
		green = sprᤢ.RoundAwayFromZero(this.greenTable[num4]);
		num4 = (int)((num3 - this.profile.ᜉ) / this.stepZ);
		num4 = Math.Min(this.tableSize, num4);
		blue = sprᤢ.RoundAwayFromZero(this.blueTable[num4]);
		// Caps each channel at the same maximum that scales its table.
		red = Math.Min(red, this.profile.ᜄ);
		green = Math.Min(green, this.profile.ᜅ);
		blue = Math.Min(blue, this.profile.ᜆ);
	}

	/// <summary>
	/// Adds or subtracts 0.5 before the cast truncates toward zero, so 2.5 gives 3 and -2.5 gives
	/// -3.
	/// </summary>
	private static int RoundAwayFromZero(float value)
	{
		double result;
		if (value > 0f)
		{
			result = value + 0.5;
		}
		else
		{
			result = value - 0.5;
		}
		return (int)result;
	}
}
