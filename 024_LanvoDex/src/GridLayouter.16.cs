/*
 * Lays a PdfGrid out onto a canvas or across the pages of a section. When horizontal overflow is
 * allowed, the columns are first split into ranges that each fit the width. For each range it
 * draws the header rows and then the data rows, advancing a vertical cursor (currentBounds.Y) and
 * moving to the next page when a row does not fit. The fields currentPage, currentGraphics,
 * currentBounds and currentPageBounds are shared state that Layout must set before LayoutOnPage,
 * DrawRow and GetNextPage read or replace them. With NextPage overflow, the finished pages are
 * reordered at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class GridLayouter : LayoutElementBase
{
	private PdfCanvas currentGraphics;
	private PdfPageBase currentPage;
	private SizeF currentPageBounds;
	private RectangleF currentBounds;
	/// <summary>
	/// Each entry is an inclusive pair {first column, last column}; Layout appends to this list and
	/// never clears it.
	/// </summary>
	private List<int[]> columnRanges;
	/// <summary>
	/// First and last column index of the range currently being drawn, copied from columnRanges for
	/// each pass.
	/// </summary>
	private int cellStartIndex;
	private int cellEndIndex;
	/// <summary>
	/// Passed by reference to the begin-page event, so a handler can rewrite it.
	/// </summary>
	private int startRowIndex;
	/// <summary>
	/// Origin of the reported result bounds; GetLayoutResult measures height from its Y to the
	/// cursor.
	/// </summary>
	private PointF startLocation;
	/// <summary>
	/// Set only by DrawRowWithBreak: page height while continuing an already broken row, otherwise
	/// 0.
	/// </summary>
	private float childHeight;

	internal PdfGrid Grid
	{
		get
		{
			// Yields null when jje returns something that is not a PdfGrid.
			return this.jje() as PdfGrid;
		}
	}

	internal GridLayouter(PdfGrid grid) : base(grid)
	{
		this.columnRanges = new List<int[]>();
	}

	public void LayoutAt(PdfCanvas canvas, PointF location)
	{
		// A zero width makes Layout fall back to the canvas client width.
		RectangleF rect = new RectangleF(location, SizeF.Empty);
		this.LayoutInBounds(canvas, rect);
	}

	public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
	{
		// The canvas is required because Layout uses it whenever the parameters carry no page.
		if (canvas == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("，籨穦簪稬筮猰簲糶簺簺糺嗿圀垂垄垃垅垅", 11));
		}
		PdfLayoutParams @params = new PdfLayoutParams();
		@params.Bounds = bounds;
		// Must be stored before layout starts, since Layout reads currentGraphics when no page is
		// given.
		this.currentGraphics = canvas;
		this.jjh(@params);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("，簬納章簮簯笴簲筨笽簺簺即括桴垂垂所扂扊扑扌扞扼扤扱扨", 15));
		}
		this.GetFormat(param.Format);
		this.currentPage = param.Page;
		// With a page, the page's client size and canvas win; without one, the canvas stored by
		// LayoutInBounds is used.
		this.currentPageBounds = (this.currentPage != null) ? this.currentPage.GetClientSize() : this.currentGraphics.ClientSize;
		this.currentGraphics = (this.currentPage != null) ? this.currentPage.Canvas : this.currentGraphics;
		// Height always comes from the canvas client size. Width comes from the bounds unless it
		// is zero or less, e.g. width 0 on a 500-wide canvas gives 500.
		this.currentBounds = new RectangleF(param.Bounds.Location, this.currentGraphics.ClientSize);
		this.currentBounds.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : this.currentBounds.Width;
		this.startLocation = param.Bounds.Location;
		if (this.Grid.Style.AllowHorizontalOverflow)
		{
			this.Grid.ftw();
			this.DetermineColumnRanges();
		}
		else
		{
			this.Grid.ftq(this.currentBounds);
			// Without overflow there is one range over all columns, e.g. 5 columns give {0, 4}.
			this.columnRanges.Add(new int[] { 0, this.Grid.Columns.Count - 1 });
		}
		return this.LayoutOnPage(param);
	}

	private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
	{
		PdfGridLayoutFormat format = this.GetFormat(param.Format);
		PdfGridLayoutResult result = null;
		Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in this.columnRanges)
		{
			this.cellStartIndex = range[0];
			this.cellEndIndex = range[1];
			// A handler that cancels stops the whole layout, and the result is the current page
			// and bounds.
			if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
			{
				result = new PdfGridLayoutResult(this.currentPage, this.currentBounds);
				break;
			}
			foreach (PdfGridRow header in this.Grid.Headers)
			{
				this.DrawRow(header);
			}
			int index = 0;
			int rowCount = this.Grid.Rows.Count;
			foreach (PdfGridRow row in this.Grid.Rows)
			{
				index++;
				float startY = this.currentBounds.Y;
				// A page keeps the first column range drawn on it; ReArrangePages later uses these
				// keys.
				if (this.currentPage != null && !layoutedPages.ContainsKey(this.currentPage))
				{
					layoutedPages.Add(this.currentPage, range);
				}
				RowLayoutState rowResult = this.DrawRow(row);
				// True when DrawRow did not move the cursor, i.e. nothing of the row was placed on
				// this page.
				bool notDrawn = startY == this.currentBounds.Y;
				// Paging only happens when a page was supplied; on a bare canvas an unfinished row
				// is left as is.
				while (!rowResult.IsFinished && param.Page != null)
				{
					PdfGridLayoutResult pageResult = this.GetLayoutResult();
					if (param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF bounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						bounds.X += param.Bounds.X;
						// c advances by ColumnSpan - 1 extra, so a cell spanning 3 columns at c =
						// 0 makes the next cell c = 3.
						for (int c = 0; c < row.Cells.Count; c++)
						{
							PdfGridCell cell = row.Cells[c];
							float cellWidth = Math.Max(cell.Width, row.Grid.Columns[c].Width);
							cell.fut(ref this.currentGraphics, new RectangleF(bounds.Location, new SizeF(cellWidth, bounds.Height)));
							bounds.X += cellWidth;
							c += cell.ColumnSpan - 1;
						}
					}
					PdfGridEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(pageResult);
					// A row that drew nothing is not continued here; the block after the loop
					// moves it whole to a new page.
					if (endArgs.Cancel || notDrawn)
					{
						break;
					}
					if (this.Grid.AllowCrossPages)
					{
						this.currentPage = this.GetNextPage(format);
						rowResult = this.DrawRow(row);
					}
					else
					{
						// Without cross-page rows, a new page is taken only if more rows follow;
						// the unfinished part is not redrawn.
						if (index < rowCount)
						{
							this.currentPage = this.GetNextPage(format);
						}
						break;
					}
				}
				// Moves a row that did not fit at all to a new page. The begin-page event runs
				// again, the result origin restarts at the new top, the old X offset is added
				// back, and headers repeat when RepeatHeader is set. The row is then drawn once
				// more without checking the result.
				if (!rowResult.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && notDrawn)
				{
					this.startLocation.X = this.currentBounds.X;
					this.currentPage = this.GetNextPage(format);
					this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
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
				// A nested grid may have ended on a later page, so layout continues from that page
				// and below its bottom.
				if (row.NestedGridLayoutResult != null)
				{
					this.currentPage = row.NestedGridLayoutResult.Page;
					this.currentGraphics = this.currentPage.Canvas;
					this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
					this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != this.currentPage)
					{
						PdfSection section = this.currentPage.Section;
						int startIndex = section.cxq(param.Page) + 1;
						int endIndex = section.cxq(this.currentPage);
						// Each page after param.Page up to the nested grid's last page gets the
						// row's cells passed to fut. On the last page the height is the nested
						// grid's bottom, and on the pages before it the current bounds height.
						for (int pageIndex = startIndex; pageIndex < endIndex + 1; pageIndex++)
						{
							PdfCanvas canvas = section[pageIndex].Canvas;
							PointF location = format.PaginateBounds.Location;
							float height = (pageIndex == endIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int c = 0; c < row.Cells.Count; c++)
							{
								PdfGridCell cell = row.Cells[c];
								float cellWidth = Math.Max(cell.Width, row.Grid.Columns[c].Width);
								cell.fut(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));
								location.X += cellWidth;
								c += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Every range except the last is followed by a new page, so each column range starts
			// on a fresh page.
			if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				this.currentPage = this.GetNextPage(format);
			}
		}
		result = this.GetLayoutResult();
		if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			this.ReArrangePages(layoutedPages);
		}
		// The end-page event fires once more with the overall result, after any reordering.
		this.RaiseEndPageLayout(result);
		return result;
	}

	/// <summary>
	/// Detaches every recorded page from its section and the document, then adds the pages back in
	/// strided order. With step = max(1, pages / ranges), 6 pages and 2 ranges give step 3: i = 0
	/// adds 0 and 3, i = 1 adds 1 and 4, i = 2 adds 2 and 5, and later passes skip pages already
	/// added. Only PdfNewPage instances are re-added.
	/// </summary>
	private void ReArrangePages(Dictionary<PdfPageBase, int[]> layoutedPages)
	{
		PdfDocumentBase document = this.currentPage.Document;
		List<PdfPageBase> pages = new List<PdfPageBase>();
		foreach (PdfPageBase page in layoutedPages.Keys)
		{
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}
		for (int i = 0; i < layoutedPages.Count; i++)
		{
			int step = Math.Max(1, layoutedPages.Count / this.columnRanges.Count);
			for (int j = i; j < layoutedPages.Count; j += step)
			{
				PdfPageBase page = pages[j];
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.Add(page as PdfNewPage);
				}
			}
		}
	}

	private RowLayoutState DrawRow(PdfGridRow row)
	{
		RowLayoutState result = new RowLayoutState();
		float rowSpanHeight = 0f;
		// Row-span handling: the rows covered by the tallest span are summed. If that total
		// exceeds the remaining bounds height, each spanning cell is split where it would cross
		// the page bottom.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = this.Grid.Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				rowSpanHeight += this.Grid.Rows[i].Height;
			}
			if (rowSpanHeight > this.currentBounds.Height)
			{
				rowSpanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + span; i++)
					{
						rowSpanHeight += this.Grid.Rows[i].Height;
						// Example: a span of 4 starting at row 10 where row 12 would cross the
						// bottom gives newSpan 2. Row 10 keeps 2 rows and the cell in row 12 takes
						// the other 2. Any cell in the start row with the same span is split the
						// same way.
						if (this.currentBounds.Y + rowSpanHeight > this.currentPageBounds.Height)
						{
							rowSpanHeight -= this.Grid.Rows[i].Height;
							for (int j = 0; j < this.Grid.Rows[rowIndex].Cells.Count; j++)
							{
								if (this.Grid.Rows[rowIndex].Cells[j].RowSpan == span)
								{
									int newSpan = i - rowIndex;
									// A span of 0 is not allowed, so a cell whose first row
									// already crosses the bottom keeps span 1.
									this.Grid.Rows[rowIndex].Cells[j].RowSpan = (newSpan == 0) ? 1 : newSpan;
									// The continuation cell copies value, format, style and column
									// span, and becomes a merge start so it draws on its own.
									this.Grid.Rows[i].Cells[j].RowSpan = span - newSpan;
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
					rowSpanHeight = 0f;
				}
			}
		}
		// A positive RowBreakHeight means this call draws the leftover part of a row broken on an
		// earlier page.
		float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page is drawn with a break when cross-page rows are allowed.
		// Otherwise it is drawn clipped and still reported unfinished. A row that only misses the
		// remaining space is not drawn and is reported unfinished.
		if (height > this.currentPageBounds.Height)
		{
			if (this.Grid.AllowCrossPages)
			{
				result.IsFinished = true;
				this.DrawRowWithBreak(ref result, row, height);
			}
			else
			{
				result.IsFinished = false;
				this.DrawRowWithoutBreak(ref result, row, height);
			}
		}
		else if (this.currentBounds.Y + height > this.currentPageBounds.Height || this.currentBounds.Y + rowSpanHeight > this.currentPageBounds.Height)
		{
			result.IsFinished = false;
		}
		else
		{
			result.IsFinished = true;
			this.DrawRowWithoutBreak(ref result, row, height);
		}
		return result;
	}

	private void DrawRowWithBreak(ref RowLayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.currentBounds.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		// Continuing a broken row fills the whole page height; a first break uses the row height
		// passed in.
		this.childHeight = (row.RowBreakHeight > 0f) ? this.currentPageBounds.Height : 0f;
		// Overflow left for the next page, e.g. cursor 100, height 900, page 800 gives 200.
		row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageBounds.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.fvi();
			if (cellHeight == height)
			{
				// A cell holding a nested grid clears the break height, leaving its paging to the
				// nested layout.
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageBounds.Height;
				}
			}
		}
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			// A span reaching past the range end is cancelled, e.g. i = 3, span 3, end 4: 6 > 5.
			// Its neighbours are then not marked as merge continuations.
			bool cancelSpan = row.Cells[i].ColumnSpan + i > this.cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!cancelSpan)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.Grid.Columns[i].Width, (this.childHeight > 0f) ? this.childHeight : this.currentPageBounds.Height);
			// A column format is applied only when the column has a non-default format and the
			// cell still has the default one.
			if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].fuu(this.currentGraphics, new RectangleF(location, size), cancelSpan);
			// Text that did not fit is kept on the cell so the next page can continue it; a null
			// remainder becomes an empty string.
			if (row.RowBreakHeight > 0f && stringResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = (stringResult.Remainder == null) ? string.Empty : stringResult.Remainder;
			}
			// Once any cell is unfinished, IsFinished stays false for the rest of the row.
			result.IsFinished = !result.IsFinished ? result.IsFinished : row.Cells[i].FinishedDrawingCell;
			location.X += this.Grid.Columns[i].Width;
		}
		this.currentBounds.Y += (this.childHeight > 0f) ? this.childHeight : height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

	private void DrawRowWithoutBreak(ref RowLayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.currentBounds.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		// The row is raised to the tallest cell that still has leftover text.
		height = this.GetMaxRemainingHeight(row, height);
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			bool cancelSpan = i > this.cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!cancelSpan)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.Grid.Columns[i].Width, height);
			if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
			}
			// Under horizontal overflow, a cell whose span runs past this range records the range
			// end. The value caz gives is then copied, with format and style, into the first cell
			// of the next range.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.cellEndIndex && this.cellEndIndex < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = this.cellEndIndex;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].fuu(this.currentGraphics, new RectangleF(location, size), cancelSpan);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.cellEndIndex && stringResult != null && stringResult.caz != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.caz;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
			}
			location.X += this.Grid.Columns[i].Width;
		}
		this.currentBounds.Y += height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

	/// <summary>
	/// Only cells in the current range with non-empty RemainingString count. For example, height 20
	/// and a cell whose fvi is 35 return 35, while no leftover text returns height unchanged.
	/// </summary>
	private float GetMaxRemainingHeight(PdfGridRow row, float height)
	{
		float maxHeight = 0f;
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				maxHeight = Math.Max(maxHeight, row.Cells[i].fvi());
			}
		}
		return Math.Max(height, maxHeight);
	}

	/// <summary>
	/// The event is raised only when jje().RaiseBeginPageLayout is set, and then returns false
	/// without a handler. The handler's bounds and start row are written back through the ref
	/// parameters.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;
		if (this.jje().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
			this.jje().biu(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRow = args.StartRowIndex;
		}
		return cancel;
	}

	private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
	{
		// The arguments are created even when the event is not raised, so callers can always read
		// Cancel.
		PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
		if (this.jje().RaiseEndPageLayout)
		{
			this.jje().biu(args);
		}
		return args;
	}

	/// <summary>
	/// A format counts as default only if all fifteen compared properties equal those of a newly
	/// constructed PdfStringFormat.
	/// </summary>
	private bool IsDefaultFormat(PdfStringFormat format)
	{
		PdfStringFormat defaultFormat = new PdfStringFormat();
		if (format.Alignment != defaultFormat.Alignment)
		{
			return false;
		}
		if (format.CharacterSpacing != defaultFormat.CharacterSpacing)
		{
			return false;
		}
		if (format.ClipPath != defaultFormat.ClipPath)
		{
			return false;
		}
		if (format.FirstLineIndent != defaultFormat.FirstLineIndent)
		{
			return false;
		}
		if (format.HorizontalScalingFactor != defaultFormat.HorizontalScalingFactor)
		{
			return false;
		}
		if (format.LineAlignment != defaultFormat.LineAlignment)
		{
			return false;
		}
		if (format.LineLimit != defaultFormat.LineLimit)
		{
			return false;
		}
		if (format.LineSpacing != defaultFormat.LineSpacing)
		{
			return false;
		}
		if (format.MeasureTrailingSpaces != defaultFormat.MeasureTrailingSpaces)
		{
			return false;
		}
		if (format.NoClip != defaultFormat.NoClip)
		{
			return false;
		}
		if (format.ParagraphIndent != defaultFormat.ParagraphIndent)
		{
			return false;
		}
		if (format.RightToLeft != defaultFormat.RightToLeft)
		{
			return false;
		}
		if (format.SubSuperScript != defaultFormat.SubSuperScript)
		{
			return false;
		}
		if (format.WordSpacing != defaultFormat.WordSpacing)
		{
			return false;
		}
		return format.WordWrap == defaultFormat.WordWrap;
	}

	/// <summary>
	/// Greedy split by width. With four 100-wide columns and 250 available, the total passes 250 at
	/// column 2, the inner scan keeps columns 0 and 1, giving {0, 1}, and the final add gives {2,
	/// 3}.
	/// </summary>
	private void DetermineColumnRanges()
	{
		int startColumn = 0;
		int endColumn = 0;
		float totalWidth = 0f;
		float availableWidth = this.currentBounds.Width;
		for (int i = 0; i < this.Grid.Columns.Count; i++)
		{
			totalWidth += this.Grid.Columns[i].Width;
			if (totalWidth > availableWidth)
			{
				float rangeWidth = 0f;
				for (int j = startColumn; j <= i; j++)
				{
					rangeWidth += this.Grid.Columns[j].Width;
					if (rangeWidth > availableWidth)
					{
						break;
					}
					endColumn = j;
				}
				this.columnRanges.Add(new int[] { startColumn, endColumn });
				startColumn = endColumn + 1;
				totalWidth = 0f;
			}
		}
		// The last range always runs to the final column, even when no split happened.
		this.columnRanges.Add(new int[] { startColumn, this.Grid.Columns.Count - 1 });
	}

	/// <summary>
	/// Returns the page after the current one in its section, adding a page when cxq gives the last
	/// position. The cursor resets to the new page's top-left with its client size. Non-empty
	/// paginate bounds override X, Y and height but not width.
	/// </summary>
	public PdfNewPage GetNextPage(PdfTextLayout format)
	{
		PdfSection section = this.currentPage.Section;
		PdfNewPage page = null;
		int index = section.cxq(this.currentPage);
		if (index == section.Count - 1)
		{
			page = section.Add();
		}
		else
		{
			page = section[index + 1];
		}
		this.currentPageBounds = (page != null) ? page.GetClientSize() : this.currentGraphics.ClientSize;
		this.currentGraphics = page.Canvas;
		this.currentBounds = new RectangleF(PointF.Empty, page.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			this.currentBounds.X = format.PaginateBounds.X;
			this.currentBounds.Y = format.PaginateBounds.Y;
			this.currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}

	private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
	{
		// A non-grid format is wrapped in a PdfGridLayoutFormat; a null format stays null.
		PdfGridLayoutFormat result = format as PdfGridLayoutFormat;
		if (format != null && result == null)
		{
			result = new PdfGridLayoutFormat(format);
		}
		return result;
	}

	private PdfGridLayoutResult GetLayoutResult()
	{
		// Example: start Y 50 and cursor 430 give a result 380 high, located on the current page.
		RectangleF bounds = new RectangleF(this.startLocation, new SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
		return new PdfGridLayoutResult(this.currentPage, bounds);
	}

	/// <summary>
	/// Outcome of drawing one row: IsFinished false means part of the row still needs another page.
	/// </summary>
	internal class RowLayoutState
	{
		private bool isFinished;
		private RectangleF bounds;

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

		public RowLayoutState()
		{
			this.bounds = default(RectangleF);
		}
	}
}
