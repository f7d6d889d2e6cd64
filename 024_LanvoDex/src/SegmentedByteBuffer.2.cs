/*
 * Presents a stack of byte-array slices, each a data array with an offset and a length. Only the
 * current slice is read or written, through GetItem and SetItem, using indexes relative to its
 * offset. AppendSegment pushes a slice and reuses a Segment object left above the current one by
 * PopSegment before it allocates a new one. The caller's array is stored by reference, so SetItem
 * writes into it.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class SegmentedByteBuffer
{
    private ArrayList segments = new ArrayList();
    /// <summary>
    /// current indexes the active segment and top the highest allocated one. When both are -1 the
    /// buffer is empty, so CurrentLength, GetItem and SetItem throw from the ArrayList.
    /// </summary>
    private int current = -1;
    private int top = -1;

    public SegmentedByteBuffer()
    {
    }

    public SegmentedByteBuffer(byte[] A_0)
    {
        this.Load(A_0);
    }

    public SegmentedByteBuffer(byte[] A_0, int A_1, int A_2)
    {
        this.AppendSegment(A_0, A_1, A_2);
    }

    public void Load(byte[] A_0)
    {
        this.AppendSegment(A_0, 0, A_0.Length);
    }

    public void AppendSegment(byte[] A_0, int A_1, int A_2)
    {
        // For example, after two appends and one pop, current is 0 and top is 1. The next append
        // then moves current to 1 and overwrites the second Segment instead of adding a third.
        if (this.current < this.top)
        {
            this.current++;
        }
        else
        {
            this.current++;
            this.top++;
            this.segments.Add(new Segment());
        }
        this.CurrentSegment().Data = A_0;
        this.CurrentSegment().Offset = A_1;
        this.CurrentSegment().Length = A_2;
    }

    public void PopSegment()
    {
        // The first segment is never popped, so after any append current stays at least 0.
        if (this.current > 0)
        {
            this.current--;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    private Segment CurrentSegment()
    {
        return (Segment) this.segments[this.current];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long CurrentLength()
    {
        return ((Segment) this.segments[this.current]).Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte GetItem(int A_0)
    {
        // An index equal to or beyond the current slice's Length throws, even if the underlying
        // array is longer.
        if (A_0 >= this.CurrentSegment().Length)
        {
            throw new System.IndexOutOfRangeException();
        }
        return this.CurrentSegment().Data[this.CurrentSegment().Offset + A_0];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetItem(int A_0, byte A_1)
    {
        if (A_0 >= this.CurrentSegment().Length)
        {
            throw new System.IndexOutOfRangeException();
        }
        this.CurrentSegment().Data[this.CurrentSegment().Offset + A_0] = A_1;
    }

    private class Segment
    {
        public byte[] Data;
        public int Offset;
        public int Length;
    }
}
