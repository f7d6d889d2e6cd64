/*
 * Lays out a PdfTable's rows on one or more pages, or on a bare canvas, and draws cell
 * backgrounds, borders, text and an outer table border as it goes. ComputeLayout checks the column
 * range, sizes the bounds and column widths, then loops once per page. Each pass calls LayoutRows,
 * which pulls header and body rows, measures them through LayoutCells and draws them through
 * LayoutRow and DrawCell. Text that does not fit a cell stays in pendingRow, so the next page
 * resumes that row with only its leftover text. Begin and end events for pages, rows and cells let
 * handlers cancel, skip, restyle, span columns or move the bounds and start row.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class TableLayoutEngine : WidgetLayoutBase
{
    /// <summary>
    /// Cell texts of a row left unfinished on the previous page, each entry holding only its
    /// remainder; while non-null, GetRowText returns it instead of fetching a new row.
    /// </summary>
    private string[] pendingRow;
    /// <summary>
    /// Layout results from the most recent LayoutCells call, handed to PdfTableLayoutResult.
    /// </summary>
    private PdfStringLayoutResult[] rowResults;
    /// <summary>
    /// Widths for columns startColumn..endColumn, indexed from zero, computed once per
    /// ComputeLayout from the first page's bounds and reused on later pages.
    /// </summary>
    private float[] columnWidths;
    private PdfPageBase currentPage;
    private SizeF currentSize;
    private PdfCanvas targetCanvas;
    private RectangleF currentBounds;
    private float cellSpacing;
    /// <summary>
    /// Per-row span map taken from the begin-row event: an entry above 1 spans that many columns,
    /// and -1 marks a column covered by a span.
    /// </summary>
    private int[] columnSpanMap;
    /// <summary>
    /// Row index that LayoutCells has already deferred once; -2 means none, so a row that never
    /// fits is deferred only once and then split instead.
    /// </summary>
    private int lastLaidRow;
    /// <summary>
    /// Inclusive column range to lay out, from the table layout format.
    /// </summary>
    private int startColumn;
    private int endColumn;

    /// <summary>
    /// Returns null when the layout widget is not a PdfTable.
    /// </summary>
    public PdfTable Table()
    {
        return GetLayoutWidget() as PdfTable;
    }

    internal TableLayoutEngine(PdfTable table) : base(table) { }

    public void DrawAt(PdfCanvas canvas, PointF location)
    {
        // An empty size gives zero width and height, which ComputeLayout and LayoutRows then fill
        // from the client size.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");
        // These parameters have no Format, so LayoutRows treats the layout as one page and the
        // page loop ends after a single pass.
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        targetCanvas = canvas;
        ComputeLayout(layoutParams);
    }

    protected override PdfLayoutResult ComputeLayout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        PdfTableLayoutFormat pdfTableLayoutFormat = GetTableLayoutFormat(param.Format);
        if (pdfTableLayoutFormat != null)
        {
            startColumn = pdfTableLayoutFormat.StartColumnIndex;
            endColumn = pdfTableLayoutFormat.EndColumnIndex;
        }
        // An EndColumnIndex of 0 counts as unset and is widened to the last column; with 5 columns
        // and start 2 this yields columns 2..4.
        if (endColumn == 0)
        {
            endColumn = Table().Columns.Count - 1;
        }
        if (endColumn < startColumn)
        {
            throw new PdfTableException("EndColumnIndex must be greater than or equal to StartColumnIndex.");
        }
        int count = Table().Columns.Count;
        if (startColumn < 0 || startColumn >= count || endColumn >= count || endColumn - startColumn > count)
        {
            throw new PdfTableException("The column range specified is invalid.");
        }
        // Resets per-layout state so a previous layout's deferred row or leftover text does not
        // carry into this one.
        lastLaidRow = -2;
        pendingRow = null;
        rowResults = null;
        currentPage = param.Page;
        currentSize = currentPage != null ? currentPage.GetClientSize() : targetCanvas.ClientSize;
        currentBounds = param.Bounds;
        if (pdfTableLayoutFormat != null && param.Format.UsePaginateBounds)
        {
            currentBounds = ComputeLayoutBounds(param);
        }
        // A width of zero or less means fill to the right edge; a client width of 500 with X at 40
        // gives 460.
        if (currentBounds.Width <= 0f)
        {
            float width = currentSize.Width - currentBounds.X;
            if (width < 0f)
            {
                throw new PdfTableException("There is not enough width to layout the table.");
            }
            currentBounds.Width = width;
        }
        param.Bounds = currentBounds;
        PdfTableStyle style = Table().Style;
        cellSpacing = style.CellSpacing;
        // When header rows come from the data rows, body rows start after them so they are not
        // drawn again as body rows.
        int startRow = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
        columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;
        RowLayoutState state = null;
        // Each pass lays out one page; the begin-page handler may cancel the pass or change its
        // bounds and start row.
        while (true)
        {
            bool cancel = RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRow);
            if (!cancel)
            {
                state = LayoutRows(startRow, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // requiresNewPage is set when the rows run out or the layout is one page only, so
            // either case ends the loop here.
            if (cancel || state.requiresNewPage)
            {
                return CreateLayoutResult(state);
            }
            // Otherwise the table continues on the page FindNewPage returns, starting at
            // state.endRow, which is still the split row when pendingRow holds leftover text.
            currentPage = base.FindNewPage(currentPage);
            currentSize = currentPage != null ? currentPage.GetClientSize() : targetCanvas.ClientSize;
            firstPage = false;
            startRow = state.endRow;
            currentBounds = ComputeLayoutBounds(param);
            // A zero height on the new page moves Y back to the top.
            if (currentBounds.Height == 0f)
            {
                currentBounds.Y = 0f;
            }
        }
    }

    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        // A non-table format is wrapped so the column range can be read from it; a null format
        // stays null.
        PdfTableLayoutFormat result = format as PdfTableLayoutFormat;
        if (format != null && result == null)
        {
            result = new PdfTableLayoutFormat(format);
        }
        return result;
    }

    private PdfTableLayoutResult CreateLayoutResult(RowLayoutState state)
    {
        PdfPageBase page = (state == null) ? currentPage : state.page;
        RectangleF bounds = (state == null) ? RectangleF.Empty : state.bounds;
        return new PdfTableLayoutResult(page, bounds, state.endRow, rowResults);
    }

    /// <summary>
    /// Lays out rows on the current page until the data ends, a row does not fit or a handler
    /// cancels, then draws the outer border and returns the page, row range and used bounds.
    /// </summary>
    private RowLayoutState LayoutRows(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = currentBounds;
        if (bounds.Height == 0f && currentPage != null)
        {
            // On a page, zero height means all the height below Y.
            bounds.Height = currentSize.Height - bounds.Y;
        }
        RectangleF originalBounds = bounds;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ApplyBorderOverlap(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Reserves the trailing spacing below the last row and right of the last column; each row
        // adds its own leading spacing below.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0f;
        RowLayoutState state = new RowLayoutState();
        bool noProgress = false;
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
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // With header rows taken from the data, the header starts at row 0; with no header rows
        // the header is skipped.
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
        // Held so header rows do not consume the body row's leftover text; it is restored when the
        // header is done.
        string[] savedRow = pendingRow;
        if (layoutHeader)
        {
            pendingRow = null;
        }
        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : targetCanvas;
        bool stop;
        while (true)
        {
            string[] row;
            if (layoutHeader && headerFromColumns)
            {
                // A header built from the columns uses row index -1; if the table yields no header
                // row, the body starts at once.
                rowIndex = -1;
                row = Table().ᜆ();
                if (row == null)
                {
                    layoutHeader = false;
                    rowIndex = startRow;
                    pendingRow = savedRow;
                    continue;
                }
                row = ClipColumns(row);
            }
            else
            {
                row = GetRowText(rowIndex, param);
            }
            // A null row means no data is left, which ends the page loop in ComputeLayout.
            stop = row == null;
            if (row == null)
            {
                state.requiresNewPage = true;
            }
            else
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                bool incomplete = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, layoutHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= incomplete;
                // A zero-height row at the top of the page, or in the header, means nothing can
                // fit; this stops the loop and leads to the exception below instead of endless new
                // pages.
                noProgress |= rowHeight <= 0f && (startRow == rowIndex || layoutHeader);
                stop |= noProgress;
            }
            if (stop)
            {
                break;
            }
            // The header ends after the single column-based row, or after HeaderRowCount data
            // rows, and layout switches to the body at startRow.
            if (layoutHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                layoutHeader = false;
                rowIndex = startRow;
                pendingRow = savedRow;
            }
        }
        // Adds the closing spacing only when the last row took up height.
        if (rowHeight > 0f)
        {
            bounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        state.page = currentPage;
        state.startRow = startRow;
        state.endRow = rowIndex;
        state.bounds = originalBounds;
        // Height actually used on this page; an original Y of 100 and a final Y of 340 give 240.
        state.bounds.Height = bounds.Y - originalBounds.Y;
        RectangleF borderBounds = state.bounds;
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                // With Overlap, half the pen is trimmed first so the bottom stroke lines up with
                // the last row's edge.
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ApplyBorderOverlap(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
            // The border is drawn only when its bottom lies within the client height.
            if (borderBounds.Bottom < currentSize.Height)
            {
                PdfRGBColor color = borderPen.Color;
                // Pen alpha becomes a 0..1 transparency; an alpha of 255 gives 1.
                float transparency = color.Alpha / 255f;
                graphics.Save();
                graphics.SetTransparency(transparency);
                graphics.DrawRectangle(borderPen, borderBounds);
                graphics.Restore();
            }
        }
        // Without a format, or with OnePage layout, no further pages are laid out.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.requiresNewPage |= onePage;
        // Throws when nothing could be placed, or when the header still had leftover text at the
        // end.
        if (noProgress || (pendingRow != null && layoutHeader))
        {
            throw new PdfTableException(PdfNamedAction.DecodeString("", 1));
        }
        return state;
    }

    /// <summary>
    /// Copies only the configured column range; start 1 and end 3 copy three entries from index 1.
    /// The array is returned as is only when both indexes are 0.
    /// </summary>
    private string[] ClipColumns(string[] row)
    {
        string[] result = row;
        if (row != null && (endColumn != 0 || startColumn != 0))
        {
            int length = endColumn - startColumn + 1;
            result = new string[length];
            Array.Copy(row, startColumn, result, 0, length);
        }
        return result;
    }

    /// <summary>
    /// Overlap insets by half the pen on each side, so a 2-wide pen moves X by 1 and shrinks width
    /// by 2; Inside insets by the full pen, moving X by 2 and shrinking width by 4; other styles
    /// throw.
    /// </summary>
    private static RectangleF ApplyBorderOverlap(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
            float doubled = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= doubled;
            bounds.Height -= doubled;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", 9));
        }
        return bounds;
    }

    /// <summary>
    /// Measures a row, checks that it fits, draws each cell and stores any leftover text; returns
    /// true when the row is unfinished or does not fit, which stops LayoutRows.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF rowBounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        columnSpanMap = null;
        rowHeight = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            columnSpanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            ValidateColumnSpanMap();
            // rowHeight is still 0 here, so this keeps a positive MinimalHeight from the handler.
            rowHeight = Math.Max(rowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float height = LayoutCells(param, rowIndex, row, rowBounds, out results, cellStyle);
            // The measured height wins when it is taller; a zero or negative height from a
            // deferred row replaces the minimal height so the row counts as not fitting.
            if (height > 0f)
            {
                rowHeight = Math.Max(height, rowHeight);
            }
            else
            {
                rowHeight = height;
            }
            rowResults = results;
        }
        // Unfinished when any cell has leftover text, results are missing or no room is left below
        // the row's top.
        if (rowHeight <= 0f || cancel)
        {
            bool incomplete = HasRemainder(results);
            incomplete |= currentSize.Height - rowBounds.Y <= 0f;
            return incomplete;
        }
        rowBounds.Height = rowHeight;
        float bottom = rowBounds.Y + rowBounds.Height;
        // On a page, a row whose bottom passes the client height is not drawn and is retried on
        // the next page; on a bare canvas it is drawn anyway.
        if (bottom > currentSize.Height && currentPage != null)
        {
            return true;
        }
        bool hasRemainder = false;
        RectangleF cellBounds = rowBounds;
        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : targetCanvas;
        int skippedCells = 0;
        if (skipRow)
        {
            // A skipped row draws nothing and adds no height, but still counts as done and
            // advances rowIndex.
            rowHeight = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = GetSpannedWidth(column);
                // Covered columns raise no cell events and do not advance X, because the spanning
                // cell's width already includes them.
                bool spanned = columnSpanMap != null && columnSpanMap[column] < 0;
                string text = row[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(graphics, rowIndex, column, cellBounds, text);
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
                if (!skipCell)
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
                    result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    RaiseEndCellLayout(graphics, rowIndex, column, cellBounds, text);
                }
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // Writes the remainder back into the row, so the same array becomes the leftover
                // text carried to the next page.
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
            rowHeight = 0f;
        }
        // With leftover text the same row resumes next; otherwise rowIndex moves to the next row.
        if (hasRemainder)
        {
            pendingRow = row;
        }
        else
        {
            pendingRow = null;
            rowIndex = rowIndex + 1;
        }
        // A cancel from the end-row handler stops LayoutRows through the out parameter; rowIndex
        // has already advanced when the row is complete.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks columns covered by a span as -1; {2,0,1,3,0,0} becomes {2,-1,1,3,-1,-1}, spans past
    /// the end are cut off and negative entries from a handler throw.
    /// </summary>
    private void ValidateColumnSpanMap()
    {
        if (columnSpanMap == null)
        {
            return;
        }
        int length = columnSpanMap.Length;
        for (int i = 0; i < length; i++)
        {
            int span = columnSpanMap[i];
            if (span > 1)
            {
                int end = span + i;
                for (i++; i < end && i < length; i++)
                {
                    columnSpanMap[i] = -1;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.DecodeString("", 8));
            }
        }
    }

    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        // Missing results count as unfinished.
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
    /// Measures every cell of a row against the space left and returns the tallest cell's height
    /// plus padding and border, or 0 when the row is deferred or nothing was measured.
    /// </summary>
    private float LayoutCells(PdfLayoutParams param, int rowIndex, string[] row, RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int columnCount = row.Length;
        float height = 0f;
        if (currentPage != null)
        {
            // Only on a page is the height capped by the space left; otherwise it stays 0.
            height = Math.Min(currentSize.Height - rowBounds.Y, rowBounds.Height);
        }
        SizeF cellSize = new SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellPadding = Table().Style.CellPadding;
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Removes border and padding from the available height; 100 with a 1-wide pen and no
        // overlap gives 98, and padding 2 then gives 94.
        cellSize.Height = Deflate(cellSize.Height, borderWidth, overlap);
        if (cellPadding > 0f)
        {
            cellSize.Height = Deflate(cellSize.Height, cellPadding, false);
        }
        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table().Columns;
        for (int column = 0; column < columnCount; column++)
        {
            PdfStringLayoutResult result;
            if (columnSpanMap != null && columnSpanMap[column] < 0)
            {
                // Covered columns get an empty result so DrawCell and the remainder logic skip
                // them.
                result = new PdfStringLayoutResult();
                result.ᜂ = SizeF.Empty;
            }
            else
            {
                string text = row[column];
                cellSize.Width = GetSpannedWidth(column);
                cellSize.Width = Deflate(cellSize.Width, borderWidth, overlap);
                if (cellPadding > 0f)
                {
                    cellSize.Width = Deflate(cellSize.Width, cellPadding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat format = columns[column].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                // A row is deferred when FitElement is used and text is left over, or, when the
                // table may not cross pages, whenever text is left over.
                bool deferRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!Table().AllowCrossPages)
                {
                    deferRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    deferRow &= !string.IsNullOrEmpty(remainder);
                }
                // The first time a row does not fit, every cell keeps its full text and 0 is
                // returned so the row moves to the next page; on a second try for the same row it
                // is split instead.
                if (deferRow && lastLaidRow != rowIndex)
                {
                    FillUnlaidResults(results, columnCount, row);
                    lastLaidRow = rowIndex;
                    return 0f;
                }
                // With no height left on a page, the whole text becomes the remainder.
                if (cellSize.Height <= 0f && currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.dze = text;
                    result.ᜂ = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = result.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }
            }
            results[column] = result;
        }
        // Converts text height back to row height; text 20 with padding 2 and a 1-wide pen without
        // overlap gives 24, then 26.
        if (height > 0f)
        {
            if (currentPage != null)
            {
                height = Math.Min(rowBounds.Height, height);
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
    /// Marks every cell as not laid out, with its full text as the remainder and zero size.
    /// </summary>
    private void FillUnlaidResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.dze = row[i];
            result.ᜂ = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// Adds the widths of spanned columns plus the spacing between them; widths {50,60,70} with
    /// span 2 at column 0 and spacing 5 give 115. Spans are ignored when the map length differs
    /// from the column count.
    /// </summary>
    private float GetSpannedWidth(int column)
    {
        float width = columnWidths[column];
        if (columnSpanMap == null || columnSpanMap.Length != columnWidths.Length)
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
        float spacing = Table().Style.CellSpacing;
        for (int i = column + 1; i < end && i < count; i++)
        {
            width += columnWidths[i] + spacing;
            columnSpanMap[i] = -1;
        }
        return width;
    }

    /// <summary>
    /// Overlap subtracts the amount once, otherwise once per side; the result never drops below 0,
    /// and a negative amount grows the value.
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
    /// Draws a cell's background and border, then its text inside the border and padding, and
    /// returns the layout result whose remainder LayoutRow keeps.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult layoutResult, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : targetCanvas;
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        // A covered column returns an empty result, so its text is cleared in LayoutRow.
        if (columnSpanMap != null && columnSpanMap[column] == -1)
        {
            return new PdfStringLayoutResult();
        }
        if (!overlap)
        {
            // Without overlap the cell is inset by half the pen so the stroke stays inside the
            // cell.
            bounds = ApplyBorderOverlap(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (backgroundBrush != null)
        {
            float opacity = GetBrushOpacity(backgroundBrush);
            graphics.Save();
            graphics.SetTransparency(opacity);
            graphics.DrawRectangle((PdfPen)null, backgroundBrush, bounds);
            graphics.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float transparency = color.Alpha / 255f;
            graphics.Save();
            graphics.SetTransparency(transparency);
            graphics.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            graphics.Restore();
        }
        // Insets again past the border, and then the padding, to get the text area.
        bounds = ApplyBorderOverlap(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0f)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }
        // An empty result leaves only the background and border drawn.
        if (layoutResult.Empty)
        {
            return layoutResult;
        }
        PdfColumn pdfColumn = Table().Columns[column];
        // Header rows that use the header style ignore the column's string format.
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : pdfColumn.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        RectangleF fittedBounds = graphics.ᜀ(layoutResult.ActualSize, textBounds.X, textBounds.Y, format);
        // A zero-width or zero-height text area takes that dimension from the rectangle graphics.ᜀ
        // returns for the measured size.
        if (textBounds.Width <= 0f)
        {
            textBounds.X = fittedBounds.X;
            textBounds.Width = fittedBounds.Width;
        }
        if (textBounds.Height <= 0f)
        {
            textBounds.Y = fittedBounds.Y;
            textBounds.Height = fittedBounds.Height;
        }
        graphics.ᜀ(layoutResult, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return layoutResult;
    }

    /// <summary>
    /// Header rows use HeaderStyle, odd rows AlternateStyle and even rows DefaultStyle; row 3 uses
    /// AlternateStyle, and a missing style falls back to DefaultStyle.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfTableStyle style = Table().Style;
        isHeaderStyle = false;
        PdfCellStyle result;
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
    /// Subtracts one spacing per column plus one and the table border, doubled for Inside; width
    /// 500, 3 columns, spacing 5 and an Inside 1-wide pen give 478.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int columnCount = endColumn - startColumn + 1;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = ((borderPen != null) ? borderPen.Width : 0f);
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (float)(columnCount + 1) - borderWidth;
        return Table().Columns.ᜀ(width, startColumn, endColumn);
    }

    private string[] GetRowText(int rowIndex, PdfLayoutParams param)
    {
        // Leftover text from an unfinished row takes priority over fetching a new row.
        if (pendingRow != null)
        {
            return pendingRow;
        }
        // rowIndex is a by-value parameter here, so a change made through ref does not reach the
        // caller.
        string[] row = Table().ᜀ(ref rowIndex);
        return ClipColumns(row);
    }

    /// <summary>
    /// A solid brush gives its alpha; a gradient gives the first nonzero alpha of its two linear
    /// colors, else its first interpolation color's alpha; other brushes give 1.
    /// </summary>
    private float GetBrushOpacity(PdfBrush brush)
    {
        PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush pdfLinearGradientBrush = brush as PdfLinearGradientBrush;
        float result = 1f;
        if (pdfSolidBrush != null)
        {
            PdfRGBColor color = pdfSolidBrush.Color;
            result = color.Alpha / 255f;
            return result;
        }
        if (pdfLinearGradientBrush != null)
        {
            PdfRGBColor firstColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor secondColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;
            if (linearColors != null)
            {
                firstColor = linearColors[0];
                secondColor = linearColors[1];
            }
            if ((!firstColor.IsEmpty || !secondColor.IsEmpty) && firstColor.Alpha != 0)
            {
                result = firstColor.Alpha / 255f;
            }
            else if ((!firstColor.IsEmpty || !secondColor.IsEmpty) && secondColor.Alpha != 0)
            {
                result = secondColor.Alpha / 255f;
            }
            else
            {
                PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                firstColor = interpolationColors.Colors[0];
                result = firstColor.Alpha / 255f;
            }
        }
        return result;
    }

    /// <summary>
    /// Handlers may cancel the page and change its bounds and start row, written back through the
    /// ref parameters.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool result = false;
        if (GetLayoutWidget().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            GetLayoutWidget().ᜀ(lightTableBeginPageLayoutEventArgs);
            result = lightTableBeginPageLayoutEventArgs.Cancel;
            bounds = lightTableBeginPageLayoutEventArgs.Bounds;
            startRow = lightTableBeginPageLayoutEventArgs.StartRowIndex;
        }
        return result;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs result = null;
        if (GetLayoutWidget().RaiseEndPageLayout)
        {
            PdfTableLayoutResult pdfTableLayoutResult = CreateLayoutResult(state);
            int endRow = state.endRow;
            // When the last row finished, state.endRow already points past it, so it is moved back
            // to the last completed row; a split row is reported as is.
            if (pendingRow == null)
            {
                endRow--;
            }
            result = new LightTableEndPageLayoutEventArgs(pdfTableLayoutResult, state.startRow, endRow);
            GetLayoutWidget().ᜀ(result);
        }
        return result;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs result = null;
        // Event arguments are built only when the table asks for the event, so a null return means
        // no handler ran.
        if (Table().RaiseBeginRowLayout)
        {
            result = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table().ᜀ(result);
        }
        return result;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF rowBounds)
    {
        bool result = false;
        if (Table().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, completed, rowBounds);
            Table().ᜀ(endRowLayoutEventArgs);
            result = endRowLayoutEventArgs.Cancel;
        }
        return result;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs result = null;
        if (Table().RaiseBeginCellLayout)
        {
            result = new BeginCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
            Table().ᜀ(result);
        }
        return result;
    }

    private void RaiseEndCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (Table().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
            Table().ᜀ(e);
        }
    }

    /// <summary>
    /// Outcome of one page pass; endRow is the next row to lay out, and bounds covers the height
    /// actually used.
    /// </summary>
    private class RowLayoutState
    {
        public PdfPageBase page;
        public RectangleF bounds;
        public bool requiresNewPage;
        public int startRow;
        public int endRow;
    }
}
