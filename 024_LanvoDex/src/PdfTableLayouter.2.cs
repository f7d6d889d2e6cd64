/*
 * Lays out a table's rows of text on one or more PDF pages, or on a plain canvas, and splits rows
 * across pages when their text does not fit. LayoutCore checks the column range and sizes the
 * columns once. It then loops page by page through LayoutOnPage, which draws any header rows and
 * then body rows through LayoutRow. LayoutRow measures each row with GetMinimalHeight and draws it
 * cell by cell with DrawCell. The fields carry state between these calls: mText keeps a row's
 * unprinted remainder for the next page, mPreviousRow limits moving a row to once, and mColSpanMap
 * marks spanned columns of the current row. Hooks on the table at the begin and end of each page,
 * row and cell can cancel, skip or adjust the work.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class PdfTableLayouter : GridLayouterBase
{
    /// <summary>
    /// Widths of the columns mFrom..mTo. They are computed once per layout from the first bounds
    /// and reused on later pages.
    /// </summary>
    private float[] mColumnsWidth;
    /// <summary>
    /// Page being drawn on. It is null when drawing goes straight to mCanvas.
    /// </summary>
    private PdfPageBase mPage;
    /// <summary>
    /// Client size of the current page, or of the canvas when there is no page. Its height is the
    /// bottom limit for rows.
    /// </summary>
    private SizeF mPageSize;
    private PdfCanvas mCanvas;
    private RectangleF mCurrentBounds;
    private float mCellSpace;
    /// <summary>
    /// Span map for the current row, taken from the row hook. A value n &gt; 1 means the cell
    /// covers n columns, and -1 marks a covered column.
    /// </summary>
    private int[] mColSpanMap;
    /// <summary>
    /// Row that has already been pushed whole to a later page. It starts at -2 so that no row,
    /// including the caption row -1, matches.
    /// </summary>
    private int mPreviousRow;
    /// <summary>
    /// First and last shown column indexes. An mTo of 0 coming from the format means up to the last
    /// column.
    /// </summary>
    private int mFrom;
    private int mTo;
    /// <summary>
    /// Unprinted remainder of a row that overflowed. While it is non-null, ObtainText returns it
    /// instead of reading the table again.
    /// </summary>
    private string[] mText;
    /// <summary>
    /// Measurement results of the last measured row, handed on in the layout result.
    /// </summary>
    private PdfStringLayoutResult[] mLastResults;

    public PdfTable Table
    {
        // Yields null if the element is not a PdfTable.
        get { return this.Element as PdfTable; }
    }
    internal PdfTableLayouter(PdfTable table)
        : base(table)
    { }
    /// <summary>
    /// Uses a zero size, so LayoutCore widens the rectangle to the page width minus X, and
    /// LayoutOnPage extends the height to the page bottom when there is a page.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas graphics, PointF point)
    {
        RectangleF rect = new RectangleF(point, SizeF.Empty);
        this.Layout(graphics, rect);
    }
    /// <summary>
    /// mCanvas must be set here when no page is given, because LayoutCore then reads the client
    /// size from it.
    /// </summary>
    public void Layout(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
        {
            throw new ArgumentNullException("graphics");
        }

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        mCanvas = graphics;
        this.Layout(param);
    }

    /// <summary>
    /// Validates the column range, sets up the bounds and column widths, then lays out one page per
    /// pass until the table is finished or a hook cancels.
    /// </summary>
    protected override PdfLayoutResult LayoutCore(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        PdfTableLayoutFormat format = this.ObtainLayoutFormat(param.Format);

        if (format != null)
        {
            mFrom = format.StartColumnIndex;
            mTo = format.EndColumnIndex;
        }

        // An end index of 0 is read as "all columns". So a format that asks for column 0 alone
        // still lays out every column. For example, with 5 columns, start 1 and end 3 keeps 3
        // columns.
        if (mTo == 0)
        {
            mTo = this.Table.Columns.Count - 1;
        }
        else if (mTo < mFrom)
        {
            throw new PdfTableException("");
        }

        int count = this.Table.Columns.Count;

        if (mFrom < 0)
        {
            throw new PdfTableException("");
        }

        if (mFrom >= count)
        {
            throw new PdfTableException("");
        }

        if (mTo >= count)
        {
            throw new PdfTableException("");
        }

        if (mTo - mFrom > count)
        {
            throw new PdfTableException("");
        }

        // Per-layout state is reset so that a remainder or moved row from an earlier layout call
        // does not leak in.
        mPreviousRow = -2;
        mText = null;
        mLastResults = null;
        mPage = param.Page;
        mPageSize = (mPage != null) ? mPage.GetClientSize() : mCanvas.ClientSize;

        //current bound
        mCurrentBounds = param.Bounds;

        PdfTableLayoutResult result = null;
        LayoutState state = null;

        if (format != null && param.Format.UsePaginateBounds)
        {
            mCurrentBounds = this.ObtainBounds(param);
        }

        // A missing width is filled to the page edge: a client width of 595 with X 40 gives 555.
        // An X beyond the page throws.
        if (mCurrentBounds.Width <= 0)
        {
            float width = mPageSize.Width - mCurrentBounds.X;
            if (width < 0)
            {
                throw new PdfTableException("");
            }
            mCurrentBounds.Width = width;
        }

        param.Bounds = mCurrentBounds;

        PdfTableStyle tableStyle = this.Table.Style;
        mCellSpace = tableStyle.CellSpacing;
        int startRow = 0;
        // When the header comes from table rows, body rows start after them; for example,
        // HeaderRowCount 2 starts the body at row 2.
        if (tableStyle.HeaderSource == PdfHeaderSource.Rows)
        {
            startRow = tableStyle.HeaderRowCount;
        }

        mColumnsWidth = this.ObtainColumnsWidth(param.Bounds);

        bool bFirst = true;
        while (true)
        {
            // The begin-page hook may move the bounds or change the start row before anything is
            // drawn.
            bool cancel = this.BeginPageLayout(mPage, ref mCurrentBounds, ref startRow);
            LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(startRow, param, bFirst);
                endArgs = this.EndPageLayout(state);
                cancel = (endArgs != null) ? endArgs.Cancel : false;
            }

            // The loop ends on cancel or when the page reports Finished, which also happens after
            // one page for OnePage layouts.
            if (cancel || state.Finished)
            {
                break;
            }

            mPage = this.TryGetNextPage(mPage);
            mPageSize = (mPage != null) ? mPage.GetClientSize() : mCanvas.ClientSize;
            bFirst = false;
            // EndRow is the row after the last completed row, or the overflowing row itself when
            // mText still holds its remainder.
            startRow = state.EndRow;
            mCurrentBounds = this.ObtainBounds(param);
            // A zero-height rectangle on the next page restarts at the top; LayoutOnPage then
            // stretches the height down to the page bottom.
            if (mCurrentBounds.Height == 0)
            {
                mCurrentBounds.Y = 0;
            }
        }

        result = this.GetResult(state);

        return result;
    }

    /// <summary>
    /// A plain text layout is wrapped into a table format. A null layout stays null, which later
    /// means "one page only".
    /// </summary>
    private PdfTableLayoutFormat ObtainLayoutFormat(PdfTextLayout layout)
    {
        PdfTableLayoutFormat format = layout as PdfTableLayoutFormat;

        if (format == null)
        {
            if (layout != null)
            {
                format = new PdfTableLayoutFormat(layout);
            }
        }
        return format;
    }

    /// <summary>
    /// A null state means no page was laid out, so the result gets the current page, an empty
    /// rectangle and end row 0.
    /// </summary>
    private PdfTableLayoutResult GetResult(LayoutState state)
    {
        PdfPageBase page = null;
        RectangleF rect = RectangleF.Empty;
        int endRow = 0;

        if (state != null)
        {
            page = state.Page;
            rect = state.Bounds;
            endRow = state.EndRow;
        }
        else
        {
            page = mPage;
        }

        PdfTableLayoutResult result = new PdfTableLayoutResult(page, rect, endRow, mLastResults);
        return result;
    }

    /// <summary>
    /// Draws header rows and then body rows from startRow. It stops when text runs out, a row
    /// overflows or cannot fit, or a hook stops it, then draws the outer border around the space
    /// used.
    /// </summary>
    private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool isFirstPage)
    {
        int row = startRow;
        RectangleF bounds = mCurrentBounds;

        // With a page, a zero height means "to the bottom": a page height of 842 with Y 100 gives
        // 742.
        if (bounds.Height == 0 && mPage != null)
        {
            bounds.Height = mPageSize.Height - bounds.Y;
        }

        // Draw outer rectangle
        RectangleF rect = bounds;
        PdfTableStyle tableStyle = this.Table.Style;

        PdfPen borderPen = tableStyle.BorderPen;
        if (borderPen != null)
        {
            bounds = PdfTableLayouter.ModifyBounds(bounds, borderPen, tableStyle.BorderOverlapStyle);
        }

        // Each row adds one spacing gap before itself. Subtracting one gap here keeps room for the
        // closing gap below the last row.
        bounds.Height -= mCellSpace;
        bounds.Width -= mCellSpace;

        float height = 0;
        LayoutState state = new LayoutState();
        bool noProgress = false;

        // The header is drawn on the first page only, or on every page when RepeatHeader is set.
        bool drawHeader = tableStyle.ShowHeader && (isFirstPage || tableStyle.RepeatHeader);
        bool captionHeader = tableStyle.HeaderSource != PdfHeaderSource.Rows;
        int headerRows = tableStyle.HeaderRowCount;

        // For row-based headers, rows 0..HeaderRowCount-1 are laid out first; with no header rows,
        // no header is drawn.
        if (drawHeader && !captionHeader)
        {
            if (headerRows > 0)
            {
                row = 0;
            }
            else
            {
                drawHeader = false;
            }
        }

        // A body remainder is put aside while header rows are read fresh, then restored when
        // layout switches to the body.
        string[] savedText = mText;
        if (drawHeader)
        {
            mText = null;
        }

        PdfCanvas canvas = (mPage != null) ? mPage.Canvas : mCanvas;

        while (true)
        {
            string[] text = null;
            // Column captions use row index -1. If there are no captions, layout falls straight
            // back to the body rows.
            if (drawHeader && captionHeader)
            {
                row = -1;
                text = this.Table.GetColumnCaptions();
                if (text == null)
                {
                    drawHeader = false;
                    row = startRow;
                    mText = savedText;
                    continue;
                }
                text = this.ToArray(text);
            }
            else
            {
                text = this.ObtainText(row, param);
            }

            // A null text means there are no more rows, so the table is finished.
            bool stop = text == null;
            if (text == null)
            {
                state.Finished = true;
            }
            else
            {
                bounds.Y += mCellSpace;
                bounds.Height -= mCellSpace;
                bool hasRemainder = this.LayoutRow(param, ref row, text, bounds, out height, drawHeader, out stop);
                bounds.Y += height;
                bounds.Height -= height;
                stop |= hasRemainder;
                // A row with no height at the page's first row, or in the header, means nothing
                // fits at all. This stops the loop and triggers the exception below instead of
                // paging forever.
                noProgress |= height <= 0 && (startRow == row || drawHeader);
                stop |= noProgress;
            }

            if (stop)
            {
                break;
            }

            // The header ends after the caption row, or once row reaches HeaderRowCount; for
            // example, after rows 0 and 1 when HeaderRowCount is 2.
            if (drawHeader && (captionHeader || row >= headerRows))
            {
                drawHeader = false;
                row = startRow;
                mText = savedText;
            }
        }

        // height holds the last row's height, so the closing gap is added only when that row took
        // space.
        if (height > 0)
        {
            bounds.Y += mCellSpace;
        }

        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }

        state.Page = mPage;
        state.StartRow = startRow;
        state.EndRow = row;
        state.Bounds = rect;
        // The reported height runs from the original top down to the last Y reached, border width
        // included.
        state.Bounds.Height = bounds.Y - rect.Y;

        RectangleF borderRect = state.Bounds;
        if (borderPen != null)
        {
            // For Overlap, half the pen is trimmed from the bottom, and ModifyBounds then insets
            // by half a pen on each side, so the centred stroke fits the used area.
            if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderRect.Height -= borderPen.Width / 2;
            }
            borderRect = PdfTableLayouter.ModifyBounds(borderRect, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The border is drawn only if it ends above the page bottom. The pen's alpha is set as the
        // canvas transparency.
        if (borderPen != null && borderRect.Bottom < mPageSize.Height)
        {
            float transparency = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderPen, borderRect);
            canvas.Restore();
        }

        // With no format or a OnePage layout, the table counts as finished after this page and
        // later rows are not laid out.
        bool onePage = (param.Format == null) || (param.Format.Layout == PdfLayoutType.OnePage);
        state.Finished |= onePage;

        // Throws when no row could make progress, or when a header row left a remainder that would
        // otherwise need a new page.
        if (noProgress || (mText != null && drawHeader))
        {
            throw new PdfTableException("");
        }

        return state;
    }

    /// <summary>
    /// Cuts a row down to columns mFrom..mTo; for example, 6 values with mFrom 1 and mTo 3 give 3
    /// values. When both indexes are 0, the same array is returned unchanged.
    /// </summary>
    private string[] ToArray(string[] value)
    {
        string[] text = value;
        if (value != null && (mFrom != 0 || mTo != 0))
        {
            int count = mTo - mFrom + 1;
            text = new string[count];
            System.Array.Copy(value, mFrom, text, 0, count);
        }

        return text;
    }

    /// <summary>
    /// Insets the bounds by the pen. Inside moves in a full width per side, so pen 2 turns
    /// (0,0,100,50) into (2,2,96,46). Overlap moves in half a width, giving (1,1,98,48). A null pen
    /// leaves the bounds unchanged.
    /// </summary>
    private static RectangleF ModifyBounds(RectangleF bounds, PdfPen cellBorderPen, PdfBorderOverlapStyle overlapStyle)
    {
        float bWidth = 0;
        float bWidth2;

        if (cellBorderPen == null)
        {
            return bounds;
        }

        bWidth = cellBorderPen.Width;

        switch (overlapStyle)
        {
            case PdfBorderOverlapStyle.Inside:
                bWidth2 = bWidth * 2;
                bounds.X += bWidth;
                bounds.Y += bWidth;
                bounds.Width -= bWidth2;
                bounds.Height -= bWidth2;
                break;
            case PdfBorderOverlapStyle.Overlap:
                {
                    float midPad = bWidth / 2;
                    bounds.X += midPad;
                    bounds.Y += midPad;
                    bounds.Width -= bWidth;
                    bounds.Height -= bWidth;
                }
                break;
            default:
                throw new ArgumentException("");
        }

        return bounds;
    }

    /// <summary>
    /// Measures and draws one row. It returns true when the row must continue on the next page,
    /// moves row forward only when the row is complete, and reports a hook's stop through stop.
    /// </summary>
    private bool LayoutRow(
        PdfLayoutParams param,
        ref int row,
        string[] text,
        RectangleF bounds,
        out float height,
        bool isHeaderRow,
        out bool stop)
    {
        int count = mColumnsWidth.Length;
        PdfStringLayoutResult[] results = null;
        bool useHeaderStyle;
        PdfCellStyle cellStyle = this.ObtainCellStyle(row, isHeaderRow, out useHeaderStyle);
        BeginRowLayoutEventArgs args = this.BeginRowLayout(row, cellStyle);
        bool bSkip = false;
        // The span map is cleared for each row, so it applies only to the row whose hook set it.
        mColSpanMap = null;
        height = 0.0f;

        if (args != null)
        {
            stop = args.Cancel;
            bSkip = args.Skip;
            mColSpanMap = args.ColumnSpanMap;
            cellStyle = args.CellStyle;
            this.InitColumnsSpan();
            // The hook's minimal height sets a floor for the row height.
            height = Math.Max(args.MinimalHeight, height);
        }
        else
        {
            stop = false;
        }

        if (!stop)
        {
            // A positive measured height is raised to the hook's minimum. A zero result replaces
            // the minimum, so the row is treated as not fitting.
            float minHeight = this.GetMinimalHeight(param, row, text, bounds, out results, cellStyle);
            if (minHeight > 0)
            {
                height = Math.Max(minHeight, height);
            }
            else
            {
                height = minHeight;
            }
            mLastResults = results;
        }

        // Nothing is drawn here. The row is pending if cells hold a remainder, if they were never
        // measured, or if Y is already at or past the page bottom.
        if (height <= 0 || stop)
        {
            bool pending = this.HasRemainder(results);
            pending |= mPageSize.Height - bounds.Y <= 0;
            return pending;
        }

        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row whose measured height crosses the page bottom is deferred whole to the next page;
        // this applies only when drawing on a page.
        if (bottom > mPageSize.Height && mPage != null)
        {
            return true;
        }

        bool hasRemainder = false;
        RectangleF rect = bounds;
        PdfCanvas canvas = (mPage != null) ? mPage.Canvas : mCanvas;
        int skippedCells = 0;

        // A skipped row draws nothing and takes no height. It still counts as complete, so row
        // moves on.
        if (bSkip)
        {
            height = 0;
        }
        else
        {
            for (int column = 0; column < count; ++column)
            {
                rect.Width = this.GetColumnsWidth(column);
                // A covered column adds no spacing and no X advance, because the spanning cell's
                // width already includes it.
                bool spanned = mColSpanMap != null && mColSpanMap[column] < 0;
                string cellText = text[column];
                bool skipCell = false;

                if (!spanned)
                {
                    // Spacing goes before each visible cell, which matches the count+1 gaps
                    // reserved in ObtainColumnsWidth.
                    rect.X += mCellSpace;
                    BeginCellLayoutEventArgs beginCellArgs = this.BeginCellLayout(canvas, row, column, rect, cellText);
                    if (beginCellArgs != null)
                    {
                        skipCell = beginCellArgs.Skip;
                    }
                    if (skipCell)
                    {
                        skippedCells++;
                    }
                }

                PdfStringLayoutResult res = results[column];
                if (!skipCell)
                {
                    bool ignoreColumnFormat = false;
                    if (args != null)
                    {
                        ignoreColumnFormat = args.IgnoreColumnFormat;
                    }
                    // Header rows drawn with the header style ignore per-column string formats.
                    if (isHeaderRow && useHeaderStyle)
                    {
                        ignoreColumnFormat = true;
                    }
                    res = this.DrawCell(res, rect, row, column, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                {
                    this.EndCellLayout(canvas, row, column, rect, cellText);
                }

                string remainder = res.Remainder;
                if (remainder != null && remainder != string.Empty)
                {
                    hasRemainder = true;
                }
                // The row's array is overwritten with each cell's remainder, so the same array can
                // become mText and continue on the next page.
                text[column] = remainder;

                if (!spanned)
                {
                    rect.X += rect.Width;
                }
            }
        }

        // When the hook skips every cell, the row takes no vertical space.
        if (skippedCells == count)
        {
            height = 0;
        }

        // With a remainder, row stays the same so that the next page re-enters this row from its
        // leftover text.
        if (hasRemainder)
        {
            mText = text;
        }
        else
        {
            mText = null;
            row = row + 1;
        }

        // Code only reaches this point with stop false, so only the end-row hook can stop here.
        stop = this.EndRowLayout(row, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by each span with -1. For example, [3,0,0,1,2,0] becomes
    /// [3,-1,-1,1,2,-1]. The index-- offsets the shared index++ so that scanning resumes right
    /// after the span. Incoming negative values throw.
    /// </summary>
    private void InitColumnsSpan()
    {
        if (mColSpanMap == null)
        {
            return;
        }

        int length = mColSpanMap.Length;
        int index = 0;

        while (index < length)
        {
            int span = mColSpanMap[index];

            if (span > 1)
            {
                int end = span + index;
                index++;
                while (index < end && index < length)
                {
                    mColSpanMap[index] = -1;
                    index++;
                }
                index--;
            }
            else if (span < 0)
            {
                throw new PdfTableException("");
            }

            index++;
        }
    }

    /// <summary>
    /// Null results mean the row was never measured and count as pending, so the row is retried on
    /// the next page.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
        {
            return true;
        }

        for (int nIndex = 0; nIndex < results.Length; ++nIndex)
        {
            PdfStringLayoutResult outText = results[nIndex];

            if (outText.Remainder != null && outText.Remainder != string.Empty)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Measures each cell's text in the column width less border and padding, with the height
    /// limited by the page. It fills results and returns the tallest cell height with padding and
    /// border added back.
    /// </summary>
    private float GetMinimalHeight(
        PdfLayoutParams param,
        int row,
        string[] text,
        RectangleF rect,
        out PdfStringLayoutResult[] results,
        PdfCellStyle cellStyle)
    {
        int count = text.Length;
        float height = 0.0f;

        if (mPage != null)
        {
            // Without a page the available height stays 0. With a page it is limited by both the
            // page bottom and the given rectangle.
            height = Math.Min(mPageSize.Height - rect.Y, rect.Height);
        }

        SizeF size = new SizeF(mColumnsWidth[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = this.Table.Style.CellPadding;
        bool overlap = (this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap);
        height = 0.0f;

        // The border is taken once per side pair for Overlap and twice otherwise. Padding is
        // always taken twice: 100 with border 1 and padding 3 gives 98, then 92.
        size.Height = PdfTableLayouter.ApplyPadding(size.Height, borderWidth, overlap);
        if (padding > 0)
        {
            size.Height = PdfTableLayouter.ApplyPadding(size.Height, padding, false);
        }

        results = new PdfStringLayoutResult[count];
        PdfColumnCollection cols = this.Table.Columns;

        for (int column = 0; column < count; ++column)
        {
            PdfStringLayoutResult res = null;

            // Covered columns get an empty result, so they add no height.
            if (mColSpanMap != null && mColSpanMap[column] < 0)
            {
                res = new PdfStringLayoutResult();
                res.m_actualSize = SizeF.Empty;
            }
            else
            {
                string cellText = text[column];
                size.Width = this.GetColumnsWidth(column);
                size.Width = PdfTableLayouter.ApplyPadding(size.Width, borderWidth, overlap);
                if (padding > 0)
                {
                    size.Width = PdfTableLayouter.ApplyPadding(size.Width, padding, false);
                }

                if (cellText == null)
                {
                    cellText = string.Empty;
                }

                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat format = cols[column].StringFormat;
                if (format == null)
                {
                    format = cellStyle.StringFormat;
                }

                res = layouter.Layout(cellText, cellStyle.Font, format, size);

                // moveRow means pushing the whole row to the next page instead of splitting it.
                // Without AllowCrossPages any overflow triggers it; with AllowCrossPages, only
                // overflow under the FitElement break does.
                bool moveRow = (param.Format != null) && (param.Format.Break == PdfLayoutBreakType.FitElement);
                string remainder = res.Remainder;
                if (!this.Table.AllowCrossPages)
                {
                    moveRow = !string.IsNullOrEmpty(remainder);
                }
                else
                {
                    moveRow &= !string.IsNullOrEmpty(remainder);
                }

                // A row is moved only once. On the following page mPreviousRow matches it, so the
                // row is split instead of being moved again indefinitely.
                if (moveRow && mPreviousRow != row)
                {
                    this.ResetResults(results, count, text);
                    mPreviousRow = row;
                    height = 0.0f;
                    break;
                }

                // With no height left on the page, the whole cell text becomes remainder.
                if (size.Height <= 0 && mPage != null)
                {
                    res = new PdfStringLayoutResult();
                    res.m_remainder = cellText;
                    res.m_actualSize = SizeF.Empty;
                }
                else
                {
                    SizeF actualSize = res.ActualSize;
                    height = Math.Max(actualSize.Height, height);
                }
            }

            results[column] = res;
        }

        // Subtracting a negative padding adds it back. Text 20 high with padding 3 and a
        // non-overlap border of 1 gives 20, then 26, then 28.
        if (height > 0)
        {
            if (mPage != null)
            {
                height = Math.Min(rect.Height, height);
            }

            if (padding > 0)
            {
                height = PdfTableLayouter.ApplyPadding(height, -padding, false);
            }

            height = PdfTableLayouter.ApplyPadding(height, -borderWidth, overlap);
        }

        return height;
    }

    /// <summary>
    /// Turns every cell's full text into remainder with zero size, so LayoutRow treats the row as
    /// pending and draws nothing.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] text)
    {
        for (int index = 0; index < count; index++)
        {
            PdfStringLayoutResult res = new PdfStringLayoutResult();
            res.m_remainder = text[index];
            res.m_actualSize = SizeF.Empty;
            results[index] = res;
        }
    }

    /// <summary>
    /// Widens a spanning cell by the following columns and the spacing between them. Widths
    /// [50,60,70] with spacing 2 and span 2 at column 0 give 112. It also marks the covered columns
    /// -1. A map of a different length is ignored.
    /// </summary>
    private float GetColumnsWidth(int index)
    {
        float width = mColumnsWidth[index];

        if (mColSpanMap == null)
        {
            return width;
        }

        if (mColSpanMap.Length != mColumnsWidth.Length)
        {
            return width;
        }

        int span = mColSpanMap[index];
        if (span <= 1)
        {
            return width;
        }

        int length = mColSpanMap.Length;
        int end = span + index;
        float padding = this.Table.Style.CellSpacing;
        int offset = index + 1;

        for (; offset < end && offset < length; offset++)
        {
            width += mColumnsWidth[offset] + padding;
            mColSpanMap[offset] = -1;
        }

        return width;
    }

    /// <summary>
    /// Subtracts the padding once or twice and clamps the result at 0. A negative padding grows the
    /// value instead.
    /// </summary>
    private static float ApplyPadding(float value, float padding, bool singleSide)
    {
        if (singleSide)
        {
            value -= padding;
        }
        else
        {
            value -= padding * 2;
        }

        if (value < 0)
        {
            value = 0;
        }

        return value;
    }

    /// <summary>
    /// Draws the cell background and border, then the measured text inside the border and padding.
    /// It returns the result so the caller can read the remainder.
    /// </summary>
    private PdfStringLayoutResult DrawCell(
        PdfStringLayoutResult res,
        RectangleF bounds,
        int row,
        int column,
        PdfCellStyle cellStyle,
        bool ignoreColumnFormat)
    {
        PdfCanvas canvas = (mPage != null) ? mPage.Canvas : mCanvas;
        PdfTableStyle tableStyle = this.Table.Style;
        bool bOverlap = (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap);
        float cellPadding = tableStyle.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush backgroundBrush = cellStyle.BackgroundBrush;

        // A covered column returns a fresh empty result without drawing.
        if (mColSpanMap != null && mColSpanMap[column] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // Without Overlap the cell is first shrunk by half a pen so the stroke stays inside the
        // cell. The second inset below reaches the text area.
        if (!bOverlap)
        {
            bounds = PdfTableLayouter.ModifyBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // Draw background and border
        if (backgroundBrush != null)
        {
            float transparency = this.GetBrushTransparency(backgroundBrush);
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(null, backgroundBrush, bounds);
            canvas.Restore();
        }

        if (borderPen != null)
        {
            float transparency = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(transparency);
            canvas.DrawRectangle(borderPen, null, bounds);
            canvas.Restore();
        }

        bounds = PdfTableLayouter.ModifyBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        // Background and border are drawn even for empty text.
        if (res.Empty)
        {
            return res;
        }

        PdfColumn col = this.Table.Columns[column];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : col.StringFormat;
        if (format == null)
        {
            format = cellStyle.StringFormat;
        }

        RectangleF layoutRect = bounds;
        // When the padded area has no width or height left, the box derived from the text's actual
        // size is used instead.
        RectangleF lineRect = canvas.CheckCorrectLayoutRectangle(res.ActualSize, layoutRect.X, layoutRect.Y, format);

        if (layoutRect.Width <= 0)
        {
            layoutRect.X = lineRect.X;
            layoutRect.Width = lineRect.Width;
        }

        if (layoutRect.Height <= 0)
        {
            layoutRect.Y = lineRect.Y;
            layoutRect.Height = lineRect.Height;
        }

        canvas.DrawStringLayoutResult(res, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, layoutRect, format);

        return res;
    }

    /// <summary>
    /// Header rows get the header style. Otherwise odd rows get the alternate style and even rows
    /// the default, so row 3 is alternate. A missing style falls back to the default and clears
    /// isHeaderStyle.
    /// </summary>
    private PdfCellStyle ObtainCellStyle(int row, bool isHeaderRow, out bool isHeaderStyle)
    {
        PdfCellStyle result = null;
        PdfTableStyle style = this.Table.Style;
        isHeaderStyle = false;

        if (isHeaderRow)
        {
            result = style.HeaderStyle;
            isHeaderStyle = true;
        }
        else if ((row & 1) > 0)
        {
            result = style.AlternateStyle;
        }
        else
        {
            result = style.DefaultStyle;
        }

        if (result == null)
        {
            result = style.DefaultStyle;
            isHeaderStyle = false;
        }

        return result;
    }

    /// <summary>
    /// Subtracts the spacing gaps and the border before the columns share the width. Width 500,
    /// spacing 2, 3 columns and an Inside pen of 1 leave 500 - 8 - 2 = 490.
    /// </summary>
    private float[] ObtainColumnsWidth(RectangleF bounds)
    {
        int count = mTo - mFrom + 1;
        PdfTableStyle tableStyle = this.Table.Style;
        PdfPen borderPen = tableStyle.BorderPen;
        float borderWidth = (borderPen != null) ? borderPen.Width : 0.0f;
        if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth *= 2;
        }

        float width = bounds.Width - (tableStyle.CellSpacing * (count + 1)) - borderWidth;
        float[] columnWidth = this.Table.Columns.GetActualWidths(width, mFrom, mTo);

        return columnWidth;
    }

    /// <summary>
    /// A pending remainder takes priority over reading a fresh row. The ref update of row stays
    /// inside this method.
    /// </summary>
    private string[] ObtainText(int row, PdfLayoutParams param)
    {
        string[] text = null;
        if (mText != null)
        {
            text = mText;
        }
        else
        {
            text = this.Table.GetRowText(ref row);
            text = this.ToArray(text);
        }

        return text;
    }

    /// <summary>
    /// Solid brushes use their alpha. Linear gradients use the first color's alpha, taking the
    /// blend's first color when both end colors are empty or fully transparent. Other brushes count
    /// as opaque.
    /// </summary>
    private float GetBrushTransparency(PdfBrush brush)
    {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float transparency = 1f;

        if (solidBrush != null)
        {
            transparency = solidBrush.Color.A / 255f;
        }
        else if (gradientBrush != null)
        {
            PdfRGBColor first = new PdfRGBColor(0, 0, 0);
            PdfRGBColor second = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;

            if (colors != null)
            {
                first = colors[0];
                second = colors[1];
            }

            if ((first.IsEmpty && second.IsEmpty) || (first.A == 0 && second.A == 0))
            {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                first = blend.Colors[0];
            }

            transparency = first.A / 255f;
        }

        return transparency;
    }

    /// <summary>
    /// Raises the begin-page event only when it is enabled. The handler may replace the bounds and
    /// start row, or cancel.
    /// </summary>
    private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;

        if (this.Element.RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            this.Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// Reports the last completed row. Without a remainder, EndRow already points past it, so rows
    /// 0..9 done gives EndRow 10 and a reported 9.
    /// </summary>
    private LightTableEndPageLayoutEventArgs EndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs args = null;

        if (this.Element.RaiseEndPageLayout)
        {
            PdfTableLayoutResult result = this.GetResult(state);
            int endRow = state.EndRow;
            if (mText == null)
            {
                endRow--;
            }
            args = new LightTableEndPageLayoutEventArgs(result, state.StartRow, endRow);
            this.Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Returns null when the event is off, which LayoutRow reads as "no cancel, skip or span".
    /// </summary>
    private BeginRowLayoutEventArgs BeginRowLayout(int row, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs args = null;

        if (this.Table.RaiseBeginRowLayout)
        {
            args = new BeginRowLayoutEventArgs(row, cellStyle);
            this.Table.OnBeginRowLayout(args);
        }
        return args;
    }

    /// <summary>
    /// The returned cancel becomes LayoutRow's stop.
    /// </summary>
    private bool EndRowLayout(int row, bool completed, RectangleF bounds)
    {
        bool cancel = false;

        if (this.Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(row, completed, bounds);
            this.Table.OnEndRowLayout(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    /// <summary>
    /// A null result means the cell is not skipped.
    /// </summary>
    private BeginCellLayoutEventArgs BeginCellLayout(PdfCanvas canvas, int row, int column, RectangleF bounds, string value)
    {
        BeginCellLayoutEventArgs args = null;

        if (this.Table.RaiseBeginCellLayout)
        {
            args = new BeginCellLayoutEventArgs(canvas, row, column, bounds, value);
            this.Table.OnBeginCellLayout(args);
        }
        return args;
    }

    private void EndCellLayout(PdfCanvas canvas, int row, int column, RectangleF bounds, string value)
    {
        if (this.Table.RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, row, column, bounds, value);
            this.Table.OnEndCellLayout(args);
        }
    }

    /// <summary>
    /// Per-page outcome: the page used, the start and end rows, the used bounds, and whether the
    /// table is finished.
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRow;
        public int EndRow;

        public LayoutState()
        {
        }
    }
}
