/*
 * Holds a packed option byte and three numeric fields, read and written as twelve bytes in a fixed
 * order: the option byte, one padding byte, a 16-bit value and two 32-bit values.
 */
using System.IO;

internal class FileHeaderOptions
{
    /// <summary>
    /// Bit 0 is Flag0, bit 1 is Flag1, bits 2 and 3 are Level (0 to 3) and bit 4 is Flag4. Bits 5
    /// to 7 have no property but are kept through a read and write.
    /// </summary>
    private byte optionFlags;
    private ushort shortValue = 25;
    private uint firstValue;
    private uint secondValue;

    internal bool Flag0
    {
        get { return (optionFlags & 1) != 0; }
        set { optionFlags = (byte)((optionFlags & 0xFE) | (value ? 1 : 0)); }
    }

    internal bool Flag1
    {
        get { return ((optionFlags & 0x2) >> 1) != 0; }
        set { optionFlags = (byte)((optionFlags & 0xFD) | ((value ? 1 : 0) << 1)); }
    }

    internal byte Level
    {
        get { return (byte)((optionFlags & 0xC) >> 2); }
        set { optionFlags = (byte)((optionFlags & 0xF3) | (value << 2)); }
    }

    internal bool Flag4
    {
        get { return ((optionFlags & 0x10) >> 4) != 0; }
        set { optionFlags = (byte)((optionFlags & 0xEF) | ((value ? 1 : 0) << 4)); }
    }

    internal ushort ShortValue
    {
        get { return shortValue; }
        set { shortValue = value; }
    }

    internal uint FirstValue
    {
        get { return firstValue; }
        set { firstValue = value; }
    }

    internal uint SecondValue
    {
        get { return secondValue; }
        set { secondValue = value; }
    }

    internal void ReadFrom(Stream stream)
    {
        // At end of stream ReadByte returns -1, which the byte cast turns into 0xFF.
        optionFlags = (byte)stream.ReadByte();
        // The padding byte is skipped here and written as 0 by WriteTo.
        stream.ReadByte();
        shortValue = BinaryStreamHelper.ReadUInt16(stream);
        firstValue = BinaryStreamHelper.ReadUInt32(stream);
        secondValue = BinaryStreamHelper.ReadUInt32(stream);
    }

    internal void WriteTo(Stream stream)
    {
        stream.WriteByte(optionFlags);
        stream.WriteByte(0);
        BinaryStreamHelper.Write(stream, shortValue);
        BinaryStreamHelper.Write(stream, firstValue);
        BinaryStreamHelper.Write(stream, secondValue);
    }
}
