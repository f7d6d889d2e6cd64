/*
 * Keeps a list of views, each an array reference with an offset and a length. Only the current
 * view is reachable through the indexer and CurrentLength, which index from that view's offset.
 * Appended arrays are referenced, not copied, so writes through the indexer change the caller's
 * array. With the parameterless constructor no view is current until the first append.
 */
using System;

internal class SegmentedBuffer
{
    private System.Collections.ArrayList segments = new System.Collections.ArrayList();
    private int current = -1;
    private int last = -1;

    public SegmentedBuffer()
    {
    }

    public SegmentedBuffer(byte[] data)
    {
        Append(data);
    }

    public SegmentedBuffer(byte[] data, int offset, int length)
    {
        AppendRange(data, offset, length);
    }

    public void Append(byte[] data)
    {
        AppendRange(data, 0, data.Length);
    }

    /// <summary>
    /// Moves to the next slot, reusing its Segment object when an earlier Rewind left slots beyond
    /// the current one, and otherwise adding a slot, so last always marks the highest slot ever
    /// used.
    /// </summary>
    public void AppendRange(byte[] data, int offset, int length)
    {
        if (current < last)
        {
            current++;
        }
        else
        {
            current++;
            last++;
            segments.Add(new Segment());
        }
        CurrentSegment().data = data;
        CurrentSegment().offset = offset;
        CurrentSegment().length = length;
    }

    /// <summary>
    /// Moves current back to slot 0, not before it. After three appends and a Rewind, the next
    /// append therefore reuses slot 1, while slot 0 keeps its view.
    /// </summary>
    public void Rewind()
    {
        for (; current > 0; current--)
        {
        }
    }

    private Segment CurrentSegment()
    {
        return (Segment)segments[current];
    }

    public long CurrentLength()
    {
        Segment segment = (Segment)segments[current];
        return segment.length;
    }

    public byte this[int index]
    {
        get
        {
            if (index >= CurrentSegment().length)
            {
                throw new IndexOutOfRangeException();
            }
            return CurrentSegment().data[CurrentSegment().offset + index];
        }
        set
        {
            if (index >= CurrentSegment().length)
            {
                throw new IndexOutOfRangeException();
            }
            CurrentSegment().data[CurrentSegment().offset + index] = value;
        }
    }

    private class Segment
    {
        public byte[] data;
        public int offset;
        public int length;
    }
}
