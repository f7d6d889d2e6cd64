/*
 * Lays a PdfGrid out on a canvas or across the pages of a section, drawing header and data rows
 * one column range at a time. Layout picks the page, canvas and bounds, fills ztk with column
 * ranges, and hands off to LayoutRanges. LayoutRanges walks every row for each range and starts
 * new pages when a row does not fit. DrawRow decides whether a row fits and passes drawing to
 * DrawRowWithBreak or DrawRowCells, both of which move layoutBounds.Y down. The fields
 * currentPage, canvas, layoutBounds, layoutLocation, clientSize, rangeStart and rangeEnd carry
 * state between these steps, so Layout must set them before LayoutRanges reads them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal partial class PdfGridLayouter : GridLayoutBase {
	/// <summary>
	/// The as cast yields null when the object from ftn is not a PdfGrid.
	/// </summary>
	internal PdfGrid Grid
	{
		get {
			return ftn () as PdfGrid;
		}
	}

	internal PdfGridLayouter (PdfGrid grid)
		: base (grid)
	{
		// ztk holds [start, end] column index pairs, one per horizontal slice of the grid, and
		// Layout fills it.
		ztk = new List<int[]> ();
	}

	public void LayoutAt (PdfCanvas graphics, PointF location)
	{
		// The empty size gives a zero width, so Layout falls back to the canvas client width.
		RectangleF bounds = new RectangleF (location, SizeF.Empty);
		this.LayoutOnCanvas (graphics, bounds);
	}

	public void LayoutOnCanvas (PdfCanvas graphics, RectangleF bounds)
	{
		const int stringKey = 16;
		if (graphics == null) {
			throw new ArgumentNullException (PdfNamedAction
				.b ("zPPVdYxrfovu", stringKey));
		}
		// No Page is set, so when these params reach Layout it sizes from the canvas and
		// LayoutRanges skips every branch that needs param.Page.
		PdfLayoutParams layoutParams = new PdfLayoutParams ();
		layoutParams.Bounds = bounds;
		// The canvas is stored first because Layout reads this field when the params carry no
		// page.
		canvas = graphics;
		this.ftq (layoutParams);
	}

	protected override PdfLayoutResult Layout (PdfLayoutParams param)
	{
		const int stringKey = 15;
		if (param == null)
			throw new ArgumentNullException (PdfNamedAction
				.b ("zPPVdYxrfovu", stringKey));

		currentPage = param.Page;
		if (currentPage != null)
			clientSize = currentPage.GetClientSize ();
		else
			clientSize = canvas.ClientSize;

		canvas = ((currentPage != null) ? currentPage.Canvas : canvas);
		// The height always comes from the canvas client size. The width comes from the bounds
		// only when positive: a width of 0 on a 595-wide canvas gives 595.
		layoutBounds = new RectangleF (param.Bounds.Location, canvas.ClientSize);
		layoutBounds.Width = ((!(param.Bounds.Width > 0f)) ? layoutBounds.Width : param
			.Bounds.Width);
		layoutLocation = param.Bounds.Location;
		// Without horizontal overflow a single range covers all columns, e.g. [0, 4] for five
		// columns.
		if (!Grid.Style.AllowHorizontalOverflow) {
			Grid.bzh (layoutBounds);
			ztk.Add (new int[2] {
				0,
				Grid.Columns.Count - 1
			});
		}
		else {
			Grid.bzn ();
			ComputeColumnRanges ();
		}
		return LayoutRanges (param);
	}

	private PdfGridLayoutResult LayoutRanges (PdfLayoutParams param)
	{
		PdfGridLayoutFormat format = ToGridLayoutFormat (param.Format);
		PdfGridEndPageLayoutEventArgs endArgs = null;
		Dictionary<PdfPageBase, int[]> pages = new Dictionary<PdfPageBase, int[]> ();
		// Each range is a full top-to-bottom pass over the headers and rows, drawing only that
		// range's columns.
		foreach (int[] range in ztk) {
			rangeStart = range[0];
			rangeEnd = range[1];
			// Cancelling here abandons this range and every later one. Handlers may also rewrite
			// layoutBounds and startRowIndex through the refs.
			if (RaiseBeginPageLayout (currentPage, ref layoutBounds, ref startRowIndex)) {
				break;
			}
			foreach (PdfGridRow header in Grid.Headers) {
				DrawRow (header);
			}
			int rowIndex = 0;
			int rowCount = Grid.Rows.Count;
			foreach (PdfGridRow row in Grid.Rows) {
				rowIndex++;
				float startY = layoutBounds.Y;
				// Only the first range seen on each page is recorded; RemovePages later reorders
				// these pages.
				if (currentPage != null && !pages.ContainsKey (currentPage)) {
					pages.Add (currentPage, range);
				}
				RowLayoutState state = DrawRow (row);
				// DrawRow leaves Y unchanged when the row did not fit, which marks that nothing
				// was drawn.
				bool nothingDrawn = startY == layoutBounds.Y;
				// This loop runs only when paginating, and keeps drawing the rest of the row on
				// following pages until the row finishes, the end-page handler cancels, or nothing
				// was drawn.
				while (!state.Finished && param.Page != null) {
					PdfGridLayoutResult pageResult = CreateResult ();
					// A child grid that has moved past the starting page redraws its row's cells
					// over the paginate bounds. Adding ColumnSpan - 1 to i skips the columns a
					// merged cell covers.
					if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
						RectangleF cellBounds = new RectangleF (format.PaginateBounds.Location,
							new SizeF (param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int i = 0; i < row.Cells.Count; i++) {
							PdfGridCell cell = row.Cells[i];
							float width = Math.Max (cell.Width, row.Grid.Columns[i].Width);
							cell.caj (ref canvas, new RectangleF (cellBounds.Location, new SizeF (
								width, cellBounds.Height)));
							cellBounds.X += width;
							i += cell.ColumnSpan - 1;
						}
					}
					endArgs = RaiseEndPageLayout (pageResult);
					if (endArgs.Cancel || nothingDrawn) {
						break;
					}
					// Without cross-page rows, a new page is created only if rows remain, and the
					// loop exits; the redraw happens in the block below.
					if (!Grid.AllowCrossPages) {
						if (rowIndex < rowCount) {
							currentPage = CreateNextPage (format);
						}
						break;
					}
					currentPage = CreateNextPage (format);
					state = DrawRow (row);
				}
				// A row that did not fit at all is moved whole to a new page, with the headers
				// repeated if RepeatHeader is set. The old page's X offset is saved before
				// CreateNextPage resets layoutBounds, then added back.
				if (!state.Finished && param.Page != null && format.Layout != PdfLayoutType.OnePage
					&& nothingDrawn && !RaiseBeginPageLayout (currentPage, ref layoutBounds, ref startRowIndex)) {
					layoutLocation.X = layoutBounds.X;
					currentPage = CreateNextPage (format);
					layoutLocation.Y = layoutBounds.Y;
					layoutBounds.X += layoutLocation.X;
					if (Grid.RepeatHeader) {
						foreach (PdfGridRow header in Grid.Headers) {
							DrawRow (header);
						}
					}
					DrawRow (row);
				}
				// A nested grid can end on a later page, so layout continues from that page and
				// from the nested grid's bottom edge.
				if (row.NestedGridLayoutResult != null) {
					currentPage = row.NestedGridLayoutResult.Page;
					canvas = currentPage.Canvas;
					layoutLocation = row.NestedGridLayoutResult.Bounds.Location;
					layoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != currentPage) {
						PdfSection section = currentPage.Section;
						// The pages after param.Page up to and including currentPage get the row's
						// cells redrawn. For section indices 2 and 4 that means pages 3 and 4,
						// with page 4 drawn only down to the nested grid's bottom.
						int firstIndex = section.ahyc (param.Page) + 1;
						int lastIndex = section.ahyc (currentPage);
						for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++) {
							PdfCanvas pageCanvas = section[pageIndex].Canvas;
							PointF location = format.PaginateBounds.Location;
							float height = pageIndex == lastIndex
								? row.NestedGridLayoutResult.Bounds.Bottom
								: layoutBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
								location.X += param.Bounds.X;
							}
							for (int i = 0; i < row.Cells.Count; i++) {
								PdfGridCell cell = row.Cells[i];
								float width = Math.Max (cell.Width, row.Grid.Columns[i].Width);
								cell.caj (ref pageCanvas, new RectangleF (location, new SizeF (width, height)));
								location.X += width;
								i += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// A new page is started between ranges, but not after the last one, and only when
			// paginating with a layout other than OnePage.
			if (ztk.IndexOf (range) < ztk.Count - 1 && param.Page != null
				&& format.Layout != PdfLayoutType.OnePage) {
				currentPage = CreateNextPage (format);
			}
		}
		PdfGridLayoutResult result = CreateResult ();
		// With NextPage overflow the recorded pages are reordered once all ranges are drawn.
		if (Grid.Style.AllowHorizontalOverflow
			&& Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage) {
			RemovePages (pages);
		}
		RaiseEndPageLayout (result);
		return result;
	}

	/// <summary>
	/// Detaches every recorded page and removes it from the document, then passes the PdfNewPage
	/// instances to aow by stepping through the list. With 6 pages and 2 ranges the step is 3,
	/// giving list indices 0, 3, 1, 4, 2, 5. Indices already back in the document are skipped.
	/// </summary>
	private void RemovePages (Dictionary<PdfPageBase, int[]> pages)
	{
		PdfDocumentBase document = currentPage.Document;
		List<PdfPageBase> list = new List<PdfPageBase> ();
		foreach (PdfPageBase key in pages.Keys) {
			key.Section = null;
			list.Add (key);
			document.Pages.Remove (key);
		}

		for (int i = 0; i < pages.Count; i++) {
			int step = Math.Max (1, pages.Count / ztk.Count);
			for (int j = i; j < pages.Count; j += step) {
				PdfPageBase page = list[j];
				if (document.Pages.IndexOf (page) == -1 && page is PdfNewPage) {
					document.Pages.aow (page as PdfNewPage);
				}
			}
		}
	}

	/// <summary>
	/// Returns Finished false when the row must go to another page. A row span taller than the
	/// layout area is first split at the row that crosses the client bottom. Example: span 4
	/// starting at row 10 that crosses at row 12 gives keptRows 2, so row 10 keeps span 2 and row
	/// 12 becomes a merge start with span 2 plus copies of the value, style and formats.
	/// </summary>
	private RowLayoutState DrawRow (PdfGridRow row)
	{
		RowLayoutState state = new RowLayoutState ();
		float spanHeight = 0f;
		if (row.RowSpanExists) {
			int span = 0;
			// Grid.Rows must hold at least rowIndex + span rows, or the indexing below goes out of
			// range.
			int rowIndex = Grid.Rows.IndexOf (row);
			foreach (PdfGridCell cell in row.Cells) {
				span = Math.Max (span, cell.RowSpan);
			}
			for (int i = rowIndex; i < rowIndex + span; i++) {
				spanHeight += Grid.Rows[i].Height;
			}
			if (spanHeight > layoutBounds.Height) {
				spanHeight = 0f;
				foreach (PdfGridCell cell in row.Cells) {
					span = cell.RowSpan;
					for (int i = rowIndex; i < rowIndex + span; i++) {
						spanHeight += Grid.Rows[i].Height;
						if (layoutBounds.Y + spanHeight > clientSize.Height) {
							for (int column = 0; column < Grid.Rows[rowIndex].Cells.Count; column++) {
								if (Grid.Rows[rowIndex].Cells[column].RowSpan != span) {
									continue;
								}
								int keptRows = i - rowIndex;
								Grid.Rows[rowIndex].Cells[column].RowSpan = keptRows == 0 ? 1 : keptRows;
								Grid.Rows[i].Cells[column].RowSpan = span - keptRows;
								Grid.Rows[i].Cells[column].StringFormat = Grid.Rows[rowIndex].Cells[column].StringFormat;
								Grid.Rows[i].Cells[column].Style = Grid.Rows[rowIndex].Cells[column].Style;
								Grid.Rows[i].Cells[column].ColumnSpan = Grid.Rows[rowIndex].Cells[column].ColumnSpan;
								Grid.Rows[i].Cells[column].Value = Grid.Rows[rowIndex].Cells[column].Value;
								Grid.Rows[i - 1].RowSpanExists = false;
								Grid.Rows[i].Cells[column].IsRowMergeContinue = false;
								Grid.Rows[i].Cells[column].IsRowMergeStart = true;
							}
							break;
						}
					}
					spanHeight = 0f;
				}
			}
		}

		// A positive RowBreakHeight means this row is the remainder of a row broken on an earlier
		// page.
		float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
		// A row taller than the whole page is drawn with a break when cross-page rows are allowed.
		// Otherwise its cells are drawn at full height but the row is reported as unfinished.
		if (height > clientSize.Height) {
			if (Grid.AllowCrossPages) {
				state.Finished = true;
				DrawRowWithBreak (ref state, row, height);
			}
			else {
				state.Finished = false;
				DrawRowCells (ref state, row, height);
			}
		}
		else if (layoutBounds.Y + height > clientSize.Height
			|| layoutBounds.Y + spanHeight > clientSize.Height) {
			state.Finished = false;
		}
		else {
			state.Finished = true;
			DrawRowCells (ref state, row, height);
		}
		return state;
	}

	private void DrawRowWithBreak (ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = layoutBounds.Location;
		state.Bounds = new RectangleF (location, SizeF.Empty);
		// Both branches of the size below use the full client height. This value only chooses how
		// far Y moves at the end.
		pendingRowBreakHeight = row.RowBreakHeight > 0f ? clientSize.Height : 0f;
		// The overflow past the page bottom is kept for the next call. For Y 700, height 300 and
		// client height 842 it is 158.
		row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
		foreach (PdfGridCell cell in row.Cells) {
			float cellHeight = cell.cay ();
			// A cell as tall as the row that holds a nested grid clears RowBreakHeight.
			if (cellHeight == height) {
				if (cell.Value is PdfGrid)
					row.RowBreakHeight = 0f;
				else
					row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
			}
		}

		for (int column = rangeStart; column <= rangeEnd; column++) {
			// The span counts as overflowing when it runs past rangeEnd: column 3 with span 3 and
			// rangeEnd 4 gives 6 > 5. Such a span does not mark its neighbours as merge
			// continuations.
			bool overflowSpan = row.Cells[column].ColumnSpan + column > rangeEnd + 1
				&& row.Cells[column].ColumnSpan > 1;
			if (!overflowSpan) {
				for (int i = 1; i < row.Cells[column].ColumnSpan; i++) {
					row.Cells[column + i].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF (Grid.Columns[column].Width,
				pendingRowBreakHeight > 0f ? pendingRowBreakHeight : clientSize.Height);
			// The column's format is applied only while the cell still has the default format, so
			// formats set on the cell win.
			if (!IsDefaultFormat (Grid.Columns[column].Format)
				&& IsDefaultFormat (row.Cells[column].StringFormat)) {
				row.Cells[column].StringFormat = Grid.Columns[column].Format;
			}
			PdfStringLayoutResult stringResult = row.Cells[column]
				.cak (canvas, new RectangleF (location, size), overflowSpan);
			// Leftover text is kept so the cell can resume on the next page; a null remainder
			// becomes an empty string.
			if (row.RowBreakHeight > 0f && stringResult != null) {
				row.Cells[column].FinishedDrawingCell = false;
				row.Cells[column].RemainingString = stringResult.Remainder == null
					? string.Empty : stringResult.Remainder;
			}
			// Once false, Finished stays false, so the row is finished only if every cell in the
			// range finished.
			state.Finished = (!state.Finished)
				? state.Finished : row.Cells[column]
				.FinishedDrawingCell;
			location.X += Grid.Columns[column].Width;
		}

		layoutBounds.Y += ((!(pendingRowBreakHeight > 0f)) ? height : pendingRowBreakHeight);
		// The size is set from the end location's coordinates rather than a width and height
		// difference.
		state.Bounds = new RectangleF (state.Bounds.Location, new SizeF (location.X,
			location.Y));
	}

	private void DrawRowCells (ref RowLayoutState state, PdfGridRow row, float height)
	{
		PointF location = layoutBounds.Location;
		state.Bounds = new RectangleF (location, SizeF.Empty);
		// Cells still carrying leftover text can grow the row past its nominal height.
		height = GetRowHeight (row, height);
		for (int column = rangeStart; column <= rangeEnd; column++) {
			bool overflowSpan = column > rangeEnd + 1 && row.Cells[column].ColumnSpan > 1;
			if (!overflowSpan) {
				for (int i = 1; i < row.Cells[column].ColumnSpan; i++) {
					row.Cells[column + i].IsCellMergeContinue = true;
				}
			}
			SizeF size = new SizeF (Grid.Columns[column].Width, height);
			if (!IsDefaultFormat (Grid.Columns[column].Format)
				&& IsDefaultFormat (row.Cells[column].StringFormat)) {
				row.Cells[column].StringFormat = Grid.Columns[column].Format;
			}
			// With horizontal overflow, rangeEnd is remembered so text cut off at the range edge
			// can be moved into the next column's cell.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[column].ColumnSpan > rangeEnd
				&& rangeEnd < row.Cells.Count - 1) {
				row.RowOverflowIndex = rangeEnd;
			}
			PdfStringLayoutResult stringResult = row.Cells[column]
				.cak (canvas, new RectangleF (location, size), overflowSpan);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0
				&& row.Cells[column].ColumnSpan > rangeEnd && stringResult != null
				&& stringResult.ajvl != null) {
				// The moved text keeps the source cell's format and style for the next range's
				// pass.
				row.Cells[row.RowOverflowIndex + 1].Value = stringResult.ajvl;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[column].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[column].Style;
			}
			location.X += Grid.Columns[column].Width;
		}

		layoutBounds.Y += height;
		state.Bounds = new RectangleF (state.Bounds.Location, new SizeF (location.X,
			location.Y));
	}

	/// <summary>
	/// Returns the larger of the given height and the cay value of the range's cells that still
	/// hold leftover text: height 20 with one such cell at 35 gives 35.
	/// </summary>
	private float GetRowHeight (PdfGridRow row, float height)
	{
		float result;
		int num;
		for (num = rangeStart, result = 0f; num <= rangeEnd; num++) {
			if (string.IsNullOrEmpty (row.Cells[num].RemainingString)) {
				continue;
			}

			result = Math.Max (result, row.Cells[num].cay ());
		}

		return Math.Max (height, result);
	}

	/// <summary>
	/// When begin events are off, no args are built and the layout is never cancelled. Otherwise
	/// the handler's bounds and start row are copied back through the refs.
	/// </summary>
	private bool RaiseBeginPageLayout (PdfPageBase page, ref RectangleF bounds, ref int startRow)
	{
		if (!ftn ().RaiseBeginPageLayout)
			return false;
		PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new
			PdfGridBeginPageLayoutEventArgs (bounds, page, startRow);
		ftn ().bpe (pdfGridBeginPageLayoutEventArgs);
		bool cancel = pdfGridBeginPageLayoutEventArgs.Cancel;
		bounds = pdfGridBeginPageLayoutEventArgs.Bounds;
		startRow = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
		return cancel;
	}

	/// <summary>
	/// The args are returned even when the event is not raised, so callers can always read Cancel.
	/// </summary>
	private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout (PdfLayoutResult result)
	{
		PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new
			PdfGridEndPageLayoutEventArgs (result);
		if (ftn ().RaiseEndPageLayout) {
			ftn ().bpe (pdfGridEndPageLayoutEventArgs);
		}

		return pdfGridEndPageLayoutEventArgs;
	}

	/// <summary>
	/// Compares fifteen properties against a freshly built PdfStringFormat. The format must not be
	/// null.
	/// </summary>
	private bool IsDefaultFormat (PdfStringFormat format)
	{
		PdfStringFormat pdfStringFormat = new PdfStringFormat ();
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
	/// Packs columns greedily into ranges no wider than the layout width. For width 500 and columns
	/// 200, 200, 200, 100, the sum passes 500 at column 2, giving range [0, 1]. The running sum
	/// restarts at 0, column 3 adds 100, and the final add makes [2, 3].
	/// </summary>
	private void ComputeColumnRanges ()
	{
		int start = 0;
		int end = 0;
		float width = 0f;
		float pageWidth = layoutBounds.Width;
		for (int column = 0; column < Grid.Columns.Count; column++) {
			width += Grid.Columns[column].Width;
			if (!(width > pageWidth)) {
				continue;
			}

			float fitted = 0f;
			for (int i = start; i <= column; i++) {
				fitted += Grid.Columns[i].Width;
				if (fitted > pageWidth) {
					break;
				}
				end = i;
			}

			ztk.Add (new int[2] {
				start,
				end
			});
			start = end + 1;
			width = 0f;
		}

		ztk.Add (new int[2] {
			start,
			Grid.Columns.Count - 1
		});
	}

	/// <summary>
	/// Reuses the next existing page in the section when there is one; otherwise it takes the page
	/// from ahyh. currentPage must belong to a section.
	/// </summary>
	public PdfNewPage CreateNextPage (PdfTextLayout format)
	{
		PdfSection pdfSection = currentPage.Section;
		PdfNewPage pdfNewPage = null;
		int num = pdfSection.ahyc (currentPage);
		if (num != pdfSection.Count - 1) {
			pdfNewPage = pdfSection[num + 1];
		}
		else {
			pdfNewPage = pdfSection.ahyh ();
		}

		canvas = pdfNewPage.Canvas;
		layoutBounds = new RectangleF (PointF.Empty, pdfNewPage.GetClientSize ());
		// Paginate bounds override X, Y and height, while the width stays at the page's client
		// width.
		if (format.PaginateBounds != RectangleF.Empty) {
			layoutBounds.X = format.PaginateBounds.X;
			layoutBounds.Y = format.PaginateBounds.Y;
			layoutBounds.Height = format.PaginateBounds.Size.Height;
		}

		return pdfNewPage;
	}

	/// <summary>
	/// A null format yields null, and a PdfGridLayoutFormat is returned as is; any other format is
	/// wrapped.
	/// </summary>
	private PdfGridLayoutFormat ToGridLayoutFormat (PdfTextLayout format)
	{
		PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
		if (format == null || pdfGridLayoutFormat != null) {
			return pdfGridLayoutFormat;
		}

		return new PdfGridLayoutFormat (format);
	}

	private PdfGridLayoutResult CreateResult ()
	{
		// The height is the distance drawn since layoutLocation: a location Y of 50 with
		// layoutBounds.Y at 400 gives 350.
		RectangleF bounds = new RectangleF (layoutLocation, new SizeF (layoutBounds.Width, layoutBounds.Y
			- layoutLocation.Y));
		return new PdfGridLayoutResult (currentPage, bounds);
	}

	/// <summary>
	/// Carries one row draw's outcome; the drawing methods fill it by ref.
	/// </summary>
	internal class RowLayoutState {
		private bool finished;

		private RectangleF bounds;

		public bool Finished
		{
			get {
				return finished;
			}
			set {
				finished = value;
			}
		}

		public RectangleF Bounds
		{
			get {
				return bounds;
			}
			set {
				bounds = value;
			}
		}

		public RowLayoutState ()
		{
			bounds = new RectangleF ();
		}
	}
}
