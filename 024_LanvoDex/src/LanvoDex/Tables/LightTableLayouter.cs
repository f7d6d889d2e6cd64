/*
 * Lays out a table's rows onto a canvas or onto a chain of PDF pages, drawing cell backgrounds,
 * borders and text and carrying unfinished rows onto later pages. LayoutTable validates the column
 * range, resolves the layout bounds and computes the column widths once. It then loops page by
 * page, raising begin and end page events around LayoutOnPage. LayoutOnPage draws the header rows
 * and then the data rows through LayoutRow, which measures each row with MeasureRowHeight and
 * draws it with DrawCell. The methods share instance fields: the current page (jjv), its client
 * size (jjw), the bounds (jjy), the column widths (jju), the span map (jka) and the carried cell
 * remainders (jjs).
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;

namespace LanvoDex.Tables
{
	/// <summary>
	/// Layouts a light PDF table on PDF pages.
	/// </summary>
	internal partial class LightTableLayouter : LayouterBase
	{
	private partial class LayoutState
	{
		/// <summary>
		/// LayoutOnPage fills this state's fields: jkg is the page, jkh the bounds, jki the
		/// finished flag, jkj the first row and jkk the next row. CreateResult and
		/// RaiseEndPageLayout read them.
		/// </summary>
		public LayoutState()
		{
		}
	}
	    #region Queries

	    /// <summary>
	    /// Gets the wrapped table.
	    /// </summary>
	    public PdfTable Table
		{
	        // The `as` cast yields null if the wrapped element is not a PdfTable.
	        get { return jjo as PdfTable; }
	    }

	    #endregion

	    #region Constructors

	    /// <summary>
	    /// Initializes a new instance of the <see cref="LightTableLayouter"/> class.
	    /// </summary>
	    /// <param name="table">The table to lay out.</param>
	    internal LightTableLayouter(PdfTable table) : base(table)
	    {
	    }

	    #endregion

	    #region Methods

	    /// <summary>
		/// Draws the table at the specific location on the PDF page.
		/// </summary>
		/// <param name="canvas">Specifies the canvas to draw.</param>
		/// <param name="location">Specifies the location pixels (points).</param>
		public void LayoutAtPoint(PdfCanvas canvas, PointF location)
		{
			// An empty size gives zero width and height. LayoutTable then takes the width from the
			// space left on the page, and LayoutOnPage takes the height.
			RectangleF bounds = new RectangleF(location, SizeF.Empty);
			LayoutInBounds(canvas, bounds);
		}
		
		/// <summary>
		/// Draws the table at the specific location within the layout bounds on the PDF page.
		/// </summary>
		/// <param name="canvas">Specifies the canvas to draw.</param>
		/// <param name="bounds">Specifies the layout bounds pixels (points).</param>
		public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
		{
			if (canvas == null)
				throw new ArgumentNullException("canvas"); //$NON-NLS-1$

			SizeF size = canvas.ClientSize;
			PdfLayoutParams param = new PdfLayoutParams();
			param.Bounds = bounds;
			// The canvas kept in jjx is the drawing target whenever no page is set in jjv.
			jjx = canvas;
			jjr(param);
		}

		/// <summary>
		/// Layouts table on current page.
		/// </summary>
		/// <param name="param">The layout parameters.</param>
		/// <returns>Layout result.</returns>
	    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
	    {
			if (param == null)
				throw new ArgumentNullException("param"); //$NON-NLS-1$

	        // A format that is not a table format is wrapped, so the column range can always be
	        // read from it.
	        PdfTableLayoutFormat format = GetTableFormat(param.Format);

	        // Validate start/end column indexes
	        if (format != null)
	        {
	            jkc = format.StartColumnIndex;
	            jkd = format.EndColumnIndex;
	        }

            // An end index of zero means up to the last column; with 5 columns jkd becomes 4.
            if (jkd == 0)
				jkd = this.Table.Columns.Count - 1;

	        if (jkd < jkc)
	            throw new PdfTableException("Invalid start column index.");

            int colCount = this.Table.Columns.Count;

	        // Both indexes must address existing columns, or the copy in TrimRow and the width
	        // calculation would run past the column list.
	        if (jkc < 0 || jkc >= colCount || jkd >= colCount)
	            throw new PdfTableException("Invalid column index.");

	        if (jkd - jkc > colCount)
	            throw new PdfTableException("Invalid column index.");

            // jkb holds the index of the row last pushed whole to the next page. -2 matches no
            // row, because header rows use -1 and data rows start at 0.
            jkb = -2;
            jjs = null;
            jjt = null;
            jjv = param.Page;
	        // Sizes come from the page when there is one and otherwise from the canvas given to
	        // LayoutInBounds.
	        jjw = (jjv != null) ? jjv.GetClientSize() : jjx.ClientSize;
	        jjy = param.Bounds;
	        PdfTableLayoutResult result = null;

	        LayoutState state = null;
	        if (format != null)
	        {
	            if (param.Format.UsePaginateBounds)
                    jjy = jjo(param);
	        }
		    // A zero or negative width takes the rest of the page width from X. For example, a
		    // client width of 595 with X at 50 gives 545.
		    if (jjy.Width <= 0)
		    {
		        float widthLeft = jjw.Width - jjy.X;
		        if (widthLeft < 0)
					throw new PdfTableException("Left page space is less than zero.");

		        jjy.Width = widthLeft;
		    }
			param.Bounds = jjy;
			PdfTableStyle style = Table.Style;
		    jjz = style.CellSpacing;

            int start;
            // When the header comes from the table's own rows, the data rows start after the first
            // HeaderRowCount rows.
            if (style.HeaderSource == PdfHeaderSource.Rows)
                start = style.HeaderRowCount;
            else
                start = 0;

            // Widths are computed once from the first page's bounds and are reused on every later
            // page.
            jju = GetColumnWidths(param.Bounds);
            bool firstPage = true;

            while (true)
            {
                // A begin-page handler can cancel the page and replace the bounds and the start
                // row through the ref arguments.
                bool flag = RaiseBeginPageLayout(jjv, ref jjy, ref start);
                LightTableEndPageLayoutEventArgs endArgs = null;

                if (flag == false)
                {
                    state = LayoutOnPage(start, param, firstPage);
                    endArgs = RaiseEndPageLayout(state);
                    flag = endArgs != null && endArgs.Cancel;
                }

                // The loop stops when a handler cancels or when the page state reports that the
                // table is finished.
                if (flag || state.jki)
                    break;

                // jjr(jjv) moves on to the next page, and the client size is refreshed because
                // pages may differ.
                jjv = jjr(jjv);
                jjw = (jjv != null) ? jjv.GetClientSize() : jjx.ClientSize;
                firstPage = false;
                // Layout resumes at the row where the last page stopped. jjs still holds any cell
                // text that did not fit there.
                start = state.jkk;
                jjy = jjo(param);

                // A zero height puts the continuation at the top of the new page, and LayoutOnPage
                // then extends the height down to the page bottom.
                if (jjy.Height == 0)
                    jjy.Y = 0;
            }

            result = CreateResult(state);

			return result;
		}

	    #endregion

	    #region Implementation


	    private static PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
	    {
	        // A null format makes the caller keep its default column range.
	        if (format == null)
	            return null;

	        PdfTableLayoutFormat tableFormat;
	        if ((tableFormat = format as PdfTableLayoutFormat) == null)
				tableFormat = new PdfTableLayoutFormat(format);

	        return tableFormat;
	    }

		/// <summary>
		/// Creates instance of the <see cref="PdfTableLayoutResult"/> class
		/// and sets the properties.
		/// </summary>
		/// <param name="fstart">The layout state of the page.</param>
		/// <returns>The layout result.</returns>
        private PdfTableLayoutResult CreateResult(LayoutState fstart)
		{
		    // Without a page state, the result falls back to the current page, empty bounds and
		    // row 0. jjt supplies the last measured cell results.
		    PdfPageBase page;
		    if (fstart != null)
                page = fstart.jkg;
		    else
		        page = jjv;

		    RectangleF bounds;
		    if (fstart != null)
		        bounds = fstart.jkh;
		    else
		        bounds = RectangleF.Empty;

		    int startRow = fstart != null ? fstart.jkk : 0;

		    PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, startRow, jjt);
		    return result;
		}

        /// <summary>
        /// Layouts the table rows on the current page.
        /// </summary>
        /// <param name="startRow">The start row.</param>
        /// <param name="param">The parameters.</param>
        /// <param name="firstPage">Whether the current page is the first page of the table.</param>
        /// <returns>The layout state of the page.</returns>
		private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
		{
		    int rowIndex = startRow;
		    RectangleF bounds = jjy;

		    // A zero height with a page reaches down to the page bottom; a client height of 842
		    // with Y at 100 gives 742.
		    if (bounds.Height == 0 && jjv != null)
		        bounds.Height = jjw.Height - bounds.Y;

		    // The outer bounds are kept before any border shrinking, because the page state and
		    // the outline rectangle are measured from them.
		    RectangleF startBounds = bounds;
			PdfTableStyle style = Table.Style;
            PdfPen borderPen = style.BorderPen;

		    if (borderPen != null)
		        bounds = ShrinkBounds(bounds, borderPen, style.BorderOverlapStyle);

		    // One cell spacing is reserved at the right and bottom. Each row also adds one spacing
		    // above itself in the loop below.
		    bounds.Height -= jjz;
		    bounds.Width -= jjz;
		    float rowHeight = 0f;
		    LayoutState pos = new LayoutState();
		    bool noSpace = false;

            // With ShowHeader set, the header is always drawn on the first page, and on later
            // pages only when RepeatHeader is set.
            bool repeatHeader;
            if (!style.ShowHeader)
                repeatHeader = false;
            else if (firstPage)
                repeatHeader = true;
            else
                repeatHeader = style.RepeatHeader;

            // Check whether the header row is the row of the table or it's came from data.
            bool headerFromSource = !(style.HeaderSource == PdfHeaderSource.Rows);
            int headerRows = style.HeaderRowCount;

            // A header taken from table rows is redrawn by restarting at row 0. A header row count
            // of zero turns the header off.
            if (repeatHeader && !headerFromSource)
            {
                if (headerRows > 0)
                    rowIndex = 0;
                else
                    repeatHeader = false;
            }

            // A remainder carried from the previous page is set aside while the header is drawn
            // and is restored once the data rows resume.
            string[] savedRemainder = jjs;
            if (repeatHeader)
                jjs = null;

			PdfCanvas canvas = jjv != null ? jjv.Canvas : jjx;
			bool nextPage;

			while (true)
			{
			    string[] row;
			    // Header rows from the source are laid out with row index -1. When Table.avzz
			    // returns null, the header pass ends and the loop restarts at startRow with the
			    // saved remainder.
			    if (repeatHeader && headerFromSource)
			    {
			        rowIndex = -1;
			        row = Table.avzz();
			        if (row == null)
			        {
			            repeatHeader = false;
			            rowIndex = startRow;
			            jjs = savedRemainder;
			            continue;
			        }
			        row = TrimRow(row);
			    }
			    else
			        row = GetRowData(rowIndex, param);

			    nextPage = row == null;
			    if (row != null)
			    {
			        // Each row is preceded by one cell spacing, taken from the remaining height.
			        bounds.Y += jjz;
			        bounds.Height -= jjz;
			        // LayoutRow advances rowIndex only when the row finished completely, so a
			        // split row is resumed at the same index.
			        bool rowBreak = LayoutRow(param, ref rowIndex, row, bounds, out rowHeight, repeatHeader, out nextPage);
			        bounds.Y += rowHeight;
			        bounds.Height -= rowHeight;
			        nextPage |= rowBreak;
			        // A row of zero height at the first row of the page, or in the header, means
			        // nothing fits even on a fresh page. That state is kept and raised as an
			        // exception after the border is drawn.
			        noSpace |= rowHeight <= 0 && (startRow == rowIndex || repeatHeader);
			        nextPage |= noSpace;
			    }
			    else
			        pos.jki = true;

			    if (nextPage)
			        break;

			    // Header rows are finished, continue with the data rows.
			    if (repeatHeader && (headerFromSource || rowIndex >= headerRows))
			    {
			        repeatHeader = false;
			        rowIndex = startRow;
			        jjs = savedRemainder;
			    }
			}

			// The trailing spacing is counted only when the last row drew something.
			if (rowHeight > 0)
			    bounds.Y += jjz;

			// The bottom border width is added so that the page height recorded below covers the
			// whole outline.
			if (borderPen != null)
			    bounds.Y += borderPen.Width;

			pos.jkg = jjv;
			pos.jkj = startRow;
			pos.jkk = rowIndex;
			pos.jkh = startBounds;
			// The recorded height is the distance from the original top to the current Y, so the
			// bounds enclose exactly the rows drawn on this page.
			pos.jkh.Height = bounds.Y - startBounds.Y;
			RectangleF tableBounds = pos.jkh;

			if (borderPen != null)
			{
			    // With the overlap style, half a pen width is trimmed so that the stroke's centre
			    // lies on the table edge.
			    if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
			        tableBounds.Height -= borderPen.Width / 2;

			    tableBounds = ShrinkBounds(tableBounds, borderPen, PdfBorderOverlapStyle.Overlap);
			}

			// The outline is drawn only when its bottom lies inside the client height.
			if (borderPen != null && tableBounds.Bottom < jjw.Height)
			{
			    PdfRGBColor color = borderPen.Color;
			    // Alpha is scaled from 0..255 to 0..1; for example, 128 gives about 0.502.
			    float alpha = (float)color.A / 255;
			    canvas.Save();
			    canvas.SetTransparency(alpha);
			    canvas.DrawRectangle(borderPen, tableBounds);
			    canvas.Restore();
			}

			// Without a format, or with the one-page layout type, the table counts as finished
			// after this page.
			bool onePage = param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
			pos.jki |= onePage;

			// The exception comes after drawing, so the border of the partial page has already
			// been output.
			if (noSpace || (jjs != null && repeatHeader))
			    throw new PdfTableException("Not enough space to lay out the table.");

			return pos;
		}

        /// <summary>
        /// Copies and shorten short source array to the target data array.
        /// </summary>
        /// <param name="source">The source array.</param>
        /// <returns></returns>
		private string[] TrimRow(string[] source)
		{
            // When both indexes are zero the row is returned unchanged, without a copy.
            if (source == null || (jkc == 0 && jkd == 0))
			    return source; // No need to copy and reduce array.

		    // For example, jkc 1 and jkd 3 give length 3, copying source elements 1 to 3.
		    int length = jkd - jkc + 1;
		    string[] result = new string[length];
            Array.Copy(source, jkc, result, 0, length);

			return result;
		}

		/// <summary>
		/// Shrinks rect by the border width
		/// in order to create illusion for overlapping borders.
		/// </summary>
		/// <param name="bounds"></param>
		/// <param name="borderPen"></param>
		/// <param name="overlap"></param>
		/// <returns></returns>
		private static RectangleF ShrinkBounds(RectangleF bounds, PdfPen borderPen, PdfBorderOverlapStyle overlap)
		{
			if (borderPen == null)
				return bounds;

			float width = borderPen.Width;
			// Overlap moves each edge in by half the pen width; a width of 2 gives X+1 and
			// Width-2. Inside moves each edge in by the full width, giving X+2 and Width-4. Any
			// other style throws.
			switch (overlap)
			{
				case PdfBorderOverlapStyle.Overlap:
					float half = width / 2;
					bounds.X += half;
					bounds.Y += half;
					bounds.Width -= width;
					bounds.Height -= width;
					break;

				case PdfBorderOverlapStyle.Inside:
					float doubled = width * 2;
					bounds.X += width;
					bounds.Y += width;
					bounds.Width -= doubled;
					bounds.Height -= doubled;
					break;

				default:
					throw new ArgumentException("Invalid overlap style");
			}
			return bounds;
		}

        /// <summary>
        /// Performs the table row layouting by cells.
        /// </summary>
        /// <param name="param">The parameters.</param>
        /// <param name="startRow">The row index.</param>
        /// <param name="row">The row data.</param>
        /// <param name="rowBounds">The row bounds.</param>
        /// <param name="rowHeight">Height of the row.</param>
        /// <param name="isHeader">if set to <c>true</c> the row is a header row.</param>
        /// <param name="rowBreak">if set to <c>true</c> [row break].</param>
        /// <returns>Whether the layout should continue on the next page.</returns>
		private bool LayoutRow(PdfLayoutParams param, ref int startRow, string[] row, RectangleF rowBounds, out float rowHeight, bool isHeader, out bool rowBreak)
		{
		    int colCount = jju.Length;
		    PdfStringLayoutResult[] results = null;
		    bool isHeaderStyle;

		    // The header style applies to header rows. Otherwise odd row indexes use the alternate
		    // style and even ones the default style.
		    PdfCellStyle cellStyle = GetCellStyle(startRow, isHeader, out isHeaderStyle);
		    // A begin-row handler can cancel the row, skip it, supply a column span map, replace
		    // the style and set a minimal height.
		    BeginRowLayoutEventArgs beginRowLayout = RaiseBeginRowLayout(startRow, cellStyle);

            bool skip = false;
            jka = null;

			rowHeight = 0;

			if (beginRowLayout != null)
			{
				rowBreak = beginRowLayout.Cancel;
				skip = beginRowLayout.Skip;
				jka = beginRowLayout.ColumnSpanMap;
				cellStyle = beginRowLayout.CellStyle;
				// Validating the span map marks the columns covered by a spanning cell with -1
				// before measurement.
				ValidateSpanMap();
				rowHeight = Math.Max(beginRowLayout.MinimalHeight, rowHeight);
			}
			else
				rowBreak = false;

			if (!rowBreak)
			{
				// A positive measured height is raised to the handler's minimal height. A zero or
				// negative height is kept as is, so the check below treats the row as not fitting.
				float height = MeasureRowHeight(param, startRow, row, rowBounds, out results, cellStyle);
				if (height > 0)
					rowHeight = Math.Max(height, rowHeight);
				else
					rowHeight = height;

				// jjt keeps the latest measured cell results, and CreateResult passes them on in
				// the layout result.
				jjt = results;
			}

			// If nothing can be drawn, the caller moves to the next page when any cell still has
			// text or when no vertical space is left on the page.
			if (rowBreak || rowHeight <= 0)
			{
				bool nextPage = HasRemainder(results);
				nextPage |= jjw.Height - rowBounds.Y <= 0;
				return nextPage;
			}

			rowBounds.Height = rowHeight;
			float rowBottom = rowBounds.Y + rowBounds.Height;
			// A row whose bottom passes the page bottom is not drawn. Returning true sends it
			// whole to the next page, and the row index stays unchanged.
			if (rowBottom > jjw.Height && jjv != null)
				return true;

			bool hasRemainder = false;
			RectangleF cellBounds = rowBounds;
			PdfCanvas canvas = jjv != null ? jjv.Canvas : jjx;
			int skippedCells = 0;

			// A skipped row draws nothing and takes no height. It still counts as complete below,
			// so the row index advances past it.
			if (skip)
				rowHeight = 0;
			else
			{
				for (int cindex = 0; cindex < colCount; cindex++)
				{
					// GetColumnWidth adds the widths of the columns this cell spans.
					cellBounds.Width = GetColumnWidth(cindex);
					// A spanned column gets no spacing, no cell events and no advance of X,
					// because the spanning cell already covers its area.
					bool spanned = jka != null && jka[cindex] < 0;
					string cstring = row[cindex];
					bool skipCell = false;

					if (!spanned)
					{
						cellBounds.X += jjz;
						BeginCellLayoutEventArgs beginCell = RaiseBeginCellLayout(canvas, startRow, cindex, cellBounds, cstring);
						if (beginCell != null)
							skipCell = beginCell.Skip;

						if (skipCell)
							skippedCells++;
					}

					PdfStringLayoutResult cresult = results[cindex];
					if (!skipCell)
					{
						bool ignoreColumnFormat = false;
						if (beginRowLayout != null)
							ignoreColumnFormat = beginRowLayout.IgnoreColumnFormat;

						// Header rows drawn in the header style ignore the column string format.
						if (isHeader && isHeaderStyle)
							ignoreColumnFormat = true;

						cresult = DrawCell(cresult, cellBounds, startRow, cindex, cellStyle, ignoreColumnFormat);
					}

					if (!spanned)
						RaiseEndCellLayout(canvas, startRow, cindex, cellBounds, cstring);

					// The cell's unfinished text replaces its entry in the row array. That array
					// becomes jjs when any cell has text left, so the next page continues exactly
					// those pieces.
					string remainder = cresult.Remainder;
					if (remainder != null && remainder != String.Empty)
						hasRemainder = true;

					row[cindex] = remainder;

					if (!spanned)
						cellBounds.X += cellBounds.Width;
				}
			}

			// A row whose cells were all skipped by handlers takes no height.
			if (skippedCells == colCount)
				rowHeight = 0;

			if (hasRemainder)
				jjs = row;
			else
			{
				jjs = null;
				// The row index advances only when every cell's text was drawn completely.
				startRow++;
			}

			// The end-row handler's cancel flag overwrites the rowBreak output. The return value
			// reports only whether text remains.
			rowBreak = RaiseEndRowLayout(startRow, !hasRemainder, rowBounds);

			return hasRemainder;
		}

        /// <summary>
        /// A span above 1 at column i marks the next span-1 columns with -1, without running past
        /// the end; for example, [3,1,1,1] becomes [3,-1,-1,1]. Spans of 0 or 1 are left alone, and
        /// a negative span supplied by a handler throws.
        /// </summary>
        private void ValidateSpanMap()
        {
        	if (jka == null)
        		return;

            int length = jka.Length;
            for (int i = 0; i < length; i++)
            {
                int span = jka[i];
                if (span > 1)
                {
                    int lastIndex = span + i;
                    i++;
                    while (i < lastIndex && i < length)
                    {
                        jka[i] = -1;
                        i++;
                    }
                    i--;
                }
                else if (span < 0)
                    throw new PdfTableException("Invalid span.");
            }
        }

        /// <summary>
        /// Null results, as when a row is cancelled before measurement, count as having a
        /// remainder. Otherwise any non-empty cell remainder returns true.
        /// </summary>
        private bool HasRemainder(PdfStringLayoutResult[] results)
		{
			if (results == null)
				return true;

			foreach (PdfStringLayoutResult result in results)
			{
				if (result.Remainder != null)
				{
					if (result.Remainder != String.Empty)
					{
						return true;
					}
				}
			}

			return false;
		}

        private float MeasureRowHeight(PdfLayoutParams param, int index, string[] strings, RectangleF bounds, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
		{
            SizeF layoutSize;
		    float font;
		    float padding;
		    bool overlap;
		    int length;
		    PdfColumnCollection cols;
		    
		    float lht;

		    length = strings.Length;
            lht = 0;

            // With a page, the available height is the smaller of the space left below Y and the
            // bounds height.
            if (jjv != null)
                lht = Math.Min(jjw.Height - bounds.Y, bounds.Height);

		    // The first column's width is only a starting value; each cell sets its own width in
		    // the loop.
		    layoutSize = new SizeF(jju[0], lht);
		    // The cell border is subtracted once with the overlap style and twice otherwise.
		    // Padding is always subtracted twice.
		    font = cellStyle.BorderPen.Width;
		    padding = Table.Style.CellPadding;
		    overlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
		    lht = 0;
		    layoutSize.Height = ShrinkSize(layoutSize.Height, font, overlap);

		    if (padding > 0)
		        layoutSize.Height = ShrinkSize(layoutSize.Height, padding, false);

            results = new PdfStringLayoutResult[length];
            cols = Table.Columns;

            for (int cindex = 0; cindex < length; cindex++)
            {
                PdfStringLayoutResult result = null;

                // Columns covered by a span get an empty result of zero size.
                if (jka != null && jka[cindex] < 0)
                {
                    result = new PdfStringLayoutResult();
                    result.ckd = SizeF.Empty;
                }
                else
                {
					string remainingData = strings[cindex];
					layoutSize.Width = this.GetColumnWidth(cindex);
					layoutSize.Width = ShrinkSize(layoutSize.Width, font, overlap);

					if (padding > 0)
						layoutSize.Width = ShrinkSize(layoutSize.Width, padding, false);

					if (remainingData == null)
						remainingData = String.Empty;

					PdfStringLayouter layouter = new PdfStringLayouter();
					PdfStringFormat format = cols[cindex].StringFormat;

					if (format == null)
						format = cellStyle.StringFormat;

					result = layouter.Layout(remainingData, cellStyle.Font, format, layoutSize);

					// A row must split when it has leftover text and either cross-page rows are
					// disallowed or the format break type is FitElement.
					bool split = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
					string remainder = result.Remainder;

					if (Table.AllowCrossPages)
						split &= !string.IsNullOrEmpty(remainder);
					else
						split = !string.IsNullOrEmpty(remainder);

					// Move the whole row to the next page if it doesn't fit.
					if (split && jkb != index)
					{
						ResetResults(results, length, strings);
						jkb = index;
						lht = 0;
						break;
					}

					// With no height left on a page, the cell keeps its whole text as a remainder
					// and has zero size.
					if (layoutSize.Height <= 0 && jjv != null)
					{
						result = new PdfStringLayoutResult();
						result.ckb = remainingData;
						result.ckd = SizeF.Empty;
					}
					else
					{
						SizeF ahs = result.ActualSize;
						lht = Math.Max(ahs.Height, lht);
					}
				}

                results[cindex] = result;
			}

            // Border and padding are added back by shrinking by negative amounts. For example, a
            // 12-point text with padding 2 and a non-overlapping 1-point border becomes 12+4+2 =
            // 18, after the cap to the bounds height.
            if (lht > 0)
            {
                if (jjv != null)
                    lht = Math.Min(bounds.Height, lht);

                if (padding > 0)
                    lht = ShrinkSize(lht, -padding, false);

                lht = ShrinkSize(lht, -font, overlap);
            }

        	return lht;
        }

        /// <summary>
        /// Each result gets the cell's full string in ckb and an empty size, so nothing is drawn
        /// and the text is kept for the next attempt.
        /// </summary>
        private void ResetResults(PdfStringLayoutResult[] results, int count, string[] strings)
        {
            for (int cindex = 0; cindex < count; cindex++)
            {
                PdfStringLayoutResult result = new PdfStringLayoutResult();
                result.ckb = strings[cindex];
                result.ckd = SizeF.Empty;
                results[cindex] = result;
            }
        }

        /// <summary>
        /// Gets the width of the column including the spanned columns.
        /// </summary>
        /// <param name="cindex">The column index.</param>
        /// <returns>The column width.</returns>
        private float GetColumnWidth(int cindex)
        {
            // When the span map matches the column count, the widths of spanned columns and the
            // spacing between them are added. Widths 100 and 80 with span 2 and spacing 5 give
            // 185.
            float width = jju[cindex];

            if (jka != null && jka.Length == jju.Length)
            {
                int span = jka[cindex];
                if (span > 1)
                {
                    int length = jka.Length;
                    int lastIndex = span + cindex;
                    float cellSpacing = Table.Style.CellSpacing;

                    for (int spanIndex = cindex + 1; spanIndex < lastIndex && spanIndex < length; spanIndex++)
                    {
                        width += jju[spanIndex] + cellSpacing;
                        // Covered columns are marked -1 here as well, so LayoutRow and DrawCell
                        // skip them.
                        jka[spanIndex] = -1;
                    }
                }
            }

            return width;
        }

        /// <summary>
        /// Overlap subtracts the value once, otherwise twice, and the result is clamped at zero. A
        /// negative value makes the size grow, which MeasureRowHeight uses to add border and
        /// padding back.
        /// </summary>
        private static float ShrinkSize(float size, float value, bool overlap)
        {
            if (overlap)
                size -= value;
            else
                size -= value * 2;

            if (size < 0)
                size = 0;

            return size;
        }

		private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF rect, int startRow, int cindex, PdfCellStyle cstyle, bool om)
		{
            PdfCanvas canvas = jjv != null ? jjv.Canvas : jjx;
            
            bool borderOverlap = Table.Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
            float padding = Table.Style.CellPadding;
            PdfPen border = cstyle.BorderPen;
            PdfBrush background = cstyle.BackgroundBrush;

            // Spanned cells are drawn by the cell which spans them.
            if (jka != null && jka[cindex] == -1)
                return new PdfStringLayoutResult();

            // Without the overlap style, the border is drawn half a pen width inside the cell
            // rectangle.
            if (!borderOverlap)
                rect = ShrinkBounds(rect, border, PdfBorderOverlapStyle.Overlap);

            if (background != null)
            {
                float alpha = GetBrushAlpha(background);
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(null, background, rect);
                canvas.Restore();
            }

            if (border != null)
            {
                PdfRGBColor color = border.Color;
                float alpha = (float)color.A / 255;
                canvas.Save();
                canvas.SetTransparency(alpha);
                canvas.DrawRectangle(border, null, rect);
                canvas.Restore();
            }

            // Inflate rect with border.
            rect = ShrinkBounds(rect, border, PdfBorderOverlapStyle.Overlap);

            if (padding > 0)
            {
                // Inflate rectangle with cell padding.
                rect.X += padding;
                rect.Y += padding;
                rect.Width -= padding * 2;
                rect.Height -= padding * 2;
            }

			// An empty result draws no text, but the background and border above have already been
			// drawn.
			if (result.Empty)
				return result;

            PdfColumn col = Table.Columns[cindex];
			PdfStringFormat format;

			// Ignoring the column format means the cell style's format is used. A missing column
			// format also falls back to it.
			if (om == true)
				format = cstyle.StringFormat;
			else
				format = col.StringFormat;

			if (format == null)
				format = cstyle.StringFormat;

			RectangleF bounds = rect;
			// A zero or negative width or height of the text rectangle is replaced with the
			// matching side of the rectangle that canvas.cdo returns for the measured size and
			// format.
			RectangleF real = canvas.cdo(result.ActualSize, bounds.X, bounds.Y, format);

			if (bounds.Width <= 0)
			{
				bounds.X = real.X;
				bounds.Width = real.Width;
			}

			if (bounds.Height <= 0)
			{
				bounds.Y = real.Y;
				bounds.Height = real.Height;
			}

            canvas.cdo(result, cstyle.Font, cstyle.TextPen, cstyle.TextBrush, bounds, format);

            return result;
		}

		/// <summary>
		/// Gets the cell style for the specified row index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="tot"></param>
		/// <param name="tstart"></param>
		/// <returns></returns>
		private PdfCellStyle GetCellStyle(int index, bool tot, out Boolean tstart)
		{
			PdfCellStyle style;
		    PdfTableStyle tableStyle;

		    tableStyle = Table.Style;
            tstart = false;

            // With tot set the header style is chosen and tstart reports it. For a non-header row,
            // index 3 picks the alternate style and index 2 the default style.
            if (tot)
            {
                style = tableStyle.HeaderStyle;
                tstart = true;
            }
            else if ((index & 1) > 0)
            {
                style = tableStyle.AlternateStyle;
            }
            else
				style = tableStyle.DefaultStyle;

			// A missing style falls back to the default style, and tstart is cleared so the column
			// format is not ignored.
			if (style == null)
			{
				style = tableStyle.DefaultStyle;
				tstart = false;
			}
			
			return style;
		}

        /// <summary>
        /// Calculates the width of the table columns.
        /// </summary>
        /// <returns></returns>
		private float[] GetColumnWidths(RectangleF jv)
		{
            int span;
            float bds;
            PdfTableStyle style;
            PdfPen border;

		    // The available width is the bounds width minus a spacing on both sides of every
		    // column and minus the table border, which is doubled for the inside style. For
		    // example, 500 wide with 4 columns, spacing 2 and a 1-point inside border gives
		    // 500-10-2 = 488, which Columns.awbb spreads over the column range.
		    span = jkd - jkc + 1;
		    style = Table.Style;
		    border = style.BorderPen;
            
            if (border != null)
                bds = border.Width;
            else
                bds = 0;

            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
                bds *= 2;

			float cSize = jv.Width - style.CellSpacing * (span + 1) - bds;

			float[] widths = Table.Columns.awbb(cSize, jkc, jkd);
			return widths;
		}

        /// <summary>
        /// The cindex parameter carries the row index from LayoutOnPage. A carried remainder takes
        /// precedence; otherwise Table.avzy supplies the row, which is cut to the column range.
        /// </summary>
        private String[] GetRowData(int cindex, PdfLayoutParams param)
        {
		    string[] strings = jjs;
		    if (jjs == null)
		    {
		        strings = Table.avzy(ref cindex);
		        strings = TrimRow(strings);
		    }

			return strings;
        }

        /// <summary>
        /// Get brush outline alpha.
        /// </summary>
        /// <param name="brush"></param>
        /// <returns>Normalized outline alpha: 0 .. 1.</returns>
		private float GetBrushAlpha(PdfBrush brush)
		{
			// A solid brush uses its color's alpha. A linear gradient uses its first color, or the
			// first interpolation color when both linear colors are empty or fully transparent.
			// Any other brush gives 1.
			PdfSolidBrush solidBrush = brush as PdfSolidBrush;
			PdfLinearGradientBrush distBrush = brush as PdfLinearGradientBrush;

			float res = 1;

		    if (solidBrush != null)
            {
                PdfRGBColor color = solidBrush.Color;
                res = (float)color.A / 255;
            }
            else if (distBrush != null)
            {
                PdfRGBColor start = new PdfRGBColor(0, 0, 0);
                PdfRGBColor end = new PdfRGBColor(0, 0, 0);
                PdfRGBColor[] colors = distBrush.LinearColors;
                PdfColorBlend blend = null;

                if (colors != null)
                {
                    start = colors[0];
                    end = colors[1];
                }

                if ((start.IsEmpty && end.IsEmpty) || (start.A == 0 && end.A == 0))
                {
                    blend = distBrush.InterpolationColors;
                    start = blend.Colors[0];
                }

                res = (float)start.A / 255;
            }

			return res;
		}


        /// <summary>
        /// The handler's bounds and start row are copied back even when it does not cancel, so it
        /// can move the page's layout.
        /// </summary>
        private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
		{
            bool flag = false;

            if (this.jjo.RaiseBeginPageLayout)
            {
                LightTableBeginPageLayoutEventArgs args =
                    new LightTableBeginPageLayoutEventArgs(
                        bounds, page, startRow);

                this.jjo.bsf(args);

                flag = args.Cancel;
                bounds = args.Bounds;
                startRow = args.StartRowIndex;
	        }

            return flag;
		}

		/// <summary>
		/// jkk is the next row to lay out. With no carried remainder, the last row on the page is
		/// jkk-1; for example, rows 0 to 9 finished completely give 9. With a remainder, jkk is the
		/// row that was split.
		/// </summary>
		private LightTableEndPageLayoutEventArgs RaiseEndPageLayout(LayoutState gstart)
		{
            LightTableEndPageLayoutEventArgs args = null;

            if (jjo.RaiseEndPageLayout)
            {
                PdfTableLayoutResult result = CreateResult(gstart);
                int cindex = gstart.jkk;

                if (jjs == null)
                    cindex--;

                args = new LightTableEndPageLayoutEventArgs(
                            result,
                            gstart.jkj,
                            cindex);

                jjo.bsf(args);
            }

		    return args;
		}

		/// <summary>
		/// Without subscribers this returns null, and LayoutRow then keeps its own style, no spans
		/// and no minimal height.
		/// </summary>
		private BeginRowLayoutEventArgs RaiseBeginRowLayout(int startRow, PdfCellStyle cellStyle)
		{
		    BeginRowLayoutEventArgs args;

            if (Table.RaiseBeginRowLayout)
            {
                args = new BeginRowLayoutEventArgs(startRow, cellStyle);
                Table.avzy(args);
            }
            else
                args = null;

		    return args;
		}

		/// <summary>
		/// The handler's cancel flag is returned, and LayoutRow stores it in its row break output.
		/// </summary>
		private bool RaiseEndRowLayout(int startRow, bool rowBreak, RectangleF bounds)
		{
        	bool nextPage;
        	EndRowLayoutEventArgs rowLayoutEvent;
        	
            if (Table.RaiseEndRowLayout)
            {
                rowLayoutEvent = new EndRowLayoutEventArgs(startRow, rowBreak, bounds);
                Table.avzy(rowLayoutEvent);
                nextPage = rowLayoutEvent.Cancel;
            }
            else
                nextPage = false;
		    return nextPage;
		}

		/// <summary>
		/// The returned arguments carry the handler's skip flag. When no handler is subscribed,
		/// null is returned and the cell is drawn.
		/// </summary>
		private BeginCellLayoutEventArgs RaiseBeginCellLayout(PdfCanvas canvas, int startRow, int cindex, RectangleF bounds, string cstring)
		{
            if (Table.RaiseBeginCellLayout)
            {
                BeginCellLayoutEventArgs args = new BeginCellLayoutEventArgs(canvas, startRow, cindex, bounds, cstring);
                Table.avzy(args);
                    
                return args;
            }
			return null;
		}

		/// <summary>
		/// This is raised after each cell that a span does not cover, with the cell's original text
		/// and bounds.
		/// </summary>
		private void RaiseEndCellLayout(PdfCanvas canvas, int startRow, int cindex, RectangleF bounds, string cstring)
		{
            if (Table.RaiseEndCellLayout)
            {
                EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(canvas, startRow, cindex, bounds, cstring);
                Table.avzy(args);
            }
        }
		#endregion
	}
}
