/*
 * Lays out a PdfGrid on one page or across several pages and draws it. LayoutGridPages reads the
 * page, canvas and bounds from the layout parameters and splits the columns into ranges: several
 * ranges when horizontal overflow is allowed, otherwise one range holding every column.
 * InternalLayout then draws the headers and rows for each range. DrawRow decides whether each row
 * fits, draws it through DrawBrokenRow or DrawRowCells, and new pages come from AddLayoutPage. The
 * fields currentPage, currentCanvas, clientSize and layoutBounds form a cursor that these methods
 * share, and layoutBounds.Y moves down as each row is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

/// <summary>
/// Represents a PdfGrid layouter class.
/// </summary>
/// <hidden>true</hidden>
internal class PdfGridLayouter : ElementLayouter
{
    #region Fields
    /// <summary>
    /// Canvas that rows are drawn on. LayoutGridPages switches it to the page canvas when a page is
    /// given, and AddLayoutPage switches it to the next page's canvas.
    /// </summary>
    private PdfCanvas currentCanvas;
    private PdfPageBase currentPage;
    /// <summary>
    /// Usable size of the current page or canvas. A row fits only while layoutBounds.Y plus its
    /// height stays within clientSize.Height.
    /// </summary>
    private SizeF clientSize;
    /// <summary>
    /// Drawing cursor. Y is the top of the next row and grows by the height of each drawn row; X
    /// and Width place the columns horizontally.
    /// </summary>
    private RectangleF layoutBounds;
    /// <summary>
    /// Inclusive first and last column indexes, one pair per pass over the rows. For example,
    /// widths 100, 100 and 100 in a 250-wide area give the pairs {0,1} and {2,2}.
    /// </summary>
    private List<int[]> columnRanges = new List<int[]>();
    /// <summary>
    /// Inclusive column range that DrawBrokenRow, DrawRowCells and GetRowHeight iterate over.
    /// InternalLayout sets it for each column range.
    /// </summary>
    private int firstColumn;
    private int lastColumn;
    /// <summary>
    /// Start row index passed to the begin-page event and written back from it; the drawing code
    /// does not read it.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left of the area drawn on the current page. InternalLayout() takes layoutBounds.Y minus
    /// this Y as the height of the result.
    /// </summary>
    private PointF layoutOrigin;
    /// <summary>
    /// Non-zero only while drawing a continuation of a broken row. In that case the cursor advances
    /// by this amount, the full client height, instead of by the row height.
    /// </summary>
    private float pendingRowBreakHeight;
    #endregion

    #region Properties

    internal PdfGrid LayoutGrid
    {
        // Null when Element is not a PdfGrid.
        get { return Element as PdfGrid; }
    }

    #endregion

    #region Constructor

    internal PdfGridLayouter(PdfGrid baseElement)
        : base(baseElement)
    {
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Lays out an element of controls and draws them.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas currentGraphics, PointF location)
    {
        // Passing an empty size gives a zero width, so LayoutGridPages falls back to the canvas
        // client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(currentGraphics, bounds);
    }
    /// <summary>
    /// Lays out an element of controls and draws them.
    /// </summary>
    public void LayoutInBounds(PdfCanvas currentGraphics, RectangleF bounds)
    {
        if (currentGraphics == null)
        {
            // The canvas is required because, with no page in the parameters, LayoutGridPages
            // takes the sizes and the drawing surface from currentCanvas.
            throw new ArgumentNullException(PdfSection.GetString(4, 10));
        }

        // These parameters carry bounds but no page, so the page-adding branches in
        // InternalLayout, which all test param.Page, never run and the grid stays on this canvas.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;

        currentCanvas = currentGraphics;

        Layout(param);
    }

    protected override PdfLayoutResult LayoutGridPages(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        // Page and canvas are fixed here before any row is drawn, because every draw method writes
        // to currentCanvas and compares against clientSize.
        currentPage = param.Page;
        clientSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
        currentCanvas = currentPage != null ? currentPage.Canvas : currentCanvas;
        // Location comes from the bounds and size from the canvas client area, but a positive
        // bounds width replaces the client width. For example, width 0 on a 500-wide canvas gives
        // 500.
        layoutBounds = new RectangleF(param.Bounds.Location, currentCanvas.ClientSize);
        layoutBounds.Width = param.Bounds.Width <= 0 ? layoutBounds.Width : param.Bounds.Width;
        layoutOrigin = param.Bounds.Location;

        if (LayoutGrid.Style.AllowHorizontalOverflow)
        {
            // Column widths must be measured before IterateColumns groups the columns by width.
            LayoutGrid.MeasureColumnsWidth();
            IterateColumns();
        }
        else
        {
            // Without horizontal overflow the header column range is adjusted to the bounds and
            // the whole grid is a single column range.
            LayoutGrid.AdjustHeaderColumnRange(layoutBounds);

            //One page layout
            columnRanges.Add(new int[] { 0, LayoutGrid.Columns.Count - 1 });
        }
        return InternalLayout(param);
    }
    #endregion

    #region Horizontal Key Processing

    /// <summary>
    /// For each column range, raises the begin event, draws the headers, then draws every row,
    /// adding pages when a row does not fit. It records each page a row starts on together with its
    /// column range. Afterwards it builds the final result, reorders pages when NextPage overflow
    /// is set, and raises the end event.
    /// </summary>
    private PdfGridLayoutResult InternalLayout(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetLayoutFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult result = null;
        // Maps each page that a row started on to the column range drawn there; ProcessAddPages
        // reorders these pages.
        Dictionary<PdfPageBase, int[]> addPages = new Dictionary<PdfPageBase, int[]>();

        foreach (int[] ranges in columnRanges)
        {
            firstColumn = ranges[0];
            lastColumn = ranges[1];

            // Raise BeginPageLayout event.
            if (RaiseBeginPageLayout(currentPage, ref layoutBounds, ref startRowIndex))
            {
                // A cancel from the begin event stops the loop over column ranges.
                result = new PdfGridLayoutResult(currentPage, layoutBounds);
                break;
            }

            foreach (PdfGridRow header in LayoutGrid.Headers)
            {
                // Headers are drawn at the start of every column range; their row state is
                // ignored.
                DrawRow(header);
            }

            int rowIndex = 0;
            int rowCount = LayoutGrid.Rows.Count;
            foreach (PdfGridRow row in LayoutGrid.Rows)
            {
                rowIndex++;
                // DrawRow leaves Y unchanged when a row does not fit at all, so comparing against
                // this start value tells an undrawn row apart from a partly drawn one.
                float startY = layoutBounds.Y;
                if (currentPage != null && !addPages.ContainsKey(currentPage))
                {
                    addPages.Add(currentPage, ranges);
                }
                RowLayoutState rowState = DrawRow(row);
                bool notDrawn = startY == layoutBounds.Y;

                // Runs only when laying out on pages. While the row is unfinished, it closes the
                // current page with a result and continues on another page.
                while (!rowState.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = InternalLayout();
                    // For a child grid that has moved onto a new page, the frame of each cell in
                    // the row is drawn over the height of the page result. Each step advances by
                    // the wider of the cell and its column and skips the columns the cell spans.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.DrawCellFrame(ref currentCanvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            i += cell.ColumnSpan - 1;
                        }
                    }

                    // Raise EndPageLayout event.
                    endArgs = RaiseEndPageLayout(pageResult);
                    // When the row was not drawn at all, the loop ends here and the block below
                    // moves the whole row to a new page.
                    if (endArgs.Cancel || notDrawn)
                    {
                        break;
                    }

                    // With cross-page rows, the rest of the row is drawn on the next page,
                    // repeating until DrawRow reports the row finished.
                    if (LayoutGrid.AllowCrossPages)
                    {
                        currentPage = AddLayoutPage(format);
                        rowState = DrawRow(row);
                    }
                    else
                    {
                        // Without cross-page rows, a new page is added only if more rows follow,
                        // and the loop ends.
                        if (rowIndex < rowCount)
                        {
                            currentPage = AddLayoutPage(format);
                        }
                        break;
                    }
                }

                // A row that did not fit on the old page is drawn on a new page, unless the layout
                // is OnePage or the begin event cancels. Headers are repeated first when
                // RepeatHeader is set.
                if (!rowState.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && notDrawn
                    && !RaiseBeginPageLayout(currentPage, ref layoutBounds, ref startRowIndex))
                {
                    // The old page's X is kept and added to the new page's X. For example, an old
                    // X of 30 and a paginate X of 10 give a new X of 40.
                    layoutOrigin.X = layoutBounds.X;
                    currentPage = AddLayoutPage(format);
                    layoutOrigin.Y = layoutBounds.Y;
                    layoutBounds.X += layoutOrigin.X;
                    if (LayoutGrid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in LayoutGrid.Headers)
                        {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }

                // When a cell held a nested grid, the cursor follows that grid's result: its page,
                // canvas, origin and bottom Y become current.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    currentCanvas = currentPage.Canvas;
                    layoutOrigin = row.NestedGridLayoutResult.Bounds.Location;
                    layoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid ended on a later page, cell frames are drawn on every
                    // page from the one after param.Page through the page where it ended. The last
                    // page uses the nested result's bottom as the frame height, and earlier pages
                    // use layoutBounds.Height.
                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        int index = section.IndexOf(param.Page) + 1;
                        int lastIndex = section.IndexOf(currentPage);
                        for (int pageIndex = index; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            PdfCanvas canvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : layoutBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.DrawCellFrame(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Each column range except the last is followed by a new page, so the next range
            // starts on a fresh page.
            if (columnRanges.IndexOf(ranges) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                currentPage = AddLayoutPage(format);
            }
        }

        // The final result spans from layoutOrigin down to the cursor on the current page.
        result = InternalLayout();

        if (LayoutGrid.Style.AllowHorizontalOverflow && LayoutGrid.Style.HorizontalOverflowType == HorizontalOverflowType.NextPage)
        {
            ProcessAddPages(addPages);
        }

        // Raise EndPageLayout event.
        RaiseEndPageLayout(result);

        return result;
    }

    private void ProcessAddPages(Dictionary<PdfPageBase, int[]> pages)
    {
        // Every recorded page is removed from the document and detached from its section, then
        // re-added in an order that steps through the list by a stride.
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> oldpages = new List<PdfPageBase>();
        //移除原有Pages
        foreach (PdfPageBase pdfPageBase in pages.Keys)
        {
            pdfPageBase.Section = null;
            oldpages.Add(pdfPageBase);
            document.Pages.Remove(pdfPageBase);
        }
        for (int i = 0; i < pages.Count; i++)
        {
            // The stride is the page count divided by the range count, at least 1. For pages A1,
            // A2, B1, B2 over two ranges the stride is 2, giving A1, B1, A2, B2, so the column
            // ranges of the same rows become neighbours.
            int count = Math.Max(1, pages.Count / columnRanges.Count);
            for (int index = i; index < pages.Count; index += count)
            {
                PdfPageBase pdfPageBase = oldpages[index];
                // Pages already re-added, and pages that are not PdfNewPage, are skipped; later
                // values of i revisit indexes that are already placed.
                if (document.Pages.IndexOf(pdfPageBase) != -1)
                {
                    continue;
                }
                if (!(pdfPageBase is PdfNewPage))
                {
                    continue;
                }
                document.Pages.add((pdfPageBase as PdfNewPage));
            }
        }
    }

    private RowLayoutState DrawRow(PdfGridRow row)
    {
        // Returns IsFinished false either when the row was not drawn because it does not fit below
        // the cursor, or when parts of it remain for another page.
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0;
        // spanHeight sums the heights of the rows covered by the largest row span. For example,
        // spans 1 and 3 over 20-high rows give 60.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = LayoutGrid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                spanHeight += LayoutGrid.Rows[i].Height;
            }
            // When the merged block is taller than the layout area, each spanning cell is walked
            // row by row. At the first row i whose bottom crosses the page bottom, every cell in
            // that row with the same span is cut in two.
            if (spanHeight > layoutBounds.Height)
            {
                spanHeight = 0;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int span = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + span; i++)
                    {
                        spanHeight += LayoutGrid.Rows[i].Height;
                        if (layoutBounds.Y + spanHeight > clientSize.Height)
                        {
                            for (int cellIndex = 0; cellIndex < LayoutGrid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (LayoutGrid.Rows[rowIndex].Cells[cellIndex].RowSpan != span)
                                {
                                    continue;
                                }
                                int rowsBefore = i - rowIndex;
                                PdfGridCell sourceCell = LayoutGrid.Rows[rowIndex].Cells[cellIndex];
                                PdfGridCell splitCell = LayoutGrid.Rows[i].Cells[cellIndex];
                                // The upper part keeps i - rowIndex rows, at least 1, and the cell
                                // at row i starts a new merge with the rest. For example, span 4
                                // from row 2 cut at row 4 gives 2 and 2.
                                sourceCell.RowSpan = rowsBefore == 0 ? 1 : rowsBefore;
                                splitCell.RowSpan = span - rowsBefore;
                                splitCell.StringFormat = sourceCell.StringFormat;
                                splitCell.Style = sourceCell.Style;
                                splitCell.ColumnSpan = sourceCell.ColumnSpan;
                                splitCell.Value = sourceCell.Value;
                                LayoutGrid.Rows[i - 1].RowSpanExists = false;
                                splitCell.IsRowMergeContinue = false;
                                splitCell.IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    spanHeight = 0;
                }
            }
        }

        // A row continuing from an earlier page uses its leftover RowBreakHeight instead of its
        // full height.
        float rowHeight = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;
        if (rowHeight > clientSize.Height)
        {
            // Taller than a whole page: with cross-page rows it is drawn in pieces by
            // DrawBrokenRow; otherwise it is drawn whole, with IsFinished left false.
            if (LayoutGrid.AllowCrossPages)
            {
                state.IsFinished = true;
                DrawBrokenRow(ref state, row, rowHeight);
            }
            else
            {
                state.IsFinished = false;
                DrawRowCells(ref state, row, rowHeight);
            }
        }
        else if (layoutBounds.Y + rowHeight > clientSize.Height || layoutBounds.Y + spanHeight > clientSize.Height)
        {
            // Does not fit below the cursor: nothing is drawn and Y stays where it was.
            state.IsFinished = false;
        }
        else
        {
            state.IsFinished = true;
            DrawRowCells(ref state, row, rowHeight);
        }
        return state;
    }

    private void DrawBrokenRow(ref RowLayoutState state, PdfGridRow row, float height)
    {
        // Draws the part of a tall row that fits and stores the leftover height in RowBreakHeight
        // for the next DrawRow call. For example, Y 100, height 900 and client height 700 leave
        // 300.
        PointF location = layoutBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        pendingRowBreakHeight = row.RowBreakHeight > 0 ? clientSize.Height : 0;
        row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.CalculateHeight();
            // A cell exactly as tall as the row decides the break height, which becomes 0 when
            // that cell's value is a PdfGrid.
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

        for (int i = firstColumn; i <= lastColumn; i++)
        {
            // A column span reaching past lastColumn is cancelled so the cell draws only within
            // this range; otherwise the covered cells are marked as merge continuations.
            bool cancelSpans = row.Cells[i].ColumnSpan + i > lastColumn + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int span = 1; span < row.Cells[i].ColumnSpan; span++)
                {
                    row.Cells[i + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(LayoutGrid.Columns[i].Width, pendingRowBreakHeight > 0 ? pendingRowBreakHeight : clientSize.Height);
            // The column format replaces the cell format only when the column format differs from
            // the default and the cell format is default.
            if (!CompareStringFormat(LayoutGrid.Columns[i].Format) && CompareStringFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = LayoutGrid.Columns[i].Format;
            }
            PdfStringLayoutResult layoutResult = row.Cells[i].Draw(currentCanvas, new RectangleF(location, size), cancelSpans);
            // Text that did not fit stays in RemainingString, and the cell is marked unfinished
            // for the next page.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = layoutResult.Remainder ?? string.Empty;
            }
            // The state, which starts true, stays finished only if every cell in the range
            // finished.
            state.IsFinished = state.IsFinished && row.Cells[i].FinishedDrawingCell;
            location.X += LayoutGrid.Columns[i].Width;
        }
        layoutBounds.Y += pendingRowBreakHeight > 0 ? pendingRowBreakHeight : height;
        // Size is set from the end location, so Width is the right edge of the last column and
        // Height is the starting Y.
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        // Draws every cell in the range at one common height, then moves the cursor down by that
        // height.
        PointF location = layoutBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // The height is raised to fit any cell still holding leftover text.
        height = GetRowHeight(row, height);
        for (int i = firstColumn; i <= lastColumn; i++)
        {
            bool cancelSpans = i > lastColumn + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int span = 1; span < row.Cells[i].ColumnSpan; span++)
                {
                    row.Cells[i + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(LayoutGrid.Columns[i].Width, height);
            if (!CompareStringFormat(LayoutGrid.Columns[i].Format) && CompareStringFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = LayoutGrid.Columns[i].Format;
            }
            // With horizontal overflow, a cell whose column span runs past lastColumn while more
            // cells follow records lastColumn as the overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > lastColumn && lastColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = lastColumn;
            }
            PdfStringLayoutResult layoutResult = row.Cells[i].Draw(currentCanvas, new RectangleF(location, size), cancelSpans);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > lastColumn
                && layoutResult != null && layoutResult.RemainderText != null)
            {
                // Text that did not fit moves to the first cell after the overflow index, with the
                // same format and style, so the next column range shows the rest.
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.RemainderText;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += LayoutGrid.Columns[i].Width;
        }
        layoutBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the height of the cells that still hold text.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float remainingHeight = 0;
        for (int i = firstColumn; i <= lastColumn; i++)
        {
            // Only cells holding leftover text count. For example, height 20 and such a cell
            // measuring 35 give 35; with no such cells the height is returned unchanged.
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                remainingHeight = Math.Max(remainingHeight, row.Cells[i].CalculateHeight());
            }
        }
        return Math.Max(height, remainingHeight);
    }

    /// <summary>
    /// Raises the BeginPageLayout event and returns whether the layout is cancelled.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startIndex)
    {
        bool cancel = false;
        // When the event is off, the bounds and start index stay as they are and the result is
        // false.
        if (Element.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startIndex);
            Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            // The handler may move the bounds and start row, and these changes reach the caller's
            // layoutBounds and startRowIndex through ref.
            bounds = args.Bounds;
            startIndex = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// Raises the EndPageLayout event.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        // Args are created even when the event is off, so callers can always read Cancel, which
        // then keeps its default.
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (Element.RaiseEndPageLayout)
        {
            Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// 对相同格式进行判断
    /// </summary>
    private bool CompareStringFormat(PdfStringFormat format)
    {
        // Returns true only when all 15 compared properties equal those of a new PdfStringFormat,
        // that is, when the format holds default values for them.
        PdfStringFormat source = new PdfStringFormat();
        if (format.Alignment != source.Alignment)
        {
            return false;
        }
        if (format.ParagraphIndent != source.ParagraphIndent)
        {
            return false;
        }
        if (format.MeasureTrailingSpaces != source.MeasureTrailingSpaces)
        {
            return false;
        }
        if (format.FirstLineIndent != source.FirstLineIndent)
        {
            return false;
        }
        if (format.SubSuperScript != source.SubSuperScript)
        {
            return false;
        }
        if (format.ClipPath != source.ClipPath)
        {
            return false;
        }
        if (format.RightToLeft != source.RightToLeft)
        {
            return false;
        }
        if (format.LineSpacing != source.LineSpacing)
        {
            return false;
        }
        if (format.HorizontalScalingFactor != source.HorizontalScalingFactor)
        {
            return false;
        }
        if (format.WordSpacing != source.WordSpacing)
        {
            return false;
        }
        if (format.NoClip != source.NoClip)
        {
            return false;
        }
        if (format.LineAlignment != source.LineAlignment)
        {
            return false;
        }
        if (format.CharacterSpacing != source.CharacterSpacing)
        {
            return false;
        }
        if (format.LineLimit != source.LineLimit)
        {
            return false;
        }
        if (format.WordWrap != source.WordWrap)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region Horizontal Overflow Processing

    private void IterateColumns()
    {
        // Groups columns greedily by width. When the running width passes the bound, the range
        // ends at the last column whose cumulative width from startColumn still fits.
        int startColumn = 0;
        int endColumn = 0;
        float startColumnWidth = 0;
        float boundColumnWidth = layoutBounds.Width;

        // Calculate columns positions of each page.
        for (int index = 0; index < LayoutGrid.Columns.Count; index++)
        {
            startColumnWidth += LayoutGrid.Columns[index].Width;
            if (startColumnWidth > boundColumnWidth)
            {
                // Calculate the last column for the page.
                float sumWidth = 0f;
                // For example, widths 100, 100 and 100 with a bound of 250 give sums 100 and 200,
                // then 300 breaks, so endColumn is 1 and the range is {0,1}.
                for (int j = startColumn; j <= index; j++)
                {
                    sumWidth += LayoutGrid.Columns[j].Width;
                    if (sumWidth > boundColumnWidth)
                        break;

                    endColumn = j;
                }

                // Add column ranges.
                columnRanges.Add(new int[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                startColumnWidth = 0;
            }
        }
        // The columns left over always form the last range.
        columnRanges.Add(new int[] { startColumn, LayoutGrid.Columns.Count - 1 });
    }

    public PdfNewPage AddLayoutPage(PdfTextLayout param)
    {
        // Reuses the next page of the section if there is one, otherwise adds a page.
        PdfSection section = currentPage.Section;
        PdfNewPage nextPage = null;
        int currentIndex = section.IndexOf(currentPage);
        if (currentIndex == section.Count - 1)
        {
            nextPage = section.AddPage() as PdfNewPage;
        }
        else
        {
            nextPage = section[currentIndex + 1];
        }
        // The cursor, canvas and client size are reset to the new page's client area at its top
        // left.
        clientSize = nextPage != null ? nextPage.GetClientSize() : currentCanvas.ClientSize;
        currentCanvas = nextPage.Canvas;
        layoutBounds = new RectangleF(PointF.Empty, nextPage.GetClientSize());
        // Non-empty paginate bounds replace X, Y and Height, while Width stays the page client
        // width.
        if (param.PaginateBounds != RectangleF.Empty)
        {
            layoutBounds.X = param.PaginateBounds.X;
            layoutBounds.Y = param.PaginateBounds.Y;
            layoutBounds.Height = param.PaginateBounds.Size.Height;
        }

        return nextPage;
    }

    #endregion

    #region Methods

    private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout param)
    {
        // A PdfGridLayoutFormat is used as it is, any other layout is wrapped, and null stays
        // null.
        PdfGridLayoutFormat format = param as PdfGridLayoutFormat;

        if (param != null && format == null)
        {
            format = new PdfGridLayoutFormat(param);
        }

        return format;
    }

    private PdfGridLayoutResult InternalLayout()
    {
        // Height is how far the cursor moved on this page. For example, an origin Y of 50 and a
        // cursor at 400 give 350.
        RectangleF innerRect = new RectangleF(layoutOrigin, new SizeF(layoutBounds.Width, layoutBounds.Y - layoutOrigin.Y));
        return new PdfGridLayoutResult(currentPage, innerRect);
    }

    #endregion

    /// <summary>
    /// IsFinished false tells InternalLayout that the row, or part of it, still has to be drawn on
    /// another page; the draw methods set Bounds.
    /// </summary>
    internal class RowLayoutState
    {
        private bool isFinished;
        private RectangleF bounds = default(RectangleF);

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
    }
}
