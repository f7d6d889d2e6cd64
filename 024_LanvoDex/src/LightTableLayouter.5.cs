internal partial class LightTableLayouter : PdfLayouter
{
    /// <summary>
    /// Casts the result of jpb() to PdfTable with an as-cast, so this property is null when that
    /// result is some other type.
    /// </summary>
    public LanvoDex.Tables.PdfTable Table
    {
        get
        {
            return jpb() as LanvoDex.Tables.PdfTable;
        }
    }

    internal LightTableLayouter(LanvoDex.Tables.PdfTable table) : base(table)
    {
    }

    /// <summary>
    /// Builds bounds with a zero size at the given point. In Layout, the zero width is widened to
    /// the right edge of the client area, and in LayoutOnPage the zero height is stretched to the
    /// page bottom when a page is present.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutIn(canvas, bounds);
    }

    public void LayoutIn(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
            throw new System.ArgumentNullException("canvas");

        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // The canvas must be stored in jpk before jpe runs, because Layout and the drawing methods
        // fall back to jpk whenever the layout has no page.
        jpk = canvas;
        jpe(layoutParams);
    }

    /// <summary>
    /// Checks the column range and resolves the first bounds, then computes the column widths once.
    /// It then loops page by page: raise begin-page, lay out rows, raise end-page. It stops on
    /// cancel or when the state is finished; otherwise it moves to the page from jpe(jpi) and
    /// resumes at state.LastRowIndex.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException("param");
        }
        LanvoDex.Tables.PdfTableLayoutFormat format = this.GetFormat(param.Format);
        if (format != null)
        {
            jpp = format.StartColumnIndex;
            jpq = format.EndColumnIndex;
        }
        // An end index of 0 is read as "through the last column", so with 5 columns jpq becomes 4.
        if (jpq == 0)
        {
            jpq = Table.Columns.Count - 1;
        }
        if (jpq < jpp)
        {
            throw new LanvoDex.Tables.PdfTableException("");
        }
        int columnCount = Table.Columns.Count;
        // Both ends must be real column indexes; for example, with 5 columns, 0..4 passes but 0..5
        // throws.
        if (jpp < 0 || jpp >= columnCount || jpq >= columnCount || (jpq - jpp) > columnCount)
        {
            throw new LanvoDex.Tables.PdfTableException("");
        }
        // jpo records the row that MeasureRow has already pushed to a later page. -2 matches no
        // row, not even the header's -1, so any row may be moved once.
        jpo = -2;
        // jpf holds the unfinished text of a row split across pages, and jpg holds the latest cell
        // layout results. Both start empty for a fresh layout.
        jpf = null;
        jpg = null;
        jpi = param.Page;
        // Measures against the page's client size, or against the stored canvas when there is no
        // page.
        jpj = (jpi != null) ? jpi.GetClientSize() : jpk.ClientSize;
        jpl = param.Bounds;
        LayoutState state = null;
        if (format != null && param.Format.UsePaginateBounds)
        {
            jpl = jpb(param);
        }
        // A non-positive width fills to the right edge. With a client width of 500 and X of 40 the
        // width becomes 460; if X lies past the client width, it throws.
        if (jpl.Width <= 0.0f)
        {
            float width = jpj.Width - jpl.X;
            if (width < 0f)
            {
                throw new LanvoDex.Tables.PdfTableException("");
            }
            jpl.Width = width;
        }
        // Writes the resolved bounds back into param so GetColumnWidths and later pages see the
        // same width.
        param.Bounds = jpl;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        jpm = style.CellSpacing;
        int startRow;
        // When headers come from rows, the first HeaderRowCount rows are the header, so the body
        // starts after them. With 2 header rows the body starts at row 2.
        if (style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows)
        {
            startRow = style.HeaderRowCount;
        }
        else
        {
            startRow = 0;
        }
        // Widths are computed once from the first page's bounds and reused on every page.
        jph = this.GetColumnWidths(param.Bounds);
        bool firstPage = true;
        bool cancel;
        while (true)
        {
            // A begin-page handler may move the bounds or change the start row through the ref
            // arguments.
            cancel = this.RaiseBeginPageLayout(jpi, ref jpl, ref startRow);
            LanvoDex.Tables.LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(startRow, param, firstPage);
                endArgs = this.RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (cancel || state.Finished)
            {
                break;
            }
            // Moves on to the page that jpe returns and refreshes the client size for it.
            jpi = this.jpe(jpi);
            jpj = (jpi != null) ? jpi.GetClientSize() : jpk.ClientSize;
            firstPage = false;
            // LastRowIndex is either the first row not yet drawn or a split row whose leftover
            // text waits in jpf, so the next page continues exactly there.
            startRow = state.LastRowIndex;
            jpl = jpb(param);
            // Zero-height bounds are placed at the page top, and LayoutOnPage then stretches them
            // to the page bottom.
            if (jpl.Height == 0f)
            {
                jpl.Y = 0f;
            }
        }
        return this.GetLayoutResult(state);
    }

    /// <summary>
    /// A table format is returned as is, any other format is wrapped in a new PdfTableLayoutFormat,
    /// and null stays null.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.Tables.PdfTableLayoutFormat result = format as LanvoDex.Tables.PdfTableLayoutFormat;
        if (format != null && result == null)
        {
            result = new LanvoDex.Tables.PdfTableLayoutFormat(format);
        }
        return result;
    }

    private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(LayoutState state)
    {
        LanvoDex.PdfPageBase page = null;
        System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
        if (state != null)
        {
            page = state.Page;
            bounds = state.Bounds;
        }
        else
        {
            page = jpi;
        }
        // Combines the page and bounds with the last row index and the cell results kept in jpg.
        LanvoDex.Tables.PdfTableLayoutResult result = new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, state.LastRowIndex, jpg);
        return result;
    }

    /// <summary>
    /// Draws the header, taken from the column header or from the first rows, and then body rows
    /// from startRowIndex. It stops when rows run out, space runs out, or an event stops it. It
    /// then draws the outer border and records the page's result.
    /// </summary>
    private LayoutState LayoutOnPage(int startRowIndex, LanvoDex.Graphics.PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        System.Drawing.RectangleF bounds = jpl;
        // With a page, zero height means "to the page bottom"; a client height of 800 and Y of 50
        // give a height of 750.
        if (bounds.Height == 0f && jpi != null)
        {
            bounds.Height = jpj.Height - bounds.Y;
        }
        // Kept before the border and spacing insets so the recorded bounds cover the whole table
        // block.
        System.Drawing.RectangleF startBounds = bounds;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ApplyBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Spacing is removed once from the right and bottom edges; each row adds its own spacing
        // above itself.
        bounds.Height -= jpm;
        bounds.Width -= jpm;
        float rowHeight = 0.0f;
        LayoutState state = new LayoutState();
        bool noProgress = false;
        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row headers restart at row 0 on each page; a row header with no header rows is not drawn
        // at all.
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
        // Pending split-row text is saved and cleared while the header draws, so GetRow fetches
        // the header rows from the table instead of the leftover text. It is restored once the
        // header is done.
        string[] savedRow = jpf;
        if (drawHeader)
        {
            jpf = null;
        }
        LanvoDex.Graphics.PdfCanvas canvas = (jpi != null) ? jpi.Canvas : jpk;
        bool stop;
        while (true)
        {
            string[] row = null;
            if (drawHeader && headerFromColumns)
            {
                // A header taken from columns uses row index -1. If axyb() gives no header row,
                // layout falls back to the body rows at once.
                rowIndex = -1;
                row = Table.axyb();
                if (row == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    jpf = savedRow;
                    continue;
                }
                row = this.CropRow(row);
            }
            else
            {
                row = this.GetRow(rowIndex, param);
            }
            // A null row means the table has no more rows, which marks the layout finished.
            stop = (row == null);
            if (row == null)
            {
                state.Finished = true;
            }
            else
            {
                bounds.Y += jpm;
                bounds.Height -= jpm;
                bool rowStop = this.DrawRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= rowStop;
                // If a row took no height while still at the start row or inside the header,
                // nothing fits on this page. That stops the loop and later causes the exception
                // below.
                noProgress |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
                stop |= noProgress;
            }
            if (stop)
            {
                break;
            }
            // A column header ends after its single row; a row header ends once rowIndex reaches
            // HeaderRowCount. With 2 header rows, the switch happens after rows 0 and 1, and
            // layout jumps back to startRowIndex with jpf restored.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                jpf = savedRow;
            }
        }
        // Trailing spacing goes below the last row only if that row actually took height.
        if (rowHeight > 0f)
        {
            bounds.Y += jpm;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        state.Page = jpi;
        state.FirstRowIndex = startRowIndex;
        // DrawRow advances rowIndex only for completed rows, so this is the next row to draw or
        // the row still being split.
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The recorded height runs from the original top to the current Y, including spacing and
        // border.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        System.Drawing.RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            // With Overlap, half the pen straddles the bottom edge. For a pen of 2 the height
            // loses 1 here, and ApplyBorder then insets by 1 on each side.
            if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ApplyBorder(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
            // The outer border is drawn only if its bottom lies above the client height.
            if (borderBounds.Bottom < jpj.Height)
            {
                LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
                // Pen alpha runs from 0 to 255 and is scaled to the 0–1 transparency the canvas
                // takes.
                float alpha = color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }
        bool onePage;
        // Without a format the table is laid out on one page. OnePage marks the state finished so
        // the page loop in Layout stops.
        if (param.Format != null)
        {
            onePage = (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage);
        }
        else
        {
            onePage = true;
        }
        state.Finished |= onePage;
        // Throws when no row could be placed, or when the loop ended still in header mode with
        // split-row text pending.
        if (noProgress || (jpf != null && drawHeader))
        {
            throw new LanvoDex.Tables.PdfTableException("");
        }
        return state;
    }

    /// <summary>
    /// Keeps only columns jpp..jpq; with jpp 1 and jpq 3, three values are copied starting at index
    /// 1. When both indexes are 0 the row is returned unchanged.
    /// </summary>
    private string[] CropRow(string[] row)
    {
        string[] result = row;
        if (row != null)
        {
            if (jpp != 0 || jpq != 0)
            {
                int count = jpq - jpp + 1;
                result = new string[count];
                System.Array.Copy(row, jpp, result, 0, count);
            }
        }
        return result;
    }

    /// <summary>
    /// Overlap insets by half the pen on each side, and Inside by the full pen on each side. For a
    /// pen of 2 with X 10 and width 100, Overlap gives X 11 and width 98, while Inside gives X 12
    /// and width 96. Any other style throws; a null pen leaves the bounds unchanged.
    /// </summary>
    private static System.Drawing.RectangleF ApplyBorder(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle)
    {
        if (pen != null)
        {
            float width = pen.Width;
            if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                float half = width / 2;
                bounds.X += half;
                bounds.Y += half;
                bounds.Width -= width;
                bounds.Height -= width;
            }
            else if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
            {
                float doubled = width * 2;
                bounds.X += width;
                bounds.Y += width;
                bounds.Width -= doubled;
                bounds.Height -= doubled;
            }
            else
            {
                throw new System.ArgumentException("");
            }
        }
        return bounds;
    }

    /// <summary>
    /// Picks a style and raises begin-row, then measures the row and checks that it fits. It draws
    /// each cell and stores the unfinished text. It returns true when the row did not complete, and
    /// reports the event's stop request through cancel.
    /// </summary>
    private bool DrawRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] row, System.Drawing.RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = jph.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        LanvoDex.Tables.BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // The span map applies to one row only, so it is cleared before a begin-row handler can
        // supply a new one.
        jpn = null;
        height = 0.0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            jpn = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            // Expands spans into -1 markers before measuring so spanned columns are treated as
            // covered.
            this.ApplySpanMap();
            height = System.Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float measuredHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
            // A positive measured height is raised to MinimalHeight. A zero result, meaning the
            // row was pushed off this page, replaces MinimalHeight so nothing is drawn.
            if (measuredHeight > 0f)
            {
                height = System.Math.Max(measuredHeight, height);
            }
            else
            {
                height = measuredHeight;
            }
            jpg = results;
        }
        // If nothing was drawn, the caller stops when any cell text is left over, when there are
        // no results, or when Y has reached the client height.
        if (height <= 0f || cancel)
        {
            bool stop = this.HasRemainder(results);
            stop |= jpj.Height - bounds.Y <= 0f;
            return stop;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row taller than the remaining page is not drawn and rowIndex is left as is, so the
        // next page starts with this row.
        if (bottom > jpj.Height && jpi != null)
        {
            return true;
        }
        bool hasRemainder = false;
        System.Drawing.RectangleF cellBounds = bounds;
        LanvoDex.Graphics.PdfCanvas canvas = (jpi != null) ? jpi.Canvas : jpk;
        int skippedCells = 0;
        // A skipped row is measured but not drawn; its height is 0 and, since no remainder is set,
        // rowIndex still advances.
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = this.GetColumnWidth(column);
                // Cells covered by a span get no cell events and do not move X; their widths were
                // already added to the spanning cell by GetColumnWidth.
                bool isSpanned = jpn != null && jpn[column] < 0;
                string text = row[column];
                bool skipCell = false;
                if (!isSpanned)
                {
                    // Cell spacing goes before each visible cell, after the previous cell's width.
                    cellBounds.X += jpm;
                    LanvoDex.Tables.BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                LanvoDex.Graphics.PdfStringLayoutResult result = results[column];
                if (!skipCell)
                {
                    bool useCellFormat = false;
                    if (rowArgs != null)
                    {
                        useCellFormat = rowArgs.IgnoreColumnFormat;
                    }
                    if (isHeader && isHeaderStyle)
                    {
                        useCellFormat = true;
                    }
                    result = this.DrawCell(result, cellBounds, rowIndex, column, cellStyle, useCellFormat);
                }
                if (!isSpanned)
                {
                    this.RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
                }
                string remainder = result.Remainder;
                if (!string.IsNullOrEmpty(remainder))
                {
                    hasRemainder = true;
                }
                // Each cell's text is replaced by its leftover text, so this array becomes the
                // next page's row through jpf.
                row[column] = remainder;
                if (!isSpanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // A row whose cells were all skipped takes no vertical space.
        if (skippedCells == columnCount)
        {
            height = 0f;
        }
        // With leftover text, the row is kept in jpf and rowIndex stays put; otherwise the row is
        // complete and the index moves on.
        if (hasRemainder)
        {
            jpf = row;
        }
        else
        {
            jpf = null;
            rowIndex = rowIndex + 1;
        }
        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// For each span greater than 1, marks the next span−1 entries as -1; for example, [3,1,1,1]
    /// becomes [3,-1,-1,1]. The final index-- offsets the for loop's increment, and marked entries
    /// are skipped so they are never seen as negative. A negative value supplied by a handler
    /// throws.
    /// </summary>
    private void ApplySpanMap()
    {
        if (jpn == null)
        {
            return;
        }
        int count = jpn.Length;
        for (int index = 0; index < count; index++)
        {
            int span = jpn[index];
            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < count)
                {
                    jpn[index] = -1;
                    index++;
                }
                index--;
            }
            else if (span < 0)
            {
                throw new LanvoDex.Tables.PdfTableException("");
            }
        }
    }

    /// <summary>
    /// Missing results count as leftover text, so a row that produced no results still stops the
    /// page.
    /// </summary>
    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }
        for (int index = 0; index < results.Length; index++)
        {
            if (!string.IsNullOrEmpty(results[index].Remainder))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lays out each visible cell's text in its column's inner size and returns the tallest text
    /// height with padding and border added back. It returns 0 when the row is pushed whole to the
    /// next page.
    /// </summary>
    private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] row, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        int columnCount = row.Length;
        float height = 0f;
        if (jpi != null)
        {
            // With a page, the text may use at most the smaller of the space left on the page and
            // the bounds height; without a page the height stays 0.
            height = System.Math.Min(jpj.Height - bounds.Y, bounds.Height);
        }
        System.Drawing.SizeF size = new System.Drawing.SizeF(jph[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Overlap removes the border once and other styles remove it twice; padding always comes
        // off twice. Height 100, border 1 with Overlap, and padding 4 give 91.
        size.Height = Shrink(size.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            size.Height = Shrink(size.Height, padding, false);
        }
        results = new LanvoDex.Graphics.PdfStringLayoutResult[columnCount];
        LanvoDex.Tables.PdfColumnCollection columns = Table.Columns;
        for (int column = 0; column < columnCount; column++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult result = null;
            if (jpn != null && jpn[column] < 0)
            {
                result = new LanvoDex.Graphics.PdfStringLayoutResult();
                result.cmk = System.Drawing.SizeF.Empty;
            }
            else
            {
                string text = row[column];
                size.Width = this.GetColumnWidth(column);
                size.Width = Shrink(size.Width, borderWidth, overlap);
                if (padding > 0f)
                {
                    size.Width = Shrink(size.Width, padding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                // The column's own string format wins, and the cell style's format is used when
                // the column has none.
                LanvoDex.Graphics.PdfStringFormat format = columns[column].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, format, size);
                bool moveRow;
                if (param.Format != null)
                {
                    moveRow = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
                }
                else
                {
                    moveRow = false;
                }
                string remainder = result.Remainder;
                // Without cross-page rows, any overflow moves the row; with them, only a
                // FitElement break moves it.
                if (!Table.AllowCrossPages)
                {
                    moveRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveRow &= !string.IsNullOrEmpty(remainder);
                }
                // jpo lets a row be moved only once. On the next page the same index is split
                // instead of moved again, which avoids an endless move. The results carry each
                // cell's full text.
                if (moveRow && jpo != rowIndex)
                {
                    this.FillLayoutResults(results, columnCount, row);
                    jpo = rowIndex;
                    return 0f;
                }
                // When no height is left on the page, the whole cell text is kept with an empty
                // size.
                if (size.Height <= 0f && jpi != null)
                {
                    result = new LanvoDex.Graphics.PdfStringLayoutResult();
                    result.cmi = text;
                    result.cmk = System.Drawing.SizeF.Empty;
                }
                else
                {
                    System.Drawing.SizeF actualSize = result.ActualSize;
                    height = System.Math.Max(actualSize.Height, height);
                }
            }
            results[column] = result;
        }
        if (height > 0f)
        {
            // The height is capped at the bounds height when there is a page. Padding and border
            // are then added back through negative amounts; text 20 with padding 4 becomes 28,
            // then 29 with a border of 1 under Overlap.
            if (jpi != null)
            {
                height = System.Math.Min(bounds.Height, height);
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
    /// Gives every column a result holding that cell's text in cmi with an empty cmk size, matching
    /// the pushed-off case in MeasureRow.
    /// </summary>
    private void FillLayoutResults(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int index = 0; index < count; index++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult result = new LanvoDex.Graphics.PdfStringLayoutResult();
            result.cmi = row[index];
            result.cmk = System.Drawing.SizeF.Empty;
            results[index] = result;
        }
    }

    /// <summary>
    /// A span greater than 1 absorbs the following columns' widths plus one spacing for each. With
    /// widths [100,50,50], spacing 2 and span 3 at column 0, the width is 204. The absorbed columns
    /// are marked -1; this applies only when the span map has one entry per column.
    /// </summary>
    private float GetColumnWidth(int column)
    {
        float width = jph[column];
        if (jpn != null && jpn.Length == jph.Length)
        {
            int span = jpn[column];
            if (span > 1)
            {
                int count = jpn.Length;
                int end = span + column;
                float spacing = Table.Style.CellSpacing;
                for (int index = column + 1; index < end && index < count; index++)
                {
                    width += jph[index] + spacing;
                    jpn[index] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Subtracts the amount once, or twice for both sides, and never returns below 0; a negative
    /// amount grows the value instead.
    /// </summary>
    private static float Shrink(float value, float amount, bool single)
    {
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

    /// <summary>
    /// Fills the background, strokes the border, then draws the text inside the border and padding
    /// insets. It returns the layout result it was given.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int columnIndex, LanvoDex.Tables.PdfCellStyle cellStyle, bool useCellFormat)
    {
        LanvoDex.Graphics.PdfCanvas canvas = (jpi != null) ? jpi.Canvas : jpk;
        bool overlap = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        float padding = Table.Style.CellPadding;
        LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
        LanvoDex.Graphics.PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        // A column covered by a span draws nothing.
        if (jpn != null && jpn[columnIndex] == -1)
        {
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        }
        // Without Overlap, the cell is first inset by half the pen so the stroke stays inside the
        // cell.
        if (!overlap)
        {
            bounds = ApplyBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }
        if (backgroundBrush != null)
        {
            float transparency = this.GetTransparency(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle((LanvoDex.Graphics.PdfPen)null, backgroundBrush, bounds);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, (LanvoDex.Graphics.PdfBrush)null, bounds);
            canvas.Restore();
        }
        // Text bounds sit inside the border and then inside the padding on all four sides.
        bounds = ApplyBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }
        // An empty result still has its background and border, but no text is drawn.
        if (result.Empty)
        {
            return result;
        }
        LanvoDex.Tables.PdfColumn column = Table.Columns[columnIndex];
        LanvoDex.Graphics.PdfStringFormat format;
        // A header style or IgnoreColumnFormat forces the cell style's format; otherwise the
        // column's format is used, with the cell style as fallback.
        if (useCellFormat)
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
        System.Drawing.RectangleF textBounds = bounds;
        // The aligned box of the measured text stands in for any zero width or height in the
        // cell's text bounds.
        System.Drawing.RectangleF alignedBounds = canvas.cfy(result.ActualSize, textBounds.X, textBounds.Y, format);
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
        canvas.cfy(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Headers use HeaderStyle, odd rows AlternateStyle and even rows DefaultStyle, so row 3 gets
    /// AlternateStyle. A missing style falls back to DefaultStyle and clears isHeaderStyle.
    /// </summary>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Tables.PdfCellStyle cellStyle;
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
    /// Takes columnCount+1 spacings and the border, doubled for Inside, off the available width.
    /// With width 500, 4 columns, spacing 2 and an Inside pen of 1, this gives 500−10−2 = 488,
    /// which axze splits over the column range.
    /// </summary>
    private float[] GetColumnWidths(System.Drawing.RectangleF bounds)
    {
        int columnCount = jpq - jpp + 1;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        float borderWidth;
        if (borderPen != null)
        {
            borderWidth = borderPen.Width;
        }
        else
        {
            borderWidth = 0.0f;
        }
        if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        return Table.Columns.axze(width, jpp, jpq);
    }

    /// <summary>
    /// Pending split-row text in jpf takes precedence over fetching the row from the table.
    /// </summary>
    private string[] GetRow(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param)
    {
        string[] row;
        if (jpf != null)
        {
            row = jpf;
        }
        else
        {
            row = Table.axya(ref rowIndex);
            row = this.CropRow(row);
        }
        return row;
    }

    /// <summary>
    /// A solid brush uses its color's alpha. A gradient uses the alpha of its first linear color,
    /// or the first interpolation color when both linear colors are empty or fully transparent. Any
    /// other brush type is fully opaque.
    /// </summary>
    private float GetTransparency(LanvoDex.Graphics.PdfBrush brush)
    {
        LanvoDex.Graphics.PdfSolidBrush solidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush gradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
        float transparency = 1.0f;
        if (solidBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = solidBrush.Color;
            transparency = color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor firstColor = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor secondColor = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor[] linearColors = gradientBrush.LinearColors;
            if (linearColors != null)
            {
                firstColor = linearColors[0];
                secondColor = linearColors[1];
            }
            bool useBlend = (firstColor.IsEmpty && secondColor.IsEmpty) || (firstColor.A == 0 && secondColor.A == 0);
            if (useBlend)
            {
                LanvoDex.Graphics.PdfColorBlend blend = gradientBrush.InterpolationColors;
                firstColor = blend.Colors[0];
            }
            transparency = firstColor.A / 255f;
        }
        return transparency;
    }

    /// <summary>
    /// Only runs when begin-page events are enabled; the handler may cancel, move the bounds, or
    /// change the start row.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (jpb().RaiseBeginPageLayout)
        {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs args = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            jpb().btz(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// With no pending text, LastRowIndex already points past the last complete row, so one is
    /// subtracted; a split row is reported as the last row.
    /// </summary>
    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs args = null;
        if (jpb().RaiseEndPageLayout)
        {
            LanvoDex.Tables.PdfTableLayoutResult result = this.GetLayoutResult(state);
            int lastRowIndex = state.LastRowIndex;
            if (jpf == null)
            {
                --lastRowIndex;
            }
            args = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            jpb().btz(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when begin-row events are off, which DrawRow treats as no cancel, no skip and
    /// no span map.
    /// </summary>
    private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        LanvoDex.Tables.BeginRowLayoutEventArgs args = null;
        if (Table.RaiseBeginRowLayout)
        {
            args = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.axya(args);
        }
        return args;
    }

    /// <summary>
    /// Returns the handler's cancel flag, or false when end-row events are off.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool completed, System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        if (Table.RaiseEndRowLayout)
        {
            LanvoDex.Tables.EndRowLayoutEventArgs args = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.axya(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Returns null when cell events are off, so the cell is drawn normally.
    /// </summary>
    private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string value)
    {
        LanvoDex.Tables.BeginCellLayoutEventArgs args = null;
        if (Table.RaiseBeginCellLayout)
        {
            args = new LanvoDex.Tables.BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.axya(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            LanvoDex.Tables.EndCellLayoutEventArgs args = new LanvoDex.Tables.EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.axya(args);
        }
    }

    /// <summary>
    /// Per-page outcome: the page, the table's bounds on it, whether layout is finished, and the
    /// first and next row indexes.
    /// </summary>
    private class LayoutState
    {
        public LanvoDex.PdfPageBase Page;
        public System.Drawing.RectangleF Bounds;
        public bool Finished;
        public int FirstRowIndex;
        public int LastRowIndex;

        public LayoutState()
        {
        }
    }
}
