/// <summary>
/// Represents a record that carries no body: parsing reads nothing, writing only sets the stored
/// length to zero, and the reported minimum and store sizes are zero.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.WriteProtection)]
[System.CLSCompliant(false)]
internal class WriteProtectionRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw,
                         MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    private const int DefaultRecordLength = 0;
    public WriteProtectionRecord()
    {
    }
    public WriteProtectionRecord(System.IO.Stream stream,
            out int itemSize): base(stream, out itemSize)
    {
    }
    public WriteProtectionRecord(int reserve): base(reserve)
    {
    }
    /// <summary>
    /// Only the minimum is set to zero here; the inherited MaximumRecordSize applies because it is
    /// not overridden.
    /// </summary>
    public override int MinimumRecordSize => __n5feceb66ffc86f38d952786c();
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
        // With no fields there is nothing to write, and zero keeps m_iLength equal to
        // GetStoreSize.
        m_iLength = 0;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 0;
    }
}
