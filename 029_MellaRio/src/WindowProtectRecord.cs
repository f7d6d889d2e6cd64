// Written from its callers (RecordFactory, XlsWorkbook.ReadRecords): the WINDOWPROTECT record (MS-XLS 2.4.347, 0x0019),
// fLockWn: whether the workbook windows are locked. Laid out as ProtectRecord.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.WindowProtect)]
internal class WindowProtectRecord : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private ushort m_lockWindows;

    public bool IsProtected()
    {
        return m_lockWindows == 1;
    }

    public override int MinimumRecordSize => 2;

    public override int MaximumRecordSize => 2;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_lockWindows = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_lockWindows);
        m_iLength = 2;
    }
}
