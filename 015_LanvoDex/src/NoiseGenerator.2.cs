/*
 * Produces smooth pseudo-random noise in one or two dimensions by adding several octaves. Each
 * octave samples an integer-lattice hash, blends it between neighbouring lattice points with a
 * cosine curve, and weights the result. From one octave to the next the frequency doubles and the
 * amplitude is multiplied by persistence.
 */
using System;

internal class NoiseGenerator
{
	private double frequency;

	private double amplitude;

	private double persistence;

	private int octaves;

	public double GetFrequency()
	{
		return frequency;
	}

	public void SetFrequency(double value)
	{
		frequency = value;
	}

	public double GetAmplitude()
	{
		return amplitude;
	}

	public void SetAmplitude(double value)
	{
		amplitude = value;
	}

	public double GetPersistence()
	{
		return persistence;
	}

	public void SetPersistence(double value)
	{
		persistence = value;
	}

	public int GetOctaves()
	{
		return octaves;
	}

	public void SetOctaves(int value)
	{
		// The setter keeps at least one octave. The four-argument constructor does not clamp, so
		// there 0 or a negative count makes Compute return 0.
		octaves = Math.Max(1, value);
	}

    public NoiseGenerator()
    {
        frequency = 0.0625;
        amplitude = 1.0;
        persistence = 0.65;
        octaves = 4;
    }

    public NoiseGenerator(double frequency, double amplitude, double persistence, int octaves)
	{
		this.frequency = frequency;
		this.amplitude = amplitude;
		this.persistence = persistence;
		this.octaves = octaves;
	}

	public double Compute(double x)
	{
		var currentFrequency = frequency;
		var currentAmplitude = amplitude;
		var result = 0d;
		// With the defaults the octaves run at frequencies 0.0625, 0.125, 0.25 and 0.5, with
		// weights 1, 0.65, 0.4225 and 0.274625.
		for (int i = 0; i < octaves; i++)
		{
			result += InterpolatedNoise(x * currentFrequency) * currentAmplitude;
			currentFrequency *= 2.0;
			currentAmplitude *= persistence;
		}
		return result;
	}

	public double Compute(double x, double y)
	{
		var currentFrequency = frequency;
		var currentAmplitude = amplitude;
		var result = 0d;
		for (int i = 0; i < octaves; i++)
		{
			result += InterpolatedNoise(x * currentFrequency, y * currentFrequency) * currentAmplitude;
			currentFrequency *= 2.0;
			currentAmplitude *= persistence;
		}
		return result;
	}

	internal double Hash(int value)
	{
		int n = value << 13 ^ value;
		// The int arithmetic wraps in the default unchecked context, and masking with int.MaxValue
		// leaves a value from 0 to 2^31−1. Dividing by 2^30 and subtracting from 1 puts the result
		// in the range (−1, 1].
		return 1.0 - (n * (n * n * 15731 + 789221) + 1376312589 & int.MaxValue) / 1.073741824E+09;
	}

	internal double Hash(int x, int y)
	{
		// Folding y into one int with a factor of 57 means (x, y) and (x + 57, y − 1) hash to the
		// same value.
		int n = x + y * 57;
		n = n << 13 ^ n;
		return 1.0 - (n * (n * n * 15731 + 789221) + 1376312589 & int.MaxValue) / 1.073741824E+09;
	}

	internal double InterpolatedNoise(double x)
	{
		// Floor keeps negative inputs on the correct cell: x = −0.25 gives whole −1 and fraction
		// 0.75.
		int whole = (int)Math.Floor(x);
		double fraction = x - whole;
		return Interpolate(Hash(whole), Hash(whole + 1), fraction);
	}

	internal double Interpolate(double a, double b, double t)
	{
		// The weight follows a cosine curve: t = 0 returns a, t = 0.5 gives equal shares, and t =
		// 1 returns b, with zero slope at both ends.
		double weight = (1.0 - Math.Cos(t * 3.1415926535897931)) * 0.5;
		return a * (1.0 - weight) + b * weight;
	}

	internal double InterpolatedNoise(double x, double y)
	{
		int wholeX = (int)Math.Floor(x);
		int wholeY = (int)Math.Floor(y);
		double fractionX = x - wholeX;
		double fractionY = y - wholeY;
		double corner1 = Hash(wholeX, wholeY);
		double corner2 = Hash(wholeX + 1, wholeY);
		double corner3 = Hash(wholeX, wholeY + 1);
		double corner4 = Hash(wholeX + 1, wholeY + 1);
		// The code blends along x on rows wholeY and wholeY + 1, then blends those two results
		// along y.
		double top = Interpolate(corner1, corner2, fractionX);
		double bottom = Interpolate(corner3, corner4, fractionX);
		return Interpolate(top, bottom, fractionY);
	}
}
