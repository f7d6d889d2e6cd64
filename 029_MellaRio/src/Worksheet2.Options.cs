// Written from its callers (for the range and formula writers that reach the sheet through
// Allocator.GetOptions(), the name SheetDataWriter gives it): the sheet's index and name under the names those callers
// give them, as a SheetContext partial gives them for the chart's sheet.
internal partial class Worksheet2
{
    internal int juy()
    {
        return Count();
    }

    internal string jsx()
    {
        return SheetName();
    }
}
