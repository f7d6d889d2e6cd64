/*
 * Keeps a tree grid's per-node column selection in step with the grid's cell selection, and copies
 * column moves onto every tree control among the model's views. The three selection methods share
 * one tree control, found lazily as the first GridTreeControlImpl in Views. They also share the
 * tracked currentSelection, refreshedSelection and the pending selectedRanges list.
 * OnSelectionChanged first works out the new selection from the change reason and the modifier
 * keys, writes column names into each covered node, and then calls the base handler. It then
 * refills selectedRanges from SelectedRanges for the next change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.Cells;


namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// The GridTreeModel extends a GridModel with node and column selection for a GridTreeControlImpl.
	/// It overrides these virtual methods of GridModel:
	/// OnRangeMovedCallback, RaiseSelectionChanging, OnSelectionChanged.
	/// <seealso cref="GridModel"/>
	/// </summary>
	internal class GridTreeModel : GridModel
	{
		/// <summary>
		/// Null until one of the selection methods finds a tree control in Views; once set it is
		/// not looked up again.
		/// </summary>
		private GridTreeControlImpl gridTreeControl;
		private GridTreeModelTextDataExchange textDataExchange; 
		/// <summary>
		/// While true, OnSelectionChanged returns at once, leaving nodes, tracked ranges and the
		/// base handler untouched.
		/// </summary>
		internal bool isSelectionPending;
		private GridRangeInfo currentSelection = GridRangeInfo.der; // remembers currentselection
		private GridRangeInfo refreshedSelection = GridRangeInfo.der; // keeps data just for currentselection
		/// <summary>
		/// Cleared on MouseUp and after the base handler runs, then refilled from SelectedRanges,
		/// skipping any range for which the list's i check returns true.
		/// </summary>
		internal GridRangeInfoList selectedRanges = GridRangeInfoList.bbh; // keeps rows that have to be refreshed.
		/// <summary>
		///  Constructs a new GridTreeModel instance.
		/// </summary>
		public GridTreeModel() :base()
		{
			Options.WrapCell = true;
			Options.ListBoxModeAllowUIElementClick = true;
			Options.DrawSelectionOptions = 
						GridDrawSelectionOptions.Solid
						| GridDrawSelectionOptions.Frame
						| GridDrawSelectionOptions.SolidSelectedColumnHeader;
		}

		internal override GridModelTextDataExchange TextDataExchange
		{
			// The exchange object is created on first read and reused afterwards.
			get{return textDataExchange?? (textDataExchange = new GridTreeModelTextDataExchange(this));}
		}

		#region Eventhandler

		/// <summary>
		/// Called when gridtree columns have been moved or inserted to a new position; overridable.
		/// </summary>
		/// <param name="e">Contains information about the moved or inserted columns.</param>
		/// <remarks>
		/// Replicate column moves onto all nested <see cref="GridControlBase"/>, the list of <see cref="GridModel.Views"/>.
		/// </remarks>
		protected override void OnRangeMovedCallback(GridRangeMovedEventArgs e) 
		{
			GridTreeControlImpl treeControl = null;
			int removercolIndex = -1;
			GridTreeColumn gridTreeColumn = null;
			int insertColIndex = -1;

			// A move whose insert and remove positions are equal changes nothing, so neither the
			// base class nor any view is touched.
			if (e.InsertAt == e.RemoveAt)
				return;

			base.OnRangeMovedCallback (e);

			foreach(GridControlBase v in Views) 
			{
				treeControl = v as GridTreeControlImpl;
				if (treeControl == null)
					continue;

				// A result of -1 or less means this view has no tree column at the moved position,
				// so the view is skipped.
				removercolIndex = treeControl.GetColumnIndex(e.RemoveAt);
				if (removercolIndex <= -1)
					continue;

				if (treeControl.CurrentCell.HasCurrentCell)
					treeControl.CurrentCell.bf();

				gridTreeColumn = treeControl.Columns[removercolIndex];
				treeControl.Columns.Remove (gridTreeColumn);

				// Because the column was already removed, a move to the right shifts the target
				// left by one. For example, a move from 2 to 5 looks up position 4, while a move
				// from 5 to 2 looks up 2 unchanged; a target with no tree column appends.
				insertColIndex = treeControl.GetColumnIndex(e.InsertAt - ((e.RemoveAt < e.InsertAt) ? 1 : 0));

				if (insertColIndex > -1)
					treeControl.Columns.Insert (insertColIndex, gridTreeColumn);
				else
					treeControl.Columns.Add (gridTreeColumn);

				treeControl.dj ();
			}
		}
 

		protected override void RaiseSelectionChanging(GridSelectionChangingEventArgs e)
		{
			if (gridTreeControl == null)
			{
				foreach(GridControlBase v in Views)
				{
					gridTreeControl = v as GridTreeControlImpl;
					if (gridTreeControl != null)
						break;
				}
			}

			// A selection that starts over the header row is cancelled unless the current cell is moving
			Spire.Spreadsheet.Cells.RowColumnIndex rci = ((Spire.Spreadsheet.Scroll.ScrollAxisControl)gridTreeControl).b(System.Windows.Input.Mouse.GetPosition(gridTreeControl), false);
			// The mouse position is read when the change is raised, so a change caused by the
			// keyboard is also checked against wherever the pointer lies.
			if (rci.RowIndex <= 0 && !gridTreeControl.CurrentCell.IsInMove)
			{
				e.Cancel = true;
				return;
			}
			base.RaiseSelectionChanging(e);
		}

		internal override void OnSelectionChanged(GridSelectionChangedEventArgs e)
		{
			if (gridTreeControl == null)
			{
				foreach(GridControlBase v in Views)
				{
					gridTreeControl = v as GridTreeControlImpl;
					if (gridTreeControl != null)
						break;
				}
			}

			// With no tree control there are no nodes to update, so the base handler is skipped as
			// well.
			if (gridTreeControl == null)
				return;

			if (isSelectionPending)
				return;

			if (!gridTreeControl.EnableNodeSelection
				&& gridTreeControl.ParentTreeControl.EnableSelections
				&& GridRangeInfo.b(e.Range, (GridRangeInfo)null)
				&& !e.Range.IsEmpty)
			{
				((GridControlBase)gridTreeControl).c(e.Range);
				gridTreeControl.d3();
			}

			// During a range drag, with node selection off, selection allowed and no alpha-blend
			// drawing, the method returns before any tracking, and the base handler is not called.
			if (gridTreeControl.isRangeSelecting
				&& (gridTreeControl.Model.Options.DrawSelectionOptions & GridDrawSelectionOptions.AlphaBlend) == 0
				&& !gridTreeControl.EnableNodeSelection
				&& gridTreeControl.Model.Options.AllowSelection != 0)
				return;

			#region Determine shift and ctrl state
			// Modifier state comes from the keyboard at the moment of the event, not from the
			// event arguments.
			bool shiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
			bool ctrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
			#endregion

			// A plain move of the current cell without modifiers first re-applies the rows of the
			// nodes that are currently selected.
			if (e.Reason == GridSelectionReason.SetCurrentCell
				&& !gridTreeControl.EnableNodeSelection
				&& !gridTreeControl.isRangeSelecting
				&& !shiftPressed
				&& !ctrlPressed)
				RestoreSelectionRanges();

			// A Clear that arrives while rebuilding consumes the isRebuilding flag once and stops
			// there.
			if (e.Reason == GridSelectionReason.Clear && gridTreeControl.isRebuilding)
			{
				gridTreeControl.isRebuilding = false;
				gridTreeControl.CurrentCell.bf();
				return;
			}

			if (gridTreeControl.isRangeSelecting)
				return;

			// MouseUp only empties the pending list; the switch below never sees this reason.
			if (e.Reason == GridSelectionReason.MouseUp)
			{
				selectedRanges.Clear();		// clear list of rows to be refreshed when gridcontrol is uptodate;
				return;
			}

			#region Keep track of SelectRange
			switch(e.Reason)
			{
				// Without modifiers, node selection is dropped before the new range is remembered.
				case GridSelectionReason.SetCurrentCell:
					if (!shiftPressed && !ctrlPressed)
						ClearSelectedNodes();
					this.currentSelection = e.Range;
					break;
				// Ctrl-click anchors on the single top-left cell of e.Range. Shift-click keeps the
				// whole range and, with ExcelLikeSelectionFrame, marks its nodes directly. A plain
				// click clears the nodes and anchors on one cell.
				case GridSelectionReason.MouseDown:
					if (shiftPressed || ctrlPressed)
					{
						if (ctrlPressed)
						{
							this.currentSelection = GridRangeInfo.d(e.Range.Top, e.Range.Left);
						}
						else
						{
							this.currentSelection = e.Range;
							if (Options.ExcelLikeSelectionFrame)
							{
								SelectRange(this.currentSelection);
								this.SelectedRanges.d(this.currentSelection);
							}
						}
					}
					else
					{
						ClearSelectedNodes();
						this.currentSelection = GridRangeInfo.d(e.Range.Top, e.Range.Left);
					}
					break;
				case GridSelectionReason.MouseUp:
					break;
				case GridSelectionReason.Clear:
					ClearSelectedNodes();
					break;
				default:
					this.currentSelection = e.Range;
					break;
			}
			#endregion

			#region a selected row or a single cell in the first column covers the whole row
			// Whole-row ranges and single cells in column 0 widen to columns 1 through
			// ColumnCount-1. For example, with ColumnCount 5, a cell at row 3, column 0 becomes
			// rows 3–3, columns 1–4.
			if (this.currentSelection.IsRows
				|| (this.currentSelection.Left == 0 && this.currentSelection.IsCells && this.currentSelection.Width == 1))
			{
				this.currentSelection = GridRangeInfo.c(this.currentSelection.Top, 1, this.currentSelection.Bottom, ColumnCount-1);
				// Only for the reason whose value is 0 is SelectedRanges replaced by this single
				// range.
				if (e.Reason == 0)
				{
					SelectedRanges.Clear();
					SelectedRanges.d(this.currentSelection);
				}
			}
			#endregion

			refreshedSelection.b(this.currentSelection);

			// Without modifiers, more than one pending range clears the nodes but keeps the
			// tracked selections, because false is passed.
			if (!ctrlPressed && !shiftPressed)
			{
				if (selectedRanges.Count > 1)
					ClearSelectedNodes(false);
				else if (GridRangeInfo.b(e.Range, (GridRangeInfo)null))
					InvalidateViewsForRange(e.Range);
			}

			#region Set rows that have to be refreshed
			GridRangeInfo area = this.currentSelection;

			// For each row, an unselected node loses its stale columns, a node with no columns is
			// passed to SelectedNodes.a, and each column name is added once.
			for(int r = area.Top; r <= area.Bottom; r++)
			{
				GridTreeNode node = gridTreeControl.GetNodeByRowIndex(r);
				if (node == null)
					continue;

				if (!node.IsSelected && node.SelectedColumns != null && node.SelectedColumns.Count > 0)
					node.SelectedColumns.Clear();

				if (node.SelectedColumns.Count == 0)
					gridTreeControl.SelectedNodes.a(node, true);

				for(int cols = area.Left; cols <= area.Right; cols++)
				{
					string columnName = gridTreeControl.GetColumnName(cols);
					if (node.SelectedColumns.IndexOf(columnName) != -1)
						continue;

					// This applies when a cell being edited lies in the area and
					// MoveCurrentCellOnMultiSelection is set. If the stored value's text differs
					// from the renderer's ControlText, bg and ai run before q(true).
					if (gridTreeControl.CurrentCell != null
						&& gridTreeControl.CurrentCell.IsEditing
						&& GridRangeInfo.b(gridTreeControl.CurrentCell.RangeInfo, area)
						&& gridTreeControl.MoveCurrentCellOnMultiSelection)
					{
						GridRenderStyleInfo renderStyle = gridTreeControl.RenderStyles.f(gridTreeControl.CurrentCell.RowIndex, gridTreeControl.CurrentCell.ColumnIndex);
						ISpreadCellRenderer renderer = gridTreeControl.CurrentCell.Renderer;
						if (renderStyle.CellValue != null
							&& renderer != null
							&& renderStyle.CellValue.ToString() != renderer.ControlText)
						{
							gridTreeControl.CurrentCell.bg();
							gridTreeControl.CurrentCell.ai();
						}
						gridTreeControl.CurrentCell.q(true);
					}

					node.SelectedColumns.Add(columnName);
				}
			}
			#endregion

			// Pending ranges are handed to InternalGrid one at a time before d3 is called.
			foreach (GridRangeInfo ri in selectedRanges)
			{
				gridTreeControl.InternalGrid.c(ri);
			}

			gridTreeControl.d3();

			refreshedSelection = this.currentSelection; // this selection is marked as refreshed

			// The base handler runs only after the nodes are updated; the local pending list is
			// then rebuilt from its result.
			base.OnSelectionChanged(e);
			selectedRanges.Clear();

			foreach (GridRangeInfo ri in SelectedRanges)
			{
				if (!selectedRanges.i(ri))
					selectedRanges.d(ri);
			}
		}

		internal void RestoreSelectionRanges()
		{
			if (gridTreeControl == null)
			{
				foreach(GridControlBase v in Views)
				{
					gridTreeControl = v as GridTreeControlImpl;
					if (gridTreeControl != null)
						break;
				}
			}

			if (gridTreeControl == null)
				return;

			List<object> directions = new List<object>(); 
			
			// check existing selection and remember what items are selected currently
			foreach(GridTreeNode node in gridTreeControl.SelectedNodes)
			{
				// Items rather than row indexes are remembered, so that each row is looked up
				// again after the node list is changed.
				directions.Add(node.Item);
			}

			gridTreeControl.SelectedNodes.e();

			// changing the existing selection in a loop cannot be done.
			// so we first get our list of remembered items and then do the change.

			foreach(object o in directions)
			{
				// Each remembered item's row is passed on as a whole-row range.
				int index = gridTreeControl.GetRowIndex(o);
				((GridControlBase)gridTreeControl).c(GridRangeInfo.d(index));
			}

			directions.Clear();
			gridTreeControl.d3();
		}

		private void SelectRange(GridRangeInfo range)
		{
			// Column names are computed once and shared by every row in the range.
			List<string> coldirections = new List<string>();

			for(int colIndex = range.Left; colIndex <= range.Right; colIndex++)
			{
				coldirections.Add(gridTreeControl.GetColumnMappingName(colIndex)); 
			}

			for(int rowIndex = range.Top; rowIndex <= range.Bottom; rowIndex++)
			{
				GridTreeNode node = gridTreeControl.GetNodeByRowIndex(rowIndex);
				// Each node's columns are replaced, not merged.
				node.SelectedColumns.Clear();
				node.SelectedColumns.AddRange(coldirections);

				if (!node.IsSelected)
				{
					gridTreeControl.SelectedNodes.a(node, true);
				}
			}			
		}

		private void ClearSelectedNodes()
		{
			ClearSelectedNodes(true);
		}

		private void ClearSelectedNodes(bool resetSelection)
		{
			// While nodes are updating, nothing happens, and the tracked selections are not reset
			// either.
			if (gridTreeControl.IsUpdatingNodes)
				return;

			// Each selected node has its columns emptied and its row passed on as a whole-row
			// range before the list is changed.
			foreach(GridTreeNode node in gridTreeControl.SelectedNodes)
			{
				node.SelectedColumns.Clear();
				int index = gridTreeControl.GetRowIndex(node.Item);
				((GridControlBase)gridTreeControl).c(GridRangeInfo.d(index));
			}

			gridTreeControl.SelectedNodes.e();

			// Only the parameterless overload resets both tracked selections; OnSelectionChanged's
			// call with false keeps them.
			if (resetSelection)
			{
				this.currentSelection = GridRangeInfo.der;
				refreshedSelection = GridRangeInfo.der;
			}

			gridTreeControl.d3();
		}
		#endregion	 

	}
}
