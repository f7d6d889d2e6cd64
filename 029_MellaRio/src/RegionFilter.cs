/// <summary>
/// Tests whether a cell lies on one sheet within a rectangle held as first column, first row, last
/// column, last row.
/// </summary>
internal class RegionFilter
{
    public Worksheet2 Target;
    public int[] Bounds;
    public RegionFilter(Worksheet2 sheet, int firstColumn, int firstRow, int lastColumn, int lastRow)
    {
        Target = sheet;
        Bounds = new int[] { firstColumn, firstRow, lastColumn, lastRow };
    }
    public bool Contains(Worksheet2 sheet, int row, int column)
    {
        // The sheet is compared by reference, and the edges count as inside.
        if (sheet != Target || column < Bounds[0] || column > Bounds[2] || row < Bounds[1] || row > Bounds[3])
        {
            return false;
        }
        return true;
    }
}
