/*
 * A list of bytes whose indexer grows on demand: reading or writing at or past the end first pads
 * the list with zero bytes up to that index, so any non-negative position can be written without a
 * prior Add.
 */
using System;
using System.Collections.Generic;

internal class ByteList : List<byte>
{
    internal ByteList()
    {
    }

    internal ByteList(int capacity) : base(capacity)
    {
    }

    internal new byte this[int index]
    {
        get
        {
            if (index >= this.Count)
            {
                this.AddRange(new byte[index - this.Count + 1]);
            }
            return base[index];
        }
        set
        {
            if (index >= this.Count)
            {
                this.AddRange(new byte[index - this.Count + 1]);
            }
            // The value goes through Convert.ToByte, so a byte passes through unchanged.
            base[index] = this.ToByte(value);
        }
    }

    internal byte[] ToByteArray()
    {
        return this.ToArray();
    }

    private byte ToByte(object value)
    {
        return Convert.ToByte(value);
    }
}
