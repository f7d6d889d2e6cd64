/*
 * Lays out rows of table text onto one or more PDF pages, drawing each cell's background, border
 * and wrapped text. The public Layout overloads set the canvas and bounds, then the inherited
 * layout path reaches LayoutTable. LayoutTable checks the column range, sizes the columns once,
 * and runs a page loop that calls LayoutOnPage and raises the begin-page and end-page events.
 * LayoutOnPage draws the header, then data rows through DrawRow, which measures with MeasureRow
 * and paints with DrawCell. Text that does not fit stays in the shared remainderRow field and is
 * drawn first on the next page, while currentPage, clientSize, columnWidths and columnSpanMap
 * carry state between these methods.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class LightTableLayouter : GridLayoutBase
{
	/// <summary>
	/// Null when the parent widget is not a PdfTable.
	/// </summary>
	public PdfTable Table
	{
		get
		{
			return ParentWidget as PdfTable;
		}
	}

	internal LightTableLayouter(PdfTable parentTable) : base(parentTable)
	{
	}

	/// <summary>
	/// Starts with a zero-size rectangle: LayoutTable fills the width from the client width minus
	/// X, and LayoutOnPage fills the height only when a page is present.
	/// </summary>
	public void Layout(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Layout(canvas, bounds);
	}

	/// <summary>
	/// ParentCanvas must be set before delegating, because LayoutTable falls back to its ClientSize
	/// when the params carry no page.
	/// </summary>
	public void Layout(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decrypt("灸灲灵灯灬䡰", 12));
		}
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		ParentCanvas = canvas;
		Layout(param);
	}

	protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
	{
		int msgIndex = 2;
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.Decrypt("椬椮楚湴湬晰", msgIndex));
		}
		PdfTableLayoutFormat lightTableFormat = GetLightTableFormat(param.Format);
		if (lightTableFormat != null)
		{
			_startColumnIndex = lightTableFormat.StartColumnIndex;
			_endColumnIndex = lightTableFormat.EndColumnIndex;
		}
		// An end index of 0 means the last column, so start 0 and end 0 lay out every column; with
		// 5 columns the end becomes 4.
		if (_endColumnIndex == 0)
		{
			_endColumnIndex = Table.Columns.Count - 1;
		}
		if (_endColumnIndex < _startColumnIndex)
		{
			throw new PdfTableException(PdfNamedAction.Decrypt("婤婦婴應婲婮᱑᱓᱔", msgIndex));
		}
		int colCount = Table.Columns.Count;
		// With 5 columns the start must lie in 0..4 and the end may be at most 4.
		if (_startColumnIndex < 0 || _startColumnIndex >= colCount
			|| _endColumnIndex >= colCount
			|| _endColumnIndex - _startColumnIndex > colCount)
		{
			throw new PdfTableException(PdfNamedAction.Decrypt("婤婦婴應婲婮᱑᱓᱔", msgIndex));
		}
		// -2 matches no row index, including the -1 used for a caption header, so the first page
		// may defer any row once.
		lastRemainderRowIndex = -2;
		remainderRow = null;
		rowLayoutResults = null;
		currentPage = param.Page;
		clientSize = ((currentPage != null)
			? currentPage.GetClientSize()
			: ParentCanvas.ClientSize);
		currentBounds = param.Bounds;
		PdfTableLayoutResult result = null;
		CellState state = null;
		// The null check comes first, so param.Format is read only when a format exists.
		if (lightTableFormat != null && param.Format.UsePaginateBounds)
		{
			currentBounds = GetPaginateBounds(param);
		}
		// A missing width stretches to the right edge: client width 595 and X 40 give 555; a
		// negative result throws.
		if (currentBounds.Width <= 0)
		{
			float width = clientSize.Width - currentBounds.X;
			if (width < 0)
			{
				throw new PdfTableException(PdfNamedAction.Decrypt("婤婦婴應婲婮᱑᱓᱔", msgIndex));
			}
			currentBounds.Width = width;
		}
		param.Bounds = currentBounds;
		PdfTableStyle style = Table.Style;
		// The gap placed before every row and every cell comes from the style's CellSpacing.
		cellPadding = style.CellSpacing;
		int startRowIndex = 0;
		// With header rows taken from the data, data starts after them; HeaderRowCount 2 starts
		// data at row 2.
		if (style.HeaderSource == PdfHeaderSource.Rows)
		{
			startRowIndex = style.HeaderRowCount;
		}
		int currentRow = startRowIndex;
		// Widths are computed once from the first page's bounds and reused on every later page.
		columnWidths = GetColumnWidths(param.Bounds);
		bool isFirstPage = true;
		while (true)
		{
			// Handlers may move the bounds, change the start row or cancel. A cancel on the first
			// page leaves state null, which the short-circuit at the exit check and GetTableResult
			// both tolerate.
			bool isCanceled = OnBeginPageLayout(currentPage, ref currentBounds, ref currentRow);
			LightTableEndPageLayoutEventArgs endArgs = null;
			if (!isCanceled)
			{
				state = LayoutOnPage(currentRow, param, isFirstPage);
				endArgs = OnEndPageLayout(state);
				isCanceled = (endArgs != null) ? endArgs.Cancel : false;
			}
			// The loop ends on a cancel or when LayoutOnPage reports the rows used up or a
			// one-page layout.
			if (isCanceled || state.IsFinished)
			{
				result = GetTableResult(state);
				break;
			}
			currentPage = GetNextPage(currentPage);
			clientSize = ((currentPage != null)
				? currentPage.GetClientSize()
				: ParentCanvas.ClientSize);
			isFirstPage = false;
			// The next page resumes at the row index reported for this page; a split row keeps its
			// index, and its leftover text stays in remainderRow.
			currentRow = state.NextRowIndex;
			currentBounds = GetPaginateBounds(param);
			// A zero-height area restarts at the top, and LayoutOnPage then extends it to the
			// bottom of the client area.
			if (currentBounds.Height == 0f)
			{
				currentBounds.Y = 0f;
			}
		}
		return result;
	}

	/// <summary>
	/// No format yields null, a table format is reused as is, and any other text layout format is
	/// wrapped in a new table format.
	/// </summary>
	private PdfTableLayoutFormat GetLightTableFormat(PdfTextLayout format)
	{
		PdfTableLayoutFormat lightTableFormat;
		if (format == null || format is PdfTableLayoutFormat)
		{
			lightTableFormat = (format as PdfTableLayoutFormat);
		}
		else
		{
			lightTableFormat = new PdfTableLayoutFormat(format);
		}
		return lightTableFormat;
	}

	/// <summary>
	/// With no page state, as after an immediate cancel, the result falls back to the current page,
	/// empty bounds and row 0. The attached cell results are those of the last measured row.
	/// </summary>
	private PdfTableLayoutResult GetTableResult(CellState tempResult)
	{
		PdfPageBase page = (tempResult != null) ? tempResult.Page : ((currentPage != null) ? currentPage : null);
		RectangleF bounds;
		if (tempResult != null)
		{
			bounds = tempResult.Bounds;
		}
		else
		{
			bounds = RectangleF.Empty;
		}
		int startRow = (tempResult != null) ? tempResult.NextRowIndex : 0;
		return new PdfTableLayoutResult(page, bounds, startRow, rowLayoutResults);
	}

	private CellState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool isFirstPage)
	{
		int rowIndex = startRowIndex;
		RectangleF bounds = currentBounds;
		// With a page, a zero height extends to the page bottom: client height 842 and Y 50 give
		// 792.
		if (bounds.Height == 0f && currentPage != null)
		{
			bounds.Height = clientSize.Height - bounds.Y;
		}
		RectangleF startBounds = bounds;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = ApplyBordersToInnerBounds(bounds, borderPen, style.BorderOverlapStyle);
		}
		// Reserves one spacing so the trailing gap after the last row and column still fits.
		bounds.Height -= cellPadding;
		bounds.Width -= cellPadding;
		float rowHeight = 0f;
		CellState state = new CellState();
		bool isPageFull = false;
		// The header appears on the first page, or on every page when RepeatHeader is set.
		bool drawHeader = style.ShowHeader && (isFirstPage || style.RepeatHeader);
		bool isCaptionHeader = style.HeaderSource != PdfHeaderSource.Rows;
		int headerRowCount = style.HeaderRowCount;
		// Header rows taken from the data need a positive count; they are drawn from row 0, and
		// the data resumes at startRowIndex afterwards.
		if (drawHeader && !isCaptionHeader)
		{
			if (headerRowCount <= 0)
			{
				drawHeader = false;
			}
			else
			{
				rowIndex = 0;
			}
		}
		// Leftover text from the previous page is set aside while the header draws, so it is not
		// printed in place of the header; it is restored when the header ends.
		string[] savedRemainderRow = remainderRow;
		if (drawHeader)
		{
			remainderRow = null;
		}
		PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : ParentCanvas;
		bool isEndPage;
		while (true)
		{
			string[] row = null;
			if (drawHeader && isCaptionHeader)
			{
				// The caption row uses index -1, which also selects the alternate style when no
				// header style exists.
				rowIndex = -1;
				row = Table.GetColumnCaptions();
				if (row == null)
				{
					// Without captions the header is dropped, and the loop retries with the first
					// data row and the saved leftover text.
					drawHeader = false;
					rowIndex = startRowIndex;
					remainderRow = savedRemainderRow;
					continue;
				}
				row = GetBoundedRowCell(row);
			}
			else
			{
				// Returns pending leftover text before fetching a new row; null means the table
				// has no more rows.
				row = GetRowCells(rowIndex, param);
			}
			isEndPage = row == null;
			if (row != null)
			{
				bounds.Y += cellPadding;
				bounds.Height -= cellPadding;
				// DrawRow advances rowIndex only when the row is drawn completely, so a split row
				// keeps its index.
				bool isRowUnfinished = DrawRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out isEndPage);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				isEndPage |= isRowUnfinished;
				// A zero height for the first row on this page, or for a header row, means nothing
				// can fit on a fresh page. This ends the page and leads to the exception below
				// instead of an endless page loop.
				isPageFull |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
				isEndPage |= isPageFull;
			}
			else
			{
				state.IsFinished = true;
			}
			if (isEndPage)
			{
				break;
			}
			// The caption header is one row, while header rows end when rowIndex reaches
			// HeaderRowCount; with a count of 2, rows 0 and 1 are drawn and then data starts.
			if (drawHeader && (isCaptionHeader || rowIndex >= headerRowCount))
			{
				drawHeader = false;
				rowIndex = startRowIndex;
				remainderRow = savedRemainderRow;
			}
		}
		// Adds the trailing spacing after a drawn row and the bottom border, so the reported
		// height covers the whole table area.
		if (rowHeight > 0f)
		{
			bounds.Y += cellPadding;
		}
		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}
		state.Page = currentPage;
		state.FirstRowIndex = startRowIndex;
		state.NextRowIndex = rowIndex;
		state.Bounds = startBounds;
		// The reported height is the vertical space used on this page.
		state.Bounds.Height = bounds.Y - startBounds.Y;
		RectangleF borderBounds = state.Bounds;
		// For Overlap, half the pen comes off the height and the rectangle is inset by half the
		// pen, so the stroke centers on the outer edge.
		if (borderPen != null)
		{
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = ApplyBordersToInnerBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		// The border is skipped when its bottom would reach the client height; its alpha comes
		// from the pen colour.
		if (borderPen != null && borderBounds.Bottom < clientSize.Height)
		{
			float alpha = borderPen.Color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(alpha);
			canvas.DrawRectangle(borderPen, borderBounds);
			canvas.Restore();
		}
		// With no format or a OnePage layout, a single page finishes the table, even when rows
		// remain.
		bool isOnePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
		state.IsFinished |= isOnePage;
		// Throws when nothing fits on a page or when a header row is left with text still to draw.
		if (isPageFull || (remainderRow != null && drawHeader))
		{
			throw new PdfTableException(PdfNamedAction.Decrypt("", 10));
		}
		return state;
	}

	/// <summary>
	/// Keeps only the configured column slice: start 1 and end 3 copy three entries beginning at
	/// index 1. When no slicing applies, the same array is returned and later receives the cells'
	/// leftover text.
	/// </summary>
	private string[] GetBoundedRowCell(string[] currentRowCell)
	{
		string[] boundedRow = currentRowCell;
		if (currentRowCell != null)
		{
			if (_startColumnIndex != 0 || _endColumnIndex != 0)
			{
				int num = _endColumnIndex - _startColumnIndex + 1;
				boundedRow = new string[num];
				Array.Copy(currentRowCell, _startColumnIndex, boundedRow, 0, num);
			}
		}
		return boundedRow;
	}

	/// <summary>
	/// Overlap insets by half the pen on each side, and Inside insets by the full pen: with pen 2,
	/// Overlap gives X+1 and W-2, while Inside gives X+2 and W-4. A null pen leaves the bounds
	/// unchanged, and any other style throws.
	/// </summary>
	private static RectangleF ApplyBordersToInnerBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle borderOverlapStyle)
	{
		if (pen != null)
		{
			float innerIndent = pen.Width;
			if (borderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				float num2 = innerIndent / 2f;
				bounds.X += num2;
				bounds.Y += num2;
				bounds.Width -= innerIndent;
				bounds.Height -= innerIndent;
			}
			else if (borderOverlapStyle == PdfBorderOverlapStyle.Inside)
			{
				float num2 = innerIndent * 2f;
				bounds.X += innerIndent;
				bounds.Y += innerIndent;
				bounds.Width -= num2;
				bounds.Height -= num2;
			}
			else
			{
				throw new ArgumentException(PdfNamedAction.Decrypt("湯湰佲坴堶堮声売壴壶夰多奲奴妶妸媺嫼嬾孲", 15));
			}
		}
		return bounds;
	}

	/// <summary>
	/// Returns true when the row has text left over or the page must end. isRowCancel reports a
	/// cancel from either row event, and startRowIndex advances only for a completed row.
	/// </summary>
	private bool DrawRow(PdfLayoutParams param, ref int startRowIndex, string[] row, RectangleF bounds, out float height, bool isFirstRow, out bool isRowCancel)
	{
		int colCount = columnWidths.Length;
		PdfStringLayoutResult[] cellParts = null;
		bool isHeaderRow = false;
		PdfCellStyle rowStyle = GetRowStyle(startRowIndex, isFirstRow, out isHeaderRow);
		// The begin-row handler may cancel or skip the row, set column spans, replace the style
		// and set a minimal height.
		BeginRowLayoutEventArgs rowArgs = OnBeginRowLayout(startRowIndex, rowStyle);
		bool skipLine = false;
		columnSpanMap = null;
		height = 0;
		if (rowArgs != null)
		{
			isRowCancel = rowArgs.Cancel;
			skipLine = rowArgs.Skip;
			columnSpanMap = rowArgs.ColumnSpanMap;
			rowStyle = rowArgs.CellStyle;
			PerformOnePageSpanMapping();
			height = Math.Max(rowArgs.MinimalHeight, height);
		}
		else
		{
			isRowCancel = false;
		}
		if (!isRowCancel)
		{
			// A positive measurement is combined with the minimal height, but zero (a deferred row
			// or no room) overrides it.
			float measuredHeight = MeasureRow(param, startRowIndex, row, bounds, out cellParts, rowStyle);
			if (measuredHeight > 0f)
			{
				height = Math.Max(measuredHeight, height);
			}
			else
			{
				height = measuredHeight;
			}
			rowLayoutResults = cellParts;
		}
		// When nothing is drawn, the page ends if a cell still holds text (as after a deferral),
		// the row was cancelled before measuring, or no vertical space remains.
		if (height <= 0f || isRowCancel)
		{
			bool hasRemainder = IsAllCellEmpty(cellParts);
			hasRemainder |= clientSize.Height - bounds.Y <= 0f;
			return hasRemainder;
		}
		bounds.Height = height;
		float lastPage = bounds.Y + bounds.Height;
		// A row that would cross the page bottom is not drawn; its index and leftover text stay
		// unchanged, so it is retried on the next page.
		if (lastPage > clientSize.Height && currentPage != null)
		{
			return true;
		}
		bool isRowUnfinished = false;
		RectangleF cellBounds = bounds;
		PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : ParentCanvas;
		int skippedCells = 0;
		// A skipped row takes no space but still counts as completed below, so the index moves
		// past it.
		if (skipLine)
		{
			height = 0f;
		}
		else
		{
			// Spanned follower cells, marked -1 by GetColumnWidth, raise no cell events and do not
			// advance X; the spanning cell's width already covers them.
			for (int cur = 0; cur < colCount; cur++)
			{
				cellBounds.Width = GetColumnWidth(cur);
				bool isSpanned = columnSpanMap != null && columnSpanMap[cur] < 0;
				string value = row[cur];
				bool skipCell = false;
				if (!isSpanned)
				{
					cellBounds.X += cellPadding;
					BeginCellLayoutEventArgs cellArgs = OnBeginCellLayout(canvas, startRowIndex, cur, cellBounds, value);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}
				PdfStringLayoutResult result = cellParts[cur];
				if (!skipCell && !result.Empty)
				{
					bool ignoreColumnFormat = false;
					if (rowArgs != null)
					{
						ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
					}
					// A header row uses the row style's format instead of the column's format.
					if (isFirstRow && isHeaderRow)
					{
						ignoreColumnFormat = true;
					}
					result = DrawCell(result, cellBounds, startRowIndex, cur, rowStyle, ignoreColumnFormat);
				}
				if (!isSpanned)
				{
					OnEndCellLayout(canvas, startRowIndex, cur, cellBounds, value);
				}
				string remainderString = result.Remainder;
				if (remainderString != null && remainderString != string.Empty)
				{
					isRowUnfinished = true;
				}
				// Each cell keeps only its undrawn text, so the same array can continue on the
				// next page.
				row[cur] = remainderString;
				if (!isSpanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		// When every cell is skipped, the row consumes no height.
		if (skippedCells == colCount)
		{
			height = 0f;
		}
		if (isRowUnfinished)
		{
			remainderRow = row;
		}
		else
		{
			remainderRow = null;
			startRowIndex = startRowIndex + 1;
		}
		// The second argument tells whether the row completed; a cancel from this handler ends the
		// current page.
		isRowCancel = OnEndRowLayout(startRowIndex, !isRowUnfinished, bounds);
		return isRowUnfinished;
	}

	/// <summary>
	/// Marks every column covered by a span with -1: [3,1,1,1] becomes [3,-1,-1,1]. A span that
	/// runs past the end is clipped, and an incoming negative entry throws.
	/// </summary>
	private void PerformOnePageSpanMapping()
	{
		if (columnSpanMap != null)
		{
			int count = columnSpanMap.Length;
			int cellIndex = 0;
			while (cellIndex < count)
			{
				int rowSpan = columnSpanMap[cellIndex];
				if (rowSpan > 1)
				{
					int end = rowSpan + cellIndex;
					cellIndex++;
					while (cellIndex < end && cellIndex < count)
					{
						columnSpanMap[cellIndex] = -1;
						cellIndex++;
					}
				}
				else if (rowSpan < 0)
				{
					throw new PdfTableException(PdfNamedAction.Decrypt("", 17));
				}
				else
				{
					cellIndex++;
				}
			}
		}
	}

	/// <summary>
	/// True when the array is null or any cell still has text left, which is the condition for
	/// ending a page.
	/// </summary>
	private bool IsAllCellEmpty(PdfStringLayoutResult[] cells)
	{
		bool result = false;
		if (cells != null)
		{
			PdfStringLayoutResult[] array = cells;
			for (int i = 0; i < array.Length; i++)
			{
				PdfStringLayoutResult cell = array[i];
				if (cell.Remainder != null && cell.Remainder != string.Empty)
				{
					result = true;
					break;
				}
			}
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Returns the row height including padding and borders, or 0 when the row is deferred or has
	/// no visible text. results receives one layout result per cell.
	/// </summary>
	private float MeasureRow(PdfLayoutParams param, int currentRow, string[] data, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle rowStyle)
	{
		int count = data.Length;
		float allVisibleHeight = 0f;
		// Without a page the height stays 0, and the room check below is skipped.
		if (currentPage != null)
		{
			allVisibleHeight = Math.Min(clientSize.Height - bounds.Y, bounds.Height);
		}
		SizeF tempSize = new SizeF(columnWidths[0], allVisibleHeight);
		float borderWidth = (rowStyle.BorderPen != null) ? rowStyle.BorderPen.Width : 0f;
		float cellPad = Table.Style.CellPadding;
		bool isOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		allVisibleHeight = 0f;
		// Removes the border once for Overlap (twice otherwise), then the padding twice: room 100,
		// border 1 with Overlap and padding 2 give 99, then 95.
		tempSize.Height = ApplyBordersToWidthHeight(tempSize.Height, borderWidth, isOverlap);
		if (cellPad > 0f)
		{
			tempSize.Height = ApplyBordersToWidthHeight(tempSize.Height, cellPad, false);
		}
		results = new PdfStringLayoutResult[count];
		PdfColumnCollection columns = Table.Columns;
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult result = null;
			// Columns covered by a span are not measured; they get an empty result.
			if (columnSpanMap != null && columnSpanMap[i] < 0)
			{
				result = new PdfStringLayoutResult();
				result.m_actualSize = SizeF.Empty;
			}
			else
			{
				string text = data[i];
				// GetColumnWidth widens a spanning cell and marks the covered columns, so the
				// marks appear as this loop moves along.
				tempSize.Width = GetColumnWidth(i);
				tempSize.Width = ApplyBordersToWidthHeight(tempSize.Width, borderWidth, isOverlap);
				if (cellPad > 0f)
				{
					tempSize.Width = ApplyBordersToWidthHeight(tempSize.Width, cellPad, false);
				}
				if (text == null)
				{
					text = string.Empty;
				}
				else if (text.Equals(string.Empty))
				{
					text = PdfNamedAction.Decrypt("", 6);
				}
				PdfStringLayouter tempLayouter = new PdfStringLayouter();
				// The column's format wins over the row style's format here.
				PdfStringFormat sFormat = columns[i].StringFormat;
				if (sFormat == null)
				{
					sFormat = rowStyle.StringFormat;
				}
				result = tempLayouter.Layout(text, rowStyle.Font, sFormat, tempSize);
				bool moveRowToNextPage = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
				string remainder = result.Remainder;
				// Without cross-page rows, any overflowing cell defers the whole row. Otherwise,
				// only a FitElement break defers, and only when text overflows.
				if (!Table.AllowCrossPages)
				{
					moveRowToNextPage = !string.IsNullOrEmpty(remainder);
				}
				else
				{
					moveRowToNextPage &= !string.IsNullOrEmpty(remainder);
				}
				// A row is deferred only once; on the next page lastRemainderRowIndex matches, so
				// the row is split instead of moved again.
				if (moveRowToNextPage && lastRemainderRowIndex != currentRow)
				{
					SetRowAsRemainder(results, count, data);
					lastRemainderRowIndex = currentRow;
					return 0f;
				}
				// With no vertical room, the cell keeps all its text for the next page and adds no
				// height.
				if (tempSize.Height <= 0f && currentPage != null)
				{
					result = new PdfStringLayoutResult();
					result.m_remainder = text;
					result.m_actualSize = SizeF.Empty;
				}
				else
				{
					allVisibleHeight = Math.Max(result.ActualSize.Height, allVisibleHeight);
				}
			}
			results[i] = result;
		}
		// Restores padding and border around the tallest cell: text 20, padding 2, border 1
		// without Overlap give 24, then 26.
		if (allVisibleHeight > 0f)
		{
			if (currentPage != null)
			{
				allVisibleHeight = Math.Min(bounds.Height, allVisibleHeight);
			}
			if (cellPad > 0f)
			{
				allVisibleHeight = ApplyBordersToWidthHeight(allVisibleHeight, -cellPad, false);
			}
			allVisibleHeight = ApplyBordersToWidthHeight(allVisibleHeight, -borderWidth, isOverlap);
		}
		return allVisibleHeight;
	}

	/// <summary>
	/// Every cell keeps its full text with no size, so DrawRow draws nothing and ends the page.
	/// </summary>
	private void SetRowAsRemainder(PdfStringLayoutResult[] results, int count, string[] data)
	{
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.m_remainder = data[i];
			result.m_actualSize = SizeF.Empty;
			results[i] = result;
		}
	}

	/// <summary>
	/// Adds the widths and spacings of the covered columns to a spanning cell and marks them -1:
	/// widths [100,80,60], spacing 5 and a span of 2 at 0 give 185. Spans apply only when the map
	/// length equals the column count.
	/// </summary>
	private float GetColumnWidth(int columnIndex)
	{
		float width = columnWidths[columnIndex];
		if (columnSpanMap != null && columnSpanMap.Length == columnWidths.Length)
		{
			int span = columnSpanMap[columnIndex];
			if (span > 1)
			{
				int count = columnSpanMap.Length;
				int end = span + columnIndex;
				float spacing = Table.Style.CellSpacing;
				for (int i = columnIndex + 1; i < end && i < count; i++)
				{
					width += columnWidths[i] + spacing;
					columnSpanMap[i] = -1;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Removes the width once for Overlap and twice otherwise, clamped at 0: 10 less 3 twice gives
	/// 4. A negative width adds instead.
	/// </summary>
	private static float ApplyBordersToWidthHeight(float value, float width, bool isOverlap)
	{
		if (isOverlap)
		{
			value -= width;
		}
		else
		{
			value -= width * 2f;
		}
		if (value < 0f)
		{
			value = 0f;
		}
		return value;
	}

	/// <summary>
	/// Paints the background, then the border, then the text inside the border and padding. It
	/// returns the layout result whose Remainder DrawRow keeps.
	/// </summary>
	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int cellIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
	{
		PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : ParentCanvas;
		bool isOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float cellPad = Table.Style.CellPadding;
		PdfPen pen = cellStyle.BorderPen;
		PdfBrush brush = cellStyle.BackgroundBrush;
		// A covered column draws nothing, since the spanning cell already occupies its space.
		if (columnSpanMap != null && columnSpanMap[cellIndex] == -1)
		{
			return new PdfStringLayoutResult();
		}
		// Without table Overlap, the cell first shrinks by half its pen, so adjacent cell borders
		// do not share a line.
		if (!isOverlap)
		{
			bounds = ApplyBordersToInnerBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
		}
		if (brush != null)
		{
			float brushAlpha = ComputeBrushAlpha(brush);
			canvas.Save();
			canvas.SetTransparency(brushAlpha);
			canvas.DrawRectangle(null, brush, bounds);
			canvas.Restore();
		}
		if (pen != null)
		{
			float penAlpha = pen.Color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(penAlpha);
			canvas.DrawRectangle(pen, null, bounds);
			canvas.Restore();
		}
		bounds = ApplyBordersToInnerBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
		if (cellPad > 0f)
		{
			bounds.X += cellPad;
			bounds.Y += cellPad;
			bounds.Width -= cellPad * 2f;
			bounds.Height -= cellPad * 2f;
		}
		if (result.Empty)
		{
			return result;
		}
		PdfColumn column = Table.Columns[cellIndex];
		PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		RectangleF textBounds = bounds;
		// When padding collapses the width or height to 0 or less, the text area falls back to the
		// rectangle computed from the text's measured size.
		RectangleF layoutBounds = canvas.CheckCorrectLayoutRectangle(result.ActualSize, textBounds.X, textBounds.Y, format);
		if (textBounds.Width <= 0f)
		{
			textBounds.X = layoutBounds.X;
			textBounds.Width = layoutBounds.Width;
		}
		if (textBounds.Height <= 0f)
		{
			textBounds.Y = layoutBounds.Y;
			textBounds.Height = layoutBounds.Height;
		}
		for (int i = 0; i < result.Lines.Length; i++)
		{
			result.Lines[i].Text = PdfFont.NormalizeText(result.Lines[i].Text);
		}
		canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
		return result;
	}

	/// <summary>
	/// Header rows use the header style, odd indexes the alternate style, and even indexes the
	/// default: row 3 is alternate. A missing style falls back to the default and clears
	/// isHeaderRow.
	/// </summary>
	private PdfCellStyle GetRowStyle(int cellNumber, bool isFirstRow, out bool isHeaderRow)
	{
		PdfTableStyle table = Table.Style;
		PdfCellStyle style = null;
		isHeaderRow = false;
		if (isFirstRow)
		{
			style = table.HeaderStyle;
			isHeaderRow = true;
		}
		else if ((cellNumber & 1) > 0)
		{
			style = table.AlternateStyle;
		}
		else
		{
			style = table.DefaultStyle;
		}
		if (style == null)
		{
			style = table.DefaultStyle;
			isHeaderRow = false;
		}
		return style;
	}

	/// <summary>
	/// Subtracts a spacing before each column and after the last, plus the border (doubled for
	/// Inside): width 500, 3 columns, spacing 2 and an Inside border of 1 give 500-8-2=490.
	/// </summary>
	private float[] GetColumnWidths(RectangleF bounds)
	{
		int col = _endColumnIndex - _startColumnIndex + 1;
		PdfTableStyle style = Table.Style;
		float extra = 0;
		PdfPen border = style.BorderPen;
		if (border != null)
		{
			extra = border.Width;
		}
		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			extra *= 2;
		}
		float totalColumnWidth = bounds.Width - style.CellSpacing * (col + 1) - extra;
		return Table.Columns.GetDefaultColumnWidths(totalColumnWidth, _startColumnIndex, _endColumnIndex);
	}

	/// <summary>
	/// Pending leftover text takes priority. rowIndex is a copy, so any change GetNextRow makes to
	/// it does not reach the caller.
	/// </summary>
	private string[] GetRowCells(int rowIndex, PdfLayoutParams param)
	{
		string[] result = null;
		if (remainderRow != null)
		{
			result = remainderRow;
		}
		else
		{
			result = Table.GetNextRow(ref rowIndex);
			result = GetBoundedRowCell(result);
		}
		return result;
	}

	/// <summary>
	/// Solid brushes use their colour's alpha. A linear gradient uses its first colour, or the
	/// first interpolation colour when both end colours are empty or transparent; any other brush
	/// counts as opaque.
	/// </summary>
	private float ComputeBrushAlpha(PdfBrush brush)
	{
		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush linearBrush = brush as PdfLinearGradientBrush;
		float result = 1f;
		if (solidBrush != null)
		{
			result = solidBrush.Color.A / 255f;
		}
		else if (linearBrush != null)
		{
			PdfRGBColor color1 = new PdfRGBColor(0, 0, 0);
			PdfRGBColor color2 = new PdfRGBColor(0, 0, 0);
			PdfRGBColor[] linearColors = linearBrush.LinearColors;
			if (linearColors != null)
			{
				color1 = linearColors[0];
				color2 = linearColors[1];
			}
			if ((color1.IsEmpty && color2.IsEmpty) || (color1.A == 0 && color2.A == 0))
			{
				PdfColorBlend interpolationColors = linearBrush.InterpolationColors;
				color1 = interpolationColors.Colors[0];
			}
			result = color1.A / 255f;
		}
		return result;
	}

	private bool OnBeginPageLayout(PdfPageBase currentPage, ref RectangleF currentBounds, ref int startRow)
	{
		bool cancelFlag = false;
		if (ParentWidget.RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs ev = new LightTableBeginPageLayoutEventArgs(currentBounds, currentPage, startRow);
			ParentWidget.OnBeginPageLayout(ev);
			cancelFlag = ev.Cancel;
			currentBounds = ev.Bounds;
			startRow = ev.StartRowIndex;
		}
		return cancelFlag;
	}

	/// <summary>
	/// The end row is the last row on the page: with next index 10 and no pending leftover text it
	/// is 9, while a split row counts as on this page.
	/// </summary>
	private LightTableEndPageLayoutEventArgs OnEndPageLayout(CellState tempResult)
	{
		LightTableEndPageLayoutEventArgs args = null;
		if (ParentWidget.RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = GetTableResult(tempResult);
			int endRowIndex = tempResult.NextRowIndex;
			if (remainderRow == null)
			{
				endRowIndex--;
			}
			args = new LightTableEndPageLayoutEventArgs(result, tempResult.FirstRowIndex, endRowIndex);
			ParentWidget.OnEndPageLayout(args);
		}
		return args;
	}

	/// <summary>
	/// Returns null when no handler is attached, which callers read as no overrides.
	/// </summary>
	private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle rowStyle)
	{
		BeginRowLayoutEventArgs retVal = null;
		if (Table.RaiseBeginRowLayout)
		{
			retVal = new BeginRowLayoutEventArgs(rowIndex, rowStyle);
			Table.OnBeginRowLayout(retVal);
		}
		return retVal;
	}

	private bool OnEndRowLayout(int rowIndex, bool isFirstRow, RectangleF bounds)
	{
		bool cancelFlag = false;
		if (Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, isFirstRow, bounds);
			Table.OnEndRowLayout(endRowLayoutEventArgs);
			cancelFlag = endRowLayoutEventArgs.Cancel;
		}
		return cancelFlag;
	}

	private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas args, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs retVal = null;
		if (Table.RaiseBeginCellLayout)
		{
			retVal = new BeginCellLayoutEventArgs(args, rowIndex, cellIndex, bounds, value);
			Table.OnBeginCellLayout(retVal);
		}
		return retVal;
	}

	private void OnEndCellLayout(PdfCanvas args, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		if (Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs endCellLayoutEventArgs = new EndCellLayoutEventArgs(args, rowIndex, cellIndex, bounds, value);
			Table.OnEndCellLayout(endCellLayoutEventArgs);
		}
	}

	/// <summary>
	/// Holds the outcome of one page: the page, the area used, whether layout is finished, and the
	/// first and next row indexes.
	/// </summary>
	private class CellState
	{
		public PdfPageBase Page;

		public RectangleF Bounds;

		public bool IsFinished;

		public int FirstRowIndex;

		public int NextRowIndex;

		public CellState()
		{
		}
	}
}
