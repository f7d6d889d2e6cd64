// Written from its callers (the pivot cache readers EmbeddedChartLoader, PackageLoader, WorkbookPackageReader,
// RecordParser2, the pivot table model CellRangeScanner/RecordList2/SheetRecord and its writers): the cache's field
// records (SheetRecord, one per cache field), the list PivotCache2 keeps as Fields.
using System.Collections;

internal partial class PivotCache2
{
    internal ArrayList ajng
    {
        get { return Fields; }
        set { Fields = value; }
    }
}
