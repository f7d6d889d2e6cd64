/// <summary>
/// Lays out a grid's header and data rows onto a canvas or across PDF pages, splitting the columns
/// into horizontal bands when horizontal overflow is allowed. LayoutGrid picks the page, canvas and
/// bounds and builds the bands, then LayoutRows draws each band's headers and rows through DrawRow
/// and calls NextPage when a row does not fit. The fields canvas, currentPage, clientSize and
/// layoutBounds are shared state: drawing a row advances layoutBounds.Y, and NextPage resets all
/// four for the new page. Begin and end page events can move the bounds, change the start row or
/// cancel, and ReorderPages regroups the band pages when overflow goes to the next page.
/// </summary>
internal class GridLayouter : PdfLayoutEngine {
	private LanvoDex.Graphics.PdfCanvas canvas;
	private LanvoDex.PdfPageBase currentPage;
	private System.Drawing.SizeF clientSize;
	private System.Drawing.RectangleF layoutBounds;
	/// <summary>
	/// Each entry is an inclusive {first, last} pair of column indices for one band.
	/// </summary>
	private System.Collections.Generic.List<int[]> columnSpans;
	private int firstColumn;
	private int lastColumn;
	/// <summary>
	/// Only passed by ref to the begin-page event, so handlers can change it.
	/// </summary>
	private int startRowIndex;
	/// <summary>
	/// Top-left of the area drawn on the current page; GetLayoutResult measures the result height
	/// from its Y.
	/// </summary>
	private System.Drawing.PointF overflowOrigin;
	/// <summary>
	/// Set by DrawRowWithBreak; it is nonzero while a broken row is being continued, and then that
	/// slice uses the full client height.
	/// </summary>
	private float lastPageHeight;

	// LanvoDex.Grid.PdfGrid
	internal LanvoDex.Grid.PdfGrid GetGrid() {
		// The as-cast yields null if the laid-out widget is not a PdfGrid.
		return LayoutWidget() as LanvoDex.Grid.PdfGrid;
	}

	internal GridLayouter(LanvoDex.Grid.PdfGrid grid) : base(grid) {
		columnSpans = new System.Collections.Generic.List<int[]>();
	}

	public void DrawAtPoint(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location) {
		// The empty size makes LayoutGrid fall back to the canvas client width, because a width of
		// 0 is not positive.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		DrawInBounds(graphics, bounds);
	}

