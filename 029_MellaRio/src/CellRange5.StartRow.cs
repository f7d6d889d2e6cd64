// Rest of CellRange5 (src/CellRange5.CompareTo.cs): the bound names the formula evaluators and range helpers use. The struct
// repeats RangeBounds field for field (Copy/FromCoordinates/Parse/CompareTo); its first field, named firstColumn, takes
// the row (Parse stores ParseCellAddress's row there), so the row names below read firstColumn/lastColumn and the
// column names firstRow/lastRow, as CellRange5.cs's (left out) constructor from RangeBounds does.
internal partial struct CellRange5
{
    internal int afra { get { return firstColumn; } set { firstColumn = value; } }

    internal int afrb { get { return lastColumn; } set { lastColumn = value; } }

    internal int afrc { get { return firstRow; } set { firstRow = value; } }

    internal int afrd { get { return lastRow; } set { lastRow = value; } }

    public int StartRow { get { return firstColumn; } set { firstColumn = value; } }

    public int EndRow { get { return lastColumn; } set { lastColumn = value; } }

    public int StartCol { get { return firstRow; } set { firstRow = value; } }

    public int EndCol { get { return lastRow; } set { lastRow = value; } }
}
