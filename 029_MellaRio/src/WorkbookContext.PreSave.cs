// Written from its callers: the .xls writer SpreadsheetWriter2 runs two pre-save steps on the context
// before it counts the sheets, as the .xlsx writers do (PackageWriter5.Initialize renumbers the sheets through
// UpdateIndexes, PackageWriter2.Prepare writes the pending formulas back with Workbook2.WriteCells); SerializeState (.ods)
// runs the second. Which of the two names is which is taken from declaration order (rgn next to the sheet look-ups rgm).
internal partial class WorkbookContext
{
    // Numbers each sheet by its position in the list, as the sheet records are written in that order.
    internal void rgn()
    {
        UpdateIndexes();
    }

    // Writes the formulas still pending in the cells back before the cells are saved.
    internal void rgo()
    {
        rgl().WriteCells();
    }
}
