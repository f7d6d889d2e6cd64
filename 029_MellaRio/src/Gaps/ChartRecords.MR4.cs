// Written from their callers (RecordFactory, XlsChart.2/.3): chart-stream records. DEFAULTTEXT (MS-XLS 2.4.88, 0x1024): id,
// which text the following TEXT records give defaults for (0 to 3; the callers only carry it as a number). SIINDEX (MS-XLS 2.4.274, 0x1065):
// numIndex, which series data follows (1 values, 2 categories, 3 bubble sizes). SCL (MS-XLS 2.4.247, 0x00A0): the zoom
// as the fraction nscl / dscl.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSiIndex)]
internal class SiIndexRecord : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private ushort m_count;

    public ushort Count
    {
        get { return m_count; }
        set { m_count = value; }
    }

    public override int MinimumRecordSize => 2;

    public override int MaximumRecordSize => 2;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_count = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_count);
        m_iLength = 2;
    }
}

[CLSCompliant(false)]
[RecordType(TBIFFRecord.WindowZoom)]
internal class ChartWrapperRecord : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private short m_numerator;

    [FieldLayout(2, 2)]
    private short m_denominator;

    public short Numerator
    {
        get { return m_numerator; }
        set { m_numerator = value; }
    }

    public short Denominator
    {
        get { return m_denominator; }
        set { m_denominator = value; }
    }

    public override int MinimumRecordSize => 4;

    public override int MaximumRecordSize => 4;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_numerator = provider.ReadInt16(offset);
        m_denominator = provider.ReadInt16(offset + 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt16(offset, m_numerator);
        provider.WriteInt16(offset + 2, m_denominator);
        m_iLength = 4;
    }
}

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartDefaultText)]
internal class ChartDefaultTextRecord : BiffRecordRaw
{
    internal enum TextDefaults : ushort
    {
    }

    [FieldLayout(0, 2)]
    private TextDefaults m_textId;

    public TextDefaults DefaultText
    {
        get { return m_textId; }
        set { m_textId = value; }
    }

    public TextDefaults TextID => m_textId;

    public override int MinimumRecordSize => 2;

    public override int MaximumRecordSize => 2;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_textId = (TextDefaults)provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, (ushort)m_textId);
        m_iLength = 2;
    }
}
