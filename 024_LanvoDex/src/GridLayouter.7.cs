/*
 * Lays out a grid of header and data rows onto a canvas or a run of PDF pages. Layout measures the
 * column widths, then either keeps every column in one range or splits them into ranges that fit
 * the text width. LayoutReal draws each range as a full pass over the headers and rows, and
 * LayoutRow decides whether a row is drawn whole, drawn in pieces or put off. When a row does not
 * finish, NextLayoutPage moves the shared state (currentPage, canvas, textBounds, currentPageSize)
 * to the next page of the section. ranges, startCellIndex, endCellIndex, textBounds and
 * gridLocation carry state between these calls, so Layout must set them before LayoutReal runs.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using System.Drawing;

internal class GridLayouter : GridLayouterBase
{
    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    internal GridLayouter(PdfGrid element)
        : base(element)
    {
        // Each entry is an inclusive pair of first and last column index; Layout appends to it and
        // LayoutReal draws one pass per entry.
        ranges = new List<int[]>();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Uses "as", so this is null when the element is not a PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return base.Element as PdfGrid;
        }
    }

    #endregion

    /// <summary>
    /// Draws the grid at the given point
    /// </summary>
    /// <param name="page">Shows graphics</param>
    /// <param name="location">Shows element location</param>
    public void LayoutAtPoint(PdfCanvas page, PointF location)
    {
        // A zero size leaves the width at zero, so Layout falls back to the canvas client width
        // for the text area.
        this.LayoutInBounds(page, new RectangleF(location, SizeF.Empty));
    }
    /// <summary>
    /// Draw element into graphics of a page
    /// </summary>
    /// <param name="page">Shows the graphics</param>
    /// <param name="bounds">Shows the bounds</param>
    public void LayoutInBounds(PdfCanvas page, RectangleF bounds)
    {
        // The canvas is needed because, with no page in the parameters, Layout sizes and draws
        // against it.
        if (page == null)
            throw new ArgumentNullException("graphics");

        // No Page is set, so LayoutReal will not continue an unfinished row on another page; it
        // stops retrying as soon as a row does not finish.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        canvas = page;
        this.DoLayout(param);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        this.ObtainFormat(param.Format);
        this.currentPage = param.Page;
        // Page height here is the limit that LayoutRow and DrawRowWithBreak test rows against.
        this.currentPageSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;

        // When a page is given, drawing switches to that page's canvas.
        this.canvas = currentPage != null ? currentPage.Canvas : this.canvas;

        // Starts at the requested location with the canvas client size, for example bounds (10,
        // 20, 0, 0) on a 500x700 canvas gives (10, 20, 500, 700); only a positive requested width
        // overrides the width.
        this.textBounds = new RectangleF(param.Bounds.Location, canvas.ClientSize);
        if (param.Bounds.Width > 0)
            this.textBounds.Width = param.Bounds.Width;
        // ObtainEndResult measures the grid height from this point down to the current
        // textBounds.Y.
        this.gridLocation = param.Bounds.Location;

        // Without horizontal overflow, the columns are sized to fit the text width and one range
        // spans all of them; with it, the natural widths are kept and PaginateColumnRanges splits
        // them across pages.
        if (this.Grid.Style.AllowHorizontalOverflow == false)
        {
            this.Grid.MeasureColumnsWidth(this.textBounds);
            this.ranges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            this.Grid.MeasureColumnsWidth();
            this.PaginateColumnRanges();
        }
        PdfGridLayoutResult Result = this.LayoutReal(param);
        return Result;
    }

    #region PrivateMethods

    /// <summary>
    /// Split the grid according to its columns width ,show it at the different page
    /// </summary>
    private PdfGridLayoutResult LayoutReal(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = this.ObtainFormat(param.Format);
        PdfGridEndPageLayoutEventArgs args = null;
        PdfGridLayoutResult result = null;

        // Records the first column range drawn on each page the grid touches; RemoveExtraPages
        // reorders exactly these pages.
        Dictionary<PdfPageBase, int[]> pageInfos = new Dictionary<PdfPageBase, int[]>();

        // startCellIndex and endCellIndex limit which cells DrawRow and DrawRowWithBreak draw
        // during this pass.
        foreach (int[] rangeHorizontal in ranges)
        {
            this.startCellIndex = rangeHorizontal[0];
            this.endCellIndex = rangeHorizontal[1];

            // A handler may move textBounds or change StartRowIndex through the refs; a cancel
            // stops all remaining ranges.
            if (this.RiseBeginPageLayout(currentPage, ref this.textBounds, ref this.StartRowIndex))
            {
                break;
            }

            // Headers are drawn at the top of every column range, and their layout state is not
            // checked.
            foreach (PdfGridRow gridRow in this.Grid.Headers)
            {
                this.LayoutRow(gridRow);
            }

            // rowIndex is counted from 1, so rowIndex < rowCount means more rows follow this one.
            int rowIndex = 0;
            int rowCount = this.Grid.Rows.Count;
            foreach (PdfGridRow row in this.Grid.Rows)
            {
                rowIndex++;
                float startY = this.textBounds.Y;
                if (currentPage != null && !pageInfos.ContainsKey(currentPage))
                {
                    pageInfos.Add(currentPage, rangeHorizontal);
                }
                RowLayoutState rowResult = this.LayoutRow(row);
                // True when LayoutRow did not advance textBounds.Y, meaning the row was not drawn
                // at all in the space left.
                bool nothingDrawn = startY == this.textBounds.Y;

                // Retries the same row page after page until it finishes, stopping early when
                // there is no page, the end event cancels, nothing was drawn, or rows may not
                // cross pages.
                while (!rowResult.IsFinished)
                {
                    if (param.Page == null)
                    {
                        break;
                    }
                    PdfGridLayoutResult pageResult = this.ObtainEndResult();
                    // For a nested grid that has moved past its starting page, draws the parent
                    // row's cell borders on the page just filled so the enclosing cell outline
                    // continues. Each width is the larger of the cell and column widths, and the
                    // index skips the columns a spanned cell covers.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF parentBounds = new RectangleF(format.PaginateBounds.Location,
                            new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.DrawCellBorders(ref this.canvas, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
                            parentBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    // EndPage event
                    args = this.RiseEndPageLayout(pageResult);
                    // When nothing was drawn, the loop stops here and the block after the loop
                    // retries the row on a fresh page.
                    if (args.Cancel || nothingDrawn)
                    {
                        break;
                    }
                    // When rows may not cross pages, the page advances only if more rows follow,
                    // and this row is not retried.
                    if (!this.Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            currentPage = this.NextLayoutPage(format);
                        }
                        break;
                    }
                    // The next LayoutRow call picks up the RowBreakHeight left by DrawRowWithBreak
                    // and draws the rest of the row.
                    currentPage = this.NextLayoutPage(format);
                    startY = this.textBounds.Y;
                    rowResult = this.LayoutRow(row);
                }

                // A row that got no space on the current page moves to a new page, unless there is
                // no page or the layout is limited to one page.
                if (!rowResult.IsFinished && param.Page != null
                    && format.Layout != PdfLayoutType.OnePage && nothingDrawn)
                {
                    // The X offset is saved before NextLayoutPage resets textBounds, and then
                    // added back so the grid keeps its horizontal position; for example, an X of
                    // 30 on a page with no paginate offset stays at 30.
                    this.gridLocation.X = this.textBounds.X;
                    currentPage = this.NextLayoutPage(format);
                    this.RiseBeginPageLayout(currentPage, ref this.textBounds, ref this.StartRowIndex);
                    // The grid origin moves to the new page top, so later results measure only
                    // this page.
                    this.gridLocation.Y = this.textBounds.Y;
                    this.textBounds.X += this.gridLocation.X;
                    if (this.Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow headerRow in this.Grid.Headers)
                        {
                            this.LayoutRow(headerRow);
                        }
                    }
                    // The row is laid out once on the new page, and its state is not checked
                    // again.
                    this.LayoutRow(row);
                }

                // A cell holding a nested grid that laid itself out leaves its result on the row;
                // the outer layout resumes on the page and at the bottom where the nested grid
                // ended.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    this.canvas = currentPage.Canvas;
                    this.gridLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this.textBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid spanned pages, this row's cell borders are drawn on each
                    // later page. For example, a start page at index 2 and an end page at index 4
                    // draws on pages 3 and 4, and only the last uses the nested bottom as its
                    // height.
                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        int startSection = section.GetPageIndex(param.Page) + 1;
                        int count = section.GetPageIndex(currentPage);
                        for (int counter = startSection; counter < count + 1; counter++)
                        {
                            PdfCanvas pageCanvas = section[counter].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = counter == count
                                ? row.NestedGridLayoutResult.Bounds.Bottom
                                : this.textBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.DrawCellBorders(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // A new page starts every range except the last one; each range is its own array, so
            // IndexOf finds its position.
            if (ranges.IndexOf(rangeHorizontal) < ranges.Count - 1 && param.Page != null
                && format.Layout != PdfLayoutType.OnePage)
            {
                currentPage = this.NextLayoutPage(format);
            }
        }
        // The result covers the grid area on the last page used.
        result = this.ObtainEndResult();
        // Pages are reordered only when overflowing columns continue on next pages.
        if (this.Grid.Style.AllowHorizontalOverflow
            && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            // remove unwanted extra pages
            this.RemoveExtraPages(pageInfos);
        }
        // The end event is raised once more for the final result, and its Cancel value is not
        // read.
        this.RiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes the pages used by the grid and adds them again, ordered by column range
    /// </summary>
    private void RemoveExtraPages(Dictionary<PdfPageBase, int[]> pageInfos)
    {
        // Nothing to reorder when no page was recorded, for example when drawing straight onto a
        // canvas.
        if (pageInfos.Count == 0)
            return;
        PdfDocumentBase doc = this.currentPage.Document;
        List<PdfPageBase> needRemovePages = new List<PdfPageBase>();
        // Each recorded page is detached from its section and from the document, in the
        // dictionary's enumeration order.
        foreach (PdfPageBase page in pageInfos.Keys)
        {
            page.Section = null;
            needRemovePages.Add(page);
            doc.Pages.Remove(page);
        }
        // Steps through the pages by pagesPerRange and re-adds each page not yet present. With 6
        // pages and 2 ranges the step is 3, so pages return as 0, 3, 1, 4, 2, 5, and later passes
        // skip pages already added.
        for (int startItem = 0; startItem < pageInfos.Count; startItem++)
        {
            // Math.Max keeps the step at least 1, for example with 1 page and 2 ranges the
            // division gives 0.
            int pagesPerRange = Math.Max(1, pageInfos.Count / ranges.Count);
            for (int currentItem = startItem; currentItem < pageInfos.Count; currentItem += pagesPerRange)
            {
                PdfPageBase pageToPlace = needRemovePages[currentItem];
                // Only pages of type PdfNewPage are added back.
                if (doc.Pages.IndexOf(pageToPlace) == -1 && pageToPlace is PdfNewPage)
                {
                    doc.Pages.Add(pageToPlace as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Splits row spans that don't fit into the page and draws the row if possible.
    /// </summary>
    /// <param name="row">The row to lay out</param>
    /// <returns>The state of the row layout</returns>
    private RowLayoutState LayoutRow(PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;

        // Totals the heights of the rows covered by the tallest row span; this relies on those
        // rows existing in Grid.Rows after this row.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int spanIndex = rowIndex; spanIndex < rowIndex + maxSpan; spanIndex++)
            {
                spanHeight += this.Grid.Rows[spanIndex].Height;
            }
            // When the spanned rows are taller than the text area, each spanning cell is cut at
            // the first row that would pass the page bottom. For example, 4 rows of 50 starting at
            // Y 600 on a 700-high page: two rows reach 700, the third would reach 750, so the cell
            // keeps span 2 and the split cell gets span 2.
            if (spanHeight > this.textBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int span = cell.RowSpan;
                    for (int splitIndex = rowIndex; splitIndex < rowIndex + span; splitIndex++)
                    {
                        spanHeight += this.Grid.Rows[splitIndex].Height;
                        if (this.textBounds.Y + spanHeight > this.currentPageSize.Height)
                        {
                            spanHeight -= this.Grid.Rows[splitIndex].Height;
                            for (int cellIndex = 0; cellIndex < this.Grid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (this.Grid.Rows[rowIndex].Cells[cellIndex].RowSpan == span)
                                {
                                    int fitRows = splitIndex - rowIndex;
                                    PdfGridCell startCell = this.Grid.Rows[rowIndex].Cells[cellIndex];
                                    PdfGridCell splitCell = this.Grid.Rows[splitIndex].Cells[cellIndex];
                                    // A row span cannot be zero, so a cell where no row fits keeps
                                    // a span of 1.
                                    startCell.RowSpan = fitRows == 0 ? 1 : fitRows;
                                    splitCell.RowSpan = span - fitRows;
                                    // The split cell copies the value, format, style and column
                                    // span so the continuation looks the same as the start.
                                    splitCell.StringFormat = startCell.StringFormat;
                                    splitCell.Style = startCell.Style;
                                    splitCell.ColumnSpan = startCell.ColumnSpan;
                                    splitCell.Value = startCell.Value;
                                    this.Grid.Rows[splitIndex - 1].RowSpanExists = false;
                                    // The split cell starts a new merge instead of continuing the
                                    // old one.
                                    splitCell.IsRowMergeContinue = false;
                                    splitCell.IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    // The total is reset after each cell, so after a split the span height no
                    // longer stops the row from being drawn below.
                    spanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the part of the row still to be drawn after an earlier
        // page.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page can never fit. With cross-page rows it is drawn in pieces
        // and starts as finished until a cell reports otherwise; without them it is drawn at full
        // height and reported unfinished.
        if (height > this.currentPageSize.Height)
        {
            if (this.Grid.AllowCrossPages)
            {
                state.IsFinished = true;
                this.DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.IsFinished = false;
                this.DrawRow(ref state, row, height);
            }
        }
        else if (this.textBounds.Y + height > this.currentPageSize.Height
            || this.textBounds.Y + spanHeight > this.currentPageSize.Height)
        {
            // Nothing is drawn and textBounds stays unchanged, which LayoutReal detects as
            // nothingDrawn.
            state.IsFinished = false;
        }
        else
        {
            state.IsFinished = true;
            this.DrawRow(ref state, row, height);
        }
        return state;
    }

    /// <summary>
    /// Rows which could not fit into the page will have break available in rest of the pages.
    /// </summary>
    /// <param name="state">The state of the row layout</param>
    /// <param name="row">Current row</param>
    /// <param name="height">Height of the row</param>
    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.textBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // On a continuation (RowBreakHeight already set) each piece uses a full page height; on
        // the first piece this is 0 and the row height is used.
        this.splitRowHeight = row.RowBreakHeight > 0f ? this.currentPageSize.Height : 0f;
        // Amount that spills past the page bottom, for example Y 100 plus height 900 on a 700-high
        // page leaves 300 for later.
        row.RowBreakHeight = this.textBounds.Y + height - this.currentPageSize.Height;

        // A cell as tall as the row that holds a nested grid clears the break height, since the
        // nested grid paginates itself.
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = this.textBounds.Y + height - this.currentPageSize.Height;
                }
            }
        }

        for (int cellIndex = this.startCellIndex; cellIndex <= this.endCellIndex; cellIndex++)
        {
            // Overflow means a multi-column cell reaches past the range end, for example range
            // 0..3 and a cell at 2 spanning 3 columns ends at 5 > 4.
            bool overflow = row.Cells[cellIndex].ColumnSpan + cellIndex > this.endCellIndex + 1
                && row.Cells[cellIndex].ColumnSpan > 1;
            if (!overflow)
            {
                // The cells covered by a span inside the range are marked as merge continuations.
                for (int span = 1; span < row.Cells[cellIndex].ColumnSpan; span++)
                {
                    row.Cells[cellIndex + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(this.Grid.Columns[cellIndex].Width,
                this.splitRowHeight > 0 ? this.splitRowHeight : this.currentPageSize.Height);

            // LayoutStringFormat returns true for a default format, so a cell still on the default
            // takes the column's non-default format.
            if (!this.LayoutStringFormat(this.Grid.Columns[cellIndex].Format)
                && this.LayoutStringFormat(row.Cells[cellIndex].StringFormat))
            {
                row.Cells[cellIndex].StringFormat = this.Grid.Columns[cellIndex].Format;
            }

            PdfStringLayoutResult result = row.Cells[cellIndex].Draw(this.canvas, new RectangleF(location, size), overflow);
            if (row.RowBreakHeight > 0 && result != null)
            {
                // Text that did not fit is kept in RemainingString for the next piece of the row.
                row.Cells[cellIndex].FinishedDrawingCell = false;
                row.Cells[cellIndex].RemainingString = result.Remainder == null ? string.Empty : result.Remainder;
            }
            // Once any cell is unfinished the state stays unfinished; otherwise it takes this
            // cell's flag.
            state.IsFinished = !state.IsFinished ? state.IsFinished : row.Cells[cellIndex].FinishedDrawingCell;
            location.X += this.Grid.Columns[cellIndex].Width;
        }
        this.textBounds.Y += this.splitRowHeight > 0 ? this.splitRowHeight : height;
        // The size holds the end coordinates reached, not a width and height.
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws the cells of the row in the current column range.
    /// </summary>
    /// <param name="state">The state of the row layout</param>
    /// <param name="row">The current row</param>
    /// <param name="height">Height of the row</param>
    private void DrawRow(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.textBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // The height grows to the tallest cell still holding leftover text from a previous page.
        height = this.MeasureNextRow(row, height);

        for (int cellIndex = this.startCellIndex; cellIndex <= this.endCellIndex; cellIndex++)
        {
            bool overflow = cellIndex <= this.endCellIndex + 1 ? false : row.Cells[cellIndex].ColumnSpan > 1;
            if (!overflow)
            {
                for (int span = 1; span < row.Cells[cellIndex].ColumnSpan; span++)
                {
                    row.Cells[cellIndex + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(this.Grid.Columns[cellIndex].Width, height);

            if (!this.LayoutStringFormat(this.Grid.Columns[cellIndex].Format)
                && this.LayoutStringFormat(row.Cells[cellIndex].StringFormat))
            {
                row.Cells[cellIndex].StringFormat = this.Grid.Columns[cellIndex].Format;
            }

            // A cell whose column span passes the range end, with more cells to its right, records
            // the range end as the row's overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.Cells[cellIndex].ColumnSpan > this.endCellIndex
                && this.endCellIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.endCellIndex;
            }

            PdfStringLayoutResult result = row.Cells[cellIndex].Draw(this.canvas, new RectangleF(location, size), overflow);

            // Text that did not fit in the overflowing cell moves, with its format and style, into
            // the first cell of the next range, so the next range pass draws the continuation.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.RowOverflowIndex > 0
                && row.Cells[cellIndex].ColumnSpan > this.endCellIndex
                && result != null
                && result.remainder != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = result.remainder;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[cellIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[cellIndex].Style;
            }
            location.X += this.Grid.Columns[cellIndex].Width;
        }
        // Moves the drawing position down, which LayoutReal compares to decide whether anything
        // was drawn.
        this.textBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Judge the next row's height.
    /// </summary>
    /// <param name="row">The row last page grid row</param>
    /// <param name="rowHeight">Current Height of the rows</param>
    /// <returns>The next row height</returns>
    private float MeasureNextRow(PdfGridRow row, float rowHeight)
    {
        // Only cells in the current range that still hold leftover text are measured. For example,
        // a row height of 20 and a leftover cell measuring 35 gives 35.
        float maxHeight = 0f;
        for (int cellIndex = this.startCellIndex; cellIndex <= this.endCellIndex; cellIndex++)
        {
            if (!string.IsNullOrEmpty(row.Cells[cellIndex].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[cellIndex].MeasureHeight());
            }
        }
        return Math.Max(rowHeight, maxHeight);
    }

    /// <summary>
    /// Rises BeginPageEvent if necessary
    /// </summary>
    /// <param name="page">page</param>
    /// <param name="currentBounds">current bounds</param>
    /// <param name="startRowIndex">row index</param>
    /// <returns>True if the layout was cancelled</returns>
    private bool RiseBeginPageLayout(PdfPageBase page, ref RectangleF currentBounds, ref int startRowIndex)
    {
        bool cancel = false;
        #region Invoke beginpage event
        // When the event is disabled, the refs are left unchanged and no cancel is reported.
        if (this.Element.RaiseBeginPageLayout)
        {
            // Handlers can change the bounds and the start row, and these are copied back through
            // the refs.
            PdfGridBeginPageLayoutEventArgs param = new PdfGridBeginPageLayoutEventArgs(currentBounds, page, startRowIndex);
            this.Element.OnPageLayout((BeginPageLayoutEventArgs)param);
            cancel = param.Cancel;
            currentBounds = param.Bounds;
            startRowIndex = param.StartRowIndex;
        }
        #endregion
        return cancel;
    }

    /// <summary>
    /// Rises EndPageEvent if necessary
    /// </summary>
    /// <param name="result">result</param>
    private PdfGridEndPageLayoutEventArgs RiseEndPageLayout(PdfLayoutResult result)
    {
        // The arguments are returned even when the event is disabled, so LayoutReal can always
        // read Cancel.
        PdfGridEndPageLayoutEventArgs param = new PdfGridEndPageLayoutEventArgs(result);
        #region Invoke endpagelayout event
        if (this.Element.RaiseEndPageLayout)
        {
            this.Element.OnPageLayout((EndPageLayoutEventArgs)param);
        }
        #endregion
        return param;
    }

    /// <summary>
    /// Compare the string format with the default one
    /// </summary>
    /// <param name="format">Shows string format</param>
    /// <returns>True string format are equal then false string format are not equal</returns>
    private bool LayoutStringFormat(PdfStringFormat format)
    {
        #region condition
        // Returns true only when every listed property matches a freshly built PdfStringFormat,
        // and stops at the first difference; format must not be null.
        PdfStringFormat compare = new PdfStringFormat();
        if (format.Alignment != compare.Alignment)
            return false;
        if (format.ParagraphIndent != compare.ParagraphIndent)
            return false;
        if (format.MeasureTrailingSpaces != compare.MeasureTrailingSpaces)
            return false;
        if (format.NoClip != compare.NoClip)
            return false;
        if (format.FirstLineIndent != compare.FirstLineIndent)
            return false;
        if (format.SubSuperScript != compare.SubSuperScript)
            return false;
        if (format.RightToLeft != compare.RightToLeft)
            return false;
        if (format.ClipPath != compare.ClipPath)
            return false;
        if (format.LineSpacing != compare.LineSpacing)
            return false;
        if (format.WordSpacing != compare.WordSpacing)
            return false;
        if (format.LineAlignment != compare.LineAlignment)
            return false;
        if (format.HorizontalScalingFactor != compare.HorizontalScalingFactor)
            return false;
        if (format.LineLimit != compare.LineLimit)
            return false;
        if (format.CharacterSpacing != compare.CharacterSpacing)
            return false;
        return format.WordWrap == compare.WordWrap;
        #endregion
    }

    /// <summary>
    /// Calculates the column ranges that fit into the page width
    /// </summary>
    private void PaginateColumnRanges()
    {
        // Adds up widths until the running total passes the text width, then walks the range again
        // to find the last column that still fits. For example, widths 100, 150, 200, 100 with
        // width 300 give the ranges [0,1] and [2,3].
        int startIndex = 0;
        int endIndex = 0;
        float columnWidth = 0f;
        float width = this.textBounds.Width;
        for (int columnIndex = 0; columnIndex < this.Grid.Columns.Count; columnIndex++)
        {
            columnWidth += this.Grid.Columns[columnIndex].Width;
            if (columnWidth > width)
            {
                float rangeWidth = 0f;
                for (int index = startIndex; index <= columnIndex; index++)
                {
                    rangeWidth += this.Grid.Columns[index].Width;
                    if (rangeWidth > width)
                    {
                        break;
                    }
                    endIndex = index;
                }
                this.ranges.Add(new int[] { startIndex, endIndex });
                startIndex = endIndex + 1;
                columnWidth = 0f;
            }
        }

        // The columns left over after the last split always form the final range.
        this.ranges.Add(new int[] { startIndex, this.Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Obtain the next page for the layout
    /// </summary>
    /// <param name="format">the layout format</param>
    /// <returns>The next page</returns>
    public PdfNewPage NextLayoutPage(PdfTextLayout format)
    {
        PdfSection section;
        PdfNewPage page = null;
        int currentIndex;

        // currentPage must belong to a section, since pages are looked up and added through it.
        section = this.currentPage.Section;
        currentIndex = section.GetPageIndex(this.currentPage);

        // On the last page of the section a new page is added; otherwise the following existing
        // page is reused.
        if (currentIndex == (section.Count - 1))
        {
            page = section.Add();
        }
        else
        {
            page = section[currentIndex + 1];
        }

        this.currentPageSize = page != null ? page.GetClientSize() : this.canvas.ClientSize;
        this.canvas = page.Canvas;
        // textBounds is reset to the page's client area at its origin. A non-empty PaginateBounds
        // then replaces X, Y and height, while the width stays the client width.
        this.textBounds = new RectangleF(PointF.Empty, page.GetClientSize());

        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.textBounds.X = format.PaginateBounds.X;
            this.textBounds.Y = format.PaginateBounds.Y;
            this.textBounds.Height = format.PaginateBounds.Size.Height;
        }

        return page;
    }

    /// <summary>
    /// Obtain the grid layout format
    /// </summary>
    /// <param name="format">Shows the layout format</param>
    /// <returns>The grid format</returns>
    private PdfGridLayoutFormat ObtainFormat(PdfTextLayout format)
    {
        // A null format gives null, and a format that is not already a grid format is wrapped in
        // one.
        PdfGridLayoutFormat gridFormat = null;
        if (format != null)
        {
            gridFormat = format as PdfGridLayoutFormat;
            if (gridFormat == null)
            { gridFormat = new PdfGridLayoutFormat(format); }
        }
        return gridFormat;
    }

    /// <summary>
    /// Obtain the result of the end
    /// </summary>
    /// <returns>The last result</returns>
    private PdfGridLayoutResult ObtainEndResult()
    {
        // Height runs from the grid origin down to the current position, for example origin Y 50
        // and current Y 400 give 350.
        RectangleF bounds = new RectangleF(gridLocation.X, gridLocation.Y,
           this.textBounds.Width, this.textBounds.Y - gridLocation.Y);
        return new PdfGridLayoutResult(this.currentPage, bounds);
    }

    #endregion

    /// <summary>
    /// LayoutRow fills this in; IsFinished tells LayoutReal whether the row must continue on
    /// another page, and it starts false.
    /// </summary>
    internal class RowLayoutState
    {
        private bool isFinished;
        private RectangleF bounds = RectangleF.Empty;

        public bool IsFinished
        {
            get
            {
                return isFinished;
            }
            set
            {
                isFinished = value;
            }
        }

        public RectangleF Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                bounds = value;
            }
        }
    }
}
