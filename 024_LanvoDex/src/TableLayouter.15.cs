/*
 * Lays out a table's rows as text cells on a PDF canvas, one page after another. LayoutIn stores a
 * default canvas and starts the inherited layout. LayoutTable checks the column range, resets the
 * per-run caches and works out the page bounds and column widths. It then calls LayoutOnPage for
 * each page until a page reports it finished or an event cancels. LayoutOnPage draws optional
 * header rows and then data rows through LayoutRow, which measures cells with LayoutCells and
 * draws them with DrawSingleCell; a row whose text does not fit is kept in cachedColumnNames as
 * its leftover text, so the next page resumes that row before fetching new rows.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Tables;
using LanvoDex.Graphics;

/// <summary>
/// Represents the layouter of the <see cref="PdfTable"/> class.
/// </summary>
internal partial class TableLayouter : ListLayouterBase
{
    #region Properties

    /// <summary>
    /// Gets the table.
    /// </summary>
    /// <returns>The table.</returns>
    public PdfTable GetTable()
    {
        // Returns null rather than throwing when the element is not a PdfTable.
        return Element as PdfTable;
    }

    #endregion

    #region Ctor

    /// <summary>
    /// Initializes a new instance of the TableLayouter class with
    /// the element.
    /// </summary>
    /// <param name="table">PdfTable.</param>
    internal TableLayouter(PdfTable table)
        : base(table)
    {

    }

    #endregion

    #region PdfCanvas

    /// <summary>
    /// Layouts the table at the specified location on the PDF canvas.
    /// </summary>
    /// <param name="page">The<see cref="PdfCanvas"/> object.</param>
    /// <param name="location">The location.</param>
    public void LayoutAt(PdfCanvas page, PointF location)
    {
        // A zero size gives zero width and height, which are replaced later: the width becomes the
        // client width minus X, and on a real page the height becomes the client height minus Y.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutIn(page, bounds);
    }

    /// <summary>
    /// Layouts the table in the specified bounds on the PDF canvas.
    /// </summary>
    /// <param name="page">The<see cref="PdfCanvas"/> object.</param>
    /// <param name="bounds">The bounds.</param>
    public void LayoutIn(PdfCanvas page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException("canvas");
        }

        PdfLayoutParams containerState = new PdfLayoutParams();
        containerState.Bounds = bounds;
        // Stored so that drawing and client size fall back to this canvas whenever currentPage is
        // null.
        defaultCanvas = page;
        Layout(containerState);
    }

    #endregion

    #region Layout

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams state)
    {
        if (state == null)
        {
            throw new ArgumentNullException("container");
        }

        // A non-table layout format is wrapped in a PdfTableLayoutFormat; with no format, the
        // column range fields keep whatever values they already hold.
        PdfTableLayoutFormat format = GetFormat(state.Format);
        if (format != null)
        {
            startColumn = format.StartColumnIndex;
            endColumn = format.EndColumnIndex;
        }

        // Zero is read as "up to the last column", so for a five-column table endColumn becomes 4.
        if (endColumn == 0)
        {
            endColumn = GetTable().Columns.Count - 1;
        }
        if (endColumn < startColumn)
        {
            throw new PdfTableException("The ending column index is less than the starting one.");
        }

        int columnCount = GetTable().Columns.Count;
        if (startColumn < 0 || startColumn >= columnCount ||
            endColumn >= columnCount || endColumn - startColumn > columnCount)
        {
            throw new PdfTableException("Column indexes are out of range.");
        }

        // Resets the per-run caches. -2 matches no row index (data rows are zero or more and the
        // caption header uses -1), so the first row that needs moving to the next page may still
        // be moved once. No row is pending continuation and no string results are kept.
        cachedRowIndex = -2;
        cachedColumnNames = null;
        cachedResults = null;
        currentPage = state.Page;
        // Without a page, the size comes from the canvas passed to LayoutIn.
        clientSize = (currentPage != null) ? currentPage.GetClientSize() : defaultCanvas.ClientSize;
        pageBounds = state.Bounds;
        PdfTableLayoutResult result = null;
        CellLayoutState pageState = null;
        if (format != null && state.Format.UsePaginateBounds)
        {
            pageBounds = GetBounds(state);
        }
        // A zero or negative width means "to the right edge": with client width 595 and X 40 the
        // table gets 555. An X past the right edge throws.
        if (pageBounds.Width <= 0)
        {
            float tableWidth = clientSize.Width - pageBounds.X;
            if (tableWidth < 0)
            {
                throw new PdfTableException("The layout area is out of the page bounds.");
            }
            else
            {
                pageBounds.Width = tableWidth;
            }
        }

        // Writes the completed bounds back so that the column widths below are computed from the
        // final width.
        state.Bounds = pageBounds;
        PdfTableStyle style = GetTable().Style;
        cellSpacing = style.CellSpacing;

        // When header rows come from the table's own rows, the first headerCount rows form the
        // header and data starts after them; otherwise data starts at row 0.
        int headerCount = 0;
        if (style.HeaderSource == PdfHeaderSource.Rows)
        {
            headerCount = style.HeaderRowCount;
        }
        int rowIndex = headerCount;
        // Widths are computed once here and reused on every page, so all pages share one column
        // layout even if later page bounds differ.
        columnWidths = GetArrayColumnWidth(state.Bounds);
        bool firstPage = true;

        while (true)
        {
            // Handlers may move the page bounds, change the starting row or cancel; a cancel skips
            // laying out this page.
            bool cancel = OnBeginPageLayout(currentPage, ref pageBounds, ref rowIndex);
            if (!cancel)
            {
                pageState = LayoutOnPage(rowIndex, state, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = OnRaiseEndPageLayout(pageState);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // cancel is tested first, so a cancel raised before any page was laid out never reads
            // the still-null pageState; GetResult accepts a null state.
            if (cancel || pageState.Finished)
            {
                result = GetResult(pageState);
                break;
            }

            // Continues on the following page from the row where LayoutOnPage stopped, which is
            // the partly drawn row when its text was split.
            currentPage = GetNextPage(currentPage);
            clientSize = (currentPage != null) ? currentPage.GetClientSize() : defaultCanvas.ClientSize;
            firstPage = false;
            rowIndex = pageState.LastRowIndex;
            pageBounds = GetBounds(state);
            // A zero height means "the rest of the page"; setting Y to 0 lets LayoutOnPage use the
            // client height of the new page from its top.
            if (pageBounds.Height == 0)
            {
                pageBounds.Y = 0;
            }
        }

        return result;
    }

    /// <summary>
    /// Gets the PdfTableLayoutFormat.
    /// </summary>
    /// <returns>The PdfTableLayoutFormat.</returns>
    /// <param name="format">The PdfTextLayout.</param>
    private PdfTableLayoutFormat GetFormat(PdfTextLayout format)
    {
        // Returns null only for a null format; any other layout format is converted so that
        // table-specific settings can be read from it.
        PdfTableLayoutFormat f = format as PdfTableLayoutFormat;
        if (format != null)
        {
            if (f == null)
            {
                f = new PdfTableLayoutFormat(format);
            }
        }
        return f;
    }

    private PdfTableLayoutResult GetResult(CellLayoutState ly)
    {
        // With no page state, as after a cancel before the first page, the result reports the
        // current page, empty bounds and row 0. cachedResults carries the string layout results of
        // the last row measured.
        PdfPageBase page = currentPage;
        RectangleF rect = RectangleF.Empty;
        int lastRowIndex = 0;
        if (ly != null)
        {
            page = ly.Page;
            rect = ly.Bounds;
            lastRowIndex = ly.LastRowIndex;
        }
        PdfTableLayoutResult result = new PdfTableLayoutResult(page, rect, lastRowIndex, cachedResults);
        return result;
    }

    /// <summary>
    /// Layouts the rows on the current page.
    /// </summary>
    /// <param name="startRowIndex">The start row index of this page.</param>
    /// <param name="param">The layout parameters.</param>
    /// <param name="firstPage">Whether this is the first page of the table.</param>
    private CellLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        // Lays out rows from startRowIndex until the data ends, the page is full or a row cannot
        // continue, and returns the state with the next row to lay out. Header rows come first on
        // the first page, or on every page when RepeatHeader is set.
        int rowIndex = startRowIndex;
        RectangleF bounds = pageBounds;
        // On a real page, zero height means all the room below Y; on a bare canvas the height
        // stays zero.
        if (bounds.Height == 0 && currentPage != null)
        {
            bounds.Height = clientSize.Height - bounds.Y;
        }

        // The unreduced bounds are kept for the page result; the border and spacing only shrink
        // the working area.
        RectangleF startBounds = bounds;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = SubtractBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // One cellSpacing is reserved for the trailing gap below the last row and right of the
        // last column; each row and each cell adds its own leading gap.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0;
        CellLayoutState state = new CellLayoutState();
        bool noProgress = false;

        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // For row-sourced headers, drawing restarts at row 0 to draw the header rows; with no
        // header rows configured, no header is drawn.
        if (drawHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                drawHeader = false;
            }
        }

        // cachedColumnNames may hold the leftover text of a row split on the previous page. It is
        // set aside while the header is drawn, so header rows are read fresh, and it is restored
        // when layout switches to data.
        string[] savedRow = cachedColumnNames;
        if (drawHeader)
        {
            cachedColumnNames = null;
        }

        PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : defaultCanvas;

        while (true)
        {
            string[] row;
            if (drawHeader && headerFromColumns)
            {
                // Row index -1 marks the caption row; isHeader decides its style, not the index.
                // If there are no captions, the header is dropped and layout restarts at the data
                // rows with the saved continuation.
                rowIndex = -1;
                row = GetTable().GetColumnCaptions();
                if (row == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    cachedColumnNames = savedRow;
                    continue;
                }
                row = GetColumnValues(row);
            }
            else
            {
                // Returns the pending leftover text if a row was split, otherwise the row at
                // rowIndex limited to the column range; null means no rows remain.
                row = GetRecordRowValues(rowIndex, param);
            }

            bool finished = row == null;
            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                // Each row gets a leading gap of cellSpacing, taken out of the remaining height.
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                bool pageFull = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out finished);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                finished |= pageFull;
                // No progress means a row got no height while still on the page's first row or in
                // the header, so nothing could be placed; this ends the loop and makes the method
                // throw below.
                noProgress |= rowHeight <= 0 && (startRowIndex == rowIndex || drawHeader);
                finished |= noProgress;
            }

            if (finished)
            {
                break;
            }

            // The caption header is one row; row headers end when rowIndex reaches headerRowCount.
            // Example: with 2 header rows and startRowIndex 7, rows 0 and 1 are drawn, then layout
            // jumps back to row 7 with the saved leftover text.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                cachedColumnNames = savedRow;
            }
        }

        // Adds the trailing gap and the border width so that the reported height covers all that
        // was drawn on this page.
        if (rowHeight > 0)
        {
            bounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }

        state.Page = currentPage;
        state.FirstRowIndex = startRowIndex;
        // LastRowIndex is the next row to lay out, or the split row itself when its text continues
        // on the next page.
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        state.Bounds.Height = bounds.Y - startBounds.Y;

        RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            // With Overlap, the height loses half a pen width. The inset below then moves the
            // rectangle in by half a pen on each side, so the outer side of the centred stroke
            // meets the bounds.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2;
            }
            borderBounds = SubtractBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // The outer border is skipped when its bottom edge would fall below the client area.
            if (borderBounds.Bottom < clientSize.Height)
            {
                // The pen's alpha, from 0 to 255, becomes a transparency from 0 to 1; Save and
                // Restore keep it from affecting later drawing.
                float alpha = borderPen.Color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }

        // Without a layout format, or with OnePage layout, the table stops after this page even if
        // rows remain.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;

        // A header row whose text was split, leaving text pending while drawHeader is still set,
        // also counts as a row that cannot be laid out.
        if (noProgress || (cachedColumnNames != null && drawHeader))
        {
            throw new PdfTableException("The table row can not be laid out on the page.");
        }
        return state;
    }

    private string[] GetColumnValues(string[] values)
    {
        string[] result = values;
        // Copies only the columns from startColumn to endColumn: with start 1 and end 3,
        // values[1..3] become a three-element array. When both are 0, the array is returned
        // unchanged.
        if (values != null && (endColumn != 0 || startColumn != 0))
        {
            int count = endColumn - startColumn + 1;
            result = new string[count];
            Array.Copy(values, startColumn, result, 0, count);
        }
        return result;
    }

    private static RectangleF SubtractBorder(RectangleF rect, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        // Insets a rectangle by the pen. With a 2-point pen, Overlap moves X and Y by 1 and
        // shrinks width and height by 2 (the stroke is centred on the edge); Inside moves them by
        // 2 and shrinks by 4. A null pen leaves the rectangle unchanged; other styles throw.
        if (pen != null)
        {
            float width = pen.Width;
            if (overlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                float half = width / 2;
                rect.X += half;
                rect.Y += half;
                rect.Width -= width;
                rect.Height -= width;
            }
            else if (overlapStyle == PdfBorderOverlapStyle.Inside)
            {
                float twice = width * 2;
                rect.X += width;
                rect.Y += width;
                rect.Width -= twice;
                rect.Height -= twice;
            }
            else
            {
                throw new ArgumentException("Unsupported border overlap style.");
            }
        }
        return rect;
    }

    private bool LayoutRow(PdfLayoutParams state, ref int rowIndex, string[] row, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        // Measures and draws one row, writes each cell's leftover text back into row, and returns
        // true when the row did not fit fully, which the caller treats as a full page. rowIndex
        // advances only when the whole row was drawn; cancel reports a cancel from an event.
        int helpArrLength = columnWidths.Length;
        PdfStringLayoutResult[] drawStrResults = null;
        bool headerStyleUsed;
        PdfCellStyle cellStyle = GetStyle(rowIndex, isHeader, out headerStyleUsed);

        // Handlers may cancel, skip drawing, set column spans, replace the cell style or set a
        // minimal height; null means no handler ran.
        BeginRowLayoutEventArgs res = OnBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        columnSpanMap = null;
        rowHeight = 0;
        if (res != null)
        {
            cancel = res.Cancel;
            skipRow = res.Skip;
            columnSpanMap = res.ColumnSpanMap;
            cellStyle = res.CellStyle;
            // Marks covered columns with -1 before measuring, so LayoutCells and the draw loop
            // treat them as part of the spanning cell.
            SetColumnSpanMap();
            rowHeight = Math.Max(res.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float cellsHeight = LayoutCells(state, rowIndex, row, bounds, out drawStrResults, cellStyle);
            // A positive measured height is raised to the handler's minimal height; zero means the
            // row was pushed to the next page, and it overrides that minimum.
            if (cellsHeight > 0)
            {
                rowHeight = Math.Max(cellsHeight, rowHeight);
            }
            else
            {
                rowHeight = cellsHeight;
            }
            cachedResults = drawStrResults;
        }

        // Nothing is drawn here. The page counts as full when cells still hold text (or none were
        // measured, as after a cancel) or when no room remains below bounds.Y.
        if (rowHeight <= 0 || cancel)
        {
            bool layouted = HasRemainder(drawStrResults);
            layouted |= clientSize.Height - bounds.Y <= 0;
            return layouted;
        }

        bounds.Height = rowHeight;
        float cellsBottom = bounds.Y + bounds.Height;
        // On a real page, a row that would cross the client bottom is not drawn. Returning true
        // ends the page without changing rowIndex or the pending leftovers, so the same row is
        // tried again on the next page.
        if (cellsBottom > clientSize.Height && currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : defaultCanvas;
        int skippedCells = 0;
        if (skipRow)
        {
            rowHeight = 0;
        }
        else
        {
            // Walks the columns left to right. cellBounds.X advances by a leading cellSpacing plus
            // the cell width, except for spanned columns, which take no space and raise no cell
            // events.
            for (int i = 0; i < helpArrLength; ++i)
            {
                cellBounds.Width = GetMaxWidth(i);
                bool spanned = columnSpanMap != null && columnSpanMap[i] < 0;
                string text = row[i];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellLayouted = OnBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
                    if (cellLayouted != null)
                    {
                        skipCell = cellLayouted.Skip;
                    }
                    if (skipCell)
                    {
                        ++skippedCells;
                    }
                }

                PdfStringLayoutResult result = drawStrResults[i];
                if (!skipCell)
                {
                    // Header rows drawn with the header style always use the style's string format
                    // instead of the column's.
                    bool ignoreColumnFormat = res != null && res.IgnoreColumnFormat;
                    if (isHeader && headerStyleUsed)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = DrawSingleCell(result, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    OnEndCellLayout(canvas, rowIndex, i, cellBounds, text);
                }

                string remainder = result.Remainder;
                if (!string.IsNullOrEmpty(remainder))
                {
                    hasRemainder = true;
                }
                // row becomes its own continuation: each entry now holds the text left over after
                // drawing, which is empty or null when the cell fit.
                row[i] = remainder;

                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When handlers skipped every cell, the row takes no vertical space.
        if (skippedCells == helpArrLength)
        {
            rowHeight = 0;
        }

        // A pending remainder keeps rowIndex on this row and stores the leftovers for the next
        // page; otherwise the row is done and the next one follows.
        if (hasRemainder)
        {
            cachedColumnNames = row;
        }
        else
        {
            cachedColumnNames = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row handler's cancel replaces any earlier value; the caller ends the page when
        // it is set.
        cancel = OnEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    private void SetColumnSpanMap()
    {
        // Expands spans in place: a value above 1 marks the following span-1 entries as -1 and
        // skips them, stopping at the map's end. Example: [3,0,0,1] becomes [3,-1,-1,1]. Zero and
        // 1 mean an ordinary cell; a negative value from a handler throws.
        if (columnSpanMap != null)
        {
            int length = columnSpanMap.Length;
            for (int i = 0; i < length; i++)
            {
                int span = columnSpanMap[i];
                if (span > 1)
                {
                    int end = span + i;
                    ++i;
                    while (i < end && i < length)
                    {
                        columnSpanMap[i] = -1;
                        ++i;
                    }
                    --i;
                }
                else if (span < 0)
                {
                    throw new PdfTableException("Invalid column span value.");
                }
            }
        }
    }

    private bool HasRemainder(PdfStringLayoutResult[] drawStrResults)
    {
        // Null results, as when a row was cancelled before measuring, count as unfinished text.
        if (drawStrResults == null)
        {
            return true;
        }
        foreach (PdfStringLayoutResult result in drawStrResults)
        {
            if (!string.IsNullOrEmpty(result.Remainder))
            {
                return true;
            }
        }
        return false;
    }

    private float LayoutCells(PdfLayoutParams state, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] drawStrResults, PdfCellStyle cellStyle)
    {
        // Measures every cell of a row and returns the row height including border and padding, or
        // 0 when the row should move to the next page or no cell has height.
        int horizontalCellCount = row.Length;
        float height = 0;
        // On a page, text may use at most the room left below bounds.Y. On a bare canvas the
        // height stays 0, and the no-room check below needs a page, so it never applies there.
        if (currentPage != null)
        {
            height = Math.Min(clientSize.Height - bounds.Y, bounds.Height);
        }

        SizeF size = new SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellPadding = GetTable().Style.CellPadding;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0;
        // Removes border and padding from the available height: a 1-point border without overlap
        // and a padding of 2 turn 100 into 98 and then 94.
        size.Height = GetWidthWithOffset(size.Height, borderWidth, overlap);
        if (cellPadding > 0)
        {
            size.Height = GetWidthWithOffset(size.Height, cellPadding, false);
        }

        drawStrResults = new PdfStringLayoutResult[horizontalCellCount];
        PdfColumnCollection columns = GetTable().Columns;
        for (int i = 0; i < horizontalCellCount; ++i)
        {
            PdfStringLayoutResult helpResults;
            // Columns covered by a span get an empty result and are not measured.
            if (columnSpanMap != null && columnSpanMap[i] < 0)
            {
                helpResults = new PdfStringLayoutResult();
                helpResults.actualSize = SizeF.Empty;
                drawStrResults[i] = helpResults;
                continue;
            }

            string str = row[i];
            size.Width = GetMaxWidth(i);
            size.Width = GetWidthWithOffset(size.Width, borderWidth, overlap);
            if (cellPadding > 0)
            {
                size.Width = GetWidthWithOffset(size.Width, cellPadding, false);
            }
            if (str == null)
            {
                str = string.Empty;
            }

            PdfStringLayouter layouter = new PdfStringLayouter();
            // A column's own string format takes precedence over the cell style's.
            PdfStringFormat format = columns[i].StringFormat;
            if (format == null)
            {
                format = cellStyle.StringFormat;
            }
            helpResults = layouter.Layout(str, cellStyle.Font, format, size);

            // A row is moved whole to the next page when a cell's text overflows and either the
            // table does not allow crossing pages or the format asks for FitElement breaks.
            bool moveRow = state.Format != null && state.Format.Break == PdfLayoutBreakType.FitElement;
            string remainder = helpResults.Remainder;
            if (GetTable().AllowCrossPages)
            {
                moveRow &= !string.IsNullOrEmpty(remainder);
            }
            else
            {
                moveRow = !string.IsNullOrEmpty(remainder);
            }

            // cachedRowIndex lets each row be moved only once; on the next page the same index is
            // laid out and split instead, so an oversized row is not pushed on from page to page.
            // The move turns every cell's full text into a remainder.
            if (moveRow && cachedRowIndex != rowIndex)
            {
                SetStrings(drawStrResults, horizontalCellCount, row);
                cachedRowIndex = rowIndex;
                return 0;
            }

            // With no room left on the page, the whole text becomes the remainder and the cell
            // adds no height.
            if (size.Height <= 0 && currentPage != null)
            {
                helpResults = new PdfStringLayoutResult();
                helpResults.remainder = str;
                helpResults.actualSize = SizeF.Empty;
            }
            else
            {
                SizeF helpSize = helpResults.ActualSize;
                height = Math.Max(helpSize.Height, height);
            }

            drawStrResults[i] = helpResults;
        }

        // Clamps the tallest text height to the bounds on a page, then adds padding and border
        // back: a text height of 20 with padding 2 and a 1-point border without overlap gives 26.
        if (height > 0)
        {
            if (currentPage != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (cellPadding > 0)
            {
                height = GetWidthWithOffset(height, -cellPadding, false);
            }
            height = GetWidthWithOffset(height, -borderWidth, overlap);
        }
        return height;
    }

    private void SetStrings(PdfStringLayoutResult[] drawStrResults, int index, string[] strsOfRows)
    {
        // index is the cell count. Each result carries the cell's full text as its remainder with
        // no size, so nothing is drawn and the row is tried again later.
        for (int i = 0; i < index; ++i)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.remainder = strsOfRows[i];
            result.actualSize = SizeF.Empty;
            drawStrResults[i] = result;
        }
    }

    private float GetMaxWidth(int index)
    {
        // Returns a cell's width, widened across the columns it spans. Example: widths [100, 80,
        // 60], spacing 2 and span 2 at column 0 give 182. The covered columns are marked -1 as a
        // side effect, and a span map whose length differs from the widths is ignored here.
        float width = columnWidths[index];
        if (columnSpanMap == null)
        {
            return width;
        }
        if (columnSpanMap.Length != columnWidths.Length)
        {
            return width;
        }

        int span = columnSpanMap[index];
        if (span > 1)
        {
            int length = columnSpanMap.Length;
            int end = span + index;
            float spacing = GetTable().Style.CellSpacing;
            for (int i = index + 1; i < end && i < length; ++i)
            {
                width = width + columnWidths[i] + spacing;
                columnSpanMap[i] = -1;
            }
        }
        return width;
    }

    private static float GetWidthWithOffset(float width, float offset, bool overlap)
    {
        // Overlap borders take the offset once, other styles twice, one per side; the result never
        // goes below 0. A negative offset adds the inset back.
        if (overlap)
        {
            width -= offset;
        }
        else
        {
            width -= offset * 2;
        }
        if (width < 0)
        {
            width = 0;
        }
        return width;
    }

    private PdfStringLayoutResult DrawSingleCell(PdfStringLayoutResult results, RectangleF rect, int rowIndex, int columnIndex, PdfCellStyle style, bool ignoreColumnFormat)
    {
        PdfCanvas canvas;
        if (currentPage == null)
        {
            canvas = defaultCanvas;
        }
        else
        {
            canvas = currentPage.Canvas;
        }

        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = GetTable().Style.CellPadding;
        PdfPen borderPen = style.BorderPen;
        PdfBrush backgroundBrush = style.BackgroundBrush;

        // Covered span columns draw nothing, because their area belongs to the spanning cell.
        if (columnSpanMap != null && columnSpanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // Without overlap, the cell is inset by half a pen so that its centred stroke stays inside
        // the cell; the background and border are drawn on that rectangle.
        if (!overlap)
        {
            rect = SubtractBorder(rect, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (backgroundBrush != null)
        {
            float alpha = GetTransparency(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle((PdfPen)null, backgroundBrush, rect);
            canvas.Restore();
        }

        if (borderPen != null)
        {
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, (PdfBrush)null, rect);
            canvas.Restore();
        }

        // Insets by half a pen again, then by the padding, to get the text area inside the stroke.
        rect = SubtractBorder(rect, borderPen, PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0)
        {
            rect.X += cellPadding;
            rect.Y += cellPadding;
            rect.Width -= cellPadding * 2;
            rect.Height -= cellPadding * 2;
        }

        // Empty results still get their background and border; only the text drawing is skipped.
        if (results.Empty)
        {
            return results;
        }

        PdfColumn column = GetTable().Columns[columnIndex];
        PdfStringFormat format;
        if (ignoreColumnFormat)
        {
            format = style.StringFormat;
        }
        else
        {
            format = column.StringFormat;
        }
        if (format == null)
        {
            format = style.StringFormat;
        }

        RectangleF textBounds = rect;
        // When the text area has no width or height left, the text is placed with the bounds the
        // canvas computes from its measured size and the format.
        RectangleF layoutBounds = canvas.GetTextBounds(results.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0)
        {
            textBounds.X = layoutBounds.X;
            textBounds.Width = layoutBounds.Width;
        }
        if (textBounds.Height <= 0)
        {
            textBounds.Y = layoutBounds.Y;
            textBounds.Height = layoutBounds.Height;
        }

        canvas.DrawStringLayoutResult(results, style.Font, style.TextPen, style.TextBrush, textBounds, format);
        return results;
    }

    private PdfCellStyle GetStyle(int rowIndex, bool isHeader, out bool headerStyleUsed)
    {
        PdfCellStyle cellStyle = null;
        PdfTableStyle style = GetTable().Style;
        headerStyleUsed = false;
        // Headers use HeaderStyle, odd rows AlternateStyle and even rows DefaultStyle, so row 3
        // gets AlternateStyle. A missing style falls back to DefaultStyle, and headerStyleUsed is
        // then false so the column format is not ignored.
        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            headerStyleUsed = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            cellStyle = style.AlternateStyle;
        }
        else
        {
            cellStyle = style.DefaultStyle;
        }

        if (cellStyle == null)
        {
            cellStyle = style.DefaultStyle;
            headerStyleUsed = false;
        }
        return cellStyle;
    }

    private float[] GetArrayColumnWidth(RectangleF bounds)
    {
        // The available width is the bounds width minus a cellSpacing before each column and after
        // the last, minus the border. Example: width 500, 3 columns, spacing 2 and a 1-point
        // Inside border give 500 − 8 − 2 = 490; an Overlap border subtracts one pen width in
        // total.
        int columnCount = this.endColumn - this.startColumn + 1;
        PdfTableStyle style = this.GetTable().Style;
        PdfPen borderPen = style.BorderPen;
        float width;
        if (borderPen == null)
        {
            width = 0;
        }
        else
        {
            width = borderPen.Width;
        }
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            width *= 2;
        }
        float availableWidth = bounds.Width - style.CellSpacing * (columnCount + 1) - width;
        float[] widths = GetTable().Columns.GetAvailableColumnsWidth(availableWidth, startColumn, endColumn);
        return widths;
    }

    private string[] GetRecordRowValues(int rowIndex, PdfLayoutParams state)
    {
        // A row split on an earlier page is returned as its leftover text before any new row is
        // read. rowIndex is a copy, so any change GetRowValues makes to it is not seen by the
        // caller.
        string[] values = cachedColumnNames;
        if (cachedColumnNames == null)
        {
            values = this.GetTable().GetRowValues(ref rowIndex);
            values = GetColumnValues(values);
        }
        return values;
    }

    private float GetTransparency(PdfBrush brush)
    {
        // Returns the brush's opacity from 0 to 1. Solid brushes use their alpha, so 128 gives
        // about 0.5. Gradients use their first linear colour, or the first interpolation colour
        // when both linear colours are empty or fully transparent. Any other brush counts as
        // opaque.
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float grayScale = 1;
        if (solidBrush != null)
        {
            grayScale = solidBrush.Color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor color = new PdfRGBColor(0, 0, 0);
            PdfRGBColor color2 = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null)
            {
                color = colors[0];
                color2 = colors[1];
            }
            if ((color.IsEmpty && color2.IsEmpty) || (color.A == 0 && color2.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                color = blend.Colors[0];
            }
            grayScale = color.A / 255f;
        }
        return grayScale;
    }

    /// <summary>
    /// Raises the BeginPageLayout event.
    /// </summary>
    /// <param name="page">The current page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="rowIndex">The row index.</param>
    /// <returns>true if the layout is cancelled.</returns>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int rowIndex)
    {
        // When the event is raised, handler changes to the bounds and the start row flow back to
        // LayoutTable through the ref parameters.
        bool cancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, rowIndex);
            Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            rowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// Called when [end page table layout].
    /// </summary>
    /// <param name="state">The layout state of the page.</param>
    private LightTableEndPageLayoutEventArgs OnRaiseEndPageLayout(CellLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetResult(state);
            int lastRowIndex = state.LastRowIndex;
            // LastRowIndex is the next row to lay out, so the last completed row is one less:
            // drawing rows 5 to 9 leaves 10, which is reported as 9. A split row is still pending
            // and is reported as it is.
            if (cachedColumnNames == null)
            {
                lastRowIndex--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Called when [begin row table layout].
    /// </summary>
    /// <param name="rowIndex">The row index.</param>
    /// <param name="style">The cell style.</param>
    private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle style)
    {
        // null tells LayoutRow that no handler ran, so the defaults apply.
        BeginRowLayoutEventArgs args = null;
        if (GetTable().RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, style);
            GetTable().OnBeginRowLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Called when [end row table layout].
    /// </summary>
    /// <param name="rowIndex">The row index.</param>
    /// <param name="completed">if set to <c>true</c> the row is completed.</param>
    /// <param name="CurrentBounds">The row bounds.</param>
    private bool OnEndRowLayout(int rowIndex, bool completed, RectangleF CurrentBounds)
    {
        // When the event is not raised, the result is false and layout continues.
        bool isCancle = false;
        if (GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, CurrentBounds);
            GetTable().OnEndRowLayout(args);
            isCancle = args.Cancel;
        }

        return isCancle;
    }

    /// <summary>
    /// Called when [begin cell layout].
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="rowIndex">The row index.</param>
    /// <param name="columnIndex">The column index.</param>
    /// <param name="CurrentBounds">The cell bounds.</param>
    /// <param name="value">The cell value.</param>
    private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF CurrentBounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (GetTable().RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, CurrentBounds, value);
            GetTable().OnBeginCellLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Called when [end cell layout].
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="rowIndex">The row index.</param>
    /// <param name="columnIndex">The column index.</param>
    /// <param name="CurrentBounds">The cell bounds.</param>
    /// <param name="value">The cell value.</param>
    private void OnEndCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF CurrentBounds, string value)
    {
        if (GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, CurrentBounds, value);
            GetTable().OnEndCellLayout(args);
        }
    }

    /// <summary>
    /// Holds the layout state of a page.
    /// </summary>
    private class CellLayoutState
    {
        /// <summary>
        /// Page and Bounds describe the area used on a page, from the top of the page bounds down
        /// past the last row and border; LastRowIndex is where the next page starts.
        /// </summary>
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int FirstRowIndex;
        public int LastRowIndex;

        public CellLayoutState()
        {
        }
    }
    #endregion
}
