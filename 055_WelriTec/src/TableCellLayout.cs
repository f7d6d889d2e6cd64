/// <summary>
/// Computes, in the constructor, a table cell's column number, merge flags, paddings and border
/// half-widths. The constructor numbers the cell from its previous sibling's TableCellLayout.
/// InitializePaddings then resolves paddings through the cell, row and table formats and calls four
/// border helpers, which weigh this cell's line against a neighbour's and the table's lines.
/// InitializeMergeFlags runs last. Neighbour lookups match cells in other rows by cumulative width
/// and follow merges back to their Start cells. Border helpers also record outcomes in boolean
/// flags, and GetRightBorderWidth writes such flags into the layouts of cells in earlier rows.
/// </summary>
internal class TableCellLayout : PageContainer {
    private WelriTec.TableCell cell;

    private bool isVerticalMergeStart;

    private bool isBorderClearPending;

    private bool isLeftBorderCleared;

    private bool isRightBorderCleared;

    private float cellSpacing;

    private float leftBorderWidth;

    private float topBorderWidth;

    private float bottomBorderWidth;

    private bool isHorizontalMergeContinue;

    private bool isHorizontalMergeStart;

    private bool hasCustomBorders;

    private bool isVerticalMergeContinue;

    /// <summary>
    /// Zero-based column of this cell in its row; the constructor starts it at -1 and then always
    /// assigns 0 or the previous sibling's CellIndex plus one.
    /// </summary>
    private int cellIndex;

    private System.Drawing.RectangleF bounds;

    internal System.Drawing.RectangleF Bounds {
        get {
            return this.bounds;
        }
        set {
            this.bounds = value;
        }
    }

    public int CellIndex {
        get {
            return this.cellIndex;
        }
        set {
            this.cellIndex = value;
        }
    }

    /// <summary>
    /// GetTopBorderWidth stores its conflict outcome here during InitializePaddings, but
    /// InitializeMergeFlags runs afterwards and replaces it with the format's vertical merge state.
    /// </summary>
    internal bool IsVerticalMergeStart {
        get {
            return this.isVerticalMergeStart;
        }
        set {
            this.isVerticalMergeStart = value;
        }
    }

    /// <summary>
    /// Written only by GetBottomBorderWidth in the shown code; the cell's own styled bottom line
    /// overrides whatever that method computed first.
    /// </summary>
    internal bool IsBorderClearPending {
        get {
            return this.isBorderClearPending;
        }
        set {
            this.isBorderClearPending = value;
        }
    }

    /// <summary>
    /// Set by this cell's GetLeftBorderWidth, and may also be set to true by GetRightBorderWidth of
    /// a cell in a later row when this cell starts a vertical merge.
    /// </summary>
    internal bool IsLeftBorderCleared {
        get {
            return this.isLeftBorderCleared;
        }
        set {
            this.isLeftBorderCleared = value;
        }
    }

    /// <summary>
    /// Set by this cell's GetRightBorderWidth; a cell in a later row may reset it to false on cells
    /// of earlier rows.
    /// </summary>
    internal bool IsRightBorderCleared {
        get {
            return this.isRightBorderCleared;
        }
        set {
            this.isRightBorderCleared = value;
        }
    }

    internal float CellSpacing {
        get {
            return this.cellSpacing;
        }
        set {
            this.cellSpacing = value;
        }
    }

    internal float LeftBorderWidth {
        get {
            return this.leftBorderWidth;
        }
        set {
            this.leftBorderWidth = value;
        }
    }

    internal float TopBorderWidth {
        get {
            return this.topBorderWidth;
        }
        set {
            this.topBorderWidth = value;
        }
    }

    internal float BottomBorderWidth {
        get {
            return this.bottomBorderWidth;
        }
        set {
            this.bottomBorderWidth = value;
        }
    }

    internal bool IsHorizontalMergeContinue {
        get {
            return this.isHorizontalMergeContinue;
        }
        set {
            this.isHorizontalMergeContinue = value;
        }
    }

    internal bool IsHorizontalMergeStart {
        get {
            return this.isHorizontalMergeStart;
        }
        set {
            this.isHorizontalMergeStart = value;
        }
    }

    internal bool HasCustomBorders {
        get {
            return this.hasCustomBorders;
        }
        set {
            this.hasCustomBorders = value;
        }
    }

    internal bool IsVerticalMergeContinue {
        get {
            return this.isVerticalMergeContinue;
        }
        set {
            this.isVerticalMergeContinue = value;
        }
    }

