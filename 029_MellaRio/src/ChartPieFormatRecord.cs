/*
 * Holds a single 16-bit format index for a chart pie format record, read from and written to the
 * two bytes at the given offset; minimum, maximum and store size all equal 2, so the body has that
 * fixed length.
 */
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using TFieldType = MellaRio.Core.Parser.Biff_Records.TFieldType;

[RecordType(TBIFFRecord.ChartPieFormat)]
[System.CLSCompliant(false)]
internal class ChartPieFormatRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Body length in bytes; MinimumRecordSize, MaximumRecordSize and GetStoreSize all return it.
    /// </summary>
    public const int FieldSize = 2;

    [FieldLayout(0, 2)]
    private ushort m_usFormatIndex;

    public ushort GetFormatIndex()
    {
        return m_usFormatIndex;
    }

    public void SetFormatIndex(ushort value)
    {
        m_usFormatIndex = value;
    }

    /// <summary>
    /// Minimum and maximum both equal 2, so no other body length falls within the declared range.
    /// </summary>
    public override int MinimumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return FieldSize;
    }

    public override int MaximumRecordSize => GetFixedLength();
    public int GetFixedLength()
    {
        return FieldSize;
    }

    public ChartPieFormatRecord()
    {
    }

    public ChartPieFormatRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public ChartPieFormatRecord(int iReserve) : base(iReserve)
    {
    }

    /// <summary>
    /// Reads two bytes at iOffset; iLength is not checked here.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        m_usFormatIndex = provider.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        // The length is set before the write and stays 2 for every version.
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(iOffset, m_usFormatIndex);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return FieldSize;
    }
}
