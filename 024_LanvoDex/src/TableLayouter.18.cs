/*
 * Lays out a table's string rows onto a canvas or a sequence of pages, drawing cell backgrounds,
 * borders, text and an outer table border, and raising page, row and cell events along the way.
 * LayoutInto stores the canvas and starts layout; LayoutTable checks the column range, computes
 * column widths once and calls LayoutOnPage for each page until a pass reports it is finished or
 * an event cancels. LayoutOnPage walks the header rows and then the body rows, calling LayoutRow,
 * which measures through MeasureRowHeight and draws through DrawCell. The passes share fields: jdn
 * is the current page, jdo its client size, jdq the bounds, jdm the column widths, jds the column
 * span map, jdk the undrawn text of a split row and jdt the row already deferred once.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal partial class TableLayouter : LayoutElementBase
{
    /// <summary>
    /// Returns jdg() cast to PdfTable, or null when it is some other type; most members here read
    /// the table through this.
    /// </summary>
    public PdfTable Table()
    {
        return jdg() as PdfTable;
    }

    internal TableLayouter(PdfTable table)
        : base(table)
    {
    }

    /// <summary>
    /// The size is empty, so LayoutTable sets the width to the space right of the location, and
    /// LayoutOnPage extends the height to the page bottom when there is a page.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInto(canvas, bounds);
    }

    /// <summary>
    /// The canvas is kept in jdp and is drawn on whenever no page is set (jdn is null); the bounds
    /// are passed to jdj inside new layout params.
    /// </summary>
    public void LayoutInto(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = bounds;
        jdp = canvas;
        jdj(pdfLayoutParams);
    }

    /// <summary>
    /// Returns once a page pass sets jea (rows used up, or single-page layout) or an event cancels;
    /// otherwise it moves to the page returned by jdj and continues from the row where the last
    /// pass stopped.
    /// </summary>
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        PdfTableLayoutFormat pdfTableLayoutFormat = GetTableFormat(param.Format);
        if (pdfTableLayoutFormat != null)
        {
            jdu = pdfTableLayoutFormat.StartColumnIndex;
            jdv = pdfTableLayoutFormat.EndColumnIndex;
        }
        // An end index of 0 means "through the last column": with 5 columns and no format, the
        // range becomes 0..4.
        if (jdv == 0)
        {
            jdv = Table().Columns.Count - 1;
        }
        if (jdv < jdu)
        {
            throw new PdfTableException(PdfNamedAction.b("", 8));
        }
        int count = Table().Columns.Count;
        // With 5 columns, a start of 5 or an end of 5 is rejected, so the range stays inside the
        // table.
        if (jdu < 0 || jdu >= count || jdv >= count || jdv - jdu > count)
        {
            throw new PdfTableException(PdfNamedAction.b("", 8));
        }
        // Resets the deferral marker; -2 can't equal any row index passed to MeasureRowHeight,
        // including the -1 used for a header built from columns, so the first row may still be
        // deferred.
        jdt = -2;
        jdk = null;
        jdl = null;
        jdn = param.Page;
        // Page client size when paginating, else the canvas client size; used as the bottom limit
        // for rows and borders.
        jdo = ((jdn != null) ? jdn.GetClientSize() : jdp.ClientSize);
        jdq = param.Bounds;
        LayoutPassState state = null;
        if (pdfTableLayoutFormat != null && param.Format.UsePaginateBounds)
        {
            jdq = jdg(param);
        }
        // A zero or negative width stretches to the right edge: client width 500 and X 40 give
        // width 460, and an X past the edge throws.
        if (jdq.Width <= 0f)
        {
            float width = jdo.Width - jdq.X;
            if (width < 0f)
            {
                throw new PdfTableException(PdfNamedAction.b("", 8));
            }
            jdq.Width = width;
        }
        param.Bounds = jdq;
        PdfTableStyle style = Table().Style;
        jdr = style.CellSpacing;
        // When the header comes from rows, the body starts after them: HeaderRowCount 2 gives
        // startRow 2.
        int startRow = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
        // Widths come from the first page's bounds and are reused unchanged on every later page.
        jdm = CalculateColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // Handlers may move the bounds, change the start row or cancel before this page is
            // drawn.
            bool cancel = RaiseBeginPageLayout(jdn, ref jdq, ref startRow);
            if (!cancel)
            {
                state = LayoutOnPage(startRow, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
                cancel = (endArgs != null) ? endArgs.Cancel : false;
            }
            if (cancel || state.jea)
            {
                return CreateLayoutResult(state);
            }
            // startRow becomes the index the pass reached; if that row was split, jdk still holds
            // its undrawn text, so the same row continues on the new page.
            jdn = jdj(jdn);
            jdo = ((jdn != null) ? jdn.GetClientSize() : jdp.ClientSize);
            firstPage = false;
            startRow = state.jec;
            jdq = jdg(param);
            // A zero-height bounds restarts at the page top; LayoutOnPage then extends the height
            // to the page bottom.
            if (jdq.Height == 0f)
            {
                jdq.Y = 0f;
            }
        }
    }

    /// <summary>
    /// A non-table format is wrapped in a PdfTableLayoutFormat so its settings still apply; a null
    /// format stays null.
    /// </summary>
    private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        if (format != null && tableFormat == null)
        {
            tableFormat = new PdfTableLayoutFormat(format);
        }
        return tableFormat;
    }

    /// <summary>
    /// Without a state it reports the current page, empty bounds and row 0; jdl carries the layout
    /// results of the last measured row.
    /// </summary>
    private PdfTableLayoutResult CreateLayoutResult(LayoutPassState state)
    {
        PdfPageBase pdfPageBase = (state != null) ? state.jdy : jdn;
        RectangleF bounds = (state != null) ? state.jdz : RectangleF.Empty;
        int lastRowIndex = (state != null) ? state.jec : 0;
        return new PdfTableLayoutResult(pdfPageBase, bounds, lastRowIndex, jdl);
    }

    /// <summary>
    /// Lays out rows on one page from startRow until rows run out, a row doesn't fit, a row is
    /// split or an event stops it, then draws the outer border and returns the pass state.
    /// </summary>
    private LayoutPassState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = jdq;
        if (bounds.Height == 0f && jdn != null)
        {
            // Paginating with zero height fills to the page bottom: client height 800 and Y 100
            // give height 700.
            bounds.Height = jdo.Height - bounds.Y;
        }
        // Keeps the undeflated bounds for the reported result and the outer border.
        RectangleF pageBounds = bounds;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = DeflateByBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Reserves the one trailing cell-spacing gap; each row adds the gap before itself below.
        bounds.Height -= jdr;
        bounds.Width -= jdr;
        float rowHeight = 0f;
        LayoutPassState state = new LayoutPassState();
        bool noRoom = false;
        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        if (drawHeader && !headerFromColumns)
        {
            // Header rows are body rows 0..HeaderRowCount-1, so drawing them restarts at row 0;
            // with no header rows there is nothing to draw.
            if (headerRowCount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                drawHeader = false;
            }
        }
        // Saves the leftover text of a row split on the previous page so header rows don't draw
        // it; it is put back once the header is done.
        string[] pendingRow = jdk;
        if (drawHeader)
        {
            jdk = null;
        }
        PdfCanvas canvas = (jdn != null) ? jdn.Canvas : jdp;
        while (true)
        {
            string[] rowText = null;
            if (drawHeader && headerFromColumns)
            {
                // A header built from columns uses row index -1; when the table returns no header
                // text, the header is dropped and the body starts at startRow.
                rowIndex = -1;
                rowText = Table().asop();
                if (rowText == null)
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    jdk = pendingRow;
                    continue;
                }
                rowText = SelectColumns(rowText);
            }
            else
            {
                rowText = GetRowText(rowIndex, param);
            }
            // No text means the table has no more rows, so the pass is marked finished.
            bool stop = rowText == null;
            if (rowText == null)
            {
                state.jea = true;
            }
            else
            {
                bounds.Y += jdr;
                bounds.Height -= jdr;
                bool incomplete = LayoutRow(param, ref rowIndex, rowText, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= incomplete;
                // A row with no height at the page's first body row or in the header means nothing
                // fits on this page; the pass stops and an exception follows after the border is
                // drawn.
                noRoom |= rowHeight <= 0f && (rowIndex == startRow || drawHeader);
                stop |= noRoom;
            }
            if (stop)
            {
                break;
            }
            // The header ends after its single column-built row, or once row-built headers reach
            // HeaderRowCount (with 2 header rows, after rows 0 and 1); then the body resumes at
            // startRow with the saved split text.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRow;
                jdk = pendingRow;
            }
        }
        // The trailing spacing counts only if the last row drew something.
        if (rowHeight > 0f)
        {
            bounds.Y += jdr;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }
        // jeb is the first row of this pass and jec the next row to lay out; the height runs from
        // the page bounds' top to just below the last drawn row.
        state.jdy = jdn;
        state.jeb = startRow;
        state.jec = rowIndex;
        state.jdz = pageBounds;
        state.jdz.Height = bounds.Y - pageBounds.Y;
        RectangleF borderBounds = state.jdz;
        if (borderPen != null)
        {
            // Trims the overlapping half of the pen at the bottom, then deflates so the stroke
            // sits on the table edge.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = DeflateByBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        // The border is drawn only if it ends above the client bottom; Save and Restore keep the
        // pen's transparency from affecting later drawing.
        if (borderPen != null && borderBounds.Bottom < jdo.Height)
        {
            PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }
        // With no format or a OnePage layout the pass counts as finished, so LayoutTable asks for
        // no further page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.jea |= onePage;
        // Also throws when a header row itself was split, since its leftover text would have
        // nowhere to go.
        if (noRoom || (jdk != null && drawHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("", 1));
        }
        return state;
    }

    /// <summary>
    /// Copies the chosen column range: jdu 1 and jdv 3 give three entries starting at index 1; when
    /// both are 0 the row is returned as is.
    /// </summary>
    private string[] SelectColumns(string[] row)
    {
        string[] result = row;
        if (row != null && (jdv != 0 || jdu != 0))
        {
            int length = jdv - jdu + 1;
            result = new string[length];
            Array.Copy(row, jdu, result, 0, length);
        }
        return result;
    }

    /// <summary>
    /// Overlap shrinks by half the pen on each side (width 2: X+1, W-2); Inside shrinks by the full
    /// pen on each side (X+2, W-4); a null pen changes nothing and any other style throws.
    /// </summary>
    private static RectangleF DeflateByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
        {
            return bounds;
        }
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
            float doubled = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= doubled;
            bounds.Height -= doubled;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 14));
        }
        return bounds;
    }

    /// <summary>
    /// Returns true when the row still has undrawn text; rowIndex advances only when the row is
    /// fully drawn, and cancel reports whether a row event asked to stop.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] rowText, RectangleF rowBounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = jdm.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out headerStyle);
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        jds = null;
        rowHeight = 0f;
        // A row handler may cancel, skip the row, supply a column span map, swap the cell style
        // and set a minimum height.
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            jds = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            ApplyColumnSpans();
            rowHeight = Math.Max(rowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float measured = MeasureRowHeight(param, rowIndex, rowText, rowBounds, out results, cellStyle);
            // A measured height of 0 means the row was deferred or had no room, so the handler's
            // minimum height is not applied and nothing is drawn.
            rowHeight = (measured > 0f) ? Math.Max(measured, rowHeight) : measured;
            jdl = results;
        }
        // Nothing is drawn; the row is incomplete if measuring produced no results, any cell kept
        // text, or the row starts at or below the page bottom.
        if (rowHeight <= 0f || cancel)
        {
            bool incomplete = HasRemainder(results);
            incomplete |= jdo.Height - rowBounds.Y <= 0f;
            return incomplete;
        }
        rowBounds.Height = rowHeight;
        float bottom = rowBounds.Y + rowBounds.Height;
        // When paginating, a row that would cross the page bottom is not drawn; returning true
        // ends the pass, and rowIndex is unchanged so the row is retried on the next page.
        if (bottom > jdo.Height && jdn != null)
        {
            return true;
        }
        bool hasRemainder = false;
        RectangleF cellBounds = rowBounds;
        PdfCanvas canvas = (jdn != null) ? jdn.Canvas : jdp;
        int skippedCells = 0;
        if (skipRow)
        {
            // A skipped row takes no height but still counts as done, so rowIndex advances.
            rowHeight = 0f;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = GetCellWidth(column);
                // A column covered by an earlier cell's span gets no spacing, events or X advance;
                // it was already included in the spanning cell's width.
                bool spanned = jds != null && jds[column] < 0;
                string text = rowText[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += jdr;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                PdfStringLayoutResult result = results[column];
                if (!skipCell && !result.Empty)
                {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null)
                    {
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    }
                    // A header row using the header style ignores the column's string format and
                    // uses the cell style's instead.
                    if (isHeader && headerStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
                }
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // Each cell keeps only its undrawn part, so the array holds what is left for the
                // next page.
                rowText[column] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // If the handler skipped every cell, the row takes no height.
        if (skippedCells == columnCount)
        {
            rowHeight = 0f;
        }
        // A split row keeps its leftover text in jdk and keeps its index; a complete row clears
        // jdk and moves to the next index.
        if (hasRemainder)
        {
            jdk = rowText;
        }
        else
        {
            jdk = null;
            rowIndex = rowIndex + 1;
        }
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by each span as -1: [1,3,1,1,1] becomes [1,3,-1,-1,1]. Spans of 0
    /// or 1 cover nothing, and a negative entry supplied by the handler throws.
    /// </summary>
    private void ApplyColumnSpans()
    {
        if (jds == null)
        {
            return;
        }
        int count = jds.Length;
        for (int i = 0; i < count; i++)
        {
            int span = jds[i];
            if (span > 1)
            {
                int end = span + i;
                i++;
                while (i < end && i < count)
                {
                    jds[i] = -1;
                    i++;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("", 7));
            }
        }
    }

    /// <summary>
    /// Missing results count as incomplete, as does any cell whose remainder is non-empty.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }
        for (int i = 0; i < results.Length; i++)
        {
            PdfStringLayoutResult result = results[i];
            if (result.Remainder != null && result.Remainder != string.Empty)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lays out each column's text in its cell's content area and returns the tallest text height
    /// plus padding and border, or 0 when the row is deferred to the next page.
    /// </summary>
    private float MeasureRowHeight(PdfLayoutParams param, int rowIndex, string[] rowText, RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int columnCount = rowText.Length;
        float height = 0f;
        // When paginating, the available height is the smaller of the room to the page bottom and
        // the bounds height; without a page it stays 0.
        if (jdn != null)
        {
            height = Math.Min(jdo.Height - rowBounds.Y, rowBounds.Height);
        }
        SizeF cellSize = new SizeF(jdm[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = Table().Style.CellPadding;
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Removes border and padding from the available height; Deflate never lets it drop below
        // 0.
        cellSize.Height = Deflate(cellSize.Height, borderWidth, overlap);
        if (padding > 0f)
        {
            cellSize.Height = Deflate(cellSize.Height, padding, false);
        }
        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table().Columns;
        for (int column = 0; column < columnCount; column++)
        {
            PdfStringLayoutResult result = null;
            if (jds != null && jds[column] < 0)
            {
                result = new PdfStringLayoutResult();
                result.cco = SizeF.Empty;
            }
            else
            {
                string text = rowText[column];
                cellSize.Width = GetCellWidth(column);
                cellSize.Width = Deflate(cellSize.Width, borderWidth, overlap);
                if (padding > 0f)
                {
                    cellSize.Width = Deflate(cellSize.Width, padding, false);
                }
                // Null text is measured as empty, while an empty string is replaced by the value
                // from PdfNamedAction.b before measuring.
                if (text == null)
                {
                    text = string.Empty;
                }
                else if (text.Equals(string.Empty))
                {
                    text = PdfNamedAction.b("", 10);
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's own string format wins over the cell style's.
                PdfStringFormat format = columns[column].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                // Without cross-page rows, any overflow defers the row; with them, only a
                // FitElement break with overflow does.
                bool deferRow = (param.Format != null) ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                string remainder = result.Remainder;
                if (!Table().AllowCrossPages)
                {
                    deferRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    deferRow &= !string.IsNullOrEmpty(remainder);
                }
                // A row is deferred at most once: jdt records it, so on the next page the same row
                // is laid out and split instead of deferred again. All cells get their full text
                // and 0 is returned so nothing is drawn here.
                if (deferRow && jdt != rowIndex)
                {
                    FillUnmeasured(results, columnCount, rowText);
                    jdt = rowIndex;
                    return 0f;
                }
                // With no room left on the page, the cell keeps its full text and an empty size
                // instead of a partial layout.
                if (cellSize.Height > 0f || jdn == null)
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
                else
                {
                    result = new PdfStringLayoutResult();
                    result.ccn = text;
                    result.cco = SizeF.Empty;
                }
            }
            results[column] = result;
        }
        // Adds the padding and border back through negative amounts: text 20, padding 2, pen 1, no
        // overlap gives 20+4+2 = 26; with overlap, 25.
        if (height > 0f)
        {
            if (jdn != null)
            {
                height = Math.Min(rowBounds.Height, height);
            }
            if (padding > 0f)
            {
                height = Deflate(height, -padding, false);
            }
            height = Deflate(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Gives every column a result holding its full text and an empty size, so the whole row is
    /// left for a later page.
    /// </summary>
    private void FillUnmeasured(PdfStringLayoutResult[] results, int count, string[] rowText)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayoutResult();
            pdfStringLayoutResult.ccn = rowText[i];
            pdfStringLayoutResult.cco = SizeF.Empty;
            results[i] = pdfStringLayoutResult;
        }
    }

    /// <summary>
    /// A spanning cell adds the covered columns' widths plus one spacing each: widths [100,80,60],
    /// spacing 5, span 2 at column 0 give 185. It also marks the covered columns -1, and ignores a
    /// map whose length differs from the widths.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float width = jdm[column];
        if (jds == null || jds.Length != jdm.Length)
        {
            return width;
        }
        int span = jds[column];
        if (span <= 1)
        {
            return width;
        }
        int count = jds.Length;
        int end = span + column;
        float spacing = Table().Style.CellSpacing;
        for (int i = column + 1; i < end && i < count; i++)
        {
            width += jdm[i] + spacing;
            jds[i] = -1;
        }
        return width;
    }

    /// <summary>
    /// Overlap removes the amount once, otherwise twice, clamping at 0; a negative amount grows the
    /// value instead.
    /// </summary>
    private static float Deflate(float value, float amount, bool overlap)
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

    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = (jdn != null) ? jdn.Canvas : jdp;
        bool overlap = Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = Table().Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush background = cellStyle.BackgroundBrush;
        // A column covered by a span draws nothing and returns an empty result.
        if (jds != null && jds[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }
        // Without overlap, the cell rectangle shrinks by half the pen so the stroke stays inside
        // the cell.
        if (!overlap)
        {
            bounds = DeflateByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (background != null)
        {
            float alpha = GetBrushAlpha(background);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle((PdfPen)null, background, bounds);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            canvas.Restore();
        }
        // The text area lies inside the border and then inside the padding on all four sides.
        bounds = DeflateByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (padding > 0f)
        {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }
        // An empty result still gets its background and border, but no text.
        if (result.Empty)
        {
            return result;
        }
        PdfColumn column = Table().Columns[columnIndex];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }
        RectangleF textBounds = bounds;
        // Placement computed from the text's actual size fills in any width or height that padding
        // or borders reduced to zero or less.
        RectangleF measured = canvas.btb(result.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0f)
        {
            textBounds.X = measured.X;
            textBounds.Width = measured.Width;
        }
        if (textBounds.Height <= 0f)
        {
            textBounds.Y = measured.Y;
            textBounds.Height = measured.Height;
        }
        canvas.btb(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Even rows use the default style and odd rows the alternate: row 3 is alternate. A missing
    /// header or alternate style falls back to the default and clears isHeaderStyle.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool header, out bool isHeaderStyle)
    {
        PdfTableStyle style = Table().Style;
        isHeaderStyle = false;
        PdfCellStyle result;
        if (header)
        {
            result = style.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 1) == 0)
        {
            result = style.DefaultStyle;
        }
        else
        {
            result = style.AlternateStyle;
        }
        if (result == null)
        {
            result = style.DefaultStyle;
            isHeaderStyle = false;
        }
        return result;
    }

    /// <summary>
    /// Removes one spacing per gap plus the outer border: width 500, 3 columns, spacing 2, pen 1
    /// Inside give 500 - 8 - 2 = 490, which aspw receives with the column range.
    /// </summary>
    private float[] CalculateColumnWidths(RectangleF bounds)
    {
        int count = jdv - jdu + 1;
        PdfTableStyle style = Table().Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = (borderPen != null) ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2f;
        }
        float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        return Table().Columns.aspw(width, jdu, jdv);
    }

    /// <summary>
    /// Leftover text from a split row takes priority over fetching the row from the table.
    /// </summary>
    private string[] GetRowText(int rowIndex, PdfLayoutParams param)
    {
        if (jdk != null)
        {
            return jdk;
        }
        string[] array = Table().asoo(ref rowIndex);
        array = SelectColumns(array);
        return array;
    }

    /// <summary>
    /// A solid brush gives its color's alpha; a gradient uses its first linear color, or the first
    /// interpolation color when both linear colors are empty or fully transparent; any other brush
    /// is opaque.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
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
    /// Only when enabled; the handler's bounds and start row replace the caller's values through
    /// the ref parameters.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool cancel = false;
        if (jdg().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            jdg().bhk(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// jec is the next row to lay out, so when no row is split it is reduced by one to name the
    /// last drawn row: after rows 0-9, jec 10 reports 9. A split row reports itself.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutPassState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (jdg().RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = CreateLayoutResult(state);
            int lastRowIndex = state.jec;
            if (jdk == null)
            {
                lastRowIndex--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.jeb, lastRowIndex);
            jdg().bhk(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when the event is off, which LayoutRow treats as no change and no cancel.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        if (Table().RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table().asoo(args);
        }
        return args;
    }

    /// <summary>
    /// Only when enabled; completed is false for a row that was split, and the handler's Cancel
    /// ends the current page pass.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        if (Table().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table().asoo(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Returns null when the event is off, so the cell is drawn as usual.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (Table().RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table().asoo(args);
        }
        return args;
    }

    /// <summary>
    /// Raised after each uncovered cell, whether or not it was skipped or drawn.
    /// </summary>
    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        if (Table().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table().asoo(args);
        }
    }

    private partial class LayoutPassState
    {
    }
}
