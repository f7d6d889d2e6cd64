/*
 * Lays out a table row by row onto successive pages, or onto one canvas, drawing each cell's
 * background, border and text and carrying text that did not fit onto the next page. LayoutAtPoint
 * and LayoutInBounds store the canvas and pass the bounds to the inherited Layout, and LayoutTable
 * is the override that drives the page loop. LayoutTable validates the column range, fixes the
 * bounds and column widths, then calls LayoutPage once per page until the rows run out, a handler
 * cancels, or one-page layout ends it. LayoutPage draws the optional header and then body rows
 * through LayoutRow, which measures with MeasureRow and draws with DrawCell. Shared fields such as
 * currentPage, clientSize, bounds, columnWidths, columnSpanMap, rowRemainder and lastBreakRowIndex
 * tie these steps together, and LayoutTable resets them at the start of each run.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Represents table layouter.
/// </summary>
internal partial class TableLayouter : ElementLayouter
{
    #region Properties

    /// <summary>
    /// Being layouted table.
    /// </summary>
    public PdfTable Table
    {
        // Yields null when the laid-out element is not a PdfTable.
        get { return Element as PdfTable; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TableLayouter"/> class.
    /// </summary>
    /// <param name="table">The being layouted table.</param>
    internal TableLayouter(PdfTable table) : base(table)
    {
    }

    #endregion
    #region Overrides

    /// <summary>
    /// Performs layouting specific for table.
    /// </summary>
    /// <param name="canvas">Canvas.</param>
    /// <param name="p">Point.</param>
    public void LayoutAtPoint(PdfCanvas canvas, PointF p)
    {
        // An empty size leaves the width to be filled from the client area in LayoutTable, and a
        // zero height lets LayoutPage run to the page bottom when a page is present.
        RectangleF r = new RectangleF(p, SizeF.Empty);
        LayoutInBounds(canvas, r);
    }

    /// <summary>
    /// Performs layouting specific for table.
    /// </summary>
    /// <param name="canvas">Canvas.</param>
    /// <param name="r">Rectangle.</param>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF r)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("CanvasCannotBeNull");
        }

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = r;
        // Kept for the cases where no page is given, since drawing and client size then come from
        // this canvas.
        currentCanvas = canvas;

        Layout(param);
    }

    /// <summary>
    /// Performs layouting specific for table.
    /// </summary>
    /// <returns>Layouting result.</returns>
    /// <param name="param">Parameters.</param>
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("PdfLayoutParamsCannotBeNull");
        }
        // A non-table format is wrapped so that its settings can still be read as a table format,
        // and a null format stays null.
        PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            startColumnIndex = format.StartColumnIndex;
            endColumnIndex = format.EndColumnIndex;
        }
        // Zero means the range runs through the last column, so with 5 columns the end becomes 4.
        if (endColumnIndex == 0)
        {
            endColumnIndex = Table.Columns.Count - 1;
        }
        if (endColumnIndex < startColumnIndex)
        {
            throw new PdfTableException("InvalidColumnIndexRange");
        }

        int count = Table.Columns.Count;

        if (startColumnIndex < 0 || startColumnIndex >= count
            || endColumnIndex >= count
            || endColumnIndex - startColumnIndex > count)
        {
            throw new PdfTableException("InvalidColumnIndexRange");
        }

        // Set to -2 because -1 is the row index used for a caption header, so no real row can
        // match before the first forced break.
        lastBreakRowIndex = -2;
        rowRemainder = null;
        lastRowResults = null;
        currentPage = param.Page;
        clientSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
        bounds = param.Bounds;

        PdfTableLayoutResult result = null;
        RowLayoutState state = null;

        if (format != null && param.Format.UsePaginateBounds)
        {
            bounds = CalculatePaginateBounds(param);
        }

        // A non-positive width is taken to mean the rest of the client width, so a client width of
        // 595 with X at 50 gives 545.
        if (bounds.Width <= 0f)
        {
            float w = clientSize.Width - bounds.X;
            if (w < 0f)
            {
                throw new PdfTableException("TableHasNoCanvasSize");
            }
            bounds.Width = w;
        }

        param.Bounds = bounds;

        PdfTableStyle style = Table.Style;
        cellSpacing = style.CellSpacing;
        int currentRow = 0;
        // When the header comes from table rows, body layout starts after those rows.
        if (style.HeaderSource == PdfHeaderSource.Rows)
        {
            currentRow = style.HeaderRowCount;
        }
        // Widths are computed once for the first page's bounds and reused on every later page.
        columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        while (true)
        {
            // Handlers may cancel the page or change its bounds and starting row through the ref
            // arguments.
            bool cancel = RaiseBeginPageLayout(currentPage, ref bounds, ref currentRow);
            if (!cancel)
            {
                state = LayoutPage(currentRow, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (cancel || state.finished)
            {
                break;
            }

            // endRowIndex is the next row to lay out, which is the split row itself when a
            // remainder is pending.
            currentPage = GetNextPage(currentPage);
            clientSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
            firstPage = false;
            currentRow = state.endRowIndex;
            bounds = CalculatePaginateBounds(param);
            // With no height from the paginate bounds, the continuation starts at the top of the
            // new page.
            if (bounds.Height == 0f)
            {
                bounds.Y = 0f;
            }
        }

        result = GetLayoutResult(state);
        return result;
    }

    #endregion

    #region Other

    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat result = format as PdfTableLayoutFormat;
        if (format != null && result == null)
        {
            result = new PdfTableLayoutFormat(format);
        }
        return result;
    }

    private PdfTableLayoutResult GetLayoutResult(RowLayoutState state)
    {
        PdfPageBase page = state != null ? state.page : currentPage;
        RectangleF resultBounds = state != null ? state.bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, resultBounds, state.endRowIndex, lastRowResults);
    }

    /// <summary>
    /// Draws one page's worth of rows starting at startRowIndex and returns how far it got, the
    /// bounds it used and whether layout is finished.
    /// </summary>
    private RowLayoutState LayoutPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF pageBounds = bounds;
        // On a page, a zero height means all space from Y down to the client bottom.
        if (pageBounds.Height == 0f && currentPage != null)
        {
            pageBounds.Height = clientSize.Height - pageBounds.Y;
        }
        // Kept before the border shrink so the result bounds and the outer border use the table's
        // full area.
        RectangleF startBounds = pageBounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            pageBounds = ShrinkBounds(pageBounds, borderPen, style.BorderOverlapStyle);
        }
        // One spacing is reserved here because each row adds a spacing before itself, leaving
        // space for the final gap after the last row.
        pageBounds.Height -= cellSpacing;
        pageBounds.Width -= cellSpacing;
        float rowHeight = 0f;
        RowLayoutState state = new RowLayoutState();
        bool noRowFits = false;
        // The header appears on the first page, and on every later page only when RepeatHeader is
        // set.
        bool layoutHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromCaptions = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Header rows taken from the table restart at row 0 on every page, and a header row count
        // of zero turns the header off.
        if (layoutHeader && !headerFromCaptions)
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

        // The body's pending remainder is set aside while the header draws so header rows read
        // fresh text, and it is restored when the header is done.
        string[] savedRemainder = rowRemainder;
        if (layoutHeader)
        {
            rowRemainder = null;
        }
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;

        while (true)
        {
            string[] texts;
            if (layoutHeader && headerFromCaptions)
            {
                // Row index -1 marks the caption header row in events and style selection.
                rowIndex = -1;
                texts = Table.GetColumnCaptions();
                if (texts == null)
                {
                    layoutHeader = false;
                    rowIndex = startRowIndex;
                    rowRemainder = savedRemainder;
                    continue;
                }
                texts = GetVisibleTexts(texts);
            }
            else
            {
                texts = GetRowTexts(rowIndex, param);
            }

            // Null texts mean the table has no more rows, which ends the layout.
            bool stop = texts == null;
            if (texts == null)
            {
                state.finished = true;
            }
            else
            {
                pageBounds.Y += cellSpacing;
                pageBounds.Height -= cellSpacing;
                // LayoutRow advances rowIndex only when the row finished without remainder, so a
                // split row keeps its index for the next page.
                bool pageBreak = LayoutRow(param, ref rowIndex, texts, pageBounds, out rowHeight, layoutHeader, out stop);
                pageBounds.Y += rowHeight;
                pageBounds.Height -= rowHeight;
                stop |= pageBreak;
                // Zero height on the page's first row, or on a header row, means nothing fits even
                // on a fresh page; for example, starting at row 10 and getting height 0 with
                // rowIndex still 10 sets this flag.
                noRowFits |= rowHeight <= 0f && (startRowIndex == rowIndex || layoutHeader);
                stop |= noRowFits;
            }

            if (stop)
            {
                break;
            }

            // Captions are a single row, while row headers end once headerRowCount rows are drawn,
            // after which layout returns to the body rows and their saved remainder.
            if (layoutHeader && (headerFromCaptions || rowIndex >= headerRowCount))
            {
                layoutHeader = false;
                rowIndex = startRowIndex;
                rowRemainder = savedRemainder;
            }
        }

        // Adds the gap after the last drawn row.
        if (rowHeight > 0f)
        {
            pageBounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            pageBounds.Y += borderPen.Width;
        }

        state.page = currentPage;
        state.startRowIndex = startRowIndex;
        state.endRowIndex = rowIndex;
        state.bounds = startBounds;
        // The height runs from the original top down to the last Y reached, including the spacing
        // and border added just above.
        state.bounds.Height = pageBounds.Y - startBounds.Y;

        RectangleF borderBounds = state.bounds;
        if (borderPen != null)
        {
            // With Overlap the bottom edge is pulled up by half the pen, and the shrink below then
            // centres the stroke on the table edge.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ShrinkBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // The outer border is drawn only when its bottom lies within the client height.
            if (borderBounds.Bottom < clientSize.Height)
            {
                float alpha = borderPen.Color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }

        // Without a format, or with one-page layout, the loop in LayoutTable stops after this
        // page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.finished |= onePage;

        // Raised only after the border is drawn, when no row fit or a header row left text over.
        if (noRowFits || (rowRemainder != null && layoutHeader))
        {
            throw new PdfTableException("");
        }
        return state;
    }

    /// <summary>
    /// Returns the slice from startColumnIndex to endColumnIndex, so start 1 and end 3 copy 3 items
    /// from index 1; when both are zero the array is returned as is.
    /// </summary>
    private string[] GetVisibleTexts(string[] texts)
    {
        string[] result = texts;
        if (texts != null && (startColumnIndex != 0 || endColumnIndex != 0))
        {
            int count = endColumnIndex - startColumnIndex + 1;
            result = new string[count];
            Array.Copy(texts, startColumnIndex, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Overlap moves each edge in by half the pen width and Inside by the full width; for a pen of
    /// width 2, Overlap gives X+1 and Width-2 while Inside gives X+2 and Width-4. A null pen leaves
    /// the rectangle unchanged, and any other overlap style throws.
    /// </summary>
    private static RectangleF ShrinkBounds(RectangleF rect, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
            float width = pen.Width;
            if (overlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                float half = width / 2f;
                rect.X += half;
                rect.Y += half;
                rect.Width -= width;
                rect.Height -= width;
            }
            else if (overlapStyle == PdfBorderOverlapStyle.Inside)
            {
                float doubled = width * 2f;
                rect.X += width;
                rect.Y += width;
                rect.Width -= doubled;
                rect.Height -= doubled;
            }
            else
            {
                throw new ArgumentException("");
            }
        }
        return rect;
    }

    /// <summary>
    /// Lays out one row and returns true when the page must break, either because text is left over
    /// or because the row does not fit; height gets the row height and stop reports a cancel from
    /// the end-of-row handler.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int currentRow, string[] items, RectangleF bounds,
        out float height, bool isHeaderRow, out bool stop)
    {
        int count = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle style = GetCellStyle(currentRow, isHeaderRow, out isHeaderStyle);
        BeginRowLayoutEventArgs args = RaiseBeginRowLayout(currentRow, style);
        bool skipRow = false;
        // Cleared for each row, so a column span holds only when a begin-row handler supplies it
        // again.
        columnSpanMap = null;
        height = 0f;

        if (args != null)
        {
            stop = args.Cancel;
            skipRow = args.Skip;
            columnSpanMap = args.ColumnSpanMap;
            style = args.CellStyle;
            ValidateColumnSpans();
            // A handler's MinimalHeight sets a floor that the measured height can raise.
            height = Math.Max(args.MinimalHeight, height);
        }
        else
        {
            stop = false;
        }

        if (!stop)
        {
            float rowHeight = MeasureRow(param, currentRow, items, bounds, out results, style);
            if (rowHeight > 0f)
            {
                height = Math.Max(rowHeight, height);
            }
            else
            {
                height = rowHeight;
            }
            lastRowResults = results;
        }

        // When the row is cancelled or measures to nothing, it breaks the page if results are
        // missing, any cell has leftover text, or Y is already at or below the client bottom.
        if (stop || height <= 0f)
        {
            bool pageBreak = HasRemainder(results);
            pageBreak |= clientSize.Height - bounds.Y <= 0f;
            return pageBreak;
        }

        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row that would end below the page bottom is not drawn, and since currentRow is
        // unchanged it is retried on the next page.
        if (bottom > clientSize.Height && currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        int skippedCells = 0;

        // A skipped row draws nothing and takes no height, but with no remainder it still advances
        // to the next row.
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                cellBounds.Width = GetCellWidth(i);
                // Cells covered by an earlier span raise no cell events and do not move X, because
                // the spanning cell's width already includes them.
                bool spanned = columnSpanMap != null && columnSpanMap[i] < 0;
                string text = items[i];
                bool skipCell = false;

                if (!spanned)
                {
                    // A spacing goes before every visible cell, which matches the count+1 spacings
                    // taken out in GetColumnWidths.
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayoutEvent(canvas, currentRow, i, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }

                PdfStringLayoutResult result = results[i];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = args != null && args.IgnoreColumnFormat;
                    // A header row drawn in the real header style uses the style's format instead
                    // of the column's.
                    if (isHeaderRow && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = DrawCell(result, cellBounds, currentRow, i, style, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    RaiseEndCellLayoutEvent(canvas, currentRow, i, cellBounds, text);
                }

                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // Each item is overwritten with its leftover text, so when the row splits this
                // array becomes rowRemainder and holds only the unfinished parts.
                items[i] = remainder;

                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When every cell was skipped, the row takes no vertical space.
        if (skippedCells == count)
        {
            height = 0f;
        }

        if (hasRemainder)
        {
            rowRemainder = items;
        }
        else
        {
            rowRemainder = null;
            currentRow = currentRow + 1;
        }

        // The end-of-row handler's cancel replaces any earlier stop value.
        stop = RaiseEndRowLayout(currentRow, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks every column covered by a span greater than 1 as -1 and rejects negative values
    /// supplied by handlers; for example, [2,0,3,0,0] becomes [2,-1,3,-1,-1], while spans of 0 or 1
    /// are left alone and a span past the end is cut at the last column.
    /// </summary>
    private void ValidateColumnSpans()
    {
        if (columnSpanMap == null)
        {
            return;
        }

        int count = columnSpanMap.Length;
        int i = 0;
        while (i < count)
        {
            int span = columnSpanMap[i];
            if (span > 1)
            {
                int end = span + i;
                i++;
                while (i < end && i < count)
                {
                    columnSpanMap[i] = -1;
                    i++;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException("");
            }
            i++;
        }
    }

    /// <summary>
    /// A null results array counts as having remainder, so a row cancelled before measuring leads
    /// to a page break.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        bool result = false;
        if (results == null)
        {
            result = true;
        }
        else
        {
            foreach (PdfStringLayoutResult item in results)
            {
                if (item.Remainder != null && item.Remainder != string.Empty)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Measures each cell's text in its column width less border and padding and returns the
    /// tallest cell height with padding and border added back, or 0 when the row must move whole to
    /// the next page.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] texts, RectangleF bounds,
        out PdfStringLayoutResult[] results, PdfCellStyle style)
    {
        int count = texts.Length;
        float height = 0f;
        if (currentPage != null)
        {
            // On a page, the available height is the smaller of the space left on the page and the
            // row bounds; on a bare canvas it stays 0.
            height = Math.Min(clientSize.Height - bounds.Y, bounds.Height);
        }

        // The width here is only a starting value; each cell's width is set in the loop.
        SizeF size = new SizeF(columnWidths[0], height);
        float borderWidth = style.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        size.Height = ShrinkValue(size.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            size.Height = ShrinkValue(size.Height, padding, false);
        }

        results = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = Table.Columns;

        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = null;
            if (columnSpanMap != null && columnSpanMap[i] < 0)
            {
                result = new PdfStringLayoutResult();
                result.actualSize = SizeF.Empty;
            }
            else
            {
                string text = texts[i];
                size.Width = GetCellWidth(i);
                size.Width = ShrinkValue(size.Width, borderWidth, overlap);
                if (padding > 0f)
                {
                    size.Width = ShrinkValue(size.Width, padding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }

                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat format = columns[i].StringFormat;
                if (format == null)
                {
                    format = style.StringFormat;
                }
                result = layouter.Layout(text, style.Font, format, size);

                // Without cross-page rows any cell remainder forces a break, while with them only
                // FitElement layout does so.
                bool breakRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!Table.AllowCrossPages)
                {
                    breakRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    breakRow &= !string.IsNullOrEmpty(remainder);
                }

                // The first time a given row needs a break, all its text is kept and height 0
                // sends it to the next page; if the same row needs a break again, it is split
                // instead, which avoids looping forever.
                if (breakRow && lastBreakRowIndex != rowIndex)
                {
                    ResetResults(results, count, texts);
                    lastBreakRowIndex = rowIndex;
                    height = 0f;
                    break;
                }

                // With no vertical room left on the page, the whole text becomes the remainder.
                if (size.Height <= 0f && currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.remainder = text;
                    result.actualSize = SizeF.Empty;
                }
                else
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
            }
            results[i] = result;
        }

        if (height > 0f)
        {
            if (currentPage != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (padding > 0f)
            {
                // Negative amounts grow the height back: text 12 high with padding 2 and an
                // Overlap border of 1 gives 12 + 4 + 1 = 17.
                height = ShrinkValue(height, -padding, false);
            }
            height = ShrinkValue(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Marks every cell as fully unfinished and zero-sized, so LayoutRow sees the row as not laid
    /// out.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] texts)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.remainder = texts[i];
            result.actualSize = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// A span widens the cell by each covered column plus the spacing between them; widths
    /// [100,50,70] with a span of 2 at column 0 and spacing 4 give 154. It also marks the covered
    /// columns -1, but only when the span map length matches the column count.
    /// </summary>
    private float GetCellWidth(int index)
    {
        float width = columnWidths[index];
        if (columnSpanMap != null && columnSpanMap.Length == columnWidths.Length)
        {
            int span = columnSpanMap[index];
            if (span > 1)
            {
                int count = columnSpanMap.Length;
                int end = span + index;
                float spacing = Table.Style.CellSpacing;
                for (int i = index + 1; i < end && i < count; i++)
                {
                    width += columnWidths[i] + spacing;
                    columnSpanMap[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Overlap subtracts the amount once, otherwise twice, and the result never drops below zero,
    /// so negative amounts enlarge the value.
    /// </summary>
    private static float ShrinkValue(float value, float amount, bool overlap)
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
    /// Paints the cell background and border, then draws the measured text inside the area left
    /// after the border and padding, and returns the layout result whose remainder the caller
    /// keeps.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF cellBounds, int rowIndex,
        int columnIndex, PdfCellStyle style, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = Table.Style.CellPadding;
        PdfPen pen = style.BorderPen;
        PdfBrush brush = style.BackgroundBrush;

        // A covered span column draws nothing and returns a result with no remainder.
        if (columnSpanMap != null && columnSpanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // For Inside borders the rectangle is first pulled in by half a pen so the stroke lands
        // fully inside the cell.
        if (!overlap)
        {
            cellBounds = ShrinkBounds(cellBounds, pen, PdfBorderOverlapStyle.Overlap);
        }

        if (brush != null)
        {
            float alpha = GetBrushAlpha(brush);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle((PdfPen)null, brush, cellBounds);
            canvas.Restore();
        }

        if (pen != null)
        {
            float alpha = pen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(pen, (PdfBrush)null, cellBounds);
            canvas.Restore();
        }

        // The text area starts inside half the pen width, and padding then trims each side.
        cellBounds = ShrinkBounds(cellBounds, pen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            cellBounds.X += padding;
            cellBounds.Y += padding;
            cellBounds.Width -= padding * 2f;
            cellBounds.Height -= padding * 2f;
        }

        // An empty result still gets its background and border, but no text is drawn.
        if (result.Empty)
        {
            return result;
        }

        PdfColumn column = Table.Columns[columnIndex];
        PdfStringFormat format = ignoreColumnFormat ? style.StringFormat : column.StringFormat;
        if (format == null)
        {
            format = style.StringFormat;
        }

        RectangleF textBounds = cellBounds;
        // A zero width or height in the cell area is replaced by the size the canvas computes for
        // the measured text.
        RectangleF layoutBounds = canvas.CalculateTextBounds(result.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0f)
        {
            textBounds.X = layoutBounds.X;
            textBounds.Width = layoutBounds.Width;
        }
        if (textBounds.Height <= 0f)
        {
            textBounds.Y = layoutBounds.Y;
            textBounds.Height = layoutBounds.Height;
        }

        canvas.DrawStringLayoutResult(result, style.Font, style.TextPen, style.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Picks the header style for header rows, the alternate style for odd rows, so row 3 gets it,
    /// and the default style for even rows. When the chosen style is null it falls back to the
    /// default style, and isHeaderStyle is then false.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfTableStyle tableStyle = Table.Style;
        PdfCellStyle style = null;
        isHeaderStyle = false;

        if (isHeader)
        {
            style = tableStyle.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            style = tableStyle.AlternateStyle;
        }
        else
        {
            style = tableStyle.DefaultStyle;
        }

        if (style == null)
        {
            style = tableStyle.DefaultStyle;
            isHeaderStyle = false;
        }
        return style;
    }

    /// <summary>
    /// Takes the spacings and border out of the table width before splitting it among columns; 500
    /// wide with 3 columns, spacing 2 and an Overlap pen of 1 leaves 500 - 8 - 1 = 491, and an
    /// Inside border takes out twice the pen width.
    /// </summary>
    private float[] GetColumnWidths(RectangleF tableBounds)
    {
        int count = endColumnIndex - startColumnIndex + 1;
        PdfTableStyle style = Table.Style;
        PdfPen pen = style.BorderPen;
        float borderWidth = pen != null ? pen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = tableBounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        return Table.Columns.GetWidths(width, startColumnIndex, endColumnIndex);
    }

    /// <summary>
    /// Pending remainder from a split row comes first; otherwise the next row is fetched and cut to
    /// the visible columns.
    /// </summary>
    private string[] GetRowTexts(int rowIndex, PdfLayoutParams param)
    {
        string[] texts = null;
        if (rowRemainder != null)
        {
            texts = rowRemainder;
        }
        else
        {
            texts = Table.GetNextRow(ref rowIndex);
            texts = GetVisibleTexts(texts);
        }
        return texts;
    }

    /// <summary>
    /// Uses the colour's alpha for solid brushes and 1 for brush types not handled here. For linear
    /// gradients it uses the first linear colour, falling back to the first interpolation colour
    /// when both linear colours are empty or fully transparent.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float alpha = 1f;

        if (solidBrush != null)
        {
            alpha = solidBrush.Color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor first = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor second = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null)
            {
                first = colors[0];
                second = colors[1];
            }

            if ((first.IsEmpty && second.IsEmpty) || (first.A == 0 && second.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                first = blend.Colors[0];
            }
            alpha = first.A / 255f;
        }
        return alpha;
    }

    /// <summary>
    /// Handlers are called only when the element asks for page events, and may cancel the page or
    /// change its bounds and start row.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF pageBounds, ref int startRow)
    {
        bool cancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(pageBounds, page, startRow);
            Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            pageBounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int endRow = state.endRowIndex;
            // endRowIndex points past the last finished row, so rows 0 to 9 finished give 10 and
            // report 9; a split row keeps its own index.
            if (rowRemainder == null)
            {
                endRow--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.startRowIndex, endRow);
            Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when the table has no begin-row handlers, which LayoutRow treats as no changes.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int row, PdfCellStyle style)
    {
        BeginRowLayoutEventArgs args = null;
        if (Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(row, style);
            Table.OnBeginRowLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns the handler's cancel flag, or false when the table raises no end-row events.
    /// </summary>
    private bool RaiseEndRowLayout(int row, bool layoutCompleted, RectangleF bounds)
    {
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(row, layoutCompleted, bounds);
            Table.OnEndRowLayout(args);
            return args.Cancel;
        }
        return false;
    }

    /// <summary>
    /// Returns null when cell events are off, so the cell is drawn.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayoutEvent(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF rect, string text)
    {
        if (Table.RaiseBeginCellLayout)
        {
            BeginCellLayoutEventArgs args = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, rect, text);
            Table.OnBeginCellLayout(args);
            return args;
        }
        return null;
    }

    private void RaiseEndCellLayoutEvent(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF rect, string text)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, rect, text);
            Table.OnEndCellLayout(args);
        }
    }

    #endregion

    private partial class RowLayoutState
    {
        public RowLayoutState()
        {
        }
    }
}
