/*
 * Keeps an entry's index, flag, offset and kind and serializes them as eight bytes: a 16-bit word
 * with the index in bits 0–11 and the flag in bit 12, the 32-bit offset, then a 16-bit word
 * holding the kind shifted left by four.
 */
using System.IO;

internal class EntryHeader : SerializableBase
{
    private short index;
    private bool isFlagged;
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

    public bool GetIsFlagged()
    {
        return isFlagged;
    }

    public void SetIsFlagged(bool value)
    {
        isFlagged = value;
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

    protected override void ReadBody(BinaryReader reader)
    {
        ushort packed = reader.ReadUInt16();
        index = (short)(packed & 4095);
        isFlagged = (packed >> 12 & 1) == 1;
        offset = reader.ReadUInt32();
        packed = reader.ReadUInt16();
        // The low four bits are dropped on read, so a kind of 5 is written as 80 and reads back as
        // 80 >> 4 = 5.
        kind = (short)(packed >> 4);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        // Bits 13–15 are written as zero; for example index 7 with the flag set packs to 7 | 4096
        // = 4103.
        ushort packed = (ushort)(index | (isFlagged ? 4096 : 0));
        writer.Write(packed);
        writer.Write(offset);
        writer.Write((ushort)(kind << 4));
    }
}
