internal partial class PaginatedTableLayouter : LayoutBase {
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Tables.PdfTable GetTable() {
        return this.GetElement() as LanvoDex.Tables.PdfTable;
    }

    /// <summary>
    /// Hands the table to the base constructor and sets no layout state here; Layout resets that
    /// state at the start of each run.
    /// </summary>
    internal PaginatedTableLayouter(LanvoDex.Tables.PdfTable table) : base(table) {
    }

    /// <summary>
    /// Wraps the point in a rectangle with zero size. A zero width makes Layout stretch to the
    /// right edge of the page, and a zero height makes LayoutOnPage run to the bottom when a page
    /// is present.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location) {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.LayoutInArea(canvas, bounds);
    }

    /// <summary>
    /// currentCanvas is stored before PerformLayout because the params built here carry no page.
    /// Layout then reads its size from this canvas, and LayoutOnPage, LayoutRow and DrawCell draw
    /// on it.
    /// </summary>
    public void LayoutInArea(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds) {
        if (canvas == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u846d\uf11d\u10d9\u0440\u1244\udb24\udb88\udf8b\u0140\u7d38\ud369\u4dca\ua4cd\u80fd\u242e\ud333\u00c0\uf865\u776f\ufaec\uf6f0\u1f20\uffec\udc3e\ued1d\u6a92\u4cec\u56a8\ub578\u80fc\u8f70\u3c5d\ud82a\u4d65\udb1d\ud055\udae6\ub1f4\u2ee2\u0379\u5b09\u3c6f\ud63c\u56b2\u5537\u9d7e\uc6d7\u7220\u4829\ud1bc\u4eed\u21b0\u7447\u72a8\u0521\ufb85\u451f\uff4e\udcea\ud915\u6679\u3291\u9e20\u31da\u0356\uec8f\u1921\u5aa6\ufd97\u9b03\u7d97\u9615\u0cc2\uf857\u620b\u1cd1\u4ef9\uc68b\u8bcc\u106f\u439a\ucc58\u10ac\ub910\u03c1\u9d71\u0223\uebf3\u6181\u200b\uc2b0\u7a66\u8cab\u100c\u0226\u9bad\u5e07\u02dd\u64d0\u7635\u0e53\uf0e8\u4cd3\ub60f\u7324\u7db8\u61dc\ud78e\u51dd\ufdc9\u0830\ue3a5\u7ab1\ucdd6\u4a68\ua7da\ua20d\uf161\u3baa\u25a8\u153e\u1ca1\uffbd\ufb18\ud783\u8437\uec7d\uc8cd\uc25b\uc111\uf25c\uc8da\ud630\u98bb\u72aa\ubc87\u9b4a\uc598\udd0d\ucb08\ucad0\u0a18\u216d\u2d44\udd78\ubc08\u8521\uc8e5\u80f3\u4edc\u3ee8\u2e4e\ue5ce\u2803\udaec\u261b\u04b0\ud0a9\u5086\u056b\uf5aa\u12e3\ub302\uacc1\u8802\u5b01\ue08f\uae59\ued8d\u0274\ufea5\u34a5\udd74\ueeb1\u81dc\u93d1\u46ab\u7c1c\u766f\u1451\u7784\uf216\u745c\uff32\ue32b\ue70c\ue1b3\ufa0a\u9aa2\u0f07\u1050", 1));
        LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = bounds;
        this.currentCanvas = canvas;
        this.PerformLayout(param);
    }

    /// <summary>
    /// Validates the params and column range, resets the per-run state and computes column widths
    /// once. It then lays out one page at a time until the rows run out, a handler cancels, or the
    /// format allows a single page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u846d\uf11d\u10d9\u0440\u1244\udb24\udb88\udf8b\u0140\u7d38\ud369\u4dca\ua4cd\u80fd\u242e\ud333\u00c0\uf865\u776f\ufaec\uf6f0\u1f20\uffec\udc3e\ued1d\u6a92\u4cec\u56a8\ub578\u80fc\u8f70\u3c5d\ud82a\u4d65\udb1d\ud055\udae6\ub1f4\u2ee2\u0379\u5b09\u3c6f\ud63c\u56b2\u5537\u9d7e\uc6d7\u7220\u4829\ud1bc\u4eed\u21b0\u7447\u72a8\u0521\ufb85\u451f\uff4e\udcea\ud915\u6679\u3291\u9e20\u31da\u0356\uec8f\u1921\u5aa6\ufd97\u9b03\u7d97\u9615\u0cc2\uf857\u620b\u1cd1\u4ef9\uc68b\u8bcc\u106f\u439a\ucc58\u10ac\ub910\u03c1\u9d71\u0223\uebf3\u6181\u200b\uc2b0\u7a66\u8cab\u100c\u0226\u9bad\u5e07\u02dd\u64d0\u7635\u0e53\uf0e8\u4cd3\ub60f\u7324\u7db8\u61dc\ud78e\u51dd\ufdc9\u0830\ue3a5\u7ab1\ucdd6\u4a68\ua7da\ua20d\uf161\u3baa\u25a8\u153e\u1ca1\uffbd\ufb18\ud783\u8437\uec7d\uc8cd\uc25b\uc111\uf25c\uc8da\ud630\u98bb\u72aa\ubc87\u9b4a\uc598\udd0d\ucb08\ucad0\u0a18\u216d\u2d44\udd78\ubc08\u8521\uc8e5\u80f3\u4edc\u3ee8\u2e4e\ue5ce\u2803\udaec\u261b\u04b0\ud0a9\u5086\u056b\uf5aa\u12e3\ub302\uacc1\u8802\u5b01\ue08f\uae59\ued8d\u0274\ufea5\u34a5\udd74\ueeb1\u81dc\u93d1\u46ab\u7c1c\u766f\u1451\u7784\uf216\u745c\uff32\ue32b\ue70c\ue1b3\ufa0a\u9aa2\u0f07\u1050", 18));
        // A non-table format is wrapped, so start and end columns are read only when some format
        // was supplied.
        LanvoDex.Tables.PdfTableLayoutFormat format = this.GetLayoutFormat(param.Format);
        if (format != null) {
            this.startColumn = format.StartColumnIndex;
            this.endColumn = format.EndColumnIndex;
        }
        // An end column of 0 means "up to the last column". With 5 columns, start 0 and end 0
        // become start 0 and end 4.
        if (this.endColumn == 0)
            this.endColumn = this.GetTable().Columns.Count - 1;
        if (this.endColumn < this.startColumn)
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("\u846e\uf118\u10c5\u040a\u125d\udb22\udb99\udf86\u0112\u7d1e\ud31e\u4dff\ua49a\u80d5\u246c\ud32f\u00e0\uf873\u7717\ufaa2\uf6dc\u1ff4\uffc7\udc32\ued15\u6aaf\u4c9b\u56a6\ub571\u80fd\u8f3e\u3cf7\ud821\u4dd8\udb3d\ud060\udaee\ub1b0\u2e85\u037c\u5bf5\u3c63\ud62b\u56a8\u552e\u9dd7\uc6ca\u72f3\u48c8\u1294", 18));
        int columnCount = this.GetTable().Columns.Count;
        // Rejects a start column outside [0, column count) or an end column past the last one.
        if (this.startColumn < 0 || this.startColumn >= columnCount || this.endColumn >= columnCount || this.endColumn - this.startColumn > columnCount)
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("\u846e\uf118\u10c5\u040a\u125d\udb22\udb99\udf86\u0112\u7d1e\ud31e\u4dff\ua49a\u80d5\u246c\ud32f\u00e0\uf873\u7717\ufaa2\uf6dc\u1ff4\uffc7\udc32\ued15\u6aaf\u4c9b\u56a6\ub571\u80fd\u8f3e\u3cf7\ud821\u4dd8\udb3d\ud060\udaee\ub1b0\u2e85\u037c\u5bf5\u3c63\ud62b\u56a8\u552e\u9dd7\uc6ca\u72f3\u48c8\u1294", 18));
        // -2 matches no real row (data rows are 0 or more, the caption header is -1), so the first
        // row may be pushed to a new page once by LayoutCells.
        this.previousRowIndex = -2;
        // currentRowValues holds the leftover text of a row split across pages. Null means the
        // next row is read fresh from the table.
        this.currentRowValues = null;
        this.latestCellResults = null;
        this.currentPage = param.Page;
        // Without a page, sizes come from the canvas given to LayoutInArea.
        this.currentPageSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.currentCanvas.ClientSize;
        this.currentBounds = param.Bounds;
        LanvoDex.Tables.PdfTableLayoutResult result = null;
        CellLayoutState state = null;
        // UsePaginateBounds replaces the caller's bounds even on the first page.
        if (format != null && param.Format.UsePaginateBounds)
            this.currentBounds = this.GetPaginateBounds(param);
        // A width of zero or less fills to the right edge. With a page width of 595 and X of 50,
        // the width becomes 545; an X past the page edge throws.
        if (this.currentBounds.Width <= 0f) {
            float width = this.currentPageSize.Width - this.currentBounds.X;
            if (width < 0f)
                throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("\u846e\uf118\u10c5\u040a\u125d\udb22\udb99\udf86\u0112\u7d1e\ud31e\u4dff\ua49a\u80d5\u246c\ud32f\u00e0\uf873\u7717\ufaa2\uf6dc\u1ff4\uffc7\udc32\ued15\u6aaf\u4c9b\u56a6\ub571\u80fd\u8f3e\u3cf7\ud821\u4dd8\udb3d\ud060\udaee\ub1b0\u2e85\u037c\u5bf5\u3c63\ud62b\u56a8\u552e\u9dd7\uc6ca\u72f3\u48c8\u1294", 18));
            this.currentBounds.Width = width;
        }
        param.Bounds = this.currentBounds;
        LanvoDex.Tables.PdfTableStyle style = this.GetTable().Style;
        this.cellSpacing = style.CellSpacing;
        // When headers are table rows, data starts after them. A HeaderRowCount of 2 makes the
        // first data row 2.
        int startRowIndex = style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
        // Widths are computed once from the first page's bounds and reused on every later page.
        this.columnWidths = this.GetColumnWidths(param.Bounds);
        bool isFirstPage = true;
        while (true) {
            // A BeginPageLayout handler can move the bounds, change the starting row, or cancel
            // before anything is drawn.
            bool cancel = this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref startRowIndex);
            LanvoDex.Tables.LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel) {
                state = this.LayoutOnPage(startRowIndex, param, isFirstPage);
                endArgs = this.RaiseEndPageLayout(state);
                cancel = endArgs != null ? endArgs.Cancel : false;
            }
            // The short-circuit matters: if the first BeginPageLayout cancels, state is still null
            // and is never read.
            if (cancel || state.Finished)
                break;
            this.currentPage = this.GetNextPage(this.currentPage);
            this.currentPageSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.currentCanvas.ClientSize;
            isFirstPage = false;
            // LastRowIndex is the next row to draw, or the row whose text was split. Any leftover
            // text stays in currentRowValues and is drawn first on the new page.
            startRowIndex = state.LastRowIndex;
            this.currentBounds = this.GetPaginateBounds(param);
            // With no height in the paginate bounds, the top is set to 0, so LayoutOnPage fills
            // the new page from its top edge down.
            if (this.currentBounds.Height == 0f)
                this.currentBounds.Y = 0f;
        }
        // The result describes only the last page laid out, plus the cell results of the last row
        // measured.
        result = this.GetLayoutResult(state);
        return result;
    }

    private LanvoDex.Tables.PdfTableLayoutFormat GetLayoutFormat(LanvoDex.Graphics.PdfTextLayout format) {
        LanvoDex.Tables.PdfTableLayoutFormat tableFormat = format as LanvoDex.Tables.PdfTableLayoutFormat;
        // A null format stays null; any other format type is wrapped in a table format.
        if (format != null && tableFormat == null)
            tableFormat = new LanvoDex.Tables.PdfTableLayoutFormat(format);
        return tableFormat;
    }

    private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(CellLayoutState state) {
        // A null state (cancelled before any page) gives the current page, empty bounds and a last
        // row of -1.
        LanvoDex.PdfPageBase page = state != null ? state.Page : this.currentPage;
        System.Drawing.RectangleF bounds = state != null ? state.Bounds : System.Drawing.RectangleF.Empty;
        int lastRowIndex = state != null ? state.LastRowIndex : -1;
        LanvoDex.Tables.PdfTableLayoutResult result = new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, lastRowIndex, this.latestCellResults);
        return result;
    }

    /// <summary>
    /// Draws the header rows (when due) and then data rows from startRowIndex until the rows run
    /// out, a row fails to fit or a handler stops it. Afterwards it draws the table's outer border
    /// and returns how far it got.
    /// </summary>
    private CellLayoutState LayoutOnPage(int startRowIndex, LanvoDex.Graphics.PdfLayoutParams param, bool isFirstPage) {
        int rowIndex = startRowIndex;
        System.Drawing.RectangleF bounds = this.currentBounds;
        // Only with a page is a zero height turned into "to the bottom"; on a bare canvas it stays
        // 0.
        if (bounds.Height == 0f && this.currentPage != null)
            bounds.Height = this.currentPageSize.Height - bounds.Y;
        // startBounds is taken before the border and spacing insets, so the reported bounds cover
        // the whole table block, border included.
        System.Drawing.RectangleF startBounds = bounds;
        LanvoDex.Tables.PdfTableStyle style = this.GetTable().Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        if (borderPen != null)
            bounds = AdjustForBorder(bounds, borderPen, style.BorderOverlapStyle);
        // Reserves the trailing spacing at the right and bottom. Each row later adds one spacing
        // above itself, and each cell adds one to its left.
        bounds.Height -= this.cellSpacing;
        bounds.Width -= this.cellSpacing;
        float rowHeight = 0f;
        CellLayoutState state = new CellLayoutState();
        bool rowDoesNotFit = false;
        // A header shows on the first page when ShowHeader is set, and on later pages only when
        // RepeatHeader is also set.
        bool showHeader;
        if (!style.ShowHeader)
            showHeader = false;
        else if (isFirstPage)
            showHeader = true;
        else
            showHeader = style.RepeatHeader;
        bool headerFromColumns = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-sourced headers are the first HeaderRowCount table rows, so drawing restarts at row
        // 0. A count of zero or less means no header.
        if (showHeader && !headerFromColumns) {
            if (headerRowCount <= 0)
                showHeader = false;
            else
                rowIndex = 0;
        }
        // Any split-row leftovers from the previous page are set aside so the header rows are read
        // fresh. They are restored once the header is done.
        string[] savedRowValues = this.currentRowValues;
        if (showHeader)
            this.currentRowValues = null;
        LanvoDex.Graphics.PdfCanvas canvas = this.currentPage != null ? this.currentPage.Canvas : this.currentCanvas;
        while (true) {
            string[] row = null;
            if (showHeader && headerFromColumns) {
                // -1 marks the caption row. If there are no captions, the header is dropped and
                // the loop restarts on the data rows with the leftovers put back.
                rowIndex = -1;
                row = this.GetTable().GetColumnCaptions();
                if (row == null) {
                    showHeader = false;
                    rowIndex = startRowIndex;
                    this.currentRowValues = savedRowValues;
                    continue;
                }
                row = this.FilterColumns(row);
            } else {
                // Null here means the table has no more rows, which finishes the layout.
                row = this.GetRowValues(rowIndex, param);
            }
            bool stop = row == null;
            if (row == null) {
                state.Finished = true;
            } else {
                bounds.Y += this.cellSpacing;
                bounds.Height -= this.cellSpacing;
                // LayoutRow advances rowIndex only when every cell's text fits. It returns true
                // when some text is left over, which ends this page.
                bool incomplete = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, showHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= incomplete;
                // A zero-height row is fatal only when it is the first row on this page or part of
                // the header, because a fresh page could not hold it either. Any other zero-height
                // row just ends the page.
                rowDoesNotFit |= rowHeight <= 0f && (startRowIndex == rowIndex || showHeader);
                stop |= rowDoesNotFit;
            }
            if (stop)
                break;
            // Caption headers are a single row; row headers end when rowIndex reaches
            // HeaderRowCount. With 2 header rows and startRowIndex 10, rows 0 and 1 are drawn,
            // then drawing jumps to row 10.
            if (showHeader && (headerFromColumns || rowIndex >= headerRowCount)) {
                showHeader = false;
                rowIndex = startRowIndex;
                this.currentRowValues = savedRowValues;
            }
        }
        // The bottom spacing and border width are added so the reported height reaches the outer
        // edge of the table.
        if (rowHeight > 0f)
            bounds.Y += this.cellSpacing;
        if (borderPen != null)
            bounds.Y += borderPen.Width;
        state.Page = this.currentPage;
        state.FirstRowIndex = startRowIndex;
        state.LastRowIndex = rowIndex;
        state.Bounds = startBounds;
        // The height runs from the original top to the current bottom. For example, a top of 50
        // with rows ending at 300 gives a height of 250.
        state.Bounds.Height = bounds.Y - startBounds.Y;
        System.Drawing.RectangleF borderBounds = state.Bounds;
        if (borderPen != null) {
            // In Overlap mode half a pen width is trimmed from the height before the half-pen
            // inset, so the stroke sits on the row area's outer edge.
            if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
                borderBounds.Height -= borderPen.Width / 2f;
            borderBounds = AdjustForBorder(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        }
        // The outer border is drawn only if its bottom lies above the page height. Its
        // transparency comes from the pen colour's alpha.
        if (borderPen != null && borderBounds.Bottom < this.currentPageSize.Height) {
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, borderBounds);
            canvas.Restore();
        }
        // With no format, or a OnePage layout, the run ends after this page even if rows remain.
        bool onePage = param.Format != null ? param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage : true;
        state.Finished |= onePage;
        // Throws when the first row cannot fit on a page, or when header text is still left over
        // because the header did not fit.
        if (rowDoesNotFit || (this.currentRowValues != null && showHeader))
            throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("\u846e\uf118\u10c5\u040a\u125d\udb22\udb99\udf86\u0112\u7d1e\ud31e\u4dff\ua49a\u80d5\u246c\ud32f\u00e0\uf873\u7717\ufaa2\uf6dc\u1ff4\uffc7\udc32\ued15\u6aaf\u4c9b\u56a6\ub571\u80fd\u8f3e\u3cf7\ud821\u4dd8\udb3d\ud060\udaee\ub1b0\u2e85\u037c\u5bf5\u3c63\ud62b\u56a8\u552e\u9dd7\uc6ca\u72f3\u48c8\u1294", 11));
        return state;
    }

    /// <summary>
    /// Keeps only values from startColumn to endColumn. A 5-value row with start 1 and end 3 gives
    /// 3 values, taken from positions 1 to 3.
    /// </summary>
    private string[] FilterColumns(string[] values) {
        string[] filtered = values;
        if (values == null)
            return filtered;
        // When both bounds are 0 the array is returned as is, without copying.
        if (this.endColumn != 0 || this.startColumn != 0) {
            int count = this.endColumn - this.startColumn + 1;
            filtered = new string[count];
            System.Array.Copy(values, this.startColumn, filtered, 0, count);
        }
        return filtered;
    }

    /// <summary>
    /// Overlap insets by half the pen width on each side; Inside insets by a full width on each
    /// side. With a 2-point pen, Overlap gives X+1 and Width-2, Inside gives X+2 and Width-4. A
    /// null pen leaves the bounds unchanged, and any other style throws.
    /// </summary>
    private static System.Drawing.RectangleF AdjustForBorder(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle) {
        if (pen == null)
            return bounds;
        float width = pen.Width;
        if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap) {
            float half = width / 2f;
            bounds.X += half;
            bounds.Y += half;
            bounds.Width -= width;
            bounds.Height -= width;
        } else if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside) {
            float twice = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= twice;
            bounds.Height -= twice;
        } else {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\u846e\uf118\u10c5\u040a\u125d\udb22\udb99\udf86\u0112\u7d1e\ud31e\u4dff\ua49a\u80d5\u246c\ud32f\u00e0\uf873\u7717\ufaa2\uf6dc\u1ff4\uffc7\udc32\ued15\u6aaf\u4c9b\u56a6\ub571\u80fd\u8f3e\u3cf7\ud821\u4dd8\udb3d\ud060\udaee\ub1b0\u2e85\u037c\u5bf5\u3c63\ud62b\u56a8\u552e\u9dd7\uc6ca\u72f3\u48c8\u1294", 4));
        }
        return bounds;
    }

    /// <summary>
    /// Picks the style and raises BeginRowLayout, then measures the cells. If the row fits, it
    /// draws each cell, keeps the leftover text and raises EndRowLayout. It returns true when any
    /// cell has text left over.
    /// </summary>
    private bool LayoutRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] row, System.Drawing.RectangleF bounds, out float height, bool isHeader, out bool cancel) {
        int columnCount = this.columnWidths.Length;
        LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        LanvoDex.Tables.BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        // The span map lasts only for this row and can come only from a BeginRowLayout handler.
        this.columnSpanMap = null;
        height = 0f;
        if (rowArgs != null) {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            this.columnSpanMap = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            this.ValidateColumnSpanMap();
            // A handler's MinimalHeight acts as a floor on the row height.
            height = System.Math.Max(rowArgs.MinimalHeight, height);
        } else {
            cancel = false;
        }
        if (!cancel) {
            float cellsHeight = this.LayoutCells(param, rowIndex, row, bounds, out results, cellStyle);
            // A positive measured height is raised to the minimum. A zero height (no room, or the
            // row pushed to the next page) overrides the minimum, so the row is not placed.
            if (cellsHeight > 0f)
                height = System.Math.Max(cellsHeight, height);
            else
                height = cellsHeight;
            this.latestCellResults = results;
        }
        // The row is not placed and nothing is drawn. rowIndex is unchanged, so the row is tried
        // again. The row counts as incomplete if text remains, if there are no results because it
        // was cancelled first, or if it starts at or below the page bottom.
        if (height <= 0f || cancel) {
            bool incomplete = this.HasRemainder(results);
            incomplete |= this.currentPageSize.Height - bounds.Y <= 0f;
            return incomplete;
        }
        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // On a page, a row whose bottom passes the page height is not drawn. Returning true ends
        // the page so the row starts the next one.
        if (bottom > this.currentPageSize.Height && this.currentPage != null)
            return true;
        bool hasRemainder = false;
        System.Drawing.RectangleF cellBounds = bounds;
        LanvoDex.Graphics.PdfCanvas canvas = this.currentPage != null ? this.currentPage.Canvas : this.currentCanvas;
        int skippedCells = 0;
        // A skipped row draws nothing, but it has no remainder, so rowIndex still advances past
        // it.
        if (skipRow) {
            height = 0f;
        } else {
            for (int i = 0; i < columnCount; i++) {
                cellBounds.Width = this.GetCellWidth(i);
                // Covered columns (marked -1) get no spacing, no cell events and no move in X.
                // Their width was already added to the spanning cell by GetCellWidth.
                bool spanned = this.columnSpanMap != null ? this.columnSpanMap[i] < 0 : false;
                string text = row[i];
                bool skipCell = false;
                if (!spanned) {
                    cellBounds.X += this.cellSpacing;
                    LanvoDex.Tables.BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
                    if (cellArgs != null)
                        skipCell = cellArgs.Skip;
                    if (skipCell)
                        skippedCells++;
                }
                LanvoDex.Graphics.PdfStringLayoutResult result = results[i];
                if (!skipCell) {
                    bool ignoreColumnFormat = rowArgs != null ? rowArgs.IgnoreColumnFormat : false;
                    // A header drawn with HeaderStyle ignores per-column string formats.
                    if (isHeader && isHeaderStyle)
                        ignoreColumnFormat = true;
                    result = this.DrawCell(result, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
                }
                if (!spanned)
                    this.RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, text);
                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;
                // Each cell is overwritten with its leftover text, so the array becomes the row to
                // continue on the next page.
                row[i] = remainder;
                if (!spanned)
                    cellBounds.X += cellBounds.Width;
            }
        }
        // If handlers skipped every cell, the row takes no height.
        if (skippedCells == columnCount)
            height = 0f;
        // With leftover text the row is kept and its index held; otherwise the stored leftovers
        // are cleared and the next row follows.
        if (hasRemainder) {
            this.currentRowValues = row;
        } else {
            this.currentRowValues = null;
            rowIndex = rowIndex + 1;
        }
        // The end-row cancel replaces the begin-row one. When the row completed, the index
        // reported is already the next row's.
        cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// For each span greater than 1, marks the next span-1 entries as -1, clipped at the end of the
    /// map, and then continues after them. [3,0,0,1] becomes [3,-1,-1,1]. A negative entry not
    /// covered by an earlier span, as in [1,-1], throws.
    /// </summary>
    private void ValidateColumnSpanMap() {
        if (this.columnSpanMap == null)
            return;
        int length = this.columnSpanMap.Length;
        for (int i = 0; i < length; i++) {
            int span = this.columnSpanMap[i];
            if (span > 1) {
                int end = span + i;
                for (i++; i < end && i < length; i++)
                    this.columnSpanMap[i] = -1;
                // Steps back one, because the outer loop's increment would otherwise skip the
                // column just after the span.
                i--;
            } else if (span < 0) {
                throw new LanvoDex.Tables.PdfTableException(LanvoDex.Actions.PdfNamedAction.b("\u846e\uf118\u10c5\u040a\u125d\udb22\udb99\udf86\u0112\u7d1e\ud31e\u4dff\ua49a\u80d5\u246c\ud32f\u00e0\uf873\u7717\ufaa2\uf6dc\u1ff4\uffc7\udc32\ued15\u6aaf\u4c9b\u56a6\ub571\u80fd\u8f3e\u3cf7\ud821\u4dd8\udb3d\ud060\udaee\ub1b0\u2e85\u037c\u5bf5\u3c63\ud62b\u56a8\u552e\u9dd7\uc6ca\u72f3\u48c8\u1294", 4));
            }
        }
    }

    private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results) {
        // Null results (the row was cancelled before measuring) count as unfinished.
        if (results == null)
            return true;
        foreach (LanvoDex.Graphics.PdfStringLayoutResult result in results) {
            if (result.Remainder != null && result.Remainder != string.Empty)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Measures each cell's text in the space left on the page. It returns the tallest cell plus
    /// padding and border, or 0 when the row must move whole to the next page or does not fit at
    /// all.
    /// </summary>
    private float LayoutCells(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] row, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle) {
        int count = row.Length;
        float height = 0f;
        // On a page, the available height is the smaller of the space down to the page bottom and
        // the bounds height. Without a page it stays 0.
        if (this.currentPage != null)
            height = System.Math.Min(this.currentPageSize.Height - bounds.Y, bounds.Height);
        System.Drawing.SizeF cellSize = new System.Drawing.SizeF(this.columnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = this.GetTable().Style.CellPadding;
        bool overlap = this.GetTable().Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Removes border and padding from the height. A height of 100 with a 1-point non-overlap
        // border becomes 98, and a padding of 2 then brings it to 94.
        cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
        if (padding > 0f)
            cellSize.Height = Shrink(cellSize.Height, padding, false);
        results = new LanvoDex.Graphics.PdfStringLayoutResult[count];
        LanvoDex.Tables.PdfColumnCollection columns = this.GetTable().Columns;
        for (int i = 0; i < count; i++) {
            LanvoDex.Graphics.PdfStringLayoutResult result;
            if (this.columnSpanMap != null && this.columnSpanMap[i] < 0) {
                result = new LanvoDex.Graphics.PdfStringLayoutResult();
                result.actualSize = System.Drawing.SizeF.Empty;
            } else {
                string text = row[i];
                cellSize.Width = this.GetCellWidth(i);
                cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
                if (padding > 0f)
                    cellSize.Width = Shrink(cellSize.Width, padding, false);
                if (text == null)
                    text = string.Empty;
                LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
                // The column's format wins for measuring, with the cell style's format as the
                // fallback.
                LanvoDex.Graphics.PdfStringFormat format = columns[i].StringFormat;
                if (format == null)
                    format = cellStyle.StringFormat;
                result = layouter.Layout(text, cellStyle.Font, format, cellSize);
                bool breakRow = param.Format != null ? param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement : false;
                string remainder = result.Remainder;
                // If the table may not cross pages, any leftover text breaks the row. Otherwise
                // the row breaks only under the FitElement break type.
                if (!this.GetTable().AllowCrossPages)
                    breakRow = !string.IsNullOrEmpty(remainder);
                else
                    breakRow &= !string.IsNullOrEmpty(remainder);
                // A row is pushed whole to the next page only once. previousRowIndex records this,
                // so on the fresh page the same row is allowed to split.
                if (breakRow && this.previousRowIndex != rowIndex) {
                    this.ResetResults(results, count, row);
                    this.previousRowIndex = rowIndex;
                    height = 0f;
                    break;
                }
                // When no height is left on a page, the cell keeps its whole text as the remainder
                // and adds no height.
                if (cellSize.Height <= 0f && this.currentPage != null) {
                    result = new LanvoDex.Graphics.PdfStringLayoutResult();
                    result.remainder = text;
                    result.actualSize = System.Drawing.SizeF.Empty;
                } else {
                    height = System.Math.Max(result.ActualSize.Height, height);
                }
            }
            results[i] = result;
        }
        // Adds the padding and border back using negative amounts. Text 20 high with padding 2
        // becomes 24, and a 1-point non-overlap border then makes it 26.
        if (height > 0f) {
            if (this.currentPage != null)
                height = System.Math.Min(bounds.Height, height);
            if (padding > 0f)
                height = Shrink(height, -padding, false);
            height = Shrink(height, -borderWidth, overlap);
        }
        return height;
    }

    /// <summary>
    /// Gives every cell its full original text as the remainder and an empty size, so the whole row
    /// carries over unchanged.
    /// </summary>
    private void ResetResults(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] row) {
        for (int i = 0; i < count; i++) {
            LanvoDex.Graphics.PdfStringLayoutResult result = new LanvoDex.Graphics.PdfStringLayoutResult();
            result.remainder = row[i];
            result.actualSize = System.Drawing.SizeF.Empty;
            results[i] = result;
        }
    }

    /// <summary>
    /// A spanning cell's width is its own plus each covered column and the spacing between them.
    /// Widths [50,60,70] with spacing 4 and span 2 at column 0 give 50+60+4 = 114. This applies
    /// only when the map length equals the column count.
    /// </summary>
    private float GetCellWidth(int columnIndex) {
        float width = this.columnWidths[columnIndex];
        if (this.columnSpanMap != null && this.columnSpanMap.Length == this.columnWidths.Length) {
            int span = this.columnSpanMap[columnIndex];
            if (span > 1) {
                int length = this.columnSpanMap.Length;
                int end = span + columnIndex;
                float spacing = this.GetTable().Style.CellSpacing;
                for (int i = columnIndex + 1; i < end && i < length; i++) {
                    width += this.columnWidths[i] + spacing;
                    // Covered columns are marked here as well, so callers see them as spanned even
                    // if ValidateColumnSpanMap was not run.
                    this.columnSpanMap[i] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Overlap subtracts the amount once; otherwise it subtracts it twice, once for each side. The
    /// result never goes below 0, and a negative amount grows the value instead.
    /// </summary>
    private static float Shrink(float value, float amount, bool overlap) {
        if (overlap)
            value -= amount;
        else
            value -= amount * 2f;
        if (value < 0f)
            value = 0f;
        return value;
    }

    /// <summary>
    /// Fills the background, strokes the border, then draws the measured text inside the border and
    /// padding.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int columnIndex, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat) {
        LanvoDex.Graphics.PdfCanvas canvas = this.currentPage != null ? this.currentPage.Canvas : this.currentCanvas;
        bool overlap = this.GetTable().Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
        float padding = this.GetTable().Style.CellPadding;
        LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
        LanvoDex.Graphics.PdfBrush background = cellStyle.BackgroundBrush;
        // Covered cells draw nothing and return a fresh empty result.
        if (this.columnSpanMap != null && this.columnSpanMap[columnIndex] == -1)
            return new LanvoDex.Graphics.PdfStringLayoutResult();
        // Outside Overlap mode the cell is first inset by half a pen, so the stroke stays inside
        // the cell. The second inset below then keeps the text clear of the stroke.
        if (!overlap)
            bounds = AdjustForBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        if (background != null) {
            float alpha = this.GetBrushAlpha(background);
            canvas.Save();
            canvas.SetTransparency(alpha);
            // The background is drawn before the border so the border lies on top. Its
            // transparency comes from the brush's alpha.
            canvas.DrawRectangle((LanvoDex.Graphics.PdfPen)null, background, bounds);
            canvas.Restore();
        }
        if (borderPen != null) {
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, (LanvoDex.Graphics.PdfBrush)null, bounds);
            canvas.Restore();
        }
        bounds = AdjustForBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
        if (padding > 0f) {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }
        // An empty result still gets its background and border, but no text.
        if (result.Empty)
            return result;
        LanvoDex.Tables.PdfColumn column = this.GetTable().Columns[columnIndex];
        LanvoDex.Graphics.PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
        if (format == null)
            format = cellStyle.StringFormat;
        System.Drawing.RectangleF textBounds = bounds;
        // A text box with zero width or height takes that dimension from the rectangle the canvas
        // computes from the measured size and format.
        System.Drawing.RectangleF layoutBounds = canvas.GetLayoutRectangle(result.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0f) {
            textBounds.X = layoutBounds.X;
            textBounds.Width = layoutBounds.Width;
        }
        if (textBounds.Height <= 0f) {
            textBounds.Y = layoutBounds.Y;
            textBounds.Height = layoutBounds.Height;
        }
        canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    /// <summary>
    /// Header rows use HeaderStyle, odd row indices use AlternateStyle, and the rest use
    /// DefaultStyle. Row 3 gets the alternate style. A missing style falls back to DefaultStyle and
    /// clears the header flag.
    /// </summary>
    private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle) {
        LanvoDex.Tables.PdfTableStyle style = this.GetTable().Style;
        LanvoDex.Tables.PdfCellStyle cellStyle;
        isHeaderStyle = false;
        if (isHeader) {
            cellStyle = style.HeaderStyle;
            isHeaderStyle = true;
        } else if ((rowIndex & 1) > 0) {
            cellStyle = style.AlternateStyle;
        } else {
            cellStyle = style.DefaultStyle;
        }
        if (cellStyle == null) {
            cellStyle = style.DefaultStyle;
            isHeaderStyle = false;
        }
        return cellStyle;
    }

    /// <summary>
    /// Removes one spacing before each column and one after the last, plus the border. A width of
    /// 500 with 4 columns, spacing 2 and a 1-point Overlap pen leaves 489; with Inside it leaves
    /// 488.
    /// </summary>
    private float[] GetColumnWidths(System.Drawing.RectangleF bounds) {
        int count = this.endColumn - this.startColumn + 1;
        LanvoDex.Tables.PdfTableStyle style = this.GetTable().Style;
        LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
            borderWidth *= 2f;
        float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
        return this.GetTable().Columns.GetWidths(width, this.startColumn, this.endColumn);
    }

    /// <summary>
    /// Leftover values take priority and rowIndex is ignored. The ref index passed to the table is
    /// a local copy, so any change the table makes to it does not reach the caller.
    /// </summary>
    private string[] GetRowValues(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param) {
        string[] values;
        if (this.currentRowValues != null) {
            values = this.currentRowValues;
        } else {
            values = this.GetTable().GetRowValues(ref rowIndex);
            values = this.FilterColumns(values);
        }
        return values;
    }

    /// <summary>
    /// A solid brush uses its colour's alpha. A gradient uses its start colour's alpha, or the
    /// first interpolation colour when both linear colours are empty or fully transparent. Any
    /// other brush counts as opaque.
    /// </summary>
    private float GetBrushAlpha(LanvoDex.Graphics.PdfBrush brush) {
        LanvoDex.Graphics.PdfSolidBrush solidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
        LanvoDex.Graphics.PdfLinearGradientBrush gradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
        float alpha = 1f;
        if (solidBrush != null) {
            alpha = solidBrush.Color.A / 255f;
        } else if (gradientBrush != null) {
            LanvoDex.Graphics.PdfRGBColor startColor = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor endColor = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
            LanvoDex.Graphics.PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null) {
                startColor = colors[0];
                endColor = colors[1];
            }
            bool hasLinearColors = (!startColor.IsEmpty || !endColor.IsEmpty) && (startColor.A != 0 || endColor.A != 0);
            if (!hasLinearColors) {
                LanvoDex.Graphics.PdfColorBlend blend = gradientBrush.InterpolationColors;
                startColor = blend.Colors[0];
            }
            alpha = startColor.A / 255f;
        }
        return alpha;
    }

    /// <summary>
    /// Handler changes to the bounds and start row come back through the refs. When the element
    /// does not raise the event, nothing changes and cancel is false.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex) {
        bool cancel = false;
        if (this.GetElement().RaiseBeginPageLayout) {
            LanvoDex.Tables.LightTableBeginPageLayoutEventArgs args = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            this.GetElement().OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// A finished row leaves LastRowIndex pointing at the next row, so one is subtracted. If rows 0
    /// to 9 completed, LastRowIndex is 10 and 9 is reported; a split row is reported as is.
    /// </summary>
    private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(CellLayoutState state) {
        LanvoDex.Tables.LightTableEndPageLayoutEventArgs args = null;
        if (this.GetElement().RaiseEndPageLayout) {
            LanvoDex.Tables.PdfTableLayoutResult result = this.GetLayoutResult(state);
            int lastRowIndex = state.LastRowIndex;
            if (this.currentRowValues == null)
                lastRowIndex--;
            args = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
            this.GetElement().OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Null args mean no handler, which LayoutRow treats as no changes.
    /// </summary>
    private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle) {
        LanvoDex.Tables.BeginRowLayoutEventArgs args = null;
        if (this.GetTable().RaiseBeginRowLayout) {
            args = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
            this.GetTable().OnBeginRowLayout(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, System.Drawing.RectangleF bounds) {
        bool cancel = false;
        if (this.GetTable().RaiseEndRowLayout) {
            LanvoDex.Tables.EndRowLayoutEventArgs args = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, bounds);
            this.GetTable().OnEndRowLayout(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string value) {
        LanvoDex.Tables.BeginCellLayoutEventArgs args = null;
        if (this.GetTable().RaiseBeginCellLayout) {
            args = new LanvoDex.Tables.BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            this.GetTable().OnBeginCellLayout(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int columnIndex, System.Drawing.RectangleF bounds, string value) {
        if (this.GetTable().RaiseEndCellLayout) {
            LanvoDex.Tables.EndCellLayoutEventArgs args = new LanvoDex.Tables.EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
            this.GetTable().OnEndCellLayout(args);
        }
    }

    /// <summary>
    /// Finished stops the page loop. Bounds spans from the page's start top to the bottom of the
    /// drawn rows and border. LastRowIndex is the next row to draw, or the row that was split.
    /// </summary>
    private class CellLayoutState {
        public bool Finished;

        public LanvoDex.PdfPageBase Page;

        public System.Drawing.RectangleF Bounds;

        public int FirstRowIndex;

        public int LastRowIndex;
    }
}
