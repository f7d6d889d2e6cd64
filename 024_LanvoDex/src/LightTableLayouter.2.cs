/*
 * Lays out a PdfTable's rows on one or more pages, or on a bare canvas, drawing cell backgrounds,
 * borders and wrapped text. LayoutTable checks the column range, computes the column widths once
 * and then loops page by page. In that loop LayoutPage draws any header rows and then data rows
 * until the page fills, and LayoutRow measures each row with MeasureCells before drawing its cells
 * with DrawCell. Text that a cell cannot fit is kept in m_cellStrings and continued on the next
 * page. The page, bounds, client size and span map live in fields that LayoutTable resets on entry
 * and the helpers share, and page, row and cell events can cancel, skip or adjust the layout.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class LightTableLayouter : LayoutProcessor
{
    //Fields
    #region

    private string[] m_cellStrings;
    /// <summary>
    /// Layout results of the most recently measured row, handed to the PdfTableLayoutResult.
    /// </summary>
    private PdfStringLayoutResult[] m_cellResults;
    /// <summary>
    /// Widths of the columns in the chosen range; index 0 is the column at m_startColumnIndex.
    /// </summary>
    private float[] m_columnWidths;
    /// <summary>
    /// Null when drawing directly onto m_currentGraphics; in that case the page-bottom fit checks
    /// in LayoutRow and MeasureCells are not applied.
    /// </summary>
    private PdfPageBase m_currentPage;
    /// <summary>
    /// Drawable size of the current page, or of the canvas when there is no page; rows must end
    /// above its height.
    /// </summary>
    private SizeF m_clientSize;
    private PdfCanvas m_currentGraphics;
    private RectangleF m_currentBounds;
    /// <summary>
    /// Table CellSpacing, inserted before each row and before each non-spanned cell.
    /// </summary>
    private float m_cellSpace;
    /// <summary>
    /// Per-column span counts from the BeginRowLayout handler; once expanded, every column covered
    /// by a span holds -1.
    /// </summary>
    private int[] m_columnSpanMap;
    /// <summary>
    /// Row that was already pushed whole to the next page. It starts at -2 so that no row,
    /// including the column header row -1, matches on its first measurement.
    /// </summary>
    private int m_measuredRowIndex;
    /// <summary>
    /// Inclusive column range. An end index of 0 is read as "through the last column".
    /// </summary>
    private int m_startColumnIndex;
    private int m_endColumnIndex;

    #endregion
    //Constructors
    #region

    internal LightTableLayouter(PdfTable table) : base(table)
    {
    }

    #endregion
    //Properties
    #region

    public PdfTable Table
    {
        get
        {
            return GetLayoutWidget() as PdfTable;
        }
    }

    #endregion
    //Public methods
    #region

    /// <summary>
    ///     Draws the element on the Graphics with the specified PointF.
    /// </summary>
    /// <param name="canvas">The specified canvas.</param>
    /// <param name="location">The Location.</param>  
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // An empty size makes LayoutTable take the width from the location to the client edge, and
        // LayoutPage extend the height to the page bottom when there is a page.
        RectangleF boundRect = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(canvas, boundRect);
    }


    /// <summary>
    ///     Draws the element on the Graphics with the specified RectangleF.
    /// </summary>
    /// <param name="canvas">The specified canvas.</param>
    /// <param name="bounds">The Bounds</param>         
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("");

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // Stored before layout because LayoutTable and the drawing helpers fall back to this
        // canvas and its ClientSize when the params carry no page.
        m_currentGraphics = canvas;
        DoLayout(param);
    }


    #endregion
    //Overrides
    #region
    /// <summary>
    /// Draws the element on the Graphics with the specified RectangleF.
    /// </summary>
    /// <param name="param"> The LayoutParams  </param>
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("");

        // Any text layout format is wrapped as a table format. When no format is given, the column
        // indices keep their current values.
        PdfTableLayoutFormat layoutFormat = this.RetrieveTableLayoutFormat(param.Format);

        if (layoutFormat != null)
        {
            m_startColumnIndex = layoutFormat.StartColumnIndex;
            m_endColumnIndex = layoutFormat.EndColumnIndex;
        }

        // Set column range
        if (m_endColumnIndex == 0)
            m_endColumnIndex = Table.Columns.Count - 1;

        if (m_endColumnIndex < m_startColumnIndex)
            throw new PdfTableException("");

        // Example: with 5 columns, a range of 1 to 3 passes, while a start of 5 or an end of 5
        // throws.
        int columnCount = Table.Columns.Count;

        // Make sure the range is valid
        if (m_startColumnIndex < 0 || m_startColumnIndex >= columnCount ||
            m_endColumnIndex >= columnCount ||
            m_endColumnIndex - m_startColumnIndex > columnCount)
        {
            throw new PdfTableException("");
        }

        // Per-layout state is reset here, so leftover strings or a pushed row from an earlier
        // layout are not reused.
        m_measuredRowIndex = -2;
        m_cellStrings = null;
        m_cellResults = null;
        m_currentPage = param.Page;
        // Without a page, the canvas set by LayoutInBounds supplies the client size.
        m_clientSize = m_currentPage != null ? m_currentPage.GetClientSize() : m_currentGraphics.ClientSize;
        m_currentBounds = param.Bounds;

        PdfTableLayoutResult result = null;
        RowLayoutState rowState = null;

        // Paginated bounds replace the given bounds for the first page only when a layout format
        // exists.
        if (layoutFormat != null && param.Format.UsePaginateBounds)
        {
            // Set bounds matching the first page
            m_currentBounds = GetPaginatedBounds(param);
        }

        // Calculate width
        if (m_currentBounds.Width <= 0)
        {
            // A zero or negative width means "to the right edge". Example: client width 595 and X
            // 40 give a width of 555, while an X past the edge throws.
            float remainWidth = m_clientSize.Width - m_currentBounds.X;
            if (remainWidth < 0)
                throw new PdfTableException("");

            m_currentBounds.Width = remainWidth;
        }

        // Set layout bounds
        param.Bounds = m_currentBounds;

        // Get table chrome style
        PdfTableStyle style = Table.Style;

        this.m_cellSpace = style.CellSpacing;
        int startRow;

        // When the header comes from table rows, data starts after them. Example: HeaderRowCount 2
        // makes data start at row 2.
        if (style.HeaderSource == PdfHeaderSource.Rows)
            startRow = style.HeaderRowCount;
        else
            startRow = 0;

        // Widths are computed once from the first page's bounds, and later pages reuse them.
        m_columnWidths = CalculateColumnWidths(param.Bounds);
        bool firstPage = true;

        // Layout table rows 
        while (true)
        {
            // Handlers can cancel the page, move its bounds or change the start row through the
            // ref arguments.
            bool cancel = RaiseBeginPageLayout(m_currentPage, ref m_currentBounds, ref startRow);

            if (!cancel)
            {
                rowState = LayoutPage(startRow, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(rowState);
                // An EndPageLayout handler can stop the layout after this page by setting Cancel.
                cancel = endArgs != null && endArgs.Cancel;
            }

            //  Exit if layouting was cancelled or the last row has been layouted
            if (cancel || rowState.Finished)
                break;

            // Create new layout page
            m_currentPage = LayoutPages(m_currentPage);
            // A new page may have a different client size, so it is read again before the next
            // LayoutPage.
            m_clientSize = m_currentPage != null ? m_currentPage.GetClientSize() : m_currentGraphics.ClientSize;
            firstPage = false;

            // Continue layouting from the next row
            startRow = rowState.EndRowIndex;
            // Later pages use paginated bounds. Resetting a zero-height bounds to Y 0 lets
            // LayoutPage treat it as the full page height from the top.
            m_currentBounds = GetPaginatedBounds(param);

            if (m_currentBounds.Height == 0)
                m_currentBounds.Y = 0;
        }

        // The state of the last page laid out becomes the overall result.
        result = WrapTableLayoutResult(rowState);
        return result;
    }


    #endregion
    //Helper methos
    #region

    #region Layout Format

    PdfTableLayoutFormat RetrieveTableLayoutFormat(PdfTextLayout layout)
    {
        // A table format is returned as is, any other format is wrapped, and null stays null.
        if (layout is PdfTableLayoutFormat)
            return layout as PdfTableLayoutFormat;
        if (layout != null)
            return new PdfTableLayoutFormat(layout);
        return null;
    }

    #endregion

    /// <summary>
    /// Takes the page and bounds from the last page state, or falls back to the current page and
    /// empty bounds.
    /// </summary>
    PdfTableLayoutResult WrapTableLayoutResult(RowLayoutState data)
    {
        PdfPageBase page = null;

        if (data != null)
            page = data.Page;
        else
            page = m_currentPage;

        RectangleF rect;

        if (data != null)
            rect = data.Bounds;
        else
            rect = RectangleF.Empty;

        PdfTableLayoutResult result = new PdfTableLayoutResult(page, rect, data.EndRowIndex, m_cellResults);
        return result;
    }

    /// <summary>
    /// Draws one page: header rows first if shown, then data rows from startRowIndex until the rows
    /// run out, the page fills, or an event cancels. It then draws the table border and returns the
    /// page's row range and bounds. EndRowIndex is the next row to lay out, or the split row when
    /// m_cellStrings still holds its remainder.
    /// </summary>
    private RowLayoutState LayoutPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = m_currentBounds;

        // With a page, a zero height means down to the page bottom. Example: client height 842 and
        // Y 50 give 792.
        if (bounds.Height == 0 && m_currentPage != null)
            bounds.Height = m_clientSize.Height - bounds.Y;

        // The outer bounds are kept before deflating, so the result and the border start at the
        // table's outer top.
        RectangleF startBounds = bounds;

        // Get table chrome style
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;

        if (borderPen != null)
            bounds = DeflateBounds(bounds, borderPen, style.BorderOverlapStyle);

        // One cell spacing is reserved on the right and bottom; each row adds its own spacing
        // above itself.
        bounds.Height -= m_cellSpace;
        bounds.Width -= m_cellSpace;

        float rowHeight = 0f;
        RowLayoutState state = new RowLayoutState();
        bool noRowLayouted = false;

        bool showHeader;
        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        if (!style.ShowHeader)
            showHeader = false;
        else if (firstPage)
            showHeader = true;
        else
            showHeader = style.RepeatHeader;

        // Get header source and count
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;

        // A row-sourced header restarts at row 0 and draws rows 0 to HeaderRowCount-1 before
        // jumping to startRowIndex; with no header rows it is not drawn.
        if (showHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
                rowIndex = 0;
            else
                showHeader = false;
        }

        // Leftover strings from the previous page are set aside while header rows draw, so the
        // header does not consume them. They are restored when layout switches to data rows.
        string[] savedStrings = m_cellStrings;
        if (showHeader)
            m_cellStrings = null;

        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_currentGraphics;

        while (true)
        {
            string[] cellStrings = null;

            if (showHeader && headerFromColumns)
            {
                // Row index -1 marks the column-sourced header row for styles and events.
                rowIndex = -1;
                cellStrings = Table.asj();

                if (cellStrings == null)
                {
                    // With no header strings, layout goes straight to the data rows and restores
                    // the saved leftovers.
                    showHeader = false;
                    rowIndex = startRowIndex;
                    m_cellStrings = savedStrings;
                    continue;
                }

                cellStrings = TrimToColumnRange(cellStrings);
            }
            else
            {
                cellStrings = RetrieveCellStrings(rowIndex, param);
            }

            // Null strings mean there are no more rows, which ends the table.
            bool stop = cellStrings == null;

            if (cellStrings == null)
            {
                state.Finished = true;
            }
            else
            {
                // Spacing goes above each row.
                bounds.Y += m_cellSpace;
                bounds.Height -= m_cellSpace;
                // LayoutRow returns true when the row did not fit or left text over. Its stop
                // output carries an EndRowLayout cancel.
                bool pageFull = LayoutRow(param, ref rowIndex, cellStrings, bounds, out rowHeight, showHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= pageFull;
                // A zero-height row counts as "nothing laid out" when it is the page's first data
                // row or a header row; this stops the page and makes it throw below.
                noRowLayouted |= rowHeight <= 0f && (startRowIndex == rowIndex || showHeader);
                stop |= noRowLayouted;
            }

            if (stop)
            {
                // Trailing spacing is added below the last drawn row.
                if (rowHeight > 0f)
                    bounds.Y += m_cellSpace;
                break;
            }

            // Switch from header rows to the data rows
            if (showHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                // The column header has one row; a row header ends once rowIndex reaches
                // HeaderRowCount. Either way, layout returns to the data rows.
                showHeader = false;
                rowIndex = startRowIndex;
                m_cellStrings = savedStrings;
            }
        }

        // The bottom border thickness is counted in the page height.
        if (borderPen != null)
            bounds.Y += borderPen.Width;

        state.Page = m_currentPage;
        state.StartRowIndex = startRowIndex;
        state.EndRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The height runs from the outer top to the bottom of the last drawn row.
        state.Bounds.Height = bounds.Y - startBounds.Y;

        // Draw table border
        RectangleF borderBounds = state.Bounds;

        if (borderPen != null)
        {
            // With Overlap the stroke is centered on the edges. Example: pen width 2 trims 1 from
            // the height here, and then DeflateBounds moves X and Y by 1 and trims 2 more from the
            // width and height.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                borderBounds.Height -= borderPen.Width / 2f;

            borderBounds = DeflateBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The border is drawn only when its bottom lies above the client height.
        if (borderPen != null && borderBounds.Bottom < m_clientSize.Height)
        {
            // The pen's 0–255 alpha becomes the 0–1 transparency the canvas uses.
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }

        // OnePage layout, or no format at all, finishes after this page even if rows remain.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;

        // Throws when no row fit at the start of the page, or when the header is still active
        // while leftover strings exist.
        if (noRowLayouted || (m_cellStrings != null && showHeader))
            throw new PdfTableException("");

        return state;
    }

    /// <summary>
    /// Cuts a full row down to the chosen columns. Example: start 1 and end 3 on a 5-string row
    /// give 3 strings copied from index 1. When both indices are 0, the array is returned as is.
    /// </summary>
    private string[] TrimToColumnRange(string[] strings)
    {
        string[] result = strings;

        if (strings != null && (m_endColumnIndex != 0 || m_startColumnIndex != 0))
        {
            int count = m_endColumnIndex - m_startColumnIndex + 1;
            result = new string[count];
            Array.Copy(strings, m_startColumnIndex, result, 0, count);
        }

        return result;
    }

    /// <summary>
    /// Shrinks bounds for a border. Overlap insets by half the pen width per side, so pen 2 turns
    /// 0,0,100,50 into 1,1,98,48. Inside insets by the full width, giving 2,2,96,46. A null pen
    /// leaves the bounds unchanged, and any other style throws.
    /// </summary>
    private static RectangleF DeflateBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
            return bounds;

        float width = pen.Width;

        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float halfWidth = width / 2f;
            bounds.X += halfWidth;
            bounds.Y += halfWidth;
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
            throw new ArgumentException("");
        }

        return bounds;
    }

    /// <summary>
    /// Lays out one row: raises row events, measures the cells, checks the page bottom, then draws
    /// each cell and keeps its unfitted text. It returns true when the row left text over or did
    /// not fit. It advances rowIndex only when every cell finished, so a split or pushed row is
    /// laid out again on the next page.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] cellStrings, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = m_columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;

        // Get Current Row Style
        PdfCellStyle cellStyle = RetrieveCellStyle(rowIndex, isHeader, out isHeaderStyle);

        // Raise BeginRowLayout Event
        BeginRowLayoutEventArgs rowArgs = OnBeginRowLayout(rowIndex, cellStyle);

        bool skipRow = false;
        // The span map is reset for every row, so one row's spans never carry into the next.
        m_columnSpanMap = null;
        rowHeight = 0f;

        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            m_columnSpanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            // Spans are expanded before measuring, so MeasureCells skips the columns they cover.
            PrepareColumnSpan();
            rowHeight = Math.Max(rowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            // Measure cells
            float measuredHeight = MeasureCells(param, rowIndex, cellStrings, bounds, out results, cellStyle);

            // A positive measured height is raised to MinimalHeight. A zero result replaces it, so
            // a row with nothing measured is not drawn.
            if (measuredHeight > 0f)
                rowHeight = Math.Max(measuredHeight, rowHeight);
            else
                rowHeight = measuredHeight;

            m_cellResults = results;
        }

        // When there is nothing to draw, the page counts as full if any cell still holds text (for
        // example after ResetResults) or if Y is already past the client bottom.
        if (rowHeight <= 0f || cancel)
        {
            bool finished = MeasureCellHeight(results);
            finished |= m_clientSize.Height - bounds.Y <= 0f;
            return finished;
        }

        bounds.Height = rowHeight;
        // Example: client height 842, Y 800 and a row of 60 give a bottom of 860. The method
        // returns true with rowIndex unchanged, so the whole row moves to the next page.
        float bottom = bounds.Y + bounds.Height;

        // Row doesn't fit on the page
        if (bottom > m_clientSize.Height && m_currentPage != null)
            return true;

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_currentGraphics;
        int skippedCells = 0;

        if (skipRow)
        {
            // A skipped row takes no height. Because hasRemainder stays false, the code below
            // still clears m_cellStrings and advances rowIndex.
            rowHeight = 0f;
        }
        else
        {
            for (int i = 0; i < columnCount; i++)
            {
                cellBounds.Width = GetCellWidth(i);
                // Covered columns get no spacing, no cell events and no X advance, because the
                // spanning cell's width from GetCellWidth already includes them.
                bool spanned = m_columnSpanMap != null && m_columnSpanMap[i] < 0;
                string cellString = cellStrings[i];
                bool skipCell = false;

                if (!spanned)
                {
                    cellBounds.X += m_cellSpace;

                    // Begin CellLayout event
                    BeginCellLayoutEventArgs cellArgs = OnBeginCellLayout(canvas, rowIndex, i, cellBounds, cellString);
                    if (cellArgs != null)
                        skipCell = cellArgs.Skip;

                    if (skipCell)
                        skippedCells++;
                }

                // Results come from MeasureCells in the same column order as cellStrings.
                PdfStringLayoutResult cellResult = results[i];

                if (!skipCell)
                {
                    bool ignoreColumnFormat = rowArgs != null ? rowArgs.IgnoreColumnFormat : false;

                    // Header rows drawn with HeaderStyle use that style's string format instead of
                    // the column's.
                    if (isHeader && isHeaderStyle)
                        ignoreColumnFormat = true;

                    // Draw Cell
                    cellResult = DrawCell(cellResult, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }

                // Raise EndCellLayout event
                if (!spanned)
                    OnEndCellLayout(canvas, rowIndex, i, cellBounds, cellString);

                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;

                // Each string is replaced in place by its remainder, so the array ends up holding
                // only unfinished text.
                cellStrings[i] = remainder;

                if (!spanned)
                    cellBounds.X += cellBounds.Width;
            }
        }

        // When every cell was skipped, the row takes no height.
        if (skippedCells == columnCount)
            rowHeight = 0f;

        if (hasRemainder)
        {
            // Keep the residual strings for the next page
            m_cellStrings = cellStrings;
        }
        else
        {
            m_cellStrings = null;
            rowIndex = rowIndex + 1;
        }

        // Raise EndRowLayout event
        cancel = OnEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Expands span counts into the map. Example: [1,3,1,1,2] becomes [1,3,-1,-1,2]; the last span
    /// is clipped at the map's end. Negative input values throw, and 0 is treated like 1.
    /// </summary>
    private void PrepareColumnSpan()
    {
        if (m_columnSpanMap == null)
            return;

        int length = m_columnSpanMap.Length;

        for (int i = 0; i < length; i++)
        {
            int columnSpan = m_columnSpanMap[i];

            if (columnSpan <= 1)
            {
                if (columnSpan < 0)
                    throw new PdfTableException("");
                continue;
            }

            int end = columnSpan + i;
            i++;

            // mark all the cells in the span range as 'spanning'
            while (i < end && i < length)
            {
                m_columnSpanMap[i] = -1;
                i++;
            }

            i--;
        }
    }

    /// <summary>
    /// Despite its name, measures nothing. It returns true when there are no results or any result
    /// has leftover text.
    /// </summary>
    private bool MeasureCellHeight(PdfStringLayoutResult[] results)
    {
        if (results == null)
            return true;

        for (int i = 0; i < results.Length; i++)
        {
            PdfStringLayoutResult result = results[i];
            if (result.Remainder != null && result.Remainder != string.Empty)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Measures every non-covered cell with PdfStringLayouter inside its width and the remaining
    /// height, each less border and padding. It returns the tallest text height with padding and
    /// border added back, or 0 when the row is pushed to the next page. results receives one entry
    /// per cell.
    /// </summary>
    private float MeasureCells(PdfLayoutParams param, int rowIndex, string[] cellStrings, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int count = cellStrings.Length;
        float height = 0f;

        if (m_currentPage != null)
            height = Math.Min(m_clientSize.Height - bounds.Y, bounds.Height);

        SizeF cellSize = new SizeF(m_columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellPadding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;

        // Overlap subtracts the border once, otherwise twice, and padding is subtracted twice.
        // Example: height 100, a non-overlapping border of 1 and padding 2 give 98 and then 94.
        cellSize.Height = ShrinkSize(cellSize.Height, borderWidth, overlap);

        if (cellPadding > 0f)
            cellSize.Height = ShrinkSize(cellSize.Height, cellPadding, false);

        results = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = Table.Columns;

        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = null;

            // A covered column gets an empty result so the indices still line up.
            if (m_columnSpanMap != null && m_columnSpanMap[i] < 0)
            {
                // don't measure spanning cells
                result = new PdfStringLayoutResult();
                result.axdo = SizeF.Empty;
            }
            else
            {
                string cellString = cellStrings[i];
                cellSize.Width = GetCellWidth(i);
                cellSize.Width = ShrinkSize(cellSize.Width, borderWidth, overlap);

                if (cellPadding > 0f)
                    cellSize.Width = ShrinkSize(cellSize.Width, cellPadding, false);

                if (cellString == null)
                    cellString = string.Empty;

                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's format wins; the cell style's format is used when the column has
                // none.
                PdfStringFormat format = columns[i].StringFormat;

                if (format == null)
                    format = cellStyle.StringFormat;

                result = layouter.Layout(cellString, cellStyle.Font, format, cellSize);

                bool fitElement = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                bool moveToNextPage;

                // When AllowCrossPages is set, overflow pushes the row only under FitElement;
                // otherwise any overflow pushes it.
                if (Table.AllowCrossPages)
                    moveToNextPage = fitElement & !string.IsNullOrEmpty(remainder);
                else
                    moveToNextPage = !string.IsNullOrEmpty(remainder);

                // Move the whole row to the next page once
                if (moveToNextPage && m_measuredRowIndex != rowIndex)
                {
                    // Every result becomes unmeasured and holds the whole string, with height 0.
                    // LayoutRow then sees leftover text, reports the page full, and the row
                    // restarts on the next page. There m_measuredRowIndex already matches, so the
                    // row is drawn split instead of pushed again.
                    ResetResults(results, count, cellStrings);
                    m_measuredRowIndex = rowIndex;
                    height = 0f;
                    break;
                }

                // With no height left on a page, the whole string is kept as the result with an
                // empty size and adds nothing to the row height.
                if (cellSize.Height <= 0f && m_currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.axdn = cellString;
                    result.axdo = SizeF.Empty;
                }
                else
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
            }

            results[i] = result;
        }

        if (height > 0f)
        {
            // The height is clamped to the bounds, then padding and border are added back.
            // Example: text 20, padding 2 and a non-overlapping border of 1 give 24 and then 26.
            if (m_currentPage != null)
                height = Math.Min(bounds.Height, height);

            if (cellPadding > 0f)
                height = ShrinkSize(height, -cellPadding, false);

            height = ShrinkSize(height, -borderWidth, overlap);
        }

        return height;
    }

    /// <summary>
    /// Fills results with entries that keep each cell's full string and an empty size.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] cellList)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult layoutResult = new PdfStringLayoutResult();
            layoutResult.axdn = cellList[i];
            layoutResult.axdo = SizeF.Empty;
            results[i] = layoutResult;
        }
    }

    /// <summary>
    /// Returns the column width plus the widths and spacings of the columns a span covers, marking
    /// them -1. Example: widths [50,60,70], spacing 4 and a span of 2 at index 0 give 50+60+4=114.
    /// Spans apply only when the map length equals the width count.
    /// </summary>
    private float GetCellWidth(int index)
    {
        float width = m_columnWidths[index];

        if (m_columnSpanMap != null && m_columnSpanMap.Length == m_columnWidths.Length)
        {
            int columnSpan = m_columnSpanMap[index];

            if (columnSpan > 1)
            {
                int length = m_columnSpanMap.Length;
                int end = columnSpan + index;
                float cellSpacing = Table.Style.CellSpacing;

                for (int i = index + 1; i < end && i < length; i++)
                {
                    width += m_columnWidths[i] + cellSpacing;
                    m_columnSpanMap[i] = -1;
                }
            }
        }

        return width;
    }

    /// <summary>
    /// Subtracts the border once for Overlap, otherwise twice, never going below 0. A negative
    /// borderWidth grows the size instead.
    /// </summary>
    private static float ShrinkSize(float size, float borderWidth, bool overlap)
    {
        if (overlap)
            size -= borderWidth;
        else
            size -= borderWidth * 2f;

        if (size < 0f)
            size = 0f;

        return size;
    }

    #region Draw Cell

    PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int cellIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        // Draws one cell's background, border and text, returning the layout result, or an empty
        // result for a covered column.
        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_currentGraphics;
        bool borderOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backBrush = cellStyle.BackgroundBrush;

        // skip spanning cell
        if (m_columnSpanMap != null && m_columnSpanMap[cellIndex] == -1)
            return new PdfStringLayoutResult();

        // Without Overlap, the box is pulled in by half the pen width so the stroke stays inside
        // the cell.
        if (!borderOverlap)
            bounds = DeflateBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        // Draw a background for cell
        if (backBrush != null)
        {
            float transparency = this.RetrieveTransparency(backBrush);
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(null, backBrush, bounds);
            canvas.Restore();
        }

        // Draw a border for cell
        if (borderPen != null)
        {
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, null, bounds);
            canvas.Restore();
        }

        // The text area is inset a further half pen width past the stroke, then by the padding on
        // every side; DeflateBounds leaves the bounds as they are when there is no pen.
        bounds = DeflateBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (cellPadding > 0f)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }

        // A cell with no text still gets its background and border.
        if (result.Empty)
            return result;

        // Fill cell content
        PdfColumn column = Table.Columns[cellIndex];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;

        if (format == null)
            format = cellStyle.StringFormat;

        RectangleF textBounds = bounds;
        // This rectangle, built from the text's actual size and the format, is used only when the
        // cell's width or height has shrunk to zero or less.
        RectangleF layoutBounds = canvas.awwx(result.ActualSize, textBounds.X, textBounds.Y, format);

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

        canvas.awwx(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);

        return result;
    }

    #endregion

    /// <summary>
    /// Header rows use HeaderStyle, and data rows alternate by index. Example: row 3 uses
    /// AlternateStyle and row 4 uses DefaultStyle. A missing style falls back to DefaultStyle and
    /// clears isHeaderStyle.
    /// </summary>
    private PdfCellStyle RetrieveCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfCellStyle cs = null;
        PdfTableStyle style = Table.Style;
        isHeaderStyle = false;

        if (isHeader)
        {
            cs = style.HeaderStyle;
            isHeaderStyle = true;
        }
        else
        {
            if ((rowIndex & 1) > 0)
                cs = style.AlternateStyle;
            else
                cs = style.DefaultStyle;
        }

        if (cs == null)
        {
            cs = style.DefaultStyle;
            isHeaderStyle = false;
        }

        return cs;
    }

    /// <summary>
    /// Width left for the columns after a spacing on each side of every column and the table
    /// border. Example: width 500, spacing 2, 4 columns and an Inside border of 1 give
    /// 500-10-2=488, which is passed to Columns.aub with the range.
    /// </summary>
    private float[] CalculateColumnWidths(RectangleF bounds)
    {
        int columnCount = m_endColumnIndex - m_startColumnIndex + 1;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;

        float borderWidth = borderPen != null ? borderPen.Width : 0f;

        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            borderWidth *= 2f;

        float remainWidth = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;

        // Compute actual width
        return Table.Columns.aub(remainWidth, m_startColumnIndex, m_endColumnIndex);
    }

    private string[] RetrieveCellStrings(int rowIndex, PdfLayoutParams param)
    {
        string[] strCell;

        // Leftover strings from a split row are continued before any new row is fetched.
        if (m_cellStrings != null)
            strCell = m_cellStrings;
        else
        {
            // Fetch text from table row
            strCell = Table.asi(ref rowIndex);
            strCell = this.TrimToColumnRange(strCell);
        }

        return strCell;
    }

    /// <summary>
    /// A solid brush gives its alpha/255. A gradient gives its first linear color's alpha, or the
    /// first interpolation color's alpha when both linear colors are empty or fully transparent.
    /// Any other brush gives 1.
    /// </summary>
    private float RetrieveTransparency(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float transparency = 1f;

        if (solidBrush != null)
        {
            transparency = solidBrush.Color.A / 255f;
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

            transparency = firstColor.A / 255f;
        }

        return transparency;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;

        // The event is raised only when the widget's RaiseBeginPageLayout flag is set; otherwise
        // layout goes on unchanged.
        if (GetLayoutWidget().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            GetLayoutWidget().atd(args);

            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }

        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState tableResult)
    {
        LightTableEndPageLayoutEventArgs e = null;

        if (GetLayoutWidget().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = WrapTableLayoutResult(tableResult);
            int endRow = tableResult.EndRowIndex;

            // The last row is completed when no residual strings are left
            if (m_cellStrings == null)
                endRow--;

            e = new LightTableEndPageLayoutEventArgs(result, tableResult.StartRowIndex, endRow);
            GetLayoutWidget().atd(e);
        }

        return e;
    }

    BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle style)
    {
        BeginRowLayoutEventArgs e = null;

        // Row and cell events go through Table.asi only when their Raise flag is set; otherwise
        // null is returned, and callers treat null as no change.
        if (Table.RaiseBeginRowLayout)
        {
            e = new BeginRowLayoutEventArgs(rowIndex, style);
            Table.asi(e);
        }

        return e;
    }

    bool OnEndRowLayout(int row, bool isComplete, RectangleF bounds)
    {
        bool cancel = false;

        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(row, isComplete, bounds);
            Table.asi(e);

            // Only the handler's Cancel is read back from the end-row arguments.
            cancel = e.Cancel;
        }

        return cancel;
    }

    BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas g, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs e = null;

        if (Table.RaiseBeginCellLayout)
        {
            e = new BeginCellLayoutEventArgs(g, rowIndex, cellIndex, bounds, value);
            Table.asi(e);
        }

        return e;
    }

    void OnEndCellLayout(PdfCanvas g, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(g, rowIndex, cellIndex, bounds, value);
            Table.asi(e);
        }
    }

    #endregion

    /// <summary>
    /// Outcome of one page: its page, outer bounds and row range, and whether the table is
    /// finished.
    /// </summary>
    private class RowLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int EndRowIndex;

        public RowLayoutState()
        {
        }
    }
}
