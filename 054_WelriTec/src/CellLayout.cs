/// <summary>
/// Builds the layout state for one table cell. On construction it takes its position from the
/// previous sibling's layout, resolves the cell's paddings and border widths, and passes merge,
/// text-direction, vertical-alignment and wrap settings to base-class members. Each border width is
/// half the wider of the lines that compete for that edge: the cell's own border, the neighbouring
/// cell's border, and the table's inside or outside border. These comparisons set per-side flags:
/// IsCleared for left, IsHidden for top, IsEmpty for right and HasLeftMargin for bottom. Merged
/// cells are followed through helpers that map a cell's horizontal offset onto another row and walk
/// back to the cell that starts a merge. Paddings fall back from cell to row to table, and top and
/// bottom paddings are raised to the largest value found in the row.
/// </summary>
internal class CellLayout : CellProperties
{
    private WelriTec.TableCell tableCell;

    /// <summary>
    /// Set only by GetTopBorderWidth. It is true when a border from the cell above or from the
    /// table won the top edge, or when the row and table horizontal styles are both None.
    /// </summary>
    private bool isHidden;

    /// <summary>
    /// Set only by GetBottomBorderWidth, from the bottom-edge comparison and the style checks that
    /// follow it.
    /// </summary>
    private bool hasLeftMargin;

    /// <summary>
    /// Left-edge flag set by GetLeftBorderWidth. Another cell's right-border pass can also set it
    /// to true when both borders meeting at that edge use the Cleared style.
    /// </summary>
    private bool isCleared;

    /// <summary>
    /// Right-edge flag set by GetRightBorderWidth. A right-border pass in a later row can reset it
    /// to false for cells beside a vertically merged block.
    /// </summary>
    private bool isEmpty;

    private float leftPadding;

    private float rightPadding;

    private float topPadding;

    private float bottomPadding;

    private bool hasSpacing;

    private bool isMergedLeft;

    private bool isMergedRight;

    private bool isMergedDown;

    private float weight;

    /// <summary>
    /// Stays -1 only until the constructor derives it from the previous sibling's layout.
    /// </summary>
    private int cellIndex = -1;

