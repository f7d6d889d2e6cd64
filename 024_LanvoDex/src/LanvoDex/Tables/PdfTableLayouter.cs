/*
 * Lays out a table's rows onto one or more PDF pages, or onto a bare canvas, and carries text that
 * did not fit over to the next page. DoLayout checks the column range, computes column widths
 * once, then loops page by page, calling LayoutOnPage. LayoutOnPage fetches rows (header rows
 * first when configured), and DrawRow measures each one through MeasureRow and draws it cell by
 * cell through DrawCell. Instance fields hold the state these calls share: the current page and
 * its client size, the working bounds, the cell spacing, the column widths, the span map and the
 * leftover row text in kjj. Table event hooks can cancel, skip or reshape pages, rows and cells.
 */
using System;
using System.Drawing;

namespace LanvoDex.Tables
{
	internal partial class PdfTableLayouter : LanvoDex.Tables.GridLayouterBase
	{

		internal PdfTableLayouter(PdfTable table)
			: base(table)
		{
		}

		
		/// <summary>
		/// The "as" cast yields null when kjf() returns something that is not a PdfTable.
		/// </summary>
		public LanvoDex.Tables.PdfTable Table()
		{
			return this.kjf() as LanvoDex.Tables.PdfTable;
		}

		
		public void LayoutAt(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
		{
			// An empty size leaves the width and height at zero, and DoLayout then derives the
			// width from the available client width.
			this.LayoutInBounds(canvas, new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty));
		}

		
		public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
		{
			if (canvas == null)
			{
				throw new System.ArgumentNullException(nameof(canvas));
			}
			LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
			layoutParams.Bounds = bounds;
			// kjo must be set before layout starts, because the drawing code falls back to kjo
			// whenever no page is current.
			this.kjo = canvas;
			this.kjh(layoutParams);
		}

		
		protected override LanvoDex.Graphics.PdfLayoutResult DoLayout(LanvoDex.Graphics.PdfLayoutParams param)
		{
			if (param == null)
			{
				throw new System.ArgumentNullException(nameof(param));
			}
			LanvoDex.Tables.PdfTableLayoutFormat format = this.GetFormat(param.Format);
			if (format != null)
			{
				this.kjt = format.StartColumnIndex;
				this.kju = format.EndColumnIndex;
			}
			// An end index of zero is read as "through the last column", so 5 columns give kju =
			// 4.
			if (this.kju == 0)
			{
				this.kju = this.Table().Columns.Count - 1;
			}
			if (this.kju < this.kjt)
			{
				throw new LanvoDex.Tables.PdfTableException();
			}
			int columnCount = this.Table().Columns.Count;
			if (this.kjt < 0 || this.kjt >= columnCount || this.kju >= columnCount || this.kju - this.kjt > columnCount)
			{
				throw new LanvoDex.Tables.PdfTableException();
			}
			// -2 matches no row index, not even the -1 used for a column header, so no row counts
			// as already moved to a later page.
			this.kjs = -2;
			this.kjj = null;
			this.kjk = null;
			this.kjm = param.Page;
			this.kjn = ((this.kjm != null) ? this.kjm.GetClientSize() : this.kjo.ClientSize);
			this.kjp = param.Bounds;
			LanvoDex.Tables.PdfTableLayoutResult result = null;
			CellLayoutState state = null;
			if (format != null && param.Format.UsePaginateBounds)
			{
				this.kjp = this.kji(param);
			}
			// A zero width means "to the right edge": a client width of 500 and X = 40 give a
			// width of 460. An X past the client width throws.
			if (this.kjp.Width <= 0f)
			{
				float width = this.kjn.Width - this.kjp.X;
				if (width < 0f)
				{
					throw new LanvoDex.Tables.PdfTableException();
				}
				this.kjp.Width = width;
			}
			param.Bounds = this.kjp;
			LanvoDex.Tables.PdfTableStyle style = this.Table().Style;
			this.kjq = style.CellSpacing;
			int startRow;
			// When header rows come from the table's own rows, data starts after them, so a
			// HeaderRowCount of 2 starts data at row 2.
			if (style.HeaderSource == LanvoDex.Tables.PdfHeaderSource.Rows)
			{
				startRow = style.HeaderRowCount;
			}
			else
			{
				startRow = 0;
			}
			// The widths are computed once from the first page's bounds and reused on every later
			// page.
			this.kjl = this.GetCellWidths(param.Bounds);
			bool firstPage = true;
			while (true)
			{
				// Handlers may change the bounds and the starting row before each page is laid
				// out.
				bool cancel = this.RaiseBeginPageLayout(this.kjm, ref this.kjp, ref startRow);
				LanvoDex.Tables.LightTableEndPageLayoutEventArgs endArgs = null;
				if (!cancel)
				{
					state = this.LayoutOnPage(startRow, param, firstPage);
					endArgs = this.RaiseEndPageLayout(state);
					if (endArgs != null)
					{
						cancel = endArgs.Cancel;
					}
					else
					{
						cancel = false;
					}
				}
				// The loop ends when a handler cancels or the page state is marked finished (rows
				// exhausted or one-page layout).
				if (cancel || state.kjz)
				{
					result = this.GetLayoutResult(state);
					break;
				}
				this.kjm = this.kjh(this.kjm);
				this.kjn = ((this.kjm != null) ? this.kjm.GetClientSize() : this.kjo.ClientSize);
				firstPage = false;
				// Layout resumes at the row where the last page stopped, and kjj still holds any
				// unprinted text of that row.
				startRow = state.kkb;
				this.kjp = this.kji(param);
				// Paginated bounds with no height start at the top of the new page.
				if (this.kjp.Height == 0f)
				{
					this.kjp.Y = 0f;
				}
			}
			return result;
		}

