/// <summary>
/// Draws a grid's header and data rows onto a canvas or down a run of pages, tracking the drawing
/// position in currentBounds.Y as each row is placed. The protected Layout sets up the page, canvas
/// and bounds and builds columnRanges: one range with every column, or width-sized slices when
/// horizontal overflow is allowed. LayoutGrid then draws each range's headers and rows through
/// DrawRow, which reports whether a row fit, and moves on with GetNextPage when it did not. Canvas,
/// page, bounds and the current column range are shared fields rewritten as layout goes, so the
/// methods depend on this order of calls.
/// </summary>
internal class GridPageLayouter : LayouterBase
{
    /// <summary>
    /// Canvas being drawn on; replaced by the page's canvas whenever layout moves to a page, and
    /// kept as given when there is no page.
    /// </summary>
    private LanvoDex.Graphics.PdfCanvas canvas;
    private LanvoDex.PdfPageBase currentPage;
    /// <summary>
    /// Client size of the current page, or of the canvas when there is no page; row fit is tested
    /// against its Height rather than against currentBounds.Height.
    /// </summary>
    private System.Drawing.SizeF pageClientSize;
    /// <summary>
    /// Area available on the current page; Y is the top of the next row and grows by each drawn
    /// row's height.
    /// </summary>
    private System.Drawing.RectangleF currentBounds;
    /// <summary>
    /// Inclusive first and last column indexes, one pair per horizontal slice of the grid; each
    /// pair gets its own pass over all rows.
    /// </summary>
    private System.Collections.Generic.List<int[]> columnRanges;
    private int startColumn;
    private int endColumn;
    private int startRowIndex;
    /// <summary>
    /// Top-left where the current piece of layout began; GetLayoutResult measures the drawn height
    /// from its Y.
    /// </summary>
    private System.Drawing.PointF startLocation;
    /// <summary>
    /// Height used for a continued broken row: the full page client height while a row is still
    /// carrying over, otherwise 0.
    /// </summary>
    private float rowBreakHeight;

    internal LanvoDex.Grid.PdfGrid Grid
    {
        get
        {
            return this.jln() as LanvoDex.Grid.PdfGrid;
        }
    }

    internal GridPageLayouter(LanvoDex.Grid.PdfGrid grid)
        : base(grid)
    {
        this.columnRanges = new System.Collections.Generic.List<int[]>();
    }

