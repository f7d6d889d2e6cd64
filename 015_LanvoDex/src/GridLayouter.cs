/*
 * Lays out a PdfGrid on a single canvas or across a chain of pages. LayoutCore2 sets up the page,
 * canvas, client size and drawing bounds, and splits the columns into ranges: several when
 * horizontal overflow is allowed, otherwise one covering every column. LayoutGrid then draws the
 * headers and rows for each range through DrawRow, and moves to a new page with CreateNextPage
 * when a row does not fit. DrawRow hands the drawing to DrawRowWithBreak or DrawRowCells, which
 * both move the shared cursor currentBounds.Y down. The fields are cursor state shared by all
 * these calls, so LayoutCore2 must fill them before LayoutGrid runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : LayoutEngine3
{
	/// <summary>
	/// Canvas being drawn on; DrawIn sets it, a layout page replaces it with the page canvas, and
	/// CreateNextPage switches it to each new page.
	/// </summary>
	private PdfCanvas currentCanvas;

	private PdfPageBase currentPage;

	/// <summary>
	/// Height limit for the fit tests: the client size of the current page, or of the canvas when
	/// no page is given.
	/// </summary>
	private SizeF clientSize;

	/// <summary>
	/// Drawing cursor: Y grows by the height of each drawn row, and the whole rectangle is reset on
	/// every new page.
	/// </summary>
	private RectangleF currentBounds;

	/// <summary>
	/// Inclusive [first, last] column index pairs, each drawn in its own pass; LayoutCore2 fills
	/// the list once.
	/// </summary>
	private List<int[]> columnRanges;

	/// <summary>
	/// Inclusive column range drawn by the current pass of LayoutGrid.
	/// </summary>
	private int startColumn;

	private int endColumn;

	/// <summary>
	/// Start row handed to the begin-page event and read back from it.
	/// </summary>
	private int startRowIndex;

	/// <summary>
	/// Top-left of the grid part on the current page; GetLayoutResult measures the drawn height
	/// from it.
	/// </summary>
	private PointF startLocation;

	/// <summary>
	/// Set by DrawRowWithBreak to the client height when the row continues from an earlier page,
	/// and to zero otherwise.
	/// </summary>
	private float rowBreakHeight;

	internal PdfGrid GetGrid()
	{
		return Widget() as PdfGrid;
	}

	internal GridLayouter(PdfGrid grid) : base(grid)
	{
		columnRanges = new List<int[]>();
	}

	/// <summary>
	/// An empty size makes LayoutCore2 fall back to the canvas client width and height.
	/// </summary>
	public void DrawAt(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawIn(canvas, bounds);
	}

	/// <summary>
	/// No page is passed, so a row that does not fit is left undrawn instead of being continued on
	/// new pages.
	/// </summary>
	public void DrawIn(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\0", 17));
		}
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = bounds;
		// Must be set before layout, because with no page LayoutCore2 takes the client size and
		// canvas from this field.
		currentCanvas = canvas;
		LayoutCore(layoutParams);
	}

	protected override PdfLayoutResult LayoutCore2(PdfLayoutParams layoutParams)
	{
		if (layoutParams == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\0", 5));
		}
		GetFormat(layoutParams.Format);
		currentPage = layoutParams.Page;
		// With a page, the page's client size and canvas replace the stored ones; the bounds keep
		// the requested location but take the canvas client size.
		clientSize = ((currentPage == null) ? currentCanvas.ClientSize : currentPage.GetClientSize());
		currentCanvas = ((currentPage == null) ? currentCanvas : currentPage.Canvas);
		currentBounds = new RectangleF(layoutParams.Bounds.Location, currentCanvas.ClientSize);
		// A requested width of zero or less falls back to the canvas client width; the height
		// always comes from the canvas.
		currentBounds.Width = (layoutParams.Bounds.Width > 0f) ? layoutParams.Bounds.Width : currentBounds.Width;
		startLocation = layoutParams.Bounds.Location;
		if (GetGrid().Style.AllowHorizontalOverflow)
		{
			GetGrid().fsc();
			DetermineColumnRanges();
		}
		else
		{
			GetGrid().frw(currentBounds);
			columnRanges.Add(new int[2]
			{
				0,
				GetGrid().Columns.Count - 1
			});
		}
		return LayoutGrid(layoutParams);
	}

	/// <summary>
	/// Runs one pass per column range. Each pass raises the begin-page event (a cancel stops all
	/// remaining passes), draws the headers and then the rows, and retries a row that does not fit
	/// on the following pages. rangePages maps each page that rows start on to the range it holds,
	/// for ReorderPages.
	/// </summary>
	private PdfGridLayoutResult LayoutGrid(PdfLayoutParams layoutParams)
	{
		PdfGridLayoutFormat format = GetFormat(layoutParams.Format);
		PdfGridLayoutResult result = null;
		Dictionary<PdfPageBase, int[]> rangePages = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in columnRanges)
		{
			startColumn = range[0];
			endColumn = range[1];
			if (RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex))
			{
				break;
			}
			foreach (PdfGridRow header in GetGrid().Headers)
			{
				DrawRow(header);
			}
			// rowNumber lets the no-cross-pages branch avoid creating a page after the last row.
			int rowNumber = 0;
			int rowCount = GetGrid().Rows.Count;
			foreach (PdfGridRow row in GetGrid().Rows)
			{
				rowNumber++;
				float startY = currentBounds.Y;
				if (currentPage != null && !rangePages.ContainsKey(currentPage))
				{
					rangePages.Add(currentPage, range);
				}
				RowLayoutState state = DrawRow(row);
				// Set once, after the first draw: true when DrawRow did not move the cursor, so
				// nothing of the row landed on this page.
				bool notDrawn = startY == currentBounds.Y;
				// Only page layouts continue a row; each loop closes the current page and draws
				// the row again on the next one.
				while (!state.IsFinished() && layoutParams.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// For a nested grid that has left its first page, the row's cells are passed
					// to ftb on the current canvas, with the height of the part laid out on this
					// page.
					if (layoutParams.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += layoutParams.Bounds.X;
						for (int i = 0; i < row.Cells.Count; i++)
						{
							PdfGridCell cell = row.Cells[i];
							float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
							cell.ftb(ref currentCanvas, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							// Skips the columns a cell spans; for example, a cell at i = 1 with
							// ColumnSpan 3 makes the next loop start at i = 4.
							i += cell.ColumnSpan - 1;
						}
					}
					PdfGridEndPageLayoutEventArgs endArgs = RaiseAfterPageLayout(pageResult);
					// Stops when the end-page handler cancels or the row drew nothing, which the
					// block below handles.
					if (endArgs.Cancel || notDrawn)
					{
						break;
					}
					// Without cross-page rows the row is not redrawn; a next page is prepared for
					// the rows that follow, unless this is the last row.
					if (!GetGrid().AllowCrossPages)
					{
						if (rowNumber < rowCount)
						{
							currentPage = CreateNextPage(format);
						}
						break;
					}
					currentPage = CreateNextPage(format);
					state = DrawRow(row);
				}
				// A row that drew nothing gets a new page, repeated headers if RepeatHeader is
				// set, and one more draw. The old X offset is added to the new bounds: old X 50
				// with PaginateBounds X 10 gives 60.
				if (!state.IsFinished() && layoutParams.Page != null && format.Layout != PdfLayoutType.OnePage && notDrawn)
				{
					startLocation.X = currentBounds.X;
					currentPage = CreateNextPage(format);
					RaiseBeforePageLayout(currentPage, ref currentBounds, ref startRowIndex);
					startLocation.Y = currentBounds.Y;
					currentBounds.X += startLocation.X;
					if (GetGrid().RepeatHeader)
					{
						foreach (PdfGridRow header in GetGrid().Headers)
						{
							DrawRow(header);
						}
					}
					DrawRow(row);
				}
				// After a row that holds a nested grid, the cursor follows that grid's result: its
				// page, canvas, location and bottom edge.
				if (row.NestedGridLayoutResult == null)
				{
					continue;
				}
				currentPage = row.NestedGridLayoutResult.Page;
				currentCanvas = currentPage.Canvas;
				startLocation = row.NestedGridLayoutResult.Bounds.Location;
				currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
				// If the nested grid ended on another page, the row's cells are drawn again on
				// each page from the one after the start page through the end page.
				if (layoutParams.Page == currentPage)
				{
					continue;
				}
				PdfSection section = currentPage.Section;
				int firstIndex = section.IndexOfPageBase(layoutParams.Page) + 1;
				int lastIndex = section.IndexOfPageBase(currentPage);
				for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
				{
					PdfCanvas pageCanvas = section[pageIndex].Canvas;
					PointF location = format.PaginateBounds.Location;
					// Pages in between use the full bounds height; the last page reaches only the
					// nested grid's bottom.
					float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
					if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						location.X += layoutParams.Bounds.X;
					}
					for (int i = 0; i < row.Cells.Count; i++)
					{
						PdfGridCell cell = row.Cells[i];
						float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
						cell.ftb(ref pageCanvas, new RectangleF(location, new SizeF(width, height)));
						location.X += width;
						i += cell.ColumnSpan - 1;
					}
				}
			}
			// Each range except the last is followed by a new page in page layouts, so the next
			// range starts on its own page.
			if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && layoutParams.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				currentPage = CreateNextPage(format);
			}
		}
		result = GetLayoutResult();
		// Pages are regrouped only for NextPage overflow, after the result is built; the end-page
		// event is then raised once more for the whole result.
		if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			ReorderPages(rangePages);
		}
		RaiseAfterPageLayout(result);
		return result;
	}

	/// <summary>
	/// Removes every page recorded in rangePages from the document and adds the PdfNewPage ones
	/// back in strides of pages per range, taken in the order the keys are listed. For example, 6
	/// pages and 2 ranges give a step of 3 and the order 0, 3, 1, 4, 2, 5; the IndexOf check stops
	/// a page from being added twice when a later start reaches it again.
	/// </summary>
	private void ReorderPages(Dictionary<PdfPageBase, int[]> rangePages)
	{
		PdfDocumentBase document = currentPage.Document;
		List<PdfPageBase> list = new List<PdfPageBase>();
		foreach (PdfPageBase key in rangePages.Keys)
		{
			key.Section = null;
			list.Add(key);
			document.Pages.Remove(key);
		}
		for (int start = 0; start < rangePages.Count; start++)
		{
			// Integer division, kept at 1 or more so the inner loop always moves on; for example,
			// 3 pages over 4 ranges gives 0, which becomes 1.
			int step = Math.Max(1, rangePages.Count / columnRanges.Count);
			for (int i = start; i < rangePages.Count; i += step)
			{
				PdfPageBase pdfPageBase = list[i];
				if (document.Pages.IndexOf(pdfPageBase) == -1 && pdfPageBase is PdfNewPage)
				{
					document.Pages.Add(pdfPageBase as PdfNewPage);
				}
			}
		}
	}

	/// <summary>
	/// Draws the row if it fits below the cursor and reports whether it finished. A row that does
	/// not fit is left undrawn with Finished set to false, which makes LayoutGrid move to a new
	/// page.
	/// </summary>
	private RowLayoutState DrawRow(PdfGridRow row)
	{
		RowLayoutState state = new RowLayoutState();
		float spanHeight = 0f;
		// spanHeight adds up the rows covered by the largest row span that starts here; for
		// example, row heights 20, 30 and 25 with a largest span of 2 give 50.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = GetGrid().Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				spanHeight += GetGrid().Rows[i].Height;
			}
			// If the span does not fit, each spanning cell is split at the first row that would
			// cross the page bottom. The row at the split becomes a new merge start that copies
			// the cell's value, format, style and column span. For example, span 4 split at offset
			// 2 leaves RowSpan 2 on top and 2 below; offset 0 gives 1 on top and 4 below.
			if (spanHeight > currentBounds.Height)
			{
				spanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + span; i++)
					{
						spanHeight += GetGrid().Rows[i].Height;
						if (!(currentBounds.Y + spanHeight > clientSize.Height))
						{
							continue;
						}
						spanHeight -= GetGrid().Rows[i].Height;
						for (int j = 0; j < GetGrid().Rows[rowIndex].Cells.Count; j++)
						{
							if (GetGrid().Rows[rowIndex].Cells[j].RowSpan != span)
							{
								continue;
							}
							int splitOffset = i - rowIndex;
							PdfGridCell firstCell = GetGrid().Rows[rowIndex].Cells[j];
							firstCell.RowSpan = (splitOffset == 0) ? 1 : splitOffset;
							GetGrid().Rows[i].Cells[j].RowSpan = span - splitOffset;
							GetGrid().Rows[i].Cells[j].StringFormat = GetGrid().Rows[rowIndex].Cells[j].StringFormat;
							GetGrid().Rows[i].Cells[j].Style = GetGrid().Rows[rowIndex].Cells[j].Style;
							GetGrid().Rows[i].Cells[j].ColumnSpan = GetGrid().Rows[rowIndex].Cells[j].ColumnSpan;
							GetGrid().Rows[i].Cells[j].Value = GetGrid().Rows[rowIndex].Cells[j].Value;
							GetGrid().Rows[i - 1].RowSpanExists = false;
							GetGrid().Rows[i].Cells[j].IsRowMergeContinue = false;
							GetGrid().Rows[i].Cells[j].IsRowMergeStart = true;
						}
						break;
					}
					// Reset for each cell, so after any split spanHeight is zero and takes no part
					// in the fit test below.
					spanHeight = 0f;
				}
			}
		}
		// A row continued from an earlier page uses its remaining break height instead of its full
		// height.
		float rowHeight = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than a page can never fit. With cross-page rows it is drawn in pieces;
		// otherwise its cells are drawn at full height and it is reported unfinished. Finished
		// starts true before the break drawing because DrawRowWithBreak only ANDs the cell results
		// into it.
		if (rowHeight > clientSize.Height)
		{
			if (GetGrid().AllowCrossPages)
			{
				state.SetFinished(true);
				DrawRowWithBreak(ref state, row, rowHeight);
			}
			else
			{
				state.SetFinished(false);
				DrawRowCells(ref state, row, rowHeight);
			}
		}
		else if (currentBounds.Y + rowHeight > clientSize.Height || currentBounds.Y + spanHeight > clientSize.Height)
		{
			state.SetFinished(false);
		}
		else
		{
			state.SetFinished(true);
			DrawRowCells(ref state, row, rowHeight);
		}
		return state;
	}

	/// <summary>
	/// Draws the part of an over-tall row that fits and stores in RowBreakHeight how much is left;
	/// for example, cursor Y 100, height 900 and client height 800 leave 200 for the next page.
	/// </summary>
	private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = currentBounds.Location;
		state.SetBounds(new RectangleF(location, SizeF.Empty));
		rowBreakHeight = (row.RowBreakHeight > 0f) ? clientSize.Height : 0f;
		row.RowBreakHeight = currentBounds.Y + height - clientSize.Height;
		// For a cell whose ftq height equals the row height, a nested grid value resets the
		// remainder to zero.
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.ftq();
			if (cellHeight != height)
			{
				continue;
			}
			if (cell.Value is PdfGrid)
			{
				row.RowBreakHeight = 0f;
			}
			else
			{
				row.RowBreakHeight = currentBounds.Y + height - clientSize.Height;
			}
		}
		for (int i = startColumn; i <= endColumn; i++)
		{
			// A span that runs past endColumn is cut at the range edge; for example, endColumn 3,
			// i = 2 and span 3 give 5 > 4, so isCut is true.
			bool isCut = (row.Cells[i].ColumnSpan + i <= endColumn + 1) ? false : (row.Cells[i].ColumnSpan > 1);
			if (!isCut)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(GetGrid().Columns[i].Width, (rowBreakHeight > 0f) ? rowBreakHeight : clientSize.Height);
			// The column format is used only while the cell format still has default settings, so
			// a format set on the cell takes precedence.
			if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = GetGrid().Columns[i].Format;
			}
			PdfStringLayoutResult layoutResult = row.Cells[i].ftc(currentCanvas, new RectangleF(location, size), isCut);
			// While a remainder is pending, the cell is marked unfinished and keeps its undrawn
			// text (empty if the layout left none) for the next page.
			if (row.RowBreakHeight > 0f && layoutResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = ((layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder);
			}
			state.SetFinished(state.IsFinished() && row.Cells[i].FinishedDrawingCell);
			location.X += GetGrid().Columns[i].Width;
		}
		currentBounds.Y += ((rowBreakHeight > 0f) ? rowBreakHeight : height);
		state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	/// <summary>
	/// Draws the range's cells at one shared height, raised by GetMaxCellHeight to fit any
	/// carried-over text, then moves the cursor down by that height.
	/// </summary>
	private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = currentBounds.Location;
		state.SetBounds(new RectangleF(location, SizeF.Empty));
		height = GetMaxCellHeight(row, height);
		for (int i = startColumn; i <= endColumn; i++)
		{
			bool isCut = (i <= endColumn + 1) ? false : (row.Cells[i].ColumnSpan > 1);
			if (!isCut)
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
			// With horizontal overflow, a cell that spans past the range end records endColumn as
			// the overflow point. Text its layout cannot fit is then moved, with the cell's format
			// and style, into the cell just after that column for the next range to draw.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > endColumn && endColumn < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = endColumn;
			}
			PdfStringLayoutResult layoutResult = row.Cells[i].ftc(currentCanvas, new RectangleF(location, size), isCut);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > endColumn && layoutResult != null && layoutResult.remainder != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.remainder;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
			}
			location.X += GetGrid().Columns[i].Width;
		}
		currentBounds.Y += height;
		state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	/// <summary>
	/// Returns the larger of the given height and the ftq heights of cells in the range that still
	/// have remaining text; other cells are ignored.
	/// </summary>
	private float GetMaxCellHeight(PdfGridRow row, float height)
	{
		float num = 0f;
		for (int i = startColumn; i <= endColumn; i++)
		{
			if (string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				continue;
			}
			num = Math.Max(num, row.Cells[i].ftq());
		}
		return Math.Max(height, num);
	}

	/// <summary>
	/// Only when begin-page events are on do handlers get the bounds, page and start row; they may
	/// change bounds and start row through the refs, and their Cancel is returned. Otherwise
	/// nothing changes and false is returned.
	/// </summary>
	private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool result = false;
		if (Widget().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
			Widget().bif(pdfGridBeginPageLayoutEventArgs);
			result = pdfGridBeginPageLayoutEventArgs.Cancel;
			bounds = pdfGridBeginPageLayoutEventArgs.Bounds;
			startRow = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
		}
		return result;
	}

	private PdfGridEndPageLayoutEventArgs RaiseAfterPageLayout(PdfLayoutResult layoutResult)
	{
		// Built even when events are off, so callers can always read Cancel from it.
		PdfGridEndPageLayoutEventArgs result = new PdfGridEndPageLayoutEventArgs(layoutResult);
		if (Widget().RaiseEndPageLayout)
		{
			Widget().bif(result);
		}
		return result;
	}

	/// <summary>
	/// Compares each listed setting with a newly created PdfStringFormat; any difference makes the
	/// format non-default.
	/// </summary>
	private bool IsDefaultFormat(PdfStringFormat format)
	{
		PdfStringFormat defaultFormat = new PdfStringFormat();
		if (format.Alignment != defaultFormat.Alignment || format.ParagraphIndent != defaultFormat.ParagraphIndent || format.RightToLeft != defaultFormat.RightToLeft || format.FirstLineIndent != defaultFormat.FirstLineIndent || format.SubSuperScript != defaultFormat.SubSuperScript || format.ClipPath != defaultFormat.ClipPath || format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces || format.LineSpacing != defaultFormat.LineSpacing || format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor || format.WordSpacing != defaultFormat.WordSpacing || format.NoClip != defaultFormat.NoClip || format.LineAlignment != defaultFormat.LineAlignment || format.CharacterSpacing != defaultFormat.CharacterSpacing || format.LineLimit != defaultFormat.LineLimit)
		{
			return false;
		}
		return format.WordWrap == defaultFormat.WordWrap;
	}

	/// <summary>
	/// Splits the columns into consecutive ranges by finding the first column whose running total
	/// exceeds the bounds width, then ending the range at the last column that still fits. For
	/// example, width 100 and columns 40, 40, 40, 40 give [0,1] and [2,3]. The final range always
	/// runs to the last column.
	/// </summary>
	private void DetermineColumnRanges()
	{
		int start = 0;
		int end = 0;
		float total = 0f;
		float pageWidth = currentBounds.Width;
		for (int i = 0; i < GetGrid().Columns.Count; i++)
		{
			total += GetGrid().Columns[i].Width;
			if (!(total > pageWidth))
			{
				continue;
			}
			float width = 0f;
			for (int j = start; j <= i; j++)
			{
				width += GetGrid().Columns[j].Width;
				if (width > pageWidth)
				{
					break;
				}
				end = j;
			}
			columnRanges.Add(new int[2]
			{
				start,
				end
			});
			start = end + 1;
			total = 0f;
		}
		columnRanges.Add(new int[2]
		{
			start,
			GetGrid().Columns.Count - 1
		});
	}

	/// <summary>
	/// Moves to the page after the current one in its section, adding a page if the current one is
	/// last, and resets the client size, canvas and bounds for that page. A non-empty
	/// PaginateBounds overrides the origin and height of the bounds but not the width.
	/// </summary>
	public PdfNewPage CreateNextPage(PdfTextLayout format)
	{
		PdfSection section = currentPage.Section;
		PdfNewPage pdfNewPage = null;
		int num = section.IndexOfPageBase(currentPage);
		if (num != section.Count - 1)
		{
			pdfNewPage = section[num + 1];
		}
		else
		{
			pdfNewPage = section.Add();
		}
		clientSize = ((pdfNewPage == null) ? currentCanvas.ClientSize : pdfNewPage.GetClientSize());
		currentCanvas = pdfNewPage.Canvas;
		currentBounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			currentBounds.X = format.PaginateBounds.X;
			currentBounds.Y = format.PaginateBounds.Y;
			currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return pdfNewPage;
	}

	/// <summary>
	/// Returns the format as a PdfGridLayoutFormat, wrapping any other layout format in a new one;
	/// null stays null.
	/// </summary>
	private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
		if (format != null && pdfGridLayoutFormat == null)
		{
			pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
		}
		return pdfGridLayoutFormat;
	}

	private PdfGridLayoutResult GetLayoutResult()
	{
		// Height runs from startLocation to the cursor; for example, start Y 50 and cursor Y 300
		// give 250, at the width of the current bounds.
		RectangleF bounds = new RectangleF(startLocation, new SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
		return new PdfGridLayoutResult(currentPage, bounds);
	}
}
