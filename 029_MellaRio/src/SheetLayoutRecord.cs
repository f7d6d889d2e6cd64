/*
 * Holds a fixed 20-byte record of six fields. ParseStructure reads them at offsets 0, 2, 6, 10, 12
 * and 16 from the given start. InfillInternalData writes the same layout back and sets the stored
 * length to 20. The minimum, maximum, default and store sizes all report 20, whatever the
 * ExcelVersion.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.SheetLayout)]
[CLSCompliant(false)]
internal class SheetLayoutRecord : BiffRecordRaw, IRecordStorage
{
    public const int RecordSize = 20;
    [FieldLayout(0, 2, true)]
    private short flags;
    [FieldLayout(2, 4, true)]
    private int width;
    [FieldLayout(6, 4, true)]
    private int height;
    [FieldLayout(10, 2, true)]
    private short scale;
    [FieldLayout(16, 4, true)]
    private int reserved;
    /// <summary>
    /// Declared after reserved, but by offset itemSize sits at 12 and reserved at 16, matching the
    /// order used by ParseStructure and InfillInternalData; its default of 20 equals the record
    /// size.
    /// </summary>
    [FieldLayout(12, 4, true)]
    private int itemSize = 20;
    public SheetLayoutRecord()
    {
        // A new record starts with the inherited TypeCode value in its first field; the other
        // constructors leave that to the base class.
        flags = (short)TypeCode;
    }
    public SheetLayoutRecord(Stream A_0, out int A_1) : base(A_0, out A_1)
    {
    }
    public SheetLayoutRecord(int A_0) : base(A_0)
    {
    }
    public short Flags
    {
        get { return flags; }
        set { flags = value; }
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
    public short Scale
    {
        get { return scale; }
        set { scale = value; }
    }
    public int ItemSize
    {
        get { return itemSize; }
        set { itemSize = value; }
    }
    public int Reserved
    {
        get { return reserved; }
        set { reserved = value; }
    }
    public override int MinimumRecordSize => MinRecordLength;
    public int MinRecordLength
    {
        get { return 20; }
    }
    public override int MaximumRecordSize => MaxRecordLength;
    public int MaxRecordLength
    {
        get { return 20; }
    }
    public int DefaultRecordLength
    {
        get { return 20; }
    }
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
    {
        // Offsets follow field widths: the 2-byte flags end at 2, the 4-byte width at 6, the
        // 4-byte height at 10 and the 2-byte scale at 12.
        flags = A_0.ReadInt16(A_1);
        width = A_0.ReadInt32(A_1 + 2);
        height = A_0.ReadInt32(A_1 + 6);
        scale = A_0.ReadInt16(A_1 + 10);
        itemSize = A_0.ReadInt32(A_1 + 12);
        reserved = A_0.ReadInt32(A_1 + 16);
    }
    public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
    {
        A_0.WriteInt16(A_1, flags);
        A_0.WriteInt32(A_1 + 2, width);
        A_0.WriteInt32(A_1 + 6, height);
        A_0.WriteInt16(A_1 + 10, scale);
        A_0.WriteInt32(A_1 + 12, itemSize);
        A_0.WriteInt32(A_1 + 16, reserved);
        // The length is always set to 20, matching the fixed layout above.
        m_iLength = 20;
    }
    public override int GetStoreSize(ExcelVersion A_0)
    {
        return 20;
    }
}
