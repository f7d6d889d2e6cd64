/*
 * Lays out a table of string rows onto one or more PDF pages, or onto a bare canvas, drawing cell
 * text, backgrounds, cell borders and an outer border. Layout fixes the column range, the bounds
 * and the column widths, then loops one page at a time. LayoutOnPage draws header and data rows
 * until rows run out, space runs out or an event cancels, and jcu supplies the next page. DrawRow
 * measures each row with MeasureRow and draws it with DrawCell; text that did not fit stays in
 * previousRowData so the same row resumes on the next page. The fields hold state shared by all
 * these methods, and Layout resets the row state, so it must run before the per-page methods;
 * table event hooks can cancel, skip, restyle or span pages, rows and cells.
 */
using spr919.spr135.spr353.spr757.spr959;
using System;
using System.Drawing;
using LanvoDex.Tables;
using LanvoDex.Graphics;
using spr38f.spr570;
using spr38f;
using LanvoDex;
using spr716;
using spr4c6;
using LanvoDex.Widget;
using spr7d5.spr620;
using LanvoDex.Texts;
using LanvoDex.Barcode;
using LanvoDex.Fields;
using spr38f.spr85e;
internal class LightTableLayouter: ElementLayouter
{
	/// <summary>
	/// Leftover text of a row that only partly fit. GetRowData returns it instead of fetching a new
	/// row, and DrawRow sets it back to null once every cell of the row is fully drawn.
	/// </summary>
	private string[] previousRowData;

	/// <summary>
	/// Per-column layout results of the row measured most recently; passed into the table layout
	/// result.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult[] latestTextResults;

	/// <summary>
	/// Widths of the columns from startColumn to endColumn, indexed from zero, computed once per
	/// Layout call from the first page's bounds.
	/// </summary>
	private float[] cellWidths;

	private LanvoDex.PdfPageBase currentPage;

	/// <summary>
	/// Client size of currentPage, or of currentCanvas when there is no page; its height is the
	/// bottom limit for rows.
	/// </summary>
	private System.Drawing.SizeF currentPageSize;

	/// <summary>
	/// Canvas given to LayoutInBounds; used for size and drawing only when currentPage is null.
	/// </summary>
	private LanvoDex.Graphics.PdfCanvas currentCanvas;

	private System.Drawing.RectangleF currentBounds;

	private float cellSpacing;

	/// <summary>
	/// Per-column spans from the row begin event: a value above 1 merges that many columns, and
	/// columns covered by a span are set to -1. Reset to null for every row.
	/// </summary>
	private int[] columnSpanMap;

	/// <summary>
	/// Row that MeasureRow last restarted whole. Layout sets it to -2 so that no row, including the
	/// -1 column header, matches at first; a second attempt on the same row lays out partial text
	/// instead of restarting again.
	/// </summary>
	private int previousRowIndex;

	/// <summary>
	/// Inclusive range of table columns to draw; an endColumn of zero is turned into the last
	/// column by Layout.
	/// </summary>
	private int startColumn;

	private int endColumn;

	/// <summary>
	/// Result of jcr() viewed as a PdfTable; the as-cast yields null for any other type.
	/// </summary>
	public LanvoDex.Tables.PdfTable Table
	{
		get
		{
			return jcr() as LanvoDex.Tables.PdfTable;
		}
	}

	internal LightTableLayouter(LanvoDex.Tables.PdfTable table)
		: base(table)
	{
	}

	/// <summary>
	/// A zero size lets Layout take the width from the page or canvas and, when there is a page,
	/// the height down to the page bottom.
	/// </summary>
	public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
	{
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		this.LayoutInBounds(canvas, bounds);
	}

