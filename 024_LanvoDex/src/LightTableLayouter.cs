/*
 * Lays out a PdfTable's rows onto one or more PDF pages, or onto a bare canvas, and draws cell
 * backgrounds, borders and wrapped text. LayoutInBounds and LayoutAtPoint store the canvas and
 * call LayoutTable. LayoutTable checks the column range, computes the column widths once, then
 * calls LayoutOnPage for each page until the rows run out, an event cancels, or the result is kept
 * on the current page. LayoutOnPage fetches each header or data row, and LayoutRow measures it
 * with MeasureRow before drawing its cells with DrawCell. Text that does not fit is kept in
 * m_rowData and resumed on the next page, and the per-row span map in m_spanMap is shared by the
 * measuring, width and drawing steps.
 */
using System;

using LanvoDex;
using LanvoDex.Tables;
using LanvoDex.Graphics;

using System.Drawing;
using LanvoDex.Actions;


/// <summary>
/// Keeps all layout progress in instance fields, so one instance runs one layout at a time;
/// LayoutTable resets the row state at the start of each call.
/// </summary>
internal class LightTableLayouter : LayouterBase
{
    /// <summary>
    /// Leftover text of the last row whose cells did not all fit. While it is non-null, GetRowData
    /// returns it instead of fetching a new row, so the split row continues on the next page; null
    /// means the next row starts fresh.
    /// </summary>
    private string[] m_rowData;
    /// <summary>
    /// Layout results of the most recently measured row, passed into every PdfTableLayoutResult
    /// built by GetLayoutResult.
    /// </summary>
    private PdfStringLayoutResult[] m_cellResults;

    /// <summary>
    /// Widths of the selected columns only, so index 0 is column m_startColumn; computed once per
    /// LayoutTable call from the first page's bounds.
    /// </summary>
    private float[] m_columnWidths;

    /// <summary>
    /// Page being drawn, or null when drawing straight onto m_canvas; a null page turns off the
    /// page-height fit checks in LayoutRow and MeasureRow.
    /// </summary>
    private PdfPageBase m_currentPage;
    /// <summary>
    /// Client size of the current page, or of the canvas when there is no page; its height is the
    /// limit that rows are checked against.
    /// </summary>
    private SizeF m_pageSize;
    private PdfCanvas m_canvas;
    private RectangleF m_currentBounds;
    /// <summary>
    /// Gap inserted before each row and before each cell; LayoutOnPage takes one gap off the page
    /// area to cover the trailing side.
    /// </summary>
    private float m_cellSpacing;

    /// <summary>
    /// Column span map for the current row, supplied by the begin-row handler: a value above 1
    /// spans that many columns, and -1 marks a column covered by a span. It is reset to null at the
    /// start of every row.
    /// </summary>
    private int[] m_spanMap;

    /// <summary>
    /// Index of the row that MeasureRow last pushed whole to the next page. A row is pushed at most
    /// once, so a row taller than a page is split instead of being moved forever; -2 matches no
    /// row, including the -1 header row.
    /// </summary>
    private int m_lastResetRow;

    /// <summary>
    /// Inclusive column range. LayoutTable reads an end index of 0 as "all columns", and
    /// SelectColumns skips slicing when both indexes are 0.
    /// </summary>
    private int m_startColumn;
    private int m_endColumn;

    /// <summary>
    /// Casts the base call's result to PdfTable; the cast yields null when the result is of another
    /// type.
    /// </summary>
    public PdfTable GetTable() { return this.ᜂ() as PdfTable; }

    internal LightTableLayouter(PdfTable table)
        : base(table)
    {
    }


