/*
 * Part of the SpreadDataTableModel partial class: it picks context menu items for a cell, applies
 * grouping with optional hiding and sorting, builds records with child models for each relation,
 * and removes sort columns. UpdateContextMenu keeps the latest event args for
 * ContextMenuEventArgs, sets ContextMenuItems according to the cell's table cell type and the
 * ContextMenuOptions mode, and then hands the args to the base model. ApplyGroupColumn changes the
 * View's group and sort descriptions and keeps TableProperties.SortColumns in step. The static
 * constructor creates the shared ViewCache and DefaultModel.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Spire.Linq;
    using Spire.Spreadsheet.Scroll;
    using Spire.Windows.Data;

    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
    {
        /// <summary>
        /// Chooses the menu in one of three ways. Default uses the built-in lists.
        /// CustomWithDefault adds the custom items after the built-in ones. Any other mode uses
        /// only a custom list. Cell types that no branch matches keep whatever ContextMenuItems the
        /// style already had.
        /// </summary>
        internal override void UpdateContextMenu(GridQueryContextMenuInfoEventArgs eventArgs)
        {
            // Stored so that ContextMenuEventArgs returns the args of the most recent context menu
            // query.
            this.contextMenuInfo = eventArgs;
            // CellIdentity is cast to StyleResolverBase, so a CellIdentity of any other type
            // throws InvalidCastException here.
            var style = new SpreadDataStyleInfo((StyleResolverBase)eventArgs.Style.CellIdentity);
            var cellIdentity = style.CellIdentity;
            if (this.tableProperties.ContextMenuOptions == ContextMenuOptions.Default)
            {
                if (cellIdentity.TableCellType == SpreadDataTableCellType.GroupCaptionPlusMinusCell
                 || cellIdentity.TableCellType == SpreadDataTableCellType.GroupCaptionCell)
                    eventArgs.Style.ContextMenuItems = this.DefaultGroupHeaderContextMenuItems;
                else if (cellIdentity.TableCellType == SpreadDataTableCellType.ColumnHeaderCell)
                    eventArgs.Style.ContextMenuItems = this.DefaultHeaderContextMenuItems;
                else if (cellIdentity.TableCellType == SpreadDataTableCellType.RecordCell)
                    eventArgs.Style.ContextMenuItems = this.DefaultRecordContextMenuItems;
            }
            else if (this.tableProperties.ContextMenuOptions == ContextMenuOptions.CustomWithDefault)
            {
                // A separator goes between the built-in and custom items only when the custom list
                // has at least one item. With an empty custom list the built-in menu appears
                // alone.
                if (cellIdentity.TableCellType == SpreadDataTableCellType.GroupCaptionPlusMinusCell
                 || cellIdentity.TableCellType == SpreadDataTableCellType.GroupCaptionCell)
                {
                    // The as cast returns the same list object as
                    // DefaultGroupHeaderContextMenuItems, so the custom items are added to that
                    // list itself and not to a copy.
                    List<object> contxtMenu = this.DefaultGroupHeaderContextMenuItems as List<object>;
                    if (this.TableProperties.GroupHeaderContextMenuItems.Cast<object>().Count() > 0)
                    {
                        contxtMenu.Add(new Separator());
                    }
                    foreach (var element in this.TableProperties.GroupHeaderContextMenuItems)
                    {
                        contxtMenu.Add(element);
                    }
                    eventArgs.Style.ContextMenuItems = contxtMenu;
                }
                else if (cellIdentity.TableCellType == SpreadDataTableCellType.ColumnHeaderCell)
                {
                    // As with the group header, this is the DefaultHeaderContextMenuItems list
                    // object itself, so items are appended to it directly.
                    var contxtMenu = this.DefaultHeaderContextMenuItems as List<object>;
                    if (this.TableProperties.HeaderContextMenuItems.Cast<object>().Count() > 0)
                    {
                        contxtMenu.Add(new Separator());
                    }
                    foreach (var element in this.TableProperties.HeaderContextMenuItems)
                    {
                        contxtMenu.Add(element);
                    }
                    eventArgs.Style.ContextMenuItems = contxtMenu;
                }
                else if (cellIdentity.TableCellType == SpreadDataTableCellType.RecordCell)
                {
                    // In this mode record cells get only the built-in record items, and
                    // RecordContextMenuItems is not merged in.
                    eventArgs.Style.ContextMenuItems = this.DefaultRecordContextMenuItems;
                }
            }
            else
            {
                // A custom list is used only when it is set. A plus-minus cell needs only a
                // non-null GroupHeaderContextMenuItems, while a group caption cell also needs it
                // to be non-empty. For example, with an empty list a plus-minus cell is given that
                // empty list, but a caption cell matches no branch and keeps its existing items.
                if ((cellIdentity.TableCellType == SpreadDataTableCellType.GroupCaptionPlusMinusCell
                  || (cellIdentity.TableCellType == SpreadDataTableCellType.GroupCaptionCell
                   && this.TableProperties.GroupHeaderContextMenuItems != null
                   && this.TableProperties.GroupHeaderContextMenuItems.Cast<object>().Count() > 0))
                 && this.TableProperties.GroupHeaderContextMenuItems != null)
                {
                    eventArgs.Style.ContextMenuItems = this.TableProperties.GroupHeaderContextMenuItems;
                }
                else if (cellIdentity.TableCellType == SpreadDataTableCellType.ColumnHeaderCell
                 && this.TableProperties.HeaderContextMenuItems != null
                 && this.TableProperties.HeaderContextMenuItems.Cast<object>().Count() > 0)
                {
                    eventArgs.Style.ContextMenuItems = this.TableProperties.HeaderContextMenuItems;
                }
                else if (cellIdentity.TableCellType == SpreadDataTableCellType.RecordCell
                 && this.TableProperties.RecordContextMenuItems != null
                 && this.TableProperties.RecordContextMenuItems.Cast<object>().Count() > 0)
                {
                    eventArgs.Style.ContextMenuItems = this.TableProperties.RecordContextMenuItems;
                }
            }
            // Runs after ContextMenuItems is chosen, so the base model sees the final menu.
            base.UpdateContextMenu(eventArgs);
        }

        internal GridQueryContextMenuInfoEventArgs ContextMenuEventArgs
        {
            get { return contextMenuInfo; }
            set { contextMenuInfo = value; }
        }

        /// <summary>
        /// True whenever Filters is non-null, even if it holds no filters.
        /// </summary>
        private static bool HasFilters(SpreadDataVisibleColumn column)
        {
            return column.Filters != null;
        }

        private static bool HasNoFilterValue(FilterPredicate predicate)
        {
            return predicate.FilterValue == null;
        }

        /// <summary>
        /// This is an exact type comparison, so an attribute derived from DisplayAttribute gives
        /// false.
        /// </summary>
        private static bool IsDisplayAttribute(Attribute attribute)
        {
            return attribute.GetType() == typeof(DisplayAttribute);
        }

        /// <summary>
        /// Applies the same exact-type test as IsDisplayAttribute.
        /// </summary>
        private static bool IsDisplayAttributeAlt(Attribute attribute)
        {
            return attribute.GetType() == typeof(DisplayAttribute);
        }

        /// <summary>
        /// A null from Table.GetValue becomes string.Empty, so callers never receive null.
        /// </summary>
        private object GetTableValue(string column, object dataItem)
        {
            var value = Table.GetValue(dataItem, column);
            if (value != null)
                return value;
            return string.Empty;
        }

        private object GetViewValue(string column, object dataItem)
        {
            // Reads through the View's record set. View must be a CollectionViewBase, or the cast
            // throws. A null value is turned into string.Empty as in GetTableValue.
            var value = ((CollectionViewBase)this.View).GetRecordSet().GetValue(dataItem, column);
            if (value != null)
                return value;
            return string.Empty;
        }

        private void ApplyColumnSizer(SpreadDataVisibleColumn column)
        {
            // Pairs the value 1 with the ColumnSizer mode taken from Options.
            column.Width = new SpreadDataControlLength(1, this.Options.ColumnSizer);
        }

        private void ApplyGroupColumn(SpreadDataGroupColumn groupColumn)
        {
            // Grouping is keyed by the column name and uses the group column's converter, if there
            // is one.
            View.GroupDescriptions.Add(new PropertyGroupDescription 
            {
                PropertyName = groupColumn.ColumnName, 
                Converter = groupColumn.Converter
            });
            // Only the first visible column whose MappingName equals the group column name is
            // hidden. If none matches, nothing is hidden. IsHidden is changed while IsInSuspend is
            // true.
            if (this.TableProperties.HideColumnsWhenGrouped)
            {
                // Hiding the Columns.
                var column = this.TableProperties.VisibleColumns.FirstOrDefault(it => it.MappingName == groupColumn.ColumnName);
                if (column != null)
                {
                    column.IsInSuspend = true;
                    column.IsHidden = true;
                    column.IsInSuspend = false;
                }
            }

            // An existing sort column for the group keeps its own direction. Without one, an
            // ascending sort on the group column is added.
            if (this.TableProperties.SortWhenGrouped)
            {
                // Inserting sorting.
                var sortColumn = this.TableProperties.GetSortColumn(groupColumn);
                if (sortColumn != null)
                {
                    View.SortDescriptions.Add(new SortDescription
                    {
                        PropertyName = sortColumn.ColumnName,
                        Direction = sortColumn.SortDirection
                    });
                }
                else
                {
                    // Add Ascending sorting for grouped columns
                    View.SortDescriptions.Add(new SortDescription
                    {
                        PropertyName = groupColumn.ColumnName,
                        Direction = System.ComponentModel.ListSortDirection.Ascending
                    });
                    // The sort added to the View is also recorded in SortColumns, so the table's
                    // sort list matches the view's sort descriptions.
                    this.TableProperties.SortColumns.Add(new SpreadDataSortColumn { ColumnName = groupColumn.ColumnName, SortDirection = System.ComponentModel.ListSortDirection.Ascending });
                }
            }
        }

        /// <summary>
        /// Wraps the data item in a SpreadDataRecord. When OneTimePopulateRelations is on and
        /// relations exist, it builds one child model per relation straight away. Otherwise the
        /// record is returned with no child models.
        /// </summary>
        private RecordEntry BuildRecordEntry(object dataItem, Spire.Windows.Data.ICollectionViewAdv view)
        {
            var record = new SpreadDataRecord(dataItem, table);
            if (this.TableProperties.OneTimePopulateRelations && this.TableProperties.Relations.Count > 0)
            {
                // Add Relations.
                var count = 0;
                foreach (var relation in this.TableProperties.Relations)
                {
                    // count runs from 1 for each relation. AddChildCollecionView receives this
                    // 1-based number, while ChildModels is keyed by count - 1. With two relations
                    // the child views get 1 and 2 and the models get keys 0 and 1.
                    count++;
                    var grid = record;
                    // ChildViews is replaced on the first pass of the loop only, so views added by
                    // AddChildCollecionView in every pass stay in this new dictionary.
                    if (count == 1) grid.ChildViews = new Dictionary<string, ChildView>();
                    var grid1 = new SpreadDataChildTableModel(relation);
                    grid1.ParentRecord = grid;
                    ((SpreadDataTableModel)grid1).TableProperties = new SpreadDataTableProperties();
                    grid1.TableProperties.Attach();
                    grid1.TableProperties.Assign(relation.TableProperties);
                    grid1.TableProperties.Initialize();
                    // The child's rows come from this record, filtered by the relation column. The
                    // legacy data-table flag and the parent view are passed along too.
                    var relatedViews = grid.GetRelationalDataItems(relation.RelationalColumn, this.IsLegacyDataTable, view);
                    var relatedView = grid1.CreateCollectionView(relatedViews);
                    grid.AddChildCollecionView(relatedView, count, relation.RelationalColumn);
                    grid1.View = relatedView;
                    // Copied from the parent so the child table is drawn with the same visual
                    // style.
                    grid1.TableProperties.VisualStyle = this.TableProperties.VisualStyle;
                    grid.ChildModels.Add(count - 1, grid1);
                }
            }
            return record;
        }

        /// <summary>
        /// Builds a record and its relation child models with the same steps as BuildRecordEntry.
        /// </summary>
        private RecordEntry BuildRecordEntryOnce(object dataItem, Spire.Windows.Data.ICollectionViewAdv view)
        {
            var record = new SpreadDataRecord(dataItem, table);
            if (this.TableProperties.OneTimePopulateRelations && this.TableProperties.Relations.Count > 0)
            {
                // Add Relations.
                var count = 0;
                foreach (var relation in this.TableProperties.Relations)
                {
                    count++;
                    var grid = record;
                    if (count == 1) grid.ChildViews = new Dictionary<string, ChildView>();
                    var grid1 = new SpreadDataChildTableModel(relation);
                    grid1.ParentRecord = grid;
                    ((SpreadDataTableModel)grid1).TableProperties = new SpreadDataTableProperties();
                    grid1.TableProperties.Attach();
                    grid1.TableProperties.Assign(relation.TableProperties);
                    grid1.TableProperties.Initialize();
                    var relatedViews = grid.GetRelationalDataItems(relation.RelationalColumn, this.IsLegacyDataTable, view);
                    var relatedView = grid1.CreateCollectionView(relatedViews);
                    grid.AddChildCollecionView(relatedView, count, relation.RelationalColumn);
                    grid1.View = relatedView;
                    grid1.TableProperties.VisualStyle = this.TableProperties.VisualStyle;
                    grid.ChildModels.Add(count - 1, grid1);
                }
            }
            return record;
        }

        /// <summary>
        /// Removes the Sorting.
        /// </summary>
        private void RemoveSortColumn(SpreadDataSortColumn sortColumn)
        {
            // Removes the column from the table's own sort list first, so the list is already
            // updated when the change notification below is raised.
            this.TableProperties.SortColumns.Remove(sortColumn);
            // Notifies the table of the removal with a one-item list and the Remove action.
            this.Table.OnPropertyChanged(null, new List<SpreadDataSortColumn> { sortColumn }, NotifyCollectionChangedAction.Remove);
        }

        /// <summary>
        /// Move-cells state for this model. Each instance creates its own
        /// SpreadDataCurrentRecordMoveState in the constructor and exposes it read-only.
        /// </summary>
        internal class SpreadDataMoveCellsState : GridMoveCellsState
        {
            SpreadDataCurrentRecordMoveState spreadDataCurrentRecordMoveState;

            public SpreadDataMoveCellsState(IEditableLineSizeHost host, GridVolatileCellStyles CurrentCellStyle) :
                base(host, CurrentCellStyle)
            {
                this.spreadDataCurrentRecordMoveState = new SpreadDataCurrentRecordMoveState();
            }

            public SpreadDataCurrentRecordMoveState CurrentRecordMoveState
            {
                get { return spreadDataCurrentRecordMoveState; }
            }
        }

        /// <summary>
        /// Runs once, before the type is first used, and creates the shared view cache keyed by
        /// source collection and the DefaultModel instance.
        /// </summary>
        static SpreadDataTableModel()
        {
            ViewCache = new Dictionary<System.Collections.IEnumerable, Spire.Windows.Data.ICollectionViewAdv>();
            DefaultModel = new SpreadDataTableModel();
        }
    }
}
