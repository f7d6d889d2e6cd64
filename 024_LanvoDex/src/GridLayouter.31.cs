/*
 * Lays out a PdfGrid on one canvas or across the pages of a section, drawing header rows and then
 * body rows while a shared cursor (currentBounds.Y) moves down the page. The Layout entry points
 * store the canvas and bounds, and LayoutGrid then builds the column ranges: one range over all
 * columns, or several from SplitColumns when horizontal overflow is allowed. LayoutOnPage walks
 * each range and row through DrawRow, which draws the row, breaks it across pages, or reports that
 * it does not fit so a page can be taken from GetOrCreatePage. The page state fields are shared
 * and changed by all these methods, so LayoutGrid must set them before LayoutOnPage runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class GridLayouter : GridLayoutBase
{
	internal PdfGrid Grid
	{
		get
		{
			return this.GetElement() as PdfGrid;
		}
	}

	/// <summary>
	/// The range list starts empty; LayoutGrid appends the column ranges to it.
	/// </summary>
	internal GridLayouter(PdfGrid grid) : base(grid)
	{
		this.columnRanges = new List<int[]>();
	}

	/// <summary>
	/// The empty size gives a width of zero, so LayoutGrid uses the canvas client width instead.
	/// </summary>
	public void LayoutAt(PdfCanvas graphics, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.Layout(graphics, bounds);
	}

	public void Layout(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString(string.Empty, 18));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		// The canvas is stored before the base layout runs so LayoutGrid can fall back to it when
		// the parameters carry no page.
		this.currentCanvas = graphics;
		this.Layout(pdfLayoutParams);
	}

	protected override PdfLayoutResult LayoutGrid(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString(string.Empty, 15));
		}
		this.currentPage = param.Page;
		// The size comes from the page when one is given, otherwise from the stored canvas.
		this.currentPageSize = ((this.currentPage != null) ? this.currentPage.GetClientSize() : this.currentCanvas.ClientSize);
		this.currentCanvas = ((this.currentPage != null) ? this.currentPage.Canvas : this.currentCanvas);
		this.currentBounds = new RectangleF(param.Bounds.Location, this.currentCanvas.ClientSize);
		// The requested width is used only when it is positive; a width of 0 keeps the canvas
		// client width.
		this.currentBounds.Width = ((param.Bounds.Width <= 0f) ? this.currentBounds.Width : param.Bounds.Width);
		this.startLocation = param.Bounds.Location;
		// With overflow, columns are measured at their own widths and split into ranges that each
		// fit the bounds width; without it, they are measured to fit the bounds and one range
		// covers every column.
		if (this.Grid.Style.AllowHorizontalOverflow)
		{
			this.Grid.MeasureColumnsWidth();
			this.SplitColumns();
			return this.LayoutOnPage(param);
		}
		this.Grid.MeasureColumnsWidth(this.currentBounds);
		this.columnRanges.Add(new int[]
		{
			0,
			this.Grid.Columns.Count - 1
		});
		return this.LayoutOnPage(param);
	}

	private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
	{
		PdfGridLayoutFormat format = this.GetLayoutFormat(param.Format);
		PdfGridEndPageLayoutEventArgs endArgs = null;
		PdfGridLayoutResult result = null;
		// Records the column range under which each page was first drawn on; ReorderPages uses
		// this to restore page order.
		Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in this.columnRanges)
		{
			this.startColumnIndex = range[0];
			this.endColumnIndex = range[1];
			// A handler may move the bounds or change the start row through the refs; a cancel
			// ends layout with a result at the current bounds.
			if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
			{
				result = new PdfGridLayoutResult(this.currentPage, this.currentBounds);
				break;
			}
			foreach (PdfGridRow header in this.Grid.Headers)
			{
				this.DrawRow(header);
			}
			int rowIndex = 0;
			int rowCount = this.Grid.Rows.Count;
			foreach (PdfGridRow row in this.Grid.Rows)
			{
				rowIndex++;
				float startY = this.currentBounds.Y;
				if (this.currentPage != null && !layoutedPages.ContainsKey(this.currentPage))
				{
					layoutedPages.Add(this.currentPage, range);
				}
				RowLayoutState rowState = this.DrawRow(row);
				// True when DrawRow left the cursor where it was, meaning nothing of the row was
				// drawn because it did not fit.
				bool isSameY = startY == this.currentBounds.Y;
				// Repeats only while the row is unfinished and layout is going to pages.
				while (!rowState.IsFinished && param.Page != null)
				{
					PdfGridLayoutResult pageResult = this.GetLayoutResult();
					// For a child grid that has moved to a page other than the one it started on,
					// the row's cells are drawn again from the paginate location over the height
					// laid out so far.
					if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF bounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						bounds.X += param.Bounds.X;
						for (int i = 0; i < row.Cells.Count; i++)
						{
							PdfGridCell cell = row.Cells[i];
							float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
							cell.Draw(ref this.currentCanvas, new RectangleF(bounds.Location, new SizeF(width, bounds.Height)));
							bounds.X += width;
							// Skips the columns covered by a span; a cell with span 3 at index 0
							// makes the next index 3.
							i += cell.ColumnSpan - 1;
						}
					}
					endArgs = this.RaiseEndPageLayout(pageResult);
					// An undrawn row (isSameY) leaves this loop and is handled by the check below.
					if (endArgs.Cancel || isSameY)
					{
						break;
					}
					// Without cross-page rows, the next page is taken only when more rows follow,
					// and the row is not drawn again here.
					if (!this.Grid.AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							this.currentPage = this.GetOrCreatePage(format);
						}
						break;
					}
					this.currentPage = this.GetOrCreatePage(format);
					rowState = this.DrawRow(row);
				}
				// A row that drew nothing moves to the next page, unless layout is one page or the
				// begin event cancels, and is drawn there after any repeated headers.
				if (!rowState.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && isSameY)
				{
					if (!this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
					{
						// GetOrCreatePage resets X to the paginate or zero origin, so the old X is
						// added back to keep the columns in place; an old X of 50 with a paginate
						// X of 10 gives 60.
						this.startLocation.X = this.currentBounds.X;
						this.currentPage = this.GetOrCreatePage(format);
						this.startLocation.Y = this.currentBounds.Y;
						this.currentBounds.X += this.startLocation.X;
						if (this.Grid.RepeatHeader)
						{
							foreach (PdfGridRow header in this.Grid.Headers)
							{
								this.DrawRow(header);
							}
						}
						this.DrawRow(row);
					}
				}
				// When a nested grid ran onto later pages, the cursor continues from where that
				// grid ended.
				if (row.NestedGridLayoutResult != null)
				{
					this.currentPage = row.NestedGridLayoutResult.Page;
					this.currentCanvas = this.currentPage.Canvas;
					this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
					this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != this.currentPage)
					{
						PdfSection section = this.currentPage.Section;
						// Covers the pages after the starting page up to the nested grid's last
						// page; a start at index 2 and an end at index 4 redraws the row's cells
						// on pages 3 and 4.
						int firstPageIndex = section.IndexOf(param.Page) + 1;
						int lastPageIndex = section.IndexOf(this.currentPage);
						for (int pageIndex = firstPageIndex; pageIndex < lastPageIndex + 1; pageIndex++)
						{
							PdfCanvas canvas = section[pageIndex].Canvas;
							PointF location = format.PaginateBounds.Location;
							// Only the last page stops at the nested grid's bottom; earlier pages
							// use the full bounds height.
							float height = (pageIndex == lastPageIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int i = 0; i < row.Cells.Count; i++)
							{
								PdfGridCell cell = row.Cells[i];
								float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
								cell.Draw(ref canvas, new RectangleF(location, new SizeF(width, height)));
								location.X += width;
								i += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Each range except the last starts on a new page when layout goes to pages and is not
			// one page.
			if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				this.currentPage = this.GetOrCreatePage(format);
			}
		}
		result = this.GetLayoutResult();
		// With the NextPage overflow type, the pages are put back in the order of their column
		// ranges.
		if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			this.ReorderPages(layoutedPages);
		}
		this.RaiseEndPageLayout(result);
		return result;
	}

	/// <summary>
	/// Removes every laid-out page from the document and adds them back in strided order; only
	/// PdfNewPage instances are added back. With 4 pages and 2 ranges the step is 2, so i=0 adds
	/// pages 0 and 2, i=1 adds 1 and 3, and later passes skip pages already present.
	/// </summary>
	private void ReorderPages(Dictionary<PdfPageBase, int[]> layoutedPages)
	{
		PdfDocumentBase document = this.currentPage.Document;
		List<PdfPageBase> list = new List<PdfPageBase>();
		// The list follows the key enumeration order of the dictionary.
		foreach (PdfPageBase pdfPageBase in layoutedPages.Keys)
		{
			pdfPageBase.Section = null;
			list.Add(pdfPageBase);
			document.Pages.Remove(pdfPageBase);
		}
		for (int i = 0; i < layoutedPages.Count; i++)
		{
			int step = Math.Max(1, layoutedPages.Count / this.columnRanges.Count);
			for (int j = i; j < layoutedPages.Count; j += step)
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
	/// Returns finished with the row drawn, finished or not with the row split across a page
	/// boundary, or unfinished with nothing drawn and the cursor unchanged.
	/// </summary>
	private RowLayoutState DrawRow(PdfGridRow row)
	{
		RowLayoutState result = new RowLayoutState();
		float height = 0f;
		// Sums the heights of the rows covered by the largest row span. If the total is greater
		// than the bounds height, each cell's span is split where the page ends, and the row at
		// the break gets a merge-start copy of the cell.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = this.Grid.Rows.IndexOf(row);
			foreach (PdfGridCell pdfGridCell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, pdfGridCell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				height += this.Grid.Rows[i].Height;
			}
			if (height > this.currentBounds.Height)
			{
				height = 0f;
				foreach (PdfGridCell pdfGridCell2 in row.Cells)
				{
					maxSpan = pdfGridCell2.RowSpan;
					for (int i = rowIndex; i < rowIndex + maxSpan; i++)
					{
						height += this.Grid.Rows[i].Height;
						if (this.currentBounds.Y + height > this.currentPageSize.Height)
						{
							height -= this.Grid.Rows[i].Height;
							for (int j = 0; j < this.Grid.Rows[rowIndex].Cells.Count; j++)
							{
								if (this.Grid.Rows[rowIndex].Cells[j].RowSpan == maxSpan)
								{
									// A span of 4 starting at row 10 that crosses the page bottom
									// after rows 10 and 11 gives i=12 and span=2. Row 10 keeps 2
									// rows and row 12 takes the other 2.
									int span = i - rowIndex;
									// A break on the first row still leaves a RowSpan of at least
									// 1.
									this.Grid.Rows[rowIndex].Cells[j].RowSpan = (span == 0) ? 1 : span;
									this.Grid.Rows[i].Cells[j].RowSpan = maxSpan - span;
									this.Grid.Rows[i].Cells[j].StringFormat = this.Grid.Rows[rowIndex].Cells[j].StringFormat;
									this.Grid.Rows[i].Cells[j].Style = this.Grid.Rows[rowIndex].Cells[j].Style;
									this.Grid.Rows[i].Cells[j].ColumnSpan = this.Grid.Rows[rowIndex].Cells[j].ColumnSpan;
									this.Grid.Rows[i].Cells[j].Value = this.Grid.Rows[rowIndex].Cells[j].Value;
									this.Grid.Rows[i - 1].RowSpanExists = false;
									this.Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
									this.Grid.Rows[i].Cells[j].IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					// Resets the height so each cell's span is measured on its own.
					height = 0f;
				}
			}
		}
		// A positive RowBreakHeight is the rest of a row that was split earlier, and that rest is
		// drawn instead of the full height.
		float rowHeight = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than a page either has its cells drawn at full height and is marked
		// unfinished, or, when cross-page rows are allowed, is broken. It starts as finished so
		// that DrawRowWithBreak's AND of cell states works.
		if (rowHeight > this.currentPageSize.Height)
		{
			if (!this.Grid.AllowCrossPages)
			{
				result.IsFinished = false;
				this.DrawRowCells(ref result, row, rowHeight);
				return result;
			}
			result.IsFinished = true;
			this.DrawRowWithBreak(ref result, row, rowHeight);
			return result;
		}
		// If the row or its row-span block would pass the page bottom, nothing is drawn and the
		// cursor stays put.
		if (this.currentBounds.Y + rowHeight > this.currentPageSize.Height || this.currentBounds.Y + height > this.currentPageSize.Height)
		{
			result.IsFinished = false;
			return result;
		}
		result.IsFinished = true;
		this.DrawRowCells(ref result, row, rowHeight);
		return result;
	}

	private void DrawRowWithBreak(ref RowLayoutState result, PdfGridRow row, float height)
	{
		PointF point = this.currentBounds.Location;
		result.Bounds = new RectangleF(point, SizeF.Empty);
		// On a continuation (positive RowBreakHeight on entry) the full page height is used for
		// this part; otherwise 0 means the row height is used.
		this.rowBreakPageHeight = (row.RowBreakHeight > 0f) ? this.currentPageSize.Height : 0f;
		// Holds the overflow past the page bottom: Y 100, height 900 and page height 800 give 200.
		row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
		foreach (PdfGridCell pdfGridCell in row.Cells)
		{
			float cellHeight = pdfGridCell.GetMeasureHeight();
			// A cell whose measured height equals the row height ends the break when it holds a
			// nested grid.
			if (cellHeight == height)
			{
				if (pdfGridCell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
				}
			}
		}
		for (int columnIndex = this.startColumnIndex; columnIndex <= this.endColumnIndex; columnIndex++)
		{
			// A span that reaches past the end of the current range counts as spanned, and the
			// cells it covers are not marked as merge continuations. A range end of 4 with span 3
			// at column 3 gives 6 > 5.
			bool cellSpanned = row.Cells[columnIndex].ColumnSpan + columnIndex > this.endColumnIndex + 1 && row.Cells[columnIndex].ColumnSpan > 1;
			if (!cellSpanned)
			{
				for (int i = 1; i < row.Cells[columnIndex].ColumnSpan; i++)
				{
					row.Cells[columnIndex + i].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.Grid.Columns[columnIndex].Width, (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : this.currentPageSize.Height);
			// The column format is applied only when the cell's own format has all default values.
			if (!this.IsDefaultFormat(this.Grid.Columns[columnIndex].Format) && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat))
			{
				row.Cells[columnIndex].StringFormat = this.Grid.Columns[columnIndex].Format;
			}
			PdfStringLayoutResult stringResult = row.Cells[columnIndex].DrawCell(this.currentCanvas, new RectangleF(point, size), cellSpanned);
			// The undrawn text is kept so the next page continues the cell from there.
			if (row.RowBreakHeight > 0f && stringResult != null)
			{
				row.Cells[columnIndex].FinishedDrawingCell = false;
				row.Cells[columnIndex].RemainingString = (stringResult.Remainder == null) ? string.Empty : stringResult.Remainder;
			}
			// The row counts as finished only if every drawn cell finished.
			result.IsFinished = result.IsFinished && row.Cells[columnIndex].FinishedDrawingCell;
			point.X += this.Grid.Columns[columnIndex].Width;
		}
		this.currentBounds.Y += (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(point.X, point.Y));
	}

	/// <summary>
	/// Draws the current range's cells in one strip whose height grows to fit any text left over
	/// from a break, then moves the cursor down by that height.
	/// </summary>
	private void DrawRowCells(ref RowLayoutState result, PdfGridRow row, float height)
	{
		PointF point = this.currentBounds.Location;
		result.Bounds = new RectangleF(point, SizeF.Empty);
		height = this.GetRowHeight(row, height);
		for (int columnIndex = this.startColumnIndex; columnIndex <= this.endColumnIndex; columnIndex++)
		{
			bool cellSpanned = columnIndex > this.endColumnIndex + 1 && row.Cells[columnIndex].ColumnSpan > 1;
			if (!cellSpanned)
			{
				for (int i = 1; i < row.Cells[columnIndex].ColumnSpan; i++)
				{
					row.Cells[columnIndex + i].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.Grid.Columns[columnIndex].Width, height);
			if (!this.IsDefaultFormat(this.Grid.Columns[columnIndex].Format) && this.IsDefaultFormat(row.Cells[columnIndex].StringFormat))
			{
				row.Cells[columnIndex].StringFormat = this.Grid.Columns[columnIndex].Format;
			}
			// When a cell spans past the range end and more columns follow, its overflow text
			// moves into the first cell of the next range; a range end of 3 sends it to cell 4.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[columnIndex].ColumnSpan > this.endColumnIndex && this.endColumnIndex < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = this.endColumnIndex;
			}
			PdfStringLayoutResult stringResult = row.Cells[columnIndex].DrawCell(this.currentCanvas, new RectangleF(point, size), cellSpanned);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[columnIndex].ColumnSpan > this.endColumnIndex && stringResult != null && stringResult.OverflowText != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.OverflowText;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[columnIndex].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[columnIndex].Style;
			}
			point.X += this.Grid.Columns[columnIndex].Width;
		}
		this.currentBounds.Y += height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(point.X, point.Y));
	}

	/// <summary>
	/// Takes the larger of the given height and the measured height of any cell in the range that
	/// still has text left; a height of 20 and such a cell measuring 35 give 35.
	/// </summary>
	private float GetRowHeight(PdfGridRow row, float height)
	{
		float num = 0f;
		for (int columnIndex = this.startColumnIndex; columnIndex <= this.endColumnIndex; columnIndex++)
		{
			if (!string.IsNullOrEmpty(row.Cells[columnIndex].RemainingString))
			{
				num = Math.Max(num, row.Cells[columnIndex].GetMeasureHeight());
			}
		}
		return Math.Max(height, num);
	}

	/// <summary>
	/// The event is raised only when the element asks for it; any changes the handler makes to
	/// bounds and start row are written back through the refs.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (this.GetElement().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs e = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			this.GetElement().OnPageLayout(e);
			cancel = e.Cancel;
			bounds = e.Bounds;
			startRowIndex = e.StartRowIndex;
		}
		return cancel;
	}

	private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult layoutResult)
	{
		// The arguments are always created, so a caller can read Cancel even when no event was
		// raised.
		PdfGridEndPageLayoutEventArgs result = new PdfGridEndPageLayoutEventArgs(layoutResult);
		if (this.GetElement().RaiseEndPageLayout)
		{
			this.GetElement().OnPageLayout(result);
		}
		return result;
	}

	/// <summary>
	/// Compares the listed properties with those of a new PdfStringFormat; the format passed in
	/// must not be null.
	/// </summary>
	private bool IsDefaultFormat(PdfStringFormat format)
	{
		PdfStringFormat pdfStringFormat = new PdfStringFormat();
		return format.Alignment == pdfStringFormat.Alignment && format.LineAlignment == pdfStringFormat.LineAlignment && format.RightToLeft == pdfStringFormat.RightToLeft && format.NoClip == pdfStringFormat.NoClip && format.LineLimit == pdfStringFormat.LineLimit && format.ParagraphIndent == pdfStringFormat.ParagraphIndent && format.FirstLineIndent == pdfStringFormat.FirstLineIndent && format.CharacterSpacing == pdfStringFormat.CharacterSpacing && format.WordSpacing == pdfStringFormat.WordSpacing && format.LineSpacing == pdfStringFormat.LineSpacing && format.SubSuperScript == pdfStringFormat.SubSuperScript && format.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor && format.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces && format.ClipPath == pdfStringFormat.ClipPath && format.WordWrap == pdfStringFormat.WordWrap;
	}

	/// <summary>
	/// Groups columns greedily into ranges that fit the bounds width. With a width of 100 and
	/// columns 40, 40, 40, the total passes 100 at column 2, so [0,1] is added; the final add gives
	/// [2,2].
	/// </summary>
	private void SplitColumns()
	{
		int startIndex = 0;
		int endIndex = 0;
		float totalWidth = 0f;
		float width = this.currentBounds.Width;
		for (int i = 0; i < this.Grid.Columns.Count; i++)
		{
			totalWidth += this.Grid.Columns[i].Width;
			if (totalWidth > width)
			{
				float groupWidth = 0f;
				for (int j = startIndex; j <= i; j++)
				{
					groupWidth += this.Grid.Columns[j].Width;
					if (groupWidth > width)
					{
						break;
					}
					endIndex = j;
				}
				this.columnRanges.Add(new int[]
				{
					startIndex,
					endIndex
				});
				startIndex = endIndex + 1;
				totalWidth = 0f;
			}
		}
		this.columnRanges.Add(new int[]
		{
			startIndex,
			this.Grid.Columns.Count - 1
		});
	}

	/// <summary>
	/// Returns the page after the current one in its section, adding a page when the current one is
	/// last. Canvas, size and bounds are then reset to that page. Non-empty paginate bounds replace
	/// the location and height but keep the client width. The current page must not be null.
	/// </summary>
	public PdfNewPage GetOrCreatePage(PdfTextLayout format)
	{
		PdfSection section = this.currentPage.Section;
		PdfNewPage pdfNewPage = null;
		int num = section.IndexOf(this.currentPage);
		if (num != section.Count - 1)
		{
			pdfNewPage = section[num + 1];
		}
		else
		{
			pdfNewPage = section.Add();
		}
		this.currentPageSize = (pdfNewPage != null) ? pdfNewPage.GetClientSize() : this.currentCanvas.ClientSize;
		this.currentCanvas = pdfNewPage.Canvas;
		this.currentBounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			this.currentBounds.X = format.PaginateBounds.X;
			this.currentBounds.Y = format.PaginateBounds.Y;
			this.currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return pdfNewPage;
	}

	/// <summary>
	/// A non-grid format is wrapped in a grid format; null stays null.
	/// </summary>
	private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout format)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
		if (pdfGridLayoutFormat == null && format != null)
		{
			pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
		}
		return pdfGridLayoutFormat;
	}

	private PdfGridLayoutResult GetLayoutResult()
	{
		// The height is the distance from the start location down to the cursor on the current
		// page.
		RectangleF bounds = new RectangleF(this.startLocation, new SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
		return new PdfGridLayoutResult(this.currentPage, bounds);
	}

	/// <summary>
	/// Passes back from DrawRow whether a row was fully drawn and the bounds it covered.
	/// </summary>
	internal class RowLayoutState
	{
		public bool IsFinished
		{
			get
			{
				return this.isFinished;
			}
			set
			{
				this.isFinished = value;
			}
		}

		public RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
			set
			{
				this.bounds = value;
			}
		}

		private bool isFinished;

		private RectangleF bounds;
	}
}
