internal partial class GridPaginator : LayoutBase
{
    /// <summary>
    /// Casts whatever gfn() returns with the as operator, so this yields null instead of throwing
    /// when that object is not a PdfGrid. Every member below reads the grid through this property.
    /// </summary>
    internal LanvoDex.Grid.PdfGrid Grid
    {
        get
        {
            return gfn() as LanvoDex.Grid.PdfGrid;
        }
    }

    /// <summary>
    /// pageColumnRanges holds one two-element array per horizontal slice of the grid: the first and
    /// last column index drawn in that slice. Layout appends to it, and LayoutOnPages walks it in
    /// order.
    /// </summary>
    internal GridPaginator(LanvoDex.Grid.PdfGrid grid) : base(grid)
    {
        pageColumnRanges = new System.Collections.Generic.List<int[]>();
    }

    /// <summary>
    /// The size is empty, so Layout sees a bounds width of 0 and falls back to the full client
    /// width of the canvas, starting at the given point.
    /// </summary>
    public void DrawAt(LanvoDex.Graphics.PdfCanvas pdfCanvas, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        Draw(pdfCanvas, bounds);
    }

    public void Draw(LanvoDex.Graphics.PdfCanvas pdfCanvas, System.Drawing.RectangleF bounds)
    {
        if (pdfCanvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // The canvas is stored before gfq is called because Layout falls back to this field
        // whenever the params carry no page.
        canvas = pdfCanvas;
        gfq(layoutParams);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        // With a page, the page's client size and canvas are used. Without one, the size comes
        // from the canvas stored by Draw. The size is read before the canvas is replaced.
        currentPage = layoutParams.Page;
        pageSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
        canvas = currentPage != null ? currentPage.Canvas : canvas;
        // The layout area starts at the requested location with the canvas's whole client size. A
        // positive requested width overrides that width: a width of 300 gives 300, while 0 keeps
        // the canvas width. The height is not reduced by the starting Y.
        layoutBounds = new System.Drawing.RectangleF(layoutParams.Bounds.Location, canvas.ClientSize);
        layoutBounds.Width = layoutParams.Bounds.Width > 0f ? layoutParams.Bounds.Width : layoutBounds.Width;
        // nestedOffset marks where this layout began, and GetLayoutResult measures the drawn
        // height from its Y.
        nestedOffset = layoutParams.Bounds.Location;

        // With horizontal overflow, columns are split into several slices that each fit the width.
        // Otherwise cei receives the bounds and one slice covers every column. With no columns
        // that slice is {0, -1}, and the column loops draw nothing.
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.ceo();
            ComputeColumnRanges();
        }
        else
        {
            Grid.cei(layoutBounds);
            pageColumnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }

        return LayoutOnPages(layoutParams);
    }

    /// <summary>
    /// For each column slice, this draws the headers and then every row, moving to further pages
    /// when a row does not fit. pageRanges remembers the slice that first drew on each page so
    /// ReorderPages can regroup those pages afterwards.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutResult LayoutOnPages(LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        LanvoDex.Grid.PdfGridLayoutFormat format = GetLayoutFormat(layoutParams.Format);
        LanvoDex.Grid.PdfGridLayoutResult result;
        System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();

        foreach (int[] range in pageColumnRanges)
        {
            firstColumn = range[0];
            lastColumn = range[1];
            // A cancel from the begin-page handler stops all remaining slices, not just this one.
            // The handler may also replace layoutBounds and startRow through the refs.
            if (OnBeginPageLayout(currentPage, ref layoutBounds, ref startRow))
            {
                break;
            }

            // Headers are drawn at the top of each slice without checking whether they finished.
            foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers)
            {
                DrawRow(header);
            }

