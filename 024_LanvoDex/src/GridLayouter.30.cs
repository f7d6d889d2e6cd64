/*
 * Lays a PDF grid out onto one or more pages, or onto a bare canvas. Layout sets the current page,
 * canvas, bounds and client size, then records column slices in tableSplit: one slice for all
 * columns, or several width-fitting slices when horizontal overflow is allowed. CreateLayoutResult
 * walks each slice, drawing headers and rows through DrawRow, which either draws the row, splits
 * row spans that cross the page bottom, breaks a tall row, or reports it unfinished. When a row is
 * unfinished, GetLayoutPage moves to the next page of the section, with end-page and begin-page
 * events raised around the move. Every step reads and mutates the same fields (page, canvas,
 * bounds, start location, column range), so calls must follow the order Layout drives.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : GridLayouterBase
{
    #region Constructors

    // Constructors.
    internal GridLayouter(PdfGrid baseGrid)
        : base(baseGrid)
    {
        // Holds inclusive [startColumn, endColumn] pairs. It must exist before Layout runs,
        // because Layout appends to it before CreateLayoutResult iterates it.
        this.tableSplit = new List<int[]>();
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// The as-cast yields null when the element is not a PdfGrid, and callers dereference the
    /// result directly.
    /// </summary>
    internal PdfGrid GetGrid()
    {
        return this.GetElement() as PdfGrid;
    }

    // Point
    public void Draw(PdfCanvas page, PointF location)
    {
        // An empty size gives a width of 0, so Layout falls back to the canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Draw(page, bounds);
    }

    // Bounds
    public void Draw(PdfCanvas page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        // No Page is set on these params, so Layout keeps the canvas assigned below, and
        // CreateLayoutResult stops at the first unfinished row instead of paginating.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        this.currentGraphics = page;
        this.DoPageLayout(param);
    }

    /// <summary>
    /// Moves to the page after currentPage in its section, appending a new page when currentPage is
    /// last. For example, with three pages and current index 2, section.Add() is used; with current
    /// index 0, section[1] is used. Bounds are reset to the new page's client area at the origin. A
    /// non-empty PaginateBounds then supplies X, Y and Height while the page width is kept.
    /// currentPage must already be set.
    /// </summary>
    public PdfNewPage GetLayoutPage(PdfTextLayout format)
    {
        // Calculate current page
        PdfSection section = this.currentPage.Section;

        PdfNewPage parentPage = null;
        int pageIndex = section.IndexOf(this.currentPage);
        if (pageIndex == section.Count - 1)
            parentPage = section.Add();
        else
            parentPage = section[pageIndex + 1];

        // Refreshing clientSize matters because DrawRow tests fit against clientSize.Height, which
        // must be the new page's height.
        this.clientSize = parentPage != null ? parentPage.GetClientSize() : this.currentGraphics.ClientSize;
        this.currentGraphics = parentPage.Canvas;
        currentBounds = new RectangleF(PointF.Empty, parentPage.GetClientSize());

        // Check grid bounds
        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.currentBounds.X = format.PaginateBounds.X;
            this.currentBounds.Y = format.PaginateBounds.Y;
            this.currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return parentPage;
    }
    #endregion

    #region Protected Methods

    // Override the 'Layout' method.
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("false");
        }

        this.StringLayoutResult(param.Format);
        // With a null page (canvas drawing), the canvas set by Draw is kept and the client size
        // comes from it.
        this.currentPage = param.Page;
        this.clientSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.currentGraphics.ClientSize;
        this.currentGraphics = this.currentPage != null ? this.currentPage.Canvas : this.currentGraphics;
        // Bounds start at the requested location and take the canvas client size; the width is
        // overridden only when positive. For example, Bounds (10,20,0,0) on a 500x700 canvas gives
        // (10,20,500,700).
        currentBounds = new RectangleF(param.Bounds.Location, currentGraphics.ClientSize);
        currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : currentBounds.Width;
        // Kept so GetLayoutResult can measure the occupied height as currentBounds.Y minus this Y.
        this.currentStartLocation = param.Bounds.Location;

        // Without horizontal overflow, the grid fits its columns to the bounds and one slice
        // covers every column.
        if (!this.GetGrid().Style.AllowHorizontalOverflow)
        {
            this.GetGrid().OnPageLayout(currentBounds);
            this.tableSplit.Add(new int[] { 0, this.GetGrid().Columns.Count - 1 });
        }
        else
        {
            // Widths must be computed first, because CheckGridSplit sums them to decide where
            // slices end.
            this.GetGrid().CalculateColumnsWidth();
            this.CheckGridSplit();
        }

        PdfGridLayoutResult result = CreateLayoutResult(param);
        return result;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Runs each column slice in turn. For each slice it sets the column range, raises
    /// BeginPageLayout (a cancel ends everything with the current page and bounds), draws the
    /// headers, then draws every row, following unfinished rows onto later pages. The returned
    /// result spans from the start location to the final Y.
    /// </summary>
    private PdfGridLayoutResult CreateLayoutResult(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = StringLayoutResult(param.Format);
        PdfGridEndPageLayoutEventArgs endPageEventArgs = null;
        PdfGridLayoutResult result = null;
        // Maps each page a row starts on to the slice first drawn there.
        // RemoveEmptyPagesFromDocument uses it to reorder pages.
        Dictionary<PdfPageBase, int[]> allPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] split in this.tableSplit)
        {
            this.startColumnIndex = split[0];
            this.endColumnIndex = split[1];
            // The handler may replace currentBounds and startRowIndex through the ref arguments.
            if (this.OnBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
            {
                result = new PdfGridLayoutResult(this.currentPage, this.currentBounds);
                break;
            }

            // Draw table headers
            foreach (PdfGridRow headerRow in this.GetGrid().Headers)
            {
                this.DrawRow(headerRow);
            }

            // Layout the rows
            int rowIndex = 0;
            int rowCount = this.GetGrid().Rows.Count;
            foreach (PdfGridRow row in this.GetGrid().Rows)
            {
                // After the increment, rowIndex is 1-based, so rowIndex < rowCount means more rows
                // follow this one.
                rowIndex++;
                float startY = this.currentBounds.Y;
                if (this.currentPage != null && !allPages.ContainsKey(this.currentPage))
                {
                    allPages.Add(this.currentPage, split);
                }

                LayoutState state = this.DrawRow(row);
                // The row counts as skipped when DrawRow drew nothing and Y did not move, meaning
                // it did not fit below the current position.
                bool rowSkipped = startY == this.currentBounds.Y;
                // Each pass reports the page filled so far, then either stops or opens the next
                // page and redraws the row. For a broken row, the redraw continues from its
                // RowBreakHeight.
                while (!state.GetFinished())
                {
                    if (param.Page == null)
                        break;

                    PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // A nested grid that has moved past its starting page redraws the parent row's
                    // cell borders at the full part height, so the parent cell's frame continues.
                    // Each cell uses the larger of its own and its column's width. The index skips
                    // spanned columns; for example, a span of 3 at index 0 moves on to index 3.
                    if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.DrawCellBorders(ref this.currentGraphics, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    endPageEventArgs = EndPageLayout(pageResult);
                    // Skipped rows leave this loop and are handled by the new-page block below,
                    // which also repeats headers.
                    if (endPageEventArgs.Cancel || rowSkipped)
                        break;

                    // Without cross-page rows, the row is not continued. The next page is opened
                    // only when more rows remain.
                    if (!this.GetGrid().AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.currentPage = this.GetLayoutPage(format);
                        }
                        break;
                    }

                    // startY is reset so the next comparison measures progress on the new page.
                    this.currentPage = this.GetLayoutPage(format);
                    startY = this.currentBounds.Y;
                    state = this.DrawRow(row);
                }

                // Start a new page for this row
                if (!state.GetFinished() && param.Page != null && format.Layout != PdfLayoutType.OnePage && rowSkipped)
                {
                    if (!this.OnBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
                    {
                        // The old X is captured before GetLayoutPage resets the bounds, then added
                        // back. For example, X 30 with no PaginateBounds becomes 0, then 30 again,
                        // which keeps the grid's left offset. The start Y moves to the new page's
                        // top so that result heights are measured from there.
                        currentStartLocation.X = currentBounds.X;
                        this.currentPage = this.GetLayoutPage(format);
                        currentStartLocation.Y = currentBounds.Y;
                        currentBounds.X += currentStartLocation.X;

                        // Draw table header on every page if necessary
                        if (this.GetGrid().RepeatHeader)
                        {
                            foreach (PdfGridRow headerRow in this.GetGrid().Headers)
                            {
                                this.DrawRow(headerRow);
                            }
                        }
                        this.DrawRow(row);
                    }
                }

                //Finish Nested Grid Outof Page
                if (row.NestedGridLayoutResult != null)
                {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.currentGraphics = this.currentPage.Canvas;
                    this.currentStartLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // The parent row's cell borders are drawn on every page from the one after
                    // param.Page through the nested grid's last page. Intermediate pages use the
                    // full bounds height; the last page uses the nested grid's bottom. For
                    // example, start index 2 and end index 4 cover pages 3 and 4.
                    if (param.Page != this.currentPage)
                    {
                        PdfSection section = this.currentPage.Section;
                        int firstPageIndex = section.IndexOf(param.Page) + 1;
                        int lastPageIndex = section.IndexOf(this.currentPage);
                        for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
                        {
                            PdfCanvas graphics = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.DrawCellBorders(ref graphics, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Every slice except the last is followed by a fresh page, so the next slice starts at
            // the top. IndexOf finds the slice by array reference.
            if (tableSplit.IndexOf(split) < tableSplit.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                this.currentPage = this.GetLayoutPage(format);
            }
        }

        result = this.GetLayoutResult();
        // Only NextPage overflow reorders the pages that the slices produced.
        if (this.GetGrid().Style.AllowHorizontalOverflow && this.GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.RemoveEmptyPagesFromDocument(allPages);
        }
        // A final EndPageLayout is raised for the whole result, and its cancel flag is not read.
        EndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes every recorded page from the document, then re-adds them in strided order, taking
    /// them in the order the dictionary yields them. With 4 pages and 2 slices, the stride is 2:
    /// j=0 adds pages 0 and 2, j=1 adds 1 and 3, giving order 0,2,1,3. Requires currentPage to
    /// belong to a PdfDocumentBase.
    /// </summary>
    private void RemoveEmptyPagesFromDocument(Dictionary<PdfPageBase, int[]> allPages)
    {
        PdfDocumentBase document = this.currentPage.Document as PdfDocumentBase;
        List<PdfPageBase> newPageList = new List<PdfPageBase>();
        foreach (PdfPageBase newcurrentPage in allPages.Keys)
        {
            newcurrentPage.Section = null;
            newPageList.Add(newcurrentPage);
            document.Pages.Remove(newcurrentPage);
        }

        for (int j = 0; j < allPages.Count; j++)
        {
            // The stride is raised to at least 1; otherwise fewer pages than slices (say 1 page
            // and 3 slices, giving 0) would make i += 0 loop forever.
            int count = allPages.Count / tableSplit.Count;
            if (count == 0)
            {
                count = 1;
            }
            for (int i = j; i < allPages.Count; i += count)
            {
                PdfPageBase newPage = newPageList[i];
                // Later j values revisit pages that were already re-added; this check stops a page
                // from being added twice.
                if (document.Pages.IndexOf(newPage) == -1 && newPage is PdfNewPage)
                {
                    document.Pages.Add(newPage as PdfNewPage);
                }
            }
        }
    }

    // Layout the row on the page
    private LayoutState DrawRow(PdfGridRow row)
    {
        // Returns finished=false when the row was not drawn or still needs a continuation part.
        LayoutState result = new LayoutState();
        float spanHeight = 0;
        // With row spans, the block height is the sum of the rows covered by the tallest span
        // starting here. For example, spans 1 and 3 at row 5 sum rows 5 to 7. Those rows must
        // exist.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.GetGrid().Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                spanHeight += this.GetGrid().Rows[i].Height;
            }

            // Split the row spans which do not fit on the page
            if (spanHeight > this.currentBounds.Height)
            {
                spanHeight = 0;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                    {
                        spanHeight += this.GetGrid().Rows[i].Height;
                        if (this.currentBounds.Y + spanHeight > this.clientSize.Height)
                        {
                            spanHeight -= this.GetGrid().Rows[i].Height;
                            for (int j = 0; j < this.GetGrid().Rows[rowIndex].Cells.Count; j++)
                            {
                                if (this.GetGrid().Rows[rowIndex].Cells[j].RowSpan != maxSpan)
                                {
                                    continue;
                                }
                                int splitSpan = i - rowIndex;
                                this.GetGrid().Rows[rowIndex].Cells[j].RowSpan = splitSpan == 0 ? 1 : splitSpan;
                                this.GetGrid().Rows[i].Cells[j].RowSpan = maxSpan - splitSpan;
                                this.GetGrid().Rows[i].Cells[j].StringFormat = this.GetGrid().Rows[rowIndex].Cells[j].StringFormat;
                                this.GetGrid().Rows[i].Cells[j].Style = this.GetGrid().Rows[rowIndex].Cells[j].Style;
                                this.GetGrid().Rows[i].Cells[j].ColumnSpan = this.GetGrid().Rows[rowIndex].Cells[j].ColumnSpan;
                                this.GetGrid().Rows[i].Cells[j].Value = this.GetGrid().Rows[rowIndex].Cells[j].Value;
                                // The row before the cut no longer starts a span, so it is not
                                // measured as one again.
                                this.GetGrid().Rows[i - 1].RowSpanExists = false;
                                this.GetGrid().Rows[i].Cells[j].IsRowMergeContinue = false;
                                this.GetGrid().Rows[i].Cells[j].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // Reset for every cell. After this block spanHeight is 0, so the fit test
                    // below uses only the row height.
                    spanHeight = 0;
                }
            }
        }

        // A positive RowBreakHeight means a broken row is continuing, and only its leftover height
        // is laid out.
        float rowHeight = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;
        // Three outcomes: taller than the page (broken across pages, or drawn once and marked
        // unfinished), not fitting below Y with its row or span height (not drawn), or fitting
        // (drawn and finished).
        if (rowHeight > this.clientSize.Height)
        {
            if (this.GetGrid().AllowCrossPages)
            {
                result.SetFinished(true);
                this.DrawRowWithBreak(ref result, row, rowHeight);
            }
            else
            {
                result.SetFinished(false);
                this.DrawRowCells(ref result, row, rowHeight);
            }
        }
        else if (this.currentBounds.Y + rowHeight > this.clientSize.Height || this.currentBounds.Y + spanHeight > this.clientSize.Height)
        {
            result.SetFinished(false);
        }
        else
        {
            result.SetFinished(true);
            this.DrawRowCells(ref result, row, rowHeight);
        }
        return result;
    }

    // Draw a row which is higher than the page
    private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = this.currentBounds.Location;
        result.SetBounds(new RectangleF(location, SizeF.Empty));
        // A continuing part uses the whole page height; the first part leaves this at 0.
        this.rowBreakPageHeight = row.RowBreakHeight > 0 ? this.clientSize.Height : 0;
        row.RowBreakHeight = this.currentBounds.Y + height - this.clientSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            if (cellHeight == height)
            {
                // A cell whose measured height equals the row height clears RowBreakHeight when it
                // holds a nested grid, which lays itself out; other cells keep the overflow
                // height.
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0;
                }
                else
                {
                    row.RowBreakHeight = this.currentBounds.Y + height - this.clientSize.Height;
                }
            }
        }

        for (int i = this.startColumnIndex; i <= this.endColumnIndex; i++)
        {
            // A span that reaches past the slice end is cancelled and the cell is drawn alone. For
            // example, with end column 3, a cell at 2 spanning 3 gives 5 > 4. Otherwise the
            // covered cells are marked as merge continuations.
            bool cancelSpan = row.Cells[i].ColumnSpan + i > this.endColumnIndex + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpan)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(this.GetGrid().Columns[i].Width, this.rowBreakPageHeight > 0 ? this.rowBreakPageHeight : this.clientSize.Height);
            // The column's format replaces the cell's only when the cell's format is all-default
            // and the column's is not.
            if (!this.CompareEqualProperty(this.GetGrid().Columns[i].Format) && this.CompareEqualProperty(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = this.GetGrid().Columns[i].Format;
            }

            PdfStringLayoutResult stringResult = row.Cells[i].Draw(this.currentGraphics, new RectangleF(location, size), cancelSpan);
            // While a break remains, each drawn cell is marked unfinished and keeps its remainder
            // text (empty if none).
            if (row.RowBreakHeight > 0 && stringResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
            }

            // The row is finished only if every cell in the slice finished drawing.
            result.SetFinished(result.GetFinished() && row.Cells[i].FinishedDrawingCell);
            location.X += this.GetGrid().Columns[i].Width;
        }

        // Y advances by the page height for a continuing part, or by the full row height for the
        // first part.
        this.currentBounds.Y += this.rowBreakPageHeight > 0 ? this.rowBreakPageHeight : height;
        result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    // Draw the cells of the row in the current column range
    private void DrawRowCells(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = this.currentBounds.Location;
        result.SetBounds(new RectangleF(location, SizeF.Empty));
        height = this.GetRowHeight(row, height);
        for (int i = this.startColumnIndex; i <= this.endColumnIndex; i++)
        {
            bool cancelSpan = i > this.endColumnIndex + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpan)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(this.GetGrid().Columns[i].Width, height);
            if (!this.CompareEqualProperty(this.GetGrid().Columns[i].Format) && this.CompareEqualProperty(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = this.GetGrid().Columns[i].Format;
            }

            // With horizontal overflow, a cell spanning past the slice end records the slice's
            // last column as the overflow point when more columns follow.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.endColumnIndex && this.endColumnIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.endColumnIndex;
            }

            PdfStringLayoutResult stringResult = row.Cells[i].Draw(this.currentGraphics, new RectangleF(location, size), cancelSpan);
            // Text that did not fit is moved into the first cell of the next slice, along with its
            // format and style, so that slice draws it. For example, an end column of 4 sends the
            // text to cell 5.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.endColumnIndex
                && stringResult != null && stringResult.RemainderText != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.RemainderText;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }

            location.X += this.GetGrid().Columns[i].Width;
        }

        this.currentBounds.Y += height;
        result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest measured cell that still has
    /// remaining text. For example, a given height of 20 and a cell measuring 35 gives 35. With no
    /// remaining text, the given height comes back unchanged.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0;
        for (int i = this.startColumnIndex; i <= this.endColumnIndex; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[i].MeasureHeight());
            }
        }
        return Math.Max(height, maxHeight);
    }

    private PdfGridEndPageLayoutEventArgs EndPageLayout(PdfLayoutResult result)
    {
        // Fire 'EndPageLayout' event.
        PdfGridEndPageLayoutEventArgs endPageEventArgs = new PdfGridEndPageLayoutEventArgs(result);
        // The args are returned even when the event is not raised, and callers read Cancel from
        // them.
        if (this.GetElement().RaiseEndPageLayout)
            this.GetElement().OnEndPageLayout(endPageEventArgs);
        return endPageEventArgs;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startIndex)
    {
        // Fire 'BeginPageLayout' event.
        bool cancelLayout = false;
        // When the event is not raised, the method returns false and leaves the refs unchanged.
        // Otherwise the handler may change the bounds and the start row index.
        if (this.GetElement().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startIndex);
            this.GetElement().OnBeginPageLayout(args);
            cancelLayout = args.Cancel;
            bounds = args.Bounds;
            startIndex = args.StartRowIndex;
        }
        return cancelLayout;
    }

    /// <summary>
    /// Get the layout result that the grid occupied.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        // The height is the distance travelled in Y. For example, a start Y of 50 and a current Y
        // of 430 give 380.
        RectangleF bounds = new RectangleF(currentStartLocation,
                                        new SizeF(currentBounds.Width, currentBounds.Y - currentStartLocation.Y));
        return new PdfGridLayoutResult(this.currentPage, bounds);
    }

    private PdfGridLayoutFormat StringLayoutResult(PdfTextLayout param)
    {
        // A grid format is returned as is, any other format is wrapped, and null stays null.
        PdfGridLayoutFormat result = param as PdfGridLayoutFormat;
        if (param != null)
        {
            if (result == null)
            {
                result = new PdfGridLayoutFormat(param);
            }

        }
        return result;
    }

    /// <summary>
    /// Greedily groups columns into slices that fit the client width. For example, with width 500
    /// and columns 200 each: column 2 brings the total to 600, so [0,1] is added. The total then
    /// restarts at zero from column 3, and [2,3] is added at the end.
    /// </summary>
    private void CheckGridSplit()
    {
        int startIndex = 0;
        int endColumn = 0;
        float totalWidth = 0;
        float clientWidth = this.currentBounds.Width;
        for (int columnCount = 0; columnCount < this.GetGrid().Columns.Count; columnCount++)
        {
            totalWidth += this.GetGrid().Columns[columnCount].Width;
            if (totalWidth > clientWidth)
            {
                float currentColumnWidth = 0;
                // Finds the last column from startIndex that still fits. endColumn keeps its
                // previous value when even the first column is too wide.
                for (int currentColumnIndex = startIndex; currentColumnIndex <= columnCount; currentColumnIndex++)
                {
                    currentColumnWidth += this.GetGrid().Columns[currentColumnIndex].Width;
                    if (currentColumnWidth > clientWidth)
                    {
                        break;
                    }
                    endColumn = currentColumnIndex;
                }
                this.tableSplit.Add(new int[] { startIndex, endColumn });
                startIndex = endColumn + 1;
                totalWidth = 0;
            }
        }
        // The remaining columns always form the final slice.
        this.tableSplit.Add(new int[] { startIndex, this.GetGrid().Columns.Count - 1 });
    }

    /// <summary>
    /// checks whether the StringFormat has the same properties to ignore the Format Object
    /// </summary>
    private bool CompareEqualProperty(PdfStringFormat stringFormat)
    {
        // Compares 15 properties against a freshly constructed format, so true means every
        // compared property is at its default. A null argument throws, because its properties are
        // read.
        PdfStringFormat format1 = new PdfStringFormat();
        if (stringFormat.Alignment == format1.Alignment &&
          stringFormat.CharacterSpacing == format1.CharacterSpacing &&
          stringFormat.ClipPath == format1.ClipPath &&
          stringFormat.FirstLineIndent == format1.FirstLineIndent &&
          stringFormat.HorizontalScalingFactor == format1.HorizontalScalingFactor &&
          stringFormat.LineAlignment == format1.LineAlignment &&
          stringFormat.LineLimit == format1.LineLimit &&
          stringFormat.LineSpacing == format1.LineSpacing &&
          stringFormat.MeasureTrailingSpaces == format1.MeasureTrailingSpaces &&
          stringFormat.NoClip == format1.NoClip &&
          stringFormat.ParagraphIndent == format1.ParagraphIndent &&
          stringFormat.RightToLeft == format1.RightToLeft &&
          stringFormat.SubSuperScript == format1.SubSuperScript &&
          stringFormat.WordSpacing == format1.WordSpacing &&
          stringFormat.WordWrap == format1.WordWrap)
            return true;
        return false;
    }
    #endregion

    /// <summary>
    /// Outcome of one row draw: finished defaults to false, and bounds start empty until a draw
    /// sets them.
    /// </summary>
    internal class LayoutState
    {
        private bool finished;
        private RectangleF bounds;

        public LayoutState()
        {
            this.bounds = RectangleF.Empty;
        }

        public bool GetFinished()
        {
            return this.finished;
        }

        public void SetFinished(bool value)
        {
            this.finished = value;
        }

        public RectangleF GetBounds()
        {
            return this.bounds;
        }

        public void SetBounds(RectangleF value)
        {
            this.bounds = value;
        }
    }
}
