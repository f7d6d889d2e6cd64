/*
 * Lays out a PdfGrid row by row, either on a bare canvas or across the pages of a section. Layout
 * sets the page (acgc), client size (acgd), canvas (acgb), working bounds (acge, whose Y advances
 * as rows are drawn) and result origin (acgj), then fills acgf with column ranges. LayoutOnPage
 * walks each range, drawing headers and rows through DrawRow, which chooses DrawRowCells or
 * DrawRowWithBreak or reports that the row does not fit. When a row does not fit, LayoutOnPage
 * raises the end-page event and calls CreateNextPage. When no page is given, Layout falls back to
 * acgb, so the canvas must already be stored, as DrawInBounds does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : GridLayoutBase
{
	internal PdfGrid GetGrid()
	{
		// The `as` cast yields null if the object from gju is not a PdfGrid.
		return this.gju() as PdfGrid;
	}

	internal GridLayouter(PdfGrid grid) : base(grid)
	{
		// Each entry is an inclusive [first, last] column pair; LayoutOnPage and ReArrangePages
		// read the list after Layout fills it.
		this.acgf = new List<int[]>();
	}

	public void Draw(PdfCanvas graphics, PointF location)
	{
		// An empty size gives width 0, so Layout falls back to the canvas client width.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.DrawInBounds(graphics, bounds);
	}

	public void DrawInBounds(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException("\u0016\u0017");
		}
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = bounds;
		// Stored before gjx so that Layout has a canvas to use when the params carry no page.
		this.acgb = graphics;
		this.gjx(layoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(nameof(param));
		}
		this.GetFormat(param.Format);
		this.acgc = param.Page;
		// A page takes priority over the stored canvas; the client size is read before acgb is
		// switched to the page canvas.
		this.acgd = (this.acgc != null) ? this.acgc.GetClientSize() : this.acgb.ClientSize;
		this.acgb = (this.acgc != null) ? this.acgc.Canvas : this.acgb;
		// The height always comes from the canvas. For example, bounds (10,20,0,0) on a 500x700
		// client give acge = (10,20,500,700).
		this.acge = new RectangleF(param.Bounds.Location, this.acgb.ClientSize);
		this.acge.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : this.acge.Width;
		this.acgj = param.Bounds.Location;
		if (this.GetGrid().Style.AllowHorizontalOverflow)
		{
			this.GetGrid().cgj();
			this.DetermineColumnRanges();
		}
		else
		{
			this.GetGrid().cgd(this.acge);
			// One range [0, Count-1] covers every column; with no columns it is [0,-1] and the
			// column loops do nothing.
			int[] range = new int[2];
			range[1] = this.GetGrid().Columns.Count - 1;
			this.acgf.Add(range);
		}
		return this.LayoutOnPage(param);
	}

	private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
	{
		PdfGridLayoutFormat format = this.GetFormat(param.Format);
		PdfGridEndPageLayoutEventArgs endArgs = null;
		Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in this.acgf)
		{
			this.acgg = range[0];
			this.acgh = range[1];
			// A cancelling handler stops all remaining ranges; it may also move the bounds or
			// change the start row through the refs.
			if (this.RaiseBeforePageLayout(this.acgc, ref this.acge, ref this.acgi))
			{
				break;
			}
			// Headers are drawn at the start of every column range, so each horizontal slice
			// repeats them.
			foreach (PdfGridRow header in this.GetGrid().Headers)
			{
				this.DrawRow(header);
			}
			int drawnRows = 0;
			int rowCount = this.GetGrid().Rows.Count;
			foreach (PdfGridRow row in this.GetGrid().Rows)
			{
				drawnRows++;
				float startY = this.acge.Y;
				// Each page is keyed to the first range that reached it; ReArrangePages later
				// reorders these pages.
				if (this.acgc != null && !layoutedPages.ContainsKey(this.acgc))
				{
					layoutedPages.Add(this.acgc, range);
				}
				LayoutState rowResult = this.DrawRow(row);
				// An unchanged Y means DrawRow drew nothing because the row did not fit below the
				// current position.
				bool nothingDrawn = startY == this.acge.Y;
				while (!rowResult.IsFinished() && param.Page != null)
				{
					PdfGridLayoutResult pageResult = this.GetLayoutResult();
					// When a nested grid has reached another page, every cell is drawn again with
					// chg at the larger of the cell and column widths. The loop skips the columns
					// that a cell spans.
					if (param.Page != this.acgc && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int i = 0; i < row.Cells.Count; i++)
						{
							PdfGridCell cell = row.Cells[i];
							float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
							cell.chg(ref this.acgb, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							i += cell.ColumnSpan - 1;
						}
					}
					endArgs = this.RaisePageLayouted(pageResult);
					if (endArgs.Cancel || nothingDrawn)
					{
						break;
					}
					// With cross-page drawing, the same row continues on new pages until it
					// finishes. Otherwise a new page is made only if rows remain, and this row is
					// not retried.
					if (this.GetGrid().AllowCrossPages)
					{
						this.acgc = this.CreateNextPage(format);
						rowResult = this.DrawRow(row);
					}
					else
					{
						if (drawnRows < rowCount)
						{
							this.acgc = this.CreateNextPage(format);
						}
						break;
					}
				}
				// A row that drew nothing moves whole to a fresh page, unless the layout is
				// OnePage or the handler cancels.
				if (!rowResult.IsFinished() && param.Page != null && format.Layout != PdfLayoutType.OnePage && nothingDrawn
					&& !this.RaiseBeforePageLayout(this.acgc, ref this.acge, ref this.acgi))
				{
					// The current X is saved in acgj and added to the new page's bounds, so the
					// grid keeps its horizontal offset on the new page.
					this.acgj.X = this.acge.X;
					this.acgc = this.CreateNextPage(format);
					this.acgj.Y = this.acge.Y;
					this.acge.X += this.acgj.X;
					if (this.GetGrid().RepeatHeader)
					{
						foreach (PdfGridRow header in this.GetGrid().Headers)
						{
							this.DrawRow(header);
						}
					}
					this.DrawRow(row);
				}
				// A nested grid may end on a later page; layout resumes there, below the nested
				// grid's bottom.
				if (row.NestedGridLayoutResult != null)
				{
					this.acgc = row.NestedGridLayoutResult.Page;
					this.acgb = this.acgc.Canvas;
					this.acgj = row.NestedGridLayoutResult.Bounds.Location;
					this.acge.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					// Cells are drawn again on each page after the start page up to the nested
					// grid's end page. For example, start index 2 and end index 4 give pages 3 and
					// 4. Page 3 uses the full acge.Height, and page 4 uses the nested grid's
					// bottom.
					if (param.Page != this.acgc)
					{
						PdfSection section = this.acgc.Section;
						int startIndex = section.alej(param.Page) + 1;
						int endIndex = section.alej(this.acgc);
						for (int pageIndex = startIndex; pageIndex < endIndex + 1; pageIndex++)
						{
							PdfCanvas canvas = section[pageIndex].Canvas;
							PointF location = format.PaginateBounds.Location;
							float height = (pageIndex == endIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.acge.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
								PdfGridCell cell = row.Cells[cellIndex];
								float width = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.chg(ref canvas, new RectangleF(location, new SizeF(width, height)));
								location.X += width;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Every range except the last starts a new page, unless there is no page or the layout
			// is OnePage.
			if (this.acgf.IndexOf(range) < this.acgf.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				this.acgc = this.CreateNextPage(format);
			}
		}
		PdfGridLayoutResult result = this.GetLayoutResult();
		if (this.GetGrid().Style.AllowHorizontalOverflow && this.GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			this.ReArrangePages(layoutedPages);
		}
		// This final event follows all ranges; its Cancel is not read.
		this.RaisePageLayouted(result);
		return result;
	}

	/// <summary>
	/// Removes each layouted page and adds the pages back in strided order, with step = pages /
	/// ranges. For example, with 6 pages and 3 ranges the step is 2: pass 0 adds 0, 2 and 4, and
	/// pass 1 adds 1, 3 and 5. Later passes skip pages already present, and only PdfNewPage
	/// instances are re-added.
	/// </summary>
	private void ReArrangePages(Dictionary<PdfPageBase, int[]> layoutedPages)
	{
		PdfDocumentBase document = this.acgc.Document;
		List<PdfPageBase> pages = new List<PdfPageBase>();
		foreach (PdfPageBase page in layoutedPages.Keys)
		{
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}
		for (int i = 0; i < layoutedPages.Count; i++)
		{
			int step = layoutedPages.Count / this.acgf.Count;
			for (int j = i; j < layoutedPages.Count; j += step)
			{
				PdfPageBase page = pages[j];
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.atk(page as PdfNewPage);
				}
			}
		}
	}

	/// <summary>
	/// Reports unfinished when the row needs another page. Before the fit check, row spans that are
	/// too tall for the bounds are split where they would cross the page bottom.
	/// </summary>
	private LayoutState DrawRow(PdfGridRow row)
	{
		LayoutState result = new LayoutState();
		float spanHeight = 0f;
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = this.GetGrid().Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				spanHeight += this.GetGrid().Rows[i].Height;
			}
			if (spanHeight > this.acge.Height)
			{
				spanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + span; i++)
					{
						spanHeight += this.GetGrid().Rows[i].Height;
						// Example: a span of 4 starting at row 10, where row 12 would cross the
						// bottom. The offset is 2, so the source keeps RowSpan 2, and the cell in
						// row 12 gets RowSpan 2 and becomes a merge start with the copied value
						// and style. An offset of 0 leaves the source with RowSpan 1.
						if (this.acge.Y + spanHeight > this.acgd.Height)
						{
							spanHeight -= this.GetGrid().Rows[i].Height;
							for (int j = 0; j < this.GetGrid().Rows[rowIndex].Cells.Count; j++)
							{
								if (this.GetGrid().Rows[rowIndex].Cells[j].RowSpan == span)
								{
									int offset = i - rowIndex;
									PdfGridCell source = this.GetGrid().Rows[rowIndex].Cells[j];
									PdfGridCell target = this.GetGrid().Rows[i].Cells[j];
									source.RowSpan = (offset == 0) ? 1 : offset;
									target.RowSpan = span - offset;
									target.StringFormat = source.StringFormat;
									target.Style = source.Style;
									target.ColumnSpan = source.ColumnSpan;
									target.Value = source.Value;
									this.GetGrid().Rows[i - 1].RowSpanExists = false;
									target.IsRowMergeContinue = false;
									target.IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					// After the splitting loop spanHeight ends at zero, so only the row's own
					// height is checked below.
					spanHeight = 0f;
				}
			}
		}
		// A positive RowBreakHeight is the part of a row carried over from an earlier page.
		float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		if (height > this.acgd.Height)
		{
			if (this.GetGrid().AllowCrossPages)
			{
				result.SetFinished(true);
				this.DrawRowWithBreak(ref result, row, height);
			}
			else
			{
				result.SetFinished(false);
				this.DrawRowCells(ref result, row, height);
			}
		}
		else if (this.acge.Y + height > this.acgd.Height || this.acge.Y + spanHeight > this.acgd.Height)
		{
			result.SetFinished(false);
		}
		else
		{
			result.SetFinished(true);
			this.DrawRowCells(ref result, row, height);
		}
		return result;
	}

	private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.acge.Location;
		result.SetBounds(new RectangleF(location, SizeF.Empty));
		// acgk is the page height when the row continues a break, and 0 otherwise.
		this.acgk = (row.RowBreakHeight > 0f) ? this.acgd.Height : 0f;
		// This is the part that overflows the page. For example, Y 100, height 900 and client
		// height 700 give 300.
		row.RowBreakHeight = this.acge.Y + height - this.acgd.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.chv();
			if (cellHeight == height)
			{
				// A cell that holds a nested grid and fills the whole row height clears the
				// carried-over height.
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = this.acge.Y + height - this.acgd.Height;
				}
			}
		}
		for (int index = this.acgg; index <= this.acgh; index++)
		{
			// Example: acgh 4, index 3 and ColumnSpan 3 give 6 > 5, so the span overflows the
			// range.
			bool spanOverflow = row.Cells[index].ColumnSpan + index > this.acgh + 1 && row.Cells[index].ColumnSpan > 1;
			if (!spanOverflow)
			{
				for (int i = 1; i < row.Cells[index].ColumnSpan; i++)
				{
					row.Cells[index + i].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.GetGrid().Columns[index].Width, (this.acgk > 0f) ? this.acgk : this.acgd.Height);
			// The column format is applied only when the cell still has the default format.
			if (!this.IsDefaultFormat(this.GetGrid().Columns[index].Format) && this.IsDefaultFormat(row.Cells[index].StringFormat))
			{
				row.Cells[index].StringFormat = this.GetGrid().Columns[index].Format;
			}
			PdfStringLayoutResult layoutResult = row.Cells[index].chh(this.acgb, new RectangleF(location, size), spanOverflow);
			// Text that did not fit is kept in RemainingString for the next page, and
			// ReCalculateHeight then uses it.
			if (row.RowBreakHeight > 0f && layoutResult != null)
			{
				row.Cells[index].FinishedDrawingCell = false;
				row.Cells[index].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
			}
			// The row counts as finished only if every cell in the range finished.
			result.SetFinished(result.IsFinished() && row.Cells[index].FinishedDrawingCell);
			location.X += this.GetGrid().Columns[index].Width;
		}
		this.acge.Y += (this.acgk > 0f) ? this.acgk : height;
		result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	private void DrawRowCells(ref LayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.acge.Location;
		result.SetBounds(new RectangleF(location, SizeF.Empty));
		// The height is raised to the tallest cell that still has remaining text from an earlier
		// break.
		height = this.ReCalculateHeight(row, height);
		for (int index = this.acgg; index <= this.acgh; index++)
		{
			bool spanOverflow = index > this.acgh + 1 && row.Cells[index].ColumnSpan > 1;
			if (!spanOverflow)
			{
				for (int i = 1; i < row.Cells[index].ColumnSpan; i++)
				{
					row.Cells[index + i].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.GetGrid().Columns[index].Width, height);
			if (!this.IsDefaultFormat(this.GetGrid().Columns[index].Format) && this.IsDefaultFormat(row.Cells[index].StringFormat))
			{
				row.Cells[index].StringFormat = this.GetGrid().Columns[index].Format;
			}
			// When a span runs past this range, the range's last column is recorded so that amwh,
			// if set, moves into the next cell with the same format and style.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[index].ColumnSpan > this.acgh && this.acgh < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = this.acgh;
			}
			PdfStringLayoutResult layoutResult = row.Cells[index].chh(this.acgb, new RectangleF(location, size), spanOverflow);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[index].ColumnSpan > this.acgh
				&& layoutResult != null && layoutResult.amwh != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.amwh;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[index].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[index].Style;
			}
			location.X += this.GetGrid().Columns[index].Width;
		}
		this.acge.Y += height;
		result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	private float ReCalculateHeight(PdfGridRow row, float height)
	{
		float remainingHeight = 0f;
		for (int i = this.acgg; i <= this.acgh; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				remainingHeight = Math.Max(remainingHeight, row.Cells[i].chv());
			}
		}
		return Math.Max(height, remainingHeight);
	}

	/// <summary>
	/// The handler runs only when RaiseBeginPageLayout is set; its bounds and start row are written
	/// back through the refs.
	/// </summary>
	private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;
		if (this.gju().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
			this.gju().bva(args);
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
		if (this.gju().RaiseEndPageLayout)
		{
			this.gju().bva(args);
		}
		return args;
	}

	/// <summary>
	/// Compares against a freshly built PdfStringFormat; any differing property makes the format
	/// non-default. The format must be non-null.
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
	/// Greedy split: with width 300 and columns 100, 150, 100 and 80, the total passes 300 at
	/// column 2, so [0,1] is added. The total then resets to 0 and resumes with column 3 (80), and
	/// the final range is [2,3].
	/// </summary>
	private void DetermineColumnRanges()
	{
		int startColumn = 0;
		int endColumn = 0;
		float totalWidth = 0f;
		float availableWidth = this.acge.Width;
		for (int i = 0; i < this.GetGrid().Columns.Count; i++)
		{
			totalWidth += this.GetGrid().Columns[i].Width;
			if (totalWidth > availableWidth)
			{
				float rangeWidth = 0f;
				for (int j = startColumn; j <= i; j++)
				{
					rangeWidth += this.GetGrid().Columns[j].Width;
					if (rangeWidth > availableWidth)
					{
						break;
					}
					endColumn = j;
				}
				this.acgf.Add(new int[] { startColumn, endColumn });
				startColumn = endColumn + 1;
				totalWidth = 0f;
			}
		}
		this.acgf.Add(new int[] { startColumn, this.GetGrid().Columns.Count - 1 });
	}

	/// <summary>
	/// Uses the section page after acgc, or aleo when acgc is the last page. Non-empty
	/// PaginateBounds set X, Y and height, while the width stays the client width.
	/// </summary>
	public PdfNewPage CreateNextPage(PdfTextLayout format)
	{
		PdfSection section = this.acgc.Section;
		PdfNewPage page = null;
		int index = section.alej(this.acgc);
		if (index == section.Count - 1)
		{
			page = section.aleo();
		}
		else
		{
			page = section[index + 1];
		}
		this.acgd = (page != null) ? page.GetClientSize() : this.acgb.ClientSize;
		this.acgb = page.Canvas;
		this.acge = new RectangleF(PointF.Empty, page.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			this.acge.X = format.PaginateBounds.X;
			this.acge.Y = format.PaginateBounds.Y;
			this.acge.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}

	/// <summary>
	/// A format that is not a grid format is wrapped; null stays null.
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

	private PdfGridLayoutResult GetLayoutResult()
	{
		// The height is the Y distance advanced since acgj. For example, acgj.Y 20 and acge.Y 320
		// give 300.
		RectangleF bounds = new RectangleF(this.acgj, new SizeF(this.acge.Width, this.acge.Y - this.acgj.Y));
		return new PdfGridLayoutResult(this.acgc, bounds);
	}
}
