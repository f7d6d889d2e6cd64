// Written from its callers: the chart's list of records kept whole as the BIFF chart reader
// (SpreadsheetRecordReader) reads them (MS-XLS HeaderFooter 0x89C and CrtMlFrt 0x89E, each with its 4-byte header) to be
// given back as they are: the PendingItems list of the chart (SheetContext.cs), made on first use; and whether the chart
// is made outside a load, which the walls (ThemedPanel) test before they take their light gray default, as the twin chart
// model SheetModel (Worksheet2.2.cs, out of the build) keeps it (isEnabled = !Workbook.GetSettings().IsLoading()).
using System.Collections;

internal partial class SheetContext
{
    internal ArrayList ptg()
    {
        if (PendingItems == null)
            PendingItems = new ArrayList();
        return PendingItems;
    }

    internal bool HasObjectKind()
    {
        return !Workbook.GetSettings().IsLoading();
    }
}
