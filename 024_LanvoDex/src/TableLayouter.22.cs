/*
 * Lays out a PdfTable's rows page by page onto a PDF canvas, drawing each cell's background,
 * border and wrapped text, and reports where layout stopped. Layout checks the column range and
 * bounds, then loops: OnBeginPageLayout may change the bounds or the first row, LayoutOnPage draws
 * the header and as many rows as fit, and OnEndPageLayout may cancel. While rows remain, the next
 * page comes from gfq and its bounds from gfn. Within a page, rows come from GetRowTexts, and
 * DrawRow measures them with MeasureRow before drawing each cell with DrawCell. Text that
 * overflowed a cell is kept in currentRowTexts so the same row resumes on the next page; the other
 * per-layout fields are reset at the start of each Layout call.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;
internal class TableLayouter : LayoutBase
{
	/// <summary>
	/// Leftover texts of a row whose cells overflowed. When non-null, GetRowTexts returns them
	/// instead of fetching the row again. They are cleared once a row finishes.
	/// </summary>
	private string[] currentRowTexts;

	/// <summary>
	/// String layout results of the most recently measured row, handed to the PdfTableLayoutResult.
	/// </summary>
	private PdfStringLayoutResult[] lastStringResults;

	/// <summary>
	/// Widths of the columns from startColumn to endColumn, indexed from zero. They are computed
	/// once per Layout call from the first page's bounds and reused on later pages.
	/// </summary>
	private float[] columnWidths;

	private PdfPageBase currentPage;

	private SizeF currentPageSize;

	private PdfCanvas currentCanvas;

	/// <summary>
	/// Area left on the current page; each drawn row moves its Y down and shrinks its height.
	/// </summary>
	private RectangleF currentBounds;

	private float cellSpacing;

	/// <summary>
	/// Per-column span counts taken from the row event, set again for every row. After
	/// ValidateSpanMap, -1 marks a column covered by a span to its left.
	/// </summary>
	private int[] spanMap;

	/// <summary>
	/// Row that MeasureRow last pushed whole to the next page. It starts at -2 so it matches
	/// neither a data row nor the column-header index -1. The same row is never pushed whole twice
	/// in a row; on the next attempt it is split instead.
	/// </summary>
	private int previousRowIndex;

	/// <summary>
	/// Inclusive column range to lay out. Both ends are set from the format in Layout.
	/// </summary>
	private int startColumn;

	private int endColumn;

	public PdfTable Table()
	{
		return this.gfn() as PdfTable;
	}

	/// <summary>
	/// Always wraps a table: Table() casts the element from gfn back to PdfTable.
	/// </summary>
	internal TableLayouter(PdfTable table)
		: base(table)
	{
	}

	/// <summary>
	/// An empty size gives a width of zero, so Layout stretches the table from X to the right edge
	/// of the canvas.
	/// </summary>
	public void LayoutAt(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.LayoutInRect(canvas, bounds);
	}

	/// <summary>
	/// The canvas is stored before gfq starts layout. Layout falls back to currentCanvas whenever
	/// the params carry no page.
	/// </summary>
	public void LayoutInRect(PdfCanvas canvas, RectangleF bounds)
	{
		int stringKey = 6;
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\t,¾\u001fÓ\u001b•", stringKey));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		this.currentCanvas = canvas;
		this.gfq(pdfLayoutParams);
	}

	/// <summary>
	/// Validates the column range, works out the first bounds, then lays out one page per loop pass
	/// until all rows are done or a handler cancels.
	/// </summary>
	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		int stringKey = 15;
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", stringKey));
		}
		PdfTableLayoutFormat format = this.GetTableFormat(param.Format);
		if (format != null)
		{
			this.startColumn = format.StartColumnIndex;
			this.endColumn = format.EndColumnIndex;
		}
		// An end index of 0 means "through the last column". With 5 columns and no format, the
		// range becomes 0..4.
		if (this.endColumn == 0)
		{
			this.endColumn = this.Table().Columns.Count - 1;
		}
		if (this.endColumn < this.startColumn)
		{
			throw new PdfTableException(PdfNamedAction.b("", stringKey));
		}
		int columnCount = this.Table().Columns.Count;
		if (this.startColumn < 0 || this.startColumn >= columnCount || this.endColumn >= columnCount || this.endColumn - this.startColumn > columnCount)
		{
			throw new PdfTableException(PdfNamedAction.b("", stringKey));
		}
		// Clears state left from an earlier layout, so no stale continuation texts or pushed row
		// carry over.
		this.previousRowIndex = -2;
		this.currentRowTexts = null;
		this.lastStringResults = null;
		this.currentPage = param.Page;
		this.currentPageSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.currentCanvas.ClientSize;
		this.currentBounds = param.Bounds;
		PdfTableLayoutResult result = null;
		RowState rowState = null;
		// With UsePaginateBounds, the starting bounds come from gfn(param) instead of
		// param.Bounds.
		if (format != null && param.Format.UsePaginateBounds)
		{
			this.currentBounds = this.gfn(param);
		}
		// A zero or negative width stretches the table to the right edge. For example, a page
		// width of 595 and X of 40 give a width of 555. An X beyond the page edge throws.
		if (this.currentBounds.Width <= 0f)
		{
			float width = this.currentPageSize.Width - this.currentBounds.X;
			if (width < 0f)
			{
				throw new PdfTableException(PdfNamedAction.b("", stringKey));
			}
			this.currentBounds.Width = width;
		}
		param.Bounds = this.currentBounds;
		PdfTableStyle pdfTableStyle = this.Table().Style;
		this.cellSpacing = pdfTableStyle.CellSpacing;
		// When header rows are taken from the table's own rows, data starts after them. With
		// HeaderRowCount 2, the first data row is 2.
		int startRow = pdfTableStyle.HeaderSource == PdfHeaderSource.Rows ? pdfTableStyle.HeaderRowCount : 0;
		this.columnWidths = this.GetColumnWidths(param.Bounds);
		bool firstPage = true;
		while (true)
		{
			bool cancel = this.OnBeginPageLayout(this.currentPage, ref this.currentBounds, ref startRow);
			if (!cancel)
			{
				rowState = this.LayoutOnPage(startRow, param, firstPage);
				LightTableEndPageLayoutEventArgs endArgs = this.OnEndPageLayout(rowState);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// Also stops when LayoutOnPage reports Finished, which happens when there are no rows
			// left or the layout type is OnePage.
			if (cancel || rowState.Finished)
			{
				break;
			}
			this.currentPage = this.gfq(this.currentPage);
			this.currentPageSize = this.currentPage != null ? this.currentPage.GetClientSize() : this.currentCanvas.ClientSize;
			firstPage = false;
			// LastRowIndex is the row to continue with. It is the unfinished row if text was left
			// over, otherwise the next unstarted row.
			startRow = rowState.LastRowIndex;
			this.currentBounds = this.gfn(param);
			// A zero height resets Y to 0. LayoutOnPage then fills the height up to the page's
			// client height.
			if (this.currentBounds.Height == 0f)
			{
				this.currentBounds.Y = 0f;
			}
		}
		result = this.GetLayoutResult(rowState);
		return result;
	}

	/// <summary>
	/// A plain text-layout format is wrapped so that table-only options get values. A null format
	/// stays null, so the column range keeps its current values.
	/// </summary>
	private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
	{
		PdfTableLayoutFormat pdfTableLayoutFormat = format as PdfTableLayoutFormat;
		if (format != null && pdfTableLayoutFormat == null)
		{
			pdfTableLayoutFormat = new PdfTableLayoutFormat(format);
		}
		return pdfTableLayoutFormat;
	}

	/// <summary>
	/// Without a state, the result falls back to the current page and empty bounds.
	/// </summary>
	private PdfTableLayoutResult GetLayoutResult(RowState state)
	{
		PdfPageBase page = state != null ? state.Page : this.currentPage;
		RectangleF bounds = state != null ? state.Bounds : RectangleF.Empty;
		PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, state.LastRowIndex, this.lastStringResults);
		return result;
	}

	/// <summary>
	/// Draws the header (if due) and then data rows from startRow until rows run out, a row has to
	/// continue elsewhere, a handler stops, or no room is left. It then draws the outer border and
	/// returns the page's outcome.
	/// </summary>
	private RowState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRow;
		RectangleF bounds = this.currentBounds;
		if (bounds.Height == 0f && this.currentPage != null)
		{
			bounds.Height = this.currentPageSize.Height - bounds.Y;
		}
		RectangleF startBounds = bounds;
		PdfTableStyle pdfTableStyle = this.Table().Style;
		PdfPen pdfPen = pdfTableStyle.BorderPen;
		if (pdfPen != null)
		{
			bounds = TableLayouter.GetBorderBounds(bounds, pdfPen, pdfTableStyle.BorderOverlapStyle);
		}
		// One spacing is removed up front for the gap after the last row and last column. Each row
		// then takes its own leading gap at the next spacing step.
		bounds.Height -= this.cellSpacing;
		bounds.Width -= this.cellSpacing;
		float rowHeight = 0f;
		RowState state = new RowState();
		bool noSpace = false;
		bool drawHeader;
		// The header is drawn on the first page only, unless RepeatHeader is set. ShowHeader off
		// disables it entirely.
		if (!pdfTableStyle.ShowHeader)
		{
			drawHeader = false;
		}
		else if (firstPage)
		{
			drawHeader = true;
		}
		else
		{
			drawHeader = pdfTableStyle.RepeatHeader;
		}
		bool headerFromColumns = !(pdfTableStyle.HeaderSource == PdfHeaderSource.Rows);
		int headerRowCount = pdfTableStyle.HeaderRowCount;
		// A row-sourced header redraws rows 0 to HeaderRowCount-1 before returning to startRow.
		// With no header rows, no header is drawn.
		if (drawHeader && !headerFromColumns)
		{
			if (headerRowCount > 0)
			{
				rowIndex = 0;
			}
			else
			{
				drawHeader = false;
			}
		}
		// Continuation texts are put aside while the header is drawn, so header rows are fetched
		// fresh. They are restored once the header is done.
		string[] savedTexts = this.currentRowTexts;
		if (drawHeader)
		{
			this.currentRowTexts = null;
		}
		PdfCanvas canvas = this.currentPage != null ? this.currentPage.Canvas : this.currentCanvas;
		while (true)
		{
			string[] texts = null;
			// A column-sourced header is a single row with index -1 and texts from bte. If bte
			// returns null, the loop restarts on the data rows instead.
			if (drawHeader && headerFromColumns)
			{
				rowIndex = -1;
				texts = this.Table().bte();
				if (texts == null)
				{
					drawHeader = false;
					rowIndex = startRow;
					this.currentRowTexts = savedTexts;
					continue;
				}
				texts = this.GetColumnRange(texts);
			}
			else
			{
				texts = this.GetRowTexts(rowIndex, param);
			}
			// Null texts mean no more rows, which marks the table finished.
			bool stop = texts == null;
			if (texts == null)
			{
				state.Finished = true;
			}
			else
			{
				bounds.Y += this.cellSpacing;
				bounds.Height -= this.cellSpacing;
				bool rowIncomplete = this.DrawRow(param, ref rowIndex, texts, bounds, out rowHeight, drawHeader, out stop);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				stop |= rowIncomplete;
				// The page cannot make progress when a row got no height while being the page's
				// first data row or a header row. That ends the loop, and the method throws after
				// the border is drawn.
				noSpace |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
				stop |= noSpace;
			}
			if (stop)
			{
				break;
			}
			// A column header ends after its one row. A row header ends once rowIndex reaches
			// HeaderRowCount; with a count of 2, rows 0 and 1 are drawn and then rowIndex 2
			// switches back to startRow.
			if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
			{
				drawHeader = false;
				rowIndex = startRow;
				this.currentRowTexts = savedTexts;
			}
		}
		// Adds the closing gap after the last row, plus the pen width, so the used height includes
		// the bottom border.
		if (rowHeight > 0f)
		{
			bounds.Y += this.cellSpacing;
		}
		if (pdfPen != null)
		{
			bounds.Y += pdfPen.Width;
		}
		state.Page = this.currentPage;
		state.StartRowIndex = startRow;
		state.LastRowIndex = rowIndex;
		state.Bounds = startBounds;
		state.Bounds.Height = bounds.Y - startBounds.Y;
		RectangleF borderBounds = state.Bounds;
		if (pdfPen != null)
		{
			// With Overlap, the height loses half a pen width, and GetBorderBounds then moves the
			// rectangle in by another half. The border is drawn only if its bottom stays above the
			// page height.
			if (pdfTableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= pdfPen.Width / 2f;
			}
			borderBounds = TableLayouter.GetBorderBounds(borderBounds, pdfPen, PdfBorderOverlapStyle.Overlap);
			if (borderBounds.Bottom < this.currentPageSize.Height)
			{
				PdfRGBColor color = pdfPen.Color;
				float alpha = color.A / 255f;
				canvas.Save();
				canvas.SetTransparency(alpha);
				canvas.DrawRectangle(pdfPen, borderBounds);
				canvas.Restore();
			}
		}
		// With no format or a OnePage layout, layout ends after this page even if rows remain.
		bool onePage = param.Format != null ? param.Format.Layout == PdfLayoutType.OnePage : true;
		state.Finished |= onePage;
		// Throws when no row could be placed, or when a header still had text left over.
		if (noSpace || (this.currentRowTexts != null && drawHeader))
		{
			throw new PdfTableException(PdfNamedAction.b("", 17));
		}
		return state;
	}

	/// <summary>
	/// Cuts a full row down to the selected columns. With start 1 and end 3, the result is
	/// texts[1..3]. With both ends 0, the array is returned as is.
	/// </summary>
	private string[] GetColumnRange(string[] texts)
	{
		string[] result = texts;
		if (texts != null && (this.endColumn != 0 || this.startColumn != 0))
		{
			int count = this.endColumn - this.startColumn + 1;
			result = new string[count];
			Array.Copy(texts, this.startColumn, result, 0, count);
		}
		return result;
	}

	/// <summary>
	/// Shrinks a rectangle so a pen stroke fits inside it. With a pen width of 2 and bounds
	/// (0,0,100,50), Overlap gives (1,1,98,48) and Inside gives (2,2,96,46). A null pen changes
	/// nothing, and any other style throws ArgumentException.
	/// </summary>
	private static RectangleF GetBorderBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
	{
		if (pen == null)
		{
			return bounds;
		}
		float width = pen.Width;
		if (overlapStyle == PdfBorderOverlapStyle.Overlap)
		{
			float half = width / 2f;
			bounds.X += half;
			bounds.Y += half;
			bounds.Width -= width;
			bounds.Height -= width;
		}
		else
		{
			if (overlapStyle != PdfBorderOverlapStyle.Inside)
			{
				throw new ArgumentException(PdfNamedAction.b("", 5));
			}
			float doubled = width * 2f;
			bounds.X += width;
			bounds.Y += width;
			bounds.Width -= doubled;
			bounds.Height -= doubled;
		}
		return bounds;
	}

	/// <summary>
	/// Measures and draws one row, then returns true if the row must continue later. On completion
	/// rowIndex is advanced; when text is left over, rowIndex stays put and the leftovers go to
	/// currentRowTexts. The row event can cancel, skip, set a span map, replace the style, or set a
	/// minimal height.
	/// </summary>
	private bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] texts, RectangleF rowBounds, out float height, bool isHeader, out bool cancel)
	{
		int columnCount = this.columnWidths.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs rowArgs = this.OnBeginRowLayout(rowIndex, cellStyle);
		bool skip = false;
		this.spanMap = null;
		height = 0f;
		if (rowArgs != null)
		{
			cancel = rowArgs.Cancel;
			skip = rowArgs.Skip;
			this.spanMap = rowArgs.ColumnSpanMap;
			cellStyle = rowArgs.CellStyle;
			this.ValidateSpanMap();
			height = Math.Max(rowArgs.MinimalHeight, height);
		}
		else
		{
			cancel = false;
		}
		// A positive measured height is raised to the event's minimal height. A zero measured
		// height overrides it, which signals that nothing fit.
		if (!cancel)
		{
			float measuredHeight = this.MeasureRow(param, rowIndex, texts, rowBounds, out results, cellStyle);
			if (measuredHeight > 0f)
			{
				height = Math.Max(measuredHeight, height);
			}
			else
			{
				height = measuredHeight;
			}
			this.lastStringResults = results;
		}
		// Nothing is drawn in this case. The row counts as unfinished if any text remains, if
		// there are no results, or if the row starts at or below the page bottom.
		if (height <= 0f || cancel)
		{
			bool result = this.HasRemainder(results);
			result |= this.currentPageSize.Height - rowBounds.Y <= 0f;
			return result;
		}
		rowBounds.Height = height;
		float bottom = rowBounds.Y + rowBounds.Height;
		// A row reaching past the page bottom is not drawn on this page; returning true sends it
		// to the next page unchanged.
		if (bottom > this.currentPageSize.Height && this.currentPage != null)
		{
			return true;
		}
		bool hasRemainder = false;
		RectangleF cellBounds = rowBounds;
		PdfCanvas canvas = this.currentPage != null ? this.currentPage.Canvas : this.currentCanvas;
		int skippedCells = 0;
		if (skip)
		{
			height = 0f;
		}
		else
		{
			// Columns covered by a span neither move X nor raise cell events. Every other cell
			// gets one spacing gap before it.
			for (int column = 0; column < columnCount; column++)
			{
				cellBounds.Width = this.GetCellWidth(column);
				bool spanned = this.spanMap != null ? this.spanMap[column] < 0 : false;
				string text = texts[column];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += this.cellSpacing;
					BeginCellLayoutEventArgs cellArgs = this.OnBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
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
				if (!skipCell && !cellResult.Empty)
				{
					bool ignoreColumnFormat = false;
					if (rowArgs != null)
					{
						ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
					}
					// Header cells drawn with HeaderStyle use the style's string format instead of
					// the column's.
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
				}
				if (!spanned)
				{
					this.OnEndCellLayout(canvas, rowIndex, column, cellBounds, text);
				}
				string remainder = cellResult.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}
				// Each text is replaced by its leftover, so the same array becomes the
				// continuation texts.
				texts[column] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		// If every cell was skipped by handlers, the row takes no vertical space.
		if (skippedCells == columnCount)
		{
			height = 0f;
		}
		if (hasRemainder)
		{
			this.currentRowTexts = texts;
		}
		else
		{
			this.currentRowTexts = null;
			rowIndex++;
		}
		// The end-row handler's cancel flag stops layout on this page.
		cancel = this.OnEndRowLayout(rowIndex, !hasRemainder, rowBounds);
		return hasRemainder;
	}

	/// <summary>
	/// Marks the columns each span covers with -1. For example, {1,3,1,1,2} becomes {1,3,-1,-1,2};
	/// the last span is cut off at the array end. Values of 0 or 1 are left alone, and negative
	/// input throws.
	/// </summary>
	private void ValidateSpanMap()
	{
		if (this.spanMap == null)
		{
			return;
		}
		int length = this.spanMap.Length;
		for (int column = 0; column < length; column++)
		{
			int span = this.spanMap[column];
			if (span > 1)
			{
				int end = span + column;
				for (column++; column < end && column < length; column++)
				{
					this.spanMap[column] = -1;
				}
				column--;
			}
			else if (span < 0)
			{
				throw new PdfTableException(PdfNamedAction.b("", 6));
			}
		}
	}

	/// <summary>
	/// Missing results count as unfinished, so a row that was not measured is tried again.
	/// </summary>
	private bool HasRemainder(PdfStringLayoutResult[] results)
	{
		if (results == null)
		{
			return true;
		}
		foreach (PdfStringLayoutResult result in results)
		{
			if (result.Remainder != null && result.Remainder != string.Empty)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lays out each cell's text within the room left and returns the row height, including padding
	/// and border. It returns 0 when the row is pushed whole to the next page. Example: padding 2,
	/// border 1, no overlap, tallest text 12 gives 12 + 4 + 2 = 18.
	/// </summary>
	private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] texts, RectangleF rowBounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int columnCount = texts.Length;
		float height = 0f;
		// With a page, available height is the smaller of the room to the page bottom and the
		// bounds height; without one, it stays 0.
		if (this.currentPage != null)
		{
			height = Math.Min(this.currentPageSize.Height - rowBounds.Y, rowBounds.Height);
		}
		SizeF cellSize = new SizeF(this.columnWidths[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float padding = this.Table().Style.CellPadding;
		bool overlap = this.Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0f;
		cellSize.Height = TableLayouter.DeflateSize(cellSize.Height, borderWidth, overlap);
		if (padding > 0f)
		{
			cellSize.Height = TableLayouter.DeflateSize(cellSize.Height, padding, false);
		}
		results = new PdfStringLayoutResult[columnCount];
		PdfColumnCollection columns = this.Table().Columns;
		for (int column = 0; column < columnCount; column++)
		{
			PdfStringLayoutResult result = null;
			if (this.spanMap != null && this.spanMap[column] < 0)
			{
				result = new PdfStringLayoutResult();
				result.amaf = SizeF.Empty;
			}
			else
			{
				string text = texts[column];
				cellSize.Width = this.GetCellWidth(column);
				cellSize.Width = TableLayouter.DeflateSize(cellSize.Width, borderWidth, overlap);
				if (padding > 0f)
				{
					cellSize.Width = TableLayouter.DeflateSize(cellSize.Width, padding, false);
				}
				// A null cell text is laid out as an empty string.
				if (text == null)
				{
					text = string.Empty;
				}
				else if (text.Equals(string.Empty))
				{
					text = PdfNamedAction.b("", 17);
				}
				PdfStringLayouter layouter = new PdfStringLayouter();
				PdfStringFormat format = columns[column].StringFormat;
				if (format == null)
				{
					format = cellStyle.StringFormat;
				}
				result = layouter.Layout(text, cellStyle.Font, format, cellSize);
				// When cross-page rows are disallowed, any overflow forces a break. Otherwise a
				// break happens only with FitElement and overflow. The first time a row breaks,
				// every cell keeps its full text and the row moves on whole.
				bool breakRow = param.Format != null ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
				string remainder = result.Remainder;
				if (!this.Table().AllowCrossPages)
				{
					breakRow = !string.IsNullOrEmpty(remainder);
				}
				else
				{
					breakRow &= !string.IsNullOrEmpty(remainder);
				}
				if (breakRow && this.previousRowIndex != rowIndex)
				{
					this.FillEmptyResults(results, columnCount, texts);
					this.previousRowIndex = rowIndex;
					height = 0f;
					break;
				}
				// With no height left on a page, the cell keeps its whole text in amae and gets an
				// empty size.
				if (cellSize.Height <= 0f && this.currentPage != null)
				{
					result = new PdfStringLayoutResult();
					result.amae = text;
					result.amaf = SizeF.Empty;
				}
				else
				{
					SizeF actualSize = result.ActualSize;
					height = Math.Max(actualSize.Height, height);
				}
			}
			results[column] = result;
		}
		if (height > 0f)
		{
			if (this.currentPage != null)
			{
				height = Math.Min(rowBounds.Height, height);
			}
			if (padding > 0f)
			{
				// Negative amounts make DeflateSize add the padding and border back onto the text
				// height.
				height = TableLayouter.DeflateSize(height, -padding, false);
			}
			height = TableLayouter.DeflateSize(height, -borderWidth, overlap);
		}
		return height;
	}

	/// <summary>
	/// Gives each cell its full text and an empty size, so nothing is drawn and the row is tried
	/// again whole.
	/// </summary>
	private void FillEmptyResults(PdfStringLayoutResult[] results, int count, string[] texts)
	{
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.amae = texts[i];
			result.amaf = SizeF.Empty;
			results[i] = result;
		}
	}

	/// <summary>
	/// Adds up the widths of spanned columns plus the gaps between them. With widths 100, 80 and
	/// 60, spacing 5, and a span of 3 at column 0, the result is 100 + 85 + 65 = 250. It also marks
	/// the covered columns -1, but only when the span map's length matches the column count.
	/// </summary>
	private float GetCellWidth(int column)
	{
		float width = this.columnWidths[column];
		if (this.spanMap != null && this.spanMap.Length == this.columnWidths.Length)
		{
			int span = this.spanMap[column];
			if (span > 1)
			{
				int length = this.spanMap.Length;
				int end = span + column;
				float spacing = this.Table().Style.CellSpacing;
				for (int next = column + 1; next < end && next < length; next++)
				{
					width += this.columnWidths[next] + spacing;
					this.spanMap[next] = -1;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Overlap removes the amount once, otherwise once per side. The result is clamped at zero, and
	/// a negative amount enlarges the value.
	/// </summary>
	private static float DeflateSize(float value, float amount, bool overlap)
	{
		if (overlap)
		{
			value -= amount;
		}
		else
		{
			value -= amount * 2f;
		}
		if (value < 0f)
		{
			value = 0f;
		}
		return value;
	}

	/// <summary>
	/// Fills the cell background, strokes its border, then draws the laid-out text inside the
	/// border and padding. Columns covered by a span draw nothing and return an empty result.
	/// </summary>
	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
	{
		PdfCanvas canvas = this.currentPage != null ? this.currentPage.Canvas : this.currentCanvas;
		bool overlap = this.Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float padding = this.Table().Style.CellPadding;
		PdfPen pen = cellStyle.BorderPen;
		PdfBrush brush = cellStyle.BackgroundBrush;
		if (this.spanMap != null && this.spanMap[column] == -1)
		{
			return new PdfStringLayoutResult();
		}
		// Without overlap, the cell is first shrunk by half a pen width so the stroke stays inside
		// the cell.
		if (!overlap)
		{
			bounds = TableLayouter.GetBorderBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
		}
		if (brush != null)
		{
			float brushAlpha = this.GetBrushAlpha(brush);
			canvas.Save();
			canvas.SetTransparency(brushAlpha);
			canvas.DrawRectangle(null, brush, bounds);
			canvas.Restore();
		}
		if (pen != null)
		{
			PdfRGBColor color = pen.Color;
			float penAlpha = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(penAlpha);
			canvas.DrawRectangle(pen, null, bounds);
			canvas.Restore();
		}
		// The text area sits inside the border and then inside the padding.
		bounds = TableLayouter.GetBorderBounds(bounds, pen, PdfBorderOverlapStyle.Overlap);
		if (padding > 0f)
		{
			bounds.X += padding;
			bounds.Y += padding;
			bounds.Width -= padding * 2f;
			bounds.Height -= padding * 2f;
		}
		// Empty cells still get their background and border.
		if (result.Empty)
		{
			return result;
		}
		PdfColumn pdfColumn = this.Table().Columns[column];
		PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : pdfColumn.StringFormat;
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		RectangleF textBounds = bounds;
		RectangleF alignedBounds = canvas.aluj(result.ActualSize, textBounds.X, textBounds.Y, format);
		// A text area with no width or height takes that dimension from the rectangle aluj returns
		// for the text's actual size.
		if (textBounds.Width <= 0f)
		{
			textBounds.X = alignedBounds.X;
			textBounds.Width = alignedBounds.Width;
		}
		if (textBounds.Height <= 0f)
		{
			textBounds.Y = alignedBounds.Y;
			textBounds.Height = alignedBounds.Height;
		}
		canvas.aluj(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
		return result;
	}

	/// <summary>
	/// Headers use HeaderStyle, odd row indices use AlternateStyle (row 3, for example), and even
	/// ones use DefaultStyle. A missing style falls back to DefaultStyle, which also clears
	/// isHeaderStyle.
	/// </summary>
	private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle pdfTableStyle = this.Table().Style;
		isHeaderStyle = false;
		PdfCellStyle cellStyle;
		if (isHeader)
		{
			cellStyle = pdfTableStyle.HeaderStyle;
			isHeaderStyle = true;
		}
		else if ((rowIndex & 1) > 0)
		{
			cellStyle = pdfTableStyle.AlternateStyle;
		}
		else
		{
			cellStyle = pdfTableStyle.DefaultStyle;
		}
		if (cellStyle == null)
		{
			cellStyle = pdfTableStyle.DefaultStyle;
			isHeaderStyle = false;
		}
		return cellStyle;
	}

	/// <summary>
	/// Subtracts a gap on both sides of every column and the border width from the bounds width,
	/// then passes the rest to bux. Example: width 500, 4 columns, spacing 2, and a 1-wide Inside
	/// pen give 500 - 10 - 2 = 488.
	/// </summary>
	private float[] GetColumnWidths(RectangleF bounds)
	{
		int columnCount = this.endColumn - this.startColumn + 1;
		PdfTableStyle pdfTableStyle = this.Table().Style;
		PdfPen pen = pdfTableStyle.BorderPen;
		float borderWidth = pen != null ? pen.Width : 0f;
		if (pdfTableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}
		float width = bounds.Width - pdfTableStyle.CellSpacing * (columnCount + 1) - borderWidth;
		return this.Table().Columns.bux(width, this.startColumn, this.endColumn);
	}

	/// <summary>
	/// Leftover texts from an overflowed row take priority over fetching the row with btd.
	/// </summary>
	private string[] GetRowTexts(int rowIndex, PdfLayoutParams param)
	{
		if (this.currentRowTexts != null)
		{
			return this.currentRowTexts;
		}
		string[] texts = this.Table().btd(ref rowIndex);
		texts = this.GetColumnRange(texts);
		return texts;
	}

	/// <summary>
	/// Opacity used when filling a cell background. Solid brushes use their color's alpha.
	/// Gradients use the first linear color, or the first interpolation color when both linear
	/// colors are empty or fully transparent. Other brushes are opaque. An alpha of 128 gives about
	/// 0.5.
	/// </summary>
	private float GetBrushAlpha(PdfBrush brush)
	{
		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
		float alpha = 1f;
		if (solidBrush != null)
		{
			PdfRGBColor color = solidBrush.Color;
			alpha = color.A / 255f;
		}
		else if (gradientBrush != null)
		{
			PdfRGBColor first = new PdfRGBColor(0, 0, 0);
			PdfRGBColor second = new PdfRGBColor(0, 0, 0);
			PdfRGBColor[] colors = gradientBrush.LinearColors;
			if (colors != null)
			{
				first = colors[0];
				second = colors[1];
			}
			if ((first.IsEmpty && second.IsEmpty) || (first.A == 0 && second.A == 0))
			{
				PdfColorBlend blend = gradientBrush.InterpolationColors;
				first = blend.Colors[0];
			}
			alpha = first.A / 255f;
		}
		return alpha;
	}

	/// <summary>
	/// A handler may cancel, move the bounds, or change the first row for this page.
	/// </summary>
	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;
		if (this.gfn().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
			this.gfn().btw(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRow = args.StartRowIndex;
		}
		return cancel;
	}

	/// <summary>
	/// When no text was left over, LastRowIndex points one past the last finished row, so the
	/// reported last row is one less. For example, rows 0 to 9 finished gives LastRowIndex 10 and
	/// reports 9.
	/// </summary>
	private LightTableEndPageLayoutEventArgs OnEndPageLayout(RowState state)
	{
		LightTableEndPageLayoutEventArgs args = null;
		if (this.gfn().RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = this.GetLayoutResult(state);
			int lastRow = state.LastRowIndex;
			if (this.currentRowTexts == null)
			{
				lastRow--;
			}
			args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, lastRow);
			this.gfn().btw(args);
		}
		return args;
	}

	/// <summary>
	/// Each of these raisers builds event args only when the table's matching Raise flag is set.
	/// Otherwise it returns null or false.
	/// </summary>
	private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs args = null;
		if (this.Table().RaiseBeginRowLayout)
		{
			args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			this.Table().btd(args);
		}
		return args;
	}

	private bool OnEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
	{
		bool cancel = false;
		if (this.Table().RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
			this.Table().btd(args);
			cancel = args.Cancel;
		}
		return cancel;
	}

	private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs args = null;
		if (this.Table().RaiseBeginCellLayout)
		{
			args = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			this.Table().btd(args);
		}
		return args;
	}

	private void OnEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		if (this.Table().RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs endCellLayoutEventArgs = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			this.Table().btd(endCellLayoutEventArgs);
		}
	}

	/// <summary>
	/// Outcome of one page. LastRowIndex is the next row to lay out, and Bounds covers the area the
	/// table used.
	/// </summary>
	private class RowState
	{
		public PdfPageBase Page;

		public RectangleF Bounds;

		public bool Finished;

		public int StartRowIndex;

		public int LastRowIndex;

		public RowState()
		{
		}
	}
}
