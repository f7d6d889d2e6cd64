/*
 * Holds four record fields and serializes them as eight bytes: a 16-bit word packing a 12-bit
 * value and a flag bit, a 32-bit value, and a 16-bit word carrying a 12-bit value in its upper
 * bits. ReadFields and WriteFields keep the same field order. GetCode maps to
 * m_structureAttributeListIndex, GetIsEnabled to m_revisionMark, GetLength to m_revisionID and
 * GetPriority to m_structureTableElementIndex.
 */
using System.IO;

internal class StateRecord : RecordBase
{

    #region methods

    [System.Runtime.CompilerServices.SpecialName]
    public short GetCode()
    {
        return m_structureAttributeListIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCode(short value)
    {
        m_structureAttributeListIndex = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsEnabled()
    {
        return m_revisionMark;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsEnabled(bool value)
    {
        m_revisionMark = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint GetLength()
    {
        return m_revisionID;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLength(uint value)
    {
        m_revisionID = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short GetPriority()
    {
        return m_structureTableElementIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPriority(short value)
    {
        m_structureTableElementIndex = value;
    }
    #endregion

    #region RecordBase overrides

    protected override void ReadFields(BinaryReader reader)
    {
        const ushort kVertexListIndexBitMask = 0xfff;

        ushort bits = reader.ReadUInt16();
        // Bits 0-11 give the code and bit 12 gives the flag, while bits 13-15 are dropped; word
        // 0x1ABC yields code 2748 and flag true.
        m_structureAttributeListIndex = (short)(bits & kVertexListIndexBitMask);
        m_revisionMark = ((bits >> 12) & 1) == 1;
        m_revisionID = reader.ReadUInt32();
        bits = reader.ReadUInt16();
        // Shifting right drops the low four bits, so word 0x0150 gives priority 21.
        m_structureTableElementIndex = (short)(bits >> 4);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        const int kRevisionBitMask = 4096; // 2 ^ 12
        // The code is ORed in without a mask, so only values 0..4095 come back unchanged on the
        // next read.
        ushort bits = (ushort)(m_structureAttributeListIndex |
            (m_revisionMark ? kRevisionBitMask : 0));
        writer.Write(bits);
        writer.Write(m_revisionID);
        writer.Write((ushort)(m_structureTableElementIndex << 4));
    }

    #endregion

    #region Data

    short m_structureAttributeListIndex;
    bool m_revisionMark;
    uint m_revisionID;
    short m_structureTableElementIndex;

    #endregion
}
