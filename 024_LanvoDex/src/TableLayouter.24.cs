/*
 * Lays out a table's rows onto one or more pages, or onto a bare canvas, and draws cell
 * backgrounds, borders and text. Layout checks the column span and sizes the columns once, then
 * runs one LayoutOnPage pass per page. LayoutOnPage pulls header and body rows, and DrawRow
 * measures each row through LayoutRowCells and draws it through DrawCell. Text that does not fit
 * stays in ftv and is resumed on the next page. The fields are shared across these calls: fty and
 * ftz for the page and its size, fub for bounds, fuc for spacing, fuf and fug for the column
 * range, fud for the span map and fue for the break row.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class TableLayouter : ElementLayouter
{
	public PdfTable Table
	{
		get
		{
			// Yields null when ftr() does not return a PdfTable.
			return ftr() as PdfTable;
		}
	}

	internal TableLayouter(PdfTable table)
		: base(table)
	{
	}

	public void LayoutAt(PdfCanvas canvas, PointF location)
	{
		// An empty size lets Layout take the width from the client width, and lets LayoutOnPage
		// take the height from the page when one exists.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.LayoutInCanvas(canvas, bounds);
	}

	public void LayoutInCanvas(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("gdc");
		}
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		// Drawing code uses fua whenever fty is null, so fua is assigned before ftu(param) runs.
		fua = canvas;
		ftu(param);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("args");
		}
		PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);
		if (format != null)
		{
			fuf = format.StartColumnIndex;
			fug = format.EndColumnIndex;
		}
		// An end index of 0 is read as "up to the last column". With 4 columns and no format, the
		// span becomes 0..3.
		if (fug == 0)
		{
			fug = Table.Columns.Count - 1;
		}
		if (fug < fuf)
		{
			throw new PdfTableException("Invalid columns span.");
		}
		int columnCount = Table.Columns.Count;
		if (fuf < 0 || fuf >= columnCount || fug >= columnCount || fug - fuf > columnCount)
		{
			throw new PdfTableException("Invalid columns span.");
		}
		// Row indices start at -1 for a column-sourced header, so -2 matches no row and no row has
		// forced a break yet.
		fue = -2;
		ftv = null;
		ftw = null;
		fty = param.Page;
		ftz = fty != null ? fty.GetClientSize() : fua.ClientSize;
		fub = param.Bounds;
		PdfTableLayoutResult result = null;
		LayoutState state = null;
		if (format != null && param.Format.UsePaginateBounds)
		{
			fub = ftr(param);
		}
		// A non-positive width is filled from the client width. For example, a client width of 595
		// with X 40 gives 555; a negative result throws.
		if (fub.Width <= 0f)
		{
			float width = ftz.Width - fub.X;
			if (width < 0f)
			{
				throw new PdfTableException("PDF.");
			}
			fub.Width = width;
		}
		param.Bounds = fub;
		PdfTableStyle style = Table.Style;
		fuc = style.CellSpacing;
		int startRow;
		if (style.HeaderSource == PdfHeaderSource.Rows)
		{
			startRow = style.HeaderRowCount;
		}
		else
		{
			startRow = 0;
		}
		// Column widths are computed once from the first bounds and reused on every page.
		ftx = GetCellWidths(param.Bounds);
		bool firstPage = true;
		// Each pass lays out one page. If the begin-page event cancels on the first pass, state
		// stays null and GetLayoutResult falls back to fty with empty bounds.
		while (true)
		{
			bool cancel = RaiseBeginPageLayout(fty, ref fub, ref startRow);
			if (!cancel)
			{
				state = LayoutOnPage(startRow, param, firstPage);
				LightTableEndPageLayoutEventArgs endArgs = RaiseEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (cancel || state.ful)
			{
				break;
			}
			fty = ftu(fty);
			ftz = fty != null ? fty.GetClientSize() : fua.ClientSize;
			firstPage = false;
			// state.fun is the row after the last finished one. When ftv holds a remainder, it is
			// the unfinished row itself.
			startRow = state.fun;
			fub = ftr(param);
			// With zero height, Y is reset to 0 so LayoutOnPage fills from the top down to the
			// client height.
			if (fub.Height == 0f)
			{
				fub.Y = 0f;
			}
		}
		result = GetLayoutResult(state);
		return result;
	}

	private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
	{
		PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
		if (format != null && tableFormat == null)
		{
			tableFormat = new PdfTableLayoutFormat(format);
		}
		return tableFormat;
	}

	private PdfTableLayoutResult GetLayoutResult(LayoutState state)
	{
		// A null state yields the current page, empty bounds and row 0. ftw passes the last row's
		// cell results.
		PdfPageBase page = state != null ? state.fuj : fty;
		RectangleF bounds = state != null ? state.fuk : RectangleF.Empty;
		int rowIndex = state != null ? state.fun : 0;
		return new PdfTableLayoutResult(page, bounds, rowIndex, ftw);
	}

	private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRow;
		RectangleF bounds = fub;
		// Zero height means "to the bottom of the page". This applies only when a page exists.
		if (bounds.Height == 0f && fty != null)
		{
			bounds.Height = ftz.Height - bounds.Y;
		}
		// Keeps the outer rectangle before border insets; the reported table bounds start from it.
		RectangleF tableBounds = bounds;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = ApplyBorder(bounds, borderPen, style.BorderOverlapStyle);
		}
		// Every row adds fuc before itself, so one more fuc is reserved here for the gap after the
		// last row.
		bounds.Height -= fuc;
		bounds.Width -= fuc;
		float rowHeight = 0f;
		LayoutState state = new LayoutState();
		bool noProgress = false;
		bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
		bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
		int headerRowCount = style.HeaderRowCount;
		// For row-sourced headers, rows 0..HeaderRowCount-1 are drawn first. A count of 0 turns
		// the header off.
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
		// A remainder carried over from the previous page is parked while header rows are read,
		// and restored once the header is done.
		string[] savedRow = ftv;
		if (drawHeader)
		{
			ftv = null;
		}
		PdfCanvas canvas = fty != null ? fty.Canvas : fua;
		while (true)
		{
			string[] row = null;
			// A column-sourced header is a single row with index -1 taken from Table.bpi(). If
			// that yields null, the header is dropped and the loop restarts at startRow.
			if (drawHeader && headerFromColumns)
			{
				rowIndex = -1;
				row = Table.bpi();
				if (row == null)
				{
					drawHeader = false;
					rowIndex = startRow;
					ftv = savedRow;
					continue;
				}
				row = CropRow(row);
			}
			else
			{
				row = GetRowData(rowIndex, param);
			}
			// A null row means the source is exhausted, so the table is finished.
			bool stop = row == null;
			if (row == null)
			{
				state.ful = true;
			}
			else
			{
				bounds.Y += fuc;
				bounds.Height -= fuc;
				// DrawRow advances rowIndex only when the row completes. It returns true when any
				// cell left text over.
				bool incomplete = DrawRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				stop |= incomplete;
				// A zero-height row at the page's first row, or in a header, means nothing fits.
				// This ends the page and then throws below.
				noProgress |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
				stop |= noProgress;
			}
			if (stop)
			{
				break;
			}
			// With HeaderRowCount 2 and startRow 5, rows 0 and 1 are drawn and then rowIndex jumps
			// to 5.
			if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
			{
				drawHeader = false;
				rowIndex = startRow;
				ftv = savedRow;
			}
		}
		// The trailing spacing is counted only if the last row had height.
		if (rowHeight > 0f)
		{
			bounds.Y += fuc;
		}
		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}
		state.fuj = fty;
		state.fum = startRow;
		state.fun = rowIndex;
		state.fuk = tableBounds;
		// Height runs from the table top to the bottom of the last row. A top Y of 100 and a final
		// Y of 300 give 200.
		state.fuk.Height = bounds.Y - tableBounds.Y;
		RectangleF borderBounds = state.fuk;
		if (borderPen != null)
		{
			// With Overlap, half the pen width is dropped so the bottom stroke is centred on the
			// last row's edge.
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = ApplyBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		// The outer border is drawn only when its bottom lies within the client height. Its alpha
		// is A/255, so an alpha of 128 gives about 0.5.
		if (borderPen != null && borderBounds.Bottom < ftz.Height)
		{
			PdfRGBColor color = borderPen.Color;
			float alpha = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(alpha);
			canvas.DrawRectangle(borderPen, borderBounds);
			canvas.Restore();
		}
		// Without a format, or with OnePage layout, the table ends after this page even if rows
		// remain.
		bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
		state.ful |= onePage;
		if (noProgress || (ftv != null && drawHeader))
		{
			throw new PdfTableException(PdfNamedAction.b("", 12));
		}
		return state;
	}

	private string[] CropRow(string[] row)
	{
		if (row == null)
		{
			return row;
		}
		// fuf and fug are both 0 only for a single-column span. Otherwise fuf 1 and fug 3 copy
		// elements 1..3.
		if (fuf == 0 && fug == 0)
		{
			return row;
		}
		int count = fug - fuf + 1;
		string[] cropped = new string[count];
		Array.Copy(row, fuf, cropped, 0, count);
		return cropped;
	}

	private static RectangleF ApplyBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
	{
		if (pen == null)
		{
			return bounds;
		}
		float width = pen.Width;
		// Overlap centres the stroke on the edge, so it insets by half the width: a pen of 2 gives
		// X+1 and Width-2. Inside insets by the full width: X+2 and Width-4. Any other style
		// throws.
		if (overlapStyle == PdfBorderOverlapStyle.Overlap)
		{
			float half = width / 2f;
			bounds.X += half;
			bounds.Y += half;
			bounds.Width -= width;
			bounds.Height -= width;
		}
		else if (overlapStyle == PdfBorderOverlapStyle.Inside)
		{
			float doubled = width * 2f;
			bounds.X += width;
			bounds.Y += width;
			bounds.Width -= doubled;
			bounds.Height -= doubled;
		}
		else
		{
			throw new ArgumentException(PdfNamedAction.b("", 15));
		}
		return bounds;
	}

	private bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
	{
		int columnCount = ftx.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		// Odd rows take AlternateStyle; header rows take HeaderStyle.
		PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, cellStyle);
		bool skip = false;
		// The span map comes only from the begin-row event, so it is cleared for every row.
		fud = null;
		height = 0f;
		if (rowArgs == null)
		{
			cancel = false;
		}
		else
		{
			cancel = rowArgs.Cancel;
			skip = rowArgs.Skip;
			fud = rowArgs.ColumnSpanMap;
			cellStyle = rowArgs.CellStyle;
			NormalizeColumnSpanMap();
			// MinimalHeight acts as a lower bound on the measured height.
			height = Math.Max(rowArgs.MinimalHeight, height);
		}
		if (!cancel)
		{
			float cellsHeight = LayoutRowCells(param, rowIndex, row, bounds, out results, cellStyle);
			if (cellsHeight > 0f)
			{
				height = Math.Max(cellsHeight, height);
			}
			else
			{
				// A zero or negative measured height, whether from a requested break or from no
				// room, is kept as is so the caller sees no progress.
				height = cellsHeight;
			}
			ftw = results;
		}
		// Nothing is drawn. The row counts as incomplete when results are missing, text remains,
		// or the page has no height left below Y.
		if (height <= 0f || cancel)
		{
			bool incomplete = HasRemainder(results);
			incomplete |= ftz.Height - bounds.Y <= 0f;
			return incomplete;
		}
		bounds.Height = height;
		float bottom = bounds.Y + bounds.Height;
		// A row reaching past the client height is reported as incomplete before any drawing.
		// rowIndex is left unchanged so the row is retried.
		if (bottom > ftz.Height && fty != null)
		{
			return true;
		}
		bool hasRemainder = false;
		RectangleF cellBounds = bounds;
		PdfCanvas canvas = fty != null ? fty.Canvas : fua;
		int skippedCells = 0;
		// A skipped row draws nothing. Because hasRemainder stays false, rowIndex still advances
		// and the row is consumed.
		if (skip)
		{
			height = 0f;
		}
		else
		{
			for (int column = 0; column < columnCount; column++)
			{
				cellBounds.Width = GetCellWidth(column);
				// Cells covered by a span (map value below 0) raise no events and do not move X.
				// They still write their empty remainder back into the row.
				bool spanned = fud != null && fud[column] < 0;
				string text = row[column];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += fuc;
					BeginCellLayoutEventArgs cellArgs = RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}
				PdfStringLayoutResult result = results[column];
				if (!skipCell && !result.Empty)
				{
					bool ignoreColumnFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
				}
				if (!spanned)
				{
					RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
				}
				string remainder = result.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}
				// The row array is overwritten with each cell's leftover text, so a resumed row
				// lays out only what did not fit.
				row[column] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		if (skippedCells == columnCount)
		{
			height = 0f;
		}
		// With a remainder, the row is kept in ftv and rowIndex is not advanced, so the next page
		// continues it.
		if (hasRemainder)
		{
			ftv = row;
		}
		else
		{
			ftv = null;
			rowIndex++;
		}
		cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
		return hasRemainder;
	}

	private void NormalizeColumnSpanMap()
	{
		if (fud == null)
		{
			return;
		}
		int count = fud.Length;
		// A span greater than 1 marks the next span-1 entries as -1; for example, [3,1,1,1]
		// becomes [3,-1,-1,1]. i-- offsets the outer i++ after the inner loop. A negative input
		// span throws.
		for (int i = 0; i < count; i++)
		{
			int span = fud[i];
			if (span > 1)
			{
				int end = span + i;
				for (i++; i < end && i < count; i++)
				{
					fud[i] = -1;
				}
				i--;
			}
			else if (span < 0)
			{
				throw new PdfTableException(PdfNamedAction.b("", 11));
			}
		}
	}

	private bool HasRemainder(PdfStringLayoutResult[] results)
	{
		// Missing results count as unfinished.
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

	private float LayoutRowCells(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int count = row.Length;
		float height = 0f;
		// On a page, the height limit is the smaller of the room left below Y and the bounds
		// height.
		if (fty != null)
		{
			height = Math.Min(ftz.Height - bounds.Y, bounds.Height);
		}
		SizeF size = new SizeF(ftx[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float padding = Table.Style.CellPadding;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0f;
		// Border and padding are removed from the height. ShrinkBy subtracts once for overlap and
		// twice otherwise: a height of 100 with border 1 and padding 3 gives 98, then 92.
		size.Height = ShrinkBy(size.Height, borderWidth, overlap);
		if (padding > 0f)
		{
			size.Height = ShrinkBy(size.Height, padding, false);
		}
		results = new PdfStringLayoutResult[count];
		PdfColumnCollection columns = Table.Columns;
		for (int column = 0; column < count; column++)
		{
			PdfStringLayoutResult result = null;
			if (fud != null && fud[column] < 0)
			{
				result = new PdfStringLayoutResult();
				result.ajxp = SizeF.Empty;
			}
			else
			{
				string text = row[column];
				size.Width = GetCellWidth(column);
				size.Width = ShrinkBy(size.Width, borderWidth, overlap);
				if (padding > 0f)
				{
					size.Width = ShrinkBy(size.Width, padding, false);
				}
				// Null text lays out as an empty string. Empty text is replaced with a string from
				// PdfNamedAction.b, so the two are measured differently.
				if (text == null)
				{
					text = string.Empty;
				}
				else if (text.Equals(string.Empty))
				{
					text = PdfNamedAction.b(" …", 6);
				}
				PdfStringLayouter layouter = new PdfStringLayouter();
				PdfStringFormat format = columns[column].StringFormat;
				if (format == null)
				{
					format = cellStyle.StringFormat;
				}
				result = layouter.Layout(text, cellStyle.Font, format, size);
				bool breakRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
				string remainder = result.Remainder;
				// Without cross-page rows, any leftover text forces a break. Otherwise a break
				// happens only under FitElement.
				if (!Table.AllowCrossPages)
				{
					breakRow = !string.IsNullOrEmpty(remainder);
				}
				else
				{
					breakRow &= !string.IsNullOrEmpty(remainder);
				}
				// The first time a row needs a break, every cell gets a result holding its full
				// text and the height is 0, so the row moves whole to the next page. fue records
				// the row so the next attempt splits it instead of breaking again.
				if (breakRow && fue != rowIndex)
				{
					FillEmptyResults(results, count, row);
					fue = rowIndex;
					height = 0f;
					break;
				}
				// When no height remains on a page, the cell keeps its whole text in ajxn with an
				// empty size.
				if (size.Height <= 0f && fty != null)
				{
					result = new PdfStringLayoutResult();
					result.ajxn = text;
					result.ajxp = SizeF.Empty;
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
			if (fty != null)
			{
				height = Math.Min(bounds.Height, height);
			}
			if (padding > 0f)
			{
				// Negative amounts add padding and border back, turning 92 into 98 and then 100.
				height = ShrinkBy(height, -padding, false);
			}
			height = ShrinkBy(height, -borderWidth, overlap);
		}
		return height;
	}

	private void FillEmptyResults(PdfStringLayoutResult[] results, int count, string[] row)
	{
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.ajxn = row[i];
			result.ajxp = SizeF.Empty;
			results[i] = result;
		}
	}

	private float GetCellWidth(int column)
	{
		float width = ftx[column];
		// Spans apply only when the map has one entry per column. A span of 2 over widths 100 and
		// 80 with spacing 2 gives 182, and the covered entry is set to -1.
		if (fud != null && fud.Length == ftx.Length)
		{
			int span = fud[column];
			if (span > 1)
			{
				int count = fud.Length;
				int end = span + column;
				float spacing = Table.Style.CellSpacing;
				for (int i = column + 1; i < end && i < count; i++)
				{
					width += ftx[i] + spacing;
					fud[i] = -1;
				}
			}
		}
		return width;
	}

	private static float ShrinkBy(float value, float amount, bool overlap)
	{
		if (overlap)
		{
			value -= amount;
		}
		else
		{
			value -= amount * 2f;
		}
		// Negative amounts grow the value; the result is clamped at 0.
		if (value < 0f)
		{
			value = 0f;
		}
		return value;
	}

	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
	{
		PdfCanvas canvas = fty != null ? fty.Canvas : fua;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float padding = Table.Style.CellPadding;
		PdfPen pen = cellStyle.BorderPen;
		PdfBrush brush = cellStyle.BackgroundBrush;
		// Cells covered by a span draw nothing.
		if (fud != null && fud[column] == -1)
		{
			return new PdfStringLayoutResult();
		}
		// Without overlap, the rectangle is first inset by half the pen so the stroke stays inside
		// the cell.
		if (!overlap)
		{
			bounds = ApplyBorder(bounds, pen, PdfBorderOverlapStyle.Overlap);
		}
		if (brush != null)
		{
			float brushAlpha = GetBrushAlpha(brush);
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
		// The text area is then inset by half the pen, and by padding on each side.
		bounds = ApplyBorder(bounds, pen, PdfBorderOverlapStyle.Overlap);
		if (padding > 0f)
		{
			bounds.X += padding;
			bounds.Y += padding;
			bounds.Width -= padding * 2f;
			bounds.Height -= padding * 2f;
		}
		if (result.Empty)
		{
			return result;
		}
		PdfColumn tableColumn = Table.Columns[column];
		// The header style's format wins when ignoreColumnFormat is set. Otherwise the column
		// format is used, and cellStyle's format is the fallback when the chosen one is null.
		PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : tableColumn.StringFormat;
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		RectangleF textBounds = bounds;
		// A zero or negative text width or height is replaced by the matching part of the
		// rectangle that canvas.ajrl returns for the measured size.
		RectangleF alignedBounds = canvas.ajrl(result.ActualSize, textBounds.X, textBounds.Y, format);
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
		canvas.ajrl(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
		return result;
	}

	private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle style = Table.Style;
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
		// A missing style falls back to DefaultStyle and clears isHeaderStyle, so a header row
		// then keeps column formats.
		if (cellStyle == null)
		{
			cellStyle = style.DefaultStyle;
			isHeaderStyle = false;
		}
		return cellStyle;
	}

	private float[] GetCellWidths(RectangleF bounds)
	{
		int columnCount = fug - fuf + 1;
		PdfTableStyle style = Table.Style;
		PdfPen pen = style.BorderPen;
		float borderWidth = pen != null ? pen.Width : 0f;
		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}
		// Column widths share what is left after spacing on both sides of every column and the
		// border. A width of 500, 3 columns, spacing 2 and border 1 with Overlap gives 491.
		float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
		return Table.Columns.bqw(width, fuf, fug);
	}

	private string[] GetRowData(int rowIndex, PdfLayoutParams param)
	{
		// A carried-over remainder takes priority over reading the next row. rowIndex is passed by
		// ref from a parameter copy, so bph's changes stay local.
		if (ftv != null)
		{
			return ftv;
		}
		string[] row = Table.bph(ref rowIndex);
		row = CropRow(row);
		return row;
	}

	private float GetBrushAlpha(PdfBrush brush)
	{
		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
		// Solid brushes use A/255. Gradients use the first linear color, or the first
		// interpolation color when both linear colors are empty or fully transparent. Other
		// brushes give 1.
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
			bool useInterpolation = (first.IsEmpty && second.IsEmpty) || (first.A == 0 && second.A == 0);
			if (useInterpolation)
			{
				PdfColorBlend blend = gradientBrush.InterpolationColors;
				first = blend.Colors[0];
			}
			alpha = first.A / 255f;
		}
		return alpha;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;
		if (ftr().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
			ftr().bqb(args);
			cancel = args.Cancel;
			// The handler may move the bounds or change the start row through the args.
			bounds = args.Bounds;
			startRow = args.StartRowIndex;
		}
		return cancel;
	}

	private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		LightTableEndPageLayoutEventArgs args = null;
		if (ftr().RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = GetLayoutResult(state);
			int endRow = state.fun;
			// state.fun is the next row, so a completed row reports fun-1; for example, fun 10
			// reports 9. A split row reports itself.
			if (ftv == null)
			{
				endRow--;
			}
			args = new LightTableEndPageLayoutEventArgs(result, state.fum, endRow);
			ftr().bqb(args);
		}
		return args;
	}

	private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs args = null;
		if (Table.RaiseBeginRowLayout)
		{
			// Only the begin-row handler can set skip, cancel, a span map, a style or a minimal
			// height.
			args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			Table.bph(args);
		}
		return args;
	}

	private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
	{
		bool cancel = false;
		if (Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
			Table.bph(args);
			// A cancel here ends the current page after this row.
			cancel = args.Cancel;
		}
		return cancel;
	}

	private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs args = null;
		if (Table.RaiseBeginCellLayout)
		{
			// The handler can set Skip, which leaves the cell undrawn.
			args = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			Table.bph(args);
		}
		return args;
	}

	private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		if (Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			Table.bph(args);
		}
	}

	private partial class LayoutState
	{
	}
}
