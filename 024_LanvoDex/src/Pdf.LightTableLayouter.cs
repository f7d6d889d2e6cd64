/*
 * Lays out a table of text rows on a bare canvas, or on a chain of pages when the layout
 * parameters carry a page. LayoutAtPoint and LayoutInCanvas store the canvas, build parameters and
 * hand them to the base Layout method; LayoutCore does the work for given parameters. LayoutCore
 * checks the column range, resolves bounds and column widths, then loops page by page:
 * BeginPageLayout, LayoutRows, the end-page event, then the next page. LayoutRows draws the header
 * and then the data rows through LayoutRow, which measures with GetRowHeight and draws each cell
 * with LayoutOneColumn. State is shared through fields: m_remainderText carries cut-off cell text
 * to the next page, m_colspanMap holds the current row's spans, and m_pageSize and m_columnWidths
 * hold the page size and column widths.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Represents a table layouter.
/// </summary>
internal class TableLayouter : GridLayoutBase
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="TableLayouter"/> class with the specified table.
    /// </summary>
    /// <param name="table">The table is to be layouted.</param>
    internal TableLayouter(PdfTable table) : base(table)
    { }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the table is to be layouted.
    /// </summary>
    public PdfTable Table
    {
        // The as cast yields null when the base LightTable is not a PdfTable.
        get { return base.LightTable as PdfTable; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Layouts the table starting from the first row on the specified canvas at
    /// the specified location.
    /// </summary>
    /// <param name="canvas">The canvas to draw the table on.</param>
    /// <param name="location">A pair of coordinates
    /// of the upper-left corner of the table.</param>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // An empty size means zero width and height, so LayoutCore widens the table to the rest of
        // the page. LayoutRows gives it the remaining page height only when a page is present. For
        // example, location (10, 20) gives bounds (10, 20, 0, 0).
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInCanvas(canvas, bounds);
    }

    /// <summary>
    /// Layouts the table starting from the first row on the specified canvas in
    /// the specified bounds.
    /// </summary>
    /// <param name="canvas">The canvas to draw the table on.</param>
    /// <param name="bounds">The bounds to layout the table in it.</param>
    public void LayoutInCanvas(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;

        // Set temporary data
        m_shownPage = canvas;

        // m_shownPage must be set before Layout runs. With no page in the parameters, LayoutCore
        // reads its ClientSize, and drawing falls back to it as the canvas.
        Layout(layoutParams);
    }

    /// <summary>
    /// Layouts the table at the specified parameters.
    /// </summary>
    /// <param name="param">The parameters for table layout.</param>
    /// <returns>The result of table layout.</returns>
    protected override PdfLayoutResult LayoutCore(PdfLayoutParams param)
    {
        #region Validate Parameters and Data

        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        // Any non-table format is wrapped in a PdfTableLayoutFormat. A null format stays null, and
        // the column fields then keep their current values.
        PdfTableLayoutFormat format = GetPdfTableLayoutFormat(param.Format);

        // Validate start and end column indices
        if (format != null)
        {
            m_startColumn = format.StartColumnIndex;
            m_endColumn = format.EndColumnIndex;
        }
        // An end index of 0 is read as "through the last column"; with 5 columns it becomes 4.
        if (m_endColumn == 0)
        {
            m_endColumn = this.Table.Columns.Count - 1;
        }
        if (m_endColumn < m_startColumn)
        {
            throw new PdfTableException(PdfTableErrorMessage.InvalidStartEndColumn);
        }

        // Validate column span
        Int32 colCount = this.Table.Columns.Count;
        // Both indices must fall inside the column collection, otherwise the layout stops with an
        // exception before anything is drawn.
        if ((m_startColumn < 0) || (m_startColumn >= colCount) ||
            (m_endColumn >= colCount) ||
            ((m_endColumn - m_startColumn) > colCount))
        {
            throw new PdfTableException(PdfTableErrorMessage.InvalidStartEndColumn);
        }
        #endregion

        //Set temporary data
        m_lastBrokenRowIndex = -2;
        // Per-call state is reset so a second layout of the same layouter does not inherit
        // leftover text or results. The -2 in m_lastBrokenRowIndex matches no row; the column
        // header uses -1.
        m_remainderText = null;
        m_result = null;
        // A null page means canvas-only mode, and the page size then comes from the canvas stored
        // by LayoutInCanvas.
        m_shownLayouter = param.Page;
        m_pageSize = (m_shownLayouter != null) ?
            m_shownLayouter.GetClientSize() : m_shownPage.ClientSize;
        m_currentBounds = param.Bounds;
        PdfTableLayoutResult tableResult = null;
        PageLayoutState currentState = null;

        // Paginate bounds apply only when a format was given.
        if ((format != null) && (param.Format.UsePaginateBounds))
        {
            m_currentBounds = GetActualBounds(param);
        }

        // A zero or negative width is replaced by the space from X to the right page edge. With
        // page width 595 and X 50 the width is 545. With X 600 the free width is -5, which throws.
        if (m_currentBounds.Width <= 0)
        {
            Single freeWidth = m_pageSize.Width - m_currentBounds.X;
            if (freeWidth < 0)
            {
                throw new PdfTableException(PdfTableErrorMessage.BoundsInvalidSize);
            }
            // Expand the current table to the rest of the page width
            m_currentBounds.Width = freeWidth;
        }

        // The widened bounds are written back so that GetColumnWidths below sees the final width.
        param.Bounds = m_currentBounds;
        PdfTableStyle style = this.Table.Style;
        m_cellSpace = style.CellSpacing;

        // Header rows taken from the data rows occupy indices 0 to HeaderRowCount-1, so data
        // starts after them. With 2 header rows, data starts at row 2.
        Int32 startRowIndex = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
        // Column widths are computed once from the first page's bounds and reused on every later
        // page.
        m_columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        while (true)
        {
            // A page-start handler can cancel the page, move or resize the bounds, and change the
            // row to start from.
            bool cancel = BeginPageLayout(m_shownLayouter, ref m_currentBounds, ref startRowIndex);
            if (!cancel)
            {
                // Only the first page counts as firstPage, which decides whether a non-repeating
                // header is drawn.
                currentState = LayoutRows(startRowIndex, param, firstPage);

                // Invoke layout page end event to process state from end page
                LightTableEndPageLayoutEventArgs arg = InvokeLayoutPageEnd(currentState);
                // A handler on the end-page event may also stop the layout after this page.
                cancel = (arg != null) && arg.Cancel;
            }

            // The loop ends on cancel or when LayoutRows marks the state finished, either because
            // the rows ran out or because the layout type is OnePage.
            if (cancel || currentState.Finished)
            {
                break;
            }

            // Continue on the next page
            m_shownLayouter = GetNextPage(m_shownLayouter);
            // Each new page is measured again, because page sizes may differ.
            m_pageSize = (m_shownLayouter != null) ?
                m_shownLayouter.GetClientSize() : m_shownPage.ClientSize;
            firstPage = false;
            // LastRowIndex is the row still to do: either a row with leftover text or the row
            // after the last completed one.
            startRowIndex = currentState.LastRowIndex;
            m_currentBounds = GetActualBounds(param);
            // A zero-height region on a continuation page starts at the top edge, and LayoutRows
            // then fills it to the page bottom.
            if (m_currentBounds.Height == 0)
            {
                m_currentBounds.Y = 0;
            }
        }

        // The result is built from the state of the last page laid out.
        tableResult = GetLayoutResult(currentState);

        return tableResult;
    }

    /// <summary>
    /// Gets the table layout format from the specified layout format.
    /// </summary>
    private PdfTableLayoutFormat GetPdfTableLayoutFormat(PdfTextLayout format)
    {
        // The as cast gives null both for a null format and for a non-table format, so the null
        // check tells the two apart.
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        if ((format != null) && (tableFormat == null))
        {
            tableFormat = new PdfTableLayoutFormat(format);
        }
        return tableFormat;
    }

    /// <summary>
    /// Creates the table layout result from the page state.
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(PageLayoutState state)
    {
        // With no state, the current page and an empty rectangle are used.
        PdfPageBase page = (state != null) ? state.Page : m_shownLayouter;
        RectangleF bounds = (state != null) ? state.Bounds : RectangleF.Empty;
        // m_result holds the measurements of the last row that LayoutRow measured.
        return new PdfTableLayoutResult(page, bounds, state.LastRowIndex, m_result);
    }

    #region ( private helper methods for table layout process )

    /// <summary>
    /// Lays out the rows of the table on the current page.
    /// </summary>
    private PageLayoutState LayoutRows(int startRowIndex,
        PdfLayoutParams param, Boolean firstPage)
    {
        // Header drawing may move rowIndex temporarily, and startRowIndex is kept to return to the
        // data rows.
        int rowIndex = startRowIndex;
        RectangleF currentBounds = m_currentBounds;
        // When a page is present, a zero height means "to the page bottom": with page height 842
        // and Y 100 it becomes 742. On a bare canvas the height stays 0.
        if ((currentBounds.Height == 0) && (m_shownLayouter != null))
        {
            currentBounds.Height = m_pageSize.Height - currentBounds.Y;
        }

        // tableBounds keeps the outer rectangle before the border and spacing are removed, and is
        // used for the reported bounds and the table border.
        RectangleF tableBounds = currentBounds;
        PdfTableStyle tableStyle = this.Table.Style;
        PdfPen borderPen = tableStyle.BorderPen;
        if (borderPen != null)
        {
            currentBounds = UpdateByBorder(currentBounds, borderPen, tableStyle.BorderOverlapStyle);
        }
        // One spacing is removed at the right and bottom. Every row adds its own leading spacing,
        // and in LayoutRow every cell does too, so this keeps the trailing gap.
        currentBounds.Height -= m_cellSpace;
        currentBounds.Width -= m_cellSpace;

        Single rowHeight = 0f;
        PageLayoutState state = new PageLayoutState();
        Boolean headerTooLarge = false;
        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        Boolean layoutHeader = tableStyle.ShowHeader && (firstPage || tableStyle.RepeatHeader);
        Boolean headerFromColumns = tableStyle.HeaderSource != PdfHeaderSource.Rows;
        Int32 headerRowCount = tableStyle.HeaderRowCount;

        // A header built from data rows restarts at row 0. If the header row count is 0, there is
        // no header to draw.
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

        // Keep the text left over from the previous page while the header is drawn
        string[] savedRemainder = m_remainderText;
        // Clearing the remainder makes GetRowText fetch the real header rows instead of returning
        // the text carried over from the previous page. savedRemainder puts that text back
        // afterwards.
        if (layoutHeader)
        {
            m_remainderText = null;
        }

        // In canvas-only mode everything is drawn on the stored canvas.
        PdfCanvas canvas = (m_shownLayouter != null) ? m_shownLayouter.Canvas : m_shownPage;

        while (true)
        {
            string[] rowText;
            if (layoutHeader && headerFromColumns)
            {
                // A header built from column captions uses row index -1 in events and style
                // lookup. Without captions, the data rows follow at once, with the saved remainder
                // restored.
                rowIndex = -1;
                rowText = this.Table.GetColumnCaptions();
                if (rowText == null)
                {
                    layoutHeader = false;
                    rowIndex = startRowIndex;
                    m_remainderText = savedRemainder;
                    continue;
                }
                // The captions are narrowed to the same column range as the data rows.
                rowText = GetColumnRange(rowText);
            }
            else
            {
                // A pending remainder is returned before new row data.
                rowText = GetRowText(rowIndex, param);
            }

            // A null row means no rows are left, so the table is finished.
            Boolean stop = rowText == null;
            if (rowText == null)
            {
                state.Finished = true;
            }
            else
            {
                // Leading spacing goes before each row, which matches the single trailing spacing
                // removed above.
                currentBounds.Y += m_cellSpace;
                currentBounds.Height -= m_cellSpace;
                // LayoutRow advances rowIndex only when the row was completed. It returns true
                // when the page is full or the row was cut.
                Boolean pageFull = LayoutRow(param, ref rowIndex, rowText, currentBounds,
                    out rowHeight, layoutHeader, out stop);
                currentBounds.Y += rowHeight;
                currentBounds.Height -= rowHeight;
                stop |= pageFull;
                // A row that gets no height while it is a header row, or the first data row on
                // this page, means the page cannot take even one row. Stopping avoids an endless
                // page loop, and the flag is turned into an exception below.
                headerTooLarge |= (rowHeight <= 0) && ((startRowIndex == rowIndex) || layoutHeader);
                stop |= headerTooLarge;
            }

            if (stop)
            {
                break;
            }

            // Header finished, continue with the data rows
            if (layoutHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                layoutHeader = false;
                rowIndex = startRowIndex;
                m_remainderText = savedRemainder;
            }
        }

        // The trailing spacing is added only after a row that was actually drawn. The border width
        // then extends the table's bottom edge.
        if (rowHeight > 0)
        {
            currentBounds.Y += m_cellSpace;
        }
        if (borderPen != null)
        {
            currentBounds.Y += borderPen.Width;
        }

        state.Page = m_shownLayouter;
        state.StartRowIndex = startRowIndex;
        state.LastRowIndex = rowIndex;
        state.Bounds = tableBounds;
        // The height reported for this page runs from the table top to the last drawn position.
        state.Bounds.Height = currentBounds.Y - tableBounds.Y;

        // Table border drawing
        RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            // With Overlap, half the pen is taken off the height first, and then UpdateByBorder
            // insets by half the pen on each side. The stroke is therefore centred on the table's
            // edge lines.
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = UpdateByBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // The border is drawn only if its rectangle ends above the page bottom.
            if (borderBounds.Bottom < m_pageSize.Height)
            {
                // Alpha 0–255 is mapped to 0–1. Save and Restore keep this transparency from
                // affecting later drawing.
                Single transparency = borderPen.Color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(transparency);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }

        // Without a format, or with OnePage layout, the layout stops after this page even if rows
        // remain.
        Boolean onePage = (param.Format == null) || (param.Format.Layout == PdfLayoutType.OnePage);
        state.Finished |= onePage;

        // Text left over in a header row also counts as a header that does not fit.
        if (headerTooLarge || ((m_remainderText != null) && layoutHeader))
        {
            throw new PdfTableException("The header can not be laid out on the page.");
        }

        return state;
    }

    /// <summary>
    /// Gets the values of the columns being laid out.
    /// </summary>
    private string[] GetColumnRange(string[] values)
    {
        string[] result = values;
        // Only a range other than 0–0 is copied. With start 1 and end 3, three values are taken
        // from index 1.
        if ((values != null) && ((m_endColumn != 0) || (m_startColumn != 0)))
        {
            int count = m_endColumn - m_startColumn + 1;
            result = new string[count];
            Array.Copy(values, m_startColumn, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Shrinks the bounds by the border width.
    /// </summary>
    private static RectangleF UpdateByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
        {
            return bounds;
        }

        float width = pen.Width;
        // With Overlap, the border is centred on the edge, so each side moves in by half the pen:
        // a pen of 2 gives X+1 and width-2.
        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float radius = width / 2f;
            bounds.X += radius;
            bounds.Y += radius;
            bounds.Width -= width;
            bounds.Height -= width;
            return bounds;
        }
        // With Inside, each side moves in by the full pen: a pen of 2 gives X+2 and width-4. Any
        // other style throws.
        if (overlapStyle != PdfBorderOverlapStyle.Inside)
        {
            throw new ArgumentException(PdfTableErrorMessage.InvalidBorderOldStyle);
        }
        bounds.X += width;
        bounds.Y += width;
        bounds.Width -= width * 2f;
        bounds.Height -= width * 2f;
        return bounds;
    }

    /// <summary>
    /// Lays out one row. Returns true if the row did not fit completely on the page.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] rowText,
        RectangleF rowBounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = m_columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyleUsed;
        // The header style is used for header rows, and otherwise even and odd rows alternate.
        PdfCellStyle style = GetActiveCellStyle(rowIndex, isHeader, out headerStyleUsed);

        // Invoke row layout event
        BeginRowLayoutEventArgs e = GetBeginRowArgument(rowIndex, style);
        bool skipRow = false;
        // The span map is reset for every row, so a previous row's spans never apply here.
        m_colspanMap = null;
        rowHeight = 0f;

        // Without a row handler, nothing is cancelled or skipped and the style stays as chosen.
        if (e == null)
        {
            cancel = false;
        }
        else
        {
            cancel = e.Cancel;
            skipRow = e.Skip;
            m_colspanMap = e.ColumnSpanMap;
            style = e.CellStyle;
            // Normalizing marks the columns covered by a spanning cell as -1 before measuring.
            NormalizeColumnSpanMap();
            // The handler's MinimalHeight becomes a floor for the row height.
            rowHeight = Math.Max(e.MinimalHeight, rowHeight);
        }

        if (!cancel)
        {
            float height = GetRowHeight(param, rowIndex, rowText, rowBounds, out results, style);
            // A positive measured height is raised to the minimal height; a measured 12 with a
            // minimum of 20 gives 20. A zero measurement stays zero, so the row is still treated
            // as not fitting.
            rowHeight = (height > 0f) ? Math.Max(height, rowHeight) : height;
            m_result = results;
        }

        // When nothing is drawn, the page counts as full if text is left, or if the cursor is at
        // or past the page bottom. A cancelled row has no results, and HasRemainder treats that as
        // text left.
        if ((rowHeight <= 0f) || cancel)
        {
            bool pageFull = HasRemainder(results);
            pageFull |= m_pageSize.Height - rowBounds.Y <= 0f;
            return pageFull;
        }

        rowBounds.Height = rowHeight;
        // A row taller than the space left on the page is not drawn and rowIndex stays unchanged,
        // so the next page tries this row again.
        if ((rowBounds.Y + rowBounds.Height > m_pageSize.Height) && (m_shownLayouter != null))
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = rowBounds;
        PdfCanvas canvas = (m_shownLayouter != null) ? m_shownLayouter.Canvas : m_shownPage;
        int skippedCells = 0;

        // A skipped row draws nothing and takes no height. It still counts as completed below, so
        // rowIndex moves on.
        if (skipRow)
        {
            rowHeight = 0f;
        }
        else
        {
            for (int columnIdx = 0; columnIdx < columnCount; columnIdx++)
            {
                // The cell width includes any columns this cell spans.
                cellBounds.Width = GetMaximumWidth(columnIdx);
                // Covered columns get no spacing and no cell events, and they do not move X.
                bool spanned = (m_colspanMap != null) && (m_colspanMap[columnIdx] < 0);
                string cellText = rowText[columnIdx];
                bool skipCell = false;

                if (!spanned)
                {
                    cellBounds.X += m_cellSpace;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, columnIdx, cellBounds, cellText);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }

                PdfStringLayoutResult cellResult = results[columnIdx];
                if (!skipCell && !cellResult.Empty)
                {
                    // A header drawn with the header style ignores each column's own string
                    // format.
                    bool ignoreColumnFormat = (e != null) && e.IgnoreColumnFormat;
                    if (isHeader && headerStyleUsed)
                    {
                        ignoreColumnFormat = true;
                    }
                    cellResult = LayoutOneColumn(cellResult, cellBounds, rowIndex, columnIdx, style, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, columnIdx, cellBounds, cellText);
                }

                // The leftover text is written back into rowText, so the same array becomes the
                // remainder for the next page.
                string remainder = cellResult.Remainder;
                if ((remainder != null) && (remainder != string.Empty))
                {
                    hasRemainder = true;
                }
                rowText[columnIdx] = remainder;

                // Prepare next cell's X-coordinate
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When every cell was skipped by handlers, the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            rowHeight = 0f;
        }

        // A cut row keeps its index and carries its text, so the next page resumes the same row. A
        // completed row advances the index.
        if (hasRemainder)
        {
            m_remainderText = rowText;
        }
        else
        {
            m_remainderText = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row handler can cancel further rows. The return value tells LayoutRows whether
        // the row was cut.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by a spanning cell.
    /// </summary>
    private void NormalizeColumnSpanMap()
    {
        if (m_colspanMap == null)
        {
            return;
        }

        int count = m_colspanMap.Length;
        // A span of n over 1 marks the next n-1 entries as -1: [3,1,1,1] becomes [3,-1,-1,1].
        // Negative entries given by a handler throw.
        for (int i = 0; i < count; i++)
        {
            int span = m_colspanMap[i];
            if (span > 1)
            {
                int end = span + i;
                for (i++; (i < end) && (i < count); i++)
                {
                    m_colspanMap[i] = -1;
                }
                // Stepping back one lets the loop's own increment land on the first column after
                // the span.
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException("Invalid column span.");
            }
        }
    }

    /// <summary>
    /// Checks whether any of the cells has text left to lay out.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        // Missing results count as text left over, so the caller treats the page as full.
        if (results == null)
        {
            return true;
        }

        foreach (PdfStringLayoutResult result in results)
        {
            if ((result.Remainder != null) && (result.Remainder != string.Empty))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measures the cells of a row and returns the row height.
    /// </summary>
    private float GetRowHeight(PdfLayoutParams param, int rowIndex, string[] rowText,
        RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle style)
    {
        int columnCount = rowText.Length;
        float height = 0f;
        // On a page, the available height is the smaller of the region height and the space left
        // on the page. On a bare canvas it is 0.
        if (m_shownLayouter != null)
        {
            height = Math.Min(m_pageSize.Height - rowBounds.Y, rowBounds.Height);
        }

        SizeF cellSize = new SizeF(m_columnWidths[0], height);
        float borderWidth = (style.BorderPen != null) ? style.BorderPen.Width : 0f;
        float cellPadding = this.Table.Style.CellPadding;
        bool overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        // height is reused from here as the maximum measured content height.
        height = 0f;

        // Overlap takes one border width off (half on each side), while Inside takes two. Padding
        // is always taken off both sides.
        cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
        if (cellPadding > 0f)
        {
            cellSize.Height = Shrink(cellSize.Height, cellPadding, false);
        }

        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = this.Table.Columns;
        for (int i = 0; i < columnCount; i++)
        {
            PdfStringLayoutResult result;
            // A covered column gets an empty result with zero size and is not measured.
            if ((m_colspanMap != null) && (m_colspanMap[i] < 0))
            {
                result = new PdfStringLayoutResult();
                result.ActualSize = SizeF.Empty;
                results[i] = result;
                continue;
            }

            string text = rowText[i];
            cellSize.Width = GetMaximumWidth(i);
            cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
            if (cellPadding > 0f)
            {
                cellSize.Width = Shrink(cellSize.Width, cellPadding, false);
            }

            // A null cell becomes empty, and an empty cell is measured as a single space.
            if (text == null)
            {
                text = string.Empty;
            }
            else if (text.Equals(string.Empty))
            {
                text = " ";
            }

            PdfStringLayouter stringLayouter = new PdfStringLayouter();
            // The column's own format wins over the cell style's format.
            PdfStringFormat stringFormat = columns[i].StringFormat;
            if (stringFormat == null)
            {
                stringFormat = style.StringFormat;
            }
            result = stringLayouter.Layout(text, style.Font, stringFormat, cellSize);

            // Decide whether the whole row moves to the next page
            bool breakRow = (param.Format != null) && (param.Format.Break == PdfLayoutBreakType.FitElement);
            string remainder = result.Remainder;
            if (!this.Table.AllowCrossPages)
            {
                breakRow = !string.IsNullOrEmpty(remainder);
            }
            else
            {
                breakRow &= !string.IsNullOrEmpty(remainder);
            }

            // The move is tried once per row index. If the row still does not fit on the new page,
            // it is split normally rather than moved forever. The zero height makes LayoutRow
            // treat the row as not fitting.
            if (breakRow && (m_lastBrokenRowIndex != rowIndex))
            {
                CreateRemainderResults(results, columnCount, rowText);
                m_lastBrokenRowIndex = rowIndex;
                height = 0f;
                break;
            }

            // When no height is left on a page, the whole cell text becomes the remainder and the
            // cell adds no height.
            if ((cellSize.Height <= 0f) && (m_shownLayouter != null))
            {
                result = new PdfStringLayoutResult();
                result.Remainder = text;
                result.ActualSize = SizeF.Empty;
            }
            else
            {
                height = Math.Max(result.ActualSize.Height, height);
            }
            results[i] = result;
        }

        // Content height is turned back into row height by adding padding and border. Content 14,
        // padding 2 and a 1-wide Overlap border give 14+4+1=19.
        if (height > 0f)
        {
            if (m_shownLayouter != null)
            {
                // On a page, the row never grows past the region it was given.
                height = Math.Min(rowBounds.Height, height);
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
    /// Fills the results with the whole text of every cell, nothing laid out.
    /// </summary>
    private void CreateRemainderResults(PdfStringLayoutResult[] results, int count, string[] text)
    {
        // Every cell's full text is kept as remainder with zero size, so nothing of the row is
        // drawn on this page.
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.Remainder = text[i];
            result.ActualSize = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// Gets the width of a cell, including the columns it spans.
    /// </summary>
    private float GetMaximumWidth(int columnIdx)
    {
        // A spanning cell adds the following columns plus the spacing between them. Widths 100, 80
        // and 60 with spacing 5 and a span of 3 give 250.
        float width = m_columnWidths[columnIdx];
        // Spans apply only when the map has one entry per laid-out column. The covered columns are
        // marked -1 here as well.
        if ((m_colspanMap != null) && (m_colspanMap.Length == m_columnWidths.Length))
        {
            int span = m_colspanMap[columnIdx];
            if (span > 1)
            {
                int count = m_colspanMap.Length;
                int end = span + columnIdx;
                float spacing = this.Table.Style.CellSpacing;
                for (int i = columnIdx + 1; (i < end) && (i < count); i++)
                {
                    width += m_columnWidths[i] + spacing;
                    m_colspanMap[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Shrinks a length by the specified value on one or both sides.
    /// </summary>
    private static float Shrink(float length, float value, bool oneSide)
    {
        // A negative value grows the length, which GetRowHeight uses to add padding and border
        // back. The result never drops below 0.
        if (oneSide)
        {
            length -= value;
        }
        else
        {
            length -= value * 2f;
        }
        if (length < 0f)
        {
            length = 0f;
        }
        return length;
    }

    /// <summary>
    /// Draws one cell.
    /// </summary>
    private PdfStringLayoutResult LayoutOneColumn(
        PdfStringLayoutResult element, RectangleF cellBounds, int rowIndex,
        int columnIdx, PdfCellStyle style, bool ignoreColumnFormat)
    {
        // Get table graphics
        PdfCanvas canvas = (m_shownLayouter != null)
            ? m_shownLayouter.Canvas
            : m_shownPage;

        // Get drawing options
        bool overlape = Table.Style.BorderOverlapStyle ==
            PdfBorderOverlapStyle.Overlap;
        // Padding comes from the table style, not from the cell style.
        Single padding = Table.Style.CellPadding;

        // Borders
        PdfPen border = style.BorderPen;
        PdfBrush back = style.BackgroundBrush;

        // Cells covered by a spanning cell are not drawn
        if ((m_colspanMap != null) && (m_colspanMap[columnIdx] == -1))
        {
            // A covered column draws nothing and returns an empty result.
            return new PdfStringLayoutResult();
        }

        // With Inside borders, the cell rectangle is first inset by half the pen, so the stroke
        // drawn on it stays inside the cell.
        if (!overlape)
        {
            cellBounds = UpdateByBorder(cellBounds, border, PdfBorderOverlapStyle.Overlap);
        }

        // Drawing cell background
        if (back != null)
        {
            // The brush's alpha sets the transparency, and Save and Restore limit it to this fill.
            Single transparency = GetBrushTransparency(back);
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(null, back, cellBounds);
            canvas.Restore();
        }

        // Drawing cell borders
        if (border != null)
        {
            Single transparency = border.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(border, null, cellBounds);
            canvas.Restore();
        }

        // The text area is inset by half the pen and then by the padding on every side.
        cellBounds = UpdateByBorder(cellBounds, border, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            cellBounds.X += padding;
            cellBounds.Y += padding;
            cellBounds.Width -= padding * 2f;
            cellBounds.Height -= padding * 2f;
        }

        // Do not draw empty result
        if (!element.Empty)
        {
            PdfColumn column = this.Table.Columns[columnIdx];
            PdfStringFormat stringFormat = ignoreColumnFormat ? style.StringFormat : column.StringFormat;
            if (stringFormat == null)
            {
                stringFormat = style.StringFormat;
            }

            RectangleF textBounds = cellBounds;
            // Where the cell area has no width or height left, the text bounds from the measured
            // size fill in that dimension.
            RectangleF lineBounds = canvas.GetTextBounds(element.ActualSize, textBounds.X, textBounds.Y, stringFormat);
            if (textBounds.Width <= 0f)
            {
                textBounds.X = lineBounds.X;
                textBounds.Width = lineBounds.Width;
            }
            if (textBounds.Height <= 0f)
            {
                textBounds.Y = lineBounds.Y;
                textBounds.Height = lineBounds.Height;
            }

            canvas.DrawString(
                element,
                style.Font,
                style.TextPen,
                style.TextBrush,
                textBounds,
                stringFormat);
        }

        return element;
    }

    /// <summary>
    /// Gets the cell style for the row.
    /// </summary>
    private PdfCellStyle GetActiveCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        // The header style is used only for header rows; otherwise odd rows get the alternate
        // style, so row 3 is alternate and row 4 default. A missing style falls back to the
        // default and clears isHeaderStyle.
        PdfTableStyle tableStyle = this.Table.Style;
        PdfCellStyle style;
        isHeaderStyle = false;

        if (isHeader)
        {
            style = tableStyle.HeaderStyle;
            isHeaderStyle = true;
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
            isHeaderStyle = false;
        }
        return style;
    }

    /// <summary>
    /// Calculates the widths of the columns being laid out.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        // The column widths share what remains after count+1 spacing gaps and the border. Width
        // 500, 4 columns, spacing 2 and an Inside pen of 1 give 500-10-2=488.
        int count = m_endColumn - m_startColumn + 1;
        PdfTableStyle style = this.Table.Style;
        PdfPen pen = style.BorderPen;
        float borderWidth = (pen != null) ? pen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        return this.Table.Columns.GetWidths(width, m_startColumn, m_endColumn);
    }

    /// <summary>
    /// Gets the text of the row, or the text left over from the previous page.
    /// </summary>
    private string[] GetRowText(int rowIndex, PdfLayoutParams param)
    {
        // Text carried over from the previous page takes precedence over fetching the row.
        if (m_remainderText != null)
        {
            return m_remainderText;
        }
        string[] text = this.Table.GetRowData(ref rowIndex);
        return GetColumnRange(text);
    }

    /// <summary>
    /// Gets the transparency of the brush.
    /// </summary>
    private float GetBrushTransparency(PdfBrush brush)
    {
        // A solid brush uses its own alpha. Any other brush type counts as opaque.
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float transparency = 1f;

        if (solidBrush != null)
        {
            transparency = solidBrush.Color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null)
            {
                startColor = colors[0];
                endColor = colors[1];
            }

            // A gradient whose two linear colors are both empty, or both fully transparent, takes
            // its alpha from the first interpolation color instead.
            bool useBlend = startColor.IsEmpty && endColor.IsEmpty;
            if (!useBlend && (startColor.A == 0) && (endColor.A == 0))
            {
                useBlend = true;
            }
            if (useBlend)
            {
                startColor = gradientBrush.InterpolationColors.Colors[0];
            }
            transparency = startColor.A / 255f;
        }
        return transparency;
    }

    #endregion

    #region ( events )

    /// <summary>
    /// When the event is enabled, the handler can cancel the page, change the bounds and change the
    /// start row through the ref arguments.
    /// </summary>
    private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (LightTable.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs e = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            LightTable.OnBeginPageLayout(e);
            cancel = e.Cancel;
            bounds = e.Bounds;
            startRowIndex = e.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// When no text is pending, LastRowIndex already points past the last completed row, so one is
    /// subtracted. With rows 0–9 completed and LastRowIndex 10, the event reports 9.
    /// </summary>
    private LightTableEndPageLayoutEventArgs InvokeLayoutPageEnd(PageLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (LightTable.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int lastRowIndex = state.LastRowIndex;
            if (m_remainderText == null)
            {
                lastRowIndex--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, lastRowIndex);
            LightTable.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when the event is not raised, which LayoutRow treats as "no changes".
    /// </summary>
    private BeginRowLayoutEventArgs GetBeginRowArgument(int rowIndex, PdfCellStyle style)
    {
        BeginRowLayoutEventArgs args = null;
        if (this.Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, style);
            this.Table.OnBeginRowLayout(args);
        }
        return args;
    }

    /// <summary>
    /// The completed flag tells handlers whether the row finished or is continued on the next page.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF rowBounds)
    {
        Boolean cancel = false;
        if (this.Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, rowBounds);
            this.Table.OnEndRowLayout(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Returns null when the event is not raised, so the cell is never skipped.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (this.Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            this.Table.OnBeginCellLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Raised for every column that is not covered, after its content is drawn.
    /// </summary>
    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (this.Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            this.Table.OnEndCellLayout(args);
        }
    }
    #endregion

    #endregion

    #region PageLayoutState

    // Holds the result of laying out the table on one page
    private class PageLayoutState
    {
        /// <summary>
        /// Page is null in canvas-only mode. LastRowIndex is the row to resume from, and Finished
        /// ends the page loop.
        /// </summary>
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int LastRowIndex;

        public PageLayoutState()
        {
        }
    }
    #endregion
}
