/*
 * Lays out a table's string rows onto one or more PDF pages, drawing each cell's background,
 * border and text and an outer border per page. A public entry point stores the canvas and hands
 * the bounds to ComputeLayout from the base class. LayoutTable then loops over pages. For each
 * page, LayoutOnPage pulls rows, first the header rows and then body rows. LayoutRow measures each
 * row with MeasureRow and draws its cells with DrawCell. Text that does not fit is kept in
 * m_remainder and resumed on the next page, and page, row and cell events let handlers cancel,
 * skip or reshape the work.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
    internal class TableLayouter : LayoutWidgetBase
    {
        /// <summary>
        /// Unfinished text of the row being split across pages, one entry per laid-out column;
        /// while non-null, GetRow returns it instead of fetching a new row.
        /// </summary>
        private string[] m_remainder;
        /// <summary>
        /// String layout results of the most recently measured row; they are passed into every
        /// PdfTableLayoutResult built by GetLayoutResult.
        /// </summary>
        private PdfStringLayoutResult[] m_lastResults;
        /// <summary>
        /// Widths for the columns m_startColumn..m_endColumn, indexed from 0; computed once per
        /// LayoutTable call and reused on every page.
        /// </summary>
        private float[] m_columnWidths;
        private PdfPageBase m_currentPage;
        private SizeF m_currentPageSize;
        private PdfCanvas m_canvas;
        private RectangleF m_currentBounds;
        private float m_cellSpacing;
        /// <summary>
        /// Span map for the current row, set from the begin-row event: a value above 1 makes a cell
        /// span that many columns, and covered columns are marked -1.
        /// </summary>
        private int[] m_columnSpanMap;
        /// <summary>
        /// Row index that has already been pushed to a new page once because a cell overflowed; a
        /// second attempt at the same row is laid out and split instead of being pushed again.
        /// </summary>
        private int m_lastMeasuredRow;
        /// <summary>
        /// Inclusive range of table columns to lay out, taken from the table layout format.
        /// </summary>
        private int m_startColumn;
        private int m_endColumn;

        public PdfTable Table
        {
            get { return LayoutWidget() as PdfTable; }
        }

        internal TableLayouter(PdfTable table) : base(table) { }

        /// <summary>
        /// An empty size gives zero width and height, which are filled in later: width from the
        /// page width minus X in LayoutTable, height from the page height minus Y in LayoutOnPage.
        /// </summary>
        public void LayoutAtPoint(PdfCanvas canvas, PointF location)
        {
            RectangleF bounds = new RectangleF(location, SizeF.Empty);
            LayoutInBounds(canvas, bounds);
        }

        public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
        {
            if (canvas == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 15));
            }

            PdfLayoutParams param = new PdfLayoutParams();
            param.Bounds = bounds;

            // The canvas must be stored before layout, because whenever the params carry no page,
            // drawing and the client size come from m_canvas.
            m_canvas = canvas;
            ComputeLayout(param);
        }

        protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 18));
            }

            // A non-table layout format is wrapped so that the column range can still be read from
            // it; a null format leaves the range fields as they are.
            PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);

            if (format != null)
            {
                m_startColumn = format.StartColumnIndex;
                m_endColumn = format.EndColumnIndex;
            }

            // An end index of 0 means "through the last column", so with 5 columns a range of 2..0
            // becomes 2..4.
            if (m_endColumn == 0)
            {
                m_endColumn = Table.Columns.Count - 1;
            }

            if (m_endColumn < m_startColumn)
            {
                throw new PdfTableException(PdfNamedAction.b("", 18));
            }

            int columnCount = Table.Columns.Count;

            // With 5 columns, 1..4 passes, while 1..5 or -1..3 throws.
            if (m_startColumn < 0 || m_startColumn >= columnCount || m_endColumn >= columnCount || m_endColumn - m_startColumn > columnCount)
            {
                throw new PdfTableException(PdfNamedAction.b("", 18));
            }

            // Resets per-call state so that a second layout with this layouter does not resume an
            // old remainder; -2 matches no row index, since column headers use -1.
            m_lastMeasuredRow = -2;
            m_remainder = null;
            m_lastResults = null;
            m_currentPage = param.Page;
            m_currentPageSize = (m_currentPage != null) ? m_currentPage.GetClientSize() : m_canvas.ClientSize;
            m_currentBounds = param.Bounds;

            PdfTableLayoutResult result = null;
            LayoutState state = null;

            // With UsePaginateBounds, the caller's bounds are replaced by the base class's
            // GetLayoutBounds.
            if (format != null && param.Format.UsePaginateBounds)
            {
                m_currentBounds = GetLayoutBounds(param);
            }

            // Zero or negative width stretches to the right edge of the page: page width 600 with
            // X 50 gives 550, and an X beyond the page width throws.
            if (m_currentBounds.Width <= 0f)
            {
                float width = m_currentPageSize.Width - m_currentBounds.X;

                if (width < 0f)
                {
                    throw new PdfTableException(PdfNamedAction.b("", 18));
                }

                m_currentBounds.Width = width;
            }

            param.Bounds = m_currentBounds;

            PdfTableStyle style = Table.Style;

            m_cellSpacing = style.CellSpacing;

            // When headers come from the data rows, the first HeaderRowCount rows are the header,
            // so body layout starts after them.
            int startRow = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;

            m_columnWidths = GetColumnWidths(param.Bounds);

            bool firstPage = true;

            // Page loop. The begin-page event may cancel, or change the bounds and start row. If
            // the very first page is canceled, state stays null, the short-circuit skips
            // state.IsFinished, and GetLayoutResult falls back to the current page with empty
            // bounds.
            while (true)
            {
                bool cancel = RaiseBeginPageLayout(m_currentPage, ref m_currentBounds, ref startRow);

                if (!cancel)
                {
                    state = LayoutOnPage(startRow, param, firstPage);
                    LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
                    cancel = (endArgs != null) ? endArgs.Cancel : false;
                }

                if (cancel || state.IsFinished)
                {
                    break;
                }

                // Moves to the next page. LastRowIndex is either the next unstarted row or the row
                // still holding a remainder, so the new page resumes exactly there.
                m_currentPage = GetNewPage(m_currentPage);
                m_currentPageSize = (m_currentPage != null) ? m_currentPage.GetClientSize() : m_canvas.ClientSize;
                firstPage = false;
                startRow = state.LastRowIndex;
                m_currentBounds = GetLayoutBounds(param);

                // Zero-height bounds restart at the top of the new page; LayoutOnPage then fills
                // the height from the page height.
                if (m_currentBounds.Height == 0f)
                {
                    m_currentBounds.Y = 0f;
                }
            }

            result = GetLayoutResult(state);

            return result;
        }

        private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout layout)
        {
            // A null layout yields null, a table format is used as is, and any other layout is
            // wrapped in a new PdfTableLayoutFormat.
            PdfTableLayoutFormat format = layout as PdfTableLayoutFormat;

            if (layout != null && format == null)
            {
                format = new PdfTableLayoutFormat(layout);
            }

            return format;
        }

        private PdfTableLayoutResult GetLayoutResult(LayoutState state)
        {
            // A null state, seen when the first page was canceled, gives the current page, empty
            // bounds and row 0.
            PdfPageBase page = (state != null) ? state.Page : m_currentPage;
            RectangleF bounds = (state != null) ? state.Bounds : RectangleF.Empty;

            return new PdfTableLayoutResult(page, bounds, (state != null) ? state.LastRowIndex : 0, m_lastResults);
        }

        private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
        {
            int rowIndex = startRow;
            RectangleF bounds = m_currentBounds;

            // Zero height means "down to the bottom of the page", and this applies only when a
            // page exists; canvas-only layout keeps height 0, which MeasureRow treats as
            // unlimited.
            if (bounds.Height == 0f && m_currentPage != null)
            {
                bounds.Height = m_currentPageSize.Height - bounds.Y;
            }

            // Unshrunk bounds are kept so that the reported bounds and the outer border include
            // the border pen itself.
            RectangleF startBounds = bounds;
            PdfTableStyle style = Table.Style;
            PdfPen borderPen = style.BorderPen;

            if (borderPen != null)
            {
                bounds = ShrinkBounds(bounds, borderPen, style.BorderOverlapStyle);
            }

            // Reserves one trailing cell spacing; each row then adds one spacing before itself, so
            // n rows use n+1 spacings.
            bounds.Height -= m_cellSpacing;
            bounds.Width -= m_cellSpacing;

            float rowHeight = 0f;
            LayoutState state = new LayoutState();
            bool noProgress = false;

            // The header is drawn on the first page, and on later pages only when RepeatHeader is
            // set.
            bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
            bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
            int headerRowCount = style.HeaderRowCount;

            // Row-sourced headers are drawn by laying out rows 0..HeaderRowCount-1 first; a
            // HeaderRowCount of 0 means there is no header to draw.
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

            // The pending remainder is set aside so that header rows are fetched fresh; it is
            // restored once the header is done.
            string[] savedRemainder = m_remainder;

            if (drawHeader)
            {
                m_remainder = null;
            }

            PdfCanvas canvas = (m_currentPage != null) ? m_currentPage.Canvas : m_canvas;

            while (true)
            {
                string[] row;

                // Column-sourced header: it uses row index -1 and takes its row from Table.bix().
                // A null row means there is no header, so layout continues straight with the body.
                if (drawHeader && headerFromColumns)
                {
                    rowIndex = -1;
                    row = Table.bix();

                    if (row == null)
                    {
                        drawHeader = false;
                        rowIndex = startRow;
                        m_remainder = savedRemainder;
                        continue;
                    }

                    row = TrimColumns(row);
                }
                else
                {
                    row = GetRow(rowIndex, param);
                }

                // A null row means the rows are exhausted, so the table is finished.
                bool stop = row == null;

                if (row == null)
                {
                    state.IsFinished = true;
                }
                else
                {
                    bounds.Y += m_cellSpacing;
                    bounds.Height -= m_cellSpacing;

                    // LayoutRow draws the row and returns true when the row left a remainder or
                    // the page is full; its out flag carries the end-row event's cancel.
                    bool rowResult = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);

                    bounds.Y += rowHeight;
                    bounds.Height -= rowHeight;

                    stop |= rowResult;
                    // A zero-height row at the page's start row, or inside the header, means
                    // nothing fits even on a fresh page; the loop stops and the exception below is
                    // thrown, instead of creating pages endlessly.
                    noProgress |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
                    stop |= noProgress;
                }

                if (stop)
                {
                    break;
                }

                // A column header ends after its single row; a row-sourced header ends once
                // rowIndex reaches HeaderRowCount. Either way, layout returns to startRow and the
                // saved remainder.
                if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    m_remainder = savedRemainder;
                }
            }

            // Adds the closing spacing reserved at the top, but only when the last row took space.
            if (rowHeight > 0f)
            {
                bounds.Y += m_cellSpacing;
            }

            if (borderPen != null)
            {
                bounds.Y += borderPen.Width;
            }

            state.Page = m_currentPage;
            state.StartRowIndex = startRow;
            // The row index after LayoutRow points at the next unstarted row, or at the row that
            // still has a remainder.
            state.LastRowIndex = rowIndex;
            state.Bounds = startBounds;
            // Height runs from the original top to the current Y: starting at Y 100 and ending at
            // Y 340 gives 240.
            state.Bounds.Height = bounds.Y - startBounds.Y;

            RectangleF borderBounds = state.Bounds;

            if (borderPen != null)
            {
                // The outer border is always drawn with overlap geometry; with the Overlap style,
                // half a pen is first trimmed from the bottom.
                if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                {
                    borderBounds.Height -= borderPen.Width / 2f;
                }

                borderBounds = ShrinkBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

                // The outer border is drawn only when its bottom lies above the page bottom, and
                // the pen's alpha is applied as canvas transparency.
                if (borderBounds.Bottom < m_currentPageSize.Height)
                {
                    float alpha = borderPen.Color.A / 255f;

                    canvas.Save();
                    canvas.SetTransparency(alpha);
                    canvas.DrawRectangle(borderPen, borderBounds);
                    canvas.Restore();
                }
            }

            // With no format, or a OnePage layout, the table counts as finished after this page
            // and any rows left over are not laid out.
            bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
            state.IsFinished |= onePage;

            // Throws when no progress was made, or when a header row left a remainder, meaning the
            // header would have to split across pages.
            if (noProgress || (m_remainder != null && drawHeader))
            {
                throw new PdfTableException(PdfNamedAction.b("", 1));
            }

            return state;
        }

        private string[] TrimColumns(string[] row)
        {
            string[] result = row;

            // Copies the inclusive column range: 2..4 copies 3 entries starting at index 2. The
            // copy is skipped only when both indexes are 0.
            if (row != null && (m_startColumn != 0 || m_endColumn != 0))
            {
                int count = m_endColumn - m_startColumn + 1;

                result = new string[count];
                Array.Copy(row, m_startColumn, result, 0, count);
            }

            return result;
        }

        private static RectangleF ShrinkBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
        {
            // A null pen returns the bounds unchanged.
            if (pen != null)
            {
                float width = pen.Width;

                // Overlap insets half a pen on each side. With pen 2, bounds (0,0,100,50) become
                // (1,1,98,48), while Inside gives (2,2,96,46); any other style throws.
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
                    throw new ArgumentException(PdfNamedAction.b("", 6));
                }
            }

            return bounds;
        }

        private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
        {
            int columnCount = m_columnWidths.Length;
            PdfStringLayoutResult[] results = null;
            bool isHeaderStyle;
            // The style is chosen before the begin-row event so that a handler can swap it.
            PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
            BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
            bool skipRow = false;

            m_columnSpanMap = null;
            height = 0f;

            if (rowArgs != null)
            {
                cancel = rowArgs.Cancel;
                skipRow = rowArgs.Skip;
                m_columnSpanMap = rowArgs.ColumnSpanMap;
                cellStyle = rowArgs.CellStyle;
                // Expands the handler's span map so that covered columns become -1, and rejects
                // negative spans.
                ValidateColumnSpanMap();
                height = Math.Max(rowArgs.MinimalHeight, height);
            }
            else
            {
                cancel = false;
            }

            if (!cancel)
            {
                // A zero or negative measured height overrides the event's minimal height; it
                // signals that the row was pushed to the next page or has no room.
                float measuredHeight = MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);

                if (measuredHeight > 0f)
                {
                    height = Math.Max(measuredHeight, height);
                }
                else
                {
                    height = measuredHeight;
                }

                m_lastResults = results;
            }

            // Nothing is drawn here. The method returns true, ending the page, when a remainder
            // exists, when the results are null because the row was canceled, or when Y is at or
            // below the page bottom.
            if (height <= 0f || cancel)
            {
                bool finished = HasRemainder(results);
                finished |= m_currentPageSize.Height - bounds.Y <= 0f;
                return finished;
            }

            bounds.Height = height;
            float bottom = bounds.Y + bounds.Height;

            // A row whose bottom is past the page bottom is not drawn and rowIndex is left
            // unchanged, so the same row is retried on the next page.
            if (bottom > m_currentPageSize.Height && m_currentPage != null)
            {
                return true;
            }

            bool hasRemainder = false;
            RectangleF cellBounds = bounds;
            PdfCanvas canvas = (m_currentPage != null) ? m_currentPage.Canvas : m_canvas;
            int skippedCells = 0;

            // A skipped row draws nothing, but because hasRemainder stays false, the row index
            // still advances below.
            if (skipRow)
            {
                height = 0f;
            }
            else
            {
                for (int column = 0; column < columnCount; column++)
                {
                    // GetCellWidth also marks the columns a cell covers as -1, so later iterations
                    // of this loop see those columns as spanned.
                    cellBounds.Width = GetCellWidth(column);

                    // Spanned columns advance no X and raise no cell events, because their width
                    // is already included in the spanning cell.
                    bool spanned = m_columnSpanMap != null && m_columnSpanMap[column] < 0;
                    string text = row[column];
                    bool skipCell = false;

                    if (!spanned)
                    {
                        cellBounds.X += m_cellSpacing;

                        BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);

                        if (cellArgs != null)
                        {
                            skipCell = cellArgs.Skip;
                        }

                        if (skipCell)
                        {
                            skippedCells++;
                        }
                    }

                    PdfStringLayoutResult result = results[column];

                    if (!skipCell)
                    {
                        bool ignoreColumnFormat = (rowArgs != null) ? rowArgs.IgnoreColumnFormat : false;

                        if (isHeader && isHeaderStyle)
                        {
                            ignoreColumnFormat = true;
                        }

                        result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                    }

                    if (!spanned)
                    {
                        RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
                    }

                    // Each cell's remainder is written back into the row array, which may be
                    // m_remainder itself, so the next page continues each cell from where it
                    // stopped.
                    string remainder = result.Remainder;

                    if (remainder != null && remainder != string.Empty)
                    {
                        hasRemainder = true;
                    }

                    row[column] = remainder;

                    if (!spanned)
                    {
                        cellBounds.X += cellBounds.Width;
                    }
                }
            }

            // When every cell is skipped, the row takes no height, so Y does not move.
            if (skippedCells == columnCount)
            {
                height = 0f;
            }

            // Any remainder keeps the row index and the whole row for the next page; otherwise
            // layout moves to the next row.
            if (hasRemainder)
            {
                m_remainder = row;
            }
            else
            {
                m_remainder = null;
                rowIndex = rowIndex + 1;
            }

            // The end-row event's cancel is returned through the out flag, and LayoutOnPage stops
            // the page when it is set.
            cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);

            return hasRemainder;
        }

        private void ValidateColumnSpanMap()
        {
            if (m_columnSpanMap == null)
            {
                return;
            }

            int count = m_columnSpanMap.Length;
            int column = 0;

            while (column < count)
            {
                int span = m_columnSpanMap[column];

                // A span above 1 marks the following span-1 entries as -1, cut off at the map's
                // end: [1,3,0,0,1] becomes [1,3,-1,-1,1]. Values 0 and 1 are normal cells, and a
                // negative value placed by the caller throws.
                if (span > 1)
                {
                    int end = span + column;

                    column++;

                    while (column < end && column < count)
                    {
                        m_columnSpanMap[column] = -1;
                        column++;
                    }
                }
                else
                {
                    if (span < 0)
                    {
                        throw new PdfTableException(PdfNamedAction.b("", 19));
                    }

                    column++;
                }
            }
        }

        private bool HasRemainder(PdfStringLayoutResult[] results)
        {
            // Null results come from a canceled row and count as having a remainder, which ends
            // the page.
            if (results == null)
            {
                return true;
            }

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

        private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
        {
            int columnCount = row.Length;
            float height = 0f;

            // The available height is the smaller of the room left on the page and the bounds
            // height; with no page it stays 0.
            if (m_currentPage != null)
            {
                height = Math.Min(m_currentPageSize.Height - bounds.Y, bounds.Height);
            }

            // Column 0's width is only a starting value; the width is reset for each column below.
            SizeF cellSize = new SizeF(m_columnWidths[0], height);
            float borderWidth = cellStyle.BorderPen.Width;
            float padding = Table.Style.CellPadding;
            bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;

            height = 0f;
            // Border and padding are removed from the cell size. Overlap removes one pen width and
            // other styles remove two, and padding is removed from both sides.
            cellSize.Height = AdjustSize(cellSize.Height, borderWidth, overlap);

            if (padding > 0f)
            {
                cellSize.Height = AdjustSize(cellSize.Height, padding, false);
            }

            results = new PdfStringLayoutResult[columnCount];
            PdfColumnCollection columns = Table.Columns;

            for (int column = 0; column < columnCount; column++)
            {
                PdfStringLayoutResult result;

                // Columns covered by a span get an empty, zero-size result.
                if (m_columnSpanMap != null && m_columnSpanMap[column] < 0)
                {
                    result = new PdfStringLayoutResult();
                    result.atgh = SizeF.Empty;
                }
                else
                {
                    string text = row[column];

                    cellSize.Width = GetCellWidth(column);
                    cellSize.Width = AdjustSize(cellSize.Width, borderWidth, overlap);

                    if (padding > 0f)
                    {
                        cellSize.Width = AdjustSize(cellSize.Width, padding, false);
                    }

                    if (text == null)
                    {
                        text = string.Empty;
                    }

                    PdfStringLayouter layouter = new PdfStringLayouter();
                    // Measuring always prefers the column's string format, falling back to the
                    // cell style's format.
                    PdfStringFormat format = columns[column].StringFormat;

                    if (format == null)
                    {
                        format = cellStyle.StringFormat;
                    }

                    result = layouter.Layout(text, cellStyle.Font, format, cellSize);

                    // When the table may not cross pages, any overflow pushes the row to the next
                    // page; otherwise a row is pushed only when the break type is FitElement.
                    bool moveToNextPage = (param.Format != null) ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                    string remainder = result.Remainder;

                    if (!Table.AllowCrossPages)
                    {
                        moveToNextPage = !string.IsNullOrEmpty(remainder);
                    }
                    else
                    {
                        moveToNextPage &= !string.IsNullOrEmpty(remainder);
                    }

                    // The first time a row is pushed, every result is reset to its full text with
                    // zero size and height 0 is returned. m_lastMeasuredRow then makes the next
                    // attempt split the row instead.
                    if (moveToNextPage && m_lastMeasuredRow != rowIndex)
                    {
                        ResetResults(results, columnCount, row);
                        m_lastMeasuredRow = rowIndex;
                        height = 0f;
                        break;
                    }

                    // With no room left on the page, the cell's whole text is stored in atgg with
                    // an empty size, and the row height is not raised.
                    if (cellSize.Height <= 0f && m_currentPage != null)
                    {
                        result = new PdfStringLayoutResult();
                        result.atgg = text;
                        result.atgh = SizeF.Empty;
                    }
                    else
                    {
                        SizeF actualSize = result.ActualSize;
                        height = Math.Max(actualSize.Height, height);
                    }
                }

                results[column] = result;
            }

            // Adds back the padding and border, since a negative amount enlarges. With text height
            // 20, Inside style, pen 1 and padding 2: 20 + 4 = 24, then 24 + 2 = 26.
            if (height > 0f)
            {
                if (m_currentPage != null)
                {
                    height = Math.Min(bounds.Height, height);
                }

                if (padding > 0f)
                {
                    height = AdjustSize(height, -padding, false);
                }

                height = AdjustSize(height, -borderWidth, overlap);
            }

            return height;
        }

        private void ResetResults(PdfStringLayoutResult[] results, int count, string[] row)
        {
            // Every column receives its full text with an empty size, covered columns included.
            for (int i = 0; i < count; i++)
            {
                PdfStringLayoutResult result = new PdfStringLayoutResult();

                result.atgg = row[i];
                result.atgh = SizeF.Empty;
                results[i] = result;
            }
        }

        private float GetCellWidth(int column)
        {
            float width = m_columnWidths[column];

            // Spans apply only when the map matches the width count. Widths 100, 80 and 60 with
            // span 3 and spacing 2 give 100 + 82 + 62 = 244, and the covered columns are marked
            // -1.
            if (m_columnSpanMap != null && m_columnSpanMap.Length == m_columnWidths.Length)
            {
                int span = m_columnSpanMap[column];

                if (span > 1)
                {
                    int count = m_columnSpanMap.Length;
                    int end = span + column;
                    float spacing = Table.Style.CellSpacing;

                    for (int i = column + 1; i < end && i < count; i++)
                    {
                        width += m_columnWidths[i] + spacing;
                        m_columnSpanMap[i] = -1;
                    }
                }
            }

            return width;
        }

        private static float AdjustSize(float value, float amount, bool overlap)
        {
            // Overlap subtracts the amount once and other styles subtract it twice; the result is
            // clamped at 0, so AdjustSize(3, 2, false) gives 0.
            if (overlap)
            {
                value -= amount;
            }
            else
            {
                value -= amount * 2f;
            }

            if (value < 0f)
            {
                value = 0f;
            }

            return value;
        }

        private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
        {
            PdfCanvas canvas = (m_currentPage != null) ? m_currentPage.Canvas : m_canvas;
            bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            float padding = Table.Style.CellPadding;
            PdfPen borderPen = cellStyle.BorderPen;
            PdfBrush background = cellStyle.BackgroundBrush;

            // A column covered by a span draws nothing and returns an empty result.
            if (m_columnSpanMap != null && m_columnSpanMap[column] == -1)
            {
                return new PdfStringLayoutResult();
            }

            // Without overlap, the cell is inset by half a pen before fill and stroke, so that the
            // border stays inside the cell.
            if (!overlap)
            {
                bounds = ShrinkBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
            }

            if (background != null)
            {
                float alpha = GetBrushAlpha(background);

                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle((PdfPen)null, background, bounds);
                canvas.Restore();
            }

            if (borderPen != null)
            {
                float alpha = borderPen.Color.A / 255f;

                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
                canvas.Restore();
            }

            // The text area is inset from the border and then by the padding on all four sides.
            bounds = ShrinkBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

            if (padding > 0f)
            {
                bounds.X += padding;
                bounds.Y += padding;
                bounds.Width -= padding * 2f;
                bounds.Height -= padding * 2f;
            }

            // An empty result still gets its background and border drawn, but no text.
            if (result.Empty)
            {
                return result;
            }

            PdfColumn tableColumn = Table.Columns[column];
            // Header rows drawn with the header style ignore the column format, as does a row
            // whose begin-row event set IgnoreColumnFormat.
            PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : tableColumn.StringFormat;

            if (format == null)
            {
                format = cellStyle.StringFormat;
            }

            RectangleF textBounds = bounds;
            // The rectangle from canvas.asya supplies X and Width, or Y and Height, when the text
            // area has shrunk to zero or less.
            RectangleF fittedBounds = canvas.asya(result.ActualSize, textBounds.X, textBounds.Y, format);

            if (textBounds.Width <= 0f)
            {
                textBounds.X = fittedBounds.X;
                textBounds.Width = fittedBounds.Width;
            }

            if (textBounds.Height <= 0f)
            {
                textBounds.Y = fittedBounds.Y;
                textBounds.Height = fittedBounds.Height;
            }

            canvas.asya(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);

            return result;
        }

        private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
        {
            PdfCellStyle cellStyle = null;
            PdfTableStyle style = Table.Style;

            isHeaderStyle = false;

            // Header rows use the header style; body rows alternate by index parity, so row 3 gets
            // AlternateStyle and row 4 gets DefaultStyle. A missing style falls back to
            // DefaultStyle and clears the header flag.
            if (isHeader)
            {
                cellStyle = style.HeaderStyle;
                isHeaderStyle = true;
            }
            else
            {
                if ((rowIndex & 1) > 0)
                {
                    cellStyle = style.AlternateStyle;
                }
                else
                {
                    cellStyle = style.DefaultStyle;
                }
            }

            if (cellStyle == null)
            {
                cellStyle = style.DefaultStyle;
                isHeaderStyle = false;
            }

            return cellStyle;
        }

        private float[] GetColumnWidths(RectangleF bounds)
        {
            int count = m_endColumn - m_startColumn + 1;
            PdfTableStyle style = Table.Style;
            PdfPen borderPen = style.BorderPen;
            float borderWidth = (borderPen != null) ? borderPen.Width : 0f;

            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            {
                borderWidth *= 2f;
            }

            // One spacing is subtracted per gap, including the outer ones. A width of 500 with 3
            // columns, spacing 2 and an Inside pen of 1 gives 500 - 8 - 2 = 490, which Columns.bkl
            // turns into widths for the range.
            float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
            float[] widths = Table.Columns.bkl(width, m_startColumn, m_endColumn);

            return widths;
        }

        private string[] GetRow(int rowIndex, PdfLayoutParams param)
        {
            // A pending remainder takes precedence, so a split row is finished before any new row
            // is fetched.
            if (m_remainder != null)
            {
                return m_remainder;
            }

            string[] row = Table.biw(ref rowIndex);
            row = TrimColumns(row);

            return row;
        }

        private float GetBrushAlpha(PdfBrush brush)
        {
            // Solid brushes use their color's alpha. Gradients use the start color's alpha, then
            // the end color's, and finally the first interpolation color's alpha. Any other brush
            // is opaque.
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
                PdfRGBColor startColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
                PdfRGBColor endColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
                PdfRGBColor[] colors = gradientBrush.LinearColors;

                if (colors != null)
                {
                    startColor = colors[0];
                    endColor = colors[1];
                }

                bool useBlend = startColor.IsEmpty && endColor.IsEmpty;

                if (!useBlend)
                {
                    if (startColor.A != 0)
                    {
                        alpha = startColor.A / 255f;
                    }
                    else if (endColor.A != 0)
                    {
                        alpha = endColor.A / 255f;
                    }
                    else
                    {
                        useBlend = true;
                    }
                }

                if (useBlend)
                {
                    PdfColorBlend blend = gradientBrush.InterpolationColors;
                    PdfRGBColor blendColor = blend.Colors[0];
                    alpha = blendColor.A / 255f;
                }
            }

            return alpha;
        }

        private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
        {
            bool cancel = false;

            // A handler can replace the bounds and the start row through the args, and LayoutTable
            // uses them for this page.
            if (LayoutWidget().RaiseBeginPageLayout)
            {
                LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);

                LayoutWidget().bjq(args);
                cancel = args.Cancel;
                bounds = args.Bounds;
                startRow = args.StartRowIndex;
            }

            return cancel;
        }

        private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
        {
            LightTableEndPageLayoutEventArgs args = null;

            if (LayoutWidget().RaiseEndPageLayout)
            {
                PdfTableLayoutResult result = GetLayoutResult(state);
                int lastRow = state.LastRowIndex;

                // When the row is complete, LastRowIndex already points past it, so one is
                // subtracted: rows 0..9 done with LastRowIndex 10 reports 9.
                if (m_remainder == null)
                {
                    lastRow--;
                }

                args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, lastRow);

                LayoutWidget().bjq(args);
            }

            return args;
        }

        private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
        {
            // Returns null when the table does not raise this event, and callers treat null as "no
            // handler".
            BeginRowLayoutEventArgs args = null;

            if (Table.RaiseBeginRowLayout)
            {
                args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);

                Table.biw(args);
            }

            return args;
        }

        private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
        {
            bool cancel = false;

            if (Table.RaiseEndRowLayout)
            {
                EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);

                Table.biw(args);
                cancel = args.Cancel;
            }

            return cancel;
        }

        private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string text)
        {
            BeginCellLayoutEventArgs args = null;

            if (Table.RaiseBeginCellLayout)
            {
                args = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, text);

                Table.biw(args);
            }

            return args;
        }

        private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string text)
        {
            if (Table.RaiseEndCellLayout)
            {
                EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, text);

                Table.biw(args);
            }
        }

        /// <summary>
        /// Outcome of laying out one page. LastRowIndex is where the next page resumes, and
        /// IsFinished ends the page loop.
        /// </summary>
        private class LayoutState
        {
            public PdfPageBase Page;
            public RectangleF Bounds;
            public bool IsFinished;
            public int StartRowIndex;
            public int LastRowIndex;
        }
    }
}
