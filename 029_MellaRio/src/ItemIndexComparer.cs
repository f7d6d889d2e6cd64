/*
 * Orders CellRange2 objects ascending by index, subtracting the two indexes to give the sign.
 */
using System.Collections;

internal class ItemIndexComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        int first = ((CellRange2)x).GetIndex();
        int second = ((CellRange2)y).GetIndex();
        return first - second;
    }

    public ItemIndexComparer()
    {
    }
}
