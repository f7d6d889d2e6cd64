/*
 * Produces smooth pseudo-random values by summing octaves of value noise. FractalNoise1D and
 * FractalNoise2D loop over the octave count, doubling the frequency and multiplying the amplitude
 * by persistence each time, and sample ValueNoise1D or ValueNoise2D, which hash the surrounding
 * integer lattice points and blend them with CosineInterpolate. The settings are plain fields read
 * on each call, so a setter change affects the next sample.
 */
using System;

internal class NoiseGenerator
{
    private double baseFrequency = 0.0625;

    private double baseAmplitude = 1.0;

    private double persistence = 0.65;

    private int octaves = 4;

    public NoiseGenerator()
    {
    }

    /// <summary>
    /// Nothing is clamped here: an octave count of 0 or less makes both fractal methods return 0.
    /// </summary>
    public NoiseGenerator(double baseFrequency, double baseAmplitude, double persistence, int octaves)
    {
        this.baseFrequency = baseFrequency;
        this.baseAmplitude = baseAmplitude;
        this.persistence = persistence;
        this.octaves = octaves;
    }

    public double GetBaseFrequency()
    {
        return baseFrequency;
    }

    public void SetBaseFrequency(double value)
    {
        baseFrequency = value;
    }

    public double GetBaseAmplitude()
    {
        return baseAmplitude;
    }

    public void SetBaseAmplitude(double value)
    {
        baseAmplitude = value;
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
        // Keeps at least one octave, so a value of 0 or -3 becomes 1.
        octaves = Math.Max(1, value);
    }

    /// <summary>
    /// With the defaults the four octaves use frequencies 0.0625, 0.125, 0.25 and 0.5 with
    /// amplitudes 1, 0.65, 0.4225 and about 0.2746, so the total stays within about plus or minus
    /// 2.35.
    /// </summary>
    public double FractalNoise1D(double x)
    {
        double frequency = baseFrequency;
        double amplitude = baseAmplitude;
        double total = 0.0;
        int octave = 0;
        while (octave < octaves)
        {
            total += ValueNoise1D(x * frequency) * amplitude;
            frequency *= 2.0;
            amplitude *= persistence;
            octave++;
        }
        return total;
    }

    public double FractalNoise2D(double x, double y)
    {
        double frequency = baseFrequency;
        double amplitude = baseAmplitude;
        double total = 0.0;
        for (int i = 0; i < octaves; i++)
        {
            total += ValueNoise2D(x * frequency, y * frequency) * amplitude;
            frequency *= 2.0;
            amplitude *= persistence;
        }
        return total;
    }

    internal double HashNoise1D(int x)
    {
        // The int products rely on wrapping in an unchecked context; masking with 0x7FFFFFFF gives
        // 0 to 2^31-1, dividing by 2^30 gives [0, 2), so the result lies in (-1, 1].
        int num = (x << 13) ^ x;
        return 1.0 - ((num * (num * num * 15731 + 789221) + 1376312589) & 0x7FFFFFFF) / 1073741824.0;
    }

    internal double HashNoise2D(int x, int y)
    {
        // Folds both coordinates into one int before the same hash as HashNoise1D, so (1, 0) and
        // (0, 1) hash inputs 1 and 57.
        int num = x + y * 57;
        num = (num << 13) ^ num;
        return 1.0 - ((num * (num * num * 15731 + 789221) + 1376312589) & 0x7FFFFFFF) / 1073741824.0;
    }

    internal double ValueNoise1D(double x)
    {
        // Flooring keeps the fraction in [0, 1) for negative x as well.
        int whole = (int)Math.Floor(x);
        double fraction = x - whole;
        return CosineInterpolate(HashNoise1D(whole), HashNoise1D(whole + 1), fraction);
    }

    internal double CosineInterpolate(double a, double b, double t)
    {
        // Eases the weight with a cosine curve: t of 0, 0.5 and 1 give weights 0, 0.5 and 1, so
        // the result runs from a to b with zero slope at both ends.
        double num = (1.0 - Math.Cos(t * Math.PI)) * 0.5;
        return a * (1.0 - num) + b * num;
    }

    internal double ValueNoise2D(double x, double y)
    {
        int wholeX = (int)Math.Floor(x);
        int wholeY = (int)Math.Floor(y);
        double fractionX = x - wholeX;
        double fractionY = y - wholeY;
        double topLeft = HashNoise2D(wholeX, wholeY);
        double topRight = HashNoise2D(wholeX + 1, wholeY);
        double bottomLeft = HashNoise2D(wholeX, wholeY + 1);
        double bottomRight = HashNoise2D(wholeX + 1, wholeY + 1);
        // Blends along x on the two lattice rows first, then blends those two results along y.
        double top = CosineInterpolate(topLeft, topRight, fractionX);
        double bottom = CosineInterpolate(bottomLeft, bottomRight, fractionX);
        return CosineInterpolate(top, bottom, fractionY);
    }
}
