/*
 * Lays a PdfTable out onto one or more pages or onto a bare canvas. Layout resolves the column
 * range and starting bounds, then loops page by page through LayoutOnPage, which draws the header
 * rows and then the data rows. Each row goes through LayoutRow, which first measures its cells
 * with MeasureRow and then draws them with DrawCell. Text that does not fit is kept in gjy and
 * resumed on the next page. Shared fields hold the current page, client size, bounds, column
 * widths and span map, and Begin/End page, row and cell events can skip, cancel or adjust work at
 * each stage.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Tables;
using LanvoDex.Graphics;

internal partial class TableLayouter : GridLayoutBase
{
    /// <summary>
    /// Uses the C# as cast, so this is null when gju() returns something other than a PdfTable.
    /// </summary>
    public PdfTable Table {
        get { return gju() as PdfTable; }
    }

    internal TableLayouter(PdfTable table): base(table) {
    }

    /// <summary>
    /// With an empty size, Layout fills the width from the X position to the client width, and
    /// LayoutOnPage fills the height to the page bottom when a page is present.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas graphics, PointF location) {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInRectangle(graphics, bounds);
    }

    public void LayoutInRectangle(PdfCanvas graphics, RectangleF bounds) {
        if (graphics == null) {
            throw new ArgumentNullException(nameof(graphics));
        }

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;

        // The canvas is stored before gjx runs because the layout code falls back to gkd whenever
        // no page (gkb) is set.
        this.gkd = graphics;
        gjx(param);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param) {
        if (param == null) {
            throw new ArgumentNullException(nameof(param));
        }

        PdfTableLayoutFormat format = GetTableFormat(param.Format);
        if (format != null) {
            gki = format.StartColumnIndex;
            gkj = format.EndColumnIndex;
        }

        // An end column of 0 means every column from the start. For example, with 5 columns and a
        // format end of 0, gkj becomes 4.
        if (gkj == 0) {
            gkj = Table.Columns.Count - 1;
        }

        if (gkj < gki) {
            throw new PdfTableException("The start column must be less or equal to the end column.");
        }

        int columnCount = Table.Columns.Count;
        if (gki < 0 || gki >= columnCount || gkj >= columnCount || gkj - gki > columnCount) {
            throw new PdfTableException("The combination of start and end columns is out of the range.");
        }

        // -2 matches neither the header row index (-1) nor any data row index (0 or more), so the
        // first row that needs a break is always pushed to the next page once.
        gkh = -2;
        gjy = null;
        gjz = null;
        gkb = param.Page;

        // The client size comes from the page when there is one, otherwise from the bare canvas.
        // It limits row bottoms and border drawing.
        gkc = gkb != null ? gkb.GetClientSize() : gkd.ClientSize;
        gke = param.Bounds;

        PageLayoutState state = null;
        if (format != null && param.Format.UsePaginateBounds) {
            gke = gju(param);
        }

        // A non-positive width means the table takes the rest of the width. For example, client
        // width 600 with X 50 gives 550. X beyond the client width throws.
        if (gke.Width <= 0f) {
            float width = gkc.Width - gke.X;
            if (width < 0f) {
                throw new PdfTableException("The provided bounds are out of the layout area.");
            }

            gke.Width = width;
        }

        param.Bounds = gke;

        PdfTableStyle style = Table.Style;
        gkf = style.CellSpacing;

        int startRowIndex = 0;
        // When headers come from rows, the first HeaderRowCount rows are header rows, so data
        // layout starts after them.
        if (style.HeaderSource == PdfHeaderSource.Rows) {
            startRowIndex = style.HeaderRowCount;
        }

        // Column widths are computed once from the first page's bounds and reused on every later
        // page.
        gka = GetColumnWidths(param.Bounds);
        bool firstPage = true;

        while (true) {
            // The handler may replace the bounds and the start row, and those values are used for
            // this page.
            bool cancel = RaiseBeginPageLayout(gkb, ref gke, ref startRowIndex);
            if (!cancel) {
                state = LayoutOnPage(startRowIndex, param, firstPage);
                LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null ? endArgs.Cancel : false;
            }

            // gko is set when the rows run out or in one-page mode. Either that or a cancel ends
            // the loop with the last page's result.
            if (cancel || state.gko) {
                return GetLayoutResult(state);
            }

            // Whatever gjx returns for the current page becomes the page for the next pass. Its
            // client size and bounds are refreshed, and rows resume at the index the previous page
            // stopped at.
            gkb = gjx(gkb);
            gkc = gkb != null ? gkb.GetClientSize() : gkd.ClientSize;
            firstPage = false;
            startRowIndex = state.gkq;
            gke = gju(param);
            // A zero height means fill to the page bottom, so on continuation pages the table
            // starts at the top.
            if (gke.Height == 0f) {
                gke.Y = 0f;
            }
        }
    }

    private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format) {
        PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
        // A format that is not a table format is wrapped in a new PdfTableLayoutFormat, so column
        // range settings always have a table format to come from. A null format stays null.
        if (format != null && tableFormat == null) {
            tableFormat = new PdfTableLayoutFormat(format);
        }
        return tableFormat;
    }

    private PdfTableLayoutResult GetLayoutResult(PageLayoutState state) {
        // With no state, the result falls back to the current page, empty bounds and row 0.
        PdfPageBase page = state != null ? state.gkm : gkb;
        RectangleF bounds = state != null ? state.gkn : RectangleF.Empty;
        int lastRowIndex = state != null ? state.gkq : 0;
        return new PdfTableLayoutResult(page, bounds, lastRowIndex, gjz);
    }

    private PageLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage) {
        int rowIndex = startRowIndex;
        RectangleF bounds = gke;
        // A zero height expands to the page bottom. For example, client height 800 with Y 100
        // gives 700. Without a page, a zero height stays zero.
        if (bounds.Height == 0f && gkb != null) {
            bounds.Height = gkc.Height - bounds.Y;
        }

        RectangleF startBounds = bounds;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        if (borderPen != null) {
            // Rows are placed inside the table border. One spacing is also removed from the height
            // and width to leave the trailing gap.
            bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
        }

        bounds.Height -= gkf;
        bounds.Width -= gkf;
        float rowHeight = 0f;
        // The state records the page (gkm), the covered bounds (gkn), whether layout is finished
        // (gko), the first row (gkp) and the row to resume from (gkq).
        PageLayoutState state = new PageLayoutState();
        bool noRoom = false;

        // Headers are drawn on the first page, and on later pages only when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;
        // Row-sourced headers restart at row 0. A zero header row count turns header drawing off.
        if (drawHeader && !headerFromColumns) {
            if (headerRowCount > 0) {
                rowIndex = 0;
            } else {
                drawHeader = false;
            }
        }

        // Any pending remainder of a data row split on the previous page is set aside while
        // headers draw, then restored once the header is done.
        string[] savedRowData = gjy;
        if (drawHeader) {
            gjy = null;
        }

        PdfCanvas canvas = gkb != null ? gkb.Canvas : gkd;

        while (true) {
            string[] row;
            if (drawHeader && headerFromColumns) {
                // Column-sourced header rows use index -1. When there is no header data, header
                // drawing stops and layout moves straight to the data rows.
                rowIndex = -1;
                row = Table.buc();
                if (row == null) {
                    drawHeader = false;
                    rowIndex = startRowIndex;
                    gjy = savedRowData;
                    continue;
                }
                row = FilterColumns(row);
            } else {
                row = GetRowData(rowIndex, param);
            }

            bool stop = row == null;
            if (row == null) {
                state.gko = true;
            } else {
                // Cell spacing is added above each row, and the row's own height is then consumed
                // from the remaining bounds.
                bounds.Y += gkf;
                bounds.Height -= gkf;
                bool pageFull = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= pageFull;
                // A row that got no height while it is a header or the first row of the page means
                // nothing can ever fit, and this later throws.
                noRoom |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
                stop |= noRoom;
            }

            if (stop) {
                break;
            }

            // A column header is a single row. A row header ends when rowIndex reaches
            // HeaderRowCount, and data rows then begin at startRowIndex.
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount)) {
                drawHeader = false;
                rowIndex = startRowIndex;
                gjy = savedRowData;
            }
        }

        // The trailing spacing below the last row is added only if that row actually took space.
        if (rowHeight > 0f) {
            bounds.Y += gkf;
        }

        if (borderPen != null) {
            bounds.Y += borderPen.Width;
        }

        state.gkm = gkb;
        state.gkp = startRowIndex;
        state.gkq = rowIndex;
        state.gkn = startBounds;
        // The recorded height is the vertical distance actually used on this page, from the start
        // Y to the current Y.
        state.gkn.Height = bounds.Y - startBounds.Y;
        RectangleF borderBounds = state.gkn;

        if (borderPen != null) {
            // In overlap mode the border rectangle is pulled up by half a pen width, so the bottom
            // edge sits on the last row rather than below it.
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap) {
                borderBounds.Height -= borderPen.Width / 2f;
            }

            borderBounds = ShrinkByBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

            // The outer border is drawn only when its bottom lies above the client height. The
            // pen's alpha is applied as transparency inside a Save/Restore pair.
            if (borderBounds.Bottom < gkc.Height) {
                PdfRGBColor color = borderPen.Color;
                float alpha = color.A / 255f;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(borderPen, borderBounds);
                canvas.Restore();
            }
        }

        // Without a format, or with the OnePage layout type, layout is marked finished after this
        // page.
        bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
        state.gko |= onePage;

        if (noRoom || (gjy != null && drawHeader)) {
            throw new PdfTableException("The table cannot be laid out in the available space.");
        }

        return state;
    }

    private string[] FilterColumns(string[] row) {
        string[] result = row;
        // When both column bounds are zero the row is returned unchanged. Otherwise the selected
        // slice is copied; for example, gki 1 and gkj 3 copy row[1..3] into a 3-element array.
        if (row != null && (gkj != 0 || gki != 0)) {
            int count = gkj - gki + 1;
            result = new string[count];
            Array.Copy(row, gki, result, 0, count);
        }
        return result;
    }

    private static RectangleF ShrinkByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle) {
        if (pen == null) {
            return bounds;
        }

        float width = pen.Width;
        // Overlap puts the pen centre on the edge, so half the width is moved inward on each side.
        // For example, width 2 gives X+1 and Width-2. Inside keeps the whole stroke within the
        // rectangle, so width 2 gives X+2 and Width-4.
        if (overlapStyle == PdfBorderOverlapStyle.Overlap) {
            float half = width / 2f;
            bounds.X += half;
            bounds.Y += half;
            bounds.Width -= width;
            bounds.Height -= width;
        } else if (overlapStyle == PdfBorderOverlapStyle.Inside) {
            float twice = width * 2f;
            bounds.X += width;
            bounds.Y += width;
            bounds.Width -= twice;
            bounds.Height -= twice;
        } else {
            throw new ArgumentException("Unsupported border overlap style.");
        }

        return bounds;
    }

    /// <summary>
    /// Returns true when the row did not fit or left text over for the next page. rowIndex advances
    /// only when every cell finished, and on completion the remaining text of each cell is written
    /// back into row.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel) {
        int columnCount = gka.Length;
        PdfStringLayoutResult[] results = null;
        bool isHeaderStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
        BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
        bool skipRow = false;
        gkg = null;
        height = 0f;

        // The row event may cancel, skip the row, supply a column span map, swap the cell style or
        // set a minimal height. The span map is normalised before measuring.
        if (rowArgs != null) {
            cancel = rowArgs.Cancel;
            skipRow = rowArgs.Skip;
            gkg = rowArgs.ColumnSpanMap;
            cellStyle = rowArgs.CellStyle;
            ValidateSpanMap();
            height = Math.Max(rowArgs.MinimalHeight, height);
        } else {
            cancel = false;
        }

        if (!cancel) {
            float measuredHeight = MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
            // A measured height of 0 means the row must move to the next page. That 0 is kept, not
            // replaced by the minimal height.
            height = measuredHeight > 0f ? Math.Max(measuredHeight, height) : measuredHeight;
            gjz = results;
        }

        // Nothing is drawn here. The row counts as incomplete if it was never measured, still has
        // remainders, or starts at or below the client bottom.
        if (height <= 0f || cancel) {
            bool incomplete = IsRowIncomplete(results);
            incomplete |= gkc.Height - bounds.Y <= 0f;
            return incomplete;
        }

        bounds.Height = height;
        float bottom = bounds.Y + bounds.Height;
        // A row whose bottom passes the client height on a page is left undrawn. rowIndex is
        // unchanged, so the whole row restarts on the next page.
        if (bottom > gkc.Height && gkb != null) {
            return true;
        }

        bool hasRemainder = false;
        RectangleF cellBounds = bounds;
        PdfCanvas canvas = gkb != null ? gkb.Canvas : gkd;
        int skippedCells = 0;

        if (skipRow) {
            height = 0f;
        } else {
            for (int column = 0; column < columnCount; column++) {
                cellBounds.Width = GetCellWidth(column);
                // Cells covered by a span (-1) get no spacing, no events and no X advance, because
                // the spanning cell's width already includes them.
                bool spanned = gkg != null ? gkg[column] < 0 : false;
                string text = row[column];
                bool skipCell = false;

                if (!spanned) {
                    cellBounds.X += gkf;
                    BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
                    if (cellArgs != null) {
                        skipCell = cellArgs.Skip;
                    }
                    if (skipCell) {
                        skippedCells++;
                    }
                }

                PdfStringLayoutResult result = results[column];
                if (!skipCell && !result.Empty) {
                    bool ignoreColumnFormat = false;
                    if (rowArgs != null) {
                        ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
                    }
                    if (isHeader && isHeaderStyle) {
                        ignoreColumnFormat = true;
                    }
                    result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
                }

                if (!spanned) {
                    RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
                }

                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty) {
                    hasRemainder = true;
                }
                // Each cell's unfinished text replaces its entry, so the same array becomes the
                // data for the row's continuation.
                row[column] = remainder;

                if (!spanned) {
                    cellBounds.X += cellBounds.Width;
                }
            }

            // When the handler skipped every cell, the row takes no vertical space.
            if (skippedCells == columnCount) {
                height = 0f;
            }
        }

        // A remainder keeps the partly drawn row in gjy, so GetRowData returns it again instead of
        // reading the next row.
        if (hasRemainder) {
            gjy = row;
        } else {
            gjy = null;
            rowIndex = rowIndex + 1;
        }

        cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    private void ValidateSpanMap() {
        if (gkg == null) {
            return;
        }

        // Each span above 1 marks the following span-1 entries as -1. For example, [3,0,0,1]
        // becomes [3,-1,-1,1]. A negative value supplied by the handler throws.
        int length = gkg.Length;
        for (int index = 0; index < length; index++) {
            int span = gkg[index];
            if (span > 1) {
                int end = span + index;
                // The inner loop leaves index on the first cell after the span. The decrement
                // undoes the outer loop's increment, so that cell is still checked.
                for (index++; index < end && index < length; index++) {
                    gkg[index] = -1;
                }
                index--;
            } else if (span < 0) {
                throw new PdfTableException("Invalid column span value.");
            }
        }
    }

    private bool IsRowIncomplete(PdfStringLayoutResult[] results) {
        // No results means the row was never measured, which counts as incomplete.
        if (results == null) {
            return true;
        }

        foreach (PdfStringLayoutResult result in results) {
            if (result.Remainder != null && result.Remainder != string.Empty) {
                return true;
            }
        }

        return false;
    }

    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle) {
        int columnCount = row.Length;
        float height = 0f;
        if (gkb != null) {
            // On a page, the height available to the row is the smaller of the space to the client
            // bottom and the remaining bounds height.
            height = Math.Min(gkc.Height - bounds.Y, bounds.Height);
        }

        SizeF cellSize = new SizeF(gka[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float padding = Table.Style.CellPadding;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0f;
        // Border and padding are removed to get the text area. For example, height 100 with an
        // inside border of 1 and padding 3 gives 100-2-6 = 92.
        cellSize.Height = Reduce(cellSize.Height, borderWidth, overlap);
        if (padding > 0f) {
            cellSize.Height = Reduce(cellSize.Height, padding, false);
        }

        results = new PdfStringLayoutResult[columnCount];
        PdfColumnCollection columns = Table.Columns;

        for (int column = 0; column < columnCount; column++) {
            PdfStringLayoutResult result;
            // Spanned cells measure as empty, so they add no height and draw no text.
            if (gkg != null && gkg[column] < 0) {
                result = new PdfStringLayoutResult();
                result.amwk = SizeF.Empty;
            } else {
                string text = row[column];
                cellSize.Width = GetCellWidth(column);
                cellSize.Width = Reduce(cellSize.Width, borderWidth, overlap);
                if (padding > 0f) {
                    cellSize.Width = Reduce(cellSize.Width, padding, false);
                }

                // Null text measures as empty, while an empty string becomes a space so the cell
                // still gets one line of height.
                if (text == null) {
                    text = string.Empty;
                } else if (text.Equals(string.Empty)) {
                    text = " ";
                }

                PdfStringLayouter layouter = new PdfStringLayouter();
                PdfStringFormat format = columns[column].StringFormat;
                if (format == null) {
                    format = cellStyle.StringFormat;
                }

                result = layouter.Layout(text, cellStyle.Font, format, cellSize);

                // When crossing pages is not allowed, any overflowing cell forces a break.
                // Otherwise a break happens only with the FitElement break type and overflowing
                // text.
                bool breakRow = param.Format != null ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                string remainder = result.Remainder;
                if (!Table.AllowCrossPages) {
                    breakRow = !string.IsNullOrEmpty(remainder);
                } else {
                    breakRow &= !string.IsNullOrEmpty(remainder);
                }

                // The first time a row needs a break, every cell keeps its full text and 0 is
                // returned, so the row moves to the next page. On the retry gkh equals rowIndex,
                // and the row is split instead of pushed again.
                if (breakRow && gkh != rowIndex) {
                    FillResults(results, columnCount, row);
                    gkh = rowIndex;
                    return 0f;
                }

                // With no vertical space on a page, the whole text becomes the remainder and the
                // cell takes no height.
                if (cellSize.Height <= 0f && gkb != null) {
                    result = new PdfStringLayoutResult();
                    result.amwh = text;
                    result.amwk = SizeF.Empty;
                } else {
                    height = Math.Max(result.ActualSize.Height, height);
                }
            }

            results[column] = result;
        }

        // The text height is capped by the bounds on a page, and the padding and border are added
        // back through negative amounts. For example, text 20 with padding 3 and an inside border
        // of 1 gives 20+6+2 = 28.
        if (height > 0f) {
            if (gkb != null) {
                height = Math.Min(bounds.Height, height);
            }
            if (padding > 0f) {
                height = Reduce(height, -padding, false);
            }
            height = Reduce(height, -borderWidth, overlap);
        }

        return height;
    }

    private void FillResults(PdfStringLayoutResult[] results, int count, string[] row) {
        for (int index = 0; index < count; index++) {
            PdfStringLayoutResult result = new PdfStringLayoutResult();
            result.amwh = row[index];
            result.amwk = SizeF.Empty;
            results[index] = result;
        }
    }

    private float GetCellWidth(int column) {
        float width = gka[column];
        // The span map is applied only when its length matches the column widths. A span above 1
        // adds the following widths plus spacing; for example, widths [100,80,60] with spacing 2
        // and span 2 at column 0 give 182.
        if (gkg != null && gkg.Length == gka.Length) {
            int span = gkg[column];
            if (span > 1) {
                int length = gkg.Length;
                int end = span + column;
                float spacing = Table.Style.CellSpacing;
                for (int next = column + 1; next < end && next < length; next++) {
                    width += gka[next] + spacing;
                    gkg[next] = -1;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// When once is false the amount is removed from both sides. For example, Reduce(10, 3, false)
    /// is 4. Results below zero clamp to 0, and a negative amount enlarges the value.
    /// </summary>
    private static float Reduce(float value, float amount, bool once) {
        if (once) {
            value -= amount;
        } else {
            value -= amount * 2f;
        }

        if (value < 0f) {
            value = 0f;
        }

        return value;
    }

    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat) {
        PdfCanvas canvas = gkb != null ? gkb.Canvas : gkd;
        bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float padding = Table.Style.CellPadding;
        PdfPen borderPen = cellStyle.BorderPen;
        PdfBrush background = cellStyle.BackgroundBrush;

        // A cell covered by a span draws nothing and returns an empty result, so it leaves no
        // remainder.
        if (gkg != null && gkg[column] == -1) {
            return new PdfStringLayoutResult();
        }

        // When borders do not overlap, the cell rectangle is pulled in by half the pen width
        // before painting, keeping the stroke inside the cell.
        if (!overlap) {
            bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        if (background != null) {
            float alpha = GetBrushAlpha(background);
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle((PdfPen)null, background, bounds);
            canvas.Restore();
        }

        if (borderPen != null) {
            PdfRGBColor color = borderPen.Color;
            float alpha = color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
            canvas.Restore();
        }

        // Removing the border and the padding leaves the area in which the text is placed.
        bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

        if (padding > 0f) {
            bounds.X += padding;
            bounds.Y += padding;
            bounds.Width -= padding * 2f;
            bounds.Height -= padding * 2f;
        }

        if (result.Empty) {
            return result;
        }

        PdfColumn tableColumn = Table.Columns[column];
        // Header cells drawn with the header style, or cells in a row whose event asked for it,
        // use the cell style's format instead of the column's. A null format falls back to the
        // cell style.
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : tableColumn.StringFormat;
        if (format == null) {
            format = cellStyle.StringFormat;
        }

        RectangleF textBounds = bounds;
        RectangleF alignedBounds = canvas.amob(result.ActualSize, textBounds.X, textBounds.Y, format);
        // A non-positive text width or height is replaced by the aligned size from canvas.amob for
        // the measured text at the cell origin.
        if (textBounds.Width <= 0f) {
            textBounds.X = alignedBounds.X;
            textBounds.Width = alignedBounds.Width;
        }

        if (textBounds.Height <= 0f) {
            textBounds.Y = alignedBounds.Y;
            textBounds.Height = alignedBounds.Height;
        }

        canvas.amob(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle) {
        PdfTableStyle style = Table.Style;
        PdfCellStyle cellStyle;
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

    private float[] GetColumnWidths(RectangleF bounds) {
        int columnCount = gkj - gki + 1;
        PdfTableStyle style = Table.Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = borderPen != null ? borderPen.Width : 0f;
        // Inside borders take the pen width on both sides. For example, width 500, spacing 2, 3
        // columns and an inside pen of 1 give 500-8-2 = 490.
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside) {
            borderWidth *= 2f;
        }

        float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        return Table.Columns.bwa(width, gki, gkj);
    }

    private string[] GetRowData(int rowIndex, PdfLayoutParams param) {
        // A row split on the previous page is resumed before any new row is read.
        if (gjy != null) {
            return gjy;
        }

        string[] row = Table.bub(ref rowIndex);
        row = FilterColumns(row);
        return row;
    }

    private float GetBrushAlpha(PdfBrush brush) {
        PdfSolidBrush solidBrush = brush as PdfSolidBrush;
        PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
        float alpha = 1f;

        // Solid brushes take their color's alpha. Gradients take the first linear color, or the
        // first interpolation color when both linear colors are empty or fully transparent. Any
        // other brush is opaque.
        if (solidBrush != null) {
            PdfRGBColor color = solidBrush.Color;
            alpha = color.A / 255f;
        } else if (gradientBrush != null) {
            PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
            PdfRGBColor[] colors = gradientBrush.LinearColors;
            if (colors != null) {
                startColor = colors[0];
                endColor = colors[1];
            }

            if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0)) {
                PdfColorBlend blend = gradientBrush.InterpolationColors;
                startColor = blend.Colors[0];
            }

            alpha = startColor.A / 255f;
        }

        return alpha;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex) {
        bool cancel = false;
        if (this.gju().RaiseBeginPageLayout) {
            LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            this.gju().bva(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
        }
        return cancel;
    }

    private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state) {
        LightTableEndPageLayoutEventArgs args = null;
        if (this.gju().RaiseEndPageLayout) {
            PdfTableLayoutResult result = GetLayoutResult(state);
            int lastRowIndex = state.gkq;
            // gkq points past the last finished row, so when no row is pending the reported last
            // row is one less. For example, rows 0 to 9 finished gives gkq 10 and a report of 9.
            if (this.gjy == null) {
                lastRowIndex--;
            }

            args = new LightTableEndPageLayoutEventArgs(result, state.gkp, lastRowIndex);
            this.gju().bva(args);
        }
        return args;
    }

    private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle) {
        BeginRowLayoutEventArgs args = null;
        // Row and cell events are created and dispatched only when the table's matching Raise flag
        // is set. Otherwise null or false is returned, and callers then use the defaults.
        if (Table.RaiseBeginRowLayout) {
            args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
            Table.bub(args);
        }
        return args;
    }

    private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds) {
        bool cancel = false;
        if (Table.RaiseEndRowLayout) {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
            Table.bub(args);
            cancel = args.Cancel;
        }
        return cancel;
    }

    private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value) {
        BeginCellLayoutEventArgs args = null;
        if (Table.RaiseBeginCellLayout) {
            args = new BeginCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
            Table.bub(args);
        }
        return args;
    }

    private void RaiseEndCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value) {
        if (Table.RaiseEndCellLayout) {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
            Table.bub(args);
        }
    }

    private partial class PageLayoutState  {
        public PageLayoutState() : base()
        {
        }
    }

}
