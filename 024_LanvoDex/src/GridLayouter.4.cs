/// <summary>
/// Lays out a PDF grid onto a single canvas or across a run of section pages, drawing header and
/// body rows cell by cell while a shared cursor rectangle moves down the page. Layout resolves the
/// page, canvas and bounds, and splits the columns into ranges that fit the width when horizontal
/// overflow is allowed. LayoutGrid then makes one pass over all rows for each column range. DrawRow
/// decides for each row whether it fits, must break across pages or must wait for a new page, and
/// hands drawing to DrawRowWithBreak or DrawRowCells, both of which advance currentBounds.Y. Page
/// turns go through GetOrCreatePage, which resets canvas, clientSize and currentBounds together,
/// and begin and end page events can cancel the layout or move its bounds.
/// </summary>
internal class GridLayouter : LayouterBase
{
	private LanvoDex.Graphics.PdfCanvas canvas;
	private LanvoDex.PdfPageBase currentPage;
	private System.Drawing.SizeF clientSize;
	/// <summary>
	/// Layout cursor: Y is where the next row starts and grows by each drawn row's height, while X
	/// and Width give the row's left edge and the available width.
	/// </summary>
	private System.Drawing.RectangleF currentBounds;
	/// <summary>
	/// Inclusive [first, last] column index pairs, and each pair gets its own pass over all rows in
	/// LayoutGrid.
	/// </summary>
	private System.Collections.Generic.List<int[]> columnRanges;
	/// <summary>
	/// Inclusive column range of the pass in progress, read by the row drawing and height methods.
	/// </summary>
	private int startColumn;
	private int endColumn;
	/// <summary>
	/// Passed by reference to the begin-page event so a handler can change it; nothing else here
	/// reads it.
	/// </summary>
	private int startRowIndex;
	/// <summary>
	/// Top-left of the laid-out area, used with currentBounds.Y to compute the result height.
	/// </summary>
	private System.Drawing.PointF startLocation;
	/// <summary>
	/// Set by DrawRowWithBreak to the full client height when a row is continuing a break, and to 0
	/// otherwise so that the row's own height is used.
	/// </summary>
	private float brokenRowHeight;

	/// <summary>
	/// Null when jpa() returns something other than a PdfGrid.
	/// </summary>
	internal LanvoDex.Grid.PdfGrid Grid
	{
		get
		{
			return jpa() as LanvoDex.Grid.PdfGrid;
		}
	}

	internal GridLayouter(LanvoDex.Grid.PdfGrid grid)
		: base(grid)
	{
		columnRanges = new System.Collections.Generic.List<int[]>();
	}

	/// <summary>
	/// Uses an empty size, so Layout falls back to the canvas client width: location (40, 60) gives
	/// bounds (40, 60, 0, 0), with the width then taken from canvas.ClientSize.
	/// </summary>
	public void LayoutAt(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location)
	{
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		LayoutInBounds(graphics, bounds);
	}

