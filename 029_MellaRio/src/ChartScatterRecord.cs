/*
 * Holds a scatter or bubble chart record of six bytes: a series count, a bubble size type and an
 * options word whose low three bits are also exposed as separate flags. Parsing reads the full
 * options word and then the three bits from it, so Options and the flags agree right after a read.
 * Writing puts the options word down first and the flags over it, so the flag fields decide bits 0
 * to 2 of the stored word.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartScatter)]
internal class ChartScatterRecord : BiffRecordRaw, IRecordStorage
{
    public const int DefaultRecordSize = 6;
    [FieldLayout(0, 2)]
    private ushort seriesCount;
    [FieldLayout(2, 2)]
    private ushort sizeType;
    [FieldLayout(4, 2)]
    private ushort options;
    [FieldLayout(4, 0, TFieldType.Bit)]
    private bool showNegatives;
    [FieldLayout(4, 1, TFieldType.Bit)]
    private bool shadow;
    [FieldLayout(4, 2, TFieldType.Bit)]
    private bool bubble3D;
    public override int MaximumRecordSize => GetFixedSize;
    public int GetFixedSize => 6;
    public override int MinimumRecordSize => GetMinSize;
    public int GetMinSize => 6;

    public ushort SeriesCount
    {
        get { return seriesCount; }
        set { seriesCount = value; }
    }

    public BubbleSizeType BubbleSizeType
    {
        // The raw ushort is cast to BubbleSizeType unchecked, so values the enum does not name
        // pass through unchanged.
        get { return (BubbleSizeType)sizeType; }
        set { sizeType = (ushort)value; }
    }

    public ushort Options
    {
        get { return options; }
        set { options = value; }
    }

    public bool ShowNegatives
    {
        get { return showNegatives; }
        set { showNegatives = value; }
    }

    public bool Shadow
    {
        get { return shadow; }
        set { shadow = value; }
    }

    public bool Bubble3D
    {
        get { return bubble3D; }
        set { bubble3D = value; }
    }

    public ChartScatterRecord()
    {
    }

    public ChartScatterRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartScatterRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        seriesCount = provider.ReadUInt16(offset);
        sizeType = provider.ReadUInt16(offset + 2);
        options = provider.ReadUInt16(offset + 4);
        showNegatives = provider.ReadBit(offset + 4, 0);
        shadow = provider.ReadBit(offset + 4, 1);
        bubble3D = provider.ReadBit(offset + 4, 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, seriesCount);
        provider.WriteUInt16(offset + 2, sizeType);
        provider.WriteUInt16(offset + 4, options);
        // The bits must follow the whole-word write, or that write would undo them; with Options 0
        // and Shadow true, the stored word ends with bit 1 set.
        provider.WriteBit(offset + 4, showNegatives, 0);
        provider.WriteBit(offset + 4, shadow, 1);
        provider.WriteBit(offset + 4, bubble3D, 2);
        m_iLength = 6;
    }

    public override int GetStoreSize(ExcelVersion version) => 6;
}
