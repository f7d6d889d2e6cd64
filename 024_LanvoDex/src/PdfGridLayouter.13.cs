/*
 * Lays out a grid of rows and cells onto PDF pages, splitting the columns into width-limited
 * ranges when horizontal overflow is allowed and moving rows to following pages when they do not
 * fit. LayoutAtPoint and LayoutInBounds store the target canvas and hand layout parameters to the
 * base class through fuc. Layout sets up the current page, canvas, bounds and column ranges, then
 * LayoutColumnRanges walks each range, placing header and body rows through LayoutRow, which
 * chooses DrawRow or DrawRowWithBreak. The methods share their progress through fields:
 * currentPage, currentCanvas, currentBounds (whose Y is the next free position), currentPageSize,
 * startLocation, cellStartIndex/cellEndIndex and columnRanges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Grid;
using LanvoDex.Graphics;

internal partial class PdfGridLayouter : LayoutBase
{
	/// <summary>
	/// The element returned by ftz() cast to PdfGrid; the as-cast gives null when that element is
	/// not a PdfGrid.
	/// </summary>
	internal LanvoDex.Grid.PdfGrid LayoutGrid
	{
		get
		{
			return ftz() as LanvoDex.Grid.PdfGrid;
		}
	}

	internal PdfGridLayouter(LanvoDex.Grid.PdfGrid grid)
		: base(grid)
	{
		// Column ranges are pairs of first and last column index, filled by Layout and read by
		// LayoutColumnRanges.
		columnRanges = new System.Collections.Generic.List<int[]>();
	}
	public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
	{
		// An empty size gives a zero width, and Layout then falls back on the canvas client width.
		LayoutInBounds(canvas, new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty));
		return ;
	}
	public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new System.ArgumentNullException(((LanvoDex.Actions.PdfNamedAction.b("\x1\xffff\x1\x1\x1\x1\x1\x1\x1", 9))));
		}
		LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
		layoutParams.Bounds = bounds;
		// Stored before fuc runs because Layout uses currentCanvas for size and drawing when the
		// parameters carry no page.
		currentCanvas = canvas;
		fuc(layoutParams);
		return ;
	}
	protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException(((LanvoDex.Actions.PdfNamedAction.b("\x10", 2))));
		}
		GetFormat(param.Format);
		currentPage = param.Page;
		// Without a page, the canvas set by LayoutInBounds supplies the size; with a page, its
		// canvas replaces the stored one.
		currentPageSize = currentPage != null ? currentPage.GetClientSize() : currentCanvas.ClientSize;
		currentCanvas = currentPage != null ? currentPage.Canvas : currentCanvas;
		// Height always comes from the canvas client size, while width comes from the given bounds
		// only when positive. Example: bounds (10,20,0,0) on a 500x700 canvas gives
		// (10,20,500,700).
		currentBounds = new System.Drawing.RectangleF(param.Bounds.Location, currentCanvas.ClientSize);
		currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : currentBounds.Width;
		startLocation = param.Bounds.Location;
		// Without horizontal overflow one range covers all columns [0, Count-1]; otherwise
		// SplitColumns builds ranges that each fit currentBounds.Width.
		if (!LayoutGrid.Style.AllowHorizontalOverflow)
		{
			LayoutGrid.bzz(currentBounds);
			columnRanges.Add(new int[] { default(int), LayoutGrid.Columns.Count - 1 });
		}
		else
		{
			LayoutGrid.caf();
			SplitColumns();
		}
		return LayoutColumnRanges(param);
	}
	private LanvoDex.Grid.PdfGridLayoutResult LayoutColumnRanges(LanvoDex.Graphics.PdfLayoutParams param)
	{
		LanvoDex.Grid.PdfGridLayoutFormat format = GetFormat(param.Format);
		LanvoDex.Grid.PdfGridLayoutResult result = null;
		// Maps each page touched to the first column range laid out on it, so ReorderPages can
		// interleave the pages afterwards.
		System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
		foreach (int[] range in columnRanges)
		{
			cellStartIndex = range[0];
			cellEndIndex = range[1];
			// A cancelled begin event stops every remaining range, not just this one.
			if (RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex))
			{
				break;
			}
			// Headers are laid out at the top of each column range.
			foreach (LanvoDex.Grid.PdfGridRow header in LayoutGrid.Headers)
			{
				LayoutRow(header);
			}
			int rowIndex = 0;
			int rowCount = LayoutGrid.Rows.Count;
			foreach (LanvoDex.Grid.PdfGridRow row in LayoutGrid.Rows)
			{
				rowIndex++;
				float startY = currentBounds.Y;
				if (currentPage != null && !pageRanges.ContainsKey(currentPage))
				{
					pageRanges.Add(currentPage, range);
				}
				PdfGridLayouter.RowLayoutState rowState = LayoutRow(row);
				// LayoutRow advances currentBounds.Y only when it draws, so an unchanged Y means
				// this row drew nothing.
				bool rowUnmoved = startY == currentBounds.Y;
				// Retrying on further pages happens only when laying out onto a page, not onto a
				// bare canvas.
				while (!rowState.IsFinished && param.Page != null)
				{
					LanvoDex.Grid.PdfGridLayoutResult pageResult = GetLayoutResult();
					// When a child grid's row has moved past the starting page, the parent row's
					// cells are drawn with cbe over the height of the page result, one box per
					// column.
					if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						System.Drawing.RectangleF parentBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						parentBounds.X += param.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
							float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.cbe(ref currentCanvas, new System.Drawing.RectangleF(parentBounds.Location, new System.Drawing.SizeF(cellWidth, parentBounds.Height)));
							parentBounds.X += cellWidth;
							// Skips the columns covered by a cell's column span so the next cell
							// starts after them.
							cellIndex += cell.ColumnSpan - 1;
						}
					}
					LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(pageResult);
					if (endArgs.Cancel)
					{
						break;
					}
					// A row that drew nothing leaves this loop and is handled by the new-page
					// branch below.
					if (rowUnmoved)
					{
						break;
					}
					// Without cross-page rows, a new page is taken only if rows remain after this
					// one, and this row is not laid out again here.
					if (!LayoutGrid.AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							currentPage = CreateNextPage(format);
						}
						break;
					}
					currentPage = CreateNextPage(format);
					rowState = LayoutRow(row);
				}
				// A row that did not fit and drew nothing gets a fresh page in paginated layouts,
				// unless the begin event cancels.
				if (!rowState.IsFinished && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && rowUnmoved)
				{
					if (!RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex))
					{
						// The X offset is captured before CreateNextPage resets currentBounds,
						// then added back. Example: X 30 and PaginateBounds X 10 gives a new X of
						// 40.
						startLocation.X = currentBounds.X;
						currentPage = CreateNextPage(format);
						startLocation.Y = currentBounds.Y;
						currentBounds.X += startLocation.X;
						// Headers are repeated on the new page above the moved row only when
						// RepeatHeader is set.
						if (LayoutGrid.RepeatHeader)
						{
							foreach (LanvoDex.Grid.PdfGridRow header in LayoutGrid.Headers)
							{
								LayoutRow(header);
							}
						}
						LayoutRow(row);
					}
				}
				// After a nested grid, layout continues on the page and below the bottom where
				// that grid ended.
				if (row.NestedGridLayoutResult != null)
				{
					currentPage = row.NestedGridLayoutResult.Page;
					currentCanvas = currentPage.Canvas;
					startLocation = row.NestedGridLayoutResult.Bounds.Location;
					currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != currentPage)
					{
						LanvoDex.PdfSection section = currentPage.Section;
						// Pages from the one after the starting page through the current page get
						// the row's cells drawn with cbe.
						int firstIndex = section.aiaz(param.Page) + 1;
						int lastIndex = section.aiaz(currentPage);
						for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
						{
							LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
							System.Drawing.PointF cellLocation = format.PaginateBounds.Location;
							// The last page's cells reach the nested grid's bottom; earlier pages
							// use the full current bounds height.
							float cellHeight = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								cellLocation.X += param.Bounds.X;
							}
							for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
								LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
								float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.cbe(ref pageCanvas, new System.Drawing.RectangleF(cellLocation, new System.Drawing.SizeF(cellWidth, cellHeight)));
								cellLocation.X += cellWidth;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Each column range except the last is followed by a new page for the next range in
			// paginated layouts.
			if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
			{
				currentPage = CreateNextPage(format);
			}
		}
		result = GetLayoutResult();
		// Pages are interleaved only when overflowing columns go to the next page.
		if (LayoutGrid.Style.AllowHorizontalOverflow && LayoutGrid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)
		{
			ReorderPages(pageRanges);
		}
		RaiseEndPageLayout(result);
		return result;
	}
	/// <summary>
	/// Removes the recorded pages from the document and re-adds them with a stride of page count
	/// divided by range count, at least 1. Example: 4 pages and 2 ranges give stride 2, so start 0
	/// adds pages 0 and 2, start 1 adds 1 and 3, and later starts find every page already present.
	/// Pages are taken in the order the dictionary enumerates its keys, and only PdfNewPage
	/// instances are re-added.
	/// </summary>
	private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges)
	{
		LanvoDex.PdfDocumentBase document = currentPage.Document;
		System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
		foreach (LanvoDex.PdfPageBase page in pageRanges.Keys)
		{
			// The section link is cleared before each page is removed from the document.
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}

		for (int start = 0; start < pageRanges.Count; start++)
		{
			int step = System.Math.Max(1, pageRanges.Count / columnRanges.Count);
			for (int index = start; index < pageRanges.Count; index += step)
			{
				LanvoDex.PdfPageBase page = pages[index];
				if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage)
				{
					document.Pages.Add(page as LanvoDex.PdfNewPage);
				}
			}
		}
		return ;
	}
	/// <summary>
	/// Returns a state whose IsFinished false tells the caller the row still needs space on a
	/// following page.
	/// </summary>
	private PdfGridLayouter.RowLayoutState LayoutRow(LanvoDex.Grid.PdfGridRow row)
	{
		PdfGridLayouter.RowLayoutState state = new PdfGridLayouter.RowLayoutState();
		float spanHeight = 0;
		// spanHeight sums the heights of the rows covered by the largest row span in this row.
		// Example: a span of 3 over rows of 20, 30 and 25 gives 75.
		if (row.RowSpanExists)
		{
			int maxRowSpan = 0;
			int rowIndex = LayoutGrid.Rows.IndexOf(row);
			foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
			{
				maxRowSpan = System.Math.Max(maxRowSpan, cell.RowSpan);
			}
			for (int spanIndex = rowIndex; spanIndex < rowIndex + maxRowSpan; spanIndex++)
			{
				spanHeight += LayoutGrid.Rows[spanIndex].Height;
			}
			// When the spanned block is taller than the current bounds, each spanning cell is cut
			// at the first covered row that crosses the page bottom.
			if (spanHeight > currentBounds.Height)
			{
				spanHeight = 0f;
				foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
				{
					maxRowSpan = cell.RowSpan;
					for (int spanIndex = rowIndex; spanIndex < rowIndex + maxRowSpan; spanIndex++)
					{
						spanHeight += LayoutGrid.Rows[spanIndex].Height;
						if (currentBounds.Y + spanHeight > currentPageSize.Height)
						{
							spanHeight -= LayoutGrid.Rows[spanIndex].Height;
							for (int cellIndex = 0; cellIndex < LayoutGrid.Rows[rowIndex].Cells.Count; cellIndex++)
							{
								if (LayoutGrid.Rows[rowIndex].Cells[cellIndex].RowSpan == maxRowSpan)
								{
									// splitSpan is the number of rows kept on this page, with 0
									// raised to 1. Example: a span of 3 from row 5 crossing at row
									// 7 leaves span 2 on row 5 and span 1 on row 7.
									int splitSpan = spanIndex - rowIndex;
									LanvoDex.Grid.PdfGridCell startCell = LayoutGrid.Rows[rowIndex].Cells[cellIndex];
									startCell.RowSpan = splitSpan == 0 ? 1 : splitSpan;
									// The cell in the crossing row becomes a new merge start
									// carrying the original value, format, style and column span.
									LayoutGrid.Rows[spanIndex].Cells[cellIndex].RowSpan = maxRowSpan - splitSpan;
									LayoutGrid.Rows[spanIndex].Cells[cellIndex].StringFormat = LayoutGrid.Rows[rowIndex].Cells[cellIndex].StringFormat;
									LayoutGrid.Rows[spanIndex].Cells[cellIndex].Style = LayoutGrid.Rows[rowIndex].Cells[cellIndex].Style;
									LayoutGrid.Rows[spanIndex].Cells[cellIndex].ColumnSpan = LayoutGrid.Rows[rowIndex].Cells[cellIndex].ColumnSpan;
									LayoutGrid.Rows[spanIndex].Cells[cellIndex].Value = LayoutGrid.Rows[rowIndex].Cells[cellIndex].Value;
									LayoutGrid.Rows[spanIndex - 1].RowSpanExists = false;
									LayoutGrid.Rows[spanIndex].Cells[cellIndex].IsRowMergeContinue = false;
									LayoutGrid.Rows[spanIndex].Cells[cellIndex].IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					// Reset so each cell's span is summed separately.
					spanHeight = 0f;
				}
			}
		}
		// A row already broken across pages lays out only its leftover RowBreakHeight.
		float rowHeight = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
		if (rowHeight > currentPageSize.Height)
		{
			// A row taller than a whole page is drawn either way: unbroken and unfinished without
			// cross-page rows, or split with DrawRowWithBreak when they are allowed.
			if (!LayoutGrid.AllowCrossPages)
			{
				state.IsFinished = false;
				DrawRow(ref state, row, rowHeight);
			}
			else
			{
				state.IsFinished = true;
				DrawRowWithBreak(ref state, row, rowHeight);
			}
		}
		else if (currentBounds.Y + rowHeight > currentPageSize.Height || currentBounds.Y + spanHeight > currentPageSize.Height)
		{
			// The row fits on a page but not in the space left, so nothing is drawn and Y stays
			// unchanged.
			state.IsFinished = false;
		}
		else
		{
			state.IsFinished = true;
			DrawRow(ref state, row, rowHeight);
		}
		return state;
	}
	private void DrawRowWithBreak(ref PdfGridLayouter.RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = currentBounds.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// A row that already has leftover height fills a whole page this time; otherwise 0 means
		// the given height is used.
		breakRowHeight = row.RowBreakHeight > 0 ? currentPageSize.Height : 0;
		// Leftover height after this page. Example: Y 600, height 300 and page height 792 give
		// 108.
		row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
		foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.cbu();
			// A cell whose cbu result matches the row height sets the leftover to 0 if it holds a
			// nested grid, otherwise to the overflow below the page.
			if (cellHeight == height && cell.Value is LanvoDex.Grid.PdfGrid)
			{
				row.RowBreakHeight = 0;
			}
			else if (cellHeight == height && !(cell.Value is LanvoDex.Grid.PdfGrid))
			{
				row.RowBreakHeight = currentBounds.Y + height - currentPageSize.Height;
			}
		}
		for (int cellIndex = cellStartIndex; cellIndex <= cellEndIndex; cellIndex++)
		{
			// A cell spanning more than one column and reaching past cellEndIndex is flagged so it
			// is laid out as overflowing the range.
			bool overflowsRange = row.Cells[cellIndex].ColumnSpan + cellIndex > cellEndIndex + 1 ? row.Cells[cellIndex].ColumnSpan > 1 : false;

			if (!overflowsRange)
			{
				// Columns covered by a span inside the range are marked as merge continuations.
				for (int spanIndex = 1; spanIndex < row.Cells[cellIndex].ColumnSpan; spanIndex++)
				{
					row.Cells[cellIndex + spanIndex].IsCellMergeContinue = true;
				}
			}

			System.Drawing.SizeF size = new System.Drawing.SizeF(LayoutGrid.Columns[cellIndex].Width, breakRowHeight > 0 ? breakRowHeight : currentPageSize.Height);
			// The column's format is copied to the cell only when the column's format differs from
			// the default and the cell's does not.
			if (!IsDefaultFormat(LayoutGrid.Columns[cellIndex].Format) && IsDefaultFormat(row.Cells[cellIndex].StringFormat))
			{
				row.Cells[cellIndex].StringFormat = LayoutGrid.Columns[cellIndex].Format;
			}
			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[cellIndex].cbf(currentCanvas, new System.Drawing.RectangleF(location, size), overflowsRange);
			// Text left over by cbf is kept in RemainingString for the next page and the cell is
			// marked unfinished.
			if (row.RowBreakHeight > 0 && layoutResult != null)
			{
				row.Cells[cellIndex].FinishedDrawingCell = false;
				row.Cells[cellIndex].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
			}
			// IsFinished starts true from LayoutRow and becomes false once any cell is unfinished,
			// staying false for the rest of the row.
			state.IsFinished = !state.IsFinished ? state.IsFinished : row.Cells[cellIndex].FinishedDrawingCell;
			location.X += LayoutGrid.Columns[cellIndex].Width;
		}
		currentBounds.Y += breakRowHeight > 0 ? breakRowHeight : height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
		return ;
	}
	private void DrawRow(ref PdfGridLayouter.RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = currentBounds.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// Height may grow for cells still carrying text from a break on the previous page.
		height = GetRowHeight(row, height);
		for (int cellIndex = cellStartIndex; cellIndex <= cellEndIndex; cellIndex++)
		{
			bool isSpanned = cellIndex <= cellEndIndex + 1 ? false : row.Cells[cellIndex].ColumnSpan > 1;
			if (!isSpanned)
			{
				for (int spanIndex = 1; spanIndex < row.Cells[cellIndex].ColumnSpan; spanIndex++)
				{
					row.Cells[cellIndex + spanIndex].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(LayoutGrid.Columns[cellIndex].Width, height);
			if (!IsDefaultFormat(LayoutGrid.Columns[cellIndex].Format) && IsDefaultFormat(row.Cells[cellIndex].StringFormat))
			{
				row.Cells[cellIndex].StringFormat = LayoutGrid.Columns[cellIndex].Format;
			}
			// Marks the last column of the range as the overflow point when a cell spans beyond it
			// under horizontal overflow.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[cellIndex].ColumnSpan > cellEndIndex && cellEndIndex < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = cellEndIndex;
			}

			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[cellIndex].cbf(currentCanvas, new System.Drawing.RectangleF(location, size), isSpanned);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[cellIndex].ColumnSpan > cellEndIndex)
			{
				// When cbf's result carries ajyy, that value moves into the cell just past
				// RowOverflowIndex with the same format and style, for the next column range.
				if (layoutResult != null && layoutResult.ajyy != null)
				{
					row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.ajyy;
					row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[cellIndex].StringFormat;
					row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[cellIndex].Style;
				}
			}
			location.X += LayoutGrid.Columns[cellIndex].Width;
		}
		currentBounds.Y += height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
		return ;
	}
	/// <summary>
	/// Takes the larger of the given height and the cbu result of every cell in the range that
	/// still has RemainingString. Example: height 20 and one such cell at 35 give 35.
	/// </summary>
	private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height)
	{
		float maxHeight = 0;
		for (int cellIndex = cellStartIndex; cellIndex <= cellEndIndex; cellIndex++)
		{
			if (!string.IsNullOrEmpty(row.Cells[cellIndex].RemainingString))
			{
				maxHeight = System.Math.Max(maxHeight, row.Cells[cellIndex].cbu());
			}
		}
		return System.Math.Max(height, maxHeight);
	}
	/// <summary>
	/// Raises the begin event only when enabled; the handler may change the bounds and start row
	/// through the ref arguments, and its Cancel is returned.
	/// </summary>
	private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int rowIndex)
	{
		bool cancel = false;
		if (ftz().RaiseBeginPageLayout)
		{
			LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, rowIndex);
			ftz().bqb(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			rowIndex = args.StartRowIndex;
		}
		return cancel;
	}
	/// <summary>
	/// The args are always returned, but reach bqb only when the end event is enabled.
	/// </summary>
	private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result)
	{
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
		if (ftz().RaiseEndPageLayout)
			ftz().bqb(args);
		return args;
	}
	/// <summary>
	/// Compares the listed properties with those of a newly constructed PdfStringFormat; any
	/// difference makes the format non-default.
	/// </summary>
	private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
	{
		LanvoDex.Graphics.PdfStringFormat defaultFormat = new LanvoDex.Graphics.PdfStringFormat();
		if (format.SubSuperScript != defaultFormat.SubSuperScript || format.LineSpacing != defaultFormat.LineSpacing || (format.Alignment != defaultFormat.Alignment || (format.RightToLeft != defaultFormat.RightToLeft || format.ParagraphIndent != defaultFormat.ParagraphIndent)) || (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor || format.WordSpacing != defaultFormat.WordSpacing || (format.FirstLineIndent != defaultFormat.FirstLineIndent || format.CharacterSpacing != defaultFormat.CharacterSpacing) || (format.ClipPath != defaultFormat.ClipPath || format.NoClip != defaultFormat.NoClip || format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces)) || (format.LineAlignment != defaultFormat.LineAlignment || format.LineLimit != defaultFormat.LineLimit || format.WordWrap != defaultFormat.WordWrap))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Builds column ranges greedily against currentBounds.Width. Example: widths 100, 100, 100
	/// with width 250 give [0,1] then [2,2].
	/// </summary>
	private void SplitColumns()
	{
		int rangeStart = 0;
		int rangeEnd = 0;
		float totalWidth = 0f;
		float boundsWidth = currentBounds.Width;
		int columnIndex = 0;
		while (columnIndex < LayoutGrid.Columns.Count)
		{
			totalWidth += LayoutGrid.Columns[columnIndex].Width;
			if (totalWidth > boundsWidth)
			{
				float rangeWidth = 0f;
				for (int index = rangeStart; index <= columnIndex; index++)
				{
					rangeWidth += LayoutGrid.Columns[index].Width;
					if (rangeWidth > boundsWidth)
					{
						break;
					}
					rangeEnd = index;
				}
				columnRanges.Add(new int[] { rangeStart, rangeEnd });
				rangeStart = rangeEnd + 1;
				totalWidth = 0;
			}
			columnIndex++;
		}
		// The closing range always runs to the last column.
		columnRanges.Add(new int[] { rangeStart, LayoutGrid.Columns.Count - 1 });
		return ;
	}
	/// <summary>
	/// Reuses the page after currentPage in its section or appends one, then resets currentCanvas
	/// and currentBounds to that page's client area; the caller assigns currentPage.
	/// </summary>
	public LanvoDex.PdfNewPage CreateNextPage(LanvoDex.Graphics.PdfTextLayout format)
	{
		LanvoDex.PdfSection section = currentPage.Section;
		LanvoDex.PdfNewPage page = null;
		int pageIndex = section.aiaz(currentPage);
		if (pageIndex != section.Count - 1)
		{
			page = section[pageIndex + 1];
		}
		else if (pageIndex == section.Count - 1)
		{
			page = section.Add();
		}
		currentCanvas = page.Canvas;

		currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
		// Non-empty PaginateBounds replace X, Y and height, while width stays the page client
		// width.
		if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
		{
			currentBounds.X = format.PaginateBounds.X;
			currentBounds.Y = format.PaginateBounds.Y;
			currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}
	/// <summary>
	/// Wraps a non-grid format in a PdfGridLayoutFormat; a null format stays null.
	/// </summary>
	private LanvoDex.Grid.PdfGridLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout format)
	{
		LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
		if (format != null && gridFormat == null)
		{
			gridFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
		}
		return gridFormat;
	}
	private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult()
	{
		// Height is the vertical distance laid out since startLocation. Example: start Y 50 and
		// current Y 400 give 350.
		return new LanvoDex.Grid.PdfGridLayoutResult(currentPage, new System.Drawing.RectangleF(startLocation, new System.Drawing.SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y)));
	}

	internal partial class RowLayoutState
	{
		/// <summary>
		/// False means the row still has content to place on a following page.
		/// </summary>
		public bool IsFinished
		{
			get
			{
				return isFinished;
			}
			set
			{
				isFinished = value;
			}
		}
		/// <summary>
		/// Set by DrawRow and DrawRowWithBreak from the row's starting location.
		/// </summary>
		public System.Drawing.RectangleF Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}
		public RowLayoutState( )
		{
			bounds = System.Drawing.RectangleF.Empty;
		}
	}
}
