// Class held by no folder: the BOF record (beginning of a substream), written from its callers (the workbook
// reader and XlsChart). Its layout is the BIFF8 one: version, substream type, build, year, file history
// flags and lowest version to read it, 16 bytes.
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.BOF)]
internal class BofRecord : BiffRecordRaw, IRecordStorage
{
    private const int DefaultRecordSize = 16;

    internal enum TType : ushort
    {
        TYPE_WORKBOOK = 0x0005,
        TYPE_WORKSHEET = 0x0010,
        TYPE_CHART = 0x0020
    }

    private ushort m_version = 0x0600;
    private TType m_type = TType.TYPE_WORKSHEET;
    private ushort m_build = 0x0DBB;
    private ushort m_year = 0x07CC;
    private uint m_history = 0x000100C1;
    private uint m_lowestVersion = 0x00000406;
    private bool m_isNested;

    public BofRecord()
    {
    }

    public BofRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public BofRecord(int length) : base(length)
    {
    }

    internal TType Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    // Set for the chart substream inside a worksheet (an embedded chart).
    internal bool IsNested
    {
        get { return m_isNested; }
        set { m_isNested = value; }
    }

    internal TType ahhy()
    {
        return m_type;
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_version = provider.ReadUInt16(offset);
        m_type = (TType)provider.ReadUInt16(offset + 2);
        if (length >= 8)
        {
            m_build = provider.ReadUInt16(offset + 4);
            m_year = provider.ReadUInt16(offset + 6);
        }
        if (length >= 16)
        {
            m_history = provider.ReadUInt32(offset + 8);
            m_lowestVersion = provider.ReadUInt32(offset + 12);
        }
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_version);
        provider.WriteUInt16(offset + 2, (ushort)m_type);
        provider.WriteUInt16(offset + 4, m_build);
        provider.WriteUInt16(offset + 6, m_year);
        provider.WriteUInt32(offset + 8, m_history);
        provider.WriteUInt32(offset + 12, m_lowestVersion);
        m_iLength = DefaultRecordSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return DefaultRecordSize;
    }
}
