// Written from its callers (for ItemCursor and CellRecord7): IndexOfOrAdd is the find-or-add of a differential
// format, its index returned (adrw), as the twins SheetCursor.Locate and SheetRegion's copy call it.
internal partial class DifferentialFormatList
{
    internal int IndexOfOrAdd(CellFormat7 format)
    {
        return adrw(format);
    }
}
