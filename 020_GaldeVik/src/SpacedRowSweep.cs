/*
 * Builds full-width scan lines at a chosen row spacing, starting at row 1, and walks them as an
 * enumerator. The inherited Merge then joins reads from nearby lines. Each line gets an
 * EntryMerger over ObjectTable and this sweep.
 */
using GaldeVik;
using System;
using System.Collections;

internal class SpacedRowSweep : SegmentMerger, IEdgeEnumerator
{
    private readonly int lineSpacing;

    private ShapeList2 shapes;

    private int index = -1;

    private int reserved = 1;

    internal SpacedRowSweep(ScanImage image, int spacing) : base(image)
    {
        // A spacing below ScanDefaults.Offset or above ScanDefaults.Spacing is replaced by
        // ScanDefaults.PrimaryMode.
        lineSpacing = ((spacing < ScanDefaults.Offset) ? ScanDefaults.PrimaryMode : ((spacing > ScanDefaults.Spacing) ? ScanDefaults.PrimaryMode : spacing));
        shapes = new ShapeList2();
        for (int i = 1; i < image.Bounds().Height; i += lineSpacing)
        {
            shapes.Add(new ShapeElement(0, i, image.Bounds().Width, i, image, new EntryMerger(ObjectTable), this));
        }
        // The index starts before the first line, so the first MoveNext visits it.
        index = -1;
    }

    /// <summary>
    /// Uses ScanDefaults.PrimaryMode as the spacing.
    /// </summary>
    internal SpacedRowSweep(ScanImage image) : this(image, ScanDefaults.PrimaryMode)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Document2 CurrentSegment()
    {
        // Returns null when ItemAt throws, such as before the first MoveNext or after the last
        // line.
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
        // The index keeps rising past the end until Reset sets it back to -1.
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
