[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PageItemIndexes)]
internal partial class PageItemIndexesRecord : RawDataRecord
{
    public PageItemIndexesRecord()
    {
    }
    public PageItemIndexesRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }
    public PageItemIndexesRecord(int iReserve) : base(iReserve)
    {
    }

    public ushort[] Indexes()
    {
        return ahbs;
    }
    public void SetIndexes(ushort[] value)
    {
        // Null is rejected because InfillInternalData reads the array's Length.
        if (value == null)
            throw new System.ArgumentNullException("value");

        ahbs = value;
    }

    public override void AfterDataLoaded()
    {
        // Each index takes two bytes, so a 6-byte body gives 3 indexes. BlockCopy copies the bytes
        // in the machine's own byte order.
        int iCount = m_iLength / 2;
        ahbs = new ushort[iCount];

        System.Buffer.BlockCopy(eqs, 0, ahbs, 0, m_iLength);
    }
    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        // This undoes AfterDataLoaded: the raw buffer is rebuilt at two bytes for each index.
        int iByteCount = ahbs.Length * 2;
        eqs = new byte[iByteCount];

        System.Buffer.BlockCopy(ahbs, 0, eqs, 0, iByteCount);
    }
}
