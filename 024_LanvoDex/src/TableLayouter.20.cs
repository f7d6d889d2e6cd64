/*
 * Lays a PdfTable out onto a canvas or across a series of pages, one row at a time, drawing cell
 * backgrounds, cell borders, text and the outer table frame. LayoutAt and LayoutOnCanvas wrap a
 * point or rectangle in PdfLayoutParams and hand them to the base Layout, which reaches
 * LayoutCore. LayoutCore validates the column range, settles the width, computes column widths
 * once, and then runs one pass per page: begin-page event, Measure, end-page event, next page.
 * Measure feeds rows to DrawRow, which sizes them with MeasureRow and paints them with DrawCell.
 * Fields carry state between these steps, chiefly m_pendingRow, the unprinted remainder of a split
 * row.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Lays out the pdf table.
/// </summary>
internal partial class TableLayouter : BaseLayouter
{
    #region Property

    /// <summary>
    /// The paginated element read back as a PdfTable; null if it is some other element type.
    /// </summary>
    public PdfTable Table
    {
        get
        {
            return ElementToPaginate as PdfTable;
        }
    }
    #endregion

    #region Constructor

    internal TableLayouter(PdfTable table)
        : base(table)
    {
    }

    #endregion

    #region Methods

    public void LayoutAt(PdfCanvas page, PointF location)
    {
        // An empty size gives zero width and height; LayoutCore then widens the area to the right
        // edge of the client area, and Measure extends the height to the page bottom when a page
        // is present.
        RectangleF area = new RectangleF(location, SizeF.Empty);
        this.LayoutOnCanvas(page, area);
    }

    public void LayoutOnCanvas(PdfCanvas page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        //create layout params
        PdfLayoutParams prms = new PdfLayoutParams();
        prms.Bounds = bounds;
        // This canvas is used for drawing and for the client size whenever no page is being laid
        // out (m_currentPage is null).
        m_page = page;

        //invoke layout method
        Layout(prms);
    }

    protected override PdfLayoutResult LayoutCore(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        // Any text layout is turned into a table layout format so that a column range can be read
        // from it.
        PdfTableLayoutFormat format = Format(param.Format);
        if (format != null)
        {
            m_startColumn = format.StartColumnIndex;
            m_endColumn = format.EndColumnIndex;
        }
        // An end column of 0 is treated as unset and means the last column. With 5 columns, start
        // 0 and end 0 become 0..4, so an explicit end of 0 also selects every column.
        if (m_endColumn == 0)
        {
            m_endColumn = Table.Columns.Count - 1;
        }
        if (m_endColumn < m_startColumn)
            throw new PdfTableException(PdfNamedAction.b("", 11));

        int columnCount = Table.Columns.Count;
        // Both ends must fall inside the table's columns.
        if (m_startColumn < 0
            || m_startColumn >= columnCount
            || m_endColumn >= columnCount
            || m_endColumn - m_startColumn > columnCount)
        {
            throw new PdfTableException(PdfNamedAction.b("", 11));
        }

        // -2 matches no row, since source headers use -1 and data rows start at 0; it lets
        // MeasureRow move each row to a new page once.
        m_measuredRow = -2;
        m_pendingRow = null;
        m_lastRowResults = null;
        m_currentPage = param.Page;
        m_clientSize = m_currentPage != null ?
            m_currentPage.GetClientSize() : m_page.ClientSize;
        m_currentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        LayoutState state = null;
        // When the format asks for paginate bounds, they replace the bounds passed in.
        if (format != null && param.Format.UsePaginateBounds)
            m_currentBounds = GetPaginateBounds(param);

        // A width of zero or less means fill to the right edge. Example: client width 500 and X 40
        // give width 460; an X beyond the right edge throws.
        if (m_currentBounds.Width <= 0)
        {
            //calculate nestable page width 
            float width = m_clientSize.Width - m_currentBounds.X;
            if (width < 0)
                throw new PdfTableException(PdfNamedAction.b("", 11));
            m_currentBounds.Width = width;
        }
        // Written back so that later steps read the adjusted bounds.
        param.Bounds = m_currentBounds;

        PdfTableStyle style = Table.Style;
        m_cellSpacing = style.CellSpacing;
        int startRow = 0;
        // When header rows are taken from the table's own rows, data starts after them; a
        // HeaderRowCount of 2 makes row 2 the first data row.
        if (style.HeaderSource == PdfHeaderSource.Rows)
        {
            startRow = style.HeaderRowCount;
        }
        // Column widths come from the first page's bounds and are reused unchanged on every later
        // page.
        m_columnWidths = GetColumnWidths(param.Bounds);
        bool beginFromPage = true;

        // Each pass lays out one page.
        while (true)
        {
            // Handlers may change the bounds and the start row, or cancel before anything is
            // drawn.
            bool cancel = RaiseBeginPageLayout(m_currentPage, ref m_currentBounds, ref startRow);
            LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = Measure(startRow, param, beginFromPage);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null ? endArgs.Cancel : false;
            }
            // Stops when a handler cancels or Measure marks the layout finished, either because
            // rows ran out or because the layout is one-page.
            if (cancel || state.Finished)
                break;

            // The client size is refreshed for the new page, since later height checks measure
            // against it.
            m_currentPage = GetNextPage(m_currentPage);
            m_clientSize = m_currentPage != null ?
                m_currentPage.GetClientSize() : m_page.ClientSize;
            // From here on the header is drawn only if the style repeats it.
            beginFromPage = false;
            // Resumes at the row Measure stopped on; if that row was split, m_pendingRow still
            // holds its remainder and GetRowValues returns it first.
            startRow = state.CurrentRow;
            m_currentBounds = GetPaginateBounds(param);
            // Paginate bounds with zero height restart at the top, and Measure then stretches the
            // height to the bottom of the page.
            if (m_currentBounds.Height == 0)
                m_currentBounds.Y = 0;
        }

        result = CreateResult(state);
        return result;
    }

    private PdfTableLayoutFormat Format(PdfTextLayout textLayout)
    {
        // A null layout gives a null format; a layout of another type is wrapped in a new table
        // format.
        PdfTableLayoutFormat format = textLayout as PdfTableLayoutFormat;
        if (format == null && textLayout != null)
            format = new PdfTableLayoutFormat(textLayout);
        return format;
    }

    private PdfTableLayoutResult CreateResult(LayoutState state)
    {
        // The result carries the page, the drawn bounds, the index of the row the next layout
        // would continue from, and the text results of the last measured row.
        PdfPageBase page = (state == null) ? m_currentPage : state.Page;
        RectangleF bounds = (state == null) ?
            RectangleF.Empty : state.Bounds;
        PdfTableLayoutResult result = new PdfTableLayoutResult(
            page, bounds, state.CurrentRow, m_lastRowResults);
        return result;
    }

    /// <summary>
    /// Draws rows on the current page from startRow until rows run out, the page is full, a row
    /// splits, or a handler cancels, then draws the frame and returns a state whose bounds cover
    /// the height used.
    /// </summary>
    private LayoutState Measure(int startRow, PdfLayoutParams param, bool beginFromPage)
    {
        int row = startRow;
        RectangleF bounds = m_currentBounds;
        // A zero height on a page means everything down to the bottom of the client area.
        if (bounds.Height == 0 && m_currentPage != null)
            bounds.Height = m_clientSize.Height - bounds.Y;

        // The outer rectangle is kept before the border shrink so the state bounds and the frame
        // start at the unshrunk top-left.
        RectangleF startBounds = bounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
            bounds = ShrinkBounds(bounds, borderPen, style.BorderOverlapStyle);
        // One spacing is taken off for the gap at the right and bottom; every row and every
        // visible cell adds its own leading gap.
        bounds.Height -= m_cellSpacing;
        bounds.Width -= m_cellSpacing;

        float rowHeight = 0.0f;
        LayoutState state = new LayoutState();
        bool nothingFit = false;
        // The header is drawn on the first page, or on every page when RepeatHeader is set,
        // provided ShowHeader is on.
        bool drawHeader = style.ShowHeader && (beginFromPage || style.RepeatHeader);
        bool headerFromSource = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Header rows taken from the table's rows are replayed from row 0; with no header rows the
        // header is dropped.
        if (drawHeader && !headerFromSource)
        {
            if (headerRowCount > 0)
                row = 0;
            else
                drawHeader = false;
        }

        // The split remainder is parked while the header is drawn, because GetRowValues would
        // otherwise return it in place of the header rows; it is restored when the body starts.
        string[] pendingRow = m_pendingRow;
        if (drawHeader)
            m_pendingRow = null;
        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_page;

        while (true)
        {
            string[] values = null;
            // A source header uses row -1; once GetNextHeader returns null the body begins at
            // startRow.
            if (drawHeader && headerFromSource)
            {
                //header from DataSource
                row = -1;
                values = Table.GetNextHeader();
                if (values == null)
                {
                    drawHeader = false;
                    row = startRow;
                    m_pendingRow = pendingRow;
                    continue;
                }
                // Header values are cut to the selected column range just like data rows.
                values = CropColumns(values);
            }
            else
            {
                //read row values
                values = GetRowValues(row, param);
            }

            // Null values mean the table has no more rows, which finishes the layout.
            bool stop = values == null;
            if (values == null)
            {
                state.Finished = true;
            }
            else
            {
                // Each row is preceded by one cell spacing.
                bounds.Y += m_cellSpacing;
                bounds.Height -= m_cellSpacing;
                // DrawRow advances row through the ref only when the row is completed; stop comes
                // from the end-row handler.
                bool broken = DrawRow(param, ref row, values, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= broken;
                // A row that gets no height at the top of the page, or a header row with no
                // height, would fail the same way on the next page, so this ends the pass and the
                // method throws below.
                nothingFit |= rowHeight <= 0 && (startRow == row || drawHeader);
                stop |= nothingFit;
            }

            if (stop)
                break;

            // A source header ends after one drawn line; row headers end once row reaches
            // HeaderRowCount, so with a count of 2 rows 0 and 1 are drawn, then the body restarts
            // at startRow.
            if (drawHeader && (headerFromSource || row >= headerRowCount))
            {
                drawHeader = false;
                row = startRow;
                m_pendingRow = pendingRow;
            }
        }

        // The trailing spacing (only after a row with height) and the border width are added so
        // the frame encloses them.
        if (rowHeight > 0)
            bounds.Y += m_cellSpacing;
        if (borderPen != null)
            bounds.Y += borderPen.Width;

        state.Page = m_currentPage;
        state.StartRow = startRow;
        state.CurrentRow = row;
        state.Bounds = startBounds;
        // The state height is the vertical space consumed on this page.
        state.Bounds.Height = bounds.Y - startBounds.Y;

        //draw table border
        RectangleF border = state.Bounds;
        if (borderPen != null)
        {
            // With Overlap the frame is pulled up by half the pen so its stroke is centred on the
            // last row's edge.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                border.Height -= borderPen.Width / 2f;
            border = ShrinkBounds(border, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        // The frame is drawn only when its bottom lies above the client height.
        if (borderPen != null && border.Bottom < m_clientSize.Height)
        {
            // Alpha 0..255 becomes opacity 0..1; alpha 128 gives about 0.502.
            float opacity = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(borderPen, border);
            canvas.Restore();
        }

        // Without a format, or with a one-page layout, the page pass ends the whole layout.
        bool onePage = param.Format == null
            || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;

        // Also throws when a split row is still pending while the header is active.
        if (nothingFit || (m_pendingRow != null && drawHeader))
            throw new PdfTableException(PdfNamedAction.b("", 15));
        return state;
    }

    /// <summary>
    /// Copies columns start..end inclusive; start 1 and end 3 give three values taken from index 1.
    /// When both are 0 the array is returned as is.
    /// </summary>
    private string[] CropColumns(string[] values)
    {
        string[] result = values;
        if (values != null && (m_endColumn != 0 || m_startColumn != 0))
        {
            int count = m_endColumn - m_startColumn + 1;
            result = new string[count];
            Array.Copy(values, m_startColumn, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Overlap moves each edge in by half the pen (pen 2: X+1, Width-2); Inside moves each edge in
    /// by the whole pen (X+2, Width-4). Other styles throw, and a null pen returns the bounds
    /// unchanged.
    /// </summary>
    private static RectangleF ShrinkBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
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
                throw new ArgumentException(PdfNamedAction.b("", 8));
            }
        }
        return bounds;
    }

    /// <summary>
    /// Measures and draws one row; returns true when the row breaks, because text remains or there
    /// is no room, and reports the height used and any cancel from handlers.
    /// </summary>
    private bool DrawRow(PdfLayoutParams param, ref int row, string[] values, RectangleF bounds,
        out float height, bool isHeader, out bool cancel)
    {
        int cellCount = m_columnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        // The style depends on the row's parity or on being a header.
        PdfCellStyle cellStyle = GetCellStyle(row, isHeader, out headerStyle);
        // Row handlers may cancel, skip the row, supply a column span map, replace the style, or
        // set a minimal height.
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(row, cellStyle);
        bool skipRow = false;
        m_spanMap = null;
        height = 0;

        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            m_spanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            // Spans are expanded into -1 markers for the covered columns before measuring.
            ValidateSpanMap();
            height = Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float measured = MeasureRow(param, row, values, bounds, out results, cellStyle);
            // A measured height of zero or less overrides the minimal height, so a row that did
            // not fit is not drawn.
            if (measured > 0)
                height = Math.Max(measured, height);
            else
                height = measured;
            m_lastRowResults = results;
        }

        // An undrawn row breaks when it left text, was never measured, or sits at or below the
        // page bottom.
        if (height <= 0 || cancel)
        {
            bool breaks = HasRemainder(results);
            breaks |= m_clientSize.Height - bounds.Y <= 0;
            return breaks;
        }

        bounds.Height = height;
        // On a page a row taller than the remaining space is deferred; on a plain canvas it is
        // drawn anyway.
        if (bounds.Y + bounds.Height > m_clientSize.Height && m_currentPage != null)
            return true;

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_page;
        int skippedCells = 0;

        if (skipRow)
        {
            height = 0;
        }
        else
        {
            // Cells go left to right; X advances by spacing and width for visible cells only,
            // since a spanning cell's width already covers its hidden neighbours.
            for (int i = 0; i < cellCount; ++i)
            {
                cellBounds.Width = GetColumnWidth(i);
                bool hidden = m_spanMap != null && m_spanMap[i] < 0;
                string text = values[i];
                bool skipCell = false;

                if (!hidden)
                {
                    cellBounds.X += m_cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, row, i, cellBounds, text);
                    if (cellArgs != null)
                        skipCell = cellArgs.Skip;
                    if (skipCell)
                        skippedCells++;
                }

                PdfStringLayoutResult result = results[i];
                if (!skipCell && !result.Empty)
                {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null)
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    // A header drawn with the header style uses the cell style's string format
                    // instead of the column's.
                    if (isHeader && headerStyle)
                        ignoreColumnFormat = true;
                    result = DrawCell(result, cellBounds, row, i, cellStyle, ignoreColumnFormat);
                }

                if (!hidden)
                    RaiseEndCellLayout(canvas, row, i, cellBounds, text);

                // Each cell's leftover text replaces its value, so the array becomes the
                // continuation of the row.
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;
                values[i] = remainder;

                if (!hidden)
                    cellBounds.X += cellBounds.Width;
            }
        }

        // When every cell is skipped the row takes no vertical space.
        if (skippedCells == cellCount)
            height = 0;

        // A split row keeps its index and its remainder; a completed row moves on to the next
        // index.
        if (hasRemainder)
        {
            m_pendingRow = values;
        }
        else
        {
            m_pendingRow = null;
            row = row + 1;
        }

        // The end-row handler decides cancel; the row index passed is already advanced if the row
        // completed.
        cancel = RaiseEndRowLayout(row, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Turns spans into hidden markers: a span n &gt; 1 at column i sets the next n-1 entries to
    /// -1, so [1,3,1,1,1] becomes [1,3,-1,-1,1]. A negative entry supplied by a handler throws.
    /// </summary>
    private void ValidateSpanMap()
    {
        if (m_spanMap == null)
            return;

        int count = m_spanMap.Length;
        for (int i = 0; i < count; i++)
        {
            int span = m_spanMap[i];
            if (span > 1)
            {
                int end = span + i;
                i++;
                while (i < end && i < count)
                {
                    // hidden columns
                    m_spanMap[i] = -1;
                    i++;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("", 10));
            }
        }
    }

    /// <summary>
    /// Missing results count as remaining text, because the row was never measured.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
            return true;

        for (int i = 0; i < results.Length; ++i)
        {
            PdfStringLayoutResult result = results[i];
            if (result.Remainder != null && result.Remainder != string.Empty)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Lays out each visible cell's text in its column width less border and padding, then returns
    /// the tallest cell height with border and padding added back, or 0 when the row is pushed to
    /// the next page.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int row, string[] values, RectangleF bounds,
        out PdfStringLayoutResult[] results, PdfCellStyle style)
    {
        int cellCount = values.Length;
        float height = 0;
        if (m_currentPage != null)
            height = Math.Min(m_clientSize.Height - bounds.Y, bounds.Height);

        SizeF size = new SizeF(m_columnWidths[0], height);
        float borderWidth = style.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0;
        // Example: height 100, border 1 with Overlap, padding 2: 100 becomes 99, then 95.
        size.Height = ReduceBy(size.Height, borderWidth, overlap);
        if (padding > 0)
            size.Height = ReduceBy(size.Height, padding, false);

        results = new PdfStringLayoutResult[cellCount];
        PdfColumnCollection columns = Table.Columns;
        for (int i = 0; i < cellCount; ++i)
        {
            PdfStringLayoutResult result = null;
            if (m_spanMap != null && m_spanMap[i] < 0)
            {
                result = new PdfStringLayoutResult();
                result.ActualSize = SizeF.Empty;
                results[i] = result;
                continue;
            }

            string text = values[i];
            size.Width = GetColumnWidth(i);
            size.Width = ReduceBy(size.Width, borderWidth, overlap);
            if (padding > 0)
                size.Width = ReduceBy(size.Width, padding, false);

            // A null value is laid out as an empty string.
            if (text == null)
                text = string.Empty;
            else if (text.Equals(string.Empty))
                text = PdfNamedAction.b("", 10);

            PdfStringLayouter layouter = new PdfStringLayouter();
            PdfStringFormat format = columns[i].StringFormat;
            if (format == null)
                format = style.StringFormat;
            result = layouter.Layout(text, style.Font, format, size);

            // Without AllowCrossPages any leftover text moves the row; with it, leftover text
            // moves the row only under the FitElement break.
            bool split = param.Format != null
                && param.Format.Break == PdfLayoutBreakType.FitElement;
            string remainder = result.Remainder;
            if (!Table.AllowCrossPages)
                split = !string.IsNullOrEmpty(remainder);
            else
                split &= !string.IsNullOrEmpty(remainder);

            // Each row is moved to a new page once; if it still does not fit there, it is split
            // instead of being moved again.
            if (split && m_measuredRow != row)
            {
                // move the whole row to the next page
                SetRemainders(results, cellCount, values);
                m_measuredRow = row;
                height = 0;
                break;
            }

            // With no height left on the page, the whole text is carried over as remainder.
            if (size.Height <= 0 && m_currentPage != null)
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

        // Border and padding are added back: text 20, padding 2 and border 1 with Overlap give 24,
        // then 25.
        if (height > 0)
        {
            if (m_currentPage != null)
                height = Math.Min(bounds.Height, height);
            if (padding > 0)
                height = ReduceBy(height, -padding, false);
            height = ReduceBy(height, -borderWidth, overlap);
        }
        return height;
    }

    private void SetRemainders(PdfStringLayoutResult[] results, int cellCount, string[] values)
    {
        for (int i = 0; i < cellCount; ++i)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.Remainder = values[i];
            result.ActualSize = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// Adds the widths of spanned columns plus the spacing between them and marks those columns
    /// hidden. Widths [50,60,70,80], spacing 2, span 3 at column 1: 60 + 72 + 82 = 214. The span
    /// map is honoured only when its length matches the column count.
    /// </summary>
    private float GetColumnWidth(int column)
    {
        float width = m_columnWidths[column];
        if (m_spanMap != null && m_spanMap.Length == m_columnWidths.Length)
        {
            int span = m_spanMap[column];
            if (span > 1)
            {
                int count = m_spanMap.Length;
                int end = span + column;
                float spacing = Table.Style.CellSpacing;
                for (int i = column + 1; i < end && i < count; ++i)
                {
                    width += m_columnWidths[i] + spacing;
                    m_spanMap[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Overlap subtracts the pad once, otherwise once per side; the result is clamped at 0. A
    /// negative pad grows the value.
    /// </summary>
    private static float ReduceBy(float value, float pad, bool overlap)
    {
        if (overlap)
            value -= pad;
        else
            value -= pad * 2; // both sides
        if (value < 0)
            value = 0;
        return value;
    }

    /// <summary>
    /// Paints the cell background and border, then draws the text inside the border and padding.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int row,
        int column, PdfCellStyle style, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_page;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = Table.Style.CellPadding;
        PdfPen pen = style.BorderPen;
        PdfBrush brush = style.BackgroundBrush;

        // A hidden spanned cell draws nothing.
        if (m_spanMap != null && m_spanMap[column] == -1)
            return new PdfStringLayoutResult();

        // Without Overlap the cell is shrunk by half the pen so the stroke stays inside the cell.
        if (!overlap)
            bounds = ShrinkBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);

        if (brush != null)
        {
            float opacity = GetBrushOpacity(brush);
            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(null, brush, bounds);
            canvas.Restore();
        }

        if (pen != null)
        {
            float opacity = pen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(pen, null, bounds);
            canvas.Restore();
        }

        // The text area starts inside the pen.
        bounds = ShrinkBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2;
            bounds.Height -= padding * 2;
        }

        if (result.Empty)
            return result;

        PdfColumn col = Table.Columns[column];
        PdfStringFormat format = ignoreColumnFormat ? style.StringFormat : col.StringFormat;
        if (format == null)
            format = style.StringFormat;

        RectangleF textBounds = bounds;
        // When the cell area has no width or height left, the line bounds from the text's actual
        // size are used instead.
        RectangleF lineBounds = canvas.GetLineBounds(result.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0)
        {
            textBounds.X = lineBounds.X;
            textBounds.Width = lineBounds.Width;
        }
        if (textBounds.Height <= 0)
        {
            textBounds.Y = lineBounds.Y;
            textBounds.Height = lineBounds.Height;
        }
        canvas.DrawStringLayoutResult(result, style.Font, style.TextPen, style.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Header rows take the header style, odd rows the alternate style and even rows the default;
    /// row 3 is alternate. A missing style falls back to the default and clears the header flag.
    /// </summary>
    private PdfCellStyle GetCellStyle(int row, bool repeated, out bool header)
    {
        PdfTableStyle tableStyle = Table.Style;
        PdfCellStyle style;
        header = false;
        if (repeated)
        {
            style = tableStyle.HeaderStyle;
            header = true;
        }
        else if ((row & 1) > 0)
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
            header = false;
        }
        return style;
    }

    /// <summary>
    /// Available width is the bounds width less spacing around every column and the border (doubled
    /// for Inside). Width 500, spacing 2, four columns, pen 1 Overlap: 500 - 10 - 1 = 489.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        float width = 0;
        int colCount = m_endColumn - m_startColumn + 1;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            width = borderPen.Width;
        }
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            width *= 2;
        }
        float boxWidth = bounds.Width - style.CellSpacing * (colCount + 1) - width;
        float[] boxWidthList = Table.Columns.CalculateWidths(boxWidth, m_startColumn, m_endColumn);

        return boxWidthList;
    }

    private string[] GetRowValues(int row, PdfLayoutParams param)
    {
        // use the rest of a broken row if any
        if (m_pendingRow != null)
            return m_pendingRow;
        string[] values = Table.GetRow(ref row);
        values = CropColumns(values);
        return values;
    }

    /// <summary>
    /// Solid brushes use their alpha. Gradients use the first linear colour, or the first
    /// interpolation colour when both linear colours are empty or fully transparent. Any other
    /// brush is opaque.
    /// </summary>
    private float GetBrushOpacity(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float opacity = 1f;
        if (solidBrush != null)
        {
            opacity = solidBrush.Color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor first = new PdfRGBColor(0, 0, 0);
            PdfRGBColor second = new PdfRGBColor(0, 0, 0);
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
            opacity = first.A / 255f;
        }
        return opacity;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        // Handlers run only when the element asks for begin-page events.
        if (ElementToPaginate.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args =
                new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            ElementToPaginate.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (ElementToPaginate.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = CreateResult(state);
            int endRow = state.CurrentRow;
            // With no pending row CurrentRow is the next unread row, so the last finished row is
            // one less; a split row counts as the last row on this page.
            if (m_pendingRow == null)
                endRow--;
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRow, endRow);
            ElementToPaginate.OnEndPageLayout(args);
        }
        return args;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle style)
    {
        BeginRowLayoutEventArgs args = null;
        if (Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, style);
            Table.OnBeginRowLayout(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        // Cancel stays false unless a handler sets it.
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex,
                completed, bounds);
            Table.OnEndRowLayout(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout
        (PdfCanvas page, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(
                page, rowIndex, cellIndex, bounds, value);
            Table.OnBeginCellLayout(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas page, int rowIndex,
        int cellIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(page,
                rowIndex, cellIndex, bounds, value);
            Table.OnEndCellLayout(args);
        }
    }

    #endregion

    private partial class LayoutState
    {
        public LayoutState()
        {
        }
    }
}
