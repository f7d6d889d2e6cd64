// Written from its callers (RecordFactory 4192, XlsChart's font-basis list): the chart record FBI (0x1060),
// fields as MS-XLS 2.4.103 lays them out; the callers read and rewrite its font index.
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartFbi)]
[CLSCompliant(false)]
internal class ChartFbiRecord : BiffRecordRaw
{
    public const int DataSize = 10;

    private ushort basisWidth;
    private ushort basisHeight;
    private ushort appliedFontHeight;
    private ushort scaleBasis;
    private ushort fontIndex;

    public ushort GetFontIndex() => fontIndex;

    public void SetFontIndex(ushort value) => fontIndex = value;

    public override int MinimumRecordSize => DataSize;

    public override int MaximumRecordSize => DataSize;

    public ChartFbiRecord() { }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        basisWidth = provider.ReadUInt16(offset);
        basisHeight = provider.ReadUInt16(offset + 2);
        appliedFontHeight = provider.ReadUInt16(offset + 4);
        scaleBasis = provider.ReadUInt16(offset + 6);
        fontIndex = provider.ReadUInt16(offset + 8);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = DataSize;
        provider.WriteUInt16(offset, basisWidth);
        provider.WriteUInt16(offset + 2, basisHeight);
        provider.WriteUInt16(offset + 4, appliedFontHeight);
        provider.WriteUInt16(offset + 6, scaleBasis);
        provider.WriteUInt16(offset + 8, fontIndex);
    }

    public override int GetStoreSize(ExcelVersion version) => DataSize;
}
