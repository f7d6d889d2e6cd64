[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RString)]
[System.CLSCompliant(false)]
internal partial class RichTextRecord : BiffRecordBase2, BiffRecord2, IStringValue
{
    public int RowIndex()
    {
        return ahak;
    }
    public void SetRowIndex(int value)
    {
        ahak = value;
    }
    public int ColumnIndex()
    {
        return ahal;
    }
    public void SetColumnIndex(int value)
    {
        ahal = value;
    }
    public ushort Attributes()
    {
        return aham;
    }
    public void SetAttributes(ushort value)
    {
        aham = value;
    }
    public string Text()
    {
        return ahan;
    }
    public void SetText(string value)
    {
        ahan = value;
    }
    public FormatRun[] Runs()
    {
        return ahap;
    }
    public void SetRuns(FormatRun[] value)
    {
        ahap = value;
        // The run count is updated together with the array (0 for null), because ReadFields and
        // WriteFields both loop on that count.
        ahao = (ushort)(value == null ? 0 : value.Length);
    }
    public override int GetMinimumRecordSize()
    {
        return 8;
    }

    public RichTextRecord()
    {
    }
    public RichTextRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }
    public RichTextRecord(int iReserve) : base(iReserve)
    {
    }

    public override void ReadFields()
    {
        // Layout: row at 0, column at 2, attributes at 4, and the string from 6 on; erb moves iPos
        // past the string, so the run count's offset depends on the text.
        ahak = __n6b51d431df5d7f141cbececc(0);
        ahal = __n6b51d431df5d7f141cbececc(2);
        aham = __n6b51d431df5d7f141cbececc(4);
        int iPos = 6;
        ahan = erb(ref iPos);
        ahao = __n6b51d431df5d7f141cbececc(iPos);

        iPos += 2;
        // Each run takes 4 bytes, so the count must fit in the bytes that remain. For example,
        // with a length of 20 and iPos at 12, 8 bytes remain, so 2 runs are allowed and a count of
        // 3 throws.
        if (ahao > (m_iLength - iPos) / 4)
            throw new System.ApplicationException("Wrong record size.");
        ahap = new FormatRun[ahao];
        for (int i = 0; i < ahao; i++)
        {
            ahap[i].ahas = __n6b51d431df5d7f141cbececc(iPos);
            ahap[i].ahat = __n6b51d431df5d7f141cbececc(iPos + 2);

            iPos += 4;
        }
    }
    public override void WriteFields(MellaRio.ExcelVersion version)
    {
        // The length depends on the text and on the run count, so AutoGrowData is turned on before
        // any field is written.
        AutoGrowData = true;
        __n5feceb66ffc86f38d952786c(0, (ushort)ahak);
        __n5feceb66ffc86f38d952786c(2, (ushort)ahal);
        __n5feceb66ffc86f38d952786c(4, aham);

        // m_iLength is used as the write position from here on, and after the run loop it holds
        // the full record length.
        m_iLength = 6;

        __n5feceb66ffc86f38d952786c(ref m_iLength, ahan);
        __n5feceb66ffc86f38d952786c(m_iLength, ahao);
        m_iLength += 2;

        for (int i = 0; i < ahao; i++)
        {
            __n5feceb66ffc86f38d952786c(m_iLength, ahap[i].ahas);
            __n5feceb66ffc86f38d952786c(m_iLength + 2, ahap[i].ahat);

            m_iLength += 4;
        }
    }

    /// <summary>
    /// The string value given out through IStringValue is the record's text.
    /// </summary>
    string IStringValue.__n5feceb66ffc86f38d952786c()
    {
        return Text();
    }
}
