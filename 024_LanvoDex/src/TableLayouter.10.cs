/*
 * Lays out a PdfTable row by row onto a single canvas or across a chain of pages, drawing each
 * cell's background, border and wrapped text. Layout runs the page loop: it sets the column range
 * and usable bounds, computes column widths once, then calls LayoutPage for each page. LayoutPage
 * walks the header and data rows through LayoutRow, which measures cells with MeasureRow and draws
 * them with DrawCell. Text that does not fit is kept in pendingStrings and resumed on the next
 * page, and the row to continue from travels in the returned RowLayoutState. Begin and end events
 * for pages, rows and cells let handlers cancel, skip, or change bounds, styles and column spans.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal partial class TableLayouter : GridLayoutBase
{
    #region Properties
    /// <summary>
    /// Casts jhf() with "as", so this is null when that object is not a PdfTable.
    /// </summary>
    public PdfTable Table
    {
        get { return this.jhf() as PdfTable; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="TableLayouter" />  class.
    /// </summary>
    /// <param name="table">table being layouted</param>
    internal TableLayouter(PdfTable table)
        : base(table)
    {
    }
    #endregion
    #region Methods
    /// <summary>
    /// Draws the table on the specified Canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="location">The location of the upper left corner of the table.</param>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // A zero size is filled in later: Layout replaces a width of zero or less with the room
        // left to the client edge, and LayoutPage replaces a zero height with the room to the page
        // bottom when a page is set.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }
    /// <summary>
    /// Draws the table on the specified Canvas.
    /// </summary>
    /// <param name="canvas">The Canvas.</param>
    /// <param name="bounds">The bounds of the drawing area.</param>
    /// <exception cref="System.ArgumentNullException">canvas</exception>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        const string ParamName = "canvas";

        if (canvas == null)
            throw new ArgumentNullException(ParamName);

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;

        // Stored in a field because layout and drawing fall back on this canvas whenever no page
        // is set.
        this.canvas = canvas;
        jhi(param);
    }
    /// <summary>
    /// Lays out the table page by page.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        const string ParamName = "param";

        if (param == null)
            throw new ArgumentNullException(ParamName);

        // define overridable format
        PdfTableLayoutFormat format = GetTableFormat(param.Format);

        // step 1. set start and end column indexes.
        if (format != null)
        {
            // A format taken from the parameters overrides the column range kept on this instance.
            startColumnIndex = format.StartColumnIndex;
            endColumnIndex = format.EndColumnIndex;
        }
        // An end index of zero means "through the last column". With 5 columns, 0 becomes 4.
        if (endColumnIndex == 0)
        {
            endColumnIndex = Table.Columns.Count - 1;
        }

        // check
        if (endColumnIndex < startColumnIndex)
            throw new PdfTableException("Can't draw empty table.");

        int columnCount = Table.Columns.Count;  // current table column count

        // Rejects ranges outside the table. With 3 columns, a range of 0..2 passes but 0..3
        // throws.
        if (startColumnIndex < 0 || startColumnIndex >= columnCount || endColumnIndex >= columnCount || endColumnIndex - startColumnIndex > columnCount)
            throw new PdfTableException("Can't draw empty table");
        // Set to -2 so no row index matches it, not even -1, which marks a header taken from
        // columns. MeasureRow can therefore defer any row to the next page once.
        lastRowIndex = -2;
        pendingStrings = null;
        lastCellResults = null;
        // A null page means the table is drawn straight onto the canvas given to LayoutInBounds.
        page = param.Page;
        if (page != null)
            clientSize = page.GetClientSize();
        else
            clientSize = canvas.ClientSize;

        // calculate rest bounds
        pageBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        RowLayoutState currentPageDataLayout = null;

        if (format != null && param.Format.UsePaginateBounds)
        {
            // With paginate bounds, the bounds come from jhf(param) instead of param.Bounds.
            pageBounds = jhf(param);
        }
        if (pageBounds.Width <= 0)
        {
            // Example: a client width of 500 and X of 50 give a width of 450. An X of 600 throws
            // instead.
            float widthDelta = clientSize.Width - pageBounds.X;

            if (widthDelta < 0)
                throw new PdfTableException("Can't draw empty table");

            pageBounds.Width = widthDelta;
        }

        // Written back so CalculateColumnWidths and LayoutPage see the adjusted bounds.
        param.Bounds = pageBounds;

        PdfTableStyle tableStyle = Table.Style;
        cellSpacing = tableStyle.CellSpacing;

        int headerRowCount;
        // Header rows count only when the header comes from rows. Otherwise the header text comes
        // from the table separately and data starts at row 0.
        if (tableStyle.HeaderSource != PdfHeaderSource.Rows)
            headerRowCount = 0;
        else
            headerRowCount = tableStyle.HeaderRowCount;
        // Data rows begin after the header rows. With 2 header rows, the first data row is 2.
        int nextIndex = headerRowCount;

        // Widths are computed once from the first page's bounds and reused on every later page.
        columnWidths = CalculateColumnWidths(param.Bounds);

        bool isFirstPage = true;

        // page loop
        while (true)
        {
            // A begin-page handler may move the bounds and change the starting row through the ref
            // parameters.
            bool cancel = RaiseBeginPageLayout(page, ref pageBounds, ref nextIndex);

            if (!cancel)
            {
                currentPageDataLayout = LayoutPage(nextIndex, param, isFirstPage);
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(currentPageDataLayout);

                if (endArgs != null)
                    cancel = endArgs.Cancel;
                else
                    cancel = false;
            }

            // check for exit condition
            if (cancel || currentPageDataLayout.IsComplete)
            {
                result = GetLayoutResult(currentPageDataLayout);
                break;
            }

            // go to next page
            page = jhi(page);
            // The next page comes from jhi(page). A null page falls back to the canvas client
            // size.
            if (page != null)
                clientSize = page.GetClientSize();
            else
                clientSize = canvas.ClientSize;
            isFirstPage = false;
            // Continues from the row LayoutPage stopped at, which is the split row itself when its
            // text did not fit.
            nextIndex = currentPageDataLayout.LastRowIndex;
            pageBounds = jhf(param);
            // With no fixed height, follow-on pages start the table at the top.
            if (pageBounds.Height == 0)
                pageBounds.Y = 0f;
        }

        return result;
    }

    private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
    {
        // A general layout format is converted into a table format so the table-only settings,
        // such as the column range, exist. A null format stays null.
        PdfTableLayoutFormat layoutFormat = format as PdfTableLayoutFormat;
        if (format != null && layoutFormat == null)
        {
            // do a copy to take our property changes
            layoutFormat = new PdfTableLayoutFormat(format);
        }
        return layoutFormat;
    }

    private PdfTableLayoutResult GetLayoutResult(RowLayoutState nextPageDataLayout)
    {
        // Falls back on the current page and empty bounds when no page state is given. The result
        // also carries the last row index and the cell results of the last measured row.
        PdfPageBase latestPage = nextPageDataLayout != null
            ? nextPageDataLayout.Page2
            : page;

        RectangleF bounds = nextPageDataLayout != null
            ? nextPageDataLayout.Bounds2
            : RectangleF.Empty;

        PdfTableLayoutResult result = new PdfTableLayoutResult(latestPage, bounds, nextPageDataLayout.LastRowIndex, lastCellResults);
        return result;
    }
    private RowLayoutState LayoutPage(int startRowIndex, PdfLayoutParams layoutParams, bool isFirstPage)
    {
        // Lays out one page and returns the page, its start row, the next row to lay out, and the
        // bounds it covered. This row cursor moves between the header rows and the data rows.
        int startRowIndexCurrent = startRowIndex;
        RectangleF bounds = pageBounds;

        if (bounds.Height == 0 && page != null)
            bounds.Height = clientSize.Height - bounds.Y;

        RectangleF startBounds = bounds;
        PdfTableStyle tableStyle = Table.Style;

        // draw border
        PdfPen borderPen = tableStyle.BorderPen;
        if (borderPen != null)
            bounds = ShrinkBounds(bounds, borderPen, tableStyle.BorderOverlapStyle);

        // define cell spacing size
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;

        float completeRowHeight = 0;
        RowLayoutState dataLayout = new RowLayoutState();
        bool isEmptyRow = false;

        bool isHeaderPrinted;

        if (tableStyle.ShowHeader)
        {
            // The header is drawn on the first page whenever ShowHeader is set. On later pages it
            // is drawn only when RepeatHeader is also set.
            if (isFirstPage)
                isHeaderPrinted = true;
            else
                isHeaderPrinted = tableStyle.RepeatHeader;
        }
        else
            isHeaderPrinted = false;

        bool isHeaderSourceColumns = tableStyle.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = tableStyle.HeaderRowCount;

        // header rows layouting
        if (isHeaderPrinted && !isHeaderSourceColumns)
        {
            // Header rows are the table's first rows, so the cursor restarts at 0. A header count
            // of zero disables the header.
            if (headerRowCount > 0)
                startRowIndexCurrent = 0;
            else
                isHeaderPrinted = false;
        }

        // A row split on the previous page leaves its rest in pendingStrings. The header must not
        // pick up that text, so it is saved here and restored when the data rows resume.
        string[] savedText = pendingStrings;
        if (isHeaderPrinted)
            pendingStrings = null;

        PdfCanvas pageCanvas = page != null ? page.Canvas : canvas;
        bool isFinished;

        while (true)
        {
            string[] remainingText = null;

            if (isHeaderPrinted && isHeaderSourceColumns)
            {
                // A header built from columns uses row index -1. Its text comes from atqs, and a
                // null result skips the header and starts the data rows.
                startRowIndexCurrent = -1;
                remainingText = Table.atqs();
                if (remainingText == null)
                {
                    isHeaderPrinted = false;
                    startRowIndexCurrent = startRowIndex;
                    pendingStrings = savedText;
                    continue;
                }
                remainingText = FilterColumns(remainingText);
            }
            else
                remainingText = GetRowText(startRowIndexCurrent, layoutParams);

            // Null text means there are no more rows, so the table is complete.
            isFinished = remainingText == null;

            if (remainingText == null)
            {
                dataLayout.IsComplete = true;
            }
            else
            {
                // calculate layout for an entire row and print it
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                // LayoutRow moves the cursor forward once the row is fully drawn. It returns true
                // when any cell still has text for the next page.
                bool hasRemainder = LayoutRow(layoutParams, ref startRowIndexCurrent, remainingText, bounds,
                  out completeRowHeight, isHeaderPrinted, out isFinished);

                // move vertical draw-position down
                bounds.Y += completeRowHeight;
                bounds.Height -= completeRowHeight;
                // The page ends when a handler cancelled, when text remains in a cell, or when a
                // row produced no height.
                isFinished |= hasRemainder;
                // A zero-height row counts as empty only if it was the first row tried on this
                // page, or a header row. This stops an endless page loop and triggers the
                // exception below.
                isEmptyRow |= completeRowHeight <= 0 && (startRowIndex == startRowIndexCurrent || isHeaderPrinted);
                isFinished |= isEmptyRow;
            }

            if (isFinished)
                break;

            // header finished, go on with the data rows
            if (isHeaderPrinted && (isHeaderSourceColumns || startRowIndexCurrent >= headerRowCount))
            {
                isHeaderPrinted = false;
                startRowIndexCurrent = startRowIndex;
                pendingStrings = savedText;
            }
        }

        // Adds the trailing spacing after the last drawn row and the bottom border width to the
        // height used.
        if (completeRowHeight > 0)
            bounds.Y += cellSpacing;
        if (borderPen != null)
            bounds.Y += borderPen.Width;

        dataLayout.Page2 = page;
        // Holds the page's first data row, which RaiseEndPageLayout reports as the start row.
        dataLayout.Params = startRowIndex;
        dataLayout.LastRowIndex = startRowIndexCurrent;
        RectangleF layoutBounds = startBounds;
        // Example: a start Y of 100 and a final Y of 400 give bounds 300 high.
        layoutBounds.Height = bounds.Y - startBounds.Y;
        dataLayout.Bounds2 = layoutBounds;
        RectangleF borderBounds = dataLayout.Bounds2;

        if (borderPen != null)
        {
            // With overlap, half the pen width is taken off the height. ShrinkBounds then moves
            // the rectangle half a pen inward, so the stroke centres on the table edge.
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                borderBounds.Height -= borderPen.Width / 2f;

            borderBounds = ShrinkBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // draw table border
            if (borderBounds.Bottom < clientSize.Height)
            {
                // Converts the 0–255 alpha to a 0–1 transparency. An alpha of 128 gives about 0.5.
                float opacity = borderPen.Color.A / 255f;
                pageCanvas.Save();
                pageCanvas.SetTransparency(opacity);
                pageCanvas.DrawRectangle(borderPen, borderBounds);
                pageCanvas.Restore();
            }
        }

        bool isOnePage;
        if (layoutParams.Format != null)
            isOnePage = layoutParams.Format.Layout == PdfLayoutType.OnePage;
        else
            isOnePage = true;
        // With no format, or a one-page layout, the page is marked complete and Layout's loop
        // stops.
        dataLayout.IsComplete |= isOnePage;

        // Raised when no row could be placed, or when a header row still had text left over.
        if (isEmptyRow || (pendingStrings != null && isHeaderPrinted))
            throw new PdfTableException(PdfNamedAction.b("", 7));

        return dataLayout;
    }
    private string[] FilterColumns(string[] remainingText)
    {
        // Copies only the columns from startColumnIndex to endColumnIndex. With start 1 and end 3,
        // five texts become three. When both indexes are zero, the array is returned as is.
        if (remainingText != null && (startColumnIndex != 0 || endColumnIndex != 0))
        {
            int columnCount = endColumnIndex - startColumnIndex + 1;
            string[] newText = new string[columnCount];
            Array.Copy(remainingText, startColumnIndex, newText, 0, columnCount);

            return newText;
        }
        else
            return remainingText;
    }
    /// <summary>
    /// Moves the rectangle inward for a pen. Overlap is for a pen centred on the edge, so a 2-wide
    /// pen moves X and Y by 1 and cuts width and height by 2. Inside moves by 2 and cuts by 4. A
    /// null pen leaves the bounds unchanged, and any other style throws.
    /// </summary>
    private static RectangleF ShrinkBounds(RectangleF cellBounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
            float penWidth = pen.Width;
            switch (overlapStyle)
            {
                case PdfBorderOverlapStyle.Overlap:
                    float innerOffset = penWidth / 2;
                    cellBounds.X += innerOffset;
                    cellBounds.Y += innerOffset;
                    cellBounds.Width -= penWidth;
                    cellBounds.Height -= penWidth;
                    break;

                case PdfBorderOverlapStyle.Inside:
                    float doubleWidth = penWidth * 2;
                    cellBounds.X += penWidth;
                    cellBounds.Y += penWidth;
                    cellBounds.Width -= doubleWidth;
                    cellBounds.Height -= doubleWidth;
                    break;

                default:
                    throw new ArgumentException("Invalid border overlap style.");
            }
        }
        return cellBounds;
    }
    private bool LayoutRow(PdfLayoutParams layoutParams, ref int startRowIndex, string[] remainingText,
      RectangleF bounds, out float rowMaxHeight, bool drawHeader, out bool cancel)
    {
        // Draws one row, or the part of it that fits. The return value tells whether text remains,
        // rowMaxHeight returns the drawn height, and cancel reports a handler cancel. The ref
        // index moves to the next row only when the row is finished.
        int columnCount = columnWidths.Length;
        PdfStringLayoutResult[] rowDataLayoutResult = null;
        bool isHeader;
        // The style is picked before the begin-row event so a handler can replace it.
        PdfCellStyle cellStyle = GetCellStyle(startRowIndex, drawHeader, out isHeader);
        BeginRowLayoutEventArgs beRowEvent = RaiseBeginRowLayout(startRowIndex, cellStyle);

        bool skipRow = false;

        // Reset for every row, because only a begin-row handler supplies spans.
        columnSpanMap = null;
        rowMaxHeight = 0;

        if (beRowEvent != null)
        {
            cancel = beRowEvent.Cancel;
            skipRow = beRowEvent.Skip;
            columnSpanMap = beRowEvent.ColumnSpanMap;
            cellStyle = beRowEvent.CellStyle;
            // Marks the columns covered by each span before any cell is measured.
            ValidateColumnSpans();
            // The handler's minimal height sets a floor for the row height.
            rowMaxHeight = Math.Max(beRowEvent.MinimalHeight, rowMaxHeight);
        }
        else
            cancel = false;

        // compute layout, measure required height
        if (!cancel)
        {
            float rowHeight = MeasureRow(layoutParams, startRowIndex, remainingText, bounds,
              out rowDataLayoutResult, cellStyle);

            // A measured height of zero or less replaces the handler's minimum. The row then
            // counts as not drawn.
            if (rowHeight > 0)
                rowMaxHeight = Math.Max(rowHeight, rowMaxHeight);
            else
                rowMaxHeight = rowHeight;

            // Kept so the layout result can report the cells of the last measured row.
            lastCellResults = rowDataLayoutResult;
        }

        if (rowMaxHeight <= 0 || cancel)
        {
            // A row that is not drawn reports remaining text if nothing was measured (after a
            // cancel) or any cell kept text. It also does so when the cursor is at or below the
            // page bottom, which pushes the row to the next page.
            bool hasRemainder = HasRemainder(rowDataLayoutResult);
            hasRemainder |= clientSize.Height - bounds.Y <= 0;
            return hasRemainder;
        }

        bounds.Height = rowMaxHeight;
        float rowBottom = bounds.Y + bounds.Height;

        // row doesn't fit into the page
        if (rowBottom > clientSize.Height && page != null)
            return true;

        bool hasText = false;
        RectangleF cellBounds = bounds;
        PdfCanvas rowCanvas = page != null ? page.Canvas : canvas;
        int skippedCells = 0;

        if (skipRow)
        {
            rowMaxHeight = 0;
        }
        else
        {
            // Covered cells get no spacing, events or X step. Their width is already part of the
            // spanning cell through GetCellWidth.
            for (int i = 0; i < columnCount; i++)
            {
                cellBounds.Width = GetCellWidth(i);

                bool isSpanned = columnSpanMap != null && columnSpanMap[i] < 0;
                string cellText = remainingText[i];
                bool skipCell = false;

                if (!isSpanned)
                {
                    cellBounds.X += cellSpacing;
                    // A begin-cell handler may skip drawing. Skipped cells are counted so a fully
                    // skipped row takes no height.
                    BeginCellLayoutEventArgs beCellEvent = RaiseBeginCellLayout(rowCanvas, startRowIndex, i, cellBounds, cellText);

                    if (beCellEvent != null)
                        skipCell = beCellEvent.Skip;

                    if (skipCell)
                        skippedCells++;
                }

                PdfStringLayoutResult cellResult = rowDataLayoutResult[i];

                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (beRowEvent != null)
                        ignoreColumnFormat = beRowEvent.IgnoreColumnFormat;
                    // A header row drawn with the header style uses the style's string format
                    // instead of the column's format.
                    if (drawHeader && isHeader)
                        ignoreColumnFormat = true;

                    cellResult = DrawCell(cellResult, cellBounds, startRowIndex, i, cellStyle, ignoreColumnFormat);
                }

                if (!isSpanned)
                    RaiseEndCellLayout(rowCanvas, startRowIndex, i, cellBounds, cellText);

                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasText = true;

                // The array is updated in place, so after a split it holds exactly the text each
                // cell still has to show.
                remainingText[i] = remainder;

                if (!isSpanned)
                    cellBounds.X += cellBounds.Width;
            }
        }

        // all cells skipped
        if (skippedCells == columnCount)
            rowMaxHeight = 0;

        // Leftover text makes the row continue from pendingStrings. Otherwise the next call
        // fetches the following row.
        if (hasText)
        {
            pendingStrings = remainingText;
        }
        else
        {
            pendingStrings = null;
            startRowIndex = startRowIndex + 1;
        }

        // The handler sees the index after any advance, and its Cancel replaces the earlier cancel
        // value.
        cancel = RaiseEndRowLayout(startRowIndex, !hasText, bounds);
        return hasText;
    }

    private void ValidateColumnSpans()
    {
        // Expands spans so columns covered by a preceding span become -1. Example: {3,1,1,2,1}
        // becomes {3,-1,-1,2,-1}, and the loop jumps past each covered run. Values of 0 and 1 are
        // single cells. A negative value that no preceding span covers throws.
        if (columnSpanMap != null)
        {
            int columnCount = columnSpanMap.Length;
            for (int i = 0; i < columnCount; i++)
            {
                int innerColumnCount = columnSpanMap[i];
                if (innerColumnCount > 1)
                {
                    int lastColumnIndex = innerColumnCount + i;
                    for (i = i + 1; i < lastColumnIndex && i < columnCount; i++)
                        columnSpanMap[i] = -1;
                    i--;
                }
                else if (innerColumnCount < 0)
                    throw new PdfTableException("Incorrect colspan.");
            }
        }
    }

    private bool HasRemainder(PdfStringLayoutResult[] layoutResult)
    {
        // Null results mean the row was never measured, so its text is still pending.
        if (layoutResult == null)
            return true;

        int resultCount = layoutResult.Length;
        for (int i = 0; i < resultCount; i++)
        {
            PdfStringLayoutResult localResult = layoutResult[i];
            // Null and empty remainders both mean the cell's text is complete.
            if (localResult.Remainder == null)
                continue;

            if (localResult.Remainder != string.Empty)
                return true;
        }

        return false;
    }
    private float MeasureRow(
      PdfLayoutParams param,
      int startRowIndex,
      string[] remainingText,
      RectangleF cellBounds,
      out PdfStringLayoutResult[] layoutResults,
      PdfCellStyle cellStyle)
    {
        int cellCount = remainingText.Length;
        float rowMaxHeight = 0;

        // With a page, the usable height is the smaller of the room left on the page and the
        // bounds height. Example: client 800, Y 700, bounds height 500 give 100. Without a page it
        // stays 0.
        if (page != null)
            rowMaxHeight = Math.Min(clientSize.Height - cellBounds.Y, cellBounds.Height);

        SizeF layoutBounds = new SizeF(columnWidths[0], rowMaxHeight);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellAddSize = Table.Style.CellPadding;
        bool isOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        rowMaxHeight = 0;
        // Takes the border from the height: once with overlap, twice otherwise. Padding is taken
        // twice. Example: 100 with a 1-wide border and no overlap gives 98, and padding 2 then
        // gives 94.
        layoutBounds.Height = AdjustSize(layoutBounds.Height, borderWidth, isOverlap);

        // adjust with cell padding
        if (cellAddSize > 0)
            layoutBounds.Height = AdjustSize(layoutBounds.Height, cellAddSize, false);

        layoutResults = new PdfStringLayoutResult[cellCount];
        PdfColumnCollection columns = Table.Columns;

        for (int i0 = 0; i0 < cellCount; i0++)
        {
            PdfStringLayoutResult layoutResult;

            // Covered cells get an empty result and add no height.
            if (columnSpanMap != null && columnSpanMap[i0] < 0)
            {
                // cell is covered by a column span
                layoutResult = new PdfStringLayoutResult();
                layoutResult.cbj = SizeF.Empty;
            }
            else
            {
                string remainder = remainingText[i0];

                // define new, modified cell width
                layoutBounds.Width = GetCellWidth(i0);
                layoutBounds.Width = AdjustSize(layoutBounds.Width, borderWidth, isOverlap);

                if (cellAddSize > 0)
                    layoutBounds.Width = AdjustSize(layoutBounds.Width, cellAddSize, false);

                if (remainder == null)
                    remainder = string.Empty;

                // NOTE: to calculate cell height use internal formatter
                PdfStringLayouter formatter = new PdfStringLayouter();

                PdfStringFormat format = columns[i0].StringFormat;
                if (format == null)
                    format = cellStyle.StringFormat;

                layoutResult = formatter.Layout(
                  remainder,
                  cellStyle.Font,
                  format,
                  layoutBounds);

                // FitElement breaks only when text is left over. Without cross-page support, any
                // leftover text forces a break whatever the break type.
                bool needsBreak;
                if (param.Format != null)
                    needsBreak = param.Format.Break == PdfLayoutBreakType.FitElement;
                else
                    needsBreak = false;

                string resultRemainder = layoutResult.Remainder;
                if (!Table.AllowCrossPages)
                    needsBreak = !string.IsNullOrEmpty(resultRemainder);
                else
                    needsBreak &= !string.IsNullOrEmpty(resultRemainder);

                // move the whole row to the next page
                if (needsBreak && lastRowIndex != startRowIndex)
                {
                    FillEmptyResults(layoutResults, cellCount, remainingText);
                    lastRowIndex = startRowIndex;
                    rowMaxHeight = 0;
                    break;
                }

                // With no room left on the page, the cell keeps all its text and reports no size.
                if (layoutBounds.Height <= 0 && page != null)
                {
                    layoutResult = new PdfStringLayoutResult();
                    layoutResult.cbi = remainder;
                    layoutResult.cbj = SizeF.Empty;
                }
                else
                {
                    // update row height
                    SizeF resultCellSize = layoutResult.ActualSize;
                    rowMaxHeight = Math.Max(resultCellSize.Height, rowMaxHeight);
                }
            }

            layoutResults[i0] = layoutResult;
        }

        // Caps the height at the available height, then adds padding and border back by passing
        // negative amounts. Example: text 20 high with padding 2 and a 1-wide border, no overlap,
        // gives 24 and then 26.
        if (rowMaxHeight > 0)
        {
            if (page != null)
                rowMaxHeight = Math.Min(cellBounds.Height, rowMaxHeight);

            // add cell padding
            if (cellAddSize > 0)
                rowMaxHeight = AdjustSize(rowMaxHeight, -cellAddSize, false);

            rowMaxHeight = AdjustSize(rowMaxHeight, -borderWidth, isOverlap);
        }
        return rowMaxHeight;
    }

    /// <summary>
    /// Subtracts the amount once for overlap or twice otherwise, and clamps at zero. A negative
    /// amount adds instead. Example: (10, 3, false) gives 4, and (10, -3, false) gives 16.
    /// </summary>
    private static float AdjustSize(float layoutBoundsWidth, float borderWidth, bool isOverlap)
    {
        if (isOverlap)
            layoutBoundsWidth -= borderWidth;
        else
            layoutBoundsWidth -= borderWidth * 2;

        if (layoutBoundsWidth < 0)
            layoutBoundsWidth = 0f;

        return layoutBoundsWidth;
    }

    /// <summary>
    /// Each result carries the cell's full text with zero size, so the row reads as unstarted and
    /// is laid out again later.
    /// </summary>
    private void FillEmptyResults(PdfStringLayoutResult[] layoutResults, int resultCount, string[] remainingText)
    {
        for (int i = 0; i < resultCount; i++)
        {
            PdfStringLayoutResult resultItem = new PdfStringLayoutResult();
            resultItem.cbi = remainingText[i];
            resultItem.cbj = SizeF.Empty;
            layoutResults[i] = resultItem;
        }
    }
    private float GetCellWidth(int startColIndex)
    {
        // calculate current column width
        float width = columnWidths[startColIndex];

        // Spans apply only when the map has one entry per width column. Example: widths {100, 80,
        // 60}, a span of 2 at column 0 and spacing 5 give 185. The covered columns are marked -1
        // along the way.
        if (columnSpanMap != null && columnSpanMap.Length == columnWidths.Length)
        {
            int innerColumnCount = columnSpanMap[startColIndex];
            if (innerColumnCount > 1)
            {
                int columnCount = columnSpanMap.Length;
                int lastColumnIndex = innerColumnCount + startColIndex;
                float colSpacing = Table.Style.CellSpacing;
                for (int i = startColIndex + 1; i < lastColumnIndex && i < columnCount; i++)
                {
                    width += columnWidths[i] + colSpacing;
                    columnSpanMap[i] = -1;
                }
            }
        }

        return width;
    }

    #region Cell drawing methods
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult layoutResult, RectangleF cellBounds,
      int rowIndex, int colIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        // Draws one cell's background, border and text and returns the layout result. A covered
        // cell gets an empty result and nothing is drawn.
        PdfCanvas cellCanvas = page != null ? page.Canvas : canvas;
        bool isOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

        // cell is covered by a column span
        if (columnSpanMap != null && columnSpanMap[colIndex] == -1)
            return new PdfStringLayoutResult();

        // Without overlap, the rectangle moves half a pen inward so the whole stroke lies inside
        // the cell.
        if (!isOverlap)
            cellBounds = ShrinkBounds(cellBounds, borderPen, PdfBorderOverlapStyle.Overlap);

        // draw background
        if (backgroundBrush != null)
        {
            float brushOpacity = GetBrushOpacity(backgroundBrush);
            cellCanvas.Save();
            cellCanvas.SetTransparency(brushOpacity);
            cellCanvas.DrawRectangle((PdfPen)null, backgroundBrush, cellBounds);
            cellCanvas.Restore();
        }

        // draw border
        if (borderPen != null)
        {
            float penOpacity = borderPen.Color.A / 255f;
            cellCanvas.Save();
            cellCanvas.SetTransparency(penOpacity);
            cellCanvas.DrawRectangle(borderPen, (PdfBrush)null, cellBounds);
            cellCanvas.Restore();
        }

        // The text area sits inside the stroke, and padding is taken from every side after that.
        cellBounds = ShrinkBounds(cellBounds, borderPen, PdfBorderOverlapStyle.Overlap);

        // apply cell padding
        if (cellPadding > 0)
        {
            cellBounds.X += cellPadding;
            cellBounds.Y += cellPadding;
            cellBounds.Width -= cellPadding * 2f;
            cellBounds.Height -= cellPadding * 2f;
        }

        // An empty result has no text to draw, so only the background and border appear.
        if (!layoutResult.Empty)
        {
            PdfColumn column = Table.Columns[colIndex];

            PdfStringFormat format;
            if (ignoreColumnFormat)
                format = cellStyle.StringFormat;
            else
                format = column.StringFormat;

            if (format == null)
                format = cellStyle.StringFormat;

            RectangleF textBounds = cellBounds;
            // When the text area has no width or height left, that dimension is taken from the
            // bounds cellCanvas.bul returns for the measured size and format.
            RectangleF alignedBounds = cellCanvas.bul(layoutResult.ActualSize, textBounds.X, textBounds.Y, format);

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

            cellCanvas.bul(layoutResult, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        }

        return layoutResult;
    }

    private PdfCellStyle GetCellStyle(int rowIndex, bool drawHeader, out bool isHeader)
    {
        PdfTableStyle tableStyle = Table.Style;
        PdfCellStyle cellStyle;
        isHeader = false;

        // Header rows use the header style. Other rows alternate by parity: row 3 gets the
        // alternate style and row 4 the default. A missing style falls back to the default and
        // clears the header flag, so column formats apply again.
        if (drawHeader)
        {
            cellStyle = tableStyle.HeaderStyle;
            isHeader = true;
        }
        else if ((rowIndex & 1) > 0)
            cellStyle = tableStyle.AlternateStyle;
        else
            cellStyle = tableStyle.DefaultStyle;

        if (cellStyle == null)
        {
            cellStyle = tableStyle.DefaultStyle;
            isHeader = false;
        }

        return cellStyle;
    }

    private float[] CalculateColumnWidths(RectangleF cellBounds)
    {
        // Example: bounds 500 wide, 4 columns, spacing 2 and an Inside border of 1 give 500 - 10 -
        // 2 = 488. That total is shared out over the column range.
        int columnCount = endColumnIndex - startColumnIndex + 1;
        PdfTableStyle tableStyle = Table.Style;
        PdfPen borderPen = tableStyle.BorderPen;

        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            borderWidth *= 2f;

        float totalWidth = cellBounds.Width - tableStyle.CellSpacing * (columnCount + 1) - borderWidth;
        float[] widths = Table.Columns.atsa(totalWidth, startColumnIndex, endColumnIndex);
        return widths;
    }

    private string[] GetRowText(int rowIndex, PdfLayoutParams param)
    {
        string[] text;

        // Text left over from a split row takes precedence. Otherwise the row is fetched from the
        // table and cut to the column range.
        if (pendingStrings == null)
        {
            text = Table.atqr(ref rowIndex);
            text = FilterColumns(text);
        }
        else
            text = pendingStrings;

        return text;
    }
    private float GetBrushOpacity(PdfBrush brush)
    {
        // Solid brushes use their alpha. Gradients use the first linear color, or the first
        // interpolation color when both linear colors are empty or fully transparent. Any other
        // brush counts as opaque.
        float opacity = 1.0f;

        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;

        if (solidBrush != null)
        {
            opacity = solidBrush.Color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor firstColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor secondColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;

            if (colors != null)
            {
                firstColor = colors[0];
                secondColor = colors[1];
            }

            bool useBlend = (firstColor.IsEmpty && secondColor.IsEmpty) || (firstColor.A == 0 && secondColor.A == 0);
            if (useBlend)
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                firstColor = blend.Colors[0];
            }

            opacity = firstColor.A / 255f;
        }

        return opacity;
    }

    private bool RaiseBeginPageLayout(PdfPageBase currentPage, ref RectangleF bounds, ref int startRowIndex)
    {
        // Runs only when the begin-page flag is set. The handler's bounds and start row are copied
        // back to the caller along with its Cancel.
        bool result = false;

        if (jhf().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs e = new LightTableBeginPageLayoutEventArgs(bounds, currentPage, startRowIndex);
            jhf().bis(e);
            result = e.Cancel;
            bounds = e.Bounds;
            startRowIndex = e.StartRowIndex;
        }

        return result;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState dataLayout)
    {
        LightTableEndPageLayoutEventArgs e = null;

        if (jhf().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(dataLayout);
            // LastRowIndex points at the next row to draw when the last row finished, so one is
            // subtracted. Example: rows 5–9 drawn in full give LastRowIndex 10 and a reported end
            // row of 9. A split row is reported as the end row.
            int endRowIndex = dataLayout.LastRowIndex;

            // last row was completely drawn
            if (pendingStrings == null)
                endRowIndex--;

            e = new LightTableEndPageLayoutEventArgs(result, dataLayout.Params, endRowIndex);
            jhf().bis(e);
        }

        return e;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        // Returns null when the event is off, so callers keep their own defaults.
        BeginRowLayoutEventArgs e = null;
        if (Table.RaiseBeginRowLayout)
        {
            e = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.atqr(e);
        }
        return e;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool layoutCompleted, RectangleF rowBounds)
    {
        // Returns false when the event is off, so layout continues.
        bool cancel = false;
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(rowIndex, layoutCompleted, rowBounds);
            Table.atqr(e);
            cancel = e.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas cellCanvas, int rowIndex,
      int colIndex, RectangleF cellBounds, string cellText)
    {
        // Returns null when the event is off, so the cell is drawn.
        BeginCellLayoutEventArgs e = null;

        if (Table.RaiseBeginCellLayout)
        {
            e = new BeginCellLayoutEventArgs(cellCanvas, rowIndex, colIndex, cellBounds, cellText);
            Table.atqr(e);
        }

        return e;
    }
    private void RaiseEndCellLayout(PdfCanvas cellCanvas, int rowIndex, int colIndex,
      RectangleF cellBounds, string cellText)
    {
        // Raised after each cell that is not covered by a span, with the bounds and text it had
        // before drawing.
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(cellCanvas, rowIndex, colIndex, cellBounds, cellText);
            Table.atqr(e);
        }
    }

    private partial class RowLayoutState
    {
        public RowLayoutState()
        {
        }
    }
    #endregion
    #endregion
}
