/*
 * Builds one scan line for every row of the given rectangle, each spanning its Left to Right edge,
 * and walks them as an enumerator. The inherited Merge then joins reads from adjacent lines.
 * CurrentSegment returns null when the index is out of range.
 */
using GaldeVik;
using System;
using System.Collections;
using System.Drawing;

internal class RowSweep : SegmentMerger, IEdgeEnumerator
{
    private ShapeList2 shapes;

    private int index = -1;

    private int step = 1;

    private int reserved = 1;

    internal RowSweep(ScanImage image, Rectangle area) : base(image)
    {
        shapes = new ShapeList2();
        int num = area.Y;
        // Rows run from area.Y to area.Bottom minus one, so an area of zero height gives no lines
        // and MoveNext returns false at once.
        while (num < area.Bottom)
        {
            shapes.Add(new ShapeElement(area.Left, num, area.Right, num, image, (ScanOptions2)new EntryMerger(ObjectTable), this));
            num += step;
        }
        // The index starts before the first line, so the first MoveNext visits it.
        index = -1;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Document2 CurrentSegment()
    {
        try
        {
            return shapes.ItemAt(index);
        }
        catch
        {
            return null;
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return shapes.ItemAt(index);
        }
    }

    public bool MoveNext()
    {
        if ((index = index + 1) >= shapes.Count)
        {
            return false;
        }
        return true;
    }

    public void Reset()
    {
        index = -1;
    }
}
