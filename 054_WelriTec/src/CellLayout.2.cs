/// <summary>
/// Builds the layout state for one table cell. The constructor takes the cell's column from its
/// left sibling's layout, then works out padding and the half-widths of the four borders, then sets
/// the merge flags, text direction, vertical alignment and wrapping. Padding is read from the cell,
/// its row or its table in turn, and top and bottom are raised to the largest value among the row's
/// cells. Each border width is picked by comparing this cell's border, the facing border of the
/// neighbouring cell and the table's border; the neighbour is found through merge origins and
/// width-based column mapping across rows. The comparisons also set merge-related flags on this
/// cell and, in one case, on cells in earlier rows. The owner row's layout info is read as a
/// CellBorderState, and earlier rows' cell layouts are written to, so the code depends on the order
/// in which cells are built.
/// </summary>
internal class CellLayout : CellBorderState
{
    /// <summary>
    /// The cell whose own format, owner row and owner table feed every padding and border lookup
    /// below.
    /// </summary>
    private WelriTec.TableCell cell;
    private bool isMergedWithPrevious;
    private bool isSpanStart;
    private bool isHorizontalMergeStart;
    private bool isVerticalMergeStart;
    private float paddingLeft;
    private float paddingRight;
    private float paddingTop;
    private float paddingBottom;
    private bool isVerticalMergeContinue;
    private bool isHorizontalMergeContinue;
    private bool isBorderCollapsed;
    private bool isBordersResolved;
    private float layoutHeight;
    /// <summary>
    /// Starts at -1, but the constructor always replaces it with 0 or the left neighbour's index
    /// plus one.
    /// </summary>
    private int columnIndex = -1;
    private System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();

    internal System.Drawing.RectangleF Bounds
    {
        get { return this.bounds; }
        set { this.bounds = value; }
    }

    internal float LayoutHeight
    {
        get { return this.layoutHeight; }
        set { this.layoutHeight = value; }
    }

    public int ColumnIndex
    {
        get { return this.columnIndex; }
        set { this.columnIndex = value; }
    }

    internal bool IsMergedWithPrevious
    {
        get { return this.isMergedWithPrevious; }
        set { this.isMergedWithPrevious = value; }
    }

    internal bool IsSpanStart
    {
        get { return this.isSpanStart; }
        set { this.isSpanStart = value; }
    }

    internal bool IsHorizontalMergeStart
    {
        get { return this.isHorizontalMergeStart; }
        set { this.isHorizontalMergeStart = value; }
    }

    internal bool IsVerticalMergeStart
    {
        get { return this.isVerticalMergeStart; }
        set { this.isVerticalMergeStart = value; }
    }

    internal float PaddingLeft
    {
        get { return this.paddingLeft; }
        set { this.paddingLeft = value; }
    }

    internal float PaddingRight
    {
        get { return this.paddingRight; }
        set { this.paddingRight = value; }
    }

    internal float PaddingTop
    {
        get { return this.paddingTop; }
        set { this.paddingTop = value; }
    }

    internal float PaddingBottom
    {
        get { return this.paddingBottom; }
        set { this.paddingBottom = value; }
    }

    internal bool IsVerticalMergeContinue
    {
        get { return this.isVerticalMergeContinue; }
        set { this.isVerticalMergeContinue = value; }
    }

    internal bool IsHorizontalMergeContinue
    {
        get { return this.isHorizontalMergeContinue; }
        set { this.isHorizontalMergeContinue = value; }
    }

    internal bool IsBorderCollapsed
    {
        get { return this.isBorderCollapsed; }
        set { this.isBorderCollapsed = value; }
    }

    internal bool IsBordersResolved
    {
        get { return this.isBordersResolved; }
        set { this.isBordersResolved = value; }
    }

