// Rest of Workbook2 (src/Workbook2.cs), written from its callers: the names the other renderings of the callers give
// to the workbook options, the sheet list (WorkbookContext) and its sheet count.
using System;

internal partial class Workbook2
{
    internal WorkbookOptions2 adat()
    {
        return options;
    }

    internal WorkbookContext adbc()
    {
        return sheets;
    }

    internal int Count
    {
        get { return sheets.Count; }
    }
}
