/*
 * Builds, from a Table, one wrapper per row that holds a cell model for each cell. Each model
 * records its horizontal span, vertical span and grid span, plus format attributes copied from the
 * cell, or from the last cell that a merge covers. The constructor runs Calculate, which fills the
 * grid map from the column widths, and then CalculateTableValid, which builds the rows. Drawing
 * code then walks the rows and cells with ResetRowIndex/AdvanceRow and
 * ResetCellIndex/AdvanceToNextCell. The cell walk passes over merge-continuation cells. CurrentRow
 * and CurrentCell return null once the walk runs past the end.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class TableCellBorders
{
    List<float> _WidthArray;
    readonly Table _table;
    readonly bool HasRowBanding;
    readonly bool IsOverlap;
    /// <summary>
    /// Index into _rowsInfo of the row being walked; CurrentRow returns null once it reaches the
    /// row count.
    /// </summary>
    int _RowInfo;
    int _CellIndex;
    bool _hasMergedCells;
    bool _isDirty;
    readonly GridMap _cellsInfo = new GridMap();
    readonly ItemList _rowsInfo = new ItemList();

    internal TableCellBorders(Table table, bool hasRowBanding, bool hasColumnBanding, bool OverLap)
    {
        this._table = table;
        this.HasRowBanding = hasRowBanding;
        this.IsOverlap = OverLap;

        Calculate();
        CalculateTableValid();
    }

    #region 属性

    //用于绘制单个CELL,获取CELL数据
    internal void ResetRowIndex()
    {
        _RowInfo = 0;
    }

    /// <summary>
    /// This does not touch _CellIndex, so call ResetCellIndex after it to start at the new row's
    /// first cell.
    /// </summary>
    internal void AdvanceRow()
    {
        _RowInfo = _RowInfo + 1;
    }

    internal void ResetCellIndex()
    {
        // Starting at -1 lets the first increment in AdvanceToNextCell land on index 0.
        _CellIndex = -1;
        AdvanceToNextCell();
    }

    internal void AdvanceToNextCell()
    {
        // The loop increments at least once and stops at the first cell that continues no merge.
        // If it runs out of cells, _CellIndex ends at the cell count and CurrentCell is null.
        while (true)
        {
            _CellIndex++;
            if (CurrentCell == null) break;

            if (CurrentCell.zwj().HorizontalMerge == CellMerge.Continue
                || CurrentCell.zwj().VerticalMerge == CellMerge.Continue)
                continue;
            break;
        }
    }

    internal int GetColumnWidth(int startIndex)
    {
        return this.GetCellPosition(startIndex, 1);
    }

    /// <summary>
    /// The width is the difference of two grid positions. For example, with positions 0, 100 and
    /// 250, GetCellPosition(0, 2) gives 250 and GetColumnWidth(1) gives 150.
    /// </summary>
    int GetCellPosition(int startIndex, int gridSpan)
    {
        return this.GetGridPosition(startIndex + gridSpan) - this.GetGridPosition(startIndex);
    }

    internal int[] GetColumnWidths()
    {
        // The array has one entry per column, the same count as ColumnCount.
        int[] widths = new int[_cellsInfo.qac() - 1];
        for (int i = 0; i < widths.Length; i++)
        {
            widths[i] = this.GetColumnWidth(i);
        }
        return widths;
    }

    internal int GetGridPosition(int columnIndex)
    {
        return _cellsInfo.qag(columnIndex);
    }

    internal Table Table
    {
        get
        {
            return this._table;
        }
    }

    internal int ColumnCount
    {
        get
        {
            return _cellsInfo.qac() - 1;
        }
    }

    internal int TotalWidth
    {
        get
        {
            return this.GetCellPosition(0, ColumnCount);
        }
    }

    internal TableRowWrapper CurrentRow
    {
        get
        {
            if (_RowInfo >= _rowsInfo.Count) return null;
            return _rowsInfo.abug(_RowInfo);
        }
    }

    internal CellModel CurrentCell
    {
        get
        {
            if (CurrentRow == null) return null;
            if (_CellIndex < CurrentRow.CellCollection.Count)
                return CurrentRow.CellCollection[_CellIndex];
            return null;
        }
    }

    internal List<float> ColumnWidths
    {
        get
        {
            // The list is fetched from the table on first use and then kept, so later table
            // changes are not seen here.
            if (_WidthArray == null)
            {
                _WidthArray = this._table.bzf();
            }
            return _WidthArray;
        }
    }

    internal bool HasMergedCells
    {
        get { return _hasMergedCells; }
    }

    internal bool IsDirty
    {
        get { return _isDirty; }
    }

    internal void SetDirty(bool value)
    {
        _isDirty = value;
    }

    #endregion

    #region 计算原数据

    private void Calculate()
    {
        _cellsInfo.qag();
        // The cast truncates each width, so 72.9 is fed in as 72.
        foreach (float width in ColumnWidths)
        {
            _cellsInfo.qaf((int)width, null);
        }
    }

    private void CalculateTableValid()
    {
        foreach (TableRow row in _table.Rows)
        {
            TableRowWrapper rowInfo = new TableRowWrapper(row.Cells.Count, row);
            _rowsInfo.Add(rowInfo);
            foreach (TableCell cell in row.Cells)
            {
                CellFormat format = cell.CellFormat;
                // Horizontal-continuation cells with a zero point width get no model at all. Other
                // continuation cells still get a model, which AdvanceToNextCell passes over.
                if (format.HorizontalMerge == CellMerge.Continue
                    && format.WidthUnit == WidthUnit2.Point
                    && format.CellWidth == 0f)
                    continue;

                CellModel cellInfo = CellModel.zwj(format, cell);
                rowInfo.CellCollection.Add(cellInfo);
                TableCell rightCell = cell;
                TableCell bottomCell = cell;

                if (format.HorizontalMerge == CellMerge.Start)
                {
                    int columnSpan = 1;
                    TableCell nextCell = (TableCell)cell.NextSibling;
                    // Each following continuation cell adds its GridSpan when that is above 1,
                    // otherwise 1. A start cell followed by continuations with GridSpan 2 and 1
                    // gets a span of 1 + 2 + 1 = 4. rightCell ends as the last of them.
                    while (nextCell != null && nextCell.CellFormat.HorizontalMerge == CellMerge.Continue)
                    {
                        rightCell = nextCell;
                        if (nextCell.GridSpan > 1)
                            columnSpan += nextCell.GridSpan;
                        else
                            columnSpan++;
                        nextCell = (TableCell)nextCell.NextSibling;
                    }
                    cellInfo.zwk(columnSpan);
                }

                if (format.VerticalMerge == CellMerge.Start)
                {
                    int rowSpan = 1;
                    // The cell's grid index is used to find the cell below in each later row.
                    // Counting stops at a row with no cell there, or one that does not continue
                    // the vertical merge. bottomCell ends as the last continuation found.
                    int gridIndex = row.avp(cell);
                    TableRow nextRow = (TableRow)row.NextSibling;
                    while (nextRow != null)
                    {
                        TableCell belowCell = nextRow.avr(gridIndex);
                        if (belowCell == null || belowCell.CellFormat.VerticalMerge != CellMerge.Continue)
                            break;
                        bottomCell = belowCell;
                        rowSpan++;
                        nextRow = (TableRow)nextRow.NextSibling;
                    }
                    cellInfo.zwj(rowSpan);
                }

                // Attributes 3130 and 3140 come from the bottom and right ends of the merge; the
                // others come from the cell itself.
                CellFormat target = cellInfo.zwj();
                this.SetCellInfo(target, cell, 3110);
                this.SetCellInfo(target, cell, 3120);
                this.SetCellInfo(target, bottomCell, 3130);
                this.SetCellInfo(target, rightCell, 3140);
                this.SetCellInfo(target, cell, 3150);
                this.SetCellInfo(target, cell, 3160);
                this.BottomSetCellInfo(target, cell, 3070);
                this.BottomSetCellInfo(target, cell, 3090);
                this.BottomSetCellInfo(target, cell, 3080);
                this.BottomSetCellInfo(target, cell, 3100);

                // For a GridSpanEx of 3, two placeholder models that share this cell's copied
                // format follow it in the row.
                if (cell.GridSpanEx > 1)
                {
                    for (int k = 0; k < cell.GridSpanEx - 1; k++)
                    {
                        rowInfo.CellCollection.Add(CellModel.zwk(target, new TableCell(cell.Document)));
                    }
                    // This call comes after the horizontal-merge one, so for a cell with both,
                    // GridSpanEx is the last value passed to zwk.
                    cellInfo.zwk((int)cell.GridSpanEx);
                }
            }
        }
    }

    private void SetCellInfo(CellFormat row, TableCell currentCell, int i)
    {
        SetCellInfo(this.HasRowBanding, row, currentCell, i);
    }

    private void BottomSetCellInfo(CellFormat row, TableCell currentCell, int value)
    {
        SetCellInfo(this.IsOverlap, row, currentCell, value);
    }

    /// <summary>
    /// The flag chooses between dbg and dbf. A null result leaves the target attribute unchanged,
    /// so only values that exist are copied.
    /// </summary>
    private static void SetCellInfo(bool isleft, CellFormat cellInfo, TableCell currentCell, int i)
    {
        object obj2;
        if (isleft)
        {
            obj2 = currentCell.CellFormat.dbg(i);
        }
        else
        {
            obj2 = currentCell.CellFormat.dbf(i);
        }
        if (obj2 != null)
        {
            cellInfo.SetAttr(i, obj2);
        }
    }

    #endregion
}
