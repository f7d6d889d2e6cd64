/*
 * Lays out a PdfGrid either on a single canvas or across the pages of a section, drawing headers
 * and rows while moving a vertical cursor down the page. LayoutAt and LayoutInBounds store a
 * canvas and pass bounds to the base class's ExecuteLayout, and Layout is the override that
 * measures columns, builds column ranges and calls LayoutGrid. LayoutGrid walks each column range,
 * draws headers and rows through DrawRow, and moves to further pages with AdvancePage when a row
 * does not fit or runs past the bottom. The members share the current page, canvas, page size and
 * bounds; m_currentBounds.Y is the cursor that DrawRowCells and DrawRowWithBreak advance and that
 * GetLayoutResult measures against m_startLocation. m_cellStartIndex and m_cellEndIndex limit
 * every drawing and measuring loop to the column range being laid out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class PdfGridLayouter : LayoutBase2
{
    /// <summary>
    /// The element this layouter was built with, cast to PdfGrid; null if that element is not a
    /// grid.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return GetElement() as PdfGrid;
        }
    }

    internal PdfGridLayouter(PdfGrid grid) : base(grid)
    {
        m_columnRanges = new List<int[]>();
    }

    /// <summary>
    /// The empty size gives a bounds width of zero, so Layout falls back to the canvas client width
    /// (for example, a 500-wide canvas yields a 500-wide grid area).
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// The canvas is stored before layout runs because Layout uses it for size and drawing whenever
    /// the layout params carry no page.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("ػ캪", 5));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        m_currentCanvas = canvas;
        ExecuteLayout(layoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("靐た", 9));
        }
        GetLayoutFormat(param.Format);
        m_currentPage = param.Page;
        // With no page in the params, the canvas passed to LayoutInBounds supplies both the page
        // size and the drawing surface.
        m_currentPageSize = m_currentPage != null ? m_currentPage.GetClientSize() : m_currentCanvas.ClientSize;
        m_currentCanvas = m_currentPage != null ? m_currentPage.Canvas : m_currentCanvas;
        // The height always comes from the canvas client size, while the width comes from the
        // params only when it is positive.
        m_currentBounds = new RectangleF(param.Bounds.Location, m_currentCanvas.ClientSize);
        m_currentBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : m_currentBounds.Width;
        m_startLocation = param.Bounds.Location;
        // With horizontal overflow, columns keep their natural widths and are split into ranges
        // that each fit the bounds width; otherwise columns are measured to fit the bounds and a
        // single range covers all of them.
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.MeasureColumnsWidth();
            SplitColumnRanges();
        }
        else
        {
            Grid.MeasureColumnsWidth(m_currentBounds);
            m_columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        return LayoutGrid(param);
    }

    private PdfGridLayoutResult LayoutGrid(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetLayoutFormat(param.Format);
        PdfGridLayoutResult result = null;
        // Maps each page to the first column range drawn on it, so ReorderPages can later regroup
        // the pages of a NextPage horizontal overflow.
        Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in m_columnRanges)
        {
            m_cellStartIndex = range[0];
            m_cellEndIndex = range[1];
            // A cancelling begin-page handler stops all remaining column ranges, and the handler
            // may also replace the bounds and the start row index.
            if (RaiseBeginPageLayout(m_currentPage, ref m_currentBounds, ref m_startRowIndex))
            {
                break;
            }
            // Headers are drawn at the top of each column range, and their row state is not
            // checked.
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
                if (m_currentPage != null && !layoutedPages.ContainsKey(m_currentPage))
                {
                    layoutedPages.Add(m_currentPage, range);
                }
                RowLayoutState rowState = DrawRow(row);
                // DrawRow leaves the cursor unmoved only when it deferred the row without drawing,
                // so noProgress marks a row that did not fit into the remaining space.
                bool noProgress = startY == m_currentBounds.Y;
                // Continuation onto further pages happens only for page-based layout; on a bare
                // canvas an unfinished row is simply left as it is.
                while (!rowState.GetFinished() && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // When a child grid spills onto a page other than the one it started on, the
                    // borders of the row's cells are drawn over the height already laid out, so
                    // the continued content stays framed; each cell takes the wider of its own
                    // width and its column width, and i skips the columns the cell spans.
                    if (param.Page != m_currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.DrawCellBorders(ref m_currentCanvas, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
                            cellBounds.X += width;
                            i += cell.ColumnSpan - 1;
                        }
                    }
                    // The end-page event reports the area from the start location down to the
                    // cursor; cancelling it, or a deferred row, leaves the loop so the deferred
                    // case is handled below.
                    PdfGridEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(pageResult);
                    if (endArgs.Cancel || noProgress)
                    {
                        break;
                    }
                    // Without cross-page breaking, a row taller than the page is drawn once and a
                    // new page is opened only when more rows follow.
                    if (!Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            m_currentPage = AdvancePage(format);
                        }
                        break;
                    }
                    m_currentPage = AdvancePage(format);
                    rowState = DrawRow(row);
                }
                // A deferred row moves to the next page unless the layout is OnePage or a
                // begin-page handler cancels; the left offset is saved before AdvancePage resets
                // the bounds and then added back, and headers repeat only when RepeatHeader is
                // set.
                if (!rowState.GetFinished() && param.Page != null && format.Layout != PdfLayoutType.OnePage && noProgress)
                {
                    if (!RaiseBeginPageLayout(m_currentPage, ref m_currentBounds, ref m_startRowIndex))
                    {
                        m_startLocation.X = m_currentBounds.X;
                        m_currentPage = AdvancePage(format);
                        m_startLocation.Y = m_currentBounds.Y;
                        m_currentBounds.X += m_startLocation.X;
                        if (Grid.RepeatHeader)
                        {
                            foreach (PdfGridRow header in Grid.Headers)
                            {
                                DrawRow(header);
                            }
                        }
                        DrawRow(row);
                    }
                }
                // A nested grid inside this row may have ended on a later page, so layout resumes
                // on that page just below the nested grid's bottom.
                if (row.NestedGridLayoutResult != null)
                {
                    m_currentPage = row.NestedGridLayoutResult.Page;
                    m_currentCanvas = m_currentPage.Canvas;
                    m_startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    m_currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // For every page from the one after param.Page up to the nested grid's last
                    // page, the row's cell borders are drawn; the last page uses the nested grid's
                    // bottom as height and the others the current bounds height.
                    if (param.Page != m_currentPage)
                    {
                        PdfSection section = m_currentPage.Section;
                        int firstIndex = section.IndexOf(param.Page) + 1;
                        int lastIndex = section.IndexOf(m_currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            PdfCanvas canvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : m_currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.DrawCellBorders(ref canvas, new RectangleF(location, new SizeF(width, height)));
                                location.X += width;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Each column range except the last starts a fresh page, unless the layout is OnePage
            // or there is no page.
            if (m_columnRanges.IndexOf(range) < m_columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                m_currentPage = AdvancePage(format);
            }
        }
        result = GetLayoutResult();
        // For NextPage horizontal overflow, the pages are regrouped so that all column ranges of
        // one vertical slice sit next to each other.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReorderPages(layoutedPages);
        }
        RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Detaches every recorded page from its section and removes it from the document, then adds
    /// the PdfNewPage pages back in strided order. With 6 pages and 2 ranges, step is 3, and i = 0,
    /// 1, 2 add pages (0,3), (1,4) and (2,5), giving the order 0,3,1,4,2,5; the IndexOf check keeps
    /// later passes from adding a page twice.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> layoutedPages)
    {
        PdfDocumentBase document = m_currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in layoutedPages.Keys)
        {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }
        for (int i = 0; i < layoutedPages.Count; i++)
        {
            int step = Math.Max(1, layoutedPages.Count / m_columnRanges.Count);
            for (int j = i; j < layoutedPages.Count; j += step)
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
    /// Decides whether the row fits, is deferred, or breaks across pages, and draws it when it is
    /// placed. Rows with spanning cells first sum the heights of all rows covered by the largest
    /// span.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState result = new RowLayoutState();
        float spanHeight = 0f;
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                spanHeight += Grid.Rows[i].Height;
            }
            // When the spanned block is taller than the bounds, each span is split at the first
            // covered row that would cross the page bottom. For a span of 4 starting at row 10
            // where row 12 crosses, splitSpan is 2: the start cell keeps span 2, and the cell in
            // row 12 becomes a merge start with span 2 that copies the value, format, style and
            // column span.
            if (spanHeight > m_currentBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int j = rowIndex; j < rowIndex + maxSpan; j++)
                    {
                        spanHeight += Grid.Rows[j].Height;
                        if (m_currentBounds.Y + spanHeight > m_currentPageSize.Height)
                        {
                            spanHeight -= Grid.Rows[j].Height;
                            for (int k = 0; k < Grid.Rows[rowIndex].Cells.Count; k++)
                            {
                                if (Grid.Rows[rowIndex].Cells[k].RowSpan == maxSpan)
                                {
                                    int splitSpan = j - rowIndex;
                                    PdfGridCell startCell = Grid.Rows[rowIndex].Cells[k];
                                    startCell.RowSpan = splitSpan == 0 ? 1 : splitSpan;
                                    PdfGridCell continueCell = Grid.Rows[j].Cells[k];
                                    continueCell.RowSpan = maxSpan - splitSpan;
                                    continueCell.StringFormat = startCell.StringFormat;
                                    continueCell.Style = startCell.Style;
                                    continueCell.ColumnSpan = startCell.ColumnSpan;
                                    continueCell.Value = startCell.Value;
                                    Grid.Rows[j - 1].RowSpanExists = false;
                                    continueCell.IsRowMergeContinue = false;
                                    continueCell.IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    // The reset after every cell means that, after any split, only the row's own
                    // height decides the fit check below; unsplit spans keep their full summed
                    // height.
                    spanHeight = 0f;
                }
            }
        }
        // A row continuing from a previous page uses its remaining break height instead of its
        // full height.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than the whole page either breaks across pages (reported finished only if
        // every cell finished) or, without cross-page breaking, is drawn once and reported
        // unfinished.
        if (height > m_currentPageSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                result.SetFinished(true);
                DrawRowWithBreak(ref result, row, height);
            }
            else
            {
                result.SetFinished(false);
                DrawRowCells(ref result, row, height);
            }
        }
        else if (m_currentBounds.Y + height > m_currentPageSize.Height || m_currentBounds.Y + spanHeight > m_currentPageSize.Height)
        {
            result.SetFinished(false);
        }
        else
        {
            result.SetFinished(true);
            DrawRowCells(ref result, row, height);
        }
        return result;
    }

    /// <summary>
    /// Draws the part of a too-tall row that fits on the current page and records what remains for
    /// the next one.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;
        state.SetBounds(new RectangleF(location, SizeF.Empty));
        // A full page height marks a continuation part of an already broken row; zero marks the
        // first part, which uses the full current page size.
        m_rowBreakPageHeight = row.RowBreakHeight > 0f ? m_currentPageSize.Height : 0f;
        // Stores the height that runs past the page bottom; with the cursor at 100, a row height
        // of 900 and a page height of 800, 200 remains for the next page.
        row.RowBreakHeight = m_currentBounds.Y + height - m_currentPageSize.Height;
        // A cell whose measured height equals the row height and that holds a nested grid clears
        // the remaining height.
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = m_currentBounds.Y + height - m_currentPageSize.Height;
                }
            }
        }
        for (int i = m_cellStartIndex; i <= m_cellEndIndex; i++)
        {
            // Spans are cancelled when a merged cell would reach past the current column range;
            // with the range ending at column 3, a cell at column 2 with span 3 gives 5 > 4, so it
            // is drawn alone.
            bool cancelSpans = row.Cells[i].ColumnSpan + i > m_cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(Grid.Columns[i].Width, m_rowBreakPageHeight > 0f ? m_rowBreakPageHeight : m_currentPageSize.Height);
            // A non-default column format is applied only to cells that still have the default
            // format, so formats set on a cell take precedence.
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            PdfStringLayoutResult layoutResult = row.Cells[i].Draw(m_currentCanvas, new RectangleF(location, size), cancelSpans);
            // Any text that did not fit is kept on the cell so that the next page's part of the
            // row can continue from it.
            if (row.RowBreakHeight > 0f && layoutResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
            }
            // The state stays finished only while every cell drawn so far has finished.
            state.SetFinished(state.GetFinished() ? row.Cells[i].FinishedDrawingCell : false);
            location.X += Grid.Columns[i].Width;
        }
        m_currentBounds.Y += m_rowBreakPageHeight > 0f ? m_rowBreakPageHeight : height;
        state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    /// <summary>
    /// Draws each cell of the column range at one common height and moves the cursor down by that
    /// height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;
        state.SetBounds(new RectangleF(location, SizeF.Empty));
        // The height grows to fit any text left over from an earlier break.
        height = GetRowHeight(row, height);
        for (int i = m_cellStartIndex; i <= m_cellEndIndex; i++)
        {
            bool cancelSpans = i > m_cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(Grid.Columns[i].Width, height);
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            // When horizontal overflow is allowed and a cell spans past the end of the range, the
            // range end is recorded as the row's overflow column.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > m_cellEndIndex && m_cellEndIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = m_cellEndIndex;
            }
            PdfStringLayoutResult layoutResult = row.Cells[i].Draw(m_currentCanvas, new RectangleF(location, size), cancelSpans);
            // Text that overflowed the range is moved, with the cell's format and style, into the
            // first cell of the next column range so that range can draw it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > m_cellEndIndex
                && layoutResult != null && layoutResult.OverflowText != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.OverflowText;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += Grid.Columns[i].Width;
        }
        m_currentBounds.Y += height;
        state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest measured cell in the range that still
    /// holds leftover text; cells without leftover text are not measured.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int i = m_cellStartIndex; i <= m_cellEndIndex; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[i].MeasureHeight());
            }
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Raises the begin-page event only when the element has it enabled and copies back the
    /// handler's bounds and start row; without the event the result is no cancel and the references
    /// stay unchanged.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (GetElement().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            GetElement().OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The args are returned whether or not the event was raised, so callers can always read
    /// Cancel.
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
    /// Treats a format as default when all fifteen listed properties equal those of a newly created
    /// PdfStringFormat.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        return format.Alignment == defaultFormat.Alignment
            && format.CharacterSpacing == defaultFormat.CharacterSpacing
            && format.ClipPath == defaultFormat.ClipPath
            && format.FirstLineIndent == defaultFormat.FirstLineIndent
            && format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor
            && format.LineAlignment == defaultFormat.LineAlignment
            && format.LineLimit == defaultFormat.LineLimit
            && format.LineSpacing == defaultFormat.LineSpacing
            && format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces
            && format.NoClip == defaultFormat.NoClip
            && format.ParagraphIndent == defaultFormat.ParagraphIndent
            && format.RightToLeft == defaultFormat.RightToLeft
            && format.SubSuperScript == defaultFormat.SubSuperScript
            && format.WordSpacing == defaultFormat.WordSpacing
            && format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Groups columns into consecutive ranges that each fit the bounds width. With width 500 and
    /// four columns of 200, the running total passes 500 at column 2, the inner walk ends the range
    /// at column 1 giving [0,1], and the final add produces [2,3].
    /// </summary>
    private void SplitColumnRanges()
    {
        int startColumn = 0;
        int endColumn = 0;
        float totalWidth = 0f;
        float pageWidth = m_currentBounds.Width;
        for (int i = 0; i < Grid.Columns.Count; i++)
        {
            totalWidth += Grid.Columns[i].Width;
            if (totalWidth > pageWidth)
            {
                float rangeWidth = 0f;
                for (int j = startColumn; j <= i; j++)
                {
                    rangeWidth += Grid.Columns[j].Width;
                    if (rangeWidth > pageWidth)
                    {
                        break;
                    }
                    endColumn = j;
                }
                m_columnRanges.Add(new int[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                totalWidth = 0f;
            }
        }
        // The last range always runs from the current start column to the final column.
        m_columnRanges.Add(new int[] { startColumn, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the next page of the current section, adding a page when the current one is last,
    /// and resets the canvas, page size and bounds to that page. A non-empty PaginateBounds
    /// supplies X, Y and height, while the width stays the page's client width.
    /// </summary>
    public PdfNewPage AdvancePage(PdfTextLayout format)
    {
        PdfSection section = m_currentPage.Section;
        PdfNewPage page = null;
        int index = section.IndexOf(m_currentPage);
        if (index == section.Count - 1)
        {
            page = section.Add();
        }
        else
        {
            page = section[index + 1];
        }
        m_currentPageSize = page != null ? page.GetClientSize() : m_currentCanvas.ClientSize;
        m_currentCanvas = page.Canvas;
        m_currentBounds = new RectangleF(PointF.Empty, page.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            m_currentBounds.X = format.PaginateBounds.X;
            m_currentBounds.Y = format.PaginateBounds.Y;
            m_currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }

    /// <summary>
    /// A grid format is returned as is, any other format is wrapped in a new grid format, and null
    /// stays null.
    /// </summary>
    private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    /// <summary>
    /// The result height runs from the start Y to the cursor; a start at 50 with the cursor at 400
    /// gives 350.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(m_startLocation, new SizeF(m_currentBounds.Width, m_currentBounds.Y - m_startLocation.Y));
        return new PdfGridLayoutResult(m_currentPage, bounds);
    }

    internal partial class RowLayoutState
    {
        /// <summary>
        /// Finished tells LayoutGrid whether the row was fully placed; false means it was deferred
        /// or continues onto a following page.
        /// </summary>
        public bool GetFinished()
        {
            return m_isFinished;
        }

        public void SetFinished(bool value)
        {
            m_isFinished = value;
        }

        public RectangleF GetBounds()
        {
            return m_bounds;
        }

        public void SetBounds(RectangleF value)
        {
            m_bounds = value;
        }

        public RowLayoutState()
        {
            m_bounds = default(RectangleF);
        }
    }
}
