/*
 * Lays out a PdfGrid on a single canvas or across the pages of a section, row by row. LayoutAt and
 * LayoutInBounds set the canvas and pass bounds to jul, and Layout, the override, resolves the
 * page, client size and drawing rectangle. Layout then groups the columns into ranges in andf.
 * LayoutOnPages walks each range, draws the headers and rows through DrawRow, and adds pages
 * through AddNewPage when a row does not fit. The fields andb, andc, andd, ande and andj hold the
 * canvas, page, client size, drawing rectangle and grid origin, and the drawing methods share
 * them. A row is drawn at the current ande.Y, which then moves down, so the order of these calls
 * matters.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class GridLayouter : GridLayouterBase
{
    /// <summary>
    /// The base object is cast with as, so this is null when it is not a PdfGrid, and the members
    /// below use it without a check.
    /// </summary>
    internal PdfGrid Grid
    {
        get { return jui() as PdfGrid; }
    }

    internal GridLayouter(PdfGrid layouter) : base(layouter)
    {
        // Layout adds column ranges to andf and does not clear it.
        andf = new List<int[]>();
    }

    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        // With a zero width, Layout falls back to the canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException(nameof(canvas));
        // No page or format is set, so param.Page is null and the paging branches in LayoutOnPages
        // are skipped.
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        // This must be set before jul, because Layout falls back on andb when no page is given.
        andb = canvas;
        jul(layoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(nameof(param));
        GetFormat(param.Format);
        andc = param.Page;
        // The page size is read before andb is replaced on the next line, and the next line must
        // run before the line after it, which reads andb.ClientSize.
        andd = andc != null ? andc.GetClientSize() : andb.ClientSize;
        andb = andc != null ? andc.Canvas : andb;
        // For example, bounds at (10,20) with width 0 on a 500x700 canvas give (10,20,500,700),
        // and a bounds width of 300 gives width 300. The height stays the full client height, and
        // the fit checks compare ande.Y with andd.Height.
        ande = new RectangleF(param.Bounds.Location, andb.ClientSize);
        ande.Width = (param.Bounds.Width > 0) ? param.Bounds.Width : ande.Width;
        // GetLayoutResult measures the drawn height as ande.Y minus this origin.
        andj = param.Bounds.Location;
        // Without horizontal overflow there is one range covering all columns, and with it
        // GetColumnRecords splits the columns into ranges that fit the bounds width.
        if (!Grid.Style.AllowHorizontalOverflow)
        {
            Grid.fwo(ande);
            andf.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            Grid.fwu();
            GetColumnRecords();
        }
        PdfGridLayoutResult result = LayoutOnPages(param);
        return result;
    }

    private PdfGridLayoutResult LayoutOnPages(PdfLayoutParams param)
    {
        PdfGridLayoutFormat layoutFormat = GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs endArgs = null;
        // Keyed by page, so each page keeps only the first column range drawn on it. ReorderPages
        // uses it.
        Dictionary<PdfPageBase, int[]> needRecordPages = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] recordIndex in andf)
        {
            // andg and andh are the inclusive first and last columns that the row drawing methods
            // use.
            andg = recordIndex[0];
            andh = recordIndex[1];
            // A handler can cancel, which stops all remaining ranges, or can replace ande and andi
            // through the refs.
            if (RaiseBeginPageLayout(andc, ref ande, ref andi))
                break;
            foreach (PdfGridRow header in Grid.Headers)
                DrawRow(header);
            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                // If ande.Y has not moved after DrawRow, the row was not drawn on this page.
                float yTemp = ande.Y;
                if (andc != null && !needRecordPages.ContainsKey(andc))
                    needRecordPages.Add(andc, recordIndex);
                RowLayoutState breakState = DrawRow(row);
                bool notDrawn = yTemp == ande.Y;
                // DrawRow sets Overflows to true when the row was drawn and fits. While it is
                // false and pages can be added, each pass ends the current page and then stops or
                // redraws the row on a new page.
                while (!breakState.Overflows && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // When a child grid has moved to a later page, the row's cells are drawn again
                    // with fxs on that page, one column width at a time. endCol skips the columns
                    // a span covers: a cell with ColumnSpan 3 at index 0 moves on to index 3.
                    if (param.Page != andc && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF childBounds = new RectangleF(layoutFormat.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        childBounds.X = childBounds.X + param.Bounds.X;
                        for (int endCol = 0; endCol < row.Cells.Count; endCol++)
                        {
                            PdfGridCell cell = row.Cells[endCol];
                            float columnWidth = Math.Max(cell.Width, row.Grid.Columns[endCol].Width);
                            cell.fxs(ref andb, new RectangleF(childBounds.Location, new SizeF(columnWidth, childBounds.Height)));
                            childBounds.X += columnWidth;
                            endCol += cell.ColumnSpan - 1;
                        }
                    }
                    endArgs = RaiseEndPageLayout(pageResult);
                    // A row that was never drawn leaves the loop here, and the block below moves
                    // it whole.
                    if (endArgs.Cancel || notDrawn)
                        break;
                    // rowIndex counts from 1, so after the last row (5 of 5) no page is added. The
                    // row is not redrawn on the new page.
                    if (!Grid.AllowCrossPages)
                    {
                        if (rowIndex < rowCount)
                            andc = AddNewPage(layoutFormat);
                        break;
                    }
                    // The redraw continues from the RowBreakHeight that DrawRowWithBreak left on
                    // the row.
                    andc = AddNewPage(layoutFormat);
                    breakState = DrawRow(row);
                }
                // A row that did not fit and drew nothing is moved to a new page unless the layout
                // is OnePage. The old X is carried into andj.X and added to the new ande.X, and
                // andj.Y restarts the measured height on the new page.
                if (!breakState.Overflows && param.Page != null
                    && layoutFormat.Layout != PdfLayoutType.OnePage && notDrawn)
                {
                    andj.X = ande.X;
                    andc = AddNewPage(layoutFormat);
                    RaiseBeginPageLayout(andc, ref ande, ref andi);
                    andj.Y = ande.Y;
                    ande.X += andj.X;
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in Grid.Headers)
                            DrawRow(header);
                    }
                    DrawRow(row);
                }
                // When a row's nested grid ran onto later pages, layout resumes at the page,
                // canvas, origin and bottom where that grid ended.
                if (row.NestedGridLayoutResult != null)
                {
                    andc = row.NestedGridLayoutResult.Page;
                    andb = andc.Canvas;
                    andj = row.NestedGridLayoutResult.Bounds.Location;
                    ande.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // The row's cells are drawn again on each page after the start page up to the
                    // nested grid's last page. For example, if the start page is index 2 and the
                    // nested grid ends on page 4, pages 3 and 4 are drawn, and only page 4 uses
                    // the nested bottom as the height.
                    if (param.Page != andc)
                    {
                        PdfSection section = andc.Section;
                        int index = section.dhs(param.Page) + 1;
                        int end = section.dhs(andc);
                        for (int pageIndex = index; pageIndex < end + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF cellLocation = layoutFormat.PaginateBounds.Location;
                            float cellHeight = pageIndex == end ? row.NestedGridLayoutResult.Bounds.Bottom : ande.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                cellLocation.X = cellLocation.X + param.Bounds.X;
                            for (int startOwningCol = 0; startOwningCol < row.Cells.Count; startOwningCol++)
                            {
                                PdfGridCell cell = row.Cells[startOwningCol];
                                float columnWidth = Math.Max(cell.Width, row.Grid.Columns[startOwningCol].Width);
                                cell.fxs(ref pageCanvas, new RectangleF(cellLocation, new SizeF(columnWidth, cellHeight)));
                                cellLocation.X += columnWidth;
                                startOwningCol += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Each column range after the first starts on a new page unless the layout is OnePage.
            // IndexOf compares the arrays by reference.
            if (andf.IndexOf(recordIndex) < andf.Count - 1 && param.Page != null
                && layoutFormat.Layout != PdfLayoutType.OnePage)
                andc = AddNewPage(layoutFormat);
        }
        PdfGridLayoutResult result = GetLayoutResult();
        if (Grid.Style.AllowHorizontalOverflow
            && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
            ReorderPages(needRecordPages);
        RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Detaches every recorded page from its section and the document, then adds the pages back
    /// with a stride of the page count divided by the range count. For example, 6 pages and 2
    /// ranges give a step of 3, so the pages go back in the order 0,3,1,4,2,5. A page already added
    /// is skipped, and only PdfNewPage instances are added back.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
    {
        PdfDocumentBase document = andc.Document;
        List<PdfPageBase> removedPages = new List<PdfPageBase>();
        foreach (PdfPageBase page in pages.Keys)
        {
            page.Section = null;
            removedPages.Add(page);
            document.Pages.Remove(page);
        }
        for (int start = 0; start < pages.Count; start++)
        {
            int step = Math.Max(1, pages.Count / andf.Count);
            for (int index = start; index < pages.Count; index += step)
            {
                PdfPageBase page = removedPages[index];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                    document.Pages.Add(page as PdfNewPage);
            }
        }
    }

    /// <summary>
    /// When a row spans other rows, the heights of the spanned rows are summed. If that total is
    /// taller than ande.Height, each spanning cell is split at the first row that would pass the
    /// page bottom.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;
        if (row.RowSpanExists)
        {
            int maxSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            // For example, a maximum span of 3 at row 4 sums rows 4, 5 and 6.
            for (int i = rowIndex; i < rowIndex + maxSpan; i++)
                spanHeight += Grid.Rows[i].Height;
            if (spanHeight > ande.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int cellSpan = cell.RowSpan;
                    for (int splitIndex = rowIndex; splitIndex < rowIndex + cellSpan; splitIndex++)
                    {
                        spanHeight += Grid.Rows[splitIndex].Height;
                        // For example, a cell with span 4 at row 10 that overflows at row 12 keeps
                        // span 2. Row 12's cell then gets span 2, a copy of the value, format,
                        // style and column span, and is marked as a merge start. A split found at
                        // the row itself keeps span 1.
                        if (ande.Y + spanHeight > andd.Height)
                        {
                            for (int i = 0; i < Grid.Rows[rowIndex].Cells.Count; i++)
                            {
                                // Every cell in the row with the same RowSpan is split at the same
                                // row.
                                if (Grid.Rows[rowIndex].Cells[i].RowSpan == cellSpan)
                                {
                                    int keptSpan = splitIndex - rowIndex;
                                    Grid.Rows[rowIndex].Cells[i].RowSpan = keptSpan == 0 ? 1 : keptSpan;
                                    Grid.Rows[splitIndex].Cells[i].RowSpan = cellSpan - keptSpan;
                                    Grid.Rows[splitIndex].Cells[i].StringFormat = Grid.Rows[rowIndex].Cells[i].StringFormat;
                                    Grid.Rows[splitIndex].Cells[i].Style = Grid.Rows[rowIndex].Cells[i].Style;
                                    Grid.Rows[splitIndex].Cells[i].ColumnSpan = Grid.Rows[rowIndex].Cells[i].ColumnSpan;
                                    Grid.Rows[splitIndex].Cells[i].Value = Grid.Rows[rowIndex].Cells[i].Value;
                                    Grid.Rows[splitIndex - 1].RowSpanExists = false;
                                    Grid.Rows[splitIndex].Cells[i].IsRowMergeContinue = false;
                                    Grid.Rows[splitIndex].Cells[i].IsRowMergeStart = true;
                                }
                            }
                            break;
                        }
                    }
                    // Each cell's span is measured again from the top of the row.
                    spanHeight = 0f;
                }
            }
        }
        // A row that was already broken carries its leftover height in RowBreakHeight.
        float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page is drawn in parts when cross-page rows are allowed.
        // Otherwise it is drawn at full height, and Overflows is false, so the caller ends the
        // page.
        if (height > andd.Height)
        {
            if (Grid.AllowCrossPages)
            {
                state.Overflows = true;
                DrawRowWithBreak(ref state, row, height);
            }
            else
            {
                state.Overflows = false;
                DrawRowCells(ref state, row, height);
            }
        }
        else if (ande.Y + height > andd.Height || ande.Y + spanHeight > andd.Height)
        {
            state.Overflows = false;
        }
        else
        {
            state.Overflows = true;
            DrawRowCells(ref state, row, height);
        }
        return state;
    }

    /// <summary>
    /// Draws columns andg to andh clipped to the page client height, and stores the height not yet
    /// drawn in RowBreakHeight. For example, Y 600, height 300 and a page height of 700 give 200.
    /// Cells with text left over get their remainder and make Overflows false.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = ande.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        andk = row.RowBreakHeight > 0f ? andd.Height : 0f;
        row.RowBreakHeight = ande.Y + height - andd.Height;
        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.fyh();
            // Only cells whose fyh equals the row height set the break height, and a cell holding
            // a PdfGrid clears it.
            if (cellHeight == height)
            {
                if (cell.Value is PdfGrid)
                    row.RowBreakHeight = 0f;
                else
                    row.RowBreakHeight = ande.Y + height - andd.Height;
            }
        }
        for (int column = andg; column <= andh; column++)
        {
            // A cell is marked spansOut when its span runs past andh; for example, with andh 4, a
            // cell at column 3 with span 3 does. Such a cell does not mark the following columns
            // as merge-continue, so no column beyond the range is touched.
            bool spansOut = row.Cells[column].ColumnSpan + column > andh + 1 && row.Cells[column].ColumnSpan > 1;
            if (!spansOut)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                    row.Cells[column + span].IsCellMergeContinue = true;
            }
            SizeF size = new SizeF(Grid.Columns[column].Width, andk > 0 ? andk : andd.Height);
            // The column format is used only when it differs from the default and the cell still
            // has the default.
            if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
                row.Cells[column].StringFormat = Grid.Columns[column].Format;
            PdfStringLayoutResult stringResult = row.Cells[column].fxt(andb, new RectangleF(location, size), spansOut);
            if (row.RowBreakHeight > 0 && stringResult != null)
            {
                row.Cells[column].FinishedDrawingCell = false;
                row.Cells[column].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
            }
            state.Overflows = state.Overflows && row.Cells[column].FinishedDrawingCell;
            location.X += Grid.Columns[column].Width;
        }
        // A continued row moves Y down by a full page height, and other rows move it by the whole
        // row height.
        ande.Y += andk > 0 ? andk : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Draws columns andg to andh at one shared height, raised by GetRowHeight for cells that still
    /// hold text, and then moves ande.Y down by that height. With horizontal overflow, clb text
    /// from a cell that spans past andh is moved into the cell after RowOverflowIndex, along with
    /// its format and style.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF location = ande.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        height = GetRowHeight(row, height);
        for (int column = andg; column <= andh; column++)
        {
            bool spansOut = column > andh + 1 && row.Cells[column].ColumnSpan > 1;
            if (!spansOut)
            {
                for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
                    row.Cells[column + span].IsCellMergeContinue = true;
            }
            SizeF size = new SizeF(Grid.Columns[column].Width, height);
            if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
                row.Cells[column].StringFormat = Grid.Columns[column].Format;
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > andh
                && andh < row.Cells.Count - 1)
                row.RowOverflowIndex = andh;
            PdfStringLayoutResult stringResult = row.Cells[column].fxt(andb, new RectangleF(location, size), spansOut);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0
                && row.Cells[column].ColumnSpan > andh && stringResult != null && stringResult.clb != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = stringResult.clb;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[column].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[column].Style;
            }
            location.X += Grid.Columns[column].Width;
        }
        ande.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the fyh of cells in the range that have text
    /// left. For example, height 20 and a leftover cell measuring 35 give 35.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int column = andg; column <= andh; column++)
        {
            if (!string.IsNullOrEmpty(row.Cells[column].RemainingString))
                maxHeight = Math.Max(maxHeight, row.Cells[column].fyh());
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Returns false without building args when the event is off. Otherwise the handler's bounds
    /// and start row are written back through the refs.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (jui().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            jui().btf(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// Args are always returned, so when the event is not raised, Cancel keeps its default value.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (jui().RaiseEndPageLayout)
            jui().btf(args);
        return args;
    }

    /// <summary>
    /// Compares fifteen properties with a new PdfStringFormat.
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
    /// Adds up the column widths until they pass the bounds width, then records the columns from
    /// startColumn that fit. For example, four columns of 100 in a width of 250 give [0,1] and
    /// [2,3]. The last range always ends at the final column.
    /// </summary>
    private void GetColumnRecords()
    {
        int startColumn = 0;
        int endColumn = 0;
        float startWidth = 0f;
        float boundsWidth = ande.Width;
        for (int i = 0; i < Grid.Columns.Count; i++)
        {
            startWidth += Grid.Columns[i].Width;
            if (startWidth > boundsWidth)
            {
                float rangeWidth = 0f;
                for (int j = startColumn; j <= i; j++)
                {
                    rangeWidth += Grid.Columns[j].Width;
                    if (rangeWidth > boundsWidth)
                        break;
                    endColumn = j;
                }
                andf.Add(new[] { startColumn, endColumn });
                startColumn = endColumn + 1;
                startWidth = 0f;
            }
        }
        andf.Add(new[] { startColumn, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Reuses the page after andc in its section, or adds one if andc is the last page, and resets
    /// the size, canvas and drawing rectangle to that page. PaginateBounds overrides X, Y and
    /// height but not width. andc is not changed here, so callers assign the returned page to it.
    /// </summary>
    public PdfNewPage AddNewPage(PdfTextLayout textLayout)
    {
        PdfSection section = andc.Section;
        PdfNewPage newPage = null;
        int index = section.dhs(andc);
        if (index != section.Count - 1)
            newPage = section[index + 1];
        else
            newPage = section.Add();
        var savedPageSize = newPage != null ? newPage.GetClientSize() : andb.ClientSize;
        andd = savedPageSize;
        andb = newPage.Canvas;
        ande = new RectangleF(PointF.Empty, newPage.GetClientSize());
        if (textLayout.PaginateBounds != RectangleF.Empty)
        {
            ande.X = textLayout.PaginateBounds.X;
            ande.Y = textLayout.PaginateBounds.Y;
            ande.Height = textLayout.PaginateBounds.Size.Height;
        }
        return newPage;
    }

    /// <summary>
    /// Returns null for a null format, and wraps a plain PdfTextLayout in a new
    /// PdfGridLayoutFormat.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridLayoutFormat = format as PdfGridLayoutFormat;
        if (format != null && gridLayoutFormat == null)
            gridLayoutFormat = new PdfGridLayoutFormat(format);
        return gridLayoutFormat;
    }

    private PdfGridLayoutResult GetLayoutResult()
    {
        // Covers the area from the grid origin down to the current Y, at the width of ande, on
        // page andc.
        RectangleF allGridBounds = new RectangleF(andj, new SizeF(ande.Width, ande.Y - andj.Y));
        PdfGridLayoutResult stateResult = new PdfGridLayoutResult(andc, allGridBounds);
        return stateResult;
    }

    internal partial class RowLayoutState
    {
        public bool Overflows
        {
            get { return ando; }
            set { ando = value; }
        }

        public RectangleF Bounds
        {
            get { return andp; }
            set { andp = value; }
        }

        public RowLayoutState()
        {
            andp = new RectangleF();
        }
    }
}
