/// <summary>
/// Presents a rectangular cell block as a grid of wrapped values for formula evaluation. The block
/// can repeat over the index range address.RowIndex to address.SheetIndex, and those copies are
/// stacked downward, so the grid has rowCount rows per index. Locate maps a grid position to one
/// cell, while Trim and Slice return one grid row or column as a new region with the same owner.
/// </summary>
class LinearRegion : SparseRangeBase
{
    FormulaEvaluationCell owner;
    int firstRow;
    int firstColumn;
    int rowCount;
    CellAddress address;

    public LinearRegion(FormulaEvaluationCell cell, CellRange3 range)
    {
        owner = cell;
        firstRow = range.FirstRow();
        firstColumn = range.FirstColumn();
        rowCount = range.LastRow() - firstRow + 1;
        blockCols = range.LastColumn() - firstColumn + 1;

        address = range.Key();
        if (address.RowIndex < address.SheetIndex)
        {
            // For example, rows 5 to 7 over indexes 2 to 4 give rowCount 3 and blockRows 9.
            blockRows = rowCount * (address.SheetIndex - address.RowIndex + 1);
        }
        else
        {
            blockRows = rowCount;
        }
    }

    public override SlotKind Kind
    {
        get { return SlotKind.Region; }
    }

    public override IRangeFormatter Locate(
        int row, int column)
    {
        // A single row or column is repeated: every requested row or column is read from position
        // 0.
        if (blockRows == 1)
        {
            row = 0;
        }

        if (blockCols == 1)
        {
            column = 0;
        }

        int sheetIndex;

        // With rowCount 3 and address.RowIndex 2, grid row 7 reads row 1 of index 4.
        if (row >= rowCount)
        {
            sheetIndex = address.RowIndex + row / rowCount;
            row %= rowCount;
        }
        else
        {
            sheetIndex = address.RowIndex;
        }

        int rowIndex = firstRow + row;
        int columnIndex = firstColumn + column;

        return FormulaHelpers.WrapValue(
            RangeEvaluator.ExtractCellValue(owner.Table, address.ColumnIndex, sheetIndex, rowIndex, columnIndex), owner);
    }

    public override IRowCollection Trim(int index)
    {
        if (blockRows == 1)
        {
            return this;
        }

        CellAddress sliceAddress;

        // In a stacked region the index picks one copy, narrowed to a single-index address, and a
        // row within it.
        if (blockRows > rowCount)
        {
            ushort key = (ushort)(address.RowIndex + index / rowCount);
            sliceAddress = new CellAddress(address.ColumnIndex, key, key);
            index %= rowCount;
        }
        else
        {
            sliceAddress = address;
        }

        int row = firstRow + index;

        return new LinearRegion(
            owner, new CellRange3(sliceAddress, row, firstColumn, row, firstColumn + blockCols - 1));
    }

    public override IRowCollection Slice(int index)
    {
        // A column slice keeps the full address, so it still spans every stacked index.
        if (blockCols == 1)
        {
            return this;
        }

        int column = firstColumn + index;

        return new LinearRegion(
            owner, new CellRange3(
                address, firstRow, column, firstRow + rowCount - 1, column));
    }
}
