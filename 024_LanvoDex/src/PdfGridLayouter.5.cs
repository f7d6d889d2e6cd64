/*
 * Lays a grid of header and body rows out onto a canvas or across PDF pages, starting at a point
 * or inside given bounds. LayoutIn stores the canvas and passes the bounds on through jli, and the
 * Layout override captures the page, page size and drawing area, then splits the columns into one
 * or more ranges. LayoutOnPage draws the headers and then the rows for each range; DrawRow decides
 * whether a row fits and delegates to DrawRowCells or DrawBrokenRow, and when a row does not fit
 * GetNextPage moves to the following page before the row is drawn again. The fields canvas,
 * currentPage, currentPageSize and currentBounds are shared mutable state: currentBounds.Y is the
 * running pen position that every drawn row advances. When horizontal overflow goes to the next
 * page, RearrangePages reorders the produced pages at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class PdfGridLayouter : LayoutBase
{
    /// <summary>
    /// Replaced by the page's canvas in Layout when a page is given, and by the next page's canvas
    /// in GetNextPage.
    /// </summary>
    private LanvoDex.Graphics.PdfCanvas canvas;

    private LanvoDex.PdfPageBase currentPage;

    /// <summary>
    /// Client size of the current page, or of the canvas when there is no page; rows are tested
    /// against its Height to decide whether they fit.
    /// </summary>
    private System.Drawing.SizeF currentPageSize;

    /// <summary>
    /// Current drawing area; its Y is the pen position, which DrawRowCells and DrawBrokenRow move
    /// down by each row they draw.
    /// </summary>
    private System.Drawing.RectangleF currentBounds;

    /// <summary>
    /// Each entry is an inclusive pair of first and last column index, and each pair is laid out as
    /// a separate pass over all rows.
    /// </summary>
    private List<int[]> columnRanges;

    /// <summary>
    /// Inclusive start and end of the column range being drawn; set for each range in LayoutOnPage
    /// and read by the cell-drawing methods.
    /// </summary>
    private int cellStartIndex;

    private int cellEndIndex;

    /// <summary>
    /// Passed by reference to the begin-page event so a handler can change it; the shown code reads
    /// it nowhere else.
    /// </summary>
    private int startRowIndex;

    /// <summary>
    /// Top-left corner of the area laid out on the current page; GetLayoutResult measures the
    /// result height from its Y.
    /// </summary>
    private System.Drawing.PointF startLocation;

    /// <summary>
    /// Set by DrawBrokenRow to the page height when the row was already broken on an earlier page,
    /// otherwise 0.
    /// </summary>
    private float rowBreakHeight;

    internal LanvoDex.Grid.PdfGrid Grid
    {
        // Returns the element from jlf as a grid, or null when it is of another type.
        get
        {
            return this.jlf() as LanvoDex.Grid.PdfGrid;
        }
    }

    internal PdfGridLayouter(LanvoDex.Grid.PdfGrid grid)
        : base(grid)
    {
        // Starts empty; Layout adds the ranges to it.
        this.columnRanges = new List<int[]>();
    }

    public void LayoutAt(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
    {
        // A zero size makes Layout take the canvas width, because only a positive bounds width
        // replaces it.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutIn(canvas, bounds);
    }

    public void LayoutIn(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        // The canvas must be stored before Layout runs, which falls back to it when no page is
        // given.
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        this.canvas = canvas;
        this.jli(layoutParams);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        this.currentPage = param.Page;
        // With no page, the stored canvas supplies both the size and the drawing surface.
        this.currentPageSize = ((this.currentPage != null) ? this.currentPage.GetClientSize() : this.canvas.ClientSize);
        this.canvas = ((this.currentPage != null) ? this.currentPage.Canvas : this.canvas);
        // Location comes from the bounds but the size from the canvas, so the height is always the
        // canvas height; for example bounds (10,20,0,0) on a 500 by 700 canvas give
        // (10,20,500,700).
        this.currentBounds = new System.Drawing.RectangleF(param.Bounds.Location, this.canvas.ClientSize);
        this.currentBounds.Width = ((param.Bounds.Width > 0f) ? param.Bounds.Width : this.currentBounds.Width);
        this.startLocation = param.Bounds.Location;
        // With horizontal overflow, fvs is called and the columns are split into ranges that fit
        // the width; otherwise fvm receives the bounds and all columns form the single range 0 to
        // Count-1.
        if (this.Grid.Style.AllowHorizontalOverflow)
        {
            this.Grid.fvs();
            this.DetermineColumnRanges();
        }
        else
        {
            this.Grid.fvm(this.currentBounds);
            this.columnRanges.Add(new int[]
            {
                0,
                this.Grid.Columns.Count - 1
            });
        }
        LanvoDex.Grid.PdfGridLayoutResult result = this.LayoutOnPage(param);
        return result;
    }

    private LanvoDex.Grid.PdfGridLayoutResult LayoutOnPage(LanvoDex.Graphics.PdfLayoutParams param)
    {
        // A null format stays null, so param.Format is expected whenever the paths that read
        // format are reached.
        LanvoDex.Grid.PdfGridLayoutFormat format = this.GetFormat(param.Format);
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
        // Records the first column range drawn on each page; a page is added only once, so later
        // ranges on the same page are not stored. RearrangePages uses it.
        Dictionary<LanvoDex.PdfPageBase, int[]> dictionary = new Dictionary<LanvoDex.PdfPageBase, int[]>();
        foreach (int[] range in this.columnRanges)
        {
            this.cellStartIndex = range[0];
            this.cellEndIndex = range[1];
            // A cancel from the begin-page event stops the remaining ranges as well; the handler
            // may also move the bounds and change the start row.
            if (this.RaiseBeforePageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
            {
                break;
            }
            // Headers are drawn at the top of each column range, not just the first.
            foreach (LanvoDex.Grid.PdfGridRow header in this.Grid.Headers)
            {
                this.DrawRow(header);
            }
            int rowIndex = 0;
            int rowCount = this.Grid.Rows.Count;
            foreach (LanvoDex.Grid.PdfGridRow row in this.Grid.Rows)
            {
                // Counts from 1, so rowIndex < rowCount means more rows follow this one.
                rowIndex++;
                float startY = this.currentBounds.Y;
                if (this.currentPage != null && !dictionary.ContainsKey(this.currentPage))
                {
                    dictionary.Add(this.currentPage, range);
                }
                RowLayoutState state = this.DrawRow(row);
                // True when DrawRow drew nothing, which happens when the row did not fit below the
                // pen and Y was left unchanged.
                bool rowNotStarted = startY == this.currentBounds.Y;
                // Only page layout paginates; on a bare canvas an unfinished row is simply left as
                // is.
                while (!state.IsFinished && param.Page != null)
                {
                    LanvoDex.Grid.PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // For a child grid inside a parent cell that has moved past its starting page,
                    // each cell of the row is drawn again by fws at the paginate location and the
                    // height of the current result. Widths take the larger of cell and column
                    // width, and a spanned cell skips its covered cells: a cell at index 0 with
                    // ColumnSpan 3 moves cellIndex to 3.
                    if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        int cellIndex = 0;
                        while (cellIndex < row.Cells.Count)
                        {
                            LanvoDex.Grid.PdfGridCell pdfGridCell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(pdfGridCell.Width, row.Grid.Columns[cellIndex].Width);
                            pdfGridCell.fws(ref this.canvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += (pdfGridCell.ColumnSpan - 1);
                            cellIndex++;
                        }
                    }
                    pdfGridEndPageLayoutEventArgs = this.RaisePageLayouted(pageResult);
                    // A row that could not start is handed to the block below, which moves it
                    // whole to a new page.
                    if (pdfGridEndPageLayoutEventArgs.Cancel || rowNotStarted)
                    {
                        break;
                    }
                    // Without cross-page rows, a new page is fetched only if more rows follow, and
                    // the loop ends without redrawing this row.
                    if (!this.Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.currentPage = this.GetNextPage(format);
                        }
                        break;
                    }
                    // With cross-page rows, each pass draws the next slice of the row on a fresh
                    // page until DrawRow reports it finished.
                    this.currentPage = this.GetNextPage(format);
                    state = this.DrawRow(row);
                }
                // A row that did not start on this page is moved whole to the next page, except in
                // one-page layout, with headers repeated there if requested.
                if (!state.IsFinished && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && rowNotStarted)
                {
                    // GetNextPage resets the bounds, so the current X is saved and added back to
                    // keep the horizontal offset; with X 30 and paginate X 0 the new X is again
                    // 30.
                    this.startLocation.X = this.currentBounds.X;
                    this.currentPage = this.GetNextPage(format);
                    this.RaiseBeforePageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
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
                // A nested grid in the row reports the page and bottom where it ended, and layout
                // continues from there.
                if (row.NestedGridLayoutResult != null)
                {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.canvas = this.currentPage.Canvas;
                    this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // When the nested grid ended on a later page, the row's cells are redrawn on
                    // every page after the starting one up to that page; each uses the full bounds
                    // height except the last, which stops at the nested grid's bottom. The value
                    // from cyf is used as the page's index in the section.
                    if (param.Page != this.currentPage)
                    {
                        LanvoDex.PdfSection section = this.currentPage.Section;
                        int firstPageIndex = section.cyf(param.Page) + 1;
                        int lastPageIndex = section.cyf(this.currentPage);
                        int j = firstPageIndex;
                        while (j < lastPageIndex + 1)
                        {
                            LanvoDex.Graphics.PdfCanvas pageCanvas = section[j].Canvas;
                            System.Drawing.PointF location = format.PaginateBounds.Location;
                            float cellHeight = (j == lastPageIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            int cellIndex = 0;
                            while (cellIndex < row.Cells.Count)
                            {
                                LanvoDex.Grid.PdfGridCell pdfGridCell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(pdfGridCell.Width, row.Grid.Columns[cellIndex].Width);
                                pdfGridCell.fws(ref pageCanvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(cellWidth, cellHeight)));
                                location.X += cellWidth;
                                cellIndex += (pdfGridCell.ColumnSpan - 1);
                                cellIndex++;
                            }
                            j++;
                        }
                    }
                }
            }
            // Between column ranges, but not after the last, a new page is taken so each range
            // starts on its own page.
            if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
            {
                this.currentPage = this.GetNextPage(format);
            }
        }
        LanvoDex.Grid.PdfGridLayoutResult pdfGridLayoutResult = this.GetLayoutResult();
        // Page reordering applies only when overflow columns go to the next page.
        if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)
        {
            this.RearrangePages(dictionary);
        }
        // The final end-page event carries the whole result; its Cancel is not read.
        this.RaisePageLayouted(pdfGridLayoutResult);
        return pdfGridLayoutResult;
    }

    /// <summary>
    /// Removes every recorded page from the document, then adds them back interleaved by a stride
    /// of pages per range, at least 1. With 6 pages and 2 ranges the stride is 3 and the order
    /// becomes 0,3,1,4,2,5, so each page of later columns follows the page of the first columns for
    /// the same rows. Pages already re-added, or that are not PdfNewPage, are skipped.
    /// </summary>
    private void RearrangePages(Dictionary<LanvoDex.PdfPageBase, int[]> layoutedPages)
    {
        LanvoDex.PdfDocumentBase document = this.currentPage.Document;
        List<LanvoDex.PdfPageBase> list = new List<LanvoDex.PdfPageBase>();
        foreach (LanvoDex.PdfPageBase page in layoutedPages.Keys)
        {
            page.Section = null;
            list.Add(page);
            document.Pages.Remove(page);
        }
        for (int i = 0; i < layoutedPages.Count; i++)
        {
            int step = Math.Max(1, layoutedPages.Count / this.columnRanges.Count);
            for (int j = i; j < layoutedPages.Count; j += step)
            {
                LanvoDex.PdfPageBase page = list[j];
                if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage)
                {
                    document.Pages.Add(page as LanvoDex.PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Returns whether the row was completely drawn; when it does not fit, nothing is drawn and Y
    /// is left unchanged.
    /// </summary>
    private RowLayoutState DrawRow(LanvoDex.Grid.PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;
        // Sums the heights of the rows covered by the tallest row span starting here; each covered
        // row index must exist in Rows.
        if (row.RowSpanExists)
        {
            int maxRowSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxRowSpan; i++)
            {
                spanHeight += this.Grid.Rows[i].Height;
            }
            // When the spanned block is taller than the area, each span is cut where it crosses
            // the page bottom. For example a span of 4 at row 2 with rows 50 high and Y 600 on a
            // 700 page passes the bottom at row 4: the first cell keeps span 2, and the cell in
            // row 4 becomes a merge start with span 2 and the same value, format, style and column
            // span.
            if (spanHeight > this.currentBounds.Height)
            {
                spanHeight = 0f;
                foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + rowSpan; i++)
                    {
                        spanHeight += this.Grid.Rows[i].Height;
                        if (this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
                        {
                            for (int j = 0; j < this.Grid.Rows[rowIndex].Cells.Count; j++)
                            {
                                if (this.Grid.Rows[rowIndex].Cells[j].RowSpan != rowSpan)
                                {
                                    continue;
                                }
                                int spanOnPage = i - rowIndex;
                                LanvoDex.Grid.PdfGridCell firstCell = this.Grid.Rows[rowIndex].Cells[j];
                                LanvoDex.Grid.PdfGridCell nextCell = this.Grid.Rows[i].Cells[j];
                                // A cut at the first row still leaves the first cell a span of 1.
                                firstCell.RowSpan = (spanOnPage == 0) ? 1 : spanOnPage;
                                nextCell.RowSpan = rowSpan - spanOnPage;
                                nextCell.StringFormat = firstCell.StringFormat;
                                nextCell.Style = firstCell.Style;
                                nextCell.ColumnSpan = firstCell.ColumnSpan;
                                nextCell.Value = firstCell.Value;
                                this.Grid.Rows[i - 1].RowSpanExists = false;
                                nextCell.IsRowMergeContinue = false;
                                nextCell.IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    spanHeight = 0f;
                }
            }
        }
        // A row broken on an earlier page uses its remaining height instead of its full height.
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is drawn at full height and reported unfinished when
        // cross-page rows are off; when they are on, only one slice is drawn and the state starts
        // finished so DrawBrokenRow can clear it.
        if (height > this.currentPageSize.Height)
        {
            if (!this.Grid.AllowCrossPages)
            {
                state.IsFinished = false;
                this.DrawRowCells(ref state, row, height);
            }
            else
            {
                state.IsFinished = true;
                this.DrawBrokenRow(ref state, row, height);
            }
        }
        else if (this.currentBounds.Y + height > this.currentPageSize.Height || this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
        {
            state.IsFinished = false;
        }
        else
        {
            state.IsFinished = true;
            this.DrawRowCells(ref state, row, height);
        }
        return state;
    }

    /// <summary>
    /// Draws the slice of a row that fits on the current page and keeps what is left in
    /// row.RowBreakHeight for the next call.
    /// </summary>
    private void DrawBrokenRow(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
    {
        System.Drawing.PointF location = this.currentBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.rowBreakHeight = (row.RowBreakHeight > 0f) ? this.currentPageSize.Height : 0f;
        // The overflow below the page bottom; Y 100, height 900 and page height 700 leave 300 for
        // the next page.
        row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
        // For a cell whose fxh equals the row height, a nested-grid value resets the remainder to
        // 0; the last matching cell decides.
        foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fxh();
            if (cellHeight == height)
            {
                if (cell.Value is LanvoDex.Grid.PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
                }
            }
        }
        int i = this.cellStartIndex;
        while (i <= this.cellEndIndex)
        {
            // A span reaching past the range end counts as exceeding: range end 4 with a span of 3
            // at index 3 gives 6 > 5. Otherwise the covered cells are flagged as merge
            // continuations.
            bool spanExceeds = (row.Cells[i].ColumnSpan + i <= this.cellEndIndex + 1) ? false : row.Cells[i].ColumnSpan > 1;
            if (!spanExceeds)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            // The slice height is the page height in both branches.
            System.Drawing.SizeF size = new System.Drawing.SizeF(this.Grid.Columns[i].Width, (this.rowBreakHeight > 0f) ? this.rowBreakHeight : this.currentPageSize.Height);
            // The column's format is applied only when the column sets a non-default format and
            // the cell still has the default.
            if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
            }
            LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[i].fwt(this.canvas, new System.Drawing.RectangleF(location, size), spanExceeds);
            // While a remainder is pending, the cell is marked unfinished and its unused text
            // stored, with an empty string for a null remainder, so GetRemainingHeight sees it.
            if (row.RowBreakHeight > 0f && layoutResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
            }
            // The row is finished only if every cell in the range finished.
            state.IsFinished = state.IsFinished && row.Cells[i].FinishedDrawingCell;
            location.X += this.Grid.Columns[i].Width;
            i++;
        }
        // The first slice advances Y by the row height; a continued slice advances it by the page
        // height.
        this.currentBounds.Y += (this.rowBreakHeight > 0f) ? this.rowBreakHeight : height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws the cells of the current column range at one common height and moves Y down by that
    /// height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
    {
        System.Drawing.PointF location = this.currentBounds.Location;
        state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        // Raises the height to fit text left over from a previous page.
        height = this.GetRemainingHeight(row, height);
        int i = this.cellStartIndex;
        while (i <= this.cellEndIndex)
        {
            bool spanExceeds = (i <= this.cellEndIndex + 1) ? false : row.Cells[i].ColumnSpan > 1;
            if (!spanExceeds)
            {
                // Each index covered by the span must exist in row.Cells.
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
            // When a cell's span reaches past the range end and more columns follow, the range end
            // is recorded so the overflow text can move to the next range.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.cellEndIndex && this.cellEndIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.cellEndIndex;
            }
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = row.Cells[i].fwt(this.canvas, new System.Drawing.RectangleF(location, size), spanExceeds);
            // The layout result's cbt value, with the cell's format and style, goes into the first
            // cell after the range, to be drawn when that range is laid out.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.cellEndIndex && pdfStringLayoutResult != null && pdfStringLayoutResult.cbt != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = pdfStringLayoutResult.cbt;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += this.Grid.Columns[i].Width;
            i++;
        }
        this.currentBounds.Y += height;
        state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the fxh height of any cell in the range that
    /// still has remaining text; height 20 with such cells at 35 and 28 gives 35.
    /// </summary>
    private float GetRemainingHeight(LanvoDex.Grid.PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        int i = this.cellStartIndex;
        while (i <= this.cellEndIndex)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[i].fxh());
            }
            i++;
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Raises the begin-page event only when the element enables it; the handler's bounds and start
    /// row are copied back, and its Cancel is returned. Otherwise the references are untouched and
    /// false is returned.
    /// </summary>
    private bool RaiseBeforePageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow)
    {
        bool result = false;
        if (this.jlf().RaiseBeginPageLayout)
        {
            LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            this.jlf().biu(pdfGridBeginPageLayoutEventArgs);
            result = pdfGridBeginPageLayoutEventArgs.Cancel;
            bounds = pdfGridBeginPageLayoutEventArgs.Bounds;
            startRow = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
        }
        return result;
    }

    private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaisePageLayouted(LanvoDex.Graphics.PdfLayoutResult result)
    {
        // The arguments are created even when no event is raised, so callers can always read
        // Cancel.
        LanvoDex.Grid.PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
        if (this.jlf().RaiseEndPageLayout)
        {
            this.jlf().biu(pdfGridEndPageLayoutEventArgs);
        }
        return pdfGridEndPageLayoutEventArgs;
    }

    /// <summary>
    /// True only when every listed property, and WordWrap, matches a newly constructed
    /// PdfStringFormat.
    /// </summary>
    private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
    {
        LanvoDex.Graphics.PdfStringFormat pdfStringFormat = new LanvoDex.Graphics.PdfStringFormat();
        if (format.Alignment != pdfStringFormat.Alignment
            || format.CharacterSpacing != pdfStringFormat.CharacterSpacing
            || format.ClipPath != pdfStringFormat.ClipPath
            || format.FirstLineIndent != pdfStringFormat.FirstLineIndent
            || format.HorizontalScalingFactor != pdfStringFormat.HorizontalScalingFactor
            || format.LineAlignment != pdfStringFormat.LineAlignment
            || format.LineLimit != pdfStringFormat.LineLimit
            || format.LineSpacing != pdfStringFormat.LineSpacing
            || format.MeasureTrailingSpaces != pdfStringFormat.MeasureTrailingSpaces
            || format.NoClip != pdfStringFormat.NoClip
            || format.ParagraphIndent != pdfStringFormat.ParagraphIndent
            || format.RightToLeft != pdfStringFormat.RightToLeft
            || format.SubSuperScript != pdfStringFormat.SubSuperScript
            || format.WordSpacing != pdfStringFormat.WordSpacing)
        {
            return false;
        }
        return format.WordWrap == pdfStringFormat.WordWrap;
    }

    /// <summary>
    /// Greedy split: when the running total passes the width, the columns from the range start that
    /// still fit form a range. With width 100 and columns 40,40,40,30, column 2 makes 120, so 0 to
    /// 1 becomes a range, the total is reset, and the final range is 2 to 3.
    /// </summary>
    private void DetermineColumnRanges()
    {
        int startIndex = 0;
        int endIndex = 0;
        float totalWidth = 0f;
        float width = this.currentBounds.Width;
        int i = 0;
        while (i < this.Grid.Columns.Count)
        {
            totalWidth += this.Grid.Columns[i].Width;
            if (totalWidth > width)
            {
                float rangeWidth = 0f;
                int j = startIndex;
                while (j <= i)
                {
                    rangeWidth += this.Grid.Columns[j].Width;
                    if (rangeWidth > width)
                    {
                        break;
                    }
                    endIndex = j;
                    j++;
                }
                this.columnRanges.Add(new int[]
                {
                    startIndex,
                    endIndex
                });
                startIndex = endIndex + 1;
                totalWidth = 0f;
            }
            i++;
        }
        // The last range always runs to the final column.
        this.columnRanges.Add(new int[]
        {
            startIndex,
            this.Grid.Columns.Count - 1
        });
    }

    /// <summary>
    /// Moves to the next page in the current page's section, appending one when the current page is
    /// last, and resets size, canvas and bounds for it. Bounds start at the origin with the client
    /// size; non-empty paginate bounds replace X, Y and height but keep the client width.
    /// </summary>
    public LanvoDex.PdfNewPage GetNextPage(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.PdfSection section = this.currentPage.Section;
        LanvoDex.PdfNewPage result = null;
        int index = section.cyf(this.currentPage);
        if (index != section.Count - 1)
        {
            result = section[index + 1];
        }
        else
        {
            result = section.Add();
        }
        System.Drawing.SizeF size;
        if (result != null)
        {
            size = result.GetClientSize();
        }
        else
        {
            size = this.canvas.ClientSize;
        }
        this.currentPageSize = size;
        this.canvas = result.Canvas;
        this.currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, result.GetClientSize());
        if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
        {
            this.currentBounds.X = format.PaginateBounds.X;
            this.currentBounds.Y = format.PaginateBounds.Y;
            this.currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return result;
    }

    private LanvoDex.Grid.PdfGridLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout format)
    {
        // A grid layout format is returned as it is, another format is wrapped, and null stays
        // null.
        LanvoDex.Grid.PdfGridLayoutFormat pdfGridLayoutFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
        if (format != null && pdfGridLayoutFormat == null)
        {
            pdfGridLayoutFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
        }
        return pdfGridLayoutFormat;
    }

    private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult()
    {
        // Height runs from the start location down to the pen; start Y 50 and pen Y 400 give 350,
        // with the current bounds width.
        System.Drawing.SizeF size = new System.Drawing.SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y);
        return new LanvoDex.Grid.PdfGridLayoutResult(this.currentPage, new System.Drawing.RectangleF(this.startLocation, size));
    }

    /// <summary>
    /// Result of drawing one row: IsFinished false tells LayoutOnPage the row needs another page,
    /// and it stays false until set.
    /// </summary>
    internal class RowLayoutState
    {
        private bool isFinished;

        private System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();

        public bool IsFinished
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
    }
}
