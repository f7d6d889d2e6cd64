/// <summary>
/// Represents a record type that carries no body: every size it reports is zero, parsing reads
/// nothing and writing only sets the stored length to zero. Through IValueHolder2 it always offers
/// a null value and discards any value assigned to it.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotEmpty)]
[System.CLSCompliant(false)]
internal class PivotEmptyRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw,
                         IValueHolder2,
                         MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    private const int DefaultRecordLength = 0;
    public PivotEmptyRecord()
    {
    }
    public PivotEmptyRecord(System.IO.Stream stream,
            out int itemSize): base(stream, out itemSize)
    {
    }
    public PivotEmptyRecord(int reserve): base(reserve)
    {
    }
    /// <summary>
    /// Minimum and maximum sizes are both zero, matching GetStoreSize.
    /// </summary>
    public override int MinimumRecordSize => RecordSize();
    [System.Runtime.CompilerServices.SpecialName]
    public int RecordSize()
    {
        return 0;
    }
    public override int MaximumRecordSize => __n5feceb66ffc86f38d952786c();
    [System.Runtime.CompilerServices.SpecialName]
    public int __n5feceb66ffc86f38d952786c()
    {
        return 0;
    }
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                   int offset,
                   int length,
                   MellaRio.ExcelVersion version)
    {
    }
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider,
                       int offset,
                       MellaRio.ExcelVersion version)
    {
        // There is no body to write, so the recorded length is zero whatever the version.
        m_iLength = 0;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 0;
    }
    object
    IValueHolder2.Value
    {
        get { return null; }
        set { }
    }
}