    /// <summary>
    /// The bounds get an empty size, so Layout falls back to the canvas client width because the
    /// requested width is not positive.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.Layout(graphics, bounds);
    }

    public void Layout(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = bounds;
        // The canvas is stored before jlq runs because the protected Layout uses this.canvas
        // whenever the parameters carry no page.
        this.canvas = graphics;
        this.jlq(param);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        this.GetFormat(param.Format);
        this.currentPage = param.Page;
        // Without a page nothing paginates: the canvas client size serves as page size, and
        // LayoutGrid skips every page-break step because each one requires param.Page.
        this.pageClientSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.canvas.ClientSize;
        this.canvas = this.currentPage != null ? this.currentPage.Canvas : this.canvas;
        // Bounds start at the requested location with the canvas client size; only a positive
        // requested width replaces that width, so a zero width (as from LayoutAt) means the whole
        // canvas width.
        this.currentBounds = new System.Drawing.RectangleF(param.Bounds.Location, this.canvas.ClientSize);
        this.currentBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : this.currentBounds.Width;
        this.startLocation = param.Bounds.Location;
        // With horizontal overflow the columns are cut into page-wide ranges; otherwise a single
        // range from 0 to Count-1 holds every column.
        if (this.Grid.Style.AllowHorizontalOverflow)
        {
            this.Grid.fvl();
            this.SplitColumns();
        }
        else
        {
            this.Grid.fvf(this.currentBounds);
            this.columnRanges.Add(new int[] { 0, this.Grid.Columns.Count - 1 });
        }
        return this.LayoutGrid(param);
    }

    private LanvoDex.Grid.PdfGridLayoutResult LayoutGrid(LanvoDex.Graphics.PdfLayoutParams param)
    {
        LanvoDex.Grid.PdfGridLayoutFormat format = this.GetFormat(param.Format);
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = null;
        LanvoDex.Grid.PdfGridLayoutResult result = null;
        // Maps each page to the first column range drawn on it; ReorderPages uses its keys when
        // pages must be reordered for NextPage overflow.
        System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
        foreach (int[] range in this.columnRanges)
        {
            this.startColumn = range[0];
            this.endColumn = range[1];
            // The begin handler may move the bounds or cancel; on cancel no further range is
            // drawn.
            if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
            {
                result = new LanvoDex.Grid.PdfGridLayoutResult(this.currentPage, this.currentBounds);
                break;
            }
            // Header rows are drawn at the top of each column range, before its data rows.
            foreach (LanvoDex.Grid.PdfGridRow header in this.Grid.Headers)
            {
                this.DrawRow(header);
            }
            int rowIndex = 0;
            int rowCount = this.Grid.Rows.Count;
            foreach (LanvoDex.Grid.PdfGridRow row in this.Grid.Rows)
            {
                rowIndex++;
                float top = this.currentBounds.Y;
                // Only the first range that reaches a page is recorded for it.
                if (this.currentPage != null && !pageRanges.ContainsKey(this.currentPage))
                {
                    pageRanges.Add(this.currentPage, range);
                }
                RowLayoutState state = this.DrawRow(row);
                // If Y did not move, DrawRow drew nothing because the row did not fit below the
                // current position.
                bool nothingDrawn = top == this.currentBounds.Y;
                // Runs only for page layout while the row is unfinished: it closes the current
                // page, then either stops or continues the row on the next page.
                while (!state.Finished && param.Page != null)
                {
                    LanvoDex.Grid.PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // A child grid that has moved past its starting page redraws the row's cells
                    // with fwk over the page height. Widths use the larger of the cell and column
                    // width. The index skips columns covered by a ColumnSpan, so a span of 3 at
                    // i=0 puts the next cell at i=3.
                    if (!object.ReferenceEquals(param.Page, this.currentPage) && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            LanvoDex.Grid.PdfGridCell cell = row.Cells[i];
                            float width = System.Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.fwk(ref this.canvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(width, cellBounds.Height)));
                            cellBounds.X += width;
                            i += cell.ColumnSpan - 1;
                        }
                    }
                    endArgs = this.RaiseEndPageLayout(pageResult);
                    // Stop on cancel, or when nothing was drawn; the row that did not fit at all
                    // is handled after this loop.
                    if (endArgs.Cancel || nothingDrawn)
                    {
                        break;
                    }
                    // Without cross-page rows a partly drawn row is not continued; a new page is
                    // fetched only if more rows follow, so the last row does not leave an empty
                    // page.
                    if (!this.Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.currentPage = this.GetNextPage(format);
                        }
                        break;
                    }
                    // Continue the broken row on a fresh page; DrawRow then lays out the height
                    // left in RowBreakHeight.
                    this.currentPage = this.GetNextPage(format);
                    top = this.currentBounds.Y;
                    state = this.DrawRow(row);
                }
                // A row that did not fit at all is moved whole to the next page, except under
                // OnePage layout, after raising the begin event and repeating headers when
                // RepeatHeader is set.
                if (!state.Finished && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && nothingDrawn)
                {
                    // The new bounds X becomes the new page's own starting X plus the previous
                    // bounds X, so the grid keeps its horizontal offset.
                    this.startLocation.X = this.currentBounds.X;
                    this.currentPage = this.GetNextPage(format);
                    this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
                    // startLocation.Y moves to the new page's top, so later results measure only
                    // what is drawn on this page.
                    this.startLocation.Y = this.currentBounds.Y;
                    this.currentBounds.X += this.startLocation.X;
                    if (this.Grid.RepeatHeader)
                    {
                        foreach (LanvoDex.Grid.PdfGridRow header in this.Grid.Headers)
                        {
                            this.DrawRow(header);
                        }
                    }
                    this.DrawRow(row);
                }
                // A row holding a nested grid resumes layout on the page where the nested grid
                // ended, just below its bottom.
                if (row.NestedGridLayoutResult != null)
                {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.canvas = this.currentPage.Canvas;
                    this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // When the nested grid spread over several pages, the row's cells are drawn on
                    // each page after the starting one up to and including the last. Earlier pages
                    // get the full bounds height and the last gets the nested bottom, so starting
                    // on section page 2 and ending on page 4 draws on pages 3 and 4.
                    if (!object.ReferenceEquals(param.Page, this.currentPage))
                    {
                        LanvoDex.PdfSection section = this.currentPage.Section;
                        int firstIndex = section.cyj(param.Page) + 1;
                        int lastIndex = section.cyj(this.currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            System.Drawing.PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                LanvoDex.Grid.PdfGridCell cell = row.Cells[i];
                                float width = System.Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.fwk(ref pageCanvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, height)));
                                location.X += width;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Each column range but the last leaves the next range to start on a new page, unless
            // layout is OnePage or has no page.
            if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
            {
                this.currentPage = this.GetNextPage(format);
            }
        }
        result = this.GetLayoutResult();
        // With NextPage overflow the recorded pages are put back in a new order by ReorderPages.
        if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)
        {
            this.ReorderPages(pageRanges);
        }
        // The end event for the final page is raised after any reordering, with the overall
        // result.
        this.RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Takes every recorded page out of its section and the document, then adds them back by
    /// stride. The step is the page count divided by the range count, at least 1, and each start
    /// index adds pages start, start+step and so on that are not yet present. With 4 pages listed
    /// P0 to P3 and 2 ranges, step 2 gives P0, P2, P1, P3; later starts find their pages already
    /// added. Only PdfNewPage instances are added back.
    /// </summary>
    private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges)
    {
        LanvoDex.PdfDocumentBase document = this.currentPage.Document;
        System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
        foreach (LanvoDex.PdfPageBase page in pageRanges.Keys)
        {
            // Section is cleared before removal; the list keeps the pages in the order the
            // dictionary yields its keys.
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }
        for (int start = 0; start < pageRanges.Count; start++)
        {
            int step = System.Math.Max(1, pageRanges.Count / this.columnRanges.Count);
            for (int index = start; index < pageRanges.Count; index += step)
            {
                LanvoDex.PdfPageBase page = pages[index];
                if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage)
                {
                    document.Pages.Add(page as LanvoDex.PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the row fits, draws it when it does, and returns Finished: true when fully
    /// drawn, false when it must go to, or continue on, the next page.
    /// </summary>
    private RowLayoutState DrawRow(LanvoDex.Grid.PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;
        // For merged rows, spanHeight sums the heights of this row and the following rows up to
        // the largest RowSpan; it assumes those rows exist.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
            {
                maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                spanHeight += this.Grid.Rows[i].Height;
            }
            // When the summed span is taller than currentBounds.Height, each cell's span is walked
            // row by row until it would pass the page bottom, and the span is cut there.
            if (spanHeight > this.currentBounds.Height)
            {
                spanHeight = 0f;
                foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
                {
                    int span = cell.RowSpan;
                    for (int h = rowIndex; h < rowIndex + span; h++)
                    {
                        spanHeight += this.Grid.Rows[h].Height;
                        if (this.currentBounds.Y + spanHeight > this.pageClientSize.Height)
                        {
                            spanHeight -= this.Grid.Rows[h].Height;
                            // Every start cell with this span is split at row h. It keeps the rows
                            // that fit, at least 1, and the cell in row h becomes a new merge
                            // start with the rest, copying value, format, style and column span.
                            // Once inside, a span of 4 with 20-point rows at Y 780 on an 842-high
                            // page fits 800, 820 and 840 but not 860, so fitted is 3 and the new
                            // cell spans 1.
                            for (int i = 0; i < this.Grid.Rows[rowIndex].Cells.Count; i++)
                            {
                                if (this.Grid.Rows[rowIndex].Cells[i].RowSpan == span)
                                {
                                    int fitted = h - rowIndex;
                                    LanvoDex.Grid.PdfGridCell startCell = this.Grid.Rows[rowIndex].Cells[i];
                                    startCell.RowSpan = fitted == 0 ? 1 : fitted;
                                    LanvoDex.Grid.PdfGridCell nextCell = this.Grid.Rows[h].Cells[i];
                                    nextCell.RowSpan = span - fitted;
                                    nextCell.StringFormat = this.Grid.Rows[rowIndex].Cells[i].StringFormat;
                                    nextCell.Style = this.Grid.Rows[rowIndex].Cells[i].Style;
                                    nextCell.ColumnSpan = this.Grid.Rows[rowIndex].Cells[i].ColumnSpan;
                                    nextCell.Value = this.Grid.Rows[rowIndex].Cells[i].Value;
                                    this.Grid.Rows[h - 1].RowSpanExists = false;
                                    nextCell.IsRowMergeContinue = false;
                                    nextCell.IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    // spanHeight is reset after each cell, so it is 0 in the fit test below
                    // whenever this split path ran; otherwise the full span sum is tested.
                    spanHeight = 0f;
                }
            }
        }
        // A row already broken across pages carries its remaining height in RowBreakHeight.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is broken with DrawRowWithBreak when AllowCrossPages is
        // set; otherwise it is drawn at full height and reported unfinished.
        if (height > this.pageClientSize.Height)
        {
            if (this.Grid.AllowCrossPages)
            {
                state.Finished = true;
                this.DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.Finished = false;
                this.DrawRow(ref state, row, height);
            }
        }
        else if (this.currentBounds.Y + height > this.pageClientSize.Height || this.currentBounds.Y + spanHeight > this.pageClientSize.Height)
        {
            // A row that fits on a page but not below Y, or whose span does not, is left undrawn;
            // Y stays put, which LayoutGrid reads as nothing drawn.
            state.Finished = false;
        }
        else
        {
            state.Finished = true;
            this.DrawRow(ref state, row, height);
        }
        return state;
    }

    /// <summary>
    /// Draws the part of a tall row that fits on the current page and stores the rest in
    /// RowBreakHeight for the next page; Finished starts true and becomes false if any cell in the
    /// range did not finish.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
    {
        System.Drawing.PointF location = this.currentBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        // On a continuation page, where RowBreakHeight is already set, the row takes the whole
        // page height; on its first page rowBreakHeight is 0 and the row height is used below.
        this.rowBreakHeight = row.RowBreakHeight > 0f ? this.pageClientSize.Height : 0f;
        // The overflow past the page bottom carries to the next page: Y 700 plus height 300 on an
        // 842-high page leaves 158.
        row.RowBreakHeight = this.currentBounds.Y + height - this.pageClientSize.Height;
        foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fwz();
            // A cell whose fwz value equals the row height and whose value is a nested grid clears
            // RowBreakHeight, so the row is not carried on; any other such cell sets it back to
            // the overflow.
            if (cellHeight == height)
            {
                if (cell.Value is LanvoDex.Grid.PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = this.currentBounds.Y + height - this.pageClientSize.Height;
                }
            }
        }
        for (int i = this.startColumn; i <= this.endColumn; i++)
        {
            // spansOut is true when a cell's ColumnSpan runs past endColumn; only spans that stay
            // within the range mark their covered cells as merge continuations.
            bool spansOut = row.Cells[i].ColumnSpan + i <= this.endColumn + 1 ? false : row.Cells[i].ColumnSpan > 1;
            if (!spansOut)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(this.Grid.Columns[i].Width, this.rowBreakHeight > 0f ? this.rowBreakHeight : this.pageClientSize.Height);
            // A cell gets the column's format only when the column's format differs from a default
            // PdfStringFormat and the cell's does not.
            if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
            }
            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[i].fwl(this.canvas, new System.Drawing.RectangleF(location, size), spansOut);
            // While the row still carries over, text the layout could not place is kept in
            // RemainingString and the cell is marked unfinished.
            if (row.RowBreakHeight > 0f && layoutResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
            }
            // Once Finished is false it stays false; otherwise it takes the cell's
            // FinishedDrawingCell.
            state.Finished = !state.Finished ? state.Finished : row.Cells[i].FinishedDrawingCell;
            location.X += this.Grid.Columns[i].Width;
        }
        // Y advances by the full page height on continuation pages, otherwise by the row height.
        this.currentBounds.Y += this.rowBreakHeight > 0f ? this.rowBreakHeight : height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws one row's cells from the current column range side by side at the given height, first
    /// growing the height to fit any leftover text, then moves Y down by that height.
    /// </summary>
    private void DrawRow(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
    {
        System.Drawing.PointF location = this.currentBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        height = this.GetRowHeight(row, height);
        for (int i = this.startColumn; i <= this.endColumn; i++)
        {
            bool spansOut = i <= this.endColumn + 1 ? false : row.Cells[i].ColumnSpan > 1;
            if (!spansOut)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(this.Grid.Columns[i].Width, height);
            if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
            }
            // Under horizontal overflow, a cell spanning past the range end records endColumn as
            // RowOverflowIndex. After layout, the cby value of its result is moved into the cell
            // just after that index, with its format and style, so the next column range draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.endColumn && this.endColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.endColumn;
            }
            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[i].fwl(this.canvas, new System.Drawing.RectangleF(location, size), spansOut);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.endColumn && layoutResult != null && layoutResult.cby != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.cby;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += this.Grid.Columns[i].Width;
        }
        this.currentBounds.Y += height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Only cells holding RemainingString from a previous page count; the result is the largest of
    /// their fwz values and the given height, so height 20 with a leftover cell at 45 gives 45.
    /// </summary>
    private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int i = this.startColumn; i <= this.endColumn; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = System.Math.Max(maxHeight, row.Cells[i].fwz());
            }
        }
        return System.Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Raises the begin event only when jln() has RaiseBeginPageLayout set; the handler may rewrite
    /// bounds and start row through the ref arguments. Returns whether it cancelled, and false when
    /// not raised.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (this.jln().RaiseBeginPageLayout)
        {
            LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            this.jln().bjr(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The args are built even when the event is not raised, so callers can read Cancel in every
    /// case.
    /// </summary>
    private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result)
    {
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
        if (this.jln().RaiseEndPageLayout)
        {
            this.jln().bjr(args);
        }
        return args;
    }

    /// <summary>
    /// Compares each listed property with a newly built PdfStringFormat, and any difference means
    /// non-default; the format must not be null.
    /// </summary>
    private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
    {
        LanvoDex.Graphics.PdfStringFormat defaultFormat = new LanvoDex.Graphics.PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment)
        {
            return false;
        }
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing)
        {
            return false;
        }
        if (format.ClipPath != defaultFormat.ClipPath)
        {
            return false;
        }
        if (format.FirstLineIndent != defaultFormat.FirstLineIndent)
        {
            return false;
        }
        if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor)
        {
            return false;
        }
        if (format.LineAlignment != defaultFormat.LineAlignment)
        {
            return false;
        }
        if (format.LineLimit != defaultFormat.LineLimit)
        {
            return false;
        }
        if (format.LineSpacing != defaultFormat.LineSpacing)
        {
            return false;
        }
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces)
        {
            return false;
        }
        if (format.NoClip != defaultFormat.NoClip)
        {
            return false;
        }
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent)
        {
            return false;
        }
        if (format.RightToLeft != defaultFormat.RightToLeft)
        {
            return false;
        }
        if (format.SubSuperScript != defaultFormat.SubSuperScript)
        {
            return false;
        }
        if (format.WordSpacing != defaultFormat.WordSpacing)
        {
            return false;
        }
        return format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Cuts the columns into ranges that fit currentBounds.Width. When the running total passes the
    /// width, the columns from start are re-added up to the last one still fitting, and that range
    /// is closed. With widths 100, 150, 200 and width 300, the total reaches 450 at column 2, the
    /// re-walk fits columns 0 and 1 to give [0,1], and the final range is [2,2].
    /// </summary>
    private void SplitColumns()
    {
        int start = 0;
        int end = 0;
        float total = 0f;
        float maxWidth = this.currentBounds.Width;
        for (int i = 0; i < this.Grid.Columns.Count; i++)
        {
            total += this.Grid.Columns[i].Width;
            if (total > maxWidth)
            {
                float width = 0f;
                for (int j = start; j <= i; j++)
                {
                    width += this.Grid.Columns[j].Width;
                    if (width > maxWidth)
                    {
                        break;
                    }
                    end = j;
                }
                this.columnRanges.Add(new int[] { start, end });
                start = end + 1;
                total = 0f;
            }
        }
        // Whatever is left after the last cut forms the final range.
        this.columnRanges.Add(new int[] { start, this.Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the page after the current one in its section, adding a page when the current one
    /// is last. It resets page size, canvas and bounds to that page's full client area from the
    /// origin.
    /// </summary>
    public LanvoDex.PdfNewPage GetNextPage(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.PdfSection section = this.currentPage.Section;
        LanvoDex.PdfNewPage page = null;
        int index = section.cyj(this.currentPage);
        if (index != section.Count - 1)
        {
            page = section[index + 1];
        }
        else
        {
            page = section.Add();
        }
        this.pageClientSize = page != null ? page.GetClientSize() : this.canvas.ClientSize;
        this.canvas = page.Canvas;
        this.currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
        // Non-empty PaginateBounds override X, Y and height; the width stays the page client
        // width.
        if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
        {
            this.currentBounds.X = format.PaginateBounds.X;
            this.currentBounds.Y = format.PaginateBounds.Y;
            this.currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }

    /// <summary>
    /// Grid formats pass through, other text layouts are wrapped in a PdfGridLayoutFormat, and null
    /// stays null; LayoutGrid dereferences the result only when param.Page is set.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
        {
            gridFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    /// <summary>
    /// The height is what was drawn since startLocation: start Y 50 and current Y 400 give 350.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult()
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(this.startLocation, new System.Drawing.SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
        return new LanvoDex.Grid.PdfGridLayoutResult(this.currentPage, bounds);
    }

    /// <summary>
    /// Outcome of drawing one row: Finished tells LayoutGrid whether the row needs another page,
    /// and Bounds starts at the row's top-left.
    /// </summary>
    internal class RowLayoutState
    {
        private bool finished;
        private System.Drawing.RectangleF bounds;

        public bool Finished
        {
            get
            {
                return this.finished;
            }
            set
            {
                this.finished = value;
            }
        }

        public System.Drawing.RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                this.bounds = value;
            }
        }

        public RowLayoutState()
        {
            this.bounds = default(System.Drawing.RectangleF);
        }
    }
}
