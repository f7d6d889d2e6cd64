// Written from its callers for MR126 (Worksheet2, RecordCopier, Allocator.10, CacheWriter, CellRecord, ProjectWriter, the
// xlsx conditional-format writers SheetXmlWriter9.8/.9 and reader WorksheetReader6.11): a sheet's conditional-format
// table at an index, the collection's indexer.
internal partial class RowCollection
{
    internal RecordTable amnw(int index)
    {
        return this[index];
    }
}
