/*
 * Lays out a table of string cells onto a single canvas or a run of pages, drawing header rows,
 * data rows, cell backgrounds, cell borders and the outer border as it goes. LayoutIn sets the
 * target canvas and bounds and passes them to PerformLayout of the base class. Layout checks the
 * column range, computes column widths once, and then loops page by page through LayoutOnPage.
 * LayoutOnPage draws rows through LayoutRow, which measures a row with MeasureRow and draws each
 * cell with DrawCell. A row that does not fit is carried to the next page through the shared
 * RowRemainder, and handlers of the page, row and cell events can cancel, skip, move bounds or set
 * column spans.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Layout state such as StartColumn, EndColumn, ColumnWidths, ColumnSpanMap, RowRemainder,
/// CurrentPage and CurrentCanvas is not declared in this class, so it comes from GridLayouterBase.
/// Layout resets or recomputes this state before it uses it.
/// </summary>
internal class TableLayouter : GridLayouterBase
{
    /// <summary>
    /// Gets table.
    /// </summary>
    public PdfTable Table
    {
        // Yields null when the wrapped element is not a PdfTable.
        get { return Element as PdfTable; }
    }

    internal TableLayouter(PdfTable table) : base(table) { }

    public void LayoutAt(PdfCanvas page, PointF location)
    {
        // A zero size makes Layout fill the width as client width minus X. LayoutOnPage fills a
        // zero height only when a page is present.
        RectangleF rect = new RectangleF(location, SizeF.Empty);
        LayoutIn(page, rect);
    }

    public void LayoutIn(PdfCanvas page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }

        SizeF clientSize = page.ClientSize;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // The canvas is stored because param.Page is never assigned here, so the later code falls
        // back to CurrentCanvas whenever CurrentPage is null.
        CurrentCanvas = page;
        PerformLayout(param);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        // A null format stays null. Any other text layout is wrapped so that its start and end
        // column indexes can be read.
        PdfTableLayoutFormat addResult = GetTableLayoutFormat(param.Format);
        if (addResult != null)
        {
            StartColumn = addResult.StartColumnIndex;
            EndColumn = addResult.EndColumnIndex;
        }
        // An end index of 0 is read as "through the last column". For example, with 5 columns and
        // EndColumn 0, EndColumn becomes 4.
        if (EndColumn == 0)
        {
            EndColumn = Table.Columns.Count - 1;
        }

        if (EndColumn < StartColumn)
        {
            throw new PdfTableException("EndColumnIndex is less than StartColumnIndex.");
        }
        int colCount = Table.Columns.Count;

        if (StartColumn < 0 || StartColumn >= colCount || EndColumn >= colCount || EndColumn - StartColumn > colCount)
        {
            throw new PdfTableException("Invalid column index. Please set valid value.");
        }
        // -2 can never match a real row index, and a caption header uses -1, so the first overflow
        // of any row in MeasureRow still triggers the move of the whole row to the next page.
        PreviousRowIndex = -2;
        RowRemainder = null;
        LastCellResults = null;
        CurrentPage = param.Page;
        CurrentClientSize = CurrentPage != null ? CurrentPage.GetClientSize() : CurrentCanvas.ClientSize;
        CurrentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        LayoutState state = null;
        // Paginate bounds replace the caller's bounds only when a format was supplied and asks for
        // them.
        if (addResult != null && param.Format.UsePaginateBounds)
        {
            CurrentBounds = GetPaginateBounds(param);
        }
        if (CurrentBounds.Width <= 0)
        {
            // For example, a client width of 500 with X at 40 gives a table width of 460. A
            // negative result means X lies past the right edge.
            float wsss = CurrentClientSize.Width - CurrentBounds.X;
            if (wsss < 0)
            {
                throw new PdfTableException("There is no enough space to draw table. Please reset paginateBounds for PdfTableLayoutFormat.");
            }
            CurrentBounds.Width = wsss;
        }
        // The adjusted bounds are written back so that CalculateColumnWidths and every later page
        // see the same width.
        param.Bounds = CurrentBounds;
        PdfTableStyle m_pdfTableStyle = Table.Style;
        CellSpacing = m_pdfTableStyle.CellSpacing;
        int m_rowIndex;
        // When the header comes from rows, data starts after the header rows. LayoutOnPage draws
        // those header rows separately by starting again at row 0.
        if (m_pdfTableStyle.HeaderSource == PdfHeaderSource.Rows)
        {
            m_rowIndex = m_pdfTableStyle.HeaderRowCount;
        }
        else
        {
            m_rowIndex = 0;
        }
        // The widths are computed once from the first page's bounds and reused on every later
        // page.
        ColumnWidths = CalculateColumnWidths(param.Bounds);
        bool m_isFirstPage = true;
        while (true)
        {
            // A begin handler may cancel the page, move the bounds or change the starting row, and
            // these changes are written back through the ref arguments.
            bool cancel = RaiseBeginPageLayout(CurrentPage, ref CurrentBounds, ref m_rowIndex);
            LightTableEndPageLayoutEventArgs endLayoutArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(m_rowIndex, param, m_isFirstPage);
                endLayoutArgs = RaiseEndPageLayout(state);
                cancel = (endLayoutArgs == null) ? false : endLayoutArgs.Cancel;
            }
            if (cancel || state.Finished)
            {
                result = GetLayoutResult(state);
                break;
            }

            // The next page continues from the first row that was not finished, which is the split
            // row when a remainder is pending.
            CurrentPage = GetNextPage(CurrentPage);
            CurrentClientSize = CurrentPage != null ? CurrentPage.GetClientSize() : CurrentCanvas.ClientSize;
            m_isFirstPage = false;
            m_rowIndex = state.EndRowIndex;
            CurrentBounds = GetPaginateBounds(param);
            // A zero height makes LayoutOnPage use the page from the top down. For example, a
            // client height of 800 with Y at 0 gives 800.
            if (CurrentBounds.Height == 0)
            {
                CurrentBounds.Y = 0;
            }
        }
        return result;
    }

    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout layout)
    {
        // A table format is returned unchanged. Only other layout types get wrapped.
        PdfTableLayoutFormat result = layout as PdfTableLayoutFormat;
        if (layout == null)
        {
            return result;
        }
        if (result == null)
        {
            result = new PdfTableLayoutFormat(layout);
        }
        return result;
    }

    private PdfTableLayoutResult GetLayoutResult(LayoutState state)
    {
        // Combines the page, the bounds and the end row of the state with the cell results of the
        // last measured row.
        PdfPageBase page = (state != null) ? state.Page : CurrentPage;
        RectangleF r = (state != null) ? state.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(page, r, state.EndRowIndex, LastCellResults);
    }

    /// <summary>
    /// dylayouting is true only for the first page. The header is therefore always drawn there when
    /// ShowHeader is set, and on later pages only when RepeatHeader is also set.
    /// </summary>
    private LayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool dylayouting)
    {
        int rowIndex = startRowIndex;
        RectangleF m_bounds = CurrentBounds;
        if (m_bounds.Height == 0 && CurrentPage != null)
        {
            // For example, a client height of 800 with Y at 50 gives an available height of 750.
            m_bounds.Height = CurrentClientSize.Height - m_bounds.Y;
        }
        // The bounds from before the border inset are kept, so the reported page bounds include
        // the outer border.
        RectangleF startBounds = m_bounds;
        PdfTableStyle m_tableStyle = Table.Style;
        PdfPen borderPen = m_tableStyle.BorderPen;
        if (borderPen != null)
        {
            m_bounds = ApplyBorder(m_bounds, borderPen, m_tableStyle.BorderOverlapStyle);
        }

        // Every row adds one spacing before itself, so one spacing is reserved here for the gap
        // after the last row and at the right edge.
        m_bounds.Height -= CellSpacing;
        m_bounds.Width -= CellSpacing;
        float height = 0;
        LayoutState state = new LayoutState();
        bool rowTooHigh = false;
        bool m_iIsHeader = m_tableStyle.ShowHeader;
        if (m_iIsHeader)
        {
            bool repeatHeader;
            if (dylayouting)
            {
                repeatHeader = true;
            }
            else
            {
                repeatHeader = m_tableStyle.RepeatHeader;
            }
            m_iIsHeader = repeatHeader;
        }
        // True when the header is the list of column captions rather than the first HeaderRowCount
        // data rows.
        bool isSourceColumns = !(m_tableStyle.HeaderSource == PdfHeaderSource.Rows);
        int headerRowCount = m_tableStyle.HeaderRowCount;
        if (m_iIsHeader && !isSourceColumns)
        {
            // With row-sourced headers, a zero header count turns the header off. Otherwise
            // drawing starts at row 0 so that the header rows are drawn first.
            if (headerRowCount <= 0)
            {
                m_iIsHeader = false;
            }
            else
            {
                rowIndex = 0;
            }
        }
        // A pending split row is set aside while the header is drawn, so the header rows do not
        // pick up its leftover text. It is restored when the header ends.
        string[] savedRemainder = RowRemainder;
        if (m_iIsHeader)
        {
            RowRemainder = null;
        }
        PdfCanvas canvas = CurrentPage != null ? CurrentPage.Canvas : CurrentCanvas;
        bool stop;
        while (true)
        {
            string[] values = null;
            if (m_iIsHeader && isSourceColumns)
            {
                // A caption header uses row index -1. When the table has no captions, the loop
                // falls back to data rows at the original start row.
                rowIndex = -1;
                values = Table.GetColumnCaptions();
                if (values == null)
                {
                    m_iIsHeader = false;
                    rowIndex = startRowIndex;
                    RowRemainder = savedRemainder;
                    continue;
                }
                values = SelectColumns(values);
            }
            else
            {
                values = GetRowValues(rowIndex, param);
            }

            // Null values mean that the table has no more rows, so this page finishes the layout.
            stop = values == null;
            if (values == null)
            {
                state.Finished = true;
            }
            else
            {
                m_bounds.Y += CellSpacing;
                m_bounds.Height -= CellSpacing;
                // LayoutRow advances rowIndex only when the row is fully drawn. Its cancel output
                // also stops this loop.
                bool hasRemainder = LayoutRow(param, ref rowIndex, values, m_bounds, out height, m_iIsHeader, out stop);
                m_bounds.Y += height;
                m_bounds.Height -= height;
                stop |= hasRemainder;
                // Zero height for the first row on a page, or for a header row, means the row
                // cannot fit even on a fresh page. The loop stops, and an exception is thrown
                // below instead of paging forever.
                rowTooHigh |= height <= 0 && (startRowIndex == rowIndex || m_iIsHeader);
                stop |= rowTooHigh;
            }

            if (stop)
            {
                break;
            }

            // A caption header is one row, while a row-sourced header ends once rowIndex reaches
            // HeaderRowCount. After that the data rows resume from the saved start and remainder.
            if (m_iIsHeader && (isSourceColumns || rowIndex >= headerRowCount))
            {
                m_iIsHeader = false;
                rowIndex = startRowIndex;
                RowRemainder = savedRemainder;
            }
        }

        // The trailing spacing and the border width are added so the reported height covers the
        // last gap and the bottom border.
        if (height > 0)
        {
            m_bounds.Y += CellSpacing;
        }
        if (borderPen != null)
        {
            m_bounds.Y += borderPen.Width;
        }
        state.Page = CurrentPage;
        state.StartRowIndex = startRowIndex;
        // This is the next row to draw, or the split row when RowRemainder is set.
        state.EndRowIndex = rowIndex;
        state.Bounds = startBounds;
        state.Bounds.Height = m_bounds.Y - startBounds.Y;

        RectangleF drawRect = state.Bounds;
        if (borderPen != null)
        {
            if (m_tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                drawRect.Height -= borderPen.Width / 2;
            }
            drawRect = ApplyBorder(drawRect, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The outer border is drawn only when it ends above the bottom of the client area.
        if (borderPen != null && drawRect.Bottom < CurrentClientSize.Height)
        {
            PdfRGBColor color = borderPen.Color;
            // The colour alpha of 0 to 255 is mapped to 0 to 1, so 255 gives 1 and 0 gives 0. Save
            // and Restore keep the transparency to this one rectangle.
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, drawRect);
            canvas.Restore();
        }

        // Without a format, or with OnePage layout, only one page is ever laid out.
        bool onePage = param.Format == null
                ? true
                : param.Format.Layout == PdfLayoutType.OnePage;
        state.Finished |= onePage;
        if (rowTooHigh || (RowRemainder != null && m_iIsHeader))
        {
            throw new PdfTableException("There is no enough space to draw the row.");
        }

        return state;
    }

    private string[] SelectColumns(string[] remainder)
    {
        string[] valString = remainder;
        // Copies the slice from StartColumn to EndColumn. For example, start 1 and end 3 give the
        // 3 values at indexes 1 to 3. When both are 0, the array is returned as it is.
        if (remainder != null && (EndColumn != 0 || StartColumn != 0))
        {
            int count = EndColumn - StartColumn + 1;
            valString = new string[count];
            Array.Copy(remainder, StartColumn, valString, 0, count);
        }

        return valString;
    }

    /// <summary>
    /// Overlap insets by half the pen width on each side, and Inside insets by the full width. For
    /// example, a 2-wide pen on (0,0,100,50) gives (1,1,98,48) for Overlap and (2,2,96,46) for
    /// Inside. A null pen leaves the bounds unchanged.
    /// </summary>
    private static RectangleF ApplyBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
        {
            return bounds;
        }
        float width = pen.Width;
        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float half = width / 2;
            bounds.X += half;
            bounds.Y += half;
            bounds.Width -= width;
            bounds.Height -= width;
        }
        else if (overlapStyle == PdfBorderOverlapStyle.Inside)
        {
            float twice = width * 2;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= twice;
            bounds.Height -= twice;
        }
        else
        {
            throw new ArgumentException("Unsupported border overlap style.");
        }
        return bounds;
    }

    /// <summary>
    /// Returns true when the row must continue on a later page, because text is left over or the
    /// row does not fit. The cancel output ends the page layout in LayoutOnPage.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] values,
        RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int columnCount = ColumnWidths.Length;
        PdfStringLayoutResult[] layoutResult = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // The span map is cleared for each row, so spans apply only to the row whose begin handler
        // sets them.
        ColumnSpanMap = null;
        height = 0;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            ColumnSpanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            ValidateColumnSpanMap();
            height = Math.Max(rowArgs.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            // A positive measured height is raised to the handler's minimum. A non-positive height
            // replaces the minimum so that the row is seen as not fitting.
            float rowHeight = MeasureRow(param, rowIndex, values, bounds, out layoutResult, cellStyle);
            if (rowHeight > 0)
            {
                height = Math.Max(rowHeight, height);
            }
            else
            {
                height = rowHeight;
            }
            LastCellResults = layoutResult;
        }

        if (height <= 0 || cancel)
        {
            // A null result array, which occurs when the row was cancelled before measuring,
            // counts as a remainder. A row that starts at or below the page bottom also counts as
            // one.
            bool result = HasRemainder(layoutResult);
            result |= CurrentClientSize.Height - bounds.Y <= 0;
            return result;
        }

        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row that would cross the page bottom is not drawn at all. Its values stay whole for
        // the next page.
        if (bottom > CurrentClientSize.Height && CurrentPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = CurrentPage != null ? CurrentPage.Canvas : CurrentCanvas;
        int skippedCells = 0;
        if (skipRow)
        {
            // A skipped row takes no height, yet it still counts as complete below, so the layout
            // moves past it.
            height = 0;
        }
        else
        {
            for (int column = 0; column < columnCount; column++)
            {
                cellBounds.Width = GetColumnWidth(column);
                // Covered span cells get no spacing, no cell events and no X advance, because the
                // width of the spanning cell already includes them.
                bool spanned = ColumnSpanMap != null ? ColumnSpanMap[column] < 0 : false;
                string value = values[column];
                bool skipCell = false;
                if (!spanned)
                {
                    cellBounds.X += CellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, value);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                }
                if (skipCell)
                {
                    skippedCells++;
                }

                PdfStringLayoutResult cellResult = layoutResult[column];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null)
                    {
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    }
                    if (isHeader && isHeaderStyle)
                    {
                        // A header drawn with the header style ignores the column's own string
                        // format.
                        ignoreColumnFormat = true;
                    }
                    cellResult = DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, value);
                }

                string remainder = cellResult.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // Each value is replaced by its leftover text. When any cell has leftover text,
                // this array becomes RowRemainder and is drawn first on the next page.
                values[column] = remainder;
                if (!spanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // When every cell is skipped, the row takes no vertical space.
        if (skippedCells == columnCount)
        {
            height = 0;
        }

        if (hasRemainder)
        {
            RowRemainder = values;
        }
        else
        {
            RowRemainder = null;
            rowIndex = rowIndex + 1;
        }
        // Passes whether the row finished. The handler's cancel flag replaces the one from the
        // begin event.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by a span with -1. For example, [1,3,1,1,2] becomes [1,3,-1,-1,2],
    /// and the last span is cut at the end of the map. Values of 0 and 1 both cover one column, and
    /// other negative input throws.
    /// </summary>
    private void ValidateColumnSpanMap()
    {
        if (ColumnSpanMap == null)
        {
            return;
        }
        int count = ColumnSpanMap.Length;
        int index = 0;
        while (index < count)
        {
            int span = ColumnSpanMap[index];
            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < count)
                {
                    ColumnSpanMap[index] = -1;
                    index++;
                }
            }
            else
            {
                if (span < 0)
                {
                    throw new PdfTableException("Invalid column span value.");
                }
                index++;
            }
        }
    }

    private bool HasRemainder(PdfStringLayoutResult[] layoutResult)
    {
        // A missing result array is treated as unfinished content.
        if (layoutResult == null)
        {
            return true;
        }
        for (int i = 0; i < layoutResult.Length; i++)
        {
            PdfStringLayoutResult result = layoutResult[i];
            if (result.Remainder != null && result.Remainder != string.Empty)
            {
                return true;
            }
        }
        return false;
    }

    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] values,
        RectangleF bounds, out PdfStringLayoutResult[] layoutResult, PdfCellStyle cellStyle)
    {
        int count = values.Length;
        float height = 0.0f;
        if (CurrentPage != null)
        {
            // With a page, the height is capped by both the page bottom and the row bounds.
            // Without a page it stays 0.
            height = Math.Min(CurrentClientSize.Height - bounds.Y, bounds.Height);
        }
        SizeF layoutSize = new SizeF(ColumnWidths[0], height);
        float m_width = cellStyle.BorderPen.Width;
        float m_cellPadding = Table.Style.CellPadding;
        bool IsOver = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0;
        // The border and padding are taken off before the text is laid out, and they are added
        // back to the final height below.
        layoutSize.Height = Shrink(layoutSize.Height, m_width, IsOver);
        if (m_cellPadding > 0)
        {
            layoutSize.Height = Shrink(layoutSize.Height, m_cellPadding, false);
        }

        layoutResult = new PdfStringLayoutResult[count];
        PdfColumnCollection columns = Table.Columns;
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult stringLayoutResult = null;
            if (ColumnSpanMap != null && ColumnSpanMap[i] < 0)
            {
                stringLayoutResult = new PdfStringLayoutResult();
                stringLayoutResult.m_actualSize = SizeF.Empty;
            }
            else
            {
                string text = values[i];
                layoutSize.Width = GetColumnWidth(i);
                layoutSize.Width = Shrink(layoutSize.Width, m_width, IsOver);
                if (m_cellPadding > 0)
                {
                    layoutSize.Width = Shrink(layoutSize.Width, m_cellPadding, false);
                }
                if (text == null)
                {
                    text = string.Empty;
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat format = columns[i].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }
                stringLayoutResult = layouter.Layout(text, cellStyle.Font, format, layoutSize);

                // With AllowCrossPages, a row is moved whole only under FitElement and only when
                // its text overflows. Without it, any overflow moves the whole row.
                bool breakRow = param.Format != null
                        ? param.Format.Break == PdfLayoutBreakType.FitElement
                        : false;
                string remainder = stringLayoutResult.Remainder;
                if (Table.AllowCrossPages)
                {
                    breakRow &= !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    breakRow = !string.IsNullOrEmpty(remainder);
                }

                // On the first overflow of a row, every cell is reset to its full text with zero
                // height, which sends the row whole to the next page. PreviousRowIndex stops the
                // same row from being deferred again, so on the next page the row is split
                // instead.
                if (breakRow && PreviousRowIndex != rowIndex)
                {
                    ResetResults(layoutResult, count, values);
                    PreviousRowIndex = rowIndex;
                    height = 0;
                    break;
                }

                // With no vertical room left on the page, the whole text is carried over as a
                // remainder.
                if (layoutSize.Height <= 0 && CurrentPage != null)
                {
                    stringLayoutResult = new PdfStringLayoutResult();
                    stringLayoutResult.m_remainder = text;
                    stringLayoutResult.m_actualSize = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = stringLayoutResult.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }
            }
            layoutResult[i] = stringLayoutResult;
        }

        // Negative shrink amounts add the padding and border back. For example, with text 20 high,
        // padding 2 and border 1 without Overlap, the height is 20 + 4 + 2 = 26.
        if (height > 0)
        {
            if (CurrentPage != null)
            {
                height = Math.Min(bounds.Height, height);
            }
            if (m_cellPadding > 0)
            {
                height = Shrink(height, -m_cellPadding, false);
            }
            height = Shrink(height, -m_width, IsOver);
        }
        return height;
    }

    /// <summary>
    /// Creates results with zero size whose remainder is the complete cell text, so nothing of the
    /// row is drawn on this page.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] values)
    {
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.m_remainder = values[i];
            result.m_actualSize = SizeF.Empty;
            results[i] = result;
        }
    }

    private float GetColumnWidth(int columnIndex)
    {
        float val = ColumnWidths[columnIndex];
        // Spans apply only when the map has one entry per column. A spanning width adds the
        // following widths and the spacing between them: with widths [100,80,60], spacing 5 and
        // span 2 at column 0, the width is 185, and column 1 is marked -1.
        if (ColumnSpanMap != null && ColumnSpanMap.Length == ColumnWidths.Length)
        {
            int span = ColumnSpanMap[columnIndex];
            if (span > 1)
            {
                int count = ColumnSpanMap.Length;
                int spanStep = span + columnIndex;
                float spacing = Table.Style.CellSpacing;
                int i = columnIndex + 1;
                while (i < spanStep && i < count)
                {
                    val += ColumnWidths[i] + spacing;
                    ColumnSpanMap[i] = -1;
                    i++;
                }
            }
        }
        return val;
    }

    /// <summary>
    /// Overlap removes the width once, as half on each side, and other styles remove it twice. For
    /// example, 100 with width 2 gives 98 or 96, and results below zero are clamped to 0.
    /// </summary>
    private static float Shrink(float cellWidth, float borderWidth, bool isOver)
    {
        if (isOver)
        {
            cellWidth -= borderWidth;
        }
        else
        {
            cellWidth -= borderWidth * 2;
        }
        if (cellWidth < 0)
        {
            cellWidth = 0;
        }
        return cellWidth;
    }

    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds,
        int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas canvas = CurrentPage != null ? CurrentPage.Canvas : CurrentCanvas;
        bool isOver = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
        // Covered span columns draw nothing and return an empty result, so their remainder is
        // null.
        if (ColumnSpanMap != null && ColumnSpanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        if (!isOver)
        {
            // Without Overlap, the fill and the stroke are inset by half the pen width so the
            // stroke stays inside the cell.
            bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (backgroundBrush != null)
        {
            float alpha = GetBrushTransparency(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(null, backgroundBrush, bounds);
            canvas.Restore();
        }

        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, null, bounds);
            canvas.Restore();
        }

        // The text area starts inside the stroke and is then reduced by the padding on all sides.
        bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        // The background and border are already drawn, so empty text needs nothing more.
        if (result.Empty)
        {
            return result;
        }

        PdfColumn column = Table.Columns[columnIndex];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }

        RectangleF textBounds = bounds;
        RectangleF alignedBounds = canvas.GetAlignedBounds(result.ActualSize, textBounds.X, textBounds.Y, format);
        // A width or height that is not positive is replaced by the text's own aligned box, so the
        // string is still placed.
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

        canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
    {
        PdfTableStyle tableStyle = Table.Style;
        PdfCellStyle cellStyle;
        isHeaderStyle = false;
        if (isHeader)
        {
            cellStyle = tableStyle.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            cellStyle = tableStyle.AlternateStyle;
        }
        else
        {
            cellStyle = tableStyle.DefaultStyle;
        }

        // A missing style falls back to the default style, and a header then no longer counts as
        // using the header style.
        if (cellStyle == null)
        {
            cellStyle = tableStyle.DefaultStyle;
            isHeaderStyle = false;
        }
        return cellStyle;
    }

    private float[] CalculateColumnWidths(RectangleF bounds)
    {
        // The width left for columns excludes columnCount + 1 spacings and the border. For
        // example, 500 wide, 4 columns, spacing 2 and an Inside border of 1 give 500 - 10 - 2 =
        // 488.
        int columnCount = EndColumn - StartColumn + 1;
        PdfTableStyle tableStyle = Table.Style;
        PdfPen borderPen = tableStyle.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2;
        }
        float width = bounds.Width - tableStyle.CellSpacing * (columnCount + 1) - borderWidth;
        return Table.Columns.GetWidths(width, StartColumn, EndColumn);
    }

    private string[] GetRowValues(int rowIndex, PdfLayoutParams param)
    {
        // A pending split row is always returned before the next row of data is fetched.
        if (RowRemainder != null)
        {
            return RowRemainder;
        }
        string[] values = Table.GetRowData(ref rowIndex);
        values = SelectColumns(values);
        return values;
    }

    private float GetBrushTransparency(PdfBrush brush)
    {
        // Solid brushes use their colour alpha. Gradients use the first linear colour, or the
        // first blend colour when both linear colours are empty or fully transparent. All other
        // brushes count as opaque.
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
            PdfRGBColor[] linearColors = gradientBrush.LinearColors;
            if (linearColors != null)
            {
                startColor = linearColors[0];
                endColor = linearColors[1];
            }
            if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                startColor = blend.Colors[0];
            }
            alpha = startColor.A / 255f;
        }
        return alpha;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds,
        ref int m_RowIndex)
    {
        bool paginate = false;
        if (Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs layoutArgs = new LightTableBeginPageLayoutEventArgs(
                    bounds, page, m_RowIndex);
            Element.OnBeginPageLayout(layoutArgs);
            paginate = layoutArgs.Cancel;
            bounds = layoutArgs.Bounds;
            m_RowIndex = layoutArgs.StartRowIndex;
        }
        return paginate;
    }

    /// <summary>
    /// Reports the last completed row: when there is no remainder, EndRowIndex points past it. For
    /// example, 10 becomes 9, while a split row is reported as it is.
    /// </summary>
    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult layoutResult = GetLayoutResult(state);
            int endRowIndex = state.EndRowIndex;
            if (RowRemainder == null)
            {
                endRowIndex--;
            }
            args = new LightTableEndPageLayoutEventArgs(layoutResult, state.StartRowIndex, endRowIndex);
            Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when the event is not raised, which LayoutRow treats as no cancel, no skip and
    /// no spans.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;

        if (this.Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.OnBeginRowLayout(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool isHeader, RectangleF m_rowBounds)
    {
        bool abortRow = false;
        if (this.Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs layoutArgs = new EndRowLayoutEventArgs(rowIndex,
                    isHeader, m_rowBounds);
            Table.OnEndRowLayout(layoutArgs);
            abortRow = layoutArgs.Cancel;
        }
        return abortRow;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex,
        int columnIndex, RectangleF m_trueBounds, string value)
    {
        BeginCellLayoutEventArgs cellLayoutArgs = null;
        if (this.Table.RaiseBeginCellLayout)
        {
            cellLayoutArgs = new BeginCellLayoutEventArgs(canvas, rowIndex,
                    columnIndex, m_trueBounds, value);
            Table.OnBeginCellLayout(cellLayoutArgs);
        }
        return cellLayoutArgs;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex,
        int columnIndex, RectangleF m_trueBounds, string value)
    {
        if (this.Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs cellLayoutArgs = new EndCellLayoutEventArgs(canvas, rowIndex,
                    columnIndex, m_trueBounds, value);
            Table.OnEndCellLayout(cellLayoutArgs);
        }
    }

    /// <summary>
    /// Holds the outcome of one page: where it was drawn, the first and next rows, and whether the
    /// layout is complete.
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int EndRowIndex;

        public LayoutState() { }
    }
}
