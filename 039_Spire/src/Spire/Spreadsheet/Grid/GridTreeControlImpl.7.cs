/*
 * Keeps the tree grid's nodes in step with the item collections they are bound to, and repaints
 * the affected rows after each change. collection_CollectionChanged is the entry point: it moves
 * the call onto the control's dispatcher thread, then sends Add, Remove, Reset/Replace and Move to
 * the matching handler. Each handler looks up the parent node of the changed collection in
 * collectionChangeNodes. No entry there means the collection is root level, handled through
 * RootNodes and RebuildTree. Child-list edits are wrapped in ExpandNodeRows and CollapseNodeRows
 * calls, and new items get item_PropertyChanged hooked so later edits repaint cells and re-sort
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Class for internal use.
    /// </summary>
    internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
    {
        #region private methods

        private void AddNodesToTreeGrid(object sender, NotifyCollectionChangedEventArgs e)
        {
            INotifyCollectionChanged notifyCollection = sender as INotifyCollectionChanged;
            GridTreeNode treeNode = FindNodeForCollection(notifyCollection);

            if (treeNode != null)
            {
                bool value = false;

                // value records whether ExpandNodeRows was called here, so that CollapseNodeRows
                // runs at the end only in that case. New nodes are created expanded only when
                // ExpandNewNodeOnCreation is set and this expansion happened.
                if (treeNode.Expanded || treeNode.ChildNodes == null || treeNode.ChildNodes.Count == 0)
                {
                    ExpandNodeRows(treeNode);
                    value = true;
                }

                // Items go in at consecutive positions starting at NewStartingIndex, keeping their
                // source order. For example, a start of 2 with two new items puts them at child
                // positions 2 and 3.
                int index = e.NewStartingIndex;

                foreach (object item in e.NewItems)
                {
                    GridTreeNode node = new GridTreeNode(treeNode.Level + 1, item, ExpandNewNodeOnCreation && value, treeNode);
                    treeNode.ChildNodes.Insert(index, node);

                    index++;

                    if (item is INotifyPropertyChanged)
                    {
                        HookPropertyChanged((INotifyPropertyChanged)item);
                    }
                }

                if (value)
                {
                    CollapseNodeRows(treeNode);
                }

                // GetRowIndex returns -1 when the first new item has no row, and then nothing is
                // repainted. Otherwise the repaint starts at that row, raised to ScrollLineIndex,
                // and runs to the last visible body row. For example, row 3 with ScrollLineIndex
                // 10 and last row 30 repaints rows 10 to 30.
                int row_index = GetRowIndex(e.NewItems[0]);
                if (row_index > -1)
                {
                    InvalidateCoveredRows(GridRangeInfo.Row(Math.Max(row_index, ScrollRows.ScrollLineIndex), ScrollRows.LastBodyVisibleLineIndex));
                }
            }
            else
            {
                int index = e.NewStartingIndex;

                foreach (object item in e.NewItems)
                {
                    RootNodes.Insert(index, CreateNode(0, item, ExpandNewNodeOnCreation, null));
                    index++;

                    if (item is INotifyPropertyChanged)
                    {
                        HookPropertyChanged((INotifyPropertyChanged)item);
                    }
                }

                RebuildTree(false, true);

                int row_index = GetRowIndex(e.NewItems[0]);

                if (row_index > -1)
                {
                    InvalidateCoveredRows(GridRangeInfo.Row(Math.Max(row_index, ScrollRows.ScrollLineIndex), ScrollRows.LastBodyVisibleLineIndex));
                }
            }
        }

        private void RemoveNodeFromTreeGrid(object sender, NotifyCollectionChangedEventArgs e)
        {
            INotifyCollectionChanged notifyCollection = sender as INotifyCollectionChanged;
            GridTreeNode node = FindNodeForCollection(notifyCollection);
            if (node != null)
            {
                // Remembers whether the parent was expanded, so it is collapsed again at the end
                // only if it was expanded before the removal.
                bool expanded = false;
                if (node.Expanded)
                {
                    expanded = true;
                }

                CollapseNodeRows(node);

                int row_index = e.OldStartingIndex;

                foreach (object item in e.OldItems)
                {
                    if (item is INotifyPropertyChanged)
                    {
                        UnhookPropertyChanged((INotifyPropertyChanged)item);
                    }

                    // IndexOfItem finds only visible rows and returns -1 otherwise, so a value
                    // above 0 means found. Such a child is located through the flat Nodes list,
                    // which is offset by one from the row index. Otherwise the code falls back to
                    // position OldStartingIndex in ChildNodes. That position is never advanced,
                    // because each RemoveAt shifts the later children down onto it.
                    int item_row_index = IndexOfItem(item);

                    if (item_row_index > 0)
                    {
                        //// Search for the nodes of the items being removed and evict them from the selected nodes collection.
                        GridTreeNode child = Nodes[item_row_index - 1];
                        // The child's own subtree collections are unhooked first, and the node is
                        // dropped from SelectedNodes so the selection never keeps a removed node.
                        UnhookChildNodes(child);
                        ExpandNodeRows(child);

                        if (SelectedNodes.Contains(child))
                        {
                            SelectedNodes.Remove(child);
                        }

                        Nodes.RemoveAt(item_row_index - 1);
                        node.ChildNodes.Remove(child);
                    }
                    else if (node.ChildNodes != null && row_index < node.ChildNodes.Count)
                    {
                        GridTreeNode child = node.ChildNodes[row_index];
                        UnhookChildNodes(child);
                        ExpandNodeRows(child);

                        if (SelectedNodes.Contains(child))
                        {
                            SelectedNodes.Remove(child);
                        }

                        node.ChildNodes.RemoveAt(row_index);
                    }
                }

                ExpandNodeRows(node);

                // Once the last child is gone, HasChildNodes is cleared on the parent.
                if (node.ChildNodes != null && node.ChildNodes.Count == 0)
                {
                    node.HasChildNodes = false;
                }

                if (expanded)
                {
                    CollapseNodeRows(node);
                }

                // The repaint runs from the parent's row down, but only when that row is not below
                // the last visible body row.
                int parent_row_index = GetRowIndex(node.Item);

                if (parent_row_index > -1 && parent_row_index <= ScrollRows.LastBodyVisibleLineIndex)
                {
                    InvalidateCoveredRows(GridRangeInfo.Row(Math.Max(parent_row_index, ScrollRows.ScrollLineIndex), ScrollRows.LastBodyVisibleLineIndex));
                }
            }
            else
            {
                //When the root node item's collection changed triggers the below code.
                int row_index = e.OldStartingIndex;
                // Taken before the removal loop and rebuild, this is the row just above the first
                // removed item. For example, a first removed item at row 5 gives 4, so rows from 4
                // downward are repainted.
                int last_row_index = GetRowIndex(e.OldItems[0]) - 1;

                foreach (object item in e.OldItems)
                {
                    // Each pass reads RootNodes at the same OldStartingIndex, because the RemoveAt
                    // below shifts the next removed root into that slot.
                    GridTreeNode tree_node = RootNodes[row_index];

                    if (item is INotifyPropertyChanged)
                    {
                        UnhookPropertyChanged((INotifyPropertyChanged)item);
                    }

                    if (tree_node != null && SelectedNodes.Contains(tree_node))
                    {
                        SelectedNodes.Remove(tree_node);
                    }

                    UnhookChildNodes(tree_node);
                    RootNodes.RemoveAt(row_index);
                }

                RebuildTree(false, true);

                if (last_row_index > -1 && last_row_index <= ScrollRows.LastBodyVisibleLineIndex)
                {
                    InvalidateCoveredRows(GridRangeInfo.Row(Math.Max(last_row_index, ScrollRows.ScrollLineIndex), ScrollRows.LastBodyVisibleLineIndex));
                }
            }
        }

        private void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A change raised on another thread is posted back to the control's thread with the
            // same sender and arguments, and this call returns at once. The handler then runs
            // again asynchronously on the right thread.
            if (this.Dispatcher.Thread != Thread.CurrentThread)
            {
                Dispatcher.BeginInvoke(new NotifyCollectionChangedEventHandler(collection_CollectionChanged), sender, e);
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddNodesToTreeGrid(sender, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveNodeFromTreeGrid(sender, e);
                    break;
                // For a collection with a parent node, Reset and Replace do not patch the list.
                // Every existing child is unhooked and the child list is cleared. A sender with no
                // node in the map instead triggers RequestChildColumns.
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Replace:
                    INotifyCollectionChanged notifyCollection = sender as INotifyCollectionChanged;
                    GridTreeNode treeNode = FindNodeForCollection(notifyCollection);

                    if (treeNode == null)
                    {
                        RequestChildColumns();
                        return;
                    }

                    ExpandNodeRows(treeNode);
                    foreach (GridTreeNode child in treeNode.ChildNodes)
                    {
                        UnhookChildNodes(child);
                        UnhookPropertyChanged(child.Item as INotifyPropertyChanged);
                    }
                    treeNode.ChildNodes.Clear();
                    CollapseNodeRows(treeNode);
                    break;
                // A move is handled as a removal at OldStartingIndex of OldItems, followed by an
                // insertion at NewStartingIndex of NewItems.
                case NotifyCollectionChangedAction.Move:
                    RemoveNodeFromTreeGrid(sender, e);
                    AddNodesToTreeGrid(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Walks the subtree depth first, passing each node's bound child collection to
        /// UpdateCollectionBinding. The walk stops below any node whose HasChildNodes is false.
        /// </summary>
        private void UnhookChildNodes(GridTreeNode treeNode)
        {
            INotifyCollectionChanged notifyCollection = GetNodeCollection(treeNode);
            if (notifyCollection != null)
            {
                UpdateCollectionBinding(notifyCollection);
            }

            if (!treeNode.HasChildNodes)
            {
                return;
            }

            foreach (GridTreeNode node in treeNode.ChildNodes)
            {
                UnhookChildNodes(node);
            }
        }

        /// <summary>
        /// Returns null both when the map has not been created and when the list has no entry.
        /// </summary>
        private GridTreeNode FindNodeForList(IBindingList notifyCollection)
        {
            if (bindingListNodes == null)
            {
                return null;
            }
            if (bindingListNodes.ContainsKey(notifyCollection))
            {
                return bindingListNodes[notifyCollection];
            }
            return null;
        }

        /// <summary>
        /// Maps a child collection back to its owning node. Null means there is no map yet, or the
        /// collection is not registered.
        /// </summary>
        private GridTreeNode FindNodeForCollection(INotifyCollectionChanged notifyCollection)
        {
            if (collectionChangeNodes == null)
            {
                return null;
            }
            if (collectionChangeNodes.ContainsKey(notifyCollection))
            {
                return collectionChangeNodes[notifyCollection];
            }
            return null;
        }

        /// <summary>
        /// Reads the property named by ParentTreeControl.ChildPropertyName from the node's item
        /// through itemProperties. It returns null when no name is set, no descriptor exists, or
        /// the value does not implement INotifyCollectionChanged.
        /// </summary>
        private INotifyCollectionChanged GetNodeCollection(GridTreeNode treeNode)
        {
            INotifyCollectionChanged notifyCollection = null;
            object value = treeNode.Item;

            if (ParentTreeControl.ChildPropertyName != null)
            {
                if (itemProperties[ParentTreeControl.ChildPropertyName] != null)
                {
                    notifyCollection = itemProperties[ParentTreeControl.ChildPropertyName].GetValue(value) as INotifyCollectionChanged;
                }
            }

            return notifyCollection;
        }

        private void HookPropertyChanged(INotifyPropertyChanged item)
        {
            if (item != null)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
            }
        }

        /// <summary>
        /// Removing works because a new delegate for the same target and method compares equal to
        /// the one added in HookPropertyChanged. A null item is ignored.
        /// </summary>
        private void UnhookPropertyChanged(INotifyPropertyChanged item)
        {
            if (item != null)
            {
                item.PropertyChanged -= new PropertyChangedEventHandler(item_PropertyChanged);
            }
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateAction action;
            int row_index;
            int column_index;
            var item = sender;
            GridTreeNode treeNode = null;
            if (TreeControl != null)
            {
                // When the changed property is the child-collection property, the node's children
                // are replaced by an empty list and HasChildNodes is cleared. Its rows are then
                // repainted from its own row down, and the method returns without the cell
                // invalidation or re-sorting below.
                if (TreeControl.ChildPropertyName == e.PropertyName)
                {
                    row_index = GetRowIndex(item);

                    treeNode = GetNodeByRowIndex(row_index);
                    if (treeNode == null)
                    {
                        return;
                    }
                    ExpandNodeRows(treeNode);

                    treeNode.HasChildNodes = false;
                    treeNode.ChildNodes = new List<GridTreeNode>();

                    CollapseNodeRows(treeNode);

                    if (row_index <= ScrollRows.LastBodyVisibleLineIndex)
                    {
                        InvalidateCoveredRows(GridRangeInfo.Row(row_index, ScrollRows.LastBodyVisibleLineIndex));
                    }
                    return;
                }
            }

            // InvalidateActionOnCellChange sets the repaint scope: Grid repaints everything, Row
            // repaints the item's row, and Cell repaints one cell. The Row and Cell cases apply
            // only when the item is in a visible row.
            if (InvalidateActionOnCellChange == InvalidateAction.Grid)
            {
                Invalidate();
            }
            else
            {
                row_index = IndexOfItem(item);
                if (row_index > -1)
                {
                    action = InvalidateActionOnCellChange;
                    switch (action)
                    {
                        case InvalidateAction.Cell:
                            column_index = GetColumnIndexByName(e.PropertyName);
                            if (column_index > -1)
                            {
                                // The grid column is the property's column index plus one. For
                                // example, a property at column index 0 repaints grid column 1.
                                InvalidateCoveredRows(GridRangeInfo.Cell(row_index, column_index + 1));
                            }
                            break;
                        case InvalidateAction.Row:
                            InvalidateCoveredRows(GridRangeInfo.Row(row_index));
                            break;
                    }
                }
            }

            // Re-sorting runs only with sorting enabled and a non-empty SortProperty. The row and
            // column found here are passed on even when they are -1.
            if (this.SortingEnabled && !string.IsNullOrEmpty(this.SortProperty))
            {
                ResortRow(IndexOfItem(item), GetColumnIndexByName(e.PropertyName));
            }
        }

        /// <summary>
        /// Scans only the visible body rows, from TopRowIndex to LastBodyVisibleLineIndex, where
        /// row r holds Nodes[r - 1]. Matching uses Equals, so the first equal item wins. For
        /// example, with TopRowIndex 1 and the item in Nodes[4], the result is 5. A TopRowIndex of
        /// 0 or less returns -1 at once.
        /// </summary>
        private int IndexOfItem(object item)
        {
            if (TopRowIndex <= 0)
            {
                return -1;
            }
            for (int row_index = TopRowIndex; row_index <= ScrollRows.LastBodyVisibleLineIndex; row_index++)
            {
                if (Nodes[row_index - 1].Item.Equals(item))
                {
                    return row_index;
                }
            }
            return -1;
        }
        #endregion
    }
}
