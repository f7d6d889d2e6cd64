/// <summary>
/// Lays out a table's rows as text cells on a PDF canvas or across a run of pages. LayoutOnCanvas
/// stores the canvas and passes the bounds to jez. LayoutTable checks the column range, fixes the
/// table bounds and column widths, and then calls LayoutOnPage once per page until a page reports
/// it is finished or an event cancels. LayoutOnPage takes header rows first when they are shown,
/// then body rows. LayoutRow measures each row with MeasureRow, draws each cell through DrawCell,
/// and keeps any text that did not fit in pendingRow so the next page can continue it. Table events
/// are raised at page, row and cell boundaries, and their arguments can cancel or skip work and can
/// replace bounds, the start row, cell styles and column spans.
/// </summary>
internal class LightTableLayouter : LayoutBase2
{
#pragma warning disable 1591
#region Fields
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Text still to be drawn from the last row, one entry per visible column. While it is non-null,
/// GetRowData returns it instead of fetching a new row, so an overflowing row continues on the next
/// page. LayoutRow sets it back to null once every cell of the row has fit.
/// </summary>
private string[] pendingRow;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Per-column layout results of the row measured most recently. GetLayoutResult passes them into
/// the PdfTableLayoutResult it builds.
/// </summary>
private LanvoDex.Graphics.PdfStringLayoutResult[] lastRowResults;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Widths of columns startColumn through endColumn, where index 0 is startColumn. LayoutTable
/// computes them once from the first page's bounds and reuses them on every later page.
/// </summary>
private float[] columnWidths;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Page being drawn on. When it is null, drawing goes to layoutCanvas, and LayoutRow and MeasureRow
/// skip their checks against the page bottom.
/// </summary>
private LanvoDex.PdfPageBase currentPage;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Client size of the current page, or of layoutCanvas when there is no page. Its height is the
/// bottom limit that rows are measured and checked against.
/// </summary>
private System.Drawing.SizeF currentClientSize;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Set by LayoutOnCanvas. Used as the drawing target and as the source of the client size whenever
/// currentPage is null.
/// </summary>
private LanvoDex.Graphics.PdfCanvas layoutCanvas;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Table region on the current page. The begin-page event handler may replace it before the page is
/// laid out.
/// </summary>
private System.Drawing.RectangleF currentBounds;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Copied from the table style. One spacing is added above each row and to the left of each
/// non-spanned cell, and one more is added below the last row that had height.
/// </summary>
private float cellSpacing;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Per-column span values supplied by the begin-row event. A value above 1 makes that cell cover
/// that many columns, and -1 marks a column covered by a span to its left. LayoutRow sets it back
/// to null at the start of each row.
/// </summary>
private int[] columnSpanMap;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Row index that MeasureRow has already deferred once. The next attempt at the same row measures
/// it anyway, so a row that can never fit whole is split instead of being pushed to a new page over
/// and over. The starting value -2 matches neither a body row nor the column-header index -1.
/// </summary>
private int measuredRowIndex;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// First table column to lay out, taken from the layout format.
/// </summary>
private int startColumn;
#pragma warning restore 1591

#pragma warning disable 1591
/// <summary>
/// Last table column to lay out, inclusive. A value of 0 is widened to the last column of the
/// table.
/// </summary>
private int endColumn;
#pragma warning restore 1591
#endregion

    /// <summary>
    /// Gets the table being laid out.
    /// </summary>
    /// <returns>returns PdfTable reference</returns>
    public LanvoDex.Tables.PdfTable Table
    {
        // Cast with as, so this is null when the element held by the base class is not a PdfTable.
        get { return jew() as LanvoDex.Tables.PdfTable; }
    }

    internal LightTableLayouter(LanvoDex.Tables.PdfTable table)
        : base(table)
    {
    }

