/*
 * Lays out a PdfGrid onto one canvas or a run of PDF pages, splitting the columns into horizontal
 * slices and the rows across pages. DoLayout stores the page, canvas and bounds in shared fields.
 * It then builds PageColumnSpans, and LayoutOnPages draws the headers and rows once per slice.
 * DrawRow decides whether a row fits below pageBounds.Y and hands it to DrawCells or
 * DrawRowWithBreak, which advance pageBounds.Y. When a row does not fit, GetOrCreatePage moves to
 * the next page of the section and resets pageBounds. Begin and end page events let handlers
 * cancel or adjust bounds, and with NextPage overflow the grid's pages are reordered at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : ElementLayouter
{
	#region Properties

	/// <summary>
	/// Returns null if Element is not a PdfGrid; the constructor always passes a grid, so here it
	/// is the grid being laid out.
	/// </summary>
	internal PdfGrid LayoutGrid
	{
		get { return Element as PdfGrid; }
	}

	#endregion

	#region .ctor

	internal GridLayouter(PdfGrid grid): base(grid)
	{
		// Holds one {firstColumn, lastColumn} pair per horizontal slice; DoLayout adds to it and
		// LayoutOnPages walks it in order.
		PageColumnSpans = new List<int[]>();
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Draws the grid on the Graphics context at the specified location.
	/// </summary>
	/// <param name="graphics">The Graphics context where the grid should be drawn.</param>
	/// <param name="location">Location at which the grid should be drawn.</param>
	public void Layout(PdfCanvas graphics, PointF location)
	{
        // An empty size gives a width of 0, so DoLayout falls back to the canvas client width.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(graphics, bounds);
    }

    /// <summary>
    /// Draws the grid on the Graphics context at the specified location.
    /// </summary>
    /// <param name="graphics">The Graphics context where the grid should be drawn.</param>
    /// <param name="bounds">Area where the grid should be drawn.</param>
    public void LayoutInBounds(PdfCanvas graphics, RectangleF bounds)
	{
        if (graphics == null)
        {
            throw new ArgumentNullException("graphics");
        }

        PdfLayoutParams layoutParameters = new PdfLayoutParams();
        layoutParameters.Bounds = bounds;
        // The canvas must be stored before Layout runs, because DoLayout draws on it when no page
        // is supplied.
        canvas = graphics;

        Layout(layoutParameters);
    }

    #endregion

	#region Implementation

    protected override PdfLayoutResult DoLayout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        currentPage = param.Page;
        // Without a page, output goes straight to the stored canvas, and its client size acts as
        // the page size.
        pageSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
        canvas = currentPage != null ? currentPage.Canvas : canvas;
        // pageBounds starts at the requested location with the canvas client size; only a positive
        // requested width overrides it. For example, bounds (10,20,0,0) on a 500x700 canvas give
        // (10,20,500,700).
        pageBounds = new RectangleF(param.Bounds.Location, canvas.ClientSize);
        pageBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : pageBounds.Width;
        startLocation = param.Bounds.Location;

        // With horizontal overflow, columns keep their measured widths and are grouped into
        // page-wide slices; otherwise widths are fitted to pageBounds and a single slice covers
        // every column.
        if (LayoutGrid.Style.AllowHorizontalOverflow)
        {
            LayoutGrid.MeasureColumnsWidth();
            AllocateColumns();
        }
        else
        {
            LayoutGrid.MeasureColumnsWidth(pageBounds);
            PageColumnSpans.Add(new int[] { 0, LayoutGrid.Columns.Count - 1 });
        }
        return LayoutOnPages(param);
    }

	/// <summary>
	/// For each column slice this raises the begin event, draws the headers, then draws the rows,
	/// paging as needed. gridPages records the slice of each page the first time a row starts on
	/// it, for ReArrangePages.
	/// </summary>
	private PdfGridLayoutResult LayoutOnPages(PdfLayoutParams param)
	{
		PdfGridLayoutFormat format = FormatLayoutFormat(param.Format);
		Dictionary<PdfPageBase, int[]> gridPages = new Dictionary<PdfPageBase, int[]>();

		foreach (int[] columns in PageColumnSpans)
		{
			startColumn = columns[0];
			endColumn = columns[1];
			// The handler may change pageBounds and startRowIndex through the ref arguments;
			// cancelling stops this slice and all later ones.
			if (RaiseBeginPageLayout(currentPage, ref pageBounds, ref startRowIndex))
			{
				break;
			}

			foreach (PdfGridRow header in LayoutGrid.Headers)
			{
				DrawRow(header);
			}

			int rowIndex = 0;
			int rowCount = LayoutGrid.Rows.Count;
			foreach (PdfGridRow row in LayoutGrid.Rows)
			{
				rowIndex++;
				// DrawRow moves pageBounds.Y only when it draws, so an unchanged Y afterwards
				// means the row did not start on this page.
				float startY = pageBounds.Y;
				if (currentPage != null && !gridPages.ContainsKey(currentPage))
				{
					gridPages.Add(currentPage, columns);
				}

				RegionState state = DrawRow(row);
				bool nothingDrawn = startY == pageBounds.Y;

				// Retries run only in paginated layout (param.Page set) and only while the row
				// reports unfinished.
				while (!state.DrawingFinished && param.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// When a nested grid has moved past the starting page, the row's cells are
					// drawn over the height laid out so far, each cell at least as wide as its
					// column.
					if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							PdfGridCell cell = row.Cells[cellIndex];
							float width = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.DrawCell(ref canvas, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							// Skips the cells covered by a column span, so one merged cell is
							// drawn once across its combined width.
							cellIndex += cell.ColumnSpan - 1;
						}
					}

					PdfGridEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(pageResult);
					// A row that drew nothing is not retried here; the block below moves it whole
					// to a new page.
					if (endArgs.Cancel || nothingDrawn)
					{
						break;
					}

					// Without cross-page rows, the row is not continued: a new page is fetched
					// only if rows remain, and the loop exits with the row still unfinished.
					if (!LayoutGrid.AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							currentPage = GetOrCreatePage(format);
						}
						break;
					}

					currentPage = GetOrCreatePage(format);
					state = DrawRow(row);
					// The last row gets a single retry on the new page.
					if (rowIndex >= rowCount)
					{
						break;
					}
				}

				// The row could not start on this page: move to the next page, raise the begin
				// event again, repeat headers when RepeatHeader is set, and redraw the row at the
				// top.
				if (!state.DrawingFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && nothingDrawn)
				{
					// The old left edge is saved before GetOrCreatePage resets pageBounds, then
					// added back; for example, X 30 on the old page and 0 on the new one gives 30.
					startLocation.X = pageBounds.X;
					currentPage = GetOrCreatePage(format);
					RaiseBeginPageLayout(currentPage, ref pageBounds, ref startRowIndex);
					startLocation.Y = pageBounds.Y;
					pageBounds.X += startLocation.X;
					if (LayoutGrid.RepeatHeader)
					{
						foreach (PdfGridRow header in LayoutGrid.Headers)
						{
							DrawRow(header);
						}
					}
					DrawRow(row);
				}

				// A nested grid may end on a later page, so layout resumes below its bottom on
				// that page.
				if (row.NestedGridLayoutResult != null)
				{
					currentPage = row.NestedGridLayoutResult.Page;
					canvas = currentPage.Canvas;
					startLocation = row.NestedGridLayoutResult.Bounds.Location;
					pageBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != currentPage)
					{
						PdfSection section = currentPage.Section;
						int firstPageIndex = section.IndexOf(param.Page) + 1;
						int lastPageIndex = section.IndexOf(currentPage);
						// Fills the row's cells on each page from the one after the start page
						// through the nested grid's last page: full page height in between, and
						// down to the nested grid's bottom on the last one.
						for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
						{
							PdfCanvas pageCanvas = section[pageIndex].Canvas;
							PointF location = format.PaginateBounds.Location;
							float height = pageIndex == lastPageIndex ? row.NestedGridLayoutResult.Bounds.Bottom : pageBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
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

			// Every slice but the last is followed by a new page, so the next group of columns
			// starts on fresh space; IndexOf matches the array by reference.
			if (PageColumnSpans.IndexOf(columns) < PageColumnSpans.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				currentPage = GetOrCreatePage(format);
			}
		}

		PdfGridLayoutResult result = GetLayoutResult();
		if (LayoutGrid.Style.AllowHorizontalOverflow && LayoutGrid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			ReArrangePages(gridPages);
		}
		// A final end event reports the whole grid's result after the per-page ones.
		RaiseEndPageLayout(result);
		return result;
	}

    /// <summary>
    /// Detaches every recorded grid page from its section and the document, then adds them back in
    /// strided order. With 4 pages and 2 slices, step is 2: start 0 adds pages 0 and 2, start 1
    /// adds 1 and 3, giving 0, 2, 1, 3. Pages already re-added or not PdfNewPage are skipped; the
    /// order follows how the dictionary enumerates its keys.
    /// </summary>
    private void ReArrangePages(Dictionary<PdfPageBase, int[]> gridPages)
    {
        if (currentPage == null)
        {
            return;
        }
        PdfDocumentBase document = currentPage.Document;
        List<PdfPageBase> pages = new List<PdfPageBase>();
        foreach (PdfPageBase page in gridPages.Keys)
        {
            page.Section = null;
            pages.Add(page);
            document.Pages.Remove(page);
        }

        for (int start = 0; start < gridPages.Count; start++)
        {
            int step = Math.Max(1, gridPages.Count / PageColumnSpans.Count);
            for (int index = start; index < gridPages.Count; index += step)
            {
                PdfPageBase page = pages[index];
                if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
                {
                    document.Pages.Add(page as PdfNewPage);
                }
            }
        }
    }

    /// <summary>
    /// Returns with DrawingFinished false and pageBounds.Y unchanged when the row (or its row-span
    /// group) does not fit below the current Y; otherwise it draws the row and sets the state.
    /// </summary>
    private RegionState DrawRow(PdfGridRow row)
    {
        RegionState state = new RegionState();
        float spanHeight = 0f;

        if (row.RowSpanExists)
        {
            // spanHeight is the total height of the rows covered by the largest row span in this
            // row.
            int maxRowSpan = 0;
            int rowIndex = LayoutGrid.Rows.IndexOf(row);
            foreach (PdfGridCell cell in row.Cells)
            {
                maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
            }
            for (int index = rowIndex; index < rowIndex + maxRowSpan; index++)
            {
                spanHeight += LayoutGrid.Rows[index].Height;
            }

            // If the span group is taller than pageBounds.Height, each spanning cell is split at
            // the first covered row that crosses the page bottom. For example, with span 4, rows
            // of 100, Y 450 and page height 700, the sums reach 550, 650 and 750, so the split
            // comes at the third row: the start cell keeps span 2 and the break cell takes 2.
            if (spanHeight > pageBounds.Height)
            {
                spanHeight = 0f;
                foreach (PdfGridCell cell in row.Cells)
                {
                    int rowSpan = cell.RowSpan;
                    for (int breakIndex = rowIndex; breakIndex < rowIndex + rowSpan; breakIndex++)
                    {
                        spanHeight += LayoutGrid.Rows[breakIndex].Height;
                        if (pageBounds.Y + spanHeight > pageSize.Height)
                        {
                            spanHeight -= LayoutGrid.Rows[breakIndex].Height;
                            for (int i = 0; i < LayoutGrid.Rows[rowIndex].Cells.Count; i++)
                            {
                                if (LayoutGrid.Rows[rowIndex].Cells[i].RowSpan != rowSpan)
                                {
                                    continue;
                                }
                                int rowsOnPage = breakIndex - rowIndex;
                                PdfGridCell startCell = LayoutGrid.Rows[rowIndex].Cells[i];
                                PdfGridCell breakCell = LayoutGrid.Rows[breakIndex].Cells[i];
                                // A split at the first row still leaves the start cell a span of
                                // 1, because a span of 0 would be meaningless.
                                startCell.RowSpan = rowsOnPage == 0 ? 1 : rowsOnPage;
                                breakCell.RowSpan = rowSpan - rowsOnPage;
                                // The break cell copies the value, format, style and column span,
                                // and is marked as a merge start, so it draws as a new merged cell
                                // on the next page.
                                breakCell.StringFormat = startCell.StringFormat;
                                breakCell.Style = startCell.Style;
                                breakCell.ColumnSpan = startCell.ColumnSpan;
                                breakCell.Value = startCell.Value;
                                LayoutGrid.Rows[breakIndex - 1].RowSpanExists = false;
                                breakCell.IsRowMergeContinue = false;
                                breakCell.IsRowMergeStart = true;
                            }
                            break;
                        }
                    }
                    // spanHeight is reset after each cell, so after splitting, the fit test below
                    // uses only the row's own height.
                    spanHeight = 0f;
                }
            }
        }

        // A positive RowBreakHeight is the part of the row left over from the previous page, and
        // becomes the height to draw.
        float rowHeight = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
        // A row taller than a whole page: with cross pages it is drawn in page-sized pieces, and
        // the state starts true and is ANDed with each cell's finished flag; without them it is
        // drawn at full height and reported unfinished.
        if (rowHeight > pageSize.Height)
        {
            if (LayoutGrid.AllowCrossPages)
            {
                state.DrawingFinished = true;
                DrawRowWithBreak(ref state, row, rowHeight);
            }
            else
            {
                state.DrawingFinished = false;
                DrawCells(ref state, row, rowHeight);
            }
        }
        else if (pageBounds.Y + rowHeight > pageSize.Height || pageBounds.Y + spanHeight > pageSize.Height)
        {
            state.DrawingFinished = false;
        }
        else
        {
            state.DrawingFinished = true;
            DrawCells(ref state, row, rowHeight);
        }
        return state;
    }

    /// <summary>
    /// Draws one page-high piece of a row that spans pages and records what remains for the next
    /// call from DrawRow.
    /// </summary>
    private void DrawRowWithBreak(ref RegionState state, PdfGridRow row, float height)
    {
        PointF location = pageBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // remainingHeight is a full page when continuing a broken row, else 0. RowBreakHeight
        // becomes the overflow past the page bottom: Y 100, height 1500 and page 700 give 900.
        remainingHeight = row.RowBreakHeight > 0f ? pageSize.Height : 0f;
        row.RowBreakHeight = pageBounds.Y + height - pageSize.Height;

        foreach (PdfGridCell cell in row.Cells)
        {
            float cellHeight = cell.MeasureHeight();
            if (cellHeight == height)
            {
                // A cell as tall as the row holding a nested grid clears the break, so the row is
                // not continued as text.
                if (cell.Value is PdfGrid)
                {
                    row.RowBreakHeight = 0f;
                }
                else
                {
                    row.RowBreakHeight = pageBounds.Y + height - pageSize.Height;
                }
            }
        }

        for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++)
        {
            PdfGridCell cell = row.Cells[columnIndex];
            // A merged cell that runs past this slice's last column does not mark the cells beyond
            // as continuations, and Draw is told the span exceeds the slice.
            bool spanExceedsPage = cell.ColumnSpan + columnIndex > endColumn + 1 && cell.ColumnSpan > 1;
            if (!spanExceedsPage)
            {
                for (int spanIndex = 1; spanIndex < cell.ColumnSpan; spanIndex++)
                {
                    row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(LayoutGrid.Columns[columnIndex].Width, remainingHeight > 0f ? remainingHeight : pageSize.Height);
            // The column's format is applied only when the cell still has the default format, so
            // explicit cell formats win.
            if (!IsDefaultFormat(LayoutGrid.Columns[columnIndex].Format) && IsDefaultFormat(cell.StringFormat))
            {
                cell.StringFormat = LayoutGrid.Columns[columnIndex].Format;
            }

            PdfStringLayoutResult result = cell.Draw(canvas, new RectangleF(location, size), spanExceedsPage);
            // While the row still overflows, the cell's leftover text is kept in RemainingString
            // (empty if none) and the cell is marked unfinished.
            if (row.RowBreakHeight > 0f && result != null)
            {
                cell.FinishedDrawingCell = false;
                cell.RemainingString = result.Remainder == null ? string.Empty : result.Remainder;
            }

            state.DrawingFinished = state.DrawingFinished && cell.FinishedDrawingCell;
            location.X += LayoutGrid.Columns[columnIndex].Width;
        }

        // Advances by a full page when continuing, else by the row height.
        pageBounds.Y += remainingHeight > 0f ? remainingHeight : height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    private void DrawCells(ref RegionState state, PdfGridRow row, float height)
    {
        PointF location = pageBounds.Location;
        state.Bounds = new RectangleF(location, SizeF.Empty);
        // The height is raised to fit any cell text carried over from the previous page.
        height = GetRowHeight(row, height);

        for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++)
        {
            PdfGridCell cell = row.Cells[columnIndex];
            bool spanExceedsPage = columnIndex > endColumn + 1 && cell.ColumnSpan > 1;
            if (!spanExceedsPage)
            {
                for (int spanIndex = 1; spanIndex < cell.ColumnSpan; spanIndex++)
                {
                    row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
                }
            }

            SizeF size = new SizeF(LayoutGrid.Columns[columnIndex].Width, height);
            if (!IsDefaultFormat(LayoutGrid.Columns[columnIndex].Format) && IsDefaultFormat(cell.StringFormat))
            {
                cell.StringFormat = LayoutGrid.Columns[columnIndex].Format;
            }

            // A cell spanning beyond this slice records endColumn as the row's overflow index;
            // after drawing, its leftover text, format and style move to the first cell of the
            // next slice.
            if (row.Grid.Style.AllowHorizontalOverflow && cell.ColumnSpan > endColumn && endColumn < row.Cells.Count - 1)
            {
                row.RowOverflowIndex = endColumn;
            }

            PdfStringLayoutResult result = cell.Draw(canvas, new RectangleF(location, size), spanExceedsPage);
            if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && cell.ColumnSpan > endColumn
                && result != null && result.Remainder != null)
            {
                row.Cells[row.RowOverflowIndex + 1].Value = result.Remainder;
                row.Cells[row.RowOverflowIndex + 1].StringFormat = cell.StringFormat;
                row.Cells[row.RowOverflowIndex + 1].Style = cell.Style;
            }

            location.X += LayoutGrid.Columns[columnIndex].Width;
        }

        pageBounds.Y += height;
        state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
    }

    /// <summary>
    /// Returns the larger of the given height and the measured height of each cell in the current
    /// slice that has carried-over text; cells with null or empty RemainingString are ignored.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
    {
        float maxHeight = 0f;
        for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++)
        {
            if (!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
            {
                maxHeight = Math.Max(maxHeight, row.Cells[columnIndex].MeasureHeight());
            }
        }
        return Math.Max(height, maxHeight);
    }

    /// <summary>
    /// When the element does not raise the event, nothing is cancelled and the ref arguments stay
    /// unchanged.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
    {
        bool cancel = false;
        if (Element.RaiseBeginPageLayout)
        {
            PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
            Element.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            startRow = args.StartRowIndex;
        }
        return cancel;
    }

    /// <summary>
    /// The args are created even when the event is disabled, so callers can always read Cancel.
    /// </summary>
    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
    {
        PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
        if (Element.RaiseEndPageLayout)
        {
            Element.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Compares the format field by field with a freshly constructed PdfStringFormat; the format
    /// must not be null.
    /// </summary>
    private bool IsDefaultFormat(PdfStringFormat format)
    {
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
    /// Greedily packs columns into page-wide slices. With widths 200, 200, 200 and page width 500,
    /// the sum passes 500 at column 2, the inner walk keeps columns 0 and 1, and the slices are
    /// [0,1] and then [2,2] after the loop.
    /// </summary>
    private void AllocateColumns()
    {
        int start = 0;
        int end = 0;
        float totalWidth = 0f;
        float pageWidth = pageBounds.Width;
        for (int i = 0; i < LayoutGrid.Columns.Count; i++)
        {
            totalWidth += LayoutGrid.Columns[i].Width;
            if (totalWidth > pageWidth)
            {
                float spanWidth = 0f;
                for (int j = start; j <= i; j++)
                {
                    spanWidth += LayoutGrid.Columns[j].Width;
                    if (spanWidth > pageWidth)
                    {
                        break;
                    }
                    end = j;
                }
                PageColumnSpans.Add(new int[] { start, end });
                start = end + 1;
                totalWidth = 0f;
            }
        }
        PageColumnSpans.Add(new int[] { start, LayoutGrid.Columns.Count - 1 });
    }

    /// <summary>
    /// Requires currentPage to belong to a section. Uses the page after it in that section, or
    /// appends one at the end.
    /// </summary>
    public PdfNewPage GetOrCreatePage(PdfTextLayout format)
    {
        PdfSection section = currentPage.Section;
        PdfNewPage page = null;
        int index = section.IndexOf(currentPage);
        if (index != section.Count - 1)
        {
            page = section[index + 1];
        }
        else
        {
            page = section.Add();
        }

        pageSize = page != null ? page.GetClientSize() : canvas.ClientSize;
        canvas = page.Canvas;
        // The new bounds cover the page's client area from its origin; non-empty PaginateBounds
        // override X, Y and height, but width stays the client width.
        pageBounds = new RectangleF(PointF.Empty, page.GetClientSize());
        if (format.PaginateBounds != RectangleF.Empty)
        {
            pageBounds.X = format.PaginateBounds.X;
            pageBounds.Y = format.PaginateBounds.Y;
            pageBounds.Height = format.PaginateBounds.Size.Height;
        }
        return page;
    }

    /// <summary>
    /// A null format stays null; any other non-grid layout format is wrapped in a
    /// PdfGridLayoutFormat.
    /// </summary>
    private PdfGridLayoutFormat FormatLayoutFormat(PdfTextLayout format)
    {
        PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
        if (format != null && gridFormat == null)
        {
            gridFormat = new PdfGridLayoutFormat(format);
        }
        return gridFormat;
    }

    /// <summary>
    /// Reports the area from startLocation down to the current Y on the current page; start Y 50
    /// and current Y 430 give a height of 380.
    /// </summary>
    private PdfGridLayoutResult GetLayoutResult()
    {
        RectangleF bounds = new RectangleF(startLocation, new SizeF(pageBounds.Width, pageBounds.Y - startLocation.Y));
        return new PdfGridLayoutResult(currentPage, bounds);
    }

    #endregion

    internal partial class RegionState
    {
        /// <summary>
        /// Tells LayoutOnPages whether every cell of the row finished drawing, so it knows whether
        /// to continue the row on another page.
        /// </summary>
        public bool DrawingFinished
        {
            get { return finished; }
            set { finished = value; }
        }

        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public RegionState()
        {
            bounds = default(RectangleF);
        }
    }
}
