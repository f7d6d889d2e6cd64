/*
 * Places a table's rows onto one or more PDF pages, or onto a single canvas, and splits cells
 * whose text does not fit so the rest continues on the next page. Layout and LayoutAtPoint store
 * the canvas and build the parameters. LayoutTable then checks the column range, computes the
 * column widths once and loops page by page: it raises a begin-page event, fills the page with
 * LayoutOnPage, raises an end-page event and moves on to the page returned by jcd. LayoutOnPage
 * asks GetRow for each row and hands it to LayoutRow, which measures it with MeasureRow and draws
 * it with DrawCell. Any text a cell leaves behind is parked in jce, so GetRow hands the same row
 * back on the next page. The fields jch, jci, jck, jcl, jcg and jcm carry the current page, its
 * client size, the bounds, the cell spacing, the column widths and the span map between these
 * calls, so LayoutTable has to set them before any row work starts.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class PdfTableLayouter : GridLayouterBase
{
    /// <summary>
    /// Uses an as cast, so the property yields null rather than throwing when the object returned
    /// by jca() is not a PdfTable.
    /// </summary>
    public PdfTable Table
    {
        get
        {
            return (this.jca() as PdfTable);
        }
    }

    internal PdfTableLayouter(PdfTable table) : base(table)
    {
    }

    /// <summary>
    /// The empty size makes the bounds zero wide and zero high. LayoutTable then stretches the
    /// width to the right edge of the page, and LayoutOnPage fills the height down to the bottom of
    /// the page when a page exists.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.Layout(canvas, bounds);
    }

    /// <summary>
    /// Stores the canvas in jcj, which is used for drawing and for the client size whenever no page
    /// (jch) is set, then passes the parameters on to jcd.
    /// </summary>
    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("海割魯准㘎㹐㲒堔㵖夘㳚奜㱞妠", 15));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        this.jcj = canvas;
        this.jcd(layoutParams);
    }

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("匨烪授匞六医分刔懎星䉡㥣查簧猩暫験樭媯渱怳債張椷案橻搽房樁椃滅指簉襋暍㖏欑螓牕檗", 1));
        }
        // A null format stays null, and the column range then keeps whatever jco and jcp already
        // hold.
        PdfTableLayoutFormat format = this.GetTableFormat(param.Format);
        if (format != null)
        {
            this.jco = format.StartColumnIndex;
            this.jcp = format.EndColumnIndex;
        }
        // An end column of 0 is treated as "up to the last column"; for example, with 5 columns
        // jcp becomes 4.
        if (this.jcp == 0)
        {
            this.jcp = this.Table.Columns.Count - 1;
        }
        if (this.jcp < this.jco)
        {
            throw new PdfTableException(PdfNamedAction.b("在川债斾债渠朜㵞椠砢浤昦在椪潬氮栰渲潴崶戸椺笼崾挀", 1));
        }
        int columnCount = this.Table.Columns.Count;
        // The start column must lie in [0, count) and the end column must be below count; any
        // other range is rejected before widths are computed.
        if (this.jco < 0 || this.jco >= columnCount || this.jcp >= columnCount || this.jcp - this.jco > columnCount)
        {
            throw new PdfTableException(PdfNamedAction.b("", 1));
        }
        // Resets the marker that MeasureRow uses to move a row to a new page only once. Caption
        // headers use row index -1, so -2 cannot match any row.
        this.jcn = -2;
        this.jce = null;
        this.jcf = null;
        this.jch = param.Page;
        // Without a page, the canvas client size limits the width and the page bottom.
        this.jci = (this.jch != null) ? this.jch.GetClientSize() : this.jcj.ClientSize;
        this.jck = param.Bounds;
        LayoutContext context = null;
        if (format != null && param.Format.UsePaginateBounds)
        {
            this.jck = this.jca(param);
        }
        // A width of zero or less means "fill to the right edge". For example, client width 595
        // and X 40 give a width of 555; an X beyond the client width throws.
        if (this.jck.Width <= 0f)
        {
            float width = this.jci.Width - this.jck.X;
            if (width < 0f)
            {
                throw new PdfTableException(PdfNamedAction.b("", 1));
            }
            this.jck.Width = width;
        }
        // Writes the normalized bounds back so that GetColumnWidths and later jca(param) calls see
        // the final width.
        param.Bounds = this.jck;
        PdfTableStyle style = this.Table.Style;
        this.jcl = style.CellSpacing;
        int startRowIndex;
        // When the header comes from data rows, the body starts after them; for example,
        // HeaderRowCount 2 makes row 2 the first body row.
        if (style.HeaderSource == PdfHeaderSource.Rows)
        {
            startRowIndex = style.HeaderRowCount;
        }
        else
        {
            startRowIndex = 0;
        }
        // Widths are computed once from the first page's bounds and reused on every later page.
        this.jcg = this.GetColumnWidths(param.Bounds);
        bool firstPage = true;
        while (true)
        {
            // An event handler may cancel the page, move the bounds or change the row to start
            // from.
            bool cancel = this.RaiseBeginPageLayout(this.jch, ref this.jck, ref startRowIndex);
            LightTableEndPageLayoutEventArgs e = null;
            if (!cancel)
            {
                context = this.LayoutOnPage(startRowIndex, param, firstPage);
                e = this.RaiseEndPageLayout(context);
                if (e == null)
                {
                    cancel = false;
                }
                else
                {
                    cancel = e.Cancel;
                }
            }
            // The loop ends when a handler cancels or LayoutOnPage reports Finished, either
            // because the rows ran out or because the layout is OnePage.
            if (cancel || context.Finished)
            {
                break;
            }
            this.jch = this.jcd(this.jch);
            this.jci = (this.jch != null) ? this.jch.GetClientSize() : this.jcj.ClientSize;
            firstPage = false;
            // NextRow points at a row that was split, and jce still holds its leftover text, so
            // the next page resumes inside that row.
            startRowIndex = context.NextRow;
            this.jck = this.jca(param);
            // A zero height means the bounds from jca(param) carry no explicit area, so the next
            // page starts from Y 0.
            if (this.jck.Height == 0f)
            {
                this.jck.Y = 0f;
            }
        }
        PdfTableLayoutResult result = this.GetLayoutResult(context);
        return result;
    }

    /// <summary>
    /// Returns the argument itself when it is already a table format, wraps a general text layout
    /// in a new table format, and returns null for null.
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
    /// Reports the page and bounds of the last LayoutContext together with the per-cell string
    /// results of the last row measured (jcf).
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(LayoutContext context)
    {
        PdfPageBase pdfPageBase = (context != null) ? context.Page : this.jch;
        RectangleF actualBounds = (context != null) ? context.Bounds : RectangleF.Empty;
        PdfTableLayoutResult result = new PdfTableLayoutResult(pdfPageBase, actualBounds, context.NextRow, this.jcf);
        return result;
    }

    /// <summary>
    /// Draws the header, if any, and then the body rows from startRowIndex until rows run out, a
    /// row does not fit or a handler cancels. It then draws the table border and returns what was
    /// laid out.
    /// </summary>
    private LayoutContext LayoutOnPage(int startRowIndex, PdfLayoutParams par, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = this.jck;
        // With a page, a zero height means "down to the bottom of the client area"; without a page
        // the height stays 0.
        if (bounds.Height == 0f && this.jch != null)
        {
            bounds.Height = this.jci.Height - bounds.Y;
        }
        // Kept before the border shrink because the reported bounds start at the outer edge of the
        // table.
        RectangleF pageBounds = bounds;
        PdfTableStyle style = this.Table.Style;
        PdfPen borderpen = style.BorderPen;
        if (borderpen != null)
        {
            bounds = ShrinkBounds(bounds, borderpen, style.BorderOverlapStyle);
        }
        // Reserves one cell spacing at the right and bottom; each row then adds one spacing above
        // itself.
        bounds.Height -= this.jcl;
        bounds.Width -= this.jcl;
        float rowHeight = 0f;
        LayoutContext context = new LayoutContext();
        bool nothingFits = false;
        // The header is drawn on the first page whenever it is shown, and on later pages only when
        // RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool captionHeader = style.HeaderSource != PdfHeaderSource.Rows;
        int headerrowcount = style.HeaderRowCount;
        // A header taken from data rows restarts at row 0 to draw those rows again; with a header
        // row count of 0 no header is drawn.
        if (drawHeader && !captionHeader)
        {
            if (headerrowcount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                drawHeader = false;
            }
        }
        // Leftover text of a split body row is set aside while the header is drawn, so header rows
        // read fresh data, and is restored after the header.
        string[] savedRow = this.jce;
        if (drawHeader)
        {
            this.jce = null;
        }
        PdfCanvas canvas = (this.jch != null) ? this.jch.Canvas : this.jcj;
        while (true)
        {
            string[] row = null;
            // A caption header is laid out as row -1. If aspz() yields no row, the header is
            // dropped and the loop continues with the body at startRowIndex.
            if (drawHeader && captionHeader)
            {
                rowIndex = -1;
                row = this.Table.aspz();
                if (row == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    this.jce = savedRow;
                    continue;
                }
                row = this.CropRow(row);
            }
            else
            {
                row = this.GetRow(rowIndex, par);
            }
            // A null row means the table has no more rows, so this page finishes the layout.
            bool stop = row == null;
            if (row != null)
            {
                bounds.Y += this.jcl;
                bounds.Height -= this.jcl;
                // LayoutRow advances rowIndex only when the row is finished, so a split row keeps
                // its index.
                bool rowStop = this.LayoutRow(par, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= rowStop;
                // A zero height on the page's first body row, or while drawing the header, means
                // not even one row fits; this is fatal and raises the exception below.
                nothingFits |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
                stop |= nothingFits;
            }
            else
            {
                context.Finished = true;
            }
            if (stop)
            {
                break;
            }
            // A caption header is a single row. A row header ends once rowIndex reaches the header
            // row count; for example, with 2 header rows, rows 0 and 1 are drawn and then the body
            // resumes at startRowIndex.
            if (drawHeader && (captionHeader || rowIndex >= headerrowcount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                this.jce = savedRow;
            }
        }
        // Adds the trailing spacing reserved at the start only if the last row actually took
        // space.
        if (rowHeight > 0f)
        {
            bounds.Y += this.jcl;
        }
        if (borderpen != null)
        {
            // Extends the used height by the pen width so the bottom border is included.
            bounds.Y += borderpen.Width;
        }
        context.Page = this.jch;
        context.FirstRow = startRowIndex;
        context.NextRow = rowIndex;
        context.Bounds = pageBounds;
        // The used height runs from the unshrunk top of the table to where the last row ended.
        context.Bounds.Height = bounds.Y - pageBounds.Y;
        RectangleF borderBounds = context.Bounds;
        if (borderpen != null)
        {
            // With Overlap, the shrink below takes half the pen width from each side, which
            // centers the stroke on the table edges.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderpen.Width / 2f;
            }
            borderBounds = ShrinkBounds(borderBounds, borderpen, PdfBorderOverlapStyle.Overlap);
        }
        // The border is drawn only when its bottom edge lies above the client height.
        if (borderpen != null && borderBounds.Bottom < this.jci.Height)
        {
            PdfRGBColor color = borderpen.Color;
            // The alpha value 0 to 255 is scaled to the 0 to 1 transparency range.
            float transparency = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderpen, borderBounds);
            canvas.Restore();
        }
        // With no format, or a OnePage layout, the table ends after this page even if rows remain.
        bool onePage = par.Format == null || par.Format.Layout == PdfLayoutType.OnePage;
        context.Finished |= onePage;
        // Fails when no row could be placed at all, or when a header row left text over.
        if (nothingFits || (this.jce != null && drawHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("", 15));
        }
        return context;
    }

    /// <summary>
    /// Copies columns jco through jcp; for example, jco 1 and jcp 3 give three entries starting at
    /// index 1. After LayoutTable's normalization both are 0 only in a one-column table, where the
    /// array is returned without copying.
    /// </summary>
    private string[] CropRow(string[] row)
    {
        string[] array = row;
        if (row != null)
        {
            if (this.jcp != 0 || this.jco != 0)
            {
                int num = this.jcp - this.jco + 1;
                array = new string[num];
                System.Array.Copy(row, this.jco, array, 0, num);
            }
        }
        return array;
    }

    /// <summary>
    /// Overlap removes half the pen width on each side, and Inside removes the full width on each
    /// side. For pen width 2, Overlap gives X+1 and W-2, while Inside gives X+2 and W-4. A null pen
    /// leaves the bounds unchanged, and any other style throws.
    /// </summary>
    private static RectangleF ShrinkBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
                throw new ArgumentException(PdfNamedAction.b("愨抪泬恮㱰㱲崴匶昸伺", 12));
            }
        }
        return bounds;
    }

    /// <summary>
    /// Returns true when the page must stop after this row: text was left over, the row did not
    /// fit, or nothing was measured. The caller reads height as the space used and cancel as the
    /// handler's request to stop.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = this.jcg.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out headerStyle);
        BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        this.jcm = null;
        height = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            // A span map from the handler is normalized so that the columns covered by a span are
            // marked -1 before measuring and drawing.
            this.jcm = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            this.CheckColumnSpanMap();
            // The handler's minimal height is a floor that a positive measured height can only
            // raise.
            height = Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            float measuredHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
            if (measuredHeight > 0f)
            {
                height = Math.Max(measuredHeight, height);
            }
            else
            {
                // A measured height of zero or less replaces the floor, marking the row as not
                // fitting.
                height = measuredHeight;
            }
            this.jcf = results;
        }
        // Nothing is drawn. Without results (cancelled), with leftover text, or with no space
        // left, the caller stops the page.
        if (height <= 0f || cancel)
        {
            bool hasRemainder = this.HasRemainder(results);
            hasRemainder |= (this.jci.Height - bounds.Y <= 0f);
            return hasRemainder;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row that would end below the page is not drawn; rowIndex and jce stay unchanged, so it
        // is tried again on the next page.
        if (bottom > this.jci.Height && this.jch != null)
        {
            return true;
        }
        bool hasRemainderText = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = (this.jch != null) ? this.jch.Canvas : this.jcj;
        int skippedCells = 0;
        // A skipped row takes no height but still counts as finished, so rowIndex moves past it
        // below.
        if (skipRow)
        {
            height = 0f;
        }
        else
        {
            for (int j = 0; j < columnCount; j++)
            {
                cellBounds.Width = this.GetColumnWidth(j);
                // Covered cells neither advance X nor raise cell events, because GetColumnWidth
                // already added their width to the spanning cell.
                bool spanned = this.jcm != null && this.jcm[j] < 0;
                string text = row[j];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += this.jcl;
                    BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, j, cellBounds, text);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }
                PdfStringLayoutResult result = results[j];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
                    // The header style's cell format replaces the column format whenever the
                    // header style is in use.
                    if (isHeader && headerStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = this.DrawCell(result, cellBounds, rowIndex, j, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                {
                    this.RaiseEndCellLayout(canvas, rowIndex, j, cellBounds, text);
                }
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainderText = true;
                }
                // The row array is overwritten with each cell's remainder, so it becomes the
                // leftover row kept in jce.
                row[j] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // When every cell was skipped, the row takes no height.
        if (skippedCells == columnCount)
        {
            height = 0f;
        }
        // Leftover text keeps the row index unchanged, so GetRow returns jce on the next page
        // instead of reading the next row.
        if (hasRemainderText)
        {
            this.jce = row;
        }
        else
        {
            this.jce = null;
            rowIndex = rowIndex + 1;
        }
        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainderText, bounds);
        return hasRemainderText;
    }

    /// <summary>
    /// Marks every column covered by a span greater than 1 as -1 and rejects negative values
    /// supplied by the caller. For example, [2,0,1,3,0,0] becomes [2,-1,1,3,-1,-1]; a span that
    /// runs past the end is cut off at the array length.
    /// </summary>
    private void CheckColumnSpanMap()
    {
        if (this.jcm == null)
        {
            return;
        }
        int length = this.jcm.Length;
        int i = 0;
        while (i < length)
        {
            int span = this.jcm[i];
            if (span > 1)
            {
                int end = span + i;
                i++;
                while (i < end && i < length)
                {
                    this.jcm[i] = -1;
                    i++;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("", 2));
            }
            i++;
        }
    }

    /// <summary>
    /// A null array counts as having a remainder, so callers treat it as unfinished.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        bool result = false;
        if (results != null)
        {
            for (
                int num =
                    0; num < results.Length; num++)
            {
                PdfStringLayoutResult pdfStringLayoutResult =
                    results[num];
                if (pdfStringLayoutResult.Remainder != null && pdfStringLayoutResult.Remainder != string.Empty)
                {
                    result = true;
                    break;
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
    /// Returns the row height including padding and borders, limited to the space left when a page
    /// exists. It returns 0 when the row must move to the next page or nothing fits, and fills
    /// results with one string layout per column.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int num = row.Length;
        float result = 0f;
        if (this.jch != null)
        {
            // Without a page, the available height stays 0.
            result = Math.Min(this.jci.Height - bounds.Y, bounds.Height);
        }
        // The width here is a placeholder; each column sets its own below.
        SizeF sizef = new SizeF(this.jcg[0], result);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = this.Table.Style.CellPadding;
        bool overlapped = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        result = 0f;
        // Border and padding are removed from the available height; AdjustSize clamps the result
        // at 0.
        sizef.Height = AdjustSize(sizef.Height, borderWidth, overlapped);
        if (padding > 0f)
        {
            sizef.Height = AdjustSize(sizef.Height, padding, false);
        }
        results = new PdfStringLayoutResult[num];
        PdfColumnCollection columns = this.Table.Columns;
        bool movedRow = false;
        for (int i = 0; i < num; i++)
        {
            PdfStringLayoutResult pdfStringLayoutResult = null;
            // Covered cells get an empty result with no size, so they add no height.
            if (this.jcm != null && this.jcm[i] < 0)
            {
                pdfStringLayoutResult = new PdfStringLayoutResult();
                pdfStringLayoutResult.ccm = SizeF.Empty;
            }
            else
            {
                string text = row[i];
                sizef.Width = this.GetColumnWidth(i);
                sizef.Width = AdjustSize(sizef.Width, borderWidth, overlapped);
                if (padding > 0f)
                {
                    sizef.Width = AdjustSize(sizef.Width, padding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
                PdfStringFormat format = columns[i].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                pdfStringLayoutResult = pdfStringLayouter.Layout(text, cellStyle.Font, format, sizef);
                // With FitElement, a row that does not fit moves whole to the next page. When the
                // table disallows crossing pages, any leftover text moves the row, whatever the
                // break type.
                bool moveRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = pdfStringLayoutResult.Remainder;
                if (!this.Table.AllowCrossPages)
                {
                    moveRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveRow &= !string.IsNullOrEmpty(remainder);
                }
                // jcn records the moved row, so on the next page the same index is split rather
                // than moved forever. The full texts become remainders and the height 0 makes
                // LayoutRow stop the page.
                if (moveRow && this.jcn != rowIndex)
                {
                    this.FillResults(results, num, row);
                    this.jcn = rowIndex;
                    result = 0f;
                    movedRow = true;
                    break;
                }
                // With no room left on a page, the cell keeps all its text as remainder and adds
                // no height.
                if (sizef.Height <= 0f && this.jch != null)
                {
                    pdfStringLayoutResult = new PdfStringLayoutResult();
                    pdfStringLayoutResult.cck = text;
                    pdfStringLayoutResult.ccm = SizeF.Empty;
                }
                else
                {
                    result = Math.Max(pdfStringLayoutResult.ActualSize.Height, result);
                }
            }
            results[i] = pdfStringLayoutResult;
        }
        if (!movedRow)
        {
            // A result that is not positive returns before padding and borders are added, so
            // LayoutRow treats the row as not fitting.
            if (!(result > 0f))
            {
                return result;
            }
            if (this.jch != null)
            {
                result = Math.Min(bounds.Height, result);
            }
        }
        // Negative deltas add padding and border back. For example, text height 12, padding 2 and
        // an overlapped border of 1 give 12+4+1 = 17; without overlap the border counts twice.
        if (padding > 0f)
        {
            result = AdjustSize(result, -padding, false);
        }
        result = AdjustSize(result, -borderWidth, overlapped);
        return result;
    }

    /// <summary>
    /// Gives each cell its whole text as remainder with an empty size, so that nothing is drawn and
    /// the row is read again later.
    /// </summary>
    private void FillResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.cck = row[i];
            result.ccm = SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// Widens a spanning cell by the covered columns plus the spacing between them, and marks those
    /// columns -1. For example, widths [100,80,60], spacing 2 and a span of 2 at column 0 give
    /// 100+2+80 = 182. The span map is used only when its length matches the widths.
    /// </summary>
    private float GetColumnWidth(int columnIndex)
    {
        float num = this.jcg[columnIndex];
        if (this.jcm != null && this.jcm.Length == this.jcg.Length)
        {
            int span = this.jcm[columnIndex];
            if (span > 1)
            {
                int length = this.jcm.Length;
                int end = span + columnIndex;
                float cellSpacing = this.Table.Style.CellSpacing;
                int num4 = columnIndex + 1;
                while (num4 < end && num4 < length)
                {
                    num += this.jcg[num4] + cellSpacing;
                    this.jcm[num4] = -1;
                    num4++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Subtracts the delta once when overlapped and twice otherwise, clamping at 0; a negative
    /// delta enlarges the value.
    /// </summary>
    private static float AdjustSize(float value, float delta, bool overlapped)
    {
        if (overlapped)
        {
            value -= delta;
        }
        else
        {
            value -= delta * 2f;
        }
        if (value < 0f)
        {
            value = 0f;
        }
        return value;
    }

    /// <summary>
    /// Paints the background, the border and then the text of one cell, and returns the string
    /// result that was drawn.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas _canvas;
        if (this.jch != null)
        {
            _canvas = this.jch.Canvas;
        }
        else
        {
            _canvas = this.jcj;
        }
        PdfCanvas canvas = _canvas;
        bool flag = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float num = this.Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        // A covered cell draws nothing and returns a fresh result.
        if (this.jcm != null && this.jcm[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }
        // Without overlap, the cell first shrinks by half the pen width, so its stroke stays
        // inside the cell's own bounds.
        if (!flag)
        {
            bounds = ShrinkBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (backgroundBrush != null)
        {
            float num2 = this.GetBrushTransparency(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(num2);
            canvas.DrawRectangle(null, backgroundBrush, bounds);
            canvas.Restore();
        }
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float transparency = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderPen, null, bounds);
            canvas.Restore();
        }
        // Moves inside the border and then inside the padding to get the text area.
        bounds = ShrinkBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (num > 0f)
        {
            float delta = num;
            bounds.X += delta;
            bounds.Y += delta;
            bounds.Width -= delta * 2f;
            bounds.Height -= delta * 2f;
        }
        // An empty result still receives its background and border.
        if (result.Empty)
        {
            return result;
        }
        PdfColumn pdfColumn = this.Table.Columns[columnIndex];
        PdfStringFormat stringFormat;
        if (ignoreColumnFormat)
        {
            stringFormat = cellStyle.StringFormat;
        }
        else
        {
            stringFormat = pdfColumn.StringFormat;
        }
        if (stringFormat == null)
        {
            stringFormat = cellStyle.StringFormat;
        }
        PdfStringFormat format = stringFormat;
        RectangleF textBounds = bounds;
        // When the text area has collapsed to zero width or height, that axis is taken from the
        // rectangle canvas.btc computes from the measured size, position and format.
        RectangleF alignedBounds = canvas.btc(result.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0f)
        {
            textBounds.X = alignedBounds.X;
            textBounds.Width = alignedBounds.Width;
        }
        if (textBounds.Height <= 0f)
        {
            textBounds.Y = alignedBounds.Y;
            textBounds.Height = alignedBounds.Height;
        }
        canvas.btc(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Headers use the header style and odd rows use the alternate style; for example, row 3 gives
    /// 3 &amp; 1 = 1 and so the alternate style. A missing style falls back to the default style
    /// and clears headerStyle.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
    {
        PdfTableStyle style = this.Table.Style;
        headerStyle = false;
        PdfCellStyle cellStyle;
        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            headerStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            cellStyle = style.AlternateStyle;
        }
        else
        {
            cellStyle = style.DefaultStyle;
        }
        if (cellStyle == null)
        {
            cellStyle = style.DefaultStyle;
            headerStyle = false;
        }
        return cellStyle;
    }

    /// <summary>
    /// The width left for columns is the bounds width minus one spacing per gap, including the
    /// outer ones, minus the border. For example, width 500, 4 columns, spacing 2 and an Inside
    /// border of 1 give 500 - 10 - 2 = 488, which asrd then splits over the column range.
    /// </summary>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        int num = this.jcp - this.jco + 1;
        PdfTableStyle style = this.Table.Style;
        PdfPen borderPen = style.BorderPen;
        float num2;
        if (borderPen != null)
        {
            num2 = borderPen.Width;
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            {
                num2 *= 2f;
            }
        }
        else
        {
            num2 = 0f;
        }
        float num3 = bounds.Width - style.CellSpacing * (num + 1) - num2;

        return this.Table.Columns.asrd(num3, this.jco, this.jcp);
    }

    /// <summary>
    /// A split row's leftover text takes precedence over reading from the table. rowIndex is passed
    /// by value here, so changes made by aspy do not reach the caller.
    /// </summary>
    private string[] GetRow(int rowIndex, PdfLayoutParams param)
    {
        string[] result;
        if (this.jce == null)
        {
            result = this.Table.aspy(ref rowIndex);

            result = this.CropRow(result);
        }
        else
        {
            result = this.jce;
        }

        return result;
    }

    /// <summary>
    /// A solid brush uses its alpha. A linear gradient uses its first color, or the first
    /// interpolation color when both end colors are empty or fully transparent. Any other brush
    /// counts as opaque (1).
    /// </summary>
    private float GetBrushTransparency(PdfBrush brush)
    {
        PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush pdfLinearGradientBrush = brush as PdfLinearGradientBrush;
        float result = 1f;
        if (pdfSolidBrush != null)
        {
            PdfRGBColor color = pdfSolidBrush.Color;
            result = color.A / 255f;
        }
        else
        {
            if (pdfLinearGradientBrush != null)
            {
                PdfRGBColor colors = new PdfRGBColor(0, 0, 0);
                PdfRGBColor pdfRGBColor = new PdfRGBColor(0, 0, 0);

                PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;

                if (linearColors != null)
                {
                    colors = linearColors[0];
                    pdfRGBColor = linearColors[1];
                }
                if ((colors.IsEmpty && pdfRGBColor.IsEmpty) || (colors.A == 0 && pdfRGBColor.A == 0))
                {
                    PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
                    colors = interpolationColors.Colors[0];
                }
                result = colors.A / 255f;
            }
        }
        return result;
    }

    /// <summary>
    /// Only when the table asks for the event; the handler's bounds and start row are copied back
    /// through the ref parameters.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool flag = false;
        if (this.jca().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs e = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            this.jca().bhq(e);
            flag = e.Cancel;
            bounds = e.Bounds;
            startRowIndex = e.StartRowIndex;
        }
        return flag;
    }

    /// <summary>
    /// endRow is the last row finished on this page. For example, NextRow 10 with no leftover gives
    /// 9, while a split row 10 gives 10.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutContext context)
    {
        LightTableEndPageLayoutEventArgs result = null;
        if (this.jca().RaiseEndPageLayout)
        {
            PdfTableLayoutResult pdfTableLayoutResult = this.GetLayoutResult(context);
            int endRow = context.NextRow;
            if (this.jce == null)
            {
                endRow--;
            }
            result = new LightTableEndPageLayoutEventArgs(pdfTableLayoutResult, context.FirstRow, endRow);
            this.jca().bhq(result);
        }
        return result;
    }

    /// <summary>
    /// Returns null when the table does not raise the event; LayoutRow then uses the default style
    /// and no span map.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs result = null;
        if (this.Table.RaiseBeginRowLayout)
        {
            result = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            this.Table.aspy(result);
        }
        return result;
    }

    /// <summary>
    /// Only the end-row handler's Cancel flag is returned; without the event the result is false.
    /// </summary>
    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool result = false;
        if (this.Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            this.Table.aspy(e);
            result = e.Cancel;
        }
        return result;
    }

    /// <summary>
    /// Returns the arguments so LayoutRow can read Skip; null when the event is off.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (this.Table.RaiseBeginCellLayout)
        {
            BeginCellLayoutEventArgs result = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);

            this.Table.aspy(result);
            return result;
        }
        return null;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (this.Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            this.Table.aspy(e);
        }
    }

    /// <summary>
    /// Holds what one page produced: the page, the used bounds, the first row and the row to resume
    /// from, and whether the layout is finished.
    /// </summary>
    private class LayoutContext
    {
        public PdfPageBase Page;

        public RectangleF Bounds;

        public bool Finished;

        public int FirstRow;

        public int NextRow;

        public LayoutContext()
        {
        }
    }
}
