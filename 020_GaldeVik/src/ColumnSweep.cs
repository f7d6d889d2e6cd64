/*
 * Builds a list of scan lines over the whole image and walks them as an enumerator, with the
 * inherited Merge joining reads found on nearby lines. There is one ShapeElement for each sampled
 * row 1, 4, 7 and so on below the image height, each spanning 0 to the image width. Every line
 * gets an EntryMerger over ObjectTable plus this sweep.
 */
using GaldeVik;
using System;
using System.Collections;

internal class ColumnSweep : SegmentMerger, IEdgeEnumerator
{
    private ShapeList2 shapes;

    private int index = -1;

    private int step = 3;

    private int reserved = 1;

    internal ColumnSweep(ScanImage image) : base(image)
    {
        shapes = new ShapeList2();
        int num = 1;
        // With a height of 10, num takes 1, 4 and 7, giving three lines; a height of 1 or less
        // leaves the list empty.
        while (num < image.Bounds().Height)
        {
            shapes.Add(new ShapeElement(0, num, image.Bounds().Width, num, image, (ScanOptions2)new EntryMerger(ObjectTable), this));
            num += step;
        }
        // The index starts before the first line, so the first MoveNext reaches it.
        index = -1;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Document2 CurrentSegment()
    {
        // Any exception from ItemAt, such as before the first MoveNext, yields null here;
        // IEnumerator.Current does not catch.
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
        // Index keeps rising on each call past the end; only Reset returns it to -1.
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