	public void DrawInBounds(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds) {
		if (graphics == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
		param.Bounds = bounds;
		// Must be set before LayoutCore, because LayoutGrid falls back to this canvas when the
		// parameters carry no page.
		canvas = graphics;
		LayoutCore(param);
	}

	protected override LanvoDex.Graphics.PdfLayoutResult LayoutGrid(LanvoDex.Graphics.PdfLayoutParams param) {
		if (param == null) {
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		ToGridFormat(param.Format);
		currentPage = param.Page;
		// With no page, every pagination branch in LayoutRows is skipped, since they test
		// param.Page.
		clientSize = currentPage != null ? currentPage.GetClientSize() : canvas.ClientSize;
		canvas = currentPage != null ? currentPage.Canvas : canvas;
		// The height always comes from the canvas, and the width comes from the bounds only if
		// positive. Example: bounds (10,20,0,0) on a 500x700 canvas give (10,20,500,700).
		layoutBounds = new System.Drawing.RectangleF(param.Bounds.Location, canvas.ClientSize);
		layoutBounds.Width = param.Bounds.Width > 0f ? param.Bounds.Width : layoutBounds.Width;
		overflowOrigin = param.Bounds.Location;
		if (GetGrid().Style.AllowHorizontalOverflow) {
			GetGrid().fsl();
			DetermineColumnSpans();
		} else {
			// Without overflow there is one band over all columns, e.g. {0,4} for five columns.
			// With no columns it is {0,-1}, so the column loops run zero times.
			GetGrid().fsf(layoutBounds);
			int[] span = new int[2];
			span[1] = GetGrid().Columns.Count - 1;
			columnSpans.Add(span);
		}
		return LayoutRows(param);
	}

	private LanvoDex.Grid.PdfGridLayoutResult LayoutRows(LanvoDex.Graphics.PdfLayoutParams param) {
		LanvoDex.Grid.PdfGridLayoutFormat format = ToGridFormat(param.Format);
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs endArgs = null;
		LanvoDex.Grid.PdfGridLayoutResult result = null;
		// Records the band that was active when each page was first reached; only ReorderPages
		// reads it.
		System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase,int[]> pageSpans = new System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase,int[]>();
		foreach (int[] span in columnSpans) {
			firstColumn = span[0];
			lastColumn = span[1];
			// A cancelling handler stops all remaining bands.
			if (RaiseBeginPageLayout(currentPage, ref layoutBounds, ref startRowIndex)) {
				result = new LanvoDex.Grid.PdfGridLayoutResult(currentPage, layoutBounds);
				break;
			}
			// Headers are drawn at the top of every band, and their completion state is ignored.
			foreach (LanvoDex.Grid.PdfGridRow header in GetGrid().Headers) {
				DrawRow(header);
			}
			int rowIndex = 0;
			int rowCount = GetGrid().Rows.Count;
			foreach (LanvoDex.Grid.PdfGridRow row in GetGrid().Rows) {
				rowIndex++;
				float rowStartY = layoutBounds.Y;
				if (currentPage != null && !pageSpans.ContainsKey(currentPage)) {
					pageSpans.Add(currentPage, span);
				}
				GridLayouter.RowLayoutState state = DrawRow(row);
				// True when DrawRow rejected the row without drawing it, because it did not fit
				// the remaining space.
				bool nothingDrawn = rowStartY == layoutBounds.Y;
				while (!state.Completed && param.Page != null) {
					LanvoDex.Grid.PdfGridLayoutResult pageResult = GetLayoutResult();
					// For a child grid that has moved to a later page, each parent cell is redrawn
					// by fti at the paginate location, offset by the bounds X. The width is the
					// larger of the cell and column widths, and columns covered by ColumnSpan are
					// skipped (span 3 at index 0 jumps to index 3).
					if (param.Page != currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
						System.Drawing.RectangleF cellBounds = new System.Drawing.RectangleF(format.PaginateBounds.Location, new System.Drawing.SizeF(param.Bounds.Width, pageResult.Bounds.Height));
						cellBounds.X += param.Bounds.X;
						for (int index = 0; index < row.Cells.Count; index++) {
							LanvoDex.Grid.PdfGridCell cell = row.Cells[index];
							float width = System.Math.Max(cell.Width, row.Grid.Columns[index].Width);
							cell.fti(ref canvas, new System.Drawing.RectangleF(cellBounds.Location, new System.Drawing.SizeF(width, cellBounds.Height)));
							cellBounds.X += width;
							index += cell.ColumnSpan - 1;
						}
					}
					endArgs = RaiseEndPageLayout(pageResult);
					// A row that drew nothing is handled after this loop by moving to a fresh
					// page.
					if (endArgs.Cancel || nothingDrawn) {
						break;
					}
					// Without cross-page rows, the layout moves to a new page only if more rows
					// follow, and then leaves the retry loop.
					if (!GetGrid().AllowCrossPages) {
						if (rowIndex < rowCount) {
							currentPage = NextPage(format);
						}
						break;
					}
					currentPage = NextPage(format);
					// Continues the row using the RowBreakHeight that DrawRowWithBreak left
					// behind.
					state = DrawRow(row);
				}
				if (!state.Completed && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage && nothingDrawn) {
					// The current X is kept so that the new page's bounds keep the same horizontal
					// offset after the begin event. overflowOrigin.Y then restarts the result
					// height at the new top.
					overflowOrigin.X = layoutBounds.X;
					currentPage = NextPage(format);
					RaiseBeginPageLayout(currentPage, ref layoutBounds, ref startRowIndex);
					overflowOrigin.Y = layoutBounds.Y;
					layoutBounds.X += overflowOrigin.X;
					if (GetGrid().RepeatHeader) {
						foreach (LanvoDex.Grid.PdfGridRow header in GetGrid().Headers) {
							DrawRow(header);
						}
					}
					DrawRow(row);
				}
				// A nested grid may have ended on a later page, so drawing resumes from its page,
				// canvas and bottom edge.
				if (row.NestedGridLayoutResult != null) {
					currentPage = row.NestedGridLayoutResult.Page;
					canvas = currentPage.Canvas;
					overflowOrigin = row.NestedGridLayoutResult.Bounds.Location;
					layoutBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
					if (param.Page != currentPage) {
						LanvoDex.PdfSection section = currentPage.Section;
						// Redraws the parent row's cells on every page after the start page up to
						// the nested grid's page. Example: start at section index 2 and current at
						// 4 give pages 3 and 4. The last page uses the nested bottom as the
						// height, and earlier pages use the full layout height.
						int firstPage = section.dap(param.Page) + 1;
						int lastPage = section.dap(currentPage);
						for (int pageIndex = firstPage; pageIndex < lastPage + 1; pageIndex++) {
							LanvoDex.Graphics.PdfCanvas pageCanvas = section[pageIndex].Canvas;
							System.Drawing.PointF location = format.PaginateBounds.Location;
							float height = pageIndex == lastPage ? row.NestedGridLayoutResult.Bounds.Bottom : layoutBounds.Height;
							if (row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
								location.X += param.Bounds.X;
							}
							for (int index = 0; index < row.Cells.Count; index++) {
								LanvoDex.Grid.PdfGridCell cell = row.Cells[index];
								float width = System.Math.Max(cell.Width, row.Grid.Columns[index].Width);
								cell.fti(ref pageCanvas, new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, height)));
								location.X += width;
								index += cell.ColumnSpan - 1;
							}
						}
					}
				}
			}
			// Every band but the last starts a new page, so each band begins at the top.
			if (columnSpans.IndexOf(span) < columnSpans.Count - 1 && param.Page != null && format.Layout != LanvoDex.Graphics.PdfLayoutType.OnePage) {
				currentPage = NextPage(format);
			}
		}
		result = GetLayoutResult();
		// Pages are regrouped only when overflow goes to the next page; otherwise the band pages
		// stay in the order they were drawn.
		if (GetGrid().Style.AllowHorizontalOverflow && GetGrid().Style.HorizontalOverflowType == LanvoDex.Tables.PdfHorizontalOverflowType.NextPage) {
			ReorderPages(pageSpans);
		}
		// The final end event is raised even without pages, and its Cancel is ignored.
		RaiseEndPageLayout(result);
		return result;
	}