    /// <summary>
    /// Uses an empty size, so LayoutTable fills the width up to the right edge and LayoutOnPage
    /// fills the height whenever a page exists.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF a_bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, a_bounds);
    }

    /// <summary>
    /// The canvas must be stored before LayoutTable runs, because with no page in the params every
    /// measurement and drawing step uses m_canvas. The layout result is discarded.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        PdfLayoutParams a_params = new PdfLayoutParams();
        a_params.Bounds = bounds;
        this.m_canvas = canvas;
        this.LayoutTable(a_params);
    }

    /// <summary>
    /// Validates the column range, resolves the bounds width, then loops once per page. In each
    /// pass, the begin-page handler may cancel the page or change its bounds and start row,
    /// LayoutOnPage draws the rows, and the end-page handler may cancel. The loop stops when the
    /// layout is cancelled or when KeepOnPage is set; otherwise it moves to the next page from the
    /// base and resumes at the row index the previous page reached.
    /// </summary>
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        PdfTableLayoutFormat a_format = this.GetTableFormat(param.Format);

        // Get the start and end column indexes
        if (a_format != null)
        {
            this.m_startColumn = a_format.StartColumnIndex;
            this.m_endColumn = a_format.EndColumnIndex;
        }

        // An end index of 0 is treated as unset and widened to the last column. With 5 columns it
        // becomes 4, so a start of 0 and an end of 0 selects all five columns, not just the first.
        if (this.m_endColumn == 0) // Default uses all columns
        {
            this.m_endColumn = this.GetTable().Columns.Count - 1;
        }

        // Rejects a reversed range, a start index outside 0..count-1, and an end index past the
        // last column.
        if (this.m_endColumn < this.m_startColumn)
        {
            throw new PdfTableException(PdfNamedAction.b("羨齤纼׀攂⣄筆ꥈ㑊露䙌ݎঐ耒靔Ꙗ", 16));
        }

        int a_count = this.GetTable().Columns.Count;

        if (this.m_startColumn < 0 || this.m_startColumn >= a_count)
        {
            throw new PdfTableException(PdfNamedAction.b("羨齤纼׀攂⣄筆ꥈ㑊露䙌ݎঐ耒靔Ꙗ", 16));
        }

        if (this.m_endColumn >= a_count)
        {
            throw new PdfTableException(PdfNamedAction.b("羨齤纼׀攂⣄筆ꥈ㑊露䙌ݎঐ耒靔Ꙗ", 16));
        }

        if ((this.m_endColumn - this.m_startColumn) > a_count)
        {
            throw new PdfTableException("Too many columns to be layout.");
        }

        // Per-layout reset: no row has been pushed to the next page yet and no leftover text is
        // pending.
        this.m_lastResetRow = -2;
        this.m_rowData = null;
        this.m_cellResults = null;
        this.m_currentPage = param.Page;

        // Page size is used when paginating; otherwise the canvas client size bounds the layout.
        this.m_pageSize = this.m_currentPage != null ? this.m_currentPage.GetClientSize() : this.m_canvas.ClientSize;
        this.m_currentBounds = param.Bounds;

        PdfTableLayoutResult a_result = null;
        LayoutState a_pageResult = null;
        if (a_format != null)
        {
            if (param.Format.UsePaginateBounds)
            {
                // When the format asks for paginate bounds, the bounds come from the base call
                // instead of param.Bounds.
                this.m_currentBounds = this.ᜂ(param);
            }
        }

        // Get bounds width
        if (this.m_currentBounds.Width <= 0)
        {
            // A width of zero or less means the table fills out to the right edge: a page width of
            // 595 and an X of 50 give 545. An X beyond the edge throws.
            float width = this.m_pageSize.Width - this.m_currentBounds.X;

            if (width < 0)
            {
                throw new PdfTableException(PdfNamedAction.b("羨齤纼׀攂⣄筆ꥈ㑊露䙌ݎঐ耒靔Ꙗ", 16));
            }

            this.m_currentBounds.Width = width;
        }

        // Writes the resolved width back into param, so the column width calculation and later
        // pages see the filled-in value.
        param.Bounds = this.m_currentBounds;

        PdfTableStyle a_tableStyle = this.GetTable().Style;
        this.m_cellSpacing = a_tableStyle.CellSpacing;

        // Data rows start after the header rows
        int headerRowCount = 0;
        // Header rows count as table data only when HeaderSource is Rows; in that case data starts
        // after them, so a HeaderRowCount of 2 starts the data at row 2.
        if (a_tableStyle.HeaderSource == PdfHeaderSource.Rows)
        {
            headerRowCount = a_tableStyle.HeaderRowCount;
        }

        int a_row_count = headerRowCount;

        // Widths are computed once from the first page's bounds and reused on every later page.
        this.m_columnWidths = this.CalculateColumnWidths(param.Bounds);
        bool a_isInFirstPage = true;

        while (true)
        {
            // The begin-page handler can cancel before any row is drawn, or move the bounds and
            // start row through the ref arguments.
            bool isFinished = this.OnBeginPageLayout(this.m_currentPage, ref this.m_currentBounds, ref a_row_count);
            LightTableEndPageLayoutEventArgs args = null;
            if (!isFinished)
            {
                a_pageResult = this.LayoutOnPage(
                    a_row_count,
                    param,
                    a_isInFirstPage);

                args = this.OnEndPageLayout(a_pageResult);

                // A Cancel set by the end-page handler ends the whole layout after this page.
                isFinished = (null != args) && args.Cancel;
            }

            // KeepOnPage is set by LayoutOnPage when the data ran out or the layout is one-page,
            // so either case ends the loop here.
            if (isFinished || a_pageResult.KeepOnPage)
            {
                a_result = this.GetLayoutResult(a_pageResult);
                break;
            }

            // The next page comes from the base. Layout resumes at the next row index stored in
            // ColumnIndex, and clearing a_isInFirstPage means the header repeats only when
            // RepeatHeader is set.
            this.m_currentPage = base.ᜀ(this.m_currentPage);

            this.m_pageSize = this.m_currentPage != null ? this.m_currentPage.GetClientSize() : this.m_canvas.ClientSize;
            a_isInFirstPage = false;
            a_row_count = a_pageResult.ColumnIndex;
            this.m_currentBounds = this.ᜂ(param);

            // A new page with zero-height bounds starts at the top; LayoutOnPage then fills the
            // height down to the page bottom.
            if (this.m_currentBounds.Height == 0)
            {
                this.m_currentBounds.Y = 0;
            }
        }

        return a_result;
    }

    /// <summary>
    /// Returns the format as a PdfTableLayoutFormat, wraps any other non-null format in a new one,
    /// and returns null for a null format.
    /// </summary>
    private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
    {
        PdfTableLayoutFormat a = format as PdfTableLayoutFormat;

        if (a == null)
        {
            if (format != null)
            {
                a = new PdfTableLayoutFormat(format);
            }
        }

        return a;
    }

    /// <summary>
    /// Packs one page's state into the public result: the page, the bounds used, the next row
    /// index, and the last row's cell results.
    /// </summary>
    private PdfTableLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfPageBase a_page;
        if (state == null)
        {
            a_page = this.m_currentPage;
        }
        else
        {
            a_page = state.Page;
        }

        RectangleF a_bounds;
        if (state == null)
        {
            a_bounds = RectangleF.Empty;
        }
        else
        {
            a_bounds = state.Bounds;
        }

        PdfTableLayoutResult a = new PdfTableLayoutResult(a_page, a_bounds, state.ColumnIndex, this.m_cellResults);

        return a;
    }

    /// <summary>
    /// Draws rows on one page, starting at startRow and printing the header first when needed. It
    /// stops when the data runs out, a row does not fit, an event cancels, or nothing fits at all.
    /// The returned state carries the next row index in ColumnIndex and bounds whose height covers
    /// the space used; the outer table border is drawn around that space.
    /// </summary>
    private LayoutState LayoutOnPage(
        int startRow,
        PdfLayoutParams param,
        bool isFirstPage)
    {
        int a_pageRow = startRow;
        RectangleF a_bounds = this.m_currentBounds;

        // On a page, zero height means the space from Y down to the page bottom; on a bare canvas
        // the height stays 0.
        if (a_bounds.Height == 0 && this.m_currentPage != null)
        {
            a_bounds.Height = this.m_pageSize.Height - a_bounds.Y;
        }

        // The unshrunk bounds are kept for the reported result and for drawing the table border.
        RectangleF a_origBounds = a_bounds;

        PdfTableStyle a_tableStyle = this.GetTable().Style;
        PdfPen a_borderPen = a_tableStyle.BorderPen;
        if (a_borderPen != null)
        {
            a_bounds = ApplyBorder(a_bounds, a_borderPen, a_tableStyle.BorderOverlapStyle);
        }

        // One spacing is taken off the width and height, because each row and cell adds spacing
        // before itself; this leaves room for the gap after the last one.
        a_bounds.Height -= this.m_cellSpacing;
        a_bounds.Width -= this.m_cellSpacing;
        float a_height = 0;
        LayoutState a_result = new LayoutState();

        bool a_noProgress = false;

        bool a_printHeader = false;

        // The header is printed on the first page whenever it is shown, and on later pages only
        // when RepeatHeader is set.
        if (a_tableStyle.ShowHeader)
        {
            if (!isFirstPage)
            {
                a_printHeader = a_tableStyle.RepeatHeader;
            }
            else
            {
                a_printHeader = true;
            }
        }

        bool a_headerFromColumns = !(a_tableStyle.HeaderSource == PdfHeaderSource.Rows);
        int a_headerCount = a_tableStyle.HeaderRowCount;

        // Row-sourced headers are the first HeaderRowCount table rows, so layout restarts at row 0
        // to print them; a count of 0 turns the header off.
        if (a_printHeader && !a_headerFromColumns)
        {
            if (a_headerCount > 0)
            {
                a_pageRow = 0;
            }
            else
            {
                a_printHeader = false;
            }
        }

        // Leftover text from a row split across pages is set aside while the header prints, so
        // header rows are fetched fresh; it is restored when data rows resume.
        string[] a_savedData = this.m_rowData;

        if (a_printHeader)
        {
            this.m_rowData = null;
        }

        PdfCanvas a_canvas = this.m_currentPage != null ? this.m_currentPage.Canvas : this.m_canvas;

        while (true)
        {
            string[] a_data = null;

            // A column-sourced header uses row index -1. When the table has no header data, the
            // loop falls back to the data rows at startRow with the saved leftover text.
            if (a_printHeader && a_headerFromColumns)
            {
                a_pageRow = -1;
                a_data = this.GetTable().ᜆ();
                if (a_data == null)
                {
                    a_printHeader = false;
                    a_pageRow = startRow;
                    this.m_rowData = a_savedData;
                    continue;
                }

                a_data = this.SelectColumns(a_data);
            }
            else
            {
                a_data = this.GetRowData(a_pageRow, param);
            }

            // Null data means there are no more rows, so KeepOnPage is set and the page loop in
            // LayoutTable ends.
            bool a_stop = a_data == null;

            if (a_data == null)
            {
                a_result.KeepOnPage = true;
            }
            else
            {
                a_bounds.Y += this.m_cellSpacing;
                a_bounds.Height -= this.m_cellSpacing;

                // LayoutRow advances a_pageRow only when the row finishes. Its return value is
                // true when text was left over, and its cancel output comes from the end-row
                // handler; either one stops this page.
                bool bln_0 = this.LayoutRow(param, ref a_pageRow, a_data, a_bounds, out a_height, a_printHeader, out a_stop);
                a_bounds.Y += a_height;
                a_bounds.Height -= a_height;
                a_stop |= bln_0;

                // A zero-height row at the page's start row, or while printing the header, means
                // nothing fits on this page. It stops the loop and causes the exception below,
                // rather than producing endless empty pages.
                a_noProgress |= a_height <= 0f && (startRow == a_pageRow || a_printHeader);
                a_stop |= a_noProgress;
            }

            if (a_stop)
            {
                // Adds the gap after the last drawn row, so it counts in the reported height.
                if (a_height > 0f)
                {
                    a_bounds.Y += this.m_cellSpacing;
                }

                break;
            }

            // A column-sourced header is a single row, so it is done after one pass; a row-sourced
            // header is done once a_pageRow reaches HeaderRowCount. Data then resumes at startRow
            // with the saved leftover text.
            if (a_printHeader && (a_headerFromColumns || a_pageRow >= a_headerCount))
            {
                // Header done, continue with the data rows
                a_printHeader = false;
                a_pageRow = startRow;
                this.m_rowData = a_savedData;
            }
        }

        if (a_borderPen != null)
        {
            // Includes the bottom border in the height used.
            a_bounds.Y += a_borderPen.Width;
        }

        a_result.Page = this.m_currentPage;
        a_result.RowIndex = startRow;
        // ColumnIndex carries the next row index to lay out; LayoutTable reads it for the next
        // page and OnEndPageLayout reads it for the event.
        a_result.ColumnIndex = a_pageRow;
        a_result.Bounds = a_origBounds;
        // The reported height is how far Y advanced: from Y 100 to Y 400 gives 300.
        a_result.Bounds.Height = a_bounds.Y - a_origBounds.Y;

        RectangleF a_tableBounds = a_result.Bounds;
        if (a_borderPen != null)
        {
            // In Overlap mode the height is first reduced by half the pen width, and ApplyBorder
            // then insets the rectangle further.
            if (a_tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                a_tableBounds.Height -= a_borderPen.Width / 2f;
            }

            a_tableBounds = ApplyBorder(a_tableBounds, a_borderPen, PdfBorderOverlapStyle.Overlap);

            // The border is drawn only when its bottom lies above the page height. The pen's alpha
            // is applied as canvas transparency, and Save/Restore keeps that setting from
            // affecting later drawing.
            if (a_tableBounds.Bottom < this.m_pageSize.Height)
            {
                PdfRGBColor color = a_borderPen.Color;
                float a_alpha = color.A / 255f;

                a_canvas.Save();
                a_canvas.SetTransparency(a_alpha);
                a_canvas.DrawRectangle(a_borderPen, a_tableBounds);
                a_canvas.Restore();
            }
        }

        // A null format or a OnePage layout keeps the result on this page, which ends the page
        // loop.
        bool a_onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        a_result.KeepOnPage |= a_onePage;

        // Throws when nothing fit on the page, or when the loop ended while still printing the
        // header with leftover row text pending.
        if (a_noProgress || (this.m_rowData != null && a_printHeader))
        {
            throw new PdfTableException("Printed the header before column data");
        }

        return a_result;
    }

    /// <summary>
    /// Copies the inclusive slice from m_startColumn to m_endColumn: a start of 1 and an end of 3
    /// copy 3 strings from index 1. Null passes through unchanged, and when both indexes are 0 the
    /// array is returned as is.
    /// </summary>
    private string[] SelectColumns(string[] data)
    {
        string[] a = data;

        if (data != null)
        {
            if (this.m_endColumn != 0 || this.m_startColumn != 0)
            {
                int a_len = this.m_endColumn - this.m_startColumn + 1;

                a = new string[a_len];
                Array.Copy(data, this.m_startColumn, a, 0, a_len);
            }
        }

        return a;
    }

    /// <summary>
    /// Insets a rectangle for a border pen; a null pen leaves it unchanged. Overlap with a width of
    /// 4 moves X and Y by 2 and shrinks width and height by 4. Inside with a width of 4 moves X and
    /// Y by 4 and shrinks width and height by 8.
    /// </summary>
    private static RectangleF ApplyBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        if (pen == null)
        {
            return bounds;
        }

        float a = pen.Width;

        switch (overlapStyle)
        {
            case PdfBorderOverlapStyle.Overlap:
                {
                    // Translate the bounds position by half the border width and
                    // shrink it by the border width (half on each side).
                    float half = a / 2;
                    bounds.X += half;
                    bounds.Y += half;
                    bounds.Width -= a;
                    bounds.Height -= a;
                }
                break;

            case PdfBorderOverlapStyle.Inside:
                {
                    float diff = a * 2;
                    bounds.X += a;
                    bounds.Y += a;
                    bounds.Width -= diff;
                    bounds.Height -= diff;
                }
                break;

            default:
                throw new ArgumentException("Unknown border style");
        }

        return bounds;
    }

    /// <summary>
    /// Measures one row, raises the row and cell events, and draws the cells left to right. It
    /// returns true when the row is unfinished: text is left over, the row is too tall for the
    /// page, or a zero-height or cancelled row sits on a full page. When the row finishes, rowIndex
    /// advances and m_rowData is cleared; otherwise the leftover text is stored there.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex,
        string[] rowData, RectangleF bounds, out float height, bool isHeader, out bool cancel)
    {
        int a_count = this.m_columnWidths.Length;

        PdfStringLayoutResult[] a_results = null;

        bool a_headerStyleUsed;
        // The style is chosen before the begin-row event so the handler can replace it. Clearing
        // the span map keeps the previous row's spans from carrying over.
        PdfCellStyle a_cellStyle = this.GetCellStyle(rowIndex, isHeader, out a_headerStyleUsed);
        BeginRowLayoutEventArgs args = this.OnBeginRowLayout(rowIndex, a_cellStyle);

        bool a_skipRow = false;
        this.m_spanMap = null;
        height = 0f;

        if (args != null)
        {
            cancel = args.Cancel;
            a_skipRow = args.Skip;
            this.m_spanMap = args.ColumnSpanMap;
            a_cellStyle = args.CellStyle;

            // Covered columns in the handler's span map are marked before any width is computed.
            // The handler's MinimalHeight acts as a floor on the row height.
            this.NormalizeSpanMap();
            height = Math.Max(args.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }

        if (!cancel)
        {
            // A positive measured height overrides the minimal height only when it is larger. A
            // height of zero or less means nothing fit or the row was pushed, and it replaces the
            // minimal height so the row is not drawn.
            float a_rowHeight = this.MeasureRow(param, rowIndex, rowData, bounds, out a_results, a_cellStyle);

            if (a_rowHeight > 0f)
            {
                height = Math.Max(a_rowHeight, height);
            }
            else
            {
                height = a_rowHeight;
            }

            this.m_cellResults = a_results;
        }

        // Nothing is drawn here. The row counts as unfinished when no results exist, any cell has
        // leftover text, or Y is already at or past the page bottom.
        if (height <= 0f || cancel)
        {
            bool a_incomplete = this.HasRemainder(a_results);
            a_incomplete |= this.m_pageSize.Height - bounds.Y <= 0f;
            return a_incomplete;
        }

        bounds.Height = height;
        float a_bottom = bounds.Y + bounds.Height;

        // Only applies on a page: a row taller than the remaining space is not drawn and is
        // reported unfinished, with rowIndex and m_rowData left unchanged, so it moves to the next
        // page.
        if (a_bottom > this.m_pageSize.Height && this.m_currentPage != null)
        {
            // The row does not fit on this page
            return true;
        }

        bool a_hasRemainder = false;
        RectangleF a_cell_bounds = bounds;

        PdfCanvas a_canvas = this.m_currentPage != null ? this.m_currentPage.Canvas : this.m_canvas;
        int a_skippedCells = 0;

        // A skipped row draws nothing and takes no height, but it still goes through the
        // completion steps below and advances rowIndex.
        if (a_skipRow)
        {
            height = 0f;
        }
        else
        {
            for (int i = 0; i < a_count; i++)
            {
                //Set cell bound's width
                a_cell_bounds.Width = this.GetCellWidth(i);

                // A negative span means the cell is part of another cell's span
                bool a_isSpanned = this.m_spanMap != null && this.m_spanMap[i] < 0;
                // The original cell text is captured for the cell events before rowData[i] is
                // overwritten with the leftover text.
                string value = rowData[i];
                bool a_skipCell = false;

                if (!a_isSpanned)
                {
                    // Spacing goes before each cell. Covered cells neither move X nor raise cell
                    // events, because the spanning cell's width already includes them.
                    a_cell_bounds.X += this.m_cellSpacing;
                    BeginCellLayoutEventArgs a_cellArgs = this.OnBeginCellLayout(a_canvas, rowIndex, i, a_cell_bounds, value);

                    if (a_cellArgs != null)
                    {
                        a_skipCell = a_cellArgs.Skip;
                    }

                    if (a_skipCell)
                    {
                        a_skippedCells++;
                    }
                }

                // The result comes from MeasureRow; DrawCell may replace it, and a covered cell
                // gets an empty result.
                PdfStringLayoutResult a_result = a_results[i];

                if (!a_skipCell)
                {
                    // Header rows drawn with HeaderStyle skip column formats, so header text uses
                    // the header style's format.
                    bool a_ignoreFormat = args != null && args.IgnoreColumnFormat;

                    if (isHeader && a_headerStyleUsed)
                    {
                        a_ignoreFormat = true;
                    }

                    a_result = this.DrawCell(
                        a_result,
                        a_cell_bounds,
                        rowIndex,
                        i,
                        a_cellStyle,
                        a_ignoreFormat);
                }

                if (!a_isSpanned)
                {
                    this.OnEndCellLayout(a_canvas, rowIndex, i, a_cell_bounds, value);
                }

                // Each cell's leftover text replaces its row text, so a resumed row continues with
                // only the parts not yet printed.
                string a_remainder = a_result.Remainder;

                if (a_remainder != null && a_remainder != string.Empty)
                {
                    a_hasRemainder = true;
                }

                rowData[i] = a_remainder;

                //Update bounds for next cell.
                if (!a_isSpanned)
                {
                    a_cell_bounds.X += a_cell_bounds.Width;
                }
            }
        }

        // When handlers skip every cell, the row takes no vertical space.
        if (a_skippedCells == a_count)
        {
            height = 0f;
        }

        // When text is left over, the row data is kept and rowIndex stays the same, so the same
        // row resumes on the next page.
        if (a_hasRemainder)
        {
            // Keep the rest of the row for the next page
            this.m_rowData = rowData;
        }
        else
        {
            this.m_rowData = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row handler's Cancel becomes the cancel output, which stops the page in
        // LayoutOnPage.
        cancel = this.OnEndRowLayout(rowIndex, !a_hasRemainder, bounds);

        return a_hasRemainder;
    }

    /// <summary>
    /// Marks every column covered by a span as -1; spans that run past the end are cut at the
    /// array's end, and a value of 0 is treated like 1. For example, [1,3,1,1,2] becomes
    /// [1,3,-1,-1,2]. A negative value supplied by the handler throws.
    /// </summary>
    private void NormalizeSpanMap()
    {
        if (this.m_spanMap == null) { return; }

        int a_len = this.m_spanMap.Length;
        int i = 0;
        while (i < a_len)
        {
            int a_span = this.m_spanMap[i];
            if (a_span > 1)
            {
                // Mark the cells covered by the span
                int b = i + a_span;
                i++;
                while (i < b && i < a_len)
                {
                    this.m_spanMap[i] = -1;
                    i++;
                }

                i--;
            }
            else if (a_span < 0)
            {
                throw new PdfTableException("Table draw failure");
            }

            i++;
        }
    }

    /// <summary>
    /// A null results array counts as unfinished, as does any cell with non-empty leftover text.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        bool a = false;

        if (results == null)
        {
            a = true;
        }
        else
        {
            for (int i = 0; i < results.Length; i++)
            {
                PdfStringLayoutResult a_res = results[i];
                if (a_res.Remainder != null && a_res.Remainder != string.Empty)
                {
                    a = true;
                    break;
                }
            }
        }

        return a;
    }

    /// <summary>
    /// Lays out each cell's text in an area that is the column width minus border and padding, with
    /// a height equal to the remaining page space, or 0 on a bare canvas. It returns the tallest
    /// text height plus padding and border, capped by the bounds height on a page. It returns 0
    /// when the whole row is pushed to the next page.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] rowData,
        RectangleF bounds, out PdfStringLayoutResult[] results,
        PdfCellStyle cellStyle)
    {
        int a_count = rowData.Length;
        float a_rowHeights = 0f;

        if (this.m_currentPage != null)
        {
            // The available height is the smaller of the space left to the page bottom and the
            // remaining bounds height.
            a_rowHeights = Math.Min(this.m_pageSize.Height - bounds.Y, bounds.Height);
        }

        SizeF a_cellInfo = new SizeF(
            this.m_columnWidths[0], a_rowHeights);

        float a_borderWidth = cellStyle.BorderPen.Width;
        float a_padding = this.GetTable().Style.CellPadding;
        bool a_isOverlap = this.GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;

        a_rowHeights = 0f;
        // Takes the border and padding off the available height: 100 with a border of 1 (not
        // Overlap) and a padding of 2 gives 100-2-4=94. In Overlap mode the border is subtracted
        // only once.
        a_cellInfo.Height = Shrink(a_cellInfo.Height,
            a_borderWidth, a_isOverlap);

        if (a_padding > 0f)
        {
            a_cellInfo.Height = Shrink(a_cellInfo.Height, a_padding, false);
        }

        results = new PdfStringLayoutResult[a_count];
        PdfColumnCollection a_columns = this.GetTable().Columns;

        for (int i = 0; i < a_count; i++)
        {
            PdfStringLayoutResult a_result = null;

            // A covered cell is not measured; it gets an empty result so every index stays filled.
            if (this.m_spanMap != null && this.m_spanMap[i] < 0)
            {
                // Cell covered by another cell's span
                a_result = new PdfStringLayoutResult();
                a_result.ᜂ = SizeF.Empty;
                results[i] = a_result;
                continue;
            }

            string a_str_part = rowData[i];

            a_cellInfo.Width = this.GetCellWidth(i);
            a_cellInfo.Width = Shrink(a_cellInfo.Width,
                a_borderWidth, a_isOverlap);

            if (a_padding > 0f)
            {
                a_cellInfo.Width = Shrink(a_cellInfo.Width, a_padding, false);
            }

            // Null cell text is measured as empty text, so an empty cell still produces a result.
            if (a_str_part == null)
            {
                a_str_part = string.Empty;
            }

            PdfStringLayouter a_layouter = new PdfStringLayouter();
            PdfStringFormat a_format = a_columns[i].StringFormat;

            if (a_format == null)
            {
                a_format = cellStyle.StringFormat;
            }

            a_result = a_layouter.Layout(a_str_part, cellStyle.Font, a_format, a_cellInfo);

            // When the table does not allow rows to cross pages, any leftover text pushes the
            // whole row. When crossing is allowed, the row is pushed only with a FitElement break
            // and leftover text.
            bool a_moveRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
            string a_remainder = a_result.Remainder;

            if (!this.GetTable().AllowCrossPages)
            {
                a_moveRow = !string.IsNullOrEmpty(a_remainder);
            }
            else
            {
                a_moveRow &= !string.IsNullOrEmpty(a_remainder);
            }

            // The push happens at most once per row. The second time, the row is split instead, so
            // a row taller than a full page cannot loop. A push rebuilds every result from the
            // full cell text and reports height 0.
            if (a_moveRow && this.m_lastResetRow != rowIndex)
            {
                // Move the whole row to the next page
                this.ResetResults(results, a_count, rowData);
                this.m_lastResetRow = rowIndex;
                a_rowHeights = 0f;
                break;
            }

            // With no height available on a page, the cell's result is replaced by a new one built
            // from the whole cell text, and the cell adds no height.
            if (a_cellInfo.Height <= 0f && this.m_currentPage != null)
            {
                a_result = new PdfStringLayoutResult();
                a_result.dyl = a_str_part;
                a_result.ᜂ = SizeF.Empty;
            }
            else
            {
                SizeF a_actualSize = a_result.ActualSize;
                a_rowHeights = Math.Max(a_actualSize.Height, a_rowHeights);
            }

            results[i] = a_result;
        }

        // Converts the text height back into a row height. On a page the height is capped first;
        // then padding and border are added back, so text of 20 with a padding of 2 and a border
        // of 1 (not Overlap) gives 26.
        if (a_rowHeights > 0f)
        {
            if (this.m_currentPage != null)
            {
                a_rowHeights = Math.Min(bounds.Height, a_rowHeights);
            }

            if (a_padding > 0f)
            {
                a_rowHeights = Shrink(a_rowHeights, -a_padding, false);
            }

            a_rowHeights = Shrink(a_rowHeights, -a_borderWidth, a_isOverlap);
        }

        return a_rowHeights;
    }

    /// <summary>
    /// Replaces the first count results with new ones built from each cell's full text, so the row
    /// draws nothing on this page and is carried over intact.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] rowData)
    {
        int i = 0;

        for (; i < count; i++)
        {
            PdfStringLayoutResult a_result = new PdfStringLayoutResult();
            a_result.dyl = rowData[i];
            a_result.ᜂ = SizeF.Empty;
            results[i] = a_result;
        }
    }

    /// <summary>
    /// Returns a column's width, widened for a span above 1 by the following columns plus the
    /// spacing between them. Widths [100,50,60], a spacing of 2 and a span of 2 at column 0 give
    /// 152. This applies only when the map length matches the column count; covered columns are
    /// marked -1 as a side effect, and spans stop at the last column.
    /// </summary>
    private float GetCellWidth(int column)
    {
        float a_width = this.m_columnWidths[column];

        if (this.m_spanMap != null)
        {
            if (this.m_spanMap.Length == this.m_columnWidths.Length)
            {
                int a_span = this.m_spanMap[column];

                if (a_span > 1)
                {
                    // Has column spanning.
                    int a_columncount = this.m_spanMap.Length;
                    int a_spanCount = a_span + column;

                    float a_cellSpacing = this.GetTable().Style.CellSpacing;

                    for (int j = column + 1; j < a_spanCount; j++)
                    {
                        if (j >= a_columncount)
                        {
                            break;
                        }

                        a_width += this.m_columnWidths[j] + a_cellSpacing;
                        this.m_spanMap[j] = -1;
                    }
                }
            }
        }

        return a_width;
    }

    /// <summary>
    /// Subtracts the amount from both sides, or only once in Overlap mode, and clamps the result at
    /// 0. A negative amount grows the value instead.
    /// </summary>
    private static float Shrink(float value, float amount, bool isOverlap)
    {
        if (!isOverlap)
        {
            value -= (amount * 2f);
        }
        else
        {
            value -= amount;
        }

        if (value < 0f)
        {
            value = 0;
        }

        return value;
    }

    /// <summary>
    /// Draws the cell background, then the border, then the text inside the border and padding. A
    /// covered cell draws nothing and returns an empty result. An empty result still gets its
    /// background and border.
    /// </summary>
    private PdfStringLayoutResult DrawCell(
        PdfStringLayoutResult result,
        RectangleF bounds,
        int rowIndex,
        int columnIndex,
        PdfCellStyle cellStyle,
        bool ignoreColumnFormat)
    {
        PdfCanvas canvas = this.m_currentPage != null ? this.m_currentPage.Canvas : this.m_canvas;

        bool a_isOverlap = this.GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float a_padding = this.GetTable().Style.CellPadding;

        PdfPen a_borderPen = cellStyle.BorderPen;
        PdfBrush a_backBrush = cellStyle.BackgroundBrush;

        if (this.m_spanMap != null && this.m_spanMap[columnIndex] == -1)
        {
            // Drawn as part of another cell's span
            return new PdfStringLayoutResult();
        }

        // Outside Overlap mode the cell rectangle is inset by half the pen width before the
        // background and border are drawn.
        if (!a_isOverlap)
        {
            bounds = ApplyBorder(bounds, a_borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (a_backBrush != null)
        {
            // The brush's alpha is applied as canvas transparency, and Save/Restore limits it to
            // this rectangle.
            float a_alpha = this.GetBrushAlpha(a_backBrush);
            canvas.Save();
            canvas.SetTransparency(a_alpha);
            canvas.DrawRectangle((PdfPen)null, a_backBrush, bounds);
            canvas.Restore();
        }

        if (a_borderPen != null)
        {
            PdfRGBColor a_rgbColor = a_borderPen.Color;
            float a_alpha = a_rgbColor.A / 255f;
            canvas.Save();
            canvas.SetTransparency(a_alpha);
            canvas.DrawRectangle(a_borderPen, (PdfBrush)null, bounds);
            canvas.Restore();
        }

        // The text area is inset by another half pen and by the padding on each side: a width of
        // 100, a pen of 2 and a padding of 3 leave 92.
        bounds = ApplyBorder(bounds, a_borderPen, PdfBorderOverlapStyle.Overlap);

        if (a_padding > 0f)
        {
            bounds.X += a_padding;
            bounds.Y += a_padding;
            bounds.Width -= a_padding * 2f;
            bounds.Height -= a_padding * 2f;
        }

        if (result.Empty)
        {
            return result;
        }

        PdfColumn column = this.GetTable().Columns[columnIndex];

        PdfStringFormat layoutFormat;
        // The column format is used unless it is ignored; when the column has no format, the cell
        // style's format is used.
        if (ignoreColumnFormat == true)
        {
            layoutFormat = cellStyle.StringFormat;
        }
        else
        {
            layoutFormat = column.StringFormat;
        }

        if (layoutFormat == null)
        {
            layoutFormat = cellStyle.StringFormat;
        }

        RectangleF a_draw_bounds = bounds;
        RectangleF a_text_bounds = canvas.ᜀ(result.ActualSize, a_draw_bounds.X, a_draw_bounds.Y, layoutFormat);

        // When the text area has collapsed to zero or less, its X and width, or its Y and height,
        // come from the rectangle the canvas call returns for the text's actual size.
        if (a_draw_bounds.Width <= 0)
        {
            a_draw_bounds.X = a_text_bounds.X;
            a_draw_bounds.Width = a_text_bounds.Width;
        }

        if (a_draw_bounds.Height <= 0)
        {
            a_draw_bounds.Y = a_text_bounds.Y;
            a_draw_bounds.Height = a_text_bounds.Height;
        }

        canvas.ᜀ(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, a_draw_bounds, layoutFormat);

        return result;
    }

    /// <summary>
    /// Header rows use HeaderStyle. Data rows alternate by index parity: odd rows such as row 3 use
    /// AlternateStyle, and even rows use DefaultStyle. A missing style falls back to DefaultStyle
    /// and clears headerStyleUsed, so column formats apply again.
    /// </summary>
    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyleUsed)
    {
        PdfCellStyle a = null;
        PdfTableStyle a_tableStyle = this.GetTable().Style;
        headerStyleUsed = false;

        if (!isHeader)
        {
            if ((rowIndex & 1) > 0)
            {
                a = a_tableStyle.AlternateStyle;
            }
            else
            {
                a = a_tableStyle.DefaultStyle;
            }
        }
        else
        {
            a = a_tableStyle.HeaderStyle;
            headerStyleUsed = true;
        }

        if (a == null)
        {
            a = a_tableStyle.DefaultStyle;
            headerStyleUsed = false;
        }

        return a;
    }

    /// <summary>
    /// The width left for columns is the bounds width, minus one spacing per column plus one more,
    /// minus the border (counted twice for Inside). A width of 500, 4 columns, a spacing of 2 and
    /// an Inside pen of 1 give 500-10-2=488, which is passed with the column range to the column
    /// collection.
    /// </summary>
    private float[] CalculateColumnWidths(RectangleF bounds)
    {
        float diff = 0f;

        int a_numberOfColumns = this.m_endColumn - this.m_startColumn + 1;

        PdfTableStyle a_tableStyle = this.GetTable().Style;
        PdfPen a_borderPen = a_tableStyle.BorderPen;
        if (a_borderPen != null)
        {
            diff = a_borderPen.Width;
            if (a_tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
            {
                diff *= 2f;
            }
        }

        float a_width = bounds.Width - a_tableStyle.CellSpacing * (a_numberOfColumns + 1) - diff;
        float[] a_widths = this.GetTable().Columns.ᜀ(a_width, this.m_startColumn, this.m_endColumn);

        return a_widths;
    }

    /// <summary>
    /// Returns the data of the row to lay out
    /// </summary>
    /// <param name="rowIndex">The draw row</param>
    /// <param name="param">Additional layout params</param>
    /// <returns>The draw value</returns>
    private String[] GetRowData(int rowIndex, PdfLayoutParams param)
    {
        // Leftover text takes priority, so a split row finishes before the next row is fetched.
        // Otherwise the table call fills the row at rowIndex; the ref argument changes only this
        // method's copy, and the row is then sliced to the selected columns.
        String[] a_value = null;

        if (this.m_rowData != null)
        {
            // Use the remainder of the previous row
            a_value = this.m_rowData;
        }
        else
        {
            a_value = this.GetTable().ᜀ(ref rowIndex);
            a_value = this.SelectColumns(a_value);
        }

        return a_value;
    }

    /// <summary>
    /// Returns opacity from 0 to 1 from a color's alpha byte, so an alpha of 128 gives about 0.5. A
    /// solid brush uses its color. A linear gradient uses the first of its start and end colors
    /// with a non-zero alpha, and otherwise the first interpolation color. Any other brush counts
    /// as opaque.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
        float a = 1.0f;

        PdfSolidBrush a_solid = brush as PdfSolidBrush;
        PdfLinearGradientBrush a_linear = brush as PdfLinearGradientBrush;
        if (a_solid != null)
        {
            PdfRGBColor a_rgb = a_solid.Color;
            a = a_rgb.A / 255f;
        }
        else if (a_linear != null)
        {
            PdfRGBColor a_start;
            PdfRGBColor a_end;
            PdfRGBColor[] a_colors;

            a_start = new PdfRGBColor(0, 0, 0);
            a_end = new PdfRGBColor(0, 0, 0);
            a_colors = a_linear.LinearColors;

            if (a_colors != null)
            {
                a_start = a_colors[0];
                a_end = a_colors[1];
            }

            bool a_hasColors = !a_start.IsEmpty || !a_end.IsEmpty;

            if (a_hasColors && a_start.A != 0)
            {
                a = a_start.A / 255f;
            }
            else if (a_hasColors && a_end.A != 0)
            {
                a = a_end.A / 255f;
            }
            else
            {
                PdfColorBlend a_blend = a_linear.InterpolationColors;
                PdfRGBColor a_rgb = a_blend.Colors[0];
                a = a_rgb.A / 255f;
            }
        }

        return a;
    }

    /// <summary>
    /// Runs only when the event is enabled. The handler's Cancel, Bounds and StartRowIndex are
    /// written back to the caller.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool a = false;

        if (this.ᜂ().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            this.ᜂ().ᜀ(args);
            a = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }

        return a;
    }

    /// <summary>
    /// The end row is the last row fully done: the next row index minus one, unless a row was left
    /// unfinished in m_rowData, in which case that partial row counts. A next index of 10 with no
    /// leftover text reports 9.
    /// </summary>
    private LightTableEndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs a = null;

        if (this.ᜂ().RaiseEndPageLayout)
        {
            PdfTableLayoutResult a_result = this.GetLayoutResult(state);
            int a_endRow = state.ColumnIndex;

            if (this.m_rowData == null)
            {
                a_endRow--;
            }

            a = new LightTableEndPageLayoutEventArgs(a_result, state.RowIndex, a_endRow);
            this.ᜂ().ᜀ(a);
        }

        return a;
    }

    /// <summary>
    /// Runs only when the event is enabled; the handler may cancel or skip the row, set spans, set
    /// a minimal height, and replace the style.
    /// </summary>
    private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs a = null;

        if (this.GetTable().RaiseBeginRowLayout)
        {
            a = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            this.GetTable().ᜀ(a);
        }

        return a;
    }

    /// <summary>
    /// Runs only when the event is enabled; the handler's Cancel stops the current page.
    /// </summary>
    private bool OnEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
    {
        bool a = false;

        if (this.GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            this.GetTable().ᜀ(args);
            a = args.Cancel;
        }

        return a;
    }

    /// <summary>
    /// Runs only when the event is enabled; a handler that sets Skip suppresses drawing of that
    /// cell.
    /// </summary>
    private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas canvas,
        int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs a = null;

        if (this.GetTable().RaiseBeginCellLayout)
        {
            a = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            this.GetTable().ᜀ(a);
        }

        return a;
    }

    private void OnEndCellLayout(PdfCanvas canvas,
        int rowIndex, int cellIndex, RectangleF bounds, string value)
    {
        if (this.GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs a = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
            this.GetTable().ᜀ(a);
        }
    }

    /// <summary>
    /// Result of one page: RowIndex is the first row laid out, ColumnIndex is the next row to lay
    /// out, and KeepOnPage ends the page loop.
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool KeepOnPage;
        public int RowIndex;
        public int ColumnIndex;
    }
}
