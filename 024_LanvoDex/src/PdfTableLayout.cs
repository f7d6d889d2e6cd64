/*
 * Lays out a table and draws it onto a canvas, or across a chain of pages, one page at a time.
 * LayoutTable checks the column range, sizes the columns once, then loops over pages: raise the
 * begin-page event, call LayoutRows, raise the end-page event, and move to the next page.
 * LayoutRows draws header rows and then data rows through LayoutRow. LayoutRow measures every cell
 * with LayoutCells before it draws each cell with LayoutCellString. The methods share per-layout
 * fields: Page2, Canvas2, ClientSize2, CurrentBounds, ColumnWidths, ColumnSpanMap,
 * CurrentRowValues (the unfinished text of a row split across pages), CarryOverValues and
 * LastColumnOwner.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System.Drawing;

/// <summary>
/// An object representing PdfTable layout.
/// </summary>
internal partial class PdfTableLayout : LayoutElementBase
{
    #region Properties

    /// <summary>
    /// Returns null when Element is not a PdfTable; the layout methods below use Table without
    /// checking for null.
    /// </summary>
    public PdfTable Table
    {
        get
        {
            if (Element is PdfTable)
            {
                return Element as PdfTable;
            }
            return null;
        }
    }

    #endregion
    #region Constructors

    /// <summary>
    /// Sets up nothing beyond the base constructor; every layout field is set at the start of
    /// LayoutTable.
    /// </summary>
    internal PdfTableLayout(PdfTable table): base(table)
    {

    }
    #endregion
    #region Helper methods
    /// <summary>
    /// Renders the table to the specified canvas at the location.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="location">The location.</param>
    /// <exception cref="System.ArgumentNullException">canvas</exception>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // A zero size means "no limits": a width of 0 makes LayoutTable use the client width from
        // X onward, and a height of 0 makes LayoutRows use the rest of the page when there is a
        // page.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }

        // Only Bounds is set on the parameters, so Canvas2 must be assigned before Layout runs,
        // because LayoutTable and the drawing code fall back to it when no page is given.
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        Canvas2 = canvas;
        Layout(param);
    }

    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null) { throw new ArgumentNullException("param"); }
        // A format that is not already a table format is wrapped, so the column range is always
        // read from a PdfTableLayoutFormat; the result is null only when param.Format is null.
        PdfTableLayoutFormat format = LightTableLayoutFormat(param.Format);
        if (format != null)
        {
            StartColumnIndex = format.StartColumnIndex;
            EndColumnIndex = format.EndColumnIndex;
        }
        // Check column paginate parameter.
        if (0 == EndColumnIndex)
        {
            // An end index of 0 means "through the last column". For example, with 5 columns it
            // becomes 4. A format therefore cannot limit the layout to column 0 alone unless the
            // table has only one column.
            EndColumnIndex = Table.Columns.Count - 1;
        }
        if (EndColumnIndex < StartColumnIndex)
        {
            throw new PdfTableException("m_EndColumnCount < m_StartColumnCount");
        }
        int nColumnCount = Table.Columns.Count;
        // Requires 0 <= StartColumnIndex < column count and EndColumnIndex < column count. For
        // example, with 4 columns, a range of 1..3 passes and a range of 2..4 throws.
        if (0 > StartColumnIndex || StartColumnIndex >= nColumnCount || EndColumnIndex >= nColumnCount || EndColumnIndex - StartColumnIndex > nColumnCount)
        {
            throw new PdfTableException("m_StartColumnCount or m_StartColumnCount or m_EndColumnCount high");
        }
        // Setup member variables.
        LastColumnOwner = -2;
        // Clears any continuation text and carry-over results left from an earlier layout with the
        // same object.
        CurrentRowValues = null;
        CarryOverValues = null;
        Page2 = param.Page;
        // Page size wins over canvas size; all bottom-of-page tests compare against
        // ClientSize2.Height.
        ClientSize2 = Page2 != null ? Page2.GetClientSize() : Canvas2.ClientSize;
        CurrentBounds = param.Bounds;
        PdfTableLayoutResult result = null;
        LayoutState state = null;
        if (format != null && param.Format.UsePaginateBounds)
        {
            CurrentBounds = LayoutFromPointToPerWidget(param);
        }
        // Derives a missing width from the client area. For example, a client width of 595 and X =
        // 50 gives 545; an X past the right edge throws.
        if (CurrentBounds.Width <= 0f)
        {
            // Calculate default width.
            float nDefaultWidth = ClientSize2.Width - CurrentBounds.X;
            if (nDefaultWidth < 0)
            {
                throw new PdfTableException("nDefaultWidth < 0");
            }
            CurrentBounds.Width = nDefaultWidth;
        }
        // Writes the final bounds back so that the column widths and the row layout see the same
        // rectangle.
        param.Bounds = CurrentBounds;
        PdfTableStyle style = Table.Style;
        CellSpacing = style.CellSpacing;
        // Get header row count.
        int startRowIndex = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
        // Column widths are computed once from the first page's bounds and reused on every later
        // page.
        ColumnWidths = GetInnerWidth(param.Bounds);
        bool isFirstPage = true;
        while (true)
        {
            // A begin-page handler may cancel, move the bounds, or change the first row to draw.
            bool cancel = RaiseBeginPageLayout(Page2, ref CurrentBounds, ref startRowIndex);
            if (!cancel)
            {
                // Draw.
                state = LayoutRows(startRowIndex, param, isFirstPage);
                // On end page.
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // When the first page is cancelled, state is still null, and the short-circuit keeps
            // IsComplete from being read; BuildResult accepts a null state.
            if (cancel || state.IsComplete)
            {
                break;
            }
            // Iterate to next page.
            Page2 = GetNextPage(Page2);
            ClientSize2 = Page2 != null ? Page2.GetClientSize() : Canvas2.ClientSize;
            isFirstPage = false;
            startRowIndex = state.RowIndex;
            CurrentBounds = LayoutFromPointToPerWidget(param);
            // Next-page bounds without a height place the table at the top of the page; LayoutRows
            // then fills the height down to the page bottom.
            if (CurrentBounds.Height == 0f)
            {
                CurrentBounds.Y = 0f;
            }
        }
        // Build result.
        result = BuildResult(state);
        return result;
    }

    /// <summary>
    /// Returns the same object when it is already a table format, wraps any other text layout, and
    /// returns null for null input.
    /// </summary>
    private PdfTableLayoutFormat LightTableLayoutFormat(PdfTextLayout textLayout)
    {
        PdfTableLayoutFormat layoutFormat = textLayout as PdfTableLayoutFormat;
        if (textLayout != null && layoutFormat == null)
        {
            layoutFormat = new PdfTableLayoutFormat(textLayout);
        }
        return layoutFormat;
    }

    private PdfTableLayoutResult BuildResult(LayoutState argument)
    {
        // A null state, from a first page cancelled by its handler, gives the current page, empty
        // bounds and row 0.
        PdfPageBase page = argument != null ? argument.Page2 : Page2;
        RectangleF bounds = argument != null ? argument.CellBounds : RectangleF.Empty;
        int rowIndex = argument != null ? argument.RowIndex : 0;
        // CarryOverValues holds the string-layout results of the last row measured, including any
        // text left over for a later page.
        PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, rowIndex, CarryOverValues);
        return result;
    }

    /// <summary>
    /// Layouts rows on the current page.
    /// </summary>
    /// <param name="startRowIndex">Index of the first row on the page.</param>
    /// <param name="param">Layout parameters.</param>
    /// <param name="isFirstPage">Whether the current page is the first one.</param>
    /// <returns>The state of the page layout.</returns>
    private LayoutState LayoutRows(Int32 startRowIndex, PdfLayoutParams param, bool isFirstPage)
    {
        Int32 rowIndex = startRowIndex;
        RectangleF bounds = CurrentBounds;
        // Fills a zero height down to the page bottom, for example a client height of 842 with Y =
        // 100 gives 742. Without a page, the height stays 0.
        if (bounds.Height == 0f && Page2 != null)
        {
            bounds.Height = ClientSize2.Height - bounds.Y;
        }
        // Keeps the outer rectangle before the border and spacing insets; the result bounds and
        // the table border are measured from it.
        RectangleF startBounds = bounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
        {
            bounds = AdjustBorder(bounds, borderPen, style.BorderOverlapStyle);
        }
        // Reserves one trailing spacing gap; each row adds its own leading gap before it is drawn.
        bounds.Height -= CellSpacing;
        bounds.Width -= CellSpacing;
        float rowHeight = 0f;
        LayoutState state = new LayoutState();
        bool noSpace = false;
        // The header appears on the first page, and on later pages only when RepeatHeader is set.
        bool layoutHeader = style.ShowHeader && (isFirstPage || style.RepeatHeader);
        bool headerFromCaptions = style.HeaderSource != PdfHeaderSource.Rows;
        Int32 headerRowCount = style.HeaderRowCount;
        // Row-sourced headers are redrawn from row 0 before the data resumes at startRowIndex. A
        // header row count of 0 turns the header off.
        if (layoutHeader && !headerFromCaptions)
        {
            if (headerRowCount > 0)
            {
                rowIndex = 0;
            }
            else
            {
                layoutHeader = false;
            }
        }
        // Any unfinished data-row text is set aside so that GetHeaders, which returns
        // CurrentRowValues when it is set, fetches real header rows first; it is restored when the
        // data rows start.
        string[] savedValues = CurrentRowValues;
        if (layoutHeader)
        {
            CurrentRowValues = null;
        }
        PdfCanvas canvas = Page2 != null ? Page2.Canvas : Canvas2;
        while (true)
        {
            string[] cells = null;
            if (layoutHeader && headerFromCaptions)
            {
                // -1 marks the caption row in row events and in the style lookup.
                rowIndex = -1;
                cells = Table.GetColumnCaptions();
                // When there are no captions, the loop switches straight to the data rows and
                // tries again.
                if (cells == null)
                {
                    layoutHeader = false;
                    rowIndex = startRowIndex;
                    CurrentRowValues = savedValues;
                    continue;
                }
                cells = RemoveEmptyStringRange(cells);
            }
            else
            {
                // Gets the pending continuation text when a row was split, otherwise the next row
                // from the table; null means no rows remain.
                cells = GetHeaders(rowIndex, param);
            }
            bool stop = cells == null;
            if (cells == null)
            {
                // Running out of rows is the only way this method itself marks the table complete,
                // apart from the one-page rule below.
                state.IsComplete = true;
            }
            else
            {
                bounds.Y += CellSpacing;
                bounds.Height -= CellSpacing;
                // LayoutRow advances rowIndex only when the row is drawn with no text left over,
                // and returns true when text remains for the next page.
                bool hasRemainder = LayoutRow(param, ref rowIndex, cells, bounds, out rowHeight, layoutHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= hasRemainder;
                // A zero-height row that is either the page's first data row or a header means
                // nothing fits even on a fresh page. The exception below then stops the layout
                // instead of starting another page at the same row.
                noSpace |= rowHeight <= 0f && (startRowIndex == rowIndex || layoutHeader);
                stop |= noSpace;
            }
            if (stop)
            {
                break;
            }
            // A caption header is a single row; row headers end once rowIndex reaches
            // HeaderRowCount. Data then resumes at startRowIndex with the saved continuation text.
            if (layoutHeader && (headerFromCaptions || rowIndex >= headerRowCount))
            {
                layoutHeader = false;
                rowIndex = startRowIndex;
                CurrentRowValues = savedValues;
            }
        }
        // The closing spacing gap is added only when the last row took up space.
        if (rowHeight > 0f)
        {
            bounds.Y += CellSpacing;
        }
        if (borderPen != null)
        {
            // Extends the used height to cover the bottom border line.
            bounds.Y += borderPen.Width;
        }
        state.Page2 = Page2;
        state.StartRow = startRowIndex;
        state.RowIndex = rowIndex;
        state.CellBounds = startBounds;
        // The used height is the distance the cursor moved, for example a start Y of 100 and an
        // end Y of 400 give 300.
        state.CellBounds.Height = bounds.Y - startBounds.Y;
        RectangleF borderBounds = state.CellBounds;
        if (borderPen != null)
        {
            // With overlapping borders, half the pen width is removed at the bottom before the
            // border is inset by half a pen on each side for drawing.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderBounds.Height -= borderPen.Width / 2f;
            }
            borderBounds = AdjustBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }
        // Draw table border.
        if (borderPen != null && borderBounds.Bottom < ClientSize2.Height)
        {
            PdfRGBColor color = borderPen.Color;
            // Maps the 0..255 alpha to 0..1, for example 128 gives about 0.502.
            float transparency = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }
        // Without a format, or with the OnePage layout type, the table is treated as complete
        // after this page, so LayoutTable does not request another page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.IsComplete |= onePage;
        // Also throws when a header was still being drawn while continuation text was pending.
        // Either way the page has already been drawn.
        if (noSpace || (CurrentRowValues != null && layoutHeader))
        {
            throw new PdfTableException("Not enough space to lay out the table row.");
        }
        return state;
    }

    /// <summary>
    /// Merges cells.
    /// </summary>
    private void MergeCells()
    {
        // Merge columns.
        if (ColumnSpanMap != null)
        {
            // Turns a span into placeholders: every column covered by a span greater than 1
            // becomes -1. For example, [2, 1, 1] becomes [2, -1, 1]. A negative value supplied by
            // the handler throws, and a span of 0 is left as it is.
            Int32 columnCount = ColumnSpanMap.Length;
            for (Int32 i = 0; i < columnCount; i++)
            {
                Int32 columnSpan = ColumnSpanMap[i];
                if (columnSpan > 1)
                {
                    Int32 last = i + columnSpan;
                    i++;
                    while (i < last && i < columnCount)
                    {
                        ColumnSpanMap[i] = -1;
                        i++;
                    }
                    // Steps back one so that the for loop's own increment lands on the first
                    // column after the span.
                    i--;
                }
                else if (columnSpan < 0)
                {
                    throw new PdfTableException("Invalid column span.");
                }
            }
        }
    }

    /// <summary>
    /// Layouts and draws a row.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    /// <param name="rowIndex">Index of current row.</param>
    /// <param name="cells">The cell values of the row.</param>
    /// <param name="rowBounds">The bounds of the row.</param>
    /// <param name="rowHeight">The height of the row.</param>
    /// <param name="isHeader">Whether the row is a header row.</param>
    /// <param name="cancel">Whether the layout was cancelled.</param>
    /// <returns>Whether the row has text left for the next page.</returns>
    private bool LayoutRow(PdfLayoutParams param, ref Int32 rowIndex, string[] cells, RectangleF rowBounds, out float rowHeight, bool isHeader, out bool cancel)
    {
        Int32 columnCount = ColumnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        // Picks the header, alternate or default style; isHeaderStyle tells the drawing step
        // whether the header style really applied.
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // Cleared for every row so that spans from the previous row are not carried into this one.
        ColumnSpanMap = null;
        rowHeight = 0f;
        if (rowArgs != null)
        {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            ColumnSpanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            MergeCells();
            // The handler's minimal height becomes a lower bound for the row height.
            rowHeight = Math.Max(rowArgs.MinimalHeight, rowHeight);
        }
        else
        {
            cancel = false;
        }
        if (!cancel)
        {
            // A positive measured height is combined with the minimal height. A height of 0 or
            // less overrides it, because it means the row was moved to the next page or could not
            // fit.
            float cellHeight = LayoutCells(param, rowIndex, cells, rowBounds, out results, cellStyle);
            if (cellHeight > 0f)
            {
                rowHeight = Math.Max(cellHeight, rowHeight);
            }
            else
            {
                rowHeight = cellHeight;
            }
            CarryOverValues = results;
        }
        // Nothing is drawn. The return value is true, which ends the page, when text is left over,
        // when no results exist (cancelled before measuring), or when the row starts at or below
        // the page bottom.
        if (rowHeight <= 0f || cancel)
        {
            bool result = CheckRemainders(results);
            result |= ClientSize2.Height - rowBounds.Y <= 0f;
            return result;
        }
        rowBounds.Height = rowHeight;
        float rowBottom = rowBounds.Y + rowBounds.Height;
        // Only with a page: a row taller than the space left is not drawn, and rowIndex is kept so
        // the row starts the next page. LayoutCells already caps measured heights, so this mainly
        // catches a large minimal height.
        if (rowBottom > ClientSize2.Height && Page2 != null)
        {
            return true;
        }
        bool hasRemainder = false;
        RectangleF cellBounds = rowBounds;
        PdfCanvas canvas = Page2 != null ? Page2.Canvas : Canvas2;
        Int32 skippedCount = 0;
        // A skipped row draws nothing and takes no height, but with no text left over it still
        // advances rowIndex below.
        if (skipRow)
        {
            rowHeight = 0f;
        }
        else
        {
            for (Int32 col = 0; col < columnCount; col++)
            {
                // A spanning cell is given the combined width of the columns it covers, including
                // the spacing between them.
                cellBounds.Width = GetMaxInnerWidth(col);
                // Covered columns raise no cell events and move X by nothing, so the spanning
                // cell's width accounts for them.
                bool isSpanned = ColumnSpanMap != null && ColumnSpanMap[col] < 0;
                string value = cells[col];
                bool skipCell = false;
                if (!isSpanned)
                {
                    cellBounds.X += CellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, col, cellBounds, value);
                    if (cellArgs != null)
                    {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCount++;
                    }
                }
                PdfStringLayoutResult result = results[col];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
                    // Header rows drawn with the real header style use the cell style's string
                    // format rather than the column's.
                    if (isHeader && isHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    result = LayoutCellString(result, cellBounds, rowIndex, col, cellStyle, ignoreColumnFormat);
                }
                if (!isSpanned)
                {
                    RaiseEndCellLayout(canvas, rowIndex, col, cellBounds, value);
                }
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // The leftover text replaces the cell value, so cells becomes the row to continue
                // on the next page.
                cells[col] = remainder;
                if (!isSpanned)
                {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }
        // A row in which every visible cell was skipped takes no height.
        if (skippedCount == columnCount)
        {
            rowHeight = 0f;
        }
        // A split row keeps its leftover text and its index; a finished row clears the
        // continuation and moves to the next row.
        if (hasRemainder)
        {
            CurrentRowValues = cells;
        }
        else
        {
            CurrentRowValues = null;
            rowIndex++;
        }
        // The end-row handler's answer replaces any earlier cancel and stops LayoutRows when it is
        // true.
        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    private float LayoutCells(PdfLayoutParams param, Int32 currentRowIndex, string[] cells, RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        Int32 cellCount = cells.Length;
        float cellHeight = 0f;//The maximum value.
        // With a page, the text height is capped by the space left on the page and by the row
        // bounds. Without a page it stays 0.
        if (Page2 != null)
        {
            cellHeight = Math.Min(ClientSize2.Height - rowBounds.Y, rowBounds.Height);
        }
        SizeF size = new SizeF(ColumnWidths[0], cellHeight);
        float f = cellStyle.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        // Overlapping borders take one pen width off each measure; any other style takes two (see
        // GetSize).
        bool doubleExpedient = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        cellHeight = 0f;
        // Converts the row height to text height. For example, 100 with a 1-point pen and overlap
        // gives 99, and a padding of 2 then gives 95.
        size.Height = GetSize(size.Height, f, doubleExpedient);
        if (padding > 0)
        {
            size.Height = GetSize(size.Height, padding, false);
        }
        //Initialize storage for results.
        results = new PdfStringLayoutResult[cellCount];
        PdfColumnCollection columns = Table.Columns;
        for (Int32 col = 0; col < cellCount; col++)
        {
            PdfStringLayoutResult result;
            // Covered columns are measured as empty and add no height.
            if (ColumnSpanMap != null && ColumnSpanMap[col] < 0)
            {
                result = new PdfStringLayoutResult();
                result.m_actualSize = SizeF.Empty;
            }
            else
            {
                string cell = cells[col];
                size.Width = GetMaxInnerWidth(col);
                size.Width = GetSize(size.Width, f, doubleExpedient);
                if (padding > 0)
                {
                    size.Width = GetSize(size.Width, padding, false);
                }
                if (cell == null)
                {
                    cell = string.Empty;
                }
                PdfStringLayouter layouter = new PdfStringLayouter();
                // The column's string format wins over the cell style format when measuring.
                PdfStringFormat strFormat = columns[col].StringFormat;
                if (strFormat == null)
                {
                    strFormat = cellStyle.StringFormat;
                }
                result = layouter.Layout(cell, cellStyle.Font, strFormat, size);
                // When the table cannot cross pages, any overflow forces a break. When it can, a
                // break happens only when overflow occurs with the FitElement break type.
                bool breakRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                string remainder = result.Remainder;
                if (!Table.AllowCrossPages)
                {
                    breakRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    breakRow &= !string.IsNullOrEmpty(remainder);
                }
                // The first time a row overflows, the whole row moves to the next page: all
                // results become full-text remainders and the height is 0. LastColumnOwner then
                // lets the same row split if it still overflows there.
                if (breakRow && LastColumnOwner != currentRowIndex)
                {
                    // Move the whole row to the next page.
                    ResetResults(results, cellCount, cells);
                    LastColumnOwner = currentRowIndex;
                    cellHeight = 0f;
                    break;
                }
                // With no room on the page, the whole cell text is carried over and the cell adds
                // no height.
                if (size.Height <= 0 && Page2 != null)
                {
                    result = new PdfStringLayoutResult();
                    result.m_remainder = cell;
                    result.m_actualSize = SizeF.Empty;
                }
                else
                {
                    cellHeight = Math.Max(result.ActualSize.Height, cellHeight);
                }
            }
            results[col] = result;
        }
        // Turns the text height back into a row height. With a page, it is first capped at the row
        // height. A negative argument to GetSize adds the padding and border, for example 20 with
        // padding 2 and a 1-point overlapping pen gives 25.
        if (cellHeight > 0)
        {
            if (Page2 != null)
            {
                cellHeight = Math.Min(rowBounds.Height, cellHeight);
            }
            if (padding > 0)
            {
                cellHeight = GetSize(cellHeight, -padding, false);
            }
            cellHeight = GetSize(cellHeight, -f, doubleExpedient);
        }
        return cellHeight;
    }

    /// <summary>
    /// Marks every cell as undrawn with its full text left over; count must not exceed
    /// cells.Length.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, Int32 count, string[] cells)
    {
        for (Int32 i = 0; i < count; i++)
        {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.m_remainder = cells[i];
            result.m_actualSize = SizeF.Empty;
            results[i] = result;
        }
    }

    private string[] RemoveEmptyStringRange(string[] cells)
    {
        string[] result = cells;

        // Copies only the Start..End columns, for example Start 1 and End 3 give elements 1, 2 and
        // 3. When both are 0, the array is returned as it is.
        if (cells != null && (StartColumnIndex != 0 || EndColumnIndex != 0))
        {
            Int32 length = EndColumnIndex - StartColumnIndex + 1;
            result = new string[length];
            Array.Copy(cells, StartColumnIndex, result, 0, length);
        }
        return result;
    }

    /// <summary>
    /// Takes padding off once for overlapping borders and twice (once per side) otherwise, never
    /// going below 0. A negative padding grows the measure instead.
    /// </summary>
    private static float GetSize(float measure, float padding, bool doubleExpedient)
    {
        if (doubleExpedient)
        {
            measure -= padding;
        }
        else
        {
            measure -= padding * 2;
        }

        if (measure < 0)
        {
            measure = 0;
        }
        return measure;
    }

    private PdfStringLayoutResult LayoutCellString(PdfStringLayoutResult result, RectangleF cellResult, Int32 rowIndex, Int32 columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfStringFormat strFormat;
        PdfCanvas canvas;
        RectangleF cellRectangle;

        if (Page2 != null)
        {
            canvas = Page2.Canvas;
        }
        else
        {
            canvas = Canvas2;
        }

        bool doubleExpedient = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

        // Covered columns draw nothing and return an empty result.
        if (ColumnSpanMap != null && ColumnSpanMap[columnIndex] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // Without overlap, the cell is inset by half a pen on each side before the border is
        // drawn. A stroke centred on the edge then stays inside the original cell.
        if (!doubleExpedient)
        {
            cellResult = AdjustBorder(cellResult, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // Draw cell background.
        if (backgroundBrush != null)
        {
            float transparency = GetTransparency(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle((PdfPen)null, backgroundBrush, cellResult);
            canvas.Restore();
        }

        // Draw self borders.
        if (borderPen != null)
        {
            PdfRGBColor color = borderPen.Color;
            float transparency = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderPen, (PdfBrush)null, cellResult);
            canvas.Restore();
        }

        // Insets by half a pen again so that the text does not touch the border; a null pen leaves
        // the rectangle unchanged.
        cellResult = AdjustBorder(cellResult, borderPen, PdfBorderOverlapStyle.Overlap);

        if (cellPadding > 0)
        {
            cellResult.X += cellPadding;
            cellResult.Y += cellPadding;
            cellResult.Width -= cellPadding * 2;
            cellResult.Height -= cellPadding * 2;
        }

        // An empty result still gets its background and border, but no text.
        if (result.Empty)
        {
            return result;
        }

        // Draw text.
        if (ignoreColumnFormat)
        {
            strFormat = cellStyle.StringFormat;
        }
        else
        {
            strFormat = Table.Columns[columnIndex].StringFormat;
        }
        if (strFormat == null)
        {
            strFormat = cellStyle.StringFormat;
        }

        cellRectangle = cellResult;
        // Places the measured text size according to the format; it is used only where the cell
        // rectangle has no width or height.
        RectangleF textBounds = canvas.GetLayoutRectangle(result.ActualSize, cellRectangle.X, cellRectangle.Y, strFormat);
        if (cellRectangle.Width <= 0)
        {
            cellRectangle.X = textBounds.X;
            cellRectangle.Width = textBounds.Width;
        }
        if (cellRectangle.Height <= 0)
        {
            cellRectangle.Y = textBounds.Y;
            cellRectangle.Height = textBounds.Height;
        }

        canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, cellRectangle, strFormat);

        return result;
    }

    /// <summary>
    /// Header rows get HeaderStyle, and odd data rows get AlternateStyle, for example row 3. A
    /// missing style falls back to DefaultStyle and clears the header flag.
    /// </summary>
    private PdfCellStyle GetCellStyle(Int32 rowIndex, bool isRepeatHeader, out bool isHeaderAppliedAsDefault)
    {
        PdfCellStyle cellStyle;
        PdfTableStyle tableStyle = Table.Style;
        isHeaderAppliedAsDefault = false;

        if (isRepeatHeader)
        {
            cellStyle = tableStyle.HeaderStyle;
            isHeaderAppliedAsDefault = true;
        }
        else
        {
            if ((rowIndex & 1) > 0)
            {
                cellStyle = tableStyle.AlternateStyle;
            }
            else
            {
                cellStyle = tableStyle.DefaultStyle;
            }
        }

        if (cellStyle == null)
        {
            cellStyle = tableStyle.DefaultStyle;
            isHeaderAppliedAsDefault = false;
        }

        return cellStyle;
    }

    /// <summary>
    /// Subtracts one spacing gap per column plus one, and the border. For example, a width of 500,
    /// spacing 2, 3 columns and a 1-point Inside pen give 500 - 8 - 2 = 490. CalculateWidth then
    /// shares the result among the columns.
    /// </summary>
    private float[] GetInnerWidth(RectangleF bounds)
    {
        // Initialize innerWidth array.
        Int32 range = EndColumnIndex - StartColumnIndex + 1;
        Single docking = 0;
        PdfPen borderPen = Table.Style.BorderPen;
        if (borderPen != null)
        {
            docking = borderPen.Width;
            if (Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            {
                docking *= 2;
            }
        }
        // Calculate default column widths.
        float widthSum = bounds.Width - Table.Style.CellSpacing * (range + 1) - docking;
        return Table.Columns.CalculateWidth(widthSum, StartColumnIndex, EndColumnIndex);
    }

    /// <summary>
    /// headerCount is the row index to fetch and is passed by reference to GetHeaderRows; pending
    /// continuation text takes precedence over fetching.
    /// </summary>
    private string[] GetHeaders(Int32 headerCount, PdfLayoutParams param)
    {
        string[] header = null;

        if (CurrentRowValues != null)
        {
            header = CurrentRowValues;
        }
        else
        {
            header = Table.GetHeaderRows(ref headerCount);
            header = RemoveEmptyStringRange(header);
        }
        return header;
    }

    /// <summary>
    /// For a spanning cell, adds the covered columns' widths and the spacing between them, and
    /// marks those columns -1. For example, widths [100, 80, 60], span 2 at column 0 and spacing 2
    /// give 182. This applies only when the span map matches the column count.
    /// </summary>
    private float GetMaxInnerWidth(Int32 column)
    {
        float width = ColumnWidths[column];
        //Spanning more than one columns.
        if (ColumnSpanMap != null && ColumnSpanMap.Length == ColumnWidths.Length)
        {
            Int32 columnSpan = ColumnSpanMap[column];
            if (columnSpan > 1)
            {
                Int32 spanCount = ColumnSpanMap.Length;
                Int32 last = columnSpan + column;
                Single cellSpacing = Table.Style.CellSpacing;
                Int32 end = column + 1;
                while (end < last && end < spanCount) // Sum the column widths belongs to the current cell.
                {
                    width += ColumnWidths[end] + cellSpacing;
                    ColumnSpanMap[end] = -1;
                    end++;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Overlap insets by half a pen on each side; Inside insets by a full pen on each side. With a
    /// null pen, the bounds come back unchanged and the style is not checked.
    /// </summary>
    private static RectangleF AdjustBorder(RectangleF bounds, PdfPen borderPen, PdfBorderOverlapStyle borderStyle)
    {
        float penWidth, adjust;

        // Adjust the rectangle.
        if (borderPen != null)
        {
            penWidth = borderPen.Width;
            if (borderStyle == PdfBorderOverlapStyle.Overlap)
            {
                adjust = penWidth / 2;
                bounds.X += adjust;
                bounds.Y += adjust;
                bounds.Width -= penWidth;
                bounds.Height -= penWidth;
            }
            else if (borderStyle == PdfBorderOverlapStyle.Inside)
            {
                adjust = penWidth * 2;
                bounds.X += penWidth;
                bounds.Y += penWidth;
                bounds.Width -= adjust;
                bounds.Height -= adjust;
            }
            else
            {
                throw new ArgumentException("borderStyle");
            }
        }
        return bounds;
    }

    /// <summary>
    /// Missing results count as leftover text, so the page ends instead of advancing.
    /// </summary>
    private bool CheckRemainders(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }

        for (int i = 0; i < results.Length; i++)
        {
            string remainder = results[i].Remainder;
            if (remainder != null && remainder != string.Empty)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Solid brushes use their alpha; other brushes count as opaque (1). Gradients use the first
    /// linear colour, or the first interpolation colour when both end colours are empty or fully
    /// transparent.
    /// </summary>
    private float GetTransparency(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float transparency = 1f;

        if (solidBrush != null)
        {
            PdfRGBColor color = solidBrush.Color;
            transparency = color.A / 255f;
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
            transparency = startColor.A / 255f;
        }
        return transparency;
    }

    /// <summary>
    /// Only when the element has begin-page raising enabled; the handler's bounds and start row are
    /// copied back through the ref parameters.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref Int32 startRowIndex)
    {
        bool cancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;
        if (Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = BuildResult(state);
            // When the last row finished, RowIndex is already past it, so one is subtracted; for
            // example, rows 0 to 9 drawn leave RowIndex 10, which reports 9. A split row reports
            // its own index.
            Int32 endRowIndex = state.RowIndex;
            if (CurrentRowValues == null)
            {
                endRowIndex--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRow, endRowIndex);
            Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when the event is not raised; LayoutRow then uses its own style and no spans.
    /// </summary>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(Int32 rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;
        if (Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.OnBeginRowLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns false unless a handler sets Cancel.
    /// </summary>
    private bool RaiseEndRowLayout(Int32 rowIndex, bool isCompleted, RectangleF rowBounds)
    {
        bool cancel = false;
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, isCompleted, rowBounds);
            Table.OnEndRowLayout(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// Returns null when the event is not raised; the cell is then drawn.
    /// </summary>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, Int32 rowIndex, Int32 columnIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;
        if (Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.OnBeginCellLayout(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, Int32 rowIndex, Int32 columnIndex, RectangleF bounds, string value)
    {
        if (Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            Table.OnEndCellLayout(args);
        }
    }
    #endregion

    private partial class LayoutState
    {
    }
}
