/// <summary>
/// Holds a two-byte options word whose bit 0 is exposed as a flag; parsing reads the word and
/// writing stores it with a fixed length of 2.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.UseSelFS)]
[System.CLSCompliant(false)]
internal class UseSelectionFsRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw
{
    private const int DefaultRecordLength = 2;
    [FieldLayout(0, 2)]
    private ushort options;
    [System.Runtime.CompilerServices.SpecialName]
    public bool UseSelFs()
    {
        // Only bit 0 is tested, so options 0x0003 reads as true and 0x0002 as false.
        return (options & 1) == 1;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetUseSelFs(bool value)
    {
        // Replaces the whole word and clears any other bits read from the file, so 0x0003 becomes
        // 0x0001 when set to true.
        options = (ushort)(value ? 1 : 0);
    }
    /// <summary>
    /// Minimum and maximum sizes are both 2, the size of the one field.
    /// </summary>
    public override int MinimumRecordSize => RecordSize();
    [System.Runtime.CompilerServices.SpecialName]
    public int RecordSize()
    {
        return 2;
    }
    public override int MaximumRecordSize => FixedDataSize();
    [System.Runtime.CompilerServices.SpecialName]
    public int FixedDataSize()
    {
        return 2;
    }
    public UseSelectionFsRecord()
    {
    }
    public UseSelectionFsRecord(System.IO.Stream stream,
            out int itemSize): base(stream, out itemSize)
    {
    }
    public UseSelectionFsRecord(int reserve): base(reserve)
    {
    }
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                   int offset,
                   int length,
                   MellaRio.ExcelVersion version)
    {
        options = provider.ReadUInt16(offset);
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                       int offset,
                       MellaRio.ExcelVersion version)
    {
        m_iLength = 2;
        provider.WriteUInt16(offset, options);
    }
}
