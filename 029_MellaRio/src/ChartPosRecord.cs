/*
 * Holds a chart element's position as a 16-bit type, a 16-bit options word and four 32-bit values
 * for x, y, width and height, twenty bytes in all. ParseStructure reads them in layout order,
 * advancing the offset by each field's size, and InfillInternalData writes them back in that same
 * order. Minimum, maximum and stored sizes are all 20, so the record is treated as fixed-length.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartPos)]
internal class ChartPosRecord : BiffRecordRaw, IRecordStorage
{
    public const int DefaultRecordSize = 20;
    [FieldLayout(0, 2)]
    private ushort posType;
    /// <summary>
    /// Options starts at 2, so a new record written without changes carries 2 in its options word.
    /// </summary>
    [FieldLayout(2, 2)]
    private ushort options = 2;
    [FieldLayout(4, 4, true)]
    private int x;
    [FieldLayout(8, 4, true)]
    private int y;
    [FieldLayout(12, 4, true)]
    private int width;
    [FieldLayout(16, 4, true)]
    private int height;

    public ushort PosType
    {
        get { return posType; }
        set { posType = value; }
    }

    public ushort Options
    {
        get { return options; }
        set { options = value; }
    }

    public int X
    {
        get { return x; }
        set { x = value; }
    }

    public int Y
    {
        get { return y; }
        set { y = value; }
    }

    public int Width
    {
        get { return width; }
        set { width = value; }
    }

    public int Height
    {
        get { return height; }
        set { height = value; }
    }

    public override int MaximumRecordSize => GetDataSize;
    public int GetDataSize => 20;

    public override int MinimumRecordSize => GetMinSize;
    public int GetMinSize => 20;

    public ChartPosRecord()
    {
    }

    public ChartPosRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartPosRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Reads begin at offsets 0, 2, 4, 8, 12 and 16; the last four-byte read ends at byte 20,
        // matching GetStoreSize, and length is not checked.
        posType = provider.ReadUInt16(offset);
        offset += 2;
        options = provider.ReadUInt16(offset);
        offset += 2;
        x = provider.ReadInt32(offset);
        offset += 4;
        y = provider.ReadInt32(offset);
        offset += 4;
        width = provider.ReadInt32(offset);
        offset += 4;
        height = provider.ReadInt32(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // Setting m_iLength before writing makes the reported length 20 regardless of the field
        // values.
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(offset, posType);
        offset += 2;
        provider.WriteUInt16(offset, options);
        offset += 2;
        provider.WriteInt32(offset, x);
        offset += 4;
        provider.WriteInt32(offset, y);
        offset += 4;
        provider.WriteInt32(offset, width);
        offset += 4;
        provider.WriteInt32(offset, height);
    }

    public override int GetStoreSize(ExcelVersion version) => 20;
}
