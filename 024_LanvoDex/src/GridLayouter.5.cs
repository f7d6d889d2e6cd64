internal partial class GridLayouter : GridLayouterBase {
    internal LanvoDex.Grid.PdfGrid Grid {
        get { return jou() as LanvoDex.Grid.PdfGrid; }
    }
    internal GridLayouter(LanvoDex.Grid.PdfGrid grid) : base(grid) {
        amvt = new System.Collections.Generic.List<int[]>();
    }
    /// <summary>
    /// Wraps the point in a zero-size rectangle. Because the width is zero, Layout keeps the canvas
    /// client width as the layout width.
    /// </summary>
    public void Draw(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location) {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty); Draw(graphics, bounds);
    }
    /// <summary>
    /// Throws ArgumentNullException when no canvas is given. The canvas is stored in amvp before
    /// jox is called, because Layout reads amvp whenever the params carry no page.
    /// </summary>
    public void Draw(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds) {
        if (graphics == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18)); }
        var layoutParams = new LanvoDex.Graphics.PdfLayoutParams(); layoutParams.Bounds = bounds; amvp = graphics; jox(layoutParams);
    }
    /// <summary>
    /// Sets up the layout from the params, chooses the column ranges, and then hands off to
    /// LayoutGrid.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18)); }
        ToGridLayoutFormat(param.Format);
        // When a page is given, its client size and canvas replace amvp. Without a page, the
        // canvas stored by Draw supplies both.
        amvq = param.Page;
        amvr = amvq != null ? amvq.GetClientSize() : amvp.ClientSize;
        amvp = amvq != null ? amvq.Canvas : amvp;
        // amvs starts at the requested location with the canvas client size. A positive bounds
        // width overrides that width, so a width of 0 or less keeps the full client width.
        amvs = new System.Drawing.RectangleF(param.Bounds.Location, amvp.ClientSize);
        amvs.Width = param.Bounds.Width > 0 ? param.Bounds.Width : amvs.Width;
        // amvx holds the start point of the grid. CreateResult measures the result height downward
        // from it.
        amvx = param.Bounds.Location;
        // Without horizontal overflow, a single range covers every column. For example, 5 columns
        // give [0, 4].
        if (!Grid.Style.AllowHorizontalOverflow) {
            Grid.fwi(amvs);
            amvt.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else {
            // With horizontal overflow allowed, SplitColumns breaks the columns into ranges that
            // each fit the layout width.
            Grid.fwo(); SplitColumns();
        }
        LanvoDex.Grid.PdfGridLayoutResult result = LayoutGrid(param); return result;
    }
    /// <summary>
    /// For each column range, lays out the headers and then the rows from top to bottom, moving to
    /// later pages when rows do not fit. The pages dictionary records the first range placed on
    /// each page, and ReorderPages uses it.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutResult LayoutGrid(LanvoDex.Graphics.PdfLayoutParams param) {
        LanvoDex.Grid.PdfGridLayoutFormat format = ToGridLayoutFormat(param.Format);
        LanvoDex.Grid.PdfGridLayoutResult result = null;
        System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pages = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
        foreach (int[] range in amvt) {
            // amvu and amvv are the first and last column index of the current slice. LayoutCells,
            // LayoutCrossPageRow and GetRowHeight loop only over this slice.
            amvu = range[0]; amvv = range[1];
            // If the begin-page handler cancels, all remaining ranges are abandoned. The handler
            // may also replace amvs and amvw through the ref arguments.
            if (OnBeginPageLayout(amvq, ref amvs, ref amvw)) { break; }
            // Headers are laid out at the start of every range, so each horizontal slice repeats
            // them.
            foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers) { LayoutRow(header); }
            int rowIndex = 0; int rowCount = Grid.Rows.Count;
            foreach (LanvoDex.Grid.PdfGridRow row in Grid.Rows) {
                rowIndex++;
                // The Y position is saved before LayoutRow runs. If Y is unchanged afterwards,
                // LayoutRow drew nothing because the row did not fit in the space left on the
                // page.
                float startY = amvs.Y;
                // Only the first range that reaches a given page is stored for it.
                if (amvq != null && !pages.ContainsKey(amvq)) { pages.Add(amvq, range); }
                CellLayoutState state = LayoutRow(row);
                bool rowSkipped = startY == amvs.Y;
                // Pagination happens only when a page was supplied; a canvas-only draw ends the
                // row as it stands.
                while (!state.FinishedDrawing && param.Page != null) {
                    LanvoDex.Grid.PdfGridLayoutResult pageResult = CreateResult();
                    // A child grid that has moved to another page redraws the row's cells through
                    // fxj. The cells start at the paginate location shifted by the parent's X, and
                    // each cell takes the larger of its own width and its column width.
                    if (param.Page != amvq && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                        System.Drawing.RectangleF parentBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                            LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex]; float width = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            // Adding ColumnSpan - 1 skips the covered columns. For example, a cell
                            // spanning 3 columns moves cellIndex forward by 3 in total.
                            cell.fxj(ref amvp, new System.Drawing.RectangleF(parentBounds.Location, new System.Drawing.SizeF(width, parentBounds.Height))); parentBounds.X += width; cellIndex += cell.ColumnSpan - 1;
                        }
                    }
                    LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = OnEndPageLayout(pageResult);
                    // Leaves the loop when the end-page handler cancels or when the row was
                    // skipped. A skipped row is handled after the loop instead.
                    if (endArgs.Cancel || rowSkipped) { break; }
                    // Without cross-page rows, the layout moves to the next page only if more rows
                    // follow, and the row is not laid out again here.
                    if (!Grid.AllowCrossPages) {
                        if (rowIndex < rowCount) { amvq = GetNextPage(format); }
                        break;
                    }
                    // With cross-page rows, the same row is laid out again on the next page. This
                    // repeats until its cells report they are finished.
                    amvq = GetNextPage(format);
                    state = LayoutRow(row);
                }
                // On a multi-page layout, a skipped row moves to the next page. amvx is reset to
                // the new top, and the old X offset is carried over by adding it to the new
                // amvs.X.
                if (!state.FinishedDrawing && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && rowSkipped) {
                    amvx.X = amvs.X; amvq = GetNextPage(format); OnBeginPageLayout(amvq, ref amvs, ref amvw); amvx.Y = amvs.Y;
                    amvs.X += amvx.X;
                    // Headers are repeated on the new page only when RepeatHeader is set, and the
                    // row is then laid out once more.
                    if (Grid.RepeatHeader) { foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers) { LayoutRow(header); } }
                    LayoutRow(row);
                }
                // After a row that holds a nested grid, layout continues where that grid ended: on
                // its page, with its canvas, and at the bottom of its bounds.
                if (row.NestedGridLayoutResult != null) {
                    amvq = row.NestedGridLayoutResult.Page;
                    amvp = amvq.Canvas;
                    amvx = row.NestedGridLayoutResult.Bounds.Location;
                    amvs.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (param.Page != amvq) {
                        // When the nested grid spilled past the start page, the row's cells are
                        // redrawn on every page after param.Page up to the nested grid's last
                        // page. For example, with dip indices 2 and 4, pages 3 and 4 are redrawn.
                        LanvoDex.PdfSection section = amvq.Section; int firstIndex = section.dip(param.Page) + 1; int lastIndex = section.dip(amvq);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++) {
                            LanvoDex.Graphics.PdfCanvas canvas = section[pageIndex].Canvas;
                            System.Drawing.PointF location = format.PaginateBounds.Location;
                            // Intermediate pages use the full amvs height. The last page stops at
                            // the bottom of the nested grid.
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : amvs.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null) { location.X += param.Bounds.X; }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                                LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex]; float width = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.fxj(ref canvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, height))); location.X += width; cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Between column ranges, though not after the last one, a new page is started so each
            // slice begins at the top. IndexOf finds the range by reference.
            if (amvt.IndexOf(range) < amvt.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage) { amvq = GetNextPage(format); }
        }
        result = CreateResult();
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage) { ReorderPages(pages); }
        // The final result spans from amvx to the current Y on the last page reached.
        OnEndPageLayout(result); return result;
    }
    /// <summary>
    /// Removes every recorded page from the document and re-adds them in strides of pages.Count /
    /// ranges, with a minimum of 1. For example, 4 pages and 2 ranges give a step of 2: the pass
    /// from 0 adds pages 0 and 2, the pass from 1 adds 1 and 3, and later passes find the pages
    /// already present. The order follows the enumeration of the dictionary keys.
    /// </summary>
    private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pages) {
        LanvoDex.PdfDocumentBase document = amvq.Document; System.Collections.Generic.List<LanvoDex.PdfPageBase> removed = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
        foreach (LanvoDex.PdfPageBase page in pages.Keys) { page.Section = null; removed.Add(page); document.Pages.Remove(page); }
        for (int start = 0; start < pages.Count; start++) {
            int step = System.Math.Max(1, pages.Count / amvt.Count);
            for (int index = start; index < pages.Count; index += step) {
                LanvoDex.PdfPageBase page = removed[index];
                // Only PdfNewPage instances are added back, and a page that is already present is
                // not added twice.
                if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage) {
                    document.Pages.Add(page as LanvoDex.PdfNewPage);
                }
            }
        }
    }
    /// <summary>
    /// Splits row spans that cannot fit, then decides whether the row fits, and lays it out or
    /// reports it as unfinished.
    /// </summary>
    private CellLayoutState LayoutRow(LanvoDex.Grid.PdfGridRow row) {
        CellLayoutState state = new CellLayoutState(); float spanHeight = 0f;
        if (row.RowSpanExists) {
            int maxRowSpan = 0;
            // spanHeight sums the heights of the rows covered by the largest RowSpan. For example,
            // a span of 3 over heights 20, 30 and 25 gives 75.
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) { maxRowSpan = System.Math.Max(maxRowSpan, cell.RowSpan); }
            for (int index = rowIndex; index < rowIndex + maxRowSpan; index++) { spanHeight += Grid.Rows[index].Height; }
            // Spans are split only when that combined height exceeds the layout height in amvs.
            if (spanHeight > amvs.Height) {
                spanHeight = 0f;
                foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
                    int rowSpan = cell.RowSpan;
                    // For each cell, row heights are added until the span would pass amvr.Height
                    // from amvs.Y. The span is split at that row: the top cell keeps offset rows
                    // (at least 1), and the cell at the split row takes the rest along with the
                    // value, format, style and column span. For example, with a span of 4, Y at
                    // 700, a limit of 780 and rows of 30, the third row reaches 790, so 2 + 2.
                    for (int splitIndex = rowIndex; splitIndex < rowIndex + rowSpan; splitIndex++) {
                        spanHeight += Grid.Rows[splitIndex].Height;
                        if (amvs.Y + spanHeight > amvr.Height) {
                            spanHeight -= Grid.Rows[splitIndex].Height;
                            for (int cellIndex = 0; cellIndex < Grid.Rows[rowIndex].Cells.Count; cellIndex++) {
                                if (Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != rowSpan) { continue; }
                                int offset = splitIndex - rowIndex;
                                Grid.Rows[rowIndex].Cells[cellIndex].RowSpan = offset == 0 ? 1 : offset;
                                Grid.Rows[splitIndex].Cells[cellIndex].RowSpan = rowSpan - offset;
                                Grid.Rows[splitIndex].Cells[cellIndex].StringFormat = Grid.Rows[rowIndex].Cells[cellIndex].StringFormat;
                                Grid.Rows[splitIndex].Cells[cellIndex].Style = Grid.Rows[rowIndex].Cells[cellIndex].Style;
                                Grid.Rows[splitIndex].Cells[cellIndex].ColumnSpan = Grid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                Grid.Rows[splitIndex].Cells[cellIndex].Value = Grid.Rows[rowIndex].Cells[cellIndex].Value;
                                Grid.Rows[splitIndex - 1].RowSpanExists = false;
                                Grid.Rows[splitIndex].Cells[cellIndex].IsRowMergeContinue = false;
                                Grid.Rows[splitIndex].Cells[cellIndex].IsRowMergeStart = true;
                            }
                            // Only the first split point is applied for each cell.
                            break;
                        }
                    }
                    spanHeight = 0f;
                }
            }
        }
        float height;
        // A positive RowBreakHeight marks a row already broken across pages, so only its remaining
        // height is laid out.
        if (row.RowBreakHeight > 0) { height = row.RowBreakHeight; }
        else { height = row.Height; }
        // A row taller than the whole page is split by LayoutCrossPageRow when cross-page rows are
        // allowed. Otherwise it is drawn at full height and still reported unfinished.
        if (height > amvr.Height) {
            if (Grid.AllowCrossPages) { state.FinishedDrawing = true; LayoutCrossPageRow(ref state, row, height); }
            else { state.FinishedDrawing = false; LayoutCells(ref state, row, height); }
        }
        else if (amvs.Y + height > amvr.Height || amvs.Y + spanHeight > amvr.Height) { state.FinishedDrawing = false; }
        else { state.FinishedDrawing = true; LayoutCells(ref state, row, height); }
        return state;
    }
    /// <summary>
    /// amvy is the page height when the row is a continuation and 0 on the first pass.
    /// RowBreakHeight becomes the part left over after this page. For example, Y 100 plus a height
    /// of 900 on an 800 page leaves 200.
    /// </summary>
    private void LayoutCrossPageRow(ref CellLayoutState state, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = amvs.Location; state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        amvy = row.RowBreakHeight > 0 ? amvr.Height : 0f; row.RowBreakHeight = amvs.Y + height - amvr.Height;
        foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
            float cellHeight = cell.fxy();
            // For a cell whose fxy measure equals the row height, a nested grid value clears the
            // break height. Any other value keeps the overflow.
            if (cellHeight == height) {
                if (cell.Value is LanvoDex.Grid.PdfGrid) { row.RowBreakHeight = 0f; }
                else { row.RowBreakHeight = amvs.Y + height - amvr.Height; }
            }
        }
        for (int index = amvu; index <= amvv; index++) {
            bool isMerged;
            // A cell counts as merged only when its span runs past amvv. For example, index 3 with
            // span 2 and amvv 3 gives 5 > 4, so the cell is merged.
            if (row.Cells[index].ColumnSpan + index <= amvv + 1) { isMerged = false; } else { isMerged = row.Cells[index].ColumnSpan > 1; }
            if (!isMerged) {
                for (int offset = 1; offset < row.Cells[index].ColumnSpan; offset++) { row.Cells[index + offset].IsCellMergeContinue = true; }
            }
            // Each cell box is as tall as the continuation height or the full page height.
            System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[index].Width, amvy > 0 ? amvy : amvr.Height);
            // A column format is copied only when the column has a non-default format and the cell
            // still has the default one.
            if (!IsDefaultFormat(Grid.Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat)) { row.Cells[index].StringFormat = Grid.Columns[index].Format; }
            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[index].fxk(amvp, new System.Drawing.RectangleF(location, size), isMerged);
            // While the row still overflows, each cell is marked unfinished and keeps its
            // remainder text, or an empty string when there is none, for the next call.
            if (row.RowBreakHeight > 0 && layoutResult != null) {
                row.Cells[index].FinishedDrawingCell = false; row.Cells[index].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
            }
            // This works as a logical AND. Once any cell is unfinished, the row stays unfinished.
            state.FinishedDrawing = !state.FinishedDrawing ? state.FinishedDrawing : row.Cells[index].FinishedDrawingCell; location.X += Grid.Columns[index].Width;
        }
        // Y advances by the continuation height or the row height. The size of state.Bounds takes
        // the final X and Y of the location.
        amvs.Y += amvy > 0 ? amvy : height; state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }
    /// <summary>
    /// Draws every cell of the current column slice at one shared height, which GetRowHeight may
    /// raise.
    /// </summary>
    private void LayoutCells(ref CellLayoutState state, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = amvs.Location; state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        height = GetRowHeight(row, height);
        for (int index = amvu; index <= amvv; index++) {
            bool isMerged;
            if (index <= amvv + 1) { isMerged = false; } else { isMerged = row.Cells[index].ColumnSpan > 1; }
            if (!isMerged) {
                for (int offset = 1; offset < row.Cells[index].ColumnSpan; offset++) { row.Cells[index + offset].IsCellMergeContinue = true; }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[index].Width, height);
            if (!IsDefaultFormat(Grid.Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat)) { row.Cells[index].StringFormat = Grid.Columns[index].Format; }
            // With horizontal overflow, a cell whose span reaches past amvv while more columns
            // remain records amvv as the row's RowOverflowIndex.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[index].ColumnSpan > amvv && amvv < row.Cells.Count - 1) {
                row.RowOverflowIndex = amvv;
            }
            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[index].fxk(amvp, new System.Drawing.RectangleF(location, size), isMerged);
            // A non-null clz from the layout result is moved into the cell after RowOverflowIndex,
            // together with the current cell's format and style, so the text continues in the next
            // slice.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[index].ColumnSpan > amvv) {
                if (layoutResult != null && layoutResult.clz != null) {
                    row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.clz;
                    row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[index].StringFormat;
                    row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[index].Style;
                }
            }
            location.X += Grid.Columns[index].Width;
        }
        // Y advances by the height actually used, which can exceed the requested height.
        amvs.Y += height; state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }
    /// <summary>
    /// Returns the larger of the given height and the fxy of the cells in the slice that still hold
    /// remaining text. For example, a height of 20 and one such cell measuring 35 give 35.
    /// </summary>
    private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height) {
        float maxHeight = 0f;
        for (int index = amvu; index <= amvv; index++) {
            if (!string.IsNullOrEmpty(row.Cells[index].RemainingString)) { maxHeight = System.Math.Max(maxHeight, row.Cells[index].fxy()); }
        }
        return System.Math.Max(height, maxHeight);
    }
    /// <summary>
    /// Raises the begin event only when RaiseBeginPageLayout is set, and copies back Cancel, Bounds
    /// and StartRowIndex. Otherwise it returns false and leaves the refs unchanged.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex) {
        bool cancel = false; if (jou().RaiseBeginPageLayout) {
            var args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex); jou().btg((LanvoDex.Graphics.BeginPageLayoutEventArgs)args);
            cancel = args.Cancel; bounds = args.Bounds; startRowIndex = args.StartRowIndex;
        } return cancel;
    }
    private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs OnEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result) {
        // The end args are created even when the event is not raised, so callers always get an
        // object with Cancel at its default.
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
        if (jou().RaiseEndPageLayout) { jou().btg((LanvoDex.Graphics.EndPageLayoutEventArgs)args); } return args;
    }
    /// <summary>
    /// Compares the format with a new PdfStringFormat property by property; any difference means it
    /// is not default.
    /// </summary>
    private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format) {
        LanvoDex.Graphics.PdfStringFormat defaultFormat = new LanvoDex.Graphics.PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment) { return false; }
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent) { return false; } if (format.WordSpacing != defaultFormat.WordSpacing) { return false; }
        if (format.LineLimit != defaultFormat.LineLimit) { return false; }
        if (format.WordWrap != defaultFormat.WordWrap) { return false; }
        if (format.ClipPath != defaultFormat.ClipPath) { return false; } if (format.FirstLineIndent != defaultFormat.FirstLineIndent) { return false; }
        if (format.RightToLeft != defaultFormat.RightToLeft) { return false; } if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor) { return false; }
        if (format.NoClip != defaultFormat.NoClip) { return false; } if (format.SubSuperScript != defaultFormat.SubSuperScript) { return false; }
        if (format.LineAlignment != defaultFormat.LineAlignment) { return false; }
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing) { return false; }
        if (format.LineSpacing != defaultFormat.LineSpacing) { return false; }
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces) { return false; }
        return true;
    }
    /// <summary>
    /// Builds the column ranges greedily. For example, with a width of 500 and four columns of 200,
    /// the running total passes 500 at index 2, so the inner scan yields [0, 1]. The width resets,
    /// index 3 stays under the limit, and the final add gives [2, 3].
    /// </summary>
    private void SplitColumns() {
        int start = 0; int end = 0; float width = 0; float clientWidth = amvs.Width;
        for (int index = 0; index < Grid.Columns.Count; index++) {
            width += Grid.Columns[index].Width;
            if (width > clientWidth) {
                float rangeWidth = 0;
                for (int column = start; column <= index; column++) {
                    rangeWidth += Grid.Columns[column].Width;
                    if (rangeWidth > clientWidth) { break; }
                    end = column;
                }
                amvt.Add(new int[] { start, end }); start = end + 1; width = 0;
            }
        }
        // The last range always runs from the current start to the last column.
        amvt.Add(new int[] { start, Grid.Columns.Count - 1 });
    }
    /// <summary>
    /// Moves to the next page of the section, adding a page when the current page is last. It
    /// resets amvr, amvp and amvs to that page's client area at the origin.
    /// </summary>
    public LanvoDex.PdfNewPage GetNextPage(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.PdfSection section = amvq.Section; LanvoDex.PdfNewPage page = null; int index = section.dip(amvq);
        if (index != section.Count - 1) { page = section[index + 1]; }
        else { page = section.Add(); }
        amvr = page != null ? page.GetClientSize() : amvp.ClientSize;
        amvp = page.Canvas; amvs = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
        // Non-empty paginate bounds replace X, Y and height, but not width.
        if (format.PaginateBounds != System.Drawing.RectangleF.Empty) { amvs.X = format.PaginateBounds.X; amvs.Y = format.PaginateBounds.Y; amvs.Height = format.PaginateBounds.Size.Height; }
        return page;
    }
    /// <summary>
    /// Returns a grid format as it is, wraps any other format in a new PdfGridLayoutFormat, and
    /// passes null through.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutFormat ToGridLayoutFormat(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
        if (format != null && gridFormat == null) {
            gridFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
        } return gridFormat;
    }
    private LanvoDex.Grid.PdfGridLayoutResult CreateResult() {
        // The height is measured from amvx to the current Y. For example, amvx.Y of 50 and a Y of
        // 400 give 350, on page amvq.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(amvx, new System.Drawing.SizeF(amvs.Width, amvs.Y - amvx.Y)); return new LanvoDex.Grid.PdfGridLayoutResult(amvq, bounds);
    }
    internal partial class CellLayoutState {
        public bool FinishedDrawing {
            get { return amwc; }
            set { amwc = value; }
        }
        public System.Drawing.RectangleF Bounds {
            get { return amwd; }
            set { amwd = value; }
        }
        /// <summary>
        /// Bounds start empty, and FinishedDrawing keeps the bool default of false until LayoutRow
        /// sets it.
        /// </summary>
        public CellLayoutState() { amwd = default(System.Drawing.RectangleF); }
    }
}
