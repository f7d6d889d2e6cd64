/*
 * Lays out the rows of a PdfTable onto a canvas or a run of pages, measuring each cell's text,
 * drawing backgrounds, borders and text, and carrying text that does not fit on to the next page.
 * LayoutInBounds stores the canvas in jqc and passes the bounds to jpw. LayoutContent checks the
 * column range, computes column widths once, and then runs a page loop. In that loop, begin-page
 * and end-page events wrap each call to LayoutPage, and jpw(page) supplies the next page.
 * LayoutPage walks the header and body rows through LayoutRow, which measures cells with
 * MeasureRow and paints them with DrawCell. The current page, client size, bounds, column widths,
 * span map and leftover row text live in shared fields that these methods read and update in that
 * order.
 */
using LanvoDex.Graphics;
using System;
using System.Drawing;
using LanvoDex.Tables;
using LanvoDex;

internal class LightTableLayouter : GridLayoutBase
{
    /// <summary>
    /// Casts the element returned by jpt() to PdfTable with an as cast, so it is null for any other
    /// element type.
    /// </summary>
    public PdfTable Table
    {
        get
        {
            return this.jpt() as PdfTable;
        }
    }

    internal LightTableLayouter(PdfTable table)
        : base(table)
    {
    }

    /// <summary>
    /// Starts layout at a point with an empty size. A zero width makes LayoutContent use the
    /// remaining client width from X, and a zero height makes LayoutPage stretch to the page bottom
    /// when there is a page.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Requires a canvas, which is kept in jqc and used for drawing whenever no page is set. The
    /// bounds go to jpw inside a fresh PdfLayoutParams with no page or format.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        PdfLayoutParams param;
        param = new PdfLayoutParams();
        param.Bounds = bounds;
        this.jqc = canvas;
        this.jpw(param);
    }

    /// <summary>
    /// Drives the page loop. It validates the column range, resets per-layout state, fixes the
    /// bounds and column widths, then lays out one page at a time until the rows run out, a
    /// one-page layout ends or an event handler cancels.
    /// </summary>
    protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("paginationParams");
        }
        PdfTableLayoutFormat format = this.GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            this.jqh = format.StartColumnIndex;
            this.jqi = format.EndColumnIndex;
        }
        // An end index of 0 is taken as the last column, so a format with EndColumnIndex 0 lays
        // out every column from StartColumnIndex; e.g. 5 columns give jqi = 4.
        if (this.jqi == 0)
        {
            this.jqi = this.Table.Columns.Count - 1;
        }
        if (this.jqi < this.jqh)
        {
            throw new PdfTableException("EndColumnIndex less than StartColumnIndex");
        }
        int columnCount = this.Table.Columns.Count;
        if (this.jqh < 0 || this.jqh >= columnCount)
        {
            throw new PdfTableException("Invalid StartColumnIndex");
        }
        if (this.jqi >= columnCount)
        {
            throw new PdfTableException("Invalide EndColumnIndex");
        }
        if (this.jqi - this.jqh > columnCount)
        {
            throw new PdfTableException("EndColumnIndex do not work");
        }
        // jqg records the row that was last refused a page break; -2 matches no row, not even the
        // header index -1. jpx (leftover row text) and jpy (last cell results) are cleared so
        // nothing carries over from an earlier layout.
        this.jqg = -2;
        this.jpx = null;
        this.jpy = null;
        this.jqa = param.Page;
        // Without a page, the canvas client size limits the layout.
        this.jqb = (this.jqa != null) ? this.jqa.GetClientSize() : this.jqc.ClientSize;
        this.jqd = param.Bounds;
        PdfTableLayoutResult result = null;
        RowLayoutState state = null;
        // With UsePaginateBounds, the first page takes the same jpt(param) bounds that later pages
        // use.
        if ((format != null) && (param.Format.UsePaginateBounds))
        {
            this.jqd = this.jpt(param);
        }
        // A zero or negative width means fill to the right edge; e.g. client width 500 and X 40
        // give width 460. An X past the edge throws.
        if (this.jqd.Width <= 0.0f)
        {
            float width = this.jqb.Width - this.jqd.X;
            if (width < 0.0f)
            {
                throw new PdfTableException("No room for painting");
            }
            this.jqd.Width = width;
        }
        param.Bounds = this.jqd;
        PdfTableStyle style = this.Table.Style;
        this.jqe = style.CellSpacing;
        int startRow;
        // When headers come from data rows, body layout starts after them; e.g. HeaderRowCount 2
        // makes the first body row index 2.
        if (style.HeaderSource == PdfHeaderSource.Rows)
        {
            startRow = style.HeaderRowCount;
        }
        else
        {
            startRow = 0;
        }
        // Widths are computed once from the first page's bounds and reused on every later page.
        this.jpz = this.GetColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // The begin-page handler may cancel, or move the bounds and the start row, before the
            // page is laid out.
            bool cancel = this.RaiseBeginPageLayout(this.jqa, ref this.jqd, ref startRow);
            if (!cancel)
            {
                state = this.LayoutPage(startRow, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(state);
                if (endArgs == null)
                {
                    cancel = false;
                }
                else
                {
                    cancel = endArgs.Cancel;
                }
            }
            // state is null only if the very first begin-page handler cancels; the short-circuit
            // on cancel keeps state.Finished from being read in that case.
            if (cancel || state.Finished)
            {
                break;
            }
            this.jqa = this.jpw(this.jqa);
            this.jqb = (this.jqa != null) ? this.jqa.GetClientSize() : this.jqc.ClientSize;
            firstPage = false;
            // LastRowIndex is the row to resume from. LayoutRow advances the index only after a
            // row is fully drawn, so a row broken across pages resumes with its leftover text in
            // jpx.
            startRow = state.LastRowIndex;
            this.jqd = this.jpt(param);
            // A zero-height bounds restarts at the top of the next page, and LayoutPage then fills
            // the height down to the page bottom.
            if (this.jqd.Height == 0f)
            {
                this.jqd.Y = 0f;
            }
        }
        // If the first begin-page handler cancelled, BuildResult falls back to the current page,
        // empty bounds and row 0.
        result = this.BuildResult(state);
        return result;
    }

    /// <summary>
    /// Returns the format itself when it is already a table format, wraps any other non-null format
    /// in a new table format, and returns null for null, which leaves jqh and jqi unchanged.
    /// </summary>
    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        if ((format != null) && (tableFormat == null))
        {
            tableFormat = new PdfTableLayoutFormat(format);
        }
        return tableFormat;
    }

    /// <summary>
    /// Packs the page, the bounds used and the resume row of one page, together with the last row's
    /// per-cell results from jpy, into the public result.
    /// </summary>
    private PdfTableLayoutResult BuildResult(RowLayoutState state)
    {
        PdfPageBase page;
        RectangleF bounds;
        int lastRowIndex;
        if (state != null)
        {
            page = state.Page;
            bounds = state.Bounds;
            lastRowIndex = state.LastRowIndex;
        }
        else
        {
            page = this.jqa;
            bounds = RectangleF.Empty;
            lastRowIndex = 0;
        }
        PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, lastRowIndex, this.jpy);
        return result;
    }

    /// <summary>
    /// Lays out rows on the current page or canvas from startRow, header rows first when shown. It
    /// stops when the data runs out, a row does not fit or breaks, or a handler cancels. It then
    /// frames the used area with the table border and returns where to resume.
    /// </summary>
    private RowLayoutState LayoutPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = this.jqd;
        // A zero height means "to the bottom of the page"; with no page the height stays 0.
        if (bounds.Height == 0f && this.jqa != null)
        {
            bounds.Height = this.jqb.Height - bounds.Y;
        }
        // The unadjusted bounds are kept so that the reported area and the frame include the
        // border and spacing.
        RectangleF startBounds = bounds;
        PdfTableStyle style = this.Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = AdjustBounds(bounds, borderPen, style.BorderOverlapStyle);
        }
        // One spacing comes off the width and height here, and each row adds another before
        // itself, so n rows use n+1 spacings vertically.
        bounds.Height -= this.jqe;
        bounds.Width -= this.jqe;
        float rowHeight = 0f;
        RowLayoutState state = new RowLayoutState();
        bool layoutFailed = false;
        // The header is drawn on the first page, and on later pages only with RepeatHeader.
        bool isHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-sourced headers are the first HeaderRowCount data rows, so the index jumps to 0 for
        // them; with no header rows the header is dropped.
        if (isHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                isHeader = false;
            }
        }
        // Leftover text from a row broken on the previous page is set aside while the header
        // draws, so header rows read fresh data; it is restored when the body starts.
        string[] savedRow = this.jpx;
        if (isHeader)
        {
            this.jpx = null;
        }
        PdfCanvas canvas;
        if (this.jqa == null)
        {
            canvas = this.jqc;
        }
        else
        {
            canvas = this.jqa.Canvas;
        }
        while (true)
        {
            string[] row = null;
            // Column-sourced headers use index -1 and take their texts from axxj(). If that
            // returns null, layout switches straight to the body rows.
            if (isHeader && headerFromColumns)
            {
                rowIndex = -1;
                row = this.Table.axxj();
                if (row == null)
                {
                    isHeader = false;
                    rowIndex = startRow;
                    this.jpx = savedRow;
                    continue;
                }
                row = this.TrimColumns(row);
            }
            else
            {
                row = this.GetRowData(rowIndex, param);
            }
            // A null row means the data is exhausted, which ends the whole table layout and not
            // just this page.
            bool stop = (row == null);
            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                // Each row starts one spacing below the previous one.
                bounds.Y += this.jqe;
                bounds.Height -= this.jqe;
                bool rowBroken = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, isHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= rowBroken;
                // Layout fails when nothing could be placed on the page's first row or on a header
                // row, since rowIndex still equals startRow there. This ends the loop and throws
                // below.
                layoutFailed |= rowHeight <= 0f && (startRow == rowIndex || isHeader);
                stop |= layoutFailed;
            }
            if (stop)
            {
                break;
            }
            // A column-sourced header is a single row, and a row-sourced header ends once rowIndex
            // reaches HeaderRowCount. Body layout then resumes at startRow with the saved leftover
            // text.
            if (isHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                isHeader = false;
                rowIndex = startRow;
                this.jpx = savedRow;
            }
        }
        // The closing spacing below the last row and room for the bottom border are added to the
        // used height.
        if (rowHeight > 0f)
        {
            bounds.Y += this.jqe;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        state.Page = this.jqa;
        state.FirstRowIndex = startRow;
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The reported height runs from the original top to the final Y; e.g. top 100 and final Y
        // 340 give 240.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        RectangleF frameBounds = state.Bounds;
        // For Overlap, the frame height is first cut by half the pen width. The rectangle is then
        // inset by half the pen on every side, so the frame line lies within the used area.
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                frameBounds.Height -= borderPen.Width / 2f;
            }
            frameBounds = AdjustBounds(frameBounds, borderPen, PdfBorderOverlapStyle.Overlap);
            // The frame is drawn only when its bottom lies above the client height.
            if (frameBounds.Bottom < this.jqb.Height)
            {
                PdfRGBColor color = borderPen.Color;
                // The pen alpha (0 to 255) becomes a transparency from 0 to 1, e.g. A 128 gives
                // about 0.5. Save and Restore keep it from reaching later drawing.
                float alpha = color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, frameBounds);
                canvas.Restore();
            }
        }
        // With no format, or with OnePage layout, the table is reported finished after this page,
        // so the page loop stops.
        bool onePage;
        if (param.Format == null)
        {
            onePage = true;
        }
        else
        {
            onePage = param.Format.Layout == PdfLayoutType.OnePage;
        }
        state.Finished |= onePage;
        // Also throws if the loop ended inside the header while header text was left over.
        if (layoutFailed || (this.jpx != null && isHeader))
        {
            throw new PdfTableException("Column layout failed");
        }
        return state;
    }

    /// <summary>
    /// Cuts a full row down to columns jqh through jqi; e.g. jqh 1 and jqi 3 copy 3 texts starting
    /// at index 1. With both at 0 the row is returned as is, and null stays null. The row needs at
    /// least jqi+1 entries for Array.Copy.
    /// </summary>
    private string[] TrimColumns(string[] row)
    {
        string[] result = row;
        if (result != null)
        {
            if (this.jqh != 0 || this.jqi != 0)
            {
                int count = (this.jqi - this.jqh) + 1;
                result = new string[count];
                System.Array.Copy(row, this.jqh, result, 0, count);
            }
        }
        return result;
    }

    /// <summary>
    /// Insets bounds for a border: Overlap moves each edge in by half the pen width and Inside by a
    /// full width; e.g. pen 2 with Inside turns width 100 into 96. A null pen leaves the bounds
    /// unchanged, and any other style throws.
    /// </summary>
    private static RectangleF AdjustBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
            float width = pen.Width;
            switch (overlapStyle)
            {
                case PdfBorderOverlapStyle.Overlap:
                    {
                        float half = width / 2f;
                        bounds.X += half;
                        bounds.Y += half;
                        bounds.Width -= width;
                        bounds.Height -= width;
                    }
                    break;
                case PdfBorderOverlapStyle.Inside:
                    {
                        float doubled = width * 2f;
                        bounds.X += width;
                        bounds.Y += width;
                        bounds.Width -= doubled;
                        bounds.Height -= doubled;
                    }
                    break;
                default:
                    throw new ArgumentException("");
            }
        }
        return bounds;
    }

    /// <summary>
    /// Lays out one row. The begin-row handler may cancel, skip, restyle, set a minimum height or
    /// set column spans; then the cells are measured and drawn left to right if the whole row
    /// height fits. Returns true when the row must continue on another page, and advances rowIndex
    /// only when the row completes.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int count = this.jpz.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out headerStyle);
        BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        this.jqf = null;
        rowHeight = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            this.jqf = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            // Spans are expanded so that covered columns hold -1, which later steps treat as
            // spanned cells.
            this.NormalizeSpanMap();
            rowHeight = Math.Max(rowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float measuredHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
            if (measuredHeight > 0f)
            {
                rowHeight = Math.Max(measuredHeight, rowHeight);
            }
            else
            {
                // A measured height of zero or less overrides any MinimalHeight, so a refused row
                // always reaches the early return below.
                rowHeight = measuredHeight;
            }
            this.jpy = results;
        }
        // Nothing is drawn here. The row counts as broken if any cell left text, if there are no
        // results, or if Y is already at or below the client height.
        if (rowHeight <= 0f || cancel)
        {
            bool result = this.HasRemainder(results);
            result |= this.jqb.Height - bounds.Y <= 0f;
            return result;
        }
        bounds.Height = rowHeight;
        float bottom = bounds.Y + bounds.Height;
        // On a page, a row taller than the remaining space is not drawn and is reported broken, so
        // it is retried whole on the next page.
        if (bottom > this.jqb.Height && this.jqa != null)
        {
            return true;
        }
        bool rowBroken = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas;
        if (this.jqa == null)
        {
            canvas = this.jqc;
        }
        else
        {
            canvas = this.jqa.Canvas;
        }
        int skippedCells = 0;
        // A skipped row draws nothing and takes no height, but it still counts as completed and
        // advances the index.
        if (skipRow)
        {
            rowHeight = 0f;
        }
        else
        {
            for (int column = 0; column < count; column++)
            {
                cellBounds.Width = this.GetCellWidth(column);
                // Spanned cells get no events and no X advance, because the starting cell's width
                // already covers them.
                bool spanned = this.jqf != null && this.jqf[column] < 0;
                string text = row[column];
                bool skipCell = false;
                if (!spanned)
                {
                    // Spacing is added before each cell, matching the count+1 spacings taken out
                    // of the column widths.
                    cellBounds.X += this.jqe;
                    BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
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
                if (!skipRow && !skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null)
                    {
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    }
                    // Header rows that use a header style ignore the column's own string format.
                    if (isHeader && headerStyle)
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
                if (remainder != null && remainder != string.Empty)
                {
                    rowBroken = true;
                }
                // Each cell's text is replaced by its remainder, so the row array becomes the
                // continuation for the next page.
                row[column] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // If the handler skipped every cell, the row takes no vertical space.
        if (skippedCells == count)
        {
            rowHeight = 0f;
        }
        if (rowBroken)
        {
            this.jpx = row;
        }
        else
        {
            this.jpx = null;
            rowIndex = rowIndex + 1;
        }
        // The end-row handler gets the advanced index when the row completes and the same index
        // when it broke. Its cancel flag stops the page loop in LayoutPage.
        cancel = this.RaiseEndRowLayout(rowIndex, !rowBroken, bounds);
        return rowBroken;
    }

    /// <summary>
    /// Marks columns covered by a span with -1, e.g. [1,3,0,0,1] becomes [1,3,-1,-1,1]; the inner
    /// loop stops at the array end. A negative entry from the handler throws.
    /// </summary>
    private void NormalizeSpanMap()
    {
        if (this.jqf != null)
        {
            int length = this.jqf.Length;
            int index = 0;
            while (index < length)
            {
                int span = this.jqf[index];
                if (span > 1)
                {
                    int end = span + index;
                    index++;
                    while (index < end && index < length)
                    {
                        this.jqf[index] = -1;
                        index++;
                    }
                    index--;
                }
                else if (span < 0)
                {
                    throw new PdfTableException("Invalid CellSpan");
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Missing results count as leftover text, so an unmeasured row is treated as broken; otherwise
    /// this is true only if some cell has a non-empty remainder.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }
        int index = 0;
        while (index < results.Length)
        {
            PdfStringLayoutResult result = results[index];
            if (result.Remainder != null)
            {
                if (result.Remainder != string.Empty)
                {
                    return true;
                }
            }
            index++;
        }
        return false;
    }

    /// <summary>
    /// Measures each cell's text in its column width minus border and padding. Returns the tallest
    /// text height with border and padding added back, capped to the bounds on a page. Returns 0
    /// the first time a row needs a break, with results holding the whole texts unmeasured.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int count = row.Length;
        float height = 0f;
        // On a page, the available height is the smaller of what is left on the page and the
        // bounds height; without a page it stays 0.
        if (this.jqa != null)
        {
            height = Math.Min(this.jqb.Height - bounds.Y, bounds.Height);
        }
        SizeF size = new SizeF(this.jpz[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = this.Table.Style.CellPadding;
        bool overlap = (this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap);
        height = 0f;
        // Shrink removes the border once with overlap and twice without; padding always comes off
        // both sides. E.g. height 100, border 1 without overlap and padding 2 give 94.
        size.Height = Shrink(size.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            size.Height = Shrink(size.Height, padding, false);
        }
        results = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = this.Table.Columns;
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result;
            // Spanned cells get an empty result and are not measured.
            if (this.jqf != null && this.jqf[i] < 0)
            {
                result = new PdfStringLayoutResult();
                result.cma = SizeF.Empty;
                results[i] = result;
                continue;
            }
            string text = row[i];
            size.Width = this.GetCellWidth(i);
            size.Width = Shrink(size.Width, borderWidth, overlap);
            if (padding > 0f)
            {
                size.Width = Shrink(size.Width, padding, false);
            }
            if (text == null)
            {
                text = string.Empty;
            }
            PdfStringLayouter layouter = new PdfStringLayouter();
            PdfStringFormat format = columns[i].StringFormat;
            if (format == null)
            {
                format = cellStyle.StringFormat;
            }
            result = layouter.Layout(text, cellStyle.Font, format, size);
            bool breakRow;
            if (param.Format == null)
            {
                breakRow = false;
            }
            else
            {
                breakRow = param.Format.Break == PdfLayoutBreakType.FitElement;
            }
            string remainder = result.Remainder;
            // Without AllowCrossPages, any cell that does not fit asks for a break; with it, only
            // a FitElement break type does.
            if (!this.Table.AllowCrossPages)
            {
                breakRow = !string.IsNullOrEmpty(remainder);
            }
            else
            {
                breakRow &= !string.IsNullOrEmpty(remainder);
            }
            // The first time a row cannot fit it is refused with height 0, so it moves whole to a
            // new page. jqg remembers it, so on the retry the row is drawn and its overflow
            // carries on.
            if (breakRow && this.jqg != rowIndex)
            {
                this.FillEmptyResults(results, count, row);
                this.jqg = rowIndex;
                height = 0f;
                break;
            }
            // With no height left on a page, the cell gets a result holding its text and an empty
            // size in place of the measured one, and it adds no height.
            if (size.Height <= 0f && this.jqa != null)
            {
                result = new PdfStringLayoutResult();
                result.clx = text;
                result.cma = SizeF.Empty;
            }
            else
            {
                SizeF actualSize = result.ActualSize;
                height = Math.Max(actualSize.Height, height);
            }
            results[i] = result;
        }
        // The height grows back by the padding and border, the inverse of the shrink above; e.g.
        // text 20 with padding 2 and border 1 without overlap gives 26.
        if (height > 0f)
        {
            if (this.jqa != null)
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
    /// Gives each of the first count cells a result holding its text and an empty size; this is
    /// used when a row is refused.
    /// </summary>
    private void FillEmptyResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayoutResult();
            pdfStringLayoutResult.clx = row[i];
            pdfStringLayoutResult.cma = SizeF.Empty;
            results[i] = pdfStringLayoutResult;
        }
    }

    /// <summary>
    /// Returns a column's width, widened by each column a span covers plus one spacing each; e.g.
    /// widths 50, 60 and 70 with span 3 and spacing 2 give 184. The span map is used only when it
    /// has one entry per column, and the covered columns are marked -1 here too.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float width = this.jpz[column];
        if (this.jqf != null && this.jqf.Length == this.jpz.Length)
        {
            int span = this.jqf[column];
            if (span > 1)
            {
                int length = this.jqf.Length;
                int end = span + column;
                float spacing = this.Table.Style.CellSpacing;
                for (int i = column + 1; i < end && i < length; i++)
                {
                    width += this.jpz[i] + spacing;
                    this.jqf[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Subtracts amount once or twice and clamps at 0; a negative amount makes the value larger
    /// with no upper limit.
    /// </summary>
    private static float Shrink(float value, float amount, bool singleSide)
    {
        if (singleSide)
        {
            value -= amount;
        }
        else
        {
            value -= amount * 2f;
        }
        if (value < 0)
        {
            value = 0f;
        }
        return value;
    }

    /// <summary>
    /// Fills the background and draws the cell border, insets by half the pen and by the padding,
    /// then draws the text with the column or style format. Spanned cells return an empty result
    /// and draw nothing.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas;
        if (this.jqa == null)
        {
            canvas = this.jqc;
        }
        else
        {
            canvas = this.jqa.Canvas;
        }
        bool overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = this.Table.Style.CellPadding;
        PdfPen pen = cellStyle.BorderPen;
        PdfBrush brush = cellStyle.BackgroundBrush;
        if (this.jqf != null && this.jqf[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }
        // Without Overlap, the rectangle is first inset by half the pen so the border stays inside
        // the cell.
        if (!overlap)
        {
            bounds = AdjustBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
        }
        if (brush != null)
        {
            float brushAlpha = this.GetBrushAlpha(brush);
            canvas.Save();
            canvas.SetTransparency(brushAlpha);
            canvas.DrawRectangle((PdfPen)null, brush, bounds);
            canvas.Restore();
        }
        if (pen != null)
        {
            PdfRGBColor color = pen.Color;
            float penAlpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(penAlpha);
            canvas.DrawRectangle(pen, (PdfBrush)null, bounds);
            canvas.Restore();
        }
        // Text is placed inside the border: the rectangle is inset by half the pen again, then by
        // the padding on each side.
        bounds = AdjustBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }
        // An empty result still gets its background and border, but no text.
        if (result.Empty)
        {
            return result;
        }
        PdfColumn column = this.Table.Columns[columnIndex];
        PdfStringFormat format;
        if (ignoreColumnFormat)
        {
            format = cellStyle.StringFormat;
        }
        else
        {
            format = column.StringFormat;
        }
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        // When the text box has no width or no height left, that axis takes the X and width, or
        // the Y and height, of the rectangle cfj returns for the measured size.
        RectangleF lineBounds = canvas.cfj(result.ActualSize, textBounds.X, textBounds.Y, format);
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
        canvas.cfj(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Header rows use HeaderStyle, odd row indexes use AlternateStyle and even ones use
    /// DefaultStyle; e.g. row 3 is alternate. A missing style falls back to DefaultStyle and clears
    /// headerStyle, so column formats apply again.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
    {
        PdfTableStyle style = this.Table.Style;
        PdfCellStyle cellStyle;
        headerStyle = false;
        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            headerStyle = true;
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
            headerStyle = false;
        }
        return cellStyle;
    }

    /// <summary>
    /// Column space is the bounds width minus count+1 spacings and the border, doubled for Inside.
    /// E.g. width 500, 4 columns, spacing 2 and an Inside pen of 1 give 500 - 10 - 2 = 488, which
    /// axyj divides among columns jqh to jqi.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int count = (this.jqi - this.jqh) + 1;
        PdfTableStyle style = this.Table.Style;
        PdfPen pen = style.BorderPen;
        float borderWidth;
        if (pen != null)
        {
            borderWidth = pen.Width;
        }
        else
        {
            borderWidth = 0f;
        }
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        float[] result = this.Table.Columns.axyj(width, this.jqh, this.jqi);
        return result;
    }

    /// <summary>
    /// Leftover text from a broken row takes priority over fetching a new row. Any change axxi
    /// makes to the index stays inside this method.
    /// </summary>
    private string[] GetRowData(int rowIndex, PdfLayoutParams param)
    {
        string[] row = this.jpx;
        if (this.jpx == null)
        {
            row = this.Table.axxi(ref rowIndex);
            row = this.TrimColumns(row);
        }
        return row;
    }

    /// <summary>
    /// Solid brushes use their color's alpha. Linear gradients use the first of LinearColors when
    /// either end has a color with nonzero alpha, otherwise the first interpolation color. Any
    /// other brush draws opaque.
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
            PdfRGBColor startColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor endColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null)
            {
                startColor = colors[0];
                endColor = colors[1];
            }
            if ((!startColor.IsEmpty || !endColor.IsEmpty) && (startColor.A != 0 || endColor.A != 0))
            {
                alpha = startColor.A / 255f;
            }
            else
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                startColor = blend.Colors[0];
                alpha = startColor.A / 255f;
            }
        }
        return alpha;
    }

    /// <summary>
    /// Runs only when the element asks for begin-page events; the handler's bounds and start row
    /// are copied back through the refs.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (this.jpt().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            this.jpt().bta((BeginPageLayoutEventArgs)args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The reported last row is the last row drawn. When no text is left over, LastRowIndex already
    /// points past that row, so it is decremented; e.g. rows 0 to 9 completed give LastRowIndex 10
    /// and a report of 9.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (this.jpt().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = this.BuildResult(state);
            int lastRowIndex = state.LastRowIndex;
            if (this.jpx == null)
            {
                lastRowIndex--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            this.jpt().bta((EndPageLayoutEventArgs)args);
        }
        return args;
    }

    /// <summary>
    /// Each row and cell event is built only if the table has the matching flag set, and it is
    /// dispatched through axxi.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        if (this.Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            this.Table.axxi(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        if (this.Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            this.Table.axxi(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (this.Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            this.Table.axxi(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (this.Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            this.Table.axxi(args);
        }
    }

    /// <summary>
    /// Holds the outcome of one page: Finished stops the page loop, FirstRowIndex and LastRowIndex
    /// give the start and resume rows, and Bounds is the area used, including the border.
    /// </summary>
    private class RowLayoutState
    {
        public bool Finished;
        public PdfPageBase Page;
        public RectangleF Bounds;
        public int FirstRowIndex;
        public int LastRowIndex;

        public RowLayoutState()
        {
        }
    }
}
