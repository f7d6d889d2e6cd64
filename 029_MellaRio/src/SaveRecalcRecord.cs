/*
 * Holds one 16-bit recalculation mode as a 2-byte record payload, read from and written to the
 * start of the payload.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.SaveRecalc)]
[CLSCompliant(false)]
internal class SaveRecalcRecord : BiffRecordRaw
{
    private const int RecordSize = 2;
    [FieldLayoutAttribute(0, 2)]
    private ushort m_recalcMode = 1;

    public ushort GetRecalcMode()
    {
        return m_recalcMode;
    }

    public void SetRecalcMode(ushort value)
    {
        m_recalcMode = value;
    }

    /// <summary>
    /// Both length overrides return 2, which makes the payload size fixed.
    /// </summary>
    public override int RecordDataLength()
    {
        return 2;
    }

    public override int FixedDataLength()
    {
        return 2;
    }

    public SaveRecalcRecord()
    {
    }

    public SaveRecalcRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public SaveRecalcRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // The parsed value replaces the default of 1 without validation.
        m_recalcMode = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = 2;
        provider.WriteUInt16(offset, m_recalcMode);
    }
}
