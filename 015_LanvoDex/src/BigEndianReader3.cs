/*
 * Reads big-endian integers, floats, 24-bit values, raw bytes and one-byte characters from a
 * stream. It wraps a BinaryReader, which reads little-endian, and reverses the byte order with
 * BitUtilities.SwapBytes. Each call takes its bytes in sequence from the stream's current
 * position.
 */
using System;
using System.IO;

internal class BigEndianReader3
{
    private readonly BinaryReader reader;

    public BigEndianReader3(Stream stream)
    {
        this.reader = new BinaryReader(stream);
    }

    public Stream BaseStream
    {
        get
        {
            return this.reader.BaseStream;
        }
    }

    public int ReadBigEndianInt32()
    {
        return BitUtilities.SwapBytes(this.reader.ReadInt32());
    }

    public float ReadBigEndianSingle()
    {
        // Builds the integer most significant byte first, then reinterprets it with BitConverter,
        // so the result does not depend on machine byte order; bytes 3F 80 00 00 give 1.0.
        byte[] bytes = BitConverter.GetBytes((int)this.reader.ReadByte() << 24 | (int)this.reader.ReadByte() << 16 | (int)this.reader.ReadByte() << 8 | (int)this.reader.ReadByte());
        return BitConverter.ToSingle(bytes, 0);
    }

    public uint ReadBigEndianUInt32()
    {
        return BitUtilities.SwapBytes(this.reader.ReadUInt32());
    }

    public short ReadBigEndianInt16()
    {
        return BitUtilities.SwapBytes(this.reader.ReadInt16());
    }

    public ushort ReadBigEndianUInt16()
    {
        return BitUtilities.SwapBytes(this.reader.ReadUInt16());
    }

    public long ReadBigEndianInt64()
    {
        return BitUtilities.SwapBytes(this.reader.ReadInt64());
    }

    public int ReadBigEndianInt24()
    {
        // The value is unsigned and the sign is never extended: bytes 01 02 03 are weighted 65536,
        // 256 and 1, giving 66051. With fewer than three bytes left, the shorter array makes the
        // indexing throw.
        byte[] array = this.reader.ReadBytes(3);
        int num = 0;
        int num2 = 1;
        for (int i = 2; i >= 0; i--)
        {
            num += (int)array[i] * num2;
            num2 <<= 8;
        }
        return num;
    }

    public short ReadUInt8()
    {
        return this.reader.ReadByte();
    }

    public byte[] ReadBytes(int count)
    {
        return this.reader.ReadBytes(count);
    }

    public char[] ReadChars(int count)
    {
        char[] array = new char[count];
        for (int i = 0; i < count; i++)
        {
            // Each byte becomes the char with the same value, without any text decoding.
            array[i] = (char)this.reader.ReadByte();
        }
        return array;
    }

    public void Close()
    {
        if (this.reader != null)
        {
            this.reader.Close();
        }
    }
}
