/*
 * Applies a header sort request to the table's sort-column list and keeps the grid's state flags
 * and currency in step with it. SortByColumn cancels any item edit and wraps the change in
 * row-height BeginUpdate/EndUpdate and View BeginInit/EndInit, with IsInSort raised for that span.
 * It adds, flips or removes a SpreadDataSortColumn, asks Table.CanChangeSortDescriptions before
 * most adds, and reports changes through Table.OnCanChangeSortDescriptions. A multi-column path
 * runs when hasPendingGroupChange or ctrlKeyDown is true; otherwise the clicked column replaces
 * the others, except that sort columns matching grouped columns are kept.
 * OnCurrentRecordSelectionChanged moves the view's current position to the new index, but skips
 * while sorting, filtering, suspended or in collection-view currency.
 */
#region using

using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;

#endregion

namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize 
    {
        /// <summary>
        /// The edit is cancelled before the guard checks, so even a click that is then ignored
        /// (empty source list, null column or AllowSort false) ends the current item edit.
        /// </summary>
        internal virtual void SortByColumn(SpreadDataVisibleColumn visibleColumn)
        {
            if (View.IsEditingItem)
                View.CancelEdit();
            if (SourceListCount <= 0)
                return;
            if (visibleColumn == null)
                return;
            if (!visibleColumn.AllowSort)
                return;

            this.Grid.Focus();
            this.SortColumnVisibleIndexPosition = TableProperties.VisibleColumns.IndexOf(visibleColumn);
            // store row height and restore it after sorting
            var rowHeights = this.RowHeights as Spire.Spreadsheet.Scroll.LineSizeCollection;
            // RowHeights must be a LineSizeCollection here, since the as cast would give null
            // otherwise; BeginUpdate is paired with the EndUpdate at the end of the method.
            rowHeights.BeginUpdate();
            Table.ReCreateRecords();
            // IsInSort stays true until after View.EndInit, so OnCurrentRecordSelectionChanged
            // ignores selection changes raised while the records are re-sorted.
            this.IsInSort = true;
            View.BeginInit();
            // SortMemberPath takes precedence over MappingName, and lookups below compare names
            // ignoring case, so "Name" finds a sort column stored as "name".
            var sortName = visibleColumn.SortMemberPath == null ?
                visibleColumn.MappingName : visibleColumn.SortMemberPath;
            // Bitwise OR on two bools gives the same result as ||; either flag being true selects
            // the multi-column path.
            bool _enableMultipleColumnSort = hasPendingGroupChange | ctrlKeyDown;

            // Multi-column path: the clicked column is added or toggled while other sort columns
            // stay. With no sort columns yet, even a Ctrl-click goes to the single-column path.
            if (TableProperties.SortColumns.Count > 0 && _enableMultipleColumnSort)
            {
                // If already sorted, then toggle whether sorting is in ascending
                // or descending order.
                // 在 已经排序后，切换 降序和升续排序
				var sortColumn = TableProperties.SortColumns.Where(c => string.Compare(sortName, c.ColumnName, StringComparison.OrdinalIgnoreCase) == 0)
					.FirstOrDefault();
                // A column not yet sorted is appended as Ascending, but only if
                // Table.CanChangeSortDescriptions accepts it; otherwise SortColumns is left as it
                // was.
                if (sortColumn == null)
                {
                    SpreadDataSortColumn column = new SpreadDataSortColumn();
                    column.ColumnName = sortName;
                    column.SortDirection = ListSortDirection.Ascending;

                    if (Table.CanChangeSortDescriptions(new List<SpreadDataSortColumn>() { column }, null, NotifyCollectionChangedAction.Add))
                    {
                        TableProperties.SortColumns.Add(column);
                        Table.OnCanChangeSortDescriptions(new List<SpreadDataSortColumn>() { column }, null,
                            NotifyCollectionChangedAction.Add);
                    }
                }
                else
                {
                    // With tri-state sorting a descending column is removed, giving the cycle
                    // Ascending, Descending, unsorted; without it the column flips back to
                    // Ascending.
                    if (sortColumn.SortDirection == ListSortDirection.Descending)
                    {
                        // 三态排序，且 为降序，则移除该字段的排序
                        if (TableProperties.EnableTriStateSorting)
                        {
                            // oldSort is the same entry as sortColumn, found again with the same
                            // case-insensitive compare.
                            var oldSort = TableProperties.SortColumns
								.FirstOrDefault(c => string.Compare(sortName, c.ColumnName, StringComparison.OrdinalIgnoreCase) == 0);
                            if (null != oldSort)
                            {
                                TableProperties.SortColumns.Remove(oldSort);
                                Table.OnCanChangeSortDescriptions(null, new List<SpreadDataSortColumn>() { oldSort }, NotifyCollectionChangedAction.Remove);
                            }
                        }
                        else
                        {
                            // The flip is applied by removing and re-adding, so the column moves
                            // to the end of SortColumns; if the re-add is refused it stays
                            // removed. E.g. [A asc, B desc], Ctrl-click B gives [A asc, B asc].
                            sortColumn.SortDirection = (sortColumn.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                            TableProperties.SortColumns.Remove(sortColumn);
                            Table.OnCanChangeSortDescriptions(null, new List<SpreadDataSortColumn>() { sortColumn }, NotifyCollectionChangedAction.Remove);

                            if (Table.CanChangeSortDescriptions(new List<SpreadDataSortColumn>() { sortColumn }, null, NotifyCollectionChangedAction.Add))
                            {
                                TableProperties.SortColumns.Add(sortColumn);
                                Table.OnCanChangeSortDescriptions(new List<SpreadDataSortColumn>() { sortColumn }, null,
                                    NotifyCollectionChangedAction.Add);
                            }
                        }
                    }
                    else
                    {
                        // An ascending column flips to Descending through the same remove-then-add
                        // sequence.
                        sortColumn.SortDirection = (sortColumn.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                        TableProperties.SortColumns.Remove(sortColumn);
                        Table.OnCanChangeSortDescriptions(null, new List<SpreadDataSortColumn>() { sortColumn }, NotifyCollectionChangedAction.Remove);

                        if (Table.CanChangeSortDescriptions(new List<SpreadDataSortColumn>() { sortColumn }, null, NotifyCollectionChangedAction.Add))
                        {
                            TableProperties.SortColumns.Add(sortColumn);
                            Table.OnCanChangeSortDescriptions(new List<SpreadDataSortColumn>() { sortColumn }, null,
                                NotifyCollectionChangedAction.Add);
                        }
                    }
                }
            }
            else
            {
                // single column sort
                var sortColumn = TableProperties.SortColumns
                    .Where(c => string.Compare(sortName, c.ColumnName, StringComparison.OrdinalIgnoreCase) == 0)
                    .FirstOrDefault();

                // The == check is case-sensitive, unlike the lookup above, so a match found only
                // by ignoring case goes to the else branch and is replaced by a new Ascending
                // column.
                if (TableProperties.SortColumns.Count > 0 && sortColumn != null && sortColumn.ColumnName == sortName)
                {
                    // Third tri-state click on a descending column: with groups only that column
                    // is removed, so grouped sort columns remain; without groups the whole list is
                    // cleared, here with no OnCanChangeSortDescriptions call.
                    if (sortColumn.SortDirection == ListSortDirection.Descending && TableProperties.EnableTriStateSorting)
                    {
                        if (Table.HasGroups)
                        {
                            var oldSort = TableProperties.SortColumns
                                .FirstOrDefault(c => string.Compare(sortName, c.ColumnName, StringComparison.OrdinalIgnoreCase) == 0);
                            if (null != oldSort)
                            {
                                TableProperties.SortColumns.Remove(oldSort);
                                Table.OnCanChangeSortDescriptions(null, new List<SpreadDataSortColumn>() { oldSort }, NotifyCollectionChangedAction.Remove);
                            }
                        }
                        else
                        {
                            TableProperties.SortColumns.Clear();
                        }
                    }
                    else
                    {
                        // Otherwise the direction flips and the column is re-added at the end;
                        // with groups only it is removed first, while without groups all sort
                        // columns are cleared with one Reset, leaving it as the sole sort column.
                        // This add does not consult CanChangeSortDescriptions.
                        sortColumn.SortDirection = (sortColumn.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                        if (Table.HasGroups)
                        {
                            var oldSort = TableProperties.SortColumns
                                .FirstOrDefault(c => string.Compare(sortName, c.ColumnName, StringComparison.OrdinalIgnoreCase) == 0);
                            if (null != oldSort)
                            {
                                TableProperties.SortColumns.Remove(oldSort);
                                Table.OnCanChangeSortDescriptions(null, new List<SpreadDataSortColumn>() { oldSort }, NotifyCollectionChangedAction.Remove);
                            }
                        }
                        else
                        {
                            var oldSortColumns = TableProperties.SortColumns.ToList();
                            TableProperties.SortColumns.Clear();
                            Table.OnCanChangeSortDescriptions(oldSortColumns, null, NotifyCollectionChangedAction.Reset);
                        }
                        TableProperties.SortColumns.Add(sortColumn);
                    }
                }
                else
                {
                    // A new column in single mode: with groups, each sort column with no grouped
                    // column of the same name goes through RemoveSortColumn, so group sorting
                    // survives; without groups all are cleared with one Reset notification.
                    if (Table.HasGroups)
                    {
                        GetUngroupedSortColumns().ForEach(RemoveSortColumn);
                    }
                    else if (TableProperties.SortColumns.Count > 0)
                    {
                        var oldSortColumns = TableProperties.SortColumns.ToList();
                        TableProperties.SortColumns.Clear();
                        Table.OnCanChangeSortDescriptions(oldSortColumns, null, NotifyCollectionChangedAction.Reset);
                    }

                    SpreadDataSortColumn column = new SpreadDataSortColumn();
                    column.ColumnName = sortName;
                    column.SortDirection = ListSortDirection.Ascending;

                    if (Table.CanChangeSortDescriptions(new List<SpreadDataSortColumn>() { column }, null, NotifyCollectionChangedAction.Add))
                    {
                        TableProperties.SortColumns.Add(column);
                        Table.OnCanChangeSortDescriptions(new List<SpreadDataSortColumn>() { column }, null,
                            NotifyCollectionChangedAction.Add);
                    }
                }
            }
            // NeedsRefresh is set and any add-new in progress is cancelled before the view leaves
            // init.
            NeedsRefresh = true;
            if (View.IsAddingNew)
                View.CancelNew();
            View.EndInit();
            this.IsInSort = false;
            // Views are invalidated and row-height updates ended only after IsInSort is cleared.
            base.InvalidateViewsForRange(GridRangeInfo.d(0));
            rowHeights.EndUpdate();
        }

        /// <summary>
        /// Forwards to the virtual SortByColumn, so an override of it also covers this entry point.
        /// </summary>
        internal void RequestSort(SpreadDataVisibleColumn visibleColumn)
        {
            SortByColumn(visibleColumn);
        }

        /// <summary>
        /// Returns sort columns with no grouped column of the same name, ignoring case; e.g. sorts
        /// [Region, Price] grouped by "region" give [Price]. The result is a new list, so a caller
        /// may change SortColumns while walking it.
        /// </summary>
        private List<SpreadDataSortColumn> GetUngroupedSortColumns()
        {
            var sortColumns = new List<SpreadDataSortColumn>();

                foreach (SpreadDataSortColumn column in TableProperties.SortColumns)
                {
					var existGroupColumn = TableProperties.GroupedColumns
						.Where(c => 0 == string.Compare(column.ColumnName, c.ColumnName, StringComparison.OrdinalIgnoreCase))
						.FirstOrDefault();
                    if (null == existGroupColumn )
                    {
                        sortColumns.Add(column);
                    }
                }

                return sortColumns;
        }

        #region public properties

        /// <summary>
        /// Gets or sets a value indicating whether [in sort].
        /// </summary>
        /// <value><c>true</c> if [in sort]; otherwise, <c>false</c>.</value>
        public bool IsInSort
        {
            // IsInSort is stored in the isHeaderDirty field; OnCurrentRecordSelectionChanged
            // returns early while it is true.
            get { return isHeaderDirty; }
            internal set { isHeaderDirty = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [in filter].
        /// </summary>
        /// <value><c>true</c> if [in filter]; otherwise, <c>false</c>.</value>
        public bool IsInFilter
        {
            // Stored in isFontDirty; OnCurrentRecordSelectionChanged also returns early while it
            // is true.
            get { return isFontDirty; }
            internal set { isFontDirty = value; }
        }

        internal bool IsInDeteteRecord
        {
            // Stored in isFontRefreshing.
            get { return isFontRefreshing; }
            set { isFontRefreshing = value; }
        }

		/// <summary>
		/// Reads and writes IsInFilter, so both names share the isFontDirty field.
		/// </summary>
		protected bool IsInFilterOverride
		{
			get { return IsInFilter; }
			set { IsInFilter = value; }
		}

        /// <summary>
        /// Returns true during grouping the list
        /// </summary>
        public bool IsInGroup
        {
            // Stored in isHeaderFontDirty.
            get { return isHeaderFontDirty; }
            internal set { isHeaderFontDirty = value; }
        }
        #endregion

        /// <summary>
        /// Removal with -= works on fresh delegate objects because delegate equality compares
        /// target and method, so these match the handlers added in AttachGridHandlers.
        /// </summary>
        private void DetachGridHandlers()
        {
            if (Grid != null)
            {
                this.Grid.b(new SpreadCellClickEventHandler(this.HandleCellClick));

                this.Grid.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(this.HandleKeyDown);
                this.Grid.PreviewKeyUp -= new System.Windows.Input.KeyEventHandler(this.HandleKeyUp);
            }
        }

        /// <summary>
        /// Does nothing for a null Grid; AllowDragColumns is copied only when TableProperties also
        /// exists. Calling it twice without DetachGridHandlers adds each key handler twice.
        /// </summary>
        private void AttachGridHandlers()
        {
            if (Grid != null)
            {
                this.Grid.a(new SpreadCellClickEventHandler(this.HandleCellClick));
                this.Grid.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.HandleKeyDown);
                this.Grid.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(this.HandleKeyUp);
            }

            if (Grid != null && TableProperties != null)
            {
                this.Grid.AllowDragColumns = TableProperties.AllowDragColumns;
            }
		}

        /// <summary>
        /// Gets or sets currency manager value.
        /// </summary>
        protected bool InCurrencyManager
        {
            get { return inCurrencyManager; }
            set { inCurrencyManager = value; }
        }

        protected bool InCollectionViewCurrency
        {
            get { return inCollectionViewCurrency; }
            set { inCollectionViewCurrency = value; }
        }

        /// <summary>
        /// The early returns keep sort, filter, suspend and collection-view currency changes from
        /// moving the current item; AutoFocusCurrentItem must be on for anything to happen.
        /// </summary>
        private void OnCurrentRecordSelectionChanged(object sender,SpreadDataCurrentRecordSelectionChangedEventArgs e)
        {
            if(InCollectionViewCurrency)
                return;
            if (IsInSort)
                return;
            if (IsInFilter)
                return;
            if (!TableProperties.AutoFocusCurrentItem)
                return;
            if (IsInSuspend)
                return;

            IEditableCollectionView collectionView = View;
            if (collectionView != null)
            {
                // Unless a new item is being added, an open cell edit is ended, and a pending item
                // edit is committed, before currency moves.
                if (!collectionView.IsAddingNew && CurrencyManager.CurrentCell.IsEditing)
                {
                    CurrencyManager.CurrentCell.EndEditCell();
                }

                if (collectionView.IsEditingItem)
                {
                    collectionView.CommitEdit();
                }
            }

            // InCurrencyManager is true only during the move below; it is not reset if
            // MoveCurrentToPosition throws.
            InCurrencyManager = true;

            // count stays -1 when View or its Records is null, so no index passes; with 5 records,
            // NewIndex 5 is out of range and ignored.
            int count = -1;
            if (View != null && View.Records != null)
                count = View.Records.Count;

            if (e.NewIndex > -1 && e.NewIndex < count)
            {
                View.MoveCurrentToPosition(e.NewIndex);
            }

            InCurrencyManager = false;
        }

        /// <summary>
        /// True only for exactly one selected range whose Top equals
        /// SpreadDataTableModelHelper.b(this); null or several ranges give false.
        /// </summary>
        private bool IsAddNewRowSelected
        {
            get
            {
                if (SelectedRanges == null)
                    return false;
                else if (SelectedRanges.Count == 1 && SelectedRanges[0].Top == SpreadDataTableModelHelper.b(this))
                    return true;
                else return false;
            }
        }
    }
}