            int rowNumber = 0;
            int rowCount = Grid.Rows.Count;
            foreach (LanvoDex.Grid.PdfGridRow row in Grid.Rows)
            {
                rowNumber++;
                float startY = layoutBounds.Y;
                // Only the first slice that reaches a page is recorded for it, because of the
                // ContainsKey check.
                if (currentPage != null && !pageRanges.ContainsKey(currentPage))
                {
                    pageRanges.Add(currentPage, range);
                }

                RowLayoutState state = DrawRow(row);
                // notMoved is true when DrawRow drew nothing and left Y unchanged, which happens
                // when the row does not fit the space left on the page. Such rows are not retried
                // in the loop below; the block at 135 handles them instead.
                bool notMoved = startY == layoutBounds.Y;

                while (!state.Finished && layoutParams.Page != null)
                {
                    LanvoDex.Grid.PdfGridLayoutResult pageResult = GetLayoutResult();
                    // When pagination has moved off the starting page and this grid sits inside a
                    // parent cell, the row's cells are laid out again with cfk on the current
                    // canvas, using the height of the result so far. Each step advances by the
                    // wider of the cell width and the column width. ColumnSpan skips merged
                    // columns, so a cell at index 0 spanning 3 moves the loop to index 3.
                    if (!object.ReferenceEquals(layoutParams.Page, currentPage) && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += layoutParams.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.cfk(ref canvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = OnEndPageLayout(pageResult);
                    // A cancel from the handler, or a row that was never drawn, ends the retry
                    // loop.
                    if (endArgs.Cancel || notMoved)
                    {
                        break;
                    }

                    // Without cross-page rows, a new page is fetched only if rows remain after
                    // this one. For example, row 5 of 5 fetches none. The loop then stops without
                    // redrawing the row here.
                    if (!Grid.AllowCrossPages)
                    {
                        if (rowNumber < rowCount)
                        {
                            currentPage = GetNextPage(format);
                        }

                        break;
                    }

                    // With cross-page rows, each pass moves to the next page and draws what
                    // remains of the row, until it finishes or the handler cancels.
                    currentPage = GetNextPage(format);
                    state = DrawRow(row);
                }

                // A row that did not fit and was not drawn moves to the next page, unless layout
                // is OnePage or the begin-page handler cancels. The headers are repeated if
                // requested, and then the row is drawn there.
                if (!state.Finished && layoutParams.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && notMoved
                    && !OnBeginPageLayout(currentPage, ref layoutBounds, ref startRow))
                {
                    // The old X is kept so that, once GetNextPage resets layoutBounds, the grid
                    // keeps its horizontal offset. For example, an old X of 40 and a
                    // PaginateBounds X of 10 give a new X of 50. The new Y becomes the base for
                    // measuring the result height.
                    nestedOffset.X = layoutBounds.X;
                    currentPage = GetNextPage(format);
                    nestedOffset.Y = layoutBounds.Y;
                    layoutBounds.X += nestedOffset.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers)
                        {
                            DrawRow(header);
                        }
                    }

                    DrawRow(row);
                }

                // When a nested grid in this row spread over pages, layout resumes below that
                // grid's bottom on the page where it ended.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    canvas = currentPage.Canvas;
                    nestedOffset = row.NestedGridLayoutResult.Bounds.Location;
                    layoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    if (!object.ReferenceEquals(layoutParams.Page, currentPage))
                    {
                        LanvoDex.PdfSection section = currentPage.Section;
                        // The pages from the one after the starting page up to the current page,
                        // inclusive, get this row's cells redrawn. For example, a starting index
                        // of 2 and a current index of 4 cover pages 3 and 4. Each page uses the
                        // full area height, except the last, which stops at the nested grid's
                        // bottom.
                        int firstIndex = section.akkf(layoutParams.Page) + 1;
                        int lastIndex = section.akkf(currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            System.Drawing.PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : layoutBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += layoutParams.Bounds.X;
                            }

                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.cfk(ref pageCanvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Every slice except the last ends by moving to a fresh page, so the next column slice
            // starts at the top. The arrays are matched by reference, which is enough because each
            // range is a separate array.
            if (pageColumnRanges.IndexOf(range) < pageColumnRanges.Count - 1 && layoutParams.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
            {
                currentPage = GetNextPage(format);
            }
        }

        result = GetLayoutResult();
        // Only the NextPage overflow type regroups the pages, so that the slices drawn for the
        // same rows end up next to each other.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)
        {
            ReorderPages(pageRanges);
        }

        OnEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Every recorded page is detached from its section and removed from the document, then added
    /// back in stride order. The stride is the page count divided by the slice count, with a
    /// minimum of 1. For example, pages [A1, A2, B1, B2] from 2 slices give a stride of 2, so A1
    /// and B1 are added, then A2 and B2. Pages already added are skipped, and only PdfNewPage
    /// instances are re-added.
    /// </summary>
    private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pages)
    {
        LanvoDex.PdfDocumentBase document = currentPage.Document;
        System.Collections.Generic.List<LanvoDex.PdfPageBase> removed = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();

        foreach (LanvoDex.PdfPageBase page in pages.Keys)
        {
            page.Section = null;
            removed.Add(page);
            document.Pages.Remove(page);
        }

        for (int start = 0; start < pages.Count; start++)
        {
            int step = System.Math.Max(1, pages.Count / pageColumnRanges.Count);
            for (int index = start; index < pages.Count; index += step)
            {
                LanvoDex.PdfPageBase page = removed[index];
                if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage)
                {
                    document.Pages.Add(page as LanvoDex.PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the row fits on the current page and draws it when it does. Row spans that
    /// would cross the page bottom are split first.
    /// </summary>
    private RowLayoutState DrawRow(LanvoDex.Grid.PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;

        // spanHeight sums the heights of the rows covered by the row's largest RowSpan. For
        // example, a span of 3 over rows of 20, 20 and 30 gives 70.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
            {
                maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
            }

            for (int index = rowIndex; index < rowIndex + maxSpan; index++)
            {
                spanHeight += Grid.Rows[index].Height;
            }

            // Only a span block taller than the layout area is split. For each cell, the covered
            // rows are walked until one would pass the page bottom. Every cell in the starting row
            // with that same span is then cut there: the start keeps the rows above, and the cell
            // in the breaking row takes the rest, copying the value, format, style and column
            // span. For example, a span of 4 breaking 2 rows down leaves spans of 2 and 2.
            if (spanHeight > layoutBounds.Height)
            {
                spanHeight = 0f;
                foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
                {
                    int span = cell.RowSpan;
                    for (int index = rowIndex; index < rowIndex + span; index++)
                    {
                        spanHeight += Grid.Rows[index].Height;
                        if (layoutBounds.Y + spanHeight > pageSize.Height)
                        {
                            spanHeight -= Grid.Rows[index].Height;
                            for (int cellIndex = 0; cellIndex < Grid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != span)
                                {
                                    continue;
                                }

                                int splitOffset = index - rowIndex;
                                LanvoDex.Grid.PdfGridCell startCell = Grid.Rows[rowIndex].Cells[cellIndex];
                                startCell.RowSpan = splitOffset == 0 ? 1 : splitOffset;
                                Grid.Rows[index].Cells[cellIndex].RowSpan = span - splitOffset;
                                Grid.Rows[index].Cells[cellIndex].StringFormat = Grid.Rows[rowIndex].Cells[cellIndex].StringFormat;
                                Grid.Rows[index].Cells[cellIndex].Style = Grid.Rows[rowIndex].Cells[cellIndex].Style;
                                Grid.Rows[index].Cells[cellIndex].ColumnSpan = Grid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                Grid.Rows[index].Cells[cellIndex].Value = Grid.Rows[rowIndex].Cells[cellIndex].Value;
                                Grid.Rows[index - 1].RowSpanExists = false;
                                Grid.Rows[index].Cells[cellIndex].IsRowMergeContinue = false;
                                Grid.Rows[index].Cells[cellIndex].IsRowMergeStart = true;
                            }

                            break;
                        }
                    }

                    // This reset happens for every cell, so after a split the fit check at 304
                    // only tests the starting Y against the page height.
                    spanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight means part of the row was already drawn, and only that
        // remaining height is laid out now.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is drawn with breaks when cross-page rows are allowed.
        // Otherwise it is drawn at full height and reported unfinished.
        if (height > pageSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                state.Finished = true;
                DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.Finished = false;
                DrawRowCells(ref state, row, height);
            }
        }
        else if (layoutBounds.Y + height > pageSize.Height || layoutBounds.Y + spanHeight > pageSize.Height)
        {
            state.Finished = false;
        }
        else
        {
            state.Finished = true;
            DrawRowCells(ref state, row, height);
        }

        return state;
    }

    /// <summary>
    /// Draws the part of a too-tall row that fits on this page and leaves the overflow in
    /// RowBreakHeight for the next call.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
    {
        System.Drawing.PointF location = layoutBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        // On a continuation, when RowBreakHeight is already positive, each cell gets a full page
        // of height. On the first pass this is 0, so cells get the page height and Y advances by
        // the whole row height.
        remainingBreakHeight = row.RowBreakHeight > 0f ? pageSize.Height : 0f;
        // For example, Y 100 and a height of 1000 on a 792-high page leave 308 for later.
        row.RowBreakHeight = layoutBounds.Y + height - pageSize.Height;

        foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.cfz();
            // A cell whose measured height equals the row height decides the carry-over. A nested
            // grid clears it, so the row is not continued here; text keeps the overflow.
            if (cellHeight == height)
            {
                if (cell.Value is LanvoDex.Grid.PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = layoutBounds.Y + height - pageSize.Height;
                }
            }
        }

        for (int column = firstColumn; column <= lastColumn; column++)
        {
            LanvoDex.Grid.PdfGridCell cell = row.Cells[column];
            // spansBeyond is true when a merge runs past this slice's last column. For example,
            // column 4 with span 3 and a last column of 5 gives 7 > 6. The merge-continue flags
            // are then not set.
            bool spansBeyond = cell.ColumnSpan + column > lastColumn + 1 && cell.ColumnSpan > 1;
            if (!spansBeyond)
            {
                for (int offset = 1; offset < cell.ColumnSpan; offset++)
                {
                    row.Cells[column + offset].IsCellMergeContinue = true;
                }
            }

            System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[column].Width, remainingBreakHeight > 0f ? remainingBreakHeight : pageSize.Height);
            if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(cell.StringFormat))
            {
                cell.StringFormat = Grid.Columns[column].Format;
            }

            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = cell.cfl(canvas, new System.Drawing.RectangleF(location, size), spansBeyond);
            // Text that did not fit is kept as RemainingString, and the cell is marked unfinished
            // for the next page.
            if (row.RowBreakHeight > 0f && layoutResult != null)
            {
                cell.FinishedDrawingCell = false;
                cell.RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
            }

            // DrawRow set Finished to true before this call, so any unfinished cell makes the
            // whole row unfinished.
            state.Finished = state.Finished && cell.FinishedDrawingCell;
            location.X += Grid.Columns[column].Width;
        }

        layoutBounds.Y += remainingBreakHeight > 0f ? remainingBreakHeight : height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws every cell of the current slice at one height and advances Y by that height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
    {
        System.Drawing.PointF location = layoutBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        // The height is raised so that any text carried over from a previous page fits.
        height = GetRowHeight(row, height);

        for (int column = firstColumn; column <= lastColumn; column++)
        {
            LanvoDex.Grid.PdfGridCell cell = row.Cells[column];
            bool spansBeyond = cell.ColumnSpan + column > lastColumn + 1 && cell.ColumnSpan > 1;
            if (!spansBeyond)
            {
                for (int offset = 1; offset < cell.ColumnSpan; offset++)
                {
                    row.Cells[column + offset].IsCellMergeContinue = true;
                }
            }

            System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[column].Width, height);
            if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(cell.StringFormat))
            {
                cell.StringFormat = Grid.Columns[column].Format;
            }

            // A cell spanning past the slice's last column records that column as the row's
            // overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && cell.ColumnSpan > lastColumn && lastColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = lastColumn;
            }

            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = cell.cfl(canvas, new System.Drawing.RectangleF(location, size), spansBeyond);
            // The overflow part of the layout result, amae, becomes the value of the cell just
            // after the overflow index, with the same format and style, so the text continues in
            // the next slice.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && cell.ColumnSpan > lastColumn
                && layoutResult != null && layoutResult.amae != null)
            {
                LanvoDex.Grid.PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
                overflowCell.Value = layoutResult.amae;
                overflowCell.StringFormat = cell.StringFormat;
                overflowCell.Style = cell.Style;
            }

            location.X += Grid.Columns[column].Width;
        }

        layoutBounds.Y += height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the cfz value of every cell in the slice that
    /// still carries a RemainingString. For example, 20 against a carried cell measuring 35 gives
    /// 35.
    /// </summary>
    private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height)
    {
        float remainderHeight = 0f;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (!string.IsNullOrEmpty(row.Cells[column].RemainingString))
            {
                remainderHeight = System.Math.Max(remainderHeight, row.Cells[column].cfz());
            }
        }

