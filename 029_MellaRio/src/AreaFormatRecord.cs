/*
 * Reads and writes a fixed 16-byte chart area format record holding two RGB colors, a pattern
 * code, an options word with two flag bits, and two palette color indexes. ParseStructure reads
 * the fields from a DataProvider at advancing offsets, and InfillInternalData writes them back in
 * the same order. Colors take three bytes plus a pad byte in the stream and are kept in memory as
 * ARGB integers. ReadColor sets alpha to 255, while the BackgroundColor setter clears the alpha
 * byte.
 */
using System;
using System.Drawing;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;
using MellaRio.Core.Carriers;
using Spire.License;

[RecordType(TBIFFRecord.ChartAreaFormat)]
[CLSCompliant(false)]
internal class AreaFormatRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// 4 + 4 + 2 + 2 + 2 + 2 bytes; serves as the minimum, maximum and stored size alike.
    /// </summary>
    public const int RecordSize = 16;
    [FieldLayout(0, 4, true)]
    private Int32 foregroundColor;
    [FieldLayout(4, 4, true)]
    private Int32 backgroundColor;
    [FieldLayout(8, 2)]
    private UInt16 pattern;
    [FieldLayout(10, 2)]
    private UInt16 options;
    /// <summary>
    /// Shares offset 10 with options as bit 0, so the flag and the options word overlap; new
    /// records start with the flag set.
    /// </summary>
    [FieldLayout(10, 0, TFieldType.Bit)]
    private bool isAutomatic = true;
    [FieldLayout(10, 1, TFieldType.Bit)]
    private bool isInverted;
    [FieldLayout(12, 2)]
    private UInt16 foregroundIndex;
    [FieldLayout(14, 2)]
    private UInt16 backgroundIndex;

    public Int32 ForegroundArgb
    {
        get { return foregroundColor; }
        set
        {
            if (value != foregroundColor)
                foregroundColor = value;
        }
    }

    public Color BackgroundColor
    {
        get { return PresetColors.ColorFromArgb(backgroundColor); }
        set
        {
            // Masking drops alpha, so Color.Red (0xFFFF0000) is stored as 0x00FF0000, whereas a
            // parsed color carries alpha 0xFF; the comparison below uses the masked form.
            Int32 argb = value.ToArgb() & 0xFFFFFF;
            if (argb != backgroundColor)
                backgroundColor = argb;
        }
    }

    public ExcelPatternType PatternType
    {
        get { return (ExcelPatternType)pattern; }
        set { pattern = (UInt16)value; }
    }

    public UInt16 Options { get { return options; } }

    public ExcelColors ForegroundColorIndex
    {
        get { return (ExcelColors)foregroundIndex; }
        set
        {
            UInt16 index = (UInt16)value;
            if (index != foregroundIndex)
                foregroundIndex = index;
        }
    }

    public ExcelColors BackgroundColorIndex
    {
        get { return (ExcelColors)backgroundIndex; }
        set
        {
            UInt16 index = (UInt16)value;
            if (index != backgroundIndex)
                backgroundIndex = index;
        }
    }

    public bool IsAutomatic
    {
        get { return isAutomatic; }
        set { isAutomatic = value; }
    }

    public bool IsInverted
    {
        get { return isInverted; }
        set { isInverted = value; }
    }

    public override Int32 MinimumRecordSize { get; } = RecordSize;

    public override int MaximumRecordSize => DataSize;
    public Int32 DataSize { get { return RecordSize; } }
    
    public AreaFormatRecord()
    {

    }

    public AreaFormatRecord(Stream stream, out Int32 itemSize) : base(stream, out itemSize)
    {
    }

    public AreaFormatRecord(Int32 reserve) : base(reserve)
    {
        
    }

    public override Int32 GetStoreSize(ExcelVersion version)
    {
        return RecordSize;
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        foregroundColor = ReadColor(provider, ref offset);
        backgroundColor = ReadColor(provider, ref offset);
        pattern = provider.ReadUInt16(offset);
        offset += 2;
        options = provider.ReadUInt16(offset);

        // Both flags are read from the same word just stored in options, without advancing the
        // offset.
        isAutomatic = provider.ReadBit(offset, 0);

        isInverted = provider.ReadBit(offset, 1);


        offset += 2;
        foregroundIndex = provider.ReadUInt16(offset);
        offset += 2;
        backgroundIndex = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // Keeps only bits 0 and 1 of options, e.g. 0x0007 becomes 0x0003. The flag bits written
        // next then override those two bits, so with isAutomatic false, bit 0 ends up cleared.
        this.options = (ushort)(this.options & 3);

        // Records the stored length as 16 before writing the fields.
        m_iLength = GetStoreSize(version);
        WriteColor(provider, ref offset, foregroundColor);
        WriteColor(provider, ref offset, backgroundColor);
        provider.WriteUInt16(offset, pattern);
        offset += 2;
        provider.WriteUInt16(offset, options);
        provider.WriteBit(offset, isAutomatic, 0);
        provider.WriteBit(offset, isInverted, 1);
        offset += 2;
        provider.WriteUInt16(offset, foregroundIndex);
        offset += 2;
        provider.WriteUInt16(offset, backgroundIndex);
    }

    /// <summary>
    /// Consumes four bytes (R, G, B and an ignored fourth byte) and advances offset past all four.
    /// </summary>
    private Int32 ReadColor(DataProvider provider, ref Int32 offset)
    {
        Byte r = provider.ReadByte(offset++), g = provider.ReadByte(offset++), b = provider.ReadByte(offset++);
        offset++;
        return Color.FromArgb(255, r, g, b).ToArgb();
    }

    private void WriteColor(DataProvider provider, ref Int32 offset, Int32 argb)
    {
        Color color = PresetColors.ColorFromArgb(argb);
        provider.WriteByte(offset++, color.R);
        provider.WriteByte(offset++, color.G);
        provider.WriteByte(offset++, color.B);
        // The fourth byte is always written as zero, whatever alpha the value had.
        provider.WriteByte(offset++, 0);
    }
}
