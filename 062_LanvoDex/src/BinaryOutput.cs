// The big-endian writer the font and image code writes binary tables through (held by no folder under this name;
// the writer copies in 015 (BigEndianWriter*, not compiled) name their members otherwise). Written from its compiled
// callers: PackageWriter (the TrueType table directory: 024 ObjectTableWriter's readable twin writes through
// ByteWriter.BaseStream()/Write(bytes, offset, count)), PackedTable.2 (cmap format 4: WriteShort), RasterImage (PNG
// chunks: Write(uint), Write(byte), Write(bytes, offset, count), Flush). Numbers are written most significant byte first.
using System.IO;

internal class BinaryOutput
{
    private readonly Stream stream;

    public BinaryOutput(Stream stream)
    {
        this.stream = stream;
    }

    public Stream BaseStream()
    {
        return this.stream;
    }

    public void Write(byte[] buffer, int offset, int count)
    {
        this.stream.Write(buffer, offset, count);
    }

    public void Write(byte value)
    {
        this.stream.WriteByte(value);
    }

    public void Write(uint value)
    {
        this.stream.WriteByte((byte)(value >> 24));
        this.stream.WriteByte((byte)(value >> 16));
        this.stream.WriteByte((byte)(value >> 8));
        this.stream.WriteByte((byte)value);
    }

    public void Write(int value)
    {
        this.Write((uint)value);
    }

    public void Flush()
    {
        this.stream.Flush();
    }

    /// <summary>Writes the low 16 bits of the value (a TrueType SHORT/USHORT).</summary>
    public void WriteShort(int value)
    {
        this.stream.WriteByte((byte)(value >> 8));
        this.stream.WriteByte((byte)value);
    }
}
