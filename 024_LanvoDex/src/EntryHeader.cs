/*
 * Holds a four-field record and maps it to an eight-byte layout: a 16-bit word packing a 12-bit
 * identifier with a hidden bit, a 32-bit offset, and a 16-bit word whose upper 12 bits carry the
 * rank.
 */
using System.IO;

class EntryHeader : RecordBase2
{
    short identifier;
    bool isHidden;
    uint offset;
    short rank;

    public short Identifier()
    {
        return identifier;
    }

    public void Identifier(short value)
    {
        identifier = value;
    }

    public bool IsHidden()
    {
        return isHidden;
    }

    public void IsHidden(bool value)
    {
        isHidden = value;
    }

    public uint Offset()
    {
        return offset;
    }

    public void Offset(uint value)
    {
        offset = value;
    }

    public short Rank()
    {
        return rank;
    }

    public void Rank(short value)
    {
        rank = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        ushort us = reader.ReadUInt16();
        // The low 12 bits hold the identifier and bit 12 the hidden flag; bits 13 to 15 are
        // ignored.
        identifier = (short)(us & 4095);
        isHidden = ((us >> 12) & 1) == 1;
        offset = reader.ReadUInt32();
        us = reader.ReadUInt16();
        // The low 4 bits of this word are dropped, and the shift of the unsigned value gives a
        // rank from 0 to 4095.
        rank = (short)(us >> 4);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        ushort us;
        // For example, identifier 5 with isHidden set gives 5 | 4096 = 4101.
        us = (ushort)(identifier | (isHidden ? 4096 : 0));
        writer.Write(us);
        writer.Write(offset);
        writer.Write((ushort)(rank << 4));
    }
}
