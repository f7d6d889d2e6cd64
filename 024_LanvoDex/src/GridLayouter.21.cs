/*
 * Lays out a PdfGrid on a bare canvas or across document pages, breaking its columns into
 * horizontal ranges and its rows across page breaks. Layout stores the current page, canvas,
 * client size and drawing rectangle in shared fields, fills ajia with column ranges, then calls
 * LayoutOnPages. For each range, LayoutOnPages draws the headers and then the rows through
 * DrawRow, which draws cells with DrawRowCells or DrawBrokenRow or marks the row unfinished so the
 * caller moves on via GetOrAddPage. The rectangle ajhz acts as a cursor whose Y grows after each
 * drawn row, while ajie keeps the start point used for result bounds.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class GridLayouter : ElementLayouter
{
	internal partial class RowLayoutInfo
	{
		/// <summary>
		/// LayoutOnPages keeps moving to new pages while this is false; DrawRow sets it false for a
		/// row that did not fit.
		/// </summary>
		public bool GetFinished()
		{
			return ajij;
		}

		public void SetFinished(bool finished)
		{
			ajij = finished;
		}

		/// <summary>
		/// After drawing, the size part holds the cursor's final X and Y coordinates, not a width
		/// and height measured from the location.
		/// </summary>
		public RectangleF GetBounds()
		{
			return ajik;
		}

		public void SetBounds(RectangleF bounds)
		{
			ajik = bounds;
		}
	}

	/// <summary>
	/// The as-cast yields null when the laid-out element is not a PdfGrid.
	/// </summary>
	internal PdfGrid GetGrid()
	{
		return base.jdc() as PdfGrid;
	}

	internal GridLayouter(PdfGrid grid)
		: base(grid)
	{
		// Each entry is an inclusive [first, last] pair of column indexes drawn together as one
		// horizontal slice.
		ajia = new List<int[]>();
	}

	public void DrawAt(PdfCanvas graphics, PointF location)
	{
		// The empty size makes Layout take the width from the canvas client size.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInBounds(graphics, bounds);
	}

	public void DrawInBounds(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		// Layout falls back to this canvas and its client size when the layout parameters carry no
		// page.
		ajhw = graphics;
		jdf(pdfLayoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}
		GetGridLayoutFormat(param.Format);
		ajhx = param.Page;
		ajhy = ((ajhx == null) ? ajhw.ClientSize : ajhx.GetClientSize());
		ajhw = ((ajhx != null) ? ajhx.Canvas : ajhw);
		// A positive requested width wins; with width 0 the rectangle keeps the canvas client
		// width, e.g. 595.
		ajhz = new RectangleF(param.Bounds.Location, ajhw.ClientSize);
		ajhz.Width = ((param.Bounds.Width > 0f) ? param.Bounds.Width : ajhz.Width);
		ajie = param.Bounds.Location;
		// With no horizontal overflow a single range holds every column, e.g. [0, 4] for five
		// columns.
		if (!GetGrid().Style.AllowHorizontalOverflow)
		{
			GetGrid().fqr(ajhz);
			ajia.Add(new int[2]
			{
				0,
				GetGrid().Columns.Count - 1
			});
		}
		else
		{
			GetGrid().fqx();
			DetermineColumnRanges();
		}
		return LayoutOnPages(param);
	}

	private PdfGridLayoutResult LayoutOnPages(PdfLayoutParams param)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = GetGridLayoutFormat(param.Format);
		PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
		PdfGridLayoutResult pdfGridLayoutResult = null;
		// Records the column range first drawn on each page, which ReorderPages uses to regroup
		// pages.
		Dictionary<PdfPageBase, int[]> dictionary = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] range in ajia)
		{
			// ajib and ajic bound every cell loop in DrawRow and its helpers.
			ajib = range[0];
			ajic = range[1];
			// A handler that cancels the begin-page event ends the range loop at once.
			if (OnBeginPageLayout(ajhx, ref ajhz, ref ajid))
			{
				pdfGridLayoutResult = new PdfGridLayoutResult(ajhx, ajhz);
				break;
			}
			foreach (PdfGridRow header in GetGrid().Headers)
			{
				DrawRow(header);
			}
			int rowNumber = 0;
			int rowCount = GetGrid().Rows.Count;
			foreach (PdfGridRow row in GetGrid().Rows)
			{
				rowNumber++;
				// If Y is unchanged after DrawRow, the row did not fit at all and nothing was
				// drawn.
				float startY = ajhz.Y;
				if (ajhx != null && !dictionary.ContainsKey(ajhx))
				{
					dictionary.Add(ajhx, range);
				}
				RowLayoutInfo rowInfo = DrawRow(row);
				bool nothingDrawn = startY == ajhz.Y;
				// Pagination only happens when laying out onto pages; on a bare canvas an
				// unfinished row is left as is.
				while (!rowInfo.GetFinished() && param.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// For a child grid that moved off the starting page, frs is called on each
					// cell of the row with a height equal to this page's result.
					if (param.Page != ajhx && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(pdfGridLayoutFormat.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int i = 0; i < row.Cells.Count; i++)
						{
							PdfGridCell cell = row.Cells[i];
							float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
							cell.frs(ref ajhw, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							// Skips the columns covered by a span; a span of 3 at i = 0 makes the
							// next i equal 3.
							i += cell.ColumnSpan - 1;
						}
					}
					pdfGridEndPageLayoutEventArgs = OnEndPageLayout(pageResult);
					// An empty row also stops here; the block after the loop then moves it whole
					// to a new page.
					if (pdfGridEndPageLayoutEventArgs.Cancel || nothingDrawn)
					{
						break;
					}
					// Cross-page rows continue on the next page and are redrawn from their stored
					// remainder until DrawRow reports them finished.
					if (GetGrid().AllowCrossPages)
					{
						ajhx = GetOrAddPage(pdfGridLayoutFormat);
						rowInfo = DrawRow(row);
						continue;
					}
					// Otherwise the row stays unfinished; a next page is taken only when more rows
					// follow.
					if (rowNumber < rowCount)
					{
						ajhx = GetOrAddPage(pdfGridLayoutFormat);
					}
					break;
				}
				// A row that drew nothing gets one retry at the top of a new page, with headers
				// repeated when RepeatHeader is set, except in one-page layout.
				if (!rowInfo.GetFinished() && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage && nothingDrawn)
				{
					ajie.X = ajhz.X;
					ajhx = GetOrAddPage(pdfGridLayoutFormat);
					OnBeginPageLayout(ajhx, ref ajhz, ref ajid);
					ajie.Y = ajhz.Y;
					// Keeps the grid's starting X offset on the new page, e.g. a grid begun at X =
					// 20 starts at paginate X plus 20.
					ajhz.X += ajie.X;
					if (GetGrid().RepeatHeader)
					{
						foreach (PdfGridRow header in GetGrid().Headers)
						{
							DrawRow(header);
						}
					}
					DrawRow(row);
				}
				// After a nested grid, layout resumes on the page, location and bottom edge where
				// that nested grid ended.
				if (row.NestedGridLayoutResult == null)
				{
					continue;
				}
				ajhx = row.NestedGridLayoutResult.Page;
				ajhw = ajhx.Canvas;
				ajie = row.NestedGridLayoutResult.Bounds.Location;
				ajhz.Y = row.NestedGridLayoutResult.Bounds.Bottom;
				if (param.Page == ajhx)
				{
					continue;
				}
				PdfSection section = ajhx.Section;
				// cwg's index plus one skips the starting page, so only the pages after it,
				// through the nested grid's last page, are visited.
				int firstIndex = section.cwg(param.Page) + 1;
				int lastIndex = section.cwg(ajhx);
				for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
				{
					PdfCanvas canvas = section[pageIndex].Canvas;
					PointF location = pdfGridLayoutFormat.PaginateBounds.Location;
					// Only the last page is cut to the nested grid's bottom; earlier pages use the
					// full rectangle height.
					float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : ajhz.Height;
					if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						location.X += param.Bounds.X;
					}
					for (int i = 0; i < row.Cells.Count; i++)
					{
						PdfGridCell cell = row.Cells[i];
						float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
						cell.frs(ref canvas, new RectangleF(location, new SizeF(width, height)));
						location.X += width;
						i += cell.ColumnSpan - 1;
					}
				}
			}
			// Each column range after the first starts on another page unless layout is one-page
			// or has no page.
			if (ajia.IndexOf(range) < ajia.Count - 1 && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage)
			{
				ajhx = GetOrAddPage(pdfGridLayoutFormat);
			}
		}
		pdfGridLayoutResult = GetLayoutResult();
		// Only the NextPage overflow type needs pages regrouped by column range.
		if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			ReorderPages(dictionary);
		}
		OnEndPageLayout(pdfGridLayoutResult);
		return pdfGridLayoutResult;
	}

	private void ReorderPages(Dictionary<PdfPageBase, int[]> pageRanges)
	{
		// Removes every recorded page, then re-adds them in strides so pages of different ranges
		// interleave.
		PdfDocumentBase document = ajhx.Document;
		List<PdfPageBase> pages = new List<PdfPageBase>();
		foreach (PdfPageBase page in pageRanges.Keys)
		{
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}
		for (int start = 0; start < pageRanges.Count; start++)
		{
			// With four pages over two ranges the step is 2, giving the order 0, 2, 1, 3 from the
			// key collection's order; only PdfNewPage instances are re-added.
			int step = Math.Max(1, pageRanges.Count / ajia.Count);
			for (int i = start; i < pageRanges.Count; i += step)
			{
				PdfPageBase page = pages[i];
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.Add(page as PdfNewPage);
				}
			}
		}
	}

	private RowLayoutInfo DrawRow(PdfGridRow row)
	{
		RowLayoutInfo rowInfo = new RowLayoutInfo();
		float spanHeight = 0f;
		// A row whose spanned rows are together taller than the drawing rectangle gets its
		// spanning cells split at the first row that would cross the client height.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = GetGrid().Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				spanHeight += GetGrid().Rows[i].Height;
			}
			if (spanHeight > ajhz.Height)
			{
				spanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int j = rowIndex; j < rowIndex + span; j++)
					{
						spanHeight += GetGrid().Rows[j].Height;
						if (!(ajhz.Y + spanHeight > ajhy.Height))
						{
							continue;
						}
						spanHeight -= GetGrid().Rows[j].Height;
						for (int k = 0; k < GetGrid().Rows[rowIndex].Cells.Count; k++)
						{
							if (GetGrid().Rows[rowIndex].Cells[k].RowSpan != span)
							{
								continue;
							}
							// For a span of 4 starting at row 10, crossing at row 12 gives splitAt
							// 2: the first cell keeps 2 rows and row 12 takes the other 2, with
							// the value, format and style copied and marked as a merge start.
							int splitAt = j - rowIndex;
							GetGrid().Rows[rowIndex].Cells[k].RowSpan = (splitAt == 0) ? 1 : splitAt;
							GetGrid().Rows[j].Cells[k].RowSpan = span - splitAt;
							GetGrid().Rows[j].Cells[k].StringFormat = GetGrid().Rows[rowIndex].Cells[k].StringFormat;
							GetGrid().Rows[j].Cells[k].Style = GetGrid().Rows[rowIndex].Cells[k].Style;
							GetGrid().Rows[j].Cells[k].ColumnSpan = GetGrid().Rows[rowIndex].Cells[k].ColumnSpan;
							GetGrid().Rows[j].Cells[k].Value = GetGrid().Rows[rowIndex].Cells[k].Value;
							GetGrid().Rows[j - 1].RowSpanExists = false;
							GetGrid().Rows[j].Cells[k].IsRowMergeContinue = false;
							GetGrid().Rows[j].Cells[k].IsRowMergeStart = true;
						}
						break;
					}
					spanHeight = 0f;
				}
			}
		}
		// A leftover height from an earlier page break takes precedence over the row's full
		// height.
		float rowHeight = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page is split with DrawBrokenRow when cross-page rows are
		// allowed; otherwise its cells are drawn at full height and the row is still flagged
		// unfinished.
		if (rowHeight > ajhy.Height)
		{
			if (GetGrid().AllowCrossPages)
			{
				rowInfo.SetFinished(true);
				DrawBrokenRow(ref rowInfo, row, rowHeight);
			}
			else
			{
				rowInfo.SetFinished(false);
				DrawRowCells(ref rowInfo, row, rowHeight);
			}
		}
		else if (ajhz.Y + rowHeight > ajhy.Height || ajhz.Y + spanHeight > ajhy.Height)
		{
			rowInfo.SetFinished(false);
		}
		else
		{
			rowInfo.SetFinished(true);
			DrawRowCells(ref rowInfo, row, rowHeight);
		}
		return rowInfo;
	}

	private void DrawBrokenRow(ref RowLayoutInfo rowInfo, PdfGridRow row, float height)
	{
		// The row gets a fresh page's client height; RowBreakHeight stores what overflows, e.g. Y
		// 100, height 900, client height 700 leaves 300.
		PointF location = ajhz.Location;
		rowInfo.SetBounds(new RectangleF(location, SizeF.Empty));
		ajif = (row.RowBreakHeight > 0f) ? ajhy.Height : 0f;
		row.RowBreakHeight = ajhz.Y + height - ajhy.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.fsh();
			// A cell as tall as the row that holds a nested grid clears the break height, since
			// the nested grid is laid out separately.
			if (cellHeight == height)
			{
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = ajhz.Y + height - ajhy.Height;
				}
			}
		}
		for (int i = ajib; i <= ajic; i++)
		{
			// True only for a multi-column cell running past ajic, e.g. ajic 3, i 2, span 3;
			// otherwise the covered cells are flagged as merge continuations.
			bool spansColumns = (row.Cells[i].ColumnSpan + i <= ajic + 1) ? false : row.Cells[i].ColumnSpan > 1;
			if (!spansColumns)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(GetGrid().Columns[i].Width, (ajif > 0f) ? ajif : ajhy.Height);
			// A column's non-default format is applied only to cells still using the default one.
			if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = GetGrid().Columns[i].Format;
			}
			PdfStringLayoutResult layoutResult = row.Cells[i].frt(ajhw, new RectangleF(location, size), spansColumns);
			// Text that did not fit is kept in RemainingString so the next page can draw it.
			if (row.RowBreakHeight > 0f && layoutResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = (layoutResult.Remainder == null) ? string.Empty : layoutResult.Remainder;
			}
			// Once any cell reports unfinished, the row stays unfinished.
			rowInfo.SetFinished(!rowInfo.GetFinished() ? rowInfo.GetFinished() : row.Cells[i].FinishedDrawingCell);
			location.X += GetGrid().Columns[i].Width;
		}
		ajhz.Y += (ajif > 0f) ? ajif : height;
		RectangleF bounds = rowInfo.GetBounds();
		rowInfo.SetBounds(new RectangleF(bounds.Location, new SizeF(location.X, location.Y)));
	}

	private void DrawRowCells(ref RowLayoutInfo rowInfo, PdfGridRow row, float height)
	{
		PointF location = ajhz.Location;
		rowInfo.SetBounds(new RectangleF(location, SizeF.Empty));
		// Grows the height to the tallest cell still holding leftover text.
		height = GetRowHeight(row, height);
		for (int i = ajib; i <= ajic; i++)
		{
			bool spansColumns = (i <= ajic + 1) ? false : row.Cells[i].ColumnSpan > 1;
			if (!spansColumns)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(GetGrid().Columns[i].Width, height);
			if (!IsDefaultFormat(GetGrid().Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = GetGrid().Columns[i].Format;
			}
			// When a cell spans past the current range, text returned in cau is moved into the
			// cell right after the range so the next range can draw it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > ajic && ajic < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = ajic;
			}
			PdfStringLayoutResult layoutResult = row.Cells[i].frt(ajhw, new RectangleF(location, size), spansColumns);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > ajic && layoutResult != null && layoutResult.cau != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.cau;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
			}
			location.X += GetGrid().Columns[i].Width;
		}
		ajhz.Y += height;
		RectangleF bounds = rowInfo.GetBounds();
		rowInfo.SetBounds(new RectangleF(bounds.Location, new SizeF(location.X, location.Y)));
	}

	/// <summary>
	/// Only cells with remaining text count; a row height of 20 with such a cell measuring 45 by
	/// fsh returns 45.
	/// </summary>
	private float GetRowHeight(PdfGridRow row, float height)
	{
		float maxHeight = 0f;
		for (int i = ajib; i <= ajic; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				maxHeight = Math.Max(maxHeight, row.Cells[i].fsh());
			}
		}
		return Math.Max(height, maxHeight);
	}

	/// <summary>
	/// Handlers may change the bounds and start row, which flow back through the ref parameters;
	/// without the event nothing changes and false is returned.
	/// </summary>
	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (jdc().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			jdc().bgg((BeginPageLayoutEventArgs)pdfGridBeginPageLayoutEventArgs);
			cancel = pdfGridBeginPageLayoutEventArgs.Cancel;
			bounds = pdfGridBeginPageLayoutEventArgs.Bounds;
			startRowIndex = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
		}
		return cancel;
	}

	private PdfGridEndPageLayoutEventArgs OnEndPageLayout(PdfLayoutResult result)
	{
		// The arguments are returned even when the event is not raised, so callers can always read
		// Cancel.
		PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
		if (jdc().RaiseEndPageLayout)
		{
			jdc().bgg((EndPageLayoutEventArgs)pdfGridEndPageLayoutEventArgs);
		}
		return pdfGridEndPageLayoutEventArgs;
	}

	private bool IsDefaultFormat(PdfStringFormat format)
	{
		// Compares fifteen properties with those of a newly constructed format, so only a fully
		// untouched format counts as default.
		PdfStringFormat pdfStringFormat = new PdfStringFormat();
		return format.Alignment == pdfStringFormat.Alignment
			&& format.CharacterSpacing == pdfStringFormat.CharacterSpacing
			&& format.ClipPath == pdfStringFormat.ClipPath
			&& format.FirstLineIndent == pdfStringFormat.FirstLineIndent
			&& format.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor
			&& format.LineAlignment == pdfStringFormat.LineAlignment
			&& format.LineLimit == pdfStringFormat.LineLimit
			&& format.LineSpacing == pdfStringFormat.LineSpacing
			&& format.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces
			&& format.NoClip == pdfStringFormat.NoClip
			&& format.ParagraphIndent == pdfStringFormat.ParagraphIndent
			&& format.RightToLeft == pdfStringFormat.RightToLeft
			&& format.SubSuperScript == pdfStringFormat.SubSuperScript
			&& format.WordSpacing == pdfStringFormat.WordSpacing
			&& format.WordWrap == pdfStringFormat.WordWrap;
	}

	/// <summary>
	/// Column widths 100, 100, 100 and 100 on a 250-wide page give ranges [0, 1] and [2, 3]; the
	/// final pair always runs to the last column.
	/// </summary>
	private void DetermineColumnRanges()
	{
		int start = 0;
		int end = 0;
		float width = 0f;
		float pageWidth = ajhz.Width;
		for (int i = 0; i < GetGrid().Columns.Count; i++)
		{
			width += GetGrid().Columns[i].Width;
			if (!(width > pageWidth))
			{
				continue;
			}
			float rangeWidth = 0f;
			for (int j = start; j <= i; j++)
			{
				rangeWidth += GetGrid().Columns[j].Width;
				if (rangeWidth > pageWidth)
				{
					break;
				}
				end = j;
			}
			ajia.Add(new int[2]
			{
				start,
				end
			});
			start = end + 1;
			width = 0f;
		}
		ajia.Add(new int[2]
		{
			start,
			GetGrid().Columns.Count - 1
		});
	}

	public PdfNewPage GetOrAddPage(PdfTextLayout format)
	{
		PdfSection section = ajhx.Section;
		PdfNewPage pdfNewPage = null;
		// Reuses the page after the current one in its section, or appends a new page when the
		// current page is last.
		int num = section.cwg(ajhx);
		if (num != section.Count - 1)
		{
			pdfNewPage = section[num + 1];
		}
		else
		{
			pdfNewPage = section.Add();
		}
		ajhy = (pdfNewPage != null) ? pdfNewPage.GetClientSize() : ajhw.ClientSize;
		ajhw = pdfNewPage.Canvas;
		ajhz = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
		// Paginate bounds set the position and height, while the width stays the new page's client
		// width.
		if (format.PaginateBounds != RectangleF.Empty)
		{
			ajhz.X = format.PaginateBounds.X;
			ajhz.Y = format.PaginateBounds.Y;
			ajhz.Height = format.PaginateBounds.Size.Height;
		}
		return pdfNewPage;
	}

	private PdfGridLayoutFormat GetGridLayoutFormat(PdfTextLayout format)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
		// A null format stays null; any other non-grid format is wrapped in a PdfGridLayoutFormat.
		if (format != null && pdfGridLayoutFormat == null)
		{
			pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
		}
		return pdfGridLayoutFormat;
	}

	private PdfGridLayoutResult GetLayoutResult()
	{
		// The height runs from the start Y to the current cursor, e.g. start 50 and cursor 400
		// give 350.
		RectangleF rectangle = new RectangleF(ajie, new SizeF(ajhz.Width, ajhz.Y - ajie.Y));
		return new PdfGridLayoutResult(ajhx, rectangle);
	}
}
