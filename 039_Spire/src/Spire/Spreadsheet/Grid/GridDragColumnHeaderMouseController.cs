/*
 * Lets the user drag a column header cell to a new position, or treats a press and release with no
 * valid move as a header click. HitTestColumnHeader claims a single left press over a header cell
 * and stores the hit in dragHeaderHitInfo. BeginDrag then shows a popup holding a rendered
 * snapshot of that header. OnMouseDrag recomputes the candidate drop column through
 * SetDownPosition and moves the up and down arrow popups to it. OnMouseUp either raises the header
 * click or moves the column in the model. The grid's OnQueryDragColumnHeader is asked at hit test,
 * on each move and at mouse up, and can veto each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Spire.Spreadsheet.Cells;
using System.Windows.Controls;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
	#region GridDragColumnHeaderMouseController
	internal class GridDragColumnHeaderMouseController 
		: Spire.Spreadsheet.Scroll.IMouseController, IDisposable
	{
		#region Nested Classes
		/// <summary>
		/// Result of hit testing the pressed point; HasHit is set only when a cell is found, its
		/// row is a visible header row and the grid has at least one header column.
		/// </summary>
		internal sealed class GridDragHeaderHitTestInfo
		{
			internal GridDragHeaderHitTestInfo(
				GridControlBase grid, Point mouseViewPos)
			{
				// Try to find header cells...
				if (grid.HitTestCell(
					mouseViewPos, true) != RowColumnIndex.Empty)
				{
					this.CellIndex = grid.HitTestCell(
						mouseViewPos, true);
					// Either lookup can return null when the line is not visible; a null RowLine
					// leaves HasHit false, and a null ColumnLine makes GetDragHeaderImage return
					// an empty image.
					this.ColumnLine = grid.ScrollColumns.GetVisibleLineAtLineIndex(CellIndex.ColumnIndex);
					this.RowLine = grid.ScrollRows.GetVisibleLineAtLineIndex(CellIndex.RowIndex);

					if (RowLine != null && RowLine.IsHeader && grid.HeaderColumns > 0)
					{
						this.HasHit = true;
						// The press point is kept in view coordinates and is later used both for
						// the grab offset inside the snapshot and to detect hovering over the
						// dragged column itself.
						this.HitPoint = mouseViewPos;
					}
				}
			}

			internal bool HasHit;
			internal Point HitPoint;
			internal RowColumnIndex CellIndex;
			internal VisibleLineInfo ColumnLine;
			internal VisibleLineInfo RowLine;
		}
		#endregion
		#region Constants
		public const string ClassName = "GridDragColumnHeaderMouseController";
		#endregion
		#region Instance Fields

		/// <summary>
		/// Created by CreateDragWindow in BeginDrag and cleared at mouse up, on a cancel while
		/// dragging, or on Dispose; OnMouseDrag and OnMouseUp use it without a null check, so
		/// BeginDrag must run first.
		/// </summary>
		PopupDragWindow dragColumnHeaderWindow;
		PopupPositionWindow upIndicatorPosition;
		PopupPositionWindow downIndicatorPosition;
		Cursor controllerCursor;
		/// <summary>
		/// View location at BeginDrag; OnMouseDrag compares the current X against it to choose
		/// MouseFlowDirection.
		/// </summary>
		Point dragMousePosition = new Point(0, 0);
		GridDragHeaderHitTestInfo dragHeaderHitInfo;
		/// <summary>
		/// Tracks whether the arrows are shown, so UpdateDownPosition calls Show only once until
		/// HideDragWindow resets it.
		/// </summary>
		bool positionsVisible;
		/// <summary>
		/// Press point relative to the header cell origin, set in GetDragHeaderImage;
		/// GetMouseScreenPos subtracts it so the snapshot keeps the spot the user grabbed under the
		/// cursor.
		/// </summary>
		Point autoScrollMouseOffset;
		bool dragHeaderVisible;
		bool m_wasDragged = false;
		/// <summary>
		/// Target column for the drop: the hovered column, plus one in a tree grid when moving
		/// right. It stays -1 until SetDownPosition finds a cell and keeps its last value when none
		/// is found.
		/// </summary>
		int indexOfNextPossibleDropPosition = -1;
		GridControlBase grid;
		FlowDirection mouseFlowDirection;
		#endregion
		#region Constructors
		/// <summary>
		/// Builds two transparent 20 by 25 popups holding up and down arrows; they stay hidden
		/// until a drag positions and shows them.
		/// </summary>
		public GridDragColumnHeaderMouseController(GridControlBase grid)
		{
			Grid = grid;
			this.DragHeaderVisible = true;

			upIndicatorPosition = new PopupPositionWindow();
			upIndicatorPosition.Child = new AnimatedGrid() { Direction = Direction.Up };
			upIndicatorPosition.Width = 20;
			upIndicatorPosition.Height = 25;
			upIndicatorPosition.AllowsTransparency = true;

			downIndicatorPosition = new PopupPositionWindow();
			downIndicatorPosition.Child = new AnimatedGrid() { Direction = Direction.Down };
			downIndicatorPosition.Width = 20;
			downIndicatorPosition.Height = 25;
			downIndicatorPosition.AllowsTransparency = true;
		}
		#endregion
		#region IMouseController Members

		public GridControlBase Grid
		{
			get { return grid; }
			private set { grid = value; }
		}
		public AnimatedGrid UpIndicator
		{
			get { return this.upIndicatorPosition.Child as AnimatedGrid; }
		}

		public AnimatedGrid DownIndicator
		{
			get { return this.downIndicatorPosition.Child as AnimatedGrid; }
		}
		public bool DragHeaderVisible
		{
			get { return dragHeaderVisible; }
			private set { dragHeaderVisible = value; }
		}

		protected bool WasDragged
		{
			get { return m_wasDragged; }
			set { m_wasDragged = value; }
		}

		public string Name
		{	
			get{ return ClassName;}
		}

		/// <summary>
		/// Uses the grid's default cursor unless that is the arrow, in which case the cursor last
		/// assigned through the setter is returned, which is null if none was set.
		/// </summary>
		public System.Windows.Input.Cursor Cursor
		{
			get
			{
				Cursor cursorToUse = Grid.DefaultCursor;
				if (cursorToUse == Cursors.Arrow)
					cursorToUse = controllerCursor;
				return cursorToUse;
			}
			set { this.controllerCursor = value; }
		}

		protected FlowDirection MouseFlowDirection
		{
			get { return mouseFlowDirection; }
			private set { mouseFlowDirection = value; }
		}
		public void OnPreviewMouseDown(MouseEventArgs mouseArgs)
		{
			
		}
		public void OnMouseEnter(MouseControllerEventArgs e)
		{	
		}

		public void OnMouseLeave(MouseEventArgs mouseArgs)
		{
			return;
		}

		/// <summary>
		/// Does nothing unless HitTestColumnHeader stored a hit. It resets WasDragged, shows the
		/// snapshot window and an initial drop marker, and limits auto-scroll to the header region.
		/// Horizontal scrolling is enabled only when the press lies inside the inner scroll bounds.
		/// </summary>
		public void BeginDrag(MouseControllerEventArgs e)
		{
			if (this.dragHeaderHitInfo == null)
				return;

			this.dragMousePosition = e.Location;
			this.WasDragged = false;
			this.CreateDragWindow();
			this.ShowDownPosition(e.Location);
			this.Grid.AutoScroller.AutoScrollBounds = Grid.GetLiquidScrollBounds(ScrollAxisRegion.Header, ScrollAxisRegion.Header);

			Rect insideScrollBounds = this.Grid.AutoScroller.InsideScrollBounds;
			if (insideScrollBounds.Contains(e.Location))
			{
				this.Grid.AutoScroller.AutoScrolling = AutoScrollOrientation.Horizontal;
			}
		}

		/// <summary>
		/// Runs SetDownPosition without the move veto; the arrows are shown only if a cell was
		/// found, since restrictRect otherwise stays empty.
		/// </summary>
		private void ShowDownPosition(Point mouseViewPos)
		{
			this.positionsVisible = true;

			Rect restrictRect = Rect.Empty;
			this.SetDownPosition(ref restrictRect, false, mouseViewPos);

			if (restrictRect != Rect.Empty)
			{
				this.UpIndicator.Show();
				this.DownIndicator.Show();
			}
		}

		/// <summary>
		/// Moves the snapshot to the cursor, then hides the arrows and their popups, for moves
		/// where no drop marker should appear.
		/// </summary>
		private void ShowPositions()
		{
			Point mouseScreenPos = this.GetMouseScreenPos();

			dragColumnHeaderWindow.SetDragMousePos(mouseScreenPos);

			this.HideDragWindow();
		}


		/// <summary>
		/// Runs SetDownPosition with the veto. DragHeaderVisible turns false when the target
		/// column's rectangle contains the original press point, meaning the mouse is over the
		/// dragged column. A vetoed move gives an empty rectangle, which contains nothing, so it
		/// instead ends in HideDragWindow through the zero point check.
		/// </summary>
		private void UpdateDownPosition(Point mouseViewPos)
		{
			Rect restrictRect = Rect.Empty;
			Point mouseScreenPos = this.SetDownPosition(ref restrictRect, true, mouseViewPos);
			this.DragHeaderVisible = !restrictRect.Contains(this.dragHeaderHitInfo.HitPoint);

			GridTreeControlImpl treeGrid = this.Grid as GridTreeControlImpl;
			// In a tree grid moving right, SetDownPosition has already added one. Dragging column
			// 3 over itself yields target 4, which equals 3 + 1, a drop that changes nothing, so
			// no marker is shown.
			if (treeGrid != null && this.MouseFlowDirection == FlowDirection.LeftToRight &&
				this.dragHeaderHitInfo.CellIndex.ColumnIndex + 1 == this.indexOfNextPossibleDropPosition)
			{
				this.DragHeaderVisible = false;
			}

			if (!this.DragHeaderVisible)
			{
				this.ShowPositions();
				return;
			}

			// SetDownPosition returns (0, 0) when no cell is under the mouse or the move was
			// vetoed; that case, and any screen point with X or Y at or below zero, falls through
			// to hiding the markers.
			if (mouseScreenPos.X > 0 && mouseScreenPos.Y > 0)
			{
				if (!this.positionsVisible)
				{
					this.UpIndicator.Show();
					this.DownIndicator.Show();
					this.positionsVisible = true;
				}

				// we need extra offset because the down position window will be
				// outside of maingrid viewport....
				mouseScreenPos.X -= 10;
				// Starting from the target column's top edge, X is shifted 10 left, half the 20
				// wide popup. The up arrow sits 20 below that edge, and after subtracting 40 the
				// down arrow sits 20 above it.
				mouseScreenPos.Y += 20;
				upIndicatorPosition.SetPosition(mouseScreenPos);
				mouseScreenPos.Y -= 40;
				downIndicatorPosition.SetPosition(mouseScreenPos);

				Point dragPos = this.GetMouseScreenPos();
				dragColumnHeaderWindow.SetDragMousePos(dragPos);

				return;
			}

			this.HideDragWindow();
		}

		/// <summary>
		/// Direction is measured against the BeginDrag position, not the previous move, and an
		/// equal X counts as right to left. It is updated even when the window is not dragging.
		/// </summary>
		public void OnMouseDrag(MouseControllerEventArgs e)
		{	
			Point mouseViewPos = e.Location;

			if (mouseViewPos.X > this.dragMousePosition.X)
			{
				this.MouseFlowDirection = FlowDirection.LeftToRight;
			}
			else
			{
				this.MouseFlowDirection = FlowDirection.RightToLeft;
			}

			if (!this.dragColumnHeaderWindow.IsDragging)
				return;
			
			this.UpdateDownPosition(e.Location);

			// Latches true once any move showed a valid marker and is only reset in BeginDrag, so
			// a drag that never left its own column is handled as a click at mouse up.
			this.WasDragged |= this.DragHeaderVisible;
			// While dragging, auto-scroll bounds switch from the header region used in BeginDrag
			// to the body region.
			this.Grid.AutoScroller.AutoScrollBounds = this.Grid.GetLiquidScrollBounds(ScrollAxisRegion.Body, ScrollAxisRegion.Body);

			Rect insideScrollBounds = this.Grid.AutoScroller.InsideScrollBounds;
			if (insideScrollBounds.Contains(e.Location))
			{
				this.Grid.AutoScroller.AutoScrolling = AutoScrollOrientation.Horizontal;
			}
		}

		/// <summary>
		/// Without a valid drag this raises the header click for the pressed cell. After a drag,
		/// the grid is asked once more with the MouseUp reason, and only then is the column moved
		/// and redrawn.
		/// </summary>
		public void OnMouseUp(MouseControllerEventArgs e)
		{
			if (this.dragHeaderHitInfo == null)
				return;

			if (!this.WasDragged)
			{
				if (this.dragColumnHeaderWindow.IsDragging)
				{
					dragColumnHeaderWindow.Hide();
					this.HideDragWindow();
				}

				this.Grid.OnHeaderCellClicked(this.dragHeaderHitInfo.CellIndex.RowIndex, this.dragHeaderHitInfo.CellIndex.ColumnIndex);
			}
			else
			{
				if (this.dragColumnHeaderWindow.IsDragging)
				{
					dragColumnHeaderWindow.Hide();
					this.HideDragWindow();
				}

				int oldColIndex = this.dragHeaderHitInfo.CellIndex.ColumnIndex;
				int newColIndex = this.indexOfNextPossibleDropPosition;
				if (Grid.OnQueryDragColumnHeader(oldColIndex, newColIndex, GridQueryDragColumnHeaderReason.MouseUp))
				{
					// Moves a single column from its old index to the last computed drop index;
					// equal indices skip the move.
					if (oldColIndex != newColIndex)
						this.Grid.Model.MoveRangeInTree(oldColIndex, 1, newColIndex);

					int headerColumns = this.Grid.Model.HeaderColumns;
					// Repaint happens only when either index lies inside the header columns: the
					// new column, the old one when it is a header column, and the column after the
					// new one when that is a header column.
					if (newColIndex < headerColumns || oldColIndex < headerColumns)
					{
						this.Grid.InvalidateCells(GridRangeInfo.Col(newColIndex));

						if (oldColIndex < headerColumns)
							this.Grid.InvalidateCells(GridRangeInfo.Col(oldColIndex));

						if (newColIndex < headerColumns)
							this.Grid.InvalidateCells(GridRangeInfo.Col(newColIndex + 1));
					}
				}
			}

			// Clearing both fields ends the gesture, so the next drag needs a new hit test and
			// creates a new window.
			dragColumnHeaderWindow = null;
			this.dragHeaderHitInfo = null;
			this.Grid.AutoScroller.AutoScrolling = AutoScrollOrientation.None;
		}

		/// <summary>
		/// State is cleared only when the drag window is dragging; otherwise the hit info and
		/// window are kept.
		/// </summary>
		public void CancelDrag()
		{
			if (this.dragHeaderHitInfo == null)
				return;

			if (this.dragColumnHeaderWindow.IsDragging)
			{
				dragColumnHeaderWindow.Hide();
				this.HideDragWindow();

				this.dragColumnHeaderWindow = null;
				this.dragHeaderHitInfo = null;
			}
		}

		public void OnLostMouseCapture()
		{	
		}

		private VisibleLineInfo FindColumn(int colIndex)
		{	
			return this.Grid.ScrollColumns.GetVisibleLineAtLineIndex(colIndex);
		}

		/// <summary>
		/// Returns 1 when this controller claims the press and 0 otherwise. Only a single left
		/// press not over a child element is tested; any other event reports from the hit stored
		/// earlier. Presses within 4 units of a column resize line are not claimed.
		/// </summary>
		public int HitTestColumnHeader(MouseControllerEventArgs e, IMouseController suspendedController)
		{
			if (e.SourceEventArgs.LeftButton == MouseButtonState.Pressed
				&& e.ClickCount == 1 && !e.IsMouseOverChildElement)
			{
				Point clickPoint = e.Location;
				// Dropped first so that a press that misses reports 0 instead of reusing an
				// earlier hit.
				this.dragHeaderHitInfo = null;

				RowColumnIndex cellIndex = this.Grid.PointToCellRowColumnIndex(clickPoint);
				VisibleLineInfo resizeLine = this.Grid.ScrollColumns.GetResizeLineAtPoint(clickPoint.X, 4);
				VisibleLineInfo column = resizeLine == null ? this.FindColumn(cellIndex.ColumnIndex) : null;

				if (column != null)
				{
					this.dragHeaderHitInfo = new GridDragHeaderHitTestInfo(Grid, clickPoint);

					if (!this.dragHeaderHitInfo.HasHit ||
						!Grid.OnQueryDragColumnHeader(this.dragHeaderHitInfo.CellIndex.ColumnIndex, -1, GridQueryDragColumnHeaderReason.HitTest))
					{
						this.dragHeaderHitInfo = null;
					}
				}
			}

			return this.dragHeaderHitInfo != null ? 1 : 0;
		}
	
		public bool SupportsCancelMouseCapture
		{
			get { return false; }
		}

		public bool SupportsMouseTracking
		{
			get { return false; }
		}

		#region Support Functions

		/// <summary>
		/// Returns the target column's top-left corner in screen coordinates, or its top-right when
		/// the grid flows right to left, and sets restrictRect to that column's range from row 0
		/// across header and body. Returns (0, 0) when no cell is under the mouse or the grid
		/// vetoes the move.
		/// </summary>
		private Point SetDownPosition(ref Rect restrictRect, bool restrictWhileDrag, Point mouseViewPos)
		{
			GridTreeControlImpl treeGrid = this.Grid as GridTreeControlImpl;
			RowColumnIndex currentColIndex;
			currentColIndex = this.Grid.PointToCellRowColumnIndex(mouseViewPos);

			if (currentColIndex == RowColumnIndex.Empty)
				return new Point(0, 0);

			this.indexOfNextPossibleDropPosition = currentColIndex.ColumnIndex;

			// The veto query sees the hovered column before the tree grid increment below.
			if (restrictWhileDrag && !this.Grid.OnQueryDragColumnHeader(dragHeaderHitInfo.CellIndex.ColumnIndex, this.indexOfNextPossibleDropPosition, GridQueryDragColumnHeaderReason.MouseMove))
			{
				restrictRect = Rect.Empty;
				return new Point(0, 0);
			}

			if (treeGrid != null && MouseFlowDirection == FlowDirection.LeftToRight)
			{
				this.indexOfNextPossibleDropPosition++;
			}

			Rect cellViewRect = Grid.GetCoveredCellsRange(
				ScrollAxisRegion.Header, ScrollAxisRegion.Body, GridRangeInfo.Cell(0, this.indexOfNextPossibleDropPosition), false, true);
			restrictRect = cellViewRect;

			Point viewLocation;

			if (this.Grid.FlowDirection == FlowDirection.RightToLeft)
			{
				viewLocation = new Point(cellViewRect.Right, cellViewRect.Top);
			}
			else
			{
				viewLocation = cellViewRect.Location;
			}
			 
			viewLocation = this.Grid.PointToScreen(viewLocation);
			return viewLocation;
		}

		/// <summary>
		/// Create a Window to visualize dragging a column header. Draw a snapshot of the current header style and content
		/// to the image used in the Window. 
		/// 
		/// Note: This can be a heavy operation because the routine performs WPF rendering steps to get a good image. Call it only
		/// after you're sure that you really drag columns.
		/// </summary>
		private void CreateDragWindow()
		{
			if (this.dragColumnHeaderWindow == null)
				this.dragColumnHeaderWindow = new PopupDragWindow();

			Image snapshotImage = this.GetDragHeaderImage();
			dragColumnHeaderWindow.SetContent(snapshotImage);
			dragColumnHeaderWindow.Show();
		}
		
		private void HideDragWindow()
		{
			this.positionsVisible = false;
			this.UpIndicator.Hide();
			this.DownIndicator.Hide();
			this.upIndicatorPosition.Hide();
			this.downIndicatorPosition.Hide();
		}

		/// <summary>
		/// Renders the header cell into a bitmap: background, four borders, snapshots of the cell's
		/// UI elements, then the cell renderer's own drawing on top. The result is a 96 DPI
		/// RenderTargetBitmap whose size is truncated to whole pixels.
		/// </summary>
		private System.Windows.Controls.Image GetDragHeaderImage()
		{
			if (this.dragHeaderHitInfo == null)
				return null;

			int rowIndex = this.dragHeaderHitInfo.CellIndex.RowIndex;
			int colIndex = this.dragHeaderHitInfo.CellIndex.ColumnIndex;
			GridStyleInfo baseStyle = this.Grid.Model[rowIndex, colIndex];
			ISpreadCellRenderer renderer = this.Grid.CellRenderers[baseStyle.CellType];

			VisibleLineInfo rowLine = this.dragHeaderHitInfo.RowLine;
			VisibleLineInfo columnLine = this.dragHeaderHitInfo.ColumnLine;

			if (columnLine == null)
				return new System.Windows.Controls.Image();

			// Draw an image of given header cells to a RenderTargetBitmap. We need WPF rendering for that
			// so we call our renderer to do the work, then...

			Rect cellRect = new Rect(0, 0, columnLine.Size, rowLine.Size);

			// Use Grid to return initial GridRenderStyleInfo--this allows users to override..
			GridRenderStyleInfo style = this.Grid.GetRenderStyleInfo(this.dragHeaderHitInfo.CellIndex);

			RenderCellArgs renderArgs = new RenderCellArgs(
				this.Grid, rowLine, columnLine, cellRect, style);

			autoScrollMouseOffset = this.dragHeaderHitInfo.HitPoint;
			// Example: a press at (115, 8) in a column starting at 100, with the row starting at
			// 0, gives a grab offset of (15, 8).
			autoScrollMouseOffset.Offset(-this.dragHeaderHitInfo.ColumnLine.Origin, -this.dragHeaderHitInfo.RowLine.Origin);

			DrawingVisual visual = new DrawingVisual();

			DrawingContext dc = visual.RenderOpen();
			dc.DrawRectangle(style.Background, null, cellRect);
			this.DrawVerticalBorderLine(dc, cellRect, cellRect, CellBorderSide.Top, style.Borders.Top);
			this.DrawVerticalBorderLine(dc, cellRect, cellRect, CellBorderSide.Left, style.Borders.Left);
			this.DrawVerticalBorderLine(dc, cellRect, cellRect, CellBorderSide.Right, style.Borders.Right);
			this.DrawVerticalBorderLine(dc, cellRect, cellRect, CellBorderSide.Bottom, style.Borders.Bottom);

			// draw the cell content...

			if (renderArgs.CellUIElements != null)
			{
				List<UIElement> container = renderArgs.CellUIElements.UIElements;
				
				foreach (UIElement child in container)
				{
					VisualBrush vb = new VisualBrush(child);
					Rect relativeChildRect = GridVirtualizingCellRendererBase<TextBox>.GetLocationAndSize(child);
					// Child positions are in grid coordinates; subtracting the line origins moves
					// them into the cell-local rectangle that starts at (0, 0).
					relativeChildRect = new Rect(relativeChildRect.X - columnLine.Origin, relativeChildRect.Y - rowLine.Origin, relativeChildRect.Width, relativeChildRect.Height);
					dc.DrawRectangle(vb, null, relativeChildRect);
				}
			}

			renderer.DrawCell(dc, renderArgs);

			dc.Close();

			// create a image from rendered output...			
			RenderTargetBitmap bmpCopy = new RenderTargetBitmap((int)renderArgs.CellRect.Width, (int)renderArgs.CellRect.Height, 96, 96, System.Windows.Media.PixelFormats.Default);

			// render
			bmpCopy.Render(visual);

			System.Windows.Controls.Image contentImage = new System.Windows.Controls.Image { Source = bmpCopy };
			contentImage.Width = renderArgs.CellRect.Width;
			contentImage.Height = renderArgs.CellRect.Height;
			return contentImage;

		}

		/// <summary>
		/// Draws one side of restrictWindow with the given pen; a zero-width rectangle draws
		/// nothing.
		/// </summary>
		private void DrawVerticalBorderLine(DrawingContext context, 
			Rect restrictWindow, Rect borderWindows, CellBorderSide borderSide, Pen pen)
		{
			if (restrictWindow.Width == 0)
				return;

			switch (borderSide)
			{
				case CellBorderSide.Top:
					context.DrawLine(pen, restrictWindow.TopLeft, restrictWindow.TopRight); break;
				case CellBorderSide.Left:
					context.DrawLine(pen, restrictWindow.TopLeft, restrictWindow.BottomLeft); break;
				case CellBorderSide.Bottom:
					context.DrawLine(pen, restrictWindow.BottomLeft, restrictWindow.BottomRight); break;
				case CellBorderSide.Right:
					context.DrawLine(pen, restrictWindow.TopRight, restrictWindow.BottomRight); break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Example: with the mouse at screen (500, 300) and a grab offset of (15, 8), the window is
		/// placed at (485, 292).
		/// </summary>
		private Point GetMouseScreenPos()
		{
			// move the window...
			Point pos = Mouse.GetPosition(this.Grid);
			pos = this.Grid.PointToScreen(pos);

			pos.Offset(-this.autoScrollMouseOffset.X, -this.autoScrollMouseOffset.Y);
			return pos;
		}

		#endregion
		#region IDisposable Members

		/// <summary>
		/// Disposes and clears only the drag window.
		/// </summary>
		public void Dispose()
		{
			if (this.dragColumnHeaderWindow != null)
			{
				this.dragColumnHeaderWindow.Dispose();
				this.dragColumnHeaderWindow = null;
			}
		}
		#endregion
		#endregion
	}
	#endregion
}
