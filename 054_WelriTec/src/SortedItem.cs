/*
 * SortedItem pairs a rank with an array of DrawingElement objects, so a sort through IComparable
 * orders the groups by rank alone.
 */
using System;

internal class SortedItem : System.IComparable
{
    private int rank;
    private DrawingElement[] elements;

    /// <summary>
    /// Compares this item with another by rank.
    /// </summary> 
    /// <param name="obj">Referenced object.</param>
    public int CompareTo(object obj)
    {
        // Null or any other type fails this test and throws. Equal ranks compare as 0.
        if (obj is SortedItem)
        {
            return rank.CompareTo(((SortedItem)obj).GetRank());
        }
        throw new ArgumentException("obj is not the same type as this instance.");
    }

    internal int GetRank() { return rank; }
    internal void SetRank(int value) { rank = value; }

    internal DrawingElement[] GetElements() { return elements; }
    internal void SetElements(DrawingElement[] value) { elements = value; }
}
