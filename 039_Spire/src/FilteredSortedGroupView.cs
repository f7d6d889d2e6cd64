/*
 * Presents an arbitrary enumerable as a collection view whose items are sorted, filtered and
 * grouped through LINQ queries. Without grouping, RebuildSort keeps QueryableSource as either the
 * raw source or a sorted query over it. With grouping, RebuildSort only enters the root group's
 * scope, and OnRefreshed later builds a filter predicate from the filters on the group
 * descriptions, refills every leaf group and exits that scope. Groups built by
 * CreateGroupsFromNames get their items sorted either as a query by ApplySort or in memory by
 * SortCollection, depending on the active flag, and while updating and active, parallel queries
 * replace plain ones.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Collections.Specialized;
using System.ComponentModel;

using Spire.Linq;
using Spire.Windows.Data;

internal class FilteredSortedGroupView : CollectionViewBase, IToggleable
{
    /// <summary>
    /// Toggled through IToggleable; when true and the view is updating, RebuildSort, ProcessGroups
    /// and CreateGroupsFromNames read the source through GetParallelQuery, and group items are
    /// sorted by ApplySort rather than SortCollection.
    /// </summary>
    bool isActive;

    #region Fields

    /// <summary>
    /// Query that CreateRecordsList enumerates: the raw collection at first, later replaced by
    /// RebuildSort with a sorted query or reset to the plain source.
    /// </summary>
    IQueryable queryableSource;
    #endregion

    #region Ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="FilteredSortedGroupView"/> class.
    /// </summary>
    /// <param name="collection">Collection of Items that has to be visualized.</param>
    public FilteredSortedGroupView(System.Collections.IEnumerable collection) : base(collection)
    {
        // The unsorted source is stored first so a records list can be created before any sort has
        // been built.
        this.QueryableSource = collection.AsQueryable();
        this.MarkForRefresh();
    }

    #endregion

    #region Public Methods

    public bool GetIsActive()
    {
        return this.isActive;
    }

    /// <summary>
    /// Only stores the flag; callers see its effect on the next sort, grouping or refresh pass.
    /// </summary>
    public void SetIsActive(bool value)
    {
        if (this.isActive != value)
        {
            this.isActive = value;
        }
    }

    #endregion

    #region Protected Properties

    protected IQueryable QueryableSource
    {
        get
        {
            return this.queryableSource;
        }
        set
        {
            this.queryableSource = value;
        }
    }

    /// <summary>
    /// Rebuilds the sort first, so the base class handles the change only after QueryableSource, or
    /// the grouped scope, has been updated.
    /// </summary>
    protected override void ApplyCollectionChange(NotifyCollectionChangedEventArgs e)
    {
        this.RebuildSort();
        base.ApplyCollectionChange(e);
    }

    /// <summary>
    /// Sets the order of the ungrouped view; grouped views are sorted per group in ProcessGroups
    /// instead.
    /// </summary>
    protected override void RebuildSort()
    {
        IQueryable queryable;
        if (this.HasGroupDescriptions())
        {
            // The scope entered here is left again in OnRefreshed under the same
            // grouped-and-sorted condition, so the two calls come in pairs.
            if (this.SortDescriptions.Count > 0)
            {
                this.EnsureRootGroup().q();
                IScopedResource scope = this.EnsureRootGroup();
                scope.Enter();
                this.EnsureRootGroup().f();
            }
            // Grouped views return here, leaving QueryableSource as it was.
            return;
        }
        queryable = this.SourceCollection.AsQueryable();
        // No sort descriptions or an empty source both reset to the plain, unordered source, so
        // the sort builders never receive an empty query.
        if (this.SortDescriptions.Count == 0 || queryable.Count() == 0)
        {
            this.QueryableSource = this.SourceCollection.AsQueryable();
            return;
        }
        if (this.GetIsUpdating() && this.GetIsActive())
            queryable = this.SourceCollection.GetParallelQuery(this.GetItemType()).AsQueryable();
        // For example, descriptions [Name asc, Age desc] over three items give a query ordered by
        // Name, then by Age descending.
        this.QueryableSource = this.ApplySort(queryable);
    }

    /// <summary>
    /// Walks the group tree depth-first, refilling every bottom-level group's entries; inner groups
    /// only recurse into their children.
    /// </summary>
    protected virtual void ProcessGroups(List<Group> groups)
    {
        foreach (Group group in groups)
        {
            Group item = group;
            if (!item.IsBottomLevel)
            {
                this.ProcessGroups(item.Groups);
                continue;
            }
            GroupRecordsEntry groupsManager = item.Details as GroupRecordsEntry;
            if (this.SortDescriptions.Count == 0)
            {
                // With no sort descriptions, entries are filled from the unsorted source records,
                // and the loop moves on to the remaining groups.
                groupsManager.FillEntries(groupsManager.SourceRecords(), this.Filter);
                this.EnsureRootGroup().c(item);
                continue;
            }
            // Groups without source records skip the refill but are still passed to the root group
            // below.
            if (groupsManager.SourceRecords() != null)
            {
                IQueryable queryable = QueryableExtensions.a(groupsManager.SourceRecords()).AsQueryable();
                if (this.GetIsUpdating() && this.GetIsActive())
                    queryable = QueryableExtensions.a(groupsManager.SourceRecords()).GetParallelQuery(this.GetItemType()).AsQueryable();
                // Empty record sets are left untouched, so ApplySort only sees non-empty queries.
                if (queryable.Count() > 0)
                {
                    IQueryable sorted = this.ApplySort(queryable);
                    // When CanFilter is false, entries are filled or filtered with a null filter,
                    // so every record is kept.
                    if (this.CanFilter)
                    {
                        // A pending refresh filters the existing entries, with the detached state
                        // passed on; otherwise the entries are filled afresh from the sorted
                        // records.
                        if (this.GetIsRefreshNeeded())
                            groupsManager.FilterEntries(sorted, this.Filter, this.GetIsDetached());
                        else
                            groupsManager.FillEntries(sorted, this.Filter);
                    }
                    else if (this.GetIsRefreshNeeded())
                        groupsManager.FilterEntries(sorted, null, this.GetIsDetached());
                    else
                        groupsManager.FillEntries(sorted, null);
                }
            }
            this.EnsureRootGroup().c(item);
        }
        // A filter set by OnRefreshed is applied to the view once all groups have been refilled.
        if (this.Filter != null)
            this.Refresh();
    }

    /// <summary>
    /// Chains one ordering per sort description: index 0 starts with OrderBy or OrderByDescending
    /// and later indexes add ThenBy or ThenByDescending, so the first description is the primary
    /// key. Each step picks an overload by whether a value expression exists for the property and
    /// whether a custom comparer is registered for it. With no descriptions the input comes back
    /// unchanged.
    /// </summary>
    IQueryable ApplySort(IQueryable processed)
    {
        int index = 0;
        SortDescription sortDescription;
        System.Linq.Expressions.Expression<Func<string, object, object>> lambdaExpression;
        IComparer<object> comparer;
        for (; index < this.SortDescriptions.Count; index++)
        {
            sortDescription = this.SortDescriptions[index];
            // A non-null value expression reads the property through the view's value accessor;
            // otherwise the property is resolved on the item type.
            lambdaExpression = this.GetValueExpression(sortDescription.PropertyName);
            comparer = null;
            // TryGetValue leaves comparer null when no comparer is registered, which selects the
            // default-comparison overloads.
            this.GetPropertyComparers().TryGetValue(sortDescription.PropertyName, out comparer);
            if (sortDescription.Direction == ListSortDirection.Ascending)
            {
                if (index == 0)
                {
                    if (lambdaExpression != null)
                    {
                        if (comparer != null)
                            processed = processed.OrderBy(sortDescription.PropertyName, comparer, lambdaExpression);
                        else
                            processed = processed.OrderBy(sortDescription.PropertyName, lambdaExpression);
                    }
                    else if (comparer != null)
                        processed = processed.OrderBy(sortDescription.PropertyName, comparer, this.GetItemType());
                    else
                        processed = processed.OrderBy(sortDescription.PropertyName, this.GetItemType());
                }
                else if (lambdaExpression != null)
                {
                    if (comparer != null)
                        processed = processed.ThenBy(sortDescription.PropertyName, comparer, lambdaExpression);
                    else
                        processed = processed.ThenBy(sortDescription.PropertyName, lambdaExpression);
                }
                else if (comparer != null)
                    processed = processed.ThenBy(sortDescription.PropertyName, comparer, this.GetItemType());
                else
                    processed = processed.ThenBy(sortDescription.PropertyName, this.GetItemType());
            }
            else if (index == 0)
            {
                if (lambdaExpression != null)
                {
                    if (comparer != null)
                        processed = processed.OrderByDescending(sortDescription.PropertyName, comparer, lambdaExpression);
                    else
                        processed = processed.OrderByDescending(sortDescription.PropertyName, lambdaExpression);
                }
                else if (comparer != null)
                    processed = processed.OrderByDescending(sortDescription.PropertyName, comparer, this.GetItemType());
                else
                    processed = processed.OrderByDescending(sortDescription.PropertyName, this.GetItemType());
            }
            else if (lambdaExpression != null)
            {
                if (comparer != null)
                    processed = processed.ThenByDescending(sortDescription.PropertyName, comparer, lambdaExpression);
                else
                    processed = processed.ThenByDescending(sortDescription.PropertyName, lambdaExpression);
            }
            else if (comparer != null)
                processed = processed.ThenByDescending(sortDescription.PropertyName, comparer, this.GetItemType());
            else
                processed = processed.ThenByDescending(sortDescription.PropertyName, this.GetItemType());
        }
        return processed;
    }

    /// <summary>
    /// The records list enumerates QueryableSource, so its order is whatever the last RebuildSort
    /// left there.
    /// </summary>
    protected override IRecordsList CreateRecordsList()
    {
        IEnumerable enumerable = this.QueryableSource;
        return GroupedRecordsList.Create(enumerable, this);
    }

    /// <summary>
    /// Runs after a refresh: rebuilds or clears the filter first, then refreshes the groups with
    /// that filter and closes the scope opened by RebuildSort.
    /// </summary>
    public override void OnRefreshed()
    {
        IEditableCollectionView editableView = this;
        // An open add or edit transaction is committed before filtering, so the pending item is
        // evaluated with the rest.
        if (editableView.IsAddingNew || editableView.IsEditingItem)
            editableView.CommitEdit();

        // Only group descriptions whose Filters list is non-empty count; with none, the view and
        // page view filters are cleared below.
        bool hasFilters = this.GetGroupDescriptions().Where(GroupedAndContainsFilter).Count() > 0;
        if (hasFilters)
        {
            IQueryable queryable = this.SourceCollection.AsQueryable();
            System.Linq.Expressions.Expression body;
            ParameterExpression parameter;
            this.GeneratePredicate(queryable, out body, out parameter);
            // GeneratePredicate can leave the body null, for example when the source is empty, in
            // which case the previous filter stays in place.
            if (parameter != null && body != null)
            {
                Delegate predicate = System.Linq.Expressions.Expression.Lambda(body, parameter).Compile();
                // The compiled lambda is typed to the element type, so it is called through
                // DynamicInvoke and its boxed result unboxed to bool.
                this.Filter = item => (bool)predicate.DynamicInvoke(item);
                // A detached view does not push its filter to the page view.
                if (this.GetPageView() != null && !this.GetIsDetached())
                    this.GetPageView().Filter = this.Filter;
            }
        }
        else
        {
            this.Filter = null;
            if (this.GetPageView() != null && !this.GetIsDetached())
                this.GetPageView().Filter = null;
        }

        // Grouped views refill their groups here, because RebuildSort returned early for them.
        if (this.HasGroupDescriptions() && this.EnsureRootGroup() != null)
        {
            this.ProcessGroups(this.EnsureRootGroup().Groups);
            this.EnsureRootGroup().w();
            IScopedResource scope = this.EnsureRootGroup();
            // Matches the Enter in RebuildSort, which also happens only when sort descriptions
            // exist.
            if (this.SortDescriptions.Count > 0)
                scope.Exit();
        }
    }

    /// <summary>
    /// Builds one boolean expression from the filters of every filtered column. The first filter
    /// anywhere starts the predicate; within a column, later filters join with AndAlso or OrElse by
    /// their own PredicateType, and each column after the first joins the running result by its
    /// first filter's PredicateType. Example: column A [a1, a2 And] and column B [b1 Or] give (a1
    /// AndAlso a2) Or b1.
    /// </summary>
    void GeneratePredicate(IQueryable processed, out System.Linq.Expressions.Expression commonExpression, out ParameterExpression parameter)
    {
        List<IFilterableColumn> filteredColumns = this.GetGroupDescriptions().Where(ContainsFilter).ToList();
        bool predicateStarted = false;
        commonExpression = null;
        // One parameter is shared by all column predicates, so they can be combined into a single
        // lambda body.
        parameter = QueryableExtensions.Parameter(processed.ElementType);
        foreach (IFilterableColumn filterQueryBuilder in filteredColumns)
        {
            System.Linq.Expressions.Expression<Func<string, object, object>> valueExpression = this.GetValueExpression(filterQueryBuilder.MappingName);
            Delegate valueGetter = null;
            if (valueExpression != null)
                valueGetter = valueExpression.Compile();
            Type valueType = null;
            // With a value accessor, the runtime type of the first item's value is used as the
            // value type; an empty source skips the column.
            if (valueExpression != null)
            {
                IEnumerator enumerator = processed.GetEnumerator();
                if (!enumerator.MoveNext())
                    continue;
                Func<string, object, object> getValue = valueExpression.Compile();
                object value = getValue.DynamicInvoke(filterQueryBuilder.MappingName, enumerator.Current);
                valueType = value != null ? value.GetType() : null;
            }
            System.Linq.Expressions.Expression expression = null;
            for (int index1 = 0; index1 < filterQueryBuilder.Filters.Count; index1++)
            {
                FilterPredicate filterPredicate = filterQueryBuilder.Filters[index1];
                bool handled = false;
                // Every later filter in a column takes the first filter's FilterBehavior, and this
                // also changes the stored filter objects.
                if (index1 != 0)
                    filterQueryBuilder.Filters[index1].FilterBehavior = filterQueryBuilder.Filters[0].FilterBehavior;
                // predicateStarted is shared across columns, so only the very first filter
                // processed takes this branch.
                if (!predicateStarted)
                {
                    if (processed.Count() > 0)
                    {
                        // A null or empty filter value starts the predicate without producing an
                        // expression.
                        if (filterPredicate.FilterValue != null && filterPredicate.FilterValue.ToString() != string.Empty)
                        {
                            if (valueExpression != null)
                                expression = processed.Predicate(parameter, filterQueryBuilder.MappingName, filterPredicate.FilterValue, valueType, filterPredicate.FilterType, filterPredicate.FilterBehavior, filterPredicate.IsCaseSensitive, processed.ElementType, valueGetter);
                            else
                                expression = processed.Predicate(parameter, filterQueryBuilder.MappingName, filterPredicate.FilterValue, filterPredicate.FilterType, filterPredicate.FilterBehavior, filterPredicate.IsCaseSensitive, processed.ElementType);
                        }
                        // handled stops the last-filter step below from combining the starting
                        // filter with itself.
                        predicateStarted = true;
                        handled = true;
                    }
                }
                else if (filterPredicate.PredicateType == PredicateType.And)
                {
                    System.Linq.Expressions.Expression predicate;
                    if (valueExpression != null)
                        predicate = processed.Predicate(parameter, filterQueryBuilder.MappingName, filterPredicate.FilterValue, valueType, filterPredicate.FilterType, filterPredicate.FilterBehavior, filterPredicate.IsCaseSensitive, processed.ElementType, valueGetter);
                    else
                        predicate = processed.Predicate(parameter, filterQueryBuilder.MappingName, filterPredicate.FilterValue, filterPredicate.FilterType, filterPredicate.FilterBehavior, filterPredicate.IsCaseSensitive, processed.ElementType);
                    if (expression != null)
                        expression = expression.AndAlsoPredicate(predicate);
                    else
                        expression = predicate;
                }
                else if (filterPredicate.PredicateType == PredicateType.Or)
                {
                    System.Linq.Expressions.Expression predicate;
                    if (valueExpression != null)
                        predicate = processed.Predicate(parameter, filterQueryBuilder.MappingName, filterPredicate.FilterValue, valueType, filterPredicate.FilterType, filterPredicate.FilterBehavior, filterPredicate.IsCaseSensitive, processed.ElementType, valueGetter);
                    else
                        predicate = processed.Predicate(parameter, filterQueryBuilder.MappingName, filterPredicate.FilterValue, filterPredicate.FilterType, filterPredicate.FilterBehavior, filterPredicate.IsCaseSensitive, processed.ElementType);
                    if (expression != null)
                        expression = expression.OrElsePredicate(predicate);
                    else
                        expression = predicate;
                }

                // At a column's last filter, its combined expression either becomes the common
                // expression (first column) or joins it by the first filter's PredicateType.
                if (index1 == filterQueryBuilder.Filters.Count - 1 && !handled)
                {
                    if (filterQueryBuilder == filteredColumns.FirstOrDefault())
                    {
                        commonExpression = expression;
                    }
                    else
                    {
                        PredicateType predicateType = filterQueryBuilder.Filters[0].PredicateType;
                        if (predicateType == PredicateType.And)
                            commonExpression = commonExpression.AndPredicate(expression);
                        else if (predicateType == PredicateType.Or)
                            commonExpression = commonExpression.OrPredicate(expression);
                    }
                }
                // Covers a column whose only filter started the predicate, where the step above
                // was skipped.
                if (commonExpression == null && expression != null)
                    commonExpression = expression;
            }
        }
    }

    /// <summary>
    /// Copies the sort descriptions except those whose property is also a
    /// PropertyGroupDescription's property; sorting by [Country, Name] while grouping by Country
    /// yields [Name].
    /// </summary>
    SortDescriptionCollection CreateNewSortDescription()
    {
        PropertyGroupDescription propertyGroupDescription;
        var sortDescriptionCollection = new SortDescriptionCollection();
        using (IEnumerator<SortDescription> enumerator = this.SortDescriptions.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                SortDescription desc = enumerator.Current;
                propertyGroupDescription = this.GroupDescriptions.OfType<PropertyGroupDescription>().FirstOrDefault(groupDescription => groupDescription.PropertyName == desc.PropertyName);
                if (propertyGroupDescription == null)
                    sortDescriptionCollection.Add(new SortDescription(desc.PropertyName, desc.Direction));
            }
        }
        return sortDescriptionCollection;
    }

    /// <summary>
    /// Builds the group keys for the given alias names and sorts the items inside each group.
    /// </summary>
    protected override IEnumerable<GroupKey> CreateGroupsFromNames(string[] aliasNames)
    {
        List<GroupKey> groups = null;
        SortDescriptionCollection descriptionCollection = this.CreateNewSortDescription();
        // The grouping context is built from the reduced sort descriptions and is passed down as
        // the comparer for group contents.
        CollectionGroupingContext groupComparer = new CollectionGroupingContext(descriptionCollection, this.GetItemPropertyDescriptors(), this.Adapter, this.GetPropertyComparers(), this.Culture, this.GetValueFunc(string.Empty));
        IQueryable query = this.QueryableSource.AsQueryable();
        if (this.GetIsUpdating() && this.GetIsActive())
        {
            query = this.SourceCollection.GetParallelQuery(this.GetItemType()).AsQueryable();
        }

        Func<string, System.Linq.Expressions.Expression> pred = new Func<string, System.Linq.Expressions.Expression>(this.BuildLambdaExpression);
        // If any property group description has a converter, keys are computed through group
        // converter expressions; otherwise through the plain value expressions.
        if (this.GroupDescriptions.OfType<PropertyGroupDescription>().FirstOrDefault(HasConverter) == null)
            pred = new Func<string, System.Linq.Expressions.Expression>(this.BuildValueExpression);
        groups = QueryableExtensions.a(query, this.GetItemType(), pred, aliasNames).ToList();
        // Items are sorted only when some sort description is not also a grouping property;
        // sorting only by the grouped property leaves items in query order.
        if (descriptionCollection.Count > 0)
        {
            foreach (GroupKey group in groups)
            {
                if (group.SubGroups != null)
                    group.SubGroups = this.EvaluateGroupCollection(group.SubGroups, groupComparer);
                else if (!this.GetIsActive())
                    group.Items = this.SortCollection(group.Items, groupComparer);
                else
                    group.Items = this.ApplySort(group.Items.AsQueryable());
            }
        }
        return groups;
    }

    /// <summary>
    /// Materializes the items and sorts them in memory with a SortComparer2 built from all sort
    /// descriptions.
    /// </summary>
    List<object> SortCollection(IEnumerable collection, IComparer<object> comparer)
    {
        IValueComparer valueProvider = this.GetRecordSet();
        // Each value comes from the record set's comparable value when that is non-null, otherwise
        // from the view's value function, and is null when neither is available.
        SortComparer2 groupPropertyComparer = new SortComparer2(this.SortDescriptions, this.GetPropertyComparers(), this.Culture, (x, property) =>
        {
            if (valueProvider != null)
            {
                object value = valueProvider.GetComparableValue(x, property);
                if (value != null)
                    return value;
            }
            Func<string, object, object> func = this.GetValueFunc(property);
            if (func != null)
                return func(property, x);
            return (object)null;
        });
        List<object> objectList = new List<object>();
        foreach (object current in collection)
        {
            objectList.Add(current);
        }
        objectList.Sort(groupPropertyComparer);
        return objectList;
    }

    /// <summary>
    /// Recurses through nested groups, sorting the items only of groups without subgroups.
    /// </summary>
    IEnumerable<GroupKey> EvaluateGroupCollection(IEnumerable<GroupKey> query, IComparer<object> groupComparer)
    {
        // The sequence is materialized once, so the GroupKey objects changed in the loop are the
        // same ones returned.
        var enumerable = query.ToList();
        foreach (GroupKey collectionViewGroup in enumerable)
        {
            if (collectionViewGroup.SubGroups != null)
            {
                collectionViewGroup.SubGroups = this.EvaluateGroupCollection(collectionViewGroup.SubGroups, groupComparer);
            }
            else if (this.SortDescriptions.Count > 0)
            {
                if (!this.GetIsActive())
                    collectionViewGroup.Items = this.SortCollection(collectionViewGroup.Items, groupComparer);
                else
                    collectionViewGroup.Items = this.ApplySort(collectionViewGroup.Items.AsQueryable());
            }
        }
        return enumerable;
    }
    #endregion

    #region Dispose
    public override void Dispose()
    {
        base.Dispose();
        // The query reference is dropped after the base cleanup so the disposed view no longer
        // holds the source.
        this.QueryableSource = null;
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// True only when Filters is non-null and contains at least one filter.
    /// </summary>
    private static bool GroupedAndContainsFilter(IFilterableColumn item)
    {
        if (item.Filters != null)
        {
            return item.Filters.Count > 0;
        }
        return false;
    }

    private static bool ContainsFilter(IFilterableColumn item)
    {
        if (item.Filters != null)
        {
            return item.Filters.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Used as the key selector when a group description has a converter.
    /// </summary>
    private System.Linq.Expressions.Expression BuildLambdaExpression(string propertyName)
    {
        return base.BuildGroupConverterExpression(propertyName);
    }

    private static bool HasConverter(PropertyGroupDescription groupDescription)
    {
        return groupDescription.Converter != null;
    }

    /// <summary>
    /// Used as the key selector when no group description has a converter.
    /// </summary>
    private System.Linq.Expressions.Expression BuildValueExpression(string field)
    {
        return this.GetValueExpression(field);
    }
    #endregion
}
