/*
 * Lays a PdfGrid out onto a canvas or a run of PDF pages, row by row, moving to further pages when
 * rows run past the bottom of the page area. DoLayout sets the shared state (current page, canvas,
 * client size, layout bounds whose Y acts as the vertical cursor, and origin) and splits the
 * columns into ranges. DrawGrid then walks each range, drawing headers and rows through DrawRow,
 * which decides whether a row fits and hands it to DrawRowCells or DrawRowWithBreak. GetNextPage,
 * OnBeginPageLayout and OnEndPageLayout move the cursor between pages and raise the paging events,
 * and MoveResult turns the cursor into the reported bounds.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex.Tables;
using LanvoDex;
using System.Drawing;

internal partial class GridLayouter : ListLayouterBase
    {
        internal PdfGrid TargetGrid
        {
            // The cast yields null whenever jcx() returns something other than a PdfGrid.
            get { return jcx() as PdfGrid; }
        }

        internal GridLayouter(PdfGrid grid)
            : base(grid) {
            // The range list starts empty and is filled by DoLayout before DrawGrid reads it.
            columnRanges = new List<int[]>();
            
        }
        public void LayoutAt(PdfCanvas canvas, PointF location)
        {
            // A zero size is passed, so DoLayout falls back to the canvas client width for the
            // layout width.
            RectangleF bounds = new RectangleF(location, SizeF.Empty);
            LayoutInBounds(canvas, bounds);
        }
        public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
        {
            if (canvas == null)
                throw new ArgumentNullException("canvas");
            PdfLayoutParams param = new PdfLayoutParams();
            param.Bounds = bounds;
            // The canvas is stored before jda runs because DoLayout uses this field whenever the
            // params carry no page, and no Page is assigned here.
            this.canvas = canvas;
            jda(param);
        }

        protected override PdfLayoutResult DoLayout(PdfLayoutParams param)
        {
            if (param == null)
                throw new ArgumentNullException("param");
            // With a page, both client size and canvas come from that page; without one, the
            // canvas given to LayoutInBounds supplies them.
            currentPage = param.Page;
            clientSize = currentPage != null ? currentPage.GetClientSize() : this.canvas.ClientSize;
            this.canvas = currentPage != null ? currentPage.Canvas : this.canvas;
            this.layoutBounds = new RectangleF(param.Bounds.Location, this.canvas.ClientSize);
            // A non-positive requested width keeps the full canvas width, e.g. Bounds width 0 on a
            // 500-wide canvas lays out at 500, while width 300 lays out at 300.
            this.layoutBounds.Width = !(param.Bounds.Width > 0) ? this.layoutBounds.Width : param.Bounds.Width;
            // Origin marks the top-left of the area drawn on the current page; MoveResult measures
            // height from it.
            this.origin = param.Bounds.Location;
            // With horizontal overflow the columns are split into several ranges that each fit the
            // width; otherwise one range covers every column from 0 to Count - 1.
            if ((this.TargetGrid.Style.AllowHorizontalOverflow))
            {
                this.TargetGrid.fqn();
                this.ObtainOverflawedColumnRanges();
            }
            else
            {
                this.TargetGrid.fqh(this.layoutBounds);
                this.columnRanges.Add(new int[] { 0, this.TargetGrid.Columns.Count - 1 });
            }
            return this.DrawGrid(param);
        }

        private PdfGridLayoutResult DrawGrid(PdfLayoutParams param)
        {
            // Initialize
            PdfGridLayoutFormat format = this.RetrieveGridFormat(param.Format);
            PdfGridEndPageLayoutEventArgs endArgs = null;
            PdfGridLayoutResult result = null;
            // Records each page touched, with the column range first drawn on it, so
            // RemoveDuplicatePages can reorder the pages afterwards.
            Dictionary<PdfPageBase, int[]> finalPages = new Dictionary<PdfPageBase, int[]>();

            foreach (int[] columnRange in this.columnRanges)
            {
                firstColumn = columnRange[0];
                lastColumn = columnRange[1];
                // A handler that cancels the begin event stops this range and every range after
                // it.
                if (this.OnBeginPageLayout(currentPage, ref layoutBounds, ref startRowIndex))
                    break;

                foreach (PdfGridRow header in this.TargetGrid.Headers)
                {
                    this.DrawRow(header);
                }

                int rowNumber = 0;
                int rowCount = this.TargetGrid.Rows.Count;
                foreach (PdfGridRow row in this.TargetGrid.Rows)
                {
                    rowNumber++;
                    // Remembered so that isSameStart can tell whether anything was drawn on this
                    // page before the row failed to fit.
                    float startLocationY = layoutBounds.Y;
                    if (currentPage != null && !finalPages.ContainsKey(currentPage))
                        finalPages.Add(currentPage, columnRange);

                    RowLayoutState state = this.DrawRow(row);
                    bool isSameStart = startLocationY == layoutBounds.Y;

                    // Runs only when laying out onto pages; on a bare canvas a row that does not
                    // fit is simply left undrawn.
                    while (!state.Fits && param.Page != null)
                    {
                        PdfGridLayoutResult pageResult = this.MoveResult();
                        // For a nested grid that has moved off its starting page, the row's cells
                        // are drawn through frm across the part already laid out, stepping by the
                        // wider of cell and column width and skipping the columns a spanned cell
                        // covers.
                        if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                        {
                            RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                            cellBounds.X += param.Bounds.X;
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.frm(ref canvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                                cellBounds.X += cellWidth;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                        endArgs = this.OnEndPageLayout(pageResult);
                        // Stops when a handler cancels, or when nothing had been drawn on this
                        // page yet, so an oversize row does not loop through endless empty pages.
                        if (endArgs.Cancel || isSameStart)
                            break;
                        // Without cross-page rows the row is not retried; the loop only moves to a
                        // fresh page, and only when more rows follow.
                        if (!this.TargetGrid.AllowCrossPages)
                        {
                            if (rowNumber < rowCount)
                                currentPage = this.GetNextPage(format);
                            break;
                        }
                        currentPage = this.GetNextPage(format);
                        state = this.DrawRow(row);
                    }

                    // Reached when the row failed on a page it started on with nothing drawn: a
                    // new page is taken, the begin event raised, the origin reset to the new top,
                    // headers repeated if requested, and the row drawn once more.
                    if (!state.Fits && param.Page != null && format.Layout != PdfLayoutType.OnePage && isSameStart)
                    {
                        origin.X = layoutBounds.X;
                        currentPage = this.GetNextPage(format);
                        this.OnBeginPageLayout(currentPage, ref layoutBounds, ref startRowIndex);
                        origin.Y = layoutBounds.Y;
                        // Origin.X held the previous X offset, so the new bounds are shifted right
                        // by it, keeping a nested grid in its column.
                        layoutBounds.X += origin.X;
                        if (this.TargetGrid.RepeatHeader)
                        {
                            foreach (PdfGridRow header in this.TargetGrid.Headers)
                            {
                                this.DrawRow(header);
                            }
                        }
                        this.DrawRow(row);
                    }

                    // After a row holding a nested grid, layout continues where that grid ended:
                    // its page, its canvas, its top-left as origin and its bottom as the cursor.
                    if (null != row.NestedGridLayoutResult)
                    {
                        this.currentPage = row.NestedGridLayoutResult.Page;
                        this.canvas = currentPage.Canvas;
                        this.origin = row.NestedGridLayoutResult.Bounds.Location;
                        this.layoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                        // When the nested grid ended on a later page, each page after the starting
                        // one up to the end page gets the row's cells drawn; the last page uses
                        // the nested bottom as height, earlier ones the full layout height.
                        if (param.Page != currentPage)
                        {
                            PdfSection section = currentPage.Section;
                            int firstPageIndex = section.cwn(param.Page) + 1;
                            int lastPageIndex = section.cwn(currentPage);
                            for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
                            {
                                PdfCanvas pageCanvas = section[pageIndex].Canvas;
                                PointF location = format.PaginateBounds.Location;
                                float cellHeight = pageIndex == lastPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : layoutBounds.Height;
                                if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                {
                                    location.X += param.Bounds.X;
                                }
                                for (int i = 0; i < row.Cells.Count; i++)
                                {
                                    PdfGridCell cell = row.Cells[i];
                                    float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                    cell.frm(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, cellHeight)));
                                    location.X += cellWidth;
                                    i += cell.ColumnSpan - 1;
                                }
                            }
                        }
                    }
                }

                // Every column range but the last is followed by a new page, and only in paged
                // layout that is not OnePage; IndexOf finds this exact array by reference.
                if (this.columnRanges.IndexOf(columnRange) < this.columnRanges.Count - 1
                    && param.Page != null
                    && format.Layout != PdfLayoutType.OnePage)
                {
                    this.currentPage = this.GetNextPage(format);
                }
            }
            // The final result covers the current page from origin down to the cursor, and the end
            // event is raised for it with its Cancel left unread.
            result = this.MoveResult();
            if (this.TargetGrid.Style.AllowHorizontalOverflow
                && this.TargetGrid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
            {
                RemoveDuplicatePages(finalPages);
            }
            this.OnEndPageLayout(result);
            return result;
        }

        /// <summary>
        /// Takes every tracked page out of the document and adds them back in a stepped order. With
        /// 6 pages and 2 column ranges the step is 3, so pass 0 adds pages 0 and 3, pass 1 adds 1
        /// and 4, pass 2 adds 2 and 5, and later passes find those pages already present. Only
        /// PdfNewPage instances are added back.
        /// </summary>
        private void RemoveDuplicatePages(Dictionary<PdfPageBase, int[]> finalPages)
        {
            PdfDocumentBase document = currentPage.Document;
            List<PdfPageBase> trackedPages = new List<PdfPageBase>();
            foreach (PdfPageBase pageBase in finalPages.Keys)
            {
                // Each page is detached from its section before removal.
                pageBase.Section = null;
                trackedPages.Add(pageBase);
                document.Pages.Remove(pageBase);
            }

            int increment;
            for (int i = 0; i < finalPages.Count; i++)
            {
                increment = Math.Max(1, finalPages.Count / columnRanges.Count);
                for (int pageIndex = i; pageIndex < finalPages.Count; pageIndex = pageIndex + increment)
                {
                    PdfPageBase pageBase = trackedPages[pageIndex];
                    if (document.Pages.IndexOf(pageBase) == -1 && pageBase is PdfNewPage)
                        document.Pages.Add(pageBase as PdfNewPage);
                }
            }
        }

        /// <summary>
        /// Returns true when every listed property equals the value on a freshly built
        /// PdfStringFormat, that is when the format is still at its defaults.
        /// </summary>
        private bool CompareFormat(PdfStringFormat format)
        {
            PdfStringFormat format2 = new PdfStringFormat();
            return ((format.Alignment == format2.Alignment)
                        && (format.ParagraphIndent == format2.ParagraphIndent)
                        && (format.MeasureTrailingSpaces == format2.MeasureTrailingSpaces)
                        && (format.FirstLineIndent == format2.FirstLineIndent)
                        && (format.SubSuperScript == format2.SubSuperScript)
                        && (format.ClipPath == format2.ClipPath)
                        && (format.RightToLeft == format2.RightToLeft)
                        && (format.LineSpacing == format2.LineSpacing)
                        && (format.HorizontalScalingFactor == format2.HorizontalScalingFactor)
                        && (format.WordSpacing == format2.WordSpacing)
                        && (format.NoClip == format2.NoClip)
                        && (format.LineAlignment == format2.LineAlignment)
                        && (format.CharacterSpacing == format2.CharacterSpacing)
                        && (format.LineLimit == format2.LineLimit)
                        && (format.WordWrap == format2.WordWrap));
        }

        /// <summary>
        /// Greedily splits columns into ranges that fit the layout width. With width 100 and four
        /// columns of 40, the running total passes 100 at column 2; the inner scan keeps columns 0
        /// and 1 (total 80), giving range [0,1]. The scan then resumes at column 2, and the
        /// leftover columns form the final range [2,3].
        /// </summary>
        private void ObtainOverflawedColumnRanges()
        {
            float tempColumnWidth = 0;
            int rangeStart = 0;
            int rangeEnd = 0;
            float availableWidth = this.layoutBounds.Width;
            for (int i = 0; i < this.TargetGrid.Columns.Count; i++)
            {
                tempColumnWidth += this.TargetGrid.Columns[i].Width;
                if (tempColumnWidth > availableWidth)
                {
                    float rangeWidth = 0;
                    // Rescans from the range start so rangeEnd stops at the last column whose
                    // cumulative width still fits.
                    for (int j = rangeStart; j <= i; j++)
                    {
                        rangeWidth += this.TargetGrid.Columns[j].Width;
                        if (rangeWidth > availableWidth)
                            break;
                        rangeEnd = j;
                    }
                    this.columnRanges.Add(new int[] { rangeStart, rangeEnd });
                    rangeStart = rangeEnd + 1;
                    tempColumnWidth = 0;
                }
            }

            // The last range always runs to the final column.
            this.columnRanges.Add(new int[] { rangeStart, this.TargetGrid.Columns.Count - 1 });
        }

        /// <summary>
        /// Moves to the page after the current one in its section, adding a new page when the
        /// current one is last, and resets canvas, client size and layout bounds for it, so callers
        /// must reassign currentPage with the returned page.
        /// </summary>
        public PdfNewPage GetNextPage(PdfTextLayout currentLayout)
        {
            PdfSection section = currentPage.Section;
            PdfNewPage page = null;
            int pageIndex = section.cwn(currentPage);

            if (pageIndex != (section.Count - 1))
            {
                page = section[pageIndex + 1];
            }
            else
            {
                page = section.Add();
            }

            this.clientSize = (page == null) ? canvas.ClientSize : page.GetClientSize();
            this.canvas = page.Canvas;
            // Bounds restart at the page's top-left with its full client size.
            this.layoutBounds = new RectangleF(PointF.Empty, page.GetClientSize());
            // Non-empty paginate bounds override X, Y and height, while the width stays the page's
            // client width.
            if ((currentLayout.PaginateBounds != RectangleF.Empty))
            {
                layoutBounds.X = currentLayout.PaginateBounds.X;
                layoutBounds.Y = currentLayout.PaginateBounds.Y;
                layoutBounds.Height = currentLayout.PaginateBounds.Size.Height;
            }
            return page;
        }

        /// <summary>
        /// A grid format is used as is, any other format is wrapped in a new PdfGridLayoutFormat,
        /// and null stays null.
        /// </summary>
        private PdfGridLayoutFormat RetrieveGridFormat(PdfTextLayout format)
        {
            PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
            if (gridFormat == null && format != null)
            {
                gridFormat = new PdfGridLayoutFormat(format);
            }
            return gridFormat;
        }

        private PdfGridLayoutResult MoveResult()
        {
            // Height is how far the cursor has moved since origin, e.g. origin Y 50 and cursor Y
            // 300 give a height of 250.
            RectangleF bounds = new RectangleF(origin, new SizeF(layoutBounds.Width, layoutBounds.Y - origin.Y));
            return new PdfGridLayoutResult(currentPage, bounds);
        }
        /// <summary>
        /// Raises the begin event only when enabled; handlers may rewrite the bounds and start row
        /// index, which are written back through the ref parameters, and may cancel.
        /// </summary>
        private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
        {
            bool cancel = false;
            if (this.jcx().RaiseBeginPageLayout)
            {
                PdfGridBeginPageLayoutEventArgs ge = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
                this.jcx().bhb(ge);

                cancel = ge.Cancel;
                bounds = ge.Bounds;
                startRowIndex = ge.StartRowIndex;
            }
            return cancel;
        }

        /// <summary>
        /// The args are returned even when the event is not raised, so callers can always read
        /// Cancel.
        /// </summary>
        private PdfGridEndPageLayoutEventArgs OnEndPageLayout(PdfLayoutResult currentResult)
        {
            var endArgs = new PdfGridEndPageLayoutEventArgs(currentResult);
            if (this.jcx().RaiseEndPageLayout)
            {
                this.jcx().bhb(endArgs);
            }

            return endArgs;
        }

        #region Drawing Rows
        internal partial class RowLayoutState
        {
            public bool Fits
            {
                get { return this.fits; }
                set { this.fits = value; }
            }
            public RectangleF Bounds
            {
                get { return this.bounds; }
                set { this.bounds = value; }
            }
            public RowLayoutState()
            {
                this.bounds = default(RectangleF);
            }
        }
        #region Modules

        /// <summary>
        /// Draw a Row
        /// </summary> 
        private RowLayoutState DrawRow(PdfGridRow row)
        {
            RowLayoutState result = new RowLayoutState();
            float restHeight = 0f;

            // For a row that starts a vertical merge, the height of all rows spanned by its
            // tallest merge is summed so the whole block can be tested against the page.
            if (row.RowSpanExists)
            {
                int rowSpan = 0;
                int index = TargetGrid.Rows.IndexOf(row);
                foreach (PdfGridCell cell in row.Cells)
                {
                    rowSpan = Math.Max(rowSpan, cell.RowSpan);
                }

                for (int rowCounter = index; rowCounter < index + rowSpan; rowCounter++)
                {
                    restHeight += TargetGrid.Rows[rowCounter].Height;
                }

                // When the block exceeds the layout height, each merge is split at the first
                // spanned row that would pass the bottom. Example: a cell spanning 4 rows from
                // index 10 that overflows at row 12 gives nRow 2, so the top cell keeps span 2 and
                // the cell in row 12 takes span 2 with the copied value, format, style and column
                // span, marked as a new merge start.
                if (restHeight > layoutBounds.Height)
                {
                    restHeight = 0f;
                    foreach (PdfGridCell cell in row.Cells)
                    {
                        rowSpan = cell.RowSpan;
                        for (int maxRowSpan = index; maxRowSpan < index + rowSpan; maxRowSpan++)
                        {
                            restHeight += TargetGrid.Rows[maxRowSpan].Height;
                            if (!(layoutBounds.Y + restHeight > clientSize.Height))
                                continue;

                            restHeight -= TargetGrid.Rows[maxRowSpan].Height;
                            for (int cellIndex = 0; cellIndex < TargetGrid.Rows[index].Cells.Count; cellIndex++)
                            {
                                if (TargetGrid.Rows[index].Cells[cellIndex].RowSpan != rowSpan)
                                    continue;

                                int nRow = maxRowSpan - index;
                                // A split at the merge's own first row still leaves a span of 1.
                                TargetGrid.Rows[index].Cells[cellIndex].RowSpan = nRow == 0 ? 1 : nRow;
                                TargetGrid.Rows[maxRowSpan].Cells[cellIndex].RowSpan = rowSpan - nRow;
                                TargetGrid.Rows[maxRowSpan].Cells[cellIndex].StringFormat = TargetGrid.Rows[index].Cells[cellIndex].StringFormat;
                                TargetGrid.Rows[maxRowSpan].Cells[cellIndex].Style = TargetGrid.Rows[index].Cells[cellIndex].Style;
                                TargetGrid.Rows[maxRowSpan].Cells[cellIndex].ColumnSpan = TargetGrid.Rows[index].Cells[cellIndex].ColumnSpan;
                                TargetGrid.Rows[maxRowSpan].Cells[cellIndex].Value = TargetGrid.Rows[index].Cells[cellIndex].Value;
                                TargetGrid.Rows[maxRowSpan - 1].RowSpanExists = false;
                                TargetGrid.Rows[maxRowSpan].Cells[cellIndex].IsRowMergeContinue = false;
                                TargetGrid.Rows[maxRowSpan].Cells[cellIndex].IsRowMergeStart = true;
                            }
                            break;
                        }
                        // Reset after each cell, so after a split only the row's own height is
                        // tested below; without a split the whole spanned block must fit.
                        restHeight = 0f;
                    }
                }
            }

            // A positive RowBreakHeight is the part of a row left over from an earlier page break,
            // so only that part is measured.
            float height = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;

            // A row taller than a whole page is broken across pages when cross-page rows are
            // allowed; otherwise its cells are drawn anyway and Fits is reported false.
            if (height > clientSize.Height)
            {
                if (TargetGrid.AllowCrossPages)
                {
                    result.Fits = true;
                    DrawRowWithBreak(ref result, row, height);
                }
                else
                {
                    result.Fits = false;
                    DrawRowCells(ref result, row, height);
                }
            }
            else if (layoutBounds.Y + height > clientSize.Height || layoutBounds.Y + restHeight > clientSize.Height)
            {
                result.Fits = false;
            }
            else
            {
                result.Fits = true;
                DrawRowCells(ref result, row, height);
            }

            return result;
        }

        /// <summary>
        /// Draw a Row that does not fit to the page area
        /// </summary>
        private void DrawRowWithBreak(ref RowLayoutState result, PdfGridRow row, float height)
        {
            PointF location = layoutBounds.Location;
            result.Bounds = new RectangleF(location, SizeF.Empty);

            // When this is already a continuation, the piece drawn now is a full page high.
            pageBreakHeight = row.RowBreakHeight > 0 ? clientSize.Height : 0;
            // Stores the overflow past the page bottom for the next page, e.g. cursor Y 100,
            // height 900 and client height 800 leave 200.
            row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
            foreach (PdfGridCell cell in row.Cells)
            {
                float cellHeight = cell.fsb();
                // A cell as tall as the whole row that holds a nested grid clears the break
                // height.
                if (cellHeight == height)
                {
                    if (cell.Value is PdfGrid)
                        row.RowBreakHeight = 0;
                    else
                        row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
                }
            }

            // Draw cells
            SizeF cellSize;
            bool hasWidth;
            PdfStringLayoutResult result2 = null;
            for (int columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
            {
                // A span crossing past the range's last column is passed to frn as hasWidth; only
                // a span that ends inside the range marks its following cells as merge
                // continuations.
                if (row.Cells[columnIndex].ColumnSpan + columnIndex > lastColumn + 1)
                {
                    hasWidth = row.Cells[columnIndex].ColumnSpan > 1;
                }
                else
                {
                    hasWidth = false;
                }

                if (!hasWidth)
                {
                    for (int span = 1; span < row.Cells[columnIndex].ColumnSpan; span++)
                    {
                        row.Cells[columnIndex + span].IsCellMergeContinue = true;
                    }
                }

                cellSize = new SizeF(this.TargetGrid.Columns[columnIndex].Width, pageBreakHeight > 0 ? pageBreakHeight : clientSize.Height);

                // A cell still at default formatting takes its column's format when the column's
                // format is not at defaults.
                if (!this.CompareFormat(this.TargetGrid.Columns[columnIndex].Format))
                {
                    if (this.CompareFormat(row.Cells[columnIndex].StringFormat))
                        row.Cells[columnIndex].StringFormat = this.TargetGrid.Columns[columnIndex].Format;
                }

                result2 = row.Cells[columnIndex].frn(canvas, new RectangleF(location, cellSize), hasWidth);

                // While part of the row remains, each cell is marked unfinished and keeps the text
                // frn could not fit, or an empty string.
                if (row.RowBreakHeight > 0 && result2 != null)
                {
                    row.Cells[columnIndex].FinishedDrawingCell = false;
                    row.Cells[columnIndex].RemainingString = (result2.Remainder == null) ? string.Empty : result2.Remainder;
                }

                result.Fits = result.Fits && row.Cells[columnIndex].FinishedDrawingCell;

                location.X += this.TargetGrid.Columns[columnIndex].Width;
            }

            // The cursor advances by the piece drawn: a full page for a continuation, otherwise
            // the row height.
            layoutBounds.Y += (pageBreakHeight > 0) ? pageBreakHeight : height;
            // The size holds the final cursor coordinates rather than a difference from the start
            // location.
            result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
        }

        /// <summary>
        /// Draw the cells of a Row
        /// </summary>
        private void DrawRowCells(ref RowLayoutState result, PdfGridRow row, float height)
        {
            bool isCellMergeContinue;
            PointF location = layoutBounds.Location;
            result.Bounds = new RectangleF(location, SizeF.Empty);

            // Get row height
            height = GetRowCellsHeight(row, height);

            SizeF size;
            PdfStringLayoutResult stringResult;
            // Draw cells
            for (int i = firstColumn; i <= lastColumn; i++)
            {
                // True when a merge crosses past the range end, e.g. lastColumn 3 and a cell at 2
                // spanning 3 gives 5 > 4; otherwise the covered cells are marked as merge
                // continuations.
                isCellMergeContinue = row.Cells[i].ColumnSpan + i > lastColumn + 1 && row.Cells[i].ColumnSpan > 1;
                if (!isCellMergeContinue)
                {
                    for (int span = 1; span < row.Cells[i].ColumnSpan; span++)
                    {
                        row.Cells[i + span].IsCellMergeContinue = true;
                    }
                }

                size = new SizeF(this.TargetGrid.Columns[i].Width, height);

                if (!this.CompareFormat(this.TargetGrid.Columns[i].Format))
                {
                    if (this.CompareFormat(row.Cells[i].StringFormat))
                        row.Cells[i].StringFormat = this.TargetGrid.Columns[i].Format;
                }

                // Under horizontal overflow, a cell whose column span exceeds lastColumn while
                // columns remain past this range records lastColumn as the row's overflow point.
                if (row.Grid.Style.AllowHorizontalOverflow
                    && row.Cells[i].ColumnSpan > lastColumn
                    && lastColumn < row.Cells.Count - 1)
                {
                    row.RowOverflowIndex = lastColumn;
                }

                stringResult = row.Cells[i].frn(canvas, new RectangleF(location, size), isCellMergeContinue);

                if (row.Grid.Style.AllowHorizontalOverflow
                    && row.RowOverflowIndex > 0
                    && row.Cells[i].ColumnSpan > lastColumn)
                {
                    // Text reported through cax is moved into the cell just after the overflow
                    // point, with this cell's format and style, so the next column range draws it.
                    if (stringResult != null && stringResult.cax != null)
                    {
                        row.Cells[row.RowOverflowIndex + 1].Value = stringResult.cax;
                        row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                        row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
                    }
                }

                location.X += this.TargetGrid.Columns[i].Width;
            }

            layoutBounds.Y += height;
            result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
        }

        /// <summary>
        /// Returns the larger of the given height and the fsb() height of any cell in the range
        /// still holding remaining text, e.g. height 20 and such a cell at 35 give 35; with no
        /// remaining text the given height is returned.
        /// </summary>
        private float GetRowCellsHeight(PdfGridRow row, float height)
        {
            float maxHeight = 0f;
            for (int i = firstColumn; i <= lastColumn; i++)
            {
                if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
                {
                    maxHeight = Math.Max(maxHeight, row.Cells[i].fsb());
                }
            }

            return Math.Max(height, maxHeight);
        }
        #endregion
        #endregion
    }
