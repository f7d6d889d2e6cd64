/*
 * Lays out a PdfGrid onto PDF pages. Layout stores the target page, canvas and bounds in fields,
 * splits the columns into horizontal ranges when overflow is allowed, and hands off to LayoutGrid,
 * which walks each range drawing headers and rows through DrawRow. DrawRow checks whether a row
 * fits in the remaining height and calls DrawRowWithBreak or the plain drawing overload, both of
 * which advance the shared aliw.Y cursor. When a row does not fit, LayoutGrid moves on through
 * NewPage, which resets the page, canvas and bounds fields, and raises begin and end page events
 * around each page. With next-page horizontal overflow, ArrangePages reorders the produced pages
 * at the end.
 */
#pragma warning disable 1591
internal partial class PdfGridLayouter : GridLayoutBase
{
	internal LanvoDex.Grid.PdfGrid GetGrid()
	{
		// The as cast yields null when jlb() returns something other than a PdfGrid.
		return jlb() as LanvoDex.Grid.PdfGrid;
	}

	internal PdfGridLayouter(LanvoDex.Grid.PdfGrid grid) : base(grid)
	{
		// alix holds column ranges as {first, last} index pairs; Layout appends to it and
		// LayoutGrid iterates it.
		alix = new System.Collections.Generic.List<int[]>();
	}

	public void Draw(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location)
	{
		// An empty size leaves Bounds.Width at zero, so Layout falls back to the canvas client
		// width.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		Draw(graphics, bounds);
	}

	public void Draw(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
		param.Bounds = bounds;
		// The canvas is stored before jle runs so that Layout can use it when no page is supplied.
		alit = graphics;
		jle(param);
	}

	protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		aliu = param.Page;
		// Without a page, the stored canvas supplies the client size and keeps being used for
		// drawing.
		aliv = aliu != null ? aliu.GetClientSize() : alit.ClientSize;
		alit = aliu != null ? aliu.Canvas : alit;
		aliw = new System.Drawing.RectangleF(param.Bounds.Location, alit.ClientSize);
		// A positive caller width narrows the drawing area; otherwise the full client width stays.
		aliw.Width = param.Bounds.Width > 0f ? param.Bounds.Width : aliw.Width;
		// aljb marks where this page's output starts and is the origin GetLayoutResult measures
		// from.
		aljb = param.Bounds.Location;
		if (GetGrid().Style.AllowHorizontalOverflow)
		{
			GetGrid().fvc();
			DetermineColumnRanges();
		}
		else
		{
			GetGrid().fuw(aliw);
			// Without horizontal overflow, a single range covers every column.
			alix.Add(new int[] { 0, GetGrid().Columns.Count - 1 });
		}
		return LayoutGrid(param);
	}

	private LanvoDex.Grid.PdfGridLayoutResult LayoutGrid(LanvoDex.Graphics.PdfLayoutParams param)
	{
		LanvoDex.Grid.PdfGridLayoutFormat format = GetFormat(param.Format);
		System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> layoutedPages = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]>();
		foreach (int[] range in alix)
		{
			// aliy and aliz bound the columns that the DrawRow overloads and CalculateRowHeight
			// visit for this range.
			aliy = range[0];
			aliz = range[1];
			// A handler may move the bounds or the start row through the ref arguments; setting
			// Cancel stops all remaining ranges.
			if (RaiseBeforePageLayout(aliu, ref aliw, ref alja))
			{
				break;
			}
			foreach (LanvoDex.Grid.PdfGridRow header in GetGrid().Headers)
			{
				DrawRow(header);
			}
			int rowIndex = 0;
			int rowCount = GetGrid().Rows.Count;
			foreach (LanvoDex.Grid.PdfGridRow row in GetGrid().Rows)
			{
				rowIndex++;
				float startY = aliw.Y;
				// Each page is mapped to the first column range drawn on it, which ArrangePages
				// later relies on.
				if (aliu != null && !layoutedPages.ContainsKey(aliu))
				{
					layoutedPages.Add(aliu, range);
				}
				RowState state = DrawRow(row);
				// If the cursor did not move, DrawRow rejected the row outright because it did not
				// fit in the remaining space.
				bool nothingDrawn = startY == aliw.Y;
				// The loop only runs when a page was given, because NewPage needs a section to
				// take pages from.
				while (!state.Finished && param.Page != null)
				{
					LanvoDex.Grid.PdfGridLayoutResult pageResult = GetLayoutResult();
					// A child grid that has moved past its starting page hands each parent-row
					// cell to fvx on the current canvas, stepping by ColumnSpan so merged columns
					// are skipped.
					if (param.Page != aliu && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int i = 0; i < row.Cells.Count; i++)
						{
							LanvoDex.Grid.PdfGridCell cell = row.Cells[i];
							float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[i].Width);
							cell.fvx(ref alit, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(cellWidth, cellBounds.Height)));
							cellBounds.X += cellWidth;
							i += cell.ColumnSpan - 1;
						}
					}
					LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = RaisePageLayouted(pageResult);
					// A rejected row is not retried here; the block after the loop starts a new
					// page for it instead.
					if (endArgs.Cancel || nothingDrawn)
					{
						break;
					}
					if (!GetGrid().AllowCrossPages)
					{
						// With cross-page drawing off, a fresh page is prepared only if more rows
						// follow, and the unfinished row is abandoned.
						if (rowIndex < rowCount)
						{
							aliu = NewPage(format);
						}
						break;
					}
					aliu = NewPage(format);
					state = DrawRow(row);
				}
				// A row that drew nothing is moved to a new page, with headers repeated when
				// RepeatHeader is set, and drawn once more.
				if (!state.Finished && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && nothingDrawn)
				{
					// The horizontal start is kept so the new page's bounds can be shifted by the
					// same X offset.
					aljb.X = aliw.X;
					aliu = NewPage(format);
					RaiseBeforePageLayout(aliu, ref aliw, ref alja);
					aljb.Y = aliw.Y;
					aliw.X += aljb.X;
					if (GetGrid().RepeatHeader)
					{
						foreach (LanvoDex.Grid.PdfGridRow header in GetGrid().Headers)
						{
							DrawRow(header);
						}
					}
					DrawRow(row);
				}
				// After a nested grid the layout resumes on the nested grid's final page, below
				// its bottom edge.
				if (row.NestedGridLayoutResult != null)
				{
					aliu = row.NestedGridLayoutResult.Page;
					alit = aliu.Canvas;
					aljb = row.NestedGridLayoutResult.Bounds.Location;
					aliw.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != aliu)
					{
						LanvoDex.PdfSection section = aliu.Section;
						// Pages from the one after param.Page through the nested grid's last page
						// receive each cell through fvx, so the parent row spans every page the
						// nested grid used.
						int firstPage = section.cyg(param.Page) + 1;
						int lastPage = section.cyg(aliu);
						for (int pageIndex = firstPage; pageIndex < lastPage + 1; pageIndex++)
						{
							LanvoDex.Graphics.PdfCanvas canvas = section[pageIndex].Canvas;
							System.Drawing.PointF location = format.PaginateBounds.Location;
							// Intermediate pages use the full bounds height; the last page stops
							// at the nested grid's bottom.
							float height = pageIndex == lastPage ? row.NestedGridLayoutResult.Bounds.Bottom : aliw.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int i = 0; i < row.Cells.Count; i++)
							{
								LanvoDex.Grid.PdfGridCell cell = row.Cells[i];
								float cellWidth = System.Math.Max(cell.Width, row.Grid.Columns[i].Width);
								cell.fvx(ref canvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(cellWidth, height)));
								location.X += cellWidth;
								i += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Every range except the last is followed by a new page, so the next column slice
			// starts fresh.
			if (alix.IndexOf(range) < alix.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage)
			{
				aliu = NewPage(format);
			}
		}
		LanvoDex.Grid.PdfGridLayoutResult result = GetLayoutResult();
		if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == LanvoDex.Tables.PdfHorizontalOverflowType.NextPage)
		{
			// Next-page overflow produces one page per slice for each vertical page, so the pages
			// are reordered to group slices together.
			ArrangePages(layoutedPages);
		}
		RaisePageLayouted(result);
		return result;
	}

	private void ArrangePages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase, int[]> layoutedPages)
	{
		if (layoutedPages.Count == 0)
		{
			return;
		}
		LanvoDex.PdfDocumentBase document = aliu.Document;
		System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
		foreach (LanvoDex.PdfPageBase page in layoutedPages.Keys)
		{
			// Each page is detached from its section and removed from the document before being
			// added back in the new order.
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}
		for (int i = 0; i < layoutedPages.Count; i++)
		{
			// With 3 ranges and 6 pages the step is 2: i=0 adds pages 0, 2, 4 and i=1 adds 1, 3,
			// 5; the IndexOf check skips pages already added.
			int step = System.Math.Max(1, layoutedPages.Count / alix.Count);
			for (int j = i; j < layoutedPages.Count; j += step)
			{
				LanvoDex.PdfPageBase pageToAdd = pages[j];
				if (document.Pages.IndexOf(pageToAdd) == -1 && pageToAdd is LanvoDex.PdfNewPage)
				{
					document.Pages.Add(pageToAdd as LanvoDex.PdfNewPage);
				}
			}
		}
	}

	private RowState DrawRow(LanvoDex.Grid.PdfGridRow row)
	{
		RowState state = new RowState();
		float spanHeight = 0f;
		// When the combined height of the spanned rows exceeds the bounds height, each spanning
		// cell is split where it would cross the page bottom.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = GetGrid().Rows.IndexOf(row);
			foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
			{
				maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				spanHeight += GetGrid().Rows[i].Height;
			}
			if (spanHeight > aliw.Height)
			{
				spanHeight = 0f;
				foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + span; i++)
					{
						spanHeight += GetGrid().Rows[i].Height;
						// Example: span 4, row heights 30, aliw.Y 700, client height 780: the
						// third row reaches 790, so offset is 2, the start cell keeps span 2 and
						// the cell two rows down takes span 2 with the same content.
						if (aliw.Y + spanHeight > aliv.Height)
						{
							for (int j = 0; j < GetGrid().Rows[rowIndex].Cells.Count; j++)
							{
								if (GetGrid().Rows[rowIndex].Cells[j].RowSpan == span)
								{
									int offset = i - rowIndex;
									LanvoDex.Grid.PdfGridCell startCell = GetGrid().Rows[rowIndex].Cells[j];
									startCell.RowSpan = offset == 0 ? 1 : offset;
									LanvoDex.Grid.PdfGridCell continuedCell = GetGrid().Rows[i].Cells[j];
									continuedCell.RowSpan = span - offset;
									continuedCell.StringFormat = startCell.StringFormat;
									continuedCell.Style = startCell.Style;
									continuedCell.ColumnSpan = startCell.ColumnSpan;
									continuedCell.Value = startCell.Value;
									GetGrid().Rows[i - 1].RowSpanExists = false;
									continuedCell.IsRowMergeContinue = false;
									continuedCell.IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					spanHeight = 0f;
				}
			}
		}
		// A positive RowBreakHeight is the part of a broken row still left to draw on later pages.
		float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
		// A row taller than the whole page cannot fit anywhere: it is broken across pages when
		// allowed, otherwise drawn anyway and reported as unfinished.
		if (height > aliv.Height)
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
		else if (aliw.Y + height > aliv.Height || aliw.Y + spanHeight > aliv.Height)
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

	private void DrawRowWithBreak(ref RowState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = aliw.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// aljc is the full page height when continuing an earlier break, and zero on the first
		// pass.
		aljc = row.RowBreakHeight > 0f ? aliv.Height : 0f;
		// Example: Y 50, height 900, client height 800 leaves 150 to carry onto the next page.
		row.RowBreakHeight = aliw.Y + height - aliv.Height;
		foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.fwm();
			if (cellHeight == height)
			{
				if (cell.Value is LanvoDex.Grid.PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = aliw.Y + height - aliv.Height;
				}
			}
		}
		for (int i = aliy; i <= aliz; i++)
		{
			// spansOut is true when a merged cell reaches past the current range's last column;
			// the cells it covers are marked as merge continuations only when it is false.
			bool spansOut = row.Cells[i].ColumnSpan + i > aliz + 1 && row.Cells[i].ColumnSpan > 1;
			if (!spansOut)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(GetGrid().Columns[i].Width, aljc > 0f ? aljc : aliv.Height);
			// A column format is copied only onto cells whose format still matches the defaults.
			if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = GetGrid().Columns[i].Format;
			}
			LanvoDex.Graphics.PdfStringLayoutResult result = row.Cells[i].fvy(alit, new System.Drawing.RectangleF(location, size), spansOut);
			// While part of the row remains, each cell keeps its unfinished text in
			// RemainingString, and Finished stays true only if every cell completes.
			if (row.RowBreakHeight > 0f && result != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = result.Remainder ?? string.Empty;
			}
			state.Finished = state.Finished && row.Cells[i].FinishedDrawingCell;
			location.X += GetGrid().Columns[i].Width;
		}
		// The cursor moves down by a full page on continuation passes, otherwise by the row
		// height.
		aliw.Y += aljc > 0f ? aljc : height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
	}

	private void DrawRow(ref RowState state, LanvoDex.Grid.PdfGridRow row, float height)
	{
		System.Drawing.PointF location = aliw.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// The height is raised so the text left over from a broken row fits.
		height = CalculateRowHeight(row, height);
		for (int i = aliy; i <= aliz; i++)
		{
			bool spansOut = i > aliz + 1 && row.Cells[i].ColumnSpan > 1;
			if (!spansOut)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(GetGrid().Columns[i].Width, height);
			if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = GetGrid().Columns[i].Format;
			}
			// A cell spanning beyond the current range records the range end as the row's overflow
			// index.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > aliz && aliz < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = aliz;
			}
			LanvoDex.Graphics.PdfStringLayoutResult result = row.Cells[i].fvy(alit, new System.Drawing.RectangleF(location, size), spansOut);
			// Text returned in cbx is moved into the cell just after the overflow index, with its
			// format and style, so the next column slice shows it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > aliz && result != null && result.cbx != null)
			{
				LanvoDex.Grid.PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
				overflowCell.Value = result.cbx;
				overflowCell.StringFormat = row.Cells[i].StringFormat;
				overflowCell.Style = row.Cells[i].Style;
			}
			location.X += GetGrid().Columns[i].Width;
		}
		aliw.Y += height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
	}

	private float CalculateRowHeight(LanvoDex.Grid.PdfGridRow row, float height)
	{
		float remainingHeight = 0f;
		for (int i = aliy; i <= aliz; i++)
		{
			// Only cells with text left over from an earlier break add to the height.
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				remainingHeight = System.Math.Max(remainingHeight, row.Cells[i].fwm());
			}
		}
		return System.Math.Max(height, remainingHeight);
	}

	private bool RaiseBeforePageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (jlb().RaiseBeginPageLayout)
		{
			// Nothing is raised when RaiseBeginPageLayout is off; the bounds and start row then
			// stay unchanged and no cancel is reported.
			LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			jlb().bjo(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}
		return cancel;
	}

	private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaisePageLayouted(LanvoDex.Graphics.PdfLayoutResult result)
	{
		// The args are returned even when no event is raised, so callers read Cancel as the args
		// were built.
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
		if (jlb().RaiseEndPageLayout)
		{
			jlb().bjo(args);
		}
		return args;
	}

	private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format)
	{
		// The format is compared property by property against a new PdfStringFormat; a null format
		// throws when its properties are read.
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

	private void DetermineColumnRanges()
	{
		int start = 0;
		int end = 0;
		float totalWidth = 0f;
		float maxWidth = aliw.Width;
		// Example: bounds width 100 with four 40-wide columns gives ranges {0,1} and {2,3}: the
		// third column pushes the total to 120, so the range ends at the last column still within
		// 100.
		for (int i = 0; i < GetGrid().Columns.Count; i++)
		{
			totalWidth += GetGrid().Columns[i].Width;
			if (totalWidth > maxWidth)
			{
				float rangeWidth = 0f;
				for (int j = start; j <= i; j++)
				{
					rangeWidth += GetGrid().Columns[j].Width;
					if (rangeWidth > maxWidth)
					{
						break;
					}
					end = j;
				}
				alix.Add(new int[] { start, end });
				start = end + 1;
				totalWidth = 0f;
			}
		}
		// The final range takes whatever columns are left after the last split.
		alix.Add(new int[] { start, GetGrid().Columns.Count - 1 });
	}

	public LanvoDex.PdfNewPage NewPage(LanvoDex.Graphics.PdfTextLayout format)
	{
		LanvoDex.PdfSection section = aliu.Section;
		LanvoDex.PdfNewPage page = null;
		int index = section.cyg(aliu);
		// An existing following page in the section is reused before a new one is added.
		if (index != section.Count - 1)
		{
			page = section[index + 1];
		}
		else
		{
			page = section.Add();
		}
		aliv = page != null ? page.GetClientSize() : alit.ClientSize;
		alit = page.Canvas;
		// Bounds restart at the page origin, and any non-empty PaginateBounds supplies X, Y and
		// height while the width stays the client width.
		aliw = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
		if (format.PaginateBounds != System.Drawing.RectangleF.Empty)
		{
			aliw.X = format.PaginateBounds.X;
			aliw.Y = format.PaginateBounds.Y;
			aliw.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}

	private LanvoDex.Grid.PdfGridLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout format)
	{
		LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
		// A plain text layout format is wrapped in a grid format; a null format stays null.
		if (format != null && gridFormat == null)
		{
			gridFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
		}
		return gridFormat;
	}

	private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult()
	{
		// Height is the distance the cursor moved since the start location, such as 340 - 100 =
		// 240.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(aljb, new System.Drawing.SizeF(aliw.Width, aliw.Y - aljb.Y));
		return new LanvoDex.Grid.PdfGridLayoutResult(aliu, bounds);
	}

	internal partial class RowState
	{
		public bool Finished
		{
			get
			{
				return aljg;
			}
			set
			{
				aljg = value;
			}
		}

		public System.Drawing.RectangleF Bounds
		{
			get
			{
				return aljh;
			}
			set
			{
				aljh = value;
			}
		}

		/// <summary>
		/// Bounds starts as an empty rectangle at the origin until a drawing method sets it.
		/// </summary>
		public RowState()
		{
			aljh = default(System.Drawing.RectangleF);
		}
	}
}
