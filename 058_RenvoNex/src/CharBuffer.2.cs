/*
 * Stores pending characters in one array as the window that starts at offset and holds count
 * characters. Producers ask TryGetWriteBuffer for room, write into the returned array and then
 * call Advance. Consumers read the window through GetReadBuffer and then call Consume, or copy it
 * out with ReadInto. The array is replaced only while it is empty, and leftover characters are
 * moved to the front only when fewer than 64 remain.
 */
using System;

internal class CharBuffer
{
    private const int DefaultCapacity = 4096;

    private char[] buffer;
    private int count;
    private CharBuffer next;
    private int offset;

    public CharBuffer(int capacity)
    {
        Allocate(capacity);
    }

    private void Allocate(int size)
    {
        // Sizes below 2048 are raised to 2048, then doubled and rounded up to a multiple of 1024:
        // a request of 3000 gives 6144, and a request of 100 gives 4096.
        if (size < 2048)
        {
            size = 2048;
        }
        size = (size * 2 + 1023) / 1024 * 1024;
        buffer = new char[size];
    }

    public void Advance(int written)
    {
        count += written;
    }

    public bool TryGetWriteBuffer(int required, out char[] data, out int start, out int available)
    {
        // An empty buffer restarts at index zero and is reallocated only when the array is smaller
        // than the request.
        if (count == 0)
        {
            offset = 0;
            if (buffer.Length < required)
            {
                Allocate(required);
            }
        }

        if (buffer.Length - (offset + count) >= required)
        {
            data = buffer;
            start = offset + count;
            available = buffer.Length - start;
            return true;
        }

        if (count >= 64 || buffer.Length - count < required)
        {
            data = null;
            start = 0;
            available = 0;
            return false;
        }

        // Buffer.BlockCopy counts in bytes, so char positions and lengths are doubled.
        Buffer.BlockCopy(buffer, offset * 2, buffer, 0, count * 2);
        offset = 0;
        data = buffer;
        start = offset + count;
        available = buffer.Length - start;
        return true;
    }

    public void GetReadBuffer(out char[] data, out int start, out int length)
    {
        data = buffer;
        start = offset;
        length = count;
    }

    public int ReadInto(char[] destination, int index, int maxCount)
    {
        int copied = Math.Min(maxCount, count);
        Buffer.BlockCopy(buffer, offset * 2, destination, index * 2, copied * 2);
        count -= copied;
        offset += copied;
        return copied;
    }

    public void Consume(int consumed)
    {
        offset += consumed;
        count -= consumed;
    }

    public void Clear()
    {
        count = 0;
    }

    public int Length
    {
        get { return count; }
    }

    public CharBuffer Next
    {
        get { return next; }
        set { next = value; }
    }
}