		private LanvoDex.Tables.PdfTableLayoutFormat GetFormat(LanvoDex.Graphics.PdfTextLayout layout)
		{
			// A layout that is not already a table format is wrapped. A null layout stays null,
			// and DoLayout then skips the column range and the paginate bounds.
			LanvoDex.Tables.PdfTableLayoutFormat format = layout as LanvoDex.Tables.PdfTableLayoutFormat;
			if (layout != null && format == null)
			{
				format = new LanvoDex.Tables.PdfTableLayoutFormat(layout);
			}
			return format;
		}

		private LanvoDex.Tables.PdfTableLayoutResult GetLayoutResult(CellLayoutState state)
		{
			LanvoDex.PdfPageBase page = ((state != null) ? state.kjx : this.kjm);
			System.Drawing.RectangleF bounds = ((state != null) ? state.kjy : System.Drawing.RectangleF.Empty);
			// Reports the page, the area used on it, the next row to lay out (kkb) and the last
			// string layout results kept in kjk.
			LanvoDex.Tables.PdfTableLayoutResult result = new LanvoDex.Tables.PdfTableLayoutResult(page, bounds, state.kkb, this.kjk);
			return result;
		}

		/// <summary>
		/// Draws rows onto the current page until the rows run out, a row needs the next page, or
		/// no progress is possible. It returns the page, the start row, the next row and the height
		/// used.
		/// </summary>
		private CellLayoutState LayoutOnPage(int startRow, LanvoDex.Graphics.PdfLayoutParams param, bool firstPage)
		{
			int rowIndex = startRow;
			System.Drawing.RectangleF bounds = this.kjp;
			// On a page, a zero height means "to the bottom": client height 800 and Y = 100 give
			// 700.
			if (bounds.Height == 0f && this.kjm != null)
			{
				bounds.Height = this.kjn.Height - bounds.Y;
			}
			// The untouched bounds are kept so the used area and the outer border can be measured
			// from the original top.
			System.Drawing.RectangleF originalBounds = bounds;
			LanvoDex.Tables.PdfTableStyle style = this.Table().Style;
			LanvoDex.Graphics.PdfPen borderPen = style.BorderPen;
			if (borderPen != null)
			{
				bounds = ApplyBorder(bounds, borderPen, style.BorderOverlapStyle);
			}
			// One spacing is reserved at the right and bottom, since each row adds its own spacing
			// above itself.
			bounds.Height -= this.kjq;
			bounds.Width -= this.kjq;
			float rowHeight = 0f;
			CellLayoutState state = new CellLayoutState();
			bool noProgress = false;
			bool isHeader;
			if (!style.ShowHeader)
			{
				isHeader = false;
			}
			else if (firstPage)
			{
				isHeader = true;
			}
			else
			{
				isHeader = style.RepeatHeader;
			}
			bool headerFromColumns = style.HeaderSource != LanvoDex.Tables.PdfHeaderSource.Rows;
			int headerRowCount = style.HeaderRowCount;
			// Header rows taken from the table rows are rows 0 to HeaderRowCount - 1, so drawing
			// them restarts at row 0. A count of zero means there is no header.
			if (isHeader && !headerFromColumns)
			{
				if (headerRowCount > 0)
				{
					rowIndex = 0;
				}
				else
				{
					isHeader = false;
				}
			}
			// The header must not consume a split data row's leftover text, so kjj is cleared for
			// the header and restored from savedRow afterwards.
			string[] savedRow = this.kjj;
			if (isHeader)
			{
				this.kjj = null;
			}
			LanvoDex.Graphics.PdfCanvas canvas = (this.kjm != null) ? this.kjm.Canvas : this.kjo;
			bool finished;
			while (true)
			{
				string[] row = null;
				if (isHeader && headerFromColumns)
				{
					// A column-sourced header uses row index -1. When asw() yields no row, the
					// loop switches straight to the data rows.
					rowIndex = -1;
					row = this.Table().asw();
					if (row == null)
					{
						isHeader = false;
						rowIndex = startRow;
						this.kjj = savedRow;
						continue;
					}
					row = this.CropRow(row);
				}
				else
				{
					row = this.GetRow(rowIndex, param);
				}
				// A null row means the table has no more rows, so the page state is marked
				// finished.
				finished = row == null;
				if (row == null)
				{
					state.kjz = true;
				}
				else
				{
					bounds.Y += this.kjq;
					bounds.Height -= this.kjq;
					bool pageBreak = this.DrawRow(param, ref rowIndex, row, bounds, out rowHeight, isHeader, out finished);
					bounds.Y += rowHeight;
					bounds.Height -= rowHeight;
					finished |= pageBreak;
					// A row of zero height at the page's first row, or in the header, means
					// nothing can fit. This later makes the method throw instead of looping over
					// empty pages.
					noProgress |= rowHeight <= 0f && (startRow == rowIndex || isHeader);
					finished |= noProgress;
				}
				if (finished)
				{
					break;
				}
				// The header ends after the single column header row, or once rowIndex reaches
				// HeaderRowCount. Data then resumes at startRow with the saved leftover text.
				if (isHeader && (headerFromColumns || rowIndex >= headerRowCount))
				{
					isHeader = false;
					rowIndex = startRow;
					this.kjj = savedRow;
				}
			}
			// Trailing spacing is added only after a row that actually took space, and the pen
			// width is added so the reported height covers the border.
			if (rowHeight > 0f)
			{
				bounds.Y += this.kjq;
			}
			if (borderPen != null)
			{
				bounds.Y += borderPen.Width;
			}
			state.kjx = this.kjm;
			state.kka = startRow;
			state.kkb = rowIndex;
			state.kjy = originalBounds;
			state.kjy.Height = bounds.Y - originalBounds.Y;
			System.Drawing.RectangleF borderBounds = state.kjy;
			if (borderPen != null)
			{
				// With Overlap, half the pen width is trimmed from the bottom before the inset, so
				// the outer border hugs the last row.
				if (style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap)
				{
					borderBounds.Height -= borderPen.Width / 2f;
				}
				borderBounds = ApplyBorder(borderBounds, borderPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
			}
			// The outer border is drawn only when its bottom lies within the client height.
			if (borderPen != null && borderBounds.Bottom < this.kjn.Height)
			{
				LanvoDex.Graphics.PdfRGBColor color = borderPen.Color;
				// The pen colour's alpha becomes the transparency, so A = 128 gives about 0.502.
				// Save/Restore keeps that transparency from reaching later drawing.
				float alpha = color.A / 255f;
				canvas.Save();
				canvas.SetTransparency(alpha);
				canvas.DrawRectangle(borderPen, borderBounds);
				canvas.Restore();
			}
			bool onePage;
			if (param.Format == null)
			{
				onePage = true;
			}
			else
			{
				onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
			}
			// With no format, or a OnePage format, the state is forced finished so DoLayout stops
			// after this page.
			state.kjz |= onePage;
			// Throws when no progress was possible, or when a header row itself was left with
			// unprinted text.
			if (noProgress || (this.kjj != null && isHeader))
			{
				throw new LanvoDex.Tables.PdfTableException();
			}
			return state;
		}

		private string[] CropRow(string[] row)
		{
			// Keeps only columns kjt through kju: kjt = 1 and kju = 3 copy 3 values starting at
			// index 1. When both are zero the row is returned unchanged.
			string[] result = row;
			if (row != null && ((this.kjt != 0 || this.kju != 0)))
			{
				int length = (this.kju - this.kjt) + 1;
				result = new string[length];
				Array.Copy(row, this.kjt, result, 0, length);
			}
			return result;
		}

		/// <summary>
		/// Overlap insets by half the pen width on each side, so a 2-point pen moves the origin by
		/// 1 and shrinks each size by 2. Inside insets by the full width, moving by 2 and shrinking
		/// by 4. A null pen leaves the bounds unchanged.
		/// </summary>
		private static System.Drawing.RectangleF ApplyBorder(System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.PdfBorderOverlapStyle overlapStyle)
		{
			if (pen != null)
			{
				float width = pen.Width;
				switch (overlapStyle)
				{
					case LanvoDex.PdfBorderOverlapStyle.Overlap:
						{
							float half = width / 2f;
							bounds.X += half;
							bounds.Y += half;
							bounds.Width -= width;
							bounds.Height -= width;
						}
						break;
					case LanvoDex.PdfBorderOverlapStyle.Inside:
						{
							float doubled = width * 2f;
							bounds.X += width;
							bounds.Y += width;
							bounds.Width -= doubled;
							bounds.Height -= doubled;
						}
						break;
					default:
						throw new System.ArgumentException(nameof(overlapStyle));
				}
			}
			return bounds;
		}

		/// <summary>
		/// Returns true when the row did not finish on this page, either because text is left over
		/// or because no room remains. rowIndex advances only when the whole row was printed, and
		/// stop reports a handler cancel.
		/// </summary>
		private bool DrawRow(LanvoDex.Graphics.PdfLayoutParams param, ref int rowIndex, string[] row, System.Drawing.RectangleF bounds, out float rowHeight, bool isHeader, out bool stop)
		{
			int cellCount = this.kjl.Length;
			LanvoDex.Graphics.PdfStringLayoutResult[] results = null;
			bool headerStyle;
			LanvoDex.Tables.PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out headerStyle);
			LanvoDex.Tables.BeginRowLayoutEventArgs rowArgs = this.RaiseBeginRowLayout(rowIndex, cellStyle);
			bool skipRow = false;
			this.kjr = null;
			rowHeight = 0f;
			// The begin-row handler may cancel, skip the row, supply a column span map, replace
			// the cell style or set a minimum height.
			if (rowArgs != null)
			{
				stop = rowArgs.Cancel;
				skipRow = rowArgs.Skip;
				this.kjr = rowArgs.ColumnSpanMap;
				cellStyle = rowArgs.CellStyle;
				this.NormalizeSpanMap();
				rowHeight = Math.Max(rowArgs.MinimalHeight, rowHeight);
			}
			else
			{
				stop = false;
			}
			if (!stop)
			{
				// The handler's minimum height applies only when the content measured above zero.
				// A zero measure means the row moved to a later page.
				float measuredHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
				if (measuredHeight > 0f)
				{
					rowHeight = Math.Max(measuredHeight, rowHeight);
				}
				else
				{
					rowHeight = measuredHeight;
				}
				this.kjk = results;
			}
			// With nothing drawable, the row counts as unfinished if any cell kept text, if no
			// results exist, or if no space is left below Y.
			if (rowHeight <= 0f || stop)
			{
				bool result = this.HasRemainder(results);
				result |= this.kjn.Height - bounds.Y <= 0f;
				return result;
			}
			bounds.Height = rowHeight;
			float bottom = bounds.Y + bounds.Height;
			// A row that would cross the page bottom is not drawn here. Returning true sends it to
			// the next page.
			if (bottom > this.kjn.Height && this.kjm != null)
			{
				return true;
			}
			bool hasRemainder = false;
			System.Drawing.RectangleF cellBounds = bounds;
			LanvoDex.Graphics.PdfCanvas canvas;
			if (this.kjm != null)
			{
				canvas = this.kjm.Canvas;
			}
			else
			{
				canvas = this.kjo;
			}
			int skippedCells = 0;
			if (skipRow)
			{
				rowHeight = 0f;
			}
			else
			{
				for (int i = 0; i < cellCount; i++)
				{
					// For a spanning cell, GetCellWidth adds the widths of the covered columns
					// plus spacing.
					cellBounds.Width = this.GetCellWidth(i);
					// A negative map entry marks a column covered by an earlier spanning cell. It
					// gets no spacing, no events and no X advance.
					bool spanned = this.kjr != null && this.kjr[i] < 0;
					string text = row[i];
					bool skipCell = false;
					if (!spanned)
					{
						cellBounds.X += this.kjq;
						LanvoDex.Tables.BeginCellLayoutEventArgs cellArgs = this.RaiseBeginCellLayout(canvas, rowIndex, i, cellBounds, text);
						if (cellArgs != null)
						{
							skipCell = cellArgs.Skip;
						}
						if (skipCell)
						{
							skippedCells++;
						}
					}
					LanvoDex.Graphics.PdfStringLayoutResult result = results[i];
					if (!skipCell)
					{
						bool ignoreColumnFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
						if (isHeader && headerStyle)
						{
							ignoreColumnFormat = true;
						}
						result = this.DrawCell(result, cellBounds, rowIndex, i, cellStyle, ignoreColumnFormat);
					}
					if (!spanned)
					{
						this.RaiseEndCellLayout(canvas, rowIndex, i, cellBounds, text);
					}
					string remainder = result.Remainder;
					if (remainder != null && remainder != string.Empty)
					{
						hasRemainder = true;
					}
					// Each cell's text is replaced by its remainder, so this same array, kept in
					// kjj, carries only unprinted text to the next page.
					row[i] = remainder;
					if (!spanned)
					{
						cellBounds.X += cellBounds.Width;
					}
				}
			}
			// When every cell was skipped, the row takes no vertical space.
			if (skippedCells == cellCount)
			{
				rowHeight = 0f;
			}
			if (hasRemainder)
			{
				this.kjj = row;
			}
			else
			{
				this.kjj = null;
				rowIndex = rowIndex + 1;
			}
			// The end-row handler's cancel becomes stop, and LayoutOnPage reads it as finished.
			stop = this.RaiseEndRowLayout(rowIndex, !hasRemainder, bounds);
			return hasRemainder;
		}

