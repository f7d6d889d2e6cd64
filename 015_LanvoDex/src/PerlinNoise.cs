/*
 * Generates seeded two-dimensional gradient noise for four channels from static tables. Initialize
 * fills a shuffled permutation and random unit gradients from a seed. Sample hashes a point's
 * cell, dots the corner gradients with the point's offsets and blends them with an S-curve.
 * FractalSample sums octaves of Sample at doubling frequency and halving weight, and can wrap cell
 * indices so the noise repeats over a tile. Before Initialize runs every table entry is zero, so
 * Sample returns 0, and each Initialize call changes the output for all callers.
 */
using System;

internal class PerlinNoise
{
    private static int blockSize;

    private static int blockMask;

    /// <summary>
    /// Added to coordinates before truncation so that points down to -4096 still give non-negative
    /// cell indices.
    /// </summary>
    private static int perlinOffset;

    /// <summary>
    /// Holds 514 entries: a permutation of 0..255 and then a copy of its first 258 entries, so
    /// lattice[i + by] with both parts up to 255 stays in range.
    /// </summary>
    private static int[] lattice;

    private static double[ , , ] gradients;

    private static int randomModulus;

    private static int randomMultiplier;

    private static int randomQuotient;

    private static int randomRemainder;

    static PerlinNoise()
    {
        blockSize = 256;
        blockMask = 255;
        perlinOffset = 4096;
        lattice = new int[blockSize + blockSize + 2];
        gradients = new double[4, 514, 2];
        randomModulus = int.MaxValue;
        randomMultiplier = 16807;
        randomQuotient = 127773;
        randomRemainder = 2836;
    }

    /// <summary>
    /// Maps any int into 1..int.MaxValue-1: 0 becomes 1, -5 becomes 6, and only int.MaxValue itself
    /// is lowered.
    /// </summary>
    public static int WrapIndex(int seed)
    {
        if (seed <= 0)
        {
            seed = -(seed % (randomModulus - 1)) + 1;
        }

        if (seed > randomModulus - 1)
        {
            seed = randomModulus - 1;
        }

        return seed;
    }

    public static int NextRandom(int seed)
    {
        int a;
        // Even if the products overflow, both terms stay under about 145,000 in size, so adding
        // the modulus to a non-positive result always gives a positive value, and the % operations
        // in Initialize never yield negatives.
        a = (randomMultiplier * seed) % randomQuotient - (randomRemainder * seed) / randomQuotient;
        if (a <= 0)
        {
            a = a + randomModulus;
        }

        return a;
    }

    public static void Initialize(int seed)
    {
        double length;
        int i, j, k;
        seed = WrapIndex(seed);
        i = 0;
        for (k = 0; k < 4; k++)
        {
            for (i = 0; i < blockSize; i++)
            {
                lattice[i] = i;
                for (j = 0; j < 2; j++)
                {
                    seed = NextRandom(seed);
                    // seed % 512 - 256 lies in -256..255, so each component starts in [-1, 1)
                    // before the vector is scaled to unit length.
                    gradients[k, i, j] = (double)(seed % (blockSize + blockSize) - blockSize) / (double)blockSize;
                }

                length = (double)System.Math.Sqrt(gradients[k, i, 0] * gradients[k, i, 0] + gradients[k, i, 1] * gradients[k, i, 1]);
                gradients[k, i, 0] = gradients[k, i, 0] / length;
                gradients[k, i, 1] = gradients[k, i, 1] / length;
            }
        }

        // On entry i equals blockSize, so every slot from 256 down to 0 is swapped with a random
        // slot in 0..255, and slot 256 is overwritten by the copy below.
        while (i >= 0)
        {
            k = lattice[i];
            seed = NextRandom(seed);
            j = seed % blockSize;
            lattice[i] = lattice[j];
            lattice[j] = k;
            i--;
        }

        for (i = 0; i < blockSize + 2; i++)
        {
            lattice[blockSize + i] = lattice[i];
            for (k = 0; k < 4; k++)
            {
                for (j = 0; j < 2; j++)
                {
                    gradients[k, blockSize + i, j] = gradients[k, i, j];
                }
            }
        }
    }

    private static double SCurve(double value)
    {
        return (double)(value * value * (3.0 - (2.0 * value)));
    }

