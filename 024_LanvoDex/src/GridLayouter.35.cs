/*
 * Lays out a PdfGrid on a single canvas or across the pages of a section, row by row. Layout picks
 * the target canvas and bounds, measures column widths and splits the columns into one or more
 * index ranges. LayoutGrid then walks each range, draws headers and rows through DrawRow, and
 * moves on through GetNextPage when a row does not fit. The fields hold the running state all
 * these methods share: current page, canvas, bounds (whose Y is the next free row position), the
 * column range being drawn and where the grid started. Begin and end page events let the grid's
 * handlers change bounds or the start row, or cancel the layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class GridLayouter : ElementLayouter {

    /// <summary>
    /// Canvas being drawn on; GetNextPage and a nested grid's result both replace it.
    /// </summary>
    private PdfCanvas currentCanvas;
    private PdfPageBase currentPage;
    /// <summary>
    /// Height limit DrawRow uses to decide whether a row fits; set once in Layout and not refreshed
    /// by GetNextPage.
    /// </summary>
    private SizeF currentClientSize;
    /// <summary>
    /// Y advances as each row is drawn; GetLayoutResult measures the laid-out height as this Y
    /// minus startLocation.Y.
    /// </summary>
    private RectangleF currentBounds;
    /// <summary>
    /// Inclusive [first, last] column index pairs; each pair is laid out as its own pass over all
    /// rows.
    /// </summary>
    private List<int[]> columnRanges;
    /// <summary>
    /// Inclusive column bounds of the range currently being drawn, read by every row-drawing
    /// method.
    /// </summary>
    private int cellStartIndex;
    private int cellEndIndex;
    /// <summary>
    /// Passed by ref to begin-page handlers, which may change it; it is not otherwise read in this
    /// class.
    /// </summary>
    private int startRowIndex;
    private PointF startLocation;
    /// <summary>
    /// Non-zero only while a broken row continues from a previous page; the full client height is
    /// then used for its cells.
    /// </summary>
    private float rowBreakPageHeight;

    #region Property

    internal PdfGrid Grid
    {
        get
        {
            return this.Element as PdfGrid;
        }
    }
	#endregion

    internal GridLayouter(PdfGrid grid) : base(grid)
	{
		this.columnRanges = new List<int[]>();
	}

    /// <summary>
    /// An empty size gives width zero, so Layout falls back to the canvas client width.
    /// </summary>
    public void Draw(PdfCanvas canvas, PointF location)
	{
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.Draw(canvas, bounds);
	}

    public void Draw(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("canvas");
		}
		// No Page is set, so drawing stays on the given canvas and LayoutGrid never paginates: its
		// retry loop stops when the params carry no page.
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = bounds;
		// Stored before LayoutElement because Layout falls back to this canvas when the params
		// have no page.
		this.currentCanvas = canvas;
		this.LayoutElement(layoutParams);
	}

    protected override PdfLayoutResult Layout(PdfLayoutParams layoutParams)
	{
		if (layoutParams == null)
		{
			throw new ArgumentNullException("layoutParams");
		}
		this.GetGridLayoutFormat(layoutParams.Format);
		this.currentPage = layoutParams.Page;
		// The size limit comes from the page when one is given, otherwise from the canvas.
		this.currentClientSize = ((this.currentPage == null) ? this.currentCanvas.ClientSize : this.currentPage.GetClientSize());
		this.currentCanvas = ((this.currentPage == null) ? this.currentCanvas : this.currentPage.Canvas);
		// Location comes from the params and size from the canvas; a positive params width
		// overrides the width, so a width of 0 keeps the canvas width.
		this.currentBounds = new RectangleF(layoutParams.Bounds.Location, this.currentCanvas.ClientSize);
		this.currentBounds.Width = ((layoutParams.Bounds.Width > 0f) ? layoutParams.Bounds.Width : this.currentBounds.Width);
		this.startLocation = layoutParams.Bounds.Location;
		// With horizontal overflow the natural widths are split into ranges that fit the bounds
		// width; otherwise widths are fitted to the bounds and one range covers every column, e.g.
		// 5 columns give [0,4].
		if (this.Grid.Style.AllowHorizontalOverflow)
		{
			this.Grid.MeasureNaturalColumnsWidth();
			this.SplitColumnRanges();
		}
		else
		{
			this.Grid.MeasureColumnsWidth(this.currentBounds);
			this.columnRanges.Add(new int[]
			{
				0,
				this.Grid.Columns.Count - 1
			});
		}
        return this.LayoutGrid(layoutParams);
    }

    private PdfGridLayoutResult LayoutGrid(PdfLayoutParams layoutParams)
	{
		PdfGridLayoutFormat format = this.GetGridLayoutFormat(layoutParams.Format);
		// Records the column range drawn on each page the rows first reach; ReArrangePages uses it
		// to reorder those pages.
		Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in this.columnRanges)
		{
			this.cellStartIndex = range[0];
			this.cellEndIndex = range[1];
			// A handler cancelling here stops all remaining ranges; it may also move the bounds or
			// the start row.
			if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
			{
				break;
			}
			// Headers are drawn once at the top of each column range.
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
				// True when DrawRow left Y unchanged, as when a row that does not fit is reported
				// unfinished without being drawn.
				bool rowSkipped = startY == this.currentBounds.Y;
				// Each pass ends the current page through the event, moves to the next page and
				// redraws the row until it finishes.
				while (!rowState.Finished)
				{
					if (layoutParams.Page == null)
					{
						break;
					}
					PdfGridLayoutResult pageResult = this.GetLayoutResult();
					// For a child grid that has moved past its starting page, the row's cells are
					// drawn at the paginate location using the height laid out so far. Each cell
					// gets the larger of its own and its column's width, and a spanning cell skips
					// the cells it covers, e.g. a span of 3 at index 0 makes the next index 3.
					if (layoutParams.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += layoutParams.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							PdfGridCell cell = row.Cells[cellIndex];
							float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.DrawCell(ref this.currentCanvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
							cellBounds.X += cellWidth;
							cellIndex += cell.ColumnSpan - 1;
						}
					}
					PdfGridEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(pageResult);
					// A cancelled end event stops the retries, and so does a row that was never
					// drawn, which the block below handles.
					if (endArgs.Cancel || rowSkipped)
					{
						break;
					}
					// Without cross-page rows, a new page is fetched only when rows remain after
					// this one, and the row is not redrawn here.
					if (!this.Grid.AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							this.currentPage = this.GetNextPage(format);
						}
						break;
					}
					this.currentPage = this.GetNextPage(format);
					rowState = this.DrawRow(row);
				}
				// An undrawn row gets one more try on the next page, after repeated headers when
				// RepeatHeader is set, unless a begin-page handler cancels; OnePage layout never
				// does this.
				if (!rowState.Finished && layoutParams.Page != null && format.Layout != PdfLayoutType.OnePage && rowSkipped)
				{
					if (!this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
					{
						// Order matters: X is saved before GetNextPage replaces the bounds, then
						// the new page's Y becomes the result start and the saved X is added to
						// the new bounds.
						this.startLocation.X = this.currentBounds.X;
						this.currentPage = this.GetNextPage(format);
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
				// After a row holding a nested grid, layout resumes at the page, canvas and bottom
				// edge where that grid ended.
				if (row.NestedGridLayoutResult != null)
				{
					this.currentPage = row.NestedGridLayoutResult.Page;
					this.currentCanvas = this.currentPage.Canvas;
					this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
					this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					// If the nested grid ended on a later page, this row's cells are drawn again
					// on each page after the starting one up to the last. The height is the grid's
					// bottom on the last page and the full bounds height on the others.
					if (layoutParams.Page != this.currentPage)
					{
						PdfSection section = this.currentPage.Section;
						int firstIndex = section.IndexOf(layoutParams.Page) + 1;
						int lastIndex = section.IndexOf(this.currentPage);
						for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
						{
							PdfCanvas pageCanvas = section[pageIndex].Canvas;
							PointF cellLocation = format.PaginateBounds.Location;
							float cellHeight = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								cellLocation.X += layoutParams.Bounds.X;
							}
							for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
								PdfGridCell cell = row.Cells[cellIndex];
								float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.DrawCell(ref pageCanvas, new RectangleF(cellLocation, new SizeF(cellWidth, cellHeight)));
								cellLocation.X += cellWidth;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Each column range except the last starts on a fresh page, but only when paginating
			// and not in OnePage layout.
			if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && layoutParams.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				this.currentPage = this.GetNextPage(format);
			}
		}
		PdfGridLayoutResult result = this.GetLayoutResult();
		if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			this.ReArrangePages(layoutedPages);
		}
		this.RaiseEndPageLayout(result);
        return result;
	}

    /// <summary>
    /// Removes every laid-out page from its section and the document, then re-adds them stepping
    /// through the list. Example: 6 pages, 2 ranges give step 3; i=0 adds pages 0 and 3, i=1 adds 1
    /// and 4, i=2 adds 2 and 5, and later passes find every page already present. The step is at
    /// least 1, and only PdfNewPage instances are re-added.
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

    /// <summary>
    /// Decides whether a row fits below the current Y and draws it if so; Finished tells LayoutGrid
    /// whether the row must be retried on another page.
    /// </summary>
    private RowLayoutState DrawRow(PdfGridRow row)
	{
		RowLayoutState result = new RowLayoutState();
		float rowSpanHeight = 0f;
		// Sums the heights of the rows covered by the row's largest RowSpan, e.g. RowSpan 3 at row
		// 4 adds rows 4, 5 and 6.
		if (row.RowSpanExists)
		{
			int maxRowSpan = 0;
			int rowIndex = this.Grid.Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxRowSpan = Math.Max(maxRowSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxRowSpan; i++)
			{
				rowSpanHeight += this.Grid.Rows[i].Height;
			}
			// A span taller than the bounds is split where it crosses the client height. Example:
			// RowSpan 4 at row 10, rows 10 and 11 fit and row 12 overflows, so fittingRows is 2.
			// The first cell keeps RowSpan 2, and the cell in row 12 takes RowSpan 2 with the
			// value, style and format, becoming a merge start.
			if (rowSpanHeight > this.currentBounds.Height)
			{
				rowSpanHeight = 0f;
				foreach (PdfGridCell spanCell in row.Cells)
				{
					int rowSpan = spanCell.RowSpan;
					for (int i = rowIndex; i < rowIndex + rowSpan; i++)
					{
						rowSpanHeight += this.Grid.Rows[i].Height;
						if (this.currentBounds.Y + rowSpanHeight > this.currentClientSize.Height)
						{
							for (int j = 0; j < this.Grid.Rows[rowIndex].Cells.Count; j++)
							{
								if (this.Grid.Rows[rowIndex].Cells[j].RowSpan == rowSpan)
								{
									int fittingRows = i - rowIndex;
									PdfGridCell firstCell = this.Grid.Rows[rowIndex].Cells[j];
									firstCell.RowSpan = (fittingRows == 0) ? 1 : fittingRows;
									PdfGridCell nextCell = this.Grid.Rows[i].Cells[j];
									nextCell.RowSpan = rowSpan - fittingRows;
									nextCell.StringFormat = firstCell.StringFormat;
									nextCell.Style = firstCell.Style;
									nextCell.ColumnSpan = firstCell.ColumnSpan;
									nextCell.Value = firstCell.Value;
									this.Grid.Rows[i - 1].RowSpanExists = false;
									nextCell.IsRowMergeContinue = false;
									nextCell.IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					rowSpanHeight = 0f;
				}
			}
		}
		// A positive RowBreakHeight is the leftover of a row broken on an earlier page and
		// replaces the full height.
		float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than the page is broken across pages when allowed; otherwise it is drawn at
		// full height but still reported unfinished.
		if (height > this.currentClientSize.Height)
		{
			if (this.Grid.AllowCrossPages)
			{
				result.Finished = true;
				this.DrawRowWithBreak(ref result, row, height);
			}
			else
			{
				result.Finished = false;
				this.DrawRow(ref result, row, height);
			}
		}
		else if (this.currentBounds.Y + height > this.currentClientSize.Height || this.currentBounds.Y + rowSpanHeight > this.currentClientSize.Height)
		{
			result.Finished = false;
		}
		else
		{
			result.Finished = true;
			this.DrawRow(ref result, row, height);
		}
		return result;
	}

    /// <summary>
    /// Draws the part of a tall row that fits on this page and records in RowBreakHeight how much
    /// is left for the next.
    /// </summary>
    private void DrawRowWithBreak(ref RowLayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.currentBounds.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		this.rowBreakPageHeight = (row.RowBreakHeight > 0f) ? this.currentClientSize.Height : 0f;
		// Leftover height past the page bottom, e.g. Y=100, height 900, client 792 leaves 208.
		row.RowBreakHeight = this.currentBounds.Y + height - this.currentClientSize.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.MeasureHeight();
			// A cell exactly as tall as the row that holds a nested grid clears the leftover, so
			// no remainder is carried for this row.
			if (cellHeight == height)
			{
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = this.currentBounds.Y + height - this.currentClientSize.Height;
				}
			}
		}
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			// A span is cancelled when it would run past the range's last column, e.g. a cell at 4
			// spanning 3 in a range ending at 5, since 7 > 6.
			bool cancelSpans = row.Cells[i].ColumnSpan + i > this.cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!cancelSpans)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(this.Grid.Columns[i].Width, (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : this.currentClientSize.Height);
			// The column's format is applied only when the column has a non-default one and the
			// cell still has the default.
			if (!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].Draw(this.currentCanvas, new RectangleF(location, size), cancelSpans);
			// While height is left over, a drawn cell is marked unfinished and its undrawn text
			// kept (empty when none) for the next page; this also clears Finished below.
			if (row.RowBreakHeight > 0f && stringResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = (stringResult.Remainder == null) ? string.Empty : stringResult.Remainder;
			}
			result.Finished = result.Finished && row.Cells[i].FinishedDrawingCell;
			location.X += this.Grid.Columns[i].Width;
		}
		// A continuation advances Y by a full page, a first part by the row height.
		this.currentBounds.Y += (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

    /// <summary>
    /// Draws each cell of the current range at the row height, grown to fit any carried-over text.
    /// </summary>
    private void DrawRow(ref RowLayoutState result, PdfGridRow row, float height)
	{
		PointF location = this.currentBounds.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		height = this.GetRowHeight(row, height);
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			bool cancelSpans = i > this.cellEndIndex + 1 && row.Cells[i].ColumnSpan > 1;
			if (!cancelSpans)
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
			// Under horizontal overflow, a cell spanning past the range's last column while
			// columns remain beyond it records that column as the overflow point.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.cellEndIndex && this.cellEndIndex < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = this.cellEndIndex;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].Draw(this.currentCanvas, new RectangleF(location, size), cancelSpans);
			// Text left over from such a cell moves into the cell just after the overflow column,
			// with its format and style, so the next range draws it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.cellEndIndex && stringResult != null && stringResult.Remainder != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.Remainder;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
			}
			location.X += this.Grid.Columns[i].Width;
		}
		this.currentBounds.Y += height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

    /// <summary>
    /// Returns the tallest measured cell in the range that still has carried-over text, but never
    /// less than the given height: given 20 and a cell measuring 35, it returns 35.
    /// </summary>
    private float GetRowHeight(PdfGridRow row, float height)
	{
		float result = 0f;
		for (int i = this.cellStartIndex; i <= this.cellEndIndex; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				result = Math.Max(result, row.Cells[i].MeasureHeight());
			}
		}
		return Math.Max(height, result);
	}

    /// <summary>
    /// When begin events are off, it returns false and leaves bounds and start row as given;
    /// otherwise the handler's values are copied back.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;
		if (this.Element.RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
			this.Element.OnBeginPageLayout(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRow = args.StartRowIndex;
		}
		return cancel;
	}

    private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
	{
		// The args are returned even when the event is not raised, so callers can always read
		// Cancel.
		PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
		if (this.Element.RaiseEndPageLayout)
		{
			this.Element.OnEndPageLayout(args);
		}
		return args;
	}

    /// <summary>
    /// True only when all fifteen listed properties equal those of a newly constructed
    /// PdfStringFormat.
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
    /// Greedily groups columns into ranges no wider than the bounds. Widths 100, 100, 100 with 250
    /// available: at column 2 the total 300 exceeds 250, the inner loop keeps columns 0 and 1,
    /// giving [0,1], and the final add gives [2,2].
    /// </summary>
    private void SplitColumnRanges()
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
				this.columnRanges.Add(new int[]
				{
					startColumn,
					endColumn
				});
				startColumn = endColumn + 1;
				totalWidth = 0f;
			}
		}
		this.columnRanges.Add(new int[]
		{
			startColumn,
			this.Grid.Columns.Count - 1
		});
	}

    /// <summary>
    /// Reuses the page after the current one in its section, or appends one when the current page
    /// is last. Canvas and bounds then move to that page; non-empty PaginateBounds replace X, Y and
    /// height, while the width stays the page's client width.
    /// </summary>
    public PdfNewPage GetNextPage(PdfTextLayout format)
	{
		PdfSection section = this.currentPage.Section;
		PdfNewPage nextPage = null;
		int index = section.IndexOf(this.currentPage);
		if (index == section.Count - 1)
		{
			nextPage = section.Add();
		}
		else
		{
			nextPage = section[index + 1];
		}
		this.currentCanvas = nextPage.Canvas;
		this.currentBounds = new RectangleF(PointF.Empty, nextPage.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			this.currentBounds.X = format.PaginateBounds.X;
			this.currentBounds.Y = format.PaginateBounds.Y;
			this.currentBounds.Height = format.PaginateBounds.Size.Height;
		}
		return nextPage;
	}

    /// <summary>
    /// Returns a grid format unchanged, wraps any other format in one, and returns null for null.
    /// </summary>
    private PdfGridLayoutFormat GetGridLayoutFormat(PdfTextLayout format)
	{
		PdfGridLayoutFormat result = format as PdfGridLayoutFormat;
		if (format != null && result == null)
		{
			result = new PdfGridLayoutFormat(format);
		}
		return result;
	}

    private PdfGridLayoutResult GetLayoutResult()
	{
		// Height runs from the start Y to the current Y, e.g. start 50 and Y 400 give 350.
		RectangleF bounds = new RectangleF(this.startLocation, new SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
		return new PdfGridLayoutResult(this.currentPage, bounds);
	}

    internal class RowLayoutState
    {
        private bool finished;
        private RectangleF bounds;

        public RowLayoutState()
        {
            this.bounds = default(RectangleF);
        }

        public bool Finished
        {
            get
            {
                return this.finished;
            }
            set
            {
                this.finished = value;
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
    }
}
