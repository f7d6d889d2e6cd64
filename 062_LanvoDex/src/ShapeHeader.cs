/*
 * Holds a shape header made of nine 16-bit words: six are kept and three are discarded on read.
 * Write puts fixed values (1, 15, 0) into the discarded slots, so a read-then-write round trip
 * does not keep their original contents.
 */
using System.IO;

internal class ShapeHeader : BinaryRecord
{
    private ushort identifier;
    private ushort flags;
    private ushort level;
    private short offset;
    private short scale;
    private short angle;

    internal ushort Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    internal ushort Flags
    {
        get { return flags; }
    }

    internal ushort Level
    {
        get { return level; }
        set { level = value; }
    }

    internal short Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    internal short Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    internal short Angle
    {
        get { return angle; }
        set { angle = value; }
    }

    protected override void ReadContent(BinaryReader reader)
    {
        Identifier = reader.ReadUInt16();
        // Flags has no setter, so the field is assigned directly; only reading changes it.
        flags = reader.ReadUInt16();
        // The third, fifth and sixth words are read and dropped.
        reader.ReadUInt16();
        Level = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        Offset = reader.ReadInt16();
        Scale = reader.ReadInt16();
        Angle = reader.ReadInt16();
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        writer.Write(Identifier);
        writer.Write(Flags);
        // The casts keep each constant at two bytes; a bare int literal would make BinaryWriter
        // write four bytes and shift the rest of the header.
        writer.Write((short)1);
        writer.Write(Level);
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(Offset);
        writer.Write(Scale);
        writer.Write(Angle);
    }

    public ShapeHeader()
    {
    }
}