    internal TableCellLayout(WelriTec.TableCell tableCell) : 
            base(Spire.Layouting.ChildrenLayoutDirection.Vertical) {
        this.cellIndex = -1;
        this.bounds = default(System.Drawing.RectangleF);
        this.cell = tableCell;
        // The previous sibling's ᜁ() result counts only if it is a TableCellLayout; a first cell,
        // or a sibling without one, gets 0. For example, siblings numbered 0 and 1 give this cell
        // 2.
        TableCellLayout previous = null;
        if ((tableCell.PreviousSibling != null)) {
            previous = ((tableCell.PreviousSibling as ContentHost).ᜁ() as TableCellLayout);
        }
        if ((previous != null)) {
            this.CellIndex = (previous.CellIndex + 1);
        }
        else {
            this.CellIndex = 0;
        }
        // CellIndex must be set first because every border and padding helper reads it; swapping
        // these two calls would let GetTopBorderWidth's result in IsVerticalMergeStart survive
        // construction.
        this.InitializePaddings();
        this.InitializeMergeFlags();
        WelriTec.Formatting.CellFormat format = this.cell.CellFormat;
        if ((format.TextDirection != WelriTec.Documents.TextDirection.TopToBottom)) {
            this.ᜮ(true);
        }
        base.ᜀ(format.VerticalAlignment);
        this.ژ(format.TextWrap);
    }

    /// <summary>
    /// A horizontal Start on the last cell of the row is not flagged, since no cell to its right
    /// could continue it; with 4 cells, Start on index 3 gives false.
    /// </summary>
    private void InitializeMergeFlags() {
        WelriTec.Formatting.CellFormat format = this.cell.CellFormat;
        int index = this.CellIndex;
        this.IsHorizontalMergeStart = ((format.HorizontalMerge == WelriTec.Documents.CellMerge.Start) 
                        && (index < (this.cell.OwnerRow.Cells.Count - 1)));
        this.IsHorizontalMergeContinue = (format.HorizontalMerge == WelriTec.Documents.CellMerge.Continue);
        this.IsVerticalMergeStart = (format.VerticalMerge == WelriTec.Documents.CellMerge.Start);
        this.IsVerticalMergeContinue = (format.VerticalMerge == WelriTec.Documents.CellMerge.Continue);
    }

