/*
 * Lays out a grid on a bare canvas or across pages. Either Layout entry point sets up the current
 * page, canvas and bounds, then splits the columns into ranges. LayoutGrid walks each range,
 * drawing header rows and then data rows through LayoutRow, which draws a row, breaks it across
 * pages, or reports it unfinished so the caller can move to another page. The fields currentPage,
 * currentGraphics, currentBounds, currentPageBounds, startLocation, cellStartIndex, cellEndIndex
 * and columnRanges carry the position between these calls, so the setup in Layout has to run
 * before LayoutGrid. Begin and end page events let handlers cancel the layout or adjust the
 * bounds, and ReorderPages regroups the pages afterwards when overflowing column ranges go to
 * following pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class PdfGridLayouter : ElementLayouter
{
	internal PdfGrid GetGrid()
	{
		// The as-cast gives null instead of throwing when the element is not a PdfGrid, and every
		// caller dereferences the result straight away.
		return GetElement() as PdfGrid;
	}

	internal PdfGridLayouter(PdfGrid grid)
		: base(grid)
	{
		// Each entry is an inclusive pair of column indexes, first and last. Layout appends to
		// this list and LayoutGrid visits the entries in order.
		columnRanges = new List<int[]>();
	}

	public void Layout(PdfCanvas graphics, PointF location)
	{
		// An empty size means zero width, so the overridden Layout falls back to the canvas client
		// width.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Layout(graphics, bounds);
	}

	public void Layout(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
		}
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		// This is stored before layout because, when the params carry no page, the overridden
		// Layout takes both the page size and the canvas from this field.
		currentGraphics = graphics;
		DoLayout(param);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 12));
		}
		currentPage = param.Page;
		// A page supplies its own client size and canvas, while a layout without a page keeps the
		// canvas that was passed in.
		currentPageBounds = ((currentPage != null) ? currentPage.GetClientSize() : currentGraphics.ClientSize);
		currentGraphics = ((currentPage != null) ? currentPage.Canvas : currentGraphics);
		currentBounds = new RectangleF(param.Bounds.Location, currentGraphics.ClientSize);
		// A positive requested width wins, and zero or a negative width keeps the canvas width.
		// For example, width 0 on a 595-wide canvas gives 595.
		currentBounds.Width = ((param.Bounds.Width > 0f) ? param.Bounds.Width : currentBounds.Width);
		// GetLayoutResult measures the drawn height from this point.
		startLocation = param.Bounds.Location;
		// With horizontal overflow, the columns keep their own widths and are split into ranges
		// that each fit the width. Otherwise the widths are fitted to currentBounds and one range
		// covers every column, so five columns give [0, 4].
		if (GetGrid().Style.AllowHorizontalOverflow)
		{
			GetGrid().MeasureOverflowColumnsWidth();
			DetermineColumnRanges();
		}
		else
		{
			GetGrid().MeasureColumnsWidth(currentBounds);
			columnRanges.Add(new int[2]
			{
				0,
				GetGrid().Columns.Count - 1
			});
		}
		return LayoutGrid(param);
	}

	private PdfGridLayoutResult LayoutGrid(PdfLayoutParams param)
	{
		PdfGridLayoutFormat format = GetLayoutFormat(param.Format);
		PdfGridLayoutResult result = null;
		// Records the column range drawn on each page the first time the page is reached, and
		// ReorderPages walks these keys.
		Dictionary<PdfPageBase, int[]> pageRanges = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in columnRanges)
		{
			// These indexes limit DrawRow, DrawRowWithBreak and MeasureRowHeight to the columns of
			// this range.
			cellStartIndex = range[0];
			cellEndIndex = range[1];
			// A handler that cancels stops the remaining column ranges, and the result is then
			// built from the position already reached.
			if (RaiseBeginPageLayout(currentPage, ref currentBounds, ref currentRowIndex))
			{
				result = new PdfGridLayoutResult(currentPage, currentBounds);
				break;
			}
			foreach (PdfGridRow header in GetGrid().Headers)
			{
				LayoutRow(header);
			}
			int rowIndex = 0;
			int rowCount = GetGrid().Rows.Count;
			foreach (PdfGridRow row in GetGrid().Rows)
			{
				rowIndex++;
				float startY = currentBounds.Y;
				if (currentPage != null && !pageRanges.ContainsKey(currentPage))
				{
					pageRanges.Add(currentPage, range);
				}
				RowLayoutState state = LayoutRow(row);
				// LayoutRow moves currentBounds.Y only when it draws, so this is true when the row
				// did not fit where it stood.
				bool unchanged = startY == currentBounds.Y;
				// Pagination happens only when laying out onto a page. On a bare canvas, an
				// unfinished row is simply left as it is.
				while (!state.Finished && param.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// For a nested grid that has moved past its first page, the cell borders are
					// drawn over the full result height on the page being left. Adding ColumnSpan
					// minus 1 skips merged cells, so a span of 3 at index 0 resumes at index 3.
					if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							PdfGridCell cell = row.Cells[cellIndex];
							float width = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.DrawCellBorders(ref currentGraphics, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							cellIndex += cell.ColumnSpan - 1;
						}
					}
					PdfGridEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(pageResult);
					// Stops when a handler cancels, or when nothing was drawn, in which case the
					// whole-row move below handles the row.
					if (endArgs.Cancel || unchanged)
					{
						break;
					}
					// Rows that may not cross pages still move to a new page when more rows
					// follow, but this row is left unfinished.
					if (!GetGrid().AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							currentPage = GetNextPage(format);
						}
						break;
					}
					currentPage = GetNextPage(format);
					// DrawRowWithBreak stored the leftover height in RowBreakHeight, so this call
					// continues the same row on the new page.
					state = LayoutRow(row);
				}
				// A row that drew nothing is moved whole to a fresh page, keeping its horizontal
				// offset and repeating the headers if asked. The state of this second attempt is
				// not checked.
				if (!state.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage && unchanged)
				{
					startLocation.X = currentBounds.X;
					currentPage = GetNextPage(format);
					RaiseBeginPageLayout(currentPage, ref currentBounds, ref currentRowIndex);
					startLocation.Y = currentBounds.Y;
					// GetNextPage resets X to PaginateBounds.X or 0, and the saved X is added
					// back. For example, an old X of 50 and a paginate X of 20 give 70.
					currentBounds.X += startLocation.X;
					if (GetGrid().RepeatHeader)
					{
						foreach (PdfGridRow header in GetGrid().Headers)
						{
							LayoutRow(header);
						}
					}
					LayoutRow(row);
				}
				if (row.NestedGridLayoutResult == null)
				{
					continue;
				}
				// Layout continues after the nested grid: on its last page, at its location and
				// below its bottom.
				currentPage = row.NestedGridLayoutResult.Page;
				currentGraphics = currentPage.Canvas;
				startLocation = row.NestedGridLayoutResult.Bounds.Location;
				currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
				if (param.Page == currentPage)
				{
					continue;
				}
				// When the nested grid ended on a later page, the row borders are drawn on each
				// page after param.Page up to that page. If param.Page is at index 2 and the grid
				// ends at index 4, pages 3 and 4 are drawn, and only the last one uses the grid's
				// bottom as its height.
				PdfSection section = currentPage.Section;
				int firstIndex = section.IndexOf(param.Page) + 1;
				int lastIndex = section.IndexOf(currentPage);
				for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
				{
					PdfCanvas canvas = section[pageIndex].Canvas;
					PointF location = format.PaginateBounds.Location;
					float height = ((pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height);
					if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						location.X += param.Bounds.X;
					}
					for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
					{
						PdfGridCell cell = row.Cells[cellIndex];
						float width = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
						cell.DrawCellBorders(ref canvas, new RectangleF(location, new SizeF(width, height)));
						location.X += width;
						cellIndex += cell.ColumnSpan - 1;
					}
				}
			}
			// Each column range except the last starts the next range on a new page when paging.
			if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				currentPage = GetNextPage(format);
			}
		}
		// Spans from startLocation down to the current Y, on the last page reached.
		result = GetLayoutResult();
		if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			ReorderPages(pageRanges);
		}
		// The end event fires once more for the overall result, and its Cancel value is not read
		// here.
		RaiseEndPageLayout(result);
		return result;
	}

	private void ReorderPages(Dictionary<PdfPageBase, int[]> pageRanges)
	{
		// Every recorded page is taken out of its section and the document, then added back in
		// strided order. With 6 pages and 2 ranges the step is 3, giving the order 0, 3, 1, 4, 2,
		// 5, so each page is followed by its overflow page. Math.Max keeps the step at least 1
		// when there are fewer pages than ranges.
		PdfDocumentBase document = currentPage.Document;
		List<PdfPageBase> pages = new List<PdfPageBase>();
		foreach (PdfPageBase page in pageRanges.Keys)
		{
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}
		for (int start = 0; start < pageRanges.Count; start++)
		{
			int step = Math.Max(1, pageRanges.Count / columnRanges.Count);
			for (int index = start; index < pageRanges.Count; index += step)
			{
				PdfPageBase page = pages[index];
				// The IndexOf check adds each page only once, and only PdfNewPage instances are
				// added back.
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.Add(page as PdfNewPage);
				}
			}
		}
	}

	private RowLayoutState LayoutRow(PdfGridRow row)
	{
		RowLayoutState state = new RowLayoutState();
		float spanHeight = 0f;
		// Sums the heights of the rows covered by the longest span. Spans of 1 and 3 at row 4 sum
		// rows 4, 5 and 6.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = GetGrid().Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int index = rowIndex; index < rowIndex + maxSpan; index++)
			{
				spanHeight += GetGrid().Rows[index].Height;
			}
			// When the spanned block is taller than the bounds, each spanning cell is split at the
			// first row that would pass the page bottom. For a span of 3 at row 4 where row 6
			// crosses, the start cell keeps 2 rows and row 6 becomes a new merge start of 1 row,
			// with the same value, format and style.
			if (spanHeight > currentBounds.Height)
			{
				spanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int index = rowIndex; index < rowIndex + span; index++)
					{
						spanHeight += GetGrid().Rows[index].Height;
						if (!(currentBounds.Y + spanHeight > currentPageBounds.Height))
						{
							continue;
						}
						spanHeight -= GetGrid().Rows[index].Height;
						for (int cellIndex = 0; cellIndex < GetGrid().Rows[rowIndex].Cells.Count; cellIndex++)
						{
							if (GetGrid().Rows[rowIndex].Cells[cellIndex].RowSpan != span)
							{
								continue;
							}
							int splitSpan = index - rowIndex;
							PdfGridCell startCell = GetGrid().Rows[rowIndex].Cells[cellIndex];
							PdfGridCell splitCell = GetGrid().Rows[index].Cells[cellIndex];
							startCell.RowSpan = ((splitSpan == 0) ? 1 : splitSpan);
							splitCell.RowSpan = span - splitSpan;
							splitCell.StringFormat = startCell.StringFormat;
							splitCell.Style = startCell.Style;
							splitCell.ColumnSpan = startCell.ColumnSpan;
							splitCell.Value = startCell.Value;
							GetGrid().Rows[index - 1].RowSpanExists = false;
							splitCell.IsRowMergeContinue = false;
							splitCell.IsRowMergeStart = true;
						}
						break;
					}
					spanHeight = 0f;
				}
			}
		}
		// A positive RowBreakHeight marks a row that is continuing from an earlier page, so only
		// its leftover height is laid out.
		float height = ((row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height);
		// A row taller than the whole page can never fit. It is broken across pages when the grid
		// allows it, and otherwise drawn once and reported unfinished.
		if (height > currentPageBounds.Height)
		{
			if (GetGrid().AllowCrossPages)
			{
				state.Finished = true;
				DrawRowWithBreak(ref state, row, height);
			}
			else
			{
				state.Finished = false;
				DrawRow(ref state, row, height);
			}
		}
		else if (currentBounds.Y + height > currentPageBounds.Height || currentBounds.Y + spanHeight > currentPageBounds.Height)
		{
			state.Finished = false;
		}
		else
		{
			state.Finished = true;
			DrawRow(ref state, row, height);
		}
		return state;
	}

	private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = currentBounds.Location;
		state.Bounds = new RectangleF(location, SizeF.Empty);
		// On a continuation the slice fills the whole page. RowBreakHeight becomes the part past
		// the page bottom, so Y 100, height 900 and page height 800 give 200.
		newHeight = ((row.RowBreakHeight > 0f) ? currentPageBounds.Height : 0f);
		row.RowBreakHeight = currentBounds.Y + height - currentPageBounds.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.MeasureHeight();
			// A cell whose measured height equals the row height sets the leftover. A nested grid
			// sets 0 because it paginates itself.
			if (cellHeight == height)
			{
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = currentBounds.Y + height - currentPageBounds.Height;
				}
			}
		}
		for (int i = cellStartIndex; i <= cellEndIndex; i++)
		{
			// True when a merged cell runs past the last column of the range. In that case the
			// cells it covers are not flagged as continuations.
			bool spansBeyond = row.Cells[i].ColumnSpan + i > cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!spansBeyond)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(GetGrid().Columns[i].Width, (newHeight > 0f) ? newHeight : currentPageBounds.Height);
			// A non-default column format is copied only into cells whose own format is still the
			// default.
			if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = GetGrid().Columns[i].Format;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].Draw(currentGraphics, new RectangleF(location, size), spansBeyond);
			// A cell that still has text to draw records the remainder, with null turned into an
			// empty string, for the next slice.
			if (row.RowBreakHeight > 0f && stringResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = ((stringResult.Remainder == null) ? string.Empty : stringResult.Remainder);
			}
			// Finished was set to true before this call, so any single unfinished cell clears it.
			state.Finished = state.Finished && row.Cells[i].FinishedDrawingCell;
			location.X += GetGrid().Columns[i].Width;
		}
		currentBounds.Y += ((newHeight > 0f) ? newHeight : height);
		state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
	}

	private void DrawRow(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = currentBounds.Location;
		state.Bounds = new RectangleF(location, SizeF.Empty);
		// Grows the height so that leftover text carried from an earlier page fits.
		height = MeasureRowHeight(row, height);
		for (int i = cellStartIndex; i <= cellEndIndex; i++)
		{
			bool spansBeyond = i > cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!spansBeyond)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(GetGrid().Columns[i].Width, height);
			if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = GetGrid().Columns[i].Format;
			}
			// Under horizontal overflow, the end of the range is recorded so that text spilling
			// out of a wide merged cell moves into the first cell of the next range, together with
			// its format and style.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > cellEndIndex && cellEndIndex < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = cellEndIndex;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].Draw(currentGraphics, new RectangleF(location, size), spansBeyond);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > cellEndIndex && stringResult != null && stringResult.OverflowText != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.OverflowText;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
			}
			location.X += GetGrid().Columns[i].Width;
		}
		currentBounds.Y += height;
		state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
	}

	private float MeasureRowHeight(PdfGridRow row, float height)
	{
		// Only cells with leftover text are measured, and the result is never below the requested
		// height: 20 with a 35-high leftover gives 35.
		float maxHeight = 0f;
		for (int i = cellStartIndex; i <= cellEndIndex; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				maxHeight = Math.Max(maxHeight, row.Cells[i].MeasureHeight());
			}
		}
		return Math.Max(height, maxHeight);
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		// While the event is disabled, the bounds and start row are left unchanged and no cancel
		// is reported. A handler can replace both values by ref.
		bool cancel = false;
		if (GetElement().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			GetElement().OnBeginPageLayout(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}
		return cancel;
	}

	private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
	{
		// The args are always created, so callers can read Cancel even when no handler ran.
		PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
		if (GetElement().RaiseEndPageLayout)
		{
			GetElement().OnEndPageLayout(args);
		}
		return args;
	}

	private bool IsDefaultFormat(PdfStringFormat format)
	{
		// Compares 15 properties against a freshly built format, and every one of them must match.
		PdfStringFormat defaultFormat = new PdfStringFormat();
		if (format.Alignment == defaultFormat.Alignment && format.CharacterSpacing == defaultFormat.CharacterSpacing && format.ClipPath == defaultFormat.ClipPath && format.FirstLineIndent == defaultFormat.FirstLineIndent && format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor && format.LineAlignment == defaultFormat.LineAlignment && format.LineLimit == defaultFormat.LineLimit && format.LineSpacing == defaultFormat.LineSpacing && format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces && format.NoClip == defaultFormat.NoClip && format.ParagraphIndent == defaultFormat.ParagraphIndent && format.RightToLeft == defaultFormat.RightToLeft && format.SubSuperScript == defaultFormat.SubSuperScript && format.WordSpacing == defaultFormat.WordSpacing)
		{
			return format.WordWrap == defaultFormat.WordWrap;
		}
		return false;
	}

	private void DetermineColumnRanges()
	{
		// Builds the ranges greedily: it adds widths until the running sum passes the page width,
		// rescans from the range start for the last column that fits, closes that range and starts
		// after it. With widths 200, 200, 200 and a page width of 500, this gives [0, 1] and then
		// [2, 2].
		int startColumn = 0;
		int endColumn = 0;
		float totalWidth = 0f;
		float pageWidth = currentBounds.Width;
		for (int columnIndex = 0; columnIndex < GetGrid().Columns.Count; columnIndex++)
		{
			totalWidth += GetGrid().Columns[columnIndex].Width;
			if (!(totalWidth > pageWidth))
			{
				continue;
			}
			float rangeWidth = 0f;
			for (int index = startColumn; index <= columnIndex; index++)
			{
				rangeWidth += GetGrid().Columns[index].Width;
				if (rangeWidth > pageWidth)
				{
					break;
				}
				endColumn = index;
			}
			columnRanges.Add(new int[2]
			{
				startColumn,
				endColumn
			});
			startColumn = endColumn + 1;
			totalWidth = 0f;
		}
		columnRanges.Add(new int[2]
		{
			startColumn,
			GetGrid().Columns.Count - 1
		});
	}

	public PdfNewPage GetNextPage(PdfTextLayout format)
	{
		// Reuses the next page of the section when there is one, and otherwise appends a new page.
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
		currentPageBounds = ((page != null) ? page.GetClientSize() : currentGraphics.ClientSize);
		currentGraphics = page.Canvas;
		// Bounds restart at the origin with the page size, and non-empty PaginateBounds replace X,
		// Y and height but not width.
		currentBounds = new RectangleF(PointF.Empty, page.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			currentBounds.X = format.PaginateBounds.X;
			currentBounds.Y = format.PaginateBounds.Y;
			currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}

	private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout format)
	{
		// A null format stays null, a grid format is returned as it is, and any other format is
		// wrapped.
		PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
		if (format == null || gridFormat != null)
		{
			return gridFormat;
		}
		return new PdfGridLayoutFormat(format);
	}

	private PdfGridLayoutResult GetLayoutResult()
	{
		// Height runs from startLocation.Y to the current Y, so a start of 50 and a current Y of
		// 350 give 300.
		RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
		return new PdfGridLayoutResult(currentPage, bounds);
	}

	/// <summary>
	/// Returns a row's outcome to its caller: Finished tells whether the row was drawn completely,
	/// and Bounds starts at the row's location.
	/// </summary>
	internal class RowLayoutState
	{
		public bool Finished { get; set; }

		public RectangleF Bounds { get; set; }

		public RowLayoutState()
		{
			Bounds = default(RectangleF);
		}
	}
}
