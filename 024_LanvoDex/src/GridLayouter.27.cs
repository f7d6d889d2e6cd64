/// <summary>
/// Lays out a grid's header and body rows onto a single canvas or across the pages of a section,
/// one column range at a time. DrawAt and DrawInBounds store the canvas and pass the bounds to the
/// base class; Layout then fixes the page, page size, bounds and column ranges before LayoutOnPages
/// walks every range row by row. DrawRow decides whether a row fits, and hands drawing to
/// DrawBrokenRow for rows split across pages or DrawRowCells otherwise. The current page, canvas,
/// size, bounds and start/end column are shared fields that these methods mutate as drawing moves
/// down and across pages; GetNextPage resets them for the following page. Begin and end page-layout
/// events can cancel layout or move the bounds, and ReorderPages interleaves the pages when wide
/// grids overflow onto next pages.
/// </summary>
internal class GridLayouter : GridLayouterBase
{
	private LanvoDex.Graphics.PdfCanvas currentCanvas;
	private LanvoDex.PdfPageBase currentPage;
	private System.Drawing.SizeF currentPageSize;
	private System.Drawing.RectangleF currentBounds;
	/// <summary>
	/// Each entry is an inclusive {first, last} column index pair; LayoutOnPages draws every row
	/// once per entry.
	/// </summary>
	private System.Collections.Generic.List<int[]> columnRanges;
	private int startColumn;
	private int endColumn;
	/// <summary>
	/// Passed by reference to the begin-page event, whose handler may replace it.
	/// </summary>
	private int startRowIndex;
	/// <summary>
	/// Top-left of the area drawn on the current page; GetLayoutResult measures the result height
	/// from its Y.
	/// </summary>
	private System.Drawing.PointF startLocation;
	/// <summary>
	/// Set by DrawBrokenRow to the full page height when the row is continuing from an earlier
	/// page, otherwise 0; when positive it replaces the row height for cell size and advance.
	/// </summary>
	private float rowBreakPageHeight;

