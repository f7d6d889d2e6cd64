/*
 * Lays out a PdfGrid row by row onto a bare canvas or onto one or more PDF pages. A public Layout
 * call fixes the canvas and bounds. The protected Layout then measures column widths and, when
 * horizontal overflow is allowed, splits the columns into ranges. PdfGridLayouter walks each
 * column range, drawing headers and rows through _LayoutRow, which chooses _DrawRow or
 * _DrawRowWithBreak. All these methods share mutable state: the current page, canvas, client area,
 * the active column range, and LayoutBounds, whose Y is the drawing cursor that advances as rows
 * are drawn. GetNextPage must reset that state before more rows are drawn, and begin- and end-page
 * events are raised around the pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

/// <summary>
/// Represents layouting results implementation.
/// </summary>
internal class GridLayouter : LayoutBase
{
    #region Inner class

    /// <summary>
    /// Represents inner class, for saving the row layout information.
    /// </summary>
    internal class RowLayoutState
    {
        /// <summary>
        /// Set in every branch of _LayoutRow; false tells PdfGridLayouter the row still needs
        /// another page or was not drawn where it stood.
        /// </summary>
        bool _Finished;
        /// <summary>
        /// After drawing, the location is the row's top-left and the size holds the absolute X
        /// reached after the last column and the row's starting Y, not a true width and height.
        /// </summary>
        RectangleF _Bounds = new RectangleF();

        /// <summary>
        /// Gets or sets whether the row was completely drawn.
        /// </summary>
        public bool Finished
        {
            get
            {
                return _Finished;
            }
            set
            {
                this._Finished = value;
            }
        }

        /// <summary>
        /// Gets or sets bounds of the drawn row.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return _Bounds;
            }
            set
            {
                this._Bounds = value;
            }
        }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GridLayouter"></see> class.
    /// </summary>
    /// <param name="parent">Parent.</param>
    internal GridLayouter(PdfGrid parent)
        : base(parent)
    { }
    #endregion

    #region Fields
    /// <summary>
    /// Canvas on which the grid is drawn.
    /// </summary>
    PdfCanvas _Canvas;
    /// <summary>
    /// Page currently drawn on; null when the layout params carry no page, in which case drawing
    /// stays on the canvas given to the public Layout.
    /// </summary>
    PdfPageBase _ForPage;
    /// <summary>
    /// Client area of the page on which grid will be drawn.
    /// </summary>
    SizeF ClientArea;
    /// <summary>
    /// Represent the layout bounds.
    /// </summary>
    RectangleF LayoutBounds;
    //Grid start column Index            
    int _StartColumnIndex;
    //Grid end column Index            
    int _EndColumnIndex;
    //Grid start row Index
    int _StartRowIndex;

    /// <summary>
    /// Top-left of the area reported in results; _GetLayoutResult measures the height from its Y
    /// down to the LayoutBounds.Y cursor.
    /// </summary>
    PointF _Location;

    /// <summary>
    /// Set by _DrawRowWithBreak to the client height when the row continues from an earlier page
    /// (RowBreakHeight &gt; 0), otherwise 0; it then decides the cell box height and the Y advance.
    /// </summary>
    float _RowBreakHeight;

    /// <summary>
    /// Each entry is an inclusive {first, last} column pair drawn together: one entry for all
    /// columns without horizontal overflow, several from _CalculateHorizontalOverFlow with it.
    /// </summary>
    List<int[]> _CrossPageIndexList = new List<int[]>();
    #endregion

    #region PdfGrid property

    /// <summary>
    /// Gets the parent PdfGrid
    /// </summary>
    internal PdfGrid Grid
    {
        get
        {
            // Yields null when the element given to the base class is not a PdfGrid.
            return (Element as PdfGrid);
        }
    }
    #endregion

    /// <summary>
    /// Layouts the element on the Graphics with the specified bounds.
    /// </summary>
    /// <param name="graphics">Graphics instance, where element should be drawn.</param>
    /// <param name="location">Location of the element drawing.</param>
    public void Layout(PdfCanvas graphics, PointF location)
    {
        // The empty size gives a zero width, so the protected Layout falls back to the canvas
        // client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        Layout(graphics, bounds);
    }

    /// <summary>
    /// Layouts the element on the Graphics with the specified bounds.
    /// </summary>
    /// <param name="graphics">Graphics instance, where element should be drawn.</param>
    /// <param name="bounds">Maximum allowed bounds for the element and clipping bounds of the Graphics.</param>
    public void Layout(PdfCanvas graphics, RectangleF bounds)
    {
        if (graphics == null)
            throw new ArgumentNullException(PdfNamedAction.b("ữưỳ\u1af8ṽ\u1af5Ỹẵỵ\u1af1ậỠờᵴắợỡờẫử^^ụờựẪủễờữằặỡẾ&ỹụễẪầ[[ặẸễợẼữ\u1af7ủờờỡ^^ắừFợờắẫợ&ắẸểậẵựẻẻ^ỳẹẽ<<Ợỏầỷỗố[[ẵẫễ,&ẳ", 12));

        PdfLayoutParams param = new PdfLayoutParams();            
        param.Bounds = bounds;
        // Stored before the inner call because these params carry no page, so the protected Layout
        // takes the client area and drawing surface from this canvas.
        _Canvas = graphics;

        Layout(param);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("ºĹÁÈÿÅ¦ÈÍÅÎÈÿÎÅÇÿÌ¦ÆÈÄÄÅ¥¦¯¦ÂÅÎÎÅÇÅÇÄ³»¦¥ÊÅÇÌ¶", 2));

        _ForPage = param.Page;
        // With a page, the page's client size and canvas replace anything stored earlier.
        ClientArea = _ForPage != null ? _ForPage.GetClientSize() : _Canvas.ClientSize;
        _Canvas = _ForPage != null ? _ForPage.Canvas : _Canvas;
         
        // Only the location and a positive width come from param.Bounds; the height is the canvas
        // client height.
        LayoutBounds = new RectangleF(param.Bounds.Location, _Canvas.ClientSize);

        LayoutBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : LayoutBounds.Width;
        _Location = param.Bounds.Location;

        // Without overflow, widths are fitted to the layout bounds and one range covers every
        // column; with overflow, columns keep their measured widths and are split into page-wide
        // ranges.
        if (!Grid.Style.AllowHorizontalOverflow)
        {
            Grid.MeasureColumnsWidth(LayoutBounds);
            _CrossPageIndexList.Add(new int[] { 0, Grid.Columns.Count - 1 });
        }
        else
        {
            Grid.MeasureColumnsWidth();
            _CalculateHorizontalOverFlow();
        }
        return PdfGridLayouter(param);
    }

    private PdfGridLayoutResult PdfGridLayouter(PdfLayoutParams param)
    {
        // A plain text layout format is wrapped into a grid format; a null format stays null.
        PdfGridLayoutFormat Format = _ObtainGridLayoutFormat(param.Format);
        PdfGridEndPageLayoutEventArgs Args = null;
        PdfGridLayoutResult GridLayoutResult = null;  
        // Maps each page drawn on to the column range that first drew there; _RearrangePages reads
        // it afterwards.
        Dictionary<PdfPageBase, int[]> newPageDic = new Dictionary<PdfPageBase, int[]>();
        foreach (int[] array in _CrossPageIndexList)
        {
            _StartColumnIndex = array[0];
            _EndColumnIndex = array[1];
            // Raised once per column range; a cancel stops this and every later range, and the
            // handler may move LayoutBounds and change _StartRowIndex.
            if (_IsRaiseBeginPageEvent(_ForPage, ref LayoutBounds, ref _StartRowIndex))
            {
                break;
            }

            // Headers are laid out at the top of each column range; their row states are not
            // checked.
            foreach (PdfGridRow header in Grid.Headers)
            {
                _LayoutRow(header);
            }

            // rowIndex is 1-based after the increment, so rowIndex < rowCount means rows remain
            // after the current one.
            int rowIndex = 0;
            int rowCount = Grid.Rows.Count;
            foreach (PdfGridRow row in Grid.Rows)
            {
                rowIndex++;
                float startY = LayoutBounds.Y;
                if (_ForPage != null && !newPageDic.ContainsKey(_ForPage))
                {
                    newPageDic.Add(_ForPage, array);
                }

                RowLayoutState rowResult = _LayoutRow(row);
                // True when _LayoutRow drew nothing and left the cursor in place, which happens
                // when the row does not fit in the remaining space.
                bool isSamePosition = startY == LayoutBounds.Y;

                // Without a target page there is nowhere to continue, so an unfinished row is left
                // as it is.
                while (!rowResult.Finished && param.Page != null)
                {
                    PdfGridLayoutResult pageResult = _GetLayoutResult();
                    // A child grid that has moved to a later page redraws this row's cells from
                    // the paginate location, one cell per column start, over the height laid out
                    // so far on the page.
                    if ((object)param.Page != (object)_ForPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                    {
                        RectangleF parentBounds = new RectangleF(Format.PaginateBounds.Location,
                            new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                        parentBounds.X = parentBounds.X + param.Bounds.X;
                        int i = 0;

                        while (i < row.Cells.Count)
                        {
                            var cell = row.Cells[i];
                            var cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
                            cell.Draw(ref _Canvas,
                                new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
                            parentBounds.X += cellWidth;
                            // Skips the cells covered by a column span; a cell at index 0 spanning
                            // 3 columns moves i to 3.
                            i = i + cell.ColumnSpan - 1;
                            i++;
                        }
                    }

                    //Raise EndPageLayout event
                    Args = _RaiseEndPageLayout(pageResult);
                    // An undrawn row (same position) leaves this loop and is handled by the
                    // new-page step below.
                    if (Args.Cancel || isSamePosition)
                    {
                        break;
                    }

                    // With cross-page breaking, the row is laid out again on the next page, where
                    // its stored RowBreakHeight makes it continue. Otherwise the row has already
                    // moved the cursor, so it is not redrawn, and a new page is started only when
                    // rows remain.
                    if (Grid.AllowCrossPages)
                    {
                        _ForPage = GetNextPage((PdfTextLayout)Format);
                        rowResult = _LayoutRow(row);
                    }
                    else
                    {
                        if (rowIndex < rowCount)
                        {
                            _ForPage = GetNextPage((PdfTextLayout)Format);
                        }
                        break;
                    }
                }

                // A row that did not fit in the remaining space moves to a fresh page unless the
                // format is OnePage.
                if (!rowResult.Finished && param.Page != null
                    && Format.Layout != PdfLayoutType.OnePage && isSamePosition)
                {
                    // The horizontal offset is saved before GetNextPage resets LayoutBounds and
                    // added back afterwards; an offset of 20 with a paginate X of 10 gives X = 30.
                    _Location.X = LayoutBounds.X;
                    _ForPage = GetNextPage((PdfTextLayout)Format);
                    _IsRaiseBeginPageEvent(_ForPage, ref LayoutBounds, ref _StartRowIndex);
                    // Resetting the result origin to the new page's top makes later result heights
                    // measure only this page.
                    _Location.Y = LayoutBounds.Y;
                    LayoutBounds.X += _Location.X;

                    // Headers are redrawn above the moved row only when the grid asks to repeat
                    // them.
                    if (Grid.RepeatHeader)
                    {
                        foreach (PdfGridRow header in Grid.Headers)
                        {
                            _LayoutRow(header);
                        }
                    }
                    _LayoutRow(row);
                }

                // A nested grid that paged on its own decides where drawing resumes: its page,
                // canvas, location and bottom edge.
                if (row.NestedGridLayoutResult != null)
                {
                    _ForPage = row.NestedGridLayoutResult.Page;
                    _Canvas = _ForPage.Canvas;
                    _Location = row.NestedGridLayoutResult.Bounds.Location;
                    LayoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;

                    // When the nested grid ended on a later page, this row's cells are drawn on
                    // every page after the starting one up to the ending page, so the parent cells
                    // continue beside the child grid.
                    if ((object)param.Page != (object)_ForPage)
                    {
                        PdfSection section = _ForPage.Section;
                        int startPageIndex = section.IndexOf(param.Page) + 1;
                        int endPageIndex = section.IndexOf(_ForPage);
                        for (int pageIndex = startPageIndex; pageIndex < endPageIndex + 1; ++pageIndex)
                        {
                            PdfCanvas pageCanvas = section[pageIndex].Canvas;
                            PointF cellLocation = Format.PaginateBounds.Location;
                            // Only the last page uses the nested grid's bottom as the cell height;
                            // pages in between use the full layout height.
                            float cellHeight = pageIndex == endPageIndex
                                ? row.NestedGridLayoutResult.Bounds.Bottom
                                : LayoutBounds.Height;
                            if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                            {
                                cellLocation.X = cellLocation.X + param.Bounds.X;
                            }

                            int j = 0;
                            while (j < row.Cells.Count)
                            {
                                var cell = row.Cells[j];
                                var cellWidth = Math.Max(cell.Width, row.Grid.Columns[j].Width);
                                cell.Draw(ref pageCanvas, new RectangleF(cellLocation,
                                    new SizeF(cellWidth, cellHeight)));
                                cellLocation.X += cellWidth;
                                j = j + cell.ColumnSpan - 1;
                                j++;
                            }
                        }
                    }
                }
            }

            // After all rows of a range, the next range starts on a new page unless this was the
            // last range or the layout is OnePage.
            int Index = _CrossPageIndexList.IndexOf(array);
            if (Index < _CrossPageIndexList.Count - 1 && param.Page != null
                && Format.Layout != PdfLayoutType.OnePage)
            {
                _ForPage = GetNextPage((PdfTextLayout)Format);
            }
        }

        // The final result covers the current page from _Location down to the cursor.
        GridLayoutResult = _GetLayoutResult();

        // NextPage overflow leaves each range's pages in sequence, so they are reordered to
        // interleave.
        if (Grid.Style.AllowHorizontalOverflow
            && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
        {
            _RearrangePages(newPageDic);
        }

        // The final end-page event is raised, but its cancel flag is not read.
        _RaiseEndPageLayout(GridLayoutResult);
        return GridLayoutResult;
    }

    /// <summary>
    /// Puts the pages of every column range after the pages they continue.
    /// </summary>
    private void _RearrangePages(Dictionary<PdfPageBase, int[]> newPageDic)
    {
        // Every recorded page is detached from its section and removed from the document, then the
        // pages are re-added with a stride of pages per range. With two ranges and keys
        // enumerating as A1, A2, B1, B2, the step is 4 / 2 = 2, so index 0 adds A1 and B1 and
        // index 1 adds A2 and B2. Pages already present are skipped, and only PdfNewPage instances
        // are added back.
        PdfDocumentBase doc = _ForPage.Document;
        List<PdfPageBase> canCelList_Temp = new List<PdfPageBase>();
        foreach (PdfPageBase page in newPageDic.Keys)
        {
            page.Section = null;
            canCelList_Temp.Add(page);
            doc.Pages.Remove(page);
        }

        for (int index = 0; index < newPageDic.Count; index++)
        {
            int pageIndex = index;
            int step = newPageDic.Count / _CrossPageIndexList.Count;
            while (pageIndex < newPageDic.Count)
            {
                PdfPageBase lastPage = canCelList_Temp[pageIndex];
                if (doc.Pages.IndexOf(lastPage) == -1 && lastPage is PdfNewPage)
                {
                    doc.Pages.Add(lastPage as PdfNewPage);
                }
                pageIndex += step;
            }
        }
    }

    /// <summary>
    /// GridRowLayouter.
    /// </summary>
    /// <param name="row"></param>
    /// <returns></returns>
    private RowLayoutState _LayoutRow(PdfGridRow row)
    {
        RowLayoutState Result = new RowLayoutState();
        float rowSpanHeight = 0;

        // Rows holding row-spanning cells first total the heights of the rows covered by the
        // largest span; spans of 3 over rows of 20, 30 and 25 give 75.
        if (row.RowSpanExists)
        {
            int maxRowSpan = 0;
            int rowIndex = Grid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }

            for (int index = rowIndex; index < rowIndex + maxRowSpan; index++)
            {
                rowSpanHeight += Grid.Rows[index].Height;
            }

            // If the spanned height exceeds the layout height, each spanning cell is split at the
            // first covered row that would cross the bottom of the client area. The top part keeps
            // the rows that fit, at least 1, and that row's cell becomes a new merge start with
            // the remaining span. A span of 3 crossing at the third row keeps 2 and gives the
            // third row a span of 1.
            if (rowSpanHeight > LayoutBounds.Height)
            {
                rowSpanHeight = 0;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int spanIndex = rowIndex; spanIndex < rowIndex + rowSpan; spanIndex++)
                    {
                        rowSpanHeight += Grid.Rows[spanIndex].Height;
                        if (LayoutBounds.Y + rowSpanHeight > ClientArea.Height)
                        {
                            rowSpanHeight -= Grid.Rows[spanIndex].Height;
                            for (int i = 0; i < Grid.Rows[rowIndex].Cells.Count; i++)
                            {
                                if (Grid.Rows[rowIndex].Cells[i].RowSpan != rowSpan)
                                {
                                    continue;
                                }
                                int drawnRows = spanIndex - rowIndex;
                                Grid.Rows[rowIndex].Cells[i].RowSpan = drawnRows == 0 ? 1 : drawnRows;
                                Grid.Rows[spanIndex].Cells[i].RowSpan = rowSpan - drawnRows;
                                // The continuing cell takes over the original's format, style,
                                // column span and value so the lower part draws the same content.
                                Grid.Rows[spanIndex].Cells[i].StringFormat = Grid.Rows[rowIndex].Cells[i].StringFormat;
                                Grid.Rows[spanIndex].Cells[i].Style = Grid.Rows[rowIndex].Cells[i].Style;
                                Grid.Rows[spanIndex].Cells[i].ColumnSpan = Grid.Rows[rowIndex].Cells[i].ColumnSpan;
                                Grid.Rows[spanIndex].Cells[i].Value = Grid.Rows[rowIndex].Cells[i].Value;
                                Grid.Rows[spanIndex - 1].RowSpanExists = false;
                                Grid.Rows[spanIndex].Cells[i].IsRowMergeContinue = false;
                                Grid.Rows[spanIndex].Cells[i].IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    rowSpanHeight = 0;
                }
            }
        }

        // A positive RowBreakHeight means the row continues from an earlier page, so only its
        // leftover height is laid out.
        float rowHeight = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;

        // A row taller than a whole page is break-drawn when cross-page breaking is allowed, with
        // Finished combined with each cell's state. Otherwise it is drawn in one piece and marked
        // unfinished so the caller moves to a new page.
        if (rowHeight > ClientArea.Height)
        {
            if (Grid.AllowCrossPages)
            {
                Result.Finished = true;
                _DrawRowWithBreak(ref Result, row, rowHeight);
            }
            else
            {
                Result.Finished = false;
                _DrawRow(ref Result, row, rowHeight);
            }
        }
        else if (LayoutBounds.Y + rowHeight > ClientArea.Height
            || LayoutBounds.Y + rowSpanHeight > ClientArea.Height)
        {
            Result.Finished = false;
        }
        else
        {
            Result.Finished = true;
            _DrawRow(ref Result, row, rowHeight);
        }
        return Result;
    }

    /// <summary>
    /// Draws a row that is higher than the page, breaking it across pages.
    /// </summary>
    private void _DrawRowWithBreak(ref RowLayoutState Result, PdfGridRow row, float rowHeight)
    {
        bool EnableColumnSpan;
        SizeF RowCellSize = SizeF.Empty;
        PdfStringLayoutResult layoutResult = null;
        PointF RowBounds = LayoutBounds.Location;

        Result.Bounds = new RectangleF(RowBounds, SizeF.Empty);
        // Holds the client height only when the row already carried a break height from an earlier
        // page.
        _RowBreakHeight = (row.RowBreakHeight > 0f) ? ClientArea.Height : 0;
        // The leftover for the next page: a cursor at 700, a row of 900 and a client height of 800
        // leave 800.
        row.RowBreakHeight = ((LayoutBounds.Y + rowHeight) - ClientArea.Height);
        foreach (PdfGridCell cell in row.Cells)
        {
            float height = cell.Height;
            if (height == rowHeight)
            {
                // A cell as tall as the row that holds a nested grid clears the leftover, since
                // the nested grid paginates itself.
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0;
                }
                else
                {
                    row.RowBreakHeight = ((LayoutBounds.Y + rowHeight) - ClientArea.Height);
                }
            }
        }

        for (int i = _StartColumnIndex; i <= _EndColumnIndex; i++)
        {
            // A span that ends inside the current range is drawn without span handling and its
            // covered cells are marked as merge continuations; a span running past the range end
            // is drawn with spanning enabled.
            if (row.Cells[i].ColumnSpan + i <= _EndColumnIndex + 1)
            {
                EnableColumnSpan = false;
            }
            else
                EnableColumnSpan = row.Cells[i].ColumnSpan > 1;
            if (!EnableColumnSpan)
            {
                for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
                {
                    row.Cells[i + j].IsCellMergeContinue = true;
                }
            }
            // Each cell box is one client area high, and its width is the column width.
            RowCellSize = new SizeF(Grid.Columns[i].Width, (_RowBreakHeight > 0) ? _RowBreakHeight : ClientArea.Height);
            // The column's format is copied only when the column's format is not the default and
            // the cell's format is.
            if (!_ObtainStringFormat(Grid.Columns[i].Format) && _ObtainStringFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            layoutResult = row.Cells[i].Draw(_Canvas, new RectangleF(RowBounds, RowCellSize),
                EnableColumnSpan);
            // With height left over, the cell keeps its undrawn text, or an empty string, and is
            // marked unfinished so the next page draws the rest.
            if (row.RowBreakHeight > 0 && layoutResult != null)
            {
                row.Cells[i].FinishedDrawingCell = false;
                row.Cells[i].RemainingString = ((layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder);
            }
            // Once false, Finished stays false; it is true only if every cell in the range
            // finished drawing.
            Result.Finished = (!Result.Finished) ? Result.Finished : row.Cells[i].FinishedDrawingCell;
            RowBounds.X = RowBounds.X + Grid.Columns[i].Width;
        }
        float OffSetY = ((_RowBreakHeight > 0) ? _RowBreakHeight : rowHeight);
        LayoutBounds.Y += OffSetY;
        Result.Bounds = new RectangleF(Result.Bounds.Location, new SizeF(RowBounds.X, RowBounds.Y));
    }

    /// <summary>
    /// Draws a row within the current page.
    /// </summary>
    private void _DrawRow(ref RowLayoutState Result, PdfGridRow row, float rowHeight)
    {
        bool EnableColumnSpan;
        SizeF actualSize;
        PdfStringLayoutResult layoutResult = null;
        PointF RowBounds = LayoutBounds.Location;

        Result.Bounds = new RectangleF(RowBounds, SizeF.Empty);
        // The row grows to the tallest cell in the range that still has text left over from a
        // break.
        rowHeight = ObtainActualRowHeight(row, rowHeight);
        for (int i = _StartColumnIndex; i <= _EndColumnIndex; i++)
        {
            if (i <= _EndColumnIndex + 1)
            {
                EnableColumnSpan = false;
            }
            else
                EnableColumnSpan = row.Cells[i].ColumnSpan > 1;
            // Marks the next ColumnSpan - 1 cells as continuations of this cell's merge.
            if (!EnableColumnSpan)
            {
                for (int k = 1; k < row.Cells[i].ColumnSpan; k++)
                {
                    row.Cells[i + k].IsCellMergeContinue = true;
                }
            }

            actualSize = new SizeF(Grid.Columns[i].Width, rowHeight);
            if (!_ObtainStringFormat(Grid.Columns[i].Format) && _ObtainStringFormat(row.Cells[i].StringFormat))
            {
                row.Cells[i].StringFormat = Grid.Columns[i].Format;
            }
            // A cell whose span reaches past the range's last column records that column as the
            // row's overflow index.
            if (row.Grid.Style.AllowHorizontalOverflow
                && row.Cells[i].ColumnSpan > _EndColumnIndex
                && _EndColumnIndex < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = _EndColumnIndex;
            }
            layoutResult = row.Cells[i].Draw(_Canvas, new RectangleF(RowBounds, actualSize), EnableColumnSpan);
            // Text that did not fit moves, with its format and style, into the cell just after the
            // overflow index so the next column range draws it.
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0
                && row.Cells[i].ColumnSpan > _EndColumnIndex
                && layoutResult != null && layoutResult.OverflowValue != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.OverflowValue;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
            }
            RowBounds.X += Grid.Columns[i].Width;
        }

        // The cursor advances by the row height that was actually drawn.
        LayoutBounds.Y += rowHeight;
        Result.Bounds = new RectangleF(Result.Bounds.Location, new SizeF(RowBounds.X, RowBounds.Y));
    }

    #region Pagination

    /// <summary>
    /// Obtains the row height, taking the cells with remaining text into account.
    /// </summary>
    private float ObtainActualRowHeight(PdfGridRow Row, float RowHeight)
    {
        // Only cells in the active column range count; with a row height of 20 and a pending-text
        // cell of 35, the result is 35.
        float remainingHeight = 0;
        for (int i = _StartColumnIndex; i <= _EndColumnIndex; i++)
        {
            if ((!(string.IsNullOrEmpty(Row.Cells[i].RemainingString))))
            {
                remainingHeight = Math.Max(remainingHeight, Row.Cells[i].Height);
            }
        }
        return Math.Max(RowHeight, remainingHeight);
    }


    /// <summary>
    /// Begins the PDF page.
    /// </summary>
    /// <returns>Created page.</returns>
    public PdfNewPage GetNextPage(PdfTextLayout Format)
    {
        // The page after the current one in its section is reused; when the current page is the
        // section's last, a new page is added.
        PdfSection section = _ForPage.Section;
        PdfNewPage newPage = null;
        int i = section.IndexOf(_ForPage);
        if (i == (section.Count - 1))
        {
            newPage = section.Add();
        }
        else
        {
            newPage = section[i + 1];
        }
        ClientArea = (newPage != null) ? newPage.GetClientSize() : _Canvas.ClientSize;
        _Canvas = newPage.Canvas;
        // The cursor restarts at the top-left of the new page's client area. Non-empty paginate
        // bounds override X, Y and height but keep the client width.
        LayoutBounds = new RectangleF(PointF.Empty, newPage.GetClientSize());
        if (Format.PaginateBounds != RectangleF.Empty)
        {
            LayoutBounds.X = Format.PaginateBounds.X;
            LayoutBounds.Y = Format.PaginateBounds.Y;
            LayoutBounds.Height = Format.PaginateBounds.Size.Height;
        }
        return newPage;
    }

    /// <summary>
    /// Obtains the GridLayoutFormat.
    /// </summary>
    private PdfGridLayoutFormat _ObtainGridLayoutFormat(PdfTextLayout Format)
    {
        // An existing grid layout format is returned unchanged; any other non-null format is
        // wrapped.
        PdfGridLayoutFormat GridFormat = Format as PdfGridLayoutFormat;
        if (Format != null && GridFormat == null)
        {
            GridFormat = new PdfGridLayoutFormat(Format);
        }
        return GridFormat;
    }

    /// <summary>
    /// Calculates the page wraping index
    /// </summary>
    private void _CalculateHorizontalOverFlow()
    {
        // Columns are accumulated until their sum exceeds the layout width, and each range then
        // ends at the last column that still fits from its start. With a width of 500 and four
        // 200-wide columns, column 2 brings the sum to 600, giving range {0,1}. The trailing
        // columns form the last range, {2,3}.
        int startIndex = 0;
        int endIndex = 0;
        float desireWidth = 0;
        float columnWidht = LayoutBounds.Width;
        for (int columnIndex = 0; columnIndex < Grid.Columns.Count; columnIndex++)
        {
            desireWidth = desireWidth + Grid.Columns[columnIndex].Width;
            if (desireWidth > columnWidht)
            {
                float remainingWidth = 0;
                for (int tempIndex = startIndex; tempIndex <= columnIndex; tempIndex++)
                {
                    remainingWidth = remainingWidth + Grid.Columns[tempIndex].Width;
                    if (remainingWidth > columnWidht)
                    {
                        break;
                    }
                    endIndex = tempIndex;
                }
                _CrossPageIndexList.Add(new int[] { startIndex, endIndex });
                startIndex = endIndex + 1;
                desireWidth = 0;
            }
        }
        _CrossPageIndexList.Add(new int[] { startIndex, Grid.Columns.Count - 1 });
    }

    /// <summary>
    /// Check weather the specified string format is equal with parent string format or not.
    /// </summary>
    private bool _ObtainStringFormat(PdfStringFormat stringFormat)
    {
        // Returns true when every listed property equals that of a freshly constructed format,
        // meaning the given format still carries the defaults.
        PdfStringFormat ParentFormat = new PdfStringFormat();
        bool IsStringFormat = stringFormat.Alignment == ParentFormat.Alignment
                && stringFormat.ParagraphIndent == ParentFormat.ParagraphIndent
                && stringFormat.MeasureTrailingSpaces == ParentFormat.MeasureTrailingSpaces
                && stringFormat.FirstLineIndent == ParentFormat.FirstLineIndent
                && stringFormat.SubSuperScript == ParentFormat.SubSuperScript
                && stringFormat.ClipPath == ParentFormat.ClipPath
                && stringFormat.RightToLeft == ParentFormat.RightToLeft
                && stringFormat.LineSpacing == ParentFormat.LineSpacing
                && stringFormat.HorizontalScalingFactor == ParentFormat.HorizontalScalingFactor
                && stringFormat.WordSpacing == ParentFormat.WordSpacing
                && stringFormat.NoClip == ParentFormat.NoClip
                && stringFormat.LineAlignment == ParentFormat.LineAlignment
                && stringFormat.CharacterSpacing == ParentFormat.CharacterSpacing
                && stringFormat.LineLimit == ParentFormat.LineLimit
                && stringFormat.WordWrap == ParentFormat.WordWrap;
        return IsStringFormat;
    }


    /// <summary>
    /// Raise the BeginPageEvent.
    /// </summary>
    private bool _IsRaiseBeginPageEvent(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
    {
        var cancel = false;
        // Without a subscribed begin event nothing changes and false is returned. Otherwise the
        // handler's bounds and start row index are written back through the ref parameters, and
        // its Cancel is returned.
        if (Element.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs beginPageEventArgs = new PdfGridBeginPageLayoutEventArgs(bounds,
                page, startRowIndex);
            Element.OnBeginPageLayout(beginPageEventArgs);
            cancel = beginPageEventArgs.Cancel;
            bounds = beginPageEventArgs.Bounds;
            startRowIndex = beginPageEventArgs.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// Raise End Page Event.
    /// </summary>
    /// <param name="GridResult"></param>
    private PdfGridEndPageLayoutEventArgs _RaiseEndPageLayout(PdfLayoutResult GridResult)
    {
        // The args are created even when no event is raised, so callers can always read Cancel
        // from them.
        PdfGridEndPageLayoutEventArgs EndPageArgs = new PdfGridEndPageLayoutEventArgs(GridResult);
        if (Element.RaiseEndPageLayout)
        {
            Element.OnEndPageLayout(EndPageArgs);
        }
        return EndPageArgs;
    }
    #endregion

    #region Result

    private PdfGridLayoutResult _GetLayoutResult()
    {
        // The height spans from the result origin to the cursor: an origin at 50 and a cursor at
        // 350 give 300.
        RectangleF bounds = new RectangleF(_Location,
            new SizeF(LayoutBounds.Width,
                LayoutBounds.Y - _Location.Y));
        PdfGridLayoutResult GridLayoutResult = new PdfGridLayoutResult(_ForPage, bounds);
        return GridLayoutResult;
    }
    #endregion
}