    private System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);

    internal System.Drawing.RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    internal float Weight
    {
        get { return weight; }
        set { weight = value; }
    }

    public int CellIndex
    {
        get { return cellIndex; }
        set { cellIndex = value; }
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    internal bool HasLeftMargin
    {
        get { return hasLeftMargin; }
        set { hasLeftMargin = value; }
    }

    internal bool IsCleared
    {
        get { return isCleared; }
        set { isCleared = value; }
    }

    internal bool IsEmpty
    {
        get { return isEmpty; }
        set { isEmpty = value; }
    }

    internal float LeftPadding
    {
        get { return leftPadding; }
        set { leftPadding = value; }
    }

    internal float RightPadding
    {
        get { return rightPadding; }
        set { rightPadding = value; }
    }

    internal float TopPadding
    {
        get { return topPadding; }
        set { topPadding = value; }
    }

    internal float BottomPadding
    {
        get { return bottomPadding; }
        set { bottomPadding = value; }
    }

    internal bool HasSpacing
    {
        get { return hasSpacing; }
        set { hasSpacing = value; }
    }

    internal bool IsMergedLeft
    {
        get { return isMergedLeft; }
        set { isMergedLeft = value; }
    }

    internal bool IsMergedRight
    {
        get { return isMergedRight; }
        set { isMergedRight = value; }
    }

    internal bool IsMergedDown
    {
        get { return isMergedDown; }
        set { isMergedDown = value; }
    }

    /// <summary>
    /// CellIndex is derived before anything else because CalculatePaddings and ApplyMergeFlags both
    /// read it. A cell with no previous sibling, or whose sibling's Parent() is not a CellLayout,
    /// gets 0. For example, a sibling layout at index 2 gives this cell index 3.
    /// </summary>
    internal CellLayout(WelriTec.TableCell cell) : base(Spire.Layouting.ChildrenLayoutDirection.Vertical)
    {
        tableCell = cell;
        CellLayout previous;
        if (cell.PreviousSibling != null)
        {
            previous = (cell.PreviousSibling as IRenderSurface).Parent() as CellLayout;
        }
        else
        {
            previous = null;
        }
        if (previous != null)
        {
            CellIndex = previous.CellIndex + 1;
        }
        else
        {
            CellIndex = 0;
        }
        // Besides setting paddings, this call sets the four edge flags and can change flags on
        // layouts of cells in earlier rows.
        CalculatePaddings();
        ApplyMergeFlags();
        WelriTec.Formatting.CellFormat format = tableCell.CellFormat;
        if (format.TextDirection != WelriTec.Documents.TextDirection.TopToBottom)
        {
            ᜭ(true);
        }
        base.ᜀ(format.VerticalAlignment);
        ᜪ(format.TextWrap);
    }

    /// <summary>
    /// Zeroes the ᝪ() value on every side that lies inside the table and keeps it only on the
    /// table's outer edges. It uses the same setters that CalculatePaddings feeds with the left
    /// (ᜂ), top (ᜁ), right (ᜃ) and bottom (ᜀ) values. For example, the centre cell of a 3x3 table
    /// has all four zeroed, while the top-left cell keeps its left and top. Indexes come from
    /// GetCellIndex and GetRowIndex, not from CellIndex.
    /// </summary>
    private void ClearInnerMargins()
    {
        int index = tableCell.GetCellIndex();
        int rowIndex = tableCell.OwnerRow.GetRowIndex();
        if (index != 0)
        {
            ᝪ().ᜂ(0d);
        }
        if (index != tableCell.OwnerRow.Cells.Count - 1)
        {
            ᝪ().ᜃ(0d);
        }
        if (rowIndex != 0)
        {
            ᝪ().ᜁ(0d);
        }
        if (rowIndex != tableCell.OwnerRow.OwnerTable.Rows.Count - 1)
        {
            ᝪ().ᜀ(0d);
        }
    }

    /// <summary>
    /// Passes four booleans to base-class setters: horizontal start, horizontal continue, vertical
    /// start and vertical continue. A HorizontalMerge of Start on the last cell in the row gives
    /// false, because no cell follows it.
    /// </summary>
    private void ApplyMergeFlags()
    {
        WelriTec.Formatting.CellFormat format = tableCell.CellFormat;
        int index = CellIndex;
        bool mergesRight;
        if (format.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
        {
            mergesRight = index < tableCell.OwnerRow.Cells.Count - 1;
        }
        else
        {
            mergesRight = false;
        }
        ᜌ(mergesRight);
        ᜉ(format.HorizontalMerge == WelriTec.Documents.CellMerge.Continue);
        ᜎ(format.VerticalMerge == WelriTec.Documents.CellMerge.Start);
        ᜊ(format.VerticalMerge == WelriTec.Documents.CellMerge.Continue);
    }

    /// <summary>
    /// Resolves the four paddings and the four border widths. It then writes padding-based values
    /// to __n25c3e08079179a1bda69f77f() and spacing-plus-border values to ᝪ(). The border getters
    /// run in the order left, top, right, bottom, and each one sets its edge flag as a side effect.
    /// </summary>
    private void CalculatePaddings()
    {
        float left = tableCell.CellFormat.Paddings.Left;
        float right = tableCell.CellFormat.Paddings.Right;
        float top = tableCell.CellFormat.Paddings.Top;
        float bottom = tableCell.CellFormat.Paddings.Bottom;
        int index = CellIndex;
        // The row index comes from the row's parent layout through ᜣ(), the same source that
        // GetVerticallyMergedCell and GetRightBorderWidth use.
        int rowIndex = (((IRenderSurface)tableCell.OwnerRow).Parent() as CellProperties).ᜣ();
        int lastCellIndex = tableCell.OwnerRow.Cells.Count - 1;
        int lastRowIndex = tableCell.OwnerRow.OwnerTable.Rows.Count - 1;
        float leftBorder = GetLeftBorderWidth(index);
        float topBorder = GetTopBorderWidth(index, rowIndex);
        float rightBorder = GetRightBorderWidth(index, lastCellIndex);
        float bottomBorder = GetBottomBorderWidth(index, lastCellIndex, rowIndex, lastRowIndex);
        // Cell spacing is doubled: a CellSpacingEx of 1.5 gives 3 on every side of ᝪ(). With zero
        // or negative spacing it stays 0.
        float spacing = 0f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }
        // A cell with its own paddings resolves each side through the fallback getters. Otherwise
        // the table's paddings are used, or the row's paddings when the row has HasTblPrEx.
        if (!tableCell.CellFormat.SamePaddingsAsTable)
        {
            left = GetLeftPadding();
            right = GetRightPadding();
            top = GetTopPadding();
            bottom = GetBottomPadding();
        }
        else
        {
            if (!tableCell.OwnerRow.HasTblPrEx)
            {
                left = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                right = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
                top = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
                bottom = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            else
            {
                left = tableCell.OwnerRow.RowFormat.Paddings.Left;
                right = tableCell.OwnerRow.RowFormat.Paddings.Right;
                top = tableCell.OwnerRow.RowFormat.Paddings.Top;
                bottom = tableCell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            // Top and bottom are raised to the largest resolved value among cells in the row that
            // keep their own paddings, so this cell's top and bottom are never smaller than
            // theirs.
            for (int i = 0; i < tableCell.OwnerRow.Cells.Count; i++)
            {
                if (!tableCell.OwnerRow.Cells[i].CellFormat.SamePaddingsAsTable)
                {
                    UpdateTopPadding(ref top, i);
                }
            }
            for (int i = 0; i < tableCell.OwnerRow.Cells.Count; i++)
            {
                if (!tableCell.OwnerRow.Cells[i].CellFormat.SamePaddingsAsTable)
                {
                    UpdateBottomPadding(ref bottom, i);
                }
            }
        }
        // Left and right paddings are reduced by the half border width on that side and clamped at
        // 0. For example, padding 5.4 with a left half-width of 0.75 gives 4.65. Top and bottom
        // are not reduced: a non-positive value falls back to the row's padding if that is
        // positive, else to 0.
        __n25c3e08079179a1bda69f77f().ᜂ(left - leftBorder <= 0f ? 0f : left - leftBorder);
        __n25c3e08079179a1bda69f77f().ᜁ(top > 0f ? top : tableCell.OwnerRow.RowFormat.Paddings.Top > 0f ? tableCell.OwnerRow.RowFormat.Paddings.Top : 0f);
        __n25c3e08079179a1bda69f77f().ᜃ(right - rightBorder <= 0f ? 0f : right - rightBorder);
        __n25c3e08079179a1bda69f77f().ᜀ(bottom > 0f ? bottom : tableCell.OwnerRow.RowFormat.Paddings.Bottom > 0f ? tableCell.OwnerRow.RowFormat.Paddings.Bottom : 0f);
        // Each ᝪ() side gets spacing plus that side's half border width. For example, spacing 3
        // with a left half-width of 0.75 gives 3.75.
        ᝪ().ᜂ(spacing + leftBorder);
        ᝪ().ᜁ(spacing + topBorder);
        ᝪ().ᜃ(spacing + rightBorder);
        ᝪ().ᜀ(spacing + bottomBorder);
    }

    /// <summary>
    /// Returns half the width of the line drawn on the left edge and sets IsCleared. With cell
    /// spacing, only the cell's own border or the table's vertical border counts. On the first
    /// cell, only the cell's own border or the table's left border counts. Between cells, this
    /// cell's left border is compared with the right border of the neighbour from
    /// GetVerticallyMergedCell. So a cell that continues a vertical merge is compared with the
    /// neighbour in the merge's start row.
    /// </summary>
    private float GetLeftBorderWidth(int index)
    {
        WelriTec.Documents.Borders cellBorders = tableCell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = tableCell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = tableCell.OwnerRow.RowFormat.Borders;
        float width = cellBorders.Left.LineWidth / 2f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Left.LineWidth / 2f;
            }
            return tableBorders.Vertical.LineWidth / 2f;
        }
        if (index <= 0)
        {
            if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Left.LineWidth / 2f;
            }
            return tableBorders.Left.LineWidth / 2f;
        }
        WelriTec.TableCell previousCell = GetVerticallyMergedCell(index - 1);
        // When both borders are set, the wider one wins and ties keep this cell's. For example,
        // own 1.5 against neighbour 3 gives 1.5 and IsCleared true.
        if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None && previousCell.CellFormat.Borders.Right.IsBorderDefined)
        {
            IsCleared = PickWiderBorder(cellBorders.Left.LineWidth, previousCell.CellFormat.Borders.Right.LineWidth, true, ref width);
            return width;
        }
        // When only this cell's border is set, it competes with the table's vertical border
        // instead.
        if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            IsCleared = PickWiderBorder(cellBorders.Left.LineWidth, tableBorders.Vertical.LineWidth, true, ref width);
            return width;
        }
        // From here this cell's left style is None. A defined neighbour border wins if it is wider
        // than the table's vertical border. Otherwise an explicit none style gives 0, and as a
        // last resort the table's vertical border is used, with IsCleared true only when the row
        // and table vertical styles are both None.
        if (!previousCell.CellFormat.Borders.Right.IsBorderDefined)
        {
            return tableBorders.Vertical.LineWidth / 2f;
        }
        if (tableBorders.Vertical.LineWidth < previousCell.CellFormat.Borders.Right.LineWidth)
        {
            width = previousCell.CellFormat.Borders.Right.LineWidth / 2f;
            IsCleared = true;
            return width;
        }
        if (cellBorders.Left.HasNoneStyle)
        {
            IsCleared = true;
            return 0f;
        }
        width = tableBorders.Vertical.LineWidth / 2f;
        IsCleared = rowBorders.Vertical.BorderType == WelriTec.Documents.BorderStyle.None
            && tableBorders.Vertical.BorderType == WelriTec.Documents.BorderStyle.None;
        return width;
    }

    /// <summary>
    /// Follows the same order of cases as GetLeftBorderWidth but for the top edge: it writes
    /// IsHidden and uses the table's horizontal and top borders. The competing cell is the one
    /// GetHorizontallyMergedCell finds in the row above, so a horizontally merged span above is
    /// represented by its start cell. No branch here checks for an explicit none style.
    /// </summary>
    private float GetTopBorderWidth(int index, int rowIndex)
    {
        WelriTec.Documents.Borders cellBorders = tableCell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = tableCell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = tableCell.OwnerRow.RowFormat.Borders;
        float width = cellBorders.Top.LineWidth / 2f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Top.LineWidth / 2f;
            }
            return tableBorders.Horizontal.LineWidth / 2f;
        }
        if (rowIndex <= 0)
        {
            if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Top.LineWidth / 2f;
            }
            return tableBorders.Top.LineWidth / 2f;
        }
        WelriTec.TableCell aboveCell = GetHorizontallyMergedCell(rowIndex - 1);
        if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None && aboveCell.CellFormat.Borders.Bottom.IsBorderDefined)
        {
            IsHidden = PickWiderBorder(cellBorders.Top.LineWidth, aboveCell.CellFormat.Borders.Bottom.LineWidth, true, ref width);
            return width;
        }
        if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            IsHidden = PickWiderBorder(cellBorders.Top.LineWidth, tableBorders.Horizontal.LineWidth, true, ref width);
            return width;
        }
        if (!aboveCell.CellFormat.Borders.Bottom.IsBorderDefined)
        {
            return tableBorders.Horizontal.LineWidth / 2f;
        }
        if (tableBorders.Horizontal.LineWidth < aboveCell.CellFormat.Borders.Bottom.LineWidth)
        {
            width = aboveCell.CellFormat.Borders.Bottom.LineWidth / 2f;
            IsHidden = true;
            return width;
        }
        width = tableBorders.Horizontal.LineWidth / 2f;
        // Falls back to the table's horizontal border. IsHidden becomes true only when the row and
        // table horizontal styles are both None.
        IsHidden = rowBorders.Horizontal.BorderType == WelriTec.Documents.BorderStyle.None
            && tableBorders.Horizontal.BorderType == WelriTec.Documents.BorderStyle.None;
        return width;
    }

    /// <summary>
    /// Returns half the right-edge border width and sets IsEmpty. For a horizontal merge that
    /// starts here, the borders of the last continuing cell are used in place of this cell's own.
    /// For example, with cells 2 and 3 continuing and cell 4 not, index 1 gives mergeEnd 4: cell
    /// 3's borders are used and cell 4 becomes the neighbour.
    /// </summary>
    private float GetRightBorderWidth(int index, int lastCellIndex)
    {
        WelriTec.Documents.Borders cellBorders = tableCell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = tableCell.OwnerRow.OwnerTable.TableFormat.Borders;
        int mergeEnd = GetHorizontalMergeEnd(index, lastCellIndex);
        if (mergeEnd - 1 > index)
        {
            cellBorders = tableCell.OwnerRow.Cells[mergeEnd - 1].CellFormat.Borders;
        }
        float width = cellBorders.Right.LineWidth / 2f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Right.LineWidth / 2f;
            }
            return tableBorders.Vertical.LineWidth / 2f;
        }
        // The last cell in the row, or a merge that runs to the end of the row (mergeEnd equals
        // index), is treated as the table's outer right edge.
        if (index >= lastCellIndex || mergeEnd == index)
        {
            if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Right.LineWidth / 2f;
            }
            return tableBorders.Right.LineWidth / 2f;
        }
        WelriTec.TableCell nextCell = GetVerticallyMergedCell(mergeEnd);
        // An explicit none style still lets a defined neighbour's left border compete, with this
        // cell's width on the other side.
        bool useNextCell = cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None || cellBorders.Right.HasNoneStyle;
        if (useNextCell && nextCell.CellFormat.Borders.Left.IsBorderDefined)
        {
            IsEmpty = PickWiderBorder(cellBorders.Right.LineWidth, nextCell.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        else if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            IsEmpty = PickWiderBorder(cellBorders.Right.LineWidth, tableBorders.Vertical.LineWidth, false, ref width);
        }
        else if (nextCell.CellFormat.Borders.Left.IsBorderDefined)
        {
            IsEmpty = PickWiderBorder(tableBorders.Vertical.LineWidth, nextCell.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        else
        {
            // When neither side has a border, the table's vertical border is used and IsEmpty is
            // true.
            width = tableBorders.Vertical.LineWidth / 2f;
            IsEmpty = true;
        }
        // When this right border is Cleared and the neighbour lies in an earlier row (the start of
        // a vertical merge), the spanned cells are updated. The neighbour's IsCleared is set if
        // its left border is also Cleared. For each row from the neighbour's row up to, but not
        // including, this row, the cell just left of the neighbour's column gets IsEmpty false.
        // Parent() of those cells is expected to return a CellLayout.
        if (cellBorders.Right.BorderType == WelriTec.Documents.BorderStyle.Cleared)
        {
            int nextRowIndex = (((IRenderSurface)nextCell.OwnerRow).Parent() as CellProperties).ᜣ();
            int rowIndex = (((IRenderSurface)tableCell.OwnerRow).Parent() as CellProperties).ᜣ();
            if (nextRowIndex < rowIndex)
            {
                if (nextCell.CellFormat.Borders.Left.BorderType == WelriTec.Documents.BorderStyle.Cleared)
                {
                    (((IRenderSurface)nextCell).Parent() as CellLayout).IsCleared = true;
                }
                int nextCellIndex = (((IRenderSurface)nextCell).Parent() as CellLayout).CellIndex;
                if (nextCellIndex > 0)
                {
                    for (int row = nextRowIndex; row < rowIndex; row++)
                    {
                        int column = GetColumnIndex(nextCell, nextCellIndex, row);
                        if (column > 0)
                        {
                            (((IRenderSurface)tableCell.OwnerRow.OwnerTable.Rows[row].Cells[column - 1]).Parent() as CellLayout).IsEmpty = false;
                        }
                    }
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Returns half the bottom-edge border width and sets HasLeftMargin. The competing cell is
    /// taken from mergeEndRow, the first row below that does not continue this cell's vertical
    /// merge. If every row below continues the merge, mergeEndRow equals rowIndex and the
    /// comparison uses this row.
    /// </summary>
    private float GetBottomBorderWidth(int index, int lastCellIndex, int rowIndex, int lastRowIndex)
    {
        WelriTec.Documents.Borders cellBorders = tableCell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = tableCell.OwnerRow.OwnerTable.TableFormat.Borders;
        float width = cellBorders.Bottom.LineWidth / 2f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Bottom.LineWidth / 2f;
            }
            return tableBorders.Horizontal.LineWidth / 2f;
        }
        int mergeEndRow = GetVerticalMergeEnd(index, rowIndex, lastRowIndex);
        if (rowIndex >= lastRowIndex)
        {
            if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                return cellBorders.Bottom.LineWidth / 2f;
            }
            return tableBorders.Bottom.LineWidth / 2f;
        }
        // Maps this cell's left offset into mergeEndRow; it is used only in the width check
        // further down.
        int column = GetColumnIndex(tableCell, index, mergeEndRow);
        WelriTec.TableCell belowCell = GetHorizontallyMergedCell(mergeEndRow);
        bool hasBorder = cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None;
        if (hasBorder && belowCell.CellFormat.Borders.Top.IsBorderDefined)
        {
            HasLeftMargin = PickWiderBorder(cellBorders.Bottom.LineWidth, belowCell.CellFormat.Borders.Top.LineWidth, false, ref width);
        }
        else if (hasBorder)
        {
            HasLeftMargin = PickWiderBorder(cellBorders.Bottom.LineWidth, tableBorders.Horizontal.LineWidth, false, ref width);
        }
        else if (belowCell.CellFormat.Borders.Top.IsBorderDefined)
        {
            HasLeftMargin = PickWiderBorder(tableBorders.Horizontal.LineWidth, belowCell.CellFormat.Borders.Top.LineWidth, false, ref width);
        }
        else if (cellBorders.Bottom.HasNoneStyle)
        {
            HasLeftMargin = true;
            width = 0f;
        }
        else
        {
            width = tableBorders.Horizontal.LineWidth / 2f;
        }
        // Whenever this cell's bottom style is not None, the flag is reset to whether that style
        // is Cleared, replacing the comparison result.
        if (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            HasLeftMargin = cellBorders.Bottom.BorderType == WelriTec.Documents.BorderStyle.Cleared;
        }
        // A set flag is dropped again when the cell at mergeEndRow and the mapped column is
        // narrower than this cell. For example, a 200-wide cell above a 100-wide cell gives false.
        if (HasLeftMargin
            && tableCell.OwnerRow.OwnerTable.Rows[mergeEndRow].Cells[column].Width < tableCell.Width
            && cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            HasLeftMargin = false;
        }
        return width;
    }

    /// <summary>
    /// Returns the cell at index in this row, unless this cell continues a vertical merge; then it
    /// returns the cell that starts the merge in the column aligned with index. It checks the row
    /// directly above first, then walks upward until a row's aligned cell has VerticalMerge Start.
    /// If no start is found, or the row above neither starts nor continues a merge, the cell in
    /// this row is returned. Only this cell's merge state is tested, not that of the cell at index.
    /// </summary>
    private WelriTec.TableCell GetVerticallyMergedCell(int index)
    {
        int rowIndex = (((IRenderSurface)tableCell.OwnerRow).Parent() as CellProperties).ᜣ();
        if (rowIndex <= 0 || tableCell.CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
        {
            return tableCell.OwnerRow.Cells[index];
        }
        int column = GetColumnIndex(tableCell, index, rowIndex - 1);
        WelriTec.Formatting.CellFormat aboveFormat = tableCell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells[column].CellFormat;
        if (aboveFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
        {
            if (aboveFormat.VerticalMerge != WelriTec.Documents.CellMerge.Start)
            {
                return tableCell.OwnerRow.Cells[index];
            }
            return tableCell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells[column];
        }
        for (int row = rowIndex - 1; row >= 0; row--)
        {
            column = GetColumnIndex(tableCell, index, row);
            if (tableCell.OwnerRow.OwnerTable.Rows[row].Cells[column].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)
            {
                return tableCell.OwnerRow.OwnerTable.Rows[row].Cells[column];
            }
        }
        return tableCell.OwnerRow.Cells[index];
    }

    /// <summary>
    /// Maps this cell's left offset onto rowIndex and returns the cell found there, or the start of
    /// the horizontal merge it sits in. If the left neighbour is a Start, that neighbour is
    /// returned unless the mapped cell is itself a Start. If the left neighbour is a Continue, the
    /// method walks leftward to the nearest Start and falls back to the mapped cell when it finds
    /// none.
    /// </summary>
    private WelriTec.TableCell GetHorizontallyMergedCell(int rowIndex)
    {
        int index = CellIndex;
        int column = GetColumnIndex(tableCell, index, rowIndex);
        if (column <= 0)
        {
            return tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column];
        }
        if (tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column - 1].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
        {
            if (tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column - 1].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Start)
            {
                return tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column];
            }
            if (tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
            {
                return tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column];
            }
            return tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column - 1];
        }
        for (int i = column - 1; i >= 0; i--)
        {
            if (tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
            {
                return tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i];
            }
        }
        return tableCell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[column];
    }

    /// <summary>
    /// Sets width to half of the wider line and returns true only when otherWidth is strictly
    /// larger; ties keep ownWidth. Both branches use the same comparison, so the result depends
    /// only on the two widths. For example, own 1 against other 2.25 gives width 1.125 and true.
    /// </summary>
    private bool PickWiderBorder(float ownWidth, float otherWidth, bool isLeading, ref float width)
    {
        bool otherIsWider;
        if (isLeading)
        {
            otherIsWider = ownWidth < otherWidth;
        }
        else
        {
            otherIsWider = ownWidth < otherWidth;
        }
        if (otherIsWider)
        {
            width = otherWidth / 2f;
            return true;
        }
        width = ownWidth / 2f;
        return false;
    }

    /// <summary>
    /// Maps a cell to a cell index in another row by horizontal offset. It sums the widths of the
    /// cells before index in the cell's row, then walks the cells of rowIndex adding up their
    /// widths. An offset exactly on a boundary returns the next cell, or the last cell if none
    /// follows. Otherwise it returns the cell whose span contains the offset, and an offset past
    /// the row's total width returns 0. For example, offset 150 against widths 60, 90, 70 lands on
    /// a boundary and returns 2; against 80, 100 it returns 1.
    /// </summary>
    private int GetColumnIndex(WelriTec.TableCell cell, int index, int rowIndex)
    {
        float offset = 0f;
        for (int i = 0; i < index; i++)
        {
            offset += cell.OwnerRow.Cells[i].Width;
        }
        float rowOffset = 0f;
        for (int i = 0; i < cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count; i++)
        {
            rowOffset += cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i].Width;
            if (offset == rowOffset)
            {
                if (i != cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count - 1)
                {
                    return i + 1;
                }
                return i;
            }
            if (offset < rowOffset)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the index of the first cell after index whose HorizontalMerge is not Continue. If
    /// every later cell continues, or index is the last cell, it returns index itself.
    /// </summary>
    private int GetHorizontalMergeEnd(int index, int lastCellIndex)
    {
        for (int i = index + 1; i < lastCellIndex + 1; i++)
        {
            if (tableCell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                return i;
            }
        }
        return index;
    }

    /// <summary>
    /// Returns the first row below rowIndex where the cell at the same position is missing or does
    /// not continue a vertical merge. If every row down to lastRowIndex continues, it returns
    /// rowIndex. The lookup uses the cell index directly, not a width-based column.
    /// </summary>
    private int GetVerticalMergeEnd(int index, int rowIndex, int lastRowIndex)
    {
        for (int row = rowIndex + 1; row < lastRowIndex + 1; row++)
        {
            if (index >= tableCell.OwnerRow.OwnerTable.Rows[row].Cells.Count)
            {
                return row;
            }
            if (tableCell.OwnerRow.OwnerTable.Rows[row].Cells[index].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                return row;
            }
        }
        return rowIndex;
    }

    /// <summary>
    /// Uses this cell's own left padding unless it equals -0.05f. It then tries the row's paddings
    /// when they have HasKey(1) or are not empty, then the table's paddings the same way, and
    /// returns 5.4 when none of these apply.
    /// </summary>
    private float GetLeftPadding()
    {
        float padding = tableCell.CellFormat.Paddings.Left;
        if (padding != -0.05f)
        {
            return padding;
        }
        if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(1))
        {
            return tableCell.OwnerRow.RowFormat.Paddings.Left;
        }
        if (!tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
        {
            return tableCell.OwnerRow.RowFormat.Paddings.Left;
        }
        if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(1))
        {
            return tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
        }
        if (!tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
        {
            return tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
        }
        return 5.4f;
    }

    /// <summary>
    /// Same fallback order as GetLeftPadding for the right side, using HasKey(4), with 5.4 as the
    /// last resort.
    /// </summary>
    private float GetRightPadding()
    {
        float padding = tableCell.CellFormat.Paddings.Right;
        if (padding != -0.05f)
        {
            return padding;
        }
        if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(4))
        {
            return tableCell.OwnerRow.RowFormat.Paddings.Right;
        }
        if (!tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
        {
            return tableCell.OwnerRow.RowFormat.Paddings.Right;
        }
        if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(4))
        {
            return tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
        }
        if (!tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
        {
            return tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
        }
        return 5.4f;
    }

    /// <summary>
    /// The cell's own top padding falls back to the row, then the table, when it equals -0.05f or
    /// is 0 without HasValue(2). Unlike left and right, the last resort is 0, not 5.4. The result
    /// is then raised to the largest resolved top padding among the other cells in the row. For
    /// example, own 2 with others at 0 and 4 gives 4.
    /// </summary>
    private float GetTopPadding()
    {
        float padding = tableCell.CellFormat.Paddings.Top;
        if (padding == -0.05f || (padding == 0f && !tableCell.CellFormat.Paddings.HasValue(2)))
        {
            if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(2) || !tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                padding = tableCell.OwnerRow.RowFormat.Paddings.Top;
            }
            else if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) || !tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                padding = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
            }
            else
            {
                padding = 0f;
            }
        }
        for (int i = 0; i < tableCell.OwnerRow.Cells.Count; i++)
        {
            if (CellIndex != i)
            {
                UpdateTopPadding(ref padding, i);
            }
        }
        return padding;
    }

    /// <summary>
    /// Resolves the top padding of the cell at index with the same fallback as GetTopPadding, and
    /// only ever raises padding, never lowers it.
    /// </summary>
    private void UpdateTopPadding(ref float padding, int index)
    {
        WelriTec.TableCell cell = tableCell.OwnerRow.Cells[index];
        float value = cell.CellFormat.Paddings.Top;
        if (value == -0.05f || (value == 0f && !cell.CellFormat.Paddings.HasValue(2)))
        {
            if (cell.OwnerRow.RowFormat.Paddings.HasKey(2) || !cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                value = cell.OwnerRow.RowFormat.Paddings.Top;
            }
            else if (cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) || !cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                value = cell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
            }
            else
            {
                value = 0f;
            }
        }
        if (value > padding)
        {
            padding = value;
        }
    }

    /// <summary>
    /// Bottom counterpart of GetTopPadding, using HasValue(3) and HasKey(3). For example, an unset
    /// own value with a row bottom padding of 1 available and another cell at 3 gives 3.
    /// </summary>
    private float GetBottomPadding()
    {
        float padding = tableCell.CellFormat.Paddings.Bottom;
        if (padding == -0.05f || (padding == 0f && !tableCell.CellFormat.Paddings.HasValue(3)))
        {
            if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(3) || !tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                padding = tableCell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) || !tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                padding = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            else
            {
                padding = 0f;
            }
        }
        for (int i = 0; i < tableCell.OwnerRow.Cells.Count; i++)
        {
            if (CellIndex != i)
            {
                UpdateBottomPadding(ref padding, i);
            }
        }
        return padding;
    }

    /// <summary>
    /// Raises padding to the resolved bottom padding of the cell at index when that value is
    /// larger.
    /// </summary>
    private void UpdateBottomPadding(ref float padding, int index)
    {
        WelriTec.TableCell cell = tableCell.OwnerRow.Cells[index];
        float value = cell.CellFormat.Paddings.Bottom;
        if (value == -0.05f || (value == 0f && !cell.CellFormat.Paddings.HasValue(3)))
        {
            if (cell.OwnerRow.RowFormat.Paddings.HasKey(3) || !cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                value = cell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else if (cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) || !cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                value = cell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            else
            {
                value = 0f;
            }
        }
        if (value > padding)
        {
            padding = value;
        }
    }
}
