/*
 * Lays out a grid onto a single canvas or across the pages of a section, one horizontal column
 * range at a time. Draw and DrawAtPoint store the canvas and pass the bounds to the base class,
 * which reaches Layout. Layout fixes the page, size and bounds and fills SpanRanges. LayoutGrid
 * then draws the headers and rows for each range through DrawRow, which either draws a row, breaks
 * it across pages, or leaves it for the next page. The current page, canvas, bounds and page size
 * are shared fields: each drawn row moves the bounds down and GetNextPage resets them, so rows
 * must be drawn strictly in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

class GridLayouter : ListLayoutBase
{
    #region Fields

    private PdfCanvas currentCanvas;
    private PdfPageBase currentPage;
    private SizeF currentPageSize;
    private RectangleF currentBounds;
    /// <summary>
    /// Each entry is an inclusive pair {first column, last column}, and LayoutGrid makes one full
    /// pass over the rows per entry, in list order.
    /// </summary>
    internal List<int[]> SpanRanges;
    /// <summary>
    /// Inclusive column limits of the range being drawn; the row drawing loops run from
    /// cellStartIndex through cellEndIndex.
    /// </summary>
    private int cellStartIndex;
    private int cellEndIndex;
    /// <summary>
    /// Passed by reference to the begin-page event, so a handler can change it.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left corner of the region reported by GetLayoutResult; its height is measured from this
    /// Y down to currentBounds.Y.
    /// </summary>
    private PointF startLocation;
    /// <summary>
    /// Set by DrawRowWithBreak: the full page height when the row already carries a break height
    /// from an earlier page, otherwise 0. When nonzero it replaces both the cell height and the
    /// amount the bounds advance.
    /// </summary>
    private float newHeight;

    #endregion

    #region Ctor

    /// <summary>
    /// The "as" cast yields null when the element is not a PdfGrid.
    /// </summary>
    internal PdfGrid GetGrid() { return base.dce() as PdfGrid; }

    internal GridLayouter(PdfGrid brick)
        : base(brick)
    {
        SpanRanges = new List<int[]>();
    }

    #endregion

    #region Draw
    #region Public

    public void DrawAtPoint(PdfCanvas canvas, PointF point)
    {
        // A zero size leaves the width at 0, so Layout falls back to the canvas client width.
        RectangleF rc = new RectangleF(point, SizeF.Empty);
        Draw(canvas, rc);
    }

    public void Draw(PdfCanvas canvas, RectangleF rc)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        // Stored before layout starts because Layout uses this canvas and its client size when the
        // parameters carry no page.
        currentCanvas = canvas;

        PdfLayoutParams lp = new PdfLayoutParams();
        lp.Bounds = rc;

        dch(lp); 
    }

    #endregion

    #region Protected

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        GetFormat(param.Format);

        currentPage = param.Page;
        // Uses the page client size when a page is given, otherwise the canvas size; GetNextPage
        // later replaces this value for each new page.
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;

        currentCanvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        // The location comes from the caller and the size from the canvas. The width is overridden
        // only by a positive caller width, so a width of 0 keeps the canvas width.
        currentBounds = new RectangleF(param.Bounds.Location, currentCanvas.ClientSize);

        currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : currentBounds.Width;
        startLocation = param.Bounds.Location;

        // Without horizontal overflow, one range from column 0 to the last column covers the whole
        // grid.
        if (!this.GetGrid().Style.AllowHorizontalOverflow)
        {
            GetGrid().bsg(currentBounds);

            SpanRanges.Add(new int[2] { 0, this.GetGrid().Columns.Count - 1 });
        }
        else
        {
            GetGrid().bsm();
            this.DetermineColumnRanges();
        }

        PdfGridLayoutResult lr = LayoutGrid(param);

        return lr;
    }

    #endregion

    #region Private

    /// <summary>
    /// The begin-page event can cancel all remaining ranges. Within a range, an unfinished row
    /// triggers pagination only when a page was supplied; without a page the row is simply left
    /// unfinished.
    /// </summary>
    private PdfGridLayoutResult LayoutGrid(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult currentResult = null;
        // Records the range that was active when each page was first used, for ReorderPages.
        Dictionary<PdfPageBase, int[]> addedPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in SpanRanges)
        {
            cellStartIndex = range[0];
            cellEndIndex = range[1];

            // Cancelling here stops the remaining ranges, but the final result is still built and
            // raised below.
            if (RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
                break;

            foreach (PdfGridRow header in GetGrid().Headers)
                DrawRow(header);

            int rowNumber = 0;
            int rowCount = GetGrid().Rows.Count;
            foreach (PdfGridRow row in GetGrid().Rows)
            {
                rowNumber++;
                float startY = currentBounds.Y;

                // Recorded before drawing so the page where the row starts is captured even if
                // drawing moves to another page.
                if (currentPage != null && !addedPages.ContainsKey(currentPage))
                    addedPages.Add(currentPage, range);

                RowLayoutState rowResult = DrawRow(row);
                // True when DrawRow did not move the bounds down, which happens when the row did
                // not fit and nothing was drawn.
                bool noProgress = startY == currentBounds.Y;

                while (!rowResult.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();

                    // A child grid that has moved to a later page redraws each cell over the full
                    // result height. The index then skips the columns covered by a span: a cell at
                    // 0 with ColumnSpan 3 makes the next index 3.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF bounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        bounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.bvg(ref currentCanvas, new RectangleF(bounds.Location, new SizeF(cellWidth, bounds.Height)));
                            bounds.X += cellWidth;
                            i += cell.ColumnSpan - 1;
                        }
                    }

                    endArgs = RaisePageLayouted(pageResult);
                    // Stops the retry loop when a handler cancels or when nothing was drawn; the
                    // block below handles the nothing-drawn case.
                    if (endArgs.Cancel || noProgress)
                        break;

                    // With cross-page drawing the same row is retried on the next page. Otherwise
                    // the page moves on only if more rows follow, and the loop ends with the row
                    // unfinished.
                    if (GetGrid().AllowCrossPages)
                    {
                        currentPage = GetNextPage(format);
                        rowResult = DrawRow(row);
                    }
                    else
                    {
                        if (rowNumber < rowCount)
                            currentPage = GetNextPage(format);
                        break;
                    }
                }

                // Handles a row that drew nothing. After the begin-page event it moves to a new
                // page, repeats the headers if required, and draws the row once more.
                if (!rowResult.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && noProgress)
                {
                    if (!RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
                    {
                        // The X offset is saved before GetNextPage resets currentBounds and then
                        // added back, so the new page keeps the horizontal offset. The new page's
                        // top becomes the start of the reported region.
                        startLocation.X = currentBounds.X;
                        currentPage = GetNextPage(format);
                        startLocation.Y = currentBounds.Y;
                        currentBounds.X += startLocation.X;

                        if (GetGrid().RepeatHeader)
                        {
                            foreach (PdfGridRow header in GetGrid().Headers)
                                DrawRow(header);
                        }

                        DrawRow(row);
                    }
                }

                // After a nested grid, layout resumes on the page where that grid ended, just
                // below its bottom.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    currentCanvas = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    // If the nested grid ran past the starting page, the row's cells are drawn on
                    // every following page up to the current one. Full height is used on each page
                    // except the last, where the nested grid's bottom is used.
                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        int firstIndex = section.ajrr(param.Page) + 1;
                        int lastIndex = section.ajrr(currentPage);

                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF pos = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;

                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                pos.X += param.Bounds.X;

                            for (int j = 0; j < row.Cells.Count; j++)
                            {
                                PdfGridCell cell = row.Cells[j];
                                float maxWidth = Math.Max(cell.Width, row.Grid.Columns[j].Width);
                                cell.bvg(ref pageCanvas, new RectangleF(pos, new SizeF(maxWidth, height)));
                                pos.X += maxWidth;
                                j += (cell.ColumnSpan - 1);
                            }
                        }
                    }
                }
            }

            // Moves to a fresh page between column ranges but not after the last one. IndexOf
            // matches the array instance itself.
            if (SpanRanges.IndexOf(range) < SpanRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
                currentPage = GetNextPage(format);
        }

        // The overall result spans from startLocation to the final bounds on the last page used.
        currentResult = GetLayoutResult();

        if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
            ReorderPages(addedPages);

        // This end event for the whole grid is raised in addition to the per-page events raised
        // inside the loop.
        RaisePageLayouted(currentResult);
        return currentResult;
    }

    /// <summary>
    /// Removes every recorded page from its section and from the document, then adds them back by
    /// stepping through the list one range's worth of pages at a time. With two ranges that
    /// produced A1, A2 and then B1, B2, the new order is A1, B1, A2, B2.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> addedPages)
    {
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();

        foreach (PdfPageBase addedPage in addedPages.Keys)
        {
            addedPage.Section = null;
            pages.Add(addedPage);
            document.Pages.Remove(addedPage);
        }

        for (int index = 0; index < addedPages.Count; index++)
        {
            // This is integer division of pages per range: 6 pages and 3 ranges give a step of 2.
            int step = addedPages.Count / SpanRanges.Count;

            for (int pageIndex = index; pageIndex < addedPages.Count; pageIndex += step)
            {
                PdfPageBase page = pages[pageIndex];
                // Pages that are already back in the document are skipped, and only PdfNewPage
                // instances are added back.
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                    document.Pages.Add(page as PdfNewPage);
            }
        }
    }

    /// <summary>
    /// Returns IsFinished false, with no change to the bounds, when the row does not fit below the
    /// current Y. Before that check it may split row-spanned cells at the page boundary.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState rowResult = new RowLayoutState();
        float spanHeight = 0;

        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int index = GetGrid().Rows.IndexOf(row);

            foreach (PdfGridCell cell in row.Cells)
                maxSpan = Math.Max(maxSpan, cell.RowSpan);

            // spanHeight is the total height of the rows covered by the largest row span in this
            // row.
            for (int rowIndex = index; rowIndex < index + maxSpan; rowIndex++)
                spanHeight += GetGrid().Rows[rowIndex].Height;

            // When the spanned block is taller than the bounds, each cell is walked down its own
            // span until the running height passes the page bottom.
            if (spanHeight > currentBounds.Height)
            {
                spanHeight = 0;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int rowIndex = index; rowIndex < index + rowSpan; rowIndex++)
                    {
                        spanHeight += GetGrid().Rows[rowIndex].Height;
                        if (currentBounds.Y + spanHeight <= currentPageSize.Height)
                            continue;

                        for (int i = 0; i < GetGrid().Rows[index].Cells.Count; i++)
                        {
                            // Every cell in the starting row with the same span is split at the
                            // same row.
                            if (GetGrid().Rows[index].Cells[i].RowSpan != rowSpan)
                                continue;

                            // The split keeps the rows that fit in the first cell, with at least
                            // 1. The row at the break gets the rest, plus the format, style,
                            // column span and value. Example: RowSpan 4 starting at row 10 that
                            // overflows at row 12 gives span 2, so row 10 keeps RowSpan 2 and row
                            // 12 starts a new RowSpan 2.
                            int span = rowIndex - index;
                            GetGrid().Rows[index].Cells[i].RowSpan = span == 0 ? 1 : span;
                            GetGrid().Rows[rowIndex].Cells[i].RowSpan = rowSpan - span;
                            GetGrid().Rows[rowIndex].Cells[i].StringFormat = GetGrid().Rows[index].Cells[i].StringFormat;
                            GetGrid().Rows[rowIndex].Cells[i].Style = GetGrid().Rows[index].Cells[i].Style;
                            GetGrid().Rows[rowIndex].Cells[i].ColumnSpan = GetGrid().Rows[index].Cells[i].ColumnSpan;
                            GetGrid().Rows[rowIndex].Cells[i].Value = GetGrid().Rows[index].Cells[i].Value;
                            GetGrid().Rows[rowIndex - 1].RowSpanExists = false;
                            GetGrid().Rows[rowIndex].Cells[i].IsRowMergeContinue = false;
                            GetGrid().Rows[rowIndex].Cells[i].IsRowMergeStart = true;
                        }
                        break;
                    }
                    spanHeight = 0;
                }
            }
        }

        // A positive RowBreakHeight is the part of the row left over from an earlier page, and it
        // is used in place of the full row height.
        float height = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;

        // A row taller than the whole page cannot be moved to a later page. It is either broken
        // across pages or drawn at full height and reported as unfinished.
        if (height > currentPageSize.Height)
        {
            if (GetGrid().AllowCrossPages)
            {
                rowResult.IsFinished = true;
                DrawRowWithBreak(ref rowResult, row, height);
            }
            else
            {
                rowResult.IsFinished = false;
                DrawRowCells(ref rowResult, row, height);
            }
        }
        else if (currentBounds.Y + height > currentPageSize.Height || currentBounds.Y + spanHeight > currentPageSize.Height)
        {
            rowResult.IsFinished = false;
        }
        else
        {
            rowResult.IsFinished = true;
            DrawRowCells(ref rowResult, row, height);
        }

        return rowResult;
    }

    /// <summary>
    /// Draws the part of a row that fits on this page and stores each cell's leftover text for the
    /// next page. RowBreakHeight becomes the amount below the page bottom: Y 700, height 900 and
    /// page height 800 give 800.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState rowResult, PdfGridRow gridRow, float maxHeight)
    {
        SizeF pg;
        PointF n;
        PdfStringLayoutResult slr;

        int cellIndex;
        bool cancelSpans;
        n = currentBounds.Location;
        rowResult.Bounds = new RectangleF(n, SizeF.Empty);
        newHeight = (gridRow.RowBreakHeight > 0) ? (currentPageSize.Height) : 0;
        gridRow.RowBreakHeight = currentBounds.Y + maxHeight - currentPageSize.Height;

        // Cells as tall as the whole row decide the break height, and a nested grid in such a cell
        // sets it to 0.
        foreach (PdfGridCell cell in gridRow.Cells)
        {
            float cellHeight = cell.bvv();
            if (cellHeight != maxHeight)
                continue;

            if (cell.Value is PdfGrid)
                gridRow.RowBreakHeight = 0;
            else
                gridRow.RowBreakHeight = currentBounds.Y + maxHeight - currentPageSize.Height;
        }

        cellIndex = cellStartIndex;
        while (cellIndex <= cellEndIndex)
        {
            // A span is cancelled when it runs past the end of the range. In range 0 to 4, a cell
            // at 3 with ColumnSpan 3 gives 6 > 5, so it is cancelled. Otherwise the covered cells
            // are marked as merge continuations.
            cancelSpans = gridRow.Cells[cellIndex].ColumnSpan + cellIndex > cellEndIndex + 1 && gridRow.Cells[cellIndex].ColumnSpan > 1;

            if (!cancelSpans)
            {
                for (int i = 1; i < gridRow.Cells[cellIndex].ColumnSpan; i++)
                {
                    gridRow.Cells[cellIndex + i].IsCellMergeContinue = true;
                }
            }

            pg = new SizeF(GetGrid().Columns[cellIndex].Width, (newHeight > 0) ? newHeight : currentPageSize.Height);

            // A column's format is copied into the cell only when the column's format is not the
            // default and the cell's still is.
            if (!IsDefaultFormat(GetGrid().Columns[cellIndex].Format) && IsDefaultFormat(gridRow.Cells[cellIndex].StringFormat))
            {
                gridRow.Cells[cellIndex].StringFormat = GetGrid().Columns[cellIndex].Format;
            }

            slr = gridRow.Cells[cellIndex].bvh(currentCanvas, new RectangleF(n, pg), cancelSpans);
            // While the row still overflows, the cell is marked unfinished and its leftover text
            // is kept, with null treated as empty.
            if (gridRow.RowBreakHeight > 0 && slr != null)
            {
                gridRow.Cells[cellIndex].FinishedDrawingCell = false;
                gridRow.Cells[cellIndex].RemainingString = (slr.Remainder == null) ? (string.Empty) : slr.Remainder;
            }

            // Once any cell reports unfinished, the row stays unfinished.
            rowResult.IsFinished = !rowResult.IsFinished ? rowResult.IsFinished : gridRow.Cells[cellIndex].FinishedDrawingCell;
            n.X += GetGrid().Columns[cellIndex].Width;
            cellIndex += 1;
        }

        currentBounds.Y += (newHeight > 0) ? newHeight : maxHeight;
        rowResult.Bounds = new RectangleF(rowResult.Bounds.Location, new SizeF(n.X, n.Y));
    }

    /// <summary>
    /// Draws the row's cells in the current range at one common height and moves the bounds down by
    /// that height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState rowResult, PdfGridRow gridRow, float maxHeight)
    {
        SizeF s;
        PointF n = currentBounds.Location;
        rowResult.Bounds = new RectangleF(n, SizeF.Empty);

        // A cell with text carried over from a previous page can make the row taller than its
        // normal height.
        maxHeight = GetMaxRemainingHeight(gridRow, maxHeight);

        int cellIndex = cellStartIndex;
        bool cancelSpans;

        while (cellIndex <= cellEndIndex)
        {
            // Check to see if Span exists and adjust 
            cancelSpans = cellIndex > cellEndIndex + 1 && gridRow.Cells[cellIndex].ColumnSpan > 1;

            if (!cancelSpans)
            {
                for (int i = 1; i < gridRow.Cells[cellIndex].ColumnSpan; i++)
                {
                    gridRow.Cells[cellIndex + i].IsCellMergeContinue = true;
                }
            }

            // Set the column width to the newly paginated column width
            s = new SizeF(GetGrid().Columns[cellIndex].Width, maxHeight);

            // try to see if the current column format overruns the cell's format
            if (!IsDefaultFormat(GetGrid().Columns[cellIndex].Format) && IsDefaultFormat(gridRow.Cells[cellIndex].StringFormat))
            {
                gridRow.Cells[cellIndex].StringFormat = GetGrid().Columns[cellIndex].Format;
            }

            // Under horizontal overflow, a cell spanning past the end of the range, when later
            // columns exist, records where this range stops.
            if (gridRow.Grid.Style.AllowHorizontalOverflow
                && gridRow.Cells[cellIndex].ColumnSpan > cellEndIndex
                && cellEndIndex < gridRow.Cells.Count - 1)
            {
                gridRow.RowOverflowIndex = cellEndIndex;
            }

            PdfStringLayoutResult slResult = gridRow.Cells[cellIndex].bvh(currentCanvas, new RectangleF(n, s), cancelSpans);
            // Text returned in amsj after drawing is moved into the first cell of the next range,
            // together with the source cell's format and style.
            if (gridRow.Grid.Style.AllowHorizontalOverflow
                && gridRow.RowOverflowIndex > 0
                && gridRow.Cells[cellIndex].ColumnSpan > cellEndIndex
                && slResult != null
                && slResult.amsj != null)
            {
                gridRow.Cells[gridRow.RowOverflowIndex + 1].Value = slResult.amsj;
                gridRow.Cells[gridRow.RowOverflowIndex + 1].StringFormat = gridRow.Cells[cellIndex].StringFormat;
                gridRow.Cells[gridRow.RowOverflowIndex + 1].Style = gridRow.Cells[cellIndex].Style;
            }

            n.X += GetGrid().Columns[cellIndex].Width;
            cellIndex += 1;
        }

        currentBounds.Y += maxHeight;
        rowResult.Bounds = new RectangleF(rowResult.Bounds.Location, new SizeF(n.X, n.Y));
    }

    /// <summary>
    /// Only cells in the current range with non-empty RemainingString are measured. If there are
    /// none, the given height is returned unchanged.
    /// </summary>
    private float GetMaxRemainingHeight(PdfGridRow gridRow, float maxHeight)
    {
        int index = cellStartIndex;
        float wf = 0;
        while (index <= cellEndIndex)
        {
            if (!String.IsNullOrEmpty(gridRow.Cells[index].RemainingString))
                wf = Math.Max(wf, gridRow.Cells[index].bvv());

            index++;
        }

        return Math.Max(maxHeight, wf);
    }

    /// <summary>
    /// The event is raised only when enabled. Its handler may replace the bounds and the start row,
    /// which flow back through the ref parameters.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;

        if (dce().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            dce().bkm(args);
            cancel = args.Cancel;

            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// The arguments are returned even when the event is not raised, so callers can always read
    /// Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);

        if (dce().RaiseEndPageLayout)
            dce().bkm(args);

        return args;
    }

    /// <summary>
    /// Compares fifteen properties with those of a newly constructed PdfStringFormat.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat f)
    {
        PdfStringFormat df = new PdfStringFormat();

        return f.Alignment == df.Alignment
            && f.ParagraphIndent == df.ParagraphIndent
            && f.RightToLeft == df.RightToLeft
            && f.FirstLineIndent == df.FirstLineIndent
            && f.LineSpacing == df.LineSpacing
            && f.SubSuperScript == df.SubSuperScript
            && f.HorizontalScalingFactor == df.HorizontalScalingFactor
            && f.WordSpacing == df.WordSpacing
            && f.ClipPath == df.ClipPath
            && f.NoClip == df.NoClip
            && f.MeasureTrailingSpaces == df.MeasureTrailingSpaces
            && f.LineAlignment == df.LineAlignment
            && f.CharacterSpacing == df.CharacterSpacing
            && f.WordWrap == df.WordWrap
            && f.LineLimit == df.LineLimit;
    }

    /// <summary>
    /// Splits the columns greedily into ranges that fit the bounds width. For width 100 and four
    /// columns of 40, the sum passes 100 at column 2. A rescan from the range start finds column 1
    /// as the last that fits, giving {0,1}. The final pair, from the next start to the last column,
    /// is always added, here {2,3}.
    /// </summary>
    private void DetermineColumnRanges()
    {
        int startColumn = 0, endColumn = 0;
        float sumWidth = 0;
        float maxWidth = currentBounds.Width;
        for (int i = 0; i < GetGrid().Columns.Count; i++)
        {
            sumWidth += GetGrid().Columns[i].Width;

            if (sumWidth <= maxWidth)
                continue;

            float tmpSpan = 0;
            for (int k = startColumn; k <= i; k++)
            {
                tmpSpan += GetGrid().Columns[k].Width;

                if (tmpSpan > maxWidth)
                    break;

                endColumn = k;
            }

            SpanRanges.Add(new int[2] { startColumn, endColumn });

            startColumn = endColumn + 1;
            sumWidth = 0;
        }

        SpanRanges.Add(new int[2] { startColumn, GetGrid().Columns.Count - 1 });
    }
    #endregion

    #region Default
    /// <summary>
    /// Returns the section page after the current one, or appends a new page if the current page is
    /// last. It resets the canvas, page size and bounds for that page but does not assign
    /// currentPage, so callers must do that. A non-empty PaginateBounds replaces the X, Y and
    /// height but not the width.
    /// </summary>
    public PdfNewPage GetNextPage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage page = null;

        int pageIndex = section.ajrr(currentPage);

        if (pageIndex != section.Count - 1)
            page = section[pageIndex + 1];
        else
            page = section.Add();

        currentPageSize = page != null ? page.GetClientSize() : currentCanvas.ClientSize;
        currentCanvas = page.Canvas;
        currentBounds = new RectangleF(PointF.Empty, page.GetClientSize());

        if (format.PaginateBounds != RectangleF.Empty)
        {
            currentBounds.X = format.PaginateBounds.X;
            currentBounds.Y = format.PaginateBounds.Y;
            currentBounds.Height = format.PaginateBounds.Size.Height;
        }

        return page;
    }

    /// <summary>
    /// A grid format is returned as is and any other format is wrapped in a new one. A null format
    /// yields null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat f = format as PdfGridLayoutFormat;

        if (format != null)
            if (f == null)
                f = new PdfGridLayoutFormat(format);
        return f;
    }

    /// <summary>
    /// The height is the distance moved down since startLocation: a start Y of 50 and a current Y
    /// of 410 give 360.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF g = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        return new PdfGridLayoutResult(currentPage, g);
    }

    #endregion

    #endregion

    #region Nested Types
    /// <summary>
    /// Mutable result of drawing one row: whether every part of the row was drawn, and the bounds
    /// recorded while drawing.
    /// </summary>
    internal class RowLayoutState
    {
        private bool isFinished;
        private RectangleF bounds;

        public bool IsFinished
        {
            get { return isFinished; }
            set { isFinished = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public RowLayoutState() : base()
        {
        }
    }
    #endregion
}
