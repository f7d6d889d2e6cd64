using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Grid;
using LanvoDex.Graphics;

internal class GridLayouter : GridLayoutBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal PdfGrid GetGrid() {
        return GetElement() as PdfGrid;
    }

    internal GridLayouter(PdfGrid grid)
        : base(grid) {
        columnRanges = new List<int[]>();
    }

    /// <summary>
    /// Starts with a zero size. Layout reads a zero width as "use the canvas client width".
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, PointF location) {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// The canvas is stored before DoLayout so that Layout can fall back on it when the parameters
    /// carry no page.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds) {
        if (canvas == null) {
            throw new ArgumentNullException(PdfNamedAction.b("煡煣焯省ꕨ暪殬昮漰樲漴", 16));
        }
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        currentCanvas = canvas;
        DoLayout(layoutParams);
    }

    /// <summary>
    /// Sets up the page, canvas and bounds, and decides which column ranges to draw. It then hands
    /// all drawing to LayoutOnPages.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param) {
        if (param == null) {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        currentPage = param.Page;
        // With a page, the size comes from the page client area and drawing goes to the page
        // canvas. Without one, the canvas stored by LayoutInBounds is used for both.
        currentPageSize = (currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize;
        currentCanvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
        // The height always comes from the canvas client size. The width comes from the requested
        // bounds only when it is positive. For example, bounds (10,20,0,0) on a 500x700 canvas
        // give (10,20,500,700).
        currentBounds = new RectangleF(param.Bounds.Location, currentCanvas.ClientSize);
        currentBounds.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : currentBounds.Width;
        // startLocation marks the top-left corner of the result. GetLayoutResult measures the used
        // height from its Y.
        startLocation = param.Bounds.Location;
        // With horizontal overflow, columns keep their natural widths and are split into ranges
        // that each fit the width. Otherwise the widths are fitted to the bounds and one range
        // covers every column.
        if (GetGrid().Style.AllowHorizontalOverflow) {
            GetGrid().MeasureColumnsWidth();
            DetermineColumnRanges();
        } else {
            GetGrid().MeasureColumnsWidth(currentBounds);
            columnRanges.Add(new int[2]
            {
                0,
                GetGrid().Columns.Count - 1
            });
        }
        return LayoutOnPages(param);
    }

    /// <summary>
    /// For each column range, draws the headers and then every row, moving to another page when a
    /// row does not fit. It records which range each page holds so the pages can be reordered at
    /// the end.
    /// </summary>
    private PdfGridLayoutResult LayoutOnPages(PdfLayoutParams param) {
        PdfGridLayoutFormat format = GetGridLayoutFormat(param.Format);
        PdfGridLayoutResult result = null;
        // Maps each page to the first column range drawn on it. ReorderPages walks these keys in
        // insertion order.
        Dictionary<PdfPageBase, int[]> pageColumns = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] range in columnRanges) {
            startColumn = range[0];
            endColumn = range[1];
            // A begin-page handler may move the bounds, change the start row or cancel. Cancelling
            // stops all remaining ranges.
            if (OnBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex)) {
                break;
            }
            foreach (PdfGridRow header in GetGrid().Headers) {
                DrawRow(header);
            }
            int rowIndex = 0;
            int rowCount = GetGrid().Rows.Count;
            foreach (PdfGridRow row in GetGrid().Rows) {
                rowIndex++;
                float rowStartY = currentBounds.Y;
                if (currentPage != null && !pageColumns.ContainsKey(currentPage)) {
                    pageColumns.Add(currentPage, range);
                }
                RowLayoutState state = DrawRow(row);
                // True when the row drew nothing because it did not fit at the current position.
                // This ends the retry loop and sends the row to the fresh-page block below.
                bool nothingDrawn = rowStartY == currentBounds.Y;
                // Without a page in the parameters there is nowhere to continue, so an unfinished
                // row is left as it is.
                while (!state.GetFinished() && param.Page != null) {
                    PdfGridLayoutResult pageResult = GetLayoutResult();
                    // For a nested grid that has moved past its starting page, the row's cells are
                    // drawn again on the current canvas. They start at the paginate origin shifted
                    // by the grid's X and use the height of the part already laid out.
                    if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                            PdfGridCell cell = row.Cells[cellIndex];
                            // Uses the wider of the cell width and the column width.
                            float width = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                            cell.DrawCell(ref currentCanvas, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
                            cellBounds.X += width;
                            // Skips the columns covered by a span. With ColumnSpan 3 at index 1,
                            // this adds 2, and the loop increment then moves on to index 4.
                            cellIndex += cell.ColumnSpan - 1;
                        }
                    }
                    PdfGridEndPageLayoutEventArgs endArgs = OnEndPageLayout(pageResult);
                    // Stops when a handler cancels, or when the row made no progress. A row with
                    // no progress is moved by the block after this loop.
                    if (endArgs.Cancel || nothingDrawn) {
                        break;
                    }
                    // Rows are not split here. A new page is prepared only if more rows follow,
                    // and the row stays unfinished.
                    if (!GetGrid().AllowCrossPages) {
                        if (rowIndex < rowCount) {
                            currentPage = AdvancePage(format);
                        }
                        break;
                    }
                    // Moves to the next page, reusing an existing page or adding one, and draws
                    // the rest of the row there. This repeats until the row finishes.
                    currentPage = AdvancePage(format);
                    state = DrawRow(row);
                }
                // A row that drew nothing is moved whole to a new page. When RepeatHeader is set,
                // the headers are drawn there first. OnePage layout never takes this path.
                if (!state.GetFinished() && param.Page != null && format.Layout != PdfLayoutType.OnePage && nothingDrawn) {
                    // The current X is kept and added back after AdvancePage resets the bounds, so
                    // the grid keeps its horizontal offset on the new page.
                    startLocation.X = currentBounds.X;
                    currentPage = AdvancePage(format);
                    OnBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
                    startLocation.Y = currentBounds.Y;
                    currentBounds.X += startLocation.X;
                    if (GetGrid().RepeatHeader) {
                        foreach (PdfGridRow header in GetGrid().Headers) {
                            DrawRow(header);
                        }
                    }
                    DrawRow(row);
                }
                // When the row holds a nested grid that laid itself out, layout resumes on the
                // page where that grid ended, just below its bottom.
                if (row.NestedGridLayoutResult != null) {
                    currentPage = row.NestedGridLayoutResult.Page;
                    currentCanvas = currentPage.Canvas;
                    startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid ended on a later page, the row's cells are drawn on each
                    // page after the starting page through the ending page. The last page gets a
                    // height up to the nested grid's bottom; the others get the full bounds
                    // height.
                    if (param.Page != currentPage) {
                        PdfSection section = currentPage.Section;
                        int firstIndex = section.IndexOfPage(param.Page) + 1;
                        int lastIndex = section.IndexOfPage(currentPage);
                        for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++) {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
                                location.X += param.Bounds.X;
                            }
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++) {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float width = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.DrawCell(ref pageCanvas, new RectangleF(location, new SizeF(width, height)));
                                location.X += width;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }
            // Each range except the last ends by moving to a new page, unless there is no page or
            // the layout is OnePage.
            if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage) {
                currentPage = AdvancePage(format);
            }
        }
        result = GetLayoutResult();
        // With NextPage overflow, pages are regrouped by row band instead of by column range.
        if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage) {
            ReorderPages(pageColumns);
        }
        OnEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Removes every recorded page from its section and from the document. It then adds them back
    /// in a strided order.
    /// </summary>
    private void ReorderPages(Dictionary<PdfPageBase, int[]> pageColumns) {
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in pageColumns.Keys) {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }
        for (int start = 0; start < pageColumns.Count; start++) {
            // step is the number of pages per column range. For example, 6 pages and 2 ranges give
            // step 3: start 0 adds pages 0 and 3, start 1 adds 1 and 4, start 2 adds 2 and 5.
            // Later starts find those pages already present and skip them. Pages that are not
            // PdfNewPage are not added back.
            int step = Math.Max(1, pageColumns.Count / columnRanges.Count);
            for (int index = start; index < pageColumns.Count; index += step) {
                PdfPageBase page = pages[index];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage) {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether a row fits at the current Y, draws it if so, and reports whether it
    /// finished. Row spans that would run past the page bottom are split first.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row) {
        RowLayoutState state = new RowLayoutState();
        float spanHeight = 0f;
        // spanHeight becomes the total height of the rows covered by the largest row span in this
        // row. It stays 0 when no cell spans rows.
        if (row.RowSpanExists) {
            int maxSpan = 0;
            int rowIndex = GetGrid().Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells) {
                maxSpan = Math.Max(maxSpan, cell.RowSpan);
            }
            for (int index = rowIndex; index < rowIndex + maxSpan; index++) {
                spanHeight += GetGrid().Rows[index].Height;
            }
            // When the spanned rows are taller than the bounds, each spanning cell is split at the
            // first row that would cross the page bottom. The starting cell keeps the rows that
            // fit. The cell in the crossing row takes the remaining span, the same value, format,
            // style and column span, and becomes a new merge start.
            if (spanHeight > currentBounds.Height) {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells) {
                    int rowSpan = cell.RowSpan;
                    for (int index = rowIndex; index < rowIndex + rowSpan; index++) {
                        spanHeight += GetGrid().Rows[index].Height;
                        if (currentBounds.Y + spanHeight > currentPageSize.Height) {
                            for (int cellIndex = 0; cellIndex < GetGrid().Rows[rowIndex].Cells.Count; cellIndex++) {
                                if (GetGrid().Rows[rowIndex].Cells[cellIndex].RowSpan != rowSpan) {
                                    continue;
                                }
                                // For example, a span of 4 starting at row 2 and crossing at row 4
                                // gives splitSpan 2. Row 2 keeps span 2 and row 4 gets span 2. A
                                // crossing at the first row gives the start cell span 1 instead of
                                // 0.
                                int splitSpan = index - rowIndex;
                                GetGrid().Rows[rowIndex].Cells[cellIndex].RowSpan = (splitSpan == 0) ? 1 : splitSpan;
                                GetGrid().Rows[index].Cells[cellIndex].RowSpan = rowSpan - splitSpan;
                                GetGrid().Rows[index].Cells[cellIndex].StringFormat = GetGrid().Rows[rowIndex].Cells[cellIndex].StringFormat;
                                GetGrid().Rows[index].Cells[cellIndex].Style = GetGrid().Rows[rowIndex].Cells[cellIndex].Style;
                                GetGrid().Rows[index].Cells[cellIndex].ColumnSpan = GetGrid().Rows[rowIndex].Cells[cellIndex].ColumnSpan;
                                GetGrid().Rows[index].Cells[cellIndex].Value = GetGrid().Rows[rowIndex].Cells[cellIndex].Value;
                                GetGrid().Rows[index - 1].RowSpanExists = false;
                                GetGrid().Rows[index].Cells[cellIndex].IsRowMergeContinue = false;
                                GetGrid().Rows[index].Cells[cellIndex].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // Reset for each cell, because each cell's span is measured again from the row
                    // top.
                    spanHeight = 0f;
                }
            }
        }
        // A positive RowBreakHeight is the part of a broken row still to draw. It is used in place
        // of the full row height.
        float rowHeight = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page can never fit on one. It is broken across pages when that
        // is allowed; otherwise it is drawn in one piece and reported unfinished.
        if (rowHeight > currentPageSize.Height) {
            if (GetGrid().AllowCrossPages) {
                state.SetFinished(true);
                DrawBrokenRow(ref state, row, rowHeight);
            } else {
                state.SetFinished(false);
                DrawRowCells(ref state, row, rowHeight);
            }
        } else if (currentBounds.Y + rowHeight > currentPageSize.Height || currentBounds.Y + spanHeight > currentPageSize.Height) {
            state.SetFinished(false);
        } else {
            state.SetFinished(true);
            DrawRowCells(ref state, row, rowHeight);
        }
        return state;
    }

    /// <summary>
    /// Draws the part of a page-tall row that fits on this page. RowBreakHeight stores how much is
    /// left, so the next DrawRow call draws the remainder.
    /// </summary>
    private void DrawBrokenRow(ref RowLayoutState state, PdfGridRow row, float height) {
        PointF location = currentBounds.Location;
        state.SetBounds(new RectangleF(location, SizeF.Empty));
        // breakRowHeight is the page height when this is a continuation piece, and 0 on the first
        // piece.
        breakRowHeight = (row.RowBreakHeight > 0f) ? currentPageSize.Height : 0f;
        // For example, Y=100 and height 900 on a 700-high page leave 300 to draw on the next page.
        row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
        foreach (PdfGridCell cell in row.Cells) {
            float cellHeight = cell.MeasureHeight();
            // If a cell exactly as tall as the row holds a nested grid, no remainder is kept for
            // the row. Any other such cell keeps the overflow amount.
            if (cellHeight == height) {
                if (cell.Value is PdfGrid) {
                    row.RowBreakHeight = 0f;
                } else {
                    row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
                }
            }
        }
        for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++) {
            // A cell whose span runs past the range's last column is passed to Draw flagged. The
            // columns it would cover are then not marked as merged.
            bool exceedsRange = row.Cells[columnIndex].ColumnSpan + columnIndex > endColumn + 1 && row.Cells[columnIndex].ColumnSpan > 1;
            if (!exceedsRange) {
                for (int span = 1; span < row.Cells[columnIndex].ColumnSpan; span++) {
                    row.Cells[columnIndex + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(GetGrid().Columns[columnIndex].Width, (breakRowHeight > 0f) ? breakRowHeight : currentPageSize.Height);
            // The column format is applied only when the cell still has the default format, so an
            // explicit cell format takes precedence.
            if (!IsDefaultFormat(GetGrid().Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat)) {
                row.Cells[columnIndex].StringFormat = GetGrid().Columns[columnIndex].Format;
            }
            PdfStringLayoutResult layoutResult = row.Cells[columnIndex].Draw(currentCanvas, new RectangleF(location, size), exceedsRange);
            // Text that did not fit is kept on the cell as RemainingString, and the cell is marked
            // unfinished.
            if (row.RowBreakHeight > 0f && layoutResult != null) {
                row.Cells[columnIndex].FinishedDrawingCell = false;
                row.Cells[columnIndex].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
            }
            // The row counts as finished only if every cell in the range finished.
            state.SetFinished(state.GetFinished() && row.Cells[columnIndex].FinishedDrawingCell);
            location.X += GetGrid().Columns[columnIndex].Width;
        }
        // Y moves by a full page on a continuation piece and by the whole row height on the first
        // piece.
        currentBounds.Y += (breakRowHeight > 0f) ? breakRowHeight : height;
        // The size part holds the end X after the last column and the unchanged start Y. It is not
        // a width and height.
        state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    /// <summary>
    /// Draws a row in one piece at the current Y, each cell in its column width, then moves Y down
    /// by the row height.
    /// </summary>
    private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height) {
        PointF location = currentBounds.Location;
        state.SetBounds(new RectangleF(location, SizeF.Empty));
        // The height grows to fit any cell that still has leftover text from a broken row.
        height = MeasureRowHeight(row, height);
        for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++) {
            bool exceedsRange = columnIndex > endColumn + 1 && row.Cells[columnIndex].ColumnSpan > 1;
            if (!exceedsRange) {
                for (int span = 1; span < row.Cells[columnIndex].ColumnSpan; span++) {
                    row.Cells[columnIndex + span].IsCellMergeContinue = true;
                }
            }
            SizeF size = new SizeF(GetGrid().Columns[columnIndex].Width, height);
            if (!IsDefaultFormat(GetGrid().Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat)) {
                row.Cells[columnIndex].StringFormat = GetGrid().Columns[columnIndex].Format;
            }
            // In overflow mode, a cell spanning past the range end records the column where the
            // row was cut. Text that overflowed it is then moved into the cell just after that
            // column, with the same format and style, so the next range shows it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[columnIndex].ColumnSpan > endColumn && endColumn < row.Cells.Count - 1) {
                row.RowOverflowIndex = endColumn;
            }
            PdfStringLayoutResult layoutResult = row.Cells[columnIndex].Draw(currentCanvas, new RectangleF(location, size), exceedsRange);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[columnIndex].ColumnSpan > endColumn && layoutResult != null && layoutResult.OverflowRemainder != null) {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.OverflowRemainder;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[columnIndex].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[columnIndex].Style;
            }
            location.X += GetGrid().Columns[columnIndex].Width;
        }
        currentBounds.Y += height;
        state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
    }

    /// <summary>
    /// Returns the larger of the given height and the tallest cell in the range that has remaining
    /// text. Cells without remaining text are not measured.
    /// </summary>
    private float MeasureRowHeight(PdfGridRow row, float height) {
        float maxHeight = 0f;
        for (int i = startColumn; i <= endColumn; i++) {
            if (!string.IsNullOrEmpty(row.Cells[i].RemainingString)) {
                maxHeight = Math.Max(maxHeight, row.Cells[i].MeasureHeight());
            }
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// Raises the begin event only when it is enabled, and writes back any bounds and start row the
    /// handler changed. Returns whether the handler cancelled.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow) {
        bool result = false;
        if (GetElement().RaiseBeginPageLayout) {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            GetElement().FirePageLayout(args);
            result = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return result;
    }

    /// <summary>
    /// Always returns the event args, so callers can read Cancel. Cancel keeps its initial value
    /// when the event is not raised.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs OnEndPageLayout(PdfLayoutResult layoutResult) {
        PdfGridEndPageLayoutEventArgs result = new PdfGridEndPageLayoutEventArgs(layoutResult);
        if (GetElement().RaiseEndPageLayout) {
            GetElement().FirePageLayout(result);
        }
        return result;
    }

    /// <summary>
    /// Compares each listed property with a freshly constructed format. True means all of them
    /// still hold their default values.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format) {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        return format.Alignment == defaultFormat.Alignment
            && format.CharacterSpacing == defaultFormat.CharacterSpacing
            && format.ClipPath == defaultFormat.ClipPath
            && format.FirstLineIndent == defaultFormat.FirstLineIndent
            && format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor
            && format.LineAlignment == defaultFormat.LineAlignment
            && format.LineLimit == defaultFormat.LineLimit
            && format.LineSpacing == defaultFormat.LineSpacing
            && format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces
            && format.NoClip == defaultFormat.NoClip
            && format.ParagraphIndent == defaultFormat.ParagraphIndent
            && format.RightToLeft == defaultFormat.RightToLeft
            && format.SubSuperScript == defaultFormat.SubSuperScript
            && format.WordSpacing == defaultFormat.WordSpacing
            && format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Splits the columns, from left to right, into consecutive ranges that fit the bounds width.
    /// </summary>
    private void DetermineColumnRanges() {
        int rangeStart = 0;
        int rangeEnd = 0;
        float totalWidth = 0f;
        float width = currentBounds.Width;
        for (int columnIndex = 0; columnIndex < GetGrid().Columns.Count; columnIndex++) {
            totalWidth += GetGrid().Columns[columnIndex].Width;
            // When the running total passes the width, the range is closed at the last column that
            // still fit from rangeStart. For example, widths 200, 200 and 200 in a width of 500:
            // at column 2 the total is 600, so range [0,1] is closed and the next range starts at
            // column 2.
            if (totalWidth > width) {
                float rangeWidth = 0f;
                for (int index = rangeStart; index <= columnIndex; index++) {
                    rangeWidth += GetGrid().Columns[index].Width;
                    if (rangeWidth > width) {
                        break;
                    }
                    rangeEnd = index;
                }
                columnRanges.Add(new int[2]
                {
                    rangeStart,
                    rangeEnd
                });
                rangeStart = rangeEnd + 1;
                totalWidth = 0f;
            }
        }
        // The last range takes every column after the final split, or all columns when nothing was
        // split.
        columnRanges.Add(new int[2]
        {
            rangeStart,
            GetGrid().Columns.Count - 1
        });
    }

    /// <summary>
    /// Moves to the page after the current one in its section, adding a page when the current one
    /// is the last. It then resets the canvas, size and bounds to that page.
    /// </summary>
    public PdfNewPage AdvancePage(PdfTextLayout format) {
        PdfSection section = currentPage.Section;
        PdfNewPage result = null;
        int index = section.IndexOfPage(currentPage);
        if (index != section.Count - 1) {
            result = section[index + 1];
        } else {
            result = section.Add();
        }
        currentPageSize = (result != null) ? result.GetClientSize() : currentCanvas.ClientSize;
        currentCanvas = result.Canvas;
        currentBounds = new RectangleF(PointF.Empty, result.GetClientSize());
        // Non-empty paginate bounds set the start position and the usable height. The width stays
        // the page client width.
        if (format.PaginateBounds != RectangleF.Empty) {
            RectangleF paginateBounds = format.PaginateBounds;
            currentBounds.X = paginateBounds.X;
            currentBounds.Y = paginateBounds.Y;
            currentBounds.Height = paginateBounds.Size.Height;
        }
        return result;
    }

    /// <summary>
    /// Wraps a plain text layout format in a grid layout format. A null layout stays null.
    /// </summary>
    private PdfGridLayoutFormat GetGridLayoutFormat(PdfTextLayout layout) {
        PdfGridLayoutFormat pdfGridLayoutFormat = layout as PdfGridLayoutFormat;
        if (pdfGridLayoutFormat == null && layout != null) {
            pdfGridLayoutFormat = new PdfGridLayoutFormat(layout);
        }
        return pdfGridLayoutFormat;
    }

    /// <summary>
    /// The bounds run from startLocation down to the current Y and use the current width.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult() {
        RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
        return new PdfGridLayoutResult(currentPage, bounds);
    }

    /// <summary>
    /// Result of drawing a row: whether all of it was drawn, and the bounds set for it.
    /// </summary>
    internal class RowLayoutState
    {
        private bool finished;

        private RectangleF bounds;

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetFinished() {
            return finished;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetFinished(bool value) {
            finished = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public RectangleF GetBounds() {
            return bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetBounds(RectangleF value) {
            bounds = value;
        }

        public RowLayoutState() {
            bounds = default(RectangleF);
        }
    }
}
