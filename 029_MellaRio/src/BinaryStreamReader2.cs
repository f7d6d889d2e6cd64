/*
 * Wraps a BinaryReader over a stream and offers typed reads; integer reads pass the raw value
 * through BitDecoder before casting back to the requested width.
 */
using System.IO;
internal class BinaryStreamReader2
{
    private BinaryReader reader;
    private BinaryStreamReader2()
    {
    }
    /// <summary>
    /// Exposes the wrapped stream so callers can check or move its position between reads.
    /// </summary>
    public Stream Source()
    {
        return reader.BaseStream;
    }
    public BinaryStreamReader2(Stream stream)
    {
        reader = new BinaryReader(stream);
    }
    public int ReadInt()
    {
        return (int)BitDecoder.alyq(reader.ReadInt32());
    }
    public uint ReadUInt()
    {
        return (uint)BitDecoder.alyr(reader.ReadUInt32());
    }
    public short ReadShort()
    {
        return (short)BitDecoder.alyq(reader.ReadInt16());
    }
    public ushort ReadUShort()
    {
        return (ushort)BitDecoder.alyq(reader.ReadUInt16());
    }
    public byte ReadByte()
    {
        return (byte)reader.ReadByte();
    }
    public byte[] ReadBytes(int count)
    {
        return (byte[])reader.ReadBytes(count);
    }
    /// <summary>
    /// Each character is one byte widened to a char, so no text encoding is applied and exactly
    /// count bytes are consumed.
    /// </summary>
    public char[] ReadChars(int count)
    {
        char[] a = new char[count];
        int i = 0;
        while (i < a.Length)
        {
            a[i] = (char)reader.ReadByte();
            i++;
        }
        return a;
    }
}
