// 024's names of the big-endian font reader (024 BinaryInput = 062 BigEndianReader2, alias in RenamedTypes.Front.cs).
// Lined up by the twins: 024 TableRecord.ReadFrom / 062 TableRecord.Read (abrp(4) = ReadCharArray(4), abrn = ReadInt32,
// abrp = ReadUInt32), 024 HeaderTable.ReadFrom / 015 HeadTable2.Read (abrr = UInt16, abrs = Int64, abrq = Int16),
// 024 FontFileReader (GetStream, ReadBytes) and 024 BitmapImage.2 (abrq(n) = the next n bytes).
using System.IO;

internal static class BinaryInputNames
{
    internal static Stream GetStream(this BigEndianReader2 reader)
    {
        return reader.BaseStream;
    }

    // abrm(): the stream itself (024 TrueTypeFontParser seeks it: abrm().Position = offset).
    internal static Stream abrm(this BigEndianReader2 reader)
    {
        return reader.BaseStream;
    }

    internal static byte[] ReadBytes(this BigEndianReader2 reader, int count)
    {
        return reader.ReadByteArray(count);
    }

    internal static int abrn(this BigEndianReader2 reader)
    {
        return reader.ReadInt32();
    }

    internal static uint abrp(this BigEndianReader2 reader)
    {
        return reader.ReadUInt32();
    }

    internal static char[] abrp(this BigEndianReader2 reader, int count)
    {
        return reader.ReadCharArray(count);
    }

    internal static short abrq(this BigEndianReader2 reader)
    {
        return reader.ReadInt16();
    }

    internal static byte[] abrq(this BigEndianReader2 reader, int count)
    {
        return reader.ReadByteArray(count);
    }

    internal static ushort abrr(this BigEndianReader2 reader)
    {
        return reader.ReadUInt16();
    }

    internal static long abrs(this BigEndianReader2 reader)
    {
        return reader.ReadInt64();
    }
}
