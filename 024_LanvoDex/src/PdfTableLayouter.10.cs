/*
 * Lays out a table's text cells row by row onto one or more pages, or onto a single canvas, and
 * draws cell backgrounds, borders, text and the outer table border. LayoutCore runs a page loop:
 * it calls LayoutOnPage, which fetches each row's strings through GetRowCells, then LayoutRow
 * measures them with MeasureRow and draws them with DrawCell. Text that does not fit is kept in
 * m_currentCells, and the next page resumes that same row before fetching new ones. Column range,
 * widths, bounds and span map are held in fields, so every method depends on LayoutCore having set
 * them first. Begin/end events for pages, rows and cells let handlers cancel, skip, restyle or set
 * column spans.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// The PdfTableLayouter class represents functionality that knows how
/// to layout a table into a specified canvas or page.
/// </summary>
internal class PdfTableLayouter : GridLayouterBase
{
    #region Private members

    // Cells of the current row that still have text left to draw.
    private string[] m_currentCells;

    // Layout results of the last measured row.
    private PdfStringLayoutResult[] m_lastCells;

    /// <summary>
    /// Widths of the selected columns only, indexed from zero, computed once per layout from the
    /// table bounds.
    /// </summary>
    private float[] m_widths;
    /// <summary>
    /// Page being filled; null when drawing onto a bare canvas, which turns off every page-height
    /// limit below.
    /// </summary>
    private PdfPageBase m_currentPage;
    private SizeF m_clientSize;
    private PdfCanvas m_canvas;
    private RectangleF m_bounds;
    /// <summary>
    /// Gap inserted before each cell horizontally and before each row vertically.
    /// </summary>
    private float m_cellSpacing;
    /// <summary>
    /// Per-row column span map from the row handler; a value above 1 spans that many columns, and
    /// -1 marks a column covered by an earlier span.
    /// </summary>
    private int[] m_spanMap;
    /// <summary>
    /// Row most recently pushed whole to the next page, so the same row is pushed only once and is
    /// split if it still does not fit.
    /// </summary>
    private int m_lastMeasuredRow;
    /// <summary>
    /// Inclusive range of table columns to lay out, taken from the layout format.
    /// </summary>
    private int m_fromColumn;
    private int m_toColumn;

    #endregion

    #region Constructors

    internal PdfTableLayouter(PdfTable table)
        : base(table)
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Gets the table being laid out.
    /// </summary>
    public PdfTable GetTable()
    {
        // Returns null when the element is not a PdfTable, because of the as cast.
        return Element as PdfTable;
    }

    /// <summary>
    /// Draws the table at the specified coordinates to a page or a page's canvas.
    /// </summary>
    /// <param name="canvas">The canvas to draw the table on.</param>
    /// <param name="location">The coordinates of the table.</param>
    public void DrawAtPoint(PdfCanvas canvas, PointF location)
    {
        // An empty size makes LayoutCore fill the width from the client area, and a zero height
        // lets the table run to the page bottom or stay unbounded on a canvas.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    /// <summary>
    /// Draws the table into the specified rectangle of a page or a page's canvas.
    /// </summary>
    /// <param name="canvas">The canvas to draw the table on.</param>
    /// <param name="bounds">The bounds of the drawing area.</param>
    public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null) throw new ArgumentNullException("canvas");

        // No page is set on these parameters, so the layout draws on m_canvas and takes its client
        // size from the canvas.
        PdfLayoutParams lp = new PdfLayoutParams();
        lp.Bounds = bounds;
        m_canvas = canvas;

        Layout(lp);
    }

    #endregion

    #region Layout

    /// <summary>
    /// Paginates the table on the specified graphics context, the specified
    /// page, and using the specified format information.
    /// </summary>
    /// <param name="param">The layout parameters.</param>
    /// <returns>The result of the table layout operation.</returns>
    protected override PdfLayoutResult LayoutCore(PdfLayoutParams param)
    {
        if (param == null) throw new ArgumentNullException("param");

        // A plain text layout is wrapped into a table format, and null stays null, so the column
        // range below keeps its field values.
        PdfTableLayoutFormat format = AsFormat(param.Format);

        // Setup the top-level column indexes if these were not set into the
        // table layout format.
        if (format != null)
        {
            m_fromColumn = format.StartColumnIndex;
            m_toColumn = format.EndColumnIndex;
        }
        // An end index of 0 counts as unset and is widened to the last column; for a 5-column
        // table it becomes 4.
        if (m_toColumn == 0)
        {
            m_toColumn = GetTable().Columns.Count - 1;
        }
        if (m_toColumn < m_fromColumn)
        {
            throw new PdfTableException("PdfTableLayoutFormat.EndColumnIndex must not be less than PdfTableLayoutFormat.StartColumnIndex");
        }
        int columnCount = GetTable().Columns.Count;
        if (m_fromColumn < 0 ||
            m_fromColumn >= columnCount ||
            m_toColumn >= columnCount ||
            m_toColumn - m_fromColumn > columnCount)
        {
            throw new PdfTableException("PdfTableLayoutFormat.StartColumnIndex and PdfTableLayoutFormat.EndColumnIndex must be within the bounds of the table");
        }

        // -2 differs from every row index in use (-1 is the caption header, data rows start at 0),
        // so no row counts as already pushed to the next page.
        m_lastMeasuredRow = -2;
        m_currentCells = null;
        m_lastCells = null;
        m_currentPage = param.Page;
        // Without a page the canvas size is used, so DrawInBounds must have set m_canvas before
        // this point.
        m_clientSize = m_currentPage != null ? m_currentPage.GetClientSize() : m_canvas.ClientSize;
        m_bounds = param.Bounds;

        PdfTableLayoutResult result = null;
        RowLayoutState state = null;

        // Get the effective layout bounds as the paginate bounds if required.
        if (format != null && param.Format.UsePaginateBounds)
        {
            m_bounds = GetBounds(param);
        }

        //  Handle Width
        if (m_bounds.Width <= 0)
        {
            // A missing width spans from X to the right edge; with client width 600 and X 50, the
            // width becomes 550.
            float width = m_clientSize.Width - m_bounds.X;
            if (width < 0) throw new PdfTableException("Cannot set bounds on table, X is too far into the clientRectangle?");
            m_bounds.Width = width;
        }
        // Written back so GetColumnWidths and later page bounds see the completed width.
        param.Bounds = m_bounds;

        PdfTableStyle style = GetTable().Style;
        m_cellSpacing = style.CellSpacing;

        // Header rows taken from the data source are laid out separately.
        int startRow = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;

        // Widths are computed once from the first page's bounds and reused on every page.
        m_widths = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        while (true)
        {
            // A begin-page handler may move the bounds, change the start row or cancel the layout.
            bool cancel = OnBeginPage(m_currentPage, ref m_bounds, ref startRow);
            LightTableEndPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(startRow, param, firstPage);
                endArgs = OnEndPage(state);
                cancel = endArgs != null ? endArgs.Cancel : false;
            }

            // The loop ends when a handler cancels or the page reports that all rows are done or
            // that only one page is allowed.
            if (cancel || state.Finished)
            {
                result = GetLayoutResult(state);
                break;
            }

            // Continue on the next page.
            m_currentPage = GetNextPage(m_currentPage);
            m_clientSize = m_currentPage != null ? m_currentPage.GetClientSize() : m_canvas.ClientSize;
            firstPage = false;
            // EndRowIndex is the first row not finished, so a row split across pages is resumed
            // and its leftover text in m_currentCells is drawn first.
            startRow = state.EndRowIndex;
            m_bounds = GetBounds(param);

            // A zero-height bound on a continuation page restarts at the top, and LayoutOnPage
            // then extends the height to the page bottom.
            if (m_bounds.Height == 0)
            {
                m_bounds.Y = 0;
            }
        }

        return result;
    }

    // Compute the TableLayoutFormat to use.
    private PdfTableLayoutFormat AsFormat(PdfTextLayout format)
    {
        // Returns the format itself when it already is a table format, otherwise a table format
        // built from it.
        PdfTableLayoutFormat layoutFormat = format as PdfTableLayoutFormat;
        if (layoutFormat == null && format != null)
        {
            layoutFormat = new PdfTableLayoutFormat(format);
        }
        return layoutFormat;
    }

    // Create a layout result from the current state.
    private PdfTableLayoutResult GetLayoutResult(RowLayoutState info)
    {
        // A missing state falls back to the current page and an empty rectangle.
        PdfPageBase page = info != null ? info.Page : m_currentPage;
        RectangleF bounds = info != null ? info.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, bounds, info.EndRowIndex, m_lastCells);
    }

    // Lay out as many rows as fit onto the current page.
    private RowLayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int row = startRow;
        RectangleF cellArea = m_bounds;

        // A zero height on a page means "to the bottom of the page"; on a bare canvas it stays
        // zero and no vertical limit applies.
        if (cellArea.Height == 0 && m_currentPage != null)
        {
            cellArea.Height = m_clientSize.Height - cellArea.Y;
        }

        // Kept before the border and spacing are removed, so the reported bounds include the outer
        // border.
        RectangleF startBounds = cellArea;
        PdfTableStyle tableStyle = GetTable().Style;
        PdfPen borderPen = tableStyle.BorderPen;

        if (borderPen != null)
        {
            // The outer border takes room from the cell area: half the pen on each side for
            // Overlap, the full pen for Inside.
            cellArea = ApplyBorder(cellArea, borderPen, tableStyle.BorderOverlapStyle);
        }

        // Adjust the bounds of the cell area.
        cellArea.Height -= m_cellSpacing;
        cellArea.Width -= m_cellSpacing;

        float rowHeight = 0;
        RowLayoutState state = new RowLayoutState();
        bool noRoom = false;

        // Determine if the heading should be drawn on this page.
        bool drawHeader;
        if (!tableStyle.ShowHeader)
        {
            drawHeader = false;
        }
        else if (firstPage)
        {
            drawHeader = true;
        }
        else
        {
            drawHeader = tableStyle.RepeatHeader;
        }

        bool headerFromCaptions = tableStyle.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = tableStyle.HeaderRowCount;

        // When the header comes from the table's own rows, rows 0 to HeaderRowCount-1 are drawn
        // first and then the loop jumps to startRow; with no header rows there is nothing to
        // repeat.
        if (drawHeader && !headerFromCaptions)
        {
            if (headerRowCount > 0)
            {
                row = 0;
            }
            else
            {
                drawHeader = false;
            }
        }

        // Keep the unfinished cells of the data row aside while the header is drawn.
        string[] pendingCells = m_currentCells;
        // GetRowCells returns m_currentCells whenever it is set, so it must be cleared while the
        // header is drawn or the header would print the data row's leftovers.
        if (drawHeader)
        {
            m_currentCells = null;
        }

        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_canvas;

        while (true)
        {
            string[] cells;

            if (drawHeader && headerFromCaptions)
            {
                // -1 marks the caption row for events and styles, and StyleForRow picks the header
                // style because the header flag is passed.
                row = -1;
                cells = GetTable().GetColumnCaptions();

                // No captions means no header: the loop restores the data state and retries
                // without drawing anything.
                if (cells == null)
                {
                    drawHeader = false;
                    row = startRow;
                    m_currentCells = pendingCells;
                    continue;
                }

                cells = SelectColumns(cells);
            }
            else
            {
                cells = GetRowCells(row, param);
            }

            // A null row from the table means the data is used up, which marks the layout
            // finished.
            bool stop = cells == null;

            if (cells != null)
            {
                //  Handle Cell Spacing
                cellArea.Y += m_cellSpacing;
                cellArea.Height -= m_cellSpacing;

                bool unfinished = LayoutRow(param, ref row, cells, cellArea, out rowHeight, drawHeader, out stop);

                // The cursor moves even when the row stopped the page, so the returned bounds
                // reach to the last row's bottom.
                cellArea.Y += rowHeight;
                cellArea.Height -= rowHeight;
                stop |= unfinished;

                // A zero height on the page's first row or on a header row means nothing can fit,
                // which is raised as an exception after the border is drawn.
                noRoom |= rowHeight <= 0 && (startRow == row || drawHeader);
                stop |= noRoom;
            }
            else
            {
                state.Finished = true;
            }

            if (stop)
            {
                break;
            }

            // Switch from the header back to the data rows once the header is done.
            if (drawHeader && (headerFromCaptions || row >= headerRowCount))
            {
                drawHeader = false;
                row = startRow;
                m_currentCells = pendingCells;
            }
        }

        // Trailing spacing and the bottom border are added so the table bounds enclose them.
        if (rowHeight > 0)
        {
            cellArea.Y += m_cellSpacing;
        }
        if (borderPen != null)
        {
            cellArea.Y += borderPen.Width;
        }

        state.Page = m_currentPage;
        state.StartRowIndex = startRow;
        state.EndRowIndex = row;
        state.Bounds = startBounds;
        // The height is the distance the cursor moved from the top of the page area.
        state.Bounds.Height = cellArea.Y - startBounds.Y;

        // Draw the table border.
        RectangleF tableBounds = state.Bounds;

        if (borderPen != null)
        {
            // With Overlap the bottom edge is pulled up by half a pen so that, after ApplyBorder
            // shrinks the rectangle by half a pen, the stroke centres on the table edge.
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                tableBounds.Height -= borderPen.Width / 2f;
            }
            tableBounds = ApplyBorder(tableBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The border is drawn only when its bottom is above the client height, with the canvas
        // transparency set from the pen's alpha and restored afterwards.
        if (borderPen != null && tableBounds.Bottom < m_clientSize.Height)
        {
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, tableBounds);
            canvas.Restore();
        }

        // Without a format, or with one-page layout, the table ends after this page even if rows
        // remain.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;

        // Also fails when a header row was left with text that did not fit, since the header is
        // never continued on a later page.
        if (noRoom || (m_currentCells != null && drawHeader))
        {
            throw new PdfTableException("There is not enough space to lay out the table.");
        }

        return state;
    }

    // Get the table string cells given the row index.
    private string[] SelectColumns(string[] strings)
    {
        string[] tableCells = strings;

        // Both indexes at 0 means no range was chosen, and the input array is returned as is.
        if (strings != null && (m_fromColumn != 0 || m_toColumn != 0))
        {
            // The range is inclusive: from 1 to 3 copies 3 strings starting at index 1.
            int length = m_toColumn - m_fromColumn + 1;
            tableCells = new string[length];
            Array.Copy(strings, m_fromColumn, tableCells, 0, length);
        }

        return tableCells;
    }

    // Shrink a rectangle by the width of the border.
    private static RectangleF ApplyBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
        {
            return bounds;
        }

        float width = pen.Width;

        // Overlap centres the pen on the edge, so each side loses half the width; a 2-point pen
        // moves X by 1 and cuts the width by 2.
        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float half = width / 2f;
            bounds.X += half;
            bounds.Y += half;
            bounds.Width -= width;
            bounds.Height -= width;
        }
        else
        {
            // Any style other than Overlap and Inside is rejected.
            if (overlapStyle != PdfBorderOverlapStyle.Inside)
            {
                throw new ArgumentException("Border overlap style " + overlapStyle.ToString() + " is not supported.");
            }

            // Inside keeps the whole stroke within the rectangle, so each side loses the full
            // width; a 2-point pen cuts the width by 4.
            float doubled = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= doubled;
            bounds.Height -= doubled;
        }

        return bounds;
    }

    // Lay out the table row and draw its cells.
    private bool LayoutRow(PdfLayoutParams param, ref int row, string[] cells, RectangleF bounds,
        out float height, bool isHeader, out bool cancel)
    {
        int columnCount = m_widths.Length;
        PdfStringLayoutResult[] results = null;
        bool useHeaderStyle;
        // The style is chosen before the row event so the handler sees it and may replace it.
        PdfCellStyle cellStyle = StyleForRow(row, isHeader, out useHeaderStyle);
        BeginRowLayoutEventArgs rowArgs = BeforeLayoutRow(row, cellStyle);
        bool skip = false;
        m_spanMap = null;
        height = 0;

        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skip = rowArgs.Skip;
            // The handler's span map is checked and normalised so covered columns read -1 before
            // measuring.
            m_spanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            ValidateSpanMap();
            height = Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float measured = MeasureRow(param, row, cells, bounds, out results, cellStyle);
            // The handler's minimal height applies only when measuring gave a positive height;
            // zero or less is kept so the row is treated as not fitting.
            height = measured > 0 ? Math.Max(measured, height) : measured;
            // Kept so the final layout result carries the last measured cells.
            m_lastCells = results;
        }

        // Nothing drawn: the row is unfinished when text remains (a cancelled row has no results
        // and counts as unfinished) or when the cursor is already at or below the page bottom.
        if (height <= 0 || cancel)
        {
            bool unfinished = HasRemainder(results);
            unfinished |= m_clientSize.Height - bounds.Y <= 0;
            return unfinished;
        }

        bounds.Height = height;

        // The row goes on the next page.
        if (bounds.Y + bounds.Height > m_clientSize.Height && m_currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_canvas;
        int skippedCells = 0;

        if (skip)
        {
            // A row skipped by the handler takes no height, but the code below still advances to
            // the next row.
            height = 0;
        }
        else
        {
            for (int i = 0; i < columnCount; i++)
            {
                cellBounds.Width = GetCellWidth(i);
                // Covered columns get no spacing, no cell events and no X advance, because the
                // spanning cell's width already includes them.
                bool spanned = m_spanMap != null && m_spanMap[i] < 0;
                string value = cells[i];
                bool skipCell = false;

                if (!spanned)
                {
                    cellBounds.X += m_cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = BeforeLayoutCell(canvas, row, i, cellBounds, value);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                }

                if (skipCell)
                {
                    skippedCells++;
                }

                // On the cell loop this relies on MeasureRow having filled every entry, which it
                // does for each column, including covered ones and rows pushed whole.
                PdfStringLayoutResult result = results[i];

                if (!skipCell && !result.Empty)
                {
                    // The row handler's IgnoreColumnFormat or a real header style makes DrawCell
                    // use the style's string format instead of the column's.
                    bool useStyleFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
                    if (isHeader && useHeaderStyle)
                    {
                        useStyleFormat = true;
                    }
                    result = DrawCell(result, cellBounds, row, i, cellStyle, useStyleFormat);
                }

                if (!spanned)
                {
                    AfterLayoutCell(canvas, row, i, cellBounds, value);
                }

                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // The cells array now holds only the leftover text per column, ready to be resumed
                // on the next page through m_currentCells.
                cells[i] = remainder;

                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When handlers skip every cell the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            height = 0;
        }

        if (hasRemainder)
        {
            // Any leftover text keeps the same row index so the next page continues it; otherwise
            // the row is finished and the index advances.
            m_currentCells = cells;
        }
        else
        {
            m_currentCells = null;
            row = row + 1;
        }

        // An end-row handler's cancel is passed back through the out parameter and stops the page
        // loop.
        cancel = AfterLayoutRow(row, !hasRemainder, bounds);
        return hasRemainder;
    }

    // Mark the cells covered by a column span.
    private void ValidateSpanMap()
    {
        if (m_spanMap == null)
        {
            return;
        }

        int count = m_spanMap.Length;
        int i = 0;

        while (i < count)
        {
            int span = m_spanMap[i];

            // A span of n marks the next n-1 entries as covered and jumps past them; [2,1,1]
            // becomes [2,-1,1]. A span running past the end is cut at the array length.
            if (span > 1)
            {
                int end = span + i;
                for (i++; i < end && i < count; i++)
                {
                    m_spanMap[i] = -1;
                }
            }
            else
            {
                // 0 and 1 both mean a single column; only negative values written by the caller
                // are rejected, since covered entries are jumped over.
                if (span < 0)
                {
                    throw new PdfTableException("Invalid column span value.");
                }
                i++;
            }
        }
    }

    // Check whether any cell has text left to draw.
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            // No results means the row was cancelled before measuring, which counts as unfinished.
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

    // Measure the cells of a row and return the row height.
    private float MeasureRow(PdfLayoutParams param, int row, string[] cells, RectangleF bounds,
        out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int columnCount = cells.Length;
        float height = 0;

        if (m_currentPage != null)
        {
            // On a page the text may use at most the room left on the page or the given height,
            // whichever is smaller.
            height = Math.Min(m_clientSize.Height - bounds.Y, bounds.Height);
        }

        SizeF size = new SizeF(m_widths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = GetTable().Style.CellPadding;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0;

        // With Overlap the border is taken once (half on each side), otherwise twice; padding is
        // always taken twice. Height 100, pen 1, Overlap, padding 2 gives 99 then 95.
        size.Height = Reduce(size.Height, borderWidth, overlap);
        if (padding > 0)
        {
            size.Height = Reduce(size.Height, padding, false);
        }

        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = GetTable().Columns;

        for (int i = 0; i < columnCount; i++)
        {
            PdfStringLayoutResult result;

            // Covered columns get an empty result, so they add no height and have no leftover
            // text.
            if (m_spanMap != null && m_spanMap[i] < 0)
            {
                result = new PdfStringLayoutResult();
                result.m_actualSize = SizeF.Empty;
            }
            else
            {
                string text = cells[i];
                size.Width = GetCellWidth(i);
                size.Width = Reduce(size.Width, borderWidth, overlap);
                if (padding > 0)
                {
                    size.Width = Reduce(size.Width, padding, false);
                }

                // A null cell lays out as nothing, while an empty string is measured as a space so
                // the row still gets one line's height.
                if (text == null)
                {
                    text = string.Empty;
                }
                else if (text.Equals(string.Empty))
                {
                    text = " ";
                }

                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's string format wins over the cell style's when both are set.
                PdfStringFormat stringFormat = columns[i].StringFormat;
                if (stringFormat == null)
                {
                    stringFormat = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, stringFormat, size);

                bool moveRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;

                // A table that may not cross pages pushes any row whose text does not fit;
                // otherwise only the FitElement break does.
                if (!GetTable().AllowCrossPages)
                {
                    moveRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveRow &= !string.IsNullOrEmpty(remainder);
                }

                // Move the whole row to the next page, but only once.
                if (moveRow && m_lastMeasuredRow != row)
                {
                    // Every cell keeps its whole text as remainder and the height becomes 0, so
                    // LayoutRow reports the row unfinished and it starts over on the next page.
                    FillUnmeasured(results, columnCount, cells);
                    m_lastMeasuredRow = row;
                    height = 0;
                    break;
                }

                // No vertical room on the page: the cell's whole text is carried forward and it
                // adds no height.
                if (size.Height <= 0 && m_currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.m_remainder = text;
                    result.m_actualSize = SizeF.Empty;
                }
                else
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
            }

            results[i] = result;
        }

        if (height > 0)
        {
            if (m_currentPage != null)
            {
                // The measured text height is capped to the available height, then padding and
                // border are added back through negative amounts; 95 with padding 2 and pen 1,
                // Overlap, gives 99 then 100.
                height = Math.Min(bounds.Height, height);
            }
            if (padding > 0)
            {
                height = Reduce(height, -padding, false);
            }
            height = Reduce(height, -borderWidth, overlap);
        }

        return height;
    }

    // Keep the whole text of every cell for the next page.
    private void FillUnmeasured(PdfStringLayoutResult[] results, int count, string[] cells)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.m_remainder = cells[i];
            result.m_actualSize = SizeF.Empty;
            results[i] = result;
        }
    }

    // Get the width of a cell including the columns it spans.
    private float GetCellWidth(int column)
    {
        float width = m_widths[column];

        // Spans apply only when the map covers exactly the selected columns.
        if (m_spanMap != null && m_spanMap.Length == m_widths.Length)
        {
            int span = m_spanMap[column];

            if (span > 1)
            {
                int count = m_spanMap.Length;
                int end = span + column;
                float cellSpacing = GetTable().Style.CellSpacing;

                // Each covered column adds its width plus one spacing; widths 50 and 60 with
                // spacing 2 and span 2 give 112. Covered columns are also marked -1 here.
                for (int i = column + 1; i < end && i < count; i++)
                {
                    width += m_widths[i] + cellSpacing;
                    m_spanMap[i] = -1;
                }
            }
        }

        return width;
    }

    // Reduce a size by a border or padding width.
    private static float Reduce(float value, float amount, bool single)
    {
        // With single set the amount is taken once, otherwise twice; the result never goes below
        // zero, and a negative amount adds.
        if (single)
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

    // Draw the background, border and text of a cell.
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int row, int column,
        PdfCellStyle cellStyle, bool useStyleFormat)
    {
        PdfCanvas canvas = m_currentPage != null ? m_currentPage.Canvas : m_canvas;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = GetTable().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

        // Cells covered by a span are drawn by the spanning cell.
        if (m_spanMap != null && m_spanMap[column] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // With Inside borders the cell rectangle is first pulled in by half a pen so the stroke
        // stays inside the cell.
        if (!overlap)
        {
            bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (backgroundBrush != null)
        {
            // The canvas transparency is set from the brush's alpha and restored afterwards, so it
            // does not leak into the text or later cells.
            float alpha = GetBrushAlpha(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(null, backgroundBrush, bounds);
            canvas.Restore();
        }

        if (borderPen != null)
        {
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, null, bounds);
            canvas.Restore();
        }

        // The text area always loses half a pen on each side, then the padding on each side.
        bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (padding > 0)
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

        PdfColumn tableColumn = GetTable().Columns[column];
        // The string format is the style's when useStyleFormat is set, otherwise the column's,
        // falling back to the style's when the column has none.
        PdfStringFormat stringFormat = useStyleFormat ? cellStyle.StringFormat : tableColumn.StringFormat;
        if (stringFormat == null)
        {
            stringFormat = cellStyle.StringFormat;
        }

        RectangleF textBounds = bounds;
        RectangleF layoutBounds = canvas.CheckCorrectLayoutRectangle(result.ActualSize, textBounds.X, textBounds.Y, stringFormat);

        // When border and padding leave no width or height, the rectangle the canvas computes from
        // the measured size and format is used for that axis.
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

        for (int i = 0; i < result.Lines.Length; i++)
        {
            // Each line's text is changed in place, so the returned result carries the processed
            // lines.
            result.Lines[i].Text = PdfFont.ProcessText(result.Lines[i].Text);
        }

        canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, stringFormat);

        return result;
    }

    // Return the style to use for a row.
    private PdfCellStyle StyleForRow(int row, bool header, out bool isHeaderStyle)
    {
        PdfTableStyle style = GetTable().Style;
        PdfCellStyle cellStyle;
        isHeaderStyle = false;

        // Header rows use the header style; other rows alternate by parity, so odd rows take the
        // alternate style.
        if (header)
        {
            cellStyle = style.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((row & 1) > 0)
        {
            cellStyle = style.AlternateStyle;
        }
        else
        {
            cellStyle = style.DefaultStyle;
        }

        // A missing style falls back to the default, and the header flag is cleared so column
        // string formats are used.
        if (cellStyle == null)
        {
            cellStyle = style.DefaultStyle;
            isHeaderStyle = false;
        }

        return cellStyle;
    }

    // Calculate the widths of the columns to lay out.
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int columnCount = m_toColumn - m_fromColumn + 1;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;

        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        // Inside borders take a full pen on both sides, so the width taken is doubled.
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }

        // Leaves room for one spacing before each column plus one after the last: bounds 500, 3
        // columns, spacing 2 and a 1-point Inside border give 500 - 8 - 2 = 490.
        float desiredWidth = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        float[] widths = GetTable().Columns.GetWidthWithInfo(desiredWidth, m_fromColumn, m_toColumn);

        return widths;
    }

    // Return the cells of a row, continuing an unfinished row first.
    private string[] GetRowCells(int rowIndex, PdfLayoutParams param)
    {
        if (m_currentCells != null)
        {
            // An unfinished row is resumed with its leftover text instead of fetching new data.
            return m_currentCells;
        }

        string[] strings = GetTable().GetNextRow(ref rowIndex);
        strings = SelectColumns(strings);

        return strings;
    }

    private float GetBrushAlpha(PdfBrush brush)
    {
        // Brushes other than solid and linear gradient count as fully opaque.
        float alpha = 1.0f;

        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush linearGradientBrush = brush as PdfLinearGradientBrush;

        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            alpha = color.A / 255f;
        }
        else if (linearGradientBrush != null)
        {
            PdfRGBColor firstColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor lastColor = new PdfRGBColor(0, 0, 0);

            PdfRGBColor[] colors = linearGradientBrush.LinearColors;

            if (colors != null)
            {
                firstColor = colors[0];
                lastColor = colors[1];
            }

            // When both gradient end colours are empty or fully transparent, the alpha comes from
            // the first interpolation colour; otherwise the first colour's alpha is used unless it
            // is 0, then the last colour's.
            if ((firstColor.IsEmpty && lastColor.IsEmpty) || (firstColor.A == 0 && lastColor.A == 0))
            {
                PdfColorBlend colorBlend = linearGradientBrush.InterpolationColors;
                firstColor = colorBlend.Colors[0];
                alpha = firstColor.A / 255f;
            }
            else if (firstColor.A != 0)
            {
                alpha = firstColor.A / 255f;
            }
            else
            {
                alpha = lastColor.A / 255f;
            }
        }

        return alpha;
    }

    #endregion

    #region Events

    private bool OnBeginPage(PdfPageBase page, ref RectangleF pageBounds, ref int rowIndex)
    {
        bool shouldBreak = false;

        if (Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs e = new LightTableBeginPageLayoutEventArgs(pageBounds, page, rowIndex);
            Element.OnBeginPageLayout(e);

            // Update the returns values for the bounds.
            shouldBreak = e.Cancel;
            // The handler's bounds and start row replace the caller's values through the ref
            // parameters.
            pageBounds = e.Bounds;
            rowIndex = e.StartRowIndex;
        }

        return shouldBreak;
    }

    private LightTableEndPageLayoutEventArgs OnEndPage(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs e = null;

        if (Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult layoutResult = GetLayoutResult(state);
            int endRow = state.EndRowIndex;

            // A finished last row has already advanced EndRowIndex to the next row, so one is
            // taken off to report the last row drawn; an unfinished row is reported as itself.
            if (m_currentCells == null)
            {
                endRow--;
            }

            e = new LightTableEndPageLayoutEventArgs(layoutResult, state.StartRowIndex, endRow);
            Element.OnEndPageLayout(e);
        }

        return e;
    }

    private BeginRowLayoutEventArgs BeforeLayoutRow(int row, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs e = null;

        if (GetTable().RaiseBeginRowLayout)
        {
            e = new BeginRowLayoutEventArgs(row, cellStyle);
            GetTable().OnBeginRowLayout(e);
        }

        return e;
    }

    private bool AfterLayoutRow(int row, bool completed, RectangleF bounds)
    {
        bool cancel = false;

        if (GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(row, completed, bounds);
            GetTable().OnEndRowLayout(e);
            // A true value stops the current page after this row.
            cancel = e.Cancel;
        }

        return cancel;
    }

    private BeginCellLayoutEventArgs BeforeLayoutCell(PdfCanvas canvas, int row, int column, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs e = null;

        // The returned arguments carry the handler's skip flag back to LayoutRow.
        if (GetTable().RaiseBeginCellLayout)
        {
            e = new BeginCellLayoutEventArgs(canvas, row, column, bounds, value);
            GetTable().OnBeginCellLayout(e);
        }

        return e;
    }

    private void AfterLayoutCell(PdfCanvas canvas, int row, int column, RectangleF bounds, string value)
    {
        if (GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(canvas, row, column, bounds, value);
            GetTable().OnEndCellLayout(e);
        }
    }

    #endregion

    // The state of the rows laid out on one page.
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
