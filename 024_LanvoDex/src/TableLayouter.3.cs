internal partial class TableLayouter : GridLayouterBase {
    /// <summary>
    /// Casts the element returned by jou() to PdfTable. The `as` cast yields null when that element
    /// is not a PdfTable.
    /// </summary>
    public LanvoDex.Tables.PdfTable Table {
        get {
            return jou() as LanvoDex.Tables.PdfTable;
        }
    }
    /// <summary>
    /// Hands the table to the base class, which keeps it as the element this layouter works on.
    /// </summary>
    internal TableLayouter(LanvoDex.Tables.PdfTable table) : base(table) {
    }
    /// <summary>
    /// Starts layout at a point with an empty size. LayoutInternal then widens a zero width to the
    /// client width minus X. LayoutOnPage extends a zero height down to the page bottom when a page
    /// is present.
    /// </summary>
    public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location) {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }
    /// <summary>
    /// Stores the canvas in jpd before calling jox. LayoutInternal, LayoutOnPage and DrawCell fall
    /// back to jpd whenever the layout params carry no page.
    /// </summary>
    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds) {
        LanvoDex.Graphics.PdfLayoutParams layoutParams;
        if (canvas == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // jpd has to be set before jox runs, because LayoutInternal reads jpd.ClientSize when
        // param.Page is null.
        jpd = canvas;
        jox(layoutParams);
    }
    /// <summary>
    /// Drives a multi-page table layout. It first checks the column range and resets the per-layout
    /// fields. It then resolves the bounds and computes the column widths once. Each loop pass
    /// raises the begin-page event, lays out one page with LayoutOnPage and raises the end-page
    /// event. The next pass moves to the page returned by jox(jpb) and resumes at state.jpq.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutInternal(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        // A format that is not a table format is wrapped by GetTableFormat, so the column range
        // and pagination settings can be read from it.
        LanvoDex.Tables.PdfTableLayoutFormat format = this.GetTableFormat(param.Format);
        if (format != null) {
            // Without a format, jpi and jpj keep whatever values they already hold.
            jpi = format.StartColumnIndex;
            jpj = format.EndColumnIndex;
        }
        // An end column of 0 means "through the last column". For example, with 5 columns and a
        // range of 0..0, jpj becomes 4, so all five columns are laid out.
        if (jpj == 0) {
            jpj = Table.Columns.Count - 1;
        }
        if (jpj < jpi) {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        int columnCount = Table.Columns.Count;
        // Rejects ranges outside the table. For example, with 5 columns a range of 2..6 fails
        // because jpj >= columnCount.
        if (jpi < 0 || jpi >= columnCount || jpj >= columnCount || jpj - jpi > columnCount) {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        // jph marks the row already moved to a new page once in MeasureRow. The value -2 can never
        // match a row index, since header rows read from columns use -1 and body rows start at 0.
        jph = -2;
        // Clears any pending split-row remainder (joy) and the last measured results (joz) left
        // over from an earlier layout.
        joy = null;
        joz = null;
        jpb = param.Page;
        if (jpb != null) {
            // jpc is the usable area: the page client size, or the canvas client size when drawing
            // without a page.
            jpc = jpb.GetClientSize();
        }
        else {
            jpc = jpd.ClientSize;
        }
        jpe = param.Bounds;
        CellLayoutState state = null;
        if (format != null && param.Format.UsePaginateBounds) {
            // With UsePaginateBounds set, the bounds come from jou(param) instead of param.Bounds.
            jpe = jou(param);
        }
        // A non-positive width is stretched to the right edge. For example, a client width of 595
        // with X = 40 gives 555. An X beyond the client width throws.
        if (jpe.Width <= 0f) {
            float width = jpc.Width - jpe.X;
            if (width < 0f) {
                throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            jpe.Width = width;
        }
        // Writes the resolved bounds back so GetColumnWidths below sees the final width.
        param.Bounds = jpe;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        jpf = style.CellSpacing;
        int startRowIndex;
        // When the header comes from rows, the first HeaderRowCount rows are header rows, so the
        // body starts after them. For example, a count of 2 starts the body at row 2.
        if (style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows) {
            startRowIndex = 0;
        }
        else {
            startRowIndex = style.HeaderRowCount;
        }
        // Column widths are computed once from the first page's bounds and reused on every later
        // page.
        jpa = this.GetColumnWidths(param.Bounds);
        bool isFirstPage = true;
        while (true) {
            // Begin-page handlers may change the bounds and the start row through the ref
            // parameters.
            bool cancel = this.RaiseBeginPageLayout(jpb, ref jpe, ref startRowIndex);
            if (!cancel) {
                state = this.LayoutOnPage(startRowIndex, param, isFirstPage);
                LanvoDex.Tables.LightTableEndPageLayoutEventArgs eventArgs = this.RaiseEndPageLayout(state);
                cancel = eventArgs != null && eventArgs.Cancel;
            }
            // Layout ends when a handler cancels, or when LayoutOnPage sets state.jpo because rows
            // ran out or the layout is one-page only.
            if (cancel || state.jpo) {
                break;
            }
            jpb = jox(jpb);
            if (jpb != null) {
                jpc = jpb.GetClientSize();
            }
            else {
                jpc = jpd.ClientSize;
            }
            isFirstPage = false;
            // Resumes at the row where the previous page stopped. If that row was split, joy still
            // holds its leftover text, and GetRowValues returns that instead of rereading the row.
            startRowIndex = state.jpq;
            // Later pages take their bounds from jou(param). A zero height resets Y to 0 so
            // LayoutOnPage fills the page from the top.
            jpe = jou(param);
            if (jpe.Height == 0f) {
                jpe.Y = 0f;
            }
        }
        return this.GetLayoutResult(state);
    }
    /// <summary>
    /// Returns null for a null layout and returns a table format unchanged. Any other layout is
    /// copied into a new PdfTableLayoutFormat.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutFormat GetTableFormat(LanvoDex.Graphics.PdfTextLayout layout) {
        LanvoDex.Tables.PdfTableLayoutFormat format = layout as LanvoDex.Tables.PdfTableLayoutFormat;
        if (layout != null && format == null) {
            format = new LanvoDex.Tables.PdfTableLayoutFormat(layout);
        }
        return format;
    }
    /// <summary>
    /// Builds the result from the page and used bounds recorded in state, or from jpb and empty
    /// bounds when state is null. It adds the next row index and the last cell results kept in joz.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(CellLayoutState state) {
        LanvoDex.PdfPageBase page = state != null ? state.jpm : jpb;
        System.Drawing.RectangleF bounds = state != null ? state.jpn : System.Drawing.RectangleF.Empty;
        LanvoDex.Tables.PdfTableLayoutResult result = new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, state.jpq, joz);
        return result;
    }
    /// <summary>
    /// Lays out as many rows as fit on the current page, starting at startRowIndex. Header rows
    /// come first when the style asks for them. It then draws the table border and returns a state
    /// holding the page, the start and next row indexes, the used bounds and whether layout is
    /// finished.
    /// </summary>
    private CellLayoutState LayoutOnPage(int startRowIndex, LanvoDex.Graphics.PdfLayoutParams param, bool isFirstPage) {
        int rowIndex = startRowIndex;
        System.Drawing.RectangleF bounds = jpe;
        // A zero height reaches down to the page bottom when a page exists. For example, a page
        // height of 842 with Y = 50 gives 792. On a bare canvas the height stays 0.
        if (bounds.Height == 0f && jpb != null)
        {
            bounds.Height = jpc.Height - bounds.Y;
        }
        // startBounds is taken before the border inset, so the bounds recorded in state include
        // the border.
        System.Drawing.RectangleF startBounds = bounds;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = ApplyBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Reserves one trailing cell spacing. Each row then adds one spacing above itself at the
        // top of the loop.
        bounds.Height -= jpf;
        bounds.Width -= jpf;
        float rowHeight = 0f;
        CellLayoutState state = new CellLayoutState();
        bool noProgress = false;
        bool layoutHeader;
        // Headers are shown on the first page, and on later pages only when RepeatHeader is set.
        if (!style.ShowHeader)
        {
            layoutHeader = false;
        }
        else if (isFirstPage)
        {
            layoutHeader = true;
        }
        else
        {
            layoutHeader = style.RepeatHeader;
        }
        bool headerFromColumns = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-based headers restart reading at row 0 so the header rows are printed again. A
        // HeaderRowCount of 0 turns the header off.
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
        // Saves the pending remainder of a row split on the previous page. Header rows must be
        // read from the table rather than from that remainder. The saved value is restored when
        // the header is done.
        string[] storedRow = joy;
        if (layoutHeader)
        {
            joy = null;
        }
        LanvoDex.Graphics.PdfCanvas pdfCanvas;
        if (jpb != null)
        {
            pdfCanvas = jpb.Canvas;
        }
        else
        {
            pdfCanvas = jpd;
        }
        while (true)
        {
            string[] row;
            // A column-based header is a single row with index -1 whose values come from
            // Table.axvs(). If that returns null, the header is dropped and body layout resumes at
            // startRowIndex.
            if (layoutHeader && headerFromColumns)
            {
                rowIndex = -1;
                row = Table.axvs();
                if (row == null)
                {
                    layoutHeader = false;
                    rowIndex = startRowIndex;
                    joy = storedRow;
                    continue;
                }
                row = this.FilterColumns(row);
            }
            else
            {
                row = this.GetRowValues(rowIndex, param);
            }
            bool stop;
            // A null row means the table has no more rows, so layout is marked finished.
            if (row == null)
            {
                stop = true;
                state.jpo = true;
            }
            else
            {
                bounds.Y += jpf;
                bounds.Height -= jpf;
                // LayoutRow returns true when the row did not fit or left text for the next page.
                // It advances rowIndex only when the row was completed.
                bool pageFull = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, layoutHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= pageFull;
                // A zero-height result on the page's first row, or on a header row, means nothing
                // can be placed. The exception after the loop is then thrown.
                noProgress |= rowHeight <= 0f && (startRowIndex == rowIndex || layoutHeader);
                stop |= noProgress;
            }
            if (stop)
            {
                break;
            }
            // A column-based header is one row. A row-based header ends once rowIndex reaches
            // HeaderRowCount. For example, with a count of 2, rows 0 and 1 are drawn and layout
            // then jumps to startRowIndex.
            if (layoutHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                layoutHeader = false;
                rowIndex = startRowIndex;
                joy = storedRow;
            }
        }
        // Adds the trailing spacing below the last drawn row, and below that the bottom border
        // width.
        if (rowHeight > 0f)
        {
            bounds.Y += jpf;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        state.jpm = jpb;
        state.jpp = startRowIndex;
        state.jpq = rowIndex;
        state.jpn = startBounds;
        // The recorded height spans from the original top down to below the last row, including
        // spacing and border.
        state.jpn.Height = bounds.Y - startBounds.Y;
        System.Drawing.RectangleF borderBounds = state.jpn;
        if (borderPen != null)
        {
            // In Overlap style the height first loses half the pen width. ApplyBorder then insets
            // by half the pen width on each side. For example, a pen width of 2 trims the height
            // by 1 and then shifts X and Y by 1 while shrinking width and height by 2.
            if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = ApplyBorder(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }
        // The border is drawn only when its bottom lies above the client height.
        if (borderPen != null && borderBounds.Bottom < jpc.Height)
        {
            LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
            // Opacity comes from the pen color's alpha byte. For example, A = 128 gives about 0.5.
            // Save and Restore keep that transparency from leaking into later drawing.
            float alpha = color.A / 255f;
            pdfCanvas.Save();
            pdfCanvas.SetTransparency(alpha);
            pdfCanvas.DrawRectangle(borderPen, borderBounds);
            pdfCanvas.Restore();
        }
        bool layoutOnePage;
        // Without a format the layout is treated as one page. jpo is forced on, so LayoutInternal
        // stops after this page.
        if (param.Format != null)
        {
            layoutOnePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        }
        else
        {
            layoutOnePage = true;
        }
        state.jpo |= layoutOnePage;
        // Throws when no row could be placed, or when a header was still active while a split-row
        // remainder was pending.
        if (noProgress || (joy != null && layoutHeader))
        {
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        return state;
    }
    /// <summary>
    /// Copies the selected column range out of a full row. For example, jpi = 1 and jpj = 3 yields
    /// the three values starting at index 1. A 0..0 range returns the array unchanged.
    /// </summary>
    private string[] FilterColumns(string[] values) {
        if (values == null) {
            return null;
        }
        if (jpi == 0 && jpj == 0) {
            return values;
        }
        int num = jpj - jpi + 1;
        string[] array = new string[num];
        System.Array.Copy(values, jpi, array, 0, num);
        return array;
    }
    /// <summary>
    /// Insets bounds for a border. Overlap moves each edge in by half the pen width, while Inside
    /// moves each edge in by the full width. For example, a width of 2 gives X + 1 and Width - 2
    /// for Overlap, or X + 2 and Width - 4 for Inside. A null pen leaves the bounds as they are,
    /// and any other style throws.
    /// </summary>
    private static System.Drawing.RectangleF ApplyBorder(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle) {
        if (pen != null)
        {
            float width = pen.Width;
            if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
            {
                float num = width / 2f;
                bounds.X += num;
                bounds.Y += num;
                bounds.Width -= width;
                bounds.Height -= width;
            }
            else
            {
                if (overlapStyle != LanvoDex.PdfBorderOverlapStyle.Inside)
                {
                    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
                }
                float num2 = width * 2f;
                bounds.X += width;
                bounds.Y += width;
                bounds.Width -= num2;
                bounds.Height -= num2;
            }
        }
        return bounds;
    }
    /// <summary>
    /// Measures and draws one row. It returns true when the row left text for the next page or did
    /// not fit. It outputs the row height and a cancel flag, and it advances rowIndex only when
    /// every cell finished.
    /// </summary>
    private bool LayoutRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] row, System.Drawing.RectangleF bounds, out float height, bool isHeader, out bool cancel) {
        int columnCount = jpa.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        LanvoDex.Tables.BeginRowLayoutEventArgs beginRowLayoutEventArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // The column span map is reset for every row and is set only from the begin-row event.
        jpg = null;
        height = 0f;
        if (beginRowLayoutEventArgs != null)
        {
            cancel = beginRowLayoutEventArgs.Cancel;
            skipRow = beginRowLayoutEventArgs.Skip;
            jpg = beginRowLayoutEventArgs.ColumnSpanMap;
            cellStyle = beginRowLayoutEventArgs.CellStyle;
            this.NormalizeColumnSpanMap();
            // The handler's MinimalHeight sets a floor on the row height.
            height = System.Math.Max(beginRowLayoutEventArgs.MinimalHeight, height);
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
                // A non-positive measurement overrides the minimal height, so a minimum never
                // forces a row onto a page where nothing fits.
                height = System.Math.Max(measuredHeight, height);
            }
            else
            {
                height = measuredHeight;
            }
            joz = results;
        }
        // When nothing will be drawn, the page counts as full if any cell has a remainder, if no
        // results exist yet, or if no space remains below bounds.Y.
        if (height <= 0f || cancel)
        {
            bool pageFull = this.HasRemainder(results);
            pageFull |= jpc.Height - bounds.Y <= 0f;
            return pageFull;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row taller than the remaining page is not drawn. rowIndex is left unchanged so the
        // same row is retried on the next page. Without a page the row is drawn regardless.
        if (bottom > jpc.Height && jpb != null)
        {
            return true;
        }
        bool hasRemainder = false;
        System.Drawing.RectangleF cellBounds = bounds;
        LanvoDex.Graphics.PdfCanvas pdfCanvas;
        if (jpb != null)
        {
            pdfCanvas = jpb.Canvas;
        }
        else
        {
            pdfCanvas = jpd;
        }
        int skippedCells = 0;
        // A skipped row draws nothing and has no remainder, so rowIndex still advances past it.
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                // GetCellWidth also marks columns covered by a span as -1 in jpg, which makes them
                // spanned on later iterations.
                cellBounds.Width = this.GetCellWidth(column);
                // Spanned cells get no spacing, no cell events and no X advance. DrawCell returns
                // an empty result for them.
                bool isSpanned = jpg != null && jpg[column] < 0;
                string value = row[column];
                bool skipCell = false;
                if (!isSpanned)
                {
                    cellBounds.X += jpf;
                    LanvoDex.Tables.BeginCellLayoutEventArgs beginCellLayoutEventArgs = RaiseBeginCellLayout(pdfCanvas, rowIndex, column, cellBounds, value);
                    if (beginCellLayoutEventArgs != null)
                    {
                        skipCell = beginCellLayoutEventArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                LanvoDex.Graphics.PdfStringLayoutResult cellResult = results[column];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (beginRowLayoutEventArgs != null)
                    {
                        ignoreColumnFormat = beginRowLayoutEventArgs.IgnoreColumnFormat;
                    }
                    // A header drawn with HeaderStyle ignores the per-column string formats.
                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }
                if (!isSpanned)
                {
                    this.RaiseEndCellLayout(pdfCanvas, rowIndex, column, cellBounds, value);
                }
                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // Each cell's leftover text replaces its value in row, so row ends up holding only
                // what still needs drawing.
                row[column] = remainder;
                if (!isSpanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // When every cell was skipped by handlers, the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            height = 0f;
        }
        // A remainder keeps the row pending in joy for the next page without advancing rowIndex.
        // Otherwise the pending row is cleared and the index moves on.
        if (hasRemainder)
        {
            joy = row;
        }
        else
        {
            joy = null;
            rowIndex = rowIndex + 1;
        }
        // The end-row handler's Cancel replaces the cancel value, which is false at this point.
        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }
    /// <summary>
    /// Expands span counts into markers. For each entry n &gt; 1 at position i, the following n - 1
    /// entries become -1, clipped to the array length. For example, [3,1,1,1] becomes [3,-1,-1,1].
    /// A negative entry supplied by the handler throws.
    /// </summary>
    private void NormalizeColumnSpanMap() {
        if (jpg != null)
        {
            int num = jpg.Length;
            for (int i = 0; i < num; i++)
            {
                int num2 = jpg[i];
                if (num2 > 1)
                {
                    int num3 = num2 + i;
                    i++;
                    while (i < num3 && i < num)
                    {
                        jpg[i] = -1;
                        i++;
                    }
                    i--;
                }
                else if (num2 < 0)
                {
                    throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 7));
                }
            }
        }
    }
    /// <summary>
    /// A null result array counts as having a remainder. Otherwise it returns true as soon as any
    /// cell's remainder is non-empty.
    /// </summary>
    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results) {
        if (results == null)
        {
            return true;
        }
        for (int num = 0; num < results.Length; num++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = results[num];
            if (pdfStringLayoutResult.Remainder != null && pdfStringLayoutResult.Remainder != string.Empty)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Lays out each cell's text in its column width. The available height is the lesser of the
    /// remaining page height and bounds.Height when a page exists, and 0 otherwise. It returns the
    /// tallest cell's height with padding and border added back, and fills results per column.
    /// </summary>
    private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] row, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle) {
        int num2 = row.Length;
        float num = 0f;
        if (jpb != null)
        {
            num = System.Math.Min(jpc.Height - bounds.Y, bounds.Height);
        }
        // The starting width jpa[0] is only a placeholder. Each cell sets its own width below.
        System.Drawing.SizeF sizeF = new System.Drawing.SizeF(jpa[0], num);
        float width = cellStyle.BorderPen.Width;
        float cellPadding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        num = 0f;
        // Subtracts the border and padding from the height. For example, a height of 100 with pen
        // width 1 in non-Overlap style gives 98, and padding 2 then gives 94.
        sizeF.Height = Shrink(sizeF.Height, width, overlap);
        if (cellPadding > 0f)
        {
            sizeF.Height = Shrink(sizeF.Height, cellPadding, false);
        }
        results = new LanvoDex.Graphics.PdfStringLayoutResult[num2];
        LanvoDex.Tables.PdfColumnCollection columns = Table.Columns;
        for (int num3 = 0; num3 < num2; num3++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult;
            // Cells covered by a span get an empty, zero-size result.
            if (jpg != null && jpg[num3] < 0)
            {
                pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
                pdfStringLayoutResult.cma = System.Drawing.SizeF.Empty;
            }
            else
            {
                string text = row[num3];
                sizeF.Width = this.GetCellWidth(num3);
                sizeF.Width = Shrink(sizeF.Width, width, overlap);
                if (cellPadding > 0f)
                {
                    sizeF.Width = Shrink(sizeF.Width, cellPadding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
                // A column's string format takes precedence over the cell style's format.
                LanvoDex.Graphics.PdfStringFormat format = columns[num3].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                pdfStringLayoutResult = pdfStringLayouter.Layout(text, cellStyle.Font, format, sizeF);
                bool fitElement;
                if (param.Format == null)
                {
                    fitElement = false;
                }
                else
                {
                    fitElement = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
                }
                string remainder = pdfStringLayoutResult.Remainder;
                bool moveRow;
                // When the table may not cross pages, any remainder moves the row. When it may,
                // only the FitElement break type moves it.
                if (!Table.AllowCrossPages)
                {
                    moveRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveRow = fitElement && !string.IsNullOrEmpty(remainder);
                }
                // On the first attempt for this row, every cell's full text becomes a remainder
                // and the height is 0. LayoutRow then reports the page full and the row moves to
                // the next page. Because jph records the row, the next attempt splits it instead
                // of moving it again.
                if (moveRow && jph != rowIndex)
                {
                    this.FillRemainders(results, num2, row);
                    jph = rowIndex;
                    num = 0f;
                    break;
                }
                // With no height left on a page, the whole text becomes the remainder and the cell
                // adds nothing to the row height.
                if (sizeF.Height <= 0f && jpb != null)
                {
                    pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
                    pdfStringLayoutResult.clz = text;
                    pdfStringLayoutResult.cma = System.Drawing.SizeF.Empty;
                }
                else
                {
                    System.Drawing.SizeF actualSize = pdfStringLayoutResult.ActualSize;
                    num = System.Math.Max(actualSize.Height, num);
                }
            }
            results[num3] = pdfStringLayoutResult;
        }
        // Adds padding and border back through Shrink with negative amounts, after capping to
        // bounds.Height when a page exists. For example, 40 of text with padding 2 and pen 1 in
        // non-Overlap style gives 40 + 4 + 2 = 46.
        if (num > 0f)
        {
            if (jpb != null)
            {
                num = System.Math.Min(bounds.Height, num);
            }
            if (cellPadding > 0f)
            {
                num = Shrink(num, -cellPadding, false);
            }
            num = Shrink(num, -width, overlap);
        }
        return num;
    }
    /// <summary>
    /// Turns every cell into an unmeasured result whose remainder is the cell's full text, so the
    /// whole row carries over to the next page.
    /// </summary>
    private void FillRemainders(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] row) {
        for (int num = 0; num < count; num++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
            pdfStringLayoutResult.clz = row[num];
            pdfStringLayoutResult.cma = System.Drawing.SizeF.Empty;
            results[num] = pdfStringLayoutResult;
        }
    }
    /// <summary>
    /// Returns a column's width, widened across spanned columns when the span map matches the width
    /// array. Each covered column adds its width plus one cell spacing and is marked -1 in jpg. For
    /// example, widths [100,80,60] with span 2 at column 0 and spacing 5 give 185.
    /// </summary>
    private float GetCellWidth(int column) {
        float num = jpa[column];
        if (jpg != null && jpg.Length == jpa.Length)
        {
            int span = jpg[column];
            if (span > 1)
            {
                int num2 = jpg.Length;
                int num4 = span + column;
                float cellSpacing = Table.Style.CellSpacing;
                for (int num5 = column + 1; num5 < num4 && num5 < num2; num5++)
                {
                    num = num + jpa[num5] + cellSpacing;
                    jpg[num5] = -1;
                }
            }
        }
        return num;
    }
    /// <summary>
    /// Overlap subtracts the amount once, otherwise it is subtracted twice, once for each side. The
    /// result is clamped at 0. A negative amount adds instead.
    /// </summary>
    private static float Shrink(float value, float amount, bool overlap) {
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
    /// Draws one cell. It fills the background, strokes the cell border, insets by half the pen
    /// width and the padding, and passes the text to the canvas. Spanned cells marked -1 return an
    /// empty result and draw nothing. In non-Overlap style the bounds are inset by half the pen
    /// width before the border is drawn.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int column, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat) {
        LanvoDex.Graphics.PdfCanvas pdfCanvas;
        if (jpb != null)
        {
            pdfCanvas = jpb.Canvas;
        }
        else
        {
            pdfCanvas = jpd;
        }
        bool flag = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
        LanvoDex.Graphics.PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        if (jpg != null && jpg[column] == -1)
        {
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        }
        if (!flag)
        {
            bounds = ApplyBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }
        if (backgroundBrush != null)
        {
            float alpha = this.GetBrushAlpha(backgroundBrush);
            pdfCanvas.Save();
            pdfCanvas.SetTransparency(alpha);
            pdfCanvas.DrawRectangle((LanvoDex.Graphics.PdfPen)null, backgroundBrush, bounds);
            pdfCanvas.Restore();
        }
        if (borderPen != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
            float num2 = color.A / 255f;
            pdfCanvas.Save();
            pdfCanvas.SetTransparency(num2);
            pdfCanvas.DrawRectangle(borderPen, (LanvoDex.Graphics.PdfBrush)null, bounds);
            pdfCanvas.Restore();
        }
        bounds = ApplyBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0f)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2f;
            bounds.Height -= cellPadding * 2f;
        }
        // An empty result still gets its background and border, but no text.
        if (result.Empty)
        {
            return result;
        }
        LanvoDex.Tables.PdfColumn pdfColumn = Table.Columns[column];
        LanvoDex.Graphics.PdfStringFormat pdfStringFormat;
        // Ignoring column formats uses the cell style's format. In either case a null format falls
        // back to the cell style.
        if (ignoreColumnFormat)
        {
            pdfStringFormat = cellStyle.StringFormat;
        }
        else
        {
            pdfStringFormat = pdfColumn.StringFormat;
        }
        if (pdfStringFormat == null)
        {
            pdfStringFormat = cellStyle.StringFormat;
        }
        System.Drawing.RectangleF textBounds = bounds;
        // The rectangle from pdfCanvas.cfg for the text's actual size is used only to fill in a
        // non-positive width or height of the text bounds.
        System.Drawing.RectangleF alignedBounds = pdfCanvas.cfg(result.ActualSize, textBounds.X, textBounds.Y, pdfStringFormat);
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
        // Passes the result to pdfCanvas.cfg with the cell style's font, pen and brush, the padded
        // bounds and the chosen format.
        pdfCanvas.cfg(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, pdfStringFormat);
        return result;
    }
    /// <summary>
    /// Header rows use HeaderStyle, odd row indexes use AlternateStyle and the rest use
    /// DefaultStyle. For example, row 3 uses AlternateStyle. A null style falls back to
    /// DefaultStyle and clears isHeaderStyle.
    /// </summary>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle) {
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Tables.PdfCellStyle pdfCellStyle;
        isHeaderStyle = false;
        if (isHeader)
        {
            pdfCellStyle = style.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            pdfCellStyle = style.AlternateStyle;
        }
        else
        {
            pdfCellStyle = style.DefaultStyle;
        }
        if (pdfCellStyle == null)
        {
            pdfCellStyle = style.DefaultStyle;
            isHeaderStyle = false;
        }
        return pdfCellStyle;
    }
    /// <summary>
    /// Computes the width left for cells: the bounds width minus one spacing per column plus one
    /// extra, minus the border width (doubled for Inside). For example, a width of 500 with 3
    /// columns, spacing 2 and an Overlap pen of 1 gives 500 - 8 - 1 = 491. That width is split by
    /// Columns.axwv over the selected range.
    /// </summary>
    private float[] GetColumnWidths(System.Drawing.RectangleF bounds) {
        int num = jpj - jpi + 1;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        float num2;
        if (borderPen != null)
        {
            num2 = borderPen.Width;
        }
        else
        {
            num2 = 0f;
        }
        if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
        {
            num2 *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (num + 1) - num2;
        float[] widths = Table.Columns.axwv(width, jpi, jpj);
        return widths;
    }
    /// <summary>
    /// A pending split row in joy is returned first. Only when none is pending is the row read
    /// through Table.axvr and narrowed to the selected columns.
    /// </summary>
    private string[] GetRowValues(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param) {
        string[] array = joy;
        if (joy == null)
        {
            array = Table.axvr(ref rowIndex);
            array = this.FilterColumns(array);
        }
        return array;
    }
    /// <summary>
    /// Solid brushes use their color's alpha. Gradient brushes use the first of their two linear
    /// colors. When both linear colors are empty or fully transparent, the first interpolation
    /// color is used instead. Any other brush is fully opaque.
    /// </summary>
    private float GetBrushAlpha(LanvoDex.Graphics.PdfBrush brush) {
        LanvoDex.Graphics.PdfSolidBrush pdfSolidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush pdfLinearGradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
        float result = 1f;
        if (pdfSolidBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor color = pdfSolidBrush.Color;
            result = color.A / 255f;
        }
        else if (pdfLinearGradientBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor val = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor val2 = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor[] array = pdfLinearGradientBrush.LinearColors;
            if (array != null)
            {
                val = array[0];
                val2 = array[1];
            }
            bool useInterpolation;
            if (val.IsEmpty && val2.IsEmpty)
            {
                useInterpolation = true;
            }
            else
            {
                useInterpolation = val.A == 0 && val2.A == 0;
            }
            if (useInterpolation)
            {
                LanvoDex.Graphics.PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                val = interpolationColors.Colors[0];
            }
            result = val.A / 255f;
        }
        return result;
    }
    /// <summary>
    /// Raised only when the element's RaiseBeginPageLayout flag is set. After btg runs the
    /// handlers, their Cancel, Bounds and StartRowIndex are copied back to the caller.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex) {
        bool flag = false;
        if (jou().RaiseBeginPageLayout)
        {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            jou().btg(lightTableBeginPageLayoutEventArgs);
            flag = lightTableBeginPageLayoutEventArgs.Cancel;
            bounds = lightTableBeginPageLayoutEventArgs.Bounds;
            startRowIndex = lightTableBeginPageLayoutEventArgs.StartRowIndex;
        }
        return flag;
    }
    /// <summary>
    /// Reports the last row placed on the page. state.jpq is the next row, so it is reduced by 1
    /// unless a split row is pending in joy. For example, rows 0 to 9 completed give jpq = 10 and
    /// report 9.
    /// </summary>
    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(CellLayoutState state) {
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs lightTableEndPageLayoutEventArgs = null;
        if (jou().RaiseEndPageLayout)
        {
            LanvoDex.Tables.PdfTableLayoutResult pdfTableLayoutResult = GetLayoutResult(state);
            int num = state.jpq;
            if (joy == null)
            {
                num--;
            }
            lightTableEndPageLayoutEventArgs = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(pdfTableLayoutResult, state.jpp, num);
            jou().btg(lightTableEndPageLayoutEventArgs);
        }
        return lightTableEndPageLayoutEventArgs;
    }
    /// <summary>
    /// Returns null when the table's flag is off. LayoutRow treats null as no cancel, no skip and
    /// no span map.
    /// </summary>
    private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle) {
        LanvoDex.Tables.BeginRowLayoutEventArgs beginRowLayoutEventArgs = null;
        if (Table.RaiseBeginRowLayout)
        {
            beginRowLayoutEventArgs = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.axvr(beginRowLayoutEventArgs);
        }
        return beginRowLayoutEventArgs;
    }
    private bool RaiseEndRowLayout(int rowIndex, bool completed, System.Drawing.RectangleF bounds) {
        bool flag = false;
        if (Table.RaiseEndRowLayout)
        {
            LanvoDex.Tables.EndRowLayoutEventArgs endRowLayoutEventArgs = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.axvr(endRowLayoutEventArgs);
            // Cancel is read after the handlers have run through axvr.
            flag = endRowLayoutEventArgs.Cancel;
        }
        return flag;
    }
    /// <summary>
    /// Returns null when the table's flag is off, which LayoutRow treats as not skipping the cell.
    /// </summary>
    private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int column, System.Drawing.RectangleF bounds, string value) {
        LanvoDex.Tables.BeginCellLayoutEventArgs beginCellLayoutEventArgs = null;
        if (Table.RaiseBeginCellLayout)
        {
            beginCellLayoutEventArgs = new LanvoDex.Tables.BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
            Table.axvr(beginCellLayoutEventArgs);
        }
        return beginCellLayoutEventArgs;
    }
    private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int column, System.Drawing.RectangleF bounds, string value) {
        if (Table.RaiseEndCellLayout)
        {
            LanvoDex.Tables.EndCellLayoutEventArgs endCellLayoutEventArgs = new LanvoDex.Tables.EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
            Table.axvr(endCellLayoutEventArgs);
        }
    }
    private partial class CellLayoutState {
        public CellLayoutState() {
        }
    }
}
