/*
 * Fixed 2-byte record made of two single-byte counts, the add-menu count at byte 0 and the
 * delete-menu count at byte 1. ParseStructure reads them from iOffset and iOffset + 1.
 * InfillInternalData writes them back in the same positions and sets the length to 2, which is
 * also the minimum, maximum and store size.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.MMS)]
internal class MmsRecord : BiffRecordRaw, IRecordStorage
{
    private const int DEF_RECORD_SIZE = 0x02;
    /// <summary>
    /// Each count is a byte, so it ranges from 0 to 255, and the byte-typed setters keep it in that
    /// range.
    /// </summary>
    [FieldLayout(0, 1)]
    private byte m_addMenuCount;
    [FieldLayout(1, 1)]
    private byte m_delMenuCount;

    public byte GetAddMenuCount()
    {
        return m_addMenuCount;
    }

    public void SetAddMenuCount(byte value)
    {
        m_addMenuCount = value;
    }

    public byte GetDelMenuCount()
    {
        return m_delMenuCount;
    }

    public void SetDelMenuCount(byte value)
    {
        m_delMenuCount = value;
    }

    public override int MinimumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return DEF_RECORD_SIZE;
    }

    public override int MaximumRecordSize => GetDataSize();
    public int GetDataSize()
    {
        return DEF_RECORD_SIZE;
    }

    public MmsRecord() { }
    public MmsRecord(Stream iStream, out int iRecordSize)
        : base(iStream, out iRecordSize)
    { }

    public MmsRecord(int iBufferSize)
        : base(iBufferSize)
    { }

    #region Overrides

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinuePosition, ExcelVersion iVersion)
    {
        m_addMenuCount = iDataProvider.ReadByte(iOffset);
        m_delMenuCount = iDataProvider.ReadByte(iOffset + 1);
    }

    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
        iDataProvider.WriteByte(iOffset, m_addMenuCount);
        iDataProvider.WriteByte(iOffset + 1, m_delMenuCount);
        // The length stays DEF_RECORD_SIZE whatever the counts are, matching GetStoreSize.
        m_iLength = DEF_RECORD_SIZE;
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return DEF_RECORD_SIZE;
    }

    #endregion
}
