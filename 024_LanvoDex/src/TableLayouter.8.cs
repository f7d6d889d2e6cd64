/*
 * Lays out a PdfTable's text rows onto a single canvas or across a chain of pages. LayoutInBounds
 * stores the canvas and passes a bounds-only parameter set to jni. LayoutElement, the override
 * entry point, checks the column range, computes column widths once, then lays out one page at a
 * time through LayoutOnPage until rows run out, an event cancels, or one-page mode ends it.
 * LayoutOnPage draws header rows and then data rows through LayoutRow, which measures cells with
 * MeasureRow, draws them with DrawCell and keeps unfitted text in jnj for the next page. Shared
 * fields hold the current page (jnm), its client size (jnn), the working bounds (jnp), cell
 * spacing (jnq), column widths (jnl) and the per-row span map (jnr).
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System.Drawing;

internal class TableLayouter : GridLayouterBase
{
    /// <summary>
    /// Casts the laid-out element with as, so this returns null rather than throwing if the element
    /// is not a PdfTable.
    /// </summary>
    public PdfTable GetTable()
    {
        return jnf() as PdfTable;
    }

    internal TableLayouter(PdfTable table) : base(table)
    {
    }

    /// <summary>
    /// The empty size gives a zero width, which LayoutElement replaces with the client width left
    /// to the right of location.X; a zero height is filled to the page bottom only when a page is
    /// set.
    /// </summary>
    public void LayoutAt(PdfCanvas graphics, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(graphics, bounds);
    }

    public void LayoutInBounds(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\x12\x10\x0e\x0f\f\x0b\n\t\b\x07\x06\x05\x04\x03\x17r\x03\x02q\x00oo\ff\r\x19/\t^\x18\x19\x072?\b\x19.EHm\x02\x15", 12));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // Kept in jno because page, drawing and size lookups fall back to this canvas whenever no
        // page (jnm) is set.
        this.jno = graphics;
        jni(layoutParams);
    }

    protected override PdfLayoutResult LayoutElement(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("7+LVq.Nv\"kz?ds\x0e\x19(ry+e'T8l/4s4", 2));
        }
        // A non-table format is wrapped so its column range can be read; with a null format, jnt
        // and jnu keep their current values.
        PdfTableLayoutFormat format = this.GetTableFormat(param.Format);
        if (format != null)
        {
            jnt = format.StartColumnIndex;
            jnu = format.EndColumnIndex;
        }
        // An end column of 0 is taken to mean through the last column; with 5 columns and a range
        // of 0..0, jnu becomes 4.
        if (jnu == 0)
        {
            jnu = GetTable().Columns.Count - 1;
        }
        if (jnu < jnt)
        {
            throw new PdfTableException(PdfNamedAction.b("\"^j4 \f}0\rz{\r5ny*@DxrGz,FO+", 2));
        }
        int columnCount = GetTable().Columns.Count;
        if (jnt < 0 || jnt >= columnCount || jnu >= columnCount || jnu - jnt > columnCount)
        {
            throw new PdfTableException(PdfNamedAction.b("\"^j4 \f}0\rz{\r5ny*@DxrGz,FO+", 2));
        }
        // jns records the row that has already been deferred once by MeasureRow; -2 matches no
        // row, including the -1 used for a header built from columns.
        jns = -2;
        // Clears the pending split-row text (jnj) and the last cell results (jnk) so nothing
        // carries over from an earlier layout.
        jnj = null;
        jnk = null;
        jnm = param.Page;
        // Without a page, the canvas client size limits the layout.
        jnn = jnm != null ? jnm.GetClientSize() : jno.ClientSize;
        jnp = param.Bounds;
        LayoutState state = null;
        if (format != null && param.Format.UsePaginateBounds)
        {
            jnp = jnf(param);
        }
        // A non-positive width is replaced by the space to the right of X; a client width of 595
        // with X at 50 gives 545, and a negative value throws.
        if (jnp.Width <= 0f)
        {
            float width = jnn.Width - jnp.X;
            if (width < 0f)
            {
                throw new PdfTableException(PdfNamedAction.b("(`m6\"d\rUI{~\x011h|/KbGh4~8M]=q", 2));
            }
            jnp.Width = width;
        }
        param.Bounds = jnp;
        PdfTableStyle style = GetTable().Style;
        jnq = style.CellSpacing;
        // When headers come from rows, the first data row follows them; a HeaderRowCount of 2
        // starts data at row 2.
        int startRow = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
        // Widths are computed once from the first page's bounds and reused on every following
        // page.
        jnl = this.GetColumnWidths(param.Bounds);
        bool firstPage = true;
        // Each pass lays out one page. A begin-page handler may change the bounds and start row
        // through ref, or cancel; an end-page handler may also cancel. The loop stops on a cancel
        // or when the page state is finished.
        while (true)
        {
            bool cancel = this.RaiseBeginPageLayout(jnm, ref jnp, ref startRow);
            if (!cancel)
            {
                state = this.LayoutOnPage(startRow, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (cancel || state.Finished)
            {
                break;
            }
            // jni(jnm) gives the next page, and its client size is refreshed. The next page
            // resumes at EndRowIndex, which is the same row again when its text was split and is
            // held in jnj.
            jnm = jni(jnm);
            jnn = jnm != null ? jnm.GetClientSize() : jno.ClientSize;
            firstPage = false;
            startRow = state.EndRowIndex;
            // Bounds for later pages come from jnf(param); a zero height moves Y to 0 so
            // LayoutOnPage fills the page from the top.
            jnp = jnf(param);
            if (jnp.Height == 0f)
            {
                jnp.Y = 0f;
            }
        }
        return GetLayoutResult(state);
    }

    /// <summary>
    /// Returns the format itself when it is already a table format, null when none is given, and
    /// otherwise a new table format built from it.
    /// </summary>
    private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        if (format != null && tableFormat == null)
        {
            tableFormat = new PdfTableLayoutFormat(format);
        }
        return tableFormat;
    }

    /// <summary>
    /// Packs the last page's state, its end row index and the last measured cell results (jnk) into
    /// the table result.
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(TableLayouter.LayoutState state)
    {
        PdfPageBase page = state != null ? state.Page : jnm;
        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, bounds, state.EndRowIndex, jnk);
    }

    /// <summary>
    /// Lays out header rows and then data rows on the current page until rows run out, a row no
    /// longer fits, or an event stops it. It then draws the outer border and reports where it
    /// stopped. startBounds keeps the outer rectangle, so the reported height runs from its top to
    /// below the last row, spacing and border.
    /// </summary>
    private TableLayouter.LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = jnp;
        // On a page, a zero height means use everything down to the client bottom.
        if (bounds.Height == 0f && jnm != null)
        {
            bounds.Height = jnn.Height - bounds.Y;
        }
        RectangleF startBounds = bounds;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Reserves one spacing in each direction up front, because each row adds spacing only
        // before itself.
        bounds.Height -= jnq;
        bounds.Width -= jnq;
        float rowHeight = 0f;
        TableLayouter.LayoutState state = new TableLayouter.LayoutState();
        bool noSpace = false;
        // Header rows are drawn on the first page, and on every page when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-sourced headers restart the index at 0 so rows 0..HeaderRowCount-1 are drawn first;
        // a count of zero or less turns the header off.
        if (drawHeader && !headerFromColumns)
        {
            if (headerRowCount <= 0)
            {
                drawHeader = false;
            }
            else
            {
                rowIndex = 0;
            }
        }
        // A row split on the previous page is set aside while headers are drawn, so GetRowData
        // reads header rows instead of that remainder. It is restored once the header is done.
        string[] pendingRow = jnj;
        if (drawHeader)
        {
            jnj = null;
        }
        PdfCanvas canvas = jnm != null ? jnm.Canvas : jno;
        while (true)
        {
            string[] rowData;
            // A header built from columns uses row index -1 and the table's aweg text. If that is
            // null, the header is turned off and the loop restarts with the data rows.
            if (drawHeader && headerFromColumns)
            {
                rowIndex = -1;
                rowData = GetTable().aweg();
                if (rowData == null)
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    jnj = pendingRow;
                    continue;
                }
                rowData = this.TrimToColumnRange(rowData);
            }
            else
            {
                rowData = this.GetRowData(rowIndex, param);
            }
            // A null row means the table has no more rows, so the page state is marked finished.
            bool stop = rowData == null;
            if (rowData == null)
            {
                state.Finished = true;
            }
            else
            {
                // Cell spacing goes above every row, including the first.
                bounds.Y += jnq;
                bounds.Height -= jnq;
                bool pageFull = this.LayoutRow(param, ref rowIndex, rowData, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= pageFull;
                // A row that produced no height while rowIndex is still at startRow, or while
                // drawing a header, can never fit. This ends the page and later throws.
                noSpace |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
                stop |= noSpace;
            }
            if (stop)
            {
                break;
            }
            // A column header is a single row, and row headers end when rowIndex reaches
            // HeaderRowCount. Data then resumes at startRow with any pending text restored; with
            // HeaderRowCount 2 and startRow 10, rows 0 and 1 are drawn and then row 10.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRow;
                jnj = pendingRow;
            }
        }
        // Trailing spacing counts only if the last row actually took height.
        if (rowHeight > 0f)
        {
            bounds.Y += jnq;
        }
        if (borderPen != null)
        {
            // Adds the pen width so the reported height includes the bottom border.
            bounds.Y += borderPen.Width;
        }
        state.Page = jnm;
        state.StartRowIndex = startRow;
        state.EndRowIndex = rowIndex;
        state.Bounds = startBounds;
        state.Bounds.Height = bounds.Y - startBounds.Y;
        RectangleF borderBounds = state.Bounds;
        // In Overlap style, half a pen width is first taken off the height. The rectangle is then
        // inset by half a pen on each side, so the stroke, which is centered on the path, stays
        // inside these bounds.
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ShrinkByBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        // The border is drawn only when its bottom is above the client height. Its alpha comes
        // from the pen color, so A=128 gives about 0.502, and Save/Restore keeps that transparency
        // from affecting later drawing.
        if (borderPen != null && borderBounds.Bottom < jnn.Height)
        {
            PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }
        // With no format or OnePage layout, the page loop in LayoutElement stops after this page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;
        // Throws when nothing could fit, or when the loop stopped during a header that still had
        // unfinished text.
        if (noSpace || (jnj != null && drawHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("'Pb;2S^c.@E#|w!UGt& jv)qor\x19/Tq{$cvq", 1));
        }
        return state;
    }

    /// <summary>
    /// Copies the inclusive range jnt..jnu; with jnt 1 and jnu 3, three elements (1, 2, 3) are
    /// copied. When both are 0, the row is returned as is.
    /// </summary>
    private string[] TrimToColumnRange(string[] row)
    {
        string[] result = row;
        if (row != null && (jnu != 0 || jnt != 0))
        {
            int length = jnu - jnt + 1;
            result = new string[length];
            Array.Copy(row, jnt, result, 0, length);
        }
        return result;
    }

    /// <summary>
    /// Overlap insets by half the pen on each side, and Inside insets by the full pen. A 2-point
    /// pen with Inside turns (0,0,100,50) into (2,2,96,46). A null pen returns the bounds
    /// unchanged, and any other style throws.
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
            throw new ArgumentException(PdfNamedAction.b("\x13AZF?G:5I~_Q:x-\x1f~hf-'{)Xf+YkI/+\x1d%", 8));
        }
        return bounds;
    }

    /// <summary>
    /// Lays out one row. It raises the begin-row event, measures the cells, checks the fit, draws
    /// each cell and writes each cell's remainder back into row. If any text remains, row is kept
    /// in jnj and rowIndex is not advanced, so the row continues on the next page; otherwise
    /// rowIndex moves on. Returns true when the page can take no more of this row.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = jnl.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        jnr = null;
        height = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            jnr = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            // Covered columns in the handler's span map are marked -1 before any measuring or
            // drawing.
            this.NormalizeSpanMap();
            height = Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            // A positive measure is combined with the handler's minimal height. Zero or less
            // replaces it, so a row deferred by MeasureRow gets no height at all.
            float measuredHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
            if (measuredHeight > 0f)
            {
                height = Math.Max(measuredHeight, height);
            }
            else
            {
                height = measuredHeight;
            }
            jnk = results;
        }
        // Nothing is drawn here. It returns true (page done) if any cell still has text, if
        // results stayed null because of a cancel, or if Y is already at or past the client
        // height.
        if (height <= 0f || cancel)
        {
            bool result = this.HasRemainder(results);
            result |= jnn.Height - bounds.Y <= 0f;
            return result;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // On a page, a row taller than the remaining space is not drawn, and the whole row waits
        // for the next page.
        if (bottom > jnn.Height && jnm != null)
        {
            return true;
        }
        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = jnm != null ? jnm.Canvas : jno;
        int skippedCells = 0;
        // A skipped row draws nothing and gets zero height, but it still counts as complete, so
        // the index advances.
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = this.GetCellWidth(column);
                // Covered columns get no spacing, events or X advance; their width is already
                // included in the spanning cell from GetCellWidth.
                bool spanned = jnr != null && jnr[column] < 0;
                string text = row[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += jnq;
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
                PdfStringLayoutResult cellResult = results[column];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
                    // A header row drawn with the header style ignores the per-column string
                    // formats.
                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    this.RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
                }
                string remainder = cellResult.Remainder;
                if (!string.IsNullOrEmpty(remainder))
                {
                    hasRemainder = true;
                }
                // Each remainder replaces the cell text, so a carried row holds only the text that
                // did not fit.
                row[column] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // If every cell was skipped by handlers, the row takes no height.
        if (skippedCells == columnCount)
        {
            height = 0f;
        }
        if (hasRemainder)
        {
            jnj = row;
        }
        else
        {
            jnj = null;
            rowIndex = rowIndex + 1;
        }
        // The end-row handler's cancel is returned through cancel; completed is true only when no
        // text is left.
        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// For each span greater than 1, marks the following span-1 entries -1, clipped at the array
    /// end, and steps past them. A negative entry set by the handler throws. For example, [3,0,0,1]
    /// becomes [3,-1,-1,1].
    /// </summary>
    private void NormalizeSpanMap()
    {
        if (jnr == null)
        {
            return;
        }
        int count = jnr.Length;
        int index = 0;
        while (index < count)
        {
            int span = jnr[index];
            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < count)
                {
                    jnr[index] = -1;
                    index++;
                }
                index--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("'@]G\x12\"XQ(Nbf;&Z2*&@]Gs5Hyk;$agzl", 19));
            }
            index++;
        }
    }

    /// <summary>
    /// Null results count as having a remainder, so a cancelled row ends the page.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }
        foreach (PdfStringLayoutResult result in results)
        {
            if (!string.IsNullOrEmpty(result.Remainder))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measures every cell with PdfStringLayouter in an area reduced by border and padding, fills
    /// results, and returns the tallest text height grown back by padding and border. With a page,
    /// the available height is the smaller of the space to the page bottom and bounds.Height;
    /// without a page, it is 0.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int columnCount = row.Length;
        float height = 0f;
        if (jnm != null)
        {
            height = Math.Min(jnn.Height - bounds.Y, bounds.Height);
        }
        SizeF cellSize = new SizeF(jnl[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = GetTable().Style.CellPadding;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // With a height of 100, a border of 1 in non-overlap style gives 98, and a padding of 2
        // then gives 94.
        cellSize.Height = Deflate(cellSize.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            cellSize.Height = Deflate(cellSize.Height, padding, false);
        }
        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = GetTable().Columns;
        for (int column = 0; column < columnCount; column++)
        {
            PdfStringLayoutResult result;
            // A covered column gets an empty result of zero size.
            if (jnr != null && jnr[column] < 0)
            {
                result = new PdfStringLayoutResult();
                result.ckd = SizeF.Empty;
            }
            else
            {
                string text = row[column];
                cellSize.Width = this.GetCellWidth(column);
                cellSize.Width = Deflate(cellSize.Width, borderWidth, overlap);
                if (padding > 0f)
                {
                    cellSize.Width = Deflate(cellSize.Width, padding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's own format comes first, with the cell style's format as fallback.
                PdfStringFormat format = columns[column].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                // When the table may not cross pages, any leftover text forces a deferral;
                // otherwise only a FitElement break does. The first time a row needs this, every
                // cell keeps its full text, jns remembers the row and 0 is returned, so the row
                // moves whole to the next page. A second attempt on the same row is split
                // normally.
                bool fitElement = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!GetTable().AllowCrossPages)
                {
                    fitElement = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    fitElement = fitElement && !string.IsNullOrEmpty(remainder);
                }
                if (fitElement && jns != rowIndex)
                {
                    this.FillUnlaidResults(results, columnCount, row);
                    jns = rowIndex;
                    return 0f;
                }
                // With no vertical room on a page, the cell keeps its full text in ckb with an
                // empty size.
                if (cellSize.Height <= 0f && jnm != null)
                {
                    result = new PdfStringLayoutResult();
                    result.ckb = text;
                    result.ckd = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = result.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }
            }
            results[column] = result;
        }
        // A negative amount in Deflate adds instead. A text height of 30 with a padding of 2
        // becomes 34, and a border of 1 in non-overlap style then gives 36; on a page, the height
        // is first capped at bounds.Height.
        if (height > 0f)
        {
            if (jnm != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (padding > 0f)
            {
                height = Deflate(height, -padding, false);
            }
            height = Deflate(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Each cell gets a fresh result holding the row's full text in ckb and an empty size.
    /// </summary>
    private void FillUnlaidResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int index = 0; index < count; index++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.ckb = row[index];
            result.ckd = SizeF.Empty;
            results[index] = result;
        }
    }

    /// <summary>
    /// Only when the span map covers every column, a span widens the cell by each covered column
    /// plus spacing and marks those columns -1. Widths [100,80,60] with spacing 5 and a span of 3
    /// give 100+85+65=250.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float width = jnl[column];
        if (jnr != null && jnr.Length == jnl.Length)
        {
            int span = jnr[column];
            if (span > 1)
            {
                int count = jnr.Length;
                int end = span + column;
                float spacing = GetTable().Style.CellSpacing;
                for (int index = column + 1; index < end && index < count; index++)
                {
                    width += jnl[index] + spacing;
                    jnr[index] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Subtracts the amount once for overlap and twice otherwise, never going below 0.
    /// </summary>
    private static float Deflate(float value, float amount, bool overlap)
    {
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

    /// <summary>
    /// Draws the background, then the border, then the text inset by half a pen and the padding.
    /// Covered columns draw nothing. In non-overlap style the cell is first inset by half a pen so
    /// the centered stroke stays inside it.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = jnm != null ? jnm.Canvas : jno;
        bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = GetTable().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush background = cellStyle.BackgroundBrush;
        if (jnr != null && jnr[column] == -1)
        {
            return new PdfStringLayoutResult();
        }
        if (!overlap)
        {
            bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (background != null)
        {
            float brushAlpha = this.GetBrushAlpha(background);
            canvas.Save();
            canvas.SetTransparency(brushAlpha);
            canvas.DrawRectangle((PdfPen)null, background, bounds);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float penAlpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(penAlpha);
            canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            canvas.Restore();
        }
        bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }
        // With an empty result, the background and border still appear but no text is drawn.
        if (result.Empty)
        {
            return result;
        }
        PdfColumn columnInfo = GetTable().Columns[column];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : columnInfo.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        // ceb gives the aligned rectangle for the measured text size, which fills in a width or
        // height that has shrunk to zero or less.
        RectangleF alignedBounds = canvas.ceb(result.ActualSize, textBounds.X, textBounds.Y, format);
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
        canvas.ceb(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Header rows use HeaderStyle, odd indexes use AlternateStyle and even ones use DefaultStyle,
    /// so row 3 is alternate. A null style falls back to DefaultStyle and clears isHeaderStyle.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfCellStyle cellStyle;
        PdfTableStyle style = GetTable().Style;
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
    /// Removes one spacing per column plus one, and the table border, before awfh splits the rest.
    /// Width 500, 4 columns, spacing 2 and a 1-point Inside pen leave 500-10-2=488.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int columnCount = jnu - jnt + 1;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        return GetTable().Columns.awfh(width, jnt, jnu);
    }

    /// <summary>
    /// A pending split row is returned first; otherwise the next row comes from awef, which may
    /// change rowIndex, and is trimmed to the column range.
    /// </summary>
    private string[] GetRowData(int rowIndex, PdfLayoutParams param)
    {
        if (jnj != null)
        {
            return jnj;
        }
        string[] row = GetTable().awef(ref rowIndex);
        row = this.TrimToColumnRange(row);
        return row;
    }

    /// <summary>
    /// A solid brush gives A/255. A linear gradient uses its first color's alpha, or the first
    /// interpolation color when both linear colors are empty or fully transparent. Any other brush
    /// counts as opaque (1).
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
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
            PdfRGBColor start = new PdfRGBColor(0, 0, 0);
            PdfRGBColor end = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null)
            {
                start = colors[0];
                end = colors[1];
            }
            if ((start.IsEmpty && end.IsEmpty) || (start.A == 0 && end.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                start = blend.Colors[0];
            }
            alpha = start.A / 255f;
        }
        return alpha;
    }

    /// <summary>
    /// Raised only when the element's flag is set; the handler may replace the bounds and start row
    /// and may cancel.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (jnf().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            jnf().bso(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// Without a pending row, EndRowIndex points past the last row laid out, so one is subtracted.
    /// If rows 0..9 were laid, EndRowIndex is 10 and 9 is reported.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(TableLayouter.LayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (jnf().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int endRow = state.EndRowIndex;
            if (jnj == null)
            {
                endRow--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, endRow);
            jnf().bso(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when row events are off, which LayoutRow reads as no cancel, no skip and no
    /// span map.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        if (GetTable().RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            GetTable().awef(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        if (GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            GetTable().awef(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (GetTable().RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
            GetTable().awef(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
    {
        if (GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
            GetTable().awef(args);
        }
    }

    /// <summary>
    /// Holds one page's outcome: its page, its outer bounds, the row range covered, and whether
    /// layout is finished.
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
