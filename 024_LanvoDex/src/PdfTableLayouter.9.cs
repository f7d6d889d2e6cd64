/*
 * Lays out a PdfTable's rows on a single canvas or across a chain of pages, drawing each cell's
 * background, border and wrapped text. LayoutInRectangle stores the canvas in jcp and passes a
 * PdfLayoutParams to jcj. Layout checks the column range jcu..jcv, computes the column widths into
 * jcm once, and then calls LayoutOnPage for each page until a page reports that it is finished or
 * an event handler cancels. LayoutOnPage draws optional header rows and then body rows through
 * DrawRow, which sizes each row with MeasureRow and paints each cell with DrawCell. A row whose
 * text overflows is kept in jck with only its leftover text, so the next page continues that row;
 * jcs holds the current row's column span map and jcr holds the cell spacing.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal class PdfTableLayouter : GridLayouterBase
{
	/// <summary>
	/// Result of laying out one page: the page used, the outer area covered, the row range, and
	/// whether layout is complete.
	/// </summary>
	private class RowState
	{
		public PdfPageBase Page;

		public RectangleF Bounds;

		public bool IsFinished;

		public int StartRowIndex;

		/// <summary>
		/// Index of the next row to lay out, or of the split row when jck still holds leftover
		/// text.
		/// </summary>
		public int EndRowIndex;

		public RowState()
		{
		}
	}

	public PdfTable Table
	{
		get
		{
			return jcg() as PdfTable;
		}
	}

	internal PdfTableLayouter(PdfTable table) : base(table)
	{
	}

	public void LayoutAt(PdfCanvas canvas, PointF location)
	{
		// A zero size makes Layout take the width from the client size, and LayoutOnPage take the
		// height from the space left on the page.
		RectangleF rectangleF = new RectangleF(location, SizeF.Empty);
		this.LayoutInRectangle(canvas, rectangleF);
	}

	public void LayoutInRectangle(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("茤茥", 15));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		// When no page is set, jcp is the canvas that every drawing method falls back to.
		jcp = canvas;
		jcj(pdfLayoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		PdfTableLayoutFormat pdfTableLayoutFormat = GetTableFormat(param.Format);
		if (pdfTableLayoutFormat != null)
		{
			jcu = pdfTableLayoutFormat.StartColumnIndex;
			jcv = pdfTableLayoutFormat.EndColumnIndex;
		}
		// An end index of 0 means "through the last column", so a table with 4 columns lays out
		// columns 0 to 3.
		if (jcv == 0)
		{
			jcv = Table.Columns.Count - 1;
		}
		if (jcv < jcu)
		{
			throw new PdfTableException(PdfNamedAction.b("負釳", 10));
		}
		int columnCount = Table.Columns.Count;
		if (jcu < 0 || jcu >= columnCount || jcv >= columnCount || jcv - jcu > columnCount)
		{
			throw new PdfTableException(PdfNamedAction.b("", 10));
		}
		// Resets the row that MeasureRow last deferred to the next page; -2 never equals a real
		// row index or the -1 used for a source header.
		jct = -2;
		jck = null;
		jcl = null;
		jcn = param.Page;
		jco = ((jcn != null) ? jcn.GetClientSize() : jcp.ClientSize);
		jcq = param.Bounds;
		PdfTableLayoutResult result = null;
		RowState state = null;
		if (pdfTableLayoutFormat != null && param.Format.UsePaginateBounds)
		{
			jcq = jcg(param);
		}
		// A missing width fills the rest of the client width. For example, a client width of 500
		// with X at 40 gives 460, while an X beyond the client width throws.
		if (jcq.Width <= 0f)
		{
			float width = jco.Width - jcq.X;
			if (width < 0f)
			{
				throw new PdfTableException(PdfNamedAction.b("", 10));
			}
			jcq.Width = width;
		}
		param.Bounds = jcq;
		PdfTableStyle style = Table.Style;
		jcr = style.CellSpacing;
		// When header rows are taken from the table's own rows, the body starts after them, so a
		// HeaderRowCount of 2 makes row 2 the first body row.
		int startRowIndex = (style.HeaderSource == PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
		// The widths are taken from the first page's bounds and reused unchanged on every later
		// page.
		jcm = GetColumnWidths(param.Bounds);
		bool firstPage = true;
		while (true)
		{
			// A handler may move the bounds or change the starting row before the page is laid
			// out.
			bool cancel = OnBeginPageLayout(jcn, ref jcq, ref startRowIndex);
			LightTableEndPageLayoutEventArgs endPageLayoutEventArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(startRowIndex, param, firstPage);
				endPageLayoutEventArgs = OnEndPageLayout(state);
				cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
			}
			if (cancel || state.IsFinished)
			{
				break;
			}
			// Continues on the next page at EndRowIndex, which is the split row itself when jck
			// holds leftover text.
			jcn = jcj(jcn);
			jco = ((jcn != null) ? jcn.GetClientSize() : jcp.ClientSize);
			firstPage = false;
			startRowIndex = state.EndRowIndex;
			jcq = jcg(param);
			if (jcq.Height == 0f)
			{
				jcq.Y = 0f;
			}
		}
		result = GetLayoutResult(state);
		return result;
	}

	private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
	{
		// Returns null for a null format, passes a PdfTableLayoutFormat through unchanged, and
		// wraps any other format in a new PdfTableLayoutFormat.
		PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
		if (format != null && tableFormat == null)
		{
			tableFormat = new PdfTableLayoutFormat(format);
		}
		return tableFormat;
	}

	private PdfTableLayoutResult GetLayoutResult(RowState state)
	{
		PdfPageBase page = (state != null) ? state.Page : jcn;
		RectangleF bounds = (state != null) ? state.Bounds : RectangleF.Empty;
		// jcl carries the string layout results of the last row that was measured.
		return new PdfTableLayoutResult(page, bounds, state.EndRowIndex, jcl);
	}

	/// <summary>
	/// Lays out rows from startRowIndex until rows run out, the page fills, a row splits, or a
	/// handler stops layout, and then draws the table's outer border around the area used.
	/// </summary>
	private RowState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRowIndex;
		RectangleF bounds = jcq;
		// On a page, a zero height becomes the remaining client height; for example, a page height
		// of 800 with Y at 50 gives 750.
		if (bounds.Height == 0f && jcn != null)
		{
			bounds.Height = jco.Height - bounds.Y;
		}
		// The untouched outer rectangle is kept for the result and for the outer border.
		RectangleF startBounds = bounds;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = AdjustBorder(bounds, borderPen, style.BorderOverlapStyle);
		}
		// One spacing is reserved at the right and bottom edges, because each row adds one spacing
		// above itself and each cell adds one spacing to its left.
		bounds.Height -= jcr;
		bounds.Width -= jcr;
		float rowHeight = 0f;
		RowState state = new RowState();
		bool noSpace = false;
		// The header appears on the first page, and on every page when RepeatHeader is set.
		bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
		bool headerFromSource = style.HeaderSource != PdfHeaderSource.Rows;
		int headerRowCount = style.HeaderRowCount;
		// Row-based headers are drawn by restarting at row 0; a header row count of zero turns the
		// header off.
		if (drawHeader && !headerFromSource)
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
		// A split body row's leftover text is set aside while the header draws, so GetRow cannot
		// return it as a header row, and it is restored when the header ends.
		string[] pendingRow = jck;
		if (drawHeader)
		{
			jck = null;
		}
		PdfCanvas canvas = (jcn != null) ? jcn.Canvas : jcp;
		while (true)
		{
			string[] row;
			if (drawHeader && headerFromSource)
			{
				// A header from the source is a single row with index -1; when Table.asqa returns
				// null, the header is dropped and body layout starts directly.
				rowIndex = -1;
				row = Table.asqa();
				if (row == null)
				{
					drawHeader = false;
					rowIndex = startRowIndex;
					jck = pendingRow;
					continue;
				}
				row = CropRow(row);
			}
			else
			{
				row = GetRow(rowIndex, param);
			}
			// A null row means there are no rows left, so this page finishes the table.
			bool stop = row == null;
			if (row == null)
			{
				state.IsFinished = true;
			}
			else
			{
				bounds.Y += jcr;
				bounds.Height -= jcr;
				bool rowSplit = DrawRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out stop);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				stop |= rowSplit;
				// A row that got no height while being the page's first row or a header row means
				// nothing fits, which triggers the exception after the loop.
				noSpace |= rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader);
				stop |= noSpace;
			}
			if (stop)
			{
				break;
			}
			if (!drawHeader)
			{
				continue;
			}
			// A source header is one row, while a row-based header ends when rowIndex reaches
			// HeaderRowCount. For example, with 2 header rows and startRowIndex 7, rows 0 and 1
			// are drawn as the header and then row 7 follows.
			if (headerFromSource || rowIndex >= headerRowCount)
			{
				drawHeader = false;
				rowIndex = startRowIndex;
				jck = pendingRow;
			}
		}
		// Adds the bottom spacing only if the last row actually took height.
		if (rowHeight > 0f)
		{
			bounds.Y += jcr;
		}
		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}
		state.Page = jcn;
		state.StartRowIndex = startRowIndex;
		state.EndRowIndex = rowIndex;
		state.Bounds = startBounds;
		// The covered height is the distance from the original top to the final Y.
		state.Bounds.Height = bounds.Y - startBounds.Y;
		RectangleF borderBounds = state.Bounds;
		if (borderPen != null)
		{
			// With Overlap, half the pen width is removed so the border centres on the edge of the
			// content.
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = AdjustBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
			// The outer border is drawn only when its bottom lies inside the client height.
			if (borderBounds.Bottom < jco.Height)
			{
				PdfRGBColor color = borderPen.Color;
				// The colour's alpha byte becomes an opacity from 0 to 1, so 255 gives 1.
				float transparency = color.A / 255f;
				canvas.Save();
				canvas.SetTransparency(transparency);
				canvas.DrawRectangle(borderPen, borderBounds);
				canvas.Restore();
			}
		}
		// With no format, or with OnePage layout, the table ends after this page even if rows
		// remain.
		bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
		state.IsFinished |= onePage;
		// An exception is thrown when a row could not fit at all, or when a header finished with
		// leftover text still pending.
		if (noSpace || (jck != null && drawHeader))
		{
			throw new PdfTableException(PdfNamedAction.b("", 3));
		}
		return state;
	}

	/// <summary>
	/// Keeps only columns jcu..jcv; for example, jcu 1 and jcv 3 copy 3 values starting at index 1.
	/// </summary>
	private string[] CropRow(string[] row)
	{
		string[] cropped = row;
		if (row != null && (jcv != 0 || jcu != 0))
		{
			int count = jcv - jcu + 1;
			cropped = new string[count];
			Array.Copy(row, jcu, cropped, 0, count);
		}
		return cropped;
	}

	/// <summary>
	/// Overlap centres the pen on the edge, so a width of 2 moves X by 1 and shrinks Width by 2.
	/// Inside keeps the pen within the bounds, so the same pen moves X by 2 and shrinks Width by 4.
	/// Any other style throws.
	/// </summary>
	private static RectangleF AdjustBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
		else if (overlapStyle == PdfBorderOverlapStyle.Inside)
		{
			float twice = width * 2f;
			bounds.X += width;
			bounds.Y += width;
			bounds.Width -= twice;
			bounds.Height -= twice;
		}
		else
		{
			throw new ArgumentException(PdfNamedAction.b("", 16));
		}
		return bounds;
	}

	/// <summary>
	/// Returns true when the row split or could not be placed. rowIndex advances only when every
	/// cell's text was fully drawn, and height reports the space the row used.
	/// </summary>
	private bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool stop)
	{
		int columnCount = jcm.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs rowArgs = OnBeginRowLayout(rowIndex, cellStyle);
		bool skipRow = false;
		jcs = null;
		height = 0f;
		// The begin-row handler may cancel, skip drawing, supply a column span map, replace the
		// style, and set a minimum height.
		if (rowArgs != null)
		{
			stop = rowArgs.Cancel;
			skipRow = rowArgs.Skip;
			jcs = rowArgs.ColumnSpanMap;
			cellStyle = rowArgs.CellStyle;
			CheckColumnSpans();
			height = Math.Max(rowArgs.MinimalHeight, height);
		}
		else
		{
			stop = false;
		}
		if (!stop)
		{
			float measuredHeight = MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
			if (measuredHeight > 0f)
			{
				height = Math.Max(measuredHeight, height);
			}
			else
			{
				height = measuredHeight;
			}
			jcl = results;
		}
		// When layout is cancelled or nothing was measured, the row counts as incomplete if any
		// text is left over, results are missing, or no page height remains.
		if (stop || height <= 0f)
		{
			bool incomplete = HasRemainder(results);
			incomplete |= jco.Height - bounds.Y <= 0f;
			return incomplete;
		}
		bounds.Height = height;
		float bottom = bounds.Y + bounds.Height;
		// A row that would pass the page bottom is not drawn, so it moves to the next page; on a
		// bare canvas there is no bottom limit.
		if (bottom > jco.Height && jcn != null)
		{
			return true;
		}
		bool split = false;
		RectangleF cellBounds = bounds;
		PdfCanvas canvas = (jcn != null) ? jcn.Canvas : jcp;
		int skippedCells = 0;
		// A skipped row still advances rowIndex but uses no height, so the next row is drawn at
		// the same Y.
		if (skipRow)
		{
			height = 0f;
		}
		else
		{
			for (int column = 0; column < columnCount; column++)
			{
				cellBounds.Width = GetCellWidth(column);
				// A column covered by an earlier span gets no spacing, no X advance and no cell
				// events.
				bool spanned = jcs != null && jcs[column] < 0;
				string text = row[column];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += jcr;
					BeginCellLayoutEventArgs cellArgs = OnBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
				}
				if (skipCell)
				{
					skippedCells++;
				}
				PdfStringLayoutResult result = results[column];
				if (!skipRow && !skipCell && !result.Empty)
				{
					bool ignoreColumnFormat = false;
					if (rowArgs != null)
					{
						ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
					}
					// Header rows drawn with the header style ignore each column's own string
					// format.
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					result = DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
				}
				if (!spanned)
				{
					OnEndCellLayout(canvas, rowIndex, column, cellBounds, text);
				}
				string remainder = result.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					split = true;
				}
				// Each cell keeps only its leftover text, so when the row is stored in jck, the
				// next page draws just the unfinished part; fully drawn cells become empty.
				row[column] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		// When every cell was skipped, the row takes no height.
		if (skippedCells == columnCount)
		{
			height = 0f;
		}
		if (split)
		{
			jck = row;
		}
		else
		{
			jck = null;
			rowIndex++;
		}
		// rowIndex is already advanced here when the row completed.
		stop = OnEndRowLayout(rowIndex, !split, bounds);
		return split;
	}

	/// <summary>
	/// Turns span counts into markers: a span of 3 at column 1 sets columns 2 and 3 to -1, and the
	/// scan resumes at column 4. A negative value supplied by the handler throws.
	/// </summary>
	private void CheckColumnSpans()
	{
		if (jcs == null)
		{
			return;
		}
		int count = jcs.Length;
		for (int i = 0; i < count; i++)
		{
			int span = jcs[i];
			if (span > 1)
			{
				int end = span + i;
				i++;
				while (i < end && i < count)
				{
					jcs[i] = -1;
					i++;
				}
				i--;
			}
			else if (span < 0)
			{
				throw new PdfTableException(PdfNamedAction.b("", 4));
			}
		}
	}

	/// <summary>
	/// Missing results count as leftover text, so the caller treats the row as unfinished.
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
	/// Measures every cell inside the available height minus border and padding, and returns the
	/// tallest text height with border and padding added back. For example, text 20 high with
	/// padding 2 and a 1-wide Overlap border gives 20 + 4 + 1 = 25. A return of 0 defers the row.
	/// </summary>
	private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int columnCount = row.Length;
		float height = 0f;
		if (jcn != null)
		{
			height = Math.Min(jco.Height - bounds.Y, bounds.Height);
		}
		SizeF cellSize = new SizeF(jcm[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float padding = Table.Style.CellPadding;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0f;
		// With Overlap the border is subtracted once; otherwise it is subtracted twice.
		cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
		if (padding > 0f)
		{
			cellSize.Height = Shrink(cellSize.Height, padding, false);
		}
		results = new PdfStringLayoutResult[columnCount];
		PdfColumnCollection columns = Table.Columns;
		for (int column = 0; column < columnCount; column++)
		{
			PdfStringLayoutResult result = null;
			if (jcs != null && jcs[column] < 0)
			{
				result = new PdfStringLayoutResult();
				result.caz = SizeF.Empty;
			}
			else
			{
				string text = row[column];
				cellSize.Width = GetCellWidth(column);
				cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
				if (padding > 0f)
				{
					cellSize.Width = Shrink(cellSize.Width, padding, false);
				}
				// A null cell, which was fully drawn earlier, measures as empty, and an empty cell
				// is replaced by the string from PdfNamedAction.b.
				if (text == null)
				{
					text = string.Empty;
				}
				else if (text.Equals(string.Empty))
				{
					text = PdfNamedAction.b("", 0);
				}
				PdfStringLayouter layouter = new PdfStringLayouter();
				PdfStringFormat format = columns[column].StringFormat;
				if (format == null)
				{
					format = cellStyle.StringFormat;
				}
				result = layouter.Layout(text, cellStyle.Font, format, cellSize);
				// When crossing pages is allowed, a row is deferred only under FitElement breaking
				// with overflow; otherwise any overflow defers it. jct allows only one deferral
				// per row, so on the next attempt the row is drawn and split instead.
				bool fitElement = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
				string remainder = result.Remainder;
				if (Table.AllowCrossPages)
				{
					fitElement &= !string.IsNullOrEmpty(remainder);
				}
				else
				{
					fitElement = !string.IsNullOrEmpty(remainder);
				}
				if (fitElement && jct != rowIndex)
				{
					FillEmptyResults(results, columnCount, row);
					jct = rowIndex;
					height = 0f;
					break;
				}
				// When the page has no height left, the cell keeps its whole text with an empty
				// size, to be laid out later.
				if (cellSize.Height > 0f || jcn == null)
				{
					height = Math.Max(result.ActualSize.Height, height);
				}
				else
				{
					result = new PdfStringLayoutResult();
					result.cax = text;
					result.caz = SizeF.Empty;
				}
			}
			results[column] = result;
		}
		// A height that is not positive, including NaN, is returned unchanged as the "nothing
		// fits" signal.
		if (!(height > 0f))
		{
			return height;
		}
		if (jcn != null)
		{
			height = Math.Min(bounds.Height, height);
		}
		if (padding > 0f)
		{
			height = Shrink(height, -padding, false);
		}
		height = Shrink(height, -borderWidth, overlap);
		return height;
	}

	/// <summary>
	/// Each cell keeps its full text in cax with an empty size, so the whole row moves on
	/// unchanged.
	/// </summary>
	private void FillEmptyResults(PdfStringLayoutResult[] results, int count, string[] row)
	{
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.cax = row[i];
			result.caz = SizeF.Empty;
			results[i] = result;
		}
	}

	/// <summary>
	/// A spanning cell's width adds the covered columns and the gaps between them; widths 50, 60
	/// and 70 with a span of 3 and spacing 2 give 50 + 62 + 72 = 184. This runs only when the span
	/// map matches the column count.
	/// </summary>
	private float GetCellWidth(int column)
	{
		float width = jcm[column];
		if (jcs != null && jcs.Length == jcm.Length)
		{
			int span = jcs[column];
			if (span > 1)
			{
				int count = jcs.Length;
				int end = span + column;
				float spacing = Table.Style.CellSpacing;
				for (int i = column + 1; i < end && i < count; i++)
				{
					width += jcm[i] + spacing;
					jcs[i] = -1;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Subtracts amount once when single is true and twice otherwise, with a floor of 0; a negative
	/// amount grows the value instead.
	/// </summary>
	private static float Shrink(float value, float amount, bool single)
	{
		if (single)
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
	/// Fills the background, then strokes the border, then draws the text inside the border and the
	/// padding.
	/// </summary>
	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool ignoreColumnFormat)
	{
		PdfCanvas canvas = (jcn != null) ? jcn.Canvas : jcp;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float padding = Table.Style.CellPadding;
		PdfPen borderPen = cellStyle.BorderPen;
		PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
		if (jcs != null && jcs[column] == -1)
		{
			return new PdfStringLayoutResult();
		}
		// Without Overlap the cell is first inset as if the pen were centred, so the border stays
		// inside the cell.
		if (!overlap)
		{
			bounds = AdjustBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		if (backgroundBrush != null)
		{
			float brushTransparency = GetTransparency(backgroundBrush);
			canvas.Save();
			canvas.SetTransparency(brushTransparency);
			canvas.DrawRectangle((PdfPen)null, backgroundBrush, bounds);
			canvas.Restore();
		}
		if (borderPen != null)
		{
			PdfRGBColor color = borderPen.Color;
			float penTransparency = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(penTransparency);
			canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
			canvas.Restore();
		}
		bounds = AdjustBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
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
		PdfColumn pdfColumn = Table.Columns[column];
		PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : pdfColumn.StringFormat;
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		RectangleF textBounds = bounds;
		// The aligned rectangle replaces any dimension that collapsed to zero or below, so the
		// text still gets a drawable box.
		RectangleF alignedBounds = canvas.bry(result.ActualSize, textBounds.X, textBounds.Y, format);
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
		canvas.bry(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
		return result;
	}

	/// <summary>
	/// Odd row indices use AlternateStyle, so row 3 is alternate and row 4 uses the default. A
	/// missing style falls back to DefaultStyle and clears the header flag.
	/// </summary>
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
		if (cellStyle == null)
		{
			cellStyle = style.DefaultStyle;
			isHeaderStyle = false;
		}
		return cellStyle;
	}

	/// <summary>
	/// Space for the columns is the width minus one spacing per gap and edge, minus the border. For
	/// example, 500 minus 2 × 4 for 3 columns, minus an Inside pen of 1 (counted twice), gives 490,
	/// which is then divided among columns jcu..jcv.
	/// </summary>
	private float[] GetColumnWidths(RectangleF bounds)
	{
		int columnCount = jcv - jcu + 1;
		PdfTableStyle style = Table.Style;
		PdfPen borderPen = style.BorderPen;
		float borderWidth = (borderPen != null) ? borderPen.Width : 0f;
		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}
		float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
		return Table.Columns.asqz(width, jcu, jcv);
	}

	/// <summary>
	/// A pending split row is returned before any new row is fetched.
	/// </summary>
	private string[] GetRow(int rowIndex, PdfLayoutParams param)
	{
		if (jck != null)
		{
			return jck;
		}
		string[] row = Table.aspz(ref rowIndex);
		return CropRow(row);
	}

	/// <summary>
	/// A solid brush uses its alpha. A gradient uses its first linear colour, or the first
	/// interpolation colour when both end colours are empty or fully transparent. Any other brush
	/// is opaque.
	/// </summary>
	private float GetTransparency(PdfBrush brush)
	{
		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;
		float transparency = 1f;
		if (solidBrush != null)
		{
			PdfRGBColor color = solidBrush.Color;
			transparency = color.A / 255f;
		}
		else if (gradientBrush != null)
		{
			PdfRGBColor startColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
			PdfRGBColor endColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
			PdfRGBColor[] linearColors = gradientBrush.LinearColors;
			PdfColorBlend blend = null;
			if (linearColors != null)
			{
				startColor = linearColors[0];
				endColor = linearColors[1];
			}
			if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0))
			{
				blend = gradientBrush.InterpolationColors;
				startColor = blend.Colors[0];
			}
			transparency = startColor.A / 255f;
		}
		return transparency;
	}

	/// <summary>
	/// Raised only when the flag is set; the handler's bounds and start row replace the caller's
	/// values.
	/// </summary>
	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (jcg().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			jcg().bgp(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}
		return cancel;
	}

	private LightTableEndPageLayoutEventArgs OnEndPageLayout(RowState state)
	{
		LightTableEndPageLayoutEventArgs args = null;
		if (jcg().RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = GetLayoutResult(state);
			int endRowIndex = state.EndRowIndex;
			// With no row pending, EndRowIndex is one past the last completed row, so it is
			// stepped back; a split row is reported as itself.
			if (jck == null)
			{
				endRowIndex--;
			}
			args = new LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, endRowIndex);
			jcg().bgp(args);
		}
		return args;
	}

	private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs args = null;
		if (Table.RaiseBeginRowLayout)
		{
			args = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			Table.aspz(args);
		}
		return args;
	}

	private bool OnEndRowLayout(int rowIndex, bool layoutCompleted, RectangleF bounds)
	{
		bool cancel = false;
		if (Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, layoutCompleted, bounds);
			Table.aspz(args);
			cancel = args.Cancel;
		}
		return cancel;
	}

	private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs args = null;
		if (Table.RaiseBeginCellLayout)
		{
			args = new BeginCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
			Table.aspz(args);
		}
		return args;
	}

	private void OnEndCellLayout(PdfCanvas canvas, int rowIndex, int columnIndex, RectangleF bounds, string value)
	{
		if (Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, columnIndex, bounds, value);
			Table.aspz(args);
		}
	}
}
