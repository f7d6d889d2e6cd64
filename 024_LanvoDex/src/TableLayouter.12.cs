/*
 * Lays out a table of string cells on a canvas or across a run of pages, drawing backgrounds,
 * borders and text row by row. LayoutTable checks the column range, sets up bounds and column
 * widths, then calls LayoutOnPage once per page until the rows run out, an event cancels, or the
 * format asks for one page. LayoutOnPage can first draw header rows, taken either from the column
 * captions or from the first table rows. It then fetches rows through GetRowData and passes each
 * to LayoutRow, which measures cells with MeasureRow and paints them with DrawCell. Text that does
 * not fit stays in currentRow so the next page carries on with the same row, and page, bounds,
 * widths and span state live in shared fields set before these calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class TableLayouter : LayouterBase
{
	/// <summary>
	/// The layouter's element cast to PdfTable, or null when the element is of another type.
	/// </summary>
	public PdfTable Table
	{
		get
		{
			return base.Element as PdfTable;
		}
	}
	internal TableLayouter(PdfTable table) : base (table)
	{

	}
	/// <summary>
	/// The zero size lets LayoutTable take the width from the client area. When a page is present,
	/// LayoutOnPage also takes the height from it.
	/// </summary>
	public void LayoutAt(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.Layout(canvas, bounds);
	}
	/// <summary>
	/// currentCanvas must be set before Layout(param) runs, because LayoutTable falls back to it
	/// for client size and drawing when the parameters carry no page.
	/// </summary>
	public void Layout(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new System.ArgumentNullException("page");
		}
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		currentCanvas = canvas;
		this.Layout(param);
	}
	protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException("parameters");
		}
		// With no format, startColumn and endColumn keep whatever values the fields already hold.
		PdfTableLayoutFormat format = this.GetFormat(param.Format);
		if (format != null)
		{
			startColumn = format.StartColumnIndex;
			endColumn = format.EndColumnIndex;
		}
		// An end index of 0 means "up to the last column". For example, with 5 columns, start 0
		// and end 0 draws columns 0 through 4.
		if (endColumn == 0)
		{
			endColumn = Table.Columns.Count - 1;
		}
		if (endColumn < startColumn)
		{
			throw new PdfTableException("The index of the first column to draw is greater than the index of the last column to draw.");
		}
		int columnCount = Table.Columns.Count;
		// With 5 columns, start 1 and end 5 throws here because 5 is past the last index 4.
		if (((((startColumn < 0) || (startColumn >= columnCount)) || (endColumn >= columnCount)) || (endColumn - startColumn > columnCount)))
		{
			throw new PdfTableException("The indices of the columns to draw do not exist in the table.");
		}
		// Resets the state of each layout run. -2 matches no row index (caption headers use -1,
		// rows start at 0), so the first overflow of any row is deferred once.
		deferredRowIndex = -2;
		currentRow = null;
		cellResults = null;
		currentPage = param.Page;
		clientSize = ((currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize);
		currentBounds = param.Bounds;
		PdfTableLayoutResult result = null;
		TableLayouter.RowLayoutState state = null;
		// When the format asks for paginate bounds, they replace the passed bounds even on the
		// first page.
		if (format != null && param.Format.UsePaginateBounds)
		{
			currentBounds = this.GetPaginateBounds(param);
		}
		// A non-positive width means "fill to the right edge". With a client width of 500 and X of
		// 50, the width becomes 450, and an X past the client width throws.
		if ((currentBounds.Width <= 0))
		{
			float width = (clientSize.Width - currentBounds.X);
			if ((width < 0))
			{
				throw new PdfTableException("PdfTableLayouter.Layout");
			}
			currentBounds.Width = width;
		}
		param.Bounds = currentBounds;
		PdfTableStyle style = Table.Style;
		cellSpacing = style.CellSpacing;
		// When header rows come from the table itself, body rows start after them. For example,
		// HeaderRowCount 2 makes the first body row index 2.
		int startRow;
		if (style.HeaderSource == PdfHeaderSource.Rows)
		{
			startRow = style.HeaderRowCount;
		}
		else
		{
			startRow = 0;
		}
		// Widths are computed once from the first page's bounds and reused on every later page.
		columnWidths = this.GetColumnWidths(param.Bounds);
		bool firstPage = true;
		// On each pass, the begin event may cancel, move the bounds or change the start row. The
		// loop ends on cancel or when the page state reports Finish.
		while (true)
		{
			bool cancel = this.RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRow);
			LightTableEndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = this.LayoutOnPage(startRow, param, firstPage);
				endArgs = this.RaiseEndPageLayout(state);
				cancel = (endArgs != null && endArgs.Cancel);
			}
			if (cancel || state.Finish)
			{
				break;
			}
			currentPage = this.GetNextPage(currentPage);
			clientSize = ((currentPage != null) ? currentPage.GetClientSize() : currentCanvas.ClientSize);
			firstPage = false;
			// LastRowIndex is the next row to draw, or the unfinished row whose remainder sits in
			// currentRow, so the next page resumes exactly there.
			startRow = state.LastRowIndex;
			currentBounds = this.GetPaginateBounds(param);
			// A zero height from the paginate bounds moves Y to the top. LayoutOnPage then sizes
			// the height to the page's client area.
			if (currentBounds.Height == 0)
			{
				currentBounds.Y = 0;
			}
		}
		result = this.GetLayoutResult(state);
		return result;
	}
	/// <summary>
	/// Returns null for no format, returns a table format unchanged, and wraps any other text
	/// layout format in a new PdfTableLayoutFormat.
	/// </summary>
	private PdfTableLayoutFormat GetFormat(PdfTextLayout format)
	{
		PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
		if (tableFormat == null)
		{
			if (format == null)
			{
				return null;
			}
			tableFormat = new PdfTableLayoutFormat(format);
		}
		return tableFormat;
	}
	/// <summary>
	/// Builds the result from the page state's page and bounds, plus the cell results of the last
	/// row that was measured.
	/// </summary>
	private PdfTableLayoutResult GetLayoutResult(TableLayouter.RowLayoutState state)
	{
		PdfPageBase page;
		if (state != null)
		{
			page = state.Page;
		}
		else
		{
			page = currentPage;
		}
		RectangleF bounds;
		if (state != null)
		{
			bounds = state.Bounds;
		}
		else
		{
			bounds = RectangleF.Empty;
		}
		PdfTableLayoutResult result;
		result = new PdfTableLayoutResult(page, bounds, state.LastRowIndex, cellResults);
		return result;
	}
	/// <summary>
	/// Lays out rows on the current page starting at startRowIndex. It returns when data ends, a
	/// row does not fit, a remainder is left, or an event cancels. The returned state records the
	/// page, the rows covered and the height used.
	/// </summary>
	private TableLayouter.RowLayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRowIndex;
		RectangleF bounds = currentBounds;
		// With a page and zero height, the area runs to the bottom. For example, a client height
		// of 800 and Y of 100 gives a height of 700.
		if (bounds.Height == 0 && currentPage != null)
		{
			bounds.Height = clientSize.Height - bounds.Y;
		}
		RectangleF startBounds = bounds;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = TableLayouter.GetBorderBounds(bounds, borderPen, style.BorderOverlapStyle);
		}
		// Reserves the trailing spacing on the right and bottom, since each row adds only its
		// leading spacing.
		bounds.Height -= cellSpacing;
		bounds.Width -= cellSpacing;
		float rowHeight = 0;
		TableLayouter.RowLayoutState state = new TableLayouter.RowLayoutState();
		bool noProgress = false;
		bool layoutHeader;
		if (!style.ShowHeader)
		{
			layoutHeader = false;
		}
		else if (firstPage)
		{
			layoutHeader = true;
		}
		else
		{
			layoutHeader = style.RepeatHeader;
		}
		bool headerFromCaptions = !(style.HeaderSource == PdfHeaderSource.Rows);
		int headerRowCount = style.HeaderRowCount;
		// Row headers always restart at row 0. A zero HeaderRowCount turns the header off.
		if (layoutHeader && !headerFromCaptions)
		{
			if (headerRowCount > 0)
			{
				rowIndex = 0;
			}
			else
			{
				layoutHeader = false;
			}
		}
		// Keeps the unfinished body row from the previous page aside, so header layout starts with
		// a clean currentRow and the saved row is restored once the header is done.
		string[] savedRow = currentRow;
		if (layoutHeader)
		{
			currentRow = null;
		}
		PdfCanvas canvas = ((currentPage != null) ? currentPage.Canvas : currentCanvas);
		while (true)
		{
			string[] row = null;
			// Caption headers use row index -1. Without captions, the header is dropped and the
			// loop retries with body rows.
			if (layoutHeader && headerFromCaptions)
			{
				rowIndex = -1;
				row = Table.GetColumnCaptions();
				if (row == null)
				{
					layoutHeader = false;
					rowIndex = startRowIndex;
					currentRow = savedRow;
					continue;
				}
				row = this.GetVisibleCells(row);
			}
			else
			{
				row = this.GetRowData(rowIndex, param);
			}
			// A null row means the data is exhausted, which marks the table finished.
			bool stop = row == null;
			if (row == null)
			{
				state.Finish = true;
			}
			else
			{
				bounds.Y += cellSpacing;
				bounds.Height -= cellSpacing;
				bool incomplete = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, layoutHeader, out stop);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				stop |= incomplete;
				// A row of zero height at the page's first row, or in the header, counts as no
				// progress. The method then throws below rather than returning a state that would
				// restart the next page at the same row.
				noProgress |= rowHeight <= 0 && (startRowIndex == rowIndex || layoutHeader);
				stop |= noProgress;
			}
			if (stop)
			{
				// Adds the closing spacing and the table border width so the recorded height
				// includes them.
				if (rowHeight > 0)
				{
					bounds.Y += cellSpacing;
				}
				if (borderPen != null)
				{
					bounds.Y += borderPen.Width;
				}
				state.Page = currentPage;
				state.FirstRowIndex = startRowIndex;
				state.LastRowIndex = rowIndex;
				state.Bounds = startBounds;
				// For example, a start Y of 100 and a final Y of 400 give a used height of 300.
				state.Bounds.Height = bounds.Y - startBounds.Y;
				RectangleF borderBounds = state.Bounds;
				if (borderPen != null)
				{
					if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
					{
						// In overlap style, half the pen width is trimmed at the bottom before the
						// outer border is inset. The border is drawn only if its bottom lies
						// inside the client area.
						borderBounds.Height -= borderPen.Width / 2f;
					}
					borderBounds = TableLayouter.GetBorderBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
					if (borderBounds.Bottom < clientSize.Height)
					{
						PdfRGBColor color = borderPen.Color;
						float alpha = color.A / 255f;
						canvas.Save();
						canvas.SetTransparency(alpha);
						canvas.DrawRectangle(borderPen, borderBounds);
						canvas.Restore();
					}
				}
				bool onePage;
				if (param.Format == null)
				{
					onePage = true;
				}
				else
				{
					onePage = param.Format.Layout == PdfLayoutType.OnePage;
				}
				// With no format, or with OnePage layout, the page loop stops after this page even
				// if rows remain.
				state.Finish |= onePage;
				// A header row left unfinished also throws, so headers must fit on a single page.
				if (noProgress || (currentRow != null && layoutHeader))
				{
					throw new PdfTableException("PdfTableLayouter.Layout");
				}
				return state;
			}
			// A caption header is a single row, while row headers end after HeaderRowCount rows.
			// Either way, layout returns to the body's start row and restores the saved
			// continuation.
			if (layoutHeader && (headerFromCaptions || rowIndex >= headerRowCount))
			{
				layoutHeader = false;
				rowIndex = startRowIndex;
				currentRow = savedRow;
			}
		}
	}
	/// <summary>
	/// Cuts the row down to startColumn..endColumn. For example, start 1 and end 3 copies 3 cells
	/// beginning at index 1. When both indices are 0, or the row is null, the row is returned
	/// unchanged.
	/// </summary>
	private string[] GetVisibleCells(string[] row)
	{
		if (row != null)
		{
			if (startColumn != 0 || endColumn != 0)
			{
				int count = endColumn - startColumn + 1;
				string[] cells = new string[count];
				Array.Copy(row, startColumn, cells, 0, count);
				return cells;
			}
		}
		return row;
	}
	/// <summary>
	/// Overlap insets by half the pen on each side: a 2pt pen moves X by 1 and reduces the width by
	/// 2. Inside insets by the full pen: X moves by 2 and the width shrinks by 4. A null pen leaves
	/// the bounds unchanged, and any other style throws.
	/// </summary>
	private static RectangleF GetBorderBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle style)
	{
		if (pen != null)
		{
			float width = pen.Width;
			switch (style)
			{
				case PdfBorderOverlapStyle.Overlap:
					{
						float half = width / 2;
						bounds.X += half;
						bounds.Y += half;
						bounds.Width -= width;
						bounds.Height -= width;
						break;
					}
				case PdfBorderOverlapStyle.Inside:
					{
						float twice = width * 2;
						bounds.X += width;
						bounds.Y += width;
						bounds.Width -= twice;
						bounds.Height -= twice;
						break;
					}
				default:
					throw new System.ArgumentException("style");
			}
		}
		return bounds;
	}
	/// <summary>
	/// Measures and draws one row and returns true when it must continue later, either because text
	/// remains or because it does not fit. rowIndex advances only when the row completes, and
	/// cancel reports the row events' cancel flags.
	/// </summary>
	private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
	{
		int columnCount = this.columnWidths.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
		bool skipRow = false;
		// The span map is cleared for every row. Only a begin-row handler can supply one.
		columnSpanMap = null;
		height = 0;
		if ((rowArgs != null))
		{
			cancel = rowArgs.Cancel;
			skipRow = rowArgs.Skip;
			columnSpanMap = rowArgs.ColumnSpanMap;
			cellStyle = rowArgs.CellStyle;
			this.FillColumnSpanGaps();
			height = Math.Max(rowArgs.MinimalHeight, height);
		}
		else
		{
			cancel = false;
		}
		if (!cancel)
		{
			// A positive measurement is kept at least as high as the handler's MinimalHeight. Zero
			// or less replaces it, which signals a deferred row or no room left.
			float measuredHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
			if (measuredHeight > 0)
			{
				height = Math.Max(measuredHeight, height);
			}
			else
			{
				height = measuredHeight;
			}
			cellResults = results;
		}
		// When nothing can be drawn, the row counts as incomplete if any cell has a remainder, if
		// it was never measured (results null), or if no vertical room is left.
		if (height <= 0 || cancel)
		{
			bool incomplete = this.HasRemainder(results);
			incomplete |= clientSize.Height - bounds.Y <= 0;
			return incomplete;
		}
		bounds.Height = height;
		float bottom = bounds.Y + bounds.Height;
		// A row that would cross the page bottom is not drawn. rowIndex and currentRow stay as
		// they are, so the next page retries the row.
		if (bottom > clientSize.Height && currentPage != null)
		{
			return true;
		}
		bool hasRemainder = false;
		RectangleF cellBounds = bounds;
		PdfCanvas canvas = ((currentPage != null) ? currentPage.Canvas : currentCanvas);
		int skippedCells = 0;
		// A skipped row draws nothing and still counts as complete, so rowIndex moves past it.
		if (skipRow)
		{
			height = 0;
		}
		else
		{
			for (int column = 0; column < columnCount; column++)
			{
				// GetColumnWidth widens a spanning cell and marks the columns it covers with -1.
				cellBounds.Width = this.GetColumnWidth(column);
				bool spanned;
				if (columnSpanMap != null)
				{
					// Covered columns do not move X or raise cell events, because their area
					// belongs to the spanning cell.
					spanned = columnSpanMap[column] < 0;
				}
				else
				{
					spanned = false;
				}
				string text = row[column];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += cellSpacing;
					BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}
				PdfStringLayoutResult cellResult = results[column];
				if (!skipRow && !skipCell)
				{
					bool ignoreColumnFormat = false;
					if (rowArgs != null)
					{
						ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
					}
					// A header drawn with the header style ignores the column's own string format.
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
				}
				if (!spanned)
				{
					this.RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
				}
				string remainder = cellResult.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}
				// The row array is overwritten with the remainders and becomes the continuation
				// kept in currentRow.
				row[column] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		// If every cell was skipped, the row takes no vertical space.
		if (skippedCells == columnCount)
		{
			height = 0;
		}
		if (hasRemainder)
		{
			currentRow = row;
		}
		else
		{
			currentRow = null;
			rowIndex = rowIndex + 1;
		}
		// The end-row event's cancel replaces any earlier cancel value.
		cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
		return hasRemainder;
	}
	/// <summary>
	/// Marks the columns covered by each span as -1 and clips spans at the map's end. For example,
	/// [3,1,1,1] becomes [3,-1,-1,1]. A negative value at a position no span covers throws.
	/// </summary>
	private void FillColumnSpanGaps()
	{
		if (this.columnSpanMap == null)
		{
			return;
		}
		int count = this.columnSpanMap.Length;
		for (int column = 0; column < count; column++)
		{
			int span = this.columnSpanMap[column];
			if (span > 1)
			{
				int end = span + column;
				column++;
				while (column < end && column < count)
				{
					this.columnSpanMap[column] = -1;
					column++;
				}
				column--;
			}
			else if (span < 0)
			{
				throw new PdfTableException("PdfTableLayouter.FillColumnSpanGaps");
			}
		}
	}
	/// <summary>
	/// Null results count as remaining text, because the row was never measured.
	/// </summary>
	private bool HasRemainder(PdfStringLayoutResult[] results)
	{
		if (results == null)
		{
			return true;
		}
		for (int index = 0; index < results.Length; index++)
		{
			PdfStringLayoutResult result = results[index];
			if (result.Remainder != null && result.Remainder != string.Empty)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Measures each visible cell within the column width and the available height, both reduced by
	/// border and padding. It returns the tallest cell's height with padding and border added back,
	/// or 0 when the row is deferred.
	/// </summary>
	private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int count = row.Length;
		float height = 0;
		if (currentPage != null)
		{
			height = Math.Min(clientSize.Height - bounds.Y, bounds.Height);
		}
		SizeF size = new SizeF(this.columnWidths[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float padding = Table.Style.CellPadding;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0;
		// For example, 100 of available height with a 1pt border and no overlap gives 98. A
		// padding of 2 then leaves 94.
		size.Height = Reduce(size.Height, borderWidth, overlap);
		if (padding > 0)
		{
			size.Height = Reduce(size.Height, padding, false);
		}
		results = new PdfStringLayoutResult[count];
		PdfColumnCollection columns = Table.Columns;
		for (int column = 0; column < count; column++)
		{
			PdfStringLayoutResult result = null;
			if (columnSpanMap != null && columnSpanMap[column] < 0)
			{
				result = new PdfStringLayoutResult();
				result.size = SizeF.Empty;
				results[column] = result;
				continue;
			}
			string text = row[column];
			size.Width = this.GetColumnWidth(column);
			size.Width = Reduce(size.Width, borderWidth, overlap);
			if (padding > 0)
			{
				size.Width = Reduce(size.Width, padding, false);
			}
			if (text == null)
			{
				text = string.Empty;
			}
			PdfStringLayouter layouter = new PdfStringLayouter();
			PdfStringFormat format = columns[column].StringFormat;
			if (format == null)
			{
				format = cellStyle.StringFormat;
			}
			result = layouter.Layout(text, cellStyle.Font, format, size);
			bool fitElement;
			if (param.Format != null)
			{
				fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
			}
			else
			{
				fitElement = false;
			}
			string remainder = result.Remainder;
			bool overflow;
			// If the table cannot cross pages, any leftover text is an overflow. Otherwise only
			// the FitElement break type counts.
			if (!Table.AllowCrossPages)
			{
				overflow = !string.IsNullOrEmpty(remainder);
			}
			else
			{
				overflow = fitElement && !string.IsNullOrEmpty(remainder);
			}
			// On a row's first overflow, every cell is returned whole as remainder with height 0,
			// so the row is not drawn here. The next attempt at the same index is measured
			// normally.
			if (overflow && deferredRowIndex != rowIndex)
			{
				this.FillResults(results, count, row);
				deferredRowIndex = rowIndex;
				height = 0;
				break;
			}
			// With no height left on a page, the whole cell text becomes remainder.
			if (size.Height <= 0 && currentPage != null)
			{
				result = new PdfStringLayoutResult();
				result.remainder = text;
				result.size = SizeF.Empty;
			}
			else
			{
				SizeF actualSize = result.ActualSize;
				height = Math.Max(actualSize.Height, height);
			}
			results[column] = result;
		}
		// For example, a 20pt text height with padding 2 and a 1pt border without overlap becomes
		// 24, then 26. The height is first clamped to the bounds when on a page.
		if (height > 0)
		{
			if (currentPage != null)
			{
				height = Math.Min(bounds.Height, height);
			}
			if (padding > 0)
			{
				height = Reduce(height, -padding, false);
			}
			height = Reduce(height, -borderWidth, overlap);
		}
		return height;
	}
	private void FillResults(PdfStringLayoutResult[] results, int count, string[] row)
	{
		for (int column = 0; column < count; column++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.remainder = row[column];
			result.size = SizeF.Empty;
			results[column] = result;
		}
	}
	/// <summary>
	/// Adds the widths of covered columns plus spacing, and marks those columns -1 as a side
	/// effect. Spans count only when the map matches the widths in length. For example, widths
	/// [100,50,50] with spacing 5 and span 2 at column 0 give 155.
	/// </summary>
	private float GetColumnWidth(int column)
	{
		float width = this.columnWidths[column];
		if (this.columnSpanMap != null && this.columnSpanMap.Length == this.columnWidths.Length)
		{
			int span = this.columnSpanMap[column];
			if ((span > 1))
			{
				int count = this.columnSpanMap.Length;
				int end = span + column;
				float spacing = Table.Style.CellSpacing;
				for (int index = column + 1; ((index < end) && index < count); index++)
				{
					width += this.columnWidths[index] + spacing;
					this.columnSpanMap[index] = -1;
				}
			}
		}
		return width;
	}
	/// <summary>
	/// Subtracts the amount once for overlap and twice otherwise. A negative amount grows the
	/// value, and the result is never below 0.
	/// </summary>
	private static float Reduce(float value, float amount, bool overlap)
	{

		if (!overlap)
		{
			value -= amount * 2;
		}
		else
		{
			value -= amount;
		}
		if ((value < 0))
		{
			value = 0;
		}
		return value;
	}

	/// <summary>
	/// Covered span columns return an empty result. Otherwise the background and border are drawn,
	/// then the text is placed inside the border and padding.
	/// </summary>
	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
	{
		PdfCanvas canvas = ((currentPage != null) ? currentPage.Canvas : currentCanvas);
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float padding = Table.Style.CellPadding;
		PdfPen borderPen = cellStyle.BorderPen;
		PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
		if (((columnSpanMap != null && columnSpanMap[column] == -1)))
		{
			return new PdfStringLayoutResult();
		}
		// Without overlap, the background and border rectangle is inset by half the cell pen
		// first. The text area is then inset again below.
		if (!overlap)
		{
			bounds = TableLayouter.GetBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		if ((backgroundBrush != null))
		{
			float alpha = this.GetTransparency(backgroundBrush);
			canvas.Save();
			canvas.SetTransparency(alpha);
			canvas.DrawRectangle(null, backgroundBrush, bounds);
			canvas.Restore();
		}
		if ((borderPen != null))
		{
			PdfRGBColor color = borderPen.Color;
			float alpha = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(alpha);
			canvas.DrawRectangle(borderPen, null, bounds);
			canvas.Restore();
		}
		bounds = TableLayouter.GetBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		if (padding > 0)
		{
			bounds.X += padding;
			bounds.Y += padding;
			bounds.Width -= padding * 2;
			bounds.Height -= padding * 2;
		}
		// Empty text still gets its background and border.
		if (((result.Empty)))
		{
			return result;
		}
		PdfColumn pdfColumn = Table.Columns[column];
		PdfStringFormat format;
		if ((ignoreColumnFormat))
		{
			format = cellStyle.StringFormat;
		}
		else
		{
			format = pdfColumn.StringFormat;
		}
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		RectangleF textBounds = bounds;
		// If padding has used up the width or height, that dimension comes from the canvas layout
		// rectangle for the text's actual size.
		RectangleF layoutBounds = canvas.GetLayoutRectangle(result.ActualSize, textBounds.X, textBounds.Y, format);
		if (((textBounds.Width <= 0)))
		{
			textBounds.X = layoutBounds.X;
			textBounds.Width = layoutBounds.Width;
		}
		if (((textBounds.Height <= 0)))
		{
			textBounds.Y = layoutBounds.Y;
			textBounds.Height = layoutBounds.Height;
		}
		canvas.DrawStringLayoutResult(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
		return result;
	}
	/// <summary>
	/// Headers use HeaderStyle. Odd body rows use AlternateStyle (row 3 does, row 4 does not). Any
	/// missing style falls back to DefaultStyle with isHeaderStyle false.
	/// </summary>
	private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle style = Table.Style;
		isHeaderStyle = false;
		PdfCellStyle cellStyle;
		if (isHeader)
		{
			cellStyle = style.HeaderStyle;
			isHeaderStyle = true;
		}
		else
		{
			if ((rowIndex & 1) > 0)
			{
				cellStyle = style.AlternateStyle;
			}
			else
			{
				cellStyle = style.DefaultStyle;
			}
		}
		if (cellStyle == null)
		{
			cellStyle = style.DefaultStyle;
			isHeaderStyle = false;
		}
		return cellStyle;
	}
	/// <summary>
	/// Subtracts spacing around and between the visible columns and the table border from the
	/// bounds width. For example, 500 wide with 3 columns, spacing 5 and a 1pt Inside border gives
	/// 500-20-2 = 478 to share out.
	/// </summary>
	private float[] GetColumnWidths(RectangleF bounds)
	{
		int count = endColumn - startColumn + 1;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		float borderWidth;
		if (borderPen == null)
		{
			borderWidth = 0;
		}
		else
		{
			borderWidth = borderPen.Width;
		}
		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2;
		}
		float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
		float[] widths = Table.Columns.GetWidths(width, startColumn, endColumn);
		return widths;
	}
	/// <summary>
	/// A pending continuation is returned as is, whatever rowIndex says. Otherwise a fresh row is
	/// fetched and trimmed to the visible columns.
	/// </summary>
	private string[] GetRowData(int rowIndex, PdfLayoutParams param)
	{
		string[] row;
		if (currentRow == null)
		{
			row = Table.GetRow(ref rowIndex);
			row = this.GetVisibleCells(row);
		}
		else
		{
			row = currentRow;
		}
		return row;
	}
	/// <summary>
	/// Solid brushes use their colour's alpha. Gradients use the first linear colour, or the first
	/// interpolation colour when both linear colours are empty or fully transparent. Any other
	/// brush gets 1.
	/// </summary>
	private float GetTransparency(PdfBrush brush)
	{
		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
		float alpha = 1;
		if (solidBrush != null)
		{
			PdfRGBColor color = solidBrush.Color;
			alpha = color.A / 255f;
		}
		else if (gradientBrush != null)
		{
			PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
			PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
			PdfRGBColor[] colors = gradientBrush.LinearColors;
			if (colors != null)
			{
				startColor = colors[0];
				endColor = colors[1];
			}
			if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0))
			{
				PdfColorBlend blend = gradientBrush.InterpolationColors;
				startColor = blend.Colors[0];
			}
			alpha = startColor.A / 255f;
		}
		return alpha;
	}
	/// <summary>
	/// Handlers can cancel the page or change its bounds and start row, and both changes are
	/// written back through the ref parameters.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (Element.RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			Element.OnBeginPageLayout(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}
		return cancel;
	}
	/// <summary>
	/// When the last row completed, LastRowIndex already points one past it, so it is reduced by
	/// one. For example, rows 0–9 drawn gives a LastRowIndex of 10 but a report of 9.
	/// </summary>
	private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(TableLayouter.RowLayoutState state)
	{
		LightTableEndPageLayoutEventArgs args = null;
		if (Element.RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = GetLayoutResult(state);
			int lastRowIndex = state.LastRowIndex;
			if (currentRow == null)
			{
				lastRowIndex--;
			}
			args = new LightTableEndPageLayoutEventArgs(result, state.FirstRowIndex, lastRowIndex);
			Element.OnEndPageLayout(args);
		}
		return args;
	}
	/// <summary>
	/// Returns null when no handler is attached, which LayoutRow treats as no cancel, no skip and
	/// no span map.
	/// </summary>
	private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs args = null;
		if (Table.RaiseBeginRowLayout)
		{
			args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			Table.OnBeginRowLayout(args);
		}
		return args;
	}
	private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
	{
		if (Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
			Table.OnEndRowLayout(args);
			return args.Cancel;
		}
		return false;
	}
	private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs args = null;
		if (Table.RaiseBeginCellLayout)
		{
			args = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			Table.OnBeginCellLayout(args);
		}
		return args;
	}
	private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		if (Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			Table.OnEndCellLayout(args);
		}
	}
	/// <summary>
	/// One page's outcome. LastRowIndex is the row to resume with, and Finish ends the page loop.
	/// </summary>
	private class RowLayoutState
	{
		public PdfPageBase Page;
		public RectangleF Bounds;
		public bool Finish;
		public int FirstRowIndex;
		public int LastRowIndex;
		public RowLayoutState()
		{
		}
	}
}
