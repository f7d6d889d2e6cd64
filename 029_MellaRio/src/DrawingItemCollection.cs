/*
 * Holds DrawingItem objects for one ChartSeries2 and the PagePreview they draw on, kept in
 * CollectionBase's inner list. AddItem creates each item with this collection as its owner, sets
 * its kind and optionally its label, and returns the new list index. Both indexers cast the stored
 * entries back to DrawingItem.
 */
using System.Collections;

internal partial class DrawingItemCollection : System.Collections.CollectionBase, IItemCollection
{
    private ChartSeries2 series;
    private PagePreview preview;

    internal DrawingItemCollection(PagePreview preview, ChartSeries2 series)
    {
        this.preview = preview;
        this.series = series;
    }

    internal PagePreview GetWorkbook()
    {
        return preview;
    }

    public ChartSeries2 GetSeries()
    {
        return series;
    }

    public CellItem Series
    {
        get { return series; }
    }

    public ItemBase this[int index]
    {
        get { return (DrawingItem)InnerList[index]; }
    }

    internal DrawingItem GetItem(int index)
    {
        return (DrawingItem)InnerList[index];
    }

    public int AddItem(TrendType kind)
    {
        DrawingItem item = new DrawingItem(preview, this);
        item.Kind = kind;
        return InnerList.Add(item);
    }

    public int AddItem(TrendType kind, string label)
    {
        DrawingItem item = new DrawingItem(preview, this);
        item.Kind = kind;
        // Setting Label also clears the item's Modified flag, so the item reports this text.
        item.Label = label;
        return InnerList.Add(item);
    }
}
