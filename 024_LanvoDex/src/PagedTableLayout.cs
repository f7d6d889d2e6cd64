using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Lays a light table out page by page.
/// </summary>
internal class PagedTableLayout : GridLayoutBase
{
    #region Properties
    /// <summary>
    /// Gets table associated with the widget.
    /// </summary>
    public PdfTable Table
    {
        get
        {
            return Widget as PdfTable;
        }
    }

    #endregion

    #region ctor
    internal PagedTableLayout(PdfTable table)
        : base(table)
    {
    }
    #endregion

    #region Layout overrides

    /// <summary>
    /// Draw table at specified location using specified graphics and current layout settings.
    /// </summary>
    /// <param name="graphics">Where to draw table.</param>
    /// <param name="location">Location of the top left corner of the table drawing.</param>
    public void LayoutAt(PdfCanvas graphics, PointF location)
    {

        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.Layout(graphics, bounds);

    }
    /// <summary>
    /// Draw table at specified rectangle using specified graphics and current layout settings.
    /// </summary>
    /// <param name="graphics">Where to draw table.</param>
    /// <param name="bounds">Location and size of the table drawing.</param>
    public void Layout(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
            throw new ArgumentNullException("graphics");
        //Create layout params
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;

        this.mCanvas = graphics;
        //Draw table with specified layout settings
        this.Draw(layoutParams);

    }

    /// <summary>
    /// Layout table for the specified page using the specified parameters.
    /// </summary>
    /// <param name="template">Layout widget's parameters.</param>
    /// <returns>Layout result.</returns>
    protected override PdfLayoutResult DoLayout(PdfLayoutParams template)
    {
        if (template == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        //Get format
        PdfTableLayoutFormat format = Format(template.Format);
        if (format != null)
        {
            this.startColumnIndex = format.StartColumnIndex;
            this.endColumnIndex = format.EndColumnIndex;
        }
        if (this.endColumnIndex == 0)
        {
            this.endColumnIndex = Table.Columns.Count - 1;
        }
        if (this.endColumnIndex < this.startColumnIndex)
        {
            throw new PdfTableException(
                PdfNamedAction.b("", 12));
        }
        int columnCount = Table.Columns.Count;
        if (this.startColumnIndex < 0
            || this.startColumnIndex >= columnCount
            || this.endColumnIndex >= columnCount
            || this.endColumnIndex - this.startColumnIndex > columnCount)
        {
            throw new PdfTableException(
                PdfNamedAction.b("", 12));
        }

        this.lastRowIndex = -2;
        this.pendingRow = null;
        this.rowLayoutResults = null;
        this.currentPage = template.Page;
        this.pageSize = currentPage != null ? currentPage.GetClientSize() : mCanvas.ClientSize;
        this.cellBounds = template.Bounds;

        PageLayoutState state = null;

        //Process page margins
        if (format != null && template.Format.UsePaginateBounds)
        {
            cellBounds = PaginateBounds(template);
        }

        //Make width auto if not specified
        if (cellBounds.Width <= 0)
        {
            float offset = pageSize.Width - cellBounds.X;
            if (offset < 0)
            {
                throw new PdfTableException(
                    PdfNamedAction.b("", 12));
            }
            cellBounds.Width = offset;
        }
        template.Bounds = cellBounds;

        PdfTableStyle style = Table.Style;
        this.cellSpacing = style.CellSpacing;

        //Save header parameters
        int startRowIndex;
        if (style.HeaderSource == PdfHeaderSource.Rows)
        { startRowIndex = style.HeaderRowCount; }
        else
        { startRowIndex = 0; }
        this.cellWidths = GetColumnWidths(template.Bounds);
        bool firstPage = true;

        //Start page loop
        for (; ; )
        {
            //Raise start page layout event
            bool cancel = RaiseBeginPageLayout(currentPage, ref cellBounds, ref startRowIndex);
            if (!cancel)
            {
                state = LayoutPage(startRowIndex, template, firstPage);

                //Raise end page layout event
                LightTableEndPageLayoutEventArgs endLayout = RaiseEndPageLayout(state);
                cancel = endLayout != null ? endLayout.Cancel : false;
            }

            //Finish all pages?
            if (cancel || state.Finished)
                break;

            //Go to next page
            currentPage = NextPage(currentPage);
            pageSize = currentPage != null ? currentPage.GetClientSize() : mCanvas.ClientSize;
            firstPage = false;
            startRowIndex = state.EndRowIndex;
            cellBounds = PaginateBounds(template);

            //Start same page if no room
            if (cellBounds.Height == 0)
            {
                cellBounds.Y = 0;
            }
        }

        return GetLayoutResult(state);
    }

    private PdfTableLayoutFormat Format(PdfTextLayout format)
    {
        PdfTableLayoutFormat result = format as PdfTableLayoutFormat;
        if (format != null && result == null)
        {
            result = new PdfTableLayoutFormat(format);
        }
        return result;
    }

    /// <summary>
    /// Builds the layout result of the specified page.
    /// </summary>
    /// <param name="state">Layout state of the page.</param>
    /// <returns></returns>
    private PdfTableLayoutResult GetLayoutResult(PageLayoutState state)
    {
        PdfPageBase page = state != null ? state.Page : currentPage;
        RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, bounds, state.EndRowIndex, rowLayoutResults);
    }

