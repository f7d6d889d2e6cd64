/*
 * Holds the body of a chart legend record as a fixed 20-byte layout: four 32-bit position and size
 * values, a position byte, a spacing byte and a 16-bit options word at offset 18. The low six bits
 * of that word are also kept as separate boolean flags. ParseStructure reads every field at the
 * offset given in its FieldLayout attribute, and InfillInternalData writes them back at the same
 * offsets. GetStoreSize and the length set on write are always 20, whatever the version.
 */
using MellaRio;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using TFieldType = MellaRio.Core.Parser.Biff_Records.TFieldType;

[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartLegend)]
internal class ChartLegendRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Body length in bytes: four int32 values fill offsets 0 to 15, two single bytes sit at 16 and
    /// 17, and the options word at 18 and 19 gives 20.
    /// </summary>
    private const int DefaultRecordSize = 20;

    /// <summary>
    /// Signed 32-bit value at offset 0; top, width and height follow at 4, 8 and 12 with the same
    /// encoding.
    /// </summary>
    [FieldLayout(0, 4, true)]
    private int m_iLeft;

    [FieldLayout(4, 4, true)]
    private int m_iTop;

    [FieldLayout(8, 4, true)]
    private int m_iWidth;

    [FieldLayout(12, 4, true)]
    private int m_iHeight;

    /// <summary>
    /// One-byte position code at offset 16; a new record starts at 3, and GetPosition casts it to
    /// LegendPositionType without a range check.
    /// </summary>
    [FieldLayout(16, 1)]
    private byte m_position = 3;

    /// <summary>
    /// One-byte spacing code at offset 17, starting at 1 and cast to LegendSpacingType on read.
    /// </summary>
    [FieldLayout(17, 1)]
    private byte m_spacing = 1;

    /// <summary>
    /// Raw options word; the six flag fields below map to bits 0 through 5 of these same two bytes.
    /// </summary>
    [FieldLayout(18, 2)]
    private ushort m_usOptions;

    /// <summary>
    /// Bit 0; this flag and the next four start as true on a new record, while the overlay flag at
    /// bit 5 starts as false.
    /// </summary>
    [FieldLayout(18, 0, TFieldType.Bit)]
    private bool m_bIncludeInLayout = true;

    [FieldLayout(18, 1, TFieldType.Bit)]
    private bool m_bIsAutoPosition = true;

    [FieldLayout(18, 2, TFieldType.Bit)]
    private bool m_bIsDocked = true;

    [FieldLayout(18, 3, TFieldType.Bit)]
    private bool m_bIsVisible = true;

    [FieldLayout(18, 4, TFieldType.Bit)]
    private bool m_bIsTextWrapped = true;

    [FieldLayout(18, 5, TFieldType.Bit)]
    private bool m_bIsOverlay;

    public int GetLeft()
    {
        return m_iLeft;
    }

    public void SetLeft(int value)
    {
        if (value != m_iLeft)
            m_iLeft = value;
    }

    public int GetTop()
    {
        return m_iTop;
    }

    public void SetTop(int value)
    {
        if (value != m_iTop)
            m_iTop = value;
    }

    public int GetWidth()
    {
        return m_iWidth;
    }

    public void SetWidth(int value)
    {
        if (value != m_iWidth)
            m_iWidth = value;
    }

    public int GetHeight()
    {
        return m_iHeight;
    }

    public void SetHeight(int value)
    {
        if (value != m_iHeight)
            m_iHeight = value;
    }

    /// <summary>
    /// A byte read from a file that matches no named member is still returned, as an unnamed enum
    /// value.
    /// </summary>
    public LegendPositionType GetPosition()
    {
        return (LegendPositionType)m_position;
    }

    /// <summary>
    /// Only the low byte of the enum value is stored.
    /// </summary>
    public void SetPosition(LegendPositionType value)
    {
        m_position = (byte)value;
    }

    public LegendSpacingType GetSpacing()
    {
        return (LegendSpacingType)m_spacing;
    }

    public void SetSpacing(LegendSpacingType value)
    {
        m_spacing = (byte)value;
    }

    public bool GetIncludeInLayout()
    {
        return m_bIncludeInLayout;
    }

    public void SetIncludeInLayout(bool value)
    {
        m_bIncludeInLayout = value;
    }

    public bool GetIsAutoPosition()
    {
        return m_bIsAutoPosition;
    }

    public void SetIsAutoPosition(bool value)
    {
        m_bIsAutoPosition = value;
    }

    public bool GetIsDocked()
    {
        return m_bIsDocked;
    }

    public void SetIsDocked(bool value)
    {
        m_bIsDocked = value;
    }

    public bool GetIsVisible()
    {
        return m_bIsVisible;
    }

    public void SetIsVisible(bool value)
    {
        m_bIsVisible = value;
    }

    public bool GetIsTextWrapped()
    {
        return m_bIsTextWrapped;
    }

    public void SetIsTextWrapped(bool value)
    {
        m_bIsTextWrapped = value;
    }

    public bool GetIsOverlay()
    {
        return m_bIsOverlay;
    }

    public void SetIsOverlay(bool value)
    {
        m_bIsOverlay = value;
    }

    public ChartLegendRecord()
    {
    }

    public ChartLegendRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public ChartLegendRecord(int iReserve) : base(iReserve)
    {
    }

    /// <summary>
    /// Reads only fixed offsets from iOffset, with iLength and version unused, so the provider must
    /// hold at least 20 bytes from there.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        m_iLeft = provider.ReadInt32(iOffset);
        m_iTop = provider.ReadInt32(iOffset + 4);
        m_iWidth = provider.ReadInt32(iOffset + 8);
        m_iHeight = provider.ReadInt32(iOffset + 12);
        m_position = provider.ReadByte(iOffset + 16);
        m_spacing = provider.ReadByte(iOffset + 17);
        // The whole word is kept here, including any bits above 5; the reads below decode bits 0
        // to 5 from the same bytes.
        m_usOptions = provider.ReadUInt16(iOffset + 18);
        m_bIncludeInLayout = provider.ReadBit(iOffset + 18, 0);
        m_bIsAutoPosition = provider.ReadBit(iOffset + 18, 1);
        m_bIsDocked = provider.ReadBit(iOffset + 18, 2);
        m_bIsVisible = provider.ReadBit(iOffset + 18, 3);
        m_bIsTextWrapped = provider.ReadBit(iOffset + 18, 4);
        m_bIsOverlay = provider.ReadBit(iOffset + 18, 5);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        // Masks the word to bits 0 to 5 (63 is binary 111111), so option bits above those read by
        // ParseStructure are dropped from the field itself, not only from this write.
        m_usOptions &= 63;
        provider.WriteInt32(iOffset, m_iLeft);
        provider.WriteInt32(iOffset + 4, m_iTop);
        provider.WriteInt32(iOffset + 8, m_iWidth);
        provider.WriteInt32(iOffset + 12, m_iHeight);
        provider.WriteByte(iOffset + 16, m_position);
        provider.WriteByte(iOffset + 17, m_spacing);
        provider.WriteUInt16(iOffset + 18, m_usOptions);
        // The flags are written after the word, so the stored booleans set the final value of bits
        // 0 to 5.
        provider.WriteBit(iOffset + 18, m_bIncludeInLayout, 0);
        provider.WriteBit(iOffset + 18, m_bIsAutoPosition, 1);
        provider.WriteBit(iOffset + 18, m_bIsDocked, 2);
        provider.WriteBit(iOffset + 18, m_bIsVisible, 3);
        provider.WriteBit(iOffset + 18, m_bIsTextWrapped, 4);
        provider.WriteBit(iOffset + 18, m_bIsOverlay, 5);
        // The length is set to 20 for every version, matching GetStoreSize.
        m_iLength = DefaultRecordSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return DefaultRecordSize;
    }
}
