/*
 * Lays out a PdfGrid's header and body rows onto a canvas or a sequence of pages, drawing them top
 * to bottom. Draw stores the target canvas and hands off through jkk to the Layout override, which
 * reads the page and bounds from the layout params and splits the columns into one or more
 * inclusive ranges. LayoutOnPage then makes one pass per range, drawing headers and rows through
 * DrawRow, moving to a new page via NextPage when a row does not fit, and raising begin and end
 * page events. The fields carry shared state: the current page, the canvas, the running Y position
 * in currentBounds and the column range in use. When horizontal overflow goes to the next page,
 * the pages are reordered at the end.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Represents a paginator for the grid.
/// </summary>
internal class GridLayouter : ElementLayouter
{
    #region fields
    private PdfCanvas canvas;
    private PdfPageBase currentPage;
    /// <summary>
    /// Client size of the current page; a row's height is compared against its Height to decide
    /// whether the row fits.
    /// </summary>
    private SizeF currentPageBounds;
    /// <summary>
    /// Its Y is the running cursor that each drawn row moves down; NextPage resets it for the new
    /// page.
    /// </summary>
    private RectangleF currentBounds;
    /// <summary>
    /// Inclusive [first, last] column index pairs; LayoutOnPage draws every row once per pair.
    /// </summary>
    private List<int[]> columnRanges;
    /// <summary>
    /// Inclusive column bounds of the pass in progress, read by both DrawRow overloads and
    /// ReCalculateHeight.
    /// </summary>
    private int cellStartIndex;
    private int cellEndIndex;
    /// <summary>
    /// Passed by ref to begin-page handlers, which may replace it.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left of the area reported by GetLayoutResult, whose height is measured from this Y down
    /// to currentBounds.Y.
    /// </summary>
    private PointF startLocation;
    /// <summary>
    /// Set by DrawRowWithBreak: the page height when the row continues an earlier break, otherwise
    /// zero, in which case the row's own height is used.
    /// </summary>
    private float childHeight;
    #endregion

    #region  Constructors
    internal GridLayouter(PdfGrid grid)
        : base(grid)
    {
        columnRanges = new List<int[]>();
    }
    #endregion

    #region Properties
    internal PdfGrid Grid
    {
        get
        {
            // The element returned by jkh cast to PdfGrid; the result is null if it is not a grid.
            return this.jkh() as PdfGrid;
        }
    }
    #endregion

    #region Methods
    public void DrawAt(PdfCanvas graphics, PointF location)
    {
        // A zero width makes Layout fall back to the canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Draw(graphics, bounds);
    }

    /// <summary>
    /// The canvas is stored before jkk is called so that Layout can draw on it when no page is
    /// supplied.
    /// </summary>
    public void Draw(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        canvas = graphics;
        jkk(layoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        currentPage = param.Page;
        // With a page, both the size and the canvas come from it; without one, the canvas set by
        // Draw is used.
        currentPageBounds = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
        canvas = currentPage != null ? currentPage.Canvas : canvas;
        // Height always comes from the canvas client size; width is taken from the bounds only
        // when positive, so a width of 0 on a 500-wide canvas gives 500.
        currentBounds = new RectangleF(param.Bounds.Location, canvas.ClientSize);
        currentBounds.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : currentBounds.Width;
        startLocation = param.Bounds.Location;

        // Without horizontal overflow there is a single range covering every column, for example
        // [0, 3] for four columns.
        if (!Grid.Style.AllowHorizontalOverflow)
        {
            Grid.fub(currentBounds);
            columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            Grid.fuh();
            DetermineColumnDraw();
        }

        PdfGridLayoutResult result = LayoutOnPage(param);
        return result;
    }
    #endregion

    #region Layouting

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult result = null;
        // Records each page the first time a row is laid out on it, together with the range in use
        // then; only ReArrangePages uses it.
        Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in columnRanges)
        {
            cellStartIndex = range[0];
            cellEndIndex = range[1];
            // A handler that cancels stops this range and every later one.
            if (RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
            {
                result = new PdfGridLayoutResult(currentPage, currentBounds);
                break;
            }

            // Headers are drawn at the top of every range, whatever RepeatHeader says; their
            // LayoutState is not checked.
            foreach (PdfGridRow header in Grid.Headers)
            {
                DrawRow(header);
            }

            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                // One-based, so rowIndex < rowCount means more rows follow this one.
                rowIndex++;
                float startY = currentBounds.Y;
                if (currentPage != null && !layoutedPages.ContainsKey(currentPage))
                {
                    layoutedPages.Add(currentPage, range);
                }

                LayoutState state = DrawRow(row);
                // True when DrawRow left Y unchanged, meaning the row did not fit and nothing was
                // drawn.
                bool isSameY = startY == currentBounds.Y;

                // Runs only when a page was supplied; on a bare canvas an unfinished row is not
                // retried.
                while (!state.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // A nested grid's row that has moved past its starting page: each cell is
                    // passed to fvd with bounds from the paginate location and the current result
                    // height. Adding ColumnSpan - 1 skips spanned columns; a span of 3 at k = 0
                    // jumps to k = 3.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int k = 0; k < row.Cells.Count; k++)
                        {
                            PdfGridCell cell = row.Cells[k];
                            float width = Math.Max(cell.Width, row.Grid.Columns[k].Width);
                            cell.fvd(ref canvas, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
                            cellBounds.X += width;
                            k += cell.ColumnSpan - 1;
                        }
                    }

                    endArgs = RaisePageLayouted(pageResult);
                    if (endArgs.Cancel || isSameY)
                    {
                        break;
                    }

                    // Without cross-page rows, a new page is started only when rows remain, and
                    // the row is not redrawn inside this loop.
                    if (!Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            currentPage = NextPage(format);
                        }
                        break;
                    }

                    // With cross-page rows, the same row is drawn again on the next page until it
                    // finishes, the event is cancelled, or a pass makes no progress.
                    currentPage = NextPage(format);
                    state = DrawRow(row);
                }

                // The row did not fit at all: unless the layout is OnePage, it moves to the next
                // page, raises the begin event again (its cancel is not checked), repeats headers
                // if RepeatHeader is set and draws the row once more.
                if (!state.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && isSameY)
                {
                    startLocation.X = currentBounds.X;
                    currentPage = NextPage(format);
                    RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex);
                    startLocation.Y = currentBounds.Y;
                    currentBounds.X += startLocation.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in Grid.Headers)
                        {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }

                // A row holding a nested grid continues below the nested grid's bottom, on the
                // page where that grid ended.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    canvas = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        int startIndex = section.dgt(param.Page) + 1;
                        int endIndex = section.dgt(currentPage);
                        // For each page after the starting page up to the nested grid's last page,
                        // the row's cells are drawn again. The height is the nested bottom on the
                        // last page and currentBounds.Height on earlier ones.
                        for (int i = startIndex; i < endIndex + 1; i++)
                        {
                            PdfCanvas pageCanvas = section[i].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = (i == endIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            // Child grids are shifted right by the X of the given bounds.
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int k = 0; k < row.Cells.Count; k++)
                            {
                                PdfGridCell cell = row.Cells[k];
                                float width = Math.Max(cell.Width, row.Grid.Columns[k].Width);
                                cell.fvd(ref pageCanvas, new RectangleF(location, new SizeF(width, height)));
                                location.X += width;
                                k += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Each range after the first starts on a fresh page, except when no page was given or
            // the layout is OnePage.
            if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                currentPage = NextPage(format);
            }
        }

        // The final result spans from startLocation down to the current Y on the last page used.
        result = GetLayoutResult();
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReArrangePages(layoutedPages);
        }
        // The end event is raised once more for the whole grid; its Cancel is not read.
        RaisePageLayouted(result);
        return result;
    }

    /// <summary>
    /// First splits row spans that would cross the page bottom, then decides whether the row fits,
    /// draws it if so, and reports whether it finished.
    /// </summary>
    private LayoutState DrawRow(PdfGridRow row)
    {
        LayoutState result = new LayoutState();
        float height = 0f;
        if (row.RowSpanExists)
        {
            // Sums the heights of every row covered by the largest span; spans of 1 and 3 on row 5
            // add rows 5, 6 and 7.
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

            // Each spanning cell is cut at the first covered row that would pass the page bottom.
            // The starting cell keeps the rows before it, at least one. The cell in the
            // overflowing row takes the remaining span and copies the format, style, column span
            // and value, becoming a merge start.
            if (height > currentBounds.Height)
            {
                height = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                    {
                        height += Grid.Rows[i].Height;
                        if (currentBounds.Y + height > currentPageBounds.Height)
                        {
                            height -= Grid.Rows[i].Height;
                            for (int k = 0; k < Grid.Rows[rowIndex].Cells.Count; k++)
                            {
                                // Every cell in the starting row with this same span is split, not
                                // just the one being walked. For example, a span of 4 on row 2
                                // that overflows at row 4 gives spanned 2: the start keeps 2 and
                                // row 4 gets 2.
                                if (Grid.Rows[rowIndex].Cells[k].RowSpan == maxSpan)
                                {
                                    int spanned = i - rowIndex;
                                    PdfGridCell startCell = Grid.Rows[rowIndex].Cells[k];
                                    startCell.RowSpan = (spanned == 0) ? 1 : spanned;
                                    Grid.Rows[i].Cells[k].RowSpan = maxSpan - spanned;
                                    Grid.Rows[i].Cells[k].StringFormat = Grid.Rows[rowIndex].Cells[k].StringFormat;
                                    Grid.Rows[i].Cells[k].Style = Grid.Rows[rowIndex].Cells[k].Style;
                                    Grid.Rows[i].Cells[k].ColumnSpan = Grid.Rows[rowIndex].Cells[k].ColumnSpan;
                                    Grid.Rows[i].Cells[k].Value = Grid.Rows[rowIndex].Cells[k].Value;
                                    Grid.Rows[i - 1].RowSpanExists = false;
                                    Grid.Rows[i].Cells[k].IsRowMergeContinue = false;
                                    Grid.Rows[i].Cells[k].IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    height = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the part of the row left over from an earlier break, and is
        // used instead of the full height.
        float rowHeight = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is drawn in pieces when cross-page rows are allowed;
        // otherwise it is drawn at full height but reported unfinished.
        if (rowHeight > currentPageBounds.Height)
        {
            if (Grid.AllowCrossPages)
            {
                result.IsFinished = true;
                DrawRowWithBreak(ref result, row, rowHeight);
            }
            else
            {
                result.IsFinished = false;
                DrawRow(ref result, row, rowHeight);
            }
        }
        else if (currentBounds.Y + rowHeight > currentPageBounds.Height || currentBounds.Y + height > currentPageBounds.Height)
        {
            result.IsFinished = false;
        }
        else
        {
            result.IsFinished = true;
            DrawRow(ref result, row, rowHeight);
        }
        return result;
    }

    /// <summary>
    /// Draws the part of a tall row that fits on this page and stores what is left of each cell for
    /// the next page.
    /// </summary>
    private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        childHeight = (row.RowBreakHeight > 0f) ? currentPageBounds.Height : 0f;
        // The part below the page bottom; Y 700, height 300 and page height 842 give 158.
        row.RowBreakHeight = currentBounds.Y + height - currentPageBounds.Height;

        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fvs();
            // A cell as tall as the row clears the leftover when it holds a nested grid; otherwise
            // the same leftover value is set again.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = currentBounds.Y + height - currentPageBounds.Height;
                }
            }
        }

        int index = cellStartIndex;
        while (index <= cellEndIndex)
        {
            // Merged only when the span exceeds 1 and runs past the range's last column. In range
            // [0, 3], a span of 3 at index 2 reaches 5 > 4, so it is merged.
            bool isMerged = (row.Cells[index].ColumnSpan + index <= cellEndIndex + 1) ? false : row.Cells[index].ColumnSpan > 1;
            if (!isMerged)
            {
                // A span that fits inside the range marks the cells it covers as continuations.
                for (int i = 1; i < row.Cells[index].ColumnSpan; i++)
                {
                    row.Cells[index + i].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(Grid.Columns[index].Width, (childHeight > 0) ? childHeight : currentPageBounds.Height);
            // The column's format is copied only when the cell's format is default and the
            // column's is not.
            if (!IsDefaultFormat(Grid.Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = Grid.Columns[index].Format;
            }

            PdfStringLayoutResult layoutResult = row.Cells[index].fve(canvas, new RectangleF(location, size), isMerged);
            // While part of the row remains, the cell is marked unfinished and its leftover text
            // is kept, empty when there is none.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                row.Cells[index].FinishedDrawingCell = false;
                row.Cells[index].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
            }
            // Stays true only while every cell so far finished; once false it stays false.
            result.IsFinished = result.IsFinished ? row.Cells[index].FinishedDrawingCell : result.IsFinished;
            location.X += Grid.Columns[index].Width;
            index++;
        }

        currentBounds.Y += (childHeight > 0) ? childHeight : height;
        // The width slot holds the final X and the height slot the row's starting Y, because
        // location.Y never changes.
        result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws the row at a fixed height across the current column range.
    /// </summary>
    private void DrawRow(ref LayoutState result, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        // Height may grow to fit the tallest cell that still carries leftover text from an earlier
        // page.
        height = ReCalculateHeight(row, height);

        int index = cellStartIndex;
        while (index <= cellEndIndex)
        {
            bool isMerged = (index <= cellEndIndex + 1) ? false : row.Cells[index].ColumnSpan > 1;
            if (!isMerged)
            {
                for (int i = 1; i < row.Cells[index].ColumnSpan; i++)
                {
                    row.Cells[index + i].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(Grid.Columns[index].Width, height);
            if (!IsDefaultFormat(Grid.Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = Grid.Columns[index].Format;
            }

            // A cell whose span reaches beyond the range, with more columns after it, records the
            // range's last column as the row's overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[index].ColumnSpan > cellEndIndex && cellEndIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = cellEndIndex;
            }

            PdfStringLayoutResult layoutResult = row.Cells[index].fve(canvas, new RectangleF(location, size), isMerged);

            // Text reported in ckg is moved, with format and style, into the cell just after the
            // overflow index so that the next range draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[index].ColumnSpan > cellEndIndex
                && layoutResult != null && layoutResult.ckg != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.ckg;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[index].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[index].Style;
            }

            location.X += Grid.Columns[index].Width;
            index++;
        }

        currentBounds.Y += height;
        result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Cells without leftover text are ignored; a row height of 20 with a remaining-text cell whose
    /// fvs gives 35 returns 35.
    /// </summary>
    private float ReCalculateHeight(PdfGridRow row, float height)
    {
        float newHeight = 0f;
        int index = cellStartIndex;
        while (index <= cellEndIndex)
        {
            if (!string.IsNullOrEmpty(row.Cells[index].RemainingString))
            {
                newHeight = Math.Max(newHeight, row.Cells[index].fvs());
            }
            index++;
        }
        return Math.Max(height, newHeight);
    }

    /// <summary>
    /// Bounds and start row changed by a handler are written back through the refs; when the event
    /// is not enabled, nothing changes and false is returned.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF currentBounds, ref int currentRow)
    {
        bool cancel = false;
        if (jkh().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(currentBounds, page, currentRow);
            jkh().bsh(args);
            cancel = args.Cancel;
            currentBounds = args.Bounds;
            currentRow = args.StartRowIndex;
        }
        return cancel;
    }

    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        // Created even when the event is not enabled, so callers can always read Cancel.
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (jkh().RaiseEndPageLayout)
        {
            jkh().bsh(args);
        }
        return args;
    }

    /// <summary>
    /// Compares fifteen properties with a freshly constructed PdfStringFormat; a null format
    /// throws.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment == defaultFormat.Alignment && format.ParagraphIndent == defaultFormat.ParagraphIndent && format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces && format.FirstLineIndent == defaultFormat.FirstLineIndent && format.SubSuperScript == defaultFormat.SubSuperScript && format.ClipPath == defaultFormat.ClipPath && format.RightToLeft == defaultFormat.RightToLeft && format.LineSpacing == defaultFormat.LineSpacing && format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor && format.WordSpacing == defaultFormat.WordSpacing && format.NoClip == defaultFormat.NoClip && format.LineAlignment == defaultFormat.LineAlignment && format.CharacterSpacing == defaultFormat.CharacterSpacing && format.LineLimit == defaultFormat.LineLimit && format.WordWrap == defaultFormat.WordWrap)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Packs columns into ranges whose total width stays within the available width. With width 250
    /// and four columns of 100, column 2 overflows, giving [0, 1], and the loop ends with [2, 3].
    /// </summary>
    private void DetermineColumnDraw()
    {
        int startColumn = 0;
        int endColumn = 0;
        float totalWidth = 0f;
        float availableWidth = currentBounds.Width;
        for (int i = 0; i < Grid.Columns.Count; i++)
        {
            totalWidth += Grid.Columns[i].Width;
            if (totalWidth > availableWidth)
            {
                float width = 0f;
                for (int j = startColumn; j <= i; j++)
                {
                    width += Grid.Columns[j].Width;
                    if (width > availableWidth)
                    {
                        break;
                    }
                    endColumn = j;
                }
                columnRanges.Add(new int[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                totalWidth = 0f;
            }
        }
        // The last range always runs to the final column, so every column falls in some range.
        columnRanges.Add(new int[] { startColumn, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the next page in the section, adding one if the current page is the last.
    /// currentBounds is reset to the page origin and size, then, when paginate bounds are set, to
    /// their X, Y and height; the width stays the page width.
    /// </summary>
    public PdfNewPage NextPage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage page = null;
        int index = section.dgt(currentPage);
        if (index == section.Count - 1)
        {
            page = section.Add();
        }
        else
        {
            page = section[index + 1];
        }

        currentPageBounds = (page != null) ? page.GetClientSize() : canvas.ClientSize;
        canvas = page.Canvas;
        currentBounds = new RectangleF(PointF.Empty, page.GetClientSize());

        if (format.PaginateBounds != RectangleF.Empty)
        {
            currentBounds.X = format.PaginateBounds.X;
            currentBounds.Y = format.PaginateBounds.Y;
            currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }

    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        // A non-grid format is wrapped in a PdfGridLayoutFormat; a null format stays null.
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }

        return gridFormat;
    }

    private PdfGridLayoutResult GetLayoutResult()
    {
        // A start Y of 50 and a current Y of 400 give a height of 350.
        RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        return new PdfGridLayoutResult(currentPage, bounds);
    }

    #endregion
    #region Drawing

    /// <summary>
    /// Every laid-out page is removed from its section and the document, then added back with a
    /// stride of page count divided by range count, at least 1. With 6 pages and 2 ranges the
    /// stride is 3, giving the order 0, 3, 1, 4, 2, 5. Only PdfNewPage pages are added back.
    /// </summary>
    private void ReArrangePages(Dictionary<PdfPageBase, int[]> layoutedPages)
    {
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in layoutedPages.Keys)
        {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }

        for (int i = 0; i < layoutedPages.Count; i++)
        {
            int step = Math.Max(1, layoutedPages.Count / columnRanges.Count);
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
    #endregion

    #region Inner Classes
    /// <summary>
    /// Result of drawing one row: whether every cell finished, and the bounds set by the DrawRow
    /// overloads.
    /// </summary>
    internal class LayoutState
    {
        bool isFinished = false;
        RectangleF bounds = default(RectangleF);

        public bool IsFinished
        {
            get
            {
                return isFinished;
            }
            set
            {
                isFinished = value;
            }
        }

        public RectangleF Bounds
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
    #endregion
}
