/*
 * Lays a PdfGrid out onto one canvas or onto a chain of pages. The public Layout overloads wrap
 * the bounds in PdfLayoutParams and pass them to bmt. The param-based Layout seeds shared fields:
 * vlf is the current page, vle its canvas, vlg its client size, vlh the running draw rectangle and
 * vlm the start point. It also fills vli with inclusive column ranges, and LayoutOnPage then draws
 * headers and rows for each range through LayoutRow, DrawRow and DrawRowWithBreak, which move
 * vlh.Y down as they draw. GetNextPage moves those fields to the next page of the section, and the
 * begin and end page events go through bmq().bct.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex.Tables;

internal partial class GridLayouter : GridLayouterBase
{
	/// <summary>
	/// Uses an as-cast, so it yields null whenever bmq() returns anything other than a PdfGrid.
	/// </summary>
	internal PdfGrid TargetGrid
	{
		get
		{
			return (bmq() as PdfGrid);
		}
	}

	internal GridLayouter(PdfGrid pdfGrid) : base(pdfGrid)
	{
		// Starts empty; only the param-based Layout adds column ranges.
		vli = new List<int[]>();
	}

	public void Layout(PdfCanvas graphics, PointF location)
	{
		// An empty size leaves the width at zero, which the param-based Layout treats as "use the
		// full client width".
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Layout(graphics, bounds);
	}

	public void Layout(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 7));
		}
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		// vle must be set before bmt runs, because with no page in the params the canvas and
		// client size are taken from vle.
		vle = graphics;
		bmt(pdfLayoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 14));
		}
		ConvertFormat(param.Format);
		vlf = param.Page;
		// With a page, the client size and canvas come from that page; without one, the canvas
		// given to the public overload is reused.
		vlg = (vlf != null) ? vlf.GetClientSize() : vle.ClientSize;
		vle = (vlf != null) ? vlf.Canvas : vle;
		vlh = new RectangleF(param.Bounds.Location, vle.ClientSize);
		// A positive requested width overrides the client width, for example width 0 keeps the
		// client width and 300 gives 300.
		vlh.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : vlh.Width;
		vlm = param.Bounds.Location;
		// With horizontal overflow the columns are split into groups that each fit vlh.Width;
		// otherwise aivf gets vlh and one range covering every column is added.
		if (TargetGrid.Style.AllowHorizontalOverflow)
		{
			TargetGrid.aivl();
			DetermineColumnDraw();
		}
		else
		{
			TargetGrid.aivf(vlh);
			vli.Add(new int[] { 0, TargetGrid.Columns.Count - 1 });
		}
		return LayoutOnPage(param);
	}

	/// <summary>
	/// Draws the headers and every row once per column range in vli, recording in layoutedPages the
	/// range first drawn on each page; the result spans from vlm to the final vlh.Y on the last
	/// page reached.
	/// </summary>
	private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams param)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = ConvertFormat(param.Format);
		PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
		PdfGridLayoutResult pdfGridLayoutResult = null;
		Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();

		foreach (int[] columns in vli)
		{
			// vlj and vlk are the inclusive first and last column indices that the Draw methods
			// loop over.
			vlj = columns[0];
			vlk = columns[1];
			// A cancelled begin event stops all layout with a result for the current page and
			// bounds; handlers may also replace vlh and vll by reference.
			if (RaiseBeforePageLayout(vlf, ref vlh, ref vll))
			{
				pdfGridLayoutResult = new PdfGridLayoutResult(vlf, vlh);
				break;
			}
			foreach (PdfGridRow header in TargetGrid.Headers)
			{
				LayoutRow(header);
			}

			int rowIndex = 0;
			int rowCount = TargetGrid.Rows.Count;
			foreach (PdfGridRow row in TargetGrid.Rows)
			{
				// Counts from 1, so rowIndex < rowCount means more rows follow.
				rowIndex++;
				// If vlh.Y is unchanged after LayoutRow, the row drew nothing on this page.
				float y = vlh.Y;
				if (vlf != null && !layoutedPages.ContainsKey(vlf))
				{
					layoutedPages.Add(vlf, columns);
				}
				RowLayoutState state = LayoutRow(row);
				bool rowSkipped = y == vlh.Y;

				// Retrying happens only when laying onto pages; on a bare canvas an unfinished row
				// is left as it is.
				while (!state.IsFinished() && param.Page != null)
				{
					PdfGridLayoutResult pageResult = GetLayoutResult();
					// When a nested grid's row has moved past the starting page, each cell gets
					// aiyc with a rectangle at the paginate location, shifted by the parent's X,
					// using the larger of cell and column width, for example cell 40 and column 60
					// gives 60.
					if (param.Page != vlf && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
					{
						RectangleF cellBounds = new RectangleF(pdfGridLayoutFormat.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int i = 0; i < row.Cells.Count; i++)
						{
							PdfGridCell cell = row.Cells[i];
							float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
							cell.aiyc(ref vle, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
							cellBounds.X += cellWidth;
							// Skips the columns a spanning cell covers, for example ColumnSpan 3
							// at i = 0 makes the next cell read i = 3.
							i += cell.ColumnSpan - 1;
						}
					}
					pdfGridEndPageLayoutEventArgs = RaisePageLayouted(pageResult);
					// A row that drew nothing leaves the loop here without a page change, and the
					// block after the loop handles it.
					if (pdfGridEndPageLayoutEventArgs.Cancel || rowSkipped)
					{
						break;
					}
					// Reached only when the row drew something yet is unfinished. Without
					// cross-page rows the row is not redrawn, and a new page is fetched only if
					// more rows follow.
					if (!TargetGrid.AllowCrossPages)
					{
						if (rowIndex < rowCount)
						{
							vlf = GetNextPage(pdfGridLayoutFormat);
						}
						break;
					}
					// With cross-page rows, the remainder is laid on the next page until the row
					// reports finished.
					vlf = GetNextPage(pdfGridLayoutFormat);
					state = LayoutRow(row);
				}

				// A row that drew nothing moves to a fresh page unless the layout is one-page or a
				// begin handler cancels. Headers repeat if RepeatHeader is set, and the row is
				// laid once more without checking its state.
				if (!state.IsFinished() && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage && rowSkipped && !RaiseBeforePageLayout(vlf, ref vlh, ref vll))
				{
					// Keeps the old X offset: GetNextPage resets vlh, then the offset is added
					// back, for example old X 20 and paginate X 10 gives 30.
					vlm.X = vlh.X;
					vlf = GetNextPage(pdfGridLayoutFormat);
					vlm.Y = vlh.Y;
					vlh.X += vlm.X;
					if (TargetGrid.RepeatHeader)
					{
						foreach (PdfGridRow header in TargetGrid.Headers)
						{
							LayoutRow(header);
						}
					}
					LayoutRow(row);
				}

				// After a row holding a nested grid, layout continues where that grid ended, on
				// its page and canvas.
				if (row.NestedGridLayoutResult != null)
				{
					vlf = row.NestedGridLayoutResult.Page;
					vle = vlf.Canvas;
					vlm = row.NestedGridLayoutResult.Bounds.Location;
					vlh.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					// When the nested grid ran onto later pages, the row's cells are drawn again
					// on each page after the starting one. Intermediate pages use the full vlh
					// height, and the last page uses the nested result's bottom.
					if (param.Page != vlf)
					{
						LanvoDex.PdfSection section = vlf.Section;
						int lastPageIndex = section.qq(vlf);
						for (int pageIndex = section.qq(param.Page) + 1; pageIndex < lastPageIndex + 1; pageIndex++)
						{
							PdfCanvas canvas = section[pageIndex].Canvas;
							PointF location = pdfGridLayoutFormat.PaginateBounds.Location;
							float cellHeight = (pageIndex == lastPageIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : vlh.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
							{
								location.X += param.Bounds.X;
							}
							for (int i = 0; i < row.Cells.Count; i++)
							{
								PdfGridCell cell = row.Cells[i];
								float cellWidth = Math.Max(cell.Width, row.Grid.Columns[i].Width);
								cell.aiyc(ref canvas, new RectangleF(location, new SizeF(cellWidth, cellHeight)));
								location.X += cellWidth;
								i += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}

			// Every range but the last is followed by a new page; IndexOf compares the arrays by
			// reference.
			if (vli.IndexOf(columns) < vli.Count - 1 && param.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage)
			{
				vlf = GetNextPage(pdfGridLayoutFormat);
			}
		}

		pdfGridLayoutResult = GetLayoutResult();
		// With NextPage overflow the pages are reordered before the final end event is raised.
		if (TargetGrid.Style.AllowHorizontalOverflow && TargetGrid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
		{
			ReorderPages(layoutedPages);
		}
		RaisePageLayouted(pdfGridLayoutResult);
		return pdfGridLayoutResult;
	}

	/// <summary>
	/// Removes every recorded page from the document, then re-adds PdfNewPage instances in strided
	/// order. For example, 6 pages and 2 ranges give step 3 and order 0, 3, 1, 4, 2, 5. The IndexOf
	/// check stops a page being added twice, and pages of other types are not re-added.
	/// </summary>
	private void ReorderPages(Dictionary<PdfPageBase, int[]> pages)
	{
		PdfDocumentBase document = vlf.Document;
		List<PdfPageBase> removedPages = new List<PdfPageBase>();
		foreach (PdfPageBase page in pages.Keys)
		{
			page.Section = null;
			removedPages.Add(page);
			document.Pages.Remove(page);
		}
		for (int start = 0; start < pages.Count; start++)
		{
			int step = pages.Count / vli.Count;
			// With fewer pages than ranges the division gives 0, which is raised to 1.
			if (step < 1)
			{
				step = 1;
			}
			for (int i = start; i < pages.Count; i += step)
			{
				PdfPageBase page = removedPages[i];
				if (document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
				{
					document.Pages.Add(page as PdfNewPage);
				}
			}
		}
	}

	/// <summary>
	/// Decides whether the row fits between vlh.Y and vlg.Height and draws it if so; the returned
	/// state tells whether the row is complete.
	/// </summary>
	private RowLayoutState LayoutRow(PdfGridRow row)
	{
		RowLayoutState state = new RowLayoutState();
		float spanHeight = 0f;
		// spanHeight sums the heights of the rows covered by the largest span, for example spans 1
		// and 3 at row 4 sum rows 4, 5 and 6.
		if (row.RowSpanExists)
		{
			int maxSpan = 0;
			int rowIndex = TargetGrid.Rows.IndexOf(row);
			foreach (PdfGridCell cell in row.Cells)
			{
				maxSpan = Math.Max(maxSpan, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + maxSpan; i++)
			{
				spanHeight += TargetGrid.Rows[i].Height;
			}
			// If that sum exceeds the rectangle height, each span crossing the page bottom is
			// split at its first row that does not fit. For example, span 4 with 2 rows fitting
			// becomes 2 and 2. Every start cell with that span keeps the fitting rows (at least
			// 1), and the cell in the overflowing row takes the rest, copying value, style, format
			// and column span.
			if (spanHeight > vlh.Height)
			{
				spanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells)
				{
					int span = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + span; i++)
					{
						spanHeight += TargetGrid.Rows[i].Height;
						if (vlh.Y + spanHeight > vlg.Height)
						{
							spanHeight -= TargetGrid.Rows[i].Height;
							for (int j = 0; j < TargetGrid.Rows[rowIndex].Cells.Count; j++)
							{
								if (TargetGrid.Rows[rowIndex].Cells[j].RowSpan != span)
								{
									continue;
								}
								int rowsOnPage = i - rowIndex;
								PdfGridCell startCell = TargetGrid.Rows[rowIndex].Cells[j];
								startCell.RowSpan = (rowsOnPage == 0) ? 1 : rowsOnPage;
								PdfGridCell continuedCell = TargetGrid.Rows[i].Cells[j];
								continuedCell.RowSpan = span - rowsOnPage;
								continuedCell.StringFormat = TargetGrid.Rows[rowIndex].Cells[j].StringFormat;
								continuedCell.Style = TargetGrid.Rows[rowIndex].Cells[j].Style;
								continuedCell.ColumnSpan = TargetGrid.Rows[rowIndex].Cells[j].ColumnSpan;
								continuedCell.Value = TargetGrid.Rows[rowIndex].Cells[j].Value;
								TargetGrid.Rows[i - 1].RowSpanExists = false;
								continuedCell.IsRowMergeContinue = false;
								continuedCell.IsRowMergeStart = true;
							}
							break;
						}
					}
					// Reset per cell, so after this pass only the row's own height, or vlh.Y
					// itself, decides the fit below.
					spanHeight = 0f;
				}
			}
		}

		// A break height left from an earlier page takes precedence over the full row height.
		float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
		// A row taller than the whole page is drawn anyway: split across pages when allowed,
		// otherwise drawn in full and reported unfinished.
		if (height > vlg.Height)
		{
			if (TargetGrid.AllowCrossPages)
			{
				state.SetFinished(true);
				DrawRowWithBreak(ref state, row, height);
			}
			else
			{
				state.SetFinished(false);
				DrawRow(ref state, row, height);
			}
		}
		else if (vlh.Y + height > vlg.Height || vlh.Y + spanHeight > vlg.Height)
		{
			state.SetFinished(false);
		}
		else
		{
			state.SetFinished(true);
			DrawRow(ref state, row, height);
		}
		return state;
	}

	/// <summary>
	/// Draws what fits and stores in RowBreakHeight how far the row runs past the page bottom, for
	/// example vlh.Y 700, height 300 and page 842 gives 158.
	/// </summary>
	private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = vlh.Location;
		state.SetBounds(new RectangleF(location, SizeF.Empty));
		// When continuing a row that was already broken, vln is the page height, so vlh.Y later
		// advances by a full page instead of the row height.
		vln = (row.RowBreakHeight > 0f) ? vlg.Height : 0f;
		row.RowBreakHeight = vlh.Y + height - vlg.Height;
		foreach (PdfGridCell cell in row.Cells)
		{
			float cellHeight = cell.aiyr();
			// A cell whose aiyr height equals the row height resets the break: to zero for a
			// nested grid, otherwise to the overflow amount.
			if (cellHeight == height)
			{
				if (cell.Value is PdfGrid)
				{
					row.RowBreakHeight = 0f;
				}
				else
				{
					row.RowBreakHeight = vlh.Y + height - vlg.Height;
				}
			}
		}

		PdfStringLayoutResult stringResult = null;
		for (int i = vlj; i <= vlk; i++)
		{
			// True for a multi-column cell running past vlk, for example span 3 at column 4 with
			// vlk 5; its merged neighbours are then not marked.
			bool crossesGroup = (row.Cells[i].ColumnSpan + i > vlk + 1) && row.Cells[i].ColumnSpan > 1;
			if (!crossesGroup)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(TargetGrid.Columns[i].Width, (vln > 0f) ? vln : vlg.Height);
			// The column format applies only when the column's format is non-default and the
			// cell's format is default.
			if (!IsDefaultFormat(TargetGrid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = TargetGrid.Columns[i].Format;
			}
			stringResult = row.Cells[i].aiyd(vle, new RectangleF(location, size), crossesGroup);
			// When overflow remains, the cell is marked unfinished and keeps the remainder text,
			// or an empty string, for the next page.
			if (row.RowBreakHeight > 0f && stringResult != null)
			{
				row.Cells[i].FinishedDrawingCell = false;
				row.Cells[i].RemainingString = (stringResult.Remainder == null) ? string.Empty : stringResult.Remainder;
			}
			// The state stays finished only if every cell in the range finished.
			state.SetFinished(state.IsFinished() && row.Cells[i].FinishedDrawingCell);
			location.X += TargetGrid.Columns[i].Width;
		}
		vlh.Y += (vln > 0f) ? vln : height;
		state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	private void DrawRow(ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = vlh.Location;
		state.SetBounds(new RectangleF(location, SizeF.Empty));
		// Raised to fit any cell still carrying leftover text from a break.
		height = GetRowHeight(row, height);
		for (int i = vlj; i <= vlk; i++)
		{
			bool crossesGroup = i > vlk + 1 && row.Cells[i].ColumnSpan > 1;
			if (!crossesGroup)
			{
				for (int j = 1; j < row.Cells[i].ColumnSpan; j++)
				{
					row.Cells[i + j].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF(TargetGrid.Columns[i].Width, height);
			if (!IsDefaultFormat(TargetGrid.Columns[i].Format) && IsDefaultFormat(row.Cells[i].StringFormat))
			{
				row.Cells[i].StringFormat = TargetGrid.Columns[i].Format;
			}
			// With horizontal overflow, a cell spanning more than vlk columns while more cells
			// follow records vlk as the overflow index. Any akqa text from aiyd then goes into the
			// cell after that index, with the same format and style.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > vlk && vlk < row.Cells.Count - 1)
			{
				row.RowOverflowIndex = vlk;
			}
			PdfStringLayoutResult stringResult = row.Cells[i].aiyd(vle, new RectangleF(location, size), crossesGroup);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > vlk && stringResult != null && stringResult.akqa != null)
			{
				PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
				overflowCell.Value = stringResult.akqa;
				overflowCell.StringFormat = row.Cells[i].StringFormat;
				overflowCell.Style = row.Cells[i].Style;
			}
			location.X += TargetGrid.Columns[i].Width;
		}
		vlh.Y += height;
		state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
	}

	/// <summary>
	/// Returns the larger of the given height and the aiyr value of any in-range cell with
	/// RemainingString, for example 20 and a leftover cell of 35 gives 35.
	/// </summary>
	private float GetRowHeight(PdfGridRow row, float height)
	{
		float remainingHeight = 0f;
		for (int i = vlj; i <= vlk; i++)
		{
			if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
			{
				remainingHeight = Math.Max(remainingHeight, row.Cells[i].aiyr());
			}
		}
		return Math.Max(height, remainingHeight);
	}

	/// <summary>
	/// Raised only when RaiseBeginPageLayout is set; handlers can replace the bounds and start row,
	/// and Cancel is returned.
	/// </summary>
	private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
	{
		bool cancel = false;
		if (bmq().RaiseBeginPageLayout)
		{
			PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRowIndex);
			bmq().bct(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRowIndex = args.StartRowIndex;
		}
		return cancel;
	}

	private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
	{
		// The args are returned even when no event is raised, so callers can always read Cancel.
		PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
		if (bmq().RaiseEndPageLayout)
		{
			bmq().bct(args);
		}
		return args;
	}

	/// <summary>
	/// Compares format property by property against a newly built PdfStringFormat; format must not
	/// be null.
	/// </summary>
	private bool IsDefaultFormat(PdfStringFormat format)
	{
		PdfStringFormat defaultFormat = new PdfStringFormat();
		return format.Alignment == defaultFormat.Alignment
			&& format.CharacterSpacing == defaultFormat.CharacterSpacing
			&& format.ClipPath == defaultFormat.ClipPath
			&& format.FirstLineIndent == defaultFormat.FirstLineIndent
			&& format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor
			&& format.LineAlignment == defaultFormat.LineAlignment
			&& format.LineLimit == defaultFormat.LineLimit
			&& format.LineSpacing == defaultFormat.LineSpacing
			&& format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces
			&& format.NoClip == defaultFormat.NoClip
			&& format.ParagraphIndent == defaultFormat.ParagraphIndent
			&& format.RightToLeft == defaultFormat.RightToLeft
			&& format.SubSuperScript == defaultFormat.SubSuperScript
			&& format.WordSpacing == defaultFormat.WordSpacing
			&& format.WordWrap == defaultFormat.WordWrap;
	}

	/// <summary>
	/// Cuts the columns into ranges that fit vlh.Width at the last column still fitting. For
	/// example, widths 100, 100, 100 and 100 in 250 give {0,1} and {2,3}, and the remainder always
	/// ends the list.
	/// </summary>
	private void DetermineColumnDraw()
	{
		int start = 0;
		int end = 0;
		float width = 0f;
		float clientWidth = vlh.Width;
		for (int i = 0; i < TargetGrid.Columns.Count; i++)
		{
			width += TargetGrid.Columns[i].Width;
			if (width > clientWidth)
			{
				float groupWidth = 0f;
				for (int j = start; j <= i; j++)
				{
					groupWidth += TargetGrid.Columns[j].Width;
					if (groupWidth > clientWidth)
					{
						break;
					}
					end = j;
				}
				vli.Add(new int[] { start, end });
				start = end + 1;
				width = 0f;
			}
		}
		vli.Add(new int[] { start, TargetGrid.Columns.Count - 1 });
	}

	/// <summary>
	/// Uses the page after vlf, or a new one appended when vlf is last, and resets vlg, vle and vlh
	/// for it. Non-empty PaginateBounds set the top-left and height, and the width stays the client
	/// width.
	/// </summary>
	public PdfNewPage GetNextPage(PdfTextLayout format)
	{
		LanvoDex.PdfSection section = vlf.Section;
		PdfNewPage pdfNewPage = null;
		int index = section.qq(vlf);
		if (index != section.Count - 1)
		{
			pdfNewPage = section[index + 1];
		}
		else
		{
			pdfNewPage = section.Add();
		}
		vlg = (pdfNewPage != null) ? pdfNewPage.GetClientSize() : vle.ClientSize;
		vle = pdfNewPage.Canvas;
		vlh = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
		if (format.PaginateBounds != RectangleF.Empty)
		{
			vlh.X = format.PaginateBounds.X;
			vlh.Y = format.PaginateBounds.Y;
			vlh.Height = format.PaginateBounds.Size.Height;
		}
		return pdfNewPage;
	}

	private PdfGridLayoutFormat ConvertFormat(PdfTextLayout format)
	{
		// Returns a grid format unchanged, wraps any other format, and returns null for null.
		PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
		if (format != null && pdfGridLayoutFormat == null)
		{
			pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
		}
		return pdfGridLayoutFormat;
	}

	private PdfGridLayoutResult GetLayoutResult()
	{
		// Height runs from vlm down to the current vlh.Y, for example start Y 50 and vlh.Y 400
		// gives 350.
		RectangleF bounds = new RectangleF(vlm, new SizeF(vlh.Width, vlh.Y - vlm.Y));
		return new PdfGridLayoutResult(vlf, bounds);
	}

	internal partial class RowLayoutState
	{
		/// <summary>
		/// vlr holds the finished flag that LayoutRow sets and the Draw methods narrow.
		/// </summary>
		public bool IsFinished()
		{
			return this.vlr;
		}

		public void SetFinished(bool value)
		{
			this.vlr = value;
		}

		public RectangleF GetBounds()
		{
			return this.vls;
		}

		public void SetBounds(RectangleF value)
		{
			this.vls = value;
		}

		public RowLayoutState()
		{
			// Bounds start empty until a Draw method sets them.
			this.vls = default(RectangleF);
		}
	}
}
