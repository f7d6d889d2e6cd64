/*
 * Lays out a PdfTable's rows onto a canvas or across a run of pages. LayoutPages checks the
 * requested column range, settles the bounds and column widths, then loops once per page: it
 * raises the begin-page event, fills the page with LayoutOnPage, raises the end-page event and
 * moves to the page returned by jth. LayoutOnPage draws any header rows first, then body rows,
 * through LayoutRow. LayoutRow measures the cells with LayoutCells and draws them with DrawCell.
 * Text that does not fit is kept in pendingRow so the next page continues the same row. The fields
 * hold per-run state that LayoutPages resets before any page is laid out.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class TableLayouter : ElementLayouter
{
    /// <summary>
    /// Text still to be drawn for a row that was split at a page end. While it is non-null,
    /// GetRowStrings returns it instead of fetching a new row.
    /// </summary>
    private string[] pendingRow;
    /// <summary>
    /// String layout results of the most recently measured row, passed on in every
    /// PdfTableLayoutResult.
    /// </summary>
    private PdfStringLayoutResult[] lastRowResults;
    /// <summary>
    /// Width of each laid-out column from startColumn to endColumn. It is computed once per
    /// LayoutPages call from the first page's bounds and reused on later pages.
    /// </summary>
    private float[] cellWidths;
    private PdfPageBase currentPage;
    private SizeF currentPageSize;
    private PdfCanvas currentCanvas;
    private RectangleF currentBounds;
    private float cellSpacing;
    /// <summary>
    /// Per-column spans from the begin-row event. After NormalizeSpanMap, a value above 1 starts a
    /// span and -1 marks a covered column, e.g. {2,1,1} becomes {2,-1,1}.
    /// </summary>
    private int[] columnSpanMap;
    /// <summary>
    /// Row most recently pushed whole to the next page by the keep-together rule in LayoutCells, so
    /// the same row is not pushed again.
    /// </summary>
    private int previousRowIndex;
    /// <summary>
    /// Inclusive column range; an endColumn of 0 is replaced by the last column index in
    /// LayoutPages.
    /// </summary>
    private int startColumn;
    private int endColumn;

    public PdfTable Table
    {
        get { return jte() as PdfTable; }
    }

    internal TableLayouter(PdfTable table)
        : base(table)
    {
    }

    /// <summary>
    /// An empty size gives zero width and height, so LayoutPages widens the table to the right edge
    /// and LayoutOnPage fills the rest of the page height when a page is present.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Sets currentCanvas, which supplies the client size and the drawing surface whenever there is
    /// no current page.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        currentCanvas = canvas;
        jth(param);
    }

    protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        PdfTableLayoutFormat format = GetTableFormat(param.Format);
        if (format != null)
        {
            startColumn = format.StartColumnIndex;
            endColumn = format.EndColumnIndex;
        }
        // With no end column given, the layout runs to the last column: 4 columns gives 0..3.
        if (endColumn == 0)
        {
            endColumn = Table.Columns.Count - 1;
        }
        if (endColumn < startColumn)
        {
            throw new PdfTableException(PdfNamedAction.b("", 10));
        }
        int columnCount = Table.Columns.Count;
        if (startColumn < 0 || startColumn >= columnCount || endColumn >= columnCount || endColumn - startColumn > columnCount)
        {
            throw new PdfTableException(PdfNamedAction.b("", 10));
        }
        // Set to -2 so it matches no real row index, nor the -1 used for column-sourced headers.
        previousRowIndex = -2;
        pendingRow = null;
        lastRowResults = null;
        currentPage = param.Page;
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
        currentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        LayoutState state = null;
        // With UsePaginateBounds, the bounds come from jte(param) instead of param.Bounds.
        if (format != null && param.Format.UsePaginateBounds)
        {
            currentBounds = jte(param);
        }
        // A width of zero or less fills from X to the right edge: a client width of 595 with X at
        // 50 gives 545. A negative result throws.
        if (currentBounds.Width <= 0f)
        {
            float width = currentPageSize.Width - currentBounds.X;
            if (width < 0f)
            {
                throw new PdfTableException(PdfNamedAction.b("", 10));
            }
            currentBounds.Width = width;
        }
        param.Bounds = currentBounds;
        PdfTableStyle style = Table.Style;
        cellSpacing = style.CellSpacing;
        // When headers come from rows, body rows start after them: a HeaderRowCount of 2 starts
        // the body at row 2.
        int rowIndex = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
        cellWidths = CalculateCellWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // Begin-page handlers may move the bounds, change the starting row or cancel the page.
            bool cancel = RaiseBeginPageLayout(currentPage, ref currentBounds, ref rowIndex);
            if (!cancel)
            {
                state = LayoutOnPage(rowIndex, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // Stops when cancelled, or when LayoutOnPage reports the rows exhausted or a one-page
            // layout.
            if (cancel || state.Finished)
            {
                break;
            }
            // The next page resumes at EndRowIndex. pendingRow still holds any split text, so a
            // partly drawn row continues where it stopped.
            currentPage = jth(currentPage);
            currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
            firstPage = false;
            rowIndex = state.EndRowIndex;
            currentBounds = jte(param);
            // A zero height on the new page also resets Y to the top.
            if (currentBounds.Height == 0f)
            {
                currentBounds.Y = 0f;
            }
        }
        result = GetLayoutResult(state);
        return result;
    }

    /// <summary>
    /// Converts a general text layout into a PdfTableLayoutFormat; a null layout stays null.
    /// </summary>
    private PdfTableLayoutFormat GetTableFormat(PdfTextLayout layout)
    {
        PdfTableLayoutFormat format = layout as PdfTableLayoutFormat;
        if (layout != null && format == null)
        {
            format = new PdfTableLayoutFormat(layout);
        }
        return format;
    }

    private PdfTableLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfPageBase page = state != null ? state.Page : currentPage;
        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, bounds, state.EndRowIndex, lastRowResults);
    }

    /// <summary>
    /// Fills one page from startRow until rows run out, the page is full or a row cannot fit. It
    /// draws the outer border and returns how far it got.
    /// </summary>
    private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = currentBounds;
        // A zero height with a real page means the rest of the page below Y.
        if (bounds.Height == 0f && currentPage != null)
        {
            bounds.Height = currentPageSize.Height - bounds.Y;
        }
        // Kept so the height used on this page can be measured from the final Y.
        RectangleF startBounds = bounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = AdjustForBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Each row adds one spacing above itself, so one spacing is reserved for the right and
        // bottom edges.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0f;
        LayoutState state = new LayoutState();
        bool rowTooHigh = false;
        // Headers appear on the first page, and on every later page only when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-sourced headers are rows 0..HeaderRowCount-1, so layout restarts at row 0. A count
        // of zero turns headers off.
        if (drawHeader && !headerFromColumns)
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
        // Saves any split body row, because header rows also go through GetRowStrings. pendingRow
        // is cleared for them and restored once the header ends.
        string[] savedPending = pendingRow;
        if (drawHeader)
        {
            pendingRow = null;
        }
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        bool pageDone;
        while (true)
        {
            string[] row;
            // A column-sourced header is a single row with index -1 taken from Table.axft(). A
            // null row drops the header and goes straight to the body.
            if (drawHeader && headerFromColumns)
            {
                rowIndex = -1;
                row = Table.axft();
                if (row == null)
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    pendingRow = savedPending;
                    continue;
                }
                row = SliceColumns(row);
            }
            else
            {
                row = GetRowStrings(rowIndex, param);
            }
            // A null row means no more rows, which ends the page and the whole layout.
            pageDone = row == null;
            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                bool pageFull = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out pageDone);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                pageDone |= pageFull;
                // A row that gets no height while it is the page's first row or a header row
                // cannot fit even on a fresh page. This flag ends the page and triggers the
                // exception below.
                rowTooHigh |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
                pageDone |= rowTooHigh;
            }
            if (pageDone)
            {
                break;
            }
            // A column header ends after its single row; row headers end once rowIndex reaches the
            // header count. Layout then switches back to the body at startRow.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRow;
                pendingRow = savedPending;
            }
        }
        // Adds the trailing spacing below the last drawn row.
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
        state.EndRowIndex = rowIndex;
        state.Bounds = startBounds;
        // Height used equals the final Y minus the start Y: a start of 100 and an end of 340 give
        // 240.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        RectangleF borderBounds = state.Bounds;
        // In Overlap mode, half the pen width is removed at the bottom before the inset, so the
        // outer border follows the content.
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = AdjustForBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        // The outer border is drawn only when its bottom edge lies within the page height.
        if (borderPen != null && borderBounds.Bottom < currentPageSize.Height)
        {
            PdfRGBColor color = borderPen.Color;
            // Pen alpha 0–255 is mapped to a 0–1 transparency: 128 gives about 0.5.
            float transparency = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }
        // With no format, or a OnePage layout, everything ends after this page.
        bool onePage = param.Format == null ? true : param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;
        // Throws when a row cannot fit even at the top of a page, or when a header row left
        // undrawn text.
        if (rowTooHigh || (pendingRow != null && drawHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("", 0));
        }
        return state;
    }

    /// <summary>
    /// Copies only columns startColumn..endColumn: a start of 1 and an end of 2 copy two strings
    /// from index 1. When both are 0, the row is returned as-is.
    /// </summary>
    private string[] SliceColumns(string[] row)
    {
        string[] result = row;
        if (row != null && (endColumn != 0 || startColumn != 0))
        {
            int count = endColumn - startColumn + 1;
            result = new string[count];
            Array.Copy(row, startColumn, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Overlap insets by half the pen width on each side, Inside by the full width: a pen of 2
    /// gives X+1 and W-2 for Overlap, and X+2 and W-4 for Inside. Any other style throws.
    /// </summary>
    private static RectangleF AdjustForBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
        {
            return bounds;
        }
        float width = pen.Width;
        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float half = width / 2f;
            bounds.X += half;
            bounds.Y += half;
            bounds.Width -= width;
            bounds.Height -= width;
        }
        else if (overlapStyle == PdfBorderOverlapStyle.Inside)
        {
            float twice = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= twice;
            bounds.Height -= twice;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 15));
        }
        return bounds;
    }

    /// <summary>
    /// Measures and draws one row. It returns true when the row did not finish here, either because
    /// text remains or because there was no room. rowIndex advances only when the row is complete,
    /// and the height drawn is returned through the height parameter.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = cellWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs beginArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // Spans last only for this row; only the begin-row event can set them.
        columnSpanMap = null;
        height = 0f;
        if (beginArgs != null)
        {
            cancel = beginArgs.Cancel;
            skipRow = beginArgs.Skip;
            columnSpanMap = beginArgs.ColumnSpanMap;
            cellStyle = beginArgs.CellStyle;
            NormalizeSpanMap();
            // The handler's MinimalHeight sets a floor for the row height.
            height = Math.Max(beginArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float cellsHeight = LayoutCells(param, rowIndex, row, bounds, out results, cellStyle);
            // A measured height of zero or less replaces the minimum, so a row that did not fit is
            // never drawn at its minimal height.
            if (cellsHeight > 0f)
            {
                height = Math.Max(cellsHeight, height);
            }
            else
            {
                height = cellsHeight;
            }
            lastRowResults = results;
        }
        // Nothing is drawn. The page counts as full if any cell kept text, if there are no results
        // at all, or if no space remains below Y.
        if (height <= 0f || cancel)
        {
            bool full = HasRemainder(results);
            full |= currentPageSize.Height - bounds.Y <= 0f;
            return full;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // On a real page, a row whose bottom passes the page height is left whole for the next
        // page.
        if (bottom > currentPageSize.Height && currentPage != null)
        {
            return true;
        }
        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        int skippedCells = 0;
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            // X advances by spacing plus width only for non-covered columns. A spanning cell's
            // width already includes the columns it covers.
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = GetCellWidth(column);
                bool spanned = columnSpanMap != null ? columnSpanMap[column] < 0 : false;
                string text = row[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                PdfStringLayoutResult result = results[column];
                if (!skipRow && !skipCell)
                {
                    bool ignoreColumnFormat = beginArgs != null ? beginArgs.IgnoreColumnFormat : false;
                    // A header drawn with the header style ignores column string formats.
                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
                }
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // The row array is overwritten with each cell's remainder, so pendingRow holds
                // only undrawn text.
                row[column] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // When every cell was skipped by handlers, the row takes no height.
        if (skippedCells == columnCount)
        {
            height = 0f;
        }
        // A split row keeps its index, so the next page finishes the same row.
        if (hasRemainder)
        {
            pendingRow = row;
        }
        else
        {
            pendingRow = null;
            rowIndex = rowIndex + 1;
        }
        // The end-row event may change cancel, but the return value still reports only whether
        // text remains.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Expands span starts into -1 markers: {3,1,1,1} becomes {3,-1,-1,1}. Spans past the end are
    /// cut at the map length, values 0 and 1 mean a single column, and negative input throws.
    /// </summary>
    private void NormalizeSpanMap()
    {
        if (columnSpanMap == null)
        {
            return;
        }
        int count = columnSpanMap.Length;
        int index = 0;
        while (index < count)
        {
            int span = columnSpanMap[index];
            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < count)
                {
                    columnSpanMap[index] = -1;
                    index++;
                }
                // Steps back one so the outer increment lands on the first column after the span.
                index--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("", 15));
            }
            index++;
        }
    }

    /// <summary>
    /// Missing results count as unfinished, so a cancelled or unmeasured row is treated as not
    /// fitting.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }
        foreach (PdfStringLayoutResult result in results)
        {
            if (result.Remainder != null && result.Remainder != string.Empty)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measures every cell of the row within its width and the height left on the page. It returns
    /// the row height with padding and border added back, or 0 when the row has to move to the next
    /// page.
    /// </summary>
    private float LayoutCells(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle style)
    {
        int columnCount = row.Length;
        float height = 0f;
        // Available height is the smaller of the room left on the page and the bounds height.
        // Without a page it stays 0.
        if (currentPage != null)
        {
            height = Math.Min(currentPageSize.Height - bounds.Y, bounds.Height);
        }
        SizeF cellSize = new SizeF(cellWidths[0], height);
        float borderWidth = style.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Border and padding come off the text area. Shrink removes them once with Overlap and
        // twice, one per side, otherwise.
        cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            cellSize.Height = Shrink(cellSize.Height, padding, false);
        }
        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table.Columns;
        for (int column = 0; column < columnCount; column++)
        {
            PdfStringLayoutResult result = null;
            // Columns covered by a span get an empty result and take no width.
            if (columnSpanMap != null && columnSpanMap[column] < 0)
            {
                result = new PdfStringLayoutResult();
                result.clq = SizeF.Empty;
            }
            else
            {
                string text = row[column];
                cellSize.Width = GetCellWidth(column);
                cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
                if (padding > 0f)
                {
                    cellSize.Width = Shrink(cellSize.Width, padding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat format = columns[column].StringFormat;
                if (format == null)
                {
                    format = style.StringFormat;
                }
                result = layouter.Layout(text, style.Font, format, cellSize);
                // FitElement breaks, or any table with AllowCrossPages turned off, push a row
                // whose cell would be split to the next page whole.
                bool keepTogether = param.Format != null ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                string remainder = result.Remainder;
                if (!Table.AllowCrossPages)
                {
                    keepTogether = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    keepTogether &= !string.IsNullOrEmpty(remainder);
                }
                // Done once per row: on the next page previousRowIndex matches, so the row is
                // allowed to split there instead of moving again forever.
                if (keepTogether && previousRowIndex != rowIndex)
                {
                    // Each cell gets its full text with an empty size, and the height is set to 0,
                    // so LayoutRow reports the row as not fitting.
                    ResetResults(results, columnCount, row);
                    previousRowIndex = rowIndex;
                    height = 0f;
                    break;
                }
                // With no vertical room on a page, the cell keeps its whole text and measures as
                // empty.
                if (cellSize.Height <= 0f && currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.clp = text;
                    result.clq = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = result.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }
            }
            results[column] = result;
        }
        // Adds padding and border back using negative amounts: text of 20 with padding 2 and
        // border 1 (not Overlap) gives 20+4+2=26.
        if (height > 0f)
        {
            if (currentPage != null)
            {
                height = Math.Min(bounds.Height, height);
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
    /// Fills each slot with a fresh result whose clp is the cell's text and whose clq is an empty
    /// size.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int index = 0; index < count; index++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.clp = row[index];
            result.clq = SizeF.Empty;
            results[index] = result;
        }
    }

    /// <summary>
    /// A spanning cell's width adds each covered column plus one spacing per gap: widths 100 and 80
    /// with spacing 5 and a span of 2 give 185. Covered columns are also marked -1. A map whose
    /// length differs from cellWidths is ignored.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float width = cellWidths[column];
        if (columnSpanMap == null || columnSpanMap.Length != cellWidths.Length)
        {
            return width;
        }
        int span = columnSpanMap[column];
        if (span <= 1)
        {
            return width;
        }
        int count = columnSpanMap.Length;
        int end = span + column;
        float spacing = Table.Style.CellSpacing;
        for (int index = column + 1; index < end && index < count; index++)
        {
            width += cellWidths[index] + spacing;
            columnSpanMap[index] = -1;
        }
        return width;
    }

    /// <summary>
    /// Clamps at 0. A negative amount grows the value instead.
    /// </summary>
    private static float Shrink(float value, float amount, bool overlap)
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
    /// Paints the background, then the border, then the text inside border and padding. It returns
    /// the layout result passed in, or an empty one for covered columns.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush background = cellStyle.BackgroundBrush;
        if (columnSpanMap != null && columnSpanMap[column] == -1)
        {
            return new PdfStringLayoutResult();
        }
        // When the border is not set to overlap, the cell is inset by half the pen width so the
        // stroke stays inside the cell.
        if (!overlap)
        {
            bounds = AdjustForBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (background != null)
        {
            float transparency = GetBrushTransparency(background);
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle((PdfPen)null, background, bounds);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float transparency = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            canvas.Restore();
        }
        bounds = AdjustForBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }
        // Empty cells still get their background and border before returning.
        if (result.Empty)
        {
            return result;
        }
        PdfColumn tableColumn = Table.Columns[column];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : tableColumn.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        // The aligned rectangle from canvas.cfe supplies any width or height that padding reduced
        // to zero or below.
        RectangleF alignedBounds = canvas.cfe(result.ActualSize, textBounds.X, textBounds.Y, format);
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
        canvas.cfe(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Header rows use the header style, odd rows the alternate style and even rows the default
    /// style: row 3 gets the alternate style. A missing style falls back to the default style and
    /// clears isHeaderStyle.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfCellStyle cellStyle = null;
        PdfTableStyle style = Table.Style;
        isHeaderStyle = false;
        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            isHeaderStyle = true;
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
            isHeaderStyle = false;
        }
        return cellStyle;
    }

    /// <summary>
    /// Subtracts count+1 spacing gaps and the outer border from the width, which is doubled for
    /// Inside. Width 500, 3 columns, spacing 5 and an Inside pen of 1 leave 500-20-2=478, which
    /// Table.Columns.axha divides among the columns.
    /// </summary>
    private float[] CalculateCellWidths(RectangleF bounds)
    {
        int count = endColumn - startColumn + 1;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        return Table.Columns.axha(width, startColumn, endColumn);
    }

    /// <summary>
    /// A split row is resumed before any new row is fetched. rowIndex is passed by ref, but changes
    /// made by axfs stay local.
    /// </summary>
    private string[] GetRowStrings(int rowIndex, PdfLayoutParams param)
    {
        if (pendingRow != null)
        {
            return pendingRow;
        }
        string[] row = Table.axfs(ref rowIndex);
        return SliceColumns(row);
    }

    /// <summary>
    /// A solid brush gives its alpha. A gradient gives the alpha of its first color, falling back
    /// to the first interpolation color when both linear colors are empty or fully transparent. Any
    /// other brush is treated as opaque (1).
    /// </summary>
    private float GetBrushTransparency(PdfBrush brush)
    {
        PdfSolidBrush solid = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradient = brush as PdfLinearGradientBrush;
        float transparency = 1f;
        if (solid != null)
        {
            PdfRGBColor color = solid.Color;
            transparency = color.A / 255f;
        }
        else if (gradient != null)
        {
            PdfRGBColor start = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor end = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor[] colors = gradient.LinearColors;
            if (colors != null)
            {
                start = colors[0];
                end = colors[1];
            }
            if ((start.IsEmpty && end.IsEmpty) || (start.A == 0 && end.A == 0))
            {
                PdfColorBlend blend = gradient.InterpolationColors;
                start = blend.Colors[0];
            }
            transparency = start.A / 255f;
        }
        return transparency;
    }

    /// <summary>
    /// Handlers may replace the bounds and starting row. Both are written back to the caller's
    /// variables.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int rowIndex)
    {
        bool cancel = false;
        if (jte().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, rowIndex);
            jte().btc(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            rowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// EndRowIndex points past the last completed row, so it is decremented when nothing is
    /// pending: rows 0–9 done gives 10, reported as 9. A pending row is reported as the partly
    /// drawn row.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (jte().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int endRow = state.EndRowIndex;
            if (pendingRow == null)
            {
                endRow--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, endRow);
            jte().btc(args);
        }
        return args;
    }

    /// <summary>
    /// Null is returned when the event is off, and LayoutRow then keeps the computed style and no
    /// spans.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        if (Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.axfs(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.axfs(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
            Table.axfs(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
            Table.axfs(args);
        }
    }

    /// <summary>
    /// Result of one page: where it was drawn, which rows it covered and whether layout is
    /// finished.
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int EndRowIndex;

        public LayoutState()
        {
        }
    }
}
