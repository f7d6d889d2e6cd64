/// <summary>
/// Stores a two-byte chart-area options word and also keeps its lowest three bits as separate flags
/// for automatic format, fill and position. ParseStructure reads the word and each bit from the
/// same offset. The bool accessors change only the separate flags. InfillInternalData writes the
/// word back and then overwrites bits 0 to 2 from those flags, so on output the bools decide those
/// bits.
/// </summary>
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartArea)]
[System.CLSCompliant(false)]
internal class ChartAreaRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, IChartAreaOptions, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    private const int RecordSize = 2;
    [FieldLayoutAttribute(0, 2)]
    private ushort flags;
    [FieldLayoutAttribute(0, 0, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    private bool autoFormat;
    [FieldLayoutAttribute(0, 1, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    private bool autoFill;
    [FieldLayoutAttribute(0, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    private bool autoPosition;

    [System.Runtime.CompilerServices.SpecialName]
    public ushort Flags()
    {
        // Returns the raw word as last read, or masked to bits 0–2 after a write; the bool setters
        // never update it.
        return flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAutoFormat()
    {
        return autoFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsAutoFormat(bool value)
    {
        autoFormat = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAutoFill()
    {
        return autoFill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsAutoFill(bool value)
    {
        autoFill = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAutoPosition()
    {
        return autoPosition;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsAutoPosition(bool value)
    {
        autoPosition = value;
    }

    public ChartAreaRecord()
    {
    }

    public ChartAreaRecord(System.IO.Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartAreaRecord(int length)
        : base(length)
    {
    }

    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
    {
        // The whole word and its three bits come from the same offset, so they agree right after
        // parsing.
        flags = provider.ReadUInt16(offset);
        autoFormat = provider.ReadBit(offset, 0);
        autoFill = provider.ReadBit(offset, 1);
        autoPosition = provider.ReadBit(offset, 2);
    }

    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // The mask 7 keeps bits 0–2 and clears all higher bits, so flags 0x000F becomes 0x0007
        // before it is written.
        flags &= 7;
        provider.WriteUInt16(offset, flags);
        // The bits are written after the word and override it: with flags 0x0007 and autoFill
        // false, bit 1 is cleared and 0x0005 is stored.
        provider.WriteBit(offset, autoFormat, 0);
        provider.WriteBit(offset, autoFill, 1);
        provider.WriteBit(offset, autoPosition, 2);
        // The length is fixed at 2, matching RecordSize and GetStoreSize for every version.
        m_iLength = 2;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 2;
    }

    /// <summary>
    /// The explicit interface members only forward to the public accessors, so both paths read and
    /// write the same fields.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    bool IChartAreaOptions.IsAutoFill()
    {
        return IsAutoFill();
    }

    [System.Runtime.CompilerServices.SpecialName]
    void IChartAreaOptions.IsAutoFill(bool value)
    {
        IsAutoFill(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    bool IChartAreaOptions.IsAutoFormat()
    {
        return IsAutoFormat();
    }

    [System.Runtime.CompilerServices.SpecialName]
    void IChartAreaOptions.IsAutoFormat(bool value)
    {
        IsAutoFormat(value);
    }
}
