using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Spire.Spreadsheet.Grid.Cells;
using Spire.Spreadsheet.Grid.Cells.Controls;
using System.Collections.Specialized;
using Spire.Spreadsheet.Grid.Cells.Renderers;

using Spire.Spreadsheet.Grid.UIAdornerLayers;

using Spire.Spreadsheet.Grid.Base;

namespace Spire.Spreadsheet.Grid
{
	#region GridTreeControlImpl
    internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
    {
        #region Public Routed Event

        /// <summary>
        /// Raised when the child items of a node are requested.
        /// </summary>
        public event GridTreeRequestTreeItemsHandler RequestTreeItems
        {
            add { AddHandler(GridTreeControlImpl.RequestTreeItemsEvent, value); }
            remove { RemoveHandler(GridTreeControlImpl.RequestTreeItemsEvent, value); }
        }
        /// <summary>
        /// Raised when the image of a node is requested.
        /// </summary>
        public event GridTreeRequestTreeItemsHandler RequestNodeImage
        {
            add { AddHandler(GridTreeControlImpl.RequestNodeImageEvent, value); }
            remove { RemoveHandler(GridTreeControlImpl.RequestNodeImageEvent, value); }
        }
        /// <summary>
        /// Called when request node image.
        /// </summary>
        /// <param name="e">The <see cref="GridTreeRequestNodeImageEventArgs"/> instance containing the event data.</param>
        public virtual void OnRequestNodeImage(GridTreeRequestNodeImageEventArgs e)
        {
            // Without a data source, there is nothing to ask for when the item is null.
            if (!HasDataSource && e.Item == null)
                return;
            if (ParentTreeControl == null)
            {
                // A separate args object is raised on this control, and its NodeImage is copied
                // back because the caller reads the result from e.
                GridTreeRequestNodeImageEventArgs args = new GridTreeRequestNodeImageEventArgs(e.Item, RequestNodeImageEvent, this);
                this.RaiseEvent(args);
                e.NodeImage = args.NodeImage;
            }
            else
            {
                // When hosted, the request is routed through the hosting tree control, which fills
                // e directly.
                ParentTreeControl.RaiseRequestNodeImage(e);
            }
        }
        #endregion

        #region Events Methods

        /// <summary>
        /// Raises the request for the child list of the given node.
        /// </summary>
        /// <param name="e">
        /// Node whose child list is requested.
        /// </param>
        private void RaiseChildListRequest(GridTreeNode e)
        {
            // The node and its item are passed together so handlers can fill either side.
            GridTreeRequestChildListEventArgs args = new GridTreeRequestChildListEventArgs(e, e.Item);
            OnRequestChildList(args);
        }

        #endregion

        #region TreeStructure

        /// <summary>
        /// Gets or sets the style array to be used when displaying child rows.
        /// </summary>
        public List<GridStyleInfo> LevelStyles
        {
            get
            {
                // Created on first read, so the getter never returns null unless the setter stored
                // null.
                if (levelStyles == null)
                    levelStyles = new List<GridStyleInfo>();
                return levelStyles;
            }
            set { levelStyles = value; }
        }

        /// <summary>
        /// Sets the style used to draw the column header.
        /// </summary>
        public GridStyleInfo ColumnHeaderStyle
        {
            set
            {
                headerStyle = value;
                // Resetting to the default style re-applies the current visual style, but only
                // when one has already been applied.
                if (ReferenceEquals(value, GridStyleInfo.Default) && isVisualStyleApplied)
                    ApplyVisualStyle(GetVisualStyle(VisualStyle));
            }
        }

        /// <summary>
        /// Gets or sets the action that is taken when a cell changes.
        /// </summary>
        public InvalidateAction InvalidateActionOnCellChange
        {
            get { return invalidateOnCellChange; }
            set { invalidateOnCellChange = value; }
        }

        /// <summary>
        /// Creates a new TreeNode for the given item.
        /// </summary>
        /// <param name="rowIndex">
        /// Row index of the new node.
        /// </param>
        /// <param name="item">
        /// Item the node represents.
        /// </param>
        /// <param name="hasChildren">
        /// Whether the node has child nodes.
        /// </param>
        /// <param name="parent">
        /// Parent TreeNode of the new node.
        /// </param>
        protected virtual GridTreeNode CreateNode(int rowIndex, object item, bool hasChildren, GridTreeNode parent)
        {
            // Call back a users event that create own TreeNode objects to override the default behavior
            GridTreeCreatingNodeEventArgs createArgs;
            // Order of precedence: the hosting tree control's handler first, then
            // CreatingNodeHandler, then the default node. The first non-null Node wins.
            if (ParentTreeControl != null)
            {
                createArgs = new GridTreeCreatingNodeEventArgs(rowIndex, item, hasChildren, parent);
                ParentTreeControl.RaiseCreatingTreeNode(createArgs);
                if (createArgs.Node != null)
                    return createArgs.Node;
            }
            if (CreatingNodeHandler != null)
            {
                createArgs = new GridTreeCreatingNodeEventArgs(rowIndex, item, hasChildren, parent);
                CreatingNodeHandler(this, createArgs);
                if (createArgs.Node != null)
                    return createArgs.Node;
            }
            // Default node, used when no handler supplied one.
            return new GridTreeNode(rowIndex, item, hasChildren, parent);
        }





        private ArrayList FindMatchingItems(object parentItem)
        {
            ArrayList parentList = new ArrayList();

            foreach (object child in (IEnumerable)TreeControl.ItemsSource)
            {
                object childParent = ItemProperties[TreeControl.ChildPropertyName].GetValue(child);

                // Convert the parent key to the runtime type of the child's parent value so that
                // Equals compares like types. A boxed int 3 does not equal a boxed long 3. The
                // converted value is kept for the remaining children, and Convert.ChangeType
                // throws when the types cannot be converted.
                if (parentItem != null && childParent != null && parentItem.GetType() != childParent.GetType())
                    parentItem = Convert.ChangeType(parentItem, childParent.GetType());

                // A null parent key matches only children whose parent value is also null, which
                // makes those children the roots.
                if (parentItem == null)
                {
                    if (childParent == null)
                        parentList.Add(child);
                    continue;
                }
                // A child with no parent value can never match a non-null key.
                if (childParent == null)
                    continue;

                if (childParent.Equals(parentItem))
                    parentList.Add(child);
            }
            return parentList;
        }
        /// <summary>
        /// Gets the <see cref="GridTreeControl"/> that hosts the current Grid.
        /// </summary>
        /// <value>
        /// Instance of the <see cref="GridTreeControl"/> or null if there is no one.
        /// </value>
        /// <remarks>
        /// TreeGrid objects can be used without TreeControl as well. In that case ParentTreeControl will be null.
        /// </remarks>
        public GridTreeControl ParentTreeControl
        {
            get
            {
                DependencyObject treeControl = this.Parent;
                // Walk up the parents until a GridTreeControl is found. The result is null when
                // the grid is used on its own.
                while (treeControl != null)
                {
                    if (treeControl is GridTreeControl)
                        break;
                    else
                    {
                        treeControl = treeControl.Parent();
                    }
                }
                return treeControl as GridTreeControl;
            }
        }
        /// <summary>
        /// Called when Grid requests a list of child items.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If the tree control has an ItemsSource the ChildList is obtained from the ParentItem
        /// using the ParentProperty or ChildProperty, or from the SelfRelationRootValue.
        /// </para>
        /// <para>
        /// Otherwise the request is passed to the hosting tree control or raised as
        /// <see cref="GridTreeControlImpl.RequestTreeItemsEvent"/>.
        /// </para>
        /// <para>
        /// Finally the child nodes are sorted when a sort property is set.
        /// </para>
        /// </remarks>
        internal virtual void OnRequestChildList(GridTreeRequestChildListEventArgs e)
        {
            // Without a data source, only the root request (no parent node) goes on. Child
            // requests return with ChildList left as it was.
            if (!this.HasDataSource && e.ParentNode != null)
                return;

            // Existing child nodes are reused unless a repopulate is requested, so expanding a
            // node twice does not query the source again. Sorting below still runs in both cases.
            bool keepChildNodes = e.ParentNode != null && e.ParentNode.ChildNodes.Count > 0 && !e.ResetChildAndRepopulate;
            if (!keepChildNodes)
            {
                // The bound source is used when a child property is named or when the roots are
                // requested. If it is not used, the request falls through to the hosting tree
                // control or the routed event.
                if (TreeControl != null && TreeControl.ItemsSource != null
                    && (TreeControl.ChildPropertyName.Length > 0 || e.ParentItem == null))
                {
                    // List Request from Background DataSource
                    bool hasParentProperty = TreeControl.ParentPropertyName != null && TreeControl.ParentPropertyName.Length > 0;
                    if (e.ParentItem != null)
                    {
                        if (hasParentProperty)
                        {
                            // if there is a ParentProperty then query any Element that has an equal ParentPropertyValue
                            object parentItem = ItemProperties[TreeControl.ParentPropertyName].GetValue(e.ParentItem);
                            // In a self-relation, the children are the items whose child-property
                            // value equals this item's parent-property value.
                            e.ChildList = FindMatchingItems(parentItem);
                        }
                        else if (!isListRequestHandled)
                        {
                            // set ChildList to property childProperty of ParentItem
                            object childList = ItemProperties[TreeControl.ChildPropertyName].GetValue(e.ParentItem);
                            e.ChildList = childList as IEnumerable;
                        }
                    }
                    else if (hasParentProperty)
                    {
                        // The item type is taken from the first item only. An empty source leaves
                        // it null.
                        if (ItemPropertyType == null)
                        {
                            foreach (object item in (IEnumerable)TreeControl.ItemsSource)
                            {
                                ItemPropertyType = item.GetType();
                                break;
                            }
                        }
                        // Self Relation
                        e.ChildList = FindMatchingItems(TreeControl.SelfRelationRootValue);
                    }
                    else
                    {
                        // With no parent property, the whole ItemsSource is the root level.
                        e.ChildList = TreeControl.ItemsSource as IEnumerable;
                    }
                }
                else if (ParentTreeControl != null)
                {
                    // Call back a users event that create own ChildList objects to override the default behavior
                    ParentTreeControl.RaiseRequestTreeItems(e);
                }
                else
                {
                    GridTreeRequestTreeItemsEventArgs args = new GridTreeRequestTreeItemsEventArgs(e.ParentItem, RequestTreeItemsEvent, this);
                    this.RaiseEvent(args);
                    e.ChildList = args.ChildList;
                }
                // This runs for every source path, including when a handler left ChildList null.
                ProcessListRequest(e);
            }

            // Sorting applies only to child lists of a node. The root request has no parent node,
            // so it is not sorted here.
            if (e.ParentNode != null && SortProperty != null && SortProperty.Length > 0)
                SortNodes(e.ParentNode.ChildNodes);
        }

#endregion

        private void RegisterCollection(INotifyCollectionChanged v, GridTreeNode treeNode)
        {
            if (v != null)
            {
                if (collectionChangeNodes == null)
                    collectionChangeNodes = new Dictionary<INotifyCollectionChanged, GridTreeNode>();
                // A collection seen again only gets its node replaced, so a second
                // CollectionChanged handler is never attached.
                if (collectionChangeNodes.ContainsKey(v))
                    collectionChangeNodes[v] = treeNode;
                else
                {
                    v.CollectionChanged += new NotifyCollectionChangedEventHandler(this.collection_CollectionChanged);
                    collectionChangeNodes.Add(v, treeNode);
                }
            }
        }

        internal void UpdateCollectionBinding(INotifyCollectionChanged value)
        {
            if (value == null)
                return;
            if (value is IEnumerable)
            {
                // Items of the collection are unhooked from property change notification before
                // the collection itself is released.
                foreach (object item in (value as IEnumerable))
                {
                    if (item is INotifyPropertyChanged)
                        UnhookPropertyChanged(item as INotifyPropertyChanged);
                }
            }
            collectionChangeNodes.Remove(value);
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            value.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.collection_CollectionChanged);
        }

