/*
 * Two-byte flags record whose bits 0 and 1 are also held as separate booleans exposed as FlagBit0
 * and FlagBit1. Parsing reads the whole word and then both bits from the same offset. Writing puts
 * the word first and then writes the two bits over it, so the booleans decide bits 0 and 1 of the
 * output. The other bits of m_flags pass through as parsed.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSurface)]
internal class ChartSurfaceRecord : BiffRecordRaw
{
    public const int DataSize = 2;

    [FieldLayout(0, 2)]
    private ushort m_flags;

    [FieldLayout( 0, 0, TFieldType.Bit )]
    private bool m_bContour;

    [FieldLayout( 0, 1, TFieldType.Bit )]
    private bool m_b3d;

    /// <summary>
    /// Returns the word as last parsed; the FlagBit setters do not update it, so after
    /// SetFlagBit0(true) on a word of 0 this still returns 0, although the written bytes carry the
    /// bit.
    /// </summary>
    public ushort GetFlags()
    {
        return m_flags;
    }

    public bool GetFlagBit0()
    {
        return m_bContour;
    }

    public void SetFlagBit0(bool value)
    {
        m_bContour = value;
    }

    public bool GetFlagBit1()
    {
        return m_b3d;
    }

    public void SetFlagBit1(bool value)
    {
        m_b3d = value;
    }

    public override int MinimumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return DataSize;
    }

    public override int MaximumRecordSize => GetDataSize();
    public int GetDataSize()
    {
        return DataSize;
    }

    public ChartSurfaceRecord() { }
    public ChartSurfaceRecord(Stream iStream, out int iRecordSize)
        : base(iStream, out iRecordSize)
    { }
    public ChartSurfaceRecord(int iBufferSize)
        : base(iBufferSize)
    { }

    #region Overrides

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinuePosition, ExcelVersion iVersion)
    {
        m_flags = iDataProvider.ReadUInt16(iOffset);
        m_bContour = iDataProvider.ReadBit(iOffset, 0);
        m_b3d = iDataProvider.ReadBit(iOffset, 1);
    }

    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
        iDataProvider.WriteUInt16(iOffset, m_flags);
        // The bits must follow WriteUInt16, because the word write would otherwise replace them.
        iDataProvider.WriteBit(iOffset, m_bContour, 0);
        iDataProvider.WriteBit(iOffset, m_b3d, 1);

        // The length is fixed at DataSize, 2 bytes, whatever the flag values are.
        m_iLength = DataSize;
    }

    #endregion
}
