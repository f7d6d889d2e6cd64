/*
 * Lays a table's rows out onto PDF pages or a bare canvas. For each cell it draws the background,
 * the border and the text, and it carries on to further pages while rows remain. LayoutAtPoint and
 * LayoutInBounds store the target canvas and pass the bounds to DoLayout, which reaches the
 * overridden Layout. Layout checks the column range, computes the column widths once, and then
 * loops page by page through LayoutOnPage. LayoutOnPage draws the optional header and then the
 * data rows through LayoutRow, which measures cells with MeasureRow and paints them with
 * CreateTextLayoutResult. Text that does not fit is kept in drawsColumnTitles, so the next page
 * resumes the same row with what is left of it.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// All per-layout state lives in instance fields: current page, bounds, client size, column widths,
/// span map and pending text. Each Layout call overwrites it, so an instance serves one layout run
/// at a time.
/// </summary>
internal class TableLayouter : ElementLayouter
{
	/// <summary>
	/// The element given to the constructor, viewed as a table; the as cast gives null if the
	/// element is not a PdfTable.
	/// </summary>
	public PdfTable Table
	{
		get
		{
			return this.Element as PdfTable;
		}
	}

	internal TableLayouter(PdfTable table) : base(table)
	{
	}

	/// <summary>
	/// 将所有的行都并且复制到PDF<see cref="PdfPageBase"/>里去<see cref="PdfTable"/>的实例到的点。
	/// </summary>
	/// <param name="canvas">表格将被输出到的<see cref="PdfCanvas"/> 。</param>
	/// <param name="location">的点<see cref="PointF"/>,这个点是表格的左上角。</param>
	public void LayoutAtPoint(PdfCanvas canvas, PointF location)
	{
		// An empty size means zero width and height. Layout widens a zero width to the right edge
		// of the client area, and LayoutOnPage stretches a zero height down to the page bottom
		// when a page is set.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.LayoutInBounds(canvas, bounds);
	}

	/// <summary>
	/// 将所++的行复制到一PDF的<see cref="PdfPageBase"/>里去<see cref="PdfTable"/>的实例的矩形处。
	/// </summary>
	/// <param name="canvas">表格将被输出到的<see cref="PdfCanvas"/> 。</param>
	/// <param name="bounds">一矩形 的<see cref="RectangleF"/>,表格在 其中被放置。</param>
	public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("canvas");
		}

		PdfLayoutParams parameters = new PdfLayoutParams();
		parameters.Bounds = bounds;
		// The canvas is kept in a field because Layout and every drawing helper fall back to it
		// whenever the parameters carry no page.
		this.layoutingCanvas = canvas;
		DoLayout(parameters);
	}

	/// <summary>
	/// 执行布局。
	/// </summary>
	/// <param name="parameters">布局参数。</param>
	protected override PdfLayoutResult Layout(PdfLayoutParams parameters)
	{
		if (parameters == null)
		{
			throw new ArgumentNullException("parameters");
		}

		// A format that is not a table format is wrapped so the column range and pagination
		// settings can be read the same way; a null format stays null.
		PdfTableLayoutFormat format = this.ForceFormat(parameters.Format);
		int count = this.Table.Columns.Count;

		if (format != null)
		{
			startColumn = format.StartColumnIndex;
			endColumn = format.EndColumnIndex;
		}
		// An end index of 0 means through the last column, so with 5 columns a format of 0..0
		// becomes 0..4.
		if (endColumn == 0)
		{
			endColumn = this.Table.Columns.Count - 1;
		}

		if (endColumn < startColumn)
		{
			throw new PdfTableException("布局的是空的");
		}

		// Both indexes must lie in [0, count), otherwise the layout is rejected; with 3 columns,
		// start 1 and end 3 throws.
		if (startColumn >= 0 && startColumn < count && endColumn >= 0 && endColumn < count)
		{
			if (endColumn - startColumn > count)
				throw new PdfTableException("布局的是空的");
		}
		else
		{
			throw new PdfTableException("布局的是空的");
		}

		// -2 matches no data row and not the caption header row (-1). This lets the one-time
		// push-to-next-page check in MeasureRow fire for whichever row first overflows.
		this.lastFitRowIndex = -2;
		// Pending remainders and span results are cleared so nothing from an earlier run leaks
		// into this one.
		this.drawsColumnTitles = null;
		this.drawsHeaderColumnSpanMaps = null;
		this.layoutingPage = parameters.Page;

		// Client size marks the bottom of the page or canvas, used in every overflow check below.
		this.clientSize = layoutingPage != null ? layoutingPage.GetClientSize() : layoutingCanvas.ClientSize;
		this.currentBounds = parameters.Bounds;

		PdfTableLayoutResult result = null;
		PageLayoutState pagePosition = null;

		if (format != null && parameters.Format.UsePaginateBounds)
		{
			currentBounds = this.GetPaginateBounds(parameters);
		}

		// A non-positive width means extend to the right edge of the client area. For example, a
		// client width of 595 with X 40 gives a width of 555; an X past the right edge throws.
		if (currentBounds.Width <= 0)
		{
			float width = clientSize.Width - currentBounds.X;
			if (width < 0)
			{
				throw new PdfTableException("布局的是空的");
			}
			currentBounds.Width = width;
		}

		parameters.Bounds = currentBounds;

		PdfTableStyle style = this.Table.Style;
		this.cellSpacing = style.CellSpacing;

		// When the header comes from the data rows, the first HeaderRowCount rows are the header,
		// so the body starts after them; LayoutOnPage goes back to row 0 to draw them as the
		// header.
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
		columnWidths = this.GetColumnWidths(parameters.Bounds);

		bool isFirstPage = true;

		// Each pass raises the begin-page event, which may change the bounds and the start row,
		// lays out one page and raises the end-page event. The loop stops on cancel or when the
		// page reports finished; otherwise it moves to the next page, resuming at the row where
		// this page stopped.
		while (true)
		{
			bool cancel = this.RaiseBeginPageLayout(layoutingPage, ref currentBounds, ref startRow);

			if (!cancel)
			{
				pagePosition = this.LayoutOnPage(startRow, parameters, isFirstPage);
				LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(pagePosition);
				cancel = endArgs != null ? endArgs.Cancel : false;
			}

			if (cancel || pagePosition.Finished)
			{
				result = this.CreateLayoutResult(pagePosition);
				break;
			}

			layoutingPage = this.GetNextPage(layoutingPage);
			this.clientSize = layoutingPage != null ? layoutingPage.GetClientSize() : layoutingCanvas.ClientSize;
			isFirstPage = false;
			startRow = pagePosition.CurrentRow;
			currentBounds = this.GetPaginateBounds(parameters);
			// A height of 0 makes LayoutOnPage fill down to the page bottom, so the top is reset
			// to the top of the new page.
			if (currentBounds.Height == 0)
			{
				currentBounds.Y = 0;
			}
		}

		return result;
	}

	/// <summary>
	/// Returns null for a null format, the same object for a table format, or a new table format
	/// built from any other text layout format.
	/// </summary>
	private PdfTableLayoutFormat ForceFormat(PdfTextLayout tableLayoutFormat)
	{
		PdfTableLayoutFormat format;

		format = tableLayoutFormat as PdfTableLayoutFormat;
		if (null != tableLayoutFormat && null == format)
		{
			format = new PdfTableLayoutFormat(tableLayoutFormat);
		}
		return format;
	}

	/// <summary>
	/// Packages the page, the bounds actually used, the next row to draw and the last row's string
	/// layout results.
	/// </summary>
	private PdfTableLayoutResult CreateLayoutResult(PageLayoutState pagePosition)
	{
		PdfPageBase page;
		RectangleF rectangle;

		if (null == pagePosition)
		{
			page = this.layoutingPage;
			rectangle = RectangleF.Empty;
		}
		else
		{
			page = pagePosition.LayoutingPage;
			rectangle = pagePosition.LayoutingBounds;
		}

		PdfTableLayoutResult result = new PdfTableLayoutResult(
			page,
			rectangle,
			pagePosition.CurrentRow,
			this.drawsHeaderColumnSpanMaps);

		return result;
	}

	/// <summary>
	/// rowHeightIndex is this page's first body row, and isHeader is true only on the first page.
	/// The returned state's CurrentRow is the row the next page must start at.
	/// </summary>
	private PageLayoutState LayoutOnPage(int rowHeightIndex, PdfLayoutParams PdfLayoutParams, bool isHeader)
	{
		RectangleF layoutingBounds;
		PdfTableStyle tableStyle;
		PdfPen borderPen;

		int currentRowHeightIndex = rowHeightIndex;

		layoutingBounds = this.currentBounds;
		// A zero height on a page means all the room from the top of the bounds down to the client
		// bottom.
		if (layoutingBounds.Height == 0 && layoutingPage != null)
		{
			layoutingBounds.Height = clientSize.Height - layoutingBounds.Y;
		}

		// startBounds keeps the outer top, so the final used height is measured from outside the
		// border.
		RectangleF startBounds = layoutingBounds;

		tableStyle = this.Table.Style;
		borderPen = tableStyle.BorderPen;
		if (borderPen != null)
		{
			layoutingBounds = DeflateBounds(layoutingBounds, borderPen, tableStyle.BorderOverlapStyle);
		}

		// One cell spacing is reserved at the right and bottom; each row then adds its own leading
		// spacing.
		layoutingBounds.Height -= cellSpacing;
		layoutingBounds.Width -= cellSpacing;

		float used = 0f;
		PageLayoutState pagePosition = new PageLayoutState();
		bool noSpace = false;

		bool drawHeader;
		if (tableStyle.ShowHeader)
		{
			// With ShowHeader, the header is drawn on the first page always and on later pages
			// only when RepeatHeader is set.
			drawHeader = isHeader ? true : tableStyle.RepeatHeader;
		}
		else
		{
			drawHeader = false;
		}

		bool headerFromColumns = tableStyle.HeaderSource != PdfHeaderSource.Rows;
		int headerRowCount = tableStyle.HeaderRowCount;

		// Header rows taken from the data are redrawn from row 0; with zero header rows, no header
		// is drawn.
		if (drawHeader && !headerFromColumns)
		{
			if (headerRowCount > 0)
			{
				currentRowHeightIndex = 0;
			}
			else
			{
				drawHeader = false;
			}
		}

		// savedTitles holds the remainders of a body row split at the previous page's bottom. They
		// are set aside while the header is drawn, because GetColumnTitles would otherwise return
		// them, and restored once the header is done.
		string[] savedTitles = drawsColumnTitles;
		if (drawHeader)
		{
			drawsColumnTitles = null;
		}

		PdfCanvas canvas = layoutingPage != null ? layoutingPage.Canvas : layoutingCanvas;

		bool isEnd;
		while (true)
		{
			string[] headers = null;

			// The caption header uses row index -1 so styles and events can tell it apart. If the
			// table has no captions, the header is dropped and the loop retries as a body row.
			if (drawHeader && headerFromColumns)
			{
				currentRowHeightIndex = -1;
				headers = this.Table.GetColumnCaptions();
				if (headers == null)
				{
					drawHeader = false;
					currentRowHeightIndex = rowHeightIndex;
					drawsColumnTitles = savedTitles;
					continue;
				}
				headers = this.ForceColumnTitles(headers);
			}
			else
			{
				headers = this.GetColumnTitles(currentRowHeightIndex, PdfLayoutParams);
			}

			isEnd = headers == null;
			if (headers == null)
			{
				pagePosition.Finished = true;
			}
			else
			{
				// Each row gets leading cell spacing above it.
				layoutingBounds.Y += cellSpacing;
				layoutingBounds.Height -= cellSpacing;
				bool breakRow = this.LayoutRow(PdfLayoutParams, ref currentRowHeightIndex, headers, layoutingBounds, out used, drawHeader, out isEnd);
				layoutingBounds.Y += used;
				layoutingBounds.Height -= used;
				isEnd |= breakRow;
				// A row that got no height while it was this page's first row or a header row
				// cannot fit anywhere. The loop ends, and the method throws after drawing the
				// border instead of paging forever.
				noSpace |= used <= 0 && (rowHeightIndex == currentRowHeightIndex || drawHeader);
				isEnd |= noSpace;
			}

			if (isEnd)
			{
				break;
			}

			// After the single caption row, or once the last header row is drawn, layout switches
			// back to body rows at this page's start row and restores the pending remainders.
			if (drawHeader && (headerFromColumns || currentRowHeightIndex >= headerRowCount))
			{
				drawHeader = false;
				currentRowHeightIndex = rowHeightIndex;
				drawsColumnTitles = savedTitles;
			}
		}

		// Closing spacing below the last row and the border width are added into the used height.
		if (used > 0)
		{
			layoutingBounds.Y += cellSpacing;
		}
		if (borderPen != null)
		{
			layoutingBounds.Y += borderPen.Width;
		}

		pagePosition.LayoutingPage = layoutingPage;
		pagePosition.StartRowIndex = rowHeightIndex;
		pagePosition.CurrentRow = currentRowHeightIndex;
		pagePosition.LayoutingBounds = startBounds;
		// The used height runs from the outer top to the current Y; a start Y of 50 and a final Y
		// of 250 give 200.
		pagePosition.LayoutingBounds.Height = layoutingBounds.Y - startBounds.Y;

		RectangleF borderBounds = pagePosition.LayoutingBounds;
		if (borderPen != null)
		{
			// With overlap, half a pen width is taken off the height and then the rectangle is
			// deflated by half a pen on each side, so the stroke is drawn within the used area.
			if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = DeflateBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}

		// The border is drawn only when its bottom lies above the client bottom. Its transparency
		// is the pen alpha scaled to 0..1, so alpha 255 gives 1.
		if (borderPen != null && borderBounds.Bottom < clientSize.Height)
		{
			float penAlobe = ((float)(borderPen.Color.A) / 255F);
			canvas.Save();

			canvas.SetTransparency(penAlobe);
			canvas.DrawRectangle(borderPen, borderBounds);
			canvas.Restore();
		}

		// With no format, or with OnePage layout, the page is marked finished, so Layout stops
		// after one page even if rows remain.
		bool onePage = PdfLayoutParams.Format == null ? true : PdfLayoutParams.Format.Layout == PdfLayoutType.OnePage;
		pagePosition.Finished |= onePage;

		// Fails when nothing fitted, or when the loop ended still in header mode with text left
		// over.
		if (noSpace || (drawsColumnTitles != null && drawHeader))
		{
			throw new PdfTableException("表格布局失败");
		}

		return pagePosition;
	}

	/// <summary>
	/// Slices a row's texts to the column range; for example, start 1 and end 3 keeps elements 1, 2
	/// and 3. The 0..0 case passes the array through whole.
	/// </summary>
	private string[] ForceColumnTitles(string[] ColumnTitles)
	{
		string[] titles;

		if ((null == ColumnTitles) || (0 == startColumn && 0 == endColumn))
		{
			titles = ColumnTitles;
		}
		else
		{
			int length = endColumn - startColumn + 1;
			titles = new string[length];
			Array.Copy(ColumnTitles, startColumn, titles, 0, length);
		}

		return titles;
	}

	/// <summary>
	/// Overlap shrinks the rectangle by half a pen on each side, one pen in total; Inside shrinks
	/// it by a full pen on each side. A 2-point pen with Inside turns (0,0,100,50) into
	/// (2,2,96,46).
	/// </summary>
	private static RectangleF DeflateBounds(RectangleF bounds, PdfPen borderPen, PdfBorderOverlapStyle borderOverlapStyle)
	{
		if (null == borderPen)
		{
			return bounds;
		}

		float widht = borderPen.Width;

		if (PdfBorderOverlapStyle.Overlap == borderOverlapStyle)
		{
			float halfWidth = widht / 2;
			bounds.X += halfWidth;
			bounds.Y += halfWidth;
			bounds.Width -= widht;
			bounds.Height -= widht;
		}
		else if (PdfBorderOverlapStyle.Inside == borderOverlapStyle)
		{
			float subtractWidth = widht * 2;
			bounds.X += widht;
			bounds.Y += widht;
			bounds.Width -= subtractWidth;
			bounds.Height -= subtractWidth;
		}
		else
		{
			throw new ArgumentException("未知的PdfBorderOverlapStyle");
		}

		return bounds;
	}

	/// <summary>
	/// Measures and draws one row at bounds.Y. Returns true when the row must continue on the next
	/// page. Row is advanced only when every cell's text was drawn completely; isEnd reports a
	/// handler's cancel.
	/// </summary>
	private bool LayoutRow(PdfLayoutParams parameters, ref int Row, string[] Titles, RectangleF bounds, out float Height, bool isHeader, out bool isEnd)
	{
		int columnCount = this.columnWidths.Length;

		PdfStringLayoutResult[] layoutResults = null;
		bool isHeaderStyle;
		PdfCellStyle cellStyle = this.GetCellStyle(Row, isHeader, out isHeaderStyle);

		BeginRowLayoutEventArgs rowBeginLayoutSpan = this.RaiseBeginRowLayout(Row, cellStyle);
		bool skipColumn = false;
		// The span map is reset for every row, and only a begin-row handler can supply one.
		this.headerColumnSpanCounters = null;

		Height = 0;

		if (rowBeginLayoutSpan != null)
		{
			isEnd = rowBeginLayoutSpan.Cancel;
			skipColumn = rowBeginLayoutSpan.Skip;
			this.headerColumnSpanCounters = rowBeginLayoutSpan.ColumnSpanMap;
			cellStyle = rowBeginLayoutSpan.CellStyle;
			this.NormalizeColumnSpanMap();
			Height = Math.Max(rowBeginLayoutSpan.MinimalHeight, Height);
		}
		else
		{
			isEnd = false;
		}

		if (!isEnd)
		{
			float rowHeight = this.MeasureRow(parameters, Row, Titles, bounds, out layoutResults, cellStyle);
			if (rowHeight > 0)
			{
				Height = Math.Max(rowHeight, Height);
			}
			else
			{
				Height = rowHeight;
			}
			this.drawsHeaderColumnSpanMaps = layoutResults;
		}

		// If nothing is to be drawn or the row was cancelled, the result is true when any cell
		// kept text, when no layouts exist (a cancelled row), or when the top is at or beyond the
		// client bottom.
		if (Height <= 0 || isEnd)
		{
			bool isRepaginate = this.HasRemainder(layoutResults);
			isRepaginate |= clientSize.Height - bounds.Y <= 0;
			return isRepaginate;
		}

		bounds.Height = Height;
		float bottom = bounds.Y + bounds.Height;
		// A row that would cross the page bottom is not drawn at all; Row is left unchanged so the
		// next page starts with it.
		if (bottom > clientSize.Height && layoutingPage != null)
		{
			return true;
		}

		bool hasRemainder = false;
		RectangleF layoutBounds = bounds;

		PdfCanvas currentCanvas;
		currentCanvas = (layoutingPage != null) ? layoutingPage.Canvas : layoutingCanvas;

		int skippedCells = 0;

		if (skipColumn)
		{
			Height = 0;
		}
		else
		{
			for (int currentColumn = 0; currentColumn < columnCount; currentColumn++)
			{
				layoutBounds.Width = this.GetCellWidth(currentColumn);

				// Cells covered by a span get no spacing, no advance and no events; their layout
				// entry is an empty placeholder.
				bool spanned = this.headerColumnSpanCounters != null ? this.headerColumnSpanCounters[currentColumn] < 0 : false;
				string text = Titles[currentColumn];
				bool skipCell = false;

				if (!spanned)
				{
					layoutBounds.X += cellSpacing;
					BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(currentCanvas, Row, currentColumn, layoutBounds, text);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}

				PdfStringLayoutResult layoutResult = layoutResults[currentColumn];

				if (!skipCell && !layoutResult.Empty)
				{
					bool ignoreColumnFormat = false;
					if (rowBeginLayoutSpan != null)
					{
						ignoreColumnFormat = rowBeginLayoutSpan.IgnoreColumnFormat;
					}
					// A header drawn with the header style uses the style's string format instead
					// of the column's.
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					layoutResult = this.CreateTextLayoutResult(layoutResult, layoutBounds, Row, currentColumn, cellStyle, ignoreColumnFormat);
				}

				if (!spanned)
				{
					this.RaiseEndCellLayout(currentCanvas, Row, currentColumn, layoutBounds, text);
				}

				string remainder = layoutResult.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}
				// Each entry is replaced by its remainder (null or empty when it all fit), so
				// Titles becomes the text still pending for the next page.
				Titles[currentColumn] = remainder;

				if (!spanned)
				{
					layoutBounds.X += layoutBounds.Width;
				}
			}
		}

		// If handlers skipped every cell, the row counts as zero height and the next row starts at
		// the same Y.
		if (skippedCells == columnCount)
		{
			Height = 0;
		}

		if (hasRemainder)
		{
			drawsColumnTitles = Titles;
		}
		else
		{
			drawsColumnTitles = null;
			Row = Row + 1;
		}

		// isEnd is overwritten with the end-row handler's cancel flag.
		isEnd = this.RaiseEndRowLayout(Row, !hasRemainder, bounds);
		return hasRemainder;
	}

	/// <summary>
	/// Marks every column covered by a span with -1: [3,0,0,1] becomes [3,-1,-1,1]. Entries of 0 or
	/// 1 are single cells, and a negative entry given outside a span throws.
	/// </summary>
	private void NormalizeColumnSpanMap()
	{
		if (headerColumnSpanCounters == null)
		{
			return;
		}

		int length = headerColumnSpanCounters.Length;
		for (int beginndex = 0; beginndex < length; beginndex++)
		{
			int span = headerColumnSpanCounters[beginndex];
			if (span > 1)
			{
				int end = span + beginndex;
				beginndex++;
				while (beginndex < end && beginndex < length)
				{
					headerColumnSpanCounters[beginndex] = -1;
					beginndex++;
				}
				beginndex--;
			}
			else if (span < 0)
			{
				throw new PdfTableException("非法的操作");
			}
		}
	}

	/// <summary>
	/// A null array counts as a remainder, so cancelled or unmeasured rows ask for another page.
	/// </summary>
	private bool HasRemainder(PdfStringLayoutResult[] layoutResult)
	{
		PdfStringLayoutResult everyLayoutResult;
		int counts;
		int startNum;

		if (null == layoutResult)
		{
			return true;
		}

		counts = layoutResult.Length;
		everyLayoutResult = null;

		for (startNum = 0; startNum < counts; startNum++)
		{
			everyLayoutResult = layoutResult[startNum];
			if (everyLayoutResult.Remainder != null && everyLayoutResult.Remainder != string.Empty)
			{
				// 存在到新的页面
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Row height is the tallest cell text measured within the cell widths and the available
	/// height, with border and padding removed first and added back after. It returns 0, with every
	/// text kept as a remainder, when the row is pushed to the next page.
	/// </summary>
	private float MeasureRow(PdfLayoutParams parameters, int Row, string[] ColumnTitles, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int columnCount = ColumnTitles.Length;
		float rowheight = 0f;

		if (layoutingPage != null)
		{
			// On a page, the available height is capped at the distance to the client bottom;
			// without a page it stays 0.
			rowheight = Math.Min(clientSize.Height - bounds.Y, bounds.Height);
		}

		SizeF adjustedSize = new SizeF(columnWidths[0], rowheight);
		float borderWidth = cellStyle.BorderPen != null ? cellStyle.BorderPen.Width : 0f;
		float cellPadding = this.Table.Style.CellPadding;
		bool overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		rowheight = 0f;
		// Border is taken once for overlap and twice otherwise, and padding twice. Height 100 with
		// a 1-point border (no overlap) and padding 2 leaves 100 - 2 - 4 = 94.
		adjustedSize.Height = AdjustSize(adjustedSize.Height, borderWidth, overlap);
		if (cellPadding > 0)
		{
			adjustedSize.Height = AdjustSize(adjustedSize.Height, cellPadding, false);
		}

		results = new PdfStringLayoutResult[columnCount];
		PdfColumnCollection columns = this.Table.Columns;

		for (int currentColumn = 0; currentColumn < columnCount; currentColumn++)
		{
			PdfStringLayoutResult layoutResult = null;

			if (this.headerColumnSpanCounters != null && this.headerColumnSpanCounters[currentColumn] < 0)
			{
				layoutResult = new PdfStringLayoutResult();
				layoutResult.actualSize = SizeF.Empty;
				results[currentColumn] = layoutResult;
				continue;
			}

			string text = ColumnTitles[currentColumn];
			adjustedSize.Width = this.GetCellWidth(currentColumn);
			adjustedSize.Width = AdjustSize(adjustedSize.Width, borderWidth, overlap);
			if (cellPadding > 0)
			{
				adjustedSize.Width = AdjustSize(adjustedSize.Width, cellPadding, false);
			}

			// Null becomes the empty string; an empty text becomes a single space, so it goes
			// through layout as a line of text.
			if (text == null)
			{
				text = string.Empty;
			}
			else if (text.Equals(string.Empty))
			{
				text = " ";
			}

			PdfStringLayouter layouter = new PdfStringLayouter();
			PdfStringFormat stringFormat = columns[currentColumn].StringFormat;
			if (stringFormat == null)
			{
				stringFormat = cellStyle.StringFormat;
			}
			layoutResult = layouter.Layout(text, cellStyle.Font, stringFormat, adjustedSize);

			// If the table cannot cross pages, any remainder pushes the row to the next page; if
			// it can, only a FitElement break does. lastFitRowIndex allows this once per row, so a
			// row too tall even for a fresh page is then split instead of moving forever.
			bool moveToNextPage = parameters.Format == null ? false : parameters.Format.Break == PdfLayoutBreakType.FitElement;
			string remainder = layoutResult.Remainder;
			if (!this.Table.AllowCrossPages)
			{
				moveToNextPage = !string.IsNullOrEmpty(remainder);
			}
			else
			{
				moveToNextPage &= !string.IsNullOrEmpty(remainder);
			}

			if (moveToNextPage && lastFitRowIndex != Row)
			{
				this.FillWithTexts(results, columnCount, ColumnTitles);
				lastFitRowIndex = Row;
				rowheight = 0f;
				return rowheight;
			}

			// With no vertical room on a page, the whole text becomes the remainder and adds no
			// height.
			if (adjustedSize.Height <= 0 && layoutingPage != null)
			{
				layoutResult = new PdfStringLayoutResult();
				layoutResult.remainder = text;
				layoutResult.actualSize = SizeF.Empty;
			}
			else
			{
				rowheight = Math.Max(layoutResult.ActualSize.Height, rowheight);
			}

			results[currentColumn] = layoutResult;
		}

		// The tallest text is capped to the bounds on a page, and then padding and border are
		// added back, since a negative width makes AdjustSize grow the size. Text 20 with padding
		// 2 and a 1-point border (no overlap) gives 20 + 4 + 2 = 26.
		if (rowheight > 0)
		{
			if (layoutingPage != null)
			{
				rowheight = Math.Min(bounds.Height, rowheight);
			}
			if (cellPadding > 0)
			{
				rowheight = AdjustSize(rowheight, -cellPadding, false);
			}
			rowheight = AdjustSize(rowheight, -borderWidth, overlap);
		}

		return rowheight;
	}

	/// <summary>
	/// Sets each cell's full text as its remainder with an empty size, so the whole row is redrawn
	/// later.
	/// </summary>
	private void FillWithTexts(PdfStringLayoutResult[] results, int count, string[] texts)
	{
		for (int index = 0; index < count; index++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.remainder = texts[index];
			result.actualSize = SizeF.Empty;
			results[index] = result;
		}
	}

	/// <summary>
	/// A span greater than 1 adds the following widths plus one spacing per gap, and marks those
	/// columns -1. Widths 50, 60, 70 with spacing 2 and span 3 give 184. Spans apply only when the
	/// map has one entry per width.
	/// </summary>
	private float GetCellWidth(int column)
	{
		float width = columnWidths[column];

		if (headerColumnSpanCounters != null && headerColumnSpanCounters.Length == columnWidths.Length)
		{
			int span = headerColumnSpanCounters[column];
			if (span > 1)
			{
				int length = headerColumnSpanCounters.Length;
				int end = span + column;
				float spacing = this.Table.Style.CellSpacing;
				for (int index = column + 1; index < end && index < length; index++)
				{
					width += columnWidths[index] + spacing;
					headerColumnSpanCounters[index] = -1;
				}
			}
		}

		return width;
	}

	/// <summary>
	/// A negative width grows the size; the result never drops below 0.
	/// </summary>
	private static float AdjustSize(float size, float width, bool overlap)
	{
		if (overlap)
		{
			size -= width;
		}
		else
		{
			size -= width * 2f;
		}

		if (size < 0)
		{
			size = 0f;
		}

		return size;
	}

	/// <summary>
	/// Header rows use the header style, odd rows the alternate style and even rows the default; a
	/// missing style falls back to the default, and isHeaderStyle is cleared then. Row 3 gets the
	/// alternate style.
	/// </summary>
	private PdfCellStyle GetCellStyle(int Row, bool isHeader, out bool isHeaderStyle)
	{
		PdfCellStyle cellStyle = default(PdfCellStyle);

		PdfTableStyle tableStyle;
		tableStyle = this.Table.Style;

		isHeaderStyle = false;

		// 如果是标题标题行
		if (isHeader)
		{
			cellStyle = tableStyle.HeaderStyle;
			isHeaderStyle = true;
		}
		else if ((Row & 1) > 0)
		{
			cellStyle = tableStyle.AlternateStyle;
		}
		else
		{
			cellStyle = tableStyle.DefaultStyle;
		}

		if (cellStyle == null)
		{
			cellStyle = tableStyle.DefaultStyle;
			isHeaderStyle = false;
		}

		return cellStyle;
	}

	/// <summary>
	/// Width left for columns is the bounds width minus spacing on both sides of every column (n +
	/// 1 gaps) and the border, counted twice for Inside. 500 wide, spacing 2, 4 columns and a
	/// 1-point Inside pen leave 500 - 10 - 2 = 488.
	/// </summary>
	private float[] GetColumnWidths(RectangleF bounds)
	{
		float borderWidth;
		int columnCount = endColumn - startColumn + 1;

		PdfTableStyle tableStyle = this.Table.Style;

		PdfPen borderPen = tableStyle.BorderPen;

		if (borderPen != null)
		{
			borderWidth = borderPen.Width;
		}
		else
		{
			borderWidth = 0f;
		}

		if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
			borderWidth *= 2;
		float width = bounds.Width - tableStyle.CellSpacing * (columnCount + 1) - borderWidth;

		float[] result = this.Table.Columns.GetColumnWidths(width, startColumn, endColumn);

		return result;
	}

	/// <summary>
	/// Pending remainders from a split row come first; only when none exist is the row's data
	/// fetched and sliced to the column range.
	/// </summary>
	private string[] GetColumnTitles(int currentRow, PdfLayoutParams parameters)
	{
		string[] columnTitles;
		if (drawsColumnTitles == null)
		{
			columnTitles = this.Table.GetRowData(ref currentRow);
			// 和column布局匹配
			columnTitles = this.ForceColumnTitles(columnTitles);
		}
		else
		{
			columnTitles = drawsColumnTitles;
		}
		return columnTitles;
	}

	/// <summary>
	/// Draws the cell background, then its border, then the text inside the bounds after they are
	/// shrunk by the border and the padding. Without overlap, the bounds are first pulled in by
	/// half a pen so the stroke stays inside the cell.
	/// </summary>
	private PdfStringLayoutResult CreateTextLayoutResult(PdfStringLayoutResult text, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle style, bool ignoreColumnFormat)
	{
		PdfCanvas graphics;
		bool overlap;
		float width;
		PdfPen borderPen;
		PdfBrush backgroundBrush;
		PdfColumn column;
		PdfStringFormat stringFormat;

		if (layoutingPage != null)
		{
			graphics = layoutingPage.Canvas;
		}
		else
		{
			graphics = layoutingCanvas;
		}

		overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		width = this.Table.Style.CellPadding;
		borderPen = style.BorderPen;
		backgroundBrush = style.BackgroundBrush;

		if (headerColumnSpanCounters != null && headerColumnSpanCounters[columnIndex] == -1)
		{
			return new PdfStringLayoutResult();
		}

		if (!overlap)
		{
			bounds = DeflateBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}

		// 这里是绘制背景色
		if (null != backgroundBrush)
		{
			float backgroundBrushAlobe = this.GetBrushTransparency(backgroundBrush);
			graphics.Save();

			graphics.SetTransparency(backgroundBrushAlobe);
			graphics.DrawRectangle(null, backgroundBrush, bounds);
			graphics.Restore();
		}

		if (null != borderPen)
		{
			float penAlobe = ((float)(borderPen.Color.A) / 255F);
			graphics.Save();

			graphics.SetTransparency(penAlobe);
			graphics.DrawRectangle(borderPen, null, bounds);
			graphics.Restore();
		}

		bounds = DeflateBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

		if (width > 0)
		{
			bounds.X += width;
			bounds.Y += width;
			bounds.Width -= 2 * width;
			bounds.Height -= 2 * width;
		}

		if (text.Empty)
		{
			return text;
		}

		column = this.Table.Columns[columnIndex];
		stringFormat = ignoreColumnFormat ? style.StringFormat : column.StringFormat;
		if (null == stringFormat)
		{
			stringFormat = style.StringFormat;
		}

		RectangleF textBounds = bounds;
		// If padding collapsed the width or height to zero or less, that axis falls back to the
		// layout bounds of the measured text size.
		RectangleF layoutBounds = graphics.GetLayoutBounds(text.ActualSize, textBounds.X, textBounds.Y, stringFormat);
		if (textBounds.Width <= 0)
		{
			textBounds.X = layoutBounds.X;
			textBounds.Width = layoutBounds.Width;
		}
		if (textBounds.Height <= 0)
		{
			textBounds.Y = layoutBounds.Y;
			textBounds.Height = layoutBounds.Height;
		}

		graphics.DrawStringLayoutResult(text, style.Font, style.TextPen, style.TextBrush, textBounds, stringFormat);

		return text;
	}

	/// <summary>
	/// Solid brushes give their alpha. Gradients give the start color's alpha, or the first
	/// interpolation color's alpha when both linear colors are empty or fully transparent. Any
	/// other brush gives 1.
	/// </summary>
	private float GetBrushTransparency(PdfBrush brush)
	{
		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
		float alpha = 1f;

		if (solidBrush != null)
		{
			alpha = solidBrush.Color.A / 255f;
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
				startColor = gradientBrush.InterpolationColors.Colors[0];
			}

			alpha = startColor.A / 255f;
		}

		return alpha;
	}

	/// <summary>
	/// A handler may cancel the page, move its bounds or change the start row; all three are
	/// written back to the caller.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;

		if (this.Element.RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs e = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
			this.Element.OnBeginPageLayout(e);
			cancel = e.Cancel;
			bounds = e.Bounds;
			startRow = e.StartRowIndex;
		}

		return cancel;
	}

	/// <summary>
	/// With no pending remainder, CurrentRow is already the next row, so the last completed row is
	/// one less; a row split across pages counts as this page's end row.
	/// </summary>
	private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState pagePosition)
	{
		LightTableEndPageLayoutEventArgs args = null;

		if (this.Element.RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = this.CreateLayoutResult(pagePosition);
			int endRow = pagePosition.CurrentRow;
			if (drawsColumnTitles == null)
			{
				endRow--;
			}
			args = new LightTableEndPageLayoutEventArgs(result, pagePosition.StartRowIndex, endRow);
			this.Element.OnEndPageLayout(args);
		}

		return args;
	}

	private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs args = null;

		if (this.Table.RaiseBeginRowLayout)
		{
			args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			this.Table.OnBeginRowLayout(args);
		}

		return args;
	}

	private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
	{
		bool cancel = false;

		if (this.Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
			this.Table.OnEndRowLayout(args);
			cancel = args.Cancel;
		}

		return cancel;
	}

	private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs args = null;

		if (this.Table.RaiseBeginCellLayout)
		{
			args = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
			this.Table.OnBeginCellLayout(args);
		}

		return args;
	}

	private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		if (this.Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
			this.Table.OnEndCellLayout(args);
		}
	}

	/// <summary>
	/// Result of laying out one page: the page, the used bounds, whether layout is done, and the
	/// first and next row indexes.
	/// </summary>
	private class PageLayoutState
	{
		public PdfPageBase LayoutingPage;
		public RectangleF LayoutingBounds;
		public bool Finished;
		public int StartRowIndex;
		public int CurrentRow;

		public PageLayoutState()
		{
		}
	}
}
