// Written from its caller (for PivotCache2.ResolveSource): the table (SheetRegion) a pivot cache source
// names, looked up by name in each sheet's region list (RecordList8.FindByName, names compared without case), or null.
internal partial class WorkbookContext
{
    internal SheetRegion FindRegion(string name)
    {
        foreach (Worksheet2 sheet in sheets)
        {
            SheetRegion region = sheet.jwh().FindByName(name);
            if (region != null)
            {
                return region;
            }
        }
        return null;
    }
}
