/*
 * Lays out a table grid onto a canvas or a chain of pages, one row at a time, moving a cursor
 * rectangle down as each row is drawn. Layout sets up the shared state: the page, the canvas, the
 * client size, the cursor bounds and the start point. It also builds the list of column ranges.
 * LayoutOnPage then draws the headers and every row once per column range. DrawRow decides whether
 * a row fits, breaks or must wait, and CreateNextPage resets the cursor on a fresh page. When
 * horizontal overflow goes to the next page, the recorded pages are reordered at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Grid;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Tables;

internal partial class GridLayouter : GridLayoutBase
{
    /// <summary>
    /// Returns the object jqc yields, cast to PdfGrid, or null when that object is another type.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return this.jqc() as PdfGrid;
        }
    }

    internal GridLayouter(PdfGrid grid)
        : base(grid)
    {
        // Holds the column ranges as inclusive {first, last} index pairs; Layout fills it and
        // LayoutOnPage draws the whole grid once per pair.
        this.amxk = new List<int[]>();
    }

    public void LayoutAt(PdfCanvas graphics, PointF location)
    {
        // A zero size leaves the width unset, so Layout falls back to the canvas client width,
        // because it only takes Bounds.Width when that is above zero.
        RectangleF rectangleF = new RectangleF(location, SizeF.Empty);
        this.LayoutIn(graphics, rectangleF);
    }

    public void LayoutIn(PdfCanvas graphics, RectangleF bounds)
    {
        int num = 4;
        // A null canvas is rejected before any layout state is touched.
        if (graphics == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = bounds;
        // The canvas is stored first because Layout falls back to it whenever the params carry no
        // page.
        this.amxg = graphics;
        this.jqf(pdfLayoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        int num = 10;
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        this.ConvertToGridLayoutFormat(param.Format);
        this.amxh = param.Page;
        // The client size comes from the page when one is given, otherwise from the stored canvas;
        // DrawRow tests every row's bottom against its height.
        this.amxi = ((this.amxh != null) ? this.amxh.GetClientSize() : this.amxg.ClientSize);
        this.amxg = ((this.amxh != null) ? this.amxh.Canvas : this.amxg);
        // The cursor starts at the requested location with the canvas client size. The width is
        // replaced only by a positive requested width: 0 keeps the canvas width, and 300 gives
        // 300.
        this.amxj = new RectangleF(param.Bounds.Location, this.amxg.ClientSize);
        this.amxj.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : this.amxj.Width;
        // Records where drawing began; GetLayoutResult measures the finished height as the cursor
        // Y minus this Y.
        this.amxo = param.Bounds.Location;
        // With horizontal overflow the columns are split into width-sized ranges; otherwise a
        // single range covers all of them, for example {0, 4} for five columns.
        if (this.Grid.Style.AllowHorizontalOverflow)
        {
            this.Grid.fxt();
            this.DetermineColumnDrawRanges();
        }
        else
        {
            this.Grid.fxn(this.amxj);
            this.amxk.Add(new int[]
            {
                0,
                this.Grid.Columns.Count - 1
            });
        }
        return this.LayoutOnPage(param);
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat pdfGridLayoutFormat = this.ConvertToGridLayoutFormat(param.Format);
        // Maps each page to the column range first drawn on it; ReorderPages uses its keys when
        // overflow goes to the next page.
        Dictionary<PdfPageBase, int[]> dictionary = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in this.amxk)
        {
            this.amxl = range[0];
            this.amxm = range[1];
            // A cancel from the begin-page handler stops all remaining column ranges, not just
            // this one; the handler may also move the bounds and change the start row.
            if (this.RaiseBeforePageLayout(this.amxh, ref this.amxj, ref this.amxn))
            {
                break;
            }
            // Headers are drawn at the top of every column range, so each horizontal slice carries
            // its own header rows.
            foreach (PdfGridRow headerRow in this.Grid.Headers)
            {
                this.DrawRow(headerRow);
            }
            int rowIndex = 0;
            int rowCount = this.Grid.Rows.Count;
            foreach (PdfGridRow row in this.Grid.Rows)
            {
                rowIndex++;
                // Y is saved so that an unchanged Y after DrawRow shows the row drew nothing
                // because it did not fit the remaining space.
                float startY = this.amxj.Y;
                if (this.amxh != null && !dictionary.ContainsKey(this.amxh))
                {
                    dictionary.Add(this.amxh, range);
                }
                RowState state = this.DrawRow(row);
                bool rowSkipped = startY == this.amxj.Y;
                // Retries happen only when laying out on pages; on a bare canvas an unfinished row
                // is simply left.
                while (!state.IsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = this.GetLayoutResult();
                    // For a child grid that has moved past the starting page, each cell of the row
                    // is rendered again at the paginate origin shifted by the parent X. The width
                    // used is the larger of the cell and column widths. Adding ColumnSpan - 1 to i
                    // skips covered cells: a span of 3 at i = 1 continues at i = 4.
                    if (param.Page != this.amxh && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF parentBounds = new RectangleF(pdfGridLayoutFormat.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.fyr(ref this.amxg, new RectangleF(parentBounds.Location, new SizeF(width, parentBounds.Height)));
                            parentBounds.X += width;
                            i += cell.ColumnSpan - 1;
                        }
                    }
                    // The end-page handler receives this page's partial result; a cancel, or a row
                    // that drew nothing, ends the retries for this row.
                    PdfGridEndPageLayoutEventArgs endArgs = this.RaisePageLayouted(pageResult);
                    if (endArgs.Cancel || rowSkipped)
                    {
                        break;
                    }
                    // Without cross-page rows, an oversized row has already been drawn clipped. A
                    // new page is made only if more rows follow: row 3 of 5 gets one, the last row
                    // does not.
                    if (!this.Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                        {
                            this.amxh = this.CreateNextPage(pdfGridLayoutFormat);
                        }
                        break;
                    }
                    // With cross-page rows, DrawRow runs again on the new page and continues from
                    // the RowBreakHeight that DrawRowWithBreak left on the row.
                    this.amxh = this.CreateNextPage(pdfGridLayoutFormat);
                    state = this.DrawRow(row);
                }
                // A row that drew nothing is moved whole to a fresh page, unless the layout is
                // OnePage.
                if (!state.IsFinished && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage && rowSkipped)
                {
                    // The current X is kept in amxo.X because CreateNextPage resets the cursor X;
                    // it is added back after the begin-page event, so the horizontal offset
                    // survives.
                    this.amxo.X = this.amxj.X;
                    this.amxh = this.CreateNextPage(pdfGridLayoutFormat);
                    // The cancel result is ignored here, so the row is drawn on the new page even
                    // if the handler cancels.
                    this.RaiseBeforePageLayout(this.amxh, ref this.amxj, ref this.amxn);
                    // Resetting the start Y makes the final result's height count from the top of
                    // the new page.
                    this.amxo.Y = this.amxj.Y;
                    this.amxj.X += this.amxo.X;
                    if (this.Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow headerRow in this.Grid.Headers)
                        {
                            this.DrawRow(headerRow);
                        }
                    }
                    this.DrawRow(row);
                }
                // A nested grid may end on a later page, so the cursor, canvas and start point
                // jump to the page and bottom where that grid finished.
                if (row.NestedGridLayoutResult != null)
                {
                    this.amxh = row.NestedGridLayoutResult.Page;
                    this.amxg = this.amxh.Canvas;
                    this.amxo = row.NestedGridLayoutResult.Bounds.Location;
                    this.amxj.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (param.Page != this.amxh)
                    {
                        PdfSection section = this.amxh.Section;
                        // Every page after the starting page, up to the nested grid's last page,
                        // gets the row's cells rendered again. For example, with the start at
                        // index 2 and the end at 4, pages 3 and 4 are redrawn. Each page uses the
                        // full cursor height except the last, which uses the nested bottom.
                        int firstIndex = section.dih(param.Page) + 1;
                        int lastIndex = section.dih(this.amxh);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                        {
                            PdfCanvas canvas = section[pageIndex].Canvas;
                            PointF location = pdfGridLayoutFormat.PaginateBounds.Location;
                            float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.amxj.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.fyr(ref canvas, new RectangleF(location, new SizeF(width, height)));
                                location.X += width;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Between column ranges a new page is started so each slice begins at the top; IndexOf
            // finds the current array by reference.
            if (this.amxk.IndexOf(range) < this.amxk.Count - 1 && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage)
            {
                this.amxh = this.CreateNextPage(pdfGridLayoutFormat);
            }
        }
        PdfGridLayoutResult pdfGridLayoutResult = this.GetLayoutResult();
        // Pages are reordered only for the NextPage overflow type; other overflow types keep the
        // order in which the pages were created.
        if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.ReorderPages(dictionary);
        }
        this.RaisePageLayouted(pdfGridLayoutResult);
        return pdfGridLayoutResult;
    }

    /// <summary>
    /// Removes every recorded page from the document and adds them back in a strided order. With 6
    /// pages and 2 ranges the step is 3: start 0 adds 0 and 3, start 1 adds 1 and 4, and start 2
    /// adds 2 and 5. Later starts find those pages already added, so the final order is 0, 3, 1, 4,
    /// 2, 5.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
    {
        PdfDocumentBase document = this.amxh.Document;
        List<PdfPageBase> list = new List<PdfPageBase>();
        foreach (PdfPageBase pdfPageBase in pages.Keys)
        {
            // The section link is cleared before the page is taken out of the document's page
            // list.
            pdfPageBase.Section = null;
            list.Add(pdfPageBase);
            document.Pages.Remove(pdfPageBase);
        }
        for (int start = 0; start < pages.Count; start++)
        {
            // Integer division is kept at least 1, so fewer pages than ranges still walks every
            // page.
            int step = Math.Max(1, pages.Count / this.amxk.Count);
            for (int i = start; i < pages.Count; i += step)
            {
                PdfPageBase pdfPageBase = list[i];
                // Only pages that are PdfNewPage are added back; any other removed page stays out
                // of the document.
                if (document.Pages.IndexOf(pdfPageBase) == -1 && pdfPageBase is PdfNewPage)
                {
                    document.Pages.Add(pdfPageBase as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Returns whether the row was fully drawn. An unfinished result with nothing drawn tells the
    /// caller to move the row to another page.
    /// </summary>
    private RowState DrawRow(PdfGridRow row)
    {
        RowState result = new RowState();
        float spanHeight = 0f;
        // The height of the block covered by the row's largest RowSpan is summed so that a
        // spanning block can be tested against the page.
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (PdfGridCell pdfGridCell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, pdfGridCell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                spanHeight += this.Grid.Rows[i].Height;
            }
            // When the block is taller than the cursor area, each spanning cell is split at the
            // first row that crosses the page bottom. For example, with a span of 4 from row 10,
            // where rows 10 and 11 fit and row 12 crosses, the cell at row 10 gets span 2 and row
            // 12 starts a new merge with span 2.
            if (spanHeight > this.amxj.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell pdfGridCell in row.Cells)
                {
                    int span = pdfGridCell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + span; i++)
                    {
                        spanHeight += this.Grid.Rows[i].Height;
                        if (this.amxj.Y + spanHeight > this.amxi.Height)
                        {
                            spanHeight -= this.Grid.Rows[i].Height;
                            for (int j = 0; j < this.Grid.Rows[rowIndex].Cells.Count; j++)
                            {
                                if (this.Grid.Rows[rowIndex].Cells[j].RowSpan != span)
                                {
                                    continue;
                                }
                                int splitSpan = i - rowIndex;
                                // A split at the first row (splitSpan 0) still leaves the top cell
                                // a span of 1.
                                this.Grid.Rows[rowIndex].Cells[j].RowSpan = ((splitSpan == 0) ? 1 : splitSpan);
                                this.Grid.Rows[i].Cells[j].RowSpan = span - splitSpan;
                                // The continuation cell copies format, style, column span and
                                // value so the second part of the merge looks like the first.
                                this.Grid.Rows[i].Cells[j].StringFormat = this.Grid.Rows[rowIndex].Cells[j].StringFormat;
                                this.Grid.Rows[i].Cells[j].Style = this.Grid.Rows[rowIndex].Cells[j].Style;
                                this.Grid.Rows[i].Cells[j].ColumnSpan = this.Grid.Rows[rowIndex].Cells[j].ColumnSpan;
                                this.Grid.Rows[i].Cells[j].Value = this.Grid.Rows[rowIndex].Cells[j].Value;
                                this.Grid.Rows[i - 1].RowSpanExists = false;
                                this.Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
                                this.Grid.Rows[i].Cells[j].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // The running height restarts for each cell because every cell is split on its
                    // own span.
                    spanHeight = 0f;
                }
            }
        }
        // A positive RowBreakHeight is the part left over from a previous page, and it is used
        // instead of the full row height.
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // Taller than a whole page: with cross-page rows the row is drawn with a break, and the
        // result stays finished only while every cell finishes. Without cross-page rows it is
        // drawn clipped and reported unfinished.
        if (height > this.amxi.Height)
        {
            if (this.Grid.AllowCrossPages)
            {
                result.IsFinished = true;
                this.DrawRowWithBreak(ref result, row, height);
            }
            else
            {
                result.IsFinished = false;
                this.DrawRow(ref result, row, height);
            }
        }
        else if (this.amxj.Y + height > this.amxi.Height || this.amxj.Y + spanHeight > this.amxi.Height)
        {
            result.IsFinished = false;
        }
        else
        {
            result.IsFinished = true;
            this.DrawRow(ref result, row, height);
        }
        return result;
    }

    private void DrawRowWithBreak(ref RowState result, PdfGridRow row, float height)
    {
        PointF location = this.amxj.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        // amxp is the full client height when continuing an earlier break, otherwise 0; a positive
        // value both sizes the cells and sets how far Y advances.
        this.amxp = ((row.RowBreakHeight > 0f) ? this.amxi.Height : 0f);
        // What does not fit goes to the next page: Y 100 with a height of 1000 on an 800 page
        // leaves 300.
        row.RowBreakHeight = this.amxj.Y + height - this.amxi.Height;
        foreach (PdfGridCell pdfGridCell in row.Cells)
        {
            float cellHeight = pdfGridCell.fzg();
            // A cell whose fzg value equals the row height zeroes the break height when it holds a
            // nested grid, and otherwise recomputes the same overflow.
            if (cellHeight == height)
            {
                if (pdfGridCell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = this.amxj.Y + height - this.amxi.Height;
                }
            }
        }
        for (int i = this.amxl; i <= this.amxm; i++)
        {
            bool cancelSpans;
            // Spans are cancelled only when a multi-column cell reaches past the range's last
            // column; otherwise the covered cells are marked as merge continuations.
            if (row.Cells[i].ColumnSpan + i <= this.amxm + 1)
            {
                cancelSpans = false;
            }
            else
            {
                cancelSpans = row.Cells[i].ColumnSpan > 1;
            }
            if (!cancelSpans)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(this.Grid.Columns[i].Width, (this.amxp > 0f) ? this.amxp : this.amxi.Height);
            // A column's non-default format is applied only to cells still using the default
            // format, so formats set on the cell win.
            if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
            }
            PdfStringLayoutResult pdfStringLayoutResult = row.Cells[i].fys(this.amxg, new RectangleF(location, size), cancelSpans);
            // Text that did not fit is kept on the cell as RemainingString, and the cell is marked
            // unfinished for the next page.
            if (row.RowBreakHeight > 0f && pdfStringLayoutResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = ((pdfStringLayoutResult.Remainder == null) ? string.Empty : pdfStringLayoutResult.Remainder);
            }
            // IsFinished stays true only while every cell so far reports finished; one unfinished
            // cell keeps it false.
            result.IsFinished = result.IsFinished ? row.Cells[i].FinishedDrawingCell : result.IsFinished;
            location.X += this.Grid.Columns[i].Width;
        }
        this.amxj.Y += ((this.amxp > 0f) ? this.amxp : height);
        RectangleF bounds = result.Bounds;
        // The size holds the end X and the row's top Y, not a width and height.
        result.Bounds = new RectangleF(bounds.Location, new SizeF(location.X, location.Y));
    }

    private void DrawRow(ref RowState result, PdfGridRow row, float height)
    {
        PointF location = this.amxj.Location;
        result.Bounds = new RectangleF(location, SizeF.Empty);
        // The height is raised to fit any text carried over from a previous page before the cells
        // are sized.
        height = this.ReCalculateHeight(row, height);
        for (int i = this.amxl; i <= this.amxm; i++)
        {
            bool cancelSpans;
            if (i <= this.amxm + 1)
            {
                cancelSpans = false;
            }
            else
            {
                cancelSpans = row.Cells[i].ColumnSpan > 1;
            }
            if (!cancelSpans)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(this.Grid.Columns[i].Width, height);
            if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
            }
            // When a cell spans past this range and more columns follow, the range end is recorded
            // as the overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.amxm && this.amxm < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = this.amxm;
            }
            PdfStringLayoutResult pdfStringLayoutResult = row.Cells[i].fys(this.amxg, new RectangleF(location, size), cancelSpans);
            // Text the cell could not fit is moved into the first cell of the next range, with the
            // same format and style, so it appears in the next slice.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.amxm && pdfStringLayoutResult != null && pdfStringLayoutResult.cln != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = pdfStringLayoutResult.cln;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            location.X += this.Grid.Columns[i].Width;
        }
        // The cursor always advances by the possibly raised height, even when a cell's text was
        // cut off.
        this.amxj.Y += height;
        RectangleF bounds = result.Bounds;
        result.Bounds = new RectangleF(bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest fzg value among cells that still have
    /// remaining text. For example, a 20-high row with a remainder cell measuring 45 gives 45.
    /// </summary>
    private float ReCalculateHeight(PdfGridRow row, float height)
    {
        float num = 0f;
        for (int i = this.amxl; i <= this.amxm; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                num = Math.Max(num, row.Cells[i].fzg());
            }
        }
        return Math.Max(height, num);
    }

    /// <summary>
    /// Only when the element asks for begin-page events does the handler see and edit the bounds
    /// and the start row, both passed by ref; otherwise it returns false and leaves them alone.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool result = false;
        if (this.jqc().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs beginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            this.jqc().btd(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
            startRow = beginPageLayoutEventArgs.StartRowIndex;
        }
        return result;
    }

    /// <summary>
    /// Always returns an args object, so callers can read Cancel even when no handler was raised.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
        if (this.jqc().RaiseEndPageLayout)
        {
            this.jqc().btd(pdfGridEndPageLayoutEventArgs);
        }
        return pdfGridEndPageLayoutEventArgs;
    }

    /// <summary>
    /// Compares the format property by property with a freshly made PdfStringFormat; the first
    /// difference returns false.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment == defaultFormat.Alignment)
        {
            if (format.LineAlignment == defaultFormat.LineAlignment)
            {
                if (format.SubSuperScript == defaultFormat.SubSuperScript)
                {
                    if (format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces)
                    {
                        if (format.FirstLineIndent == defaultFormat.FirstLineIndent)
                        {
                            if (format.ParagraphIndent == defaultFormat.ParagraphIndent)
                            {
                                if (format.ClipPath == defaultFormat.ClipPath)
                                {
                                    if (format.RightToLeft == defaultFormat.RightToLeft)
                                    {
                                        if (format.CharacterSpacing == defaultFormat.CharacterSpacing)
                                        {
                                            if (format.WordSpacing == defaultFormat.WordSpacing)
                                            {
                                                if (format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor)
                                                {
                                                    if (format.LineLimit == defaultFormat.LineLimit)
                                                    {
                                                        if (format.LineSpacing == defaultFormat.LineSpacing)
                                                        {
                                                            if (format.NoClip == defaultFormat.NoClip)
                                                            {
                                                                return format.WordWrap == defaultFormat.WordWrap;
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
        }
        return false;
    }

    /// <summary>
    /// Greedily groups columns into ranges no wider than the cursor width. With a width of 300 and
    /// columns of 100, 150, 120 and 90, column 2 pushes the total to 370, so {0, 1} is closed. The
    /// remaining columns form the final range {2, 3}.
    /// </summary>
    private void DetermineColumnDrawRanges()
    {
        int startColumn = 0;
        int endColumn = 0;
        float totalWidth = 0f;
        float width = this.amxj.Width;
        for (int i = 0; i < this.Grid.Columns.Count; i++)
        {
            totalWidth += this.Grid.Columns[i].Width;
            if (totalWidth > width)
            {
                float subWidth = 0f;
                for (int j = startColumn; j <= i; j++)
                {
                    subWidth += this.Grid.Columns[j].Width;
                    // Columns are added to the range until the next one would exceed the width;
                    // endColumn keeps the last column that fit.
                    if (subWidth > width)
                    {
                        break;
                    }
                    endColumn = j;
                }
                this.amxk.Add(new int[]
                {
                    startColumn,
                    endColumn
                });
                startColumn = endColumn + 1;
                totalWidth = 0f;
            }
        }
        // The closing range always runs from the last start to the final column, so every column
        // is drawn once.
        this.amxk.Add(new int[]
        {
            startColumn,
            this.Grid.Columns.Count - 1
        });
    }

    /// <summary>
    /// Reuses the page after the current one in the section when there is one; otherwise a new page
    /// is appended.
    /// </summary>
    public PdfNewPage CreateNextPage(PdfTextLayout format)
    {
        PdfSection section = this.amxh.Section;
        PdfNewPage pdfNewPage = null;
        int num = section.dih(this.amxh);
        if (num != section.Count - 1)
        {
            pdfNewPage = section[num + 1];
        }
        else
        {
            pdfNewPage = section.Add();
        }
        this.amxi = ((pdfNewPage != null) ? pdfNewPage.GetClientSize() : this.amxg.ClientSize);
        this.amxg = pdfNewPage.Canvas;
        // The cursor is reset to the new page's origin and client size; a non-empty PaginateBounds
        // then overrides X, Y and height but keeps the page width.
        this.amxj = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            this.amxj.X = format.PaginateBounds.X;
            this.amxj.Y = format.PaginateBounds.Y;
            this.amxj.Height = format.PaginateBounds.Size.Height;
        }
        return pdfNewPage;
    }

    /// <summary>
    /// A null format stays null, a grid format is returned as it is, and any other text layout is
    /// wrapped in a new grid format.
    /// </summary>
    private PdfGridLayoutFormat ConvertToGridLayoutFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
        if (format != null)
        {
            if (pdfGridLayoutFormat == null)
            {
                pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
            }
        }
        return pdfGridLayoutFormat;
    }

    /// <summary>
    /// The result spans the cursor width and the distance from the start Y to the cursor Y:
    /// starting at 50 and ending at 430 gives 380.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        SizeF size = new SizeF(this.amxj.Width, this.amxj.Y - this.amxo.Y);
        RectangleF totalBounds = new RectangleF(this.amxo, size);
        return new PdfGridLayoutResult(this.amxh, totalBounds);
    }

    internal partial class RowState
    {
        /// <summary>
        /// False tells LayoutOnPage to retry the row on a new page or move it there.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return this.amxt;
            }
            set
            {
                this.amxt = value;
            }
        }

        /// <summary>
        /// Set by the drawing methods from the cursor position when the row is drawn.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return this.amxu;
            }
            set
            {
                this.amxu = value;
            }
        }

        public RowState()
        {
            this.amxu = default(RectangleF);
        }
    }
}
