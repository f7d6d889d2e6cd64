/*
 * Lays out a table's rows of text cells onto either a plain canvas or a chain of pages, drawing
 * cell backgrounds, borders, text and the outer table border as it goes. Draw stores the canvas
 * and hands a bounds-only parameter set to the base DoLayout. Layout validates the column range,
 * fixes the bounds and column widths, then calls LayoutOnPage once per page. LayoutOnPage walks
 * header and data rows through LayoutRow, which measures each row with MeasureRow and paints each
 * cell with DrawCell. Text that does not fit is carried between rows and pages in remainingText,
 * and page, row and cell events can cancel, skip or reshape the work.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class LightTableLayouter : LayoutBase
{
	#region Properties

	public PdfTable GetTable()
	{
		return GetElement() as PdfTable;
	}

	#endregion

	#region Constructor

	internal LightTableLayouter(PdfTable owner)
		: base(owner)
	{
	}

	#endregion

	#region Layout methods

	public void DrawAtPoint(PdfCanvas canvas, PointF location)
	{
		// An empty size leaves both dimensions zero: Layout then widens the bounds to the page's
		// right edge, and LayoutOnPage fills the height down to the page bottom when a page is
		// present.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.Draw(canvas, bounds);
	}

	public void Draw(PdfCanvas canvas, RectangleF paginateBounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("canvas");
		}

		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = paginateBounds;

		// Kept in a field because layout falls back to this canvas whenever the parameters carry
		// no page.
		this.canvas = canvas;

		DoLayout(param);
	}

	#endregion

	#region Layout handling

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}

		PdfTableLayoutFormat format = GetFormat(param.Format);

		if (format != null)
		{
			// A format that is not a table format has been wrapped by GetFormat, so its column
			// range is read the same way.
			this.leftColumnIndex = format.StartColumnIndex;
			this.rightColumnIndex = format.EndColumnIndex;
		}

		// An end index of zero means "through the last column"; for example, with 4 columns an end
		// of 0 becomes 3.
		if (this.rightColumnIndex == 0)
		{
			this.rightColumnIndex = GetTable().Columns.Count - 1;
		}

		if (this.rightColumnIndex < this.leftColumnIndex)
		{
			throw new PdfTableException("The end column index is less than the start column index.");
		}

		int columnCount = GetTable().Columns.Count;

		if ((this.leftColumnIndex < 0) ||
			(this.leftColumnIndex >= columnCount) ||
			(this.rightColumnIndex >= columnCount) ||
			(this.rightColumnIndex - this.leftColumnIndex > columnCount))
		{
			throw new PdfTableException("The column index is out of range.");
		}

		// Reset so that the first MeasureRow comparison cannot match any row index, including -1,
		// which the caption header uses.
		this.previousRowIndex = -2;
		this.remainingText = null;
		this.latestTextResults = null;
		this.graphicsPage = param.Page;
		this.pageSize = (this.graphicsPage != null ?
			this.graphicsPage.GetClientSize() : this.canvas.ClientSize);
		this.paginateBounds = param.Bounds;

		PdfTableLayoutResult result = null;
		RowState recursionResult = null;

		if ((format != null) && param.Format.UsePaginateBounds)
		{
			this.paginateBounds = GetPaginateBounds(param);
		}

		// A non-positive width is widened to reach the right edge of the page or canvas; for
		// example, a client width of 595 and X of 50 give 545.
		if (this.paginateBounds.Width <= 0)
		{
			float width = this.pageSize.Width - this.paginateBounds.X;
			if (width < 0)
			{
				throw new PdfTableException("Bounds for layout is out of range.");
			}

			this.paginateBounds.Width = width;
		}

		// Written back so that later GetPaginateBounds calls and the column width calculation see
		// the adjusted rectangle.
		param.Bounds = this.paginateBounds;

		PdfTableStyle style = GetTable().Style;
		this.cellSpacing = style.CellSpacing;

		// When headers come from rows, data starts after them; for example, HeaderRowCount 2 makes
		// row 2 the first data row.
		int startRowIndex = (style.HeaderSource == PdfHeaderSource.Rows)
			? style.HeaderRowCount
			: 0;
		// Widths are computed once here and reused unchanged on every following page.
		this.columnWidths = CalculateColumnWidth(param.Bounds);
		bool isFirstPage = true;

		while (true)
		{
			// The page event can move the bounds and change the starting row before anything is
			// laid out.
			bool cancel = RaiseBeginPageLayout(this.graphicsPage, ref this.paginateBounds, ref startRowIndex);

			if (!cancel)
			{
				recursionResult = LayoutOnPage(startRowIndex, param, isFirstPage);
				LightTableEndPageLayoutEventArgs e = RaiseEndPageLayout(recursionResult);
				cancel = (e != null) && e.Cancel;
			}

			if (cancel || recursionResult.IsFinished)
			{
				result = ConstructResult(recursionResult);
				break;
			}

			// Go to next page.
			this.graphicsPage = GetNextPage(this.graphicsPage);
			this.pageSize = (this.graphicsPage != null ?
				this.graphicsPage.GetClientSize() : this.canvas.ClientSize);
			isFirstPage = false;
			// LastRowIndex is either the row whose text was split or the next row not yet started,
			// so the next page resumes exactly there.
			startRowIndex = recursionResult.LastRowIndex;
			this.paginateBounds = GetPaginateBounds(param);

			// With no height given, the next page is laid out from its top, and LayoutOnPage then
			// fills the height to the page bottom.
			if (this.paginateBounds.Height == 0)
			{
				this.paginateBounds.Y = 0;
			}
		}

		return result;
	}

	private PdfTableLayoutFormat GetFormat(PdfTextLayout textLayout)
	{
		// A null layout stays null, a table format is used as it is, and any other layout is
		// wrapped in a new table format.
		PdfTableLayoutFormat format = textLayout as PdfTableLayoutFormat;

		if ((textLayout != null) && (format == null))
		{
			format = new PdfTableLayoutFormat(textLayout);
		}

		return format;
	}

	private PdfTableLayoutResult ConstructResult(RowState result)
	{
		PdfPageBase page;
		RectangleF bounds;

		if (result == null)
		{
			page = this.graphicsPage;
			bounds = RectangleF.Empty;
		}
		else
		{
			page = result.Page;
			bounds = result.Bounds;
		}

		return new PdfTableLayoutResult(
			page,
			bounds,
			result.LastRowIndex,
			this.latestTextResults);
	}

	/// <summary>
	/// Lays out as many rows as fit on the current page or canvas and returns where it stopped, the
	/// page used and the area the table covered.
	/// </summary>
	private RowState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool isFirstPage)
	{
		int rowIndex = startRowIndex;
		RectangleF paginateBounds = this.paginateBounds;

		// A zero height on a real page means "use everything below Y".
		if ((paginateBounds.Height == 0) && (this.graphicsPage != null))
		{
			paginateBounds.Height = this.pageSize.Height - paginateBounds.Y;
		}

		// The unreduced rectangle is kept so the reported bounds and the outer border start at the
		// table's real top-left corner.
		RectangleF tableBounds = paginateBounds;
		PdfTableStyle style = GetTable().Style;
		PdfPen pen = style.BorderPen;

		if (pen != null)
		{
			paginateBounds = RaiseOuterMargin(paginateBounds, pen, style.BorderOverlapStyle);
		}

		// One spacing is reserved at the right and bottom; each row then adds one more before
		// itself, so n rows consume n + 1 spacings vertically.
		paginateBounds.Height -= this.cellSpacing;
		paginateBounds.Width -= this.cellSpacing;

		float rowHeight = 0;
		RowState result = new RowState();
		bool emptyRow = false;

		// The header appears on the first page, and on later pages only when RepeatHeader is set.
		bool isHeader = style.ShowHeader && (isFirstPage || style.RepeatHeader);
		bool headerFromCaptions = (style.HeaderSource != PdfHeaderSource.Rows);
		int headerRows = style.HeaderRowCount;

		// Row-sourced headers are the first HeaderRowCount table rows, so layout restarts at row
		// 0; with no header rows the header is dropped.
		if (isHeader && !headerFromCaptions)
		{
			if (headerRows > 0)
			{
				rowIndex = 0;
			}
			else
			{
				isHeader = false;
			}
		}

		// A data row split across pages must not lose its leftover text while header rows are
		// drawn, so it is set aside here and restored when the header ends.
		string[] savedRemainingText = this.remainingText;
		if (isHeader)
		{
			this.remainingText = null;
		}

		PdfCanvas layoutCanvas = (this.graphicsPage != null)
			? this.graphicsPage.Canvas
			: this.canvas;

		while (true)
		{
			string[] rowData = null;

			if (isHeader && headerFromCaptions)
			{
				// Caption headers use row index -1, which keeps them apart from every data row
				// index.
				rowIndex = -1;
				rowData = GetTable().GetColumnCaptions();

				if (rowData == null)
				{
					// Without captions the header is abandoned and the loop retries straight away
					// with the data rows.
					isHeader = false;
					rowIndex = startRowIndex;
					this.remainingText = savedRemainingText;
					continue;
				}

				rowData = CloneFormat(rowData);
			}
			else
			{
				rowData = GetRowData(rowIndex, param);
			}

			// A null row means the table has no more rows, which is the only way this loop marks
			// the table finished.
			bool stop = (rowData == null);

			if (rowData == null)
			{
				// No more rows.
				result.IsFinished = true;
			}
			else
			{
				paginateBounds.Y += this.cellSpacing;
				paginateBounds.Height -= this.cellSpacing;

				// LayoutRow advances rowIndex only when every cell of the row fitted completely.
				bool cancelled = LayoutRow(param, ref rowIndex, rowData, paginateBounds, out rowHeight, isHeader, out stop);

				paginateBounds.Y += rowHeight;
				paginateBounds.Height -= rowHeight;
				stop |= cancelled;

				// A zero-height row at the start of the page, or in the header, means nothing fits
				// even from a fresh start; it stops the loop and leads to the exception below.
				emptyRow |= (rowHeight <= 0) && ((startRowIndex == rowIndex) || isHeader);
				stop |= emptyRow;
			}

			if (stop)
			{
				break;
			}

			// A caption header is one row, while a row header ends once rowIndex reaches
			// HeaderRowCount; data then resumes at the page's start row with its saved leftover
			// text.
			if (isHeader && (headerFromCaptions || (rowIndex >= headerRows)))
			{
				isHeader = false;
				rowIndex = startRowIndex;
				this.remainingText = savedRemainingText;
			}
		}

		// The closing spacing below the last row is added only if that row took up space.
		if (rowHeight > 0)
		{
			paginateBounds.Y += this.cellSpacing;
		}

		if (pen != null)
		{
			paginateBounds.Y += pen.Width;
		}

		result.Page = this.graphicsPage;
		result.FirstRowIndex = startRowIndex;
		// This is the next row to lay out, not the last one drawn; RaiseEndPageLayout adjusts it
		// for reporting.
		result.LastRowIndex = rowIndex;
		result.Bounds = tableBounds;
		// The height runs from the table's top to the current Y, which now includes the trailing
		// spacing and border width.
		result.Bounds.Height = paginateBounds.Y - tableBounds.Y;

		RectangleF borderBounds = result.Bounds;

		if (pen != null)
		{
			// An overlapping border loses half a pen width at the bottom before being inset by
			// half a pen on every side.
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= pen.Width / 2f;
			}

			borderBounds = RaiseOuterMargin(borderBounds, pen, PdfBorderOverlapStyle.Overlap);
		}

		// The outer border is drawn only when its bottom lies above the page height.
		if ((pen != null) && (borderBounds.Bottom < this.pageSize.Height))
		{
			PdfRGBColor c = pen.Color;
			// Alpha 0–255 is mapped to 0–1; for example, 128 gives about 0.502.
			float transparency = c.A / 255f;
			layoutCanvas.Save();
			layoutCanvas.SetTransparency(transparency);
			layoutCanvas.DrawRectangle(pen, borderBounds);
			layoutCanvas.Restore();
		}

		// Without a format, or with OnePage layout, the result is marked finished after this page
		// even if rows remain.
		bool onePage = (param.Format == null)
			? true
			: param.Format.Layout == PdfLayoutType.OnePage;
		result.IsFinished |= onePage;

		// A header that still has text left over after the loop did not fit either, and is
		// reported like an empty row.
		if (emptyRow || ((this.remainingText != null) && isHeader))
		{
			throw new PdfTableException("There is not enough space to draw the table row.");
		}

		return result;
	}

	/// <summary>
	/// Returns only the strings for columns leftColumnIndex to rightColumnIndex; for example, 1 to
	/// 3 copies three strings starting at index 1.
	/// </summary>
	private string[] CloneFormat(string[] format)
	{
		string[] result = format;

		if ((format != null) && ((leftColumnIndex > 0) || (rightColumnIndex != 0)))
		{
			int columnCount = rightColumnIndex - leftColumnIndex + 1;

			result = new string[columnCount];
			// Copying data from startIndex till endIndex.
			Array.Copy(format, leftColumnIndex, result, 0, columnCount);
		}

		return result;
	}

	/// <summary>
	/// Measures and draws one row, returning true when the page must stop because the row did not
	/// fit or left text over; on success it advances rowIndex.
	/// </summary>
	private bool LayoutRow(
		PdfLayoutParams param,
		ref int rowIndex,
		string[] rowData,
		RectangleF bounds,
		out float rowHeight,
		bool isHeader,
		out bool cancel)
	{
		int columnCount = this.columnWidths.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs beginLayoutRowEvent = RaiseBeginRowLayout(rowIndex, cellStyle);
		bool skipRow = false;
		// The span map lives for one row only and can only be supplied by the begin-row event.
		this.columnSpanMap = null;
		rowHeight = 0;

		if (beginLayoutRowEvent != null)
		{
			cancel = beginLayoutRowEvent.Cancel;
			skipRow = beginLayoutRowEvent.Skip;
			this.columnSpanMap = beginLayoutRowEvent.ColumnSpanMap;
			cellStyle = beginLayoutRowEvent.CellStyle;
			// Marks each column covered by a span with -1 before measuring uses the map.
			ValidateSpanMap();
			// The event's minimal height is a floor, but only for a measured height above zero.
			rowHeight = Math.Max(beginLayoutRowEvent.MinimalHeight, rowHeight);
		}
		else
		{
			cancel = false;
		}

		if (!cancel)
		{
			float height = MeasureRow(param, rowIndex, rowData, bounds, out results, cellStyle);

			if (height > 0)
			{
				rowHeight = Math.Max(height, rowHeight);
			}
			else
			{
				// A non-positive measurement replaces any minimal height, so the row is treated as
				// not fitting.
				rowHeight = height;
			}

			this.latestTextResults = results;
		}

		if ((rowHeight <= 0) || cancel)
		{
			// Reports the row as incomplete when measuring was skipped, any cell has leftover
			// text, or Y is already at or past the page bottom.
			bool incomplete = IsIncomplete(results);
			incomplete |= this.pageSize.Height - bounds.Y <= 0;
			return incomplete;
		}

		bounds.Height = rowHeight;
		float bottom = bounds.Y + bounds.Height;

		// A row that would cross the page bottom is not drawn at all, and rowIndex stays put so
		// the next page starts with it.
		if ((bottom > this.pageSize.Height) && (this.graphicsPage != null))
		{
			return true;
		}

		bool hasRemainder = false;
		RectangleF cellBounds = bounds;
		PdfCanvas layoutCanvas = (this.graphicsPage != null)
			? this.graphicsPage.Canvas
			: this.canvas;
		int skippedCells = 0;

		// A skipped row draws nothing and takes no height, and because it has no remainder it
		// still advances to the next row.
		if (skipRow)
		{
			rowHeight = 0;
		}
		else
		{
			for (int i = 0; i < columnCount; ++i)
			{
				cellBounds.Width = GetColumnWidth(i);
				// Columns covered by a span get no spacing, no cell events and no X advance; the
				// spanning cell's width already includes them.
				bool spanned = (this.columnSpanMap != null) && (this.columnSpanMap[i] < 0);
				string text = rowData[i];
				bool skipCell = false;

				if (!spanned)
				{
					cellBounds.X += this.cellSpacing;
					BeginCellLayoutEventArgs beginCellLayoutEvent = RaiseBeginCellLayout(layoutCanvas, rowIndex, i, cellBounds, text);

					if (beginCellLayoutEvent != null)
					{
						skipCell = beginCellLayoutEvent.Skip;
					}

					if (skipCell)
					{
						++skippedCells;
					}
				}

				PdfStringLayoutResult layoutResult = results[i];

				if (!skipCell && !layoutResult.Empty)
				{
					bool useCellStyleFormat = false;

					if (beginLayoutRowEvent != null)
					{
						useCellStyleFormat = beginLayoutRowEvent.IgnoreColumnFormat;
					}

					if (isHeader && isHeaderStyle)
					{
						useCellStyleFormat = true;
					}

					layoutResult = DrawCell(layoutResult, cellBounds, rowIndex, i, cellStyle, useCellStyleFormat);
				}

				if (!spanned)
				{
					RaiseEndCellLayout(layoutCanvas, rowIndex, i, cellBounds, text);
				}

				string remainder = layoutResult.Remainder;

				if ((remainder != null) && (remainder != string.Empty))
				{
					hasRemainder = true;
				}

				// rowData is overwritten with each cell's leftover text, so this array itself
				// becomes remainingText when anything is left.
				rowData[i] = remainder;

				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}

		// If every cell was skipped by the cell event, the row consumes no vertical space.
		if (skippedCells == columnCount)
		{
			rowHeight = 0;
		}

		if (hasRemainder)
		{
			this.remainingText = rowData;
		}
		else
		{
			this.remainingText = null;
			rowIndex = rowIndex + 1;
		}

		// The end-row event's cancel replaces the value taken from the begin-row event.
		cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
		return hasRemainder;
	}

	#endregion

	#region Helper methods

	#region Column mapping

	/// <summary>
	/// Turns span lengths into a map in which covered columns are -1; for example, [3,1,1,1]
	/// becomes [3,-1,-1,1]. Values of 0 or 1 stay as they are, and any negative input throws.
	/// </summary>
	private void ValidateSpanMap()
	{
		if (this.columnSpanMap == null)
		{
			return;
		}

		int count = this.columnSpanMap.Length;

		for (int i = 0; i < count; ++i)
		{
			int spanLength = this.columnSpanMap[i];

			if (spanLength > 1)
			{
				int end = spanLength + i;
				++i;

				while ((i < end) && (i < count))
				{
					this.columnSpanMap[i] = -1;
					++i;
				}

				// Steps back one so that the loop's increment lands on the first column after the
				// span.
				--i;
			}
			else if (spanLength < 0)
			{
				throw new PdfTableException("Invalid span map.");
			}
		}
	}

	#endregion

	#region Layout result

	/// <summary>
	/// Determines whether any cell of the row has text left to lay out.
	/// </summary>
	private bool IsIncomplete(PdfStringLayoutResult[] results)
	{
		if (results == null)
		{
			return true;
		}

		foreach (PdfStringLayoutResult result in results)
		{
			if ((result.Remainder != null) && (result.Remainder != string.Empty))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Lays out each cell's text in its column width and returns the tallest cell height including
	/// padding and border, or 0 to signal that the row must move or does not fit.
	/// </summary>
	private float MeasureRow(
		PdfLayoutParams param,
		int rowIndex,
		string[] rowData,
		RectangleF bounds,
		out PdfStringLayoutResult[] results,
		PdfCellStyle cellStyle)
	{
		int columnCount = rowData.Length;
		float height = 0;

		if (this.graphicsPage != null)
		{
			// On a page the available height is the smaller of the page's remaining space and the
			// bounds height; on a plain canvas it stays 0.
			height = Math.Min(this.pageSize.Height - bounds.Y, bounds.Height);
		}

		SizeF size = new SizeF(this.columnWidths[0], height);
		PdfPen borderPen = cellStyle.BorderPen;
		float borderWidth = (borderPen != null) ? borderPen.Width : 0;
		float cellPadding = GetTable().Style.CellPadding;
		bool overlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		// Reset so that it can collect the tallest measured cell.
		height = 0;

		size.Height = ReduceSize(size.Height, borderWidth, overlap);

		if (cellPadding > 0)
		{
			size.Height = ReduceSize(size.Height, cellPadding, false);
		}

		results = new PdfStringLayoutResult[columnCount];
		PdfColumnCollection columns = GetTable().Columns;

		for (int i = 0; i < columnCount; ++i)
		{
			PdfStringLayoutResult layoutResult = null;

			if ((this.columnSpanMap != null) && (this.columnSpanMap[i] < 0))
			{
				layoutResult = new PdfStringLayoutResult();
				layoutResult.actualSize = SizeF.Empty;
			}
			else
			{
				string text = rowData[i];
				size.Width = GetColumnWidth(i);
				size.Width = ReduceSize(size.Width, borderWidth, overlap);

				if (cellPadding > 0)
				{
					size.Width = ReduceSize(size.Width, cellPadding, false);
				}

				// A null cell becomes empty text and an empty cell becomes a single space.
				if (text == null)
				{
					text = string.Empty;
				}
				else if (text.Equals(string.Empty))
				{
					text = " ";
				}

				PdfStringLayouter layouter = new PdfStringLayouter();
				PdfStringFormat format = columns[i].StringFormat;

				if (format == null)
				{
					format = cellStyle.StringFormat;
				}

				layoutResult = layouter.Layout(text, cellStyle.Font, format, size);

				bool fitElement = (param.Format == null)
					? false
					: param.Format.Break == PdfLayoutBreakType.FitElement;
				string remainder = layoutResult.Remainder;
				bool moveToNextPage = fitElement;

				// With cross-page rows allowed, only a FitElement break moves a row that
				// overflows; otherwise any leftover text moves it.
				if (GetTable().AllowCrossPages)
				{
					moveToNextPage &= !string.IsNullOrEmpty(remainder);
				}
				else
				{
					moveToNextPage = !string.IsNullOrEmpty(remainder);
				}

				// A row is moved to the next page only once; on its second attempt it is split
				// instead, which keeps an oversized row from being moved forever.
				if (moveToNextPage && (this.previousRowIndex != rowIndex))
				{
					ResetResults(results, columnCount, rowData);
					this.previousRowIndex = rowIndex;
					// A zero height makes LayoutRow report the row incomplete, and ResetResults
					// has kept all of its text as remainders for the next page.
					height = 0;
					break;
				}

				// With no room left on a page, the whole text is kept as remainder and the cell
				// adds no height.
				if ((size.Height <= 0) && (this.graphicsPage != null))
				{
					layoutResult = new PdfStringLayoutResult();
					layoutResult.remainder = text;
					layoutResult.actualSize = SizeF.Empty;
				}
				else
				{
					height = Math.Max(layoutResult.ActualSize.Height, height);
				}
			}

			results[i] = layoutResult;
		}

		if (height > 0)
		{
			if (this.graphicsPage != null)
			{
				height = Math.Min(bounds.Height, height);
			}

			if (cellPadding > 0)
			{
				// Negative amounts add the padding and border back; for example, text 12 high with
				// padding 2 and a non-overlapping border of 1 gives 12 + 4 + 2 = 18.
				height = ReduceSize(height, -cellPadding, false);
			}

			height = ReduceSize(height, -borderWidth, overlap);
		}

		return height;
	}

	/// <summary>
	/// Makes every cell carry its full text as remainder with an empty size, as if nothing had been
	/// drawn.
	/// </summary>
	private void ResetResults(PdfStringLayoutResult[] results, int count, string[] rowData)
	{
		for (int i = 0; i < count; ++i)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.remainder = rowData[i];
			result.actualSize = SizeF.Empty;
			results[i] = result;
		}
	}

	/// <summary>
	/// Widens a spanning column by each covered column plus one spacing per gap; for example,
	/// widths [100,50,50], spacing 2 and span 3 at index 0 give 204. It also marks the covered
	/// columns as -1.
	/// </summary>
	private float GetColumnWidth(int index)
	{
		float width = this.columnWidths[index];

		if ((this.columnSpanMap != null) && (this.columnSpanMap.Length == this.columnWidths.Length))
		{
			int spanLength = this.columnSpanMap[index];

			if (spanLength > 1)
			{
				int count = this.columnSpanMap.Length;
				int end = spanLength + index;
				float spacing = GetTable().Style.CellSpacing;

				for (int i = index + 1; (i < end) && (i < count); ++i)
				{
					width += this.columnWidths[i] + spacing;
					this.columnSpanMap[i] = -1;
				}
			}
		}

		return width;
	}

	/// <summary>
	/// Subtracts the amount once for overlapping borders and twice otherwise, clamping at zero; a
	/// negative amount grows the value.
	/// </summary>
	private static float ReduceSize(float value, float amount, bool overlap)
	{
		if (overlap)
		{
			value -= amount;
		}
		else
		{
			value -= amount * 2;
		}

		if (value < 0)
		{
			value = 0;
		}

		return value;
	}

	private PdfStringLayoutResult DrawCell(
		PdfStringLayoutResult layoutResult,
		RectangleF cellBounds,
		int rowIndex,
		int columnIndex,
		PdfCellStyle style,
		bool useCellStyleFormat)
	{
		PdfCanvas g = (this.graphicsPage != null)
			? this.graphicsPage.Canvas
			: this.canvas;

		bool overlap = (GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap);
		float cellPadding = GetTable().Style.CellPadding;
		PdfPen borderPen = style.BorderPen;
		PdfBrush backgroundBrush = style.BackgroundBrush;

		// Columns covered by a span draw nothing.
		if ((this.columnSpanMap != null) && (this.columnSpanMap[columnIndex] == -1))
		{
			return new PdfStringLayoutResult();
		}

		if (!overlap)
		{
			// For non-overlapping borders the cell is inset by half a pen before drawing, so the
			// stroke stays inside the cell.
			cellBounds = RaiseOuterMargin(cellBounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}

		if (backgroundBrush != null)
		{
			float transparency = GetOpacity(backgroundBrush);
			g.Save();
			g.SetTransparency(transparency);
			g.DrawRectangle(null, backgroundBrush, cellBounds);
			g.Restore();
		}

		if (borderPen != null)
		{
			PdfRGBColor c = borderPen.Color;
			float transparency = c.A / 255f;
			g.Save();
			g.SetTransparency(transparency);
			g.DrawRectangle(borderPen, null, cellBounds);
			g.Restore();
		}

		// The text area lies half a pen inside the stroke and then a further padding in from each
		// side.
		cellBounds = RaiseOuterMargin(cellBounds, borderPen, PdfBorderOverlapStyle.Overlap);

		if (cellPadding > 0)
		{
			cellBounds.X += cellPadding;
			cellBounds.Y += cellPadding;
			cellBounds.Width -= cellPadding * 2;
			cellBounds.Height -= cellPadding * 2;
		}

		// An empty result still gets its background and border but no text.
		if (layoutResult.Empty)
		{
			return layoutResult;
		}

		PdfColumn currentColumn = GetTable().Columns[columnIndex];
		PdfStringFormat format;

		if (useCellStyleFormat)
		{
			format = style.StringFormat;
		}
		else
		{
			format = currentColumn.StringFormat;
		}

		if (format == null)
		{
			format = style.StringFormat;
		}

		RectangleF textBounds = cellBounds;
		// A non-positive text width or height is replaced with the rectangle the canvas computes
		// from the measured size and format.
		RectangleF correctBounds = g.CheckCorrectLayoutRectangle(layoutResult.ActualSize, textBounds.X, textBounds.Y, format);

		if (textBounds.Width <= 0)
		{
			textBounds.X = correctBounds.X;
			textBounds.Width = correctBounds.Width;
		}

		if (textBounds.Height <= 0)
		{
			textBounds.Y = correctBounds.Y;
			textBounds.Height = correctBounds.Height;
		}

		g.DrawStringLayoutResult(layoutResult, style.Font, style.TextPen, style.TextBrush, textBounds, format);

		return layoutResult;
	}

	/// <summary>
	/// Picks the header style for header rows, the alternate style for odd rows and the default
	/// style otherwise; for example, row 3 uses AlternateStyle. A missing style falls back to the
	/// default.
	/// </summary>
	private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle style = GetTable().Style;
		PdfCellStyle cellStyle;
		isHeaderStyle = false;

		if (isHeader)
		{
			cellStyle = style.HeaderStyle;
			isHeaderStyle = true;
		}
		else if ((rowIndex & 1) > 0)
		{
			cellStyle = style.AlternateStyle;
		}
		else
		{
			cellStyle = style.DefaultStyle;
		}

		if (cellStyle == null)
		{
			cellStyle = style.DefaultStyle;
			isHeaderStyle = false;
		}

		return cellStyle;
	}

	#endregion

	/// <summary>
	/// Calculate table column width as fixed. The result value is place to layouter.
	/// </summary>
	private float[] CalculateColumnWidth(RectangleF bounds)
	{
		// Two pen widths are taken off for an inside border, one otherwise; for example, width
		// 500, spacing 2, 4 columns and an inside pen of 1 leave 500 - 10 - 2 = 488.
		int columnCount = rightColumnIndex - leftColumnIndex + 1;
		PdfTableStyle style = GetTable().Style;
		PdfPen pen = style.BorderPen;
		float extraWidth = (pen == null)
			? 0
			: pen.Width;

		switch (style.BorderOverlapStyle)
		{
			case PdfBorderOverlapStyle.Inside:
				extraWidth *= 2;
				break;
		}

		float canvasWidth = bounds.Width - style.CellSpacing * (columnCount + 1) - extraWidth;

		PdfColumnCollection columns = GetTable().Columns;
		float[] result = columns.GetWidths(canvasWidth, leftColumnIndex, rightColumnIndex);

		return result;
	}

	#region Bounds management

	/// <summary>
	/// Recalculate layout bounds to prevent outside margins overlaps.
	/// </summary>
	/// <param name="bounds">Layout bounds for calculation.</param>
	/// <param name="pen">Border pen.</param>
	/// <param name="overlapStyle">Border overlap style.</param>
	private static RectangleF RaiseOuterMargin(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
	{
		// With no pen the bounds come back unchanged, and any overlap style other than Inside or
		// Overlap throws.
		if (pen != null)
		{
			float penWidth = pen.Width;

			if (overlapStyle == PdfBorderOverlapStyle.Inside)
			{
				float sz = penWidth * 2;
				bounds.X += penWidth;
				bounds.Y += penWidth;
				bounds.Width -= sz;
				bounds.Height -= sz;
			}
			else if (overlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				float outerMargin = penWidth / 2f;
				bounds.X += outerMargin;
				bounds.Y += outerMargin;
				bounds.Width -= penWidth;
				bounds.Height -= penWidth;
			}
			else
			{
				throw new ArgumentException("overlapStyle");
			}
		}

		return bounds;
	}

	#endregion

	#region Row data

	private string[] GetRowData(int rowIndex, PdfLayoutParams param)
	{
		string[] result;

		// Leftover text from a split row takes precedence, so that row continues before any new
		// row is read.
		if (this.remainingText != null)
		{
			result = this.remainingText;
		}
		else
		{
			// rowIndex is a copy here, so any change GetNextRow makes to it does not reach the
			// caller.
			result = GetTable().GetNextRow(ref rowIndex);
			result = CloneFormat(result);
		}

		return result;
	}

	#endregion

	#region Opacity

	/// <summary>
	/// Opacity comes from a solid brush's alpha, or from a gradient's start color, using the first
	/// blend color when both ends are empty or fully transparent; other brushes count as opaque.
	/// </summary>
	private float GetOpacity(PdfBrush brush)
	{
		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush linearBrush = brush as PdfLinearGradientBrush;

		float result = 1f;

		if (solidBrush != null)
		{
			PdfRGBColor color = solidBrush.Color;
			result = color.A / 255f;
		}
		else if (linearBrush != null)
		{
			PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
			PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
			PdfRGBColor[] colors = linearBrush.LinearColors;

			if (colors != null)
			{
				startColor = colors[0];
				endColor = colors[1];
			}

			if ((startColor.IsEmpty && endColor.IsEmpty) ||
				((startColor.A == 0) && (endColor.A == 0)))
			{
				PdfColorBlend blend = linearBrush.InterpolationColors;
				startColor = blend.Colors[0];
			}

			result = startColor.A / 255f;
		}

		return result;
	}

	#endregion

	#region Events

	/// <summary>
	/// The handler may change the bounds and start row, and both values are copied back to the
	/// caller.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF paginateBounds, ref int startRowIndex)
	{
		bool cancel = false;

		if (GetElement().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(
				paginateBounds, page, startRowIndex);
			GetElement().OnBeginPageLayout(args);
			cancel = args.Cancel;
			paginateBounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}

		return cancel;
	}

	private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(RowState result)
	{
		LightTableEndPageLayoutEventArgs args = null;

		if (GetElement().RaiseEndPageLayout)
		{
			PdfTableLayoutResult layoutResult = ConstructResult(result);
			int lastRowIndex = result.LastRowIndex;

			// With no leftover text, LastRowIndex points at the next unstarted row, so one is
			// subtracted to report the last completed row.
			if (this.remainingText == null)
			{
				--lastRowIndex;
			}

			args = new LightTableEndPageLayoutEventArgs(layoutResult, result.FirstRowIndex, lastRowIndex);
			GetElement().OnEndPageLayout(args);
		}

		return args;
	}

	private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs args = null;

		if (GetTable().RaiseBeginRowLayout)
		{
			// The handler may return a span map, a different cell style, a minimal height, or a
			// skip or cancel request.
			args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			GetTable().OnBeginRowLayout(args);
		}

		return args;
	}

	private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF rowBounds)
	{
		bool cancel = false;

		if (GetTable().RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, rowBounds);
			GetTable().OnEndRowLayout(args);
			// Only this cancel flag is read back; the row's bounds and completion state are given
			// to the handler for information.
			cancel = args.Cancel;
		}

		return cancel;
	}

	private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs args = null;

		if (GetTable().RaiseBeginCellLayout)
		{
			args = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
			GetTable().OnBeginCellLayout(args);
		}

		return args;
	}

	private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		if (GetTable().RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
			GetTable().OnEndCellLayout(args);
		}
	}

	#endregion

	#endregion

	private partial class RowState
	{
		public RowState()
		{
		}
	}
}
