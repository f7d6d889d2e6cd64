/*
 * Handles header-click sorting, drop-down editor styling, and mouse-driven expand/collapse with
 * selection adjustment for the tree grid. A click on the last header row rebuilds the sort list
 * held in SortProperty, re-sorts the root nodes and reloads them. A left-button press either
 * selects rows or, inside the indent area of the node column, toggles a node: it raises
 * NodeChanging, removes or inserts child rows, then calls UpdateNodeSelection. The press handler
 * records anchorRow, anchorRange, rangeNodes and currentRange before toggling, and
 * RaiseNodeChanging records nodeCountBefore. UpdateNodeSelection reads these to shift, grow or
 * trim the selection by the change in Nodes.Count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
namespace Spire.Spreadsheet.Grid
{
    internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
    {
        private void GridTreeControl_CellClick(object sender, SpreadCellClickEventArgs e)
        {
            // Only clicks on the last header row start a sort; data rows and upper header rows are
            // ignored.
            if (e.RowIndex != Model.HeaderRows - 1)
            {
                return;
            }

            // A click at or left of the node column does nothing when there is at most one root
            // node.
            if (e.ColumnIndex <= ColumnOffset && RootNodes.Count <= 1)
            {
                return;
            }

            if (!SortingEnabled)
            {
                return;
            }

            ((GridTreeModel)Model).isSelectionPending = true;
            string columnName = GetColumnName(e.ColumnIndex);
            // Without Ctrl the clicked column becomes the only sort key; with Ctrl it is added to
            // or toggled within the existing multi-column list.
            bool replaceSort = (Keyboard.Modifiers & ModifierKeys.Control) == 0;
            List<SortState> sortStates = SortState.ParseSortStates(SortProperty);
            SortState state = new SortState();
            state.Property = columnName;
            // The lookup uses a SortState that carries only the column name, so a match is an
            // existing entry for that column.
            int index = sortStates.IndexOf(state);
            if (index > -1)
            {
                state = sortStates[index];
                SortState current = state;
                current.Direction = state.Direction == System.ComponentModel.ListSortDirection.Ascending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending;
            }
            else
            {
                sortStates.Add(state);
            }

            // The state is always appended before this point, so clearing and re-adding leaves a
            // one-entry list for a plain click.
            if (replaceSort)
            {
                sortStates.Clear();
                sortStates.Add(state);
            }

            // Deactivates the current cell before the sort string changes and rows are reordered.
            if (CurrentCell.HasCurrentCell)
            {
                CurrentCell.Deactivate();
            }

            SortProperty = SortState.JoinSortStates(sortStates);
            // Root nodes are only re-sorted when there are at least two; selected ranges are
            // cleared first because row positions change.
            if (RootNodes.Count > 1)
            {
                Model.SelectedRanges.Clear();
                RootNodes.Sort(SortComparer);
            }

            ReloadRootNodes();
            e.Handled = true;
            // With the Excel-like selection frame, the reorder also leaves no selected range
            // behind.
            if (Model.Options.ExcelLikeSelectionFrame)
            {
                Model.SelectedRanges.Clear();
            }

            ((GridTreeModel)Model).isSelectionPending = false;
        }

        internal void ApplyDropDownStyle(GridRenderStyleInfo style)
        {
            // Configures the active drop-down editor's behaviour from the style's DropDownStyle;
            // any other style value leaves the renderer unchanged.
            ISpreadCellRenderer renderer = style.CellRenderer;
            bool isComboBox = renderer is SpreadCellComboBoxCellRenderer;
            bool hasComboBoxEditor = isComboBox && ((SpreadCellComboBoxCellRenderer)renderer).CurrentCellUIElement != null;
            // Returns unless the renderer is a combo box or grid-list drop-down with a live editor
            // element, which is why the later else branches can cast to the list renderer.
            if (!hasComboBoxEditor && (!(renderer is SpreadCellGridListControlDropDownCellRenderer) || ((SpreadCellGridListControlDropDownCellRenderer)renderer).CurrentCellUIElement == null))
            {
                return;
            }

            switch (style.DropDownStyle)
            {
                // Editable: free text is accepted, autocomplete is off and new entries are
                // allowed.
                case GridDropDownStyle.Editable:
                    if (isComboBox)
                    {
                        ((SpreadCellComboBoxCellRenderer)renderer).CurrentCellUIElement.IsReadOnly = false;
                        ((SpreadCellComboBoxCellRenderer)renderer).IsAutoComplete = false;
                        ((SpreadCellComboBoxCellRenderer)renderer).IsAllowNewEntries = true;
                        ((SpreadCellComboBoxCellRenderer)renderer).IsDisabled = false;
                    }
                    else
                    {
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).CurrentCellUIElement.IsReadOnly = false;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsAutoComplete = false;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsAllowNewEntries = true;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsDisabled = false;
                    }

                    break;
                // Exclusive: the editor is read-only and disabled, so only existing list items can
                // be chosen.
                case GridDropDownStyle.Exclusive:
                    if (isComboBox)
                    {
                        ((SpreadCellComboBoxCellRenderer)renderer).IsDisabled = true;
                        ((SpreadCellComboBoxCellRenderer)renderer).IsAutoComplete = false;
                        ((SpreadCellComboBoxCellRenderer)renderer).IsAllowNewEntries = false;
                        ((SpreadCellComboBoxCellRenderer)renderer).CurrentCellUIElement.IsReadOnly = true;
                    }
                    else
                    {
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsDisabled = true;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsAutoComplete = false;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsAllowNewEntries = false;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).CurrentCellUIElement.IsReadOnly = true;
                    }

                    break;
                // AutoComplete: typing is allowed and completes against the list, but new entries
                // are refused.
                case GridDropDownStyle.AutoComplete:
                    if (isComboBox)
                    {
                        ((SpreadCellComboBoxCellRenderer)renderer).IsAutoComplete = true;
                        ((SpreadCellComboBoxCellRenderer)renderer).IsAllowNewEntries = false;
                        ((SpreadCellComboBoxCellRenderer)renderer).IsDisabled = false;
                        ((SpreadCellComboBoxCellRenderer)renderer).CurrentCellUIElement.IsReadOnly = false;
                    }
                    else
                    {
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsAutoComplete = true;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsAllowNewEntries = false;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).IsDisabled = false;
                        ((SpreadCellGridListControlDropDownCellRenderer)renderer).CurrentCellUIElement.IsReadOnly = false;
                    }

                    break;
            }
        }

        private void TreeGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While a drop-down is open, presses are left to the drop-down.
            if (CurrentCell.HasCurrentCell && CurrentCell.IsDroppedDown)
            {
                return;
            }

            GridControlBase grid = (GridControlBase)sender;
            Spire.Spreadsheet.Cells.RowColumnIndex cell = PointToCellRowColumnIndex(e);
            Point position = e.GetPosition(this);
            // Presses beyond the total extent of columns or rows are swallowed so the base grid
            // does not act on them.
            if (position.X >= ColumnWidths.TotalExtent || position.X < 0 || position.Y < 0 || position.Y > RowHeights.TotalExtent)
            {
                e.Handled = true;
                return;
            }

            bool isShiftPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            bool isControlPressed = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            // Shift without Ctrl on a data row outside the node column adds that node and its row
            // to the selection, then falls through.
            if (isShiftPressed && !isControlPressed && EnableNodeSelection && cell.ColumnIndex != ColumnOffset && cell.RowIndex >= grid.Model.HeaderRows)
            {
                SelectedNodes.Add(GetNodeByRowIndex(cell.RowIndex));
                base.SelectRange(GridRangeInfo.Row(cell.RowIndex));
                RefreshSelection();
            }

            // Only presses in the node column can toggle a node.
            if (cell.ColumnIndex != ColumnOffset)
            {
                return;
            }

            double columnWidth = InternalGrid.ColumnWidths[cell.ColumnIndex];
            Rect cellRect = InternalGrid.GetVisibleCellRect(cell);
            Rect clipRect = ((ScrollAxisControl)InternalGrid).GetClipRect(ScrollAxisRegion.Body, ScrollAxisRegion.Body);
            double clipWidth = clipRect.Width;
            // The part of the node column that is scrolled or clipped out of view.
            double hiddenWidth = columnWidth - cellRect.Width;
            GridTreeNode node;
            GridTreeRowType rowType = GetRowTypeAndNode(cell.RowIndex, out node);
            // Only caption and node rows carry an expander.
            if (rowType != GridTreeRowType.Caption && rowType != GridTreeRowType.Node)
            {
                return;
            }

            Point clickPoint = e.GetPosition(this);
            Rect cellBounds = base.RangeToRect(GridRangeInfo.Cell(cell.RowIndex, cell.ColumnIndex));
            // A toggle needs the press to land within the indent width for the node's level,
            // measured from the cell's left edge, and the node column to be almost fully visible.
            // For example, with an indent width of 40 a press 25 pixels in toggles if under 10
            // pixels of the column are hidden.
            bool isToggleClick = clickPoint.X - cellBounds.Left < GetIndentWidth(node.Level)
                && (hiddenWidth < 10 || clipWidth == cellRect.Width + NodeColumnWidth || clipWidth == cellRect.Width);
            if (!isToggleClick)
            {
                // A plain press on an unselected node restores the saved ranges and selects that
                // node's row.
                if (!isShiftPressed && !isControlPressed && EnableNodeSelection && !SelectedNodes.Contains(GetNodeByRowIndex(cell.RowIndex)))
                {
                    ((GridTreeModel)Model).RestoreSelectionRanges();
                    SelectedNodes.Add(GetNodeByRowIndex(cell.RowIndex));
                    base.SelectRange(GridRangeInfo.Row(cell.RowIndex));
                    RefreshSelection();
                }

                return;
            }

            // Before toggling, saves the anchor for UpdateNodeSelection; when collapsing, it also
            // gathers the selected descendants.
            if (Model.Options.ExcelLikeSelectionFrame)
            {
                anchorRow = cell.RowIndex;
                anchorRange = Model.SelectedRanges.ActiveRange;
                if (node.Expanded)
                {
                    int index = anchorRow;
                    int level = node.Level;
                    rangeNodes.Clear();
                    // Walks from Nodes[anchorRow] until an entry's Level is not deeper than the
                    // node's. For example, with anchorRow 5, level 1, Nodes[5..7] at level 2 and
                    // Nodes[8] at level 1, index stops at 8 and currentRange covers rows 6 to 8.
                    while (index < Nodes.Count && Nodes[index].Level > level)
                    {
                        if (Nodes[index].IsSelected)
                        {
                            rangeNodes.Add(Nodes[index]);
                        }

                        index++;
                    }

                    currentRange = GridRangeInfo.Cells(anchorRow + 1, anchorRange.Left, index, anchorRange.Right);
                }
            }

            // The action follows the current state: an expanded node is collapsing, otherwise it
            // is expanding; a veto leaves everything unchanged.
            GridTreeNodeActions changingAction = node.Expanded ? GridTreeNodeActions.Collapsing : GridTreeNodeActions.Expanding;
            if (!RaiseNodeChanging(node, changingAction))
            {
                return;
            }

            isRangeSelecting = true;
            // Commits a pending edit before rows are removed or inserted under it.
            if (CurrentCell.IsModified)
            {
                CurrentCell.EndEdit();
            }

            // Row updates are deferred while child rows change, then the grid redraws from the
            // toggled row down.
            deferUpdates = true;
            if (node.Expanded)
            {
                RemoveChildRows(cell.RowIndex, node);
            }
            else
            {
                UpdateRowHeights(cell.RowIndex, node);
            }

            deferUpdates = false;
            RefreshFrom(cell.RowIndex);
            e.Handled = true;
            // node.Expanded now holds the new state, so Expanded is reported after an expand and
            // Collapsed after a collapse.
            UpdateNodeSelection(node, node.Expanded ? GridTreeNodeActions.Expanded : GridTreeNodeActions.Collapsed);
            isRangeSelecting = false;
        }

        public event GridTreeNodeCancelEventHandler NodeChanging
        {
            add
            {
                // Lock-free subscribe: it combines with the field's current value and retries if
                // another thread replaced the field between the read and the exchange.
                GridTreeNodeCancelEventHandler current = nodeChangingHandler;
                GridTreeNodeCancelEventHandler original;
                do
                {
                    original = current;
                    GridTreeNodeCancelEventHandler combined = (GridTreeNodeCancelEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref nodeChangingHandler, combined, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                // Lock-free unsubscribe using the same compare-and-retry loop as add.
                GridTreeNodeCancelEventHandler current = nodeChangingHandler;
                GridTreeNodeCancelEventHandler original;
                do
                {
                    original = current;
                    GridTreeNodeCancelEventHandler remaining = (GridTreeNodeCancelEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref nodeChangingHandler, remaining, original);
                }
                while ((object)current != (object)original);
            }
        }

        public event GridTreeNodeEventHandler NodeChanged
        {
            add
            {
                // Same compare-and-retry pattern as NodeChanging, applied to the NodeChanged
                // handler field.
                GridTreeNodeEventHandler current = nodeChangedHandler;
                GridTreeNodeEventHandler original;
                do
                {
                    original = current;
                    GridTreeNodeEventHandler combined = (GridTreeNodeEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref nodeChangedHandler, combined, original);
                }
                while ((object)current != (object)original);
            }
            remove
            {
                GridTreeNodeEventHandler current = nodeChangedHandler;
                GridTreeNodeEventHandler original;
                do
                {
                    original = current;
                    GridTreeNodeEventHandler remaining = (GridTreeNodeEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref nodeChangedHandler, remaining, original);
                }
                while ((object)current != (object)original);
            }
        }

        protected bool RaiseNodeChanging(GridTreeNode node, GridTreeNodeActions action)
        {
            // Records the row count before the change; UpdateNodeSelection compares against it to
            // find how many rows were added or removed.
            nodeCountBefore = Nodes.Count;
            // The owning tree control may veto first; event handlers are then asked and can cancel
            // through args.Cancel. With neither present the change proceeds.
            if (TreeControl == null || TreeControl.OnNodeChanging(node, action))
            {
                if (nodeChangingHandler != null)
                {
                    GridTreeNodeCancelEventArgs args = new GridTreeNodeCancelEventArgs(node, action);
                    nodeChangingHandler(this, args);
                    return !args.Cancel;
                }

                return true;
            }

            return false;
        }

        protected void UpdateNodeSelection(GridTreeNode node, GridTreeNodeActions action)
        {
            // Notifies the tree control first, then event subscribers.
            if (TreeControl != null)
            {
                TreeControl.OnNodeChanged(node, action);
            }

            if (nodeChangedHandler != null)
            {
                GridTreeNodeEventArgs args = new GridTreeNodeEventArgs(node, action);
                nodeChangedHandler(this, args);
            }

            // Without the Excel-like frame, or when the row count did not change, the selection is
            // simply cleared.
            if (!Model.Options.ExcelLikeSelectionFrame || Nodes.Count == nodeCountBefore)
            {
                Model.Selections.Clear();
                return;
            }

            GridRangeInfo range = anchorRange;
            if (action == GridTreeNodeActions.Expanded)
            {
                // If the toggled row lies inside the saved selection, its bottom grows by the
                // number of inserted rows. For example, rows 3 to 6 with anchorRow 4 and Nodes
                // going from 10 to 13 become rows 3 to 9.
                if (range.Top <= anchorRow && range.Bottom >= anchorRow)
                {
                    range = GridRangeInfo.Cells(range.Top, range.Left, range.Bottom + Nodes.Count - nodeCountBefore, range.Right);
                    Model.Selections.Clear();
                    Model.Selections.AddRange(range, true);
                    return;
                }

                // rangeNodes holds whatever the last collapse gathered, unless it was cleared here
                // after an earlier restore.
                if (rangeNodes.Count <= 0)
                {
                    return;
                }

                // Finds the first row whose node was a gathered selected descendant and reselects
                // rangeNodes.Count rows from there; Nodes[row - 1] is the node shown at that row.
                for (int row = anchorRow; row <= Nodes.Count; row++)
                {
                    if (rangeNodes.IndexOf(Nodes[row - 1]) > -1)
                    {
                        range = GridRangeInfo.Cells(row, currentRange.Left, row + rangeNodes.Count - 1, currentRange.Right);
                        Model.Selections.Clear();
                        Model.Selections.AddRange(range, true);
                        rangeNodes.Clear();
                        return;
                    }
                }

                return;
            }

            if (action != GridTreeNodeActions.Collapsed)
            {
                return;
            }

            // For a collapse, the difference in Nodes.Count is negative, so the adjustments below
            // move rows upward.
            if (anchorRange.IntersectRange(currentRange).IsEmpty)
            {
                // A selection lying wholly below the hidden children moves up by the removed
                // count, for example rows 12 to 14 become 7 to 9 after 5 rows go. A selection
                // above them is left untouched.
                if (anchorRange.Bottom > currentRange.Top)
                {
                    range = GridRangeInfo.Cells(range.Top + Nodes.Count - nodeCountBefore, range.Left, range.Bottom + Nodes.Count - nodeCountBefore, range.Right);
                    Model.Selections.Clear();
                    Model.Selections.AddRange(range, true);
                }

                return;
            }

            // A selection entirely inside the hidden children is cleared.
            if (GridRangeInfo.AreEqual(anchorRange.IntersectRange(currentRange), anchorRange))
            {
                Model.Selections.Clear();
                return;
            }

            // When all hidden rows were inside the selection, only its bottom shrinks by the
            // removed count.
            if (GridRangeInfo.AreEqual(currentRange.IntersectRange(anchorRange), currentRange))
            {
                range = GridRangeInfo.Cells(anchorRange.Top, range.Left, anchorRange.Bottom + Nodes.Count - nodeCountBefore, range.Right);
            }
            else if (anchorRange.Bottom < currentRange.Top || anchorRange.Bottom > currentRange.Bottom)
            {
                range = GridRangeInfo.Cells(anchorRow, range.Left, anchorRow + anchorRange.Height - rangeNodes.Count, range.Right);
            }
            else
            {
                // Otherwise the selection started above the children and ended among them, so it
                // is cut off just above the first hidden row.
                range = GridRangeInfo.Cells(anchorRange.Top, range.Left, currentRange.Top - 1, range.Right);
            }

            Model.Selections.Clear();
            Model.Selections.AddRange(range, true);
        }
    }
}
