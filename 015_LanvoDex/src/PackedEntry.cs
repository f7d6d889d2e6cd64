/*
 * Holds one 8-byte record made of an id, a flag, an offset and a length, and packs the id and flag
 * into shared bits when read or written.
 */
using System.IO;

internal class PackedEntry : RecordBase
{
    private short id;
    private bool isFlagged;
    private uint offset;
    private short length;

    public short Id
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public bool IsFlagged
    {
        get
        {
            return this.isFlagged;
        }
        set
        {
            this.isFlagged = value;
        }
    }

    public uint Offset
    {
        get
        {
            return this.offset;
        }
        set
        {
            this.offset = value;
        }
    }

    public short Length
    {
        get
        {
            return this.length;
        }
        set
        {
            this.length = value;
        }
    }

    /// <summary>
    /// Reads a ushort whose low 12 bits are the id and bit 12 the flag (bits 13–15 ignored), then a
    /// uint offset, then a ushort whose top 12 bits are the length.
    /// </summary>
    protected override void ReadFields(BinaryReader reader)
    {
        ushort bits = reader.ReadUInt16();
        this.id = (short)(bits & 4095);
        this.isFlagged = (bits >> 12 & 1) == 1;
        this.offset = reader.ReadUInt32();
        bits = reader.ReadUInt16();
        this.length = (short)(bits >> 4);
    }

    /// <summary>
    /// Round-trips only when id and length fit in 12 bits, e.g. length 100 is written as 1600 and
    /// read back as 100.
    /// </summary>
    protected override void WriteFields(BinaryWriter writer)
    {
        ushort bits = (ushort)(this.id | (this.isFlagged ? 4096 : 0));
        writer.Write(bits);
        writer.Write(this.offset);
        writer.Write((ushort)(this.length << 4));
    }
}