    /// <summary>
    /// Lays rows out on the current page.
    /// </summary>
    /// <param name="startRowIndex">Index of the first row of the page.</param>
    /// <param name="param">Layout parameters.</param>
    /// <param name="firstPage">Whether it is the first page of the table.</param>
    /// <returns>Layout state of the page.</returns>
    private PageLayoutState LayoutPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRowIndex;
        RectangleF bounds = cellBounds;

        //Make height auto if not specified
        if (bounds.Height == 0 && currentPage != null)
        {
            bounds.Height = pageSize.Height - bounds.Y;
        }

        RectangleF tableBounds = bounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = GetBounds(bounds, borderPen, style.BorderOverlapStyle);
        }

        //Apply table cell spacing (along page borders too)
        bounds.Height -= cellSpacing;
        bounds.Width -= cellSpacing;

        float rowHeight = 0;
        PageLayoutState state = new PageLayoutState();
        bool headerSkipped = false;

        bool drawHeader;
        if (!style.ShowHeader)
            drawHeader = false;
        else if (firstPage)
            drawHeader = true;
        else
            drawHeader = style.RepeatHeader;
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        if (drawHeader && !headerFromColumns)
        {
            if (headerRowCount <= 0)
                drawHeader = false;
            else
                rowIndex = 0;
        }

        //Keep the unfinished row while the header is drawn
        string[] savedRow = pendingRow;
        if (drawHeader)
        {
            pendingRow = null;
        }

        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : mCanvas;

        //Start row loop
        for (; ; )
        {
            string[] row;
            if (drawHeader && headerFromColumns)
            {
                rowIndex = -1;
                row = Table.GetHeaders();
                if (row == null)
                {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    pendingRow = savedRow;
                    continue;
                }
                row = FilterRow(row);
            }
            else
            {
                row = GetRow(rowIndex, param);
            }

            bool pageFull = row == null;
            if (row == null)
            {
                //All rows are laid out
                state.Finished = true;
            }
            else
            {
                //Add top spacing
                bounds.Y += cellSpacing;
                bounds.Height -= cellSpacing;

                bool rowUnfinished = LayoutRow(param, ref rowIndex, row, bounds,
                    out rowHeight, drawHeader, out pageFull);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                pageFull |= rowUnfinished;

                headerSkipped |= rowHeight <= 0 && (startRowIndex == rowIndex || drawHeader);
                pageFull |= headerSkipped;
            }

            if (pageFull)
                break;

            //Header is done, go on with the rows
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                drawHeader = false;
                rowIndex = startRowIndex;
                pendingRow = savedRow;
            }
        }

        if (rowHeight > 0)
        {
            bounds.Y += cellSpacing;
        }
        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }

        state.Page = currentPage;
        state.StartRowIndex = startRowIndex;
        state.EndRowIndex = rowIndex;
        state.Bounds = tableBounds;
        state.Bounds.Height = bounds.Y - tableBounds.Y;

        //Draw table border
        RectangleF borderBounds = state.Bounds;
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = GetBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        if (borderPen != null && borderBounds.Bottom < pageSize.Height)
        {
            PdfRGBColor borderColor = borderPen.Color;
            float opacity = borderColor.A / 255f;
            graphics.Save();
            graphics.SetTransparency(opacity);
            graphics.DrawRectangle(borderPen, borderBounds);
            graphics.Restore();
        }

        //Just one page?
        bool onePage;
        if (param.Format != null)
            onePage = param.Format.Layout == PdfLayoutType.OnePage;
        else
            onePage = true;
        state.Finished |= onePage;

        if (headerSkipped || (pendingRow != null && drawHeader))
        {
            throw new PdfTableException(PdfNamedAction.b("", 8));
        }
        return state;
    }

    /// <summary>
    /// Takes the selected columns out of the row.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <returns></returns>
    private string[] FilterRow(string[] row)
    {
        string[] result = row;
        if (row != null && (endColumnIndex != 0 || startColumnIndex != 0))
        {
            int count = endColumnIndex - startColumnIndex + 1;
            result = new string[count];
            Array.Copy(row, startColumnIndex, result, 0, count);
        }
        return result;
    }

    /// <summary>
    /// Shrinks the rectangle by the border of the pen.
    /// </summary>
    /// <param name="rect">The rectangle.</param>
    /// <param name="pen">The border pen.</param>
    /// <param name="overlapStyle">The border overlap style.</param>
    /// <returns></returns>
    private static RectangleF GetBounds(RectangleF rect, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
            return rect;

        float width = pen.Width;
        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float half = width / 2f;
            rect.X += half;
            rect.Y += half;
            rect.Width -= width;
            rect.Height -= width;
        }
        else if (overlapStyle == PdfBorderOverlapStyle.Inside)
        {
            float doubled = width * 2f;
            rect.X += width;
            rect.Y += width;
            rect.Width -= doubled;
            rect.Height -= doubled;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 6));
        }
        return rect;
    }

    /// <summary>
    /// Lays a row out.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    /// <param name="rowIndex">Index of the row, moved on when the row is finished.</param>
    /// <param name="row">Cell values, replaced by what remains of them.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="rowHeight">Height of the row.</param>
    /// <param name="isHeader">Whether the row is a header row.</param>
    /// <param name="cancel">Whether the layout was cancelled.</param>
    /// <returns>Whether the row continues on the next page.</returns>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds,
        out float rowHeight, bool isHeader, out bool cancel)
    {
        int columnCount = cellWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle style = GetCellStyle(rowIndex, isHeader, out headerStyle);

        //Raise begin row layout event
        BeginRowLayoutEventArgs beginRowArgs = BeginRowLayout(rowIndex, style);
        bool skipRow = false;
        columnSpanMap = null;
        rowHeight = 0;
        if (beginRowArgs != null)
        {
            cancel = beginRowArgs.Cancel;
            skipRow = beginRowArgs.Skip;
            columnSpanMap = beginRowArgs.ColumnSpanMap;
            style = beginRowArgs.CellStyle;
            ValidateColumnSpans();
            rowHeight = Math.Max(beginRowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            float height = MeasureRow(param, rowIndex, row, bounds, out results, style);
            if (height > 0)
                rowHeight = Math.Max(height, rowHeight);
            else
                rowHeight = height;
            rowLayoutResults = results;
        }

        if (rowHeight <= 0 || cancel)
        {
            bool pageFull = HasRemainder(results);
            pageFull |= pageSize.Height - bounds.Y <= 0;
            return pageFull;
        }

        //Row doesn't fit into the page
        bounds.Height = rowHeight;
        float bottom = bounds.Y + bounds.Height;
        if (bottom > pageSize.Height && currentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellRect = bounds;
        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : mCanvas;
        int skippedCount = 0;

        if (skipRow)
        {
            rowHeight = 0;
        }
        else
        {
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                cellRect.Width = GetColumnWidth(columnIndex);
                bool spanned = columnSpanMap != null ? columnSpanMap[columnIndex] < 0 : false;
                string value = row[columnIndex];
                bool skipCell = false;

                if (!spanned)
                {
                    cellRect.X += cellSpacing;
                    BeginCellLayoutEventArgs beginCellArgs = BeginCellLayout(graphics, rowIndex,
                        columnIndex, cellRect, value);
                    if (beginCellArgs != null)
                        skipCell = beginCellArgs.Skip;
                    if (skipCell)
                        skippedCount++;
                }

                PdfStringLayoutResult result = results[columnIndex];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (beginRowArgs != null)
                        ignoreColumnFormat = beginRowArgs.IgnoreColumnFormat;
                    if (isHeader && headerStyle)
                        ignoreColumnFormat = true;

                    //Draw cell
                    result = DrawCellString(result, cellRect, rowIndex, columnIndex, style,
                        ignoreColumnFormat);
                }

                if (!spanned)
                {
                    OnEndCellLayout(graphics, rowIndex, columnIndex, cellRect, value);
                }

                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                row[columnIndex] = remainder;

                if (!spanned)
                {
                    cellRect.X += cellRect.Width;
                }
            }
        }

        if (skippedCount == columnCount)
        {
            rowHeight = 0;
        }

        if (hasRemainder)
        {
            //Keep the rest of the row for the next page
            pendingRow = row;
        }
        else
        {
            pendingRow = null;
            rowIndex = rowIndex + 1;
        }

        cancel = EndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by column spans.
    /// </summary>
    private void ValidateColumnSpans()
    {
        if (columnSpanMap == null)
            return;

        int count = columnSpanMap.Length;
        for (int index = 0; index < count; index++)
        {
            int span = columnSpanMap[index];
            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < count)
                {
                    columnSpanMap[index] = -1;
                    index++;
                }
                index--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("", 12));
            }
        }
    }

    /// <summary>
    /// Checks whether any cell has text left.
    /// </summary>
    /// <param name="results">Layout results of the cells.</param>
    /// <returns></returns>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        bool result = false;
        if (results == null)
        {
            result = true;
        }
        else
        {
            foreach (PdfStringLayoutResult item in results)
            {
                if (item.Remainder != null && item.Remainder != string.Empty)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Lays the cells of a row out and calculates the row height.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="row">Cell values.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="results">Layout results of the cells.</param>
    /// <param name="style">Cell style.</param>
    /// <returns>Height of the row.</returns>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds,
        out PdfStringLayoutResult[] results, PdfCellStyle style)
    {
        int columnCount = row.Length;
        float height = 0;
        if (currentPage != null)
        {
            height = Math.Min(pageSize.Height - bounds.Y, bounds.Height);
        }

        SizeF size = new SizeF(cellWidths[0], height);
        float borderWidth = style.BorderPen != null ? style.BorderPen.Width : 0;
        float cellPadding = Table.Style.CellPadding;
        bool borderIsOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0;
        size.Height = Deflate(size.Height, borderWidth, borderIsOverlap);
        if (cellPadding > 0)
        {
            size.Height = Deflate(size.Height, cellPadding, false);
        }

        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table.Columns;
        for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
        {
            PdfStringLayoutResult result = null;
            if (columnSpanMap != null && columnSpanMap[columnIndex] < 0)
            {
                //Cell is covered by a column span
                result = new PdfStringLayoutResult();
                result.actualSize = SizeF.Empty;
            }
            else
            {
                string value = row[columnIndex];
                size.Width = GetColumnWidth(columnIndex);
                size.Width = Deflate(size.Width, borderWidth, borderIsOverlap);
                if (cellPadding > 0)
                {
                    size.Width = Deflate(size.Width, cellPadding, false);
                }
                if (value == null)
                {
                    value = string.Empty;
                }

                PdfStringLayouter stringLayouter = new PdfStringLayouter();
                PdfStringFormat stringFormat = columns[columnIndex].StringFormat;
                if (stringFormat == null)
                {
                    stringFormat = style.StringFormat;
                }
                result = stringLayouter.Layout(value, style.Font, stringFormat, size);

                bool moveRow;
                if (param.Format != null)
                    moveRow = param.Format.Break == PdfLayoutBreakType.FitElement;
                else
                    moveRow = false;
                string remainder = result.Remainder;
                if (!Table.AllowCrossPages)
                    moveRow = !string.IsNullOrEmpty(remainder);
                else
                    moveRow &= !string.IsNullOrEmpty(remainder);

                if (moveRow && lastRowIndex != rowIndex)
                {
                    //Move the whole row to the next page
                    ResetResults(results, columnCount, row);
                    lastRowIndex = rowIndex;
                    height = 0;
                    break;
                }

                if (size.Height <= 0 && currentPage != null)
                {
                    //No room left, keep the whole text
                    result = new PdfStringLayoutResult();
                    result.remainder = value;
                    result.actualSize = SizeF.Empty;
                }
                else
                {
                    SizeF layoutSize = result.ActualSize;
                    height = Math.Max(layoutSize.Height, height);
                }
            }
            results[columnIndex] = result;
        }

        if (height > 0)
        {
            if (currentPage != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (cellPadding > 0)
            {
                height = Deflate(height, -cellPadding, false);
            }
            height = Deflate(height, -borderWidth, borderIsOverlap);
        }
        return height;
    }

    /// <summary>
    /// Fills the results with the whole text of the row.
    /// </summary>
    /// <param name="results">Layout results of the cells.</param>
    /// <param name="count">Number of cells.</param>
    /// <param name="row">Cell values.</param>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] row)
    {
        for (int index = 0; index < count; index++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.remainder = row[index];
            result.actualSize = SizeF.Empty;
            results[index] = result;
        }
    }

    /// <summary>
    /// Gets the width of the column, spanned columns included.
    /// </summary>
    /// <param name="columnIndex">Index of the column.</param>
    /// <returns></returns>
    private float GetColumnWidth(int columnIndex)
    {
        float width = cellWidths[columnIndex];
        if (columnSpanMap != null && columnSpanMap.Length == cellWidths.Length)
        {
            int span = columnSpanMap[columnIndex];
            if (span > 1)
            {
                int count = columnSpanMap.Length;
                int end = span + columnIndex;
                float spacing = Table.Style.CellSpacing;
                for (int index = columnIndex + 1; index < end && index < count; index++)
                {
                    width += cellWidths[index] + spacing;
                    columnSpanMap[index] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Shrinks a size by a border or padding, not below zero.
    /// </summary>
    /// <param name="value">The size.</param>
    /// <param name="amount">The border or padding.</param>
    /// <param name="once">Whether to take it off once instead of on both sides.</param>
    /// <returns></returns>
    private static float Deflate(float value, float amount, bool once)
    {
        if (once)
            value -= amount;
        else
            value -= amount * 2f;

        if (value < 0)
            value = 0;
        return value;
    }

    /// <summary>
    /// Draws the cell background, border and text.
    /// </summary>
    /// <param name="value">Layout result of the cell text.</param>
    /// <param name="bounds">Bounds of the cell.</param>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="cellIndex">Index of the cell.</param>
    /// <param name="style">The style.</param>
    /// <param name="ignoreColumnFormat">Whether to use the format of the style instead of the column.</param>
    /// <returns>Layout result of the cell text.</returns>
    private PdfStringLayoutResult DrawCellString(PdfStringLayoutResult value, RectangleF bounds,
        int rowIndex, int cellIndex, PdfCellStyle style, bool ignoreColumnFormat)
    {
        PdfCanvas graphics = currentPage != null ? currentPage.Canvas : mCanvas;
        bool borderIsOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        PdfPen cellBorderPen = style.BorderPen;
        PdfBrush backgroundBrush = style.BackgroundBrush;

        //Cell is covered by a column span
        if (columnSpanMap != null && columnSpanMap[cellIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        if (!borderIsOverlap)
        {
            bounds = GetBounds(bounds, cellBorderPen, PdfBorderOverlapStyle.Overlap);
        }

        //Draw cell background
        if (backgroundBrush != null)
        {
            float opacity = GetAlpha(backgroundBrush);
            graphics.Save();
            graphics.SetTransparency(opacity);
            graphics.DrawRectangle((PdfPen)null, backgroundBrush, bounds);
            graphics.Restore();
        }

        //Draw cell border
        if (cellBorderPen != null)
        {
            PdfRGBColor borderColor = cellBorderPen.Color;
            float opacity = borderColor.A / 255f;
            graphics.Save();
            graphics.SetTransparency(opacity);
            graphics.DrawRectangle(cellBorderPen, (PdfBrush)null, bounds);
            graphics.Restore();
        }

        bounds = GetBounds(bounds, cellBorderPen, PdfBorderOverlapStyle.Overlap);

        //Apply cell padding
        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        if (value.Empty)
        {
            return value;
        }

        PdfColumn column = Table.Columns[cellIndex];
        PdfStringFormat layoutFormat = ignoreColumnFormat ? style.StringFormat : column.StringFormat;
        if (layoutFormat == null)
        {
            layoutFormat = style.StringFormat;
        }

        RectangleF textBounds = bounds;
        RectangleF actualCellBounds = graphics.GetCellActualBounds(value.ActualSize,
            textBounds.X, textBounds.Y, layoutFormat);
        if (textBounds.Width <= 0)
        {
            textBounds.X = actualCellBounds.X;
            textBounds.Width = actualCellBounds.Width;
        }
        if (textBounds.Height <= 0)
        {
            textBounds.Y = actualCellBounds.Y;
            textBounds.Height = actualCellBounds.Height;
        }

        graphics.DrawStringLayoutResult(value, style.Font, style.TextPen, style.TextBrush,
            textBounds, layoutFormat);
        return value;
    }

    /// <summary>
    /// Gets the cell style of the row.
    /// </summary>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="isHeader">Whether the row is a header row.</param>
    /// <param name="headerStyle">Whether the header style is used.</param>
    /// <returns></returns>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
    {
        PdfTableStyle tableStyle = Table.Style;
        PdfCellStyle style;
        headerStyle = false;
        if (isHeader)
        {
            style = tableStyle.HeaderStyle;
            headerStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            style = tableStyle.AlternateStyle;
        }
        else
        {
            style = tableStyle.DefaultStyle;
        }

        if (style == null)
        {
            style = tableStyle.DefaultStyle;
            headerStyle = false;
        }
        return style;
    }

    /// <summary>
    /// Calculates the widths of the selected columns.
    /// </summary>
    /// <param name="actualRect">The actual rect.</param>
    /// <returns></returns>
    private float[] GetColumnWidths(RectangleF actualRect)
    {
        //Get column widths
        int columnCount = this.endColumnIndex - this.startColumnIndex + 1;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2;
        }
        float actualWidth = actualRect.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        return Table.Columns.ActualWidths(actualWidth, this.startColumnIndex, this.endColumnIndex);
    }

    /// <summary>
    /// Gets the row to lay out, the unfinished one first.
    /// </summary>
    /// <param name="rowIndex">Index of the row.</param>
    /// <param name="param">Layout parameters.</param>
    /// <returns></returns>
    private string[] GetRow(int rowIndex, PdfLayoutParams param)
    {
        string[] row;
        if (pendingRow != null)
        {
            row = pendingRow;
        }
        else
        {
            row = Table.GetRow(ref rowIndex);
            row = FilterRow(row);
        }
        return row;
    }

    /// <summary>
    /// Gets the opacity of the brush.
    /// </summary>
    /// <param name="brush">The brush.</param>
    /// <returns></returns>
    private float GetAlpha(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float alpha = 1f;
        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            alpha = color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null)
            {
                startColor = colors[0];
                endColor = colors[1];
            }
            if ((startColor.IsEmpty && endColor.IsEmpty)
                || (startColor.A == 0 && endColor.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                startColor = blend.Colors[0];
            }
            alpha = startColor.A / 255f;
        }
        return alpha;
    }
    #endregion

    #region RaiseEvent
    /// <summary>
    /// Raises the current event of BeginPageLayout.
    /// </summary>
    /// <param name="page"></param>
    /// <param name="bounds"></param>
    /// <param name="startRowIndex"></param>
    /// <returns></returns>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        bool result = false;
        if (Widget.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args =
                new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            Widget.OnBeginPageLayout(args);
            result = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return result;
    }

    /// <summary>
    /// Raises the current event of EndPageLayout.
    /// </summary>
    /// <param name="state"></param>
    /// <returns></returns>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
    {
        LightTableEndPageLayoutEventArgs endLayout = null;
        if (Widget.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int endRowIndex = state.EndRowIndex;
            //The last row was finished on this page
            if (pendingRow == null)
            {
                endRowIndex--;
            }
            endLayout = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, endRowIndex);
            Widget.OnEndPageLayout(endLayout);
        }
        return endLayout;
    }

    /// <summary>
    /// Sets args beginRow
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="style"></param>
    /// <returns></returns>
    private BeginRowLayoutEventArgs BeginRowLayout(int rowIndex, PdfCellStyle style)
    {
        BeginRowLayoutEventArgs beginRow = null;
        if (Table.RaiseBeginRowLayout)
        {
            beginRow = new BeginRowLayoutEventArgs(rowIndex, style);
            Table.OnBeginRowLayout(beginRow);
        }
        return beginRow;
    }

    /// <summary>
    /// Raises the current event of EndRowLayout.
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="layoutCompleted"></param>
    /// <param name="bounds"></param>
    /// <returns></returns>
    private bool EndRowLayout(int rowIndex, bool layoutCompleted, RectangleF bounds)
    {
        bool result = false;
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs endRow =
                new EndRowLayoutEventArgs(rowIndex, layoutCompleted, bounds);
            Table.OnEndRowLayout(endRow);
            result = endRow.Cancel;
        }
        return result;
    }

    /// <summary>
    /// Raises the current event of BeginCellLayout.
    /// </summary>
    /// <param name="graphice"></param>
    /// <param name="rowIndex"></param>
    /// <param name="cellIndex"></param>
    /// <param name="bounds"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private BeginCellLayoutEventArgs BeginCellLayout(PdfCanvas graphice,
       int rowIndex, int cellIndex,
       RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs beginCell = null;
        if (Table.RaiseBeginCellLayout)
        {
            beginCell = new BeginCellLayoutEventArgs(
                graphice, rowIndex,
                cellIndex, bounds, value);
            Table.OnBeginCellLayout(beginCell);
        }
        return beginCell;
    }

    /// <summary>
    /// Raises the current event of EndCellLayout.
    /// </summary>
    /// <param name="graphics"></param>
    /// <param name="rowIndex"></param>
    /// <param name="cellIndex"></param>
    /// <param name="actualCellBounds"></param>
    /// <param name="value"></param>
    private void OnEndCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex,
                    RectangleF actualCellBounds, string value)
    {

        EndCellLayoutEventArgs endCell;
        if (Table.RaiseEndCellLayout)
        {
            endCell = new EndCellLayoutEventArgs(graphics, rowIndex, cellIndex, actualCellBounds, value);
            Table.OnEndCellLayout(endCell);
        }
    }
    #endregion

    /// <summary>
    /// Layout state of a page.
    /// </summary>
    private class PageLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int EndRowIndex;
    }
}
