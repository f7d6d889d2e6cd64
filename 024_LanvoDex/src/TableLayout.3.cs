/*
 * Lays out a PdfTable onto one or more pages, or onto a single canvas, drawing rows from top to
 * bottom until space runs out. LayoutTable checks the column range, resolves the bounds and column
 * widths, then loops once per page: it raises the begin-page event, calls LayoutOnPage, raises the
 * end-page event, and continues on the next page from LastRowIndex until the layout is finished or
 * cancelled. LayoutOnPage draws an optional header and then data rows through DrawRow, which
 * measures each row with MeasureRow and paints its cells with DrawCell. When a row's text does not
 * fit, the leftover text is kept in m_remainingText so that the next page resumes that same row.
 * LayoutTable falls back to m_canvas when the params carry no page, so Draw sets it first.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Tables;

/// <summary>
/// Represents the execution logic of the table layout.
/// </summary>
internal class TableLayout : LayoutBase
{
	/// <summary>
	/// Cell texts of a row that was split at the bottom of a page; while it is non-null, GetRowText
	/// returns these texts instead of fetching a new row.
	/// </summary>
	private string[] m_remainingText;
	/// <summary>
	/// Layout results of the last measured row, handed to the final PdfTableLayoutResult.
	/// </summary>
	private PdfStringLayoutResult[] m_rowResults;
	/// <summary>
	/// Widths of the selected columns only, where index 0 is the column at m_startColumn.
	/// </summary>
	private float[] m_columnWidths;
	private PdfPageBase m_currentPage;
	/// <summary>
	/// Client size of the current page or canvas; a row whose bottom passes its Height does not
	/// fit.
	/// </summary>
	private SizeF m_pageSize;
	private PdfCanvas m_canvas;
	private RectangleF m_currentBounds;
	private float m_cellSpacing;
	/// <summary>
	/// Column span map for the current row, taken from BeginRowLayout: a value above 1 spans that
	/// many columns and -1 marks a covered column. DrawRow resets it to null for each row.
	/// </summary>
	private int[] m_spanMap;
	/// <summary>
	/// Row already pushed whole to the next page by MeasureRow. It starts at -2 so that neither a
	/// real row nor the -1 header row matches, and it keeps the same row from being pushed again on
	/// every page.
	/// </summary>
	private int m_measuredRow;
	/// <summary>
	/// Inclusive start and end of the column range to draw.
	/// </summary>
	private int m_startColumn;
	private int m_endColumn;

	/// <summary>
	/// The "as" cast yields null when the layout element is not a PdfTable.
	/// </summary>
	public PdfTable Table { get { return this.jhq() as PdfTable; } }



	internal TableLayout(PdfTable table)
		: base(table)
	{
	}



	// Public members

	public void DrawAt(PdfCanvas canvas, PointF location)
	{
		// An empty size gives a zero width, which LayoutTable widens to the right edge of the
		// client area.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);

		this.Draw(canvas, bounds);
	}

	public void Draw(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null) throw new ArgumentNullException("canvas");
		
		// Kept in a field because layout and drawing use this canvas whenever no page is set.
		this.m_canvas = canvas;

		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = bounds;

		this.jht(layoutParams);
	}



	// Protected members

	protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
	{
		if (param == null) throw new ArgumentNullException("param");

		// Layout format
		PdfTableLayoutFormat layoutFormat = this.GetFormat(param.Format);

		// COLUMNS TO DISPLAY

		if (layoutFormat != null)
		{
			// Without a format, the column fields keep their current values.
			this.m_startColumn = layoutFormat.StartColumnIndex;
			this.m_endColumn = layoutFormat.EndColumnIndex;
		}
		
		// An end index of 0 selects every column, so start 2 and end 0 on a 5-column table become
		// columns 2 to 4.
		if (m_endColumn == 0)
		{
			// -> No end column index; show entire table
			m_endColumn = this.Table.Columns.Count - 1;
		}

		// For example, start 3 and end 1 fail here.
		if (m_endColumn < m_startColumn)
			throw new PdfTableException("Invalid column layout indexes.");

		int totalColumns = this.Table.Columns.Count;

		if (m_startColumn < 0 || m_startColumn >= totalColumns || m_endColumn >= totalColumns || m_endColumn - m_startColumn > totalColumns)
			throw new PdfTableException("Invalid column layout indexes.");


		
		// Set fields
		this.m_measuredRow = -2;

		this.m_remainingText = null;
		this.m_rowResults = null;

		this.m_currentPage = param.Page;
		// With a page, its client size is used; otherwise the canvas client size set by Draw is
		// used.
		this.m_pageSize = (this.m_currentPage != null) ? m_currentPage.GetClientSize() : m_canvas.ClientSize;
		this.m_currentBounds = param.Bounds;


		PdfTableLayoutResult lastResult = null;
		CellLayoutState lastRectResult = null;
		// With UsePaginateBounds, the bounds come from jhq(param) instead of param.Bounds.
		if (layoutFormat != null && param.Format.UsePaginateBounds)
		{
			m_currentBounds = this.jhq(param);
		}

		// A zero or negative width extends the table to the right edge; on a 595-wide page with X
		// at 50 the width becomes 545.
		if (m_currentBounds.Width <= 0)
		{
			// -> Right bound not set
			float right = m_pageSize.Width - m_currentBounds.X;
			if (right < 0)
				throw new PdfTableException(
					"The table bounds are outside the visible area of the page.");

			m_currentBounds.Width = right;
		}
		// Written back so that GetColumnWidths and later pages see the resolved width.
		param.Bounds = m_currentBounds;


		// Layout info
		PdfTableStyle tableStyle = this.Table.Style;

		this.m_cellSpacing = tableStyle.CellSpacing;

		// With header rows taken from the table, data starts after them; a HeaderRowCount of 2
		// makes row 2 the first data row.
		int row = (tableStyle.HeaderSource == PdfHeaderSource.Rows) ? tableStyle.HeaderRowCount : 0;

		// Widths are computed once from the first bounds and reused on every page.
		m_columnWidths = this.GetColumnWidths(param.Bounds);
		bool firstPage = true;

		// Process each page as necessary
		while (true)
		{
			// Raise BeginPageLayout
			bool isLayoutAbort = this.OnBeginPageLayout(m_currentPage, ref m_currentBounds, ref row);

			if (!isLayoutAbort)
			{
				// Draw rows
				lastRectResult = this.LayoutOnPage(row, param, firstPage);

				// Raise EndPageLayout
				LightTableEndPageLayoutEventArgs pageEndEventArgs = this.OnEndPageLayout(lastRectResult);

				isLayoutAbort = (pageEndEventArgs != null) ? pageEndEventArgs.Cancel : false;
			}

			// On a first-page abort, lastRectResult is still null, but the short-circuit keeps it
			// from being read.
			if (isLayoutAbort || lastRectResult.Finished)
				break;

			// -> More rows to display; new page needed
			m_currentPage = this.jht(m_currentPage);
			m_pageSize = (m_currentPage != null) ? m_currentPage.GetClientSize() : m_canvas.ClientSize;
			firstPage = false;
			// DrawRow only advances past finished rows, so a split row resumes here together with
			// m_remainingText.
			row = lastRectResult.LastRowIndex;
			m_currentBounds = this.jhq(param);

			// New bounds with no height start the table at the top of the new page.
			if (m_currentBounds.Height == 0)
			{
				m_currentBounds.Y = 0;
			}
		}

		// Transform result to absolute
		lastResult = this.GetLayoutResult(lastRectResult);

		return lastResult;
	}



	// Private handlers

	private PdfTableLayoutFormat GetFormat(PdfTextLayout format)
	{
		// A plain PdfTextLayout is wrapped into a table format; a null format stays null.
		PdfTableLayoutFormat tableFormat = format as PdfTableLayoutFormat;

		if (format != null && tableFormat == null)
		{
			tableFormat = new PdfTableLayoutFormat(format);
		}

		return tableFormat;
	}
	
	/// <summary>
	/// Builds the public result from the page state, falling back to the current page and empty
	/// bounds.
	/// </summary>
	private PdfTableLayoutResult GetLayoutResult(CellLayoutState state)
	{
		// Source
		PdfPageBase page =
			(state != null) ? state.Page : this.m_currentPage;

		RectangleF bounds =
			(state != null) ? state.Bounds : RectangleF.Empty;

		// Create result
		PdfTableLayoutResult result =
			new PdfTableLayoutResult(page, bounds, state.LastRowIndex, m_rowResults);

		return result;
	}

	/// <summary>
	/// Draws the header, if any, and then rows from startRow until the rows run out, a row does not
	/// fit or an event cancels. It returns the page, the outer bounds and the first and next row
	/// index, and throws when not even one row fits.
	/// </summary>
	private CellLayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
	{
		int row = startRow;
		RectangleF bounds = m_currentBounds;

		// Set fixed height?
		if (bounds.Height == 0f && this.m_currentPage != null)
		{
			// -> No height & using In-Page layout

			// Full bottom space
			bounds.Height = m_pageSize.Height - bounds.Y;
		}

		// Make table bounds
		RectangleF tableBounds = bounds;

		// Set style
		PdfTableStyle tableStyle = this.Table.Style;
		
		PdfPen borderPen = tableStyle.BorderPen;

		// TABLE BORDER
		if (borderPen != null)
		{
			bounds = ApplyBorder(bounds, borderPen, tableStyle.BorderOverlapStyle);
		}

		// Reserves the trailing spacing after the last row and column; each row and each cell then
		// adds its own leading spacing.
		bounds.Height -= this.m_cellSpacing;
		bounds.Width -= this.m_cellSpacing;

		float rowHeight = 0f;

		// INITIALIZE RETURN INFO
		var result = new CellLayoutState();

		bool noRoom = false;


		#region Header

		// Draw header on the first page or on each page
		bool showHeader = tableStyle.ShowHeader && (firstPage || tableStyle.RepeatHeader);

		// Header taken from the column captions?
		bool headerFromColumns = !(tableStyle.HeaderSource == PdfHeaderSource.Rows);

		int headerRowCount = tableStyle.HeaderRowCount;

		// Header rows taken from the table are rows 0 to HeaderRowCount-1, so drawing restarts at
		// 0; a count of 0 disables the header.
		if (showHeader && !headerFromColumns)
		{
			if (headerRowCount > 0)
			{
				// -> Header rows are the first rows of the table
				row = 0;
			}
			else
			{
				showHeader = false;
			}
		}

		// Keep the text left over from the previous page while the header is drawn
		string[] savedRemainder = m_remainingText;

		if (showHeader)
		{
			m_remainingText = null;
		}

		#endregion


		PdfCanvas canvas = (this.m_currentPage != null) ? m_currentPage.Canvas : m_canvas;

		// Draw rows till out of space
		while (true)
		{
			string[] rowText = null;

			if (showHeader && headerFromColumns)
			{
				// A header built from the column captions uses row index -1 for styling and
				// events.
				row = -1;
				rowText = this.Table.ataj();

				// A null caption text skips the header and restarts at startRow with the saved
				// remainder.
				if (rowText == null)
				{
					// -> No header text; continue with the data rows
					showHeader = false;
					row = startRow;
					m_remainingText = savedRemainder;

					continue;
				}

				// Process column selection
				rowText = this.SelectColumns(rowText);
			}
			else
			{
				rowText = this.GetRowText(row, param);
			}

			bool stop = rowText == null;

			if (rowText == null)
			{
				// -> No more rows
				result.Finished = true;
			}
			else
			{
				// Leading spacing before each row.
				bounds.Y += m_cellSpacing;
				bounds.Height -= m_cellSpacing;

				// Draw row
				bool rowAbort = this.DrawRow(param, ref row, rowText, bounds, out rowHeight, showHeader, out stop);

				// Move bounds to next row
				bounds.Y += rowHeight;
				bounds.Height -= rowHeight;

				stop |= rowAbort;
				// A zero height on the first row of this page, or on a header row, means nothing
				// could be placed. For example, startRow 5 with row still 5 after DrawRow stops
				// the loop and triggers the exception below.
				noRoom |= rowHeight <= 0f && (startRow == row || showHeader);
				stop |= noRoom;
			}

			if (stop)
				break;

			// A caption header is a single row; a header taken from the table ends when row
			// reaches HeaderRowCount.
			if (showHeader && (headerFromColumns || row >= headerRowCount))
			{
				// -> Header done; continue with the data rows
				showHeader = false;
				row = startRow;
				m_remainingText = savedRemainder;
			}
		}


		// Trailing spacing after a last row that had height.
		if (rowHeight > 0f)
		{
			bounds.Y += m_cellSpacing;
		}

		if (borderPen != null)
		{
			// Includes the bottom border in the result height.
			bounds.Y += borderPen.Width;
		}

		// Set info
		result.Page = m_currentPage;
		result.FirstRowIndex = startRow;
		// The next row to draw, or the split row, which LayoutTable uses to resume.
		result.LastRowIndex = row;
		
		// Result bounds
		result.Bounds = tableBounds;
		// Height runs from the outer top down to the bottom reached after the last row.
		result.Bounds.Height = bounds.Y - tableBounds.Y;

		RectangleF borderBounds = result.Bounds;

		if (borderPen != null)
		{
			// In Overlap style the pen straddles the edge, so half its width is removed from the
			// height before insetting the rectangle by half the pen width.
			if (tableStyle.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			{
				borderBounds.Height -= borderPen.Width / 2f;
			}

			borderBounds = ApplyBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);

			// Draw table border
			if (borderBounds.Bottom < m_pageSize.Height)
			{
				// The pen alpha is turned into canvas transparency, and Save/Restore limits it to
				// this rectangle.
				float penOpacity = borderPen.Color.A / 255f;

				canvas.Save();
				canvas.SetTransparency(penOpacity);
				canvas.DrawRectangle(borderPen, borderBounds);
				canvas.Restore();
			}
		}

		// One-page layout ends here
		bool onePage = (param.Format == null) || param.Format.Layout == PdfLayoutType.OnePage;
		result.Finished |= onePage;

		// Also fails when a header row still has text left over on this page.
		if (noRoom || (m_remainingText != null && showHeader))
			throw new PdfTableException("Cannot fit the table on the page.");

		return result;
	} // -> Table layout


	/// <summary>
	/// Copies the inclusive column slice; start 1 and end 3 give cells 1, 2 and 3. When both
	/// indexes are zero, the input is returned as it is.
	/// </summary>
	private string[] SelectColumns(string[] cells)
	{
		string[] resultText = cells;

		if (cells != null)
		{
			if (m_startColumn != 0 || m_endColumn != 0)
			{
				int length = m_endColumn - m_startColumn + 1;

				resultText = new string[length];
				Array.Copy(cells, m_startColumn, resultText, 0, length);
			}
		}

		return resultText;
	}

	/// <summary>
	/// Inside insets by the full pen width on each side, so a pen of 2 gives X+2 and Width-4.
	/// Overlap insets by half, giving X+1 and Width-2. Any other style throws when a pen is given;
	/// a null pen leaves the bounds unchanged.
	/// </summary>
	private static RectangleF ApplyBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle style)
	{
		switch (style)
		{
			case PdfBorderOverlapStyle.Inside:
				if (pen != null)
				{
					/*** Inside ***/
					float borderWidth = pen.Width;

					float size = borderWidth * 2;

					bounds.X += borderWidth;
					bounds.Y += borderWidth;
					bounds.Width -= size;
					bounds.Height -= size;
				}

				break;

			case PdfBorderOverlapStyle.Overlap:
				if (pen != null)
				{
					/*** Overlap (Default) ***/
					float borderWidth = pen.Width;

					float borderRadius = borderWidth / 2;

					bounds.X += borderRadius;
					bounds.Y += borderRadius;
					bounds.Width -= borderWidth;
					bounds.Height -= borderWidth;
				}

				break;

			default:
				if (pen != null)
					throw new ArgumentException("Layout BorderStyle invalid.");

				break;
		}

		return bounds;
	}
	

	/// <summary>
	/// Draws one row across all selected columns and returns true when text remains or the row does
	/// not fit. The ref row advances only when the row is finished, and rowHeight reports the space
	/// used.
	/// </summary>
	private bool DrawRow(PdfLayoutParams param, ref int row, string[] rowText, RectangleF rowBounds, out float rowHeight, bool isHeader, out bool cancel)
	{
		int columnCount = m_columnWidths.Length;

		PdfStringLayoutResult[] textLayoutResults = null;

		bool headerInFirstRow;
		var style = this.GetCellStyle(row, isHeader, out headerInFirstRow);
		// -> Row-layout event
		var eventArgs = this.OnBeginRowLayout(row, style);
		
		var skipRow = false;
		// Cleared so that spans from the previous row do not apply to this one.
		m_spanMap = null;

		rowHeight = 0f;
		
		if (eventArgs != null)
		{
			cancel = eventArgs.Cancel;
			
			skipRow = eventArgs.Skip;
			m_spanMap = eventArgs.ColumnSpanMap;

			style = eventArgs.CellStyle;

			// Turns the handler's spans into -1 marks on the covered columns.
			this.ApplyColumnSpans();
			
			// The handler's MinimalHeight acts as a floor.
			rowHeight = Math.Max(eventArgs.MinimalHeight, rowHeight);
		}
		else
		{
			cancel = false;
		}

		if (!cancel)
		{
			float measuredHeight = this.MeasureRow(param, row, rowText, rowBounds, out textLayoutResults, style);

			// A positive measured height is raised to at least MinimalHeight, but a zero height
			// from MeasureRow, meaning the row was pushed or has no room, overrides it.
			rowHeight = (measuredHeight > 0f) ? Math.Max(measuredHeight, rowHeight) : measuredHeight;

			m_rowResults = textLayoutResults;
		}

		// Nothing is drawn. It returns true when any cell text remains, when there are no results
		// because the row was cancelled, or when the row starts at or below the page bottom.
		if (cancel || rowHeight <= 0f)
		{
			bool abort = this.HasRemainder(textLayoutResults);
			abort |= m_pageSize.Height - rowBounds.Y <= 0f;

			return abort;
		}

		rowBounds.Height = rowHeight;
		float rowBottom = rowBounds.Y + rowBounds.Height;

		// Returns without drawing and without advancing the row, so the next page draws it again;
		// on a bare canvas the check is skipped.
		if (rowBottom > m_pageSize.Height && m_currentPage != null)
		{
			// -> Row doesn't fit on this page
			return true;
		}

		bool hasRemainder = false;
		RectangleF cellBounds = rowBounds;

		var graphics = (this.m_currentPage != null) ? m_currentPage.Canvas : m_canvas;

		int skippedCells = 0;

		// A skipped row draws nothing and takes no height, yet still advances the row index.
		if (skipRow)
		{
			rowHeight = 0f;
		}
		else
		{
			for (int col = 0; col < columnCount; col++)
			{
				// Col width
				cellBounds.Width = this.GetColumnWidth(col);

				// Covered by a column span?
				bool spanned = (m_spanMap != null) ? m_spanMap[col] < 0 : false;

				// rowText needs at least as many entries as there are selected columns.
				string currentText = rowText[col];

				var skipCell = false;

				if (!spanned)
				{
					// Only uncovered cells add spacing; covered cells sit under their spanning
					// cell.
					cellBounds.X += m_cellSpacing;

					// -> Raise BeginCellLayout if used
					var beginCellEventArgs = this.OnBeginCellLayout(graphics, row, col, cellBounds, currentText);

					if (beginCellEventArgs != null)
					{
						// Hide this cell
						skipCell = beginCellEventArgs.Skip;
					}

					if (skipCell)
					{
						skippedCells++;
					}
				}

				PdfStringLayoutResult columnLayoutResult = textLayoutResults[col];

				if (!skipCell)
				{
					bool ignoreColumnFormat = (eventArgs != null) ? eventArgs.IgnoreColumnFormat : false;

					// Header styling overrides the column format.
					if (isHeader && headerInFirstRow)
					{
						ignoreColumnFormat = true;
					}

					// Draw string now
					columnLayoutResult = this.DrawCell(columnLayoutResult, cellBounds, row, col, style, ignoreColumnFormat);
				}

				if (!spanned)
				{
					// -> Raise EndCellLayout if used
					this.OnEndCellLayout(graphics, row, col, cellBounds, currentText);
				}

				string remainder = columnLayoutResult.Remainder;

				if (remainder != null && remainder != string.Empty)
				{
					hasRemainder = true;
				}

				// Store remainder for later resume
				rowText[col] = remainder;

				if (!spanned)
				{
					// Offset x-origin for each column
					cellBounds.X += cellBounds.Width;
				}
			} // -> Each column
		}

		// When every cell was skipped by an event, the row takes no space.
		if (skippedCells == columnCount)
		{
			// -> Nothing drawn in this row
			rowHeight = 0f;
		}

		// Finished with this row?
		if (hasRemainder)
		{
			// -> Continue this row on the next page
			m_remainingText = rowText;
		}
		else
		{
			m_remainingText = null;
			row = row + 1;
		}

		// Raise EndRowLayout event
		cancel = this.OnEndRowLayout(row, !hasRemainder, rowBounds);

		return hasRemainder;
	}
	
	/// <summary>
	/// Marks covered columns; {3,1,1,2,1} becomes {3,-1,-1,2,-1}, and the loop jumps past each
	/// covered run. A span past the end is clipped, and a negative value in an uncovered position
	/// throws.
	/// </summary>
	private void ApplyColumnSpans()
	{
		if (m_spanMap == null)
			return;

		int length = m_spanMap.Length;

		for (int col = 0; col < length; col++)
		{
			int span = m_spanMap[col];

			if (span > 1)
			{
				int end = Math.Min(col + span, length);

				// Mark the spanned columns
				for (int n = col + 1; n < end; n++)
				{
					m_spanMap[n] = -1;
				}

				col = end - 1;
			}
			else if (span < 0)
			{
				throw new PdfTableException("Invalid cell expansion colspan information returned");
			}
		}
	}
	
	/// <summary>
	/// Null results count as leftover text, for example when a row was cancelled before it was
	/// measured.
	/// </summary>
	private bool HasRemainder(PdfStringLayoutResult[] results)
	{
		bool resultsLayoutAbort = false;

		if (results != null)
		{
			foreach (var result in results)
			{
				if (result.Remainder != null && result.Remainder != string.Empty)
				{
					resultsLayoutAbort = true;
					
					break;
				}
			}
		}
		else
		{
			resultsLayoutAbort = true;
		}

		return resultsLayoutAbort;
	}
	
	/// <summary>
	/// Measures every cell of the row and returns its height including padding and border, or 0
	/// when the row is moved to the next page. Each cell uses its column StringFormat, or the
	/// style's format when that is null.
	/// </summary>
	private float MeasureRow(PdfLayoutParams param, int row, string[] rowCells, RectangleF bounds, out PdfStringLayoutResult[] stringResults, PdfCellStyle style)
	{
		// Init variables
		int columns = rowCells.Length;

		float cellHeight = 0f;

		// On a page, the room is the lesser of the space left on the page and the bounds height;
		// on a canvas it is 0.
		if (m_currentPage != null)
		{
			// -> Height left on this page
			cellHeight = Math.Min(m_pageSize.Height - bounds.Y, bounds.Height);
		}
		
		SizeF cellSize = new SizeF(m_columnWidths[0], cellHeight);
		float borderWidth = style.BorderPen.Width;
		float cellPadding = Table.Style.CellPadding;
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		
		// From here on, cellHeight holds the tallest measured cell.
		cellHeight = 0f;
		
		// For example, a height of 100 with a non-overlap border of 1 gives 98, and a padding of 2
		// then gives 94.
		cellSize.Height = Shrink(cellSize.Height, borderWidth, overlap);

		if (cellPadding > 0f)
		{
			cellSize.Height = Shrink(cellSize.Height, cellPadding, false);
		}

		stringResults = new PdfStringLayoutResult[columns];
		PdfColumnCollection tableColumns = this.Table.Columns;

		for (int col = 0; col < columns; col++)
		{
			PdfStringLayoutResult layoutResult = null;

			// Covered columns get an empty result with an empty size.
			if (m_spanMap != null && m_spanMap[col] < 0)
			{
				// -> Column span
				layoutResult = new PdfStringLayoutResult();
				layoutResult.cbp = SizeF.Empty;
			}
			else
			{
				string text = rowCells[col];

				cellSize.Width = GetColumnWidth(col);

				cellSize.Width = Shrink(cellSize.Width, borderWidth, overlap);

				if (cellPadding > 0f)
				{
					cellSize.Width = Shrink(cellSize.Width, cellPadding, false);
				}

				if (text == null)
				{
					text = string.Empty;
				}

				PdfStringLayouter stringLayouter = new PdfStringLayouter();

				PdfStringFormat format = tableColumns[col].StringFormat;

				if (format == null)
				{
					format = style.StringFormat;
				}

				layoutResult = stringLayouter.Layout(text, style.Font, format, cellSize);

				// Keep the row whole?
				bool breakRow = (param.Format != null) ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
				string remainder = layoutResult.Remainder;

				if (this.Table.AllowCrossPages)
				{
					breakRow &= !string.IsNullOrEmpty(remainder);
				}
				else
				{
					breakRow = !string.IsNullOrEmpty(remainder);
				}

				// The first time a row overflows, every cell keeps its full text and the height is
				// 0. If row 7 overflows, m_measuredRow becomes 7, and should it overflow again on
				// the next page it is split there instead of moving forever.
				if (breakRow && m_measuredRow != row)
				{
					// -> Move the whole row to the next page
					this.FillRemainders(stringResults, columns, rowCells);
					m_measuredRow = row;

					cellHeight = 0f;

					break;
				}

				// With no height left on a page, a fresh result is built from the unsplit text
				// with an empty size.
				if (cellSize.Height <= 0f && m_currentPage != null)
				{
					// -> No room left; keep the whole text
					layoutResult = new PdfStringLayoutResult();
					layoutResult.cbo = text;
					layoutResult.cbp = SizeF.Empty;
				}
				else
				{
					// Get new height
					var actualSize = layoutResult.ActualSize;

					cellHeight = Math.Max(actualSize.Height, cellHeight);
				}
			}
			
			// Store results
			stringResults[col] = layoutResult;
		}

		// Adds padding and border back; text 20 high with padding 2 gives 24, and a non-overlap
		// border of 1 gives 26. A negative width makes Shrink add.
		if (cellHeight > 0f)
		{
			if (m_currentPage != null)
			{
				cellHeight = Math.Min(bounds.Height, cellHeight);
			}

			// Revert to cell height size
			if (cellPadding > 0f)
			{
				cellHeight = Shrink(cellHeight, -cellPadding, false);
			}

			cellHeight = Shrink(cellHeight, -borderWidth, overlap);
		}
		
		return cellHeight;
	}
	
	/// <summary>
	/// Gives every column a result built from its unsplit cell text with an empty size, overwriting
	/// the columns already measured.
	/// </summary>
	private void FillRemainders(PdfStringLayoutResult[] results, int columns, string[] rowCells)
	{
		int col;

		for (col = 0; col < columns; col++)
		{
			PdfStringLayoutResult layoutResult = new PdfStringLayoutResult();
			layoutResult.cbo = rowCells[col];
			layoutResult.cbp = SizeF.Empty;

			results[col] = layoutResult;
		}
	}
	
	/// <summary>
	/// Widens a spanning cell; with widths {100,80,60}, spacing 5 and span 2 at column 0 it returns
	/// 185 and marks column 1 as -1. Spans apply only when the map length matches the widths.
	/// </summary>
	private float GetColumnWidth(int index)
	{
		float totalWidth = m_columnWidths[index];

		if (m_spanMap != null && m_spanMap.Length == m_columnWidths.Length)
		{
			int span = m_spanMap[index];

			if (span > 1)
			{
				int count = m_spanMap.Length;
				int last = span + index;

				float cellSpacing = this.Table.Style.CellSpacing;

				for (int ct = index + 1; ct < last && ct < count; ct++)
				{
					// Add the spanned column
					totalWidth += m_columnWidths[ct] + cellSpacing;
					m_spanMap[ct] = -1;
				}
			}
		}

		return totalWidth;
	}
	
	/// <summary>
	/// Removes width once for overlap or twice otherwise, clamped at 0.
	/// </summary>
	private static float Shrink(float value, float width, bool overlap)
	{
		if (overlap)
			value -= width;
		else
			value -= width * 2f;

		if (value < 0)
			value = 0f;
		
		return value;
	}
	

	/// <summary>
	/// Paints the background, the border and then the text inside the pen and padding insets. A
	/// covered cell returns an empty result because its spanning cell draws it.
	/// </summary>
	private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int row, int column,
		PdfCellStyle style, bool ignoreColumnFormat)
	{
		// Set fields
		PdfCanvas graphics = (this.m_currentPage != null) ? m_currentPage.Canvas : m_canvas;
		
		bool overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		
		float cellPadding = Table.Style.CellPadding;
		
		var borderPen = style.BorderPen;
		
		var backgroundBrush = style.BackgroundBrush;

		if (m_spanMap != null && m_spanMap[column] == -1)
		{
			// -> Drawn with the spanning cell
			return new PdfStringLayoutResult();
		}

		// In Inside style, the bounds first move in by half a pen so the stroked border stays
		// within the cell.
		if (!overlap)
		{
			bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		}
		
		// Draw background
		if (backgroundBrush != null)
		{
			float brushOpacity = this.GetOpacity(backgroundBrush);

			graphics.Save();
			graphics.SetTransparency(brushOpacity);

			graphics.DrawRectangle((PdfPen)null, backgroundBrush, bounds);

			graphics.Restore();
		}

		// Draw border
		if (borderPen != null)
		{
			float penOpacity = borderPen.Color.A / 255f;

			graphics.Save();
			graphics.SetTransparency(penOpacity);

			graphics.DrawRectangle(borderPen, (PdfBrush)null, bounds);

			graphics.Restore();
		}

		// The text area starts inside the pen.
		bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
		
		// Remove padding
		if (cellPadding > 0f)
		{
			bounds.X += cellPadding;
			bounds.Y += cellPadding;
			bounds.Width -= cellPadding * 2;
			bounds.Height -= cellPadding * 2;
		}

		// Empty cells still get their background and border.
		if (result.Empty)
		{
			return result;
		}

		PdfColumn tableColumn = Table.Columns[column];

		PdfStringFormat format = ignoreColumnFormat ? style.StringFormat : tableColumn.StringFormat;

		if (format == null)
		{
			format = style.StringFormat;
		}

		// Fit undefined dimensions to the text
		RectangleF textBounds = bounds;
		// Any dimension left at zero or below after the insets is taken from the rectangle bth
		// returns for the text's ActualSize.
		RectangleF actualBounds = graphics.bth(result.ActualSize, textBounds.X, textBounds.Y, format);

		if (textBounds.Width <= 0f)
		{
			textBounds.X = actualBounds.X;
			textBounds.Width = actualBounds.Width;
		}

		if (textBounds.Height <= 0f)
		{
			textBounds.Y = actualBounds.Y;
			textBounds.Height = actualBounds.Height;
		}
		
		graphics.bth(result, style.Font, style.TextPen, style.TextBrush, textBounds, format);

		return result;
	}

	/// <summary>
	/// Odd rows use the alternate style; row 3 gives (3&amp;1)=1 and so AlternateStyle, while row 4
	/// uses DefaultStyle. A missing style falls back to DefaultStyle and clears headerInFirstRow.
	/// </summary>
	private PdfCellStyle GetCellStyle(int row, bool isHeader, out bool headerInFirstRow)
	{
		var tableStyle = Table.Style;

		PdfCellStyle style;
		headerInFirstRow = false;

		// Check header style
		if (isHeader)
		{
			style = tableStyle.HeaderStyle;

			headerInFirstRow = true;
		}
		else if ((row & 1) > 0)
		{
			style = tableStyle.AlternateStyle;
		}
		else
		{
			// Start with default style
			style = tableStyle.DefaultStyle;
		}

		if (style == null)
		{
			style = tableStyle.DefaultStyle;
			headerInFirstRow = false;
		}

		return style;
	}
	


	// Create column width array
	private float[] GetColumnWidths(RectangleF bounds)
	{
		int curColsCount = m_endColumn - m_startColumn + 1;

		var style = Table.Style;

		var borderPen = style.BorderPen;

		float borderWidth = (borderPen != null) ? borderPen.Width : 0f;

		if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
		{
			borderWidth *= 2f;
		}

		// One spacing per gap, before each column and after the last. A width of 500 with 3
		// columns, spacing 5 and an Inside pen of 1 gives 500 - 20 - 2 = 478.
		float totalWidth = bounds.Width - style.CellSpacing * (curColsCount + 1) - borderWidth;
		
		// Column resolution
		float[] widths = Table.Columns.atbq(totalWidth, m_startColumn, m_endColumn);

		return widths;
	}

	private string[] GetRowText(int row, PdfLayoutParams param)
	{
		// A split row's remaining text takes precedence over fetching the next row.
		string[] result = this.m_remainingText;

		// Retrieve row data
		if (this.m_remainingText == null)
		{
			// row is a copy, so any change atai makes to the index stays local.
			result = this.Table.atai(ref row);

			// Process column selection
			result = this.SelectColumns(result);
		}

		return result;
	}

	/// <summary>
	/// A solid brush gives alpha/255, so 128 gives about 0.5. A gradient uses the first of its two
	/// linear colors with a non-zero alpha, or its first interpolation color when both are empty or
	/// fully transparent. Any other brush gives 1.0.
	/// </summary>
	private float GetOpacity(PdfBrush brush)
	{
		float opacity = 1.0f;

		PdfSolidBrush solidBrush = brush as PdfSolidBrush;
		PdfLinearGradientBrush gradientBrush = brush as PdfLinearGradientBrush;

		if (solidBrush != null)
		{
			PdfRGBColor color = solidBrush.Color;
			opacity = color.A / 255f;
		}
		else if (gradientBrush != null)
		{
			PdfRGBColor startColor = new PdfRGBColor(0, 0, 0);
			PdfRGBColor endColor = new PdfRGBColor(0, 0, 0);
			
			var colors = gradientBrush.LinearColors;

			if (colors != null)
			{
				startColor = colors[0];
				endColor = colors[1];
			}

			if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0))
			{
				PdfColorBlend blend = gradientBrush.InterpolationColors;
				startColor = blend.Colors[0];

				opacity = startColor.A / 255f;
			}
			else if (startColor.A != 0)
			{
				opacity = startColor.A / 255f;
			}
			else
			{
				opacity = endColor.A / 255f;
			}
		}

		return opacity;
	}

	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int row)
	{
		bool isLayoutAbort = false;

		// Only when the event is enabled; the handler's bounds and start row are copied back.
		if (this.jhq().RaiseBeginPageLayout)
		{
			LightTableBeginPageLayoutEventArgs eventArgs
				= new LightTableBeginPageLayoutEventArgs(bounds, page, row);

			this.jhq().bhn(eventArgs);

			isLayoutAbort = eventArgs.Cancel;
			bounds = eventArgs.Bounds;
			row = eventArgs.StartRowIndex;
		}

		return isLayoutAbort;
	}
	
	private LightTableEndPageLayoutEventArgs OnEndPageLayout(CellLayoutState state)
	{
		if (this.jhq().RaiseEndPageLayout)
		{
			var lastResult = this.GetLayoutResult(state);

			int lastRow = state.LastRowIndex;

			// When the last row was finished, LastRowIndex points past it; rows 0 to 9 drawn give
			// 10, reported as 9. A split row is reported as it stands.
			if (m_remainingText == null)
			{
				// -> Last row was finished on this page
				lastRow--;
			}
			
			var eventArgs = new LightTableEndPageLayoutEventArgs(lastResult, state.FirstRowIndex, lastRow);

			this.jhq().bhn(eventArgs);

			return eventArgs;
		}

		return null;
	}
	
	private BeginRowLayoutEventArgs OnBeginRowLayout(int index, PdfCellStyle style)
	{
		// Returns null when the event is off, so DrawRow uses its defaults.
		if (this.Table.RaiseBeginRowLayout)
		{
			var eventArgs = new BeginRowLayoutEventArgs(index, style);

			this.Table.atai(eventArgs);

			return eventArgs;
		}

		return null;
	}
	
	private bool OnEndRowLayout(int index, bool isDataRow, RectangleF bounds)
	{
		if (this.Table.RaiseEndRowLayout)
		{
			var eventArgs = new EndRowLayoutEventArgs(index, isDataRow, bounds);
			this.Table.atai(eventArgs);

			return eventArgs.Cancel;
		}

		return false;
	}

	private BeginCellLayoutEventArgs OnBeginCellLayout(PdfCanvas graphics, int row, int col, RectangleF rect, string text)
	{
		if (this.Table.RaiseBeginCellLayout)
		{
			BeginCellLayoutEventArgs args = new BeginCellLayoutEventArgs(graphics, row, col, rect, text);

			this.Table.atai(args);

			return args;
		}
		
		return null;
	}
	
	private void OnEndCellLayout(PdfCanvas graphics, int row, int col, RectangleF rect, string text)
	{
		if (this.Table.RaiseEndCellLayout)
		{
			var eventArgs = new EndCellLayoutEventArgs(graphics, row, col, rect, text);
			
			this.Table.atai(eventArgs);
		}
	}




	/// <summary>
	/// Per-page result: Finished is set when the rows run out or the layout is one-page, and
	/// LastRowIndex is the row to resume from.
	/// </summary>
	private class CellLayoutState
	{
		public PdfPageBase Page;
		public RectangleF Bounds;
		public bool Finished;
		public int FirstRowIndex;
		public int LastRowIndex;
	}
}