    /// <summary>
    /// The steps run in a fixed order. The column index comes first, because the padding and border
    /// code maps and compares by it. Paddings and borders come next and may set merge flags.
    /// InitializeMergeState runs last and assigns all four merge flags from the cell format, which
    /// replaces any IsHorizontalMergeStart or IsVerticalMergeStart value the border methods stored.
    /// </summary>
    internal CellLayout(WelriTec.TableCell cell) : base(Spire.Layouting.ChildrenLayoutDirection.Vertical)
    {
        this.cell = cell;
        // The column index chains from the left sibling: if that sibling's layout info is a
        // CellLayout, this index is one more; otherwise counting restarts at 0. A row of three
        // cells built in order therefore gets 0, 1 and 2.
        CellLayout previous = null;
        if (cell.PreviousSibling != null)
        {
            previous = (cell.PreviousSibling as WelriTec.DocumentObject).LayoutInfo as CellLayout;
        }
        if (previous != null)
        {
            this.ColumnIndex = previous.ColumnIndex + 1;
        }
        else
        {
            this.ColumnIndex = 0;
        }
        this.CalculatePaddingsAndBorders();
        this.InitializeMergeState();
        WelriTec.Formatting.CellFormat cellFormat = this.cell.CellFormat;
        // Any text direction other than TopToBottom marks paragraph text as vertical in the base
        // state.
        if (cellFormat.TextDirection != WelriTec.Documents.TextDirection.TopToBottom)
        {
            this.verticalParagraphText = true;
        }
        base.SetCellVerticalAlignment(cellFormat.VerticalAlignment);
        this.IsWrapping = cellFormat.TextWrap;
    }

    /// <summary>
    /// A horizontal merge start is recorded only when the cell is not the row's last. With four
    /// cells, column 3 never counts as a start, even if it is formatted as Start.
    /// </summary>
    private void InitializeMergeState()
    {
        WelriTec.Formatting.CellFormat cellFormat = this.cell.CellFormat;
        int column = this.ColumnIndex;
        bool isStart = (cellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start) && (column < (this.cell.OwnerRow.Cells.Count - 1));
        this.IsHorizontalMergeStart = isStart;
        this.IsHorizontalMergeContinue = cellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue;
        this.IsVerticalMergeStart = cellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start;
        this.IsVerticalMergeContinue = cellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue;
    }

