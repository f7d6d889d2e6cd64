using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Starts an OLE drag of the selected cells when the left button is pressed on the selection
	/// frame's border. ProcessMouseDown hit-tests the press and claims it only when a drag handle
	/// was hit. HandleMouseDown then calls DoDragTableRange, which fills the model's shared
	/// DragDropData, serializes the cells into a DataObject and blocks in DragDrop.DoDragDrop.
	/// Afterwards it clears the source cells if the result was a move, and resets the shared drag
	/// state.
	/// </summary>
	internal class GridExcelLikeDragDropMouseController : IMouseController
	{
		/// <summary>
		/// ProcessMouseDown runs a hit test only when no controller was active before, or the last
		/// one has exactly this name.
		/// </summary>
		private const string PreviousControllerName = "PLACEHOLDER_CONTROLLER_NAME";

		private GridControlBase grid;
		/// <summary>
		/// Set by ProcessMouseDown and read by HandleMouseDown. It is null whenever the last press
		/// did not land on a drag handle.
		/// </summary>
		private ExcelLikeDragDropHitTestInfo mHitTestInfo;

		/// <summary>
		/// The cursor becomes SizeAll only when existing hit-test info marks a drag handle and the
		/// selection-frame option is on; otherwise it is left null.
		/// </summary>
		public GridExcelLikeDragDropMouseController(GridControlBase grid)
		{
			this.grid = grid;
			if (this.mHitTestInfo != null && this.mHitTestInfo.isDragHandle && grid.Model.Options.ExcelLikeSelectionFrame)
				this.mCursor = Cursors.SizeAll;
			else
				this.mCursor = null;
		}

		#region protected members

		/// <summary>
		/// Set through SetDragDropFlags. A QueryOleDataSourceData handler may replace it during
		/// serialization. A value of Off stops DoDragTableRange from dragging.
		/// </summary>
		private GridDragDropFlags flags;

		/// <summary>
		/// Turns a mouse point into the model cell under it and its bounds. It also decides whether
		/// the point lies close enough to the selection's edge to start a drag.
		/// </summary>
		internal sealed class ExcelLikeDragDropHitTestInfo
		{
			#region internal-constructor
			const int hitWidth = 8;

			internal bool isDragHandle;
			internal Rect cellBounds = Rect.Empty;
			internal Point location;
			internal int hitColumn;
			internal int hitRow;
			internal int rangeRow;
			internal int rangeColumn;
			internal GridRangeInfoList selectionRanges;
			internal GridRangeInfo hitRange;
			internal bool hasSelection;

			/// <summary>
			/// The point is mapped to a row and column, then to scroll-area positions, then back to
			/// model indices. The constructor returns early, with isDragHandle still false, if a
			/// position is negative or an index is past the model's row or column count.
			/// </summary>
			internal ExcelLikeDragDropHitTestInfo(GridControlBase grid, Point location)
			{
				this.location = location;
				Spire.Spreadsheet.Cells.RowColumnIndex rc = grid.PointToRowCol(location);
				hitColumn = grid.TransformColumnToScrollArea(rc.ColumnIndex);
				hitRow = grid.TransformRowToScrollArea(rc.RowIndex);
				if (hitColumn < 0 || hitRow < 0)
					return;

				rangeRow = grid.TransformPosToRow(hitRow);
				rangeColumn = grid.TransformPosToCol(hitColumn);
				if (rangeRow > grid.Model.RowCount || rangeColumn > grid.Model.ColumnCount)
					return;

				cellBounds = grid.GetRangeRect(GridRangeInfo.Cell(rangeRow, rangeColumn));

				// A point counts as a border hit within 4 pixels of an edge. For example, with a
				// cell Left of 100, X = 103 gives 3 ≤ 4 and is a hit, while X = 105 is not.
				int hw = 4;
				bool isBorder = false;

				selectionRanges = grid.Model.Selections.Ranges;
				hitRange = GridRangeInfo.Empty;
				// When a selected range contains the whole table, only the top-left header cell
				// (0,0) is tested, on its left or top edge. In that case hitRange stays Empty.
				this.hasSelection = this.selectionRanges.AnyRangeContains(GridRangeInfo.Table());
				if (hasSelection)
				{
					if (rangeRow == 0 && rangeColumn == 0)
					{
						if (this.location.X >= cellBounds.Left && this.location.X - cellBounds.Left <= hw)
							isBorder = true;
						else if (this.location.Y >= cellBounds.Top && this.location.Y - cellBounds.Top <= hw)
							isBorder = true;
					}
				}
				else
				{
					// Without a whole-table selection, the active range is used. If the active
					// range is empty, it falls back to the covered (merged) range, but only when
					// that range's top-left cell is the current cell.
					hitRange = this.selectionRanges.ActiveRange;
					if (hitRange.IsEmpty)
					{
						GridRangeInfo coveredRange;
						grid.Model.CoveredRanges.GetTopLeft(rangeRow, rangeColumn, out coveredRange);
						if (coveredRange != null && grid.CurrentCell.IsCurrentCell(coveredRange.Top, coveredRange.Left))
							hitRange = coveredRange;
					}

					// An edge counts only when the cell sits on that side of the range. Left and
					// right edges are ignored for whole-row ranges, and top and bottom edges for
					// whole-column ranges. For example, with a range of rows 2–5 and columns 3–6,
					// a point near the right edge of cell (4,6) is a hit, but near the right edge
					// of cell (4,5) it is not.
					if (hitRange.Contains(GridRangeInfo.Cell(rangeRow, rangeColumn)))
					{
						if (this.location.X >= cellBounds.Left && this.location.X - cellBounds.Left <= hw && !hitRange.IsRows && hitRange.Left == rangeColumn)
							isBorder = true;
						else if (this.location.X <= cellBounds.Right && cellBounds.Right - this.location.X <= hw && !hitRange.IsRows && hitRange.Right == rangeColumn)
							isBorder = true;
						else if (this.location.Y >= cellBounds.Top && this.location.Y - cellBounds.Top <= hw && !hitRange.IsCols && hitRange.Top == rangeRow)
							isBorder = true;
						else if (this.location.Y <= cellBounds.Bottom && cellBounds.Bottom - this.location.Y <= hw && !hitRange.IsCols && hitRange.Bottom == rangeRow)
							isBorder = true;
					}
				}

				if (isBorder && DoCanDragRange(grid, hitRange))
				{
					isDragHandle = true;
					return;
				}
				isDragHandle = false;
			}

			/// <summary>
			/// Raises QueryCanOleDragRange. Any handler that sets Cancel blocks the drag.
			/// </summary>
			private bool DoCanDragRange(GridControlBase grid, GridRangeInfo range)
			{
				GridQueryCanDragRangeEventArgs e = new GridQueryCanDragRangeEventArgs(range);
				grid.RaiseQueryCanOleDragRange(e);
				return !e.Cancel;
			}
			#endregion
		}
		#endregion
		private System.Windows.Input.Cursor mCursor;

		#region IMouseController methods

		/// <summary>
		/// Accepts any flags and always reports success.
		/// </summary>
		public bool SetDragDropFlags(GridDragDropFlags flags)
		{
			this.flags = flags;
			return true;
		}


		public string Name
		{
			get
			{
				return "ExcelLikeDragDrop";
			}
		}
		public Cursor Cursor
		{
			get
			{
				return mCursor;
			}
			set
			{
				mCursor = value;
			}
		}
		public void HandleMouseEnter(MouseEventArgs e)
		{
			return;

		}


		/// <summary>
		/// Acts only on a drag-handle hit stored by ProcessMouseDown. It starts the drag from the
		/// top-left cell of the covered range containing the hit cell, and only on a single click.
		/// </summary>
		public void HandleMouseDown(MouseControllerEventArgs e)
		{

			if (this.mHitTestInfo != null && e.Button == MouseButton.Left)
			{
				GridRangeInfo ri;
				grid.Model.CoveredRanges.GetTopLeft(this.mHitTestInfo.rangeRow, this.mHitTestInfo.rangeColumn, out ri);
				if (e.ClickCount == 1 && grid.Model.Options.ExcelLikeSelectionFrame)
				{
					DoDragTableRange(ri.Top, ri.Left);
				}
			}
		}

		/// <summary>
		/// The remaining mouse notifications are ignored, because the whole drag runs inside
		/// DragDrop.DoDragDrop, called from HandleMouseDown.
		/// </summary>
		public void HandleMouseMove(MouseControllerEventArgs e)
		{
			return;
		}

		public void HandleMouseLeave(MouseEventArgs e)
		{
			return;
		}

		public void HandleMouseUp(MouseControllerEventArgs e)
		{
			return;
		}

		public void HandleMouseWheel(MouseControllerEventArgs e)
		{
			return;
		}

		public void HandleLostCapture()
		{
			return;
		}

		public void HandleCaptureChanged()
		{
			return;
		}


		/// <summary>
		/// Returns 1 to claim the press and 0 to decline it. The hit info is reset first, so a hit
		/// from an earlier press is never reused.
		/// </summary>
		public int ProcessMouseDown(MouseControllerEventArgs e, IMouseController lastMouseController)
		{
			Point point = new Point(e.Location.X, e.Location.Y);
			this.mHitTestInfo = null;

			if ((e.Button == MouseButton.Left || e.ClickCount == 1) && grid.Model.Options.ExcelLikeSelectionFrame)
			{
				if (lastMouseController == null || lastMouseController.Name == PreviousControllerName)
				{
					this.mHitTestInfo = new ExcelLikeDragDropHitTestInfo(grid, point);
					if (!this.mHitTestInfo.isDragHandle)
						this.mHitTestInfo = null;
				}
			}

			if (this.mHitTestInfo != null && this.mHitTestInfo.isDragHandle)
				return 1;
			return 0;
		}

		#endregion

		/// <summary>
		/// Returns false without dragging if flags are Off, the selection is not a single block, or
		/// the start cell lies outside it.
		/// </summary>
		private bool DoDragTableRange(int row, int col)
		{
			if (this.flags == GridDragDropFlags.Off)
				return false;

			GridRangeInfoList rangeList;
			if (!grid.Model.Selections.IsSingleBlockSelected(out rangeList, true))
				return false;

			if (!rangeList.AnyRangeContains(GridRangeInfo.Cell(row, col)))
				return false;

			bool multiple = (this.flags & GridDragDropFlags.Multiple) != 0;
			if (!multiple)
			{
				// Without the Multiple flag, only the range covering the start cell is dragged.
				GridRangeInfo r1 = rangeList.Covering(GridRangeInfo.Cell(row, col)).ActiveRange;
				rangeList = new GridRangeInfoList();
				rangeList.Add(r1);
			}

			// The limits start near int.MaxValue, so the Math.Min calls below have no effect
			// unless a table, row or column range lowers them.
			grid.Model.DragDropData.StartColumnLimit = int.MaxValue - 1;
			grid.Model.DragDropData.StartRowLimit = int.MaxValue - 1;
			int top = 0;
			int left = 0;
			// With a header flag set, the start is pushed past the headers. For example, a header
			// row count of 1 with ColHeader gives top = 2.
			if ((this.flags & GridDragDropFlags.RowHeader) != 0)
				left = grid.GetHeaderColumnCount() + 1;
			if ((this.flags & GridDragDropFlags.ColHeader) != 0)
				top = grid.GetHeaderRowCount() + 1;

			foreach (GridRangeInfo range in rangeList)
			{
				if (range.IsTable)
				{
					grid.Model.DragDropData.StartColumnLimit = left;
					grid.Model.DragDropData.StartRowLimit = top;
				}
				else if (range.IsRows)
				{
					grid.Model.DragDropData.StartColumnLimit = left;
				}
				else if (range.IsCols)
				{
					grid.Model.DragDropData.StartRowLimit = top;
				}
			}

			// The range list is bounded by top, left and the model's row and column counts before
			// it is serialized and stored.
			rangeList = rangeList.FieldsCovering(top, left, grid.Model.RowCount, grid.Model.ColumnCount);
			grid.Model.DragDropData.CancelDragWhenMouseLeavesWindow = false;
			grid.Model.DragDropData.LastDragOverHandled = null;

			DataObject obj = new DataObject();
			int rowCount, colCount;
			this.DoSerializeToDataObject(obj, rangeList, out rowCount, out colCount);

			GridModel.InternalGridDragDropData.DraggedRows = rowCount;
			GridModel.InternalGridDragDropData.DraggedCols = colCount;

			grid.Model.DragDropData.DraggingFromThisControl = true;
			grid.Model.DragDropData.DraggedRangeList = rangeList;
			// StartRow is min(limit, max(row, top)). For example, row 0 with top 2 and a limit of
			// 2 gives 2, while row 5 with no lowered limit gives 5.
			grid.Model.DragDropData.StartRow = Math.Min(grid.Model.DragDropData.StartRowLimit, Math.Max(row, top));
			grid.Model.DragDropData.StartColumn = Math.Min(grid.Model.DragDropData.StartColumnLimit, Math.Max(col, left));
			GridRangeInfo r = rangeList.ActiveRange;

			// For a single range, the header indices record how far the start lies inside the
			// range, and the start then moves to the range's top-left. For example, with r.Top = 3
			// and StartRow = 7, TopHeaderRangeIndices = 4 and StartRow becomes 3.
			if (rangeList.Count == 1 && !r.IsEmpty)
			{
				grid.Model.DragDropData.TopHeaderRangeIndices = Math.Max(grid.Model.DragDropData.StartRow, r.Top) - r.Top;
				grid.Model.DragDropData.LeftHeaderRangeIndices = Math.Max(grid.Model.DragDropData.StartColumn, r.Left) - r.Left;

				grid.Model.DragDropData.StartRow = Math.Min(grid.Model.DragDropData.StartRow, r.Top);
				grid.Model.DragDropData.StartColumn = Math.Min(grid.Model.DragDropData.StartColumn, r.Left);
			}
			else
			{
				grid.Model.DragDropData.TopHeaderRangeIndices = 0;
				grid.Model.DragDropData.LeftHeaderRangeIndices = 0;
			}

			grid.GetRangeRect(GridRangeInfo.Cell(row, col));
			GridModel.InternalGridDragDropData.DraggingStarted = true;
			GridModel.InternalGridDragDropData.IsSerializingStylesSingleTablesCell = false;
			// DoDragDrop blocks until the drop finishes or is abandoned, and returns the effect
			// chosen by the target.
			DragDropEffects de = DragDrop.DoDragDrop(grid, obj, DragDropEffects.Copy | DragDropEffects.Move);

			// After a move, the source is cleared unless OnOleDropCanceled cancels. If only the
			// current cell's editor text was dragged, only that text is cleared.
			if ((de & DragDropEffects.Move) == DragDropEffects.Move)
			{
				CancelEventArgs ce = new CancelEventArgs();
				grid.Model.OnOleDropCanceled(ce);
				if (!ce.Cancel)
				{
					if (grid.Model.DragDropData.CancelDragWhenMouseLeavesWindow)
						grid.CurrentCell.ClearText();
					else
						grid.Model.ClearCells(rangeList, GridModel.InternalGridDragDropData.IsSerializingStylesSingleTablesCell);
				}
			}

			// Resets the shared drag state once the drag returns, so later drops are not treated
			// as coming from this control.
			ClearDragDropData();
			return true;
		}
		

		/// <summary>
		/// A QueryOleDataSourceData handler is asked first and may change the flags and counts. If
		/// the handler handles the request, its Result is returned and nothing else is written.
		/// </summary>
		private bool DoSerializeToDataObject(IDataObject source, GridRangeInfoList rangeList, out int rowCount, out int colCount)
		{

			bool bUnicodeText;
			bool bStyles;
			bool bDone = false;
			bool lastUsedStyles = false;

			colCount = 0;
			rowCount = colCount;
			GridQueryOleDataSourceDataEventArgs n = new GridQueryOleDataSourceDataEventArgs(source, rangeList, flags, 0, 0);
			this.grid.Model.OnQueryOleDataSourceData(n);

			flags = n.DragDropFlags;
			rowCount = n.RowCount;
			colCount = n.ColCount;

			if (n.IsHandled())
				return n.Result;

			// Text is written only if both the consumer options and the drop-target flags include
			// Text; styles follow the same rule.
			bUnicodeText = !((this.grid.Model.Options.DataObjectConsumerOptions & SpreadDataObjectConsumerOptions.Text) == 0);
			bUnicodeText &= !((this.grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.Text) == 0);

			bStyles = !((this.grid.Model.Options.DataObjectConsumerOptions & SpreadDataObjectConsumerOptions.Styles) == 0);
			bStyles &= !((this.grid.Model.Options.DragDropDropTargetFlags & GridDragDropFlags.Styles) == 0);

			if (bUnicodeText)
			{
				string textToSet = string.Empty;
				if (grid.CurrentCell.Renderer != null)
					textToSet = grid.CurrentCell.Renderer.ControlText;

				int row, col;
				bool useCurrentCell = grid.CurrentCell.GetCurrentCell(out row, out col) && !n.IgnoreCurrentCell;

				// When the drag is just the current cell and its editor holds text, only that text
				// is offered, styles are dropped and the counts become 1×1. The
				// CancelDragWhenMouseLeavesWindow mark later makes a move clear only the editor
				// text.
				if (rangeList.Count == 1 && useCurrentCell
					&& GridRangeInfo.Equals(rangeList[0], GridRangeInfo.Cell(row, col))
					&& textToSet.Length > 0)
				{
					source.SetData(DataFormats.UnicodeText, textToSet);
					bStyles = false;
					rowCount = 1;
					colCount = 1;
					grid.Model.DragDropData.CancelDragWhenMouseLeavesWindow = true;
					grid.Model.DragDropData.LastDragOverHandled = grid.CurrentCell.Renderer;
				}
				else if (grid.Model.TextDataExchange.SerializeEntireRange(out textToSet, rangeList, out rowCount, out colCount, lastUsedStyles))
				{
					source.SetData(DataFormats.UnicodeText, textToSet);
				}
			}

			// The method returns true only when style data was written, so a text-only drag
			// returns false; DoDragTableRange does not use this result.
			if (bStyles)
			{
				SpreadCellData cellData;
				grid.Model.CutPaste.CopyRangesToCellData(out cellData, rangeList, lastUsedStyles, out rowCount, out colCount);
				source.SetData(cellData);
				bDone = true;
			}

			return bDone;
		}



		private void ClearDragDropData()
		{
			GridModel.InternalGridDragDropData.DraggingStarted = false;
			GridModel.InternalGridDragDropData.IsSerializingStylesSingleTablesCell = false;

			grid.Model.DragDropData.DraggingFromThisControl = false;
			grid.Model.DragDropData.StartRow = 0;
			grid.Model.DragDropData.StartColumn = 0;
			grid.Model.DragDropData.DraggedRangeList = null;
			grid.Model.DragDropData.CancelDragWhenMouseLeavesWindow = false;
			grid.Model.DragDropData.LastDragOverHandled = null;
		}

		/// <summary>
		/// Neither capability is supported by this controller.
		/// </summary>
		public bool SupportsCancelMouseCapture
		{
			get
			{
				return false;
			}
		}

		public bool SupportsMouseTracking
		{
			get
			{
				return false;
			}
		}
	}
}