    public static double Sample(int channel, double[] point, ref SampleState stitch)
    {
        int bx0, bx1, by0, by1;
        int i, j;
        int b00, b10, b01, b11;
        double rx0, rx1, ry0, ry1;
        double sx, sy;
        double a, b;
        double u, v;
        double t;
        // Example: point (0.5, 0.25) gives t = 4096.5, cell 4096 (masked to 0 below), rx0 = 0.5
        // and rx1 = -0.5, the offsets from the cell's left and right corners.
        t = point[0] + perlinOffset;
        bx0 = (int)t;
        bx1 = bx0 + 1;
        rx0 = t - (int)t;
        rx1 = rx0 - 1.0;
        t = point[1] + perlinOffset;
        by0 = (int)t;
        by1 = by0 + 1;
        ry0 = t - (int)t;
        ry1 = ry0 - 1.0;
        // Any cell index at or past the wrap limit is pulled back by the tile's size in cells, so
        // the lattice repeats across the tile.
        if (stitch.agnc > 0)
        {
            if (bx0 >= stitch.agne)
            {
                bx0 -= stitch.agnc;
            }

            if (bx1 >= stitch.agne)
            {
                bx1 -= stitch.agnc;
            }

            if (by0 >= stitch.agnf)
            {
                by0 -= stitch.agnd;
            }

            if (by1 >= stitch.agnf)
            {
                by1 -= stitch.agnd;
            }
        }

        bx0 &= blockMask;
        bx1 &= blockMask;
        by0 &= blockMask;
        by1 &= blockMask;
        i = lattice[bx0];
        j = lattice[bx1];
        b00 = lattice[i + by0];
        b10 = lattice[j + by0];
        b01 = lattice[i + by1];
        b11 = lattice[j + by1];
        sx = SCurve(rx0);
        sy = SCurve(ry0);
        u = (rx0 * gradients[channel, b00, 0]) + (ry0 * gradients[channel, b00, 1]);
        v = (rx1 * gradients[channel, b10, 0]) + (ry0 * gradients[channel, b10, 1]);
        a = u + (sx * (v - u));
        u = (rx0 * gradients[channel, b01, 0]) + (ry1 * gradients[channel, b01, 1]);
        v = (rx1 * gradients[channel, b11, 0]) + (ry1 * gradients[channel, b11, 1]);
        b = u + (sx * (v - u));
        return a + (sy * (b - a));
    }

    public static double FractalSample(int channel, ref double[] point, double baseFrequencyX, double baseFrequencyY, int octaves, bool fractalSum, bool stitchTiles, double tileX, double tileY, double tileWidth, double tileHeight)
    {
        double lowFrequency, highFrequency;
        double sum;
        double[] vector;
        double ratio;
        int octave;
        SampleState stitch = default(SampleState);
        if (stitchTiles)
        {
            // Snaps the frequency so the tile spans a whole number of cells, taking floor or
            // ceiling by the smaller ratio: width 100 and 0.0123 give 0.01 and 0.02, with ratios
            // 1.23 and about 1.63, so 0.01 wins, and when the floor is 0 the ratio is infinite and
            // the ceiling wins.
            if (baseFrequencyX != 0.0)
            {
                lowFrequency = (double)System.Math.Floor(tileWidth * baseFrequencyX) / tileWidth;
                highFrequency = (double)System.Math.Ceiling(tileWidth * baseFrequencyX) / tileWidth;
                if (baseFrequencyX / lowFrequency < highFrequency / baseFrequencyX)
                {
                    baseFrequencyX = lowFrequency;
                }
                else
                {
                    baseFrequencyX = highFrequency;
                }
            }

            if (baseFrequencyY != 0.0)
            {
                lowFrequency = (double)System.Math.Floor(tileHeight * baseFrequencyY) / tileHeight;
                highFrequency = (double)System.Math.Ceiling(tileHeight * baseFrequencyY) / tileHeight;
                if (baseFrequencyY / lowFrequency < highFrequency / baseFrequencyY)
                {
                    baseFrequencyY = lowFrequency;
                }
                else
                {
                    baseFrequencyY = highFrequency;
                }
            }

            // When the x frequency is 0, agnc is 0, and Sample then skips stitching on both axes
            // because it tests only agnc.
            stitch.agnc = (int)(tileWidth * baseFrequencyX + 0.5);
            stitch.agne = (int)((tileX * baseFrequencyX) + perlinOffset + stitch.agnc);
            stitch.agnd = (int)(tileHeight * baseFrequencyY + 0.5);
            stitch.agnf = (int)((tileY * baseFrequencyY) + perlinOffset + stitch.agnd);
        }

        sum = 0.0;
        vector = new double[2];
        vector[0] = point[0] * baseFrequencyX;
        vector[1] = point[1] * baseFrequencyY;
        ratio = 1.0;
        // With octaves of zero or less the loop never runs and the result is 0.
        for (octave = 0; octave < octaves; octave++)
        {
            if (fractalSum)
            {
                // Signed values are added here, and the other branch adds absolute values, each
                // octave weighted by 1/ratio.
                sum += (double)(Sample(channel, vector, ref stitch) / ratio);
            }
            else
            {
                sum += (double)(System.Math.Abs(Sample(channel, vector, ref stitch)) / ratio);
            }

            vector[0] *= 2.0;
            vector[1] *= 2.0;
            ratio *= 2.0;
            if (stitch.agnc > 0)
            {
                stitch.agnc *= 2;
                // Doubling the limit and subtracting one offset keeps it at 2·tileX·f + offset +
                // 2·width, matching the doubled coordinates.
                stitch.agne = (2 * stitch.agne) - perlinOffset;
                stitch.agnd *= 2;
                stitch.agnf = (2 * stitch.agnf) - perlinOffset;
            }
        }

        return sum;
    }
}
