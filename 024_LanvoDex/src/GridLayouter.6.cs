/// <summary>
/// Lays out a table grid onto a canvas or a sequence of PDF pages and returns the area it used.
/// LayoutAt and LayoutInBounds store the canvas and pass the bounds to juw, while the Layout
/// override sets the page, size and bounds and splits the columns into one or more page-width
/// ranges. LayoutOnPage then draws, for each column range, the headers and then every row through
/// DrawRow. When a row does not fit, it moves on with GetNextPage and raises the begin and end page
/// events. The fields canvas, currentPage, currentPageSize and currentBounds are shared by every
/// step: drawing a row moves currentBounds.Y down, and a page change resets all four. With
/// horizontal overflow set to NextPage, the pages used are reordered at the end.
/// </summary>
internal class GridLayouter : GridLayoutBase {
    /// <summary>
    /// Surface the cells are drawn on; LayoutInBounds sets it, and Layout and GetNextPage replace
    /// it with the current page's canvas whenever a page exists.
    /// </summary>
    private LanvoDex.Graphics.PdfCanvas canvas;
    private LanvoDex.PdfPageBase currentPage;
    private System.Drawing.SizeF currentPageSize;
    /// <summary>
    /// Free area on the current page; each drawn row adds its height to Y, and DrawRow tests Y plus
    /// row height against currentPageSize.Height to decide whether the row fits.
    /// </summary>
    private System.Drawing.RectangleF currentBounds;
    /// <summary>
    /// Each entry is an inclusive pair {first, last} of column indexes; LayoutOnPage draws the
    /// whole grid once per entry.
    /// </summary>
    private System.Collections.Generic.List<int[]> columnRanges;
    /// <summary>
    /// Inclusive column range being drawn, set from columnRanges in LayoutOnPage and read by
    /// DrawRowWithBreak, DrawRowCells and GetRowHeight.
    /// </summary>
    private int startColumn;
    private int endColumn;
    /// <summary>
    /// Passed by reference to the begin-page event, whose handler can replace it through
    /// StartRowIndex.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left corner of the reported result; GetLayoutResult takes the result height as
    /// currentBounds.Y minus its Y.
    /// </summary>
    private System.Drawing.PointF startLocation;
    /// <summary>
    /// Set by DrawRowWithBreak to the full page height when the row already carries a break height
    /// from an earlier page, otherwise 0. When non-zero, it replaces the row height as the cell
    /// height and as the Y advance.
    /// </summary>
    private float breakRowHeight;

    /// <summary>
    /// Cast with as, so this is null when jut() returns something other than a PdfGrid.
    /// </summary>
    internal LanvoDex.Grid.PdfGrid Grid => this.jut() as LanvoDex.Grid.PdfGrid;

    internal GridLayouter(LanvoDex.Grid.PdfGrid grid) : base(grid) {
        this.columnRanges = new System.Collections.Generic.List<int[]>();
    }

