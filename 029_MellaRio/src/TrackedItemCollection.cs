/*
 * Keeps an ordered list of PageNode items for a SheetContext2 owner; public append and delete go
 * through owner calls, while internal AppendItem and RemoveItem edit the list directly.
 */
using System.Collections;

internal class TrackedItemCollection : CollectionBase
{
    internal TrackedItemCollection(SheetContext2 owner)
    {
        this.owner = owner;
    }

    public PageNode this[int index]
    {
        get
        {
            return (PageNode)this.InnerList[index];
        }
    }

    public int AppendPlacement(int column, int row, int width, int height)
    {
        this.owner.tpa(column, 0, row, 0, width, height);
        return this.Count - 1;
    }

    public void DeleteAt(int index)
    {
        // The cast throws InvalidCastException when the stored PageNode is not a CellStyle9.
        this.owner.tow((CellStyle9)this[index]);
    }

    internal int AppendItem(PageNode item)
    {
        this.InnerList.Add(item);
        return this.Count - 1;
    }

    internal void RemoveItem(PageNode item)
    {
        this.InnerList.Remove(item);
    }

    private SheetContext2 owner;
}
