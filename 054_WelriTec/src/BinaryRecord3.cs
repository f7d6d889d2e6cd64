/*
 * Base for binary records that each subclass parses from a byte array at an offset, writes back
 * into one and sizes with GetSize, using the static helpers here for each field. The Read helpers
 * decode a value with BitConverter in the machine's byte order and move a caller-held offset past
 * it, so successive calls walk a record field by field. The Write helpers do the reverse into a
 * buffer the caller has already sized, since nothing here grows it.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal abstract class BinaryRecord3
{
    internal abstract void Parse(byte[] buffer, int offset);

    internal abstract int Serialize(byte[] buffer, int offset);

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract int GetSize();

    internal static short ReadInt16(byte[] buffer, ref int offset)
    {
        short value = BitConverter.ToInt16(buffer, offset);
        offset += 2;
        return value;
    }

    internal static int ReadInt32(byte[] buffer, ref int offset)
    {
        int value = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        return value;
    }

    internal static long ReadInt64(byte[] buffer, ref int offset)
    {
        long value = BitConverter.ToInt64(buffer, offset);
        offset += 8;
        return value;
    }

    internal static ushort ReadUInt16(byte[] buffer, ref int offset)
    {
        ushort value = BitConverter.ToUInt16(buffer, offset);
        offset += 2;
        return value;
    }

    internal static uint ReadUInt32(byte[] buffer, ref int offset)
    {
        uint value = BitConverter.ToUInt32(buffer, offset);
        offset += 4;
        return value;
    }

    /// <summary>
    /// Copies count bytes starting at offset into a new array and moves offset past them; e.g.
    /// offset 4 and count 16 return bytes 4 to 19 and leave offset at 20. An index past the buffer
    /// end throws IndexOutOfRangeException.
    /// </summary>
    internal static byte[] ReadBytes(byte[] buffer, int count, ref int offset)
    {
        byte[] result = new byte[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = buffer[offset + i];
        }
        offset += count;
        return result;
    }

    /// <summary>
    /// Each typed Write turns the value into its native-order bytes and passes them to the
    /// byte-array overload, which does the copy and moves the offset.
    /// </summary>
    internal static void Write(byte[] buffer, ref int offset, short value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        BinaryRecord3.Write(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, ushort value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        BinaryRecord3.Write(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        BinaryRecord3.Write(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, long value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        BinaryRecord3.Write(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, uint value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        BinaryRecord3.Write(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, byte[] value)
    {
        int length = value.Length;
        for (int i = 0; i < length; i++)
        {
            buffer[offset + i] = value[i];
        }
        offset += length;
    }

    /// <summary>
    /// Copies the first count bytes to the start of destination; unlike the other helpers it takes
    /// no offset and moves none.
    /// </summary>
    internal static void CopyBytes(byte[] destination, byte[] source, int count)
    {
        for (int i = 0; i < count; i++)
        {
            destination[i] = source[i];
        }
    }
}
