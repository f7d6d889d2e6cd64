/*
 * Lays a table out row by row onto a canvas or a sequence of pages, splitting rows whose text does
 * not fit and continuing them on the next page. LayoutTable checks the column range, computes the
 * column widths once, then loops over pages: it raises the begin-page event, calls LayoutOnPage,
 * raises the end-page event and moves to the page returned by jjc. LayoutOnPage draws an optional
 * header and then data rows through DrawRow, which measures each row with MeasureRow and paints
 * cells with DrawCell. Shared fields carry state between these calls: the current page (jjg), its
 * client size (jjh), the page bounds (jjj), cell spacing (jjk), column widths (jjf), the span map
 * (jjl) and the leftover text of a split row (jjd).
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;

internal partial class LightTableLayouter : LayouterBase
{
	/// <summary>
	/// Returns the element from jiz() cast to PdfTable, or null when it is not a PdfTable.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public PdfTable OwningTable()
	{
		return jiz() as PdfTable;
	}

	internal LightTableLayouter(PdfTable table) : base(table)
	{
	}

	/// <summary>
	/// Uses zero-size bounds, so LayoutTable fills the width from the remaining client width and
	/// LayoutOnPage fills the height from the remaining page height.
	/// </summary>
	public void LayoutAtPoint(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		LayoutInCanvas(canvas, bounds);
	}

	/// <summary>
	/// Stores the canvas in jji, which each drawing step uses whenever there is no current page
	/// (jjg is null).
	/// </summary>
	public void LayoutInCanvas(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}

		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = bounds;
		jji = canvas;
		jjc(layoutParams);
	}

	/// <summary>
	/// Validates the column range, then lays out page after page until the table is finished, a
	/// handler cancels, or one-page layout is requested, and returns the page, bounds and row index
	/// where layout stopped.
	/// </summary>
	protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}

		PdfTableLayoutFormat format = GetTableLayoutFormat(param.Format);
		if (format != null)
		{
			jjn = format.StartColumnIndex;
			jjo = format.EndColumnIndex;
		}

		// An end index of 0 is replaced by the last column, e.g. a 5-column table gets jjo = 4.
		if (jjo == 0)
		{
			jjo = OwningTable().Columns.Count - 1;
		}

		if (jjo < jjn)
		{
			throw new PdfTableException(PdfNamedAction.b("", 12));
		}

		int columnCount = OwningTable().Columns.Count;
		// Rejects a start or end outside the table, e.g. with 4 columns a start of 4 or an end of
		// 5 throws.
		if (jjn < 0 || jjn >= columnCount || jjo >= columnCount || jjo - jjn > columnCount)
		{
			throw new PdfTableException(PdfNamedAction.b("", 12));
		}

		// -2 never equals a row index (the column header uses -1), so MeasureRow's first move of
		// any row to the next page is allowed.
		jjm = -2;
		jjd = null;
		jje = null;
		jjg = param.Page;
		jjh = jjg != null ? jjg.GetClientSize() : jji.ClientSize;
		jjj = param.Bounds;
		LayoutState state = null;

		if (format != null && param.Format.UsePaginateBounds)
		{
			jjj = jiz(param);
		}

		// A zero or negative width means "use the rest of the client area to the right of X"; a
		// negative remainder throws.
		if (jjj.Width <= 0f)
		{
			float width = jjh.Width - jjj.X;
			if (width < 0f)
			{
				throw new PdfTableException(PdfNamedAction.b("", 12));
			}
			jjj.Width = width;
		}

		param.Bounds = jjj;
		PdfTableStyle style = OwningTable().Style;
		jjk = style.CellSpacing;
		// When header rows come from the data rows, data layout starts after them, e.g.
		// HeaderRowCount 2 starts at row 2.
		int startRow = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
		// Column widths are computed once from the first page's bounds and reused on every later
		// page.
		jjf = GetCellWidths(param.Bounds);
		bool firstPage = true;

		while (true)
		{
			// A begin-page handler can cancel the page or change its bounds and starting row
			// through the ref arguments.
			bool cancel = RaiseBeginPageLayout(jjg, ref jjj, ref startRow);
			LightTableEndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(startRow, param, firstPage);
				endArgs = RaiseEndPageLayout(state);
				cancel = endArgs != null ? endArgs.Cancel : false;
			}

			// state.jjt is set when rows ran out or when layout is limited to one page.
			if (cancel || state.jjt)
			{
				break;
			}

			jjg = jjc(jjg);
			jjh = jjg != null ? jjg.GetClientSize() : jji.ClientSize;
			firstPage = false;
			// jjv is the next row to draw; a split row is not advanced past, so its remainder
			// continues on the new page.
			startRow = state.jjv;
			jjj = jiz(param);
			// When the continuation bounds have no height, layout on the new page starts at its
			// top.
			if (jjj.Height == 0f)
			{
				jjj.Y = 0f;
			}
		}

		return GetLayoutResult(state);
	}

	/// <summary>
	/// Returns null for a null format, the same object when it is already a table format, and
	/// otherwise wraps it in a new PdfTableLayoutFormat.
	/// </summary>
	private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout format)
	{
		PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;
		if (format != null && tableFormat == null)
		{
			tableFormat = new PdfTableLayoutFormat(format);
		}
		return tableFormat;
	}

	/// <summary>
	/// With no state it reports the current page, empty bounds and row 0; jje holds the last
	/// measured cell results.
	/// </summary>
	private PdfTableLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfPageBase page = state != null ? state.jjr : jjg;
		RectangleF bounds = state != null ? state.jjs : RectangleF.Empty;
		int endRow = state != null ? state.jjv : 0;
		return new PdfTableLayoutResult(page, bounds, endRow, jje);
	}

	/// <summary>
	/// Draws the header (if any) and as many rows as fit on the current page or canvas, draws the
	/// outer border, and returns where it stopped.
	/// </summary>
	private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
	{
		int rowIndex = startRow;
		RectangleF bounds = jjj;
		// Zero height on a page means "down to the bottom of the client area".
		if (bounds.Height == 0f && jjg != null)
		{
			bounds.Height = jjh.Height - bounds.Y;
		}

		RectangleF pageBounds = bounds;
		PdfTableStyle style = OwningTable().Style;
		PdfPen borderPen = style.BorderPen;
		if (borderPen != null)
		{
			bounds = PrepareBorderBounds(bounds, borderPen, style.BorderOverlapStyle);
		}

		// One spacing is reserved on the right and bottom; each row then adds its own spacing
		// above it.
		bounds.Height -= jjk;
		bounds.Width -= jjk;
		float rowHeight = 0f;
		LayoutState state = new LayoutState();
		bool noSpace = false;

		// The header is drawn on the first page, and on later pages only when RepeatHeader is set.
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
		// Header rows taken from the data are redrawn from row 0; a row-sourced header with no
		// rows is not drawn.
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

		// The pending remainder is set aside while the header is drawn and restored afterwards, so
		// a split row resumes after the repeated header.
		string[] savedRow = jjd;
		if (drawHeader)
		{
			jjd = null;
		}

		PdfCanvas canvas = jjg != null ? jjg.Canvas : jji;

		while (true)
		{
			string[] row;
			// A column-sourced header is a single row with index -1; if the table supplies none,
			// layout falls back to the data rows.
			if (drawHeader && headerFromColumns)
			{
				rowIndex = -1;
				row = OwningTable().atsy();
				if (row == null)
				{
					drawHeader = false;
					rowIndex = startRow;
					jjd = savedRow;
					continue;
				}
				row = CropRow(row);
			}
			else
			{
				row = GetNextRow(rowIndex, param);
			}

			bool finished = row == null;
			if (row == null)
			{
				state.jjt = true;
			}
			else
			{
				bounds.Y += jjk;
				bounds.Height -= jjk;
				bool rowBroken = DrawRow(param, ref rowIndex, row, bounds, out rowHeight, drawHeader, out finished);
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;
				finished |= rowBroken;
				// A row that got no height while it was the page's first row or a header row means
				// there is no room at all; this stops the loop and causes the exception below.
				noSpace |= rowHeight <= 0f && (startRow == rowIndex || drawHeader);
				finished |= noSpace;
			}

			if (finished)
			{
				break;
			}

			// A column header ends after one row; a row header ends once rowIndex reaches
			// HeaderRowCount, then data resumes at startRow.
			if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
			{
				drawHeader = false;
				rowIndex = startRow;
				jjd = savedRow;
			}
		}

		// The trailing spacing is added only when the last row had height, and the pen width so
		// the border fits below the rows.
		if (rowHeight > 0f)
		{
			bounds.Y += jjk;
		}

		if (borderPen != null)
		{
			bounds.Y += borderPen.Width;
		}

		state.jjr = jjg;
		state.jju = startRow;
		state.jjv = rowIndex;
		state.jjs = pageBounds;
		// The reported bounds keep the page origin and width, with height equal to the space used
		// by rows.
		state.jjs.Height = bounds.Y - pageBounds.Y;
		RectangleF borderBounds = state.jjs;

		// In Overlap style half the pen width is taken off the height, and then the rectangle is
		// inset by half the pen on each side.
		if (borderPen != null)
		{
			if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}
			borderBounds = PrepareBorderBounds(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}

		// The outer border is drawn only when its bottom lies inside the client height.
		if (borderPen != null && borderBounds.Bottom < jjh.Height)
		{
			PdfRGBColor color = borderPen.Color;
			// Pen alpha becomes a 0–1 opacity, e.g. A = 128 gives about 0.502.
			float transparency = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(transparency);
			canvas.DrawRectangle(borderPen, borderBounds);
			canvas.Restore();
		}

		// With no format or a one-page layout, state.jjt stops the page loop in LayoutTable after
		// this page.
		bool onePage = param.Format == null ? true : param.Format.Layout == PdfLayoutType.OnePage;
		state.jjt |= onePage;

		// Throws when no row fit, or when a header was being drawn while a split row was still
		// pending.
		if (noSpace || (jjd != null && drawHeader))
		{
			throw new PdfTableException(PdfNamedAction.b("", 11));
		}

		return state;
	}

	/// <summary>
	/// Copies only columns jjn..jjo, e.g. jjn 1 and jjo 3 give 3 values from index 1; when both are
	/// 0 the row is returned as is.
	/// </summary>
	private string[] CropRow(string[] row)
	{
		string[] result = row;
		if (row != null && (jjo != 0 || jjn != 0))
		{
			int count = jjo - jjn + 1;
			result = new string[count];
			Array.Copy(row, jjn, result, 0, count);
		}
		return result;
	}

	/// <summary>
	/// Insets a rectangle for a border: Overlap moves each edge in by half the pen width, Inside by
	/// the full width, e.g. width 2 in Inside mode adds 2 to X and Y and takes 4 from width and
	/// height. A null pen leaves it unchanged; any other style throws.
	/// </summary>
	private static RectangleF PrepareBorderBounds(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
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
				throw new ArgumentException(PdfNamedAction.b("", 14));
			}
		}
		return bounds;
	}

	/// <summary>
	/// Measures and draws one row and returns true when it left text for the next page or did not
	/// fit; rowIndex advances only when the row finished completely.
	/// </summary>
	private bool DrawRow(PdfLayoutParams param, ref int rowIndex, string[] row, RectangleF bounds, out float height, bool isHeader, out bool cancel)
	{
		int columnCount = jjf.Length;
		PdfStringLayoutResult[] results = null;
		bool isHeaderStyle;
		PdfCellStyle style = GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
		BeginRowLayoutEventArgs rowArgs = RaiseBeginRowLayout(rowIndex, style);
		bool skipRow = false;
		jjl = null;
		height = 0f;

		// A begin-row handler can cancel, skip the row, supply a column span map, replace the cell
		// style and set a minimum height.
		if (rowArgs != null)
		{
			cancel = rowArgs.Cancel;
			skipRow = rowArgs.Skip;
			jjl = rowArgs.ColumnSpanMap;
			style = rowArgs.CellStyle;
			NormalizeSpanMap();
			height = Math.Max(rowArgs.MinimalHeight, height);
		}
		else
		{
			cancel = false;
		}

		if (!cancel)
		{
			float measured = MeasureRow(param, rowIndex, row, bounds, out results, style);
			if (measured > 0f)
			{
				height = Math.Max(measured, height);
			}
			else
			{
				height = measured;
			}
			jje = results;
		}

		// With nothing to draw, the row counts as broken if there are no results, any cell has
		// leftover text, or no space remains below bounds.Y.
		if (height <= 0f || cancel)
		{
			bool broken = HasRemainder(results);
			broken |= jjh.Height - bounds.Y <= 0f;
			return broken;
		}

		bounds.Height = height;
		float bottom = bounds.Y + bounds.Height;
		// A row taller than the remaining page is not drawn and rowIndex stays, so the next page
		// starts with it.
		if (bottom > jjh.Height && jjg != null)
		{
			return true;
		}

		bool hasRemainder = false;
		RectangleF cellBounds = bounds;
		PdfCanvas canvas = jjg != null ? jjg.Canvas : jji;
		int skippedCells = 0;

		// A skipped row draws nothing and takes no height, but still advances rowIndex below
		// because it has no remainder.
		if (skipRow)
		{
			height = 0f;
		}
		else
		{
			for (int column = 0; column < columnCount; column++)
			{
				cellBounds.Width = GetCellWidth(column);
				// Cells marked -1 by the span map get no spacing, no cell events and no X advance;
				// their width was already added to the spanning cell by GetCellWidth.
				bool spanned = jjl != null ? jjl[column] < 0 : false;
				string text = row[column];
				bool skipCell = false;

				if (!spanned)
				{
					cellBounds.X += jjk;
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

				PdfStringLayoutResult cellResult = results[column];
				if (!skipCell)
				{
					bool ignoreColumnFormat = false;
					if (rowArgs != null)
					{
						ignoreColumnFormat = rowArgs.IgnoreColumnFormat;
					}
					// A header row drawn with the header style ignores the column's own string
					// format.
					if (isHeader && isHeaderStyle)
					{
						ignoreColumnFormat = true;
					}
					cellResult = DrawCell(cellResult, cellBounds, rowIndex, column, style, ignoreColumnFormat);
				}

				if (!spanned)
				{
					RaiseEndCellLayout(canvas, rowIndex, column, cellBounds, text);
				}

				string remainder = cellResult.Remainder;
				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}
				// Each cell's leftover text is written back into the row, which becomes jjd so the
				// next page continues with it.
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

		if (hasRemainder)
		{
			jjd = row;
		}
		else
		{
			jjd = null;
			rowIndex = rowIndex + 1;
		}

		// The end-row handler's cancel value replaces the one from the begin-row event.
		cancel = RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
		return hasRemainder;
	}

	/// <summary>
	/// Expands spans: a span of n at index i marks the next n-1 entries -1, e.g. [1,3,1,1,1]
	/// becomes [1,3,-1,-1,1]; a negative value supplied by a handler throws.
	/// </summary>
	private void NormalizeSpanMap()
	{
		if (jjl == null)
		{
			return;
		}

		int length = jjl.Length;
		for (int i = 0; i < length; i++)
		{
			int span = jjl[i];
			if (span > 1)
			{
				int end = span + i;
				i++;
				while (i < end && i < length)
				{
					jjl[i] = -1;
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

	/// <summary>
	/// No results at all count as having a remainder.
	/// </summary>
	private bool HasRemainder(PdfStringLayoutResult[] results)
	{
		bool result = false;
		if (results == null)
		{
			result = true;
		}
		else
		{
			foreach (PdfStringLayoutResult item in results)
			{
				if (item.Remainder != null && item.Remainder != string.Empty)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the row height, including border and padding, needed by the tallest cell, limited to
	/// the room left on the page; 0 means the row is moved to the next page.
	/// </summary>
	private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] row, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle style)
	{
		int columnCount = row.Length;
		float height = 0f;
		if (jjg != null)
		{
			height = Math.Min(jjh.Height - bounds.Y, bounds.Height);
		}

		SizeF size = new SizeF(jjf[0], height);
		float borderWidth = style.BorderPen.Width;
		float padding = OwningTable().Style.CellPadding;
		bool overlap = OwningTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		height = 0f;
		// The available height loses the border (once in Overlap style, twice otherwise) and
		// padding on both sides before text is laid out.
		size.Height = ShrinkByBorder(size.Height, borderWidth, overlap);
		if (padding > 0f)
		{
			size.Height = ShrinkByBorder(size.Height, padding, false);
		}

		results = new PdfStringLayoutResult[columnCount];
		PdfColumnCollection columns = OwningTable().Columns;

		for (int column = 0; column < columnCount; column++)
		{
			PdfStringLayoutResult result;
			if (jjl != null && jjl[column] < 0)
			{
				result = new PdfStringLayoutResult();
				result.cci = SizeF.Empty;
			}
			else
			{
				string text = row[column];
				size.Width = GetCellWidth(column);
				size.Width = ShrinkByBorder(size.Width, borderWidth, overlap);
				if (padding > 0f)
				{
					size.Width = ShrinkByBorder(size.Width, padding, false);
				}

				if (text == null)
				{
					text = string.Empty;
				}

				PdfStringLayouter layouter = new PdfStringLayouter();
				PdfStringFormat format = columns[column].StringFormat;
				if (format == null)
				{
					format = style.StringFormat;
				}

				result = layouter.Layout(text, style.Font, format, size);

				// Without AllowCrossPages any cell with leftover text moves the whole row; with
				// it, only FitElement breaking does.
				bool moveRow = param.Format != null ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
				string remainder = result.Remainder;
				if (!OwningTable().AllowCrossPages)
				{
					moveRow = !string.IsNullOrEmpty(remainder);
				}
				else
				{
					moveRow &= !string.IsNullOrEmpty(remainder);
				}

				// jjm lets a row be moved only once; on the next page the same row index is laid
				// out and split instead of being moved again.
				if (moveRow && jjm != rowIndex)
				{
					FillEmptyResults(results, columnCount, row);
					jjm = rowIndex;
					height = 0f;
					break;
				}

				// With no height left on a page, the cell keeps all its text in cch with an empty
				// size.
				if (size.Height <= 0f && jjg != null)
				{
					result = new PdfStringLayoutResult();
					result.cch = text;
					result.cci = SizeF.Empty;
				}
				else
				{
					SizeF actualSize = result.ActualSize;
					height = Math.Max(actualSize.Height, height);
				}
			}

			results[column] = result;
		}

		// Border and padding are added back through negative values, e.g. content 20, padding 2
		// and a non-overlap border 1 give 20 + 4 + 2 = 26.
		if (height > 0f)
		{
			if (jjg != null)
			{
				height = Math.Min(bounds.Height, height);
			}
			if (padding > 0f)
			{
				height = ShrinkByBorder(height, -padding, false);
			}
			height = ShrinkByBorder(height, -borderWidth, overlap);
		}

		return height;
	}

	/// <summary>
	/// Gives every cell an empty-size result whose cch holds the cell's full text.
	/// </summary>
	private void FillEmptyResults(PdfStringLayoutResult[] results, int count, string[] row)
	{
		for (int i = 0; i < count; i++)
		{
			PdfStringLayoutResult result = new PdfStringLayoutResult();
			result.cch = row[i];
			result.cci = SizeF.Empty;
			results[i] = result;
		}
	}

	/// <summary>
	/// A spanning cell's width includes each spanned column and the spacing between them, e.g.
	/// widths 50 and 60 with spacing 2 give 112; spanned columns are also marked -1. This only
	/// happens when the map and widths have the same length.
	/// </summary>
	private float GetCellWidth(int column)
	{
		float width = jjf[column];
		if (jjl != null && jjl.Length == jjf.Length)
		{
			int span = jjl[column];
			if (span > 1)
			{
				int length = jjl.Length;
				int end = span + column;
				float spacing = OwningTable().Style.CellSpacing;
				for (int next = column + 1; next < end && next < length; next++)
				{
					width += jjf[next] + spacing;
					jjl[next] = -1;
				}
			}
		}
		return width;
	}

	/// <summary>
	/// Subtracts the border once in overlap mode and twice otherwise, clamping at 0; a negative
	/// border enlarges the value.
	/// </summary>
	private static float ShrinkByBorder(float value, float border, bool overlap)
	{
		if (overlap)
		{
			value -= border;
		}
		else
		{
			value -= border * 2f;
		}

		if (value < 0f)
		{
			value = 0f;
		}
		return value;
	}

	/// <summary>
	/// Paints a cell's background, border and text and returns its layout result; a spanned cell
	/// returns an empty result and draws nothing.
	/// </summary>
	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex, int column, PdfCellStyle style, bool ignoreColumnFormat)
	{
		PdfCanvas canvas = jjg != null ? jjg.Canvas : jji;
		bool overlap = OwningTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		float padding = OwningTable().Style.CellPadding;
		PdfPen borderPen = style.BorderPen;
		PdfBrush background = style.BackgroundBrush;

		if (jjl != null && jjl[column] == -1)
		{
			return new PdfStringLayoutResult();
		}

		if (!overlap)
		{
			bounds = PrepareBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}

		if (background != null)
		{
			float transparency = GetBrushTransparency(background);
			canvas.Save();
			canvas.SetTransparency(transparency);
			canvas.DrawRectangle((PdfPen)null, background, bounds);
			canvas.Restore();
		}

		if (borderPen != null)
		{
			PdfRGBColor color = borderPen.Color;
			float transparency = color.A / 255f;
			canvas.Save();
			canvas.SetTransparency(transparency);
			canvas.DrawRectangle(borderPen, (PdfBrush)null, bounds);
			canvas.Restore();
		}

		bounds = PrepareBorderBounds(bounds, borderPen, PdfBorderOverlapStyle.Overlap);

		if (padding > 0f)
		{
			bounds.X += padding;
			bounds.Y += padding;
			bounds.Width -= padding * 2f;
			bounds.Height -= padding * 2f;
		}

		if (!result.Empty)
		{
			PdfColumn tableColumn = OwningTable().Columns[column];
			PdfStringFormat format = ignoreColumnFormat ? style.StringFormat : tableColumn.StringFormat;
			if (format == null)
			{
				format = style.StringFormat;
			}

			RectangleF textBounds = bounds;
			// When the padded bounds have no width or height, the rectangle canvas.bvc computes
			// from the text size and format is used instead.
			RectangleF alignedBounds = canvas.bvc(result.ActualSize, textBounds.X, textBounds.Y, format);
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

			canvas.bvc(result, style.Font, style.TextPen, style.TextBrush, textBounds, format);
		}

		return result;
	}

	/// <summary>
	/// Header rows use HeaderStyle, odd rows AlternateStyle and even rows DefaultStyle (e.g. row 3
	/// is alternate); a missing style falls back to DefaultStyle and clears isHeaderStyle.
	/// </summary>
	private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
	{
		PdfTableStyle tableStyle = OwningTable().Style;
		PdfCellStyle style;
		isHeaderStyle = false;

		if (isHeader)
		{
			style = tableStyle.HeaderStyle;
			isHeaderStyle = true;
		}
		else if ((rowIndex & 1) > 0)
		{
			style = tableStyle.AlternateStyle;
		}
		else
		{
			style = tableStyle.DefaultStyle;
		}

		if (style == null)
		{
			style = tableStyle.DefaultStyle;
			isHeaderStyle = false;
		}
		return style;
	}

	private float[] GetCellWidths(RectangleF bounds)
	{
		int count = jjo - jjn + 1;
		PdfTableStyle style = OwningTable().Style;
		PdfPen borderPen = style.BorderPen;
		float borderWidth = borderPen != null ? borderPen.Width : 0f;
		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}

		// Width left for columns, e.g. 500 wide, 3 columns, spacing 2 and an Inside pen of 1 give
		// 500 - 8 - 2 = 490.
		float width = bounds.Width - style.CellSpacing * (count + 1) - borderWidth;
		return OwningTable().Columns.atub(width, jjn, jjo);
	}

	/// <summary>
	/// A pending remainder row from a split row takes priority over fetching the next row from the
	/// table.
	/// </summary>
	private string[] GetNextRow(int rowIndex, PdfLayoutParams param)
	{
		string[] row;
		if (jjd != null)
		{
			row = jjd;
		}
		else
		{
			row = OwningTable().atsx(ref rowIndex);
			row = CropRow(row);
		}
		return row;
	}

	/// <summary>
	/// Solid brushes use their alpha and linear gradients the alpha of their first color; other
	/// brushes are fully opaque.
	/// </summary>
	private float GetBrushTransparency(PdfBrush brush)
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
			PdfRGBColor first = new PdfRGBColor(0, 0, 0);
			PdfRGBColor second = new PdfRGBColor(0, 0, 0);
			PdfRGBColor[] colors = gradientBrush.LinearColors;
			if (colors != null)
			{
				first = colors[0];
				second = colors[1];
			}

			// If both gradient end colors are empty or fully transparent, the first interpolation
			// color is used.
			if ((first.IsEmpty && second.IsEmpty) || (first.A == 0 && second.A == 0))
			{
				PdfColorBlend blend = gradientBrush.InterpolationColors;
				first = blend.Colors[0];
			}

			transparency = first.A / 255f;
		}

		return transparency;
	}

	/// <summary>
	/// Raised only when the element's flag is set; the handler's bounds and start row are copied
	/// back to the caller.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		bool cancel = false;
		if (jiz().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs args = new LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
			jiz().bja(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRow = args.StartRowIndex;
		}
		return cancel;
	}

	private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		LightTableEndPageLayoutEventArgs args = null;
		if (jiz().RaiseEndPageLayout)
		{
			PdfTableLayoutResult result = GetLayoutResult(state);
			// jjv is the next row, so it is decremented when no row is pending, e.g. rows 0–9 done
			// gives 9, while a split row 10 reports 10.
			int endRow = state.jjv;
			if (jjd == null)
			{
				endRow--;
			}
			args = new LightTableEndPageLayoutEventArgs(result, state.jju, endRow);
			jiz().bja(args);
		}
		return args;
	}

	/// <summary>
	/// Begin-row, end-row, begin-cell and end-cell events are each created and passed to the table
	/// only when the table's matching flag is set.
	/// </summary>
	private BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, PdfCellStyle style)
	{
		BeginRowLayoutEventArgs args = null;
		if (OwningTable().RaiseBeginRowLayout)
		{
			args = new BeginRowLayoutEventArgs(rowIndex, style);
			OwningTable().atsx(args);
		}
		return args;
	}

	private bool RaiseEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
	{
		bool cancel = false;
		if (OwningTable().RaiseEndRowLayout)
		{
			EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
			OwningTable().atsx(args);
			cancel = args.Cancel;
		}
		return cancel;
	}

	private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		BeginCellLayoutEventArgs args = null;
		if (OwningTable().RaiseBeginCellLayout)
		{
			args = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			OwningTable().atsx(args);
		}
		return args;
	}

	private void RaiseEndCellLayout(PdfCanvas canvas, int rowIndex, int column, RectangleF bounds, string value)
	{
		if (OwningTable().RaiseEndCellLayout)
		{
			EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
			OwningTable().atsx(args);
		}
	}

	private partial class LayoutState
	{
	}
}
