// 015's names of the big-endian stream reader (015 BigEndianReader3 = 062 BigEndianReader2, alias in RenamedTypes.Front.cs).
// Lined up by 015 BigEndianReader3.cs: ReadBigEndianInt16/UInt16/Int32/UInt32 = ReadInt16/UInt16/Int32/UInt32,
// ReadBigEndianInt24 = ReadUInt24 (the same 3-byte body), ReadUInt8 = ReadByteValue, ReadChars = ReadCharArray.
internal static class BigEndianReader3Names
{
    internal static short ReadBigEndianInt16(this BigEndianReader2 reader)
    {
        return reader.ReadInt16();
    }

    internal static ushort ReadBigEndianUInt16(this BigEndianReader2 reader)
    {
        return reader.ReadUInt16();
    }

    internal static int ReadBigEndianInt24(this BigEndianReader2 reader)
    {
        return reader.ReadUInt24();
    }

    internal static int ReadBigEndianInt32(this BigEndianReader2 reader)
    {
        return reader.ReadInt32();
    }

    internal static uint ReadBigEndianUInt32(this BigEndianReader2 reader)
    {
        return reader.ReadUInt32();
    }

    internal static short ReadUInt8(this BigEndianReader2 reader) => reader.ReadByteValue();

    internal static char[] ReadChars(this BigEndianReader2 reader, int count) => reader.ReadCharArray(count);
}
