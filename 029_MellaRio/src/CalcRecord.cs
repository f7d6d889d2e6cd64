// Written from its callers (RecordFactory's 431, XlsWorkbook.ProtectionRev4): the PROT4REV record (MS-XLS 2.4.207, 0x01AF),
// fRevLock: whether the shared workbook's revision log is locked. Laid out as ProtectRecord; a new one is unlocked.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ProtectionRev4)]
internal class CalcRecord : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private ushort m_revisionLock;

    public override int MinimumRecordSize => 2;

    public override int MaximumRecordSize => 2;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_revisionLock = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_revisionLock);
        m_iLength = 2;
    }
}
