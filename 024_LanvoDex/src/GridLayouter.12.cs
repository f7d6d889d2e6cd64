/*
 * Lays out a table onto PDF pages or a bare canvas, one column range at a time. The ranges are
 * inclusive column pairs: a single pair for the whole table, or, when horizontal overflow is
 * allowed, pairs that fit the page width. For each range, LayoutGrid raises the begin-page event,
 * draws the headers and then every row through DrawRow, and moves to a new page when a row does
 * not fit. DrawRow splits row spans and tall rows across pages. All helpers share the current
 * page, its canvas and currentPageBounds, whose Y is the vertical drawing cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex.Tables;

/// <summary>
/// Drives grid pagination for the layout base class; one instance keeps per-layout state in its
/// fields, so the column ranges it builds stay in rwRanges for later calls.
/// </summary>
internal class GridLayouter : LayouterBase
{
    #region Fields
    /// <summary>
    /// Canvas that cells are drawn on; replaced whenever the layout moves to another page.
    /// </summary>
    private PdfCanvas m_currentGraphics;
    private PdfPageBase currentPage;
    /// <summary>
    /// Client size of the current page; its Height is the bottom limit that the absolute cursor Y
    /// is compared against.
    /// </summary>
    private SizeF currentPageSize;
    /// <summary>
    /// Area being filled; Y advances by each drawn row's height and is reset when a page is added.
    /// </summary>
    private RectangleF currentPageBounds;
    /// <summary>
    /// Inclusive column index pairs, each {first, last}, laid out one after another.
    /// </summary>
    private List<int[]> rwRanges;
    /// <summary>
    /// Inclusive bounds of the column range being drawn, copied from rwRanges on each pass.
    /// </summary>
    private int startColumn;
    private int endColumn;
    /// <summary>
    /// Passed to the begin-page event, whose handler may change it.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left corner used as the origin of the layout result bounds.
    /// </summary>
    private PointF initialLocation;
    /// <summary>
    /// Height used for a broken row's cells on a continuation page: the full page height when the
    /// row already carried a remainder, otherwise 0.
    /// </summary>
    private float rowBreakHeight;
    #endregion

    #region Properties
    /// <summary>
    /// The laid-out element seen as a grid; null when the element is not a PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get { return Element as PdfGrid; }
    }
    #endregion

    #region Constructors
    internal GridLayouter(PdfGrid grid) : base(grid)
    {
        this.rwRanges = new List<int[]>();
    }
    #endregion

    #region Overrides

    public void Layout(PdfCanvas canvas, PointF location)
    {
        // An empty size means LayoutContent takes the width from the canvas client size, since it
        // only uses a bounds width greater than 0.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Layout(canvas, bounds);
    }

    /// <summary>
    /// Stores the canvas so that LayoutContent can draw on it when the parameters carry no page.
    /// </summary>
    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        PdfLayoutParams parameters = new PdfLayoutParams();
        parameters.Bounds = bounds;
        this.m_currentGraphics = canvas;
        Layout(parameters);
    }

    protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        // With a page, its client size and canvas are used; without one, the canvas passed to
        // Layout supplies both.
        this.currentPage = param.Page;
        this.currentPageSize = this.currentPage != null ? this.currentPage.GetClientSize()
                                                        : this.m_currentGraphics.ClientSize;
        this.m_currentGraphics = this.currentPage != null ? this.currentPage.Canvas
                                                          : this.m_currentGraphics;
        // Bounds start at the requested location with the canvas client size; a positive requested
        // width replaces the client width.
        this.currentPageBounds = new RectangleF(param.Bounds.Location,
                                                m_currentGraphics.ClientSize);
        this.currentPageBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width
                                                              : this.currentPageBounds.Width;
        this.initialLocation = param.Bounds.Location;
        // Without horizontal overflow, a single range covers every column, so each row is drawn
        // whole; with it, the columns are split into ranges that fit the page width.
        if (!(Grid.Style.AllowHorizontalOverflow))
        {
            Grid.ApplyStyleToBeginCells(currentPageBounds);
            this.rwRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            Grid.ChangeCellsPadding();
            BreakLargeTableToRanges();
        }

        return LayoutGrid(param);
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Draws the grid range by range and returns the layout result.
    /// </summary>
    /// <param name="param">layout parameters</param>
    private PdfGridLayoutResult LayoutGrid(PdfLayoutParams param)
    {
        // A format that is not a grid layout format is wrapped, so the pagination settings are
        // read from one type.
        PdfGridLayoutFormat format = GetActualFormat(param.Format);
        PdfGridEndPageLayoutEventArgs er = null;
        // Records the column range for each page the first time that page is used; RecoveryPdfGrid
        // later reorders these pages.
        Dictionary<PdfPageBase, int[]> pageRange = new Dictionary<PdfPageBase, int[]>();

        foreach (int[] range in this.rwRanges)
        {
            this.startColumn = range[0];
            this.endColumn = range[1];
            // A cancelled begin-page event stops the whole layout, not just this range; the
            // handler may also replace the bounds and start row.
            if (FormatGrid(this.currentPage, ref this.currentPageBounds, ref this.startRowIndex))
            {
                break;
            }

            foreach (PdfGridRow header in Grid.Headers)
            {
                DrawRow(header);
            }

            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                // The cursor Y before drawing shows whether DrawRow placed anything: an unchanged
                // Y means the row did not fit on this page.
                float originalY = this.currentPageBounds.Y;
                if (this.currentPage != null && !pageRange.ContainsKey(this.currentPage))
                {
                    pageRange.Add(this.currentPage, range);
                }

                LayoutState state = DrawRow(row);
                bool notDrawn = originalY == this.currentPageBounds.Y;

                // Retrying needs a real page, because new pages are taken from its section.
                while (!state.Finished && param.Page != null)
                {
                    PdfGridLayoutResult rowResult = this.GetLayoutResult();
                    // For a child grid whose row has moved off the starting page, cell borders are
                    // drawn at the paginate location over the height of the part laid out so far;
                    // each cell takes the larger of its own and its column's width, and spanned
                    // columns are skipped.
                    if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF borderBounds = new RectangleF(format.PaginateBounds.Location,
                            new SizeF(param.Bounds.Width, rowResult.Bounds.Height));
                        borderBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.DrawCellBorders(ref this.m_currentGraphics,
                                new RectangleF(borderBounds.Location, new SizeF(cellWidth, borderBounds.Height)));
                            borderBounds.X += cellWidth;
                            i += cell.ColumnSpan - 1;
                        }
                    }

                    er = EndPageLayout(rowResult);
                    // The loop stops when a handler cancels or when the row was not drawn at all;
                    // an undrawn row is handled by the new-page block below.
                    if (er.Cancel || notDrawn)
                    {
                        break;
                    }

                    // When rows may not cross pages, a new page is added only if rows remain, and
                    // the row is not retried here.
                    if (!Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.currentPage = AddLayoutPage(format);
                        }
                        break;
                    }

                    this.currentPage = AddLayoutPage(format);
                    state = DrawRow(row);
                }

                // An undrawn row gets a new page with a fresh begin-page event, the headers again
                // if RepeatHeader is set, and one more DrawRow call whose state is not checked.
                if (!state.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage && notDrawn)
                {
                    this.initialLocation.X = this.currentPageBounds.X;
                    this.currentPage = AddLayoutPage(format);
                    FormatGrid(this.currentPage, ref this.currentPageBounds, ref this.startRowIndex);
                    this.initialLocation.Y = this.currentPageBounds.Y;
                    // The X kept from the previous page is added to the new page's X, so nested
                    // grids keep their horizontal offset.
                    this.currentPageBounds.X += this.initialLocation.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in Grid.Headers)
                        {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }

                // A nested grid in this row may have paginated by itself, so the layout resumes on
                // its last page, below its bottom edge.
                if (row.NestedGridLayoutResult != null)
                {
                    this.currentPage = row.NestedGridLayoutResult.Page;
                    this.m_currentGraphics = this.currentPage.Canvas;
                    this.initialLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this.currentPageBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // When the nested grid ended on a later page, the cell borders of this row are
                    // drawn on every page from the one after the starting page through that last
                    // page. They use the full bounds height, except on the last page, where they
                    // reach the nested grid's bottom.
                    if (param.Page != this.currentPage)
                    {
                        PdfSection section = this.currentPage.Section;
                        int startIndex = section.IndexOf(param.Page) + 1;
                        int endIndex = section.IndexOf(this.currentPage);
                        for (int pageIndex = startIndex; pageIndex < endIndex + 1; pageIndex++)
                        {
                            PdfCanvas canvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == endIndex ? row.NestedGridLayoutResult.Bounds.Bottom
                                                                 : this.currentPageBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.DrawCellBorders(ref canvas,
                                    new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Each range except the last one starts on a new page, unless layout is limited to one
            // page or no page was given; IndexOf finds the range by reference.
            if (this.rwRanges.IndexOf(range) < this.rwRanges.Count - 1
                && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                this.currentPage = AddLayoutPage(format);
            }
        }

        // The result covers the area from the initial location down to the final cursor on the
        // current page.
        PdfGridLayoutResult result = this.GetLayoutResult();
        // For next-page horizontal overflow the pages are regrouped; the end-page event is then
        // raised for the final result.
        if (Grid.Style.AllowHorizontalOverflow
            && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            RecoveryPdfGrid(pageRange);
        }
        this.EndPageLayout(result);
        return result;
    }

    /// <summary>
    /// recovery the pdf document to the original structure  
    /// </summary>
    /// <param name="pageRange">pages of one PdfGrid</param>
    private void RecoveryPdfGrid(Dictionary<PdfPageBase, int[]> pageRange)
    {
        // Every recorded page is detached from its section and removed from the document, then
        // re-added in an interleaved order.
        PdfDocumentBase doc = this.currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();

        //move all the pages from the document to list
        foreach (PdfPageBase t in pageRange.Keys)
        {
            t.Section = null;
            pages.Add(t);
            doc.Pages.Remove(t);
        }

        //move the page to the document in correct order
        for (int n = 0; n < pageRange.Count; n++)
        {
            // multiple is the number of pages per column range. Example: 2 ranges over 4 pages
            // p0..p3 gives 2, so the outer loop adds p0, p2, then p1, p3. Each slice of the same
            // rows then sits next to the one before it, and pages already added are skipped.
            int multiple = Math.Max(1, pageRange.Count / this.rwRanges.Count);
            for (int k = n; k < pageRange.Count; k += multiple)
            {
                PdfPageBase page = pages[k];
                // Only PdfNewPage instances can be added back; other recorded pages stay removed.
                if (doc.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    doc.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    #endregion

    #region Draw Row
    /// <summary>
    /// Draws the row, splitting row spans that do not fit on the current page.
    /// </summary>
    /// <param name="row">current row</param>
    private LayoutState DrawRow(PdfGridRow row)
    {
        // The state starts unfinished; every branch below sets Finished explicitly.
        LayoutState state = new LayoutState();
        float height = 0f;

        // For a row that starts row spans, height becomes the total height of the rows covered by
        // the largest span; it is then compared with the space left.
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
                height += Grid.Rows[i].Height;
            }

            // When the spanned block is taller than the bounds, each cell's span is walked row by
            // row until it would pass the page bottom, and spans of that length are split there.
            // Example: Y 50, page height 130, span 4 of 30-high rows: 80, 110, then 140 exceeds it
            // at the third row, so the source keeps span 2 and that row starts a new span of 2.
            if (height > this.currentPageBounds.Height)
            {
                height = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int index = rowIndex; index < rowIndex + maxSpan; index++)
                    {
                        height += Grid.Rows[index].Height;
                        if (this.currentPageBounds.Y + height > this.currentPageSize.Height)
                        {
                            for (int cellIndex = 0; cellIndex < Grid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (Grid.Rows[rowIndex].Cells[cellIndex].RowSpan == maxSpan)
                                {
                                    int splitSpan = index - rowIndex;
                                    PdfGridCell source = Grid.Rows[rowIndex].Cells[cellIndex];
                                    PdfGridCell target = Grid.Rows[index].Cells[cellIndex];
                                    source.RowSpan = splitSpan == 0 ? 1 : splitSpan;
                                    target.RowSpan = maxSpan - splitSpan;
                                    // The continuation cell takes the source's value, formats and
                                    // column span, so the text is drawn again where the span
                                    // resumes.
                                    target.StringFormat = source.StringFormat;
                                    target.Style = source.Style;
                                    target.ColumnSpan = source.ColumnSpan;
                                    target.Value = source.Value;
                                    Grid.Rows[index - 1].RowSpanExists = false;
                                    target.IsRowMergeContinue = false;
                                    target.IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    // Height is cleared per cell, and after the loop, so the later fit check sees
                    // 0 for split spans.
                    height = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the part of a broken row still to be drawn, so it is used
        // instead of the full row height.
        float rowHeight = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is drawn in pieces when rows may cross pages. Otherwise
        // it is drawn once and reported unfinished, so LayoutGrid may add a page.
        if (rowHeight > this.currentPageSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                state.Finished = true;
                this.DrawCellsWithBreak(ref state, row, rowHeight);
            }
            else
            {
                state.Finished = false;
                this.DrawCells(ref state, row, rowHeight);
            }
        }
        else if (this.currentPageBounds.Y + rowHeight > this.currentPageSize.Height
            || this.currentPageBounds.Y + height > this.currentPageSize.Height)
        {
            state.Finished = false;
        }
        else
        {
            state.Finished = true;
            this.DrawCells(ref state, row, rowHeight);
        }

        return state;
    }

    /// <summary>
    /// Draws the cells of the current column range when the row breaks across pages.
    /// </summary>
    private void DrawCellsWithBreak(ref LayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.currentPageBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // Must be read before RowBreakHeight is overwritten on the next line.
        this.rowBreakHeight = row.RowBreakHeight > 0 ? this.currentPageSize.Height : 0f;
        // Stores what will not fit below the page bottom. Example: Y 100, height 900, page height
        // 800 leaves 200 for the next page.
        row.RowBreakHeight = this.currentPageBounds.Y + height - this.currentPageSize.Height;

        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            // A cell that measures exactly the row height and holds a nested grid clears the
            // remainder; a plain cell keeps it.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = this.currentPageBounds.Y + height - this.currentPageSize.Height;
                }
            }
        }

        for (int index = this.startColumn; index <= this.endColumn; index++)
        {
            // A span is cancelled only when it reaches past the range end; otherwise the cells it
            // covers are marked as merge continuations.
            bool cancelSpans = row.Cells[index].ColumnSpan + index <= this.endColumn + 1
                ? false : row.Cells[index].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int j = 1; j < row.Cells[index].ColumnSpan; j++)
                {
                    row.Cells[index + j].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(Grid.Columns[index].Width,
                this.rowBreakHeight > 0 ? this.rowBreakHeight : this.currentPageSize.Height);
            // A column's non-default format is copied to cells that still use the default format.
            if (!IsDefaultFormat(Grid.Columns[index].Format)
                && IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = Grid.Columns[index].Format;
            }

            PdfStringLayoutResult result = row.Cells[index].Draw(this.m_currentGraphics,
                new RectangleF(location, size), cancelSpans);
            // While the row still has a remainder, each drawn cell is marked unfinished and keeps
            // its leftover text, empty when none, for the next page.
            if (row.RowBreakHeight > 0 && result != null)
            {
                row.Cells[index].FinishedDrawingCell = false;
                row.Cells[index].RemainingString =
                    (result.Remainder == null ? string.Empty : result.Remainder);
            }

            // Once any cell is unfinished, the row state stays unfinished.
            state.Finished = state.Finished ? row.Cells[index].FinishedDrawingCell : false;
            location.X += Grid.Columns[index].Width;
        }

        this.currentPageBounds.Y += this.rowBreakHeight > 0 ? this.rowBreakHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws the cells of the current column range.
    /// </summary>
    private void DrawCells(ref LayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.currentPageBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // Cells carrying leftover text from an earlier page may need more height than the row
        // reports.
        height = GetRowHeight(row, height);

        for (int index = this.startColumn; index <= this.endColumn; index++)
        {
            bool cancelSpans = index <= this.endColumn + 1 ? false : row.Cells[index].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int j = 1; j < row.Cells[index].ColumnSpan; j++)
                {
                    row.Cells[index + j].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(Grid.Columns[index].Width, height);
            if (!IsDefaultFormat(Grid.Columns[index].Format)
                && IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = Grid.Columns[index].Format;
            }

            // With horizontal overflow, a cell whose span is greater than the range end, in a
            // range that is not the last, records the range end as the overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.Cells[index].ColumnSpan > this.endColumn
                && this.endColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.endColumn;
            }

            PdfStringLayoutResult result = row.Cells[index].Draw(this.m_currentGraphics,
                new RectangleF(location, size), cancelSpans);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0
                && row.Cells[index].ColumnSpan > this.endColumn
                && result != null && result.OverflowValue != null)
            {
                // Text that overflowed the range goes into the cell just after the range end, with
                // the source formats, so the next range draws it.
                PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
                overflowCell.Value = result.OverflowValue;
                overflowCell.StringFormat = row.Cells[index].StringFormat;
                overflowCell.Style = row.Cells[index].Style;
            }

            location.X += Grid.Columns[index].Width;
        }

        this.currentPageBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Calculates the row height, taking cells with remaining text into account.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int i = this.startColumn; i <= this.endColumn; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[i].MeasureHeight());
            }
        }
        return Math.Max(height, maxHeight);
    }
    #endregion

    #region Events
    /// <summary>
    /// Raises the begin page layout event.
    /// </summary>
    /// <param name="page">the page.</param>
    /// <param name="currentPageBounds">The bounds.</param>
    /// <param name="startRowIndex">Start index of the row.</param>
    private bool FormatGrid(PdfPageBase page, ref RectangleF currentPageBounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs ev = new PdfGridBeginPageLayoutEventArgs(
                                                     currentPageBounds, page, startRowIndex);
            Element.OnPageLayout(ev);
            cancel = ev.Cancel;
            currentPageBounds = ev.Bounds;
            startRowIndex = ev.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// Raises the end page layout event.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs EndPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs ev = new PdfGridEndPageLayoutEventArgs(result);
        if (Element.RaiseEndPageLayout)
        {
            Element.OnPageLayout(ev);
        }
        return ev;
    }
    #endregion

    /// <summary>
    /// Determines whether the format equals the default string format.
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
    /// Break the large table into continuous column ranges that fit the page width
    /// </summary>
    private void BreakLargeTableToRanges()
    {
        int rg0 = 0;
        int rg1 = 0;
        float width = 0f;
        float wd = this.currentPageBounds.Width;

        for (int i = 0; i < Grid.Columns.Count; i++)
        {
            width += Grid.Columns[i].Width;
            if (width > wd)
            {
                float rangeWidth = 0f;
                for (int j = rg0; j <= i; j++)
                {
                    rangeWidth += Grid.Columns[j].Width;
                    if (rangeWidth > wd)
                    {
                        break;
                    }
                    rg1 = j;
                }
                this.rwRanges.Add(new int[] { rg0, rg1 });
                rg0 = rg1 + 1;
                width = 0f;
            }
        }
        // The columns after the last split always form the final range.
        this.rwRanges.Add(new int[] { rg0, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves the layout to the next page of the section, adding a page when needed.
    /// </summary>
    public PdfNewPage AddLayoutPage(PdfTextLayout format)
    {
        PdfSection sec = this.currentPage.Section;
        PdfNewPage source = null;
        int pageIndex = sec.IndexOf(this.currentPage);
        if (pageIndex == sec.Count - 1)
        {
            source = sec.Add();
        }
        else
        {
            source = sec[pageIndex + 1];
        }

        this.currentPageSize = source != null ? source.GetClientSize() : this.m_currentGraphics.ClientSize;
        this.m_currentGraphics = source.Canvas;
        this.currentPageBounds = new RectangleF(PointF.Empty, source.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.currentPageBounds.X = format.PaginateBounds.X;
            this.currentPageBounds.Y = format.PaginateBounds.Y;
            this.currentPageBounds.Height = format.PaginateBounds.Size.Height;
        }
        return source;
    }

    /// <summary>
    /// Resets the context of the format with the specified settings.
    /// </summary>
    /// <param name="Format">format.</param>
    private PdfGridLayoutFormat GetActualFormat(PdfTextLayout Format)
    {
        PdfGridLayoutFormat format = Format as PdfGridLayoutFormat;
        if (Format != null)
        {
            if (format == null)
            {
                format = new PdfGridLayoutFormat(Format);
            }
        }

        return format;
    }

    /// <summary>
    /// Creates the grid result.
    /// </summary>
    /// <returns></returns>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF gridBounds = new RectangleF(this.initialLocation, new SizeF(currentPageBounds.Width,
                            currentPageBounds.Y - initialLocation.Y));
        PdfGridLayoutResult result = new PdfGridLayoutResult(currentPage, gridBounds);
        return result;
    }

    /// <summary>
    /// Reports to LayoutGrid whether a row was completely drawn and the area its cells took.
    /// </summary>
    internal class LayoutState
    {
        private bool finished;
        private RectangleF bounds;

        public bool Finished
        {
            get { return finished; }
            set { finished = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public LayoutState()
        {
            bounds = default(RectangleF);
        }
    }
}
