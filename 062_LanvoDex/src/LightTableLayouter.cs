/*
 * Lays out a table's rows as text cells on a canvas or a chain of pages, splitting rows whose text
 * runs past the page bottom and carrying the leftover text to the next page. LayoutInternal checks
 * the column range, fixes the bounds and column widths once, then calls LayoutOnPage once per page
 * until the returned state is flagged Overflowed or an event cancels. LayoutOnPage draws any
 * header rows and then the body rows through LayoutRow, which measures cells with LayoutCells and
 * draws them with ProcessCell. Fields carry state between these calls: remainingCells holds a
 * split row's leftover text, columnSpanMap marks spanned columns of the current row, and
 * movedRowIndex remembers a row already pushed to a fresh page. Event hooks on the element and the
 * table let handlers cancel, skip, restyle or reposition pages, rows and cells.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// The fields carry state between the methods of one layout run; LayoutInternal resets
/// movedRowIndex, remainingCells and layoutResults at the start of each run.
/// </summary>
internal class LightTableLayouter : ElementLayouter
{
    /// <summary>
    /// Leftover text of a row split at the page bottom, one entry per column; while it is non-null,
    /// GetCells returns it instead of fetching the next row.
    /// </summary>
    private string[] remainingCells;
    /// <summary>
    /// Per-column string layout results of the last row measured; GetResult passes them on to the
    /// caller.
    /// </summary>
    private PdfStringLayoutResult[] layoutResults;
    /// <summary>
    /// Widths of the columns startColumn..endColumn, computed once from the first page's bounds and
    /// reused on later pages.
    /// </summary>
    private float[] columnWidths;
    private PdfPageBase currentPage;
    private SizeF pageSize;
    private PdfCanvas canvas;
    private RectangleF currentBounds;
    private float cellSpacing;
    /// <summary>
    /// Span map for the current row, set only by the row event: a value above 1 spans that many
    /// columns, and -1 marks a column covered by a span to its left.
    /// </summary>
    private int[] columnSpanMap;
    /// <summary>
    /// Row already pushed once to a fresh page by the FitElement rule in LayoutCells; -2 matches no
    /// row, not even the -1 used for a caption header.
    /// </summary>
    private int movedRowIndex;
    /// <summary>
    /// Inclusive range of columns to lay out; LayoutInternal reads an end index of 0 as the last
    /// column.
    /// </summary>
    private int startColumn;
    private int endColumn;

    public PdfTable Table
    {
        // Null when the element is not a PdfTable.
        get { return base.GetElement() as PdfTable; }
    }

    internal LightTableLayouter(PdfTable element)
        : base(element)
    {
    }

    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        // A zero size makes LayoutInternal fill the width up to the right edge; with no page, the
        // height stays 0 and row heights are not capped by the canvas.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInCanvas(canvas, bounds);
    }

    public void LayoutInCanvas(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("page");
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // With no page in the params, every drawing call falls back to this canvas.
        this.canvas = canvas;

        Layout(param);
    }

    protected override PdfLayoutResult LayoutInternal(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("PdfCanvas");
        PdfTableLayoutFormat format = GetFormat(param.Format);
        if (format != null)
        {
            // Without a format, startColumn keeps its current value and endColumn is settled
            // below.
            startColumn = format.StartColumnIndex;
            endColumn = format.EndColumnIndex;
        }
        // For example, with 5 columns an end index of 0 becomes 4.
        if (endColumn == 0)
            endColumn = Table.Columns.Count - 1;
        if (endColumn < startColumn)
            throw new PdfTableException("ERR_TBL_ENTRY");
        int count = Table.Columns.Count;
        // The range must lie inside the table; e.g. start 2 and end 6 with 5 columns throws.
        if (startColumn < 0 || startColumn >= count || endColumn >= count || endColumn - startColumn > count)
            throw new PdfTableException("ERR_TBL_ENTRY");
        movedRowIndex = -2;
        remainingCells = null;
        layoutResults = null;
        currentPage = param.Page;
        // Page client size when laying out on a page, otherwise the canvas client size; it limits
        // widths here and heights in LayoutOnPage and LayoutRow.
        pageSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
        currentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        LayoutState current = null;
        if (format != null && param.Format.UsePaginateBounds)
            currentBounds = GetPaginateBounds(param);
        // A missing width is filled up to the right edge: page width 600 and X 50 give 550; an X
        // past the edge throws.
        if (currentBounds.Width <= 0)
        {
            float width = pageSize.Width - currentBounds.X;
            if (width < 0)
                throw new PdfTableException("ERR_TBL_ENTRY");
            currentBounds.Width = width;
        }
        param.Bounds = currentBounds;

        PdfTableStyle style = Table.Style;
        cellSpacing = style.CellSpacing;
        int startRow;
        // Header rows taken from the table's rows come first, so the body starts after them: a
        // HeaderRowCount of 2 makes row 2 the first body row.
        if (style.HeaderSource == PdfHeaderSource.Rows)
            startRow = style.HeaderRowCount;
        else
            startRow = 0;
        // Computed once, so later pages with other bounds keep the first page's column widths.
        columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // A handler may cancel the page, move its bounds or change the row it starts from.
            bool cancel = OnBeginPageLayout(currentPage, ref currentBounds, ref startRow);
            if (!cancel)
            {
                current = LayoutOnPage(startRow, param, firstPage);
                LightTableEndPageLayoutEventArgs e = OnEndPageLayout(current);
                cancel = e != null && e.Cancel;
            }
            // When the page is canceled before LayoutOnPage runs, current is still null, but the
            // short-circuit keeps it from being read and GetResult copes with a null state.
            if (cancel || current.Overflowed)
                break;
            currentPage = GetNextPage(currentPage);
            pageSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
            firstPage = false;
            // ColumnIndex carries the next row to lay out; a split row keeps its index, and its
            // leftover text stays in remainingCells.
            startRow = current.ColumnIndex;
            currentBounds = GetPaginateBounds(param);
            // A zero-height region from the paginate bounds restarts the table at the top of the
            // next page.
            if (currentBounds.Height == 0)
                currentBounds.Y = 0;
        }
        result = GetResult(current);
        return result;
    }

    private PdfTableLayoutFormat GetFormat(PdfTextLayout format)
    {
        // Any other layout format is wrapped in a table format, so its settings carry over; a null
        // format stays null.
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        if (format != null && tableFormat == null)
            tableFormat = new PdfTableLayoutFormat(format);
        return tableFormat;
    }

    private PdfTableLayoutResult GetResult(LayoutState state)
    {
        // A null state yields the current page, empty bounds and row 0.
        PdfPageBase page = state != null ? state.Page : currentPage;
        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        int lastRow = state != null ? state.ColumnIndex : 0;
        return new PdfTableLayoutResult(page, bounds, lastRow, layoutResults);
    }

    /// <summary>
    /// Lays out header rows, then body rows, on the current page until the rows run out, a row
    /// splits or doesn't fit, or nothing can be placed, and returns where the next page should
    /// resume.
    /// </summary>
    private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = currentBounds;
        // A zero height on a page stretches the region to the page bottom: page height 800 and Y
        // 100 give 700.
        if (bounds.Height == 0f && currentPage != null)
            bounds.Height = pageSize.Height - bounds.Y;
        RectangleF startBounds = bounds;
        PdfTableStyle style = Table.Style;
        PdfPen border = style.BorderPen;
        if (border != null)
            bounds = GetCellBounds(bounds, border, style.BorderOverlapStyle);
        // Reserves the spacing after the last row and column; each row adds its own spacing above
        // itself below.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0f;
        LayoutState state = new LayoutState();
        bool stalled = false;
        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerCount = style.HeaderRowCount;
        if (drawHeader && !headerFromColumns)
        {
            // Row-sourced header rows sit at indices 0..HeaderRowCount-1, so drawing starts from
            // row 0; a count of 0 means no header.
            if (headerCount > 0)
                rowIndex = 0;
            else
                drawHeader = false;
        }
        // The split row's leftover text is put aside so the header rows fetch their own cells; it
        // is restored when the body starts.
        string[] savedCells = remainingCells;
        if (drawHeader)
            remainingCells = null;
        PdfCanvas g = currentPage != null ? currentPage.Canvas : canvas;
        while (true)
        {
            string[] cells;
            if (drawHeader && headerFromColumns)
            {
                // -1 marks the caption row in styles, events and span handling.
                rowIndex = -1;
                cells = Table.GetColumnCaptions();
                if (cells == null)
                {
                    // With no captions, layout falls straight through to the body rows.
                    drawHeader = false;
                    rowIndex = startRow;
                    remainingCells = savedCells;
                    continue;
                }
                cells = PrepareCellRange(cells);
            }
            else
            {
                cells = GetCells(rowIndex, param);
            }
            // Null cells mean the table has no more rows, which flags Overflowed and ends the page
            // loop in LayoutInternal.
            bool finished = cells == null;
            if (cells == null)
            {
                state.Overflowed = true;
            }
            else
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                // LayoutRow moves rowIndex on only when the row is complete; a row that splits or
                // doesn't fit keeps its index for the next page.
                bool pageDone = LayoutRow(param, ref rowIndex, cells, bounds, out rowHeight, drawHeader, out finished);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                finished |= pageDone;
                // A row that gets no height while it is the page's first row, or while the header
                // is drawn, cannot fit even on a fresh page, so the page stops and the exception
                // below is raised.
                stalled |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
                finished |= stalled;
            }
            if (finished)
                break;
            // Switches from header to body once the header is done: a single caption row, or
            // rowIndex reaching headerCount, e.g. 2 after header rows 0 and 1.
            if (drawHeader && (headerFromColumns || rowIndex >= headerCount))
            {
                drawHeader = false;
                rowIndex = startRow;
                remainingCells = savedCells;
            }
        }
        // Spacing after the last row, matching the spacing reserved at the start.
        if (rowHeight > 0f)
            bounds.Y += cellSpacing;
        if (border != null)
            bounds.Y += border.Width;
        state.Page = currentPage;
        // RowIndex is the first row of this page and ColumnIndex the row the next page resumes
        // from.
        state.RowIndex = startRow;
        state.ColumnIndex = rowIndex;
        state.Bounds = startBounds;
        // Height is the space the table used on this page, measured from where the region started.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        RectangleF tableBounds = state.Bounds;
        if (border != null)
        {
            // The outer border is drawn on a rectangle inset by half the pen width, so the stroke,
            // centered on its path, lies within the used region; Overlap trims the height by a
            // further half width.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                tableBounds.Height -= border.Width / 2f;
            tableBounds = GetCellBounds(tableBounds, border, PdfBorderOverlapStyle.Overlap);
            // The border is drawn only when its bottom lies above the page's bottom edge.
            if (tableBounds.Bottom < pageSize.Height)
            {
                // Maps the 0..255 alpha to 0..1, e.g. 128 gives about 0.5.
                float alpha = border.Color.Alpha / 255f;
                g.Save();
                g.SetTransparency(alpha);
                g.DrawRectangle(border, tableBounds);
                g.Restore();
            }
        }
        // A null format or OnePage layout flags Overflowed, so LayoutInternal stops after this
        // page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Overflowed |= onePage;
        // Raised when nothing could be placed, or when a header row itself had to split.
        if (stalled || (remainingCells != null && drawHeader))
            throw new PdfTableException("The table row cannot be laid out on the page.");
        return state;
    }

    /// <summary>
    /// Copies the cells of startColumn..endColumn into a new array, e.g. start 1 and end 3 copy 3
    /// of 5 cells; when both indices are 0 the input array is returned as is.
    /// </summary>
    private string[] PrepareCellRange(string[] cells)
    {
        string[] result = cells;
        if (cells != null && (startColumn != 0 || endColumn != 0))
        {
            int count = endColumn - startColumn + 1;
            result = new string[count];
            Array.Copy(cells, startColumn, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Shrinks bounds inside a border: with pen width 2, Overlap moves X and Y by 1 and cuts width
    /// and height by 2, while Inside moves them by 2 and cuts by 4. A null pen leaves bounds
    /// unchanged.
    /// </summary>
    private static RectangleF GetCellBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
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
                throw new ArgumentException("Unsupported border overlap style.");
            }
        }
        return bounds;
    }

    /// <summary>
    /// Returns true when the page must end here, because the row split, didn't fit, or nothing was
    /// measured. rowIndex moves on only when the row is complete, and cancel carries the row
    /// handlers' decision.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] cells, RectangleF bounds, out float height, bool drawHeader, out bool cancel)
    {
        int count = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle style = GetStyle(rowIndex, drawHeader, out headerStyle);
        BeginRowLayoutEventArgs args = OnBeginRowLayout(rowIndex, style);
        bool skip = false;
        // The span map lasts one row and comes only from the row event.
        columnSpanMap = null;
        height = 0f;
        if (args != null)
        {
            cancel = args.Cancel;
            skip = args.Skip;
            columnSpanMap = args.ColumnSpanMap;
            style = args.CellStyle;
            NormalizeColumnSpanMap();
            // The handler's minimal height is a floor for the measured row height.
            height = Math.Max(args.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float cellHeight = LayoutCells(param, rowIndex, cells, bounds, out results, style);
            // When nothing was measured, the handler's minimal height is dropped, so the caller
            // sees a zero height.
            if (cellHeight > 0f)
                height = Math.Max(cellHeight, height);
            else
                height = cellHeight;
            layoutResults = results;
        }
        // A canceled or empty row ends the page when any cell has leftover text, when results were
        // never measured, or when no room remains below the row's top.
        if (height <= 0f || cancel)
        {
            bool stop = HasRemainder(results);
            stop |= pageSize.Height - bounds.Y <= 0f;
            return stop;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // The row runs past the page bottom, so nothing is drawn and the unchanged rowIndex makes
        // the row start the next page.
        if (bottom > pageSize.Height && currentPage != null)
            return true;
        bool split = false;
        RectangleF cellBounds = bounds;
        PdfCanvas g = currentPage != null ? currentPage.Canvas : canvas;
        int skippedCells = 0;
        if (skip)
        {
            // A row skipped by its handler draws nothing and takes no height, yet still counts as
            // complete.
            height = 0f;
        }
        else
        {
            for (int column = 0; column < count; column++)
            {
                cellBounds.Width = GetColumnWidth(column);
                // A spanned column gets no spacing, events or X advance; its width is already in
                // the spanning cell through GetColumnWidth.
                bool spanned = columnSpanMap != null && columnSpanMap[column] < 0;
                string value = cells[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = OnBeginCellLayout(g, rowIndex, column, cellBounds, value);
                    if (cellArgs != null)
                        skipCell = cellArgs.Skip;
                    if (skipCell)
                        skippedCells++;
                }
                PdfStringLayoutResult result = results[column];
                if (!skipCell && !result.Empty)
                {
                    // The row handler can ask for the cell style's string format; header rows
                    // drawn in the header style always use it.
                    bool useCellFormat = args != null && args.IgnoreColumnFormat;
                    if (drawHeader && headerStyle)
                        useCellFormat = true;
                    result = ProcessCell(result, cellBounds, rowIndex, column, style, useCellFormat);
                }
                if (!spanned)
                    OnEndCellLayout(g, rowIndex, column, cellBounds, value);
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                    split = true;
                // The cells array is reused to hold each column's leftover text, so it can become
                // remainingCells below.
                cells[column] = remainder;
                if (!spanned)
                    cellBounds.X += cellBounds.Width;
            }
        }
        // When handlers skip every cell, the row takes no height.
        if (skippedCells == count)
            height = 0f;
        if (split)
        {
            // Any column with leftover text keeps the whole row pending; its finished columns are
            // left with empty remainders.
            remainingCells = cells;
        }
        else
        {
            remainingCells = null;
            rowIndex++;
        }
        // The handler receives whether the row finished (not split) and can cancel the rest of the
        // page.
        cancel = OnEndRowLayout(rowIndex, !split, bounds);
        return split;
    }

    /// <summary>
    /// Marks the columns covered by each span as -1: [2,1,1] becomes [2,-1,1] and [3,1,1,1] becomes
    /// [3,-1,-1,1]. A negative value outside any span throws.
    /// </summary>
    private void NormalizeColumnSpanMap()
    {
        if (columnSpanMap == null)
            return;
        int length = columnSpanMap.Length;
        for (int i = 0; i < length; i++)
        {
            int span = columnSpanMap[i];
            if (span > 1)
            {
                int end = span + i;
                for (i++; i < end && i < length; i++)
                    columnSpanMap[i] = -1;
                // Steps back one so the outer loop's increment lands on the first column after the
                // span.
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException("Invalid column span.");
            }
        }
    }

    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        // Results that were never measured count as leftover text, so the page ends.
        if (results == null)
            return true;
        for (int index = 0; index < results.Length; index++)
        {
            PdfStringLayoutResult result = results[index];
            if (result.Remainder != null && result.Remainder != string.Empty)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Measures each cell's text in its column width and returns the row height, including padding
    /// and border, or 0 when the row is pushed to the next page.
    /// </summary>
    private float LayoutCells(PdfLayoutParams param, int rowIndex, string[] cells, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle style)
    {
        int len = cells.Length;
        float height = 0f;
        // On a page, text may use at most the room left on the page or in the bounds, whichever is
        // less; without a page the limit is 0 and results are kept whatever it is.
        if (currentPage != null)
            height = Math.Min(pageSize.Height - bounds.Y, bounds.Height);
        SizeF size = new SizeF(columnWidths[0], height);
        float margin = style.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool flag = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Room for text excludes the border (once with Overlap, twice otherwise) and padding on
        // both sides: height 80, pen 1 and padding 2 give 80 - 2 - 4 = 74.
        size.Height = Deflate(size.Height, margin, flag);
        if (padding > 0f)
            size.Height = Deflate(size.Height, padding, false);
        results = new PdfStringLayoutResult[len];
        PdfColumnCollection columns = Table.Columns;
        for (int index = 0; index < len; index++)
        {
            PdfStringLayoutResult result;
            if (columnSpanMap != null && columnSpanMap[index] < 0)
            {
                // A spanned cell gets an empty result and adds no height.
                result = new PdfStringLayoutResult();
                result.actualSize = SizeF.Empty;
            }
            else
            {
                string str = cells[index];
                size.Width = GetColumnWidth(index);
                size.Width = Deflate(size.Width, margin, flag);
                if (padding > 0f)
                    size.Width = Deflate(size.Width, padding, false);
                // Null cells lay out as empty text, while empty strings become one space.
                if (str == null)
                    str = string.Empty;
                else if (str.Equals(string.Empty))
                    str = " ";
                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat stringFormat = columns[index].StringFormat;
                if (stringFormat == null)
                    stringFormat = style.StringFormat;
                result = layouter.Layout(str, style.Font, stringFormat, size);
                // A row whose text overflows is moved whole to the next page when the break type
                // is FitElement, or whenever the table disallows crossing pages.
                bool moveRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (Table.AllowCrossPages)
                    moveRow &= !string.IsNullOrEmpty(remainder);
                else
                    moveRow = !string.IsNullOrEmpty(remainder);
                // The move happens once per row; when the moved row still overflows on the new
                // page, it is split instead.
                if (moveRow && movedRowIndex != rowIndex)
                {
                    GetLayoutResults(results, len, cells);
                    movedRowIndex = rowIndex;
                    return 0f;
                }
                // With no room left on the page, the cell keeps all of its text as leftover for
                // the next page.
                if (size.Height > 0f || currentPage == null)
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
                else
                {
                    result = new PdfStringLayoutResult();
                    result.remainder = str;
                    result.actualSize = SizeF.Empty;
                }
            }
            results[index] = result;
        }
        if (height > 0f)
        {
            if (currentPage != null)
                height = Math.Min(bounds.Height, height);
            // Adds padding and border back onto the text height: text 20, padding 2 and pen 1
            // without Overlap give 20 + 4 + 2 = 26.
            if (padding > 0f)
                height = Deflate(height, -padding, false);
            height = Deflate(height, -margin, flag);
        }
        return height;
    }

    /// <summary>
    /// Turns every cell into leftover text with no size, so LayoutRow sees a zero height and the
    /// whole row carries over.
    /// </summary>
    private void GetLayoutResults(PdfStringLayoutResult[] results, int len, string[] cells)
    {
        for (int start = 0; start < len; start++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.remainder = cells[start];
            result.actualSize = SizeF.Empty;
            results[start] = result;
        }
    }

    /// <summary>
    /// Widens a spanning cell by the columns it covers plus the spacing between them: widths
    /// [50,30,20], spacing 2 and a span of 2 at column 0 give 82. The covered columns are marked -1
    /// as a side effect, and a map whose length differs from the widths is ignored.
    /// </summary>
    private float GetColumnWidth(int index)
    {
        float width = columnWidths[index];
        if (columnSpanMap != null && columnSpanMap.Length == columnWidths.Length)
        {
            int span = columnSpanMap[index];
            if (span > 1)
            {
                int length = columnSpanMap.Length;
                int end = span + index;
                float shift = Table.Style.CellSpacing;
                for (int i = index + 1; i < end && i < length; i++)
                {
                    width += columnWidths[i] + shift;
                    columnSpanMap[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Subtracts margin once with overlap and twice otherwise, clamped at 0; a negative margin adds
    /// it back instead.
    /// </summary>
    private static float Deflate(float value, float margin, bool overlap)
    {
        if (overlap)
            value -= margin;
        else
            value -= margin * 2f;
        if (value < 0f)
            value = 0f;
        return value;
    }

    /// <summary>
    /// Draws one cell's background and border, then its text inside border and padding, and returns
    /// the result drawn; a covered span column draws nothing.
    /// </summary>
    private PdfStringLayoutResult ProcessCell(PdfStringLayoutResult result, RectangleF Cellbound, int row, int col, PdfCellStyle style, bool useCellFormat)
    {
        PdfCanvas g;
        if (currentPage == null)
            g = canvas;
        else
            g = currentPage.Canvas;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;

        float padding = Table.Style.CellPadding;
        PdfPen border = style.BorderPen;
        PdfBrush bkground = style.BackgroundBrush;
        if (columnSpanMap != null && columnSpanMap[col] == -1)
            return new PdfStringLayoutResult();
        // Without Overlap, the cell box is first inset by half the pen width, so neighboring cell
        // borders don't share a line.
        if (!overlap)
            Cellbound = GetCellBounds(Cellbound, border, PdfBorderOverlapStyle.Overlap);
        if (bkground != null)
        {
            float alpha = GetBrushAlpha(bkground);
            // Each fill and stroke is wrapped in Save and Restore so its transparency doesn't
            // reach later drawing.
            g.Save();
            g.SetTransparency(alpha);
            g.DrawRectangle(null, bkground, Cellbound);
            g.Restore();
        }
        if (border != null)
        {
            float alpha = border.Color.Alpha / 255f;
            g.Save();
            g.SetTransparency(alpha);
            g.DrawRectangle(border, null, Cellbound);
            g.Restore();
        }
        // The text box sits inside the border stroke and then the padding on each side.
        Cellbound = GetCellBounds(Cellbound, border, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            Cellbound.X += padding;
            Cellbound.Y += padding;
            Cellbound.Width = Cellbound.Width - (padding * 2f);
            Cellbound.Height = Cellbound.Height - (padding * 2f);
        }
        if (result.Empty)
            return result;
        PdfColumn column = Table.Columns[col];
        PdfStringFormat stringFormat;
        if (useCellFormat)
            stringFormat = style.StringFormat;
        else
            stringFormat = column.StringFormat;
        if (stringFormat == null)
            stringFormat = style.StringFormat;
        RectangleF bounds = Cellbound;
        RectangleF layoutBounds = g.GetLayoutRectangle(result.ActualSize, bounds.X, bounds.Y, stringFormat);
        // A collapsed text box takes its position and size from the canvas layout rectangle for
        // the measured text.
        if (bounds.Width <= 0f)
        {
            bounds.X = layoutBounds.X;
            bounds.Width = layoutBounds.Width;
        }
        if (bounds.Height <= 0f)
        {
            bounds.Y = layoutBounds.Y;
            bounds.Height = layoutBounds.Height;
        }
        g.DrawStringLayoutResult(result, style.Font, style.TextPen, style.TextBrush, bounds, stringFormat);
        return result;
    }

    /// <summary>
    /// Chooses header style while drawing the header, alternate style on odd rows and default style
    /// on even rows, e.g. row 3 gets the alternate style; a missing style falls back to the default
    /// and clears the header flag.
    /// </summary>
    private PdfCellStyle GetStyle(int currentRow, bool drawingHeader, out bool header)
    {
        PdfCellStyle cellStyle;
        PdfTableStyle style = Table.Style;
        header = false;
        if (drawingHeader)
        {
            cellStyle = style.HeaderStyle;
            header = true;
        }
        else if ((currentRow & 1) > 0)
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
            header = false;
        }
        return cellStyle;
    }

    /// <summary>
    /// Width shared by the columns is the bounds width minus spacing at each of len+1 gaps and the
    /// outer border: width 500, 3 columns, spacing 2 and pen 1 with Inside give 500 - 8 - 2 = 490.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        float brushWidth;
        float result;
        int len = endColumn - startColumn + 1;
        PdfTableStyle style = Table.Style;
        PdfPen border = style.BorderPen;
        if (border != null)
        {
            brushWidth = border.Width;
        }
        else
        {
            brushWidth = 0f;
        }
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            brushWidth *= 2f;
        }
        result = (bounds.Width - (style.CellSpacing * (len + 1))) - brushWidth;

        return Table.Columns.GetDefaultWidths(result, startColumn, endColumn);
    }

    private string[] GetCells(int currentRow, PdfLayoutParams param)
    {
        // A split row's leftover text takes the place of the next row until it is used up.
        if (remainingCells != null)
            return remainingCells;
        string[] result = Table.GetCellsByRow(ref currentRow);
        result = this.PrepareCellRange(result);
        return result;
    }

    /// <summary>
    /// Opacity for a background brush: a solid brush uses its color alpha, and a gradient uses its
    /// first linear color, or its first blend color when both linear colors are empty or fully
    /// transparent. Other brushes count as opaque.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float alpha = 1f;
        if (solidBrush != null)
        {
            alpha = solidBrush.Color.Alpha / 255f;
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
            if ((first.IsEmpty && second.IsEmpty) || (first.Alpha == 0 && second.Alpha == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                first = blend.Colors[0];
            }
            alpha = first.Alpha / 255f;
        }
        return alpha;
    }

    /// <summary>
    /// Runs only when the element raises the event; a handler may change the page bounds and start
    /// row, and cancel the page.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int currentRow)
    {
        bool cancel = false;
        if (GetElement().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs e = new LightTableBeginPageLayoutEventArgs(bounds, page, currentRow);
            GetElement().OnBeginPageLayout(e);
            cancel = e.Cancel;
            bounds = e.Bounds;
            currentRow = e.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs OnEndPageLayout(LayoutState layoutInfo)
    {
        LightTableEndPageLayoutEventArgs e = null;
        if (GetElement().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetResult(layoutInfo);
            int index = layoutInfo.ColumnIndex;
            // With no pending leftover, the last row on the page finished, so the reported index
            // steps back from the resume row to that row.
            if (remainingCells == null)
                index--;
            e = new LightTableEndPageLayoutEventArgs(result, layoutInfo.RowIndex, index);
            GetElement().OnEndPageLayout(e);
        }
        return e;
    }

    /// <summary>
    /// Returns null when the table raises no such event; LayoutRow then applies no overrides.
    /// </summary>
    private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle style)
    {
        BeginRowLayoutEventArgs e = null;
        if (Table.RaiseBeginRowLayout)
        {
            e = new BeginRowLayoutEventArgs(rowIndex, style);
            Table.OnBeginRowLayout(e);
        }
        return e;
    }

    private bool OnEndRowLayout(int rowIndex, bool drawHeader, RectangleF bounds)
    {
        bool cancel = false;
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(rowIndex, drawHeader, bounds);
            Table.OnEndRowLayout(e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Returns null when the table raises no such event, so the cell is drawn.
    /// </summary>
    private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs e = null;
        if (Table.RaiseBeginCellLayout)
        {
            e = new BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.OnBeginCellLayout(e);
        }
        return e;
    }

    private void OnEndCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.OnEndCellLayout(e);
        }
    }

    /// <summary>
    /// Outcome of one page: the page, the region used, whether layout stops, the first row on the
    /// page, and in ColumnIndex the row the next page resumes from.
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Overflowed;
        public int RowIndex;
        public int ColumnIndex;
    }
}
