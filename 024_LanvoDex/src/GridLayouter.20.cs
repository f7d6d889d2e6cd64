/*
 * Lays a grid of header and body rows onto a canvas or a run of pages, one vertical slice of
 * columns at a time, and returns the page and bounds where drawing ended. Layout fixes the canvas,
 * page size and bounds and builds the column ranges, then LayoutInternal walks each range and
 * draws every row through DrawRow, which draws cells normally, splits the row across pages or
 * reports that it does not fit. The layouter keeps shared state in fields (current page, canvas,
 * bounds and column range), and AddNextPage and the nested-grid handling move that state to the
 * next page. Begin and end page events let handlers cancel layout or change the bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class GridLayouter : LayoutBase {
    private PdfCanvas currentCanvas;
    private PdfPageBase currentPage;
    private SizeF currentPageSize;
    private RectangleF currentBounds;
    /// <summary>
    /// Each entry is an inclusive pair of column indexes, start and end, that fits across one page;
    /// one pair covers all columns when horizontal overflow is off.
    /// </summary>
    private List<int[]> columnRanges;
    /// <summary>
    /// Inclusive column range of the slice being drawn, copied from columnRanges by LayoutInternal
    /// and read by the cell-drawing loops.
    /// </summary>
    private int startColumn;
    private int endColumn;
    /// <summary>
    /// Passed by reference to begin-page handlers, which may replace it.
    /// </summary>
    private int startRowIndex;
    private PointF startLocation;
    /// <summary>
    /// Page height while a broken row is being continued, otherwise zero; set in DrawRowWithBreak.
    /// </summary>
    private float breakHeight;

    internal LanvoDex.Grid.PdfGrid Grid { get { return jhq() as LanvoDex.Grid.PdfGrid; } }

    /// <summary>
    /// The grid is handed to the base class, and Grid reads it back through jhq().
    /// </summary>
    internal GridLayouter(LanvoDex.Grid.PdfGrid grid) : base(grid) { columnRanges = new System.Collections.Generic.List<int[]>(); }

    public void LayoutOnCanvasAt(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location) {
        // A zero-size rectangle makes Layout fall back to the canvas width, because only a
        // positive bounds width is kept.
        var bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds) {
        if (null == canvas)
            throw new System.ArgumentNullException("canvas");

        var param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = bounds;

        // Stored before jht runs, because Layout uses this canvas when the parameters carry no
        // page.
        currentCanvas = canvas;

        jht(param);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {

        if (null == param)
            throw new System.ArgumentNullException("param");

        GetFormat(param.Format);
        currentPage = param.Page;
        // Size limits come from the page when one is given and from the canvas otherwise; the
        // canvas is then switched to the page's canvas so drawing and measuring refer to the same
        // surface.
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;

        currentCanvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        currentBounds = new System.Drawing.RectangleF(param.Bounds.Location, currentCanvas.ClientSize);
        // A non-positive width in the parameters keeps the canvas client width instead.
        currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : currentBounds.Width;
        startLocation = param.Bounds.Location;

        // Without horizontal overflow all columns form one range; with it, DetermineColumns splits
        // the columns into ranges that each fit currentBounds.Width.
        if (!Grid.Style.AllowHorizontalOverflow) {
            Grid.fuu(currentBounds);
            columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else {
            Grid.fva();
            DetermineColumns();
        }

        return LayoutInternal(param);
    }

    private PdfGridLayoutResult LayoutInternal(PdfLayoutParams param) {
        PdfGridLayoutFormat format = GetFormat(param.Format);
        // Records, for each page drawn on, the column range first used there; ReorderPages uses it
        // at the end.
        Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();

        foreach (int[] range in columnRanges) {
            startColumn = range[0];
            endColumn = range[1];

            // A begin-page handler can cancel the rest of the layout, and it may also move
            // currentBounds or change startRowIndex before this range is drawn.
            if (RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
                break;

            foreach (PdfGridRow header in Grid.Headers)
                DrawRow(header);

            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows) {
                rowIndex++;
                float startY = currentBounds.Y;
                if (currentPage != null && !layoutedPages.ContainsKey(currentPage))
                    layoutedPages.Add(currentPage, range);

                RowLayoutState state = DrawRow(row);
                // When currentBounds.Y did not move, DrawRow placed nothing for this row on the
                // current page.
                bool notDrawn = startY == currentBounds.Y;

                // The loop runs only while DrawRow reports the row was not placed, and only when a
                // page was given, since new pages can be added only then.
                while (!state.Overflowing && param.Page != null) {
                    PdfGridLayoutResult pageResult = GetLayoutResult();

                    // When a child grid has moved to another page, its parent row's cells are
                    // passed to fwc again with rectangles starting at the paginate location,
                    // offset by the layout X and as tall as the laid-out part; the index skips the
                    // columns each cell spans.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++) {
                            PdfGridCell cell = row.Cells[i];
                            float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.fwc(ref currentCanvas, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
                            cellBounds.X += width;
                            i += cell.ColumnSpan - 1;
                        }
                    }

                    PdfGridEndPageLayoutEventArgs endArgs = RaisePageLayouted(pageResult);
                    if (endArgs.Cancel)
                        break;
                    // A row that drew nothing leaves this loop without adding a page; the block
                    // below then moves the row to a new page.
                    if (notDrawn)
                        break;

                    // With cross-page rows a new page is taken and the row is drawn again until it
                    // is placed or the end-page handler cancels; otherwise a page is added only
                    // when more rows follow, and the loop stops.
                    if (Grid.AllowCrossPages) {
                        currentPage = AddNextPage(format);
                        state = DrawRow(row);
                    }
                    else {
                        if (rowIndex < rowCount)
                            currentPage = AddNextPage(format);
                        break;
                    }
                }

                // A row that did not fit and drew nothing goes onto a fresh page unless the layout
                // is one page only. The old X is added back to the new bounds so the column slice
                // keeps its horizontal offset, and headers repeat first when RepeatHeader is set.
                if (!state.Overflowing && param.Page != null && format.Layout != PdfLayoutType.OnePage && notDrawn) {
                    startLocation.X = currentBounds.X;
                    currentPage = AddNextPage(format);
                    RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex);
                    startLocation.Y = currentBounds.Y;
                    currentBounds.X += startLocation.X;

                    if (Grid.RepeatHeader) {
                        foreach (PdfGridRow header in Grid.Headers)
                            DrawRow(header);
                    }
                    DrawRow(row);
                }

                // A nested grid in the row may have ended on a later page, so layout resumes on
                // that page just below the nested grid's bottom.
                if (row.NestedGridLayoutResult != null) {
                    currentPage = row.NestedGridLayoutResult.Page;
                    currentCanvas = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    if (param.Page != currentPage) {
                        PdfSection section = currentPage.Section;
                        // Every page after the starting page up to the nested grid's last page
                        // gets the row's cells drawn again: full bounds height on pages in
                        // between, and the nested grid's bottom on the last page. Column spans are
                        // skipped as above.
                        int firstIndex = section.cxw(param.Page) + 1;
                        int lastIndex = section.cxw(currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++) {
                            PdfCanvas canvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                location.X += param.Bounds.X;

                            for (int i = 0; i < row.Cells.Count; i++) {
                                PdfGridCell cell = row.Cells[i];
                                float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.fwc(ref canvas, new RectangleF(location, new SizeF(width, height)));
                                location.X += width;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Each column range except the last is followed by a new page, so the next slice of
            // columns starts on its own page.
            if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
                currentPage = AddNextPage(format);
        }

        PdfGridLayoutResult result = GetLayoutResult();
        // In NextPage horizontal overflow mode, the pages of each column slice are interleaved by
        // ReorderPages after all slices are drawn.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
            ReorderPages(layoutedPages);

        RaisePageLayouted(result);
        return result;
    }

    /// <summary>
    /// Removes every recorded page from the document and adds them back with a stride of pages per
    /// column range, so pages at the same position in each slice end up together. Example: 4 pages
    /// and 2 ranges give a step of 2, so pass 0 adds pages 0 and 2 and pass 1 adds 1 and 3, giving
    /// order 0, 2, 1, 3; later passes skip pages already added. Only PdfNewPage instances are added
    /// back.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pages) {
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> removedPages = new List<PdfPageBase>();

        foreach (PdfPageBase page in pages.Keys) {
            page.Section = null;
            removedPages.Add(page);
            document.Pages.Remove(page);
        }

        for (int i = 0; i < pages.Count; i++) {
            // Math.Max keeps the step at least 1 when there are fewer pages than column ranges,
            // because integer division would give 0.
            int step = Math.Max(1, pages.Count / columnRanges.Count);
            for (int j = i; j < pages.Count; j += step) {
                PdfPageBase page = removedPages[j];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                    document.Pages.Add(page as PdfNewPage);
            }
        }
    }

    private RowLayoutState DrawRow(PdfGridRow row) {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;

        // For rows with row-spanning cells, the height of the rows under the tallest span is
        // summed so the code can tell whether the merged block runs past the page bottom.
        if (row.RowSpanExists) {
            int maxSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                spanHeight += Grid.Rows[i].Height;

            // If the span block is taller than the bounds, each spanning cell is split at the
            // first row whose cumulative height passes the page bottom. Example: span 4, rows 20
            // high, Y 700, page height 750: the sums 720, 740, 760 stop at the third row, so the
            // first part keeps RowSpan 2 and the cell two rows down gets RowSpan 2 plus the value,
            // style and formats, and becomes a merge start.
            if (spanHeight > currentBounds.Height) {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells) {
                    int span = cell.RowSpan;
                    for (int splitIndex = rowIndex; splitIndex < rowIndex + span; splitIndex++) {
                        spanHeight += Grid.Rows[splitIndex].Height;
                        if (currentBounds.Y + spanHeight > currentPageSize.Height) {
                            for (int i = 0; i < Grid.Rows[rowIndex].Cells.Count; i++) {
                                if (Grid.Rows[rowIndex].Cells[i].RowSpan != span)
                                    continue;

                                int spanOnPage = splitIndex - rowIndex;
                                // A split at the first row would give RowSpan 0, so 1 is used
                                // instead.
                                Grid.Rows[rowIndex].Cells[i].RowSpan = spanOnPage == 0 ? 1 : spanOnPage;
                                Grid.Rows[splitIndex].Cells[i].RowSpan = span - spanOnPage;
                                Grid.Rows[splitIndex].Cells[i].StringFormat = Grid.Rows[rowIndex].Cells[i].StringFormat;
                                Grid.Rows[splitIndex].Cells[i].Style = Grid.Rows[rowIndex].Cells[i].Style;
                                Grid.Rows[splitIndex].Cells[i].ColumnSpan = Grid.Rows[rowIndex].Cells[i].ColumnSpan;
                                Grid.Rows[splitIndex].Cells[i].Value = Grid.Rows[rowIndex].Cells[i].Value;
                                Grid.Rows[splitIndex - 1].RowSpanExists = false;
                                Grid.Rows[splitIndex].Cells[i].IsRowMergeContinue = false;
                                Grid.Rows[splitIndex].Cells[i].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // Reset before the next cell so each cell's own span is measured from zero.
                    spanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight means part of this row already went onto an earlier page, and
        // only that remainder is laid out now.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;

        // Three cases: a row taller than the whole page is broken across pages when
        // AllowCrossPages is set, or else drawn uncut; a row or span block that passes the page
        // bottom from the current Y draws nothing and reports false; any other row is drawn and
        // reports true.
        if (height > currentPageSize.Height) {
            if (Grid.AllowCrossPages) {
                state.Overflowing = true;
                DrawRowWithBreak(ref state, row, height);
            }
            else {
                state.Overflowing = false;
                DrawRowCells(ref state, row, height);
            }
        }
        else if (currentBounds.Y + height > currentPageSize.Height || currentBounds.Y + spanHeight > currentPageSize.Height) {
            state.Overflowing = false;
        }
        else {
            state.Overflowing = true;
            DrawRowCells(ref state, row, height);
        }

        return state;
    }

    /// <summary>
    /// Draws one page's share of a row taller than the page and stores in RowBreakHeight how much
    /// remains. Example: Y 100, height 900, page height 800 leaves 200 for the next page.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height) {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);

        // On a continuation pass the cells get the full page height, and on the first pass they
        // get the page height through the size fallback below; either way the row uses the page.
        breakHeight = row.RowBreakHeight > 0f ? currentPageSize.Height : 0f;
        row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;

        foreach (PdfGridCell cell in row.Cells) {
            float cellHeight = cell.fwr();
            // A cell whose fwr() result equals the row height decides the remainder: a nested grid
            // cell clears it, and any other cell sets it again to the part below the page bottom.
            if (cellHeight == height) {
                if (cell.Value is PdfGrid)
                    row.RowBreakHeight = 0f;
                else
                    row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
            }
        }

        for (int i = startColumn; i <= endColumn; i++) {
            // A span that reaches past the end of this column range is cancelled for this slice;
            // otherwise the spanned cells are marked as merge continuations.
            bool cancelSpans = row.Cells[i].ColumnSpan + i > endColumn + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpans) {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                    row.Cells[i + j].IsCellMergeContinue = true;
            }

            SizeF size = new SizeF(Grid.Columns[i].Width, breakHeight > 0 ? breakHeight : currentPageSize.Height);

            // A column's format applies only to cells whose own string format still has every
            // default value.
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
                row.Cells[i].StringFormat = Grid.Columns[i].Format;

            PdfStringLayoutResult stringResult = row.Cells[i].fwd(currentCanvas, new RectangleF(location, size), cancelSpans);

            // While part of the row remains, a cell that returned a layout result is marked
            // unfinished, and its leftover text is kept for the next page, with an empty string
            // when there is none.
            if (row.RowBreakHeight > 0 && stringResult != null) {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
            }

            // The row counts as placed only if every cell in the range finished drawing.
            state.Overflowing = state.Overflowing && row.Cells[i].FinishedDrawingCell;
            location.X += Grid.Columns[i].Width;
        }

        currentBounds.Y += breakHeight > 0 ? breakHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws every cell of the current column range at one shared height, raised by AdjustRowHeight
    /// for cells still carrying text from a broken row, then moves currentBounds.Y down by that
    /// height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height) {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        height = AdjustRowHeight(row, height);

        for (int i = startColumn; i <= endColumn; i++) {
            bool cancelSpans = i > endColumn + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpans) {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                    row.Cells[i + j].IsCellMergeContinue = true;
            }

            SizeF size = new SizeF(Grid.Columns[i].Width, height);

            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
                row.Cells[i].StringFormat = Grid.Columns[i].Format;

            // With horizontal overflow, a cell whose span goes past the range end records
            // endColumn as the row's overflow index; after drawing, the cbo value of the layout
            // result moves into the cell after that index along with the format and style, so the
            // next slice shows it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > endColumn && endColumn < row.Cells.Count - 1)
                row.RowOverflowIndex = endColumn;

            PdfStringLayoutResult stringResult = row.Cells[i].fwd(currentCanvas, new RectangleF(location, size), cancelSpans);

            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > endColumn
                && stringResult != null && stringResult.cbo != null) {
                PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
                overflowCell.Value = stringResult.cbo;
                overflowCell.StringFormat = row.Cells[i].StringFormat;
                overflowCell.Style = row.Cells[i].Style;
            }

            location.X += Grid.Columns[i].Width;
        }

        currentBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the fwr() results of cells in the range with a
    /// non-empty RemainingString; cells without leftover text are ignored.
    /// </summary>
    private float AdjustRowHeight(PdfGridRow row, float height) {
        float remainingHeight = 0f;
        for (int i = startColumn; i <= endColumn; i++) {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
                remainingHeight = Math.Max(remainingHeight, row.Cells[i].fwr());
        }
        return Math.Max(height, remainingHeight);
    }

    /// <summary>
    /// Handlers run only when RaiseBeginPageLayout is set; their bounds and start row index are
    /// copied back through the ref parameters, and their Cancel flag is returned.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int rowIndex) {
        bool cancel = false;
        if (jhq().RaiseBeginPageLayout) {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, rowIndex);
            jhq().bhn(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            rowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The event arguments are returned even when no handler runs, so callers can still read
    /// Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result) {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (jhq().RaiseEndPageLayout)
            jhq().bhn(args);
        return args;
    }

    /// <summary>
    /// Compares the format field by field against a newly created PdfStringFormat, so a format is
    /// treated as default when every listed property matches.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format) {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        return format.Alignment == defaultFormat.Alignment
            && format.CharacterSpacing == defaultFormat.CharacterSpacing
            && format.ClipPath == defaultFormat.ClipPath
            && format.FirstLineIndent == defaultFormat.FirstLineIndent
            && format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor
            && format.LineAlignment == defaultFormat.LineAlignment
            && format.LineLimit == defaultFormat.LineLimit
            && format.LineSpacing == defaultFormat.LineSpacing
            && format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces
            && format.NoClip == defaultFormat.NoClip
            && format.ParagraphIndent == defaultFormat.ParagraphIndent
            && format.RightToLeft == defaultFormat.RightToLeft
            && format.SubSuperScript == defaultFormat.SubSuperScript
            && format.WordSpacing == defaultFormat.WordSpacing
            && format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Greedily groups columns into ranges that fit the bounds width. Example: widths 50, 50, 50
    /// and max 120: the running total passes 120 at the third column, the inner scan fits columns 0
    /// and 1, so range [0,1] is added, and the last range [2,2] is added after the loop.
    /// </summary>
    private void DetermineColumns() {
        int start = 0;
        int end = 0;
        float totalWidth = 0f;
        float maxWidth = currentBounds.Width;

        for (int i = 0; i < Grid.Columns.Count; i++) {
            totalWidth += Grid.Columns[i].Width;
            if (totalWidth > maxWidth) {
                float rangeWidth = 0f;
                for (int j = start; j <= i; j++) {
                    rangeWidth += Grid.Columns[j].Width;
                    if (rangeWidth > maxWidth)
                        break;
                    end = j;
                }
                columnRanges.Add(new int[] { start, end });
                start = end + 1;
                totalWidth = 0f;
            }
        }

        // The final range always runs to the last column, so the trailing columns are never
        // dropped.
        columnRanges.Add(new int[] { start, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the page after the current one in its section, adding a page only when the current
    /// page is the section's last. Canvas, size and bounds are reset to the new page, and the
    /// paginate bounds, when set, replace X, Y and height but not the width.
    /// </summary>
    public PdfNewPage AddNextPage(PdfTextLayout format) {
        PdfSection section = currentPage.Section;
        PdfNewPage page = null;
        int index = section.cxw(currentPage);

        if (index == section.Count - 1)
            page = section.Add();
        else
            page = section[index + 1];

        currentPageSize = page != null ? page.GetClientSize() : currentCanvas.ClientSize;
        currentCanvas = page.Canvas;
        currentBounds = new RectangleF(PointF.Empty, page.GetClientSize());

        if (format.PaginateBounds != RectangleF.Empty) {
            currentBounds.X = format.PaginateBounds.X;
            currentBounds.Y = format.PaginateBounds.Y;
            currentBounds.Height = format.PaginateBounds.Size.Height;
        }

        return page;
    }

    /// <summary>
    /// A null format gives null, a grid format is returned as it is, and any other format is
    /// wrapped in a new PdfGridLayoutFormat.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format) {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
            gridFormat = new PdfGridLayoutFormat(format);
        return gridFormat;
    }

    private PdfGridLayoutResult GetLayoutResult() {
        // Height is measured from where layout started on the current page down to the current Y.
        RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        return new PdfGridLayoutResult(currentPage, bounds);
    }

    /// <summary>
    /// Result of drawing one row: Overflowing is true when DrawRow placed the row on the current
    /// page and false when it must move on, and Bounds is where drawing started.
    /// </summary>
    internal class RowLayoutState {
        private bool overflowing;
        private System.Drawing.RectangleF bounds;

        public bool Overflowing {
            get {
                return overflowing;
            }
            set {
                overflowing = value;
            }
        }

        public System.Drawing.RectangleF Bounds {
            get { return bounds; }
            set { bounds = value; }
        }

        public RowLayoutState() { bounds = new System.Drawing.RectangleF(); }
    }
}
