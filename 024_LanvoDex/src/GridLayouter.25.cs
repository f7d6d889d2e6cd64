/// <summary>
/// Lays out the rows of a PDF grid onto a canvas, or across the pages of a section when a page is
/// given, optionally splitting the columns into horizontal ranges that each get their own pass.
/// Layout fills the shared fields (page, canvas, page size, bounds, column ranges), then
/// LayoutOnPages walks each range, laying out headers and rows through LayoutRow, which either
/// draws with LayoutCells, breaks a tall row with LayoutSplitRow, or reports that the row does not
/// fit. When a row does not fit, NextPage moves to the following or a newly added page and resets
/// those shared fields. Begin and end page layout events let handlers cancel or adjust bounds, and
/// next-page horizontal overflow ends with the recorded pages being reordered. The private helpers
/// rely on the state Layout sets, so they only work after it has run.
/// </summary>
internal class GridLayouter : GridLayoutBase {
    /// <summary>
    /// Canvas being drawn on; Layout replaces it with the page canvas when a page is given, and
    /// NextPage replaces it with each new page's canvas.
    /// </summary>
    private LanvoDex.Graphics.PdfCanvas currentCanvas;
    /// <summary>
    /// Page under layout; it stays null when laying out straight onto a canvas, and then the
    /// pagination branches, which test layoutParams.Page, are skipped.
    /// </summary>
    private LanvoDex.PdfNewPage currentPage;
    /// <summary>
    /// Client size of the current page; its Height is the absolute bottom limit that row positions
    /// are tested against.
    /// </summary>
    private System.Drawing.SizeF pageSize;
    /// <summary>
    /// Working layout area; Y moves down by each laid-out row's height and NextPage resets it for
    /// the new page.
    /// </summary>
    private System.Drawing.RectangleF currentBounds;
    /// <summary>
    /// Each entry is a two-element array holding the first and last column index, both inclusive,
    /// that are laid out together in one pass.
    /// </summary>
    private System.Collections.Generic.List<int[]> columnRanges;
    /// <summary>
    /// Inclusive column bounds of the range being laid out, copied from columnRanges at the start
    /// of each pass and read by the cell loops.
    /// </summary>
    private int startColumn;
    private int endColumn;
    /// <summary>
    /// Start row index exchanged with the begin page layout event, which may change it.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left corner of the laid-out region; GetLayoutResult measures the result height from its
    /// Y.
    /// </summary>
    private System.Drawing.PointF startLocation;
    /// <summary>
    /// Page height when the row being split already carries a break height, otherwise zero; a
    /// positive value replaces both the cell height and the Y advance in LayoutSplitRow.
    /// </summary>
    private float rowBreakPageHeight;

    internal LanvoDex.Grid.PdfGrid LayoutGrid {
        get {
            // Result of jcz cast with as, so this is null when that object is not a PdfGrid.
            return this.jcz() as LanvoDex.Grid.PdfGrid;
        }
    }
    
    internal GridLayouter(LanvoDex.Grid.PdfGrid grid) : 
            base(grid) {
        // Starts with no column ranges; Layout adds them before any row is laid out.
        this.columnRanges = new System.Collections.Generic.List<int[]>();
    }
    