    /// <summary>
    /// The empty size gives a width of 0, so Layout falls back to the canvas client width.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location) {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(graphics, bounds);
    }

    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds) {
        if (graphics == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b((string) null, 4));
        }
        // Stored first because Layout reads this.canvas.ClientSize when the layout parameters
        // carry no page.
        this.canvas = graphics;
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        this.juw(layoutParams);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b((string) null, 19));
        }
        this.GetLayoutFormat(param.Format);
        this.currentPage = param.Page;
        // Page client size wins over the canvas; without a page, the canvas set by LayoutInBounds
        // must be non-null here.
        this.currentPageSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.canvas.ClientSize;
        this.canvas = this.currentPage != null ? this.currentPage.Canvas : this.canvas;
        // Height is the full client height and is not reduced by the starting Y, so fitting is
        // checked later against currentPageSize.Height instead.
        this.currentBounds = new System.Drawing.RectangleF(param.Bounds.Location, this.canvas.ClientSize);
        // A width of 0 or less keeps the client width; for example, bounds width 0 on a 515-wide
        // canvas gives 515.
        this.currentBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : this.currentBounds.Width;
        this.startLocation = param.Bounds.Location;
        // Without horizontal overflow, one range covers every column, e.g. 5 columns give {0, 4};
        // with overflow, SplitColumns cuts the columns into bands that each fit
        // currentBounds.Width.
        if (!this.Grid.Style.AllowHorizontalOverflow) {
            this.Grid.fwv(this.currentBounds);
            this.columnRanges.Add(new int[] { 0, this.Grid.Columns.Count - 1 });
        } else {
            this.Grid.fxb();
            this.SplitColumns();
        }
        return this.LayoutOnPage(param);
    }

    private LanvoDex.Grid.PdfGridLayoutResult LayoutOnPage(LanvoDex.Graphics.PdfLayoutParams param) {
        LanvoDex.Grid.PdfGridLayoutFormat format = this.GetLayoutFormat(param.Format);
        LanvoDex.Grid.PdfGridLayoutResult result = null;
        bool nothingDrawn = false;
        // Records the column range active when each page was first used; its keys are the pages
        // ReorderPages removes and re-adds.
        System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> layoutedPages = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
        foreach (int[] range in this.columnRanges) {
            this.startColumn = range[0];
            this.endColumn = range[1];
            // The handler may move currentBounds or change startRowIndex; a cancel stops all
            // remaining ranges, though the final result and end event still follow.
            if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex)) {
                break;
            }
            // Headers are drawn at the top of every column range; their row state is ignored, so a
            // header that does not fit is skipped silently.
            foreach (LanvoDex.Grid.PdfGridRow header in this.Grid.Headers) {
                this.DrawRow(header);
            }
            int rowIndex = 0;
            int rowCount = this.Grid.Rows.Count;
            foreach (LanvoDex.Grid.PdfGridRow row in this.Grid.Rows) {
                // Counted from 1, so rowIndex < rowCount means at least one row follows this one.
                rowIndex++;
                float startY = this.currentBounds.Y;
                if (this.currentPage != null && !layoutedPages.ContainsKey(this.currentPage)) {
                    layoutedPages.Add(this.currentPage, range);
                }
                RowLayoutState rowState = this.DrawRow(row);
                // True when DrawRow left Y unchanged, which happens when the row did not fit and
                // nothing of it was drawn.
                nothingDrawn = startY == this.currentBounds.Y;
                // Retries the unfinished row on later pages; this only happens when a page was
                // given, since a bare canvas cannot paginate.
                while (!rowState.Finished && param.Page != null) {
                    result = this.GetLayoutResult();
                    // A child grid continued on a later page redraws the row's cells through fxy,
                    // starting at PaginateBounds shifted by the caller's X. Each cell is as wide
                    // as the larger of its own and its column's width, and a cell spanning 3
                    // columns at index 1 moves the loop on to index 4.
                    if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                        System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, result.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                            LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.fxy(ref this.canvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }
                    LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(result);
                    // Leaves on a cancel, or when nothing was drawn on this page; the
                    // nothing-drawn case is handled below by a single move to the next page.
                    if (endArgs.Cancel || nothingDrawn) {
                        break;
                    }
                    // Without cross-page rows, the loop only advances the page when more rows
                    // follow and does not redraw this row.
                    if (!this.Grid.AllowCrossPages) {
                        if (rowIndex < rowCount) {
                            this.currentPage = this.GetNextPage(format);
                        }
                        break;
                    }
                    this.currentPage = this.GetNextPage(format);
                    // With cross-page rows, DrawRowWithBreak stored the leftover height in
                    // RowBreakHeight, so this call continues the row on the new page.
                    rowState = this.DrawRow(row);
                }
                // The row did not fit at all, so it is moved whole to the next page. Headers are
                // repeated if RepeatHeader is set, and the row is drawn once with its state
                // ignored; OnePage layouts skip this.
                if (!rowState.Finished && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && nothingDrawn) {
                    // GetNextPage resets currentBounds.X, so the old X is saved and then added
                    // back to keep the grid's horizontal offset, e.g. X 50 with paginate X 0 gives
                    // 50.
                    this.startLocation.X = this.currentBounds.X;
                    this.currentPage = this.GetNextPage(format);
                    this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
                    this.startLocation.Y = this.currentBounds.Y;
                    this.currentBounds.X += this.startLocation.X;
                    if (this.Grid.RepeatHeader) {
                        foreach (LanvoDex.Grid.PdfGridRow header in this.Grid.Headers) {
                            this.DrawRow(header);
                        }
                    }
                    this.DrawRow(row);
                }
                // A nested grid may end on another page; layout continues on that page, below the
                // nested grid's bottom edge.
                if (row.NestedGridLayoutResult != null) {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.canvas = this.currentPage.Canvas;
                    this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (param.Page != this.currentPage) {
                        LanvoDex.PdfSection section = this.currentPage.Section;
                        // Redraws the row's cells on every page after the starting page up to the
                        // nested grid's last page; a start at section index 2 and an end at index
                        // 4 covers pages 3 and 4.
                        int firstPageIndex = section.djq(param.Page) + 1;
                        int lastPageIndex = section.djq(this.currentPage);
                        for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++) {
                            LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            System.Drawing.PointF cellLocation = format.PaginateBounds.Location;
                            // Cells on the last page reach down to the nested grid's bottom, and
                            // cells on earlier pages take the full bounds height.
                            float cellHeight = pageIndex == lastPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                                cellLocation.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                                LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.fxy(ref pageCanvas, new System.Drawing.RectangleF(cellLocation, new System.Drawing.SizeF(cellWidth, cellHeight)));
                                cellLocation.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // A fresh page starts every column range except the last, so each range begins at the
            // top of a page; OnePage layouts stay on one page.
            if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage) {
                this.currentPage = this.GetNextPage(format);
            }
        }
        result = this.GetLayoutResult();
        // Pages are interleaved only for horizontal overflow of the NextPage type; other settings
        // keep the order in which the pages were filled.
        if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage) {
            this.ReorderPages(layoutedPages);
        }
        this.RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Detaches every recorded page and re-adds them with a stride of pages divided by ranges. With
    /// 6 pages and 2 ranges, the stride is 3 and the order becomes 0, 3, 1, 4, 2, 5. A page already
    /// re-added is skipped, and only PdfNewPage instances are added back.
    /// </summary>
    private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> layoutedPages) {
        LanvoDex.PdfDocumentBase document = this.currentPage.Document;
        System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
        foreach (LanvoDex.PdfPageBase page in layoutedPages.Keys) {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }
        for (int first = 0; first < layoutedPages.Count; first++) {
            // Max keeps the stride at least 1 when there are fewer pages than ranges, e.g. 1 page
            // over 2 ranges gives 0, raised to 1.
            int step = System.Math.Max(1, layoutedPages.Count / this.columnRanges.Count);
            for (int index = first; index < layoutedPages.Count; index += step) {
                LanvoDex.PdfPageBase page = pages[index];
                if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage) {
                    document.Pages.Add(page as LanvoDex.PdfNewPage);
                }
            }
        }
    }

    private RowLayoutState DrawRow(LanvoDex.Grid.PdfGridRow row) {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;
        // With row spans, spanHeight sums the heights of the rows covered by the largest span,
        // e.g. spans 1 and 3 at row 4 add rows 4, 5 and 6.
        if (row.RowSpanExists) {
            int maxRowSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
                maxRowSpan = System.Math.Max(maxRowSpan, cell.RowSpan);
            }
            for (int index = rowIndex; index < rowIndex + maxRowSpan; index++) {
                spanHeight += this.Grid.Rows[index].Height;
            }
            // When the spanned block is taller than the free height, each spanning cell is split
            // at the first covered row that would cross the page bottom. For example, start row 4
            // with span 3 where row 6 crosses: splitSpan is 2, the source keeps span 2, and row
            // 6's cell becomes a new merge start with span 1 and the copied value, format, style
            // and column span.
            if (spanHeight > this.currentBounds.Height) {
                spanHeight = 0f;
                foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
                    int rowSpan = cell.RowSpan;
                    for (int breakIndex = rowIndex; breakIndex < rowIndex + rowSpan; breakIndex++) {
                        spanHeight += this.Grid.Rows[breakIndex].Height;
                        if (this.currentBounds.Y + spanHeight > this.currentPageSize.Height) {
                            spanHeight -= this.Grid.Rows[breakIndex].Height;
                            for (int cellIndex = 0; cellIndex < this.Grid.Rows[rowIndex].Cells.Count; cellIndex++) {
                                if (this.Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != rowSpan) {
                                    continue;
                                }
                                int splitSpan = breakIndex - rowIndex;
                                LanvoDex.Grid.PdfGridCell source = this.Grid.Rows[rowIndex].Cells[cellIndex];
                                // A break at the starting row itself gives splitSpan 0, so the
                                // source keeps span 1.
                                source.RowSpan = splitSpan == 0 ? 1 : splitSpan;
                                LanvoDex.Grid.PdfGridCell continued = this.Grid.Rows[breakIndex].Cells[cellIndex];
                                continued.RowSpan = rowSpan - splitSpan;
                                continued.StringFormat = source.StringFormat;
                                continued.Style = source.Style;
                                continued.ColumnSpan = source.ColumnSpan;
                                continued.Value = source.Value;
                                this.Grid.Rows[breakIndex - 1].RowSpanExists = false;
                                continued.IsRowMergeContinue = false;
                                continued.IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // Reset per cell, so after a split spanHeight is 0 and the fit test below
                    // depends only on the row height.
                    spanHeight = 0f;
                }
            }
        }
        // A row continued from a previous page uses its leftover break height instead of its full
        // height.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // Rows taller than a whole page are drawn by breaking when cross-page rows are allowed.
        // Otherwise they are drawn at full height but reported unfinished, which makes
        // LayoutOnPage move to the next page.
        if (height > this.currentPageSize.Height) {
            if (this.Grid.AllowCrossPages) {
                state.Finished = true;
                this.DrawRowWithBreak(ref state, row, height);
            } else {
                state.Finished = false;
                this.DrawRowCells(ref state, row, height);
            }
        } else if (this.currentBounds.Y + height > this.currentPageSize.Height || this.currentBounds.Y + spanHeight > this.currentPageSize.Height) {
            state.Finished = false;
        } else {
            state.Finished = true;
            // Finished is set before drawing; DrawRowCells never clears it.
            this.DrawRowCells(ref state, row, height);
        }
        return state;
    }

    private void DrawRowWithBreak(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = this.currentBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.breakRowHeight = row.RowBreakHeight > 0f ? this.currentPageSize.Height : 0f;
        // Leftover height past the page bottom, e.g. Y 700 with height 300 on an 842-high page
        // leaves 158. A cell whose fyn equals the row height and holds a nested PdfGrid resets
        // this to 0.
        row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
        foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
            float cellHeight = cell.fyn();
            if (cellHeight == height) {
                if (cell.Value is LanvoDex.Grid.PdfGrid) {
                    row.RowBreakHeight = 0f;
                } else {
                    row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
                }
            }
        }
        for (int columnIndex = this.startColumn; columnIndex <= this.endColumn; columnIndex++) {
            // A cell is cut when its column span runs past endColumn, e.g. endColumn 3 with span 3
            // at column 2 gives 5 > 4. Only uncut cells mark their covered cells as merge
            // continuations.
            bool cut = row.Cells[columnIndex].ColumnSpan + columnIndex > this.endColumn + 1 && row.Cells[columnIndex].ColumnSpan > 1;
            if (!cut) {
                for (int span = 1; span < row.Cells[columnIndex].ColumnSpan; span++) {
                    row.Cells[columnIndex + span].IsCellMergeContinue = true;
                }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(this.Grid.Columns[columnIndex].Width, this.breakRowHeight > 0f ? this.breakRowHeight : this.currentPageSize.Height);
            // A column's format is copied to the cell when the column's format differs from the
            // defaults and the cell's does not.
            if (!this.IsDefaultFormat(this.Grid.Columns[columnIndex].Format) && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat)) {
                row.Cells[columnIndex].StringFormat = this.Grid.Columns[columnIndex].Format;
            }
            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[columnIndex].fxz(this.canvas, new System.Drawing.RectangleF(location, size), cut);
            // While break height remains, the cell is marked unfinished and keeps its remainder
            // text, or an empty string, for the next page.
            if (row.RowBreakHeight > 0f && layoutResult != null) {
                row.Cells[columnIndex].FinishedDrawingCell = false;
                row.Cells[columnIndex].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
            }
            // The row counts as finished only when the state started as finished and every cell in
            // the range finished drawing.
            state.Finished = state.Finished && row.Cells[columnIndex].FinishedDrawingCell;
            location.X += this.Grid.Columns[columnIndex].Width;
        }
        this.currentBounds.Y += this.breakRowHeight > 0f ? this.breakRowHeight : height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    private void DrawRowCells(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = this.currentBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(this.currentBounds.Location, System.Drawing.SizeF.Empty);
        // Raises the height to fit any leftover text carried over from a previous page.
        height = this.GetRowHeight(row, height);
        for (int columnIndex = this.startColumn; columnIndex <= this.endColumn; columnIndex++) {
            bool cut = columnIndex > this.endColumn + 1 && row.Cells[columnIndex].ColumnSpan > 1;
            if (!cut) {
                for (int span = 1; span < row.Cells[columnIndex].ColumnSpan; span++) {
                    row.Cells[columnIndex + span].IsCellMergeContinue = true;
                }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(this.Grid.Columns[columnIndex].Width, height);
            if (!this.IsDefaultFormat(this.Grid.Columns[columnIndex].Format) && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat)) {
                row.Cells[columnIndex].StringFormat = this.Grid.Columns[columnIndex].Format;
            }
            // Under horizontal overflow, a cell whose span exceeds endColumn while columns remain
            // beyond this range records endColumn as the overflow index. The text fxz returns in
            // cmv then moves into the next cell, with the same format and style, so the following
            // column range draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[columnIndex].ColumnSpan > this.endColumn && this.endColumn < row.Cells.Count - 1) {
                row.RowOverflowIndex = this.endColumn;
            }
            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[columnIndex].fxz(this.canvas, new System.Drawing.RectangleF(location, size), cut);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[columnIndex].ColumnSpan > this.endColumn && layoutResult != null && layoutResult.cmv != null) {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.cmv;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[columnIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[columnIndex].Style;
            }
            location.X += this.Grid.Columns[columnIndex].Width;
        }
        this.currentBounds.Y += height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest fyn among cells in the range with
    /// leftover text; height 20 with leftovers measuring 35 and 28 gives 35. Cells with null or
    /// empty leftovers are ignored.
    /// </summary>
    private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height) {
        float remainingHeight = 0f;
        for (int columnIndex = this.startColumn; columnIndex <= this.endColumn; columnIndex++) {
            if (!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString)) {
                remainingHeight = System.Math.Max(remainingHeight, row.Cells[columnIndex].fyn());
            }
        }
        return System.Math.Max(height, remainingHeight);
    }

    /// <summary>
    /// Raises the event only when jut().RaiseBeginPageLayout is set. The handler's bounds and start
    /// row are copied back, and the method returns the handler's Cancel, or false when no event was
    /// raised.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow) {
        bool cancel = false;
        if (this.jut().RaiseBeginPageLayout) {
            LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            this.jut().bud(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result) {
        // The arguments are always created and returned, so callers can read Cancel even when no
        // event was raised; in that case it keeps its constructor value.
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
        if (this.jut().RaiseEndPageLayout) {
            this.jut().bud(args);
        }
        return args;
    }

    /// <summary>
    /// True only when all fifteen compared properties equal those of a newly constructed
    /// PdfStringFormat.
    /// </summary>
    private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format) {
        LanvoDex.Graphics.PdfStringFormat defaults = new LanvoDex.Graphics.PdfStringFormat();
        return !(format.Alignment != defaults.Alignment || format.ParagraphIndent != defaults.ParagraphIndent || format.MeasureTrailingSpaces != defaults.MeasureTrailingSpaces || format.FirstLineIndent != defaults.FirstLineIndent || format.SubSuperScript != defaults.SubSuperScript || format.ClipPath != defaults.ClipPath || format.RightToLeft != defaults.RightToLeft || format.LineSpacing != defaults.LineSpacing || format.HorizontalScalingFactor != defaults.HorizontalScalingFactor || format.WordSpacing != defaults.WordSpacing || format.NoClip != defaults.NoClip || format.LineAlignment != defaults.LineAlignment || format.CharacterSpacing != defaults.CharacterSpacing || format.LineLimit != defaults.LineLimit) && format.WordWrap == defaults.WordWrap;
    }

    /// <summary>
    /// Fills columns into the available width from left to right, and a final range always closes
    /// the list, so there is at least one. With width 500 and four 200-wide columns, index 2
    /// overflows, {0, 1} is added, and the end adds {2, 3}.
    /// </summary>
    private void SplitColumns() {
        int first = 0;
        int last = 0;
        float width = 0f;
        float maxWidth = this.currentBounds.Width;
        for (int index = 0; index < this.Grid.Columns.Count; index++) {
            width += this.Grid.Columns[index].Width;
            if (width > maxWidth) {
                float rangeWidth = 0f;
                // Rescans from the current first column to find the last column that still fits
                // within maxWidth.
                for (int column = first; column <= index; column++) {
                    rangeWidth += this.Grid.Columns[column].Width;
                    if (rangeWidth > maxWidth) {
                        break;
                    }
                    last = column;
                }
                this.columnRanges.Add(new int[] { first, last });
                first = last + 1;
                width = 0f;
            }
        }
        this.columnRanges.Add(new int[] { first, this.Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Reuses the page after the current one in its section, or appends a new page when the current
    /// page is last. The size, canvas and bounds are then reset to that page's full client area.
    /// </summary>
    public LanvoDex.PdfNewPage GetNextPage(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.PdfSection section = this.currentPage.Section;
        LanvoDex.PdfNewPage nextPage = null;
        int pageIndex = section.djq(this.currentPage);
        if (pageIndex != section.Count - 1) {
            nextPage = section[pageIndex + 1];
        } else {
            nextPage = section.Add();
        }
        this.currentPageSize = nextPage != null ? nextPage.GetClientSize() : this.canvas.ClientSize;
        this.canvas = nextPage.Canvas;
        this.currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, nextPage.GetClientSize());
        // Non-empty paginate bounds override X, Y and height, while the width stays the page's
        // client width.
        if (format.PaginateBounds != System.Drawing.RectangleF.Empty) {
            this.currentBounds.X = format.PaginateBounds.X;
            this.currentBounds.Y = format.PaginateBounds.Y;
            this.currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return nextPage;
    }

    /// <summary>
    /// A plain text-layout format is wrapped in a grid layout format; null stays null, and a grid
    /// format is returned as is.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutFormat GetLayoutFormat(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
        if (format != null && gridFormat == null) {
            gridFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult() {
        // The height is the distance Y has moved since startLocation, e.g. start Y 100 and current
        // Y 460 give 360.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(this.startLocation, new System.Drawing.SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
        return new LanvoDex.Grid.PdfGridLayoutResult(this.currentPage, bounds);
    }

    /// <summary>
    /// Result of one DrawRow call: Finished tells LayoutOnPage whether the row is complete on this
    /// page, and Bounds holds the area set by the draw helpers.
    /// </summary>
    internal class RowLayoutState {
        private bool finished;
        private System.Drawing.RectangleF bounds;

        public bool Finished {
            get { return this.finished; }
            set { this.finished = value; }
        }

        public System.Drawing.RectangleF Bounds {
            get { return this.bounds; }
            set { this.bounds = value; }
        }
    }
}
