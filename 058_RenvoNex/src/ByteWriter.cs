/*
 * Accumulates bytes in a growable array. Each write calls EnsureSpace first, then copies at the
 * current count and advances it. GetBuffer returns the backing array itself, of which only the
 * first Length bytes are valid. Reset rewinds the count without clearing or shrinking the array.
 */
using System;

internal class ByteWriter
{
    private byte[] _bytes;
    private int _count;

    internal ByteWriter()
        : this(256)
    {
    }

    internal ByteWriter(int capacity)
    {
        _bytes = new byte[capacity];
    }

    /// <summary>
    /// Grows to double the capacity or to exactly what is needed, whichever is larger: with all 256
    /// bytes used, 100 more gives 512, but 600 more gives 856.
    /// </summary>
    private void EnsureSpace(int count)
    {
        if (count > _bytes.Length - _count)
        {
            int newCapacity;
            if (_bytes.Length * 2 > _bytes.Length + count)
            {
                newCapacity = _bytes.Length * 2;
            }
            else
            {
                newCapacity = _bytes.Length + count;
            }
            var newArray = new byte[newCapacity];
            Buffer.BlockCopy(_bytes, 0, newArray, 0, _count);
            _bytes = newArray;
        }
    }

    internal void WriteByte(byte data)
    {
        EnsureSpace(1);
        _bytes[_count++] = data;
    }

    internal void WriteBytes(byte[] data)
    {
        WriteSegment(data, 0, data.Length);
    }

    internal void WriteSegment(byte[] data, int startIndex, int count)
    {
        EnsureSpace(count);
        Buffer.BlockCopy(data, startIndex, _bytes, _count, count);
        _count += count;
    }

    internal void WriteString(string s)
    {
        WriteStringRange(s, 0, s.Length);
    }

    internal void WriteStringRange(string s, int startIndex, int count)
    {
        EnsureSpace(count);
        for (int i = 0; i < count; i++)
        {
            // Each char is cast to a byte, so only its low eight bits are kept.
            char c = s[startIndex + i];
            _bytes[_count + i] = (byte)c;
        }
        _count += count;
    }

    internal int Length
    {
        get { return _count; }
    }

    internal byte[] GetBuffer()
    {
        return _bytes;
    }

    internal void Reset()
    {
        _count = 0;
    }
}