		/// <summary>
		/// A span n &gt; 1 at index i marks the next n - 1 entries as -1, so [2,1,1] becomes
		/// [2,-1,1]. A negative entry coming from a handler throws.
		/// </summary>
		private void NormalizeSpanMap()
		{
			if (this.kjr == null)
			{
				return;
			}
			int length = this.kjr.Length;
			for (int i = 0; i < length; i++)
			{
				int span = this.kjr[i];
				if (span > 1)
				{
					int end = span + i;
					for (i++; i < end && i < length; i++)
					{
						this.kjr[i] = -1;
					}
					// Steps back one index so the outer loop's increment resumes right after the
					// covered cells.
					i--;
				}
				else if (span < 0)
				{
					throw new LanvoDex.Tables.PdfTableException();
				}
			}
		}

		private bool HasRemainder(LanvoDex.Graphics.PdfStringLayoutResult[] results)
		{
			bool flag = false;
			if (results != null)
			{
				for (int i = 0; i < results.Length; i++)
				{
					LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = results[i];
					if (pdfStringLayoutResult.Remainder != null && pdfStringLayoutResult.Remainder != string.Empty)
					{
						flag = true;
						break;
					}
				}
			}
			else
			{
				// A null result array counts as text left over.
				flag = true;
			}
			return flag;
		}

