/*
 * Lays out a table's string rows onto one or more PDF pages, or onto a bare canvas when there is
 * no page, drawing borders, backgrounds and text as it goes. LayoutTable checks the column range,
 * sets the first bounds and the column widths, then runs a page loop. On each page LayoutOnPage
 * draws the header and then data rows, using LayoutRowBlock to measure each row and
 * DrawCellContent to paint each cell. Text that does not fit is kept in remainderRowData and
 * resumed on the next page. columnSpanMap is per row, and lastLayoutRowIndex stops a row from
 * being pushed forward more than once. Begin and end events are raised for pages, rows and cells,
 * and each may cancel or alter the layout.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Overrides LayoutTable from GridLayoutBase; the public Layout overloads store the canvas and hand
/// the bounds on to the inherited Layout(param).
/// </summary>
internal class TableLayouter : GridLayoutBase
{
    #region Properties
    /// <summary>
    /// The cast uses "as", so this returns null when LightTable is not a PdfTable; the methods
    /// below use it without a null check.
    /// </summary>
    public PdfTable Table
    {
        get { return LightTable as PdfTable; }
    }
    #endregion

    #region Ctors
    internal TableLayouter(PdfTable table)
        : base(table)
    {
    }
    #endregion

    #region Methods

    /// <summary>
    /// An empty size means zero width and height; LayoutTable later widens a zero width to the
    /// client width that remains to the right of location.X.
    /// </summary>
    public void Layout(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Layout(canvas, bounds);
    }

    /// <summary>
    /// The canvas field must be set before Layout(param), because the params built here carry no
    /// page, and client size and all drawing then come from this canvas.
    /// </summary>
    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        this.canvas = canvas;
        Layout(param);
    }

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        // A null format stays null, and other layout classes are wrapped, so later code only tests
        // for null.
        PdfTableLayoutFormat format = ValidateTableLayoutFormat(param.Format);

        //Determine and validate start and end columns.
        if (format != null)
        {
            startColumnIndex = format.StartColumnIndex;
            endColumnIndex = format.EndColumnIndex;
        }
        // An end index of 0 is read as unset and becomes the last column; with 5 columns it
        // becomes 4.
        if (endColumnIndex == 0)
        {
            endColumnIndex = Table.Columns.Count - 1;
        }
        if (endColumnIndex < startColumnIndex)
        {
            throw new PdfTableException("Invalid column range.");
        }

        int totalColumnCount = Table.Columns.Count;
        // Both ends must lie inside the column collection; with 5 columns, start 1 and end 5 fail
        // because 5 >= 5.
        if (startColumnIndex < 0
            || startColumnIndex >= totalColumnCount
            || endColumnIndex >= totalColumnCount
            || endColumnIndex - startColumnIndex > totalColumnCount)
        {
            throw new PdfTableException("Invalid column range.");
        }

        // Per-layout state is cleared so leftovers from an earlier call cannot leak in; -2 matches
        // neither the caption row (-1) nor any data row.
        lastLayoutRowIndex = -2;
        remainderRowData = null;
        lastRowLayoutResults = null;
        currentPage = param.Page;
        clientSize = (currentPage != null) ? currentPage.GetClientSize() : canvas.ClientSize;
        currentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        RowLayoutState state = null;

        if (format != null
            && param.Format.UsePaginateBounds)
        {
            currentBounds = PaginateBounds(param);
        }
        // A zero or negative width is replaced by the client width left of X; for example, client
        // width 600 and X 50 give 550, and an X beyond 600 throws.
        if (currentBounds.Width <= 0f)
        {
            float visibleWidth = clientSize.Width - currentBounds.X;
            if (visibleWidth < 0f)
            {
                throw new PdfTableException("Invalid table bounds.");
            }
            currentBounds.Width = visibleWidth;
        }
        // The final bounds are written back so CalculateColumnWidths and PaginateBounds see the
        // adjusted width.
        param.Bounds = currentBounds;

        PdfTableStyle style = Table.Style;
        cellSpacing = style.CellSpacing;
        // With row-based headers, the first HeaderRowCount rows are the header, so data starts
        // after them.
        int startRow = 0;
        if (style.HeaderSource == PdfHeaderSource.Rows)
        {
            startRow = style.HeaderRowCount;
        }
        // Widths are computed once from the first page's bounds and reused on every later page.
        columnWidths = CalculateColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // The begin-page handler may cancel, or may replace the bounds and the start row for
            // this page.
            bool cancel = RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRow);
            LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(startRow, param, firstPage);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // If the handler cancels before the first page, state is still null;
            // ConstructLayoutResult handles that case.
            if (cancel || state.IsFinished)
            {
                result = ConstructLayoutResult(state);
                break;
            }
            // For later pages the bounds come from PaginateBounds, and a zero height moves Y to
            // the top.
            currentPage = GetNextPage(currentPage);
            clientSize = (currentPage != null) ? currentPage.GetClientSize() : canvas.ClientSize;
            firstPage = false;
            // NextRowIndex points at the row still holding remainder text, or at the next whole
            // row.
            startRow = state.NextRowIndex;
            currentBounds = PaginateBounds(param);
            if (currentBounds.Height == 0f)
            {
                currentBounds.Y = 0f;
            }
        }

        return result;
    }

    private PdfTableLayoutFormat ValidateTableLayoutFormat(PdfTextLayout textLayout)
    {
        PdfTableLayoutFormat format = textLayout as PdfTableLayoutFormat;
        //Bring parameters into right format if necessary (i.e. wrong class type)
        if (format == null
            && textLayout != null)
        {
            format = new PdfTableLayoutFormat(textLayout);
        }
        return format;
    }

    /// <summary>
    /// A null state gives a result on the current page with empty bounds and next row 0.
    /// </summary>
    private PdfTableLayoutResult ConstructLayoutResult(RowLayoutState state)
    {
        PdfPageBase page;
        RectangleF bounds;
        int nextRowIndex;

        if (state != null)
        {
            page = state.Page;
            bounds = state.Bounds;
            nextRowIndex = state.NextRowIndex;
        }
        else
        {
            page = currentPage;
            bounds = RectangleF.Empty;
            nextRowIndex = 0;
        }
        PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, nextRowIndex, lastRowLayoutResults);
        return result;
    }

    private RowLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF drawBounds = currentBounds;
        // Only a page gives a height limit; on a bare canvas a zero height stays zero.
        if (drawBounds.Height == 0f && currentPage != null)
        {
            drawBounds.Height = clientSize.Height - drawBounds.Y;
        }
        RectangleF startBounds = drawBounds;
        PdfTableStyle style = Table.Style;
        PdfPen gridPen = style.BorderPen;

        //determine border width and initial drawing offset
        if (gridPen != null)
        {
            // The outer table border is taken off the drawing area before any row is placed.
            drawBounds = AdjustInnerBounds(drawBounds, gridPen, style.BorderOverlapStyle);
        }
        // One cell spacing is reserved at the right and bottom edges; each row adds its own
        // leading spacing below.
        drawBounds.Height -= cellSpacing;
        drawBounds.Width -= cellSpacing;

        float rowHeight = 0f;
        RowLayoutState state = new RowLayoutState();
        bool rowDoesNotFit = false;

        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool captionHeader = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-based headers restart at row 0 so the header rows are drawn again; a count of 0
        // turns the header off.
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

        // The remainder is saved and cleared while the header is drawn, so header rows read fresh
        // table data; it is restored when data rows resume.
        string[] savedRemainder = remainderRowData;
        if (drawHeader)
        {
            remainderRowData = null;
        }
        PdfCanvas graphics = (currentPage != null) ? currentPage.Canvas : canvas;

        while (true)
        {
            string[] rowData = null;
            if (drawHeader && captionHeader)
            {
                // The caption row uses index -1, which GetCellStyle and the events receive as the
                // row number.
                rowIndex = -1;
                rowData = Table.GetColumnCaptions();
                // With no captions the loop moves straight to the data rows and restores the saved
                // remainder.
                if (rowData == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    remainderRowData = savedRemainder;
                    continue;
                }
                rowData = AdaptRowData(rowData);
            }
            else
            {
                rowData = GetRowData(rowIndex, param);
            }

            // Null row data means the table has no more rows, so the layout is finished.
            bool stop = rowData == null;
            if (rowData == null)
            {
                state.IsFinished = true;
            }
            else
            {
                drawBounds.Y += cellSpacing;
                drawBounds.Height -= cellSpacing;
                // LayoutRow advances rowIndex only when the row is drawn completely, and it may
                // report stop through the cancel event.
                bool incomplete = LayoutRow(param, ref rowIndex, rowData, drawBounds, out rowHeight, drawHeader, out stop);
                drawBounds.Y += rowHeight;
                drawBounds.Height -= rowHeight;
                stop |= incomplete;
                // A zero-height first row on a page, or a zero-height header row, cannot be fixed
                // by moving to the next page, so it is flagged and throws below.
                rowDoesNotFit |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
                stop |= rowDoesNotFit;
            }

            if (stop)
            {
                break;
            }

            // After the single caption row, or after the last header row, layout switches to data
            // starting at startRowIndex with the saved remainder.
            if (drawHeader && (captionHeader || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                remainderRowData = savedRemainder;
            }
        }

        // Trailing spacing and the bottom border width are added so the reported height covers the
        // whole drawn table.
        if (rowHeight > 0f)
        {
            drawBounds.Y += cellSpacing;
        }
        if (gridPen != null)
        {
            drawBounds.Y += gridPen.Width;
        }

        state.Page = currentPage;
        state.StartRowIndex = startRowIndex;
        state.NextRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The state bounds start at the page-level bounds, before the border inset, and span down
        // to the last drawn content.
        state.Bounds.Height = drawBounds.Y - startBounds.Y;

        RectangleF borderBounds = state.Bounds;
        if (gridPen != null)
        {
            // With Overlap the measured height already holds a full pen width; removing half of it
            // and then insetting by half on each side centers the stroke on the outer edge.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= gridPen.Width / 2f;
            }
            borderBounds = AdjustInnerBounds(borderBounds, gridPen, PdfBorderOverlapStyle.Overlap);
        }

        // The outer border is drawn only when its bottom lies above the client height.
        if (gridPen != null && borderBounds.Bottom < clientSize.Height)
        {
            PdfRGBColor color = gridPen.Color;
            // The pen's alpha is mapped to 0..1; for example, A=255 gives 1 and A=0 gives 0.
            float transparency = color.A / 255f;
            graphics.Save();
            graphics.SetTransparency(transparency);
            graphics.DrawRectangle(gridPen, borderBounds);
            graphics.Restore();
        }

        // Without a format, or with OnePage, the layout stops after this page even if rows remain.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.IsFinished |= onePage;

        // This also throws when the loop stopped inside the header with text left over, because a
        // header that does not fit would repeat on every page.
        if (rowDoesNotFit || (remainderRowData != null && drawHeader))
        {
            throw new PdfTableException("The row can't be laid out within the page bounds.");
        }
        return state;
    }

    /// <returns>Table row data shortened to the visible column range</returns>
    private string[] AdaptRowData(string[] data)
    {
        // The array is sliced whenever either index is nonzero; for example, start 1 and end 3
        // copy 3 items beginning at index 1.
        string[] dataAdapted = data;
        if (data != null && (endColumnIndex != 0 || startColumnIndex != 0))
        {
            //Table column range is subset of items available 
            int columnsToShow = endColumnIndex - startColumnIndex + 1;
            dataAdapted = new string[columnsToShow];
            Array.Copy(data, startColumnIndex, dataAdapted, 0, columnsToShow);
        }
        return dataAdapted;
    }

    /// <summary>
    /// Calculates inner bounds removing given border padding
    /// </summary>
    private static RectangleF AdjustInnerBounds(RectangleF bounds, PdfPen borderPen, PdfBorderOverlapStyle style)
    {
        // A null pen leaves the bounds unchanged, which lets callers pass a cell pen without
        // testing it.
        if (borderPen == null)
        {
            return bounds;
        }

        float borderWidth = borderPen.Width;
        // With Overlap only half the stroke falls inside; a pen of width 2 on a 100-wide box gives
        // X+1 and width 98.
        if (style == PdfBorderOverlapStyle.Overlap)
        {
            float borderWidthSplit = borderWidth / 2f;
            bounds.X += borderWidthSplit;
            bounds.Y += borderWidthSplit;
            bounds.Width -= borderWidth;
            bounds.Height -= borderWidth;
        }
        else if (style == PdfBorderOverlapStyle.Inside)
        {
            // With Inside the whole stroke falls inside; a pen of width 2 on a 100-wide box gives
            // X+2 and width 96.
            float compWidth = borderWidth * 2f;
            bounds.X += borderWidth;
            bounds.Y += borderWidth;
            bounds.Width -= compWidth;
            bounds.Height -= compWidth;
        }
        else
        {
            throw new ArgumentException("Invalid border overlap style.");
        }
        return bounds;
    }

    /// <returns>True if the row was not laid out completely on the current page</returns>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] rowData, RectangleF drawBounds,
                           out float rowOffset, bool isHeaderRow, out bool cancel)
    {
        int colCount = columnWidths.Length;
        PdfStringLayoutResult[] rowStringResult = null;
        bool headerStyleUsed;
        // The style is chosen before the row event, and the event may replace it.
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeaderRow, out headerStyleUsed);
        BeginRowLayoutEventArgs rowEvent = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // Spans are reset for each row and come only from the begin-row event.
        columnSpanMap = null;
        rowOffset = 0f;

        if (rowEvent != null)
        {
            cancel = rowEvent.Cancel;
            skipRow = rowEvent.Skip;
            columnSpanMap = rowEvent.ColumnSpanMap;
            cellStyle = rowEvent.CellStyle;
            ResolveColumnSpans();
            // MinimalHeight sets a lower bound that the measured text height can raise.
            rowOffset = Math.Max(rowEvent.MinimalHeight, rowOffset);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float stringLayoutHeight = LayoutRowBlock(param, rowIndex, rowData, drawBounds, out rowStringResult, cellStyle);
            if (stringLayoutHeight > 0f)
            {
                rowOffset = Math.Max(stringLayoutHeight, rowOffset);
            }
            else
            {
                // A measured height of zero or less overrides the minimum, so a row that is moved
                // or does not fit stays undrawn.
                rowOffset = stringLayoutHeight;
            }
            // The measurement is kept for the final layout result, even when the row is later left
            // undrawn.
            lastRowLayoutResults = rowStringResult;
        }

        // Nothing is drawn here; the row is incomplete if measuring was skipped, if any cell has
        // leftover text, or if the row starts at or below the client bottom.
        if (rowOffset <= 0f || cancel)
        {
            bool incomplete = LayoutStringResults(rowStringResult);
            incomplete |= clientSize.Height - drawBounds.Y <= 0f;
            return incomplete;
        }

        drawBounds.Height = rowOffset;
        float rowBottom = drawBounds.Y + drawBounds.Height;
        // A row that would cross the client bottom is not drawn and rowIndex is not advanced, so
        // the next page tries it again.
        if (rowBottom > clientSize.Height && currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF tempBounds = drawBounds;
        PdfCanvas graphics = (currentPage != null) ? currentPage.Canvas : canvas;
        int skippedCells = 0;

        // A skipped row takes no height and draws nothing, yet rowIndex still advances below
        // because no remainder is recorded.
        if (skipRow)
        {
            rowOffset = 0f;
        }
        else
        {
            for (int colIndex = 0; colIndex < colCount; colIndex++)
            {
                tempBounds.Width = GetColumnWidth(colIndex);
                // Covered columns get no spacing, no cell events and no X advance; their width is
                // already in the spanning cell from GetColumnWidth.
                bool covered = columnSpanMap != null && columnSpanMap[colIndex] < 0;
                string cellText = rowData[colIndex];
                bool skipCell = false;

                if (!covered)
                {
                    tempBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs cellEvent = RaiseBeginCellLayout(graphics, rowIndex, colIndex, tempBounds, cellText);
                    if (cellEvent != null)
                    {
                        skipCell = cellEvent.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }

                // A skipped cell keeps its measured result, so its leftover text still carries
                // over to the next page.
                PdfStringLayoutResult cellResult = rowStringResult[colIndex];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (rowEvent != null)
                    {
                        ignoreColumnFormat = rowEvent.IgnoreColumnFormat;
                    }
                    // When the header style is used it overrides the column string formats.
                    if (isHeaderRow && headerStyleUsed)
                    {
                        ignoreColumnFormat = true;
                    }
                    cellResult = DrawCellContent(cellResult, tempBounds, rowIndex, colIndex, cellStyle, ignoreColumnFormat);
                }

                if (!covered)
                {
                    RaiseEndCellLayout(graphics, rowIndex, colIndex, tempBounds, cellText);
                }

                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // rowData is overwritten in place with each cell's leftover text, so the same
                // array becomes the next page's row data.
                rowData[colIndex] = remainder;

                if (!covered)
                {
                    tempBounds.X += tempBounds.Width;
                }
            }
        }

        // If every cell was skipped the row takes no vertical space.
        if (skippedCells == colCount)
        {
            rowOffset = 0f;
        }

        // With leftover text the row stays current and resumes on the next page; otherwise the
        // index moves to the next row.
        if (hasRemainder)
        {
            remainderRowData = rowData;
        }
        else
        {
            remainderRowData = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row handler's cancel replaces any cancel value from the begin-row event.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, drawBounds);
        return hasRemainder;
    }

    /// <summary>
    /// Resets column span index by marking the covered columns
    /// </summary>
    private void ResolveColumnSpans()
    {
        // Turns span counts into markers; for example, [3,1,1,2,1] becomes [3,-1,-1,2,-1]. Values
        // of 0 or 1 are left as they are.
        if (columnSpanMap == null)
        {
            return;
        }

        int len = columnSpanMap.Length;
        for (int k = 0; k < len; k++)
        {
            int colSpan = columnSpanMap[k];
            if (colSpan > 1)
            {
                int lastColumn = colSpan + k;
                // The inner loop steps k past the covered columns, and k-- undoes the outer loop's
                // increment so the next span is not skipped.
                for (k++; k < lastColumn && k < len; k++)
                {
                    columnSpanMap[k] = -1;
                }
                k--;
            }
            else if (colSpan < 0)
            {
                // A negative value before resolution is rejected, because -1 is reserved for
                // covered columns.
                throw new PdfTableException("Invalid column span.");
            }
        }
    }

    /// <returns>Flag determining if laid out cells have remainders</returns>
    private bool LayoutStringResults(PdfStringLayoutResult[] stringLayoutResult)
    {
        // A null array, which occurs when the row was cancelled before measuring, counts as
        // incomplete.
        if (stringLayoutResult != null)
        {
            for (int count = 0; count < stringLayoutResult.Length; count++)
            {
                PdfStringLayoutResult result = stringLayoutResult[count];
                if (result.Remainder != null)
                {
                    if (result.Remainder != string.Empty)
                    {
                        return true;
                    }
                }
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Calculate the height for the row and return the string layout result
    /// </summary>
    private float LayoutRowBlock(PdfLayoutParams param, int rowIndex, string[] rowData, RectangleF drawBounds,
                                 out PdfStringLayoutResult[] stringResults, PdfCellStyle cellStyle)
    {
        int colCount = rowData.Length;
        float blockHeight = 0f;
        // Only on a page is the height limited, to the smaller of the space left on the page and
        // the draw bounds.
        if (currentPage != null)
        {
            blockHeight = Math.Min(clientSize.Height - drawBounds.Y, drawBounds.Height);
        }

        // The width set here is replaced for each column; blockHeight is then reused to hold the
        // tallest cell.
        SizeF fullSize = new SizeF(columnWidths[0], blockHeight);
        float innerBorderWidth = cellStyle.BorderPen.Width;
        float cellPadding = Table.Style.CellPadding;
        bool drawOutsideOverlapped = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        blockHeight = 0f;

        // Space for the border and padding is removed; height 100 with border 1 not overlapped
        // gives 98, and padding 2 then gives 94.
        fullSize.Height = SubstractCellPadding(fullSize.Height, innerBorderWidth, drawOutsideOverlapped);
        if (cellPadding > 0f)
        {
            fullSize.Height = SubstractCellPadding(fullSize.Height, cellPadding, false);
        }

        stringResults = new PdfStringLayoutResult[colCount];
        PdfColumnCollection columns = Table.Columns;
        for (int colIndex = 0; colIndex < colCount; colIndex++)
        {
            PdfStringLayoutResult result = null;
            // Covered cells measure as empty, so they add no height.
            if (columnSpanMap != null && columnSpanMap[colIndex] < 0)
            {
                result = new PdfStringLayoutResult();
                result.actualSize = SizeF.Empty;
            }
            else
            {
                string content = rowData[colIndex];
                fullSize.Width = GetColumnWidth(colIndex);
                fullSize.Width = SubstractCellPadding(fullSize.Width, innerBorderWidth, drawOutsideOverlapped);
                if (cellPadding > 0f)
                {
                    fullSize.Width = SubstractCellPadding(fullSize.Width, cellPadding, false);
                }
                if (content == null)
                {
                    content = string.Empty;
                }

                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat stringFormat = columns[colIndex].StringFormat;
                if (stringFormat == null)
                {
                    stringFormat = cellStyle.StringFormat;
                }
                result = layouter.Layout(content, cellStyle.Font, stringFormat, fullSize);

                // When crossing pages is not allowed, any overflow moves the row; otherwise only
                // the FitElement break type does.
                bool moveRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!Table.AllowCrossPages)
                {
                    moveRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveRow &= !string.IsNullOrEmpty(remainder);
                }

                // lastLayoutRowIndex lets a row move to the next page only once; on the second
                // attempt it is split instead, so the layout does not loop forever.
                if (moveRow && lastLayoutRowIndex != rowIndex)
                {
                    //Move the whole row to the next page
                    FillRemainders(stringResults, colCount, rowData);
                    lastLayoutRowIndex = rowIndex;
                    blockHeight = 0f;
                    break;
                }

                // With no usable height, the whole cell text becomes the remainder and adds no
                // height.
                if (fullSize.Height <= 0f && currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.remainder = content;
                    result.actualSize = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = result.ActualSize;
                    blockHeight = Math.Max(actualSize.Height, blockHeight);
                }
            }
            stringResults[colIndex] = result;
        }

        // The height is capped on a page and then the padding and border are added back; text 20
        // with padding 2 and border 1 not overlapped gives 26.
        if (blockHeight > 0f)
        {
            if (currentPage != null)
            {
                blockHeight = Math.Min(drawBounds.Height, blockHeight);
            }
            if (cellPadding > 0f)
            {
                blockHeight = SubstractCellPadding(blockHeight, -cellPadding, false);
            }
            blockHeight = SubstractCellPadding(blockHeight, -innerBorderWidth, drawOutsideOverlapped);
        }
        return blockHeight;
    }

    /// <summary>
    /// Every cell, covered ones included, gets its full text as the remainder and an empty size, so
    /// the row measures as zero height and carries over whole.
    /// </summary>
    private void FillRemainders(PdfStringLayoutResult[] stringResults, int count, string[] rowData)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.remainder = rowData[i];
            result.actualSize = SizeF.Empty;
            stringResults[i] = result;
        }
    }

    /// <summary>
    /// A spanning cell covers its columns plus the spacing between them; widths [50,60,70] with
    /// span 2 at index 0 and spacing 4 give 114.
    /// </summary>
    private float GetColumnWidth(int columnIndex)
    {
        float columnWidth = columnWidths[columnIndex];

        // Spans are used only when the map has exactly one entry per laid-out column; the covered
        // columns are also marked -1 here.
        if (columnSpanMap != null && columnSpanMap.Length == columnWidths.Length)
        {
            int columnSpan = columnSpanMap[columnIndex];
            if (columnSpan > 1)
            {
                int count = columnSpanMap.Length;
                int lastColumn = columnSpan + columnIndex;
                float spacing = Table.Style.CellSpacing;
                for (int j = columnIndex + 1; j < lastColumn && j < count; j++)
                {
                    columnWidth += columnWidths[j] + spacing;
                    columnSpanMap[j] = -1;
                }
            }
        }
        return columnWidth;
    }

    /// <summary>
    /// Overlapped edges lose the value once and other edges lose it twice; a negative value adds it
    /// back instead, and the result never drops below 0.
    /// </summary>
    private static float SubstractCellPadding(float value, float padding, bool rightOverlapped)
    {
        if (rightOverlapped)
        {
            value -= padding;
        }
        else
        {
            value -= padding * 2f;
        }

        if (value < 0f)
        {
            value = 0f;
        }
        return value;
    }

    private PdfStringLayoutResult DrawCellContent(PdfStringLayoutResult cellResult, RectangleF bounds, int rowIndex, int colIndex,
                                                  PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas graphics = (currentPage != null) ? currentPage.Canvas : canvas;
        bool overlapped = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        PdfPen currentPen = cellStyle.BorderPen;
        PdfBrush brush = cellStyle.BackgroundBrush;

        // Covered cells are not painted and return an empty result, so they produce no remainder.
        if (columnSpanMap != null && columnSpanMap[colIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // Without overlap the cell border is moved inward by half its width so the stroke stays
        // inside the cell.
        if (!overlapped)
        {
            bounds = AdjustInnerBounds(bounds, currentPen, PdfBorderOverlapStyle.Overlap);
        }

        // Draw Background
        if (brush != null)
        {
            float brushTransparency = GetBrushTransparency(brush);
            graphics.Save();
            graphics.SetTransparency(brushTransparency);
            graphics.DrawRectangle(null, brush, bounds);
            graphics.Restore();
        }

        //Draw Border
        if (currentPen != null)
        {
            PdfRGBColor penColor = currentPen.Color;
            float penTransparency = penColor.A / 255f;
            graphics.Save();
            graphics.SetTransparency(penTransparency);
            graphics.DrawRectangle(currentPen, null, bounds);
            graphics.Restore();
        }

        // Text is inset past the cell border and the padding, so it never overlaps the stroke.
        bounds = AdjustInnerBounds(bounds, currentPen, PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0f)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }

        // An empty result has no text, but its background and border have already been drawn
        // above.
        if (cellResult.Empty)
        {
            return cellResult;
        }

        PdfColumn column = Table.Columns[colIndex];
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
        RectangleF layoutBounds = graphics.GetLayoutRectangle(cellResult.ActualSize, textBounds.X, textBounds.Y, format);
        // Unbounded width or height, as on a bare canvas, is taken from the layout rectangle of
        // the measured text.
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

        graphics.DrawStringLayoutResult(cellResult, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return cellResult;
    }

    /// <summary>
    /// The header style is chosen first, so the caption row (-1) never reaches the odd/even test;
    /// for example, row 3 uses AlternateStyle and row 4 uses DefaultStyle.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool forHeaderRow, out bool headerMode)
    {
        PdfCellStyle cellStyle;
        PdfTableStyle style = Table.Style;
        headerMode = false;

        if (forHeaderRow)
        {
            cellStyle = style.HeaderStyle;
            headerMode = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            cellStyle = style.AlternateStyle;
        }
        else
        {
            cellStyle = style.DefaultStyle;
        }

        // A missing style falls back to DefaultStyle, and header mode is then reported as off.
        if (cellStyle == null)
        {
            cellStyle = style.DefaultStyle;
            headerMode = false;
        }
        return cellStyle;
    }

    private float[] CalculateColumnWidths(RectangleF bounds)
    {
        int columnCount = endColumnIndex - startColumnIndex + 1;
        PdfTableStyle tableStyle = Table.Style;
        PdfPen gridPen = tableStyle.BorderPen;
        // The Inside style counts the border on both sides; Overlap counts one full width.
        float gridWidth = (gridPen != null) ? gridPen.Width : 0f;
        if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            gridWidth *= 2f;
        }

        // For example, width 500, 3 columns, spacing 2 and an Inside pen of 1 give 500 - 8 - 2 =
        // 490.
        float maxWidth = bounds.Width - tableStyle.CellSpacing * (columnCount + 1) - gridWidth;

        float[] arrWidth = Table.Columns.GetColumnWidthsWithinRange(maxWidth, startColumnIndex, endColumnIndex);

        return arrWidth;
    }

    private string[] GetRowData(int rowIndex, PdfLayoutParams param)
    {
        string[] data;
        // Leftover text from a row split on the previous page is used before the next table row is
        // fetched.
        if (remainderRowData != null)
        {
            data = remainderRowData;
        }
        else
        {
            // rowIndex is a local copy here, so any change made through ref does not reach the
            // caller.
            data = Table.GetRowData(ref rowIndex);
            data = AdaptRowData(data);
        }
        return data;
    }

    private float GetBrushTransparency(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float transparency = 1f;

        // A solid brush uses its alpha, other brush types stay fully opaque, and a gradient uses
        // its first linear color.
        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            transparency = color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor firstColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor secondColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] linearColors = gradientBrush.LinearColors;
            if (linearColors != null)
            {
                firstColor = linearColors[0];
                secondColor = linearColors[1];
            }

            // When both linear colors are empty or fully transparent, the first interpolation
            // color supplies the alpha.
            if ((firstColor.IsEmpty && secondColor.IsEmpty) || (firstColor.A == 0 && secondColor.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                firstColor = blend.Colors[0];
            }
            transparency = firstColor.A / 255f;
        }
        return transparency;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        // The begin-page event is built only when the table asks for it, and the handler may
        // replace the bounds and start row.
        if (LightTable.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            LightTable.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (LightTable.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = ConstructLayoutResult(state);
            int rowIndex = state.NextRowIndex;
            // With no leftover text NextRowIndex is one past the last drawn row, so one is
            // subtracted; with leftover text the split row itself is reported as last.
            if (remainderRowData == null)
            {
                rowIndex--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, rowIndex);
            LightTable.OnEndPageLayout(args);
        }
        return args;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs beginRowArgs = null;
        // Returns null when the event is off; LayoutRow reads null as no cancel, no skip and no
        // spans.
        if (Table.RaiseBeginRowLayout)
        {
            beginRowArgs = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.OnBeginRowLayout(beginRowArgs);
        }
        return beginRowArgs;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        if (Table.RaiseEndRowLayout)
        {
            // completed is true only when the row left no remainder text.
            EndRowLayoutEventArgs rowArgs = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.OnEndRowLayout(rowArgs);
            cancel = rowArgs.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas graphics, int rowIndex, int colIndex, RectangleF bounds, string data)
    {
        BeginCellLayoutEventArgs beginCellArgs = null;
        // Returns null when the event is off, and the cell is then drawn.
        if (Table.RaiseBeginCellLayout)
        {
            beginCellArgs = new BeginCellLayoutEventArgs(graphics, rowIndex, colIndex, bounds, data);
            Table.OnBeginCellLayout(beginCellArgs);
        }
        return beginCellArgs;
    }

    private void RaiseEndCellLayout(PdfCanvas graphics, int rowIndex, int colIndex, RectangleF bounds, string data)
    {
        // Raised for every cell that is not covered, even when its drawing was skipped.
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs endCellArgs = new EndCellLayoutEventArgs(graphics, rowIndex, colIndex, bounds, data);
            Table.OnEndCellLayout(endCellArgs);
        }
    }

    #endregion

    /// <summary>
    /// Holds one page's outcome: the page, the area used, whether layout is finished, and the row
    /// range for events and the result.
    /// </summary>
    private class RowLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool IsFinished;
        public int StartRowIndex;
        public int NextRowIndex;

        public RowLayoutState()
        {
        }
    }
}
