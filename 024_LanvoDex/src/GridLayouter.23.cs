/*
 * Lays out a PdfGrid row by row onto PDF pages, or onto a bare canvas when no page is given.
 * Layout and LayoutAt store the canvas and call jfh. LayoutContent sets the starting page, page
 * size, bounds and column ranges, then LayoutOnPage walks each column range, drawing headers and
 * rows through DrawRow, which picks DrawRowWithBreak or DrawRowWithoutBreak. AddLayoutPage moves
 * to a new page when a row does not fit. All of these share the current page, canvas, page size,
 * bounds and cell range fields, and m_currentBounds.Y works as the vertical cursor that each drawn
 * row advances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class GridLayouter : ElementLayouter
{
    /// <summary>
    /// Outcome of drawing one row. Finished is false when the row was not drawn, or not drawn
    /// completely, on the current page, and the caller must carry it to another page.
    /// </summary>
    internal class RowLayoutState
    {
        private bool m_finished;

        private RectangleF m_bounds;

        public bool Finished
        {
            get { return m_finished; }
            set { m_finished = value; }
        }

        public RectangleF Bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }
    }

    private PdfCanvas m_canvas;

    private PdfPageBase m_currentPage;

    private SizeF m_currentPageSize;

    /// <summary>
    /// Layout area on the current page; Y is the cursor where the next row is drawn, and the fit
    /// checks compare it with m_currentPageSize.Height.
    /// </summary>
    private RectangleF m_currentBounds;

    /// <summary>
    /// Inclusive [first, last] column index pairs, one per horizontal slice of the grid;
    /// LayoutOnPage lays out every row once per pair.
    /// </summary>
    private List<int[]> m_columnRanges;

    /// <summary>
    /// Inclusive column range being drawn, copied from the current m_columnRanges entry.
    /// </summary>
    private int m_cellStartIndex;

    private int m_cellEndIndex;

    /// <summary>
    /// Passed by reference to the begin-page event, whose handler may change it.
    /// </summary>
    private int m_startRowIndex;

    /// <summary>
    /// Top-left of the grid on the current page; GetLayoutResult measures the laid-out height from
    /// its Y.
    /// </summary>
    private PointF m_startLocation;

    /// <summary>
    /// Full page height while continuing a row that already broke onto an earlier page, otherwise
    /// 0.
    /// </summary>
    private float m_rowBreakPageHeight;

    internal PdfGrid Grid
    {
        // Null when the element given to the base constructor is not a PdfGrid.
        get { return jfe() as PdfGrid; }
    }

    internal GridLayouter(PdfGrid grid)
          : base(grid)
    {
        m_columnRanges = new List<int[]>();
    }

    /// <summary>
    /// Layouts at the specified canvas.
    /// </summary>
    /// <param name="canvas">The canvas to draw the element.</param>
    /// <param name="location">The start point to draw the element.</param>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        // An empty size leaves the width 0, so LayoutContent falls back to the canvas client
        // width.
        Layout(canvas, new RectangleF(location, SizeF.Empty));
    }

    /// <summary>
    /// Layouts this instance.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="bounds">The bounds.</param>
    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        PdfLayoutParams param = new PdfLayoutParams();

        param.Bounds = bounds;

        // Stored before jfh because LayoutContent falls back to m_canvas when the layout params
        // carry no page.
        m_canvas = canvas;

        jfh(param);
    }

    /// <summary>
    /// Layouts at the specified params.
    /// </summary>
    /// <param name="param">The params.</param>
    /// <returns></returns>
    protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        // The converted format is discarded here; LayoutOnPage converts it again for its own use.
        ConvertToGridFormat(param.Format);

        m_currentPage = param.Page;

        m_currentPageSize = m_currentPage != null ? m_currentPage.GetClientSize() : m_canvas.ClientSize;

        m_canvas = m_currentPage != null ? m_currentPage.Canvas : m_canvas;

        // The height always comes from the canvas client size and only the width may come from the
        // caller. Example: bounds (10, 20, 0, 0) on a 500 x 800 canvas give (10, 20, 500, 800).
        m_currentBounds = new RectangleF(param.Bounds.Location, m_canvas.ClientSize);

        m_currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : m_currentBounds.Width;

        m_startLocation = param.Bounds.Location;

        // With horizontal overflow, columns are split into ranges that each fit the width;
        // otherwise a single range covers every column.
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.fsv();

            DetermineColumnRanges();
        }
        else
        {
            Grid.fsp(m_currentBounds);

            // With no columns this range is {0, -1}, so the per-column loops draw nothing.
            m_columnRanges.Add(new int[2] { 0, Grid.Columns.Count - 1 });
        }

        PdfGridLayoutResult result = LayoutOnPage(param);

        return result;
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = ConvertToGridFormat(param.Format);

        // Records each page and the first column range drawn on it, for ReArrangePages.
        Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();

        foreach (int[] range in m_columnRanges)
        {
            m_cellStartIndex = range[0];

            m_cellEndIndex = range[1];

            // A cancel from the begin-page handler skips the remaining ranges, but the result is
            // still built and the end-page event still raised below.
            if (OnBeginPageLayout(m_currentPage, ref m_currentBounds, ref m_startRowIndex))
            {
                break;
            }

            // Headers are drawn at the top of every column range, and their Finished state is
            // ignored.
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

                RowLayoutState state = DrawRow(row);

                // True when DrawRow did not move the cursor, which happens when the row did not
                // fit in the space left and nothing was drawn.
                bool notDrawn = startY == m_currentBounds.Y;

                // Retrying only happens with a page to add; on a bare canvas an unfinished row is
                // left as it is.
                while (!state.Finished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();

                    // For a child grid whose row ran past the page it started on, fty is called on
                    // each cell with a rectangle at the paginate location, shifted by the caller's
                    // X, using the result height. Each cell takes the larger of its own and its
                    // column's width, and spanned columns are skipped: a span of 3 at i = 0 makes
                    // the next i equal 3.
                    if (param.Page != m_currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF parentBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));

                        parentBounds.X += param.Bounds.X;

                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];

                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);

                            cell.fty(ref m_canvas, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));

                            parentBounds.X += cellWidth;

                            i += cell.ColumnSpan - 1;
                        }
                    }

                    PdfGridEndPageLayoutEventArgs endArgs = OnEndPageLayout(pageResult);

                    // A row that was never drawn leaves this loop and is handled by the new-page
                    // block below. A cancel stops further retries.
                    if (endArgs.Cancel || notDrawn)
                    {
                        break;
                    }

                    // Without cross-page rows, a page is added only when rows remain after this
                    // one, and the row is not redrawn here.
                    if (!Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            m_currentPage = AddLayoutPage(format);
                        }

                        break;
                    }

                    m_currentPage = AddLayoutPage(format);

                    // The redraw starts at the top of the new page, using the RowBreakHeight left
                    // by the previous DrawRowWithBreak as the height still to draw.
                    state = DrawRow(row);
                }

                // Moves a row that did not fit to a fresh page, raises the begin-page event,
                // repeats headers if asked, and draws the row there. OnePage layouts skip this and
                // leave the row undrawn. The event's cancel result and this DrawRow's state are
                // ignored.
                if (!state.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage && notDrawn)
                {
                    // X is saved before AddLayoutPage resets the bounds and is added back
                    // afterwards. Example: a grid at X = 40 with paginate X = 10 continues at X =
                    // 50.
                    m_startLocation.X = m_currentBounds.X;

                    m_currentPage = AddLayoutPage(format);

                    OnBeginPageLayout(m_currentPage, ref m_currentBounds, ref m_startRowIndex);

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

                // A nested grid in this row may end on a later page, so the page, canvas and
                // cursor move to its final page and bottom, and later rows continue below it.
                if (row.NestedGridLayoutResult != null)
                {
                    m_currentPage = row.NestedGridLayoutResult.Page;

                    m_canvas = m_currentPage.Canvas;

                    m_startLocation = row.NestedGridLayoutResult.Bounds.Location;

                    m_currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    // When the nested grid left the starting page, fty is called for every row
                    // cell on each page after param.Page up to the current one, using section
                    // positions from cyc. The last page uses the nested grid's bottom as the
                    // height, and the others use the bounds height.
                    if (param.Page != m_currentPage)
                    {
                        PdfSection section = m_currentPage.Section;

                        int startPageIndex = section.cyc(param.Page) + 1;

                        int endPageIndex = section.cyc(m_currentPage);

                        for (int pageIndex = startPageIndex; pageIndex < endPageIndex + 1; pageIndex++)
                        {
                            PdfCanvas canvas = section[pageIndex].Canvas;

                            PointF location = format.PaginateBounds.Location;

                            float height = pageIndex == endPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : m_currentBounds.Height;

                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }

                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];

                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);

                                cell.fty(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));

                                location.X += cellWidth;

                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // A new page starts between column ranges but not after the last one, on a bare
            // canvas, or for OnePage layouts. IndexOf finds the range by reference, since each
            // range is its own array.
            if (m_columnRanges.IndexOf(range) < m_columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                m_currentPage = AddLayoutPage(format);
            }
        }

        // Covers the area from the start location down to the cursor on the final page.
        PdfGridLayoutResult result = GetLayoutResult();

        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReArrangePages(layoutedPages);
        }

        OnEndPageLayout(result);

        return result;
    }

    /// <summary>
    /// Removes every laid-out page from the document and clears its section, then adds them back in
    /// stride order. With 6 pages and 2 ranges the step is 3, so the order is 0, 3, 1, 4, 2, 5; the
    /// IndexOf check skips pages that were already re-added. The step is at least 1 when there are
    /// more ranges than pages, and only PdfNewPage instances are added back.
    /// </summary>
    private void ReArrangePages(Dictionary<PdfPageBase, int[]> layoutedPages)
    {
        PdfDocumentBase document = m_currentPage.Document;

        List<PdfPageBase> pages = new List<PdfPageBase>();

        foreach (PdfPageBase key in layoutedPages.Keys)
        {
            key.Section = null;

            pages.Add(key);

            document.Pages.Remove(key);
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

    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();

        float rowSpanHeight = 0f;

        // For a row with row-spanning cells, sums the heights of the rows covered by the largest
        // span. Example: spans 1 and 3 on row 4 sum rows 4, 5 and 6.
        if (row.RowSpanExists)
        {
            int maxRowSpan = 0;

            int rowIndex = Grid.Rows.IndexOf(row);

            foreach (PdfGridCell cell in row.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }

            for (int i = rowIndex; i < rowIndex + maxRowSpan; i++)
            {
                rowSpanHeight += Grid.Rows[i].Height;
            }

            // When the spanned block is taller than the bounds, each spanning cell's rows are
            // added up until the cursor plus that sum passes the page bottom, and the span is
            // split at that row.
            if (rowSpanHeight > m_currentBounds.Height)
            {
                rowSpanHeight = 0f;

                foreach (PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;

                    for (int i = rowIndex; i < rowIndex + rowSpan; i++)
                    {
                        rowSpanHeight += Grid.Rows[i].Height;

                        if (m_currentBounds.Y + rowSpanHeight > m_currentPageSize.Height)
                        {
                            for (int j = 0; j < Grid.Rows[rowIndex].Cells.Count; j++)
                            {
                                if (Grid.Rows[rowIndex].Cells[j].RowSpan != rowSpan)
                                {
                                    continue;
                                }

                                // Cells in the start row with the same span are split at row i.
                                // Example: a span of 4 from row 2 that overflows at row 4 gives
                                // the start cell a span of 2, and row 4's cell takes the other 2
                                // with the same value, format, style and column span as a new
                                // merge start. The start cell keeps a span of at least 1.
                                int splitSpan = i - rowIndex;

                                PdfGridCell spanCell = Grid.Rows[rowIndex].Cells[j];

                                PdfGridCell continuedCell = Grid.Rows[i].Cells[j];

                                spanCell.RowSpan = splitSpan == 0 ? 1 : splitSpan;

                                continuedCell.RowSpan = rowSpan - splitSpan;

                                continuedCell.StringFormat = spanCell.StringFormat;

                                continuedCell.Style = spanCell.Style;

                                continuedCell.ColumnSpan = spanCell.ColumnSpan;

                                continuedCell.Value = spanCell.Value;

                                Grid.Rows[i - 1].RowSpanExists = false;

                                continuedCell.IsRowMergeContinue = false;

                                continuedCell.IsRowMergeStart = true;
                            }

                            break;
                        }
                    }

                    // After splitting, the sum is 0, so only the row's own height is tested below.
                    // When the block fits the bounds, the full spanned height is kept for the page
                    // check.
                    rowSpanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the part of a row still to be drawn after it broke on an
        // earlier page.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;

        // A row taller than a whole page is broken across pages when allowed. Otherwise it is
        // drawn once at full height and reported unfinished. A row that only misses the remaining
        // space is not drawn. Example: page 800, cursor 700, row 150 gives 850 > 800, so nothing
        // is drawn and the cursor stays.
        if (height > m_currentPageSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                // Starts true because DrawRowWithBreak only clears it when a cell is unfinished.
                state.Finished = true;

                DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.Finished = false;

                DrawRowWithoutBreak(ref state, row, height);
            }
        }
        else if (m_currentBounds.Y + height > m_currentPageSize.Height || m_currentBounds.Y + rowSpanHeight > m_currentPageSize.Height)
        {
            state.Finished = false;
        }
        else
        {
            state.Finished = true;

            DrawRowWithoutBreak(ref state, row, height);
        }

        return state;
    }

    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;

        state.Bounds = new RectangleF(location, SizeF.Empty);

        // A row already continued from an earlier page fills this whole page; its first slice uses
        // the page height for cells too but advances the cursor by the full row height.
        m_rowBreakPageHeight = row.RowBreakHeight > 0f ? m_currentPageSize.Height : 0f;

        // The amount that spills past this page. Example: cursor 100, height 1000, page 800 leaves
        // 300 for the next page.
        row.RowBreakHeight = m_currentBounds.Y + height - m_currentPageSize.Height;

        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fun();

            // A cell whose measured height equals the row height and whose value is a nested
            // PdfGrid sets the carry-over to 0, so the text-remainder handling below is skipped.
            if (cellHeight == height && cell.Value is PdfGrid)
            {
                row.RowBreakHeight = 0f;
            }
        }

        for (int i = m_cellStartIndex; i <= m_cellEndIndex; i++)
        {
            // True for a merged cell whose span runs past the end of the current range. Example:
            // range 0 to 3 and a cell at 2 spanning 3 gives 5 > 4. Its following cells are then
            // not marked as merge continuations.
            bool spansOutOfRange = row.Cells[i].ColumnSpan + i > m_cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;

            if (!spansOutOfRange)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(Grid.Columns[i].Width, m_rowBreakPageHeight > 0 ? m_rowBreakPageHeight : m_currentPageSize.Height);

            // The column's format is used only when it differs from the defaults and the cell's
            // format does not.
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }

            PdfStringLayoutResult stringResult = row.Cells[i].ftz(m_canvas, new RectangleF(location, size), spansOutOfRange);

            // While part of the row spills over, each drawn cell is marked unfinished and keeps
            // its leftover text, or an empty string, for the next page.
            if (row.RowBreakHeight > 0 && stringResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;

                row.Cells[i].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
            }

            // Once any cell is unfinished, the row stays unfinished.
            state.Finished = state.Finished ? row.Cells[i].FinishedDrawingCell : state.Finished;

            location.X += Grid.Columns[i].Width;
        }

        m_currentBounds.Y += m_rowBreakPageHeight > 0 ? m_rowBreakPageHeight : height;

        // The size field holds the end X and the row's top Y, not a width and height.
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    private void DrawRowWithoutBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;

        state.Bounds = new RectangleF(location, SizeF.Empty);

        // Grows the height to fit cells that still carry leftover text from a broken row.
        height = GetRowHeight(row, height);

        for (int i = m_cellStartIndex; i <= m_cellEndIndex; i++)
        {
            bool spansOutOfRange = i > m_cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;

            if (!spansOutOfRange)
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

            // Under horizontal overflow, a cell spanning past a range that is not the last one
            // records the range end as the overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > m_cellEndIndex && m_cellEndIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = m_cellEndIndex;
            }

            PdfStringLayoutResult stringResult = row.Cells[i].ftz(m_canvas, new RectangleF(location, size), spansOutOfRange);

            // The ccl part of the cell's layout result is moved into the cell just past the range,
            // with the same format and style, so it is drawn with the next column range.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > m_cellEndIndex
                && stringResult != null && stringResult.ccl != null)
            {
                PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];

                overflowCell.Value = stringResult.ccl;

                overflowCell.StringFormat = row.Cells[i].StringFormat;

                overflowCell.Style = row.Cells[i].Style;
            }

            location.X += Grid.Columns[i].Width;
        }

        // Advances by the possibly grown height from GetRowHeight.
        m_currentBounds.Y += height;

        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest measured cell that still has leftover
    /// text. Example: height 20 with leftover cells measuring 35 and 28 gives 35. Cells without
    /// leftover text are not measured.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;

        for (int i = m_cellStartIndex; i <= m_cellEndIndex; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[i].fun());
            }
        }

        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Raises the event only when RaiseBeginPageLayout is set. The handler may replace the bounds
    /// and start row index, which are written back through the refs. Returns the handler's cancel
    /// flag.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;

        if (jfe().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);

            jfe().bir(args);

            cancel = args.Cancel;

            bounds = args.Bounds;

            startRowIndex = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// The args are returned even when the event is not raised, so callers can always read Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs OnEndPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);

        if (jfe().RaiseEndPageLayout)
        {
            jfe().bir(args);
        }

        return args;
    }

    /// <summary>
    /// Compares every listed property with a newly constructed PdfStringFormat on each call.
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
    /// Groups columns greedily into ranges that fit the bounds width. Example: width 500 and four
    /// 200-wide columns overflow at column 2, giving [0, 1]; the rest form [2, 3]. With no columns
    /// the only range is [0, -1].
    /// </summary>
    private void DetermineColumnRanges()
    {
        int startIndex = 0;

        int endIndex = 0;

        float totalWidth = 0f;

        float availableWidth = m_currentBounds.Width;

        for (int i = 0; i < Grid.Columns.Count; i++)
        {
            totalWidth += Grid.Columns[i].Width;

            if (totalWidth > availableWidth)
            {
                float rangeWidth = 0f;

                for (int j = startIndex; j <= i; j++)
                {
                    rangeWidth += Grid.Columns[j].Width;

                    if (rangeWidth > availableWidth)
                    {
                        break;
                    }

                    endIndex = j;
                }

                m_columnRanges.Add(new int[] { startIndex, endIndex });

                startIndex = endIndex + 1;

                totalWidth = 0f;
            }
        }

        m_columnRanges.Add(new int[] { startIndex, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Reuses the next page of the section when there is one and appends a page only after the
    /// last. The bounds reset to the page's client area at the origin, or to the paginate X, Y and
    /// height when those are set; the width stays the client width.
    /// </summary>
    public PdfNewPage AddLayoutPage(PdfTextLayout format)
    {
        PdfSection section = m_currentPage.Section;

        PdfNewPage page = null;

        int index = section.cyc(m_currentPage);

        if (index == section.Count - 1)
        {
            page = section.Add();
        }
        else
        {
            page = section[index + 1];
        }

        m_currentPageSize = page != null ? page.GetClientSize() : m_canvas.ClientSize;

        m_canvas = page.Canvas;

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
    /// Grid formats pass through unchanged, other formats are wrapped, and null stays null.
    /// </summary>
    private PdfGridLayoutFormat ConvertToGridFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;

        if (format != null && gridFormat == null)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }

        return gridFormat;
    }

    private PdfGridLayoutResult GetLayoutResult()
    {
        // The height is the cursor minus the start Y. Example: start Y 50 and cursor 430 give 380.
        RectangleF bounds = new RectangleF(m_startLocation, new SizeF(m_currentBounds.Width, m_currentBounds.Y - m_startLocation.Y));

        return new PdfGridLayoutResult(m_currentPage, bounds);
    }
}
