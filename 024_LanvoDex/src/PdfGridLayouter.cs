internal partial class PdfGridLayouter : PdfLayouter {
    /// <summary>
    /// The element given to the base constructor, cast with as, so it is null when that element is
    /// not a PdfGrid.
    /// </summary>
    internal LanvoDex.Grid.PdfGrid Grid {
        get {
            return Element as LanvoDex.Grid.PdfGrid;
        }
    }
    /// <summary>
    /// Each entry of columnRanges is an inclusive pair {first column, last column}, and
    /// LayoutOnPage draws each pair as one pass; the list starts empty and is filled in
    /// Layout(param).
    /// </summary>
    internal PdfGridLayouter(LanvoDex.Grid.PdfGrid grid) : base(grid) {
        columnRanges = new System.Collections.Generic.List<int[]>();
    }
    /// <summary>
    /// A zero-size rectangle makes Layout(param) fall back to the canvas client width, because that
    /// method keeps a bounds width only when it is positive.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location) {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        Layout(graphics, bounds);
    }
    /// <summary>
    /// No page is set in the parameters, so the page-breaking branches of LayoutOnPage, which need
    /// param.Page, never run and a row that does not fit is not continued elsewhere. The canvas is
    /// stored before LayoutInternal because Layout(param) reads currentGraphics when there is no
    /// page.
    /// </summary>
    public void Layout(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds) {
        LanvoDex.Graphics.PdfLayoutParams layoutParams;
        int c = 10;
        if (graphics == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", c));
        }
        layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        currentGraphics = graphics;
        LayoutInternal(layoutParams);
    }
    /// <summary>
    /// Sets the per-call state, then splits the columns into draw ranges and hands over to
    /// LayoutOnPage. currentPageSize is read from the page before currentGraphics is replaced by
    /// the page canvas.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        LanvoDex.Grid.PdfGridLayoutResult result;
        int b = 12;
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", b));
        }
        GetFormat(param.Format);
        currentPage = param.Page;
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentGraphics.ClientSize;
        currentGraphics = currentPage != null ? currentPage.Canvas : currentGraphics;
        // The height is always the canvas client height, and the width is the requested one when
        // positive. Example: requested width 0 on a 500-wide canvas gives width 500.
        currentBounds = new System.Drawing.RectangleF(param.Bounds.Location, currentGraphics.ClientSize);
        currentBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : currentBounds.Width;
        startLocation = param.Bounds.Location;
        // Without horizontal overflow the columns are squeezed into the width and one range covers
        // them all, e.g. {0, 4} for five columns. With overflow, natural widths are measured and
        // split into several ranges.
        if (!Grid.Style.AllowHorizontalOverflow) {
            Grid.FitColumnsToWidth(currentBounds);
            columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else {
            Grid.MeasureColumnsWidth();
            DetermineColumnDrawRanges();
        }
        result = LayoutOnPage(param);
        return result;
    }
    /// <summary>
    /// For each column range, draws headers and all rows, moving to further pages when a row does
    /// not fit. layoutedPages keeps the first range that used each page and feeds the page
    /// reordering for NextPage overflow.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutResult LayoutOnPage(LanvoDex.Graphics.PdfLayoutParams param) {
        LanvoDex.Grid.PdfGridLayoutFormat format = GetFormat(param.Format);
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = null;
        LanvoDex.Grid.PdfGridLayoutResult result = null;
        System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> layoutedPages = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
        foreach (int[] range in columnRanges) {
            // These indices bound the cell loops in DrawRow, DrawRowWithBreak and
            // CalculateRowHeight.
            cellStartIndex = range[0];
            cellEndIndex = range[1];
            // A cancelled begin event stops all remaining ranges, and the result reports the
            // current page and bounds without drawing this range.
            if (RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex)) {
                result = new LanvoDex.Grid.PdfGridLayoutResult(currentPage, currentBounds);
                break;
            }
            // The LayoutRow result is ignored here, so a header that does not fit is simply not
            // drawn.
            foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers) {
                LayoutRow(header);
            }
            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (LanvoDex.Grid.PdfGridRow row in Grid.Rows) {
                rowIndex++;
                // If LayoutRow leaves Y where it was, nothing was drawn (the row did not fit),
                // which marks the row as empty.
                float originalY = currentBounds.Y;
                if (currentPage != null && !layoutedPages.ContainsKey(currentPage)) {
                    layoutedPages.Add(currentPage, range);
                }
                PdfGridLayouter.RowLayoutState rowResult = LayoutRow(row);
                bool isEmptyRow = originalY == currentBounds.Y;
                // Runs only with a real page: it reports the filled page through the end event,
                // then decides whether the row continues on another page.
                while (!rowResult.IsFinished && param.Page != null) {
                    LanvoDex.Grid.PdfGridLayoutResult pageResult = GetLayoutResult();
                    // A child grid that has left its starting page draws the row's cells again at
                    // the paginate location, using the height of the page result. Cell width is
                    // the larger of cell and column width, and cellIndex skips the columns a cell
                    // spans.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                        System.Drawing.RectangleF parentBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                            LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.DrawCell(ref currentGraphics, new System.Drawing.RectangleF(parentBounds.Location, new System.Drawing.SizeF(cellWidth, parentBounds.Height)));
                            parentBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }
                    endArgs = RaiseEndPageLayout(pageResult);
                    // Stops on cancel, and also when the row drew nothing; that empty case is
                    // retried by the block below.
                    if (endArgs.Cancel || isEmptyRow) {
                        break;
                    }
                    // With cross-page rows the same row is laid out again on each following page
                    // until LayoutRow reports it finished.
                    if (Grid.AllowCrossPages) {
                        currentPage = GetOrAddPage(format);
                        rowResult = LayoutRow(row);
                        continue;
                    }
                    // rowIndex is 1-based, so the last row has rowIndex == rowCount and does not
                    // open a new page; in every case the row is not laid out again in this loop.
                    if (rowIndex < rowCount) {
                        currentPage = GetOrAddPage(format);
                    }
                    break;
                }
                // A row that drew nothing is moved to the next page (unless layout is OnePage).
                // There the begin event is raised with its cancel flag ignored, headers are
                // repeated if requested, and the row is drawn once more without checking the
                // result.
                if (!rowResult.IsFinished && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && isEmptyRow) {
                    // The X of the old bounds is kept and added to the new page's X. Example: old
                    // X 20 and new X 0 give 20.
                    startLocation.X = currentBounds.X;
                    currentPage = GetOrAddPage(format);
                    RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
                    startLocation.Y = currentBounds.Y;
                    currentBounds.X += startLocation.X;
                    if (Grid.RepeatHeader) {
                        foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers) {
                            LayoutRow(header);
                        }
                    }
                    LayoutRow(row);
                }
                // A nested grid in this row laid out its own pages, so layout resumes on the page,
                // canvas and bottom where that grid ended.
                if (row.NestedGridLayoutResult != null) {
                    currentPage = row.NestedGridLayoutResult.Page;
                    currentGraphics = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // When the nested grid ended past param.Page, the row's cells are drawn again
                    // on each page after param.Page up to the ending page. Example: start index 2
                    // and end index 4 draw pages 3 and 4, page 3 at the full bounds height and
                    // page 4 down to the nested bottom.
                    if (param.Page != currentPage) {
                        LanvoDex.PdfSection section = currentPage.Section;
                        int firstIndex = section.IndexOf(param.Page) + 1;
                        int lastIndex = section.IndexOf(currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++) {
                            LanvoDex.Graphics.PdfCanvas graphics = section[pageIndex].Canvas;
                            System.Drawing.PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                                location.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                                LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.DrawCell(ref graphics, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Every range except the last is followed by a fresh page, so each range starts on its
            // own page; IndexOf finds the range array by reference.
            if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage) {
                currentPage = GetOrAddPage(format);
            }
        }
        // The final result runs from startLocation down to the current Y on the current page.
        result = GetLayoutResult();
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage) {
            ReArrangePages(layoutedPages);
        }
        // The final end event's Cancel flag is not read.
        RaiseEndPageLayout(result);
        return result;
    }
    /// <summary>
    /// Takes every recorded page out of the document, then re-adds them with a stride of pages
    /// divided by ranges. Example: six pages [A0,A1,A2,B0,B1,B2] from two ranges give step 3 and
    /// order A0,B0,A1,B1,A2,B2, so each block of rows is followed by its column continuation. The
    /// IndexOf check stops passes with i at or above step from adding pages twice, only PdfNewPage
    /// instances are re-added, and the order follows the key enumeration.
    /// </summary>
    private void ReArrangePages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> layoutedPages) {
        LanvoDex.PdfDocumentBase document = currentPage.Document;
        System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
        foreach (LanvoDex.PdfPageBase page in layoutedPages.Keys) {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }
        for (int i = 0; i < layoutedPages.Count; i++) {
            // Integer division (5 pages over 2 ranges gives 2), and Max keeps the step at least 1
            // when there are fewer pages than ranges.
            int step = System.Math.Max(1, layoutedPages.Count / columnRanges.Count);
            for (int j = i; j < layoutedPages.Count; j += step) {
                LanvoDex.PdfPageBase page = pages[j];
                if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage) {
                    document.Pages.Add(page as LanvoDex.PdfNewPage);
                }
            }
        }
    }
    /// <summary>
    /// Splits row spans that would cross the page bottom, then either draws the row, breaks it
    /// across pages, or returns it as unfinished without drawing.
    /// </summary>
    private PdfGridLayouter.RowLayoutState LayoutRow(LanvoDex.Grid.PdfGridRow row) {
        PdfGridLayouter.RowLayoutState result = new PdfGridLayouter.RowLayoutState();
        float height = 0f;
        // Sums the heights of the rows covered by the largest span. Example: spans 1 and 3
        // starting at a row, each row 20 high, give 60.
        if (row.RowSpanExists) {
            int maxSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
                maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxSpan; i++) {
                height += Grid.Rows[i].Height;
            }
            // The span is taller than the bounds, so each cell's span is walked row by row. At the
            // first row whose cumulative height passes the page bottom, every start-row cell with
            // that span is split: the start keeps i - rowIndex rows (at least 1), and row i gets
            // the rest plus copies of value, format, style and column span, becoming a merge
            // start. Example: span 3 at row 5 with only row 5 fitting gives spans 1 and 2. The
            // grid's cells are changed in place.
            if (height > currentBounds.Height) {
                height = 0f;
                foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
                    maxSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + maxSpan; i++) {
                        height += Grid.Rows[i].Height;
                        if (currentBounds.Y + height > currentPageSize.Height) {
                            for (int j = 0; j < Grid.Rows[rowIndex].Cells.Count; j++) {
                                if (Grid.Rows[rowIndex].Cells[j].RowSpan == maxSpan) {
                                    int span = i - rowIndex;
                                    Grid.Rows[rowIndex].Cells[j].RowSpan = span == 0 ? 1 : span;
                                    Grid.Rows[i].Cells[j].RowSpan = maxSpan - span;
                                    Grid.Rows[i].Cells[j].StringFormat = Grid.Rows[rowIndex].Cells[j].StringFormat;
                                    Grid.Rows[i].Cells[j].Style = Grid.Rows[rowIndex].Cells[j].Style;
                                    Grid.Rows[i].Cells[j].ColumnSpan = Grid.Rows[rowIndex].Cells[j].ColumnSpan;
                                    Grid.Rows[i].Cells[j].Value = Grid.Rows[rowIndex].Cells[j].Value;
                                    Grid.Rows[i - 1].RowSpanExists = false;
                                    Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
                                    Grid.Rows[i].Cells[j].IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    // Reset per cell, so after splitting height is 0 and only the unsplit total
                    // span height takes part in the fit test below.
                    height = 0f;
                }
            }
        }
        // A positive RowBreakHeight is the part left over from an earlier break and replaces the
        // full row height.
        float rowHeight = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than the whole page is broken (cross pages) or drawn clipped and reported
        // unfinished. A row that fails only against the remaining space is returned unfinished and
        // undrawn. The tests compare against the page height, not the bounds bottom.
        if (rowHeight > currentPageSize.Height) {
            if (Grid.AllowCrossPages) {
                result.IsFinished = true;
                DrawRowWithBreak(ref result, row, rowHeight);
            } else {
                result.IsFinished = false;
                DrawRow(ref result, row, rowHeight);
            }
        } else if (currentBounds.Y + rowHeight > currentPageSize.Height || currentBounds.Y + height > currentPageSize.Height) {
            result.IsFinished = false;
        } else {
            result.IsFinished = true;
            DrawRow(ref result, row, rowHeight);
        }
        return result;
    }
    /// <summary>
    /// Draws the part of a row that fits and stores the overflow in RowBreakHeight. Example: Y 100,
    /// height 900 and page 800 leave 200. rowBreakPageHeight becomes the full page height only when
    /// this row was already broken, and sets the draw height and the Y advance.
    /// </summary>
    private void DrawRowWithBreak(ref PdfGridLayouter.RowLayoutState result, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = currentBounds.Location;
        result.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        rowBreakPageHeight = row.RowBreakHeight > 0f ? currentPageSize.Height : 0f;
        row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
        // A cell whose measured height equals the row height clears the break height when it holds
        // a nested grid; otherwise the same overflow is kept.
        foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
            float cellHeight = cell.MeasureHeight();
            if (cellHeight == height) {
                if (cell.Value is LanvoDex.Grid.PdfGrid) {
                    row.RowBreakHeight = 0f;
                } else {
                    row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
                }
            }
        }
        LanvoDex.Graphics.PdfStringLayoutResult stringResult = null;
        for (int i = cellStartIndex; i <= cellEndIndex; i++) {
            // A cell overflows when its span runs past the range end. Only a span fully inside the
            // range marks its following cells as merge-continue.
            bool cellOverflow = row.Cells[i].ColumnSpan + i > cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cellOverflow) {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++) {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[i].Width, rowBreakPageHeight > 0d ? rowBreakPageHeight : currentPageSize.Height);
            // The column's format is applied only when the column's format is not the default and
            // the cell's own format is.
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat)) {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            stringResult = row.Cells[i].Draw(currentGraphics, new System.Drawing.RectangleF(location, size), cellOverflow);
            // While overflow remains, the cell is marked unfinished and keeps its undrawn text
            // (empty string if none) for the next page.
            if (row.RowBreakHeight > 0d && stringResult != null) {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
            }
            // IsFinished is true on entry, stays false once any cell is unfinished, and otherwise
            // takes the cell's flag.
            result.IsFinished = !result.IsFinished ? result.IsFinished : row.Cells[i].FinishedDrawingCell;
            location.X += Grid.Columns[i].Width;
        }
        currentBounds.Y += rowBreakPageHeight > 0d ? rowBreakPageHeight : height;
        // The size holds the end location's X and Y coordinates, not a measured width and height.
        result.Bounds = new System.Drawing.RectangleF(result.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }
    /// <summary>
    /// Draws each cell of the current range at one shared height, raised to the tallest cell that
    /// still has leftover text.
    /// </summary>
    private void DrawRow(ref PdfGridLayouter.RowLayoutState result, LanvoDex.Grid.PdfGridRow row, float height) {
        System.Drawing.PointF location = currentBounds.Location;
        result.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        height = CalculateRowHeight(row, height);
        for (int i = cellStartIndex; i <= cellEndIndex; i++) {
            bool cellOverflow = i <= cellEndIndex + 1 ? false : row.Cells[i].ColumnSpan > 1;
            if (!cellOverflow) {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++) {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[i].Width, height);
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat)) {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            // When a cell's span passes the range end and more cells follow, the range end is
            // recorded. After drawing, the text that did not fit moves, with format and style,
            // into the first cell of the next range, which draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > cellEndIndex && cellEndIndex < row.Cells.Count - 1) {
                row.RowOverflowIndex = cellEndIndex;
            }
            LanvoDex.Graphics.PdfStringLayoutResult stringResult = row.Cells[i].Draw(currentGraphics, new System.Drawing.RectangleF(location, size), cellOverflow);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > cellEndIndex && stringResult != null && stringResult.OverflowText != null) {
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.OverflowText;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += Grid.Columns[i].Width;
        }
        currentBounds.Y += height;
        result.Bounds = new System.Drawing.RectangleF(result.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }
    /// <summary>
    /// Only cells with leftover text are measured. Example: height 30 with one leftover cell
    /// measuring 45 gives 45; with no leftover cells the given height is returned.
    /// </summary>
    private float CalculateRowHeight(LanvoDex.Grid.PdfGridRow row, float height) {
        float maxHeight = 0f;
        for (int i = cellStartIndex; i <= cellEndIndex; i++) {
            if (string.IsNullOrEmpty(row.Cells[i].RemainingString)) {
                continue;
            }
            maxHeight = System.Math.Max(maxHeight, row.Cells[i].MeasureHeight());
        }
        return System.Math.Max(height, maxHeight);
    }
    /// <summary>
    /// The handler is called only when the element's flag is set, and may move the bounds and
    /// change the start row, both written back through ref. Without a handler the result is false.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow) {
        bool cancel = false;
        if (Element.RaiseBeginPageLayout) {
            LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }
    /// <summary>
    /// The arguments are always built so callers can read Cancel; it is not set here.
    /// </summary>
    private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result) {
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
        if (Element.RaiseEndPageLayout) {
            Element.OnEndPageLayout(args);
        }
        return args;
    }
    /// <summary>
    /// Compares each property with a freshly built PdfStringFormat; the first difference makes the
    /// format non-default.
    /// </summary>
    private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format) {
        LanvoDex.Graphics.PdfStringFormat defaultFormat = new LanvoDex.Graphics.PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment) {
            return false;
        }
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing) {
            return false;
        }
        if (format.ClipPath != defaultFormat.ClipPath) {
            return false;
        }
        if (format.FirstLineIndent != defaultFormat.FirstLineIndent) {
            return false;
        }
        if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor) {
            return false;
        }
        if (format.LineAlignment != defaultFormat.LineAlignment) {
            return false;
        }
        if (format.LineLimit != defaultFormat.LineLimit) {
            return false;
        }
        if (format.LineSpacing != defaultFormat.LineSpacing) {
            return false;
        }
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces) {
            return false;
        }
        if (format.NoClip != defaultFormat.NoClip) {
            return false;
        }
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent) {
            return false;
        }
        if (format.RightToLeft != defaultFormat.RightToLeft) {
            return false;
        }
        if (format.SubSuperScript != defaultFormat.SubSuperScript) {
            return false;
        }
        if (format.WordSpacing != defaultFormat.WordSpacing) {
            return false;
        }
        return format.WordWrap == defaultFormat.WordWrap;
    }
    /// <summary>
    /// Packs columns greedily into the available width. Example: widths 100,100,100,100 and width
    /// 250 overflow at column 2, giving {0,1}, then start 2 and a reset total. The remaining
    /// columns form the final {2,3}, which is always added, so columns that all fit give one {0,
    /// n-1}.
    /// </summary>
    private void DetermineColumnDrawRanges() {
        int startColumn = 0;
        int endColumn = 0;
        float totalWidth = 0f;
        float availableWidth = currentBounds.Width;
        for (int i = 0; i < Grid.Columns.Count; i++) {
            totalWidth += Grid.Columns[i].Width;
            if (totalWidth > availableWidth) {
                float subWidth = 0f;
                for (int j = startColumn; j <= i; j++) {
                    subWidth += Grid.Columns[j].Width;
                    if (subWidth > availableWidth) {
                        break;
                    }
                    endColumn = j;
                }
                columnRanges.Add(new int[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                totalWidth = 0f;
            }
        }
        columnRanges.Add(new int[] { startColumn, Grid.Columns.Count - 1 });
    }
    /// <summary>
    /// Reuses the next page of the current page's section, or appends one at the end, so
    /// currentPage must not be null. Size, canvas and bounds are reset to the page client area, and
    /// non-empty PaginateBounds replace X, Y and height while the client width stays.
    /// </summary>
    public LanvoDex.PdfNewPage GetOrAddPage(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.PdfSection section = currentPage.Section;
        LanvoDex.PdfNewPage page = null;
        int index = section.IndexOf(currentPage);
        if (index != section.Count - 1) {
            page = section[index + 1];
        } else {
            page = section.Add();
        }
        currentPageSize = page != null ? page.GetClientSize() : currentGraphics.ClientSize;
        currentGraphics = page.Canvas;
        currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
        if (format.PaginateBounds != System.Drawing.RectangleF.Empty) {
            currentBounds.X = format.PaginateBounds.X;
            currentBounds.Y = format.PaginateBounds.Y;
            currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }
    /// <summary>
    /// A grid format is returned as is and any other format is wrapped; null stays null.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
        if (format != null && gridFormat == null) {
            gridFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }
    /// <summary>
    /// Height is the distance from startLocation.Y to the current Y, and width is the current
    /// bounds width.
    /// </summary>
    private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult() {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(startLocation, new System.Drawing.SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        return new LanvoDex.Grid.PdfGridLayoutResult(currentPage, bounds);
    }
    internal partial class RowLayoutState {
        /// <summary>
        /// Read by LayoutOnPage to decide whether the row continues on another page.
        /// </summary>
        public bool IsFinished {
            get {
                return isFinished;
            }
            set {
                isFinished = value;
            }
        }
        /// <summary>
        /// Set by the draw methods to the start location and the end location's coordinates.
        /// </summary>
        public System.Drawing.RectangleF Bounds {
            get {
                return bounds;
            }
            set {
                bounds = value;
            }
        }
        public RowLayoutState() {
            bounds = default(System.Drawing.RectangleF);
        }
    }
}
