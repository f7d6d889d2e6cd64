/*
 * Holds one record of four fields: a 12-bit index and a flag packed into a 16-bit word, a 32-bit
 * offset, and a depth kept in the upper 12 bits of a second 16-bit word. ReadFields and
 * WriteFields convert between these fields and that eight-byte layout, and the Get/Set pairs reach
 * the fields directly.
 */
using System.IO;

internal partial class PackedEntry : RecordBase {
    public short GetIndex()
    {
        return this.uvh;
    }

    public void SetIndex(short value)
    {
        this.uvh = value;
    }

    public bool GetIsFlagged()
    {
        return this.uvi;
    }

    public void SetIsFlagged(bool value)
    {
        this.uvi = value;
    }

    public uint GetOffset()
    {
        return this.uvj;
    }

    public void SetOffset(uint value)
    {
        this.uvj = value;
    }

    public short GetDepth()
    {
        return this.uvk;
    }

    public void SetDepth(short value)
    {
        this.uvk = value;
    }

    protected override void ReadFields(BinaryReader reader) {
        ushort word = reader.ReadUInt16();
        // Bits 13 to 15 are dropped: for word 0x1ABC the index becomes 0xABC and bit 12 sets the
        // flag, and WriteFields puts the same 0x1ABC back.
        this.uvh = (short)(word & 0x0FFF);
        this.uvi = ((word >> 12) & 0x0001) == 1;

        this.uvj = reader.ReadUInt32();

        word = reader.ReadUInt16();
        // The low four bits of the second word are discarded, and WriteFields writes them back as
        // zero.
        this.uvk = (short)(word >> 4);
    }

    protected override void WriteFields(BinaryWriter writer) {
        short flag = this.uvh;
        int c;

        if (this.uvi == false) {
            c = 0;
        } else {
            c = 0x1000;
        }
        ushort word = (ushort)(flag | c);
        writer.Write(word);

        writer.Write(this.uvj);
        writer.Write((ushort)(this.uvk << 4));
    }
}
