/*
 * Lays out a PdfTable row by row onto one or more pages, or onto a single canvas, limited to a
 * chosen range of columns. LayoutTable checks the column range, sizes the bounds and the column
 * widths, then runs one pass per page. Each pass raises the page events, draws the page through
 * DrawTablePerPage and carries on from the row where the last pass stopped, until a pass is
 * finished or cancelled. DrawTablePerPage draws any header rows and then body rows through
 * DrawRow, which measures a row with MeasureRow and draws each cell with DrawCell. Cell text that
 * does not fit is kept in remainingRowValues, so the next page resumes the same row. The current
 * page, bounds, widths, span map and split state live in fields shared by all these methods.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal class TableLayouter : ElementLayouter
{
    /// <summary>
    /// Text still left to draw for a row that overflowed its cells. GetRowValues returns it in
    /// place of the next row; null means the next row starts fresh.
    /// </summary>
    string[] remainingRowValues;
    /// <summary>
    /// Per-cell layout results of the row measured last, passed into the PdfTableLayoutResult built
    /// by FormTableLayoutResult.
    /// </summary>
    PdfStringLayoutResult[] lastLayoutResults;
    /// <summary>
    /// One width per column of the selected range, computed once in LayoutTable from the first
    /// page's bounds and reused on later pages.
    /// </summary>
    float[] columnWidths;
    /// <summary>
    /// Page being drawn. When it is null, drawing goes to targetCanvas and the page-height checks
    /// in MeasureRow and DrawRow are skipped.
    /// </summary>
    PdfPageBase currentPage;
    SizeF clientSize;
    PdfCanvas targetCanvas;
    RectangleF currentBounds;
    float cellSpacing;
    /// <summary>
    /// Span per column for the current row, taken from the begin-row event. A value above 1 covers
    /// that many columns, and -1 marks a column covered by a span to its left. DrawRow resets it to
    /// null for every row.
    /// </summary>
    int[] columnSpanMap;
    /// <summary>
    /// Row that MeasureRow last pushed whole to the next page. It starts at -2 so that it matches
    /// neither a body row nor the -1 column-header index. When the same row is measured again it is
    /// split instead of pushed, so a row too tall for any page is still drawn.
    /// </summary>
    int lastSplitRowIndex;
    /// <summary>
    /// First and last column of the drawn range, both inclusive.
    /// </summary>
    int startColumn;
    int endColumn;

    public PdfTable Table
    {
        get
        {
            return jiu() as PdfTable;
        }
    }
    internal TableLayouter(PdfTable table)
        : base(table)
    {
    }
    /// <summary>
    /// An empty size leaves the width for LayoutTable to fill from the client width, and the height
    /// to be taken from the page.
    /// </summary>
    public void LayoutAt(PdfCanvas page, PointF start)
    {
        RectangleF rect = new RectangleF(start, SizeF.Empty);
        this.Layout(page, rect);
    }
    /// <summary>
    /// The canvas is kept in targetCanvas, which the layout and drawing methods use whenever no
    /// page is set.
    /// </summary>
    public void Layout(PdfCanvas cv, RectangleF bounds)
    {
        if (cv == null)
            throw new ArgumentNullException("page");
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        targetCanvas = cv;
        jix(param);
    }
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");
        PdfTableLayoutFormat tmpLaout = GetTableLayoutFormat(param.Format);
        if (tmpLaout != null)
        {
            startColumn = tmpLaout.StartColumnIndex;
            endColumn = tmpLaout.EndColumnIndex;
        }
        // An EndColumnIndex of 0 is read as "up to the last column": with 5 columns it becomes 4.
        if (endColumn == 0)
            endColumn = Table.Columns.Count - 1;
        if (endColumn < startColumn)
            throw new PdfTableException("EndColumnIndex must not be less than StartColumnIndex.");
        int columnsCount = Table.Columns.Count;
        if (startColumn < 0 || startColumn >= columnsCount ||
            endColumn >= columnsCount || endColumn - startColumn > columnsCount)
            throw new PdfTableException("The column range is invalid.");

        // Resets the per-layout state, so that a row split or remainder from an earlier call does
        // not carry over.
        lastSplitRowIndex = -2;
        remainingRowValues = null;
        lastLayoutResults = null;
        currentPage = param.Page;
        clientSize = currentPage != null ? currentPage.GetClientSize() : targetCanvas.ClientSize;
        currentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        CellLayoutState lastState = null;
        if (tmpLaout != null && param.Format.UsePaginateBounds)
            currentBounds = jiu(param);
        // A width of zero or less means "to the right edge": client width 595 at X 40 gives a
        // width of 555.
        if (currentBounds.Width <= 0)
        {
            float width = clientSize.Width - currentBounds.X;
            if (width < 0)
                throw new PdfTableException("The table bounds are out of range.");
            currentBounds.Width = width;
        }
        param.Bounds = currentBounds;
        PdfTableStyle style = Table.Style;
        cellSpacing = style.CellSpacing;

        int startRowIndex;
        // When the header comes from rows, the first HeaderRowCount rows are header, so the body
        // starts after them. For example, a HeaderRowCount of 2 makes index 2 the first body row.
        if (style.HeaderSource == PdfHeaderSource.Rows)
            startRowIndex = style.HeaderRowCount;
        else
            startRowIndex = 0;
        columnWidths = GetColumnWidths(param.Bounds);
        bool isFirstPage = true;

        while (true)
        {
            // A begin-page handler may cancel the page, move the bounds or change the start row
            // before anything is drawn.
            bool cancel = RaiseBeginPageLayoutEvent(currentPage, ref currentBounds, ref startRowIndex);
            if (!cancel)
            {
                lastState = DrawTablePerPage(startRowIndex, param, isFirstPage);
                LightTableEndPageLayoutEventArgs e = RaiseEndPageLayoutEvent(lastState);
                if (e != null)
                    cancel = e.Cancel;
                else
                    cancel = false;
            }
            // The null check is never reached with a null lastState, because a cancelled first
            // page short-circuits it, and FormTableLayoutResult accepts null.
            if (cancel || lastState.Finished)
            {
                result = FormTableLayoutResult(lastState);
                break;
            }
            // The next pass resumes at LastRowIndex. That is the unfinished row itself when text
            // was left over, and the following row otherwise.
            currentPage = jix(currentPage);
            clientSize = currentPage != null ? currentPage.GetClientSize() : targetCanvas.ClientSize;
            isFirstPage = false;
            startRowIndex = lastState.LastRowIndex;
            currentBounds = jiu(param);
            // A zero height means the bounds came without a height, so the next page starts from
            // its top edge.
            if (currentBounds.Height == 0)
                currentBounds.Y = 0;
        }
        return result;
    }
    /// <summary>
    /// Returns null for a null format and wraps any other format that is not already a table
    /// format.
    /// </summary>
    PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        if (format == null)
            return null;
        PdfTableLayoutFormat tf = format as PdfTableLayoutFormat;
        if (tf == null)
            tf = new PdfTableLayoutFormat(format);
        return tf;
    }
    /// <summary>
    /// Without a state (cancelled before any drawing), the result reports the current page, empty
    /// bounds and row 0.
    /// </summary>
    PdfTableLayoutResult FormTableLayoutResult(CellLayoutState lastState)
    {
        PdfPageBase endPage;
        RectangleF endBounds;
        int lastRowIndex;
        if (lastState == null)
        {
            endPage = currentPage;
            endBounds = RectangleF.Empty;
            lastRowIndex = 0;
        }
        else
        {
            endPage = lastState.Page;
            endBounds = lastState.Bounds;
            lastRowIndex = lastState.LastRowIndex;
        }
        PdfTableLayoutResult result = new PdfTableLayoutResult(endPage, endBounds, lastRowIndex, lastLayoutResults);
        return result;
    }
    /// <summary>
    /// Draws as many rows as fit on the current page or canvas and returns what was done. Bounds
    /// shrink by the outer border and one trailing cell spacing. Each row moves Y down by a spacing
    /// plus its height, and the loop ends when rows run out, a row is left unfinished or there is
    /// no room. The outer border is then drawn around the used height.
    /// </summary>
    CellLayoutState DrawTablePerPage(int startRowIndex, PdfLayoutParams param, bool isFirstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = currentBounds;
        // With a page and no height, the area reaches the client bottom: client height 842 at Y
        // 100 gives 742. Without a page, the height stays 0.
        if (bounds.Height == 0 && currentPage != null)
        {
            bounds.Height = clientSize.Height - bounds.Y;
        }
        RectangleF startBounds = bounds;

        PdfTableStyle tStyle = Table.Style;
        PdfPen borderPen = tStyle.BorderPen;
        if (borderPen != null)
        {
            bounds = GetClearBounds(bounds, borderPen, tStyle.BorderOverlapStyle);
        }
        // Each row and cell adds the spacing before itself, so one spacing is kept back here for
        // the trailing gap at the right and the bottom.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float spacing = 0f;
        CellLayoutState resultState = new CellLayoutState();
        bool noRoom = false;

        bool drawHeader;
        if (tStyle.ShowHeader)
        {
            if (isFirstPage)
                drawHeader = true;
            else
                drawHeader = tStyle.RepeatHeader;
        }
        else
        {
            drawHeader = false;
        }
        bool headerFromColumns = tStyle.HeaderSource != PdfHeaderSource.Rows;
        int rowCount = tStyle.HeaderRowCount;
        // Header rows taken from the table's own rows are redrawn on each page by jumping back to
        // row 0. A HeaderRowCount of 0 turns the header off.
        if (drawHeader && !headerFromColumns)
        {
            if (rowCount > 0)
                rowIndex = 0;
            else
                drawHeader = false;
        }
        // A body remainder from the previous page is set aside while the header is drawn and
        // restored once the header is done.
        string[] savedValues = remainingRowValues;
        if (drawHeader)
            remainingRowValues = null;

        PdfCanvas cv;
        if (currentPage != null)
        {
            cv = currentPage.Canvas;
        }
        else
        {
            cv = targetCanvas;
        }

        while (true)
        {
            string[] rowValues;
            if (drawHeader && headerFromColumns)
            {
                // A header built from the columns is drawn as row -1. When atqy gives no values,
                // the body starts at once with the saved remainder.
                rowIndex = -1;
                rowValues = Table.atqy();
                if (rowValues == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    remainingRowValues = savedValues;
                    continue;
                }
                rowValues = GetFormatColumnRange(rowValues);
            }
            else
            {
                rowValues = GetRowValues(rowIndex, param);
            }

            // No values means the table has no more rows, so the state is marked finished.
            bool blk = rowValues == null;
            if (rowValues != null)
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                // DrawRow reports leftover text as its return value and cancellation through blk.
                // Either one ends this page.
                bool completed = DrawRow(param, ref rowIndex, rowValues, bounds, out spacing, drawHeader, out blk);
                bounds.Y += spacing;
                bounds.Height -= spacing;
                blk |= completed;
                // A row that got no height while being the first row of the page (index unchanged)
                // or a header row cannot fit on any page, so the pass stops here.
                noRoom |= spacing <= 0f && (startRowIndex == rowIndex || drawHeader);
                blk |= noRoom;
            }
            else
            {
                resultState.Finished = true;
            }

            if (blk)
            {
                // Adds the trailing spacing and border width, so the used height computed below
                // includes the bottom gap and border.
                if (spacing > 0f)
                {
                    bounds.Y += cellSpacing;
                }
                if (borderPen != null)
                {
                    bounds.Y += borderPen.Width;
                }
                break;
            }

            if (drawHeader)
            {
                // A column header is a single row, while row headers continue until rowCount.
                // After the header, drawing returns to the saved body row and remainder.
                if (headerFromColumns || rowIndex >= rowCount)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    remainingRowValues = savedValues;
                }
            }
        }

        resultState.Page = currentPage;
        resultState.FirstRowIndex = startRowIndex;
        resultState.LastRowIndex = rowIndex;
        resultState.Bounds = startBounds;
        // The reported bounds start where the page started and are as tall as the distance Y has
        // moved.
        resultState.Bounds.Height = bounds.Y - startBounds.Y;
        bounds = resultState.Bounds;

        if (borderPen != null)
        {
            if (tStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                // With Overlap, half the pen lies outside the used area, so half a pen width is
                // taken off before the rectangle is moved onto the pen's centre line.
                bounds.Height -= borderPen.Width / 2f;
            }
            bounds = GetClearBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The outer border is drawn only when its bottom lies above the client height, using the
        // alpha of the pen colour.
        if (borderPen != null && bounds.Bottom < clientSize.Height)
        {
            PdfRGBColor c = borderPen.Color;
            float alpha = c.A / 255f;
            cv.Save();
            cv.SetTransparency(alpha);
            cv.DrawRectangle(borderPen, bounds);
            cv.Restore();
        }
        bool isFit;
        // With no format, or with OnePage layout, the state is finished after this pass, so no
        // further pages are started.
        if (param.Format == null)
        {
            isFit = true;
        }
        else
        {
            isFit = param.Format.Layout == PdfLayoutType.OnePage;
        }
        resultState.Finished |= isFit;
        // A pass where even the first row or a header row got no height, or a header pass left
        // text over, ends in an exception instead of producing empty pages.
        if (noRoom || (remainingRowValues != null && drawHeader))
        {
            throw new PdfTableException("An error occurred while drawing the table.");
        }
        return resultState;
    }

    /// <summary>
    /// Copies the inclusive slice startColumn..endColumn: start 1 and end 3 give 3 values from
    /// index 1. Start and end both 0 return the array unchanged.
    /// </summary>
    string[] GetFormatColumnRange(string[] columns)
    {
        if (columns == null)
            return columns;
        if (startColumn == 0 && endColumn == 0)
            return columns;
        int length = endColumn - startColumn + 1;
        string[] contents = new string[length];
        Array.Copy(columns, startColumn, contents, 0, length);
        return contents;
    }
    /// <summary>
    /// Moves the rectangle inward by the border. Inside takes the full pen width off each side and
    /// Overlap takes half. For example, a 2-wide pen gives X+2 and Width-4 for Inside, or X+1 and
    /// Width-2 for Overlap. A null pen leaves the rectangle as it is.
    /// </summary>
    static RectangleF GetClearBounds(RectangleF rect, PdfPen pen, PdfBorderOverlapStyle style)
    {
        float position;
        if (pen != null)
        {
            if (style == PdfBorderOverlapStyle.Inside)
            {
                position = pen.Width;
            }
            else if (style == PdfBorderOverlapStyle.Overlap)
            {
                position = pen.Width / 2;
            }
            else
            {
                throw new ArgumentException("Invalid PdfBorderOverlapStyle value.");
            }
            float lineWidth = position * 2;
            rect.X += position;
            rect.Y += position;
            rect.Width -= lineWidth;
            rect.Height -= lineWidth;
        }
        return rect;
    }
    /// <summary>
    /// Measures and draws one row. It returns true when any cell left text over, or when the row
    /// could not be placed on this page. rowIndex advances only when the row is complete, so an
    /// unfinished row is drawn again from its remainder on the next pass.
    /// </summary>
    bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] rowValues, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs e = RaiseBeginRowEvent(rowIndex, cellStyle);
        bool skip = false;
        columnSpanMap = null;
        rowHeight = 0f;

        // The begin-row handler may cancel, skip, set column spans, replace the style or ask for a
        // minimal height. The spans are normalised before measuring.
        if (e != null)
        {
            cancel = e.Cancel;
            skip = e.Skip;
            columnSpanMap = e.ColumnSpanMap;
            cellStyle = e.CellStyle;
            UpdateColumnSpans();
            rowHeight = Math.Max(e.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float height = MeasureRow(param, rowIndex, rowValues, bounds, out results, cellStyle);
            // A positive measured height is raised to the minimal height. A zero height, meaning
            // the row was deferred or has no room, overrides the minimal height, so nothing is
            // drawn.
            if (height > 0f)
                rowHeight = Math.Max(height, rowHeight);
            else
                rowHeight = height;
            lastLayoutResults = results;
        }

        if (rowHeight <= 0f || cancel)
        {
            // Nothing is drawn on this path. It counts as unfinished when results are missing
            // (cancelled), when any cell kept text, or when Y is already at or below the client
            // bottom.
            bool finished = HasRemainder(results);
            finished |= clientSize.Height - bounds.Y <= 0f;
            return finished;
        }

        bounds.Height = rowHeight;
        float bottom = bounds.Y + bounds.Height;
        // A row whose bottom passes the page bottom is left for the next page without being drawn,
        // and its index is unchanged.
        if (bottom > clientSize.Height && currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas cv = currentPage != null ? currentPage.Canvas : targetCanvas;
        int skippedCells = 0;
        if (skip)
        {
            // A skipped row takes no height but still counts as complete below, so its index
            // advances.
            rowHeight = 0f;
        }
        else
        {
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                // For a spanning cell this width already includes the covered columns and the
                // spacing between them.
                cellBounds.Width = GetColumnWidth(columnIndex);
                bool spanned = columnSpanMap != null && columnSpanMap[columnIndex] < 0;
                string value = rowValues[columnIndex];
                bool skipCell = false;
                if (!spanned)
                {
                    // Visible cells start after one spacing. Covered columns do not move X,
                    // because the spanning width already includes them.
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs ce = RaiseBeginCellLayoutEvent(cv, rowIndex, columnIndex, cellBounds, value);
                    if (ce != null)
                        skipCell = ce.Skip;
                    if (skipCell)
                        skippedCells++;
                }

                // A cell skipped by the handler keeps its measured result, so its remainder still
                // decides whether the row is finished.
                PdfStringLayoutResult cellResult = results[columnIndex];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (e != null)
                        ignoreColumnFormat = e.IgnoreColumnFormat;
                    // A header row drawn with the header style ignores per-column string formats.
                    if (isHeader && isHeaderStyle)
                        ignoreColumnFormat = true;
                    cellResult = DrawCell(cellResult, cellBounds, rowIndex, columnIndex, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                    RaiseEndCellLayoutEvent(cv, rowIndex, columnIndex, cellBounds, value);

                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;
                // The remainder is written back into rowValues, so the same array becomes the
                // values of the next pass for this row.
                rowValues[columnIndex] = remainder;

                if (!spanned)
                    cellBounds.X += cellBounds.Width;
            }
        }

        // A row whose cells were all skipped takes no height.
        if (skippedCells == columnCount)
            rowHeight = 0f;

        if (hasRemainder)
        {
            remainingRowValues = rowValues;
        }
        else
        {
            remainingRowValues = null;
            rowIndex = rowIndex + 1;
        }
        cancel = RaiseEndRowEvent(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }
    /// <summary>
    /// Marks the columns covered by each span with -1. For example, [3,1,1,2,1] becomes
    /// [3,-1,-1,2,-1]. Negative values coming from the handler are rejected, so -1 only ever comes
    /// from this method or GetColumnWidth.
    /// </summary>
    void UpdateColumnSpans()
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
                {
                    columnSpanMap[i] = -1;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException("Invalid column span.");
            }
        }
    }
    /// <summary>
    /// Missing results count as unfinished. Otherwise the row is unfinished if any cell has a
    /// non-empty remainder.
    /// </summary>
    bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
            return true;
        foreach (PdfStringLayoutResult slr in results)
        {
            if (slr.Remainder != null && slr.Remainder != string.Empty)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Lays out every cell's text to find the row height. All cells share one available height:
    /// what is left on the page, taken in by the border and padding. The tallest text is then grown
    /// back by padding and border. A zero result means the row was pushed whole to the next page or
    /// had no room.
    /// </summary>
    float MeasureRow(PdfLayoutParams param, int rowIndex, string[] rowValues, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int columnCount = rowValues.Length;
        float height = 0f;
        if (currentPage != null)
            height = Math.Min(clientSize.Height - bounds.Y, bounds.Height);
        SizeF size = new SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen != null ? cellStyle.BorderPen.Width : 0f;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Overlap takes one pen width off the height, otherwise two. For example, 100 with a
        // 1-wide Overlap pen gives 99, and 2 padding then gives 95.
        size.Height = Deflate(size.Height, borderWidth, overlap);
        if (padding > 0f)
            size.Height = Deflate(size.Height, padding, false);

        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table.Columns;
        for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
        {
            PdfStringLayoutResult result = null;
            // Covered columns get an empty-sized result and add no height.
            if (columnSpanMap != null && columnSpanMap[columnIndex] < 0)
            {
                result = new PdfStringLayoutResult();
                result.cbm = SizeF.Empty;
            }
            else
            {
                string text = rowValues[columnIndex];
                size.Width = GetColumnWidth(columnIndex);
                size.Width = Deflate(size.Width, borderWidth, overlap);
                if (padding > 0f)
                    size.Width = Deflate(size.Width, padding, false);
                if (text == null)
                    text = string.Empty;

                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat sFormat = columns[columnIndex].StringFormat;
                if (sFormat == null)
                    sFormat = cellStyle.StringFormat;
                result = layouter.Layout(text, cellStyle.Font, sFormat, size);

                bool fitElement;
                if (param.Format != null)
                    fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
                else
                    fitElement = false;
                string remainder = result.Remainder;
                // When the table may not cross pages, any overflow defers the row; otherwise only
                // the FitElement break does.
                if (!Table.AllowCrossPages)
                    fitElement = !string.IsNullOrEmpty(remainder);
                else
                    fitElement &= !string.IsNullOrEmpty(remainder);

                // The first time a row overflows, every cell keeps its whole text and the height
                // is 0, which moves the row to the next page. A second measurement of the same row
                // splits it.
                if (fitElement && lastSplitRowIndex != rowIndex)
                {
                    FillUnlaidResults(results, columnCount, rowValues);
                    lastSplitRowIndex = rowIndex;
                    height = 0f;
                    break;
                }

                // With no height left on the page, the cell gets an empty-sized result holding its
                // full text in cbk and adds no height.
                if (size.Height <= 0f && currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.cbk = text;
                    result.cbm = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = result.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }
            }
            results[columnIndex] = result;
        }

        if (height > 0f)
        {
            // Caps the height at the bounds, then adds back padding and border. For example, 20 of
            // text with padding 2 and a 1-wide Overlap pen gives 20+4+1=25.
            if (currentPage != null)
                height = Math.Min(bounds.Height, height);
            if (padding > 0f)
                height = Deflate(height, -padding, false);
            height = Deflate(height, -borderWidth, overlap);
        }
        return height;
    }
    /// <summary>
    /// Gives every column an empty-sized result carrying its unchanged text in cbk, so the whole
    /// row is carried over.
    /// </summary>
    void FillUnlaidResults(PdfStringLayoutResult[] results, int count, string[] rowValues)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.cbk = rowValues[i];
            result.cbm = SizeF.Empty;
            results[i] = result;
        }
    }
    /// <summary>
    /// A column with span n returns its width plus the next n-1 widths and spacings, and marks
    /// those columns -1. For example, widths [50,60,70] with spacing 2 and span 2 at column 0 give
    /// 112. This applies only when the map has one entry per column.
    /// </summary>
    float GetColumnWidth(int index)
    {
        float width = columnWidths[index];
        if (columnSpanMap != null && columnSpanMap.Length == columnWidths.Length)
        {
            int cSpan = columnSpanMap[index];
            if (cSpan > 1)
            {
                int length = columnSpanMap.Length;
                int sum = cSpan + index;
                float spacing = Table.Style.CellSpacing;
                for (int i = index + 1; i < sum && i < length; i++)
                {
                    width += columnWidths[i] + spacing;
                    columnSpanMap[i] = -1;
                }
            }
        }
        return width;
    }
    /// <summary>
    /// Takes size off once or twice and clamps at 0. For example, Deflate(10,3,false) is 4 and
    /// Deflate(4,3,false) is 0. A negative size grows the value.
    /// </summary>
    static float Deflate(float value, float size, bool once)
    {
        if (once)
            value -= size;
        else
            value -= size * 2f;
        if (value < 0f)
            value = 0f;
        return value;
    }
    /// <summary>
    /// Draws one cell in this order: background, border, then text inside the border and padding.
    /// The layout result is returned unchanged, or empty for a covered column.
    /// </summary>
    PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle style, bool ignoreColumnFormat)
    {
        PdfCanvas cv = currentPage != null ? currentPage.Canvas : targetCanvas;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = Table.Style.CellPadding;
        PdfPen borderPen = style.BorderPen;
        PdfBrush background = style.BackgroundBrush;

        if (columnSpanMap != null && columnSpanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // Without Overlap the box is first taken in by half a pen, so the whole stroke lies inside
        // the cell.
        if (!overlap)
        {
            bounds = GetClearBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (background != null)
        {
            float alpha = GetBrushAlpha(background);
            cv.Save();
            cv.SetTransparency(alpha);
            cv.DrawRectangle((PdfPen)null, background, bounds);
            cv.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor c = borderPen.Color;
            float alpha = c.A / 255f;
            cv.Save();
            cv.SetTransparency(alpha);
            cv.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            cv.Restore();
        }
        // Text goes inside the stroke and then inside the padding on every side.
        bounds = GetClearBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }

        // An empty result draws only the cell box.
        if (result.Empty)
            return result;

        PdfColumn column = Table.Columns[columnIndex];
        PdfStringFormat format;
        if (ignoreColumnFormat)
            format = style.StringFormat;
        else
            format = column.StringFormat;
        if (format == null)
            format = style.StringFormat;

        RectangleF layoutRectangle = bounds;
        RectangleF textBounds = cv.bun(result.ActualSize, layoutRectangle.X, layoutRectangle.Y, format);
        // When the padded area has no width or height left, that side is taken from textBounds,
        // which bun computes from the text's ActualSize, the origin and the format.
        if (layoutRectangle.Width <= 0f)
        {
            layoutRectangle.X = textBounds.X;
            layoutRectangle.Width = textBounds.Width;
        }
        if (layoutRectangle.Height <= 0f)
        {
            layoutRectangle.Y = textBounds.Y;
            layoutRectangle.Height = textBounds.Height;
        }
        cv.bun(result, style.Font, style.TextPen, style.TextBrush, layoutRectangle, format);
        return result;
    }
    /// <summary>
    /// A header uses HeaderStyle, odd rows use AlternateStyle and even rows use DefaultStyle, so
    /// row 3 gets AlternateStyle. A missing style falls back to DefaultStyle, and isHeaderStyle is
    /// then cleared.
    /// </summary>
    PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfTableStyle tStyle = Table.Style;
        PdfCellStyle cellStyle;
        isHeaderStyle = false;
        if (isHeader)
        {
            cellStyle = tStyle.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            cellStyle = tStyle.AlternateStyle;
        }
        else
        {
            cellStyle = tStyle.DefaultStyle;
        }
        if (cellStyle == null)
        {
            cellStyle = tStyle.DefaultStyle;
            isHeaderStyle = false;
        }
        return cellStyle;
    }
    /// <summary>
    /// Width left for the columns after n+1 spacings and the border is passed with the range to
    /// atsa. For example, bounds 500, 3 columns, spacing 2 and a 1-wide Inside pen give
    /// 500-8-2=490.
    /// </summary>
    float[] GetColumnWidths(RectangleF bounds)
    {
        int columnCount = endColumn - startColumn + 1;
        PdfTableStyle style = Table.Style;
        PdfPen pen = style.BorderPen;
        float borderWidth = pen != null ? pen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            borderWidth *= 2f;
        float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        float[] widths = Table.Columns.atsa(width, startColumn, endColumn);
        return widths;
    }
    /// <summary>
    /// An unfinished row's remainder takes priority over fetching the next row, and fetched rows
    /// are cut to the column range.
    /// </summary>
    string[] GetRowValues(int rowIndex, PdfLayoutParams param)
    {
        if (remainingRowValues != null)
            return remainingRowValues;
        string[] values = Table.atqx(ref rowIndex);
        values = GetFormatColumnRange(values);
        return values;
    }
    /// <summary>
    /// Solid brushes give A/255, so A 128 gives about 0.5. Gradients use the first linear colour,
    /// unless both colours are empty or fully transparent, in which case the first interpolation
    /// colour is used. Other brushes give 1.
    /// </summary>
    float GetBrushAlpha(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float alpha = 1f;
        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            alpha = color.A / 255f;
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
    bool RaiseBeginPageLayoutEvent(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (jiu().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs beginEvent = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            jiu().bih(beginEvent);
            cancel = beginEvent.Cancel;
            bounds = beginEvent.Bounds;
            startRowIndex = beginEvent.StartRowIndex;
        }
        return cancel;
    }
    /// <summary>
    /// Reports the last row drawn on this page. When no text is left over, LastRowIndex already
    /// points at the next row, so LastRowIndex 10 is reported as 9.
    /// </summary>
    LightTableEndPageLayoutEventArgs RaiseEndPageLayoutEvent(CellLayoutState lastState)
    {
        LightTableEndPageLayoutEventArgs result = null;
        if (jiu().RaiseEndPageLayout)
        {
            PdfTableLayoutResult laoutRes = FormTableLayoutResult(lastState);
            int startRowIndex = lastState.LastRowIndex;
            if (remainingRowValues == null)
                startRowIndex--;
            result = new LightTableEndPageLayoutEventArgs(laoutRes, lastState.FirstRowIndex, startRowIndex);
            jiu().bih(result);
        }
        return result;
    }
    /// <summary>
    /// Each raise method builds its event arguments only when the table asks for that event, and
    /// returns null or false otherwise.
    /// </summary>
    BeginRowLayoutEventArgs RaiseBeginRowEvent(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs result = null;
        if (Table.RaiseBeginRowLayout)
        {
            result = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.atqx(result);
        }
        return result;
    }
    bool RaiseEndRowEvent(int rowIndex, bool completed, RectangleF bounds)
    {
        bool result = false;
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.atqx(e);
            result = e.Cancel;
        }
        return result;
    }
    BeginCellLayoutEventArgs RaiseBeginCellLayoutEvent(PdfCanvas g, int rowIndex, int columnIndex,
        RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs result = null;
        if (Table.RaiseBeginCellLayout)
        {
            result = new BeginCellLayoutEventArgs(g, rowIndex, columnIndex, bounds, value);
            Table.atqx(result);
        }
        return result;
    }
    void RaiseEndCellLayoutEvent(PdfCanvas g, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(g, rowIndex, columnIndex, bounds, value);
            Table.atqx(e);
        }
    }

    /// <summary>
    /// Outcome of one page pass. Bounds is the area used from the page start, and LastRowIndex is
    /// the row the next pass begins with.
    /// </summary>
    private class CellLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int FirstRowIndex;
        public int LastRowIndex;
    }
}
