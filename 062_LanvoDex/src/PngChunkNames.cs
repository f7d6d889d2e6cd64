// 015 ImageWrapper.WritePngWithResolution's names on the big-endian reader and writer it copies PNG chunks with (its DataReader /
// OutputWriter, here 062 BigEndianReader2 / BigEndianWriter2): yjo(n) the next n bytes, yjl() a big-endian UInt32; yjd(bytes, offset,
// count) / yjd(uint) big-endian / yjd(byte) write, yjg() flush.
internal static class PngChunkNames
{
    internal static byte[] yjo(this BigEndianReader2 reader, int count)
    {
        return reader.ReadBytes(count);
    }

    internal static uint yjl(this BigEndianReader2 reader)
    {
        return reader.ReadUInt32();
    }

    internal static void yjd(this BigEndianWriter2 writer, byte[] bytes, int offset, int count)
    {
        writer.BaseStream.Write(bytes, offset, count);
    }

    internal static void yjd(this BigEndianWriter2 writer, uint value)
    {
        writer.WriteUInt32(value);
    }

    internal static void yjd(this BigEndianWriter2 writer, byte value)
    {
        writer.WriteByte(value);
    }

    internal static void yjg(this BigEndianWriter2 writer)
    {
        writer.Flush();
    }
}
