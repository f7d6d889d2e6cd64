/*
 * Lays a PdfTable's text cells out onto a PDF page or onto a bare canvas, and continues onto
 * further pages until every row is placed. LayoutTable checks the column range and computes column
 * widths once, then loops page by page. On each page, LayoutOnPage draws the header and as many
 * rows as fit, and LayoutRow measures each row through LayoutCells and draws it cell by cell
 * through DrawCell. Text that did not fit stays in the row as its remainder, so the next page
 * resumes that row. Shared fields carry the current page, its client size, the working bounds, the
 * widths, the span map and the pending row between calls, while page, row and cell events can
 * cancel, skip or restyle.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
namespace LanvoDex.Tables
{
    /// <summary>
    /// Per-layout state lives in fields, so one instance lays out one table at a time; LayoutTable
    /// clears the pending-row fields at the start of each run.
    /// </summary>
    internal class LightTableLayouter : GridLayouterBase
    {
        /// <summary>
        /// Yields null when jfo() is not a PdfTable; every caller here dereferences the result
        /// without a check.
        /// </summary>
        public PdfTable OwnerTable()
        {
            return (jfo() as PdfTable);
        }

        internal LightTableLayouter(PdfTable table)
            : base(table)
        {
        }

        public void LayoutAt(PdfCanvas canvas, PointF location)
        {
            // An empty size makes LayoutTable stretch the width from location to the right edge of
            // the client area; with no page, the zero height is kept and rows are not checked
            // against a page bottom.
            RectangleF layoutRectangle = new RectangleF(location, SizeF.Empty);
            LayoutOnCanvas(canvas, layoutRectangle);
        }

        public void LayoutOnCanvas(PdfCanvas canvas, RectangleF bounds)
        {
            if (canvas == null)
                throw new ArgumentNullException("currentPage");

            PdfLayoutParams param = new PdfLayoutParams();
            param.Bounds = bounds;

            // Drawing uses this stored canvas whenever the layout has no page.
            this.jfx = canvas;

            // The parameters carry no Page, so jfv stays null and the code draws on jfx.
            jfr(param);
        }

        #region PdfLayoutWidget implementation

        /// <summary>
        /// Performs the layout work.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
        protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
        {
            if (param == null)
                throw new ArgumentNullException("param");

            // A plain PdfTextLayout is wrapped into a table format; a null format stays null and
            // leaves the stored column range as it was.
            PdfTableLayoutFormat format = CreateTableFormat(param.Format);

            if (format != null)
            {
                this.jgc = format.StartColumnIndex;
                this.jgd = format.EndColumnIndex;
            }

            // An end index of 0 means "up to the last column", e.g. with 5 columns it becomes 4.
            if (this.jgd == 0)
                this.jgd = OwnerTable().Columns.Count - 1;

            if (this.jgd < this.jgc)
            {
                throw new PdfTableException("Invalid column");
            }

            int columnCount = OwnerTable().Columns.Count;

            // Example with 4 columns: start 1 and end 3 pass, while a start or end of 4 throws.
            if (this.jgc < 0 || this.jgc >= columnCount || this.jgd >= columnCount || this.jgd - this.jgc > columnCount)
            {
                throw new PdfTableException("Invalid column");
            }

            // The value -2 matches no row index, the header index -1 included, so LayoutCells
            // allows the first row that needs moving to move once.
            this.jgb = -2;
            // Drops the pending remainder row and the last cell results left over from an earlier
            // layout.
            this.jfs = null;
            this.jft = null;

            this.jfv = param.Page;
            // Rows are checked against this client size, taken from the page or, without one, from
            // the canvas.
            this.jfw = this.jfv != null ? this.jfv.GetClientSize() : this.jfx.ClientSize;
            this.jfy = param.Bounds;
            PdfTableLayoutResult finalResult = null;
            PageLayoutState state = null;

            // With paginate bounds set, the bounds come from jfo(param) instead of param.Bounds.
            if (format != null && param.Format.UsePaginateBounds)
                this.jfy = jfo(param);
            // A zero or negative width stretches the table to the right edge, e.g. client width
            // 500 and X 40 give 460; an X past the edge throws.
            if (this.jfy.Width <= 0)
            {
                float diff = this.jfw.Width - this.jfy.X;
                if (diff < 0)
                    throw new PdfTableException("The bounds is not valid.");
                this.jfy.Width = diff;
            }

            // The corrected bounds are written back so GetColumnWidths and the page loop see the
            // same width.
            param.Bounds = this.jfy;

            PdfTableStyle style = this.OwnerTable().Style;
            this.jfz = style.CellSpacing;

            // When header rows are taken from the data rows, body rows start after them, e.g. 2
            // header rows make the first body row index 2.
            int startRowIndex;
            if (style.HeaderSource == PdfHeaderSource.Rows)
                startRowIndex = style.HeaderRowCount;
            else
                startRowIndex = 0;

            // Widths are computed from the first page's bounds and reused on every later page.
            this.jfu = GetColumnWidths(param.Bounds);

            bool firstPage = true;

            while (true)
            {
                // The begin-page handler may cancel, move the bounds or change the start row, and
                // the ref arguments let those changes take effect.
                bool cancel = RaiseBeginPageLayout(this.jfv, ref this.jfy, ref startRowIndex);
                LightTableEndPageLayoutEventArgs endPageArgs = null;

                if (!cancel)
                {
                    state = LayoutOnPage(startRowIndex, param, firstPage);
                    endPageArgs = RaiseEndPageLayout(state);

                    if (endPageArgs != null)
                        cancel = endPageArgs.Cancel;
                    else
                        cancel = false;
                }

                // LayoutOnPage also sets Finished for one-page layouts and when no format is
                // given, so those end after a single page.
                if (cancel || state.Finished)
                    break;

                // next page
                this.jfv = jfr(this.jfv);
                // Each new page gets its own client size, and state.RowIndex resumes at the row
                // that was cut off, whose leftover text is still held in jfs.
                this.jfw = this.jfv != null ? this.jfv.GetClientSize() : this.jfx.ClientSize;
                firstPage = false;
                startRowIndex = state.RowIndex;
                // Later pages take their bounds from jfo(param), not from the first page's bounds.
                this.jfy = jfo(param);

                // A zero height restarts at the top of the new page, and LayoutOnPage then fills
                // the height down to the page bottom.
                if (this.jfy.Height == 0)
                    this.jfy.Y = 0;
            }

            finalResult = CreateLayoutResult(state);
            return finalResult;
        }

        /// <summary>
        /// Creates the format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        private PdfTableLayoutFormat CreateTableFormat(PdfTextLayout format)
        {
            // A value that already is a table format is returned as is.
            PdfTableLayoutFormat newFormat = format as PdfTableLayoutFormat;

            if (format != null && newFormat == null)
            {
                newFormat = new PdfTableLayoutFormat(format);
            }

            return newFormat;
        }

        private PdfTableLayoutResult CreateLayoutResult(PageLayoutState state)
        {
            PdfPageBase finalPage;
            RectangleF finalBounds;

            // Without a page state the result points at the current page with empty bounds and row
            // index 0.
            if (state == null)
            {
                finalPage = this.jfv;
                finalBounds = RectangleF.Empty;
            }
            else
            {
                finalPage = state.Page;
                finalBounds = state.Bounds;
            }

            int lastRowIndex = state != null ? state.RowIndex : 0;

            // jft holds the cell results of the last row laid out, including any leftover text.
            PdfTableLayoutResult result = new PdfTableLayoutResult(
                    finalPage,
                    finalBounds,
                    lastRowIndex,
                    this.jft
            );
            return result;
        }

        /// <summary>
        /// Lays out the rows that fit on the current page.
        /// </summary>
        /// <param name="startRowIndex">Start index of the row.</param>
        /// <param name="param">The layout parameters.</param>
        /// <param name="firstPage">if set to <c>true</c> this is the first page of the table.</param>
        /// <returns>The state of the page where the layout stopped.</returns>
        private PageLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
        {
            int rowIndex = startRowIndex;
            RectangleF bounds = this.jfy;

            // A zero height on a real page means "down to the page bottom", e.g. client height 800
            // and Y 100 give 700.
            if (bounds.Height == 0 && this.jfv != null)
            {
                bounds.Height = this.jfw.Height - bounds.Y;
            }

            // The unshrunk bounds are kept so the reported bounds and the outer border start at
            // the table's top-left corner.
            RectangleF startBounds = bounds;
            PdfTableStyle style = this.OwnerTable().Style;
            PdfPen borderPen = style.BorderPen;

            if (borderPen != null)
                bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);

            // Reserves one cell spacing at the right and bottom; each row then adds one more
            // spacing above itself.
            bounds.Height -= this.jfz;
            bounds.Width -= this.jfz;

            float rowHeight = 0;
            PageLayoutState state = new PageLayoutState();
            bool noSpace = false;

            // The header is drawn on the first page, and on later pages only when RepeatHeader is
            // set.
            bool layoutHeader;
            if (style.ShowHeader)
                if (firstPage)
                    layoutHeader = true;
                else
                    layoutHeader = style.RepeatHeader;
            else
                layoutHeader = false;

            bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
            int headerRowCount = style.HeaderRowCount;

            // A header made of data rows restarts reading at row 0, and with no header rows
            // configured no header is drawn.
            if (layoutHeader && !headerFromColumns)
            {
                if (headerRowCount <= 0)
                    layoutHeader = false;
                else
                    rowIndex = 0;
            }

            // A body row's pending remainder is set aside while the header is drawn, so header
            // rows are read fresh, and it is put back once the header is done.
            string[] savedRowMemo = this.jfs;

            if (layoutHeader)
                this.jfs = null;

            PdfCanvas canvas = this.jfv != null ? this.jfv.Canvas : this.jfx;

            while (true)
            {
                string[] row;

                if (layoutHeader && headerFromColumns)
                {
                    // Index -1 marks the header taken from the columns in events and in the style
                    // lookup.
                    rowIndex = -1;
                    row = OwnerTable().asxq();

                    // With no column header text, layout switches straight to the body rows.
                    if (row == null)
                    {
                        layoutHeader = false;
                        rowIndex = startRowIndex;
                        this.jfs = savedRowMemo;
                        continue;
                    }

                    // The column header is cut to the configured column range, just as body rows
                    // are in GetRowStrings.
                    row = TrimToColumnRange(row);
                }
                else
                {
                    row = GetRowStrings(rowIndex, param);
                }

                // A null row means the data is exhausted, which finishes the table.
                bool stop = row == null;

                if (row == null)
                {
                    state.Finished = true;
                }
                else
                {
                    bounds.Y += this.jfz;
                    bounds.Height -= this.jfz;

                    // Layout rows:
                    bool rowIncomplete = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, layoutHeader, out stop);

                    bounds.Y += rowHeight;
                    bounds.Height -= rowHeight;
                    // A row cut by the page bottom stops the page so the rest of it continues on
                    // the next page.
                    stop |= rowIncomplete;
                    // noSpace is set when a row gets no height while it is the page's first body
                    // row or any header row; it makes the page throw below rather than produce
                    // empty pages without end.
                    noSpace |= ((rowHeight <= 0) && ((startRowIndex == rowIndex) || layoutHeader)); // Can't fit header and one row.
                    stop |= noSpace;
                }

                if (stop)
                    break;

                // The header is done after the single column header, or once rowIndex has passed
                // the header row count; body layout then resumes at startRowIndex with the saved
                // remainder.
                if (layoutHeader && (headerFromColumns || rowIndex >= headerRowCount))
                {
                    layoutHeader = false;
                    rowIndex = startRowIndex;
                    this.jfs = savedRowMemo;
                }
            }

            // Trailing spacing is added only when the last row took up height.
            if (rowHeight > 0)
                bounds.Y += this.jfz;

            if (borderPen != null)
                bounds.Y += borderPen.Width;

            state.Page = this.jfv;
            state.StartRowIndex = startRowIndex;
            state.RowIndex = rowIndex;
            state.Bounds = startBounds;
            // The height runs from the original top to just below the last row, spacing and
            // border, e.g. a top of 100 and a final Y of 350 give 250.
            state.Bounds.Height = bounds.Y - startBounds.Y;

            RectangleF borderBounds = state.Bounds;

            if (borderPen != null)
            {
                // With Overlap, only half of the full pen width added above is kept before the
                // shrink.
                if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                    borderBounds.Height -= borderPen.Width / 2f;

                // Moves each edge in by half the pen width before the outer border is stroked.
                borderBounds = ShrinkByBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

                // The outer border is drawn only when its bottom lies above the client height.
                if (borderBounds.Bottom < this.jfw.Height)
                {
                    PdfRGBColor color = borderPen.Color;
                    // Pen alpha 0–255 maps to transparency 0–1, and Save/Restore keeps that
                    // transparency from reaching later drawing.
                    float alpha = color.A / 255f;
                    canvas.Save();
                    canvas.SetTransparency(alpha);
                    canvas.DrawRectangle(borderPen, borderBounds);
                    canvas.Restore();
                }
            }

            bool stopLayout;
            // Without a format, the layout is treated as one page.
            if (param.Format != null)
                stopLayout = param.Format.Layout == PdfLayoutType.OnePage;
            else
                stopLayout = true;

            state.Finished |= stopLayout;

            // Throws when nothing fit, or when the header still had a pending remainder, meaning
            // the header itself did not fit on the page.
            if (noSpace || (this.jfs != null && layoutHeader))
                throw new PdfTableException("The table can not be fit into the page.");

            return state;
        }

        private string[] TrimToColumnRange(string[] row)
        {
            if (row == null)
                return row;

            // When both indices are zero the whole row is kept; otherwise columns jgc to jgd are
            // copied, e.g. 1 to 3 gives 3 strings starting at row[1].
            if (jgc != 0 || jgd != 0)
            {
                int count = jgd - jgc + 1;
                string[] newArray = new string[count];

                Array.Copy(row, jgc, newArray, 0, count);
                row = newArray;
            }

            return row;
        }

        /// <summary>
        /// Overlap moves each edge in by half the pen width, a total shrink of one width, and
        /// Inside moves each edge in by a full width, a total of two; any other style throws. E.g.
        /// width 2 with Overlap turns (0,0,100,50) into (1,1,98,48).
        /// </summary>
        private static RectangleF ShrinkByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
        {
            if (pen == null)
                return bounds;

            float width = pen.Width;

            if (overlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                float halfWidth = width / 2f;
                bounds.X += halfWidth;
                bounds.Y += halfWidth;
                bounds.Width -= width;
                bounds.Height -= width;
            }
            else if (overlapStyle == PdfBorderOverlapStyle.Inside)
            {
                float doubleWidth = width * 2f;
                bounds.X += width;
                bounds.Y += width;
                bounds.Width -= doubleWidth;
                bounds.Height -= doubleWidth;
            }
            else
            {
                throw new ArgumentException("Unsupported border overlap style.");
            }

            return bounds;
        }

        /// <summary>
        /// Lays out a row.
        /// </summary>
        /// <param name="param">The layout parameters.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="row">The texts of the row cells.</param>
        /// <param name="bounds">The start bounds.</param>
        /// <param name="rowHeight">The height of the laid out row.</param>
        /// <param name="isHeader">if set to <c>true</c> the row is a header row.</param>
        /// <param name="cancel">if set to <c>true</c> [cancel].</param>
        /// <returns><c>true</c> if the row was not laid out completely.</returns>
        private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
        {
            // The loop below reads row[column] for each width, so the row array must have one
            // entry per column in the range.
            int columnCount = this.jfu.Length;
            PdfStringLayoutResult[] cellLayoutResults = null;

            bool isHeaderStyle;
            // The style is picked before the begin-row event so that the handler can replace it.
            PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
            BeginRowLayoutEventArgs beginRowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);

            bool skipRow = false;
            // The span map is reset for each row and only comes from the begin-row event.
            this.jga = null;
            rowHeight = 0;

            if (beginRowArgs != null)
            {
                cancel = beginRowArgs.Cancel;
                skipRow = beginRowArgs.Skip;
                this.jga = beginRowArgs.ColumnSpanMap;
                cellStyle = beginRowArgs.CellStyle;
                // Normalized before measuring so that covered columns read -1 in LayoutCells and
                // DrawCell.
                this.NormalizeSpanMap();
                // MinimalHeight gives the row a lower bound on its height.
                rowHeight = Math.Max(beginRowArgs.MinimalHeight, rowHeight);
            }
            else
            {
                cancel = false;
            }

            if (!cancel)
            {
                float cellsHeight = LayoutCells(param, rowIndex, row, bounds, out cellLayoutResults, cellStyle);

                // A zero height from LayoutCells (row moved or no room) overrides the minimal
                // height, so the row counts as not placed.
                if (cellsHeight > 0)
                    rowHeight = Math.Max(cellsHeight, rowHeight);
                else
                    rowHeight = cellsHeight;

                this.jft = cellLayoutResults;
            }

            // When nothing is placed, the row is reported incomplete if any cell has leftover
            // text, if there are no results (cancelled), or if Y is at or below the client height;
            // rowIndex is not advanced.
            if (rowHeight <= 0 || cancel)
            {
                bool incomplete = HasRemainder(cellLayoutResults);
                incomplete |= this.jfw.Height - bounds.Y <= 0;
                return incomplete;
            }

            bounds.Height = rowHeight;
            float bottom = bounds.Y + bounds.Height;

            // A row whose bottom passes the client height of a real page is not drawn; returning
            // true stops the page, and the row is tried again on the next page with the same
            // index.
            if (bottom > this.jfw.Height && this.jfv != null)
                return true;

            bool hasRemainder = false;
            RectangleF cellBounds = bounds;
            PdfCanvas canvas = this.jfv != null ? this.jfv.Canvas : this.jfx;
            int skippedCells = 0;

            // A skipped row draws nothing and takes no height, yet hasRemainder stays false, so
            // the index still moves on to the next row.
            if (skipRow)
            {
                rowHeight = 0;
            }
            else
            {
                for (int column = 0; column < columnCount; column++)
                {
                    cellBounds.Width = this.GetSpannedWidth(column);

                    // A negative entry marks a column covered by a span to its left.
                    bool spanned = this.jga != null ? this.jga[column] < 0 : false;
                    string text = row[column];
                    bool skipCell = false;

                    if (!spanned)
                    {
                        // Spacing comes before each visible cell; covered columns neither add
                        // spacing nor move X, because their width already belongs to the spanning
                        // cell.
                        cellBounds.X += this.jfz;
                        BeginCellLayoutEventArgs beginCellArgs = RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);

                        if (beginCellArgs != null)
                            skipCell = beginCellArgs.Skip;

                        if (skipCell)
                            skippedCells++;
                    }

                    // A skipped cell keeps its measured result, so its leftover text still decides
                    // whether the row continues.
                    PdfStringLayoutResult cellResult = cellLayoutResults[column];

                    if (!skipCell)
                    {
                        bool ignoreColumnFormat = beginRowArgs != null ? beginRowArgs.IgnoreColumnFormat : false;

                        // Rows drawn in the header style ignore the column formats.
                        if (isHeader && isHeaderStyle)
                            ignoreColumnFormat = true;

                        cellResult = DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                    }

                    if (!spanned)
                        RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);

                    string remainder = cellResult.Remainder;

                    if (remainder != null && remainder != string.Empty)
                        hasRemainder = true;

                    // Each cell's text is replaced by what did not fit, so on the next page the
                    // same array is laid out again with only the leftover text.
                    row[column] = remainder;

                    if (!spanned)
                        cellBounds.X += cellBounds.Width;
                }
            }

            // When every cell was skipped, the row takes no height.
            if (skippedCells == columnCount)
                rowHeight = 0;

            // With leftover text the row is stored in jfs and rowIndex stays put, so GetRowStrings
            // hands it back next; otherwise the next row is read.
            if (hasRemainder)
            {
                this.jfs = row;
            }
            else
            {
                this.jfs = null;
                rowIndex = rowIndex + 1;
            }

            // The end-row handler's cancel replaces the out flag, which stops the page.
            cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
            return hasRemainder;
        }

        /// <summary>
        /// Rewrites the span map in place so that each column covered by a span above 1 becomes -1,
        /// e.g. [3,0,0,1] becomes [3,-1,-1,1]. Spans are cut at the map length, and a negative
        /// entry from the handler throws.
        /// </summary>
        private void NormalizeSpanMap()
        {
            if (this.jga == null)
                return;

            int spanCount = this.jga.Length;
            int columnNumber = 0;

            while (columnNumber < spanCount)
            {
                int columnSpan = jga[columnNumber];

                if (columnSpan > 1)
                {
                    int end = columnSpan + columnNumber;
                    columnNumber++;
                    // 将被跨越的列标识为不可用
                    while (columnNumber < end && columnNumber < spanCount)
                    {
                        jga[columnNumber] = -1;
                        columnNumber++;
                    }
                    columnNumber--;
                }
                else if (columnSpan < 0)
                {
                    throw new PdfTableException("Invalid column span map");
                }

                columnNumber++;
            }
        }

        /// <summary>
        /// Null results count as unfinished; otherwise the method returns true only when some cell
        /// has non-empty leftover text.
        /// </summary>
        private bool HasRemainder(PdfStringLayoutResult[] results)
        {
            PdfStringLayoutResult result;
            if (results == null)
            {
                return true;
            }

            PdfStringLayoutResult[] layoutResults = results;

            for (int i = 0; i < layoutResults.Length; i++)
            {
                result = layoutResults[i];

                if (result.Remainder != null)
                {
                    if (result.Remainder != string.Empty)
                    {
                        return true;
                    }
                }
            }

            return false;    
        }

        /// <summary>
        /// Measures each cell of a row without drawing it, and returns the row height including
        /// padding and border, or 0 when the row must move to the next page or nothing fits.
        /// </summary>
        private float LayoutCells(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] cellLayoutResults, PdfCellStyle cellStyle)
        {
            int columnCount = row.Length;
            float height = 0;

            // On a page the available height is the smaller of the space down to the client bottom
            // and the row bounds; without a page it stays 0.
            if (this.jfv != null)
                height = Math.Min(this.jfw.Height - bounds.Y, bounds.Height);

            // The width is replaced for each column below; jfu[0] only fills in a first value.
            SizeF available = new SizeF(this.jfu[0], height);

            float borderWidth = cellStyle.BorderPen.Width;
            float cellPadding = this.OwnerTable().Style.CellPadding;
            bool isBorderOverlap = this.OwnerTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;

            height = 0;

            // Overlap subtracts one border width and other styles subtract two, padding is always
            // subtracted twice, and results below zero clamp to 0, e.g. 100 - 2 - 8 = 90 for
            // border 1 without overlap and padding 4.
            available.Height = ShrinkSize(available.Height, borderWidth, isBorderOverlap);

            if (cellPadding > 0)
                available.Height = ShrinkSize(available.Height, cellPadding, false);

            cellLayoutResults = new PdfStringLayoutResult[columnCount];
            PdfColumnCollection columns = this.OwnerTable().Columns;

            for (int column = 0; column < columnCount; column++)
            {
                PdfStringLayoutResult layoutResult;

                // Covered columns get an empty-size result and are not measured.
                if (this.jga != null && this.jga[column] < 0)
                {
                    layoutResult = new PdfStringLayoutResult();
                    layoutResult.cci = SizeF.Empty;
                    cellLayoutResults[column] = layoutResult;
                    continue;
                }

                string text = row[column];
                available.Width = this.GetSpannedWidth(column);
                available.Width = ShrinkSize(available.Width, borderWidth, isBorderOverlap);

                if (cellPadding > 0)
                    available.Width = ShrinkSize(available.Width, cellPadding, false);

                if (text == null)
                    text = string.Empty;

                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's own format is used for measuring when it has one, and the cell
                // style's format otherwise.
                PdfStringFormat format = columns[column].StringFormat;

                if (format == null)
                    format = cellStyle.StringFormat;

                layoutResult = layouter.Layout(text, cellStyle.Font, format, available);

                bool moveRow;
                if (param.Format != null)
                    moveRow = param.Format.Break == PdfLayoutBreakType.FitElement;
                else
                    moveRow = false;

                string remainder = layoutResult.Remainder;

                // With cross-page rows disallowed, any leftover text moves the row; with them
                // allowed, only a FitElement break with leftover text does.
                if (!this.OwnerTable().AllowCrossPages)
                    moveRow = !string.IsNullOrEmpty(remainder);
                else
                    moveRow &= !string.IsNullOrEmpty(remainder);

                // A row is moved at most once: jgb records its index, so if it still does not fit
                // on the next page it is split there. Returning 0 keeps LayoutRow from drawing it
                // or advancing its index.
                if (moveRow && this.jgb != rowIndex)
                {
                    this.FillWholeRow(cellLayoutResults, columnCount, row);
                    this.jgb = rowIndex;
                    return 0;
                }

                // With no room left on a real page, the cell gets an empty-size result that holds
                // its whole text, and its height does not count.
                if (available.Height <= 0 && this.jfv != null)
                {
                    layoutResult = new PdfStringLayoutResult();
                    layoutResult.ccf = text;
                    layoutResult.cci = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = layoutResult.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }

                cellLayoutResults[column] = layoutResult;
            }

            if (height <= 0)
                return height;

            if (this.jfv != null)
                height = Math.Min(bounds.Height, height);

            // Negative widths add padding and border back, e.g. text 90 high with padding 4 and
            // border 1 without overlap gives 90 + 8 + 2 = 100.
            if (cellPadding > 0)
                height = ShrinkSize(height, -cellPadding, false);

            height = ShrinkSize(height, -borderWidth, isBorderOverlap);
            return height;
        }

        /// <summary>
        /// Gives each column a new empty-size result that keeps the whole cell text, used when a
        /// row is moved to the next page.
        /// </summary>
        private void FillWholeRow(PdfStringLayoutResult[] results, int count, string[] row)
        {
            for (int i = 0; i < count; i++)
            {
                PdfStringLayoutResult result = new PdfStringLayoutResult();
                result.ccf = row[i];
                result.cci = SizeF.Empty;
                results[i] = result;
            }
        }

        /// <summary>
        /// Adds each covered column's width plus one cell spacing, e.g. widths 100, 50, 50 with
        /// span 3 and spacing 2 give 100 + 52 + 52 = 204, and marks the covered columns -1. The
        /// span map is used only when its length matches the column count.
        /// </summary>
        private float GetSpannedWidth(int column)
        {
            float result = jfu[column];

            if (jga != null && jga.Length == jfu.Length)
            {
                int columnSpan = jga[column];

                if (columnSpan > 1)
                {
                    int spanCount = jga.Length;
                    int end = columnSpan + column;
                    float cellSpacing = OwnerTable().Style.CellSpacing;

                    for (int columnNumber = column + 1; columnNumber < end && columnNumber < spanCount; columnNumber++)
                    {
                        result += jfu[columnNumber] + cellSpacing;
                        jga[columnNumber] = -1;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Subtracts width once for overlap and twice otherwise, clamping at 0; a negative width
        /// makes the value larger instead.
        /// </summary>
        private static float ShrinkSize(float value, float width, bool isBorderOverlap)
        {
            if (isBorderOverlap)
            {
                value -= width;
            }
            else
            {
                value -= width * 2;
            }

            if (value < 0)
                value = 0;

            return value;
        }

        private PdfStringLayoutResult DrawCell(PdfStringLayoutResult layoutResult, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
        {
            PdfCanvas canvas = this.jfv != null ? this.jfv.Canvas : this.jfx;
            bool isBorderOverlap = OwnerTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            float cellPadding = OwnerTable().Style.CellPadding;
            PdfPen borderPen = cellStyle.BorderPen;
            PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

            // A covered column draws nothing and returns a new empty result.
            if (this.jga != null && this.jga[columnIndex] == -1)
                return new PdfStringLayoutResult();

            // Without overlap, the cell is first shrunk by half its pen width so that the border
            // stays inside the cell bounds.
            if (!isBorderOverlap)
                bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // The background is painted first, so the border and text are drawn over it.
            if (backgroundBrush != null)
            {
                float brushAlpha = this.GetBrushAlpha(backgroundBrush);
                canvas.Save();
                canvas.SetTransparency(brushAlpha);
                canvas.DrawRectangle(null, backgroundBrush, bounds);
                canvas.Restore();
            }

            if (borderPen != null)
            {
                PdfRGBColor color = borderPen.Color;
                float penAlpha = color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(penAlpha);
                canvas.DrawRectangle(borderPen, null, bounds);
                canvas.Restore();
            }

            // The text area lies inside the border and then inside the padding on every side.
            bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

            if (cellPadding > 0)
            {
                bounds.X += cellPadding;
                bounds.Y += cellPadding;
                bounds.Width -= cellPadding * 2;
                bounds.Height -= cellPadding * 2;
            }

            // An empty result gets only its background and border.
            if (layoutResult.Empty)
                return layoutResult;

            PdfColumn column = OwnerTable().Columns[columnIndex];

            PdfStringFormat format;
            if (ignoreColumnFormat)
                format = cellStyle.StringFormat;
            else
                format = column.StringFormat;

            if (format == null)
                format = cellStyle.StringFormat;

            RectangleF textBounds = bounds;
            // The rectangle btq returns for the text's actual size and format fills in X and
            // width, or Y and height, when the text area has none left.
            RectangleF alignedBounds = canvas.btq(layoutResult.ActualSize, textBounds.X, textBounds.Y, format);

            if (textBounds.Width <= 0)
            {
                textBounds.X = alignedBounds.X;
                textBounds.Width = alignedBounds.Width;
            }

            if (textBounds.Height <= 0)
            {
                textBounds.Y = alignedBounds.Y;
                textBounds.Height = alignedBounds.Height;
            }

            canvas.btq(layoutResult, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);

            return layoutResult;
        }

        /// <summary>
        /// Header rows use HeaderStyle, odd row indexes use AlternateStyle and even ones
        /// DefaultStyle; a missing style falls back to DefaultStyle and clears isHeaderStyle.
        /// </summary>
        private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
        {
            PdfCellStyle result;

            PdfTableStyle style = OwnerTable().Style;
            isHeaderStyle = false;
            if (isHeader)
            {
                result = style.HeaderStyle;
                isHeaderStyle = true;
            }
            else if ((rowIndex & 1) > 0)
                result = style.AlternateStyle;
            else
                result = style.DefaultStyle;

            if (result == null)
            {
                result = style.DefaultStyle;
                isHeaderStyle = false;
            }

            return result;

        }

        /// <summary>
        /// Width left for the columns is the bounds width minus one spacing per gap with both outer
        /// edges counted (columns + 1), minus the border, doubled for Inside. E.g. width 500 with 3
        /// columns, spacing 2 and pen 1 overlapping gives 500 - 8 - 1 = 491, which is passed to
        /// asyv with the column range.
        /// </summary>
        private float[] GetColumnWidths(RectangleF bounds)
        {
            int columnSpan = jgd - jgc + 1;
            PdfTableStyle style = OwnerTable().Style;
            PdfPen borderPen = style.BorderPen;

            float borderWidth = borderPen != null ? borderPen.Width : 0;

            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
                borderWidth *= 2;

            float separationWidth = bounds.Width - style.CellSpacing * (columnSpan + 1) - borderWidth;
            float[] result = OwnerTable().Columns.asyv(separationWidth, jgc, jgd);
            return result;
        }

        /// <summary>
        /// A pending remainder row comes first; otherwise the row at rowIndex is read and trimmed
        /// to the column range.
        /// </summary>
        private string[] GetRowStrings(int rowIndex, PdfLayoutParams param)
        {
            string[] result;

            if (jfs != null)
                return jfs;

            result = OwnerTable().asxp(ref rowIndex);
            result = TrimToColumnRange(result);

            return result;

        }

        /// <summary>
        /// Solid brushes use their color's alpha, and linear gradients use their first color, or
        /// the first blend color when both end colors are empty or fully transparent; any other
        /// brush counts as opaque (1).
        /// </summary>
        private float GetBrushAlpha(PdfBrush brush)
        {
            float result = 1f;

            PdfSolidBrush solid = brush as PdfSolidBrush;
            PdfLinearGradientBrush grad = brush as PdfLinearGradientBrush;
            if (solid != null)
            {
                PdfRGBColor color = solid.Color;
                result = color.A / 255f;
            }
            else if (grad != null)
            {
                PdfRGBColor startColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
                PdfRGBColor endColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);

                PdfRGBColor[] colors = grad.LinearColors;

                if (colors != null)
                {
                    startColor = colors[0];
                    endColor = colors[1];
                }

                if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0))
                {
                    PdfColorBlend blend = grad.InterpolationColors;
                    startColor = blend.Colors[0];
                }

                result = startColor.A / 255f;
            }

            return result;
        }

        /// <summary>
        /// With page-begin events turned off, the bounds and start row are left unchanged and the
        /// page is not cancelled.
        /// </summary>
        private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
        {
            bool cancel = false;
            if (jfo().RaiseBeginPageLayout)
            {
                var args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
                jfo().bhd(args);
                cancel = args.Cancel;
                bounds = args.Bounds;
                startRowIndex = args.StartRowIndex;
            }

            return cancel;
        }

        private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
        {
            LightTableEndPageLayoutEventArgs result = null;

            if (jfo().RaiseEndPageLayout)
            {
                PdfTableLayoutResult layoutResult = CreateLayoutResult(state);
                int endRowIndex = state.RowIndex;

                // Without a pending remainder the last row was finished and RowIndex already
                // points past it, so one is subtracted to report the last row drawn, e.g. rows 0–4
                // done give RowIndex 5 and an end index of 4.
                if (jfs == null)
                    endRowIndex--;

                result = new LightTableEndPageLayoutEventArgs(layoutResult, state.StartRowIndex, endRowIndex);
                jfo().bhd(result);
            }

            return result;
        }

        /// <summary>
        /// Returns null when row events are turned off, and LayoutRow then uses its own defaults.
        /// </summary>
        private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
        {
            BeginRowLayoutEventArgs args = null;
            if (OwnerTable().RaiseBeginRowLayout)
            {
                args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
                OwnerTable().asxp(args);
            }
            return args;
        }

        /// <summary>
        /// Returns false, meaning not cancelled, when row-end events are turned off.
        /// </summary>
        private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
        {
            bool result = false;
            if (OwnerTable().RaiseEndRowLayout)
            {
                EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
                OwnerTable().asxp(args);
                result = args.Cancel;
            }
            return result;
        }

        /// <summary>
        /// Returns null when cell events are turned off, and LayoutRow treats that as not skipped.
        /// </summary>
        private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
        {
            BeginCellLayoutEventArgs result = null;
            if (OwnerTable().RaiseBeginCellLayout)
            {
                result = new BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
                OwnerTable().asxp(result);
            }
            return result;
        }

        /// <summary>
        /// Only raised for columns not covered by a span, after the cell is drawn or skipped.
        /// </summary>
        private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
        {

            if (OwnerTable().RaiseEndCellLayout)
            {
                EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
                OwnerTable().asxp(args);
            }
        }
        #endregion

        /// <summary>
        /// Holds one page's outcome: its page, the bounds from the table top to below the last row,
        /// the row range, and whether the table is done.
        /// </summary>
        private class PageLayoutState
        {
            public PdfPageBase Page;
            public RectangleF Bounds;
            public bool Finished;
            public int StartRowIndex;
            /// <summary>
            /// Next row to lay out, or the row that was only partly drawn while a remainder is
            /// pending.
            /// </summary>
            public int RowIndex;

            public PageLayoutState()
            {
            }
        }
    }
}
