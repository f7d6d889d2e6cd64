/*
 * Lays out a table's rows onto one or more PDF pages, or onto a single canvas, drawing cell
 * backgrounds, borders and text and raising page, row and cell events along the way. LayoutTable
 * checks the column range, resolves the bounds and column widths, then calls LayoutOnPage once per
 * page and moves to the next page until the page state is finished or an event cancels.
 * LayoutOnPage feeds header captions, header rows and then data rows to LayoutRow, which measures
 * the cells with LayoutCells and draws them with DrawCell. Text that does not fit is kept in
 * pendingStrings and resumed as the first row on the next page. The per-run fields are reset at
 * the start of LayoutTable, and currentCanvas must already be set when no page is supplied.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal class PdfTableLayouter : ElementLayouter
{
    /// <summary>
    /// Unfitted remainder of the row in progress. While it is non-null, GetRowStrings returns it
    /// instead of fetching a new row. Header drawing clears it and restores it afterwards.
    /// </summary>
    private string[] pendingStrings;
    /// <summary>
    /// Per-column string layout results of the last measured row, handed to the final layout
    /// result.
    /// </summary>
    private PdfStringLayoutResult[] layoutResults;
    /// <summary>
    /// Widths of the selected columns startColumn..endColumn, indexed from zero.
    /// </summary>
    private float[] columnWidths;
    /// <summary>
    /// Page being drawn. When it is null, drawing goes to currentCanvas and row heights are not
    /// limited by the page height.
    /// </summary>
    private PdfPageBase currentPage;
    private SizeF currentPageSize;
    private PdfCanvas currentCanvas;
    private RectangleF currentBounds;
    private float cellSpacing;
    /// <summary>
    /// Span map supplied by the begin-row event. After ValidateSpanMap, every column covered by a
    /// span holds -1. It is reset to null for each row.
    /// </summary>
    private int[] spanMap;
    /// <summary>
    /// Row whose cells were last pushed whole to the next page. It starts at -2 so that neither a
    /// data row nor the caption row (-1) matches it. A row can therefore be pushed only once, and a
    /// row too tall for a fresh page is split instead of being moved again.
    /// </summary>
    private int previousRowIndex;
    /// <summary>
    /// Inclusive column range. A value of 0 for endColumn is widened to the last column in
    /// LayoutTable.
    /// </summary>
    private int startColumn;
    private int endColumn;

    internal PdfTableLayouter(PdfTable table) : base(table)
    {
    }

    public PdfTable GetTable()
    {
        return GetElement() as PdfTable;
    }

    /// <summary>
    /// Uses a zero-size rectangle at the point. The zero width is later widened to the client width
    /// to the right of X.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF currentPoint)
    {
        RectangleF r = new RectangleF(currentPoint, SizeF.Empty);
        LayoutInBounds(canvas, r);
    }

    /// <summary>
    /// Only the bounds go into the params. The canvas is kept in a field, and the layout methods
    /// use it whenever no page is set.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF r)
    {
        if (canvas == null)
            throw new ArgumentNullException(SR.GetString(SR.PdfCanvas_NoPdfPage));

        SizeF size = canvas.ClientSize;

        PdfLayoutParams p = new PdfLayoutParams();
        p.Bounds = r;
        this.currentCanvas = canvas;
        Layout(p);
    }

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        // A null format leaves startColumn and endColumn at whatever values they already hold.
        PdfTableLayoutFormat format = Convert(param.Format);
        if (format != null)
        {
            startColumn = format.StartColumnIndex;
            endColumn = format.EndColumnIndex;
        }
        // Example: in a 5-column table an end index of 0 becomes 4, so a range ending at column 0
        // is always widened to the last column.
        if (endColumn == 0)
        {
            endColumn = GetTable().Columns.Count - 1;
        }
        if (endColumn < startColumn)
        {
            throw new PdfTableException(SR.GetString(SR.PdfTable_InvalidColumnRange));
        }
        int columnCount = GetTable().Columns.Count;
        if (startColumn < 0 || startColumn >= columnCount || endColumn >= columnCount || endColumn - startColumn > columnCount)
        {
            throw new PdfTableException(SR.GetString(SR.PdfTable_InvalidColumnRange));
        }

        // Per-run state must be cleared here because the same layouter fields carry state between
        // pages.
        previousRowIndex = -2;
        pendingStrings = null;
        layoutResults = null;
        currentPage = param.Page;
        // Page sizes come from the page's client area, or from the canvas when laying out without
        // a page.
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
        currentBounds = param.Bounds;

        PdfTableLayoutResult result = null;
        CellLayoutState state = null;

        if (format != null && param.Format.UsePaginateBounds)
        {
            currentBounds = GetPaginateBounds(param);
        }

        // A zero or negative width extends to the right edge. Example: client width 595 and X 50
        // give a width of 545. If X lies beyond the client width, an exception is thrown.
        if (currentBounds.Width <= 0)
        {
            float width = currentPageSize.Width - currentBounds.X;
            if (width < 0)
                throw new PdfTableException(SR.GetString(SR.PdfTable_BoundsOutOfPaperClientSize));
            currentBounds.Width = width;
        }
        // The adjusted bounds are written back because GetColumnWidths and the row layout read
        // param.Bounds.
        param.Bounds = currentBounds;

        PdfTableStyle tableStyle = GetTable().Style;
        cellSpacing = tableStyle.CellSpacing;

        // When the header comes from rows, data starts after the header rows, and LayoutOnPage
        // draws those header rows itself.
        int startRow = tableStyle.HeaderSource == PdfHeaderSource.Rows ? tableStyle.HeaderRowCount : 0;
        // Widths are computed once from the first page's bounds and reused on every later page.
        columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        while (true)
        {
            // The handler may move the bounds and the start row. A cancel skips laying out this
            // page and ends the loop.
            bool cancel = RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRow);
            LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(startRow, param, firstPage);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (cancel || state.IsFinished)
            {
                break;
            }

            currentPage = GetNextPage(currentPage);
            currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
            firstPage = false;
            // LastRowIndex is the row still holding pending text, or the first row not yet laid
            // out.
            startRow = state.LastRowIndex;
            currentBounds = GetPaginateBounds(param);
            // When the paginate bounds have no height, layout restarts at the top of the page, and
            // LayoutOnPage stretches the height to the page bottom.
            if (currentBounds.Height == 0)
            {
                currentBounds.Y = 0;
            }
        }

        result = CreateResult(state);
        return result;
    }

    /// <summary>
    /// Converts PdfLayoutFormat to the internal format using the specified PdfLayoutFormat.
    /// </summary>
    /// <param name="format">Base PdfLayoutFormat.</param>
    /// <returns>Converted PdfLayoutFormat object.</returns>
    private PdfTableLayoutFormat Convert(PdfTextLayout format)
    {
        // An existing table format is used as is, and any other format is wrapped. A null format
        // stays null, so no column range or break settings apply.
        PdfTableLayoutFormat result = format as PdfTableLayoutFormat;
        if (format != null && result == null)
            result = new PdfTableLayoutFormat(format);

        return result;
    }

    private PdfTableLayoutResult CreateResult(CellLayoutState state)
    {
        // With no state, the result falls back to the current page and empty bounds.
        PdfPageBase page = state != null ? state.Page : currentPage;
        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, state.LastRowIndex, layoutResults);
        return result;
    }

    private CellLayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = currentBounds;
        // A zero height with a page means the bounds run to the bottom of the page client area.
        if (bounds.Height == 0 && currentPage != null)
        {
            bounds.Height = currentPageSize.Height - bounds.Y;
        }

        // The unpadded start bounds are kept so the height used on this page can be measured at
        // the end.
        RectangleF startBounds = bounds;
        PdfTableStyle tableStyle = GetTable().Style;
        PdfPen borderPen = tableStyle.BorderPen;
        if (borderPen != null)
        {
            bounds = PaddingRectangle(bounds, borderPen, tableStyle.BorderOverlapStyle);
        }

        // One spacing is reserved at the bottom and right, because each row adds a spacing before
        // itself and each cell adds one before itself.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0;
        CellLayoutState state = new CellLayoutState();
        bool noSpace = false;

        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        bool drawHeader = tableStyle.ShowHeader && (firstPage || tableStyle.RepeatHeader);
        bool captionHeader = tableStyle.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = tableStyle.HeaderRowCount;
        // A header taken from rows is drawn by laying out rows 0..HeaderRowCount-1 first. With no
        // header rows, no header is drawn.
        if (drawHeader && !captionHeader)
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

        // Any remainder carried over from the previous page is held back so the header rows do not
        // pick it up as their content. It is restored when the header is done.
        string[] savedStrings = pendingStrings;
        if (drawHeader)
        {
            pendingStrings = null;
        }

        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        bool stop;

        while (true)
        {
            string[] row;
            if (drawHeader && captionHeader)
            {
                // The caption row uses index -1. When there are no captions, layout falls back to
                // data rows at startRow.
                rowIndex = -1;
                row = GetTable().GetColumnCaptions();
                if (row == null)
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    pendingStrings = savedStrings;
                    continue;
                }
                row = SliceColumns(row);
            }
            else
            {
                row = GetRowStrings(rowIndex, param);
            }

            stop = row == null;
            if (row == null)
            {
                state.IsFinished = true;
            }
            else
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                // LayoutRow advances rowIndex only when the row is fully drawn, and it reports
                // whether the page is full.
                bool pageFull = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= pageFull;
                // A zero height for the first row of the page, or for a header row, means nothing
                // fits in these bounds. This stops the page and leads to the exception below.
                noSpace |= rowHeight <= 0 && (startRow == rowIndex || drawHeader);
                stop |= noSpace;
            }

            if (stop)
            {
                break;
            }

            // The caption header ends after its single row, and a row header ends once rowIndex
            // reaches HeaderRowCount. Example: with HeaderRowCount 2 and startRow 7, rows 0 and 1
            // are drawn, then row 7.
            if (drawHeader && (captionHeader || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRow;
                pendingStrings = savedStrings;
            }
        }

        // A trailing spacing follows the last row that took up space, and the bottom border width
        // is added so the measured height covers the border.
        if (rowHeight > 0)
        {
            bounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }

        state.Page = currentPage;
        state.FirstRowIndex = startRow;
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The state height is the vertical extent used from the start bounds down to the last row,
        // spacing and border.
        state.Bounds.Height = bounds.Y - startBounds.Y;

        // Insetting by half the pen width places the stroked outline, which straddles the
        // rectangle edge, within the measured area for both overlap styles.
        RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = PaddingRectangle(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The border is drawn only when it ends above the page bottom. Save and Restore keep the
        // pen's transparency from affecting later drawing.
        if (borderPen != null && borderBounds.Bottom < currentPageSize.Height)
        {
            PdfRGBColor penColor = borderPen.Color;
            float opacityForPen = penColor.A / 255f;
            canvas.Save();
            canvas.SetTransparency(opacityForPen);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }

        // Without a format, or with OnePage layout, the run finishes after this page even if rows
        // remain.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.IsFinished |= onePage;

        // An exception is also thrown when the loop stopped while still drawing the header with
        // text pending, meaning a header row did not fit on the page.
        if (noSpace || (pendingStrings != null && drawHeader))
        {
            throw new PdfTableException("The table cannot be laid out in the given bounds.");
        }

        return state;
    }

    private string[] SliceColumns(string[] row)
    {
        string[] result = row;
        if (row != null && (endColumn != 0 || startColumn != 0))
        {
            // The copy is inclusive of both ends. Example: start 1 and end 3 copy three entries
            // from index 1. When both are 0, the array itself is returned.
            int count = endColumn - startColumn + 1;
            result = new string[count];
            Array.Copy(row, startColumn, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Overlap insets by half the pen width on each side, and Inside insets by a full width.
    /// Example with pen width 2: Overlap gives X+1 and Width-2, Inside gives X+2 and Width-4. A
    /// null pen returns the bounds unchanged.
    /// </summary>
    private static RectangleF PaddingRectangle(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
            float doubleWidth = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= doubleWidth;
            bounds.Height -= doubleWidth;
        }
        else
        {
            throw new ArgumentException("The border overlap style is not supported.", "overlapStyle");
        }
        return bounds;
    }

    /// <summary>
    /// Returns true when the page is full or the row left text for the next page. rowIndex is
    /// incremented only when the whole row is drawn.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out headerStyle);
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        spanMap = null;
        rowHeight = 0;

        // The event may cancel or skip the row, supply a span map, replace the style and set a
        // minimum height.
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            spanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            ValidateSpanMap();
            rowHeight = Math.Max(rowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            // A height of zero or less means nothing was placed, for example because the row was
            // pushed to the next page. It then overrides the minimum height.
            float height = LayoutCells(param, rowIndex, row, bounds, out results, cellStyle);
            if (height > 0)
            {
                rowHeight = Math.Max(height, rowHeight);
            }
            else
            {
                rowHeight = height;
            }
            layoutResults = results;
        }

        if (rowHeight <= 0 || cancel)
        {
            // Null results, which happen when the row was cancelled, count as pending text, so the
            // page is reported full.
            bool pageFull = HasRemainder(results);
            pageFull |= currentPageSize.Height - bounds.Y <= 0;
            return pageFull;
        }

        bounds.Height = rowHeight;
        float bottom = bounds.Y + bounds.Height;
        // A row reaching past the page bottom is not drawn. rowIndex stays the same, so the row is
        // retried on the next page.
        if (bottom > currentPageSize.Height && currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        int skippedCells = 0;

        // A skipped row draws nothing and takes no height, yet it still counts as complete, so
        // rowIndex advances.
        if (skipRow)
        {
            rowHeight = 0;
        }
        else
        {
            for (int i = 0; i < columnCount; i++)
            {
                // GetCellWidth adds in the columns covered by a span and marks them -1.
                cellBounds.Width = GetCellWidth(i);
                // A covered column gets no spacing, no events and no X advance. DrawCell returns
                // an empty result for it.
                bool spanned = spanMap != null && spanMap[i] < 0;
                string text = row[i];
                bool skipCell = false;

                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }

                // A cell skipped by the event keeps its measured result, so its remainder still
                // carries over.
                PdfStringLayoutResult result = results[i];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null)
                    {
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    }
                    // A header drawn with the header style always uses the cell style's string
                    // format.
                    if (isHeader && headerStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = DrawCell(result, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, text);
                }

                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // The row array is overwritten with the remainders, with null for cells that fit,
                // so it becomes the pending content when text is left.
                row[i] = remainder;

                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When every cell was skipped, the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            rowHeight = 0;
        }

        if (hasRemainder)
        {
            pendingStrings = row;
        }
        else
        {
            pendingStrings = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row event's cancel flag replaces the one from the begin-row event.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by a span with -1. Example: [2,1,1] becomes [2,-1,1]. A span is
    /// cut off at the end of the map, values 0 and 1 mean no span, and a negative value supplied by
    /// the caller is rejected.
    /// </summary>
    private void ValidateSpanMap()
    {
        if (spanMap == null)
        {
            return;
        }

        int length = spanMap.Length;
        for (int i = 0; i < length; i++)
        {
            int span = spanMap[i];
            if (span > 1)
            {
                int end = span + i;
                for (i++; i < end && i < length; i++)
                {
                    spanMap[i] = -1;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException("The column span map is invalid.");
            }
        }
    }

    /// <summary>
    /// Null results count as remaining text.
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
    /// Measures each cell's text in the height left and returns the row height with padding and
    /// border added back, or 0 when the row is pushed whole to the next page.
    /// </summary>
    private float LayoutCells(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int count = row.Length;
        float height = 0;
        if (currentPage != null)
        {
            // The height left is the smaller of the space to the page bottom and the bounds
            // height. Without a page it stays 0.
            height = Math.Min(currentPageSize.Height - bounds.Y, bounds.Height);
        }

        SizeF size = new SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = GetTable().Style.CellPadding;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0;
        // Border and padding are removed from the height left. Example: 100 available, a border of
        // 1 without overlap and padding 2 give 100-2-4 = 94.
        size.Height = Shrink(size.Height, borderWidth, overlap);
        if (padding > 0)
        {
            size.Height = Shrink(size.Height, padding, false);
        }

        results = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = GetTable().Columns;

        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result;
            if (spanMap != null && spanMap[i] < 0)
            {
                result = new PdfStringLayoutResult();
                result.actualSize = SizeF.Empty;
                results[i] = result;
                continue;
            }

            string text = row[i];
            size.Width = GetCellWidth(i);
            size.Width = Shrink(size.Width, borderWidth, overlap);
            if (padding > 0)
            {
                size.Width = Shrink(size.Width, padding, false);
            }
            if (text == null)
            {
                text = string.Empty;
            }

            PdfStringLayouter layouter = new PdfStringLayouter();
            // The column's own string format takes priority over the cell style's format.
            PdfStringFormat format = columns[i].StringFormat;
            if (format == null)
            {
                format = cellStyle.StringFormat;
            }
            result = layouter.Layout(text, cellStyle.Font, format, size);

            // With AllowCrossPages, a row moves only under FitElement breaking and only when text
            // overflows. Without it, any overflow moves the row, whatever the break type.
            bool moveRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
            string remainder = result.Remainder;
            if (GetTable().AllowCrossPages)
            {
                moveRow &= !string.IsNullOrEmpty(remainder);
            }
            else
            {
                moveRow = !string.IsNullOrEmpty(remainder);
            }

            // Every result is reset to its full text and a height of 0 is returned, so LayoutRow
            // draws nothing and the row starts over on the next page.
            if (moveRow && previousRowIndex != rowIndex)
            {
                ResetResults(results, count, row);
                previousRowIndex = rowIndex;
                height = 0;
                break;
            }

            // With no height left on a page, the cell's whole text becomes the remainder.
            if (size.Height <= 0 && currentPage != null)
            {
                result = new PdfStringLayoutResult();
                result.remainder = text;
                result.actualSize = SizeF.Empty;
            }
            else
            {
                height = Math.Max(result.ActualSize.Height, height);
            }
            results[i] = result;
        }

        // Negative Shrink adds padding and border back. Example: text height 94 with padding 2 and
        // border 1 without overlap gives 94+4+2 = 100.
        if (height > 0)
        {
            if (currentPage != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (padding > 0)
            {
                height = Shrink(height, -padding, false);
            }
            height = Shrink(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Each cell gets its row text as the remainder and a zero size, so the row reads as not
    /// placed.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.remainder = row[i];
            result.actualSize = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// A spanning cell's width includes each covered column plus one spacing per covered column.
    /// Example: widths 100, 80, 60, a span of 2 at column 0 and spacing 5 give 185. The span map is
    /// ignored when its length differs from the column count.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float width = columnWidths[column];
        if (spanMap == null || spanMap.Length != columnWidths.Length)
        {
            return width;
        }

        int span = spanMap[column];
        if (span <= 1)
        {
            return width;
        }

        int length = spanMap.Length;
        int end = span + column;
        float spacing = GetTable().Style.CellSpacing;
        for (int i = column + 1; i < end && i < length; i++)
        {
            width += columnWidths[i] + spacing;
            spanMap[i] = -1;
        }
        return width;
    }

    /// <summary>
    /// Overlap subtracts the width once and other styles subtract it twice, with the result clamped
    /// at 0. A negative width enlarges the value.
    /// </summary>
    private static float Shrink(float value, float width, bool overlap)
    {
        if (overlap)
        {
            value -= width;
        }
        else
        {
            value -= width * 2f;
        }
        if (value < 0)
        {
            value = 0;
        }
        return value;
    }

    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF r, int row, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = GetTable().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

        // A column covered by a span draws nothing.
        if (spanMap != null && spanMap[column] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // When borders do not overlap, the cell is inset by half the pen width before the
        // background and border are drawn.
        if (!overlap)
        {
            r = PaddingRectangle(r, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // Save and Restore keep the brush's and pen's transparency confined to this cell.
        if (backgroundBrush != null)
        {
            float opacityForBrush = GetOpacity(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(opacityForBrush);
            canvas.DrawRectangle(null, backgroundBrush, r);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor cellColor = borderPen.Color;
            float opacityForPen = cellColor.A / 255f;
            canvas.Save();
            canvas.SetTransparency(opacityForPen);
            canvas.DrawRectangle(borderPen, null, r);
            canvas.Restore();
        }

        // A further half-pen inset, followed by the padding, gives the text area.
        r = PaddingRectangle(r, borderPen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0)
        {
            r.X += padding;
            r.Y += padding;
            r.Width -= padding * 2f;
            r.Height -= padding * 2f;
        }

        // An empty result skips the text, but the background and border above are still drawn.
        if (result.Empty)
            return result;

        PdfColumn col = GetTable().Columns[column];
        PdfStringFormat sf = ignoreColumnFormat ? cellStyle.StringFormat : col.StringFormat;
        if (sf == null)
        {
            sf = cellStyle.StringFormat;
        }

        RectangleF textBounds = r;
        // A non-positive text width or height is replaced by bounds aligned from the measured text
        // size.
        RectangleF alignedBounds = canvas.GetTextBounds(result.ActualSize, textBounds.X, textBounds.Y, sf);
        if (textBounds.Width <= 0)
        {
            textBounds.X = alignedBounds.X;
            textBounds.Width = alignedBounds.Width;
        }
        if (textBounds.Height <= 0)
        {
            textBounds.Y = alignedBounds.Y;
            textBounds.Height = alignedBounds.Height;
        }

        canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, sf);
        return result;
    }

    /// <summary>
    /// Header rows use the header style, odd rows the alternate style and even rows the default
    /// style. Example: row 3 uses the alternate style. A missing style falls back to the default,
    /// and headerStyle is then false, so column formats apply.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
    {
        PdfTableStyle tableStyle = GetTable().Style;
        PdfCellStyle style;
        headerStyle = false;
        if (isHeader)
        {
            style = tableStyle.HeaderStyle;
            headerStyle = true;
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
            headerStyle = false;
        }
        return style;
    }

    private float[] GetColumnWidths(RectangleF bounds)
    {
        int count = endColumn - startColumn + 1;
        PdfTableStyle tableStyle = GetTable().Style;
        PdfPen borderPen = tableStyle.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }

        // Spacing surrounds each column, giving count+1 gaps, and the border counts twice for
        // Inside. Example: width 500, 3 columns, spacing 2 and border 1 with Overlap give 500-8-1
        // = 491.
        float width = bounds.Width - tableStyle.CellSpacing * (count + 1) - borderWidth;
        float[] widths = GetTable().Columns.GetDefaultWidths(width, startColumn, endColumn);
        return widths;
    }

    private string[] GetRowStrings(int rowIndex, PdfLayoutParams param)
    {
        // Text pending from a split row is resumed before any new row is fetched.
        if (pendingStrings != null)
        {
            return pendingStrings;
        }

        string[] row = GetTable().GetNextRow(ref rowIndex);
        row = SliceColumns(row);
        return row;
    }

    /// <summary>
    /// A solid brush uses its alpha divided by 255. A gradient uses its first linear color, or its
    /// first interpolation color when both linear colors are empty or fully transparent. Other
    /// brushes are treated as opaque. Example: alpha 128 gives about 0.502.
    /// </summary>
    private float GetOpacity(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float opacity = 1f;

        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            opacity = color.A / 255f;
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
            opacity = first.A / 255f;
        }
        return opacity;
    }

    /// <summary>
    /// The handler's bounds and start row are passed back to the page loop through the ref
    /// parameters.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (GetElement().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            GetElement().OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(CellLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (GetElement().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = CreateResult(state);
            int lastRow = state.LastRowIndex;
            // A page that ended at a row boundary has LastRowIndex pointing at the next row, so
            // one is subtracted. Example: with rows 0..4 drawn, LastRowIndex is 5 and row 4 is
            // reported. A partly drawn row keeps its index.
            if (pendingStrings == null)
            {
                lastRow--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRow);
            GetElement().OnEndPageLayout(args);
        }
        return args;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        if (GetTable().RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            GetTable().OnBeginRowLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns the handler's cancel flag, or false when the event is not raised.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool layoutCompleted, RectangleF rowBounds)
    {
        bool cancel = false;
        if (GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, layoutCompleted, rowBounds);
            GetTable().OnEndRowLayout(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (GetTable().RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            GetTable().OnBeginCellLayout(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            GetTable().OnEndCellLayout(args);
        }
    }

    /// <summary>
    /// Result of one page: Bounds is the area used, and LastRowIndex is the next row to lay out or
    /// the row with pending text.
    /// </summary>
    private class CellLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool IsFinished;
        public int FirstRowIndex;
        public int LastRowIndex;
    }
}
