/*
 * Holds a 20-byte chart format record made of four signed 32-bit coordinates, a 16-bit flags word
 * whose bit 0 is mirrored in autoSize, and a 16-bit style. ParseStructure fills the fields from a
 * DataProvider starting at a given offset. InfillInternalData writes them back in the same order
 * and sets m_iLength. Every size member reports 20, and IsSameAs compares only the flags word and
 * autoSize.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartChartFormat)]
[CLSCompliant(false)]
internal class ChartFormatRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// 20 = 4 coordinates × 4 bytes + 2 bytes of flags + 2 bytes of style, matching the offsets the
    /// read and write methods step through.
    /// </summary>
    private const int DataSize = 20;
    [FieldLayout(0, 4, true)]
    private int left;
    [FieldLayout(4, 4, true)]
    private int top;
    [FieldLayout(8, 4, true)]
    private int right;
    [FieldLayout(12, 4, true)]
    private int bottom;
    [FieldLayout(16, 2)]
    private ushort flags;
    /// <summary>
    /// Shares offset 16 with flags as bit 0 of that word, stored separately so it can be read and
    /// set on its own.
    /// </summary>
    [FieldLayout(16, 0, TFieldType.Bit)]
    private bool autoSize;
    [FieldLayout(18, 2)]
    private ushort style;
    public int Left
    {
        get { return left; }
    }
    public int Top
    {
        get { return top; }
    }
    public int Right
    {
        get { return right; }
    }
    public int Bottom
    {
        get { return bottom; }
    }
    public ushort Flags
    {
        get { return flags; }
    }
    public bool AutoSize
    {
        get { return autoSize; }
        set { autoSize = value; }
    }
    public ushort Style
    {
        get { return style; }
        set
        {
            if (value != style)
            {
                style = value;
            }
        }
    }
    public ChartFormatRecord()
    {
    }
    public ChartFormatRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }
    public ChartFormatRecord(int itemSize)
        : base(itemSize)
    {
    }
    public override int MaximumRecordSize => GetDataLength;
    public int GetDataLength
    {
        get { return 20; }
    }
    /// <summary>
    /// The length and version arguments are not used, so exactly 20 bytes are read from offset
    /// whatever length says.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length,
        MellaRio.ExcelVersion version)
    {
        left = provider.ReadInt32(offset);
        offset += 4;
        top = provider.ReadInt32(offset);
        offset += 4;
        right = provider.ReadInt32(offset);
        offset += 4;
        bottom = provider.ReadInt32(offset);
        offset += 4;
        flags = provider.ReadUInt16(offset);
        // Reads bit 0 of the word just loaded into flags without advancing offset, so autoSize and
        // flags describe the same two bytes.
        autoSize = provider.ReadBit(offset, 0);
        offset += 2;
        style = provider.ReadUInt16(offset);
    }
    public override int MinimumRecordSize => GetMinSize;
    public int GetMinSize
    {
        get { return 20; }
    }
    public override void InfillInternalData(DataProvider provider, int offset,
        MellaRio.ExcelVersion version)
    {
        // Before writing, the four coordinates are reset to zero and flags keeps only bit 0, and
        // these stored values change as well as the output; for example, flags 0x0006 becomes 0.
        left = (top = (right = (bottom = 0)));
        flags &= 1;
        m_iLength = GetStoreSize(version);
        provider.WriteInt32(offset, left);
        offset += 4;
        provider.WriteInt32(offset, top);
        offset += 4;
        provider.WriteInt32(offset, right);
        offset += 4;
        provider.WriteInt32(offset, bottom);
        offset += 4;
        provider.WriteUInt16(offset, flags);
        // Overwrites bit 0 of the flags word just written with autoSize, so autoSize takes
        // precedence when the two differ; with flags 0 and autoSize true, the stored word becomes
        // 1.
        provider.WriteBit(offset, autoSize, 0);
        offset += 2;
        provider.WriteUInt16(offset, style);
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 20;
    }
    /// <summary>
    /// Coordinates and style take no part in the comparison, and other's fields are read directly,
    /// so it must not be null.
    /// </summary>
    internal bool IsSameAs(ChartFormatRecord other)
    {
        if (flags == other.flags)
        {
            return autoSize == other.autoSize;
        }
        return false;
    }
}
