// Written from its callers (RecordFactory's 20 and 21, XlsPageSetupBase): the HEADER / FOOTER record (MS-XLS 2.4.136 /
// 2.4.124): empty, or the header or footer text as an XLUnicodeString (2-byte count, option flag, characters).
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Header)]
internal class HeaderFooterStringRecord : BiffRecordRaw
{
    private string m_value;

    public string GetValue()
    {
        return m_value;
    }

    public void SetValue(string value)
    {
        m_value = value;
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_value = length > 0 ? provider.ReadString16BitUpdateOffset(ref offset) : null;
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        if (!string.IsNullOrEmpty(m_value))
        {
            provider.WriteString16Bit(offset, m_value);
        }
        m_iLength = GetStoreSize(version);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return string.IsNullOrEmpty(m_value) ? 0 : 3 + m_value.Length * 2;
    }
}