    public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location) {
        // An empty size means Layout later falls back to the canvas client width.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }
    
    /// <summary>
    /// The canvas must be stored before the call to jdc because Layout falls back to it whenever
    /// the parameters carry no page; no page or format is set here.
    /// </summary>
    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds) {
        if ((canvas == null)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("伆䅈䕊", 18));
        }
        LanvoDex.Graphics.PdfLayoutParams pdfLayoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        pdfLayoutParams.Bounds = bounds;
        this.currentCanvas = canvas;
        this.jdc(pdfLayoutParams);
    }
    
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams layoutParams) {
        if ((layoutParams == null)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("ႅᆇᎉᎋ", 2));
        }
        // The converted format is not kept; LayoutOnPages converts layoutParams.Format again for
        // its own use.
        this.GetLayoutFormat(layoutParams.Format);
        this.currentPage = layoutParams.Page;
        // With a page, its client size bounds the layout and its canvas replaces the stored one;
        // without a page, the stored canvas supplies both.
        this.pageSize = ((this.currentPage != null)
                    ? this.currentPage.GetClientSize()
                    : this.currentCanvas.ClientSize);
        this.currentCanvas = ((this.currentPage != null)
                    ? this.currentPage.Canvas
                    : this.currentCanvas);
        // Height is always the full canvas client height, while width comes from the bounds when
        // positive; bounds (20,30) with width 0 on a 500x700 canvas give (20,30,500,700).
        this.currentBounds = new System.Drawing.RectangleF(layoutParams.Bounds.Location, this.currentCanvas.ClientSize);
        this.currentBounds.Width = ((layoutParams.Bounds.Width > 0)
                    ? layoutParams.Bounds.Width
                    : this.currentBounds.Width);
        this.startLocation = layoutParams.Bounds.Location;
        // Without horizontal overflow a single range covers every column, so five columns give
        // {0,4}; with overflow, SplitColumns cuts the columns into ranges that fit the bounds
        // width.
        if (!this.LayoutGrid.Style.AllowHorizontalOverflow) {
            this.LayoutGrid.fqw(this.currentBounds);
            this.columnRanges.Add(new int[] {
                        0,
                        (this.LayoutGrid.Columns.Count - 1)});
        }
        else {
            this.LayoutGrid.frc();
            this.SplitColumns();
        }
        LanvoDex.Grid.PdfGridLayoutResult pdfGridLayoutResult = this.LayoutOnPages(layoutParams);
        return pdfGridLayoutResult;
    }
    
    /// <summary>
    /// Lays out every column range in turn, recording the first range used on each page so that
    /// ReorderPages can regroup those pages afterwards.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutResult LayoutOnPages(LanvoDex.Graphics.PdfLayoutParams layoutParams) {
        LanvoDex.Grid.PdfGridLayoutFormat pdfGridLayoutFormat = this.GetLayoutFormat(layoutParams.Format);
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
        LanvoDex.Grid.PdfGridLayoutResult pdfGridLayoutResult = null;
        System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
        foreach (int[] current in this.columnRanges) {
            this.startColumn = current[0];
            this.endColumn = current[1];
            // A cancelled begin event stops all remaining ranges, but the final result is still
            // built and the end event is still raised after the loop.
            if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex)) {
                break;
            }
            // Headers are laid out at the start of each range, and their row state is not checked.
            foreach (LanvoDex.Grid.PdfGridRow header in this.LayoutGrid.Headers) {
                this.LayoutRow(header);
            }
            int rowIndex = 0;
            int rowCount = this.LayoutGrid.Rows.Count;
            foreach (LanvoDex.Grid.PdfGridRow row in this.LayoutGrid.Rows) {
                // Counts the rows processed so far from one, so rowIndex < rowCount means at least
                // one row still follows this one.
                rowIndex = (rowIndex + 1);
                float startY = this.currentBounds.Y;
                // Only the first range that reaches a page is recorded for it, and on canvas-only
                // layout nothing is recorded.
                if ((this.currentPage != null) && !pageRanges.ContainsKey(this.currentPage)) {
                    pageRanges.Add(this.currentPage, current);
                }
                RowState rowState = this.LayoutRow(row);
                // True when LayoutRow left Y unchanged, which is what happens when the row did not
                // fit in the remaining space and no cell was drawn.
                bool nothingDrawn = (startY == this.currentBounds.Y);
                // While a paginated row stays unfinished: close the current page with an end
                // event, stop on cancel or when nothing was drawn, and otherwise either move on
                // once (no cross-page rows) or take the next page and lay the same row out again.
                while (!rowState.Finished && (layoutParams.Page != null)) {
                    LanvoDex.Grid.PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // For a child grid that has left its starting page, each cell of the row is
                    // passed to fse with a rectangle from the paginate origin, shifted by the
                    // bounds X, and as tall as the page result.
                    if (!object.ReferenceEquals(layoutParams.Page, this.currentPage)
                                && row.Grid.IsChildGrid
                                && (row.Grid.ParentCell != null)) {
                        System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(pdfGridLayoutFormat.PaginateBounds.Location, new System.Drawing.SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X = (cellBounds.X + layoutParams.Bounds.X);
                        for (int i = 0; (i < row.Cells.Count); i++) {
                            LanvoDex.Grid.PdfGridCell cell = row.Cells[i];
                            // Uses the wider of the cell and its column, then skips the columns a
                            // span covers: ColumnSpan 3 at index 0 moves the next step to index 3.
                            float width = System.Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.fse(ref this.currentCanvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(width, cellBounds.Height)));
                            cellBounds.X = (cellBounds.X + width);
                            i = (i + (cell.ColumnSpan - 1));
                        }
                    }
                    pdfGridEndPageLayoutEventArgs = this.RaiseEndPageLayout(pageResult);
                    if (pdfGridEndPageLayoutEventArgs.Cancel || nothingDrawn) {
                        break;
                    }
                    if (!this.LayoutGrid.AllowCrossPages) {
                        if ((rowIndex < rowCount)) {
                            this.currentPage = this.NextPage(pdfGridLayoutFormat);
                        }
                        break;
                    }
                    this.currentPage = this.NextPage(pdfGridLayoutFormat);
                    rowState = this.LayoutRow(row);
                }
                // A row that drew nothing on paginated multi-page layout is moved whole to the
                // next page, with headers repeated when RepeatHeader is set; the result of this
                // second LayoutRow is not checked.
                if (!rowState.Finished
                            && (layoutParams.Page != null)
                            && (pdfGridLayoutFormat.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
                            && nothingDrawn) {
                    // Keeps the current X so it can be added back after NextPage and the begin
                    // event reset the bounds: X 40 before and a paginate X of 10 give 50.
                    this.startLocation.X = this.currentBounds.X;
                    this.currentPage = this.NextPage(pdfGridLayoutFormat);
                    this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
                    this.startLocation.Y = this.currentBounds.Y;
                    this.currentBounds.X = (this.currentBounds.X + this.startLocation.X);
                    if (this.LayoutGrid.RepeatHeader) {
                        foreach (LanvoDex.Grid.PdfGridRow header in this.LayoutGrid.Headers) {
                            this.LayoutRow(header);
                        }
                    }
                    this.LayoutRow(row);
                }
                // After a nested grid, layout continues on the page where that grid ended, just
                // below its bottom edge.
                if ((row.NestedGridLayoutResult != null)) {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.currentCanvas = this.currentPage.Canvas;
                    this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (!object.ReferenceEquals(layoutParams.Page, this.currentPage)) {
                        LanvoDex.PdfSection section = this.currentPage.Section;
                        // Pages are addressed by the section index that cxr returns; every page
                        // after the starting one, up to and including the nested grid's last page,
                        // gets the row's cells passed to fse.
                        int firstPage = (section.cxr(layoutParams.Page) + 1);
                        int lastPage = section.cxr(this.currentPage);
                        for (int pageIndex = firstPage; (pageIndex < (lastPage + 1)); pageIndex++) {
                            LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            System.Drawing.PointF location = pdfGridLayoutFormat.PaginateBounds.Location;
                            // Intermediate pages use the full bounds height, and the last page
                            // stops at the nested grid's bottom.
                            float height = ((pageIndex == lastPage)
                                        ? row.NestedGridLayoutResult.Bounds.Bottom
                                        : this.currentBounds.Height);
                            if (row.Grid.IsChildGrid && (row.Grid.ParentCell != null)) {
                                location.X = (location.X + layoutParams.Bounds.X);
                            }
                            for (int i = 0; (i < row.Cells.Count); i++) {
                                LanvoDex.Grid.PdfGridCell cell = row.Cells[i];
                                float width = System.Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.fse(ref pageCanvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, height)));
                                location.X = (location.X + width);
                                i = (i + (cell.ColumnSpan - 1));
                            }
                        }
                    }
                }
            }
            // Each range except the last starts the next one on a new page, but only on paginated
            // layout that is not OnePage; IndexOf finds the range by reference, and each range is
            // its own array.
            if ((this.columnRanges.IndexOf(current) < (this.columnRanges.Count - 1))
                        && (layoutParams.Page != null)
                        && (pdfGridLayoutFormat.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)) {
                this.currentPage = this.NextPage(pdfGridLayoutFormat);
            }
        }
        // The result spans from startLocation down to the current Y on the page where layout
        // ended.
        pdfGridLayoutResult = this.GetLayoutResult();
        if (this.LayoutGrid.Style.AllowHorizontalOverflow
                    && (this.LayoutGrid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)) {
            // Reordering only happens for horizontal overflow of type NextPage; other overflow
            // types keep the pages in the order they were created.
            this.ReorderPages(pageRanges);
        }
        this.RaiseEndPageLayout(pdfGridLayoutResult);
        return pdfGridLayoutResult;
    }
    
    /// <summary>
    /// Detaches every recorded page from its section and removes it from the document, then adds
    /// the new pages back, starting from each offset in turn and stepping by pages per range.
    /// </summary>
    private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges) {
        LanvoDex.PdfDocumentBase doc = this.currentPage.Document;
        System.Collections.Generic.List<LanvoDex.PdfPageBase> list = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
        foreach (LanvoDex.PdfPageBase current in pageRanges.Keys) {
            current.Section = null;
            list.Add(current);
            doc.Pages.Remove(current);
        }
        int num = 0;
        for (; (num < pageRanges.Count); ) {
            int num2 = num;
            // With 6 recorded pages and 2 ranges the step is 3, giving the order 0,3,1,4,2,5, so
            // pages of the same row band sit together; Max keeps the step at least 1 when there
            // are fewer pages than ranges.
            int num3 = System.Math.Max(1, (pageRanges.Count / this.columnRanges.Count));
            for (; (num2 < pageRanges.Count); ) {
                LanvoDex.PdfPageBase pdfPageBase = list[num2];
                // The IndexOf check stops a page that an earlier offset already added from being
                // added twice; pages that are not PdfNewPage are never re-added.
                if ((doc.Pages.IndexOf(pdfPageBase) == -1)
                            && (pdfPageBase is LanvoDex.PdfNewPage)) {
                    doc.Pages.Add((pdfPageBase as LanvoDex.PdfNewPage));
                }
                num2 = (num2 + num3);
            }
            num = (num + 1);
        }
    }
    
    /// <summary>
    /// Decides how to place one row: it first splits row-spanning cells that would cross the page
    /// bottom, then draws the row, breaks it across pages, or reports that it does not fit.
    /// </summary>
    private RowState LayoutRow(LanvoDex.Grid.PdfGridRow row) {
        RowState rowState = new RowState();
        float spanHeight = 0f;
        if (row.RowSpanExists) {
            // spanHeight is the sum of the heights of the rows covered by the largest span; rows
            // of heights 20, 30 and 25 under a span of 3 give 75.
            int maxRowSpan = 0;
            int index = this.LayoutGrid.Rows.IndexOf(row);
            foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
                maxRowSpan = System.Math.Max(maxRowSpan, cell.RowSpan);
            }
            // The spanned rows must exist in Rows, since indices up to index + maxRowSpan - 1 are
            // read directly.
            for (int i = index; (i < (index + maxRowSpan)); i++) {
                spanHeight = (spanHeight + this.LayoutGrid.Rows[i].Height);
            }
            // The total is tested against the remaining bounds height, while each cell's split
            // point below is tested against the absolute page height.
            if ((spanHeight > this.currentBounds.Height)) {
                spanHeight = 0f;
                foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
                    maxRowSpan = cell.RowSpan;
                    for (int i = index; (i < (index + maxRowSpan)); i++) {
                        spanHeight = (spanHeight + this.LayoutGrid.Rows[i].Height);
                        // With Y at 700, a page height of 780 and spanned rows of 30, 40 and 20,
                        // the third row reaches 790, so the split falls after two rows: the top
                        // cell keeps span 2 and the third row's cell gets span 1.
                        if (((this.currentBounds.Y + spanHeight) > this.pageSize.Height)) {
                            spanHeight = (spanHeight - this.LayoutGrid.Rows[i].Height);
                            for (int j = 0; (j < this.LayoutGrid.Rows[index].Cells.Count); j++) {
                                // Only cells whose span equals the span being tested are split, so
                                // cells with other spans are handled in their own pass of the
                                // outer loop.
                                if ((this.LayoutGrid.Rows[index].Cells[j].RowSpan != maxRowSpan)) {
                                    continue;
                                }
                                int splitSpan = (i - index);
                                // A split at the first row keeps a span of 1 rather than 0, and
                                // the continuation cell then gets the full span.
                                this.LayoutGrid.Rows[index].Cells[j].RowSpan = ((splitSpan == 0)
                                            ? 1
                                            : splitSpan);
                                this.LayoutGrid.Rows[i].Cells[j].RowSpan = (maxRowSpan - splitSpan);
                                // The continuation cell takes over the value, format, style and
                                // column span, and is marked as a merge start so it is drawn as
                                // the first cell of a new merge.
                                this.LayoutGrid.Rows[i].Cells[j].StringFormat = this.LayoutGrid.Rows[index].Cells[j].StringFormat;
                                this.LayoutGrid.Rows[i].Cells[j].Style = this.LayoutGrid.Rows[index].Cells[j].Style;
                                this.LayoutGrid.Rows[i].Cells[j].ColumnSpan = this.LayoutGrid.Rows[index].Cells[j].ColumnSpan;
                                this.LayoutGrid.Rows[i].Cells[j].Value = this.LayoutGrid.Rows[index].Cells[j].Value;
                                this.LayoutGrid.Rows[(i - 1)].RowSpanExists = false;
                                this.LayoutGrid.Rows[i].Cells[j].IsRowMergeContinue = false;
                                this.LayoutGrid.Rows[i].Cells[j].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // Resets the sum so each cell's split point is measured from this row.
                    spanHeight = 0f;
                }
            }
        }
        // A positive RowBreakHeight is the part of a row left over from an earlier page break, and
        // it replaces the full row height.
        float rowHeight = ((row.RowBreakHeight > 0f)
                    ? row.RowBreakHeight
                    : row.Height);
        // A row taller than a whole page is broken across pages when the grid allows it; otherwise
        // its cells are drawn anyway and the row is reported unfinished.
        if ((rowHeight > this.pageSize.Height)) {
            if (this.LayoutGrid.AllowCrossPages) {
                rowState.Finished = true;
                this.LayoutSplitRow(ref rowState, row, rowHeight);
            }
            else {
                rowState.Finished = false;
                this.LayoutCells(ref rowState, row, rowHeight);
            }
        }
        else if ((((this.currentBounds.Y + rowHeight) > this.pageSize.Height)
                    || ((this.currentBounds.Y + spanHeight) > this.pageSize.Height))) {
            rowState.Finished = false;
        }
        else {
            rowState.Finished = true;
            this.LayoutCells(ref rowState, row, rowHeight);
        }
        return rowState;
    }
    
    /// <summary>
    /// Draws the part of a tall row that fits on this page and stores the overflow beyond the page
    /// bottom in RowBreakHeight for the next page: Y 100, height 900 and a page height of 800 give
    /// 200.
    /// </summary>
    private void LayoutSplitRow(ref RowState rowState, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = this.currentBounds.Location;
        rowState.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        // Read before RowBreakHeight is overwritten, so this reflects whether the row was already
        // a continuation when the call began.
        this.rowBreakPageHeight = ((row.RowBreakHeight > 0f)
                    ? this.pageSize.Height
                    : 0f);
        row.RowBreakHeight = ((this.currentBounds.Y + height) 
                    - this.pageSize.Height);
        foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
            float cellHeight = cell.fst();
            // A cell whose fst matches the full row height clears the break when it holds a nested
            // grid, and otherwise keeps the same overflow value.
            if ((cellHeight == height)) {
                if ((cell.Value is LanvoDex.Grid.PdfGrid)) {
                    row.RowBreakHeight = 0f;
                }
                else {
                    row.RowBreakHeight = ((this.currentBounds.Y + height) 
                                - this.pageSize.Height);
                }
            }
        }
        int columnIndex = this.startColumn;
        for (; (columnIndex <= this.endColumn); ) {
            // True when a spanning cell reaches past endColumn: column 3 with span 3 and endColumn
            // 4 gives 6 > 5. Otherwise the covered cells are marked as merge continuations.
            bool finishedDraw = (((row.Cells[columnIndex].ColumnSpan + columnIndex) > (this.endColumn + 1))
                        && (row.Cells[columnIndex].ColumnSpan > 1));
            if (!finishedDraw) {
                for (int offset = 1; (offset < row.Cells[columnIndex].ColumnSpan); offset++) {
                    row.Cells[(columnIndex + offset)].IsCellMergeContinue = true;
                }
            }
            // The cell is given a whole page height, not the space left on the page.
            System.Drawing.SizeF size = new System.Drawing.SizeF(this.LayoutGrid.Columns[columnIndex].Width, ((this.rowBreakPageHeight > 0) ? this.rowBreakPageHeight : this.pageSize.Height));
            // A column's non-default format is copied only into cells that still have the default
            // format, so formats set on a cell are kept.
            if (!this.IsDefaultFormat(this.LayoutGrid.Columns[columnIndex].Format)
                        && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat)) {
                row.Cells[columnIndex].StringFormat = this.LayoutGrid.Columns[columnIndex].Format;
            }
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = row.Cells[columnIndex].fsf(this.currentCanvas, new System.Drawing.RectangleF(location, size), finishedDraw);
            if ((row.RowBreakHeight > 0)
                        && (pdfStringLayoutResult != null)) {
                row.Cells[columnIndex].FinishedDrawingCell = false;
                // A null remainder is stored as an empty string, which GetRowHeight treats as
                // having no text left.
                row.Cells[columnIndex].RemainingString = ((pdfStringLayoutResult.Remainder == null)
                            ? string.Empty
                            : pdfStringLayoutResult.Remainder);
            }
            // Once any cell reports it is unfinished, the row stays unfinished.
            rowState.Finished = ((rowState.Finished == false)
                            ? rowState.Finished
                            : row.Cells[columnIndex].FinishedDrawingCell);
            location.X = (location.X + this.LayoutGrid.Columns[columnIndex].Width);
            columnIndex = (columnIndex + 1);
        }
        // Advances by the page height for a continuation, otherwise by the row height passed in.
        this.currentBounds.Y = (this.currentBounds.Y + ((this.rowBreakPageHeight > 0)
                        ? this.rowBreakPageHeight
                        : height));
        rowState.Bounds = new System.Drawing.RectangleF(rowState.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }
    
    /// <summary>
    /// Draws each cell of the current column range at one common height, raised to fit any text
    /// left over from a break, then moves Y down by that height.
    /// </summary>
    private void LayoutCells(ref RowState rowState, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = this.currentBounds.Location;
        rowState.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        height = this.GetRowHeight(row, height);
        int columnIndex = this.startColumn;
        for (; (columnIndex <= this.endColumn); ) {
            bool finishedDraw = ((columnIndex > (this.endColumn + 1))
                        && (row.Cells[columnIndex].ColumnSpan > 1));
            if (!finishedDraw) {
                for (int offset = 1; (offset < row.Cells[columnIndex].ColumnSpan); offset++) {
                    row.Cells[(columnIndex + offset)].IsCellMergeContinue = true;
                }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(this.LayoutGrid.Columns[columnIndex].Width, height);
            if (!this.IsDefaultFormat(this.LayoutGrid.Columns[columnIndex].Format)
                        && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat)) {
                row.Cells[columnIndex].StringFormat = this.LayoutGrid.Columns[columnIndex].Format;
            }
            // Under horizontal overflow, a cell spanning past endColumn records endColumn as the
            // row's overflow column, but only when more cells follow it.
            if (row.Grid.Style.AllowHorizontalOverflow
                        && (row.Cells[columnIndex].ColumnSpan > this.endColumn)
                        && (this.endColumn < (row.Cells.Count - 1))) {
                row.RowOverflowIndex = this.endColumn;
            }
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = row.Cells[columnIndex].fsf(this.currentCanvas, new System.Drawing.RectangleF(location, size), finishedDraw);
            if (row.Grid.Style.AllowHorizontalOverflow
                        && (row.RowOverflowIndex > 0)
                        && (row.Cells[columnIndex].ColumnSpan > this.endColumn)
                        && (pdfStringLayoutResult != null)
                        && (pdfStringLayoutResult.cbq != null)) {
                // The cbq part of the string result goes into the cell after the overflow column,
                // with the same format and style, so the next column range can show it.
                row.Cells[(row.RowOverflowIndex + 1)].Value = pdfStringLayoutResult.cbq;
                row.Cells[(row.RowOverflowIndex + 1)].StringFormat = row.Cells[columnIndex].StringFormat;
                row.Cells[(row.RowOverflowIndex + 1)].Style = row.Cells[columnIndex].Style;
            }
            location.X = (location.X + this.LayoutGrid.Columns[columnIndex].Width);
            columnIndex = (columnIndex + 1);
        }
        this.currentBounds.Y = (this.currentBounds.Y + height);
        rowState.Bounds = new System.Drawing.RectangleF(rowState.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }
    
    /// <summary>
    /// Returns the larger of the given height and the tallest fst among cells in the range that
    /// have text left; height 20 with such cells at 35 and 28 gives 35, and cells with no text left
    /// are ignored.
    /// </summary>
    private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height) {
        float num = 0f;
        int num2 = this.startColumn;
        for (; (num2 <= this.endColumn); ) {
            if (!string.IsNullOrEmpty(row.Cells[num2].RemainingString)) {
                num = System.Math.Max(num, row.Cells[num2].fst());
            }
            num2 = (num2 + 1);
        }
        return System.Math.Max(height, num);
    }
    
    /// <summary>
    /// Raises the event only when the grid's RaiseBeginPageLayout flag is set, then copies back the
    /// bounds and start row the handler may have changed; otherwise it returns false and leaves the
    /// arguments as they were.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow) {
        bool cancel = false;
        if (this.jcz().RaiseBeginPageLayout) {
            LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            this.jcz().bik(pdfGridBeginPageLayoutEventArgs);
            cancel = pdfGridBeginPageLayoutEventArgs.Cancel;
            bounds = pdfGridBeginPageLayoutEventArgs.Bounds;
            startRow = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
        }
        return cancel;
    }
    
    private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result) {
        // The arguments are always created, so callers get a non-null object to read Cancel from
        // even when no event is raised.
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
        if (this.jcz().RaiseEndPageLayout) {
            this.jcz().bik(args);
        }
        return args;
    }
    
    /// <summary>
    /// Compares fifteen properties with a freshly constructed PdfStringFormat and returns false at
    /// the first difference; other properties are ignored, and format must not be null.
    /// </summary>
    private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format) {
        LanvoDex.Graphics.PdfStringFormat pdfStringFormat = new LanvoDex.Graphics.PdfStringFormat();
        if ((format.Alignment != pdfStringFormat.Alignment)) {
            return false;
        }
        if ((format.ParagraphIndent != pdfStringFormat.ParagraphIndent)) {
            return false;
        }
        if ((format.MeasureTrailingSpaces != pdfStringFormat.MeasureTrailingSpaces)) {
            return false;
        }
        if ((format.FirstLineIndent != pdfStringFormat.FirstLineIndent)) {
            return false;
        }
        if ((format.SubSuperScript != pdfStringFormat.SubSuperScript)) {
            return false;
        }
        if ((format.ClipPath != pdfStringFormat.ClipPath)) {
            return false;
        }
        if ((format.RightToLeft != pdfStringFormat.RightToLeft)) {
            return false;
        }
        if ((format.LineSpacing != pdfStringFormat.LineSpacing)) {
            return false;
        }
        if ((format.HorizontalScalingFactor != pdfStringFormat.HorizontalScalingFactor)) {
            return false;
        }
        if ((format.WordSpacing != pdfStringFormat.WordSpacing)) {
            return false;
        }
        if ((format.NoClip != pdfStringFormat.NoClip)) {
            return false;
        }
        if ((format.LineAlignment != pdfStringFormat.LineAlignment)) {
            return false;
        }
        if ((format.CharacterSpacing != pdfStringFormat.CharacterSpacing)) {
            return false;
        }
        if ((format.LineLimit != pdfStringFormat.LineLimit)) {
            return false;
        }
        return (format.WordWrap == pdfStringFormat.WordWrap);
    }
    
    /// <summary>
    /// Adds up column widths until the running total passes the bounds width, then rescans from the
    /// range start for the last column that still fits and closes the range there. Widths 100, 150,
    /// 200 and 120 with a width of 300 give {0,1}, and the sum restarts at zero from column 3,
    /// leaving {2,3} for the final range.
    /// </summary>
    private void SplitColumns() {
        int num = 0;
        int num2 = 0;
        float num3 = 0f;
        float width = this.currentBounds.Width;
        int num4 = 0;
        for (; (num4 < this.LayoutGrid.Columns.Count); ) {
            num3 = (num3 + this.LayoutGrid.Columns[num4].Width);
            if ((num3 > width)) {
                int num5 = num;
                float num6 = 0f;
                for (; (num5 <= num4); ) {
                    num6 = (num6 + this.LayoutGrid.Columns[num5].Width);
                    if ((num6 > width)) {
                        break;
                    }
                    num2 = num5;
                    num5 = (num5 + 1);
                }
                this.columnRanges.Add(new int[] {
                            num,
                            num2});
                num = (num2 + 1);
                num3 = 0f;
            }
            num4 = (num4 + 1);
        }
        // The last range always runs to the final column, even if no split happened, so every
        // column is covered.
        this.columnRanges.Add(new int[] {
                    num,
                    (this.LayoutGrid.Columns.Count - 1)});
    }
    
    /// <summary>
    /// Moves to the page after the current one in its section, adding a page when the current one
    /// is last, and resets pageSize, the canvas and the bounds to the new page's full client area
    /// at the origin.
    /// </summary>
    public LanvoDex.PdfNewPage NextPage(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.PdfSection section = this.currentPage.Section;
        LanvoDex.PdfNewPage pdfNewPage = null;
        int num = section.cxr(this.currentPage);
        if ((num == (section.Count - 1))) {
            pdfNewPage = section.Add();
        }
        else {
            pdfNewPage = section[(num + 1)];
        }
        this.pageSize = ((pdfNewPage != null)
                    ? pdfNewPage.GetClientSize()
                    : this.currentCanvas.ClientSize);
        this.currentCanvas = pdfNewPage.Canvas;
        this.currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, pdfNewPage.GetClientSize());
        // A non-empty paginate rectangle overrides X, Y and height, while the width stays the page
        // client width: paginate (10,20,500,600) gives bounds starting at (10,20) with height 600.
        if ((!(format.PaginateBounds != System.Drawing.RectangleF.Empty))) {
            return pdfNewPage;
        }
        this.currentBounds.X = format.PaginateBounds.X;
        this.currentBounds.Y = format.PaginateBounds.Y;
        this.currentBounds.Height = format.PaginateBounds.Size.Height;
        return pdfNewPage;
    }
    
    /// <summary>
    /// Returns the format itself when it is already a grid layout format, wraps any other format in
    /// a new one, and returns null for null.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutFormat GetLayoutFormat(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.Grid.PdfGridLayoutFormat pdfGridLayoutFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
        if ((format != null)
                    && (pdfGridLayoutFormat == null)) {
            pdfGridLayoutFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
        }
        return pdfGridLayoutFormat;
    }
    
    private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult() {
        // Height is how far Y has moved since startLocation: startLocation.Y 50 and current Y 410
        // give 360.
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(this.startLocation, new System.Drawing.SizeF(this.currentBounds.Width, (this.currentBounds.Y - this.startLocation.Y)));
        return new LanvoDex.Grid.PdfGridLayoutResult(this.currentPage, rectangleF);
    }
    
    /// <summary>
    /// Result of laying out one row: Finished tells whether the row was completed, and Bounds
    /// starts at the row's location; the layout methods fill it in through ref parameters.
    /// </summary>
    internal class RowState {
        private bool finished;
        private System.Drawing.RectangleF bounds;

        public bool Finished {
            get {
                return this.finished;
            }
            set {
                this.finished = value;
            }
        }
        
        public System.Drawing.RectangleF Bounds {
            get {
                return this.bounds;
            }
            set {
                this.bounds = value;
            }
        }
        
        public RowState() {
            this.bounds = default(System.Drawing.RectangleF);
        }
    }
}
