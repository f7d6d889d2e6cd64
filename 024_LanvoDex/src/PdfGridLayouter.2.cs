/*
 * Lays out a PdfGrid either onto a bare canvas or across the pages of a section, drawing headers
 * and rows one column range at a time. Layout picks the starting page or canvas and measures
 * column widths. It then either splits the columns into ranges that fit the width or uses one
 * range for all columns. LayoutOnPage walks each range and sends every header and row through
 * DrawRow, which draws a row, breaks it, or leaves it undrawn so the caller can move to the next
 * page through GetOrCreatePage. All of these share the cursor m_currentBounds, m_layoutCanvas,
 * m_nextPage and m_clientSize. The canvas must be stored before Layout runs without a page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class PdfGridLayouter : GridLayouterBase
{
    #region Constructor
    internal PdfGridLayouter(PdfGrid grid)
        : base(grid)
    {
        // Holds inclusive [start, end] column index pairs; Layout adds to this list and no member
        // here clears it.
        m_splitedColumnsIndex = new List<int[]>();
    }
    #endregion

    #region Properties
    internal PdfGrid Grid
    {
        get
        {
            // Element comes from the base layouter; the cast yields null when it is not a PdfGrid.
            return Element as PdfGrid;
        }
    }
    #endregion

    #region Methods
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // An empty size gives width 0, so Layout falls back to the canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInRectangle(canvas, bounds);
    }

    public void LayoutInRectangle(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // Stored before DoLayout because Layout reads it when param.Page is null, which is always
        // the case from here, so no page breaking happens on this path.
        m_layoutCanvas = canvas;
        DoLayout(param);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("args");
        }
        // The converted format is discarded here; LayoutOnPage converts it again.
        GetFormat(param.Format);
        m_nextPage = param.Page;
        // With a page, its client size and canvas replace the stored canvas; otherwise the canvas
        // set by LayoutInRectangle is used.
        m_clientSize = (m_nextPage != null) ? m_nextPage.GetClientSize() : m_layoutCanvas.ClientSize;
        m_layoutCanvas = (m_nextPage != null) ? m_nextPage.Canvas : m_layoutCanvas;
        m_currentBounds = new RectangleF(param.Bounds.Location, m_layoutCanvas.ClientSize);
        // A zero or negative requested width means the full client width, e.g. bounds at (10, 20)
        // with width 0 on a 500-wide canvas give width 500.
        m_currentBounds.Width = (param.Bounds.Width > 0) ? param.Bounds.Width : m_currentBounds.Width;
        // Records both the start X and Y; GetLayoutResult measures the drawn height from this
        // point.
        m_initialX = param.Bounds.Location;
        // With overflow allowed, columns keep their natural widths and SplitGrid cuts them into
        // ranges; otherwise the widths are fitted to the bounds and one range covers them all,
        // which is {0, -1} for a grid with no columns.
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.MeasureColumnsWidth();
            SplitGrid();
        }
        else
        {
            Grid.MeasureColumnsWidth(m_currentBounds);
            m_splitedColumnsIndex.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        return LayoutOnPage(param);
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        // Later page-breaking steps read PaginateBounds from this, so a format is needed whenever
        // those steps run.
        PdfGridLayoutFormat _args = GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs _endPageArgs = null;
        PdfGridLayoutResult _result = null;
        // Maps each page to the first column range drawn on it; RearrangePages uses it to reorder
        // pages.
        Dictionary<PdfPageBase, int[]> _pagesSplitInfo = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in m_splitedColumnsIndex)
        {
            m_startColumn = range[0];
            m_endColumn = range[1];
            // A cancelling handler stops all remaining ranges; the handler may also move the
            // bounds and change m_startRow.
            if (RaiseBeforePageLayout(m_nextPage, ref m_currentBounds, ref m_startRow))
            {
                break;
            }
            // Headers are drawn at the top of each column range; their results are not checked.
            foreach (PdfGridRow header in Grid.Headers)
            {
                DrawRow(header);
            }
            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float startY = m_currentBounds.Y;
                if (m_nextPage != null && !_pagesSplitInfo.ContainsKey(m_nextPage))
                {
                    _pagesSplitInfo.Add(m_nextPage, range);
                }
                LayoutState state = DrawRow(row);
                // If Y did not move, DrawRow drew nothing because the row did not fit in the space
                // left.
                bool rowNotMoved = startY == m_currentBounds.Y;
                // Pagination happens only when the layout started on a page; a canvas-only layout
                // leaves an unfinished row as it is.
                while (!state.FinishedDrawing && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // When a nested grid has carried layout away from the starting page, the
                    // parent row's cells are drawn on the current canvas over the height laid out
                    // so far.
                    if (param.Page != m_nextPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF bounds = new RectangleF(_args.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        bounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell c = row.Cells[i];
                            float cellWidth = Math.Max(c.Width, row.Grid.Columns[i].Width);
                            c.DrawCell(ref m_layoutCanvas, new RectangleF(bounds.Location, new SizeF(cellWidth, bounds.Height)));
                            // Move to the next cell layout area.
                            bounds.X += cellWidth;
                            // Skips the columns covered by a span, e.g. ColumnSpan 3 at i = 0 sets
                            // i to 2 and the loop then goes to 3.
                            i += c.ColumnSpan - 1;
                        }
                    }
                    _endPageArgs = RaisePageLayouted(pageResult);
                    // Cancel or an undrawn row leaves this loop; the undrawn row is handled right
                    // after it.
                    if (_endPageArgs.Cancel || rowNotMoved)
                    {
                        break;
                    }
                    // With cross pages, the rest of the row (its RowBreakHeight) is drawn on the
                    // next page; otherwise the next page is fetched only if more rows follow, and
                    // this row is not drawn again there.
                    if (Grid.AllowCrossPages)
                    {
                        m_nextPage = GetOrCreatePage(_args);
                        state = DrawRow(row);
                    }
                    else
                    {
                        if (rowIndex < rowCount)
                        {
                            m_nextPage = GetOrCreatePage(_args);
                        }
                        break;
                    }
                }
                // The row did not fit and nothing was drawn, so unless the layout is OnePage it
                // moves to a fresh page and draws the row there.
                if (!state.FinishedDrawing && param.Page != null && _args.Layout != PdfLayoutType.OnePage && rowNotMoved)
                {
                    // The X offset is saved before GetOrCreatePage resets the bounds and is added
                    // back below, e.g. a grid at X = 40 on a page whose paginate X is 0 stays at
                    // 40.
                    m_initialX.X = m_currentBounds.X;
                    m_nextPage = GetOrCreatePage(_args);
                    RaiseBeforePageLayout(m_nextPage, ref m_currentBounds, ref m_startRow);
                    // The new page's top becomes the origin that GetLayoutResult measures from.
                    m_initialX.Y = m_currentBounds.Y;
                    m_currentBounds.X += m_initialX.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in Grid.Headers)
                        {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }
                // A child grid inside this row ended on some page, so the parent resumes on that
                // page just below the child's result.
                if (row.NestedGridLayoutResult != null)
                {
                    m_nextPage = row.NestedGridLayoutResult.Page;
                    m_layoutCanvas = m_nextPage.Canvas;
                    m_initialX = row.NestedGridLayoutResult.Bounds.Location;
                    m_currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // Draws the row's cells on each page after the starting one up to the child's
                    // last page, e.g. start index 2 and end index 4 give pages 3 and 4; the last
                    // page uses the child's bottom as height, the others the current bounds
                    // height.
                    if (param.Page != m_nextPage)
                    {
                        PdfSection _sec = m_nextPage.Section;
                        int _firstPageIndex = _sec.IndexOf(param.Page) + 1;
                        int _count = _sec.IndexOf(m_nextPage);
                        for (int _current = _firstPageIndex; _current < _count + 1; _current++)
                        {
                            PdfCanvas canvas = _sec[_current].Canvas;
                            PointF location = _args.PaginateBounds.Location;
                            float height = (_current == _count) ? row.NestedGridLayoutResult.Bounds.Bottom : m_currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell c = row.Cells[i];
                                float cellWidth = Math.Max(c.Width, row.Grid.Columns[i].Width);
                                c.DrawCell(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                i += c.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // IndexOf compares array references, and each range is its own array, so this finds
            // the range's position; a new page starts between ranges only.
            if (m_splitedColumnsIndex.IndexOf(range) < m_splitedColumnsIndex.Count - 1
                && param.Page != null
                && _args.Layout != PdfLayoutType.OnePage)
            {
                m_nextPage = GetOrCreatePage(_args);
            }
        }
        _result = GetLayoutResult();
        // Only the NextPage overflow type reorders the pages that were filled.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            RearrangePages(_pagesSplitInfo);
        }
        // The final end-page event is raised, but its Cancel is not read.
        RaisePageLayouted(_result);
        return _result;
    }

    /// <summary>
    /// Removes every page that got grid content, then re-adds them with stride step, so the column
    /// parts of the same rows end up next to each other. Example: 4 pages and 2 ranges give step 2;
    /// i = 0 adds pages 0 and 2, i = 1 adds 1 and 3, and later passes skip pages already present,
    /// giving order 0, 2, 1, 3. Only PdfNewPage instances are re-added, and always at the end of
    /// the page list.
    /// </summary>
    private void RearrangePages(Dictionary<PdfPageBase, int[]> pagesSplitInfo)
    {
        PdfDocumentBase document = m_nextPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in pagesSplitInfo.Keys)
        {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }
        // With fewer pages than ranges the stride is 1 and the order is kept.
        int step = Math.Max(1, pagesSplitInfo.Count / m_splitedColumnsIndex.Count);
        for (int i = 0; i < pagesSplitInfo.Count; i++)
        {
            for (int j = i; j < pagesSplitInfo.Count; j += step)
            {
                PdfPageBase page = pages[j];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether a row is drawn whole, drawn in pieces across pages, or left undrawn with
    /// FinishedDrawing false and Y unchanged.
    /// </summary>
    private LayoutState DrawRow(PdfGridRow row)
    {
        LayoutState result = new LayoutState();
        float height = 0f;
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            // Sums the heights of all rows covered by the longest span; spans are expected to stay
            // within the grid's rows.
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                height += Grid.Rows[i].Height;
            }
            // When the spanned block is taller than the remaining bounds, each spanning cell is
            // cut at the first row that would cross the page bottom. Example: rowIndex 5, span 4,
            // rows 20 high, Y = 750, client height 800: rows 5 and 6 fit (790), row 7 reaches 810,
            // so the cell keeps span 2 and the cell in row 7 takes span 2.
            if (height > m_currentBounds.Height)
            {
                height = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int j = rowIndex; j < rowIndex + maxSpan; j++)
                    {
                        height += Grid.Rows[j].Height;
                        if (m_currentBounds.Y + height > m_clientSize.Height)
                        {
                            height -= Grid.Rows[j].Height;
                            for (int i = 0; i < Grid.Rows[rowIndex].Cells.Count; i++)
                            {
                                // Only cells whose span equals the span being split are cut at
                                // this row.
                                if (Grid.Rows[rowIndex].Cells[i].RowSpan != maxSpan)
                                {
                                    continue;
                                }
                                int rowSpan = j - rowIndex;
                                PdfGridCell spanCell = Grid.Rows[rowIndex].Cells[i];
                                // A cut at the row itself keeps a span of 1 instead of 0.
                                spanCell.RowSpan = (rowSpan == 0) ? 1 : rowSpan;
                                Grid.Rows[j].Cells[i].RowSpan = maxSpan - rowSpan;
                                Grid.Rows[j].Cells[i].StringFormat = Grid.Rows[rowIndex].Cells[i].StringFormat;
                                Grid.Rows[j].Cells[i].Style = Grid.Rows[rowIndex].Cells[i].Style;
                                Grid.Rows[j].Cells[i].ColumnSpan = Grid.Rows[rowIndex].Cells[i].ColumnSpan;
                                Grid.Rows[j].Cells[i].Value = Grid.Rows[rowIndex].Cells[i].Value;
                                Grid.Rows[j - 1].RowSpanExists = false;
                                Grid.Rows[j].Cells[i].IsRowMergeContinue = false;
                                Grid.Rows[j].Cells[i].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    height = 0f;
                }
            }
        }
        // A row already broken on an earlier page draws only its remaining height.
        float rowHeight = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // Taller than a whole page: with cross pages it is drawn in pieces; otherwise it is drawn
        // at full height and reported unfinished so LayoutOnPage moves on.
        if (rowHeight > m_clientSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                result.FinishedDrawing = true;
                DrawRowWithBreak(ref result, row, rowHeight);
            }
            else
            {
                result.FinishedDrawing = false;
                DrawRow(ref result, row, rowHeight);
            }
        }
        else if (m_currentBounds.Y + rowHeight > m_clientSize.Height || m_currentBounds.Y + height > m_clientSize.Height)
        {
            result.FinishedDrawing = false;
        }
        else
        {
            result.FinishedDrawing = true;
            DrawRow(ref result, row, rowHeight);
        }
        return result;
    }

    /// <summary>
    /// Draws the part of a row that fits and stores in RowBreakHeight how much is left, e.g. Y =
    /// 700, height 300, client height 800 leave 200 for the next page.
    /// </summary>
    private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        // A row arriving already broken is drawn with the full client height.
        m_remainderHeight = (row.RowBreakHeight > 0f) ? m_clientSize.Height : 0f;
        row.RowBreakHeight = m_currentBounds.Y + height - m_clientSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.DetermineCellHeight();
            if (cellHeight == height)
            {
                // A cell as tall as the row that holds a nested grid clears the break height.
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = m_currentBounds.Y + height - m_clientSize.Height;
                }
            }
        }
        for (int i = m_startColumn; i <= m_endColumn; i++)
        {
            // A multi-column cell that reaches past the range's last column has its span
            // cancelled, e.g. range 0..3 and a cell at 2 with span 3 gives 5 > 4.
            bool cancelSpans = (row.Cells[i].ColumnSpan + i > m_endColumn + 1) ? row.Cells[i].ColumnSpan > 1 : false;
            if (!cancelSpans)
            {
                for (int k = 1; k < row.Cells[i].ColumnSpan; k++)
                {
                    row.Cells[i + k].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(Grid.Columns[i].Width, (m_remainderHeight > 0) ? m_remainderHeight : m_clientSize.Height);
            // The column's format is used only when it differs from the default and the cell's
            // format does not.
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            PdfStringLayoutResult stringResult = row.Cells[i].Draw(m_layoutCanvas, new RectangleF(location, size), cancelSpans);
            // While the row still overflows, a drawn cell keeps its leftover text and is marked
            // unfinished so the next page continues it.
            if (row.RowBreakHeight > 0 && stringResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = (stringResult.Remainder == null) ? string.Empty : stringResult.Remainder;
            }
            // Starts true from the caller and turns false once any cell is unfinished; it never
            // returns to true.
            result.FinishedDrawing = !result.FinishedDrawing ? result.FinishedDrawing : row.Cells[i].FinishedDrawingCell;
            location.X += Grid.Columns[i].Width;
        }
        m_currentBounds.Y += (m_remainderHeight > 0) ? m_remainderHeight : height;
        result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws the current column range of a row at one height, grown if any cell still holds
    /// leftover text, then moves Y down by that height.
    /// </summary>
    private void DrawRow(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        height = ReCalculateHeight(row, height);
        for (int i = m_startColumn; i <= m_endColumn; i++)
        {
            bool cancelSpans = (i > m_endColumn + 1) ? row.Cells[i].ColumnSpan > 1 : false;
            if (!cancelSpans)
            {
                for (int k = 1; k < row.Cells[i].ColumnSpan; k++)
                {
                    row.Cells[i + k].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(Grid.Columns[i].Width, height);
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            // A cell spanning beyond the range's end marks the row so its leftover text can flow
            // into the next range.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.Cells[i].ColumnSpan > m_endColumn
                && m_endColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = m_endColumn;
            }
            PdfStringLayoutResult stringResult = row.Cells[i].Draw(m_layoutCanvas, new RectangleF(location, size), cancelSpans);
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.RowOverflowIndex > 0
                && row.Cells[i].ColumnSpan > m_endColumn
                && stringResult != null
                && stringResult.Remainder != null)
            {
                // The first cell of the next range takes the leftover text with the format and
                // style, e.g. m_endColumn 3 sends it to cell 4.
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.Remainder;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += Grid.Columns[i].Width;
        }
        m_currentBounds.Y += height;
        result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the heights of cells in the range that still hold
    /// leftover text; with none, the height is unchanged.
    /// </summary>
    private float ReCalculateHeight(PdfGridRow row, float height)
    {
        float val = 0f;
        for (int i = m_startColumn; i <= m_endColumn; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                val = Math.Max(val, row.Cells[i].DetermineCellHeight());
            }
        }
        return Math.Max(height, val);
    }

    /// <summary>
    /// The begin event is raised only when enabled; the handler can move the bounds and change the
    /// start row through the ref parameters.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs _beginPageArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            Element.OnPageLayout(_beginPageArgs);
            cancel = _beginPageArgs.Cancel;
            bounds = _beginPageArgs.Bounds;
            startRow = _beginPageArgs.StartRowIndex;
        }
        return cancel;
    }

    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        // The args are always built, so callers can read Cancel even when the event is not raised.
        PdfGridEndPageLayoutEventArgs _e = new PdfGridEndPageLayoutEventArgs(result);
        if (Element.RaiseEndPageLayout)
        {
            Element.OnPageLayout(_e);
        }
        return _e;
    }

    /// <summary>
    /// Compares each listed property with a fresh PdfStringFormat, and any difference means not
    /// default; a null format fails on the first property read.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment)
        {
            return false;
        }
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent)
        {
            return false;
        }
        if (format.FirstLineIndent != defaultFormat.FirstLineIndent)
        {
            return false;
        }
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces)
        {
            return false;
        }
        if (format.SubSuperScript != defaultFormat.SubSuperScript)
        {
            return false;
        }
        if (format.RightToLeft != defaultFormat.RightToLeft)
        {
            return false;
        }
        if (format.ClipPath != defaultFormat.ClipPath)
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
        if (format.LineSpacing != defaultFormat.LineSpacing)
        {
            return false;
        }
        if (format.LineAlignment != defaultFormat.LineAlignment)
        {
            return false;
        }
        if (format.NoClip != defaultFormat.NoClip)
        {
            return false;
        }
        if (format.LineLimit != defaultFormat.LineLimit)
        {
            return false;
        }
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing)
        {
            return false;
        }

        return format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Splits the columns into ranges greedily by the bounds width. Example: width 500 and four
    /// columns 200 wide: the third column reaches 600, the recount keeps columns 0 and 1, and the
    /// final range is [2, 3].
    /// </summary>
    private void SplitGrid()
    {
        int startIndex = 0;
        int endIndex = 0;
        float width = 0;
        float canvasSize = m_currentBounds.Width;
        for (int index = 0; index < Grid.Columns.Count; index++)
        {
            width += Grid.Columns[index].Width;
            if (width > canvasSize) //if the columns width exceeds the canvas width, we start a new "line".
            {
                float columnsWidth = 0;
                for (int tempIndex = startIndex; tempIndex <= index; tempIndex++)
                {
                    columnsWidth += Grid.Columns[tempIndex].Width;
                    if (columnsWidth > canvasSize)
                    {
                        break;
                    }
                    endIndex = tempIndex;
                }
                m_splitedColumnsIndex.Add(new int[] { startIndex, endIndex });
                startIndex = endIndex + 1;
                width = 0;
            }
        }
        // The last range, holding whatever columns remain, is always added.
        m_splitedColumnsIndex.Add(new int[] { startIndex, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the section page after m_nextPage, adding one at the end if none exists; m_nextPage
    /// must be set and in a section.
    /// </summary>
    public PdfNewPage GetOrCreatePage(PdfTextLayout format)
    {
        PdfSection curSec = m_nextPage.Section;
        PdfNewPage nPage = null;
        int curIdx = curSec.IndexOf(m_nextPage);
        if (curIdx != curSec.Count - 1)
        {
            nPage = curSec[curIdx + 1];
        }
        else
        {
            nPage = curSec.Add();
        }
        m_clientSize = (nPage != null) ? nPage.GetClientSize() : m_layoutCanvas.ClientSize;
        m_layoutCanvas = nPage.Canvas;
        // The cursor restarts at the new page's client origin, or at the paginate bounds' X, Y and
        // height when set, keeping the client width.
        m_currentBounds = new RectangleF(PointF.Empty, nPage.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            m_currentBounds.X = format.PaginateBounds.X;
            m_currentBounds.Y = format.PaginateBounds.Y;
            m_currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return nPage;
    }

    /// <summary>
    /// A non-grid format is wrapped in a grid format; null stays null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat result = format as PdfGridLayoutFormat;
        if (format != null && result == null)
        {
            result = new PdfGridLayoutFormat(format);
        }
        return result;
    }

    /// <summary>
    /// The result spans from the recorded origin to the current Y, e.g. origin Y 50 and cursor Y
    /// 400 give height 350.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(m_initialX, new SizeF(m_currentBounds.Width, m_currentBounds.Y - m_initialX.Y));
        return new PdfGridLayoutResult(m_nextPage, bounds);
    }

    #endregion

    #region Fields
    /// <summary>
    /// The canvas currently drawn on.
    /// </summary>
    private PdfCanvas m_layoutCanvas;
    /// <summary>
    /// The page currently drawn on; null for a canvas-only layout.
    /// </summary>
    private PdfPageBase m_nextPage;
    /// <summary>
    /// Its height is the page bottom used for all fit tests.
    /// </summary>
    private SizeF m_clientSize;
    /// <summary>
    /// The drawing cursor: Y moves down per row, X is the left edge of the current range.
    /// </summary>
    private RectangleF m_currentBounds;
    private List<int[]> m_splitedColumnsIndex;
    private int m_startColumn;
    private int m_endColumn;
    /// <summary>
    /// Only passed to and from the begin-page event.
    /// </summary>
    private int m_startRow;
    /// <summary>
    /// Origin of the part laid out on the current page.
    /// </summary>
    private PointF m_initialX;
    /// <summary>
    /// Height drawn for a row continuing from a previous page; 0 otherwise.
    /// </summary>
    private float m_remainderHeight;

    /// <summary>
    /// Carries whether a row finished drawing and the bounds it covered.
    /// </summary>
    internal class LayoutState
    {
        #region Constructors
        public LayoutState()
        {
            m_bounds = default(RectangleF);
        }
        #endregion

        #region Properties
        public bool FinishedDrawing
        {
            get
            {
                return m_finishedDrawing;
            }
            set
            {
                m_finishedDrawing = value;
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
        #endregion

        #region Fields
        private bool m_finishedDrawing;
        private RectangleF m_bounds;
        #endregion
    }
    #endregion
}
