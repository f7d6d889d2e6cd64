/*
 * Reads aggregate results for table and group summary rows, and applies, replaces, adds and
 * removes column filter predicates before refreshing the view. A filter change follows one path:
 * set the RefreshFromFilter and IsInFilter flags, suspend VisibleColumns events, edit the column's
 * Filters, raise filterApplying, then possibly push the visible columns into View.FilterPredicates
 * and refresh the table. Afterwards the flags are reset, the source list is refreshed, events
 * resume, and filterApplied is raised last. Both handler lists are updated with lock-free
 * compare-exchange loops. The file also pulls a DataTable out of the source list and reads display
 * attributes from property descriptors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using Spire.Linq;
using Spire.Windows.Data;

namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
    {
        #region Internal Methods

        /// <summary>
        /// Expects summaryRow to have an entry in TableSummaries. The column's position in the
        /// row's SummaryColumns is used as the index into SummaryValues, so the two lists must be
        /// in the same order.
        /// </summary>
        internal Dictionary<string, object> GetSummaryAggregates(ISummaryRow summaryRow, ISummaryColumnDescriptor summaryColumn)
        {
            var summaryRecordEntry = View.Records.TableSummaries.FirstOrDefault(sre => sre.SummaryRow == summaryRow);
            var index = summaryRecordEntry.SummaryRow.SummaryColumns.IndexOf(summaryColumn);
            return summaryRecordEntry.SummaryValues[index].AggregateValues;
        }

        /// <summary>
        /// Returns an empty dictionary when no summary record is found, so callers get a non-null
        /// result in that case.
        /// </summary>
        internal Dictionary<string, object> GetGroupSummaryAggregates(Group group, ISummaryRow summaryRow, ISummaryColumnDescriptor summaryColumn)
        {
            Dictionary<string, object> calculateValues = new Dictionary<string, object>();
            SummaryRecordEntry summaryRecord;
            // A bottom-level group finds its record among the details' summary records by matching
            // summaryRow. A higher group uses its own SummaryDetails whatever summaryRow is
            // passed.
            if (group.IsBottomLevel)
            {
                var details = group.Details as GroupRecordsEntry;
                var recordEntry = details.SummaryRecords();
                summaryRecord = recordEntry.FirstOrDefault(t => t.SummaryRow == summaryRow);
            }
            else
            {
                summaryRecord = group.SummaryDetails;
            }
            if (summaryRecord != null)
            {
                List<AggregateState> summaryValues = summaryRecord.SummaryValues;
                // Unlike GetSummaryAggregates, the column is found by reference match on
                // SummaryColumn, not by position.
                calculateValues = summaryValues.FirstOrDefault(s => s.SummaryColumn == summaryColumn).AggregateValues;
            }
            return calculateValues;
        }

        /// <summary>
        /// Ignores the summary row and reads only the group's own SummaryDetails. It returns an
        /// empty dictionary when the group has none.
        /// </summary>
        internal Dictionary<string, object> GetGroupAggregatesForColumn(Group group, ISummaryColumnDescriptor summaryColumn)
        {
            var calculateValues = new Dictionary<string, object>();
            var summaryRecord = group.SummaryDetails;
            if (summaryRecord != null)
            {
                var summaryValue = summaryRecord.SummaryValues.FirstOrDefault(s => s.SummaryColumn == summaryColumn);
                calculateValues = summaryValue.AggregateValues;
            }
            return calculateValues;
        }

        internal string FormatSummaryRecord(SummaryRecordEntry summaryRow)
        {
            return SummaryFormatter.FormatSummaryTitle(summaryRow, View);
        }
        #endregion

        #region IGridModel Implementation
        /// <summary>
        /// Adds a handler without a lock. The current list is read, the combined list is built, and
        /// it is written only if the field still holds the value that was read. CompareExchange
        /// returns the value it found, so a mismatch means another thread changed the list and the
        /// loop retries.
        /// </summary>
        internal void AddFilterChangedHandler(GridFilterEventHandler value)
        {
            GridFilterEventHandler current = this.filterApplying;
            GridFilterEventHandler start;
            do
            {
                start = current;
                GridFilterEventHandler new1 = (GridFilterEventHandler)System.Delegate.Combine(start, value);
                current = System.Threading.Interlocked.CompareExchange(
                    ref this.filterApplying, new1, start);
            }
            while (current != start);
        }

        /// <summary>
        /// Uses the same retry loop as the add method. Delegate.Remove drops the last occurrence of
        /// the handler and leaves the list unchanged if the handler is absent.
        /// </summary>
        internal void RemoveFilterChangedHandler(GridFilterEventHandler value)
        {
            GridFilterEventHandler current = this.filterApplying;
            while (true)
            {
                GridFilterEventHandler start = current;
                GridFilterEventHandler new1 = (GridFilterEventHandler)System.Delegate.Remove(start, value);
                current = System.Threading.Interlocked.CompareExchange(
                    ref this.filterApplying, new1, start);
                if (current == start)
                    break;
            }
        }

        /// <summary>
        /// Raises the handlers called before a filter is applied.
        /// </summary>
        /// <param name="args"></param>
        internal void OnFilterChanged(GridFilterEventArgs args)
        {
            // Handlers get the model as sender and can mark the args handled. Callers check this
            // to decide whether to skip their own refresh.
            if (filterApplying != null)
                filterApplying(this, args);
        }

        /// <summary>
        /// Uses the same lock-free combine-and-retry loop as AddFilterChangedHandler, but on the
        /// filterApplied list.
        /// </summary>
        internal void AddRefreshFilterHandler(GridFilterEventHandler value)
        {
            GridFilterEventHandler current = this.filterApplied;
            GridFilterEventHandler start;
            do
            {
                start = current;
                GridFilterEventHandler new1 = (GridFilterEventHandler)System.Delegate.Combine(start, value);
                current = System.Threading.Interlocked.CompareExchange(
                    ref this.filterApplied, new1, start);
            }
            while (current != start);
        }

        internal void RemoveRefreshFilterHandler(GridFilterEventHandler value)
        {
            GridFilterEventHandler current = this.filterApplied;
            while (true)
            {
                GridFilterEventHandler start = current;
                GridFilterEventHandler new1 = (GridFilterEventHandler)System.Delegate.Remove(start, value);
                current = System.Threading.Interlocked.CompareExchange(
                    ref this.filterApplied, new1, start);
                if (current == start)
                    break;
            }
        }

        /// <summary>
        /// Raised at the end of each filter method, after flags are reset and events have resumed.
        /// </summary>
        internal void OnRefreshFilterChanged(GridFilterEventArgs args)
        {
            if (filterApplied != null)
                filterApplied(this, args);
        }

        internal void ApplyFilter(SpreadDataVisibleColumn column, object filterValue, Spire.Linq.FilterType filterType, Spire.Windows.Data.PredicateType predicateType, bool isCaseSensitive, bool refreshFromUser)
        {
            ApplyFilterCore(column, filterValue, filterType, predicateType, isCaseSensitive, refreshFromUser);
        }

        /// <summary>
        /// A null column returns before any flag or event state is touched.
        /// </summary>
        internal virtual void ApplyFilterCore(SpreadDataVisibleColumn column, object filterValue, Spire.Linq.FilterType filterType, Spire.Windows.Data.PredicateType predicateType, bool isCaseSensitive, bool refreshFromUser)
        {
            if (column == null)
                return;

            this.RefreshFromFilter = true;

            IsInFilter = true;

            // Events stay suspended while Filters is edited and are resumed near the end of the
            // method.
            TableProperties.VisibleColumns.SuspendEvent();

            FilterPredicate filterPredicate = null;
            if (filterValue != null)
            {
                // With no existing filters a new predicate is created. Otherwise the last
                // predicate is overwritten in place, so the count does not grow. For example, with
                // two filters and filterValue 5, Filters[1] takes the value 5 and the count stays
                // 2.
                if (column.Filters.Count == 0)
                {
                    filterPredicate = new Spire.Windows.Data.FilterPredicate();
                    filterPredicate.FilterType = filterType;
                    filterPredicate.FilterValue = filterValue;
                    filterPredicate.PredicateType = predicateType;
                    filterPredicate.FilterBehavior = column.FilterBehavior;
                    filterPredicate.IsCaseSensitive = isCaseSensitive;
                    column.Filters.Add(filterPredicate);
                }
                else
                {
                    //for multi filtering
                    filterPredicate = column.Filters[column.Filters.Count - 1];
                    filterPredicate.FilterType = filterType;
                    filterPredicate.FilterValue = filterValue;
                    filterPredicate.PredicateType = predicateType;
                    filterPredicate.IsCaseSensitive = isCaseSensitive;
                    filterPredicate.FilterBehavior = column.FilterBehavior;
                }
            }
            else
            {
                // A null filterValue removes every predicate on the column, and filterPredicate
                // stays null for the event.
                if (column.Filters.Count > 0)
                    column.Filters.Clear();
            }

            GridFilterEventArgs fea = new GridFilterEventArgs(column, filterPredicate);
            // The Filters change has already been made, so a handler that marks the args handled
            // only stops the view refresh below.
            OnFilterChanged(fea);

            if (refreshFromUser && !fea.IsHandled())
            {
                var predicateList = this.GetVisibleColumnPredicates();
                View.FilterPredicates = predicateList;
                RefreshTable(true);
                int rowCount = SpreadDataTableModelHelper.GetCount(this);
                // Invalidates rows from the new filtered count up to RowCount, which covers rows
                // that filtering has just hidden.
                base.InvalidateViewsForRange(GridRangeInfo.Rows(rowCount, RowCount));
            }

            // A paged, grouped view refreshes its paged source separately.
            if (View.PagedSource != null && View.EnablePaging && View.Groups != null && View.Groups.Count > 0)
            {
                View.PagedSource.Refresh();
            }

            // RefreshFromFilter is cleared before RefreshSourceList runs, while IsInFilter stays
            // true until after it.
            RefreshFromFilter = false;
            RefreshSourceList();
            IsInFilter = false;
            TableProperties.VisibleColumns.ResumeEvent();
            OnRefreshFilterChanged(fea);
        }

        /// <summary>
        /// Stores its value in the isNestedGridVisible field, so the two share one state.
        /// </summary>
        internal bool RefreshFromFilter
        {
            get
            {
                return isNestedGridVisible;
            }
            set
            {
                isNestedGridVisible = value;
            }
        }

        internal void ApplyFilters(SpreadDataVisibleColumn column, List<FilterPredicate> predicates, bool refreshFromUser)
        {
            ApplyFiltersCore(column, predicates, refreshFromUser, false);
        }

        /// <summary>
        /// isForSort is not read here.
        /// </summary>
        internal virtual void ApplyFiltersCore(SpreadDataVisibleColumn column, List<FilterPredicate> predicates, bool refreshFromUser, bool isForSort)
        {
            if (column == null)
                return;

            this.RefreshFromFilter = true;
            IsInFilter = true;
            TableProperties.VisibleColumns.SuspendEvent();
            // The event args carry the last predicate in the list, or null when the list is empty.
            GridFilterEventArgs fea = new GridFilterEventArgs(column, predicates.Count > 0 ? predicates[predicates.Count - 1] : null);
            OnFilterChanged(fea);

            // If a handler marks the args handled, the column's Filters stay untouched, but the
            // refresh below still runs when refreshFromUser is set.
            if (!fea.IsHandled())
            {
                if (predicates.Count() > 0)
                {
                    column.Filters.Clear();
                    FilterPredicate fp;

                    // Predicates are added in order and null entries are skipped. The first one
                    // with a null FilterValue hands off to ApplyFilter with null, which clears
                    // every filter on the column. For example, [A, null, B with no value] adds A,
                    // skips the null, then B clears A too.
                    foreach (FilterPredicate p in predicates)
                    {
                        fp = p;
                        if (fp == null)
                            continue;
                        if (fp.FilterValue == null)
                        {
                            ApplyFilter(column, null, fp.FilterType, fp.PredicateType, fp.IsCaseSensitive, refreshFromUser);
                            // Returns at once, so later predicates are not added. The refresh and
                            // teardown are done by the nested ApplyFilter call instead.
                            return;
                        }
                        column.Filters.Add(fp);
                    }
                }
                else
                {
                    if (column.Filters.Count > 0)
                        column.Filters.Clear();
                }
            }

            if (refreshFromUser)
            {
                var predicateList = this.GetVisibleColumnPredicates();
                View.FilterPredicates = predicateList;
                // A grouped view rebuilds its records before the table refresh so that groups
                // reflect the new filters.
                if (View.TopLevelGroup != null)
                {
                    View.RepopulateRecords();
                }
                RefreshTable(true);
                int rowCount = SpreadDataTableModelHelper.GetCount(this);
                base.InvalidateViewsForRange(GridRangeInfo.Rows(rowCount, RowCount));
            }

            RefreshSourceList();
            IsInFilter = false;
            this.RefreshFromFilter = false;
            TableProperties.VisibleColumns.ResumeEvent();
            OnRefreshFilterChanged(fea);
        }

        protected int GetRowCount()
        {
            return SpreadDataTableModelHelper.GetCount(this);
        }

        /// <summary>
        /// Passes the visible columns themselves, each carrying its own Filters, as the view's
        /// filter source.
        /// </summary>
        internal ObservableCollection<IFilterableColumn> GetVisibleColumnPredicates()
        {
            return Extensions.ConvertToObservableCollection<IFilterableColumn, SpreadDataVisibleColumn>(TableProperties.VisibleColumns);
        }

        /// <summary>
        /// With typeFilter false, a new case-sensitive And predicate is added. With typeFilter
        /// true, the first predicate matching filterValue is removed; a null value matches
        /// predicates HasNoFilterValue accepts. A non-null filterValue is compared with
        /// object.Equals, so an equal boxed value also matches.
        /// </summary>
        internal void UpdateFilterPredicate(SpreadDataVisibleColumn column, object filterValue, bool typeFilter, Spire.Linq.FilterType filterType, bool recordFilter)
        {
            GridFilterEventArgs fea = null;
            if (column != null)
            {
                Spire.Windows.Data.FilterPredicate filterPredicate = null;
                if (!typeFilter)
                {
                    // The new predicate is always an And, case-sensitive predicate, regardless of
                    // the column's FilterBehavior.
                    filterPredicate = new Spire.Windows.Data.FilterPredicate() { FilterValue = filterValue, FilterType = filterType, PredicateType = Spire.Windows.Data.PredicateType.And , IsCaseSensitive = true};
                }

                else
                {

                    if (filterValue == null)
                    {
                        filterPredicate = column.Filters.Where(HasNoFilterValue).FirstOrDefault();
                    }
                    else
                    {
                        filterPredicate = column.Filters.Where(x => object.Equals(x.FilterValue, filterValue)).FirstOrDefault();
                    }
                }
                // The event is raised even when a removal found no match, in which case its
                // predicate is null.
                fea = new GridFilterEventArgs(column, filterPredicate);
                OnFilterChanged(fea);

                if (!fea.IsHandled())
                {
                    TableProperties.VisibleColumns.SuspendEvent();
                    // IsInFilter is set only outside initialization. It is cleared at the end
                    // under the same condition.
                    if (!IsInFilter && !initPending)
                        IsInFilter = true;

                    if (!typeFilter)
                    {
                        column.Filters.Add(filterPredicate);
                    }
                    else if (filterPredicate != null)
                        column.Filters.Remove(filterPredicate);
                    TableProperties.VisibleColumns.ResumeEvent();
                }
            }

            // Runs even when column is null, so a caller can trigger a refresh without changing
            // any predicate.
            if (recordFilter)
                RefreshFilterPredicates();

            // Runs in every case, including a null column, where no filter event is raised.
            RefreshSourceList();

            if (fea != null)
                OnRefreshFilterChanged(fea);

            if (!initPending)
                IsInFilter = false;
        }

        /// <summary>
        /// Updates source based on filter.
        /// </summary>
        internal void RefreshFilterPredicates()
        {
            var predicateList = this.GetVisibleColumnPredicates();
            View.FilterPredicates = predicateList;
            RefreshTable(true);
            int rowcount = SpreadDataTableModelHelper.GetCount(this);
            // Invalidates rows from the filtered count up to RowCount, as the filter methods do.
            base.InvalidateViewsForRange(GridRangeInfo.Rows(rowcount, RowCount));
        }

        /// <summary>
        /// Returns a DataView's underlying table or the DataTable itself. It returns null for any
        /// other source, including null, because "is" is false for null.
        /// </summary>
        private DataTable ExtractDataTable(object dataTableAsItemsSource)
        {
            if (dataTableAsItemsSource is DataView)
                return (dataTableAsItemsSource as DataView).Table;

            if (dataTableAsItemsSource is DataTable)
                return dataTableAsItemsSource as DataTable;

            return null;
        }

        internal DataTable GetSourceDataTable()
        {
            
            // Works only when the source list is a DataTable or DataView.
            IEnumerable dataTableAsItemsSource = SourceList;
            return ExtractDataTable(dataTableAsItemsSource);
        }

        public int SourceListCount
        {
            // Reports 0 while there is no source list; otherwise it returns the columnCount field.
            get
            {
                if (SourceList == null)
                    return 0;
                return columnCount;
            }

            private set
            {
                // The private setter writes only when the value changes.
                if (columnCount != value)
                    columnCount = value;
            }
        }

        /// <summary>
        /// Uses the first attribute that IsDisplayAttribute accepts. displayAttribute is reset to
        /// null first, so it is null when none is found.
        /// </summary>
        private void ReadDisplayAttributes(PropertyDescriptor propDesc, ref bool autoGenerateField, ref bool hasDisplayAttribute, out DisplayAttribute displayAttribute)
        {
            var attr = FunctionalExtensions.ToEnumerable<Attribute>(propDesc.Attributes).FirstOrDefault(IsDisplayAttribute);
            displayAttribute = null;
            if (attr != null)
            {
                displayAttribute = attr as DisplayAttribute;
                hasDisplayAttribute = true;
                // autoGenerateField is overwritten only when the attribute sets AutoGenerateField
                // explicitly; otherwise the caller's value is kept. hasDisplayAttribute is only
                // ever set to true, never cleared.
                var display = displayAttribute.GetAutoGenerateField();
                if (display != null) autoGenerateField = display.Value;
            }
        }

        #endregion
    }
}
