/*
 * Lays out a grid onto PDF canvases row by row, and moves to following pages of a section when
 * rows no longer fit. Layout sets the page, client size and current bounds. It then splits the
 * columns into ranges that fit the width when horizontal overflow is allowed, or uses one range
 * for all columns. LayoutOnPage walks each range and draws headers and rows through DrawRow, which
 * checks fit, draws with DrawRowCells or DrawRowWithBreak, and advances m_currentBounds.Y.
 * m_currentPage, m_canvas, m_clientSize and m_currentBounds form a shared cursor that GetNextPage
 * resets and GetLayoutResult reads. Begin- and end-page events can change bounds or the start row,
 * or cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex.Tables;
using System.Web.UI;
#region UAP_

internal class GridLayouter : spr᫉
{
    /// <summary>
    /// Canvas drawn on; replaced by the given page's canvas and then by each next page's canvas.
    /// </summary>
    private PdfCanvas m_canvas;
    private PdfPageBase m_currentPage;
    /// <summary>
    /// Drawable size of the current page; a row whose bottom would pass its Height does not fit.
    /// </summary>
    private SizeF m_clientSize;
    /// <summary>
    /// Moving cursor: X and Y are where the next row starts, Width is the available width, and Y
    /// grows by each drawn row's height.
    /// </summary>
    private RectangleF m_currentBounds;
    /// <summary>
    /// Inclusive column range drawn in the current pass, copied from one m_columnRanges entry.
    /// </summary>
    private int m_cellStartIndex;
    private int m_cellEndIndex;
    /// <summary>
    /// Passed by ref to begin-page handlers, which may replace it.
    /// </summary>
    private int m_startRowIndex;
    /// <summary>
    /// Top-left of the area laid out on the current page; GetLayoutResult measures the result
    /// height from its Y.
    /// </summary>
    private PointF m_startLocation;
    /// <summary>
    /// Height used when drawing a broken row: the client height when the row already carried a
    /// break height, otherwise zero.
    /// </summary>
    private float m_newHeight;

    internal PdfGrid Grid
    {
        // Casts the element returned by ᜂ() to PdfGrid; the result is null if that element is not
        // a PdfGrid.
        get { return ᜂ() as PdfGrid; }
    }

    /// <summary>
    /// Each entry is a {first, last} pair of column indexes, both inclusive; one layout pass is
    /// made per entry.
    /// </summary>
    private List<int[]> m_columnRanges = new List<int[]>();

    internal GridLayouter(PdfGrid grid) :
            base(grid)
    {
    }
    
    /// <summary>
    /// A zero size makes Layout take the width from the canvas client size, because the bounds
    /// width is used only when it is positive.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }
    
    /// <summary>
    /// The canvas is stored before Layout runs because, with no page set, Layout reads its client
    /// size from m_canvas; without a page, the paging loops never continue past the first attempt.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        m_canvas = canvas;
        this.Layout(layoutParams);
    }

    /// <summary>
    /// Picks the page's canvas and size when a page is given, else the stored canvas. For example,
    /// bounds width 0 on a 500-wide canvas gives a current width of 500.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("layoutParams");
        }

        m_currentPage = param.Page;
        m_clientSize = m_currentPage != null ? m_currentPage.GetClientSize() : m_canvas.ClientSize;
        m_canvas = m_currentPage != null ? m_currentPage.Canvas : m_canvas;
        m_currentBounds = new RectangleF(param.Bounds.Location, m_canvas.ClientSize);
        m_currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : m_currentBounds.Width;
        m_startLocation = param.Bounds.Location;
        // Overflowing grids are sliced into column ranges that each fit the width, and each range
        // is laid out in its own pass.
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.ᜈ();
            DetermineColumnDrawRanges();
            PdfGridLayoutResult result = this.LayoutOnPage(param);
            return result;
        }

        // Without overflow, one range covers every column; for 5 columns it is {0, 4}.
        Grid.ᜀ(m_currentBounds);
        m_columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        return this.LayoutOnPage(param);
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = this.GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult result = null;
        // Records, for each page first drawn on, the column range drawn there; ReArrangePages
        // reorders these pages.
        Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in m_columnRanges)
        {
            m_cellStartIndex = range[0];
            m_cellEndIndex = range[1];
            // A begin-page handler that cancels stops this range and every range after it.
            if (RaiseBeforePageLayout(m_currentPage, ref m_currentBounds, ref m_startRowIndex))
            {
                break;
            }

            // Headers are drawn at the start of every column range, so each horizontal slice gets
            // them.
            foreach (PdfGridRow header in Grid.Headers)
            {
                DrawRow(header);
            }

            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float originalY = m_currentBounds.Y;
                if (m_currentPage != null && !layoutedPages.ContainsKey(m_currentPage))
                {
                    layoutedPages.Add(m_currentPage, range);
                }

                RowLayoutState rowResult = this.DrawRow(row);
                // When DrawRow leaves Y unchanged, the row did not fit in the remaining space and
                // nothing of it was drawn.
                bool nothingDrawn = originalY == m_currentBounds.Y;
                // Retries happen only for page-based layout; with only a canvas, an unfinished row
                // stays unfinished.
                while (!rowResult.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // When a child grid has moved to another page, the cells of this row are drawn
                    // there too, with the page result's height, from the paginate location shifted
                    // by the bounds X.
                    if (param.Page != m_currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF parentBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        int cellIndex = 0;
                        while (cellIndex < row.Cells.Count)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.ᜁ(ref m_canvas, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
                            parentBounds.X += cellWidth;
                            // Skips the columns covered by a merged cell; a span of 3 at index 0
                            // moves the next visit to index 3.
                            cellIndex += cell.ColumnSpan - 1;
                            ++cellIndex;
                        }
                    }

                    endArgs = RaisePageLayouted(pageResult);
                    // A cancelled end-page event stops the retries, and so does a row with nothing
                    // drawn, which is handled after this loop by moving it whole to a new page.
                    if (endArgs.Cancel || nothingDrawn)
                    {
                        break;
                    }

                    // With cross-page rows, the same row is drawn again on the next page to
                    // continue its remainder; otherwise a new page is taken only if more rows
                    // follow, and the retry ends.
                    if (Grid.AllowCrossPages)
                    {
                        m_currentPage = GetNextPage(format);
                        rowResult = this.DrawRow(row);
                    }
                    else
                    {
                        if (rowIndex < rowCount)
                        {
                            m_currentPage = GetNextPage(format);
                        }

                        break;
                    }
                }

                // A row that did not fit at all is moved to a fresh page unless a handler cancels.
                // The old X is added to the new page's X, so old 20 plus paginate 10 gives 30.
                // Headers repeat when RepeatHeader is set.
                if (!rowResult.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && nothingDrawn)
                {
                    if (!RaiseBeforePageLayout(m_currentPage, ref m_currentBounds, ref m_startRowIndex))
                    {
                        m_startLocation.X = m_currentBounds.X;
                        m_currentPage = GetNextPage(format);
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

                // After a nested grid, layout continues below the nested result's bottom, on the
                // page where it ended.
                if (row.NestedGridLayoutResult != null)
                {
                    m_currentPage = row.NestedGridLayoutResult.Page;
                    m_canvas = m_currentPage.Canvas;
                    this.m_startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    m_currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid spilled over pages, this row's cells are drawn on each
                    // page from the one after param.Page through the current page; the last page
                    // gets the nested bottom as height and earlier pages get the bounds height.
                    if (param.Page != m_currentPage)
                    {
                        PdfSection section = m_currentPage.Section;
                        int startIndex = section.ᜀ(param.Page) + 1;
                        int endIndex = section.ᜀ(m_currentPage);
                        for (int pageIndex = startIndex; pageIndex < endIndex + 1; ++pageIndex)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == endIndex ? row.NestedGridLayoutResult.Bounds.Bottom : m_currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }

                            int cellIndex = 0;
                            while (cellIndex < row.Cells.Count)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.ᜁ(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                                ++cellIndex;
                            }
                        }
                    }
                }
            }

            // Each column range except the last is followed by a new page, so the next slice
            // starts on its own page; OnePage layout never adds one.
            if (m_columnRanges.IndexOf(range) < m_columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                m_currentPage = GetNextPage(format);
            }
        }

        result = GetLayoutResult();

        // For NextPage overflow, pages are reordered so the slices of one vertical page sit next
        // to each other.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfGridHorizontalOverflowType.NextPage)
        {
            this.ReArrangePages(layoutedPages);
        }

        // Final end-page event; its Cancel is not read here.
        RaisePageLayouted(result);

        return result;
    }
    
    /// <summary>
    /// Removes every recorded page from its section and the document, then adds back the PdfNewPage
    /// ones, stepping by pages per range. With 4 pages and 2 ranges the step is 2, so i=0 adds
    /// pages 0 and 2 and i=1 adds 1 and 3, giving 0,2,1,3; already-added pages are skipped.
    /// </summary>
    private void ReArrangePages(Dictionary<PdfPageBase, int[]> layoutedPages)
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
            // Integer division with a floor of 1, so 5 pages and 2 ranges gives step 2, and 1 page
            // with 3 ranges gives 1.
            int step = Math.Max(1, layoutedPages.Count / m_columnRanges.Count);
            for (int j = i; j < layoutedPages.Count; j += step)
            {
                PdfPageBase page = pages[j];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.ᜀ(page as PdfNewPage);
                }
            }
        }
    }
    
    /// <summary>
    /// Draws a row if it fits. It returns IsFinished false when the row did not fit, or when it was
    /// drawn clipped because it was taller than a page and cross-page rows are off.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState result = new RowLayoutState();
        float spanHeight = 0f;
        // Sums the heights of the rows covered by the largest row span; rows of 20 and 30 with
        // span 2 give 50.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }

            for (int i = rowIndex; i < rowIndex + maxSpan; ++i)
            {
                spanHeight += Grid.Rows[i].Height;
            }

            // If the span is taller than the bounds, each spanning cell is split at the first row
            // that passes the page bottom. The start cell keeps the rows that fit, and the cell in
            // that row takes the rest, with the same value, format, style and column span.
            if (spanHeight > m_currentBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int j = rowIndex; j < rowIndex + maxSpan; ++j)
                    {
                        spanHeight += Grid.Rows[j].Height;
                        if (m_currentBounds.Y + spanHeight > m_clientSize.Height)
                        {
                            spanHeight -= Grid.Rows[j].Height;
                            for (int k = 0; k < Grid.Rows[rowIndex].Cells.Count; ++k)
                            {
                                if (Grid.Rows[rowIndex].Cells[k].RowSpan == maxSpan)
                                {
                                    // For span 3 where rows 0 and 1 fit and row 2 does not, span
                                    // is 2 and the continued cell gets RowSpan 1; a span of 0 is
                                    // kept at 1.
                                    int span = j - rowIndex;
                                    PdfGridCell startCell = Grid.Rows[rowIndex].Cells[k];
                                    startCell.RowSpan = span == 0 ? 1 : span;
                                    PdfGridCell continuedCell = Grid.Rows[j].Cells[k];
                                    continuedCell.RowSpan = maxSpan - span;
                                    continuedCell.StringFormat = startCell.StringFormat;
                                    continuedCell.Style = startCell.Style;
                                    continuedCell.ColumnSpan = startCell.ColumnSpan;
                                    continuedCell.Value = startCell.Value;
                                    Grid.Rows[j - 1].RowSpanExists = false;
                                    continuedCell.IsRowMergeContinue = false;
                                    continuedCell.IsRowMergeStart = true;
                                }
                            }

                            break;
                        }
                    }

                    spanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the remaining part of a row broken on the previous page,
        // and it is drawn instead of the full height.
        float height = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is either broken across pages or drawn clipped and
        // reported unfinished.
        if (height > m_clientSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                result.IsFinished = true;
                this.DrawRowWithBreak(ref result, row, height);
            }
            else
            {
                result.IsFinished = false;
                this.DrawRowCells(ref result, row, height);
            }
        }
        else if (m_currentBounds.Y + height > m_clientSize.Height || m_currentBounds.Y + spanHeight > m_clientSize.Height)
        {
            result.IsFinished = false;
        }
        else
        {
            result.IsFinished = true;
            this.DrawRowCells(ref result, row, height);
        }

        return result;
    }
    
    /// <summary>
    /// Draws the part of a row that fits and stores the overflow in RowBreakHeight: Y 700, height
    /// 300 and client height 800 give 200 left for the next page.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState result, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        // Computed before RowBreakHeight is overwritten, so it shows whether this call continues
        // an earlier break.
        m_newHeight = row.RowBreakHeight > 0 ? m_clientSize.Height : 0;
        row.RowBreakHeight = m_currentBounds.Y + height - m_clientSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.ᜊ();
            // A cell whose measured height equals the row height clears the break height if it
            // holds a nested grid, since the nested grid paginates itself.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0;
                }
                else
                {
                    row.RowBreakHeight = m_currentBounds.Y + height - m_clientSize.Height;
                }
            }
        }

        int index = m_cellStartIndex;

        while (index <= m_cellEndIndex)
        {
            // True when a merged cell reaches past the range's last column; span 3 at index 4 with
            // end 5 gives 7 > 6.
            bool exceedsRange = row.Cells[index].ColumnSpan + index > m_cellEndIndex + 1 && row.Cells[index].ColumnSpan > 1;
            if (!exceedsRange)
            {
                int span = 1;
                // Covered cells are marked as merge continuations only when the whole span fits in
                // the range.
                while (span < row.Cells[index].ColumnSpan)
                {
                    row.Cells[index + span].IsCellMergeContinue = true;
                    ++span;
                }
            }

            SizeF size = new SizeF(Grid.Columns[index].Width, m_newHeight > 0 ? m_newHeight : m_clientSize.Height);
            // A cell with a default format takes its column's format when that one is not default.
            if (!IsDefaultFormat(Grid.Columns[index].Format) && this.IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = Grid.Columns[index].Format;
            }

            PdfStringLayoutResult stringResult;
            stringResult = row.Cells[index].ᜀ(m_canvas, new RectangleF(location, size), exceedsRange);
            // While the row is broken, unfinished text is kept in RemainingString so the next page
            // continues it.
            if (row.RowBreakHeight > 0 && stringResult != null)
            {
                row.Cells[index].FinishedDrawingCell = false;
                row.Cells[index].RemainingString = stringResult.Remainder == null ? String.Empty : stringResult.Remainder;
            }

            // Keeps IsFinished false once any cell is unfinished; otherwise it takes the cell's
            // state.
            result.IsFinished = !result.IsFinished ? result.IsFinished : row.Cells[index].FinishedDrawingCell;
            location.X += Grid.Columns[index].Width;
            ++index;
        }

        // Advances the cursor by the broken height when one applies, else by the row height.
        m_currentBounds.Y += m_newHeight > 0 ? m_newHeight : height;
        RectangleF bounds = result.Bounds;
        // The size holds the end point's X and Y coordinates.
        result.Bounds = new RectangleF(bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws every cell of the row within the current column range at one height, then moves the
    /// cursor down by that height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState result, PdfGridRow row, float height)
    {
        PointF location = m_currentBounds.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        // Grows the height to fit cells still carrying text from an earlier page.
        height = ReCalculateHeight(row, height);
        int index = m_cellStartIndex;
        while (index <= m_cellEndIndex)
        {
            bool exceedsRange = index > m_cellEndIndex + 1 && row.Cells[index].ColumnSpan > 1;
            if (!exceedsRange)
            {
                int span = 1;
                while (span < row.Cells[index].ColumnSpan)
                {
                    row.Cells[index + span].IsCellMergeContinue = true;
                    ++span;
                }
            }

            SizeF size = new SizeF(Grid.Columns[index].Width, height);
            if (!IsDefaultFormat(Grid.Columns[index].Format) && this.IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = Grid.Columns[index].Format;
            }

            // Records the range's last column when a cell spans past it and more columns follow.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[index].ColumnSpan > m_cellEndIndex && m_cellEndIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = m_cellEndIndex;
            }

            PdfStringLayoutResult stringResult;
            stringResult = row.Cells[index].ᜀ(m_canvas, new RectangleF(location, size), exceedsRange);
            // Text cut off at the range edge is moved, with the cell's format and style, into the
            // cell after the overflow index, so the next range's pass draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[index].ColumnSpan > m_cellEndIndex && stringResult != null && stringResult.rke != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.rke;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[index].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[index].Style;
            }

            location.X += Grid.Columns[index].Width;
            ++index;
        }

        m_currentBounds.Y += height;
        RectangleF bounds = result.Bounds;
        result.Bounds = new RectangleF(bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the row height and the tallest measured cell with remaining text; row
    /// 20 and a cell measuring 35 gives 35. Cells without remaining text are not measured.
    /// </summary>
    private float ReCalculateHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0.0f;
        for (int index = m_cellStartIndex; index <= m_cellEndIndex; ++index)
        {
            if (!string.IsNullOrEmpty(row.Cells[index].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[index].ᜊ());
            }
        }

        return Math.Max(height, maxHeight);
    }
    
    /// <summary>
    /// Returns false without raising when the element does not request begin-page events; otherwise
    /// the handler's bounds and start row are copied back through the refs.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase currentPage, ref RectangleF currentBounds, ref int currentRowIndex)
    {
        bool cancel = false;
        if (ᜂ().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(currentBounds, currentPage, currentRowIndex);
            ᜂ().ᜀ(args);
            cancel = args.Cancel;
            currentBounds = args.Bounds;
            currentRowIndex = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// The args are returned even when no event is raised, so callers can always read Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (ᜂ().RaiseEndPageLayout)
        {
            ᜂ().ᜀ(args);
        }

        return args;
    }

    /// <summary>
    /// True only when every listed property equals that of a newly constructed PdfStringFormat; the
    /// first difference returns false.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat stringFormat)
    {
        PdfStringFormat format = new PdfStringFormat();
        if (stringFormat.Alignment == format.Alignment)
        {
            if (stringFormat.ParagraphIndent == format.ParagraphIndent && stringFormat.MeasureTrailingSpaces == format.MeasureTrailingSpaces)
            {
                if (stringFormat.FirstLineIndent == format.FirstLineIndent)
                {
                    if (stringFormat.SubSuperScript == format.SubSuperScript)
                    {
                        if (stringFormat.ClipPath == format.ClipPath)
                        {
                            if (stringFormat.RightToLeft == format.RightToLeft)
                            {
                                if (stringFormat.LineSpacing == format.LineSpacing)
                                {
                                    if (stringFormat.HorizontalScalingFactor == format.HorizontalScalingFactor)
                                    {
                                        if (stringFormat.WordSpacing == format.WordSpacing)
                                        {
                                            if (stringFormat.NoClip == format.NoClip)
                                            {
                                                if (stringFormat.LineAlignment == format.LineAlignment)
                                                {
                                                    if (stringFormat.CharacterSpacing == format.CharacterSpacing)
                                                    {
                                                        if (stringFormat.LineLimit == format.LineLimit)
                                                        {
                                                            return stringFormat.WordWrap == format.WordWrap;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Greedily splits the columns into width-fitting ranges. Widths 100,150,200,100 with width 300
    /// give {0,1} when the total reaches 450, then {2,3} from the final add.
    /// </summary>
    private void DetermineColumnDrawRanges()
    {
        int startColumn = 0;
        int endColumn = 0;
        float totalWidth = 0.0f;
        float clientWidth = this.m_currentBounds.Width;
        int columnIndex = 0;
        while (columnIndex < Grid.Columns.Count)
        {
            totalWidth += Grid.Columns[columnIndex].Width;
            if (totalWidth > clientWidth)
            {
                float rangeWidth = 0f;
                int index = startColumn;
                while (index <= columnIndex)
                {
                    rangeWidth += Grid.Columns[index].Width;
                    if (rangeWidth > clientWidth)
                    {
                        break;
                    }

                    endColumn = index;
                    ++index;
                }

                this.m_columnRanges.Add(new int[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                totalWidth = 0;
            }

            ++columnIndex;
        }

        m_columnRanges.Add(new int[] { startColumn, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the page after the current one in its section, creating one through ᜄ() when the
    /// current page is last. It resets the client size, canvas and cursor to the page's client
    /// area, then uses the paginate position and height when they are set.
    /// </summary>
    public LanvoDex.PdfNewPage GetNextPage(LanvoDex.Graphics.PdfTextLayout format)
    {
        PdfSection section;
        PdfNewPage nextPage;
        section = m_currentPage.Section;
        nextPage = null;
        int index = section.ᜀ(m_currentPage);
        if (index == section.Count - 1)
        {
            nextPage = section.ᜄ();
        }
        else
        {
            nextPage = section[index + 1];
        }

        this.m_clientSize = nextPage != null ? nextPage.GetClientSize() : m_canvas.ClientSize;
        m_canvas = nextPage.Canvas;
        m_currentBounds = new RectangleF(PointF.Empty, nextPage.GetClientSize());

        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.m_currentBounds.X = format.PaginateBounds.X;
            this.m_currentBounds.Y = format.PaginateBounds.Y;
            this.m_currentBounds.Height = format.PaginateBounds.Size.Height;
        }

        return nextPage;
    }

    /// <summary>
    /// Returns null for a null format, passes grid formats through and wraps any other format.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null)
        {
            if (gridFormat == null)
            {
                gridFormat = new PdfGridLayoutFormat(format);
            }
        }

        return gridFormat;
    }


    /// <summary>
    /// Reports the area from the start location down to the cursor; start Y 50 and cursor Y 400
    /// give height 350.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(m_startLocation, new SizeF(m_currentBounds.Width, m_currentBounds.Y - m_startLocation.Y));
        return new PdfGridLayoutResult(m_currentPage, bounds);
    }

    /// <summary>
    /// Outcome of drawing one row: whether it completed, and the bounds it covered.
    /// </summary>
    internal class RowLayoutState
    {

        #region 屬性

        private bool m_isFinished;
        
        public bool IsFinished
        {
            get
            {
                return m_isFinished;
            }
            set
            {
                m_isFinished = value;
            }
        }
        
        private RectangleF m_bounds;
        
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
    }
}

#endregion
