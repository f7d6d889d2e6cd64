/*
 * Lays a PdfTable out onto one or more pages, or onto a bare canvas, and draws the table border,
 * cell backgrounds, cell borders and text. Layout checks the column range and computes the column
 * widths once. It then loops page by page: it raises the begin-page event, fills the current page
 * through LayoutRows, raises the end-page event, and stops when rows run out, a handler cancels,
 * or the format allows one page only. LayoutRows lays header rows and then data rows through
 * LayoutRow, which measures a row with MeasureRow and draws each cell with LayoutCell. Text that
 * does not fit is kept in jlr so the same row continues on the next page, and jma stops a row from
 * being pushed to a new page more than once.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

namespace LanvoDex.Tables
{
    internal class TableLayouter : LayouterBase
    {
        /// <summary>
        /// 用于表格布局的表格。
        /// </summary>
        public PdfTable Table
        {
            // Casts whatever jln() returns; the result is null when that object is not a PdfTable,
            // and every later use of Table assumes it is one.
            get { return jln() as PdfTable; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        internal TableLayouter(PdfTable LayoutTable)
            : base(LayoutTable)
        {
        }

        /// <summary>
        /// 在某一位置上绘制表格
        /// </summary>
        /// <param name="canvas">绘图板</param>
        /// <param name="location">绘制的位置</param>
        public void LayoutAtPoint(PdfCanvas canvas, PointF location)
        {
            // An empty size means both dimensions are filled later. Layout widens a zero width to
            // the container's right edge, and LayoutRows extends a zero height to the page bottom
            // when a page is present.
            RectangleF boundsF = new RectangleF(location, SizeF.Empty);
            this.LayoutInBounds(canvas, boundsF);
        }

        /// <summary>
        /// 在某一区域绘制表格。
        /// </summary>
        /// <param name="canvas">画布。</param>
        /// <param name="bounds">区域。</param>
        public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
        {
            // The canvas is required because it becomes jlw, which is the drawing target whenever
            // the layout params carry no page.
            if (canvas == null)
                throw new ArgumentNullException("canvas");
            PdfLayoutParams param = new PdfLayoutParams();
            param.Bounds = bounds;
            // Must be set before jlq(param) runs, since the layout methods fall back to jlw
            // whenever jlu is null.
            this.jlw = canvas;//画布赋值
            this.jlq(param);
        }

        /// <summary>
        /// 布局表格，返回表格布局结果。
        /// </summary>
        /// <param name="param">布局参数。</param>
        /// <returns>表格布局结果。</returns>
        protected override PdfLayoutResult Layout(PdfLayoutParams param)
        {
            // Layout stores its working state in fields (jlu, jlv, jlx, jlt, jlr and others), so
            // each call resets them before any row is laid.
            if (param == null)
                throw new ArgumentNullException("param");

            //获取表格布局格式(分页区域，是否分页,继续布局时开始行索引）
            PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);

            if (format != null)
            {
                // Without a format, jmb and jmc keep the values they already hold; the checks
                // below then normalize and validate them.
                jmb = format.StartColumnIndex;//继续布局起始列索引
                jmc = format.EndColumnIndex;//继续布局终止列索引
            }

            #region Valid column index

            // An end index of zero is read as "through the last column". For example, with 5
            // columns and jmc 0, jmc becomes 4.
            if (jmc == 0)
                jmc = Table.Columns.Count - 1;//如果终止列索引为0，其赋值为最后一列
            if (jmc < jmb)
                throw new PdfTableException("The column index range is invalid.");//抛出异常
            int col_count = Table.Columns.Count;//获取表格列数
            // Both ends must be real column indexes: with 5 columns, a start of 5 or an end of 5
            // throws.
            if (jmb < 0 || jmb >= col_count || jmc >= col_count)//起始列索引必须在范围内，小于终止列索引
                throw new PdfTableException("The column index range is invalid.");
            if (jmc - jmb > col_count)
                throw new PdfTableException("The column index range is invalid.");
            #endregion

            //参数和字段赋值
            jma = -2;//分页行为
            // Clears pending remainder texts and the last measured cell results, so nothing
            // carries over from an earlier call.
            jlr = null;
            jls = null;
            jlu = param.Page;//当前页面赋值

            //1当前容器
            jlv = jlu != null ? jlu.GetClientSize() : jlw.ClientSize;

            //2获取布局区域参数的区域
            jlx = param.Bounds;
            PdfTableLayoutResult result = null;
            RowLayoutState result0 = null;

            //3如果布局格式选用了分页
            if (format != null && param.Format.UsePaginateBounds)
            {
                // With paginate bounds the area from the params is replaced by the one jln(param)
                // returns.
                jlx = jln(param);
            }
            //如果区域宽小于0
            if (jlx.Width <= 0)
            {
                //如果分页区域宽右少于开始坐标直接报错
                float w = jlv.Width - jlx.X;
                if (w < 0)
                    throw new PdfTableException("The region width is insufficient.");
                //  否则获得这宽度的值
                jlx.Width = w;
            }

            // The corrected bounds are written back so that ComputeColumnWidths and the later
            // jln(param) calls see the final width.
            param.Bounds = jlx;

            //表格样式
            PdfTableStyle style = Table.Style;
            //Cell Spacing
            jly = style.CellSpacing;

            //如果表头来自行，数据从表头行之后开始
            int start_row = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
            // Column widths are computed once from the first page's width and reused on every
            // later page.
            jlt = this.ComputeColumnWidths(param.Bounds);
            //第一页格式化表头
            bool fmt_hdr = true;

            while (true)
            {
                // A handler may move the area or change the start row, and both are passed by ref
                // so its changes apply to this page.
                bool cancel = this.RaiseBeginPageLayout(jlu, ref jlx, ref start_row);
                if (!cancel)
                {
                    result0 = this.LayoutRows(start_row, param, fmt_hdr);
                    LightTableEndPageLayoutEventArgs result_arg = this.RaiseEndPageLayout(result0);
                    cancel = result_arg != null ? result_arg.Cancel : false;
                }

                // When cancel is true, result0 may still be null from the first pass; the
                // short-circuit avoids reading Finished on it, and ToLayoutResult accepts null.
                if (cancel || result0.Finished)
                {
                    result = ToLayoutResult(result0);
                    break;
                }

                //下一页
                jlu = jlq(jlu);
                // The container size is refreshed for the new page; with no page the canvas size
                // from jlw is used again.
                jlv = jlu != null ? jlu.GetClientSize() : jlw.ClientSize;
                // Headers on later pages depend only on RepeatHeader, which LayoutRows checks when
                // this flag is false.
                fmt_hdr = false;
                // EndRowIndex is the first row not finished, so a row cut by the page bottom
                // resumes here, with its leftover text taken from jlr.
                start_row = result0.EndRowIndex;
                jlx = jln(param);
                // A zero-height area on a continued page is placed at the top, and LayoutRows then
                // extends it to the page bottom.
                if (jlx.Height == 0)
                    jlx.Y = 0;
            }

            return result;
        }

        /// <summary>
        /// 将布局格式转换为表格布局格式
        /// </summary>
        /// <param name="format">布局格式。</param>
        /// <returns>表格布局格式。</returns>
        private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
        {
            // No format yields null, and Layout then skips every format-driven setting.
            if (format == null)
                return null;
            // A plain text layout format is wrapped, so the column range and pagination settings
            // are read the same way for both kinds.
            return format as PdfTableLayoutFormat ?? new PdfTableLayoutFormat(format);
        }

        /// <summary>
        /// 转换布局结果。
        /// </summary>
        /// <param name="param">可通过参数获得的关于呈现结果的信息。</param>
        /// <returns>布局结果。</returns>
        private PdfTableLayoutResult ToLayoutResult(RowLayoutState param)
        {
            // A null state comes from a page cancelled before any row was laid. The result then
            // reports the current page, empty bounds and an end row of 0.
            var page = param == null ? jlu : param.Page;//如果param为空，则page赋值为当前页面，否则赋值为param值
            var bounds = param == null ? RectangleF.Empty : param.Bounds;//如果param为空，则bounds赋值为空，否则赋值为param值
            // jls holds the cell results of the last measured row.
            return new PdfTableLayoutResult(page, bounds, null != param ? param.EndRowIndex : 0, jls);
        }

        /// <summary>
        /// 在当前页面上布局行（包括表头行）。
        /// </summary>
        /// <param name="start_row">开始行索引。</param>
        /// <param name="param">布局参数。</param>
        /// <param name="first_page">是否为第一页。</param>
        /// <returns>本页的布局状态。</returns>
        private RowLayoutState LayoutRows(int start_row, PdfLayoutParams param, bool first_page)
        {
            // row advances as rows complete, and its final value becomes EndRowIndex.
            int row = start_row;
            //返回此布局的边界
            RectangleF bounds = jlx;
            //如果布局高度为零
            if (bounds.Height == 0 && jlu != null)
            {
                // A zero height with a page present means "to the page bottom". For example, a
                // client height of 800 and a Y of 100 give 700.
                bounds.Height = jlv.Height - bounds.Y;
            }
            // The unshrunk area is kept so the reported bounds and the outer border start where
            // the caller asked.
            RectangleF start_bounds = bounds;
            PdfTableStyle table_style = Table.Style;

            PdfPen pen = table_style.BorderPen;

            if (pen != null)
            {
                // The table border is drawn inside the area, so rows are laid in the space left
                // after subtracting the pen width.
                bounds = AdjustBounds(bounds, pen, table_style.BorderOverlapStyle);
            }

            //单元格间距减少
            bounds.Height -= jly;
            bounds.Width -= jly;
            float offsety = 0;
            RowLayoutState result0 = new RowLayoutState();
            bool no_space = false;

            //是否布局表头
            bool fmt_hdr = table_style.ShowHeader && (first_page || table_style.RepeatHeader);

            //表头不是来自表格行
            bool header_from_source = table_style.HeaderSource != PdfHeaderSource.Rows;
            //表头行数量
            int headrows = table_style.HeaderRowCount;
            // A header taken from table rows starts at row 0. A header row count of zero or less
            // means there is no header to lay.
            if (fmt_hdr && !header_from_source)
            {
                if (headrows <= 0)
                    fmt_hdr = false;
                else
                    row = 0;
            }

            //保存待续的文本
            string[] saved_txts = jlr;
            if (fmt_hdr)
                jlr = null;

            PdfCanvas canvas = jlu != null ? jlu.Canvas : jlw;

            bool needbreak;
            while (true)
            {
                string[] txts = null;
                // A header not built from rows is one synthetic row with index -1. Its texts come
                // from Table.avis(), and a null there means there is no header, so data rows start
                // at once.
                if (fmt_hdr && header_from_source)
                {
                    row = -1;
                    txts = Table.avis();
                    if (txts == null)
                    {
                        fmt_hdr = false;
                        row = start_row;
                        jlr = saved_txts;
                        continue;
                    }
                    // The header texts are cut to the same column range as the data rows, so both
                    // line up with the widths in jlt.
                    txts = this.FilterColumns(txts);
                }
                else
                {
                    txts = this.GetRowTexts(row, param);
                }

                // A null row text means no rows remain, so the loop ends with the table finished.
                needbreak = txts == null;
                if (txts == null)
                {
                    //没有更多的行
                    result0.Finished = true;
                }
                else
                {
                    // Each row is preceded by one spacing gap, which is taken from the remaining
                    // height.
                    bounds.Y += jly;
                    bounds.Height -= jly;
                    bool has_remainder = this.LayoutRow(param, ref row, txts, bounds, out offsety, fmt_hdr, out needbreak);
                    bounds.Y += offsety;
                    bounds.Height -= offsety;
                    needbreak |= has_remainder;
                    // A row that takes no height while still at the page's first row, or while in
                    // the header, cannot fit even on an empty page. The flag stops the loop, and
                    // the method throws at the end instead of moving on to the next page with no
                    // progress.
                    no_space |= offsety <= 0 && (start_row == row || fmt_hdr);
                    needbreak |= no_space;
                }

                if (needbreak)
                    break;

                // A source header is one row, while a header from rows ends once row reaches
                // HeaderRowCount. Either way, data resumes at start_row with the saved remainder.
                if (fmt_hdr && (header_from_source || row >= headrows))
                {
                    //表头布局结束，开始布局数据行
                    fmt_hdr = false;
                    row = start_row;
                    jlr = saved_txts;
                }
            }

            // The trailing gap is added only when the last row took height, so an empty last pass
            // adds no space.
            if (offsety > 0)
                bounds.Y += jly;
            // Makes room for the bottom edge of the table border in the reported height.
            if (pen != null)
                bounds.Y += pen.Width;

            /* 设置布局结果*/
            result0.Page = this.jlu;
            result0.StartRowIndex = start_row;
            result0.EndRowIndex = row;
            result0.Bounds = start_bounds;
            // The reported height is the vertical space actually used on this page, not the height
            // available.
            result0.Bounds.Height = bounds.Y - start_bounds.Y;

            RectangleF clipbounds = result0.Bounds;
            if (pen != null)
            {
                if (table_style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
                {
                    // With Overlap the bottom edge would otherwise extend half a pen width past
                    // the last row, so the clip box is trimmed by that half.
                    clipbounds.Height -= pen.Width / 2.0f;
                }
                clipbounds = AdjustBounds(clipbounds, pen, PdfBorderOverlapStyle.Overlap);

                //绘制表格边框
                if (clipbounds.Bottom < jlv.Height)
                {
                    var border_color = pen.Color;
                    // The pen color's alpha sets the canvas transparency around the draw; Save and
                    // Restore keep it from leaking to later drawing. For example, an alpha of 128
                    // gives about 0.5.
                    var border_alpha = border_color.A / 255f;
                    canvas.Save();
                    canvas.SetTransparency(border_alpha);
                    canvas.DrawRectangle(pen, clipbounds);
                    canvas.Restore();
                }
            }

            var format = param.Format;
            // Without a format, or with a one-page layout, the page counts as final, so Layout's
            // loop stops after this page.
            result0.Finished |= format == null || format.Layout == PdfLayoutType.OnePage;

            // Pending remainder texts while fmt_hdr is still set mean a header row did not fit on
            // the page.
            if (no_space || (jlr != null && fmt_hdr))
                throw new PdfTableException("The row cannot be laid out in the available area.");

            return result0;
        }

        /// <summary>
        /// 转换文本。
        /// </summary>
        /// <param name="A_0">原文本。</param>
        /// <returns>文本。</returns>
        private string[] FilterColumns(string[] A_0)
        {
            if (A_0 != null)
            {
                // When both indexes are zero the full array is returned unchanged.
                if (jmb != 0 || jmc != 0)
                {
                    string[] result;
                    int num;
                    // The range is inclusive. For example, jmb 1 and jmc 3 copy 3 texts starting
                    // at index 1.
                    num = this.jmc - this.jmb + 1;
                    result = new string[num];
                    Array.Copy(A_0, this.jmb, result, 0, num);
                    return result;
                }
            }

            return A_0;
        }

        /// <summary>
        /// 按边框宽度缩小区域
        /// </summary>
        private static RectangleF AdjustBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlap)
        {
            if (pen == null)
                return bounds;

            var lwp = pen.Width;

            // Overlap centers the line on the edge, so it shrinks each side by half the pen width:
            // a pen of 2 moves X and Y by 1 and reduces the width and height by 2. Inside keeps
            // the whole line inside: X and Y move by 2, and the width and height lose 4.
            switch (overlap)
            {
                case PdfBorderOverlapStyle.Overlap:
                    var half_lwp = lwp / 2.0f;
                    bounds.X += half_lwp;
                    bounds.Y += half_lwp;
                    bounds.Width -= lwp;
                    bounds.Height -= lwp;
                    break;

                case PdfBorderOverlapStyle.Inside:
                    bounds.X += lwp;
                    bounds.Y += lwp;
                    bounds.Width -= lwp * 2.0f;
                    bounds.Height -= lwp * 2.0f;
                    break;

                default:
                    throw new ArgumentException("Unknown border overlap style.");
            }

            return bounds;
        }

        /// <summary>
        /// 继续进行表格布局，即继续布局行。
        /// </summary>
        /// <param name="param">布局参数。</param>
        /// <param name="row_index">开始行索引。</param>
        /// <param name="txts">行文本。</param>
        /// <param name="bounds">绘制区域。</param>
        /// <param name="clipheight">绘制区域高度。</param>
        /// <param name="fmt_hdr">是否为表头。</param>
        /// <param name="cancel">是否取消布局。</param>
        /// <returns>是否有剩余文本。</returns>
        private bool LayoutRow(PdfLayoutParams param, ref int row_index, string[] txts, RectangleF bounds, out float clipheight, bool fmt_hdr, out bool cancel)
        {
            // The column count comes from the width array, which already matches the filtered
            // column range.
            int num_col = this.jlt.Length;
            PdfStringLayoutResult[] str_lys_rows = null;
            bool is_header_style;
            PdfCellStyle style = this.GetCellStyle(row_index, fmt_hdr, out is_header_style);
            BeginRowLayoutEventArgs row_args = this.RaiseBeginRowLayout(row_index, style);
            bool skip_row = false;
            // The span map from the previous row is cleared, so spans apply only to the row whose
            // handler sets them.
            jlz = null;
            clipheight = 0;

            if (row_args != null)
            {
                cancel = row_args.Cancel;
                skip_row = row_args.Skip;
                jlz = row_args.ColumnSpanMap;
                style = row_args.CellStyle;
                // Expands the span map from the handler before measuring, so covered columns are
                // marked -1 and measured as empty.
                this.ValidateColumnSpans();
                // The handler's minimal height acts as a floor for the row height.
                clipheight = Math.Max(row_args.MinimalHeight, clipheight);
            }
            else
            {
                cancel = false;
            }

            if (!cancel)
            {
                float height = this.MeasureRow(param, row_index, txts, bounds, out str_lys_rows, style);
                if (height > 0)
                    clipheight = Math.Max(height, clipheight);
                else
                    clipheight = height;
                jls = str_lys_rows;
            }

            if (clipheight <= 0 || cancel)
            {
                // A null result set counts as a remainder, so a row cancelled before measuring is
                // treated as unfinished. Reaching the container bottom is also treated as
                // unfinished.
                bool result = this.HasRemainder(str_lys_rows);
                result |= jlv.Height - bounds.Y <= 0;
                return result;
            }

            bounds.Height = clipheight;
            float bottom = bounds.Y + bounds.Height;
            // On a page, a row that would cross the client bottom is not drawn here, and true
            // reports it as unfinished.
            if (bottom > jlv.Height && jlu != null)
                return true;

            bool has_remainder = false;
            RectangleF cell_bounds = bounds;
            PdfCanvas canvas = jlu != null ? jlu.Canvas : jlw;
            int skipped = 0;

            if (skip_row)
            {
                // A skipped row is not drawn and adds no height.
                clipheight = 0;
            }
            else
            {
                for (int i = 0; i < num_col; i++)
                {
                    //列跨距
                    cell_bounds.Width = this.CellWidth(i);
                    bool spanned = jlz != null && jlz[i] < 0;
                    string text = txts[i];
                    bool skip_cell = false;

                    // Covered columns get neither spacing nor cell events, and the X position does
                    // not move past them, because the spanning cell's width already includes them.
                    if (!spanned)
                    {
                        cell_bounds.X += jly;
                        BeginCellLayoutEventArgs cell_args = this.RaiseBeginCellLayout(canvas, row_index, i, cell_bounds, text);
                        if (cell_args != null)
                            skip_cell = cell_args.Skip;
                        if (skip_cell)
                            skipped++;
                    }

                    PdfStringLayoutResult lay_res = str_lys_rows[i];
                    if (!skip_cell)
                    {
                        // A header row drawn in header style always uses the cell style's format
                        // instead of the column's.
                        bool ignoreColumnFormat = row_args != null ? row_args.IgnoreColumnFormat : false;
                        if (fmt_hdr && is_header_style)
                            ignoreColumnFormat = true;
                        lay_res = this.LayoutCell(lay_res, cell_bounds, row_index, i, style, ignoreColumnFormat);
                    }

                    if (!spanned)
                        this.RaiseEndCellLayout(canvas, row_index, i, cell_bounds, text);

                    //设置剩余文本
                    string remainder = lay_res.Remainder;
                    if (remainder != null && remainder != string.Empty)
                        has_remainder = true;
                    // The cell text is replaced by its leftover text, so the same array becomes
                    // the row's texts on the next page.
                    txts[i] = remainder;

                    if (!spanned)
                        cell_bounds.X += cell_bounds.Width;
                }
            }

            // When every cell is skipped, the row takes no height.
            if (skipped == num_col)
                clipheight = 0;

            if (has_remainder)
            {
                // The unfinished row is kept and row_index is not advanced, so the next page
                // continues the same row from jlr.
                jlr = txts;
            }
            else
            {
                jlr = null;
                row_index = row_index + 1;
            }

            // The end-row handler's Cancel overwrites the earlier cancel value that goes back to
            // LayoutRows.
            cancel = this.RaiseEndRowLayout(row_index, !has_remainder, bounds);
            return has_remainder;
        }

        /// <summary>
        /// 校验列跨距，并标记被跨越的列。
        /// </summary>
        private void ValidateColumnSpans()
        {
            if (jlz == null)
                return;

            int count = jlz.Length;
            for (int i = 0; i < count; i++)
            {
                // A span over 1 marks the following span-1 columns as covered, and the map end
                // stops the marking early. For example, [2,1,3,1,1] becomes [2,-1,3,-1,-1].
                int span = jlz[i];
                if (span > 1)
                {
                    int end = span + i;
                    i++;
                    while (i < end && i < count)
                    {
                        jlz[i] = -1;
                        i++;
                    }
                    // Steps back one place because the for loop's increment would otherwise skip
                    // the column right after the span.
                    i--;
                }
                else if (span < 0)
                {
                    // Negative values are reserved for covered columns, so a map arriving with one
                    // is rejected.
                    throw new PdfTableException("The column span map is invalid.");
                }
            }
        }

        /// <summary>
        /// 判断布局结果中是否还有剩余文本。
        /// </summary>
        private bool HasRemainder(PdfStringLayoutResult[] results)
        {
            // Missing results count as a remainder, so the caller treats the row as unfinished.
            if (results == null)
                return true;

            foreach (PdfStringLayoutResult item in results)
            {
                if (item.Remainder != null && item.Remainder != string.Empty)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 测量行中各单元格的文本，返回行高。
        /// </summary>
        private float MeasureRow(PdfLayoutParams param, int row_index, string[] txts, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle style)
        {
            int count = txts.Length;
            float height = 0;
            // On a page the text box is limited to the space left on it, while without a page it
            // starts at zero height.
            if (jlu != null)
                height = Math.Min(jlv.Height - bounds.Y, bounds.Height);

            // The width here is a placeholder; each cell replaces it with its own width inside the
            // loop.
            SizeF size = new SizeF(jlt[0], height);
            float border_width = style.BorderPen != null ? style.BorderPen.Width : 0;
            float padding = Table.Style.CellPadding;
            bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            height = 0;
            // Border and padding are subtracted from the height available to the text, and the
            // matching amounts are added back to the measured height at the end.
            size.Height = AdjustForBorder(size.Height, border_width, overlap);
            if (padding > 0)
                size.Height = AdjustForBorder(size.Height, padding, false);

            results = new PdfStringLayoutResult[count];
            PdfColumnCollection columns = Table.Columns;
            for (int i = 0; i < count; i++)
            {
                PdfStringLayoutResult result = null;
                if (jlz != null && jlz[i] < 0)
                {
                    //被列跨距覆盖的单元格
                    result = new PdfStringLayoutResult();
                    result.ccc = SizeF.Empty;
                }
                else
                {
                    string text = txts[i];
                    size.Width = this.CellWidth(i);
                    size.Width = AdjustForBorder(size.Width, border_width, overlap);
                    if (padding > 0)
                        size.Width = AdjustForBorder(size.Width, padding, false);
                    if (text == null)
                        text = string.Empty;

                    PdfStringLayouter layouter = new PdfStringLayouter();
                    PdfStringFormat format = columns[i].StringFormat;
                    if (format == null)
                        format = style.StringFormat;
                    result = layouter.Layout(text, style.Font, format, size);

                    // Under FitElement, a cell that cannot hold all its text sends the whole row
                    // to the next page instead of splitting it. When the table disallows crossing
                    // pages, any remainder does so whatever the break type.
                    bool fit_element = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
                    string remainder = result.Remainder;
                    if (!Table.AllowCrossPages)
                        fit_element = !string.IsNullOrEmpty(remainder);
                    else
                        fit_element &= !string.IsNullOrEmpty(remainder);

                    // jma records the row already moved, so on the next page the same row is laid
                    // and split rather than moved again without end.
                    if (fit_element && jma != row_index)
                    {
                        //整行移到下一页
                        this.ResetRowResults(results, count, txts);
                        jma = row_index;
                        // A zero height tells LayoutRow not to draw the row on this page.
                        height = 0;
                        break;
                    }

                    // With no room left for text on a page, the cell keeps all its text and
                    // reports an empty size, so the whole cell continues on the next page.
                    if (size.Height <= 0 && jlu != null)
                    {
                        result = new PdfStringLayoutResult();
                        result.cby = text;
                        result.ccc = SizeF.Empty;
                    }
                    else
                    {
                        // The row height is the tallest cell's measured text height.
                        height = Math.Max(result.ActualSize.Height, height);
                    }
                }
                results[i] = result;
            }

            if (height > 0)
            {
                if (jlu != null)
                    height = Math.Min(bounds.Height, height);
                // Negative margins add the padding and border back. For example, a text height of
                // 30 with padding 2 and an Overlap border of 1 gives 30 + 4 + 1 = 35.
                if (padding > 0)
                    height = AdjustForBorder(height, -padding, false);
                height = AdjustForBorder(height, -border_width, overlap);
            }

            return height;
        }

        /// <summary>
        /// 转换行布局结果
        /// </summary>
        /// <param name="strs">行布局结果。</param>
        /// <param name="num">行数。</param>
        /// <param name="rems">剩余文本。</param>
        private void ResetRowResults(PdfStringLayoutResult[] strs, int num, string[] rems)
        {
            // Each cell result gets its full current text and an empty size, so the row measures
            // as empty and all of its text waits for the next page.
            for (int i = 0; i < num; i++)
            {
                var str = new PdfStringLayoutResult();
                str.cby = rems[i]; //剩余文本设为第i个
                str.ccc = SizeF.Empty;//大小为空
                strs[i] = str;
            }
        }

        /// <summary>
        /// 计算单元格宽度（含列跨距）。
        /// </summary>
        /// <param name="index">列索引。</param>
        /// <returns>宽度。</returns>
        private float CellWidth(int index)
        {
            var width = jlt[index];
            // Spans are used only when the map covers every laid column.
            if (jlz != null && jlz.Length == jlt.Length)
            {
                //跨距列数
                var colspan = jlz[index];
                if (colspan > 1)
                {
                    var count = jlz.Length;
                    var last = colspan + index;
                    var cell_spacing = Table.Style.CellSpacing;
                    var colspan_index = index + 1;

                    // Each covered column adds its width plus one spacing gap. For example, widths
                    // 100 and 80 with a spacing of 2 and a span of 2 give 182.
                    while (colspan_index < last && colspan_index < count)
                    {
                        width += jlt[colspan_index] + cell_spacing;
                        // Covered columns are marked here as well, so LayoutRow and LayoutCell
                        // skip them.
                        jlz[colspan_index] = -1;
                        colspan_index++;
                    }
                }
            }

            return width;
        }

        /// <summary>
        /// 校正边距
        /// </summary>
        private static float AdjustForBorder(float value, float margin, bool overlap)
        {
            // Overlap subtracts the margin once and otherwise twice, one per side, and results are
            // clamped at 0. For example, 20 with margin 3 gives 17 under Overlap and 14 otherwise;
            // a negative margin enlarges the value.
            if (overlap)
                value -= margin;
            else
                value -= margin * 2;

            if (value < 0)
                value = 0;

            return value;
        }

        /// <summary>
        /// 布局单元。
        /// </summary>
        /// <param name="str_lay">字符串布局结果。</param>
        /// <param name="bounds">绘制区域。</param>
        /// <param name="rowindex">行索引。</param>
        /// <param name="columnindex">列索引。</param>
        /// <param name="cell_style">单元格样式。</param>
        /// <param name="ignorePageBreakFormat">是否忽略列格式。</param>
        /// <returns>布局行。</returns>
        private PdfStringLayoutResult LayoutCell(PdfStringLayoutResult str_lay, RectangleF bounds,
                int rowindex, int columnindex, PdfCellStyle cell_style, bool ignorePageBreakFormat)
        {
            var canvas = this.jlu != null ? this.jlu.Canvas : this.jlw;
            var needamend = this.Table.Style.BorderOverlapStyle ==
                PdfBorderOverlapStyle.Overlap;
            var margin = this.Table.Style.CellPadding;
            var pen = cell_style.BorderPen;
            var brush = cell_style.BackgroundBrush;
            PdfStringFormat strf;

            if (jlz != null)
            {
                // A covered column returns an empty result, and its area is drawn by the spanning
                // cell.
                if (jlz[columnindex] == -1)
                {
                    /* 
                     * 跳过此单元格，其列跨度其他单元进行布局。
                     * 保留一个空的矩形来保持布局的一致性。
                     */
                    return new PdfStringLayoutResult();
                }
            }

            // With an Inside table style the cell box is first shrunk by half the pen width, so
            // the cell's background and border sit inside it.
            if (!needamend)
            {
                bounds = AdjustBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
            }

            /* 
             * 背景
             */
            if (brush != null)
            {
                // The brush's own alpha is applied as canvas transparency, and Save and Restore
                // confine it to this rectangle.
                float alpha = this.GetBrushAlpha(brush);
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle((PdfPen)null, brush, bounds);
                canvas.Restore();
            }

            /* 
             * 边框
             */
            if (pen != null)
            {
                var border_color = pen.Color;
                var border_alpha = border_color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(border_alpha);
                canvas.DrawRectangle(pen, (PdfBrush)null, bounds);
                canvas.Restore();
            }

            /* 
            * 调整边界的宽度边框
            */
            bounds = AdjustBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);//分页边界减去边框宽度

            /* 
             * 调整边界的边距
             */
            if (margin > 0)
            {
                bounds.X += margin;
                bounds.Y += margin;
                bounds.Width -= margin * 2;
                bounds.Height -= margin * 2;
            }

            // Empty results, such as covered columns or cells moved to the next page, get the
            // background and border but no text.
            if (str_lay.Empty)
                return str_lay;

            //找到该单元格格式
            var col = Table.Columns[columnindex];
            // The column's format is used unless the column format is ignored, and the cell
            // style's format fills in when the chosen one is null.
            strf = ignorePageBreakFormat ? cell_style.StringFormat : col.StringFormat;
            if (strf == null)
                strf = cell_style.StringFormat;

            //继续向单元格区域绘制
            RectangleF dst = bounds;
            RectangleF aligned = canvas.bvh(str_lay.ActualSize, dst.X, dst.Y, strf);

            // A non-positive destination size takes its position and size from the box computed
            // for the text's measured size.
            if (dst.Width <= 0)
            {
                dst.X = aligned.X;
                dst.Width = aligned.Width;
            }
            if (dst.Height <= 0)
            {
                dst.Y = aligned.Y;
                dst.Height = aligned.Height;
            }

            canvas.bvh(str_lay, cell_style.Font, cell_style.TextPen, cell_style.TextBrush, dst, strf);
            return str_lay;
        }

        /// <summary>
        /// 获取单元格样式。
        /// </summary>
        /// <param name="rowindex">行索引.</param>
        /// <param name="fmt_hdr">是否为表头。</param>
        /// <param name="ifhdr">是否使用表头样式。</param>
        /// <returns>单元格样式。</returns>
        private PdfCellStyle GetCellStyle(int rowindex, bool fmt_hdr, out bool ifhdr)
        {
            PdfCellStyle style = null;
            var table_style = Table.Style;
            ifhdr = false;
            if (fmt_hdr)
            {
                ifhdr = true;
                style = table_style.HeaderStyle;
            }
            else if ((rowindex & 0x1) > 0)
                style = table_style.AlternateStyle;
            else
                style = table_style.DefaultStyle;

            // A missing header or alternate style falls back to DefaultStyle, and header styling
            // is then reported as off.
            if (style == null)
            {
                // 默认为样式
                style = table_style.DefaultStyle;
                ifhdr = false;
            }

            return style;
        }

        /// <summary>
        /// 转换宽度。
        /// </summary>
        /// <param name="layoutarea">参考宽度</param>
        /// <returns>转换后的宽度。</returns>
        private float[] ComputeColumnWidths(RectangleF layoutarea)
        {
            float width;
            var column_count = jmc - jmb + 1;
            var style = Table.Style;
            var pen = style.BorderPen;
            var lwp = pen == null ? 0 : pen.Width;//边框线的宽度

            //指定内间距
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
                lwp *= 2.0f;

            // Spacing is removed once before each column and once after the last. For example, a
            // width of 500, a spacing of 2, 3 columns and an Inside pen of 1 leave 500 - 8 - 2 =
            // 490 to share among the columns.
            width = layoutarea.Width - style.CellSpacing * (column_count + 1) - lwp;//减去间距和线宽

            var relative_widths = Table.Columns.avju(width,
                    this.jmb, this.jmc);
            return relative_widths;
        }

        /// <summary>
        /// 转换文本。
        /// </summary>
        /// <param name="rowindex">行索引。</param>
        /// <param name="param">布局参数。</param>
        /// <returns>文本。</returns>
        private string[] GetRowTexts(int rowindex, PdfLayoutParams param)
        {
            string[] txts = null;
            // Pending remainder texts from an unfinished row take priority over fetching the next
            // row.
            if (jlr != null)
            {
                txts = this.jlr;
            }
            else
            {
                // The row index is passed by ref to Table.avir.
                txts = Table.avir(ref rowindex);
                txts = this.FilterColumns(txts);
            }
            return txts;
        }

        /// <summary>
        /// 计算画刷的透明度
        /// </summary>
        private float GetBrushAlpha(PdfBrush A_0)
        {
            var solid_brush = A_0 as PdfSolidBrush;
            var gradient_brush = A_0 as PdfLinearGradientBrush;
            var alpha = 1.0f;

            // A solid brush gives its color's alpha. For example, an alpha of 255 gives 1 and an
            // alpha of 128 gives about 0.5.
            if (null != solid_brush)
            {
                var color = solid_brush.Color;
                alpha = color.A / 255.0f;
                return alpha;
            }

            // Brushes that are neither solid nor linear gradients are treated as fully opaque.
            if (null == gradient_brush)
                return alpha;

            /* 
             * 根据渐变画笔中透明度，找出第一个非空颜色(即开始处包含颜色的条目)
             */
            PdfRGBColor color1 = new PdfRGBColor(0, 0, 0);
            PdfRGBColor color2 = new PdfRGBColor(0, 0, 0);

            var linear_cols = gradient_brush.LinearColors;
            if (null != linear_cols)
            {
                color1 = linear_cols[0];
                color2 = linear_cols[1];
            }

            // The first of the two linear colors with non-zero alpha decides the value; when
            // neither has one, the first interpolation color is used.
            if (!color1.IsEmpty || !color2.IsEmpty)
            {
                if (color1.A != 0)
                {
                    // 起始点的颜色为非空颜色
                    return color1.A / 255.0f;
                }
                if (color2.A != 0)
                {
                    // 终止点的颜色为非空颜色
                    return color2.A / 255.0f;
                }
            }

            var interp_cols = gradient_brush.InterpolationColors;
            color1 = interp_cols.Colors[0];
            alpha = color1.A / 255.0f;

            return alpha;
        }

        /// <summary>
        /// 触发BeginPageLayout事件，返回是否取消布局
        /// </summary>
        /// <param name="A_0">当前页面</param>
        /// <param name="A_1">布局的区域</param>
        /// <param name="A_2">布局的起始行索引</param>
        private bool RaiseBeginPageLayout(PdfPageBase A_0, ref RectangleF A_1, ref int A_2)
        {
            var result = false;
            // The loop body runs once, and break serves as an early exit.
            for (; ; )
            {
                /* 
                * 触发RasieBeginPageLayout事件
                */
                if (jln().RaiseBeginPageLayout)
                {
                    var e = new LightTableBeginPageLayoutEventArgs(A_1, A_0, A_2);
                    jln().bjr((BeginPageLayoutEventArgs)e);
                    result = e.Cancel;

                    // The handler's bounds and start row are copied back, so a handler can
                    // reposition or skip rows on this page.
                    A_1 = e.Bounds;
                    A_2 = e.StartRowIndex;
                }
                break;
            }

            return result;
        }

        /// <summary>
        /// 触发EndPageLayout事件，返回事件参数
        /// </summary>
        private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowLayoutState A_0)
        {
            LightTableEndPageLayoutEventArgs R_0 = null;

            for (; ; )
            {
                if (!jln().RaiseEndPageLayout)
                    break;

                var result = ToLayoutResult(A_0);
                var data_r = A_0.EndRowIndex;

                // With no pending remainder the last row finished completely, so the reported end
                // row is the last one laid. For example, an EndRowIndex of 5 is reported as 4,
                // while a split row is reported as its own index.
                if (jlr == null)
                    data_r--;

                R_0 = new LightTableEndPageLayoutEventArgs
                        (result, A_0.StartRowIndex, data_r);
                jln().bjr((EndPageLayoutEventArgs)R_0);
                break;
            }

            return R_0;
        }

        /// <summary>
        /// 触发BeginRowLayout事件
        /// </summary>
        /// <param name="rowindex">行索引</param>
        /// <param name="cell_style">单元格样式</param>
        /// <returns>事件参数</returns>
        private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowindex, PdfCellStyle cell_style)
        {
            var result = (BeginRowLayoutEventArgs)null;
            for (; ; )
            {
                // No event args are built when the table does not raise this event, and a null
                // return leaves the row's style and span map unchanged.
                if (!Table.RaiseBeginRowLayout)
                    break;
                var data_e = new BeginRowLayoutEventArgs(rowindex, cell_style);
                Table.avir(data_e);
                result = data_e;
                break;
            }

            return result;
        }

        /// <summary>
        /// 触发EndRowLayout事件
        /// </summary>
        /// <param name="rowindex">行索引</param>
        /// <param name="skipped">行是否布局完成</param>
        /// <param name="bounds">布局区域</param>
        /// <returns>是否取消</returns>
        private bool RaiseEndRowLayout(int rowindex, bool skipped, RectangleF bounds)
        {
            var result = false;
            for (; ; )
            {
                if (!Table.RaiseEndRowLayout)
                    break;
                // The second argument is true when the row finished with no leftover text.
                var data_e = new EndRowLayoutEventArgs(rowindex, skipped, bounds);
                Table.avir(data_e);
                // The handler's Cancel becomes LayoutRow's cancel output.
                result = data_e.Cancel;
                break;
            }

            return result;
        }

        /// <summary>
        /// 触发BeginCellLayout事件
        /// </summary>
        /// <param name="canvas">画布</param>
        /// <param name="rowindex">行索引</param>
        /// <param name="columnindex">列索引</param>
        /// <param name="bounds">布局区域</param>
        /// <param name="remainder">最后布局的剩余文本</param>
        /// <returns>事件参数</returns>
        private BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowindex, int columnindex, RectangleF bounds, string remainder)
        {
            var result = (BeginCellLayoutEventArgs)null;
            for (; ; )
            {
                if (!Table.RaiseBeginCellLayout)
                    break;

                // The text passed is the cell's current text, which on a continued page is the
                // leftover from the previous one.
                BeginCellLayoutEventArgs args =
                        new BeginCellLayoutEventArgs(canvas, rowindex, columnindex, bounds, remainder);

                Table.avir(args);
                result = args;
                break;
            }

            return result;
        }

        /// <summary>
        /// 调用EndCellLayout事件
        /// </summary>
        /// <param name="canvas">画布</param>
        /// <param name="rowindex">行索引</param>
        /// <param name="columnindex">列索引</param>
        /// <param name="bounds">布局区域</param>
        /// <param name="remainder">布局的剩余文本</param>
        private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowindex, int columnindex, RectangleF bounds, string remainder)
        {
            for (; ; )
            {
                if (!Table.RaiseEndCellLayout)
                    break;

                var args = new EndCellLayoutEventArgs(canvas, rowindex, columnindex, bounds, remainder);
                Table.avir(args);
                break;
            }
        }

        /// <summary>
        /// 一页中行布局的状态。
        /// </summary>
        private class RowLayoutState
        {
            /// <summary>
            /// One page's outcome: the page, the area used (its height being the space consumed),
            /// whether the table is done, and the first and end row indexes.
            /// </summary>
            public PdfPageBase Page;
            public RectangleF Bounds;
            public bool Finished;
            public int StartRowIndex;
            /// <summary>
            /// The first row not completed on this page, where the next page resumes.
            /// </summary>
            public int EndRowIndex;

            public RowLayoutState()
            {
            }
        }
    }
}