    /// <summary>
    /// Produces two groups of four values in the order left, top, right, bottom: the first from
    /// paddings less border half-widths, the second from cell spacing plus border half-widths.
    /// </summary>
    private void InitializePaddings() {
        _ = this.cell.CellFormat.Paddings;
        float left = this.cell.CellFormat.Paddings.Left;
        float right = this.cell.CellFormat.Paddings.Right;
        float top = this.cell.CellFormat.Paddings.Top;
        float bottom = this.cell.CellFormat.Paddings.Bottom;
        int index = this.CellIndex;
        // Row position taken from ᜢ() on the row's ᜁ() result; every border helper uses it as the
        // index into the table's Rows.
        int rowIndex = (((ContentHost)this.cell.OwnerRow).ᜁ() as PageContainer).ᜢ();
        int lastCellIndex = (this.cell.OwnerRow.Cells.Count - 1);
        int lastRowIndex = (this.cell.OwnerRow.OwnerTable.Rows.Count - 1);
        // Each helper returns half of the winning line width and may set border flags as side
        // effects, so these calls must happen before any flag is read.
        float leftBorder = this.GetLeftBorderWidth(index);
        float topBorder = this.GetTopBorderWidth(index, rowIndex);
        float rightBorder = this.GetRightBorderWidth(index, lastCellIndex);
        float bottomBorder = this.GetBottomBorderWidth(index, lastCellIndex, rowIndex, lastRowIndex);
        float spacing = 0f;
        // Spacing is doubled, so a CellSpacingEx of 2 adds 4 to each side of the second group.
        if ((this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)) {
            spacing = (this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f);
        }
        // A cell sharing table paddings takes the row's paddings when the row carries its own
        // table properties, otherwise the table's. Top and bottom are then raised to the largest
        // resolved value among cells that do not share table paddings, so one such cell can push
        // the row's vertical padding up.
        if (this.cell.CellFormat.SamePaddingsAsTable) {
            if (this.cell.OwnerRow.HasTblPrEx) {
                left = this.cell.OwnerRow.RowFormat.Paddings.Left;
                right = this.cell.OwnerRow.RowFormat.Paddings.Right;
                top = this.cell.OwnerRow.RowFormat.Paddings.Top;
                bottom = this.cell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else {
                left = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                right = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
                top = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
                bottom = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            for (int i = 0; (i < this.cell.OwnerRow.Cells.Count); i = (i + 1)) {
                if ((this.cell.OwnerRow.Cells[i].CellFormat.SamePaddingsAsTable == false)) {
                    this.UpdateMaxTopPadding(ref top, i);
                }
            }
            for (int i = 0; (i < this.cell.OwnerRow.Cells.Count); i = (i + 1)) {
                if ((this.cell.OwnerRow.Cells[i].CellFormat.SamePaddingsAsTable == false)) {
                    this.UpdateMaxBottomPadding(ref bottom, i);
                }
            }
        }
        else {
            // Each side resolves separately through the cell, row and table fallbacks in the
            // helpers below.
            left = this.GetLeftPadding();
            right = this.GetRightPadding();
            top = this.GetTopPadding();
            bottom = this.GetBottomPadding();
        }
        // Row paddings act as a second fallback for top and bottom. A top of 0 with a row top of 2
        // yields 2, and a negative top with a row top of 0 yields 0.
        float rowTop = this.cell.OwnerRow.RowFormat.Paddings.Top;
        float rowBottom = this.cell.OwnerRow.RowFormat.Paddings.Bottom;
        // The left and right inner paddings are clamped at zero when the border is wider than the
        // padding.
        this.ᜀ().ᜂ((((left - leftBorder) <= 0f) ? 0f : (left - leftBorder)));
        this.ᜀ().ᜁ(((top > 0f) ? top : ((rowTop > 0f) ? rowTop : 0f)));
        this.ᜀ().ᜃ((((right - rightBorder) <= 0f) ? 0f : (right - rightBorder)));
        this.ᜀ().ᜀ(((bottom > 0f) ? bottom : ((rowBottom > 0f) ? rowBottom : 0f)));
        // Example: a spacing of 4 and a left half-width of 0.75 give 4.75.
        this.ŉ().ᜂ((spacing + leftBorder));
        this.ŉ().ᜁ((spacing + topBorder));
        this.ŉ().ᜃ((spacing + rightBorder));
        this.ŉ().ᜀ((spacing + bottomBorder));
    }

    /// <summary>
    /// With cell spacing, only this cell's line and the table's inside vertical line matter. In the
    /// first column, this cell's line or the table's outer left line applies. Otherwise the line
    /// shared with the left neighbour decides, and IsLeftBorderCleared records whether the
    /// neighbour takes the edge.
    /// </summary>
    private float GetLeftBorderWidth(int index) {
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = this.cell.OwnerRow.RowFormat.Borders;
        float width = (cellBorders.Left.LineWidth / 2f);
        if ((this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)) {
            if ((cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Left.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Vertical.LineWidth / 2f);
            }
            return width;
        }
        if ((index <= 0)) {
            if ((cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Left.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Left.LineWidth / 2f);
            }
            return width;
        }
        // The neighbour is the cell to the left. When this cell continues a vertical merge,
        // FindVerticalMergeOwner may return instead the Start cell above at that position.
        WelriTec.TableCell previous = this.FindVerticalMergeOwner((index - 1));
        // A styled left line competes with the neighbour's defined right line, or else with the
        // table's inside vertical line. For example, 1 against 2 gives a width of 1 and sets the
        // flag.
        if ((cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)) {
            if (previous.CellFormat.Borders.Right.IsBorderDefined) {
                this.IsLeftBorderCleared = this.ResolveBorderConflict(cellBorders.Left.LineWidth, previous.CellFormat.Borders.Right.LineWidth, true, ref width);
            }
            else {
                this.IsLeftBorderCleared = this.ResolveBorderConflict(cellBorders.Left.LineWidth, tableBorders.Vertical.LineWidth, true, ref width);
            }
            return width;
        }
        // With no own line and no defined right line on the neighbour, the table's inside vertical
        // line applies and the flag is left unchanged.
        if ((previous.CellFormat.Borders.Right.IsBorderDefined == false)) {
            width = (tableBorders.Vertical.LineWidth / 2f);
            return width;
        }
        // The neighbour's line wins only when it is strictly wider than the table's inside line.
        // This test precedes the none-style test, so a wider neighbour line still yields a nonzero
        // width.
        if ((tableBorders.Vertical.LineWidth < previous.CellFormat.Borders.Right.LineWidth)) {
            width = (previous.CellFormat.Borders.Right.LineWidth / 2f);
            this.IsLeftBorderCleared = true;
            return width;
        }
        if (cellBorders.Left.HasNoneStyle) {
            this.IsLeftBorderCleared = true;
            width = 0f;
            return width;
        }
        // In the remaining case the edge counts as cleared only when both the row's and the
        // table's inside vertical lines are None.
        width = (tableBorders.Vertical.LineWidth / 2f);
        this.IsLeftBorderCleared = ((rowBorders.Vertical.BorderType == WelriTec.Documents.BorderStyle.None) 
                        && (tableBorders.Vertical.BorderType == WelriTec.Documents.BorderStyle.None));
        return width;
    }

    /// <summary>
    /// Uses the same priority scheme as GetLeftBorderWidth for the top edge against the row above,
    /// with the table's Horizontal and Top lines. The conflict outcome goes to
    /// IsVerticalMergeStart, and there is no none-style branch.
    /// </summary>
    private float GetTopBorderWidth(int index, int rowIndex) {
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = this.cell.OwnerRow.RowFormat.Borders;
        float width = (cellBorders.Top.LineWidth / 2f);
        if ((this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)) {
            if ((cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Top.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Horizontal.LineWidth / 2f);
            }
            return width;
        }
        // In the first row there is no cell above, so the cell's top line or the table's outer top
        // line is used.
        if ((rowIndex <= 0)) {
            if ((cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Top.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Top.LineWidth / 2f);
            }
            return width;
        }
        // The cell above is found by cumulative width and moved to its horizontal merge Start, so
        // rows split into different columns still line up.
        WelriTec.TableCell above = this.FindHorizontalMergeOwner((rowIndex - 1));
        if ((cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)) {
            if (above.CellFormat.Borders.Bottom.IsBorderDefined) {
                this.IsVerticalMergeStart = this.ResolveBorderConflict(cellBorders.Top.LineWidth, above.CellFormat.Borders.Bottom.LineWidth, true, ref width);
            }
            else {
                this.IsVerticalMergeStart = this.ResolveBorderConflict(cellBorders.Top.LineWidth, tableBorders.Horizontal.LineWidth, true, ref width);
            }
            return width;
        }
        if ((above.CellFormat.Borders.Bottom.IsBorderDefined == false)) {
            width = (tableBorders.Horizontal.LineWidth / 2f);
            return width;
        }
        if ((tableBorders.Horizontal.LineWidth < above.CellFormat.Borders.Bottom.LineWidth)) {
            width = (above.CellFormat.Borders.Bottom.LineWidth / 2f);
            this.IsVerticalMergeStart = true;
            return width;
        }
        width = (tableBorders.Horizontal.LineWidth / 2f);
        this.IsVerticalMergeStart = ((rowBorders.Horizontal.BorderType == WelriTec.Documents.BorderStyle.None) 
                        && (tableBorders.Horizontal.BorderType == WelriTec.Documents.BorderStyle.None));
        return width;
    }

    /// <summary>
    /// Resolves the right edge against the next cell that is not a horizontal Continue. If cells
    /// after this one continue a merge, the last such cell supplies the right line: with index 1
    /// and cells 2 and 3 set to Continue, nextIndex is 4 and cell 3's borders are read.
    /// </summary>
    private float GetRightBorderWidth(int index, int lastCellIndex) {
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        int nextIndex = this.FindNextUnmergedCell(index, lastCellIndex);
        if (((nextIndex - 1) > index)) {
            cellBorders = this.cell.OwnerRow.Cells[(nextIndex - 1)].CellFormat.Borders;
        }
        float width = (cellBorders.Right.LineWidth / 2f);
        if ((this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)) {
            if ((cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Right.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Vertical.LineWidth / 2f);
            }
            return width;
        }
        // If this is the last cell, or every later cell continues a merge (FindNextUnmergedCell
        // returned index), the table's outer right line is the fallback.
        if (((index >= lastCellIndex) 
                    || (nextIndex == index))) {
            if ((cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Right.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Right.LineWidth / 2f);
            }
            return width;
        }
        WelriTec.TableCell next = this.FindVerticalMergeOwner(nextIndex);
        // A right line competes here if it has a style or has the none style, so an explicit none
        // still competes with the neighbour's left line.
        bool useCellRight = ((cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None) 
                        || cellBorders.Right.HasNoneStyle);
        // When neither this cell nor the neighbour defines a line, the table's inside vertical
        // line is used and the edge is marked cleared.
        if ((useCellRight && next.CellFormat.Borders.Left.IsBorderDefined)) {
            this.IsRightBorderCleared = this.ResolveBorderConflict(cellBorders.Right.LineWidth, next.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        else {
            if ((cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)) {
                this.IsRightBorderCleared = this.ResolveBorderConflict(cellBorders.Right.LineWidth, tableBorders.Vertical.LineWidth, false, ref width);
            }
            else {
                if (next.CellFormat.Borders.Left.IsBorderDefined) {
                    this.IsRightBorderCleared = this.ResolveBorderConflict(tableBorders.Vertical.LineWidth, next.CellFormat.Borders.Left.LineWidth, false, ref width);
                }
                else {
                    width = (tableBorders.Vertical.LineWidth / 2f);
                    this.IsRightBorderCleared = true;
                }
            }
        }
        // When this cell's right line is Cleared and the neighbour is a merge Start in an earlier
        // row, flags on cells in those earlier rows are adjusted too.
        if ((cellBorders.Right.BorderType == WelriTec.Documents.BorderStyle.Cleared)) {
            int nextRowIndex = (((ContentHost)next.OwnerRow).ᜁ() as PageContainer).ᜢ();
            int currentRowIndex = (((ContentHost)this.cell.OwnerRow).ᜁ() as PageContainer).ᜢ();
            if ((nextRowIndex < currentRowIndex)) {
                // If the Start cell's own left line is Cleared, its layout gets
                // IsLeftBorderCleared set.
                if ((next.CellFormat.Borders.Left.BorderType == WelriTec.Documents.BorderStyle.Cleared)) {
                    (((ContentHost)next).ᜁ() as TableCellLayout).IsLeftBorderCleared = true;
                }
                int nextCellIndex = (((ContentHost)next).ᜁ() as TableCellLayout).CellIndex;
                // For each row from the Start's row down to the row above this one, the cell just
                // left of the Start's position, found by width, has IsRightBorderCleared reset. A
                // Start in column 0 has no left neighbour, so nothing is reset.
                if ((nextCellIndex > 0)) {
                    for (int row = nextRowIndex; (row < currentRowIndex); row = (row + 1)) {
                        int found = this.GetCellIndexByWidth(next, nextCellIndex, row);
                        if ((found > 0)) {
                            (((ContentHost)this.cell.OwnerRow.OwnerTable.Rows[row].Cells[(found - 1)]).ᜁ() as TableCellLayout).IsRightBorderCleared = false;
                        }
                    }
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Compares against the first lower row whose cell at the same column index is not a vertical
    /// Continue, so a merge Start takes its bottom line from below the whole merged block.
    /// </summary>
    private float GetBottomBorderWidth(int index, int lastCellIndex, int rowIndex, int lastRowIndex) {
        WelriTec.Documents.Borders cellBorders = this.cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = this.cell.OwnerRow.OwnerTable.TableFormat.Borders;
        float width = (cellBorders.Bottom.LineWidth / 2f);
        if ((this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)) {
            if ((cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Bottom.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Horizontal.LineWidth / 2f);
            }
            return width;
        }
        int nextRowIndex = this.FindNextUnmergedRow(index, rowIndex, lastRowIndex);
        // In the last row, zero spacing on the table or the row together with the row's bottom
        // reporting EqualsDefined flags the edge and keeps this cell's half-width. Otherwise the
        // cell's line or the table's outer bottom line is used.
        if ((rowIndex >= lastRowIndex)) {
            if ((((this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacing == 0f) 
                        || (this.cell.OwnerRow.RowFormat.CellSpacing == 0f)) 
                        && this.cell.OwnerRow.RowFormat.Borders.Bottom.EqualsDefined)) {
                this.IsBorderClearPending = true;
                return width;
            }
            if ((cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)) {
                width = (cellBorders.Bottom.LineWidth / 2f);
            }
            else {
                width = (tableBorders.Bottom.LineWidth / 2f);
            }
            return width;
        }
        // belowIndex is the column under this cell found by width and serves only the width test
        // at the end. below is that row's cell moved to its horizontal merge Start.
        int belowIndex = this.GetCellIndexByWidth(this.cell, index, nextRowIndex);
        WelriTec.TableCell below = this.FindHorizontalMergeOwner(nextRowIndex);
        if ((cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)) {
            if (below.CellFormat.Borders.Top.IsBorderDefined) {
                this.IsBorderClearPending = this.ResolveBorderConflict(cellBorders.Bottom.LineWidth, below.CellFormat.Borders.Top.LineWidth, false, ref width);
            }
            else {
                // With no defined top line below and zero spacing on the table or the row, the
                // edge is flagged and this cell's half-width is kept without consulting the
                // table's inside line.
                if (((this.cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx == 0f) 
                            || (this.cell.OwnerRow.RowFormat.CellSpacing == 0f))) {
                    this.IsBorderClearPending = true;
                    return width;
                }
                this.IsBorderClearPending = this.ResolveBorderConflict(cellBorders.Bottom.LineWidth, tableBorders.Horizontal.LineWidth, false, ref width);
            }
        }
        else {
            if (below.CellFormat.Borders.Top.IsBorderDefined) {
                this.IsBorderClearPending = this.ResolveBorderConflict(tableBorders.Horizontal.LineWidth, below.CellFormat.Borders.Top.LineWidth, false, ref width);
            }
            else {
                // If neither side has a line, an explicit none style gives a width of 0 and flags
                // the edge; otherwise the table's inside horizontal line applies.
                if (cellBorders.Bottom.HasNoneStyle) {
                    this.IsBorderClearPending = true;
                    width = 0f;
                }
                else {
                    width = (tableBorders.Horizontal.LineWidth / 2f);
                }
            }
        }
        // A styled bottom line replaces the flag computed above: the flag is true only for the
        // Cleared style.
        if ((cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)) {
            this.IsBorderClearPending = (cellBorders.Bottom.BorderType == WelriTec.Documents.BorderStyle.Cleared);
        }
        // If the cell below is narrower than this cell, for example 50 against 100, the flag is
        // set back to false.
        if (((this.IsBorderClearPending 
                    && (this.cell.OwnerRow.OwnerTable.Rows[nextRowIndex].Cells[belowIndex].Width < this.cell.Width)) 
                    && (cellBorders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None))) {
            this.IsBorderClearPending = false;
        }
        return width;
    }

    /// <summary>
    /// Returns the cell at the given column in this row, unless this cell continues a vertical
    /// merge and the row above holds a Start or Continue at that position. In that case it returns
    /// the Start, walking up through Continue cells. If the walk finds no Start, the cell in this
    /// row is returned.
    /// </summary>
    private WelriTec.TableCell FindVerticalMergeOwner(int index) {
        int rowIndex = (((ContentHost)this.cell.OwnerRow).ᜁ() as PageContainer).ᜢ();
        if (((rowIndex > 0) 
                    && (this.cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue))) {
            // The offset comes from this row's widths, so the match is by horizontal position, not
            // by column index.
            int found = this.GetCellIndexByWidth(this.cell, index, (rowIndex - 1));
            WelriTec.TableCell above = this.cell.OwnerRow.OwnerTable.Rows[(rowIndex - 1)].Cells[found];
            if ((above.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue)) {
                for (int row = (rowIndex - 1); (row >= 0); row = (row - 1)) {
                    found = this.GetCellIndexByWidth(this.cell, index, row);
                    if ((this.cell.OwnerRow.OwnerTable.Rows[row].Cells[found].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)) {
                        return this.cell.OwnerRow.OwnerTable.Rows[row].Cells[found];
                    }
                }
            }
            else {
                if ((above.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)) {
                    return above;
                }
            }
        }
        return this.cell.OwnerRow.Cells[index];
    }

    /// <summary>
    /// Finds the cell in the given row under this cell's position. If the cell before it is a
    /// Continue, it steps left to the nearest Start. If the previous cell is a Start and the found
    /// cell is not, that Start is returned. Otherwise, including column 0 and a fruitless walk, the
    /// found cell is returned.
    /// </summary>
    private WelriTec.TableCell FindHorizontalMergeOwner(int rowIndex) {
        int found = this.GetCellIndexByWidth(this.cell, this.CellIndex, rowIndex);
        if ((found > 0)) {
            WelriTec.TableCell previous = this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[(found - 1)];
            if ((previous.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)) {
                for (int i = (found - 1); (i >= 0); i = (i - 1)) {
                    if ((this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)) {
                        return this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i];
                    }
                }
            }
            else {
                if (((previous.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start) 
                            && (this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[found].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Start))) {
                    return previous;
                }
            }
        }
        return this.cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[found];
    }

    /// <summary>
    /// Sets width to half of the wider line and returns true only when the adjacent line is
    /// strictly wider, so ties go to the own line. For example, 1 against 2 gives 1 and true, and 2
    /// against 2 gives 1 and false.
    /// </summary>
    private bool ResolveBorderConflict(float ownWidth, float adjacentWidth, bool leadingSide, ref float width) {
        if ((ownWidth < adjacentWidth)) {
            width = (adjacentWidth / 2f);
            return true;
        }
        width = (ownWidth / 2f);
        return false;
    }

    /// <summary>
    /// Offset is the summed width of the cells before index in source's row. Walking the target
    /// row, a right edge equal to the offset returns the next cell (or i for the last cell), and
    /// the first cell extending past the offset is returned. For example, widths 100 and 50 give an
    /// offset of 150; a target of 120, 30, 80 returns 2, and a target of 200, 30 returns 0.
    /// </summary>
    private int GetCellIndexByWidth(WelriTec.TableCell source, int index, int rowIndex) {
        float offset = 0f;
        for (int i = 0; (i < index); i = (i + 1)) {
            offset = (offset + source.OwnerRow.Cells[i].Width);
        }
        float position = 0f;
        int count = source.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count;
        for (int i = 0; (i < count); i = (i + 1)) {
            position = (position + source.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i].Width);
            // The equality test is exact, so a boundary matches only when the float sums agree
            // exactly; otherwise the cell that straddles the offset is returned.
            if ((offset == position)) {
                if ((i == (count - 1))) {
                    return i;
                }
                return (i + 1);
            }
            if ((offset < position)) {
                return i;
            }
        }
        // Reached when the offset lies beyond the target row's total width, or the row has no
        // cells.
        return 0;
    }

    /// <summary>
    /// Returns the first later index whose horizontal merge is not Continue, or index itself when
    /// every later cell continues the merge or there is none. GetRightBorderWidth treats that
    /// returned index as having no right neighbour.
    /// </summary>
    private int FindNextUnmergedCell(int index, int lastCellIndex) {
        int next = (index + 1);
        while ((next < (lastCellIndex + 1))) {
            if ((this.cell.OwnerRow.Cells[next].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)) {
                return next;
            }
            next = (next + 1);
        }
        return index;
    }

    /// <summary>
    /// Scans later rows at the same column index, not by width. It returns the first row that is
    /// too short to have that column or whose cell there is not a vertical Continue, or rowIndex
    /// when no such row exists.
    /// </summary>
    private int FindNextUnmergedRow(int index, int rowIndex, int lastRowIndex) {
        int next = (rowIndex + 1);
        while ((next < (lastRowIndex + 1))) {
            if ((index >= this.cell.OwnerRow.OwnerTable.Rows[next].Cells.Count)) {
                return next;
            }
            if ((this.cell.OwnerRow.OwnerTable.Rows[next].Cells[index].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)) {
                return next;
            }
            next = (next + 1);
        }
        return rowIndex;
    }

    /// <summary>
    /// A stored left of exactly -0.05f falls back to the row's left when the row paddings have key
    /// 1 or are not empty, then to the table's under the same test, then to 5.4f. Any other value
    /// is kept.
    /// </summary>
    private float GetLeftPadding() {
        float left = this.cell.CellFormat.Paddings.Left;
        if ((left == -0.05f)) {
            if ((this.cell.OwnerRow.RowFormat.Paddings.HasKey(1) 
                        || (this.cell.OwnerRow.RowFormat.Paddings.IsEmpty == false))) {
                left = this.cell.OwnerRow.RowFormat.Paddings.Left;
            }
            else {
                if ((this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(1) 
                            || (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty == false))) {
                    left = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                }
                else {
                    left = 5.4f;
                }
            }
        }
        return left;
    }

    /// <summary>
    /// Uses the same fallback chain as GetLeftPadding, checking key 4 and the right side.
    /// </summary>
    private float GetRightPadding() {
        float right = this.cell.CellFormat.Paddings.Right;
        if ((right == -0.05f)) {
            if ((this.cell.OwnerRow.RowFormat.Paddings.HasKey(4) 
                        || (this.cell.OwnerRow.RowFormat.Paddings.IsEmpty == false))) {
                right = this.cell.OwnerRow.RowFormat.Paddings.Right;
            }
            else {
                if ((this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(4) 
                            || (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty == false))) {
                    right = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
                }
                else {
                    right = 5.4f;
                }
            }
        }
        return right;
    }

    /// <summary>
    /// Top also falls back when it is 0 and HasValue(2) is false, and its last fallback is 0 rather
    /// than 5.4f. The result is raised to the largest resolved top of the other cells: own 0 with
    /// others at 1.5 and 3 gives 3.
    /// </summary>
    private float GetTopPadding() {
        float top = this.cell.CellFormat.Paddings.Top;
        if (((top == -0.05f) 
                    || ((top == 0f) 
                    && (this.cell.CellFormat.Paddings.HasValue(2) == false)))) {
            if ((this.cell.OwnerRow.RowFormat.Paddings.HasKey(2) 
                        || (this.cell.OwnerRow.RowFormat.Paddings.IsEmpty == false))) {
                top = this.cell.OwnerRow.RowFormat.Paddings.Top;
            }
            else {
                if ((this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) 
                            || (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty == false))) {
                    top = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
                }
                else {
                    top = 0f;
                }
            }
        }
        for (int i = 0; (i < this.cell.OwnerRow.Cells.Count); i = (i + 1)) {
            if ((this.CellIndex != i)) {
                this.UpdateMaxTopPadding(ref top, i);
            }
        }
        return top;
    }

    /// <summary>
    /// Resolves the other cell's top through the same fallback chain, using that cell's row and
    /// table, and only ever raises maxTop.
    /// </summary>
    private void UpdateMaxTopPadding(ref float maxTop, int index) {
        WelriTec.TableCell other = this.cell.OwnerRow.Cells[index];
        float top = other.CellFormat.Paddings.Top;
        if (((top == -0.05f) 
                    || ((top == 0f) 
                    && (other.CellFormat.Paddings.HasValue(2) == false)))) {
            if ((other.OwnerRow.RowFormat.Paddings.HasKey(2) 
                        || (other.OwnerRow.RowFormat.Paddings.IsEmpty == false))) {
                top = other.OwnerRow.RowFormat.Paddings.Top;
            }
            else {
                if ((other.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) 
                            || (other.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty == false))) {
                    top = other.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
                }
                else {
                    top = 0f;
                }
            }
        }
        if ((top > maxTop)) {
            maxTop = top;
        }
    }

    /// <summary>
    /// Mirrors GetTopPadding for the bottom with key 3, so this cell's bottom is at least each
    /// other cell's resolved bottom.
    /// </summary>
    private float GetBottomPadding() {
        float bottom = this.cell.CellFormat.Paddings.Bottom;
        if (((bottom == -0.05f) 
                    || ((bottom == 0f) 
                    && (this.cell.CellFormat.Paddings.HasValue(3) == false)))) {
            if ((this.cell.OwnerRow.RowFormat.Paddings.HasKey(3) 
                        || (this.cell.OwnerRow.RowFormat.Paddings.IsEmpty == false))) {
                bottom = this.cell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else {
                if ((this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) 
                            || (this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty == false))) {
                    bottom = this.cell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
                }
                else {
                    bottom = 0f;
                }
            }
        }
        for (int i = 0; (i < this.cell.OwnerRow.Cells.Count); i = (i + 1)) {
            if ((this.CellIndex != i)) {
                this.UpdateMaxBottomPadding(ref bottom, i);
            }
        }
        return bottom;
    }

    /// <summary>
    /// Same as UpdateMaxTopPadding for the bottom side; maxBottom is never lowered.
    /// </summary>
    private void UpdateMaxBottomPadding(ref float maxBottom, int index) {
        WelriTec.TableCell other = this.cell.OwnerRow.Cells[index];
        float bottom = other.CellFormat.Paddings.Bottom;
        if (((bottom == -0.05f) 
                    || ((bottom == 0f) 
                    && (other.CellFormat.Paddings.HasValue(3) == false)))) {
            if ((other.OwnerRow.RowFormat.Paddings.HasKey(3) 
                        || (other.OwnerRow.RowFormat.Paddings.IsEmpty == false))) {
                bottom = other.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else {
                if ((other.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) 
                            || (other.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty == false))) {
                    bottom = other.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
                }
                else {
                    bottom = 0f;
                }
            }
        }
        if ((bottom > maxBottom)) {
            maxBottom = bottom;
        }
    }
}
