/*
 * Lays out a grid's header and body rows onto one canvas or onto successive pages of a section.
 * LayoutContent takes the page, canvas and bounds from the layout parameters. It then either
 * splits the columns into chunks that fit the width (when horizontal overflow is allowed) or
 * records one chunk covering every column. LayoutGrid makes one pass over all rows per chunk, and
 * Drawinbounds decides for each row whether it fits, drawing it through SetColumnWidth or
 * SetStringformat. Current page, canvas, bounds and the active column range are shared fields, so
 * Drawinbounds depends on LayoutGrid having set cellint and finalCell first.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Lays out a grid on one or more pages.
/// </summary>
internal class PdfGridLayouter : GridLayoutBase
{
    /// <summary>
    /// Canvas that rows are drawn onto; replaced whenever layout moves to another page or resumes
    /// after a nested grid.
    /// </summary>
    private PdfCanvas _canvas;
    private PdfPageBase _currentPage;
    /// <summary>
    /// Client size of the current page, or of the canvas when there is no page; its Height is the
    /// limit that row bottoms are tested against.
    /// </summary>
    private SizeF _pageForm;
    /// <summary>
    /// Area still available for drawing; Y grows by each drawn row's height and is reset by
    /// AdvancePage.
    /// </summary>
    private RectangleF _currentBounds;
    /// <summary>
    /// Column ranges as {first, last} index pairs, both inclusive; LayoutGrid lays out every row
    /// once per pair.
    /// </summary>
    private List<int[]> _row_Break_points;
    /// <summary>
    /// cellint and finalCell hold the first and last column index of the chunk being drawn, copied
    /// from the current break point.
    /// </summary>
    private int cellint;
    private int finalCell;
    /// <summary>
    /// Start row index handed to begin-page handlers, which may change it.
    /// </summary>
    private int _rowIndex;
    /// <summary>
    /// Top-left of the laid-out area on the current page; GetCurrentResult measures the result
    /// height from its Y.
    /// </summary>
    private PointF _startLocation;
    /// <summary>
    /// Height used instead of the page height when drawing the continuation of a row that has
    /// already broken across a page; zero otherwise.
    /// </summary>
    private float _pageOverFloatHeight;

    /// <summary>Gets parent grid.</summary>
    internal PdfGrid GetGrid()
    {
        // Yields null when the parent element is not a PdfGrid.
        return ParentLayoutElement as PdfGrid;
    }

    internal PdfGridLayouter(PdfGrid grid)
        : base(grid)
    {
        _row_Break_points = new List<int[]>();
    }

    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // An empty size makes LayoutContent keep the canvas client width, because a bounds width
        // of zero or less is not applied.
        RectangleF rect = new RectangleF(location, SizeF.Empty);
        Layout(canvas, rect);
    }

    public void Layout(PdfCanvas canvas, RectangleF bounds)
    {
        int ex = 18;
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("㕝灟㟡㩣㇥㷧㭩㇫㳭", ex));

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        // The canvas must be stored before the base Layout call, because LayoutContent falls back
        // to it when the parameters carry no page.
        _canvas = canvas;
        Layout(param);
    }

    protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
    {
        int ex = 18;
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("㕝灟㟡㩣㇥㷧㭩㇫㳭", ex));

        this._currentPage = param.Page;
        // A supplied page's client size and canvas take precedence over the stored canvas.
        this._pageForm = (this._currentPage == null) ? this._canvas.ClientSize : this._currentPage.GetClientSize();
        this._canvas = (this._currentPage == null) ? this._canvas : this._currentPage.Canvas;
        // Height always comes from the canvas client size; the bounds may only override the width,
        // and only when it is positive.
        this._currentBounds = new RectangleF(param.Bounds.Location, this._canvas.ClientSize);
        if (param.Bounds.Width <= 0)
            this._currentBounds.Width = this._currentBounds.Width;
        else
            this._currentBounds.Width = param.Bounds.Width;
        this._startLocation = param.Bounds.Location;
        // With horizontal overflow, columns are split into width-sized chunks; otherwise the grid
        // is built within the bounds and a single chunk spans all columns, e.g. {0, 4} for five
        // columns.
        if (this.GetGrid().Style.AllowHorizontalOverflow)
        {
            this.GetGrid().CheckGridSize();
            CheckColumnSpan();
        }
        else
        {
            this.GetGrid().BuildUpStructure(this._currentBounds);
            this._row_Break_points.Add(new int[] { 0, this.GetGrid().Columns.Count - 1 });
        }
        PdfGridLayoutResult result = this.LayoutGrid(param);
        return result;
    }

    private PdfGridLayoutResult LayoutGrid(PdfLayoutParams param)
    {
        PdfGridLayoutFormat format = this.GetFormat(param.Format);
        PdfGridEndPageLayoutEventArgs EndPageEventArgs = null;
        PdfGridLayoutResult result = null;
        // Maps each page to the column chunk that first drew on it; Handle later reorders the
        // pages using these keys.
        Dictionary<PdfPageBase, int[]> breakCellValues = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] breakPoint in _row_Break_points)
        {
            cellint = breakPoint[0];
            finalCell = breakPoint[1];
            // A handler that cancels the begin-page event stops every remaining chunk, not just
            // this one.
            if (this.RaiseBeginPageLayout(this._currentPage, ref this._currentBounds, ref this._rowIndex))
                break;

            foreach (PdfGridRow header in GetGrid().Headers)
            {
                this.Drawinbounds(header);
            }

            int rowNumber = 0;
            int rowCount = GetGrid().Rows.Count;
            foreach (PdfGridRow row in GetGrid().Rows)
            {
                rowNumber++;
                // If Y has not moved after drawing, the row drew nothing, which Drawinbounds does
                // when the row would overrun the page bottom.
                float startY = this._currentBounds.Y;
                if (this._currentPage != null && !breakCellValues.ContainsKey(this._currentPage))
                    breakCellValues.Add(this._currentPage, breakPoint);

                LayoutState rowResult = this.Drawinbounds(row);
                bool isRowSkipped = startY == this._currentBounds.Y;

                // Continuation is only attempted when laying out onto pages; on a bare canvas an
                // unfinished row is left as is.
                while (!rowResult.IsFinished() && param.Page != null)
                {
                    PdfGridLayoutResult layoutResult = GetCurrentResult();
                    // For a nested grid that has moved off its starting page, borders of this
                    // row's cells are drawn over the height laid out so far. X steps by each
                    // cell's width, or its column width if larger, and cells covered by a column
                    // span are skipped.
                    if (param.Page != this._currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, layoutResult.Bounds.Height));
                        cellBounds.X += param.Bounds.X;
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            PdfGridCell cell = row.Cells[i];
                            float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.DrawCellBorders(ref this._canvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
                            cellBounds.X += cellWidth;
                            i += cell.ColumnSpan - 1;
                        }
                    }

                    EndPageEventArgs = this.RaiseEndPageLayout(layoutResult);
                    // A skipped row leaves this loop so that the block below can move it whole to
                    // a new page.
                    if (EndPageEventArgs.Cancel || isRowSkipped)
                        break;

                    // Cross-page rows are drawn again on the next page until finished; otherwise a
                    // next page is prepared only when more rows follow, and the loop ends.
                    if (GetGrid().AllowCrossPages)
                    {
                        this._currentPage = AdvancePage(format);
                        rowResult = this.Drawinbounds(row);
                    }
                    else
                    {
                        if (rowNumber < rowCount)
                            this._currentPage = AdvancePage(format);
                        break;
                    }
                }

                // A row that drew nothing is moved to a fresh page unless the begin-page event
                // vetoes it. The old X offset is added to the new page's X, headers are repeated
                // when RepeatHeader is set, and then the row is drawn again.
                if (!rowResult.IsFinished() && param.Page != null && format.Layout != PdfLayoutType.OnePage && isRowSkipped)
                {
                    if (!this.RaiseBeginPageLayout(this._currentPage, ref this._currentBounds, ref this._rowIndex))
                    {
                        this._startLocation.X = this._currentBounds.X;
                        this._currentPage = AdvancePage(format);
                        this._startLocation.Y = this._currentBounds.Y;
                        this._currentBounds.X += this._startLocation.X;
                        if (GetGrid().RepeatHeader)
                        {
                            foreach (PdfGridRow header in GetGrid().Headers)
                            {
                                this.Drawinbounds(header);
                            }
                        }
                        this.Drawinbounds(row);
                    }
                }

                // When the row contained a nested grid, layout resumes on that grid's last page
                // and canvas, just below its bottom.
                if (row.NestedGridLayoutResult != null)
                {
                    this._currentPage = row.NestedGridLayoutResult.Page;
                    this._canvas = this._currentPage.Canvas;
                    this._startLocation = row.NestedGridLayoutResult.Bounds.Location;
                    this._currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                    // If the nested grid crossed pages, this row's cell borders are drawn on every
                    // page after the starting one up to the nested grid's last page. The last page
                    // uses the nested grid's bottom as its height, and the other pages use the
                    // current bounds height.
                    if (param.Page != this._currentPage)
                    {
                        PdfSection section = this._currentPage.Section;
                        int firstPage = section.IndexOf(param.Page) + 1;
                        int lastPage = section.IndexOf(this._currentPage);
                        for (int pageIndex = firstPage; pageIndex < lastPage + 1; pageIndex++)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF location = format.PaginateBounds.Location;
                            float height = pageIndex == lastPage ? row.NestedGridLayoutResult.Bounds.Bottom : this._currentBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                location.X += param.Bounds.X;
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                PdfGridCell cell = row.Cells[i];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                                cell.DrawCellBorders(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                location.X += cellWidth;
                                i += cell.ColumnSpan - 1;
                            }
                        }
                    }
                }
            }

            // A new page is started between column chunks, but not after the last chunk and not in
            // one-page layout.
            if (_row_Break_points.IndexOf(breakPoint) < _row_Break_points.Count - 1
                && param.Page != null
                && format.Layout != PdfLayoutType.OnePage)
            {
                this._currentPage = AdvancePage(format);
            }
        }

        // The result runs from _startLocation down to the current Y on the last page drawn.
        result = GetCurrentResult();
        if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            this.Handle(breakCellValues);
        }
        this.RaiseEndPageLayout(result);
        return result;
    }

    /// <summary>
    /// Pages recorded during layout are detached from their section and removed from the document,
    /// then re-added in strides of c = pages per chunk. For example, with 2 chunks and 4 pages P0
    /// to P3, c is 2, and the order becomes P0, P2, P1, P3, so the column chunks of each row band
    /// sit next to each other. Only PdfNewPage instances are re-added, and the index check prevents
    /// any page being added twice.
    /// </summary>
    private void Handle(Dictionary<PdfPageBase, int[]> breakCellValues)
    {
        PdfDocumentBase doc = this._currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in breakCellValues.Keys)
        {
            page.Section = null;
            pages.Add(page);
            doc.Pages.Remove(page);
        }

        for (int j = 0; j < breakCellValues.Count; j++)
        {
            int c = Math.Max(1, breakCellValues.Count / _row_Break_points.Count);
            for (int a = j; a < breakCellValues.Count; a += c)
            {
                PdfPageBase page = pages[a];
                if (doc.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    doc.Pages.AddPage(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Reports whether a row fits and draws it when it does. For a row with row spans, it sums the
    /// heights of the rows covered by the largest span. If that sum exceeds the remaining bounds
    /// height, each spanning cell is split at the first covered row whose bottom passes the page
    /// height. For example, a span of 4 starting at row 2 that splits at row 4 keeps 2 rows, and
    /// row 4's cell takes the other 2, copying value, format, style and column span and becoming a
    /// merge start.
    /// </summary>
    private LayoutState Drawinbounds(PdfGridRow gridRow)
    {
        LayoutState layoutResult = new LayoutState();
        float rowSpanHeight = 0;
        if (gridRow.RowSpanExists)
        {
            int maxRowSpan = 0;
            int rowIndex = GetGrid().Rows.IndexOf(gridRow);
            foreach (PdfGridCell cell in gridRow.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }
            for (int i = rowIndex; i < rowIndex + maxRowSpan; i++)
            {
                rowSpanHeight += GetGrid().Rows[i].Height;
            }

            if (rowSpanHeight > _currentBounds.Height)
            {
                rowSpanHeight = 0;
                foreach (PdfGridCell cell in gridRow.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int k = rowIndex; k < rowIndex + rowSpan; k++)
                    {
                        rowSpanHeight += GetGrid().Rows[k].Height;
                        if (_currentBounds.Y + rowSpanHeight > _pageForm.Height)
                        {
                            for (int m = 0; m < GetGrid().Rows[rowIndex].Cells.Count; m++)
                            {
                                if (GetGrid().Rows[rowIndex].Cells[m].RowSpan != rowSpan)
                                    continue;

                                int splitRows = k - rowIndex;
                                GetGrid().Rows[rowIndex].Cells[m].RowSpan = splitRows == 0 ? 1 : splitRows;
                                GetGrid().Rows[k].Cells[m].RowSpan = rowSpan - splitRows;
                                GetGrid().Rows[k].Cells[m].StringFormat = GetGrid().Rows[rowIndex].Cells[m].StringFormat;
                                GetGrid().Rows[k].Cells[m].Style = GetGrid().Rows[rowIndex].Cells[m].Style;
                                GetGrid().Rows[k].Cells[m].ColumnSpan = GetGrid().Rows[rowIndex].Cells[m].ColumnSpan;
                                GetGrid().Rows[k].Cells[m].Value = GetGrid().Rows[rowIndex].Cells[m].Value;
                                GetGrid().Rows[k - 1].RowSpanExists = false;
                                GetGrid().Rows[k].Cells[m].IsRowMergeContinue = false;
                                GetGrid().Rows[k].Cells[m].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    rowSpanHeight = 0;
                }
            }
        }

        // A row that has already broken uses its leftover RowBreakHeight rather than its full
        // height.
        float rowHeight = gridRow.RowBreakHeight > 0 ? gridRow.RowBreakHeight : gridRow.Height;
        // A row taller than the whole page is drawn in parts and reported finished when
        // AllowCrossPages is set. Otherwise it is drawn through SetStringformat but reported
        // unfinished, so LayoutGrid moves on after at most one page advance.
        if (rowHeight > _pageForm.Height)
        {
            if (GetGrid().AllowCrossPages)
            {
                layoutResult.SetFinished(true);
                SetColumnWidth(ref layoutResult, gridRow, rowHeight);
            }
            else
            {
                layoutResult.SetFinished(false);
                SetStringformat(ref layoutResult, gridRow, rowHeight);
            }
        }
        else if (_currentBounds.Y + rowHeight > _pageForm.Height || _currentBounds.Y + rowSpanHeight > _pageForm.Height)
        {
            layoutResult.SetFinished(false);
        }
        else
        {
            layoutResult.SetFinished(true);
            SetStringformat(ref layoutResult, gridRow, rowHeight);
        }

        return layoutResult;
    }

    /// <summary>
    /// Draws the portion of a tall row that fits on this page. RowBreakHeight becomes the part that
    /// spills past the page bottom; for example, Y 100, height 900 and page 792 give 208. A cell
    /// holding a nested grid whose height equals the row height sets it to 0 instead.
    /// </summary>
    private void SetColumnWidth(ref LayoutState currentLayoutResult, PdfGridRow Gridrow, float FirstRowHeight)
    {
        PointF startPoint = _currentBounds.Location;
        currentLayoutResult.SetBounds(new RectangleF(startPoint, SizeF.Empty));
        _pageOverFloatHeight = Gridrow.RowBreakHeight > 0 ? _pageForm.Height : 0;
        Gridrow.RowBreakHeight = _currentBounds.Y + FirstRowHeight - _pageForm.Height;
        foreach (PdfGridCell cell in Gridrow.Cells)
        {
            float IndividualCellHeight = cell.CalculateCellHeight();
            if (IndividualCellHeight == FirstRowHeight)
            {
                if (cell.Value is PdfGrid)
                    Gridrow.RowBreakHeight = 0;
                else
                    Gridrow.RowBreakHeight = _currentBounds.Y + FirstRowHeight - _pageForm.Height;
            }
        }

        for (int j = cellint; j <= finalCell; j++)
        {
            bool isRowMergeCellover;
            // A cell whose span reaches beyond this chunk is drawn in merge-over mode; otherwise
            // the cells it covers are marked as merge continuations.
            if (Gridrow.Cells[j].ColumnSpan + j > finalCell + 1)
            {
                isRowMergeCellover = Gridrow.Cells[j].ColumnSpan > 1;
            }
            else
            {
                isRowMergeCellover = false;
            }

            if (!isRowMergeCellover)
            {
                for (int i = 1; i < Gridrow.Cells[j].ColumnSpan; i++)
                {
                    Gridrow.Cells[j + i].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(GetGrid().Columns[j].Width, _pageOverFloatHeight > 0 ? _pageOverFloatHeight : _pageForm.Height);
            // SetFormat is true for an unchanged format, so a customized column format replaces a
            // cell format that was left at its defaults.
            if (!SetFormat(GetGrid().Columns[j].Format) && SetFormat(Gridrow.Cells[j].StringFormat))
                Gridrow.Cells[j].StringFormat = GetGrid().Columns[j].Format;

            PdfStringLayoutResult stringSize = Gridrow.Cells[j].DrawCell(_canvas, new RectangleF(startPoint, size), isRowMergeCellover);
            // While the row still breaks, the cell is marked unfinished and keeps its leftover
            // text, or an empty string when there is none.
            if (Gridrow.RowBreakHeight > 0 && stringSize != null)
            {
                Gridrow.Cells[j].FinishedDrawingCell = false;
                if (stringSize.Remainder == null)
                    Gridrow.Cells[j].RemainingString = string.Empty;
                else
                    Gridrow.Cells[j].RemainingString = stringSize.Remainder;
            }

            // Once any cell leaves the state unfinished, it stays unfinished; otherwise it takes
            // the current cell's finished flag.
            currentLayoutResult.SetFinished(!currentLayoutResult.IsFinished() ? currentLayoutResult.IsFinished() : Gridrow.Cells[j].FinishedDrawingCell);
            startPoint.X += GetGrid().Columns[j].Width;
        }

        // Y advances by the continuation height when the row was already broken, else by the full
        // row height.
        _currentBounds.Y += _pageOverFloatHeight > 0 ? _pageOverFloatHeight : FirstRowHeight;
        currentLayoutResult.SetBounds(new RectangleF(currentLayoutResult.GetBounds().Location, new SizeF(startPoint.X, startPoint.Y)));
    }

    /// <summary>
    /// Draws the chunk's cells at the given height, raised by layoutRowHeight when a cell still
    /// carries leftover text, then advances Y by that height.
    /// </summary>
    private void SetStringformat(ref LayoutState currentLayoutResult, PdfGridRow Gridrow, float LastRowHeight)
    {
        PointF startPoint = _currentBounds.Location;
        currentLayoutResult.SetBounds(new RectangleF(startPoint, SizeF.Empty));
        LastRowHeight = layoutRowHeight(Gridrow, LastRowHeight);
        for (int j = cellint; j <= finalCell; j++)
        {
            for (int i = 1; i < Gridrow.Cells[j].ColumnSpan; i++)
            {
                Gridrow.Cells[j + i].IsCellMergeContinue = true;
            }

            SizeF size = new SizeF(GetGrid().Columns[j].Width, LastRowHeight);
            if (!SetFormat(GetGrid().Columns[j].Format) && SetFormat(Gridrow.Cells[j].StringFormat))
                Gridrow.Cells[j].StringFormat = GetGrid().Columns[j].Format;

            // Under horizontal overflow, a cell whose column span exceeds finalCell, when the
            // chunk is not the last, records finalCell as the row's overflow index.
            if (Gridrow.Grid.Style.AllowHorizontalOverflow
                && Gridrow.Cells[j].ColumnSpan > finalCell
                && finalCell < Gridrow.Cells.Count - 1)
            {
                Gridrow.RowOverflowIndex = finalCell;
            }

            PdfStringLayoutResult stringSize = Gridrow.Cells[j].DrawCell(_canvas, new RectangleF(startPoint, size), false);

            // Text that did not fit is moved, with its format and style, into the first cell after
            // the chunk, so the next chunk's pass draws it.
            if (Gridrow.Grid.Style.AllowHorizontalOverflow
                && Gridrow.RowOverflowIndex > 0
                && Gridrow.Cells[j].ColumnSpan > finalCell
                && stringSize != null
                && stringSize.OverflowText != null)
            {
                Gridrow.Cells[Gridrow.RowOverflowIndex + 1].Value = stringSize.OverflowText;
                Gridrow.Cells[Gridrow.RowOverflowIndex + 1].StringFormat = Gridrow.Cells[j].StringFormat;
                Gridrow.Cells[Gridrow.RowOverflowIndex + 1].Style = Gridrow.Cells[j].Style;
            }

            startPoint.X += GetGrid().Columns[j].Width;
        }

        _currentBounds.Y += LastRowHeight;
        currentLayoutResult.SetBounds(new RectangleF(currentLayoutResult.GetBounds().Location, new SizeF(startPoint.X, startPoint.Y)));
    }

    /// <summary>
    /// Returns the larger of the given height and the measured heights of chunk cells that still
    /// have leftover text. For example, a given height of 20 and one cell measuring 35 return 35,
    /// and cells with null or empty leftover text are ignored.
    /// </summary>
    private float layoutRowHeight(PdfGridRow gridRow, float result)
    {
        float height = 0;
        for (int j = cellint; j <= finalCell; j++)
        {
            if (string.IsNullOrEmpty(gridRow.Cells[j].RemainingString))
                continue;
            height = Math.Max(height, gridRow.Cells[j].CalculateCellHeight());
        }

        return Math.Max(result, height);
    }

    /// <summary>
    /// Handlers run only when the parent enables the event; the bounds and start row they set are
    /// written back through the refs, and their Cancel value is returned.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase currentPage, ref RectangleF beginCellRectangle, ref int beginLayoutRow)
    {
        bool cancel = false;
        if (ParentLayoutElement.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs bl = new PdfGridBeginPageLayoutEventArgs(beginCellRectangle, currentPage, beginLayoutRow);
            ParentLayoutElement.OnBeginPageLayout(bl);
            cancel = bl.Cancel;
            beginCellRectangle = bl.Bounds;
            beginLayoutRow = bl.StartRowIndex;
        }

        return cancel;
    }

    /// <summary>
    /// The event args are created even when no handler runs, so callers can always read Cancel from
    /// them.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs EndPageEventArgs = new PdfGridEndPageLayoutEventArgs(result);
        if (ParentLayoutElement.RaiseEndPageLayout)
        {
            ParentLayoutElement.OnEndPageLayout(EndPageEventArgs);
        }

        return EndPageEventArgs;
    }

    /// <summary>
    /// Returns true only when every checked property matches a freshly constructed PdfStringFormat,
    /// meaning the format has not been customized.
    /// </summary>
    private bool SetFormat(PdfStringFormat format)
    {
        PdfStringFormat defaultFormat = new PdfStringFormat();
        if (format.Alignment != defaultFormat.Alignment)
            return false;
        if (format.CharacterSpacing != defaultFormat.CharacterSpacing)
            return false;
        if (format.ClipPath != defaultFormat.ClipPath)
            return false;
        if (format.FirstLineIndent != defaultFormat.FirstLineIndent)
            return false;
        if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor)
            return false;
        if (format.LineAlignment != defaultFormat.LineAlignment)
            return false;
        if (format.LineLimit != defaultFormat.LineLimit)
            return false;
        if (format.LineSpacing != defaultFormat.LineSpacing)
            return false;
        if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces)
            return false;
        if (format.NoClip != defaultFormat.NoClip)
            return false;
        if (format.ParagraphIndent != defaultFormat.ParagraphIndent)
            return false;
        if (format.RightToLeft != defaultFormat.RightToLeft)
            return false;
        if (format.SubSuperScript != defaultFormat.SubSuperScript)
            return false;
        if (format.WordSpacing != defaultFormat.WordSpacing)
            return false;

        return format.WordWrap == defaultFormat.WordWrap;
    }

    /// <summary>
    /// Splits the columns into chunks that fit the bounds width. With a width of 100 and four
    /// columns of 40, the total passes 100 at column 2, so {0, 1} is recorded (40 + 40 = 80 fits),
    /// and counting restarts at column 2.
    /// </summary>
    private void CheckColumnSpan()
    {
        int val = 0;
        int last = 0;
        float width = 0;
        float f = _currentBounds.Width;
        for (int j = 0; j < GetGrid().Columns.Count; j++)
        {
            width += GetGrid().Columns[j].Width;
            if (width > f)
            {
                float chunkWidth = 0;
                for (int i = val; i <= j; i++)
                {
                    chunkWidth += GetGrid().Columns[i].Width;
                    if (chunkWidth > f)
                        break;
                    last = i;
                }

                _row_Break_points.Add(new int[] { val, last });
                val = last + 1;
                width = 0;
            }
        }

        // The remaining columns always form the final chunk, even when no split occurred.
        _row_Break_points.Add(new int[] { val, GetGrid().Columns.Count - 1 });
    }

    /// <summary>
    /// Moves to the section's next existing page, or appends one when the current page is last. It
    /// resets the canvas, page size and bounds to the page's client area, and a non-empty
    /// PaginateBounds overrides X, Y and height but not width.
    /// </summary>
    public PdfNewPage AdvancePage(PdfTextLayout format)
    {
        PdfSection _section = _currentPage.Section;
        PdfNewPage nextpage = null;
        int pageindex = _section.IndexOf(_currentPage);
        if (pageindex != _section.Count - 1)
            nextpage = _section[pageindex + 1];
        else
            nextpage = _section.Add();

        _pageForm = nextpage == null ? _canvas.ClientSize : nextpage.GetClientSize();
        _canvas = nextpage.Canvas;
        _currentBounds = new RectangleF(PointF.Empty, nextpage.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            _currentBounds.X = format.PaginateBounds.X;
            _currentBounds.Y = format.PaginateBounds.Y;
            _currentBounds.Height = format.PaginateBounds.Size.Height;
        }

        return nextpage;
    }

    /// <summary>
    /// A grid layout format is returned as is, any other text layout is wrapped, and null stays
    /// null.
    /// </summary>
    private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat localFormat = format as PdfGridLayoutFormat;
        if (format != null && localFormat == null)
            localFormat = new PdfGridLayoutFormat(format);
        return localFormat;
    }

    /// <summary>
    /// Result width is the current bounds width; its height is the distance from the start Y down
    /// to the current Y.
    /// </summary>
    private PdfGridLayoutResult GetCurrentResult()
    {
        RectangleF bounds = new RectangleF(_startLocation, new SizeF(_currentBounds.Width, _currentBounds.Y - _startLocation.Y));
        return new PdfGridLayoutResult(_currentPage, bounds);
    }

    /// <summary>
    /// Per-row result from Drawinbounds: whether the row finished, plus the bounds it covered; a
    /// new instance starts unfinished with empty bounds.
    /// </summary>
    internal class LayoutState
    {
        private bool _isFinished;
        private RectangleF _bounds;

        public bool IsFinished()
        {
            return _isFinished;
        }

        public void SetFinished(bool value)
        {
            _isFinished = value;
        }

        public RectangleF GetBounds()
        {
            return _bounds;
        }

        public void SetBounds(RectangleF value)
        {
            _bounds = value;
        }

        public LayoutState()
        {
            _bounds = default(RectangleF);
        }
    }
}
