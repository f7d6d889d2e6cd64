/*
 * Lays out a PdfGrid onto either a bare canvas or a run of section pages, row by row, and splits
 * the columns into horizontal ranges when the grid style allows horizontal overflow. The public
 * Layout overloads set up the starting graphics and bounds and hand off to
 * Layout(PdfLayoutParams), which picks the column ranges and calls LayoutOnPage. LayoutOnPage
 * walks each range, draws headers and rows through DrawRow, and moves to a following page when a
 * row does not fit. The fields currentPage, currentGraphics, currentBounds and currentPageBounds
 * are shared state: drawing advances currentBounds.Y, and GetNextPage replaces all four. For
 * NextPage overflow, ReArrangePages finally reorders the pages that were used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.Graphics;

namespace LanvoDex.Grid
{
    /// <summary>
    /// Holds the state of one layout pass in instance fields, which the methods below read and
    /// overwrite as the pass moves from page to page.
    /// </summary>
    internal class GridLayouter : ElementLayouter
    {
        private PdfCanvas currentGraphics;

        private PdfPageBase currentPage;

        private SizeF currentPageBounds;

        private RectangleF currentBounds;

        /// <summary>
        /// Each entry is a two-element array holding the first and last column index, both
        /// inclusive; LayoutOnPage lays out all rows once per entry.
        /// </summary>
        private List<int[]> ColumnRanges;

        /// <summary>
        /// Inclusive column bounds of the range being drawn, set at the top of each LayoutOnPage
        /// range and read by DrawRowWithBreak, DrawRowCells and RecalculateHeight.
        /// </summary>
        private int startColumn;

        private int endColumn;

        /// <summary>
        /// Passed by reference to the begin-page event, so a handler can replace it.
        /// </summary>
        private int startRowIndex;

        /// <summary>
        /// Top-left corner of the current layout result; CreateResult measures the result height
        /// from its Y.
        /// </summary>
        private PointF startLocation;

        /// <summary>
        /// Set by DrawRowWithBreak: the full page height when the row already carries a break
        /// height from an earlier page, otherwise 0; a nonzero value replaces the row height both
        /// as cell height and as the Y advance.
        /// </summary>
        private float childHeight;

        internal PdfGrid GetGrid()
        {
            // The cast yields null when the laid-out element is not a PdfGrid.
            return this.jiu() as PdfGrid;
        }

        internal GridLayouter(PdfGrid grid)
            : base(grid)
        {
            this.ColumnRanges = new List<int[]>();
        }

        /// <summary>
        /// The empty size gives a width of 0, so Layout(PdfLayoutParams) falls back to the canvas
        /// client width.
        /// </summary>
        public void Layout(PdfCanvas graphics, PointF location)
        {
            RectangleF bounds = new RectangleF(location, SizeF.Empty);
            this.Layout(graphics, bounds);
        }

        public void Layout(PdfCanvas graphics, RectangleF bounds)
        {
            if (graphics == null)
            {
                throw new ArgumentNullException("page");
            }
            // The parameters carry no page, so the layout stays on the given canvas and never
            // paginates.
            PdfLayoutParams layoutParams = new PdfLayoutParams();
            layoutParams.Bounds = bounds;
            // Must be set before jix runs, because Layout(PdfLayoutParams) falls back to
            // currentGraphics when the parameters have no page.
            this.currentGraphics = graphics;
            this.jix(layoutParams);
        }

        protected override PdfLayoutResult Layout(PdfLayoutParams param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("args");
            }
            this.ConvertFormat(param.Format);
            this.currentPage = param.Page;
            // With a page, the page client size is the limit rows are checked against; without
            // one, the canvas client size is.
            this.currentPageBounds = ((this.currentPage != null) ? this.currentPage.GetClientSize() : this.currentGraphics.ClientSize);
            this.currentGraphics = ((this.currentPage != null) ? this.currentPage.Canvas : this.currentGraphics);
            // Height always comes from the canvas client size; width comes from the bounds only
            // when positive. Example: bounds width 0 on a 500-wide canvas gives a width of 500.
            this.currentBounds = new RectangleF(param.Bounds.Location, this.currentGraphics.ClientSize);
            this.currentBounds.Width = ((param.Bounds.Width > 0f) ? param.Bounds.Width : this.currentBounds.Width);
            this.startLocation = param.Bounds.Location;
            // With horizontal overflow, fvo runs and the columns are split into ranges that fit
            // the width; otherwise fvi gets the bounds and a single range covers every column, for
            // example [0, 4] for five columns.
            if (this.GetGrid().Style.AllowHorizontalOverflow)
            {
                this.GetGrid().fvo();
                this.DetermineColumnRanges();
            }
            else
            {
                this.GetGrid().fvi(this.currentBounds);
                this.ColumnRanges.Add(new int[]
                {
                    0,
                    this.GetGrid().Columns.Count - 1
                });
            }
            PdfGridLayoutResult result = this.LayoutOnPage(param);
            return result;
        }

        /// <summary>
        /// Runs the full row pass once per column range and returns a result spanning from
        /// startLocation down to the final Y on the last page used.
        /// </summary>
        private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
        {
            PdfGridLayoutFormat format = this.ConvertFormat(param.Format);
            // Records each page on which a row was first drawn, mapped to the column range in
            // effect, for ReArrangePages.
            Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
            foreach (int[] range in this.ColumnRanges)
            {
                this.startColumn = range[0];
                this.endColumn = range[1];
                // A handler may move the bounds or cancel; cancelling stops this range and all
                // remaining ranges.
                if (this.RaiseBeforePageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
                {
                    break;
                }
                // Headers are drawn at the start of every column range.
                foreach (PdfGridRow header in this.GetGrid().Headers)
                {
                    this.DrawRow(header);
                }
                int rowIndex = 0;
                int rowCount = this.GetGrid().Rows.Count;
                foreach (PdfGridRow row in this.GetGrid().Rows)
                {
                    rowIndex++;
                    // Comparing Y before and after DrawRow shows whether the row placed anything
                    // on this page; unchanged means it did not fit at all.
                    float startY = this.currentBounds.Y;
                    if (this.currentPage != null && !layoutedPages.ContainsKey(this.currentPage))
                    {
                        layoutedPages.Add(this.currentPage, range);
                    }
                    RowState state = this.DrawRow(row);
                    bool unchanged = startY == this.currentBounds.Y;
                    // Pagination happens only when laying out on a page; on a bare canvas an
                    // unfinished row is left as is.
                    while (!state.Finished && param.Page != null)
                    {
                        PdfGridLayoutResult pageResult = this.CreateResult();
                        // For a nested child grid that has moved off its starting page, the parent
                        // row's cells are redrawn with fwr at the result height. The loop advances
                        // by ColumnSpan - 1 extra, so spanned cells are skipped: a cell with
                        // ColumnSpan 3 at i = 0 makes the next i equal 3.
                        if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                        {
                            RectangleF parentBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                            parentBounds.X += param.Bounds.X;
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.fwr(ref this.currentGraphics, new RectangleF(parentBounds.Location, new SizeF(width, parentBounds.Height)));
                                parentBounds.X += width;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                        PdfGridEndPageLayoutEventArgs endArgs = this.RaisePageLayouted(pageResult);
                        // An unchanged row leaves this loop here and is handled by the block below
                        // instead.
                        if (endArgs.Cancel || unchanged)
                        {
                            break;
                        }
                        // With cross-page rows, the loop keeps taking the next page and drawing
                        // the rest of the row until DrawRow reports it finished.
                        if (this.GetGrid().AllowCrossPages)
                        {
                            this.currentPage = this.GetNextPage(format);
                            state = this.DrawRow(row);
                        }
                        else
                        {
                            // Without cross-page rows, a new page is taken only if more rows
                            // follow, and the row is not drawn again here.
                            if (rowIndex < rowCount)
                            {
                                this.currentPage = this.GetNextPage(format);
                            }
                            break;
                        }
                    }
                    // The row drew nothing on this page, so it is moved whole to the next page
                    // unless the layout is limited to one page; headers are repeated there first
                    // when RepeatHeader is set.
                    if (!state.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage && unchanged)
                    {
                        // GetNextPage resets X, so the old X is kept and added back. Example: old
                        // X 20 and PaginateBounds.X 10 give a new X of 30.
                        this.startLocation.X = this.currentBounds.X;
                        this.currentPage = this.GetNextPage(format);
                        this.RaiseBeforePageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
                        this.startLocation.Y = this.currentBounds.Y;
                        this.currentBounds.X = this.currentBounds.X + this.startLocation.X;
                        if (this.GetGrid().RepeatHeader)
                        {
                            foreach (PdfGridRow header in this.GetGrid().Headers)
                            {
                                this.DrawRow(header);
                            }
                        }
                        this.DrawRow(row);
                    }
                    // After a nested grid, layout continues from the page and bottom edge where
                    // that nested grid ended.
                    if (row.NestedGridLayoutResult != null)
                    {
                        this.currentPage = row.NestedGridLayoutResult.Page;
                        this.currentGraphics = this.currentPage.Canvas;
                        this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
                        this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                        // If the nested grid ended on a later page, the row's cells are redrawn on
                        // each page after the starting page up to the ending page. Example:
                        // starting page index 2 and ending index 4 redraw on pages 3 and 4; the
                        // last page uses the nested grid's bottom as height, the others use
                        // currentBounds.Height.
                        if (param.Page != this.currentPage)
                        {
                            PdfSection section = this.currentPage.Section;
                            int firstIndex = section.cxw(param.Page) + 1;
                            int lastIndex = section.cxw(this.currentPage);
                            for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                            {
                                PdfCanvas canvas = section[pageIndex].Canvas;
                                PointF location = format.PaginateBounds.Location;
                                float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
                                if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                {
                                    location.X += param.Bounds.X;
                                }
                                for (int i = 0; i < row.Cells.Count; i++)
                                {
                                    PdfGridCell cell = row.Cells[i];
                                    float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                    cell.fwr(ref canvas, new RectangleF(location, new SizeF(width, height)));
                                    location.X += width;
                                    i += cell.ColumnSpan - 1;
                                }
                            }
                        }
                    }
                }
                // IndexOf finds the array by reference; every range except the last is followed by
                // a new page, unless there is no page or the layout is OnePage.
                if (this.ColumnRanges.IndexOf(range) < this.ColumnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
                {
                    this.currentPage = this.GetNextPage(format);
                }
            }
            // The final end-page event is raised after any page rearrangement.
            PdfGridLayoutResult result = this.CreateResult();
            if (this.GetGrid().Style.AllowHorizontalOverflow && this.GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
            {
                this.ReArrangePages(layoutedPages);
            }
            this.RaisePageLayouted((PdfLayoutResult)result);
            return result;
        }

        /// <summary>
        /// Removes every recorded page from its section and from the document, then re-adds them in
        /// a strided order so pages are grouped by row pass. Example: 6 pages and 2 ranges give a
        /// step of 3; i = 0 adds 0 and 3, i = 1 adds 1 and 4, i = 2 adds 2 and 5, and later passes
        /// skip pages already present, giving the order 0, 3, 1, 4, 2, 5.
        /// </summary>
        private void ReArrangePages(Dictionary<PdfPageBase, int[]> layoutedPages)
        {
            PdfDocumentBase document = this.currentPage.Document;
            List<PdfPageBase> list = new List<PdfPageBase>();
            foreach (PdfPageBase current in layoutedPages.Keys)
            {
                current.Section = null;
                list.Add(current);
                document.Pages.Remove(current);
            }
            for (int i = 0; i < layoutedPages.Count; i++)
            {
                // Math.Max keeps the step at least 1 when there are fewer pages than ranges.
                int step = Math.Max(1, layoutedPages.Count / this.ColumnRanges.Count);
                for (int j = i; j < layoutedPages.Count; j += step)
                {
                    PdfPageBase page = list[j];
                    // Only PdfNewPage instances are re-added.
                    if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                    {
                        document.Pages.Add(page as PdfNewPage);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the row was fully drawn. It first splits row spans that would cross the
        /// page bottom, then either draws the row, breaks it across pages, or draws nothing and
        /// reports it unfinished. Drawing advances currentBounds.Y.
        /// </summary>
        private RowState DrawRow(PdfGridRow row)
        {
            RowState result = new RowState();
            float spanHeight = 0f;
            // spanHeight becomes the total height of the rows covered by the largest RowSpan.
            // Example: RowSpan 3 over rows of height 20, 30 and 25 gives 75. The covered rows must
            // exist in Rows.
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
                // When the spanned block is taller than the current bounds, each cell's span is
                // walked row by row until it crosses the page bottom, and cells with that span
                // length are split there.
                if (spanHeight > this.currentBounds.Height)
                {
                    spanHeight = 0f;
                    foreach (PdfGridCell cell in row.Cells)
                    {
                        maxSpan = cell.RowSpan;
                        for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                        {
                            spanHeight += this.GetGrid().Rows[i].Height;
                            if (this.currentBounds.Y + spanHeight > this.currentPageBounds.Height)
                            {
                                for (int j = 0; j < this.GetGrid().Rows[rowIndex].Cells.Count; j++)
                                {
                                    if (this.GetGrid().Rows[rowIndex].Cells[j].RowSpan == maxSpan)
                                    {
                                        // offset counts the rows above the split point. Example:
                                        // RowSpan 4 starting at row 10 that crosses the bottom at
                                        // row 12 gives offset 2; the start cell keeps RowSpan 2,
                                        // and the cell in row 12 takes RowSpan 2 along with the
                                        // copied format, style, column span and value, becoming a
                                        // new merge start. An offset of 0 gives the start cell
                                        // RowSpan 1.
                                        int offset = i - rowIndex;
                                        this.GetGrid().Rows[rowIndex].Cells[j].RowSpan = (offset == 0) ? 1 : offset;
                                        this.GetGrid().Rows[i].Cells[j].RowSpan = maxSpan - offset;
                                        this.GetGrid().Rows[i].Cells[j].StringFormat = this.GetGrid().Rows[rowIndex].Cells[j].StringFormat;
                                        this.GetGrid().Rows[i].Cells[j].Style = this.GetGrid().Rows[rowIndex].Cells[j].Style;
                                        this.GetGrid().Rows[i].Cells[j].ColumnSpan = this.GetGrid().Rows[rowIndex].Cells[j].ColumnSpan;
                                        this.GetGrid().Rows[i].Cells[j].Value = this.GetGrid().Rows[rowIndex].Cells[j].Value;
                                        this.GetGrid().Rows[i - 1].RowSpanExists = false;
                                        this.GetGrid().Rows[i].Cells[j].IsRowMergeContinue = false;
                                        this.GetGrid().Rows[i].Cells[j].IsRowMergeStart = true;
                                    }
                                }
                                break;
                            }
                        }
                        // Each cell's accumulation starts from zero.
                        spanHeight = 0f;
                    }
                }
            }
            // A row already broken on an earlier page uses its remaining break height instead of
            // its full height.
            float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
            // A row taller than a whole page is broken across pages when allowed; otherwise its
            // cells are drawn at full height and the row is reported unfinished.
            if (height > this.currentPageBounds.Height)
            {
                if (this.GetGrid().AllowCrossPages)
                {
                    // Starts true so DrawRowWithBreak can AND in each cell's finished flag.
                    result.Finished = true;
                    this.DrawRowWithBreak(ref result, row, height);
                }
                else
                {
                    result.Finished = false;
                    this.DrawRowCells(ref result, row, height);
                }
            }
            else if (this.currentBounds.Y + height > this.currentPageBounds.Height || this.currentBounds.Y + spanHeight > this.currentPageBounds.Height)
            {
                // The row or its span does not fit in the space left; nothing is drawn and Y stays
                // the same, which the caller sees as unchanged.
                result.Finished = false;
            }
            else
            {
                result.Finished = true;
                this.DrawRowCells(ref result, row, height);
            }
            return result;
        }

        /// <summary>
        /// Draws the part of an oversized row that fits, then stores in RowBreakHeight how much
        /// remains for the next page, and records unfinished text on each cell.
        /// </summary>
        private void DrawRowWithBreak(ref RowState result, PdfGridRow row, float height)
        {
            PointF location = this.currentBounds.Location;
            result.Bounds = new RectangleF(location, SizeF.Empty);
            this.childHeight = (row.RowBreakHeight > 0f) ? this.currentPageBounds.Height : 0f;
            // Remaining height below the page bottom. Example: Y 700, height 300 and page height
            // 842 give 158.
            row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageBounds.Height;
            foreach (PdfGridCell cell in row.Cells)
            {
                float cellHeight = cell.fxg();
                // A cell as tall as the row that holds a nested grid resets the break height to 0;
                // any other such cell sets the same overflow value again.
                if (cellHeight == height)
                {
                    if (cell.Value is PdfGrid)
                    {
                        row.RowBreakHeight = 0f;
                    }
                    else
                    {
                        row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageBounds.Height;
                    }
                }
            }
            int i = this.startColumn;
            bool flag = false;
            while (i <= this.endColumn)
            {
                // flag is true only for a multi-column cell that runs past endColumn. Example:
                // endColumn 3 with a ColumnSpan-3 cell at i = 2 gives 5 > 4, so flag is true. When
                // flag is false, the cells it covers are marked IsCellMergeContinue.
                if (row.Cells[i].ColumnSpan + i <= this.endColumn + 1)
                {
                    flag = false;
                }
                else
                {
                    flag = (row.Cells[i].ColumnSpan > 1);
                }
                if (!flag)
                {
                    int num = 1;
                    while (num < row.Cells[i].ColumnSpan)
                    {
                        row.Cells[i + num].IsCellMergeContinue = true;
                        num++;
                    }
                }
                SizeF size = new SizeF(this.GetGrid().Columns[i].Width, (this.childHeight > 0f) ? this.childHeight : this.currentPageBounds.Height);
                // The column format is copied only when the column has a non-default format and
                // the cell still has the default one.
                if (!this.IsDefaultFormat(this.GetGrid().Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
                {
                    row.Cells[i].StringFormat = this.GetGrid().Columns[i].Format;
                }
                PdfStringLayoutResult stringResult = row.Cells[i].fws(this.currentGraphics, new RectangleF(location, size), flag);
                // When part of the row remains, the cell is marked unfinished and keeps its
                // unfitted text (empty when none), which RecalculateHeight reads later.
                if (row.RowBreakHeight > 0f && stringResult != null)
                {
                    row.Cells[i].FinishedDrawingCell = false;
                    row.Cells[i].RemainingString = (stringResult.Remainder == null) ? string.Empty : stringResult.Remainder;
                }
                result.Finished = result.Finished && row.Cells[i].FinishedDrawingCell;
                location.X = location.X + this.GetGrid().Columns[i].Width;
                i++;
            }
            this.currentBounds.Y += ((this.childHeight > 0f) ? this.childHeight : height);
            RectangleF rectangleF = result.Bounds;
            // The size stores the final absolute X and Y of location, not a width and height.
            result.Bounds = new RectangleF(rectangleF.Location, new SizeF(location.X, location.Y));
        }

        /// <summary>
        /// Draws every cell of the current column range at one shared height and advances Y by it.
        /// Under horizontal overflow, text that runs past the range is passed to the cell right
        /// after it.
        /// </summary>
        private void DrawRowCells(ref RowState result, PdfGridRow row, float height)
        {
            PointF location = this.currentBounds.Location;
            result.Bounds = new RectangleF(location, SizeF.Empty);
            // Cells still holding leftover text from a break can make the row taller than height.
            height = this.RecalculateHeight(row, height);
            int i = this.startColumn;
            bool flag;
            while (i <= this.endColumn)
            {
                if (i <= this.endColumn + 1)
                {
                    flag = false;
                }
                else
                {
                    flag = (row.Cells[i].ColumnSpan > 1);
                }
                if (!flag)
                {
                    int num = 1;
                    while (num < row.Cells[i].ColumnSpan)
                    {
                        row.Cells[i + num].IsCellMergeContinue = true;
                        num++;
                    }
                }
                SizeF size = new SizeF(this.GetGrid().Columns[i].Width, height);
                if (!this.IsDefaultFormat(this.GetGrid().Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
                {
                    row.Cells[i].StringFormat = this.GetGrid().Columns[i].Format;
                }
                // A cell whose ColumnSpan exceeds endColumn, while columns remain to the right,
                // records endColumn as the row's overflow index.
                if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.endColumn && this.endColumn < row.Cells.Count - 1)
                {
                    row.RowOverflowIndex = this.endColumn;
                }
                PdfStringLayoutResult stringResult = row.Cells[i].fws(this.currentGraphics, new RectangleF(location, size), flag);
                // Overflowed text (cbk) and the cell's format and style are moved into the first
                // cell after the overflow index, which starts the next column range.
                if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.endColumn && stringResult != null && stringResult.cbk != null)
                {
                    row.Cells[row.RowOverflowIndex + 1].Value = stringResult.cbk;
                    row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                    row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
                }
                location.X = location.X + this.GetGrid().Columns[i].Width;
                i++;
            }
            this.currentBounds.Y += height;
            RectangleF rectangleF = result.Bounds;
            result.Bounds = new RectangleF(rectangleF.Location, new SizeF(location.X, location.Y));
        }

        /// <summary>
        /// Returns the larger of height and the fxg value of every cell in the range that still has
        /// remaining text. Example: height 40 and one such cell at 65 give 65; with no remaining
        /// text, height is returned unchanged.
        /// </summary>
        private float RecalculateHeight(PdfGridRow row, float height)
        {
            float num = 0f;
            int i = this.startColumn;
            while (i <= this.endColumn)
            {
                if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
                {
                    num = Math.Max(num, row.Cells[i].fxg());
                }
                i++;
            }
            return Math.Max(height, num);
        }

        /// <summary>
        /// Raises the begin-page event only when RaiseBeginPageLayout is set, writing the handler's
        /// bounds and start row back through the refs; otherwise it returns false and leaves both
        /// unchanged.
        /// </summary>
        private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
        {
            bool cancel = false;
            if (this.jiu().RaiseBeginPageLayout)
            {
                PdfGridBeginPageLayoutEventArgs beginArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
                this.jiu().bih(beginArgs);
                cancel = beginArgs.Cancel;
                bounds = beginArgs.Bounds;
                startRow = beginArgs.StartRowIndex;
            }
            return cancel;
        }

        /// <summary>
        /// Returns the args whether or not the event was raised, so callers can read Cancel in both
        /// cases.
        /// </summary>
        private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
        {
            PdfGridEndPageLayoutEventArgs endArgs = new PdfGridEndPageLayoutEventArgs(result);
            if (this.jiu().RaiseEndPageLayout)
            {
                this.jiu().bih(endArgs);
            }
            return endArgs;
        }

        /// <summary>
        /// Compares fifteen properties against a newly constructed PdfStringFormat; format must be
        /// non-null because its properties are read directly.
        /// </summary>
        private bool IsDefaultFormat(PdfStringFormat format)
        {
            PdfStringFormat defaultFormat = new PdfStringFormat();
            return format.Alignment == defaultFormat.Alignment && (format.CharacterSpacing == defaultFormat.CharacterSpacing && (format.ClipPath == defaultFormat.ClipPath && (format.FirstLineIndent == defaultFormat.FirstLineIndent && (format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor && (format.LineAlignment == defaultFormat.LineAlignment && (format.LineLimit == defaultFormat.LineLimit && (format.LineSpacing == defaultFormat.LineSpacing && (format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces && (format.NoClip == defaultFormat.NoClip && (format.ParagraphIndent == defaultFormat.ParagraphIndent && (format.RightToLeft == defaultFormat.RightToLeft && (format.SubSuperScript == defaultFormat.SubSuperScript && (format.WordSpacing == defaultFormat.WordSpacing && format.WordWrap == defaultFormat.WordWrap)))))))))))));
        }

        /// <summary>
        /// Splits the columns greedily into consecutive ranges whose widths fit
        /// currentBounds.Width. Example: width 300 and columns 100, 150, 120 overflow at i = 2;
        /// rescanning from 0 keeps columns 0 and 1 (sum 250), giving range [0, 1], and the final
        /// range is [2, 2].
        /// </summary>
        private void DetermineColumnRanges()
        {
            int num = 0;
            int num2 = 0;
            float num3 = 0f;
            float width = this.currentBounds.Width;
            int i = 0;
            while (i < this.GetGrid().Columns.Count)
            {
                num3 += this.GetGrid().Columns[i].Width;
                if (num3 > width)
                {
                    float num4 = 0f;
                    int j = num;
                    // Rescans from the range start to find the last column that still fits; that
                    // index becomes the range end.
                    while (j <= i)
                    {
                        num4 += this.GetGrid().Columns[j].Width;
                        if (num4 > width)
                        {
                            break;
                        }
                        num2 = j;
                        j++;
                    }
                    this.ColumnRanges.Add(new int[]
                    {
                        num,
                        num2
                    });
                    num = num2 + 1;
                    num3 = 0f;
                }
                i++;
            }
            // The last range always runs to the final column.
            this.ColumnRanges.Add(new int[]
            {
                num,
                this.GetGrid().Columns.Count - 1
            });
        }

        /// <summary>
        /// Returns the page after the current one in its section, appending a new page when the
        /// current page is last, and resets the page size, graphics and bounds to that page.
        /// </summary>
        public PdfNewPage GetNextPage(PdfTextLayout format)
        {
            PdfSection section = this.currentPage.Section;
            PdfNewPage pdfNewPage = null;
            int num = section.cxw(this.currentPage);
            if (num == section.Count - 1)
            {
                pdfNewPage = section.Add();
            }
            else
            {
                pdfNewPage = section[num + 1];
            }
            this.currentPageBounds = ((pdfNewPage != null) ? pdfNewPage.GetClientSize() : this.currentGraphics.ClientSize);
            this.currentGraphics = pdfNewPage.Canvas;
            this.currentBounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
            // A non-empty PaginateBounds overrides X, Y and height; width stays the page client
            // width.
            if (format.PaginateBounds != RectangleF.Empty)
            {
                this.currentBounds.X = format.PaginateBounds.X;
                this.currentBounds.Y = format.PaginateBounds.Y;
                this.currentBounds.Height = format.PaginateBounds.Size.Height;
            }
            return pdfNewPage;
        }

        /// <summary>
        /// A PdfGridLayoutFormat is returned as is, any other format is wrapped in a new one, and
        /// null stays null.
        /// </summary>
        private PdfGridLayoutFormat ConvertFormat(PdfTextLayout format)
        {
            PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
            if (format != null && pdfGridLayoutFormat == null)
            {
                pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
            }
            return pdfGridLayoutFormat;
        }

        private PdfGridLayoutResult CreateResult()
        {
            // Height is the distance moved down on this page. Example: start Y 50 and current Y
            // 400 give a height of 350.
            return new PdfGridLayoutResult(this.currentPage, new RectangleF(this.startLocation, new SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y)));
        }

        /// <summary>
        /// Outcome of drawing one row: Finished starts false and Bounds starts empty.
        /// </summary>
        internal class RowState
        {
            private bool isFinished;

            private RectangleF layoutBounds;

            public bool Finished
            {
                get
                {
                    return this.isFinished;
                }
                set
                {
                    this.isFinished = value;
                }
            }

            public RectangleF Bounds
            {
                get
                {
                    return this.layoutBounds;
                }
                set
                {
                    this.layoutBounds = value;
                }
            }

            public RowState()
            {
                this.layoutBounds = default(RectangleF);
            }
        }
    }
}
