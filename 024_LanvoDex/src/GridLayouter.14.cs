/*
 * Lays out a PdfGrid's header and data rows onto a canvas or onto a run of pages in a section,
 * splitting rows and columns where they do not fit. DrawInBounds wraps the target rectangle in
 * layout parameters and passes them to jni. Layout sets up the shared state: current page (ambq),
 * canvas (ambp), client size (ambr), a moving layout rectangle (ambs) whose Y advances as rows are
 * drawn, and the origin (ambx). Layout also fills the column-range list (ambt). LayoutOnPages
 * draws every row once per column range through DrawRow, which picks DrawRowCells or
 * DrawRowWithBreak and reports whether the row finished. AddNewPage moves the state to the next
 * page; with NextPage horizontal overflow, the pages are reordered at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex.Tables;

internal class GridLayouter : GridLayouterBase
{
    #region Property

    /// <summary>
    /// Returns whatever jnf() gives, cast with 'as', so it is null when that object is not a
    /// PdfGrid.
    /// </summary>
    internal PdfGrid Grid
    {
        get { return jnf() as PdfGrid; }
    }

    #endregion

    #region Constructor
    internal GridLayouter(PdfGrid grid)
        : base(grid)
    {
        // The column-range list is created only here; Layout appends [first, last] column index
        // pairs to it, and LayoutOnPages makes one pass over all rows per pair.
        ambt = new List<int[]>();
    }

    #endregion

    public void Draw(PdfCanvas canvas, PointF location)
    {
        // An empty size gives a width of 0, which Layout treats as "use the canvas client width"
        // (see the width check on ambs).
        RectangleF layRect = new RectangleF(location, SizeF.Empty);
        DrawInBounds(canvas, layRect);
    }

    /// <summary>
    /// Draws the grid to the specified Canvas.
    /// </summary>
    /// <param name="canvas"><see cref="PdfCanvas"/>.</param>
    /// <param name="layoutRectangle"><see cref="RectangleF"/>.</param>
    public void DrawInBounds(PdfCanvas canvas, RectangleF layoutRectangle)
    {
        // The canvas is the drawing target whenever the layout parameters carry no page, so it
        // cannot be missing.
        if (null == canvas)
        {
            throw new ArgumentNullException("canvas");
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = layoutRectangle;
        // Stored before layout starts so Layout can fall back to it when layoutParams.Page is
        // null.
        ambp = canvas;


        jni(layoutParams);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams layoutParams)
    {
        if (null == layoutParams)
        {
            throw new ArgumentNullException("layoutParams");
        }

        // A page takes precedence over the canvas set by DrawInBounds; ambr becomes the bottom
        // limit that every fit check in DrawRow compares against.
        this.ambq = layoutParams.Page;
        this.ambp = this.ambq != null ? this.ambq.Canvas : this.ambp;
        ambr = (this.ambq != null) ? this.ambq.GetClientSize() : this.ambp.ClientSize;
        // The rectangle starts at the bounds location with the canvas client size; only the width
        // is taken from the bounds, and only when it is positive (width 0 keeps the client width,
        // width 300 gives 300). The bounds height is not used.
        ambs = new RectangleF(layoutParams.Bounds.Location, ambp.ClientSize);
        this.ambs.Width = layoutParams.Bounds.Width > 0 ? layoutParams.Bounds.Width : ambs.Width;
        // The origin is kept apart from ambs so GetLayoutResult can measure the drawn height as
        // ambs.Y minus this Y.
        ambx = layoutParams.Bounds.Location;

        // Without horizontal overflow the whole grid is one range covering every column; with it,
        // fxl runs first and the columns are cut into ranges that each fit the layout width.
        if (!this.Grid.Style.AllowHorizontalOverflow)
        {
            this.Grid.fxf(ambs);
            ambt.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            this.Grid.fxl();
            DetermineColumnRanges();
        }

        PdfGridLayoutResult result = LayoutOnPages(layoutParams);

        return result;
    }

    private PdfGridLayoutResult LayoutOnPages(PdfLayoutParams layoutParams)
    {
        PdfGridLayoutFormat gridLayoutFormat = GetLayoutFormat(layoutParams.Format);

        PdfGridEndPageLayoutEventArgs endArgs = null;
        PdfGridLayoutResult gridResult = null;
        // Maps each page the rows reached to the column range first drawn on it; ReorderPages
        // later uses its keys.
        Dictionary<PdfPageBase, int[]> headerPages = new Dictionary<PdfPageBase, int[]>();

        foreach (int[] columnsIndex in this.ambt)
        {
            ambu = columnsIndex[0];
            ambv = columnsIndex[1];

            // If a begin-page handler cancels, the loop over column ranges stops; the handler may
            // also move the bounds and change the start row index through the ref arguments.
            if (RaiseBeginPageLayout(ambq, ref ambs, ref ambw))
            {
                gridResult = new PdfGridLayoutResult(ambq, ambs);
                break;
            }

            // Headers are drawn at the top of each column range; their RowLayoutState is ignored,
            // so a header that does not fit is not retried.
            IEnumerator headerRowsEnum1 = Grid.Headers.GetEnumerator();
            using (IDisposable headerRowsEnum1AsDisposable = headerRowsEnum1 as IDisposable)
            {
                while (headerRowsEnum1.MoveNext())
                {
                    PdfGridRow row = (PdfGridRow)headerRowsEnum1.Current;
                    DrawRow(row);
                }
            }

            // Counts rows from 1 as they are visited; compared with rowCount below to tell whether
            // any rows remain after the current one.
            int startRowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                startRowIndex++;
                // If DrawRow leaves ambs.Y unchanged, the row was not drawn at all (it did not fit
                // in the remaining space), which nothingDrawn records.
                float currentY = this.ambs.Y;

                if (ambq != null && !headerPages.ContainsKey(ambq))
                {
                    headerPages.Add(ambq, columnsIndex);
                }

                RowLayoutState layoutformats = DrawRow(row);
                bool nothingDrawn = currentY == this.ambs.Y;

                // Pagination only happens when the layout targets a page; a canvas-only layout
                // leaves an unfinished row as it is.
                while (!layoutformats.Finished && layoutParams.Page != null)
                {
                    PdfGridLayoutResult pageResult = GetLayoutResult();

                    // When a child grid has moved past the starting page, each cell of this row is
                    // passed to fyl on the current canvas, with a rectangle at the paginate
                    // location shifted by the bounds X and as tall as the page result. Widths use
                    // the larger of cell and column width, and the index skips spanned columns
                    // (span 3 at index 0 jumps to index 3).
                    if (layoutParams.Page != ambq && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(gridLayoutFormat.PaginateBounds.Location,
                            new SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += layoutParams.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                        {
                            PdfGridCell cell = row.Cells[cellIndex];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.fyl(ref ambp, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }

                    endArgs = RaiseEndPageLayout(pageResult);
                    // Stop retrying on cancel, or when nothing fit on this page; the nothingDrawn
                    // case gets a fresh page in the block after this loop.
                    if (endArgs.Cancel || nothingDrawn)
                    {
                        break;
                    }

                    // Without cross-page rows, the row is not redrawn. A new page is added only if
                    // rows remain: with rowCount 5, the fifth row has startRowIndex 5, so no page
                    // is added.
                    if (!Grid.AllowCrossPages)
                    {
                        if (startRowIndex < rowCount)
                        {
                            ambq = AddNewPage(gridLayoutFormat);
                        }
                        break;
                    }

                    ambq = AddNewPage(gridLayoutFormat);
                    layoutformats = DrawRow(row);
                }

                // The row did not fit at all. It is moved to a new page unless the layout is
                // OnePage.
                if (!layoutformats.Finished && layoutParams.Page != null
                    && gridLayoutFormat.Layout != PdfLayoutType.OnePage && nothingDrawn)
                {
                    // The old rectangle's X is kept and added to the new page's X, so the grid
                    // keeps its horizontal offset. With a grid at X 50 and paginate X 0, the new
                    // ambs.X is 50. The origin Y moves to the new top.
                    ambx.X = ambs.X;
                    ambq = AddNewPage(gridLayoutFormat);
                    RaiseBeginPageLayout(ambq, ref ambs, ref ambw);
                    ambx.Y = ambs.Y;
                    ambs.X += ambx.X;

                    // Headers are repeated only on request; the moved row's own result is not
                    // checked again.
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow headerRow in Grid.Headers)
                        {
                            DrawRow(headerRow);
                        }
                    }

                    DrawRow(row);
                }

                // A nested grid may end on a later page. Layout continues from that page, canvas
                // and bottom, and the origin moves to the nested result so later heights are
                // measured from there.
                if (row.NestedGridLayoutResult != null)
                {
                    ambq = row.NestedGridLayoutResult.Page;
                    ambp = ambq.Canvas;
                    this.ambx = row.NestedGridLayoutResult.Bounds.Location;
                    this.ambs.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    // For every page after the starting page up to the nested grid's last page,
                    // the row's cells are passed to fyl on that page's canvas. Page positions come
                    // from dgm. The last page uses the nested bottom as height, and the others use
                    // the full rectangle height.
                    if (layoutParams.Page != ambq)
                    {
                        PdfSection OwnerSection = ambq.Section;
                        int currentPageIndex = OwnerSection.dgm(layoutParams.Page) + 1;
                        int endpageindex = OwnerSection.dgm(ambq);
                        for (int index = currentPageIndex; index <= endpageindex; index++)
                        {
                            PdfCanvas pageCanvas = OwnerSection[index].Canvas;
                            PointF cellLocation = gridLayoutFormat.PaginateBounds.Location;
                            float cellHeight = index == endpageindex
                                ? row.NestedGridLayoutResult.Bounds.Bottom
                                : ambs.Height;

                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                cellLocation.X += layoutParams.Bounds.X;
                            }

                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.fyl(ref pageCanvas, new RectangleF(cellLocation, new SizeF(cellWidth, cellHeight)));
                                cellLocation.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // Each column range except the last is followed by a new page, unless the target is a
            // canvas or the layout is OnePage; IndexOf matches the pair by reference.
            if (ambt.IndexOf(columnsIndex) < ambt.Count - 1
                && layoutParams.Page != null
                && gridLayoutFormat.Layout != PdfLayoutType.OnePage)
            {
                ambq = AddNewPage(gridLayoutFormat);
            }
        }

        // The returned result spans from the origin to the current Y on the current page,
        // replacing any result set on cancel.
        gridResult = GetLayoutResult();

        if (this.Grid.Style.AllowHorizontalOverflow
            && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.ReorderPages(headerPages);
        }

        // The end-page event is raised once more for the final result, even if a page break
        // already raised it for this page.
        RaiseEndPageLayout(gridResult);
        return gridResult;
    }

    /// <summary>
    /// Removes every recorded page from the document, then re-adds the pages in strides of
    /// pages.Count / range count. With ranges A and B and pages [A1, A2, B1, B2], the stride is 2
    /// and the new order is A1, B1, A2, B2. With 3 pages and 2 ranges, the stride is 1 and the
    /// order is unchanged. Only PdfNewPage instances are re-added, and a page already present is
    /// skipped.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
    {
        // The current page's document is taken as the owner of every recorded page.
        PdfDocumentBase doc = ambq.Document;
        List<PdfPageBase> lst = new List<PdfPageBase>();
        foreach (var item in pages.Keys)
        {
            item.Section = null;
            lst.Add(item);
            doc.Pages.Remove(item);
        }

        for (int nIndex = 0; nIndex < pages.Count; nIndex++)
        {
            int step = pages.Count / ambt.Count;
            if (step < 1)
            {
                step = 1;
            }

            for (int i = nIndex; i < pages.Count; i += step)
            {
                PdfPageBase page = lst[i];
                if (doc.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    doc.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether a row fits below ambs.Y and draws it if so. It returns Finished false when
    /// the row must be drawn again on another page. When the row does not fit, ambs.Y is left
    /// untouched.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
    {
        RowLayoutState layoutformats = new RowLayoutState();
        float fHeight = 0;

        // Row spans: the heights of the rows covered by the largest span are summed. If the sum
        // exceeds the rectangle height, each span is split at the first covered row that crosses
        // the page bottom. For example, with span 4 from row 10 and the crossing at row 12, the
        // start cell gets span 2 and row 12's cell gets span 2 plus the start cell's format,
        // style, column span and value. The starting row gets at least span 1.
        if (row.RowSpanExists)
        {
            int rowspan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                rowspan = Math.Max(rowspan, cell.RowSpan);
            }

            for (int i = rowIndex; i < rowIndex + rowspan; i++)
            {
                fHeight += Grid.Rows[i].Height;
            }

            if (fHeight > ambs.Height)
            {
                fHeight = 0;
                foreach (PdfGridCell cell in row.Cells)
                {
                    rowspan = cell.RowSpan;
                    for (int i = rowIndex; i < rowIndex + rowspan; i++)
                    {
                        fHeight += Grid.Rows[i].Height;
                        if (ambs.Y + fHeight > ambr.Height)
                        {
                            for (int cellIndex = 0; cellIndex < Grid.Rows[rowIndex].Cells.Count; cellIndex++)
                            {
                                if (Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != rowspan)
                                {
                                    continue;
                                }

                                int splitSpan = i - rowIndex;
                                Grid.Rows[rowIndex].Cells[cellIndex].RowSpan = splitSpan == 0 ? 1 : splitSpan;
                                Grid.Rows[i].Cells[cellIndex].RowSpan = rowspan - splitSpan;
                                Grid.Rows[i].Cells[cellIndex].StringFormat = Grid.Rows[rowIndex].Cells[cellIndex].StringFormat;
                                Grid.Rows[i].Cells[cellIndex].Style = Grid.Rows[rowIndex].Cells[cellIndex].Style;
                                Grid.Rows[i].Cells[cellIndex].ColumnSpan = Grid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                Grid.Rows[i].Cells[cellIndex].Value = Grid.Rows[rowIndex].Cells[cellIndex].Value;
                                Grid.Rows[i - 1].RowSpanExists = false;
                                Grid.Rows[i].Cells[cellIndex].IsRowMergeContinue = false;
                                Grid.Rows[i].Cells[cellIndex].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // After a split pass fHeight ends at 0, so only an unsplit span total reaches
                    // the fit check below.
                    fHeight = 0;
                }
            }
        }

        // A positive RowBreakHeight is the part of a broken row still to draw; it replaces the
        // full height.
        float rowHeight = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;

        // A row taller than the whole client height is broken across pages when allowed. Otherwise
        // its cells are drawn at full height and Finished is false.
        if (rowHeight > ambr.Height)
        {
            if (Grid.AllowCrossPages)
            {
                layoutformats.Finished = true;
                DrawRowWithBreak(ref layoutformats, row, rowHeight);
            }
            else
            {
                layoutformats.Finished = false;
                DrawRowCells(ref layoutformats, row, rowHeight);
            }
        }
        else if ((ambs.Y + rowHeight > ambr.Height) || (ambs.Y + fHeight > ambr.Height))
        {
            layoutformats.Finished = false;
        }
        else
        {
            layoutformats.Finished = true;
            DrawRowCells(ref layoutformats, row, rowHeight);
        }
        return layoutformats;
    }


    private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF layoutResultOriginalPosition = ambs.Location;
        state.Bounds = new RectangleF(layoutResultOriginalPosition, SizeF.Empty);

        // When the row is continuing from a previous break, this page gets the full client height.
        // Otherwise amby is 0, and the cells are laid out with the client height while ambs
        // advances by the row height.
        amby = row.RowBreakHeight > 0 ? ambr.Height : 0;
        // The break height is the overflow past the page bottom: with Y 100, height 1000 and
        // client height 792, it is 308. Cells whose fza() equals the height reset it, and a cell
        // holding a PdfGrid sets it to 0.
        row.RowBreakHeight = ambs.Y + height - ambr.Height;

        foreach (PdfGridCell item in row.Cells)
        {
            if (item.fza() != height)
                continue;
            if (item.Value is PdfGrid)
            {
                row.RowBreakHeight = 0;
            }
            else
            {
                row.RowBreakHeight = ambs.Y + height - ambr.Height;
            }
        }

        // Draw the row's cells
        for (int nCellIndex = ambu; nCellIndex <= ambv; nCellIndex++)
        {
            // True when a multi-column cell runs past the end of the current range (ambv 3, cell 2
            // with span 3: 5 > 4). Such cells do not flag their covered neighbours.
            bool layoutMarginsVariable = row.Cells[nCellIndex].ColumnSpan + nCellIndex > ambv + 1
                && row.Cells[nCellIndex].ColumnSpan > 1;

            //Set Column Span

            if (!layoutMarginsVariable)
            {
                int columnSpan = 1;
                while (columnSpan < row.Cells[nCellIndex].ColumnSpan)
                {
                    row.Cells[nCellIndex + columnSpan].IsCellMergeContinue = true;
                    ++columnSpan;
                }
            }

            // Each cell gets its own column's width even when it spans; a column's format is
            // applied only where the cell still has the default format.
            SizeF layoutSize = new SizeF(Grid.Columns[nCellIndex].Width
            , amby > 0 ? amby
            : ambr.Height);
            if (!IsDefaultFormat(Grid.Columns[nCellIndex].Format))
            {
                if (IsDefaultFormat(row.Cells[nCellIndex].StringFormat))
                {
                    row.Cells[nCellIndex].StringFormat = Grid.Columns[nCellIndex].Format;
                }
            }

            PdfStringLayoutResult cellStringLayoutResult = row.Cells[nCellIndex].fym
            (ambp
            , new RectangleF(layoutResultOriginalPosition, layoutSize)
            , layoutMarginsVariable
            );

            // For a row that continues, the text that did not fit is kept for the next page (a
            // null remainder becomes empty), and the cell is marked unfinished.
            if (row.RowBreakHeight > 0 && cellStringLayoutResult != null)
            {
                row.Cells[nCellIndex].FinishedDrawingCell = false;
                row.Cells[nCellIndex].RemainingString = cellStringLayoutResult.Remainder == null
                    ? string.Empty
                    : cellStringLayoutResult.Remainder;
            }

            // The row is finished only if it started finished and every cell in the range
            // finished.
            state.Finished = state.Finished && row.Cells[nCellIndex].FinishedDrawingCell;
            layoutResultOriginalPosition.X += Grid.Columns[nCellIndex].Width;  // take the next position for the next cell to write to
        }

        ambs.Y += (amby > 0)
            ? amby
            : height;
        // The size holds the X reached after the last cell and the row's starting Y.
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(layoutResultOriginalPosition.X, layoutResultOriginalPosition.Y));
    }


    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
    {
        PointF layoutResultOriginalPosition = ambs.Location;
        state.Bounds = new RectangleF(layoutResultOriginalPosition, SizeF.Empty);
        // The height is raised so cells still carrying leftover text get room.
        height = GetRowHeight(row, height);
        for (int nCellIndex = ambu; nCellIndex <= ambv; nCellIndex++)
        {
            bool layoutMarginsVariable = nCellIndex > ambv + 1 && row.Cells[nCellIndex].ColumnSpan > 1;

            //Set Column Span

            if (!layoutMarginsVariable)
            {
                int columnSpan = 1;
                // Cells covered by a span are flagged as merge continuations before the spanning
                // cell is laid out.
                while (columnSpan < row.Cells[nCellIndex].ColumnSpan)
                {
                    row.Cells[nCellIndex + columnSpan].IsCellMergeContinue = true;
                    ++columnSpan;
                }
            }

            SizeF layoutSize = new SizeF(Grid.Columns[nCellIndex].Width, height);
            if (!IsDefaultFormat(Grid.Columns[nCellIndex].Format))
            {
                if (IsDefaultFormat(row.Cells[nCellIndex].StringFormat))
                {
                    row.Cells[nCellIndex].StringFormat = Grid.Columns[nCellIndex].Format;
                }
            }

            // When a cell's span reaches beyond this range and more cells follow, the range end is
            // recorded as the row's overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.Cells[nCellIndex].ColumnSpan > ambv
                && ambv < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = ambv;
            }

            PdfStringLayoutResult cellStringLayoutResult = row.Cells[nCellIndex].fym
                (ambp, new RectangleF(layoutResultOriginalPosition, layoutSize)
                , layoutMarginsVariable);

            // A non-null ckb from the layout result becomes the value of the first cell past the
            // range, with the same format and style, so it appears with the next column range.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.RowOverflowIndex > 0
                && row.Cells[nCellIndex].ColumnSpan > ambv
                && cellStringLayoutResult != null
                && cellStringLayoutResult.ckb != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = cellStringLayoutResult.ckb;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[nCellIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[nCellIndex].Style;
            }

            layoutResultOriginalPosition.X += Grid.Columns[nCellIndex].Width;  // take the next position for the next cell to write to
        }

        // Advances by the possibly raised height, so the next row starts below the tallest cell.
        ambs.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(layoutResultOriginalPosition.X, layoutResultOriginalPosition.Y));
    }

    /// <summary>
    /// Only cells in the current range with remaining text count. For example, a height of 20 and
    /// one such cell with fza() 35 gives 35.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0;
        int columns = ambu;
        while (columns <= ambv)
        {
            if (!string.IsNullOrEmpty(row.Cells[columns].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[columns].fza());
            }
            columns++;
        }

        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Called after the page is started.
    /// </summary>   
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        // The handler can replace the bounds and start row index through the ref arguments;
        // without the flag there is no event and no cancel.
        if (this.jnf().RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            this.jnf().bso(args);
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
            return args.Cancel;
        }

        return false;
    }

    /// <summary>
    /// Called before the page is ended.
    /// </summary>       
    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        // The args are returned even when no event is raised, so callers can always read Cancel.
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);

        if (this.jnf().RaiseEndPageLayout)
        {
            this.jnf().bso(args);
        }

        return args;
    }

    private bool IsDefaultFormat(PdfStringFormat format)
    {
        // The format must not be null; any of the fifteen listed properties differing from a new
        // PdfStringFormat makes it non-default.
        PdfStringFormat defaultFormat = new PdfStringFormat();

        if (format.Alignment != defaultFormat.Alignment ||
             format.ParagraphIndent != defaultFormat.ParagraphIndent ||
             format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces ||
             format.FirstLineIndent != defaultFormat.FirstLineIndent ||
             format.SubSuperScript != defaultFormat.SubSuperScript ||
             format.ClipPath != defaultFormat.ClipPath ||
             format.RightToLeft != defaultFormat.RightToLeft ||
             format.LineSpacing != defaultFormat.LineSpacing ||
             format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor ||
             format.WordSpacing != defaultFormat.WordSpacing ||
             format.NoClip != defaultFormat.NoClip ||
             format.LineAlignment != defaultFormat.LineAlignment ||
             format.CharacterSpacing != defaultFormat.CharacterSpacing ||
             format.LineLimit != defaultFormat.LineLimit ||
             format.WordWrap != defaultFormat.WordWrap
             )
            return false;
        return true;

    }

    /// <summary>
    /// Greedily cuts the columns into ranges that fit the rectangle width. With width 500 and four
    /// 200-wide columns, the sum passes 500 at column 2. The inner scan keeps columns 0–1 (400),
    /// giving [0,1], and restarts at 2. The final pair [2,3] is always appended.
    /// </summary>
    private void DetermineColumnRanges()
    {
        int start = 0, end = 0;
        float widthSum = 0;
        float clientWidth = ambs.Width;

        for (int columnIndex = 0; columnIndex < Grid.Columns.Count; columnIndex++)
        {
            widthSum += Grid.Columns[columnIndex].Width;

            if (widthSum > clientWidth)
            {
                float width = 0;
                for (int index = start; index <= columnIndex; index++)
                {
                    width += Grid.Columns[index].Width;
                    if (width > clientWidth)
                    {
                        break;
                    }
                    end = index;
                }

                ambt.Add(new int[] { start, end });
                start = end + 1;
                widthSum = 0;
            }
        }
        ambt.Add(new int[] { start, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Gets the next page for current section.
    /// </summary>
    public PdfNewPage AddNewPage(PdfTextLayout format)
    {
        // The following page in the section is reused if it exists; otherwise a page is added.
        PdfSection section = ambq.Section;

        PdfNewPage nextPage = null;

        int currentPageIndex = section.dgm(ambq);
        if (currentPageIndex != section.Count - 1)
        {
            nextPage = section[currentPageIndex + 1];
        }
        else
        {
            nextPage = section.Add() as PdfNewPage;
        }

        this.ambr = (nextPage == null) ? ambp.ClientSize : nextPage.GetClientSize();
        ambp = nextPage.Canvas;
        // The rectangle resets to the new page's full client area. Non-empty paginate bounds
        // override X, Y and height, but not width.
        ambs = new RectangleF(PointF.Empty, nextPage.GetClientSize());

        if (format.PaginateBounds != RectangleF.Empty)
        {
            ambs.X = format.PaginateBounds.X;
            ambs.Y = format.PaginateBounds.Y;
            ambs.Height = format.PaginateBounds.Size.Height;
        }

        return nextPage;
    }

    private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout layout)
    {
        PdfGridLayoutFormat format = null;

        // A null format stays null; a non-grid format is wrapped into a PdfGridLayoutFormat.
        if (layout != null)
        {
            format = layout as PdfGridLayoutFormat;

            if (format == null)
            {
                format = new PdfGridLayoutFormat(layout);
            }
        }

        return format;
    }

    /// <summary>
    /// 获取当前表格布局的位置和尺寸信息
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        // The height is how far ambs.Y has moved from the origin: origin Y 50 and current Y 400
        // give 350.
        RectangleF b = new RectangleF(ambx, new SizeF(ambs.Width, ambs.Y - ambx.Y));

        return new PdfGridLayoutResult(ambq, b);
    }

    /// <summary>
    /// Result of drawing one row: Finished false asks the caller to place the row on another page.
    /// </summary>
    internal class RowLayoutState
    {
        public bool Finished { get; set; }

        public RectangleF Bounds { get; set; }

        public RowLayoutState()
        {
            Bounds = new RectangleF();
        }
    }
}
