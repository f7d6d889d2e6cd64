/*
 * Holds an eight-byte record body: a 16-bit word that packs a 12-bit index and a one-bit flag,
 * then a 32-bit offset, then a 16-bit word whose upper 12 bits hold kind. ReadFields and
 * WriteFields read and write this same layout in opposite directions.
 */
using System.IO;

internal class FlagHeaderRecord : RecordBase2
{
    private short index;

    private bool flagged;

    private uint offset;

    private short kind;

    public short GetIndex()
    {
        return index;
    }

    public void SetIndex(short value)
    {
        index = value;
    }

    public bool GetFlagged()
    {
        return flagged;
    }

    public void SetFlagged(bool value)
    {
        flagged = value;
    }

    public uint GetOffset()
    {
        return offset;
    }

    public void SetOffset(uint value)
    {
        offset = value;
    }

    public short GetKind()
    {
        return kind;
    }

    public void SetKind(short value)
    {
        kind = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // Bits 0–11 of the first word are the index and bit 12 is the flag; bits 13–15 are
        // dropped, so 0x1ABC reads as index 0xABC with flagged true.
        ushort value = reader.ReadUInt16();
        index = (short)(value & 0x0FFF);
        flagged = ((value >> 12) & 0x1) ==
            1;
        offset = reader.ReadUInt32();
        // Only the upper 12 bits of the last word carry kind, so 0x0123 reads as kind 0x12; its
        // low four bits are lost and WriteFields writes them back as zero.
        value = reader.ReadUInt16();
        kind = (short)(value >> 4);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        ushort value = (ushort)(index | (flagged ? 1 <<
            12 : 0));
        writer.Write(value);
        writer.Write(offset);
        writer.Write((ushort)(kind << 4));
    }
}
