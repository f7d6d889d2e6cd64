/*
 * Pairs an integer sort order with an array of child nodes and compares items by that integer
 * through IComparable, so collections of them can be sorted.
 */
using System;

internal class OrderedItem : IComparable
{
    private int sortOrder;
    private ChildNode[] children;

    /// <summary>
    /// Any argument that is not an OrderedItem, including null, throws ArgumentException.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is OrderedItem)
        {
            return sortOrder.CompareTo(((OrderedItem)obj).GetSortOrder());
        }
        throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
    }

    internal int GetSortOrder()
    {
        return sortOrder;
    }

    internal void SetSortOrder(int val)
    {
        sortOrder = val;
    }

    internal ChildNode[] GetChildren()
    {
        return children;
    }

    /// <summary>
    /// The array reference is stored as given.
    /// </summary>
    internal void SetChildren(ChildNode[] val)
    {
        children = val;
    }
}
