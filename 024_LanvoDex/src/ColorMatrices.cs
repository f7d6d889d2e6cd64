/*
 * Builds 5x5 float matrices wrapped in ColorMatrix2: a gain-and-offset curve, a fade that scales
 * the fourth diagonal entry, a cached luminance matrix and a start-to-end difference matrix.
 * ToUnit turns 0–255 integers into fractions for the fade and difference matrices.
 */
#region

using System;
using System.Linq;
using LanvoDex.Graphics;
using SR = System.Reflection;

#endregion


#pragma warning disable 809

internal class ColorMatrices
{
    /// <summary>
    /// Built on the first GetLuminanceMatrix call; every later call returns this same instance.
    /// </summary>
    static ColorMatrix2 luminanceMatrix;


    internal static ColorMatrix2 CreateCurveMatrix(float level, float weight)
    {
        // Gain is 2*level below 0.5, a tangent curve capped at 500 up to 0.99, and 500 above. Both
        // lower branches give 1 at 0.5, and level 0.75 gives 1.1*tan(pi/4)+1 = 2.1.
        float gain;
        if (level < 0.5f)
        {
            gain = 2f * level;
        }
        else if (level > 0.99f)
        {
            gain = 500f;
        }
        else
        {
            gain = Math.Min(1.1f * (float)Math.Tan(Math.PI * (level - 0.5f)) + 1f, 500f);
        }

        // Gain 2.1 with weight 0.5 gives 2.1*(-0.5)+0.5 = -0.55, while weight 1 gives offset 1 for
        // any gain.
        float offset = gain * (weight - 1f) + weight;
        var matrix = new[]
        {
            new float[] { gain, 0, 0, 0, 0 },
            new float[] { 0, gain, 0, 0, 0 },
            new float[] { 0, 0, gain, 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { offset, offset, offset, 0, 1 }
        };
        return new ColorMatrix2(matrix);
    }

    internal static ColorMatrix2 CreateFadeMatrix(int alpha)
    {
        var matrix = new[]
        {
            new float[] { 1, 0, 0, 0, 0 },
            new float[] { 0, 1, 0, 0, 0 },
            new float[] { 0, 0, 1, 0, 0 },
            new float[] { 0, 0, 0, ToUnit(alpha), 0 },
            new float[] { 0, 0, 0, 0, 1 }
        };
        return new ColorMatrix2(matrix);
    }

    static float ToUnit(int value)
    {
        // Unclamped: 255 gives 1, and 128 gives about 0.502.
        return value / 255f;
    }

    internal static ColorMatrix2 GetLuminanceMatrix()
    {
        if (luminanceMatrix == null)
        {
            // The first three columns are identical, and the three weights in each sum to 1.
            var matrix = new[]
            {
                new[] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f },
                new[] { 0.7154f, 0.7154f, 0.7154f, 0f, 0f },
                new[] { 0.0721f, 0.0721f, 0.0721f, 0f, 0f },
                new float[] { 0, 0, 0, 1, 0 },
                new[] { 1e-07f, 1e-07f, 1e-07f, 0f, 1f }
            };
            luminanceMatrix = new ColorMatrix2(matrix);
        }

        return luminanceMatrix;
    }

    internal static ColorMatrix2 CreateDifferenceMatrix(
        ColorModifier modifier,
        ChartHost host,
        IItemList startList,
        IItemList endList)
    {
        ColorValue start = startList.Resolve(host, modifier);
        ColorValue end = endList.Resolve(host, modifier);
        // For each of aapl, aapm and aapn, the diagonal holds (end-start)/255 and the last row
        // holds start/255. For example, start 50 and end 200 give about 0.588 and 0.196.
        var matrix = new[]
        {
            new float[] { ToUnit(end.aapl() - start.aapl()), 0, 0, 0, 0 },
            new float[] { 0, ToUnit(end.aapm() - start.aapm()), 0, 0, 0 },
            new float[] { 0, 0, ToUnit(end.aapn() - start.aapn()), 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { ToUnit(start.aapl()), ToUnit(start.aapm()), ToUnit(start.aapn()), 0, 1 }
        };
        return new ColorMatrix2(matrix);
    }

    public ColorMatrices()
    {
    }
}
