/*
 * Lays a PdfGrid out on a bare canvas or across the pages of a section. The public entry points
 * build layout params and pass them to jco, and the overridden Layout then fixes the page, canvas
 * and bounds and splits the columns into ranges that each fit the width. LayoutGrid walks each
 * column range, drawing headers and rows through DrawRow, and calls GetNextPage whenever a row
 * does not fit. The fields currentPage, currentCanvas, pageSize and currentBounds are a shared
 * cursor that almost every method changes, so the order of those updates matters. Begin and end
 * page events let handlers adjust bounds and the start row, or cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class PdfGridLayouter : GridLayouterBase
{
	private PdfCanvas currentCanvas;

	private PdfPageBase currentPage;

	/// <summary>
	/// Client size of the current page; row bottoms are compared against its Height to decide
	/// whether a row fits.
	/// </summary>
	private SizeF pageSize;

	/// <summary>
	/// Y acts as the drawing cursor and moves down by each drawn row's height.
	/// </summary>
	private RectangleF currentBounds;

	/// <summary>
	/// Each entry is an inclusive pair of first and last column index; there is a single entry when
	/// horizontal overflow is off.
	/// </summary>
	private List<int[]> columnRanges;

	private int startColumn;

	private int endColumn;

	private int startRowIndex;

	/// <summary>
	/// Top-left corner of the area reported by GetLayoutResult, whose height runs from here down to
	/// currentBounds.Y.
	/// </summary>
	private PointF layoutOrigin;

	/// <summary>
	/// Set to the page height while a row is continuing an earlier break, otherwise 0.
	/// </summary>
	private float rowBreakPageHeight;

	internal PdfGrid Grid
	{
		get
		{
			// The as cast yields null when jcl() returns something other than a PdfGrid.
			return jcl() as PdfGrid;
		}
	}

	internal PdfGridLayouter(PdfGrid grid)
		: base(grid)
	{
		columnRanges = new List<int[]>();
	}

	public void LayoutAtPoint(PdfCanvas canvas, PointF location)
	{
		// A zero width makes Layout fall back to the canvas client width.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		LayoutOnCanvas(canvas, bounds);
	}

	public void LayoutOnCanvas(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = bounds;
		// Layout reads currentCanvas when the params carry no page, so it is stored before the
		// params are handed on.
		currentCanvas = canvas;
		jco(layoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		GetFormat(param.Format);
		currentPage = param.Page;
		// With a page, sizes come from that page; without one, from the stored canvas.
		pageSize = ((currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize);
		currentCanvas = ((currentPage != null) ? currentPage.Canvas : currentCanvas);
		// The height is always the canvas client height; only the width can come from the caller,
		// and only when it is positive.
		currentBounds = new RectangleF(param.Bounds.Location, currentCanvas.ClientSize);
		currentBounds.Width = ((param.Bounds.Width > 0f) ? param.Bounds.Width : currentBounds.Width);
		layoutOrigin = param.Bounds.Location;
		if (Grid.Style.AllowHorizontalOverflow)
		{
			Grid.fqj();
			DetermineColumnRanges();
		}
		else
		{
			Grid.fqd(currentBounds);
			// One range covers every column, e.g. five columns give {0, 4}.
			columnRanges.Add(new int[2] { 0, Grid.Columns.Count - 1 });
		}
		return LayoutGrid(param);
	}

	private PdfGridLayoutResult LayoutGrid(PdfLayoutParams param)
	{
		PdfGridLayoutFormat format = GetFormat(param.Format);
		PdfGridEndPageLayoutEventArgs endArgs = null;
		PdfGridLayoutResult result = null;
		// Maps each page used to the column range that first drew on it; ReorderPages consumes it.
		Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in columnRanges)
		{
			startColumn = range[0];
			endColumn = range[1];
			// A cancel from the begin handler stops any further column ranges from being laid out.
			if (RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
			{
				result = new PdfGridLayoutResult(currentPage, currentBounds);
				break;
			}
			// Headers are drawn at the start of every column range.
			foreach (PdfGridRow header in Grid.Headers)
			{
				DrawRow(header);
			}
			int rowIndex = 0;
			int rowCount = Grid.Rows.Count;
			foreach (PdfGridRow row in Grid.Rows)
			{
				rowIndex++;
				float startY = currentBounds.Y;
				if (currentPage != null && !layoutedPages.ContainsKey(currentPage))
				{
					layoutedPages.Add(currentPage, range);
				}
				RowLayoutState state = DrawRow(row);
				// True when DrawRow did not move the cursor, i.e. the row was not drawn at all on
				// this page.
				bool nothingDrawn = startY == currentBounds.Y;
				// Retries only while the row is not placed and output goes to pages rather than a
				// bare canvas.
				while (!state.IsOverflow && param.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// For a child grid continued onto a later page, calls frd on each cell in
					// side-by-side boxes whose width is the larger of cell and column width; the
					// index skips columns covered by a span, e.g. ColumnSpan 2 at index 0 jumps to
					// index 2.
					if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							PdfGridCell cell = row.Cells[cellIndex];
							float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.frd(ref currentCanvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
							cellBounds.X += cellWidth;
							cellIndex += cell.ColumnSpan - 1;
						}
					}
					endArgs = RaisePageLayouted(pageResult);
					// Stops on cancel, or when the row drew nothing; that case is handled after
					// the loop.
					if (endArgs.Cancel || nothingDrawn)
					{
						break;
					}
					// Without cross-page rows, only moves to a new page if this is not the last
					// row, then stops retrying.
					if (!Grid.AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							currentPage = GetNextPage(format);
						}
						break;
					}
					// Otherwise continues on the next page and redraws the row until it reports
					// that it fits.
					currentPage = GetNextPage(format);
					state = DrawRow(row);
				}
				// A row that drew nothing is moved whole to a fresh page: the X offset is kept,
				// the begin event fires, the origin Y restarts, and headers repeat when
				// RepeatHeader is set.
				if (!state.IsOverflow && param.Page != null && format.Layout != PdfLayoutType.OnePage && nothingDrawn)
				{
					layoutOrigin.X = currentBounds.X;
					currentPage = GetNextPage(format);
					RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex);
					layoutOrigin.Y = currentBounds.Y;
					currentBounds.X += layoutOrigin.X;
					if (Grid.RepeatHeader)
					{
						foreach (PdfGridRow header in Grid.Headers)
						{
							DrawRow(header);
						}
					}
					DrawRow(row);
				}
				// A nested grid that ran on past this row leaves the cursor on its last page at
				// its bottom edge.
				if (row.NestedGridLayoutResult != null)
				{
					currentPage = row.NestedGridLayoutResult.Page;
					currentCanvas = currentPage.Canvas;
					layoutOrigin = row.NestedGridLayoutResult.Bounds.Location;
					currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != currentPage)
					{
						PdfSection section = currentPage.Section;
						// Covers the page after the starting page through the nested grid's last
						// page; e.g. start index 2 and end index 4 redraws cells on pages 3 and 4,
						// using the nested bottom as height on the last one.
						int firstIndex = section.cxf(param.Page) + 1;
						int lastIndex = section.cxf(currentPage);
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
								float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.frd(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));
								location.X += cellWidth;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Moves to a fresh page between column ranges, but not after the last range or in
			// OnePage layout.
			if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				currentPage = GetNextPage(format);
			}
		}
		result = GetLayoutResult();
		if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			// Pages are regrouped only for the NextPage horizontal overflow mode.
			ReorderPages(layoutedPages);
		}
		// The end event fires once more for the final page.
		RaisePageLayouted(result);
		return result;
	}

	/// <summary>
	/// Removes every recorded page from the document, clears its section, then adds pages back in
	/// strided order. With 6 pages and 2 ranges the step is 3, so i=0 adds 0 and 3, i=1 adds 1 and
	/// 4, i=2 adds 2 and 5, and later passes find them already present. Only PdfNewPage instances
	/// are added back.
	/// </summary>
	private void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
	{
		PdfDocumentBase document = currentPage.Document;
		List<PdfPageBase> list = new List<PdfPageBase>();
		foreach (PdfPageBase page in pages.Keys)
		{
			page.Section = null;
			list.Add(page);
			document.Pages.Remove(page);
		}
		for (int i = 0; i < pages.Count; i++)
		{
			int step = Math.Max(1, pages.Count / columnRanges.Count);
			for (int j = i; j < pages.Count; j += step)
			{
				PdfPageBase page = list[j];
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.Add(page as PdfNewPage);
				}
			}
		}
	}

	/// <summary>
	/// Returns a state whose IsOverflow is true when the row was drawn on the current page and
	/// false when the caller must move to another page.
	/// </summary>
	private RowLayoutState DrawRow(PdfGridRow row)
	{
		RowLayoutState result = new RowLayoutState();
		float rowSpanHeight = 0f;
		// Sums the heights of the rows covered by the largest RowSpan in this row, to see whether
		// the merged block fits.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = Grid.Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				rowSpanHeight += Grid.Rows[i].Height;
			}
			// When it does not fit, each cell's span is walked row by row until the bottom passes
			// the page height, and the span is split there. E.g. span 4 from row 10 where rows 10
			// and 11 fit: the start cell gets span 2, and row 12's cell gets span 2 and becomes a
			// merge start carrying the same value, format, style and column span.
			if (rowSpanHeight > currentBounds.Height)
			{
				rowSpanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					maxSpan = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + maxSpan; i++)
					{
						rowSpanHeight += Grid.Rows[i].Height;
						if (currentBounds.Y + rowSpanHeight > pageSize.Height)
						{
							rowSpanHeight -= Grid.Rows[i].Height;
							for (int j = 0; j < Grid.Rows[rowIndex].Cells.Count; j++)
							{
								if (Grid.Rows[rowIndex].Cells[j].RowSpan == maxSpan)
								{
									int splitSpan = i - rowIndex;
									PdfGridCell startCell = Grid.Rows[rowIndex].Cells[j];
									// A split at the first row still leaves a span of at least 1.
									startCell.RowSpan = ((splitSpan == 0) ? 1 : splitSpan);
									Grid.Rows[i].Cells[j].RowSpan = maxSpan - splitSpan;
									Grid.Rows[i].Cells[j].StringFormat = Grid.Rows[rowIndex].Cells[j].StringFormat;
									Grid.Rows[i].Cells[j].Style = Grid.Rows[rowIndex].Cells[j].Style;
									Grid.Rows[i].Cells[j].ColumnSpan = Grid.Rows[rowIndex].Cells[j].ColumnSpan;
									Grid.Rows[i].Cells[j].Value = Grid.Rows[rowIndex].Cells[j].Value;
									Grid.Rows[i - 1].RowSpanExists = false;
									Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
									Grid.Rows[i].Cells[j].IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					rowSpanHeight = 0f;
				}
			}
		}
		// A row already broken across pages uses its remaining break height.
		float height = ((row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height);
		// A row taller than a whole page is broken across pages when allowed; otherwise it is
		// drawn at full height on this page.
		if (height > pageSize.Height)
		{
			if (Grid.AllowCrossPages)
			{
				result.IsOverflow = true;
				DrawRowWithBreak(ref result, row, height);
			}
			else
			{
				result.IsOverflow = false;
				DrawRowCells(ref result, row, height);
			}
		}
		else if (currentBounds.Y + height > pageSize.Height || currentBounds.Y + rowSpanHeight > pageSize.Height)
		{
			result.IsOverflow = false;
		}
		else
		{
			result.IsOverflow = true;
			DrawRowCells(ref result, row, height);
		}
		return result;
	}

	/// <summary>
	/// RowBreakHeight becomes the part below the page, e.g. Y 100, height 900, page 800 leaves 200.
	/// A cell whose frs height equals the row height and that holds a nested PdfGrid resets it to
	/// 0. IsOverflow stays true only if every cell finished drawing.
	/// </summary>
	private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = currentBounds.Location;
		state.Bounds = new RectangleF(location, SizeF.Empty);
		rowBreakPageHeight = ((row.RowBreakHeight > 0f) ? pageSize.Height : 0f);
		row.RowBreakHeight = currentBounds.Y + height - pageSize.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.frs();
			if (cellHeight == height)
			{
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = currentBounds.Y + height - pageSize.Height;
				}
			}
		}
		for (int column = startColumn; column <= endColumn; column++)
		{
			// Spans are cancelled when they reach past this range, e.g. column 3 with span 3 and
			// endColumn 4 gives 6 > 5.
			bool cancelSpans = row.Cells[column].ColumnSpan + column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
			if (!cancelSpans)
			{
				for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
				{
					row.Cells[column + span].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(Grid.Columns[column].Width, (rowBreakPageHeight > 0f) ? rowBreakPageHeight : pageSize.Height);
			// The column's format is used only when the cell still has a default format and the
			// column's format is not default.
			if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
			{
				row.Cells[column].StringFormat = Grid.Columns[column].Format;
			}
			PdfStringLayoutResult stringResult = row.Cells[column].fre(currentCanvas, new RectangleF(location, size), cancelSpans);
			if (row.RowBreakHeight > 0f && stringResult != null)
			{
				row.Cells[column].FinishedDrawingCell = false;
				// Cells cut off by the page keep their remaining text for the next page.
				row.Cells[column].RemainingString = ((stringResult.Remainder == null) ? string.Empty : stringResult.Remainder);
			}
			state.IsOverflow = state.IsOverflow && row.Cells[column].FinishedDrawingCell;
			location.X += Grid.Columns[column].Width;
		}
		// On a continuation the cursor moves a full page height; otherwise it moves the row
		// height.
		currentBounds.Y += ((rowBreakPageHeight > 0f) ? rowBreakPageHeight : height);
		state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
	}

	private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = currentBounds.Location;
		state.Bounds = new RectangleF(location, SizeF.Empty);
		// Grows the height to fit any cell still holding text left over from a break.
		height = ReCalculateHeight(row, height);
		for (int column = startColumn; column <= endColumn; column++)
		{
			bool cancelSpans = column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
			if (!cancelSpans)
			{
				for (int span = 1; span < row.Cells[column].ColumnSpan; span++)
				{
					row.Cells[column + span].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(Grid.Columns[column].Width, height);
			if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
			{
				row.Cells[column].StringFormat = Grid.Columns[column].Format;
			}
			// With horizontal overflow, a cell spanning past this range records endColumn, and the
			// text fre returns in cbj is moved into the next cell after that index, together with
			// its format and style.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > endColumn && endColumn < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = endColumn;
			}
			PdfStringLayoutResult stringResult = row.Cells[column].fre(currentCanvas, new RectangleF(location, size), cancelSpans);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[column].ColumnSpan > endColumn && stringResult != null && stringResult.cbj != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.cbj;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[column].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[column].Style;
			}
			location.X += Grid.Columns[column].Width;
		}
		currentBounds.Y += height;
		state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
	}

	/// <summary>
	/// Only cells with remaining text are measured with frs; the result is never less than the
	/// given height.
	/// </summary>
	private float ReCalculateHeight(PdfGridRow row, float height)
	{
		float maxHeight = 0f;
		for (int column = startColumn; column <= endColumn; column++)
		{
			if (!string.IsNullOrEmpty(row.Cells[column].RemainingString))
			{
				maxHeight = Math.Max(maxHeight, row.Cells[column].frs());
			}
		}
		return Math.Max(height, maxHeight);
	}

	/// <summary>
	/// Raises the event only when RaiseBeginPageLayout is set; the handler's bounds and start row
	/// are written back through the ref parameters. Returns false when nothing is raised.
	/// </summary>
	private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;
		if (jcl().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
			jcl().bgz(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRow = args.StartRowIndex;
		}
		return cancel;
	}

	/// <summary>
	/// The args are returned even when no event is raised, so callers can always read Cancel.
	/// </summary>
	private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
	{
		PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
		if (jcl().RaiseEndPageLayout)
		{
			jcl().bgz(args);
		}
		return args;
	}

	/// <summary>
	/// Compares field by field with a fresh PdfStringFormat; format must not be null, since its
	/// members are read directly.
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
	/// Packs columns greedily into ranges that fit the bounds width. With widths 100, 100, 100 and
	/// width 250, column 2 pushes the total to 300, the inner loop ends at column 1, giving {0, 1},
	/// and then the closing add gives {2, 2}. The running width restarts at zero after each split.
	/// </summary>
	private void DetermineColumnRanges()
	{
		int start = 0;
		int end = 0;
		float width = 0f;
		float maxWidth = currentBounds.Width;
		for (int i = 0; i < Grid.Columns.Count; i++)
		{
			width += Grid.Columns[i].Width;
			if (width > maxWidth)
			{
				float subWidth = 0f;
				for (int j = start; j <= i; j++)
				{
					subWidth += Grid.Columns[j].Width;
					if (subWidth > maxWidth)
					{
						break;
					}
					end = j;
				}
				columnRanges.Add(new int[2] { start, end });
				start = end + 1;
				width = 0f;
			}
		}
		columnRanges.Add(new int[2] { start, Grid.Columns.Count - 1 });
	}

	/// <summary>
	/// Reuses the section's next page when one exists, otherwise appends a page. It resets canvas,
	/// size and bounds to that page's client area, with PaginateBounds overriding the location and
	/// height when set.
	/// </summary>
	public PdfNewPage GetNextPage(PdfTextLayout format)
	{
		PdfSection section = currentPage.Section;
		PdfNewPage page = null;
		int index = section.cxf(currentPage);
		if (index != section.Count - 1)
		{
			page = section[index + 1];
		}
		else
		{
			page = section.Add();
		}
		pageSize = ((page != null) ? page.GetClientSize() : currentCanvas.ClientSize);
		currentCanvas = page.Canvas;
		currentBounds = new RectangleF(PointF.Empty, page.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			currentBounds.X = format.PaginateBounds.X;
			currentBounds.Y = format.PaginateBounds.Y;
			currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}

	/// <summary>
	/// A non-grid format is wrapped in a PdfGridLayoutFormat; null stays null.
	/// </summary>
	private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
	{
		PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
		if (format != null && gridFormat == null)
		{
			gridFormat = new PdfGridLayoutFormat(format);
		}
		return gridFormat;
	}

	/// <summary>
	/// The height is how far the cursor moved below the origin, e.g. origin Y 50 and cursor 400
	/// gives 350.
	/// </summary>
	private PdfGridLayoutResult GetLayoutResult()
	{
		RectangleF rectangleF = new RectangleF(layoutOrigin, new SizeF(currentBounds.Width, currentBounds.Y - layoutOrigin.Y));
		return new PdfGridLayoutResult(currentPage, rectangleF);
	}

	/// <summary>
	/// Carries one row's outcome from DrawRow back to LayoutGrid, where IsOverflow true means the
	/// row was placed.
	/// </summary>
	internal class RowLayoutState
	{
		private bool isOverflow;

		private RectangleF bounds;

		public bool IsOverflow
		{
			get
			{
				return isOverflow;
			}
			set
			{
				isOverflow = value;
			}
		}

		public RectangleF Bounds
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
	}
}
