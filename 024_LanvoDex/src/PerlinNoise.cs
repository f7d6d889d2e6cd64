/*
 * Produces smooth pseudo-random values by summing octaves of lattice noise. Each octave calls
 * SmoothNoise1D or SmoothNoise2D, which hash the surrounding integer lattice points and blend them
 * with Interpolate. Each later octave doubles the frequency and scales the amplitude by
 * persistence.
 */
using System;

internal class PerlinNoise
{
	private double frequency = 0.0625;

	private double amplitude = 1.0;

	/// <summary>
	/// With the defaults, the amplitudes run 1, 0.65, 0.4225 and 0.2746 at frequencies 0.0625 to
	/// 0.5, so totals stay within about ±2.35.
	/// </summary>
	private double persistence = 0.65;

	private int octaves = 4;

	public PerlinNoise()
	{
	}

	public PerlinNoise(double frequency, double amplitude, double persistence, int octaves)
	{
		this.frequency = frequency;
		this.amplitude = amplitude;
		this.persistence = persistence;
		this.octaves = octaves;
	}

	public double Frequency()
	{
		return frequency;
	}

	public void Frequency(double value)
	{
		frequency = value;
	}

	public double Amplitude()
	{
		return amplitude;
	}

	public void Amplitude(double value)
	{
		amplitude = value;
	}

	public double Persistence()
	{
		return persistence;
	}

	public void Persistence(double value)
	{
		persistence = value;
	}

	public int Octaves()
	{
		return octaves;
	}

	public void Octaves(int value)
	{
		// This setter keeps at least one octave. The constructor does not clamp, and a value below
		// 1 passed there makes both loops return 0.
		octaves = Math.Max(1, value);
	}

	public double OctaveNoise1D(double x)
	{
		double currentFrequency = frequency;
		double currentAmplitude = amplitude;
		double total = 0.0;
		int octave;
		for (octave = 0; octave < octaves; octave++)
		{
			total += SmoothNoise1D(x * currentFrequency) * currentAmplitude;
			currentFrequency *= 2.0;
			currentAmplitude *= persistence;
		}
		return total;
	}

	public double OctaveNoise2D(double x, double y)
	{
		double currentFrequency = frequency;
		double currentAmplitude = amplitude;
		double total = 0.0;
		for (int i = 0; i < octaves; i++)
		{
			total += SmoothNoise2D(x * currentFrequency, y * currentFrequency) * currentAmplitude;
			currentFrequency *= 2.0;
			currentAmplitude *= persistence;
		}
		return total;
	}

	internal double Hash1D(int x)
	{
		int n = (x << 13) ^ x;
		// Relies on unchecked int wrap-around. The mask keeps 31 bits, so dividing by 2^30 and
		// subtracting from 1 yields a value in (-1, 1].
		return 1.0 - (double)(n * (n * n * 15731 + 789221) + 1376312589 & 0x7FFFFFFF) / 1.073741824E+09;
	}

	internal double Hash2D(int x, int y)
	{
		// Folds y into x with a factor of 57 so one hash covers both coordinates.
		int n = x + y * 57;
		n = (n << 13) ^ n;
		return 1.0 - (double)(n * (n * n * 15731 + 789221) + 1376312589 & 0x7FFFFFFF) / 1.073741824E+09;
	}

	internal double SmoothNoise1D(double x)
	{
		// Floor handles negative input: x = -0.25 gives lattice point -1 and fraction 0.75.
		int integerX = (int)Math.Floor(x);
		double fractionX = x - (double)integerX;
		return Interpolate(Hash1D(integerX), Hash1D(integerX + 1), fractionX);
	}

	internal double Interpolate(double a, double b, double t)
	{
		// The weight follows a cosine: t = 0 returns a, t = 0.5 the midpoint, and t = 1 returns b.
		double weight = (1.0 - Math.Cos(t * Math.PI)) * 0.5;
		return a * (1.0 - weight) + b * weight;
	}

	internal double SmoothNoise2D(double x, double y)
	{
		int integerX = (int)Math.Floor(x);
		int integerY = (int)Math.Floor(y);
		double fractionX = x - (double)integerX;
		double fractionY = y - (double)integerY;
		double v1 = Hash2D(integerX, integerY);
		double v2 = Hash2D(integerX + 1, integerY);
		double v3 = Hash2D(integerX, integerY + 1);
		double v4 = Hash2D(integerX + 1, integerY + 1);
		double i1 = Interpolate(v1, v2, fractionX);
		double i2 = Interpolate(v3, v4, fractionX);
		return Interpolate(i1, i2, fractionY);
	}
}
