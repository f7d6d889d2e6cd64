/*
 * Lays out a PdfTable's rows and cells onto one canvas or across a series of pages. Layout and
 * LayoutAt wrap the target bounds in layout params and call LayoutCore. LayoutCore2, the override,
 * checks the column range, sizes the bounds and column widths, then loops page by page through
 * LayoutOnPage until the rows run out or an event cancels. LayoutOnPage draws the optional header
 * and then body rows through LayoutRow, which measures cells with MeasureRow and paints them with
 * DrawCell. Cell text that does not fit is kept in m_rowData so the same row resumes on the next
 * page. The fields m_page, m_clientSize, m_bounds and m_spanMap are per-page or per-row state that
 * each step updates in turn.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class TableLayouter : LayoutWidgetBase
{
    /// <summary>
    /// Canvas used whenever there is no page; only Layout sets it.
    /// </summary>
    private PdfCanvas m_canvas;
    /// <summary>
    /// Current page; when null, drawing goes to m_canvas and the page-height limits in LayoutRow
    /// and MeasureRow are not applied.
    /// </summary>
    private PdfPageBase m_page;
    /// <summary>
    /// Client size of the current page or canvas; a row whose bottom passes its height is pushed to
    /// the next page.
    /// </summary>
    private SizeF m_clientSize;
    /// <summary>
    /// Area for the current page. A zero width is widened to the client width in LayoutCore2, and a
    /// zero height is extended to the client bottom in LayoutOnPage.
    /// </summary>
    private RectangleF m_bounds;
    /// <summary>
    /// Cell texts left over from a row that was split. While this is non-null, GetRowData returns
    /// it instead of fetching a row, so the row resumes where it stopped.
    /// </summary>
    private string[] m_rowData;
    /// <summary>
    /// String layout results of the most recently measured row; these are handed to
    /// PdfTableLayoutResult.
    /// </summary>
    private PdfStringLayoutResult[] m_cellResults;
    /// <summary>
    /// Widths for columns m_startColumn..m_endColumn, indexed from 0 for the first column of the
    /// range.
    /// </summary>
    private float[] m_columnWidths;
    private float m_cellSpacing;
    /// <summary>
    /// Span map for the current row, supplied by the begin-row event. A value above 1 means the
    /// cell spans that many columns, and -1 marks a covered column. It is reset for every row.
    /// </summary>
    private int[] m_spanMap;
    /// <summary>
    /// Row index that MeasureRow has already deferred once. A second attempt at the same row on the
    /// next page is then laid out partly instead of being deferred forever.
    /// </summary>
    private int m_lastMeasuredRow;
    /// <summary>
    /// Inclusive column range to lay out; an end of 0 is read as "up to the last column".
    /// </summary>
    private int m_startColumn;
    private int m_endColumn;

    public PdfTable OwnerTable
    {
        get
        {
            return LayoutWidget as PdfTable;
        }
    }

    internal TableLayouter(PdfTable table) : base(table)
    {
    }

    /// <summary>
    /// The empty size gives a width of 0, so LayoutCore2 widens it to the client width. It also
    /// gives a height of 0, so LayoutOnPage extends the area to the page bottom.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Layout(canvas, bounds);
    }

    /// <summary>
    /// The canvas must be non-null because every draw call falls back to it when no page is set.
    /// </summary>
    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        m_canvas = canvas;
        LayoutCore(param);
    }

    protected override PdfLayoutResult LayoutCore2(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        // A plain PdfTextLayout is wrapped, so the column range can always be read from a table
        // format.
        PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            m_startColumn = format.StartColumnIndex;
            m_endColumn = format.EndColumnIndex;
        }
        // An end of 0 means "not set". For example, with 4 columns, start 1 and end 0, the end
        // becomes 3.
        if (m_endColumn == 0)
        {
            m_endColumn = OwnerTable.Columns.Count - 1;
        }
        if (m_endColumn < m_startColumn)
        {
            throw new PdfTableException(PdfNamedAction.b("", 8));
        }
        int columnCount = OwnerTable.Columns.Count;
        if (m_startColumn < 0 || m_startColumn >= columnCount || m_endColumn >= columnCount || m_endColumn - m_startColumn > columnCount)
        {
            throw new PdfTableException(PdfNamedAction.b("", 8));
        }
        // -2 cannot match any row index, including the -1 used for a column header, so no row
        // counts as deferred yet.
        m_lastMeasuredRow = -2;
        m_rowData = null;
        m_cellResults = null;
        m_page = param.Page;
        m_clientSize = m_page != null ? m_page.GetClientSize() : m_canvas.ClientSize;
        m_bounds = param.Bounds;
        if (format != null && param.Format.UsePaginateBounds)
        {
            m_bounds = GetLayoutBounds(param);
        }
        // With no width given, the area runs from X to the right edge. For example, a client width
        // of 595 and X of 50 give a width of 545. An X past the edge throws.
        if (m_bounds.Width <= 0f)
        {
            float width = m_clientSize.Width - m_bounds.X;
            if (width < 0f)
            {
                throw new PdfTableException(PdfNamedAction.b("", 8));
            }
            m_bounds.Width = width;
        }
        param.Bounds = m_bounds;
        PdfTableStyle style = OwnerTable.Style;
        m_cellSpacing = style.CellSpacing;
        // When header rows are taken from the data, the body starts after them. For example, a
        // HeaderRowCount of 2 makes row 2 the first body row.
        int startRow = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
        // Column widths are computed once from the first page's bounds, and every later page
        // reuses them.
        m_columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;
        LayoutState state = null;
        while (true)
        {
            // Handlers of the begin-page event may change both the bounds and the start row
            // through the ref arguments.
            bool cancel = RaiseBeginPageLayout(m_page, ref m_bounds, ref startRow);
            LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(startRow, param, firstPage);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (cancel || state.Finished)
            {
                break;
            }
            // Continues on a fresh page at EndRowIndex. That index is either the next unstarted
            // row or the row that was split, which then resumes from m_rowData.
            m_page = GetNewPage(m_page);
            m_clientSize = m_page != null ? m_page.GetClientSize() : m_canvas.ClientSize;
            firstPage = false;
            startRow = state.EndRowIndex;
            m_bounds = GetLayoutBounds(param);
            // A new page area with no height is moved to the top, so LayoutOnPage can extend it
            // down the full page.
            if (m_bounds.Height == 0f)
            {
                m_bounds.Y = 0f;
            }
        }
        return GetLayoutResult(state);
    }

    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        // Returns null for a null format, the same object if it is already a table format, and a
        // wrapping table format otherwise.
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        if (format == null || tableFormat != null)
        {
            return tableFormat;
        }
        return new PdfTableLayoutFormat(format);
    }

    private PdfTableLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfPageBase page = state != null ? state.Page : m_page;
        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, bounds, state.EndRowIndex, m_cellResults);
    }

    /// <summary>
    /// Lays out the header and as many rows as fit on the current page. The returned state carries
    /// the start and end rows, the used area and whether the table is finished.
    /// </summary>
    private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = m_bounds;
        if (bounds.Height == 0f && m_page != null)
        {
            bounds.Height = m_clientSize.Height - bounds.Y;
        }
        // The bounds before the border inset are kept, so the reported area and the outer border
        // include the border.
        RectangleF startBounds = bounds;
        PdfTableStyle style = OwnerTable.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Room for the trailing cell spacing at the right and bottom is reserved here; each row
        // then adds its own leading spacing.
        bounds.Height -= m_cellSpacing;
        bounds.Width -= m_cellSpacing;
        float rowHeight = 0f;
        LayoutState state = new LayoutState();
        bool noProgress = false;
        bool drawHeader;
        if (!style.ShowHeader)
        {
            drawHeader = false;
        }
        else if (firstPage)
        {
            drawHeader = true;
        }
        else
        {
            drawHeader = style.RepeatHeader;
        }
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // A header built from data rows restarts at row 0 and draws rows 0..HeaderRowCount-1 in
        // header style. A count of 0 means no header.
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
        // The pending split row is set aside so the header can be drawn first; it is restored once
        // the header is done.
        string[] savedRow = m_rowData;
        if (drawHeader)
        {
            m_rowData = null;
        }
        PdfCanvas canvas = m_page != null ? m_page.Canvas : m_canvas;
        while (true)
        {
            string[] row;
            if (drawHeader && headerFromColumns)
            {
                // A header built from the columns is laid out as row -1.
                rowIndex = -1;
                row = OwnerTable.bnm();
                // With no column header, the loop switches straight to the body rows.
                if (row == null)
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    m_rowData = savedRow;
                    continue;
                }
                row = SliceColumns(row);
            }
            else
            {
                row = GetRowData(rowIndex, param);
            }
            // A null row means the table has no more rows.
            bool stop = row == null;
            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                bounds.Y += m_cellSpacing;
                bounds.Height -= m_cellSpacing;
                bool incomplete = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= incomplete;
                // A row of zero height, on the page's first row or in the header, means nothing
                // fits even on a fresh page. The flag ends the loop and makes the method throw
                // rather than add pages endlessly.
                noProgress |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
                stop |= noProgress;
            }
            if (stop)
            {
                break;
            }
            // The header ends after one row when built from columns, or once rowIndex reaches
            // HeaderRowCount when built from rows. The body then starts at startRow with any saved
            // split row.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRow;
                m_rowData = savedRow;
            }
        }
        // Adds the trailing spacing below the last row drawn.
        if (rowHeight > 0f)
        {
            bounds.Y += m_cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        state.Page = m_page;
        state.StartRowIndex = startRow;
        state.EndRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The reported height is the vertical extent actually used on this page.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            // An overlapping border straddles the edge, so half its width is taken back from the
            // height before the outer rectangle is drawn.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ShrinkByBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
            // The outer border is drawn only when its bottom lies within the client height.
            if (borderBounds.Bottom < m_clientSize.Height)
            {
                float alpha = borderPen.Color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }
        // With no format, or a one-page layout, the table counts as finished after this page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;
        if (noProgress || (m_rowData != null && drawHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("", 18));
        }
        return state;
    }

    private string[] SliceColumns(string[] row)
    {
        string[] result = row;
        // Copies columns m_startColumn..m_endColumn. For example, start 1 and end 3 copy 3 items
        // from index 1. When both indices are 0, the row is returned as is.
        if (row != null && (m_endColumn != 0 || m_startColumn != 0))
        {
            int count = m_endColumn - m_startColumn + 1;
            result = new string[count];
            Array.Copy(row, m_startColumn, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Insets bounds by a border pen. Take a width of 2: Overlap moves X and Y in by 1 and reduces
    /// the size by 2, while Inside moves them in by 2 and reduces the size by 4. A null pen leaves
    /// the bounds unchanged, and any other style throws.
    /// </summary>
    private static RectangleF ShrinkByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
            float twice = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= twice;
            bounds.Height -= twice;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 12));
        }
        return bounds;
    }

    /// <summary>
    /// Measures and draws one row and returns true while text is left over or the row did not fit.
    /// rowIndex advances only after the whole row has been drawn.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF rowBounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = m_columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs beginArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        m_spanMap = null;
        rowHeight = 0f;
        if (beginArgs != null)
        {
            cancel = beginArgs.Cancel;
            skipRow = beginArgs.Skip;
            m_spanMap = beginArgs.ColumnSpanMap;
            cellStyle = beginArgs.CellStyle;
            // Turns the handler's span counts into -1 markers for covered columns, and rejects
            // negative values.
            ValidateSpanMap();
            rowHeight = Math.Max(beginArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float height = MeasureRow(param, rowIndex, row, rowBounds, out results, cellStyle);
            if (height > 0f)
            {
                rowHeight = Math.Max(height, rowHeight);
            }
            else
            {
                rowHeight = height;
            }
            m_cellResults = results;
        }
        // Nothing is drawn when the height is zero or the row is cancelled. The row is reported
        // incomplete when text remains, there are no results, or no room is left below.
        if (rowHeight <= 0f || cancel)
        {
            bool incomplete = HasRemainder(results);
            incomplete |= m_clientSize.Height - rowBounds.Y <= 0f;
            return incomplete;
        }
        rowBounds.Height = rowHeight;
        float bottom = rowBounds.Y + rowBounds.Height;
        // A row taller than the remaining page is not drawn. rowIndex stays unchanged, so the row
        // is retried on the next page.
        if (bottom > m_clientSize.Height && m_page != null)
        {
            return true;
        }
        bool unfinished = false;
        RectangleF cellBounds = rowBounds;
        PdfCanvas canvas = m_page != null ? m_page.Canvas : m_canvas;
        int skippedCells = 0;
        if (skipRow)
        {
            rowHeight = 0f;
        }
        else
        {
            for (int i = 0; i < columnCount; i++)
            {
                cellBounds.Width = GetColumnWidth(i);
                // A covered column gets no spacing, no cell events and no X advance, because
                // GetColumnWidth already added its width to the spanning cell.
                bool spanned = m_spanMap != null && m_spanMap[i] < 0;
                string value = row[i];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += m_cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, value);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                PdfStringLayoutResult result = results[i];
                if (!skipCell && !result.Empty)
                {
                    bool ignoreColumnFormat = false;
                    if (beginArgs != null)
                    {
                        ignoreColumnFormat = beginArgs.IgnoreColumnFormat;
                    }
                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = DrawCell(result, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, value);
                }
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    unfinished = true;
                }
                // Each cell's leftover text replaces its value, so the next page continues from
                // where the cell stopped.
                row[i] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // If every cell was skipped, the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            rowHeight = 0f;
        }
        // An unfinished row is kept for the next page and rowIndex is not advanced.
        if (unfinished)
        {
            m_rowData = row;
        }
        else
        {
            m_rowData = null;
            rowIndex = rowIndex + 1;
        }
        // The end-row event's cancel value replaces the one from the begin-row event.
        cancel = RaiseEndRowLayout(rowIndex, !unfinished, rowBounds);
        return unfinished;
    }

    /// <summary>
    /// Rewrites span counts in place. For example, [2,0,1] becomes [2,-1,1]. Spans that reach past
    /// the end are clipped, and a negative value supplied by the caller throws.
    /// </summary>
    private void ValidateSpanMap()
    {
        if (m_spanMap == null)
        {
            return;
        }
        int count = m_spanMap.Length;
        for (int i = 0; i < count; i++)
        {
            int span = m_spanMap[i];
            if (span > 1)
            {
                int end = span + i;
                for (i++; i < end && i < count; i++)
                {
                    m_spanMap[i] = -1;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("", 14));
            }
        }
    }

    /// <summary>
    /// Null results count as having a remainder, so the row is treated as incomplete.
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
    /// Lays out every cell's text within the space left and returns the row height, or 0 to defer
    /// the whole row to the next page.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int count = row.Length;
        float height = 0f;
        // The available height is limited only when drawing on a page; on a plain canvas it stays
        // 0.
        if (m_page != null)
        {
            height = Math.Min(m_clientSize.Height - bounds.Y, bounds.Height);
        }
        SizeF cellSize = new SizeF(m_columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = OwnerTable.Style.CellPadding;
        bool overlap = OwnerTable.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Border and padding come off the cell height. Non-overlap subtracts twice and overlap
        // once. For example, 100 with a border of 1 and padding of 2 (non-overlap) gives
        // 100-2-4=94.
        cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            cellSize.Height = Shrink(cellSize.Height, padding, false);
        }
        results = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = OwnerTable.Columns;
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result;
            if (m_spanMap != null && m_spanMap[i] < 0)
            {
                result = new PdfStringLayoutResult();
                result.ajti = SizeF.Empty;
            }
            else
            {
                string text = row[i];
                cellSize.Width = GetColumnWidth(i);
                cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
                if (padding > 0f)
                {
                    cellSize.Width = Shrink(cellSize.Width, padding, false);
                }
                // A null text becomes empty, while an empty text is replaced with the string
                // returned by PdfNamedAction.b.
                if (text == null)
                {
                    text = string.Empty;
                }
                else if (text.Equals(string.Empty))
                {
                    text = PdfNamedAction.b("", 15);
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's string format is used first; the cell style's format is the
                // fallback.
                PdfStringFormat format = columns[i].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                // Without cross-page support, any leftover text defers the row. With it, the row
                // is deferred only under a FitElement break that leaves text over.
                bool moveToNextPage = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!OwnerTable.AllowCrossPages)
                {
                    moveToNextPage = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveToNextPage &= !string.IsNullOrEmpty(remainder);
                }
                // The first time a row is deferred, it returns 0 with unmeasured results so
                // LayoutRow draws nothing. The recorded index then lets the next page lay the row
                // out partly.
                if (moveToNextPage && m_lastMeasuredRow != rowIndex)
                {
                    FillUnmeasured(results, count, row);
                    m_lastMeasuredRow = rowIndex;
                    return 0f;
                }
                // A cell with no height left on a page keeps its whole text and an empty size.
                if (cellSize.Height <= 0f && m_page != null)
                {
                    result = new PdfStringLayoutResult();
                    result.ajth = text;
                    result.ajti = SizeF.Empty;
                }
                else
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
            }
            results[i] = result;
        }
        // Padding and border are added back through negative amounts, after clamping to the
        // bounds. For example, a measured 20 with padding 2 and border 1 (non-overlap) gives 24,
        // then 26.
        if (height > 0f)
        {
            if (m_page != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (padding > 0f)
            {
                height = Shrink(height, -padding, false);
            }
            height = Shrink(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Fills every cell with an empty-size result that keeps the cell's text in ajth.
    /// </summary>
    private void FillUnmeasured(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.ajth = row[i];
            result.ajti = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// A spanning cell's width adds each covered column plus the spacing between them, and marks
    /// those columns -1. For example, widths [50,60,70], spacing 2 and a span of 3 at 0 give 184.
    /// The map is used only when its length matches the widths.
    /// </summary>
    private float GetColumnWidth(int column)
    {
        float width = m_columnWidths[column];
        if (m_spanMap == null || m_spanMap.Length != m_columnWidths.Length)
        {
            return width;
        }
        int span = m_spanMap[column];
        if (span <= 1)
        {
            return width;
        }
        int count = m_spanMap.Length;
        int end = span + column;
        float spacing = OwnerTable.Style.CellSpacing;
        for (int i = column + 1; i < end && i < count; i++)
        {
            width += m_columnWidths[i] + spacing;
            m_spanMap[i] = -1;
        }
        return width;
    }

    /// <summary>
    /// Reduces a value by twice the amount (non-overlap) or once (overlap) and clamps it at 0. A
    /// negative amount grows the value instead.
    /// </summary>
    private static float Shrink(float value, float amount, bool overlap)
    {
        if (!overlap)
        {
            value -= amount * 2f;
        }
        else
        {
            value -= amount;
        }
        if (value < 0f)
        {
            value = 0f;
        }
        return value;
    }

    /// <summary>
    /// Paints one cell's background, border and text. A covered column returns an empty result
    /// without drawing. The text goes inside the border and padding.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = m_page != null ? m_page.Canvas : m_canvas;
        bool overlap = OwnerTable.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = OwnerTable.Style.CellPadding;
        PdfPen pen = cellStyle.BorderPen;
        PdfBrush brush = cellStyle.BackgroundBrush;
        if (m_spanMap != null && m_spanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }
        // Without overlap, the cell rectangle is first inset by half the pen, so the stroke stays
        // inside the cell. The second inset below then clears the stroke for the text.
        if (!overlap)
        {
            bounds = ShrinkByBorder(bounds, pen, PdfBorderOverlapStyle.Overlap);
        }
        if (brush != null)
        {
            float alpha = GetBrushAlpha(brush);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle((PdfPen)null, brush, bounds);
            canvas.Restore();
        }
        if (pen != null)
        {
            float alpha = pen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(pen, (PdfBrush)null, bounds);
            canvas.Restore();
        }
        bounds = ShrinkByBorder(bounds, pen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }
        if (result.Empty)
        {
            return result;
        }
        PdfColumn column = OwnerTable.Columns[columnIndex];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        // Where the text area has no width or height left, those dimensions are taken from the
        // rectangle that canvas.ajne returns for the measured size and format.
        RectangleF layoutBounds = canvas.ajne(result.ActualSize, textBounds.X, textBounds.Y, format);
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
        canvas.ajne(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Picks the header style for header rows, the alternate style for odd rows and the default
    /// style for even rows. For example, row 3 gets the alternate style. A missing style falls back
    /// to the default and clears isHeaderStyle.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfCellStyle cellStyle;
        PdfTableStyle style = OwnerTable.Style;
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
    /// The width shared by the columns is the bounds width minus spacing in n+1 gaps and the
    /// border. For example, 500 wide with 4 columns, spacing 2 and an Inside border of 1 gives
    /// 500-10-2=488.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int columnCount = m_endColumn - m_startColumn + 1;
        PdfTableStyle style = OwnerTable.Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        return OwnerTable.Columns.bpb(width, m_startColumn, m_endColumn);
    }

    private string[] GetRowData(int rowIndex, PdfLayoutParams param)
    {
        // A pending split row is returned first, so the same row continues instead of the next one
        // being fetched.
        if (m_rowData != null)
        {
            return m_rowData;
        }
        string[] row = OwnerTable.bnl(ref rowIndex);
        row = SliceColumns(row);
        return row;
    }

    /// <summary>
    /// A solid brush uses its color's alpha. A gradient uses its first linear color, or its first
    /// interpolation color when both linear colors are empty or fully transparent. Any other brush
    /// counts as opaque.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float alpha = 1f;
        if (solidBrush != null)
        {
            alpha = solidBrush.Color.A / 255f;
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

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        // Handlers may change the bounds, the start row or cancel; all three are copied back to
        // the caller.
        if (LayoutWidget.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            LayoutWidget.bof(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (LayoutWidget.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int endRow = state.EndRowIndex;
            // EndRowIndex points past the last finished row. With no split row pending, one is
            // subtracted so the event names the last row drawn; a split row stays counted.
            if (m_rowData == null)
            {
                endRow--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, endRow);
            LayoutWidget.bof(args);
        }
        return args;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        // The args object is created only when the table asks for the event; a null return means
        // no cancel, no skip and no span map.
        if (OwnerTable.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            OwnerTable.bnl(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        // Returns false when the event is not requested, so the row is not cancelled.
        if (OwnerTable.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            OwnerTable.bnl(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        // A null return means the cell is not skipped.
        if (OwnerTable.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            OwnerTable.bnl(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (OwnerTable.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            OwnerTable.bnl(args);
        }
    }

    /// <summary>
    /// Result of one page: the page, the area used including the border, the rows laid out, and
    /// whether the table is done. EndRowIndex is where the next page starts.
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int EndRowIndex;

        public LayoutState()
        {
        }
    }
}
