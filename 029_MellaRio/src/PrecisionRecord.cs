/*
 * Stores one unsigned 16-bit precision value as a fixed 2-byte record, read from and written to a
 * DataProvider at a given offset. The minimum and maximum record sizes both report 2.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Precision)]
[CLSCompliant(false)]
internal class PrecisionRecord : BiffRecordRaw, IRecordStorage
{
    private const int DataSize = 2;
    [FieldLayout(0, 2)]
    private ushort precision = 1;
    public ushort Precision
    {
        get { return precision; }
        set { precision = value; }
    }
    public PrecisionRecord()
    {
    }
    public PrecisionRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }
    public PrecisionRecord(int itemSize)
        : base(itemSize)
    {
    }
    public override int MaximumRecordSize => GetDataLength;
    public int GetDataLength
    {
        get { return 2; }
    }
    public override void ParseStructure(DataProvider provider, int offset, int length,
        MellaRio.ExcelVersion version)
    {
        // Reads the 2 bytes at offset; length and version are not consulted.
        precision = provider.ReadUInt16(offset);
    }
    public override int MinimumRecordSize => GetMinSize;
    public int GetMinSize
    {
        get { return 2; }
    }
    public override void InfillInternalData(DataProvider provider, int offset,
        MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset, precision);
        // The length is set to the fixed 2 bytes just written.
        m_iLength = 2;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 2;
    }
}
