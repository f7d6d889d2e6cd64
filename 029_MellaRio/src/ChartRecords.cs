// Written from their callers (RecordFactory, XlsChart.ParseChartRecords/.CollectSeriesRecords, ChartAxesGroup, XlsChartLegendEntry, ErrorBars): chart-stream records. DEFAULTTEXT (MS-XLS 2.4.88, 0x1024): id,
// which text the following TEXT records give defaults for (0 to 3; the callers only carry it as a number). SIINDEX (MS-XLS 2.4.274, 0x1065):
// numIndex, which series data follows (1 values, 2 categories, 3 bubble sizes). SCL (MS-XLS 2.4.247, 0x00A0): the zoom
// as the fraction nscl / dscl. AXIS (MS-XLS 2.4.11, 0x101D): wType, the axis kind (0 category, 1 value, 2 series),
// then reserved bytes, kept as read. LEGENDEXCEPTION (MS-XLS 2.4.151, 0x1043): iss, the series or point the legend entry
// stands for, then fDelete (bit 0) and fLabel (bit 1, the entry has its own text format). SERAUXERRBAR (MS-XLS 2.4.256,
// 0x105B): sertm (direction), ebsrc (ErrorBarType's numbers), fTeeTop (cap), reserved 1, numValue, cnum.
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

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxis)]
internal class ChartAxisRecord : BiffRecordRaw
{
    internal enum ChartAxisType : ushort
    {
        CategoryAxis = 0,
        ValueAxis = 1,
        SeriesAxis = 2,
    }

    [FieldLayout(0, 2)]
    private ushort m_axisType;

    public ChartAxisType AxisType => (ChartAxisType)m_axisType;

    public ChartAxisType GetAxisType()
    {
        return AxisType;
    }

    public void SetAxisType(ChartAxisType value)
    {
        m_axisType = (ushort)value;
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        base.ParseStructure(provider, offset, length, version);
        m_axisType = provider.ReadUInt16(offset);
    }
}

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartLegendxn)]
internal class BiffLegendEntryRecord : BiffRecordRaw
{
    [FieldLayout(0, 2)]
    private ushort m_index;

    [FieldLayout(2, 2)]
    private ushort m_options;

    public ushort EntityIndex
    {
        get { return m_index; }
        set { m_index = value; }
    }

    public bool IsDeleted
    {
        get { return (m_options & 1) != 0; }
        set { m_options = (ushort)(value ? m_options | 1 : m_options & ~1); }
    }

    public bool IsFormatted
    {
        get { return (m_options & 2) != 0; }
        set { m_options = (ushort)(value ? m_options | 2 : m_options & ~2); }
    }

    public override int MinimumRecordSize => 4;

    public override int MaximumRecordSize => 4;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_index = provider.ReadUInt16(offset);
        m_options = provider.ReadUInt16(offset + 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_index);
        provider.WriteUInt16(offset + 2, m_options);
        m_iLength = 4;
    }
}

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSerAuxErrBar)]
internal class ErrorBarRecord : BiffRecordRaw
{
    internal enum TErrorBarValue : byte
    {
        XDirectionPlus = 1,
        XDirectionMinus = 2,
        YDirectionPlus = 3,
        YDirectionMinus = 4,
    }

    [FieldLayout(0, 1)]
    private byte m_direction;

    [FieldLayout(1, 1)]
    private byte m_source;

    [FieldLayout(2, 1)]
    private byte m_hasCap;

    [FieldLayout(3, 1)]
    private byte m_reserved = 1;

    [FieldLayout(4, 8)]
    private double m_numberValue;

    [FieldLayout(12, 2)]
    private ushort m_valuesCount;

    public TErrorBarValue GetBarValue() => (TErrorBarValue)m_direction;

    public void SetBarValue(TErrorBarValue value) => m_direction = (byte)value;

    public ErrorBarType GetBarType() => (ErrorBarType)m_source;

    public void SetBarType(ErrorBarType value) => m_source = (byte)value;

    public bool GetHasCap() => m_hasCap != 0;

    public void SetHasCap(bool value) => m_hasCap = (byte)(value ? 1 : 0);

    public double GetNumberValue() => m_numberValue;

    public void SetNumberValue(double value) => m_numberValue = value;

    public ushort GetValuesCount() => m_valuesCount;

    public void SetValuesCount(ushort value) => m_valuesCount = value;

    public override int MinimumRecordSize => 14;

    public override int MaximumRecordSize => 14;

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_direction = provider.ReadByte(offset);
        m_source = provider.ReadByte(offset + 1);
        m_hasCap = provider.ReadByte(offset + 2);
        m_reserved = provider.ReadByte(offset + 3);
        m_numberValue = provider.ReadDouble(offset + 4);
        m_valuesCount = provider.ReadUInt16(offset + 12);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteByte(offset, m_direction);
        provider.WriteByte(offset + 1, m_source);
        provider.WriteByte(offset + 2, m_hasCap);
        provider.WriteByte(offset + 3, m_reserved);
        provider.WriteDouble(offset + 4, m_numberValue);
        provider.WriteUInt16(offset + 12, m_valuesCount);
        m_iLength = 14;
    }
}
