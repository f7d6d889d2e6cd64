/*
 * Orders uint values ascending by direct comparison.
 */
using System.Collections.Generic;

internal class UnsignedComparer : IComparer<uint>
{
    /// <summary>
    /// Creates a new comparer on each call.
    /// </summary>
    public static IComparer<uint> Instance()
    {
        return new UnsignedComparer();
    }

    public int Compare(uint x, uint y)
    {
        // Comparing instead of subtracting avoids unsigned wraparound.
        if (x > y)
        {
            return 1;
        }
        if (x < y)
        {
            return -1;
        }
        return 0;
    }

    public UnsignedComparer()
    {
    }
}
