/*
 * Stores CellRange2 items in insertion order, reads them back by zero-based index, and reports
 * each added item's position.
 */
using System.Collections;

internal class ElementCollection2 : CollectionBase
{
    internal ElementCollection2()
    {
    }
    public CellRange2 this[int index]
    {
        get
        {
            return (CellRange2)base.InnerList[index];
        }
    }
    internal int AddItem(CellRange2 item)
    {
        base.InnerList.Add(item);
        // Count already includes the new item, so one less is its index.
        return base.Count - 1;
    }
}
