internal partial class TableLayouter : PdfLayoutEngine
{
    /// <summary>
    /// Returns LayoutWidget() cast with "as", so a widget that is not a PdfTable yields null
    /// instead of throwing. Every layout step calls this again rather than keeping its own
    /// reference.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Tables.PdfTable GetTable()
    {
        return LayoutWidget() as LanvoDex.Tables.PdfTable;
    }
    /// <summary>
    /// The constructor only hands the table to the base engine. DoLayout resets the page, bounds,
    /// pending-row and last-result fields at the start of each run.
    /// </summary>
    internal TableLayouter(LanvoDex.Tables.PdfTable table) : base(table)
    {
    }
    /// <summary>
    /// The bounds get an empty size. A zero width later makes DoLayout stretch the table to the
    /// right edge of the client area. A zero height lets LayoutOnPage extend to the page bottom
    /// when a page is present.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }
    /// <summary>
    /// The canvas is kept in iyq. These params get no page, and every drawing path here falls back
    /// to iyq wherever the page field iyo is null.
    /// </summary>
    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        iyq = canvas;
        LayoutCore(layoutParams);
    }
    /// <summary>
    /// DoLayout validates the column range, resolves the bounds, computes the column widths once
    /// and then lays out one page per loop pass. The loop ends when a handler cancels or when
    /// LayoutOnPage reports that the rows are exhausted or that only one page is allowed.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult DoLayout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        // A non-table format is wrapped so the column range can be read the same way. With a null
        // format, iyv and iyw keep whatever values they already hold.
        LanvoDex.Tables.PdfTableLayoutFormat format = this.GetTableFormat(param.Format);
        if (format != null)
        {
            iyv = format.StartColumnIndex;
            iyw = format.EndColumnIndex;
        }
        // An end column of 0 is treated as unset and means the last column. For example, 5 columns
        // give iyw = 4.
        if (iyw == 0)
        {
            iyw = GetTable().Columns.Count - 1;
        }
        if (iyw < iyv)
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        int columnCount = GetTable().Columns.Count;
        // The start must be a valid column index and the end must not pass the last column,
        // otherwise the layout is refused.
        if (iyv < 0 || iyv >= columnCount || iyw >= columnCount || iyw - iyv > columnCount)
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        // The value -2 is a sentinel for MeasureRow, which compares iyu with the current row index
        // so each row is pushed whole to a new page at most once. It can match no row, because
        // column-sourced headers use -1 and body rows start at 0.
        iyu = -2;
        // These clear the pending remainder of a split row (iyl) and the cell results of the last
        // laid-out row (iym), so a second run does not resume an earlier one.
        iyl = null;
        iym = null;
        iyo = param.Page;
        // This is the client size of the page, or of the canvas when there is no page.
        // LayoutOnPage, LayoutRow and MeasureRow use its height as the bottom limit.
        iyp = iyo != null ? iyo.GetClientSize() : iyq.ClientSize;
        iyr = param.Bounds;
        LanvoDex.Tables.PdfTableLayoutResult result = null;
        TableLayouter.LayoutState state = null;
        if (format != null)
        {
            if (param.Format.UsePaginateBounds)
            {
                iyr = GetLayoutBounds(param);
            }
        }
        // A non-positive width fills the space from X to the right edge. For example, a client
        // width of 595 and X = 40 give 555. An X beyond the client width throws instead of
        // producing a negative width.
        if (iyr.Width <= 0f)
        {
            float width = iyp.Width - iyr.X;
            if (width < 0f)
            {
                throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
            iyr.Width = width;
        }
        param.Bounds = iyr;
        LanvoDex.Tables.PdfTableStyle style = GetTable().Style;
        iys = style.CellSpacing;
        int headerRowCount;
        // When the header comes from rows, the first HeaderRowCount rows are the header. Body
        // layout therefore starts after them: a count of 3 makes the first body row index 3.
        if (style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows)
        {
            headerRowCount = style.HeaderRowCount;
        }
        else
        {
            headerRowCount = 0;
        }
        int startRowIndex = headerRowCount;
        // The widths are computed once from the first page's bounds and reused on every later
        // page, even when the continuation bounds differ.
        iyn = this.GetColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // Begin-page handlers may cancel the page, move the bounds or change the start row.
            // All of these come back through the ref arguments.
            bool cancel = this.RaiseBeginPageLayout(iyo, ref iyr, ref startRowIndex);
            if (!cancel)
            {
                state = this.LayoutOnPage(startRowIndex, param, firstPage);
                LanvoDex.Tables.LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(state);
                if (endArgs != null)
                {
                    cancel = endArgs.Cancel;
                }
                else
                {
                    cancel = false;
                }
            }
            // If the very first page is cancelled, state is still null and CreateResult reports
            // the current page with empty bounds. A cancel on a later page reports the previous
            // page's state.
            if (cancel || state.izb)
            {
                result = this.CreateResult(state);
                break;
            }
            // state.izd is the row to continue from. When iyl still holds a split row's leftover
            // text, it is that same row, so GetRowValues hands the remainder back on the new page.
            iyo = ResolveNewPage(iyo);
            iyp = iyo != null ? iyo.GetClientSize() : iyq.ClientSize;
            firstPage = false;
            startRowIndex = state.izd;
            iyr = GetLayoutBounds(param);
            // Continuation bounds with zero height are moved to the top. LayoutOnPage then
            // stretches them to the full page height.
            if (iyr.Height == 0f)
            {
                iyr.Y = 0f;
            }
        }
        return result;
    }
    /// <summary>
    /// A PdfTableLayoutFormat is returned as is. Any other non-null format is wrapped in a new
    /// PdfTableLayoutFormat, and null stays null, so callers must still check for null.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutFormat GetTableFormat(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.Tables.PdfTableLayoutFormat result = format as LanvoDex.Tables.PdfTableLayoutFormat;
        if (format != null && result == null)
        {
            result = new LanvoDex.Tables.PdfTableLayoutFormat(format);
        }
        return result;
    }
    /// <summary>
    /// The result takes its page, used bounds and next row index from the state and attaches iym,
    /// the cell results of the last row laid out. A null state reports the current page, empty
    /// bounds and row 0.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutResult CreateResult(TableLayouter.LayoutState state)
    {
        LanvoDex.PdfPageBase page;
        System.Drawing.RectangleF actualBounds;
        if (state != null)
        {
            page = state.iyz;
            actualBounds = state.iza;
        }
        else
        {
            page = iyo;
            actualBounds = System.Drawing.RectangleF.Empty;
        }
        int lastRowIndex = state != null ? state.izd : 0;
        LanvoDex.Tables.PdfTableLayoutResult tableLayoutResult = new LanvoDex.Tables.PdfTableLayoutResult(page, actualBounds, lastRowIndex, iym);
        return tableLayoutResult;
    }
    /// <summary>
    /// LayoutOnPage lays out the optional header rows and then body rows into the current bounds
    /// until the rows run out or the page fills. It then draws the table border and returns the
    /// state that DoLayout uses to continue on the next page.
    /// </summary>
    private TableLayouter.LayoutState LayoutOnPage(int startRowIndex, LanvoDex.Graphics.PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        System.Drawing.RectangleF bounds = iyr;
        // Zero height on a page means "to the bottom of the client area". For example, a client
        // height of 842 with Y = 100 gives 742.
        if (bounds.Height == 0f && iyo != null)
        {
            bounds.Height = iyp.Height - bounds.Y;
        }
        // startBounds is kept before the border and spacing insets. The reported bounds and the
        // outer border are both built from it.
        System.Drawing.RectangleF startBounds = bounds;
        LanvoDex.Tables.PdfTableStyle style = GetTable().Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ShrinkRect(bounds, borderPen, style.BorderOverlapStyle);
        }
        // One spacing is reserved at the right and at the bottom. Each row adds its own spacing
        // above itself, so n rows use n + 1 spacings vertically.
        bounds.Height -= iys;
        bounds.Width -= iys;
        float rowHeight = 0f;
        TableLayouter.LayoutState state = new TableLayouter.LayoutState();
        bool noProgress = false;
        bool layoutHeader;
        // The header is laid out on the first page whenever it is shown, and on later pages only
        // when RepeatHeader is set.
        if (style.ShowHeader)
        {
            if (firstPage)
            {
                layoutHeader = true;
            }
            else
            {
                layoutHeader = style.RepeatHeader;
            }
        }
        else
        {
            layoutHeader = false;
        }
        bool headerFromColumns = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // A header taken from rows restarts at row 0. A header row count of zero turns the header
        // off.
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
        // Header rows go through LayoutRow, which overwrites iyl. The leftover text of a row split
        // on the previous page is therefore saved here and restored once the header is done.
        string[] pendingRow = iyl;
        if (layoutHeader)
        {
            iyl = null;
        }
        LanvoDex.Graphics.PdfCanvas canvas = iyo != null ? iyo.Canvas : iyq;
        while (true)
        {
            string[] row = null;
            // A header taken from the columns uses row index -1. When aspz returns null there is
            // no header row, and layout falls straight through to the body with the saved
            // remainder restored.
            if (layoutHeader && headerFromColumns)
            {
                rowIndex = -1;
                row = GetTable().aspz();
                if (row == null)
                {
                    layoutHeader = false;
                    rowIndex = startRowIndex;
                    iyl = pendingRow;
                    continue;
                }
                row = this.FilterColumns(row);
            }
            else
            {
                row = this.GetRowValues(rowIndex, param);
            }
            bool pageFull = row == null;
            // A null row means the table has no more rows. izb is set, and the page loop and
            // DoLayout's loop both stop.
            if (row == null)
            {
                state.izb = true;
            }
            else
            {
                bounds.Y += iys;
                bounds.Height -= iys;
                bool rowIncomplete = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, layoutHeader, out pageFull);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                pageFull |= rowIncomplete;
                // A row that gets no height while it is the first row on this page, or while it is
                // a header row, cannot fit even on a fresh page. The page stops here and the check
                // below throws, instead of asking for new pages without end.
                noProgress |= rowHeight <= 0f && (startRowIndex == rowIndex || layoutHeader);
                pageFull |= noProgress;
            }
            if (pageFull)
            {
                // This adds the closing spacing below the last row that was actually drawn.
                if (rowHeight > 0f)
                {
                    bounds.Y += iys;
                }
                break;
            }
            if (layoutHeader)
            {
                // A column-sourced header is a single row. A row-sourced header ends once rowIndex
                // reaches the header count. Either way, layout switches to the body at
                // startRowIndex with the saved remainder restored.
                if (headerFromColumns || rowIndex >= headerRowCount)
                {
                    layoutHeader = false;
                    rowIndex = startRowIndex;
                    iyl = pendingRow;
                }
            }
        }
        if (borderPen != null)
        {
            // The bottom border width is added so the used height includes the border.
            bounds.Y += borderPen.Width;
        }
        state.iyz = iyo;
        // izc records the first row of this page and izd the next row to lay out. When a split
        // row's remainder is pending, izd is that row itself.
        state.izc = startRowIndex;
        state.izd = rowIndex;
        state.iza = startBounds;
        state.iza.Height = bounds.Y - startBounds.Y;
        // With Overlap, half a pen width is trimmed from the bottom. The rectangle is then inset
        // by half a pen on every side. The border is drawn only when its bottom lies above the
        // client height, with transparency taken from the pen's alpha.
        System.Drawing.RectangleF borderBounds = state.iza;
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ShrinkRect(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
            if (borderBounds.Bottom < iyp.Height)
            {
                LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
                float alpha = color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }
        bool onePage;
        // Without a format, and with the OnePage layout type, izb is forced true so DoLayout stops
        // after this page even when rows remain.
        if (param.Format == null)
        {
            onePage = true;
        }
        else
        {
            onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        }
        state.izb |= onePage;
        // This throws when no progress was made, or when a header row left remaining text, since a
        // header row cannot be split across pages.
        if (noProgress || (iyl != null && layoutHeader))
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        return state;
    }
    /// <summary>
    /// Columns iyv..iyw are copied into a new array. For example, iyv = 1 and iyw = 3 give the
    /// three values at indexes 1–3. A null row passes through as null.
    /// </summary>
    private string[] FilterColumns(string[] values)
    {
        string[] result = values;
        if (values != null && (iyv != 0 || iyw != 0))
        {
            int count = iyw - iyv + 1;
            result = new string[count];
            System.Array.Copy(values, iyv, result, 0, count);
        }
        return result;
    }
    /// <summary>
    /// Overlap insets by half the pen on each side: pen 2 gives X+1, Y+1, W−2, H−2. Inside insets
    /// by the full pen: X+2, Y+2, W−4, H−4. Any other style throws, and a null pen leaves the
    /// bounds unchanged.
    /// </summary>
    private static System.Drawing.RectangleF ShrinkRect(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
            float width = pen.Width;
            if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                float half = width / 2f;
                bounds.X += half;
                bounds.Y += half;
                bounds.Width -= width;
                bounds.Height -= width;
            }
            else
            {
                if (overlapStyle != LanvoDex.PdfBorderOverlapStyle.Inside)
                {
                    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
                }
                float doubleWidth = width * 2f;
                bounds.X += width;
                bounds.Y += width;
                bounds.Width -= doubleWidth;
                bounds.Height -= doubleWidth;
            }
        }
        return bounds;
    }
    /// <summary>
    /// LayoutRow measures and draws one row, overwriting the values with each cell's leftover text.
    /// It returns true when the row must continue or restart on the next page. rowIndex advances
    /// only when the row is complete, and cancel reports the end-row handler's answer.
    /// </summary>
    private bool LayoutRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] values, System.Drawing.RectangleF rowBounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = iyn.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        // The begin-row handler may cancel, skip the row, supply a column span map, replace the
        // style or set a minimal height. The span map is normalized before measuring so spanned
        // columns are already marked -1.
        LanvoDex.Tables.BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        iyt = null;
        rowHeight = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            iyt = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            this.NormalizeSpanMap();
            rowHeight = System.Math.Max(rowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            // A positive measured height is raised to at least MinimalHeight. A measured 0
            // overrides the minimal height, so the row is not drawn on this page.
            float measuredHeight = this.MeasureRow(param, rowIndex, values, rowBounds, out results, cellStyle);
            if (measuredHeight > 0f)
            {
                rowHeight = System.Math.Max(measuredHeight, rowHeight);
            }
            else
            {
                rowHeight = measuredHeight;
            }
            iym = results;
        }
        // Nothing is drawn here. The row counts as incomplete when any cell has remaining text,
        // when results is null because measuring was cancelled, or when no space is left below Y.
        // rowIndex and iyl stay untouched, so the same row is tried again.
        if (rowHeight <= 0f || cancel)
        {
            bool incomplete = this.HasRemainder(results);
            incomplete |= iyp.Height - rowBounds.Y <= 0f;
            return incomplete;
        }
        rowBounds.Height = rowHeight;
        float bottom = rowBounds.Y + rowBounds.Height;
        // A row taller than the remaining page is not drawn and is retried whole on the next page.
        // With only a canvas there is no bottom limit, so the row is drawn anyway.
        if (bottom > iyp.Height && iyo != null)
        {
            return true;
        }
        bool hasRemainder = false;
        System.Drawing.RectangleF cellBounds = rowBounds;
        LanvoDex.Graphics.PdfCanvas canvas = iyo != null ? iyo.Canvas : iyq;
        int skippedCells = 0;
        if (skipRow)
        {
            rowHeight = 0f;
        }
        else
        {
            for (int i = 0; i < columnCount; i++)
            {
                cellBounds.Width = this.GetColumnWidth(i);
                // A spanned column gets no spacing, no cell events and no X advance. The spanning
                // cell to its left already covers it through the widened width from
                // GetColumnWidth.
                bool spanned = iyt != null ? iyt[i] < 0 : false;
                string text = values[i];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += iys;
                    LanvoDex.Tables.BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                // A skipped cell keeps its measured result, so its remaining text still decides
                // whether the row continues.
                LanvoDex.Graphics.PdfStringLayoutResult result = results[i];
                if (!skipRow && !skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null)
                    {
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    }
                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = this.DrawCell(result, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    this.RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, text);
                }
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // The value array is reused. Each cell is replaced by its leftover text, and when
                // any remains the array becomes iyl, which GetRowValues returns for the next page.
                values[i] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // When the begin-cell handlers skipped every cell, the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            rowHeight = 0f;
        }
        if (hasRemainder)
        {
            iyl = values;
        }
        else
        {
            iyl = null;
            rowIndex = rowIndex + 1;
        }
        // On a complete row the index passed to the event is already the next row. The handler's
        // Cancel becomes the out cancel, which LayoutOnPage treats as a full page.
        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }
    /// <summary>
    /// Each span greater than 1 marks the following span−1 entries -1 and jumps past them. For
    /// example, [2,1,1] becomes [2,-1,1]. A negative value the caller put anywhere else throws.
    /// </summary>
    private void NormalizeSpanMap()
    {
        if (iyt != null)
        {
            int count = iyt.Length;
            int i = 0;
            while (i < count)
            {
                int span = iyt[i];
                if (span > 1)
                {
                    int end = span + i;
                    for (i++; i < end && i < count; i++)
                    {
                        iyt[i] = -1;
                    }
                    i--;
                }
                else if (span < 0)
                {
                    throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 5));
                }
                i++;
            }
        }
    }
    /// <summary>
    /// A null array counts as having a remainder. This keeps a row that was cancelled before
    /// measuring from being treated as finished.
    /// </summary>
    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }
        for (int i = 0; i < results.Length; i++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = results[i];
            if (pdfStringLayoutResult.Remainder != null && pdfStringLayoutResult.Remainder != string.Empty)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// MeasureRow lays out every cell's text inside the inner cell box, after the border and
    /// padding are removed, and returns the tallest text height with the padding and border added
    /// back. It returns 0 when the row must move whole to the next page or when nothing fits.
    /// </summary>
    private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] values, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        int columnCount = values.Length;
        float height = 0f;
        if (iyo != null)
        {
            // On a page, the available height is limited by both the page bottom and the bounds.
            // Without a page it stays 0.
            height = System.Math.Min(iyp.Height - bounds.Y, bounds.Height);
        }
        System.Drawing.SizeF cellSize = new System.Drawing.SizeF(iyn[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellPadding = GetTable().Style.CellPadding;
        bool overlap = GetTable().Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        height = 0f;
        cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
        if (cellPadding > 0f)
        {
            cellSize.Height = Shrink(cellSize.Height, cellPadding, false);
        }
        results = new LanvoDex.Graphics.PdfStringLayoutResult[columnCount];
        LanvoDex.Tables.PdfColumnCollection columns = GetTable().Columns;
        for (int i = 0; i < columnCount; i++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult result = null;
            // A spanned column contributes an empty-size result and no text.
            if (iyt != null && iyt[i] < 0)
            {
                result = new LanvoDex.Graphics.PdfStringLayoutResult();
                result.ccl = System.Drawing.SizeF.Empty;
            }
            else
            {
                string text = values[i];
                cellSize.Width = this.GetColumnWidth(i);
                cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
                if (cellPadding > 0f)
                {
                    cellSize.Width = Shrink(cellSize.Width, cellPadding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                LanvoDex.Graphics.PdfStringFormat stringFormat = columns[i].StringFormat;
                if (stringFormat == null)
                {
                    stringFormat = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, stringFormat, cellSize);
                // When the table does not allow crossing pages, any remaining text forces a move.
                // Otherwise a move happens only for the FitElement break type with remaining text.
                bool moveToNextPage = param.Format != null && param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!GetTable().AllowCrossPages)
                {
                    moveToNextPage = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveToNextPage &= !string.IsNullOrEmpty(remainder);
                }
                // The first time a row does not fit, all cells are reset, the row index is
                // remembered in iyu and 0 is returned, so the row restarts on a fresh page. On
                // that page iyu matches and the row may split.
                if (moveToNextPage && iyu != rowIndex)
                {
                    this.ResetResults(results, columnCount, values);
                    iyu = rowIndex;
                    height = 0f;
                    break;
                }
                // With no height left on the page, the cell keeps its whole text with a zero size
                // instead of the layouter's result.
                if (cellSize.Height <= 0f && iyo != null)
                {
                    result = new LanvoDex.Graphics.PdfStringLayoutResult();
                    result.cci = text;
                    result.ccl = System.Drawing.SizeF.Empty;
                }
                else
                {
                    System.Drawing.SizeF actualSize = result.ActualSize;
                    height = System.Math.Max(actualSize.Height, height);
                }
            }
            results[i] = result;
        }
        // The padding and border are added back. For example, a text height of 20 with padding 2
        // and border 1 (not Overlap) gives 20 + 4 + 2 = 26.
        if (height > 0f)
        {
            if (iyo != null)
            {
                height = System.Math.Min(bounds.Height, height);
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
    /// Each of the first count slots gets a fresh result holding that column's text in cci and an
    /// empty size in ccl, so nothing is treated as drawn.
    /// </summary>
    private void ResetResults(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] values)
    {
        for (int i = 0; i < count; i++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
            pdfStringLayoutResult.cci = values[i];
            pdfStringLayoutResult.ccl = System.Drawing.SizeF.Empty;
            results[i] = pdfStringLayoutResult;
        }
    }
    /// <summary>
    /// The widths of spanned columns and the spacing between them are added. For example, widths
    /// [100,80,60], spacing 2 and a span of 2 at column 0 give 182. Columns 1.. are also marked -1.
    /// This applies only when the span map has one entry per column.
    /// </summary>
    private float GetColumnWidth(int columnIndex)
    {
        float width = iyn[columnIndex];
        if (iyt != null && iyt.Length == iyn.Length)
        {
            int span = iyt[columnIndex];
            if (span > 1)
            {
                int count = iyt.Length;
                int end = span + columnIndex;
                float cellSpacing = GetTable().Style.CellSpacing;
                for (int i = columnIndex + 1; i < end && i < count; i++)
                {
                    width += iyn[i] + cellSpacing;
                    iyt[i] = -1;
                }
            }
        }
        return width;
    }
    /// <summary>
    /// Overlap subtracts the width once, otherwise twice, with the result clamped at 0. A negative
    /// width grows the value instead: Shrink(20, −2, false) = 24.
    /// </summary>
    private static float Shrink(float value, float borderWidth, bool overlap)
    {
        if (overlap)
        {
            value -= borderWidth;
        }
        else
        {
            value -= borderWidth * 2f;
        }
        if (value < 0f)
        {
            value = 0f;
        }
        return value;
    }
    /// <summary>
    /// DrawCell paints the cell background and border with alpha-aware transparency, insets to the
    /// text area, then passes the measured text to the canvas with the chosen string format. It
    /// returns the result whose remainder LayoutRow carries on.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int columnIndex, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        LanvoDex.Graphics.PdfCanvas canvas = iyo != null ? iyo.Canvas : iyq;
        bool overlap = GetTable().Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        float cellPadding = GetTable().Style.CellPadding;
        LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
        LanvoDex.Graphics.PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        // This check comes before any painting, so a spanned column gets no background or border
        // of its own.
        if (iyt != null && iyt[columnIndex] == -1)
        {
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        }
        // When not Overlap, the cell is inset by half a pen before painting so its border stays
        // inside its own rectangle.
        if (!overlap)
        {
            bounds = ShrinkRect(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }
        if (backgroundBrush != null)
        {
            float alpha = this.GetBrushAlpha(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(null, backgroundBrush, bounds);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, null, bounds);
            canvas.Restore();
        }
        // The text area is inset by half a pen and by the padding. For example, a pen of 1,
        // padding 2 and a 100-wide cell leave 100 − 1 − 4 = 95.
        bounds = ShrinkRect(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0f)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }
        // An empty result still has its background and border but gets no text.
        if (result.Empty)
        {
            return result;
        }
        LanvoDex.Tables.PdfColumn pdfColumn = GetTable().Columns[columnIndex];
        LanvoDex.Graphics.PdfStringFormat stringFormat;
        // The cell style's format is used when the column format is ignored, and also when the
        // column has no format of its own.
        if (ignoreColumnFormat)
        {
            stringFormat = cellStyle.StringFormat;
        }
        else
        {
            stringFormat = pdfColumn.StringFormat;
        }
        if (stringFormat == null)
        {
            stringFormat = cellStyle.StringFormat;
        }
        System.Drawing.RectangleF textBounds = bounds;
        // The rectangle from this first btk call is used only to fill in a width or height of the
        // text bounds that collapsed to zero or below.
        System.Drawing.RectangleF layoutBounds = canvas.btk(result.ActualSize, textBounds.X, textBounds.Y, stringFormat);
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
        canvas.btk(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, stringFormat);
        return result;
    }
    /// <summary>
    /// Header rows use HeaderStyle, and odd row indexes (1, 3, 5…) use AlternateStyle. A missing
    /// style falls back to DefaultStyle with isHeaderStyle false, so column formats still apply to
    /// such header cells.
    /// </summary>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        LanvoDex.Tables.PdfTableStyle pdfTableStyle = GetTable().Style;
        isHeaderStyle = false;
        LanvoDex.Tables.PdfCellStyle pdfCellStyle;
        if (isHeader)
        {
            pdfCellStyle = pdfTableStyle.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            pdfCellStyle = pdfTableStyle.AlternateStyle;
        }
        else
        {
            pdfCellStyle = pdfTableStyle.DefaultStyle;
        }
        if (pdfCellStyle == null)
        {
            pdfCellStyle = pdfTableStyle.DefaultStyle;
            isHeaderStyle = false;
        }
        return pdfCellStyle;
    }
    /// <summary>
    /// The width left for the columns is the bounds minus count+1 spacings and the border, doubled
    /// for Inside. For example, 500 − 2·4 − 2 = 490 for 3 columns, spacing 2 and a pen of 1 with
    /// Inside. asqz divides it over columns iyv..iyw.
    /// </summary>
    private float[] GetColumnWidths(System.Drawing.RectangleF bounds)
    {
        int count = iyw - iyv + 1;
        LanvoDex.Tables.PdfTableStyle pdfTableStyle = GetTable().Style;
        LanvoDex.Graphics.PdfPen borderPen = pdfTableStyle.BorderPen;
        float borderWidth;
        if (borderPen != null)
        {
            borderWidth = borderPen.Width;
        }
        else
        {
            borderWidth = 0f;
        }
        if (pdfTableStyle.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - pdfTableStyle.CellSpacing * (count + 1) - borderWidth;
        float[] array = GetTable().Columns.asqz(width, iyv, iyw);
        return array;
    }
    /// <summary>
    /// A pending remainder always wins over a fresh row. Any change aspy makes to rowIndex stays
    /// local, because rowIndex is passed by value.
    /// </summary>
    private string[] GetRowValues(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param)
    {
        string[] result;
        if (iyl != null)
        {
            result = iyl;
        }
        else
        {
            result = GetTable().aspy(ref rowIndex);
            result = this.FilterColumns(result);
        }
        return result;
    }
    /// <summary>
    /// A solid brush uses its color's alpha. A gradient uses the alpha of its first linear color,
    /// falling back to the first interpolation color when both linear colors are empty or fully
    /// transparent. Any other brush is opaque (1).
    /// </summary>
    private float GetBrushAlpha(LanvoDex.Graphics.PdfBrush brush)
    {
        float result = 1f;
        LanvoDex.Graphics.PdfSolidBrush pdfSolidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush pdfLinearGradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
        if (pdfSolidBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = pdfSolidBrush.Color;
            result = color.A / 255f;
        }
        else if (pdfLinearGradientBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor startColor = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor endColor = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor[] array = pdfLinearGradientBrush.LinearColors;
            if (array != null)
            {
                startColor = array[0];
                endColor = array[1];
            }
            bool hasColor = !startColor.IsEmpty || !endColor.IsEmpty;
            if (!hasColor || (startColor.A == 0 && endColor.A == 0))
            {
                LanvoDex.Graphics.PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                startColor = interpolationColors.Colors[0];
            }
            result = startColor.A / 255f;
        }
        return result;
    }
    /// <summary>
    /// The event args are built only when the widget's flag is set. Otherwise the page is not
    /// cancelled and the bounds and start row stay unchanged.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex)
    {
        bool result = false;
        if (LayoutWidget().RaiseBeginPageLayout)
        {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            LayoutWidget().bhp(lightTableBeginPageLayoutEventArgs);
            result = lightTableBeginPageLayoutEventArgs.Cancel;
            bounds = lightTableBeginPageLayoutEventArgs.Bounds;
            startRowIndex = lightTableBeginPageLayoutEventArgs.StartRowIndex;
        }
        return result;
    }
    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(TableLayouter.LayoutState state)
    {
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs result = null;
        if (LayoutWidget().RaiseEndPageLayout)
        {
            LanvoDex.Tables.PdfTableLayoutResult tableLayoutResult = this.CreateResult(state);
            // When no remainder is pending, izd is already the next row, so one is subtracted to
            // report the last row actually laid out on this page.
            int lastRowIndex = state.izd;
            if (iyl == null)
            {
                lastRowIndex--;
            }
            result = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(tableLayoutResult, state.izc, lastRowIndex);
            LayoutWidget().bhp(result);
        }
        return result;
    }
    private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        LanvoDex.Tables.BeginRowLayoutEventArgs result = null;
        // When the table's flag is not set, null is returned. LayoutRow then uses its own cell
        // style and takes no cancel, skip, span map or minimal height.
        if (GetTable().RaiseBeginRowLayout)
        {
            LanvoDex.Tables.BeginRowLayoutEventArgs beginRowLayoutEventArgs = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
            GetTable().aspy(beginRowLayoutEventArgs);
            result = beginRowLayoutEventArgs;
        }
        return result;
    }
    private bool RaiseEndRowLayout(int rowIndex, bool layoutCompleted, System.Drawing.RectangleF rowBounds)
    {
        bool result = false;
        // Only the handler's Cancel is read back. When the flag is off, the row is never
        // cancelled.
        if (GetTable().RaiseEndRowLayout)
        {
            LanvoDex.Tables.EndRowLayoutEventArgs endRowLayoutEventArgs = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, layoutCompleted, rowBounds);
            GetTable().aspy(endRowLayoutEventArgs);
            result = endRowLayoutEventArgs.Cancel;
        }
        return result;
    }
    private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string value)
    {
        LanvoDex.Tables.BeginCellLayoutEventArgs result = null;
        // When the flag is off, null is returned and LayoutRow treats the cell as not skipped.
        if (GetTable().RaiseBeginCellLayout)
        {
            LanvoDex.Tables.BeginCellLayoutEventArgs beginCellLayoutEventArgs = new LanvoDex.Tables.BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            GetTable().aspy(beginCellLayoutEventArgs);
            result = beginCellLayoutEventArgs;
        }
        return result;
    }
    private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string value)
    {
        // This is raised for every non-spanned cell, including skipped ones, after the cell is
        // drawn.
        if (GetTable().RaiseEndCellLayout)
        {
            LanvoDex.Tables.EndCellLayoutEventArgs endCellLayoutEventArgs = new LanvoDex.Tables.EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            GetTable().aspy(endCellLayoutEventArgs);
        }
    }
    private partial class LayoutState
    {
        /// <summary>
        /// As used in this file, LayoutOnPage fills iyz with the page, iza with the used bounds,
        /// izc with the first row, izd with the next row and izb with the stop flag. DoLayout and
        /// the result builders read them back.
        /// </summary>
        public LayoutState()
        {
        }
    }
}
