// Written from its callers (the pivot model over Worksheet2: CellRangeScanner.Lookup/.CopyFrom copy a pivot table's cache
// into it, RecordParser4.ReadEmbeddedWorkbook, WorkbookRecordParser, PivotCacheDefinitionReader, EmbeddedChartLoader, PackageLoader and
// WorkbookPackageReader read caches into it or look them up by id, SheetSerializer writes them): the workbook's pivot
// cache list, the ReferenceCollection made over this context (its constructor takes the WorkbookContext).
internal partial class WorkbookContext
{
    private ReferenceCollection pivotCaches;

    internal ReferenceCollection PivotCaches()
    {
        if (pivotCaches == null)
        {
            pivotCaches = new ReferenceCollection(this);
        }
        return pivotCaches;
    }
}
