internal partial class GridLayouter : LayoutElementBase
{
    /// <summary>
    /// Returns the owning element from jdg() as a PdfGrid, or null when it is not one. Layout reads
    /// the columns, rows, headers and style through this property.
    /// </summary>
    internal global::LanvoDex.Grid.PdfGrid OwnerGrid
    {
        get
        {
            return jdg() as global::LanvoDex.Grid.PdfGrid;
        }
    }

    /// <summary>
    /// The grid goes to the base class. ajbk holds the column ranges as [first, last] index pairs:
    /// Layout fills it and LayoutRows walks it, one pass per range.
    /// </summary>
    internal GridLayouter(global::LanvoDex.Grid.PdfGrid grid)
        : base(grid)
    {
        ajbk = new global::System.Collections.Generic.List<int[]>();
    }

    /// <summary>
    /// With an empty size the width is 0. Layout then keeps the canvas client width as the layout
    /// width, because it only overrides the width when the given width is positive.
    /// </summary>
    public void LayoutAt(global::LanvoDex.Graphics.PdfCanvas canvas, global::System.Drawing.PointF location)
    {
        global::System.Drawing.RectangleF bounds = new global::System.Drawing.RectangleF(location, global::System.Drawing.SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Layout falls back to ajbg for sizes and drawing when the params carry no page. For that
    /// reason the canvas is stored before the params go to jdj.
    /// </summary>
    public void LayoutInBounds(global::LanvoDex.Graphics.PdfCanvas canvas, global::System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
        {
            string paramName = global::LanvoDex.Actions.PdfNamedAction.b("rx", 10);
            throw new global::System.ArgumentNullException(paramName);
        }

        global::LanvoDex.Graphics.PdfLayoutParams layoutParams = new global::LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        ajbg = canvas;
        jdj(layoutParams);
    }

    /// <summary>
    /// Sets up the shared cursor state that the row methods use: ajbh is the current page, ajbi the
    /// client size of the page or canvas, ajbg the canvas drawn on, and ajbj the current bounds,
    /// whose Y moves down as rows are drawn. ajbo marks where this page's output began.
    /// </summary>
    protected override global::LanvoDex.Graphics.PdfLayoutResult Layout(global::LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (layoutParams == null)
        {
            string paramName = global::LanvoDex.Actions.PdfNamedAction.b("rx", 19);
            throw new global::System.ArgumentNullException(paramName);
        }

        GetLayoutFormat(layoutParams.Format);
        ajbh = layoutParams.Page;
        // ajbi is read before ajbg is replaced. When there is no page, both come from the canvas
        // that LayoutInBounds stored.
        ajbi = ajbh != null ? ajbh.GetClientSize() : ajbg.ClientSize;
        ajbg = ajbh != null ? ajbh.Canvas : ajbg;
        // The bounds start at the requested location with the full canvas client size. Example: a
        // bounds width of 0 keeps the canvas width; a width of 300 narrows ajbj to 300.
        ajbj = new global::System.Drawing.RectangleF(layoutParams.Bounds.Location, ajbg.ClientSize);

        if (layoutParams.Bounds.Width > 0)
        {
            ajbj.Width = layoutParams.Bounds.Width;
        }

        // BuildResult measures the output height from this Y to the final ajbj.Y.
        ajbo = layoutParams.Bounds.Location;

        // With horizontal overflow, the columns are split into ranges that each fit the bounds
        // width. Otherwise a single range covers every column.
        if (OwnerGrid.Style.AllowHorizontalOverflow)
        {
            OwnerGrid.frp();
            CalculateColumnRanges();
        }
        else
        {
            OwnerGrid.frj(ajbj);
            // With zero columns this pair is [0, -1], so the column loops in DrawRow and
            // DrawBrokenRow do not run.
            ajbk.Add(new int[2] { 0, OwnerGrid.Columns.Count - 1 });
        }

        global::LanvoDex.Grid.PdfGridLayoutResult result = LayoutRows(layoutParams);
        return result;
    }

    /// <summary>
    /// For each column range it lays out the headers and then every body row. Rows that do not fit
    /// are moved to new pages, and rows or nested grids that spill over are continued on later
    /// pages. pageRanges records the first column range drawn on each page, for ReorderPages.
    /// </summary>
    private global::LanvoDex.Grid.PdfGridLayoutResult LayoutRows(global::LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        global::LanvoDex.Grid.PdfGridLayoutFormat format = GetLayoutFormat(layoutParams.Format);
        global::LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = null;
        global::LanvoDex.Grid.PdfGridLayoutResult result = null;
        global::System.Collections.Generic.Dictionary<global::LanvoDex.PdfPageBase, int[]> pageRanges = new global::System.Collections.Generic.Dictionary<global::LanvoDex.PdfPageBase, int[]>();

        foreach (int[] columnRange in ajbk)
        {
            ajbl = columnRange[0];
            ajbm = columnRange[1];

            // A begin-page handler that sets Cancel stops the processing of any further column
            // ranges.
            if (RaiseBeginPageLayout(ajbh, ref ajbj, ref ajbn))
            {
                result = new global::LanvoDex.Grid.PdfGridLayoutResult(ajbh, ajbj);
                break;
            }

            // Headers are laid out again at the start of each column range, above the body rows.
            foreach (global::LanvoDex.Grid.PdfGridRow header in OwnerGrid.Headers)
            {
                LayoutRow(header);
            }

            int rowNumber = 0;
            int rowCount = OwnerGrid.Rows.Count;

            foreach (global::LanvoDex.Grid.PdfGridRow row in OwnerGrid.Rows)
            {
                rowNumber++;
                // If ajbj.Y is unchanged after LayoutRow, nothing was drawn. LayoutRow only skips
                // drawing when the row does not fit below the current Y.
                float startY = ajbj.Y;

                // The first column range to reach a page claims it. Later ranges on the same page
                // do not replace the entry.
                if (ajbh != null && !pageRanges.ContainsKey(ajbh))
                {
                    pageRanges.Add(ajbh, columnRange);
                }

                RowLayoutState state = LayoutRow(row);
                bool rowNotDrawn = startY == ajbj.Y;

                // Retries only run when a page was supplied. In canvas-only layout an unfinished
                // row is left as it is.
                while (!state.IsFinished && layoutParams.Page != null)
                {
                    global::LanvoDex.Grid.PdfGridLayoutResult pageResult = BuildResult();

                    // The layout has moved off the starting page and this grid sits in a parent
                    // cell, so this row's cells are drawn with fsk over the page's full result
                    // height. They are placed side by side from the paginate X plus the bounds X.
                    if (layoutParams.Page != ajbh && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        global::System.Drawing.RectangleF cellBounds = new global::System.Drawing.RectangleF(format.PaginateBounds.Location, new global::System.Drawing.SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += layoutParams.Bounds.X;

                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            global::LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                            // Each cell takes the wider of its own width and its column width.
                            // Advancing cellIndex by ColumnSpan - 1 skips covered columns.
                            // Example: a span of 3 at index 0 continues at index 3.
                            float cellWidth = global::System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.fsk(ref ajbg, new global::System.Drawing.RectangleF(cellBounds.Location, new global::System.Drawing.SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    endArgs = RaiseEndPageLayout(pageResult);

                    // A row that drew nothing is not retried here. The block below moves it to a
                    // fresh page instead.
                    if (endArgs.Cancel || rowNotDrawn)
                    {
                        break;
                    }

                    // Without cross-page rows, the layout advances a page only when more rows
                    // follow (rowNumber < rowCount) and does not lay this row out again.
                    if (!OwnerGrid.AllowCrossPages)
                    {
                        if (rowNumber < rowCount)
                        {
                            ajbh = GetNextPage(format);
                        }

                        break;
                    }

                    // With cross-page rows allowed, the next page resets the cursor and the same
                    // row is laid out again until every cell reports it is finished.
                    ajbh = GetNextPage(format);
                    state = LayoutRow(row);
                }

                // Applies to a row that did not fit at all when the layout may span pages.
                // RaiseBeginPageLayout is evaluated last and only when the other conditions hold;
                // it receives the current page, before the move. A cancel keeps the row off the
                // new page.
                if (!state.IsFinished && layoutParams.Page != null && format.Layout != global::LanvoDex.Graphics.PdfLayoutType.OnePage && rowNotDrawn
                    && !RaiseBeginPageLayout(ajbh, ref ajbj, ref ajbn))
                {
                    // GetNextPage resets ajbj, so the old X is kept in ajbo.X and added back
                    // afterwards. Example: with an old X of 20 and a new X of 0, the row continues
                    // at X 20. Setting ajbo.Y to the new top makes BuildResult measure from this
                    // page.
                    ajbo.X = ajbj.X;
                    ajbh = GetNextPage(format);
                    ajbo.Y = ajbj.Y;
                    ajbj.X += ajbo.X;

                    if (OwnerGrid.RepeatHeader)
                    {
                        foreach (global::LanvoDex.Grid.PdfGridRow header in OwnerGrid.Headers)
                        {
                            LayoutRow(header);
                        }
                    }

                    LayoutRow(row);
                }

                // A nested grid inside the row may end on a later page. The cursor then continues
                // from that grid's page, canvas and bottom edge.
                if (row.NestedGridLayoutResult != null)
                {
                    ajbh = row.NestedGridLayoutResult.Page;
                    ajbg = ajbh.Canvas;
                    ajbo = row.NestedGridLayoutResult.Bounds.Location;
                    ajbj.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    // firstPageIndex is one past the index cyg gives for the starting page. Each
                    // page up to the nested grid's last page gets this row's cells. On the last
                    // page the height is the nested grid's bottom; on the others it is
                    // ajbj.Height.
                    if (layoutParams.Page != ajbh)
                    {
                        global::LanvoDex.PdfSection section = ajbh.Section;
                        int firstPageIndex = section.cyg(layoutParams.Page) + 1;
                        int lastPageIndex = section.cyg(ajbh);

                        for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
                        {
                            global::LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            global::System.Drawing.PointF cellLocation = format.PaginateBounds.Location;
                            float cellHeight = pageIndex == lastPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : ajbj.Height;

                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                cellLocation.X += layoutParams.Bounds.X;
                            }

                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                global::LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = global::System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.fsk(ref pageCanvas, new global::System.Drawing.RectangleF(cellLocation, new global::System.Drawing.SizeF(cellWidth, cellHeight)));
                                cellLocation.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // IndexOf compares the arrays by reference, so each range is found at its own
            // position. Example: with three ranges, a new page starts after the first and the
            // second range but not after the last.
            if (ajbk.IndexOf(columnRange) < ajbk.Count - 1 && layoutParams.Page != null && format.Layout != global::LanvoDex.Graphics.PdfLayoutType.OnePage)
            {
                ajbh = GetNextPage(format);
            }
        }

        // The final result spans from ajbo to the current Y on the page where the layout ended.
        result = BuildResult();

        if (OwnerGrid.Style.AllowHorizontalOverflow && OwnerGrid.Style.HorizontalOverflowType == global::LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)
        {
            ReorderPages(pageRanges);
        }

        RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes every recorded page from the document, then puts them back with a stride of page
    /// count divided by range count, with a minimum of 1. Example: four pages A, B, C, D and two
    /// ranges give step 2 and the order A, C, B, D. This makes pages that hold the same rows
    /// adjacent when every range used the same number of pages.
    /// </summary>
    private void ReorderPages(global::System.Collections.Generic.Dictionary<global::LanvoDex.PdfPageBase, int[]> pageRanges)
    {
        global::LanvoDex.PdfDocumentBase document = ajbh.Document;
        global::System.Collections.Generic.List<global::LanvoDex.PdfPageBase> pages = new global::System.Collections.Generic.List<global::LanvoDex.PdfPageBase>();

        foreach (global::LanvoDex.PdfPageBase page in pageRanges.Keys)
        {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }

        for (int start = 0; start < pageRanges.Count; start++)
        {
            // Integer division. Example: 5 pages and 2 ranges give a step of 2; 1 page and 3
            // ranges give 0, which is raised to 1.
            int step = global::System.Math.Max(pageRanges.Count / ajbk.Count, 1);

            for (int index = start; index < pageRanges.Count; index += step)
            {
                global::LanvoDex.PdfPageBase page = pages[index];

                // The outer loop revisits indices that were already inserted, so pages already
                // back in the collection are skipped. Only PdfNewPage instances are re-added,
                // through atks.
                if (document.Pages.IndexOf(page) == -1 && page is global::LanvoDex.PdfNewPage)
                {
                    document.Pages.atks(page as global::LanvoDex.PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether a row fits below the current Y. First it splits row spans that would cross
    /// the page bottom, then it draws the row or reports it unfinished without drawing.
    /// </summary>
    private RowLayoutState LayoutRow(global::LanvoDex.Grid.PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;

        // spanHeight is the total height of the rows covered by the largest RowSpan in this row.
        // Example: spans of 1 and 3 over rows 20 high give 60.
        if (row.RowSpanExists)
        {
            int maxRowSpan = 0;
            int rowIndex = OwnerGrid.Rows.IndexOf(row);

            foreach (global::LanvoDex.Grid.PdfGridCell cell in row.Cells)
            {
                maxRowSpan = global::System.Math.Max(maxRowSpan, cell.RowSpan);
            }

            for (int index = rowIndex; index < rowIndex + maxRowSpan; index++)
            {
                spanHeight += OwnerGrid.Rows[index].Height;
            }

            // Splitting only happens when the span is taller than the current bounds height. Each
            // cell's span is then cut at the first covered row whose accumulated height passes the
            // page bottom.
            if (spanHeight > ajbj.Height)
            {
                spanHeight = 0f;

                foreach (global::LanvoDex.Grid.PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;

                    for (int splitIndex = rowIndex; splitIndex < rowIndex + rowSpan; splitIndex++)
                    {
                        spanHeight += OwnerGrid.Rows[splitIndex].Height;

                        // Every cell in the starting row with the same RowSpan is cut at
                        // splitIndex. Example: a RowSpan of 4 at row 10 that overflows at row 12
                        // keeps 2 rows on top. The cell in row 12 becomes a merge start spanning
                        // 2, with the original value, format, style and column span.
                        if (ajbj.Y + spanHeight > ajbi.Height)
                        {
                            for (int cellIndex = 0; cellIndex < OwnerGrid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (OwnerGrid.Rows[rowIndex].Cells[cellIndex].RowSpan != rowSpan)
                                {
                                    continue;
                                }

                                int splitOffset = splitIndex - rowIndex;
                                OwnerGrid.Rows[rowIndex].Cells[cellIndex].RowSpan = splitOffset == 0 ? 1 : splitOffset;
                                OwnerGrid.Rows[splitIndex].Cells[cellIndex].RowSpan = rowSpan - splitOffset;
                                OwnerGrid.Rows[splitIndex].Cells[cellIndex].StringFormat = OwnerGrid.Rows[rowIndex].Cells[cellIndex].StringFormat;
                                OwnerGrid.Rows[splitIndex].Cells[cellIndex].Style = OwnerGrid.Rows[rowIndex].Cells[cellIndex].Style;
                                OwnerGrid.Rows[splitIndex].Cells[cellIndex].ColumnSpan = OwnerGrid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                OwnerGrid.Rows[splitIndex].Cells[cellIndex].Value = OwnerGrid.Rows[rowIndex].Cells[cellIndex].Value;
                                OwnerGrid.Rows[splitIndex - 1].RowSpanExists = false;
                                OwnerGrid.Rows[splitIndex].Cells[cellIndex].IsRowMergeContinue = false;
                                OwnerGrid.Rows[splitIndex].Cells[cellIndex].IsRowMergeStart = true;
                            }

                            break;
                        }
                    }

                    // The accumulated height restarts for each cell, because cells can have
                    // different spans.
                    spanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the part of a row left over from a break on an earlier
        // page. Only that part is laid out here.
        float rowHeight = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;

        // The row is taller than a whole page. With cross-page rows it is drawn in pieces, and the
        // result is finished only if every cell finishes. Otherwise it is drawn once and reported
        // unfinished.
        if (rowHeight > ajbi.Height)
        {
            if (OwnerGrid.AllowCrossPages)
            {
                state.IsFinished = true;
                DrawBrokenRow(ref state, row, rowHeight);
            }
            else
            {
                state.IsFinished = false;
                DrawRow(ref state, row, rowHeight);
            }
        }
        else if (ajbj.Y + rowHeight > ajbi.Height || ajbj.Y + spanHeight > ajbi.Height)
        {
            state.IsFinished = false;
        }
        else
        {
            state.IsFinished = true;
            DrawRow(ref state, row, rowHeight);
        }

        return state;
    }

    /// <summary>
    /// Draws the part of an oversized row that fits on this page and records the overflow in
    /// RowBreakHeight. Example: Y 100, height 900 and a client height of 800 leave 200 for the next
    /// page. ajbp is the full page height when the row is already a continuation, and 0 otherwise.
    /// </summary>
    private void DrawBrokenRow(ref RowLayoutState state, global::LanvoDex.Grid.PdfGridRow row, float height)
    {
        global::System.Drawing.PointF location = ajbj.Location;
        state.Bounds = new global::System.Drawing.RectangleF(location, global::System.Drawing.SizeF.Empty);
        ajbp = row.RowBreakHeight > 0 ? ajbi.Height : 0f;
        row.RowBreakHeight = ajbj.Y + height - ajbi.Height;

        foreach (global::LanvoDex.Grid.PdfGridCell cell in row.Cells)
        {
            // A cell whose measured height (fsz) equals the row height decides the break. A nested
            // grid cell clears the break, while other cells keep the overflow amount.
            float cellHeight = cell.fsz();

            if (cellHeight == height)
            {
                if (cell.Value is global::LanvoDex.Grid.PdfGrid)
                {
                    row.RowBreakHeight = 0;
                }
                else
                {
                    row.RowBreakHeight = ajbj.Y + height - ajbi.Height;
                }
            }
        }

        for (int columnIndex = ajbl; columnIndex <= ajbm; columnIndex++)
        {
            // A cell counts as spanned when its span runs past the last column of the current
            // range. Example: in range [0, 3], a cell at index 2 with span 3 reaches 5 > 4.
            // Merge-continue flags are then left unset.
            bool isSpanned = row.Cells[columnIndex].ColumnSpan + columnIndex > ajbm + 1 && row.Cells[columnIndex].ColumnSpan > 1;

            if (!isSpanned)
            {
                for (int offset = 1; offset < row.Cells[columnIndex].ColumnSpan; offset++)
                {
                    row.Cells[columnIndex + offset].IsCellMergeContinue = true;
                }
            }

            global::System.Drawing.SizeF size = new global::System.Drawing.SizeF(OwnerGrid.Columns[columnIndex].Width, ajbp > 0 ? ajbp : ajbi.Height);

            if (!IsDefaultFormat(OwnerGrid.Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat))
            {
                row.Cells[columnIndex].StringFormat = OwnerGrid.Columns[columnIndex].Format;
            }

            global::LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[columnIndex].fsl(ajbg, new global::System.Drawing.RectangleF(location, size), isSpanned);

            // While part of the row remains, the cell is marked unfinished. Its text remainder is
            // kept for the next page, or an empty string when there is none.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                row.Cells[columnIndex].FinishedDrawingCell = false;
                row.Cells[columnIndex].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
            }

            // The row state stays finished only while every drawn cell reports that it finished.
            state.IsFinished = state.IsFinished && row.Cells[columnIndex].FinishedDrawingCell;
            location.X += OwnerGrid.Columns[columnIndex].Width;
        }

        ajbj.Y += ajbp > 0 ? ajbp : height;
        state.Bounds = new global::System.Drawing.RectangleF(state.Bounds.Location, new global::System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Raises the height to fit any text left over from an earlier break. Then it draws the cells
    /// of the current column range left to right and advances Y by that height.
    /// </summary>
    private void DrawRow(ref RowLayoutState state, global::LanvoDex.Grid.PdfGridRow row, float height)
    {
        global::System.Drawing.PointF location = ajbj.Location;
        state.Bounds = new global::System.Drawing.RectangleF(location, global::System.Drawing.SizeF.Empty);
        height = GetRemainingHeight(row, height);

        for (int columnIndex = ajbl; columnIndex <= ajbm; columnIndex++)
        {
            for (int offset = 1; offset < row.Cells[columnIndex].ColumnSpan; offset++)
            {
                row.Cells[columnIndex + offset].IsCellMergeContinue = true;
            }

            global::System.Drawing.SizeF size = new global::System.Drawing.SizeF(OwnerGrid.Columns[columnIndex].Width, height);

            // The column's string format is applied only when the column has a non-default format
            // and the cell still has the default one.
            if (!IsDefaultFormat(OwnerGrid.Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat))
            {
                row.Cells[columnIndex].StringFormat = OwnerGrid.Columns[columnIndex].Format;
            }

            // Example: with ajbm 3 and six cells, a cell with ColumnSpan 5 records 3 as the
            // overflow index. Text that does not fit (ccn) is then moved into cell 4, which starts
            // the next column range, along with the cell's format and style.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[columnIndex].ColumnSpan > ajbm && ajbm < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = ajbm;
            }

            global::LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[columnIndex].fsl(ajbg, new global::System.Drawing.RectangleF(location, size), false);

            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[columnIndex].ColumnSpan > ajbm && layoutResult != null && layoutResult.ccn != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.ccn;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[columnIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[columnIndex].Style;
            }

            location.X += OwnerGrid.Columns[columnIndex].Width;
        }

        ajbj.Y += height;
        state.Bounds = new global::System.Drawing.RectangleF(state.Bounds.Location, new global::System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Measures with fsz only the cells that still hold text from a break, and returns the larger
    /// of that and the given height. Example: a height of 20 and a cell measuring 45 give 45.
    /// </summary>
    private float GetRemainingHeight(global::LanvoDex.Grid.PdfGridRow row, float height)
    {
        float maxHeight = 0;

        for (int columnIndex = ajbl; columnIndex <= ajbm; columnIndex++)
        {
            if (string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
            {
                continue;
            }

            maxHeight = global::System.Math.Max(maxHeight, row.Cells[columnIndex].fsz());
        }

        return global::System.Math.Max(height, maxHeight);
    }

    /// <summary>
    /// The event fires only when jdg() reports RaiseBeginPageLayout. A handler's changes to the
    /// bounds and the start row index are copied back through the ref parameters.
    /// </summary>
    private bool RaiseBeginPageLayout(global::LanvoDex.PdfPageBase page, ref global::System.Drawing.RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;

        if (jdg().RaiseBeginPageLayout)
        {
            global::LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new global::LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            jdg().bhk(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// The args are returned even when the event does not fire, so callers then read the default
    /// Cancel value.
    /// </summary>
    private global::LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(global::LanvoDex.Graphics.PdfLayoutResult layoutResult)
    {
        global::LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new global::LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(layoutResult);

        if (jdg().RaiseEndPageLayout)
        {
            jdg().bhk(args);
        }

        return args;
    }

    /// <summary>
    /// Compares each listed property with a newly built PdfStringFormat. The format passed in is
    /// dereferenced directly and must not be null.
    /// </summary>
    private bool IsDefaultFormat(global::LanvoDex.Graphics.PdfStringFormat format)
    {
        global::LanvoDex.Graphics.PdfStringFormat defaultFormat = new global::LanvoDex.Graphics.PdfStringFormat();

        return format.Alignment == defaultFormat.Alignment && format.ParagraphIndent == defaultFormat.ParagraphIndent &&
            format.RightToLeft == defaultFormat.RightToLeft && format.LineAlignment == defaultFormat.LineAlignment &&
            format.LineSpacing == defaultFormat.LineSpacing && format.CharacterSpacing == defaultFormat.CharacterSpacing &&
            format.FirstLineIndent == defaultFormat.FirstLineIndent && format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor &&
            format.WordSpacing == defaultFormat.WordSpacing && format.SubSuperScript == defaultFormat.SubSuperScript &&
            format.NoClip == defaultFormat.NoClip && format.ClipPath == defaultFormat.ClipPath &&
            format.LineLimit == defaultFormat.LineLimit && format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces &&
            format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Builds the column ranges greedily against the current bounds width. Example: a width of 300
    /// and columns of 100, 150, 120 and 80 pass 300 at column 2. That gives [0, 1], and the last
    /// columns form [2, 3].
    /// </summary>
    private void CalculateColumnRanges()
    {
        int startIndex = 0, endIndex = 0;
        float width = 0;
        float availableWidth = ajbj.Width;

        for (int columnIndex = 0; columnIndex < OwnerGrid.Columns.Count; columnIndex++)
        {
            width += OwnerGrid.Columns[columnIndex].Width;

            if (width > availableWidth)
            {
                float rangeWidth = 0f;

                for (int index = startIndex; index <= columnIndex; index++)
                {
                    rangeWidth += OwnerGrid.Columns[index].Width;

                    if (rangeWidth > availableWidth)
                    {
                        break;
                    }

                    endIndex = index;
                }

                ajbk.Add(new int[2] { startIndex, endIndex });
                startIndex = endIndex + 1;
                width = 0f;
            }
        }

        // The columns after the last split always form the final range, which runs to the last
        // column.
        ajbk.Add(new int[2] { startIndex, OwnerGrid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the page after ajbh in its section, or takes section.cyl() when ajbh is the last
    /// page. The cursor is reset to the new page's client area. A non-empty PaginateBounds
    /// overrides X, Y and height, but the width stays the page's client width.
    /// </summary>
    public global::LanvoDex.PdfNewPage GetNextPage(global::LanvoDex.Graphics.PdfTextLayout format)
    {
        global::LanvoDex.PdfSection section = ajbh.Section;
        global::LanvoDex.PdfNewPage nextPage = null;
        int index = section.cyg(ajbh);

        if (index == section.Count - 1)
        {
            nextPage = section.cyl();
        }
        else
        {
            nextPage = section[index + 1];
        }

        ajbi = nextPage == null ? ajbg.ClientSize : nextPage.GetClientSize();
        ajbg = nextPage.Canvas;
        ajbj = new global::System.Drawing.RectangleF(global::System.Drawing.PointF.Empty, nextPage.GetClientSize());

        if (format.PaginateBounds != global::System.Drawing.RectangleF.Empty)
        {
            ajbj.X = format.PaginateBounds.X;
            ajbj.Y = format.PaginateBounds.Y;
            ajbj.Height = format.PaginateBounds.Size.Height;
        }

        return nextPage;
    }

    /// <summary>
    /// A grid layout format is returned as it is, any other format is wrapped in one, and null
    /// stays null.
    /// </summary>
    private global::LanvoDex.Grid.PdfGridLayoutFormat GetLayoutFormat(global::LanvoDex.Graphics.PdfTextLayout format)
    {
        global::LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as global::LanvoDex.Grid.PdfGridLayoutFormat;

        if (format != null && gridFormat == null)
        {
            gridFormat = new global::LanvoDex.Grid.PdfGridLayoutFormat(format);
        }

        return gridFormat;
    }

    /// <summary>
    /// The height is the distance the cursor moved on this page. Example: ajbo.Y 50 and ajbj.Y 230
    /// give 180. The width is the current bounds width.
    /// </summary>
    private global::LanvoDex.Grid.PdfGridLayoutResult BuildResult()
    {
        global::System.Drawing.RectangleF bounds = new global::System.Drawing.RectangleF(ajbo, new global::System.Drawing.SizeF(ajbj.Width, ajbj.Y - ajbo.Y));
        return new global::LanvoDex.Grid.PdfGridLayoutResult(ajbh, bounds);
    }

    internal partial class RowLayoutState
    {
        /// <summary>
        /// False while some part of the row is still undrawn. LayoutRows keeps moving to new pages
        /// while it is false.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return ajbt;
            }
            set
            {
                ajbt = value;
            }
        }

        /// <summary>
        /// Starts at the drawing location. After drawing, its size holds the cursor's end X and its
        /// Y.
        /// </summary>
        public global::System.Drawing.RectangleF Bounds
        {
            get
            {
                return ajbu;
            }
            set
            {
                ajbu = value;
            }
        }

        public RowLayoutState()
        {
            ajbu = default(global::System.Drawing.RectangleF);
        }
    }
}
