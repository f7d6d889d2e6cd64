/*
 * Sorts float arrays in place and classifies arrays of DataPoint2 values. QuickSort is a selection
 * sort that leaves the values in descending order. MatchesName and ComputeRank both compare a
 * point's ToString() text, ignoring case, to a string returned by RecordTableEnumerator.b.
 * ComputeRank flags each point and reports Up when every flag is set and Down when none is.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal struct ArrayUtils
{
    internal static void QuickSort(float[] values)
    {
        int num = values.Length;
        // Each pass finds the largest value from i onward and swaps it into slot i, so [2, 5, 1]
        // becomes [5, 2, 1] after the first pass; arrays of length 0 or 1 are left unchanged.
        for (int i = 0; i < num - 1; i++)
        {
            int maxIndex = i;
            for (int j = i + 1; j < num; j++)
            {
                // The strict comparison keeps the first of several equal maxima.
                if (values[j] > values[maxIndex])
                {
                    maxIndex = j;
                }
            }

            float num2 = values[maxIndex];
            values[maxIndex] = values[i];
            values[i] = num2;
        }
    }

    internal static bool MatchesName(DataPoint2 point)
    {
        if (string.Equals(point.ToString(), RecordTableEnumerator.b("", 3), StringComparison.InvariantCultureIgnoreCase))
        {
            return true;
        }

        return false;
    }

    internal static TrendDirection ComputeRank(DataPoint2[] points)
    {
        TrendDirection result = TrendDirection.None;
        int num = points.Length;
        if (num <= 0)
        {
            return result;
        }

        int[] array = new int[num];
        DataPoint2 val = null;
        for (int i = 0; i < points.Length; i++)
        {
            // A null element throws a NullReferenceException at ToString().
            val = points[i];
            if (string.Equals(val.ToString(), RecordTableEnumerator.b("", 4), StringComparison.InvariantCultureIgnoreCase))
            {
                array[i] = 1;
            }
            else if (Convert.ToInt32(val.ahgl) >= 0)
            {
                array[i] = 1;
            }
            else
            {
                array[i] = 0;
            }
        }

        if (array.Length <= 0)
        {
            return result;
        }

        // The product stays 1 only if every flag is 1, and the sum is 0 only if every flag is 0;
        // flags [1, 0, 1] give product 0 and sum 2, so the result stays None.
        int num2 = 1;
        int j = 0;
        for (int l = 0; l < array.Length; l++)
        {
            num2 *= array[l];
        }

        if (num2 == 1)
        {
            result = TrendDirection.Up;
        }

        for (int m = 0; m < array.Length; m++)
        {
            j += array[m];
        }

        if (j == 0)
        {
            result = TrendDirection.Down;
        }

        return result;
    }
}
