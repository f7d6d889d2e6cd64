// Written from its callers (Worksheet2, RecordCopier, Allocator.SaveTo, CacheWriter, CellRecord, ProjectWriter, the
// xlsx conditional-format writers SheetXmlWriter9.WriteSheetData/.WriteRows2 and reader WorksheetReader6.ReadRecordTree): a sheet's conditional-format
// table at an index, the collection's indexer; and (Allocator.SaveTo's row copy from another sheet) the tables of the source
// sheet taken over for a band of rows, ApplyRegionChange (the one member over a source collection and three ints).
internal partial class RowCollection
{
    internal RecordTable amnw(int index)
    {
        return this[index];
    }

    internal void amnw(RowCollection source, int from, int to, int count)
    {
        ApplyRegionChange(source, from, to, count);
    }
}
