/*
 * Keeps the tree grid in step with IBindingList sources. Changes to the root list are handled by
 * OnBindingListChanged, and changes to node child lists by bindingList_Changed. Each turns
 * ItemAdded, ItemDeleted, ItemChanged and Reset notifications into edits of RootNodes, the flat
 * Nodes row list and each node's ChildNodes, followed by a tree rebuild or a range passed to the
 * base class. Items that implement INotifyPropertyChanged are hooked when added and unhooked when
 * removed. DetachNodeTree and UnwatchBindingList drop ListChanged subscriptions. When
 * TrackSelectionOnCollectionChange is set, SelectedNodes is updated with a node next to the
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Collections.Specialized;
namespace Spire.Spreadsheet.Grid
{
    internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
    {
        /// <summary>
        /// Unhooks every item of the list and removes the bindingList_Changed subscription; a null
        /// list is ignored. The foreach casts each item to INotifyPropertyChanged, so an item that
        /// does not implement it throws InvalidCastException.
        /// </summary>
        private void UnwatchBindingList(IBindingList list)
        {
            if (list == null)
            {
                return;
            }
            foreach (INotifyPropertyChanged item in list)
            {
                this.UnhookPropertyChanged(item);
            }
            list.ListChanged -= new ListChangedEventHandler(bindingList_Changed);
        }

        /// <summary>
        /// Handles the list whose items are the root nodes, keeping RootNodes at the same positions
        /// as the list. Senders that are not an IBindingList are ignored.
        /// </summary>
        private void OnBindingListChanged(object sender, ListChangedEventArgs e)
        {
            IBindingList list = sender as IBindingList;
            if (list == null)
            {
                return;
            }
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                    // Only when the root collection exists but is empty, OnRequestChildList is
                    // raised with a null argument before the rebuild.
                    if (RootNodes != null && RootNodes.Count <= 0)
                    {
                        var resetArgs = new GridTreeRequestChildListEventArgs((object)null);
                        OnRequestChildList(resetArgs);
                    }
                    this.RebuildTree(false, true);
                    dj();
                    break;

                case ListChangedType.ItemAdded:
                    {
                        CurrentCell.bf();
                        int addedIndex = e.NewIndex;
                        object addedItem = list[addedIndex];
                        // The new root node goes in at the same index as the list item, so an item
                        // added at index 2 becomes RootNodes[2].
                        RootNodes.Insert(addedIndex, this.CreateNode(0, addedItem, false, null));
                        if (addedItem is INotifyPropertyChanged)
                        {
                            this.HookPropertyChanged((INotifyPropertyChanged)addedItem);
                        }
                        this.RebuildTree(false, true);
                        if (TrackSelectionOnCollectionChange)
                        {
                            SelectedNodes.e();
                            SelectedNodes.c(RootNodes[addedIndex]);
                            dj();
                        }
                        break;
                    }

                case ListChangedType.ItemDeleted:
                    {
                        CurrentCell.q(true);
                        int deletedIndex = e.NewIndex;
                        // RootNodes still holds the deleted node at this point, so e.NewIndex is
                        // checked against the old count; out-of-range indices leave the tree
                        // unchanged.
                        if (deletedIndex <= -1 || deletedIndex >= RootNodes.Count)
                        {
                            break;
                        }
                        GridTreeNode removedNode = null;
                        // The deleted node is found as the first root whose item the list no
                        // longer contains, because the item is already gone from the list when
                        // ItemDeleted is raised. If every root item is still present, the method
                        // returns without changes.
                        foreach (GridTreeNode rootNode in RootNodes)
                        {
                            if (list.IndexOf(rootNode.Item) == -1)
                            {
                                removedNode = rootNode;
                                break;
                            }
                        }
                        if (removedNode == null)
                        {
                            return;
                        }
                        if (SelectedNodes != null && SelectedNodes.a(removedNode))
                        {
                            SelectedNodes.b(removedNode);
                        }
                        ExpandNodeRows(removedNode);
                        // The row index is read before the node leaves Nodes, because both the new
                        // selection and the range passed to the base class are based on it.
                        int rowIndex = Nodes.IndexOf(removedNode);
                        if (removedNode.Item is INotifyPropertyChanged)
                        {
                            this.UnhookPropertyChanged((INotifyPropertyChanged)removedNode.Item);
                        }
                        Nodes.Remove(removedNode);
                        this.DetachNodeTree(removedNode);
                        RootNodes.Remove(removedNode);
                        isListRequestHandled = true;
                        this.RebuildTree(false, true);
                        isListRequestHandled = false;
                        if (TrackSelectionOnCollectionChange && Nodes.Count > 0)
                        {
                            SelectedNodes.e();
                            // The row above the deleted one is used when there is one. For
                            // example, deleting row 3 passes Nodes[2], while deleting row 0 passes
                            // the row that has moved up into position 0.
                            if (rowIndex > 0)
                            {
                                SelectedNodes.c(Nodes[rowIndex - 1]);
                            }
                            else
                            {
                                SelectedNodes.c(Nodes[rowIndex]);
                            }
                        }
                        // The range starts at the deleted row and runs to
                        // ScrollRows.LastBodyVisibleLineIndex, covering every row that shifted up.
                        base.c(GridRangeInfo.c(rowIndex, ScrollRows.LastBodyVisibleLineIndex));
                        return;
                    }

                // Moves are ignored, so RootNodes keeps its current order.
                case ListChangedType.ItemMoved:
                    break;

                case ListChangedType.ItemChanged:
                    {
                        int changedIndex = e.NewIndex;
                        // e.NewIndex selects the root node, and its row in Nodes plus one is
                        // passed to the base class.
                        GridTreeNode changedNode = RootNodes[changedIndex];
                        int changedRow = Nodes.IndexOf(changedNode);
                        base.c(GridRangeInfo.d(changedRow + 1));
                        return;
                    }

                default:
                    return;
            }
        }

        /// <summary>
        /// Recursively removes the bindingList_Changed subscription for a node and its descendants.
        /// Recursion stops at any node without an entry in nodeBindingLists, so that node's
        /// descendants are not visited.
        /// </summary>
        private void DetachNodeTree(GridTreeNode node)
        {
            if (!nodeBindingLists.ContainsKey(node))
            {
                return;
            }
            IBindingList list = nodeBindingLists[node];
            if (list != null)
            {
                list.ListChanged -= new ListChangedEventHandler(bindingList_Changed);
            }
            foreach (var childNode in node.ChildNodes)
            {
                this.DetachNodeTree(childNode);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reads ChildPropertyName from the given item and returns the first row in Nodes that
        /// NodeMatcher accepts for that value, or null when none matches. It throws before any
        /// lookup when ParentTreeControl.ParentPropertyName is null.
        /// </summary>
        public GridTreeNode FindNode(object item)
        {
            NodeMatcher matcher = new NodeMatcher();
            matcher.owner = this;
            if (ParentTreeControl.ParentPropertyName == null)
            {
                throw new ArgumentNullException("bo");
            }
            matcher.expectedValue = this.GetPropertyValue(ParentTreeControl.ChildPropertyName, item);
            GridTreeNode node = Nodes.FirstOrDefault(new Func<GridTreeNode, bool>(matcher.Matches));
            return node;
        }

        /// <summary>
        /// Handles lists attached to nodes, and the root list when no owning node is found. Calls
        /// from another thread are re-posted to the dispatcher's thread with the same arguments and
        /// handled there asynchronously.
        /// </summary>
        private void bindingList_Changed(object sender, ListChangedEventArgs e)
        {
            if (Dispatcher.Thread != Thread.CurrentThread)
            {
                Dispatcher.BeginInvoke(new ListChangedEventHandler(bindingList_Changed), sender, e);
                return;
            }

            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                IBindingList changedList = sender as IBindingList;
                // e.NewIndex indexes the owning node's ChildNodes, which follows the child list.
                // The row of that child's item in the flat list is what is passed on.
                GridTreeNode parentNode = this.FindNodeForList(changedList);
                int changedIndex = e.NewIndex;
                object changedItem = parentNode.ChildNodes[changedIndex].Item;
                int changedRow = this.IndexOfItem(changedItem);
                base.c(GridRangeInfo.d(changedRow));
                return;
            }

            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                CurrentCell.bf();
                IBindingList addedList = sender as IBindingList;
                GridTreeNode parentNode = this.FindNodeForList(addedList);
                // A list with no owning node is treated as the root list. The item is appended to
                // RootNodes rather than inserted at e.NewIndex, and the tree is rebuilt.
                if (parentNode == null)
                {
                    int rootIndex = e.NewIndex;
                    object rootItem = addedList[rootIndex];
                    RootNodes.Add(this.CreateNode(0, rootItem, false, null));
                    this.RebuildTree(false, true);
                    return;
                }
                bool expandedHere = false;
                // ExpandNodeRows is called here, with isRebuilding set, when the parent is
                // expanded or has no children. expandedHere makes sure CollapseNodeRows is called
                // for the parent once the child has been inserted.
                if (parentNode.Expanded || parentNode.ChildNodes == null || parentNode.ChildNodes.Count == 0)
                {
                    isRebuilding = true;
                    ExpandNodeRows(parentNode);
                    expandedHere = true;
                }
                int insertIndex = e.NewIndex;
                object newItem = addedList[insertIndex];
                GridTreeNode newNode = new GridTreeNode(parentNode.Level + 1, newItem, false, parentNode);
                // The child is inserted at the list index. insertIndex is then advanced, so
                // insertIndex - 1 later refers back to the new node.
                parentNode.ChildNodes.Insert(insertIndex, newNode);
                insertIndex++;
                if (newItem is INotifyPropertyChanged)
                {
                    this.HookPropertyChanged((INotifyPropertyChanged)newItem);
                }
                if (expandedHere)
                {
                    CollapseNodeRows(parentNode);
                }
                // A parent without a row in the flat list (-1) passes no range to the base class.
                int parentRow = this.IndexOfItem(parentNode.Item);
                if (parentRow > -1)
                {
                    base.c(GridRangeInfo.c(parentRow, ScrollRows.LastBodyVisibleLineIndex));
                }
                if (TrackSelectionOnCollectionChange)
                {
                    SelectedNodes.e();
                    CollapseNodeRows(parentNode);
                    SelectedNodes.c(parentNode.ChildNodes[insertIndex - 1]);
                    ExpandNodeRows(parentNode);
                }
                return;
            }

            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                CurrentCell.q(true);
                IBindingList deletedList = sender as IBindingList;
                GridTreeNode parentNode = this.FindNodeForList(deletedList);
                if (parentNode == null)
                {
                    int rootIndex = e.NewIndex;
                    // Root removal uses e.NewIndex directly with a bounds check, unlike
                    // OnBindingListChanged, which searches for the missing item.
                    if (rootIndex > -1 && rootIndex < RootNodes.Count)
                    {
                        RootNodes.RemoveAt(rootIndex);
                        this.RebuildTree(false, true);
                    }
                    return;
                }
                bool wasExpanded = false;
                if (parentNode.Expanded)
                {
                    wasExpanded = true;
                }
                GridTreeNode removedNode = null;
                // The deleted child is the first one whose item is no longer in the list; if there
                // is none, nothing changes.
                foreach (GridTreeNode childNode in parentNode.ChildNodes)
                {
                    if (deletedList.IndexOf(childNode.Item) == -1)
                    {
                        removedNode = childNode;
                        break;
                    }
                }
                if (removedNode == null)
                {
                    return;
                }
                object removedItem = removedNode.Item;
                if (removedItem is INotifyPropertyChanged)
                {
                    this.UnhookPropertyChanged((INotifyPropertyChanged)removedItem);
                }
                int removedRow = this.IndexOfItem(removedItem);
                // For a row index above 0, the node at removedRow - 1 is taken out of the
                // selection, Nodes and the parent's ChildNodes. For example, removedRow 5 operates
                // on Nodes[4].
                if (removedRow > 0)
                {
                    GridTreeNode rowNode = Nodes[removedRow - 1];
                    if (SelectedNodes != null && SelectedNodes.a(rowNode))
                    {
                        SelectedNodes.b(rowNode);
                    }
                    ExpandNodeRows(rowNode);
                    Nodes.RemoveAt(removedRow - 1);
                    parentNode.ChildNodes.Remove(rowNode);
                    if (TrackSelectionOnCollectionChange && Nodes.Count > 0)
                    {
                        SelectedNodes.e();
                        // After the removal, Nodes[removedRow - 1] is passed while removedRow is
                        // still below Nodes.Count. Nodes[removedRow - 2] is passed when
                        // Nodes.Count equals removedRow - 1. When removedRow equals Nodes.Count,
                        // no node is passed.
                        if (removedRow < Nodes.Count)
                        {
                            SelectedNodes.c(Nodes[removedRow - 1]);
                        }
                        else if (removedRow - 1 == Nodes.Count)
                        {
                            SelectedNodes.c(Nodes[removedRow - 2]);
                        }
                    }
                }
                else if (parentNode.ChildNodes != null)
                {
                    ExpandNodeRows(removedNode);
                    parentNode.ChildNodes.Remove(removedNode);
                    int deletedIndex = e.NewIndex;
                    if (TrackSelectionOnCollectionChange)
                    {
                        if (parentNode.ChildNodes.Count > 0)
                        {
                            SelectedNodes.e();
                            // The child that moved into the deleted index is passed. Otherwise the
                            // previous child is passed only when deletedIndex equals Nodes.Count;
                            // when no children remain, the parent is passed instead.
                            if (deletedIndex < parentNode.ChildNodes.Count)
                            {
                                SelectedNodes.c(parentNode.ChildNodes[deletedIndex]);
                            }
                            else if (deletedIndex == Nodes.Count)
                            {
                                SelectedNodes.c(parentNode.ChildNodes[deletedIndex - 1]);
                            }
                        }
                        else
                        {
                            SelectedNodes.e();
                            selectedTreeNodes.c(parentNode);
                        }
                    }
                }
                ExpandNodeRows(parentNode);
                // Once the last child is gone, the parent is marked as having no child nodes.
                if (parentNode.ChildNodes != null && parentNode.ChildNodes.Count == 0)
                {
                    parentNode.HasChildNodes = false;
                }
                // CollapseNodeRows runs only if the parent was expanded when the event arrived,
                // with isListRequestHandled set during that call.
                if (wasExpanded)
                {
                    isListRequestHandled = true;
                    CollapseNodeRows(parentNode);
                    isListRequestHandled = false;
                }
                // The range passed to the base class runs from the parent's row to the last
                // visible body row, and is skipped when the parent has no row.
                int parentRow = this.IndexOfItem(parentNode.Item);
                if (parentRow > -1)
                {
                    base.c(GridRangeInfo.c(parentRow, ScrollRows.LastBodyVisibleLineIndex));
                }
                return;
            }

            // A Reset of a list with no owning node calls RequestChildColumns. For a node's list,
            // ChildNodes is cleared, and CollapseNodeRows runs only when that list contains the
            // parent's own item.
            if (e.ListChangedType == ListChangedType.Reset)
            {
                IBindingList resetList = sender as IBindingList;
                GridTreeNode parentNode = this.FindNodeForList(resetList);
                if (parentNode == null)
                {
                    this.RequestChildColumns();
                    return;
                }
                ExpandNodeRows(parentNode);
                parentNode.ChildNodes.Clear();
                if (resetList.IndexOf(parentNode.Item) != -1)
                {
                    CollapseNodeRows(parentNode);
                }
            }
        }
    }
}
