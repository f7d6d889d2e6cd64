internal partial class GridLayouter : LayoutElementBase
{
	internal LanvoDex.Grid.PdfGrid CurrentGrid
	{
		get
		{
			return jbh() as LanvoDex.Grid.PdfGrid;
		}
	}
	
	internal GridLayouter(LanvoDex.Grid.PdfGrid grid)
		:base(grid)
	{
		ajaq = new System.Collections.Generic.List<int[]>();
	}
	
	public void LayoutFromPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
	{
		// A zero size is passed on purpose: DoLayout treats a width of 0 as "use the full client
		// width of the canvas". It takes the height from the canvas or page, not from these
		// bounds.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		LayoutInBounds(canvas, bounds);
	}
	
	public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
	{
		if(canvas == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
		layoutParams.Bounds = bounds;
		// The canvas is kept in ajam before layout starts, so DoLayout has something to fall back
		// on when the params carry no page. In that case the client size and drawing surface come
		// from this canvas.
		ajam = canvas;
		jbk(layoutParams);
	}
	
	protected override LanvoDex.Graphics.PdfLayoutResult DoLayout(LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		if(layoutParams == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		ajan = layoutParams.Page;
		// With a page, the page's client size and canvas replace whatever was stored. Without one,
		// the canvas given to LayoutInBounds stays in use. ajao is the page-height limit that
		// LayoutRow compares rows against.
		ajao = ajan != null ? ajan.GetClientSize() : ajam.ClientSize;
		ajam = ajan != null ? ajan.Canvas : ajam;
		ajap = new System.Drawing.RectangleF(layoutParams.Bounds.Location, ajam.ClientSize);
		// A bounds width of 0 or less keeps the full client width. For example, a location of (20,
		// 30) with width 0 on a 500-wide canvas gives a working rectangle at (20, 30) that is 500
		// wide.
		ajap.Width = layoutParams.Bounds.Width > 0f ? layoutParams.Bounds.Width : ajap.Width;
		// ajau marks where the content on the current page starts. BuildLayoutResult measures the
		// laid-out height from here down to the pen position ajap.Y.
		ajau = layoutParams.Bounds.Location;
		if(CurrentGrid.Style.AllowHorizontalOverflow)
		{
			CurrentGrid.fpi();
			SplitColumns();
		}
		else
		{
			// Without horizontal overflow, a single range covers every column. range[0] keeps its
			// default of 0, so the range runs from column 0 to the last column.
			CurrentGrid.fpc(ajap);
			int[] range = new int[2];
			range[1] = CurrentGrid.Columns.Count - 1;
			ajaq.Add(range);
		}
		return LayoutGrid(layoutParams);
	}
	
	private LanvoDex.Grid.PdfGridLayoutResult LayoutGrid(LanvoDex.Graphics.PdfLayoutParams layoutParams)
	{
		LanvoDex.Grid.PdfGridLayoutFormat format = GetLayoutFormat(layoutParams.Format);
		LanvoDex.Grid.PdfGridLayoutResult result = null;
		// Records the first column range laid out on each page. ReorderPages only needs the page
		// keys and how many there are.
		System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
		foreach(int[] columnRange in ajaq)
		{
			ajar = columnRange[0];
			ajas = columnRange[1];
			// A cancelled begin event stops the whole layout. It returns the current page and
			// working bounds; no rows are drawn for this range or any later one.
			if(RaiseBeginPageLayout(ajan, ref ajap, ref ajat))
			{
				result = new LanvoDex.Grid.PdfGridLayoutResult(ajan, ajap);
				break;
			}
			foreach(LanvoDex.Grid.PdfGridRow headerRow in CurrentGrid.Headers)
			{
				LayoutRow(headerRow);
			}
			int rowCount = 0;
			int totalRows = CurrentGrid.Rows.Count;
			foreach(LanvoDex.Grid.PdfGridRow row in CurrentGrid.Rows)
			{
				rowCount++;
				float startY = ajap.Y;
				// Each page is registered the first time a row starts on it. Later ranges that
				// reach the same page do not overwrite the first entry.
				if(ajan != null && !pageRanges.ContainsKey(ajan))
				{
					pageRanges.Add(ajan, columnRange);
				}
				RowLayoutState state = LayoutRow(row);
				// If the pen did not move, the row drew nothing on this page. This flag stops the
				// retry loop below from adding pages forever and triggers the one-off move to a
				// fresh page after the loop.
				bool notAdvanced = startY == ajap.Y;
				// Retries an unfinished row only for page-based layout. Layout straight onto a
				// bare canvas never paginates.
				while(!state.GetIsFinished() && layoutParams.Page != null)
				{
					LanvoDex.Grid.PdfGridLayoutResult pageResult = BuildLayoutResult();
					// A nested grid that has moved past the starting page redraws its row's cells
					// on the page it leaves. The cell widths are max(cell width, column width),
					// and the index skips the columns each cell spans.
					if(layoutParams.Page != ajan && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += layoutParams.Bounds.X;
						for(int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
							float width = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.fqg(ref ajam, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							cellIndex += cell.ColumnSpan - 1;
						}
					}
					LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(pageResult);
					if(endArgs.Cancel || notAdvanced)
					{
						break;
					}
					// Without cross-page rows, a page is added only if more rows follow, and the
					// loop is left. The unfinished row is not retried here; the block after the
					// loop handles it only when nothing was drawn.
					if(!CurrentGrid.AllowCrossPages)
					{
						if(rowCount < totalRows)
						{
							ajan = AddNextPage(format);
						}
						break;
					}
					ajan = AddNextPage(format);
					state = LayoutRow(row);
				}
				if(!state.GetIsFinished() && layoutParams.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && notAdvanced)
				{
					bool cancel = RaiseBeginPageLayout(ajan, ref ajap, ref ajat);
					if(!cancel)
					{
						// ajau.X is taken from the old working rectangle before AddNextPage resets
						// it. It is then added back to the new page's X, so the grid keeps its
						// horizontal offset.
						ajau.X = ajap.X;
						ajan = AddNextPage(format);
						ajau.Y = ajap.Y;
						ajap.X += ajau.X;
						if(CurrentGrid.RepeatHeader)
						{
							foreach(LanvoDex.Grid.PdfGridRow headerRow in CurrentGrid.Headers)
							{
								LayoutRow(headerRow);
							}
						}
						LayoutRow(row);
					}
				}
				// After a nested grid, layout continues from where that grid ended: its page, its
				// canvas and its bottom edge. It may have ended several pages further on.
				if(row.NestedGridLayoutResult != null)
				{
					ajan = row.NestedGridLayoutResult.Page;
					ajam = ajan.Canvas;
					ajau = row.NestedGridLayoutResult.Bounds.Location;
					ajap.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if(layoutParams.Page != ajan)
					{
						LanvoDex.PdfSection section = ajan.Section;
						// Pages strictly after the starting page, up to and including the nested
						// grid's last page, get this row's cells drawn again. Each page uses the
						// full working height, except the last, which stops at the nested grid's
						// bottom.
						int firstIndex = section.cxu(layoutParams.Page) + 1;
						int lastIndex = section.cxu(ajan);
						for(int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
						{
							LanvoDex.Graphics.PdfCanvas canvas = section[pageIndex].Canvas;
							System.Drawing.PointF location = format.PaginateBounds.Location;
							float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : ajap.Height;
							if(row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += layoutParams.Bounds.X;
							}
							for(int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
								LanvoDex.Grid.PdfGridCell cell = row.Cells[cellIndex];
								float width = System.Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.fqg(ref canvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, height)));
								location.X += width;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Every column range except the last is followed by a new page, so the next slice of
			// columns starts on its own page. This applies only to page-based layout that is not
			// OnePage.
			if(ajaq.IndexOf(columnRange) < ajaq.Count - 1 && layoutParams.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
			{
				ajan = AddNextPage(format);
			}
		}
		result = BuildLayoutResult();
		// With NextPage horizontal overflow, the pages are reordered once every range is done.
		if(CurrentGrid.Style.AllowHorizontalOverflow && CurrentGrid.Style.HorizontalOverflowType == LanvoDex.Grid.PdfHorizontalOverflowType.NextPage)
		{
			ReorderPages(pageRanges);
		}
		RaiseEndPageLayout(result);
		return result;
	}
	
	private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> pageRanges)
	{
		LanvoDex.PdfDocumentBase document = ajan.Document;
		System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
		// Every recorded page is detached from its section and removed from the document. Only
		// PdfNewPage instances are added back, in the interleaved order below.
		foreach(LanvoDex.PdfPageBase page in pageRanges.Keys)
		{
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}
		for(int start = 0; start < pageRanges.Count; start++)
		{
			// Spreads the pages across the column ranges. With 4 recorded pages and 2 ranges the
			// step is 2: pass 0 adds pages 0 and 2, pass 1 adds 1 and 3, and later passes find
			// them already present. The result is the order 0, 2, 1, 3.
			int step = System.Math.Max(1, pageRanges.Count / ajaq.Count);
			for(int index = start; index < pageRanges.Count; index += step)
			{
				LanvoDex.PdfPageBase page = pages[index];
				if(document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage)
				{
					document.Pages.Add(page as LanvoDex.PdfNewPage);
				}
			}
		}
	}
	
	private RowLayoutState LayoutRow(LanvoDex.Grid.PdfGridRow row)
	{
		RowLayoutState state = new RowLayoutState();
		float spanHeight = 0f;
		// A row that starts vertical merges is measured over all rows covered by its largest
		// RowSpan. If that total is taller than the working height, the merged cells are cut where
		// they cross the page bottom.
		if(row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = CurrentGrid.Rows.IndexOf(row);
			foreach(LanvoDex.Grid.PdfGridCell cell in row.Cells)
			{
				maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
			}
			for(int index = rowIndex; index < rowIndex + maxSpan; index++)
			{
				spanHeight += CurrentGrid.Rows[index].Height;
			}
			if(spanHeight > ajap.Height)
			{
				spanHeight = 0f;
				foreach(LanvoDex.Grid.PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for(int splitIndex = rowIndex; splitIndex < rowIndex + span; splitIndex++)
					{
						spanHeight += CurrentGrid.Rows[splitIndex].Height;
						if(ajap.Y + spanHeight > ajao.Height)
						{
							for(int cellIndex = 0; cellIndex < CurrentGrid.Rows[rowIndex].Cells.Count; cellIndex++)
							{
								if(CurrentGrid.Rows[rowIndex].Cells[cellIndex].RowSpan != span)
								{
									continue;
								}
								// Example: a span of 4 starting at row 10 that overflows at row 12
								// gives offset 2. The start cell keeps RowSpan 2, and row 12's
								// cell becomes a new merge start with RowSpan 2, copying the
								// value, format, style and column span. An offset of 0 still
								// leaves the start cell a span of 1.
								int offset = splitIndex - rowIndex;
								LanvoDex.Grid.PdfGridCell startCell = CurrentGrid.Rows[rowIndex].Cells[cellIndex];
								startCell.RowSpan = offset == 0 ? 1 : offset;
								LanvoDex.Grid.PdfGridCell continuedCell = CurrentGrid.Rows[splitIndex].Cells[cellIndex];
								continuedCell.RowSpan = span - offset;
								continuedCell.StringFormat = startCell.StringFormat;
								continuedCell.Style = startCell.Style;
								continuedCell.ColumnSpan = startCell.ColumnSpan;
								continuedCell.Value = startCell.Value;
								CurrentGrid.Rows[splitIndex - 1].RowSpanExists = false;
								continuedCell.IsRowMergeContinue = false;
								continuedCell.IsRowMergeStart = true;
							}
							break;
						}
					}
					spanHeight = 0f;
				}
			}
		}
		float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page never fits. With AllowCrossPages it is split across
		// pages; otherwise it is drawn clipped and reported as unfinished. A row that only misses
		// the remaining space is left undrawn and unfinished, so the caller moves it to the next
		// page.
		if(height > ajao.Height)
		{
			if(CurrentGrid.AllowCrossPages)
			{
				state.SetIsFinished(true);
				LayoutCrossPageRow(ref state, row, height);
			}
			else
			{
				state.SetIsFinished(false);
				DrawRow(ref state, row, height);
			}
		}
		else if(ajap.Y + height > ajao.Height || ajap.Y + spanHeight > ajao.Height)
		{
			state.SetIsFinished(false);
		}
		else
		{
			state.SetIsFinished(true);
			DrawRow(ref state, row, height);
		}
		return state;
	}
	
	private void LayoutCrossPageRow(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = ajap.Location;
		state.SetBounds(new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty));
		// ajav is a full page height when the row is already being continued (RowBreakHeight > 0),
		// and 0 on the first piece. Each cell is then drawn with ajav or the page height.
		ajav = row.RowBreakHeight > 0f ? ajao.Height : 0f;
		// RowBreakHeight becomes the part left for the next page. For example, Y 100, row height
		// 900 and page height 800 leave 200.
		row.RowBreakHeight = ajap.Y + height - ajao.Height;
		foreach(LanvoDex.Grid.PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.fqv();
			if(cellHeight == height)
			{
				if(cell.Value is LanvoDex.Grid.PdfGrid)
				{
					// A cell holding a nested grid as tall as the row clears the break height,
					// because that grid paginates itself.
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = ajap.Y + height - ajao.Height;
				}
			}
		}
		for(int columnIndex = ajar; columnIndex <= ajas; columnIndex++)
		{
			// exceedsRange is true for a multi-column cell that runs past the last column of this
			// range. For example, with ajas = 3, a span of 3 at column 2 ends at 5, which is more
			// than 4. Such a cell does not mark its neighbours as merge continuations.
			bool exceedsRange = row.Cells[columnIndex].ColumnSpan + columnIndex <= ajas + 1 ? false : row.Cells[columnIndex].ColumnSpan > 1;
			if(!exceedsRange)
			{
				for(int spanIndex = 1; spanIndex < row.Cells[columnIndex].ColumnSpan; spanIndex++)
				{
					row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(CurrentGrid.Columns[columnIndex].Width, ajav > 0f ? ajav : ajao.Height);
			// A column format is copied into a cell only when the column's format differs from the
			// default and the cell's does not, so explicit cell formatting is kept.
			if(!IsDefaultFormat(CurrentGrid.Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat))
			{
				row.Cells[columnIndex].StringFormat = CurrentGrid.Columns[columnIndex].Format;
			}
			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[columnIndex].fqh(ajam, new System.Drawing.RectangleF(location, size), exceedsRange);
			if(row.RowBreakHeight > 0f && layoutResult != null)
			{
				// While the row is still breaking, each cell that produced a layout result is
				// marked unfinished. It keeps its leftover text (empty when there is none), and
				// GetRowHeight later measures the cell by that text.
				row.Cells[columnIndex].FinishedDrawingCell = false;
				row.Cells[columnIndex].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
			}
			// The row counts as finished only if every cell in the range finished drawing.
			state.SetIsFinished(state.GetIsFinished() && row.Cells[columnIndex].FinishedDrawingCell);
			location.X += CurrentGrid.Columns[columnIndex].Width;
		}
		ajap.Y += ajav > 0f ? ajav : height;
		System.Drawing.RectangleF bounds = state.GetBounds();
		// The stored size is the end pen position (x after the last column, the starting y), not a
		// width and height difference.
		state.SetBounds(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(location.X, location.Y)));
	}
	
	private void DrawRow(ref RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = ajap.Location;
		state.SetBounds(new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty));
		// The row can grow to fit cells that still carry leftover text from a previous page.
		height = GetRowHeight(row, height);
		for(int columnIndex = ajar; columnIndex <= ajas; columnIndex++)
		{
			bool exceedsRange = columnIndex <= ajas + 1 ? false : row.Cells[columnIndex].ColumnSpan > 1;
			if(!exceedsRange)
			{
				for(int spanIndex = 1; spanIndex < row.Cells[columnIndex].ColumnSpan; spanIndex++)
				{
					row.Cells[columnIndex + spanIndex].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(CurrentGrid.Columns[columnIndex].Width, height);
			if(!IsDefaultFormat(CurrentGrid.Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat))
			{
				row.Cells[columnIndex].StringFormat = CurrentGrid.Columns[columnIndex].Format;
			}
			// When a cell spans past this range and more cells follow, the row remembers ajas as
			// its overflow index. The cell's layoutResult.cce value is then moved into the cell
			// right after that index, with the same format and style, so the next column range
			// draws it.
			if(row.Grid.Style.AllowHorizontalOverflow && row.Cells[columnIndex].ColumnSpan > ajas && ajas < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = ajas;
			}
			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[columnIndex].fqh(ajam, new System.Drawing.RectangleF(location, size), exceedsRange);
			if(row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[columnIndex].ColumnSpan > ajas && layoutResult != null && layoutResult.cce != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.cce;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[columnIndex].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[columnIndex].Style;
			}
			location.X += CurrentGrid.Columns[columnIndex].Width;
		}
		ajap.Y += height;
		System.Drawing.RectangleF bounds = state.GetBounds();
		state.SetBounds(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(location.X, location.Y)));
	}
	
	private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height)
	{
		float maxHeight = 0f;
		for(int columnIndex = ajar; columnIndex <= ajas; columnIndex++)
		{
			// Only cells with leftover text are measured; all other cells leave the row height
			// unchanged.
			if(!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
			{
				maxHeight = System.Math.Max(maxHeight, row.Cells[columnIndex].fqv());
			}
		}
		return System.Math.Max(height, maxHeight);
	}
	
	private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		// When the grid's RaiseBeginPageLayout flag is off, nothing is raised and layout goes on.
		// When it is on, the handler can cancel, move the bounds or change the start row index,
		// and these are written back through the refs.
		if(jbh().RaiseBeginPageLayout)
		{
			LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			jbh().bhp(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}
		return cancel;
	}
	
	private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result)
	{
		// The args are returned even when no event is raised, so callers can read Cancel either
		// way.
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
		if(jbh().RaiseEndPageLayout)
		{
			jbh().bhp(args);
		}
		return args;
	}
	
	private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
	{
		// Each listed property is compared with a freshly constructed PdfStringFormat.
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
	
	private void SplitColumns()
	{
		int start = 0;
		int end = 0;
		float total = 0f;
		float pageWidth = ajap.Width;
		// Columns are grouped greedily into ranges that fit the page width. For example, width 100
		// and four 40-wide columns give the ranges [0,1] and [2,3]. The last range always runs to
		// the final column.
		for(int index = 0; index < CurrentGrid.Columns.Count; index++)
		{
			total += CurrentGrid.Columns[index].Width;
			if(total > pageWidth)
			{
				float width = 0f;
				for(int inner = start; inner <= index; inner++)
				{
					width += CurrentGrid.Columns[inner].Width;
					if(width > pageWidth)
					{
						break;
					}
					end = inner;
				}
				ajaq.Add(new int[] {start, end});
				start = end + 1;
				total = 0f;
			}
		}
		ajaq.Add(new int[] {start, CurrentGrid.Columns.Count - 1});
	}
	
	public LanvoDex.PdfNewPage AddNextPage(LanvoDex.Graphics.PdfTextLayout format)
	{
		LanvoDex.PdfSection section = ajan.Section;
		LanvoDex.PdfNewPage page = null;
		// The next existing page in the section is reused when there is one; a page is added only
		// after the section's last page.
		int index = section.cxu(ajan);
		if(index != section.Count - 1)
		{
			page = section[index + 1];
		}
		else
		{
			page = section.Add();
		}
		ajao = page != null ? page.GetClientSize() : ajam.ClientSize;
		ajam = page.Canvas;
		// The working rectangle resets to the full client area of the new page at the origin. A
		// non-empty PaginateBounds replaces X, Y and height, but the width stays the page's client
		// width.
		ajap = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
		if(format.PaginateBounds != System.Drawing.RectangleF.Empty)
		{
			ajap.X = format.PaginateBounds.X;
			ajap.Y = format.PaginateBounds.Y;
			ajap.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}
	
	private LanvoDex.Grid.PdfGridLayoutFormat GetLayoutFormat(LanvoDex.Graphics.PdfTextLayout layout)
	{
		LanvoDex.Grid.PdfGridLayoutFormat format = layout as LanvoDex.Grid.PdfGridLayoutFormat;
		// A null layout stays null. Any other non-grid layout is wrapped in a PdfGridLayoutFormat.
		if(layout != null && format == null)
		{
			format = new LanvoDex.Grid.PdfGridLayoutFormat(layout);
		}
		return format;
	}
	
	private LanvoDex.Grid.PdfGridLayoutResult BuildLayoutResult()
	{
		// The height runs from the start point on the current page down to the pen. A start at Y
		// 50 with the pen at 300 gives 250.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(ajau, new System.Drawing.SizeF(ajap.Width, ajap.Y - ajau.Y));
		return new LanvoDex.Grid.PdfGridLayoutResult(ajan, bounds);
	}
	
	internal partial class RowLayoutState
	{
		/// <summary>
		/// Whether the row was fully drawn. It stays false until set, so a new state reads as
		/// unfinished.
		/// </summary>
		public bool GetIsFinished()
		{
			return ajaz;
		}
		
		public void SetIsFinished(bool value)
		{
			ajaz = value;
		}
		
		public System.Drawing.RectangleF GetBounds()
		{
			return ajba;
		}
		
		public void SetBounds(System.Drawing.RectangleF value)
		{
			ajba = value;
		}
		
		public RowLayoutState()
		{
			ajba = default(System.Drawing.RectangleF);
		}
	}
}
