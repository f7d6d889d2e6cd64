/// <summary>
/// Holds the active row and column of a selection in a fixed 26-byte record. Parsing reads the two
/// 16-bit values from the start of the body, and writing puts them back, sets the last byte to zero
/// and records a length of 26.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.SelectionInfo)]
internal class SelectionInfoRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw,
                         MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    /// <summary>
    /// Every size this record reports is this fixed 26; activeRow sits at body offset 0 and
    /// activeColumn at offset 2, two bytes each.
    /// </summary>
    private const int DefaultRecordLength = 26; [FieldLayout(0, 2)]
    private ushort activeRow;
    [FieldLayout(2, 2)]
    private ushort activeColumn;
    public SelectionInfoRecord()
    {
    }
    public SelectionInfoRecord(System.IO.Stream stream,
            out int itemSize): base(stream, out itemSize)
    {
    }
    public SelectionInfoRecord(int reserve): base(reserve)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort ActiveRow()
    {
        return activeRow;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetActiveRow(ushort value)
    {
        activeRow = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ushort ActiveColumn()
    {
        return activeColumn;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetActiveColumn(ushort value)
    {
        activeColumn = value;
    }
    /// <summary>
    /// Minimum and maximum sizes are both 26, matching GetStoreSize.
    /// </summary>
    public override int MaximumRecordSize => __n4e07408562bedb8b60ce05c1();
    [System.Runtime.CompilerServices.SpecialName]
    public int __n4e07408562bedb8b60ce05c1()
    {
        return 26;
    }
    public override int MinimumRecordSize => RecordSize();
    [System.Runtime.CompilerServices.SpecialName]
    public int RecordSize()
    {
        return 26;
    }
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                   int offset,
                   int length,
                   MellaRio.ExcelVersion version)
    {
        // Only the first four bytes are read; bytes 4 to 25 are left unparsed.
        activeRow = provider.ReadUInt16(offset);
        activeColumn = provider.ReadUInt16(offset +
                             2);
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                       int offset,
                       MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset,
                       activeRow);
        provider.WriteUInt16(offset +
                        2,
                       activeColumn);
        // Offset 25 is the last of the 26 body bytes.
        provider.WriteByte(offset +
                      25,
                     0);
        m_iLength = 26;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 26;
    }
}
