/// <summary>
/// Lays out a table's rows as text cells across one or more pages, drawing backgrounds, borders and
/// text onto a page canvas or onto the canvas held in jql. Draw stores the canvas and hands layout
/// parameters to jqf. LayoutTable resolves the column range and bounds, computes column widths
/// once, and then calls LayoutOnPage once per page until the rows run out, an event cancels, or the
/// format allows a single page. LayoutOnPage draws header rows and then body rows through DrawRow,
/// which measures a row with MeasureRow and draws each cell with DrawCell. Text that does not fit a
/// cell is kept in jqg as a pending row, and GetRow returns it before reading the next row, so a
/// row can continue on the next page. The current page (jqj), its size (jqk), the bounds (jqm) and
/// the span map (jqo) are shared fields, refreshed per table, page or row.
/// </summary>
internal class TableLayouter : GridLayoutBase {
    /// <summary>
    /// Uses an `as` cast, so this is null when jqc() returns anything other than a PdfTable.
    /// </summary>
    public LanvoDex.Tables.PdfTable Table {
        get {
            return this.jqc() as LanvoDex.Tables.PdfTable;
        }
    }

    internal TableLayouter(LanvoDex.Tables.PdfTable table) : base(table) {
    }

    /// <summary>
    /// The empty size is passed on unchanged. LayoutTable later widens a zero width to the client
    /// width right of X, and LayoutOnPage fills a zero height from the page when there is one.
    /// </summary>
    public void DrawAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location) {
        System.Drawing.RectangleF bounds;

        bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        Draw(canvas, bounds);
    }

    public void Draw(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds) {
        LanvoDex.Graphics.PdfLayoutParams lparams;

        if (canvas == null) {
            throw new System.ArgumentNullException("canvas");
        }

        lparams = new LanvoDex.Graphics.PdfLayoutParams();
        lparams.Bounds = bounds;
        // The canvas must be stored before jqf runs, because the layout code falls back to jql
        // whenever no page is set.
        jql = canvas;
        jqf(lparams);
    }

    /// <summary>
    /// Validates the column range and prepares the shared state. It then lays out one page per loop
    /// pass until a page reports it is finished or an event cancels, and returns a result built
    /// from the last page's state.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutTable(LanvoDex.Graphics.PdfLayoutParams plparams) {
        if (plparams == null) {
            throw new System.ArgumentNullException("layoutParams");
        }

        LanvoDex.Tables.PdfTableLayoutFormat format = this.GetTableLayoutFormat(plparams.Format);

        // Without a table format, jqq and jqr keep whatever values they already held.
        if (format != null) {
            jqq = format.StartColumnIndex;
            jqr = format.EndColumnIndex;
        }

        // An end index of 0 is read as unset and becomes the last column. For example, on five
        // columns a range of 0..0 becomes 0..4.
        if (jqr == 0) {
            jqr = Table.Columns.Count - 1;
        }

        if (jqr < jqq) {
            throw new LanvoDex.Tables.PdfTableException("Invalid range");
        }

        int columnCount = Table.Columns.Count;

        // Rejects a start outside the columns or an end past the last column. Start 1 and end 3 on
        // five columns passes, and three columns are laid out.
        if (jqq < 0 || jqq >= columnCount || jqr >= columnCount || jqr - jqq > columnCount) {
            throw new LanvoDex.Tables.PdfTableException("Invalid range");
        }

        // -2 matches no row index (column headers use -1), so the one-time break in MeasureRow can
        // fire for any row on its first attempt.
        jqp = -2;
        // Clears the pending remainder row and the last cell results, so nothing carries over from
        // an earlier layout.
        jqg = null;
        jqh = null;
        jqj = plparams.Page;
        // Without a page, the canvas client size stands in for the page size.
        jqk = jqj != null ? jqj.GetClientSize() : jql.ClientSize;
        jqm = plparams.Bounds;

        TableLayouter.LayoutState lastPageInfo = null;

        // Paginate bounds replace the given bounds only when a table format was resolved and it
        // asks for them.
        if (format != null && plparams.Format.UsePaginateBounds) {
            jqm = this.jqc(plparams);
        }

        // A width of 0 or less is widened to the space right of X. For example, client width 600
        // and X 50 give 550. If X lies past the client width there is no room, and the method
        // throws.
        if (jqm.Width <= 0) {
            float xoffset = jqk.Width - jqm.X;

            if (xoffset < 0) {
                throw new LanvoDex.Tables.PdfTableException("No paginator-compatible bounds");
            }

            jqm.Width = xoffset;
        }

        // Writes the adjusted bounds back so that GetColumnWidths and LayoutOnPage see them.
        plparams.Bounds = jqm;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        jqn = style.CellSpacing;

        int rowIndex;

        // When headers come from rows, the body starts after them. For example, two header rows
        // make the first body row index 2.
        if (style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows) {
            rowIndex = style.HeaderRowCount;
        } else {
            rowIndex = 0;
        }

        // Column widths are computed once from the first bounds and reused on every later page.
        jqi = this.GetColumnWidths(plparams.Bounds);
        bool firstPage = true;

        while (true) {
            // A begin-page handler may move the bounds and change the starting row before the page
            // is laid out.
            bool cancel = this.OnBeginPageLayout(jqj, ref jqm, ref rowIndex);
            LanvoDex.Tables.LightTableEndPageLayoutEventArgs e = null;

            if (!cancel) {
                lastPageInfo = this.LayoutOnPage(rowIndex, plparams, firstPage);
                e = this.OnEndPageLayout(lastPageInfo);
                cancel = e != null ? e.Cancel : false;
            }

            // If the begin-page handler cancels, the page is not laid out and lastPageInfo keeps
            // the previous page's state.
            if (cancel || lastPageInfo.Finished) {
                break;
            }

            // The page returned by jqf becomes the current page. Its client size is read from it,
            // or from the canvas when it is null.
            jqj = jqf(jqj);
            jqk = jqj != null ? jqj.GetClientSize() : jql.ClientSize;
            firstPage = false;
            // The next page resumes at LastRowIndex. That is the row still pending when a
            // remainder was carried over, and otherwise the next unread row.
            rowIndex = lastPageInfo.LastRowIndex;
            jqm = this.jqc(plparams);

            // A zero height gets Y set to 0, so LayoutOnPage fills the full page height from the
            // top.
            if (jqm.Height == 0) {
                jqm.Y = 0;
            }
        }

        return this.GetLayoutResult(lastPageInfo);
    }

    /// <summary>
    /// Returns null for no format, the same object when it already is a table format, or a new
    /// table format wrapping the text layout.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutFormat GetTableLayoutFormat(LanvoDex.Graphics.PdfTextLayout format) {
        if (format == null)
            return null;
        if (format is LanvoDex.Tables.PdfTableLayoutFormat)
            return (LanvoDex.Tables.PdfTableLayoutFormat)format;

        return new LanvoDex.Tables.PdfTableLayoutFormat(format);
    }

    /// <summary>
    /// Uses the current page and empty bounds when there is no page state. Otherwise it reports
    /// that state's page and bounds, its last row, and the last cell results kept in jqh.
    /// </summary>
    private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(TableLayouter.LayoutState lastPageInfo) {
        LanvoDex.PdfPageBase page = (null == lastPageInfo) ? jqj : lastPageInfo.Page;
        System.Drawing.RectangleF bounds = (null == lastPageInfo) ? System.Drawing.RectangleF.Empty : lastPageInfo.Bounds;
        return new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, lastPageInfo.LastRowIndex, jqh);
    }

    /// <summary>
    /// Lays out any header rows that are due, then body rows from startRowIndex. It stops when the
    /// rows run out, a row overflows or does not fit, or an event cancels. It then draws the outer
    /// border and returns the row range and the bounds used.
    /// </summary>
    private TableLayouter.LayoutState LayoutOnPage(int startRowIndex, LanvoDex.Graphics.PdfLayoutParams param, bool firstPage) {
        int rowIndex = startRowIndex;
        System.Drawing.RectangleF pageBounds = jqm;

        // A zero height means "to the bottom of the page": page height 800 and Y 40 give 760.
        // Without a page the height stays 0.
        if (pageBounds.Height == 0.0f && jqj != null) {
            pageBounds.Height = jqk.Height - pageBounds.Y;
        }

        // lpb keeps the bounds before the border and spacing shrink them, and serves as the origin
        // of the bounds reported back.
        System.Drawing.RectangleF lpb = pageBounds;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen border = style.BorderPen;

        if (border != null) {
            pageBounds = ApplyBorder(pageBounds, border, style.BorderOverlapStyle);
        }

        // Reserves one cell spacing at the right and at the bottom. Each row also takes one
        // spacing above itself inside the loop.
        pageBounds.Height -= jqn;
        pageBounds.Width -= jqn;

        float rowHeight = 0f;
        TableLayouter.LayoutState lastPage = new TableLayouter.LayoutState();
        bool noSpace = false;
        bool renderHeader;

        // The header is drawn on the first page when shown. On later pages it is drawn only when
        // RepeatHeader is set.
        if (!style.ShowHeader) {
            renderHeader = false;
        } else if (firstPage) {
            renderHeader = true;
        } else {
            renderHeader = style.RepeatHeader;
        }

        bool headerFromColumns = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;

        // Row headers restart the index at 0 so the header rows are read as table rows. With no
        // header rows, the header is dropped.
        if (renderHeader && !headerFromColumns) {
            if (headerRowCount <= 0) {
                renderHeader = false;
            } else {
                rowIndex = 0;
            }
        }

        // The remainder row carried from the previous page is saved and hidden while the header
        // draws, so GetRow reads real header rows instead of it. It is restored once the header is
        // done.
        string[] pendingRow = jqg;

        if (renderHeader) {
            jqg = null;
        }

        LanvoDex.Graphics.PdfCanvas canvas = jqj != null ? jqj.Canvas : jql;

        while (true) {
            string[] line;

            // Column headers use row index -1 and a line from axys, cut to the selected columns. A
            // null line means there is no column header, so layout falls back to the body at
            // startRowIndex with the pending row restored.
            if (renderHeader && headerFromColumns) {
                rowIndex = -1;
                line = Table.axys();

                if (line == null) {
                    renderHeader = false;
                    rowIndex = startRowIndex;
                    jqg = pendingRow;
                    continue;
                }

                line = this.SelectColumns(line);
            } else {
                line = this.GetRow(rowIndex, param);
            }

            // A null line means there are no more rows, which marks the page finished.
            bool stop = line == null;

            if (line != null) {
                // Each row is preceded by one spacing, and the bounds then advance by the row's
                // drawn height.
                pageBounds.Y += jqn;
                pageBounds.Height -= jqn;
                bool rowIncomplete = this.DrawRow(param, ref rowIndex, line, pageBounds, out rowHeight, renderHeader, out stop);
                pageBounds.Y += rowHeight;
                pageBounds.Height -= rowHeight;
                stop |= rowIncomplete;
                // A zero-height row counts as "no space" only when it is the page's first body row
                // or a header row. A later row that does not fit just ends the page. Once set,
                // noSpace stays set and makes the method throw after the border is drawn.
                noSpace |= rowHeight <= 0 && (startRowIndex == rowIndex || renderHeader);
                stop |= noSpace;
            } else {
                lastPage.Finished = true;
            }

            if (stop) {
                break;
            }

            // The header ends after one pass for column headers, or once the index reaches the
            // header row count for row headers. The body then restarts at startRowIndex with the
            // saved pending row.
            if (renderHeader && (headerFromColumns || rowIndex >= headerRowCount)) {
                renderHeader = false;
                rowIndex = startRowIndex;
                jqg = pendingRow;
            }
        }

        // One spacing is added below the last drawn row, and then the border width, so the
        // measured height covers the closing border.
        if (rowHeight > 0) {
            pageBounds.Y += jqn;
        }

        if (border != null) {
            pageBounds.Y += border.Width;
        }

        // The reported height is how far the layout advanced from lpb's top. For example, lpb.Y 40
        // and a final Y of 300 give 260.
        lastPage.Page = jqj;
        lastPage.FirstRowIndex = startRowIndex;
        lastPage.LastRowIndex = rowIndex;
        lastPage.Bounds = lpb;
        lastPage.Bounds.Height = pageBounds.Y - lpb.Y;

        System.Drawing.RectangleF tableRect = lastPage.Bounds;

        // In Overlap style, half the pen width is taken off the height. The rectangle is then
        // inset by half the pen width on each side.
        if (border != null) {
            if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap) {
                tableRect.Height -= border.Width / 2f;
            }

            tableRect = ApplyBorder(tableRect, border, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }

        // The outer border is drawn only when its bottom lies above the page or canvas height. The
        // pen's alpha is scaled to 0..1 (alpha 255 gives 1), and the transparency is set inside
        // Save/Restore so it does not affect later drawing.
        if (border != null && tableRect.Bottom < jqk.Height) {
            LanvoDex.Graphics.PdfRGBColor color = border.Color;
            float opacity = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(opacity);
            canvas.DrawRectangle(border, tableRect);
            canvas.Restore();
        }

        // With no format, or a one-page layout type, the page is marked finished so that
        // LayoutTable stops after it.
        bool onePage = param.Format == null || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        lastPage.Finished |= onePage;

        // Throws when a row got no room, or when a header row left text that did not fit.
        if (noSpace || (jqg != null && renderHeader)) {
            throw new LanvoDex.Tables.PdfTableException("Not enough space to lay out the table.");
        }

        return lastPage;
    }

    /// <summary>
    /// Cuts a row to the columns jqq..jqr. For example, jqq 1 and jqr 3 copy three entries starting
    /// at index 1. When both are 0 the row is returned whole.
    /// </summary>
    private string[] SelectColumns(string[] str) {
        if (str == null)
            return null;

        if (jqr == 0 && jqq == 0)
            return str;

        int count = (jqr - jqq + 1);
        string[] res = new string[count];
        System.Array.Copy(str, jqq, res, 0, count);

        return res;
    }

    /// <summary>
    /// Overlap insets by half the pen width: a width of 2 moves X and Y by 1 and shrinks width and
    /// height by 2. Inside insets by the full width, moving by 2 and shrinking by 4. A null pen
    /// leaves the rectangle unchanged, and any other style throws.
    /// </summary>
    private static System.Drawing.RectangleF ApplyBorder(System.Drawing.RectangleF self, LanvoDex.Graphics.PdfPen borderPen, LanvoDex.PdfBorderOverlapStyle effect) {
        float borderWidth;

        if (borderPen == null) {
            return self;
        }

        borderWidth = borderPen.Width;

        switch (effect) {
            case LanvoDex.PdfBorderOverlapStyle.Overlap:
                float shiftX = borderWidth / 2;
                self.X += shiftX;
                self.Y += shiftX;
                self.Width -= borderWidth;
                self.Height -= borderWidth;
                break;

            case LanvoDex.PdfBorderOverlapStyle.Inside:
                float borderOffset = borderWidth * 2;
                self.X += borderWidth;
                self.Y += borderWidth;
                self.Width -= borderOffset;
                self.Height -= borderOffset;
                break;

            default:
                throw new System.ArgumentException("effect");
        }

        return self;
    }

    /// <summary>
    /// Measures and draws one row and returns true when any cell left text that did not fit.
    /// rowHeight is 0 when the row was skipped, did not fit, or had every cell skipped. rowIndex
    /// advances only when the row completed. The last out flag carries a cancel from the begin-row
    /// or end-row event.
    /// </summary>
    private bool DrawRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] line, System.Drawing.RectangleF pageBounds, out float rowHeight, bool isHeader, out bool ignorePageTables) {
        int columnCount = jqi.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] result = null;
        bool headerStyle;
        LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out headerStyle);

        LanvoDex.Tables.BeginRowLayoutEventArgs e = this.OnBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // The span map is reset for each row, so spans apply only to the row whose begin-row
        // handler set them.
        jqo = null;

        rowHeight = 0;
        if (e != null) {

            ignorePageTables = e.Cancel;
            skipRow = e.Skip;
            jqo = e.ColumnSpanMap;
            cellStyle = e.CellStyle;

            this.NormalizeColumnSpanMap();

            // A handler's minimal height sets a floor on the row height.
            rowHeight = System.Math.Max(e.MinimalHeight, rowHeight);
        } else {
            ignorePageTables = false;
        }

        // When a handler cancels, the row is not measured and the results stay null.
        if (!ignorePageTables) {
            float height = this.MeasureRow(param, rowIndex, line, pageBounds, out result, cellStyle);
            // A measured height of 0 or less overrides the minimal height, so a row that does not
            // fit still reports 0.
            rowHeight = height > 0 ? System.Math.Max(height, rowHeight) : height;
            jqh = result;
        }

        // Nothing is drawn for a row with no height, or one that was cancelled. It is reported
        // incomplete when the results are missing, any cell has leftover text, or no page height
        // is left below Y.
        if (rowHeight <= 0 || ignorePageTables) {
            bool incomplete = this.HasRemainder(result);
            incomplete |= jqk.Height - pageBounds.Y <= 0;
            return incomplete;
        }

        pageBounds.Height = rowHeight;
        float bottom = pageBounds.Y + pageBounds.Height;

        // A row ending below the page height is not drawn and is reported incomplete, so it moves
        // to the next page. This check applies only when a page is set.
        if (bottom > jqk.Height && jqj != null) {
            return true;
        }

        bool hasRemainder = false;
        System.Drawing.RectangleF cellBounds = pageBounds;
        LanvoDex.Graphics.PdfCanvas g = jqj != null ? jqj.Canvas : jql;
        int skippedCells = 0;

        // A skipped row draws nothing and reports zero height, but its index still advances below.
        if (skipRow) {
            rowHeight = 0;
        } else {
            for (int i = 0; i < columnCount; ++i) {
                cellBounds.Width = this.GetCellWidth(i);
                // Cells covered by a span (marked -1) add no spacing, raise no cell events and do
                // not move X. The spanning cell already includes their width through GetCellWidth.
                bool spanned = jqo != null ? jqo[i] < 0 : false;
                string text = line[i];
                bool skipCell = false;

                if (!spanned) {
                    cellBounds.X += jqn;
                    LanvoDex.Tables.BeginCellLayoutEventArgs cellArgs = this.OnBeginCellLayout(g, rowIndex, i, cellBounds, text);

                    if (cellArgs != null) {
                        skipCell = cellArgs.Skip;
                    }

                    if (skipCell) {
                        ++skippedCells;
                    }
                }

                // result holds one layout result per column, as produced by MeasureRow.
                LanvoDex.Graphics.PdfStringLayoutResult cellResult = result[i];

                if (!skipCell) {
                    bool ignoreColumnFormat = e != null ? e.IgnoreColumnFormat : false;

                    // Header rows drawn with the header style ignore the column string formats.
                    if (isHeader && headerStyle) {
                        ignoreColumnFormat = true;
                    }

                    cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }

                if (!spanned) {
                    this.OnEndCellLayout(g, rowIndex, i, cellBounds, text);
                }

                // Each cell's text is replaced by its leftover text, so the same array can be
                // carried as the pending row.
                string remainder = cellResult.Remainder;

                if (remainder != null && remainder != string.Empty) {
                    hasRemainder = true;
                }

                line[i] = remainder;

                if (!spanned) {
                    cellBounds.X += cellBounds.Width;
                }
            }
        }

        // If the begin-cell handler skipped every cell, the row takes no height.
        if (skippedCells == columnCount) {
            rowHeight = 0;
        }

        // A row with leftover text stays pending in jqg and keeps its index. Otherwise the pending
        // row is cleared and the next row follows.
        if (hasRemainder) {
            jqg = line;
        } else {
            jqg = null;
            rowIndex = rowIndex + 1;
        }

        // The end-row event is told whether the row completed. The cancel flag it returns replaces
        // the earlier one.
        ignorePageTables = this.OnEndRowLayout(rowIndex, !hasRemainder, pageBounds);

        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by each span with -1: the map [3,1,1,1] becomes [3,-1,-1,1]. A
    /// span running past the end stops at the last column, and a negative value set by the handler
    /// throws.
    /// </summary>
    private void NormalizeColumnSpanMap() {
        if (jqo == null)
            return;

        int l = jqo.Length;
        int c = 0;
        for (; c < l; c++) {
            int r = jqo[c];

            if (r > 1) {
                int end = r + c;
                c++;

                while (c < end && c < l) {
                    jqo[c] = -1;
                    c++;
                }
                c--;
            } else if (r < 0) {
                throw new LanvoDex.Tables.PdfTableException("csp failure");
            }
        }
    }

    /// <summary>
    /// Null results count as leftover text. Otherwise this returns true only when some cell has a
    /// non-empty remainder.
    /// </summary>
    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] result) {
        if (result == null)
            return true;

        foreach (LanvoDex.Graphics.PdfStringLayoutResult r in result) {
            if (r.Remainder != null) {
                if (r.Remainder != string.Empty)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Lays out each cell's text within its width. It returns the tallest text height plus padding
    /// and border, capped to the bounds height when a page is set. It returns 0 when a required
    /// break pushes the row to the next page, or when no text height was measured.
    /// </summary>
    private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] line, System.Drawing.RectangleF pageBounds, out LanvoDex.Graphics.PdfStringLayoutResult[] result, LanvoDex.Tables.PdfCellStyle cellStyle) {
        int columnCount = line.Length;
        float result_rowHeight = 0;

        if (jqj != null) {
            // On a page, the available height is the smaller of the space left on the page and the
            // bounds height. On a bare canvas it stays 0.
            result_rowHeight = System.Math.Min(jqk.Height - pageBounds.Y, pageBounds.Height);
        }

        System.Drawing.SizeF cellSize = new System.Drawing.SizeF(jqi[0], result_rowHeight);
        // Requires the cell style to have a border pen.
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        result_rowHeight = 0;

        // The text area loses the border (once with Overlap, twice otherwise) and the padding on
        // both sides. For example, height 100, border 1 without overlap and padding 2 leave 100 -
        // 2 - 4 = 94.
        cellSize.Height = ShrinkSize(cellSize.Height, borderWidth, overlap);

        if (padding > 0) {
            cellSize.Height = ShrinkSize(cellSize.Height, padding, false);
        }

        result = new LanvoDex.Graphics.PdfStringLayoutResult[columnCount];
        LanvoDex.Tables.PdfColumnCollection columns = Table.Columns;

        for (int i = 0; i < columnCount; ++i) {
            LanvoDex.Graphics.PdfStringLayoutResult cellResult = null;

            // Span-covered cells get an empty result and do not count toward the height.
            if (jqo != null && jqo[i] < 0) {
                cellResult = new LanvoDex.Graphics.PdfStringLayoutResult();
                cellResult.cls = System.Drawing.SizeF.Empty;
            } else {
                string txt = line[i];

                cellSize.Width = this.GetCellWidth(i);
                cellSize.Width = ShrinkSize(cellSize.Width, borderWidth, overlap);

                if (padding > 0) {
                    cellSize.Width = ShrinkSize(cellSize.Width, padding, false);
                }

                if (txt == null) {
                    txt = string.Empty;
                }

                LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                LanvoDex.Graphics.PdfStringFormat format = columns[i].StringFormat;

                if (format == null) {
                    format = cellStyle.StringFormat;
                }

                cellResult = layouter.Layout(txt, cellStyle.Font, format, cellSize);

                // Without AllowCrossPages, any overflowing cell forces a break. With it, a break
                // happens only for a FitElement break type with overflow.
                bool breakRow = param.Format != null ? param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement : false;
                string remainder = cellResult.Remainder;

                if (!Table.AllowCrossPages) {
                    breakRow = !string.IsNullOrEmpty(remainder);
                } else {
                    breakRow &= !string.IsNullOrEmpty(remainder);
                }

                // The break fires once per row, because jqp remembers the row. On the next page
                // the same row is laid out even if it still overflows. Every cell gets an empty
                // result holding its full text, and 0 is returned.
                if (breakRow && jqp != rowIndex) {
                    this.FillEmptyResults(result, columnCount, line);
                    jqp = rowIndex;
                    return 0;
                }

                // With no height left on a page, the cell keeps all its text as its remainder and
                // adds no height.
                if (!(cellSize.Height > 0) && jqj != null) {
                    cellResult = new LanvoDex.Graphics.PdfStringLayoutResult();
                    cellResult.cln = txt;
                    cellResult.cls = System.Drawing.SizeF.Empty;
                } else {
                    System.Drawing.SizeF actual = cellResult.ActualSize;
                    result_rowHeight = System.Math.Max(actual.Height, result_rowHeight);
                }
            }

            result[i] = cellResult;
        }

        // Adds back the padding and border. For example, 30 with padding 2 and border 1 without
        // overlap gives 30 + 4 + 2 = 36.
        if (result_rowHeight > 0) {
            if (jqj != null) {
                result_rowHeight = System.Math.Min(pageBounds.Height, result_rowHeight);
            }

            if (padding > 0) {
                result_rowHeight = ShrinkSize(result_rowHeight, -padding, false);
            }

            result_rowHeight = ShrinkSize(result_rowHeight, -borderWidth, overlap);
        }

        return result_rowHeight;
    }

    /// <summary>
    /// Gives each column an empty-sized result whose remainder is the whole cell text, so the row
    /// is carried over unchanged.
    /// </summary>
    private void FillEmptyResults(LanvoDex.Graphics.PdfStringLayoutResult[] result, int count, string[] line) {
        for (int i = 0; i < count; ++i) {
            LanvoDex.Graphics.PdfStringLayoutResult empty = new LanvoDex.Graphics.PdfStringLayoutResult();
            empty.cln = line[i];
            empty.cls = System.Drawing.SizeF.Empty;
            result[i] = empty;
        }
    }

    /// <summary>
    /// Adds the widths of the columns a span covers, plus one spacing for each. For example, widths
    /// [100,80,60] with a span of 2 at column 0 and spacing 5 give 185. Covered columns are also
    /// marked -1, but only when the map length matches the width count.
    /// </summary>
    private float GetCellWidth(int column) {
        float cellWidth = jqi[column];

        if (jqo != null && jqo.Length == jqi.Length) {
            int span = jqo[column];

            if (span > 1) {
                int length = jqo.Length;
                int end = span + column;
                float spacing = Table.Style.CellSpacing;
                int i = column + 1;
                while (i < end && i < length) {
                    cellWidth += jqi[i] + spacing;
                    jqo[i] = -1;
                    ++i;
                }
            }
        }

        return cellWidth;
    }

    /// <summary>
    /// Subtracts the width once with overlap and twice without, clamped at 0. A negative width
    /// makes the size grow.
    /// </summary>
    private static float ShrinkSize(float setSizeTo, float borderWidth, bool overlap) {
        if (overlap) {
            setSizeTo -= borderWidth;
        } else {
            setSizeTo -= borderWidth * 2;
        }

        if (setSizeTo < 0) {
            setSizeTo = 0;
        }
        return setSizeTo;
    }

    /// <summary>
    /// Fills the background, strokes the border and draws the text of one cell inside its border
    /// and padding, then returns the given result. Cells covered by a span draw nothing and return
    /// an empty result.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF cellBounds, int rowIndex, int columnIndex, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat) {
        LanvoDex.Graphics.PdfCanvas g;

        if (jqj != null)
            g = jqj.Canvas;
        else
            g = jql;

        bool overlap = Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        float padding = Table.Style.CellPadding;
        LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
        LanvoDex.Graphics.PdfBrush bgBrush = cellStyle.BackgroundBrush;

        if (jqo != null && jqo[columnIndex] == -1) {
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        }

        // Without Overlap, the fill and border rectangle is first inset by half the pen width. The
        // text area is inset by another half below.
        if (!overlap) {
            cellBounds = ApplyBorder(cellBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }

        if (bgBrush != null) {
            // The fill and the stroke each run inside Save/Restore, so their transparency does not
            // carry over to the text or to other cells.
            float opacity = this.GetBrushOpacity(bgBrush);

            g.Save();
            g.SetTransparency(opacity);
            g.DrawRectangle(null, bgBrush, cellBounds);
            g.Restore();
        }

        if (borderPen != null) {
            LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
            float opacity = color.A / 255f;
            g.Save();
            g.SetTransparency(opacity);
            g.DrawRectangle(borderPen, null, cellBounds);
            g.Restore();
        }

        cellBounds = ApplyBorder(cellBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);

        if (padding > 0) {
            cellBounds.X += padding;
            cellBounds.Y += padding;
            cellBounds.Width -= padding * 2;
            cellBounds.Height -= padding * 2;
        }

        // An empty result still got its background and border. Only the text is skipped.
        if (result.Empty) {
            return result;
        }

        LanvoDex.Tables.PdfColumn col = Table.Columns[columnIndex];
        LanvoDex.Graphics.PdfStringFormat stringFormat;

        // The column string format is used unless it is to be ignored. A missing format falls back
        // to the cell style's format.
        if (ignoreColumnFormat) {
            stringFormat = cellStyle.StringFormat;
        } else {
            stringFormat = col.StringFormat;
        }

        if (stringFormat == null) {
            stringFormat = cellStyle.StringFormat;
        }

        System.Drawing.RectangleF newBounds = cellBounds;
        // cez gets the measured text size, the origin and the format. Its rectangle supplies the X
        // and width, or the Y and height, when the cell bounds have none.
        System.Drawing.RectangleF realBounds = g.cez(result.ActualSize, newBounds.X, newBounds.Y, stringFormat);

        if (newBounds.Width <= 0) {
            newBounds.X = realBounds.X;
            newBounds.Width = realBounds.Width;
        }

        if (newBounds.Height <= 0) {
            newBounds.Y = realBounds.Y;
            newBounds.Height = realBounds.Height;
        }

        g.cez(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, newBounds, stringFormat);

        return result;
    }

    /// <summary>
    /// Headers use HeaderStyle, odd rows AlternateStyle and even rows DefaultStyle (row 3 is odd).
    /// A missing style falls back to DefaultStyle, which also clears headerStyle.
    /// </summary>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle) {
        LanvoDex.Tables.PdfCellStyle res;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;

        headerStyle = false;

        if (isHeader) {
            res = style.HeaderStyle;
            headerStyle = true;
        } else if ((rowIndex & 1) > 0) {
            res = style.AlternateStyle;
        } else {
            res = style.DefaultStyle;
        }

        if (res == null) {
            res = style.DefaultStyle;
            headerStyle = false;
        }

        return res;
    }

    /// <summary>
    /// The width left for the columns is the bounds width minus one spacing per gap, counting both
    /// outer edges, and minus the table border. For example, 500 with 3 columns, spacing 2 and an
    /// Inside border of 1 gives 500 - 8 - 2 = 490.
    /// </summary>
    private float[] GetColumnWidths(System.Drawing.RectangleF pageBounds) {
        int count = jqr - jqq + 1;
        float overlapWidth = 0;
        LanvoDex.Tables.PdfTableStyle style = Table.Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        if (borderPen != null) {
            overlapWidth = borderPen.Width;
        }
        if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside) {
            overlapWidth *= 2;
        }
        float width = pageBounds.Width - style.CellSpacing * (count + 1) - overlapWidth;
        float[] columns = Table.Columns.axzv(width, jqq, jqr);

        return columns;
    }

    /// <summary>
    /// A pending row is returned before any new row is read, so a row split across pages continues
    /// with its leftover text.
    /// </summary>
    private string[] GetRow(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param) {
        if (jqg != null)
            return jqg;

        string[] line = Table.axyr(ref rowIndex);

        return this.SelectColumns(line);
    }

    /// <summary>
    /// A solid brush gives its alpha scaled to 0..1 (alpha 51 gives 0.2). For a linear gradient the
    /// first of its two colors decides. When both are empty or fully transparent, the first
    /// interpolation color is used instead. Other brushes count as opaque.
    /// </summary>
    private float GetBrushOpacity(LanvoDex.Graphics.PdfBrush brush) {
        LanvoDex.Graphics.PdfSolidBrush sb = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush lgb = brush as LanvoDex.Graphics.PdfLinearGradientBrush;

        float opacity = 1f;

        if (sb != null) {
            opacity = sb.Color.A / 255f;
        } else if (lgb != null) {
            LanvoDex.Graphics.PdfRGBColor color = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor colorEnd = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
            LanvoDex.Graphics.PdfRGBColor[] pair = lgb.LinearColors;

            if (pair != null) {
                color = pair[0];
                colorEnd = pair[1];
            }

            if ((color.IsEmpty && colorEnd.IsEmpty) || (color.A == 0 && colorEnd.A == 0)) {
                LanvoDex.Graphics.PdfColorBlend columnShapes = lgb.InterpolationColors;
                color = columnShapes.Colors[0];
            }

            opacity = color.A / 255f;
        }

        return opacity;
    }

    /// <summary>
    /// When the event is enabled, it is raised through jqc().btd, and the bounds and start row the
    /// handler may have changed are copied back.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex) {
        if (jqc().RaiseBeginPageLayout) {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs args = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);

            jqc().btd(args);

            bool cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;

            return cancel;
        }

        return false;
    }

    /// <summary>
    /// The event's last row is one less than LastRowIndex when no row is pending, since
    /// LastRowIndex then points past the last completed row.
    /// </summary>
    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs OnEndPageLayout(TableLayouter.LayoutState lastPage) {
        if (!jqc().RaiseEndPageLayout)
            return null;

        LanvoDex.Tables.PdfTableLayoutResult res = this.GetLayoutResult(lastPage);
        int lastRowIndex = lastPage.LastRowIndex;

        if (jqg == null) {
            lastRowIndex--;
        }

        LanvoDex.Tables.LightTableEndPageLayoutEventArgs e = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(res, lastPage.FirstRowIndex, lastRowIndex);
        jqc().btd(e);

        return e;
    }

    private LanvoDex.Tables.BeginRowLayoutEventArgs OnBeginRowLayout(int index, LanvoDex.Tables.PdfCellStyle cellStyle) {
        if (Table.RaiseBeginRowLayout) {
            LanvoDex.Tables.BeginRowLayoutEventArgs e = new LanvoDex.Tables.BeginRowLayoutEventArgs(index, cellStyle);

            Table.axyr(e);

            return e;
        }

        return null;
    }

    /// <summary>
    /// DrawRow passes whether the row completed as the second argument. Returns the handler's
    /// cancel flag, or false when the event is off.
    /// </summary>
    private bool OnEndRowLayout(int index, bool isHeaderRow, System.Drawing.RectangleF bounds) {
        if (Table.RaiseEndRowLayout) {
            var e = new LanvoDex.Tables.EndRowLayoutEventArgs(index, isHeaderRow, bounds);

            Table.axyr(e);

            return e.Cancel;
        }

        return false;
    }

    /// <summary>
    /// Returns null when the event is off, which DrawRow treats as not skipping the cell.
    /// </summary>
    private LanvoDex.Tables.BeginCellLayoutEventArgs OnBeginCellLayout(LanvoDex.Graphics.PdfCanvas g, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string line) {
        if (false == Table.RaiseBeginCellLayout) {
            return null;
        }

        LanvoDex.Tables.BeginCellLayoutEventArgs e = new LanvoDex.Tables.BeginCellLayoutEventArgs(g, rowIndex, columnIndex, bounds, line);

        Table.axyr(e);

        return e;
    }

    private void OnEndCellLayout(LanvoDex.Graphics.PdfCanvas g, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string line) {
        if (Table.RaiseEndCellLayout) {
            LanvoDex.Tables.EndCellLayoutEventArgs e = new LanvoDex.Tables.EndCellLayoutEventArgs(g, rowIndex, columnIndex, bounds, line);

            Table.axyr(e);
        }
    }


    /// <summary>
    /// Holds the outcome of one page. LastRowIndex starts at -1 and Finished at false until
    /// LayoutOnPage fills them in.
    /// </summary>
    private class LayoutState {
        internal LanvoDex.PdfPageBase Page;
        internal System.Drawing.RectangleF Bounds;
        internal bool Finished;
        internal int FirstRowIndex;
        internal int LastRowIndex;

        public LayoutState() {
            Page = null;
            Bounds = System.Drawing.RectangleF.Empty;
            FirstRowIndex = 0;
            LastRowIndex = -1;
            Finished = false;
        }
    }

}
