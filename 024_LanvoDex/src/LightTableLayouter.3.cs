/*
 * Lays a table out as rows of text cells, either on a bare canvas or across PDF pages, continuing
 * onto new pages until the rows run out or the layout is stopped. The page loop validates the
 * column range and sizes the columns once, then has each pass fetch row texts (header first when
 * needed), measure them against the space left and draw their backgrounds, borders and text. Text
 * that does not fit a cell is kept in a shared field and drawn as the first row of the next page.
 * Fields such as the current page, bounds, column widths, span map and leftover texts are set by
 * the page loop and read by the helpers, so the helpers depend on that loop having run first.
 * Before- and after-events for pages, rows and cells let handlers cancel, skip, resize or merge
 * cells.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class LightTableLayouter : PageLayoutBase
{
    /// <summary>
    /// Canvas to draw on and measure against when the layout parameters carry no page.
    /// </summary>
    private PdfCanvas currentCanvas;
    /// <summary>
    /// Leftover cell texts of a row that did not fit; when non-null, the next row fetched is this
    /// continuation instead of a new row from the table.
    /// </summary>
    private string[] remainingTexts;
    /// <summary>
    /// Layout results of the most recently measured row, handed on in the final layout result.
    /// </summary>
    private PdfStringLayoutResult[] latestTextResults;
    /// <summary>
    /// One width per laid-out column (endColumn - startColumn + 1 entries), computed once per
    /// layout call and reused on every page.
    /// </summary>
    private float[] columnWidths;
    private PdfPageBase currentPage;
    /// <summary>
    /// Client size of the current page, or of the canvas when there is no page; its height is the
    /// bottom limit for rows.
    /// </summary>
    private SizeF currentPageSize;
    private RectangleF currentBounds;
    private float cellSpacing;
    /// <summary>
    /// Per-row column span map supplied by the before-row handler: an entry above 1 widens that
    /// cell over the following columns, and covered columns are marked -1.
    /// </summary>
    private int[] spanMap;
    /// <summary>
    /// Row index last deferred to the next page by the measuring step; keeping it lets the same row
    /// be deferred only once instead of on every page.
    /// </summary>
    private int previousRowIndex;
    private int startColumn;
    private int endColumn;

    /// <summary>
    /// The "as" cast yields null when the widget is not a PdfTable.
    /// </summary>
    public PdfTable Table()
    {
        return GetWidget() as PdfTable;
    }

    internal LightTableLayouter(PdfTable table)
        : base(table)
    {
    }

    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // A zero size leaves the width to be filled in from the page width during layout.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 7));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams
        {
            Bounds = bounds
        };
        // Stored before layout starts so that, when the parameters hold no page, size and drawing
        // fall back to this canvas.
        currentCanvas = canvas;
        LayoutCore(layoutParams);
    }

    /// <summary>
    /// Runs the whole table layout, one page per loop pass, and returns a result describing the
    /// last page used.
    /// </summary>
    protected override PdfLayoutResult Layout5(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 15));
        }
        PdfTableLayoutFormat pdfTableLayoutFormat = GetTableLayoutFormat(param.Format);
        if (pdfTableLayoutFormat != null)
        {
            startColumn = pdfTableLayoutFormat.StartColumnIndex;
            endColumn = pdfTableLayoutFormat.EndColumnIndex;
        }
        // An end index of zero is taken as "up to the last column": with 5 columns, start 0 and
        // end 0 become 0 to 4.
        if (endColumn == 0)
        {
            endColumn = Table().Columns.Count - 1;
        }
        if (endColumn < startColumn)
        {
            throw new PdfTableException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 15));
        }
        int count = Table().Columns.Count;
        // Both indexes must lie inside the table's columns, otherwise layout stops with an
        // exception.
        if (startColumn < 0 || startColumn >= count || endColumn >= count || endColumn - startColumn > count)
        {
            throw new PdfTableException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 15));
        }
        // -2 matches no row, including the header's -1, so no row counts as already deferred in
        // this new layout.
        previousRowIndex = -2;
        remainingTexts = null;
        latestTextResults = null;
        currentPage = param.Page;
        currentPageSize = ((currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize);
        currentBounds = param.Bounds;
        PdfTableLayoutResult pdfTableLayoutResult = null;
        LayoutPassState state = null;
        if (pdfTableLayoutFormat != null && param.Format.UsePaginateBounds)
        {
            currentBounds = GetPaginateBounds(param);
        }
        // A zero or negative width stretches the table to the right edge: page width 600 and X 50
        // give width 550; an X past the edge throws.
        if (currentBounds.Width <= 0f)
        {
            float width = currentPageSize.Width - currentBounds.X;
            if (width < 0f)
            {
                throw new PdfTableException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 15));
            }
            currentBounds.Width = width;
        }
        param.Bounds = currentBounds;
        PdfTableStyle style = Table().Style;
        cellSpacing = style.CellSpacing;
        // When header rows come from the table's own rows, the body starts after them:
        // HeaderRowCount 2 makes row 2 the first body row.
        int startRowIndex = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
        columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // The handler may change the bounds and the start row, or cancel; a cancel before any
            // page was laid out leaves the state null, which the result builder accepts.
            bool cancel = RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex);
            if (!cancel)
            {
                state = LayoutOnPage(startRowIndex, param, firstPage);
                LightTableEndPageLayoutEventArgs endPageArgs = RaisePageLayouted(state);
                cancel = endPageArgs != null && endPageArgs.Cancel;
            }
            // The check on cancel comes first, so the state is not read when the handler cancelled
            // before any pass ran.
            if (cancel || state.Finished)
            {
                pdfTableLayoutResult = GetLayoutResult(state);
                break;
            }
            currentPage = FindNewPage(currentPage);
            currentPageSize = ((currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize);
            firstPage = false;
            // The last row index is the next row to draw, or the row that was split, whose
            // leftover text is still held in remainingTexts.
            startRowIndex = state.LastRowIndex;
            currentBounds = GetPaginateBounds(param);
            // A zero-height page area starts at the top of the new page; the per-page pass then
            // extends its height to the page bottom.
            if (currentBounds.Height == 0f)
            {
                currentBounds.Y = 0f;
            }
        }
        return pdfTableLayoutResult;
    }

    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        if (format == null)
        {
            return null;
        }
        // A plain text layout format is wrapped so column range settings can be read from it.
        PdfTableLayoutFormat pdfTableLayoutFormat = format as PdfTableLayoutFormat;
        if (pdfTableLayoutFormat == null)
        {
            pdfTableLayoutFormat = new PdfTableLayoutFormat(format);
        }
        return pdfTableLayoutFormat;
    }

    /// <summary>
    /// Without a state, the result reports the current page, empty bounds and row 0.
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(LayoutPassState state)
    {
        PdfPageBase pdfPage = ((state != null) ? state.Page : currentPage);
        RectangleF cellBounds = ((state == null) ? RectangleF.Empty : state.Bounds);
        return new PdfTableLayoutResult(pdfPage, cellBounds, (state == null) ? 0 : state.LastRowIndex, latestTextResults);
    }

    /// <summary>
    /// Draws as many rows as fit on the current page and returns the page, the rows covered and the
    /// height used.
    /// </summary>
    private LayoutPassState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = currentBounds;
        // On a page, a zero height extends to the page bottom: page height 800 and Y 100 give 700.
        // On a bare canvas it stays zero.
        if (bounds.Height == 0f && currentPage != null)
        {
            bounds.Height = currentPageSize.Height - bounds.Y;
        }
        // Keeps the outer rectangle, border included, so the used height and the outer border can
        // be computed from it later.
        RectangleF startBounds = bounds;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = GetBoundsInsideBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Removes one spacing for the gap after the last row and column; each row removes its own
        // leading gap below.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0f;
        LayoutPassState state = new LayoutPassState();
        bool noProgress = false;
        // The header is drawn on the first page, or on every page when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-sourced headers are drawn by starting at table row 0; with no header rows there is
        // nothing to draw.
        if (drawHeader && !headerFromColumns)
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
        // A row split on the previous page must wait until the header is drawn, so its leftover is
        // set aside and cleared to let header rows be fetched fresh.
        string[] pendingTexts = remainingTexts;
        if (drawHeader)
        {
            remainingTexts = null;
        }
        PdfCanvas pageCanvas = ((currentPage != null) ? currentPage.Canvas : currentCanvas);
        while (true)
        {
            string[] texts;
            // Column-sourced headers use row index -1; when the table yields no header texts, the
            // pass drops the header, restores the body start and leftover, and tries again.
            if (drawHeader && headerFromColumns)
            {
                rowIndex = -1;
                texts = Table().asw();
                if (texts == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    remainingTexts = pendingTexts;
                    continue;
                }
                texts = CropTexts(texts);
            }
            else
            {
                texts = GetRowTexts(rowIndex, param);
            }
            bool stop;
            // No more texts means the table has run out of rows, so the layout is finished.
            if (texts == null)
            {
                state.Finished = true;
                stop = true;
            }
            else
            {
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                // DrawRow advances rowIndex only for a completed row and returns true when text is
                // left over, which ends this page.
                bool hasRemainder = DrawRow(param, ref rowIndex, texts, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= hasRemainder;
                // A zero-height row at the page's first row or in the header means nothing can fit
                // on any page; it stops the pass and raises an exception below instead of looping
                // forever.
                noProgress |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
                stop |= noProgress;
            }
            if (stop)
            {
                break;
            }
            // A column header is a single row; a row header ends once rowIndex reaches
            // HeaderRowCount, e.g. after rows 0 and 1 when the count is 2, and the body then
            // resumes with the saved leftover.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                remainingTexts = pendingTexts;
            }
        }
        // Adds the trailing gap below the last drawn row.
        if (rowHeight > 0f)
        {
            bounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        state.Page = currentPage;
        state.FirstRowIndex = startRowIndex;
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The used height runs from the top of the outer rectangle to the bottom of the last row
        // plus gap and border.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            // With Overlap, the height loses half a pen width and the rectangle is inset by half a
            // pen, so the border stroke lies inside the area used.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = GetBoundsInsideBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        // The outer border is drawn only if its bottom edge lies above the page bottom.
        if (borderPen != null && borderBounds.Bottom < currentPageSize.Height)
        {
            PdfRGBColor color = borderPen.Color;
            // Pen alpha 0–255 becomes a 0–1 transparency: 255 gives 1, 0 gives 0.
            float transparency = color.A / 255f;
            pageCanvas.Save();
            pageCanvas.SetTransparency(transparency);
            pageCanvas.DrawRectangle(borderPen, borderBounds);
            pageCanvas.Restore();
        }
        // With no format or a OnePage layout the pass counts as finished, so the page loop stops
        // even if rows remain.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;
        // An exception is thrown when no row made progress, or when header text itself did not fit
        // on the page.
        if (noProgress || (remainingTexts != null && drawHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 17));
        }
        return state;
    }

    /// <summary>
    /// Cuts a full row's texts down to the laid-out column range: start 1 and end 3 on 5 texts give
    /// texts[1..3]. When both indexes are zero the array is returned unchanged.
    /// </summary>
    private string[] CropTexts(string[] texts)
    {
        string[] result = texts;
        if (texts != null && (endColumn != 0 || startColumn != 0))
        {
            int length = endColumn - startColumn + 1;
            result = new string[length];
            Array.Copy(texts, startColumn, result, 0, length);
        }
        return result;
    }

    /// <summary>
    /// Shrinks a rectangle to the area inside a pen's stroke. Overlap with pen width 2 moves X and
    /// Y by 1 and cuts width and height by 2; Inside moves by 2 and cuts by 4; other styles throw.
    /// </summary>
    private static RectangleF GetBoundsInsideBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
            throw new ArgumentException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 16));
        }
        return bounds;
    }

    /// <summary>
    /// Measures and draws one row, returning true when the page should stop because text is left
    /// over or the row does not fit; rowIndex advances only when the row is completed.
    /// </summary>
    private bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] texts, RectangleF rowBounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        // The style is chosen before the event is raised so the handler can replace it.
        PdfCellStyle pdfCellStyle = GetCellStyle(rowIndex, isHeader, out headerStyle);
        BeginRowLayoutEventArgs beginRowLayoutEventArgs = RaiseBeforeRowLayout(rowIndex, pdfCellStyle);
        bool skip = false;
        // The span map is cleared for each row; only the before-row handler can supply one.
        spanMap = null;
        height = 0f;
        if (beginRowLayoutEventArgs != null)
        {
            cancel = beginRowLayoutEventArgs.Cancel;
            skip = beginRowLayoutEventArgs.Skip;
            spanMap = beginRowLayoutEventArgs.ColumnSpanMap;
            pdfCellStyle = beginRowLayoutEventArgs.CellStyle;
            ValidateSpanMap();
            height = Math.Max(beginRowLayoutEventArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float measuredHeight = MeasureRowHeight(param, rowIndex, texts, rowBounds, out results, pdfCellStyle);
            // A positive measured height is raised to the handler's minimal height; zero means the
            // row is deferred to the next page and overrides that minimum.
            if (measuredHeight > 0f)
            {
                height = Math.Max(measuredHeight, height);
            }
            else
            {
                height = measuredHeight;
            }
            latestTextResults = results;
        }
        // Nothing is drawn. The result is true when a cell has leftover text, when there are no
        // results (a cancelled row), or when the row starts at or below the page bottom.
        if (height <= 0f || cancel)
        {
            bool incomplete = HasRemainder(results);
            incomplete |= currentPageSize.Height - rowBounds.Y <= 0f;
            return incomplete;
        }
        rowBounds.Height = height;
        // A row taller than the space left on the page is not drawn and stays pending for the next
        // page; on a bare canvas no such limit applies.
        if (rowBounds.Y + rowBounds.Height > currentPageSize.Height && currentPage != null)
        {
            return true;
        }
        bool hasRemainder = false;
        RectangleF cellBounds = rowBounds;
        PdfCanvas pdfCanvas = ((currentPage == null) ? currentCanvas : currentPage.Canvas);
        int skippedCells = 0;
        // A skipped row draws nothing and has zero height, but it still counts as completed below,
        // so its index advances past it.
        if (skip)
        {
            height = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = GetCellWidth(column);
                // Columns covered by a span get no spacing, events or X advance, so the widened
                // cell before them fills their space.
                bool spanned = spanMap != null && spanMap[column] < 0;
                string cellText = texts[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs beginCellLayoutEventArgs = RaiseBeforeCellLayout(pdfCanvas, rowIndex, column, cellBounds, cellText);
                    if (beginCellLayoutEventArgs != null)
                    {
                        skipCell = beginCellLayoutEventArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                PdfStringLayoutResult pdfStringLayoutResult = results[column];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = beginRowLayoutEventArgs != null && beginRowLayoutEventArgs.IgnoreColumnFormat;
                    // A header row drawn with the header style ignores the column's own string
                    // format.
                    if (isHeader && headerStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    pdfStringLayoutResult = DrawCell(pdfStringLayoutResult, cellBounds, rowIndex, column, pdfCellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    RaiseAfterCellLayout(pdfCanvas, rowIndex, column, cellBounds, cellText);
                }
                string remainder = pdfStringLayoutResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // Each cell's text is replaced by its leftover in place; if any cell has leftover,
                // this array becomes the continuation row for the next page.
                texts[column] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // When every cell was skipped the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            height = 0f;
        }
        if (hasRemainder)
        {
            remainingTexts = texts;
        }
        else
        {
            remainingTexts = null;
            rowIndex++;
        }
        // The after-row handler's Cancel is passed back through the out parameter and stops the
        // page.
        cancel = RaiseAfterRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    /// <summary>
    /// Normalises the handler's span map: for [1,3,5,1,1], entry 1 spans three columns, so entries
    /// 2 and 3 become -1, giving [1,3,-1,-1,1]. Spans are cut at the end of the array, and 0 acts
    /// like 1.
    /// </summary>
    private void ValidateSpanMap()
    {
        if (spanMap == null)
        {
            return;
        }
        int count = spanMap.Length;
        int index = 0;
        while (index < count)
        {
            int span = spanMap[index];
            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < count)
                {
                    spanMap[index] = -1;
                    index++;
                }
            }
            else
            {
                // A negative entry that was not produced by a span is rejected.
                if (span < 0)
                {
                    throw new PdfTableException(PdfNamedAction.b("钘䘩缫尭䜯䈱䔳䔵耷崹߻耽琿", 5));
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Missing results count as leftover, so a row with no measurement is treated as incomplete.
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
    /// Lays out each cell's text within its width and the height left, and returns the tallest cell
    /// plus padding and borders, or zero to defer the row to the next page.
    /// </summary>
    private float MeasureRowHeight(PdfLayoutParams param, int rowIndex, string[] texts, RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int columnCount = texts.Length;
        float height = 0f;
        // On a page, the available height is the smaller of the space to the page bottom and the
        // row bounds: page 800, Y 700, bounds 150 give 100.
        if (currentPage != null)
        {
            height = Math.Min(currentPageSize.Height - rowBounds.Y, rowBounds.Height);
        }
        SizeF cellSize = new SizeF(columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellPadding = Table().Style.CellPadding;
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Overlap removes one border width, other styles remove two; padding is removed from both
        // sides: 100 with border 1 gives 98, then padding 3 gives 92.
        cellSize.Height = ReduceByBorder(cellSize.Height, borderWidth, overlap);
        if (cellPadding > 0f)
        {
            cellSize.Height = ReduceByBorder(cellSize.Height, cellPadding, false);
        }
        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table().Columns;
        for (int column = 0; column < columnCount; column++)
        {
            PdfStringLayoutResult result;
            // Covered columns get an empty result of zero size.
            if (spanMap != null && spanMap[column] < 0)
            {
                result = new PdfStringLayoutResult();
                result.axdr = SizeF.Empty;
            }
            else
            {
                string text = texts[column];
                cellSize.Width = GetCellWidth(column);
                cellSize.Width = ReduceByBorder(cellSize.Width, borderWidth, overlap);
                if (cellPadding > 0f)
                {
                    cellSize.Width = ReduceByBorder(cellSize.Width, cellPadding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's string format takes priority over the cell style's.
                PdfStringFormat format = columns[column].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                // Without cross-page rows, any leftover defers the row; with them, only the
                // FitElement break plus leftover does. A row already deferred once is laid out and
                // split instead, so it cannot be pushed forward on every page.
                bool moveToNextPage = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!Table().AllowCrossPages)
                {
                    moveToNextPage = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveToNextPage &= !string.IsNullOrEmpty(remainder);
                }
                if (moveToNextPage && previousRowIndex != rowIndex)
                {
                    // Every column gets its full text back as leftover with no size, and the zero
                    // height tells DrawRow to stop the page.
                    FillResults(results, columnCount, texts);
                    previousRowIndex = rowIndex;
                    height = 0f;
                    break;
                }
                // With no vertical room, the whole text becomes leftover and the cell has no size.
                if (cellSize.Height <= 0f && currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.axdo = text;
                    result.axdr = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = result.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }
            }
            results[column] = result;
        }
        // The height is capped at the row bounds on a page, then padding and border are added back
        // through negative widths: text 20, padding 3, border 1 without overlap give 28.
        if (height > 0f)
        {
            if (currentPage != null)
            {
                height = Math.Min(rowBounds.Height, height);
            }
            if (cellPadding > 0f)
            {
                height = ReduceByBorder(height, -cellPadding, false);
            }
            height = ReduceByBorder(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Marks every column as unplaced, keeping its full text as leftover and an empty size.
    /// </summary>
    private void FillResults(PdfStringLayoutResult[] results, int count, string[] texts)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.axdo = texts[i];
            result.axdr = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// Widens a spanning cell over the columns it covers and marks them -1: widths [100,80,60],
    /// spacing 2 and span 2 at column 0 give 182. The span map applies only when its length matches
    /// the column count.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float width = columnWidths[column];
        if (spanMap != null && spanMap.Length == columnWidths.Length)
        {
            int span = spanMap[column];
            if (span > 1)
            {
                int count = spanMap.Length;
                int end = span + column;
                float spacing = Table().Style.CellSpacing;
                for (int i = column + 1; i < end && i < count; i++)
                {
                    width += columnWidths[i] + spacing;
                    spanMap[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Subtracts a border or padding once (overlap) or on both sides, clamping at zero; a negative
    /// width enlarges the size instead.
    /// </summary>
    private static float ReduceByBorder(float size, float width, bool overlap)
    {
        if (overlap)
        {
            size -= width;
        }
        else
        {
            size -= width * 2f;
        }
        if (size < 0f)
        {
            size = 0f;
        }
        return size;
    }

    /// <summary>
    /// Draws a cell's background, then its border, then its text inside the border and padding;
    /// text is not drawn when the layout result is empty.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas pdfCanvas = ((currentPage != null) ? currentPage.Canvas : currentCanvas);
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        // A covered column draws nothing and returns an empty result.
        if (spanMap != null && spanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }
        // Without overlap, the cell is first inset by half the pen so the stroke stays within the
        // cell.
        if (!overlap)
        {
            bounds = GetBoundsInsideBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (backgroundBrush != null)
        {
            float brushTransparency = GetBrushTransparency(backgroundBrush);
            pdfCanvas.Save();
            pdfCanvas.SetTransparency(brushTransparency);
            pdfCanvas.DrawRectangle((PdfPen)null, backgroundBrush, bounds);
            pdfCanvas.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float penTransparency = color.A / 255f;
            pdfCanvas.Save();
            pdfCanvas.SetTransparency(penTransparency);
            pdfCanvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            pdfCanvas.Restore();
        }
        // The text area lies inside the stroke and padding: a 100-wide cell with pen 1 and padding
        // 3 ends up 92 wide without overlap.
        bounds = GetBoundsInsideBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0f)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }
        if (result.Empty)
        {
            return result;
        }
        PdfColumn column = Table().Columns[columnIndex];
        // With ignoreColumnFormat, the style's format wins; a missing format falls back to the
        // style's.
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        RectangleF alignedBounds = pdfCanvas.awxq(result.ActualSize, textBounds.X, textBounds.Y, format);
        // A zero-size text area takes its position and size from the rectangle awxq returns for
        // the text's actual size and format.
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
        pdfCanvas.awxq(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Header rows use the header style, odd rows the alternate style and even rows the default:
    /// row 3 is alternate, row 4 default. A missing style falls back to the default and clears the
    /// header flag.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
    {
        PdfTableStyle style = Table().Style;
        PdfCellStyle cellStyle;
        headerStyle = false;
        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            headerStyle = true;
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
            headerStyle = false;
        }
        return cellStyle;
    }

    /// <summary>
    /// Width left for the columns after all gaps and the outer border: width 500, spacing 2, 4
    /// columns and Inside pen 1 give 500 - 10 - 2 = 488.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int columnCount = endColumn - startColumn + 1;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = (borderPen != null) ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        return Table().Columns.aum(width, startColumn, endColumn);
    }

    /// <summary>
    /// Leftover text from a split row is returned before any new row; otherwise the row comes from
    /// the table and is cut to the column range, and null from the table ends the rows.
    /// </summary>
    private string[] GetRowTexts(int rowIndex, PdfLayoutParams param)
    {
        if (remainingTexts != null)
        {
            return remainingTexts;
        }
        string[] texts = Table().asv(ref rowIndex);
        texts = CropTexts(texts);
        return texts;
    }

    /// <summary>
    /// Returns the brush's opacity from 0 to 1. Solid brushes use their alpha; gradients use the
    /// first linear color, or the first interpolation color when both linear colors are empty or
    /// fully transparent; other brushes count as opaque.
    /// </summary>
    private float GetBrushTransparency(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float transparency = 1f;
        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            transparency = color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor startColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor endColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor[] linearColors = gradientBrush.LinearColors;
            if (linearColors != null)
            {
                startColor = linearColors[0];
                endColor = linearColors[1];
            }
            if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                startColor = blend.Colors[0];
            }
            transparency = startColor.A / 255f;
        }
        return transparency;
    }

    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        // Only when the widget asks for it: the handler can cancel, move the bounds or change the
        // start row.
        if (GetWidget().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            GetWidget().atp(lightTableBeginPageLayoutEventArgs);
            cancel = lightTableBeginPageLayoutEventArgs.Cancel;
            bounds = lightTableBeginPageLayoutEventArgs.Bounds;
            startRowIndex = lightTableBeginPageLayoutEventArgs.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaisePageLayouted(LayoutPassState state)
    {
        LightTableEndPageLayoutEventArgs lightTableEndPageLayoutEventArgs = null;
        if (GetWidget().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            // Reports the last completed row: when nothing is left over, LastRowIndex points past
            // it, so drawing rows 3 to 7 fully reports 7; a split row is reported itself.
            int lastRowIndex = state.LastRowIndex;
            if (remainingTexts == null)
            {
                lastRowIndex--;
            }
            lightTableEndPageLayoutEventArgs = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            GetWidget().atp(lightTableEndPageLayoutEventArgs);
        }
        return lightTableEndPageLayoutEventArgs;
    }

    private BeginRowLayoutEventArgs RaiseBeforeRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs result = null;
        // Returns null when the event is off; DrawRow then applies no cancel, skip or span.
        if (!Table().RaiseBeginRowLayout)
        {
            return result;
        }
        BeginRowLayoutEventArgs beginRowLayoutEventArgs = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
        Table().asv(beginRowLayoutEventArgs);
        return beginRowLayoutEventArgs;
    }

    private bool RaiseAfterRowLayout(int rowIndex, bool completed, RectangleF rowBounds)
    {
        bool cancel = false;
        if (Table().RaiseEndRowLayout)
        {
            // The completed flag is false when the row was split across pages.
            EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, completed, rowBounds);
            Table().asv(endRowLayoutEventArgs);
            cancel = endRowLayoutEventArgs.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeforeCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs beginCellLayoutEventArgs = null;
        if (Table().RaiseBeginCellLayout)
        {
            beginCellLayoutEventArgs = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            Table().asv(beginCellLayoutEventArgs);
        }
        return beginCellLayoutEventArgs;
    }

    private void RaiseAfterCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (Table().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs endCellLayoutEventArgs = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            Table().asv(endCellLayoutEventArgs);
        }
    }

    /// <summary>
    /// Result of one page pass: the page, the area used, whether layout is finished, the first row
    /// drawn and the next row to draw or the row that was split.
    /// </summary>
    private class LayoutPassState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int FirstRowIndex;
        public int LastRowIndex;

        public LayoutPassState()
        {
        }
    }
}
