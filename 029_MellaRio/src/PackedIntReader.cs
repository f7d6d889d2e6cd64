/*
 * Reads a UInt16 or a byte either as an absolute value or, when a flag bit is set, as an offset
 * added to baseValue and wrapped into the field's range.
 */
using System;

internal class PackedIntReader
{
    internal static int ReadPackedUInt16(byte[] data, int offset, int baseValue, byte flags)
    {
        if ((flags & 128) == 0)
        {
            return BitConverter.ToUInt16(data, offset);
        }
        int relative;
        int result;
        relative = BitConverter.ToInt16(data, offset);
        // Example: flags 0x80, a stored -3 and baseValue 2 give -1, which wraps to 65535.
        result = relative + baseValue;
        // Both overflow and a negative sum are wrapped into 0..65535.
        if (result > 65535)
        {
            result -= 65535 + 1;
        }
        else if (result < 0)
        {
            result += 65535 + 1;
        }

        return result;
    }

    internal static int ReadPackedByte(byte[] data, int offset, int baseValue, byte flags)
    {
        if ((flags & 64) == 0)
        {
            return data[offset] & 255;
        }
        int relative;
        int result;
        // In relative mode the byte is unsigned, so only sums above 255 wrap; for example, 200 +
        // 100 = 300 becomes 44.
        relative = data[offset] & 255;
        result = relative + baseValue;
        if (result > 255)
        {
            result -= 255 + 1;
        }
        return result;
    }
}
