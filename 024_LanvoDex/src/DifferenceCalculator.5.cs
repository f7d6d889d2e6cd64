/*
 * Returns the differences between consecutive elements of an array, and rejects a null or empty
 * input with an ArgumentException.
 */
using System;

internal class DifferenceCalculator
{
    internal static double[] ComputeDifferences(double[] values)
    {
        Validate(values);
        double[] differences = null;
        // A single element has no neighbour, so the method returns null rather than an empty
        // array; for {2, 5, 4} the result is {3, -1}.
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

    private static void Validate(double[] values)
    {
        if (values == null || values.Length == 0)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }

    public DifferenceCalculator()
    {
    }
}
