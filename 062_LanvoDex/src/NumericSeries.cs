/*
 * Computes successive differences of a series, rejecting null or empty input.
 */
using System;

internal class NumericSeries
{
    /// <summary>
    /// Returns n-1 gaps, so {1, 4, 9} gives {3, 5}; a single value yields null, not an empty array.
    /// </summary>
    internal static double[] Differences(double[] values)
    {
        Validate(values);
        double[] result = null;
        if (values.Length > 1)
        {
            result = new double[values.Length - 1];
            for (int i = 1; i < values.Length; i++)
            {
                result[i - 1] = values[i] - values[i - 1];
            }
        }
        return result;
    }

    private static void Validate(double[] values)
    {
        if ((values == null) || (values.Length == 0))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }
    }
}
