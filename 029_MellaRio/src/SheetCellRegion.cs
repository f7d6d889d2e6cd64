/// <summary>
/// A cell region over the rows of a sheet.
/// </summary>
internal class SheetCellRegion : CellRegion
{
    /// <summary>
    /// The rows the cells are taken from.
    /// </summary>
    internal IRowCollection Sheet;
    /// <summary>
    /// Initializes a new instance of the <see cref="SheetCellRegion"/> class.
    /// </summary>
    /// <param name="ps">The range.</param>
    /// <param name="pb">The rows.</param>
    internal SheetCellRegion(RangeBounds ps, IRowCollection pb) : base(ps) { Sheet = pb; }
}
