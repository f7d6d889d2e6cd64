// Rest of Workbook2 (src/Workbook2.cs): the sheet list's EXTERNSHEET table and sheets under the names the reference callers give them.
using System;

internal partial class Workbook2
{
    // WorkbookContext.GetExternSheets() (= rgr(), as ffa() and GetReferenceTable() here): CellRefCodec reads the
    // entry of a reference index from it.
    internal SheetReferenceTable GetExternSheets()
    {
        return sheets.GetExternSheets();
    }

    // The sheet at an index (WorkbookContext.rgm(index), as fev() = rgl() in another Workbook2 partial): ReferenceCollection
    // takes the sheet names of the self link from it, for each index below Count.
    internal Worksheet2 few(int index)
    {
        return sheets.rgm(index);
    }
}
