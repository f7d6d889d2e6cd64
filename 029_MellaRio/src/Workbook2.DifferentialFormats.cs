// Written from its callers (for the table style elements ItemCursor and the table column CellRecord7):
// the workbook's differential formats (DXF) under the name they give them: the sheet list's list (WorkbookContext.rgy(),
// in a WorkbookContext partial) the styles readers fill and the table region SheetRegion and cursor SheetCursor index,
// the twins of CellRecord7 and EntryCursor.
internal partial class Workbook2
{
    internal DifferentialFormatList DifferentialFormats()
    {
        return sheets.rgy();
    }
}
