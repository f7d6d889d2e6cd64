/*
 * Lays out a PdfGrid on one or more PDF pages, or on a bare canvas, drawing header rows and body
 * rows cell by cell and moving to following pages when rows do not fit. Layout4 chooses the canvas
 * and bounds, then either fits all columns into the width as one range or, when horizontal
 * overflow is allowed, splits the columns into several ranges. LayoutOnPage walks each range and
 * lays out headers and rows through LayoutRow, which either draws a row, splits it, or reports it
 * unfinished without drawing. The current page, canvas, page size, remaining bounds and active
 * column range live in shared fields that NextPage, LayoutRow and the event helpers all read and
 * move, so the calls must happen in the order LayoutOnPage makes them. When overflow goes to the
 * next page, the pages used are removed and re-added in a new order after all ranges are drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class GridPageLayouter : PageLayoutBase
{
    /// <summary>
    /// Canvas being drawn on; Layout4 replaces it with the page canvas when a page is given, and
    /// NextPage replaces it on each page change.
    /// </summary>
    private PdfCanvas currentCanvas;
    private PdfPageBase currentPage;
    /// <summary>
    /// Client size of the current page or canvas; its Height is the limit that every row-fit check
    /// compares against.
    /// </summary>
    private SizeF currentPageSize;
    /// <summary>
    /// Remaining drawing area; Y moves down by each drawn row's height and is reset by NextPage.
    /// </summary>
    private RectangleF currentBounds;
    /// <summary>
    /// Inclusive [first, last] column index pairs, one per horizontal slice of the grid; Layout4
    /// appends to this list without clearing it first.
    /// </summary>
    private List<int[]> columnRanges;
    /// <summary>
    /// Inclusive column range drawn in the current pass, copied from the active entry of
    /// columnRanges.
    /// </summary>
    private int startColumn;
    private int endColumn;
    /// <summary>
    /// Passed by reference to begin-page handlers, which may change it; the shown code uses it only
    /// in those calls.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left of the laid-out area; GetLayoutResult measures the result height from its Y.
    /// </summary>
    private PointF startLocation;
    /// <summary>
    /// Page height used while continuing a row that already carried a break height; zero for a
    /// row's first split.
    /// </summary>
    private float rowBreakPageHeight;

    internal PdfGrid Grid
    {
        get
        {
            // Null when the base widget is not a PdfGrid.
            return GetWidget() as PdfGrid;
        }
    }

    internal GridPageLayouter(PdfGrid grid)
        : base(grid)
    {
        this.columnRanges = new List<int[]>();
    }

    /// <summary>
    /// An empty size gives zero width, so Layout4 falls back to the canvas width.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutOnCanvas(canvas, bounds);
    }

    public void LayoutOnCanvas(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // Stored before LayoutCore so Layout4 can fall back to this canvas when the parameters
        // carry no page.
        this.currentCanvas = canvas;
        this.LayoutCore(param);
    }

    protected override PdfLayoutResult Layout4(PdfLayoutParams param)
    {
        PdfGridLayoutResult result;
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        this.GetLayoutFormat(param.Format);
        this.currentPage = param.Page;
        // With no page, the stored canvas's client size stands in as the page size.
        SizeF pageSize = (this.currentPage == null) ? this.currentCanvas.ClientSize : this.currentPage.GetClientSize();
        this.currentPageSize = pageSize;
        this.currentCanvas = ((this.currentPage == null) ? this.currentCanvas : this.currentPage.Canvas);
        // Bounds start at the requested location with the full canvas size; a positive requested
        // width replaces the canvas width, while the height stays the canvas height.
        this.currentBounds = new RectangleF(param.Bounds.Location, this.currentCanvas.ClientSize);
        this.currentBounds.Width = (((param.Bounds.Width > 0f) ? param.Bounds.Width : this.currentBounds.Width));
        this.startLocation = param.Bounds.Location;
        // Without horizontal overflow, the columns are fitted into the bounds and drawn as a
        // single range covering every column.
        if (!this.Grid.Style.AllowHorizontalOverflow)
        {
            this.Grid.FitColumns(this.currentBounds);
            this.columnRanges.Add(new int[]
            {
                0,
                this.Grid.Columns.Count - 1
            });
        }
        else
        {
            // With overflow, columns keep their measured widths and are cut into ranges no wider
            // than the bounds.
            this.Grid.MeasureColumns();
            this.SplitColumns();
        }
        result = this.LayoutOnPage(param);

        return result;
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = this.GetLayoutFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult result = null;
        // Maps each page touched to the column range drawn first on it; the ContainsKey check
        // keeps only that first range.
        Dictionary<PdfPageBase, int[]> dictionary = new Dictionary<PdfPageBase, int[]>();

        foreach (int[] range in this.columnRanges)
        {
            this.startColumn = range[0];
            this.endColumn = range[1];
            // A cancelling begin-page handler stops all further layout, and the result is just the
            // current page and bounds.
            if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
            {
                result = new PdfGridLayoutResult(this.currentPage, this.currentBounds);
                break;
            }
            // Headers are drawn at the start of every range pass, so each horizontal slice begins
            // with them.
            foreach (PdfGridRow header in this.Grid.Headers)
            {
                this.LayoutRow(header);
            }
            int rowIndex = 0;
            int rowCount = this.Grid.Rows.Count;
            foreach (PdfGridRow row in this.Grid.Rows)
            {
                rowIndex++;
                // Y before the row is laid out; if it is unchanged afterwards, no part of the row
                // was placed on this page.
                float startY = this.currentBounds.Y;
                if (this.currentPage != null && !dictionary.ContainsKey(this.currentPage))
                {
                    dictionary.Add(this.currentPage, range);
                }
                GridPageLayouter.RowLayoutState state = this.LayoutRow(row);
                bool nothingDrawn = startY == this.currentBounds.Y;
                // The retry loop runs only when laying out onto pages; on a bare canvas an
                // unfinished row is left as it is.
                while (!state.Finished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // For a nested grid that continues on a later page than the one it started on,
                    // each cell is drawn with DrawOnPage into a rectangle as tall as the result so
                    // far. Each cell is as wide as the larger of its own width and its column's
                    // width, and cellIndex skips the columns the cell spans: a ColumnSpan of 3
                    // advances the index by 3 in total.
                    if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.DrawOnPage(ref this.currentCanvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }
                    endArgs = this.RaiseEndPageLayout(pageResult);
                    // Stops on a handler cancel, or when the row drew nothing here; that case is
                    // handled below by moving the whole row to a fresh page.
                    if (endArgs.Cancel || nothingDrawn)
                    {
                        break;
                    }
                    // Without cross-page rows the unfinished row is not retried; a next page is
                    // taken only if rows remain, e.g. row 4 of 5 takes one, row 5 of 5 does not.
                    if (!this.Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.currentPage = this.NextPage(format);
                        }
                        break;
                    }
                    // With cross-page rows allowed, the same row continues on each next page until
                    // LayoutRow reports it finished.
                    this.currentPage = this.NextPage(format);
                    state = this.LayoutRow(row);
                }
                // A row that fit nowhere on the previous page is moved whole to a new page, after
                // the begin-page event and repeated headers; OnePage layouts never take this path.
                if (!state.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage && nothingDrawn)
                {
                    // NextPage resets the bounds to the page origin, so the old X is saved here
                    // and added back at the next step to keep the row's horizontal offset.
                    this.startLocation.X = this.currentBounds.X;
                    this.currentPage = this.NextPage(format);
                    this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
                    // The new page's top becomes the start Y, so the result height is measured on
                    // this page only.
                    this.startLocation.Y = this.currentBounds.Y;
                    this.currentBounds.X += this.startLocation.X;
                    if (this.Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in this.Grid.Headers)
                        {
                            this.LayoutRow(header);
                        }
                    }
                    this.LayoutRow(row);
                }
                // After a row that holds a nested grid, layout continues where the nested grid
                // ended, which can be a later page.
                if (row.NestedGridLayoutResult != null)
                {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.currentCanvas = this.currentPage.Canvas;
                    this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid ended on a later page, the row's cells are drawn on every
                    // page from the one after param.Page through the ending page, e.g. param.Page
                    // at index 2 and ending page at 4 draws pages 3 and 4. The last page uses the
                    // nested grid's bottom as height, the others use the current bounds height.
                    if (param.Page != this.currentPage)
                    {
                        PdfSection section = this.currentPage.Section;
                        int firstIndex = section.IndexOf(param.Page) + 1;
                        int lastIndex = section.IndexOf(this.currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.DrawOnPage(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Every range except the last starts on a new page, but only when laying out on pages
            // and not in OnePage mode.
            if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                this.currentPage = this.NextPage(format);
            }
        }
        result = this.GetLayoutResult();
        // Page reordering applies only when overflowing columns go to the next page.
        if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.ArrangePages(dictionary);
        }
        // The end-page event fires once more with the final result, after any reordering.
        this.RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes every recorded page from the document and re-adds them in the dictionary's
    /// enumeration order, stepping through the list by the number of pages per range. Trace with 4
    /// pages and 2 ranges: step is 2, so i=0 adds pages 0 and 2 and i=1 adds pages 1 and 3; later
    /// values of i find those pages already present. Only PdfNewPage instances are re-added.
    /// </summary>
    private void ArrangePages(Dictionary<PdfPageBase, int[]> pages)
    {
        PdfDocumentBase document = this.currentPage.Document;
        List<PdfPageBase> removedPages = new List<PdfPageBase>();
        foreach (PdfPageBase page in pages.Keys)
        {
            page.Section = null;
            removedPages.Add(page);
            document.Pages.Remove(page);
        }
        for (int i = 0; i < pages.Count; i++)
        {
            // Integer division kept at least 1, e.g. 5 pages over 2 ranges gives a step of 2, and
            // 1 page over 3 ranges gives 1.
            int step = Math.Max(1, pages.Count / this.columnRanges.Count);
            for (int j = i; j < pages.Count; j += step)
            {
                PdfPageBase page = removedPages[j];
                // The IndexOf check stops a page from being added twice when a later i revisits
                // it.
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Decides how a row is placed: draws it, splits it across pages, or returns it unfinished
    /// without drawing so the caller can move to a new page. Rows with row spans are first cut
    /// where a spanned block would cross the page bottom.
    /// </summary>
    private GridPageLayouter.RowLayoutState LayoutRow(PdfGridRow row)
    {
        GridPageLayouter.RowLayoutState result = new GridPageLayouter.RowLayoutState();
        float spanHeight = 0f;
        // Sums the heights of the rows covered by the largest span, e.g. spans 1 and 3 starting at
        // row 5 sum rows 5, 6 and 7.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                spanHeight += this.Grid.Rows[i].Height;
            }
            // When the spanned block is taller than the remaining bounds, each spanning cell is
            // cut at the first row that passes the page bottom. The start cell keeps the rows
            // above the cut, with a minimum of 1, and the cell at the cut row takes the rest.
            // Example: a span of 4 at row 10 with row 12 crossing the bottom gives keptSpan 2, so
            // both cells get span 2.
            if (spanHeight > this.currentBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int span = cell.RowSpan;
                    for (int splitIndex = rowIndex; splitIndex < rowIndex + span; splitIndex++)
                    {
                        spanHeight += this.Grid.Rows[splitIndex].Height;
                        if (this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
                        {
                            // Applies the cut to every cell of the start row with the same span;
                            // the cut cell copies format, style, column span and value and becomes
                            // a new merge start.
                            for (int cellIndex = 0; cellIndex < this.Grid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (this.Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != span)
                                {
                                    continue;
                                }
                                int keptSpan = splitIndex - rowIndex;
                                PdfGridCell startCell = this.Grid.Rows[rowIndex].Cells[cellIndex];
                                startCell.RowSpan = (keptSpan == 0) ? 1 : keptSpan;
                                this.Grid.Rows[splitIndex].Cells[cellIndex].RowSpan = span - keptSpan;
                                this.Grid.Rows[splitIndex].Cells[cellIndex].StringFormat = this.Grid.Rows[rowIndex].Cells[cellIndex].StringFormat;
                                this.Grid.Rows[splitIndex].Cells[cellIndex].Style = this.Grid.Rows[rowIndex].Cells[cellIndex].Style;
                                this.Grid.Rows[splitIndex].Cells[cellIndex].ColumnSpan = this.Grid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                this.Grid.Rows[splitIndex].Cells[cellIndex].Value = this.Grid.Rows[rowIndex].Cells[cellIndex].Value;
                                this.Grid.Rows[splitIndex - 1].RowSpanExists = false;
                                this.Grid.Rows[splitIndex].Cells[cellIndex].IsRowMergeContinue = false;
                                this.Grid.Rows[splitIndex].Cells[cellIndex].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // Reset for each cell, because every cell's span is measured again from the
                    // start row.
                    spanHeight = 0f;
                }
            }
        }
        // A positive RowBreakHeight is the part of the row left over from a previous page, and it
        // replaces the full row height.
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is split when cross-page rows are allowed; otherwise its
        // cells are drawn at that height and the row is reported unfinished.
        if (height > this.currentPageSize.Height)
        {
            if (this.Grid.AllowCrossPages)
            {
                result.Finished = true;
                this.LayoutSplitRow(ref result, row, height);
            }
            else
            {
                result.Finished = false;
                this.LayoutCells(ref result, row, height);
            }
        }
        else if (this.currentBounds.Y + height > this.currentPageSize.Height || this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
        {
            result.Finished = false;
        }
        else
        {
            result.Finished = true;
            this.LayoutCells(ref result, row, height);
        }
        return result;
    }

    /// <summary>
    /// Draws the part of an oversize row that fits on this page and stores in RowBreakHeight what
    /// is left for the next page. Example: Y 100, height 900 and page height 700 leave a
    /// RowBreakHeight of 300.
    /// </summary>
    private void LayoutSplitRow(ref GridPageLayouter.RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // Nonzero only when continuing a row that already broke, so the continuation is drawn
        // across the full page height.
        this.rowBreakPageHeight = ((row.RowBreakHeight > 0f) ? this.currentPageSize.Height : 0f);
        row.RowBreakHeight = (this.currentBounds.Y + height - this.currentPageSize.Height);
        foreach (PdfGridCell pdfGridCell in row.Cells)
        {
            float cellHeight = pdfGridCell.MeasureHeight();
            // A cell whose measured height equals the row height sets the break height: zero when
            // it holds a nested grid, otherwise the leftover amount again.
            if (cellHeight == height)
            {
                if (pdfGridCell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = (this.currentBounds.Y + height - this.currentPageSize.Height);
                }
            }
        }
        for (int column = this.startColumn; column <= this.endColumn; column++)
        {
            // A multi-column span running past endColumn is drawn with spans cancelled; otherwise
            // the covered cells are marked as merge continuations.
            bool cancelSpans = row.Cells[column].ColumnSpan + column > this.endColumn + 1 && row.Cells[column].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                {
                    row.Cells[column + span].IsCellMergeContinue = true;
                }
            }
            // Each cell is drawn into the full page height, or the break page height when
            // continuing a row.
            SizeF size = new SizeF(this.Grid.Columns[column].Width, (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : this.currentPageSize.Height);
            // A column's non-default format is copied onto cells that still use the default
            // format.
            if (!this.IsDefaultFormat(this.Grid.Columns[column].Format) && this.IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = (this.Grid.Columns[column].Format);
            }
            PdfStringLayoutResult stringResult = row.Cells[column].Draw(this.currentCanvas, new RectangleF(location, size), cancelSpans);
            // While a break remains, the cell is marked unfinished and its undrawn text is kept
            // for the next page; a null remainder is stored as an empty string.
            if (row.RowBreakHeight > 0f && stringResult != null)
            {
                row.Cells[column].FinishedDrawingCell = false;
                row.Cells[column].RemainingString = ((stringResult.Remainder == null) ? string.Empty : stringResult.Remainder);
            }
            // Acts as a logical AND over the cells: once any cell is unfinished, Finished stays
            // false.
            state.Finished = !state.Finished ? state.Finished : row.Cells[column].FinishedDrawingCell;
            location.X += this.Grid.Columns[column].Width;
        }
        // Y advances by the break page height when continuing a break, otherwise by the row
        // height.
        this.currentBounds.Y += ((this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : height);
        // The size is taken from the end location's X and Y coordinates.
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws each cell of the active column range at the row height, enlarged first to fit any text
    /// left over from a previous page.
    /// </summary>
    private void LayoutCells(ref GridPageLayouter.RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        height = this.GetRemainingHeight(row, height);
        for (int column = this.startColumn; column <= this.endColumn; column++)
        {
            // Inside this loop column never exceeds endColumn, so cancelSpans is always false here
            // and every spanned cell is marked as a continuation.
            bool cancelSpans = (column <= this.endColumn + 1) ? false : row.Cells[column].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                {
                    row.Cells[column + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(this.Grid.Columns[column].Width, height);
            if (!this.IsDefaultFormat(this.Grid.Columns[column].Format) && this.IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = (this.Grid.Columns[column].Format);
            }
            // With overflow, a cell whose span exceeds endColumn while columns remain beyond the
            // range records endColumn as the row's overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > this.endColumn && this.endColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.endColumn;
            }
            PdfStringLayoutResult stringResult = row.Cells[column].Draw(this.currentCanvas, new RectangleF(location, size), cancelSpans);
            // Text that did not fit moves into the cell just after the overflow index, with the
            // same format and style, so the next range's pass draws it; e.g. endColumn 3 sends the
            // remainder to cell 4.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[column].ColumnSpan > this.endColumn && stringResult != null && stringResult.Remainder != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.Remainder;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = (row.Cells[column].StringFormat);
                row.Cells[row.RowOverflowIndex + 1].Style = (row.Cells[column].Style);
            }
            location.X += this.Grid.Columns[column].Width;
        }
        // Moves the next row down by the height actually used, including any enlargement for
        // leftover text.
        this.currentBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest measured cell that still has
    /// RemainingString; if no cell has leftover text, the height comes back unchanged.
    /// </summary>
    private float GetRemainingHeight(PdfGridRow row, float height)
    {
        float val = 0f;
        for (int column = this.startColumn; column <= this.endColumn; column++)
        {
            if (!string.IsNullOrEmpty(row.Cells[column].RemainingString))
            {
                val = Math.Max(val, row.Cells[column].MeasureHeight());
            }
        }
        return Math.Max(height, val);
    }

    /// <summary>
    /// Raised only when the widget's RaiseBeginPageLayout flag is set; the handler's bounds and
    /// start row are written back by reference. Returns the handler's Cancel, or false when the
    /// event is not raised.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        if (this.GetWidget().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs beginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            this.GetWidget().OnPageLayout(beginPageLayoutEventArgs);
            bounds = beginPageLayoutEventArgs.Bounds;
            startRow = beginPageLayoutEventArgs.StartRowIndex;
            return beginPageLayoutEventArgs.Cancel;
        }
        return false;
    }

    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        // The arguments are created and returned even when the event is not raised, so callers can
        // always read Cancel.
        PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
        if (this.GetWidget().RaiseEndPageLayout)
        {
            this.GetWidget().OnPageLayout(pdfGridEndPageLayoutEventArgs);
        }
        return pdfGridEndPageLayoutEventArgs;
    }

    /// <summary>
    /// Compares the format field by field against a newly constructed PdfStringFormat; true only
    /// when every listed property matches it.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat pdfStringFormat = new PdfStringFormat();
        return format.Alignment == pdfStringFormat.Alignment && format.ParagraphIndent == pdfStringFormat.ParagraphIndent && format.FirstLineIndent == pdfStringFormat.FirstLineIndent && format.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces && format.SubSuperScript == pdfStringFormat.SubSuperScript && format.ClipPath == pdfStringFormat.ClipPath && format.RightToLeft == pdfStringFormat.RightToLeft && format.LineSpacing == pdfStringFormat.LineSpacing && format.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor && format.WordSpacing == pdfStringFormat.WordSpacing && format.NoClip == pdfStringFormat.NoClip && format.LineAlignment == pdfStringFormat.LineAlignment && format.CharacterSpacing == pdfStringFormat.CharacterSpacing && format.LineLimit == pdfStringFormat.LineLimit && format.WordWrap == pdfStringFormat.WordWrap;
    }

    /// <summary>
    /// Cuts the columns into ranges that fit the bounds width. When the running width passes the
    /// limit, a range runs from start to the last column that still fits. Example: widths 100, 150,
    /// 120, 80 and limit 300 reach 370 at column 2, so the range is [0,1]; width then resets to 0,
    /// column 3 adds 80, and the final range is [2,3].
    /// </summary>
    private void SplitColumns()
    {
        int start = 0;
        int end = 0;
        float width = 0f;
        float maxWidth = this.currentBounds.Width;
        for (int column = 0; column < this.Grid.Columns.Count; column++)
        {
            width += this.Grid.Columns[column].Width;
            if (width > maxWidth)
            {
                float fitWidth = 0f;
                for (int index = start; index <= column; index++)
                {
                    fitWidth += this.Grid.Columns[index].Width;
                    if (fitWidth > maxWidth)
                    {
                        break;
                    }
                    end = index;
                }
                this.columnRanges.Add(new int[]
                {
                    start,
                    end
                });
                start = end + 1;
                width = 0f;
            }
        }
        // A closing range always runs from start to the last column.
        this.columnRanges.Add(new int[]
        {
            start,
            this.Grid.Columns.Count - 1
        });
    }

    /// <summary>
    /// Moves to the page after the current one in its section, adding a page when the current one
    /// is last, and resets the page size, canvas and bounds to it. Non-empty paginate bounds
    /// override X, Y and height, while the width stays the page's client width.
    /// </summary>
    public PdfNewPage NextPage(PdfTextLayout format)
    {
        PdfSection section = this.currentPage.Section;
        PdfNewPage pdfNewPage = null;
        int num = section.IndexOf(this.currentPage);
        if (num != section.Count - 1)
        {
            pdfNewPage = section[num + 1];
        }
        else
        {
            pdfNewPage = section.Add();
        }
        SizeF sizeF = (pdfNewPage == null) ? this.currentCanvas.ClientSize : pdfNewPage.GetClientSize();
        this.currentPageSize = sizeF;
        this.currentCanvas = pdfNewPage.Canvas;
        this.currentBounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.currentBounds.X = format.PaginateBounds.X;
            this.currentBounds.Y = format.PaginateBounds.Y;
            this.currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return pdfNewPage;
    }

    /// <summary>
    /// Returns the format itself when it is already a grid format, wraps any other format, and
    /// returns null for null.
    /// </summary>
    private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
        if (pdfGridLayoutFormat != null)
        {
            return pdfGridLayoutFormat;
        }
        if (format != null)
        {
            return new PdfGridLayoutFormat(format);
        }
        return null;
    }

    /// <summary>
    /// The result runs from startLocation down to the current Y at the current bounds width, e.g. a
    /// start Y of 50 and a current Y of 400 give a height of 350.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF rectangleF = new RectangleF(this.startLocation, new SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
        return new PdfGridLayoutResult(this.currentPage, rectangleF);
    }

    /// <summary>
    /// Per-row outcome: Finished tells the caller whether the row is fully drawn, and Bounds holds
    /// the area set by LayoutCells or LayoutSplitRow.
    /// </summary>
    internal class RowLayoutState
    {
        private bool finished;
        private RectangleF bounds;

        public bool Finished
        {
            get
            {
                return this.finished;
            }
            set
            {
                this.finished = value;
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

        public RowLayoutState()
        {
            this.bounds = default(RectangleF);
        }
    }
}
