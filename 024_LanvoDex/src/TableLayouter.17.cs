/*
 * Lays a PdfTable out onto one or more pages, or onto a single canvas, drawing each cell's
 * background, border and text. Layout checks the column range, computes the column widths once,
 * then loops over pages: a begin-page event may cancel or adjust the page, LayoutOnPage fills rows
 * until rows or space run out, and an end-page event may stop the loop. LayoutOnPage draws any
 * header first, then hands each row to LayoutRow, which measures it with MeasureRow and paints its
 * cells through DrawCell. Text that does not fit stays in the shared pending-row field jeg, so the
 * next page continues it, and the per-row span map jeo is shared by the measuring, width and
 * drawing code.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal class TableLayouter : GridLayouterBase
{
	/// <summary>
	/// Outcome of one page: the page used, the area the table took, whether layout is complete, and
	/// the row range; LastRowIndex is where the next page resumes.
	/// </summary>
	private class LayoutState
	{
		public PdfPageBase Page;

		public RectangleF Bounds;

		public bool Finished;

		public int FirstRowIndex;

		public int LastRowIndex;

		public LayoutState()
		{
		}
	}

	/// <summary>
	/// Returns the laid-out element as a PdfTable, or null if it is of another type.
	/// </summary>
	public PdfTable Table
	{
		get
		{
			return jec() as PdfTable;
		}
	}

	internal TableLayouter(PdfTable table)
		: base(table)
	{
	}

	/// <summary>
	/// An empty size makes Layout take the width from the client area, and with no page set the
	/// height is not capped to a page bottom.
	/// </summary>
	public void Draw(PdfCanvas graphics, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Draw(graphics, bounds);
	}

	/// <summary>
	/// Stores the canvas in jel, which every drawing path uses whenever no page is set, then starts
	/// layout with only the bounds filled in.
	/// </summary>
	public void Draw(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException("page");
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		jel = graphics;
		jef(pdfLayoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		PdfTableLayoutFormat pdfTableLayoutFormat = null;
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}
		pdfTableLayoutFormat = GetTableLayoutFormat(param.Format);
		if (pdfTableLayoutFormat != null)
		{
			jeq = pdfTableLayoutFormat.StartColumnIndex;
			jer = pdfTableLayoutFormat.EndColumnIndex;
		}
		// An end index of zero means "through the last column": with 5 columns, start 2 and end 0
		// lay out columns 2 to 4.
		if (jer == 0)
		{
			jer = Table.Columns.Count - 1;
		}
		if (jer < jeq)
		{
			throw new PdfTableException("OutOfRangeEndColIndex");
		}
		int columnCount = Table.Columns.Count;
		if (jeq < 0 || jeq >= columnCount || jer >= columnCount || jer - jeq > columnCount)
		{
			throw new PdfTableException("OutOfRangeColIndex");
		}
		// -2 cannot equal any row index, including -1 for the column header, so no row counts yet
		// as already moved to a new page by MeasureRow.
		jep = -2;
		jeg = null;
		jeh = null;
		jej = param.Page;
		// The available size comes from the page's client area, or from the canvas when there is
		// no page; later steps compare row bottoms against its height.
		jek = ((jej != null) ? jej.GetClientSize() : jel.ClientSize);
		jem = param.Bounds;
		PdfTableLayoutResult result = null;
		LayoutState state = null;
		if (pdfTableLayoutFormat != null && param.Format.UsePaginateBounds)
		{
			jem = jec(param);
		}
		// A zero width extends the table to the right edge: a client width of 500 with X at 40
		// gives a width of 460.
		if (jem.Width <= 0f)
		{
			float width = jek.Width - jem.X;
			if (width < 0f)
			{
				throw new PdfTableException("TableExceedsAvailableSpace");
			}
			jem.Width = width;
		}
		param.Bounds = jem;
		PdfTableStyle style = Table.Style;
		jen = style.CellSpacing;
		// When header rows are taken from the data rows, body layout starts right after them.
		int startRow = ((style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0);
		// Column widths are computed once from the first bounds and reused on every later page.
		jei = GetColumnWidths(param.Bounds);
		bool firstPage = true;
		while (true)
		{
			// The handler may cancel, move the bounds or change the start row; if the first page
			// is cancelled, state stays null and the result falls back to the current page.
			bool cancel = RaiseBeginPageLayout(jej, ref jem, ref startRow);
			if (!cancel)
			{
				state = LayoutOnPage(startRow, param, firstPage);
				LightTableEndPageLayoutEventArgs endPageArgs = RaiseEndPageLayout(state);
				cancel = endPageArgs != null && endPageArgs.Cancel;
			}
			if (cancel || state.Finished)
			{
				break;
			}
			// Moves on to the next page, rereads its client size and resumes at the row the
			// previous page stopped at, which may be a row left partly drawn.
			jej = jef(jej);
			jek = ((jej != null) ? jej.GetClientSize() : jel.ClientSize);
			firstPage = false;
			startRow = state.LastRowIndex;
			jem = jec(param);
			// Bounds with no height restart the table at the page top, and LayoutOnPage then fills
			// the full height below that point.
			if (jem.Height == 0f)
			{
				jem.Y = 0f;
			}
		}
		result = GetLayoutResult(state);
		return result;
	}

	/// <summary>
	/// A format of another type is wrapped in a table format; null stays null, so Layout keeps the
	/// existing column range.
	/// </summary>
	private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
	{
		PdfTableLayoutFormat pdfTableLayoutFormat = format as PdfTableLayoutFormat;
		if (format != null && pdfTableLayoutFormat == null)
		{
			pdfTableLayoutFormat = new PdfTableLayoutFormat(format);
		}
		return pdfTableLayoutFormat;
	}

	/// <summary>
	/// Without a state, the result uses the current page, empty bounds and row index -1; jeh holds
	/// the last measured cell results.
	/// </summary>
	private PdfTableLayoutResult GetLayoutResult(LayoutState state)
	{
		RectangleF layoutBounds = ((state != null) ? state.Bounds : RectangleF.Empty);
		return new PdfTableLayoutResult((state == null) ? jej : state.Page, layoutBounds, (state != null) ? state.LastRowIndex : (-1), jeh);
	}

	private LayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRowIndex;
		RectangleF bounds = jem;
		// On a page, a zero height means everything down to the page bottom.
		if (bounds.Height == 0f && jej != null)
		{
			bounds.Height = jek.Height - bounds.Y;
		}
		RectangleF startBounds = bounds;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
		}
		// Reserves one trailing cell spacing on each axis, because every row and cell adds spacing
		// before itself.
		bounds.Height -= jen;
		bounds.Width -= jen;
		float rowHeight = 0f;
		LayoutState state = new LayoutState();
		bool rowNotFit = false;
		bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
		bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
		int headerRowCount = style.HeaderRowCount;
		// A row-based header with no header rows is not drawn; otherwise indices restart at 0 so
		// the header rows are drawn first.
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
		// The split row carried over from the last page is held aside while the header draws, so
		// header rows are fetched fresh, then restored.
		string[] pendingRow = jeg;
		if (drawHeader)
		{
			jeg = null;
		}
		PdfCanvas graphics = ((jej != null) ? jej.Canvas : jel);
		while (true)
		{
			string[] row = null;
			if (drawHeader && headerFromColumns)
			{
				// -1 marks the column-based header row for the style lookup and the events.
				rowIndex = -1;
				row = Table.asru();
				if (row == null)
				{
					drawHeader = false;
					rowIndex = startRowIndex;
					jeg = pendingRow;
					continue;
				}
				row = GetColumnSubset(row);
			}
			else
			{
				row = GetNextRow(rowIndex, param);
			}
			bool stop = row == null;
			if (row == null)
			{
				state.Finished = true;
			}
			else
			{
				bounds.Y += jen;
				bounds.Height -= jen;
				bool unfinished = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				stop |= unfinished;
				// A row that takes no height while it is the page's first row or a header row
				// cannot progress on any page, so layout stops and later throws.
				rowNotFit |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
				stop |= rowNotFit;
			}
			if (stop)
			{
				break;
			}
			// The header is finished once the column header has been drawn or every header row has
			// been drawn; body layout then resumes at startRowIndex with the carried-over text.
			if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
			{
				drawHeader = false;
				rowIndex = startRowIndex;
				jeg = pendingRow;
			}
		}
		if (rowHeight > 0f)
		{
			bounds.Y += jen;
		}
		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}
		state.Page = jej;
		state.FirstRowIndex = startRowIndex;
		state.LastRowIndex = rowIndex;
		state.Bounds = startBounds;
		// The height used is the final Y minus the start Y: starting at 100 and ending at 400
		// gives 300.
		state.Bounds.Height = bounds.Y - startBounds.Y;
		RectangleF borderBounds = state.Bounds;
		if (borderPen != null)
		{
			// With Overlap, half the pen width is removed first so the outer border lands on the
			// last row's edge.
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = ShrinkByBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		// The table border is drawn only when its bottom lies within the client height.
		if (borderPen != null && borderBounds.Bottom < jek.Height)
		{
			PdfRGBColor color = borderPen.Color;
			// Color alpha runs from 0 to 255 and transparency from 0 to 1, so an alpha of 128
			// gives about 0.5.
			float alpha = color.A / 255f;
			graphics.Save();
			graphics.SetTransparency(alpha);
			graphics.DrawRectangle(borderPen, borderBounds);
			graphics.Restore();
		}
		// Without a format, or with OnePage layout, the table stops after this page whatever is
		// left.
		bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
		state.Finished |= onePage;
		// Throws when a row could not fit, or when header drawing ended with text still pending.
		if (rowNotFit || (jeg != null && drawHeader))
		{
			throw new PdfTableException(PdfNamedAction.b("", 5));
		}
		return state;
	}

	/// <summary>
	/// Copies columns jeq through jer: with jeq 1 and jer 3, three values starting at index 1. When
	/// both are zero, the row is returned unchanged.
	/// </summary>
	private string[] GetColumnSubset(string[] row)
	{
		string[] array = row;
		if (row != null && (jeq != 0 || jer != 0))
		{
			int num = jer - jeq + 1;
			array = new string[num];
			Array.Copy(row, jeq, array, 0, num);
		}
		return array;
	}

	/// <summary>
	/// Overlap centres the pen on the edge, so half its width falls inside each side; Inside puts
	/// the whole width inside. With a pen width of 2, Overlap gives X+1 and Width-2, and Inside
	/// gives X+2 and Width-4. Any other style throws, and a null pen leaves the bounds unchanged.
	/// </summary>
	private static RectangleF ShrinkByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
	{
		if (pen != null)
		{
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
					throw new ArgumentException("overlapStyle");
				}
				float doubled = width * 2f;
				bounds.X += width;
				bounds.Y += width;
				bounds.Width -= doubled;
				bounds.Height -= doubled;
			}
		}
		return bounds;
	}

	/// <summary>
	/// Returns true when the row or page is left unfinished. height is the row's drawn height,
	/// rowIndex advances only when the row is complete, and cancel carries the handler's stop
	/// request.
	/// </summary>
	private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
	{
		int columnCount = jei.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs e = RaiseBeginRowLayout(rowIndex, cellStyle);
		bool skip = false;
		jeo = null;
		height = 0f;
		// The begin-row handler can cancel, skip the row, supply a column span map, replace the
		// style and set a minimum height.
		if (e != null)
		{
			cancel = e.Cancel;
			skip = e.Skip;
			jeo = e.ColumnSpanMap;
			cellStyle = e.CellStyle;
			NormalizeColumnSpanMap();
			height = Math.Max(e.MinimalHeight, height);
		}
		else
		{
			cancel = false;
		}
		if (!cancel)
		{
			float rowHeight = MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
			if (rowHeight > 0f)
			{
				height = Math.Max(rowHeight, height);
			}
			else
			{
				height = rowHeight;
			}
			jeh = results;
		}
		// With no height or a cancel, nothing is drawn; the row counts as unfinished when text
		// remains, when no results were measured, or when no vertical room is left.
		if (height <= 0f || cancel)
		{
			bool finished = HasRemainder(results);
			finished |= jek.Height - bounds.Y <= 0f;
			return finished;
		}
		bounds.Height = height;
		float bottom = bounds.Y + bounds.Height;
		// A row that runs past the page bottom is not drawn; it keeps its index and pending text,
		// so the next page tries it again.
		if (bottom > jek.Height && jej != null)
		{
			return true;
		}
		bool unfinished = false;
		RectangleF cellBounds = bounds;
		PdfCanvas graphics = ((jej != null) ? jej.Canvas : jel);
		int skippedCells = 0;
		// A skipped row draws nothing and is treated as complete, so its index still advances.
		if (skip)
		{
			height = 0f;
		}
		else
		{
			for (int i = 0; i < columnCount; i++)
			{
				cellBounds.Width = GetCellWidth(i);
				// Covered cells (span -1) raise no cell events and do not move X, because the
				// spanning cell's width already includes them.
				bool spanned = jeo != null && jeo[i] < 0;
				string text = row[i];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += jen;
					BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(graphics, rowIndex, i, cellBounds, text);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}
				PdfStringLayoutResult pdfStringLayoutResult = results[i];
				if (!skipCell && !pdfStringLayoutResult.Empty)
				{
					bool useCellFormat = false;
					if (e != null)
					{
						// IgnoreColumnFormat, or a real header style on a header row, makes
						// DrawCell use the cell style's string format instead of the column's.
						useCellFormat = e.IgnoreColumnFormat;
					}
					if (isHeader && isHeaderStyle)
					{
						useCellFormat = true;
					}
					pdfStringLayoutResult = DrawCell(pdfStringLayoutResult, cellBounds, rowIndex, i, cellStyle, useCellFormat);
				}
				if (!spanned)
				{
					RaiseEndCellLayout(graphics, rowIndex, i, cellBounds, text);
				}
				string remainder = pdfStringLayoutResult.Remainder;
				if (!string.IsNullOrEmpty(remainder))
				{
					unfinished = true;
				}
				// Each cell is overwritten with its unprinted remainder, so the pending row holds
				// only text still to draw.
				row[i] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		// When every cell is skipped, the row takes no height.
		if (skippedCells == columnCount)
		{
			height = 0f;
		}
		if (unfinished)
		{
			jeg = row;
		}
		else
		{
			jeg = null;
			rowIndex++;
		}
		cancel = RaiseEndRowLayout(rowIndex, !unfinished, bounds);
		return unfinished;
	}

	/// <summary>
	/// Marks the cells a span covers with -1: [1,3,0,0,1] becomes [1,3,-1,-1,1]. Spans of 0 or 1
	/// are left alone, and a negative value from the handler throws.
	/// </summary>
	private void NormalizeColumnSpanMap()
	{
		if (jeo == null)
		{
			return;
		}
		int num = jeo.Length;
		for (int i = 0; i < num; i++)
		{
			int span = jeo[i];
			if (span > 1)
			{
				int end = span + i;
				for (i++; i < end && i < num; i++)
				{
					jeo[i] = -1;
				}
				i--;
			}
			else if (span < 0)
			{
				throw new PdfTableException("OutOfRangeColIndex");
			}
		}
	}

	private bool HasRemainder(PdfStringLayoutResult[] results)
	{
		// No results, as after a cancel before measuring, counts as text remaining.
		if (results == null)
		{
			return true;
		}
		foreach (PdfStringLayoutResult pdfStringLayoutResult in results)
		{
			if (!string.IsNullOrEmpty(pdfStringLayoutResult.Remainder))
			{
				return true;
			}
		}
		return false;
	}

	private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int count = row.Length;
		float height = 0f;
		// On a page, the height for text is the smaller of the room to the page bottom and the
		// bounds height; with no page it starts at zero.
		if (jej != null)
		{
			height = Math.Min(jek.Height - bounds.Y, bounds.Height);
		}
		SizeF size = new SizeF(jei[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float cellPadding = Table.Style.CellPadding;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0f;
		// Overlap removes the border once and other styles twice, while padding always comes off
		// both sides: a height of 100 with border 1 (not Overlap) and padding 2 leaves 94.
		size.Height = Shrink(size.Height, borderWidth, overlap);
		if (cellPadding > 0f)
		{
			size.Height = Shrink(size.Height, cellPadding, false);
		}
		results = new PdfStringLayoutResult[count];
		PdfColumnCollection columns = Table.Columns;
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult pdfStringLayoutResult = null;
			// Covered cells get an empty zero-size result.
			if (jeo != null && jeo[i] < 0)
			{
				pdfStringLayoutResult = new PdfStringLayoutResult();
				pdfStringLayoutResult.cdr = SizeF.Empty;
				results[i] = pdfStringLayoutResult;
				continue;
			}
			string text = row[i];
			size.Width = GetCellWidth(i);
			size.Width = Shrink(size.Width, borderWidth, overlap);
			if (cellPadding > 0f)
			{
				size.Width = Shrink(size.Width, cellPadding, false);
			}
			if (text == null)
			{
				text = string.Empty;
			}
			else if (text.Equals(string.Empty))
			{
				text = PdfNamedAction.b("", 7);
			}
			PdfStringLayouter layouter = new PdfStringLayouter();
			PdfStringFormat format = columns[i].StringFormat;
			if (format == null)
			{
				format = cellStyle.StringFormat;
			}
			pdfStringLayoutResult = layouter.Layout(text, cellStyle.Font, format, size);
			// When crossing pages is not allowed, any leftover text breaks the row; otherwise it
			// breaks only under FitElement.
			bool broken = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
			string remainder = pdfStringLayoutResult.Remainder;
			if (!Table.AllowCrossPages)
			{
				broken = !string.IsNullOrEmpty(remainder);
			}
			else
			{
				broken &= !string.IsNullOrEmpty(remainder);
			}
			// On a row's first break, every cell is reset to its full text with no size, and
			// height 0 sends the whole row to the next page. jep records the row so the next
			// attempt splits it instead of pushing it on again.
			if (broken && jep != rowIndex)
			{
				ResetResults(results, count, row);
				jep = rowIndex;
				height = 0f;
				break;
			}
			// With no vertical room on a page, the cell keeps all its text for later.
			if (size.Height <= 0f && jej != null)
			{
				pdfStringLayoutResult = new PdfStringLayoutResult();
				pdfStringLayoutResult.cdo = text;
				pdfStringLayoutResult.cdr = SizeF.Empty;
			}
			else
			{
				height = Math.Max(pdfStringLayoutResult.ActualSize.Height, height);
			}
			results[i] = pdfStringLayoutResult;
		}
		// Adds the padding and border back with negative amounts, after clamping to the bounds on
		// a page, so 94 returns to 100.
		if (height > 0f)
		{
			if (jej != null)
			{
				height = Math.Min(bounds.Height, height);
			}
			if (cellPadding > 0f)
			{
				height = Shrink(height, 0f - cellPadding, false);
			}
			height = Shrink(height, 0f - borderWidth, overlap);
		}
		return height;
	}

	/// <summary>
	/// Gives every cell a zero-size result holding its whole text, so nothing is drawn and the full
	/// row stays pending.
	/// </summary>
	private void ResetResults(PdfStringLayoutResult[] results, int count, string[] row)
	{
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayoutResult();
			pdfStringLayoutResult.cdo = row[i];
			pdfStringLayoutResult.cdr = SizeF.Empty;
			results[i] = pdfStringLayoutResult;
		}
	}

	/// <summary>
	/// Adds the covered columns plus the spacing between them: widths [50,60,70] with span 3 at
	/// column 0 and spacing 2 give 50+62+72=184. This also marks the covered columns -1, and it
	/// applies only when the span map has one entry per width.
	/// </summary>
	private float GetCellWidth(int columnIndex)
	{
		float num = jei[columnIndex];
		if (jeo != null && jeo.Length == jei.Length)
		{
			int num2 = jeo[columnIndex];
			if (num2 > 1)
			{
				int num3 = num2 + columnIndex;
				float num4 = Table.Style.CellSpacing;
				for (int i = columnIndex + 1; i < num3 && i < jeo.Length; i++)
				{
					num += jei[i] + num4;
					jeo[i] = -1;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Subtracts the amount once or twice and clamps at zero; a negative amount enlarges the value.
	/// </summary>
	private static float Shrink(float value, float amount, bool once)
	{
		if (once)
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

	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int columnIndex, PdfCellStyle cellStyle, bool useCellFormat)
	{
		PdfCanvas pdfGraphics = ((jej != null) ? jej.Canvas : jel);
		bool flag = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float num = Table.Style.CellPadding;
		PdfPen borderPen = cellStyle.BorderPen;
		PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
		// Covered cells draw nothing and return an empty result.
		if (jeo != null && jeo[columnIndex] == -1)
		{
			return new PdfStringLayoutResult();
		}
		// When not Overlap, the bounds shrink by half the pen so the cell border stays inside the
		// cell.
		if (!flag)
		{
			bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		if (backgroundBrush != null)
		{
			float num2 = GetBrushAlpha(backgroundBrush);
			pdfGraphics.Save();
			pdfGraphics.SetTransparency(num2);
			pdfGraphics.DrawRectangle(null, backgroundBrush, bounds);
			pdfGraphics.Restore();
		}
		if (borderPen != null)
		{
			PdfRGBColor color = borderPen.Color;
			float num3 = color.A / 255f;
			pdfGraphics.Save();
			pdfGraphics.SetTransparency(num3);
			pdfGraphics.DrawRectangle(borderPen, null, bounds);
			pdfGraphics.Restore();
		}
		// Text goes inside the border and then inside the padding on every side.
		bounds = ShrinkByBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		if (num > 0f)
		{
			bounds.X += num;
			bounds.Y += num;
			bounds.Width -= num * 2f;
			bounds.Height -= num * 2f;
		}
		// An empty result still gets its background and border, but no text.
		if (result.Empty)
		{
			return result;
		}
		PdfColumn pdfColumn = Table.Columns[columnIndex];
		PdfStringFormat stringFormat;
		if (useCellFormat)
		{
			stringFormat = cellStyle.StringFormat;
		}
		else
		{
			stringFormat = pdfColumn.StringFormat;
		}
		PdfStringFormat format = stringFormat;
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		RectangleF rectangleF = bounds;
		// The rectangle buq returns for the measured size is used only where the text area has no
		// width or height.
		RectangleF layoutBounds = pdfGraphics.buq(result.ActualSize, rectangleF.X, rectangleF.Y, format);
		if (rectangleF.Width <= 0f)
		{
			rectangleF.X = layoutBounds.X;
			rectangleF.Width = layoutBounds.Width;
		}
		if (rectangleF.Height <= 0f)
		{
			rectangleF.Y = layoutBounds.Y;
			rectangleF.Height = layoutBounds.Height;
		}
		pdfGraphics.buq(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, rectangleF, format);
		return result;
	}

	/// <summary>
	/// Header rows use HeaderStyle, odd rows AlternateStyle and even rows DefaultStyle; a missing
	/// style falls back to DefaultStyle and clears isHeaderStyle.
	/// </summary>
	private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle style = Table.Style;
		PdfCellStyle cellStyle = null;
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

	private float[] GetColumnWidths(RectangleF bounds)
	{
		int num = jer - jeq + 1;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		float num3 = (borderPen != null) ? borderPen.Width : 0f;
		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			num3 *= 2f;
		}
		// n columns have n+1 spacings: width 500, 4 columns, spacing 2 and an Inside pen of 1
		// leave 500-10-2=488 to share.
		float w = bounds.Width - style.CellSpacing * (float)(num + 1) - num3;
		return Table.Columns.assw(w, jeq, jer);
	}

	private string[] GetNextRow(int rowIndex, PdfLayoutParams param)
	{
		string[] result = null;
		// Pending text from a split row is served again before the next row is fetched; a null row
		// ends the page's layout.
		if (jeg != null)
		{
			result = jeg;
		}
		else
		{
			result = Table.asrt(ref rowIndex);
			result = GetColumnSubset(result);
		}
		return result;
	}

	private float GetBrushAlpha(PdfBrush brush)
	{
		PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush pdfLinearGradientBrush = brush as PdfLinearGradientBrush;
		float result = 1f;
		if (pdfSolidBrush != null)
		{
			// Alpha 0 to 255 is scaled to 0 to 1; brushes that are neither solid nor linear
			// gradients count as opaque.
			result = pdfSolidBrush.Color.A / 255f;
		}
		else if (pdfLinearGradientBrush != null)
		{
			PdfRGBColor color = new PdfRGBColor(0, 0, 0);
			PdfRGBColor color2 = new PdfRGBColor(0, 0, 0);
			PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;
			if (linearColors != null)
			{
				color = linearColors[0];
				color2 = linearColors[1];
			}
			bool hasColors = !color.IsEmpty || !color2.IsEmpty;
			// When both linear colors are empty or fully transparent, the first interpolation
			// color gives the alpha.
			if (!hasColors || (color.A == 0 && color2.A == 0))
			{
				PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
				color = interpolationColors.Colors[0];
			}
			result = color.A / 255f;
		}
		return result;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool flag = false;
		// Raised only when enabled; the handler's bounds and start row replace the caller's values
		// by reference.
		if (jec().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			jec().bjg(lightTableBeginPageLayoutEventArgs);
			flag = lightTableBeginPageLayoutEventArgs.Cancel;
			bounds = lightTableBeginPageLayoutEventArgs.Bounds;
			startRowIndex = lightTableBeginPageLayoutEventArgs.StartRowIndex;
		}
		return flag;
	}

	private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		LightTableEndPageLayoutEventArgs lightTableEndPageLayoutEventArgs = null;
		if (jec().RaiseEndPageLayout)
		{
			PdfTableLayoutResult layoutResult = GetLayoutResult(state);
			int lastRowIndex = state.LastRowIndex;
			// With no pending row, LastRowIndex has already moved past the last complete row, so
			// one is subtracted: if rows 0 to 9 were drawn, 10 is reported as 9.
			if (jeg == null)
			{
				lastRowIndex--;
			}
			lightTableEndPageLayoutEventArgs = new LightTableEndPageLayoutEventArgs(layoutResult, state.FirstRowIndex, lastRowIndex);
			jec().bjg(lightTableEndPageLayoutEventArgs);
		}
		return lightTableEndPageLayoutEventArgs;
	}

	private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs beginRowLayoutEventArgs = null;
		// Returns null when the event is disabled, and LayoutRow then uses its own defaults.
		if (Table.RaiseBeginRowLayout)
		{
			beginRowLayoutEventArgs = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			Table.asrt(beginRowLayoutEventArgs);
		}
		return beginRowLayoutEventArgs;
	}

	private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
	{
		bool result = false;
		// Only the handler's Cancel is read back; it ends the page after this row.
		if (Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
			Table.asrt(endRowLayoutEventArgs);
			result = endRowLayoutEventArgs.Cancel;
		}
		return result;
	}

	private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs beginCellLayoutEventArgs = null;
		// The handler may skip the cell, which also counts it toward an all-skipped row.
		if (Table.RaiseBeginCellLayout)
		{
			beginCellLayoutEventArgs = new BeginCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
			Table.asrt(beginCellLayoutEventArgs);
		}
		return beginCellLayoutEventArgs;
	}

	private void RaiseEndCellLayout(PdfCanvas graphics, int rowIndex, int cellIndex, RectangleF bounds, string value)
	{
		// Raised for every uncovered cell, skipped or not, after any drawing.
		if (Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs @object = new EndCellLayoutEventArgs(graphics, rowIndex, cellIndex, bounds, value);
			Table.asrt(@object);
		}
	}
}