	/// <summary>
	/// Removes every recorded page from the document and re-adds them by stride. Example: six pages
	/// and two bands give step 3 and order 0,3,1,4,2,5, so page k of the first band sits next to
	/// page k of the second band. Only PdfNewPage instances are re-added.
	/// </summary>
	private void ReorderPages(System.Collections.Generic.Dictionary<LanvoDex.PdfPageBase,int[]> pageSpans) {
		if (pageSpans.Count == 0) {
			return;
		}
		LanvoDex.PdfDocumentBase document = currentPage.Document;
		System.Collections.Generic.List<LanvoDex.PdfPageBase> pages = new System.Collections.Generic.List<LanvoDex.PdfPageBase>();
		foreach (LanvoDex.PdfPageBase page in pageSpans.Keys) {
			// Each page is detached from its section before it is removed from the document.
			page.Section = null;
			pages.Add(page);
			document.Pages.Remove(page);
		}
		int step = System.Math.Max(1, pageSpans.Count / columnSpans.Count);
		for (int start = 0; start < pageSpans.Count; start++) {
			for (int index = start; index < pageSpans.Count; index += step) {
				LanvoDex.PdfPageBase page = pages[index];
				if (document.Pages.IndexOf(page) == -1 && page is LanvoDex.PdfNewPage) {
					document.Pages.Add(page as LanvoDex.PdfNewPage);
				}
			}
		}
	}

