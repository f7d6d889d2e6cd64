/*
 * Reads and writes a fixed 18-byte record of nine 16-bit values, of which six are kept in fields
 * and three are ignored on read and replaced by constants on write.
 */
using System.IO;
using LanvoDex.Actions;

internal class WordRecord : BinaryRecord
{
    private ushort kind;
    private ushort length;
    private ushort attributes;
    private short originX;
    private short originY;
    private short extent;

    internal ushort GetKind()
    {
        return this.kind;
    }

    internal void SetKind(ushort value)
    {
        this.kind = value;
    }

    internal ushort GetLength()
    {
        return this.length;
    }

    internal ushort GetAttributes()
    {
        return this.attributes;
    }

    internal void SetAttributes(ushort value)
    {
        this.attributes = value;
    }

    internal short GetOriginX()
    {
        return this.originX;
    }

    internal void SetOriginX(short value)
    {
        this.originX = value;
    }

    internal short GetOriginY()
    {
        return this.originY;
    }

    internal void SetOriginY(short value)
    {
        this.originY = value;
    }

    internal short GetExtent()
    {
        return this.extent;
    }

    internal void SetExtent(short value)
    {
        this.extent = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        this.SetKind(reader.ReadUInt16());
        // length has no setter, so it only changes here; WriteFields writes back whatever was
        // read, or 0 for a record that was never read.
        this.length = reader.ReadUInt16();
        // The third, fifth and sixth values are read and discarded; WriteFields emits 1, 15 and 0
        // in their places, so a round trip does not keep the original values there.
        reader.ReadUInt16();
        this.SetAttributes(reader.ReadUInt16());
        reader.ReadUInt16();
        reader.ReadUInt16();
        this.SetOriginX(reader.ReadInt16());
        this.SetOriginY(reader.ReadInt16());
        this.SetExtent(reader.ReadInt16());
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.GetKind());
        writer.Write(this.GetLength());
        // Writing 1 as a short still takes two bytes, matching the ReadUInt16 at this position.
        writer.Write((short)1);
        writer.Write(this.GetAttributes());
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(this.GetOriginX());
        writer.Write(this.GetOriginY());
        writer.Write(this.GetExtent());
    }
}