    /// <summary>
    /// Works out inner padding and outer border space for the four sides. The outer side gets cell
    /// spacing plus half of that side's border line. The inner side gets the padding, with left and
    /// right reduced by the border half-width.
    /// </summary>
    private void CalculatePaddingsAndBorders()
    {
        float left = this.cell.CellFormat.Paddings.Left;
        float right = this.cell.CellFormat.Paddings.Right;
        float top = this.cell.CellFormat.Paddings.Top;
        float bottom = this.cell.CellFormat.Paddings.Bottom;
        int column = this.ColumnIndex;
        // The row index comes from the owner row's layout info, so the row must already carry a
        // CellBorderState before its cells are built.
        int row = (this.cell.OwnerRow.LayoutInfo as CellBorderState).Index();
        int lastColumn = this.cell.OwnerRow.Cells.Count - 1;
        int lastRow = this.cell.OwnerRow.OwnerTable.Rows.Count - 1;
        float leftBorder = this.GetLeftBorderWidth(column);
        float topBorder = this.GetTopBorderWidth(column, row);
        float rightBorder = this.GetRightBorderWidth(column, lastColumn);
        float bottomBorder = this.GetBottomBorderWidth(column, lastColumn, row, lastRow);
        // Spacing is doubled and added to every side: a CellSpacingEx of 2 adds 4 on top of each
        // border half-width, while zero or negative spacing adds nothing.
        float spacing = 0f;
        if (this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }
        // A cell that shares the table's padding takes the row's padding when the row has
        // HasTblPrEx set, and the table's padding otherwise.
        if (this.cell.CellFormat.SamePaddingsAsTable)
        {
            if (this.cell.OwnerRow.HasTblPrEx)
            {
                left = this.cell.OwnerRow.RowFormat.Paddings.Left;
                right = this.cell.OwnerRow.RowFormat.Paddings.Right;
                top = this.cell.OwnerRow.RowFormat.Paddings.Top;
                bottom = this.cell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else
            {
                left = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                right = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
                top = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
                bottom = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            // Top and bottom are then raised to the largest value among the row's cells that do
            // not share table padding; left and right get no such raising. Example: a table top of
            // 1 and a neighbour with an explicit top of 3 give a top of 3.
            for (int i = 0; i < this.cell.OwnerRow.Cells.Count; i++)
            {
                if (!this.cell.OwnerRow.Cells[i].CellFormat.SamePaddingsAsTable)
                {
                    this.ApplyMaxTopPadding(ref top, i);
                }
            }
            for (int j = 0; j < this.cell.OwnerRow.Cells.Count; j++)
            {
                if (!this.cell.OwnerRow.Cells[j].CellFormat.SamePaddingsAsTable)
                {
                    this.ApplyMaxBottomPadding(ref bottom, j);
                }
            }
        }
        else
        {
            // The getters fall back to row, table or a fixed value. For top and bottom they also
            // take the maximum across the row.
            left = this.GetLeftPadding();
            right = this.GetRightPadding();
            top = this.GetTopPadding();
            bottom = this.GetBottomPadding();
        }
        // The left value is the left padding minus the left border half-width, never below zero:
        // padding 5.4 with border half 0.75 gives 4.65, and padding 0.5 with half 1 gives 0.
        this.ᜤ().ᜂ((double)(left - leftBorder <= 0f ? 0f : left - leftBorder));
        // Top and bottom are not reduced by border width. A non-positive value falls back to the
        // row's padding if that is positive, else 0; for example, a top of 0 with a row top of 2
        // gives 2.
        this.ᜤ().ᜁ((double)(top > 0f ? top : this.cell.OwnerRow.RowFormat.Paddings.Top > 0f ? this.cell.OwnerRow.RowFormat.Paddings.Top : 0f));
        this.ᜤ().ᜃ((double)(right - rightBorder <= 0f ? 0f : right - rightBorder));
        this.ᜤ().ᜀ((double)(bottom > 0f ? bottom : this.cell.OwnerRow.RowFormat.Paddings.Bottom > 0f ? this.cell.OwnerRow.RowFormat.Paddings.Bottom : 0f));
        // Each side's outer amount is spacing plus that side's border half-width: no spacing and a
        // 3-wide left line give 1.5.
        this.ᝪ().ᜂ((double)(spacing + leftBorder));
        this.ᝪ().ᜁ((double)(spacing + topBorder));
        this.ᝪ().ᜃ((double)(spacing + rightBorder));
        this.ᝪ().ᜀ((double)(spacing + bottomBorder));
    }

    /// <summary>
    /// Returns half the width of the line chosen for the left edge. For interior cells it weighs
    /// this cell's left border, the right border of the cell to the left (or the start of that
    /// column's vertical merge) and the table's inner vertical border. The flag each branch derives
    /// is stored in IsHorizontalMergeStart.
    /// </summary>
    private float GetLeftBorderWidth(int column)
    {
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = this.cell.OwnerRow.RowFormat.Borders;
        float width = cellBorders.Left.LineWidth / 2f;
        // With cell spacing, no neighbour is consulted: this cell's own left border counts if it
        // has a style, and otherwise the table's inner vertical border, even in column 0.
        if (this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Left.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Vertical.LineWidth / 2f;
            }
        }
        else if (column <= 0)
        {
            if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Left.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Left.LineWidth / 2f;
            }
        }
        else
        {
            // The neighbour is cell column-1 of this row, or the vertical merge Start above it
            // when this cell continues a vertical merge.
            WelriTec.TableCell previousCell = this.GetVerticalMergeOrigin(column - 1);
            if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None && previousCell.CellFormat.Borders.Right.IsBorderDefined)
            {
                // When both borders are set, the wider one wins: own 1.5 against a neighbour's 3
                // gives width 1.5 and a true flag, while equal widths keep the own line and give
                // false.
                this.IsHorizontalMergeStart = this.CompareBorderWidths(cellBorders.Left.LineWidth, previousCell.CellFormat.Borders.Right.LineWidth, true, ref width);
            }
            else if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                this.IsHorizontalMergeStart = this.CompareBorderWidths(cellBorders.Left.LineWidth, tableBorders.Vertical.LineWidth, true, ref width);
            }
            else if (!previousCell.CellFormat.Borders.Right.IsBorderDefined)
            {
                width = tableBorders.Vertical.LineWidth / 2f;
            }
            else if (tableBorders.Vertical.LineWidth < previousCell.CellFormat.Borders.Right.LineWidth)
            {
                width = previousCell.CellFormat.Borders.Right.LineWidth / 2f;
                this.IsHorizontalMergeStart = true;
            }
            else if (cellBorders.Left.HasNoneStyle)
            {
                this.IsHorizontalMergeStart = true;
                width = 0f;
            }
            else
            {
                // In this last case the flag is true only when both the row's and the table's
                // inner vertical borders are None.
                width = tableBorders.Vertical.LineWidth / 2f;
                this.IsHorizontalMergeStart = rowBorders.Vertical.BorderType == WelriTec.Documents.BorderStyle.None
                    && tableBorders.Vertical.BorderType == WelriTec.Documents.BorderStyle.None;
            }
        }
        return width;
    }

    /// <summary>
    /// Mirrors the left-edge logic along rows. It compares this cell's top with the bottom of the
    /// cell above, or the horizontal merge Start covering this position in that row, and with the
    /// table's inner horizontal border. The flag goes into IsMergedWithPrevious.
    /// </summary>
    private float GetTopBorderWidth(int column, int row)
    {
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = this.cell.OwnerRow.RowFormat.Borders;
        float width = cellBorders.Top.LineWidth / 2f;
        if (this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Top.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Horizontal.LineWidth / 2f;
            }
        }
        else if (row <= 0)
        {
            if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Top.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Top.LineWidth / 2f;
            }
        }
        else
        {
            // The cell above is found by mapping this cell's horizontal offset into the previous
            // row by cell widths, so rows with different splits still meet the cell that sits over
            // this one.
            WelriTec.TableCell cellAbove = this.GetHorizontalMergeOrigin(row - 1);
            if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None && cellAbove.CellFormat.Borders.Bottom.IsBorderDefined)
            {
                this.IsMergedWithPrevious = this.CompareBorderWidths(cellBorders.Top.LineWidth, cellAbove.CellFormat.Borders.Bottom.LineWidth, true, ref width);
            }
            else if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                this.IsMergedWithPrevious = this.CompareBorderWidths(cellBorders.Top.LineWidth, tableBorders.Horizontal.LineWidth, true, ref width);
            }
            else if (!cellAbove.CellFormat.Borders.Bottom.IsBorderDefined)
            {
                width = tableBorders.Horizontal.LineWidth / 2f;
            }
            else if (tableBorders.Horizontal.LineWidth < cellAbove.CellFormat.Borders.Bottom.LineWidth)
            {
                width = cellAbove.CellFormat.Borders.Bottom.LineWidth / 2f;
                this.IsMergedWithPrevious = true;
            }
            else
            {
                width = tableBorders.Horizontal.LineWidth / 2f;
                this.IsMergedWithPrevious = rowBorders.Horizontal.BorderType == WelriTec.Documents.BorderStyle.None
                    && tableBorders.Horizontal.BorderType == WelriTec.Documents.BorderStyle.None;
            }
        }
        return width;
    }

    /// <summary>
    /// Unlike left and top, the right edge looks past cells that continue a horizontal merge to the
    /// next unmerged cell, and its comparison flag goes into IsVerticalMergeStart.
    /// </summary>
    private float GetRightBorderWidth(int column, int lastColumn)
    {
        float width = 0f;
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        int nextColumn = this.GetNextUnmergedCellIndex(column, lastColumn);
        // When this cell starts a horizontal merge, the right border is read from the last merged
        // cell. For example, column 1 with cells 2 and 3 continuing gives nextColumn 4, so cell
        // 3's borders are used.
        if (nextColumn - 1 > column)
        {
            cellBorders = this.cell.OwnerRow.Cells[nextColumn - 1].CellFormat.Borders;
        }
        width = cellBorders.Right.LineWidth / 2f;
        if (this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Right.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Vertical.LineWidth / 2f;
            }
            return width;
        }
        // On the last column, or when every later cell continues the merge (nextColumn is
        // lastColumn + 1), this is the outer edge and the fallback is the table's Right border.
        if (column >= lastColumn || nextColumn > lastColumn)
        {
            if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Right.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Right.LineWidth / 2f;
            }
            return width;
        }
        // The neighbour is the next unmerged cell, or its vertical merge Start above when this
        // cell continues a vertical merge.
        WelriTec.TableCell nextCell = this.GetVerticalMergeOrigin(nextColumn);
        if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None && nextCell.CellFormat.Borders.Left.IsBorderDefined)
        {
            this.IsVerticalMergeStart = this.CompareBorderWidths(cellBorders.Right.LineWidth, nextCell.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        else if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            this.IsVerticalMergeStart = this.CompareBorderWidths(cellBorders.Right.LineWidth, tableBorders.Vertical.LineWidth, false, ref width);
        }
        else if (cellBorders.Right.HasNoneStyle && nextCell.CellFormat.Borders.Left.IsBorderDefined)
        {
            this.IsVerticalMergeStart = this.CompareBorderWidths(cellBorders.Right.LineWidth, nextCell.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        else if (nextCell.CellFormat.Borders.Left.IsBorderDefined)
        {
            this.IsVerticalMergeStart = this.CompareBorderWidths(tableBorders.Vertical.LineWidth, nextCell.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        else
        {
            width = tableBorders.Vertical.LineWidth / 2f;
            this.IsVerticalMergeStart = true;
        }
        // A Cleared right border whose neighbour origin lies in an earlier row rewrites flags on
        // cells that are already built. The neighbour's IsHorizontalMergeStart is set when its
        // left border is also Cleared. IsVerticalMergeStart is cleared on the cell left of the
        // merged column in each row from the origin row down to the row above this one.
        if (cellBorders.Right.BorderType == WelriTec.Documents.BorderStyle.Cleared)
        {
            int nextRow = (nextCell.OwnerRow.LayoutInfo as CellBorderState).Index();
            int ownRow = (this.cell.OwnerRow.LayoutInfo as CellBorderState).Index();
            if (nextRow < ownRow)
            {
                if (nextCell.CellFormat.Borders.Left.BorderType == WelriTec.Documents.BorderStyle.Cleared)
                {
                    (nextCell.LayoutInfo as CellLayout).IsHorizontalMergeStart = true;
                }
                int nextCellColumn = (nextCell.LayoutInfo as CellLayout).ColumnIndex;
                if (nextCellColumn > 0)
                {
                    // Each row is mapped by width from the neighbour's own row. A mapped index of
                    // 0 has no cell to its left and is skipped. The cells written here must
                    // already have CellLayout info, because the cast result is used directly.
                    for (int rowIndex = nextRow; rowIndex < ownRow; rowIndex++)
                    {
                        int mappedColumn = this.MapColumnIndex(nextCell, nextCellColumn, rowIndex);
                        if (mappedColumn > 0)
                        {
                            (this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[mappedColumn - 1].LayoutInfo as CellLayout).IsVerticalMergeStart = false;
                        }
                    }
                }
            }
        }
        return width;
    }

    /// <summary>
    /// For the bottom edge, the neighbour is the first row below in which the same column index
    /// does not continue a vertical merge, resolved to its horizontal merge Start. The flag goes
    /// into IsSpanStart.
    /// </summary>
    private float GetBottomBorderWidth(int column, int lastColumn, int row, int lastRow)
    {
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        float width = cellBorders.Bottom.LineWidth / 2f;
        if (this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Bottom.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Horizontal.LineWidth / 2f;
            }
            return width;
        }
        int nextRow = this.GetNextUnmergedRowIndex(column, row, lastRow);
        // With no distinct row below (this is the last row, or every row below continues the merge
        // and the search returns row), this is the outer edge and the fallback is the table's
        // Bottom border.
        if (row >= lastRow || nextRow == row)
        {
            if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                width = cellBorders.Bottom.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Bottom.LineWidth / 2f;
            }
            return width;
        }
        // The mapped index locates this cell's horizontal position in the row below; the width
        // check further down uses it.
        int mappedColumn = this.MapColumnIndex(this.cell, column, nextRow);
        WelriTec.TableCell cellBelow = this.GetHorizontalMergeOrigin(nextRow);
        if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None && cellBelow.CellFormat.Borders.Top.IsBorderDefined)
        {
            this.IsSpanStart = this.CompareBorderWidths(cellBorders.Bottom.LineWidth, cellBelow.CellFormat.Borders.Top.LineWidth, false, ref width);
        }
        else if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            this.IsSpanStart = this.CompareBorderWidths(cellBorders.Bottom.LineWidth, tableBorders.Horizontal.LineWidth, false, ref width);
        }
        else if (cellBelow.CellFormat.Borders.Top.IsBorderDefined)
        {
            this.IsSpanStart = this.CompareBorderWidths(tableBorders.Horizontal.LineWidth, cellBelow.CellFormat.Borders.Top.LineWidth, false, ref width);
        }
        else if (cellBorders.Bottom.HasNoneStyle)
        {
            this.IsSpanStart = true;
            width = 0f;
        }
        else
        {
            width = tableBorders.Horizontal.LineWidth / 2f;
        }
        // Any own bottom BorderType other than None overrides the comparison result: the flag
        // becomes true only when that type is Cleared.
        if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            this.IsSpanStart = cellBorders.Bottom.BorderType == WelriTec.Documents.BorderStyle.Cleared;
        }
        // Even then, the flag is dropped when the cell below at this position is narrower than
        // this cell, for example a 100-wide cell over a 50-wide one.
        if (this.IsSpanStart
            && this.cell.OwnerRow.OwnerTable.Rows[nextRow].Cells[mappedColumn].Width < this.cell.Width
            && cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            this.IsSpanStart = false;
        }
        return width;
    }

    /// <summary>
    /// Returns the cell at column in this row unless this cell continues a vertical merge. In that
    /// case it maps column into the rows above by width and returns the merge's Start cell. The
    /// test is on this cell's own vertical merge state, not on the state of the cell at column.
    /// </summary>
    private WelriTec.TableCell GetVerticalMergeOrigin(int column)
    {
        int row = (this.cell.OwnerRow.LayoutInfo as CellBorderState).Index();
        if (row > 0 && this.cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue)
        {
            int mappedColumn = this.MapColumnIndex(this.cell, column, row - 1);
            // If the cell above also continues the merge, the loop walks upward to the nearest
            // Start. If none is found, it falls through to this row's cell.
            if (this.cell.OwnerRow.OwnerTable.Rows[row - 1].Cells[mappedColumn].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue)
            {
                for (int rowIndex = row - 1; rowIndex >= 0; rowIndex--)
                {
                    mappedColumn = this.MapColumnIndex(this.cell, column, rowIndex);
                    if (this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[mappedColumn].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)
                    {
                        return this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[mappedColumn];
                    }
                }
            }
            else if (this.cell.OwnerRow.OwnerTable.Rows[row - 1].Cells[mappedColumn].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)
            {
                return this.cell.OwnerRow.OwnerTable.Rows[row - 1].Cells[mappedColumn];
            }
        }
        return this.cell.OwnerRow.Cells[column];
    }

    /// <summary>
    /// Maps this cell's offset into the given row. If the mapped cell and its left neighbour both
    /// continue a horizontal merge, it walks left to the Start. If the left neighbour is the Start
    /// and the mapped cell is not, it returns the neighbour. Otherwise it returns the mapped cell.
    /// </summary>
    private WelriTec.TableCell GetHorizontalMergeOrigin(int row)
    {
        int column = this.MapColumnIndex(this.cell, this.ColumnIndex, row);
        if (column > 0)
        {
            if (this.cell.OwnerRow.OwnerTable.Rows[row].Cells[column - 1].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
                && this.cell.OwnerRow.OwnerTable.Rows[row].Cells[column].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
            {
                for (int index = column - 1; index >= 0; index--)
                {
                    if (this.cell.OwnerRow.OwnerTable.Rows[row].Cells[index].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
                    {
                        return this.cell.OwnerRow.OwnerTable.Rows[row].Cells[index];
                    }
                }
            }
            else if (this.cell.OwnerRow.OwnerTable.Rows[row].Cells[column - 1].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start
                && this.cell.OwnerRow.OwnerTable.Rows[row].Cells[column].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Start)
            {
                return this.cell.OwnerRow.OwnerTable.Rows[row].Cells[column - 1];
            }
        }
        return this.cell.OwnerRow.OwnerTable.Rows[row].Cells[column];
    }

    /// <summary>
    /// Returns true only when second is strictly wider, and sets width to half the wider line: 1
    /// against 3 gives 1.5 and true, while 2 against 2 gives 1 and false.
    /// </summary>
    private bool CompareBorderWidths(float first, float second, bool isLeading, ref float width)
    {
        if (first < second)
        {
            width = second / 2f;
            return true;
        }
        width = first / 2f;
        return false;
    }

    /// <summary>
    /// Converts a column in tableCell's row into the index of the cell at the same horizontal
    /// offset in another row. The offset is the sum of the widths before column. An exact boundary
    /// match gives the next index, or the last index at the row's end. An offset inside a cell
    /// gives that cell, and an offset past the row's total gives 0. Example: widths 100, 50, 50 and
    /// column 2 give offset 150, which maps to 1 in a row of 100, 100 and to 1 in a row of 150, 50.
    /// </summary>
    private int MapColumnIndex(WelriTec.TableCell tableCell, int column, int row)
    {
        int result = 0;
        float offset = 0f;
        for (int index = 0; index < column; index++)
        {
            offset += tableCell.OwnerRow.Cells[index].Width;
        }
        float position = 0f;
        for (int index = 0; index < tableCell.OwnerRow.OwnerTable.Rows[row].Cells.Count; index++)
        {
            position += tableCell.OwnerRow.OwnerTable.Rows[row].Cells[index].Width;
            if (offset == position)
            {
                if (index == tableCell.OwnerRow.OwnerTable.Rows[row].Cells.Count - 1)
                {
                    return index;
                }
                return index + 1;
            }
            if (offset < position)
            {
                result = index;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns lastColumn + 1 when every later cell continues the merge, which the caller reads as
    /// "no neighbour on the right".
    /// </summary>
    private int GetNextUnmergedCellIndex(int column, int lastColumn)
    {
        // Scans right from column + 1 and stops at the first cell whose horizontal merge is
        // anything but Continue, including Start.
        int index = column + 1;
        while (index < lastColumn + 1)
        {
            if (this.cell.OwnerRow.Cells[index].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                return index;
            }
            index++;
        }
        return lastColumn + 1;
    }

    /// <summary>
    /// Scans down from row + 1 at the same raw column index, with no width mapping. A row with too
    /// few cells counts as the next row, and row itself is returned when every row below continues
    /// the merge.
    /// </summary>
    private int GetNextUnmergedRowIndex(int column, int row, int lastRow)
    {
        int index = row + 1;
        while (index < lastRow + 1)
        {
            if (column >= this.cell.OwnerRow.OwnerTable.Rows[index].Cells.Count)
            {
                return index;
            }
            if (this.cell.OwnerRow.OwnerTable.Rows[index].Cells[column].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                return index;
            }
            index++;
        }
        return row;
    }

    /// <summary>
    /// A cell left padding of exactly -0.05 falls back to the row's padding when key 1 is present
    /// or the row paddings are not empty. Failing that it uses the table's padding under the same
    /// test, and finally 5.4. Any other value, including 0, is used as it is.
    /// </summary>
    private float GetLeftPadding()
    {
        float left = this.cell.CellFormat.Paddings.Left;
        if (this.cell.CellFormat.Paddings.Left == -0.05f)
        {
            if (this.cell.OwnerRow.RowFormat.Paddings.HasKey(1) || !this.cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                left = this.cell.OwnerRow.RowFormat.Paddings.Left;
            }
            else if (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(1) || !this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                left = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
            }
            else
            {
                left = 5.4f;
            }
        }
        return left;
    }

    /// <summary>
    /// Same fallback chain as the left padding, tested with key 4.
    /// </summary>
    private float GetRightPadding()
    {
        float right = this.cell.CellFormat.Paddings.Right;
        if (this.cell.CellFormat.Paddings.Right == -0.05f)
        {
            if (this.cell.OwnerRow.RowFormat.Paddings.HasKey(4) || !this.cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                right = this.cell.OwnerRow.RowFormat.Paddings.Right;
            }
            else if (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(4) || !this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                right = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
            }
            else
            {
                right = 5.4f;
            }
        }
        return right;
    }

    /// <summary>
    /// Unlike left and right, top also falls back when it is 0 with no stored value for key 2, and
    /// the last resort is 0 rather than 5.4.
    /// </summary>
    private float GetTopPadding()
    {
        float top = this.cell.CellFormat.Paddings.Top;
        if (this.cell.CellFormat.Paddings.Top == -0.05f
            || (this.cell.CellFormat.Paddings.Top == 0f && !this.cell.CellFormat.Paddings.HasValue(2)))
        {
            if (this.cell.OwnerRow.RowFormat.Paddings.HasKey(2) || !this.cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                top = this.cell.OwnerRow.RowFormat.Paddings.Top;
            }
            else if (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) || !this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                top = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
            }
            else
            {
                top = 0f;
            }
        }
        // Every other cell's top, resolved by the same rules, can raise this one, so cells in a
        // row end up with the largest top. Example: own top 0 with table top 1 and a neighbour at
        // 4 gives 4.
        for (int i = 0; i < this.cell.OwnerRow.Cells.Count; i++)
        {
            if (this.ColumnIndex != i)
            {
                this.ApplyMaxTopPadding(ref top, i);
            }
        }
        return top;
    }

    /// <summary>
    /// Resolves the top padding of the row's cell at cellIndex with the GetTopPadding fallback
    /// chain and raises maxTop to it; it never lowers maxTop.
    /// </summary>
    private void ApplyMaxTopPadding(ref float maxTop, int cellIndex)
    {
        WelriTec.TableCell tableCell = this.cell.OwnerRow.Cells[cellIndex];
        float top = tableCell.CellFormat.Paddings.Top;
        if (tableCell.CellFormat.Paddings.Top == -0.05f
            || (tableCell.CellFormat.Paddings.Top == 0f && !tableCell.CellFormat.Paddings.HasValue(2)))
        {
            if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(2) || !tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                top = tableCell.OwnerRow.RowFormat.Paddings.Top;
            }
            else if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) || !tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                top = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
            }
            else
            {
                top = 0f;
            }
        }
        if (top > maxTop)
        {
            maxTop = top;
        }
    }

    /// <summary>
    /// Bottom mirrors top with key 3: the fallback applies to -0.05 or an unset 0, and the result
    /// is then raised to the row-wide maximum.
    /// </summary>
    private float GetBottomPadding()
    {
        float bottom = this.cell.CellFormat.Paddings.Bottom;
        if (this.cell.CellFormat.Paddings.Bottom == -0.05f
            || (this.cell.CellFormat.Paddings.Bottom == 0f && !this.cell.CellFormat.Paddings.HasValue(3)))
        {
            if (this.cell.OwnerRow.RowFormat.Paddings.HasKey(3) || !this.cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                bottom = this.cell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else if (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) || !this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                bottom = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            else
            {
                bottom = 0f;
            }
        }
        for (int i = 0; i < this.cell.OwnerRow.Cells.Count; i++)
        {
            if (this.ColumnIndex != i)
            {
                this.ApplyMaxBottomPadding(ref bottom, i);
            }
        }
        return bottom;
    }

    /// <summary>
    /// Bottom counterpart of ApplyMaxTopPadding: it resolves the bottom padding of the cell at
    /// cellIndex and only ever increases maxBottom.
    /// </summary>
    private void ApplyMaxBottomPadding(ref float maxBottom, int cellIndex)
    {
        WelriTec.TableCell tableCell = this.cell.OwnerRow.Cells[cellIndex];
        float bottom = tableCell.CellFormat.Paddings.Bottom;
        if (tableCell.CellFormat.Paddings.Bottom == -0.05f
            || (tableCell.CellFormat.Paddings.Bottom == 0f && !tableCell.CellFormat.Paddings.HasValue(3)))
        {
            if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(3) || !tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                bottom = tableCell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) || !tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                bottom = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            else
            {
                bottom = 0f;
            }
        }
        if (bottom > maxBottom)
        {
            maxBottom = bottom;
        }
    }
}