    public void Layout(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
    {
        // An empty size makes LayoutTable compute the width from the location to the right edge of
        // the client area.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutOnCanvas(canvas, bounds);
    }

    public void LayoutOnCanvas(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        int key = 15;
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // Must be stored before jez runs, because LayoutTable reads layoutCanvas.ClientSize when
        // the params carry no page.
        this.layoutCanvas = canvas;
        jez(layoutParams);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult LayoutTable(LanvoDex.Graphics.PdfLayoutParams param)
    {
        int key = 15;
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        // Copies the start and end column from the format. Without a format, the indexes set by an
        // earlier run are kept.
        LanvoDex.Tables.PdfTableLayoutFormat format = this.GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            this.startColumn = format.StartColumnIndex;
            this.endColumn = format.EndColumnIndex;
        }

        // An end index of 0 is read as "through the last column". For example, with 5 columns and
        // no format the range becomes 0..4. An explicit end index of 0 is widened the same way.
        if (this.endColumn == 0)
        {
            this.endColumn = this.Table.Columns.Count - 1;
        }

        if (this.endColumn < this.startColumn)
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        int columnCount = this.Table.Columns.Count;
        // The range must lie inside the column collection, so TrimColumns and GetColumnWidths
        // never index past the row or the columns.
        if (this.startColumn < 0 || this.startColumn >= columnCount || this.endColumn >= columnCount || this.endColumn - this.startColumn > columnCount)
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        // Clears the row state of any earlier run, so a reused layouter does not continue a
        // previous table's overflow.
        this.measuredRowIndex = -2;
        this.pendingRow = null;
        this.lastRowResults = null;
        this.currentPage = param.Page;
        this.currentClientSize = (this.currentPage != null) ? this.currentPage.GetClientSize() : this.layoutCanvas.ClientSize;
        this.currentBounds = param.Bounds;
        PageLayoutState state = null;

        if (format != null && param.Format.UsePaginateBounds)
        {
            this.currentBounds = jew(param);
        }

        // A width of zero or less means "fill to the right edge". For example, a client width of
        // 595 with X at 40 gives 555. If X lies beyond the edge, an exception is thrown.
        if (this.currentBounds.Width <= 0f)
        {
            float width = this.currentClientSize.Width - this.currentBounds.X;
            if (width < 0f)
            {
                throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }

            this.currentBounds.Width = width;
        }

        param.Bounds = this.currentBounds;
        LanvoDex.Tables.PdfTableStyle style = this.Table.Style;
        this.cellSpacing = style.CellSpacing;
        // When header rows come from the table's own rows, the first HeaderRowCount rows are the
        // header and the body starts after them. Otherwise the body starts at row 0.
        int startRow;
        if (style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows)
        {
            startRow = style.HeaderRowCount;
        }
        else
        {
            startRow = 0;
        }

        this.columnWidths = this.GetColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // The handler may move the bounds or change the start row before the page is laid out.
            // If it cancels, no rows are drawn on this page.
            bool cancel = this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref startRow);
            if (!cancel)
            {
                state = this.LayoutOnPage(startRow, param, firstPage);
                LanvoDex.Tables.LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // The loop ends on cancellation by either page event, or when the page reports
            // Finished (no rows left, or a one-page layout).
            if (cancel || state.Finished)
            {
                return this.GetLayoutResult(state);
            }

            // The next page comes from jez. Layout resumes at state.LastRowIndex, which is the
            // overflowing row when pendingRow still holds its text, or otherwise the first row not
            // yet started.
            this.currentPage = jez(this.currentPage);
            this.currentClientSize = (this.currentPage != null) ? this.currentPage.GetClientSize() : this.layoutCanvas.ClientSize;
            firstPage = false;
            startRow = state.LastRowIndex;
            // Bounds for later pages come from jew(param), not from the bounds given for the first
            // page.
            this.currentBounds = jew(param);
            // With a height of zero, Y is set to 0 so that LayoutOnPage takes the full client
            // height from the top of the page.
            if (this.currentBounds.Height == 0f)
            {
                this.currentBounds.Y = 0f;
            }
        }
    }

    /// <summary>
    /// Returns the layout unchanged when it is already a table format, wraps any other layout in a
    /// new table format, and returns null for null.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutFormat GetTableLayoutFormat(LanvoDex.Graphics.PdfTextLayout layout)
    {
        LanvoDex.Tables.PdfTableLayoutFormat format;
        format = layout as LanvoDex.Tables.PdfTableLayoutFormat;
        if (layout != null && format == null)
        {
            format = new LanvoDex.Tables.PdfTableLayoutFormat(layout);
        }

        return format;
    }

