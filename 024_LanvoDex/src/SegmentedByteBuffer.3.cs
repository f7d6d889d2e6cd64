/*
 * Keeps a stack of views, each an array, offset and count, where only the top view is visible to
 * the indexer and CurrentLength. Append pushes a view and Unwind pops one, but arrays are stored
 * by reference, so indexer writes change the caller's array.
 */
using System;

internal class SegmentedByteBuffer
{
    private System.Collections.ArrayList segments = new System.Collections.ArrayList();
    /// <summary>
    /// Both start at -1, so before any Append the indexer and CurrentLength fail when the ArrayList
    /// is read at -1.
    /// </summary>
    private int currentIndex = -1;
    private int lastIndex = -1;

    public SegmentedByteBuffer()
    {
    }

    public SegmentedByteBuffer(byte[] bytes)
    {
        Append(bytes);
    }

    public SegmentedByteBuffer(byte[] bytes, int offset, int count)
    {
        Append(bytes, offset, count);
    }

    public void Append(byte[] bytes)
    {
        Append(bytes, 0, bytes.Length);
    }

    public void Append(byte[] bytes, int offset, int count)
    {
        // Segment objects past the top are reused: append A and B (indexes 0 and 1), unwind to 0,
        // then append C, and slot 1 is overwritten with C rather than adding a third.
        if (currentIndex >= lastIndex)
        {
            currentIndex++;
            lastIndex++;
            segments.Add(new Segment());
        }
        else
        {
            currentIndex++;
        }
        CurrentSegment().Bytes = bytes;
        CurrentSegment().Offset = offset;
        CurrentSegment().Count = count;
    }

    public void Unwind()
    {
        // The first view is never popped, so after one Append the buffer always has a current
        // segment.
        if (currentIndex > 0)
        {
            currentIndex--;
        }
    }

    private Segment CurrentSegment()
    {
        return (Segment) segments[currentIndex];
    }

    public long CurrentLength()
    {
        Segment segment = (Segment) segments[currentIndex];
        return (long) segment.Count;
    }

    public byte this[int index]
    {
        get
        {
            // Index is relative to the view's offset; with Offset 4 and Count 3, index 2 reads
            // Bytes[6] and index 3 throws.
            if (index >= CurrentSegment().Count)
            {
                throw new IndexOutOfRangeException();
            }
            return CurrentSegment().Bytes[CurrentSegment().Offset + index];
        }
        set
        {
            if (index >= CurrentSegment().Count)
            {
                throw new IndexOutOfRangeException();
            }
            CurrentSegment().Bytes[CurrentSegment().Offset + index] = value;
        }
    }

    private class Segment
    {
        public byte[] Bytes;
        public int Offset;
        public int Count;

        public Segment()
        {
        }
    }
}
