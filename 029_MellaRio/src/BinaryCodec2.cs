/*
 * Declares an abstract base whose subclasses process and serialize against a byte buffer at an
 * offset, and supplies static helpers that read and write fixed-width integers and raw byte runs.
 * Every helper takes the offset by ref and advances it by the bytes read or written, so
 * consecutive calls walk a record field by field without the caller tracking positions. All values
 * go through BitConverter, so the byte order is the machine's own.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

[StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
internal abstract class BinaryCodec2
{
    public const int HeaderSize = 4;

    public const int ChunkSize = 512;

    internal abstract void ProcessBlock(byte[] buffer, int offset);

    internal abstract int Serialize(byte[] buffer, int offset);

    internal abstract int Size { get; }

    /// <summary>
    /// Reads two bytes at offset and moves the cursor past them; BitConverter throws if fewer than
    /// two bytes remain, and offset is then left unchanged.
    /// </summary>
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
    /// Copies count bytes into a new array; a count of zero yields an empty array and leaves offset
    /// where it was.
    /// </summary>
    internal static byte[] ReadBytes(byte[] buffer, int count, ref int offset)
    {

        byte[] result = new byte[count];
        Buffer.BlockCopy(buffer, offset, result, 0, count);
        offset += count;
        return result;
    }

    /// <summary>
    /// All Write overloads share one path: BitConverter.GetBytes produces the value's width (2, 4
    /// or 8 bytes) and WriteBytes copies it in.
    /// </summary>
    internal static void Write(byte[] buffer, ref int offset, short value)
    {



        byte[] bytes = BitConverter.GetBytes(value);
        BinaryCodec2.WriteBytes(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, ushort value)
    {



        byte[] bytes = BitConverter.GetBytes(value);
        BinaryCodec2.WriteBytes(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, int value)
    {



        byte[] bytes = BitConverter.GetBytes(value);
        BinaryCodec2.WriteBytes(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, long value)
    {



        byte[] bytes = BitConverter.GetBytes(value);
        BinaryCodec2.WriteBytes(buffer, ref offset, bytes);
    }

    internal static void Write(byte[] buffer, ref int offset, uint value)
    {



        byte[] bytes = BitConverter.GetBytes(value);
        BinaryCodec2.WriteBytes(buffer, ref offset, bytes);
    }

    /// <summary>
    /// Buffer.BlockCopy throws if the destination lacks room, in which case offset is not advanced.
    /// </summary>
    internal static void WriteBytes(byte[] buffer, ref int offset, byte[] bytes)
    {



        int length = bytes.Length;
        Buffer.BlockCopy(bytes, 0, buffer, offset, length);
        offset += length;
    }
}
