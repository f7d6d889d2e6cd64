/*
 * Lays out a PdfTable's rows and cells on one or more pages, or on a bare canvas, drawing cell
 * backgrounds, borders and text. LayoutAtPoint and LayoutInRectangle store the canvas and call the
 * inherited Layout, which reaches DoLayout. DoLayout checks the column range, computes column
 * widths once and then calls LayoutOnPage for each page, moving on with GetNextPage until the
 * returned state sets its stop flag. LayoutOnPage picks the next row: a caption header, header
 * rows, a carried-over remainder or a data row. It passes that row to DrawRow, which measures it
 * with MeasureRow and draws each cell with DrawCell. Fields such as rowRemainder, columnSpanMap,
 * currentBounds and lastRowResults carry leftover text, span data and page geometry between these
 * calls, and table events can cancel, skip or reshape pages, rows and cells.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal class PdfTableLayouter : GridLayoutBase
{
    internal PdfTableLayouter(PdfTable table)
        : base(table)
    {
    }

    /// <summary>
    /// A zero-size rectangle is used here. DoLayout later sets the width to the page width minus X,
    /// and LayoutOnPage extends a zero height down to the page bottom when a page is present.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas graphics, PointF location)
    {
        RectangleF empty = new RectangleF(location, SizeF.Empty);
        this.LayoutInRectangle(graphics, empty);
    }

    /// <summary>
    /// Stores the canvas in currentGraphics before Layout runs. Layout uses it for drawing and for
    /// its ClientSize whenever the layout parameters carry no page.
    /// </summary>
    public void LayoutInRectangle(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("牟ǯớ恵/k诤襑硓f罂肎Ῠ⃼繾ᩴṤ鴦ݦ迨跪噬ᩮ尰⭲湴ಶ", 14));
        }
        currentGraphics = graphics;
        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = bounds;
        Layout(pdfLayoutParams);
    }

    /// <summary>
    /// Every caller in this class uses the result as a PdfTable without a null check.
    /// </summary>
    public PdfTable Table()
    {
        return GetElement() as PdfTable;
    }

    /// <summary>
    /// Checks the column range, then lays out page after page until the page state or an event ends
    /// the loop. Each page starts at the row index where the previous page stopped.
    /// </summary>
    protected override PdfLayoutResult DoLayout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("牟ǯớ恵/k诤襑硓f罂肎Ῠ⃼繾ᩴṤ鴦ݦ诨豪嬬Ḯ࿰椲崴̶ܸॺ఼౾බ", 2));
        }
        // A plain text layout format is wrapped into a table format, so its column indices and
        // paginate bounds can be read here.
        PdfTableLayoutFormat pdfTableLayoutFormat = GetTableLayoutFormat(param.Format);
        if (pdfTableLayoutFormat != null)
        {
            startColumn = pdfTableLayoutFormat.StartColumnIndex;
            endColumn = pdfTableLayoutFormat.EndColumnIndex;
        }
        // An end column of 0 means "through the last column". With 5 columns, start 0 and end 0
        // become 0..4, so a range ending at column 0 cannot be requested this way.
        if (endColumn == 0)
        {
            endColumn = Table().Columns.Count - 1;
        }
        if (endColumn >= startColumn)
        {
            int count = Table().Columns.Count;
            int startColumnIndex = startColumn;
            int endColumnIndex = endColumn;
            if (startColumnIndex >= 0)
            {
                if (startColumnIndex < count)
                {
                    if (endColumnIndex < count)
                    {
                        if (endColumnIndex - startColumnIndex <= count)
                        {
                            // Resets the state shared across pages. Using -2 ensures that no row
                            // index, including -1 for the caption row, matches previousRowIndex
                            // the first time MeasureRow checks it.
                            previousRowIndex = -2;
                            rowRemainder = null;
                            lastRowResults = null;
                            currentPage = param.Page;
                            // Without a page, the canvas client size stands in for the page size
                            // in every later bound check.
                            currentPageSize = ((currentPage != null) ? currentPage.GetClientSize() : currentGraphics.ClientSize);
                            currentBounds = param.Bounds;
                            CellLayoutState state = null;
                            if (pdfTableLayoutFormat != null)
                            {
                                if (param.Format.UsePaginateBounds)
                                {
                                    currentBounds = GetPaginateBounds(param);
                                }
                            }
                            // A zero or negative width falls back to the space right of X. For
                            // example, a page width of 500 with X at 50 gives 450, while X at 600
                            // gives -100 and throws.
                            if (currentBounds.Width <= 0f)
                            {
                                float num = currentPageSize.Width - currentBounds.X;
                                if (num < 0f)
                                {
                                    throw new PdfTableException(PdfNamedAction.Decrypt("淯ĳ汷Ῡ␼絾Ᵽ紶ᵨ嵪榬湮䁰񌲲愴̶ܸॺ఼౾බ", 2));
                                }
                                currentBounds.Width = num;
                            }
                            param.Bounds = currentBounds;
                            PdfTableStyle style = Table().Style;
                            cellSpacing = style.CellSpacing;
                            int num2;
                            // When the header comes from the data rows, those rows are drawn as
                            // the header, so data starts after them. With HeaderRowCount 2, the
                            // first data row index is 2.
                            if (style.HeaderSource == PdfHeaderSource.Rows)
                            {
                                num2 = style.HeaderRowCount;
                            }
                            else
                            {
                                num2 = 0;
                            }
                            int startRowIndex = num2;
                            // Widths are computed once from the first page's bounds and reused
                            // unchanged on every later page.
                            columnWidths = this.GetColumnWidths(param.Bounds);
                            bool firstPage = true;
                            while (true)
                            {
                                // The begin-page handler may change the bounds and the start row
                                // by reference before the page is laid out.
                                bool cancel = RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
                                if (!cancel)
                                {
                                    state = LayoutOnPage(startRowIndex, param, firstPage);
                                    LightTableEndPageLayoutEventArgs endPageArgs = RaiseEndPageLayout(state);
                                    cancel = endPageArgs != null && endPageArgs.Cancel;
                                }
                                // The state flag is set when rows run out or when the layout type
                                // is OnePage, so either case ends the loop here, as does
                                // cancellation by an event.
                                if (cancel || state.NeedsNewPage)
                                {
                                    break;
                                }
                                currentPage = GetNextPage(currentPage);
                                currentPageSize = ((currentPage != null) ? currentPage.GetClientSize() : currentGraphics.ClientSize);
                                firstPage = false;
                                // Resumes at the row after the last completed one. If a row was
                                // left partly drawn, the index is unchanged, and its leftover text
                                // sits in rowRemainder.
                                startRowIndex = state.StartRowIndex;
                                currentBounds = GetPaginateBounds(param);
                                // With zero height, LayoutOnPage fills the height from Y down to
                                // the page bottom, so Y is reset to the top of the new page.
                                if (currentBounds.Height == 0f)
                                {
                                    currentBounds.Y = 0f;
                                }
                            }
                            return GetLayoutResult(state);
                        }
                        else
                        {
                            throw new PdfTableException(PdfNamedAction.Decrypt("牟ǯớ恵/k诤襑硓f罂肎Ῠ⃼繾ᩴṤ鴦ݦ诬豨島Ὀ⾲椴嵶択븰Ⱒࢴशజ౸ස຺ದ", 2));
                        }
                    }
                    else
                    {
                        throw new PdfTableException(PdfNamedAction.Decrypt("牟ǯớ恵/k诤襑硓f罂肎Ῠ⃼繾ᩴṤ鴦ݦ诬豨島Ὀ⾲椴嵶択븰Ⱒࢴशజ౸ස຺ದ", 2));
                    }
                }
                else
                {
                    throw new PdfTableException(PdfNamedAction.Decrypt("牟ǯớ恵/k诤襑硓f罂肎Ῠ⃼繾ᩴṤ鴦ݦ诬豨島Ὀ⾲椴嵶択븰Ⱒࢴशజ౸ස຺ದ", 2));
                }
            }
            else
            {
                throw new PdfTableException(PdfNamedAction.Decrypt("牟ǯớ恵/k诤襑硓f罂肎Ῠ⃼繾ᩴṤ鴦ݦ诬豨島Ὀ⾲椴嵶択븰Ⱒࢴशజ౸ස຺ದ", 2));
            }
        }
        else
        {
            // Reached when the end column is before the start column.
            throw new PdfTableException(PdfNamedAction.Decrypt("牟ǯớ恵/k诤襑硓f罂肎Ῠ⃼繾ᩴṤ鴦ݦ诬豨島Ὀ⾲椴嵶択븰Ⱒࢴशζ౸බ叺櫼⽾幀䑂在ᕄ", 2));
        }
    }

    /// <summary>
    /// A null format stays null, so DoLayout keeps its current column range.
    /// </summary>
    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat result = format as PdfTableLayoutFormat;
        if (format != null && result == null)
        {
            result = new PdfTableLayoutFormat(format);
        }
        return result;
    }

    /// <summary>
    /// Combines the page and area from the final page state with the string results of the last
    /// measured row.
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(CellLayoutState state)
    {
        PdfPageBase page;
        RectangleF b;
        if (state == null)
        {
            page = currentPage;
            b = RectangleF.Empty;
        }
        else
        {
            page = state.Page2;
            b = state.Bounds2;
        }
        return new PdfTableLayoutResult(page, b, state.StartRowIndex, lastRowResults);
    }

    /// <summary>
    /// Draws as many rows as fit on the current page and returns where it stopped. The header is
    /// drawn first when required, then data from startRowIndex. The table border is drawn around
    /// the area that was actually used.
    /// </summary>
    private CellLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = currentBounds;
        // Example: a page height of 800 with Y at 100 gives a height of 700. On a bare canvas the
        // height stays 0.
        if (bounds.Height == 0f && currentPage != null)
        {
            bounds.Height = currentPageSize.Height - bounds.Y;
        }
        RectangleF startBounds = bounds;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = GetBorderBounds(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Reserves one cell spacing at the right and bottom. Each row then adds its own spacing
        // above it, so n rows use n+1 spacings vertically.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0f;
        CellLayoutState state = new CellLayoutState();
        bool noSpace = false;
        // The header appears on the first page, and on later pages only if RepeatHeader is set.
        bool showHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool captionHeader = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-sourced headers are drawn by rewinding rowIndex to 0 and letting DrawRow walk the
        // first HeaderRowCount rows. A count of 0 or less turns the header off.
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
        // The remainder from the previous page is put aside so the header rows do not consume it.
        // It is restored once the header is finished.
        string[] savedRow = rowRemainder;
        if (showHeader)
        {
            rowRemainder = null;
        }
        PdfCanvas graphics = (currentPage != null) ? currentPage.Canvas : currentGraphics;
        while (true)
        {
            string[] row;
            if (showHeader && captionHeader)
            {
                // Index -1 marks the caption row for styles and events.
                rowIndex = -1;
                row = Table().GetColumnCaptions();
                // With no captions, the header is dropped and the loop restarts with data rows and
                // the saved remainder.
                if (row == null)
                {
                    showHeader = false;
                    rowIndex = startRowIndex;
                    rowRemainder = savedRow;
                    continue;
                }
                row = this.GetVisibleColumns(row);
            }
            else
            {
                row = this.GetRow(rowIndex, param);
            }
            // A null row means the table has no more rows, which stops this page and sets the stop
            // flag for DoLayout.
            bool stop = (row == null);
            if (row == null)
            {
                state.NeedsNewPage = true;
            }
            else
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                // DrawRow advances rowIndex only when the row was fully drawn. It returns true
                // when text is left over or there is no room, and that result stops the page.
                bool cancelled = this.DrawRow(param, ref rowIndex, row, bounds, out rowHeight, showHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= cancelled;
                // A zero-height row at the top of the page, or in the header, means even one row
                // cannot fit. This leads to the exception below once the border has been handled.
                noSpace |= rowHeight <= 0f && (startRowIndex == rowIndex || showHeader);
                stop |= noSpace;
            }
            if (stop)
            {
                break;
            }
            // A caption header is a single row. Row headers end when rowIndex reaches the count:
            // with HeaderRowCount 2, rows 0 and 1 are drawn, then data resumes at startRowIndex.
            if (showHeader && (captionHeader || rowIndex >= headerRowCount))
            {
                showHeader = false;
                rowIndex = startRowIndex;
                rowRemainder = savedRow;
            }
        }
        if (rowHeight > 0f)
        {
            bounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        // Params keeps this page's first row and StartRowIndex the next row to lay out, so the
        // page's used height runs from the start bounds down to the current Y.
        state.Page2 = currentPage;
        state.Params = startRowIndex;
        state.StartRowIndex = rowIndex;
        state.Bounds2 = startBounds;
        state.Bounds2.Height = bounds.Y - startBounds.Y;
        RectangleF rectangleF = state.Bounds2;
        // For Overlap, half the pen width is taken off the height, and the rectangle is then inset
        // by half the pen on each side before drawing. The border is drawn only if its bottom lies
        // within the page height.
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                rectangleF.Height -= borderPen.Width / 2f;
            }
            rectangleF = GetBorderBounds(rectangleF, borderPen, PdfBorderOverlapStyle.Overlap);
            if (rectangleF.Bottom < currentPageSize.Height)
            {
                PdfRGBColor color = borderPen.Color;
                // The pen color's alpha byte becomes a 0 to 1 transparency. For example, 255 gives
                // 1.
                float alpha = color.A / 255f;
                graphics.Save();
                graphics.SetTransparency(alpha);
                graphics.DrawRectangle(borderPen, rectangleF);
                graphics.Restore();
            }
        }
        // With no format, or with OnePage layout, layout always ends after this page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.NeedsNewPage |= onePage;
        // Thrown when a row had no room at the top of the page, or when leftover text remains
        // while the header is still active.
        if (noSpace || (rowRemainder != null && showHeader))
        {
            throw new PdfTableException("Not enough space to lay out the table row.");
        }
        return state;
    }

    /// <summary>
    /// Keeps only columns startColumn..endColumn. For example, start 1 and end 3 copy 3 strings
    /// from index 1. The array is returned as is only when both indices are 0.
    /// </summary>
    private string[] GetVisibleColumns(string[] row)
    {
        string[] array = row;
        if (row != null)
        {
            if (startColumn != 0 || endColumn != 0)
            {
                int num = endColumn - startColumn + 1;
                array = new string[num];
                Array.Copy(row, startColumn, array, 0, num);
            }
        }
        return array;
    }

    /// <summary>
    /// Overlap insets by half the pen width on each side, and Inside insets by the full width. With
    /// pen 2 and a rectangle (0,0,100,50), Overlap gives (1,1,98,48) and Inside gives (2,2,96,46).
    /// A null pen returns the bounds unchanged, and any other style throws.
    /// </summary>
    private static RectangleF GetBorderBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
            float num = pen.Width;
            if (overlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                float half = num / 2f;
                bounds.X += half;
                bounds.Y += half;
                bounds.Width -= num;
                bounds.Height -= num;
                return bounds;
            }
            if (overlapStyle != PdfBorderOverlapStyle.Inside)
            {
                throw new ArgumentException(PdfNamedAction.Decrypt("淯地已整制ᩲ\\䱾ᕀ歂査ᅄ嵆⩈歊尌ᱎ\u0010Ⱒ愴̶ܸॺ఼౾බ", 12));
            }
            float num2 = num * 2f;
            bounds.X += num;
            bounds.Y += num;
            bounds.Width -= num2;
            bounds.Height -= num2;
        }
        return bounds;
    }

    /// <summary>
    /// Measures and draws one row, writing leftover cell text back into row. The return value is
    /// true when the row must continue on another page, and height gives the vertical space the row
    /// used.
    /// </summary>
    private bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int count = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out headerStyle);
        BeginRowLayoutEventArgs beginRowLayoutEventArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skip = false;
        // The span map is cleared for each row, so only the begin-row handler can supply spans,
        // and they apply to that row only.
        columnSpanMap = null;
        height = 0f;
        if (beginRowLayoutEventArgs != null)
        {
            cancel = beginRowLayoutEventArgs.Cancel;
            skip = beginRowLayoutEventArgs.Skip;
            columnSpanMap = beginRowLayoutEventArgs.ColumnSpanMap;
            cellStyle = beginRowLayoutEventArgs.CellStyle;
            NormalizeColumnSpanMap();
            // The handler's MinimalHeight acts as a floor under the measured height.
            height = Math.Max(beginRowLayoutEventArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float measured = MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
            if (measured > 0f)
            {
                height = Math.Max(measured, height);
            }
            else
            {
                // A zero or negative measurement replaces the minimum, so a row that did not fit
                // is treated as not placed.
                height = measured;
            }
            lastRowResults = results;
        }
        // Nothing is drawn here. The result is true if measurement was skipped (null results), if
        // any cell still has text, or if Y is already at or below the page bottom.
        if (height <= 0f || cancel)
        {
            bool flag = HasRemainder(results);
            flag |= (currentPageSize.Height - bounds.Y <= 0f);
            return flag;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row taller than the remaining page is left undrawn, and rowIndex is not advanced, so
        // the same row is tried again on the next page.
        if (bottom > currentPageSize.Height && currentPage != null)
        {
            return true;
        }
        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas graphics = (currentPage != null) ? currentPage.Canvas : currentGraphics;
        int skippedCells = 0;
        // A skipped row takes no height, but rowIndex still advances below because no remainder is
        // recorded.
        if (skip)
        {
            height = 0f;
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                // For a span start, GetColumnWidth widens the cell over its covered columns and
                // marks them -1. Those columns then add no spacing, raise no events and do not
                // move X.
                cellBounds.Width = GetColumnWidth(i);
                bool spanned = columnSpanMap != null && columnSpanMap[i] < 0;
                string text = row[i];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs beginCellLayoutEventArgs = RaiseBeginCellLayout(graphics, rowIndex, i, cellBounds, text);
                    if (beginCellLayoutEventArgs != null)
                    {
                        skipCell = beginCellLayoutEventArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                PdfStringLayoutResult cellResult = results[i];
                if (!skipCell && !cellResult.Empty)
                {
                    bool useCellFormat = false;
                    if (beginRowLayoutEventArgs != null)
                    {
                        useCellFormat = beginRowLayoutEventArgs.IgnoreColumnFormat;
                    }
                    // A header drawn with the header style always uses the cell style's format
                    // instead of the column's format.
                    if (isHeader && headerStyle)
                    {
                        useCellFormat = true;
                    }
                    cellResult = DrawCell(cellResult, cellBounds, rowIndex, i, cellStyle, useCellFormat);
                }
                if (!spanned)
                {
                    RaiseEndCellLayout(graphics, rowIndex, i, cellBounds, text);
                }
                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // The row array now holds only the text that did not fit. It becomes rowRemainder
                // when any cell has text left.
                row[i] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // When every cell was skipped by handlers, the row takes no vertical space.
        if (skippedCells == count)
        {
            height = 0f;
        }
        if (hasRemainder)
        {
            rowRemainder = row;
        }
        else
        {
            rowRemainder = null;
            rowIndex = rowIndex + 1;
        }
        // The end-row handler's cancel is passed out through the out parameter and stops the page
        // in LayoutOnPage.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Each span n at index i turns the next n-1 entries into -1 and jumps past them. For example,
    /// [2,0,3,0,0] becomes [2,-1,3,-1,-1]. A negative value that was not overwritten this way
    /// throws.
    /// </summary>
    private void NormalizeColumnSpanMap()
    {
        if (columnSpanMap != null)
        {
            int length = columnSpanMap.Length;
            for (int i = 0; i < length; i++)
            {
                int span = columnSpanMap[i];
                if (span > 1)
                {
                    int end = span + i;
                    i++;
                    while (i < end && i < length)
                    {
                        columnSpanMap[i] = -1;
                        i++;
                    }
                    i--;
                }
                else if (span < 0)
                {
                    throw new PdfTableException(PdfNamedAction.Decrypt("誩钫㾭䮯灱", 9));
                }
            }
        }
    }

    /// <summary>
    /// Null results, which occur when the row was cancelled before measuring, count as leftover
    /// text.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }
        for (int i = 0; i < results.Length; i++)
        {
            if (!string.IsNullOrEmpty(results[i].Remainder))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lays out each visible cell's text within its column width and the available height, minus
    /// border and padding. It returns the tallest cell plus border and padding, or 0 when the row
    /// must move to the next page.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int count = row.Length;
        float height = 0f;
        if (currentPage != null)
        {
            // On a page, the available height is the smaller of the space left on the page and the
            // remaining bounds. On a bare canvas it stays 0.
            height = Math.Min(currentPageSize.Height - bounds.Y, bounds.Height);
        }
        SizeF size = new SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellPadding = Table().Style.CellPadding;
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        size.Height = Shrink(size.Height, borderWidth, overlap);
        if (cellPadding > 0f)
        {
            size.Height = Shrink(size.Height, cellPadding, false);
        }
        results = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = Table().Columns;
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult pdfStringLayoutResult;
            if (columnSpanMap != null && columnSpanMap[i] < 0)
            {
                pdfStringLayoutResult = new PdfStringLayoutResult();
                pdfStringLayoutResult.actualSize = SizeF.Empty;
                results[i] = pdfStringLayoutResult;
                continue;
            }
            string text = row[i];
            size.Width = this.GetColumnWidth(i);
            size.Width = Shrink(size.Width, borderWidth, overlap);
            if (cellPadding > 0f)
            {
                size.Width = Shrink(size.Width, cellPadding, false);
            }
            // Null text becomes empty, while empty text is replaced by a fixed string before
            // layout.
            if (text == null)
            {
                text = string.Empty;
            }
            else if (text.Equals(string.Empty))
            {
                text = PdfNamedAction.Decrypt("滑䫘㨿㴱l缽Ћ᩿珛䅏᩾璁ꬒ諔ﮆ鞀蹂", 12);
            }
            PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
            PdfStringFormat stringFormat = columns[i].StringFormat;
            if (stringFormat == null)
            {
                stringFormat = cellStyle.StringFormat;
            }
            pdfStringLayoutResult = pdfStringLayouter.Layout(text, cellStyle.Font, stringFormat, size);
            // If the table does not allow rows to cross pages, any leftover text forces the row to
            // move. Otherwise, this happens only with the FitElement break type.
            bool fitElement = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
            string remainder = pdfStringLayoutResult.Remainder;
            if (!Table().AllowCrossPages)
            {
                fitElement = !string.IsNullOrEmpty(remainder);
            }
            else
            {
                fitElement &= !string.IsNullOrEmpty(remainder);
            }
            // The first time a row does not fit, every cell is marked as unlaid and 0 is returned,
            // so the row moves to the next page. Recording previousRowIndex means the same row is
            // laid out the next time even if it still does not fit, which prevents endless page
            // breaks.
            if (fitElement && previousRowIndex != rowIndex)
            {
                FillUnlaidResults(results, count, row);
                previousRowIndex = rowIndex;
                height = 0f;
                break;
            }
            // With no vertical room on a page, the cell keeps all its text as remainder and adds
            // no height.
            if (size.Height <= 0f && currentPage != null)
            {
                pdfStringLayoutResult = new PdfStringLayoutResult();
                pdfStringLayoutResult.remainder = text;
                pdfStringLayoutResult.actualSize = SizeF.Empty;
            }
            else
            {
                height = Math.Max(pdfStringLayoutResult.ActualSize.Height, height);
            }
            results[i] = pdfStringLayoutResult;
        }
        // Negative widths make Shrink add the insets back. For example, text height 12 with
        // padding 2 and border 1, not overlapping, gives 12 + 4 + 2 = 18.
        if (height > 0f)
        {
            if (currentPage != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (cellPadding > 0f)
            {
                height = Shrink(height, -cellPadding, false);
            }
            height = Shrink(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Each cell keeps its whole text as remainder with an empty size, so nothing is drawn and the
    /// full row carries over.
    /// </summary>
    private void FillUnlaidResults(PdfStringLayoutResult[] results, int count, string[] row)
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
    /// Calculate width of column.
    /// </summary>
    /// <param name="columnIndex">Column index.</param>
    /// <returns>Width of column.</returns>
    private float GetColumnWidth(int columnIndex)
    {
        float num = columnWidths[columnIndex];
        if (columnSpanMap != null)
        {
            // Spans apply only when the map has one entry per column width.
            if (columnSpanMap.Length == columnWidths.Length)
            {
                int span = columnSpanMap[columnIndex];
                if (span > 1)
                {
                    int length = columnSpanMap.Length;
                    int end = span + columnIndex;
                    float spacing = Table().Style.CellSpacing;
                    // Example: widths [100,80,60], spacing 5 and span 2 at column 0 give 100 + 80
                    // + 5 = 185, and column 1 is marked -1.
                    for (int i = columnIndex + 1; i < end && i < length; i++)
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
    /// Overlap subtracts the width once, and any other style subtracts it twice, with the result
    /// clamped at 0. For example, 50 with width 2 gives 48 or 46. A negative width enlarges the
    /// value.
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
        if (value < 0f)
        {
            value = 0f;
        }
        return value;
    }

    /// <summary>
    /// Paints the cell background and border, then insets by border and padding and draws the
    /// measured lines. The result is returned so DrawRow can read its remainder.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool useCellFormat)
    {
        PdfCanvas graphics = (currentPage != null) ? currentPage.Canvas : currentGraphics;
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float num = Table().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        // Cells covered by a span are not painted, and their empty result leaves no remainder.
        if (columnSpanMap != null)
        {
            if (columnSpanMap[columnIndex] == -1)
            {
                return new PdfStringLayoutResult();
            }
        }
        // Without overlap, the fill and border sit half a pen width inside the cell.
        if (!overlap)
        {
            bounds = GetBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (backgroundBrush != null)
        {
            float alpha = this.GetBrushAlpha(backgroundBrush);
            graphics.Save();
            graphics.SetTransparency(alpha);
            graphics.DrawRectangle(null, backgroundBrush, bounds);
            graphics.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            graphics.Save();
            graphics.SetTransparency(alpha);
            graphics.DrawRectangle(borderPen, null, bounds);
            graphics.Restore();
        }
        // Insets again by half the pen width and then by the padding, which gives the text area.
        bounds = GetBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (num > 0f)
        {
            bounds.X += num;
            bounds.Y += num;
            bounds.Width -= num * 2f;
            bounds.Height -= num * 2f;
        }
        if (result.Empty)
        {
            return result;
        }
        PdfColumn column = Table().Columns[columnIndex];
        PdfStringFormat pdfStringFormat = useCellFormat ? cellStyle.StringFormat : column.StringFormat;
        if (pdfStringFormat == null)
        {
            pdfStringFormat = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        // If the border and padding leave no width or height, the rectangle computed from the
        // measured text size is used instead.
        RectangleF layoutBounds = graphics.GetLayoutRectangle(result.ActualSize, textBounds.X, textBounds.Y, pdfStringFormat);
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
        for (int i = 0; i < result.Lines.Length; i++)
        {
            result.Lines[i].Text = PdfFont.NormalizeText(result.Lines[i].Text);
        }
        graphics.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, pdfStringFormat);
        return result;
    }

    /// <summary>
    /// The header style is used for headers, the alternate style for odd row indices (so row 3 is
    /// alternate), and the default style otherwise. If the chosen style is null, the default style
    /// is used and the header-style flag is cleared.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfTableStyle style = Table().Style;
        PdfCellStyle result;
        isHeaderStyle = false;
        if (isHeader)
        {
            result = style.HeaderStyle;
            isHeaderStyle = true;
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
            isHeaderStyle = false;
        }
        return result;
    }

    /// <summary>
    /// The width to share among columns is the bounds width minus n+1 spacings and the border,
    /// which counts twice for Inside. For example, width 500 with 4 columns, spacing 2 and pen 1
    /// Inside gives 500 - 10 - 2 = 488.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        float num = 0f;
        int num2 = endColumn - startColumn + 1;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        float num3;
        if (borderPen == null)
        {
            num3 = 0f;
        }
        else
        {
            num3 = borderPen.Width;
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            {
                num3 *= 2f;
            }
        }
        num = num3;
        float num4 = bounds.Width - style.CellSpacing * (num2 + 1);
        return Table().Columns.GetWidths(num4 - num, startColumn, endColumn);
    }

    /// <summary>
    /// Leftover text from a partly drawn row takes priority over fetching a new row.
    /// </summary>
    private string[] GetRow(int rowIndex, PdfLayoutParams param)
    {
        string[] result = rowRemainder;
        if (rowRemainder == null)
        {
            string[] array = Table().GetNextRow(ref rowIndex);
            result = this.GetVisibleColumns(array);
        }
        return result;
    }

    /// <summary>
    /// A solid brush uses its color alpha. A gradient uses its first linear color, or the first
    /// interpolation color when both linear colors are empty or fully transparent. Any other brush
    /// is opaque. For example, alpha 128 gives about 0.502.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
        PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush pdfLinearGradientBrush = brush as PdfLinearGradientBrush;
        float result = 1f;
        if (pdfSolidBrush != null)
        {
            PdfRGBColor color = pdfSolidBrush.Color;
            result = color.A / 255f;
        }
        else
        {
            if (pdfLinearGradientBrush != null)
            {
                PdfRGBColor pdfRGBColor = new PdfRGBColor(0, 0, 0);
                PdfRGBColor pdfRGBColor2 = new PdfRGBColor(0, 0, 0);
                PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;
                if (linearColors != null)
                {
                    pdfRGBColor = linearColors[0];
                    pdfRGBColor2 = linearColors[1];
                }
                if ((pdfRGBColor.IsEmpty && pdfRGBColor2.IsEmpty) || (pdfRGBColor.A == 0 && pdfRGBColor2.A == 0))
                {
                    PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                    pdfRGBColor = interpolationColors.Colors[0];
                }
                result = pdfRGBColor.A / 255f;
            }
        }
        return result;
    }

    /// <summary>
    /// Runs only when the element asks for the event, and copies back the handler's cancel flag,
    /// bounds and start row.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool result = false;
        if (GetElement().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            GetElement().OnBeginPageLayout(lightTableBeginPageLayoutEventArgs);
            result = lightTableBeginPageLayoutEventArgs.Cancel;
            bounds = lightTableBeginPageLayoutEventArgs.Bounds;
            startRowIndex = lightTableBeginPageLayoutEventArgs.StartRowIndex;
        }
        return result;
    }

    /// <summary>
    /// The reported row is the last fully drawn row (the next index minus 1). If a remainder
    /// exists, it is the partly drawn row itself.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(CellLayoutState state)
    {
        LightTableEndPageLayoutEventArgs result = null;
        if (GetElement().RaiseEndPageLayout)
        {
            PdfTableLayoutResult pdfTableLayoutResult = GetLayoutResult(state);
            int num = state.StartRowIndex;
            if (rowRemainder == null)
            {
                num--;
            }
            result = new LightTableEndPageLayoutEventArgs(pdfTableLayoutResult, state.Params, num);
            GetElement().OnEndPageLayout(result);
        }
        return result;
    }

    /// <summary>
    /// Returns null when the table does not raise the event. DrawRow then keeps its own style and
    /// sets no spans.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs result = null;
        if (Table().RaiseBeginRowLayout)
        {
            BeginRowLayoutEventArgs beginRowLayoutEventArgs = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table().OnBeginRowLayout(beginRowLayoutEventArgs);
            result = beginRowLayoutEventArgs;
        }
        return result;
    }

    /// <summary>
    /// Returns the handler's cancel flag, or false when the event is not raised.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool result = false;
        if (Table().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table().OnEndRowLayout(endRowLayoutEventArgs);
            result = endRowLayoutEventArgs.Cancel;
        }
        return result;
    }

    /// <summary>
    /// Returns null when the event is not raised, in which case the cell is never skipped.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas graphics, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs result = null;
        if (Table().RaiseBeginCellLayout)
        {
            BeginCellLayoutEventArgs beginCellLayoutEventArgs = new BeginCellLayoutEventArgs(graphics, rowIndex, columnIndex, bounds, value);
            Table().OnBeginCellLayout(beginCellLayoutEventArgs);
            result = beginCellLayoutEventArgs;
        }
        return result;
    }

    private void RaiseEndCellLayout(PdfCanvas graphics, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        if (Table().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(graphics, rowIndex, columnIndex, bounds, value);
            Table().OnEndCellLayout(args);
        }
    }

    /// <summary>
    /// Result of laying out one page, read by DoLayout and by the page events.
    /// </summary>
    private class CellLayoutState
    {
        public PdfPageBase Page2;

        public RectangleF Bounds2;

        /// <summary>
        /// Set when rows run out or when the layout is OnePage, and it ends the page loop in
        /// DoLayout.
        /// </summary>
        public bool NeedsNewPage;

        /// <summary>
        /// Index of the first row laid out on this page.
        /// </summary>
        public int Params;

        /// <summary>
        /// Index of the next row to lay out, which is where the following page starts.
        /// </summary>
        public int StartRowIndex;

        public CellLayoutState()
        {
        }
    }
}
