/*
 * Writes big-endian integers and raw bytes to a stream through a BinaryWriter, swapping byte order
 * with BitUtilities.SwapBytes before each little-endian write. It mirrors BigEndianReader3, so
 * each value written here reads back with the matching method there.
 */
using System.IO;

internal class BigEndianWriter2
{
    private readonly BinaryWriter writer;

    public BigEndianWriter2(Stream stream)
    {
        this.writer = new BinaryWriter(stream);
    }

    public Stream BaseStream
    {
        get
        {
            return this.writer.BaseStream;
        }
    }

    public void WriteBigEndianInt32(int value)
    {
        this.writer.Write(BitUtilities.SwapBytes(value));
    }

    public void WriteBigEndianUInt32(uint value)
    {
        // The cast back to int keeps the same 32 bits, so the int overload writes the swapped
        // bytes unchanged.
        this.writer.Write((int)BitUtilities.SwapBytes(value));
    }

    public void WriteBigEndianInt16(int value)
    {
        // The cast keeps only the low 16 bits of value.
        this.writer.Write(BitUtilities.SwapBytes((short)value));
    }

    public void WriteBigEndianUInt16(int value)
    {
        this.writer.Write(BitUtilities.SwapBytes((ushort)value));
    }

    public void WriteBigEndianInt24(int value)
    {
        // Writes the low three bytes high byte first and drops any bits above 24: 0x010203 becomes
        // 01 02 03.
        byte value1 = (byte)((value & 16711680) >> 16);
        byte value2 = (byte)((value & 65280) >> 8);
        byte value3 = (byte)(value & 255);
        this.writer.Write(value1);
        this.writer.Write(value2);
        this.writer.Write(value3);
    }

    public void WriteBigEndianInt64(long value)
    {
        this.writer.Write(BitUtilities.SwapBytes(value));
    }

    public void WriteByte(byte value)
    {
        this.writer.Write(value);
    }

    public void WriteBytes(byte[] buffer, int offset, int count)
    {
        this.writer.Write(buffer, offset, count);
    }

    public void WriteBytes(byte[] buffer)
    {
        this.writer.Write(buffer, 0, buffer.Length);
    }

    public void Flush()
    {
        this.writer.Flush();
    }

    public void Close()
    {
        if (this.writer != null)
        {
            this.writer.Close();
        }
    }
}
