/*
 * Lays out a table's rows of text onto one or more PDF pages, or onto a bare canvas, and draws
 * each cell's background, border and text. LayoutTable checks the column range and computes column
 * widths once. It then loops over pages: each page raises a begin-page event, LayoutOnPage draws
 * header rows and then data rows until the page fills, and an end-page event may cancel. Otherwise
 * a new page is made and layout resumes at the row where the last page stopped. Fields hold state
 * shared across calls: pendingRowTexts carries the unfitted text of a split row, and spanMap holds
 * the current row's column spans. LayoutInBounds must store the canvas first, because LayoutTable
 * falls back to it when no page is given.
 */
#pragma warning disable 1591

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal class PdfGridLayouter : LayoutEngine3
{
    /// <summary>
    /// Leftover text, one entry per column, of a row that was cut off by the page bottom. While
    /// non-null, GetRowTexts returns it instead of fetching a new row, so the next page continues
    /// that row.
    /// </summary>
    private string[] pendingRowTexts;
    /// <summary>
    /// Measure results of the most recently measured row, handed on in the layout result.
    /// </summary>
    private PdfStringLayoutResult[] latestResults;
    /// <summary>
    /// Widths of the columns from startColumn to endColumn. They are computed once per LayoutTable
    /// call and reused on every page.
    /// </summary>
    private float[] columnWidths;
    private PdfPageBase currentPage;
    private SizeF currentPageSize;
    private PdfCanvas currentCanvas;
    private RectangleF currentBounds;
    private float cellSpacing;
    /// <summary>
    /// Column span counts for the row being laid out, reset at the start of each LayoutRow. After
    /// NormalizeSpanMap or GetCellWidth, -1 marks a column covered by a span to its left.
    /// </summary>
    private int[] spanMap;
    /// <summary>
    /// Row that MeasureRow has already pushed whole to a new page. It starts at -2 so no real row
    /// matches, and the header row uses -1.
    /// </summary>
    private int previousRowIndex;
    /// <summary>
    /// Inclusive column range that is rendered; every row's texts are sliced to it.
    /// </summary>
    private int startColumn;
    private int endColumn;

    public PdfTable Table
    {
        get
        {
            return Widget() as PdfTable;
        }
    }

    internal PdfGridLayouter(PdfTable table)
        : base(table) { }

    /// <summary>
    /// Zero-size bounds: LayoutTable later sets the width to the page or canvas width minus X, and
    /// LayoutOnPage fills in the height only when a page exists.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        #region Validation
        if (canvas == null)
            throw new System.ArgumentNullException("");
        #endregion

        // Only Bounds is set here, so Format stays null. That makes LayoutOnPage treat the layout
        // as one page.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;

        this.currentCanvas = canvas;
        LayoutCore(param);
    }

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        #region Parameter Validation

        if (param == null)
            throw new ArgumentNullException("");

        // A plain text layout format is wrapped so its column range can be read; a null format
        // keeps the ranges left over from earlier calls.
        PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            this.startColumn = format.StartColumnIndex;
            this.endColumn = format.EndColumnIndex;
        }

        // An end index of 0 means through the last column: with 4 columns, start 0 and end 0
        // become 0..3.
        if (endColumn == 0)
            endColumn = Table.Columns.Count - 1;
        if (endColumn < startColumn)
            throw new PdfTableException("");

        int count = Table.Columns.Count;
        if (startColumn < 0 || startColumn >= count
            || endColumn >= count || endColumn - startColumn > count)
            throw new PdfTableException("");

        #endregion

        // Resets per-call state so that a split row or a pushed row from an earlier layout does
        // not leak into this one.
        this.previousRowIndex = -2;
        this.pendingRowTexts = null;
        this.latestResults = null;
        this.currentPage = param.Page;

        this.currentPageSize = (currentPage != null)
            ? currentPage.GetClientSize() : currentCanvas.ClientSize;

        this.currentBounds = param.Bounds;

        PdfTableLayoutResult result = null;
        RowLayoutState lay = null;

        if (format != null && param.Format.UsePaginateBounds)
            this.currentBounds = GetPageBounds(param);
        #region Validation
        // A missing width is taken as the rest of the page: page width 595 and X 50 give width
        // 545. An X past the page edge throws.
        if (currentBounds.Width <= 0)
        {
            float newWidth = currentPageSize.Width - currentBounds.X;
            if (newWidth < 0)
                throw new PdfTableException("");
            currentBounds.Width = newWidth;
        }
        #endregion
        param.Bounds = currentBounds;
        PdfTableStyle style = Table.Style;
        this.cellSpacing = style.CellSpacing;

        // When header rows are part of the data rows, data starts after them: HeaderRowCount 2
        // means the first data row is 2.
        int rowIndex = 0;
        if (style.HeaderSource == PdfHeaderSource.Rows)
            rowIndex = style.HeaderRowCount;

        // Widths come from the first page's bounds only; later pages reuse them.
        this.columnWidths = GetColumnWidths(param.Bounds);

        bool isFirst = true;
        while (true)
        {
            // A begin-page handler may move the bounds or change the starting row before this page
            // is drawn.
            bool cancel = RaiseBeginPageLayout(
                this.currentPage, ref currentBounds, ref rowIndex);

            if (!cancel)
            {
                lay = LayoutOnPage(rowIndex, param, isFirst);

                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(lay);
                cancel = (endArgs != null) ? endArgs.Cancel : false;
            }

            if (cancel || lay.finished)
                break;

            // The next page continues at lastRowIndex, which is either the next unstarted row or a
            // row left with pending text.
            this.currentPage = CreatePages(this.currentPage);
            currentPageSize = (currentPage != null)
                ? currentPage.GetClientSize() : currentCanvas.ClientSize;
            isFirst = false;
            rowIndex = lay.lastRowIndex;
            currentBounds = GetPageBounds(param);
            // A zero height from GetPageBounds resets Y to 0, so LayoutOnPage then uses the whole
            // page height from the top.
            if (currentBounds.Height == 0)
            {
                currentBounds.Y = 0;
            }
        }

        result = GetLayoutResult(lay);

        return result;
    }

    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout layout)
    {
        if (layout == null)
            return null;
        return layout as PdfTableLayoutFormat
            ?? new PdfTableLayoutFormat(layout);
    }

    /// <summary>
    /// Without a state, the current page and empty bounds are used.
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(RowLayoutState state)
    {
        PdfPageBase page = (state != null)
            ? state.page : this.currentPage;

        RectangleF bounds = (state != null)
            ? state.bounds : RectangleF.Empty;

        return new PdfTableLayoutResult(
            page, bounds, state.lastRowIndex, this.latestResults);
    }

    /// <summary>
    /// Draws the header, if any, and then rows from startRowIndex until the rows run out or the
    /// page fills. It then draws the outer border and returns the consumed bounds and the row to
    /// resume from.
    /// </summary>
    private RowLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool isFirstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = currentBounds;
        // Zero height means to the page bottom, but only on a page. On a bare canvas the height
        // stays 0 and MeasureRow does not clip to it.
        if (bounds.Height == 0 && currentPage != null)
            bounds.Height = currentPageSize.Height - bounds.Y;

        RectangleF originalBounds = bounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
            bounds = AdjustBounds(bounds, borderPen, style.BorderOverlapStyle);

        // Spacing is reserved at the right and bottom edges, and each row adds spacing above
        // itself in the loop.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0f;
        RowLayoutState lay = new RowLayoutState();
        bool cannotFit = false;

        // The header is drawn on the first page, or on every page when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (isFirstPage || style.RepeatHeader);
        bool headerFromColumns = !(style.HeaderSource == PdfHeaderSource.Rows);
        int headerRowCount = style.HeaderRowCount;

        // Headers taken from rows are drawn by restarting at row 0 and running until
        // HeaderRowCount. A count of 0 turns the header off.
        if (drawHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
                rowIndex = 0;
            else
                drawHeader = false;
        }

        // The split row's pending text is put aside so header rows are fetched fresh, and it is
        // restored once the header is done.
        string[] savedRowTexts = pendingRowTexts;
        if (drawHeader)
            pendingRowTexts = null;

        PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;

        while (true)
        {
            string[] rowTexts = null;
            if (drawHeader && headerFromColumns)
            {
                // The column header row uses index -1. If it yields no texts, the header is
                // dropped and normal rows resume at startRowIndex.
                rowIndex = -1;
                rowTexts = Table.astb();
                if (rowTexts == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    pendingRowTexts = savedRowTexts;
                    continue;
                }
                rowTexts = SliceColumns(rowTexts);
            }
            else
                rowTexts = GetRowTexts(rowIndex, param);

            bool stop = rowTexts == null;
            if (rowTexts == null)
            {
                lay.finished = true;
            }
            else
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                bool pageFull = LayoutRow(param, ref rowIndex, rowTexts, bounds,
                    out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= pageFull;
                // A row that gets no height while being the first row of the page, or a header
                // row, cannot fit even on a fresh page. This ends the loop and throws below,
                // instead of creating pages forever.
                cannotFit |= rowHeight <= 0
                    && (startRowIndex == rowIndex || drawHeader);
                stop |= cannotFit;
            }

            if (stop)
                break;

            // The header ends after the single column-header row, or once row headers reach
            // HeaderRowCount. Example: count 2 and startRowIndex 7 draw rows 0 and 1, after which
            // rowIndex is reset to 7.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                pendingRowTexts = savedRowTexts;
            }
        }

        // Adds the trailing spacing and the bottom border so the reported height covers everything
        // drawn.
        if (rowHeight > 0)
            bounds.Y += cellSpacing;
        if (borderPen != null)
            bounds.Y += borderPen.Width;

        lay.page = currentPage;
        lay.firstRowIndex = startRowIndex;
        lay.lastRowIndex = rowIndex;
        lay.bounds = originalBounds;
        lay.bounds.Height = bounds.Y - originalBounds.Y;

        // The outer border rectangle is derived from the consumed area. With Overlap, half the pen
        // width is removed from the bottom first.
        RectangleF borderBounds = lay.bounds;
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                borderBounds.Height -= borderPen.Width / 2f;
            borderBounds = AdjustBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The outer border is drawn only when it ends above the page's client height.
        if (borderPen != null && borderBounds.Bottom < currentPageSize.Height)
        {
            PdfRGBColor color = borderPen.Color;
            float alpha = color.Alpha / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }

        // With no format, or with OnePage layout, the table finishes after this page even if rows
        // remain.
        bool onePage = (param.Format == null)
            ? true : param.Format.Layout == PdfLayoutType.OnePage;
        lay.finished |= onePage;

        // Throws when nothing fits, or when a header row was still split at the page end.
        if (cannotFit || (pendingRowTexts != null && drawHeader))
            throw new PdfTableException("");

        return lay;
    }

    /// <summary>
    /// Returns the whole array when both ends are 0; otherwise it copies the inclusive range. Start
    /// 1 and end 3 give a 3-element array taken from index 1.
    /// </summary>
    private string[] SliceColumns(string[] texts)
    {
        if (texts != null)
        {
            if (this.startColumn == 0 && this.endColumn == 0)
                return texts;
            else
            {
                int len = this.endColumn - this.startColumn + 1;
                string[] strs = new string[len];
                System.Array.Copy(texts, startColumn, strs, 0, len);
                return strs;
            }
        }

        return texts;
    }

    /// <summary>
    /// Inside moves each edge in by the full pen width, and Overlap by half of it. With pen 2 and
    /// rect (0,0,100,50), Inside gives (2,2,96,46) and Overlap gives (1,1,98,48). A null pen leaves
    /// the bounds unchanged, and other styles throw.
    /// </summary>
    private static RectangleF AdjustBounds(
        RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        float width;
        if (pen != null)
        {
            width = pen.Width;
            switch (overlapStyle)
            {
                case PdfBorderOverlapStyle.Inside:
                    float value = width * 2;
                    bounds.X += width;
                    bounds.Y += width;
                    bounds.Width -= value;
                    bounds.Height -= value;
                    break;
                case PdfBorderOverlapStyle.Overlap:
                    float widthD2 = width / 2;
                    bounds.X += widthD2;
                    bounds.Y += widthD2;
                    bounds.Width -= width;
                    bounds.Height -= width;
                    break;
                default:
                    throw new ArgumentException("");
            }
        }

        return bounds;
    }

    /// <summary>
    /// Measures and draws one row and returns true when the row did not finish on this page.
    /// rowIndex advances only when every cell's text was fully drawn. If text is left over, it
    /// becomes pendingRowTexts.
    /// </summary>
    private bool LayoutRow(
        PdfLayoutParams param, ref int rowIndex, string[] texts,
        RectangleF bounds, out float height,
        bool isHeader, out bool cancel)
    {
        int columnCount = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle style = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, style);
        bool skipRow = false;
        spanMap = null;
        height = 0f;

        // A begin-row handler may cancel, skip the row, set column spans, replace the cell style
        // or require a minimal height.
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            spanMap = rowArgs.ColumnSpanMap;
            style = rowArgs.CellStyle;
            NormalizeSpanMap();
            height = System.Math.Max(rowArgs.MinimalHeight, height);
        }
        else
            cancel = false;

        if (!cancel)
        {
            // A measured height of 0, when the row was pushed to the next page or had no room,
            // replaces any handler minimal height, so nothing is drawn here.
            float measured = MeasureRow(param, rowIndex, texts, bounds, out results, style);
            if (measured > 0)
                height = System.Math.Max(measured, height);
            else
                height = measured;
            latestResults = results;
        }

        // Nothing is drawn. The row counts as unfinished if a cell has leftover text, if there are
        // no results because layout was cancelled, or if the cursor is already at or past the page
        // bottom.
        if (height <= 0 || cancel)
        {
            bool result = HasRemainder(results);
            result |= (currentPageSize.Height - bounds.Y) <= 0;
            return result;
        }

        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row that would cross the page bottom is not drawn at all; rowIndex stays put, so the
        // row is retried on the next page. This check applies only to pages.
        if (bottom > currentPageSize.Height && currentPage != null)
            return true;

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
        int skippedCells = 0;

        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            // Covered columns get no spacing or cell events and do not advance X. Their width is
            // already included in the spanning cell through GetCellWidth.
            for (int i = 0; i < columnCount; ++i)
            {
                cellBounds.Width = GetCellWidth(i);
                bool spanned = spanMap != null && spanMap[i] < 0;
                string text = texts[i];
                bool skipCell = false;

                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellArgs =
                        RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
                    if (cellArgs != null)
                        skipCell = cellArgs.Skip;
                    if (skipCell)
                        ++skippedCells;
                }

                PdfStringLayoutResult cellResult = results[i];
                if (!skipRow && !skipCell)
                {
                    bool ignoreColumnFormat = (rowArgs != null) ? rowArgs.IgnoreColumnFormat : false;
                    if (isHeader && isHeaderStyle)
                        ignoreColumnFormat = true;
                    cellResult = DrawCell(cellResult, cellBounds, rowIndex, i, style, ignoreColumnFormat);
                }

                if (!spanned)
                    RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, text);

                // Each cell's leftover text overwrites its entry, so texts becomes the pending row
                // for the next page.
                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;
                texts[i] = remainder;

                if (!spanned)
                    cellBounds.X += cellBounds.Width;
            }

            // When handlers skip every cell, the row takes no vertical space.
            if (skippedCells == columnCount)
                height = 0f;
        }

        if (hasRemainder)
        {
            pendingRowTexts = texts;
        }
        else
        {
            pendingRowTexts = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row event sees the advanced index when the row is complete. Its cancel result
        // goes back to LayoutOnPage through the out parameter.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Expands span counts in place. For example, [3,1,1,2,1] becomes [3,-1,-1,2,-1]. Values 0 and
    /// 1 mean a single column, spans past the end are clipped, and a negative value from a handler
    /// throws.
    /// </summary>
    private void NormalizeSpanMap()
    {
        if (spanMap == null)
            return;

        int length = spanMap.Length;
        int index = 0;
        while (index < length)
        {
            int span = spanMap[index];

            if (span > 1)
            {
                int end = span + index;
                ++index;
                while (index < end && index < length)
                {
                    spanMap[index] = -1;
                    ++index;
                }
            }
            else if (span < 0)
                throw new PdfTableException("");
            else
                ++index;
        }
    }

    /// <summary>
    /// Null results, as when the row was cancelled before measuring, count as unfinished.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results != null)
        {
            PdfStringLayoutResult result;
            int index = 0;
            while (index < results.Length)
            {
                result = results[index];
                if (result.Remainder != null && result.Remainder != string.Empty)
                    return true;
                ++index;
            }
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Lays out each cell's text within the room left on the page, minus border and padding. It
    /// returns the tallest cell plus padding and border. It returns 0 when the row must move whole
    /// to the next page or when nothing fits.
    /// </summary>
    private float MeasureRow(
        PdfLayoutParams param,
        int rowIndex, string[] texts, RectangleF bounds,
        out PdfStringLayoutResult[] results,
        PdfCellStyle style)
    {
        int len = texts.Length;
        float height = 0;
        if (currentPage != null)
            height = System.Math.Min(currentPageSize.Height - bounds.Y, bounds.Height);

        // On a bare canvas the available height is 0, and then each cell is measured without a
        // height limit.
        SizeF size = new SizeF(columnWidths[0], height);
        float border = style.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle
            == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Overlapping borders take one pen width and inside borders two, and padding is taken from
        // both sides. Border 1 with Overlap and padding 2 turn 100 into 95.
        size.Height = Shrink(size.Height, border, overlap);
        if (padding > 0)
            size.Height = Shrink(size.Height, padding, false);

        results = new PdfStringLayoutResult[len];
        PdfColumnCollection cols = Table.Columns;

        for (int i = 0; i < len; ++i)
        {
            PdfStringLayoutResult lay = null;
            if (spanMap != null && spanMap[i] < 0)
            {
                lay = new PdfStringLayoutResult();
                lay.measuredSize = SizeF.Empty;
            }
            else
            {
                string text = texts[i];
                size.Width = GetCellWidth(i);
                size.Width = Shrink(size.Width, border, overlap);
                if (padding > 0)
                    size.Width = Shrink(size.Width, padding, false);

                if (text == null)
                    text = string.Empty;

                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat sf = cols[i].StringFormat;
                if (sf == null)
                    sf = style.StringFormat;
                lay = layouter.Layout(text, style.Font, sf, size);

                // With a FitElement break, or when the table may not cross pages, any overflowing
                // cell moves the whole row to the next page. Without a format and with crossing
                // allowed, the row is split instead.
                bool moveToNextPage = (param.Format != null)
                    ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                string remainder = lay.Remainder;
                if (!Table.AllowCrossPages)
                    moveToNextPage = !string.IsNullOrEmpty(remainder);
                else
                    moveToNextPage &= !string.IsNullOrEmpty(remainder);

                // A row is pushed only once. On the next page previousRowIndex matches, so it is
                // split there rather than moved again. Pushing sets every cell's full text as
                // remainder and stops measuring.
                if (moveToNextPage && previousRowIndex != rowIndex)
                {
                    ResetResults(results, len, texts);
                    previousRowIndex = rowIndex;
                    height = 0f;
                    break;
                }

                // With no vertical space on a page, the whole text becomes remainder.
                if (size.Height <= 0 && currentPage != null)
                {
                    lay = new PdfStringLayoutResult();
                    lay.remainder = text;
                    lay.measuredSize = SizeF.Empty;
                }
                else
                {
                    SizeF actual = lay.ActualSize;
                    height = System.Math.Max(actual.Height, height);
                }
            }

            results[i] = lay;
        }

        // Padding and border are added back, after clipping to the bounds on pages. A tallest cell
        // of 20 with padding 2 and an overlapped border of 1 gives 20 + 4 + 1 = 25.
        if (height > 0)
        {
            if (currentPage != null)
                height = System.Math.Min(bounds.Height, height);
            if (padding > 0)
                height = Shrink(height, -padding, false);
            height = Shrink(height, -border, overlap);
        }

        return height;
    }

    /// <summary>
    /// Turns every cell into an unmeasured result whose remainder is its full text.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] texts)
    {
        for (int i = 0; i < count; ++i)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.remainder = texts[i];
            result.measuredSize = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// A spanning cell's width is the sum of its columns plus the spacing between them. Widths
    /// [50,60,70] with span 2 at column 0 and spacing 5 give 115. Covered columns are also marked
    /// -1 here. Spans apply only when the map length matches the column count.
    /// </summary>
    private float GetCellWidth(int columnIndex)
    {
        float width = columnWidths[columnIndex];
        if (spanMap == null || spanMap.Length != columnWidths.Length)
            return width;

        int span = spanMap[columnIndex];
        if (span <= 1)
            return width;

        int length = spanMap.Length;
        int end = span + columnIndex;
        float spacing = Table.Style.CellSpacing;
        for (int i = columnIndex + 1; i < end && i < length; ++i)
        {
            width += columnWidths[i] + spacing;
            spanMap[i] = -1;
        }

        return width;
    }

    /// <summary>
    /// Once subtracts the amount, otherwise twice; the result never drops below 0. A negative
    /// amount grows the value.
    /// </summary>
    private static float Shrink(float value, float amount, bool once)
    {
        if (once)
            value -= amount;
        else
            value -= amount * 2;

        if (value < 0)
            value = 0;

        return value;
    }

    #region Private Method, Draw & Build String

    /// <summary>
    /// Fills the cell background, strokes its border and writes the text inside border and padding.
    /// Covered columns draw nothing and return an empty result with no remainder.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds,
        int rowIndex, int columnIndex, PdfCellStyle style, bool ignoreColumnFormat)
    {
        #region Background/Layout Parameter

        PdfCanvas c;
        if (currentPage != null)
            c = currentPage.Canvas;
        else
            c = currentCanvas;

        bool flag;
        flag = Table.Style.BorderOverlapStyle
            == PdfBorderOverlapStyle.Overlap;

        float padding;
        padding = Table.Style.CellPadding;

        PdfPen border;
        PdfBrush backBrush;
        PdfStringFormat sf;

        border = style.BorderPen;
        backBrush = style.BackgroundBrush;

        if (spanMap != null && spanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        #endregion

        // Without Overlap, the drawn rectangle is moved in by half a pen so the stroke stays
        // within the cell.
        if (!flag)
            bounds = AdjustBounds(bounds, border, PdfBorderOverlapStyle.Overlap);

        if (backBrush != null)
        {
            float fillAlpha = GetBrushAlpha(backBrush);
            c.Save();
            c.SetTransparency(fillAlpha);
            c.DrawRectangle(null, backBrush, bounds);
            c.Restore();
        }
        if (border != null)
        {
            PdfRGBColor borderColor = border.Color;
            float borderAlpha = borderColor.Alpha / 255f;
            c.Save();
            c.SetTransparency(borderAlpha);
            c.DrawRectangle(border, null, bounds);
            c.Restore();
        }

        // The text area is moved in by a further half pen so text clears the stroke; a null border
        // leaves it unchanged.
        bounds = AdjustBounds(bounds, border,
            PdfBorderOverlapStyle.Overlap);

        if (padding > 0)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2;
            bounds.Height -= padding * 2;
        }

        if (result.Empty)
            return result;

        PdfColumn column = Table.Columns[columnIndex];
        // Header rows in header style ignore the column's format. Any missing format falls back to
        // the cell style's format.
        if (ignoreColumnFormat)
            sf = style.StringFormat;
        else
            sf = column.StringFormat;
        if (sf == null)
            sf = style.StringFormat;

        RectangleF marginRect = bounds;
        // When the cell has no width or height, the rectangle that c.btx gives for the measured
        // text size is used in that dimension.
        RectangleF textRect = c.btx(result.ActualSize, marginRect.X, marginRect.Y, sf);

        if (marginRect.Width <= 0)
        {
            marginRect.X = textRect.X;
            marginRect.Width = textRect.Width;
        }
        if (marginRect.Height <= 0)
        {
            marginRect.Y = textRect.Y;
            marginRect.Height = textRect.Height;
        }

        c.btx(result, style.Font,
            style.TextPen, style.TextBrush,
            marginRect, sf);

        return result;
    }

    /// <summary>
    /// Odd rows use AlternateStyle and even rows DefaultStyle: row 3 is alternate and row 4
    /// default. A missing style falls back to DefaultStyle and clears the header flag, so column
    /// formats apply again.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfTableStyle ts = Table.Style;
        PdfCellStyle style;
        isHeaderStyle = false;

        if (isHeader)
        {
            style = ts.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 0x01) > 0)
        {
            style = ts.AlternateStyle;
        }
        else
            style = ts.DefaultStyle;

        if (style == null)
        {
            style = ts.DefaultStyle;
            isHeaderStyle = false;
        }

        return style;
    }

    private float[] GetColumnWidths(RectangleF bounds)
    {
        #region Prepare

        // Number of rendered columns in the inclusive range.
        int len = endColumn - startColumn + 1;

        float borderWidth, realWidth;
        PdfTableStyle ps = Table.Style;
        PdfPen bw = ps.BorderPen;

        if (bw != null)
            borderWidth = bw.Width;
        else
            borderWidth = 0;

        // Inside borders use up the pen width on both sides.
        if (ps.BorderOverlapStyle
            == PdfBorderOverlapStyle.Inside)
            borderWidth *= 2;

        #endregion

        // Spacing sits before every column and after the last one. Width 500, 3 columns, spacing 2
        // and an inside pen of 1 give 500 - 8 - 2 = 490.
        realWidth =
            bounds.Width
            - ps.CellSpacing * (len + 1)
            - borderWidth;

        return Table.Columns.asue(
            realWidth, startColumn, endColumn);
    }

    /// <summary>
    /// Pending text of a split row comes first. The index is passed by reference to Table.asta, but
    /// any change it makes stays inside this method.
    /// </summary>
    private string[] GetRowTexts(
        int rowIndex, PdfLayoutParams param)
    {
        if (pendingRowTexts != null)
            return pendingRowTexts;

        string[] buffer = Table.asta(ref rowIndex);
        return this.SliceColumns(buffer);
    }

    /// <summary>
    /// Solid brushes give their color alpha, and other brush types are treated as opaque. Gradients
    /// use the first linear color, or the first blend color when both linear colors are empty or
    /// fully transparent.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float alpha = 1.0f;

        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            alpha = color.Alpha / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor first = new PdfRGBColor(0, 0, 0);
            PdfRGBColor second = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null)
            {
                first = colors[0];
                second = colors[1];
            }

            if ((first.IsEmpty && second.IsEmpty)
                || (first.Alpha == 0 && second.Alpha == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                first = blend.Colors[0];
            }

            alpha = first.Alpha / 255f;
        }

        return alpha;
    }

    /// <summary>
    /// Only runs when the widget enables the event. The handler may cancel, move the bounds or
    /// change the starting row.
    /// </summary>
    private bool RaiseBeginPageLayout(
        PdfPageBase page,
        ref RectangleF bounds,
        ref int rowIndex)
    {
        bool cancel = false;

        if (Widget().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args =
                new LightTableBeginPageLayoutEventArgs(
                bounds, page, rowIndex);

            Widget().bif(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            rowIndex = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// With no pending text, lastRowIndex already points past the last finished row, so one is
    /// subtracted. If rows 5 to 9 were completed, lastRowIndex is 10 and 9 is reported. A split row
    /// is reported as itself.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;

        if (Widget().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int lastRowIndex = state.lastRowIndex;
            if (this.pendingRowTexts == null)
                lastRowIndex--;

            args = new LightTableEndPageLayoutEventArgs(
                result, state.firstRowIndex, lastRowIndex);

            Widget().bif(args);
        }

        return args;
    }

    /// <summary>
    /// Returns null when the table does not raise the event, and callers then keep their defaults.
    /// </summary>
    private BeginRowLayoutEventArgs
        RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;

        if (Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.asta(args);
        }

        return args;
    }

    /// <summary>
    /// Returns whether the handler asked to cancel; false when the event is off.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;

        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(
                rowIndex, completed, bounds);
            Table.asta(args);
            cancel = args.Cancel;
        }

        return cancel;
    }

    /// <summary>
    /// The returned args carry the handler's Skip choice for this cell.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(
        PdfCanvas canvas, int rowIndex,
        int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;

        if (Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(
                canvas, rowIndex, cellIndex, bounds, value);
            Table.asta(args);
        }

        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex,
        int cellIndex, RectangleF bounds, string value)
    {
        if (!Table.RaiseEndCellLayout)
            return;

        EndCellLayoutEventArgs args;
        args = new EndCellLayoutEventArgs(canvas,
            rowIndex, cellIndex, bounds, value);
        Table.asta(args);
    }

    #endregion

    /// <summary>
    /// Result of one page: the page, the consumed bounds, the first row and the row to resume from.
    /// </summary>
    private class RowLayoutState
    {
        internal PdfPageBase page;
        internal RectangleF bounds;
        /// <summary>
        /// Set when the rows ran out, or when the layout type allows only one page.
        /// </summary>
        internal bool finished;
        internal int firstRowIndex;
        /// <summary>
        /// Next row to draw, or the row left with pending text.
        /// </summary>
        internal int lastRowIndex;
    }
}
