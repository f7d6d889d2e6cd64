/// <summary>
/// Reads a byte array either as whole bytes or as single bits, most significant bit first, and both
/// kinds of read share Position. During bit reads, Position stays on the current byte until its
/// last bit is taken. Bytes past the end read as 0.
/// </summary>
internal class BitStreamReader
{
    private byte[] data = null;
    internal int Position = 0;
    private int bitIndex = 7;

    internal BitStreamReader(byte[] buffer)
    {
        data = buffer;
    }

    internal short ReadByte()
    {
        if (Position >= data.Length)
        {
            return 0;
        }

        short a = (short)(data[Position++] & 0xFF);

        return a;
    }

    internal void ReadShorts(short[] target)
    {
        int index;

        for (index = 0; index < target.Length; index++)
        {
            if (Position >= data.Length)
            {
                continue;
            }
            target[index] = (short)(data[Position++] & 0xFF);
        }
    }

    internal int ReadBit()
    {
        int start = Position;
        short val = ReadByte();
        short mask = (short)(1 << bitIndex);
        int valBit = (val & mask) >> bitIndex--;
        if (bitIndex != -1)
        {
            // After a real read, start - Position is -1, which steps back to the same byte; at the
            // end of the data it is 0.
            Skip(start - Position);
        }
        else
        {
            bitIndex = 7;
        }
        return valBit;
    }

    internal int ReadBits(int count)
    {
        int a = 0;
        int i = 0;

        while (i < count)
        {
            // Bits 1, 0, 1 build the value 5.
            a = (a << 1) | ReadBit();
            i++;
        }

        return a;
    }

    internal void Skip(int count)
    {
        Position += count;
    }

    internal void Align()
    {
        if (bitIndex != 7)
        {
            // After three bits, bitIndex is 4, so five more bits finish the byte.
            ReadBits(bitIndex + 1);
        }
    }

    internal bool IsNearEnd()
    {
        if (Position == data.Length)
        {
            return true;
        }
        return ((data.Length - Position) < 11);
    }
}