	/// <summary>
	/// The canvas is stored first because Layout falls back to it whenever the params carry no
	/// page.
	/// </summary>
	public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds)
	{
		int key = 19;
		if (graphics == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}

		LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
		layoutParams.Bounds = bounds;
		canvas = graphics;
		jpd(layoutParams);
	}

	protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
	{
		int key = 3;
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}

		GetFormat(param.Format);
		currentPage = param.Page;
		// With no page, the stored canvas supplies the size; with a page, both the size and the
		// canvas switch to that page.
		clientSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
		canvas = currentPage != null ? currentPage.Canvas : canvas;
		// Height always comes from the canvas client size, and only a positive width in the bounds
		// overrides the canvas width.
		currentBounds = new System.Drawing.RectangleF(param.Bounds.Location, canvas.ClientSize);
		currentBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : currentBounds.Width;
		startLocation = param.Bounds.Location;
		// With overflow, column widths are kept and split into ranges that each fit
		// currentBounds.Width; otherwise Grid.fwo gets the bounds and one range covers every
		// column.
		if (Grid.Style.AllowHorizontalOverflow)
		{
			Grid.fwu();
			DetermineColumnRanges();
		}
		else
		{
			Grid.fwo(currentBounds);
			columnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
		}

		return LayoutGrid(param);
	}

	private LanvoDex.Grid.PdfGridLayoutResult LayoutGrid(LanvoDex.Graphics.PdfLayoutParams param)
	{
		LanvoDex.Grid.PdfGridLayoutFormat format = GetFormat(param.Format);
		// Maps each page to the column range first drawn on it, and ReorderPages later takes its
		// keys as the pages to regroup.
		System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
		foreach (int[] range in columnRanges)
		{
			startColumn = range[0];
			endColumn = range[1];
			// A cancelling handler stops every remaining column range, not just this one.
			if (RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex))
			{
				break;
			}

			foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers)
			{
				DrawRow(header);
			}

			int rowNumber = 0;
			int rowCount = Grid.Rows.Count;
			foreach (LanvoDex.Grid.PdfGridRow row in Grid.Rows)
			{
				rowNumber++;
				// Y is compared before and after drawing: if DrawRow drew nothing because the row
				// did not fit the space left, Y is unchanged and the row counts as not placed.
				float startY = currentBounds.Y;
				if (currentPage != null && !pageRanges.ContainsKey(currentPage))
				{
					pageRanges.Add(currentPage, range);
				}

				RowLayoutState state = DrawRow(row);
				bool rowNotPlaced = startY == currentBounds.Y;
				// Runs only when laying out on pages; a canvas-only layout leaves an unfinished
				// row as it is.
				while (!state.Finished && param.Page != null)
				{
					LanvoDex.Grid.PdfGridLayoutResult pageResult = GetLayoutResult();
					// On a continuation page of a child grid inside a parent cell, each cell's fxv
					// gets a rectangle at the paginate location shifted by the bounds X. The
					// rectangle is as wide as the column (or the cell, if wider) and as tall as
					// the page result, and cellIndex skips the columns a column span covers.
					if (!object.ReferenceEquals(param.Page, currentPage) && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
							float width = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.fxv(ref canvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							cellIndex += cell.ColumnSpan - 1;
						}
					}

					LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(pageResult);
					// An unplaced row is not retried here; the block after the loop moves it to a
					// fresh page.
					if (endArgs.Cancel || rowNotPlaced)
					{
						break;
					}

					// Without cross-page rows, a partly drawn row stays cut, and the layout turns
					// the page only if rows remain: row 5 of 5 leaves the page unchanged.
					if (!Grid.AllowCrossPages)
					{
						if (rowNumber < rowCount)
						{
							currentPage = GetOrCreatePage(format);
						}

						break;
					}

					// With cross-page rows, the row is redrawn on the next page, where DrawRow
					// uses the RowBreakHeight left by the previous part, until the row reports
					// finished.
					currentPage = GetOrCreatePage(format);
					state = DrawRow(row);
				}

				// A row that did not fit goes to a new page, which gets the begin event, repeated
				// headers when RepeatHeader is set and one more DrawRow; OnePage layouts skip
				// this.
				if (!state.Finished && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && rowNotPlaced)
				{
					startLocation.X = currentBounds.X;
					currentPage = GetOrCreatePage(format);
					RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
					startLocation.Y = currentBounds.Y;
					currentBounds.X += startLocation.X;
					if (Grid.RepeatHeader)
					{
						foreach (LanvoDex.Grid.PdfGridRow header in Grid.Headers)
						{
							DrawRow(header);
						}
					}

					DrawRow(row);
				}

				// A nested grid may end on a later page, so the cursor follows it: page, canvas,
				// start location and Y all move to where the nested layout finished.
				if (row.NestedGridLayoutResult != null)
				{
					currentPage = row.NestedGridLayoutResult.Page;
					canvas = currentPage.Canvas;
					startLocation = row.NestedGridLayoutResult.Bounds.Location;
					currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					// The outer row's cells are redrawn on each page from the one after param.Page
					// through the nested grid's last page. Each of these pages gets the full
					// bounds height except the last, which gets the nested grid's bottom.
					if (!object.ReferenceEquals(param.Page, currentPage))
					{
						LanvoDex.PdfSection section = currentPage.Section;
						int firstIndex = section.dhf(param.Page) + 1;
						int lastIndex = section.dhf(currentPage);
						for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
						{
							LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
							System.Drawing.PointF location = format.PaginateBounds.Location;
							float cellHeight = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : currentBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}

							for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
								LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
								float width = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.fxv(ref pageCanvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, cellHeight)));
								location.X += width;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}

			// Each further column range starts on a new page, and IndexOf matches this array
			// instance, not its contents.
			if (columnRanges.IndexOf(range) < columnRanges.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
			{
				currentPage = GetOrCreatePage(format);
			}
		}

		LanvoDex.Grid.PdfGridLayoutResult result = GetLayoutResult();
		// With the NextPage overflow type, pages are regrouped so that each block of rows has its
		// column ranges on adjacent pages.
		if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == LanvoDex.Tables.PdfHorizontalOverflowType.NextPage)
		{
			ReorderPages(pageRanges);
		}

		RaiseEndPageLayout(result);
		return result;
	}

	private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges)
	{
		LanvoDex.PdfDocumentBase document = currentPage.Document;
		System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
		// Every recorded page is detached from its section and removed from the document before
		// being added back.
		foreach (LanvoDex.PdfPageBase page in pageRanges.Keys)
		{
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}

		for (int first = 0; first < pageRanges.Count; first++)
		{
			// Strides through the list: with 6 pages in recorded order and 2 column ranges, step
			// is 3, so pages are added as 0, 3, 1, 4, 2, 5, pairing each page of the first range
			// with its counterpart in the second.
			int step = System.Math.Max(1, pageRanges.Count / columnRanges.Count);
			for (int index = first; index < pageRanges.Count; index += step)
			{
				LanvoDex.PdfPageBase candidate = pages[index];
				// Skips pages already added, and anything that is not a PdfNewPage stays removed.
				if (document.Pages.IndexOf(candidate) == -1 && candidate is LanvoDex.PdfNewPage)
				{
					document.Pages.Add(candidate as LanvoDex.PdfNewPage);
				}
			}
		}
	}

	private RowLayoutState DrawRow(LanvoDex.Grid.PdfGridRow row)
	{
		// Finished false tells LayoutGrid to turn the page and draw the row again.
		RowLayoutState state = new RowLayoutState();
		float spanHeight = 0f;
		// For a row that starts row spans, spanHeight sums the heights of the rows covered by its
		// widest span.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = Grid.Rows.IndexOf(row);
			foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
			{
				maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
			}

			for (int index = rowIndex; index < rowIndex + maxSpan; index++)
			{
				spanHeight += Grid.Rows[index].Height;
			}

			// Spans too tall for the bounds are split at the row where they cross the page bottom.
			// For example, with span 4, rows 20 high, Y 700 and client height 750, the sums 20 and
			// 40 fit but 60 reaches 760. So splitIndex is rowIndex+2: the source keeps span 2, and
			// the cell two rows down takes span 2, with the same value, style and format, as a new
			// merge start.
			if (spanHeight > currentBounds.Height)
			{
				spanHeight = 0f;
				foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int splitIndex = rowIndex; splitIndex < rowIndex + span; splitIndex++)
					{
						spanHeight += Grid.Rows[splitIndex].Height;
						if (currentBounds.Y + spanHeight > clientSize.Height)
						{
							for (int column = 0; column < Grid.Rows[rowIndex].Cells.Count; column++)
							{
								if (Grid.Rows[rowIndex].Cells[column].RowSpan == span)
								{
									int splitSpan = splitIndex - rowIndex;
									LanvoDex.Grid.PdfGridCell source = Grid.Rows[rowIndex].Cells[column];
									// A split at the first row still leaves the source cell a span
									// of 1.
									source.RowSpan = splitSpan == 0 ? 1 : splitSpan;
									LanvoDex.Grid.PdfGridCell target = Grid.Rows[splitIndex].Cells[column];
									target.RowSpan = span - splitSpan;
									target.StringFormat = source.StringFormat;
									target.Style = source.Style;
									target.ColumnSpan = source.ColumnSpan;
									target.Value = source.Value;
									Grid.Rows[splitIndex - 1].RowSpanExists = false;
									target.IsRowMergeContinue = false;
									target.IsRowMergeStart = true;
								}
							}

							break;
						}
					}

					spanHeight = 0f;
				}
			}
		}

		// A positive RowBreakHeight is the part of a broken row still to draw, and it replaces the
		// full height.
		float rowHeight = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
		// For a row taller than a whole page, cross-page grids break it, starting Finished as true
		// so that the cells can clear it. Otherwise the cells are drawn at full height and the row
		// reports unfinished.
		if (rowHeight > clientSize.Height)
		{
			if (Grid.AllowCrossPages)
			{
				state.Finished = true;
				DrawRowWithBreak(ref state, row, rowHeight);
			}
			else
			{
				state.Finished = false;
				DrawRowCells(ref state, row, rowHeight);
			}
		}
		else if (currentBounds.Y + rowHeight > clientSize.Height || currentBounds.Y + spanHeight > clientSize.Height)
		{
			// The row fits a page but not the space left, checked against the client height:
			// nothing is drawn and Y stays where it is.
			state.Finished = false;
		}
		else
		{
			state.Finished = true;
			DrawRowCells(ref state, row, rowHeight);
		}

		return state;
	}

	private void DrawRowWithBreak(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = currentBounds.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// A row already carrying a break height is continuing, so this part takes the full client
		// height.
		brokenRowHeight = row.RowBreakHeight > 0f ? clientSize.Height : 0f;
		// Height that spills past the page bottom: Y 100, height 900 and client height 800 give
		// 200 for the next page.
		row.RowBreakHeight = currentBounds.Y + height - clientSize.Height;
		foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.fyk();
			if (cellHeight == height)
			{
				// A cell holding a nested grid at the full row height clears the break height.
				if (cell.Value is LanvoDex.Grid.PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = currentBounds.Y + height - clientSize.Height;
				}
			}
		}

		for (int column = startColumn; column <= endColumn; column++)
		{
			// A span reaching past endColumn is flagged for fxw; otherwise the cells it covers are
			// marked as merge continuations.
			bool exceedsRange = row.Cells[column].ColumnSpan + column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
			if (!exceedsRange)
			{
				for (int offset = 1; offset < row.Cells[column].ColumnSpan; offset++)
				{
					row.Cells[column + offset].IsCellMergeContinue = true;
				}
			}

			System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[column].Width, brokenRowHeight > 0f ? brokenRowHeight : clientSize.Height);
			// The column format is applied only when the cell still has the default format and the
			// column does not.
			if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
			{
				row.Cells[column].StringFormat = Grid.Columns[column].Format;
			}

			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[column].fxw(canvas, new System.Drawing.RectangleF(location, size), exceedsRange);
			// While the row still spills over, each drawn cell keeps its leftover text (empty if
			// there is none) for the next page and counts as unfinished.
			if (row.RowBreakHeight > 0f && layoutResult != null)
			{
				row.Cells[column].FinishedDrawingCell = false;
				row.Cells[column].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
			}

			// The row finishes only if every cell in the range finished.
			state.Finished = state.Finished && row.Cells[column].FinishedDrawingCell;
			location.X += Grid.Columns[column].Width;
		}

		// Advances by the full client height on a continuing part, and otherwise by the height
		// passed in.
		currentBounds.Y += brokenRowHeight > 0f ? brokenRowHeight : height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
	}

	private void DrawRowCells(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = currentBounds.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// Grows the height to fit cells that still hold text from a break.
		height = GetMaxRemainingHeight(row, height);
		for (int column = startColumn; column <= endColumn; column++)
		{
			bool exceedsRange = column > endColumn + 1 && row.Cells[column].ColumnSpan > 1;
			if (!exceedsRange)
			{
				for (int offset = 1; offset < row.Cells[column].ColumnSpan; offset++)
				{
					row.Cells[column + offset].IsCellMergeContinue = true;
				}
			}

			System.Drawing.SizeF size = new System.Drawing.SizeF(Grid.Columns[column].Width, height);
			if (!IsDefaultFormat(Grid.Columns[column].Format) && IsDefaultFormat(row.Cells[column].StringFormat))
			{
				row.Cells[column].StringFormat = Grid.Columns[column].Format;
			}

			// A span wider than this range records endColumn as the row's overflow index, as long
			// as further columns follow it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > endColumn && endColumn < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = endColumn;
			}

			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[column].fxw(canvas, new System.Drawing.RectangleF(location, size), exceedsRange);
			// Text returned as ckm from an overflowing span goes into the cell just after the
			// overflow index, along with the span's format and style, so that a later column range
			// draws it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[column].ColumnSpan > endColumn && layoutResult != null && layoutResult.ckm != null)
			{
				LanvoDex.Grid.PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
				overflowCell.Value = layoutResult.ckm;
				overflowCell.StringFormat = row.Cells[column].StringFormat;
				overflowCell.Style = row.Cells[column].Style;
			}

			location.X += Grid.Columns[column].Width;
		}

		currentBounds.Y += height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
	}

	/// <summary>
	/// Returns the larger of the given height and the tallest fyk() among cells in the range that
	/// hold remaining text. Height 30 with two such cells at 45 and 60 gives 60; with no remaining
	/// text, it gives 30.
	/// </summary>
	private float GetMaxRemainingHeight(LanvoDex.Grid.PdfGridRow row, float height)
	{
		float maxHeight = 0f;
		for (int column = startColumn; column <= endColumn; column++)
		{
			if (!string.IsNullOrEmpty(row.Cells[column].RemainingString))
			{
				maxHeight = System.Math.Max(maxHeight, row.Cells[column].fyk());
			}
		}

		return System.Math.Max(height, maxHeight);
	}

	/// <summary>
	/// Raises the event only when the grid's flag is set. The handler can replace the bounds and
	/// the start row index through the refs, and the method returns false when the event is not
	/// raised.
	/// </summary>
	private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int rowIndex)
	{
		bool cancel = false;
		if (jpa().RaiseBeginPageLayout)
		{
			LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, rowIndex);
			jpa().bsb(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			rowIndex = args.StartRowIndex;
		}

		return cancel;
	}

	/// <summary>
	/// The args are built even when the event is off, so callers then read Cancel as false.
	/// </summary>
	private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result)
	{
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
		if (jpa().RaiseEndPageLayout)
		{
			jpa().bsb(args);
		}

		return args;
	}

	/// <summary>
	/// True when all 15 listed properties equal those of a new PdfStringFormat; no other properties
	/// are compared.
	/// </summary>
	private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
	{
		LanvoDex.Graphics.PdfStringFormat defaultFormat = new LanvoDex.Graphics.PdfStringFormat();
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
	/// With four columns 100 wide and maxWidth 250, the third column pushes the total to 300. The
	/// inner loop finds that columns 0–1 fit, so [0,1] is added and start moves to 2. The total
	/// restarts at 0 from the next column, and the closing add gives [2,3]. A grid that fits gets
	/// one range [0, last].
	/// </summary>
	private void DetermineColumnRanges()
	{
		int start = 0;
		int end = 0;
		float width = 0f;
		float maxWidth = currentBounds.Width;
		for (int column = 0; column < Grid.Columns.Count; column++)
		{
			width += Grid.Columns[column].Width;
			if (width > maxWidth)
			{
				float rangeWidth = 0f;
				for (int index = start; index <= column; index++)
				{
					rangeWidth += Grid.Columns[index].Width;
					if (rangeWidth > maxWidth)
					{
						break;
					}

					end = index;
				}

				columnRanges.Add(new int[] { start, end });
				start = end + 1;
				width = 0f;
			}
		}

		columnRanges.Add(new int[] { start, Grid.Columns.Count - 1 });
	}

	/// <summary>
	/// Moves to the page after the current one in its section, using dhf's result as the current
	/// position, and appends a page when the current one is last. Canvas, clientSize and
	/// currentBounds then switch to that page, with the cursor at the origin or at the paginate
	/// bounds' X, Y and height when those are set.
	/// </summary>
	public LanvoDex.PdfNewPage GetOrCreatePage(LanvoDex.Graphics.PdfTextLayout format)
	{
		LanvoDex.PdfSection section = currentPage.Section;
		LanvoDex.PdfNewPage page;
		int index = section.dhf(currentPage);
		if (index != section.Count - 1)
		{
			page = section[index + 1];
		}
		else
		{
			page = section.Add();
		}

		clientSize = page != null ? page.GetClientSize() : canvas.ClientSize;
		canvas = page.Canvas;
		currentBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
		if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
		{
			currentBounds.X = format.PaginateBounds.X;
			currentBounds.Y = format.PaginateBounds.Y;
			currentBounds.Height = format.PaginateBounds.Size.Height;
		}

		return page;
	}

	/// <summary>
	/// A grid layout format is returned as it is, any other layout is wrapped in one, and null
	/// stays null.
	/// </summary>
	private LanvoDex.Grid.PdfGridLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout layout)
	{
		LanvoDex.Grid.PdfGridLayoutFormat format = layout as LanvoDex.Grid.PdfGridLayoutFormat;
		if (layout != null && format == null)
		{
			format = new LanvoDex.Grid.PdfGridLayoutFormat(layout);
		}

		return format;
	}

	/// <summary>
	/// The height runs from the start location down to the cursor, so start Y 50 and current Y 430
	/// give 380; the width is the current bounds width.
	/// </summary>
	private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult()
	{
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(startLocation, new System.Drawing.SizeF(currentBounds.Width, currentBounds.Y - startLocation.Y));
		return new LanvoDex.Grid.PdfGridLayoutResult(currentPage, bounds);
	}

	/// <summary>
	/// Result of one DrawRow call: whether the row completed, and where its drawing began.
	/// </summary>
	internal class RowLayoutState
	{
		private bool finished;
		private System.Drawing.RectangleF bounds;

		public bool Finished
		{
			get
			{
				return finished;
			}
			set
			{
				finished = value;
			}
		}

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
	}
}
