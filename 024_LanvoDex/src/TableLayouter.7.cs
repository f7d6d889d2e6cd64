/*
 * Lays out a PdfTable's string rows on one canvas or across a run of pages: it measures each row,
 * draws cell backgrounds, borders and text, and carries any cell text that did not fit over to the
 * next page. Layout checks the column range, computes column widths once, then loops page by page;
 * each pass calls LayoutOnPage, which draws the header if needed and then calls LayoutRow per row,
 * and LayoutRow measures with MeasureRow and draws with DrawCell. The fields currentPage,
 * currentBounds, currentPageSize, brokenRow, spanMap, columnWidths, cellSpacing, previousRowIndex
 * and lastRowResults carry state between these calls, so Layout resets them before its loop. Begin
 * and end events for pages, rows and cells let handlers cancel, skip, move bounds, restyle or span
 * cells.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class TableLayouter : ElementLayouterBase
{
    /// <summary>
    /// Gets the <see cref="LanvoDex.Tables.PdfTable">PdfTable</see> which is laid out by this instance.
    /// </summary>
    public PdfTable GetTable()
    {
        // Returns null when the element held by the base is not a PdfTable; every call repeats
        // this cast, since nothing is cached.
        return dwx() as PdfTable;
    }

    /// <summary>
    /// Only hands the table to the base; all layout state is set later by Layout.
    /// </summary>
    internal TableLayouter(PdfTable table) : base(table)
    {
    }

    /// <summary>
    /// Draws the table starting at the specified point.
    /// </summary>
    /// <param name="graphics">The canvas to draw on.</param>
    /// <param name="location">The top-left corner of the table.</param>
    public void DrawAtPoint(PdfCanvas graphics, PointF location)
    {
        // An empty size gives zero width and height: Layout then widens the width to the client
        // width minus X, and LayoutOnPage fills the height from the page when one is present.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);

        DrawInBounds(graphics, bounds);
    }

    /// <summary>
    /// Draws the table within the specified bounds.
    /// </summary>
    /// <param name="graphics">The canvas to draw on.</param>
    /// <param name="bounds">The bounds of the table.</param>
    public void DrawInBounds(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException("");
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;

        // Must be set before dxa runs, because Layout falls back to this canvas for the client
        // size and for drawing whenever the parameters carry no page.
        currentGraphics = graphics;
        dxa(layoutParams);
    }

    /// <summary>
    /// Lays out the table on one or more pages.
    /// </summary>
    /// <param name="param">The layout parameters.</param>
    /// <returns>The result of the layout.</returns>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("");
        }

        // Pagination format.
        PdfTableLayoutFormat format = GetFormat(param.Format);

        if (format != null)
        {
            // A layout format, when present, overrides the column range held in the fields.
            startColumn = format.StartColumnIndex;
            endColumn = format.EndColumnIndex;
        }

        // An end index of 0 counts as unset and is widened to the last column; with 5 columns the
        // range becomes 0..4.
        if (endColumn == 0)
        {
            endColumn = GetTable().Columns.Count - 1;
        }

        if (endColumn < startColumn)
        {
            throw new PdfTableException("");
        }

        int columnCount = GetTable().Columns.Count;

        if (startColumn < 0 || startColumn >= columnCount || endColumn >= columnCount || endColumn - startColumn > columnCount)
        {
            throw new PdfTableException("");
        }

        // -2 matches no real row index, not even the -1 used for a source header, so MeasureRow's
        // keep-together check fires the first time for whatever row it meets.
        previousRowIndex = -2;
        // A null brokenRow means the next row is read fresh from the table instead of resuming
        // leftover text.
        brokenRow = null;
        lastRowResults = null;
        currentPage = param.Page;

        // Layout settings.
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentGraphics.ClientSize;
        currentBounds = param.Bounds;

        PdfTableLayoutResult result = null;
        RowLayoutState state = null;

        // With paginate bounds requested, the bounds come from dwx(param) in place of
        // param.Bounds.
        if (format != null && param.Format.UsePaginateBounds)
        {
            currentBounds = dwx(param);
        }

        // A width of zero or less stretches the table to the right edge: client width 595 and X 40
        // give 555; a negative result throws.
        if (currentBounds.Width <= 0f)
        {
            float width = currentPageSize.Width - currentBounds.X;

            if (width < 0f)
            {
                throw new PdfTableException("");
            }
            currentBounds.Width = width;
        }

        // Writes the adjusted bounds back so GetColumnWidths and later passes read the same width.
        param.Bounds = currentBounds;

        // Cell spacing.
        PdfTableStyle tableStyle = GetTable().Style;
        cellSpacing = tableStyle.CellSpacing;

        int startRowIndex;

        // When the header comes from the table rows, data starts after them: HeaderRowCount 2
        // makes data start at row index 2.
        if (tableStyle.HeaderSource == PdfHeaderSource.Rows)
        {
            startRowIndex = tableStyle.HeaderRowCount;
        }
        else
        {
            startRowIndex = 0;
        }

        // Widths are computed once from the first bounds and reused on every later page, even if
        // those pages' bounds differ.
        columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        while (true)
        {
            // A page handler may cancel, move the bounds or change the start row; the changes come
            // back through the ref arguments.
            bool cancel = RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
            LightTableEndPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(startRowIndex, param, firstPage);
                endArgs = RaiseEndPageLayout(state);

                if (endArgs != null)
                {
                    cancel = endArgs.Cancel;
                }
                else
                {
                    cancel = false;
                }
            }

            // Stops when a handler cancelled or LayoutOnPage reported Finished, which happens when
            // rows run out or the layout type is OnePage.
            if (cancel || state.Finished)
            {
                result = GetLayoutResult(state);
                break;
            }

            // Continue on the next page.
            currentPage = dxa(currentPage);
            // With no page, the canvas client size stands in for the page size.
            currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentGraphics.ClientSize;
            firstPage = false;
            // LastRowIndex is the first row not completed; if brokenRow is set, the same index
            // resumes with its leftover text.
            startRowIndex = state.LastRowIndex;
            currentBounds = dwx(param);

            // A zero height resets Y to the top so continuation pages start at 0, and LayoutOnPage
            // then fills the height from the page.
            if (currentBounds.Height == 0f)
            {
                currentBounds.Y = 0f;
            }
        }

        return result;
    }

    /// <summary>
    /// Retrieves the <see cref="LanvoDex.Tables.PdfTableLayoutFormat">PdfTableLayoutFormat</see> from any PdfTextLayout.
    /// </summary>
    /// <param name="source">An instance of PdfTextLayout to retrieve the PdfTableLayoutFormat instance from.</param>
    /// <returns>An instance of the PdfTableLayoutFormat class.</returns>
    private PdfTableLayoutFormat GetFormat(PdfTextLayout source)
    {
        PdfTableLayoutFormat format;

        // A table format is returned as is, any other format is wrapped in a new
        // PdfTableLayoutFormat, and null stays null.
        if ((format = source as PdfTableLayoutFormat) == null && source != null)
        {
            format = new PdfTableLayoutFormat(source);
        }
        return format;
    }

    /// <summary>
    /// Packs the state's page and bounds, its LastRowIndex and the last measured row results into
    /// the result; without a state it falls back to currentPage and empty bounds.
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(RowLayoutState state)
    {
        PdfPageBase page;
        RectangleF bounds;
        PdfTableLayoutResult result;

        if (state != null)
        {
            page = state.Page;
        }
        else
        {
            page = currentPage;
        }

        if (state != null)
        {
            bounds = state.Bounds;
        }
        else
        {
            bounds = RectangleF.Empty;
        }

        result = new PdfTableLayoutResult(page, bounds, state.LastRowIndex, lastRowResults);
        return result;
    }

    /// <summary>
    /// Lays out as many rows as fit from startRowIndex, drawing the header first when required,
    /// then draws the outer border and returns the state that Layout uses to go on or stop.
    /// </summary>
    private RowLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = currentBounds;

        // Zero height on a page means the rest of the page below Y: page height 842 and Y 100 give
        // 742.
        if (bounds.Height == 0f && currentPage != null)
        {
            bounds.Height = currentPageSize.Height - bounds.Y;
        }

        RectangleF startBounds = bounds;
        PdfTableStyle tableStyle = GetTable().Style;
        PdfPen borderPen = tableStyle.BorderPen;

        if (borderPen != null)
        {
            // Shrinks the area by the table border so rows sit inside the stroke.
            bounds = CorrectBounds(bounds, borderPen, tableStyle.BorderOverlapStyle);
        }

        // Reserves one spacing at the bottom and right for the gap after the last row and column;
        // each row adds its own leading gap.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;

        float rowHeight = 0f;
        RowLayoutState state = new RowLayoutState();
        bool failed = false;

        // Repeat the header?
        bool drawHeader;

        // The header appears on the first page whenever shown, and on later pages only when
        // RepeatHeader is set.
        if (tableStyle.ShowHeader)
        {
            if (firstPage)
            {
                drawHeader = true;
            }
            else
            {
                drawHeader = tableStyle.RepeatHeader;
            }
        }
        else
        {
            drawHeader = false;
        }

        // False when the header is the first HeaderRowCount table rows; those are drawn by laying
        // out rows from index 0, which is why rowIndex is reset.
        bool headerFromSource = !(tableStyle.HeaderSource == PdfHeaderSource.Rows);
        int headerRowCount = tableStyle.HeaderRowCount;

        if (drawHeader && !headerFromSource)
        {
            if (headerRowCount <= 0)
            {
                drawHeader = false;
            }
            else
            {
                rowIndex = 0;
            }
        }

        // The pending leftover row is set aside while the header is drawn, so header rows come
        // fresh from the table; it is restored once the header is done.
        string[] savedRow = brokenRow;

        if (drawHeader)
        {
            brokenRow = null;
        }

        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : currentGraphics;

        while (true)
        {
            string[] rowData = null;

            // A source header takes row index -1 and its data from blj, trimmed to the column
            // range.
            if (drawHeader && headerFromSource)
            {
                rowIndex = -1;
                rowData = GetTable().blj();

                if (rowData != null)
                {
                    rowData = GetStartColEndCol(rowData);
                }
                else
                {
                    // No header data, continue with the rows.
                    drawHeader = false;
                    // Without header data the loop goes straight to the data rows and restores the
                    // leftover row.
                    rowIndex = startRowIndex;
                    brokenRow = savedRow;
                }
            }

            if (rowData == null)
            {
                rowData = GetRowData(rowIndex, param);
            }

            // Null row data means the table has no more rows, so the page ends and the state is
            // Finished.
            bool stop = rowData == null;

            if (rowData == null)
            {
                state.Finished = true;
            }
            else
            {
                // Each row is preceded by one cell spacing.
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                // LayoutRow advances rowIndex only when the row completed, and returns true when
                // the row left text over or did not fit.
                bool broken = LayoutRow(param, ref rowIndex, rowData, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= broken;

                // Zero height for the first row on the page or for a header row means nothing
                // could be placed, so going on to more pages would repeat forever; the exception
                // below ends it.
                failed |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
                stop |= failed;
            }

            if (stop)
            {
                // The trailing spacing is added only when the last row took space.
                if (rowHeight > 0f)
                {
                    bounds.Y += cellSpacing;
                }
                break;
            }

            // A source header is one row; a row header ends once rowIndex reaches HeaderRowCount,
            // and both then resume at startRowIndex with the saved leftover row.
            if (drawHeader && (headerFromSource || rowIndex >= headerRowCount))
            {
                // The header is finished, continue with the rows.
                drawHeader = false;
                rowIndex = startRowIndex;
                brokenRow = savedRow;
            }
        }

        if (borderPen != null)
        {
            // Extends the used height by the border width so the bounds include the bottom stroke.
            bounds.Y += borderPen.Width;
        }

        state.Page = currentPage;
        state.FirstRowIndex = startRowIndex;
        state.LastRowIndex = rowIndex;

        RectangleF tableBounds = startBounds;
        // The table's height is how far Y moved from the start, e.g. start 100 and end 400 give
        // 300.
        tableBounds.Height = bounds.Y - startBounds.Y;
        state.Bounds = tableBounds;

        if (borderPen != null)
        {
            // In overlap style half the stroke lies outside, so half the pen width is taken back
            // off.
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                // Apply overlap feature.
                tableBounds.Height -= borderPen.Width / 2f;
            }

            // Insets the rectangle by half the pen so the stroke, which is centred on its path,
            // lines up with the cells.
            tableBounds = CorrectBounds(tableBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The border is drawn only when its bottom lies above the page height.
        if (borderPen != null && tableBounds.Bottom < currentPageSize.Height)
        {
            // Draw the table border.
            PdfRGBColor color = borderPen.Color;
            // Alpha 0-255 maps to an opacity of 0-1, e.g. 128 gives about 0.502.
            float borderOpacity = color.A / 255f;

            // Save and Restore keep the transparency from reaching later drawing.
            graphics.Save();
            graphics.SetTransparency(borderOpacity);
            graphics.DrawRectangle(borderPen, tableBounds);
            graphics.Restore();
        }

        bool onePage;

        if (param.Format != null)
        {
            onePage = param.Format.Layout == PdfLayoutType.OnePage;
        }
        else
        {
            // Without a format the layout behaves as OnePage, so the state is Finished after this
            // page.
            onePage = true;
        }

        state.Finished |= onePage;

        // Throws when nothing fit, or when a header row itself split and left text for another
        // page.
        if (failed || (brokenRow != null && drawHeader))
        {
            throw new PdfTableException("");
        }

        return state;
    }

    /// <summary>
    /// Copies columns startColumn through endColumn: start 1 and end 3 give 3 entries taken from
    /// index 1; when both are 0 the source array itself is returned.
    /// </summary>
    private string[] GetStartColEndCol(string[] source)
    {
        string[] result = source;

        if (source != null && (endColumn != 0 || startColumn != 0))
        {
            int length = endColumn - startColumn + 1;

            result = new string[length];

            Array.Copy(source, startColumn, result, 0, length);
        }
        return result;
    }

    /// <summary>
    /// Overlap insets by half the pen on each side and Inside by the whole pen: pen 2 on
    /// (0,0,100,50) gives (1,1,98,48) or (2,2,96,46); a null pen leaves the bounds alone and any
    /// other style throws.
    /// </summary>
    private static RectangleF CorrectBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
        {
            return bounds;
        }

        float width = pen.Width;

        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float halfWidth = width / 2f;

            bounds.X += halfWidth;
            bounds.Y += halfWidth;
            bounds.Width -= width;
            bounds.Height -= width;
        }
        else if (overlapStyle == PdfBorderOverlapStyle.Inside)
        {
            float doubleWidth = width * 2f;

            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= doubleWidth;
            bounds.Height -= doubleWidth;
        }
        else
        {
            throw new ArgumentException("");
        }

        return bounds;
    }

    /// <summary>
    /// Measures and draws one row; returns true when the row does not fit on the page or leaves
    /// text over, and writes the row's height and the event cancel flag to the out arguments.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF rowBounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        // The style is picked before the row event so the handler receives it and may replace it.
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs beginArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;

        spanMap = null;
        height = 0f;

        if (beginArgs != null)
        {
            cancel = beginArgs.Cancel;
            skipRow = beginArgs.Skip;
            spanMap = beginArgs.ColumnSpanMap;
            cellStyle = beginArgs.CellStyle;

            // Marks the columns covered by each span with -1 so later steps skip them.
            ValidateSpanMap();

            // Height starts at 0, so this applies the handler's minimum, and a negative minimum
            // leaves 0.
            height = Math.Max(beginArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float measuredHeight = MeasureRow(param, rowIndex, row, rowBounds, out results, cellStyle);

            if (measuredHeight > 0f)
            {
                height = Math.Max(measuredHeight, height);
            }
            else
            {
                // A zero measure is kept as zero: the row was moved whole to the next page or
                // nothing fit.
                height = measuredHeight;
            }

            // Overwritten on every measured row, so the layout result carries the last row's
            // results.
            lastRowResults = results;
        }

        // Nothing is drawn; the row counts as broken when measuring was skipped, any cell has
        // leftover text, or Y is at or past the page bottom.
        if (height <= 0f || cancel)
        {
            bool broken = IsBroken(results);
            broken |= currentPageSize.Height - rowBounds.Y <= 0f;
            return broken;
        }

        rowBounds.Height = height;
        float bottom = rowBounds.Y + rowBounds.Height;

        // Returns before drawing with rowIndex unchanged, so the whole row restarts on the next
        // page; this applies only with a page, never on a bare canvas.
        if (bottom > currentPageSize.Height && currentPage != null)
        {
            // The row does not fit on this page.
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = rowBounds;
        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : currentGraphics;
        int skippedCells = 0;

        if (skipRow)
        {
            // A skipped row draws nothing and takes no height, yet it still advances rowIndex
            // below because it has no leftover text.
            height = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                // GetColumnWidth widens a spanning cell and marks its covered columns -1 as a side
                // effect.
                cellBounds.Width = GetColumnWidth(column);

                // Covered cells get no spacing, no cell events and no X advance, so the widened
                // spanning cell draws over them.
                bool spanned = spanMap != null && spanMap[column] < 0;
                string cellText = row[column];
                bool skipCell = false;

                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(graphics, rowIndex, column, cellBounds, cellText);

                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }

                    if (skipCell)
                    {
                        // When every cell is skipped the row's height is set to 0 below, so it
                        // takes no vertical space.
                        skippedCells++;
                    }
                }

                PdfStringLayoutResult result = results[column];

                if (!skipCell && !result.Empty)
                {
                    bool ignoreColumnFormat = false;

                    if (beginArgs != null)
                    {
                        ignoreColumnFormat = beginArgs.IgnoreColumnFormat;
                    }

                    if (isHeader && isHeaderStyle)
                    {
                        // Header rows using the header style take that style's format instead of
                        // the column's.
                        ignoreColumnFormat = true;
                    }

                    result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    RaiseEndCellLayout(graphics, rowIndex, column, cellBounds, cellText);
                }

                string remainder = result.Remainder;

                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }

                // The cell's text is replaced by what did not fit, so the array becomes the row to
                // resume on the next page.
                row[column] = remainder;

                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }

            if (skippedCells == columnCount)
            {
                height = 0f;
            }
        }

        // A row with leftover text is kept in brokenRow and rowIndex stays, so the next page
        // resumes it; a completed row moves to the next index.
        if (hasRemainder)
        {
            // The row continues on the next page.
            brokenRow = row;
        }
        else
        {
            brokenRow = null;
            rowIndex++;
        }

        // The end-row handler's Cancel replaces whatever cancel value the begin event set.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    /// <summary>
    /// Walks the span map: a value above 1 marks the next span-1 entries -1, clipped at the end,
    /// and a negative value found first throws; [2,1,3,1,1] becomes [2,-1,3,-1,-1].
    /// </summary>
    private void ValidateSpanMap()
    {
        if (spanMap != null)
        {
            int length = spanMap.Length;
            int index = 0;

            while (index < length)
            {
                int span = spanMap[index];

                if (span > 1)
                {
                    int end = span + index;
                    index++;

                    while (index < end && index < length)
                    {
                        spanMap[index] = -1;
                        index++;
                    }

                    // Undoes one step so the index++ below lands on the first column after the
                    // span.
                    index--;
                }
                else if (span < 0)
                {
                    throw new PdfTableException("");
                }

                index++;
            }
        }
    }

    /// <summary>
    /// A null results array counts as broken, as does any cell whose remainder is non-empty.
    /// </summary>
    private bool IsBroken(PdfStringLayoutResult[] results)
    {
        bool broken = false;

        if (results == null)
        {
            broken = true;
        }
        else
        {
            foreach (PdfStringLayoutResult result in results)
            {
                if (result.Remainder != null && result.Remainder != string.Empty)
                {
                    broken = true;
                    break;
                }
            }
        }

        return broken;
    }

    /// <summary>
    /// Lays out each cell's text in its column width minus border and padding, and returns the
    /// tallest cell plus those insets, or 0 when the row must move whole to the next page.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int columnCount = row.Length;
        float height = 0f;

        if (currentPage != null)
        {
            // Only with a page is the height bounded, by the smaller of the space left on the page
            // and the row bounds.
            height = Math.Min(currentPageSize.Height - rowBounds.Y, rowBounds.Height);
        }

        SizeF size = new SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen != null ? cellStyle.BorderPen.Width : 0f;
        float cellPadding = GetTable().Style.CellPadding;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;

        height = 0f;
        // Non-overlap borders and padding count on both sides: height 100 with border 1 and
        // padding 4 gives 98 and then 90.
        size.Height = AdjustSize(size.Height, borderWidth, overlap);

        if (cellPadding > 0f)
        {
            size.Height = AdjustSize(size.Height, cellPadding, false);
        }

        // Sized from the row data, which LayoutRow then indexes by column count.
        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = GetTable().Columns;

        for (int column = 0; column < columnCount; column++)
        {
            PdfStringLayoutResult result;

            // Covered cells get an empty result and no height; the columns after a span are marked
            // by GetColumnWidth a few lines below in this same loop.
            if (spanMap != null && spanMap[column] < 0)
            {
                // The cell is occupied by a spanning cell.
                result = new PdfStringLayoutResult();
                result.akak = SizeF.Empty;
                results[column] = result;
                continue;
            }

            string text = row[column];
            size.Width = GetColumnWidth(column);
            size.Width = AdjustSize(size.Width, borderWidth, overlap);

            if (cellPadding > 0f)
            {
                size.Width = AdjustSize(size.Width, cellPadding, false);
            }

            if (text == null)
            {
                text = string.Empty;
            }
            else if (text.Equals(string.Empty))
            {
                text = "";
            }

            PdfStringLayouter layouter = new PdfStringLayouter();
            PdfStringFormat format = columns[column].StringFormat;

            if (format == null)
            {
                format = cellStyle.StringFormat;
            }

            result = layouter.Layout(text, cellStyle.Font, format, size);

            bool keepTogether;

            if (param.Format != null)
            {
                keepTogether = param.Format.Break == PdfLayoutBreakType.FitElement;
            }
            else
            {
                keepTogether = false;
            }

            string remainder = result.Remainder;

            // When the table may not cross pages, any cell that does not fit forces keep-together;
            // otherwise only the FitElement break does.
            if (!GetTable().AllowCrossPages)
            {
                keepTogether = !string.IsNullOrEmpty(remainder);
            }
            else
            {
                keepTogether &= !string.IsNullOrEmpty(remainder);
            }

            // The first time a row does not fit whole, it is moved and its index recorded; on the
            // next page the same index skips this step and lets the row split, so a row taller
            // than a page is not moved forever.
            if (keepTogether && previousRowIndex != rowIndex)
            {
                // Move the whole row to the next page.
                FillEmptyResults(results, columnCount, row);
                previousRowIndex = rowIndex;
                return 0f;
            }

            // With a page and no room left, the cell gets an empty size with its text kept in akah
            // instead of the layouter's result.
            if (size.Height > 0f || currentPage == null)
            {
                SizeF actualSize = result.ActualSize;
                height = Math.Max(actualSize.Height, height);
            }
            else
            {
                result = new PdfStringLayoutResult();
                result.akah = text;
                result.akak = SizeF.Empty;
            }

            results[column] = result;
        }

        if (height > 0f)
        {
            if (currentPage != null)
            {
                // On a page the height cannot exceed the row bounds.
                height = Math.Min(rowBounds.Height, height);
            }

            if (cellPadding > 0f)
            {
                // A negative amount adds the insets back: text 20, padding 4 and border 1 outside
                // overlap give 20+8+2=30.
                height = AdjustSize(height, -cellPadding, false);
            }

            height = AdjustSize(height, -borderWidth, overlap);
        }

        return height;
    }

    /// <summary>
    /// Gives every column an empty akak with the cell's text in akah, so the whole row looks
    /// unplaced.
    /// </summary>
    private void FillEmptyResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int index = 0; index < count; index++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.akah = row[index];
            result.akak = SizeF.Empty;

            results[index] = result;
        }
    }

    /// <summary>
    /// A span above 1 adds each covered column's width plus one spacing: widths [100,50,70],
    /// spacing 2 and span 2 at column 0 give 152; this applies only when the map has one entry per
    /// column.
    /// </summary>
    private float GetColumnWidth(int columnIndex)
    {
        float width = columnWidths[columnIndex];

        if (spanMap != null && spanMap.Length == columnWidths.Length)
        {
            int span = spanMap[columnIndex];

            if (span > 1)
            {
                int length = spanMap.Length;
                int end = span + columnIndex;
                float spacing = GetTable().Style.CellSpacing;

                for (int column = columnIndex + 1; column < end && column < length; column++)
                {
                    width += columnWidths[column] + spacing;
                    spanMap[column] = -1;
                }
            }
        }

        return width;
    }

    /// <summary>
    /// Subtracts the amount once for overlap and twice otherwise, clamping at 0; a negative amount
    /// grows the value.
    /// </summary>
    private static float AdjustSize(float value, float amount, bool overlap)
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
    /// Fills and strokes one cell, insets for the border and padding, then draws the measured text
    /// with the column or style format.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas graphics;

        if (currentPage != null)
        {
            graphics = currentPage.Canvas;
        }
        else
        {
            graphics = currentGraphics;
        }

        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = GetTable().Style.CellPadding;
        PdfPen pen = cellStyle.BorderPen;
        PdfBrush brush = cellStyle.BackgroundBrush;

        if (spanMap != null && spanMap[columnIndex] == -1)
        {
            // Do not draw - this cell is occupied by a spanning cell.
            return new PdfStringLayoutResult();
        }

        // Outside overlap, the rectangle first shrinks by half the pen so the border stroke stays
        // inside the cell.
        if (!overlap)
        {
            bounds = CorrectBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
        }

        if (brush != null)
        {
            // Fill a background.
            float transparency = GetTransparency(brush);

            graphics.Save();
            graphics.SetTransparency(transparency);
            graphics.DrawRectangle(null, brush, bounds);
            graphics.Restore();
        }

        if (pen != null)
        {
            // Draw borders.
            PdfRGBColor color = pen.Color;
            float borderOpacity = color.A / 255f;

            graphics.Save();
            graphics.SetTransparency(borderOpacity);
            graphics.DrawRectangle(pen, null, bounds);
            graphics.Restore();
        }

        // Insets by half the pen again for the text area; a null pen leaves it unchanged.
        bounds = CorrectBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);

        if (cellPadding > 0f)
        {
            // Apply the cell padding.
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }

        if (!result.Empty)
        {
            PdfColumn column = GetTable().Columns[columnIndex];
            PdfStringFormat format;

            if (ignoreColumnFormat)
            {
                format = cellStyle.StringFormat;
            }
            else
            {
                format = column.StringFormat;
            }

            if (format == null)
            {
                format = cellStyle.StringFormat;
            }

            RectangleF textBounds = bounds;
            RectangleF alignedBounds = graphics.ajyc(result.ActualSize, textBounds.X, textBounds.Y, format);

            // The rectangle from ajyc is used only along an axis where the cell has no width or
            // height left.
            if (textBounds.Width <= 0f)
            {
                textBounds.X = alignedBounds.X;
                textBounds.Width = alignedBounds.Width;
            }

            if (textBounds.Height <= 0f)
            {
                textBounds.Y = alignedBounds.Y;
                textBounds.Height = alignedBounds.Height;
            }

            graphics.ajyc(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        }

        return result;
    }

    /// <summary>
    /// Odd indexes use the alternate style, e.g. 3 is alternate and 4 default; a null header or
    /// alternate style falls back to the default and clears the header flag.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfCellStyle cellStyle;
        PdfTableStyle tableStyle = GetTable().Style;

        isHeaderStyle = false;

        if (isHeader)
        {
            // Header style may be null.
            cellStyle = tableStyle.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            // Alternate style is specified.
            cellStyle = tableStyle.AlternateStyle;
        }
        else
        {
            cellStyle = tableStyle.DefaultStyle;
        }

        if (cellStyle == null)
        {
            cellStyle = tableStyle.DefaultStyle;
            isHeaderStyle = false;
        }

        return cellStyle;
    }

    private float[] GetColumnWidths(RectangleF bounds)
    {
        int columnCount = endColumn - startColumn + 1;
        PdfTableStyle tableStyle = GetTable().Style;
        PdfPen borderPen = tableStyle.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;

        if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }

        // Subtracts a spacing on both sides of every column plus the border: width 500, 4 columns,
        // spacing 2 and pen 1 in overlap give 500-10-1=489.
        float width = bounds.Width - tableStyle.CellSpacing * (columnCount + 1) - borderWidth;

        float[] widths = GetTable().Columns.bnc(width, startColumn, endColumn);
        return widths;
    }

    private string[] GetRowData(int rowIndex, PdfLayoutParams param)
    {
        string[] row;

        // A pending leftover row takes priority over reading the table; any change bli makes to
        // rowIndex stays inside this method.
        if (brokenRow != null)
        {
            row = brokenRow;
        }
        else
        {
            row = GetTable().bli(ref rowIndex);
            row = GetStartColEndCol(row);
        }

        return row;
    }

    private float GetTransparency(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float transparency = 1f;

        // A solid brush uses its alpha, a gradient its start colour's alpha, and any other brush
        // is fully opaque.
        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            transparency = color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;

            if (colors != null)
            {
                startColor = colors[0];
                endColor = colors[1];
            }

            bool useBlend;

            // When both linear colours are empty or fully transparent, the first interpolation
            // colour's alpha is used instead.
            if (startColor.IsEmpty && endColor.IsEmpty)
            {
                useBlend = true;
            }
            else
            {
                useBlend = startColor.A == 0 && endColor.A == 0;
            }

            if (useBlend)
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                startColor = blend.Colors[0];
            }

            transparency = startColor.A / 255f;
        }

        return transparency;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;

        // Without the flag no event is raised and the page is never cancelled.
        if (dwx().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);

            dwx().bmd(args);

            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;

        if (dwx().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int lastRowIndex = state.LastRowIndex;

            // Reports the last row inclusively: with no leftover row LastRowIndex points past the
            // last completed row, so rows 0-9 give 10 and report 9.
            if (brokenRow == null)
            {
                lastRowIndex--;
            }

            args = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            dwx().bmd(args);
        }
        return args;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;

        // Null arguments mean no event was raised, which LayoutRow treats as no cancel, skip or
        // span.
        if (GetTable().RaiseBeginRowLayout)
        {
            // Produce the event.
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            GetTable().bli(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;

        // The handler's Cancel is returned so the caller can stop after this row.
        if (GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            GetTable().bli(args);

            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;

        // Cell events fire only for cells not covered by a span.
        if (GetTable().RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
            GetTable().bli(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
            GetTable().bli(args);
        }
    }

    private partial class RowLayoutState
    {
        /// <summary>
        /// Starts empty; LayoutOnPage fills the page, row indexes, bounds and Finished.
        /// </summary>
        public RowLayoutState()
        {
        }
    }
}
