/*
 * Lays a PdfTable out on one or more pages, or on a single canvas, drawing each row's cells with
 * their styles, borders, spacing and padding. LayoutAt and LayoutInBounds store the canvas and
 * pass a PdfLayoutParams to gds. LayoutCore checks the column range, computes column widths once,
 * then loops over pages, calling LayoutOnPage for each page until a LayoutState reports that it is
 * done. LayoutOnPage lays out optional header rows, then data rows, through LayoutRow, which
 * measures cells with MeasureRowHeight and draws them with DrawCell. Text that does not fit stays
 * in gdt so the next page continues the same row, while the page fields gdw, gdx and gdz and the
 * span map geb are shared state that these methods read in that order.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class TableLayouter : ElementLayouter
{
	/// <summary>
	/// Returns the element from gdp() cast with "as", so it is null when that element is not a
	/// PdfTable.
	/// </summary>
	public PdfTable Table
	{
		get
		{
			return this.gdp() as PdfTable;
		}
	}

	internal TableLayouter(PdfTable table) : base(table)
	{
	}

	/// <summary>
	/// The zero size is filled in later: LayoutCore widens a width of zero or less to the rest of
	/// the page, and LayoutOnPage fills a zero height when a page is present.
	/// </summary>
	public void LayoutAt(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.LayoutInBounds(canvas, bounds);
	}

	/// <summary>
	/// The canvas is kept in gdy and is drawn on whenever there is no page (gdw is null).
	/// </summary>
	public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("canvas");
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		this.gdy = canvas;
		this.gds(pdfLayoutParams);
	}

	protected override PdfLayoutResult LayoutCore(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}
		PdfTableLayoutFormat tableFormat = this.GetTableFormat(param.Format);
		if (tableFormat != null)
		{
			this.ged = tableFormat.StartColumnIndex;
			this.gee = tableFormat.EndColumnIndex;
		}
		// An end index of 0 means "through the last column". For example, with 5 columns gee
		// becomes 4.
		if (this.gee == 0)
		{
			this.gee = this.Table.Columns.Count - 1;
		}
		if (this.gee < this.ged)
		{
			throw new PdfTableException(PdfNamedAction.b("", 5));
		}
		int count = this.Table.Columns.Count;
		if (this.ged < 0 || this.ged >= count || this.gee >= count || this.gee - this.ged > count)
		{
			throw new PdfTableException(PdfNamedAction.b("", 5));
		}
		// gec holds the row that MeasureRowHeight last pushed to a following page. The value -2
		// matches no row, because even the column header row uses -1.
		this.gec = -2;
		// Clears the carried-over row text (gdt) and the last cell results (gdu) from any earlier
		// layout.
		this.gdt = null;
		this.gdu = null;
		this.gdw = param.Page;
		this.gdx = ((this.gdw != null) ? this.gdw.GetClientSize() : this.gdy.ClientSize);
		this.gdz = param.Bounds;
		LayoutState state = null;
		if (tableFormat != null && param.Format.UsePaginateBounds)
		{
			this.gdz = this.gdp(param);
		}
		// A width of zero or less means "fill to the right edge". For example, client width 500
		// and X 50 give 450, and an X past the edge throws.
		if (this.gdz.Width <= 0f)
		{
			float width = this.gdx.Width - this.gdz.X;
			if (width < 0f)
			{
				throw new PdfTableException(PdfNamedAction.b("", 5));
			}
			this.gdz.Width = width;
		}
		param.Bounds = this.gdz;
		PdfTableStyle style = this.Table.Style;
		this.gea = style.CellSpacing;
		// When headers come from rows, data starts after them. For example, HeaderRowCount 2 makes
		// the first data row index 2.
		int startRow;
		if (style.HeaderSource == PdfHeaderSource.Rows)
		{
			startRow = style.HeaderRowCount;
		}
		else
		{
			startRow = 0;
		}
		// Column widths come from the first page's bounds and are reused unchanged on every later
		// page.
		this.gdv = this.GetCellWidths(param.Bounds);
		bool firstPage = true;
		while (true)
		{
			// The page event handler can move the bounds or the start row, or cancel before
			// anything is laid out.
			bool cancel = this.RaiseBeginPageLayout(this.gdw, ref this.gdz, ref startRow);
			if (!cancel)
			{
				state = this.LayoutOnPage(startRow, param, firstPage);
				LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(state);
				cancel = (endArgs != null) && endArgs.Cancel;
			}
			// state is null only if the very first page was cancelled, and the short-circuit on
			// cancel keeps it from being read. GetLayoutResult accepts a null state.
			if (cancel || state.gej)
			{
				break;
			}
			this.gdw = this.gds(this.gdw);
			this.gdx = ((this.gdw != null) ? this.gdw.GetClientSize() : this.gdy.ClientSize);
			firstPage = false;
			// state.gel is the next row to lay out, so a row split across pages resumes at the
			// same index with its leftover text in gdt.
			startRow = state.gel;
			this.gdz = this.gdp(param);
			// A zero height means the table takes the rest of the new page, so it starts at the
			// top.
			if (this.gdz.Height == 0f)
			{
				this.gdz.Y = 0f;
			}
		}
		return this.GetLayoutResult(state);
	}

	/// <summary>
	/// A plain format is wrapped in a PdfTableLayoutFormat. A null format stays null, and then the
	/// column range is left as it is.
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

	private PdfTableLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfPageBase page;
		RectangleF bounds;
		int lastRowIndex;
		// Without a state, the result reports the current page, empty bounds and row 0. gdu is
		// always passed on as the last cell results.
		if (state != null)
		{
			page = state.geh;
			bounds = state.gei;
			lastRowIndex = state.gel;
		}
		else
		{
			page = this.gdw;
			bounds = RectangleF.Empty;
			lastRowIndex = 0;
		}
		return new PdfTableLayoutResult(page, bounds, lastRowIndex, this.gdu);
	}

	private LayoutState LayoutOnPage(int startRowIndex, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRowIndex;
		RectangleF bounds = this.gdz;
		// The height is filled only on a page. Canvas-only layout keeps the given height.
		if (bounds.Height == 0f && this.gdw != null)
		{
			bounds.Height = this.gdx.Height - bounds.Y;
		}
		// The bounds before the border and spacing insets are kept, so the reported table area
		// covers the outer border.
		RectangleF startBounds = bounds;
		PdfTableStyle style = this.Table.Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = TableLayouter.ApplyBorder(bounds, borderPen, style.BorderOverlapStyle);
		}
		// Reserves one trailing spacing. Each row adds its own leading spacing.
		bounds.Height -= this.gea;
		bounds.Width -= this.gea;
		float rowHeight = 0f;
		LayoutState state = new LayoutState();
		bool stop = false;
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
		bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
		int headerRowCount = style.HeaderRowCount;
		// Row-sourced headers are drawn by restarting at row 0. A header count of 0 turns header
		// drawing off.
		if (layoutHeader && !headerFromColumns)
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
		// A row split on the previous page waits in gdt. It is cleared so header rows are read
		// fresh, then restored once the header is done.
		string[] savedRow = this.gdt;
		if (layoutHeader)
		{
			this.gdt = null;
		}
		PdfCanvas canvas = (this.gdw != null) ? this.gdw.Canvas : this.gdy;
		while (true)
		{
			string[] row;
			if (layoutHeader && headerFromColumns)
			{
				// The header row taken from the columns uses index -1. If there is none, the loop
				// retries as a data row from startRowIndex.
				rowIndex = -1;
				row = this.Table.bqr();
				if (row == null)
				{
					layoutHeader = false;
					rowIndex = startRowIndex;
					this.gdt = savedRow;
					continue;
				}
				row = this.GetColumnRange(row);
			}
			else
			{
				row = this.GetRowData(rowIndex, param);
			}
			bool finished = row == null;
			if (row == null)
			{
				state.gej = true;
			}
			else
			{
				bounds.Y += this.gea;
				bounds.Height -= this.gea;
				bool pageFull = this.LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, layoutHeader, out finished);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				finished |= pageFull;
				// Layout stops when a row gets no height as the first row of a page, or as a
				// header row, meaning it cannot fit even at the top. This later throws.
				stop |= (rowHeight <= 0f && (startRowIndex == rowIndex || layoutHeader));
				finished |= stop;
			}
			if (finished)
			{
				break;
			}
			// Switches from header to data after the single column header row, or once row headers
			// reach HeaderRowCount. For example, with a count of 2 the switch happens when
			// rowIndex reaches 2.
			if (layoutHeader && (headerFromColumns || rowIndex >= headerRowCount))
			{
				layoutHeader = false;
				rowIndex = startRowIndex;
				this.gdt = savedRow;
			}
		}
		// Trailing spacing is added only when the last row actually took height.
		if (rowHeight > 0f)
		{
			bounds.Y += this.gea;
		}
		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}
		// geh is the page, gek the first row, gel the next row to lay out, and gei the area from
		// the start down to the current Y.
		state.geh = this.gdw;
		state.gek = startRowIndex;
		state.gel = rowIndex;
		state.gei = startBounds;
		state.gei.Height = bounds.Y - startBounds.Y;
		RectangleF borderBounds = state.gei;
		if (borderPen != null)
		{
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				// With Overlap, the pen is centred on the edge, so half its width is taken back
				// from the bottom that already includes the full width.
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = TableLayouter.ApplyBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
			// The outer border is drawn only if its bottom lies within the page client height.
			if (borderBounds.Bottom < this.gdx.Height)
			{
				PdfRGBColor color = borderPen.Color;
				// The pen's alpha byte becomes a fraction. For example, A = 128 gives about 0.502.
				float alpha = color.A / 255f;
				canvas.Save();
				canvas.SetTransparency(alpha);
				canvas.DrawRectangle(borderPen, borderBounds);
				canvas.Restore();
			}
		}
		bool onePage;
		if (param.Format != null)
		{
			onePage = param.Format.Layout == PdfLayoutType.OnePage;
		}
		else
		{
			// Without a format the layout counts as one page, so LayoutCore stops after this page.
			onePage = true;
		}
		state.gej |= onePage;
		// Throws when a row could not fit at all, or when a header row still has text left over
		// for another page.
		if (stop || (this.gdt != null && layoutHeader))
		{
			throw new PdfTableException(PdfNamedAction.b("", 16));
		}
		return state;
	}

	private string[] GetColumnRange(string[] row)
	{
		string[] array = row;
		// Copies columns ged through gee inclusive. For example, ged 1 and gee 3 give 3 entries.
		// When both are 0 the row is returned as it is.
		if (row != null && (this.ged != 0 || this.gee != 0))
		{
			int num = this.gee - this.ged + 1;
			array = new string[num];
			Array.Copy(row, this.ged, array, 0, num);
		}
		return array;
	}

	/// <summary>
	/// Overlap insets by half the pen width on each side (width 2: X + 1, Width - 2). Inside insets
	/// by the full width (X + 2, Width - 4). A null pen leaves the bounds unchanged, and any other
	/// style throws.
	/// </summary>
	private static RectangleF ApplyBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
					throw new ArgumentException(PdfNamedAction.b("엂폖ݘﶚ䨜儞⼠엢", 19));
				}
				float doubleWidth = width * 2f;
				bounds.X += width;
				bounds.Y += width;
				bounds.Width -= doubleWidth;
				bounds.Height -= doubleWidth;
			}
		}
		return bounds;
	}

	private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF rowBounds, out float height, bool isHeader, out bool cancel)
	{
		int columnCount = this.gdv.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		// Picks the header, alternate or default style by row. isHeaderStyle tells whether the
		// header style was really used.
		PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs beginRowLayoutEventArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
		bool skipRow = false;
		// The span map is reset for each row, so only this row's BeginRowLayout handler can set
		// spans.
		this.geb = null;
		height = 0f;
		if (beginRowLayoutEventArgs != null)
		{
			cancel = beginRowLayoutEventArgs.Cancel;
			skipRow = beginRowLayoutEventArgs.Skip;
			this.geb = beginRowLayoutEventArgs.ColumnSpanMap;
			cellStyle = beginRowLayoutEventArgs.CellStyle;
			this.ApplySpanMap();
			// The handler's MinimalHeight sets a floor on the row height.
			height = Math.Max(beginRowLayoutEventArgs.MinimalHeight, height);
		}
		else
		{
			cancel = false;
		}
		if (!cancel)
		{
			float measuredHeight = this.MeasureRowHeight(param, rowIndex, row, rowBounds, out results, cellStyle);
			// A measured height of zero or less replaces the minimum, because zero means the row
			// was sent to the next page.
			if (measuredHeight > 0f)
			{
				height = Math.Max(measuredHeight, height);
			}
			else
			{
				height = measuredHeight;
			}
			this.gdu = results;
		}
		// Nothing is drawn. The page counts as full when results are missing or hold leftover text
		// (as after a cancel or a move), or when no space is left below rowBounds.Y.
		if (height <= 0f || cancel)
		{
			bool pageFull = this.HasRemainder(results);
			pageFull |= (this.gdx.Height - rowBounds.Y <= 0f);
			return pageFull;
		}
		rowBounds.Height = height;
		float bottom = rowBounds.Y + rowBounds.Height;
		// A row that would cross the page bottom is not drawn. rowIndex is unchanged, so the row
		// is retried on the next page.
		if (bottom > this.gdx.Height && this.gdw != null)
		{
			return true;
		}
		bool hasRemainder = false;
		RectangleF cellBounds = rowBounds;
		PdfCanvas canvas = (this.gdw != null) ? this.gdw.Canvas : this.gdy;
		int skippedCells = 0;
		if (skipRow)
		{
			height = 0f;
		}
		else
		{
			for (int column = 0; column < columnCount; column++)
			{
				cellBounds.Width = this.GetCellWidth(column);
				// A column covered by a span gets no spacing, no cell events and no X advance,
				// because GetCellWidth already added its width to the spanning cell.
				bool spanned = this.geb != null && this.geb[column] < 0;
				string text = row[column];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += this.gea;
					BeginCellLayoutEventArgs beginCellLayoutEventArgs = this.RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
					if (beginCellLayoutEventArgs != null)
					{
						skipCell = beginCellLayoutEventArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}
				PdfStringLayoutResult cellResult = results[column];
				if (!skipCell && !cellResult.Empty)
				{
					bool useCellStyleFormat = false;
					if (beginRowLayoutEventArgs != null)
					{
						useCellStyleFormat = beginRowLayoutEventArgs.IgnoreColumnFormat;
					}
					// Header rows drawn with the real header style use the cell style's string
					// format instead of the column's format.
					if (isHeader && isHeaderStyle)
					{
						useCellStyleFormat = true;
					}
					cellResult = this.DrawCell(cellResult, cellBounds, rowIndex, column, cellStyle, useCellStyleFormat);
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
				// The cell text is replaced by its leftover text, so the next page draws only what
				// did not fit.
				row[column] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
		}
		// When every cell was skipped, the row takes no height and the next row starts at the same
		// Y.
		if (skippedCells == columnCount)
		{
			height = 0f;
		}
		// A partly drawn row stays in gdt and keeps its index. A complete row clears gdt and moves
		// on.
		if (hasRemainder)
		{
			this.gdt = row;
		}
		else
		{
			this.gdt = null;
			rowIndex = rowIndex + 1;
		}
		// The returned value is true when the row continues on another page. The end-row handler's
		// answer comes back through cancel.
		cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, rowBounds);
		return hasRemainder;
	}

	private void ApplySpanMap()
	{
		if (this.geb != null)
		{
			// Marks the columns covered by a span as -1. For example, [3,0,0,1] becomes
			// [3,-1,-1,1], and spans past the end are clipped. The closing i-- undoes the extra
			// step before the loop's own i++. A negative value in the handler's map throws.
			int length = this.geb.Length;
			for (int i = 0; i < length; i++)
			{
				int span = this.geb[i];
				if (span > 1)
				{
					int end = span + i;
					i++;
					while (i < end && i < length)
					{
						this.geb[i] = -1;
						i++;
					}
					i--;
				}
				else if (span < 0)
				{
					throw new PdfTableException(PdfNamedAction.b("", 5));
				}
			}
		}
	}

	private bool HasRemainder(PdfStringLayoutResult[] results)
	{
		// Missing results count as leftover text, so the caller treats the page as full.
		if (results == null)
		{
			return true;
		}
		for (int i = 0; i < results.Length; i++)
		{
			if (!string.IsNullOrEmpty(results[i].Remainder))
			{
				return true;
			}
		}
		return false;
	}

	private float MeasureRowHeight(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
	{
		int columnCount = row.Length;
		float height = 0f;
		// Available height is the smaller of the space left on the page and the bounds height.
		// Without a page it stays 0.
		if (this.gdw != null)
		{
			height = Math.Min(this.gdx.Height - bounds.Y, bounds.Height);
		}
		SizeF size = new SizeF(this.gdv[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float cellPadding = this.Table.Style.CellPadding;
		bool overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0f;
		// Border and padding are taken off the available height. For example, 100 with border 1
		// (not overlapping) gives 98, and padding 2 then gives 94.
		size.Height = TableLayouter.Shrink(size.Height, borderWidth, overlap);
		if (cellPadding > 0f)
		{
			size.Height = TableLayouter.Shrink(size.Height, cellPadding, false);
		}
		results = new PdfStringLayoutResult[columnCount];
		PdfColumnCollection columns = this.Table.Columns;
		for (int column = 0; column < columnCount; column++)
		{
			PdfStringLayoutResult pdfStringLayoutResult;
			// A covered column gets an empty result, and its text is never measured.
			if (this.geb != null && this.geb[column] < 0)
			{
				pdfStringLayoutResult = new PdfStringLayoutResult();
				pdfStringLayoutResult.alyt = SizeF.Empty;
			}
			else
			{
				string text = row[column];
				size.Width = this.GetCellWidth(column);
				size.Width = TableLayouter.Shrink(size.Width, borderWidth, overlap);
				if (cellPadding > 0f)
				{
					size.Width = TableLayouter.Shrink(size.Width, cellPadding, false);
				}
				if (text == null)
				{
					text = string.Empty;
				}
				else if (text.Equals(string.Empty))
				{
					text = PdfNamedAction.b("", 17);
				}
				PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
				// The column's string format takes precedence, and the cell style's format is used
				// when the column has none.
				PdfStringFormat stringFormat = columns[column].StringFormat;
				if (stringFormat == null)
				{
					stringFormat = cellStyle.StringFormat;
				}
				pdfStringLayoutResult = pdfStringLayouter.Layout(text, cellStyle.Font, stringFormat, size);
				bool moveRow;
				// FitElement moves a row that would split to the next page. When AllowCrossPages
				// is off, any leftover text moves the row, whatever the break type.
				if (param.Format != null)
				{
					moveRow = param.Format.Break == PdfLayoutBreakType.FitElement;
				}
				else
				{
					moveRow = false;
				}
				string remainder = pdfStringLayoutResult.Remainder;
				if (!this.Table.AllowCrossPages)
				{
					moveRow = !string.IsNullOrEmpty(remainder);
				}
				else
				{
					moveRow &= !string.IsNullOrEmpty(remainder);
				}
				// A row is moved only once, tracked through gec. When it comes back on the next
				// page, it is laid out even if it splits, so a row taller than a page still makes
				// progress. Returning 0 with every cell unsplit marks the page as full.
				if (moveRow && this.gec != rowIndex)
				{
					this.FillUnsplitResults(results, columnCount, row);
					this.gec = rowIndex;
					return 0f;
				}
				// With no height left on a page, the whole cell text becomes the leftover, with
				// zero size.
				if (size.Height <= 0f && this.gdw != null)
				{
					pdfStringLayoutResult = new PdfStringLayoutResult();
					pdfStringLayoutResult.alyr = text;
					pdfStringLayoutResult.alyt = SizeF.Empty;
				}
				else
				{
					height = Math.Max(pdfStringLayoutResult.ActualSize.Height, height);
				}
			}
			results[column] = pdfStringLayoutResult;
		}
		// Padding and border are added back through a negative Shrink after clamping to the
		// bounds. For example, text 20 with padding 2 gives 24, and border 1 (not overlapping)
		// then gives 26.
		if (height > 0f)
		{
			if (this.gdw != null)
			{
				height = Math.Min(bounds.Height, height);
			}
			if (cellPadding > 0f)
			{
				height = TableLayouter.Shrink(height, -cellPadding, false);
			}
			height = TableLayouter.Shrink(height, -borderWidth, overlap);
		}
		return height;
	}

	private void FillUnsplitResults(PdfStringLayoutResult[] results, int count, string[] row)
	{
		// Every cell keeps all its text as leftover with zero size, so nothing is drawn and the
		// whole row carries over.
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayoutResult();
			pdfStringLayoutResult.alyr = row[i];
			pdfStringLayoutResult.alyt = SizeF.Empty;
			results[i] = pdfStringLayoutResult;
		}
	}

	private float GetCellWidth(int column)
	{
		float width = this.gdv[column];
		// Spans apply only when the map has one entry per column. The following widths are added
		// plus the spacing between them. For example, widths 100, 80, 60, spacing 2 and span 2 at
		// column 0 give 182.
		if (this.geb != null && this.geb.Length == this.gdv.Length)
		{
			int span = this.geb[column];
			if (span > 1)
			{
				int length = this.geb.Length;
				int end = span + column;
				float cellSpacing = this.Table.Style.CellSpacing;
				int i = column + 1;
				while (i < end && i < length)
				{
					width += this.gdv[i] + cellSpacing;
					this.geb[i] = -1;
					i++;
				}
			}
		}
		return width;
	}

	private static float Shrink(float value, float amount, bool overlap)
	{
		// Without overlap the amount is taken from both sides, otherwise once. The result never
		// drops below 0, and a negative amount grows the value.
		if (!overlap)
		{
			value -= amount * 2f;
		}
		else
		{
			value -= amount;
		}
		if (value < 0f)
		{
			value = 0f;
		}
		return value;
	}

	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle cellStyle, bool useCellStyleFormat)
	{
		PdfCanvas canvas = (this.gdw != null) ? this.gdw.Canvas : this.gdy;
		bool overlap = this.Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float cellPadding = this.Table.Style.CellPadding;
		PdfPen borderPen = cellStyle.BorderPen;
		PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
		// A covered column draws nothing and returns an empty result.
		if (this.geb != null && this.geb[column] == -1)
		{
			return new PdfStringLayoutResult();
		}
		// Without overlap the cell is inset by half the pen before painting, so the border stays
		// inside the cell. The later inset then puts the text a full pen width in.
		if (!overlap)
		{
			bounds = TableLayouter.ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		if (backgroundBrush != null)
		{
			float alpha = this.GetBrushAlpha(backgroundBrush);
			canvas.Save();
			canvas.SetTransparency(alpha);
			canvas.DrawRectangle((PdfPen)null, backgroundBrush, bounds);
			canvas.Restore();
		}
		if (borderPen != null)
		{
			PdfRGBColor color = borderPen.Color;
			float borderAlpha = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(borderAlpha);
			canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
			canvas.Restore();
		}
		bounds = TableLayouter.ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		if (cellPadding > 0f)
		{
			bounds.X += cellPadding;
			bounds.Y += cellPadding;
			bounds.Width -= cellPadding * 2f;
			bounds.Height -= cellPadding * 2f;
		}
		if (!result.Empty)
		{
			PdfColumn pdfColumn = this.Table.Columns[column];
			PdfStringFormat stringFormat;
			if (useCellStyleFormat)
			{
				stringFormat = cellStyle.StringFormat;
			}
			else
			{
				stringFormat = pdfColumn.StringFormat;
			}
			if (stringFormat == null)
			{
				stringFormat = cellStyle.StringFormat;
			}
			RectangleF textBounds = bounds;
			// The size-based box from canvas.alsj replaces only a width or height that is zero or
			// less.
			RectangleF layoutBounds = canvas.alsj(result.ActualSize, textBounds.X, textBounds.Y, stringFormat);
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
			canvas.alsj(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, stringFormat);
		}
		return result;
	}

	private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle pdfTableStyle = this.Table.Style;
		isHeaderStyle = false;
		PdfCellStyle pdfCellStyle;
		// Odd rows use AlternateStyle and even rows DefaultStyle. For example, row 3 is alternate.
		// A missing style falls back to DefaultStyle and clears isHeaderStyle.
		if (isHeader)
		{
			pdfCellStyle = pdfTableStyle.HeaderStyle;
			isHeaderStyle = true;
		}
		else if ((rowIndex & 1) > 0)
		{
			pdfCellStyle = pdfTableStyle.AlternateStyle;
		}
		else
		{
			pdfCellStyle = pdfTableStyle.DefaultStyle;
		}
		if (pdfCellStyle == null)
		{
			pdfCellStyle = pdfTableStyle.DefaultStyle;
			isHeaderStyle = false;
		}
		return pdfCellStyle;
	}

	private float[] GetCellWidths(RectangleF bounds)
	{
		int columnCount = this.gee - this.ged + 1;
		PdfTableStyle style = this.Table.Style;
		PdfPen borderPen = style.BorderPen;
		float borderWidth;
		if (borderPen != null)
		{
			borderWidth = borderPen.Width;
		}
		else
		{
			borderWidth = 0f;
		}
		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}
		// Takes off one spacing per column plus one, and the border. For example, 500 wide with
		// spacing 2 and 4 columns and border 1 (Overlap) gives 489, while Inside doubles the
		// border and gives 488.
		float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
		return this.Table.Columns.bsl(width, this.ged, this.gee);
	}

	private string[] GetRowData(int rowIndex, PdfLayoutParams param)
	{
		// A row split on the previous page is returned first, so its leftover text is finished
		// before any new row is read.
		if (this.gdt != null)
		{
			return this.gdt;
		}
		string[] array = this.Table.bqq(ref rowIndex);
		array = this.GetColumnRange(array);
		return array;
	}

	private float GetBrushAlpha(PdfBrush brush)
	{
		PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush pdfLinearGradientBrush = brush as PdfLinearGradientBrush;
		float alpha = 1f;
		// A solid brush uses its colour's alpha. A gradient uses its first linear colour, or the
		// first interpolation colour when both linear colours are fully transparent or both are
		// empty. Any other brush is opaque.
		if (pdfSolidBrush != null)
		{
			alpha = pdfSolidBrush.Color.A / 255f;
		}
		else if (pdfLinearGradientBrush != null)
		{
			PdfRGBColor startColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
			PdfRGBColor endColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
			PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;
			if (linearColors != null)
			{
				startColor = linearColors[0];
				endColor = linearColors[1];
			}
			bool useBlend;
			if (!startColor.IsEmpty || !endColor.IsEmpty)
			{
				useBlend = startColor.A == 0 && endColor.A == 0;
			}
			else
			{
				useBlend = true;
			}
			if (useBlend)
			{
				PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
				startColor = interpolationColors.Colors[0];
			}
			alpha = startColor.A / 255f;
		}
		return alpha;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		// Runs only when the element has page events on. The handler's bounds and start row are
		// written back through the ref parameters.
		if (this.gdp().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs lightTableBeginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			this.gdp().bro(lightTableBeginPageLayoutEventArgs);
			cancel = lightTableBeginPageLayoutEventArgs.Cancel;
			bounds = lightTableBeginPageLayoutEventArgs.Bounds;
			startRowIndex = lightTableBeginPageLayoutEventArgs.StartRowIndex;
		}
		return cancel;
	}

	private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		LightTableEndPageLayoutEventArgs lightTableEndPageLayoutEventArgs = null;
		if (this.gdp().RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = this.GetLayoutResult(state);
			int lastRowIndex = state.gel;
			// gel is the next row, so with no leftover text the last row finished is gel - 1. For
			// example, gel 10 reports 9. A split row reports itself.
			if (this.gdt == null)
			{
				lastRowIndex--;
			}
			lightTableEndPageLayoutEventArgs = new LightTableEndPageLayoutEventArgs(result, state.gek, lastRowIndex);
			this.gdp().bro(lightTableEndPageLayoutEventArgs);
		}
		return lightTableEndPageLayoutEventArgs;
	}

	private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
	{
		BeginRowLayoutEventArgs beginRowLayoutEventArgs;
		// Returns null when row events are off, and LayoutRow then reads no cancel, skip or span
		// map.
		if (this.Table.RaiseBeginRowLayout)
		{
			beginRowLayoutEventArgs = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
			this.Table.bqq(beginRowLayoutEventArgs);
		}
		else
		{
			beginRowLayoutEventArgs = null;
		}
		return beginRowLayoutEventArgs;
	}

	private bool RaiseEndRowLayout(int rowIndex, bool layoutCompleted, RectangleF rowBounds)
	{
		bool cancel;
		// Reports no cancel when end-row events are off.
		if (this.Table.RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs endRowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, layoutCompleted, rowBounds);
			this.Table.bqq(endRowLayoutEventArgs);
			cancel = endRowLayoutEventArgs.Cancel;
		}
		else
		{
			cancel = false;
		}
		return cancel;
	}

	private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs beginCellLayoutEventArgs;
		// Returns null when cell events are off, so no cell is skipped.
		if (this.Table.RaiseBeginCellLayout)
		{
			beginCellLayoutEventArgs = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			this.Table.bqq(beginCellLayoutEventArgs);
		}
		else
		{
			beginCellLayoutEventArgs = null;
		}
		return beginCellLayoutEventArgs;
	}

	private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		// Runs only when end-cell events are on, and for columns not covered by a span.
		if (this.Table.RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs endCellLayoutEventArgs = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			this.Table.bqq(endCellLayoutEventArgs);
		}
	}

	private partial class LayoutState
	{
	}
}
