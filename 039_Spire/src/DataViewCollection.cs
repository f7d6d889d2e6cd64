/*
 * Adapts a DataView, or a DataTable wrapped as one, to a grouped, sorted and filtered collection
 * view. Source change notifications update the record list and are raised again with matching
 * actions and indexes. Sorting and filtering are pushed down to the DataView's Sort and RowFilter
 * strings, built from SortDescriptions and the filter predicates of filterable columns. When group
 * descriptions exist, RebuildSort enters the root group's scope and rebuilds the groups, and
 * OnRefreshed applies the filter, rebuilds the groups again and exits that scope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Spire.Linq;
using Spire.Linq.Data;
using Spire.Windows.Data;

internal class DataViewCollection : CollectionViewBase
{
    /// <summary>
    /// The DataView that Sort and RowFilter are written to; it is set only through InitializeView.
    /// </summary>
    private DataView _view;

    public DataViewCollection(IEnumerable source)
        : base(source)
    {
        InitializeView(source);
        this.MarkForRefresh();
    }

    private void InitializeView(IEnumerable source)
    {
        DataView view;
        // A DataView source is used as is and a DataTable is wrapped with AsDataView; any other
        // source throws InvalidOperationException, so construction fails.
        if (source is DataView)
            view = source as DataView;
        else if (source is DataTable)
        {
            var table = source as DataTable;
            view = table.AsDataView();
        }
        else
            throw new InvalidOperationException("这里没有注册的视图类型,");

        SetView(view);
    }

    protected override void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    // Only NewItems[0] is handled: its entry is appended when the index is at or
                    // past the current count, and inserted at that index otherwise.
                    var recordEntry = this.Records().GetEntry(e.NewItems[0]);
                    int index = e.NewStartingIndex;
                    {
                        if (index >= GetCount())
                            this.Records().Add(recordEntry);
                        else
                            this.Records().Insert(index, recordEntry);
                    }
                    this.OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        recordEntry.Data, index));
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                {
                    // When the removed row is the current item, the current item is refreshed
                    // before the record goes; SyncCurrentPosition afterwards realigns the position
                    // with the shorter list.
                    if (e.OldStartingIndex == this.CurrentPosition)
                        this.RefreshCurrentItem();
                    this.Records().RemoveAt(e.OldStartingIndex);
                    // The Remove notification carries an empty item list and only the old index.
                    this.OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        new List<object>(), e.OldStartingIndex));
                    this.SyncCurrentPosition();
                    break;
                }
            case NotifyCollectionChangedAction.Replace:
                {
                    // Replace keeps the existing entry at the old index and only swaps its Data,
                    // so the entry object and its position stay the same.
                    var recordEntry = this.Records()[e.OldStartingIndex];
                    recordEntry.Data = e.NewItems[0];
                    OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        e.NewItems[0], e.OldItems[0], e.OldStartingIndex));
                }
                break;
            case NotifyCollectionChangedAction.Move:
                {
                    // A move is reported as a Remove at the old index followed by an Add at the
                    // new index, reusing the same entry for both.
                    var recordEntry = this.Records().GetEntry(e.NewItems[0]);
                    this.Records().RemoveAt(e.OldStartingIndex);
                    OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        recordEntry.Data, e.OldStartingIndex));
                    this.Records().Insert(e.NewStartingIndex, recordEntry);
                    OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        recordEntry.Data, e.NewStartingIndex));
                }
                break;
            case NotifyCollectionChangedAction.Reset:
                {
                    // Reset empties the record list and rebuilds it from the source before passing
                    // the original event on.
                    if (this.Records() != null)
                        this.Records().Clear();
                    this.RebuildRecords();
                    OnSourceCollectionChanged2(e);
                    break;
                }
            default: break;
        }
    }

    protected override void OnSourceCollectionChanged2(object sender, NotifyCollectionChangedEventArgs e)
    { }

    public DataView GetView()
    {
        return _view;
    }

    private void SetView(DataView value)
    {
        _view = value;
    }

    #region Override methods.

    protected override void ApplyCollectionChange(NotifyCollectionChangedEventArgs e)
    {
        // The view is re-sorted or regrouped first, and only then does the base class apply the
        // change.
        this.RebuildSort();
        base.ApplyCollectionChange(e);
    }

    protected override void RebuildSort()
    {
        // With grouping, the groups are rebuilt instead of setting the view's Sort, and the method
        // returns early.
        if (this.HasGroupDescriptions())
        {
            this.EnsureRootGroup().ClearCache();
            IScopedResource scope = this.EnsureRootGroup();
            // This Enter is matched by the Exit in OnRefreshed, after OnRefreshed has rebuilt the
            // groups.
            scope.Enter();
            this.BuildGroups(this.EnsureRootGroup().Groups, string.Empty, 0);
            this.EnsureRootGroup().RefreshSummaries();
            return;
        }
        // An empty view keeps its current Sort; otherwise Sort is replaced with the string from
        // GetOrderBy.
        if (this.GetView().Count == 0) return;
        this.GetView().Sort = GetOrderBy();
    }

    /// <summary>
    /// Walks the group tree depth first. propertyNames[depth] is evaluated for every group, so
    /// depth must stay below the number of PropertyGroupDescriptions. Bottom-level groups get a new
    /// DataView over the same table, with filterItem as row filter, the current Sort and only
    /// current rows; its rows fill the group's GroupRecordsEntry and then the group summary is
    /// updated. Other groups recurse into their children with depth + 1.
    /// </summary>
    protected virtual void BuildGroups(List<Group> groups, string parent, int depth)
    {
        string[] propertyNames = this.GroupDescriptions.OfType<PropertyGroupDescription>().Select(pgd => pgd.PropertyName).ToArray();
        int length = propertyNames.GetLength(0);

        string filterItem = string.Empty;
        foreach (Group item in groups)
        {
            if (item.Key is DateTime)
                filterItem = parent + String.Format(string.Empty,
                    ((DateTime)item.Key).ToString(CultureInfo.InvariantCulture.DateTimeFormat), propertyNames[depth]);
            else if (item.Key == null || item.Key is DBNull)
                filterItem = parent + String.Format(string.Empty, item.Key, propertyNames[depth]);
            else
                filterItem = parent + String.Format(string.Empty, item.Key, propertyNames[depth]);

            if (item.IsBottomLevel)
            {
                var recordEntry = item.Details as GroupRecordsEntry;
                DataView viewItem = new DataView(this.GetView().Table, filterItem, this.GetView().Sort, DataViewRowState.CurrentRows);
                // With sort descriptions, the sub-view is sorted by GetOrderBy before filling;
                // without them, the Sort passed to its constructor applies.
                if (this.SortDescriptions.Count != 0)
                {
                    IEnumerable source = QueryDataSet(viewItem);
                    recordEntry.FillEntries(source, null);
                }
                else
                    recordEntry.FillEntries(viewItem, null);
                this.EnsureRootGroup().UpdateGroupSummary(item);
            }

            else
            {
                filterItem += string.Empty;
                this.BuildGroups(item.Groups, filterItem, depth + 1);
            }
        }
    }

    /// <summary>
    /// Sets Sort on the passed view itself and returns that same view.
    /// </summary>
    private IEnumerable QueryDataSet(DataView view)
    {
        view.Sort = GetOrderBy();
        return view;
    }

    /// <summary>
    /// The first sort description starts the expression with OrderBy or OrderByDescending, and each
    /// later one is appended with ThenBy or ThenByDescending. For example, [Name ascending, Age
    /// descending] gives OrderBy("", "Name") and then ThenByDescending of that result with "Age".
    /// No descriptions give string.Empty.
    /// </summary>
    private string GetOrderBy()
    {
        string orderby = string.Empty;
        SortDescriptions.IterateIndex((index, item) =>
        {
            if (index == 0)
                orderby = item.Direction == ListSortDirection.Ascending ?
                    DataSetExtensions.OrderBy(orderby, item.PropertyName) :
                    DataSetExtensions.OrderByDescending(orderby, item.PropertyName);
            else
                orderby = item.Direction == ListSortDirection.Ascending ?
                    DataSetExtensions.ThenBy(orderby, item.PropertyName) :
                    DataSetExtensions.ThenByDescending(orderby, item.PropertyName);
        });
        return orderby;
    }

    /// <summary>
    /// Without grouping, the list is built over the DataView itself. With grouping, the root
    /// group's nodes are enumerated and only the Data of RecordEntry nodes is kept, in enumeration
    /// order, as a queryable list.
    /// </summary>
    protected override IRecordsList CreateRecordsList()
    {
        IEnumerable queryable = this.GetView();
        if (this.HasGroupDescriptions())
        {
            var items = new List<object>();
            foreach (NodeEntry g in this.EnsureRootGroup())
                if (g is RecordEntry) items.Add(((RecordEntry)g).Data);
            queryable = items.AsQueryable();
        }
        return GroupedRecordsList.Create(queryable, this);
    }

    private DataTable InternalGetSourceDataTable()
    {
        // A DataView source is copied into a new table with ToTable; any other source goes through
        // an 'as' cast, so anything that is not a DataTable yields null.
        if (this.SourceCollection is DataView)
            return ((DataView)this.SourceCollection).ToTable();
        return this.SourceCollection as DataTable;
    }

    protected override IEnumerable<GroupKey> CreateGroupsFromNames(string[] names)
    {
        // Group keys for the given property names are computed over the current view, so they
        // reflect its filter.
        DataView view = GetView();
        IEnumerable<GroupKey> types = Spire.Linq.QueryableExtensions.GetGroupKeys(view, names);
        return types;
    }

    public override void OnRefreshed()
    {
        // filterCleared is true only when the view had a non-empty RowFilter and the new where
        // clause is empty; only then are the records rebuilt after the filter is applied.
        string filter = this.GetWhereClause();
        bool filterCleared = false;
        if (GetView().RowFilter != string.Empty)
        {
            if (filter == string.Empty)
                filterCleared = true;
        }

        GetView().RowFilter = filter;
        if (filterCleared)
            this.RebuildRecords();
        // With grouping, groups are rebuilt under the new filter and the root group scope entered
        // in RebuildSort is exited.
        if (this.HasGroupDescriptions() && this.EnsureRootGroup() != null)
        {
            this.BuildGroups(this.EnsureRootGroup().Groups, string.Empty, 0);
            IScopedResource scope = this.EnsureRootGroup();
            scope.Exit();
        }
    }

    /// <summary>
    /// Returns a new view over the source's table with the same RowFilter and Sort, limited to
    /// current rows.
    /// </summary>
    private DataView CreateDataView(IEnumerable items, DataView source)
    {
        return new DataView(source.Table, source.RowFilter, source.Sort, DataViewRowState.CurrentRows);
    }

    /// <summary>
    /// Starts from the columns returned by GetGroupDescriptions and keeps those with at least one
    /// filter. For example, Age with [&gt; 30, then Or &lt; 10] gives Predicate for the first, then
    /// OrPredicate and Predicate for the second.
    /// </summary>
    private string GetWhereClause()
    {
        string whereClause = string.Empty;
        ObservableCollection<IFilterableColumn> filterCriterias = this.GetGroupDescriptions();
        List<IFilterableColumn> fisFilterCriterias =
            filterCriterias.Where(p => p.Filters != null && p.Filters.Count > 0).ToList();
        bool hasPredicate = false;
        foreach (IFilterableColumn item in fisFilterCriterias)
            foreach (Spire.Windows.Data.FilterPredicate predicate in item.Filters)
            {
                // Predicates whose value is null or whose ToString is empty are skipped and never
                // start or join the clause.
                if (predicate.FilterValue == null || predicate.FilterValue.ToString() == "")
                    continue;
                // The first kept predicate starts the clause and its own PredicateType is ignored;
                // each later one is joined by AND or OR according to its PredicateType, and one
                // with neither type is dropped.
                if (!hasPredicate)
                {
                    whereClause = DataSetExtensions.Predicate(whereClause, item.MappingName, predicate.FilterValue, predicate.FilterType);
                    hasPredicate = true;
                }
                else if (predicate.PredicateType == PredicateType.And)
                {
                    whereClause = DataSetExtensions.AndPredicate(whereClause);
                    whereClause = DataSetExtensions.Predicate(whereClause, item.MappingName, predicate.FilterValue, predicate.FilterType);
                }
                else if (predicate.PredicateType == PredicateType.Or)
                {
                    whereClause = DataSetExtensions.OrPredicate(whereClause);
                    whereClause = DataSetExtensions.Predicate(whereClause, item.MappingName, predicate.FilterValue, predicate.FilterType);
                }
            }
        return whereClause;
    }
    #endregion
}
