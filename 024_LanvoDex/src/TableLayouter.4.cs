/*
 * Lays out a PdfTable row by row onto successive pages, or onto a bare canvas when no page is
 * given, splitting cell text that does not fit into leftovers that are drawn on the next page.
 * LayoutTable checks the column range, works out the first page's bounds and the column widths
 * once, then repeats: raise the begin-page event, lay out rows with LayoutRows, raise the end-page
 * event, and move to the next page until the rows are finished or an event cancels. LayoutRows
 * draws any header rows first and then body rows through LayoutRow, which measures the row with
 * MeasureRow, raises row and cell events and paints each cell with DrawCell. The methods share
 * state through fields: m_TableStrings carries a partly drawn row's leftover text, m_ColumnSpanMap
 * holds the current row's spans, and m_CurrentPage with m_ClientSize describe the current target.
 * When no page is set, m_Canvas supplies both the client size and the drawing surface, so
 * LayoutInBounds stores it before starting layout.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Tables;

/// <summary>
/// Represents the PDF table layouter.
/// </summary>
internal class TableLayouter : GridLayouterBase
{
    #region Fields

    /// <summary>
    /// Leftover text of a row cut at the page bottom, one entry per column; while non-null
    /// GetRowValues returns it instead of fetching the row again, and LayoutRow clears it once the
    /// row is fully drawn.
    /// </summary>
    private string[] m_TableStrings;
    /// <summary>
    /// Per-cell results of the most recently measured row, handed on to every PdfTableLayoutResult
    /// built by GetTableLayoutResult.
    /// </summary>
    private PdfStringLayoutResult[] m_TempResultContainer;
    /// <summary>
    /// Widths of the selected column range, computed once per LayoutTable from the first page's
    /// bounds and reused on later pages.
    /// </summary>
    private float[] m_ColumnWidths;
    /// <summary>
    /// Page being drawn; null means drawing straight onto m_Canvas, where the page-bottom checks in
    /// LayoutRow and MeasureRow are skipped.
    /// </summary>
    private PdfPageBase m_CurrentPage;
    /// <summary>
    /// Client size of the current page or canvas; its height is the bottom limit that rows and the
    /// outer border are checked against.
    /// </summary>
    private SizeF m_ClientSize;
    private PdfCanvas m_Canvas;
    private RectangleF m_Bounds;
    private float m_CellSpacing;
    /// <summary>
    /// Span count per column for the current row, taken from the begin-row event; after
    /// PrepareColumnSpanMap, columns covered by a span hold -1.
    /// </summary>
    private int[] m_ColumnSpanMap;
    /// <summary>
    /// Row index that last forced a whole row onto the next page; starting at -2 keeps it from
    /// matching any body row or the caption header row, whose index is -1.
    /// </summary>
    private int m_PreviousRowIndex;
    /// <summary>
    /// Inclusive column range to draw; an end index of 0 is read by LayoutTable as "up to the last
    /// column".
    /// </summary>
    private int m_StartColumnIndex;
    private int m_EndColumnIndex;

    #endregion
    #region Properties

    /// <summary>
    /// Null when the element is not a PdfTable, in which case every member that reads Table.Style
    /// or Table.Columns fails.
    /// </summary>
    public PdfTable Table
    {
        get { return Element as PdfTable; }
    }

    #endregion
    #region Constructors

    internal TableLayouter(PdfTable table)
        : base(table)
    {
    }

    #endregion
    #region  Public methods

    /// <summary>
    /// Layouts the table on a specific graphics with the specified location.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        // An empty size means "fill the space": LayoutTable widens a zero width to the client's
        // right edge, and LayoutRows stretches a zero height to the page bottom when a page is
        // set.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);

        this.LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Layouts the table on a specific graphics with the specified bounds.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        // Only Bounds is set here; the page and format keep whatever PdfLayoutParams starts with,
        // so layout targets the stored canvas.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;

        m_Canvas = canvas;

        this.Layout(param);
    }

    #endregion
    #region  Protected methods

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        #region Argument Validation

        if (param == null)
            throw new ArgumentNullException("param");
        // GetFormat wraps any non-table layout format in a PdfTableLayoutFormat and returns null
        // when the parameters carry no format.
        PdfTableLayoutFormat format = this.GetFormat(param.Format);

        if (format != null)
        {
            m_StartColumnIndex = format.StartColumnIndex;
            m_EndColumnIndex = format.EndColumnIndex;
        }

        // Zero counts as "unset", so a request for column 0 alone still draws every column; with 5
        // columns and a start of 0, the end becomes 4.
        if (m_EndColumnIndex == 0)
            m_EndColumnIndex = this.Table.Columns.Count - 1;

        if (m_EndColumnIndex < m_StartColumnIndex)
            throw new PdfTableException("Index out of range.");

        int columnCount = this.Table.Columns.Count;

        // The range must lie inside the table's columns; a start of 0 on a table with no columns
        // fails here.
        if ((m_StartColumnIndex < 0) ||
            (m_StartColumnIndex >= columnCount) ||
            (m_EndColumnIndex >= columnCount) ||
            (m_EndColumnIndex - m_StartColumnIndex > columnCount))
        {
            throw new PdfTableException("Index out of range.");
        }

        #endregion

        // Resets the per-call state so a second layout of the same table does not reuse leftovers
        // or the pushed-row marker from an earlier run.
        m_PreviousRowIndex = -2;
        m_TableStrings = null;
        m_TempResultContainer = null;
        m_CurrentPage = param.Page;

        //Cache client size.
        m_ClientSize = m_CurrentPage != null ?
            m_CurrentPage.GetClientSize() : m_Canvas.ClientSize;

        //Initialize the bounds.
        m_Bounds = param.Bounds;

        //Declares layout result.
        PdfTableLayoutResult result = null;
        LayoutState state = null;

        #region //Calculates page location and bounds.

        // UsePaginateBounds is read only when a format exists, because GetFormat returns null
        // otherwise.
        if (format != null && param.Format.UsePaginateBounds)
            m_Bounds = this.GetActualBounds(param);

        // A width of zero or less stretches the table to the client's right edge; with a client
        // width of 595 and X of 50 the width becomes 545, and an X past the right edge throws.
        if (m_Bounds.Width <= 0f)
        {
            float width = m_ClientSize.Width - m_Bounds.X;

            if (width < 0f)
                throw new PdfTableException("Index out of range.");

            m_Bounds.Width = width;
        }

        // Writes the resolved bounds back so CalculateColumnWidths and later GetActualBounds calls
        // see the real width.
        param.Bounds = m_Bounds;

        #endregion

        PdfTableStyle tableStyle = this.Table.Style;
        m_CellSpacing = tableStyle.CellSpacing;

        //Determine the index of the beginning row.
        int startRowsIndex = 0;

        // Header rows taken from the data occupy the first HeaderRowCount rows, so body rows begin
        // after them; with 2 header rows the body starts at row 2.
        if (tableStyle.HeaderSource == PdfHeaderSource.Rows)
            startRowsIndex = tableStyle.HeaderRowCount;

        // Widths are computed once, so later pages reuse the first page's width even if their
        // bounds differ.
        m_ColumnWidths = this.CalculateColumnWidths(param.Bounds);
        bool isFirstPage = true;

        while (true)
        {
            // The begin-page event may replace the bounds and the start row, or cancel the page
            // before anything is drawn.
            bool isCancel = this.CheckForStartLayouting(m_CurrentPage, ref m_Bounds, ref startRowsIndex);

            if (!isCancel)
            {
                state = this.LayoutRows(startRowsIndex, param, isFirstPage);
                LightTableEndPageLayoutEventArgs endArgs = this.CheckForEndPageLayouting(state);
                isCancel = endArgs != null ? endArgs.Cancel : false;
            }

            // When the begin event cancels, the || short-circuits and state.Finished is not read.
            if (isCancel || state.Finished)
            {
                result = this.GetTableLayoutResult(state);
                break;
            }

            m_CurrentPage = this.GetNextPage(m_CurrentPage);
            m_ClientSize = m_CurrentPage != null ?
                m_CurrentPage.GetClientSize() : m_Canvas.ClientSize;
            isFirstPage = false;
            // LastRowIndex is either the row still holding leftover text in m_TableStrings or the
            // first row not yet drawn, so the next page resumes exactly there.
            startRowsIndex = state.LastRowIndex;
            m_Bounds = this.GetActualBounds(param);

            // Zero-height bounds stand for "rest of the page", so the rows restart at the top of
            // the new page.
            if (m_Bounds.Height == 0f)
                m_Bounds.Y = 0f;
        }

        return result;
    }

    #endregion

    #region Utils

    private PdfTableLayoutFormat GetFormat(PdfTextLayout layout)
    {
        // A PdfTableLayoutFormat passes through as is, any other layout type is wrapped, and null
        // stays null.
        PdfTableLayoutFormat tableLayout = layout as PdfTableLayoutFormat;

        if (layout != null && tableLayout == null)
            tableLayout = new PdfTableLayoutFormat(layout);

        return tableLayout;
    }

    private PdfTableLayoutResult GetTableLayoutResult(LayoutState state)
    {
        // With no state the current page is reported along with empty bounds.
        PdfPageBase page =
            (state != null) ? state.Page : m_CurrentPage;

        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        PdfTableLayoutResult result = new
            PdfTableLayoutResult(
            page, bounds, state.LastRowIndex, m_TempResultContainer);

        return result;
    }

    #region Calculate method

    /// <summary>
    /// Layouts the rows that fit on the current page.
    /// </summary>
    private LayoutState LayoutRows(int startRowIndex, PdfLayoutParams param, bool isFirstPage)
    {
        // rowIndex moves forward only when LayoutRow finishes a row, so a row split across pages
        // keeps the same index.
        int rowIndex = startRowIndex;
        RectangleF bounds = m_Bounds;

        // With a page, zero height means "to the page bottom"; a client height of 842 and Y of 100
        // give 742.
        if (bounds.Height == 0f && m_CurrentPage != null)
            bounds.Height = m_ClientSize.Height - bounds.Y;

        // Keeps the outer rectangle before border and spacing insets; the reported bounds and the
        // outer border are built from it.
        RectangleF startBounds = bounds;
        PdfTableStyle tableStyle = this.Table.Style;
        PdfPen borderPen = tableStyle.BorderPen;

        // Insets the rows by the table border: half the pen width on each side for Overlap, the
        // full width on each side for Inside.
        if (borderPen != null)
            bounds = Adjust(bounds, borderPen, tableStyle.BorderOverlapStyle);

        // Each row adds one spacing above itself, so one spacing is kept back here for the gap
        // after the last row and on the right side.
        bounds.Height -= m_CellSpacing;
        bounds.Width -= m_CellSpacing;

        float rowHeight = 0f;
        LayoutState state = new LayoutState();
        bool cannotLayout = false;

        //Determine if the header row(s) are drawn on this page.
        bool drawHeader = tableStyle.ShowHeader && (isFirstPage || tableStyle.RepeatHeader);
        bool headerFromColumns = !(tableStyle.HeaderSource == PdfHeaderSource.Rows);
        int headerRowCount = tableStyle.HeaderRowCount;

        // Header rows taken from the data are drawn from row 0; a HeaderRowCount of 0 turns the
        // header off.
        if (drawHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
                rowIndex = 0;
            else
                drawHeader = false;
        }

        // Saves the leftover text of a row split on the previous page, because drawing the header
        // must not consume it; it is restored when the loop switches to body rows.
        string[] pendingRowData = m_TableStrings;

        // Clearing the leftovers makes GetRowValues fetch the header rows fresh.
        if (drawHeader)
            m_TableStrings = null;

        PdfCanvas canvas = m_CurrentPage != null ? m_CurrentPage.Canvas : m_Canvas;

        while (true)
        {
            string[] rowData = null;

            if (drawHeader && headerFromColumns)
            {
                // Column captions form one header row with index -1, which CalculateCellStyle
                // routes to the header style via drawHeader.
                rowIndex = -1;
                rowData = this.Table.GetColumnCaptions();

                // Without captions the loop falls back to body rows at the start index and retries
                // without drawing anything.
                if (rowData == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    m_TableStrings = pendingRowData;
                    continue;
                }

                rowData = this.CalculateRowData(rowData);
            }
            else
                rowData = this.GetRowValues(rowIndex, param);

            // A null row is treated as the end of the table, which marks the state finished.
            bool stop = rowData == null;

            if (rowData == null)
                state.Finished = true;
            else
            {
                // One spacing is placed above every drawn row, including the first.
                bounds.Y += m_CellSpacing;
                bounds.Height -= m_CellSpacing;

                // LayoutRow advances rowIndex only when the row completes, and its stop output
                // carries a cancel from the end-row event.
                bool isFull = this.LayoutRow(param, ref rowIndex, rowData, bounds,
                    out rowHeight, drawHeader, out stop);

                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                // A full page or a row with leftover text ends this page's loop.
                stop |= isFull;

                // A zero-height row that is the first on the page, or a zero-height header row,
                // counts as impossible to place; the exception after the loop follows from it.
                cannotLayout |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
                stop |= cannotLayout;
            }

            if (stop)
                break;

            //Switch from the header row(s) to the normal rows.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                m_TableStrings = pendingRowData;
            }
        }

        // Adds the trailing spacing held back earlier, but only when the last row had height.
        if (rowHeight > 0f)
            bounds.Y += m_CellSpacing;

        // Leaves room for the bottom border stroke below the last row.
        if (borderPen != null)
            bounds.Y += borderPen.Width;

        state.Page = m_CurrentPage;
        state.FirstRowIndex = startRowIndex;
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The reported height runs from the outer top down to the current Y, so it covers rows,
        // spacing and the border.
        state.Bounds.Height = bounds.Y - startBounds.Y;

        //Draw border line.
        RectangleF borderBounds = state.Bounds;

        if (borderPen != null)
        {
            // For Overlap, trimming half a pen width and then insetting by half a pen on each side
            // centres the stroke on the table's edge.
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                borderBounds.Height -= borderPen.Width / 2f;

            borderBounds = Adjust(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // The outer border is drawn only when its bottom lies above the client height.
            if (borderBounds.Bottom < m_ClientSize.Height)
            {
                // Maps the 0–255 alpha to 0–1; an alpha of 128 gives about 0.5.
                float transparency = borderPen.Color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(transparency);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }

        // Without a format the table is laid out on one page; OnePage forces Finished so
        // LayoutTable stops after this page.
        bool isOnePage = param.Format != null ?
            param.Format.Layout == PdfLayoutType.OnePage : true;
        state.Finished |= isOnePage;

        // Also throws when header text is still pending, because a header row split across pages
        // cannot be continued.
        if (cannotLayout || (m_TableStrings != null && drawHeader))
            throw new PdfTableException("The row cannot be laid out.");

        return state;
    }

    /// <summary>
    /// Layouts the current row.
    /// </summary>
    /// <returns>Returns true, if a part of the row is left for the next page.</returns>
    private bool LayoutRow(PdfLayoutParams param,
        ref int aRowIndex,
        String[] aRow,
        RectangleF aBounds,
        out float aRowHeight,
        bool aIsHeader,
        out bool aIsCancel)
    {
        // The column count comes from the width array, so aRow must have at least that many
        // entries.
        int columnsCount = m_ColumnWidths.Length;
        PdfStringLayoutResult[] currentCellResults = null;
        bool isHeaderRow;
        PdfCellStyle style = this.CalculateCellStyle(aRowIndex, aIsHeader, out isHeaderRow);
        BeginRowLayoutEventArgs evt = this.OnBeginRowLayout(aRowIndex, style);
        bool skip = false;

        // Spans are reset for every row, so a span map applies only to the row whose event
        // supplied it.
        m_ColumnSpanMap = null;
        aRowHeight = 0f;

        if (evt != null)
        {
            aIsCancel = evt.Cancel;
            skip = evt.Skip;
            // The row event may replace the span map and the style used to measure and draw the
            // row.
            m_ColumnSpanMap = evt.ColumnSpanMap;
            style = evt.CellStyle;

            // Puts the current cell into the columnSpanMap.
            this.PrepareColumnSpanMap();

            //Row spanning support.
            aRowHeight = Math.Max(evt.MinimalHeight, aRowHeight);
        }
        else
            aIsCancel = false;

        if (!aIsCancel)
        {
            float height = this.MeasureRow(param, aRowIndex, aRow, aBounds, out currentCellResults, style);

            // A measured height of 0 or less overrides MinimalHeight, so a row that was pushed or
            // cannot fit is never drawn at the minimal height.
            if (height > 0f)
                aRowHeight = Math.Max(height, aRowHeight);
            else
                aRowHeight = height;

            // Kept as the table's latest cell results for the layout result, even if nothing of
            // this row is drawn.
            m_TempResultContainer = currentCellResults;
        }

        // Nothing is drawn; the page counts as full when any cell has leftover text, when there
        // are no results (the event cancelled), or when Y is at or below the page bottom.
        if (aRowHeight <= 0f || aIsCancel)
        {
            bool isFull = this.GetNextResultTextFromTable(currentCellResults);
            isFull |= m_ClientSize.Height - aBounds.Y <= 0f;

            return isFull;
        }

        aBounds.Height = aRowHeight;
        float bottom = aBounds.Y + aBounds.Height;

        // A row that would cross the page bottom is not drawn and m_TableStrings is left alone, so
        // the same row is retried on the next page; without a page this check is skipped.
        if (bottom > m_ClientSize.Height && m_CurrentPage != null)
            return true;

        bool hasRemainder = false;
        RectangleF cellBounds = aBounds;
        PdfCanvas canvas = m_CurrentPage != null ? m_CurrentPage.Canvas : m_Canvas;
        int skippedCells = 0;

        // A skipped row draws nothing and, with no remainder, is still counted as done, so
        // rowIndex moves past it.
        if (skip)
            aRowHeight = 0f;
        else
        {
            for (int columnIndex = 0; columnIndex < columnsCount; columnIndex++)
            {
                cellBounds.Width = this.GetCurrentWidth(columnIndex);
                bool isSpanned = m_ColumnSpanMap != null && m_ColumnSpanMap[columnIndex] < 0;
                string value = aRow[columnIndex];
                bool skipCell = false;

                // Spacing is added only before cells that are not covered; GetCurrentWidth already
                // folds the covered columns' spacing into the spanning cell's width.
                if (!isSpanned)
                {
                    cellBounds.X += m_CellSpacing;
                    BeginCellLayoutEventArgs cellArgs = this.OnBeginCellLayout(
                        canvas, aRowIndex, columnIndex, cellBounds, value);

                    if (cellArgs != null)
                        skipCell = cellArgs.Skip;

                    if (skipCell)
                        skippedCells++;
                }

                // Covered columns got an empty result from MeasureRow.
                PdfStringLayoutResult result = currentCellResults[columnIndex];

                if (!skipCell)
                {
                    bool ignoreColumnFormat = evt != null ? evt.IgnoreColumnFormat : false;

                    // A header row drawn with the header style uses that style's string format
                    // instead of each column's format.
                    if (aIsHeader && isHeaderRow)
                        ignoreColumnFormat = true;

                    result = this.DrawCell(result, cellBounds, aRowIndex, columnIndex, style, ignoreColumnFormat);
                }

                if (!isSpanned)
                    this.OnEndCellLayout(canvas, aRowIndex, columnIndex, cellBounds, value);

                // The cell's text is replaced with its leftover, so the same array becomes next
                // page's row content; a cell with no leftover comes back blank.
                string remainder = result.Remainder;

                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;

                aRow[columnIndex] = remainder;

                if (!isSpanned)
                    cellBounds.X += cellBounds.Width;
            }
        }

        // When events skip every cell, the row takes no height.
        if (skippedCells == columnsCount)
            aRowHeight = 0f;

        if (hasRemainder)
            m_TableStrings = aRow;
        else
        {
            m_TableStrings = null;
            // Only a complete row moves to the next index; an unfinished one keeps its index for
            // the next page.
            aRowIndex = aRowIndex + 1;
        }

        // A cancel from the end-row event is passed back to LayoutRows through aIsCancel and stops
        // the page.
        aIsCancel = this.OnEndRowLayout(aRowIndex, !hasRemainder, aBounds);

        return hasRemainder;
    }

    #endregion

    #region Row Height

    private void PrepareColumnSpanMap()
    {
        int spanCount;
        int index;
        int endIndex;

        // Puts the current cell into the columnSpanMap.
        if (m_ColumnSpanMap == null)
            return;

        int length = m_ColumnSpanMap.Length;
        index = 0;

        while (index < length)
        {
            spanCount = m_ColumnSpanMap[index];

            if (spanCount > 1)
            {
                // endIndex is one past the last covered column; the inner loop also stops at the
                // map's end, so a span running past the last column is cut short.
                endIndex = spanCount + index;
                index++;

                while (index < endIndex && index < length)
                {
                    m_ColumnSpanMap[index] = -1;
                    index++;
                }

                // Steps back one so the outer index++ lands on the first column after the span.
                index--;
            }
            else if (spanCount < 0)
                throw new PdfTableException("Invalid column span value.");

            index++;
        }
    }

    #endregion

    /// <summary>
    /// Gets the width of the cell, including the columns it spans.
    /// </summary>
    private float GetCurrentWidth(int aColumnsIndex)
    {
        // With widths [100,80,60], spacing 5 and a span of 2 at column 0, the width is 100 + 80 +
        // 5 = 185.
        float resultWidth = m_ColumnWidths[aColumnsIndex];

        if (m_ColumnSpanMap != null)
        {
            // Make sure that we have enough info about the columnSpanMap.
            if (m_ColumnSpanMap.Length == m_ColumnWidths.Length)
            {
                int spanCount = m_ColumnSpanMap[aColumnsIndex];

                if (spanCount > 1)
                {
                    int count = m_ColumnSpanMap.Length;
                    int endIndex = spanCount + aColumnsIndex;
                    float cellSpacing = this.Table.Style.CellSpacing;

                    for (int index = aColumnsIndex + 1; index < endIndex && index < count; index++)
                    {
                        resultWidth += m_ColumnWidths[index] + cellSpacing;
                        // Also marks the covered columns as -1, the same marking
                        // PrepareColumnSpanMap applies.
                        m_ColumnSpanMap[index] = -1;
                    }
                }
            }
        }

        return resultWidth;
    }

    /// <summary>
    /// Measures the cells of the current row.
    /// </summary>
    /// <returns>The height of the row.</returns>
    private float MeasureRow(PdfLayoutParams param,
        int aRowIndex,
        String[] aRow,
        RectangleF aBounds,
        out PdfStringLayoutResult[] aCurrentCellResults,
        PdfCellStyle aStyle)
    {
        // The cell count comes from the row data, not from the width array.
        int columnsCount = aRow.Length;
        float rowheight = 0f;

        // With a page the available height is the smaller of the room to the page bottom and the
        // row bounds; without a page it stays 0.
        if (m_CurrentPage != null)
            rowheight = Math.Min(m_ClientSize.Height - aBounds.Y, aBounds.Height);

        //Generates output rectangle.
        SizeF newSize = new SizeF(m_ColumnWidths[0], rowheight);
        float cellBorderWidth = aStyle.BorderPen.Width;
        float cellPadding = this.Table.Style.CellPadding;
        bool overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        // Reset so the loop can take the tallest cell as the row height.
        rowheight = 0f;
        // The text area shrinks by the cell border, once for Overlap or twice otherwise, and by
        // twice the padding; height 100, border 1 non-overlap and padding 2 give 94.
        newSize.Height = Adjust(newSize.Height, cellBorderWidth, overlap);

        if (cellPadding > 0f)
            newSize.Height = Adjust(newSize.Height, cellPadding, false);

        aCurrentCellResults = new PdfStringLayoutResult[columnsCount];
        PdfColumnCollection columns = this.Table.Columns;

        for (int columnIndex = 0; columnIndex < columnsCount; columnIndex++)
        {
            PdfStringLayoutResult result = null;

            if (m_ColumnSpanMap != null && m_ColumnSpanMap[columnIndex] < 0)
            {
                result = new PdfStringLayoutResult();
                result.ActualSize = SizeF.Empty;
            }
            else
            {
                String rowData = aRow[columnIndex];

                newSize.Width = this.GetCurrentWidth(columnIndex);
                newSize.Width = Adjust(newSize.Width, cellBorderWidth, overlap);

                if (cellPadding > 0f)
                    newSize.Width = Adjust(newSize.Width, cellPadding, false);

                // A null cell is measured as empty text.
                if (rowData == null)
                    rowData = string.Empty;

                //Layout the current cell.
                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's format is preferred and the style's format is the fallback.
                PdfStringFormat drawFormat = columns[columnIndex].StringFormat;

                if (drawFormat == null)
                    drawFormat = aStyle.StringFormat;

                result = layouter.Layout(rowData, aStyle.Font, drawFormat, newSize);

                //Check the remains.
                bool isFitting = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;

                if (this.Table.AllowCrossPages)
                    isFitting &= !string.IsNullOrEmpty(remainder);
                else
                    isFitting = !string.IsNullOrEmpty(remainder);

                // The first time a row does not fit, every cell keeps its whole text and the
                // height is 0, so the row moves to the next page intact; recording the index lets
                // the row split there instead of being pushed again.
                if (isFitting && m_PreviousRowIndex != aRowIndex)
                {
                    this.FillEmptyCells(aCurrentCellResults, columnsCount, aRow);
                    m_PreviousRowIndex = aRowIndex;
                    rowheight = 0f;
                    break;
                }

                // With no room for text on a page, the cell keeps all its text and adds no height.
                if (newSize.Height <= 0f && m_CurrentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.Remainder = rowData;
                    result.ActualSize = SizeF.Empty;
                }
                else
                    rowheight = Math.Max(result.ActualSize.Height, rowheight);
            }

            aCurrentCellResults[columnIndex] = result;
        }

        // With a page the height is capped to the bounds, then padding and border are added back
        // by passing negative values to Adjust; text 20, padding 2 and border 1 non-overlap give
        // 26.
        if (rowheight > 0f)
        {
            if (m_CurrentPage != null)
                rowheight = Math.Min(aBounds.Height, rowheight);

            if (cellPadding > 0f)
                rowheight = Adjust(rowheight, -cellPadding, false);

            rowheight = Adjust(rowheight, -cellBorderWidth, overlap);
        }

        return rowheight;
    }
    
    private void FillEmptyCells(PdfStringLayoutResult[] aCurrentCellResults, int aColumnsCount, String[] aRow)
    {
        // Each cell gets its whole text as remainder and no size, so the row is treated as not
        // started.
        for (int cellCounter = 0; cellCounter < aColumnsCount; cellCounter++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.Remainder = aRow[cellCounter];
            result.ActualSize = SizeF.Empty;
            aCurrentCellResults[cellCounter] = result;
        }
    }

    /// <summary>
    /// Adjusts the size according to the cell border width and cell border overlap style.
    /// </summary>
    private static float Adjust(float aResult,
        float cellBorderWidth,
        bool overlap)
    {
        // A negative width grows the value instead, which MeasureRow uses to add borders back; the
        // result is clamped at 0.
        if (overlap)
            aResult -= cellBorderWidth;
        else
            aResult -= cellBorderWidth * 2;

        if (aResult < 0)
            aResult = 0;

        return aResult;
    }

    /// <summary>
    /// Draws the specific cell in current row.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result,
        RectangleF bounds,
        int aRowIndex,
        int aColumnIndex,
        PdfCellStyle style,
        bool ignoreColumnFormat)
    {
        PdfCanvas graphics = m_CurrentPage != null ? m_CurrentPage.Canvas : m_Canvas;
        bool overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = this.Table.Style.CellPadding;
        PdfPen borderPen = style.BorderPen;
        PdfBrush backgroundBrush = style.BackgroundBrush;

        // Cells covered by a column span are not drawn.
        if (m_ColumnSpanMap != null && m_ColumnSpanMap[aColumnIndex] == -1)
            return new PdfStringLayoutResult();

        // For the non-overlap style the box is first inset by half a pen so the stroke falls
        // inside the cell; for Overlap it sits on the cell edge.
        if (!overlap)
            bounds = Adjust(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        //Draw background.
        if (backgroundBrush != null)
        {
            float transparency = this.GetTransparency(backgroundBrush);
            graphics.Save();
            graphics.SetTransparency(transparency);
            // The background is filled without an outline, using the brush's own transparency.
            graphics.DrawRectangle(null, backgroundBrush, bounds);
            graphics.Restore();
        }

        //Draw border.
        if (borderPen != null)
        {
            float transparency = borderPen.Color.A / 255f;
            graphics.Save();
            graphics.SetTransparency(transparency);
            graphics.DrawRectangle(borderPen, null, bounds);
            graphics.Restore();
        }

        // After the border is stroked the text area is inset by a further half pen on every side.
        bounds = Adjust(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        // An empty result still gets its background and border but no text.
        if (result.Empty)
            return result;

        PdfColumn currentColumn = this.Table.Columns[aColumnIndex];
        PdfStringFormat format = null;

        if (ignoreColumnFormat)
            format = style.StringFormat;
        else
            format = currentColumn.StringFormat;

        // When neither choice supplies a format the style format is used.
        if (format == null)
            format = style.StringFormat;

        RectangleF layoutedBounds = bounds;
        // Where the text area has collapsed to zero or less, the position and size come from the
        // measured text instead.
        RectangleF textBounds = graphics.GetTextBounds(result.ActualSize, layoutedBounds.X, layoutedBounds.Y, format);

        if (layoutedBounds.Width <= 0)
        {
            layoutedBounds.X = textBounds.X;
            layoutedBounds.Width = textBounds.Width;
        }

        if (layoutedBounds.Height <= 0)
        {
            layoutedBounds.Y = textBounds.Y;
            layoutedBounds.Height = textBounds.Height;
        }

        graphics.DrawLayoutResult(result,
            style.Font,
            style.TextPen,
            style.TextBrush,
            layoutedBounds,
            format);

        return result;
    }

    private float GetTransparency(PdfBrush aBrush)
    {
        // Any brush that is neither solid nor linear gradient draws fully opaque.
        float transparency = 1f;

        //Handle the backgroundBrush.
        PdfSolidBrush solidBrush = aBrush as PdfSolidBrush;
        PdfLinearGradientBrush linearBrush = aBrush as PdfLinearGradientBrush;

        if (solidBrush != null)
            transparency = solidBrush.Color.A / 255f;
        else if (linearBrush != null)
        {
            PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colos = linearBrush.LinearColors;

            // The first two linear colours are read; without any, both stay at the default black.
            if (colos != null)
            {
                startColor = colos[0];
                endColor = colos[1];
            }

            // If both colours are empty or both have zero alpha, the first interpolation colour's
            // alpha is used instead.
            if ((!startColor.IsEmpty || !endColor.IsEmpty) &&
                (startColor.A != 0 || endColor.A != 0))
            {
                transparency = startColor.A / 255f;
            }
            else
            {
                PdfColorBlend colorBlend = linearBrush.InterpolationColors;
                startColor = colorBlend.Colors[0];
                transparency = startColor.A / 255f;
            }
        }

        return transparency;
    }

    private bool GetNextResultTextFromTable(PdfStringLayoutResult[] aCurrentCellResults)
    {
        // Null results count as leftover work, so a cancelled row reports the page as full.
        if (aCurrentCellResults == null)
            return true;

        foreach (PdfStringLayoutResult result in aCurrentCellResults)
        {
            if (result.Remainder != null && result.Remainder != string.Empty)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Calculates the cell style.
    /// </summary>
    private PdfCellStyle CalculateCellStyle(int aRowIndex, bool aIsHeader, out bool aIsHeaderRow)
    {
        PdfCellStyle style = null;
        PdfTableStyle tableStyle = this.Table.Style;
        aIsHeaderRow = false;

        // Header rows use HeaderStyle; odd rows use AlternateStyle, so row 3 (3 & 1 = 1) is
        // alternate while row 4 uses DefaultStyle.
        if (aIsHeader)
        {
            style = tableStyle.HeaderStyle;
            aIsHeaderRow = true;
        }
        else if ((aRowIndex & 1) > 0)
            style = tableStyle.AlternateStyle;
        else
            style = tableStyle.DefaultStyle;

        // Missing styles fall back to DefaultStyle and clear the header flag, so column string
        // formats are not ignored for such a header row.
        if (style == null)
        {
            style = tableStyle.DefaultStyle;
            aIsHeaderRow = false;
        }

        return style;
    }

    /// <summary>
    /// Calculates the column widths of the layouting table.
    /// </summary>
    private float[] CalculateColumnWidths(RectangleF aBounds)
    {
        // The range is inclusive, so columns 1 to 3 give 3 columns.
        int actualColumnCount = m_EndColumnIndex - m_StartColumnIndex + 1;
        PdfTableStyle tableStyle = this.Table.Style;

        //Calculate the column cell bounds.
        PdfPen cellBorderPen = tableStyle.BorderPen;
        float cellBorderWidth = 0f;

        if (cellBorderPen != null)
            cellBorderWidth = cellBorderPen.Width;

        // The Inside style counts the border on both sides.
        if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            cellBorderWidth *= 2;

        // One spacing per gap including both outer edges; width 500, spacing 2, 3 columns and an
        // Inside border of 1 leave 500 - 8 - 2 = 490.
        float availableWidth = aBounds.Width - tableStyle.CellSpacing * (actualColumnCount + 1) - cellBorderWidth;

        float[] resultWidths = this.Table.Columns.GetWidths(
            availableWidth, m_StartColumnIndex, m_EndColumnIndex);

        return resultWidths;
    }

    private String[] GetRowValues(int aRowIndex, PdfLayoutParams aParam)
    {
        String[] result = null;

        // Leftover text from a split row takes priority over fetching the row at aRowIndex.
        if (m_TableStrings != null)
            result = m_TableStrings;
        else
        {
            // The index is passed by ref, but any change made by GetRow stays local to this
            // method.
            result = this.Table.GetRow(ref aRowIndex);
            result = this.CalculateRowData(result);
        }

        return result;
    }

    private String[] CalculateRowData(String[] aRowData)
    {
        String[] result = aRowData;

        // The row is sliced only when the range is not 0 to 0; start 1 and end 3 copy 3 values
        // starting at index 1.
        if (aRowData != null && (m_EndColumnIndex != 0 || m_StartColumnIndex != 0))
        {
            int count = m_EndColumnIndex - m_StartColumnIndex + 1;
            result = new String[count];
            Array.Copy(aRowData, m_StartColumnIndex, result, 0, count);
        }

        return result;
    }

    private static RectangleF Adjust(RectangleF bounds, PdfPen borderPen, PdfBorderOverlapStyle aBorderStyle)
    {
        // Without a pen the bounds are unchanged.
        if (borderPen == null)
            return bounds;

        float cellBorderWidth = borderPen.Width;

        // Overlap insets by half the pen width on each side; Inside insets by the full width on
        // each side, so a pen of 2 removes 2 or 4 from each dimension.
        if (aBorderStyle == PdfBorderOverlapStyle.Overlap)
        {
            float halfWidth = cellBorderWidth / 2f;
            bounds.X += halfWidth;
            bounds.Y += halfWidth;
            bounds.Width -= cellBorderWidth;
            bounds.Height -= cellBorderWidth;
        }
        else if (aBorderStyle == PdfBorderOverlapStyle.Inside)
        {
            float doubleWidth = cellBorderWidth * 2f;
            bounds.X += cellBorderWidth;
            bounds.Y += cellBorderWidth;
            bounds.Width -= doubleWidth;
            bounds.Height -= doubleWidth;
        }
        else
            throw new ArgumentException("Some arguments of Adjust method are empty");

        return bounds;
    }
    #endregion
    #region Checks

    /// <summary>
    /// Raises the begin page layout event.
    /// </summary>
    /// <param name="aPage">The page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="aRowsIndex">Index of the rows.</param>
    private bool CheckForStartLayouting(PdfPageBase aPage, ref RectangleF bounds, ref int aRowsIndex)
    {
        bool result = false;
        // When the event is not raised, the page is not cancelled and the bounds and start row are
        // left unchanged.
        if (this.Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs evt = new LightTableBeginPageLayoutEventArgs(
                bounds, aPage, aRowsIndex);

            this.Element.OnBeginPageLayout(evt);
            result = evt.Cancel;
            bounds = evt.Bounds;
            aRowsIndex = evt.StartRowIndex;
        }

        return result;
    }

    private LightTableEndPageLayoutEventArgs CheckForEndPageLayouting(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs evt = null;

        if (this.Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = this.GetTableLayoutResult(state);
            int lastRowIndex = state.LastRowIndex;

            // A completed last row leaves LastRowIndex on the next row, so it is stepped back;
            // rows 0 to 9 fully drawn report 9.
            if (m_TableStrings == null)
                lastRowIndex--;

            evt = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            this.Element.OnEndPageLayout(evt);
        }

        return evt;
    }

    private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle style)
    {
        // Null when the event is not raised, and LayoutRow then keeps its own style and no spans.
        BeginRowLayoutEventArgs evt = null;
        if (this.Table.RaiseBeginRowLayout)
        {
            evt = new BeginRowLayoutEventArgs(rowIndex, style);
            this.Table.OnBeginRowLayout(evt);
        }
        return evt;
    }

    private bool OnEndRowLayout(int index, bool isLayoutCompleted, RectangleF layoutRect)
    {
        // The return value is the handler's cancel flag, or false when the event is not raised.
        bool isCancel = false;
        if (this.Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs evt = new EndRowLayoutEventArgs(index, isLayoutCompleted, layoutRect);
            this.Table.OnEndRowLayout(evt);
            isCancel = evt.Cancel;
        }
        return isCancel;
    }

    /// <summary>
    /// Raises the begin cell layout event.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="index">The index.</param>
    /// <param name="columnSpan">The column span.</param>
    /// <param name="layoutRect">The layout rect.</param>
    /// <param name="value">The value.</param>
    private BeginCellLayoutEventArgs OnBeginCellLayout(
        PdfCanvas canvas, int index, int columnSpan, RectangleF layoutRect, string value)
    {
        BeginCellLayoutEventArgs evt = null;
        if (this.Table.RaiseBeginCellLayout)
        {
            evt = new BeginCellLayoutEventArgs(
                canvas, index, columnSpan, layoutRect, value);
            this.Table.OnBeginCellLayout(evt);
        }

        return evt;
    }

    /// <summary>
    /// Raises the end cell layout event.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="index">The index.</param>
    /// <param name="columnSpan">The column span.</param>
    /// <param name="layoutRect">The layout rect.</param>
    /// <param name="value">The value.</param>
    private void OnEndCellLayout(
        PdfCanvas canvas, int index, int columnSpan, RectangleF layoutRect, string value)
    {
        EndCellLayoutEventArgs evt;

        if (this.Table.RaiseEndCellLayout)
        {
            evt = new EndCellLayoutEventArgs(
                canvas, index, columnSpan, layoutRect, value);
            this.Table.OnEndCellLayout(evt);
        }
    }

    #endregion

    /// <summary>
    /// Outcome of laying out one page: where it went, the outer bounds used, whether the table is
    /// done, and the row range; LastRowIndex is the next row to draw or the row still holding
    /// leftover text.
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int FirstRowIndex;
        public int LastRowIndex;
    }
}
