/*
 * Orders TableRecord objects by ascending sortKey for non-generic sorting. Both arguments must be
 * TableRecord instances, because any other object becomes null and fails at the comparison.
 */
using System;
using System.Security.Policy;

internal class EntryOffsetComparer : System.Collections.IComparer
{
    public int Compare(object x, object y)
    {
        TableRecord left = x as TableRecord;
        TableRecord right = y as TableRecord;
        return left.sortKey.CompareTo(right.sortKey);
    }
}
