// Written from its callers (for the token walks of ParsedFormula, FormulaBuilder, RecordPatcher.ReadCellRanges and
// RecordScanner.CollectRanges: klz(context, reference index)): the sheet position a reference (XTI) points at in this workbook, -1
// when it points into another book. The twin walk RecordPatcher.WalkEntries (same 3-D tokens) reads it as kmb(index) ==
// context.rgu() and kma(index); ParsedFormula.IsValidReference tests the book the same way.
internal partial class SheetReferenceTable
{
    internal int klz(WorkbookContext context, int index)
    {
        if (kmb(index) != context.rgu())
            return -1;
        return kma(index);
    }
}