        internal void BindSource(object value)
        {
            if (value is INotifyCollectionChanged)
            {
                (value as INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnCollectionChanged);
                (value as INotifyCollectionChanged).CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnCollectionChanged);
            }
            else if (value is IBindingList)
            {
                (value as IBindingList).ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
                (value as IBindingList).ListChanged += new ListChangedEventHandler(this.OnBindingListChanged);
            }

        }

        internal void UnbindSource(object value)
        {
            // The same type checks as BindSource are used, so the handler that was attached is the
            // one removed.
            if (value is INotifyCollectionChanged)
            {
                (value as INotifyCollectionChanged).CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnCollectionChanged);
            }
            else if (value is IBindingList)
            {
                (value as IBindingList).ListChanged -= new ListChangedEventHandler(this.OnBindingListChanged);
            }
        }

        private void RegisterBindingList(IBindingList value, GridTreeNode treeNode)
        {
            if (value == null)
                return;
            if (bindingListNodes == null)
            {
                nodeBindingLists = new Dictionary<GridTreeNode, IBindingList>();
                bindingListNodes = new Dictionary<IBindingList, GridTreeNode>();
                // On first use, a null node maps the list to the root level, and no ListChanged
                // handler is attached for it here.
                if (treeNode == null)
                    bindingListNodes.Add(value, null);
            }
            // ListChanged is attached only the first time a node is registered. Later calls only
            // remap the list to the node.
            if (treeNode != null && nodeBindingLists != null && !nodeBindingLists.ContainsKey(treeNode))
            {
                nodeBindingLists.Add(treeNode, value);
                value.ListChanged += new ListChangedEventHandler(this.bindingList_Changed);
                bindingListNodes.Add(value, treeNode);
            }
            else
                bindingListNodes[value] = treeNode;
        }
    }
    #endregion
}
