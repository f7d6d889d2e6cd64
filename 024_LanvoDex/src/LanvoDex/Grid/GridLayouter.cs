/*
 * Lays out a grid's header and data rows onto one or more PDF pages, one column range at a time.
 * Layout picks the starting page, canvas and bounds. It then either keeps all columns as one range
 * or splits them into ranges that fit the width. LayoutColumnRanges walks each range and hands
 * every header and row to LayoutRow, which draws the row, splits it over pages, or reports that it
 * needs a new page. The fields currentPage, canvas, clientSize, currentBounds and startLocation
 * form a shared cursor that GetNextPage and the drawing methods move forward, so Layout must set
 * them first.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using System.Drawing;
namespace LanvoDex.Grid {
	internal class GridLayouter : GridLayoutBase {
		/// <summary>
		/// Per-row outcome returned by LayoutRow. Despite its name, the overflow flag is true when
		/// the row was placed on the current page and false when the caller must move on to another
		/// page.
		/// </summary>
		internal class RowLayoutState {
			private bool overflow;
			private System.Drawing.RectangleF bounds;
			public bool GetOverflow () {
				return this.overflow;
			}
			public void SetOverflow (bool A_0) {
				this.overflow = A_0;
			}
			public System.Drawing.RectangleF GetBounds () {
				return this.bounds;
			}
			public void SetBounds (System.Drawing.RectangleF A_0) {
				this.bounds = A_0;
			}
			public RowLayoutState () {
				this.bounds = new System.Drawing.RectangleF ();
			}
		}
		/// <summary>
		/// Canvas that cells are drawn on; it is replaced whenever the layout moves to another
		/// page.
		/// </summary>
		private LanvoDex.Graphics.PdfCanvas canvas;
		private PdfPageBase currentPage;
		/// <summary>
		/// Drawable size of the current page, or of the canvas when no page is given; every
		/// bottom-of-page test compares against its Height.
		/// </summary>
		private SizeF clientSize;
		/// <summary>
		/// Moving cursor: Y advances by each drawn row's height, and the rectangle is reset
		/// whenever a new page is taken.
		/// </summary>
		private RectangleF currentBounds;
		/// <summary>
		/// Each entry is an inclusive pair of first and last column index; each pair is laid out as
		/// its own pass over all rows.
		/// </summary>
		private List<int[]> columnRanges;
		private int startColumn;
		private int endColumn;
		private int startRowIndex;
		/// <summary>
		/// Top-left of the grid on the current page; BuildResult measures the laid-out height from
		/// its Y.
		/// </summary>
		private PointF startLocation;
		/// <summary>
		/// Set to the full client height while a row that already carries a remaining break height
		/// is being continued, otherwise 0.
		/// </summary>
		private float rowBreakPageHeight;
		#region Constructors
		
		internal GridLayouter (LanvoDex.Grid.PdfGrid grid) : base (grid)
		{
			columnRanges = new List<int[]> ();
		}
		
		#endregion
		internal LanvoDex.Grid.PdfGrid GetGrid ()
		{
			return this.jpt () as LanvoDex.Grid.PdfGrid;
		}
		public void LayoutAtPoint (LanvoDex.Graphics.PdfCanvas A_0, System.Drawing.PointF A_1)
		{
			// An empty size means Layout falls back to the canvas client width.
			RectangleF rectangleF = new RectangleF (A_1, SizeF.Empty);
			LayoutInBounds (A_0, rectangleF);
		}
		public void LayoutInBounds (LanvoDex.Graphics.PdfCanvas A_0, System.Drawing.RectangleF A_1)
		{
			if (A_0 == null) {
				throw new ArgumentNullException (PdfNamedAction.b ("", 4));
			}
			PdfLayoutParams pdfLayoutParams = new PdfLayoutParams ();
			pdfLayoutParams.Bounds = A_1;
			this.canvas = A_0;
			this.jpw (pdfLayoutParams);
		}
		protected override LanvoDex.Graphics.PdfLayoutResult Layout (LanvoDex.Graphics.PdfLayoutParams A_0)
		{
			if (A_0 == null) {
				throw new ArgumentNullException (PdfNamedAction.b ("", 8));
			}
			this.GetLayoutFormat (A_0.Format);
			this.currentPage = A_0.Page;
			// Without a page, the canvas supplied through LayoutInBounds is the only drawing
			// target and supplies the client size.
			this.clientSize = ((this.currentPage == null) ? this.canvas.ClientSize : this.currentPage.GetClientSize ());
			this.canvas = ((this.currentPage == null) ? this.canvas : this.currentPage.Canvas);
			// Height always comes from the canvas client size; only the width may come from the
			// caller's bounds.
			this.currentBounds = new RectangleF (A_0.Bounds.Location, this.canvas.ClientSize);
			// A width of 0 or less means the full client width is used.
			this.currentBounds.Width = ((A_0.Bounds.Width > 0f) ? A_0.Bounds.Width : this.currentBounds.Width);
			this.startLocation = A_0.Bounds.Location;
			PdfGrid pdfGrid = this.GetGrid ();
			// Without horizontal overflow, every column is drawn in a single pass covering indices
			// 0 to Count-1.
			if (!pdfGrid.Style.AllowHorizontalOverflow) {
				pdfGrid.fxh (this.currentBounds);
				this.columnRanges.Add (new int[] {
					0,
					pdfGrid.Columns.Count - 1
				});
			} else {
				pdfGrid.fxn ();
				this.SplitColumns ();
			}
			return this.LayoutColumnRanges (A_0);
		}
		private PdfGridLayoutResult LayoutColumnRanges (LanvoDex.Graphics.PdfLayoutParams A_0)
		{
			PdfGridLayoutFormat pdfGridLayoutFormat = this.GetLayoutFormat (A_0.Format);
			PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = null;
			Dictionary<PdfPageBase, int[]> dictionary = new Dictionary<PdfPageBase, int[]> ();
			// Each column range is a full pass over headers and rows; the page cursor carries on
			// from the previous pass.
			foreach (int[] current in this.columnRanges) {
				this.startColumn = current[0];
				this.endColumn = current[1];
				// A handler that cancels the begin event stops all remaining ranges, not just this
				// one.
				if (this.RaiseBeginPageLayout (this.currentPage, ref this.currentBounds, ref this.startRowIndex)) {
					break;
				}
				foreach (PdfGridRow header in this.GetGrid ().Headers) {
					this.LayoutRow (header);
				}
				int rowIndex = 0;
				int rowCount = this.GetGrid ().Rows.Count;
				foreach (PdfGridRow row in this.GetGrid ().Rows) {
					rowIndex++;
					float startY = this.currentBounds.Y;
					// Records the first column range drawn on each page, so ReorderPages later
					// knows which pages this grid produced.
					if (this.currentPage != null && !dictionary.ContainsKey (this.currentPage)) {
						dictionary.Add (this.currentPage, current);
					}
					RowLayoutState rowState = this.LayoutRow (row);
					// If LayoutRow left Y unchanged, nothing of the row was drawn on this page.
					bool rowNotDrawn = startY == this.currentBounds.Y;
					// Repeats while the row still needs another page and pagination is possible,
					// closing out the current page each time before moving on.
					while (!rowState.GetOverflow () && A_0.Page != null) {
						PdfGridLayoutResult pageResult = this.BuildResult ();
						// For a child grid that has moved past its starting page, the row's cells
						// are given rectangles on the new page at the paginate location, offset by
						// the caller's X. Each step advances by the wider of cell and column width
						// and skips columns covered by a column span.
						if (A_0.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
							RectangleF parentBounds = new RectangleF (pdfGridLayoutFormat.PaginateBounds.Location, new SizeF (A_0.Bounds.Width, pageResult.Bounds.Height));
							parentBounds.X += A_0.Bounds.X;
							for (int i = 0; i < row.Cells.Count; i++) {
								PdfGridCell cell = row.Cells[i];
								float cellWidth = Math.Max (cell.Width, row.Grid.Columns[i].Width);
								cell.fyn (ref this.canvas, new RectangleF (parentBounds.Location, new SizeF (cellWidth, parentBounds.Height)));
								parentBounds.X += cellWidth;
								i += cell.ColumnSpan - 1;
							}
						}
						pdfGridEndPageLayoutEventArgs = this.RaiseEndPageLayout (pageResult);
						// An undrawn row is never retried here, because the block after this loop
						// starts a fresh page for it with headers.
						if (pdfGridEndPageLayoutEventArgs.Cancel || rowNotDrawn) {
							break;
						}
						if (this.GetGrid ().AllowCrossPages) {
							this.currentPage = this.GetNextPage (pdfGridLayoutFormat);
							rowState = this.LayoutRow (row);
						} else {
							// Without cross-page rows the row is not redrawn. A new page is taken
							// only if more rows follow, so the last row does not leave an empty
							// trailing page.
							if (rowIndex < rowCount) {
								this.currentPage = this.GetNextPage (pdfGridLayoutFormat);
							}
							break;
						}
					}
					// Row did not fit at all: start a new page, raise the begin event, restart the
					// grid's top at the new Y, shift X by the previous start X, repeat headers if
					// requested, and draw the row there.
					if (!rowState.GetOverflow () && A_0.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage && rowNotDrawn) {
						this.startLocation.X = this.currentBounds.X;
						this.currentPage = this.GetNextPage (pdfGridLayoutFormat);
						this.RaiseBeginPageLayout (this.currentPage, ref this.currentBounds, ref this.startRowIndex);
						this.startLocation.Y = this.currentBounds.Y;
						this.currentBounds.X += this.startLocation.X;
						if (this.GetGrid ().RepeatHeader) {
							foreach (PdfGridRow header in this.GetGrid ().Headers) {
								this.LayoutRow (header);
							}
						}
						this.LayoutRow (row);
					}
					// A row holding a nested grid that ran past this page continues from the
					// nested grid's page and bottom edge instead of the row's own height.
					if (row.NestedGridLayoutResult != null) {
						this.currentPage = row.NestedGridLayoutResult.Page;
						this.canvas = this.currentPage.Canvas;
						this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
						this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
						if (A_0.Page != this.currentPage) {
							PdfSection section = this.currentPage.Section;
							// Walks every page after the starting page up to and including the
							// nested grid's page. The row's cells get full-height rectangles on
							// intermediate pages and a rectangle ending at the nested grid's
							// bottom on the last one.
							int firstIndex = section.dij (A_0.Page) + 1;
							int lastIndex = section.dij (this.currentPage);
							for (int j = firstIndex; j < lastIndex + 1; j++) {
								LanvoDex.Graphics.PdfCanvas pageCanvas = section[j].Canvas;
								PointF location = pdfGridLayoutFormat.PaginateBounds.Location;
								float height = (j == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
								if (row.Grid.IsChildGrid && row.Grid.ParentCell != null) {
									location.X += A_0.Bounds.X;
								}
								for (int k = 0; k < row.Cells.Count; k++) {
									PdfGridCell cell = row.Cells[k];
									float cellWidth = Math.Max (cell.Width, row.Grid.Columns[k].Width);
									cell.fyn (ref pageCanvas, new RectangleF (location, new SizeF (cellWidth, height)));
									location.X += cellWidth;
									k += cell.ColumnSpan - 1;
								}
							}
						}
					}
				}
				// Between column ranges a new page is taken, so each range starts on a fresh page
				// unless the format is OnePage.
				if (this.columnRanges.IndexOf (current) < this.columnRanges.Count - 1 && A_0.Page != null && pdfGridLayoutFormat.Layout != PdfLayoutType.OnePage) {
					this.currentPage = this.GetNextPage (pdfGridLayoutFormat);
				}
			}
			PdfGridLayoutResult pdfGridLayoutResult = this.BuildResult ();
			// With NextPage horizontal overflow, pages are put back into the document in a
			// different order before the final end event.
			if (this.GetGrid ().Style.AllowHorizontalOverflow && this.GetGrid ().Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage) {
				this.ReorderPages (dictionary);
			}
			this.RaiseEndPageLayout (pdfGridLayoutResult);
			return pdfGridLayoutResult;
		}
		/// <summary>
		/// Removes every page this grid touched from the document, detaching each from its section,
		/// then re-adds them in strides. For example, 6 pages and 3 ranges give step 2: i=0 adds 0,
		/// 2, 4 and i=1 adds 1, 3, 5. Later passes skip pages already present, and pages that are
		/// not PdfNewPage are never re-added.
		/// </summary>
		private void ReorderPages (Dictionary<PdfPageBase, int[]> A_0)
		{
			PdfDocumentBase document = this.currentPage.Document;
			List<PdfPageBase> list = new List<PdfPageBase> ();
			foreach (PdfPageBase current in A_0.Keys) {
				current.Section = null;
				list.Add (current);
				document.Pages.Remove (current);
			}
			for (int i = 0; i < A_0.Count; i++) {
				int step = Math.Max (1, A_0.Count / this.columnRanges.Count);
				for (int j = i; j < A_0.Count; j += step) {
					PdfPageBase pdfPageBase = list[j];
					if (document.Pages.IndexOf (pdfPageBase) != -1 || !(pdfPageBase is PdfNewPage)) {
						continue;
					}
					document.Pages.Add ((pdfPageBase as PdfNewPage));
				}
			}
		}
		/// <summary>
		/// Before measuring, a row with row spans is checked against the page. If the tallest span
		/// does not fit the remaining bounds, each spanning cell is split where its rows cross the
		/// page bottom. The rows before the break keep a span of at least 1, and the cell in the
		/// crossing row takes the remaining span plus a copy of the value, format, style and column
		/// span as a new merge start.
		/// </summary>
		private GridLayouter.RowLayoutState LayoutRow (LanvoDex.Grid.PdfGridRow A_0)
		{
			GridLayouter.RowLayoutState jS = new GridLayouter.RowLayoutState ();
			float spanHeight = 0f;
			if (A_0.RowSpanExists) {
				int maxSpan = 0;
				int rowIndex = this.GetGrid ().Rows.IndexOf (A_0);
				foreach (PdfGridCell current in A_0.Cells) {
					maxSpan = Math.Max (maxSpan, current.RowSpan);
				}
				for (int i = rowIndex; i < rowIndex + maxSpan; i++) {
					spanHeight += this.GetGrid ().Rows[i].Height;
				}
				// Example: a span of 3 rows of 20 each gives 60; with only 50 left, the per-cell
				// split below runs.
				if (spanHeight > this.currentBounds.Height) {
					spanHeight = 0f;
					foreach (PdfGridCell cell in A_0.Cells) {
						int span = cell.RowSpan;
						for (int j = rowIndex; j < rowIndex + span; j++) {
							spanHeight += this.GetGrid ().Rows[j].Height;
							if (this.currentBounds.Y + spanHeight > this.clientSize.Height) {
								for (int k = 0; k < this.GetGrid ().Rows[rowIndex].Cells.Count; k++) {
									if (this.GetGrid ().Rows[rowIndex].Cells[k].RowSpan != span) {
										continue;
									}
									int splitSpan = j - rowIndex;
									this.GetGrid ().Rows[rowIndex].Cells[k].RowSpan = (splitSpan == 0) ? 1 : splitSpan;
									this.GetGrid ().Rows[j].Cells[k].RowSpan = span - splitSpan;
									this.GetGrid ().Rows[j].Cells[k].StringFormat = this.GetGrid ().Rows[rowIndex].Cells[k].StringFormat;
									this.GetGrid ().Rows[j].Cells[k].Style = this.GetGrid ().Rows[rowIndex].Cells[k].Style;
									this.GetGrid ().Rows[j].Cells[k].ColumnSpan = this.GetGrid ().Rows[rowIndex].Cells[k].ColumnSpan;
									this.GetGrid ().Rows[j].Cells[k].Value = this.GetGrid ().Rows[rowIndex].Cells[k].Value;
									this.GetGrid ().Rows[j - 1].RowSpanExists = false;
									this.GetGrid ().Rows[j].Cells[k].IsRowMergeContinue = false;
									this.GetGrid ().Rows[j].Cells[k].IsRowMergeStart = true;
								}
								break;
							}
						}
						spanHeight = 0f;
					}
				}
			}
			// A row continuing from the previous page uses its leftover break height instead of
			// its full height.
			float num = (A_0.RowBreakHeight > 0f) ? A_0.RowBreakHeight : A_0.Height;
			// A row taller than a whole page either is drawn clipped when cross-page rows are off,
			// or is split across pages.
			if (num > this.clientSize.Height) {
				if (!this.GetGrid ().AllowCrossPages) {
					jS.SetOverflow (false);
					this.DrawRow (ref jS, A_0, num);
				} else {
					jS.SetOverflow (true);
					this.LayoutRowAcrossPages (ref jS, A_0, num);
				}
			} else if (this.currentBounds.Y + num > this.clientSize.Height || this.currentBounds.Y + spanHeight > this.clientSize.Height) {
				jS.SetOverflow (false);
			} else {
				jS.SetOverflow (true);
				this.DrawRow (ref jS, A_0, num);
			}
			return jS;
		}
		/// <summary>
		/// Draws the part of a too-tall row that fits on this page and stores in RowBreakHeight how
		/// much spills over. For example, Y=700, height 300 and client height 800 carry 200 to the
		/// next page.
		/// </summary>
		private void LayoutRowAcrossPages (ref GridLayouter.RowLayoutState A_0, LanvoDex.Grid.PdfGridRow A_1, float A_2)
		{
			PointF location = this.currentBounds.Location;
			A_0.SetBounds (new RectangleF (location, SizeF.Empty));
			this.rowBreakPageHeight = ((A_1.RowBreakHeight > 0f) ? this.clientSize.Height : 0f);
			A_1.RowBreakHeight = this.currentBounds.Y + A_2 - this.clientSize.Height;
			foreach (PdfGridCell current in A_1.Cells) {
				float num = current.fzc ();
				if (num != A_2) {
					continue;
				}
				// A cell holding a nested grid clears the carried height, because the nested grid
				// paginates itself.
				if (current.Value is PdfGrid) {
					A_1.RowBreakHeight = 0f;
				} else {
					A_1.RowBreakHeight = this.currentBounds.Y + A_2 - this.clientSize.Height;
				}
			}
			for (int i = this.startColumn; i <= this.endColumn; i++) {
				// Cells covered by a column span are marked as merge continuations unless the span
				// runs past this range's last column; the flag is passed on to the cell drawing
				// call.
				bool flag = A_1.Cells[i].ColumnSpan + i > this.endColumn + 1 && A_1.Cells[i].ColumnSpan > 1;
				if (!flag) {
					int num2 = 1;
					while (num2 < A_1.Cells[i].ColumnSpan) {
						A_1.Cells[i + num2].IsCellMergeContinue = true;
						num2++;
					}
				}
				SizeF size = new SizeF (this.GetGrid ().Columns[i].Width, ((this.rowBreakPageHeight > 0.0) ? this.rowBreakPageHeight : this.clientSize.Height));
				// A column's non-default string format applies only to cells still using the
				// default format.
				if (!this.IsDefaultFormat (this.GetGrid ().Columns[i].Format) && this.IsDefaultFormat (A_1.Cells[i].StringFormat)) {
					A_1.Cells[i].StringFormat = this.GetGrid ().Columns[i].Format;
				}
				PdfStringLayoutResult pdfStringLayoutResult = A_1.Cells[i].fyo (this.canvas, new RectangleF (location, size), flag);
				// A cell with text left over is marked unfinished and keeps its remainder, an
				// empty string when none is returned, for the next page.
				if (A_1.RowBreakHeight > 0f && pdfStringLayoutResult != null) {
					A_1.Cells[i].FinishedDrawingCell = false;
					A_1.Cells[i].RemainingString = ((pdfStringLayoutResult.Remainder == null) ? string.Empty : pdfStringLayoutResult.Remainder);
				}
				// Stays true only while every cell so far has finished drawing, so one unfinished
				// cell makes the caller move on to another page.
				A_0.SetOverflow ((!A_0.GetOverflow () || A_1.Cells[i].FinishedDrawingCell) && A_0.GetOverflow ());
				location.X += this.GetGrid ().Columns[i].Width;
			}
			// A continued row consumes the whole page height; a first split consumes its own
			// height.
			this.currentBounds.Y += ((this.rowBreakPageHeight > 0.0) ? this.rowBreakPageHeight : A_2);
			A_0.SetBounds (new RectangleF (A_0.GetBounds ().Location, new SizeF (location.X, location.Y)));
		}
		private void DrawRow (ref GridLayouter.RowLayoutState A_0, LanvoDex.Grid.PdfGridRow A_1, float A_2)
		{
			PointF location = this.currentBounds.Location;
			A_0.SetBounds (new RectangleF (location, SizeF.Empty));
			// The row grows to the largest value among cells that still carry remaining text, so
			// leftover text from a split row has room.
			A_2 = this.GetRowHeight (A_1, A_2);
			for (int i = this.startColumn; i <= this.endColumn; i++) {
				bool flag = i > this.endColumn + 1 && A_1.Cells[i].ColumnSpan > 1;
				if (!flag) {
					int j = 1;
					while (j < A_1.Cells[i].ColumnSpan) {
						A_1.Cells[i + j].IsCellMergeContinue = true;
						j++;
					}
				}
				SizeF size = new SizeF (this.GetGrid ().Columns[i].Width, A_2);
				if (!this.IsDefaultFormat (this.GetGrid ().Columns[i].Format) && this.IsDefaultFormat (A_1.Cells[i].StringFormat)) {
					A_1.Cells[i].StringFormat = this.GetGrid ().Columns[i].Format;
				}
				// When horizontal overflow is on and a cell spans past this range while more
				// columns follow, the row remembers the range's last column as its overflow index.
				if (A_1.Grid.Style.AllowHorizontalOverflow && A_1.Cells[i].ColumnSpan > this.endColumn && this.endColumn < A_1.Cells.Count - 1) {
					A_1.RowOverflowIndex = this.endColumn;
				}
				PdfStringLayoutResult pdfStringLayoutResult = A_1.Cells[i].fyo (this.canvas, new RectangleF (location, size), flag);
				// Any clx value the drawing returns is moved, with the cell's format and style,
				// into the cell just after the overflow index so the next column range draws it.
				if (A_1.Grid.Style.AllowHorizontalOverflow && A_1.RowOverflowIndex > 0 && A_1.Cells[i].ColumnSpan > this.endColumn && pdfStringLayoutResult != null && pdfStringLayoutResult.clx != null) {
					A_1.Cells[A_1.RowOverflowIndex + 1].Value = pdfStringLayoutResult.clx;
					A_1.Cells[A_1.RowOverflowIndex + 1].StringFormat = A_1.Cells[i].StringFormat;
					A_1.Cells[A_1.RowOverflowIndex + 1].Style = A_1.Cells[i].Style;
				}
				location.X += this.GetGrid ().Columns[i].Width;
			}
			this.currentBounds.Y += A_2;
			A_0.SetBounds (new RectangleF (A_0.GetBounds ().Location, new SizeF (location.X, location.Y)));
		}
		private float GetRowHeight (LanvoDex.Grid.PdfGridRow A_0, float A_1)
		{
			float num = 0f;
			// Only cells within the current column range are considered; cells with null or empty
			// remaining text are ignored.
			int num2 = this.startColumn;
			while (num2 <= this.endColumn) {
				if (!string.IsNullOrEmpty (A_0.Cells[num2].RemainingString)) {
					num = Math.Max (num, A_0.Cells[num2].fzc ());
				}
				num2++;
			}
			return Math.Max (A_1, num);
		}
		/// <summary>
		/// Raised only when the grid asks for it. A handler can change the bounds and the start row
		/// index through the ref parameters, and the return value is the handler's cancel choice.
		/// </summary>
		private bool RaiseBeginPageLayout (LanvoDex.PdfPageBase A_0, ref RectangleF A_1, ref int A_2)
		{
			bool result = false;
			if (this.jpt ().RaiseBeginPageLayout) {
				PdfGridBeginPageLayoutEventArgs pdfGridBeginPageLayoutEventArgs = new PdfGridBeginPageLayoutEventArgs (A_1, A_0, A_2);
				this.jpt ().bta (pdfGridBeginPageLayoutEventArgs);
				result = pdfGridBeginPageLayoutEventArgs.Cancel;
				A_1 = pdfGridBeginPageLayoutEventArgs.Bounds;
				A_2 = pdfGridBeginPageLayoutEventArgs.StartRowIndex;
			}
			return result;
		}
		/// <summary>
		/// Returns the arguments object even when no event is raised, so callers can always read
		/// Cancel from it.
		/// </summary>
		private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout (PdfLayoutResult A_0)
		{
			PdfGridEndPageLayoutEventArgs pdfGridEndPageLayoutEventArgs = new PdfGridEndPageLayoutEventArgs (A_0);
			if (this.jpt ().RaiseEndPageLayout) {
				this.jpt ().bta (pdfGridEndPageLayoutEventArgs);
			}
			return pdfGridEndPageLayoutEventArgs;
		}
		
		/// <summary>
		/// Compares fifteen properties against a freshly constructed PdfStringFormat; any
		/// difference counts as non-default.
		/// </summary>
		private bool IsDefaultFormat (PdfStringFormat A_0)
		{
			PdfStringFormat pdfStringFormat = new PdfStringFormat ();
			return A_0.Alignment == pdfStringFormat.Alignment && A_0.LineAlignment == pdfStringFormat.LineAlignment && A_0.NoClip == pdfStringFormat.NoClip && A_0.FirstLineIndent == pdfStringFormat.FirstLineIndent && A_0.ParagraphIndent == pdfStringFormat.ParagraphIndent && A_0.RightToLeft == pdfStringFormat.RightToLeft && A_0.CharacterSpacing == pdfStringFormat.CharacterSpacing && A_0.WordSpacing == pdfStringFormat.WordSpacing && A_0.LineSpacing == pdfStringFormat.LineSpacing && A_0.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor && A_0.SubSuperScript == pdfStringFormat.SubSuperScript && A_0.ClipPath == pdfStringFormat.ClipPath && A_0.WordWrap == pdfStringFormat.WordWrap && A_0.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces && A_0.LineLimit == pdfStringFormat.LineLimit;
		}
		
		/// <summary>
		/// Greedy split by width. For example, with width 100 and four columns of 40, the sum
		/// reaches 120 at column 2, so the range 0 to 1 (80) is stored and column 2 starts the next
		/// one. The range that closes the loop, here 2 to 3, is always added last.
		/// </summary>
		private void SplitColumns ()
		{
			int num = 0;
			int num2 = 0;
			float num4 = 0f;
			float width = this.currentBounds.Width;
			int i = 0;
			while (i < this.GetGrid ().Columns.Count) {
				num4 += this.GetGrid ().Columns[i].Width;
				if (num4 > width) {
					float rangeWidth = 0f;
					int j;
					for (j = num; j <= i; j++) {
						rangeWidth += this.GetGrid ().Columns[j].Width;
						if (rangeWidth > width) {
							break;
						}
						num2 = j;
					}
					this.columnRanges.Add (new int[] {
						num,
						num2
					});
					num = num2 + 1;
					num4 = 0f;
				}
				i++;
			}
			this.columnRanges.Add (new int[] {
				num,
				this.GetGrid ().Columns.Count - 1
			});
		}
		/// <summary>
		/// Uses the section's next page if one exists, otherwise appends a new one, and resets the
		/// cursor to that page's origin and client size. It does not update currentPage, so callers
		/// assign the returned page themselves.
		/// </summary>
		public PdfNewPage GetNextPage (PdfTextLayout A_0)
		{
			PdfSection section = this.currentPage.Section;
			PdfNewPage pdfNewPage = null;
			int num = section.dij (this.currentPage);
			if (num != section.Count - 1) {
				pdfNewPage = section[num + 1];
			} else {
				pdfNewPage = section.Add ();
			}
			this.clientSize = ((pdfNewPage == null) ? this.canvas.ClientSize : pdfNewPage.GetClientSize ());
			this.canvas = pdfNewPage.Canvas;
			this.currentBounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
			// A non-empty paginate rectangle sets the start position and height on continuation
			// pages, while the width stays the page's client width.
			if (A_0.PaginateBounds != RectangleF.Empty)
			{
				this.currentBounds.X = A_0.PaginateBounds.X;
				this.currentBounds.Y = A_0.PaginateBounds.Y;
				this.currentBounds.Height = A_0.PaginateBounds.Size.Height;
			}
			return pdfNewPage;
		}
		/// <summary>
		/// An existing grid format is returned as is, any other format is wrapped, and null stays
		/// null.
		/// </summary>
		private PdfGridLayoutFormat GetLayoutFormat (LanvoDex.Graphics.PdfTextLayout A_0)
		{
			PdfGridLayoutFormat pdfGridLayoutFormat = A_0 as PdfGridLayoutFormat;
			if (A_0 != null && pdfGridLayoutFormat == null)
			{
				pdfGridLayoutFormat = new PdfGridLayoutFormat(A_0);
			}
			return pdfGridLayoutFormat;
		}
		private PdfGridLayoutResult BuildResult ()
		{
			// Height is how far the cursor moved below startLocation, which covers only the
			// current page because startLocation is reset on each new page.
			RectangleF bounds = new RectangleF (this.startLocation, new SizeF (this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
			return new PdfGridLayoutResult (this.currentPage, bounds);
		}
	}
}
