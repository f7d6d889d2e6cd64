/*
 * Lays out a table's rows onto one or more pages, or onto a bare canvas, drawing each cell's
 * background, border and text as it goes. Layout works out the column range, the bounds and the
 * column widths once, then loops page by page through LayoutOnPage. LayoutOnPage fetches each
 * row's text, header first when needed, and passes it to LayoutRow, which measures it with
 * MeasureRow and draws it with DrawCell. The calls share state through fields such as
 * CurrentBounds, PageSize, ColumnWidths, SpanMap and RemainingText; RemainingText holds the
 * unfitted text of a split row until the next page. Page, row and cell events are raised only when
 * the matching Raise flag is set, and their arguments can cancel, skip or reshape the layout.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class PdfTableLayouter : ElementLayouter {
	/// <summary>
	/// Casts the result of jkh() to PdfTable, so it is null when that element is some other type.
	/// </summary>
	public PdfTable Table
	{
		get
		{
			return (jkh() as PdfTable);
		}
	}

	internal PdfTableLayouter(PdfTable table)
		: base(table)
	{
	}

	/// <summary>
	/// The bounds have zero size, so Layout widens the width to the rest of the client width from
	/// location.X; a zero height is filled in only when a page is present.
	/// </summary>
	public void DrawAt(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Draw(canvas, bounds);
	}

	/// <summary>
	/// Canvas2 is set before jkk runs, so a layout without a page reads its client size from this
	/// canvas and draws onto it.
	/// </summary>
	public void Draw(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			string text = "";
			throw new ArgumentNullException(PdfNamedAction.b(text, 10));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		Canvas2 = canvas;
		jkk(pdfLayoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		PdfTableLayoutFormat format = GetFormat(param.Format);
		if (format != null)
		{
			StartColumn = format.StartColumnIndex;
			EndColumn = format.EndColumnIndex;
		}
		// An EndColumn of 0 means "through the last column": with 5 columns and a format giving
		// 0..0, EndColumn becomes 4.
		if (EndColumn == 0)
		{
			EndColumn = Table.Columns.Count - 1;
		}
		if (EndColumn < StartColumn)
		{
			throw new PdfTableException(PdfNamedAction.b("", 15));
		}
		int columnCount = Table.Columns.Count;
		if (StartColumn < 0 || StartColumn >= columnCount || EndColumn >= columnCount || EndColumn - StartColumn > columnCount)
		{
			throw new PdfTableException(PdfNamedAction.b("", 15));
		}
		// -2 never matches a real row or the -1 used for column headers, so MeasureRow's
		// move-the-whole-row rule starts fresh for every layout.
		LastRowIndex = -2;
		RemainingText = null;
		CarryOverResults = null;
		CurrentPage = param.Page;
		PageSize = ((CurrentPage != null) ? CurrentPage.GetClientSize() : Canvas2.ClientSize);
		CurrentBounds = param.Bounds;
		RowLayoutState state = null;
		if (format != null && param.Format.UsePaginateBounds)
		{
			CurrentBounds = jkh(param);
		}
		// A non-positive width is replaced by the space left on the page: page width 595 and X 40
		// give a width of 555.
		if (CurrentBounds.Width <= 0f)
		{
			float width = PageSize.Width - CurrentBounds.X;
			if (width < 0f)
			{
				throw new PdfTableException(PdfNamedAction.b("", 15));
			}
			CurrentBounds.Width = width;
		}
		param.Bounds = CurrentBounds;
		PdfTableStyle style = Table.Style;
		CellSpacing = style.CellSpacing;
		// When header rows come from the data, body rows start after them; with HeaderRowCount 2
		// the first body row is 2.
		int startRow = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
		// Widths come from the first page's bounds and are reused unchanged on every later page.
		ColumnWidths = CalculateColumnWidths(param.Bounds);
		bool firstPage = true;
		// Each pass lays out one page; later passes move to the page returned by jkk and resume at
		// the row after the last one placed.
		while (true)
		{
			bool cancel = OnBeginPageLayout(CurrentPage, ref CurrentBounds, ref startRow);
			if (!cancel)
			{
				state = LayoutOnPage(startRow, param, firstPage);
				LightTableEndPageLayoutEventArgs endArgs = OnEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// A cancel from either page event, or a state marked complete, ends the layout.
			if (cancel || state.Complete)
			{
				break;
			}
			CurrentPage = jkk(CurrentPage);
			PageSize = ((CurrentPage != null) ? CurrentPage.GetClientSize() : Canvas2.ClientSize);
			firstPage = false;
			startRow = state.NextRowIndex;
			CurrentBounds = jkh(param);
			// A zero height on the next page resets Y to 0, so LayoutOnPage fills the height from
			// the top of the page down.
			if (CurrentBounds.Height == 0f)
			{
				CurrentBounds.Y = 0f;
			}
		}
		PdfTableLayoutResult result = GetLayoutResult(state);
		return result;
	}

	private PdfTableLayoutFormat GetFormat(PdfTextLayout format)
	{
		// A null format stays null; any other non-table format is wrapped in a
		// PdfTableLayoutFormat.
		PdfTableLayoutFormat pdfTableLayoutFormat = format as PdfTableLayoutFormat;
		if (format != null && pdfTableLayoutFormat == null)
		{
			pdfTableLayoutFormat = new PdfTableLayoutFormat(format);
		}
		return pdfTableLayoutFormat;
	}

	private PdfTableLayoutResult GetLayoutResult(RowLayoutState state)
	{
		PdfPageBase pdfPageBase = (state != null) ? state.Page2 : CurrentPage;
		RectangleF rectangleF = (state != null) ? state.Bounds2 : RectangleF.Empty;
		PdfTableLayoutResult pdfTableLayoutResult = new PdfTableLayoutResult(pdfPageBase, rectangleF, state.NextRowIndex, CarryOverResults);
		return pdfTableLayoutResult;
	}

	/// <summary>
	/// Draws as many rows as fit into CurrentBounds, first any header rows, then body rows from
	/// startRow. The returned state holds the used bounds and the next row index.
	/// </summary>
	private RowLayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRow;
		RectangleF bounds = CurrentBounds;
		// With no page the height stays zero, and MeasureRow then neither clips rows to it nor to
		// a page bottom.
		if (bounds.Height == 0f && CurrentPage != null)
		{
			bounds.Height = PageSize.Height - bounds.Y;
		}
		RectangleF startBounds = bounds;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = ApplyBorderOverlap(bounds, borderPen, style.BorderOverlapStyle);
		}
		// One spacing is reserved for the trailing gap, because each row adds its own leading
		// spacing before it is laid out.
		bounds.Height -= CellSpacing;
		bounds.Width -= CellSpacing;
		float rowHeight = 0f;
		RowLayoutState state = new RowLayoutState();
		bool noProgress = false;
		bool drawHeader;
		if (!style.ShowHeader)
		{
			drawHeader = false;
		}
		else if (firstPage)
		{
			drawHeader = true;
		}
		else
		{
			drawHeader = style.RepeatHeader;
		}
		bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
		int headerRowCount = style.HeaderRowCount;
		// Header rows taken from the data are drawn from row 0; a non-positive HeaderRowCount
		// turns the header off.
		if (drawHeader && !headerFromColumns)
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
		// Clearing RemainingText while the header is drawn makes GetRowText read the header rows
		// afresh; the saved split-row text is restored when the body starts.
		string[] savedRemaining = RemainingText;
		if (drawHeader)
		{
			RemainingText = null;
		}
		PdfCanvas canvas = (CurrentPage != null) ? CurrentPage.Canvas : Canvas2;
		while (true)
		{
			string[] rowText;
			// Column headers use row index -1. If awbd gives null there is no header, so the loop
			// switches straight to the body rows.
			if (drawHeader && headerFromColumns)
			{
				rowIndex = -1;
				rowText = Table.awbd();
				if (rowText == null)
				{
					drawHeader = false;
					rowIndex = startRow;
					RemainingText = savedRemaining;
					continue;
				}
				rowText = TrimColumns(rowText);
			}
			else
			{
				rowText = GetRowText(rowIndex, param);
			}
			// Null row text means the rows have run out, which completes the table.
			bool stop = rowText == null;
			if (stop)
			{
				state.Complete = true;
			}
			else
			{
				bounds.Y += CellSpacing;
				bounds.Height -= CellSpacing;
				bool cancel;
				bool hasRemainder = LayoutRow(param, ref rowIndex, rowText, bounds, out rowHeight, drawHeader, out cancel);
				stop = cancel;
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				stop |= hasRemainder;
				// A row that takes no height while it is the page's first row, or while it is a
				// header row, means nothing can fit. This stops the loop and later raises an
				// exception, rather than moving to a new page forever.
				noProgress |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
				stop |= noProgress;
			}
			if (stop)
			{
				break;
			}
			// The header ends after the single column-header row, or once the row headers reach
			// HeaderRowCount. Layout then jumps to startRow.
			if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
			{
				drawHeader = false;
				rowIndex = startRow;
				RemainingText = savedRemaining;
			}
		}
		// The trailing gap is added only if the last row actually took up height.
		if (rowHeight > 0f)
		{
			bounds.Y += CellSpacing;
		}
		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}
		state.Page2 = CurrentPage;
		state.Params = startRow;
		state.NextRowIndex = rowIndex;
		state.Bounds2 = startBounds;
		// The used height runs from the original top to the current Y: start Y 50 and final Y 310
		// give 260.
		state.Bounds2.Height = bounds.Y - startBounds.Y;
		RectangleF borderBounds = state.Bounds2;
		// The outer border is drawn after the rows so it sits on top of them. It is skipped when
		// its bottom would reach past the page height.
		if (borderPen != null)
		{
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = ApplyBorderOverlap(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
			if (borderBounds.Bottom < PageSize.Height)
			{
				PdfRGBColor color = borderPen.Color;
				float alpha = color.A / 255f;
				canvas.Save();
				canvas.SetTransparency(alpha);
				canvas.DrawRectangle(borderPen, borderBounds);
				canvas.Restore();
			}
		}
		// With no format, or a OnePage layout, the table is treated as complete after its first
		// page.
		bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
		state.Complete |= onePage;
		// Throws when no progress was made, or when a header row had to be split.
		if (noProgress || (RemainingText != null && drawHeader))
		{
			throw new PdfTableException(PdfNamedAction.b("", 18));
		}
		return state;
	}

	/// <summary>
	/// Copies only the selected columns: with Start 1 and End 3, three entries from index 1. A 0..0
	/// range leaves the row as it is.
	/// </summary>
	private string[] TrimColumns(string[] row)
	{
		string[] result = row;
		if (row != null && (EndColumn != 0 || StartColumn != 0))
		{
			int count = EndColumn - StartColumn + 1;
			result = new string[count];
			Array.Copy(row, StartColumn, result, 0, count);
		}
		return result;
	}

	/// <summary>
	/// Overlap centres the pen on the edge; a 2-wide pen moves the edges in by 1 and cuts the size
	/// by 2. Inside moves them in by 2 and cuts the size by 4. Any other style throws.
	/// </summary>
	private static RectangleF ApplyBorderOverlap(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
	{
		if (pen == null)
		{
			return bounds;
		}
		float width = pen.Width;
		switch (overlapStyle)
		{
		case PdfBorderOverlapStyle.Overlap:
		{
			float half = width / 2f;
			bounds.X += half;
			bounds.Y += half;
			bounds.Width -= width;
			bounds.Height -= width;
			break;
		}
		case PdfBorderOverlapStyle.Inside:
		{
			float doubled = width * 2f;
			bounds.X += width;
			bounds.Y += width;
			bounds.Width -= doubled;
			bounds.Height -= doubled;
			break;
		}
		default:
		{
			string text = "";
			throw new ArgumentException(PdfNamedAction.b(text, 8));
		}
		}
		return bounds;
	}

	/// <summary>
	/// Returns true when the row could not be fully placed on this page, which ends LayoutOnPage's
	/// loop. rowIndex moves on only when no text is left over.
	/// </summary>
	private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] rowText, RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
	{
		int columnCount = ColumnWidths.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		PdfCellStyle cellStyle = GetRowStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs beginArgs = OnBeginRowLayout(rowIndex, cellStyle);
		bool skipRow = false;
		SpanMap = null;
		rowHeight = 0f;
		// The handler may cancel or skip the row, give a column span map, replace the style and
		// set a minimum height.
		if (beginArgs != null)
		{
			cancel = beginArgs.Cancel;
			skipRow = beginArgs.Skip;
			SpanMap = beginArgs.ColumnSpanMap;
			cellStyle = beginArgs.CellStyle;
			ValidateSpanMap();
			rowHeight = Math.Max(beginArgs.MinimalHeight, rowHeight);
		}
		else
		{
			cancel = false;
		}
		if (!cancel)
		{
			float measuredHeight = MeasureRow(param, rowIndex, rowText, bounds, out results, cellStyle);
			// A non-positive measured height overrides any minimum, so that zero still signals
			// that nothing fitted.
			if (measuredHeight > 0f)
			{
				rowHeight = Math.Max(measuredHeight, rowHeight);
			}
			else
			{
				rowHeight = measuredHeight;
			}
			CarryOverResults = results;
		}
		// Nothing is drawn. Null results, from a cancel, count as leftover text, and so does a Y
		// already at or below the page bottom.
		if (rowHeight <= 0f || cancel)
		{
			bool result = HasRemainder(results);
			result |= PageSize.Height - bounds.Y <= 0f;
			return result;
		}
		bounds.Height = rowHeight;
		float bottom = bounds.Y + bounds.Height;
		// A row that would cross the page bottom is not drawn here; it is deferred to the next
		// page.
		if (bottom > PageSize.Height && CurrentPage != null)
		{
			return true;
		}
		bool hasRemainder = false;
		RectangleF cellBounds = bounds;
		PdfCanvas canvas = (CurrentPage != null) ? CurrentPage.Canvas : Canvas2;
		int skippedCells = 0;
		if (skipRow)
		{
			rowHeight = 0f;
		}
		else
		{
			for (int i = 0; i < columnCount; i++)
			{
				cellBounds.Width = GetColumnWidth(i);
				// Spanned cells get no spacing, no events and no X advance; their width was
				// already added to the spanning cell by GetColumnWidth.
				bool spanned = SpanMap != null && SpanMap[i] < 0;
				string text = rowText[i];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += CellSpacing;
					BeginCellLayoutEventArgs cellArgs = OnBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}
				PdfStringLayoutResult cellResult = results[i];
				if (!skipCell)
				{
					bool ignoreColumnFormat = beginArgs != null && beginArgs.IgnoreColumnFormat;
					// Header rows that use the header style ignore the column's string format.
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					cellResult = DrawCell(cellResult, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
				}
				if (!spanned)
				{
					OnEndCellLayout(canvas, rowIndex, i, cellBounds, text);
				}
				string remainder = cellResult.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}
				// Each cell's text is replaced by its leftover part, so a split row goes on from
				// there through RemainingText.
				rowText[i] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		// When every cell is skipped, the row takes no height.
		if (skippedCells == columnCount)
		{
			rowHeight = 0f;
		}
		if (hasRemainder)
		{
			RemainingText = rowText;
		}
		else
		{
			RemainingText = null;
			rowIndex = rowIndex + 1;
		}
		cancel = OnEndRowLayout(rowIndex, !hasRemainder, bounds);
		return hasRemainder;
	}

	/// <summary>
	/// Marks the columns covered by each span as -1, so [3,1,1,2,1] becomes [3,-1,-1,2,-1]. A
	/// negative value supplied by the caller throws; 0 or 1 means a single column.
	/// </summary>
	private void ValidateSpanMap()
	{
		if (SpanMap == null)
		{
			return;
		}
		int length = SpanMap.Length;
		int index = 0;
		while (index < length)
		{
			int span = SpanMap[index];
			if (span > 1)
			{
				int end = span + index;
				index++;
				while (index < end && index < length)
				{
					SpanMap[index] = -1;
					index++;
				}
				index--;
			}
			else if (span < 0)
			{
				throw new PdfTableException(PdfNamedAction.b("", 2));
			}
			index++;
		}
	}

	/// <summary>
	/// Null results count as having leftover text, so LayoutRow stops after a cancelled row.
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
	/// Each cell's text is fitted into the column width and the available height, both shrunk by
	/// the border and padding. The tallest text then has those added back. For example, pen 1 with
	/// Overlap, padding 2 and 100 available leave 95 inside; text 20 high returns 25.
	/// </summary>
	private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] rowText, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int columnCount = rowText.Length;
		float height = 0f;
		if (CurrentPage != null)
		{
			height = Math.Min(PageSize.Height - bounds.Y, bounds.Height);
		}
		SizeF size = new SizeF(ColumnWidths[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float cellPadding = Table.Style.CellPadding;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0f;
		size.Height = Shrink(size.Height, borderWidth, overlap);
		if (cellPadding > 0f)
		{
			size.Height = Shrink(size.Height, cellPadding, false);
		}
		results = new PdfStringLayoutResult[columnCount];
		PdfColumnCollection columns = Table.Columns;
		for (int i = 0; i < columnCount; i++)
		{
			PdfStringLayoutResult result;
			if (SpanMap != null && SpanMap[i] < 0)
			{
				result = new PdfStringLayoutResult();
				result.cki = SizeF.Empty;
			}
			else
			{
				string text = rowText[i];
				size.Width = GetColumnWidth(i);
				size.Width = Shrink(size.Width, borderWidth, overlap);
				if (cellPadding > 0f)
				{
					size.Width = Shrink(size.Width, cellPadding, false);
				}
				if (text == null)
				{
					text = string.Empty;
				}
				PdfStringLayouter layouter = new PdfStringLayouter();
				PdfStringFormat format = columns[i].StringFormat;
				if (format == null)
				{
					format = cellStyle.StringFormat;
				}
				result = layouter.Layout(text, cellStyle.Font, format, size);
				// Without cross-page tables, any leftover text counts as not fitting. With them,
				// it counts only under a FitElement break.
				bool fitElement = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
				string remainder = result.Remainder;
				if (!Table.AllowCrossPages)
				{
					fitElement = !string.IsNullOrEmpty(remainder);
				}
				else
				{
					fitElement &= !string.IsNullOrEmpty(remainder);
				}
				// The first time a row doesn't fit, it is emptied with its full text kept and
				// height 0, so it moves whole to the next page. LastRowIndex lets the same row
				// split on the retry instead of moving again.
				if (fitElement && LastRowIndex != rowIndex)
				{
					FillEmptyResults(results, columnCount, rowText);
					LastRowIndex = rowIndex;
					height = 0f;
					break;
				}
				// With no inner height left on a page, the cell keeps all its text in ckg with an
				// empty size.
				if (size.Height > 0f || CurrentPage == null)
				{
					SizeF actualSize = result.ActualSize;
					height = Math.Max(actualSize.Height, height);
				}
				else
				{
					result = new PdfStringLayoutResult();
					result.ckg = text;
					result.cki = SizeF.Empty;
				}
			}
			results[i] = result;
		}
		if (height > 0f)
		{
			if (CurrentPage != null)
			{
				height = Math.Min(bounds.Height, height);
			}
			if (cellPadding > 0f)
			{
				height = Shrink(height, -cellPadding, false);
			}
			height = Shrink(height, -borderWidth, overlap);
		}
		return height;
	}

	/// <summary>
	/// Gives every column a result holding its whole text in ckg and an empty size, so nothing is
	/// drawn and the whole row carries over.
	/// </summary>
	private void FillEmptyResults(PdfStringLayoutResult[] results, int count, string[] rowText)
	{
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.ckg = rowText[i];
			result.cki = SizeF.Empty;
			results[i] = result;
		}
	}

	/// <summary>
	/// A spanning cell's width includes the spanned columns and the spacing between them: widths
	/// [100,80,60], spacing 2 and a span of 2 at column 0 give 182. This applies only when the span
	/// map has one entry per column.
	/// </summary>
	private float GetColumnWidth(int column)
	{
		float width = ColumnWidths[column];
		if (SpanMap != null && SpanMap.Length == ColumnWidths.Length)
		{
			int span = SpanMap[column];
			if (span > 1)
			{
				int length = SpanMap.Length;
				int end = span + column;
				float cellSpacing = Table.Style.CellSpacing;
				for (int i = column + 1; i < end && i < length; i++)
				{
					width += ColumnWidths[i] + cellSpacing;
					SpanMap[i] = -1;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Overlap subtracts the amount once, other styles twice; the result never goes below 0. A
	/// negative amount adds instead, which MeasureRow uses to add back the border and padding.
	/// </summary>
	private static float Shrink(float value, float amount, bool overlap)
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
	/// Fills the cell background and draws its border at their own colours' transparency. It then
	/// shrinks the bounds by half the pen width and by the padding, and draws the text there.
	/// </summary>
	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
	{
		PdfCanvas canvas = (CurrentPage != null) ? CurrentPage.Canvas : Canvas2;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float cellPadding = Table.Style.CellPadding;
		PdfPen pen = cellStyle.BorderPen;
		PdfBrush brush = cellStyle.BackgroundBrush;
		if (SpanMap != null && SpanMap[column] == -1)
		{
			return new PdfStringLayoutResult();
		}
		// Outside Overlap mode the cell is first moved in by half the pen width so the border
		// stays inside the cell.
		if (!overlap)
		{
			bounds = ApplyBorderOverlap(bounds, pen, PdfBorderOverlapStyle.Overlap);
		}
		if (brush != null)
		{
			float brushAlpha = GetBrushAlpha(brush);
			canvas.Save();
			canvas.SetTransparency(brushAlpha);
			canvas.DrawRectangle((PdfPen)null, brush, bounds);
			canvas.Restore();
		}
		if (pen != null)
		{
			PdfRGBColor color = pen.Color;
			float penAlpha = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(penAlpha);
			canvas.DrawRectangle(pen, (PdfBrush)null, bounds);
			canvas.Restore();
		}
		bounds = ApplyBorderOverlap(bounds, pen, PdfBorderOverlapStyle.Overlap);
		if (cellPadding > 0f)
		{
			bounds.X += cellPadding;
			bounds.Y += cellPadding;
			bounds.Width -= cellPadding * 2f;
			bounds.Height -= cellPadding * 2f;
		}
		// An empty result gets only its background and border.
		if (result.Empty)
		{
			return result;
		}
		PdfColumn pdfColumn = Table.Columns[column];
		PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : pdfColumn.StringFormat;
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		RectangleF textBounds = bounds;
		RectangleF alignedBounds = canvas.cdz(result.ActualSize, textBounds.X, textBounds.Y, format);
		// A zero width or height is taken from canvas.cdz's placement of the text size at the cell
		// origin.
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
		canvas.cdz(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
		return result;
	}

	/// <summary>
	/// Odd rows use AlternateStyle, so row 3 is alternate and row 4 default. A missing style falls
	/// back to DefaultStyle and clears isHeaderStyle.
	/// </summary>
	private PdfCellStyle GetRowStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle style = Table.Style;
		isHeaderStyle = false;
		PdfCellStyle cellStyle;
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

	/// <summary>
	/// Space for count + 1 gaps and the border is taken off first: width 500, 3 columns, spacing 2
	/// and a 1-wide Inside pen leave 490 to share out.
	/// </summary>
	private float[] CalculateColumnWidths(RectangleF bounds)
	{
		int count = EndColumn - StartColumn + 1;
		PdfTableStyle pdfTableStyle = Table.Style;
		PdfPen pdfPen = pdfTableStyle.BorderPen;
		float borderWidth = (pdfPen != null) ? pdfPen.Width : 0f;
		if (pdfTableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}
		float width = bounds.Width - pdfTableStyle.CellSpacing * (count + 1) - borderWidth;
		float[] result = Table.Columns.awcc(width, StartColumn, EndColumn);
		return result;
	}

	/// <summary>
	/// Leftover text from a split row comes before fetching a fresh row through awbc.
	/// </summary>
	private string[] GetRowText(int rowIndex, PdfLayoutParams param)
	{
		string[] array;
		if (RemainingText != null)
		{
			array = RemainingText;
		}
		else
		{
			array = Table.awbc(ref rowIndex);
			array = TrimColumns(array);
		}
		return array;
	}

	/// <summary>
	/// Solid brushes use their colour's alpha. Gradients use the first colour's alpha, or the first
	/// interpolation colour's when both end colours are empty or fully transparent. Other brushes
	/// give 1.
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
			PdfRGBColor first = new PdfRGBColor((byte)0, (byte)0, (byte)0);
			PdfRGBColor second = new PdfRGBColor((byte)0, (byte)0, (byte)0);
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
	/// The handler may cancel the page, move its bounds or change the starting row.
	/// </summary>
	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool flag = false;
		if (jkh().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
			jkh().bsh(lightTableBeginPageLayoutEventArgs);
			flag = lightTableBeginPageLayoutEventArgs.Cancel;
			bounds = lightTableBeginPageLayoutEventArgs.Bounds;
			startRow = lightTableBeginPageLayoutEventArgs.StartRowIndex;
		}
		return flag;
	}

	/// <summary>
	/// The reported end row is the last complete row, NextRowIndex − 1. When a row was split it is
	/// NextRowIndex itself, the row that was partly drawn.
	/// </summary>
	private LightTableEndPageLayoutEventArgs OnEndPageLayout(RowLayoutState state)
	{
		LightTableEndPageLayoutEventArgs lightTableEndPageLayoutEventArgs = null;
		if (jkh().RaiseEndPageLayout)
		{
			PdfTableLayoutResult pdfTableLayoutResult = GetLayoutResult(state);
			int endRow = state.NextRowIndex;
			if (RemainingText == null)
			{
				endRow--;
			}
			lightTableEndPageLayoutEventArgs = new LightTableEndPageLayoutEventArgs(pdfTableLayoutResult, state.Params, endRow);
			jkh().bsh(lightTableEndPageLayoutEventArgs);
		}
		return lightTableEndPageLayoutEventArgs;
	}

	private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs result = null;
		if (Table.RaiseBeginRowLayout)
		{
			result = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			Table.awbc(result);
		}
		return result;
	}

	/// <summary>
	/// Returns the handler's cancel flag, which LayoutRow passes back to stop the page.
	/// </summary>
	private bool OnEndRowLayout(int rowIndex, bool complete, RectangleF bounds)
	{
		bool flag = false;
		if (Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, complete, bounds);
			Table.awbc(endRowLayoutEventArgs);
			flag = endRowLayoutEventArgs.Cancel;
		}
		return flag;
	}

	private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs result = null;
		if (Table.RaiseBeginCellLayout)
		{
			result = new BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
			Table.awbc(result);
		}
		return result;
	}

	private void OnEndCellLayout(PdfCanvas canvas, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		if (Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs endCellLayoutEventArgs = new EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
			Table.awbc(endCellLayoutEventArgs);
		}
	}

	private partial class RowLayoutState
	{
		public RowLayoutState()
		{
		}
	}
}
