/// <summary>
/// Merged cells collection that only forwards factory and parent to its base.
/// </summary>
internal class WorkbookCell : MergedCellsCollection
{
    public WorkbookCell(ExcelObjectFactory application, object parent) : base(application, parent) { }
}
