/*
 * Finds the largest or smallest value in an ArrayList of boxed doubles or in a double array, and
 * can also report its position. Max and Min pass through to the WithIndex versions, which call
 * ValidateList first, so a null or empty list throws ArgumentException; the array overload has no
 * such check.
 */
using System;
using System.Collections;

internal class ArrayExtremes
{
    internal static double MaxWithIndex(ArrayList list, out int index)
    {
        ValidateList(list);
        index = -1;
        double num = double.NegativeInfinity;
        for (int i = 0; i < list.Count; i++)
        {
            // Strict comparison keeps the first index on ties. Every element must be a boxed
            // double or the unboxing cast throws. NaN never wins, so an all-NaN list returns
            // negative infinity with index -1.
            if ((double)list[i] > num)
            {
                num = (double)list[i];
                index = i;
            }
        }
        return num;
    }

    internal static void ValidateList(ArrayList list)
    {
        if (list == null || list.Count == 0)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("??‹???‹????", 10));
        }
    }

    internal static double Max(ArrayList list)
    {
        int num;
        return MaxWithIndex(list, out num);
    }

    internal static double Min(ArrayList list)
    {
        int num;
        return MinWithIndex(list, out num);
    }

    internal static double MinWithIndex(ArrayList list, out int index)
    {
        ValidateList(list);
        index = -1;
        double num = double.PositiveInfinity;
        for (int i = 0; i < list.Count; i++)
        {
            if ((double)list[i] < num)
            {
                num = (double)list[i];
                index = i;
            }
        }
        return num;
    }

    internal static double MinWithIndex(double[] values, out int index)
    {
        // With no validation, an empty array returns positive infinity with index -1.
        index = -1;
        double num = double.PositiveInfinity;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] < num)
            {
                num = values[i];
                index = i;
            }
        }
        return num;
    }
}
