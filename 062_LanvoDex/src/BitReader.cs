/// <summary>
/// Reads bytes and single bits from a byte array.
/// </summary>
internal class BitReader
{
    /// <summary>
    /// Read by both byte-level and bit-level methods; ReadByte and ReadShortArray ignore bitIndex,
    /// so mixing them with ReadBit mid-byte starts at the byte ReadBit is still on.
    /// </summary>
    private byte[] data;
    internal int Position;
    /// <summary>
    /// Next bit to read in the current byte, counting from 7 (most significant) down to 0.
    /// </summary>
    private int bitIndex = 7;

    internal BitReader(byte[] data)
    {
        this.data = data;
    }

    internal short ReadByte()
    {
        return (short)(data[Position++] & 255);
    }

    internal void ReadShortArray(short[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            // Once data runs out, the remaining elements of values are left unchanged.
            if (Position < data.Length)
            {
                values[i] = (short)(data[Position++] & 255);
            }
        }
    }

    /// <summary>
    /// Reads the byte at Position, then steps back with Skip(-1) until all eight bits are used,
    /// e.g. byte 160 (10100000) yields 1, 0, 1, then zeros.
    /// </summary>
    internal int ReadBit()
    {
        short current = ReadByte();
        short mask = (short)(1 << bitIndex);
        int bit = (current & mask) >> bitIndex;
        bitIndex--;
        if (bitIndex != -1)
        {
            Skip(-1);
        }
        else
        {
            bitIndex = 7;
        }
        return bit;
    }

    internal int ReadBits(int count)
    {
        int result = 0;
        for (int i = 0; i < count; i++)
        {
            // Bits are read most significant first, so 1, 0, 1 give 5.
            result = result << 1 | ReadBit();
        }
        return result;
    }

    internal void Skip(int count)
    {
        Position += count;
    }

    internal void FlushBits()
    {
        // With bitIndex 4, five bits are read, bitIndex returns to 7 and Position moves past the
        // byte.
        if (bitIndex != 7)
        {
            ReadBits(bitIndex + 1);
        }
    }

    internal bool IsAtEnd()
    {
        return Position == data.Length;
    }
}
