/*
 * Lays out a PDF grid's header and body rows onto one canvas or across pages, and can split wide
 * grids into column ranges drawn one after another. Draw builds layout parameters and passes them
 * to jfr, and Layout then fills the shared fields (current page, canvas, client size, layout
 * bounds, row origin, column ranges) before LayoutOnPage walks each column range and row. The
 * DrawRow overloads read firstColumn and lastColumn and push layoutBounds.Y down as rows are
 * placed, while GetNextPage resets those fields for a following page. Because every step mutates
 * the same fields, Layout must run before LayoutOnPage, and the caller must assign currentPage
 * after each GetNextPage.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex;
using System.Drawing;

internal partial class PdfGridLayouter : GridLayouterBase
{
    /// <summary>
    /// Uses an 'as' cast on jfo(), so this is null when that object is not a PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return jfo() as PdfGrid;
        }
    }
    /// <summary>
    /// columnRanges starts empty, and Layout appends to it; each entry is a two-element {first,
    /// last} pair of inclusive column indexes.
    /// </summary>
    internal PdfGridLayouter(PdfGrid grid)
        : base(grid)
    {
        columnRanges = new System.Collections.Generic.List<int[]>();
    }
    /// <summary>
    /// A zero-size rectangle means Layout takes the width from the canvas client size, because it
    /// only uses a bounds width greater than zero.
    /// </summary>
    public void Draw(PdfCanvas canvas, System.Drawing.PointF point)
    {

        RectangleF bounds = new RectangleF(point, SizeF.Empty);
        Draw(canvas, bounds);
    }
    /// <summary>
    /// The canvas is stored in the field before jfr because no page is set on these parameters, and
    /// Layout then falls back to this canvas for sizes and drawing.
    /// </summary>
    public void Draw(PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        this.canvas = canvas;

        jfr(param);
    }
    /// <summary>
    /// Example: bounds at (10, 20) with width 0 on a 500x700 canvas gives layoutBounds (10, 20,
    /// 500, 700); a width of 300 would replace the 500.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(nameof(param));
        }
        GetFormat(param.Format);
        currentPage = param.Page;
        // clientSize is read before canvas is swapped to the page canvas, and the following
        // layoutBounds line then uses the swapped canvas's client size for its height.
        clientSize = (currentPage != null) ? currentPage.GetClientSize() : canvas.ClientSize;
        canvas = (currentPage != null) ? currentPage.Canvas : canvas;
        layoutBounds = new System.Drawing.RectangleF(param.Bounds.Location, canvas.ClientSize);
        layoutBounds.Width = (param.Bounds.Width > 0) ? param.Bounds.Width : layoutBounds.Width;
        rowOrigin = param.Bounds.Location;
        // With horizontal overflow, DetermineColumnDraw splits the columns into ranges that fit
        // layoutBounds.Width; otherwise a single range covers every column after fsq receives the
        // bounds.
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.fsw();

            DetermineColumnDraw();

        }
        else
        {
            Grid.fsq(layoutBounds);
            columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }

        PdfGridLayoutResult layoutResult = LayoutOnPage(param);
        return layoutResult;
    }
    /// <summary>
    /// Each pass of the outer loop sets firstColumn and lastColumn, which the DrawRow methods read,
    /// and then draws the headers and every row for that range. pagesVisitedOnAdjustment records,
    /// per page, the first column range drawn on it, and ReArrangePages uses it when overflow goes
    /// to the next page.
    /// </summary>
    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endLayoutArgs = null;
        PdfGridLayoutResult gridLayoutResult = null;
        Dictionary<PdfPageBase, int[]> pagesVisitedOnAdjustment = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] visitedColumnOnAdjustment in columnRanges)
        {
            firstColumn = visitedColumnOnAdjustment[0];
            lastColumn = visitedColumnOnAdjustment[1];
            // A cancel from the begin-page handler stops the loop, so no further column ranges are
            // drawn.
            if (RaiseBeforePageLayout(currentPage, ref layoutBounds, ref startRowIndex))
            {
                gridLayoutResult = new PdfGridLayoutResult(currentPage, layoutBounds);
                break;
            }

            foreach (PdfGridRow headerRow in Grid.Headers)
            {

                DrawRow(headerRow);
            }

            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float startY = layoutBounds.Y;
                // The ContainsKey check keeps only the first column range seen on each page.
                if (currentPage != null && !pagesVisitedOnAdjustment.ContainsKey(currentPage))
                {
                    pagesVisitedOnAdjustment.Add(currentPage, visitedColumnOnAdjustment);
                }

                LayoutState layout = DrawRow(row);
                // sameY is true when DrawRow placed nothing, because every drawing path advances
                // layoutBounds.Y and the no-fit path does not.
                bool sameY = startY == layoutBounds.Y;

                // Paging only happens when the parameters carry a page; drawing straight onto a
                // canvas leaves an unfinished row as it is.
                while (!layout.Finished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // When a child grid has moved to another page, each cell of this row gets ftu
                    // on that page. The cells are placed from PaginateBounds shifted by
                    // param.Bounds.X, and each cell is at least as wide as its column.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF parentBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        for (int cellIdx = 0; cellIdx < row.Cells.Count; cellIdx++)
                        {
                            PdfGridCell cell = row.Cells[cellIdx];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIdx].Width);
                            cell.ftu(ref canvas, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
                            parentBounds.X += cellWidth;
                            // Skips the columns covered by a span: a cell at index 0 with
                            // ColumnSpan 3 adds 2, and the loop's increment then moves to index 3.
                            cellIdx += cell.ColumnSpan - 1;
                        }
                    }

                    endLayoutArgs = RaisePageLayouted(pageResult);
                    // sameY means nothing was drawn here, so this loop stops and the no-fit block
                    // below moves the row to a new page.
                    if (endLayoutArgs.Cancel || sameY)
                    {
                        break;
                    }

                    // With AllowCrossPages the same row is drawn again on the next page until it
                    // finishes or the handler cancels. Otherwise the page advances only if rows
                    // remain, and the row is not redrawn.
                    if (Grid.AllowCrossPages)
                    {
                        currentPage = GetNextPage(format);
                        layout = DrawRow(row);
                    }
                    else
                    {
                        if (rowIndex < rowCount)
                        {
                            currentPage = GetNextPage(format);
                        }
                        break;
                    }
                }

                // Handles a row that did not fit at all: it moves to the next page, raises the
                // begin event, repeats the headers when RepeatHeader is set, and draws the row
                // there.
                if (!layout.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage && sameY)
                {
                    // rowOrigin.X is saved before GetNextPage resets layoutBounds, so the
                    // horizontal offset survives. Example: X was 20 and PaginateBounds.X is 10, so
                    // the new X is 30.
                    rowOrigin.X = layoutBounds.X;
                    currentPage = GetNextPage(format);
                    RaiseBeforePageLayout(currentPage, ref layoutBounds, ref startRowIndex);
                    rowOrigin.Y = layoutBounds.Y;
                    layoutBounds.X += rowOrigin.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in Grid.Headers)
                        {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }

                // Layout continues where the nested grid ended: its page, canvas, origin and
                // bottom edge become the current state.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    canvas = currentPage.Canvas;
                    rowOrigin = row.NestedGridLayoutResult.Bounds.Location;
                    layoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid ended on a later page, the parent row's cells are drawn
                    // on each page from the one after param.Page through the end page. Full pages
                    // use layoutBounds.Height, and the last page uses the nested result's bottom.
                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        int startPageIndex = section.cyk(param.Page) + 1;
                        int endPageIndex = section.cyk(currentPage);
                        for (int pageIdx = startPageIndex; pageIdx < endPageIndex + 1; pageIdx++)
                        {
                            PdfCanvas pageCanvas = section[pageIdx].Canvas;
                            PointF p = format.PaginateBounds.Location;
                            float cellHeight = (pageIdx == endPageIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : layoutBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                p.X += param.Bounds.X;
                            }
                            for (int cellIdx = 0; cellIdx < row.Cells.Count; cellIdx++)
                            {
                                PdfGridCell cell = row.Cells[cellIdx];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIdx].Width);
                                cell.ftu(ref pageCanvas, new RectangleF(p, new SizeF(cellWidth, cellHeight)));
                                p.X += cellWidth;
                                cellIdx += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Every range except the last is followed by a new page, but only when paginating and
            // the layout type is not OnePage.
            if (columnRanges.IndexOf(visitedColumnOnAdjustment) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                currentPage = GetNextPage(format);
            }
        }

        gridLayoutResult = GetLayoutResult();
        // Only the NextPage overflow type reorders the pages that were produced.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReArrangePages(pagesVisitedOnAdjustment);
        }

        // The end event is raised for the whole result as well as for each page.
        RaisePageLayouted(gridLayoutResult);
        return gridLayoutResult;
    }

    /// <summary>
    /// Takes each visited page out of its section and the document, then adds them back with a
    /// stride of max(1, pages / ranges). Example: 4 pages and 2 ranges give stride 2, so column
    /// index 0 adds pages 0 and 2, index 1 adds 1 and 3, and later indexes find them already
    /// present. Order follows the dictionary's key enumeration, and only PdfNewPage instances are
    /// added back.
    /// </summary>
    private void ReArrangePages(Dictionary<PdfPageBase, int[]> pagesVisitedOnAdjustment)
    {
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> pagesToMove = new List<PdfPageBase>();
        foreach (PdfPageBase page in pagesVisitedOnAdjustment.Keys)
        {
            page.Section = null;
            pagesToMove.Add(page);
            document.Pages.Remove(page);
        }

        for (int columnIndex = 0; columnIndex < pagesVisitedOnAdjustment.Count; columnIndex++)
        {
            int movedPageCountPerAdjustedColumn = Math.Max(1, pagesVisitedOnAdjustment.Count / columnRanges.Count);
            for (int index = columnIndex; index < pagesVisitedOnAdjustment.Count; index += movedPageCountPerAdjustedColumn)
            {
                PdfPageBase page = pagesToMove[index];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }
    /// <summary>
    /// Decides whether the row fits the space left on the page and draws it if so. A LayoutState
    /// with Finished false tells LayoutOnPage to move on to another page. Row spans are summed
    /// first and may be split in place so that the part below the page edge restarts on a later
    /// row.
    /// </summary>
    private LayoutState DrawRow(PdfGridRow row)
    {
        LayoutState layout = new LayoutState();
        float rowHeight = 0;
        if (row.RowSpanExists)
        {
            int maxRowSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }

            // Example: row 3 with a largest RowSpan of 2 sums the heights of rows 3 and 4.
            for (int spannedRow = rowIndex; spannedRow < rowIndex + maxRowSpan; spannedRow++)
            {
                rowHeight += Grid.Rows[spannedRow].Height;
            }

            // Each cell accumulates its own spanned rows until layoutBounds.Y plus the sum passes
            // the client height. At that row, every cell in the starting row with the same span is
            // cut there.
            if (rowHeight > layoutBounds.Height)
            {
                rowHeight = 0;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxRowSpan = cell.RowSpan;
                    for (int row2Index = rowIndex; row2Index < rowIndex + maxRowSpan; row2Index++)
                    {
                        rowHeight += Grid.Rows[row2Index].Height;
                        if (!(layoutBounds.Y + rowHeight > clientSize.Height))
                        {
                            continue;
                        }

                        for (int cellIdx = 0; cellIdx < Grid.Rows[rowIndex].Cells.Count; cellIdx++)
                        {
                            if (Grid.Rows[rowIndex].Cells[cellIdx].RowSpan != maxRowSpan)
                            {
                                continue;
                            }

                            // Example: RowSpan 4 starting at row 2, overflowing at row 4, leaves 2
                            // on the top cell; row 4 gets RowSpan 2, copies of the value, style
                            // and format, and becomes a merge start. A cut at the first row keeps
                            // a span of 1.
                            int rowWithRowSpan = row2Index - rowIndex;
                            Grid.Rows[rowIndex].Cells[cellIdx].RowSpan = (rowWithRowSpan == 0) ? 1 : rowWithRowSpan;

                            Grid.Rows[row2Index].Cells[cellIdx].RowSpan = maxRowSpan - rowWithRowSpan;
                            Grid.Rows[row2Index].Cells[cellIdx].StringFormat = Grid.Rows[rowIndex].Cells[cellIdx].StringFormat;
                            Grid.Rows[row2Index].Cells[cellIdx].Style = Grid.Rows[rowIndex].Cells[cellIdx].Style;
                            Grid.Rows[row2Index].Cells[cellIdx].ColumnSpan = Grid.Rows[rowIndex].Cells[cellIdx].ColumnSpan;
                            Grid.Rows[row2Index].Cells[cellIdx].Value = Grid.Rows[rowIndex].Cells[cellIdx].Value;
                            Grid.Rows[row2Index - 1].RowSpanExists = false;
                            Grid.Rows[row2Index].Cells[cellIdx].IsRowMergeContinue = false;
                            Grid.Rows[row2Index].Cells[cellIdx].IsRowMergeStart = true;
                        }
                        break;
                    }

                    // Reset so each cell's spanned height is measured on its own.
                    rowHeight = 0;
                }
            }
        }

        // A positive RowBreakHeight is the leftover part of a row broken on an earlier page, and
        // it replaces the full height.
        float height = (row.RowBreakHeight > 0) ? row.RowBreakHeight : row.Height;
        // A row taller than the whole page is drawn with breaks when AllowCrossPages is set.
        // Otherwise it is drawn at full height but still reported as unfinished.
        if (height > clientSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                layout.Finished = true;
                DrawRowWithBreak(ref layout, row, height);
            }
            else
            {
                layout.Finished = false;
                DrawRow(ref layout, row, height);
            }
        }
        else if (layoutBounds.Y + height > clientSize.Height || layoutBounds.Y + rowHeight > clientSize.Height)
        {
            layout.Finished = false;
        }
        else
        {
            layout.Finished = true;
            DrawRow(ref layout, row, height);
        }

        return layout;
    }
    /// <summary>
    /// Draws the part of a too-tall row that fits and stores the overflow in RowBreakHeight for the
    /// next page. Example: Y 100, height 900 and client height 800 give RowBreakHeight 200.
    /// </summary>
    private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
    {
        System.Drawing.PointF cellLocation = layoutBounds.Location;
        result.Bounds = new System.Drawing.RectangleF(cellLocation, System.Drawing.SizeF.Empty);
        // Read before RowBreakHeight is overwritten, so this is nonzero only when the row was
        // already continuing from an earlier break.
        savedRowBreakHeight = (row.RowBreakHeight > 0) ? clientSize.Height : 0;
        row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fuj();
            // A cell whose own height equals the row height clears the break when it holds a
            // nested grid, since that grid pages itself; other such cells keep the overflow
            // amount.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0;
                }
                else
                {
                    row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
                }
            }
        }

        for (int startCellIndex = firstColumn; startCellIndex <= lastColumn; startCellIndex++)
        {
            // A spanning cell that reaches past lastColumn keeps its width. Example: lastColumn 2
            // and a cell at 2 with ColumnSpan 2 give 4 > 3, so its covered cells are not marked as
            // merge continuations.
            bool preserveCellWidth = (row.Cells[startCellIndex].ColumnSpan + startCellIndex > lastColumn + 1) && row.Cells[startCellIndex].ColumnSpan > 1;
            if (!preserveCellWidth)
            {
                for (int extraSpan = 1; extraSpan < row.Cells[startCellIndex].ColumnSpan; extraSpan++)
                {
                    row.Cells[startCellIndex + extraSpan].IsCellMergeContinue = true;
                }
            }

            System.Drawing.SizeF cellSize = new System.Drawing.SizeF(Grid.Columns[startCellIndex].Width, (savedRowBreakHeight > 0) ? savedRowBreakHeight : clientSize.Height);
            // The column's format is copied only when the cell's own format is still the default.
            if (!IsDefaultFormat(Grid.Columns[startCellIndex].Format) && IsDefaultFormat(row.Cells[startCellIndex].StringFormat))
            {
                row.Cells[startCellIndex].StringFormat = Grid.Columns[startCellIndex].Format;
            }

            PdfStringLayoutResult layoutResult = row.Cells[startCellIndex].ftv(canvas, new RectangleF(cellLocation, cellSize), preserveCellWidth);
            // While a break remains, the cell is marked unfinished and keeps its leftover text,
            // using an empty string when there is no remainder; ReCalculateHeight later measures
            // that text.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                row.Cells[startCellIndex].FinishedDrawingCell = false;
                row.Cells[startCellIndex].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
            }

            // The row is finished only if every drawn cell finished.
            result.Finished = result.Finished && row.Cells[startCellIndex].FinishedDrawingCell;
            cellLocation.X += Grid.Columns[startCellIndex].Width;
        }

        // Y advances by the full page height on a continuation pass, otherwise by the row height.
        layoutBounds.Y += (savedRowBreakHeight > 0) ? savedRowBreakHeight : height;
        result.Bounds = new System.Drawing.RectangleF(result.Bounds.Location, new System.Drawing.SizeF(cellLocation.X, cellLocation.Y));
    }
    /// <summary>
    /// Draws the cells from firstColumn to lastColumn side by side at layoutBounds.Location with
    /// one shared height, then moves Y down by that height.
    /// </summary>
    private void DrawRow(ref LayoutState result, PdfGridRow row, float height)
    {
        System.Drawing.PointF cellLocation = layoutBounds.Location;
        result.Bounds = new System.Drawing.RectangleF(cellLocation, System.Drawing.SizeF.Empty);
        height = ReCalculateHeight(row, height);
        int startCellIndex = firstColumn;
        while (startCellIndex <= lastColumn)
        {
            bool preserveCellWidth = (startCellIndex > lastColumn + 1) && row.Cells[startCellIndex].ColumnSpan > 1;
            if (!preserveCellWidth)
            {
                for (int extraSpan = 1; extraSpan < row.Cells[startCellIndex].ColumnSpan; extraSpan++)
                {
                    row.Cells[startCellIndex + extraSpan].IsCellMergeContinue = true;
                }
            }

            System.Drawing.SizeF cellSize = new System.Drawing.SizeF(Grid.Columns[startCellIndex].Width, height);
            if (!IsDefaultFormat(Grid.Columns[startCellIndex].Format) && IsDefaultFormat(row.Cells[startCellIndex].StringFormat))
            {
                row.Cells[startCellIndex].StringFormat = Grid.Columns[startCellIndex].Format;
            }

            // When a cell spans beyond this range and the row has more columns, ccf from the draw
            // result is moved into the cell after lastColumn with the same format and style.
            // Example: lastColumn 2, six cells and a span of 4 set RowOverflowIndex 2, so cell 3
            // receives ccf.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[startCellIndex].ColumnSpan > lastColumn && lastColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = lastColumn;
            }

            PdfStringLayoutResult layoutResult = row.Cells[startCellIndex].ftv(canvas, new RectangleF(cellLocation, cellSize), preserveCellWidth);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[startCellIndex].ColumnSpan > lastColumn
                && layoutResult != null && layoutResult.ccf != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.ccf;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[startCellIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[startCellIndex].Style;
            }

            cellLocation.X += Grid.Columns[startCellIndex].Width;
            startCellIndex++;
        }
        layoutBounds.Y += height;

        result.Bounds = new System.Drawing.RectangleF(result.Bounds.Location, new System.Drawing.SizeF(cellLocation.X, cellLocation.Y));
    }
    /// <summary>
    /// Returns the larger of the given height and fuj() of each cell in range that still has
    /// RemainingString. Example: height 20 with one leftover cell measuring 35 gives 35; with no
    /// leftovers it returns 20.
    /// </summary>
    private float ReCalculateHeight(PdfGridRow row, float height)
    {
        float newHeight = 0;
        for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
        {
            if (!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
            {
                newHeight = Math.Max(newHeight, row.Cells[columnIndex].fuj());
            }
        }

        return Math.Max(height, newHeight);
    }
    /// <summary>
    /// Returns the handler's Cancel and copies back the bounds and start row it may have changed.
    /// If the event flag is off, it returns false and leaves both refs untouched.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow)
    {
        if (jfo().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs beginLayoutArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);

            jfo().bhd(beginLayoutArgs);
            bool cancel = beginLayoutArgs.Cancel;
            bounds = beginLayoutArgs.Bounds;
            startRow = beginLayoutArgs.StartRowIndex;
            return cancel;
        }
        return false;
    }
    /// <summary>
    /// The arguments are returned even when the event is not raised, so callers can always read
    /// Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs endLayoutArgs = new PdfGridEndPageLayoutEventArgs(result);
        if (jfo().RaiseEndPageLayout)
        {
            jfo().bhd(endLayoutArgs);
        }

        return endLayoutArgs;
    }
    /// <summary>
    /// A format counts as default only if every listed field matches a freshly constructed
    /// PdfStringFormat. The format must not be null, since its fields are read directly.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        // Check the fields
        LanvoDex.Graphics.PdfStringFormat cloned = new LanvoDex.Graphics.PdfStringFormat();
        if (format.Alignment != cloned.Alignment)
            return false;
        if (format.LineAlignment != cloned.LineAlignment)
            return false;
        if (format.ParagraphIndent != cloned.ParagraphIndent)
            return false;
        if (format.FirstLineIndent != cloned.FirstLineIndent)
            return false;
        if (format.CharacterSpacing != cloned.CharacterSpacing)
            return false;
        if (format.ClipPath != cloned.ClipPath)
            return false;
        if (format.WordSpacing != cloned.WordSpacing)
            return false;
        if (format.RightToLeft != cloned.RightToLeft)
            return false;
        if (format.LineSpacing != cloned.LineSpacing)
            return false;
        if (format.SubSuperScript != cloned.SubSuperScript)
            return false;
        if (format.HorizontalScalingFactor != cloned.HorizontalScalingFactor)
            return false;
        if (format.NoClip != cloned.NoClip)
            return false;
        if ( format.MeasureTrailingSpaces != cloned.MeasureTrailingSpaces)
            return false;
        if (format.WordWrap != cloned.WordWrap)
            return false;
        if (format.LineLimit != cloned.LineLimit)
            return false;
        return true;
    }
    /// <summary>
    /// Fills columns greedily into ranges no wider than layoutBounds.Width. Example: width 100 and
    /// four columns of 40 overflow at index 2; the ranges become {0,1}, then the rest {2,3}.
    /// </summary>
    private void DetermineColumnDraw()
    {
        int startIndex = 0;
        int endIndex = 0;

        float width = 0;
        float fullWidth = layoutBounds.Width;

        for (int index = 0; index < Grid.Columns.Count; index++)
        {
            width += Grid.Columns[index].Width;
            if (!(width > fullWidth))
            {
                continue;
            }

            float compareWidth = 0;
            for (int index1 = startIndex; index1 <= index; index1++)
            {
                compareWidth += Grid.Columns[index1].Width;
                if (compareWidth > fullWidth)
                {
                    break;
                }

                endIndex = index1;
            }

            columnRanges.Add(new int[] { startIndex, endIndex });
            startIndex = endIndex + 1;
            width = 0;
        }

        columnRanges.Add(new int[] { startIndex, Grid.Columns.Count - 1 });
    }
    /// <summary>
    /// Returns the next page in the section, or appends one at the end. It resets clientSize,
    /// canvas and layoutBounds to that page's client area; a non-empty PaginateBounds supplies X, Y
    /// and height while the width stays the page's. currentPage is not changed here, so callers
    /// assign the result.
    /// </summary>
    public PdfNewPage GetNextPage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage newPage = null;
        int pageIndex = section.cyk(currentPage);
        if (pageIndex != section.Count - 1)
        {
            newPage = section[pageIndex + 1];
        }
        else
        {
            newPage = section.Add();
        }

        clientSize = (newPage == null) ? canvas.ClientSize : newPage.GetClientSize();
        canvas = newPage.Canvas;
        layoutBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, newPage.GetClientSize());
        if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
        {
            layoutBounds.X = format.PaginateBounds.X;
            layoutBounds.Y = format.PaginateBounds.Y;
            layoutBounds.Height = format.PaginateBounds.Size.Height;
        }
        return newPage;
    }
    /// <summary>
    /// A PdfGridLayoutFormat is returned as is, any other format is wrapped, and null stays null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridLayoutFormat = format as PdfGridLayoutFormat;
        if (format != null && gridLayoutFormat == null)
        {
            gridLayoutFormat = new PdfGridLayoutFormat(format);
        }

        return gridLayoutFormat;
    }
    /// <summary>
    /// The height covers what was placed since the row origin on the current page. Example: origin
    /// Y 50 and layoutBounds.Y 300 give a height of 250.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(rowOrigin, new SizeF(layoutBounds.Width, layoutBounds.Y - rowOrigin.Y));


        PdfGridLayoutResult gridLayoutResult = new PdfGridLayoutResult(currentPage, bounds);
        return gridLayoutResult;
    }

    internal partial class LayoutState
    {
        /// <summary>
        /// False tells LayoutOnPage the row still needs space on another page.
        /// </summary>
        public bool Finished
        {
            get
            {
                return finished;
            }
            set
            {
                finished = value;
            }
        }
        /// <summary>
        /// Starts at the row's first cell location; its size holds the end point reached after the
        /// last drawn cell.
        /// </summary>
        public System.Drawing.RectangleF Bounds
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
