/*
 * Lays out a PdfTable's rows onto one or more pages, or onto a single canvas when no page is
 * given, and draws each cell's background, border and text. LayoutTable checks the column range,
 * computes column widths once, then runs one pass per page: LayoutOnPage pulls row text (header
 * rows first when required), MeasureRow sizes each row, and LayoutRow and DrawCell draw it, ending
 * in a CellLayoutState. A row whose text does not fit keeps its leftover text in remainingRow, and
 * the next page resumes from that text. Begin and end events for pages, rows and cells are raised
 * around each step, and their arguments can cancel, skip, or change bounds, start row, style or
 * column spans. The private fields carry state between these calls, and LayoutTable resets them at
 * its start.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
    internal class PdfTableLayouter : ElementLayouter
    {
        /// <summary>
        /// Leftover text of a row that only partly fitted, one entry per cropped column. When it is
        /// non-null, GetRowText returns it instead of fetching a fresh row.
        /// </summary>
        private string[] remainingRow;
        /// <summary>
        /// Cell results of the most recently measured row, handed on in every PdfTableLayoutResult.
        /// </summary>
        private PdfStringLayoutResult[] lastRowResults;
        /// <summary>
        /// Widths of the columns from startColumn through endColumn, computed once per LayoutTable
        /// call from the first page's bounds.
        /// </summary>
        private float[] columnWidths;
        /// <summary>
        /// Null means drawing goes straight to currentCanvas, and there is then no page bottom to
        /// stop rows at.
        /// </summary>
        private PdfPageBase currentPage;
        private SizeF currentPageSize;
        private PdfCanvas currentCanvas;
        private RectangleF currentBounds;
        private float cellSpacing;
        /// <summary>
        /// Column span map for the current row, taken from the BeginRowLayout arguments. A value
        /// above 1 spans that many columns and -1 marks a covered column. It is cleared at the
        /// start of every row.
        /// </summary>
        private int[] spanMap;
        /// <summary>
        /// Row index that MeasureRow last pushed off the page. It starts at -2 so that it matches
        /// no body row and not the header index -1. The next attempt at the same row lays it out
        /// with a remainder instead of pushing it again.
        /// </summary>
        private int previousRowIndex;
        /// <summary>
        /// Inclusive column range to draw. An end of 0 is widened to the last column in
        /// LayoutTable.
        /// </summary>
        private int startColumn;
        private int endColumn;

        /// <summary>
        /// The as cast gives null when jim() does not return a PdfTable.
        /// </summary>
        public PdfTable GetTable()
        {
            return jim() as PdfTable;
        }

        internal PdfTableLayouter(PdfTable table)
            : base(table)
        {
        }

        /// <summary>
        /// An empty size gives zero width and height. LayoutTable then widens the width to the
        /// page's right edge, and LayoutOnPage fills the height down to the page bottom when a page
        /// is present.
        /// </summary>
        public void DrawAtPoint(PdfCanvas canvas, PointF location)
        {
            RectangleF bounds = new RectangleF(location, SizeF.Empty);
            this.LayoutInBounds(canvas, bounds);
        }

        public void LayoutInBounds(PdfCanvas canvas, RectangleF layoutRectangle)
        {
            if (canvas == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("s}q\u007ftfa|+fa\u007f", 7));
            }
            // Kept for the passes where no page is set; it supplies both the drawing surface and
            // the client size.
            currentCanvas = canvas;
            jip(new PdfLayoutParams { Bounds = layoutRectangle });
        }

        protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 3));
            }
            PdfTableLayoutFormat format = this.GetTableLayoutFormat(param.Format);
            if (format != null)
            {
                // The format's column indices override the field values; without a format the
                // previous values stay.
                startColumn = format.StartColumnIndex;
                endColumn = format.EndColumnIndex;
            }
            // Zero is read as "through the last column". For example, with 5 columns endColumn
            // becomes 4, and an explicit end of 0 is treated the same way.
            if (endColumn == 0)
            {
                endColumn = GetTable().Columns.Count - 1;
            }
            if (endColumn < startColumn)
            {
                throw new PdfTableException(PdfNamedAction.b("", 3));
            }
            int columnCount = GetTable().Columns.Count;
            // Rejects ranges that start outside the table or end past its last column.
            if (startColumn < 0 || startColumn >= columnCount || endColumn >= columnCount || endColumn - startColumn > columnCount)
            {
                throw new PdfTableException(PdfNamedAction.b("", 3));
            }
            // Per-call state is reset so that a second layout of the same table does not resume an
            // earlier remainder.
            previousRowIndex = -2;
            remainingRow = null;
            lastRowResults = null;
            currentPage = param.Page;
            currentPageSize = (currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize;
            currentBounds = param.Bounds;
            CellLayoutState state = null;
            // With UsePaginateBounds, the starting bounds come from jim(param) instead of
            // param.Bounds.
            if (format != null && param.Format.UsePaginateBounds)
            {
                currentBounds = jim(param);
            }
            // A non-positive width is filled to the right edge. For example, a page width of 595
            // and X of 50 give 545; an X beyond the page width throws.
            if (currentBounds.Width <= 0f)
            {
                float width = currentPageSize.Width - currentBounds.X;
                if (width < 0f)
                {
                    throw new PdfTableException(PdfNamedAction.b("", 3));
                }
                currentBounds.Width = width;
            }
            param.Bounds = currentBounds;
            PdfTableStyle style = GetTable().Style;
            cellSpacing = style.CellSpacing;
            // When header rows are taken from the data rows, body rows start after them. For
            // example, HeaderRowCount 2 makes the first body row index 2.
            int startRow = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
            columnWidths = this.GetColumnWidths(param.Bounds);
            bool firstPage = true;
            while (true)
            {
                // The page event may move the bounds, change the start row or cancel. A cancel
                // skips LayoutOnPage for this pass and ends the loop at the next check.
                bool cancel = this.RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRow);
                if (!cancel)
                {
                    state = this.LayoutOnPage(startRow, param, firstPage);
                    LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // The loop ends on any cancel or when LayoutOnPage reports the table finished,
                // which includes OnePage layouts.
                if (cancel || state.Finished)
                {
                    return this.CreateLayoutResult(state);
                }
                // Moves to the page from jip(currentPage) and recomputes the page size before the
                // next pass.
                currentPage = jip(currentPage);
                currentPageSize = (currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize;
                firstPage = false;
                // LastRowIndex is the first row not yet completed, so a row split across pages
                // continues here.
                startRow = state.LastRowIndex;
                currentBounds = jim(param);
                // Zero-height bounds start at the top of the new page, and LayoutOnPage then
                // stretches the height to the page bottom.
                if (currentBounds.Height == 0f)
                {
                    currentBounds.Y = 0f;
                }
            }
        }

        /// <summary>
        /// Returns the format unchanged when it already is a PdfTableLayoutFormat, wraps any other
        /// format in a new one, and returns null for null.
        /// </summary>
        private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
        {
            PdfTableLayoutFormat result = format as PdfTableLayoutFormat;
            if (format != null && result == null)
            {
                result = new PdfTableLayoutFormat(format);
            }
            return result;
        }

        /// <summary>
        /// Page and bounds come from the page state; lastRowResults adds the cell results of the
        /// last measured row.
        /// </summary>
        private PdfTableLayoutResult CreateLayoutResult(CellLayoutState state)
        {
            PdfPageBase page;
            RectangleF bounds;
            if (state != null)
            {
                bounds = state.Bounds;
                page = state.Page;
            }
            else
            {
                bounds = RectangleF.Empty;
                page = currentPage;
            }
            return new PdfTableLayoutResult(page, bounds, state.LastRowIndex, lastRowResults);
        }

        /// <summary>
        /// Lays out as many rows as fit on the current page, starting at startRow, and optionally
        /// repeats the header first. It draws the table border and returns where the page ended and
        /// whether the table is done.
        /// </summary>
        private CellLayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
        {
            int rowIndex = startRow;
            RectangleF bounds = currentBounds;
            // With a page and no height, the area runs from bounds.Y to the page bottom.
            if (bounds.Height == 0f && currentPage != null)
            {
                bounds.Height = currentPageSize.Height - bounds.Y;
            }
            // The outer rectangle is kept before border and spacing shrink the working bounds; it
            // becomes the result bounds and the border frame.
            RectangleF tableBounds = bounds;
            PdfTableStyle style = GetTable().Style;
            PdfPen borderPen = style.BorderPen;
            if (borderPen != null)
            {
                bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
            }
            // One spacing is reserved for the gap after the last row and one for the right edge,
            // because each row and cell adds its own leading gap.
            bounds.Height -= cellSpacing;
            bounds.Width -= cellSpacing;
            float height = 0f;
            CellLayoutState state = new CellLayoutState();
            bool noProgress = false;
            bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
            // True when the header comes from atss() rather than from the first HeaderRowCount
            // data rows.
            bool headerFromSource = !(style.HeaderSource == PdfHeaderSource.Rows);
            int headerRowCount = style.HeaderRowCount;
            if (drawHeader && !headerFromSource)
            {
                // Header rows taken from the data start at index 0. With a count of 0 there is
                // nothing to repeat, so the header pass is dropped.
                if (headerRowCount > 0)
                {
                    rowIndex = 0;
                }
                else
                {
                    drawHeader = false;
                }
            }
            // The previous page's leftover text is set aside so that the header pass fetches real
            // header rows. It is restored once the header is done.
            string[] savedRow = remainingRow;
            if (drawHeader)
            {
                remainingRow = null;
            }
            PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
            while (true)
            {
                string[] row;
                if (drawHeader && headerFromSource)
                {
                    // -1 marks the header row taken from atss() for styles and events.
                    rowIndex = -1;
                    row = GetTable().atss();
                    // No header row is available, so the pass switches to the body rows with the
                    // saved remainder.
                    if (row == null)
                    {
                        drawHeader = false;
                        rowIndex = startRow;
                        remainingRow = savedRow;
                        continue;
                    }
                    row = this.CropRow(row);
                }
                else
                {
                    row = this.GetRowText(rowIndex, param);
                }
                // A null row means the table has no more rows to lay out.
                bool stop = row == null;
                if (row == null)
                {
                    state.Finished = true;
                }
                else
                {
                    // Each row is preceded by one cell spacing.
                    bounds.Y += cellSpacing;
                    bounds.Height -= cellSpacing;
                    // LayoutRow returns true when the row left text over or did not fit on the
                    // page. It also advances rowIndex when the row finished.
                    bool pageFull = this.LayoutRow(param, ref rowIndex, row, bounds, out height, drawHeader, out stop);
                    bounds.Y += height;
                    bounds.Height -= height;
                    stop |= pageFull;
                    // A zero-height result on the page's first row, or on a header row, means
                    // nothing could be placed. This stops the page and triggers the exception
                    // after the border is drawn.
                    noProgress |= height <= 0f && (startRow == rowIndex || drawHeader);
                    stop |= noProgress;
                }
                if (stop)
                {
                    break;
                }
                // A header from atss() is one row. Data header rows end when rowIndex reaches
                // HeaderRowCount. The body then resumes at startRow with its saved leftover text.
                if (drawHeader && (headerFromSource || rowIndex >= headerRowCount))
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    remainingRow = savedRow;
                }
            }
            // The trailing gap is added only when the last row actually took height.
            if (height > 0f)
            {
                bounds.Y += cellSpacing;
            }
            if (borderPen != null)
            {
                bounds.Y += borderPen.Width;
            }
            state.Page = currentPage;
            state.FirstRowIndex = startRow;
            // rowIndex points at the next row to lay out, because completed rows increment it.
            state.LastRowIndex = rowIndex;
            state.Bounds = tableBounds;
            // The height covers everything from the table top down to the last Y reached,
            // including border and spacing.
            state.Bounds.Height = bounds.Y - tableBounds.Y;
            RectangleF rect = state.Bounds;
            // The frame is drawn around the rows with the pen's alpha as transparency, and only
            // when its bottom lies above the page height.
            if (borderPen != null)
            {
                if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                {
                    rect.Height -= borderPen.Width / 2f;
                }
                rect = ShrinkByBorder(rect, borderPen, PdfBorderOverlapStyle.Overlap);
                if (rect.Bottom < currentPageSize.Height)
                {
                    PdfRGBColor color = borderPen.Color;
                    // Alpha is mapped from 0 to 255 onto 0 to 1; for example, A = 128 gives about
                    // 0.502.
                    float transparency = color.A / 255f;
                    canvas.Save();
                    canvas.SetTransparency(transparency);
                    canvas.DrawRectangle(borderPen, rect);
                    canvas.Restore();
                }
            }
            // Without a format, or with OnePage layout, the table counts as finished after this
            // page even if rows remain.
            bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
            state.Finished |= onePage;
            // Throws when no row could be placed, or when a header row itself left text over.
            if (noProgress || (remainingRow != null && drawHeader))
            {
                throw new PdfTableException(PdfNamedAction.b("", 6));
            }
            return state;
        }

        /// <summary>
        /// Copies the columns startColumn through endColumn into a new array. For example, a start
        /// of 1 and an end of 3 give row[1], row[2] and row[3]. The row is returned unchanged only
        /// when both ends are 0.
        /// </summary>
        private string[] CropRow(string[] row)
        {
            string[] result = row;
            if (row != null && (endColumn != 0 || startColumn != 0))
            {
                int length = endColumn - startColumn + 1;
                result = new string[length];
                Array.Copy(row, startColumn, result, 0, length);
            }
            return result;
        }

        /// <summary>
        /// Overlap moves the edges in by half the pen width and shrinks the size by the full width;
        /// a width of 2 gives X + 1 and Width - 2. Inside moves the edges in by the width and
        /// shrinks the size by twice the width; a width of 2 gives X + 2 and Width - 4. Any other
        /// style throws. A null pen leaves the bounds as they are.
        /// </summary>
        private static RectangleF ShrinkByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
        {
            if (pen != null)
            {
                float width = pen.Width;
                if (overlapStyle == PdfBorderOverlapStyle.Overlap)
                {
                    float half = width / 2f;
                    bounds.X += half;
                    bounds.Y += half;
                    bounds.Width -= width;
                    bounds.Height -= width;
                }
                else if (overlapStyle == PdfBorderOverlapStyle.Inside)
                {
                    float twice = width * 2f;
                    bounds.X += width;
                    bounds.Y += width;
                    bounds.Width -= twice;
                    bounds.Height -= twice;
                }
                else
                {
                    throw new ArgumentException(PdfNamedAction.b("", 6));
                }
            }
            return bounds;
        }

        /// <summary>
        /// Measures and draws one row within bounds. It reports the drawn height, and through
        /// cancel the EndRowLayout cancel flag. It returns true when the row must continue on a
        /// later page.
        /// </summary>
        private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
        {
            int columnCount = columnWidths.Length;
            PdfStringLayoutResult[] cellsLayoutResults = null;
            bool headerStyleUsed;
            PdfCellStyle style = this.GetCellStyle(rowIndex, isHeader, out headerStyleUsed);
            BeginRowLayoutEventArgs beginRowLayoutEventArgs = this.RaiseBeginRowLayout(rowIndex, style);
            bool skipRow = false;
            // Spans apply per row, so a map from an earlier row never carries over.
            spanMap = null;
            height = 0f;
            if (beginRowLayoutEventArgs != null)
            {
                cancel = beginRowLayoutEventArgs.Cancel;
                skipRow = beginRowLayoutEventArgs.Skip;
                spanMap = beginRowLayoutEventArgs.ColumnSpanMap;
                style = beginRowLayoutEventArgs.CellStyle;
                this.ValidateSpanMap();
                // MinimalHeight from the row event sets a floor for the row height.
                height = Math.Max(beginRowLayoutEventArgs.MinimalHeight, height);
            }
            else
            {
                cancel = false;
            }
            if (!cancel)
            {
                float measured = this.MeasureRow(param, rowIndex, row, bounds, out cellsLayoutResults, style);
                // A non-positive measurement overrides MinimalHeight, so a row that MeasureRow
                // pushed to the next page stays at zero and is not drawn.
                if (measured > 0f)
                {
                    height = Math.Max(measured, height);
                }
                else
                {
                    height = measured;
                }
                lastRowResults = cellsLayoutResults;
            }
            // Nothing is drawn. The result is true when the cells still hold text, or when the
            // results are null because a cancel skipped measuring, or when Y is already at or past
            // the page bottom.
            if (height <= 0f || cancel)
            {
                bool full = this.HasRemainder(cellsLayoutResults);
                full |= currentPageSize.Height - bounds.Y <= 0f;
                return full;
            }
            bounds.Height = height;
            float bottom = bounds.Y + bounds.Height;
            // A row that would cross the page bottom is not drawn. Returning true moves it to the
            // next page with its text untouched.
            if (bottom > currentPageSize.Height && currentPage != null)
            {
                return true;
            }
            bool hasRemainder = false;
            RectangleF cellBounds = bounds;
            PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
            int skippedCells = 0;
            if (skipRow)
            {
                // A skipped row draws nothing and takes no height. It still advances rowIndex
                // below, because no remainder is recorded.
                height = 0f;
            }
            else
            {
                for (int i = 0; i < columnCount; i++)
                {
                    // GetCellWidth also widens spanning cells and marks the columns they cover
                    // with -1.
                    cellBounds.Width = this.GetCellWidth(i);
                    // Covered columns get no spacing, no cell events and no X advance, because the
                    // spanning cell's width already includes them.
                    bool spanned = spanMap != null && spanMap[i] < 0;
                    string text = row[i];
                    bool skipCell = false;
                    if (!spanned)
                    {
                        cellBounds.X += cellSpacing;
                        BeginCellLayoutEventArgs beginCellLayoutEventArgs = this.RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
                        if (beginCellLayoutEventArgs != null)
                        {
                            skipCell = beginCellLayoutEventArgs.Skip;
                        }
                        if (skipCell)
                        {
                            skippedCells++;
                        }
                    }
                    PdfStringLayoutResult cellResult = cellsLayoutResults[i];
                    if (!skipCell)
                    {
                        bool ignoreColumnFormat = beginRowLayoutEventArgs != null && beginRowLayoutEventArgs.IgnoreColumnFormat;
                        // A row drawn with HeaderStyle uses the style's format instead of each
                        // column's format.
                        if (isHeader && headerStyleUsed)
                        {
                            ignoreColumnFormat = true;
                        }
                        cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, i, style, ignoreColumnFormat);
                    }
                    if (!spanned)
                    {
                        this.RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, text);
                    }
                    string remainder = cellResult.Remainder;
                    if (remainder != null && remainder != string.Empty)
                    {
                        hasRemainder = true;
                    }
                    // The row array is overwritten with each cell's leftover text, and it becomes
                    // remainingRow when any text is left.
                    row[i] = remainder;
                    if (!spanned)
                    {
                        cellBounds.X += cellBounds.Width;
                    }
                }
                // When every cell was skipped by its event, the row takes no vertical space.
                if (skippedCells == columnCount)
                {
                    height = 0f;
                }
            }
            // With leftover text, rowIndex stays put so the next page continues the same row.
            // Otherwise the row is complete and the index moves on.
            if (hasRemainder)
            {
                remainingRow = row;
            }
            else
            {
                remainingRow = null;
                rowIndex = rowIndex + 1;
            }
            // The row counts as completed only when no cell left text over.
            cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
            return hasRemainder;
        }

        /// <summary>
        /// Expands the span map in place. The entries covered by each span above 1 become -1; for
        /// example, [2,1,3,1,1] becomes [2,-1,3,-1,-1]. Values of 0 and 1 stay unchanged, and a
        /// negative value supplied by the caller throws.
        /// </summary>
        private void ValidateSpanMap()
        {
            if (spanMap == null)
            {
                return;
            }
            int length = spanMap.Length;
            for (int i = 0; i < length; i++)
            {
                int span = spanMap[i];
                if (span > 1)
                {
                    int end = span + i;
                    for (i++; i < end && i < length; i++)
                    {
                        spanMap[i] = -1;
                    }
                    // Steps back once so that the outer loop's increment lands on the first entry
                    // after the span.
                    i--;
                }
                else if (span < 0)
                {
                    throw new PdfTableException(PdfNamedAction.b(",gvs(gO`~8CR\u007f", 16));
                }
            }
        }

        /// <summary>
        /// Null results count as a remainder. Otherwise the result is true only when a cell has a
        /// non-empty Remainder.
        /// </summary>
        private bool HasRemainder(PdfStringLayoutResult[] results)
        {
            bool result;
            if (results != null)
            {
                result = false;
                foreach (PdfStringLayoutResult pdfStringLayoutResult in results)
                {
                    if (pdfStringLayoutResult.Remainder != null)
                    {
                        bool flag = pdfStringLayoutResult.Remainder == string.Empty;
                        if (!flag)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Measures every cell of the row without drawing it and returns the row height, including
        /// padding and border. It returns 0 when the row must move to the next page.
        /// </summary>
        private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
        {
            int count = row.Length;
            float height = 0f;
            if (currentPage != null)
            {
                // With a page, the available height is whichever is smaller: the space to the page
                // bottom or the bounds height. Without a page it stays 0.
                height = Math.Min(currentPageSize.Height - bounds.Y, bounds.Height);
            }
            SizeF size = new SizeF(columnWidths[0], height);
            float borderWidth = cellStyle.BorderPen.Width;
            float cellPadding = GetTable().Style.CellPadding;
            bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            height = 0f;
            // Border and padding are removed before measuring and added back at the end. For
            // example, with pen 1, overlap and padding 2, an available height of 100 becomes 99
            // and then 95, and a text height of 20 returns as 24 and then 25.
            size.Height = ReduceBy(size.Height, borderWidth, overlap);
            if (cellPadding > 0f)
            {
                size.Height = ReduceBy(size.Height, cellPadding, false);
            }
            results = new PdfStringLayoutResult[count];
            PdfColumnCollection columns = GetTable().Columns;
            for (int i = 0; i < count; i++)
            {
                PdfStringLayoutResult pdfStringLayoutResult;
                // Covered columns get an empty result and no text.
                if (spanMap != null && spanMap[i] < 0)
                {
                    pdfStringLayoutResult = new PdfStringLayoutResult();
                    pdfStringLayoutResult.cbh = SizeF.Empty;
                }
                else
                {
                    string text = row[i];
                    size.Width = this.GetCellWidth(i);
                    size.Width = ReduceBy(size.Width, borderWidth, overlap);
                    if (cellPadding > 0f)
                    {
                        size.Width = ReduceBy(size.Width, cellPadding, false);
                    }
                    if (text == null)
                    {
                        text = string.Empty;
                    }
                    PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
                    // The column's string format wins over the cell style's format.
                    PdfStringFormat stringFormat = columns[i].StringFormat;
                    if (stringFormat == null)
                    {
                        stringFormat = cellStyle.StringFormat;
                    }
                    pdfStringLayoutResult = pdfStringLayouter.Layout(text, cellStyle.Font, stringFormat, size);
                    bool fitElement = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                    string remainder = pdfStringLayoutResult.Remainder;
                    bool breakRow;
                    // With AllowCrossPages, a row is pushed to the next page only under
                    // FitElement; otherwise any leftover text pushes it.
                    if (GetTable().AllowCrossPages)
                    {
                        breakRow = fitElement && !string.IsNullOrEmpty(remainder);
                    }
                    else
                    {
                        breakRow = !string.IsNullOrEmpty(remainder);
                    }
                    // The first time a row does not fit, every cell keeps its full text and the
                    // height becomes 0, so the row is redrawn whole on the next page. A second
                    // attempt at the same row is split instead.
                    if (breakRow && previousRowIndex != rowIndex)
                    {
                        this.FillPendingResults(results, count, row);
                        previousRowIndex = rowIndex;
                        height = 0f;
                        break;
                    }
                    // With no vertical space left, the cell keeps all its text and gets no size.
                    if (size.Height <= 0f && currentPage != null)
                    {
                        pdfStringLayoutResult = new PdfStringLayoutResult();
                        pdfStringLayoutResult.cbe = text;
                        pdfStringLayoutResult.cbh = SizeF.Empty;
                    }
                    else
                    {
                        SizeF actualSize = pdfStringLayoutResult.ActualSize;
                        height = Math.Max(actualSize.Height, height);
                    }
                }
                results[i] = pdfStringLayoutResult;
            }
            // Clamping to bounds.Height keeps the row inside the page area before the padding and
            // border are added back.
            if (height > 0f)
            {
                if (currentPage != null)
                {
                    height = Math.Min(bounds.Height, height);
                }
                if (cellPadding > 0f)
                {
                    height = ReduceBy(height, -cellPadding, false);
                }
                height = ReduceBy(height, -borderWidth, overlap);
            }
            return height;
        }

        /// <summary>
        /// Gives each cell a fresh result that holds the cell's text in cbe with an empty cbh size.
        /// </summary>
        private void FillPendingResults(PdfStringLayoutResult[] results, int count, string[] row)
        {
            for (int i = 0; i < count; i++)
            {
                PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayoutResult();
                pdfStringLayoutResult.cbe = row[i];
                pdfStringLayoutResult.cbh = SizeF.Empty;
                results[i] = pdfStringLayoutResult;
            }
        }

        /// <summary>
        /// For a span above 1, the widths of the covered columns and the spacing between them are
        /// added, and those columns are marked -1. For example, widths [100,80,60], spacing 5 and a
        /// span of 2 at column 0 give 100 + 80 + 5 = 185.
        /// </summary>
        private float GetCellWidth(int columnIndex)
        {
            float width = columnWidths[columnIndex];
            if (spanMap != null && spanMap.Length == columnWidths.Length)
            {
                int span = spanMap[columnIndex];
                if (span > 1)
                {
                    int length = spanMap.Length;
                    int end = span + columnIndex;
                    float spacing = GetTable().Style.CellSpacing;
                    for (int i = columnIndex + 1; i < end && i < length; i++)
                    {
                        width += columnWidths[i] + spacing;
                        spanMap[i] = -1;
                    }
                }
            }
            return width;
        }

        /// <summary>
        /// Overlap removes the amount once; otherwise it is removed from both sides, so twice. The
        /// result never drops below 0. A negative amount grows the value instead.
        /// </summary>
        private static float ReduceBy(float value, float amount, bool overlap)
        {
            if (overlap)
            {
                value -= amount;
            }
            else
            {
                value -= amount * 2f;
            }
            if (value < 0f)
            {
                value = 0f;
            }
            return value;
        }

        /// <summary>
        /// Draws one cell's background, border and text inside bounds and returns the string result
        /// it drew.
        /// </summary>
        private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
        {
            PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
            bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            float cellPadding = GetTable().Style.CellPadding;
            PdfPen pdfPen = cellStyle.BorderPen;
            PdfBrush pdfBrush = cellStyle.BackgroundBrush;
            // A covered column draws nothing and returns an empty result.
            if (spanMap != null && spanMap[columnIndex] == -1)
            {
                return new PdfStringLayoutResult();
            }
            // Without overlap, the cell first moves in by half its pen width so that adjacent
            // borders do not overlap.
            if (!overlap)
            {
                bounds = ShrinkByBorder(bounds, pdfPen, PdfBorderOverlapStyle.Overlap);
            }
            // Background and border are each drawn inside Save/Restore, so their transparency does
            // not affect later drawing.
            if (pdfBrush != null)
            {
                float transparency = this.GetTransparency(pdfBrush);
                canvas.Save();
                canvas.SetTransparency(transparency);
                canvas.DrawRectangle(null, pdfBrush, bounds);
                canvas.Restore();
            }
            if (pdfPen != null)
            {
                PdfRGBColor color = pdfPen.Color;
                float transparency = color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(transparency);
                canvas.DrawRectangle(pdfPen, null, bounds);
                canvas.Restore();
            }
            // The text area sits inside the border line and the padding on every side.
            bounds = ShrinkByBorder(bounds, pdfPen, PdfBorderOverlapStyle.Overlap);
            if (cellPadding > 0f)
            {
                bounds.X += cellPadding;
                bounds.Y += cellPadding;
                bounds.Width -= cellPadding * 2f;
                bounds.Height -= cellPadding * 2f;
            }
            // An empty result still leaves the background and border drawn.
            if (result.Empty)
            {
                return result;
            }
            PdfColumn pdfColumn = GetTable().Columns[columnIndex];
            PdfStringFormat pdfStringFormat;
            if (ignoreColumnFormat)
            {
                pdfStringFormat = cellStyle.StringFormat;
            }
            else
            {
                pdfStringFormat = pdfColumn.StringFormat;
            }
            if (pdfStringFormat == null)
            {
                pdfStringFormat = cellStyle.StringFormat;
            }
            RectangleF textBounds = bounds;
            RectangleF aligned = canvas.bui(result.ActualSize, textBounds.X, textBounds.Y, pdfStringFormat);
            // When padding or border has shrunk the text area to nothing, the rectangle from bui
            // for the measured size supplies that dimension.
            if (textBounds.Width <= 0f)
            {
                textBounds.X = aligned.X;
                textBounds.Width = aligned.Width;
            }
            if (textBounds.Height <= 0f)
            {
                textBounds.Y = aligned.Y;
                textBounds.Height = aligned.Height;
            }
            canvas.bui(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, pdfStringFormat);
            return result;
        }

        /// <summary>
        /// Header rows use HeaderStyle, and odd row indices use AlternateStyle; for example, row 3
        /// uses AlternateStyle. A missing style falls back to DefaultStyle, and headerStyleUsed is
        /// then cleared.
        /// </summary>
        private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyleUsed)
        {
            PdfTableStyle pdfTableStyle = GetTable().Style;
            PdfCellStyle pdfCellStyle = null;
            headerStyleUsed = false;
            if (isHeader)
            {
                pdfCellStyle = pdfTableStyle.HeaderStyle;
                headerStyleUsed = true;
            }
            else
            {
                if ((rowIndex & 1) > 0)
                {
                    pdfCellStyle = pdfTableStyle.AlternateStyle;
                }
            }
            if (pdfCellStyle == null)
            {
                pdfCellStyle = pdfTableStyle.DefaultStyle;
                headerStyleUsed = false;
            }
            return pdfCellStyle;
        }

        private float[] GetColumnWidths(RectangleF bounds)
        {
            int count = this.endColumn - this.startColumn + 1;
            PdfTableStyle pdfTableStyle = this.GetTable().Style;
            PdfPen pdfPen = pdfTableStyle.BorderPen;
            float borderWidth = 0f;
            if (pdfPen != null)
            {
                borderWidth = pdfPen.Width;
                if (pdfTableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
                {
                    borderWidth *= 2f;
                }
            }
            // One spacing is taken before each column and one after the last, plus the border. For
            // example, a width of 500, 3 columns, spacing 5 and an Inside pen of 1 give 500 - 20 -
            // 2 = 478.
            float width = bounds.Width - pdfTableStyle.CellSpacing * (count + 1) - borderWidth;
            return this.GetTable().Columns.attt(width, this.startColumn, this.endColumn);
        }

        /// <summary>
        /// Leftover text from a split row takes priority. Only when there is none is a new row
        /// fetched with atsr and cropped. The ref update to rowIndex stays local.
        /// </summary>
        private string[] GetRowText(int rowIndex, PdfLayoutParams param)
        {
            string[] row;
            if (this.remainingRow != null)
            {
                row = this.remainingRow;
            }
            else
            {
                row = this.GetTable().atsr(ref rowIndex);
                row = this.CropRow(row);
            }
            return row;
        }

        /// <summary>
        /// Returns the brush's alpha as a value from 0 to 1, and 1 for brush types other than solid
        /// and linear gradient.
        /// </summary>
        private float GetTransparency(PdfBrush brush)
        {
            PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
            PdfLinearGradientBrush pdfLinearGradientBrush = brush as PdfLinearGradientBrush;
            float result = 1f;
            if (pdfSolidBrush != null)
            {
                PdfRGBColor color = pdfSolidBrush.Color;
                result = color.A / 255f;
            }
            else if (pdfLinearGradientBrush != null)
            {
                PdfRGBColor first = new PdfRGBColor(0, 0, 0);
                PdfRGBColor second = new PdfRGBColor(0, 0, 0);
                PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;
                if (linearColors != null)
                {
                    first = linearColors[0];
                    second = linearColors[1];
                }
                // When both gradient end colors are empty or fully transparent, the first
                // interpolation color supplies the alpha instead.
                if ((first.IsEmpty && second.IsEmpty) || (first.A == 0 && second.A == 0))
                {
                    PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                    first = interpolationColors.Colors[0];
                }
                result = first.A / 255f;
            }
            return result;
        }

        /// <summary>
        /// The event arguments are built only when the flag on jim() is set. Changes a handler
        /// makes to bounds and start row are copied back through the ref parameters.
        /// </summary>
        private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
        {
            bool cancel;
            if (jim().RaiseBeginPageLayout)
            {
                LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
                this.jim().biw(lightTableBeginPageLayoutEventArgs);
                cancel = lightTableBeginPageLayoutEventArgs.Cancel;
                bounds = lightTableBeginPageLayoutEventArgs.Bounds;
                startRowIndex = lightTableBeginPageLayoutEventArgs.StartRowIndex;
            }
            else
            {
                cancel = false;
            }
            return cancel;
        }

        private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(CellLayoutState state)
        {
            LightTableEndPageLayoutEventArgs lightTableEndPageLayoutEventArgs = null;
            if (this.jim().RaiseEndPageLayout)
            {
                PdfTableLayoutResult pdfTableLayoutResult = this.CreateLayoutResult(state);
                int lastRowIndex = state.LastRowIndex;
                // LastRowIndex points at the next row. Without leftover text the last row drawn is
                // the one before it; with leftover text it is the partly drawn row itself.
                if (this.remainingRow == null)
                {
                    lastRowIndex--;
                }
                lightTableEndPageLayoutEventArgs = new LightTableEndPageLayoutEventArgs(pdfTableLayoutResult, state.FirstRowIndex, lastRowIndex);
                this.jim().biw(lightTableEndPageLayoutEventArgs);
            }
            return lightTableEndPageLayoutEventArgs;
        }

        private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
        {
            // Returns null when the event is off, and LayoutRow then uses its own style and no
            // span map.
            BeginRowLayoutEventArgs beginRowLayoutEventArgs = null;
            if (this.GetTable().RaiseBeginRowLayout)
            {
                beginRowLayoutEventArgs = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
                this.GetTable().atsr(beginRowLayoutEventArgs);
            }
            return beginRowLayoutEventArgs;
        }

        private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
        {
            bool result;
            if (this.GetTable().RaiseEndRowLayout)
            {
                EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
                this.GetTable().atsr(endRowLayoutEventArgs);
                result = endRowLayoutEventArgs.Cancel;
            }
            else
            {
                result = false;
            }
            return result;
        }

        private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
        {
            // Returns null when the event is off, and the cell is then never skipped.
            BeginCellLayoutEventArgs beginCellLayoutEventArgs = null;
            if (this.GetTable().RaiseBeginCellLayout)
            {
                beginCellLayoutEventArgs = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
                this.GetTable().atsr(beginCellLayoutEventArgs);
            }
            return beginCellLayoutEventArgs;
        }

        private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
        {
            if (this.GetTable().RaiseEndCellLayout)
            {
                EndCellLayoutEventArgs endCellLayoutEventArgs = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
                this.GetTable().atsr(endCellLayoutEventArgs);
            }
        }

        /// <summary>
        /// Result of one page pass: the page, the table's outer bounds on it, the first row and the
        /// next row to lay out, and whether layout is done.
        /// </summary>
        private class CellLayoutState
        {
            public PdfPageBase Page;
            public RectangleF Bounds;
            public bool Finished;
            public int FirstRowIndex;
            public int LastRowIndex;
        }
    }
}
