/*
 * Renders and edits a cell whose value is a GridModel by placing it in a recyclable
 * SpreadCellNestedScrollGridEditor. RefreshCellStyle and ApplyCellStyle both reinitialize the
 * editor with the cell's model and the layouts given at construction. RefreshCellStyle also tags
 * the inner grid with the cell index, render info, this renderer and the outer grid control.
 * Arranging loads the inner grid, measures the editor against the clip rectangle and records that
 * rectangle as the inner grid's border. Arrow keys pressed while focus is outside the editor move
 * the inner grid's current cell to an edge of its navigation range.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Container for a nested grid. The nested grid will share
	/// scrolling and gridlines with the container.
	/// </summary>
	[DesignTimeVisible(false)]
	internal class SpreadCellNestedScrollGridRenderer : GridVirtualizingCellRenderer<SpreadCellNestedScrollGridEditor>
	{
		private GridNestedAxisLayout rowLayout, columnLayout;

		public SpreadCellNestedScrollGridRenderer()
			: this(GridNestedAxisLayout.Normal, GridNestedAxisLayout.Normal)
		{ }

		public SpreadCellNestedScrollGridRenderer(GridNestedAxisLayout rowLayout, GridNestedAxisLayout columnLayout)
		{
			this.AllowRecycle = true;
			this.AllowRecycleIfIsKeyboardFocusWithin = true;
			this.SupportsRenderOptimization = false;

			this.rowLayout = rowLayout;
			this.columnLayout = columnLayout;
			this.IsControlTextShown = false;
			this.IsFocusable = true;
			this.IsModifiable = false;
			this.IsEditable = true;
		}
		public bool ShareRowLayout
		{
			get
			{
				return rowLayout == GridNestedAxisLayout.Shared;
			}
		}

		public bool ShareColumnLayout
		{
			get
			{
				return columnLayout == GridNestedAxisLayout.Shared;
			}
		}
		internal override void RefreshCellStyle(SpreadCellNestedScrollGridEditor widget, GridRenderStyleInfo e)
		{
			// CellValue is cast with as, so a value that is not a GridModel passes null as the
			// source model.
			widget.Initialize(e.GridControl, e.CellValue as GridModel, rowLayout, columnLayout);
            Spire.Spreadsheet.Cells.VirtualizingCellsControl.SetCellRowColumnIndex(widget.Grid, e.CellRowColumnIndex);
            Spire.Spreadsheet.Cells.VirtualizingCellsControl.SetRenderCellInfo(widget.Grid, e);
            Spire.Spreadsheet.Cells.VirtualizingCellsControl.SetCellRenderer(widget.Grid, this);
            Spire.Spreadsheet.Cells.VirtualizingCellsControl.SetCellsControl(widget.Grid, e.GridControl);
		}

		public override void ApplyCellStyle(SpreadCellNestedScrollGridEditor widget, GridRenderStyleInfo e)
		{
			widget.Initialize(e.GridControl, e.CellValue as GridModel, rowLayout, columnLayout);
			base.ApplyCellStyle(widget, e);
		}

		internal override string GetElementText(SpreadCellNestedScrollGridEditor widget)
		{
			// The element text is just the editor's ToString result, not any value from the nested
			// grid.
			return widget.ToString();
		}

		internal override void DetachSelectionHandler(SpreadCellNestedScrollGridEditor widget)
		{
			// Clearing the inner grid's model before the base detach leaves the editor holding no
			// reference to the cell's GridModel.
			widget.Grid.Model = null;
			base.DetachSelectionHandler(widget);
		}

        protected override void ArrangeEditor(Cells.ArrangeCellArgs e, SpreadCellNestedScrollGridEditor widget, GridRenderStyleInfo style)
		{
			widget.ArrangeCell(e);
			// Measuring comes after ArrangeCell so the inner grid has already been loaded with
			// this cell's arrange arguments.
			Measure(widget, e.CellClipRect, e.ForceMeasure, true);
			Spire.Spreadsheet.Scroll.VisualContainer.SetBorderRect(widget.Grid, e.CellClipRect);
		}

		protected override void SelectAllInEditor(UIElement widget)
		{
			// Only a VirtualizingCellsControl gets its mouse dispatcher called before the base
			// select-all; other elements go straight to the base.
			var container = widget as Spire.Spreadsheet.Cells.VirtualizingCellsControl;
			if (container != null)
				container.MouseControllerDispatcher.HandlePreviewMouseDown();

			base.SelectAllInEditor(widget);
		}

		protected override void CaptureEditorFocus(UIElement widget)
		{
			var container = widget as Spire.Spreadsheet.Cells.VirtualizingCellsControl;
			if (container != null)
				container.MouseControllerDispatcher.SetFocus();

			base.CaptureEditorFocus(widget);
		}
		public override void ArrangeCellElement()
		{
		}
		protected override void ClearRenderState()
		{
		}

		protected override bool CommitCurrentCell()
		{
			if (CurrentCellUIElement != null && CurrentCellUIElement.Grid != null)
			{//implicitly set inner grid's focus when we click a scrollviewer
				CurrentCellUIElement.Grid.CurrentCell.Activate();
				// The inner grid's selections are cleared before the base commit runs, so the
				// activated current cell is left without a selection.
				CurrentCellUIElement.Grid.Model.Selections.Clear();
			}
			return base.CommitCurrentCell();
		}
		protected override bool HandleNavigationKey(KeyEventArgs e)
		{
			// Returns true only when no editor exists; every other path, including those that move
			// the inner current cell, returns false.
			if (CurrentCellUIElement == null)
				return true;

			// Keys arriving while focus is already inside the editor are left to the inner grid.
			if (CurrentCellUIElement.IsKeyboardFocusWithin)
				return false;

			// Right and Down enter at the range's top-left cell, Left at its top-right and Up at
			// its bottom-left. For example, with Top 2, Bottom 5, Left 1 and Right 4, Left lands
			// on (2, 4) and Up on (5, 1).
			if (e.Key == Key.Right)
			{
				var nexRange = CurrentCellUIElement.Grid.NavigateWithArrowKeysCellsRange;
				CurrentCellUIElement.Grid.CurrentCell.CellRowColumnIndex = new RowColumnIndex(nexRange.Top, nexRange.Left);
				// After the inner index is set, Move is called on the outer current cell, and
				// e.Handled stops further processing of the key.
				CurrentCell.Move();
				e.Handled = true;
				return false;
			}
			if (e.Key == Key.Left)
			{
				var nexRange = CurrentCellUIElement.Grid.NavigateWithArrowKeysCellsRange;
				CurrentCellUIElement.Grid.CurrentCell.CellRowColumnIndex = new RowColumnIndex(nexRange.Top, nexRange.Right);
				CurrentCell.Move();
				e.Handled = true;
				return false;
			}
            if (e.Key == Key.Down)
			{
				var nexRange = CurrentCellUIElement.Grid.NavigateWithArrowKeysCellsRange; ;
				CurrentCellUIElement.Grid.CurrentCell.CellRowColumnIndex = new RowColumnIndex(nexRange.Top, nexRange.Left);
				CurrentCell.Move();
				e.Handled = true;
				return false;
			}
            if (e.Key == Key.Up)
			{
				var nexRange = CurrentCellUIElement.Grid.NavigateWithArrowKeysCellsRange; ;
				CurrentCellUIElement.Grid.CurrentCell.CellRowColumnIndex = new RowColumnIndex(nexRange.Bottom, nexRange.Left);
				CurrentCell.Move();
				e.Handled = true;
				return false;
			}
			return false;
		}
	}

}
