internal partial class TableLayouter : LayouterBase
{
    /// <summary>
    /// Hands the table to the base layouter, where it is stored as Element; the Table property
    /// reads it back from there.
    /// </summary>
    internal TableLayouter(LanvoDex.Tables.PdfTable table)
        : base(table)
    {
    }

    /// <summary>
    /// Exposes Element as a PdfTable through an `as` cast, so it yields null instead of throwing
    /// when Element holds some other type.
    /// </summary>
    public LanvoDex.Tables.PdfTable Table
    {
        get
        {
            return Element as LanvoDex.Tables.PdfTable;
        }
    }

    /// <summary>
    /// Lays the table out from a point with an empty size. LayoutTable then stretches the zero
    /// width to the right edge of the page or canvas, and LayoutOnPage stretches the zero height to
    /// the page bottom when a page is present.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds;
        bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(graphics, bounds);
    }

    /// <summary>
    /// Stores the canvas in the shared field before calling Layout, because every drawing and size
    /// lookup falls back to that canvas whenever no page is set. A null canvas is rejected at once.
    /// </summary>
    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds)
    {
        LanvoDex.Graphics.PdfLayoutParams layoutParams;
        if (graphics == null)
        {
            throw new System.ArgumentNullException(LanvoDex.i.b(8584, 14));
        }
        layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        canvas = graphics;
        Layout(layoutParams);
    }

    /// <summary>
    /// Drives the page loop. It first resolves the column range and resets the per-layout fields.
    /// It then fixes the width and computes column widths once. For each page, the begin-page event
    /// may cancel the page or change its bounds and start row, LayoutOnPage draws what fits, and
    /// the end-page event may cancel. The loop ends when a page finishes the table or is cancelled;
    /// otherwise it moves to the next page and continues from the row index that page reported.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutTable(LanvoDex.Graphics.PdfLayoutParams param)
    {
        LanvoDex.Tables.PdfTableLayoutFormat format;
        int columnCount;
        LanvoDex.Tables.PdfTableLayoutResult result;
        PageState state;
        float width;
        LanvoDex.Tables.PdfTableStyle style;
        int startRow;
        bool firstPage;
        bool cancel;
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs endArgs;
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.i.b(8584, 7));
        }
        format = this.GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            // Without a format, the column range kept in the fields from an earlier layout is
            // reused.
            startColumn = format.StartColumnIndex;
            endColumn = format.EndColumnIndex;
        }
        // An end column of 0 is read as "through the last column". For example, with 5 columns, a
        // start of 2 and an end of 0 gives an end of 4.
        if (endColumn == 0)
        {
            endColumn = Table.Columns.Count - 1;
        }
        if (endColumn < startColumn)
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.i.b(8584, 7));
        }
        columnCount = Table.Columns.Count;
        // The range must lie inside the table. For example, with 5 columns, start 1 and end 4
        // passes, while start 5 or end 5 throws.
        if (startColumn < 0 || startColumn >= columnCount || endColumn >= columnCount || endColumn - startColumn > columnCount)
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.i.b(8584, 7));
        }
        // -2 matches no row index, including the -1 used for a caption header. The first
        // move-to-next-page check in MeasureRow can therefore fire for any row.
        previousRowIndex = -2;
        rowRemainder = null;
        lastCellResults = null;
        currentPage = param.Page;
        // Page sizes come from the page's client area, or from the canvas when laying out without
        // a page.
        currentPageSize = ((currentPage != null) ? currentPage.GetClientSize() : canvas.ClientSize);
        currentBounds = param.Bounds;
        result = null;
        state = null;
        if (format != null && param.Format.UsePaginateBounds)
        {
            currentBounds = GetPaginateBounds(param);
        }
        // A zero or negative width is filled out to the right edge. For example, a page width of
        // 595 and an X of 40 give a width of 555; an X beyond the page width throws.
        if (currentBounds.Width <= 0f)
        {
            width = currentPageSize.Width - currentBounds.X;
            if (width < 0f)
            {
                throw new LanvoDex.Tables.PdfTableException(LanvoDex.i.b(8584, 7));
            }
            currentBounds.Width = width;
        }
        param.Bounds = currentBounds;
        style = Table.Style;
        cellSpacing = style.CellSpacing;
        // When header rows come from the data, the body starts after them, so those rows are drawn
        // only as the header in LayoutOnPage and never again as body rows.
        if (style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows)
        {
            startRow = style.HeaderRowCount;
        }
        else
        {
            startRow = 0;
        }
        // Widths are computed once from the first page's bounds and reused on every later page,
        // even if the paginate bounds there differ.
        columnWidths = this.GetColumnWidths(param.Bounds);
        firstPage = true;
        while (true)
        {
            // Bounds and start row are passed by ref so a begin-page handler can move the table or
            // skip rows on this page.
            cancel = this.RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRow);
            if (!cancel)
            {
                state = this.LayoutOnPage(startRow, param, firstPage);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (cancel || state.Finished)
            {
                break;
            }
            currentPage = GetNextPage(currentPage);
            currentPageSize = ((currentPage != null) ? currentPage.GetClientSize() : canvas.ClientSize);
            firstPage = false;
            // A row split on the previous page resumes here. Its unfinished text is still held in
            // rowRemainder, and GetRowData returns it in place of fetching the row again.
            startRow = state.NextRowIndex;
            currentBounds = GetPaginateBounds(param);
            // When the paginate bounds have no height, the table restarts at the top of the new
            // page. LayoutOnPage then extends the zero height to the page bottom.
            if (currentBounds.Height != 0f)
            {
                continue;
            }
            currentBounds.Y = 0f;
        }
        result = GetLayoutResult(state);
        return result;
    }

    /// <summary>
    /// Returns a table format unchanged, wraps any other layout format in a new table format, and
    /// passes null through as null.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutFormat GetTableLayoutFormat(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.Tables.PdfTableLayoutFormat result = format as LanvoDex.Tables.PdfTableLayoutFormat;
        if (format != null && result == null)
        {
            result = new LanvoDex.Tables.PdfTableLayoutFormat(format);
        }

        return result;
    }

    /// <summary>
    /// Packs the page, the bounds used, the next row index and the last row's cell results into the
    /// result object handed back to callers and to the end-page event.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(PageState state)
    {
        LanvoDex.PdfPageBase page;
        System.Drawing.RectangleF bounds;
        LanvoDex.Tables.PdfTableLayoutResult result;
        if (state != null)
        {
            page = state.Page;
            bounds = state.Bounds;
        }
        else
        {
            page = currentPage;
            bounds = System.Drawing.RectangleF.Empty;
        }

        result = new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, state.NextRowIndex, lastCellResults);
        return result;
    }

    /// <summary>
    /// Lays out one page. The available rectangle is shrunk by the outer border and by the cell
    /// spacing. An optional header is drawn first, from the column captions or from the first
    /// HeaderRowCount data rows. Body rows then follow from startRow, and each one moves Y down by
    /// the spacing plus its height. The loop stops when the data runs out, when a row is split or
    /// cancelled, or when nothing fits. Afterwards the height actually used is recorded, the outer
    /// border is drawn, and the finished flag is set.
    /// </summary>
    private PageState LayoutOnPage(int startRow, LanvoDex.Graphics.PdfLayoutParams param, bool firstPage)
    {
        System.Drawing.RectangleF tableBounds;
        LanvoDex.Tables.PdfTableStyle style;
        LanvoDex.Graphics.PdfPen borderPen;
        float rowHeight;
        PageState state;
        bool noProgress;
        bool showHeader;
        bool captionHeader;
        int headerRowCount;
        string[] savedRemainder;
        LanvoDex.Graphics.PdfCanvas graphics;
        string[] row;
        bool stop;
        System.Drawing.RectangleF borderBounds;
        int rowIndex = startRow;
        System.Drawing.RectangleF bounds = currentBounds;
        // A zero height with a page means "down to the page bottom". For example, a page height of
        // 842 and a Y of 100 give 742.
        if (bounds.Height == 0f && currentPage != null)
        {
            bounds.Height = currentPageSize.Height - bounds.Y;
        }
        // The unshrunk rectangle is kept so the page state reports the table's outer bounds,
        // border included.
        tableBounds = bounds;
        style = Table.Style;
        borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Spacing is reserved once at the right and bottom here. Each row then adds its own
        // spacing above itself.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        rowHeight = 0f;
        state = new PageState();
        noProgress = false;
        // The header appears on the first page whenever ShowHeader is set, and on later pages only
        // when RepeatHeader is also set.
        showHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        captionHeader = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
        headerRowCount = style.HeaderRowCount;
        // A row-based header restarts at row 0 to draw the first HeaderRowCount rows. A count of
        // zero means there is nothing to draw, so the header is dropped.
        if (showHeader && !captionHeader)
        {
            if (headerRowCount <= 0)
            {
                showHeader = false;
            }
            else
            {
                rowIndex = 0;
            }
        }
        // The pending split-row text is set aside while the header is drawn, so header rows are
        // fetched fresh. The text is restored when the body starts.
        savedRemainder = rowRemainder;
        if (showHeader)
        {
            rowRemainder = null;
        }
        graphics = ((currentPage != null) ? currentPage.Canvas : canvas);
        while (true)
        {
            // The caption header uses row index -1. If the table has no captions, the header is
            // abandoned and the loop restarts directly with the body state.
            if (showHeader && captionHeader)
            {
                rowIndex = -1;
                row = Table.GetColumnCaptions();
                if (row == null)
                {
                    showHeader = false;
                    rowIndex = startRow;
                    rowRemainder = savedRemainder;
                    continue;
                }
                row = this.TrimRow(row);
            }
            else
            {
                row = this.GetRowData(rowIndex, param);
            }
            // A null row means the data is exhausted, which is the only way this method marks the
            // table finished apart from the OnePage rule below.
            stop = row == null;
            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                // Spacing goes above every row, so the first row sits one spacing below the top
                // border.
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                bool rowSplit = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, showHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= rowSplit;
                // A zero-height row that is the first row on the page, or any zero-height header
                // row, means not even one row fits. Retrying on another page would never progress,
                // so layout stops and throws below.
                noProgress |= rowHeight <= 0f && (startRow == rowIndex || showHeader);
                stop |= noProgress;
            }
            if (stop)
            {
                break;
            }
            // The caption header is a single row. A row-based header ends once LayoutRow has
            // advanced rowIndex to HeaderRowCount. For example, with 2 header rows, the switch
            // happens after rows 0 and 1 complete. The body then begins at startRow with the saved
            // remainder.
            if (showHeader && (captionHeader || rowIndex >= headerRowCount))
            {
                showHeader = false;
                rowIndex = startRow;
                rowRemainder = savedRemainder;
            }
        }
        // A trailing spacing below the last row is counted only when that row had height.
        if (rowHeight > 0f)
        {
            bounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        state.Page = currentPage;
        state.StartRowIndex = startRow;
        state.NextRowIndex = rowIndex;
        state.Bounds = tableBounds;
        // The used height is the distance Y travelled. For example, a top of 100 and a final Y of
        // 300 give a height of 200.
        state.Bounds.Height = bounds.Y - tableBounds.Y;
        borderBounds = state.Bounds;
        // In overlap mode half the pen is removed from the bottom, then the rectangle is shrunk by
        // half a pen on each side so the centred stroke lines up with the outer edge.
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ShrinkByBorder(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }
        // The border is drawn only when its bottom lies above the page height, with transparency
        // taken from the pen colour's alpha (0 to 255, scaled to 0 to 1).
        if (borderPen != null && borderBounds.Bottom < currentPageSize.Height)
        {
            LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            graphics.Save();
            graphics.SetTransparency(alpha);
            graphics.DrawRectangle(borderPen, borderBounds);
            graphics.Restore();
        }
        // Without a format, or with the OnePage layout type, the table always ends after this
        // page, whatever rows remain.
        bool onePage = param.Format == null || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.Finished |= onePage;
        // Throws when nothing fitted, or when a header row was left split, since a header cannot
        // continue onto the next page.
        if (noProgress || (rowRemainder != null && showHeader))
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.i.b(8584, 0));
        }
        return state;
    }

    /// <summary>
    /// Cuts a full data row down to the selected column range. For example, with start 1 and end 3,
    /// a 5-value row becomes its values 1, 2 and 3. When both bounds are 0, or the row is null, it
    /// is returned as is.
    /// </summary>
    private string[] TrimRow(string[] row)
    {
        string[] array;
        if (row != null && (startColumn != 0 || endColumn != 0))
        {
            int num = endColumn - startColumn + 1;
            array = new string[num];
            System.Array.Copy(row, startColumn, array, 0, num);
        }
        else
        {
            array = row;
        }

        return array;
    }

    /// <summary>
    /// Insets a rectangle for a border pen. In Inside mode the stroke lies fully inside, so each
    /// side loses the full width. In Overlap mode the stroke is centred on the edge, so each side
    /// loses half. For example, a pen of 2 gives X+2 and W-4 for Inside, and X+1 and W-2 for
    /// Overlap. A null pen leaves the rectangle unchanged, and any other style throws.
    /// </summary>
    private static System.Drawing.RectangleF ShrinkByBorder(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle)
    {
        float width;
        float num;
        if (pen != null)
        {
            if (overlapStyle != LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                if (overlapStyle != LanvoDex.PdfBorderOverlapStyle.Inside)
                {
                    throw new System.ArgumentException(LanvoDex.i.b(8584, 19));
                }
                width = pen.Width;
                num = width * 2f;
                bounds.X += width;
                bounds.Y += width;
                bounds.Width -= num;
                bounds.Height -= num;
            }
            else
            {
                width = pen.Width;
                num = width / 2f;
                bounds.X += num;
                bounds.Y += num;
                bounds.Width -= width;
                bounds.Height -= width;
            }
        }

        return bounds;
    }

    /// <summary>
    /// Lays out one row and returns true when the row could not be completed here. It raises
    /// begin-row, which may cancel, skip, set spans, swap the style or force a minimum height. It
    /// then measures the row and leaves early on zero height or cancel. It refuses a row that would
    /// cross the page bottom, and otherwise draws each cell. Unfitted text is written back into the
    /// row array. rowIndex advances only when the row completed, and end-row decides the cancel
    /// flag.
    /// </summary>
    private bool LayoutRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] row, System.Drawing.RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = columnWidths.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
        bool headerStyle;
        LanvoDex.Tables.PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out headerStyle);
        LanvoDex.Tables.BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // Cleared for every row, so spans set by a handler for one row never leak into the next.
        columnSpanMap = null;
        height = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            columnSpanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            ValidateSpanMap();
            // The handler's minimal height acts as a floor on the measured height.
            height = System.Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float rowHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
            // A measured height of zero or less overrides the minimum, because MeasureRow uses
            // zero to ask for the row to move to the next page.
            if (rowHeight > 0f)
            {
                height = System.Math.Max(rowHeight, height);
            }
            else
            {
                height = rowHeight;
            }

            lastCellResults = results;
        }

        // On zero height or cancel nothing is drawn. The row is reported as split if any cell
        // still has text, if no measurement exists, or if no space is left on the page, so the
        // caller stops this page.
        if (height <= 0f || cancel)
        {
            bool result = this.HasRemainder(results);
            result |= currentPageSize.Height - bounds.Y <= 0f;
            return result;
        }

        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row that would run past the page bottom is not drawn. rowIndex stays put, so the whole
        // row is retried on the next page.
        if (bottom > currentPageSize.Height && currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        System.Drawing.RectangleF cellBounds = bounds;
        LanvoDex.Graphics.PdfCanvas graphics = ((currentPage != null) ? currentPage.Canvas : canvas);
        int skippedCells = 0;
        // A skipped row draws nothing and takes no height. hasRemainder stays false, so rowIndex
        // still advances past it.
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = this.GetCellWidth(column);
                // Columns covered by a span get no spacing, no cell events and no X advance. Their
                // width is already included in the spanning cell through GetCellWidth.
                bool covered = columnSpanMap != null && columnSpanMap[column] < 0;
                string text = row[column];
                bool skipCell = false;
                if (!covered)
                {
                    cellBounds.X += cellSpacing;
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

                // A skipped cell is not drawn, but its measured remainder is still carried forward
                // below.
                LanvoDex.Graphics.PdfStringLayoutResult cellResult = results[column];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
                    // A header row drawn with a real header style ignores column string formats,
                    // so the header's own format applies.
                    if (isHeader && headerStyle)
                    {
                        ignoreColumnFormat = true;
                    }

                    cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }

                if (!covered)
                {
                    this.RaiseEndCellLayout(graphics, rowIndex, column, cellBounds, text);
                }

                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }

                // The row array doubles as the holder for what is left. Each cell's unfitted text
                // replaces its original value, and null or empty marks that cell as finished.
                row[column] = remainder;
                if (!covered)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }

            // When every cell was skipped, the row contributes no height, so Y does not move.
            if (skippedCells == columnCount)
            {
                height = 0f;
            }
        }

        // A split row is kept as rowRemainder and rowIndex is not advanced. GetRowData therefore
        // returns the leftover text for the same index on the next page.
        if (hasRemainder)
        {
            rowRemainder = row;
        }
        else
        {
            rowRemainder = null;
            rowIndex = rowIndex + 1;
        }

        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Expands a handler's span map. A span above 1 marks the following span-1 columns as -1
    /// (covered), clipped to the map's length. For example, [3,0,0,1] becomes [3,-1,-1,1]. A span
    /// of 0 or 1 means a single column, while a negative value supplied by the handler throws.
    /// </summary>
    private void ValidateSpanMap()
    {
        if (columnSpanMap == null)
        {
            return;
        }

        int length = columnSpanMap.Length;
        for (int column = 0; column < length; column++)
        {
            int span = columnSpanMap[column];
            if (span > 1)
            {
                int end = span + column;
                column++;
                while (column < end && column < length)
                {
                    columnSpanMap[column] = -1;
                    column++;
                }

                column--;
            }
            else if (span < 0)
            {
                throw new LanvoDex.Tables.PdfTableException(LanvoDex.i.b(8584, 3));
            }
        }
    }

    /// <summary>
    /// Reports whether any cell still has text to place. A missing results array counts as
    /// unfinished, which is the case when the row was cancelled before measuring.
    /// </summary>
    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results)
    {
        if (results != null)
        {
            for (int i = 0; i < results.Length; i++)
            {
                LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = results[i];
                if (pdfStringLayoutResult.Remainder == null)
                {
                    continue;
                }
                if (pdfStringLayoutResult.Remainder != string.Empty)
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Measures every cell of the row against the space left and returns the tallest text height,
    /// enlarged again by padding and border. It returns 0 to ask that the row be moved to the next
    /// page. When a page is present, the available height is the smaller of the room left on the
    /// page and the bounds height; without a page it starts at 0.
    /// </summary>
    private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] row, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        int columnCount = row.Length;
        float height = 0f;
        if (currentPage != null)
        {
            height = System.Math.Min(currentPageSize.Height - bounds.Y, bounds.Height);
        }

        System.Drawing.SizeF size = new System.Drawing.SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen != null ? cellStyle.BorderPen.Width : 0f;
        float cellPadding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Border and padding are taken off the available height. For example, 100 with a 1-point
        // pen in overlap mode gives 99, and a padding of 2 then gives 95.
        size.Height = Deflate(size.Height, borderWidth, overlap);
        if (cellPadding > 0f)
        {
            size.Height = Deflate(size.Height, cellPadding, false);
        }

        results = new LanvoDex.Graphics.PdfStringLayoutResult[columnCount];
        LanvoDex.Tables.PdfColumnCollection columns = Table.Columns;
        for (int i = 0; i < columnCount; i++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult;
            // A covered column gets an empty result, so it adds no height and draws no text.
            if (columnSpanMap != null && columnSpanMap[i] < 0)
            {
                pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
                pdfStringLayoutResult.actualSize = System.Drawing.SizeF.Empty;
            }
            else
            {
                string text = row[i];
                size.Width = GetCellWidth(i);
                size.Width = Deflate(size.Width, borderWidth, overlap);
                if (cellPadding > 0f)
                {
                    size.Width = Deflate(size.Width, cellPadding, false);
                }

                if (text == null)
                {
                    text = string.Empty;
                }

                LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
                // A column's own string format takes precedence over the cell style's format when
                // measuring.
                LanvoDex.Graphics.PdfStringFormat stringFormat = columns[i].StringFormat;
                if (stringFormat == null)
                {
                    stringFormat = cellStyle.StringFormat;
                }

                pdfStringLayoutResult = pdfStringLayouter.Layout(text, cellStyle.Font, stringFormat, size);
                // Without AllowCrossPages, any overflowing cell moves the row. With it, only the
                // FitElement break type moves an overflowing row; otherwise the row is split.
                bool moveRow = param.Format != null && param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
                string remainder = pdfStringLayoutResult.Remainder;
                if (!Table.AllowCrossPages)
                {
                    moveRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveRow &= !string.IsNullOrEmpty(remainder);
                }

                // A row is moved only once. When the same index comes back on the next page,
                // previousRowIndex matches and the row is split instead of being moved again,
                // which prevents endless paging of a row taller than a page.
                if (moveRow && previousRowIndex != rowIndex)
                {
                    this.FillRemainders(results, columnCount, row);
                    previousRowIndex = rowIndex;
                    return 0f;
                }

                // With a page but no height left, the whole cell text becomes remainder and adds
                // no height.
                if (size.Height > 0f || currentPage == null)
                {
                    System.Drawing.SizeF actualSize = pdfStringLayoutResult.ActualSize;
                    height = System.Math.Max(actualSize.Height, height);
                }
                else
                {
                    pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
                    pdfStringLayoutResult.remainder = text;
                    pdfStringLayoutResult.actualSize = System.Drawing.SizeF.Empty;
                }
            }

            results[i] = pdfStringLayoutResult;
        }

        // The text height is clamped to the bounds and then enlarged back. For example, a text
        // height of 20 with padding 2 and a 1-point pen outside overlap mode gives 20+4+2=26.
        if (height > 0f)
        {
            if (currentPage != null)
            {
                height = System.Math.Min(bounds.Height, height);
            }

            if (cellPadding > 0f)
            {
                height = Deflate(height, -cellPadding, false);
            }

            height = Deflate(height, -borderWidth, overlap);
        }

        return height;
    }

    /// <summary>
    /// Turns every cell's full text into remainder with no size, so HasRemainder reports the row as
    /// unfinished and it is retried whole.
    /// </summary>
    private void FillRemainders(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; i++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
            pdfStringLayoutResult.remainder = row[i];
            pdfStringLayoutResult.actualSize = System.Drawing.SizeF.Empty;
            results[i] = pdfStringLayoutResult;
        }
    }

    /// <summary>
    /// Widens a spanning cell by the widths of the columns it covers, plus the spacing between
    /// them, and marks those columns as covered. For example, widths [50,60,70] with span 2 at
    /// column 0 and spacing 4 give 50+60+4=114. This applies only when the map length matches the
    /// column count.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float num = columnWidths[column];
        if (columnSpanMap != null)
        {
            if (columnSpanMap.Length == columnWidths.Length)
            {
                int num2 = columnSpanMap[column];
                if (num2 > 1)
                {
                    int length = columnSpanMap.Length;
                    int num3 = num2 + column;
                    float spacing = Table.Style.CellSpacing;
                    for (int i = column + 1; i < num3 && i < length; i++)
                    {
                        num += columnWidths[i] + spacing;
                        columnSpanMap[i] = -1;
                    }
                }
            }
        }

        return num;
    }

    /// <summary>
    /// Outside overlap mode the amount is removed from both sides; in overlap mode only once in
    /// total. The result is clamped at 0. A negative amount enlarges the value instead, which
    /// MeasureRow uses to add padding and border back.
    /// </summary>
    private static float Deflate(float value, float amount, bool overlap)
    {
        if (overlap)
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
    /// Paints one cell in three steps: background, border, and then text inside the border and
    /// padding. A covered cell returns an empty result and paints nothing. The result passed in is
    /// returned after drawing, so its remainder reaches LayoutRow.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int column, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        LanvoDex.Graphics.PdfCanvas graphics = ((currentPage == null) ? canvas : currentPage.Canvas);
        bool overlap = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
        LanvoDex.Graphics.PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        if (columnSpanMap != null && columnSpanMap[column] == -1)
        {
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        }

        // Outside overlap mode the cell is first inset by half the pen, so the centred stroke
        // stays within the cell. The later inset by half a pen places the text inside the stroke.
        if (!overlap)
        {
            bounds = ShrinkByBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }

        if (backgroundBrush != null)
        {
            float num = GetBrushAlpha(backgroundBrush);
            graphics.Save();
            graphics.SetTransparency(num);
            graphics.DrawRectangle((LanvoDex.Graphics.PdfPen)null, backgroundBrush, bounds);
            graphics.Restore();
        }

        if (borderPen != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
            float num2 = color.A / 255f;
            graphics.Save();
            graphics.SetTransparency(num2);
            graphics.DrawRectangle(borderPen, (LanvoDex.Graphics.PdfBrush)null, bounds);
            graphics.Restore();
        }

        bounds = ShrinkByBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0f)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }

        if (!result.Empty)
        {
            LanvoDex.Tables.PdfColumn tableColumn = Table.Columns[column];
            // Column formats apply unless they are being ignored or are null, in which case the
            // cell style's format is used.
            LanvoDex.Graphics.PdfStringFormat stringFormat = ignoreColumnFormat ? cellStyle.StringFormat : tableColumn.StringFormat;
            if (stringFormat == null)
            {
                stringFormat = cellStyle.StringFormat;
            }

            System.Drawing.RectangleF textBounds = bounds;
            // A text area with no width or height takes that coordinate and size from the
            // rectangle the canvas computes for the measured text size and format.
            System.Drawing.RectangleF lineBounds = graphics.CheckCorrectLayoutRectangle(result.ActualSize, textBounds.X, textBounds.Y, stringFormat);
            if (textBounds.Width <= 0f)
            {
                textBounds.X = lineBounds.X;
                textBounds.Width = lineBounds.Width;
            }

            if (textBounds.Height <= 0f)
            {
                textBounds.Y = lineBounds.Y;
                textBounds.Height = lineBounds.Height;
            }

            graphics.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, stringFormat);
        }

        return result;
    }

    /// <summary>
    /// Chooses the header style for header rows, the alternate style for odd row indices (for
    /// example, row 3), and the default style otherwise. A missing style falls back to the default
    /// and clears headerStyle, so column formats are no longer ignored.
    /// </summary>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
    {
        LanvoDex.Tables.PdfCellStyle result;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        headerStyle = false;
        if (isHeader)
        {
            headerStyle = true;
            result = style.HeaderStyle;
        }
        else if ((rowIndex & 1) > 0)
        {
            result = style.AlternateStyle;
        }
        else
        {
            result = style.DefaultStyle;
        }

        if (result == null)
        {
            result = style.DefaultStyle;
            headerStyle = false;
        }

        return result;
    }

    /// <summary>
    /// Computes the width shared out among the selected columns: the bounds width minus spacing for
    /// each of the n+1 gaps, minus the outer border. For example, a width of 500, 4 columns,
    /// spacing 2 and a 1-point Inside pen give 500-10-2=488.
    /// </summary>
    private float[] GetColumnWidths(System.Drawing.RectangleF bounds)
    {
        int num = endColumn - startColumn + 1;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        float num2 = borderPen != null ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
        {
            num2 *= 2f;
        }

        float num3 = bounds.Width - style.CellSpacing * (num + 1) - num2;
        return Table.Columns.GetDefaultWidths(num3, startColumn, endColumn);
    }

    /// <summary>
    /// Pending split-row text takes precedence over fetching. Any change GetRow makes to the ref
    /// index stays local and does not reach the caller's rowIndex.
    /// </summary>
    private string[] GetRowData(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param)
    {
        string[] array;
        if (rowRemainder != null)
        {
            array = rowRemainder;
        }
        else
        {
            array = Table.GetRow(ref rowIndex);
            array = TrimRow(array);
        }

        return array;
    }

    /// <summary>
    /// Returns a 0-to-1 opacity for a brush. Solid brushes use their colour's alpha. Gradient
    /// brushes use the first of their two colours with a non-zero alpha, falling back to the first
    /// interpolation colour. Any other brush is fully opaque.
    /// </summary>
    private float GetBrushAlpha(LanvoDex.Graphics.PdfBrush brush)
    {
        float result = 1f;
        LanvoDex.Graphics.PdfSolidBrush pdfSolidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush pdfLinearGradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
        if (pdfSolidBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = pdfSolidBrush.Color;
            result = color.A / 255f;
        }
        else if (pdfLinearGradientBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor first = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor second = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;
            if (linearColors != null)
            {
                first = linearColors[0];
                second = linearColors[1];
            }

            LanvoDex.Graphics.PdfRGBColor color;
            if (first.IsEmpty && second.IsEmpty)
            {
                LanvoDex.Graphics.PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                color = interpolationColors.Colors[0];
            }
            else if (first.A != 0)
            {
                color = first;
            }
            else if (second.A != 0)
            {
                color = second;
            }
            else
            {
                LanvoDex.Graphics.PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                color = interpolationColors.Colors[0];
            }

            result = color.A / 255f;
        }

        return result;
    }

    /// <summary>
    /// Raises begin-page only when the element asks for it, and copies back any bounds or start row
    /// the handler changed.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs args = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// Reports the last row touched on the page. A completed row leaves NextRowIndex one past it,
    /// so one is subtracted; a split row is still pending at NextRowIndex itself. For example, rows
    /// 0 to 9 completed give 9, while row 10 split gives 10.
    /// </summary>
    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageState state)
    {
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs result = null;
        if (Element.RaiseEndPageLayout)
        {
            LanvoDex.Tables.PdfTableLayoutResult layoutResult = GetLayoutResult(state);
            int lastRow = state.NextRowIndex;
            if (rowRemainder == null)
            {
                lastRow--;
            }

            result = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(layoutResult, state.StartRowIndex, lastRow);
            Element.OnEndPageLayout(result);
        }

        return result;
    }

    /// <summary>
    /// Returns null when the table does not raise begin-row, which LayoutRow treats as no cancel,
    /// skip, spans or minimum height.
    /// </summary>
    private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        LanvoDex.Tables.BeginRowLayoutEventArgs result = null;
        if (Table.RaiseBeginRowLayout)
        {
            LanvoDex.Tables.BeginRowLayoutEventArgs obj = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.OnBeginRowLayout(obj);
            return obj;
        }

        return result;
    }

    /// <summary>
    /// Returns the handler's cancel choice, or false when the event is not raised.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool completed, System.Drawing.RectangleF bounds)
    {
        if (Table.RaiseEndRowLayout)
        {
            LanvoDex.Tables.EndRowLayoutEventArgs obj = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.OnEndRowLayout(obj);
            return obj.Cancel;
        }

        return false;
    }

    /// <summary>
    /// Returns null when the table does not raise begin-cell, which LayoutRow treats as "draw the
    /// cell".
    /// </summary>
    private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas graphics, int rowIndex, int column, System.Drawing.RectangleF bounds, string value)
    {
        LanvoDex.Tables.BeginCellLayoutEventArgs result = null;
        if (Table.RaiseBeginCellLayout)
        {
            LanvoDex.Tables.BeginCellLayoutEventArgs obj = new LanvoDex.Tables.BeginCellLayoutEventArgs(graphics, rowIndex, column, bounds, value);
            Table.OnBeginCellLayout(obj);
            return obj;
        }

        return result;
    }

    private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas graphics, int rowIndex, int column, System.Drawing.RectangleF bounds, string value)
    {
        if (!Table.RaiseEndCellLayout)
        {
            return;
        }

        LanvoDex.Tables.EndCellLayoutEventArgs endCellLayoutEventArgs = new LanvoDex.Tables.EndCellLayoutEventArgs(graphics, rowIndex, column, bounds, value);
        Table.OnEndCellLayout(endCellLayoutEventArgs);
    }

    /// <summary>
    /// Records one page's outcome: the page, its outer table bounds with the height actually used,
    /// the row it began at, the row to continue from, and whether layout should stop.
    /// </summary>
    private class PageState
    {
        public LanvoDex.PdfPageBase Page;
        public System.Drawing.RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int NextRowIndex;

        public PageState()
        {
        }
    }
}
