/*
 * Lays a PdfGrid out onto a canvas or a run of pages. The public Layout overloads wrap a canvas
 * and bounds into layout parameters. The overridden Layout splits the columns into ranges: several
 * ranges that each fit the page width when horizontal overflow is allowed, otherwise one range
 * with every column. LayoutOnPage walks each range, drawing headers and rows through DrawRow,
 * which decides whether a row fits, is broken across pages, or waits for a page from GetNextPage.
 * The fields abnt (page), abns (canvas), abnv (bounds whose Y grows as rows are drawn), aboa (area
 * start) and abnx/abny (current column range) are shared state that these methods change in
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : BaseTableLayouter
{
    /// <summary>
    /// Casts the element returned by gaz() with the as operator, so this yields null when that
    /// element is not a PdfGrid.
    /// </summary>
    internal PdfGrid GetGrid()
    {
        return this.gaz() as PdfGrid;
    }

    /// <summary>
    /// abnw starts empty. The overridden Layout fills it with [first, last] column index pairs, and
    /// LayoutOnPage draws the grid once per pair.
    /// </summary>
    internal GridLayouter(PdfGrid grid): base(grid)
    {
        abnw = new List<Int32[]>();
    }

    /// <summary>
    /// Draws the element on the page with the specified location
    /// </summary>
    /// <param name="canvas">The Canvas</param>
    /// <param name="location">The location where the element will be drawn</param>
    public void Layout(PdfCanvas canvas, PointF location)
    {
        // A zero size means no fixed width. Because Bounds.Width is not positive, the overridden
        // Layout falls back to the canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Layout(canvas, bounds);
    }

    /// <summary>
    /// Draws the element on the page with the specified size
    /// </summary>
    /// <param name="canvas">The Canvas</param>
    /// <param name="bounds">The layout area</param>
    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\U00029b18쨦枮", 12));
        }

        // Only Bounds is set and no page is given. The layout therefore draws on abns, and the
        // pagination loop in LayoutOnPage never runs because param.Page is null.
        PdfLayoutParams layout = new PdfLayoutParams();
        layout.Bounds = bounds;
        // The canvas has to be stored before gbc runs, because the layout falls back to abns
        // whenever param.Page is null.
        this.abns = canvas;
        gbc(layout);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 0));

        this.GetFormat(param.Format);
        this.abnt = param.Page;
        // With a page, the page client size bounds the layout; without one, the canvas client size
        // is used. abnu is the limit that DrawRow compares row bottoms against.
        this.abnu = ((this.abnt != null) ? this.abnt.GetClientSize() : this.abns.ClientSize);
        this.abns = ((this.abnt != null) ? this.abnt.Canvas : this.abns);
        // Starts at the requested location with the canvas client size. The width is then narrowed
        // to Bounds.Width if that is positive: a 300-wide request on a 500-wide canvas gives width
        // 300, and 0 keeps 500.
        this.abnv = new RectangleF(param.Bounds.Location, this.abns.ClientSize);
        this.abnv.Width = ((param.Bounds.Width > 0f) ? param.Bounds.Width : this.abnv.Width);
        // aboa marks where this area begins, so GetLayoutResult can report the drawn height as
        // abnv.Y minus aboa.Y.
        this.aboa = param.Bounds.Location;

        if (this.GetGrid().Style.AllowHorizontalOverflow)
        {
            this.GetGrid().cbg();
            this.DetermineColumnDrawRanges();
        }
        else
        {
            //Add the only begin and end cell position into list
            this.GetGrid().cba(this.abnv);
            // One range spans all columns: for 5 columns it is {0, 4}, so the single pass over
            // rows draws every column.
            this.abnw.Add(new Int32[] { 0, this.GetGrid().Columns.Count - 1 });
        }

        PdfGridLayoutResult result = this.LayoutOnPage(param);
        return result;
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = this.GetFormat(param.Format);

        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult result = null;
        // Records the column range first drawn on each page. ReArrangePages reorders exactly these
        // pages.
        var layoutedPages = new Dictionary<PdfPageBase, Int32[]>();

        foreach (Int32[] range in this.abnw)
        {
            this.abnx = range[0];
            this.abny = range[1];

            // A handler that cancels stops the whole layout with the current bounds. It can also
            // replace abnv and abnz through the ref arguments.
            if (this.RaiseBeforePageLayout(this.abnt, ref this.abnv, ref this.abnz))
            {
                result = new PdfGridLayoutResult(this.abnt, this.abnv);
                break;
            }

            // Headers are drawn again at the start of every column range, so each horizontal slice
            // carries its own header rows.
            foreach (PdfGridRow header in this.GetGrid().Headers)
            {
                this.DrawRow(header);
            }

            Int32 rowIndex = 0;
            int rowCount = this.GetGrid().Rows.Count;

            foreach (PdfGridRow row in this.GetGrid().Rows)
            {
                ++rowIndex;
                // If DrawRow leaves abnv.Y unchanged, nothing of the row was drawn, because it did
                // not fit the remaining space.
                float startY = abnv.Y;

                if (this.abnt != null && !layoutedPages.ContainsKey(this.abnt))
                {
                    layoutedPages.Add(this.abnt, range);
                }

                LayoutState state = this.DrawRow(row);
                Boolean rowNotDrawn = startY == abnv.Y;
                Boolean moveToNextRow = false;

                // Only paginates when a page was supplied; on a bare canvas an unfinished row is
                // simply left as is.
                while (!state.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = this.GetLayoutResult();

                    // When a child grid has moved past the page it started on, the parent row's
                    // cells are drawn again with cci on the current canvas. They get the param
                    // bounds width and the height laid out so far. Adding ColumnSpan - 1 skips
                    // covered columns: a span of 3 at index 1 continues at index 4.
                    if (param.Page != this.abnt && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;

                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.cci(ref this.abns, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    endArgs = this.RaisePageLayouted(pageResult);
                    // A row that drew nothing breaks out here and is handled by the block after
                    // the loop, which moves it whole to the next page.
                    if (endArgs.Cancel || rowNotDrawn)
                    {
                        break;
                    }

                    // Without cross-page rows, a row is never split. If more rows remain, a new
                    // page is taken and the loop continues with the next row; for the last row it
                    // just stops.
                    if (!this.GetGrid().AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.abnt = this.GetNextPage(format);
                            moveToNextRow = true;
                        }
                        break;
                    }

                    // With cross-page rows, the rest of the same row is drawn on the following
                    // page until DrawRow reports it finished.
                    this.abnt = this.GetNextPage(format);
                    state = this.DrawRow(row);
                }

                if (moveToNextRow)
                {
                    continue;
                }

                // A row that did not fit at all is moved to a fresh page, unless layout is OnePage
                // or the begin-page event cancels. Headers are repeated first when RepeatHeader is
                // set.
                if (!state.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && rowNotDrawn)
                {
                    if (!this.RaiseBeforePageLayout(this.abnt, ref this.abnv, ref this.abnz))
                    {
                        // Keeps the horizontal offset across the page change. If abnv.X was 20 and
                        // the new page's paginate X is 10, abnv.X ends as 30, and aboa.Y becomes
                        // the new page's top.
                        aboa.X = abnv.X;
                        this.abnt = this.GetNextPage(format);
                        aboa.Y = abnv.Y;
                        abnv.X += aboa.X;

                        if (this.GetGrid().RepeatHeader)
                        {
                            foreach (PdfGridRow headerRow in this.GetGrid().Headers)
                            {
                                this.DrawRow(headerRow);
                            }
                        }

                        this.DrawRow(row);
                    }
                }

                // Once a nested grid in this row has finished, layout resumes on the page and at
                // the bottom edge where that nested grid ended.
                if (row.NestedGridLayoutResult != null)
                {
                    this.abnt = row.NestedGridLayoutResult.Page;
                    this.abns = this.abnt.Canvas;
                    this.aboa = row.NestedGridLayoutResult.Bounds.Location;
                    this.abnv.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    if (param.Page != this.abnt)
                    {
                        // Redraws the row's cells on every page from the one after param.Page
                        // through the nested grid's last page. If they are at indexes 2 and 5,
                        // that is pages 3, 4 and 5. Intermediate pages use the full abnv.Height,
                        // and the last page uses the nested bounds' bottom.
                        PdfSection section = this.abnt.Section;
                        int startPage = section.akdz(param.Page) + 1;
                        int endPage = section.akdz(this.abnt);

                        for (int pageIndex = startPage; pageIndex < endPage + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float cellHeight = (pageIndex == endPage) ? row.NestedGridLayoutResult.Bounds.Bottom : this.abnv.Height;

                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }

                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.cci(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, cellHeight)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // List.IndexOf compares the arrays by reference, finding this range's position. Every
            // range except the last starts the next range on a new page.
            if (this.abnw.IndexOf(range) < this.abnw.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                this.abnt = this.GetNextPage(format);
            }
        }

        result = this.GetLayoutResult();

        // Only the NextPage overflow type interleaves the pages of the column ranges.
        if (this.GetGrid().Style.AllowHorizontalOverflow && this.GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.ReArrangePages(layoutedPages);
        }

        // The end-page event fires once more for the final result, after any raised per page
        // inside the loop.
        this.RaisePageLayouted(result);
        return result;
    }

    /// <summary>
    /// Removes every page in layoutedPages from the document, clearing its Section. It then passes
    /// each one back to document.Pages.apu in strided order. With 6 pages and 2 ranges the step is
    /// 3: i = 0 adds pages 0 and 3, i = 1 adds 1 and 4, i = 2 adds 2 and 5, and later passes skip
    /// pages already present. The order 0, 3, 1, 4, 2, 5 places each row band's left and right
    /// slices next to each other.
    /// </summary>
    private void ReArrangePages(Dictionary<PdfPageBase, Int32[]> layoutedPages)
    {
        if (this.abnt == null)
            return;

        PdfDocumentBase document = this.abnt.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();

        foreach (PdfPageBase page in layoutedPages.Keys)
        {
            page.Section = null;
            pages.Add(page);

            document.Pages.Remove(page);
        }

        //Re-arrange page in order
        for (Int32 i = 0; i < layoutedPages.Count; i++)
        {
            // Math.Max keeps the step at least 1 when there are fewer pages than ranges, so the
            // inner loop always advances.
            int step = Math.Max(1, layoutedPages.Count / this.abnw.Count);
            for (Int32 j = i; j < layoutedPages.Count; j += step)
            {
                PdfPageBase page = pages[j];
                // Only PdfNewPage instances are re-added, and the IndexOf check stops a page being
                // added twice.
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.apu(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Returns IsFinished false when the row was not drawn, or not completely drawn, so
    /// LayoutOnPage knows to move to another page.
    /// </summary>
    private LayoutState DrawRow(PdfGridRow row)
    {
        LayoutState state = new LayoutState();
        float requiredHeight = 0f;

        // For a row that starts vertical merges, requiredHeight sums the heights of every row
        // covered by the largest span. The code indexes Rows up to rowIndex + maxSpan - 1, so
        // those rows must exist.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.GetGrid().Rows.IndexOf(row);

            //calculate all cell's span with
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }

            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                requiredHeight += this.GetGrid().Rows[i].Height;
            }

            // If the spanned block is taller than the bounds, each cell's merge is cut where it
            // crosses the page bottom. A span of 4 at row 2 that crosses at row 4 becomes 2 in row
            // 2. Row 4's cell takes the remaining 2, copies format, style, column span and value,
            // and becomes a merge start. A cut at the first row keeps a span of 1.
            if (requiredHeight > this.abnv.Height)
            {
                requiredHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                    {
                        requiredHeight += this.GetGrid().Rows[i].Height;
                        if (this.abnv.Y + requiredHeight > this.abnu.Height)
                        {
                            //Subtract rowSpan value
                            for (int j = 0; j < this.GetGrid().Rows[rowIndex].Cells.Count; j++)
                            {
                                if (this.GetGrid().Rows[rowIndex].Cells[j].RowSpan == maxSpan)
                                {
                                    int span = i - rowIndex;
                                    this.GetGrid().Rows[rowIndex].Cells[j].RowSpan = (span == 0) ? 1 : span;
                                    this.GetGrid().Rows[i].Cells[j].RowSpan = maxSpan - span;
                                    this.GetGrid().Rows[i].Cells[j].StringFormat = this.GetGrid().Rows[rowIndex].Cells[j].StringFormat;
                                    this.GetGrid().Rows[i].Cells[j].Style = this.GetGrid().Rows[rowIndex].Cells[j].Style;
                                    this.GetGrid().Rows[i].Cells[j].ColumnSpan = this.GetGrid().Rows[rowIndex].Cells[j].ColumnSpan;
                                    this.GetGrid().Rows[i].Cells[j].Value = this.GetGrid().Rows[rowIndex].Cells[j].Value;

                                    this.GetGrid().Rows[i - 1].RowSpanExists = false;
                                    this.GetGrid().Rows[i].Cells[j].IsRowMergeContinue = false;
                                    this.GetGrid().Rows[i].Cells[j].IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    // Reset per cell, so each cell's span is measured from the top of the row
                    // again.
                    requiredHeight = 0f;
                }
            }
        }

        //Calculate required height for the row
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;

        // A row taller than the whole client height can never fit. It is either broken across
        // pages, or drawn once as is and reported unfinished.
        if (height > this.abnu.Height)
        {
            if (this.GetGrid().AllowCrossPages)
            {
                // IsFinished starts true because DrawRowWithBreak ANDs each cell's
                // FinishedDrawingCell into it.
                state.IsFinished = true;
                this.DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.IsFinished = false;
                this.DrawRow(ref state, row, height);
            }
        }
        else if (this.abnv.Y + height > this.abnu.Height || this.abnv.Y + requiredHeight > this.abnu.Height)
        {
            state.IsFinished = false;
        }
        else
        {
            state.IsFinished = true;
            this.DrawRow(ref state, row, height);
        }

        return state;
    }

    /// <summary>
    /// Draws the part of a tall row that fits on this page and records the overflow in
    /// RowBreakHeight. abob holds the full page height when the row is already a continuation, else
    /// 0, in which case the row height is used.
    /// </summary>
    private void DrawRowWithBreak(ref LayoutState state, PdfGridRow row, float height)
    {
        PointF location = abnv.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);

        abob = (row.RowBreakHeight > 0f) ? this.abnu.Height : 0f;
        // The amount below the page bottom: Y 700, height 900 and client height 800 give 800.
        row.RowBreakHeight = (abnv.Y + height) - this.abnu.Height;

        foreach (PdfGridCell cell in row.Cells)
        {
            // Cells whose ccx() equals the row height decide the break. A nested PdfGrid value
            // resets RowBreakHeight to 0; any other value sets the overflow again.
            float cellHeight = cell.ccx();
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = (abnv.Y + height) - this.abnu.Height;
                }
            }
        }

        for (Int32 columnIndex = this.abnx; columnIndex <= this.abny; columnIndex++)
        {
            PdfGridCell cell = row.Cells[columnIndex];
            // True when a multi-column cell runs past the range end. For example, with abny 3, a
            // span of 3 at column 2 reaches column 5, which is past 4. Then the covered cells are
            // not marked as merge continuations.
            Boolean exceedsRange = (cell.ColumnSpan + columnIndex > this.abny + 1) && cell.ColumnSpan > 1;

            if (!exceedsRange)
            {
                for (int span = 1; span < cell.ColumnSpan; span++)
                {
                    row.Cells[columnIndex + span].IsCellMergeContinue = true;
                }
            }

            // Each cell is given the full page client height, or abob, rather than the row height,
            // so it draws as much as the page allows.
            SizeF size = new SizeF(this.GetGrid().Columns[columnIndex].Width, abob > 0 ? abob : this.abnu.Height);

            // A column's format is copied only to cells still using the default format, so formats
            // set on the cell win.
            if (!this.IsDefaultFormat(this.GetGrid().Columns[columnIndex].Format) && this.IsDefaultFormat(cell.StringFormat))
            {
                cell.StringFormat = this.GetGrid().Columns[columnIndex].Format;
            }

            PdfStringLayoutResult layoutResult = cell.ccj(abns, new RectangleF(location, size), exceedsRange);

            // Text that did not fit is kept in RemainingString and the cell is marked unfinished,
            // so the next DrawRow continues it.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                cell.FinishedDrawingCell = false;
                cell.RemainingString = (layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder);
            }

            state.IsFinished = state.IsFinished ? cell.FinishedDrawingCell : false;
            location.X += this.GetGrid().Columns[columnIndex].Width;
        }

        // Advances Y by the height actually used on this page.
        abnv.Y += abob > 0 ? abob : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws one row in the current column range at abnv and advances abnv.Y by the row height.
    /// That height is first raised to fit any text left from a previous page.
    /// </summary>
    private void DrawRow(ref LayoutState state, PdfGridRow row, float height)
    {
        PointF location = abnv.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);

        height = this.ReCalculateHeight(row, height);

        for (Int32 columnIndex = this.abnx; columnIndex <= this.abny; columnIndex++)
        {
            PdfGridCell cell = row.Cells[columnIndex];
            Boolean exceedsRange = (columnIndex > this.abny + 1) && cell.ColumnSpan > 1;

            if (!exceedsRange)
            {
                for (int span = 1; span < cell.ColumnSpan; span++)
                {
                    row.Cells[columnIndex + span].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(this.GetGrid().Columns[columnIndex].Width, height);

            if (!this.IsDefaultFormat(this.GetGrid().Columns[columnIndex].Format) && this.IsDefaultFormat(cell.StringFormat))
            {
                cell.StringFormat = this.GetGrid().Columns[columnIndex].Format;
            }

            // When horizontal overflow is on and this cell spans past the range end,
            // RowOverflowIndex records the last column of the range.
            if (row.Grid.Style.AllowHorizontalOverflow && cell.ColumnSpan > this.abny && this.abny < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.abny;
            }

            PdfStringLayoutResult layoutResult = cell.ccj(abns, new RectangleF(location, size), exceedsRange);

            // layoutResult.alty is moved into the first cell after the overflow index, along with
            // the cell's format and style, so that the next column range draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && cell.ColumnSpan > this.abny
                && layoutResult != null && layoutResult.alty != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.alty;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = cell.StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = cell.Style;
            }

            location.X += this.GetGrid().Columns[columnIndex].Width;
        }

        abnv.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of height and the ccx() of each cell in the range with remaining text.
    /// For example, height 20 and a pending cell at 35 give 35.
    /// </summary>
    private float ReCalculateHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0.0f;

        for (int columnIndex = this.abnx; columnIndex <= this.abny; columnIndex++)
        {
            if (!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[columnIndex].ccx());
            }
        }

        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Returns false without raising anything when RaiseBeginPageLayout is off. Otherwise the
    /// handler's bounds and start row are written back through the ref arguments.
    /// </summary>
    private Boolean RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref Int32 startRowIndex)
    {
        Boolean cancel = false;

        if (this.gaz().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            this.gaz().bqk(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// The args object is returned even when the event is not raised, so callers can always read
    /// Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        var args = new PdfGridEndPageLayoutEventArgs(result);

        if (this.gaz().RaiseEndPageLayout)
        {
            this.gaz().bqk(args);
        }

        return args;
    }

    /// <summary>
    /// Compares each listed property with a freshly built PdfStringFormat. format must not be null,
    /// since its members are read directly.
    /// </summary>
    private Boolean IsDefaultFormat(PdfStringFormat format)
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
    /// Groups columns greedily into ranges that fit abnv.Width. With width 500 and four 200-wide
    /// columns, the sum passes 500 at column 2. The inner loop keeps columns 0 and 1, so range {0,
    /// 1} is added; the trailing add then gives {2, 3}.
    /// </summary>
    private void DetermineColumnDrawRanges()
    {
        Int32 startColumn = 0, endColumn = 0;
        float totalWidth = 0.0f;
        float pageWidth = abnv.Width;

        for (Int32 columnIndex = 0; columnIndex < this.GetGrid().Columns.Count; columnIndex++)
        {
            totalWidth += this.GetGrid().Columns[columnIndex].Width;

            if (totalWidth > pageWidth)
            {
                float rangeWidth = 0.0f;
                // Re-sums from the range start and stops before the column that overflows, so
                // endColumn is the last column that still fits.
                for (Int32 i = startColumn; i <= columnIndex; i++)
                {
                    rangeWidth += this.GetGrid().Columns[i].Width;
                    if (rangeWidth > pageWidth)
                        break;

                    endColumn = i;
                }

                abnw.Add(new Int32[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                totalWidth = 0.0f;
            }
        }

        // The last range always runs to the final column, even when the columns left fit easily.
        abnw.Add(new Int32[] { startColumn, this.GetGrid().Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the page after abnt in its section, calling section.akee() when abnt is the last
    /// one. It then resets the canvas and bounds to that page. abnt must be set.
    /// </summary>
    public PdfNewPage GetNextPage(PdfTextLayout format)
    {
        PdfSection section = this.abnt.Section;
        PdfNewPage page = null;
        Int32 index = section.akdz(this.abnt);

        if (index == section.Count - 1)
        {
            page = section.akee();
        }
        else
        {
            page = section[index + 1];
        }

        this.abns = page.Canvas;
        this.abnv = new RectangleF(PointF.Empty, page.GetClientSize());

        // Paginate bounds override the start X, Y and the height, but the width stays the page's
        // client width.
        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.abnv.X = format.PaginateBounds.X;
            this.abnv.Y = format.PaginateBounds.Y;
            this.abnv.Height = format.PaginateBounds.Size.Height;
        }

        return page;
    }

    /// <summary>
    /// A null format stays null. A format that is not a PdfGridLayoutFormat is wrapped in a new
    /// one.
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

    //get PdfGridLayoutResult with correct values
    private PdfGridLayoutResult GetLayoutResult()
    {
        // Height is how far Y moved since aboa: aboa.Y 50 and abnv.Y 300 give a result 250 tall.
        SizeF size = new SizeF(this.abnv.Width, this.abnv.Y - this.aboa.Y);
        return new PdfGridLayoutResult(this.abnt,
                                    new RectangleF(this.aboa, size));
    }

    internal partial class LayoutState
    {
        /// <summary>
        /// False tells the caller the row, or part of it, still has to be drawn on a later page.
        /// </summary>
        public Boolean IsFinished
        {
            get
            {
                return this.abof;
            }
            set
            {
                this.abof = value;
            }
        }

        /// <summary>
        /// Set by the row drawing methods to the start location and the end coordinates reached.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return this.abog;
            }
            set
            {
                this.abog = value;
            }
        }

        /// <summary>
        /// Bounds starts as an empty rectangle until a draw method sets it.
        /// </summary>
        public LayoutState()
        {
            this.abog = new RectangleF();
        }
    }
}
