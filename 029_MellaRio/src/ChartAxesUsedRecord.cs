/*
 * Holds one 16-bit axes-used value for a chart record, read from and written back to the first two
 * bytes at the record's data offset, with a fixed stored size of two.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxesUsed)]
internal class ChartAxesUsedRecord : BiffRecordRaw, IRecordStorage
{
    [FieldLayout(0, 2)]
    private ushort axesUsed;

    public ushort AxesUsed
    {
        get { return axesUsed; }
        set
        {
            if (value != axesUsed)
            {
                axesUsed = value;
            }
        }
    }

    public ChartAxesUsedRecord()
    {
    }

    public ChartAxesUsedRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartAxesUsedRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Reads only the first two bytes and does not consult length, so any longer data is left
        // unread.
        axesUsed = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, axesUsed);
        // The recorded length is set to two to match GetStoreSize.
        m_iLength = 2;
    }

    public override int GetStoreSize(ExcelVersion version) => 2;
}
