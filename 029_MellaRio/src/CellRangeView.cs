/// <summary>
/// Walks a block of cells that may span several sheets, one cell at a time, and hands out
/// single-cell references for the current position or for an offset. Sheets are flattened into
/// columns. Each sheet contributes columnSpan columns, so a column index divided by columnSpan
/// picks the sheet and the remainder picks the column. Reset runs from the constructor and must run
/// again before a fresh walk. MoveNext rewrites the sheets triplet in place as the walk crosses
/// sheets, and Current reads that triplet.
/// </summary>
internal class CellRangeView : ArrayRange
{
    private readonly int firstColumn, lastColumn, firstRow, lastRow;
    private readonly int firstSheet, lastSheet, columnSpan;
    private Triplet sheets;
    private int currentSheet, currentColumn, currentRow;

    public CellRangeView(AreaRange range)
    {
        // A null result means the range has no sheet part, so both bounds become -1 and the sheet
        // count still comes out as one.
        sheets = range.abdb();
        if (sheets == null)
        {
            firstSheet = lastSheet = -1;
        }
        else
        {
            firstSheet = sheets.Minor;
            if ((lastSheet = sheets.Build) > firstSheet)
            {
                // A multi-sheet range keeps a new triplet pinned to a single sheet, whose Minor
                // and Build fields Reset and MoveNext later rewrite.
                sheets = new Triplet(sheets.Major, (ushort)firstSheet, (ushort)firstSheet);
            }
        }

        firstColumn = range.abdc();
        lastColumn = range.abdi();
        firstRow = range.abdf();
        lastRow = range.abdk();
        columnSpan = lastColumn - firstColumn + 1;

        Reset();
    }

    /// <summary>
    /// Example: sheets 2 to 4 and columns 3 to 5 give a columnSpan of 3 and 3 * 3 = 9 flattened
    /// columns.
    /// </summary>
    public int ColumnCount { get { return (lastSheet - firstSheet + 1) * columnSpan; } }

    public int RowCount { get { return lastRow - firstRow + 1; } }

    public int TotalCellCount { get { return ColumnCount * RowCount; } }

    public bool IsSingleCell
    {
        get { return firstColumn == lastColumn && firstRow == lastRow && lastSheet == firstSheet; }
    }

    public Expression GetOffsetRange(int column, int row)
    {
        Triplet offsetSheets = sheets;
        ushort sheet;

        // A single column on a single sheet, or a single row, ignores the requested offset, so
        // every index maps back to that one cell.
        if (columnSpan == 1 && lastSheet == firstSheet) column = 0;

        if (firstRow == lastRow) row = 0;

        if (firstSheet < lastSheet)
        {
            // Example with sheets 2 to 4 and a columnSpan of 3: column 7 gives sheet 2 + 7 / 3 = 4
            // and column offset 7 % 3 = 1.
            if (column < columnSpan) { sheet = (ushort)firstSheet; }
            else { sheet = (ushort)(firstSheet + column / columnSpan); column %= columnSpan; }

            offsetSheets = new Triplet(sheets.Major, sheet, sheet);
        }

        return new AreaPtg2(new AreaRange(offsetSheets, firstColumn + column, firstRow + row, firstColumn + column, firstRow + row));
    }

    public SlotKind ViewKind
    {
        get { return SlotKind.Area; }
    }

    public void Reset()
    {
        currentSheet = firstSheet;
        currentColumn = firstColumn;
        // Starts one row before the first, so the first MoveNext lands on firstRow.
        currentRow = firstRow - 1;

        if (firstSheet < lastSheet)
            sheets.Minor = sheets.Build = (ushort)firstSheet;
    }

    public bool MoveTo(int column, int row)
    {
        currentSheet = firstSheet +	// sheet
			column /
			columnSpan;
        currentColumn = firstColumn +	// column
			column %
			columnSpan;
        currentRow = firstRow +	// row
			row;

        // A row past lastRow rolls over to the first row of the next column, and past the last
        // column to the next sheet. False means the position lies beyond the last sheet.
        if (currentRow <= lastRow)
            return true;

        currentColumn++;

        if (currentColumn > lastColumn)
        {
            currentSheet++;

            if (currentSheet > lastSheet)
                return false;

            currentColumn = firstColumn;
        }

        currentRow = firstRow;

        return true;
    }

    public bool MoveNext()
    {
        if (currentSheet > lastSheet)
            return false;

        // Rows advance fastest, then columns, then sheets.
        if (currentColumn <= lastColumn)
        {
            if (currentRow < lastRow)
            {
                currentRow++;
                return true;
            }

            currentColumn++;

            if (currentColumn <= lastColumn)
            {
                currentRow = firstRow;
                return true;
            }
        }

        currentSheet++;

        if (currentSheet > lastSheet)
            return false;

        // Points the shared triplet at the new sheet, so Current returns cells on it.
        if (firstSheet < lastSheet)
            sheets.Minor = sheets.Build = (ushort)currentSheet;

        currentColumn = firstColumn;
        currentRow = firstRow;

        return true;
    }

    public Expression Current
    {
        get { return new AreaPtg2(new AreaRange(sheets, currentColumn, currentRow, currentColumn, currentRow)); }
    }

    /// <summary>
    /// The flattened column position across sheets, which reverses the split done in MoveTo.
    /// </summary>
    public int CurrentIndex { get { return currentColumn - firstColumn + columnSpan * (currentSheet - firstSheet); } }
    public int CurrentRowOffset { get { return currentRow - firstRow; } }

    public ArrayRange ColumnAt(int column)
    {
        Triplet columnSheets;
        ushort sheet;
        int index;

        // With a single column the view itself is returned, whatever column is asked for.
        if (firstColumn == lastColumn)
            return this;

        if (firstSheet < lastSheet)
        {
            sheet = (ushort)(firstSheet + column / columnSpan);
            columnSheets = new Triplet(sheets.Major, sheet, sheet);
            column %= columnSpan;
        }
        else
        {
            columnSheets = sheets;
        }

        index = firstColumn + column;
        // The new view covers every row of the chosen column.
        return new CellRangeView(new AreaRange(columnSheets, index, firstRow, index, lastRow));
    }

    public ArrayRange RowAt(int row)
    {
        Triplet rowSheets;
        int index;

        if (firstRow == lastRow)
            return this;

        // A row keeps every sheet and column, so it still flattens into ColumnCount columns.
        if (firstSheet < lastSheet)
            rowSheets = new Triplet(sheets.Major, (ushort)firstSheet, (ushort)lastSheet);
        else
            rowSheets = sheets;

        index = firstRow + row;
        return new CellRangeView(new AreaRange(rowSheets, firstColumn, index, lastColumn, index));
    }

    public virtual int ColumnOffset { get { return 0; } }
    public virtual int RowOffset { get { return 0; } }

    public virtual int LastCellIndex { get { return ColumnCount - 1; } }
    public virtual int LastRowIndex { get { return RowCount - 1; } }
}
