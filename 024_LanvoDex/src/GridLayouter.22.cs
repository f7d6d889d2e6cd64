/*
 * Lays out a grid onto a canvas or across pages, drawing header rows and then data rows and moving
 * to later pages of the section when a row does not fit vertically. Layout first decides the
 * column ranges: one range covering every column, or, when horizontal overflow is allowed, several
 * ranges from SplitWidths that each fit the bounds width. LayoutOnPage then repeats the whole
 * header-and-row pass once per range. The fields bounds, m_currentPage, m_currentGraphics and
 * m_beginLayoutPageBouns hold the running position and page state shared by DrawRow, DrawRowCells,
 * DrawRowWithBreak and NextPage, so Layout must set them before any drawing. Begin and end page
 * events let handlers cancel the layout or move its bounds.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

#endregion

/// <summary>
/// Lays out a grid across pages and column ranges.
/// </summary>
internal class GridLayouter : LayouterBase
{
    /// <summary>
    /// Canvas that cells are drawn on; replaced by NextPage and by the page of a nested grid's
    /// result.
    /// </summary>
    private PdfCanvas m_currentGraphics;
    /// <summary>
    /// Page being drawn on; null when laying out straight onto a canvas, and then every page-break
    /// branch is skipped.
    /// </summary>
    private PdfPageBase m_currentPage;
    /// <summary>
    /// Client size of the current page or canvas; its Height is the vertical limit row bottoms are
    /// tested against, and NextPage refreshes it.
    /// </summary>
    private SizeF m_beginLayoutPageBouns;
    /// <summary>
    /// Running layout rectangle: Y advances by each drawn row's height, while X and Width give the
    /// left edge and width for the current pass.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Each entry is {firstColumn, lastColumn}, both inclusive, for one horizontal pass over the
    /// rows.
    /// </summary>
    private List<int[]> intersectingPageLines;
    /// <summary>
    /// First column index of the range being drawn, copied from the current entry of
    /// intersectingPageLines.
    /// </summary>
    private int newPageStartPointCellIndex;
    /// <summary>
    /// Last column index, inclusive, of the range being drawn.
    /// </summary>
    private int intersectCellEndIndex;
    /// <summary>
    /// Start row index handed to begin-page handlers and overwritten with whatever they return.
    /// </summary>
    private int m_startRowIndex;
    /// <summary>
    /// Top-left of the used area on the current page; CreateLayoutResult measures the result height
    /// from its Y.
    /// </summary>
    private PointF newPageStartpoint;
    /// <summary>
    /// Height a broken row gets on a continuation page; zero while the row is on its first page.
    /// </summary>
    private float m_rowBreakPageHeight;

    internal PdfGrid Grid
    {
        get
        {
            // Null when the element is not a PdfGrid.
            return Element as PdfGrid;
        }
    }

    internal GridLayouter(PdfGrid element) : base(element)
    {
        // Starts empty; Layout fills it with one or more column ranges.
        intersectingPageLines = new List<int[]>();
    }

    /// <summary>
    /// Layout the grid.
    /// </summary>
    /// <param name="canvas">The canvas</param>
    /// <param name="location">The location</param>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // An empty size lets Layout take the width from the canvas client size, because only a
        // positive bounds width overrides it.
        RectangleF rect = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, rect);
    }

    /// <summary>
    /// Layout the grid.
    /// </summary>
    /// <param name="canvas">The canvas</param>
    /// <param name="bounds">The bounds</param>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        // The params carry no page, so Layout keeps the canvas set below and the page-break loops
        // in LayoutOnPage do not run.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // Must be set before InitStateStatus, because Layout falls back to this canvas when the
        // params carry no page.
        m_currentGraphics = canvas;
        InitStateStatus(param);
    }

    #region Override methods
    /// <summary>
    /// Layouts the element.
    /// </summary>
    /// <returns>Layout result PdfGridLayoutResult</returns>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        // The converted format is not kept here; LayoutOnPage converts it again.
        SetFormat(param.Format);
        this.m_currentPage = param.Page;
        // With a page, that page's client size is the vertical limit; otherwise the canvas client
        // size is.
        m_beginLayoutPageBouns = (m_currentPage != null ? m_currentPage.GetClientSize() : m_currentGraphics.ClientSize);
        this.m_currentGraphics = (m_currentPage != null) ? m_currentPage.Canvas : m_currentGraphics;
        // The height always comes from the canvas client size; only a positive bounds width
        // replaces the client width, so a width of 0 keeps the full client width.
        bounds = new RectangleF(param.Bounds.Location, this.m_currentGraphics.ClientSize);
        bounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : bounds.Width;
        newPageStartpoint = param.Bounds.Location;
        // Without horizontal overflow the columns are fitted to the bounds width and drawn as the
        // single range {0, Count - 1}.
        if (!Grid.Style.AllowHorizontalOverflow)
        {
            Grid.calculateColumnWidth(bounds);
            this.intersectingPageLines.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            // With overflow, column widths are computed without bounds and SplitWidths cuts the
            // columns into ranges that each fit the width.
            Grid.calculateColumnWidth();
            SplitWidths();
        }

        return LayoutOnPage(param);
    }

    PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = SetFormat(param.Format);
        // Maps each page to the first column range drawn on it; UpdateTotalPages uses the recorded
        // pages to reorder the document.
        Dictionary<PdfPageBase, int[]> newPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] pageRange in this.intersectingPageLines)
        {
            newPageStartPointCellIndex = pageRange[0];
            intersectCellEndIndex = pageRange[1];
            // A cancelling handler stops this and every later range; the handler can also replace
            // bounds and the start row.
            if (RaiseBeginPageLayout(m_currentPage, ref bounds, ref m_startRowIndex))
            {
                break;
            }

            // Headers are drawn at the start of every column range.
            foreach (PdfGridRow header in Grid.Headers)
            {
                DrawRow(header);
            }

            // rowIndex is one-based once incremented, so rowIndex < rowCount means more rows
            // follow this one.
            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float startY = bounds.Y;
                // Only the first range to reach a page is recorded for it.
                if (m_currentPage != null && !newPages.ContainsKey(m_currentPage))
                {
                    newPages.Add(m_currentPage, pageRange);
                }
                LayoutState state = DrawRow(row);
                // If DrawRow left bounds.Y unchanged, nothing of the row was drawn here because it
                // did not fit in the space left.
                bool rowSkipped = startY == bounds.Y;

                // Runs only for page-based layout; each pass ends the current page and retries the
                // unfinished row on the next one.
                while (!state.AllCellsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = CreateLayoutResult();
                    // When a nested grid continues on another page, its cell borders are drawn
                    // over the result height so the frame carries on. Width is the larger of cell
                    // and column width, and spanned columns are skipped: ColumnSpan 3 at i = 0
                    // moves i to 2, then the loop goes to 3.
                    if (param.Page != m_currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.DrawCellBorders(ref m_currentGraphics, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            i += cell.ColumnSpan - 1;
                        }
                    }
                    PdfGridEndPageLayoutEventArgs endArgs = OnEndPageLayout(pageResult);
                    // A cancel or a row that drew nothing ends the retries; an undrawn row is
                    // handled by the block below.
                    if (endArgs.Cancel || rowSkipped)
                    {
                        break;
                    }
                    // Without cross-page rows a new page is taken only if rows remain, and the row
                    // is not redrawn.
                    if (!Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            m_currentPage = NextPage(format);
                        }
                        break;
                    }
                    m_currentPage = NextPage(format);
                    state = DrawRow(row);
                }

                // A row that drew nothing moves to a new page unless the layout is OnePage, then
                // headers repeat if RepeatHeader is set and the row is drawn once. The old left
                // edge is kept and added to bounds.X, since NextPage resets X to the paginate X or
                // zero.
                if (!state.AllCellsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && rowSkipped)
                {
                    newPageStartpoint.X = bounds.X;
                    m_currentPage = NextPage(format);
                    RaiseBeginPageLayout(m_currentPage, ref bounds, ref m_startRowIndex);
                    newPageStartpoint.Y = bounds.Y;
                    bounds.X += newPageStartpoint.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in Grid.Headers)
                        {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }

                // When a row's nested grid returned a result, layout continues from where that
                // grid ended: its page, its canvas and its bottom edge.
                if (row.NestedGridLayoutResult != null)
                {
                    m_currentPage = row.NestedGridLayoutResult.Page;
                    m_currentGraphics = m_currentPage.Canvas;
                    newPageStartpoint = row.NestedGridLayoutResult.Bounds.Location;
                    bounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid ran past the start page, this row's borders are drawn on
                    // each page from the one after param.Page through the ending page. The last
                    // page uses the nested grid's bottom as height; the others use bounds.Height.
                    if (param.Page != m_currentPage)
                    {
                        PdfSection currentSection = m_currentPage.Section;
                        int indexOfStartPage = currentSection.IndexOf(param.Page) + 1; //start page index
                        int indexOfEndPage = currentSection.IndexOf(m_currentPage);     //end page index
                        for (int pageIndex = indexOfStartPage; pageIndex < indexOfEndPage + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = currentSection[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float cellHeight = pageIndex == indexOfEndPage ? row.NestedGridLayoutResult.Bounds.Bottom : bounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.DrawCellBorders(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, cellHeight)));
                                location.X += cellWidth;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // After every range but the last, page-based layout moves to a new page so the next
            // column range starts at the top; IndexOf matches the array by reference.
            if (intersectingPageLines.IndexOf(pageRange) < intersectingPageLines.Count - 1
                && param.Page != null
                && format.Layout != PdfLayoutType.OnePage)
            {
                m_currentPage = NextPage(format);
            }
        }

        // Result bounds run from the start point of the last page down to the current bounds.Y.
        PdfGridLayoutResult result = CreateLayoutResult();
        // Pages are reordered only when overflowing columns go to following pages.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            UpdateTotalPages(newPages);
        }
        OnEndPageLayout(result);
        return result;
    }

    private void UpdateTotalPages(Dictionary<PdfPageBase, int[]> newPages)
    {
        // Detaches and removes every recorded page, then re-adds them with a stride of page count
        // divided by range count. Example: 4 pages, 2 ranges, step 2: count 0 adds 0 and 2, count
        // 1 adds 1 and 3, later passes skip pages already present, giving 0, 2, 1, 3.
        PdfDocumentBase doc = m_currentPage.Document;
        List<PdfPageBase> tempList = new List<PdfPageBase>();
        foreach (PdfPageBase page in newPages.Keys)
        {
            page.Section = null;
            tempList.Add(page);
            doc.Pages.Remove(page);
        }
        for (int count = 0; count < newPages.Count; count++)
        {
            int startIndex = count;
            int step = newPages.Count / intersectingPageLines.Count;
            for (int i = startIndex; i < newPages.Count; i += step)
            {
                PdfPageBase current = tempList[i];
                if (doc.Pages.IndexOf(current) != -1)
                {
                    continue;
                }
                // Only PdfNewPage instances are added back.
                if (current is PdfNewPage)
                {
                    doc.Pages.Add(current as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Draws a row, splitting row spans that cross the page end.
    /// </summary>
    private LayoutState DrawRow(PdfGridRow row)
    {
        LayoutState state = new LayoutState();
        float spannedHeight = 0f;
        // If the tallest span does not fit bounds.Height, each spanning cell is split at the row
        // that crosses the page bottom. Example: RowSpan 4 at row 5 with rows 5 and 6 fitting and
        // row 7 crossing: spanOnPage is 2, the start cell keeps RowSpan 2, and row 7's cell gets
        // RowSpan 2 plus a copy of the start cell's value, format, style and column span.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int currentRowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            // Requires currentRowIndex + maxSpan to stay within the row count, since each spanned
            // row's height is read.
            for (int i = currentRowIndex; i < currentRowIndex + maxSpan; i++)
            {
                spannedHeight += Grid.Rows[i].Height;
            }
            if (spannedHeight > bounds.Height)
            {
                spannedHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int i = currentRowIndex; i < currentRowIndex + rowSpan; i++)
                    {
                        spannedHeight += Grid.Rows[i].Height;
                        if (bounds.Y + spannedHeight > m_beginLayoutPageBouns.Height)
                        {
                            spannedHeight -= Grid.Rows[i].Height;
                            // Every cell in the start row with the same RowSpan is split at the
                            // same row.
                            for (int j = 0; j < Grid.Rows[currentRowIndex].Cells.Count; j++)
                            {
                                if (Grid.Rows[currentRowIndex].Cells[j].RowSpan != rowSpan)
                                {
                                    continue;
                                }
                                int spanOnPage = i - currentRowIndex;
                                PdfGridCell startCell = Grid.Rows[currentRowIndex].Cells[j];
                                // spanOnPage 0 means the first row already crosses; the start cell
                                // then keeps RowSpan 1.
                                startCell.RowSpan = spanOnPage == 0 ? 1 : spanOnPage;
                                Grid.Rows[i].Cells[j].RowSpan = rowSpan - spanOnPage;
                                Grid.Rows[i].Cells[j].StringFormat = Grid.Rows[currentRowIndex].Cells[j].StringFormat;
                                Grid.Rows[i].Cells[j].Style = Grid.Rows[currentRowIndex].Cells[j].Style;
                                Grid.Rows[i].Cells[j].ColumnSpan = Grid.Rows[currentRowIndex].Cells[j].ColumnSpan;
                                Grid.Rows[i].Cells[j].Value = Grid.Rows[currentRowIndex].Cells[j].Value;
                                Grid.Rows[i - 1].RowSpanExists = false;
                                Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
                                Grid.Rows[i].Cells[j].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // Reset per cell so each cell measures its own span from the start row.
                    spannedHeight = 0f;
                }
            }
        }

        // A row already broken continues with its remaining RowBreakHeight instead of its full
        // height.
        float rowHeight = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;
        // Three cases: taller than a whole page, too tall for the space left (nothing drawn,
        // bounds unchanged, which the caller treats as skipped), or fits.
        if (rowHeight > m_beginLayoutPageBouns.Height)
        {
            if (Grid.AllowCrossPages)
            {
                state.AllCellsFinished = true;
                DrawRowWithBreak(ref state, row, rowHeight);
            }
            else
            {
                // Without cross-page rows the tall row is drawn at full height on this page and
                // reported as unfinished.
                state.AllCellsFinished = false;
                DrawRowCells(ref state, row, rowHeight);
            }
        }
        else if (bounds.Y + rowHeight > m_beginLayoutPageBouns.Height
            || bounds.Y + spannedHeight > m_beginLayoutPageBouns.Height)
        {
            state.AllCellsFinished = false;
        }
        else
        {
            state.AllCellsFinished = true;
            DrawRowCells(ref state, row, rowHeight);
        }
        return state;
    }

    /// <summary>
    /// Draws a row that is higher than the page and continues on the next page.
    /// </summary>
    private void DrawRowWithBreak(ref LayoutState state, PdfGridRow row, float height)
    {
        PointF location = bounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // A continuing row (RowBreakHeight already above 0) is given a full page height; on the
        // first break this is 0, so the page height is the layout size and bounds advance by the
        // whole row height.
        m_rowBreakPageHeight = row.RowBreakHeight > 0 ? m_beginLayoutPageBouns.Height : 0f;
        // Height left for the next page. Example: Y 100, height 900, page height 800 leaves 200.
        row.RowBreakHeight = bounds.Y + height - m_beginLayoutPageBouns.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            // A cell that fills the row with a nested grid clears the break height, so the nested
            // grid pages itself.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = bounds.Y + height - m_beginLayoutPageBouns.Height;
                }
            }
        }
        for (int i = newPageStartPointCellIndex; i <= intersectCellEndIndex; i++)
        {
            // A spanning cell overflows when it reaches past the range end. Example: range ends at
            // 4, cell at 3 with span 3 gives 6 > 5, so it overflows and its covered cells are not
            // marked.
            bool isOverflow = row.Cells[i].ColumnSpan + i > intersectCellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
            if (!isOverflow)
            {
                for (int columnSpan = 1; columnSpan < row.Cells[i].ColumnSpan; columnSpan++)
                {
                    row.Cells[i + columnSpan].IsCellMergeContinue = true;
                }
            }
            SizeF layoutSize = new SizeF(Grid.Columns[i].Width, m_rowBreakPageHeight > 0 ? m_rowBreakPageHeight : m_beginLayoutPageBouns.Height);
            // The column's format is used only when the column's format is not default and the
            // cell's format is.
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            PdfStringLayoutResult result = row.Cells[i].Draw(m_currentGraphics, new RectangleF(location, layoutSize), isOverflow);
            // Leftover text marks the cell unfinished and keeps the remainder for the next page; a
            // null remainder becomes an empty string.
            if (row.RowBreakHeight > 0 && result != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = result.Remainder == null ? string.Empty : result.Remainder;
            }
            // Starts true from DrawRow and turns false at the first unfinished cell, then stays
            // false.
            state.AllCellsFinished = (!state.AllCellsFinished) ? state.AllCellsFinished : row.Cells[i].FinishedDrawingCell;
            location.X += Grid.Columns[i].Width;
        }
        bounds.Y += m_rowBreakPageHeight > 0 ? m_rowBreakPageHeight : height;
        // Size is set from the final location's X and Y coordinates.
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws the cells of a row within the current column range.
    /// </summary>
    private void DrawRowCells(ref LayoutState state, PdfGridRow row, float height)
    {
        PointF location = bounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // Grows the height to fit cells still holding text left over from an earlier break.
        height = GetRowHeight(row, height);
        for (int i = newPageStartPointCellIndex; i <= intersectCellEndIndex; i++)
        {
            bool isOverflow = i > intersectCellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
            if (!isOverflow)
            {
                for (int columnSpan = 1; columnSpan < row.Cells[i].ColumnSpan; columnSpan++)
                {
                    row.Cells[i + columnSpan].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(Grid.Columns[i].Width, height);
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            // With horizontal overflow, a cell spanning past the range end records the range end
            // as the row's overflow index, unless the range already reaches the last cell.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.Cells[i].ColumnSpan > intersectCellEndIndex
                && intersectCellEndIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = intersectCellEndIndex;
            }
            PdfStringLayoutResult result = row.Cells[i].Draw(m_currentGraphics, new RectangleF(location, size), isOverflow);
            // Text cut at the range end moves into the first cell of the next range, with its
            // format and style, so the next pass continues it.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.RowOverflowIndex > 0
                && row.Cells[i].ColumnSpan > intersectCellEndIndex
                && result != null
                && result.Remainder != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = result.Remainder;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += Grid.Columns[i].Width;
        }
        bounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    float GetRowHeight(PdfGridRow row, float height)
    {
        // Only cells in the current range with remaining text are measured; the result is never
        // below the given height.
        float maxHeight = 0f;
        for (int i = newPageStartPointCellIndex; i <= intersectCellEndIndex; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[i].MeasureHeight());
            }
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Raises the begin page layout event.
    /// </summary>
    /// <returns>True if the layout was cancelled.</returns>
    bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF pageBounds, ref int startRowIndex)
    {
        // When the event is disabled the bounds and start row stay untouched and false is
        // returned.
        bool isCancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs e = new PdfGridBeginPageLayoutEventArgs(pageBounds, page, startRowIndex);
            Element.OnBeginPageLayout(e);
            isCancel = e.Cancel;
            // Handlers can move the bounds and change the start row; both are written back to the
            // caller.
            pageBounds = e.Bounds;
            startRowIndex = e.StartRowIndex;
        }
        return isCancel;
    }

    /// <summary>
    /// After complete the layout page,call OnEndPageLayout method.
    /// </summary>
    PdfGridEndPageLayoutEventArgs OnEndPageLayout(PdfLayoutResult result)
    {
        // The args are returned even when the event is not raised, so callers can read Cancel
        // either way.
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (Element.RaiseEndPageLayout)
        {
            Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Checks whether the specified format equals the default string format.
    /// </summary>
    bool IsDefaultFormat(PdfStringFormat format)
    {
        // Compares 15 properties against a new PdfStringFormat; any difference makes the format
        // non-default, and properties not listed are ignored.
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment)
        {
            return false;
        }
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent)
        {
            return false;
        }
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces)
        {
            return false;
        }
        if (format.FirstLineIndent != defaultFormat.FirstLineIndent)
        {
            return false;
        }
        if (format.SubSuperScript != defaultFormat.SubSuperScript)
        {
            return false;
        }
        if (format.ClipPath != defaultFormat.ClipPath)
        {
            return false;
        }
        if (format.RightToLeft != defaultFormat.RightToLeft)
        {
            return false;
        }
        if (format.LineSpacing != defaultFormat.LineSpacing)
        {
            return false;
        }
        if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor)
        {
            return false;
        }
        if (format.WordSpacing != defaultFormat.WordSpacing)
        {
            return false;
        }
        if (format.NoClip != defaultFormat.NoClip)
        {
            return false;
        }
        if (format.LineAlignment != defaultFormat.LineAlignment)
        {
            return false;
        }
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing)
        {
            return false;
        }
        if (format.WordWrap != defaultFormat.WordWrap)
        {
            return false;
        }
        if (format.LineLimit != defaultFormat.LineLimit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Splits the grid columns into ranges that fit the page width.
    /// </summary>
    void SplitWidths()
    {
        // Adds widths greedily; when the running sum exceeds the bounds width, the inner loop
        // finds the last column that still fits. Example: widths 200, 200, 200 in 500: at j = 2
        // the sum is 600, giving range {0, 1}, then the final range {2, 2}.
        int startColumnIndex = 0;
        int endColumnIndex = 0;
        float columnWidth = 0;
        float accumulatedWidth = bounds.Width;
        for (int j = 0; j < Grid.Columns.Count; j++)
        {
            columnWidth += Grid.Columns[j].Width;
            if (columnWidth > accumulatedWidth)
            {
                float k = 0;
                for (int gridColumnIndex = startColumnIndex; gridColumnIndex <= j; gridColumnIndex++)
                {
                    k += Grid.Columns[gridColumnIndex].Width;
                    if (k > accumulatedWidth)
                    {
                        break;
                    }
                    endColumnIndex = gridColumnIndex;
                }
                this.intersectingPageLines.Add(new int[] { startColumnIndex, endColumnIndex });
                startColumnIndex = endColumnIndex + 1;
                columnWidth = 0;
            }
        }
        // The columns after the last split always form a final range.
        intersectingPageLines.Add(new int[] { startColumnIndex, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Create new page according to pdfTextlayout
    /// </summary>
    public PdfNewPage NextPage(PdfTextLayout format)
    {
        // Uses the next page of the section if one exists, otherwise adds a new page at the end.
        PdfSection section = m_currentPage.Section;
        PdfNewPage nextPage = null;
        int index = section.IndexOf(m_currentPage);
        if (index != section.Count - 1)
        {
            nextPage = section[index + 1];
        }
        else
        {
            nextPage = section.Add();
        }
        //Set the next page size and location...
        m_beginLayoutPageBouns = nextPage != null ? nextPage.GetClientSize() : m_currentGraphics.ClientSize;
        m_currentGraphics = nextPage.Canvas;
        // Bounds restart at the page origin with the page client size; paginate bounds, when set,
        // replace X, Y and Height but not Width.
        bounds = new RectangleF(PointF.Empty, nextPage.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            bounds.X = format.PaginateBounds.X;
            bounds.Y = format.PaginateBounds.Y;
            bounds.Height = format.PaginateBounds.Size.Height;
        }
        return nextPage;
    }

    /// <summary>
    /// Get PdfGridLayoutFormat
    /// </summary>
    PdfGridLayoutFormat SetFormat(PdfTextLayout A_0)
    {
        // A grid layout format is returned as is, any other format is wrapped, and null stays
        // null.
        if (A_0 != null)
        {
            PdfGridLayoutFormat format = A_0 as PdfGridLayoutFormat;
            if (format == null)
            {
                format = new PdfGridLayoutFormat(A_0);
            }
            return format;
        }
        return null;
    }

    /// <summary>
    /// LayoutResult
    /// </summary>
    PdfGridLayoutResult CreateLayoutResult()
    {
        // Height is the distance from the start point down to the current bounds.Y; width is the
        // current bounds width.
        RectangleF atualBounds = new RectangleF(newPageStartpoint, new SizeF(bounds.Width, bounds.Y - newPageStartpoint.Y));
        return new PdfGridLayoutResult(m_currentPage, atualBounds);
    }
    #endregion

    /// <summary>
    /// Outcome of drawing one row: whether every cell finished drawing, and the bounds recorded
    /// while drawing.
    /// </summary>
    internal class LayoutState
    {
        private bool m_allCellsFinished;
        private RectangleF m_bounds;

        public bool AllCellsFinished
        {
            get
            {
                return m_allCellsFinished;
            }
            set
            {
                m_allCellsFinished = value;
            }
        }

        public RectangleF Bounds
        {
            get
            {
                return m_bounds;
            }
            set
            {
                m_bounds = value;
            }
        }

        public LayoutState()
        {
            m_bounds = default(RectangleF);
        }
    }
}
