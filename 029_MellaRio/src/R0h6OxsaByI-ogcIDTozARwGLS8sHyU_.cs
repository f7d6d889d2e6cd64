internal partial class RangeCursor : IRowCollection
{
    /// <summary>
    /// The bounds are inclusive. Rows and columns are absolute indexes that the constructor copies
    /// from the range.
    /// </summary>
    private readonly int firstRow;
    private readonly int lastRow;
    private readonly int firstColumn;
    private readonly int lastColumn;
    /// <summary>
    /// This is the inclusive sheet span. Both ends stay -1 when the range has no address, so the
    /// sheet count still computes as one.
    /// </summary>
    private readonly int firstSheet;
    private readonly int lastSheet;
    /// <summary>
    /// This is the row count of one sheet. Locate, MoveTo, Start and Slice split a flat row index
    /// into a sheet and a row by dividing by this value and taking the remainder.
    /// </summary>
    private readonly int rowsPerSheet;
    /// <summary>
    /// Current builds its result from this address. When the range spans several sheets, Reset,
    /// MoveTo and MoveNext overwrite both of its sheet fields with the sheet being visited.
    /// </summary>
    private CellAddress address;
    private int sheetIndex;
    private int rowIndex;
    private int colIndex;

    public RangeCursor(CellRange3 range)
    {
        this.address = range.Key();
        if (this.address == null)
        {
            this.firstSheet = -1;
            this.lastSheet = -1;
        }
        else
        {
            this.firstSheet = this.address.RowIndex;
            this.lastSheet = this.address.SheetIndex;
            // For a multi-sheet range, a new address pinned to the first sheet is built here, so
            // the later in-place sheet updates act on this new object.
            if (this.lastSheet > this.firstSheet)
            {
                this.address = new CellAddress(this.address.ColumnIndex, (ushort)this.firstSheet, (ushort)this.firstSheet);
            }
        }
        this.firstRow = range.FirstRow();
        this.lastRow = range.LastRow();
        this.firstColumn = range.FirstColumn();
        this.lastColumn = range.LastColumn();
        this.rowsPerSheet = this.lastRow - this.firstRow + 1;
        this.Reset();
    }

    public int TotalRows()
    {
        // Rows 2..3 on sheets 0..1 give 2 × 2 = 4 flat rows.
        return this.rowsPerSheet * (this.lastSheet - this.firstSheet + 1);
    }

    public int RowCount()
    {
        // Returns the number of columns in the inclusive span.
        return this.lastColumn - this.firstColumn + 1;
    }

    public int Rank()
    {
        // With 4 flat rows and columns 5..6, this gives 4 × 2 = 8 cells.
        return this.TotalRows() * this.RowCount();
    }

    public bool IsComplete()
    {
        // True only for a single cell on a single sheet.
        return this.firstColumn == this.lastColumn && this.firstRow == this.lastRow && this.lastSheet == this.firstSheet;
    }

    public IRangeFormatter Locate(int row, int column)
    {
        CellAddress cellAddress = this.address;
        // A single-row range on one sheet, or a single-column range, collapses any requested index
        // on that axis to 0, so every index maps to the same row or column.
        if (this.rowsPerSheet == 1 && this.lastSheet == this.firstSheet)
        {
            row = 0;
        }
        if (this.firstColumn == this.lastColumn)
        {
            column = 0;
        }
        // Take rows 2..3, columns 5..6 and sheets 0..1. Locate(3, 1) picks sheet 0 + 3 / 2 = 1 and
        // row 3 % 2 = 1, giving the cell at row 3, column 6 on sheet 1. A row below rowsPerSheet
        // stays on the first sheet.
        if (this.firstSheet < this.lastSheet)
        {
            ushort sheet;
            if (row >= this.rowsPerSheet)
            {
                sheet = (ushort)(this.firstSheet + row / this.rowsPerSheet);
                row = row % this.rowsPerSheet;
            }
            else
            {
                sheet = (ushort)this.firstSheet;
            }
            cellAddress = new CellAddress(this.address.ColumnIndex, sheet, sheet);
        }
        // Each call returns a new single-cell reference and leaves the cursor's position
        // unchanged.
        return new AreaReferenceToken(new CellRange3(cellAddress, this.firstRow + row, this.firstColumn + column, this.firstRow + row, this.firstColumn + column));
    }

    public SlotKind Kind()
    {
        return SlotKind.Area;
    }

    public void Reset()
    {
        this.sheetIndex = this.firstSheet;
        this.rowIndex = this.firstRow;
        // Starting one before the first column means the first MoveNext lands on the first cell.
        this.colIndex = this.firstColumn - 1;
        if (this.firstSheet < this.lastSheet)
        {
            ushort sheet = (ushort)this.firstSheet;
            this.address.SheetIndex = sheet;
            this.address.RowIndex = sheet;
        }
    }

    public bool MoveTo(int row, int column)
    {
        // The row is a flat index across sheets, as in Locate, and the column is an offset from
        // firstColumn. A column past lastColumn wraps to the first column of the next row, or of
        // the next sheet. False is returned only when no sheet is left.
        this.sheetIndex = this.firstSheet + row / this.rowsPerSheet;
        this.rowIndex = this.firstRow + row % this.rowsPerSheet;
        this.colIndex = this.firstColumn + column;
        if (this.colIndex > this.lastColumn)
        {
            this.rowIndex++;
            if (this.rowIndex > this.lastRow)
            {
                this.sheetIndex++;
                if (this.sheetIndex > this.lastSheet)
                {
                    return false;
                }
                this.rowIndex = this.firstRow;
            }
            this.colIndex = this.firstColumn;
        }
        if (this.firstSheet < this.lastSheet)
        {
            ushort sheet = (ushort)this.sheetIndex;
            this.address.SheetIndex = sheet;
            this.address.RowIndex = sheet;
        }
        return true;
    }

    public bool MoveNext()
    {
        // Cells are visited column within row, row within sheet, then sheet. Once sheetIndex
        // passes lastSheet, every later call returns false until Reset or MoveTo moves the cursor
        // back.
        if (this.sheetIndex > this.lastSheet)
        {
            return false;
        }
        if (this.rowIndex <= this.lastRow)
        {
            if (this.colIndex < this.lastColumn)
            {
                this.colIndex++;
                return true;
            }
            this.rowIndex++;
            if (this.rowIndex <= this.lastRow)
            {
                this.colIndex = this.firstColumn;
                return true;
            }
        }
        // This is reached when the current sheet's last row is done. The shared address is moved
        // to the new sheet before Current reads it.
        this.sheetIndex++;
        if (this.sheetIndex > this.lastSheet)
        {
            return false;
        }
        if (this.firstSheet < this.lastSheet)
        {
            ushort sheet = (ushort)this.sheetIndex;
            this.address.SheetIndex = sheet;
            this.address.RowIndex = sheet;
        }
        this.rowIndex = this.firstRow;
        this.colIndex = this.firstColumn;
        return true;
    }

    public IRangeFormatter Current()
    {
        return new AreaReferenceToken(new CellRange3(this.address, this.rowIndex, this.colIndex, this.rowIndex, this.colIndex));
    }

    public int Start()
    {
        // Gives the flat row of the current cell, counting the rows of earlier sheets. With the
        // example bounds, row 3 on sheet 1 gives 1 + 2 × 1 = 3.
        return this.rowIndex - this.firstRow + this.rowsPerSheet * (this.sheetIndex - this.firstSheet);
    }

    public int End()
    {
        // Gives the column offset from firstColumn, so the first column is 0.
        return this.colIndex - this.firstColumn;
    }

    public IRowCollection Slice(int row)
    {
        // A single-row range on one sheet is already its own slice, so the row argument is ignored.
        if (this.firstRow == this.lastRow && this.firstSheet == this.lastSheet)
        {
            return this;
        }
        // The flat row is mapped to a sheet and a row as in Locate. The result is a new cursor
        // over that one row, covering all columns.
        CellAddress cellAddress;
        if (this.firstSheet < this.lastSheet)
        {
            ushort sheet = (ushort)(this.firstSheet + row / this.rowsPerSheet);
            cellAddress = new CellAddress(this.address.ColumnIndex, sheet, sheet);
            row = row % this.rowsPerSheet;
        }
        else
        {
            cellAddress = this.address;
        }
        int sliceRow = this.firstRow + row;
        return new RangeCursor(new CellRange3(cellAddress, sliceRow, this.firstColumn, sliceRow, this.lastColumn));
    }

    public IRowCollection Trim(int column)
    {
        if (this.firstColumn == this.lastColumn)
        {
            return this;
        }
        CellAddress cellAddress;
        if (this.firstSheet < this.lastSheet)
        {
            // The result covers every row and sheet of this range, but only the one column at the
            // given offset.
            cellAddress = new CellAddress(this.address.ColumnIndex, (ushort)this.firstSheet, (ushort)this.lastSheet);
        }
        else
        {
            cellAddress = this.address;
        }
        int trimColumn = this.firstColumn + column;
        return new RangeCursor(new CellRange3(cellAddress, this.firstRow, trimColumn, this.lastRow, trimColumn));
    }

    public virtual int PreviousIndex()
    {
        // PreviousIndex and NextIndex return 0 here. FirstIndex and LastIndex return the last
        // valid flat row and the last valid column offset.
        return 0;
    }

    public virtual int NextIndex()
    {
        return 0;
    }

    public virtual int FirstIndex()
    {
        return this.TotalRows() - 1;
    }

    public virtual int LastIndex()
    {
        return this.RowCount() - 1;
    }
}

