/*
 * Supplies the commands behind a data grid's context menu: sorting, clearing sort and filter,
 * hiding a column, grouping, expanding and collapsing groups, deleting a record, toggling the
 * group drop area and fitting a column's width. Each command is a DelegateAction built lazily the
 * first time its property is read, then cached in a static field. Every handler casts its
 * parameter to SpreadDataTableProperties, and all but the drop-area toggle read the clicked cell
 * from the model's ContextMenuEventArgs, so those args must already describe the menu's target
 * when an action runs. After changing table state, most handlers refresh or invalidate the view so
 * the change shows.
 */
namespace Spire.Spreadsheet.Grid
{
    using Spire.Spreadsheet.Cells;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    public static class ContextMenuActions
    {
        /// <summary>
        /// Cache for the lazily created actions; each field stays null until its property getter
        /// first runs, and later reads of that getter return the same instance.
        /// </summary>
        private static DelegateAction sortAscending;
        private static DelegateAction sortDescending;
        private static DelegateAction clearSort;
        private static DelegateAction clearFilter;
        private static DelegateAction hideColumn;
        private static DelegateAction expandGroup;
        private static DelegateAction collapseGroup;
        private static DelegateAction delete;
        private static DelegateAction groupBy;
        private static DelegateAction hideGroupDropArea;
        private static DelegateAction bestFit;

        private static void ExecuteHideColumn(object parameter)
        {
            // The parameter must be a SpreadDataTableProperties; any other type makes properties
            // null, and the next line then throws NullReferenceException.
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            // Wraps the clicked cell's identity to reach the visible column under the menu; the
            // sort, clear-sort and group-by handlers repeat these same three steps.
            SpreadDataStyleInfo info = new SpreadDataStyleInfo((StyleResolverBase) contextMenuEventArgs.Style.CellIdentity);
            SpreadDataTableStyleInfoIdentity cellIdentity = info.CellIdentity;
            SpreadDataVisibleColumn column = cellIdentity.Column;
            // Hiding only sets the column flag; the view refresh that follows is what takes the
            // column out of the display.
            column.IsHidden = true;
            properties.Model.View.Refresh();
        }

        private static void ExecuteClearFilter(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            // Index 0 is skipped, and an index at or past VisibleColumns.Count returns early, so
            // only indexes 1 through Count-1 reach the clear; with 5 visible columns, indexes 1 to
            // 4 clear, while 0 and 5 do nothing.
            if (contextMenuEventArgs.Style.ColumnIndex > 0)
            {
                if (contextMenuEventArgs.Style.ColumnIndex >= properties.VisibleColumns.Count)
                {
                    return;
                }
                // The clearing is bracketed by BeginInit and EndInit; besides the clicked column's
                // own filters, the view's FilterPredicates and its Filter are also cleared, which
                // removes filtering that other columns set on the view.
                properties.Model.View.BeginInit();
                properties.VisibleColumns[contextMenuEventArgs.Style.ColumnIndex].Filters.Clear();
                properties.Model.View.FilterPredicates.Clear();
                properties.Model.View.Filter = null;
                properties.Model.View.EndInit();
            }
        }

        /// <summary>
        /// Created on first access and cached in bestFit; every action property below follows the
        /// same create-once pattern.
        /// </summary>
        internal static DelegateAction BestFit
        {
            get
            {
                if (bestFit == null)
                {
                    bestFit = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteBestFit));
                }
                return bestFit;
            }
        }

        internal static DelegateAction ClearFilter
        {
            get
            {
                if (clearFilter == null)
                {
                    clearFilter = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteClearFilter));
                }
                return clearFilter;
            }
        }

        internal static DelegateAction ClearSort
        {
            get
            {
                if (clearSort == null)
                {
                    clearSort = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteClearSort));
                }
                return clearSort;
            }
        }

        private static void ExecuteClearSort(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            SpreadDataStyleInfo info = new SpreadDataStyleInfo((StyleResolverBase) contextMenuEventArgs.Style.CellIdentity);
            SpreadDataTableStyleInfoIdentity cellIdentity = info.CellIdentity;
            SpreadDataVisibleColumn column2 = cellIdentity.Column;
            // Removes only the first sort entry whose ColumnName matches the clicked column's
            // MappingName; the break right after Remove leaves the loop before enumeration
            // continues over the changed collection.
            foreach (SpreadDataSortColumn column in properties.SortColumns)
            {
                if (column.ColumnName == column2.MappingName)
                {
                    properties.SortColumns.Remove(column);
                    break;
                }
            }
            ((GridModel) properties.Model).InvalidateViewsForIndex(new RowColumnIndex(contextMenuEventArgs.Cell.RowIndex, contextMenuEventArgs.Cell.ColumnIndex));
        }

        internal static DelegateAction CollapseGroup
        {
            get
            {
                if (collapseGroup == null)
                {
                    collapseGroup = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteCollapseGroup));
                }
                return collapseGroup;
            }
        }

        internal static DelegateAction Delete
        {
            get
            {
                if (delete == null)
                {
                    delete = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteDelete));
                }
                return delete;
            }
        }

        internal static DelegateAction ExpandGroup
        {
            get
            {
                if (expandGroup == null)
                {
                    expandGroup = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteExpandGroup));
                }
                return expandGroup;
            }
        }

        internal static DelegateAction GroupBy
        {
            get
            {
                if (groupBy == null)
                {
                    groupBy = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteGroupBy));
                }
                return groupBy;
            }
        }

        internal static DelegateAction HideColumn
        {
            get
            {
                if (hideColumn == null)
                {
                    hideColumn = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteHideColumn));
                }
                return hideColumn;
            }
        }

        internal static DelegateAction HideGroupDropArea
        {
            get
            {
                if (hideGroupDropArea == null)
                {
                    hideGroupDropArea = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteToggleGroupDropArea));
                }
                return hideGroupDropArea;
            }
        }

        private static void ExecuteSortDescending(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            SpreadDataStyleInfo info = new SpreadDataStyleInfo((StyleResolverBase) contextMenuEventArgs.Style.CellIdentity);
            SpreadDataTableStyleInfoIdentity cellIdentity = info.CellIdentity;
            SpreadDataVisibleColumn column = cellIdentity.Column;
            // Builds the new sort entry for the clicked column's MappingName up front; it reaches
            // SortColumns only if the column allows sorting and the Table.a call returns true.
            SpreadDataSortColumn sort = new SpreadDataSortColumn {
                ColumnName = column.MappingName,
                SortDirection = ListSortDirection.Ascending
            };
            // Any existing entry for the same column is removed first, so the column appears at
            // most once in SortColumns; the removed entry is passed to Table.b in the second list,
            // with the Remove action.
            if (properties.SortColumns.Count != 0)
            {
                foreach (SpreadDataSortColumn columnToRemove in properties.SortColumns)
                {
                    if (columnToRemove.ColumnName == column.MappingName)
                    {
                        properties.SortColumns.Remove(columnToRemove);
                        properties.Model.Table.b(null, new List<SpreadDataSortColumn> { columnToRemove }, NotifyCollectionChangedAction.Remove);
                        break;
                    }
                }
            }
            // AllowSort gates both the add and RequestSort, but the removal above runs regardless,
            // so a column that disallows sorting loses any earlier entry without gaining a new
            // one.
            if (column.AllowSort)
            {
                // The entry is added, and passed to Table.b in the first list, only when Table.a
                // returns true for it; RequestSort still runs for the column either way.
                if (properties.Model.Table.a(new List<SpreadDataSortColumn> { sort }, null, NotifyCollectionChangedAction.Add))
                {
                    properties.SortColumns.Add(sort);
                    properties.Model.Table.b(new List<SpreadDataSortColumn> { sort }, null, NotifyCollectionChangedAction.Add);
                }
                properties.Model.RequestSort(column);
            }
            ((GridModel) properties.Model).InvalidateViewsForIndex(new RowColumnIndex(contextMenuEventArgs.Cell.RowIndex, contextMenuEventArgs.Cell.ColumnIndex));
        }

        private static void ExecuteSortAscending(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            SpreadDataStyleInfo info = new SpreadDataStyleInfo((StyleResolverBase) contextMenuEventArgs.Style.CellIdentity);
            SpreadDataTableStyleInfoIdentity cellIdentity = info.CellIdentity;
            SpreadDataVisibleColumn column = cellIdentity.Column;
            SpreadDataSortColumn sort = new SpreadDataSortColumn {
                ColumnName = column.MappingName,
                SortDirection = ListSortDirection.Descending
            };
            // Same replace-then-add sequence as the other sort handler, except that no AllowSort
            // check guards the add or the RequestSort call.
            if (properties.SortColumns.Count != 0)
            {
                foreach (SpreadDataSortColumn columnToRemove in properties.SortColumns)
                {
                    if (columnToRemove.ColumnName == column.MappingName)
                    {
                        properties.SortColumns.Remove(columnToRemove);
                        properties.Model.Table.b(null, new List<SpreadDataSortColumn> { columnToRemove }, NotifyCollectionChangedAction.Remove);
                        break;
                    }
                }
            }
            if (properties.Model.Table.a(new List<SpreadDataSortColumn> { sort }, null, NotifyCollectionChangedAction.Add))
            {
                properties.SortColumns.Add(sort);
                properties.Model.Table.b(new List<SpreadDataSortColumn> { sort }, null, NotifyCollectionChangedAction.Add);
            }
            properties.Model.RequestSort(column);
            ((GridModel) properties.Model).InvalidateViewsForIndex(new RowColumnIndex(contextMenuEventArgs.Cell.RowIndex, contextMenuEventArgs.Cell.ColumnIndex));
        }

        private static void ExecuteCollapseGroup(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            // The grid row index is mapped through SpreadDataTableModelHelper.n, and the result
            // indexes the group model's DisplayElements.
            int index = SpreadDataTableModelHelper.n(properties.Model, contextMenuEventArgs.Cell.RowIndex);
            Spire.Windows.Data.NodeEntry entry = properties.Model.Table.GroupModel.DisplayElements[index];
            // The entry at that index must be a Group; any other entry leaves group null, and
            // reading IsExpanded then throws.
            Spire.Windows.Data.Group group = entry as Spire.Windows.Data.Group;
            // Only an expanded group is passed to Table.d, so running the command on a collapsed
            // group does nothing.
            if (group.IsExpanded)
            {
                properties.Model.Table.d(group);
            }
        }

        private static void ExecuteExpandGroup(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            int index = SpreadDataTableModelHelper.n(properties.Model, contextMenuEventArgs.Cell.RowIndex);
            Spire.Windows.Data.NodeEntry entry = properties.Model.Table.GroupModel.DisplayElements[index];
            Spire.Windows.Data.Group group = entry as Spire.Windows.Data.Group;
            // Mirrors the collapse handler: only a collapsed group is passed to Table.e, so
            // repeating the command on an expanded group has no effect.
            if (!group.IsExpanded)
            {
                properties.Model.Table.e(group);
            }
        }

        internal static DelegateAction SortAscending
        {
            get
            {
                if (sortAscending == null)
                {
                    sortAscending = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteSortAscending));
                }
                return sortAscending;
            }
        }

        internal static DelegateAction SortDescending
        {
            get
            {
                if (sortDescending == null)
                {
                    sortDescending = new DelegateAction(new Action<object>(ContextMenuActions.ExecuteSortDescending));
                }
                return sortDescending;
            }
        }

        private static void ExecuteDelete(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            object dataItem = null;
            int rowIndex;
            // With groups, the helper result indexes the top-level group's DisplayElements, where
            // a non-record entry leaves dataItem null, and that helper result is kept as rowIndex;
            // without groups, it indexes View.Records and the grid row index itself is kept.
            if (properties.Model.Table.HasGroups)
            {
                int num = SpreadDataTableModelHelper.e(properties.Model, contextMenuEventArgs.Cell.RowIndex);
                Spire.Windows.Data.TopLevelGroup topLevelGroup = properties.Model.View.TopLevelGroup;
                Spire.Windows.Data.RecordEntry entry2 = topLevelGroup.DisplayElements[num] as Spire.Windows.Data.RecordEntry;
                dataItem = (entry2 != null) ? entry2.Data : null;
                rowIndex = num;
            }
            else
            {
                int num3 = SpreadDataTableModelHelper.e(properties.Model, contextMenuEventArgs.Cell.RowIndex);
                Spire.Windows.Data.RecordEntry entry = properties.Model.View.Records[num3];
                dataItem = entry.Data;
                rowIndex = contextMenuEventArgs.Cell.RowIndex;
            }
            // The item is removed from the view before the table is refreshed; the removed item
            // and the rowIndex chosen above are then passed to Table.a, and the grid is
            // re-measured last.
            properties.Model.View.Remove(dataItem);
            properties.Model.RefreshTable(true);
            properties.Model.Grid.dj();
            properties.Model.Table.a(dataItem, rowIndex);
            properties.Model.Grid.InvalidateMeasure();
        }

        private static void ExecuteGroupBy(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            SpreadDataStyleInfo info = new SpreadDataStyleInfo((StyleResolverBase) contextMenuEventArgs.Style.CellIdentity);
            SpreadDataTableStyleInfoIdentity cellIdentity = info.CellIdentity;
            SpreadDataVisibleColumn column2 = cellIdentity.Column;
            // flag records whether the column was already grouped, which makes the command a
            // toggle: a matching entry is removed, and only when none matched is a new group
            // column added.
            bool flag = false;
            foreach (SpreadDataGroupColumn column in properties.GroupedColumns)
            {
                if (column.ColumnName == column2.MappingName)
                {
                    flag = true;
                    properties.GroupedColumns.Remove(column);
                    break;
                }
            }
            if (!flag)
            {
                SpreadDataGroupColumn item = new SpreadDataGroupColumn {
                    ColumnName = column2.MappingName
                };
                properties.GroupedColumns.Add(item);
            }
            // Refresh and then UpdateViews(true) run in both cases, so removing a grouping shows
            // just as adding one does.
            properties.Model.View.Refresh();
            properties.Model.UpdateViews(true);
        }

        private static void ExecuteToggleGroupDropArea(object object0)
        {
            SpreadDataTableProperties properties = object0 as SpreadDataTableProperties;
            // Finds the enclosing SpreadDataControl, starting from the grid element, to reach its
            // group drop area setting.
            SpreadDataControl sp = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(properties.Model.Grid);
            // The action exposed as HideGroupDropArea flips ShowGroupDropArea on each run, hiding
            // the area when it is shown and showing it when it is hidden.
            if (sp.ShowGroupDropArea)
            {
                sp.ShowGroupDropArea = false;
            }
            else
            {
                sp.ShowGroupDropArea = true;
            }
            properties.Model.View.Refresh();
        }

        private static void ExecuteBestFit(object parameter)
        {
            SpreadDataTableProperties properties = parameter as SpreadDataTableProperties;
            GridQueryContextMenuInfoEventArgs contextMenuEventArgs = properties.Model.ContextMenuEventArgs;
            // The grid column index is mapped through SpreadDataTableModelHelper.b, and only a
            // mapped index from 1 to VisibleColumns.Count-1 proceeds; with 4 visible columns, a
            // mapped 0 or 4 skips the resize and 1 to 3 run it.
            int columnIndex = SpreadDataTableModelHelper.b(properties.Model, contextMenuEventArgs.Cell.ColumnIndex);
            if ((columnIndex > 0) && (columnIndex < properties.VisibleColumns.Count))
            {
                // The range handed to ResizeToFit is built by GridRangeInfo.c from the unmapped
                // grid column index, not the mapped one checked above, and no extra resize options
                // are set.
                properties.Model.ResizeToFit(GridRangeInfo.c(contextMenuEventArgs.Cell.ColumnIndex), GridResizeToFitOptions.None);
            }
        }
    }
}
