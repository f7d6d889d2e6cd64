/*
 * Static helpers over number arrays and format tokens: an in-place descending sort and a check
 * that classifies a token list by the sign of its values.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet;

internal struct SortingHelpers
{
    /// <summary>
    /// Sorts in place into descending order by selection: each pass swaps the largest remaining
    /// value into position current, so [1, 3, 2] becomes [3, 1, 2] and then [3, 2, 1].
    /// </summary>
    internal static void QuickSort(float[] values)
    {
        int count = values.Length;
        for (int current = 0; current < count - 1; current++)
        {
            int largest = current;
            for (int next = current + 1; next < count; next++)
            {
                if (values[next] > values[largest])
                {
                    largest = next;
                }
            }

            float swap = values[largest];
            values[largest] = values[current];
            values[current] = swap;
        }
    }

    internal static bool IsReservedName(FormatToken token)
    {
        int key = 17;
        // Compares the token text with the result of CellsColor.b for key 17, ignoring case under
        // the invariant culture.
        return string.Equals(token.ToString(), ExcelStyle.CellsColor.b("", key), StringComparison.InvariantCultureIgnoreCase);
    }

    internal static Ordering ComputeRanks(FormatToken[] tokens)
    {
        int key = 19;
        Ordering result = Ordering.Mixed;
        int count = tokens.Length;
        if (count <= 0)
        {
            return result;
        }

        // A token gets flag 1 if it matches the key-19 string or its value is zero or more, and
        // flag 0 if its value is negative; Convert.ToInt32 throws on values it cannot convert.
        int[] flags = new int[count];
        for (int index = 0; index < count; index++)
        {
            FormatToken token = tokens[index];
            if (string.Equals(token.ToString(), ExcelStyle.CellsColor.b("", key), StringComparison.InvariantCultureIgnoreCase))
            {
                flags[index] = 1;
            }
            else if (Convert.ToInt32(token.Value) < 0)
            {
                flags[index] = 0;
            }
            else
            {
                flags[index] = 1;
            }
        }

        int product = 1;
        for (int index = 0; index < flags.Length; index++)
        {
            product *= flags[index];
        }

        // All flags 1 gives Ascending and all flags 0 gives Descending; anything else stays Mixed,
        // as does an empty array. For example, flags 1 and 0 give product 0 and sum 1, so the
        // result is Mixed.
        if (product == 1)
        {
            result = Ordering.Ascending;
        }

        int sum = 0;
        for (int index = 0; index < flags.Length; index++)
        {
            sum += flags[index];
        }

        if (sum == 0)
        {
            result = Ordering.Descending;
        }

        return result;
    }
}