/// <summary>
/// This base serves cursors whose cells come from the subclass's Locate, where a null result marks
/// an empty slot that iteration skips. Here rowIndex and colIndex are zero-based offsets, not
/// absolute indexes.
/// </summary>
internal abstract class SparseRangeBase : IRowCollection
{
    protected int blockRows;
    protected int blockCols;
    protected int rowIndex;
    /// <summary>
    /// Starting at -1 means the first MoveNext tests column 0.
    /// </summary>
    protected int colIndex = -1;
    /// <summary>
    /// Holds the last non-null result of Locate, which Current returns.
    /// </summary>
    protected IRangeFormatter currentBlock;

    public abstract IRangeFormatter Locate(int row, int column);

    public abstract SlotKind Kind();

    public abstract IRowCollection Slice(int row);

    public abstract IRowCollection Trim(int column);

    public int TotalRows()
    {
        return this.blockRows;
    }

    public int RowCount()
    {
        return this.blockCols;
    }

    public int Rank()
    {
        return this.blockRows * this.blockCols;
    }

    public bool IsComplete()
    {
        // True only for a block of one row and one column.
        return this.blockRows == 1 && this.blockCols == 1;
    }

    public virtual void Reset()
    {
        this.rowIndex = 0;
        this.colIndex = -1;
    }

