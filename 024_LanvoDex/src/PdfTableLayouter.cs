/*
 * Lays out a table of text rows onto a PDF page, or onto a bare canvas, one page at a time.
 * LayoutAt and LayoutInBounds store the canvas and enter the base Layout, which calls LayoutTable.
 * LayoutTable checks the column range, fixes the bounds and column widths, then calls DrawTable
 * once per page until the rows run out or an event cancels. DrawTable draws header and data rows
 * through DrawRow, which measures cells with RetrieveRowHeight and paints them with DrawCells.
 * Text that did not fit is kept in m_storeRow and resumed on the next page, and the per-row column
 * span marks are shared by the measuring and drawing steps.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class PdfTableLayouter : GridLayouterBase
{
    /// <summary>
    /// Returns the base element cast to PdfTable, or null when the element is of another type.
    /// </summary>
    public PdfTable GetTable()
    {
        return GetElement() as PdfTable;
    }

    internal PdfTableLayouter(PdfTable table)
        : base(table)
    {
    }

    /// <summary>
    /// Uses a zero size, so LayoutTable widens the bounds to the space right of the location, and
    /// DrawTable, when drawing on a page, extends them to the page bottom.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;

        // Must be set before Layout runs, because LayoutTable reads its ClientSize whenever the
        // params carry no page.
        m_canvas = canvas;
        Layout(param);
    }
    /// <summary>
    /// Runs the page loop for the whole table and returns the page, used area and next row of the
    /// last page drawn.
    /// </summary>
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        // Converts a plain text layout into a table layout format so its column range and
        // pagination settings can be read; a null format leaves the default column indexes.
        PdfTableLayoutFormat tableFormat = RetrieveTableLayoutFormat(param.Format);

        if (tableFormat != null)
        {
            m_startColIndex = tableFormat.StartColumnIndex;
            m_endColIndex = tableFormat.EndColumnIndex;
        }
        // An end index of 0 means "through the last column": with 5 columns it becomes 4.
        if (m_endColIndex == 0) m_endColIndex = GetTable().Columns.Count - 1;
        if (m_endColIndex < m_startColIndex)
            throw new PdfTableException("Invalid column indexes.");

        // Rejects a start outside the columns or an end past the last column, e.g. start 2 and end
        // 5 with 5 columns.
        int colCount = GetTable().Columns.Count;
        if (m_startColIndex < 0
            || m_startColIndex >= colCount
            || m_endColIndex >= colCount
            || m_endColIndex - m_startColIndex > colCount)
            throw new PdfTableException("Invalid column indexes.");

        // Holds -2 so it never equals a real row index or the -1 used for column headers, letting
        // the fit-element relayout in RetrieveRowHeight fire once for the very first row.
        m_previousRowIndex = -2;
        m_storeRow = null;
        m_layoutResult = null;
        m_curPage = param.Page;
        m_size = (m_curPage != null) ? m_curPage.GetClientSize() : m_canvas.ClientSize;
        m_bounds = param.Bounds;

        PdfTableLayoutResult result = null;
        CellLayoutState layout = null;
        if (tableFormat != null && param.Format.UsePaginateBounds)
            m_bounds = GetPaginateBounds(param);
        // A non-positive width takes all space right of X: client width 500 and X 40 give width
        // 460, while X beyond the client width throws.
        if (m_bounds.Width <= 0)
        {
            float delta = m_size.Width - m_bounds.X;
            if (delta < 0)
                throw new PdfTableException("Invalid column indexes.");

            m_bounds.Width = delta;
        }
        param.Bounds = m_bounds;

        PdfTableStyle style = GetTable().Style;
        m_cellSpacing = style.CellSpacing;
        int curRow = 0;
        // When header rows are part of the data, body rows start after them: HeaderRowCount 2
        // makes the first data row index 2.
        if (style.HeaderSource == PdfHeaderSource.Rows)
            curRow = style.HeaderRowCount;
        else
            curRow = 0;

        // Column widths come from the first page's bounds and are reused unchanged on every
        // following page.
        m_columnsBounds = CalculateColumns(param.Bounds);

        bool firstPage = true;
        while (true)
        {
            // The handler may move the bounds or the start row before the page is drawn.
            bool cancel = RaiseBeginPageLayoutEvent(m_curPage, ref m_bounds, ref curRow);
            LightTableEndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                layout = DrawTable(curRow, param, firstPage);
                args = RaiseEndPageLayoutEvent(layout);
                cancel = args != null && args.Cancel;
            }

            // Because cancel is tested first, layout is not read when the begin-page event cancels
            // before anything was drawn.
            if (cancel || layout.m_finished)
                break;

            m_curPage = GetNextPage(m_curPage);
            m_size = (m_curPage != null) ? m_curPage.GetClientSize() : m_canvas.ClientSize;
            firstPage = false;
            // Continues from the first row not fully drawn; a split row resumes from m_storeRow
            // rather than from the table.
            curRow = layout.m_nextRow;
            m_bounds = GetPaginateBounds(param);
            // A zero-height paginate area restarts at the top of the new page.
            if (m_bounds.Height == 0)
                m_bounds.Y = 0;
        }

        // Layout can still be null here if the first page was cancelled; RetrieveTableLayoutResult
        // then uses the current page, an empty area and row 0.
        result = RetrieveTableLayoutResult(layout);
        return result;
    }
    /// <summary>
    /// Returns null for null input, the same object when it is already a table format, and
    /// otherwise a table format wrapping it.
    /// </summary>
    private PdfTableLayoutFormat RetrieveTableLayoutFormat(PdfTextLayout textLayout)
    {
        PdfTableLayoutFormat format = textLayout as PdfTableLayoutFormat;
        if (textLayout != null && format == null)
            format = new PdfTableLayoutFormat(textLayout);
        return format;
    }
    private PdfTableLayoutResult RetrieveTableLayoutResult(CellLayoutState layout)
    {
        PdfPageBase page = (layout != null) ? layout.m_page : m_curPage;
        RectangleF rect = (layout != null) ? layout.m_bounds : RectangleF.Empty;
        int nextRow = (layout != null) ? layout.m_nextRow : 0;

        PdfTableLayoutResult result = new PdfTableLayoutResult(page, rect, nextRow, m_layoutResult);

        return result;
    }
    /// <summary>
    /// Draws header and data rows on the current page from startRow until rows run out or space
    /// ends, and returns the page, used area and next row.
    /// </summary>
    private CellLayoutState DrawTable(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int curRow = startRow;
        RectangleF bounds = m_bounds;
        // On a page, a zero height means everything from the top offset to the page bottom.
        if (bounds.Height == 0 && m_curPage != null)
            bounds.Height = m_size.Height - bounds.Y;

        // Kept before the border inset, since the outer border and the reported used area start
        // from these bounds.
        RectangleF startBounds = bounds;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
            bounds = RetrieveBorderOverlapStyle(bounds, borderPen, style.BorderOverlapStyle);

        // Reserves spacing after the last row and column; each row adds its own leading spacing
        // below.
        bounds.Height -= m_cellSpacing;
        bounds.Width -= m_cellSpacing;

        float rowHeight = 0;
        CellLayoutState layout = new CellLayoutState();
        bool noSpace = false;

        // Headers appear on the first page, or on every page when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Header rows taken from the data restart at row 0; with HeaderRowCount 0 there is nothing
        // to draw.
        if (drawHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
                curRow = 0;
            else
                drawHeader = false;
        }

        // A pending split row is set aside so header rows are read fresh from the table, and put
        // back once the header is done.
        string[] storedRow = m_storeRow;
        if (drawHeader)
            m_storeRow = null;

        PdfCanvas canvas = (m_curPage != null) ? m_curPage.Canvas : m_canvas;

        while (true)
        {
            string[] cellsText = null;
            if (drawHeader && headerFromColumns)
            {
                // Column header text is drawn as row -1, which never collides with a data row
                // index.
                curRow = -1;
                cellsText = GetTable().RetrieveHeaders();
                // Without column headers the loop falls back to the data rows at once.
                if (cellsText == null)
                {
                    drawHeader = false;
                    curRow = startRow;
                    m_storeRow = storedRow;
                    continue;
                }
                cellsText = RetrieveCellCollection(cellsText);
            }
            else
                cellsText = RetrieveCellCollection(curRow, param);

            // Null text means the table has no more rows, so this page finishes the table.
            bool stop = cellsText == null;
            if (cellsText == null)
                layout.m_finished = true;
            else
            {
                bounds.Y += m_cellSpacing;
                bounds.Height -= m_cellSpacing;
                bool incomplete = DrawRow(param, ref curRow, cellsText, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= incomplete;
                // A zero-height row at the page's first row, or in the header, means no progress
                // is possible; the flag ends the loop and triggers the exception below instead of
                // adding pages forever.
                noSpace |= rowHeight <= 0 && (startRow == curRow || drawHeader);
                stop |= noSpace;
            }

            if (stop)
                break;

            // Column headers end after their single row; data header rows end once curRow reaches
            // HeaderRowCount, and drawing jumps back to startRow.
            if (drawHeader && (headerFromColumns || curRow >= headerRowCount))
            {
                drawHeader = false;
                curRow = startRow;
                m_storeRow = storedRow;
            }
        }

        // Only a drawn row gets trailing spacing, and the bottom border width is added so the used
        // area covers it.
        if (rowHeight > 0)
            bounds.Y += m_cellSpacing;
        if (borderPen != null)
            bounds.Y += borderPen.Width;

        layout.m_page = m_curPage;
        layout.m_startRow = startRow;
        layout.m_nextRow = curRow;
        layout.m_bounds = startBounds;
        // The reported area spans from the original top to the bottom of the last row.
        layout.m_bounds.Height = bounds.Y - startBounds.Y;

        RectangleF borderBounds = layout.m_bounds;
        if (borderPen != null)
        {
            // Overlap style takes half a pen width off the height so the bottom stroke is centred
            // on the last row edge.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                borderBounds.Height -= borderPen.Width / 2;
            borderBounds = RetrieveBorderOverlapStyle(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        // The border is drawn only when its bottom lies above the page client height.
        if (borderPen != null && borderBounds.Bottom < m_size.Height)
        {
            PdfRGBColor color = borderPen.Color;
            // Alpha byte to opacity: A = 128 gives about 0.5.
            float opacity = color.A / 255f;

            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }

        // With no format or a one-page layout the table is reported finished, so LayoutTable draws
        // no further pages.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        layout.m_finished |= onePage;

        // Also throws when the loop stopped while drawing a header whose row was split, since the
        // header did not fit on one page.
        if (noSpace || (m_storeRow != null && drawHeader))
            throw new PdfTableException("Not enough space to lay out the table.");

        return layout;
    }
    /// <summary>
    /// Keeps only the selected column range: start 1 and end 3 copy three cells from index 1; with
    /// both indexes 0 the array is returned as is.
    /// </summary>
    private string[] RetrieveCellCollection(string[] text)
    {
        string[] cells = text;
        if (text != null && (m_startColIndex != 0 || m_endColIndex != 0))
        {
            int subtext = m_endColIndex - m_startColIndex + 1;
            cells = new string[subtext];
            Array.Copy(text, m_startColIndex, cells, 0, subtext);
        }

        return cells;
    }
    /// <summary>
    /// Insets bounds for a border pen: width 2 in Overlap moves X and Y by 1 and shrinks width and
    /// height by 2; in Inside it moves by 2 and shrinks by 4. A null pen leaves the bounds
    /// unchanged.
    /// </summary>
    private static RectangleF RetrieveBorderOverlapStyle(RectangleF bounds, PdfPen borderPen, PdfBorderOverlapStyle borderOverlapStyle)
    {
        float borderWidth;
        float difValue;
        if (borderPen != null)
        {
            borderWidth = borderPen.Width;
            if (borderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                difValue = borderWidth / 2;
                bounds.X += difValue;
                bounds.Y += difValue;
                bounds.Width -= borderWidth;
                bounds.Height -= borderWidth;
            }
            else if (borderOverlapStyle == PdfBorderOverlapStyle.Inside)
            {
                difValue = borderWidth * 2;
                bounds.X += borderWidth;
                bounds.Y += borderWidth;
                bounds.Width -= difValue;
                bounds.Height -= difValue;
            }
            else
            {
                throw new ArgumentException("Invalid enumeration value.");
            }
        }
        return bounds;
    }
    /// <summary>
    /// Measures and draws one row; returns true when the row is unfinished, advances rowIndex only
    /// when the row completed, and reports the row height and a cancel request.
    /// </summary>
    private bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] cellsText, RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int colCount = m_columnsBounds.Length;
        PdfStringLayoutResult[] layoutResult = null;
        bool fromHeader;
        PdfCellStyle cellStyle = RetrieveCellStyle(rowIndex, isHeader, out fromHeader);
        BeginRowLayoutEventArgs args = RaiseBeginRowLayoutEvent(rowIndex, cellStyle);
        bool skip = false;
        // Span marks belong to one row, so they are cleared before the begin-row event can set new
        // ones.
        m_columnSpanMarks = null;
        height = 0;

        if (args != null)
        {
            cancel = args.Cancel;
            skip = args.Skip;
            m_columnSpanMarks = args.ColumnSpanMap;
            cellStyle = args.CellStyle;
            // Turns the caller's span counts into marks where covered columns hold -1.
            InitCellSpanMarks();
            // The handler's MinimalHeight is a lower bound for the row height.
            height = Math.Max(args.MinimalHeight, height);
        }
        else
            cancel = false;

        if (!cancel)
        {
            float textHeight = RetrieveRowHeight(param, rowIndex, cellsText, bounds, out layoutResult, cellStyle);
            // A positive text height is raised to the minimal height; zero or less is kept, so the
            // row is treated as having no room.
            if (textHeight > 0)
                height = Math.Max(textHeight, height);
            else
                height = textHeight;
            m_layoutResult = layoutResult;
        }

        // Without a drawable height, the row is unfinished if text remains or no space is left
        // below its top; a cancelled row has no layout result and so counts as unfinished.
        if (height <= 0 || cancel)
        {
            bool incomplete = HasRemainder(layoutResult);
            incomplete |= m_size.Height - bounds.Y <= 0;
            return incomplete;
        }

        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row taller than the page space is not drawn; returning true moves it to the next page.
        if (bottom > m_size.Height && m_curPage != null)
            return true;

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = (m_curPage != null) ? m_curPage.Canvas : m_canvas;
        int skippedCount = 0;

        // A skipped row draws nothing and takes no height, yet still advances rowIndex because it
        // has no remainder.
        if (skip)
            height = 0;
        else
        {
            for (int i = 0; i < colCount; i++)
            {
                cellBounds.Width = CalculateCellSpanWidth(i);
                // Covered cells get no spacing, events or X advance, since their width is already
                // in the spanning cell.
                bool spanned = m_columnSpanMarks != null && m_columnSpanMarks[i] < 0;
                string text = cellsText[i];
                bool skipCell = false;

                if (!spanned)
                {
                    cellBounds.X += m_cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayoutEvent(canvas, rowIndex, i, cellBounds, text);
                    if (cellArgs != null)
                        skipCell = cellArgs.Skip;
                    if (skipCell)
                        skippedCount++;
                }

                PdfStringLayoutResult cellResult = layoutResult[i];
                if (!skipCell && !cellResult.Empty)
                {
                    bool ignoreColumnFormat = false;
                    if (args != null)
                        ignoreColumnFormat = args.IgnoreColumnFormat;
                    // Header rows drawn in the header style ignore the column's own string format.
                    if (isHeader && fromHeader)
                        ignoreColumnFormat = true;
                    cellResult = DrawCells(cellResult, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                    EndCellLayout(canvas, rowIndex, i, cellBounds, text);

                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;
                // The cell's text becomes its remainder, so a split row resumes from where it was
                // cut.
                cellsText[i] = remainder;

                if (!spanned)
                    cellBounds.X += cellBounds.Width;
            }
        }
        // When every cell was skipped the row takes no vertical space.
        if (skippedCount == colCount)
            height = 0;

        if (hasRemainder)
            m_storeRow = cellsText;
        else
        {
            m_storeRow = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row event's answer replaces any earlier cancel value.
        cancel = EndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }
    /// <summary>
    /// Converts span counts into marks: [2,1,3,0,0] becomes [2,-1,3,-1,-1]; 0 and 1 mean a single
    /// cell, and a negative input value throws.
    /// </summary>
    private void InitCellSpanMarks()
    {
        if (m_columnSpanMarks == null)
            return;

        int count = m_columnSpanMarks.Length;
        int index = 0;
        while (index < count)
        {
            int span = m_columnSpanMarks[index];
            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < count)
                {
                    m_columnSpanMarks[index] = -1;
                    index++;
                }
            }
            else
            {
                if (span < 0)
                    throw new PdfTableException("Invalid cell span.");
                index++;
            }
        }
    }
    /// <summary>
    /// A missing result array counts as unfinished text.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] layoutResult)
    {
        if (layoutResult == null)
            return true;
        for (int i = 0; i < layoutResult.Length; i++)
        {
            PdfStringLayoutResult text = layoutResult[i];
            if (text.Remainder != null && text.Remainder != string.Empty)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Lays out each cell's text in its cell width and returns the tallest cell plus padding and
    /// border, or 0 when the row must wait for the next page.
    /// </summary>
    private float RetrieveRowHeight(PdfLayoutParams param, int rowIndex, string[] cellsText, RectangleF bounds, out PdfStringLayoutResult[] layoutResult, PdfCellStyle cellStyle)
    {
        int count = cellsText.Length;
        float height = 0;
        if (m_curPage != null)
            height = Math.Min(m_size.Height - bounds.Y, bounds.Height);

        SizeF size = new SizeF(m_columnsBounds[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellPadding = GetTable().Style.CellPadding;
        bool borderOverlapStyle = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;

        height = 0;
        // CalculateWidth also serves heights here, removing border and padding from the room
        // available to text.
        size.Height = CalculateWidth(size.Height, borderWidth, borderOverlapStyle);
        if (cellPadding > 0)
            size.Height = CalculateWidth(size.Height, cellPadding, false);

        layoutResult = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = GetTable().Columns;

        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult text;

            if (m_columnSpanMarks != null && m_columnSpanMarks[i] < 0)
            {
                text = new PdfStringLayoutResult();
                text.m_actualSize = SizeF.Empty;
            }
            else
            {
                string remainder = cellsText[i];
                size.Width = CalculateCellSpanWidth(i);
                size.Width = CalculateWidth(size.Width, borderWidth, borderOverlapStyle);
                if (cellPadding > 0)
                    size.Width = CalculateWidth(size.Width, cellPadding, false);

                // A null cell stays empty, while an empty string becomes a space so the cell still
                // gets one line of height.
                if (remainder == null)
                    remainder = string.Empty;
                else if (remainder.Equals(string.Empty))
                    remainder = " ";

                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat format = columns[i].StringFormat;
                if (format == null)
                    format = cellStyle.StringFormat;
                text = layouter.Layout(remainder, cellStyle.Font, format, size);

                // Relayout is wanted under FitElement breaking, or whenever the table may not
                // cross pages, but only when text was cut.
                bool relayout = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remained = text.Remainder;
                if (!GetTable().AllowCrossPages)
                    relayout = !string.IsNullOrEmpty(remained);
                else
                    relayout &= !string.IsNullOrEmpty(remained);

                // On the first try for a row every cell is marked unlaid and the height is 0,
                // pushing the row whole to the next page; a second try on the same row lets it
                // split.
                if (relayout && m_previousRowIndex != rowIndex)
                {
                    FillUnlaidResults(layoutResult, count, cellsText);
                    m_previousRowIndex = rowIndex;
                    height = 0;
                    break;
                }

                // With no vertical room on the page the whole text is kept as remainder and the
                // cell has no size.
                if (size.Height <= 0 && m_curPage != null)
                {
                    text = new PdfStringLayoutResult();
                    text.m_remainder = remainder;
                    text.m_actualSize = SizeF.Empty;
                }
                else
                {
                    SizeF actual = text.ActualSize;
                    height = Math.Max(actual.Height, height);
                }
            }
            layoutResult[i] = text;
        }

        // Adds padding and border back, since CalculateWidth with a negative amount grows the
        // value: text 12, padding 2, overlap border 1 give 17.
        if (height > 0)
        {
            if (m_curPage != null)
                height = Math.Min(bounds.Height, height);
            if (cellPadding > 0)
                height = CalculateWidth(height, -cellPadding, false);
            height = CalculateWidth(height, -borderWidth, borderOverlapStyle);
        }

        return height;
    }
    /// <summary>
    /// Marks every cell as not laid out, its whole text kept as remainder.
    /// </summary>
    private void FillUnlaidResults(PdfStringLayoutResult[] layoutResult, int count, string[] cellsText)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult text = new PdfStringLayoutResult();
            text.m_remainder = cellsText[i];
            text.m_actualSize = SizeF.Empty;
            layoutResult[i] = text;
        }
    }
    /// <summary>
    /// Sums the widths a spanning cell covers plus the spacing between them: widths [50,60,70],
    /// spacing 2 and mark 2 at column 0 give 112. It also marks the covered columns -1, and applies
    /// only when the marks match the column count.
    /// </summary>
    private float CalculateCellSpanWidth(int columnIndex)
    {
        float result = m_columnsBounds[columnIndex];

        if (m_columnSpanMarks != null && m_columnSpanMarks.Length == m_columnsBounds.Length)
        {
            int node = m_columnSpanMarks[columnIndex];
            if (node > 1)
            {
                int columnSpanMarksLength = m_columnSpanMarks.Length;
                int totalcolumnSpans = node + columnIndex;
                float cellSpacing = GetTable().Style.CellSpacing;
                int columnSpans = columnIndex + 1;

                while (columnSpans < totalcolumnSpans && columnSpans < columnSpanMarksLength)
                {
                    result += m_columnsBounds[columnSpans] + cellSpacing;
                    m_columnSpanMarks[columnSpans] = -1;
                    columnSpans++;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Overlap style removes the amount once, other styles twice, and the result never drops below
    /// 0.
    /// </summary>
    private static float CalculateWidth(float width, float borderWidth, bool borderOverlapStyle)
    {
        if (borderOverlapStyle)
            width -= borderWidth;
        else
            width -= borderWidth * 2;

        if (width < 0)
            width = 0;
        return width;
    }
    /// <summary>
    /// Paints one cell's background, border and text, and returns the layout result whose remainder
    /// tells the row what is left.
    /// </summary>
    private PdfStringLayoutResult DrawCells(PdfStringLayoutResult layoutResult, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = (m_curPage != null) ? m_curPage.Canvas : m_canvas;

        bool overlapStyle = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = GetTable().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

        // Covered cells draw nothing and return an empty result.
        if (m_columnSpanMarks != null && m_columnSpanMarks[columnIndex] == -1)
            return new PdfStringLayoutResult();

        // Outside the overlap style the whole cell is first inset by half a pen width, so its
        // background and border stay within the cell.
        if (!overlapStyle)
            bounds = RetrieveBorderOverlapStyle(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (backgroundBrush != null)
        {
            float opacity = RetrieveBrushColor(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(null, backgroundBrush, bounds);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float opacity1 = color.A / 255f;

            canvas.Save();
            canvas.SetTransparency(opacity1);
            canvas.DrawRectangle(borderPen, null, bounds);
            canvas.Restore();
        }

        // A further inset keeps the text clear of the border stroke.
        bounds = RetrieveBorderOverlapStyle(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        // An empty result still gets its background and border, but no text.
        if (layoutResult.Empty)
            return layoutResult;

        PdfColumn column = GetTable().Columns[columnIndex];
        PdfStringFormat stringFormat;
        if (ignoreColumnFormat)
            stringFormat = cellStyle.StringFormat;
        else
            stringFormat = column.StringFormat;
        if (stringFormat == null)
            stringFormat = cellStyle.StringFormat;

        RectangleF textBounds = bounds;
        // Any zero-sized side of the text box is filled from the rectangle the canvas computes for
        // the text size and format.
        RectangleF layoutBounds = canvas.CheckCorrectLayoutRectangle(layoutResult.ActualSize, textBounds.X, textBounds.Y, stringFormat);
        if (textBounds.Width <= 0)
        {
            textBounds.X = layoutBounds.X;
            textBounds.Width = layoutBounds.Width;
        }
        if (textBounds.Height <= 0)
        {
            textBounds.Y = layoutBounds.Y;
            textBounds.Height = layoutBounds.Height;
        }

        canvas.DrawStringLayoutResult(layoutResult, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, stringFormat);
        return layoutResult;
    }
    /// <summary>
    /// Odd rows use the alternate style: row 3 gets AlternateStyle and row 4 DefaultStyle. A
    /// missing style falls back to DefaultStyle and clears fromHeader.
    /// </summary>
    private PdfCellStyle RetrieveCellStyle(int rowIndex, bool isHeader, out bool fromHeader)
    {
        PdfTableStyle style = GetTable().Style;
        PdfCellStyle retstyle;
        fromHeader = false;

        if (isHeader)
        {
            retstyle = style.HeaderStyle;
            fromHeader = true;
        }
        else if ((rowIndex & 1) > 0)
            retstyle = style.AlternateStyle;
        else
            retstyle = style.DefaultStyle;

        if (retstyle == null)
        {
            retstyle = style.DefaultStyle;
            fromHeader = false;
        }
        return retstyle;
    }
    /// <summary>
    /// Width 500, three columns, spacing 2 and a width-1 Inside border leave 500 - 8 - 2 = 490 to
    /// share among the columns.
    /// </summary>
    private float[] CalculateColumns(RectangleF bounds)
    {
        int col = m_endColIndex - m_startColIndex + 1;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = (borderPen != null) ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            borderWidth *= 2f;

        float lineWidth = bounds.Width - style.CellSpacing * (col + 1) - borderWidth;

        float[] columns = GetTable().Columns.CalculateColumnWidths(lineWidth, m_startColIndex, m_endColIndex);
        return columns;
    }
    /// <summary>
    /// Resumes a stored split row before reading a new one from the table.
    /// </summary>
    private string[] RetrieveCellCollection(int index, PdfLayoutParams param)
    {
        string[] text = null;

        if (m_storeRow != null)
            text = m_storeRow;
        else
        {
            // The table may change index as it reads the row.
            text = GetTable().RetrieveInformation(ref index);
            text = RetrieveCellCollection(text);
        }
        return text;
    }
    /// <summary>
    /// Reads opacity from the brush's alpha: a solid brush uses its color, a gradient uses its
    /// first color, and any other brush gives 1.
    /// </summary>
    private float RetrieveBrushColor(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float opacity = 1f;

        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            opacity = color.A / 255f;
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

            // When both linear colors are empty or fully transparent, the first interpolation
            // color is used instead.
            if ((first.IsEmpty && second.IsEmpty) || (first.A == 0 && second.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                first = blend.Colors[0];
            }

            opacity = first.A / 255f;
        }
        return opacity;
    }
    /// <summary>
    /// Raises the begin-page event only when the element asks for it, returning its cancel flag and
    /// copying back any bounds or start row it changed.
    /// </summary>
    private bool RaiseBeginPageLayoutEvent(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (GetElement().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            GetElement().OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }
    /// <summary>
    /// The last row reported is nextRow minus one when no row was split: rows 0 to 9 drawn give
    /// nextRow 10 and endRow 9, while a split row 10 is reported as the end row.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayoutEvent(CellLayoutState layout)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (GetElement().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = RetrieveTableLayoutResult(layout);
            int endRow = layout.m_nextRow;
            if (m_storeRow == null)
                endRow--;

            args = new LightTableEndPageLayoutEventArgs(result, layout.m_startRow, endRow);
            GetElement().OnEndPageLayout(args);
        }
        return args;
    }
    /// <summary>
    /// Returns null when no begin-row event is raised, which DrawRow reads as no cancel, skip,
    /// spans or minimal height.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayoutEvent(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        if (GetTable().RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            GetTable().OnBeginRowLayout(args);
        }
        return args;
    }
    /// <summary>
    /// Reports whether the row completed and returns the handler's cancel flag, or false when no
    /// event is raised.
    /// </summary>
    private bool EndRowLayout(int index, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        if (GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args1 = new EndRowLayoutEventArgs(index, completed, bounds);
            GetTable().OnEndRowLayout(args1);
            cancel = args1.Cancel;
        }
        return cancel;
    }
    /// <summary>
    /// Returns null when the event is not raised, so the cell is drawn normally.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayoutEvent(PdfCanvas graphics, int row, int column, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs result = null;
        if (GetTable().RaiseBeginCellLayout)
        {
            result = new BeginCellLayoutEventArgs(graphics, row, column, bounds, value);
            GetTable().OnBeginCellLayout(result);
        }
        return result;
    }
    private void EndCellLayout(PdfCanvas graphics, int row, int column, RectangleF bounds, string value)
    {
        if (GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(graphics, row, column, bounds, value);
            GetTable().OnEndCellLayout(args);
        }
    }

    /// <summary>
    /// Holds one page's outcome: the page, the area used, the first and next row indexes, and
    /// whether the table is done.
    /// </summary>
    private class CellLayoutState
    {
        public PdfPageBase m_page;
        public RectangleF m_bounds;
        public bool m_finished;
        public int m_startRow;
        public int m_nextRow;
    }
}
