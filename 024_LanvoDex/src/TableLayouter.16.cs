/*
 * Lays out a PdfTable on a single canvas or across a chain of pages, one page and one row at a
 * time. LayoutInBounds stores the canvas and hands the bounds to Layout; LayoutTable then fixes
 * the column range, the bounds and the column widths, and calls LayoutOnPage repeatedly until the
 * rows run out, an event cancels, or the format allows only one page. LayoutOnPage draws any
 * header rows and then data rows through LayoutRow, which measures a row with MeasureRow and
 * paints each cell with DrawCell. Text that overflows a page is kept in m_rowRemainder and
 * continued on the next page, and page, row and cell events let handlers cancel, skip or restyle.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class TableLayouter : LayoutElementBase
{
    /// <summary>
    /// Casts the element passed to the base constructor; the "as" cast yields null if that element
    /// is not a PdfTable.
    /// </summary>
    public PdfTable Table
    {
        get
        {
            return GetElement() as PdfTable;
        }
    }

    internal TableLayouter(PdfTable table)
        : base(table)
    {

    }

    #region 排版
    /// <summary>
    /// A zero-size rectangle at the point has two effects later on: LayoutTable widens a zero width
    /// to the page width minus X, and LayoutOnPage extends a zero height to the page bottom when a
    /// page is present.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF rt = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, rt);
    }

    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        //验证
        if (canvas == null) { throw new ArgumentNullException(PdfNamedAction.DecryptString("5294.3686", 11)); }

        //排版
        PdfLayoutParams par = new PdfLayoutParams();
        par.Bounds = bounds;
        // The canvas must be stored before Layout runs, because LayoutTable falls back to
        // m_canvas.ClientSize when the parameters carry no page.
        m_canvas = canvas;
        Layout(par);
    }

    /// <summary>
    /// 排版
    /// </summary>
    /// <param name="param">参数</param>
    /// <returns>排版结果</returns>
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        //检查
        if (param == null) { throw new ArgumentNullException(PdfNamedAction.DecryptString("5789.3686", 15)); }
        // A plain text layout format is wrapped in a PdfTableLayoutFormat, and a null format stays
        // null, so the column indices below are only read from a real format.
        PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);

        #region 确定排版列的范围
        if (format != null)
        {
            m_startColumn = format.StartColumnIndex;
            m_endColumn = format.EndColumnIndex;
        }
        // An end column of 0 is read as "through the last column"; with 5 columns and no format,
        // m_endColumn becomes 4.
        if (m_endColumn == 0) m_endColumn = Table.Columns.Count - 1;
        if (m_endColumn < m_startColumn) { throw new PdfTableException(PdfNamedAction.DecryptString("5808.3686", 15)); }
        int columnCount = Table.Columns.Count;
        // Rejects a start index outside the columns and an end index past the last column before
        // any widths are computed.
        if (m_startColumn < 0 || m_startColumn >= columnCount || m_endColumn >= columnCount || m_endColumn - m_startColumn > columnCount)
        {
            throw new PdfTableException(PdfNamedAction.DecryptString("5865.3686", 15));
        }
        #endregion

        //初始状态
        m_measuredRow = -2;
        m_rowRemainder = null;
        m_lastRowResults = null;
        m_currentPage = param.Page;

        #region 得到排版属性
        // Page client size bounds the table vertically; without a page the canvas client size is
        // used instead.
        m_pageSize = ((m_currentPage != null) ? m_currentPage.GetClientSize() : m_canvas.ClientSize);
        m_currentBounds = param.Bounds;
        LayoutState state = null;
        if (format != null && param.Format.UsePaginateBounds)
        {
            m_currentBounds = GetPaginateBounds(param);
        }
        // A non-positive width fills the rest of the page: page width 595 and X 40 give 555; an X
        // beyond the page width throws.
        if (m_currentBounds.Width <= 0)
        {
            float width = m_pageSize.Width - m_currentBounds.X;
            if (width < 0) { throw new PdfTableException(PdfNamedAction.DecryptString("5926.3686", 15)); }
            m_currentBounds.Width = width;
        }
        //重新指定排版区
        param.Bounds = m_currentBounds;

        PdfTableStyle style = Table.Style;
        m_cellSpacing = style.CellSpacing;
        #endregion

        // When header rows come from the table rows, the first HeaderRowCount rows are header, so
        // data starts after them: HeaderRowCount 2 means data starts at row 2.
        int startRow = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
        // Column widths are computed once from the first page's bounds and reused on every later
        // page.
        m_columnWidths = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        #region 循环排版
        while (true)
        {
            // A begin-page handler may move the bounds and change the start row before the page is
            // laid out.
            bool cancel = RaiseBeginPageLayout(m_currentPage, ref m_currentBounds, ref startRow);
            if (!cancel)
            {
                state = LayoutOnPage(startRow, param, firstPage);
                //触发结束排版事件
                LightTableEndPageLayoutEventArgs args = RaiseEndPageLayout(state);
                cancel = (args != null) ? args.Cancel : false;
            }
            // When the layout is cancelled the short-circuit breaks out before state.Finished is
            // read.
            if (cancel || state.Finished)
                break;

            // Continues on the next page from state.RowIndex; if that row was split,
            // m_rowRemainder still holds its unfinished text, and GetRowData returns that text
            // first.
            m_currentPage = GetNextPage(m_currentPage);
            m_pageSize = ((m_currentPage != null) ? m_currentPage.GetClientSize() : m_canvas.ClientSize);
            firstPage = false;
            startRow = state.RowIndex;
            m_currentBounds = GetPaginateBounds(param);
            // A zero height makes LayoutOnPage fill to the page bottom, and Y is reset to 0 so the
            // continuation starts at the top of the page.
            if (m_currentBounds.Height == 0)
            {
                m_currentBounds.Y = 0;
            }
        }
        #endregion

        return GetLayoutResult(state);
    }

    /// <summary>
    /// 得到表格排版格式
    /// </summary>
    /// <param name="layout">对象</param>
    /// <returns>对象</returns>
    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout layout)
    {
        PdfTableLayoutFormat format = layout as PdfTableLayoutFormat;
        if (layout != null && format == null) format = new PdfTableLayoutFormat(layout);
        return format;
    }

    /// <summary>
    /// 获取排版结果
    /// </summary>
    /// <param name="state">排版的最后页的排版状态</param>
    /// <returns>排版结果</returns>
    private PdfTableLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfPageBase pb = state != null ? state.Page : m_currentPage;
        RectangleF bt = (state != null) ? state.Bounds : RectangleF.Empty;
        return new PdfTableLayoutResult(pb, bt, state.RowIndex, m_lastRowResults);
    }

    /// <summary>
    /// 在当前页排版
    /// </summary>
    /// <param name="startRow">开始行索引</param>
    /// <param name="param">参数</param>
    /// <param name="firstPage">是否为第一页</param>
    /// <returns>排版状态</returns>
    private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        // Builds one page of the table: it insets the area for the border and spacing, lays the
        // header rows then the data rows until data ends or the page fills, draws the outer border
        // and returns where it stopped.
        int row = startRow;
        //表格绘图区
        RectangleF bit = m_currentBounds;
        // A zero height on a real page means "to the bottom of the page"; on a bare canvas the
        // height stays 0.
        if (bit.Height == 0 && m_currentPage != null)
        {
            bit.Height = m_pageSize.Height - bit.Y;
        }
        // tableBounds keeps the outer rectangle before the insets; the returned bounds and the
        // border are derived from it.
        RectangleF tableBounds = bit;
        //表格样式
        PdfTableStyle niu = Table.Style;
        //指定边框画笔
        PdfPen sns = niu.BorderPen;
        if (sns != null)
            bit = GetInnerBounds(bit, sns, niu.BorderOverlapStyle);
        //递减绘制区域
        bit.Height -= m_cellSpacing;
        bit.Width -= m_cellSpacing;
        float rowHeight = 0;
        LayoutState sta = new LayoutState();
        bool nothingFits = false;

        #region 表头
        bool isHeader = niu.ShowHeader && (firstPage || niu.RepeatHeader);
        bool headerFromColumns = niu.HeaderSource != PdfHeaderSource.Rows;
        //表头行数
        int headerRowCount = niu.HeaderRowCount;
        // With row-based headers the header is the first HeaderRowCount rows, so the loop starts
        // at row 0 and switches to startRow afterwards; a count of 0 or less turns the header off.
        if (isHeader && !headerFromColumns)
        {
            if (headerRowCount <= 0) isHeader = false;
            else row = 0;
        }
        // A data row split on the previous page keeps its remainder here; it is cleared while the
        // header draws so header rows read fresh data, and restored when the data rows begin.
        string[] savedRemainder = m_rowRemainder;
        if (isHeader) m_rowRemainder = null;
        #endregion

        PdfCanvas g = m_currentPage != null ? m_currentPage.Canvas : m_canvas;

        while (true)
        {
            string[] rowData;
            // Column captions form a single header row, given the index -1.
            if (isHeader && headerFromColumns)
            {
                //表格列
                row = -1;
                rowData = Table.GetColumnCaptions();
                // A table without captions drops the header and restarts the loop on the data
                // rows.
                if (rowData == null)
                {
                    isHeader = false;
                    row = startRow;
                    m_rowRemainder = savedRemainder;
                    continue;
                }
                rowData = GetColumnRange(rowData);
            }
            else
            {
                rowData = GetRowData(row, param);
            }

            // Null row data means the table has no more rows, so the whole layout is finished.
            bool pageEnd = rowData == null;
            if (rowData == null)
            {
                sta.Finished = true;
            }
            else
            {
                bit.Y += m_cellSpacing;
                bit.Height -= m_cellSpacing;
                // LayoutRow advances row only when the row was drawn completely; a split or
                // deferred row keeps its index.
                bool rowBreak = LayoutRow(param, ref row, rowData, bit, out rowHeight, isHeader, out pageEnd);
                bit.Y += rowHeight;
                bit.Height -= rowHeight;
                pageEnd |= rowBreak;

                // A zero-height result on the first row of the page, or on a header row, means no
                // progress is possible; the page ends and the method throws below rather than
                // looping over new pages forever.
                nothingFits |= rowHeight <= 0f && (startRow == row || isHeader);
                pageEnd |= nothingFits;
            }
            if (pageEnd)
                break;

            // Data rows keep looping; only the header path checks below whether the header is
            // complete.
            if (!isHeader)
                continue;
            // The header ends after the single caption row, or once row reaches HeaderRowCount,
            // and layout continues with the saved data start and remainder.
            if (headerFromColumns || row >= headerRowCount)
            {
                isHeader = false;
                row = startRow;
                m_rowRemainder = savedRemainder;
            }
        }

        // Adds the bottom spacing after the last drawn row and room for the border line.
        if (rowHeight > 0f) bit.Y += m_cellSpacing;
        if (sns != null) bit.Y += sns.Width;

        sta.Page = m_currentPage;
        sta.StartRowIndex = startRow;
        sta.RowIndex = row;
        sta.Bounds = tableBounds;
        // The table height on this page runs from the top of tableBounds down to where the last
        // row ended.
        sta.Bounds.Height = bit.Y - tableBounds.Y;

        #region 标实表格边框区域
        RectangleF head = sta.Bounds;
        if (sns != null)
        {
            // With Overlap the bottom edge moves up by half a pen, then the rectangle is inset by
            // half a pen so the stroke centers on the edge.
            if (niu.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                head.Height -= sns.Width / 2f;
            head = GetInnerBounds(head, sns, PdfBorderOverlapStyle.Overlap);
        }
        #endregion

        //绘制边框
        if (sns != null && head.Bottom < m_pageSize.Height)
        {
            // The border is drawn only if its bottom lies above the page height, and the pen
            // color's alpha becomes the opacity: A = 128 gives about 0.50.
            PdfRGBColor rc = sns.Color;
            float opac = rc.A / 255F;
            g.Save();
            g.SetTransparency(opac);
            g.DrawRectangle(sns, head);
            g.Restore();
        }

        // No format, or a OnePage format, ends the layout after this page even if rows remain.
        bool isOnePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        sta.Finished |= isOnePage;
        // Throws when nothing fitted, or when header text overflowed the page, because the next
        // page would repeat the same failure.
        if (nothingFits || (m_rowRemainder != null && isHeader))
            throw new PdfTableException(PdfNamedAction.DecryptString("6487.3686", 4));
        return sta;
    }

    /// <summary>
    /// 处理范围
    /// </summary>
    /// <param name="values"></param>
    /// <returns></returns>
    private string[] GetColumnRange(string[] values)
    {
        // Copies the selected column slice: start 1 and end 3 give length 3 with items 1 to 3;
        // with both indices 0 the array is returned as it is.
        string[] vg = values;
        if (values != null && (m_startColumn != 0 || m_endColumn != 0))
        {
            int length = m_endColumn - m_startColumn + 1;
            vg = new string[length];
            Array.Copy(values, m_startColumn, vg, 0, length);
        }
        return vg;
    }

    /// <summary>
    /// 获取绘图区
    /// </summary>
    /// <param name="bounds">坐标区域</param>
    /// <param name="pen">参数</param>
    /// <param name="overlapStyle">参数</param>
    /// <returns>绘图区</returns>
    private static RectangleF GetInnerBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
    {
        // Without a pen the bounds are unchanged. Overlap insets by half the pen width on each
        // side, so pen 2 gives X + 1 and width - 2; Inside insets by the full width, giving X + 2
        // and width - 4. Any other style throws.
        if (pen == null)
            return bounds;
        float pens = pen.Width;
        if (overlapStyle == PdfBorderOverlapStyle.Overlap)
        {
            float wc = pens / 2f;
            bounds.X += wc;
            bounds.Y += wc;
            bounds.Width -= pens;
            bounds.Height -= pens;
        }
        else if (overlapStyle == PdfBorderOverlapStyle.Inside)
        {
            float wc = 2f * pens;
            bounds.X += pens;
            bounds.Y += pens;
            bounds.Width -= wc;
            bounds.Height -= wc;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.DecryptString("5279.3686", 1));
        }
        return bounds;
    }

    /// <summary>
    /// 表格行排版
    /// </summary>
    /// <param name="param">参数</param>
    /// <param name="row">当前行</param>
    /// <param name="rowData">行数据</param>
    /// <param name="rowBounds">绘图区</param>
    /// <param name="height">布局高度</param>
    /// <param name="isHeader">是否为表格头</param>
    /// <param name="cancel">是否取消</param>
    /// <returns>是否需要分页</returns>
    private bool LayoutRow(PdfLayoutParams param, ref int row, string[] rowData,
        RectangleF rowBounds, out float height, bool isHeader, out bool cancel)
    {
        #region 初始状态
        //表格列宽数量
        int vcnt = m_columnWidths.Length;
        // Returns true when the page must end, either because text remains or because the row does
        // not fit; height receives the used row height and cancel the event results. The cell loop
        // works on the page's canvas, or on m_canvas without a page.
        PdfStringLayoutResult[] mat = null;
        bool isHeaderStyle;
        PdfCellStyle cst = GetCellStyle(row, isHeader, out isHeaderStyle);
        // A begin-row handler may cancel, skip the row, supply a column span map, replace the
        // style or set a minimal height.
        BeginRowLayoutEventArgs layer = RaiseBeginRowLayout(row, cst);
        bool spa = false;
        // The span map is cleared for each row so one row's merged cells do not carry over to the
        // next.
        m_spanMap = null;
        height = 0;
        #endregion

        #region 触发开始行排版事件
        if (layer != null)
        {
            cancel = layer.Cancel;
            spa = layer.Skip;
            m_spanMap = layer.ColumnSpanMap;
            cst = layer.CellStyle;
            //更新布局行数据
            NormalizeSpanMap();
            // The minimal height from the event is a floor; a taller measured row raises it below.
            height = Math.Max(layer.MinimalHeight, height);
        }
        else
        {
            cancel = false;
        }
        #endregion

        if (!cancel)
        {
            float measured = MeasureRow(param, row, rowData, rowBounds, out mat, cst);
            // Only a positive measurement can beat the minimal height; 0 (deferred or no space)
            // overrides it so that the row is not drawn.
            if (measured > 0f)
                height = Math.Max(measured, height);
            else
                height = measured;
            m_lastRowResults = mat;
        }

        // Nothing is drawn. The page ends if any cell has leftover text (a null result array, from
        // a cancel before measuring, also counts) or if no room remains below rowBounds.Y.
        if (height <= 0f || cancel)
        {
            //底边位于页面之外
            bool px = HasRemainder(mat);
            px |= m_pageSize.Height - rowBounds.Y <= 0f;
            return px;
        }

        //指定布局高度
        rowBounds.Height = height;
        float bottom = rowBounds.Y + rowBounds.Height;
        // A row that would cross the page bottom is not drawn at all; returning true retries it on
        // the next page.
        if (bottom > m_pageSize.Height && m_currentPage != null)
            return true;

        bool hasRemainder = false;
        //绘图区
        RectangleF r = rowBounds;
        PdfCanvas g = m_currentPage != null ? m_currentPage.Canvas : m_canvas;
        int skippedCells = 0;

        // A skipped row draws nothing and takes no height, yet it has no remainder, so its index
        // still advances.
        if (spa)
        {
            height = 0f;
        }
        else
        {
            #region 表格列区域排版
            for (int col = 0; col < vcnt; col++)
            {
                r.Width = GetColumnWidth(col);
                // A cell covered by a previous span gets no spacing and no X advance; the spanning
                // cell's width from GetColumnWidth already includes it.
                bool spanned = m_spanMap != null && m_spanMap[col] < 0;
                string text = rowData[col];
                bool skc = false;
                if (!spanned)
                {
                    r.X += m_cellSpacing;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(g, row, col, r, text);
                    if (cellArgs != null) skc = cellArgs.Skip;
                    if (skc) skippedCells++;
                }

                PdfStringLayoutResult res = mat[col];
                if (!skc && !res.Empty)
                {
                    bool end = false;
                    if (layer != null) end = layer.IgnoreColumnFormat;
                    // Header rows that use the header style take the cell style's string format
                    // instead of the column's.
                    if (isHeader && isHeaderStyle) end = true;
                    ////单元格排版
                    res = DrawCell(res, r, row, col, cst, end);
                }

                if (!spanned)
                    RaiseEndCellLayout(g, row, col, r, text);

                string remainder = res.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;
                // The row data is overwritten in place with each cell's leftover text, so
                // m_rowRemainder can carry it to the next page.
                rowData[col] = remainder;

                //X坐标移动到下一列
                if (!spanned)
                    r.X += r.Width;
            }
            #endregion
        }

        // If every cell was skipped by handlers, the row takes no vertical space.
        if (skippedCells == vcnt)
            height = 0f;

        #region 重绘图区域到下一行
        // With leftover text the row index stays put and the remainder is kept; otherwise the next
        // call reads row + 1 from the table.
        if (hasRemainder)
        {
            m_rowRemainder = rowData;
        }
        else
        {
            //下一行
            m_rowRemainder = null;
            row = row + 1;
        }
        #endregion

        // The end-row event result replaces any earlier cancel value.
        cancel = RaiseEndRowLayout(row, !hasRemainder, rowBounds);
        return hasRemainder;
    }

    private void NormalizeSpanMap()
    {
        #region 合并跳过列
        if (m_spanMap != null)
        {
            // Marks the columns covered by each span as -1: [3,1,1,1] becomes [3,-1,-1,1]. A span
            // running past the last column is cut at the end, and a negative value supplied by the
            // handler throws.
            int ol = m_spanMap.Length;
            int proc = 0;
            while (proc < ol)
            {
                //跳过列数
                int spanCount = m_spanMap[proc];
                if (spanCount > 1)
                {
                    int endIdx = spanCount + proc;
                    proc++;
                    while (proc < endIdx && proc < ol)
                    {
                        m_spanMap[proc] = -1;
                        proc++;
                    }
                    proc--;
                }
                else if (spanCount < 0) { throw new PdfTableException(PdfNamedAction.DecryptString("5999.3686", 18)); }
                proc++;
            }
        }
        #endregion
    }

    /// <summary>
    /// 是否有剩余文本
    /// </summary>
    /// <param name="results">文本</param>
    /// <returns>排版状态</returns>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        // A missing result array counts as having leftover text.
        if (results == null) return true;
        foreach (PdfStringLayoutResult slt in results)
        {
            if (slt.Remainder != null && slt.Remainder != string.Empty)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 对文本对象数组进行排版并且匹配各列的高度
    /// </summary>
    /// <param name="param">参数</param>
    /// <param name="row">参数</param>
    /// <param name="rowData">参数</param>
    /// <param name="bounds">参数</param>
    /// <param name="results">排版的文本数据</param>
    /// <param name="cellStyle">参数</param>
    /// <returns>高度</returns>
    private float MeasureRow(PdfLayoutParams param, int row, string[] rowData, RectangleF bounds,
        out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        //列个数
        int count = rowData.Length;
        //表格行的最大高度
        float ht = 0;
        // On a page the usable height is the smaller of the rest of the page and the bounds
        // height; without a page it stays 0.
        if (m_currentPage != null)
            ht = Math.Min(m_pageSize.Height - bounds.Y, bounds.Height);

        SizeF s = new SizeF(m_columnWidths[0], ht);
        float brdr = cellStyle.BorderPen != null ? cellStyle.BorderPen.Width : 0f;
        float cp = Table.Style.CellPadding;
        bool dls = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        ht = 0;
        // Removes the border and padding from the available height: Inside style, border 1 and
        // padding 2 turn 100 into 98 and then 94.
        s.Height = Shrink(s.Height, brdr, dls);
        if (cp > 0) s.Height = Shrink(s.Height, cp, false);

        results = new PdfStringLayoutResult[count];
        PdfColumnCollection cls = Table.Columns;
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult res = null;
            if (m_spanMap != null && m_spanMap[i] < 0)
            {
                res = new PdfStringLayoutResult();
                res.m_actualSize = SizeF.Empty;
            }
            else
            {
                #region 单元格短语排版
                //数据
                string xt = rowData[i];
                s.Width = GetColumnWidth(i);
                s.Width = Shrink(s.Width, brdr, dls);
                if (cp > 0) s.Width = Shrink(s.Width, cp, false);

                // Null text becomes empty, while an empty string is replaced by the DecryptString
                // result before layout.
                if (xt == null)
                    xt = string.Empty;
                else if (xt.Equals(string.Empty))
                    xt = PdfNamedAction.DecryptString("6501.3686", 4);

                //创建短语排版对象
                PdfStringLayouter ppn = new PdfStringLayouter();
                //字符串格式
                PdfStringFormat sf = cls[i].StringFormat;
                // A column without its own string format falls back to the cell style's format.
                if (sf == null) sf = cellStyle.StringFormat;
                res = ppn.Layout(xt, cellStyle.Font, sf, s);

                // Decides whether the whole row moves to the next page: if the table may not cross
                // pages, any overflowing cell defers it; if it may, only a FitElement break with
                // overflow does.
                bool tcp = param.Format != null ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                string remainder = res.Remainder;
                if (!Table.AllowCrossPages)
                    tcp = !string.IsNullOrEmpty(remainder);
                else
                    tcp &= !string.IsNullOrEmpty(remainder);

                // A row is deferred at most once: m_measuredRow records it, so on the next page
                // the same row is laid out and split instead of being pushed on forever. The zero
                // height returned keeps LayoutRow from drawing it.
                if (tcp && m_measuredRow != row)
                {
                    ResetResults(results, count, rowData);
                    m_measuredRow = row;
                    return 0f;
                }

                // When the page has no vertical room left, the cell keeps its text with a zero
                // size so it can be carried over.
                if (s.Height > 0 || m_currentPage == null)
                {
                    ht = Math.Max(res.ActualSize.Height, ht);
                }
                else
                {
                    res = new PdfStringLayoutResult();
                    res.m_text = xt;
                    res.m_actualSize = SizeF.Empty;
                }
                #endregion
            }
            results[i] = res;
        }

        #region 布局高度调整
        // The tallest cell is clamped to the bounds height on a page, and then the padding and
        // border are added back: text 20, padding 2 and border 1 (Inside) give 24 and then 26.
        if (ht > 0)
        {
            if (m_currentPage != null) ht = Math.Min(bounds.Height, ht);
            if (cp > 0) ht = Shrink(ht, -cp, false);
            ht = Shrink(ht, -brdr, dls);
        }
        #endregion
        return ht;
    }

    private void ResetResults(PdfStringLayoutResult[] results, int count, string[] rowData)
    {
        // Each cell keeps its unchanged text with a zero size, so nothing of the deferred row is
        // lost or drawn.
        for (int i = 0; i < count; i++)
        {
            PdfStringLayoutResult res = new PdfStringLayoutResult();
            res.m_text = rowData[i];
            res.m_actualSize = SizeF.Empty;
            results[i] = res;
        }
    }

    /// <summary>
    /// 得到列宽（合并列宽）
    /// </summary>
    /// <param name="col"></param>
    /// <returns></returns>
    private float GetColumnWidth(int col)
    {
        // Merged width adds the covered columns plus the spacing between them: widths [100,80,60],
        // spacing 4 and a span of 2 at column 0 give 184, and column 1 is marked -1. Spans apply
        // only when the map length equals the width count.
        float width = m_columnWidths[col];
        if (m_spanMap != null && m_spanMap.Length == m_columnWidths.Length)
        {
            int span = m_spanMap[col];
            if (span > 1)
            {
                int length = m_spanMap.Length;
                int end = span + col;
                float spacing = Table.Style.CellSpacing;
                for (int i = col + 1; i < end && i < length; i++)
                {
                    width += m_columnWidths[i] + spacing;
                    m_spanMap[i] = -1;
                }
            }
        }
        return width;
    }

    private static float Shrink(float value, float amount, bool overlap)
    {
        // Overlap removes the amount once and other styles remove it from both sides; the result
        // never goes below 0, and a negative amount grows the value.
        if (overlap)
            value -= amount;
        else
            value -= amount * 2f;
        if (value < 0f)
            value = 0f;
        return value;
    }

    /// <summary>
    /// 单元格排版
    /// </summary>
    /// <param name="result">文本</param>
    /// <param name="bounds">绘图区</param>
    /// <param name="row">行</param>
    /// <param name="col">列</param>
    /// <param name="cellStyle">样式</param>
    /// <param name="ignoreColumnFormat">是否忽略列格式</param>
    /// <returns>结果</returns>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result,
        RectangleF bounds, int row, int col, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        #region 初始状态
        // Paints one cell: background, then border, then the text inside the border and padding;
        // it returns the layout result, whose remainder the caller carries over.
        PdfCanvas g = m_currentPage != null ? m_currentPage.Canvas : m_canvas;
        bool hpp = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float mf = Table.Style.CellPadding;
        PdfPen bdr = cellStyle.BorderPen;
        PdfBrush bcbs = cellStyle.BackgroundBrush;
        #endregion

        // A column covered by a span draws nothing and returns an empty result.
        if (m_spanMap != null && m_spanMap[col] == -1)
        {
            return new PdfStringLayoutResult();
        }

        // When borders do not overlap, the cell is first inset by half a pen so its stroke stays
        // inside the cell.
        if (!hpp)
            bounds = GetInnerBounds(bounds, bdr, PdfBorderOverlapStyle.Overlap);

        #region 绘制背景和边框
        if (bcbs != null)
        {
            float opac = GetOpacity(bcbs);
            g.Save();
            g.SetTransparency(opac);
            // The background is painted before the border so the border stays visible on top.
            g.DrawRectangle((PdfPen)null, bcbs, bounds);
            g.Restore();
        }
        if (bdr != null)
        {
            PdfRGBColor rc = bdr.Color;
            float opac = rc.A / 255F;
            g.Save();
            g.SetTransparency(opac);
            g.DrawRectangle(bdr, (PdfBrush)null, bounds);
            g.Restore();
        }
        #endregion

        // The text area is inset by half the border pen and then by the padding on every side.
        bounds = GetInnerBounds(bounds, bdr, PdfBorderOverlapStyle.Overlap);
        if (mf > 0)
        {
            bounds.X += mf;
            bounds.Y += mf;
            bounds.Width -= mf * 2f;
            bounds.Height -= mf * 2f;
        }

        // An empty cell still gets its background and border, but no text.
        if (result.Empty)
        {
            return result;
        }

        #region 指定字符格式
        PdfColumn colf = Table.Columns[col];
        PdfStringFormat sf = ignoreColumnFormat ? cellStyle.StringFormat : colf.StringFormat;
        if (sf == null) sf = cellStyle.StringFormat;
        #endregion

        #region 变更坐标点
        RectangleF zsy = bounds;
        // A non-positive width or height is replaced by the text bounds that GetTextBounds
        // computes from the measured size and format.
        RectangleF ctr = g.GetTextBounds(result.ActualSize, zsy.X, zsy.Y, sf);
        if (zsy.Width <= 0)
        {
            zsy.X = ctr.X;
            zsy.Width = ctr.Width;
        }
        if (zsy.Height <= 0)
        {
            zsy.Y = ctr.Y;
            zsy.Height = ctr.Height;
        }
        #endregion

        g.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, zsy, sf);
        return result;
    }

    /// <summary>
    /// 获取单元格样式
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="isHeader">是否为表格头</param>
    /// <param name="isHeaderStyle">是否使用表格头样式</param>
    /// <returns>样式</returns>
    private PdfCellStyle GetCellStyle(int row, bool isHeader, out bool isHeaderStyle)
    {
        // Header rows use HeaderStyle; data rows with odd indices use AlternateStyle (row 3 takes
        // it) and even ones DefaultStyle. Any missing style falls back to DefaultStyle, and then
        // isHeaderStyle is false.
        PdfCellStyle st = null;
        PdfTableStyle tt = Table.Style;
        isHeaderStyle = false;
        if (isHeader)
        {
            st = tt.HeaderStyle;
            isHeaderStyle = true;
        }
        else
        {
            st = (row & 1) > 0 ? tt.AlternateStyle : tt.DefaultStyle;
        }
        if (st == null)
        {
            st = tt.DefaultStyle;
            isHeaderStyle = false;
        }
        return st;
    }

    /// <summary>
    /// 得到列宽
    /// </summary>
    /// <param name="bounds"></param>
    /// <returns></returns>
    private float[] GetColumnWidths(RectangleF bounds)
    {
        // Width for the columns is the bounds width less one spacing per gap and both edges, less
        // the border (doubled for Inside): 500 wide, 3 columns, spacing 5 and border 1 give 500 -
        // 20 - 2 = 478.
        int c = m_endColumn - m_startColumn + 1;//指定数量
        PdfTableStyle ts = Table.Style;
        PdfPen bp = ts.BorderPen;
        float brdr = bp != null ? bp.Width : 0;
        if (ts.BorderOverlapStyle == PdfBorderOverlapStyle.Inside) brdr *= 2;
        float w = bounds.Width - ts.CellSpacing * (c + 1) - brdr;
        float[] sw = Table.Columns.GetWidths(w, m_startColumn, m_endColumn);
        return sw;
    }

    /// <summary>
    /// 得到字符串数组
    /// </summary>
    /// <param name="row">行</param>
    /// <param name="param">参数</param>
    /// <returns>数组</returns>
    private string[] GetRowData(int row, PdfLayoutParams param)
    {
        string[] res;
        // A remainder left by a split row is returned before new table data; a change Table.GetRow
        // makes through ref only affects this local copy of row.
        if (m_rowRemainder != null)
        {
            res = m_rowRemainder;
        }
        else
        {
            string[] pug = Table.GetRow(ref row);
            res = GetColumnRange(pug);
        }
        return res;
    }

    /// <summary>
    /// 获取画刷透明度
    /// </summary>
    /// <param name="brush">画刷</param>
    /// <returns>透明度</returns>
    private float GetOpacity(PdfBrush brush)
    {
        // A solid brush uses its color's alpha. A linear gradient uses its first color, or the
        // first interpolation color when both end colors are empty or fully transparent. Other
        // brushes are fully opaque.
        PdfSolidBrush sb = brush as PdfSolidBrush;
        PdfLinearGradientBrush lb = brush as PdfLinearGradientBrush;
        float op = 1F;
        if (sb != null)
        {
            PdfRGBColor rc = sb.Color;
            op = rc.A / 255F;
        }
        else if (lb != null)
        {
            PdfRGBColor c = new PdfRGBColor(0, 0, 0);
            PdfRGBColor c_ = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] rc = lb.LinearColors;
            if (rc != null)
            {
                c = rc[0];
                c_ = rc[1];
            }
            if ((c.IsEmpty && c_.IsEmpty) || (c.A == 0 && c_.A == 0))
            {
                PdfColorBlend b = lb.InterpolationColors;
                c = b.Colors[0];
            }
            op = c.A / 255F;
        }
        return op;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        // Without a handler the bounds and start row stay as passed; with one, the handler's
        // values replace them.
        bool cancel = false;
        if (GetElement().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs e = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
            GetElement().OnPageLayoutEvent(e);
            cancel = e.Cancel;
            bounds = e.Bounds;
            startRow = e.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LightTableEndPageLayoutEventArgs e = null;
        if (GetElement().RaiseEndPageLayout)
        {
            // The last row reported as done is the row before RowIndex, unless a remainder exists,
            // in which case RowIndex is the partly drawn row itself: RowIndex 10 with no remainder
            // reports 9.
            PdfTableLayoutResult result = GetLayoutResult(state);
            int endRow = state.RowIndex;
            if (m_rowRemainder == null) endRow--;
            e = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, endRow);
            GetElement().OnPageLayoutEvent(e);
        }
        return e;
    }

    /// <summary>
    /// 得到表格行排版布局开始事件参数
    /// </summary>
    /// <param name="row">当前表格行</param>
    /// <param name="cellStyle">样式</param>
    /// <returns>参数</returns>
    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int row, PdfCellStyle cellStyle)
    {
        BeginRowLayoutEventArgs e = null;
        // Event arguments are created only when the table has row event raising turned on;
        // otherwise null is returned and LayoutRow applies no changes.
        if (Table.RaiseBeginRowLayout)
        {
            e = new BeginRowLayoutEventArgs(row, cellStyle);
            Table.OnLayoutEvent(e);
        }
        return e;
    }

    /// <summary>
    /// 触发表格行排版布局完成事件
    /// </summary>
    /// <param name="row">参数</param>
    /// <param name="completed">参数</param>
    /// <param name="bounds">参数</param>
    /// <returns>是否取消</returns>
    private bool RaiseEndRowLayout(int row, bool completed, RectangleF bounds)
    {
        bool can = false;
        // Returns the handler's cancel flag, or false when end-row events are off.
        if (Table.RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs e = new EndRowLayoutEventArgs(row, completed, bounds);
            Table.OnLayoutEvent(e);
            can = e.Cancel;
        }
        return can;
    }

    /// <summary>
    /// 开始单元格排版
    /// </summary>
    /// <param name="canvas">绘图画布</param>
    /// <param name="row">参数</param>
    /// <param name="col">参数</param>
    /// <param name="bounds">绘图区</param>
    /// <param name="text">文本</param>
    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int row, int col, RectangleF bounds, string text)
    {
        BeginCellLayoutEventArgs e = null;
        // Returns null when begin-cell events are off, so the cell is never skipped.
        if (Table.RaiseBeginCellLayout)
        {
            e = new BeginCellLayoutEventArgs(canvas, row, col, bounds, text);
            Table.OnLayoutEvent(e);
        }
        return e;
    }

    private void RaiseEndCellLayout(PdfCanvas canvas, int row, int col, RectangleF bounds, string text)
    {
        if (Table.RaiseEndCellLayout)
        {
            //表格数据单元格排版完成
            EndCellLayoutEventArgs e = new EndCellLayoutEventArgs(canvas, row, col, bounds, text);
            Table.OnLayoutEvent(e);
        }
    }
    #endregion

    /// <summary>
    /// Records where one page's layout ended: the page, the table rectangle drawn on it, whether
    /// all rows are done, the first row index of the page, and the row to continue from (a split
    /// row keeps its own index).
    /// </summary>
    private class LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool Finished;
        public int StartRowIndex;
        public int RowIndex;

        public LayoutState()
        {
        }
    }
}
