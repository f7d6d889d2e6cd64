/*
 * Computes the successive differences of a double array and rejects null or empty input before
 * doing so.
 */
using System;
using LanvoDex.Actions;

internal class DoubleArrayHelper
{
    internal static double[] Differences(double[] values)
    {
        ValidateArray(values);
        // A one-element array passes validation but returns null rather than an empty array; {1,
        // 4, 9} gives {3, 5}.
        double[] differences = null;
        if (values.Length > 1)
        {
            differences = new double[values.Length - 1];
            for (int i = 1; i < values.Length; i++)
            {
                differences[i - 1] = values[i] - values[i - 1];
            }
        }
        return differences;
    }

    private static void ValidateArray(double[] values)
    {
        if (values == null || values.Length == 0)
            throw new ArgumentException(PdfNamedAction.b("", 15));
    }
}
