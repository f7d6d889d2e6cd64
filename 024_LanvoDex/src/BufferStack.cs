/*
 * Keeps a stack of windows (buffer, offset, length) over byte arrays, and Length and the indexer
 * always act on the topmost window. Segment objects freed by Pop are reused by the next Push, so
 * the list grows only to the deepest depth ever reached. Pop never removes the bottom window, so
 * once something is pushed a current window always exists.
 */
using System;
using System.Collections;

internal class BufferStack
{
    private ArrayList segments = new ArrayList();

    /// <summary>
    /// Index of the current segment in segments; -1 until the first Push.
    /// </summary>
    private int top = -1;

    /// <summary>
    /// Index of the last allocated segment; top can sit below it after Pop.
    /// </summary>
    private int highest = -1;

    public BufferStack()
    {
    }

    public BufferStack(byte[] buffer)
    {
        Push(buffer);
    }


    public BufferStack(byte[] buffer, int offset, int length)
    {
        Push(buffer, offset, length);
    }

    public void Push(byte[] buffer)
    {
        Push(buffer, 0, buffer.Length);
    }

    public void Push(byte[] buffer, int offset, int length)
    {
        // Reuse a segment left by Pop. For example, Push, Push, Pop, Push refills segment 1
        // instead of adding a third.
        if (top < highest)
        {
            top++;
        }
        else
        {
            top++;
            highest++;
            segments.Add(new BufferSegment());
        }
        Current.Buffer = buffer;
        Current.Offset = offset;
        Current.Length = length;
    }

    public void Pop()
    {
        // Stops at 0, so the first pushed window stays current.
        if (top > 0)
        {
            top--;
        }
    }

    private BufferSegment Current
    {
        get
        {
            return (BufferSegment)segments[top];
        }
    }

    public long Length
    {
        get
        {
            BufferSegment segment = (BufferSegment)segments[top];
            return segment.Length;
        }
    }

    public byte this[int index]
    {
        get
        {
            if (index >= Current.Length)
            {
                throw new IndexOutOfRangeException();
            }
            // The index is relative to the window: with offset 10, index 3 reads Buffer[13].
            return Current.Buffer[Current.Offset + index];
        }
        set
        {
            if (index >= Current.Length)
            {
                throw new IndexOutOfRangeException();
            }
            Current.Buffer[Current.Offset + index] = value;
        }
    }

    private class BufferSegment
    {
        public byte[] Buffer;

        public int Offset;

        public int Length;
    }
}
