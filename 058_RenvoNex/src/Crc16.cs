/// <summary>
/// Computes a 16-bit CRC by shifting message bits into the register, most significant first, and
/// XORing in 4129 whenever the bit shifted out of the top is set; it also reads and writes
/// big-endian integers. Three methods repeat the same bit loop: UpdateCrc runs over a byte range,
/// UpdateCrcByte over one byte repeated, and ComputeCrc over data from zero and then two zero
/// bytes. Writers return the number of bytes written, so callers can advance their offset.
/// </summary>
internal class Crc16
{
    private Crc16() { }

    internal static ushort CrcOfZeroBuffer(ushort crc)
    {
        var buffer = new byte[2];
        // Two zero bytes push the register through 16 more shifts, matching ComputeCrc's pad loop;
        // UpdateCrc from 0 followed by this call gives ComputeCrc's result.
        return UpdateCrc(buffer, 0, buffer.Length, crc);
    }

    internal static ushort UpdateCrcByte(byte value, int count, ushort crc)
    {
        ushort result = crc;
        // The count is tested before it is decremented, so a count of zero or less returns crc
        // unchanged, and a count of 3 feeds value three times.
        while (0 < count--)
        {
            byte current = value;
            for (int bit = 0; bit < 8; bit++)
            {
                // The top bit is captured before the shift, because the shift drops it.
                ushort highBit = (ushort)(result & 32768);
                result = (ushort)((result << 1) | (current >> 7));
                if (highBit != 0)
                {
                    result ^= 4129;
                }
                current <<= 1;
            }
        }
        return result;
    }

    internal static ushort UpdateCrc(byte[] data, int offset, int count, ushort crc)
    {
        ushort result = crc;
        // The range runs from offset up to, but not including, offset + count; a count of zero or
        // less leaves crc unchanged.
        for (int index = offset; index < offset + count; index++)
        {
            byte current = data[index];
            for (int bit = 0; bit < 8; bit++)
            {
                ushort highBit = (ushort)(result & 32768);
                result = (ushort)((result << 1) | (current >> 7));
                if (highBit != 0)
                {
                    result ^= 4129;
                }
                current <<= 1;
            }
        }
        return result;
    }

    internal static ushort ComputeCrc(byte[] data, int length)
    {
        ushort result = 0;
        for (int index = 0; index < length; index++)
        {
            byte current = data[index];
            for (int bit = 0; bit < 8; bit++)
            {
                ushort highBit = (ushort)(result & 32768);
                result = (ushort)((result << 1) | (current >> 7));
                if (highBit != 0)
                {
                    result ^= 4129;
                }
                current <<= 1;
            }
        }
        // Only the register shifts here: no data bits enter, so this acts as two zero bytes.
        for (int pad = 0; pad < 2; pad++)
        {
            for (int bit = 0; bit < 8; bit++)
            {
                ushort highBit = (ushort)(result & 32768);
                result <<= 1;
                if (highBit != 0)
                {
                    result ^= 4129;
                }
            }
        }
        return result;
    }

    internal static int WriteInt32BigEndian(byte[] buffer, int offset, long value)
    {
        // Only the low 32 bits are stored; for example, 258 is written as 00 00 01 02.
        buffer[offset] = (byte)((value & 4278190080L) >> 24);
        buffer[offset + 1] = (byte)((value & 16711680L) >> 16);
        buffer[offset + 2] = (byte)((value & 65280L) >> 8);
        buffer[offset + 3] = (byte)(value & 255);
        return 4;
    }

    internal static int WriteUInt16BigEndian(byte[] buffer, int offset, ushort value)
    {
        buffer[offset] = (byte)((value & 65280) >> 8);
        buffer[offset + 1] = (byte)(value & 255);
        return 2;
    }

    internal static int ReadInt32BigEndian(byte[] buffer, int offset)
    {
        uint value = buffer[offset];
        value = value << 8 | buffer[offset + 1];
        value = value << 8 | buffer[offset + 2];
        value = value << 8 | buffer[offset + 3];
        // The bytes build up in a uint, so a top byte of 128 or more reads as negative; FF FF FF
        // FF returns -1.
        return (int)value;
    }

    internal static ushort ReadUInt16BigEndian(byte[] buffer, int offset)
    {
        uint value = buffer[offset];
        value = value << 8 | buffer[offset + 1];
        return (ushort)value;
    }

    internal enum CrcStage : int
    {
        Stage0 = 0,
        Stage1 = 1,
        Stage2 = 2,
        Stage3 = 3,
        Stage4 = 4,
        Stage5 = 5,
        Stage6 = 6,
        Stage7 = 7,
        Stage8 = 8,
        Stage9 = 9,
        Stage10 = 10,
        Stage11 = 11,
    }
}
