/*
 * Lays out a PdfGrid onto a canvas or a chain of section pages, row by row, and returns the area
 * used as a PdfGridLayoutResult. Layout sets up the shared state (current page, canvas, client
 * size, layoutBounds, pageOrigin) and splits the columns into ranges; LayoutOnPage then walks each
 * range, drawing headers and rows through DrawRow. DrawRow either draws the row with DrawCells or
 * DrawRowWithBreak, or reports that it did not fit, which makes LayoutOnPage move on with
 * AdvanceToNextPage. Begin and end page events can cancel the layout or change the bounds, and
 * with NextPage horizontal overflow the pages are put into a new order at the end.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

#endregion

internal partial class PdfGridLayouter : GridLayoutBase
{
#region Accessors

    /// <summary>
    /// The grid being laid out, taken by casting the result of fuq() to PdfGrid; it is null if that
    /// object is not a PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return this.fuq() as PdfGrid;
        }
    }

#endregion

#region Constructors

    internal PdfGridLayouter(PdfGrid grid) :
        base(grid)
    {
        // Each entry is an inclusive {first, last} pair of column indexes. Every range is laid out
        // in turn, so the list must be filled before LayoutOnPage runs.
        this.columnRanges = new List<int[]>();
    }

#endregion

#region Methods

    /// <summary>
    /// A zero-sized bounds gives a width of 0, and Layout then uses the canvas client width in its
    /// place.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutIn(canvas, bounds);
    }


    public void LayoutIn(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // Stored so that Layout can fall back to this canvas and its client size when the params
        // carry no page.
        this.canvas = canvas;
        this.fut(layoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        PdfGridLayoutResult result;
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        // The converted format is discarded here; LayoutOnPage converts it again.
        this.GetFormat(param.Format);
        this.currentPage = param.Page;
        // With a page, the page client size sets the bottom limit for rows; otherwise the stored
        // canvas sets it.
        this.clientSize = (this.currentPage != null) ? this.currentPage.GetClientSize() : this.canvas.ClientSize;
        this.canvas = (this.currentPage != null) ? this.currentPage.Canvas : this.canvas;
        this.layoutBounds = new RectangleF(param.Bounds.Location, this.canvas.ClientSize);
        // A positive bounds width limits the grid; zero or negative keeps the full canvas client
        // width.
        this.layoutBounds.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : this.layoutBounds.Width;
        this.pageOrigin = param.Bounds.Location;
        // Without horizontal overflow, every column shares one range, so the whole grid is laid
        // out in a single pass.
        if (!this.Grid.Style.AllowHorizontalOverflow)
        {
            this.Grid.caa(this.layoutBounds);
            this.columnRanges.Add(new int[] {0, this.Grid.Columns.Count - 1});
        }
        else
        {
            this.Grid.cag();
            this.CalculateColumnRanges();
        }
        result = this.LayoutOnPage(param);
        return result;
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = this.GetFormat(param.Format);
        PdfGridLayoutResult result = null;
        // Records the column range that was first drawn on each page. ReorderPages uses this to
        // regroup the pages when overflowing columns go to separate pages.
        Dictionary<PdfPageBase, int[]> pageColumns = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in this.columnRanges)
        {
            this.firstColumn = range[0];
            this.lastColumn = range[1];
            // Handlers may move the bounds or change the start row. A cancel stops all remaining
            // ranges, but the result and the end event still follow after the loop.
            if (this.RaiseBeforePageLayout(this.currentPage, ref this.layoutBounds, ref this.startRowIndex))
            {
                break;
            }
            foreach (PdfGridRow header in this.Grid.Headers)
            {
                this.DrawRow(header);
            }
            int rowNumber = 0, rowCount = this.Grid.Rows.Count;
            foreach (PdfGridRow row in this.Grid.Rows)
            {
                rowNumber++;
                float startY = this.layoutBounds.Y;
                if (this.currentPage != null && !pageColumns.ContainsKey(this.currentPage))
                {
                    pageColumns.Add(this.currentPage, range);
                }
                GridPageState state = this.DrawRow(row);
                // If DrawRow left Y unchanged, nothing of the row was placed on this page. The
                // retry loop then stops at once, and the block below moves the row to a new page.
                bool nothingDrawn = startY == this.layoutBounds.Y;
                // This runs only when laying out onto pages; a plain canvas has no next page, so
                // an unfinished row is simply left there.
                while (!state.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // When a child grid has moved past its starting page, each parent cell of the
                    // row is passed to cbb with a rectangle that has the page result's height.
                    // Each rectangle starts at the paginate location shifted by the bounds X, and
                    // widths add up from left to right.
                    if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF parentBounds = new RectangleF(format.PaginateBounds.Location,
                                                                 new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        for (int index = 0; index < row.Cells.Count; index++)
                        {
                            PdfGridCell cell = row.Cells[index];
                            // The larger of the cell and column widths is used, so a cell wider
                            // than its column still gets its full width.
                            float width = Math.Max(cell.Width, row.Grid.Columns[index].Width);
                            cell.cbb(ref this.canvas, new RectangleF(parentBounds.Location, new SizeF(width, parentBounds.Height)));
                            parentBounds.X += width;
                            // Skips the columns covered by a column span. For example, a span of 3
                            // at index 1 moves the next cell visited to index 4.
                            index += cell.ColumnSpan - 1;
                        }
                    }
                    PdfGridEndPageLayoutEventArgs endArgs = this.RaiseAfterPageLayout(pageResult);
                    if (endArgs.Cancel || nothingDrawn)
                    {
                        break;
                    }
                    // Without cross-page rows, the layout moves to a new page only if more rows
                    // follow, and then stops retrying this row.
                    if (!this.Grid.AllowCrossPages)
                    {
                        if (rowNumber < rowCount)
                        {
                            this.currentPage = this.AdvanceToNextPage(format);
                        }
                        break;
                    }
                    this.currentPage = this.AdvanceToNextPage(format);
                    state = this.DrawRow(row);
                }
                // Handles a row that did not start on the current page. The row moves to the next
                // page, the headers are drawn again there if RepeatHeader is set, and the row is
                // drawn once more.
                if (!state.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && nothingDrawn)
                {
                    if (!this.RaiseBeforePageLayout(this.currentPage, ref this.layoutBounds, ref this.startRowIndex))
                    {
                        // The old X is kept before AdvanceToNextPage resets layoutBounds, and is
                        // then added back so the grid keeps its horizontal offset on the new page.
                        this.pageOrigin.X = this.layoutBounds.X;
                        this.currentPage = this.AdvanceToNextPage(format);
                        this.pageOrigin.Y = this.layoutBounds.Y;
                        this.layoutBounds.X += this.pageOrigin.X;
                        if (this.Grid.RepeatHeader)
                        {
                            foreach (PdfGridRow header in this.Grid.Headers)
                            {
                                this.DrawRow(header);
                            }
                        }
                        this.DrawRow(row);
                    }
                }
                // A nested grid may end on a later page. Layout resumes below the point where it
                // ended, on that page and its canvas.
                if (row.NestedGridLayoutResult != null)
                {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.canvas = this.currentPage.Canvas;
                    this.pageOrigin = row.NestedGridLayoutResult.Bounds.Location;
                    this.layoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (param.Page != this.currentPage)
                    {
                        PdfSection section = this.currentPage.Section;
                        // Walks the pages from the one after the starting page up to the page
                        // where the nested grid ended, and passes each cell of the row to cbb with
                        // that page's canvas. On the last page the height is the nested grid's
                        // bottom; on earlier pages it is the full layout height.
                        int firstPage = section.ahxl(param.Page) + 1;
                        int lastPage = section.ahxl(this.currentPage);
                        for (int pageIndex = firstPage; pageIndex < lastPage + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = (pageIndex == lastPage)
                                ? row.NestedGridLayoutResult.Bounds.Bottom
                                : this.layoutBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int index = 0; index < row.Cells.Count; index++)
                            {
                                PdfGridCell cell = row.Cells[index];
                                float width = Math.Max(cell.Width, row.Grid.Columns[index].Width);
                                cell.cbb(ref pageCanvas, new RectangleF(location, new SizeF(width, height)));
                                location.X += width;
                                index += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Every column range except the last moves the layout to a fresh page, so each range
            // starts on its own page. IndexOf finds the range because the list holds array
            // references.
            if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1
                    && param.Page != null
                    && format.Layout != PdfLayoutType.OnePage)
            {
                this.currentPage = this.AdvanceToNextPage(format);
            }
        }
        result = this.GetLayoutResult();
        if (this.Grid.Style.AllowHorizontalOverflow
                && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.ReorderPages(pageColumns);
        }
        this.RaiseAfterPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes every recorded page from the document and hands the pages back to document.Pages.aph
    /// in a new order, stepping by pages per range. For example, with 4 pages and 2 ranges the step
    /// is 2, so the indexes go in as 0, 2, 1, 3. The IndexOf check stops a page from going in
    /// twice, and only PdfNewPage instances are handed back.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pageColumns)
    {
        PdfDocumentBase document = this.currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase removed in pageColumns.Keys)
        {
            removed.Section = null;
            pages.Add(removed);
            document.Pages.Remove(removed);
        }
        for (int start = 0; start < pageColumns.Count; start++)
        {
            int step = Math.Max(1, pageColumns.Count / this.columnRanges.Count);
            for (int index = start; index < pageColumns.Count; index += step)
            {
                PdfPageBase page = pages[index];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.aph(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Returns IsFinished false, with nothing drawn, when a row that fits on a page does not fit in
    /// the space left. A row taller than a whole page is still drawn. With cross pages it is split
    /// by DrawRowWithBreak; without them DrawCells draws it, but the result stays unfinished.
    /// </summary>
    private GridPageState DrawRow(PdfGridRow row)
    {
        GridPageState state = new GridPageState();
        float spanHeight = 0f;
        // When the row spans down over later rows and they do not all fit, a spanned cell is split
        // at the first row that would pass the page bottom. For example, a span of 4 starting at
        // row 10 that overflows at row 12 gives the start cell a span of 2. The cell in row 12
        // also gets a span of 2 and becomes a merge start with a copy of the value, style, format
        // and column span.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int index = rowIndex; index < rowIndex + maxSpan; index++)
            {
                spanHeight += this.Grid.Rows[index].Height;
            }
            if (spanHeight > this.layoutBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int cellSpan = cell.RowSpan;
                    float cellHeight = 0f;
                    for (int splitIndex = rowIndex; splitIndex < rowIndex + cellSpan; splitIndex++)
                    {
                        cellHeight += this.Grid.Rows[splitIndex].Height;
                        if (this.layoutBounds.Y + cellHeight > this.clientSize.Height)
                        {
                            for (int i = 0; i < this.Grid.Rows[rowIndex].Cells.Count; i++)
                            {
                                if (this.Grid.Rows[rowIndex].Cells[i].RowSpan != cellSpan)
                                {
                                    continue;
                                }
                                int span = splitIndex - rowIndex;
                                PdfGridCell startCell = this.Grid.Rows[rowIndex].Cells[i];
                                PdfGridCell splitCell = this.Grid.Rows[splitIndex].Cells[i];
                                // A split at the start row itself would leave a span of 0, so the
                                // start cell keeps at least 1.
                                startCell.RowSpan = (span == 0) ? 1 : span;
                                splitCell.RowSpan = cellSpan - span;
                                splitCell.StringFormat = startCell.StringFormat;
                                splitCell.Style = startCell.Style;
                                splitCell.ColumnSpan = startCell.ColumnSpan;
                                splitCell.Value = startCell.Value;
                                this.Grid.Rows[splitIndex - 1].RowSpanExists = false;
                                splitCell.IsRowMergeContinue = false;
                                splitCell.IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                }
            }
        }
        // A row already partly drawn on an earlier page continues with only its remaining break
        // height.
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        if (height > this.clientSize.Height)
        {
            if (this.Grid.AllowCrossPages)
            {
                state.IsFinished = true;
                this.DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.IsFinished = false;
                this.DrawCells(ref state, row, height);
            }
        }
        else if (this.layoutBounds.Y + height > this.clientSize.Height
                || this.layoutBounds.Y + spanHeight > this.clientSize.Height)
        {
            state.IsFinished = false;
        }
        else
        {
            state.IsFinished = true;
            this.DrawCells(ref state, row, height);
        }
        return state;
    }

    /// <summary>
    /// Draws the part of an oversized row that fits and stores the rest in RowBreakHeight for the
    /// next call. For example, Y = 100, height = 900 and a client height of 800 leave 200 for the
    /// next page. A row that was already continuing uses the full client height for its cells.
    /// </summary>
    private void DrawRowWithBreak(ref GridPageState state, PdfGridRow row, float height)
    {
        PointF location = this.layoutBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        this.pendingBreakHeight = (row.RowBreakHeight > 0f) ? this.clientSize.Height : 0f;
        row.RowBreakHeight = this.layoutBounds.Y + height - this.clientSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.cbq();
            // A cell whose cbq() height matches the row height and holds a nested PdfGrid sets no
            // break height, so the row is not continued again.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = this.layoutBounds.Y + height - this.clientSize.Height;
                }
            }
        }
        for (int column = this.firstColumn; column <= this.lastColumn; column++)
        {
            // A span that would run past the last column of the current range is treated as
            // overflow, and the columns it covers are not marked as merge continuations.
            bool isOverflow = row.Cells[column].ColumnSpan + column > this.lastColumn + 1
                              && row.Cells[column].ColumnSpan > 1;
            if (!isOverflow)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                {
                    row.Cells[column + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(this.Grid.Columns[column].Width,
                                   (this.pendingBreakHeight > 0f) ? this.pendingBreakHeight : this.clientSize.Height);
            // The column's format is applied only when it differs from the defaults and the cell
            // still has the default format, so a format set on the cell wins.
            if (!this.IsDefaultFormat(this.Grid.Columns[column].Format) && this.IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = this.Grid.Columns[column].Format;
            }
            PdfStringLayoutResult result = row.Cells[column].cbc(this.canvas, new RectangleF(location, size), isOverflow);
            // If the row continues on the next page, the cell is marked unfinished and keeps any
            // remainder text, or an empty string when there is none.
            if (row.RowBreakHeight > 0f && result != null)
            {
                row.Cells[column].FinishedDrawingCell = false;
                row.Cells[column].RemainingString = result.Remainder == null ? string.Empty : result.Remainder;
            }
            // Once any cell is unfinished, IsFinished stays false for the rest of the row.
            state.IsFinished = !state.IsFinished ? state.IsFinished : row.Cells[column].FinishedDrawingCell;
            location.X += this.Grid.Columns[column].Width;
        }
        this.layoutBounds.Y += (this.pendingBreakHeight > 0f) ? this.pendingBreakHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws each cell of the current column range side by side, then moves Y down by the row
    /// height. GetRowHeight raises that height if leftover text needs more room.
    /// </summary>
    private void DrawCells(ref GridPageState state, PdfGridRow row, float height)
    {
        PointF location = this.layoutBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        height = this.GetRowHeight(row, height);
        for (int column = this.firstColumn; column <= this.lastColumn; column++)
        {
            bool isOverflow = column > this.lastColumn + 1 && row.Cells[column].ColumnSpan > 1;
            if (!isOverflow)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                {
                    row.Cells[column + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(this.Grid.Columns[column].Width, height);
            if (!this.IsDefaultFormat(this.Grid.Columns[column].Format) && this.IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = this.Grid.Columns[column].Format;
            }
            // With horizontal overflow, a cell whose span reaches past this range records the last
            // column. Any text returned in the cbc result's ajvb is then copied, with the same
            // format and style, into the first cell of the next range.
            if (row.Grid.Style.AllowHorizontalOverflow
                    && row.Cells[column].ColumnSpan > this.lastColumn
                    && this.lastColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.lastColumn;
            }
            PdfStringLayoutResult result = row.Cells[column].cbc(this.canvas, new RectangleF(location, size), isOverflow);
            if (row.Grid.Style.AllowHorizontalOverflow
                    && row.RowOverflowIndex > 0
                    && row.Cells[column].ColumnSpan > this.lastColumn
                    && result != null
                    && result.ajvb != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = result.ajvb;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[column].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[column].Style;
            }
            location.X += this.Grid.Columns[column].Width;
        }
        this.layoutBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Only cells with leftover text from a page break count, and the cbq() heights can only raise
    /// the given height, never lower it.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int column = this.firstColumn; column <= this.lastColumn; column++)
        {
            if (string.IsNullOrEmpty(row.Cells[column].RemainingString))
            {
                continue;
            }
            maxHeight = Math.Max(maxHeight, row.Cells[column].cbq());
        }
        return Math.Max(height, maxHeight);
    }

    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        // The event is built and raised only when RaiseBeginPageLayout is set. Otherwise the
        // bounds and start row stay unchanged and the result is false.
        if (this.fuq().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            this.fuq().bqm(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The args are always returned, even when no event is raised, so callers can read Cancel
    /// without checking the flag.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseAfterPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (this.fuq().RaiseEndPageLayout)
        {
            this.fuq().bqm(args);
        }
        return args;
    }

    /// <summary>
    /// Compares the format field by field with a newly built PdfStringFormat, so any one changed
    /// setting makes it non-default.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaults = new PdfStringFormat();
        return (format.Alignment == defaults.Alignment
                && format.CharacterSpacing == defaults.CharacterSpacing
                && format.ClipPath == defaults.ClipPath
                && format.FirstLineIndent == defaults.FirstLineIndent
                && format.HorizontalScalingFactor == defaults.HorizontalScalingFactor
                && format.LineAlignment == defaults.LineAlignment
                && format.LineLimit == defaults.LineLimit
                && format.LineSpacing == defaults.LineSpacing
                && format.MeasureTrailingSpaces == defaults.MeasureTrailingSpaces
                && format.NoClip == defaults.NoClip
                && format.ParagraphIndent == defaults.ParagraphIndent
                && format.RightToLeft == defaults.RightToLeft
                && format.SubSuperScript == defaults.SubSuperScript
                && format.WordSpacing == defaults.WordSpacing
                && format.WordWrap == defaults.WordWrap);
    }

    /// <summary>
    /// Splits the columns into ranges that each fit within the layout width, keeping at least as
    /// many columns per range as the inner loop allows. For example, four 100-wide columns in a
    /// width of 250 give {0, 1} and {2, 3}. The final range always runs to the last column.
    /// </summary>
    private void CalculateColumnRanges()
    {
        int start = 0, end = 0;
        float width = 0f, maxWidth = this.layoutBounds.Width;
        for (int index = 0; index < this.Grid.Columns.Count; index++)
        {
            width += this.Grid.Columns[index].Width;
            if (width > maxWidth)
            {
                float rangeWidth = 0f;
                for (int column = start; column <= index; column++)
                {
                    rangeWidth += this.Grid.Columns[column].Width;
                    if (rangeWidth > maxWidth)
                    {
                        break;
                    }
                    end = column;
                }
                this.columnRanges.Add(new int[] {start, end});
                start = end + 1;
                width = 0f;
            }
        }
        this.columnRanges.Add(new int[] {start, this.Grid.Columns.Count - 1});
    }

    /// <summary>
    /// Uses the next page in the section if there is one, and otherwise takes the page returned by
    /// section.ahxq(). It then resets layoutBounds to that page's client area at the origin. A
    /// non-empty PaginateBounds replaces X, Y and height but keeps the page's client width.
    /// </summary>
    public PdfNewPage AdvanceToNextPage(PdfTextLayout format)
    {
        PdfSection section = this.currentPage.Section;
        PdfNewPage page = null;
        int index = section.ahxl(this.currentPage);
        if (index != section.Count - 1)
        {
            page = section[index + 1];
        }
        else
        {
            page = section.ahxq();
        }
        this.canvas = page.Canvas;
        this.layoutBounds = new RectangleF(PointF.Empty, page.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.layoutBounds.X = format.PaginateBounds.X;
            this.layoutBounds.Y = format.PaginateBounds.Y;
            this.layoutBounds.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }
#endregion

#region Helpers

    /// <summary>
    /// Returns a grid format as it is and wraps any other format in a new PdfGridLayoutFormat. Null
    /// stays null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    /// <summary>
    /// The height is the distance Y has moved since pageOrigin. For example, an origin Y of 50 with
    /// layoutBounds.Y at 300 gives a height of 250.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(this.pageOrigin, new SizeF(this.layoutBounds.Width,
                                                                      this.layoutBounds.Y - this.pageOrigin.Y));
        return new PdfGridLayoutResult(this.currentPage, bounds);
    }

#endregion

#region Nested type: GridPageState

    /// <summary>
    /// Carries the outcome of one DrawRow call: whether the row was completed, and the rectangle
    /// from where the row started.
    /// </summary>
    internal class GridPageState
    {
        private bool isFinished;
        private RectangleF bounds;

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

        public RectangleF Bounds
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

#endregion
}