    /// <summary>
    /// Packs the page, the table bounds, the row index to resume at and the last row's per-column
    /// results into a table layout result.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(PageLayoutState state)
    {
        LanvoDex.PdfPageBase page;
        System.Drawing.RectangleF bounds;
        LanvoDex.Tables.PdfTableLayoutResult result;
        page = (state != null) ? state.Page : this.currentPage;
        bounds = (state != null) ? state.Bounds : System.Drawing.RectangleF.Empty;
        result = new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, state.LastRowIndex, this.lastRowResults);
        return result;
    }

    /// <summary>
    /// Lays out rows from startRow on the current page. It stops when rows run out, a row overflows
    /// or does not fit, or an event cancels. It then draws the table border and returns the rows
    /// covered and the height used.
    /// </summary>
    private PageLayoutState LayoutOnPage(int startRow, LanvoDex.Graphics.PdfLayoutParams param, bool firstPage)
    {
        int key = 6;
        int rowIndex = startRow;
        System.Drawing.RectangleF bounds = this.currentBounds;
        // On a real page, a height of zero runs to the page bottom. For example, a client height
        // of 842 with Y at 100 gives 742.
        if (bounds.Height == 0f && this.currentPage != null)
        {
            bounds.Height = this.currentClientSize.Height - bounds.Y;
        }

        // Keeps the outer rectangle before the border and spacing are removed. The reported bounds
        // are based on it.
        System.Drawing.RectangleF tableBounds = bounds;
        LanvoDex.Tables.PdfTableStyle style = this.Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
        }

        // Reserves one cell spacing at the right and at the bottom. The spacing at the top and
        // left is added per row and per cell.
        bounds.Height -= this.cellSpacing;
        bounds.Width -= this.cellSpacing;
        float rowHeight = 0f;
        PageLayoutState state = new PageLayoutState();
        bool noProgress = false;

        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        bool layoutHeader;
        if (!style.ShowHeader)
        {
            layoutHeader = false;
        }
        else if (firstPage)
        {
            layoutHeader = true;
        }
        else
        {
            layoutHeader = style.RepeatHeader;
        }

        bool headerFromColumns = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // For header rows taken from the table's rows, layout restarts at row 0. If there are no
        // such rows, no header is drawn.
        if (layoutHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                layoutHeader = false;
            }
        }

        // Saves the overflowing body row and clears pendingRow, so header rows are fetched fresh.
        // The saved row is restored once the header is done.
        string[] savedPendingRow = this.pendingRow;
        if (layoutHeader)
        {
            this.pendingRow = null;
        }

        LanvoDex.Graphics.PdfCanvas graphics = (this.currentPage != null) ? this.currentPage.Canvas : this.layoutCanvas;

        while (true)
        {
            string[] row;
            // The column header uses row index -1 and takes its data from aspn(), trimmed to the
            // visible columns. If there is no data, the header is dropped and the body starts.
            if (layoutHeader && headerFromColumns)
            {
                rowIndex = -1;
                row = this.Table.aspn();
                if (row == null)
                {
                    layoutHeader = false;
                    rowIndex = startRow;
                    this.pendingRow = savedPendingRow;
                    continue;
                }

                row = this.TrimColumns(row);
            }
            else
            {
                row = this.GetRowData(rowIndex, param);
            }

            // A null row means the table has no more rows, so the page is marked finished.
            bool stop = row == null;
            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                // Adds the spacing above the row before it is laid out.
                bounds.Y += this.cellSpacing;
                bounds.Height -= this.cellSpacing;
                bool rowStop = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, layoutHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= rowStop;
                // A row that gets no height while it is the page's first body row, or a header
                // row, would be retried from the same row on the next page. The loop therefore
                // stops and the exception below is thrown.
                noProgress |= rowHeight <= 0f && (startRow == rowIndex || layoutHeader);
                stop |= noProgress;
            }

            if (stop)
            {
                break;
            }

            // The column header ends after its single row. Row-sourced headers end once rowIndex
            // reaches HeaderRowCount. Layout then returns to the body's start row and its saved
            // pending text.
            if (layoutHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                layoutHeader = false;
                rowIndex = startRow;
                this.pendingRow = savedPendingRow;
            }
        }

        // Adds the trailing spacing below the last row only when that row actually took height.
        if (rowHeight > 0f)
        {
            bounds.Y += this.cellSpacing;
        }

        // Leaves room for the bottom edge of the table border.
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }

        state.Page = this.currentPage;
        state.FirstRowIndex = startRow;
        // This row index is where the next page resumes.
        state.LastRowIndex = rowIndex;
        state.Bounds = tableBounds;
        // Height used is the bottom reached minus the table's top.
        state.Bounds.Height = bounds.Y - tableBounds.Y;
        System.Drawing.RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                // With Overlap, half a pen width is removed before the shrink. For example, with
                // pen width 2 and height 100 the height becomes 99, and ShrinkByBorder then gives
                // Y + 1 and height 97.
                borderBounds.Height -= borderPen.Width / 2f;
            }

            borderBounds = ShrinkByBorder(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);

            // The border is drawn only when its bottom lies above the bottom of the client area.
            if (borderBounds.Bottom < this.currentClientSize.Height)
            {
                LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
                // The pen's alpha byte becomes a 0 to 1 transparency. For example, 128 gives about
                // 0.502. Save and Restore keep that transparency from carrying over to later
                // drawing.
                float alpha = color.A / 255f;
                graphics.Save();
                graphics.SetTransparency(alpha);
                graphics.DrawRectangle(borderPen, borderBounds);
                graphics.Restore();
            }
        }

        bool onePage;
        // Without a format, or with a OnePage layout, the page is marked finished, so LayoutTable
        // stops after it.
        if (param.Format != null)
        {
            onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        }
        else
        {
            onePage = true;
        }

        state.Finished |= onePage;
        // Throws when nothing could be placed, or when a header row left text over, since header
        // rows are not continued on later pages.
        if (noProgress || (this.pendingRow != null && layoutHeader))
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        return state;
    }

    /// <summary>
    /// Copies columns startColumn through endColumn. For example, start 1 and end 3 take three
    /// entries starting at index 1. The whole row is returned when both indexes are 0.
    /// </summary>
    private string[] TrimColumns(string[] row)
    {
        int count;
        string[] result = row;
        if (row != null && (this.endColumn != 0 || this.startColumn != 0))
        {
            count = this.endColumn - this.startColumn + 1;
            result = new string[count];
            System.Array.Copy(row, this.startColumn, result, 0, count);
        }

        return result;
    }

    /// <summary>
    /// Moves each edge inward by the border. With Overlap and pen width 2, a rectangle 100 wide
    /// becomes X + 1 and width 98. With Inside it becomes X + 2 and width 96. A null pen leaves the
    /// bounds unchanged, and any other style throws.
    /// </summary>
    private static System.Drawing.RectangleF ShrinkByBorder(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle)
    {
        int key = 8;
        float width;
        float offset;

        if (pen != null)
        {
            width = pen.Width;
            if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                offset = width / 2f;
                bounds.X += offset;
                bounds.Y += offset;
                bounds.Width -= width;
                bounds.Height -= width;
            }
            else if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
            {
                offset = width * 2f;
                bounds.X += width;
                bounds.Y += width;
                bounds.Width -= offset;
                bounds.Height -= offset;
            }
            else
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
        }

        return bounds;
    }

    /// <summary>
    /// Lays out and draws one row. It returns true when the page should stop, which happens when
    /// the row left text over, took no height or ran past the client bottom. It outputs the height
    /// used and any cancel request from the events. rowIndex advances only when the row was
    /// finished.
    /// </summary>
    private bool LayoutRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] row, System.Drawing.RectangleF rowBounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = this.columnWidths.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        // The style is chosen before the begin-row event so the handler can replace it.
        LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        LanvoDex.Tables.BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        this.columnSpanMap = null;
        height = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            this.columnSpanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            // The handler's span map is expanded right away, so MeasureRow, GetColumnWidth and
            // DrawCell all see -1 markers on covered columns.
            this.ValidateColumnSpanMap();
            // The handler's MinimalHeight can raise the row height, never lower it.
            height = System.Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float measuredHeight = this.MeasureRow(param, rowIndex, row, rowBounds, out results, cellStyle);
            if (measuredHeight > 0f)
            {
                height = System.Math.Max(measuredHeight, height);
            }
            else
            {
                // A measured height of zero or less means the row was deferred or there was no
                // space. It overrides the handler's minimum, so the row counts as not placed.
                height = measuredHeight;
            }

            this.lastRowResults = results;
        }

        // With no height, or on cancel, nothing is drawn. The row stops the page if any cell has
        // leftover text (null results from a cancel count as leftover) or if no space remains
        // below the row's top.
        if (height <= 0f || cancel)
        {
            bool finished = this.HasRemainder(results);
            finished |= this.currentClientSize.Height - rowBounds.Y <= 0f;
            return finished;
        }

        rowBounds.Height = height;
        float bottom = rowBounds.Y + rowBounds.Height;
        // A row taller than the space left on a real page is not drawn, and rowIndex stays put so
        // the row is retried on the next page.
        if (bottom > this.currentClientSize.Height && this.currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        System.Drawing.RectangleF cellBounds = rowBounds;
        LanvoDex.Graphics.PdfCanvas graphics = (this.currentPage != null) ? this.currentPage.Canvas : this.layoutCanvas;
        int skippedCells = 0;
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            // For each column, the width includes any span. Non-spanned cells get the spacing
            // before them and a begin-cell event, which may skip the cell.
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = this.GetColumnWidth(column);
                // Covered columns draw nothing and do not move X, because their width has already
                // been added to the spanning cell.
                bool spanned = this.columnSpanMap != null && this.columnSpanMap[column] < 0;
                string text = row[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += this.cellSpacing;
                    LanvoDex.Tables.BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(graphics, rowIndex, column, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }

                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }

                // Only non-empty results are drawn. A header row that uses the header style
                // ignores the column's own string format.
                LanvoDex.Graphics.PdfStringLayoutResult result = results[column];
                if (!skipCell && !result.Empty)
                {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null)
                    {
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    }

                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }

                    result = this.DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    this.RaiseEndCellLayout(graphics, rowIndex, column, cellBounds, text);
                }

                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }

                // Each cell's leftover text replaces its text, so the same array can serve as
                // pendingRow on the next page.
                row[column] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When every cell was skipped, the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            height = 0f;
        }

        // With leftover text, rowIndex stays so the same row continues. Otherwise the row is
        // complete and layout moves to the next index.
        if (hasRemainder)
        {
            this.pendingRow = row;
        }
        else
        {
            this.pendingRow = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row handler can cancel, which stops the rest of the page in LayoutOnPage.
        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by each span with -1. For example, {3,1,1,2,1} becomes
    /// {3,-1,-1,2,-1}, and spans running past the end are cut at the map length. A negative value
    /// in any position that is not covered throws.
    /// </summary>
    private void ValidateColumnSpanMap()
    {
        int key = 4;
        int count;
        int span;
        int end;
        if (this.columnSpanMap != null)
        {
            count = this.columnSpanMap.Length;
            for (int i = 0; i < count; i++)
            {
                span = this.columnSpanMap[i];
                if (span > 1)
                {
                    end = span + i;
                    for (i++; i < end && i < count; i++)
                    {
                        this.columnSpanMap[i] = -1;
                    }

                    i--;
                }
                else if (span < 0)
                {
                    throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
            }
        }
    }

    /// <summary>
    /// True when any cell has a non-empty remainder. A null array also counts as true, so a
    /// cancelled row stops the page.
    /// </summary>
    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results)
    {
        bool hasRemainder;
        hasRemainder = false;
        if (results != null)
        {
            for (int i = 0; i < results.Length; i++)
            {
                LanvoDex.Graphics.PdfStringLayoutResult result;
                result = results[i];
                if (result.Remainder != null && result.Remainder != string.Empty)
                {
                    hasRemainder = true;
                    break;
                }
            }
        }
        else
        {
            hasRemainder = true;
        }

        return hasRemainder;
    }

    /// <summary>
    /// Lays out each cell's text inside its content box and returns the tallest actual text height
    /// with padding and border added back. The box is the column width minus border and padding,
    /// and its height is the space left on the page. It returns 0 when it defers the row.
    /// </summary>
    private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] row, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        int key = 9;
        int count = row.Length;
        float height = 0f;
        if (this.currentPage != null)
        {
            // On a page, the available height is the smaller of the space to the page bottom and
            // the remaining bounds. Without a page it stays 0, and text height is then not
            // limited.
            height = System.Math.Min(this.currentClientSize.Height - bounds.Y, bounds.Height);
        }

        System.Drawing.SizeF cellSize = new System.Drawing.SizeF(this.columnWidths[0], height);
        float borderWidth = (cellStyle.BorderPen != null) ? cellStyle.BorderPen.Width : 0f;
        float padding = this.Table.Style.CellPadding;
        bool overlap = this.Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Shrink takes the border off once for Overlap and twice otherwise, while padding is
        // always taken off twice. For example, 200 available with border 1 (Inside) and padding 2
        // gives 198, then 194.
        cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            cellSize.Height = Shrink(cellSize.Height, padding, false);
        }

        results = new LanvoDex.Graphics.PdfStringLayoutResult[count];
        LanvoDex.Tables.PdfColumnCollection columns = this.Table.Columns;

        for (int column = 0; column < count; column++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult result;
            // Columns covered by a span get an empty result of zero size.
            if (this.columnSpanMap != null && this.columnSpanMap[column] < 0)
            {
                result = new LanvoDex.Graphics.PdfStringLayoutResult();
                result.ccp = System.Drawing.SizeF.Empty;
            }
            else
            {
                string text = row[column];
                cellSize.Width = this.GetColumnWidth(column);
                cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
                if (padding > 0f)
                {
                    cellSize.Width = Shrink(cellSize.Width, padding, false);
                }

                // Null text is measured as empty. An empty string is swapped for the text from
                // PdfNamedAction.b before layout.
                if (text == null)
                {
                    text = string.Empty;
                }
                else if (text.Equals(string.Empty))
                {
                    text = LanvoDex.Actions.PdfNamedAction.b("", key);
                }

                LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                // The column's string format is used first, and the cell style's format when the
                // column has none.
                LanvoDex.Graphics.PdfStringFormat format = columns[column].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }

                result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                bool breakRow;
                if (param.Format == null)
                {
                    breakRow = false;
                }
                else
                {
                    breakRow = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
                }

                string remainder = result.Remainder;
                // When AllowCrossPages is false, any cell that does not fit whole breaks the row.
                // When it is true, the row breaks only with the FitElement break type and leftover
                // text.
                if (!this.Table.AllowCrossPages)
                {
                    breakRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    breakRow &= !string.IsNullOrEmpty(remainder);
                }

                // The first time a row would break, all its cells are filled with their full text
                // at zero size and height 0 is returned, so LayoutRow draws nothing.
                // measuredRowIndex records the row, so the next attempt lays it out even if it
                // still overflows.
                if (breakRow && this.measuredRowIndex != rowIndex)
                {
                    this.FillUnmeasured(results, count, row);
                    this.measuredRowIndex = rowIndex;
                    height = 0f;
                    break;
                }

                if (cellSize.Height > 0f || this.currentPage == null)
                {
                    System.Drawing.SizeF actualSize = result.ActualSize;
                    height = System.Math.Max(actualSize.Height, height);
                }
                else
                {
                    // With no height left on the page, the cell gets a zero-size result that keeps
                    // its text in ccm.
                    result = new LanvoDex.Graphics.PdfStringLayoutResult();
                    result.ccm = text;
                    result.ccp = System.Drawing.SizeF.Empty;
                }
            }

            results[column] = result;
        }

        // On a page, the height is clamped to the bounds, and then padding and border are added
        // back through Shrink with negative amounts. For example, text height 20 with padding 2
        // gives 24, and a 1-wide Inside border then gives 26.
        if (height > 0f)
        {
            if (this.currentPage != null)
            {
                height = System.Math.Min(bounds.Height, height);
            }

            if (padding > 0f)
            {
                height = Shrink(height, -padding, false);
            }

            height = Shrink(height, -borderWidth, overlap);
        }

        return height;
    }

    /// <summary>
    /// Gives each of the first count cells a new zero-size result that carries the cell's text in
    /// ccm.
    /// </summary>
    private void FillUnmeasured(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] row)
    {
        int i;
        LanvoDex.Graphics.PdfStringLayoutResult result;
        i = 0;
        while (i < count)
        {
            result = new LanvoDex.Graphics.PdfStringLayoutResult();
            result.ccm = row[i];
            result.ccp = System.Drawing.SizeF.Empty;
            results[i] = result;
            i++;
        }
    }

    /// <summary>
    /// Adds the widths of the columns a span covers, plus one spacing for each. For example, widths
    /// {100,80,60} with spacing 5 and span 2 at column 0 give 185. The covered columns are also
    /// marked -1. Spans apply only when the map has one entry per column.
    /// </summary>
    private float GetColumnWidth(int column)
    {
        float width;
        int span;
        int end;
        float spacing;
        width = this.columnWidths[column];
        if (this.columnSpanMap != null && this.columnSpanMap.Length == this.columnWidths.Length)
        {
            span = this.columnSpanMap[column];
            if (span > 1)
            {
                end = span + column;
                spacing = this.Table.Style.CellSpacing;
                for (int i = column + 1; i < end && i < this.columnSpanMap.Length; i++)
                {
                    width += this.columnWidths[i] + spacing;
                    this.columnSpanMap[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Subtracts the amount once or twice and clamps at 0. A negative amount grows the value
    /// instead.
    /// </summary>
    private static float Shrink(float value, float amount, bool once)
    {
        if (once)
        {
            value -= amount;
        }
        else
        {
            value -= amount * 2f;
        }

        if (value < 0f)
        {
            value = 0f;
        }

        return value;
    }

    /// <summary>
    /// Fills the cell background, strokes its border, and draws the text inside the border and
    /// padding. It returns the result passed in, or a new empty result for a covered column.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int column, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        LanvoDex.Graphics.PdfCanvas graphics;
        bool overlap;
        float padding;
        LanvoDex.Graphics.PdfPen pen;
        LanvoDex.Graphics.PdfBrush brush;
        LanvoDex.Tables.PdfColumn tableColumn;
        LanvoDex.Graphics.PdfStringFormat format;
        System.Drawing.RectangleF textBounds;
        System.Drawing.RectangleF actualBounds;
        float brushAlpha;
        float penAlpha;
        if (this.currentPage == null)
        {
            graphics = this.layoutCanvas;
        }
        else
        {
            graphics = this.currentPage.Canvas;
        }

        overlap = this.Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        padding = this.Table.Style.CellPadding;
        pen = cellStyle.BorderPen;
        brush = cellStyle.BackgroundBrush;
        if (this.columnSpanMap != null && this.columnSpanMap[column] == -1)
        {
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        }

        // For any style other than Overlap, the cell rectangle moves half a pen width inward
        // before painting.
        if (!overlap)
        {
            bounds = ShrinkByBorder(bounds, pen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }

        if (brush != null)
        {
            // The brush's alpha is applied only inside Save and Restore, so later drawing keeps
            // its own transparency.
            brushAlpha = this.GetBrushAlpha(brush);
            graphics.Save();
            graphics.SetTransparency(brushAlpha);
            graphics.DrawRectangle(null, brush, bounds);
            graphics.Restore();
        }

        if (pen != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = pen.Color;
            penAlpha = color.A / 255f;
            graphics.Save();
            graphics.SetTransparency(penAlpha);
            graphics.DrawRectangle(pen, null, bounds);
            graphics.Restore();
        }

        // The text box lies inside the border line and then inside the padding on every side.
        bounds = ShrinkByBorder(bounds, pen, LanvoDex.PdfBorderOverlapStyle.Overlap);

        if (padding > 0f)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }

        // An empty result still gets its background and border, but no text.
        if (result.Empty)
        {
            return result;
        }

        tableColumn = this.Table.Columns[column];
        if (ignoreColumnFormat)
        {
            format = cellStyle.StringFormat;
        }
        else
        {
            format = tableColumn.StringFormat;
        }

        if (format == null)
        {
            format = cellStyle.StringFormat;
        }

        textBounds = bounds;
        // When the content box has no width or height, those values come from the rectangle btq
        // returns for the text's actual size at the box origin.
        actualBounds = graphics.btq(result.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0f)
        {
            textBounds.X = actualBounds.X;
            textBounds.Width = actualBounds.Width;
        }

        if (textBounds.Height <= 0f)
        {
            textBounds.Y = actualBounds.Y;
            textBounds.Height = actualBounds.Height;
        }

        graphics.btq(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);

        return result;
    }

    /// <summary>
    /// Header rows use HeaderStyle. Body rows use AlternateStyle for odd indexes (row 3, for
    /// example) and DefaultStyle for even ones. A missing style falls back to DefaultStyle and
    /// clears isHeaderStyle.
    /// </summary>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        LanvoDex.Tables.PdfCellStyle cellStyle;
        LanvoDex.Tables.PdfTableStyle style;
        style = this.Table.Style;
        isHeaderStyle = false;
        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            isHeaderStyle = true;
        }
        else
        {
            if ((rowIndex & 1) > 0)
            {
                cellStyle = style.AlternateStyle;
            }
            else
            {
                cellStyle = style.DefaultStyle;
            }
        }

        if (cellStyle == null)
        {
            cellStyle = style.DefaultStyle;
            isHeaderStyle = false;
        }

        return cellStyle;
    }

    private float[] GetColumnWidths(System.Drawing.RectangleF bounds)
    {
        float borderWidth;
        int count;
        LanvoDex.Tables.PdfTableStyle style;
        LanvoDex.Graphics.PdfPen pen;
        float width;
        float[] widths;
        // Subtracts one spacing on each side of every column, plus the border, which counts twice
        // for Inside. For example, width 500 with 3 columns, spacing 2 and a 1-wide Inside border
        // gives 500 - 8 - 2 = 490, which is passed to asqo with the column range.
        count = this.endColumn - this.startColumn + 1;
        style = this.Table.Style;
        pen = style.BorderPen;
        if (pen != null)
        {
            borderWidth = pen.Width;
        }
        else
        {
            borderWidth = 0f;
        }

        if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }

        width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        widths = this.Table.Columns.asqo(width, this.startColumn, this.endColumn);
        return widths;
    }

    /// <summary>
    /// Returns the pending leftover row first. Otherwise it fetches row data through aspm and trims
    /// it to the visible columns.
    /// </summary>
    private string[] GetRowData(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param)
    {
        string[] row;
        if (this.pendingRow != null)
        {
            return this.pendingRow;
        }

        row = this.Table.aspm(ref rowIndex);
        row = this.TrimColumns(row);
        return row;
    }

    /// <summary>
    /// For a solid brush, returns its color's alpha. For a linear gradient, returns the first
    /// linear color's alpha, unless both linear colors are empty or both have alpha 0, in which
    /// case the first interpolation color is used. Any other brush gives 1.
    /// </summary>
    private float GetBrushAlpha(LanvoDex.Graphics.PdfBrush brush)
    {
        LanvoDex.Graphics.PdfSolidBrush solidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush gradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
        float alpha = 1f;
        if (solidBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = solidBrush.Color;
            alpha = color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor first = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor second = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor[] linearColors = gradientBrush.LinearColors;
            if (linearColors != null)
            {
                first = linearColors[0];
                second = linearColors[1];
            }

            bool useBlend;
            if (first.IsEmpty && second.IsEmpty)
            {
                useBlend = true;
            }
            else if (first.A != 0)
            {
                useBlend = false;
            }
            else
            {
                useBlend = second.A == 0;
            }

            if (useBlend)
            {
                LanvoDex.Graphics.PdfColorBlend blend = gradientBrush.InterpolationColors;
                first = blend.Colors[0];
            }

            alpha = first.A / 255f;
        }

        return alpha;
    }

    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow)
    {
        bool cancel = false;

        // Event arguments are built only when the element's RaiseBeginPageLayout flag is set. The
        // handler's bounds and start row flow back through the ref parameters.
        if (jew().RaiseBeginPageLayout)
        {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs args = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            jew().bie(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }

        return cancel;
    }

    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
    {
        LanvoDex.Tables.PdfTableLayoutResult result;
        int lastRow;
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs args = null;
        if (jew().RaiseEndPageLayout)
        {
            result = this.GetLayoutResult(state);
            lastRow = state.LastRowIndex;
            // With no pending row, LastRowIndex already points past the last completed row, so one
            // is subtracted. For example, rows 0 to 4 done gives LastRowIndex 5, which is reported
            // as 4. A pending row is reported as the last row touched.
            if (this.pendingRow == null)
            {
                lastRow--;
            }
            args = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRow);
            jew().bie(args);
        }

        return args;
    }

    private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        LanvoDex.Tables.BeginRowLayoutEventArgs args = null;
        // Returns null when the flag is off, and LayoutRow then uses its defaults.
        if (this.Table.RaiseBeginRowLayout)
        {
            args = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
            this.Table.aspm(args);
        }

        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, System.Drawing.RectangleF rowBounds)
    {
        bool cancel = false;
        // The handler's Cancel is returned to LayoutRow, which passes it out as that row's cancel.
        if (this.Table.RaiseEndRowLayout)
        {
            LanvoDex.Tables.EndRowLayoutEventArgs args = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, rowBounds);
            this.Table.aspm(args);
            cancel = args.Cancel;
        }

        return cancel;
    }

    private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas graphics, int rowIndex, int column, System.Drawing.RectangleF bounds, string text)
    {
        LanvoDex.Tables.BeginCellLayoutEventArgs args = null;
        // Returns null when the flag is off, so no cell is skipped.
        if (this.Table.RaiseBeginCellLayout)
        {
            args = new LanvoDex.Tables.BeginCellLayoutEventArgs(graphics, rowIndex, column, bounds, text);
            this.Table.aspm(args);
        }

        return args;
    }

    private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas graphics, int rowIndex, int column, System.Drawing.RectangleF bounds, string text)
    {
        LanvoDex.Tables.EndCellLayoutEventArgs args;
        if (this.Table.RaiseEndCellLayout)
        {
            args = new LanvoDex.Tables.EndCellLayoutEventArgs(graphics, rowIndex, column, bounds, text);
            this.Table.aspm(args);
        }
    }

    /// <summary>
    /// Outcome of one page. Bounds is the outer table rectangle with the height used, LastRowIndex
    /// is where the next page resumes, and Finished tells LayoutTable to stop.
    /// </summary>
    private class PageLayoutState
    {
        public LanvoDex.PdfPageBase Page;

        public System.Drawing.RectangleF Bounds;

        public bool Finished;

        public int FirstRowIndex;

        public int LastRowIndex;

        public PageLayoutState()
        {
        }
    }
}
