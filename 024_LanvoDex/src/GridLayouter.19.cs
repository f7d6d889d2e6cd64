/*
 * Lays out a PdfGrid on one canvas or over the pages of a section, drawing header and data rows
 * one column range at a time. LayoutAt and LayoutInBounds build a PdfLayoutParams and pass it to
 * jiz. Layout then sets the shared state (CurrentPage, Canvas, PageSize, LayoutBounds,
 * LayoutOrigin and ColumnRanges) before LayoutGrid walks the ranges and rows. DrawRow decides for
 * each row whether it fits, breaks across pages or must move to a new page. DrawRowWithBreak and
 * DrawRowCells draw the cells and push LayoutBounds.Y down. StartNewPage moves that shared state
 * to the next section page, and ReorderPages regroups pages when overflow goes to the next page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : GridLayoutBase
{
    /// <summary>
    /// Returns jiw's object through an 'as' cast, so the result is null rather than an exception
    /// when that object is not a PdfGrid.
    /// </summary>
    internal PdfGrid GetGrid()
    {
        return jiw() as PdfGrid;
    }

    /// <summary>
    /// ColumnRanges starts empty. Layout adds [first, last] column index pairs to it, and
    /// LayoutGrid iterates them.
    /// </summary>
    internal GridLayouter(PdfGrid grid) : base(grid)
    {
        ColumnRanges = new List<int[]>();
    }

    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        // An empty size gives zero width, so Layout falls back to the canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // Canvas must be set before jiz runs, because with no page Layout reads Canvas.ClientSize
        // for the page size and bounds.
        Canvas = canvas;
        jiz(layoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }
        GetLayoutFormat(param.Format);
        CurrentPage = param.Page;
        // With a page, the size and canvas come from that page. Without one, the canvas set by
        // LayoutInBounds supplies both.
        PageSize = (CurrentPage != null) ? CurrentPage.GetClientSize() : Canvas.ClientSize;
        Canvas = (CurrentPage != null) ? CurrentPage.Canvas : Canvas;
        // Height always comes from the canvas client size, and width comes from the bounds only
        // when it is positive. For example, bounds width 300 on a 500-wide canvas gives 300, while
        // width 0 keeps 500.
        LayoutBounds = new RectangleF(param.Bounds.Location, Canvas.ClientSize);
        LayoutBounds.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : LayoutBounds.Width;
        LayoutOrigin = param.Bounds.Location;
        // With horizontal overflow, SplitColumns cuts the columns into ranges that each fit
        // LayoutBounds.Width. Otherwise fwl receives the bounds and one range covers columns 0 to
        // Count-1.
        if (GetGrid().Style.AllowHorizontalOverflow)
        {
            GetGrid().fwr();
            SplitColumns();
        }
        else
        {
            GetGrid().fwl(LayoutBounds);
            ColumnRanges.Add(new int[2] { 0, GetGrid().Columns.Count - 1 });
        }
        PdfGridLayoutResult result = LayoutGrid(param);
        return result;
    }

    private PdfGridLayoutResult LayoutGrid(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetLayoutFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult result = null;
        // Maps each page to the column range that was first drawn on it. ReorderPages uses these
        // keys.
        Dictionary<PdfPageBase, int[]> pageRanges = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in ColumnRanges)
        {
            FirstColumn = range[0];
            LastColumn = range[1];
            // Begin handlers can move the bounds or change StartRowIndex through the ref
            // arguments. A cancel stops all further column ranges.
            if (RaiseBeforePageLayout(CurrentPage, ref LayoutBounds, ref StartRowIndex))
            {
                result = new PdfGridLayoutResult(CurrentPage, LayoutBounds);
                break;
            }
            // Headers are drawn at the top of every column range, before its data rows.
            foreach (PdfGridRow header in GetGrid().Headers)
            {
                DrawRow(header);
            }
            int rowNumber = 0;
            int rowCount = GetGrid().Rows.Count;
            foreach (PdfGridRow row in GetGrid().Rows)
            {
                rowNumber++;
                float startY = LayoutBounds.Y;
                if (CurrentPage != null && !pageRanges.ContainsKey(CurrentPage))
                {
                    pageRanges.Add(CurrentPage, range);
                }
                RowLayoutState state = DrawRow(row);
                // True when DrawRow left Y unchanged, meaning nothing of this row was drawn here.
                // In DrawRow that happens when the row does not fit in the space left on the page.
                bool rowNotDrawn = startY == LayoutBounds.Y;
                // Runs only when laying out onto pages (param.Page set) and the row was left
                // unfinished by a page break or by a too-tall row.
                while (!state.IsRowFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // A child grid continuing on a later page gets each row cell passed to fxq at
                    // the paginate location, shifted by the parent X. Each cell uses the wider of
                    // cell and column width. Column spans skip covered cells: a span of 3 adds 2
                    // to cellIndex, so the next cell handled is 3 columns on.
                    if (param.Page != CurrentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.fxq(ref Canvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }
                    endArgs = RaiseAfterPageLayout(pageResult);
                    // A cancelled end event, or a row that drew nothing, leaves the retry loop.
                    // The second case is handled by the new-page block below.
                    if (endArgs.Cancel || rowNotDrawn)
                    {
                        break;
                    }
                    // Without cross-page rows the row is not drawn again. A new page is started
                    // only when more rows follow, so row 5 of 5 starts none.
                    if (!GetGrid().AllowCrossPages)
                    {
                        if (rowNumber < rowCount)
                        {
                            CurrentPage = StartNewPage(format);
                        }
                        break;
                    }
                    // The row continues on the next page, where DrawRow uses the RowBreakHeight
                    // left by DrawRowWithBreak to draw the remainder.
                    CurrentPage = StartNewPage(format);
                    state = DrawRow(row);
                }
                // A row that drew nothing is moved whole to a fresh page, with headers repeated
                // first when RepeatHeader is set.
                if (!state.IsRowFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && rowNotDrawn)
                {
                    // Keeps the old X because StartNewPage resets LayoutBounds.X. For example, old
                    // X 20 with paginate X 10 gives a new X of 30.
                    LayoutOrigin.X = LayoutBounds.X;
                    CurrentPage = StartNewPage(format);
                    RaiseBeforePageLayout(CurrentPage, ref LayoutBounds, ref StartRowIndex);
                    LayoutOrigin.Y = LayoutBounds.Y;
                    LayoutBounds.X += LayoutOrigin.X;
                    if (GetGrid().RepeatHeader)
                    {
                        foreach (PdfGridRow header in GetGrid().Headers)
                        {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }
                // After a row holding a nested grid, layout resumes on that grid's final page,
                // just below its bottom edge.
                if (row.NestedGridLayoutResult != null)
                {
                    CurrentPage = row.NestedGridLayoutResult.Page;
                    Canvas = CurrentPage.Canvas;
                    LayoutOrigin = row.NestedGridLayoutResult.Bounds.Location;
                    LayoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid ran onto later pages, the row's cells are drawn again by
                    // fxq on every page after param.Page up to the current one. For example,
                    // section indexes 2 and 4 give pages 3 and 4. Only the last page uses the
                    // nested bottom as height; earlier pages use the LayoutBounds height.
                    if (param.Page != CurrentPage)
                    {
                        PdfSection section = CurrentPage.Section;
                        int firstIndex = section.daf(param.Page) + 1;
                        int lastIndex = section.daf(CurrentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : LayoutBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.fxq(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Every column range except the last is followed by a new page, so each range starts
            // on its own page.
            if (ColumnRanges.IndexOf(range) < ColumnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                CurrentPage = StartNewPage(format);
            }
        }
        result = GetLayoutResult();
        // Pages are regrouped only for horizontal overflow of type NextPage.
        if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReorderPages(pageRanges);
        }
        // The end event fires once more for the whole result, after any per-page end events raised
        // in the loop.
        RaiseAfterPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes each recorded page from the document, clearing its section, then adds pages back in
    /// strides of pages per range. With 6 pages and 2 ranges the step is 3: start 0 adds pages 0
    /// and 3, start 1 adds 1 and 4, start 2 adds 2 and 5. The IndexOf check keeps a page from being
    /// added twice when later starts revisit it.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pageRanges)
    {
        PdfDocumentBase document = CurrentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in pageRanges.Keys)
        {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }
        for (int start = 0; start < pageRanges.Count; start++)
        {
            int step = Math.Max(1, pageRanges.Count / ColumnRanges.Count);
            for (int index = start; index < pageRanges.Count; index += step)
            {
                PdfPageBase page = pages[index];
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
        float spanHeight = 0f;
        // For a row that starts a row span, spanHeight sums the heights of the rows under its
        // largest span. For example, a span of 3 over rows of 20, 30 and 25 gives 75.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = GetGrid().Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int index = rowIndex; index < rowIndex + maxSpan; index++)
            {
                spanHeight += GetGrid().Rows[index].Height;
            }
            // A span taller than the bounds is split at the first row that would pass the page
            // bottom. Every start cell with that same RowSpan keeps the rows that fit (at least
            // 1), and the cell in the split row takes the rest. For example, span 4 from row 10,
            // crossing at row 12, leaves 2 and 2. The split cell copies value, format, style and
            // column span and becomes a new merge start.
            if (spanHeight > LayoutBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int span = cell.RowSpan;
                    for (int splitIndex = rowIndex; splitIndex < rowIndex + span; splitIndex++)
                    {
                        spanHeight += GetGrid().Rows[splitIndex].Height;
                        if (LayoutBounds.Y + spanHeight > PageSize.Height)
                        {
                            spanHeight -= GetGrid().Rows[splitIndex].Height;
                            for (int cellIndex = 0; cellIndex < GetGrid().Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (GetGrid().Rows[rowIndex].Cells[cellIndex].RowSpan != span)
                                {
                                    continue;
                                }
                                int rowsOnPage = splitIndex - rowIndex;
                                GetGrid().Rows[rowIndex].Cells[cellIndex].RowSpan = (rowsOnPage == 0) ? 1 : rowsOnPage;
                                GetGrid().Rows[splitIndex].Cells[cellIndex].RowSpan = span - rowsOnPage;
                                GetGrid().Rows[splitIndex].Cells[cellIndex].StringFormat = GetGrid().Rows[rowIndex].Cells[cellIndex].StringFormat;
                                GetGrid().Rows[splitIndex].Cells[cellIndex].Style = GetGrid().Rows[rowIndex].Cells[cellIndex].Style;
                                GetGrid().Rows[splitIndex].Cells[cellIndex].ColumnSpan = GetGrid().Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                GetGrid().Rows[splitIndex].Cells[cellIndex].Value = GetGrid().Rows[rowIndex].Cells[cellIndex].Value;
                                GetGrid().Rows[splitIndex - 1].RowSpanExists = false;
                                GetGrid().Rows[splitIndex].Cells[cellIndex].IsRowMergeContinue = false;
                                GetGrid().Rows[splitIndex].Cells[cellIndex].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    spanHeight = 0f;
                }
            }
        }
        // A positive RowBreakHeight is the part of a broken row still to draw, so it replaces the
        // full row height.
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // A row taller than a page breaks across pages when that is allowed; otherwise it is drawn
        // at full height and reported unfinished. A row that misses only the remaining space is
        // not drawn and is reported unfinished, so the caller moves it.
        if (height > PageSize.Height)
        {
            if (GetGrid().AllowCrossPages)
            {
                state.IsRowFinished = true;
                DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.IsRowFinished = false;
                DrawRowCells(ref state, row, height);
            }
        }
        else if (LayoutBounds.Y + height > PageSize.Height || LayoutBounds.Y + spanHeight > PageSize.Height)
        {
            state.IsRowFinished = false;
        }
        else
        {
            state.IsRowFinished = true;
            DrawRowCells(ref state, row, height);
        }
        return state;
    }

    /// <summary>
    /// Draws the part of a broken row that fits this page and stores the rest in RowBreakHeight.
    /// For example, Y 100 with height 900 on an 800-high page leaves 200.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = LayoutBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // A row already continuing from an earlier page sets SavedBreakHeight to the page height,
        // so continuation pages are filled to full height.
        SavedBreakHeight = (row.RowBreakHeight > 0f) ? PageSize.Height : 0f;
        row.RowBreakHeight = LayoutBounds.Y + height - PageSize.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fyf();
            // A cell whose fyf value equals the row height clears RowBreakHeight when it holds a
            // nested grid. Otherwise it restores the leftover height.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = LayoutBounds.Y + height - PageSize.Height;
                }
            }
        }
        for (int index = FirstColumn; index <= LastColumn; index++)
        {
            // Checks whether a cell spans past LastColumn. For example, index 3 with span 3 and
            // LastColumn 4 does, since 6 > 5. Cells that stay inside the range mark the cells they
            // cover as merge continuations.
            bool spansBeyondRange = (row.Cells[index].ColumnSpan + index <= LastColumn + 1) ? false : row.Cells[index].ColumnSpan > 1;
            if (!spansBeyondRange)
            {
                for (int offset = 1; offset < row.Cells[index].ColumnSpan; offset++)
                {
                    row.Cells[index + offset].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(GetGrid().Columns[index].Width, (SavedBreakHeight > 0f) ? SavedBreakHeight : PageSize.Height);
            // A column format is copied to the cell only when the column format is non-default and
            // the cell format is still default, so explicit cell formats win.
            if (!IsDefaultFormat(GetGrid().Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = GetGrid().Columns[index].Format;
            }
            PdfStringLayoutResult layoutResult = row.Cells[index].fxr(Canvas, new RectangleF(location, size), spansBeyondRange);
            // While a break remains, the cell is marked unfinished and keeps its leftover text
            // (empty if none) for the next page.
            if (row.RowBreakHeight > 0f && layoutResult != null)
            {
                row.Cells[index].FinishedDrawingCell = false;
                row.Cells[index].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
            }
            // IsRowFinished starts true and turns false at the first unfinished cell. Once false,
            // it stays false.
            state.IsRowFinished = (!state.IsRowFinished) ? state.IsRowFinished : row.Cells[index].FinishedDrawingCell;
            location.X += GetGrid().Columns[index].Width;
        }
        // Y moves by a full page height on continuation pages, otherwise by the row height.
        LayoutBounds.Y += (SavedBreakHeight > 0f) ? SavedBreakHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws every cell of the current column range at one height, raised by GetRemainingHeight for
    /// cells with leftover text, then moves Y down by that height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = LayoutBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        height = GetRemainingHeight(row, height);
        for (int index = FirstColumn; index <= LastColumn; index++)
        {
            bool spansBeyondRange = (index <= LastColumn + 1) ? false : row.Cells[index].ColumnSpan > 1;
            if (!spansBeyondRange)
            {
                for (int offset = 1; offset < row.Cells[index].ColumnSpan; offset++)
                {
                    row.Cells[index + offset].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(GetGrid().Columns[index].Width, height);
            if (!IsDefaultFormat(GetGrid().Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat))
            {
                row.Cells[index].StringFormat = GetGrid().Columns[index].Format;
            }
            // Under horizontal overflow, a cell spanning past LastColumn records LastColumn as
            // RowOverflowIndex, provided columns lie beyond it. The cdr text from fxr is then
            // placed in the first cell of the next range, with the same format and style.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[index].ColumnSpan > LastColumn && LastColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = LastColumn;
            }
            PdfStringLayoutResult layoutResult = row.Cells[index].fxr(Canvas, new RectangleF(location, size), spansBeyondRange);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[index].ColumnSpan > LastColumn && layoutResult != null && layoutResult.cdr != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.cdr;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[index].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[index].Style;
            }
            location.X += GetGrid().Columns[index].Width;
        }
        LayoutBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the fyf values of range cells that still hold
    /// text. For example, height 20 with such cells at 35 and 28 gives 35.
    /// </summary>
    private float GetRemainingHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int index = FirstColumn; index <= LastColumn; index++)
        {
            if (!string.IsNullOrEmpty(row.Cells[index].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[index].fyf());
            }
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// The args, after bis, are copied back into bounds and startRowIndex only when the begin event
    /// is enabled. Otherwise both refs stay unchanged and false is returned.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (jiw().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            jiw().bis(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The args are returned even when the event is not raised, so callers can always read Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseAfterPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (jiw().RaiseEndPageLayout)
        {
            jiw().bis(args);
        }
        return args;
    }

    /// <summary>
    /// A format counts as default only if all fifteen compared properties equal those of a newly
    /// constructed PdfStringFormat.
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
    /// Splits the columns into consecutive ranges no wider than LayoutBounds.Width. With width 100
    /// and four 40-wide columns, the total passes 100 at column 2, the inner pass keeps 0-1 (80),
    /// and after the loop the last range 2-3 is added.
    /// </summary>
    private void SplitColumns()
    {
        int start = 0;
        int end = 0;
        float width = 0f;
        float maxWidth = LayoutBounds.Width;
        for (int column = 0; column < GetGrid().Columns.Count; column++)
        {
            width += GetGrid().Columns[column].Width;
            if (width > maxWidth)
            {
                float rangeWidth = 0f;
                for (int index = start; index <= column; index++)
                {
                    rangeWidth += GetGrid().Columns[index].Width;
                    if (rangeWidth > maxWidth)
                    {
                        break;
                    }
                    end = index;
                }
                ColumnRanges.Add(new int[2] { start, end });
                start = end + 1;
                width = 0f;
            }
        }
        ColumnRanges.Add(new int[2] { start, GetGrid().Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the section page after CurrentPage, adding a page when CurrentPage is last, and
    /// resets PageSize, Canvas and LayoutBounds. A non-empty PaginateBounds supplies the top-left
    /// corner and height, while the width stays the page client width.
    /// </summary>
    public PdfNewPage StartNewPage(PdfTextLayout format)
    {
        PdfSection section = CurrentPage.Section;
        PdfNewPage page = null;
        int index = section.daf(CurrentPage);
        if (index != section.Count - 1)
        {
            page = section[index + 1];
        }
        else
        {
            page = section.Add();
        }
        PageSize = (page != null) ? page.GetClientSize() : Canvas.ClientSize;
        Canvas = page.Canvas;
        LayoutBounds = new RectangleF(PointF.Empty, page.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            LayoutBounds.X = format.PaginateBounds.X;
            LayoutBounds.Y = format.PaginateBounds.Y;
            LayoutBounds.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }

    /// <summary>
    /// Wraps a plain PdfTextLayout in a new PdfGridLayoutFormat, keeps an existing grid format as
    /// is, and leaves null as null.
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

    private PdfGridLayoutResult GetLayoutResult()
    {
        // The result height is how far Y has moved below LayoutOrigin.Y. For example, origin 50
        // and current Y 230 give 180.
        RectangleF bounds = new RectangleF(LayoutOrigin, new SizeF(LayoutBounds.Width, LayoutBounds.Y - LayoutOrigin.Y));
        return new PdfGridLayoutResult(CurrentPage, bounds);
    }
}
