/*
 * Builds 5×5 float colour matrices for ColorMatrix2: a scale-and-offset effect, a cached
 * grey-conversion matrix, and a per-channel mapping between two colours. In each one, rows 0–2 act
 * on the colour channels, row 3 passes the fourth channel through with 1, and row 4 holds the
 * offsets.
 */
using System;

internal class ColorMatrices
{
    /// <summary>
    /// Created on the first GetLuminanceMatrix call, then shared by every later caller.
    /// </summary>
    private static ColorMatrix2 luminanceMatrix;

    internal static ColorMatrix2 CreateEffectMatrix(float amount, float midpoint)
    {
        float scale;
        // Below 0.5 the scale grows linearly, so 0.25 gives 0.5. Above 0.99 it is fixed at 500. In
        // between, tan climbs steeply: 0.5 gives 1, and 0.75 gives 1.1·tan(π/4)+1 = 2.1, capped at
        // 500.
        if (amount < 0.5f)
        {
            scale = 2f * amount;
        }
        else if (amount > 0.99f)
        {
            scale = 500f;
        }
        else
        {
            scale = Math.Min(1.1f * (float)Math.Tan(Math.PI * (amount - 0.5f)) + 1f, 500f);
        }

        // With scale 2.1 and midpoint 0.5, the offset is 2.1·(−0.5)+0.5 = −0.55.
        float offset = scale * (midpoint - 1f) + midpoint;
        float[][] matrix = new float[5][];
        matrix[0] = new float[] { scale, 0f, 0f, 0f, 0f };
        matrix[1] = new float[] { 0f, scale, 0f, 0f, 0f };
        matrix[2] = new float[] { 0f, 0f, scale, 0f, 0f };
        matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
        matrix[4] = new float[] { offset, offset, offset, 0f, 1f };
        return new ColorMatrix2(matrix);
    }

    internal static ColorMatrix2 GetLuminanceMatrix()
    {
        if (luminanceMatrix == null)
        {
            float[][] matrix = new float[5][];
            // Row i spreads one weight across all three colour columns, so every output colour
            // channel receives the same weighted sum.
            matrix[0] = new float[] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f };
            matrix[1] = new float[] { 0.7154f, 0.7154f, 0.7154f, 0f, 0f };
            matrix[2] = new float[] { 0.0721f, 0.0721f, 0.0721f, 0f, 0f };
            matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
            matrix[4] = new float[] { 0.0000001f, 0.0000001f, 0.0000001f, 0f, 1f };
            luminanceMatrix = new ColorMatrix2(matrix);
        }

        return luminanceMatrix;
    }

    internal static ColorMatrix2 CreateDifferenceMatrix(IChainable chain, ParentContext2 context, IItemCollection2 fromColors, IItemCollection2 toColors)
    {
        ArgbColor start = fromColors.AddItem(context, chain);
        ArgbColor end = toColors.AddItem(context, chain);

        float[][] matrix = new float[5][];
        matrix[0] = new float[5];
        // Each diagonal entry is the end-minus-start difference in unit range, and row 4 holds the
        // start value. For example, start 51 and end 255 give a scale of 0.8 and an offset of 0.2.
        matrix[0][0] = ToUnit(end.xyx() - start.xyx());
        matrix[1] = new float[5];
        matrix[1][1] = ToUnit(end.xyy() - start.xyy());
        matrix[2] = new float[5];
        matrix[2][2] = ToUnit(end.xyz() - start.xyz());
        matrix[3] = new float[5];
        matrix[3][3] = 1f;
        matrix[4] = new float[5];
        matrix[4][0] = ToUnit(start.xyx());
        matrix[4][1] = ToUnit(start.xyy());
        matrix[4][2] = ToUnit(start.xyz());
        matrix[4][4] = 1f;
        return new ColorMatrix2(matrix);
    }

    private static float ToUnit(int value)
    {
        return value / 255f;
    }
}
