/*
 * Sparse integer sequence built from segments, where indices no segment covers read as the Offset
 * default. Segments are appended in order and may overlap; lookup scans them all. Copy clones
 * every segment, and ToWriter concatenates each segment's output into one flat PdfArray.
 */
using System;
using System.Collections.Generic;

internal class SegmentList2 : IntSequence
{
    private List<IntSegment> segments;
    private int offset;
    public SegmentList2(int offset)
    {
        this.segments = new List<IntSegment>();
        this.offset = offset;
    }
    public int Offset
    {
        get
        {
            return this.offset;
        }
    }
    public override int this[int index]
    {
        get
        {
            int result = this.Offset;
            // Every segment is checked and the last one covering the index wins: with ranges 0..4
            // = 7 then 3..5 = 9, index 4 gives 9, and index 6 gives Offset.
            foreach (IntSegment current in this.segments)
            {
                if (index < current.Start || index > current.End)
                {
                    continue;
                }
                result = current[index];
            }
            return result;
        }
    }
    public override int Length
    {
        get
        {
            // Counts segments, not covered indices.
            return this.segments.Count;
        }
    }
    public void Add(IntSegment segment)
    {
        if (segment == null)
        {
            throw new ArgumentNullException("sprᬚ.ᜀ");
        }
        this.segments.Add(segment);
    }
    public override IntSequence Copy()
    {
        SegmentList2 copy = base.MemberwiseClone() as SegmentList2;
        copy.segments = new List<IntSegment>(this.segments.Count);
        foreach (IntSegment segment in this.segments)
        {
            copy.segments.Add(segment.Copy());
        }
        return copy;
    }
    internal override PdfArray ToWriter()
    {
        // A range 0..4 = 7 followed by items at 5 of [1 2] gives 0 4 7 5 [1 2].
        PdfArray array = new PdfArray();
        foreach (IntSegment segment in this.segments)
        {
            segment.WriteTo(array);
        }
        return array;
    }
}
