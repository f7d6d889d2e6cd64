/*
 * Lays out a PdfGrid's header and body rows onto a canvas or a sequence of pages, moving to new
 * pages when rows do not fit and, when horizontal overflow is enabled, splitting the columns into
 * ranges that are each laid out in turn. Draw stores the canvas and bounds, LayoutGrid sets up the
 * page, size, bounds and column ranges, and LayoutOnPage walks every range and row, calling
 * LayoutRow, which either skips a row that does not fit or draws it through LayoutCells or
 * LayoutCrossPageRow. The methods share mutable state: currentPage, canvas, pageSize,
 * currentBounds (whose Y is the vertical cursor), continuationLocation and the active column
 * range. AddPage moves that state to the next page, and LayoutGrid must fill columnRanges before
 * LayoutOnPage reads it.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using System.Drawing;

internal partial class PdfGridLayouter : BaseLayouter
{
    /// <summary>
    /// Null when the object ggu returns is not a PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return ggu() as PdfGrid;
        }
    }

    internal PdfGridLayouter(PdfGrid grid)
        : base(grid)
    {
        // Each entry is an inclusive pair of first and last column indexes that are laid out
        // together.
        columnRanges = new List<int[]>();
    }

    public void Draw(PdfCanvas canvas, PointF location)
    {
        // The empty size gives a bounds width of zero, so LayoutGrid falls back on the canvas
        // client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.Draw(canvas, bounds);
    }

    public void Draw(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        PdfLayoutParams parent1 = new PdfLayoutParams();
        parent1.Bounds = bounds;
        // LayoutGrid draws onto this field when the layout parameters carry no page.
        this.canvas = canvas;
        this.ggx(parent1);
    }

    protected override PdfLayoutResult LayoutGrid(PdfLayoutParams parameters)
    {
        if (parameters == null)
        {
            throw new ArgumentNullException("parameters");
        }

        GetLayoutFormat(parameters.Format);
        currentPage = parameters.Page;
        // The page client size bounds every fit test below, and without a page the canvas client
        // size stands in for it.
        pageSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
        canvas = currentPage != null ? currentPage.Canvas : canvas;
        // The height always comes from the canvas client size, while the width is the given bounds
        // width when that is positive and the client width otherwise.
        this.currentBounds = new RectangleF(parameters.Bounds.Location, canvas.ClientSize);
        currentBounds.Width = parameters.Bounds.Width > 0 ? parameters.Bounds.Width : currentBounds.Width;
        // Result rectangles are measured from this point, so it must be set before any row moves
        // currentBounds.Y.
        this.continuationLocation = parameters.Bounds.Location;
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.cfw();
            AddOverflowingColumns();
        }
        else
        {
            Grid.cfq(currentBounds);
            // Without horizontal overflow one range covers every column.
            columnRanges.Add(new int[2] { 0, Grid.Columns.Count - 1 });
        }
        return LayoutOnPage(parameters);
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams parameters)
    {
        PdfGridLayoutFormat format = GetLayoutFormat(parameters.Format);
        // Maps each page to the column range first laid out on it, which ReorderPages uses for the
        // NextPage overflow type.
        Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] columns in columnRanges)
        {
            firstColumnIndex = columns[0];
            lastColumnIndex = columns[1];
            // A cancelled begin event stops the whole layout, including the column ranges not yet
            // drawn.
            if (this.RaiseBeginPageLayout(currentPage, ref this.currentBounds, ref this.startRowIndex))
            {
                break;
            }
            // Headers are drawn again at the top of every column range.
            foreach (PdfGridRow header in Grid.Headers)
            {
                LayoutRow(header);
            }
            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float startY = currentBounds.Y;
                if (currentPage != null && !layoutedPages.ContainsKey(currentPage))
                {
                    layoutedPages.Add(currentPage, columns);
                }
                RowLayoutState state = LayoutRow(row);
                // LayoutRow moves currentBounds.Y only when it draws cells, so an unchanged Y
                // means the row did not fit and nothing was drawn.
                bool rowSkipped = startY == currentBounds.Y;

                // This loop runs while the row did not fit or was taller than the page and not
                // drawn as a cross-page row, and only when layout targets pages.
                while (!state.Overflowed && parameters.Page != null)
                {
                    PdfGridLayoutResult pageResult = BuildResult();
                    // For a nested grid that has moved past its starting page, each cell of the
                    // row is drawn again through cgy over the portion laid out so far, advancing X
                    // by the wider of the cell and its column and skipping the columns a span
                    // covers.
                    if (parameters.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(parameters.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += parameters.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.cgy(ref canvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }
                    PdfGridEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(pageResult);
                    // A skipped row breaks here without adding a page, because the block below
                    // adds the page and draws the row again.
                    if (endArgs.Cancel || rowSkipped)
                    {
                        break;
                    }
                    if (Grid.AllowCrossPages)
                    {
                        // With cross-page rows the rest of the row goes onto the next page, and
                        // the loop repeats until LayoutRow reports the row finished.
                        currentPage = AddPage(format);
                        state = LayoutRow(row);
                        continue;
                    }
                    // A new page is added only when more body rows remain after this one.
                    if (rowIndex < rowCount)
                    {
                        currentPage = AddPage(format);
                    }
                    break;
                }

                // A row that did not fit is moved to a new page unless layout is limited to one
                // page or the begin event cancels.
                if (!state.Overflowed && parameters.Page != null && format.Layout != PdfLayoutType.OnePage && rowSkipped)
                {
                    if (!RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex))
                    {
                        // The old X is saved before AddPage resets currentBounds and then added
                        // back as an offset, so a grid at X 20 stays at X 20 on a new page without
                        // paginate bounds.
                        continuationLocation.X = currentBounds.X;
                        currentPage = AddPage(format);
                        continuationLocation.Y = currentBounds.Y;
                        currentBounds.X += continuationLocation.X;
                        if (Grid.RepeatHeader)
                        {
                            foreach (PdfGridRow header in Grid.Headers)
                            {
                                LayoutRow(header);
                            }
                        }
                        LayoutRow(row);
                    }
                }

                // After a nested grid, layout continues from the page and bottom edge where that
                // grid ended.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    canvas = currentPage.Canvas;
                    continuationLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (parameters.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        // The cells are drawn again on every page after the starting one through
                        // the current one, taking positions from akzw.
                        int firstPageIndex = section.akzw(parameters.Page) + 1;
                        int lastPageIndex = section.akzw(currentPage);
                        for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            // Pages in between get the full current bounds height, and the last
                            // page is drawn only down to the nested grid's bottom.
                            float height = pageIndex == lastPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += parameters.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.cgy(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Every column range except the last starts a new page, so the next range begins on a
            // fresh page.
            if (columnRanges.IndexOf(columns) < columnRanges.Count - 1
                && parameters.Page != null
                && format.Layout != PdfLayoutType.OnePage)
            {
                currentPage = AddPage(format);
            }
        }

        PdfGridLayoutResult result = BuildResult();
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            // Pages are reordered only for the NextPage overflow type, so the pages of each column
            // range are interleaved rather than grouped by range.
            ReorderPages(layoutedPages);
        }
        RaiseEndPageLayout(result);
        return result;
    }

    private void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
    {
        PdfDocumentBase document = this.currentPage.Document;
        List<PdfPageBase> list = new List<PdfPageBase>();
        // Every recorded page leaves the document and its section first, in the order the
        // dictionary enumerates its keys, and is then added back in the new order.
        foreach (PdfPageBase item in pages.Keys)
        {
            item.Section = null;
            list.Add(item);
            document.Pages.Remove(item);
        }
        for (int index = 0; index < pages.Count; index++)
        {
            // With 6 pages and 2 column ranges this is 3, so the passes add the pages in the order
            // 0, 3, 1, 4, 2, 5, and the IndexOf check skips pages that are already back in the
            // document.
            int pagesPerRange = Math.Max(1, pages.Count / columnRanges.Count);
            for (int pageIndex = index; pageIndex < pages.Count; pageIndex += pagesPerRange)
            {
                PdfPageBase page = list[pageIndex];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    private RowLayoutState LayoutRow(PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float rowSpanHeight = 0f;
        // A row that starts vertical merges is tested as a block, since all the rows its tallest
        // span covers must fit together.
        if (row.RowSpanExists)
        {
            int maxRowSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }
            for (int index = rowIndex; index < rowIndex + maxRowSpan; index++)
            {
                rowSpanHeight += Grid.Rows[index].Height;
            }
            // When the block is taller than the current bounds, every span that would cross the
            // page bottom is split into two merged cells.
            if (rowSpanHeight > currentBounds.Height)
            {
                rowSpanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int spanIndex = rowIndex; spanIndex < rowIndex + rowSpan; spanIndex++)
                    {
                        rowSpanHeight += Grid.Rows[spanIndex].Height;
                        // For example, a span of 4 starting at row 2 with rows 50 high and Y at
                        // 600 on a 720 page crosses at row 4, so the start cell keeps 2 rows and
                        // the cell in row 4 becomes a new merge start with the remaining 2 rows.
                        if (currentBounds.Y + rowSpanHeight > pageSize.Height)
                        {
                            for (int cellIndex = 0; cellIndex < Grid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != rowSpan)
                                {
                                    continue;
                                }
                                int keptRows = spanIndex - rowIndex;
                                PdfGridCell startCell = Grid.Rows[rowIndex].Cells[cellIndex];
                                // A span that crosses on its first row still keeps a span of 1.
                                startCell.RowSpan = keptRows == 0 ? 1 : keptRows;
                                PdfGridCell continuedCell = Grid.Rows[spanIndex].Cells[cellIndex];
                                continuedCell.RowSpan = rowSpan - keptRows;
                                // The continuing cell takes the start cell's format, style, column
                                // span and value, so the merged content carries over to the next
                                // page.
                                continuedCell.StringFormat = Grid.Rows[rowIndex].Cells[cellIndex].StringFormat;
                                continuedCell.Style = Grid.Rows[rowIndex].Cells[cellIndex].Style;
                                continuedCell.ColumnSpan = Grid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                continuedCell.Value = Grid.Rows[rowIndex].Cells[cellIndex].Value;
                                Grid.Rows[spanIndex - 1].RowSpanExists = false;
                                continuedCell.IsRowMergeContinue = false;
                                continuedCell.IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    rowSpanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the part of a row left over from an earlier page break, and
        // it is laid out instead of the full height.
        float rowHeight = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than the whole page can never fit, so it is drawn now, either broken across
        // pages or in one piece with Overflowed left false.
        if (rowHeight > pageSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                state.Overflowed = true;
                LayoutCrossPageRow(ref state, row, rowHeight);
            }
            else
            {
                state.Overflowed = false;
                LayoutCells(ref state, row, rowHeight);
            }
            return state;
        }
        // A row, or the block of rows it spans, that would pass the page bottom is not drawn, and
        // the false Overflowed value makes the caller move to a new page.
        if (currentBounds.Y + rowHeight > pageSize.Height || currentBounds.Y + rowSpanHeight > pageSize.Height)
        {
            state.Overflowed = false;
            return state;
        }
        // Overflowed is true when the row was drawn and finished on this page.
        state.Overflowed = true;
        LayoutCells(ref state, row, rowHeight);
        return state;
    }

    private void LayoutCrossPageRow(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // A row that is already a continuation gets a full page height for this slice.
        pendingRowBreakHeight = row.RowBreakHeight > 0f ? pageSize.Height : 0f;
        // This stores the part that extends past the page bottom, for example 300 when Y is 100,
        // the height is 1000 and the page height is 800.
        row.RowBreakHeight = currentBounds.Y + height - pageSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.chn();
            if (cellHeight == height)
            {
                // A cell whose measured height equals the row height clears the break height when
                // it holds a nested grid, so the nested grid's own layout handles the
                // continuation.
                row.RowBreakHeight = cell.Value is PdfGrid ? 0f : currentBounds.Y + height - pageSize.Height;
            }
        }
        for (int columnIndex = firstColumnIndex; columnIndex <= lastColumnIndex; columnIndex++)
        {
            PdfGridCell cell = row.Cells[columnIndex];
            // A span that runs past the end of the current column range is passed to cgz as
            // clipped, and its covered cells are not marked as merge continuations.
            bool isSpanClipped = cell.ColumnSpan + columnIndex > lastColumnIndex + 1 && cell.ColumnSpan > 1;
            if (!isSpanClipped)
            {
                for (int spanIndex = 1; spanIndex < cell.ColumnSpan; spanIndex++)
                {
                    row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(Grid.Columns[columnIndex].Width, pendingRowBreakHeight > 0f ? pendingRowBreakHeight : pageSize.Height);
            // The column's format replaces the cell's only when the column's is not the default
            // and the cell's is.
            if (!IsFormatEquals(Grid.Columns[columnIndex].Format) && IsFormatEquals(cell.StringFormat))
            {
                cell.StringFormat = Grid.Columns[columnIndex].Format;
            }
            PdfStringLayoutResult result = cell.cgz(canvas, new RectangleF(location, size), isSpanClipped);
            if (row.RowBreakHeight > 0f && result != null)
            {
                cell.FinishedDrawingCell = false;
                // While the row is still broken, each cell keeps its undrawn text for the next
                // page, with an empty string when nothing remains.
                cell.RemainingString = result.Remainder == null ? string.Empty : result.Remainder;
            }
            // The row counts as finished only if every cell in the range finished drawing.
            state.Overflowed = state.Overflowed && cell.FinishedDrawingCell;
            location.X += Grid.Columns[columnIndex].Width;
        }
        currentBounds.Y += pendingRowBreakHeight > 0f ? pendingRowBreakHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    private void LayoutCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // The height is raised to fit the tallest cell that still holds remaining text from a
        // break.
        height = GetRowHeight(row, height);
        for (int columnIndex = firstColumnIndex; columnIndex <= lastColumnIndex; columnIndex++)
        {
            PdfGridCell cell = row.Cells[columnIndex];
            for (int spanIndex = 1; spanIndex < cell.ColumnSpan; spanIndex++)
            {
                row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
            }
            SizeF size = new SizeF(Grid.Columns[columnIndex].Width, height);
            if (!IsFormatEquals(Grid.Columns[columnIndex].Format) && IsFormatEquals(cell.StringFormat))
            {
                cell.StringFormat = Grid.Columns[columnIndex].Format;
            }
            // A cell whose span reaches past the current range records where the range ends, so
            // its text can continue in the next range.
            if (row.Grid.Style.AllowHorizontalOverflow
                && cell.ColumnSpan > lastColumnIndex
                && lastColumnIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = lastColumnIndex;
            }
            PdfStringLayoutResult result = cell.cgz(canvas, new RectangleF(location, size), false);
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.RowOverflowIndex > 0
                && cell.ColumnSpan > lastColumnIndex
                && result != null
                && result.amst != null)
            {
                // The result's amst, with the cell's format and style, moves into the first cell
                // after the overflow index, which the next column range then draws.
                PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
                overflowCell.Value = result.amst;
                overflowCell.StringFormat = cell.StringFormat;
                overflowCell.Style = cell.Style;
            }
            location.X += Grid.Columns[columnIndex].Width;
        }
        currentBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int columnIndex = firstColumnIndex; columnIndex <= lastColumnIndex; columnIndex++)
        {
            if (!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[columnIndex].chn());
            }
        }
        // Cells with no remaining text never raise the height, so the given height is the minimum.
        return Math.Max(height, maxHeight);
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int rowIndex)
    {
        bool cancel = false;
        if (ggu().RaiseBeginPageLayout)
        {
            // A handler may change the bounds and start row, and both are copied back through the
            // ref parameters, so the caller's currentBounds can move.
            PdfGridBeginPageLayoutEventArgs eventArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, rowIndex);
            ggu().buu(eventArgs);
            cancel = eventArgs.Cancel;
            bounds = eventArgs.Bounds;
            rowIndex = eventArgs.StartRowIndex;
        }
        return cancel;
    }

    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        // The arguments are returned even when no event is raised, so callers can always read
        // Cancel.
        PdfGridEndPageLayoutEventArgs eventArgs = new PdfGridEndPageLayoutEventArgs(result);
        if (ggu().RaiseEndPageLayout)
        {
            ggu().buu(eventArgs);
        }
        return eventArgs;
    }

    private bool IsFormatEquals(PdfStringFormat value)
    {
        // The result is true only when all 15 listed properties match a newly created default
        // format.
        PdfStringFormat format = new PdfStringFormat();
        return value.Alignment == format.Alignment
            && value.ParagraphIndent == format.ParagraphIndent
            && value.MeasureTrailingSpaces == format.MeasureTrailingSpaces
            && value.FirstLineIndent == format.FirstLineIndent
            && value.SubSuperScript == format.SubSuperScript
            && value.ClipPath == format.ClipPath
            && value.RightToLeft == format.RightToLeft
            && value.LineSpacing == format.LineSpacing
            && value.HorizontalScalingFactor == format.HorizontalScalingFactor
            && value.WordSpacing == format.WordSpacing
            && value.NoClip == format.NoClip
            && value.LineAlignment == format.LineAlignment
            && value.CharacterSpacing == format.CharacterSpacing
            && value.LineLimit == format.LineLimit
            && value.WordWrap == format.WordWrap;
    }

    /// <summary>
    /// For example, with a 100 wide page and four columns 40 wide, column 2 pushes the sum to 120,
    /// so the range 0 to 1 is added, the sum restarts at column 3, and the final range is 2 to 3.
    /// </summary>
    private void AddOverflowingColumns()
    {
        int startColumn = 0;
        int endColumn = 0;
        float width = 0f;
        float pageWidth = currentBounds.Width;
        for (int index = 0; index < Grid.Columns.Count; index++)
        {
            width += Grid.Columns[index].Width;
            if (width > pageWidth)
            {
                float rangeWidth = 0f;
                for (int column = startColumn; column <= index; column++)
                {
                    rangeWidth += Grid.Columns[column].Width;
                    if (rangeWidth > pageWidth)
                    {
                        break;
                    }
                    endColumn = column;
                }
                columnRanges.Add(new int[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                width = 0f;
            }
        }
        // Whatever columns remain after the last split form the final range.
        columnRanges.Add(new int[] { startColumn, Grid.Columns.Count - 1 });
    }

    public PdfNewPage AddPage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage result = null;
        int pageIndex = section.akzw(currentPage);
        // The page after the current one is reused when the section already has it, and a page is
        // appended only at the end of the section.
        if (pageIndex == section.Count - 1)
        {
            result = section.Add();
        }
        else
        {
            result = section[pageIndex + 1];
        }
        pageSize = (result == null) ? canvas.ClientSize : result.GetClientSize();
        canvas = result.Canvas;
        // The bounds start at the page origin with the full client size, and non-empty paginate
        // bounds then replace X, Y and the height while the width stays at the client width.
        currentBounds = new RectangleF(PointF.Empty, result.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            currentBounds.X = format.PaginateBounds.X;
            currentBounds.Y = format.PaginateBounds.Y;
            currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return result;
    }

    private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout layout)
    {
        PdfGridLayoutFormat format = layout as PdfGridLayoutFormat;
        // Any other layout type is wrapped in a new PdfGridLayoutFormat, and a null layout gives
        // null.
        if ((layout != null) && (format == null))
        {
            format = new PdfGridLayoutFormat(layout);
        }
        return format;
    }

    private PdfGridLayoutResult BuildResult()
    {
        // The height is the distance the cursor moved since the continuation point, for example
        // 350 when the continuation Y is 50 and the current Y is 400.
        RectangleF rect = new RectangleF(continuationLocation, new SizeF(this.currentBounds.Width, (this.currentBounds.Y - this.continuationLocation.Y)));
        return new PdfGridLayoutResult(this.currentPage, rect);
    }

    internal partial class RowLayoutState
    {
        public RowLayoutState()
        {
            bounds = new RectangleF();
        }

        /// <summary>
        /// True when LayoutRow drew the row and it finished on the current page, and false when it
        /// was skipped for lack of room, broken across pages and not yet done, or drawn taller than
        /// the page.
        /// </summary>
        public bool Overflowed
        {
            get
            {
                return this.overflowed;
            }
            set
            {
                this.overflowed = value;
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
}
