/*
 * Stores a chart category range as four 16-bit values (first row, last row, first column, last
 * column) plus three flag bits, decoded by ParseStructure from eight bytes and encoded back by
 * InfillInternalData in the same order. Every field starts at 1 and the indexed flag starts on, so
 * a new record holds a one-cell range. The last-row and first-column setters reject values outside
 * 1 to 31999 with ArgumentOutOfRangeException, and the last column has no setter, so it changes
 * only through parsing.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartCatserRange)]
internal class ChartCategoryRangeRecord : BiffRecordRaw, IChartRangeRecord, IRecordStorage
{
    /// <summary>
    /// These bounds match the literals the setters check: setting LastRow to 0 or 32000 throws,
    /// while 31999 is stored.
    /// </summary>
    private const int MinimumValue = 1;
    private const int MaximumValue = 31999;
    private const int RecordSize = 8;
    [FieldLayout(0, 2)]
    private ushort firstRow = 1;
    [FieldLayout(2, 2)]
    private ushort lastRow = 1;
    [FieldLayout(4, 2)]
    private ushort firstCol = 1;
    [FieldLayout(6, 2)]
    private ushort lastCol = 1;
    [FieldLayout(6, 0, TFieldType.Bit)]
    private bool indexed = true;
    [FieldLayout(6, 1, TFieldType.Bit)]
    private bool maxCross;
    [FieldLayout(6, 2, TFieldType.Bit)]
    private bool stacked;

    public ushort FirstRow
    {
        get { return firstRow; }
        set
        {
            if (value != firstRow)
            {
                firstRow = value;
            }
        }
    }

    public ushort LastRow
    {
        get { return lastRow; }
        set
        {
            // Zero is refused here, although ParseStructure can load any ushort into lastRow, so a
            // parsed record may hold values this setter would reject.
            if (value < 1 || value > 31999)
            {
                throw new ArgumentOutOfRangeException("", "");
            }
            lastRow = value;
        }
    }

    public ushort FirstCol
    {
        get { return firstCol; }
        set
        {
            if (value < 1 || value > 31999)
            {
                throw new ArgumentOutOfRangeException("", "");
            }
            firstCol = value;
        }
    }

    public ushort LastCol => lastCol;

    public bool Indexed
    {
        get { return indexed; }
        set { indexed = value; }
    }

    public bool MaxCross
    {
        get { return maxCross; }
        set { maxCross = value; }
    }

    public bool Stacked
    {
        get { return stacked; }
        set { stacked = value; }
    }

    public ChartCategoryRangeRecord()
    {
    }

    public ChartCategoryRangeRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartCategoryRangeRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Each read moves offset forward two bytes, mirroring the write order in
        // InfillInternalData; length is not consulted.
        firstRow = provider.ReadUInt16(offset);
        offset += 2;
        lastRow = provider.ReadUInt16(offset);
        offset += 2;
        firstCol = provider.ReadUInt16(offset);
        offset += 2;
        lastCol = provider.ReadUInt16(offset);
        indexed = provider.ReadBit(offset, 0);
        maxCross = provider.ReadBit(offset, 1);
        stacked = provider.ReadBit(offset, 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // Length is taken from GetStoreSize before any write, so it is eight whatever the field
        // values.
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(offset, firstRow);
        offset += 2;
        provider.WriteUInt16(offset, lastRow);
        offset += 2;
        provider.WriteUInt16(offset, firstCol);
        offset += 2;
        provider.WriteUInt16(offset, lastCol);
        provider.WriteBit(offset, indexed, 0);
        provider.WriteBit(offset, maxCross, 1);
        provider.WriteBit(offset, stacked, 2);
    }

    public override int GetStoreSize(ExcelVersion version) => 8;
}
