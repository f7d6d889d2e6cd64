// Written from RecordFactory and its callers (ErrorBars, ChartParser.ReadSerieReference): the chart records DATAFORMAT (0x1006),
// LINEFORMAT (0x1007) and MARKERFORMAT (0x1009), fields as MS-XLS 2.4.74 / 2.4.156 / 2.4.160 lay them out.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartDataFormat)]
[CLSCompliant(false)]
internal class ChartDataFormatRecord2 : BiffRecordRaw
{
    public const int DataSize = 8;

    private ushort pointIndex;
    private ushort seriesIndex;
    private ushort seriesNumber;
    private ushort options;

    public void SetPointIndex(ushort value) => pointIndex = value;

    // xi: the index of the point the format is for; 0xFFFF for the whole series.
    public ushort GetPoint() => pointIndex;

    public void SetPoint(ushort value) => pointIndex = value;

    // yi: the index of the series the format belongs to.
    public ushort SeriesIndex => seriesIndex;

    public void SetSeriesIndex(ushort value) => seriesIndex = value;

    public void SetSeriesNumber(ushort value) => seriesNumber = value;

    public override int MinimumRecordSize => DataSize;

    public override int MaximumRecordSize => DataSize;

    public ChartDataFormatRecord2() { }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        pointIndex = provider.ReadUInt16(offset);
        seriesIndex = provider.ReadUInt16(offset + 2);
        seriesNumber = provider.ReadUInt16(offset + 4);
        options = provider.ReadUInt16(offset + 6);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = DataSize;
        provider.WriteUInt16(offset, pointIndex);
        provider.WriteUInt16(offset + 2, seriesIndex);
        provider.WriteUInt16(offset + 4, seriesNumber);
        provider.WriteUInt16(offset + 6, options);
    }

    public override int GetStoreSize(ExcelVersion version) => DataSize;
}

[RecordType(TBIFFRecord.ChartLineFormat)]
[CLSCompliant(false)]
internal class ChartBorderRecord : BiffRecordRaw
{
    public const int DataSize = 12;

    private int color;
    private ushort pattern;
    private short weight;
    private ushort options;
    private ushort colorIndex;

    // rgb (LongRGB, 0x00BBGGRR), lns, we, fAuto (bit 0), fAxisOn (bit 2), fAutoCo (bit 3), icv (MS-XLS 2.4.156).
    public int ColorRgb { get => color; set => color = value; }

    public ushort LinePattern { get => pattern; set => pattern = value; }

    public short LineWeight { get => weight; set => weight = value; }

    public bool IsAuto { get => (options & 0x0001) != 0; set => options = value ? (ushort)(options | 0x0001) : (ushort)(options & ~0x0001); }

    public bool IsAxisOn { get => (options & 0x0004) != 0; set => options = value ? (ushort)(options | 0x0004) : (ushort)(options & ~0x0004); }

    public bool IsAutoColor { get => (options & 0x0008) != 0; set => options = value ? (ushort)(options | 0x0008) : (ushort)(options & ~0x0008); }

    public ushort ColorIndex { get => colorIndex; set => colorIndex = value; }

    public override int MinimumRecordSize => DataSize;

    public override int MaximumRecordSize => DataSize;

    public ChartBorderRecord() { }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        color = provider.ReadInt32(offset);
        pattern = provider.ReadUInt16(offset + 4);
        weight = (short)provider.ReadUInt16(offset + 6);
        options = provider.ReadUInt16(offset + 8);
        colorIndex = provider.ReadUInt16(offset + 10);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = DataSize;
        provider.WriteInt32(offset, color);
        provider.WriteUInt16(offset + 4, pattern);
        provider.WriteUInt16(offset + 6, (ushort)weight);
        provider.WriteUInt16(offset + 8, options);
        provider.WriteUInt16(offset + 10, colorIndex);
    }

    public override int GetStoreSize(ExcelVersion version) => DataSize;
}

[RecordType(TBIFFRecord.ChartMarkerFormat)]
[CLSCompliant(false)]
internal class ChartMarkerFormat2 : BiffRecordRaw
{
    public const int DataSize = 20;

    private int foreColor;
    private int backColor;
    private ushort markerType;
    private ushort options;
    private ushort foreColorIndex;
    private ushort backColorIndex;
    private int markerSize;

    // fAuto (bit 0), fNotShowInt (bit 4), fNotShowBrd (bit 5).
    public void SetIsAutoMarker(bool value) => SetOption(0x0001, value);

    public void SetIsNotShowInterior(bool value) => SetOption(0x0010, value);

    public void SetIsNotShowBorder(bool value) => SetOption(0x0020, value);

    private void SetOption(ushort mask, bool value)
    {
        options = value ? (ushort)(options | mask) : (ushort)(options & ~mask);
    }

    public bool IsAutoMarker => (options & 0x0001) != 0;

    public bool IsNotShowInterior => (options & 0x0010) != 0;

    public bool IsNotShowBorder => (options & 0x0020) != 0;

    // rgbFore / rgbBack: LongRGB, red in the low byte.
    public int ForeColor { get => foreColor; set => foreColor = value; }

    public int BackColor { get => backColor; set => backColor = value; }

    // imk (MS-XLS 2.4.174).
    public MellaRio.ChartMarkerType MarkerType => (MellaRio.ChartMarkerType)markerType;

    public void SetMarkerType(MellaRio.ChartMarkerType value) => markerType = (ushort)value;

    // miSize, in twips.
    public int MarkerSize => markerSize;

    public void SetMarkerSize(int value) => markerSize = value;

    public override int MinimumRecordSize => DataSize;

    public override int MaximumRecordSize => DataSize;

    public ChartMarkerFormat2() { }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        foreColor = provider.ReadInt32(offset);
        backColor = provider.ReadInt32(offset + 4);
        markerType = provider.ReadUInt16(offset + 8);
        options = provider.ReadUInt16(offset + 10);
        foreColorIndex = provider.ReadUInt16(offset + 12);
        backColorIndex = provider.ReadUInt16(offset + 14);
        markerSize = provider.ReadInt32(offset + 16);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = DataSize;
        provider.WriteInt32(offset, foreColor);
        provider.WriteInt32(offset + 4, backColor);
        provider.WriteUInt16(offset + 8, markerType);
        provider.WriteUInt16(offset + 10, options);
        provider.WriteUInt16(offset + 12, foreColorIndex);
        provider.WriteUInt16(offset + 14, backColorIndex);
        provider.WriteInt32(offset + 16, markerSize);
    }

    public override int GetStoreSize(ExcelVersion version) => DataSize;
}