        return System.Math.Max(height, remainderHeight);
    }

    /// <summary>
    /// When the grid's RaiseBeginPageLayout flag is off, no event is raised, the refs are left
    /// unchanged and the result is false.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (gfn().RaiseBeginPageLayout)
        {
            LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            gfn().btw(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// The args are always built, so the caller can read Cancel even when no event was raised.
    /// Cancel then keeps its initial value.
    /// </summary>
    private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs OnEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result)
    {
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
        if (gfn().RaiseEndPageLayout)
        {
            gfn().btw(args);
        }

        return args;
    }

    /// <summary>
    /// Compares fifteen properties with a freshly constructed PdfStringFormat. The callers use it
    /// so that a column's format replaces a cell's format only when the column format is customized
    /// and the cell's is not.
    /// </summary>
    private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
    {
        LanvoDex.Graphics.PdfStringFormat defaults = new LanvoDex.Graphics.PdfStringFormat();
        return format.Alignment == defaults.Alignment
            && format.CharacterSpacing == defaults.CharacterSpacing
            && format.ClipPath == defaults.ClipPath
            && format.FirstLineIndent == defaults.FirstLineIndent
            && format.HorizontalScalingFactor == defaults.HorizontalScalingFactor
            && format.LineAlignment == defaults.LineAlignment
            && format.LineLimit == defaults.LineLimit
            && format.LineSpacing == defaults.LineSpacing
            && format.MeasureTrailingSpaces == defaults.MeasureTrailingSpaces
            && format.NoClip == defaults.NoClip
            && format.ParagraphIndent == defaults.ParagraphIndent
            && format.RightToLeft == defaults.RightToLeft
            && format.SubSuperScript == defaults.SubSuperScript
            && format.WordSpacing == defaults.WordSpacing
            && format.WordWrap == defaults.WordWrap;
    }

    /// <summary>
    /// Splits the columns greedily by width. For example, four columns of 100 with 250 available
    /// reach 300 at column 2, so the first range is {0, 1}. The running width restarts without
    /// column 2, and the final range {2, 3} takes the rest.
    /// </summary>
    private void ComputeColumnRanges()
    {
        int start = 0;
        int end = 0;
        float width = 0f;
        float availableWidth = layoutBounds.Width;

        for (int column = 0; column < Grid.Columns.Count; column++)
        {
            width += Grid.Columns[column].Width;
            if (width > availableWidth)
            {
                float rangeWidth = 0f;
                for (int index = start; index <= column; index++)
                {
                    rangeWidth += Grid.Columns[index].Width;
                    if (rangeWidth > availableWidth)
                    {
                        break;
                    }

                    end = index;
                }

                pageColumnRanges.Add(new int[] { start, end });
                start = end + 1;
                width = 0f;
            }
        }

        pageColumnRanges.Add(new int[] { start, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Reuses the next page of the section, or appends one after the last. The canvas and layout
    /// area are then reset to that page. A non-empty PaginateBounds overrides X, Y and height, but
    /// not width.
    /// </summary>
    public LanvoDex.PdfNewPage GetNextPage(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.PdfSection section = currentPage.Section;
        LanvoDex.PdfNewPage page;
        int index = section.akkf(currentPage);

        if (index == section.Count - 1)
        {
            page = section.Add();
        }
        else
        {
            page = section[index + 1];
        }

        canvas = page.Canvas;
        layoutBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
        if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
        {
            layoutBounds.X = format.PaginateBounds.X;
            layoutBounds.Y = format.PaginateBounds.Y;
            layoutBounds.Height = format.PaginateBounds.Size.Height;
        }

        return page;
    }

    /// <summary>
    /// A PdfGridLayoutFormat is used as is, any other layout is wrapped, and null stays null.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutFormat GetLayoutFormat(LanvoDex.Graphics.PdfTextLayout layout)
    {
        LanvoDex.Grid.PdfGridLayoutFormat format = layout as LanvoDex.Grid.PdfGridLayoutFormat;
        if (layout != null && format == null)
        {
            format = new LanvoDex.Grid.PdfGridLayoutFormat(layout);
        }

        return format;
    }

    /// <summary>
    /// The height runs from the starting offset to the current Y. For example, an offset Y of 50
    /// and a Y of 400 give 350.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult()
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(nestedOffset, new System.Drawing.SizeF(layoutBounds.Width, layoutBounds.Y
        - nestedOffset.Y));
        return new LanvoDex.Grid.PdfGridLayoutResult(currentPage, bounds);
    }

    /// <summary>
    /// Finished is false when the caller must continue the row, or place it, on a following page.
    /// </summary>
    internal class RowLayoutState
    {
        public bool Finished { get; set; }

        public System.Drawing.RectangleF Bounds { get; set; }

        public RowLayoutState()
        {
            Bounds = default(System.Drawing.RectangleF);
        }
    }
}
