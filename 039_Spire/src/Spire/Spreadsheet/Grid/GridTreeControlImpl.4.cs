/*
 * Part of the tree grid control that ties its dependency-property options to the grid model's
 * selection settings and mouse controllers, finds nodes and their rows from data items, and works
 * out item property descriptors for the bound data. Setters for SupportRowSizing and
 * EnableNodeSelection call RefreshMouseControllers, so the controller set follows the current
 * option values. Node lookup uses the flat allNodes list, while RootNodes holds the pending
 * top-level nodes. Dispose2 lets go of every watched binding list and collection before handing
 * off to the base grid.
 */
using Spire.Spreadsheet.Cells;
using Spire.Windows.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>, ISupportsSortStates
    {
        /// <summary>
        /// Lets the base grid run first so its own cancellation wins. BeginEdit is called only on
        /// IEditableObject items in Caption or Node rows, and only when the cell is at or past
        /// ColumnOffset; columns before that offset never start an item edit.
        /// </summary>
        internal override void OnCurrentCellStartEditing(GridCancelRoutedEventArgs e)
        {
            GridTreeNode node;
            RowColumnIndex cellIndex;
            GridTreeRowType rowType;

            // A read-only tree cancels the edit outright, and the base handler never runs.
            if (ReadOnly)
            {
                e.Cancel = true;
                return;
            }

            base.OnCurrentCellStartEditing(e);
            if (e.Cancel)
            {
                return;
            }

            cellIndex = CurrentCell.CellRowColumnIndex;
            // Fills node from the current row; rows that map to no node leave it null and fall out
            // at the next check.
            rowType = GetRowTypeAndNode(cellIndex.RowIndex, out node);

            if (cellIndex.ColumnIndex < ColumnOffset || node == null)
            {
                return;
            }

            if (node.Item is System.ComponentModel.IEditableObject)
            {
                if (rowType == GridTreeRowType.Caption || rowType == GridTreeRowType.Node)
                {
                    ((System.ComponentModel.IEditableObject)node.Item).BeginEdit();
                }
            }
        }

        /// <summary>
        /// Changing this needs RefreshMouseControllers so the row resize controller is created or
        /// passed on to match the new value.
        /// </summary>
        public bool SupportRowSizing
        {
            get
            {
                return (bool)GetValue(SupportRowSizingProperty);
            }
            set
            {
                SetValue(SupportRowSizingProperty, value);
                RefreshMouseControllers(this);
            }
        }

        public bool TrackSelectionOnCollectionChange
        {
            get
            {
                return (bool)GetValue(TrackSelectionOnCollectionChangeProperty);
            }
            set
            {
                SetValue(TrackSelectionOnCollectionChangeProperty, value);
            }
        }

        public bool ExpandNewNodeOnCreation
        {
            get
            {
                return (bool)GetValue(ExpandNewNodeOnCreationProperty);
            }
            set
            {
                SetValue(ExpandNewNodeOnCreationProperty, value);
            }
        }

        public bool MoveCurrentCellOnMultiSelection
        {
            get
            {
                return (bool)GetValue(MoveCurrentCellOnMultiSelectionProperty);
            }
            set
            {
                SetValue(MoveCurrentCellOnMultiSelectionProperty, value);
            }
        }

        public bool SupportNodeImages
        {
            get
            {
                return (bool)GetValue(SupportNodeImagesProperty);
            }
            set
            {
                SetValue(SupportNodeImagesProperty, value);
            }
        }

        /// <summary>
        /// Returns the control itself, so callers that expect a GridControlBase get this same
        /// instance.
        /// </summary>
        public GridControlBase InternalGrid
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Each IBindingList key is handed to UnwatchBindingList and each INotifyCollectionChanged
        /// key to UpdateCollectionBinding before the maps are cleared and set to null. This runs
        /// before base.Dispose2, so the grid is still usable while the watchers are let go.
        /// </summary>
        public override void Dispose2(bool disposing)
        {
            if (bindingListNodes != null)
            {
                foreach (IBindingList list in bindingListNodes.Keys)
                {
                    UnwatchBindingList(list);
                }

                bindingListNodes.Clear();
                bindingListNodes = null;

                // nodeBindingLists is cleared only inside this block, so it is reached only when
                // bindingListNodes was non-null.
                if (nodeBindingLists != null)
                {
                    nodeBindingLists.Clear();
                    nodeBindingLists = null;
                }
            }

            if (collectionChangeNodes != null)
            {
                foreach (INotifyCollectionChanged collection in collectionChangeNodes.Keys)
                {
                    UpdateCollectionBinding(collection);
                }

                collectionChangeNodes.Clear();
                collectionChangeNodes = null;
            }

            base.Dispose2(disposing);
        }

        /// <summary>
        /// The getter has side effects: when the stored value is true but the list-box mode is
        /// still None, it switches the model to MultiExtended, turns off cell selection and takes
        /// the visual style's highlight brush. Reading the property can therefore change the
        /// model's selection options.
        /// </summary>
        public bool EnableNodeSelection
        {
            get
            {
                bool enabled = (bool)GetValue(EnableNodeSelectionProperty);

                if (enabled && Model.Options.ListBoxSelectionMode == GridSelectionMode.None)
                {
                    Model.Options.AllowSelection = GridSelectionFlags.None;
                    Model.Options.ListBoxSelectionMode = GridSelectionMode.MultiExtended;
                    highlightBrush = GetVisualStyle(VisualStyle).HighlightSelectionBackground;
                }

                return enabled;
            }
            set
            {
                SetValue(EnableNodeSelectionProperty, value);

                // Turning node selection on swaps cell selection for row selection and rebuilds
                // the mouse controllers. Turning it off brings back any-cell selection with an
                // Excel-like current cell and an opaque highlight, but it does not call
                // RefreshMouseControllers itself.
                if (value)
                {
                    if (Model.Options.ListBoxSelectionMode == GridSelectionMode.None)
                    {
                        Model.Options.ListBoxSelectionMode = GridSelectionMode.MultiExtended;
                    }

                    Model.Options.AllowSelection = GridSelectionFlags.None;
                    highlightBrush = GetVisualStyle(VisualStyle).HighlightSelectionBackground;
                    RefreshMouseControllers(this);
                }
                else
                {
                    Model.Options.AllowSelection = GridSelectionFlags.Any;
                    Model.Options.ListBoxSelectionMode = GridSelectionMode.None;
                    // AllowSelection is already Any and the stored value false here, so
                    // ToOpaqueBrush takes its opaque branch for a solid brush.
                    highlightBrush = ToOpaqueBrush(GetVisualStyle(VisualStyle).HighlightSelectionBackground);
                    Model.Options.ExcelLikeCurrentCell = true;
                    Model.Options.ShowCurrentCell = true;
                }
            }
        }

        /// <summary>
        /// Turns a node index into a grid row by adding the header rows; for example, node index 3
        /// with 1 header row gives row 4. Items not found give -1.
        /// </summary>
        public int GetRowIndex(Object item)
        {
            int nodeIndex = FindNodeIndex(item);
            if (nodeIndex != -1)
            {
                return Model.HeaderRows + nodeIndex;
            }

            return -1;
        }

        /// <summary>
        /// A DataRowView is compared by its underlying DataRow, since two views of the same row can
        /// be different objects; in that branch every node item is cast to DataRowView. Other items
        /// use Equals, and the first match in the flat node list wins.
        /// </summary>
        public int FindNodeIndex(Object item)
        {
            if (item is DataRowView)
            {
                DataRow row = ((DataRowView)item).Row;

                for (int index = 0; index < Nodes.Count; index++)
                {
                    if (((System.Data.DataRowView)allNodes[index].Item).Row.Equals(row))
                    {
                        return index;
                    }
                }
            }
            else
            {
                for (int index = 0; index < Nodes.Count; index++)
                {
                    if (allNodes[index].Item.Equals(item))
                    {
                        return index;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Only when node selection is off and cell selection allowed is a solid brush rebuilt with
        /// alpha 255 and the same RGB; for example, a highlight with alpha 128 comes back fully
        /// opaque. Any other brush is returned as it is.
        /// </summary>
        private System.Windows.Media.Brush ToOpaqueBrush(System.Windows.Media.Brush brush)
        {
            if (!EnableNodeSelection && Model.Options.AllowSelection != GridSelectionFlags.None && brush is System.Windows.Media.SolidColorBrush)
            {
                var solidBrush = brush as System.Windows.Media.SolidColorBrush;
                int alpha = 255;
                var color = solidBrush.Color;
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)alpha, color.R, color.G, color.B));
            }

            return brush;
        }

        /// <summary>
        /// Passes on to the base b1 only when the Excel-like selection frame option is set;
        /// otherwise the frame is left alone.
        /// </summary>
        protected override void UpdateSelectionFrame()
        {
            if (Model.Options.ExcelLikeSelectionFrame)
            {
                base.b1();
            }
        }

        public bool EnableHotRowMarker
        {
            get
            {
                return (bool)GetValue(EnableHotRowMarkerProperty);
            }
            set
            {
                SetValue(EnableHotRowMarkerProperty, value);
            }
        }

        /// <summary>
        /// Each controller is looked up on the dispatcher through a, found ones are passed to b,
        /// and new ones are passed to d only when the lookup right before returned null. Row sizing
        /// settles whether a GridTreeResizeRowsMouseController is added, and node selection picks
        /// between the node-selection controller and the cell-selection controller.
        /// </summary>
        internal static void RefreshMouseControllers(GridTreeControlImpl grid)
        {
            Spire.Spreadsheet.Scroll.IMouseController controller = null;
            controller = grid.MouseControllerDispatcher.a(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13));
            if (controller != null)
            {
                grid.MouseControllerDispatcher.b(controller);
            }

            if (grid.SupportRowSizing)
            {
                controller = grid.MouseControllerDispatcher.a(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13));
                if (controller == null)
                {
                    grid.MouseControllerDispatcher.d(new GridTreeResizeRowsMouseController(grid));
                }
            }
            else
            {
                controller = grid.MouseControllerDispatcher.a(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13));
                if (controller != null)
                {
                    grid.MouseControllerDispatcher.b(controller);
                }
            }

            controller = grid.MouseControllerDispatcher.a(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13));

            // A controller found here is cast to GridSelectCellsMouseController and disposed, so
            // that lookup must return that type.
            if (grid.EnableNodeSelection)
            {
                if (controller != null)
                {
                    grid.MouseControllerDispatcher.b(controller);
                    ((GridSelectCellsMouseController)controller).Dispose();
                }

                controller = grid.MouseControllerDispatcher.a(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13));
                if (controller == null)
                {
                    grid.MouseControllerDispatcher.d(new GridTreeSelectNodesMouseController<GridTreeNode>(grid));
                }
            }
            else
            {
                if (controller == null)
                {
                    grid.MouseControllerDispatcher.d(new GridSelectCellsMouseController(grid));
                }

                controller = grid.MouseControllerDispatcher.a(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 13));
                if (controller != null)
                {
                    grid.MouseControllerDispatcher.b(controller);
                }
            }
        }

        public bool ShowExpandColumnBorders
        {
            get
            {
                return (bool)GetValue(ShowExpandColumnBordersProperty);
            }
            set
            {
                SetValue(ShowExpandColumnBordersProperty, value);
            }
        }

        /// <summary>
        /// True only when there are pending root nodes; a null or empty list counts as no data
        /// source.
        /// </summary>
        public bool HasDataSource
        {
            get
            {
                return pendingNodes != null && pendingNodes.Count > 0;
            }
        }

        /// <summary>
        /// The getter lazily creates an empty list. The setter also clears ParentItem on every node
        /// it is given, so they become top-level nodes.
        /// </summary>
        public List<GridTreeNode> RootNodes
        {
            get
            {
                if (pendingNodes == null)
                {
                    pendingNodes = new List<GridTreeNode>();
                }

                return pendingNodes;
            }
            set
            {
                pendingNodes = value;

                foreach (var node in pendingNodes)
                {
                    node.ParentItem = null;
                }
            }
        }

        public bool ShowRowHeaders
        {
            get
            {
                return (bool)GetValue(ShowRowHeadersProperty);
            }
            set
            {
                SetValue(ShowRowHeadersProperty, value);
                // Column 0 holds the row headers; the range 0..0 and the negated flag go to n1 on
                // the model's column widths.
                Model.ColumnWidths.n1(0, 0, !value);
            }
        }

        public double RowHeaderWidth
        {
            get
            {
                return (double)GetValue(RowHeaderWidthProperty);
            }
            set
            {
                SetValue(RowHeaderWidthProperty, value);
                // The width is also written to column 0, so the header column follows the
                // property.
                ColumnWidths[0] = value;
            }
        }

        public bool ShowColumnHeaders
        {
            get
            {
                return (bool)GetValue(ShowColumnHeadersProperty);
            }
            set
            {
                SetValue(ShowColumnHeadersProperty, value);
                // Row 0 holds the column headers; the range 0..0 and the negated flag go to n1 on
                // the model's row heights.
                Model.RowHeights.n1(0, 0, !value);
            }
        }

        /// <summary>
        /// Lazily created; FindNodeIndex and ItemProperties read this flat list.
        /// </summary>
        public List<GridTreeNode> Nodes
        {
            get
            {
                if (allNodes == null)
                {
                    allNodes = new List<GridTreeNode>();
                }

                return allNodes;
            }
        }

        public List<GridTreeColumn> Columns
        {
            get
            {
                return (List<GridTreeColumn>)GetValue(ColumnsProperty);
            }
            set
            {
                SetValue(ColumnsProperty, value);
            }
        }

        /// <summary>
        /// Assigns only on change, and does not reset the cached itemProperties, so a type set
        /// after ItemProperties was first built does not rebuild them.
        /// </summary>
        public Type ItemPropertyType
        {
            get
            {
                return itemType;
            }
            set
            {
                if (itemType != value)
                {
                    itemType = value;
                }
            }
        }

        /// <summary>
        /// Built once and cached. An explicit ItemPropertyType is described through TypeDescriptor;
        /// otherwise the type is inferred from the first node's item, which also sets itemType.
        /// DataRowView and DataRow items get the column descriptors of their view or the table's
        /// default view, not the CLR properties of the row class. With no type and no nodes, the
        /// result stays null.
        /// </summary>
        public PropertyDescriptorCollection ItemProperties
        {
            get
            {
                if (itemType != null)
                {
                    if (itemProperties == null)
                    {
                        itemProperties = System.ComponentModel.TypeDescriptor.GetProperties(itemType);
                    }
                }
                else if (itemProperties == null && Nodes.Count > 0 && Nodes[0].Item != null)
                {
                    itemType = Nodes[0].Item.GetType();
                    if (itemType == typeof(DataRowView))
                    {
                        itemProperties = ((System.ComponentModel.ITypedList)((System.Data.DataRowView)Nodes[0].Item).DataView).GetItemProperties(null);
                    }
                    else
                    {
                        if (itemType == typeof(DataRow))
                        {
                            itemProperties = ((System.ComponentModel.ITypedList)((System.Data.DataRow)Nodes[0].Item).Table.DefaultView).GetItemProperties(null);
                        }
                        else
                        {
                            itemProperties = System.ComponentModel.TypeDescriptor.GetProperties(itemType);
                        }
                    }
                }

                return itemProperties;
            }
        }

        /// <summary>
        /// Clearing this flag applies the Default visual style; dj runs after every assignment,
        /// whether true or false.
        /// </summary>
        public bool SupportsVisualStyles
        {
            get
            {
                return isVisualStyleApplied;
            }
            set
            {
                isVisualStyleApplied = value;

                if (!value)
                {
                    this.ApplyVisualStyle(GetVisualStyle(Spire.Spreadsheet.Grid.VisualStyle.Default));
                }

                dj();
            }
        }

        /// <summary>
        /// Write-only; the value is only stored in rowHeaderStyle.
        /// </summary>
        public GridStyleInfo RowHeaderStyle
        {
            set
            {
                rowHeaderStyle = value;
            }
        }
    }
}