    public virtual bool MoveTo(int row, int column)
    {
        // Placing the cursor just before the given column makes MoveNext test that cell first,
        // then move on to the next filled slot if Locate returns null there. A row at or past
        // blockRows returns false without moving.
        if (row < this.blockRows)
        {
            this.rowIndex = row;
            this.colIndex = column - 1;
            return this.MoveNext();
        }
        return false;
    }

    public virtual bool MoveNext()
    {
        // The scan is row-major and skips each empty slot. Reaching the end of a row resets
        // colIndex to -1 before the next row starts.
        while (this.rowIndex < this.blockRows)
        {
            this.colIndex++;
            while (this.colIndex < this.blockCols)
            {
                this.currentBlock = this.Locate(this.rowIndex, this.colIndex);
                if (this.currentBlock != null)
                {
                    return true;
                }
                this.colIndex++;
            }
            this.rowIndex++;
            this.colIndex = -1;
        }
        return false;
    }

    public IRangeFormatter Current()
    {
        return this.currentBlock;
    }

    public int Start()
    {
        return this.rowIndex;
    }

    public int End()
    {
        return this.colIndex;
    }

    public virtual int PreviousIndex()
    {
        // Both return the last valid offset, so a 3 × 4 block gives 2 and 3.
        return this.TotalRows() - 1;
    }

    public virtual int NextIndex()
    {
        return this.RowCount() - 1;
    }

    public virtual int FirstIndex()
    {
        return this.TotalRows() - 1;
    }

    public virtual int LastIndex()
    {
        return this.RowCount() - 1;
    }
}
