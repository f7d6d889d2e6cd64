/*
 * Lays out a table's rows onto a single canvas or across successive pages, drawing each cell's
 * background, border and text as it goes. LayoutInBounds stores the canvas and passes the bounds
 * to the base class. LayoutTable validates the column range, computes the column widths once, and
 * then loops over pages, calling LayoutOnPage. LayoutOnPage calls LayoutRow for each header or
 * data row, and LayoutRow measures the cells with LayoutCells and draws them with PrepareCell.
 * Fields shared by these methods hold the current page and its client size, the working bounds,
 * the cell spacing, the column widths, the current row's span map and the leftover text of a row
 * split at a page break. Page, row and cell events are raised to the table around each step, and
 * their handlers can cancel, skip or change bounds, start row, style and spans.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
    /// <summary>
    /// Lays out a <see cref="T:LanvoDex.Tables.PdfTable"/> on a canvas or across pages.
    /// </summary>
    internal class TableLayouter : GridLayoutBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.Tables.TableLayouter"/> class.
        /// </summary>
        internal TableLayouter(PdfTable table)
            : base(table)
        {
        }
        /// <summary>
        /// Gets the table being laid out.
        /// </summary>
        public PdfTable Table()
        {
            return base.jut() as PdfTable;
        }
        /// <summary>
        /// Draws the <see cref="T:LanvoDex.Tables.PdfTable"/> on the specified point of the canvas.
        /// </summary>
        /// <param name="canvas">Canvas for drawing.</param>
        /// <param name="location">Starting point of drawing.</param>
        public void LayoutAt(PdfCanvas canvas, PointF location)
        {
            // An empty size means zero width and height. LayoutTable widens a zero width to the
            // rest of the client width, and LayoutOnPage fills a zero height from the page height
            // when a page is set.
            RectangleF bounds = new RectangleF(location, SizeF.Empty);
            LayoutInBounds(canvas, bounds);
        }
        /// <summary>
        /// Draws the <see cref="T:LanvoDex.Tables.PdfTable"/> within specified boundaries of the canvas.
        /// </summary>
        /// <param name="canvas">Canvas for drawing.</param>
        /// <param name="bounds">Boundaries of drawing.</param>
        public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
        {
            // The canvas is required here because, whenever no page is set, LayoutTable takes its
            // client size from it and every drawing helper falls back to it.
            if (canvas == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 14));

            // Only Bounds is assigned. The canvas is stored in jvc before juw runs so that drawing
            // can use it when there is no page.
            PdfLayoutParams layoutParams = new PdfLayoutParams();
            layoutParams.Bounds = bounds;
            this.jvc = canvas;
            juw(layoutParams);
        }
        /// <summary>
        /// Performs page layout of the table with specified parameters.
        /// </summary>
        /// <param name="param">Parameters of the table layout.</param>
        /// <returns>The result of the table layout.</returns>
        protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
        {
            if (param == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 3));
            // Any text layout format is wrapped as a table format, so that the column range and
            // paginate settings can be read from it.
            PdfTableLayoutFormat format = GetIPdfTableLayoutFormat(param.Format);

            // Check the column range
            if (format != null)
            {
                this.jvh = format.StartColumnIndex;
                this.jvi = format.EndColumnIndex;
            }
            // An end index of zero is treated as unset and replaced with the last column. For
            // example, with five columns and no format, columns 0 through 4 are laid out.
            if (this.jvi == 0)
                this.jvi = Table().Columns.Count - 1;
            // The range must run forward and both ends must lie inside the table's columns;
            // otherwise a PdfTableException is thrown before anything is drawn.
            if (this.jvi < this.jvh)
                throw new PdfTableException(PdfNamedAction.b("", 3));
            int columnCount = Table().Columns.Count;
            if (this.jvh < 0 || this.jvh >= columnCount)
                throw new PdfTableException(PdfNamedAction.b("", 3));
            if (this.jvi >= columnCount)
                throw new PdfTableException(PdfNamedAction.b("", 3));
            if (this.jvi - this.jvh > columnCount)
                throw new PdfTableException(PdfNamedAction.b("", 3));

            // Init variables 
            this.jvg = -2;
            // Clears the leftover row content and the last cell results from any earlier run, so
            // that the first page starts with fresh rows.
            this.jux = null;
            this.juy = null;
            this.jva = param.Page;
            // The page's client size is used when paginating; otherwise the canvas's client size
            // is used. Later bounds and fit checks compare against this size.
            this.jvb = (jva != null) ? jva.GetClientSize() : jvc.ClientSize;
            this.jvd = param.Bounds;
            PdfTableLayoutResult result = null;
            LayoutState layout = null;

            // Adjust layout bounds
            if (format != null && param.Format.UsePaginateBounds)
                this.jvd = base.jut(param);
            // A zero or negative width becomes the client width minus X. For example, a client
            // width of 595 with X at 50 gives 545, and an X beyond the client width throws.
            if (this.jvd.Width <= 0)
            {
                float delta = this.jvb.Width - this.jvd.X;
                if (delta < 0)
                    throw new PdfTableException(PdfNamedAction.b("", 3));
                this.jvd.Width = delta;
            }
            // The adjusted bounds are written back so that RetrieveColumnWidths and later reads of
            // param.Bounds see the real width.
            param.Bounds = this.jvd;
            PdfTableStyle style = Table().Style;
            this.jve = style.CellSpacing;

            // Init run-time variables
            int headerRows;
            // When headers come from rows, the first HeaderRowCount rows are the header and data
            // starts after them; two header rows give a start row of 2. Otherwise the header comes
            // from axgg and data starts at row 0.
            if (style.HeaderSource != PdfHeaderSource.Rows)
                headerRows = 0;
            else
                headerRows = style.HeaderRowCount;
            int startRow = headerRows;
            // Column widths are computed once, from the first page's bounds, and reused on every
            // page.
            this.juz = RetrieveColumnWidths(param.Bounds);
            bool isFirstPage = true;

            // Create main cycle
            while (true)
            {
                // A begin-page handler may cancel, move the bounds or change the start row.
                // Cancelling skips this page's layout and ends the loop.
                bool finish = RaiseBeginPageLayout(this.jva, ref this.jvd, ref startRow);
                LightTableEndPageLayoutEventArgs e = null;
                if (!finish)
                {
                    // Draw/layout the rows of the page
                    layout = LayoutOnPage(startRow, param, isFirstPage);
                    e = RaiseEndPageLayout(layout);
                    // A cancel from the end-page handler also stops the loop after the current
                    // page.
                    bool cancel = (e == null) ? false : e.Cancel;
                    finish = cancel;
                }
                // The loop ends on cancellation or when LayoutOnPage reports that the rows are
                // done, which includes the case of a one-page layout.
                if (finish || layout.IsFinished)
                {
                    result = GetLayoutResult(layout);
                    break;
                }

                // Start new page
                this.jva = base.juw(this.jva);

                // Recalculate bounds
                this.jvb = (jva != null) ? jva.GetClientSize() : jvc.ClientSize;
                isFirstPage = false;
                // Layout resumes at the row where the last page stopped. If that row was split,
                // jux still holds its remainder, so GetRowContent continues that row instead of
                // re-reading it.
                startRow = layout.RowIndex;
                this.jvd = base.jut(param);
                // A zero height moves Y to the top. LayoutOnPage then sizes the height from the
                // page's client height.
                if (this.jvd.Height == 0)
                    this.jvd.Y = 0;
            }
            return result;
        }
        private PdfTableLayoutFormat GetIPdfTableLayoutFormat(PdfTextLayout layout)
        {
            PdfTableLayoutFormat tableLayout = layout as PdfTableLayoutFormat;
            // Create a table format from the given layout
            if (layout != null && tableLayout == null)
                tableLayout = new PdfTableLayoutFormat(layout);
            return tableLayout;
        }
        /// <summary>
        /// Packages the page, the consumed bounds, the row where layout stopped and the last row's
        /// cell results. With no page state it falls back to the current page and empty bounds.
        /// </summary>
        private PdfTableLayoutResult GetLayoutResult(LayoutState layout)
        {
            PdfPageBase returnPage = (layout != null) ? layout.Page : this.jva;
            RectangleF returnBounds = (layout != null) ? layout.Bounds : RectangleF.Empty;
            PdfTableLayoutResult result = new PdfTableLayoutResult(returnPage, returnBounds, layout.RowIndex, this.juy);
            return result;
        }
        /// <summary>
        /// Draws the header, when needed, and then data rows downward within this page's bounds
        /// until the rows run out, a row cannot fit or a handler cancels. It returns the page state
        /// that LayoutTable and the events use.
        /// </summary>
        private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool isFirstPage)
        {
            int currentRow = startRow;
            RectangleF bounds = this.jvd;

            // Canvas size in destination layout mode is not specified, use page size instead
            if (bounds.Height == 0 && jva != null)
                bounds.Height = this.jvb.Height - bounds.Y;

            // Prepare the drawing bounds
            RectangleF cellBounds = bounds;
            PdfTableStyle style = Table().Style;
            PdfPen borderPen = style.BorderPen;
            if (borderPen != null)
                bounds = PreDrawRows(bounds, borderPen, style.BorderOverlapStyle);
            // One cell spacing is reserved at the right and bottom edges. Each row also adds one
            // spacing above itself.
            bounds.Height -= jve;
            bounds.Width -= jve;
            float cellsHeight = 0;
            LayoutState result = new LayoutState();
            bool noRoom = false;

            // Draw header
            bool drawHeader;
            // The header is shown on the first page when enabled, and on later pages only when
            // RepeatHeader is set.
            if (style.ShowHeader)
                drawHeader = isFirstPage ? true : style.RepeatHeader;
            else
                drawHeader = false;
            bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
            int headerRowCount = style.HeaderRowCount;
            // Headers taken from rows are redrawn by restarting at row 0. With zero header rows
            // there is nothing to draw.
            if (drawHeader && !headerFromColumns)
            {
                if (headerRowCount > 0)
                    currentRow = 0;
                else
                    drawHeader = false;
            }
            // A row split on the previous page is set aside while the header is drawn, so that
            // header rows are not taken from it. It is restored once the header is finished.
            string[] brokenContent = this.jux;
            if (drawHeader)
                this.jux = null;
            PdfCanvas canvas = (jva != null) ? jva.Canvas : jvc;

            while (true)
            {
                string[] content = null;
                // A column-sourced header is laid out as row minus one from axgg. When there is
                // none, layout drops straight to the data rows.
                if (drawHeader && headerFromColumns)
                {
                    currentRow = -1;
                    content = Table().axgg();
                    if (content == null)
                    {
                        drawHeader = false;
                        currentRow = startRow;
                        this.jux = brokenContent;
                        continue;
                    }
                    content = RetrieveTableBrokenContent(content);
                }
                else
                    content = GetRowContent(currentRow, param);

                // Null content means there are no more rows, which marks the whole table as
                // finished.
                bool finish = content == null;
                if (content == null)
                    result.IsFinished = true;
                else
                {
                    // Draw/layout the row
                    bounds.Y += jve; // Cell spacing
                    bounds.Height -= jve;
                    // LayoutRow returns true when the row did not complete on this page, and its
                    // out flag reports a cancel from the end-row handler. Either one stops this
                    // page.
                    bool rowFinish = LayoutRow(param, ref currentRow, content, bounds, out cellsHeight, drawHeader, out finish);
                    bounds.Y += cellsHeight;
                    bounds.Height -= cellsHeight;
                    finish |= rowFinish;
                    // A row that consumed no height counts as having no room only when it is the
                    // first row on the page or a header row. For example, a first data row taller
                    // than the page sets this flag and leads to the exception below.
                    noRoom |= cellsHeight <= 0 && (startRow == currentRow ? true : drawHeader);
                    finish |= noRoom;
                }
                if (finish)
                    break;

                // Header is drawn, continue with the data rows
                if (drawHeader && (headerFromColumns || currentRow >= headerRowCount))
                {
                    drawHeader = false;
                    currentRow = startRow;
                    this.jux = brokenContent;
                }
            }

            // Trailing spacing and the border width are added so that the reported height covers
            // the whole table box.
            if (cellsHeight > 0)
                bounds.Y += jve;
            if (borderPen != null)
                bounds.Y += borderPen.Width;

            // Save current bounds
            result.Page = jva;
            result.FirstRowIndex = startRow;
            result.RowIndex = currentRow;
            result.Bounds = cellBounds;
            // The height runs from the top of the outer rectangle to where drawing stopped.
            result.Bounds.Height = bounds.Y - cellBounds.Y;
            RectangleF borderBounds = result.Bounds;
            if (borderPen != null)
            {
                // Move border area to center line of the border
                if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                    borderBounds.Height -= (borderPen.Width / 2);
                borderBounds = PreDrawRows(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

                // Draw the table border
                if (borderBounds.Bottom < jvb.Height)
                {
                    PdfRGBColor color = borderPen.Color;
                    // Alpha runs from 0 to 255 and maps to an opacity from 0 to 1; for example,
                    // 128 gives about 0.5. Save and Restore keep the transparency change local to
                    // this stroke.
                    float opacity = (float)color.A / 255f;
                    canvas.Save();
                    canvas.SetTransparency(opacity);
                    canvas.DrawRectangle(borderPen, borderBounds);
                    canvas.Restore();
                }
            }
            // With no format, or with a OnePage layout, the page is marked finished, so
            // LayoutTable stops after it.
            result.IsFinished |= (param.Format != null) ? param.Format.Layout == PdfLayoutType.OnePage : true;
            // This throws when a row had no room, or when the loop ended while the header was
            // still being drawn and split content was pending.
            if (noRoom || (this.jux != null && drawHeader))
                throw new PdfTableException(PdfNamedAction.b("", 8));
            return result;
        }
        /// <summary>
        /// Keeps only columns jvh through jvi. For example, with jvh at 1 and jvi at 3, the three
        /// entries starting at index 1 are copied.
        /// </summary>
        private string[] RetrieveTableBrokenContent(string[] content)
        {
            string[] result = content;
            if (content != null && (jvh != 0 || jvi != 0))
            {
                int rowsCount = jvi - jvh + 1;
                result = new string[rowsCount];
                Array.Copy(content, jvh, result, 0, rowsCount);
            }
            return result;
        }
        /// <summary>
        /// Overlap moves each edge in by half the pen width, and Inside moves each edge in by the
        /// full width. With a pen width of 2, the rectangle (0,0,100,50) becomes (1,1,98,48) or
        /// (2,2,96,46). A null pen leaves the bounds unchanged, and any other style throws.
        /// </summary>
        private static RectangleF PreDrawRows(RectangleF bounds, PdfPen borderPen, PdfBorderOverlapStyle borderStyle)
        {
            if (borderPen == null)
                return bounds;
            float penWidth = borderPen.Width;
            switch (borderStyle)
            {
                case PdfBorderOverlapStyle.Overlap:
                    float halfPenWidth = penWidth / 2;
                    bounds.X += halfPenWidth;
                    bounds.Y += halfPenWidth;
                    bounds.Width -= penWidth;
                    bounds.Height -= penWidth;
                    break;
                case PdfBorderOverlapStyle.Inside:
                    float doublePenWidth = penWidth * 2;
                    bounds.X += penWidth;
                    bounds.Y += penWidth;
                    bounds.Width -= doublePenWidth;
                    bounds.Height -= doublePenWidth;
                    break;
                default:
                    throw new ArgumentException(PdfNamedAction.b("", 8));
            }
            return bounds;
        }
        /// <summary>
        /// Measures and draws one row, and returns true when the row could not be completed on this
        /// page. rowIndex advances only when every cell's text fit, and the unfit text of each cell
        /// is written back into content.
        /// </summary>
        private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] content, RectangleF rowBounds, out float consumedHeight, bool isHeader, out bool cancel)
        {
            int columnCount = juz.Length;
            PdfStringLayoutResult[] cellLayoutResults = null;
            bool isHeaderStyle;
            // The style depends on whether the row is a header and on whether its index is odd or
            // even.
            PdfCellStyle rowStyle = GetStyle(rowIndex, isHeader, out isHeaderStyle);

            // Notify user
            BeginRowLayoutEventArgs beginRowLayoutEventArgs = GetArgs(rowIndex, rowStyle);
            bool skipRow = false;

            // Clear column span map for the new row
            jvf = null;

            consumedHeight = 0;
            if (beginRowLayoutEventArgs != null)
            {
                cancel = beginRowLayoutEventArgs.Cancel;
                skipRow = beginRowLayoutEventArgs.Skip;
                jvf = beginRowLayoutEventArgs.ColumnSpanMap;
                rowStyle = beginRowLayoutEventArgs.CellStyle;
                ValidateSpanMap();
                // The handler's MinimalHeight sets a floor under the row height.
                consumedHeight = Math.Max(beginRowLayoutEventArgs.MinimalHeight, consumedHeight);
            }
            else
                cancel = false;

            // Calc row height
            if (!cancel)
            {
                float cellsHeight = LayoutCells(param, rowIndex, content, rowBounds, out cellLayoutResults, rowStyle);
                // A positive measured height is raised to that floor. A non-positive one overrides
                // it, so the row still counts as not fitting.
                if (cellsHeight > 0)
                    consumedHeight = Math.Max(cellsHeight, consumedHeight);
                else
                    consumedHeight = cellsHeight;
                // The last row's cell results are kept in juy for the layout result.
                juy = cellLayoutResults;
            }
            // When nothing is drawn, the row counts as broken if cell results are missing or hold
            // leftover text, or if the row's top is at or below the client bottom.
            if (consumedHeight <= 0 || cancel)
            {
                bool result = HasRemainder(cellLayoutResults);
                result |= jvb.Height - rowBounds.Y <= 0;
                return result;
            }
            rowBounds.Height = consumedHeight;
            float rowBottom = rowBounds.Y + rowBounds.Height;
            // With a page, a row reaching past the client height is not drawn. True is returned
            // with rowIndex and jux unchanged, so the next page retries the same row.
            if (rowBottom > jvb.Height && jva != null)
                return true;

            // Prepare for the cell layout
            bool isOnNewRow = false;
            RectangleF cellBounds = rowBounds;
            PdfCanvas canvas = (jva != null) ? jva.Canvas : jvc;
            int skippedCells = 0;
            // A skipped row draws nothing and takes no height. It still advances rowIndex below
            // because no split is recorded.
            if (skipRow)
                consumedHeight = 0;
            else
            {
                for (int cellIndex = 0; cellIndex < columnCount; cellIndex++)
                {
                    cellBounds.Width = RetrieveColumnWidth(cellIndex);
                    // A negative entry marks a cell covered by a span. Such a cell gets no
                    // spacing, no cell events and no X advance, because the spanning cell's width
                    // already includes it.
                    bool isSpanned = (jvf != null) ? jvf[cellIndex] < 0 : false;
                    string cellTextContent = content[cellIndex];
                    bool shouldSkip = false;
                    if (!isSpanned)
                    {
                        cellBounds.X += jve;
                        BeginCellLayoutEventArgs beginCellArgs = RaiseBeginCellLayoutEvent(canvas, rowIndex, cellIndex, cellBounds, cellTextContent);
                        if (beginCellArgs != null)
                            shouldSkip = beginCellArgs.Skip;
                        if (shouldSkip)
                            skippedCells++;
                    }
                    PdfStringLayoutResult cellResult = cellLayoutResults[cellIndex];
                    if (!shouldSkip)
                    {
                        bool ignoreColumnFormat = (beginRowLayoutEventArgs != null) ? beginRowLayoutEventArgs.IgnoreColumnFormat : false;
                        // Header rows drawn in the header style ignore column string formats.
                        if (isHeader && isHeaderStyle)
                            ignoreColumnFormat = true;
                        cellResult = PrepareCell(cellResult, cellBounds, rowIndex, cellIndex, rowStyle, ignoreColumnFormat);
                    }
                    if (!isSpanned)
                        RaiseEndCellLayoutEvent(canvas, rowIndex, cellIndex, cellBounds, cellTextContent);

                    // There is a split
                    string remainder = cellResult.Remainder;
                    if (remainder != null && remainder != string.Empty)
                        isOnNewRow = true;
                    content[cellIndex] = remainder;
                    if (!isSpanned)
                        cellBounds.X += cellBounds.Width;
                }
            }
            // When every cell was skipped, the row takes no height.
            if (skippedCells == columnCount)
                consumedHeight = 0;

            // Store information about drawing broken here
            if (isOnNewRow)
                jux = content;
            else
            {
                jux = null;
                // Move to the next row
                rowIndex = rowIndex + 1;
            }
            // The end-row event receives the already-advanced index for a completed row, and its
            // cancel is passed back to LayoutOnPage.
            cancel = RaiseEndRowLayout(rowIndex, !isOnNewRow, rowBounds);
            return isOnNewRow;
        }
        /// <summary>
        /// Marks the cells after each span greater than one as covered. For example, [3,0,0,1]
        /// becomes [3,-1,-1,1]. The i-- undoes one step so that the for loop's increment lands on
        /// the first unmarked entry. A negative entry left by the handler throws.
        /// </summary>
        private void ValidateSpanMap()
        {
            if (jvf == null)
                return;
            int count = jvf.Length;
            for (int i = 0; i < count; i++)
            {
                int span = jvf[i];
                if (span > 1)
                {
                    // Mark the cells covered by the span
                    int end = span + i;
                    i++;
                    while (i < end && i < count)
                    {
                        jvf[i] = -1;
                        i++;
                    }
                    i--;
                }
                else if (span < 0)
                    throw new PdfTableException(PdfNamedAction.b("", 0));
            }
        }
        /// <summary>
        /// Missing results count as a remainder, so the row is treated as not finished.
        /// </summary>
        private static bool HasRemainder(PdfStringLayoutResult[] results)
        {
            if (results == null)
                return true;
            foreach (PdfStringLayoutResult result in results)
            {
                if (result.Remainder != null && result.Remainder != string.Empty)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Measures every cell's text within its inner width and the available height, and returns
        /// the row height including padding and borders. It returns 0 when it pushes the whole row
        /// to the next page or when nothing fits.
        /// </summary>
        private float LayoutCells(PdfLayoutParams param, int rowIndex, string[] content, RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
        {
            int columnCount = content.Length;
            float height = 0;
            // Height is only limited when there is a page: it is the smaller of the room left to
            // the client bottom and the row bounds height. On a bare canvas it stays 0.
            if (jva != null)
                height = Math.Min(jvb.Height - rowBounds.Y, rowBounds.Height);
            SizeF cellSize = new SizeF(juz[0], height);
            float penWidth = cellStyle.BorderPen.Width;
            float padding = Table().Style.CellPadding;
            bool penOverlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            height = 0;
            // The width helper is reused for heights. It subtracts the pen once for overlap or
            // twice otherwise, and then twice the padding. For example, 100 with a pen of 1
            // without overlap and a padding of 2 gives 100 - 2 - 4 = 94.
            cellSize.Height = PostProcessColumnWidth(cellSize.Height, penWidth, penOverlap);
            if (padding > 0)
                cellSize.Height = PostProcessColumnWidth(cellSize.Height, padding, false);
            results = new PdfStringLayoutResult[columnCount];
            PdfColumnCollection columns = Table().Columns;
            for (int i = 0; i < columnCount; i++)
            {
                PdfStringLayoutResult result = null;
                // A covered cell gets an empty result with an empty size and is not measured.
                if (jvf != null && jvf[i] < 0)
                {
                    // This cell is covered by a column span
                    result = new PdfStringLayoutResult();
                    result.cmw = SizeF.Empty;
                }
                else
                {
                    string text = content[i];
                    cellSize.Width = RetrieveColumnWidth(i);
                    cellSize.Width = PostProcessColumnWidth(cellSize.Width, penWidth, penOverlap);
                    if (padding > 0)
                        cellSize.Width = PostProcessColumnWidth(cellSize.Width, padding, false);
                    if (text == null)
                        text = string.Empty;
                    PdfStringLayouter layouter = new PdfStringLayouter();
                    // A column's own string format takes precedence over the style's format.
                    PdfStringFormat format = columns[i].StringFormat;
                    if (format == null)
                        format = cellStyle.StringFormat;
                    result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                    // With the FitElement break, any leftover text moves the row when the table
                    // allows cross-page layout. Without cross-page layout, any leftover text moves
                    // the row regardless of the format.
                    bool breakRow = (param.Format != null) ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                    string remainder = result.Remainder;
                    if (Table().AllowCrossPages)
                        breakRow &= !string.IsNullOrEmpty(remainder);
                    else
                        breakRow = !string.IsNullOrEmpty(remainder);
                    // jvg allows a row to be pushed whole only once. If the same row still does
                    // not fit on the next page, it is split instead of being pushed again.
                    if (breakRow && jvg != rowIndex)
                    {
                        // Move the whole row to the next page
                        Draw(results, columnCount, content);
                        jvg = rowIndex;
                        height = 0;
                        break;
                    }
                    // When no height is left on the page, the cell keeps its whole text in cmv
                    // with an empty cmw, and it adds nothing to the row height.
                    if (cellSize.Height <= 0 && jva != null)
                    {
                        result = new PdfStringLayoutResult();
                        result.cmv = text;
                        result.cmw = SizeF.Empty;
                    }
                    else
                        height = Math.Max(result.ActualSize.Height, height);
                }
                results[i] = result;
            }
            // Padding and pen are added back to the tallest text height, which is first capped to
            // the row bounds when there is a page. For example, text 20 high with a padding of 2
            // and a pen of 1 without overlap gives 20 + 4 + 2 = 26.
            if (height > 0)
            {
                if (jva != null)
                    height = Math.Min(rowBounds.Height, height);
                if (padding > 0)
                    height = PostProcessColumnWidth(height, -padding, false);
                height = PostProcessColumnWidth(height, -penWidth, penOverlap);
            }
            return height;
        }
        /// <summary>
        /// Rebuilds each result with the cell's full content in cmv and an empty cmw size.
        /// </summary>
        private void Draw(PdfStringLayoutResult[] results, int columnCount, string[] content)
        {
            for (int i = 0; i < columnCount; i++)
            {
                PdfStringLayoutResult res = new PdfStringLayoutResult();
                res.cmv = content[i];
                res.cmw = SizeF.Empty;
                results[i] = res;
            }
        }
        /// <summary>
        /// A span greater than one adds the following columns' widths plus one cell spacing each,
        /// and marks those columns as covered. For example, widths [100,80,60] with a spacing of 2
        /// and a span of 2 at column 0 give 182. The span is only applied when the map's length
        /// matches the column count.
        /// </summary>
        private float RetrieveColumnWidth(int columnIndex)
        {
            float ret = juz[columnIndex];
            if (jvf != null && jvf.Length == juz.Length)
            {
                // Adjust some cells width to compensate colspan
                int span = jvf[columnIndex];
                if (span > 1)
                {
                    int count = jvf.Length;
                    int endColumn = span + columnIndex;
                    float cellSpacing = Table().Style.CellSpacing;
                    for (int i = columnIndex + 1; i < endColumn && i < count; i++)
                    {
                        ret += juz[i] + cellSpacing;
                        jvf[i] = -1;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// For example, 50 with a pen of 3 and no overlap gives 44. Results below zero are clamped
        /// to 0.
        /// </summary>
        private static float PostProcessColumnWidth(float columnWidth, float penWidth, bool penOverlap)
        {
            if (!penOverlap)
                columnWidth -= (penWidth * 2);
            else
                columnWidth -= penWidth;
            if (columnWidth < 0)
                columnWidth = 0;
            return columnWidth;
        }
        /// <summary>
        /// Draws one cell's background, border and text inside the given bounds, and returns the
        /// layout result it drew from.
        /// </summary>
        private PdfStringLayoutResult PrepareCell(PdfStringLayoutResult result, RectangleF cellBounds, int row, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
        {
            PdfCanvas page = (jva != null) ? jva.Canvas : jvc;
            bool penOverlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            float padding = Table().Style.CellPadding;
            PdfPen borderPen = cellStyle.BorderPen;
            PdfBrush background = cellStyle.BackgroundBrush;

            // This cell is covered by a column span
            if (jvf != null && jvf[column] == -1)
                return new PdfStringLayoutResult();
            // For the Inside style, the cell is first inset by half a pen so that the border
            // stroke stays within the cell.
            if (!penOverlap)
                cellBounds = PreDrawRows(cellBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // Handle background drawing
            if (background != null)
            {
                float opacity = GetAlpha(background);
                page.Save();
                page.SetTransparency(opacity);
                page.DrawRectangle(null, background, cellBounds);
                page.Restore();
            }
            if (borderPen != null)
            {
                PdfRGBColor color = borderPen.Color;
                float opacity = (float)color.A / 255f;
                page.Save();
                page.SetTransparency(opacity);
                page.DrawRectangle(borderPen, null, cellBounds);
                page.Restore();
            }
            // A further half-pen inset and then the padding give the text area. For example,
            // (0,0,100,30) with an overlap pen of 2 and a padding of 3 becomes (1,1,98,28) and
            // then (4,4,92,22).
            cellBounds = PreDrawRows(cellBounds, borderPen, PdfBorderOverlapStyle.Overlap);
            if (padding > 0)
            {
                cellBounds.X += padding;
                cellBounds.Y += padding;
                cellBounds.Width -= (padding * 2);
                cellBounds.Height -= (padding * 2);
            }
            // An empty result still gets its background and border drawn, but no text.
            if (result.Empty)
                return result;

            PdfColumn columnInfo = Table().Columns[column];
            PdfStringFormat sf = ignoreColumnFormat ? cellStyle.StringFormat : columnInfo.StringFormat;
            if (sf == null)
                sf = cellStyle.StringFormat;
            RectangleF layoutBounds = cellBounds;
            // When the text area has collapsed to zero or less on an axis, the rectangle that cgi
            // returns for the measured size is used on that axis instead.
            RectangleF originalBounds = page.cgi(result.ActualSize, layoutBounds.X, layoutBounds.Y, sf);
            if (layoutBounds.Width <= 0)
            {
                layoutBounds.X = originalBounds.X;
                layoutBounds.Width = originalBounds.Width;
            }
            if (layoutBounds.Height <= 0)
            {
                layoutBounds.Y = originalBounds.Y;
                layoutBounds.Height = originalBounds.Height;
            }
            page.cgi(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, layoutBounds, sf);
            return result;
        }
        /// <summary>
        /// Header rows use the header style, odd rows the alternate style and even rows the default
        /// style; row 3, for example, is alternate. A missing style falls back to the default and
        /// clears isHeaderStyle.
        /// </summary>
        private PdfCellStyle GetStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
        {
            PdfTableStyle style = Table().Style;
            PdfCellStyle cellStyle;
            isHeaderStyle = false;
            if (isHeader)
            {
                cellStyle = style.HeaderStyle;
                isHeaderStyle = true;
            }
            else if ((rowIndex & 1) > 0)
                cellStyle = style.AlternateStyle;
            else
                cellStyle = style.DefaultStyle;
            if (cellStyle == null)
            {
                cellStyle = style.DefaultStyle;
                isHeaderStyle = false;
            }
            return cellStyle;
        }
        /// <summary>
        /// The available width subtracts one spacing before each column and one after the last,
        /// plus the pen, which is doubled for the Inside style. For example, 500 with three
        /// columns, a spacing of 2 and an Inside pen of 1 gives 500 - 8 - 2 = 490.
        /// </summary>
        private float[] RetrieveColumnWidths(RectangleF bounds)
        {
            int columnCount = jvi - jvh + 1;
            PdfTableStyle style = Table().Style;
            PdfPen borderPen = style.BorderPen;
            float penWidth = (borderPen != null) ? borderPen.Width : 0;
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
                penWidth *= 2;
            float width = bounds.Width - style.CellSpacing * (columnCount + 1) - penWidth;
            return Table().Columns.axhm(width, jvh, jvi);
        }
        private string[] GetRowContent(int rowIndex, PdfLayoutParams param)
        {
            // Continue the row that was broken on the previous page
            if (jux != null)
                return jux;
            string[] content = Table().axgf(ref rowIndex);
            content = RetrieveTableBrokenContent(content);
            return content;
        }
        /// <summary>
        /// A solid brush gives its colour's alpha. A linear gradient uses its first colour, or its
        /// first interpolation colour when both linear colours are empty or fully transparent. Any
        /// other brush is treated as opaque.
        /// </summary>
        private float GetAlpha(PdfBrush brush)
        {
            PdfSolidBrush solidBrush = brush as PdfSolidBrush;
            PdfLinearGradientBrush linearBrush = brush as PdfLinearGradientBrush;
            float opacity = 1;

            if (solidBrush != null)
            {
                PdfRGBColor solidColor = solidBrush.Color;
                opacity = (float)solidColor.A / 255f;
            }
            else if (linearBrush != null)
            {
                PdfRGBColor color = new PdfRGBColor(0, 0, 0);
                PdfRGBColor color2 = new PdfRGBColor(0, 0, 0);
                PdfRGBColor[] linearColors = linearBrush.LinearColors;
                PdfColorBlend interpolationColors = null;

                if (linearColors != null)
                {
                    color = linearColors[0];
                    color2 = linearColors[1];
                }
                if ((color.IsEmpty && color2.IsEmpty) || (color.A == 0 && color2.A == 0))
                {
                    interpolationColors = linearBrush.InterpolationColors;
                    color = interpolationColors.Colors[0];
                }
                opacity = (float)color.A / 255f;
            }
            return opacity;
        }
        /// <summary>
        /// Raised only when enabled. The handler's bounds and start row are copied back through the
        /// ref parameters, and its cancel flag is returned.
        /// </summary>
        private bool RaiseBeginPageLayout(PdfPageBase newPage, ref RectangleF bounds, ref int startRow)
        {
            bool result = false;
            if (base.jut().RaiseBeginPageLayout)
            {
                LightTableBeginPageLayoutEventArgs args =
                        new LightTableBeginPageLayoutEventArgs(bounds, newPage, startRow);
                base.jut().bud(args);
                result = args.Cancel;
                bounds = args.Bounds;
                startRow = args.StartRowIndex;
            }
            return result;
        }
        private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState layout)
        {
            LightTableEndPageLayoutEventArgs e = null;
            if (base.jut().RaiseEndPageLayout)
            {
                PdfTableLayoutResult result = GetLayoutResult(layout);
                // When no split is pending, RowIndex already points past the last completed row,
                // so it is decremented; for example, rows 0 to 4 done gives RowIndex 5 and an end
                // row of 4. A pending split keeps the partial row in the range.
                int endRow = layout.RowIndex;
                if (jux == null)
                    endRow--;
                e = new LightTableEndPageLayoutEventArgs(result, layout.FirstRowIndex, endRow);
                base.jut().bud(e);
            }
            return e;
        }
        private BeginRowLayoutEventArgs GetArgs(int rowIndex, PdfCellStyle cellStyle)
        {
            // Returns null when the event is disabled, and LayoutRow then keeps its own style and
            // uses no span map.
            BeginRowLayoutEventArgs e = null;
            if (Table().RaiseBeginRowLayout)
            {
                e = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
                Table().axgf(e);
            }
            return e;
        }
        private bool RaiseEndRowLayout(int rowIndex, bool isCompleted, RectangleF rowBounds)
        {
            // Returns false when the event is disabled, so layout simply continues.
            bool cancel = false;
            if (Table().RaiseEndRowLayout)
            {
                EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(rowIndex, isCompleted, rowBounds);
                Table().axgf(e);
                cancel = e.Cancel;
            }
            return cancel;
        }
        private BeginCellLayoutEventArgs RaiseBeginCellLayoutEvent(PdfCanvas canvas, int row, int column, RectangleF bounds, string contents)
        {
            // Returns null when the event is disabled, and the cell is then drawn without a skip
            // check.
            BeginCellLayoutEventArgs e = null;
            if (Table().RaiseBeginCellLayout)
            {
                e = new BeginCellLayoutEventArgs(canvas, row, column, bounds, contents);
                Table().axgf(e);
            }

            return e;
        }
        private void RaiseEndCellLayoutEvent(PdfCanvas canvas, int row, int column, RectangleF bounds, string contents)
        {
            if (Table().RaiseEndCellLayout)
            {
                EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(canvas, row, column, bounds, contents);
                Table().axgf(e);
            }
        }

        /// <summary>
        /// Holds the state of the layout on one page.
        /// </summary>
        private class LayoutState
        {
            public PdfPageBase Page;
            public RectangleF Bounds;
            public bool IsFinished;
            public int FirstRowIndex;
            public int RowIndex;

            public LayoutState()
            {
            }
        }
    }
}
