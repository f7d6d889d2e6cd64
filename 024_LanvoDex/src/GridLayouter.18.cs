/*
 * Lays out a PdfGrid onto one or more pages, or onto a single canvas when no page is given. Layout
 * first splits the columns into ranges that fit the page width, or uses one range over all columns
 * when horizontal overflow is off. GridLayoutHelper then walks each range, drawing header rows and
 * then data rows through RowLayout, which picks DrawRow or DrawRowWithBreak. Progress lives in
 * shared fields: the current page, canvas, page size, the bounds whose Y advances as rows are
 * drawn, and the active column range. NextPage and GetLayoutResult read what the drawing methods
 * last wrote, and begin- and end-page events let callers move bounds or cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

///  <summary> 
///  Represents PdfGridLayouter class that is used to layout grid.
/// </summary>
internal partial class GridLayouter : ElementLayouter
{
	#region Properties

	/// <summary>
	/// The element given to the constructor, cast back to PdfGrid; null if the element is not a
	/// PdfGrid.
	/// </summary>
	internal PdfGrid Grid
	{
		get
		{
			return base.Element as PdfGrid;
		}
	}
	#endregion

	#region Constructors
	internal GridLayouter(PdfGrid element)
		: base(element)
	{
		// Each entry is a two-item array of first and last column index, both inclusive; Layout
		// adds ranges to it before GridLayoutHelper reads them.
		staticColumnRanges = new List<int[]>();
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Draws the grid at the specified location.
	/// </summary>
	public void Draw(PdfCanvas graphics, PointF location)
	{
		// An empty size leaves the width at zero, so Layout falls back to the canvas client width.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Draw(graphics, bounds);
	}

	/// <summary>
	/// Draws the grid within the specified bounds.
	/// </summary>
	public void Draw(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		// Stored before layout because Layout uses this canvas and its client size when the params
		// carry no page.
		m_currentGraphics = graphics;
		LayoutInternal(param);
	}
	#endregion

	#region Overrides
	/// <summary>
	/// Implements the actual layout functionality.
	/// </summary>
	/// <param name="param">The <b>PdfLayoutParams</b> value.</param>
	/// <returns><see cref="PdfGridLayoutResult"/></returns>
	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		//Initializes the parameters.
		if (param == null)
		{
			//Error processing.
			throw new ArgumentNullException("param");
		}
		// The return value is unused here; GridLayoutHelper converts the format again.
		GetLayoutFormat(param.Format);
		m_currentPage = param.Page;
		// With a page, size and canvas come from that page, otherwise from the canvas given to
		// Draw; the size is read before the canvas field is replaced.
		m_currentPageSize = (m_currentPage != null) ? m_currentPage.GetClientSize() : m_currentGraphics.ClientSize;
		m_currentGraphics = (m_currentPage != null) ? m_currentPage.Canvas : m_currentGraphics;
		// Height is always the canvas client height; width is the requested width when positive,
		// so a bounds width of 0 on a 500-wide canvas gives 500.
		m_currentPageBounds = new RectangleF(param.Bounds.Location, m_currentGraphics.ClientSize);
		m_currentPageBounds.Width = (param.Bounds.Width > 0) ? param.Bounds.Width : m_currentPageBounds.Width;
		// Origin of the result bounds; GetLayoutResult measures the laid-out height from its Y.
		startLocation = param.Bounds.Location;
		//Checks the overflow.
		if (Grid.Style.AllowHorizontalOverflow)
		{
			// With horizontal overflow the columns keep their own widths and are split into
			// page-width ranges; otherwise widths are fitted to the bounds and one range spans
			// every column, which is {0,-1} for a grid with no columns, so the column loops draw
			// nothing.
			Grid.CreateStaticColumns();
			ParameterizeStaticLayout();
		}
		else
		{
			Grid.MeasureColumnsWidth(m_currentPageBounds);
			staticColumnRanges.Add(new int[] { 0, Grid.Columns.Count - 1 });
		}
		//Return the resultant value.
		return GridLayoutHelper(param);
	}
	#endregion

	#region Make Static

	/// <summary>
	/// Splits columns greedily into consecutive ranges that fit maxWidth: when the running sum
	/// passes the limit, it re-adds widths from startColumnIndex to find the last column that still
	/// fits, records that range and restarts after it. Example: widths 200, 200, 200 with width 450
	/// pass the limit at column 2 (600); re-adding gives 200, 400, then 600 breaks, so {0,1} is
	/// recorded, start becomes 2, and the final add records {2,2}.
	/// </summary>
	private void ParameterizeStaticLayout()
	{
		int startColumnIndex = 0;
		int endColumnIndex = 0;
		float totalWidth = 0;
		float maxWidth = m_currentPageBounds.Width;

		for (int columnIndex = 0; columnIndex < Grid.Columns.Count; columnIndex++)
		{
			totalWidth = totalWidth + Grid.Columns[columnIndex].Width;
			if (totalWidth > maxWidth)
			{
				float rangeWidth = 0;
				for (int i = startColumnIndex; i <= columnIndex; i++)
				{
					rangeWidth += Grid.Columns[i].Width;
					if (rangeWidth > maxWidth)
						break;
					endColumnIndex = i;
				}
				staticColumnRanges.Add(new int[] { startColumnIndex, endColumnIndex });
				startColumnIndex = endColumnIndex + 1;
				totalWidth = 0;
			}
		}
		// The columns after the last split, or every column when none overflowed, form the final
		// range.
		staticColumnRanges.Add(new int[] { startColumnIndex, Grid.Columns.Count - 1 });
	}

	#endregion

	#region Implementation
	/// <summary>
	/// Implements the actual layout functionality.
	/// </summary>
	/// <param name="param">The <b>PdfLayoutParams</b> value.</param>
	/// <returns><see cref="PdfGridLayoutResult"/></returns>
	private PdfGridLayoutResult GridLayoutHelper(PdfLayoutParams param)
	{
		// A grid format passes through, any other format is wrapped, and a null format stays null.
		PdfGridLayoutFormat format = GetLayoutFormat(param.Format);
		// Maps each page reached while laying out data rows to the column range first drawn on it;
		// RearrangeGridToFitPage reorders the document pages from these keys.
		Dictionary<PdfPageBase, int[]> NewpageAndStaticRowIndex = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] columnRange in staticColumnRanges)
		{
			// These bound the columns that DrawRow, DrawRowWithBreak and ReCalculateHeight draw or
			// measure during this pass.
			m_startColumn = columnRange[0];
			m_endColumn = columnRange[1];
			// A cancelled begin-page event stops all remaining column ranges, not just this one;
			// the handler may also replace the bounds.
			if (RaiseBeforePageLayout(m_currentPage, ref m_currentPageBounds, ref m_startRowIndex))
			{
				break;
			}
			// Headers are drawn at the top of the first page of every column range.
			foreach (PdfGridRow headerRow in Grid.Headers)
			{
				RowLayout(headerRow);
			}
			int rowIndex = 0;
			int rowCount = Grid.Rows.Count;
			foreach (PdfGridRow row in Grid.Rows)
			{
				rowIndex++;
				// If RowLayout leaves Y unchanged, the row drew nothing here; isSameLocation then
				// ends the retry loop at once and sends the row to the fresh-page path below.
				float previousY = m_currentPageBounds.Y;
				if (m_currentPage != null && !NewpageAndStaticRowIndex.ContainsKey(m_currentPage))
				{
					NewpageAndStaticRowIndex.Add(m_currentPage, columnRange);
				}
				LayoutState state = RowLayout(row);
				bool isSameLocation = previousY == m_currentPageBounds.Y;
				// Runs only for page layouts: each pass reports the page through the end-page
				// event, then either continues the row on the next page for cross-page rows, or
				// moves to a next page only if more rows follow and leaves the loop. A cancelled
				// event or no progress also ends it.
				while (!state.IsFinished && param.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// When a child grid's row has reached a later page than the one it started on,
					// the row's cells are drawn again from the paginate top, offset by the
					// parent's X, over this page's laid-out height.
					if (param.Page != m_currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF parentBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						parentBounds.X += param.Bounds.X;
						for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
						{
							PdfGridCell cell = row.Cells[cellIndex];
							// Takes the larger of the cell's and the column's width.
							float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.DrawCell(ref m_currentGraphics, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
							parentBounds.X += cellWidth;
							// Skips the columns covered by a spanning cell, so a cell with
							// ColumnSpan 3 advances cellIndex by 3 in total.
							cellIndex += cell.ColumnSpan - 1;
						}
					}
					PdfGridEndPageLayoutEventArgs e = OnEndPageLayout(pageResult);
					if (e.Cancel || isSameLocation)
						break;
					if (Grid.AllowCrossPages)
					{
						m_currentPage = NextPage(format);
						state = RowLayout(row);
					}
					else
					{
						if (rowIndex < rowCount)
							m_currentPage = NextPage(format);
						break;
					}
				}
				// A row that made no progress in a paginated, non-one-page layout moves to a new
				// page, repeats the headers if asked and is laid out once more. The old bounds X
				// is added to the new page's X, so with paginate X 10 and old X 40 the row starts
				// at 50.
				if (!state.IsFinished && param.Page != null && format.Layout != PdfLayoutType.OnePage && isSameLocation)
				{
					startLocation.X = m_currentPageBounds.X;
					m_currentPage = NextPage(format);
					// The return value is ignored, so a cancel here does not stop layout.
					RaiseBeforePageLayout(m_currentPage, ref m_currentPageBounds, ref m_startRowIndex);
					startLocation.Y = m_currentPageBounds.Y;
					m_currentPageBounds.X += startLocation.X;
					if (Grid.RepeatHeader)
					{
						foreach (PdfGridRow headerRow in Grid.Headers)
						{
							RowLayout(headerRow);
						}
					}
					RowLayout(row);
				}
				//Accommodating nested grid.
				if (row.NestedGridLayoutResult != null)
				{
					m_currentPage = row.NestedGridLayoutResult.Page;
					m_currentGraphics = m_currentPage.Canvas;
					startLocation = row.NestedGridLayoutResult.Bounds.Location;
					m_currentPageBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != m_currentPage)
					{
						PdfSection section = m_currentPage.Section;
						// Both the starting page and the nested grid's page are located by their
						// index in the nested page's section.
						int startIndex = section.IndexOf(param.Page) + 1;
						int endIndex = section.IndexOf(m_currentPage);
						for (int pageIndex = startIndex; pageIndex < endIndex + 1; pageIndex++)
						{
							PdfCanvas graphics = section[pageIndex].Canvas;
							PointF location = format.PaginateBounds.Location;
							float height = (pageIndex == endIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : m_currentPageBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
							{
								PdfGridCell cell = row.Cells[cellIndex];
								float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
								cell.DrawCell(ref graphics, new RectangleF(location, new SizeF(cellWidth, height)));
								location.X += cellWidth;
								cellIndex += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// A paginated layout starts each further column range on a next page; no page is added
			// after the last range. IndexOf finds the range by reference.
			if (staticColumnRanges.IndexOf(columnRange) < staticColumnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
			{
				m_currentPage = NextPage(format);
			}
		}
		// Spans from startLocation to the final Y on the last page reached.
		PdfGridLayoutResult result = GetLayoutResult();
		if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			// Pages are reordered only for overflow of the NextPage type.
			RearrangeGridToFitPage(NewpageAndStaticRowIndex);
		}
		// The end-page event for the final page fires after any reordering; its cancel flag is
		// ignored.
		OnEndPageLayout(result);
		return result;
	}

	/// <summary>
	/// Makes static grid into seperate static grids.
	/// </summary>
	/// <param name="NewpageAndStaticRowIndex"> Dictionary collection of PdfPage and Static Grid column range.</param>
	private void RearrangeGridToFitPage(Dictionary<PdfPageBase, int[]> NewpageAndStaticRowIndex)
	{
		// Removes every recorded page from the document, then adds them back by stride s = pages /
		// column ranges, at least 1: pass m adds pages m, m+s, m+2s and so on, skipping ones
		// already added, in the order the dictionary yields them. With 4 pages and 2 ranges, s is
		// 2 and the order becomes 0, 2, 1, 3. Only PdfNewPage instances are added back.
		PdfDocumentBase doc = m_currentPage.Document;
		List<PdfPageBase> pages = new List<PdfPageBase>();
		foreach (PdfPageBase page in NewpageAndStaticRowIndex.Keys)
		{
			// The page is detached from its section before it is removed from the document.
			page.Section = null;
			pages.Add(page);
			doc.Pages.Remove(page);
		}
		for (int m = 0; m < NewpageAndStaticRowIndex.Count; m++)
		{
			int separateStaticGridCount = Math.Max(1, NewpageAndStaticRowIndex.Count / staticColumnRanges.Count);
			for (int k = m; k < NewpageAndStaticRowIndex.Count; k = k + separateStaticGridCount)
			{
				PdfPageBase page = pages[k];
				if (doc.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					doc.Pages.Add(page as PdfNewPage);
				}
			}
		}
	}

	/// <summary>
	/// RowLayout will layout row on Pages for the Grid.
	/// </summary>
	/// <param name="row">Represents the row to be laid.</param>
	private LayoutState RowLayout(PdfGridRow row)
	{
		// Draws the row and reports IsFinished, or draws nothing and reports false so the caller
		// moves to another page. For rows with row spans, the heights of all spanned rows are
		// summed; if they exceed the bounds height, each spanning cell is split at the page
		// bottom.
		LayoutState result = new LayoutState();
		float height = 0f;
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = Grid.Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			// Example: row 2 holding a cell with RowSpan 3 sums the heights of rows 2, 3 and 4.
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				height += Grid.Rows[i].Height;
			}
			if (height > m_currentPageBounds.Height)
			{
				// For each cell, spanned row heights are added until row j would pass the page
				// bottom. Start-row cells with that span keep j - rowIndex rows, at least 1, and
				// row j starts a new merge with the rest, copying value, format and style.
				// Example: span 4 from row 2 failing at row 4 leaves span 2, and row 4 starts a
				// span of 2.
				height = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int rowSpan = cell.RowSpan;
					for (int j = rowIndex; j < rowIndex + rowSpan; j++)
					{
						height += Grid.Rows[j].Height;
						if (m_currentPageBounds.Y + height > m_currentPageSize.Height)
						{
							height -= Grid.Rows[j].Height;
							for (int k = 0; k < Grid.Rows[rowIndex].Cells.Count; k++)
							{
								if (Grid.Rows[rowIndex].Cells[k].RowSpan == rowSpan)
								{
									int span = j - rowIndex;
									Grid.Rows[rowIndex].Cells[k].RowSpan = (span == 0) ? 1 : span;
									Grid.Rows[j].Cells[k].RowSpan = rowSpan - span;
									Grid.Rows[j].Cells[k].StringFormat = Grid.Rows[rowIndex].Cells[k].StringFormat;
									Grid.Rows[j].Cells[k].Style = Grid.Rows[rowIndex].Cells[k].Style;
									Grid.Rows[j].Cells[k].ColumnSpan = Grid.Rows[rowIndex].Cells[k].ColumnSpan;
									Grid.Rows[j].Cells[k].Value = Grid.Rows[rowIndex].Cells[k].Value;
									Grid.Rows[j - 1].RowSpanExists = false;
									Grid.Rows[j].Cells[k].IsRowMergeContinue = false;
									Grid.Rows[j].Cells[k].IsRowMergeStart = true;
								}
							}
							break;
						}
					}
					// The height ends at zero once the cells are split, so only rowHeight decides
					// the fit below.
					height = 0f;
				}
			}
		}
		// A row already broken across a page continues with its leftover RowBreakHeight instead of
		// its full height.
		float rowHeight = (row.RowBreakHeight > 0) ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page is drawn in pieces when rows may cross pages; otherwise
		// it is drawn whole once and reported unfinished.
		if (rowHeight > m_currentPageSize.Height)
		{
			if (Grid.AllowCrossPages)
			{
				result.IsFinished = true;
				DrawRowWithBreak(ref result, row, rowHeight);
			}
			else
			{
				result.IsFinished = false;
				DrawRow(ref result, row, rowHeight);
			}
		}
		else if (m_currentPageBounds.Y + rowHeight > m_currentPageSize.Height || m_currentPageBounds.Y + height > m_currentPageSize.Height)
		{
			result.IsFinished = false;
		}
		else
		{
			result.IsFinished = true;
			DrawRow(ref result, row, rowHeight);
		}
		return result;
	}

	/// <summary>
	/// Draws a row that is broken across pages.
	/// </summary>
	private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
	{
		// Draws the part of a too-tall row that fits and stores the remainder in RowBreakHeight:
		// at Y 50, height 900 and page height 800, it becomes 150. On a continuation
		// m_newPageHeight is the page height and Y advances by it; on the first piece Y advances
		// by the row height.
		PointF location = m_currentPageBounds.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		m_newPageHeight = (row.RowBreakHeight > 0) ? m_currentPageSize.Height : 0f;
		row.RowBreakHeight = m_currentPageBounds.Y + height - m_currentPageSize.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.GetHeight();
			// A cell as tall as the row sets the remainder: zero when it holds a nested grid,
			// otherwise the same overflow as above.
			if (cellHeight == height)
			{
				if (cell.Value is PdfGrid)
					row.RowBreakHeight = 0;
				else
					row.RowBreakHeight = m_currentPageBounds.Y + height - m_currentPageSize.Height;
			}
		}
		for (int columnIndex = m_startColumn; columnIndex <= m_endColumn; columnIndex++)
		{
			// A span running past the range's last column is drawn without its span, and the
			// covered cells are not marked as merge continuations. Example: range end 4 and a cell
			// at 3 with span 3 reaches column 5, so the span is cancelled.
			bool cancelSpans = (row.Cells[columnIndex].ColumnSpan + columnIndex > m_endColumn + 1) && (row.Cells[columnIndex].ColumnSpan > 1);
			if (!cancelSpans)
			{
				for (int k = 1; k < row.Cells[columnIndex].ColumnSpan; k++)
				{
					row.Cells[columnIndex + k].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(Grid.Columns[columnIndex].Width, m_newPageHeight > 0 ? m_newPageHeight : m_currentPageSize.Height);
			//Resolve the string format and set into cell.
			if (!IsDefaultFormat(Grid.Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat))
			{
				row.Cells[columnIndex].StringFormat = Grid.Columns[columnIndex].Format;
			}
			PdfStringLayoutResult layoutCellResult = row.Cells[columnIndex].Draw(m_currentGraphics, new RectangleF(location, size), cancelSpans);
			// Cells with leftover text keep it in RemainingString and are flagged unfinished for
			// the next page.
			if (row.RowBreakHeight > 0 && layoutCellResult != null)
			{
				row.Cells[columnIndex].FinishedDrawingCell = false;
				row.Cells[columnIndex].RemainingString = (layoutCellResult.Remainder == null) ? string.Empty : layoutCellResult.Remainder;
			}
			// Acts as a logical AND over the cells, starting from true: once one cell is
			// unfinished, the row stays unfinished.
			result.IsFinished = !result.IsFinished ? result.IsFinished : row.Cells[columnIndex].FinishedDrawingCell;
			//Calculates the X location.
			location.X += Grid.Columns[columnIndex].Width;
		}
		m_currentPageBounds.Y += (m_newPageHeight > 0) ? m_newPageHeight : height;
		// The size holds the end X and the starting Y as coordinates.
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

	/// <summary>
	/// Draws a row that fits on the current page.
	/// </summary>
	private void DrawRow(ref LayoutState result, PdfGridRow row, float height)
	{
		// Draws each column of the active range side by side at the current Y with one shared
		// height, then advances Y by that height.
		PointF location = m_currentPageBounds.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		// Grows the height to fit cells still holding leftover text from a broken row.
		height = ReCalculateHeight(row, height);
		for (int columnIndex = m_startColumn; columnIndex <= m_endColumn; columnIndex++)
		{
			bool cancelSpans = (columnIndex > m_endColumn + 1) && (row.Cells[columnIndex].ColumnSpan > 1);
			if (!cancelSpans)
			{
				for (int k = 1; k < row.Cells[columnIndex].ColumnSpan; k++)
				{
					row.Cells[columnIndex + k].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(Grid.Columns[columnIndex].Width, height);
			//Resolve the string format and set into cell.
			if (!IsDefaultFormat(Grid.Columns[columnIndex].Format) && IsDefaultFormat(row.Cells[columnIndex].StringFormat))
			{
				row.Cells[columnIndex].StringFormat = Grid.Columns[columnIndex].Format;
			}
			// With horizontal overflow, a cell whose span reaches past the range end, while more
			// columns exist, records the range's last column as the row's overflow point.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[columnIndex].ColumnSpan > m_endColumn && m_endColumn < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = m_endColumn;
			}
			PdfStringLayoutResult stringResult = row.Cells[columnIndex].Draw(m_currentGraphics, new RectangleF(location, size), cancelSpans);
			// Text that did not fit the spanning cell moves into the first cell of the next range,
			// with the same format and style, to be drawn when that range is laid out.
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[columnIndex].ColumnSpan > m_endColumn
				&& stringResult != null && stringResult.RemainingText != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.RemainingText;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[columnIndex].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[columnIndex].Style;
			}
			//Calculates the X location.
			location.X += Grid.Columns[columnIndex].Width;
		}
		m_currentPageBounds.Y += height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

	/// <summary>
	/// Gets the row height, taking into account the cells that still have text to draw.
	/// </summary>
	private float ReCalculateHeight(PdfGridRow row, float height)
	{
		// Only cells with leftover text count: height 20 with one such cell of height 35 gives 35;
		// with none, 20 is kept.
		float newHeight = 0f;
		for (int i = m_startColumn; i <= m_endColumn; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				newHeight = Math.Max(newHeight, row.Cells[i].GetHeight());
			}
		}
		return Math.Max(height, newHeight);
	}

	/// <summary>
	/// Raises the begin-page event only when the grid asks for it, copying the handler's bounds and
	/// start row back through the ref parameters; returns false when the event is not raised.
	/// </summary>
	private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF currentPageBounds, ref int currentRowIndex)
	{
		bool cancel = false;
		if (Grid.RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs e = new PdfGridBeginPageLayoutEventArgs(currentPageBounds, page, currentRowIndex);
			Grid.OnBeginPageLayout(e);
			cancel = e.Cancel;
			currentPageBounds = e.Bounds;
			currentRowIndex = e.StartRowIndex;
		}
		return cancel;
	}

	/// <summary>
	/// The args are built even when the event is off, so callers can always read Cancel.
	/// </summary>
	private PdfGridEndPageLayoutEventArgs OnEndPageLayout(PdfLayoutResult result)
	{
		PdfGridEndPageLayoutEventArgs e = new PdfGridEndPageLayoutEventArgs(result);
		if (Grid.RaiseEndPageLayout)
		{
			Grid.OnEndPageLayout(e);
		}
		return e;
	}

	/// <summary>
	/// Checks whether the string format equals the default string format.
	/// </summary>
	private bool IsDefaultFormat(PdfStringFormat format1)
	{
		// Compares property by property with a newly constructed format; properties not listed
		// here are not compared.
		PdfStringFormat primaryStringFormat = new PdfStringFormat();
		return format1.Alignment == primaryStringFormat.Alignment &&
			format1.CharacterSpacing == primaryStringFormat.CharacterSpacing &&
			format1.ClipPath == primaryStringFormat.ClipPath &&
			format1.FirstLineIndent == primaryStringFormat.FirstLineIndent &&
			format1.HorizontalScalingFactor == primaryStringFormat.HorizontalScalingFactor &&
			format1.LineAlignment == primaryStringFormat.LineAlignment &&
			format1.LineLimit == primaryStringFormat.LineLimit &&
			format1.LineSpacing == primaryStringFormat.LineSpacing &&
			format1.MeasureTrailingSpaces == primaryStringFormat.MeasureTrailingSpaces &&
			format1.NoClip == primaryStringFormat.NoClip &&
			format1.ParagraphIndent == primaryStringFormat.ParagraphIndent &&
			format1.RightToLeft == primaryStringFormat.RightToLeft &&
			format1.SubSuperScript == primaryStringFormat.SubSuperScript &&
			format1.WordSpacing == primaryStringFormat.WordSpacing &&
			format1.WordWrap == primaryStringFormat.WordWrap;
	}

	/// <summary>
	/// Moves the layout to the next page of the section, adding one if needed.
	/// </summary>
	public PdfNewPage NextPage(PdfTextLayout format)
	{
		// Uses the page after the current one in its section, or appends a page when the current
		// one is last. Bounds reset to the new page's client area at the origin; set paginate
		// bounds then supply X, Y and height, while the width stays the page width.
		PdfSection section = m_currentPage.Section;
		PdfNewPage nextPage = null;
		int index = section.IndexOf(m_currentPage);
		if (index == section.Count - 1)
		{
			nextPage = section.Add();
		}
		else
		{
			nextPage = section[index + 1];
		}
		m_currentPageSize = (nextPage != null) ? nextPage.GetClientSize() : m_currentGraphics.ClientSize;
		m_currentGraphics = nextPage.Canvas;
		m_currentPageBounds = new RectangleF(PointF.Empty, nextPage.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			m_currentPageBounds.X = format.PaginateBounds.X;
			m_currentPageBounds.Y = format.PaginateBounds.Y;
			m_currentPageBounds.Height = format.PaginateBounds.Size.Height;
		}
		return nextPage;
	}
	#endregion

	/// <summary>
	/// Passes a grid format through, wraps any other format, and returns null for null.
	/// </summary>
	private PdfGridLayoutFormat GetLayoutFormat(PdfTextLayout format)
	{
		PdfGridLayoutFormat gridFormat = format as PdfGridLayoutFormat;
		if (format != null && gridFormat == null)
		{
			gridFormat = new PdfGridLayoutFormat(format);
		}
		return gridFormat;
	}

	/// <summary>
	/// Height is the Y travelled from startLocation on the current page; width is the current
	/// bounds width.
	/// </summary>
	private PdfGridLayoutResult GetLayoutResult()
	{
		RectangleF bounds = new RectangleF(startLocation, new SizeF(m_currentPageBounds.Width, m_currentPageBounds.Y - startLocation.Y));
		return new PdfGridLayoutResult(m_currentPage, bounds);
	}

	/// <summary>
	/// Result of one row layout: whether the row is fully drawn, and the area it used.
	/// </summary>
	internal class LayoutState
	{
		public bool IsFinished { get; set; }

		public RectangleF Bounds { get; set; }

		public LayoutState()
		{
			Bounds = default(RectangleF);
		}
	}
}
