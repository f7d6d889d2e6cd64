// 015's big-endian font-data reader names (its DataReader, here 062 BigEndianReader2; yjo/yjl are in PngChunkNames.cs), as
// 015 OffsetReader (the CFF INDEX/header reader) and CmapTable2 (the kern pairs) read through them: yji() the stream, yjm() Int16,
// yjn() UInt16, yjp() UInt24 (offset size 3), yjq() one byte (offset size 1, the CFF header bytes).
internal static class DataReaderNames
{
    internal static System.IO.Stream yji(this BigEndianReader2 reader)
    {
        return reader.BaseStream;
    }

    internal static short yjm(this BigEndianReader2 reader)
    {
        return reader.ReadInt16();
    }

    internal static ushort yjn(this BigEndianReader2 reader)
    {
        return reader.ReadUInt16();
    }

    internal static int yjp(this BigEndianReader2 reader)
    {
        return reader.ReadUInt24();
    }

    internal static short yjq(this BigEndianReader2 reader)
    {
        return reader.ReadByteValue();
    }
}