	internal LanvoDex.Grid.PdfGrid GetGrid()
	{
		return base.jec() as LanvoDex.Grid.PdfGrid;
	}
	internal GridLayouter(LanvoDex.Grid.PdfGrid grid)
		: base(grid)
	{
		this.columnRanges = new System.Collections.Generic.List<int[]>();
	}
	public void DrawAt(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
	{
		// An empty size gives a width of 0, so Layout falls back to the canvas client width.
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		this.DrawInBounds(canvas, rectangleF);
	}
	public void DrawInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("TuSOPcT]B^'H\u0010=Pv5!s\u0018:m[y\u00147", 8));
		}
		LanvoDex.Graphics.PdfLayoutParams pdfLayoutParams = new LanvoDex.Graphics.PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		// Stored before layout starts because Layout reads it whenever the params carry no page.
		this.currentCanvas = canvas;
		this.jef(pdfLayoutParams);
	}
	protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		if (layoutParams == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("TuSOPcT]B^'H\u0010=Pv5!s\u0018:m[y\u00147", 9));
		}
		this.GetLayoutFormat(layoutParams.Format);
		this.currentPage = layoutParams.Page;
		// Page size is read before the canvas is replaced on the next line; without a page both
		// come from the canvas set by DrawInBounds.
		this.currentPageSize = ((this.currentPage != null) ? this.currentPage.GetClientSize() : this.currentCanvas.ClientSize);
		this.currentCanvas = ((this.currentPage != null) ? this.currentPage.Canvas : this.currentCanvas);
		// Height always comes from the canvas client size; width is taken from the params only
		// when positive, e.g. a width of 0 keeps the canvas width.
		this.currentBounds = new System.Drawing.RectangleF(layoutParams.Bounds.Location, this.currentCanvas.ClientSize);
		this.currentBounds.Width = ((layoutParams.Bounds.Width > 0f) ? layoutParams.Bounds.Width : this.currentBounds.Width);
		this.startLocation = layoutParams.Bounds.Location;
		// Without horizontal overflow a single range covers every column; with it, columns are
		// grouped by the bounds width.
		if (!this.GetGrid().Style.AllowHorizontalOverflow)
		{
			this.GetGrid().fse(this.currentBounds);
			this.columnRanges.Add(new int[]
			{
				0,
				this.GetGrid().Columns.Count - 1
			});
		}
		else
		{
			this.GetGrid().fsk();
			this.BuildColumnRanges();
		}
		LanvoDex.Grid.PdfGridLayoutResult pdfGridLayoutResult = this.LayoutOnPages(layoutParams);
		return pdfGridLayoutResult;
	}
	private LanvoDex.Grid.PdfGridLayoutResult LayoutOnPages(LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		LanvoDex.Grid.PdfGridLayoutFormat pdfGridLayoutFormat = this.GetLayoutFormat(layoutParams.Format);
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
		LanvoDex.Grid.PdfGridLayoutResult pdfGridLayoutResult = null;
		// Records the column range drawn on each page the first time that page is used;
		// ReorderPages receives it at the end.
		System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> dictionary = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
		foreach (int[] range in this.columnRanges)
		{
			this.startColumn = range[0];
			this.endColumn = range[1];
			// A cancelled begin event ends layout with the current page and bounds, drawing
			// nothing more.
			if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
			{
				pdfGridLayoutResult = new LanvoDex.Grid.PdfGridLayoutResult(this.currentPage, this.currentBounds);
				break;
			}
			// Headers are drawn at the top of every column range.
			foreach (LanvoDex.Grid.PdfGridRow headerRow in this.GetGrid().Headers)
			{
				this.DrawRow(headerRow);
			}
			int rowIndex = 0;
			int rowCount = this.GetGrid().Rows.Count;
			foreach (LanvoDex.Grid.PdfGridRow row in this.GetGrid().Rows)
			{
				// One-based count of rows reached, so rowIndex < rowCount means more rows follow.
				rowIndex++;
				float rowStartY = this.currentBounds.Y;
				if (this.currentPage != null && !dictionary.ContainsKey(this.currentPage))
				{
					dictionary.Add(this.currentPage, range);
				}
				GridLayouter.RowLayoutState state = this.DrawRow(row);
				// True when DrawRow left Y unchanged, meaning the row did not fit and nothing was
				// drawn.
				bool rowNotStarted = rowStartY == this.currentBounds.Y;
				// Retries only when laying out on pages; on a bare canvas an incomplete row stays
				// as DrawRow left it.
				while (!state.IsComplete() && layoutParams.Page != null)
				{
					LanvoDex.Grid.PdfGridLayoutResult pageResult = this.GetLayoutResult();
					// For a child grid now on a later page than it started, the parent row's cells
					// are drawn over this page's height from the paginate location shifted by the
					// layout X. Adding ColumnSpan - 1 skips covered columns, e.g. a span of 3 at
					// index 0 moves on to index 3.
					if (layoutParams.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(pdfGridLayoutFormat.PaginateBounds.Location, new System.Drawing.SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += layoutParams.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
							float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.ftf(ref this.currentCanvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(cellWidth, cellBounds.Height)));
							cellBounds.X += cellWidth;
							cellIndex += cell.ColumnSpan - 1;
						}
					}
					pdfGridEndPageLayoutEventArgs = this.RaiseEndPageLayout(pageResult);
					// A row that never started is left to the fallback after this loop.
					if (pdfGridEndPageLayoutEventArgs.Cancel || rowNotStarted)
					{
						break;
					}
					// Without cross-page rows the loop moves to a new page only when rows remain,
					// and does not redraw this row.
					if (!this.GetGrid().AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							this.currentPage = this.GetNextPage(pdfGridLayoutFormat);
						}
						break;
					}
					this.currentPage = this.GetNextPage(pdfGridLayoutFormat);
					rowStartY = this.currentBounds.Y;
					state = this.DrawRow(row);
				}
				// A row that drew nothing is moved to the next page unless the layout is OnePage;
				// the begin event may veto the move.
				if (!state.IsComplete() && layoutParams.Page != null && pdfGridLayoutFormat.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && rowNotStarted)
				{
					bool cancel = this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
					if (!cancel)
					{
						// X is captured before GetNextPage resets the bounds, and then added back
						// so the grid keeps its horizontal offset; e.g. an old X of 50 and a
						// paginate X of 20 give a new X of 70.
						this.startLocation.X = this.currentBounds.X;
						this.currentPage = this.GetNextPage(pdfGridLayoutFormat);
						this.startLocation.Y = this.currentBounds.Y;
						this.currentBounds.X += this.startLocation.X;
						if (this.GetGrid().RepeatHeader)
						{
							foreach (LanvoDex.Grid.PdfGridRow headerRow in this.GetGrid().Headers)
							{
								this.DrawRow(headerRow);
							}
						}
						this.DrawRow(row);
					}
				}
				// After a nested grid, layout continues below its bottom on the page where it
				// ended. If that is a later page, the parent row's cells are redrawn on every page
				// after the starting one up to and including the last. The height used is the
				// nested bottom on the last page and the current bounds height on the others.
				if (row.NestedGridLayoutResult != null)
				{
					this.currentPage = row.NestedGridLayoutResult.Page;
					this.currentCanvas = this.currentPage.Canvas;
					this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
					this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (layoutParams.Page != this.currentPage)
					{
						LanvoDex.PdfSection section = this.currentPage.Section;
						int firstPageIndex = section.czs(layoutParams.Page) + 1;
						int lastPageIndex = section.czs(this.currentPage);
						for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
						{
							LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
							System.Drawing.PointF cellLocation = pdfGridLayoutFormat.PaginateBounds.Location;
							float cellHeight = (pageIndex == lastPageIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								cellLocation.X += layoutParams.Bounds.X;
							}
							for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
								LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
								float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.ftf(ref pageCanvas, new System.Drawing.RectangleF(cellLocation, new System.Drawing.SizeF(cellWidth, cellHeight)));
								cellLocation.X += cellWidth;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Every range but the last is followed by a new page, so each range starts on a fresh
			// page.
			if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && layoutParams.Page != null && pdfGridLayoutFormat.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
			{
				this.currentPage = this.GetNextPage(pdfGridLayoutFormat);
			}
		}
		// Covers the area from startLocation down to the current Y on the current page.
		pdfGridLayoutResult = this.GetLayoutResult();
		if (this.GetGrid().Style.AllowHorizontalOverflow && this.GetGrid().Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)
		{
			this.ReorderPages(dictionary);
		}
		// Raised once more for the overall result, after any per-page events.
		this.RaiseEndPageLayout(pdfGridLayoutResult);
		return pdfGridLayoutResult;
	}
	/// <summary>
	/// Removes every recorded page from the document and re-adds them with a stride of pages per
	/// range (at least 1). For example, with 2 ranges and pages A1, A2, B1, B2 the step is 2, so
	/// start 0 adds A1 and B1 and start 1 adds A2 and B2, giving A1, B1, A2, B2. Pages already
	/// re-added are skipped, and only PdfNewPage pages are added back.
	/// </summary>
	private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pages)
	{
		LanvoDex.PdfDocumentBase document = this.currentPage.Document;
		System.Collections.Generic.List<LanvoDex.PdfPageBase> list = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
		foreach (LanvoDex.PdfPageBase page in pages.Keys)
		{
			// The section link is cleared before the page is removed from the document.
			page.Section = null;
			list.Add(page);
			document.Pages.Remove(page);
		}
		for (int start = 0; start < pages.Count; start++)
		{
			int step = System.Math.Max(1, pages.Count / this.columnRanges.Count);
			for (int index = start; index < pages.Count; index += step)
			{
				LanvoDex.PdfPageBase pdfPageBase = list[index];
				if (document.Pages.IndexOf(pdfPageBase) == -1 && pdfPageBase is LanvoDex.PdfNewPage)
				{
					document.Pages.Add(pdfPageBase as LanvoDex.PdfNewPage);
				}
			}
		}
	}
	private GridLayouter.RowLayoutState DrawRow(LanvoDex.Grid.PdfGridRow row)
	{
		GridLayouter.RowLayoutState state = new GridLayouter.RowLayoutState();
		float spanHeight = 0f;
		// spanHeight sums the heights of the rows covered by the largest RowSpan; e.g. rows of 20,
		// 30 and 25 with a maximum span of 2 give 50.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = this.GetGrid().Rows.IndexOf(row);
			foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
			{
				maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				spanHeight += this.GetGrid().Rows[i].Height;
			}
			// If the span is taller than the bounds, each cell's span is split at the first
			// covered row that would pass the page bottom. The starting cell keeps the rows above
			// the split (at least 1), and the breaking row's cell takes the rest, copying value,
			// format, style and column span. For example, a span of 3 breaking at offset 2 becomes
			// 2 plus 1.
			if (spanHeight > this.currentBounds.Height)
			{
				spanHeight = 0f;
				foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
				{
					int cellSpan = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + cellSpan; i++)
					{
						spanHeight += this.GetGrid().Rows[i].Height;
						if (this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
						{
							spanHeight -= this.GetGrid().Rows[i].Height;
							for (int j = 0; j < this.GetGrid().Rows[rowIndex].Cells.Count; j++)
							{
								if (this.GetGrid().Rows[rowIndex].Cells[j].RowSpan == cellSpan)
								{
									int splitOffset = i - rowIndex;
									this.GetGrid().Rows[rowIndex].Cells[j].RowSpan = ((splitOffset == 0) ? 1 : splitOffset);
									this.GetGrid().Rows[i].Cells[j].RowSpan = cellSpan - splitOffset;
									this.GetGrid().Rows[i].Cells[j].StringFormat = this.GetGrid().Rows[rowIndex].Cells[j].StringFormat;
									this.GetGrid().Rows[i].Cells[j].Style = this.GetGrid().Rows[rowIndex].Cells[j].Style;
									this.GetGrid().Rows[i].Cells[j].ColumnSpan = this.GetGrid().Rows[rowIndex].Cells[j].ColumnSpan;
									this.GetGrid().Rows[i].Cells[j].Value = this.GetGrid().Rows[rowIndex].Cells[j].Value;
									this.GetGrid().Rows[i - 1].RowSpanExists = false;
									this.GetGrid().Rows[i].Cells[j].IsRowMergeContinue = false;
									this.GetGrid().Rows[i].Cells[j].IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					// Reset for each cell, so after splitting only the row's own height decides
					// whether it fits below.
					spanHeight = 0f;
				}
			}
		}
		// A row continuing from an earlier page uses its remaining break height.
		float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page is split when cross-page rows are allowed; otherwise its
		// cells are drawn anyway and the state is marked incomplete.
		if (height > this.currentPageSize.Height)
		{
			if (this.GetGrid().AllowCrossPages)
			{
				state.SetComplete(true);
				this.DrawBrokenRow(ref state, row, height);
			}
			else
			{
				state.SetComplete(false);
				this.DrawRowCells(ref state, row, height);
			}
		}
		else if (this.currentBounds.Y + height > this.currentPageSize.Height || this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
		{
			state.SetComplete(false);
		}
		else
		{
			state.SetComplete(true);
			this.DrawRowCells(ref state, row, height);
		}
		return state;
	}
	private void DrawBrokenRow(ref GridLayouter.RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = this.currentBounds.Location;
		state.SetBounds(new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty));
		this.rowBreakPageHeight = (row.RowBreakHeight > 0f) ? this.currentPageSize.Height : 0f;
		// Height left for later pages, e.g. Y 700 with height 300 on an 842 page leaves 158.
		row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
		foreach (LanvoDex.Grid.PdfGridCell pdfGridCell in row.Cells)
		{
			float cellHeight = pdfGridCell.ftu();
			// A cell as tall as the row resets the carry-over to 0 when it holds a nested grid.
			if (cellHeight == height)
			{
				if (pdfGridCell.Value is LanvoDex.Grid.PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
				}
			}
		}
		for (int column = this.startColumn; column <= this.endColumn; column++)
		{
			bool isSpanned;
			// A cell counts as spanned only when its span runs past endColumn; otherwise the
			// columns it covers are marked as merge continuations. For example, with endColumn 4,
			// column 3 with a span of 3 reaches 6 > 5.
			if (row.Cells[column].ColumnSpan + column <= this.endColumn + 1)
			{
				isSpanned = false;
			}
			else
			{
				isSpanned = row.Cells[column].ColumnSpan > 1;
			}
			if (!isSpanned)
			{
				for (int offset = 1; offset < row.Cells[column].ColumnSpan; offset++)
				{
					row.Cells[column + offset].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF sizeF = new System.Drawing.SizeF(this.GetGrid().Columns[column].Width, (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : this.currentPageSize.Height);
			// The column format is used only when the column's is non-default and the cell's is
			// default.
			if (!this.IsDefaultFormat(this.GetGrid().Columns[column].Format) && this.IsDefaultFormat(row.Cells[column].StringFormat))
			{
				row.Cells[column].StringFormat = this.GetGrid().Columns[column].Format;
			}
			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[column].ftg(this.currentCanvas, new System.Drawing.RectangleF(location, sizeF), isSpanned);
			// While height remains, the cell is marked unfinished and keeps its leftover text
			// (empty if none) for the next page.
			if (row.RowBreakHeight > 0f && layoutResult != null)
			{
				row.Cells[column].FinishedDrawingCell = false;
				row.Cells[column].RemainingString = ((layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder);
			}
			// Stays complete only while every cell so far has finished; once false it stays false.
			state.SetComplete((!state.IsComplete()) ? state.IsComplete() : row.Cells[column].FinishedDrawingCell);
			location.X += this.GetGrid().Columns[column].Width;
		}
		this.currentBounds.Y += ((this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : height);
		state.SetBounds(new System.Drawing.RectangleF(state.GetBounds().Location, new System.Drawing.SizeF(location.X, location.Y)));
	}
	private void DrawRowCells(ref GridLayouter.RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = this.currentBounds.Location;
		state.SetBounds(new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty));
		// Raised to the tallest cell that still has leftover text.
		height = this.GetRowHeight(row, height);
		for (int column = this.startColumn; column <= this.endColumn; column++)
		{
			bool isSpanned;
			if (column <= this.endColumn + 1)
			{
				isSpanned = false;
			}
			else
			{
				isSpanned = row.Cells[column].ColumnSpan > 1;
			}
			if (!isSpanned)
			{
				for (int offset = 1; offset < row.Cells[column].ColumnSpan; offset++)
				{
					row.Cells[column + offset].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(this.GetGrid().Columns[column].Width, height);
			if (!this.IsDefaultFormat(this.GetGrid().Columns[column].Format) && this.IsDefaultFormat(row.Cells[column].StringFormat))
			{
				row.Cells[column].StringFormat = this.GetGrid().Columns[column].Format;
			}
			// Notes the range's last column when the cell spans beyond the range, so leftover text
			// can move to the column after it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > this.endColumn && this.endColumn < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = this.endColumn;
			}
			LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = row.Cells[column].ftg(this.currentCanvas, new System.Drawing.RectangleF(location, size), isSpanned);
			// Text left over from such a cell becomes the value of the cell after the overflow
			// index, with the same format and style, so the next range draws it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[column].ColumnSpan > this.endColumn && pdfStringLayoutResult != null && pdfStringLayoutResult.cdo != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = pdfStringLayoutResult.cdo;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[column].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[column].Style;
			}
			location.X += this.GetGrid().Columns[column].Width;
		}
		this.currentBounds.Y += height;
		state.SetBounds(new System.Drawing.RectangleF(state.GetBounds().Location, new System.Drawing.SizeF(location.X, location.Y)));
	}
	private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height)
	{
		float num = 0f;
		int i;
		// Only cells with remaining text count; others keep the given height.
		for (i = this.startColumn; i <= this.endColumn; i++)
		{
			if (string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				continue;
			}
			num = System.Math.Max(num, row.Cells[i].ftu());
		}
		return System.Math.Max(height, num);
	}
	private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow)
	{
		bool result;
		// When the grid's flag is set, the handler may change the bounds and start row, which are
		// copied back to the caller; otherwise nothing changes and layout is not cancelled.
		if (this.jec().RaiseBeginPageLayout)
		{
			LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs e = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
			this.jec().bjg(e);
			result = e.Cancel;
			bounds = e.Bounds;
			startRow = e.StartRowIndex;
		}
		else
		{
			result = false;
		}
		return result;
	}
	private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result)
	{
		// The args are returned even when no event is raised, so the caller can still read Cancel.
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
		if (this.jec().RaiseEndPageLayout)
		{
			this.jec().bjg(pdfGridEndPageLayoutEventArgs);
		}
		return pdfGridEndPageLayoutEventArgs;
	}
	private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
	{
		LanvoDex.Graphics.PdfStringFormat pdfStringFormat = new LanvoDex.Graphics.PdfStringFormat();
		// Compares a fixed set of properties against a freshly constructed format; properties not
		// listed are ignored.
		return format.Alignment == pdfStringFormat.Alignment && format.ParagraphIndent == pdfStringFormat.ParagraphIndent && format.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces && format.FirstLineIndent == pdfStringFormat.FirstLineIndent && format.SubSuperScript == pdfStringFormat.SubSuperScript && format.ClipPath == pdfStringFormat.ClipPath && format.RightToLeft == pdfStringFormat.RightToLeft && format.LineSpacing == pdfStringFormat.LineSpacing && format.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor && format.WordSpacing == pdfStringFormat.WordSpacing && format.NoClip == pdfStringFormat.NoClip && format.LineAlignment == pdfStringFormat.LineAlignment && format.CharacterSpacing == pdfStringFormat.CharacterSpacing && format.LineLimit == pdfStringFormat.LineLimit && format.WordWrap == pdfStringFormat.WordWrap;
	}
	/// <summary>
	/// Groups columns into ranges that fit the bounds width. For example, a width of 500 with four
	/// columns of 200 gives [0,1] when column 2 overflows, then the final entry adds [2,3].
	/// </summary>
	private void BuildColumnRanges()
	{
		int start = 0;
		int end = 0;
		float total = 0f;
		float width = this.currentBounds.Width;
		for (int column = 0; column < this.GetGrid().Columns.Count; column++)
		{
			total += this.GetGrid().Columns[column].Width;
			if (total > width)
			{
				float rangeWidth = 0f;
				for (int next = start; next <= column; next++)
				{
					rangeWidth += this.GetGrid().Columns[next].Width;
					if (rangeWidth > width)
					{
						break;
					}
					end = next;
				}
				this.columnRanges.Add(new int[]
				{
					start,
					end
				});
				// The next range starts after the last column that fitted.
				start = end + 1;
				total = 0f;
			}
		}
		this.columnRanges.Add(new int[]
		{
			start,
			this.GetGrid().Columns.Count - 1
		});
	}
	/// <summary>
	/// Reuses the next page in the section when one exists, otherwise appends one. The bounds reset
	/// to the page origin at full client size, and non-empty paginate bounds override X, Y and
	/// height but not width.
	/// </summary>
	public LanvoDex.PdfNewPage GetNextPage(LanvoDex.Graphics.PdfTextLayout format)
	{
		LanvoDex.PdfSection section = this.currentPage.Section;
		LanvoDex.PdfNewPage pdfNewPage = null;
		int num = section.czs(this.currentPage);
		if (num == section.Count - 1)
		{
			pdfNewPage = section.Add();
		}
		else
		{
			pdfNewPage = section[num + 1];
		}
		this.currentPageSize = (pdfNewPage != null) ? pdfNewPage.GetClientSize() : this.currentCanvas.ClientSize;
		this.currentCanvas = pdfNewPage.Canvas;
		this.currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, pdfNewPage.GetClientSize());
		if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
		{
			this.currentBounds.X = format.PaginateBounds.X;
			this.currentBounds.Y = format.PaginateBounds.Y;
			this.currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return pdfNewPage;
	}
	private LanvoDex.Grid.PdfGridLayoutFormat GetLayoutFormat(LanvoDex.Graphics.PdfTextLayout format)
	{
		// A non-grid format is wrapped; a null format stays null.
		LanvoDex.Grid.PdfGridLayoutFormat pdfGridLayoutFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
		if (format != null && pdfGridLayoutFormat == null)
		{
			pdfGridLayoutFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
		}
		return pdfGridLayoutFormat;
	}
	private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult()
	{
		// Height is the distance moved down, e.g. a start Y of 100 and a current Y of 400 give
		// 300.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(this.startLocation, new System.Drawing.SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
		return new LanvoDex.Grid.PdfGridLayoutResult(this.currentPage, bounds);
	}
	/// <summary>
	/// Carries one DrawRow call's outcome: whether every cell finished and the area drawn.
	/// </summary>
	internal class RowLayoutState
	{
		private bool isComplete;
		private System.Drawing.RectangleF bounds;

		public bool IsComplete()
		{
			return this.isComplete;
		}
		public void SetComplete(bool value)
		{
			this.isComplete = value;
		}
		public System.Drawing.RectangleF GetBounds()
		{
			return this.bounds;
		}
		public void SetBounds(System.Drawing.RectangleF value)
		{
			this.bounds = value;
		}
		public RowLayoutState()
		{
			this.bounds = default(System.Drawing.RectangleF);
		}
	}
}
