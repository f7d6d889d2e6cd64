/*
 * Lays out a PdfGrid on PDF canvases and pages row by row, splitting rows, row spans and column
 * ranges across pages. LayoutAtPoint and LayoutInBounds store the canvas and pass the parameters
 * to jcd; Layout then fills ajcx with column ranges and hands off to LayoutOnPage. LayoutOnPage
 * draws the headers and rows of each range through DrawRow, which chooses between DrawRowWithBreak
 * and DrawRowWithoutBreak, and calls GetNextPage when a row does not fit. The fields act as a
 * shared cursor that every method reads and moves: ajcu and ajct hold the current page and canvas,
 * ajcv its client size, ajcw the remaining area whose Y grows as rows are drawn, and ajcy and ajcz
 * the first and last column of the current range. When horizontal overflow is set to NextPage,
 * ReorderPages reorders the finished pages at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class PdfGridLayouter : GridLayouterBase
{
    /// <summary>
    /// Returned by DrawRow. AllCellsFinished is false when the row was not drawn or is still
    /// unfinished, and the caller then moves to another page. Bounds starts at the row's top-left
    /// point.
    /// </summary>
    internal class RowLayoutState
    {
        private bool allCellsFinished;
        private RectangleF bounds;

        public bool AllCellsFinished
        {
            get
            {
                return allCellsFinished;
            }
            set
            {
                allCellsFinished = value;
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

    /// <summary>
    /// Casts the grid returned by jca() to PdfGrid. It gives null if that object is not a PdfGrid.
    /// </summary>
    internal PdfGrid CurrentGrid
    {
        get
        {
            return jca() as PdfGrid;
        }
    }

    /// <summary>
    /// ajcx holds the inclusive [first, last] column index pairs, and each pair is laid out as its
    /// own pass in LayoutOnPage.
    /// </summary>
    internal PdfGridLayouter(PdfGrid grid)
        : base(grid)
    {
        ajcx = new List<int[]>();
    }

    public void LayoutAtPoint(PdfCanvas graphics, PointF location)
    {
        // A zero size makes Layout use the canvas client width, because only a positive width
        // overrides it.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(graphics, bounds);
    }

    public void LayoutInBounds(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException("@section");
        }
        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = bounds;
        // The canvas is stored before jcd runs, because Layout falls back to ajct for the size and
        // canvas when the parameters carry no page.
        ajct = graphics;
        jcd(pdfLayoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("params");
        }
        // Only checks the format here; LayoutOnPage calls GetFormat again and keeps the result.
        GetFormat(param.Format);
        ajcu = param.Page;
        // If a page is given, its client size and canvas replace the stored canvas. Otherwise the
        // canvas passed to LayoutInBounds is used.
        ajcv = ((ajcu != null) ? ajcu.GetClientSize() : ajct.ClientSize);
        ajct = ((ajcu != null) ? ajcu.Canvas : ajct);
        ajcw = new RectangleF(param.Bounds.Location, ajct.ClientSize);
        // A non-positive width keeps the full client width. For example, bounds width 0 gives the
        // canvas width, and width 300 gives 300.
        ajcw.Width = ((!(param.Bounds.Width > 0f)) ? ajcw.Width : param.Bounds.Width);
        // ajdb keeps the starting point, so GetLayoutResult can measure how much height has been
        // used since the start.
        ajdb = param.Bounds.Location;
        // Without horizontal overflow there is one range covering every column, from 0 to Count -
        // 1.
        if (!CurrentGrid.Style.AllowHorizontalOverflow)
        {
            CurrentGrid.fpp(ajcw);
            ajcx.Add(new int[2]
            {
                0,
                CurrentGrid.Columns.Count - 1
            });
        }
        else
        {
            CurrentGrid.fpv();
            DetermineColumnRanges();
        }
        return LayoutOnPage(param);
    }

    private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
    {
        PdfGridLayoutFormat pdfGridLayoutFormat = GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
        PdfGridLayoutResult pdfGridLayoutResult = null;
        // Maps each page to the column range first drawn on it. ReorderPages uses only the keys.
        Dictionary<PdfPageBase, int[]> dictionary = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] item in ajcx)
        {
            ajcy = item[0];
            ajcz = item[1];
            // A cancel from the begin-page handler stops this range and every later one. The
            // handler may also change ajcw and ajda.
            if (RaiseBeforePageLayout(ajcu, ref ajcw, ref ajda))
            {
                break;
            }
            // Headers are drawn at the top of each column range pass before the data rows.
            foreach (PdfGridRow header in CurrentGrid.Headers)
            {
                DrawRow(header);
            }
            int num = 0;
            int count = CurrentGrid.Rows.Count;
            foreach (PdfGridRow row in CurrentGrid.Rows)
            {
                num++;
                // The Y before drawing is saved. If it has not moved after DrawRow, the row was
                // not drawn at all because it did not fit below the current position.
                float num2 = ajcw.Y;
                if (ajcu != null && !dictionary.ContainsKey(ajcu))
                {
                    dictionary.Add(ajcu, item);
                }
                RowLayoutState rowState = DrawRow(row);
                bool rowSkipped = num2 == ajcw.Y;
                // Retries happen only when laying out onto a page. With a bare canvas, an
                // unfinished row is left as it is.
                while (!rowState.AllCellsFinished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // A child grid that has moved onto another page calls fqr on each cell of the
                    // parent row, in a band at the paginate bounds offset by the parent X, with
                    // the height of the result so far.
                    if (param.Page != ajcu && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF paginateBounds = pdfGridLayoutFormat.PaginateBounds;
                        RectangleF bounds = new RectangleF(paginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        bounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell pdfGridCell = row.Cells[i];
                            float num4 = Math.Max(pdfGridCell.Width, row.Grid.Columns[i].Width);
                            SizeF size = new SizeF(num4, bounds.Height);
                            pdfGridCell.fqr(ref ajct, new RectangleF(bounds.Location, size));
                            bounds.X += num4;
                            // Skips the columns covered by a column span, so the next cell starts
                            // after the merged block.
                            i += pdfGridCell.ColumnSpan - 1;
                        }
                    }
                    pdfGridEndPageLayoutEventArgs = RaisePageLayouted(pageResult);
                    // A skipped row leaves this loop without a page change. The block below moves
                    // it to a fresh page.
                    if (pdfGridEndPageLayoutEventArgs.Cancel || rowSkipped)
                    {
                        break;
                    }
                    // When cross-page rows are not allowed, the unfinished row is not retried. A
                    // new page is fetched only if more rows follow; for example, on row 5 of 5
                    // there is no new page.
                    if (!CurrentGrid.AllowCrossPages)
                    {
                        if (num < count)
                        {
                            ajcu = GetNextPage(pdfGridLayoutFormat);
                        }
                        break;
                    }
                    ajcu = GetNextPage(pdfGridLayoutFormat);
                    // Redraws the same row on the new page. A row broken earlier continues from
                    // its RowBreakHeight.
                    rowState = DrawRow(row);
                }
                // Handles a row that did not fit at all. It moves to the next page, raises the
                // begin event again, repeats headers if asked, then draws the row. OnePage layout
                // never takes this path.
                if (!rowState.AllCellsFinished && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage && rowSkipped)
                {
                    ajdb.X = ajcw.X;
                    ajcu = GetNextPage(pdfGridLayoutFormat);
                    RaiseBeforePageLayout(ajcu, ref ajcw, ref ajda);
                    ajdb.Y = ajcw.Y;
                    // ajdb.X is set from the old ajcw.X and then added to the new page's X, which
                    // keeps the horizontal offset of the grid.
                    ajcw.X += ajdb.X;
                    if (CurrentGrid.RepeatHeader)
                    {
                        foreach (PdfGridRow header2 in CurrentGrid.Headers)
                        {
                            DrawRow(header2);
                        }
                    }
                    DrawRow(row);
                }
                // After a nested grid, layout continues on the page where that grid ended, just
                // below its bottom.
                if (row.NestedGridLayoutResult != null)
                {
                    ajcu = row.NestedGridLayoutResult.Page;
                    ajct = ajcu.Canvas;
                    ajdb = row.NestedGridLayoutResult.Bounds.Location;
                    ajcw.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    if (param.Page != ajcu)
                    {
                        PdfSection section = ajcu.Section;
                        // Covers every page after the starting page up to the nested grid's last
                        // page, calling fqr on the parent row's cells on each of them. The last
                        // page uses the nested bottom as its height, and the others use the full
                        // ajcw height.
                        int num9 = section.cyo(param.Page) + 1;
                        int pageIndex = section.cyo(ajcu);
                        for (int j = num9; j < pageIndex + 1; j++)
                        {
                            PdfCanvas canvas = section[j].Canvas;
                            RectangleF paginateBounds2 = pdfGridLayoutFormat.PaginateBounds;
                            PointF location2 = paginateBounds2.Location;
                            float height = (j == pageIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : ajcw.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                location2.X += param.Bounds.X;
                            }
                            for (int k = 0; k < row.Cells.Count; k++)
                            {
                                PdfGridCell pdfGridCell2 = row.Cells[k];
                                float num10 = Math.Max(pdfGridCell2.Width, row.Grid.Columns[k].Width);
                                pdfGridCell2.fqr(ref canvas, new RectangleF(location2, new SizeF(num10, height)));
                                location2.X += num10;
                                k += pdfGridCell2.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Each column range except the last starts the next range on a new page.
            if (ajcx.IndexOf(item) < ajcx.Count - 1 && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage)
            {
                ajcu = GetNextPage(pdfGridLayoutFormat);
            }
        }
        pdfGridLayoutResult = GetLayoutResult();
        // Only NextPage horizontal overflow needs page reordering. Other modes keep pages in the
        // order they were created.
        if (CurrentGrid.Style.AllowHorizontalOverflow && CurrentGrid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            ReorderPages(dictionary);
        }
        RaisePageLayouted(pdfGridLayoutResult);
        return pdfGridLayoutResult;
    }

    /// <summary>
    /// Takes every recorded page out of the document, then adds them back with a stride of pages
    /// per range. With 2 ranges and 4 pages in list order p0 p1 p2 p3, the step is 2. Pass i = 0
    /// adds p0 and p2, and pass i = 1 adds p1 and p3. Later passes skip pages already present.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pageRanges)
    {
        PdfDocumentBase document = ajcu.Document;
        List<PdfPageBase> list = new List<PdfPageBase>();
        foreach (PdfPageBase key in pageRanges.Keys)
        {
            // The section link is cleared before removal, so a re-added page belongs to no
            // section.
            key.Section = null;
            list.Add(key);
            document.Pages.Remove(key);
        }
        for (int i = 0; i < pageRanges.Count; i++)
        {
            int step = pageRanges.Count / ajcx.Count;
            for (int num = i; num < pageRanges.Count; num += step)
            {
                PdfPageBase pdfPageBase = list[num];
                // Only PdfNewPage instances are added back through atlh, and each page at most
                // once.
                if (document.Pages.IndexOf(pdfPageBase) == -1 && pdfPageBase is PdfNewPage)
                {
                    document.Pages.atlh(pdfPageBase as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Draws one row at ajcw and reports whether it finished. First it may split row spans that
    /// would cross the page bottom, then it picks how to draw by the row height.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState rowState = new RowLayoutState();
        float spanHeight = 0f;
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = CurrentGrid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            // spanHeight is the summed height of the rows covered by the largest RowSpan in this
            // row, starting at this row.
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
            {
                spanHeight += CurrentGrid.Rows[i].Height;
            }
            // A span taller than the area is split at the first covered row whose bottom passes
            // the page height. For example, with RowSpan 4 and overflow at the third covered row,
            // the first cell keeps 2 rows and the cell two rows down takes the other 2. If the
            // split is at the first row, the first cell keeps span 1.
            if (spanHeight > ajcw.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int cellSpan = cell.RowSpan;
                    for (int spanRow = rowIndex; spanRow < rowIndex + cellSpan; spanRow++)
                    {
                        spanHeight += CurrentGrid.Rows[spanRow].Height;
                        if (ajcw.Y + spanHeight > ajcv.Height)
                        {
                            for (int i = 0; i < CurrentGrid.Rows[rowIndex].Cells.Count; i++)
                            {
                                // Only cells with the same RowSpan as the cell being checked are
                                // split together.
                                if (CurrentGrid.Rows[rowIndex].Cells[i].RowSpan != cellSpan)
                                {
                                    continue;
                                }
                                int splitSpan = spanRow - rowIndex;
                                PdfGridCell firstCell = CurrentGrid.Rows[rowIndex].Cells[i];
                                firstCell.RowSpan = (splitSpan == 0) ? 1 : splitSpan;
                                CurrentGrid.Rows[spanRow].Cells[i].RowSpan = cellSpan - splitSpan;
                                // The continuing cell copies format, style, column span and value,
                                // and is marked as a merge start so it draws as its own cell on
                                // the next page.
                                CurrentGrid.Rows[spanRow].Cells[i].StringFormat = CurrentGrid.Rows[rowIndex].Cells[i].StringFormat;
                                CurrentGrid.Rows[spanRow].Cells[i].Style = CurrentGrid.Rows[rowIndex].Cells[i].Style;
                                CurrentGrid.Rows[spanRow].Cells[i].ColumnSpan = CurrentGrid.Rows[rowIndex].Cells[i].ColumnSpan;
                                CurrentGrid.Rows[spanRow].Cells[i].Value = CurrentGrid.Rows[rowIndex].Cells[i].Value;
                                CurrentGrid.Rows[spanRow - 1].RowSpanExists = false;
                                CurrentGrid.Rows[spanRow].Cells[i].IsRowMergeContinue = false;
                                CurrentGrid.Rows[spanRow].Cells[i].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    spanHeight = 0f;
                }
            }
        }
        // A positive RowBreakHeight is the part of a row left from an earlier break, and it
        // replaces the full row height.
        float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // A row taller than the whole page is either broken across pages or, when that is not
        // allowed, drawn at full height and reported unfinished.
        if (height > ajcv.Height)
        {
            if (CurrentGrid.AllowCrossPages)
            {
                rowState.AllCellsFinished = true;
                DrawRowWithBreak(ref rowState, row, height);
            }
            else
            {
                rowState.AllCellsFinished = false;
                DrawRowWithoutBreak(ref rowState, row, height);
            }
        }
        else if (ajcw.Y + height > ajcv.Height || ajcw.Y + spanHeight > ajcv.Height)
        {
            // The row fits on a page but not below the current Y. Nothing is drawn and ajcw.Y
            // stays the same, which LayoutOnPage reads as a skipped row.
            rowState.AllCellsFinished = false;
        }
        else
        {
            rowState.AllCellsFinished = true;
            DrawRowWithoutBreak(ref rowState, row, height);
        }
        return rowState;
    }

    /// <summary>
    /// Draws the part of a tall row that fits on this page and records the rest in RowBreakHeight.
    /// For example, Y 100, height 900 and page height 800 leave 200.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState rowState, PdfGridRow row, float height)
    {
        PointF location = ajcw.Location;
        rowState.Bounds = new RectangleF(location, SizeF.Empty);
        // ajdc is the page height when continuing an earlier break and 0 on the first part. It
        // sets both the drawn cell height and how far Y advances.
        ajdc = (row.RowBreakHeight > 0f) ? ajcv.Height : 0f;
        row.RowBreakHeight = ajcw.Y + height - ajcv.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.frg();
            if (cellHeight == height)
            {
                // A cell whose frg() equals the row height and holds a nested grid clears the
                // break height, so the row is not drawn again as a break.
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = ajcw.Y + height - ajcv.Height;
                }
            }
        }
        for (int columnIndex = ajcy; columnIndex <= ajcz; columnIndex++)
        {
            // isMerged is true only for a cell spanning more than one column past the current
            // range's last column. Otherwise the covered cells are marked as merge continuations.
            bool isMerged = (row.Cells[columnIndex].ColumnSpan + columnIndex <= ajcz + 1) ? false : row.Cells[columnIndex].ColumnSpan > 1;
            if (!isMerged)
            {
                for (int num2 = 1; num2 < row.Cells[columnIndex].ColumnSpan; num2++)
                {
                    row.Cells[columnIndex + num2].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(CurrentGrid.Columns[columnIndex].Width, (ajdc > 0d) ? ajdc : ajcv.Height);
            // The column's format is used only when the column sets a non-default one and the cell
            // still has the default.
            if (!IsDefaultFormat(CurrentGrid.Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat))
            {
                row.Cells[columnIndex].StringFormat = CurrentGrid.Columns[columnIndex].Format;
            }
            PdfStringLayoutResult pdfStringLayoutResult = row.Cells[columnIndex].fqs(ajct, new RectangleF(location, size), isMerged);
            // While part of the row is left, each drawn cell is marked unfinished and keeps its
            // text remainder. A null remainder becomes an empty string.
            if (row.RowBreakHeight > 0d && pdfStringLayoutResult != null)
            {
                row.Cells[columnIndex].FinishedDrawingCell = false;
                row.Cells[columnIndex].RemainingString = ((pdfStringLayoutResult.Remainder == null) ? string.Empty : pdfStringLayoutResult.Remainder);
            }
            // AllCellsFinished is the AND of every cell's FinishedDrawingCell. It starts true, so
            // one unfinished cell makes it false.
            rowState.AllCellsFinished = ((!rowState.AllCellsFinished) ? rowState.AllCellsFinished : row.Cells[columnIndex].FinishedDrawingCell);
            location.X += CurrentGrid.Columns[columnIndex].Width;
        }
        ajcw.Y += ((ajdc > 0d) ? ajdc : height);
        RectangleF bounds = rowState.Bounds;
        // The size holds the final X and the row's top Y, not a width and height.
        rowState.Bounds = new RectangleF(bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws a whole row at one height, raised to fit any leftover text, then moves Y down by that
    /// height.
    /// </summary>
    private void DrawRowWithoutBreak(ref RowLayoutState rowState, PdfGridRow row, float height)
    {
        PointF location = ajcw.Location;
        rowState.Bounds = new RectangleF(location, SizeF.Empty);
        height = GetRemainingHeight(row, height);
        for (int num = ajcy; num <= ajcz; num++)
        {
            bool isMerged = (num <= ajcz + 1) ? false : row.Cells[num].ColumnSpan > 1;
            if (!isMerged)
            {
                for (int num3 = 1; num3 < row.Cells[num].ColumnSpan; num3++)
                {
                    row.Cells[num + num3].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(CurrentGrid.Columns[num].Width, height);
            if (!IsDefaultFormat(CurrentGrid.Columns[num].Format) && IsDefaultFormat(row.Cells[num].StringFormat))
            {
                row.Cells[num].StringFormat = CurrentGrid.Columns[num].Format;
            }
            // With horizontal overflow, a cell whose column span is larger than ajcz, when this is
            // not the last column, records ajcz as the row's overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[num].ColumnSpan > ajcz && ajcz < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = ajcz;
            }
            PdfStringLayoutResult pdfStringLayoutResult = row.Cells[num].fqs(ajct, new RectangleF(location, size), isMerged);
            // The cck value of the layout result is moved into the cell after the overflow index,
            // with the same format and style, so the next column range draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[num].ColumnSpan > ajcz && pdfStringLayoutResult != null && pdfStringLayoutResult.cck != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = pdfStringLayoutResult.cck;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[num].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[num].Style;
            }
            location.X += CurrentGrid.Columns[num].Width;
        }
        ajcw.Y += height;
        RectangleF bounds = rowState.Bounds;
        rowState.Bounds = new RectangleF(bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the frg() of every cell in the current range that
    /// still has leftover text. If none have leftover text, the height is unchanged.
    /// </summary>
    private float GetRemainingHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int i = ajcy; i <= ajcz; i++)
        {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[i].frg());
            }
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Only raises the event if the grid asks for it. The handler may change the bounds and start
    /// row, and the return value is its Cancel flag.
    /// </summary>
    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool result = false;
        if (jca().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            jca().bhq(pdfGridBeginPageLayoutEventArgs);
            result = pdfGridBeginPageLayoutEventArgs.Cancel;
            bounds = pdfGridBeginPageLayoutEventArgs.Bounds;
            startRowIndex = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
        }
        return result;
    }

    /// <summary>
    /// The arguments are returned even when the event is not raised, so callers can always read
    /// Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
        if (jca().RaiseEndPageLayout)
        {
            jca().bhq(pdfGridEndPageLayoutEventArgs);
        }
        return pdfGridEndPageLayoutEventArgs;
    }

    /// <summary>
    /// Compares 15 properties with a newly built PdfStringFormat. Any difference counts as a custom
    /// format.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
        PdfStringFormat pdfStringFormat = new PdfStringFormat();
        if (format.Alignment != pdfStringFormat.Alignment)
        {
            return false;
        }
        if (format.ParagraphIndent != pdfStringFormat.ParagraphIndent)
        {
            return false;
        }
        if (format.MeasureTrailingSpaces != pdfStringFormat.MeasureTrailingSpaces)
        {
            return false;
        }
        if (format.FirstLineIndent != pdfStringFormat.FirstLineIndent)
        {
            return false;
        }
        if (format.SubSuperScript != pdfStringFormat.SubSuperScript)
        {
            return false;
        }
        if (format.ClipPath != pdfStringFormat.ClipPath)
        {
            return false;
        }
        if (format.RightToLeft != pdfStringFormat.RightToLeft)
        {
            return false;
        }
        if (format.HorizontalScalingFactor != pdfStringFormat.HorizontalScalingFactor)
        {
            return false;
        }
        if (format.WordSpacing != pdfStringFormat.WordSpacing)
        {
            return false;
        }
        if (format.NoClip != pdfStringFormat.NoClip)
        {
            return false;
        }
        if (format.LineAlignment != pdfStringFormat.LineAlignment)
        {
            return false;
        }
        if (format.CharacterSpacing != pdfStringFormat.CharacterSpacing)
        {
            return false;
        }
        if (format.LineLimit != pdfStringFormat.LineLimit)
        {
            return false;
        }
        if (format.LineSpacing != pdfStringFormat.LineSpacing)
        {
            return false;
        }
        return format.WordWrap == pdfStringFormat.WordWrap;
    }

    /// <summary>
    /// Splits the columns into ranges that fit the available width. With widths 100, 100, 100 and
    /// width 250, the sum passes 250 at column 2, which gives [0,1], and the final add gives [2,2].
    /// </summary>
    private void DetermineColumnRanges()
    {
        int num = 0;
        int num2 = 0;
        float num3 = 0f;
        float width = ajcw.Width;
        for (int num4 = 0; num4 < CurrentGrid.Columns.Count; num4++)
        {
            num3 += CurrentGrid.Columns[num4].Width;
            if (num3 > width)
            {
                float rangeWidth = 0f;
                // Extends the range while the running width still fits, so num2 ends on the last
                // column that fits.
                for (int num5 = num; num5 <= num4; num5++)
                {
                    rangeWidth += CurrentGrid.Columns[num5].Width;
                    if (rangeWidth > width)
                    {
                        break;
                    }
                    num2 = num5;
                }
                ajcx.Add(new int[2]
                {
                    num,
                    num2
                });
                num = num2 + 1;
                // The running sum restarts at zero for the next range.
                num3 = 0f;
            }
        }
        // Whatever columns remain form the last range, even if they do not reach the width.
        ajcx.Add(new int[2]
        {
            num,
            CurrentGrid.Columns.Count - 1
        });
    }

    /// <summary>
    /// Moves to the page after ajcu in its section, or to the page from cyt() when ajcu is last. It
    /// resets the size, canvas and area to the new page.
    /// </summary>
    public PdfNewPage GetNextPage(PdfTextLayout format)
    {
        PdfSection section = ajcu.Section;
        PdfNewPage pdfNewPage = null;
        int num = section.cyo(ajcu);
        if (num != section.Count - 1)
        {
            pdfNewPage = section[num + 1];
        }
        else
        {
            pdfNewPage = section.cyt();
        }
        ajcv = (pdfNewPage != null) ? pdfNewPage.GetClientSize() : ajct.ClientSize;
        ajct = pdfNewPage.Canvas;
        // The area starts at the page origin with the full client size. Paginate bounds, if set,
        // replace X, Y and height but not width.
        ajcw = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            RectangleF paginateBounds = format.PaginateBounds;
            ajcw.X = paginateBounds.X;
            ajcw.Y = paginateBounds.Y;
            ajcw.Height = paginateBounds.Size.Height;
        }
        return pdfNewPage;
    }

    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        // A grid format is returned as it is, any other format is wrapped in a new grid format,
        // and null stays null.
        return (format as PdfGridLayoutFormat) ?? ((format != null) ? new PdfGridLayoutFormat(format) : null);
    }

    private PdfGridLayoutResult GetLayoutResult()
    {
        // Height is the distance Y has moved since ajdb, and width is the current area width.
        RectangleF bounds = new RectangleF(ajdb, new SizeF(ajcw.Width, ajcw.Y - ajdb.Y));
        return new PdfGridLayoutResult(ajcu, bounds);
    }
}
