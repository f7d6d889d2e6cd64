/*
 * Lays out a PdfGrid on a canvas or on the pages of a section, drawing header rows and then data
 * rows while a shared drawing area moves down the page. Layout stores the canvas and hands layout
 * parameters to the base's fud; LayoutCore then records the page, page client size, drawing area
 * and start point in fields, and splits the columns into ranges. LayoutOnPage draws each range in
 * turn, and DrawRow chooses for each row whether to draw it, split it across pages or report it
 * unfinished so the loop can move to a new page. Begin and end page events can cancel layout, and
 * the begin event can change the area. When horizontal overflow goes to the next page, the pages
 * used are reordered at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : GridLayouterBase
{
    /// <summary>
    /// Casts the object returned by the base's fua() to PdfGrid, so this is null when that object
    /// is not a PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return this.fua() as PdfGrid;
        }
    }

    /// <summary>
    /// The column-range list starts empty; LayoutCore appends either one range for all columns or
    /// several width-limited ranges.
    /// </summary>
    internal GridLayouter(PdfGrid grid) : base(grid)
    {
        this.ztv = new List<int[]>();
    }

    /// <summary>
    /// An empty size gives a bounds width of 0, which LayoutCore treats as "use the full canvas
    /// client width".
    /// </summary>
    public void Layout(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.Layout(canvas, bounds);
    }

    /// <summary>
    /// The canvas is stored in ztr before fud runs, because LayoutCore falls back to it for the
    /// client size and drawing surface when no page is given.
    /// </summary>
    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        if (null == canvas)
        {
            throw new ArgumentNullException(PdfKeys.zub(35465));
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        this.ztr = canvas;
        this.fud(layoutParams);
    }

    protected override PdfLayoutResult LayoutCore(PdfLayoutParams param)
    {
        if (null == param)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }

        this.GetFormat(param.Format);
        this.zts = param.Page;
        this.ztt = this.zts != null ? this.zts.GetClientSize() : this.ztr.ClientSize;
        this.ztr = this.zts != null ? this.zts.Canvas : this.ztr;
        this.ztu = new RectangleF(param.Bounds.Location, this.ztr.ClientSize);
        // Only a positive width overrides the client width: bounds width 300 gives an area 300
        // wide, while 0 keeps the full client width. The area's height is always the canvas client
        // height.
        this.ztu.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : this.ztu.Width;
        // ztz keeps the grid's starting point; GetLayoutResult measures the drawn height from it.
        this.ztz = param.Bounds.Location;
        // With horizontal overflow, columns are split into ranges that each fit the area width.
        // Otherwise one range covers every column, e.g. 5 columns give {0, 4}.
        if (this.Grid.Style.AllowHorizontalOverflow)
        {
            this.Grid.bzw();
            this.DetermineColumnRanges();
        }
        else
        {
            this.Grid.bzq(this.ztu);
            this.ztv.Add(new int[] { 0, this.Grid.Columns.Count - 1 });
        }

        PdfGridLayoutResult result = this.LayoutOnPage(param);
        return result;
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = this.GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        // Maps each page to the column range that was first drawn on it; ReArrangePages reorders
        // exactly these pages.
        Dictionary<PdfPageBase, int[]> pageRanges = new Dictionary<PdfPageBase, int[]>();
        // ztw and ztx restrict the drawing in DrawRowWithBreak, DrawRowCells and GetRowHeight to
        // the current range, so every range draws the headers and all rows again for its own
        // columns.
        foreach (int[] range in this.ztv)
        {
            this.ztw = range[0];
            this.ztx = range[1];
            // A cancel from the begin event stops all remaining ranges. The handler may also
            // change the drawing area and start row index through the ref arguments.
            if (this.RaiseBeforePageLayout(this.zts, ref this.ztu, ref this.zty))
            {
                break;
            }

            foreach (PdfGridRow header in this.Grid.Headers)
            {
                this.DrawRow(header);
            }

            int rowIndex = 0;
            int rowCount = this.Grid.Rows.Count;
            foreach (PdfGridRow row in this.Grid.Rows)
            {
                rowIndex++;
                float startY = this.ztu.Y;
                // Only the first range drawn on a page is recorded; the ContainsKey check keeps
                // Add from throwing on a page that was already seen.
                if (this.zts != null && !pageRanges.ContainsKey(this.zts))
                {
                    pageRanges.Add(this.zts, range);
                }

                RowLayoutState state = this.DrawRow(row);
                // DrawRow only moves the area's Y when it draws something, so an unchanged Y means
                // the row did not fit in the space left and nothing was drawn.
                bool rowNotDrawn = startY == this.ztu.Y;

                // New pages are only taken when a page was passed in. When laying out on a bare
                // canvas, an unfinished row is left as it is.
                while (!state.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // When a child grid's row has moved past the starting page, its cells are
                    // drawn again through caw on the current canvas. They start at the paginate
                    // location shifted by the bounds X and use the current result's height. Each
                    // cell is as wide as the wider of the cell and its column, and the index jumps
                    // over the columns a cell spans.
                    if (param.Page != this.zts && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location,
                            new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.caw(ref this.ztr, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    // The end event reports the page just filled. Cancel, or a row that drew
                    // nothing, leaves this loop; the second case is handled by the fresh-page step
                    // below.
                    endArgs = this.RaisePageLayouted(pageResult);
                    if (endArgs.Cancel || rowNotDrawn)
                    {
                        break;
                    }

                    // Without cross-page rows, a new page is only opened if rows remain. rowIndex
                    // counts from 1, so with 3 rows the third row gives 3 < 3 false and no page is
                    // added.
                    if (!this.Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.zts = this.NextPage(format);
                        }
                        break;
                    }

                    // With cross-page rows, the rest of the row is drawn on the next page, and the
                    // loop repeats until it finishes or an exit above is taken.
                    this.zts = this.NextPage(format);
                    state = this.DrawRow(row);
                }

                // A row that drew nothing on the current page is moved whole to a new page, unless
                // the layout is OnePage or the begin event cancels. Repeated headers are drawn
                // first.
                if (!state.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && rowNotDrawn)
                {
                    if (!this.RaiseBeforePageLayout(this.zts, ref this.ztu, ref this.zty))
                    {
                        // The old X is saved before NextPage resets the area and is then added
                        // back. For example, old X 20 with paginate X 0 gives an X of 20 on the
                        // new page. ztz.Y becomes the new page's top, so the layout result
                        // measures from there.
                        this.ztz.X = this.ztu.X;
                        this.zts = this.NextPage(format);
                        this.ztz.Y = this.ztu.Y;
                        this.ztu.X += this.ztz.X;
                        if (this.Grid.RepeatHeader)
                        {
                            foreach (PdfGridRow headerRow in this.Grid.Headers)
                            {
                                this.DrawRow(headerRow);
                            }
                        }
                        this.DrawRow(row);
                    }
                }

                // After a nested grid, layout continues on the page where the nested grid ended,
                // just below its bottom edge.
                if (row.NestedGridLayoutResult != null)
                {
                    this.zts = row.NestedGridLayoutResult.Page;
                    this.ztr = this.zts.Canvas;
                    this.ztz = row.NestedGridLayoutResult.Bounds.Location;
                    this.ztu.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (param.Page != this.zts)
                    {
                        PdfSection section = this.zts.Section;
                        // When the nested grid ran onto later pages, the row's cells are drawn on
                        // each page after the starting page up to the end page. For example, start
                        // index 2 and end index 4 cover pages 3 and 4. The last page uses the
                        // nested grid's bottom as height; earlier pages use the area height.
                        int firstPageIndex = section.ahxv(param.Page) + 1;
                        int lastPageIndex = section.ahxv(this.zts);
                        for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
                        {
                            PdfCanvas canvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = (pageIndex == lastPageIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.ztu.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }

                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.caw(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Each range except the last is followed by a new page, so every column range begins
            // on its own page. With OnePage layout or no page, ranges stay on the same surface.
            if (this.ztv.IndexOf(range) < this.ztv.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                this.zts = this.NextPage(format);
            }
        }

        // The final result covers the current page from the start point down to the current Y. The
        // end event is raised once more for it.
        PdfGridLayoutResult result = this.GetLayoutResult();
        if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.ReArrangePages(pageRanges);
        }
        this.RaisePageLayouted(result);
        return result;
    }

    /// <summary>
    /// Pages are taken in the dictionary's enumeration order, detached from their section and
    /// removed from the document. Only PdfNewPage instances are then added back through aoh,
    /// stepping through the list with a stride of pages divided by ranges (at least 1). For
    /// example, 4 pages and 2 ranges give a step of 2: i=0 adds pages 0 and 2, i=1 adds 1 and 3,
    /// and later passes skip pages that are already present. The new order is 0, 2, 1, 3.
    /// </summary>
    private void ReArrangePages(Dictionary<PdfPageBase, int[]> pageRanges)
    {
        PdfDocumentBase document = this.zts.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in pageRanges.Keys)
        {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }

        for (int i = 0; i < pageRanges.Count; i++)
        {
            int step = Math.Max(1, pageRanges.Count / this.ztv.Count);
            for (int j = i; j < pageRanges.Count; j += step)
            {
                PdfPageBase page = pages[j];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.aoh(page as PdfNewPage);
                }
            }
        }
    }

    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;
        // For rows with row spans, the heights are summed over the largest span. For example,
        // spans of 1 and 3 starting at row 4 add the heights of rows 4, 5 and 6.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }

            for (int spanIndex = rowIndex; spanIndex < rowIndex + maxSpan; spanIndex++)
            {
                spanHeight += this.Grid.Rows[spanIndex].Height;
            }

            // If the spanned block is taller than the area, each cell's span is walked row by row
            // until the running height passes the page bottom. Every start-row cell with that same
            // span is then split at that row.
            if (spanHeight > this.ztu.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int cellSpan = cell.RowSpan;
                    for (int breakIndex = rowIndex; breakIndex < rowIndex + cellSpan; breakIndex++)
                    {
                        spanHeight += this.Grid.Rows[breakIndex].Height;
                        if (this.ztu.Y + spanHeight > this.ztt.Height)
                        {
                            spanHeight -= this.Grid.Rows[breakIndex].Height;
                            for (int cellIndex = 0; cellIndex < this.Grid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (this.Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != cellSpan)
                                {
                                    continue;
                                }

                                // spanInPage counts the rows that fit. A span of 3 from row 4 that
                                // overflows at row 6 gives 2, so the start cell keeps span 2 and
                                // the row-6 cell gets span 1. When no row fits, the start cell
                                // keeps span 1. The continuing cell copies the format, style,
                                // column span and value and becomes a merge start.
                                int spanInPage = breakIndex - rowIndex;
                                PdfGridCell startCell = this.Grid.Rows[rowIndex].Cells[cellIndex];
                                startCell.RowSpan = (spanInPage == 0) ? 1 : spanInPage;
                                PdfGridCell continuedCell = this.Grid.Rows[breakIndex].Cells[cellIndex];
                                continuedCell.RowSpan = cellSpan - spanInPage;
                                continuedCell.StringFormat = this.Grid.Rows[rowIndex].Cells[cellIndex].StringFormat;
                                continuedCell.Style = this.Grid.Rows[rowIndex].Cells[cellIndex].Style;
                                continuedCell.ColumnSpan = this.Grid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                continuedCell.Value = this.Grid.Rows[rowIndex].Cells[cellIndex].Value;
                                this.Grid.Rows[breakIndex - 1].RowSpanExists = false;
                                continuedCell.IsRowMergeContinue = false;
                                continuedCell.IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    spanHeight = 0f;
                }
            }
        }

        // A leftover RowBreakHeight from a previous page replaces the full row height. A row
        // taller than a whole page is split across pages when cross-page rows are allowed, and
        // otherwise drawn unsplit and reported unfinished.
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        if (height > this.ztt.Height)
        {
            if (this.Grid.AllowCrossPages)
            {
                state.IsFinished = true;
                this.DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.IsFinished = false;
                this.DrawRowCells(ref state, row, height);
            }
        }
        else if (this.ztu.Y + height > this.ztt.Height || this.ztu.Y + spanHeight > this.ztt.Height)
        {
            state.IsFinished = false;
        }
        else
        {
            state.IsFinished = true;
            this.DrawRowCells(ref state, row, height);
        }
        return state;
    }

    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.ztu.Location;
        state.Area = new RectangleF(location, SizeF.Empty);
        // On a repeat pass, when RowBreakHeight is already positive, zua is the full page height,
        // so the whole page is filled. On the first pass it is 0 and the row uses its full height.
        this.zua = row.RowBreakHeight > 0f ? this.ztt.Height : 0f;
        // The remainder carried to the next page is the overflow below the page bottom. For
        // example, Y 100, height 1000 and page 800 leave 300.
        row.RowBreakHeight = this.ztu.Y + height - this.ztt.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.cbl();
            // A cell whose cbl() equals the row height decides the remainder: a nested-grid value
            // clears it, so the grid carries on by itself. If several cells match, the last one
            // wins.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = this.ztu.Y + height - this.ztt.Height;
                }
            }
        }

        for (int columnIndex = this.ztw; columnIndex <= this.ztx; columnIndex++)
        {
            bool spansOutside = false;
            // A merged cell that reaches past the range's last column is flagged, and its covered
            // cells are not marked as merge continuations.
            if (row.Cells[columnIndex].ColumnSpan + columnIndex > this.ztx + 1)
            {
                spansOutside = row.Cells[columnIndex].ColumnSpan > 1;
            }

            if (!spansOutside)
            {
                for (int spanIndex = 1; spanIndex < row.Cells[columnIndex].ColumnSpan; spanIndex++)
                {
                    row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(this.Grid.Columns[columnIndex].Width, (this.zua > 0f) ? this.zua : this.ztt.Height);
            // The column's string format is applied only when it is not default and the cell's own
            // format is still default, so explicit cell formatting wins.
            if (!this.IsDefaultFormat(this.Grid.Columns[columnIndex].Format) && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat))
            {
                row.Cells[columnIndex].StringFormat = this.Grid.Columns[columnIndex].Format;
            }

            PdfStringLayoutResult stringResult = row.Cells[columnIndex].cax(this.ztr, new RectangleF(location, size), spansOutside);
            // When the row still has a remainder and the cell returns a layout result, the cell is
            // marked unfinished and keeps the result's Remainder (empty string when null) for the
            // next page.
            if (row.RowBreakHeight > 0f && stringResult != null)
            {
                row.Cells[columnIndex].FinishedDrawingCell = false;
                row.Cells[columnIndex].RemainingString = (stringResult.Remainder == null) ?
                    string.Empty : stringResult.Remainder;
            }

            // IsFinished starts true in DrawRow and acts as an AND over the cells: once one cell
            // is unfinished it stays false.
            state.IsFinished = (!state.IsFinished) ? state.IsFinished : row.Cells[columnIndex].FinishedDrawingCell;
            location.X += this.Grid.Columns[columnIndex].Width;
        }

        // Y moves by a whole page height on repeat passes and by the row height otherwise.
        this.ztu.Y += (this.zua > 0f) ? this.zua : height;
        state.Area = new RectangleF(state.Area.Location, new SizeF(location.X, location.Y));
    }

    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = this.ztu.Location;
        state.Area = new RectangleF(location, SizeF.Empty);
        // The height is raised to the tallest cell that still holds leftover text from a break, so
        // the leftover fits.
        height = this.GetRowHeight(row, height);
        for (int columnIndex = this.ztw; columnIndex <= this.ztx; columnIndex++)
        {
            bool spansOutside = false;
            if (columnIndex > this.ztx + 1)
            {
                spansOutside = row.Cells[columnIndex].ColumnSpan > 1;
            }

            if (!spansOutside)
            {
                for (int spanIndex = 1; spanIndex < row.Cells[columnIndex].ColumnSpan; spanIndex++)
                {
                    row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(this.Grid.Columns[columnIndex].Width, height);
            if (!this.IsDefaultFormat(this.Grid.Columns[columnIndex].Format) && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat))
            {
                row.Cells[columnIndex].StringFormat = this.Grid.Columns[columnIndex].Format;
            }

            // When a cell's column span is larger than the range's last column index and that
            // column is not the row's last cell, the overflow index is set to the range end.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[columnIndex].ColumnSpan > this.ztx && this.ztx < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.ztx;
            }

            PdfStringLayoutResult stringResult = row.Cells[columnIndex].cax(this.ztr, new RectangleF(location, size), spansOutside);
            // The result's ajuu value, with the source cell's format and style, is copied into the
            // cell just after the overflow index. That cell lies in the next column range and is
            // drawn there.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[columnIndex].ColumnSpan > this.ztx
                && stringResult != null && stringResult.ajuu != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.ajuu;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[columnIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[columnIndex].Style;
            }

            location.X += this.Grid.Columns[columnIndex].Width;
        }

        // Y moves by the height actually used, which can be greater than the height passed in.
        this.ztu.Y += height;
        state.Area = new RectangleF(state.Area.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the cbl() of any in-range cell with leftover
    /// text. For example, 20 and a cell at 35 give 35.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int columnIndex = this.ztw; columnIndex <= this.ztx; columnIndex++)
        {
            if (!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[columnIndex].cbl());
            }
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Returns false without raising anything when begin events are off. Otherwise the handler's
    /// bounds and start row are written back through ref, and its Cancel flag is returned.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (this.fua().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            this.fua().bpg(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The args object is created even when the event is not raised, so callers can always read
    /// Cancel from a non-null result.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (this.fua().RaiseEndPageLayout)
        {
            this.fua().bpg(args);
        }
        return args;
    }

    /// <summary>
    /// Compares 15 properties with those of a freshly constructed PdfStringFormat, and the format
    /// passed in must not be null. Property values are compared, so a separately built format with
    /// default settings still counts as default.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        return format.Alignment == defaultFormat.Alignment &&
            format.CharacterSpacing == defaultFormat.CharacterSpacing &&
            format.ClipPath == defaultFormat.ClipPath &&
            format.FirstLineIndent == defaultFormat.FirstLineIndent &&
            format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor &&
            format.LineAlignment == defaultFormat.LineAlignment &&
            format.LineLimit == defaultFormat.LineLimit &&
            format.LineSpacing == defaultFormat.LineSpacing &&
            format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces &&
            format.NoClip == defaultFormat.NoClip &&
            format.ParagraphIndent == defaultFormat.ParagraphIndent &&
            format.RightToLeft == defaultFormat.RightToLeft &&
            format.SubSuperScript == defaultFormat.SubSuperScript &&
            format.WordSpacing == defaultFormat.WordSpacing &&
            format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Columns are added until their total passes the area width; then the widest prefix from
    /// startColumn that fits becomes a range. For example, four columns 200 wide and width 500: at
    /// column 2 the total is 600, which gives {0, 1}. The total restarts at 0, column 3 adds 200,
    /// and the closing {2, 3} covers the rest.
    /// </summary>
    private void DetermineColumnRanges()
    {
        int startColumn = 0;
        int endColumn = 0;
        float totalWidth = 0f;
        float pageWidth = this.ztu.Width;
        for (int columnIndex = 0; columnIndex < this.Grid.Columns.Count; columnIndex++)
        {
            totalWidth += this.Grid.Columns[columnIndex].Width;
            if (totalWidth > pageWidth)
            {
                float rangeWidth = 0f;
                for (int i = startColumn; i <= columnIndex; i++)
                {
                    rangeWidth += this.Grid.Columns[i].Width;
                    if (rangeWidth > pageWidth)
                    {
                        break;
                    }
                    endColumn = i;
                }

                this.ztv.Add(new int[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                totalWidth = 0f;
            }
        }
        this.ztv.Add(new int[] { startColumn, this.Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the next page in the current page's section, using the ahxv index, and calls ahya()
    /// when the current page is last. It replaces the canvas and resets the area to the new page's
    /// client size at the origin. Non-empty paginate bounds override X, Y and height but not width.
    /// The current page must be set.
    /// </summary>
    public PdfNewPage NextPage(PdfTextLayout format)
    {
        PdfSection section = this.zts.Section;
        PdfNewPage page = null;
        int index = section.ahxv(this.zts);
        if (index == section.Count - 1)
        {
            page = section.ahya();
        }
        else
        {
            page = section[index + 1];
        }

        this.ztr = page.Canvas;
        this.ztu = new RectangleF(PointF.Empty, page.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.ztu.X = format.PaginateBounds.X;
            this.ztu.Y = format.PaginateBounds.Y;
            this.ztu.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }

    /// <summary>
    /// A grid format is returned as it is, any other format is wrapped in a new
    /// PdfGridLayoutFormat, and null stays null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (null != format && null == gridFormat)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    private PdfGridLayoutResult GetLayoutResult()
    {
        // The height is the distance the area's Y moved from the start point. For example, a start
        // Y of 50 and a current Y of 350 give 300.
        RectangleF bounds = new RectangleF(this.ztz, new SizeF(this.ztu.Width, this.ztu.Y - this.ztz.Y));
        return new PdfGridLayoutResult(this.zts, bounds);
    }

    internal partial class RowLayoutState
    {
        /// <summary>
        /// Tells LayoutOnPage whether the row was drawn completely; false makes it move to another
        /// page or stop.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return this.zue;
            }
            set
            {
                this.zue = value;
            }
        }

        /// <summary>
        /// Set by the cell-drawing methods; the location is where the row began and the size is set
        /// from the final drawing position.
        /// </summary>
        public RectangleF Area
        {
            get
            {
                return this.zuf;
            }
            set
            {
                this.zuf = value;
            }
        }

        /// <summary>
        /// The area starts at all zeros and IsFinished at false until DrawRow sets it.
        /// </summary>
        public RowLayoutState()
        {
            this.zuf = default(RectangleF);
        }
    }
}
