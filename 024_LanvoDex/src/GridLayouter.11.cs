/*
 * Lays out a PdfGrid onto a canvas or a chain of section pages, one row at a time. LayoutAtPoint
 * and LayoutInRegion store the canvas and hand bounds to the base's dxa. Layout fills the shared
 * fields: wmt (canvas), wmu (page), wmv (client size), wmw (the working region, whose Y moves down
 * as rows are drawn) and wnb (the start point). It also builds the column ranges in wmx.
 * LayoutOnPage then draws headers and rows for each range, adding pages when rows run past the
 * bottom, and may reorder pages afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class GridLayouter : ElementLayouterBase
{
	/// <summary>
	/// Returns dwx() cast with as, so it is null when dwx() does not yield a PdfGrid.
	/// </summary>
	internal PdfGrid Grid
	{
		get
		{
			return dwx() as PdfGrid;
		}
	}

	internal GridLayouter(PdfGrid grid)
		: base(grid)
	{
		// Holds {first, last} column-index pairs, one per horizontal slice of the grid; filled by
		// Layout or SplitColumns and walked by LayoutOnPage.
		wmx = new List<int[]>();
	}

	public void LayoutAtPoint(PdfCanvas canvas, PointF location)
	{
		// A zero size means no width is requested, so Layout falls back to the canvas client
		// width.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		LayoutInRegion(canvas, bounds);
	}

	public void LayoutInRegion(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("\u0095\u0092\b~\u0014oAUȏ%\u000e*Ɩ", 10));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		// Must be stored before dxa runs, because Layout keeps this canvas whenever the params
		// carry no page.
		wmt = canvas;
		dxa(pdfLayoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams layoutParams)
	{
		PdfGridLayoutResult result;
		if (layoutParams == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("\u0095\u0092\b~\u0014oAUȏ%\u000e*Ɩ", 4));
		}
		GetFormat(layoutParams.Format);
		wmu = layoutParams.Page;
		// A supplied page takes precedence over the stored canvas, both for drawing and for the
		// client size used as the page bottom.
		wmt = ((wmu != null) ? wmu.Canvas : wmt);
		wmv = ((wmu != null) ? wmu.GetClientSize() : wmt.ClientSize);
		wmw = new RectangleF(layoutParams.Bounds.Location, wmt.ClientSize);
		// A requested width is used only if it is positive. For example, width 0 on a 500-wide
		// canvas keeps 500. The height is always the client height.
		wmw.Width = ((!(layoutParams.Bounds.Width > 0f)) ? wmw.Width : layoutParams.Bounds.Width);
		wnb = layoutParams.Bounds.Location;
		// With horizontal overflow the columns are cut into slices that fit the width. Otherwise a
		// single range covers every column, so 5 columns give {0,4}.
		if (Grid.Style.AllowHorizontalOverflow)
		{
			Grid.caa();
			SplitColumns();
		}
		else
		{
			Grid.bzu(wmw);
			wmx.Add(new int[2]
			{
				0,
				Grid.Columns.Count - 1
			});
		}
		result = LayoutOnPage(layoutParams);
		return result;
	}

	private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams layoutParams)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = GetFormat(layoutParams.Format);
		PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
		PdfGridLayoutResult pdfGridLayoutResult = null;
		// Maps each page a row begins on to the column slice it was drawn for; a page keeps the
		// first slice recorded, and ReorderPages reads this map.
		Dictionary<PdfPageBase, int[]> dictionary = new Dictionary<PdfPageBase, int[]>();
		foreach (int[] current in wmx)
		{
			wmy = current[0];
			wmz = current[1];
			// A handler may cancel or rewrite the bounds and start row; on cancel the result is
			// the current page and region, and no slice is drawn.
			if (RaiseBeforePageLayout(wmu, ref wmw, ref wna))
			{
				pdfGridLayoutResult = new PdfGridLayoutResult(wmu, wmw);
				break;
			}
			foreach (PdfGridRow header in Grid.Headers)
			{
				DrawRow(header);
			}
			int num = 0;
			int count = Grid.Rows.Count;
			foreach (PdfGridRow row in Grid.Rows)
			{
				num++;
				float height = wmw.Y;
				if (wmu != null && !dictionary.ContainsKey(wmu))
				{
					dictionary.Add(wmu, current);
				}
				LayoutState state = DrawRow(row);
				// True when DrawRow advanced nothing, meaning the row did not fit below the
				// current Y.
				bool notDrawn = height == wmw.Y;
				// Pagination happens only when the caller supplied a page; on a bare canvas an
				// unfinished row is simply left as is.
				while (!state.IsFinished && layoutParams.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// A child grid that has moved past its starting page redraws the row's cells
					// through bxy on the current canvas. The index jumps over spanned columns, so
					// ColumnSpan 3 at index 0 moves on to index 3.
					if (layoutParams.Page != wmu && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF bounds = new RectangleF(pdfGridLayoutFormat.PaginateBounds.Location, new SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
						bounds.X += layoutParams.Bounds.X;
						int cellIndex = 0;
						while (cellIndex < row.Cells.Count)
						{
							PdfGridCell cell = row.Cells[cellIndex];
							float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
							cell.bxy(ref wmt, new RectangleF(bounds.Location, new SizeF(cellWidth, bounds.Height)));
							bounds.X += cellWidth;
							cellIndex += cell.ColumnSpan - 1;
							cellIndex++;
						}
					}
					pdfGridEndPageLayoutEventArgs = RaisePageLayouted(pageResult);
					// An undrawn row is not retried here; the block below moves it to a new page.
					if (pdfGridEndPageLayoutEventArgs.Cancel || notDrawn)
					{
						break;
					}
					// Without cross-page rows, a new page is added only if more rows follow (num <
					// count), and this row is not redrawn in the loop.
					if (!Grid.AllowCrossPages)
					{
						if (num < count)
						{
							wmu = AddNewPage(pdfGridLayoutFormat);
						}
						break;
					}
					wmu = AddNewPage(pdfGridLayoutFormat);
					state = DrawRow(row);
				}
				// A row that did not fit at all is moved to a fresh page, unless the format is
				// OnePage or the begin event cancels. Headers are repeated first when RepeatHeader
				// is set.
				if (!state.IsFinished && layoutParams.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage && notDrawn && !RaiseBeforePageLayout(wmu, ref wmw, ref wna))
				{
					// The old X is kept so it can be added as an offset to the new page's region
					// after AddNewPage resets wmw.
					wnb.X = wmw.X;
					wmu = AddNewPage(pdfGridLayoutFormat);
					wnb.Y = wmw.Y;
					wmw.X += wnb.X;
					if (Grid.RepeatHeader)
					{
						foreach (PdfGridRow repeatedHeader in Grid.Headers)
						{
							DrawRow(repeatedHeader);
						}
					}
					DrawRow(row);
				}
				// After a nested grid, layout continues from its final page and bottom edge.
				if (row.NestedGridLayoutResult == null)
				{
					continue;
				}
				wmu = row.NestedGridLayoutResult.Page;
				wmt = wmu.Canvas;
				wnb = row.NestedGridLayoutResult.Bounds.Location;
				wmw.Y = row.NestedGridLayoutResult.Bounds.Bottom;
				if (layoutParams.Page == wmu)
				{
					continue;
				}
				// Each page after the start page, up to the nested grid's last page, gets the
				// row's cells redrawn. Earlier pages use the full region height and the last uses
				// the nested bottom. For example, start index 2 and end index 4 redraw on pages 3
				// and 4.
				PdfSection section = wmu.Section;
				int firstIndex = section.albm(layoutParams.Page) + 1;
				int lastIndex = section.albm(wmu);
				for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
				{
					PdfCanvas canvas = section[pageIndex].Canvas;
					PointF location = pdfGridLayoutFormat.PaginateBounds.Location;
					float cellHeight = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : wmw.Height;
					if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						location.X += layoutParams.Bounds.X;
					}
					int cellIndex = 0;
					while (cellIndex < row.Cells.Count)
					{
						PdfGridCell cell = row.Cells[cellIndex];
						float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
						cell.bxy(ref canvas, new RectangleF(location, new SizeF(cellWidth, cellHeight)));
						location.X += cellWidth;
						cellIndex += cell.ColumnSpan - 1;
						cellIndex++;
					}
				}
			}
			// Each column slice except the last starts on a new page, unless the layout is
			// OnePage.
			if (wmx.IndexOf(current) < wmx.Count - 1 && layoutParams.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage)
			{
				wmu = AddNewPage(pdfGridLayoutFormat);
			}
		}
		pdfGridLayoutResult = GetLayoutResult();
		if (Grid.Style.AllowHorizontalOverflow && Grid.Style.HorizontalOverflowType == PdfGridHorizontalOverflowType.NextPage)
		{
			ReorderPages(dictionary);
		}
		RaisePageLayouted(pdfGridLayoutResult);
		return pdfGridLayoutResult;
	}

	private void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
	{
		// Detaches every recorded page, then re-adds them by stride. With 6 pages and 2 slices the
		// step is 3, so the order becomes 0,3,1,4,2,5; later passes skip pages already present.
		// Only PdfNewPage instances are re-added.
		PdfDocumentBase document = wmu.Document;
		List<PdfPageBase> list = new List<PdfPageBase>();
		foreach (PdfPageBase key in pages.Keys)
		{
			key.Section = null;
			list.Add(key);
			document.Pages.Remove(key);
		}
		for (int start = 0; start < pages.Count; start++)
		{
			int step = Math.Max(1, pages.Count / wmx.Count);
			for (int index = start; index < pages.Count; index += step)
			{
				PdfPageBase page = list[index];
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.Add(page as PdfNewPage);
				}
			}
		}
	}

	private LayoutState DrawRow(PdfGridRow row)
	{
		LayoutState result = new LayoutState();
		float spanHeight = 0f;
		// Sums the heights of the rows under the largest RowSpan; RowSpan 3 starting at row 4 adds
		// rows 4, 5 and 6.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = Grid.Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				spanHeight += Grid.Rows[i].Height;
			}
			// When the spanned block is taller than the region, each spanning cell is split at the
			// first row that crosses the page bottom. The top keeps the rows before it (at least
			// 1), and the lower cell takes the rest of the span, the value and the style, and
			// becomes a merge start.
			if (spanHeight > wmw.Height)
			{
				spanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int rowSpan = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + rowSpan; i++)
					{
						spanHeight += Grid.Rows[i].Height;
						if (!(wmw.Y + spanHeight > wmv.Height))
						{
							continue;
						}
						spanHeight -= Grid.Rows[i].Height;
						for (int j = 0; j < Grid.Rows[rowIndex].Cells.Count; j++)
						{
							if (Grid.Rows[rowIndex].Cells[j].RowSpan != rowSpan)
							{
								continue;
							}
							int offset = i - rowIndex;
							PdfGridCell source = Grid.Rows[rowIndex].Cells[j];
							source.RowSpan = (offset == 0) ? 1 : offset;
							PdfGridCell target = Grid.Rows[i].Cells[j];
							target.RowSpan = rowSpan - offset;
							target.StringFormat = source.StringFormat;
							target.Style = source.Style;
							target.ColumnSpan = source.ColumnSpan;
							target.Value = source.Value;
							Grid.Rows[i - 1].RowSpanExists = false;
							target.IsRowMergeContinue = false;
							target.IsRowMergeStart = true;
						}
						break;
					}
					spanHeight = 0f;
				}
			}
		}
		// A positive RowBreakHeight is the part left over from a previous page break.
		float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page is broken across pages when allowed, and otherwise drawn
		// anyway but reported unfinished. A row that only misses the current page is not drawn, so
		// the caller moves it.
		if (height > wmv.Height)
		{
			if (Grid.AllowCrossPages)
			{
				result.IsFinished = true;
				DrawRowWithBreak(ref result, row, height);
			}
			else
			{
				result.IsFinished = false;
				DrawRow(ref result, row, height);
			}
		}
		else if (wmw.Y + height > wmv.Height || wmw.Y + spanHeight > wmv.Height)
		{
			result.IsFinished = false;
		}
		else
		{
			result.IsFinished = true;
			DrawRow(ref result, row, height);
		}
		return result;
	}

	private void DrawRowWithBreak(ref LayoutState result, PdfGridRow row, float height)
	{
		// wnc is the full page height when continuing an earlier break, else 0. RowBreakHeight
		// becomes the overflow: Y 100, height 900 and page 800 give 200. It is zeroed when a cell
		// as tall as the row holds a nested grid.
		PointF location = wmw.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		wnc = ((row.RowBreakHeight > 0f) ? wmv.Height : 0f);
		row.RowBreakHeight = wmw.Y + height - wmv.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.byn();
			if (cellHeight == height)
			{
				row.RowBreakHeight = (cell.Value is PdfGrid) ? 0f : (wmw.Y + height - wmv.Height);
			}
		}
		for (int i = wmy; i <= wmz; i++)
		{
			bool isMerged = row.Cells[i].ColumnSpan + i > wmz + 1 && row.Cells[i].ColumnSpan > 1;
			if (!isMerged)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(Grid.Columns[i].Width, (wnc > 0f) ? wnc : wmv.Height);
			// A column format replaces only a cell format that is still default.
			if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = Grid.Columns[i].Format;
			}
			PdfStringLayoutResult pdfStringLayoutResult = row.Cells[i].bxz(wmt, new RectangleF(location, size), isMerged);
			// Text that did not fit is kept in RemainingString and the cell is marked unfinished,
			// which clears result.IsFinished through the AND below.
			if (row.RowBreakHeight > 0f && pdfStringLayoutResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = ((pdfStringLayoutResult.Remainder == null) ? string.Empty : pdfStringLayoutResult.Remainder);
			}
			result.IsFinished = result.IsFinished && row.Cells[i].FinishedDrawingCell;
			location.X += Grid.Columns[i].Width;
		}
		// Continuing a break consumes a full page height; otherwise Y advances by the row height.
		wmw.Y += ((wnc > 0f) ? wnc : height);
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

	private void DrawRow(ref LayoutState result, PdfGridRow row, float height)
	{
		PointF location = wmw.Location;
		result.Bounds = new RectangleF(location, SizeF.Empty);
		// Rows holding leftover text grow to the tallest such cell.
		height = GetRowHeight(row, height);
		for (int i = wmy; i <= wmz; i++)
		{
			bool isMerged = i > wmz + 1 && row.Cells[i].ColumnSpan > 1;
			if (!isMerged)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(Grid.Columns[i].Width, height);
			if (!IsDefaultFormat(Grid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = Grid.Columns[i].Format;
			}
			// Under horizontal overflow, a cell spanning past this slice records wmz as the
			// overflow index. Text that bxz returns in akah then moves into the first cell beyond
			// the slice, with the same format and style.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > wmz && wmz < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = wmz;
			}
			PdfStringLayoutResult pdfStringLayoutResult = row.Cells[i].bxz(wmt, new RectangleF(location, size), isMerged);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > wmz && pdfStringLayoutResult != null && pdfStringLayoutResult.akah != null)
			{
				row.Cells[row.RowOverflowIndex + 1].Value = pdfStringLayoutResult.akah;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
			}
			location.X += Grid.Columns[i].Width;
		}
		wmw.Y += height;
		result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
	}

	/// <summary>
	/// Only cells with RemainingString count; a 20-high row whose leftover cell measures 35 returns
	/// 35.
	/// </summary>
	private float GetRowHeight(PdfGridRow row, float height)
	{
		float num = 0f;
		for (int i = wmy; i <= wmz; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				num = Math.Max(num, row.Cells[i].byn());
			}
		}
		return Math.Max(height, num);
	}

	/// <summary>
	/// Bounds and startRowIndex are passed by ref so a handler's changes reach the caller.
	/// </summary>
	private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (dwx().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			dwx().bmd(pdfGridBeginPageLayoutEventArgs);
			cancel = pdfGridBeginPageLayoutEventArgs.Cancel;
			bounds = pdfGridBeginPageLayoutEventArgs.Bounds;
			startRowIndex = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
		}
		return cancel;
	}

	/// <summary>
	/// The args are always returned; if the event is not raised, their Cancel is whatever the
	/// constructor set.
	/// </summary>
	private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
	{
		PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
		if (dwx().RaiseEndPageLayout)
		{
			dwx().bmd(pdfGridEndPageLayoutEventArgs);
		}
		return pdfGridEndPageLayoutEventArgs;
	}

	/// <summary>
	/// Compares fifteen properties against a freshly constructed PdfStringFormat, so any changed
	/// property makes the format non-default.
	/// </summary>
	private bool IsDefaultFormat(PdfStringFormat format)
	{
		PdfStringFormat pdfStringFormat = new PdfStringFormat();
		return format.Alignment == pdfStringFormat.Alignment && format.CharacterSpacing == pdfStringFormat.CharacterSpacing && format.ClipPath == pdfStringFormat.ClipPath && format.FirstLineIndent == pdfStringFormat.FirstLineIndent && format.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor && format.LineAlignment == pdfStringFormat.LineAlignment && format.LineLimit == pdfStringFormat.LineLimit && format.LineSpacing == pdfStringFormat.LineSpacing && format.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces && format.NoClip == pdfStringFormat.NoClip && format.ParagraphIndent == pdfStringFormat.ParagraphIndent && format.RightToLeft == pdfStringFormat.RightToLeft && format.SubSuperScript == pdfStringFormat.SubSuperScript && format.WordSpacing == pdfStringFormat.WordSpacing && format.WordWrap == pdfStringFormat.WordWrap;
	}

	/// <summary>
	/// Greedily groups columns up to the region width. Width 300 with columns 100, 150, 120, 80
	/// first yields {0,1}, because adding 120 passes 300. The remaining columns form the final
	/// range.
	/// </summary>
	private void SplitColumns()
	{
		int start = 0;
		int end = 0;
		float num2 = 0f;
		float width = wmw.Width;
		for (int j = 0; j < Grid.Columns.Count; j++)
		{
			num2 += Grid.Columns[j].Width;
			if (!(num2 > width))
			{
				continue;
			}
			float groupWidth = 0f;
			for (int k = start; k <= j; k++)
			{
				groupWidth += Grid.Columns[k].Width;
				if (groupWidth > width)
				{
					break;
				}
				end = k;
			}
			wmx.Add(new int[2] { start, end });
			start = end + 1;
			num2 = 0f;
		}
		wmx.Add(new int[2]
		{
			start,
			Grid.Columns.Count - 1
		});
	}

	/// <summary>
	/// Reuses the section's next page if one exists, otherwise appends one. The region is reset to
	/// that page's client area, and non-empty paginate bounds override X, Y and height but not
	/// width.
	/// </summary>
	public PdfNewPage AddNewPage(PdfTextLayout format)
	{
		PdfSection section = wmu.Section;
		PdfNewPage pdfNewPage = null;
		int num = section.albm(wmu);
		if (num != section.Count - 1)
		{
			pdfNewPage = section[num + 1];
		}
		else
		{
			pdfNewPage = section.Add();
		}
		wmv = ((pdfNewPage != null) ? pdfNewPage.GetClientSize() : wmt.ClientSize);
		wmt = pdfNewPage.Canvas;
		wmw = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			wmw.X = format.PaginateBounds.X;
			wmw.Y = format.PaginateBounds.Y;
			wmw.Height = format.PaginateBounds.Size.Height;
		}
		return pdfNewPage;
	}

	/// <summary>
	/// A null format gives null; a non-grid format is wrapped in a new PdfGridLayoutFormat.
	/// </summary>
	private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = null;
		if (format != null)
		{
			pdfGridLayoutFormat = format as PdfGridLayoutFormat;
			if (pdfGridLayoutFormat == null)
			{
				pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
			}
		}
		return pdfGridLayoutFormat;
	}

	/// <summary>
	/// The height is the distance Y moved from the start point; starting at 50 and ending at 410
	/// gives 360.
	/// </summary>
	private PdfGridLayoutResult GetLayoutResult()
	{
		RectangleF rect = new RectangleF(wnb, new SizeF(wmw.Width, wmw.Y - wnb.Y));
		return new PdfGridLayoutResult(wmu, rect);
	}

	internal partial class LayoutState
	{
		/// <summary>
		/// Tells LayoutOnPage whether the row was fully drawn; false triggers another page or a
		/// move.
		/// </summary>
		public bool IsFinished
		{
			get
			{
				return wng;
			}
			set
			{
				wng = value;
			}
		}

		public RectangleF Bounds
		{
			get
			{
				return wnh;
			}
			set
			{
				wnh = value;
			}
		}

		public LayoutState()
		{
			wnh = default(RectangleF);
		}
	}
}
