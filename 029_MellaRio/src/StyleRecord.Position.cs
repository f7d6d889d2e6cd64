// Written from its callers (for SpreadsheetRecordWriter.WriteFrameRecord): the stream position at which the chart's
// SHTPROPS record (4164) was written, so that the writer can seek back and write it again; the other rendering (TableWriter) sets it
// as it writes the record.
internal partial class StyleRecord
{
    internal long Position;
}
