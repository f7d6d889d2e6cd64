/*
 * Lays out a PdfGrid onto PDF pages or onto a bare canvas. Layout3 sets the page, canvas and
 * starting bounds from the layout parameters, splits the columns into ranges that fit the page
 * width, and hands off to LayoutOnPage. For each column range, LayoutOnPage lays out the headers
 * and then each row, moving the shared currentBounds cursor down as rows are drawn. When a row
 * does not fit, it adds or reuses a page in the section and lays the row out again. Because the
 * fields currentPage, currentCanvas, currentPageSize, currentBounds, startColumn and endColumn are
 * changed by almost every helper, the order of calls matters. With NextPage horizontal overflow,
 * the produced pages are reordered at the end.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Grid;
using LanvoDex.Graphics;
using System.Drawing;


internal class GridLayouter : LayoutWidgetBase
{
    private PdfCanvas currentCanvas;
    private PdfPageBase currentPage;
    private SizeF currentPageSize;
    /// <summary>
    /// Acts as the layout cursor: Y is where the next row starts and grows by each drawn row's
    /// height, and Height is compared against row heights when row spans are split.
    /// </summary>
    private RectangleF currentBounds;
    /// <summary>
    /// Each entry is an inclusive pair {first, last} of column indices, with one entry for each
    /// horizontal slice of the grid.
    /// </summary>
    private List<int[]> columnRanges;
    private int startColumn;
    private int endColumn;
    /// <summary>
    /// Passed by ref to begin-page handlers, which may rewrite it.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Origin of the current layout result, which GetLayoutResult measures from; its X is also
    /// reused as an indent when a row moves to a new page.
    /// </summary>
    private PointF startLocation;
    /// <summary>
    /// Set by LayoutBrokenRow to the page height while a row is continuing a break, and to 0
    /// otherwise.
    /// </summary>
    private float breakPageHeight;

    internal PdfGrid OwnerGrid
    {
        get { return LayoutWidget as PdfGrid; }
    }

    internal GridLayouter(PdfGrid grid) : base(grid)
    {
        columnRanges = new List<int[]>();
    }

    /// <summary>
    /// An empty size makes Layout3 fall back to the canvas client width, because a requested width
    /// of 0 is not used.
    /// </summary>
    public void LayoutAt(PdfCanvas graphics, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Layout(graphics, bounds);
    }

    public void Layout(PdfCanvas graphics, RectangleF bounds)
    {

        if (graphics == null)
        {
            throw new ArgumentNullException("page");
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // Must be set before ComputeLayout, since Layout3 falls back to this canvas when the
        // parameters carry no page.
        currentCanvas = graphics;
        ComputeLayout(layoutParams);
    }

    protected override PdfLayoutResult Layout3(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        GetLayoutFormat(param.Format);
        currentPage = param.Page;
        // Without a page, drawing goes straight onto the supplied canvas, and its client size
        // serves as the page size.
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
        currentCanvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        this.currentBounds = new RectangleF(param.Bounds.Location, currentCanvas.ClientSize);
        // Keeps the requested width only when it is positive. For example, a width of 0 leaves the
        // full client width.
        this.currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : this.currentBounds.Width;
        startLocation = param.Bounds.Location;
        // Without horizontal overflow, the whole grid is one range, {0, Columns.Count - 1}.
        if (OwnerGrid.Style.AllowHorizontalOverflow == false)
        {
            OwnerGrid.fnf(currentBounds);
            columnRanges.Add(new int[] { 0, OwnerGrid.Columns.Count - 1 });
        }
        else
        {
            OwnerGrid.fnl();
            CalculateColumnRanges();
        }

        PdfGridLayoutResult result = LayoutOnPage(param);
        return result;
    }

    PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetLayoutFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult result = null;
        // Records, for each page, the column range that first used it; ReorderPages reads this.
        Dictionary<PdfPageBase, int[]> pages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in columnRanges)
        {
            startColumn = range[0];
            endColumn = range[1];
            // A cancel from a begin-page handler stops this range and every later range.
            if (RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex))
            {
                break;
            }
            foreach (PdfGridRow header in OwnerGrid.Headers)
            {
                LayoutRow(header);
            }
            int rowIndex = 0;
            int rowCount = OwnerGrid.Rows.Count;
            foreach (PdfGridRow row in OwnerGrid.Rows)
            {
                rowIndex++;
                // If LayoutRow draws nothing, Y stays the same and noProgress becomes true. This
                // is how the code detects that a row did not fit on the current page at all.
                float rowStartY = currentBounds.Y;
                if (currentPage != null && !pages.ContainsKey(currentPage))
                {
                    pages.Add(currentPage, range);
                }
                RowLayoutState rowState = LayoutRow(row);
                bool noProgress = rowStartY == currentBounds.Y;

                // Runs only for a row that was partly drawn, that is, a broken row or an oversized
                // row. It raises the end-page event, then adds pages and lays out the row's
                // remainder until it completes, is cancelled, or cross-page layout is off.
                while (!rowState.IsComplete && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF borderBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        borderBounds.X += param.Bounds.X;
                        // Steps X by the wider of the cell and column widths. The i += ColumnSpan
                        // - 1 step skips cells covered by a span: a span of 3 at i = 0 makes the
                        // next i equal 3.
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.foj(ref currentCanvas, new RectangleF(borderBounds.Location, new SizeF(width, borderBounds.Height)));
                            borderBounds.X += width;
                            i += cell.ColumnSpan - 1;
                        }
                    }
                    endArgs = RaiseEndPageLayout(pageResult);
                    if (endArgs.Cancel || noProgress)
                    {
                        break;
                    }
                    // Without cross-page rows, the rest of the row is dropped. A new page is added
                    // only if more rows follow, so the next row starts there.
                    if (OwnerGrid.AllowCrossPages == false)
                    {
                        if (rowIndex < rowCount)
                        {
                            currentPage = AddLayoutPage(format);
                        }
                        break;
                    }
                    currentPage = AddLayoutPage(format);
                    rowState = LayoutRow(row);
                }

                // The row did not fit in the remaining space, so it moves whole to a new page. The
                // old X is kept as an indent: if X was 40 and the new page has no paginate bounds,
                // X becomes 0 + 40 = 40. The cancel result of the begin-page event is ignored
                // here.
                if (!rowState.IsComplete && param.Page != null && format.Layout != PdfLayoutType.OnePage && noProgress)
                {
                    startLocation.X = currentBounds.X;
                    currentPage = AddLayoutPage(format);
                    RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
                    startLocation.Y = currentBounds.Y;
                    currentBounds.X += startLocation.X;
                    if (OwnerGrid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in OwnerGrid.Headers)
                        {
                            LayoutRow(header);
                        }
                    }
                    LayoutRow(row);
                }

                // A nested grid may have ended on a later page. The cursor jumps to that page and
                // to the bottom of the nested grid so that the next row follows it.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    currentCanvas = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        int firstPageIndex = section.aui(param.Page) + 1;
                        int lastPageIndex = section.aui(currentPage);
                        // For every page after the starting page up to the nested grid's last
                        // page, foj is called on each cell. The height is the nested grid's bottom
                        // on the last page and the full bounds height on the other pages.
                        for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
                        {
                            PdfCanvas canvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.foj(ref canvas, new RectangleF(location, new SizeF(width, height)));
                                location.X += width;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // IndexOf matches the array by reference, so this is the exact position of the range.
            // A new page is started between ranges but not after the last one, and not for OnePage
            // layouts or when there is no page.
            if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                currentPage = AddLayoutPage(format);
            }
        }

        result = GetLayoutResult();
        if (OwnerGrid.Style.AllowHorizontalOverflow && OwnerGrid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReorderPages(pages);
        }
        RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Detaches every recorded page from its section and from the document, then adds the pages
    /// back in stride order. For example, with 6 pages and 2 ranges the step is 3: i = 0 adds pages
    /// 0 and 3, i = 1 adds 1 and 4, and i = 2 adds 2 and 5. Later passes skip pages that are
    /// already present, which gives the order 0, 3, 1, 4, 2, 5. Only PdfNewPage instances are added
    /// back.
    /// </summary>
    void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
    {
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> pageList = new List<PdfPageBase>();
        foreach (PdfPageBase page in pages.Keys)
        {
            page.Section = null;
            pageList.Add(page);
            document.Pages.Remove(page);
        }
        for (int i = 0; i < pages.Count; i++)
        {
            // Math.Max keeps the step at least 1 when there are fewer pages than ranges, since a
            // step of 0 would never advance j.
            int step = Math.Max(1, pages.Count / columnRanges.Count);
            for (int j = i; j < pages.Count; j += step)
            {
                PdfPageBase page = pageList[j];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Returns IsComplete = false when the row must be retried on another page. Before deciding, it
    /// may split row-spanned cells so that the part below the page bottom becomes its own merge
    /// start.
    /// </summary>
    RowLayoutState LayoutRow(PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;
        if (row.RowSpanExists)
        {
            int maxRowSpan = 0;
            int rowIndex = OwnerGrid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }
            // Sums the heights of the rows covered by the largest row span in this row.
            for (int i = rowIndex; i < rowIndex + maxRowSpan; i++)
            {
                spanHeight += OwnerGrid.Rows[i].Height;
            }
            if (spanHeight > currentBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + rowSpan; i++)
                    {
                        spanHeight += OwnerGrid.Rows[i].Height;
                        // The span crosses the page bottom at row i. Every cell in the start row
                        // with this same span is cut at that row. For example, a span of 4
                        // starting at row 10 that crosses at row 12 leaves a span of 2 at row 10.
                        // Row 12 then gets a span of 2 along with the copied value, format, style
                        // and column span.
                        if (currentBounds.Y + spanHeight > currentPageSize.Height)
                        {
                            for (int j = 0; j < OwnerGrid.Rows[rowIndex].Cells.Count; j++)
                            {
                                if (OwnerGrid.Rows[rowIndex].Cells[j].RowSpan != rowSpan)
                                {
                                    continue;
                                }
                                int splitOffset = i - rowIndex;
                                OwnerGrid.Rows[rowIndex].Cells[j].RowSpan = splitOffset == 0 ? 1 : splitOffset;
                                OwnerGrid.Rows[i].Cells[j].RowSpan = rowSpan - splitOffset;
                                OwnerGrid.Rows[i].Cells[j].StringFormat = OwnerGrid.Rows[rowIndex].Cells[j].StringFormat;
                                OwnerGrid.Rows[i].Cells[j].Style = OwnerGrid.Rows[rowIndex].Cells[j].Style;
                                OwnerGrid.Rows[i].Cells[j].ColumnSpan = OwnerGrid.Rows[rowIndex].Cells[j].ColumnSpan;
                                OwnerGrid.Rows[i].Cells[j].Value = OwnerGrid.Rows[rowIndex].Cells[j].Value;
                                OwnerGrid.Rows[i - 1].RowSpanExists = false;
                                OwnerGrid.Rows[i].Cells[j].IsRowMergeContinue = false;
                                OwnerGrid.Rows[i].Cells[j].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    spanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight means only the leftover part of a previously broken row
        // remains to be drawn.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // If the row is taller than an entire page, it is either broken across pages or, when
        // cross-page rows are off, drawn at full height and marked incomplete.
        if (height > currentPageSize.Height)
        {
            if (OwnerGrid.AllowCrossPages)
            {
                state.IsComplete = true;
                LayoutBrokenRow(ref state, row, height);
            }
            else
            {
                state.IsComplete = false;
                DrawRow(ref state, row, height);
            }
        }
        else if (currentBounds.Y + height > currentPageSize.Height || currentBounds.Y + spanHeight > currentPageSize.Height)
        {
            state.IsComplete = false;
        }
        else
        {
            state.IsComplete = true;
            DrawRow(ref state, row, height);
        }
        return state;
    }

    void LayoutBrokenRow(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // When the row is already continuing a break, this part fills a whole page.
        breakPageHeight = row.RowBreakHeight > 0f ? currentPageSize.Height : 0f;
        // Stores how much of the row is left for the next page. For example, Y = 100, height 1000
        // and a page of 800 leave 300.
        row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.foz();
            if (cellHeight == height)
            {
                // Cells whose foz equals the row height and that hold a nested grid clear the
                // leftover, so that the nested grid's own layout result takes over the
                // continuation.
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
                }
            }
        }

        for (int column = startColumn; column <= endColumn; column++)
        {
            // True when a column span runs past the end of this column range. In that case the
            // covered cells are not marked as merge continuations in this slice.
            bool spansBeyond = row.Cells[column].ColumnSpan + column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
            if (!spansBeyond)
            {
                for (int i = 1; i < row.Cells[column].ColumnSpan; i++)
                {
                    row.Cells[column + i].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(OwnerGrid.Columns[column].Width, breakPageHeight > 0 ? breakPageHeight : currentPageSize.Height);
            // Applies a column's non-default string format only to cells that still have the
            // default format, so formats set on cells take precedence.
            if (!IsDefaultFormat(OwnerGrid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = OwnerGrid.Columns[column].Format;
            }
            PdfStringLayoutResult layoutResult = row.Cells[column].fok(currentCanvas, new RectangleF(location, size), spansBeyond);
            // Text that did not fit is kept in RemainingString and the cell is marked unfinished,
            // so that the next page continues from the remainder.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                row.Cells[column].FinishedDrawingCell = false;
                row.Cells[column].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
            }
            // The row is complete only if every cell in the range finished drawing.
            state.IsComplete = state.IsComplete && row.Cells[column].FinishedDrawingCell;
            location.X += OwnerGrid.Columns[column].Width;
        }
        currentBounds.Y += breakPageHeight > 0 ? breakPageHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    void DrawRow(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // Raises the height to fit any pending remainder text.
        height = GetRowHeight(row, height);
        for (int column = startColumn; column <= endColumn; column++)
        {
            bool spansBeyond = column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
            if (!spansBeyond)
            {
                for (int i = 1; i < row.Cells[column].ColumnSpan; i++)
                {
                    row.Cells[column + i].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(OwnerGrid.Columns[column].Width, height);
            if (!IsDefaultFormat(OwnerGrid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = OwnerGrid.Columns[column].Format;
            }
            // Records the range's last column when a cell spans past it and more cells exist to
            // the right.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > endColumn && endColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = endColumn;
            }
            PdfStringLayoutResult layoutResult = row.Cells[column].fok(currentCanvas, new RectangleF(location, size), spansBeyond);
            // Text that overflowed from the spanning cell is placed in the first cell after the
            // overflow column, along with its format and style, so that the next column range
            // draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[column].ColumnSpan > endColumn
                && layoutResult != null && layoutResult.atgg != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.atgg;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[column].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[column].Style;
            }
            location.X += OwnerGrid.Columns[column].Width;
        }
        currentBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Only cells with remaining text count. For example, a row height of 20 and a remainder cell
    /// whose foz returns 35 give 35.
    /// </summary>
    float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0;
        for (int i = startColumn; i <= endColumn; i++)
        {
            if (string.IsNullOrEmpty(row.Cells[i].RemainingString))
                continue;
            maxHeight = Math.Max(maxHeight, row.Cells[i].foz());
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Handlers run only when the widget asks for the event. They may move the bounds, change the
    /// start row, or cancel.
    /// </summary>
    bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (LayoutWidget.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs e = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            LayoutWidget.bjq(e);
            cancel = e.Cancel;
            bounds = e.Bounds;
            startRow = e.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// Always returns an event-args object, so callers can read Cancel without checking for null
    /// even when no handler runs.
    /// </summary>
    PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs e = new PdfGridEndPageLayoutEventArgs(result);
        if (LayoutWidget.RaiseEndPageLayout)
        {
            LayoutWidget.bjq(e);
        }
        return e;

    }

    /// <summary>
    /// Compares only the listed properties against a newly constructed PdfStringFormat. Any
    /// difference counts as non-default, and properties that are not listed are ignored.
    /// </summary>
    bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment || format.FirstLineIndent != defaultFormat.FirstLineIndent ||
            format.ParagraphIndent != defaultFormat.ParagraphIndent || format.SubSuperScript != defaultFormat.SubSuperScript ||
            format.ClipPath != defaultFormat.ClipPath ||
            format.RightToLeft != defaultFormat.RightToLeft
            || format.LineSpacing != defaultFormat.LineSpacing || format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces
            || format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor || format.WordSpacing != defaultFormat.WordSpacing
            || format.NoClip != defaultFormat.NoClip || format.LineAlignment != defaultFormat.LineAlignment
            || format.CharacterSpacing != defaultFormat.CharacterSpacing || format.WordWrap != defaultFormat.WordWrap
            || format.LineLimit != defaultFormat.LineLimit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Greedily packs columns into ranges that fit the bounds width. For example, four columns of
    /// width 100 in a width of 250 give {0, 1} and {2, 3}. The last range always covers every
    /// remaining column.
    /// </summary>
    void CalculateColumnRanges()
    {

        int startColumnIndex = 0;
        int endColumnIndex = 0;

        float columnsWidth = 0;
        float currentWidth = currentBounds.Width;

        for (int i = 0; i < OwnerGrid.Columns.Count; i++)
        {
            columnsWidth += OwnerGrid.Columns[i].Width;
            // Once the running total passes the width, the inner loop finds the last column that
            // still fits, counted from the current range start.
            if (columnsWidth > currentWidth)
            {
                float pageWidth = 0;
                for (int j = startColumnIndex; j <= i; j++)
                {
                    pageWidth += OwnerGrid.Columns[j].Width;
                    if (pageWidth > currentWidth)
                    {
                        break;
                    }
                    endColumnIndex = j;
                }
                columnRanges.Add(new int[] { startColumnIndex, endColumnIndex });
                startColumnIndex = endColumnIndex + 1;
                columnsWidth = 0;
            }
        }
        columnRanges.Add(new int[] { startColumnIndex, OwnerGrid.Columns.Count - 1 });
    }

    /// <summary>
    /// Reuses the next page in the section if there is one, otherwise appends a new page. The
    /// cursor is reset to the top of the new page.
    /// </summary>
    public PdfNewPage AddLayoutPage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage newPage = null;
        int i = section.aui(this.currentPage);
        if (i != section.Count - 1)
        {
            newPage = section[i + 1];
        }
        else
        {
            newPage = section.Add();
        }
        currentPageSize = newPage == null ? this.currentCanvas.ClientSize : newPage.GetClientSize();
        currentCanvas = newPage.Canvas;
        currentBounds = new RectangleF(PointF.Empty, newPage.GetClientSize());
        // Paginate bounds override the position and height, while the width stays the page's
        // client width.
        if (format.PaginateBounds != RectangleF.Empty)
        {
            currentBounds.X = format.PaginateBounds.X;
            currentBounds.Y = format.PaginateBounds.Y;
            currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return newPage;
    }

    /// <summary>
    /// Wraps a plain text-layout format in a grid format. A null format stays null.
    /// </summary>
    PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    /// <summary>
    /// Measures from startLocation down to the cursor. For example, a start Y of 50 and a cursor at
    /// 430 give a height of 380 on the current page.
    /// </summary>
    PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        PdfGridLayoutResult result = new PdfGridLayoutResult(currentPage, bounds);
        return result;

    }

    /// <summary>
    /// Per-row result of LayoutRow. IsComplete false tells LayoutOnPage to continue or retry the
    /// row on a new page.
    /// </summary>
    internal class RowLayoutState
    {
        private bool isComplete;
        private RectangleF bounds;

        public bool IsComplete
        {
            get { return isComplete; }
            set { isComplete = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public RowLayoutState()
        {
            bounds = default(RectangleF);
        }
    }
}
