using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;
using LanvoDex;
using LanvoDex.Tables;

/// <summary>
/// Lays out a table on pages or on a canvas.
/// </summary>
internal class TableLayouter : GridLayoutBase
{
    /// <summary>
    /// Gets wrapped table object.
    /// </summary>
    public LanvoDex.Tables.PdfTable Table
    {
        get
        {
            return this.jvn() as LanvoDex.Tables.PdfTable;
        }
    }

    /// <summary>
    /// Constructs the layouter.
    /// </summary>
    /// <param name="table">Table to lay out.</param>
    internal TableLayouter(LanvoDex.Tables.PdfTable table)
        : base(table)
    {
    }

    /// <summary>
    /// Draws the table in specified canvas at specified position.
    /// </summary>
    /// <param name="canvas">Canvas where the table is to be drawn.</param>
    /// <param name="location">Point where to draw the table.</param>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.Layout(canvas, bounds);
    }

    /// <summary>
    /// Draws the table in the specified canvas with the specified bounds.
    /// </summary>
    /// <param name="canvas">Canvas where the table is to be drawn.</param>
    /// <param name="bounds">Bounds for table drawing.</param>
    public void Layout(LanvoDex.Graphics.PdfCanvas canvas, RectangleF bounds)
    {
        // Argument check.
        if (canvas == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        LanvoDex.Graphics.PdfLayoutParams layout = new LanvoDex.Graphics.PdfLayoutParams();
        layout.Bounds = bounds;
        jvw = canvas;
        this.jvq(layout);
    }

    /// <summary>
    /// Performs custom table layouting.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    /// <returns>Result of the layouting.</returns>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutTable(LanvoDex.Graphics.PdfLayoutParams param)
    {
        // Argument check.
        if (param == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        // Custom format check and necessary adjustment.
        PdfTableLayoutFormat format = this.GetFormat(param.Format);
        if (format != null)
        {
            jwb = format.StartColumnIndex;
            jwc = format.EndColumnIndex;
        }

        // Column range check and necessary adjustment.
        if (jwc == 0)
        {
            jwc = Table.Columns.Count - 1;
        }

        if (jwc < jwb)
        {
            throw new PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        int columnCount = Table.Columns.Count;
        if (jwb < 0 || columnCount <= jwb || columnCount <= jwc || jwc - jwb > columnCount)
        {
            throw new PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        jwa = -2;
        jvr = null;
        jvs = null;
        // Actual canvas size and layout bounds.
        jvu = param.Page;
        jvv = (jvu != null) ? jvu.GetClientSize() : jvw.ClientSize;
        jvx = param.Bounds;

        PdfTableLayoutResult result = null;
        LayoutState state = null;
        // Set layout bounds according to required start position.
        if (format != null && param.Format.UsePaginateBounds)
        {
            jvx = jvn(param);
        }

        // ensure the layout is inside the client page
        if (jvx.Width <= 0.0f) // full available width required
        {
            float clientWidth = jvv.Width - jvx.X;
            if (clientWidth < 0.0f)
            {
                throw new PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }

            jvx.Width = clientWidth;
        }

        param.Bounds = jvx;
        PdfTableStyle tableStyle = Table.Style;
        jvy = tableStyle.CellSpacing;

        int headerRowCount;
        if (tableStyle.HeaderSource == PdfHeaderSource.Rows)
        {
            headerRowCount = tableStyle.HeaderRowCount;
        }
        else
        {
            headerRowCount = 0;
        }

        int startRow = headerRowCount;
        jvt = this.CalculateColumnWidths(param.Bounds);
        bool init = true;
        while (true)
        {
            bool cancel = this.RaiseBeginPageLayout(jvu, ref jvx, ref startRow);
            LanvoDex.Tables.LightTableEndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(startRow, param, init);
                args = this.RaiseEndPageLayout(state);
                if (args == null)
                {
                    cancel = false;
                }
                else
                {
                    cancel = args.Cancel;
                }
            }

            // Check whether to stop layouting.
            if (cancel || state.IsFinished)
            {
                result = this.GetLayoutResult(state);
                break;
            }

            // Prepare next paginate bounds.
            jvu = this.jvq(jvu);
            jvv = (jvu != null) ? jvu.GetClientSize() : jvw.ClientSize;
            init = false;
            startRow = state.LastRowIndex;
            jvx = jvn(param);
            if (jvx.Height == 0.0f)
            {
                jvx.Y = 0.0f;
            }
        }

        return result;
    }

    /// <summary>
    /// Gets table layout format.
    /// </summary>
    /// <param name="format">Layout format.</param>
    /// <returns>Table layout format.</returns>
    private LanvoDex.Tables.PdfTableLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout format)
    {
        LanvoDex.Tables.PdfTableLayoutFormat result = format as LanvoDex.Tables.PdfTableLayoutFormat;
        if (result == null && format != null)
        {
            result = new LanvoDex.Tables.PdfTableLayoutFormat(format);
        }

        return result;
    }

    /// <summary>
    /// Gets table layout result.
    /// </summary>
    /// <param name="state">Last paginated state of the table layout process.</param>
    /// <returns>Table layout result.</returns>
    private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(LayoutState state)
    {
        // Page and bounds.
        LanvoDex.PdfPageBase page;
        RectangleF bounds;
        int lastRow;
        if (state != null)
        {
            page = state.Page;
            bounds = state.Bounds;
            lastRow = state.LastRowIndex;
        }
        else
        {
            page = jvu;
            bounds = RectangleF.Empty;
            lastRow = 0;
        }

        // Create result.
        LanvoDex.Tables.PdfTableLayoutResult result = new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, lastRow, jvs);
        return result;
    }

    /// <summary>
    /// Lays out table rows on the current page.
    /// </summary>
    /// <param name="startRow">Row index to start from.</param>
    /// <param name="param">Layout parameters.</param>
    /// <param name="init">True if it is the first page of the layout.</param>
    /// <returns>State of the layout after the page.</returns>
    private LayoutState LayoutOnPage(int startRow, LanvoDex.Graphics.PdfLayoutParams param, bool init)
    {
        int rowIndex = startRow;
        RectangleF r = jvx;
        // Use the rest of the page if no height is given.
        if (r.Height == 0.0f && jvu != null)
        {
            r.Height = jvv.Height - r.Y;
        }

        RectangleF contentRect = r;

        // Table style.
        PdfTableStyle tableStyle = Table.Style;

        // Cell border pen.
        LanvoDex.Graphics.PdfPen borderPen = tableStyle.BorderPen;
        if (borderPen != null)
        {
            r = AdjustBounds(r, borderPen, tableStyle.BorderOverlapStyle);
        }

        r.Height -= jvy;
        r.Width -= jvy;

        // Height of the last row.
        float rowHeight = 0.0f;

        // Resultual state.
        LayoutState result = new LayoutState();
        bool noSpace = false;

        bool drawHeader;
        if (!tableStyle.ShowHeader)
        {
            drawHeader = false;
        }
        else if (init)
        {
            drawHeader = true;
        }
        else
        {
            drawHeader = tableStyle.RepeatHeader;
        }

        bool isColumnHeader = tableStyle.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = tableStyle.HeaderRowCount;
        if (drawHeader && !isColumnHeader)
        {
            if (headerRowCount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                drawHeader = false;
            }
        }

        string[] savedRemainder = jvr;
        if (drawHeader)
        {
            jvr = null;
        }

        LanvoDex.Graphics.PdfCanvas drawCanvas = (jvu != null) ? jvu.Canvas : jvw;

        // Draw rows.
        while (true)
        {
            string[] row = null;
            if (drawHeader && isColumnHeader)
            {
                rowIndex = -1;
                row = Table.axgi();
                if (row == null)
                {
                    // No header to draw, continue with data rows.
                    drawHeader = false;
                    rowIndex = startRow;
                    jvr = savedRemainder;
                    continue;
                }

                row = this.FilterColumns(row);
            }
            else
            {
                row = this.GetRowContents(rowIndex, param);
            }

            bool stop = row == null;
            if (row == null)
            {
                result.IsFinished = true;
            }
            else
            {
                r.Y += jvy;
                r.Height -= jvy;
                bool pageFull = this.LayoutRow(param, ref rowIndex, row, r, out rowHeight, drawHeader, out stop);
                r.Y += rowHeight;
                r.Height -= rowHeight;
                stop |= pageFull;
                noSpace |= rowHeight <= 0.0f && (startRow == rowIndex || drawHeader);
                stop |= noSpace;
            }

            if (stop)
            {
                break;
            }

            // Switch from header rows to data rows.
            if (drawHeader && (isColumnHeader || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRow;
                jvr = savedRemainder;
            }
        }

        if (rowHeight > 0.0f)
        {
            r.Y += jvy;
        }

        // Bottom border.
        if (borderPen != null)
        {
            r.Y += borderPen.Width;
        }

        // Setup end state.
        result.Page = jvu;
        result.FirstRowIndex = startRow;
        result.LastRowIndex = rowIndex;
        result.Bounds = contentRect;
        result.Bounds.Height = r.Y - contentRect.Y;

        // Draw table border.
        RectangleF borderRect = result.Bounds;
        if (borderPen != null)
        {
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderRect.Height -= borderPen.Width / 2;
            }

            borderRect = AdjustBounds(borderRect, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (borderPen != null && borderRect.Bottom < jvv.Height)
        {
            LanvoDex.Graphics.PdfRGBColor penColor = borderPen.Color;
            float opacity = penColor.A / 255f;
            drawCanvas.Save();
            drawCanvas.SetTransparency(opacity);
            drawCanvas.DrawRectangle(borderPen, borderRect);
            drawCanvas.Restore();
        }

        bool onePage;
        if (param.Format == null)
        {
            onePage = true;
        }
        else
        {
            onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        }

        result.IsFinished |= onePage;

        if (noSpace || (jvr != null && drawHeader))
        {
            throw new PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        return result;
    }

    /// <summary>
    /// Takes the laid out column range from the row contents.
    /// </summary>
    /// <param name="row">Contents of all columns.</param>
    /// <returns>Contents of the laid out columns.</returns>
    private string[] FilterColumns(string[] row)
    {
        string[] columnsValue = row;
        if (row == null)
        {
            return columnsValue;
        }

        if (jwb == 0 && jwc == 0)
        {
            return columnsValue;
        }

        int columnCount = jwc - jwb + 1;
        columnsValue = new string[columnCount];
        Array.Copy(row, jwb, columnsValue, 0, columnCount);
        return columnsValue;
    }

    /// <summary>
    /// Adjusts bounds according to the border.
    /// </summary>
    /// <param name="bounds">Bounds to adjust.</param>
    /// <param name="pen">Border pen.</param>
    /// <param name="style">Border overlap style.</param>
    /// <returns>Adjusted bounds.</returns>
    private static RectangleF AdjustBounds(RectangleF bounds, LanvoDex.Graphics.PdfPen pen, PdfBorderOverlapStyle style)
    {
        if (pen == null)
        {
            return bounds;
        }

        float width = pen.Width;
        switch (style)
        {
            case PdfBorderOverlapStyle.Overlap:
                {
                    float half = width / 2;
                    bounds.X += half;
                    bounds.Y += half;
                    bounds.Width -= width;
                    bounds.Height -= width;
                    break;
                }

            case PdfBorderOverlapStyle.Inside:
                {
                    float doubleWidth = width * 2;
                    bounds.X += width;
                    bounds.Y += width;
                    bounds.Width -= doubleWidth;
                    bounds.Height -= doubleWidth;
                    break;
                }

            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        return bounds;
    }

    /// <summary>
    /// Measures and draws a table row.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    /// <param name="rowIndex">Index of the row; moves to the next row when the row is done.</param>
    /// <param name="row">Cell contents; receives the text remainders.</param>
    /// <param name="bounds">Row bounds.</param>
    /// <param name="rowHeight">Height of the row.</param>
    /// <param name="isHeader">True if drawing header.</param>
    /// <param name="cancel">True if the layout is to be stopped.</param>
    /// <returns>True if the row did not fit completely.</returns>
    private bool LayoutRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = jvt.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] renderResult = null;
        bool isHeaderRow;
        PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderRow);

        // Raise BeginRowLayout event.
        LanvoDex.Tables.BeginRowLayoutEventArgs rowLayoutBeginArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        jvz = null;

        // Row height.
        rowHeight = 0;

        if (rowLayoutBeginArgs != null)
        {
            cancel = rowLayoutBeginArgs.Cancel;
            skipRow = rowLayoutBeginArgs.Skip;
            jvz = rowLayoutBeginArgs.ColumnSpanMap;
            cellStyle = rowLayoutBeginArgs.CellStyle;
            this.CheckColumnSpanMap();
            rowHeight = Math.Max(rowLayoutBeginArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            // Measure row's height.
            float measuredHeight = this.MeasureRow(param, rowIndex, row, bounds, out renderResult, cellStyle);
            if (measuredHeight > 0)
            {
                rowHeight = Math.Max(measuredHeight, rowHeight);
            }
            else
            {
                rowHeight = measuredHeight;
            }

            jvs = renderResult;
        }

        if (rowHeight <= 0 || cancel)
        {
            bool remainder = this.HasRemainder(renderResult);
            remainder |= jvv.Height - bounds.Y <= 0;
            return remainder;
        }

        bounds.Height = rowHeight;
        float rowBottom = bounds.Y + bounds.Height;
        if (rowBottom > jvv.Height && jvu != null)
        {
            // Row doesn't fit the page.
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellRect = bounds;
        LanvoDex.Graphics.PdfCanvas actualCanvas = (jvu != null) ? jvu.Canvas : jvw;
        int skippedCells = 0;
        if (skipRow)
        {
            rowHeight = 0;
        }
        else
        {
            for (int j = 0; j < columnCount; ++j)
            {
                cellRect.Width = this.GetColumnWidth(j);
                bool spanned = jvz != null && jvz[j] < 0;
                string content = row[j];
                bool skip = false;
                if (!spanned)
                {
                    // Adjust layout rect.
                    cellRect.X += jvy;
                    LanvoDex.Tables.BeginCellLayoutEventArgs args = RaiseBeginCellLayout(actualCanvas, rowIndex, j, cellRect, content);
                    if (args != null)
                    {
                        skip = args.Skip;
                    }

                    if (skip)
                    {
                        skippedCells++;
                    }
                }

                LanvoDex.Graphics.PdfStringLayoutResult cellLayout = renderResult[j];
                if (!skip)
                {
                    bool ignoreColumnFormat;
                    if (rowLayoutBeginArgs != null)
                    {
                        ignoreColumnFormat = rowLayoutBeginArgs.IgnoreColumnFormat;
                    }
                    else
                    {
                        ignoreColumnFormat = false;
                    }

                    if (isHeader && isHeaderRow)
                    {
                        ignoreColumnFormat = true;
                    }

                    // Draw cell.
                    cellLayout = this.DrawCell(cellLayout, cellRect, rowIndex, j, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    RaiseEndCellLayout(actualCanvas, rowIndex, j, cellRect, content);
                }

                // Update remainder information.
                string remainder = cellLayout.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }

                row[j] = remainder;
                if (!spanned)
                {
                    cellRect.X += cellRect.Width;
                }
            }
        }

        if (skippedCells == columnCount)
        {
            rowHeight = 0;
        }

        if (hasRemainder)
        {
            jvr = row;
        }
        else
        {
            jvr = null;
            rowIndex = rowIndex + 1;
        }

        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Checks the column span map and marks the spanned cells.
    /// </summary>
    private void CheckColumnSpanMap()
    {
        if (jvz != null)
        {
            int columnCount = jvz.Length;
            for (int i = 0; i < columnCount; i++)
            {
                int span = jvz[i];
                if (span > 1)
                {
                    // Mark cells covered by the span.
                    int endSpanIndex = span + i;
                    for (i++; i < endSpanIndex && i < columnCount; i++)
                    {
                        jvz[i] = -1;
                    }

                    i--;
                }
                else if (span < 0)
                {
                    throw new PdfTableException(LanvoDex.Actions.PdfNamedAction.b("", 11));
                }
            }
        }
    }

    /// <summary>
    /// Check if there is remainder text that need to be processed in the following page.
    /// </summary>
    /// <param name="results">Instance of String layout results.</param>
    /// <returns>A value indicates that if there is remainder text.</returns>
    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results)
    {
        bool remainder = false;
        // Check whether there is cell content remainder.
        if (results != null)
        {
            foreach (LanvoDex.Graphics.PdfStringLayoutResult result in results)
            {
                // Return immediately if there is any cell remainder.
                if (result.Remainder != null && result.Remainder != string.Empty)
                {
                    remainder = true;
                    break;
                }
            }
        }
        else
        {
            remainder = true;
        }

        return remainder;
    }

    /// <summary>
    /// Measures the cells of a row.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="row">Cell contents.</param>
    /// <param name="bounds">Row bounds.</param>
    /// <param name="results">Layout results of the cells.</param>
    /// <param name="cellStyle">Cell style.</param>
    /// <returns>Height of the row.</returns>
    private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        int columnCount = row.Length;
        float resultantHeight = 0.0f;
        if (jvu != null)
        {
            resultantHeight = Math.Min(jvv.Height - bounds.Y, bounds.Height);
        }

        // Element size.
        SizeF size = new SizeF(jvt[0], resultantHeight);
        float commonBorderWidth = cellStyle.BorderPen.Width;
        float cellPadding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        resultantHeight = 0.0f;
        size.Height = FormatSize(size.Height, commonBorderWidth, overlap);
        if (cellPadding > 0)
        {
            size.Height = FormatSize(size.Height, cellPadding, false);
        }

        results = new LanvoDex.Graphics.PdfStringLayoutResult[columnCount];
        LanvoDex.Tables.PdfColumnCollection columns = Table.Columns;

        // Measure cell element.
        for (int j = 0; j < columnCount; ++j)
        {
            LanvoDex.Graphics.PdfStringLayoutResult result = null;
            if (jvz != null && jvz[j] < 0)
            {
                // Create fake result for skipping actual spanned cell.
                result = new LanvoDex.Graphics.PdfStringLayoutResult();
                result.cmp = SizeF.Empty;
            }
            else
            {
                string content = row[j];
                size.Width = this.GetColumnWidth(j);
                size.Width = FormatSize(size.Width, commonBorderWidth, overlap);
                if (cellPadding > 0)
                {
                    size.Width = FormatSize(size.Width, cellPadding, false);
                }

                if (content == null)
                {
                    content = string.Empty;
                }

                // Measure content.
                LanvoDex.Graphics.PdfStringLayouter measurer = new LanvoDex.Graphics.PdfStringLayouter();
                LanvoDex.Graphics.PdfStringFormat strformat = columns[j].StringFormat;
                if (strformat == null)
                {
                    strformat = cellStyle.StringFormat;
                }

                result = measurer.Layout(content, cellStyle.Font, strformat, size);

                bool overflowText;
                if (param.Format != null)
                {
                    overflowText = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
                }
                else
                {
                    overflowText = false;
                }

                string remainder = result.Remainder;
                if (!Table.AllowCrossPages)
                {
                    overflowText = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    overflowText &= !string.IsNullOrEmpty(remainder);
                }

                if (overflowText && jwa != rowIndex)
                {
                    // Move the whole row to the next page.
                    this.FillEmptyResults(results, columnCount, row);
                    jwa = rowIndex;
                    return 0.0f;
                }

                if (size.Height <= 0.0f && jvu != null)
                {
                    result = new LanvoDex.Graphics.PdfStringLayoutResult();
                    result.cmo = content;
                    result.cmp = SizeF.Empty;
                }
                else
                {
                    resultantHeight = Math.Max(result.ActualSize.Height, resultantHeight);
                }
            }

            results[j] = result;
        }

        if (resultantHeight > 0.0f)
        {
            if (jvu != null)
            {
                resultantHeight = Math.Min(bounds.Height, resultantHeight);
            }

            if (cellPadding > 0)
            {
                resultantHeight = FormatSize(resultantHeight, -cellPadding, false);
            }

            resultantHeight = FormatSize(resultantHeight, -commonBorderWidth, overlap);
        }

        return resultantHeight;
    }

    /// <summary>
    /// Fills layout results that keep the whole cell text as remainder.
    /// </summary>
    /// <param name="results">Layout results to fill.</param>
    /// <param name="count">Number of cells.</param>
    /// <param name="row">Cell contents.</param>
    private void FillEmptyResults(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int i = 0; i < count; ++i)
        {
            LanvoDex.Graphics.PdfStringLayoutResult setup = new LanvoDex.Graphics.PdfStringLayoutResult();
            setup.cmo = row[i];
            setup.cmp = SizeF.Empty;
            results[i] = setup;
        }
    }

    /// <summary>
    /// Gets the width of the cell in the specified column including spanned columns.
    /// </summary>
    /// <param name="columnIndex">Index of the column.</param>
    /// <returns>Width of the cell.</returns>
    private float GetColumnWidth(int columnIndex)
    {
        float w = jvt[columnIndex];
        if (jvz != null)
        {
            if (jvz.Length == jvt.Length)
            {
                int span = jvz[columnIndex];
                if (span > 1)
                {
                    int columnCount = jvz.Length;
                    int endSpanIndex = span + columnIndex;
                    float separateWidth = Table.Style.CellSpacing;

                    // Accumulate cell spanned width.
                    for (int j = columnIndex + 1; j < endSpanIndex && j < columnCount; ++j)
                    {
                        w += jvt[j] + separateWidth;
                        jvz[j] = -1;
                    }
                }
            }
        }

        return w;
    }

    /// <summary>
    /// Format cell rectangle's size according to its border.
    /// </summary>
    /// <param name="value">Size to format.</param>
    /// <param name="width">Cell pen width to format.</param>
    /// <param name="overlap">Cell pen layout type to format.</param>
    /// <returns>Formatted size.</returns>
    private static float FormatSize(float value, float width, bool overlap)
    {
        if (!overlap)
        {
            value -= width * 2;
        }
        else
        {
            value -= width;
        }

        if (value < 0.0f)
        {
            value = 0.0f;
        }

        return value;
    }

    /// <summary>
    /// Draws the table cell at the specified position.
    /// </summary>
    /// <param name="result">Layout result of the cell text.</param>
    /// <param name="bounds">Bounds for cell drawing.</param>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="columnIndex">Index of the column.</param>
    /// <param name="cellStyle">Cell style.</param>
    /// <param name="ignoreColumnFormat">True to use the cell style's string format.</param>
    /// <returns>Layout result of the cell text.</returns>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        // Get actual canvas.
        LanvoDex.Graphics.PdfCanvas actualCanvas = (jvu != null) ? jvu.Canvas : jvw;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
        LanvoDex.Graphics.PdfBrush cellBackBrush = cellStyle.BackgroundBrush;

        // Skip rendering spanned cell.
        if (jvz != null && jvz[columnIndex] == -1)
        {
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        }

        if (!overlap)
        {
            bounds = AdjustBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (cellBackBrush != null)
        {
            float brushOpacity = this.GetOpacity(cellBackBrush);
            actualCanvas.Save();
            actualCanvas.SetTransparency(brushOpacity);
            actualCanvas.DrawRectangle(null, cellBackBrush, bounds);
            actualCanvas.Restore();
        }

        if (borderPen != null)
        {
            LanvoDex.Graphics.PdfRGBColor penColor = borderPen.Color;
            float opacity = penColor.A / 255f;
            actualCanvas.Save();
            actualCanvas.SetTransparency(opacity);
            actualCanvas.DrawRectangle(borderPen, null, bounds);
            actualCanvas.Restore();
        }

        // Adjust cell layout rect according to the border of the cell.
        bounds = AdjustBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        // Adjust cell layout rect according to the cell padding.
        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        if (result.Empty)
        {
            return result;
        }

        LanvoDex.Tables.PdfColumn column = Table.Columns[columnIndex];
        LanvoDex.Graphics.PdfStringFormat format;
        if (ignoreColumnFormat)
        {
            format = cellStyle.StringFormat;
        }
        else
        {
            format = column.StringFormat;
        }

        if (format == null)
        {
            format = cellStyle.StringFormat;
        }

        // Use measured result where the cell has no size.
        RectangleF drawRect = bounds;
        RectangleF actualRect = actualCanvas.cfx(result.ActualSize, drawRect.X, drawRect.Y, format);
        if (drawRect.Width <= 0.0f)
        {
            drawRect.X = actualRect.X;
            drawRect.Width = actualRect.Width;
        }

        if (drawRect.Height <= 0.0f)
        {
            drawRect.Y = actualRect.Y;
            drawRect.Height = actualRect.Height;
        }

        // Draw string.
        actualCanvas.cfx(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, drawRect, format);
        return result;
    }

    /// <summary>
    /// Gets cell style in specified state.
    /// </summary>
    /// <param name="rowIndex">Row index for drawing.</param>
    /// <param name="isHeader">True if drawing header.</param>
    /// <param name="isHeaderRow">True if the header style is used.</param>
    /// <returns>Cell style.</returns>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderRow)
    {
        // Get default cell style.
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        isHeaderRow = false;

        LanvoDex.Tables.PdfCellStyle cellStyle;

        // Check whether draw header
        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            isHeaderRow = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            // Alternate style check.
            cellStyle = style.AlternateStyle;
        }
        else
        {
            cellStyle = style.DefaultStyle;
        }

        if (cellStyle == null)
        {
            cellStyle = style.DefaultStyle;
            isHeaderRow = false;
        }

        return cellStyle;
    }

    /// <summary>
    /// Calculate width of each table column.
    /// </summary>
    /// <param name="bounds">Layout rectangle.</param>
    /// <returns>Array stores calculated width.</returns>
    private float[] CalculateColumnWidths(RectangleF bounds)
    {
        int columnCount = jwc - jwb + 1;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;

        // Calculate true width for whole table.
        float totalBorderWidth;
        if (borderPen != null)
        {
            totalBorderWidth = borderPen.Width;
        }
        else
        {
            totalBorderWidth = 0;
        }

        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            totalBorderWidth *= 2;
        }

        float totalWidth = bounds.Width - style.CellSpacing * (columnCount + 1) - totalBorderWidth;
        float[] columnWidth = Table.Columns.axhi(totalWidth, jwb, jwc);
        return columnWidth;
    }

    /// <summary>
    /// Gets the contents of the row to lay out.
    /// </summary>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="param">Layout parameters.</param>
    /// <returns>Row contents.</returns>
    private string[] GetRowContents(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param)
    {
        string[] contents = null;
        if (jvr != null)
        {
            contents = jvr;
        }
        else
        {
            contents = Table.axgh(ref rowIndex);
            contents = this.FilterColumns(contents);
        }

        return contents;
    }

    /// <summary>
    /// Gets the opacity of the brush.
    /// </summary>
    /// <param name="brush">Brush to check.</param>
    /// <returns>Opacity of the brush.</returns>
    private float GetOpacity(LanvoDex.Graphics.PdfBrush brush)
    {
        float opacity = 1.0f;
        // Get opacity from the brush.
        LanvoDex.Graphics.PdfSolidBrush solidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush gradient = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
        if (solidBrush != null)
        {
            LanvoDex.Graphics.PdfRGBColor brushRGB = solidBrush.Color;
            opacity = brushRGB.A / 255f;
        }
        else if (gradient != null)
        {
            LanvoDex.Graphics.PdfRGBColor preRGB = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor sufRGB = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor[] gradientRGB = gradient.LinearColors;
            if (gradientRGB != null)
            {
                preRGB = gradientRGB[0];
                sufRGB = gradientRGB[1];
            }

            bool useBlend;
            if (preRGB.IsEmpty && sufRGB.IsEmpty)
            {
                useBlend = true;
            }
            else
            {
                useBlend = preRGB.A == 0 && sufRGB.A == 0;
            }

            if (useBlend)
            {
                // Take the first color of the interpolation blend.
                LanvoDex.Graphics.PdfColorBlend blend = gradient.InterpolationColors;
                preRGB = blend.Colors[0];
            }

            opacity = preRGB.A / 255f;
        }

        return opacity;
    }

    /// <summary>
    /// Raises the begin page layout event.
    /// </summary>
    /// <param name="page">Page to lay out on.</param>
    /// <param name="bounds">Content rectangle of the current page.</param>
    /// <param name="startRow">Row index to start from.</param>
    /// <returns>True if the layout is to be canceled.</returns>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        if (jvn().RaiseBeginPageLayout)
        {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs beforeLayout = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            jvn().btw(beforeLayout);
            bool cancel = beforeLayout.Cancel;
            bounds = beforeLayout.Bounds;
            startRow = beforeLayout.StartRowIndex;
            return cancel;
        }

        return false;
    }

    /// <summary>
    /// Raises the end page layout event.
    /// </summary>
    /// <param name="state">State of the layout after the page.</param>
    /// <returns>Event arguments, or null if the event is not raised.</returns>
    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs args = null;
        if (jvn().RaiseEndPageLayout)
        {
            LanvoDex.Tables.PdfTableLayoutResult layoutResult = GetLayoutResult(state);
            int endRow = state.LastRowIndex;
            if (jvr == null)
            {
                endRow--;
            }

            args = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(layoutResult, state.FirstRowIndex, endRow);
            jvn().btw(args);
        }

        return args;
    }

    private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle)
    {
        if (Table.RaiseBeginRowLayout)
        {
            LanvoDex.Tables.BeginRowLayoutEventArgs args = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.axgh(args);
            return args;
        }

        return null;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool cancel = false;
        if (Table.RaiseEndRowLayout)
        {
            LanvoDex.Tables.EndRowLayoutEventArgs endRowLayoutArgs = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.axgh(endRowLayoutArgs);
            cancel = endRowLayoutArgs.Cancel;
        }

        return cancel;
    }

    private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseBeginCellLayout)
        {
            LanvoDex.Tables.BeginCellLayoutEventArgs args = new LanvoDex.Tables.BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.axgh(args);
            return args;
        }

        return null;
    }

    private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            LanvoDex.Tables.EndCellLayoutEventArgs endCellLayoutArgs = new LanvoDex.Tables.EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.axgh(endCellLayoutArgs);
        }
    }

    private class LayoutState
    {
        public LanvoDex.PdfPageBase Page;
        public RectangleF Bounds;
        public bool IsFinished;
        public int FirstRowIndex;
        public int LastRowIndex;

        public LayoutState()
        {
        }
    }
}
