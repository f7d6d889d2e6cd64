/*
 * Finds the maximum or minimum of double values, optionally with the position of the first
 * occurrence. The ArrayList versions reject null or empty lists through ValidateList and require
 * every element to be a boxed double, or the unboxing cast fails. The array version does no
 * validation.
 */
using System;
using System.Collections;

internal class StatisticsHelper
{
    internal static double FindMaxWithIndex(ArrayList values, out int index)
    {
        ValidateList(values);
        index = -1;
        double max = double.NegativeInfinity;
        // The strict comparison keeps the first of equal maxima. NaN elements are never chosen, so
        // an all-NaN list returns negative infinity with index -1.
        for (int i = 0; i < values.Count; i++)
        {
            if ((double)values[i] > max)
            {
                max = (double)values[i];
                index = i;
            }
        }

        return max;
    }

    internal static void ValidateList(ArrayList values)
    {
        if (values == null || values.Count == 0)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
    }

    internal static double FindMax(ArrayList values)
    {
        int index;
        return FindMaxWithIndex(values, out index);
    }

    internal static double FindMin(ArrayList values)
    {
        int index;
        return FindMinWithIndex(values, out index);
    }

    internal static double FindMinWithIndex(ArrayList values, out int index)
    {
        ValidateList(values);
        index = -1;
        double min = double.PositiveInfinity;
        for (int i = 0; i < values.Count; i++)
        {
            if ((double)values[i] < min)
            {
                min = (double)values[i];
                index = i;
            }
        }

        return min;
    }

    /// <summary>
    /// An empty array returns positive infinity with index -1. A null array fails when Length is
    /// read.
    /// </summary>
    internal static double FindMinInArrayWithIndex(double[] values, out int index)
    {
        index = -1;
        double min = double.PositiveInfinity;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] < min)
            {
                min = values[i];
                index = i;
            }
        }

        return min;
    }
}