	/// <summary>
	/// Decides whether the row fits and draws it. Completed false tells LayoutRows that the row, or
	/// part of it, must go to another page.
	/// </summary>
	private GridLayouter.RowLayoutState DrawRow(LanvoDex.Grid.PdfGridRow row) {
		GridLayouter.RowLayoutState state = new GridLayouter.RowLayoutState();
		float spanHeight = 0f;
		// Sums the heights of the rows covered by the tallest row span. Example: spans 1 and 3 at
		// row 4 add rows 4, 5 and 6. The spans are assumed to end within the grid's rows.
		if (row.RowSpanExists) {
			int maxSpan = 0;
			int rowIndex = GetGrid().Rows.IndexOf(row);
			foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
				maxSpan = System.Math.Max(maxSpan, cell.RowSpan);
			}
			for (int index = rowIndex; index < rowIndex + maxSpan; index++) {
				spanHeight += GetGrid().Rows[index].Height;
			}
			// The merged block is taller than the bounds, so each span is cut where the page
			// bottom falls. Example: RowSpan 4 from row 10, where row 12 would cross the bottom,
			// gives drawnRows 2. The start cell keeps span 2, and row 12's cell gets span 2 plus
			// the value, format and style, and becomes a new merge start.
			if (spanHeight > layoutBounds.Height) {
				spanHeight = 0f;
				foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
					int rowSpan = cell.RowSpan;
					for (int splitIndex = rowIndex; splitIndex < rowIndex + rowSpan; splitIndex++) {
						spanHeight += GetGrid().Rows[splitIndex].Height;
						if (layoutBounds.Y + spanHeight > clientSize.Height) {
							spanHeight -= GetGrid().Rows[splitIndex].Height;
							for (int column = 0; column < GetGrid().Rows[rowIndex].Cells.Count; column++) {
								if (GetGrid().Rows[rowIndex].Cells[column].RowSpan != rowSpan) {
									continue;
								}
								int drawnRows = splitIndex - rowIndex;
								LanvoDex.Grid.PdfGridCell startCell = GetGrid().Rows[rowIndex].Cells[column];
								startCell.RowSpan = drawnRows == 0 ? 1 : drawnRows;
								LanvoDex.Grid.PdfGridCell continueCell = GetGrid().Rows[splitIndex].Cells[column];
								continueCell.RowSpan = rowSpan - drawnRows;
								continueCell.StringFormat = startCell.StringFormat;
								continueCell.Style = startCell.Style;
								continueCell.ColumnSpan = startCell.ColumnSpan;
								continueCell.Value = startCell.Value;
								GetGrid().Rows[splitIndex - 1].RowSpanExists = false;
								continueCell.IsRowMergeContinue = false;
								continueCell.IsRowMergeStart = true;
							}
							break;
						}
					}
					spanHeight = 0f;
				}
			}
		}
		// A row that is continuing after a break uses only its leftover height.
		float height = row.RowBreakHeight > 0f ? row.RowBreakHeight : row.Height;
		// A row taller than a whole page is sliced when cross-page rows are allowed. Otherwise it
		// is drawn at full height and reported as incomplete.
		if (height > clientSize.Height) {
			if (GetGrid().AllowCrossPages) {
				state.Completed = true;
				DrawRowWithBreak(ref state, row, height);
			} else {
				state.Completed = false;
				DrawRowCells(ref state, row, height);
			}
		} else if (layoutBounds.Y + height > clientSize.Height || layoutBounds.Y + spanHeight > clientSize.Height) {
			state.Completed = false;
		} else {
			state.Completed = true;
			DrawRowCells(ref state, row, height);
		}
		return state;
	}

	private void DrawRowWithBreak(ref GridLayouter.RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height) {
		System.Drawing.PointF location = layoutBounds.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// Must run before RowBreakHeight is overwritten on the next line, because it detects a
		// continuation from the old value.
		lastPageHeight = row.RowBreakHeight > 0f ? clientSize.Height : 0f;
		// Leftover height for the next page. Example: Y 600, height 900 and client 800 leave 700.
		// The next call then sees 700 > 0, sets lastPageHeight to 800 and sizes the cells at 800.
		row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
		foreach (LanvoDex.Grid.PdfGridCell cell in row.Cells) {
			float cellHeight = cell.ftx();
			// When the tallest cell holds a nested grid, the row break is cleared.
			if (cellHeight == height) {
				if (cell.Value is LanvoDex.Grid.PdfGrid) {
					row.RowBreakHeight = 0f;
				} else {
					row.RowBreakHeight = layoutBounds.Y + height - clientSize.Height;
				}
			}
		}
		for (int index = firstColumn; index <= lastColumn; index++) {
			// True when a merged cell runs past the band's last column. Example: band {0,3} with a
			// span of 3 at index 2 gives 5 > 4.
			bool spansBeyond = row.Cells[index].ColumnSpan + index > lastColumn + 1 && row.Cells[index].ColumnSpan > 1;
			if (!spansBeyond) {
				for (int offset = 1; offset < row.Cells[index].ColumnSpan; offset++) {
					row.Cells[index + offset].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(GetGrid().Columns[index].Width, lastPageHeight > 0f ? lastPageHeight : clientSize.Height);
			// The column format is applied only while the cell still has the default format.
			if (!IsDefaultFormat(GetGrid().Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat)) {
				row.Cells[index].StringFormat = GetGrid().Columns[index].Format;
			}
			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[index].ftj(canvas, new System.Drawing.RectangleF(location, size), spansBeyond);
			// Unfinished text is saved so that the next slice can continue it.
			if (row.RowBreakHeight > 0f && layoutResult != null) {
				row.Cells[index].FinishedDrawingCell = false;
				row.Cells[index].RemainingString = layoutResult.Remainder == null ? string.Empty : layoutResult.Remainder;
			}
			// Completed stays true only if every cell in the band finished drawing.
			state.Completed = state.Completed && row.Cells[index].FinishedDrawingCell;
			location.X += GetGrid().Columns[index].Width;
		}
		layoutBounds.Y += lastPageHeight > 0f ? lastPageHeight : height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
	}

	private void DrawRowCells(ref GridLayouter.RowLayoutState state, LanvoDex.Grid.PdfGridRow row, float height) {
		System.Drawing.PointF location = layoutBounds.Location;
		state.Bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		// Grows the height to fit any cell that carries leftover text from an earlier slice.
		height = GetRowHeight(row, height);
		for (int index = firstColumn; index <= lastColumn; index++) {
			bool spansBeyond = index > lastColumn + 1 && row.Cells[index].ColumnSpan > 1;
			if (!spansBeyond) {
				for (int offset = 1; offset < row.Cells[index].ColumnSpan; offset++) {
					row.Cells[index + offset].IsCellMergeContinue = true;
				}
			}
			System.Drawing.SizeF size = new System.Drawing.SizeF(GetGrid().Columns[index].Width, height);
			if (!IsDefaultFormat(GetGrid().Columns[index].Format) && IsDefaultFormat(row.Cells[index].StringFormat)) {
				row.Cells[index].StringFormat = GetGrid().Columns[index].Format;
			}
			// A merged cell that spills past this band records the band's last column. Any
			// overflow text in cci then moves, with its format and style, into the next column's
			// cell so that the next band continues it.
			if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[index].ColumnSpan > lastColumn && lastColumn < row.Cells.Count - 1) {
				row.RowOverflowIndex = lastColumn;
			}
			LanvoDex.Graphics.PdfStringLayoutResult layoutResult = row.Cells[index].ftj(canvas, new System.Drawing.RectangleF(location, size), spansBeyond);
			if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[index].ColumnSpan > lastColumn && layoutResult != null && layoutResult.cci != null) {
				row.Cells[row.RowOverflowIndex + 1].Value = layoutResult.cci;
				row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[index].StringFormat;
				row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[index].Style;
			}
			location.X += GetGrid().Columns[index].Width;
		}
		layoutBounds.Y += height;
		state.Bounds = new System.Drawing.RectangleF(state.Bounds.Location, new System.Drawing.SizeF(location.X, location.Y));
	}

	/// <summary>
	/// Returns the larger of the given height and the tallest ftx among the band's cells that still
	/// have remaining text.
	/// </summary>
	private float GetRowHeight(LanvoDex.Grid.PdfGridRow row, float height) {
		float remainingHeight = 0f;
		for (int index = firstColumn; index <= lastColumn; index++) {
			if (!string.IsNullOrEmpty(row.Cells[index].RemainingString)) {
				remainingHeight = System.Math.Max(remainingHeight, row.Cells[index].ftx());
			}
		}
		return System.Math.Max(height, remainingHeight);
	}

	/// <summary>
	/// Without subscribers it returns false and leaves the bounds and start row unchanged;
	/// otherwise the handler's values replace them.
	/// </summary>
	private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds, ref int startRow) {
		bool cancel = false;
		if (LayoutWidget().RaiseBeginPageLayout) {
			LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
			LayoutWidget().bhp(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			startRow = args.StartRowIndex;
		}
		return cancel;
	}

	private LanvoDex.Grid.PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(LanvoDex.Graphics.PdfLayoutResult result) {
		// The args are always created so callers can read Cancel even when no event is raised.
		LanvoDex.Grid.PdfGridEndPageLayoutEventArgs args = new LanvoDex.Grid.PdfGridEndPageLayoutEventArgs(result);
		if (LayoutWidget().RaiseEndPageLayout) {
			LayoutWidget().bhp(args);
		}
		return args;
	}

	/// <summary>
	/// Compares each property against a freshly built PdfStringFormat; a null format throws
	/// NullReferenceException.
	/// </summary>
	private bool IsDefaultFormat(LanvoDex.Graphics.PdfStringFormat format) {
		LanvoDex.Graphics.PdfStringFormat defaults = new LanvoDex.Graphics.PdfStringFormat();
		return format.Alignment == defaults.Alignment
			&& format.CharacterSpacing == defaults.CharacterSpacing
			&& format.ClipPath == defaults.ClipPath
			&& format.FirstLineIndent == defaults.FirstLineIndent
			&& format.HorizontalScalingFactor == defaults.HorizontalScalingFactor
			&& format.LineAlignment == defaults.LineAlignment
			&& format.LineLimit == defaults.LineLimit
			&& format.LineSpacing == defaults.LineSpacing
			&& format.MeasureTrailingSpaces == defaults.MeasureTrailingSpaces
			&& format.NoClip == defaults.NoClip
			&& format.ParagraphIndent == defaults.ParagraphIndent
			&& format.RightToLeft == defaults.RightToLeft
			&& format.SubSuperScript == defaults.SubSuperScript
			&& format.WordSpacing == defaults.WordSpacing
			&& format.WordWrap == defaults.WordWrap;
	}

	/// <summary>
	/// Greedily packs adjacent columns into bands no wider than the bounds. Example: widths 100,
	/// 150 and 200 in 300 close the first band at {0,1}, and the next band starts at column 2. The
	/// final pair always reaches the last column.
	/// </summary>
	private void DetermineColumnSpans() {
		int start = 0;
		int end = 0;
		float width = 0f;
		float availableWidth = layoutBounds.Width;
		for (int column = 0; column < GetGrid().Columns.Count; column++) {
			width += GetGrid().Columns[column].Width;
			if (width > availableWidth) {
				float fitWidth = 0f;
				for (int index = start; index <= column; index++) {
					fitWidth += GetGrid().Columns[index].Width;
					if (fitWidth > availableWidth) {
						break;
					}
					end = index;
				}
				columnSpans.Add(new int[] { start, end });
				start = end + 1;
				width = 0f;
			}
		}
		columnSpans.Add(new int[] { start, GetGrid().Columns.Count - 1 });
	}

	/// <summary>
	/// Reuses the section's following page if one exists and appends one otherwise. It then resets
	/// the canvas, client size and bounds to that page's client area at the origin.
	/// </summary>
	public LanvoDex.PdfNewPage NextPage(LanvoDex.Graphics.PdfTextLayout format) {
		LanvoDex.PdfSection section = currentPage.Section;
		LanvoDex.PdfNewPage page = null;
		int pageIndex = section.dap(currentPage);
		if (pageIndex != section.Count - 1) {
			page = section[pageIndex + 1];
		} else {
			page = section.Add();
		}
		clientSize = page != null ? page.GetClientSize() : canvas.ClientSize;
		canvas = page.Canvas;
		layoutBounds = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, page.GetClientSize());
		// A non-empty PaginateBounds replaces X, Y and height, while the width stays the page
		// client width.
		if (format.PaginateBounds != System.Drawing.RectangleF.Empty) {
			layoutBounds.X = format.PaginateBounds.X;
			layoutBounds.Y = format.PaginateBounds.Y;
			layoutBounds.Height = format.PaginateBounds.Size.Height;
		}
		return page;
	}

	/// <summary>
	/// A plain text layout format is wrapped, a grid format is returned as is, and null stays null.
	/// </summary>
	private LanvoDex.Grid.PdfGridLayoutFormat ToGridFormat(LanvoDex.Graphics.PdfTextLayout format) {
		LanvoDex.Grid.PdfGridLayoutFormat gridFormat = format as LanvoDex.Grid.PdfGridLayoutFormat;
		if (format != null && gridFormat == null) {
			gridFormat = new LanvoDex.Grid.PdfGridLayoutFormat(format);
		}
		return gridFormat;
	}

	private LanvoDex.Grid.PdfGridLayoutResult GetLayoutResult() {
		// The height is the distance drawn since the origin. Example: origin Y 50 and current Y
		// 420 give 370.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(overflowOrigin, new System.Drawing.SizeF(layoutBounds.Width, layoutBounds.Y - overflowOrigin.Y));
		return new LanvoDex.Grid.PdfGridLayoutResult(currentPage, bounds);
	}

	/// <summary>
	/// Carries DrawRow's outcome: Completed is false when the row or part of it still needs another
	/// page, and Bounds holds where drawing began.
	/// </summary>
	internal class RowLayoutState {
		private bool completed;
		private System.Drawing.RectangleF bounds;

		public bool Completed {
			get { return completed; }
			set { completed = value; }
		}

		public System.Drawing.RectangleF Bounds {
			get { return bounds; }
			set { bounds = value; }
		}
	}
}
