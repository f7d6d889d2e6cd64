/*
 * Triple of ints that sorts by Primary alone, ignoring Secondary and Limit. IsDegenerate is true
 * only when all three are zero.
 */
using System;

partial struct OrderedIndex : IComparable
{
    public int Primary;
    public int Secondary;
    public int Limit;

    public bool IsDegenerate { get { return Primary == Secondary && Secondary == Limit && Limit == 0; } }

    #region IComparable Members

    /// <summary>
    /// The unboxing cast throws for any argument that is not an OrderedIndex.
    /// </summary>
    public int CompareTo(object other)
    {
        OrderedIndex index = (OrderedIndex)other;
        return this.Primary - index.Primary;
    }

    #endregion
}
