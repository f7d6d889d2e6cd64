/*
 * Lays out a PdfGrid on a canvas or across the pages of a PDF section. Layout stores the canvas in
 * akbf and calls jjc. DoLayout then fills the shared state: page akbg, canvas akbf, client size
 * akbh, working rectangle akbi (whose Y is the drawing cursor), origin akbn, and the column ranges
 * in akbj. LayoutOnPage walks each column range, drawing headers and rows through DrawRow. DrawRow
 * either draws the row with DrawRowWithBreak or DrawRowCells, or reports it unfinished, and
 * unfinished rows move on through GetLayoutPage. Begin and end page events are raised around this
 * work, and NextPage overflow finally reorders the pages with ReorderPages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Grid;

internal partial class GridLayouter : LayouterBase
{
    /// <summary>
    /// Casts the result of jiz with `as`, so this is null when that object is not a PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            return this.jiz() as PdfGrid;
        }
    }
    /// <summary>
    /// akbj holds column ranges as two-element arrays of inclusive first and last column indices;
    /// DoLayout appends to it.
    /// </summary>
    internal GridLayouter(PdfGrid grid)
        : base(grid)
    {
        akbj = new List<int[]>();
    }
    /// <summary>
    /// A zero size gives Bounds.Width 0, so DoLayout keeps the canvas client width for the layout.
    /// </summary>
    public void Layout(PdfCanvas canvas, PointF location)
    {
        Layout(canvas, new RectangleF(location, SizeF.Empty));
    }
    public void Layout(PdfCanvas canvas, RectangleF layoutRectangle)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("page");
        }
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = layoutRectangle;
        // DoLayout falls back to this canvas whenever the layout params carry no page.
        akbf = canvas;
        this.jjc(param);
    }

    /// <summary>
    /// Example: Bounds at (10,20) with width 0 on a canvas whose client size is 500x700 gives akbi
    /// = (10,20,500,700); with Bounds width 300 the width becomes 300.
    /// </summary>
    protected override PdfLayoutResult DoLayout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        this.GetFormat(param.Format);
        akbg = param.Page;
        // Order matters: akbh is read from the page, if one is given, before akbf is replaced by
        // that page's canvas, and akbi below then uses the replaced canvas's client size.
        this.akbh = (akbg == null) ? akbf.ClientSize : akbg.GetClientSize();
        akbf = (akbg == null) ? akbf : akbg.Canvas;
        this.akbi = new RectangleF(param.Bounds.Location, akbf.ClientSize);

        this.akbi.Width = (param.Bounds.Width > 0) ? param.Bounds.Width : this.akbi.Width;
        // akbn is the origin GetLayoutResult measures from; the result height is akbi.Y minus
        // akbn.Y.
        this.akbn = param.Bounds.Location;

        // Without horizontal overflow all columns form one range [0, Count-1]; with zero columns
        // that range is [0,-1], so the column loops draw nothing.
        if (!Grid.Style.AllowHorizontalOverflow)
        {
            Grid.fvr(this.akbi);
            this.akbj.Add(new int[2] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            Grid.fvx();
            this.DetermineColumnRanges();
        }

        return this.LayoutOnPage(param);
    }

    /// <summary>
    /// pageSectionPair maps each page a row first lands on to the column range drawn there, and
    /// ReorderPages uses it afterwards.
    /// </summary>
    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
        PdfGridLayoutResult result = null;
        Dictionary<PdfPageBase, int[]> pageSectionPair = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] columns in akbj)
        {
            this.akbk = columns[0];
            this.akbl = columns[1];
            // A cancel from the begin event ends the whole layout, and the result is built
            // straight from akbi.
            if (RaiseBeforePageLayout(akbg, ref akbi, ref this.akbm))
            {
                result = new PdfGridLayoutResult(akbg, akbi);
                break;
            }

            foreach (PdfGridRow header in Grid.Headers)
            {
                this.DrawRow(header);
            }

            // rowIndex is incremented before use, so it counts rows from 1 and equals rowCount on
            // the last row.
            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float startY = akbi.Y;
                // Only the first column range to reach a page is recorded; later ranges on the
                // same page leave the entry alone.
                if (akbg != null && !pageSectionPair.ContainsKey(akbg))
                {
                    pageSectionPair.Add(akbg, columns);
                }

                RowLayoutState rowState = DrawRow(row);
                // The cursor stays put when DrawRow returns unfinished without drawing because the
                // row does not fit below akbi.Y; that case is handled after the loop below.
                bool isSamePosition = startY == akbi.Y;

                // Continuation only runs when the params name a page, so canvas-only layout never
                // pages an unfinished row.
                while (!rowState.Finished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // For a child grid inside a parent cell that has moved off the original page,
                    // each cell of the row is drawn through fwx on the current canvas, using the
                    // height of the page result. Widths take the larger of cell and column width,
                    // and i skips the columns a cell spans.
                    if (param.Page != akbg && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.fwx(ref akbf, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            i += cell.ColumnSpan - 1;
                        }
                    }

                    pdfGridEndPageLayoutEventArgs = RaisePageLayouted(pageResult);
                    // Stops if a handler cancels, or if the row was never placed, which the block
                    // below then retries on a fresh page.
                    if (pdfGridEndPageLayoutEventArgs.Cancel || isSamePosition)
                    {
                        break;
                    }

                    // With cross-page rows the loop moves to the next page and redraws until the
                    // row finishes. Otherwise a new page is taken only when more rows follow, and
                    // the loop is left without redrawing this row.
                    if (Grid.AllowCrossPages)
                    {
                        akbg = GetLayoutPage(format);
                        rowState = DrawRow(row);
                    }
                    else
                    {
                        if (rowIndex < rowCount)
                        {
                            akbg = GetLayoutPage(format);
                        }
                        break;
                    }
                }

                // An unplaced row in paged, non-OnePage layout moves to a new page. akbn.X keeps
                // the old akbi.X, which is then added to the new one: old X 40 and new
                // PaginateBounds X 0 give 40. The cancel result of the begin event is not used
                // here, and headers repeat only when RepeatHeader is set.
                if (!rowState.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage && isSamePosition)
                {
                    akbn.X = akbi.X;
                    akbg = GetLayoutPage(format);
                    this.RaiseBeforePageLayout(akbg, ref akbi, ref this.akbm);
                    akbn.Y = akbi.Y;
                    akbi.X += akbn.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow hr in Grid.Headers)
                        {
                            this.DrawRow(hr);
                        }
                    }

                    this.DrawRow(row);
                }

                // After a nested grid the cursor jumps to that grid's page and bottom edge. If
                // that page differs from the starting page, the row's cells are drawn on each page
                // after param.Page through the nested grid's page, using indices from section.cyg.
                // The last page uses the nested grid's bottom as height and earlier pages use
                // akbi.Height.
                if (row.NestedGridLayoutResult != null)
                {
                    akbg = row.NestedGridLayoutResult.Page;
                    akbf = akbg.Canvas;
                    akbn = row.NestedGridLayoutResult.Bounds.Location;
                    akbi.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    if (param.Page != akbg)
                    {
                        PdfSection section = akbg.Section;
                        int index = section.cyg(param.Page) + 1;
                        int end = section.cyg(akbg);

                        for (int i = index; i < end + 1; i++)
                        {
                            PdfCanvas canvas = section[i].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = (i == end) ? row.NestedGridLayoutResult.Bounds.Bottom : akbi.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location.X += param.Bounds.X;
                            }

                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.fwx(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Every column range but the last starts the next range on a new page; IndexOf
            // compares array references.
            if (akbj.IndexOf(columns) < akbj.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
            {
                akbg = GetLayoutPage(format);
            }
        }

        result = GetLayoutResult();

        // Page reordering applies only when horizontal overflow sends the extra columns to
        // following pages.
        if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.ReorderPages(pageSectionPair);
        }

        RaisePageLayouted(result);
        return result;
    }
    /// <summary>
    /// Removes every recorded page from the document, clearing its Section, then adds the pages
    /// back in strided order. Example: four pages and two column ranges give a step of 2; i=0 adds
    /// pages 0 and 2, i=1 adds 1 and 3, and later passes find them present, giving the order
    /// 0,2,1,3. Only PdfNewPage instances are added back.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pageSectionPair)
    {
        PdfDocumentBase document = akbg.Document;
        List<PdfPageBase> templatePagesType = new List<PdfPageBase>();
        foreach (PdfPageBase key in pageSectionPair.Keys)
        {
            key.Section = null;
            templatePagesType.Add(key);
            document.Pages.Remove(key);
        }
        for (int i = 0; i < pageSectionPair.Count; i++)
        {
            // Integer division; Math.Max keeps the step at least 1, as when one page meets three
            // ranges (1/3 = 0).
            int step = Math.Max(1, pageSectionPair.Count / akbj.Count);
            for (int j = i; j < pageSectionPair.Count; j += step)
            {
                PdfPageBase page = templatePagesType[j];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// For a row with merged rows, the heights of the rows covered by the largest RowSpan are
    /// summed. If they exceed akbi.Height, each merged cell is split where the page bottom falls.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState result = new RowLayoutState();
        float height = 0;
        if (row.RowSpanExists)
        {
            int mergedCellRowCount = 0;
            int rowIndex = this.Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                mergedCellRowCount = Math.Max(mergedCellRowCount, cell.RowSpan);
            }

            for (int i = rowIndex; i < rowIndex + mergedCellRowCount; i++)
            {
                height += Grid.Rows[i].Height;
            }

            // Example: rows 20 high, span 3, akbi.Y 650, page height 700. The sums are 670 and
            // 690, then 710 overflows at the third row, so mergedRowCount is 2. The first cell
            // keeps span 2, and the third row's cell gets span 1 with the value, format and style
            // copied and is marked as a merge start.
            if (height > akbi.Height)
            {
                height = 0;
                foreach (PdfGridCell cell in row.Cells)
                {
                    mergedCellRowCount = cell.RowSpan;
                    for (int mergedRowStart = rowIndex; mergedRowStart < rowIndex + mergedCellRowCount; mergedRowStart++)
                    {
                        height += Grid.Rows[mergedRowStart].Height;
                        if (akbi.Y + height > akbh.Height)
                        {
                            height -= Grid.Rows[mergedRowStart].Height;
                            for (int i = 0; i < Grid.Rows[rowIndex].Cells.Count; i++)
                            {
                                if (Grid.Rows[rowIndex].Cells[i].RowSpan != mergedCellRowCount)
                                {
                                    continue;
                                }

                                int mergedRowCount = mergedRowStart - rowIndex;

                                // A split right at the first row keeps a span of 1 instead of 0.
                                Grid.Rows[rowIndex].Cells[i].RowSpan = (mergedRowCount == 0) ? 1 : mergedRowCount;

                                Grid.Rows[mergedRowStart].Cells[i].RowSpan = mergedCellRowCount - mergedRowCount;

                                Grid.Rows[mergedRowStart].Cells[i].StringFormat = Grid.Rows[rowIndex].Cells[i].StringFormat;
                                Grid.Rows[mergedRowStart].Cells[i].Style = Grid.Rows[rowIndex].Cells[i].Style;
                                Grid.Rows[mergedRowStart].Cells[i].ColumnSpan = Grid.Rows[rowIndex].Cells[i].ColumnSpan;
                                Grid.Rows[mergedRowStart].Cells[i].Value = Grid.Rows[rowIndex].Cells[i].Value;

                                Grid.Rows[mergedRowStart - 1].RowSpanExists = false;

                                Grid.Rows[mergedRowStart].Cells[i].IsRowMergeContinue = false;
                                Grid.Rows[mergedRowStart].Cells[i].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }

                    height = 0;
                }
            }
        }

        // A positive RowBreakHeight is the part of a row left over from an earlier break, and it
        // is drawn in place of the full height.
        float rowHeight = (row.RowBreakHeight > 0) ? row.RowBreakHeight : row.Height;

        // A row taller than the whole page is drawn with breaks when cross-page rows are allowed;
        // otherwise it is drawn clipped and reported unfinished.
        if (rowHeight > akbh.Height)
        {
            if (Grid.AllowCrossPages)
            {
                result.Finished = true;
                DrawRowWithBreak(ref result, row, rowHeight);
            }
            else
            {
                result.Finished = false;
                DrawRowCells(ref result, row, rowHeight);
            }
            return result;
        }

        // The row does not fit below the cursor: nothing is drawn and akbi.Y is unchanged. height
        // is 0 without row spans, so the second test only matters for merged rows.
        if (akbi.Y + rowHeight > akbh.Height || akbi.Y + height > akbh.Height)
        {
            result.Finished = false;
            return result;
        }

        result.Finished = true;
        DrawRowCells(ref result, row, rowHeight);

        return result;
    }
    /// <summary>
    /// akbo is the full page height when continuing an already broken row, else 0. RowBreakHeight
    /// becomes the overflow: cursor 100, height 900 and page 700 give 300.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = akbi.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        akbo = (row.RowBreakHeight > 0) ? akbh.Height : 0;
        row.RowBreakHeight = akbi.Y + height - akbh.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fxm();
            // A cell whose fxm equals the row height resets the break height to 0 when it holds a
            // nested grid; otherwise the break height is kept.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0;
                }
                else
                {
                    row.RowBreakHeight = akbi.Y + height - akbh.Height;
                }
            }
        }

        for (int i = akbk; i <= akbl; i++)
        {
            bool usenestedGridLayout = false;
            // A cell spanning past the last column of the range with a span above 1 is drawn with
            // the nested-layout flag, and its spanned cells are not marked as merge continuations.
            if (row.Cells[i].ColumnSpan + i > akbl + 1)
            {
                usenestedGridLayout = row.Cells[i].ColumnSpan > 1;
            }
            if (!usenestedGridLayout)
            {
                for (int merged = 1; merged < row.Cells[i].ColumnSpan; merged++)
                {
                    row.Cells[i + merged].IsCellMergeContinue = true;
                }
            }
            SizeF clientSize = new SizeF(Grid.Columns[i].Width, (akbo > 0) ? akbo : akbh.Height);

            // The column's format is copied to the cell only when the column has a non-default
            // format and the cell still has the default one.
            if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }

            PdfStringLayoutResult layoutResult = row.Cells[i].fwy(akbf, new RectangleF(location, clientSize), usenestedGridLayout);

            // While the row still overflows, the cell is marked unfinished and its leftover text
            // is stored, never null, for the next page.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
            }

            // Finished starts true and stays true only while every drawn cell reports
            // FinishedDrawingCell.
            state.Finished = state.Finished ? row.Cells[i].FinishedDrawingCell : state.Finished;
            location.X += Grid.Columns[i].Width;
        }

        akbi.Y += (akbo > 0) ? akbo : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }
    /// <summary>
    /// Draws the cells of the current column range side by side at the cursor, then moves the
    /// cursor down by the final height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = akbi.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // The height grows to fit cells still holding text carried over from a previous page.
        height = this.GetRowHeight(row, height);
        int startIndex = akbk;

        while (startIndex <= akbl)
        {
            bool isNestedRow = (startIndex > akbl + 1) && row.Cells[startIndex].ColumnSpan > 1;
            if (!isNestedRow)
            {
                for (int mergedCellCount = 1; mergedCellCount < row.Cells[startIndex].ColumnSpan; mergedCellCount++)
                {
                    row.Cells[startIndex + mergedCellCount].IsCellMergeContinue = true;
                }
            }

            SizeF clientSize = new SizeF(Grid.Columns[startIndex].Width, height);

            if (!IsDefaultFormat(Grid.Columns[startIndex].Format) && IsDefaultFormat(row.Cells[startIndex].StringFormat))
            {
                row.Cells[startIndex].StringFormat = Grid.Columns[startIndex].Format;
            }

            // With horizontal overflow, a cell spanning beyond the current range records akbl as
            // RowOverflowIndex. After drawing, the cch of the layout result moves into the cell
            // just past that index, with the source format and style, so the next range carries it
            // on.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[startIndex].ColumnSpan > akbl && akbl < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = akbl;
            }

            PdfStringLayoutResult gridResult = row.Cells[startIndex].fwy(akbf, new RectangleF(location, clientSize), isNestedRow);

            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[startIndex].ColumnSpan > akbl
                && gridResult != null && gridResult.cch != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = gridResult.cch;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[startIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[startIndex].Style;
            }

            location.X += Grid.Columns[startIndex].Width;
            startIndex++;
        }

        akbi.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }
    /// <summary>
    /// Example: height 20 and one cell in the range with carried-over text whose fxm is 35 give 35;
    /// cells without carried-over text are ignored.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float result = 0;
        for (int i = akbk; i <= akbl; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                result = Math.Max(result, row.Cells[i].fxm());
            }
        }

        return Math.Max(height, result);
    }
    /// <summary>
    /// Raised only when RaiseBeginPageLayout is set. Handlers may change the bounds and start row
    /// through the refs, and the return value is their Cancel; otherwise it returns false and the
    /// refs are unchanged.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF layoutRectangle, ref int startRowIndex)
    {
        bool flag = false;
        if (this.jiz().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(layoutRectangle, page, startRowIndex);
            this.jiz().bja(pdfGridBeginPageLayoutEventArgs);
            flag = pdfGridBeginPageLayoutEventArgs.Cancel;
            layoutRectangle = pdfGridBeginPageLayoutEventArgs.Bounds;
            startRowIndex = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
        }
        return flag;
    }
    /// <summary>
    /// The args object is always returned, so callers can test Cancel whether or not the event was
    /// raised.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
        if (this.jiz().RaiseEndPageLayout)
        {
            this.jiz().bja(pdfGridEndPageLayoutEventArgs);
        }
        return pdfGridEndPageLayoutEventArgs;
    }
    /// <summary>
    /// A format counts as default only when all fifteen compared properties match a freshly
    /// constructed PdfStringFormat; a null format throws.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat pdfStringFormat = new PdfStringFormat();
        return format.Alignment == pdfStringFormat.Alignment
            && format.CharacterSpacing == pdfStringFormat.CharacterSpacing
            && format.ClipPath == pdfStringFormat.ClipPath
            && format.FirstLineIndent == pdfStringFormat.FirstLineIndent
            && format.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor
            && format.LineAlignment == pdfStringFormat.LineAlignment
            && format.LineLimit == pdfStringFormat.LineLimit
            && format.LineSpacing == pdfStringFormat.LineSpacing
            && format.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces
            && format.NoClip == pdfStringFormat.NoClip
            && format.ParagraphIndent == pdfStringFormat.ParagraphIndent
            && format.RightToLeft == pdfStringFormat.RightToLeft
            && format.SubSuperScript == pdfStringFormat.SubSuperScript
            && format.WordSpacing == pdfStringFormat.WordSpacing
            && format.WordWrap == pdfStringFormat.WordWrap;
    }
    /// <summary>
    /// Example: width 300 and columns 100,150,120,80. The total passes 300 at column 2, the inner
    /// scan fits columns 0 and 1, and [0,1] is added. Column 3 alone then totals 80, and the final
    /// add gives [2,3]. The final range is added unconditionally.
    /// </summary>
    private void DetermineColumnRanges()
    {
        int startColumn = 0;
        int endColumn = 0;
        float totalWidth = 0f;
        float width = this.akbi.Width;
        for (int columnIndex = 0; columnIndex < this.Grid.Columns.Count; columnIndex++)
        {
            totalWidth += this.Grid.Columns[columnIndex].Width;
            if (totalWidth > width)
            {
                float sectionWidth = 0f;
                for (int i = startColumn; i <= columnIndex; i++)
                {
                    sectionWidth += this.Grid.Columns[i].Width;
                    if (sectionWidth > width)
                    {
                        break;
                    }
                    endColumn = i;
                }
                this.akbj.Add(new int[]
                {
                    startColumn,
                    endColumn
                });
                startColumn = endColumn + 1;
                totalWidth = 0f;
            }
        }
        this.akbj.Add(new int[]
        {
            startColumn,
            this.Grid.Columns.Count - 1
        });
    }
    /// <summary>
    /// Uses the next existing page in the section, or adds one at the end. akbh, akbf and akbi are
    /// reset to that page's full client area, and a non-empty PaginateBounds overrides X, Y and
    /// Height but not Width.
    /// </summary>
    public PdfNewPage GetLayoutPage(PdfTextLayout layout)
    {
        PdfSection section = akbg.Section;
        PdfNewPage result = null;
        int num = section.cyg(akbg);
        if (num != section.Count - 1)
        {
            result = section[num + 1];
        }
        else
        {
            result = section.Add();
        }
        this.akbh = (result == null) ? akbf.ClientSize : result.GetClientSize();
        akbf = result.Canvas;
        this.akbi = new RectangleF(PointF.Empty, result.GetClientSize());
        if (layout.PaginateBounds != RectangleF.Empty)
        {
            this.akbi.X = layout.PaginateBounds.X;
            this.akbi.Y = layout.PaginateBounds.Y;
            this.akbi.Height = layout.PaginateBounds.Size.Height;
        }
        return result;
    }

    /// <summary>
    /// A PdfGridLayoutFormat passes through, any other PdfTextLayout is wrapped, and null stays
    /// null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout textLayout)
    {
        PdfGridLayoutFormat pdfGridLayoutFormat = textLayout as PdfGridLayoutFormat;
        if (textLayout != null && pdfGridLayoutFormat == null)
        {
            pdfGridLayoutFormat = new PdfGridLayoutFormat(textLayout);
        }
        return pdfGridLayoutFormat;
    }
    /// <summary>
    /// Example: akbn.Y 20 and cursor akbi.Y 220 give a result 200 high, with akbi's width, on the
    /// current page.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(this.akbn, new SizeF(this.akbi.Width, this.akbi.Y - this.akbn.Y));
        return new PdfGridLayoutResult(this.akbg, bounds);
    }
    internal partial class RowLayoutState
    {
        public bool Finished
        {
            get
            {
                return this.akbs;
            }
            set
            {
                this.akbs = value;
            }
        }

        public RectangleF Bounds
        {
            get
            {
                return this.akbt;
            }
            set
            {
                this.akbt = value;
            }
        }
    }

}
