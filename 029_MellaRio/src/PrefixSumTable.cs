/*
 * Builds running totals of a per-index value supplied by a delegate, and computes them lazily on
 * demand. Entry k holds the sum of the accessor values for 1 through k, and entry 0 is zero. The
 * accessor is never called for index 0.
 */
using System;
using System.Collections.Generic;

class PrefixSumTable
{
    public delegate int ValueSelector(int index);

    private ValueSelector accessor;
    private List<int> indexedRecords = new List<int>();

    public PrefixSumTable(ValueSelector accessor)
    {
        if (accessor == null)
        {
            throw new ArgumentNullException("accessor");
        }

        this.accessor = accessor;
        indexedRecords.Add(0);
    }

    public int CumulativeSum(int order)
    {
        int size;
        int extraPosition = 0;

        size = indexedRecords.Count;
        if (size <= order)
        {
            // Extends from the last stored total. With values 2, 3 and 4 for indexes 1 to 3, the
            // table grows to 0, 2, 5, 9.
            extraPosition = indexedRecords[size - 1];
            indexedRecords.Capacity = Math.Max(indexedRecords.Capacity, order);
            int i;
            for (i = size; i <= order; i++)
            {
                extraPosition += accessor(i);
                indexedRecords.Add(extraPosition);
            }
        }

        return indexedRecords[order];
    }

    public int RangeSum(int first, int last)
    {
        if (first > last)
        {
            return 0;
        }

        // first must be at least 1, because CumulativeSum(first - 1) indexes the list. Using the
        // totals 0, 2, 5, 9, RangeSum(2, 3) gives 9 - 2 = 7.
        return CumulativeSum(last) - CumulativeSum(first - 1);
    }
    public int RangeSum(int last)
    {
        // Returns the single value at last. For example, 9 - 5 = 4 for index 3.
        return CumulativeSum(last) - CumulativeSum(last - 1);
    }
}
