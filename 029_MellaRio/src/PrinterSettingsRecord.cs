/// <summary>
/// Keeps a printer settings record as raw bytes that are not parsed into fields, reporting them as
/// encrypted and always valid. Its store size is its current length, and cloning copies those bytes
/// into the copy's data store.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PrinterSettings)]
internal class PrinterSettingsRecord : ContinuedRecordBase
{
    protected override bool IsEncrypted
    {
        get { return true; }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsValid()
    {
        return true;
    }
    public PrinterSettingsRecord()
    {
    }
    public override void ParseStructure()
    {
    }
    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        // Gives -1 when the length is at most DEF_RECORD_MAX_SIZE; otherwise the continuation
        // starts at that size.
        ContinueStart = m_iLength <= DEF_RECORD_MAX_SIZE ? -1 : DEF_RECORD_MAX_SIZE;
    }
    public override object Clone()
    {
        PrinterSettingsRecord copy = (PrinterSettingsRecord)(base.Clone());
        // Bytes are copied only from a data store that exists and is not cleared, and the copy's
        // capacity is ensured first so it can hold all m_iLength bytes.
        if (DataStore != null && !DataStore.IsCleared)
        {
            copy.DataStore.EnsureCapacity(m_iLength);
            DataStore.CopyTo(0,
                      copy.DataStore,
                      0,
                      m_iLength);
        }
        return copy;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return m_iLength;
    }
}
