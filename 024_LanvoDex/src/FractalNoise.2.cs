/*
 * Produces smooth pseudo-random values in one or two dimensions by summing octaves of value noise.
 * Fractal1D and Fractal2D loop octaveCount times; each octave doubles the frequency and scales the
 * amplitude by persistenceFactor. Noise1D and Noise2D hash the integer lattice points around a
 * coordinate and blend them with CosineInterpolate. Between calls the object keeps no state other
 * than its four settings.
 */
using System;

internal class FractalNoise
{
    /// <summary>
    /// With these defaults the four octaves sample at frequencies 0.0625, 0.125, 0.25 and 0.5 with
    /// amplitudes 1, 0.65, 0.4225 and 0.274625, so a fractal sum stays within about ±2.347.
    /// </summary>
    private double baseFrequency = 0.0625;
    private double baseAmplitude = 1;
    private double persistenceFactor = 0.65;
    private int octaveCount = 4;

    public FractalNoise()
    {
    }

    public FractalNoise(double basefrequency, double ampflitude,
        double persistence, int octaves)
    {
        baseFrequency = basefrequency;
        baseAmplitude = ampflitude;
        persistenceFactor = persistence;
        octaveCount = octaves;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double BaseFrequency()
    {
        return baseFrequency;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Amplitude(double value)
    {
        baseFrequency = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Amplitude()
    {
        return baseAmplitude;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Persistence(double value)
    {
        baseAmplitude = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Persistence()
    {
        return persistenceFactor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BaseFrequency(double value)
    {
        persistenceFactor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Octaves()
    {
        return octaveCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Octaves(int value)
    {
        // Values below 1 are raised to 1. The constructor does not clamp, so a non-positive count
        // passed there makes the loops run zero times and return 0.
        octaveCount = Math.Max(1, value);
    }

    public double Fractal1D(double x)
    {
        double frequency, amplitude, result = 0;
        int i = 0;

        frequency = baseFrequency;
        amplitude = baseAmplitude;
        for (; i < octaveCount; ++i)
        {
            result += Noise1D(x * frequency) * amplitude;
            frequency *= 2;
            amplitude *= persistenceFactor;
        }
        return result;
    }

    public double Fractal2D(double x, double y)
    {
        double frequency, amplitude, result = 0;
        int i = 0;

        frequency = baseFrequency;
        amplitude = baseAmplitude;
        for (; i < octaveCount; ++i)
        {
            result += Noise2D(x * frequency, y * frequency) * amplitude;
            frequency *= 2;
            amplitude *= persistenceFactor;
        }
        return result;
    }

    internal double Hash1D(int x)
    {
        int value;

        // The shift and XOR spread the bits of neighbouring integers before the polynomial mixes
        // them.
        value = (x << 13) ^ x;

        // Masking to 31 bits gives 0 to 0x7fffffff. Dividing by 2^30 gives 0 to just under 2, so
        // subtracting from 1 yields a value in (-1, 1].
        return (1.0 - ((value * (value * value * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0);
    }

    internal double Hash2D(int x, int y)
    {
        int value;

        // The two coordinates are folded into one integer as x + 57·y and then hashed like Hash1D,
        // so (0,1) and (57,0) give the same value.
        value = x + (y * 57);
        value = (value << 13) ^ value;

        return (1.0 - ((value * (value * value * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0);
    }

    internal double Noise1D(double x)
    {
        // Math.Floor, not a cast, picks the lower lattice point for negative input: x = -0.5 gives
        // a = -1 and fraction 0.5, where truncation would give 0 and -0.5.
        int a = (int)Math.Floor(x);
        double b = x - a;

        return CosineInterpolate(Hash1D(a), Hash1D(a + 1), b);
    }

    internal double CosineInterpolate(double a, double b, double c)
    {
        // The weight follows a half cosine from 0 to 1: c = 0 returns a, c = 1 returns b, c = 0.5
        // returns their mean, and c = 0.25 gives a weight of about 0.146.
        double d = (1 - Math.Cos(c * Math.PI)) * .5;
        return (a * (1 - d) + b * d);
    }

    internal double Noise2D(double x, double y)
    {
        int a = (int)Math.Floor(x);
        int b = (int)Math.Floor(y);
        double c = x - a;
        double d = y - b;
        double e = Hash2D(a, b);
        double f = Hash2D(a + 1, b);
        double g = Hash2D(a, b + 1);
        double h = Hash2D(a + 1, b + 1);
        // The blend runs along x on rows b and b+1 first, then along y between those two results.
        double i = CosineInterpolate(e, f, c);
        double j = CosineInterpolate(g, h, c);
        return CosineInterpolate(i, j, d);
    }
}
