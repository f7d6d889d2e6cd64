/*
 * Lays out and draws a table's rows onto a single canvas or across a run of pages. LayoutInBounds
 * stores the canvas and hands the bounds to jdf. LayoutTable checks the column range, works out
 * the column widths once, then loops page by page: it raises page events around LayoutOnPage and
 * moves on until the rows run out, a handler cancels, or one-page layout is in effect.
 * LayoutOnPage draws any header rows and then data rows through LayoutRow, which measures cells
 * with MeasureRow and paints them with DrawCell. Text that does not fit stays in pendingRow, so
 * the next page resumes that same row.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Lays out a table on one or more pages.
/// </summary>
internal class PdfTableLayouter : ElementLayouter
{
    /// <summary>
    /// Leftover cell texts of a row that did not fully fit; GetRow returns this instead of fetching
    /// a new row until the row is finished.
    /// </summary>
    private string[] pendingRow;
    /// <summary>
    /// Measurement results of the most recently measured row, passed into the final
    /// PdfTableLayoutResult.
    /// </summary>
    private PdfStringLayoutResult[] lastRowResults;
    /// <summary>
    /// Widths of the clipped column range only, so index 0 is column startColumnIndex of the table.
    /// </summary>
    private float[] columnWidths;
    private PdfPageBase currentPage;
    private SizeF clientSize;
    private PdfCanvas layoutCanvas;
    private RectangleF currentBounds;
    private float cellSpacing;
    private int[] columnSpanMap;
    /// <summary>
    /// Index of the row already pushed to a new page once by MeasureRow; a second encounter lays it
    /// out anyway.
    /// </summary>
    private int splitRowIndex;
    private int startColumnIndex;
    private int endColumnIndex;

    #region Construction

    public PdfTable Table
    {
        get
        {
            // The 'as' cast yields null if jdc() returns an element that is not a PdfTable.
            return jdc() as PdfTable;
        }
    }

    internal PdfTableLayouter(PdfTable table)
        : base(table)
    {
    }

    #endregion

    /// <summary>
    /// The empty size lets LayoutTable take the width from the client area and LayoutOnPage take
    /// the height down to the client bottom.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// The canvas is kept in layoutCanvas and used for drawing and sizing whenever there is no
    /// current page.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("[3VYpju09,\x2866F1\x3b_1f5HorkRetM_wuZ{o039\x3brlnd<4FQ1n", 0));
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutCanvas = canvas;
        jdf(layoutParams);
    }

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }

        PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            startColumnIndex = format.StartColumnIndex;
            endColumnIndex = format.EndColumnIndex;
        }

        // An end index of 0 is treated as unset and widened to the last column, e.g. 5 columns
        // gives end index 4.
        if (endColumnIndex == 0)
        {
            endColumnIndex = Table.Columns.Count - 1;
        }

        if (endColumnIndex < startColumnIndex)
        {
            throw new PdfTableException(PdfNamedAction.b("", 13));
        }

        int columnCount = Table.Columns.Count;
        if (startColumnIndex < 0 ||
            startColumnIndex >= columnCount || endColumnIndex >= columnCount ||
            endColumnIndex - startColumnIndex > columnCount)
        {
            throw new PdfTableException(PdfNamedAction.b("", 13));
        }

        // -2 cannot match any row index: data rows are 0 or more and a source header row is laid
        // out as -1.
        splitRowIndex = -2;
        pendingRow = null;
        lastRowResults = null;
        currentPage = param.Page;

        // Without a page the canvas client size limits the layout; LayoutTable reads it again for
        // each new page.
        clientSize = currentPage != null ? currentPage.GetClientSize() : layoutCanvas.ClientSize;
        currentBounds = param.Bounds;

        RowLayoutState currentLayouted = null;

        if (format != null && param.Format.UsePaginateBounds)
        {
            currentBounds = jdc(param);
        }

        // A non-positive width means the table stretches from its X to the right edge of the
        // client area; X past that edge throws.
        if (currentBounds.Width <= 0f)
        {
            float width = clientSize.Width - currentBounds.X;
            if (width < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("", 13));
            }
            else
            {
                currentBounds.Width = width;
            }
        }

        param.Bounds = currentBounds;

        PdfTableStyle lightTableStyle = Table.Style;
        cellSpacing = lightTableStyle.CellSpacing;

        // When headers come from rows, the first HeaderRowCount rows are the header, so data
        // starts after them.
        int startRowIndex = lightTableStyle.HeaderSource == PdfHeaderSource.Rows ? lightTableStyle.HeaderRowCount : 0;
        // Widths are computed once from the first page's bounds and reused on later pages.
        columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        while (true)
        {
            // A begin-page handler can cancel or change the bounds and starting row before
            // anything is drawn on this page.
            bool cancel = RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
            LightTableEndPageLayoutEventArgs endRowEventArgs = null;

            if (!cancel)
            {
                currentLayouted = LayoutOnPage(startRowIndex, param, firstPage);

                endRowEventArgs = RaiseEndPageLayout(currentLayouted);
                cancel = endRowEventArgs != null && endRowEventArgs.Cancel;
            }

            // When cancel is true, currentLayouted is not read, so a cancel before the first page
            // skips the Finished check.
            if (cancel || currentLayouted.Finished)
            {
                break;
            }

            currentPage = jdf(currentPage);
            clientSize = currentPage != null ? currentPage.GetClientSize() : layoutCanvas.ClientSize;
            firstPage = false;
            // LastRowIndex is the first row not yet finished, so the next page begins with it,
            // including a row split across pages.
            startRowIndex = currentLayouted.LastRowIndex;
            currentBounds = jdc(param);

            // A zero-height area on a new page starts at its top.
            if (currentBounds.Height == 0f)
            {
                currentBounds.Y = 0f;
            }
        }

        return GetLayoutResult(currentLayouted);
    }

    /// <summary>
    /// A plain layout format is wrapped in a new PdfTableLayoutFormat; null stays null.
    /// </summary>
    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        if (format != null && tableFormat == null)
        {
            tableFormat = new PdfTableLayoutFormat(format);
        }
        return tableFormat;
    }

    private PdfTableLayoutResult GetLayoutResult(RowLayoutState state)
    {
        PdfPageBase page = state != null ? state.Page : currentPage;
        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, bounds, state.LastRowIndex, lastRowResults);
    }

    /// <summary>
    /// Draws as many rows as fit from startRowIndex, after the header when one is shown, then draws
    /// the table border and reports where it stopped.
    /// </summary>
    private RowLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = currentBounds;

        // Zero height on a page means the table may use everything down to the client bottom.
        if (bounds.Height == 0f && currentPage != null)
        {
            bounds.Height = clientSize.Height - bounds.Y;
        }

        RectangleF startBounds = bounds;
        PdfTableStyle lightTableStyle = Table.Style;
        PdfPen borderPen = lightTableStyle.BorderPen;

        if (borderPen != null)
        {
            bounds = ShrinkByPen(bounds, borderPen, lightTableStyle.BorderOverlapStyle);
        }

        // Spacing is taken off once here for the gap after the last cell and row; a gap before
        // each cell and row is added during layout.
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;
        float rowHeight = 0f;
        RowLayoutState state = new RowLayoutState();
        bool noSpace = false;

        // The header shows on the first page, and on later pages only when RepeatHeader is set.
        bool useHeader = lightTableStyle.ShowHeader && (firstPage || lightTableStyle.RepeatHeader);
        bool headerFromSource = lightTableStyle.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = lightTableStyle.HeaderRowCount;

        if (useHeader && !headerFromSource)
        {
            // Header rows drawn from the table's own rows start at row 0; with no header rows
            // there is nothing to repeat.
            if (headerRowCount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                useHeader = false;
            }
        }

        // Leftover text of a split data row is set aside while the header is drawn and restored
        // before data rows resume.
        string[] savedRow = pendingRow;
        if (useHeader)
        {
            pendingRow = null;
        }

        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : layoutCanvas;
        bool cancel;

        while (true)
        {
            string[] row;

            // A source header row is laid out as row -1; if asvl() yields no row, the header is
            // skipped and data rows begin.
            if (useHeader && headerFromSource)
            {
                rowIndex = -1;
                row = Table.asvl();
                if (row == null)
                {
                    useHeader = false;
                    rowIndex = startRowIndex;
                    pendingRow = savedRow;
                    continue;
                }
                row = ClipRow(row);
            }
            else
            {
                row = GetRow(rowIndex, param);
            }

            cancel = row == null;

            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                // Each row is preceded by one cell spacing.
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;
                bool incomplete = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, useHeader, out cancel);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                cancel |= incomplete;
                // A row with no height that is the first on this page or is a header row cannot
                // fit even on a fresh page, which ends layout with an exception below.
                noSpace |= rowHeight <= 0f && (startRowIndex == rowIndex || useHeader);
                cancel |= noSpace;
            }

            if (cancel)
            {
                break;
            }

            // A source header is one row; row-based headers end once rowIndex reaches
            // HeaderRowCount, since LayoutRow advances it only for finished rows.
            if (useHeader && (headerFromSource || rowIndex >= headerRowCount))
            {
                useHeader = false;
                rowIndex = startRowIndex;
                pendingRow = savedRow;
            }
        }

        // Adds the bottom spacing only after a row that actually took height.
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
        // The reported height runs from the table top to the last drawn row plus trailing spacing
        // and border.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        RectangleF borderBounds = state.Bounds;

        if (borderPen != null)
        {
            // With Overlap the border centre sits on the edge, so half a pen width is removed
            // before insetting by half a pen.
            if (lightTableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }

            borderBounds = ShrinkByPen(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // The border is drawn only if its bottom lies within the client area.
            if (borderBounds.Bottom < clientSize.Height)
            {
                float opacity = borderPen.Color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(opacity);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }

        // Without a format, or with OnePage layout, the table is treated as finished after this
        // page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;

        // Throws when nothing fits on the page or a header row would have to be split.
        if (noSpace || (pendingRow != null && useHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("", 11));
        }

        return state;
    }

    /// <summary>
    /// Copies only columns startColumnIndex..endColumnIndex, e.g. start 1 and end 3 gives a
    /// 3-element copy of row[1..3].
    /// </summary>
    private string[] ClipRow(string[] row)
    {
        if (row == null) return row;
        if (startColumnIndex == 0 && endColumnIndex == 0) return row;
        int length = endColumnIndex - startColumnIndex + 1;
        var row1 = new string[length];
        Array.Copy(row, startColumnIndex, row1, 0, length);
        return row1;
    }

    /// <summary>
    /// Inside insets every side by the full pen width, Overlap by half: a 2-point pen moves X by 2
    /// and cuts width by 4 for Inside, and moves X by 1 and cuts width by 2 for Overlap. Any other
    /// style throws.
    /// </summary>
    static private RectangleF ShrinkByPen(RectangleF rect, PdfPen pen, PdfBorderOverlapStyle borderOverlapStyle)
    {
        if (pen == null)
        {
            return rect;
        }

        float penWidth = pen.Width;

        switch (borderOverlapStyle)
        {
            case PdfBorderOverlapStyle.Inside:
                float penWidth2 = penWidth * 2;
                rect.X += penWidth;
                rect.Y += penWidth;
                rect.Width -= penWidth2;
                rect.Height -= penWidth2;
                break;
            case PdfBorderOverlapStyle.Overlap:
                float penWidth_2 = penWidth / 2f;
                rect.X += penWidth_2;
                rect.Y += penWidth_2;
                rect.Width -= penWidth;
                rect.Height -= penWidth;
                break;
            default:
                throw new ArgumentException(PdfNamedAction.b("> - -1d x1d_h91;pExYxNew ArgumentException eAzj", 18));
        }

        return rect;
    }

    /// <summary>
    /// Returns true when the row is not fully drawn; rowIndex is advanced only when every cell's
    /// text fit.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float rowHeight, bool useHeader, out bool cancel)
    {
        int cols = columnWidths.Length;
        PdfStringLayoutResult[] strLayoutResult = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, useHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs beginRowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // The span map is cleared for each row, so spans from an earlier row never carry over.
        columnSpanMap = null;
        rowHeight = 0f;

        if (beginRowArgs != null)
        {
            cancel = beginRowArgs.Cancel;
            skipRow = beginRowArgs.Skip;
            columnSpanMap = beginRowArgs.ColumnSpanMap;
            cellStyle = beginRowArgs.CellStyle;
            NormalizeColumnSpanMap();
            // A handler can ask for a minimal height, which is applied only if measuring gives a
            // positive height.
            rowHeight = Math.Max(beginRowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float measuredHeight = MeasureRow(param, rowIndex, row, bounds, out strLayoutResult, cellStyle);
            // A measured height of 0 means the row was deferred to the next page and overrides any
            // minimal height.
            rowHeight = measuredHeight > 0f ? Math.Max(measuredHeight, rowHeight) : measuredHeight;
            lastRowResults = strLayoutResult;
        }

        if (cancel || rowHeight <= 0f)
        {
            // With no measurement, leftover text, or no space left below the row, the row counts
            // as incomplete.
            bool incomplete = HasRemainder(strLayoutResult);
            incomplete |= clientSize.Height - bounds.Y <= 0f;
            return incomplete;
        }

        bounds.Height = rowHeight;
        float bottom = bounds.Y + bounds.Height;
        // A row whose bottom passes the client bottom is not drawn here and is left for the next
        // page.
        if (bottom > clientSize.Height && currentPage != null)
        {
            return true;
        }

        bool incompleteRow = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : layoutCanvas;
        int skippedCells = 0;

        if (!skipRow)
        {
            for (int i = 0; i < cols; i++)
            {
                // GetCellWidth also marks the columns covered by a span as -1, so those columns
                // test as spanned when the loop reaches them.
                cellBounds.Width = GetCellWidth(i);
                bool spanned = columnSpanMap != null && columnSpanMap[i] < 0;
                string text = row[i];
                bool skipCell = false;

                // Spanned columns get no spacing, no cell events and no X advance; the spanning
                // cell's width already covers them.
                if (!spanned)
                {
                    cellBounds.X += cellSpacing;
                    BeginCellLayoutEventArgs beginCellArgs = RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
                    if (beginCellArgs != null)
                    {
                        skipCell = beginCellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }

                PdfStringLayoutResult result = strLayoutResult[i];

                if (!skipCell)
                {
                    bool ignoreColumnFormat = beginRowArgs != null && beginRowArgs.IgnoreColumnFormat;
                    if (useHeader && isHeaderStyle)
                    {
                        // Header rows drawn with the header style use that style's string format
                        // instead of the column's format.
                        ignoreColumnFormat = true;
                    }
                    result = DrawCell(result, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, text);
                }

                string remainder = result.Remainder;
                if (!string.IsNullOrEmpty(remainder))
                {
                    incompleteRow = true;
                }
                // Each cell keeps only its unplaced text, so a pendingRow resumes from where each
                // cell stopped.
                row[i] = remainder;

                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When every cell was skipped the row takes no height.
        if (skippedCells == cols)
        {
            rowHeight = 0f;
        }

        if (incompleteRow)
        {
            pendingRow = row;
        }
        else
        {
            pendingRow = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row handler's cancel value replaces any earlier cancel for this row.
        cancel = RaiseEndRowLayout(rowIndex, !incompleteRow, bounds);
        return incompleteRow;
    }

    /// <summary>
    /// Turns spans into -1 markers for the covered columns, e.g. [2, 0, 1] becomes [2, -1, 1]; 0
    /// and 1 mean a single column, and a negative value from the handler throws.
    /// </summary>
    private void NormalizeColumnSpanMap()
    {
        if (columnSpanMap == null)
        {
            return;
        }

        int length = columnSpanMap.Length, index = 0;
        while (index < length)
        {
            int col = columnSpanMap[index];
            if (col > 1)
            {
                int skip = index + col;
                for (index++; index < skip && index < length; index++)
                {
                    columnSpanMap[index] = -1;
                }
            }
            else
            {
                if (col < 0)
                {
                    throw new PdfTableException(PdfNamedAction.b("", 13));
                }
                index++;
            }
        }
    }

    /// <summary>
    /// A null array counts as having remainder, so an unmeasured row is treated as unfinished.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] rowMeasure)
    {
        if (rowMeasure == null)
        {
            return true;
        }

        foreach (PdfStringLayoutResult rectT in rowMeasure)
        {
            if (rectT.Remainder != null && rectT.Remainder != string.Empty)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Measures every cell of the row within the available height and returns the row's full height
    /// with padding and border; 0 means the row was deferred or has no text height.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] rectangles, PdfCellStyle cellStyle)
    {
        int columnCount = row.Length;
        float height = 0.0f;

        if (currentPage != null)
        {
            // On a page the height is capped by the space down to the client bottom; without a
            // page it stays 0.
            height = Math.Min(clientSize.Height - bounds.Y, bounds.Height);
        }

        SizeF cellSize = new SizeF(columnWidths[0], height);
        float borderwidth = cellStyle.BorderPen != null ? cellStyle.BorderPen.Width : 0f;
        float cellpadding = Table.Style.CellPadding;
        bool Contain = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Available height loses the border once for Overlap or twice otherwise, then twice the
        // padding: 100 with a 1-point Inside border and padding 3 gives 92.
        cellSize.Height = ReduceByStroke(cellSize.Height, borderwidth, Contain);
        if (cellpadding > 0f)
        {
            cellSize.Height = ReduceByStroke(cellSize.Height, cellpadding, false);
        }

        rectangles = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table.Columns;

        for (int i = 0; i < columnCount; ++i)
        {
            PdfStringLayoutResult result;

            if (columnSpanMap != null && columnSpanMap[i] < 0)
            {
                result = new PdfStringLayoutResult();
                result.cav = SizeF.Empty;
            }
            else
            {
                string rowContent = row[i];
                cellSize.Width = GetCellWidth(i);
                cellSize.Width = ReduceByStroke(cellSize.Width, borderwidth, Contain);
                if (cellpadding > 0f)
                {
                    cellSize.Width = ReduceByStroke(cellSize.Width, cellpadding, false);
                }

                if (rowContent == null)
                {
                    rowContent = string.Empty;
                }

                PdfStringLayouter elementlay = new PdfStringLayouter();
                PdfStringFormat format = columns[i].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }

                result = elementlay.Layout(rowContent, cellStyle.Font, format, cellSize);

                // Without AllowCrossPages any overflow defers the row; with it, only a FitElement
                // break with overflow does.
                bool moveToNextPage = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!Table.AllowCrossPages)
                {
                    moveToNextPage = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveToNextPage &= !string.IsNullOrEmpty(remainder);
                }

                // The first time a row overflows, all its texts are kept whole and 0 is returned
                // so it moves to the next page; when that row comes back, splitRowIndex matches
                // and it is laid out and split instead of deferring forever.
                if (moveToNextPage && splitRowIndex != rowIndex)
                {
                    FillPendingResults(rectangles, columnCount, row);
                    splitRowIndex = rowIndex;
                    height = 0f;
                    break;
                }

                // With no height left on a page, the cell keeps its whole text in cau and takes no
                // size.
                if (cellSize.Height <= 0f && currentPage != null)
                {
                    result = new PdfStringLayoutResult();
                    result.cau = rowContent;
                    result.cav = SizeF.Empty;
                }
                else
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
            }

            rectangles[i] = result;
        }

        // Adds back what was removed for border and padding: text height 20 with padding 3 and a
        // 1-point Inside border gives 28.
        if (height > 0f)
        {
            if (currentPage != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (cellpadding > 0f)
            {
                height = ReduceByStroke(height, -cellpadding, false);
            }
            height = ReduceByStroke(height, -borderwidth, Contain);
        }

        return height;
    }

    /// <summary>
    /// Gives every cell a result holding its full text in cau and an empty size.
    /// </summary>
    private void FillPendingResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.cau = row[i];
            result.cav = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// For a span greater than 1, adds the widths of the covered columns plus the spacing between
    /// them and marks those columns -1: widths [50, 60, 70], span 2 at column 0 and spacing 2 give
    /// 112.
    /// </summary>
    private float GetCellWidth(int columnIndex)
    {
        float width = columnWidths[columnIndex];

        // Spans are ignored unless the map has one entry per laid-out column.
        if (columnSpanMap == null || columnSpanMap.Length != columnWidths.Length)
        {
            return width;
        }

        int span = columnSpanMap[columnIndex];
        if (span <= 1)
        {
            return width;
        }

        int count = columnSpanMap.Length;
        int end = span + columnIndex;
        float spacing = Table.Style.CellSpacing;

        for (int i = columnIndex + 1; i < end && i < count; i++)
        {
            width += columnWidths[i] + spacing;
            columnSpanMap[i] = -1;
        }

        return width;
    }

    /// <summary>
    /// Overlap removes the stroke once, otherwise twice, and clamps at 0; a negative stroke
    /// enlarges the size instead.
    /// </summary>
    static float ReduceByStroke(float height, float strokeSize, bool overlap)
    {
        if (overlap)
        {
            height -= strokeSize;
        }
        else
        {
            height -= strokeSize * 2f;
        }

        if (height < 0f) height = 0f;
        return height;
    }

    /// <summary>
    /// Paints background and border into the cell rectangle, then draws the measured text inside
    /// the border and padding; covered span columns draw nothing.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF cellBounds, int rowIndex, int columnIndex, PdfCellStyle style, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = currentPage != null ? currentPage.Canvas : layoutCanvas;
        var overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        var cellpadding = Table.Style.CellPadding;
        PdfPen pen = style.BorderPen;
        PdfBrush BackgroundBrush = style.BackgroundBrush;

        if (columnSpanMap != null && columnSpanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // When borders do not overlap, the cell is inset by half a pen so the stroke stays inside
        // it.
        if (!overlap)
        {
            cellBounds = ShrinkByPen(cellBounds, pen, PdfBorderOverlapStyle.Overlap);
        }

        if (BackgroundBrush != null)
        {
            float opacity = GetOpacity(BackgroundBrush);
            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(null, BackgroundBrush, cellBounds);
            canvas.Restore();
        }

        if (pen != null)
        {
            float opacity = pen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(pen, null, cellBounds);
            canvas.Restore();
        }

        // The text area sits inside the stroke, then inside the padding on all four sides.
        cellBounds = ShrinkByPen(cellBounds, pen, PdfBorderOverlapStyle.Overlap);

        if (cellpadding > 0f)
        {
            cellBounds.X += cellpadding;
            cellBounds.Y += cellpadding;
            cellBounds.Width -= (cellpadding * 2f);
            cellBounds.Height -= (cellpadding * 2f);
        }

        if (result.Empty)
        {
            return result;
        }

        PdfColumn column = Table.Columns[columnIndex];
        PdfStringFormat stringFormat = ignoreColumnFormat ? style.StringFormat : column.StringFormat;
        if (stringFormat == null)
        {
            stringFormat = style.StringFormat;
        }

        RectangleF textBounds = cellBounds;
        // The rectangle from canvas.brz supplies the position and size used when the cell has no
        // width or no height left.
        RectangleF alignedBounds = canvas.brz(result.ActualSize, textBounds.X, textBounds.Y, stringFormat);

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

        canvas.brz(result, style.Font, style.TextPen, style.TextBrush, textBounds, stringFormat);

        return result;
    }

    /// <summary>
    /// Header rows use HeaderStyle, odd row indexes AlternateStyle and even ones DefaultStyle, e.g.
    /// row 3 gives 3 &amp; 1 = 1 and the alternate style; a null style falls back to DefaultStyle
    /// and clears isHeader.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool useHeader, out bool isHeader)
    {
        PdfCellStyle cellStyle;
        PdfTableStyle lightTableStyle = Table.Style;
        isHeader = false;

        if (useHeader)
        {
            cellStyle = lightTableStyle.HeaderStyle;
            isHeader = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            cellStyle = lightTableStyle.AlternateStyle;
        }
        else
        {
            cellStyle = lightTableStyle.DefaultStyle;
        }

        if (cellStyle == null)
        {
            cellStyle = lightTableStyle.DefaultStyle;
            isHeader = false;
        }

        return cellStyle;
    }

    /// <summary>
    /// Subtracts one spacing per gap (columns + 1) and the border before splitting the rest among
    /// the clipped columns: width 500, 4 columns, spacing 2 and a 1-point Inside border leave 488.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int colCount = endColumnIndex - startColumnIndex + 1;
        float lineWidth;
        PdfTableStyle lightTableStyle = Table.Style;
        PdfPen borderPen = lightTableStyle.BorderPen;

        if (borderPen != null)
        {
            lineWidth = borderPen.Width;
        }
        else
        {
            lineWidth = 0f;
        }

        if (lightTableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            lineWidth *= 2f;
        }

        float relTableWidth = (float)(bounds.Width - lightTableStyle.CellSpacing * (colCount + 1) - lineWidth);

        float[] columnWidth = Table.Columns.aswl(relTableWidth, startColumnIndex, endColumnIndex);

        return columnWidth;
    }

    /// <summary>
    /// Unfinished text from the last split row always comes before the next row from the table.
    /// </summary>
    private string[] GetRow(int rowIndex, PdfLayoutParams param)
    {
        string[] array;

        if (pendingRow != null)
        {
            array = pendingRow;
        }
        else
        {
            array = Table.asvk(ref rowIndex);
            array = ClipRow(array);
        }

        return array;
    }

    /// <summary>
    /// Solid brushes use their alpha and other brushes are fully opaque; a linear gradient uses its
    /// first color, or the first interpolation color when both linear colors are empty or fully
    /// transparent.
    /// </summary>
    private float GetOpacity(PdfBrush brush)
    {
        float opacity = 1;
        PdfSolidBrush simple = brush as PdfSolidBrush;
        PdfLinearGradientBrush linear = brush as PdfLinearGradientBrush;

        if (simple != null)
        {
            opacity = simple.Color.A / 255f;
        }
        else if (linear != null)
        {
            PdfRGBColor color1 = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor color2 = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor[] linearColors = linear.LinearColors;

            if (linearColors != null)
            {
                color1 = linearColors[0];
                color2 = linearColors[1];
            }

            bool hasColor = !color1.IsEmpty || !color2.IsEmpty;
            bool visible = color1.A != 0 || color2.A != 0;

            if (!hasColor || !visible)
            {
                color1 = linear.InterpolationColors.Colors[0];
            }

            opacity = color1.A / 255f;
        }

        return opacity;
    }

    private bool RaiseBeginPageLayout(PdfPageBase pdfpage, ref RectangleF bound, ref int startRowIndex)
    {
        // Runs only when the element asks for page events; the handler's bounds and start row
        // replace the caller's values.
        if (jdc().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs beginLayout = new LightTableBeginPageLayoutEventArgs(bound, pdfpage, startRowIndex);
            jdc().bgg(beginLayout);
            var flag = beginLayout.Cancel;
            bound = beginLayout.Bounds;
            startRowIndex = beginLayout.StartRowIndex;
            return flag;
        }

        return false;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs endpage = null;

        if (jdc().RaiseEndPageLayout)
        {
            var layoutResult = GetLayoutResult(state);
            int lastRowIndex = state.LastRowIndex;
            // With no pending row, LastRowIndex is the next row to draw, so the last drawn row is
            // one less, e.g. 10 becomes 9; a pending split row is reported as the last row.
            if (pendingRow == null)
            {
                lastRowIndex -= 1;
            }

            endpage = new LightTableEndPageLayoutEventArgs(layoutResult, state.FirstRowIndex, lastRowIndex);
            jdc().bgg(endpage);
        }

        return endpage;
    }

    /// <summary>
    /// Event arguments are built only when the table asks for the event; null means no handler ran.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        if (Table.RaiseBeginRowLayout)
        {
            BeginRowLayoutEventArgs beginRow = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.asvk(beginRow);
            return beginRow;
        }

        return null;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool layoutCompleted, RectangleF bound)
    {
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs endrowlayout = new EndRowLayoutEventArgs(rowIndex, layoutCompleted, bound);
            Table.asvk(endrowlayout);
            return endrowlayout.Cancel;
        }

        return false;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bound, string value)
    {
        if (Table.RaiseBeginCellLayout)
        {
            BeginCellLayoutEventArgs beginCell = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bound, value);
            Table.asvk(beginCell);
            return beginCell;
        }

        return null;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            var ecall = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            Table.asvk(ecall);
        }
    }

    #region nested types

    /// <summary>
    /// Result of one page's layout: the page, the area the table used there, the first row laid
    /// out, the next row to resume from, and whether layout is finished.
    /// </summary>
    private class RowLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int FirstRowIndex;
        public int LastRowIndex;

        public RowLayoutState()
        {
        }
    }

    #endregion
}
