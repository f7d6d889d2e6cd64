using System.Drawing;
// The names the element groups (ContentNode2, ItemProcessor, TextFlowLayout) use for the row's element
// at a flat index: the row's indexer.
internal partial class RowCollection
{
    internal LayoutElement ElementAt(int index)
    {
        return this[index];
    }

    internal LayoutElement FlatItemAt(int index)
    {
        return this[index];
    }

    // The names of the row's other copies (062 PointList, 015 PolylinePath, 062 PointCollection; joined
    // in RenamedTypes.Css.cs) that their subclasses (the text run sequences) call.
    internal ItemLocation GetGroup(int index)
    {
        return GetLine(index);
    }

    internal LayoutElement GetItemAt(int index)
    {
        return this[index];
    }

    // 015 ElementLayoutHelper's name for the same step (the word next to a floating zone; LayoutArranger calls GetItemAt).
    internal LayoutElement GetElement(int index)
    {
        return this[index];
    }

    internal int PointCount()
    {
        return FlatCount();
    }

    internal int GetPointCount()
    {
        return FlatCount();
    }

    internal int GetSafeCount
    {
        get { return Count3(); }
    }

    internal void Translate(PointF offset)
    {
        Offset(offset);
    }

    internal System.Drawing.RectangleF GetBounds()
    {
        return Bounds4();
    }

    // The names 015 TextFlowLayout.AppendAll and RegionMerger (through RunSequence) use: the count of
    // the row's elements, the element at a flat index and its location.
    internal int vrf()
    {
        return FlatCount();
    }

    internal LayoutElement __n5feceb66ffc86f38d952786c(int index)
    {
        return this[index];
    }

    internal ItemLocation vrc(int index)
    {
        return GetLine(index);
    }
}