		private float MeasureRow(LanvoDex.Graphics.PdfLayoutParams param, int rowIndex, string[] row, System.Drawing.RectangleF bounds, out LanvoDex.Graphics.PdfStringLayoutResult[] results, LanvoDex.Tables.PdfCellStyle cellStyle)
		{
			int cellCount = row.Length;
			float height = 0f;
			if (this.kjm != null)
			{
				// On a page, the available height is the smaller of the space down to the client
				// bottom and the bounds height.
				height = Math.Min(this.kjn.Height - bounds.Y, bounds.Height);
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(this.kjl[0], height);
			float borderWidth = (cellStyle.BorderPen != null) ? cellStyle.BorderPen.Width : 0f;
			float padding = this.Table().Style.CellPadding;
			bool overlap = this.Table().Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
			height = 0f;
			// The border and padding are removed from the height the text may use. A 1-point pen
			// with Overlap removes 1, and a padding of 2 removes 4.
			size.Height = Shrink(size.Height, borderWidth, overlap);
			if (padding > 0f)
			{
				size.Height = Shrink(size.Height, padding, false);
			}
			results = new LanvoDex.Graphics.PdfStringLayoutResult[cellCount];
			LanvoDex.Tables.PdfColumnCollection columns = this.Table().Columns;
			for (int i = 0; i < cellCount; i++)
			{
				LanvoDex.Graphics.PdfStringLayoutResult result = null;
				// Covered cells get an empty-sized result and add nothing to the height.
				if (this.kjr != null && this.kjr[i] < 0)
				{
					result = new LanvoDex.Graphics.PdfStringLayoutResult();
					result.axee = System.Drawing.SizeF.Empty;
				}
				else
				{
					string text = row[i];
					size.Width = this.GetCellWidth(i);
					size.Width = Shrink(size.Width, borderWidth, overlap);
					if (padding > 0f)
					{
						size.Width = Shrink(size.Width, padding, false);
					}
					if (text == null)
					{
						text = string.Empty;
					}
					LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
					LanvoDex.Graphics.PdfStringFormat format = columns[i].StringFormat;
					if (format == null)
					{
						format = cellStyle.StringFormat;
					}
					result = layouter.Layout(text, cellStyle.Font, format, size);
					bool moveRow;
					if (param.Format == null)
					{
						moveRow = false;
					}
					else
					{
						// When the table does not allow crossing pages, any leftover text moves
						// the row. Otherwise only a FitElement break does.
						moveRow = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
					}
					string remainder = result.Remainder;
					if (!this.Table().AllowCrossPages)
					{
						moveRow = !string.IsNullOrEmpty(remainder);
					}
					else
					{
						moveRow &= !string.IsNullOrEmpty(remainder);
					}
					// kjs lets a row be moved at most once. The first time, every cell is filled
					// with its full text and height 0 is returned, so the row retries on the next
					// page. A second attempt is split instead.
					if (moveRow && this.kjs != rowIndex)
					{
						this.FillEmptyResults(results, cellCount, row);
						this.kjs = rowIndex;
						height = 0f;
						break;
					}
					// When no height is left on the page, the cell keeps its whole text with an
					// empty size.
					if (size.Height <= 0f && this.kjm != null)
					{
						result = new LanvoDex.Graphics.PdfStringLayoutResult();
						result.axed = text;
						result.axee = System.Drawing.SizeF.Empty;
					}
					else
					{
						System.Drawing.SizeF actualSize = result.ActualSize;
						height = Math.Max(actualSize.Height, height);
					}
				}
				results[i] = result;
			}
			if (height > 0f)
			{
				if (this.kjm != null)
				{
					height = Math.Min(bounds.Height, height);
				}
				if (padding > 0f)
				{
					// Negative amounts add the padding and border back: text height 12, padding 2
					// and an Overlap pen of 1 give 12 + 4 + 1 = 17.
					height = Shrink(height, -padding, false);
				}
				height = Shrink(height, -borderWidth, overlap);
			}
			return height;
		}

		/// <summary>
		/// Gives every cell an empty-sized result that still holds its full text, so the whole row
		/// can be laid out again later.
		/// </summary>
		private void FillEmptyResults(LanvoDex.Graphics.PdfStringLayoutResult[] results, int count, string[] row)
		{
			for (int i = 0; i < count; i++)
			{
				LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = new LanvoDex.Graphics.PdfStringLayoutResult();
				pdfStringLayoutResult.axed = row[i];
				pdfStringLayoutResult.axee = System.Drawing.SizeF.Empty;
				results[i] = pdfStringLayoutResult;
			}
		}

		/// <summary>
		/// Widens a spanning cell: widths [100,80,60], spacing 2 and span 2 at index 0 give 100 +
		/// 80 + 2 = 182. The covered entries are also marked -1. The map is ignored when its length
		/// differs from the widths array.
		/// </summary>
		private float GetCellWidth(int index)
		{
			float width = this.kjl[index];
			if (this.kjr == null || this.kjr.Length != this.kjl.Length)
			{
				return width;
			}
			int span = this.kjr[index];
			if (span <= 1)
			{
				return width;
			}
			int count = this.kjr.Length;
			int end = span + index;
			float cellSpacing = this.Table().Style.CellSpacing;
			for (int i = index + 1; i < end && i < count; i++)
			{
				width += this.kjl[i] + cellSpacing;
				this.kjr[i] = -1;
			}
			return width;
		}

		/// <summary>
		/// With once false the amount is taken from both sides (twice), and the result never drops
		/// below zero. A negative amount enlarges the value.
		/// </summary>
		private static float Shrink(float value, float amount, bool once)
		{
			if (!once)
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

		private LanvoDex.Graphics.PdfStringLayoutResult DrawCell(LanvoDex.Graphics.PdfStringLayoutResult result, System.Drawing.RectangleF bounds, int rowIndex, int columnIndex, LanvoDex.Tables.PdfCellStyle style, bool ignoreColumnFormat)
		{
			LanvoDex.Graphics.PdfCanvas pdfCanvas = ((this.kjm != null) ? this.kjm.Canvas : this.kjo);
			bool overlap = this.Table().Style.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Overlap;
			float padding = this.Table().Style.CellPadding;
			LanvoDex.Graphics.PdfPen pdfPen = style.BorderPen;
			LanvoDex.Graphics.PdfBrush backgroundBrush = style.BackgroundBrush;
			// A covered column draws nothing and returns an empty result.
			if (this.kjr != null && this.kjr[columnIndex] == -1)
			{
				return new LanvoDex.Graphics.PdfStringLayoutResult();
			}
			// Without Overlap, the cell is first inset by half the pen so its background and
			// border stay inside the cell.
			if (!overlap)
			{
				bounds = ApplyBorder(bounds, pdfPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
			}
			if (backgroundBrush != null)
			{
				float brushAlpha = this.GetBrushAlpha(backgroundBrush);
				pdfCanvas.Save();
				pdfCanvas.SetTransparency(brushAlpha);
				pdfCanvas.DrawRectangle(null, backgroundBrush, bounds);
				pdfCanvas.Restore();
			}
			if (pdfPen != null)
			{
				LanvoDex.Graphics.PdfRGBColor color = pdfPen.Color;
				float penAlpha = color.A / 255f;
				pdfCanvas.Save();
				pdfCanvas.SetTransparency(penAlpha);
				pdfCanvas.DrawRectangle(pdfPen, null, bounds);
				pdfCanvas.Restore();
			}
			// The text area is inset again by the border and then by the padding on every side.
			bounds = ApplyBorder(bounds, pdfPen, LanvoDex.PdfBorderOverlapStyle.Overlap);
			if (padding > 0f)
			{
				bounds.X += padding;
				bounds.Y += padding;
				bounds.Width -= padding * 2f;
				bounds.Height -= padding * 2f;
			}
			// An empty result still gets its background and border drawn, but no text.
			if (result.Empty)
			{
				return result;
			}
			LanvoDex.Tables.PdfColumn column = this.Table().Columns[columnIndex];
			LanvoDex.Graphics.PdfStringFormat stringFormat;
			if (ignoreColumnFormat)
			{
				stringFormat = style.StringFormat;
			}
			else
			{
				stringFormat = column.StringFormat;
			}
			if (stringFormat == null)
			{
				stringFormat = style.StringFormat;
			}
			System.Drawing.RectangleF textBounds = bounds;
			System.Drawing.RectangleF alignedBounds = pdfCanvas.awyg(result.ActualSize, textBounds.X, textBounds.Y, stringFormat);
			// A zero width or height is replaced by the rectangle awyg returns for the text's
			// actual size and format.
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
			pdfCanvas.awyg(result, style.Font, style.TextPen, style.TextBrush, textBounds, stringFormat);
			return result;
		}

		/// <summary>
		/// Odd rows use AlternateStyle and even rows DefaultStyle. A missing style falls back to
		/// DefaultStyle and clears headerStyle, so column formats apply again.
		/// </summary>
		private LanvoDex.Tables.PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
		{
			LanvoDex.Tables.PdfTableStyle pdfTableStyle = this.Table().Style;
			LanvoDex.Tables.PdfCellStyle pdfCellStyle;
			headerStyle = false;
			if (isHeader)
			{
				pdfCellStyle = pdfTableStyle.HeaderStyle;
				headerStyle = true;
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
				headerStyle = false;
			}
			return pdfCellStyle;
		}

		private float[] GetCellWidths(System.Drawing.RectangleF bounds)
		{
			int count = this.kju - this.kjt + 1;
			LanvoDex.Tables.PdfTableStyle pdfTableStyle = this.Table().Style;
			LanvoDex.Graphics.PdfPen borderPen = pdfTableStyle.BorderPen;
			float borderWidth;
			if (borderPen != null)
			{
				borderWidth = borderPen.Width;
			}
			else
			{
				borderWidth = 0f;
			}
			if (pdfTableStyle.BorderOverlapStyle == LanvoDex.PdfBorderOverlapStyle.Inside)
			{
				borderWidth *= 2f;
			}
			// Spacing surrounds every column, so 3 columns take 4 spacings: width 500, spacing 2
			// and an Overlap pen of 1 leave 500 - 8 - 1 = 491.
			float available = bounds.Width - pdfTableStyle.CellSpacing * (count + 1) - borderWidth;
			float[] result = this.Table().Columns.auo(available, this.kjt, this.kju);
			return result;
		}

		private string[] GetRow(int rowIndex, LanvoDex.Graphics.PdfLayoutParams param)
		{
			string[] row;
			// A row's leftover text from the previous page takes precedence over fetching a new
			// row.
			if (this.kjj != null)
			{
				row = this.kjj;
			}
			else
			{
				row = this.Table().asv(ref rowIndex);
				row = this.CropRow(row);
			}
			return row;
		}

		private float GetBrushAlpha(LanvoDex.Graphics.PdfBrush brush)
		{
			// A solid brush gives its colour's alpha, and other non-gradient brushes give 1.
			LanvoDex.Graphics.PdfSolidBrush pdfSolidBrush = brush as LanvoDex.Graphics.PdfSolidBrush;
			LanvoDex.Graphics.PdfLinearGradientBrush pdfLinearGradientBrush = brush as LanvoDex.Graphics.PdfLinearGradientBrush;
			float num = 1f;
			if (pdfSolidBrush != null)
			{
				LanvoDex.Graphics.PdfRGBColor color = pdfSolidBrush.Color;
				num = color.A / 255f;
			}
			else if (pdfLinearGradientBrush != null)
			{
				LanvoDex.Graphics.PdfRGBColor pdfRGBColor = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
				LanvoDex.Graphics.PdfRGBColor pdfRGBColor2 = new LanvoDex.Graphics.PdfRGBColor(0, 0, 0);
				LanvoDex.Graphics.PdfRGBColor[] linearColors = pdfLinearGradientBrush.LinearColors;
				if (linearColors != null)
				{
					pdfRGBColor = linearColors[0];
					pdfRGBColor2 = linearColors[1];
				}
				// When both end colours of the gradient are empty or fully transparent, the first
				// interpolation colour supplies the alpha.
				if ((pdfRGBColor.IsEmpty && pdfRGBColor2.IsEmpty) || (pdfRGBColor.A == 0 && pdfRGBColor2.A == 0))
				{
					LanvoDex.Graphics.PdfColorBlend interpolationColors = pdfLinearGradientBrush.InterpolationColors;
					pdfRGBColor = interpolationColors.Colors[0];
				}
				num = pdfRGBColor.A / 255f;
			}
			return num;
		}

		private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow)
		{
			bool cancel = false;
			if (this.kjf().RaiseBeginPageLayout)
			{
				LanvoDex.Tables.LightTableBeginPageLayoutEventArgs args = new LanvoDex.Tables.LightTableBeginPageLayoutEventArgs(bounds, page, startRow);
				this.kjf().atq(args);
				cancel = args.Cancel;
				// The handler's edits to the bounds and the start row are written back through the
				// ref parameters.
				bounds = args.Bounds;
				startRow = args.StartRowIndex;
			}
			return cancel;
		}

		private LanvoDex.Tables.LightTableEndPageLayoutEventArgs RaiseEndPageLayout(CellLayoutState state)
		{
			LanvoDex.Tables.LightTableEndPageLayoutEventArgs args = null;
			if (this.kjf().RaiseEndPageLayout)
			{
				LanvoDex.Tables.PdfTableLayoutResult result = this.GetLayoutResult(state);
				int lastRow = state.kkb;
				// kkb is the next row to lay out, so a page that finished its last row reports kkb
				// - 1. A split row is still in progress, so kkb itself is reported.
				if (this.kjj == null)
				{
					lastRow--;
				}
				args = new LanvoDex.Tables.LightTableEndPageLayoutEventArgs(result, state.kka, lastRow);
				this.kjf().atq(args);
			}
			return args;
		}

		private LanvoDex.Tables.BeginRowLayoutEventArgs RaiseBeginRowLayout(int rowIndex, LanvoDex.Tables.PdfCellStyle cellStyle)
		{
			LanvoDex.Tables.BeginRowLayoutEventArgs result;
			if (this.Table().RaiseBeginRowLayout)
			{
				LanvoDex.Tables.BeginRowLayoutEventArgs args = new LanvoDex.Tables.BeginRowLayoutEventArgs(rowIndex, cellStyle);
				// Handlers see the args object itself, so their changes to cancel, skip, span map,
				// style and minimum height reach DrawRow.
				this.Table().asv(args);
				result = args;
			}
			else
			{
				result = null;
			}
			return result;
		}

		private bool RaiseEndRowLayout(int rowIndex, bool completed, System.Drawing.RectangleF bounds)
		{
			bool cancel = false;
			if (this.Table().RaiseEndRowLayout)
			{
				LanvoDex.Tables.EndRowLayoutEventArgs args = new LanvoDex.Tables.EndRowLayoutEventArgs(rowIndex, completed, bounds);
				this.Table().asv(args);
				cancel = args.Cancel;
			}
			return cancel;
		}

		private LanvoDex.Tables.BeginCellLayoutEventArgs RaiseBeginCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int cellIndex, System.Drawing.RectangleF bounds, string value)
		{
			LanvoDex.Tables.BeginCellLayoutEventArgs result;
			if (this.Table().RaiseBeginCellLayout)
			{
				result = new LanvoDex.Tables.BeginCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
				this.Table().asv(result);
			}
			else
			{
				result = null;
			}
			return result;
		}

		private void RaiseEndCellLayout(LanvoDex.Graphics.PdfCanvas canvas, int rowIndex, int cellIndex, System.Drawing.RectangleF bounds, string value)
		{
			if (this.Table().RaiseEndCellLayout)
			{
				LanvoDex.Tables.EndCellLayoutEventArgs args = new LanvoDex.Tables.EndCellLayoutEventArgs(canvas, rowIndex, cellIndex, bounds, value);
				this.Table().asv(args);
			}
		}

		private partial class CellLayoutState
		{
			public CellLayoutState()
			{
			}
		}
	}
}
