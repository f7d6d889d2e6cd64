/*
 * Keeps a single 16-bit size code for a printed chart, read from and written to a DataProvider as
 * exactly 2 bytes. The code is exposed as a PrintedChartSizeType enum.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[RecordType(TBIFFRecord.PrintedChartSize)]
[CLSCompliant(false)]
internal class PrintedChartSizeRecord : BiffRecordRaw, IRecordStorage
{
    public const int DataSize = 2;
    [FieldLayout(0, 2)]
    private ushort sizeType = 3;
    public PrintedChartSizeType SizeType
    {
        // The cast does no range check, so any stored ushort comes back as an enum value even if
        // no named member matches it.
        get { return (PrintedChartSizeType)sizeType; }
        set { sizeType = (ushort)value; }
    }
    public PrintedChartSizeRecord()
    {
    }
    public PrintedChartSizeRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }
    public PrintedChartSizeRecord(int itemSize)
        : base(itemSize)
    {
    }
    public override int GetDataLength
    {
        get { return 2; }
    }
    public override void ParseStructure(DataProvider provider, int offset, int length,
        ExcelVersion version)
    {
        // Ignores length and version and reads the 2 bytes at offset.
        sizeType = provider.ReadUInt16(offset);
    }
    public override int GetMinSize
    {
        get { return 2; }
    }
    public override void InfillInternalData(DataProvider provider, int offset,
        ExcelVersion version)
    {
        provider.WriteUInt16(offset, sizeType);
        m_iLength = 2;
    }
    public override int GetStoreSize(ExcelVersion version)
    {
        return 2;
    }
}
