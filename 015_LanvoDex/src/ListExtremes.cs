/*
 * Finds the largest or smallest value, and its position, in a list of boxed doubles or in a double
 * array. The ArrayList overloads reject a null or empty list first, and each item must unbox as a
 * double. Ties keep the first position because the comparison is strict.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

class ListExtremes
{
    internal static double Max(ArrayList values, out int index)
    {
        EnsureNotEmpty(values);
        index = -1;
        double result = double.NegativeInfinity;

        for (int number = 0; number < values.Count; number++)
        {
            if ((double)values[number] > result)
            {
                result = (double)values[number];
                index = number;
            }
        }

        return result;
    }

    internal static void EnsureNotEmpty(ArrayList values)
    {
        if (values == null || values.Count == 0)
            throw new ArgumentException(PdfNamedAction.DecodeString("", 19));
    }

    internal static double Max(ArrayList values)
    {
        int index;
        return Max(values, out index);
    }

    internal static double Min(ArrayList values)
    {
        int index;
        return Min(values, out index);
    }

    internal static double Min(ArrayList values, out int index)
    {
        EnsureNotEmpty(values);
        index = -1;
        double result = double.PositiveInfinity;

        for (int number = 0; number < values.Count; number++)
        {
            if ((double)values[number] < result)
            {
                result = (double)values[number];
                index = number;
            }
        }

        return result;
    }

    /// <summary>
    /// Unlike the list overloads, this one has no empty check. An empty array yields positive
    /// infinity and index -1, and so does an array holding only NaN or positive infinity.
    /// </summary>
    internal static double Min(double[] values, out int index)
    {
        index = -1;
        double result = double.PositiveInfinity;

        for (int number = 0; number < values.Length; number++)
        {
            if (values[number] < result)
            {
                result = values[number];
                index = number;
            }
        }

        return result;
    }
}
