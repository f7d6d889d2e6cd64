/*
 * Lays out a PdfGrid row by row onto one or more PDF pages, or onto a single canvas. Layout3
 * captures the target page, canvas and bounds, measures column widths, and either splits the
 * columns into ranges that fit the width or uses one range covering every column. LayoutOnPage
 * then walks each range, drawing the headers and then the rows through DrawRow, and moves to
 * another page when a row does not fit. All methods share mutable cursor fields: the current page,
 * canvas, client size and currentBounds, whose Y moves down as rows are drawn. Rows taller than a
 * page are split by DrawRowWithBreak, and next-page horizontal overflow reorders the produced
 * pages at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

/// <summary>
/// Every method below reads and mutates the cursor fields, so a layout pass is a sequence of calls
/// on one instance.
/// </summary>
internal class GridLayouter : LayoutProcessor
{
    /// <summary>
    /// Replaced by the page canvas in Layout3 and by each page's canvas in GetNextPage.
    /// </summary>
    private PdfCanvas canvas;
    private PdfPageBase currentPage;
    /// <summary>
    /// Rows are checked against this Height to decide whether they fit below the cursor.
    /// </summary>
    private SizeF clientSize;
    /// <summary>
    /// Running cursor: Y grows by each drawn row's height and is reset for every new page.
    /// </summary>
    private RectangleF currentBounds;
    /// <summary>
    /// Inclusive pairs of first and last column index; each pair is laid out as a full pass over
    /// the headers and rows.
    /// </summary>
    private List<int[]> columnRanges;
    private int startColumn;
    private int endColumn;
    /// <summary>
    /// Passed by reference to the begin-page event, so a handler can change it.
    /// </summary>
    private int startRowIndex;
    /// <summary>
    /// Top-left of the region drawn on the current page; GetLayoutResult measures the result height
    /// from its Y.
    /// </summary>
    private PointF startLocation;
    /// <summary>
    /// Either the page client height or zero, as chosen in DrawRowWithBreak; when positive, it is
    /// how far Y advances for a broken row.
    /// </summary>
    private float rowBreakHeight;

    internal PdfGrid Grid
    {
        // Casts the widget given to the base constructor back to a grid; the cast yields null for
        // any other widget type.
        get { return GetLayoutWidget() as PdfGrid; }
    }

    internal GridLayouter(PdfGrid grid) : base(grid)
    {
        columnRanges = new List<int[]>();
    }

    public void DrawAt(PdfCanvas canvas, PointF location)
    {
        // An empty size gives a width of zero, which Layout3 treats as a request for the full
        // canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Draw(canvas, bounds);
    }

    public void Draw(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // Stored before layout because, when the params carry no page, Layout3 falls back to this
        // canvas and its client size.
        this.canvas = canvas;
        DoLayout(param);
    }

    protected override PdfLayoutResult Layout3(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        currentPage = param.Page;
        clientSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
        canvas = currentPage != null ? currentPage.Canvas : canvas;
        // Bounds start at the requested location with the canvas client size; only a positive
        // requested width overrides the width, so DrawAt's zero keeps the full width.
        currentBounds = new RectangleF(param.Bounds.Location, canvas.ClientSize);
        currentBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : currentBounds.Width;
        startLocation = param.Bounds.Location;

        // With horizontal overflow, columns keep their measured widths and are split into
        // page-width ranges; otherwise they are sized to fit currentBounds and drawn as the single
        // range from 0 to the last column.
        if (Grid.Style.AllowHorizontalOverflow)
        {
            Grid.MeasureColumnsWidth();
            DetermineColumnDraw();
        }
        else
        {
            Grid.MeasureColumnsWidth(currentBounds);
            columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        return LayoutOnPage(param);
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetFormat(param.Format);
        PdfGridLayoutResult result = null;
        // Records each page touched together with the range first drawn on it; ReArrangePages
        // reorders exactly these pages.
        Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();

        foreach (int[] range in columnRanges)
        {
            startColumn = range[0];
            endColumn = range[1];

            // A begin-page handler may move the bounds or cancel, and cancelling skips every
            // remaining range.
            if (RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
            {
                break;
            }

            // Headers are drawn at the top of each column range.
            foreach (PdfGridRow header in Grid.Headers)
            {
                DrawRow(header);
            }

            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float originalY = currentBounds.Y;
                if (currentPage != null && !layoutedPages.ContainsKey(currentPage))
                {
                    layoutedPages.Add(currentPage, range);
                }

                RowLayoutState state = DrawRow(row);
                // DrawRow leaves Y unchanged when the row did not fit and nothing was drawn.
                bool rowNotDrawn = originalY == currentBounds.Y;

                // Overflowed is false while the row is not fully placed; this loop runs only for
                // page-based layout and keeps paging until the row is finished.
                while (!state.Overflowed && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // When a child grid has moved onto a later page than it started on, the parent
                    // row's cells are redrawn on this page at the height laid out so far, stepping
                    // past the columns each cell spans.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.DrawCell(ref canvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            i += cell.ColumnSpan - 1;
                        }
                    }

                    PdfGridEndPageLayoutEventArgs endArgs = RaiseAfterPageLayout(pageResult);
                    // A cancelled end-page event, or a row that drew nothing, leaves the loop; an
                    // undrawn row is handled by the next-page block below.
                    if (endArgs.Cancel || rowNotDrawn)
                    {
                        break;
                    }

                    // Cross-page rows fetch a fresh page and draw the rest of the same row there;
                    // otherwise another page is prepared only if rows remain, and the row is not
                    // drawn again.
                    if (Grid.AllowCrossPages)
                    {
                        currentPage = GetNextPage(format);
                        state = DrawRow(row);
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

                // A row that did not fit at all is moved whole to the next page, except in
                // one-page layout. The begin-page event is raised first, repeated headers are
                // drawn, and startLocation is reset so the result describes the new page.
                if (!state.Overflowed && param.Page != null && format.Layout != PdfLayoutType.OnePage && rowNotDrawn)
                {
                    startLocation.X = currentBounds.X;
                    currentPage = GetNextPage(format);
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

                // A row holding a nested grid that paginated itself moves the cursor to the page
                // and bottom where that grid ended.
                if (row.NestedGridLayoutResult != null)
                {
                    currentPage = row.NestedGridLayoutResult.Page;
                    canvas = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    // Each page after the starting one, up to the nested grid's last page, gets
                    // the row's cells redrawn: at full bounds height on intermediate pages and
                    // down to the nested grid's bottom on the last page.
                    if (param.Page != currentPage)
                    {
                        PdfSection section = currentPage.Section;
                        int firstIndex = section.GetPageIndex(param.Page) + 1;
                        int lastIndex = section.GetPageIndex(currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.DrawCell(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Every column range except the last starts on a fresh page.
            if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                currentPage = GetNextPage(format);
            }
        }

        result = GetLayoutResult();

        // Only next-page horizontal overflow reorders pages, so that the column slices of the same
        // rows end up next to each other.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReArrangePages(layoutedPages);
        }

        RaiseAfterPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes every page the layout used from the document and re-adds them in strides of pages
    /// per range. With four pages listed A and B (first range) and C and D (second range), step is
    /// 4 / 2 = 2. Pass 0 adds A and C, pass 1 adds B and D, and later passes find them all present,
    /// giving A, C, B, D. Only PdfNewPage instances are re-added.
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
            // Math.Max keeps the step at 1 or more when there are fewer pages than ranges, so the
            // inner loop always advances.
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

    /// <summary>
    /// Decides whether a row fits below the cursor and draws it if so. Overflowed comes back true
    /// when the row was drawn completely, and false when it was skipped for lack of room or drawn
    /// on a page too short for it.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;

        // For a row that starts row spans, spanHeight sums the heights of the rows from this one
        // through its largest span.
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

            // A span group taller than the bounds is cut where its rows pass the page bottom. Take
            // Y 770, page height 800, rows 10 high and a span of 4 from row 2: rows 2 to 4 reach
            // 800, and row 5 would reach 810. So the start cell keeps span 3, and row 5's cell
            // becomes a merge start with span 1, copying the value, format, style and column span.
            if (spanHeight > currentBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                    {
                        spanHeight += Grid.Rows[i].Height;
                        if (currentBounds.Y + spanHeight > clientSize.Height)
                        {
                            spanHeight -= Grid.Rows[i].Height;
                            for (int j = 0; j < Grid.Rows[rowIndex].Cells.Count; j++)
                            {
                                if (Grid.Rows[rowIndex].Cells[j].RowSpan == maxSpan)
                                {
                                    int fittingRows = i - rowIndex;
                                    // A cut before the first spanned row still leaves the start
                                    // cell a span of 1.
                                    Grid.Rows[rowIndex].Cells[j].RowSpan = fittingRows == 0 ? 1 : fittingRows;
                                    Grid.Rows[i].Cells[j].RowSpan = maxSpan - fittingRows;
                                    Grid.Rows[i].Cells[j].StringFormat = Grid.Rows[rowIndex].Cells[j].StringFormat;
                                    Grid.Rows[i].Cells[j].Style = Grid.Rows[rowIndex].Cells[j].Style;
                                    Grid.Rows[i].Cells[j].ColumnSpan = Grid.Rows[rowIndex].Cells[j].ColumnSpan;
                                    Grid.Rows[i].Cells[j].Value = Grid.Rows[rowIndex].Cells[j].Value;
                                    Grid.Rows[i - 1].RowSpanExists = false;
                                    Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
                                    Grid.Rows[i].Cells[j].IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    spanHeight = 0f;
                }
            }
        }

        // A row already broken across pages resumes with only its leftover height.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;

        // A row taller than the whole page is broken across pages when that is allowed; otherwise
        // it is drawn once at full height and reported as not placed, and the caller moves the
        // following rows on.
        if (height > clientSize.Height)
        {
            if (Grid.AllowCrossPages)
            {
                state.Overflowed = true;
                DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.Overflowed = false;
                DrawRowCells(ref state, row, height);
            }
            return state;
        }

        // A row or span group that would pass the page bottom is not drawn, and Y stays put so the
        // caller can tell.
        if (currentBounds.Y + height > clientSize.Height || currentBounds.Y + spanHeight > clientSize.Height)
        {
            state.Overflowed = false;
            return state;
        }

        state.Overflowed = true;
        DrawRowCells(ref state, row, height);
        return state;
    }

    /// <summary>
    /// Draws the part of an oversized row that fits on this page and stores the overflow in
    /// row.RowBreakHeight. For example, Y 100, page height 800 and row height 1000 give 300; on the
    /// next page DrawRow sees 300, which fits, and draws the remaining text normally.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);

        // rowBreakHeight takes the page height only when the row was already broken on an earlier
        // page.
        rowBreakHeight = row.RowBreakHeight > 0f ? clientSize.Height : 0f;
        row.RowBreakHeight = currentBounds.Y + height - clientSize.Height;

        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            // When the tallest cell holds a nested grid, no leftover is kept, since that grid lays
            // out its own continuation.
            if (cellHeight == height)
            {
                row.RowBreakHeight = cell.Value is PdfGrid ? 0f : currentBounds.Y + height - clientSize.Height;
            }
        }

        for (int column = startColumn; column <= endColumn; column++)
        {
            // A span that runs past the range's last column is cancelled; for example, a cell at
            // column 3 spanning 3 with end column 4 gives 3 + 3 > 5. Otherwise the covered cells
            // are marked as merge continuations.
            bool cancelSpans = row.Cells[column].ColumnSpan + column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                {
                    row.Cells[column + span].IsCellMergeContinue = true;
                }
            }

            // Both choices give the page client height, so each cell is drawn with the full page
            // height.
            SizeF size = new SizeF(Grid.Columns[column].Width, rowBreakHeight > 0f ? rowBreakHeight : clientSize.Height);

            // A cell with a default string format inherits a non-default column format, and the
            // cell keeps it afterwards.
            if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = Grid.Columns[column].Format;
            }

            PdfStringLayoutResult stringResult = row.Cells[column].Draw(canvas, new RectangleF(location, size), cancelSpans);

            // Text that did not fit is kept as RemainingString and the cell is marked unfinished,
            // which keeps the row reported as not placed.
            if (row.RowBreakHeight > 0f && stringResult != null)
            {
                row.Cells[column].FinishedDrawingCell = false;
                row.Cells[column].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
            }

            state.Overflowed = state.Overflowed && row.Cells[column].FinishedDrawingCell;
            location.X += Grid.Columns[column].Width;
        }

        // On the first break Y advances by the full row height, which leaves it past the page
        // bottom until GetNextPage resets it.
        currentBounds.Y += rowBreakHeight > 0f ? rowBreakHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = currentBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // The height grows to fit any text carried over from a broken row.
        height = ReCalculateHeight(row, height);

        for (int column = startColumn; column <= endColumn; column++)
        {
            bool cancelSpans = row.Cells[column].ColumnSpan + column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
            if (!cancelSpans)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                {
                    row.Cells[column + span].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(Grid.Columns[column].Width, height);

            if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
            {
                row.Cells[column].StringFormat = Grid.Columns[column].Format;
            }

            // Under horizontal overflow, a cell whose span exceeds the range's end column, while
            // columns remain beyond it, records endColumn as the row's overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > endColumn && endColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = endColumn;
            }

            PdfStringLayoutResult stringResult = row.Cells[column].Draw(canvas, new RectangleF(location, size), cancelSpans);

            // Horizontally overflowing text moves into the first cell past the range, with the
            // same format and style, so the next column range continues it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[column].ColumnSpan > endColumn
                && stringResult != null && stringResult.OverflowText != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.OverflowText;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[column].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[column].Style;
            }

            location.X += Grid.Columns[column].Width;
        }

        currentBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the measured height of each cell in the current
    /// range that still has remaining text; if no cell has any, the height comes back unchanged.
    /// </summary>
    private float ReCalculateHeight(PdfGridRow row, float height)
    {
        float remainingHeight = 0f;
        for (int column = startColumn; column <= endColumn; column++)
        {
            if (!string.IsNullOrEmpty(row.Cells[column].RemainingString))
            {
                remainingHeight = Math.Max(remainingHeight, row.Cells[column].MeasureHeight());
            }
        }
        return Math.Max(height, remainingHeight);
    }

    /// <summary>
    /// Raises the begin-page event only when the widget asks for it; the handler's bounds and start
    /// row are written back through the ref parameters and its Cancel is returned. Without the
    /// event, nothing changes and false is returned.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (GetLayoutWidget().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            GetLayoutWidget().OnPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The args are returned even when the event is not raised, so callers can read Cancel either
    /// way.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseAfterPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (GetLayoutWidget().RaiseEndPageLayout)
        {
            GetLayoutWidget().OnPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Compares each listed property with a newly constructed PdfStringFormat; any difference means
    /// the format is not default.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment) return false;
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing) return false;
        if (format.ClipPath != defaultFormat.ClipPath) return false;
        if (format.FirstLineIndent != defaultFormat.FirstLineIndent) return false;
        if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor) return false;
        if (format.LineAlignment != defaultFormat.LineAlignment) return false;
        if (format.LineLimit != defaultFormat.LineLimit) return false;
        if (format.LineSpacing != defaultFormat.LineSpacing) return false;
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces) return false;
        if (format.NoClip != defaultFormat.NoClip) return false;
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent) return false;
        if (format.RightToLeft != defaultFormat.RightToLeft) return false;
        if (format.SubSuperScript != defaultFormat.SubSuperScript) return false;
        if (format.WordSpacing != defaultFormat.WordSpacing) return false;
        return format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Splits the columns into consecutive ranges that fit currentBounds.Width. With four 100-wide
    /// columns and width 250, the sum passes 250 at column 2, and the inner loop keeps columns 0
    /// and 1 as the range from 0 to 1. The final add then covers columns 2 and 3.
    /// </summary>
    private void DetermineColumnDraw()
    {
        int startIndex = 0;
        int endIndex = 0;
        float totalWidth = 0f;
        float availableWidth = currentBounds.Width;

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
                columnRanges.Add(new int[] { startIndex, endIndex });
                startIndex = endIndex + 1;
                totalWidth = 0f;
            }
        }
        // The last range always runs to the final column.
        columnRanges.Add(new int[] { startIndex, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the next page in the current page's section, appending one when the current page is
    /// last, and resets the canvas, client size and currentBounds to that page. Non-empty paginate
    /// bounds override the cursor's X, Y and height, while the width stays the page client width.
    /// </summary>
    public PdfNewPage GetNextPage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage nextPage = null;
        int index = section.GetPageIndex(currentPage);

        if (index == section.Count - 1)
        {
            nextPage = section.Add();
        }
        else
        {
            nextPage = section[index + 1];
        }

        clientSize = nextPage != null ? nextPage.GetClientSize() : canvas.ClientSize;
        canvas = nextPage.Canvas;
        currentBounds = new RectangleF(PointF.Empty, nextPage.GetClientSize());

        if (format.PaginateBounds != RectangleF.Empty)
        {
            currentBounds.X = format.PaginateBounds.X;
            currentBounds.Y = format.PaginateBounds.Y;
            currentBounds.Height = format.PaginateBounds.Size.Height;
        }
        return nextPage;
    }

    /// <summary>
    /// Any other layout format is wrapped in a grid format, and null stays null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    /// <summary>
    /// Bounds start at startLocation and are as tall as the distance the cursor has moved below it
    /// on the current page.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        return new PdfGridLayoutResult(currentPage, bounds);
    }

    /// <summary>
    /// Carries DrawRow's outcome: whether the row was fully placed, and the area drawn.
    /// </summary>
    internal class RowLayoutState
    {
        private bool overflowed;
        private RectangleF bounds;

        public bool Overflowed
        {
            get { return overflowed; }
            set { overflowed = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }
    }
}
