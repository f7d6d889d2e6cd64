/*
 * Lays a grid's header and data rows onto a canvas or across document pages, cell by cell.
 * LayoutCore sizes the columns and groups them into inclusive column ranges, then Paginate walks
 * every range and every row and calls drawRow, which picks one of two drawing paths:
 * drawRowWithBreak for a row taller than a page when cross-page rows are allowed, and drawRowCells
 * otherwise. All these methods share the current page, canvas and bounds fields, and the current Y
 * position advances as rows are drawn. When a row does not fit, AddNewPage moves to the next page.
 * Begin and end page events let a handler cancel the layout or adjust the bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

/// <summary>
/// Lays out a grid on the pages of a document.
/// </summary>
internal class GridLayouter : ElementLayouter
{
    #region Fields
    /// <summary>
    /// Canvas being drawn on: the one given to LayoutInBounds, replaced by the page canvas whenever
    /// a page is in use or a new page is reached.
    /// </summary>
    PdfCanvas canvas;
    PdfPageBase currentPage;
    /// <summary>
    /// Client size of the current page, or of the canvas when there is no page; the page bottom
    /// used by every fit test.
    /// </summary>
    SizeF currentPageSize;
    /// <summary>
    /// Drawing area on the current page; its Y is the top of the next row and grows after each
    /// drawn row.
    /// </summary>
    RectangleF currentBounds;
    /// <summary>
    /// Inclusive [first, last] column index pairs; each pair is laid out as its own pass over all
    /// rows.
    /// </summary>
    List<int[]> columnRanges;
    int startColInd;
    int endColInd;
    /// <summary>
    /// Only exchanged with the begin-page event, whose handler may change it.
    /// </summary>
    int startRowIndex;
    /// <summary>
    /// Top-left of the grid on the current page, used to compute the height of the layout result.
    /// </summary>
    PointF startLocation;
    /// <summary>
    /// Height used for cells of a row that continues a break: the page client height, or zero for a
    /// row's first part.
    /// </summary>
    float rowBreakHeight;
    #endregion

    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="GridLayouter" /> class
    /// </summary>
    /// <param name="grid"></param>
    internal GridLayouter(PdfGrid grid)
        :base(grid)
    {
        // Filled in LayoutCore, either by measureColumnRanges or with one range covering all
        // columns.
        columnRanges = new List<int[]>();
    }
    #endregion

    #region property
    /// <summary>
    /// Gets the grid.
    /// </summary>
    internal PdfGrid GetGrid()
    {
        // The element given to the base constructor, cast to a grid.
        PdfGrid grid = GetElement() as PdfGrid;
        return grid;
    }
    #endregion

    #region draw
    /// <summary>
    /// Lays out the grid on the specified point of the PDF canvas.
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="location"></param>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        // Zero size makes LayoutCore use the full canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Lays out the grid on the specified rectangle of the PDF canvas.
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="bounds"></param>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        // No page is set, so layout stays on the given canvas and the pagination loops in Paginate
        // do not run.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        this.canvas = canvas;
        Layout(param);
    }

    /// <summary>
    /// Layout content on current page
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    protected override PdfLayoutResult LayoutCore(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("PdfLayoutParams");
        }

        currentPage = param.Page;
        // With a page, the page's client size and canvas win; otherwise the canvas stored by
        // LayoutInBounds is used.
        currentPageSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
        canvas = currentPage != null ? currentPage.Canvas : canvas;

        // The height always comes from the canvas client size, not from the requested bounds; a
        // width of zero or less falls back to the client width.
        currentBounds = new RectangleF(param.Bounds.Location, canvas.ClientSize);
        currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : currentBounds.Width;
        startLocation = param.Bounds.Location;

        // With horizontal overflow, columns keep their measured widths and are split into several
        // ranges; without it they are fitted to the bounds width as a single range from 0 to the
        // last column.
        if (this.GetGrid().Style.AllowHorizontalOverflow)
        {
            this.GetGrid().MeasureColumnsWidth();
            measureColumnRanges();
        }
        else
        {
            this.GetGrid().MeasureColumnsWidth(currentBounds);
            this.columnRanges.Add(new int[] { 0, this.GetGrid().Columns.Count - 1 });
        }

        return Paginate(param);
    }

    PdfGridLayoutResult Paginate(PdfLayoutParams param)
    {
        // Null when no format is given; otherwise a grid format either reused or wrapped from the
        // given one.
        PdfGridLayoutFormat layouter = CreateLayoutFormat(param.Format);
        PdfGridEndPageLayoutEventArgs args = null;
        PdfGridLayoutResult result = null;
        // Records the column range each page first served, so rearrangePages can reorder the pages
        // afterwards.
        Dictionary<PdfPageBase, int[]> dictionary = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] columnRange in columnRanges)
        {
            this.startColInd = columnRange[0];
            this.endColInd = columnRange[1];

            // A handler may cancel here, which stops all remaining column ranges, or move the
            // bounds.
            if (RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
                break;

            // Headers are drawn at the top of every column range.
            foreach (PdfGridRow header in GetGrid().Headers)
            {
                drawRow(header);
            }

            int rowIndex = 0;
            int rowCount = GetGrid().Rows.Count;
            foreach (PdfGridRow row in GetGrid().Rows)
            {
                rowIndex++;
                float startY = currentBounds.Y;
                if (currentPage != null && !dictionary.ContainsKey(currentPage))
                    dictionary.Add(currentPage, columnRange);

                LayoutState rowResult = drawRow(row);
                // An unchanged Y means drawRow drew nothing, because the row did not fit in the
                // space left.
                bool isEmptyRow = startY == currentBounds.Y;

                // Retries a row that was only partly drawn, page after page, while the layout is
                // bound to pages.
                while (!rowResult.GetFinished() && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();

                    // Draw the borders of the parent cells on the page that is left.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        // Rectangle for the parent row's cell borders on the page just filled:
                        // from the paginate location, shifted by the grid's X, with this page's
                        // result height.
                        RectangleF parentBounds = new RectangleF(layouter.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            // A cell is given at least its column's width, and the index skips the
                            // columns covered by its column span.
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.DrawCellBorders(ref canvas, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
                            parentBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    args = RaiseEndPageLayout(pageResult);
                    // Stops retrying when the handler cancels or when nothing was drawn; an empty
                    // row is handled by the next block.
                    if (args.Cancel || isEmptyRow)
                        break;

                    // Without cross-page rows the row is not redrawn; a new page is started only
                    // if more rows follow.
                    if (!GetGrid().AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                            currentPage = AddNewPage(layouter);
                        break;
                    }

                    // The next drawRow continues the row using the break height left in
                    // RowBreakHeight.
                    currentPage = AddNewPage(layouter);
                    rowResult = drawRow(row);
                }

                // The row did not fit at all, so move it to a new page.
                if (!rowResult.GetFinished() && param.Page != null && layouter.Layout != PdfLayoutType.OnePage && isEmptyRow)
                {
                    // Moving the row needs the begin-page event to pass; if the handler cancels,
                    // the row is skipped.
                    if (!RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
                    {
                        // Keeps the grid's horizontal offset on the new page. Example: a grid at X
                        // 30 on a page whose paginate bounds start at X 0 gets currentBounds.X 30.
                        startLocation.X = currentBounds.X;
                        currentPage = AddNewPage(layouter);
                        startLocation.Y = currentBounds.Y;
                        currentBounds.X += startLocation.X;
                        if (GetGrid().RepeatHeader)
                        {
                            // Headers are repeated on the new page only when RepeatHeader is set.
                            foreach (PdfGridRow header in GetGrid().Headers)
                            {
                                drawRow(header);
                            }
                        }
                        drawRow(row);
                    }
                }

                // Check the result of the nested layout.
                if (row.NestedGridLayoutResult != null)
                {
                    // A nested grid may end on a later page, so layout resumes at its end page,
                    // location and bottom.
                    currentPage = row.NestedGridLayoutResult.Page;
                    canvas = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        // Pages from the one after the starting page through the nested grid's end
                        // page need the borders of this row's cells drawn.
                        int pageIndex = section.IndexOf(param.Page) + 1;
                        int sectionPageIndex = section.IndexOf(currentPage);
                        for (int index = pageIndex; index < sectionPageIndex + 1; index++)
                        {
                            PdfCanvas pageCanvas = section[index].Canvas;
                            PointF location = layouter.PaginateBounds.Location;
                            // The last page's borders reach down to the nested grid's bottom;
                            // earlier pages use the full current bounds height.
                            float height = index == sectionPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                location.X += param.Bounds.X;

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

            // Each column range after the first starts on its own page, unless the layout is bound
            // to one page.
            if (columnRanges.IndexOf(columnRange) < columnRanges.Count - 1 && param.Page != null && layouter.Layout != PdfLayoutType.OnePage)
                currentPage = AddNewPage(layouter);
        }

        result = GetLayoutResult();
        // With next-page overflow, the pages of the column ranges are reordered after all drawing
        // is done.
        if (this.GetGrid().Style.AllowHorizontalOverflow && this.GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            rearrangePages(dictionary);
        }
        RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes every recorded page from the document, then adds them back in strided order.
    /// Example: four pages from two column ranges give a stride of 2, so passes add pages 0 and 2,
    /// then 1 and 3, and later passes skip pages already present, giving 0, 2, 1, 3. Only pages
    /// that are PdfNewPage instances are added back.
    /// </summary>
    private void rearrangePages(Dictionary <PdfPageBase, int[]> dictionary)
    {
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> tempStore = new List<PdfPageBase>();

        foreach (PdfPageBase page in dictionary.Keys)
        {
            page.Section = null;
            tempStore.Add(page);
            document.Pages.Remove(page);
        }

        for (int index = 0; index < dictionary.Count; index++)
        {
            // At least 1, so the inner loop always advances even when there are more ranges than
            // pages.
            int increment = Math.Max(1, dictionary.Count / this.columnRanges.Count);
            for (int i = index; i < dictionary.Count; i += increment)
            {
                PdfPageBase page = tempStore[i];
                if (document.Pages.IndexOf(page) != -1)
                    continue;
                if (page is PdfNewPage)
                    document.Pages.Add(page as PdfNewPage);
            }
        }
    }

    /// <summary>
    /// Decides whether the row fits below the current Y and draws it if so. A result marked
    /// unfinished with nothing drawn tells Paginate to move the row to another page.
    /// </summary>
    private LayoutState drawRow(PdfGridRow row)
    {
        LayoutState result = new LayoutState();
        float rowSpanHeight = 0f;
        // For rows that start merged cells, the height of all the rows the tallest merge covers is
        // needed for the fit test.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = GetGrid().Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            // Example: a cell with RowSpan 3 on row 5 sums the heights of rows 5, 6 and 7.
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                rowSpanHeight += GetGrid().Rows[i].Height;
            }

            // Split the merged cells that do not fit on the current page.
            if (rowSpanHeight > currentBounds.Height)
            {
                rowSpanHeight = 0f;
                // For each cell, finds the first covered row whose bottom would pass the page
                // bottom and splits at it every cell of the row that has the same span.
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                    {
                        rowSpanHeight += GetGrid().Rows[i].Height;
                        if (currentBounds.Y + rowSpanHeight > currentPageSize.Height)
                        {
                            for (int j = 0; j < GetGrid().Rows[rowIndex].Cells.Count; j++)
                            {
                                if (GetGrid().Rows[rowIndex].Cells[j].RowSpan != maxSpan)
                                    continue;

                                int span = i - rowIndex;
                                // The part on this page keeps the rows before the split, at least
                                // one; the row at the split starts a new merge covering the rest,
                                // with the same value, format, style and column span.
                                GetGrid().Rows[rowIndex].Cells[j].RowSpan = span == 0 ? 1 : span;
                                GetGrid().Rows[i].Cells[j].RowSpan = maxSpan - span;
                                GetGrid().Rows[i].Cells[j].StringFormat = GetGrid().Rows[rowIndex].Cells[j].StringFormat;
                                GetGrid().Rows[i].Cells[j].Style = GetGrid().Rows[rowIndex].Cells[j].Style;
                                GetGrid().Rows[i].Cells[j].ColumnSpan = GetGrid().Rows[rowIndex].Cells[j].ColumnSpan;
                                GetGrid().Rows[i].Cells[j].Value = GetGrid().Rows[rowIndex].Cells[j].Value;
                                GetGrid().Rows[i - 1].RowSpanExists = false;
                                GetGrid().Rows[i].Cells[j].IsRowMergeContinue = false;
                                GetGrid().Rows[i].Cells[j].IsRowMergeStart = true;
                            }
                            // Only the first row past the page bottom is split for each cell.
                            break;
                        }
                    }
                    rowSpanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the height left over from drawing the row's earlier part on
        // a previous page.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page can never fit, so it is broken across pages when allowed,
        // or else drawn at full height and reported unfinished.
        if (height > currentPageSize.Height)
        {
            if (GetGrid().AllowCrossPages)
            {
                result.SetFinished(true);
                drawRowWithBreak(ref result, row, height);
            }
            else
            {
                result.SetFinished(false);
                drawRowCells(ref result, row, height);
            }
        }
        else if (currentBounds.Y + height > currentPageSize.Height || currentBounds.Y + rowSpanHeight > currentPageSize.Height)
        {
            result.SetFinished(false);
        }
        else
        {
            result.SetFinished(true);
            drawRowCells(ref result, row, height);
        }
        return result;
    }

    /// <summary>
    /// Draws the part of an over-tall row that fits on this page and leaves in RowBreakHeight how
    /// much remains. Example: Y 700, height 300 and page height 842 leave 158 for the next page.
    /// </summary>
    private void drawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        result.SetBounds(new RectangleF(location, SizeF.Empty));
        // Zero for a row's first part; the page height when continuing a row already broken.
        rowBreakHeight = row.RowBreakHeight > 0f ? currentPageSize.Height : 0f;
        row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;

        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            // A cell as tall as the row that holds a nested grid clears the break height, since
            // that grid is laid out on its own.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                    row.RowBreakHeight = 0f;
                else
                    row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
            }
        }

        for (int i = startColInd; i <= endColInd; i++)
        {
            // A cell whose span runs past the last column of this range is clipped, and the cells
            // it covers are not marked as merge continuations. Example: endColInd 3 and a cell at
            // 2 with span 3 is clipped.
            bool clipped = row.Cells[i].ColumnSpan + i > endColInd + 1 && row.Cells[i].ColumnSpan > 1;
            if (!clipped)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }

            // Both branches give the page client height, as rowBreakHeight is either zero or that
            // height.
            SizeF size = new SizeF(GetGrid().Columns[i].Width, rowBreakHeight > 0 ? rowBreakHeight : currentPageSize.Height);
            // A column's format replaces the cell's only when the cell still uses default
            // settings.
            if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
                row.Cells[i].StringFormat = GetGrid().Columns[i].Format;

            PdfStringLayoutResult stringResult = row.Cells[i].DrawCell(canvas, new RectangleF(location, size), clipped);

            // If a row is break, whole grid is break.
            if (row.RowBreakHeight > 0 && stringResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
            }

            // The row counts as finished only if every cell in the range finished drawing.
            result.SetFinished(result.GetFinished() && row.Cells[i].FinishedDrawingCell);
            location.X += GetGrid().Columns[i].Width;
        }

        // A continued row moves Y by a page height; a first part moves it by the row's full
        // height.
        currentBounds.Y += rowBreakHeight > 0 ? rowBreakHeight : height;
        result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    /// <summary>
    /// Draws the cells of the current column range in one strip at the given height, grown to fit
    /// any leftover text, and moves Y down by that height.
    /// </summary>
    private void drawRowCells(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        result.SetBounds(new RectangleF(location, SizeF.Empty));

        // Layout height of the cells with remaining text.
        height = measureRow(row, height);

        for (int i = startColInd; i <= endColInd; i++)
        {
            bool clipped = i > endColInd + 1 && row.Cells[i].ColumnSpan > 1;
            if (!clipped)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(GetGrid().Columns[i].Width, height);
            if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
                row.Cells[i].StringFormat = GetGrid().Columns[i].Format;

            // A cell spanning beyond this range, with more columns after it, marks the range's
            // last column as the overflow point.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > endColInd && endColInd < row.Cells.Count - 1)
                row.RowOverflowIndex = endColInd;

            PdfStringLayoutResult r = row.Cells[i].DrawCell(canvas, new RectangleF(location, size), clipped);
            // Text of such a cell that did not fit moves into the first cell after the range, with
            // the same format and style, so the next column range shows it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > endColInd
                && r != null && r.Remainder != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = r.Remainder;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }

            location.X += GetGrid().Columns[i].Width;
        }

        currentBounds.Y += height;
        result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest cell in the range that still has
    /// remaining text; cells without remaining text are ignored.
    /// </summary>
    float measureRow(PdfGridRow row, float rowHeight)
    {
        float maximumHeight = 0f;
        for (int i = this.startColInd; i <= this.endColInd; i++)
        {
            if (string.IsNullOrEmpty(row.Cells[i].RemainingString))
                continue;
            maximumHeight = Math.Max(maximumHeight, row.Cells[i].MeasureHeight());
        }
        return Math.Max(rowHeight, maximumHeight);
    }

    /// <summary>
    /// Returns true when a handler cancels; the handler may also replace the bounds and start row
    /// index through the reference parameters. Without a subscribed handler nothing changes and
    /// false is returned.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF location, ref int startRowIndex)
    {
        bool cancel = false;
        if (GetElement().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(location, page, startRowIndex);
            GetElement().OnBeginPageLayout(args);
            cancel = args.Cancel;
            location = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The arguments are created even when no handler runs, so callers can always read Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (GetElement().RaiseEndPageLayout)
        {
            GetElement().OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Splits the columns into ranges that fit the page width.
    /// </summary>
    private void measureColumnRanges()
    {
        // Each time the running width passes the page width, the columns that fit from the range's
        // start close a range. Example: page width 100 and four columns of 40 give ranges [0, 1]
        // and [2, 3].
        int startPosition_x = 0;
        int endPosition_x = 0;
        float columnSumWidth = 0;
        float pageWidth = currentBounds.Width;
        for (int i = 0; i < GetGrid().Columns.Count; i++)
        {
            columnSumWidth += GetGrid().Columns[i].Width;
            if (columnSumWidth > pageWidth)
            {
                float rangeWidth = 0f;
                for (int j = startPosition_x; j <= i; j++)
                {
                    rangeWidth += GetGrid().Columns[j].Width;
                    if (rangeWidth > pageWidth)
                        break;
                    endPosition_x = j;
                }
                this.columnRanges.Add(new int[] { startPosition_x, endPosition_x });
                startPosition_x = endPosition_x + 1;
                columnSumWidth = 0;
            }
        }
        // The last range takes every column from the start position to the last column.
        this.columnRanges.Add(new int[] { startPosition_x, GetGrid().Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the next page of the section, adding one if needed.
    /// </summary>
    public PdfNewPage AddNewPage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage page = null;
        int index = section.IndexOf(currentPage);
        if (index != section.Count - 1)
            page = section[index + 1];
        else
            page = section.Add();

        currentPageSize = page != null ? page.GetClientSize() : canvas.ClientSize;
        canvas = page.Canvas;
        // Bounds reset to the page's client area; non-empty paginate bounds supply the X, Y and
        // height while the width stays the page's.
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
    /// Returns null for a null prototype, the prototype itself when it is already a grid format,
    /// and otherwise a grid format built from it.
    /// </summary>
    private PdfGridLayoutFormat CreateLayoutFormat(PdfTextLayout prototype)
    {
        PdfGridLayoutFormat layout = prototype as PdfGridLayoutFormat;
        if (prototype != null)
        {
            if (prototype is PdfGridLayoutFormat)
            {
                layout = prototype as PdfGridLayoutFormat;
            }
            else
            {
                layout = new PdfGridLayoutFormat(prototype);
            }
        }
        return layout;
    }

    private PdfGridLayoutResult GetLayoutResult()
    {
        // Height runs from the grid's start to the current Y. Example: start Y 50 and current Y
        // 400 give 350.
        RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        return new PdfGridLayoutResult(currentPage, bounds);
    }

    /// <summary>
    /// A format counts as default only if every compared setting equals that of a newly constructed
    /// format.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment)
            return false;
        if (format.FirstLineIndent != defaultFormat.FirstLineIndent)
            return false;
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent)
            return false;
        if (format.SubSuperScript != defaultFormat.SubSuperScript)
            return false;
        if (format.RightToLeft != defaultFormat.RightToLeft)
            return false;
        if (format.WordWrap != defaultFormat.WordWrap)
            return false;
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces)
            return false;
        if (format.ClipPath != defaultFormat.ClipPath)
            return false;
        if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor)
            return false;
        if (format.LineAlignment != defaultFormat.LineAlignment)
            return false;
        if (format.LineSpacing != defaultFormat.LineSpacing)
            return false;
        if (format.LineLimit != defaultFormat.LineLimit)
            return false;
        if (format.NoClip != defaultFormat.NoClip)
            return false;
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing)
            return false;
        if (format.WordSpacing != defaultFormat.WordSpacing)
            return false;
        return true;
    }
    #endregion

    #region class LayoutState
    /// <summary>
    /// Outcome of drawing one row: whether it finished, plus its bounds.
    /// </summary>
    internal class LayoutState
    {
        bool finished;
        RectangleF bounds;

        /// <summary>
        /// Gets whether the row was drawn completely.
        /// </summary>
        public bool GetFinished()
        {
            return finished;
        }

        /// <summary>
        /// Sets whether the row was drawn completely.
        /// </summary>
        public void SetFinished(bool value)
        {
            finished = value;
        }

        /// <summary>
        /// Gets the bounds of the drawn row.
        /// </summary>
        public RectangleF GetBounds()
        {
            return bounds;
        }

        /// <summary>
        /// Sets the bounds of the drawn row.
        /// </summary>
        public void SetBounds(RectangleF value)
        {
            bounds = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutState" /> class.
        /// </summary>
        public LayoutState()
        {
            this.bounds = default(RectangleF);
        }
    }
    #endregion
}
