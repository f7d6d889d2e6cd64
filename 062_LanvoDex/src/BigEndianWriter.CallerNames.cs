// The byte and 16-bit forms of the in-memory big-endian writer under the names its callers use (062 BytePair.Write, 024 Pdf-defs
// ChunkCodec's NPUSHW writer, which hands it the signed words of a short[]): WriteByte = one byte, WriteUInt16 = the word's two bytes.
internal partial class BigEndianWriter
{
    public void WriteByte(byte value)
    {
        Write(new byte[] { value });
    }

    public void WriteUInt16(short value)
    {
        Write(value);
    }
}
