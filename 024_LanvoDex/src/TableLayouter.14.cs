/*
 * Lays out a PdfTable's rows onto a single canvas or across a chain of pages, keeping only a
 * chosen column range and splitting cell text that doesn't fit. LayoutTable checks the column
 * range, resolves the bounds and column widths, then loops once per page: it raises the begin and
 * end page events, calls LayoutOnPage, and moves to the next page until the state reports Finish
 * or a handler cancels. LayoutOnPage draws the optional header and then data rows through
 * LayoutRow, which measures cells with CalculateLayouting and paints them with DrawCell. Text left
 * over from a split row is kept in m_replacementStringMap, and GetRowData returns it as the next
 * row, so the rest of that row continues on the following page. Fields such as the current page,
 * bounds, column widths and span map are shared by all these methods, and LayoutTable resets the
 * per-run ones before laying out.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class TableLayouter : ElementLayouter
{
    #region Property

    /// <summary>
    /// The laid-out element seen as a PdfTable; the as-cast gives null if the base element is of
    /// another type.
    /// </summary>
    public PdfTable Table
    {
        get
        {
            return base.Element as PdfTable;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the TableLayouter class.
    /// </summary>
    /// <param name="element">The element.</param>
    internal TableLayouter(PdfTable element)
        : base(element)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Draws the table on the specified canvas.
    /// </summary>
    /// <param name="page">The canvas.</param>
    /// <param name="location">The point.</param>
    public void Layout(PdfCanvas page, PointF location)
    {
        // An empty size leaves width and height at zero, which LayoutTable and LayoutOnPage later
        // treat as "use the rest of the client area".
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Layout(page, bounds);
    }

    /// <summary>
    /// Draws the table on the specified canvas.
    /// </summary>
    /// <param name="page">The canvas.</param>
    /// <param name="bounds">The bounds.</param>
    public void Layout(PdfCanvas page, RectangleF bounds)
    {
        if(page == null)
        {
            throw new ArgumentNullException(SR.GetString(SR.ArgumentNull_Page));
        }

        // Only the bounds are set here; m_canvas is stored before layout so that, when no page is
        // set, the client size and all drawing come from this canvas.
        PdfLayoutParams prms = new PdfLayoutParams();
        prms.Bounds = bounds;
        m_canvas = page;
        Layout(prms);
    }

    /// <summary>
    /// Performs layouting.
    /// </summary>
    /// <param name="param">Layouting parameters.</param>
    /// <returns>Layouting result.</returns>
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if(param == null)
        {
            throw new ArgumentNullException(SR.GetString(SR.ArgumentNull_LayoutParams));
        }

        // A layout format that is not already a PdfTableLayoutFormat is wrapped so its column
        // range can be read; a null format leaves the column fields as they were.
        PdfTableLayoutFormat format = GetFormat(param.Format);
        if(format != null)
        {
            m_startColumn = format.StartColumnIndex;
            m_endColumn = format.EndColumnIndex;
        }

        // convert indexes to array boundaries
        if(m_endColumn == 0)
        {
            // An end index of 0 is taken to mean "through the last column"; with 5 columns it
            // becomes 4.
            m_endColumn = Table.Columns.Count - 1;
        }
        // After that conversion the start must not pass the end, and both must be valid column
        // indexes, or a PdfTableException is thrown.
        if(m_endColumn < m_startColumn)
        {
            throw new PdfTableException(SR.GetString(SR.Wrong_Indexes));
        }

        Int32 columnCount = Table.Columns.Count;
        if(m_startColumn < 0 || m_startColumn >= columnCount)
        {
            throw new PdfTableException(SR.GetString(SR.Wrong_Index));
        }
        if(m_endColumn < 0 || m_endColumn >= columnCount)
        {
            throw new PdfTableException(SR.GetString(SR.Wrong_Index));
        }

        if(m_endColumn - m_startColumn > columnCount)
        {
            throw new PdfTableException(SR.GetString(SR.Wrong_Index));
        }

        // -2 differs from the caption header index -1 and from data row indexes counting up from
        // 0, so the first row measured in this run may be moved to a new page once; see
        // CalculateLayouting.
        m_storedPageFrom = -2;
        // Clears leftover split text and measured results from any earlier layout done by this
        // instance.
        m_replacementStringMap = null;
        m_currentSource = null;
        m_page = param.Page;
        // A page supplies its own client size; without a page, the canvas size limits the layout.
        m_clientSize = m_page != null ? m_page.GetClientSize() : m_canvas.ClientSize;
        m_currentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        PageLayoutState state = null;

        if(format != null && param.Format.UsePaginateBounds)
        {
            m_currentBounds = GetPaginatingBounds(param);
        }

        // calculate width manually - to alert if the width doesn't fit in the page
        if (m_currentBounds.Width <= 0)
        {
            // Example: client width 600 and X 50 give a width of 550; an X beyond the right edge
            // gives a negative rest and aborts.
            Single restWidth = m_clientSize.Width - m_currentBounds.X;
            if(restWidth < 0)
            {
                throw new PdfTableException(SR.GetString(SR.OutOf_Width));
            }

            m_currentBounds.Width = restWidth;
        }

        // The resolved bounds are written back so the column widths and later pages use the same
        // width.
        param.Bounds = m_currentBounds;

        PdfTableStyle style = Table.Style;
        m_cellSpacing = style.CellSpacing;

        Int32 rowIndex;
        // When the header comes from rows, the first HeaderRowCount rows are header rows, so data
        // starts after them; with 2 header rows data starts at index 2.
        if(style.HeaderSource == PdfHeaderSource.Rows)
        {
            rowIndex = style.HeaderRowCount;
        }
        else
        {
            rowIndex = 0;
        }

        // Column widths are computed once from the first page's width and reused on every later
        // page.
        m_columnWidths = GetColumnWidths(param.Bounds);
        Boolean isFirstTime = true;

        // Each pass lays out one page; a begin-page handler can cancel before any drawing, or an
        // end-page handler can cancel afterwards.
        while (true)
        {
            // Begin-page handlers may change both the bounds and the row the page starts from.
            Boolean cancel = RaiseBeginPageLayout(m_page, ref m_currentBounds, ref rowIndex);

            if(!cancel)
            {
                state = LayoutOnPage(rowIndex, param, isFirstTime);

                LightTableEndPageLayoutEventArgs layoutResult = RaiseEndPageLayout(state);
                cancel = layoutResult != null && layoutResult.Cancel;
            }

            // Finish is set when the rows run out, and also after the first page when the layout
            // type is OnePage.
            if(cancel || state.Finish)
            {
                result = GetResult(state);
                break;
            }

            // The next page starts at the row where this one stopped, with bounds taken from the
            // paginating bounds.
            m_page = GetNextPage(m_page);
            m_clientSize = m_page != null ? m_page.GetClientSize() : m_canvas.ClientSize;
            isFirstTime = false;
            rowIndex = state.LastRowIndex;
            m_currentBounds = GetPaginatingBounds(param);

            // A zero height puts the table at the top of the new page; LayoutOnPage then fills the
            // height from Y down to the client bottom.
            if(m_currentBounds.Height == 0)
            {
                m_currentBounds.Y = 0;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null only when the given format is null.
    /// </summary>
    private PdfTableLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat result = format as PdfTableLayoutFormat;

        if(result == null && format != null)
        {
            result = new PdfTableLayoutFormat(format);
        }

        return result;
    }

    /// <summary>
    /// Builds the result from the state's page and bounds, its last row index, and the string
    /// layout results of the last row measured.
    /// </summary>
    private PdfTableLayoutResult GetResult(PageLayoutState state)
    {
        PdfPageBase page;

        if (state != null)
        {
            page = state.Page;
        }
        else
        {
            page = m_page;
        }

        RectangleF bounds;

        if (state != null)
        {
            bounds = state.Bounds;
        }
        else
        {
            bounds = RectangleF.Empty;
        }

        PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, state.LastRowIndex, m_currentSource);
        return result;
    }

    /// <summary>
    /// Lays out rows from startIndex on the current page or canvas until the rows run out, a row
    /// doesn't fit or a handler cancels, then draws the outer border and returns a state with the
    /// page, first and last row index and the bounds used.
    /// </summary>
    private PageLayoutState LayoutOnPage(Int32 startIndex, PdfLayoutParams param, Boolean isFirstTime)
    {
        Int32 rowIndex = startIndex;
        RectangleF newBounds = m_currentBounds;

        // On a page, height 0 means "down to the client bottom": client height 800 and Y 100 give
        // 700. On a bare canvas the height stays 0.
        if (newBounds.Height == 0 && m_page != null)
        {
            newBounds.Height = m_clientSize.Height - newBounds.Y;
        }

        // startBounds keeps the outer rectangle before the border and spacing are taken off; it
        // becomes the state's bounds.
        RectangleF startBounds = newBounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;

        if (borderPen != null)
        {
            newBounds = GetBorderBounds(newBounds, borderPen, style.BorderOverlapStyle);
        }

        // One spacing is removed from the far edges here; each row adds its own spacing above
        // itself before drawing.
        newBounds.Height -= m_cellSpacing;
        newBounds.Width -= m_cellSpacing;
        Single height = 0;
        PageLayoutState state = new PageLayoutState();
        Boolean nothingFits = false;

        // With ShowHeader on, the header is always drawn on the first page, and on later pages
        // only when RepeatHeader is set.
        Boolean drawHeader;
        if (!style.ShowHeader)
        {
            drawHeader = false;
        }
        else if (isFirstTime)
        {
            drawHeader = true;
        }
        else
        {
            drawHeader = style.RepeatHeader;
        }

        Boolean headerFromCaptions = style.HeaderSource != PdfHeaderSource.Rows;
        Int32 headerRowCount = style.HeaderRowCount;

        // Row-sourced headers restart at row 0 on every page that draws them; with no header rows
        // the header is dropped.
        if (drawHeader && !headerFromCaptions)
        {
            if (headerRowCount <= 0)
            {
                drawHeader = false;
            }
            else
            {
                rowIndex = 0;
            }
        }

        // Leftover text of a split data row is set aside while the header is drawn, so GetRowData
        // reads the real header rows, and it is put back once the header is done.
        String[] storedRow = m_replacementStringMap;
        if (drawHeader)
        {
            m_replacementStringMap = null;
        }

        PdfCanvas canvas;
        if (m_page != null)
        {
            canvas = m_page.Canvas;
        }
        else
        {
            canvas = m_canvas;
        }

        while (true)
        {
            String[] rowData;

            // Caption headers use row index -1; if the table has no captions, layout falls back to
            // data rows at startIndex.
            if (drawHeader && headerFromCaptions)
            {
                rowIndex = -1;
                rowData = Table.GetColumnCaptions();

                if (rowData == null)
                {
                    drawHeader = false;
                    rowIndex = startIndex;
                    m_replacementStringMap = storedRow;
                    continue;
                }

                rowData = CropRow(rowData);
            }
            else
            {
                rowData = GetRowData(rowIndex, param);
            }

            // Null row data means the table has no more rows, which finishes the table.
            Boolean stop = rowData == null;

            if (rowData == null)
            {
                state.Finish = true;
            }
            else
            {
                // Spacing is added before each row: with spacing 2 and a row height of 20, Y
                // advances by 22 per row.
                newBounds.Y += m_cellSpacing;
                newBounds.Height -= m_cellSpacing;
                Boolean isNotFitable = LayoutRow(param, ref rowIndex, rowData, newBounds, out height, drawHeader, out stop);
                newBounds.Y += height;
                newBounds.Height -= height;
                stop |= isNotFitable;
                // A zero height on the first row of a page, or on a header row, means not even one
                // row fits; that ends the loop and raises an exception below instead of moving on.
                nothingFits |= height <= 0 && (startIndex == rowIndex || drawHeader);
                stop |= nothingFits;
            }

            if (stop)
            {
                break;
            }

            // Once the caption row, or all HeaderRowCount header rows, are drawn, layout switches
            // to data at startIndex and restores the saved leftover text.
            if (drawHeader && (headerFromCaptions || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startIndex;
                m_replacementStringMap = storedRow;
            }
        }

        // A closing spacing below the last row and then the border width are added, so the state
        // height covers the whole table on this page.
        if (height > 0)
        {
            newBounds.Y += m_cellSpacing;
        }

        if (borderPen != null)
        {
            newBounds.Y += borderPen.Width;
        }

        state.Page = m_page;
        state.FirstRowIndex = startIndex;
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The used height is the distance from the outer top to the point just after the last row
        // and border.
        state.Bounds.Height = newBounds.Y - startBounds.Y;

        RectangleF borderBounds = state.Bounds;

        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                // For Overlap half the pen width is taken off the bottom; GetBorderBounds with
                // Overlap then insets half a pen width on every side so the stroke lines up with
                // the rows.
                borderBounds.Height -= borderPen.Width / 2;
            }

            borderBounds = GetBorderBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The border is drawn only when its bottom is above the client height; the pen colour's
        // alpha byte sets the transparency (A 128 gives about 0.5), and Save/Restore keeps that
        // transparency from reaching later drawing.
        if (borderPen != null && borderBounds.Bottom < m_clientSize.Height)
        {
            Single alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }

        Boolean onePage;
        // A missing format counts as OnePage, so the page loop ends after this page.
        if (param.Format == null)
        {
            onePage = true;
        }
        else
        {
            onePage = param.Format.Layout == PdfLayoutType.OnePage;
        }

        state.Finish |= onePage;

        // Throws when not even one row fits, or when the loop stopped while still on the header
        // with part of a header row left over.
        if (nothingFits || (m_replacementStringMap != null && drawHeader))
        {
            throw new PdfTableException(SR.GetString(SR.Row_DoesNotFit));
        }

        return state;
    }

    /// <summary>
    /// Keeps only columns start through end: start 1 and end 3 give elements 1, 2 and 3. When both
    /// are 0 the row is returned as it is.
    /// </summary>
    private String[] CropRow(String[] row)
    {
        String[] result = row;

        if (row != null && (m_endColumn != 0 || m_startColumn != 0))
        {
            Int32 count = m_endColumn - m_startColumn + 1;
            result = new String[count];
            Array.Copy(row, m_startColumn, result, 0, count);
        }

        return result;
    }

    /// <summary>
    /// Shrinks a rectangle by a pen width. Overlap insets half the width on each side (pen 2: X+1,
    /// Width-2); Inside insets the full width (X+2, Width-4). Any other style throws, and a null
    /// pen returns the bounds unchanged.
    /// </summary>
    private static RectangleF GetBorderBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
            Single width = pen.Width;

            if (overlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                Single halfWidth = width / 2;
                bounds.X += halfWidth;
                bounds.Y += halfWidth;
                bounds.Width -= width;
                bounds.Height -= width;
            }
            else if (overlapStyle == PdfBorderOverlapStyle.Inside)
            {
                Single doubleWidth = width * 2;
                bounds.X += width;
                bounds.Y += width;
                bounds.Width -= doubleWidth;
                bounds.Height -= doubleWidth;
            }
            else
            {
                throw new ArgumentException(SR.GetString(SR.Wrong_BorderOverlapStyle));
            }
        }

        return bounds;
    }

    /// <summary>
    /// Lays out one row: raises begin-row, measures the cells, draws each one and keeps any
    /// leftover text. Returns true when the row didn't fully fit; rowIndex goes up by one only when
    /// the whole row was drawn. height gives the drawn height and cancel tells whether a handler
    /// asked to stop.
    /// </summary>
    private Boolean LayoutRow(PdfLayoutParams param, ref Int32 rowIndex, String[] rowData, RectangleF bounds,
        out Single height, Boolean isHeader, out Boolean cancel)
    {
        Int32 columnCount = m_columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        Boolean isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs args = RaiseBeginRowLayout(rowIndex, cellStyle);
        Boolean skip = false;
        m_columnSpanMap = null;
        height = 0;

        // A begin-row handler can cancel, skip drawing, set column spans, replace the cell style
        // and demand a minimal height.
        if(args != null)
        {
            cancel = args.Cancel;
            skip = args.Skip;
            m_columnSpanMap = args.ColumnSpanMap;
            cellStyle = args.CellStyle;
            ValidateColumnSpans();
            height = Math.Max(args.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            // The measured results are also stored in m_currentSource, which GetResult reports.
            Single rowHeight = CalculateLayouting(param, rowIndex, rowData, bounds, out results, cellStyle);

            if (rowHeight > 0)
            {
                height = Math.Max(rowHeight, height);
            }
            else
            {
                height = rowHeight;
            }

            m_currentSource = results;
        }

        // When nothing was measured or the row was cancelled, nothing is drawn; the return is true
        // if results are missing, a cell has text left over, or Y is already at or below the
        // client bottom.
        if (height <= 0 || cancel)
        {
            Boolean result = CheckRemainder(results);
            result |= m_clientSize.Height - bounds.Y <= 0;
            return result;
        }

        bounds.Height = height;
        Single bottom = bounds.Y + bounds.Height;

        // On a page, a row taller than the remaining space is not drawn and true sends it to the
        // next page; on a bare canvas there is no such check.
        if (bottom > m_clientSize.Height && m_page != null)
        {
            return true;
        }

        Boolean hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas objectCanvas;
        if(m_page != null)
        {
            objectCanvas = m_page.Canvas;
        }
        else
        {
            objectCanvas = m_canvas;
        }

        Int32 skippedCells = 0;

        // A skipped row draws nothing and takes no height; since no remainder is found, the row
        // index still moves past it.
        if (skip)
        {
            height = 0;
        }
        else
        {
            for (Int32 i = 0; i < columnCount; i++)
            {
                cellBounds.Width = GetColumnWidth(i);
                // Cells covered by a span (-1 in the map) get no spacing or events and don't move
                // X, because the spanning cell's width already includes them.
                Boolean isSpanned = m_columnSpanMap != null ? m_columnSpanMap[i] < 0 : false;
                String str = rowData[i];
                Boolean skipCell = false;

                if (!isSpanned)
                {
                    cellBounds.X += m_cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(objectCanvas, rowIndex, i, cellBounds, str);

                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                }

                if (skipCell)
                {
                    skippedCells++;
                }

                PdfStringLayoutResult cellResult = results[i];

                if (!skipCell)
                {
                    Boolean ignoreColumnFormat = false;

                    if (args != null)
                    {
                        ignoreColumnFormat = args.IgnoreColumnFormat;
                    }

                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }

                    cellResult = DrawCell(cellResult, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }

                if (!isSpanned)
                {
                    RaiseEndCellLayout(objectCanvas, rowIndex, i, cellBounds, str);
                }

                // The remainder comes from DrawCell's returned result and replaces the cell's
                // text, so fully drawn cells become null or empty.
                String remainder = cellResult.Remainder;

                if (remainder != null && remainder != String.Empty)
                {
                    hasRemainder = true;
                }

                rowData[i] = remainder;

                if (!isSpanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // A row whose cells were all skipped by handlers takes no height.
        if (skippedCells == columnCount)
        {
            height = 0;
        }

        // Leftover text becomes the next row that GetRowData returns, so the same row index
        // continues on the next page; otherwise the index advances.
        if (hasRemainder)
        {
            m_replacementStringMap = rowData;
        }
        else
        {
            m_replacementStringMap = null;
            rowIndex = rowIndex + 1;
        }

        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Turns span counts into a covering map: for a span above 1 at i, the next span-1 entries
    /// become -1, cut off at the array end. Example: [3,1,1,1] becomes [3,-1,-1,1]. A negative
    /// value from a handler throws; entries already set to -1 are stepped over.
    /// </summary>
    private void ValidateColumnSpans()
    {
        if (m_columnSpanMap == null)
        {
            return;
        }

        Int32 count = m_columnSpanMap.Length;

        for (Int32 i = 0; i < count; i++)
        {
            Int32 span = m_columnSpanMap[i];

            if (span > 1)
            {
                Int32 end = span + i;
                i++;

                while (i < end && i < count)
                {
                    m_columnSpanMap[i] = -1;
                    i++;
                }

                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(SR.GetString(SR.Wrong_ColumnSpan));
            }
        }
    }

    /// <summary>
    /// True when the results are missing or any cell has a non-empty remainder.
    /// </summary>
    private Boolean CheckRemainder(PdfStringLayoutResult[] results)
    {
        Boolean result = false;

        if (results == null)
        {
            return true;
        }

        foreach (PdfStringLayoutResult res in results)
        {
            if (res.Remainder != null)
            {
                if (!result)
                {
                    result = res.Remainder != String.Empty;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Measures every cell of a row in a box whose height is the space left on the page (0 on a
    /// canvas) and whose width is the column width, both reduced by border and padding. Returns the
    /// tallest text height with padding and border added back, or 0 when the row is moved to the
    /// next page.
    /// </summary>
    private Single CalculateLayouting(PdfLayoutParams param, Int32 startIndex, String[] text, RectangleF bounds,
        out PdfStringLayoutResult[] calculatedResult, PdfCellStyle cellStyle)
    {
        Int32 columnsCount = text.Length;
        Single result = 0;

        if (m_page != null)
        {
            // On a page the available height is the smaller of the space to the client bottom and
            // the bounds height: client 800, Y 700 and bounds 150 give 100.
            result = Math.Min(m_clientSize.Height - bounds.Y, bounds.Height);
        }

        SizeF cellSize = new SizeF(m_columnWidths[0], result);
        Single borderWidth = cellStyle.BorderPen.Width;
        Single cellPadding = Table.Style.CellPadding;
        Boolean isOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        result = 0;
        // With overlap the border width is taken once, otherwise twice; padding is always taken
        // twice. Height 100, border 1 without overlap and padding 2 give 100-2-4 = 94.
        cellSize.Height = ReduceSize(cellSize.Height, borderWidth, isOverlap);

        if (cellPadding > 0)
        {
            cellSize.Height = ReduceSize(cellSize.Height, cellPadding, false);
        }

        calculatedResult = new PdfStringLayoutResult[columnsCount];
        PdfColumnCollection columns = Table.Columns;

        for (Int32 columnIndex = 0; columnIndex < columnsCount; columnIndex++)
        {
            PdfStringLayoutResult stringLayoutResult;

            // Covered cells get an empty result, so they add no height and draw nothing.
            if (m_columnSpanMap != null && m_columnSpanMap[columnIndex] < 0)
            {
                stringLayoutResult = new PdfStringLayoutResult();
                stringLayoutResult.m_actualSize = SizeF.Empty;
                calculatedResult[columnIndex] = stringLayoutResult;
                continue;
            }

            String txtData = text[columnIndex];
            cellSize.Width = GetColumnWidth(columnIndex);
            cellSize.Width = ReduceSize(cellSize.Width, borderWidth, isOverlap);

            if (cellPadding > 0)
            {
                cellSize.Width = ReduceSize(cellSize.Width, cellPadding, false);
            }

            if (txtData == null)
            {
                txtData = String.Empty;
            }

            PdfStringLayouter stringLayouter = new PdfStringLayouter();
            // A column's own string format takes precedence over the cell style's.
            PdfStringFormat stringFormat = columns[columnIndex].StringFormat;

            if (stringFormat == null)
            {
                stringFormat = cellStyle.StringFormat;
            }

            stringLayoutResult = stringLayouter.Layout(txtData, cellStyle.Font, stringFormat, cellSize);

            Boolean fitElement;
            if (param.Format == null)
            {
                fitElement = false;
            }
            else
            {
                fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
            }

            // The whole row is pushed to the next page when a cell's text doesn't fit: with
            // AllowCrossPages only under the FitElement break type, without it always.
            Boolean moveRow = fitElement;
            String remainder = stringLayoutResult.Remainder;

            if (Table.AllowCrossPages)
            {
                moveRow &= !String.IsNullOrEmpty(remainder);
            }
            else
            {
                moveRow = !String.IsNullOrEmpty(remainder);
            }

            // m_storedPageFrom lets a row be moved only once: when the same start index is
            // measured again, its text is split instead. A moved row gets its full text back as
            // remainder in every cell and a height of 0.
            if (moveRow && m_storedPageFrom != startIndex)
            {
                ResetResults(calculatedResult, columnsCount, text);
                m_storedPageFrom = startIndex;
                result = 0;
                break;
            }

            // With no height left on a page the cell is not laid out and its whole text is kept as
            // remainder.
            if (cellSize.Height <= 0 && m_page != null)
            {
                stringLayoutResult = new PdfStringLayoutResult();
                stringLayoutResult.m_remainder = txtData;
                stringLayoutResult.m_actualSize = SizeF.Empty;
            }
            else
            {
                result = Math.Max(stringLayoutResult.ActualSize.Height, result);
            }

            calculatedResult[columnIndex] = stringLayoutResult;
        }

        // The height is capped to the bounds on a page first, then padding and border are added
        // back through negative amounts: text 14, padding 2 and border 1 without overlap give
        // 14+4+2 = 20.
        if (result > 0)
        {
            if (m_page != null)
            {
                result = Math.Min(bounds.Height, result);
            }

            if (cellPadding > 0)
            {
                result = ReduceSize(result, -cellPadding, false);
            }

            result = ReduceSize(result, -borderWidth, isOverlap);
        }

        return result;
    }

    /// <summary>
    /// Gives every cell its full text as remainder and zero size, so the whole row is kept for the
    /// next page.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, Int32 textLength, String[] text)
    {
        for (Int32 resultIndex = 0; resultIndex < textLength; resultIndex++)
        {
            PdfStringLayoutResult res = new PdfStringLayoutResult();
            res.m_remainder = text[resultIndex];
            res.m_actualSize = SizeF.Empty;
            results[resultIndex] = res;
        }
    }

    /// <summary>
    /// Width of a cell including the columns it spans and the spacing between them: widths
    /// [50,60,70], spacing 2 and span 2 at index 0 give 50+60+2 = 112. The covered entries are also
    /// set to -1. The span map is used only when its length matches the width array.
    /// </summary>
    private Single GetColumnWidth(Int32 index)
    {
        Single width = m_columnWidths[index];

        if ((m_columnSpanMap != null) && (m_columnSpanMap.Length == m_columnWidths.Length))
        {
            Int32 span = m_columnSpanMap[index];

            if (span > 1)
            {
                Int32 columnLength = m_columnSpanMap.Length;
                Int32 end = span + index;
                Single cellSpacing = Table.Style.CellSpacing;

                for (Int32 i = index + 1; i < end && i < columnLength; i++)
                {
                    width += m_columnWidths[i] + cellSpacing;
                    m_columnSpanMap[i] = -1;
                }
            }
        }

        return width;
    }

    /// <summary>
    /// Subtracts the amount once when overlapping and twice otherwise, never going below 0; a
    /// negative amount makes the value grow.
    /// </summary>
    private static Single ReduceSize(Single value, Single amount, Boolean isOverlap)
    {
        if (isOverlap)
        {
            value -= amount;
        }
        else
        {
            value -= amount * 2;
        }

        if (value < 0)
        {
            value = 0;
        }

        return value;
    }

    /// <summary>
    /// Paints a cell's background, border and text and returns the layout result LayoutRow reads
    /// the remainder from; covered cells return an empty result.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, Int32 rowIndex, Int32 columnIndex,
        PdfCellStyle cellStyle, Boolean ignoreColumnFormat)
    {
        PdfCanvas canvas;
        if (m_page != null)
        {
            canvas = m_page.Canvas;
        }
        else
        {
            canvas = m_canvas;
        }

        Boolean isOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        Single cellPadding = Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

        if (m_columnSpanMap != null && m_columnSpanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // Without overlap the rectangle is inset by half a pen width first, so the stroke, which
        // is centred on the rectangle edge, stays inside the cell.
        if (!isOverlap)
        {
            bounds = GetBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (backgroundBrush != null)
        {
            Single brushAlpha = GetBrushTransparency(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(brushAlpha);
            canvas.DrawRectangle((PdfPen)null, backgroundBrush, bounds);
            canvas.Restore();
        }

        if (borderPen != null)
        {
            Single penAlpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(penAlpha);
            canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            canvas.Restore();
        }

        // The text area is then inset by another half pen width and by the padding: a 100 wide
        // cell with pen 2 and padding 3 leaves 100-2-6 = 92.
        bounds = GetBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        // An empty result has nothing to draw after the background and border.
        if (result.Empty)
        {
            return result;
        }

        PdfColumn column = Table.Columns[columnIndex];
        // Header rows using the header style ignore the column format and use the cell style's
        // format.
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;

        if (format == null)
        {
            format = cellStyle.StringFormat;
        }

        RectangleF textBounds = bounds;
        // When the inset width or height has shrunk to zero or below, that dimension is taken from
        // the rectangle the canvas computes from the text's actual size and the format.
        RectangleF correctBounds = canvas.CheckCorrectLayoutRectangle(result.ActualSize, textBounds.X, textBounds.Y, format);

        if (textBounds.Width <= 0)
        {
            textBounds.X = correctBounds.X;
            textBounds.Width = correctBounds.Width;
        }

        if (textBounds.Height <= 0)
        {
            textBounds.Y = correctBounds.Y;
            textBounds.Height = correctBounds.Height;
        }

        canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Header rows use HeaderStyle, odd data rows AlternateStyle and even ones DefaultStyle; row 3
    /// is alternate. A null style falls back to DefaultStyle and clears the header flag, so column
    /// formats still apply.
    /// </summary>
    private PdfCellStyle GetCellStyle(Int32 rowIndex, Boolean isHeader, out Boolean isHeaderStyle)
    {
        PdfTableStyle style = Table.Style;
        PdfCellStyle cellStyle;
        isHeaderStyle = false;

        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            isHeaderStyle = true;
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
            isHeaderStyle = false;
        }

        return cellStyle;
    }

    /// <summary>
    /// The width to share is the bounds width minus one spacing before each column and one after
    /// the last, minus the border (doubled for Inside). 500 wide, 4 columns, spacing 2 and pen 1
    /// with Inside give 500-10-2 = 488.
    /// </summary>
    private Single[] GetColumnWidths(RectangleF bounds)
    {
        Int32 count = m_endColumn - m_startColumn + 1;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        Single borderWidth = borderPen != null ? borderPen.Width : 0;

        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2;
        }

        Single width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        return Table.Columns.GetDefaultWidths(width, m_startColumn, m_endColumn);
    }

    /// <summary>
    /// Leftover text of a split row takes priority over the table's next row.
    /// </summary>
    private String[] GetRowData(Int32 rowIndex, PdfLayoutParams param)
    {
        if (m_replacementStringMap != null)
        {
            return m_replacementStringMap;
        }

        String[] row = Table.GetNextRow(ref rowIndex);
        row = CropRow(row);
        return row;
    }

    /// <summary>
    /// Opacity for a cell background: a solid brush's alpha; for a linear gradient, the first
    /// linear colour, or the first blend colour when both linear colours are empty or fully
    /// transparent; any other brush counts as opaque (1).
    /// </summary>
    private Single GetBrushTransparency(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        Single alpha = 1f;

        if (solidBrush != null)
        {
            alpha = solidBrush.Color.A / 255f;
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

            if ((firstColor.IsEmpty && secondColor.IsEmpty) || (firstColor.A == 0 && secondColor.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                firstColor = blend.Colors[0];
            }

            alpha = firstColor.A / 255f;
        }

        return alpha;
    }

    /// <summary>
    /// Returns the handler's cancel flag and copies back any changes to the bounds and start row;
    /// with no begin-page handling it returns false and changes nothing.
    /// </summary>
    private Boolean RaiseBeginPageLayout(PdfPageBase page, ref RectangleF newBounds, ref Int32 rowIndex)
    {
        Boolean result = false;

        if(Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args =
                new LightTableBeginPageLayoutEventArgs(newBounds, page, rowIndex);
            Element.OnBeginPageLayout(args);
            result = args.Cancel;
            newBounds = args.Bounds;
            rowIndex = args.StartRowIndex;
        }

        return result;
    }

    /// <summary>
    /// The reported last row is the last one finished: LastRowIndex already points past it unless a
    /// row was split. Rows 0 to 9 drawn fully give LastRowIndex 10, reported as 9. Returns null
    /// when the event is not raised.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;

        if (Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetResult(state);
            Int32 lastRowIndex = state.LastRowIndex;

            if (m_replacementStringMap == null)
            {
                lastRowIndex--;
            }

            args = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            Element.OnEndPageLayout(args);
        }

        return args;
    }

    /// <summary>
    /// Returns null when begin-row events are not raised, and LayoutRow then keeps its default
    /// style and flags.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(Int32 rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;

        if (Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.OnBeginRowLayout(args);
        }

        return args;
    }

    /// <summary>
    /// Returns true only when an end-row handler cancels.
    /// </summary>
    private Boolean RaiseEndRowLayout(Int32 rowIndex, Boolean completed, RectangleF bounds)
    {
        Boolean cancel = false;

        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.OnEndRowLayout(args);
            cancel = args.Cancel;
        }

        return cancel;
    }

    /// <summary>
    /// Returns null when begin-cell events are not raised, so no cell is skipped.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, Int32 rowIndex, Int32 columnIndex,
        RectangleF bounds, String value)
    {
        BeginCellLayoutEventArgs args = null;

        if (Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.OnBeginCellLayout(args);
        }

        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, Int32 rowIndex, Int32 columnIndex,
        RectangleF bounds, String value)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.OnEndCellLayout(args);
        }
    }

    #endregion

    private partial class PageLayoutState
    {
        public PageLayoutState()
        {
        }
    }
}
