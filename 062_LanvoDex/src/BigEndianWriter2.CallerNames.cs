// 015's member names of the big-endian writer (015 BigEndianWriter2.cs, a copy of 062 BigEndianWriter2 over a BinaryWriter;
// that copy stays out). Only those the 015 font-table writers (CMapSubtable.2, EncodedTable, GlyphData, Point16, Record,
// DictionaryCodec) call; each forwards to the writer of that width.
using System.IO;

internal partial class BigEndianWriter2
{
    public Stream BaseStream
    {
        get
        {
            return stream;
        }
    }

    public void WriteBigEndianInt16(int value) { WriteInt16((short)value); }

    public void WriteBigEndianUInt16(int value) { WriteUInt16((ushort)value); }

    public void WriteBigEndianInt32(int value) { WriteInt32(value); }

    public void WriteBigEndianUInt32(uint value) { WriteUInt32(value); }

    public void Flush()
    {
        stream.Flush();
    }
}
