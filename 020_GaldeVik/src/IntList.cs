/*
 * Wraps a list of ints, routing indexer writes through a conversion and adding an array copy and
 * an all-zero check.
 */
using System;
using System.Collections.Generic;

internal partial class IntList : List<int>
{
    internal IntList()
    {
    }

    internal IntList(int capacity) : base(capacity)
    {
    }

    /// <summary>
    /// Hides rather than overrides the base indexer, so writes through a List&lt;int&gt; reference
    /// skip the conversion.
    /// </summary>
    internal new int this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            base[index] = ConvertToInt(value);
        }
    }

    internal int[] SnapshotItems()
    {
        return ToArray();
    }

    /// <summary>
    /// True when empty or every element is zero; the first nonzero element returns false.
    /// </summary>
    internal bool AllNonZero()
    {
        if (Count == 0)
            return true;

        for (int index = 0; index < Count; index++)
        {
            if (base[index] != 0)
                return false;
        }
        return true;
    }

    private int ConvertToInt(object value)
    {
        return Convert.ToInt32(value);
    }
}
