// Written from its caller: PackageWriter5.Initialize renumbers the sheets before it builds the sheet
// parts, which find a sheet by its position (Worksheet2.Count()); the same renumbering Workbook2's save step does.
internal partial class WorkbookContext
{
    internal void UpdateIndexes()
    {
        for (int i = 0; i < Count; i++)
        {
            GetSheet(i).SetCount(i);
        }
    }
}
