// Written from its callers (Worksheet2, CellFinder, WorkbookWriter, WorksheetReader7/8, SheetXmlWriter6): the
// entry (CellEntry2) at an index of the collection (CellRangeCollection2.Cells.cs), its indexer.
internal partial class CellRangeCollection2
{
    internal CellEntry2 EntryAt(int index)
    {
        return this[index];
    }
}
