/*
 * Wraps a CellEntry together with a rank that starts at -1, and orders instances by the entry's
 * RowIndex alone.
 */
using System;

internal struct SortOrder : IComparable
{
    // Fields
    private int rank;
    private CellEntry sourceItem;

    // Methods
    internal SortOrder(CellEntry item)
    {
        this.sourceItem = item;
        this.rank = -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRank()
    {
        return this.rank;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRank(int value)
    {
        this.rank = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellEntry GetSourceItem()
    {
        return this.sourceItem;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetSortIndex()
    {
        return this.sourceItem.RowIndex;
    }

    /// <summary>
    /// Equal row indexes compare as 0 whatever their ranks are; null compares as -1, so a null
    /// sorts after this instance, and a non-SortOrder argument fails the cast.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null)
        {
            return -1;
        }
        SortOrder other = (SortOrder) obj;
        if (this.GetSortIndex() == other.GetSortIndex())
        {
            return 0;
        }
        if (this.GetSortIndex() > other.GetSortIndex())
        {
            return 1;
        }
        return -1;
    }
}
