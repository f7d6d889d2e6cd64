// 024's names of the big-endian font writer as 024 HeaderTable writes the 'head' table through it (024 ByteWriter:
// the stream writer of 024's ContentSerializer, here 015's ContentSerializer.WriteContent(BigEndianWriter2); the build's
// ByteWriter is 015's in-memory byte buffer). By the twin 015 HeadTable2.Write (same 17 fields in the same order):
// abrh(uint) = UInt32, abrh(long) = Int64 (LONGDATETIME), abrh(int) = UInt16 (the ushort fields, cast to int),
// abrj(int) = Int16 (the short fields).
internal static class ByteWriterNames
{
    internal static void abrh(this BigEndianWriter2 writer, uint value)
    {
        writer.WriteUInt32(value);
    }

    internal static void abrh(this BigEndianWriter2 writer, long value)
    {
        writer.WriteInt64(value);
    }

    internal static void abrh(this BigEndianWriter2 writer, int value)
    {
        writer.WriteUInt16((ushort)value);
    }

    internal static void abrj(this BigEndianWriter2 writer, int value)
    {
        writer.WriteInt16((short)value);
    }

    // By the twin 062 TableRecord.Write (024 TableRecord.WriteTo: tag bytes, checksum, offset, length): abrh(byte) = Byte,
    // abri(int) = Int32.
    internal static void abrh(this BigEndianWriter2 writer, byte value)
    {
        writer.WriteByte(value);
    }

    internal static void abri(this BigEndianWriter2 writer, int value)
    {
        writer.WriteInt32(value);
    }

    // By 024 BitmapImage.2.WritePngWithResolution (= 015 ImageWrapper's yjd/yjg, PNG chunks copied through the stream writer):
    // abrh(bytes, offset, count) a run of bytes, abrj() the closing flush.
    internal static void abrh(this BigEndianWriter2 writer, byte[] bytes, int offset, int count)
    {
        writer.WriteBytes(bytes, offset, count);
    }

    internal static void abrj(this BigEndianWriter2 writer)
    {
        writer.Flush();
    }
}

// 062 MaxpTable.WriteContent writes its ushort fields through WriteInt16 (the 2-byte big-endian value; 015 MaxpTable2, the
// same table, writes them as unsigned 16-bit): the ushort form is the unsigned write.
internal static class BigEndianWriter2Names
{
    internal static int WriteInt16(this BigEndianWriter2 writer, ushort value)
    {
        return writer.WriteUInt16(value);
    }

    // 062 GlyphLoader (= 024 GlyphLoader's abrj(int) / abrh(bytes, offset, count) on its stream writer): a 16-bit value
    // given as int (flags, glyph ids, counts), and a run of bytes.
    internal static int WriteInt16(this BigEndianWriter2 writer, int value)
    {
        return writer.WriteInt16((short)value);
    }

    internal static void WriteBytes(this BigEndianWriter2 writer, byte[] buffer)
    {
        writer.Write(buffer);
    }

    internal static void WriteBytes(this BigEndianWriter2 writer, byte[] buffer, int offset, int count)
    {
        if (offset != 0)
        {
            byte[] part = new byte[count];
            System.Array.Copy(buffer, offset, part, 0, count);
            buffer = part;
        }
        writer.Write(buffer, count);
    }
}
