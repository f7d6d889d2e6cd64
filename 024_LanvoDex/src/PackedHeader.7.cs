/*
 * Reads and writes a fixed eight-byte record: a 16-bit word carrying a 12-bit index with a flag in
 * bit 12, then a 32-bit extent, then a 16-bit word whose upper 12 bits hold the level. Write packs
 * the same fields back in the same order.
 */
using System;
using System.IO;

internal class PackedHeader : RecordBase
{
    private short m_index;
    private bool m_isFlagged;
    private uint m_extent;
    private short m_level;

    public short Index
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public bool IsFlagged
    {
        get { return m_isFlagged; }
        set { m_isFlagged = value; }
    }

    public uint Extent
    {
        get { return m_extent; }
        set { m_extent = value; }
    }

    public short Level
    {
        get { return m_level; }
        set { m_level = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        ushort value = reader.ReadUInt16();
        // The mask keeps bits 0 to 11, so a stored word 0x1ABC gives index 0xABC, and bit 12 being
        // set gives IsFlagged true.
        m_index = (short)(value & 4095);
        m_isFlagged = (value >> 12 & 1) == 1;
        m_extent = reader.ReadUInt32();
        value = reader.ReadUInt16();
        // The low four bits of the last word are dropped on read, and Write emits them as zero.
        m_level = (short)(value >> 4);
    }

    protected override void Write(BinaryWriter writer)
    {
        ushort value = (ushort)(m_index | (m_isFlagged ? 4096 : 0));
        writer.Write(value);
        writer.Write(m_extent);
        writer.Write((ushort)(m_level << 4));
    }

    public PackedHeader()
    {
    }
}
