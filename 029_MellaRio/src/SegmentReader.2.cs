internal partial class SegmentReader
{
    internal byte[] Data;
    internal FormulaRecord2 Source;
    internal MellaRio.Core.Spreadsheet.Collections.RecordCollection3 records;
    internal FlagRecordWriter binaryData;
    internal int Id;
    internal int State;
    internal SegmentReader(int id, FormulaRecord2 source, int state)
    {
        // State stays -1 unless a branch below assigns it, so IsValid reports false for tokens 2
        // to 4 and for any other token whose ParsedFormula returns null.
        this.State = -1;
        this.Id = id;
        this.Source = source;
        switch (source.Token)
        {
            // Tokens 0 and 1 take the given state without parsing a formula, so Data stays null
            // for them.
            case (TokenKind)0:
            case (TokenKind)1:
                this.LoadRecords();
                this.State = state;
                return;
            case (TokenKind)2:
            case (TokenKind)3:
            case (TokenKind)4:
                return;
        }
        this.LoadRecords();
        this.Data = source.ParsedFormula();
        if (this.Data != null)
        {
            this.State = state;
        }
    }
    internal bool IsValid()
    {
        // Only states 0, 1 and 2 count as valid; the constructor's -1 and any value of 3 or more
        // do not.
        if (this.State <= -1)
        {
            return false;
        }
        return this.State < 3;
    }
    internal bool HasMoreData()
    {
        if (this.records != null)
        {
            return true;
        }
        // With no records, tokens 0 and 1 report no more data, while every other token reports
        // more.
        switch (this.Source.Token)
        {
            case (TokenKind)0:
            case (TokenKind)1:
                return false;
        }
        return true;
    }
    internal int GetSerializedSize()
    {
        int size = 4;
        if (this.binaryData != null)
        {
            size += this.binaryData.Size();
        }
        if (this.records != null)
        {
            size += 8 + SizeEncoder.MeasureItems(this.records);
        }
        // If nothing was added beyond the 4-byte base, 6 is returned. For example, records that
        // measure 20 with a writer of size 0 give 4 + 0 + 8 + 20 = 32.
        if (size > 4)
        {
            return size;
        }
        return 6;
    }
    private void LoadRecords()
    {
        if (this.Source.Layout == null)
        {
            return;
        }
        this.binaryData = new FlagRecordWriter(this.Source.Layout);
        this.records = new MellaRio.Core.Spreadsheet.Collections.RecordCollection3();
        this.records.PopulateFrom(this.Source.Layout);
        // An empty collection is dropped so that HasMoreData and GetSerializedSize treat it as
        // absent, while binaryData stays assigned.
        if (this.records.Count < 1)
        {
            this.records = null;
        }
    }
}