	/// <summary>
	/// The canvas is stored before jcu(param) runs, because Layout falls back to currentCanvas for
	/// size and drawing when param.Page is null.
	/// </summary>
	public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new System.ArgumentNullException(((canvas == null) ? ("canvas") : ("")) + spr716.spr8a4.smethod_0(33339 ^ 33256));
		}
		LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
		param.Bounds = bounds;
		currentCanvas = canvas;
		jcu(param);
	}

	protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException(spr716.spr8a4.smethod_0(33339 ^ 33250));
		}
		// Any non-table layout format is wrapped so that its column range can be read.
		LanvoDex.Tables.PdfTableLayoutFormat format = this.GetTableLayoutFormat(param.Format);
		if (format != null)
		{
			startColumn = format.StartColumnIndex;
			endColumn = format.EndColumnIndex;
		}
		// Zero means up to the last column, so with 5 columns, start 2 and end 0 gives columns 2
		// to 4; start 0 and end 0 gives all columns.
		if (endColumn == 0)
		{
			endColumn = Table.Columns.Count - 1;
		}
		if (endColumn < startColumn)
		{
			throw new LanvoDex.Tables.PdfTableException(spr716.spr8a4.smethod_0(33339 ^ 33238));
		}
		int columnCount = Table.Columns.Count;
		if (startColumn < 0 || startColumn >= columnCount || endColumn >= columnCount || endColumn - startColumn > columnCount)
		{
			throw new LanvoDex.Tables.PdfTableException(spr716.spr8a4.smethod_0(33339 ^ 33222));
		}
		// Per-call row state is cleared so that a previous layout's remainder or restart index
		// cannot leak in.
		previousRowIndex = -2;
		previousRowData = null;
		latestTextResults = null;
		currentPage = param.Page;
		currentPageSize = ((currentPage != null) ? (currentPage.GetClientSize()) : (currentCanvas.ClientSize));
		currentBounds = param.Bounds;
		PageLayoutState state = null;
		// With UsePaginateBounds set, the bounds come from jcr(param) instead of param.Bounds.
		if (format != null && param.Format.UsePaginateBounds)
		{
			currentBounds = jcr(param);
		}
		// A missing width takes the rest of the page: page width 595 and X 50 give 545; an X
		// beyond the page width throws.
		if (currentBounds.Width <= 0f)
		{
			float width = currentPageSize.Width - currentBounds.X;
			if (width < 0f)
			{
				throw new LanvoDex.Tables.PdfTableException(spr716.spr8a4.smethod_0(33339 ^ 33222));
			}
			currentBounds.Width = width;
		}
		param.Bounds = currentBounds;
		LanvoDex.Tables.PdfTableStyle style = Table.Style;
		cellSpacing = style.CellSpacing;
		// When header rows are ordinary table rows, data starts after them; HeaderRowCount 2 makes
		// the first data row index 2.
		int startRowIndex = (style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows) ? style.HeaderRowCount : 0;
		cellWidths = this.GetCellWidths(param.Bounds);
		bool firstPage = true;
		// Each pass lays out one page; the begin event may cancel the page or change its bounds
		// and starting row.
		while (true)
		{
			bool cancel = this.RaiseBeginPageLayout(currentPage, ref currentBounds, ref startRowIndex);
			if (!cancel)
			{
				state = this.LayoutOnPage(startRowIndex, param, firstPage);
				LanvoDex.Tables.LightTableEndPageLayoutEventArgs endArgs = this.RaiseEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// The loop ends on cancel or when the state is finished, which means that no rows are
			// left or that the layout is OnePage.
			if (cancel || state.Finished)
			{
				break;
			}
			// The next page starts at EndRowIndex, which is the partly drawn row itself when
			// previousRowData still holds its remainder.
			currentPage = jcu(currentPage);
			currentPageSize = ((currentPage != null) ? (currentPage.GetClientSize()) : (currentCanvas.ClientSize));
			firstPage = false;
			startRowIndex = state.EndRowIndex;
			currentBounds = jcr(param);
			// A zero height puts the table at the top of the new page, and LayoutOnPage then
			// extends the height to the page bottom.
			if (currentBounds.Height == 0f)
			{
				currentBounds.Y = 0f;
			}
		}
		return this.GetLayoutResult(state);
	}

	/// <summary>
	/// Returns the argument when it already is a table format, wraps any other layout object, and
	/// returns null for null.
	/// </summary>
	private LanvoDex.Tables.PdfTableLayoutFormat GetTableLayoutFormat(LanvoDex.Graphics.PdfTextLayout layout)
	{
		LanvoDex.Tables.PdfTableLayoutFormat format = layout as LanvoDex.Tables.PdfTableLayoutFormat;
		if (layout != null && format == null)
		{
			format = new LanvoDex.Tables.PdfTableLayoutFormat(layout);
		}
		return format;
	}

	/// <summary>
	/// Carries the page, the area the table covered, the row index to continue from and the last
	/// row's text results.
	/// </summary>
	private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(PageLayoutState state)
	{
		LanvoDex.PdfPageBase page = (state != null) ? state.Page : currentPage;
		System.Drawing.RectangleF bounds = (state != null) ? state.Bounds : System.Drawing.RectangleF.Empty;
		return new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, state.EndRowIndex, latestTextResults);
	}

	/// <summary>
	/// Draws the header, then data rows downward from currentBounds, stopping when rows run out, a
	/// row does not fit or an event cancels; it then strokes the outer border and records where the
	/// page ended.
	/// </summary>
	private PageLayoutState LayoutOnPage(int startRowIndex, LanvoDex.Graphics.PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRowIndex;
		System.Drawing.RectangleF bounds = currentBounds;
		// A zero height on a real page means the space down to the page bottom; on a bare canvas
		// it stays zero.
		if (bounds.Height == 0f && currentPage != null)
		{
			bounds.Height = currentPageSize.Height - bounds.Y;
		}
		System.Drawing.RectangleF startBounds = bounds;
		LanvoDex.Tables.PdfTableStyle style = Table.Style;
		LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
		}
		// One spacing is reserved on the right and the bottom; each row adds one spacing above
		// itself, so n rows use n+1 spacings vertically.
		bounds.Height -= cellSpacing;
		bounds.Width -= cellSpacing;
		float rowHeight = 0f;
		PageLayoutState state = new PageLayoutState();
		bool rowDoesNotFit = false;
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
		bool headerFromColumns = (style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows);
		int headerRowCount = style.HeaderRowCount;
		// Header rows taken from the table are drawn from row 0; a header count of zero turns the
		// header off.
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
		// Any pending partial row is set aside while the header draws, because GetRowData would
		// otherwise return that remainder instead of header rows; it is restored after the header.
		string[] savedRowData = previousRowData;
		if (drawHeader)
		{
			previousRowData = null;
		}
		LanvoDex.Graphics.PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
		bool stop;
		while (true)
		{
			string[] rowData;
			// A column header row is marked with index -1; if asql returns null there is no
			// header, and continue restarts the loop with data rows.
			if (drawHeader && headerFromColumns)
			{
				rowIndex = -1;
				rowData = Table.asql();
				if (rowData == null)
				{
					drawHeader = false;
					rowIndex = startRowIndex;
					previousRowData = savedRowData;
					continue;
				}
				rowData = this.FilterColumns(rowData);
			}
			else
			{
				rowData = this.GetRowData(rowIndex, param);
			}
			// Null data means that no rows are left, so the page loop will stop.
			stop = (rowData == null);
			if (rowData == null)
			{
				state.Finished = true;
			}
			else
			{
				bounds.Y += cellSpacing;
				bounds.Height -= cellSpacing;
				bool incomplete = this.DrawRow(param, ref rowIndex, rowData, bounds, out rowHeight, drawHeader, out stop);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				stop |= incomplete;
				// A zero height for the first row on the page or for a header row means it could
				// not be placed at all; this raises the exception at the end of the method.
				rowDoesNotFit |= (rowHeight <= 0f && (startRowIndex == rowIndex || drawHeader));
				stop |= rowDoesNotFit;
			}
			if (stop)
			{
				break;
			}
			// A column header is one row; header rows from the table end once DrawRow has moved
			// rowIndex to HeaderRowCount. Layout then switches to the page's data rows and the
			// saved remainder.
			if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
			{
				drawHeader = false;
				rowIndex = startRowIndex;
				previousRowData = savedRowData;
			}
		}
		// The closing spacing below the last row is added only when that row took height.
		if (rowHeight > 0f)
		{
			bounds.Y += cellSpacing;
		}
		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}
		state.Page = currentPage;
		state.StartRowIndex = startRowIndex;
		state.EndRowIndex = rowIndex;
		state.Bounds = startBounds;
		// The recorded height is the distance from the top of the page area to the bottom of the
		// last row, including spacing and the border pen width.
		state.Bounds.Height = bounds.Y - startBounds.Y;
		System.Drawing.RectangleF borderBounds = state.Bounds;
		// The pen stroke is centred on the rectangle edge, so insetting by half a pen width keeps
		// the stroke inside the recorded area; with Overlap, a further half pen is first taken off
		// the bottom.
		if (borderPen != null)
		{
			if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = ShrinkByBorder(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
		}
		// The outer border is drawn only if its bottom lies above the page or canvas bottom.
		if (borderPen != null && borderBounds.Bottom < currentPageSize.Height)
		{
			LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
			// Alpha 0 to 255 maps to 0 to 1, so an alpha of 255 is opaque and 128 gives about 0.5.
			float transparency = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(transparency);
			canvas.DrawRectangle(borderPen, borderBounds);
			canvas.Restore();
		}
		// Without a format, or with OnePage layout, this page is the last one whatever rows
		// remain.
		bool onePage = param.Format == null || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		state.Finished |= onePage;
		// A row that can never fit, or a header row that left text behind and so would have to
		// split across pages, throws instead of returning.
		if (rowDoesNotFit || (previousRowData != null && drawHeader))
		{
			throw new LanvoDex.Tables.PdfTableException(spr716.spr8a4.smethod_0(33339 ^ 33213));
		}
		return state;
	}

	/// <summary>
	/// Copies the chosen column range, so start 1 and end 3 give 3 entries taken from index 1.
	/// After Layout, both are zero only for a one-column table, and then the array is returned as
	/// it is.
	/// </summary>
	private string[] FilterColumns(string[] rowData)
	{
		string[] result = rowData;
		if (rowData != null && (endColumn != 0 || startColumn != 0))
		{
			int count = endColumn - startColumn + 1;
			result = new string[count];
			System.Array.Copy(rowData, startColumn, result, 0, count);
		}
		return result;
	}

	/// <summary>
	/// Overlap insets by half the pen width on each side, so pen 2 gives an inset of 1 and a width
	/// 2 smaller; Inside insets by the full pen width, so pen 2 gives an inset of 2 and a width 4
	/// smaller. A null pen leaves the bounds unchanged, and other styles throw.
	/// </summary>
	private static System.Drawing.RectangleF ShrinkByBorder(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle)
	{
		if (pen == null)
		{
			return bounds;
		}
		float width = pen.Width;
		if (overlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
		{
			float half = width / 2f;
			bounds.X += half;
			bounds.Y += half;
			bounds.Width -= width;
			bounds.Height -= width;
			return bounds;
		}
		if (overlapStyle != LanvoDex.PdfBorderOverlapStyle.Inside)
		{
			throw new System.ArgumentException(spr716.spr8a4.smethod_0(33339 ^ 33172));
		}
		float twice = width * 2f;
		bounds.X += width;
		bounds.Y += width;
		bounds.Width -= twice;
		bounds.Height -= twice;
		return bounds;
	}

	/// <summary>
	/// Returns true when the row is not finished on this page, either because text remains or
	/// because it extends below the page bottom. rowIndex advances only when the row completed, and
	/// cancel reports the row events' cancel flag.
	/// </summary>
	private bool DrawRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] rowData, System.Drawing.RectangleF bounds, out float rowHeight, bool isHeader, out bool cancel)
	{
		int columnCount = cellWidths.Length;
		LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		LanvoDex.Tables.BeginRowLayoutEventArgs beginArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
		bool skipRow = false;
		columnSpanMap = null;
		rowHeight = 0f;
		if (beginArgs != null)
		{
			cancel = beginArgs.Cancel;
			skipRow = beginArgs.Skip;
			columnSpanMap = beginArgs.ColumnSpanMap;
			cellStyle = beginArgs.CellStyle;
			// Covered columns must be marked -1 before measuring so that MeasureRow gives them
			// empty results.
			this.ValidateSpanMap();
			rowHeight = System.Math.Max(beginArgs.MinimalHeight, rowHeight);
		}
		else
		{
			cancel = false;
		}
		if (!cancel)
		{
			// A positive measured height is raised to the event's MinimalHeight; zero or less
			// means a restart or no room, and it overrides the minimum.
			float height = this.MeasureRow(param, rowIndex, rowData, bounds, out results, cellStyle);
			if (height > 0f)
			{
				rowHeight = System.Math.Max(height, rowHeight);
			}
			else
			{
				rowHeight = height;
			}
			latestTextResults = results;
		}
		// Nothing is drawn here. The row counts as incomplete when results are missing (cancel
		// before measuring), when any cell still holds text, or when the row starts at or below
		// the page bottom.
		if (rowHeight <= 0f || cancel)
		{
			bool incomplete = this.HasRemainder(results);
			incomplete |= (currentPageSize.Height - bounds.Y <= 0f);
			return incomplete;
		}
		bounds.Height = rowHeight;
		float bottom = bounds.Y + bounds.Height;
		// A row reaching below the page bottom is not drawn; rowIndex and previousRowData stay as
		// they are, so the next page starts with this row.
		if (bottom > currentPageSize.Height && currentPage != null)
		{
			return true;
		}
		bool hasRemainder = false;
		System.Drawing.RectangleF cellBounds = bounds;
		LanvoDex.Graphics.PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
		int skippedCells = 0;
		// A skipped row takes no height, but the index still advances because no remainder is
		// recorded.
		if (skipRow)
		{
			rowHeight = 0f;
		}
		else
		{
			for (int column = 0; column < columnCount; column++)
			{
				cellBounds.Width = this.GetCellWidth(column);
				// Covered columns get no spacing, no events and no move to the right; their width
				// is already counted in the spanning cell.
				bool spanned = columnSpanMap != null && columnSpanMap[column] < 0;
				string cellText = rowData[column];
				bool skipCell = false;
				if (!spanned)
				{
					cellBounds.X += cellSpacing;
					LanvoDex.Tables.BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, column, cellBounds, cellText);
					if (cellArgs != null)
					{
						skipCell = cellArgs.Skip;
					}
					if (skipCell)
					{
						skippedCells++;
					}
				}
				LanvoDex.Graphics.PdfStringLayoutResult result = results[column];
				if (!skipCell && !result.Empty)
				{
					bool ignoreColumnFormat = false;
					if (beginArgs != null)
					{
						ignoreColumnFormat = beginArgs.IgnoreColumnFormat;
					}
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					result = this.DrawCell(result, cellBounds, rowIndex, column, cellStyle, ignoreColumnFormat);
				}
				if (!spanned)
				{
					this.RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, cellText);
				}
				string remainder = result.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}
				// The row array is rewritten in place with each cell's leftover text, so it
				// becomes the input for the next page through previousRowData.
				rowData[column] = remainder;
				if (!spanned)
				{
					cellBounds.X += cellBounds.Width;
				}
			}
			// When every cell was skipped by the cell begin event, the row takes no height.
			if (skippedCells == columnCount)
			{
				rowHeight = 0f;
			}
		}
		if (hasRemainder)
		{
			previousRowData = rowData;
		}
		else
		{
			previousRowData = null;
			rowIndex = rowIndex + 1;
		}
		// The end event receives the updated index, which is the next row when this row completed.
		cancel = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
		return hasRemainder;
	}

	/// <summary>
	/// Turns spans into covered markers, so [3,0,0,1] becomes [3,-1,-1,1]. A span past the end is
	/// cut off at the array length, and a negative value from the event handler throws.
	/// </summary>
	private void ValidateSpanMap()
	{
		if (columnSpanMap == null)
		{
			return;
		}
		int count = columnSpanMap.Length;
		for (int index = 0; index < count; index++)
		{
			int span = columnSpanMap[index];
			if (span > 1)
			{
				int end = span + index;
				for (index++; index < end && index < count; index++)
				{
					columnSpanMap[index] = -1;
				}
				index--;
			}
			else if (span < 0)
			{
				throw new LanvoDex.Tables.PdfTableException(spr716.spr8a4.smethod_0(33339 ^ 33166));
			}
		}
	}

	/// <summary>
	/// A null array counts as unfinished, like any result that still holds remainder text.
	/// </summary>
	private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results)
	{
		if (results == null)
		{
			return true;
		}
		foreach (LanvoDex.Graphics.PdfStringLayoutResult result in results)
		{
			if (result.Remainder != null && result.Remainder != string.Empty)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lays out each cell's text in the space left and returns the row height including padding and
	/// border, or zero when the row must restart whole on the next page.
	/// </summary>
	private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] rowData, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle)
	{
		int columnCount = rowData.Length;
		float height = 0f;
		// On a page the text may use at most the smaller of the space to the page bottom and the
		// bounds height; without a page it stays zero, and the no-room check below is skipped.
		if (currentPage != null)
		{
			height = System.Math.Min(currentPageSize.Height - bounds.Y, bounds.Height);
		}
		System.Drawing.SizeF cellSize = new System.Drawing.SizeF(cellWidths[0], height);
		float borderWidth = cellStyle.BorderPen.Width;
		float padding = Table.Style.CellPadding;
		bool overlap = (Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap);
		height = 0f;
		// Border and padding come off the text height: height 100 with border 1 and Overlap gives
		// 99, and padding 2 then gives 95; without Overlap the border costs 2, giving 94.
		cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);
		if (padding > 0f)
		{
			cellSize.Height = Shrink(cellSize.Height, padding, false);
		}
		results = new LanvoDex.Graphics.PdfStringLayoutResult[columnCount];
		LanvoDex.Tables.PdfColumnCollection columns = Table.Columns;
		for (int column = 0; column < columnCount; column++)
		{
			LanvoDex.Graphics.PdfStringLayoutResult result;
			if (columnSpanMap != null && columnSpanMap[column] < 0)
			{
				result = new LanvoDex.Graphics.PdfStringLayoutResult();
				result.cbx = System.Drawing.SizeF.Empty;
				results[column] = result;
				continue;
			}
			string text = rowData[column];
			cellSize.Width = this.GetCellWidth(column);
			cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);
			if (padding > 0f)
			{
				cellSize.Width = Shrink(cellSize.Width, padding, false);
			}
			// A null cell is laid out as empty text; an empty cell gets the strings from smethod_0
			// placed around it.
			if (text == null)
			{
				text = string.Empty;
			}
			else if (text.Equals(string.Empty))
			{
				text = spr716.spr8a4.smethod_0(18230 ^ 18208) + text + spr38f.spr85e.spr4af.smethod_0(6473 ^ 6499);
			}
			LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
			// The column's string format comes first and the cell style's format is the fallback.
			LanvoDex.Graphics.PdfStringFormat format = columns[column].StringFormat;
			if (format == null)
			{
				format = cellStyle.StringFormat;
			}
			result = layouter.Layout(text, cellStyle.Font, format, cellSize);
			// Without AllowCrossPages any leftover text restarts the row; with it, leftover text
			// restarts the row only when Break is FitElement.
			bool restartRow = param.Format != null && param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
			string remainder = result.Remainder;
			if (!Table.AllowCrossPages)
			{
				restartRow = !string.IsNullOrEmpty(remainder);
			}
			else
			{
				restartRow &= !string.IsNullOrEmpty(remainder);
			}
			// Restarts happen once per row: all cells keep their whole text, the height becomes
			// zero, and the next attempt on this row lays out partial text instead.
			if (restartRow && previousRowIndex != rowIndex)
			{
				this.FillResults(results, columnCount, rowData);
				previousRowIndex = rowIndex;
				height = 0f;
				break;
			}
			// With no vertical room, the whole text stays as remainder and the cell adds no
			// height.
			if (cellSize.Height <= 0f && currentPage != null)
			{
				result = new LanvoDex.Graphics.PdfStringLayoutResult();
				result.cbr = text;
				result.cbx = System.Drawing.SizeF.Empty;
			}
			else
			{
				System.Drawing.SizeF actualSize = result.ActualSize;
				height = System.Math.Max(actualSize.Height, height);
			}
			results[column] = result;
		}
		// The clamped text height gets padding and border added back through negative amounts:
		// text 20, padding 2 and an Overlap border of 1 give 25.
		if (height > 0f)
		{
			if (currentPage != null)
			{
				height = System.Math.Min(bounds.Height, height);
			}
			if (padding > 0f)
			{
				height = Shrink(height, -padding, false);
			}
			height = Shrink(height, -borderWidth, overlap);
		}
		return height;
	}

	/// <summary>
	/// Each result holds the cell's whole text as remainder with an empty size, so the row counts
	/// as undrawn and carries over unchanged.
	/// </summary>
	private void FillResults(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] rowData)
	{
		for (int index = 0; index < count; index++)
		{
			LanvoDex.Graphics.PdfStringLayoutResult result = new LanvoDex.Graphics.PdfStringLayoutResult();
			result.cbr = rowData[index];
			result.cbx = System.Drawing.SizeF.Empty;
			results[index] = result;
		}
	}

	/// <summary>
	/// Adds the widths of covered columns and the spacings between them: widths 100, 80 and 60,
	/// spacing 5 and a span of 3 at column 0 give 250. Covered columns are marked -1; spans apply
	/// only when the map has one entry per width.
	/// </summary>
	private float GetCellWidth(int column)
	{
		float width = cellWidths[column];
		if (columnSpanMap != null && columnSpanMap.Length == cellWidths.Length)
		{
			int span = columnSpanMap[column];
			if (span > 1)
			{
				int count = columnSpanMap.Length;
				int end = span + column;
				float spacing = Table.Style.CellSpacing;
				for (int index = column + 1; index < end && index < count; index++)
				{
					width += cellWidths[index] + spacing;
					columnSpanMap[index] = -1;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Subtracts the amount once or twice and clamps at zero; a negative amount grows the size
	/// instead.
	/// </summary>
	private static float Shrink(float size, float amount, bool once)
	{
		if (once)
		{
			size -= amount;
		}
		else
		{
			size -= amount * 2f;
		}
		if (size < 0f)
		{
			size = 0f;
		}
		return size;
	}

	/// <summary>
	/// Fills the cell background, strokes the cell border, then draws the text inside the border
	/// and padding.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int column, LanvoDex.Tables.PdfCellStyle cellStyle, bool ignoreColumnFormat)
	{
		LanvoDex.Graphics.PdfCanvas canvas = (currentPage != null) ? currentPage.Canvas : currentCanvas;
		bool overlap = (Table.Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap);
		float padding = Table.Style.CellPadding;
		LanvoDex.Graphics.PdfPen borderPen = cellStyle.BorderPen;
		LanvoDex.Graphics.PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
		// A covered column draws nothing and returns an empty result.
		if (columnSpanMap != null && columnSpanMap[column] == -1)
		{
			return new LanvoDex.Graphics.PdfStringLayoutResult();
		}
		// Without Overlap the cell rectangle is first inset by half a pen width, so the stroke
		// stays inside the cell.
		if (!overlap)
		{
			bounds = ShrinkByBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
		}
		if (backgroundBrush != null)
		{
			float brushTransparency = this.GetTransparency(backgroundBrush);
			canvas.Save();
			canvas.SetTransparency(brushTransparency);
			canvas.DrawRectangle((LanvoDex.Graphics.PdfPen)null, backgroundBrush, bounds);
			canvas.Restore();
		}
		if (borderPen != null)
		{
			LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
			float penTransparency = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(penTransparency);
			canvas.DrawRectangle(borderPen, (LanvoDex.Graphics.PdfBrush)null, bounds);
			canvas.Restore();
		}
		// The text area then starts inside the stroke, followed by the padding on every side.
		bounds = ShrinkByBorder(bounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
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
		LanvoDex.Tables.PdfColumn tableColumn = Table.Columns[column];
		// ignoreColumnFormat prefers the cell style's format over the column's; a null format
		// falls back to the cell style.
		LanvoDex.Graphics.PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : tableColumn.StringFormat;
		if (format == null)
		{
			format = cellStyle.StringFormat;
		}
		System.Drawing.RectangleF textBounds = bounds;
		// When no width or height is left, that dimension comes from the rectangle canvas.bsm
		// returns for the text's actual size and format.
		System.Drawing.RectangleF alignedBounds = canvas.bsm(result.ActualSize, textBounds.X, textBounds.Y, format);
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
		canvas.bsm(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
		return result;
	}

	/// <summary>
	/// Header rows use the header style, odd indexes use the alternate style (row 3 is alternate)
	/// and others use the default style. A missing style falls back to the default style and clears
	/// isHeaderStyle.
	/// </summary>
	private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		LanvoDex.Tables.PdfCellStyle cellStyle;
		LanvoDex.Tables.PdfTableStyle style = Table.Style;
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
	/// Available width is the bounds width minus a spacing on both sides of every column and the
	/// border: 500 wide, 4 columns, spacing 2 and an Inside pen of 1 give 500 - 10 - 2 = 488.
	/// </summary>
	private float[] GetCellWidths(System.Drawing.RectangleF bounds)
	{
		int columnCount = endColumn - startColumn + 1;
		LanvoDex.Tables.PdfTableStyle style = Table.Style;
		LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
		float borderWidth = (borderPen != null) ? borderPen.Width : 0f;
		if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}
		float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
		return Table.Columns.asro(width, startColumn, endColumn);
	}

	/// <summary>
	/// A pending remainder wins over fetching the next row with asqk.
	/// </summary>
	private string[] GetRowData(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (previousRowData != null)
		{
			return previousRowData;
		}
		string[] rowData = Table.asqk(ref rowIndex);
		rowData = this.FilterColumns(rowData);
		return rowData;
	}

	/// <summary>
	/// A solid brush uses its alpha over 255. A gradient uses its first linear colour, or the first
	/// blend colour when both linear colours are empty or fully transparent. Any other brush is
	/// opaque, with a value of 1.
	/// </summary>
	private float GetTransparency(LanvoDex.Graphics.PdfBrush brush)
	{
		LanvoDex.Graphics.PdfSolidBrush solidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
		LanvoDex.Graphics.PdfLinearGradientBrush gradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
		float transparency = 1f;
		if (solidBrush != null)
		{
			LanvoDex.Graphics.PdfRGBColor color = solidBrush.Color;
			transparency = color.A / 255f;
		}
		else if (gradientBrush != null)
		{
			LanvoDex.Graphics.PdfRGBColor startColor = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
			LanvoDex.Graphics.PdfRGBColor endColor = new LanvoDex.Graphics.PdfRGBColor((byte)0, (byte)0, (byte)0);
			LanvoDex.Graphics.PdfRGBColor[] colors = gradientBrush.LinearColors;
			if (colors != null)
			{
				startColor = colors[0];
				endColor = colors[1];
			}
			bool useBlend;
			if (startColor.IsEmpty && endColor.IsEmpty)
			{
				useBlend = true;
			}
			else
			{
				useBlend = startColor.A == 0 && endColor.A == 0;
			}
			if (useBlend)
			{
				LanvoDex.Graphics.PdfColorBlend blend = gradientBrush.InterpolationColors;
				startColor = blend.Colors[0];
			}
			transparency = startColor.A / 255f;
		}
		return transparency;
	}

	/// <summary>
	/// The handler may replace the page bounds and the starting row, and both are written back to
	/// the caller.
	/// </summary>
	private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (jcr().RaiseBeginPageLayout)
		{
			LanvoDex.Tables.LightTableBeginPageLayoutEventArgs args = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			jcr().bhi((LanvoDex.Graphics.BeginPageLayoutEventArgs)args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}
		return cancel;
	}

	/// <summary>
	/// Reports the last finished row. When the page ended cleanly, EndRowIndex already points at
	/// the next row, so one is subtracted: rows 0 to 4 done gives 5, reported as 4.
	/// </summary>
	private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
	{
		LanvoDex.Tables.LightTableEndPageLayoutEventArgs args = null;
		if (jcr().RaiseEndPageLayout)
		{
			LanvoDex.Tables.PdfTableLayoutResult result = this.GetLayoutResult(state);
			int endRowIndex = state.EndRowIndex;
			if (previousRowData == null)
			{
				endRowIndex--;
			}
			args = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(result, state.StartRowIndex, endRowIndex);
			jcr().bhi((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
		}
		return args;
	}

	/// <summary>
	/// Args are created only when the table asks for the event; otherwise DrawRow gets null and
	/// uses its defaults.
	/// </summary>
	private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle)
	{
		LanvoDex.Tables.BeginRowLayoutEventArgs args = null;
		if (Table.RaiseBeginRowLayout)
		{
			args = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
			Table.asqk(args);
		}
		return args;
	}

	/// <summary>
	/// Returns the handler's cancel flag, or false when the event is off.
	/// </summary>
	private bool RaiseEndRowLayout(int rowIndex, bool completed, System.Drawing.RectangleF bounds)
	{
		bool cancel = false;
		if (Table.RaiseEndRowLayout)
		{
			LanvoDex.Tables.EndRowLayoutEventArgs args = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, bounds);
			Table.asqk(args);
			cancel = args.Cancel;
		}
		return cancel;
	}

	private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int column, System.Drawing.RectangleF bounds, string value)
	{
		LanvoDex.Tables.BeginCellLayoutEventArgs args = null;
		if (Table.RaiseBeginCellLayout)
		{
			args = new LanvoDex.Tables.BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			Table.asqk(args);
		}
		return args;
	}

	private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int column, System.Drawing.RectangleF bounds, string value)
	{
		if (Table.RaiseEndCellLayout)
		{
			LanvoDex.Tables.EndCellLayoutEventArgs args = new LanvoDex.Tables.EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			Table.asqk(args);
		}
	}

	/// <summary>
	/// Outcome of one page: the page, the area it covered including the border, the first row and
	/// the row index to resume from.
	/// </summary>
	private class PageLayoutState
	{
		public System.Drawing.RectangleF Bounds;

		public LanvoDex.PdfPageBase Page;

		public int EndRowIndex;

		public int StartRowIndex;

		public bool Finished;

		public PageLayoutState()
		{
		}
	}
}
