/*
 * Lays out a grid on a canvas, or across the pages of a section, drawing header rows and then data
 * rows one at a time and moving to another page when a row does not fit. LayoutIn stores the
 * canvas and hands the parameters to gds. The LayoutContent override fills the shared fields
 * (page, canvas, page size, bounds, start location) and builds the column ranges; PaginateTable
 * then walks each range. DrawRow decides whether a row fits and delegates to DrawRowCells or
 * DrawRowWithBreak. Both advance bounds.Y, which acts as the vertical cursor. CreateNewPage and
 * nested-grid results replace the page, canvas and bounds during the walk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class PdfGridLayouter : ElementLayouter
{
	/// <summary>
	/// Canvas every row is drawn on; replaced by the page canvas in LayoutContent, by CreateNewPage
	/// and by a nested grid's result page.
	/// </summary>
	private PdfCanvas graphics;
	private PdfPageBase currentPage;
	/// <summary>
	/// Height limit used to decide whether a row fits: the page client size, or the stored canvas
	/// size when there is no page.
	/// </summary>
	private SizeF currentPageSize;
	/// <summary>
	/// Y is the drawing cursor that each drawn row advances; X and Width come from the layout
	/// parameters or the paginate bounds.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Inclusive [first, last] column index pairs, one per horizontal slice of the grid;
	/// LayoutContent adds to the list and does not clear it.
	/// </summary>
	private List<int[]> ColumnRanges;
	/// <summary>
	/// Column range currently being drawn; the draw methods only touch cells from cellStartIndex to
	/// cellEndIndex inclusive.
	/// </summary>
	private int cellStartIndex;
	private int cellEndIndex;
	/// <summary>
	/// Only read and rewritten through CalculatePageBounds, so a begin-page handler can change it.
	/// </summary>
	private int startRowIndex;
	/// <summary>
	/// Top-left of the reported result; GetLayoutResult measures height as bounds.Y minus this Y.
	/// </summary>
	private PointF startLocation;
	/// <summary>
	/// Set by DrawRowWithBreak to the full page height when the row is continuing an earlier break,
	/// otherwise 0.
	/// </summary>
	private float newHeight;

	internal PdfGrid GetGrid()
	{
		return this.gdp() as PdfGrid;
	}

	internal PdfGridLayouter(PdfGrid grid) : base(grid)
	{
		this.ColumnRanges = new List<int[]>();
	}

	public void LayoutAt(PdfCanvas graphics, PointF location)
	{
		// A zero size makes LayoutContent fall back to the canvas client width, because only a
		// positive width is taken from the parameters.
		RectangleF layoutBounds = new RectangleF(location, SizeF.Empty);
		this.LayoutIn(graphics, layoutBounds);
	}

	public void LayoutIn(PdfCanvas graphics, RectangleF layoutBounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = layoutBounds;
		// Stored before gds so LayoutContent can draw on this canvas when the parameters carry no
		// page.
		this.graphics = graphics;
		this.gds(param);
	}

	protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		this.currentPage = param.Page;
		// With a page, its client size and canvas win; without one, the canvas passed to LayoutIn
		// is used.
		this.currentPageSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.graphics.ClientSize;
		this.graphics = this.currentPage != null ? this.currentPage.Canvas : this.graphics;
		// Height always comes from the canvas client size. For example, location (20,30), width 0
		// and a 500x700 client give bounds (20,30,500,700).
		this.bounds = new RectangleF(param.Bounds.Location, this.graphics.ClientSize);
		this.bounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : this.bounds.Width;
		this.startLocation = param.Bounds.Location;
		// With horizontal overflow the columns are split into page-wide ranges; otherwise cct gets
		// the bounds and a single range covers every column.
		if (this.GetGrid().Style.AllowHorizontalOverflow)
		{
			this.GetGrid().ccz();
			this.DetermineColumnDrawRanges();
		}
		else
		{
			this.GetGrid().cct(this.bounds);
			this.ColumnRanges.Add(new int[2] { 0, this.GetGrid().Columns.Count - 1 });
		}
		return this.PaginateTable(param);
	}

	private PdfGridLayoutResult PaginateTable(PdfLayoutParams param)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = this.RequireGridLayoutFormat(param.Format);
		// Records the first range drawn on each page; its keys are the pages that ReArrangePages
		// reorders.
		Dictionary<PdfPageBase, int[]> headerPageIndex = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in this.ColumnRanges)
		{
			this.cellStartIndex = range[0];
			this.cellEndIndex = range[1];
			// A cancelling begin-page handler stops all remaining ranges, not just this one.
			if (this.CalculatePageBounds(this.currentPage, ref this.bounds, ref this.startRowIndex))
			{
				break;
			}
			// Headers are drawn at the top of each column range.
			foreach (PdfGridRow header in this.GetGrid().Headers)
			{
				this.DrawRow(header);
			}
			int rowIndex = 0;
			int rowCount = this.GetGrid().Rows.Count;
			foreach (PdfGridRow row in this.GetGrid().Rows)
			{
				rowIndex++;
				float startY = this.bounds.Y;
				if (this.currentPage != null && !headerPageIndex.ContainsKey(this.currentPage))
				{
					headerPageIndex.Add(this.currentPage, range);
				}
				LayoutState state = this.DrawRow(row);
				// True when DrawRow drew nothing, because the row did not fit at the cursor and
				// bounds.Y stayed put.
				bool rowNotMoved = startY == this.bounds.Y;
				// Retries an unfinished row on new pages, but only when laying out onto pages; a
				// row that was never drawn leaves at once through rowNotMoved and is handled
				// below.
				while (!state.GetIsFinished() && param.Page != null)
				{
					PdfGridLayoutResult pageResult = this.GetLayoutResult();
					// For a child grid that has moved off the starting page, the row's cells are
					// drawn again through cdt with the result's height. k skips spanned columns: a
					// ColumnSpan of 2 at k=0 sets k to 1, and the loop moves on to 2.
					if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF parentBounds = new RectangleF(pdfGridLayoutFormat.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						parentBounds.X += param.Bounds.X;
						for (int k = 0; k < row.Cells.Count; k++)
						{
							PdfGridCell cell = row.Cells[k];
							float cellWidth = Math.Max(cell.Width, row.Grid.Columns[k].Width);
							cell.cdt(ref this.graphics, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
							parentBounds.X += cellWidth;
							k += cell.ColumnSpan - 1;
						}
					}
					PdfGridEndPageLayoutEventArgs args = this.EndPageLayout(pageResult);
					if (args.Cancel || rowNotMoved)
					{
						break;
					}
					// Without cross-page rows, a new page is created only if more rows follow, and
					// the row is not redrawn.
					if (!this.GetGrid().AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							this.currentPage = this.CreateNewPage(pdfGridLayoutFormat);
						}
						break;
					}
					this.currentPage = this.CreateNewPage(pdfGridLayoutFormat);
					state = this.DrawRow(row);
				}
				// The row did not fit at the cursor: unless the begin-page handler cancels, it
				// moves to a new page, repeats the headers if asked, and draws the row once more.
				if (!state.GetIsFinished() && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage && rowNotMoved)
				{
					if (!this.CalculatePageBounds(this.currentPage, ref this.bounds, ref this.startRowIndex))
					{
						// With empty paginate bounds the new page resets bounds.X to 0, so adding
						// the old X (say 20) keeps the table at X=20.
						this.startLocation.X = this.bounds.X;
						this.currentPage = this.CreateNewPage(pdfGridLayoutFormat);
						this.startLocation.Y = this.bounds.Y;
						this.bounds.X += this.startLocation.X;
						if (this.GetGrid().RepeatHeader)
						{
							foreach (PdfGridRow header in this.GetGrid().Headers)
							{
								this.DrawRow(header);
							}
						}
						this.DrawRow(row);
					}
				}
				// After a nested grid, layout resumes on the nested result's page, below its
				// bottom edge.
				if (row.NestedGridLayoutResult != null)
				{
					this.currentPage = row.NestedGridLayoutResult.Page;
					this.graphics = this.currentPage.Canvas;
					this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
					this.bounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != this.currentPage)
					{
						PdfSection section = this.currentPage.Section;
						// The pages after the starting page up to the current one, taken as
						// section indices from akhy, have this row's cells drawn again. The last
						// page uses the nested bottom as its height, and every other page uses the
						// full bounds height.
						int firstIndex = section.akhy(param.Page) + 1;
						int lastIndex = section.akhy(this.currentPage);
						for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
						{
							PdfCanvas pageGraphics = section[pageIndex].Canvas;
							PointF location = pdfGridLayoutFormat.PaginateBounds.Location;
							float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : this.bounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int k = 0; k < row.Cells.Count; k++)
							{
								PdfGridCell cell = row.Cells[k];
								float cellWidth = Math.Max(cell.Width, row.Grid.Columns[k].Width);
								cell.cdt(ref pageGraphics, new RectangleF(location, new SizeF(cellWidth, height)));
								location.X += cellWidth;
								k += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Each range except the last starts a new page for the next slice, unless there is no
			// page or the layout is one page.
			if (this.ColumnRanges.IndexOf(range) < this.ColumnRanges.Count - 1 && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage)
			{
				this.currentPage = this.CreateNewPage(pdfGridLayoutFormat);
			}
		}
		PdfGridLayoutResult result = this.GetLayoutResult();
		// With NextPage overflow, the pages are reordered so that the slices of each row band sit
		// together.
		if (this.GetGrid().Style.AllowHorizontalOverflow && this.GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			this.ReArrangePages(headerPageIndex);
		}
		this.EndPageLayout(result);
		return result;
	}

	private void ReArrangePages(Dictionary<PdfPageBase, int[]> headerPageIndex)
	{
		// Detaches every recorded page from its section and from the document, then passes the
		// PdfNewPage ones back to ari in interleaved order.
		PdfDocumentBase document = this.currentPage.Document;
		List<PdfPageBase> list = new List<PdfPageBase>();
		foreach (PdfPageBase page in headerPageIndex.Keys)
		{
			page.Section = null;
			list.Add(page);
			document.Pages.Remove(page);
		}
		for (int i = 0; i < headerPageIndex.Count; i++)
		{
			// With 4 pages and 2 ranges the step is 2: i=0 adds pages 0 and 2, i=1 adds 1 and 3,
			// and later passes skip pages already present, giving the order 0, 2, 1, 3.
			int step = Math.Max(1, headerPageIndex.Count / this.ColumnRanges.Count);
			for (int j = i; j < headerPageIndex.Count; j += step)
			{
				PdfPageBase page = list[j];
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.ari(page as PdfNewPage);
				}
			}
		}
	}

	private LayoutState DrawRow(PdfGridRow row)
	{
		LayoutState result = new LayoutState();
		float height = 0f;
		// Sums the heights of the rows covered by the largest row span; with spans 1 and 3 on row
		// 2, that is rows 2, 3 and 4.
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
				height += this.GetGrid().Rows[i].Height;
			}
			// The spanned block is taller than the bounds, so each cell's span is cut at the first
			// covered row that passes the page bottom.
			if (height > this.bounds.Height)
			{
				height = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					maxSpan = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + maxSpan; i++)
					{
						height += this.GetGrid().Rows[i].Height;
						if (this.bounds.Y + height > this.currentPageSize.Height)
						{
							for (int j = 0; j < this.GetGrid().Rows[rowIndex].Cells.Count; j++)
							{
								if (this.GetGrid().Rows[rowIndex].Cells[j].RowSpan == maxSpan)
								{
									// Example: a span of 3 that overflows at rowIndex+2 leaves 2
									// on top and 1 on row i. Row i receives the value, format,
									// style and column span and becomes a merge start.
									int span = i - rowIndex;
									this.GetGrid().Rows[rowIndex].Cells[j].RowSpan = span == 0 ? 1 : span;
									this.GetGrid().Rows[i].Cells[j].RowSpan = maxSpan - span;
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
					height = 0f;
				}
			}
		}
		// A positive RowBreakHeight means only the leftover part of a broken row remains to be
		// drawn.
		float rowHeight = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page is broken across pages if allowed; otherwise it is drawn
		// clipped and reported unfinished so the caller moves on.
		if (rowHeight > this.currentPageSize.Height)
		{
			if (this.GetGrid().AllowCrossPages)
			{
				result.SetIsFinished(true);
				this.DrawRowWithBreak(ref result, row, rowHeight);
			}
			else
			{
				result.SetIsFinished(false);
				this.DrawRowCells(ref result, row, rowHeight);
			}
		}
		else if (this.bounds.Y + rowHeight > this.currentPageSize.Height || this.bounds.Y + height > this.currentPageSize.Height)
		{
			// Nothing is drawn and bounds stay unchanged, which the caller reads as rowNotMoved.
			result.SetIsFinished(false);
		}
		else
		{
			result.SetIsFinished(true);
			this.DrawRowCells(ref result, row, rowHeight);
		}
		return result;
	}

	private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.bounds.Location;
		result.SetBounds(new RectangleF(location, SizeF.Empty));
		this.newHeight = row.RowBreakHeight > 0f ? this.currentPageSize.Height : 0f;
		// Overflow past the page bottom: Y=100, height 900 and page height 700 give 300 still to
		// draw.
		row.RowBreakHeight = this.bounds.Y + height - this.currentPageSize.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.cei();
			if (cellHeight == height)
			{
				// A cell whose height equals the row height and that holds a nested grid clears
				// the break amount, leaving the split to the nested grid.
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = this.bounds.Y + height - this.currentPageSize.Height;
				}
			}
		}
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			// Spanned means the cell's span runs past the end of the range: with the range ending
			// at 3, a span of 3 at column 2 gives 5 > 4.
			bool cellSpanned = row.Cells[i].ColumnSpan + i > this.cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!cellSpanned)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.GetGrid().Columns[i].Width, this.newHeight > 0f ? this.newHeight : this.currentPageSize.Height);
			// A non-default column format replaces the cell format only when the cell's format is
			// still fully default.
			if (!this.IsDefaultFormat(this.GetGrid().Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = this.GetGrid().Columns[i].Format;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].cdu(this.graphics, new RectangleF(location, size), cellSpanned);
			// While break height remains, the cell is marked unfinished and keeps its unprinted
			// text for the next page.
			if (row.RowBreakHeight > 0f && stringResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
			}
			// The row counts as finished only if every drawn cell finished.
			result.SetIsFinished(result.GetIsFinished() && row.Cells[i].FinishedDrawingCell);
			location.X += this.GetGrid().Columns[i].Width;
		}
		this.bounds.Y += this.newHeight > 0f ? this.newHeight : height;
		result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	private void DrawRowCells(ref LayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.bounds.Location;
		result.SetBounds(new RectangleF(location, SizeF.Empty));
		// Grows the height so that leftover text from an earlier break fits.
		height = this.ReCalculateHeight(row, height);
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			bool cellSpanned = i > this.cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!cellSpanned)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.GetGrid().Columns[i].Width, height);
			if (!this.IsDefaultFormat(this.GetGrid().Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = this.GetGrid().Columns[i].Format;
			}
			// A cell whose span passes the range end, while more cells follow, marks where the row
			// overflows into the next range.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.cellEndIndex && this.cellEndIndex < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = this.cellEndIndex;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].cdu(this.graphics, new RectangleF(location, size), cellSpanned);
			// Text that cdu reports as overflow (alyr) moves into the first cell of the next
			// range, with the same format and style.
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.cellEndIndex && stringResult != null && stringResult.alyr != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.alyr;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
			}
			location.X += this.GetGrid().Columns[i].Width;
		}
		this.bounds.Y += height;
		result.SetBounds(new RectangleF(result.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	private float ReCalculateHeight(PdfGridRow row, float height)
	{
		// Takes the tallest cei among cells in the range that still have leftover text, and never
		// returns less than the given height.
		float remainingHeight = 0f;
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				remainingHeight = Math.Max(remainingHeight, row.Cells[i].cei());
			}
		}
		return Math.Max(height, remainingHeight);
	}

	private bool CalculatePageBounds(PdfPageBase page, ref RectangleF bound, ref int startRowIndex)
	{
		bool cancel = false;
		// Without begin-page subscribers this returns false and leaves bound and startRowIndex
		// unchanged.
		if (this.gdp().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(bound, page, startRowIndex);
			this.gdp().bro(pdfGridBeginPageLayoutEventArgs);
			cancel = pdfGridBeginPageLayoutEventArgs.Cancel;
			bound = pdfGridBeginPageLayoutEventArgs.Bounds;
			startRowIndex = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
		}
		return cancel;
	}

	private PdfGridEndPageLayoutEventArgs EndPageLayout(PdfLayoutResult result)
	{
		// The event arguments are returned even when no event is raised, so callers can always
		// read Cancel.
		PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
		if (this.gdp().RaiseEndPageLayout)
		{
			this.gdp().bro(pdfGridEndPageLayoutEventArgs);
		}
		return pdfGridEndPageLayoutEventArgs;
	}

	private bool IsDefaultFormat(PdfStringFormat format)
	{
		// A format counts as default only if all fifteen compared properties equal those of a new
		// PdfStringFormat.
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

	private void DetermineColumnDrawRanges()
	{
		int startColumn = 0;
		int endColumn = 0;
		float cellWidths = 0f;
		float availableWidth = this.bounds.Width;
		for (int i = 0; i < this.GetGrid().Columns.Count; i++)
		{
			cellWidths += this.GetGrid().Columns[i].Width;
			// Example: widths 100, 100, 100 with 250 available pass 250 at column 2. The inner
			// loop keeps columns 0 and 1, giving [0,1], and the closing add gives [2,2].
			if (cellWidths > availableWidth)
			{
				float subWidths = 0f;
				for (int j = startColumn; j <= i; j++)
				{
					subWidths += this.GetGrid().Columns[j].Width;
					if (subWidths > availableWidth)
					{
						break;
					}
					endColumn = j;
				}
				this.ColumnRanges.Add(new int[] { startColumn, endColumn });
				startColumn = endColumn + 1;
				cellWidths = 0f;
			}
		}
		this.ColumnRanges.Add(new int[] { startColumn, this.GetGrid().Columns.Count - 1 });
	}

	public PdfNewPage CreateNewPage(PdfTextLayout layout)
	{
		PdfSection section = this.currentPage.Section;
		PdfNewPage pdfNewPage = null;
		// Reuses the next page of the section if one exists, otherwise gets one from akid, and
		// resets the canvas and bounds to that page.
		int num = section.akhy(this.currentPage);
		if (num == section.Count - 1)
		{
			pdfNewPage = section.akid();
		}
		else
		{
			pdfNewPage = section[num + 1];
		}
		this.graphics = pdfNewPage.Canvas;
		this.bounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
		// Non-empty paginate bounds set the position and height, while the width stays the page
		// client width.
		if (layout.PaginateBounds != RectangleF.Empty)
		{
			this.bounds.X = layout.PaginateBounds.X;
			this.bounds.Y = layout.PaginateBounds.Y;
			this.bounds.Height = layout.PaginateBounds.Size.Height;
		}
		return pdfNewPage;
	}

	private PdfGridLayoutFormat RequireGridLayoutFormat(PdfTextLayout layout)
	{
		// Other layout formats are wrapped in a PdfGridLayoutFormat; a null layout gives null.
		PdfGridLayoutFormat pdfGridLayoutFormat = layout as PdfGridLayoutFormat;
		if (layout != null && pdfGridLayoutFormat == null)
		{
			pdfGridLayoutFormat = new PdfGridLayoutFormat(layout);
		}
		return pdfGridLayoutFormat;
	}

	private PdfGridLayoutResult GetLayoutResult()
	{
		// Example: start Y 50 and cursor Y 400 give a result 350 high, as wide as the bounds.
		RectangleF layoutBounds = new RectangleF(this.startLocation, new SizeF(this.bounds.Width, this.bounds.Y - this.startLocation.Y));
		return new PdfGridLayoutResult(this.currentPage, layoutBounds);
	}

	/// <summary>
	/// Carries a row's finished flag and drawn bounds between DrawRow and the cell-drawing methods.
	/// </summary>
	internal class LayoutState
	{
		private bool isFinished;
		private RectangleF bounds;

		public bool GetIsFinished()
		{
			return this.isFinished;
		}

		public void SetIsFinished(bool value)
		{
			this.isFinished = value;
		}

		public RectangleF GetBounds()
		{
			return this.bounds;
		}

		public void SetBounds(RectangleF value)
		{
			this.bounds = value;
		}

		public LayoutState()
		{
			this.bounds = default(RectangleF);
		}
	}
}
