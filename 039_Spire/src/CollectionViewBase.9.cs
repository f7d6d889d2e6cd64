/*
 * Supplies the query, summary-row, unbound-value and group-description members of a partial
 * collection view, plus small helper types for its sorting, grouping and summary logic. A field's
 * value accessor is chosen in a fixed order: the attached unbound source first, then a grouped
 * accessor, then a custom-type accessor, then property-descriptor access. BeginInit and EndInit
 * bracket deferred refreshing through a disposable handle that calls back into the view when it is
 * disposed. The item-type, interface and XML checks look only at the first item of the source
 * collection, or at the item type.
 */
using Spire.Windows.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

#region CollectionViewBase

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    #region methods for 查询相关

    /// <summary>
    /// 重新分组
    /// </summary>
    public void Regroup()
    {
        // Work happens only while summaries are marked dirty. The flag is cleared before the
        // record count is checked, so an empty view also clears it, and later calls return at once
        // until something sets it again.
        if (!SummaryDirty)
            return;
        this.SummaryDirty = false;
        if (Records().Count <= 0)
            return;
        // The view is refreshed before any groups are walked, so the root group is built from the
        // current records. If no root group exists after the refresh, the method stops.
        this.RefreshView();
        if (EnsureRootGroup() == null)
            return;
        // Each top-level group of the root group is handed back to the root group, one at a time.
        foreach (var item in EnsureRootGroup().Groups)
            EnsureRootGroup().c(item);
    }

    /// <summary>
    /// 是否进行了排序或过滤
    /// </summary>
    protected Boolean HasActiveSortOrFilter()
    {
        // Returns true when either a sort comparer or a filter predicate is set, and false only
        // when both are null.
        if (this.GetSortComparer() != null)
            return true;
        return (GetFilter() != null);
    }

    public Boolean IsDeferred()
    {
        return isDeferred;
    }

    /// <summary>
    /// Only stores the flag; setting it does not refresh the view.
    /// </summary>
    public void SetDeferred(Boolean value)
    {
        isDeferred = value;
    }

    /// <summary>
    /// 自定义排序规则
    /// </summary>
    protected System.Collections.Generic.IComparer<object> GetSortComparer()
    {
        return sortComparer;
    }

    /// <summary>
    /// 过滤规则
    /// </summary>
    protected System.Predicate<object> GetFilter()
    {
        return filter2;
    }

    /// <summary>
    /// 设置过滤规则
    /// </summary>
    /// <param name="value"></param>
    protected void SetFilter(System.Predicate<object> value)
    {
        filter2 = value;
    }
    #endregion

    #region SummaryRow

    /// <summary>
    /// 获取Summary行
    /// </summary>
    /// <returns></returns>
    public ISummaryRow GetSummaryRow()
    {
        return summaryRow;
    }

    /// <summary>
    /// 设置Summary行
    /// </summary>
    /// <param name="value"></param>
    public void SetSummaryRow(Spire.Windows.Data.ISummaryRow value)
    {
        summaryRow = value;
    }

    /// <summary>
    /// 获取TopSummaryRows
    /// </summary>
    /// <returns></returns>
    public System.Collections.ObjectModel.ObservableCollection<Spire.Windows.Data.ISummaryRow> GetTopSummaryRows()
    {
        return groupSummaryRows;
    }

    /// <summary>
    /// 获取BottomSummaryRows
    /// </summary>
    /// <returns></returns>
    public System.Collections.ObjectModel.ObservableCollection<Spire.Windows.Data.ISummaryRow> GetBottomSummaryRows()
    {
        return bottomSummaryRows;
    }

    #endregion

    #region bind expression

    /// <summary>
    /// 获取外部绑定的行为
    /// </summary>
    /// <param name="fieldName"></param>
    /// <returns></returns>
    public virtual Func<string, object, object> GetValueFunc(string fieldName)
    {
        // An accessor from the unbound source wins whenever it is non-null. Otherwise the first
        // matching view state decides. For example, if the unbound source gives null for "Price"
        // and the view is grouped, the grouped accessor is returned. A null result means none of
        // the four sources applied.
        var unboundExpressionFunc = (Func<string, object, object>)null;
        if (this.unboundSource != null)
        {
            unboundExpressionFunc = this.unboundSource.GetValueFunc(fieldName);
            if (unboundExpressionFunc != null)
                return unboundExpressionFunc;
        }
        if (this.isGrouped)
            return this.CreateTypedListAccessor(fieldName);
        if (this.ReadIsCustomType())
            return this.GetUnboundAccessor(fieldName);
        if (this.CheckSourceAttributes())
            return this.GetDescriptorAccessor(fieldName);
        return null;
    }

    /// <summary>
    /// 获取外部绑定的行为
    /// </summary>
    /// <param name="fieldName"></param>
    /// <returns></returns>
    public virtual System.Linq.Expressions.Expression<System.Func<string, object, object>> GetValueExpression(string fieldName)
    {
        // Uses the same order of checks as GetValueFunc, so the delegate and expression-tree paths
        // resolve a field through the same source. A change to one order should be made in the
        // other as well.
        var logicalExpression = (System.Linq.Expressions.Expression<System.Func<string, object, object>>)null;
        if (this.unboundSource != null)
        {
            logicalExpression = this.unboundSource.GetValueExpression(fieldName);
            if (logicalExpression != null)
                return logicalExpression;
        }
        if (this.isGrouped)
            return this.BuildTypedListExpression(fieldName);
        if (this.ReadIsCustomType())
            return this.BuildUnboundExpression(fieldName);
        if (this.CheckSourceAttributes())
            return this.BuildDescriptorExpression(fieldName);
        return null;
    }

    /// <summary>
    /// 设置绑定行为
    /// </summary>
    /// <param name="unboundExpressionFunc"></param>
    public void SetUnboundSource(Spire.Windows.Data.IUnboundExpressionFunc unboundExpressionFunc)
    {
        // Passing null makes both value resolvers skip the unbound source and fall through to the
        // view's own accessors.
        unboundSource = unboundExpressionFunc;
    }
    #endregion

    #region GroupDescriptions

    public System.Collections.ObjectModel.ObservableCollection<IFilterableColumn> GetGroupDescriptions()
    {
        return groupDescriptions;
    }

    public void SetGroupDescriptions(System.Collections.ObjectModel.ObservableCollection<IFilterableColumn> value)
    {
        // The comparison is by reference. Assigning the same collection instance does nothing,
        // while a different instance with identical contents still triggers the change handling.
        if ((object)this.groupDescriptions != (object)value)
        {
            this.groupDescriptions = value;
            this.OnGroupDescriptionsChanged();
        }
    }

    private void OnGroupDescriptionsChanged()
    {
        // Any deferRefreshCount of zero or more skips the refresh here, so the new descriptions
        // take effect only through a later refresh.
        if (deferRefreshCount > -1)
            return;
        // A null description collection triggers nothing. Otherwise OnRefreshed runs before the
        // view is rebuilt.
        if (GetGroupDescriptions() != null)
        {
            OnRefreshed();
            RefreshView();
        }
    }

    #endregion

    #region 获取信息

    public System.Collections.ObjectModel.ObservableCollection<CachedItem> GetSortDescriptions()
    {
        return cachedItems;
    }

    public System.Boolean ResolveItemTypeMatch()
    {
        // isDirty marks that the item type has already been inspected, and the result is cached
        // from then on. An empty source returns false without setting the mark, so a later call
        // checks again. A null first item sets the mark but leaves isItemTypeKnown at its earlier
        // value.
        if (!this.isDirty)
        {
            var enumerator = SourceCollection.GetEnumerator();
            if (!enumerator.MoveNext())
                return false;
            var current = enumerator.Current;
            if (current != null)
            {
                this.isItemTypeKnown = DynamicMemberAccessor.IsDynamicObjectType(current.GetType());
                // An item type with this specific full name is treated as not dynamic, even when
                // the dynamic-object check passed.
                if (GetItemType() != null && GetItemType().FullName == "ArcGIS.Desktop.Mapping.RecordStore")
                    this.isItemTypeKnown = false;
            }
            this.isDirty = true;
        }
        return this.isItemTypeKnown;
    }

    /// <summary>
    /// 是否来自xml
    /// </summary>
    public System.Boolean HasXmlElementItems()
    {
        // Unlike the item-type check, this result is not cached: every call re-reads the first
        // item. An empty source returns false, and a null first item returns the previous result
        // unchanged.
        var enumerator = SourceCollection.GetEnumerator();
        if (!enumerator.MoveNext())
            return false;
        var item = enumerator.Current;
        if (item != null)
            containsXmlElements = item is System.Xml.XmlElement;
        return this.containsXmlElements;
    }

    /// <summary>
    /// 判断是否为接口
    /// </summary>
    public System.Boolean IsInterfaceType()
    {
        // The flag can only be turned on. Once an interface item type has been seen, later calls
        // return true even if the item type changes.
        if (GetItemType() != null && GetItemType().IsInterface)
            isInterfaceType = true;
        return isInterfaceType;
    }

    /// <summary>
    /// 获取PropertyDescriptorCollection
    /// </summary>
    /// <returns></returns>
    public System.ComponentModel.PropertyDescriptorCollection GetItemPropertyDescriptors()
    {
        // Descriptors are resolved from the source collection on first request only. Later calls
        // return what ReadItemProperties holds.
        if (itemProperties == null)
            ResolveItemProperties(SourceCollection);
        return this.ReadItemProperties();
    }

    #endregion

    #region RecordsList

    /// <summary>
    /// BeginInit
    /// </summary>
    public void BeginInit()
    {
        // BeginInit and EndInit are meant to be paired. The handle stored here applies the
        // deferred refresh when EndInit disposes it.
        deferRefreshScope = DeferRefresh();
    }

    /// <summary>
    /// EndInit
    /// </summary>
    public void EndInit()
    {
        // The field is not cleared, so a second EndInit disposes the same handle again. That call
        // does nothing, because the handle has already dropped its owner.
        if (deferRefreshScope != null)
            deferRefreshScope.Dispose();
    }

    public IValueComparer GetRecordSet()
    {
        return Adapter;
    }

    /// <summary>
    /// 获取RecordEntry
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public virtual RecordEntry FindRecordEntry(System.Object item)
    {
        // The base view always returns null, so callers get an entry only from a class that
        // overrides this method.
        return (RecordEntry)null;
    }

    public System.Collections.Generic.IComparer<Spire.Windows.Data.Group> GetGroupComparer()
    {
        return groupComparer;
    }

    public void SetGroupComparer(System.Collections.Generic.IComparer<Spire.Windows.Data.Group> value)
    {
        groupComparer = value;
    }

    #endregion

    #region static util

    /// <summary>
    /// Adapter receives the item (A_1) first and the field name (A_0) second. GetRecordsFieldValue
    /// takes the same two values in the opposite parameter order.
    /// </summary>
    private Object GetFieldValue(System.String A_0, System.Object A_1)
    {
        return Adapter.GetComparableValue(A_1, A_0);
    }

    private static System.Collections.Generic.IEnumerable<ISummaryColumnDescriptor> GetSummaryColumns(
        global::Spire.Windows.Data.ISummaryRow A_0)
    {
        return A_0.SummaryColumns;
    }

    private static ISummaryColumnDescriptor SelectSummaryColumn(
        global::Spire.Windows.Data.ISummaryRow A_0,
        ISummaryColumnDescriptor A_1)
    {
        return A_1;
    }

    static ISummaryColumnDescriptor IdentityColumn(ISummaryColumnDescriptor A_0)
    {
        return A_0;
    }

    private static System.Collections.Generic.IEnumerable<ISummaryColumnDescriptor> EnumerateSummaryColumns(global::Spire.Windows.Data.ISummaryRow A_0)
    {
        return A_0.SummaryColumns;
    }

    private static ISummaryColumnDescriptor ChooseSummaryColumn(Spire.Windows.Data.ISummaryRow A_0,
        ISummaryColumnDescriptor A_1)
    {
        return A_1;
    }

    private static System.String GetGroupPropertyName(PropertyGroupDescription A_0)
    {
        return A_0.PropertyName;
    }

    /// <summary>
    /// Returns null instead of failing when no record set is attached.
    /// </summary>
    private Object GetRecordsFieldValue(System.Object A_0, System.String A_1)
    {
        var recordList = this.GetRecordSet();
        if (recordList == null)
            return null;
        return recordList.GetComparableValue(A_0, A_1);
    }

    /// <summary>
    /// Uses reference equality on object, so only the very instance held in addingNewItem matches,
    /// not an equal copy.
    /// </summary>
    private bool IsMatchingData(RecordEntry A_0)
    {
        return A_0.Data == addingNewItem;
    }

    /// <summary>
    /// A null Filters collection counts the same as an empty one: there is no active filter.
    /// </summary>
    private static bool HasActiveFilters(IFilterableColumn A_0)
    {
        if (A_0.Filters != null)
            return A_0.Filters.Count > 0;
        return false;
    }

    private static object GetRecordData(RecordEntry A_0)
    {
        return A_0.Data;
    }

    private static object GetEntryData(Spire.Windows.Data.RecordEntry A_0)
    {
        return A_0.Data;
    }

    #endregion

    #region nested types

    /// <summary>
    /// Disposing applies the owner's deferred refresh once. Clearing the owner makes any repeated
    /// Dispose call do nothing.
    /// </summary>
    private class DeferRefreshHandle : IDisposable
    {
        private CollectionViewBase owner;
        public DeferRefreshHandle(CollectionViewBase owner)
        {
            this.owner = owner;
        }
        public void Dispose()
        {
            if (owner != null)
            {
                owner.ApplyDeferredRefresh();
                owner = null;
            }
        }
    }

    /// <summary>
    /// Orders items by an integer position. RecordEntry wrappers are unwrapped to their Data first.
    /// An item that object.Equals groupValue gets groupIndex; any other item gets the integer the
    /// records list returns for it. The result is the difference, so positions 3 and 7 give -4,
    /// which places x first.
    /// </summary>
    private class GroupComparer2 : IComparer<object>
    {
        private Spire.Windows.Data.IRecordsList recordsList;
        private int groupIndex;
        private object groupValue;

        internal GroupComparer2(Spire.Windows.Data.IRecordsList A_0, object A_1, int A_2)
        {
            this.recordsList = A_0;
            this.groupValue = A_1;
            this.groupIndex = A_2;
        }
        public int Compare(object x, object y)
        {
            var recordEntry = x as Spire.Windows.Data.RecordEntry;
            var recordEntry2 = y as Spire.Windows.Data.RecordEntry;

            var obj1 = recordEntry != null ? recordEntry.Data : x;
            var obj2 = recordEntry2 != null ? recordEntry2.Data : y;
            var num1 = object.Equals(obj1, this.groupValue) ? groupIndex : this.recordsList.sd(obj1);
            var num2 = object.Equals(obj2, this.groupValue) ? groupIndex : this.recordsList.sd(obj2);
            return num1 - num2;
        }
    }

    /// <summary>
    /// Keys a grouped value together with its nesting level. Two keys are equal only when both
    /// level and value match, and a null value equals only another null value.
    /// </summary>
    private class GroupKey : IComparable<GroupKey>
    {
        private System.IComparable value;
        private int level;

        public System.IComparable GetValue2()
        {
            return value;
        }

        public void SetValue(System.IComparable value)
        {
            this.value = value;
        }

        public int GetLevel()
        {
            return level;
        }

        public void SetLevel(int value)
        {
            level = value;
        }

        public override bool Equals(object obj)
        {
            var other = obj as GroupKey;
            if (this.GetLevel() != other.GetLevel())
                return false;
            if (GetValue2() == null)
                return other.GetValue2() == null;
            return GetValue2().Equals((object)other.GetValue2());
        }

        public override int GetHashCode()
        {
            // Equal keys have equal levels and equal values, so they always produce the same hash.
            // For example, level 1 with a value hash of 4 gives 1 | 4 = 5.
            return GetLevel().GetHashCode() | (GetValue2() == null ? 0 : GetValue2().GetHashCode());
        }

        public int CompareTo(GroupKey other)
        {
            // Keys are ordered by level first, and by value only within the same level. Any
            // level-0 key sorts before any level-1 key, whatever their values.
            int num = GetLevel().CompareTo(other.GetLevel());
            if (num == 0)
                num = GetValue2().CompareTo((object)other.GetValue2());
            return num;
        }
    }

    /// <summary>
    /// Holds one property name for matching predicates. The string == comparison is ordinal and
    /// case-sensitive, so "Name" does not match "name".
    /// </summary>
    private sealed class PropertyNameMatcher
    {
        public string propertyName;

        public bool MatchesGroupProperty(PropertyGroupDescription propertyGroupDescription)
        {
            return propertyGroupDescription.PropertyName == this.propertyName;
        }

        public bool MatchesSortProperty(SortDescription sortDescription)
        {
            return sortDescription.PropertyName == this.propertyName;
        }
    }

    private sealed class PropertyValueGetter
    {
        public ITypedList typedList;

        /// <summary>
        /// The typed list's descriptors are fetched again on every call. A null collection or an
        /// unknown name returns null instead of throwing.
        /// </summary>
        public object GetPropertyValue(string name, object item)
        {
            PropertyDescriptorCollection propertyDescriptorCollection = this.typedList.GetItemProperties((PropertyDescriptor[])null);
            if (propertyDescriptorCollection == null)
                return null;
            PropertyDescriptor propertyDescriptor = PropertyDescriptorExtensions.GetPropertyDescriptor(propertyDescriptorCollection, name);
            if (propertyDescriptor == null)
                return null;
            return propertyDescriptor.GetValue(item);
        }
    }

    private sealed class GroupConverterLookup
    {
        public PropertyGroupDescription groupDescription;

        public string groupPropertyName;

        public bool MatchesPropertyName(PropertyGroupDescription propertyGroupDescription)
        {
            return propertyGroupDescription.PropertyName == this.groupPropertyName;
        }

        public object ConvertGroupValue(string name, object item)
        {
            // Ignores the name. The item is passed to the group description's converter with the
            // item's own runtime type as the target type and the current culture.
            return this.groupDescription.Converter.Convert(item, item.GetType(), null, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Holder for a single captured value-accessor delegate. FuncCaptureB,
    /// DescriptorExpressionHolder and FuncCaptureD have the same shape.
    /// </summary>
    private sealed class FuncCaptureA
    {
        public Func<string, object, object> valueFunc;
    }

    private sealed class FuncCaptureB
    {
        public Func<string, object, object> valueFunc;
    }

    private sealed class DescriptorLookup
    {
        public PropertyDescriptorCollection properties;

        /// <summary>
        /// Same lookup as PropertyValueGetter, but over a descriptor collection captured once
        /// rather than fetched on each call.
        /// </summary>
        public object GetDescriptorValue(string name, object item)
        {
            if (this.properties == null)
                return null;
            PropertyDescriptor propertyDescriptor = PropertyDescriptorExtensions.GetPropertyDescriptor(this.properties, name);
            if (propertyDescriptor == null)
                return null;
            return propertyDescriptor.GetValue(item);
        }
    }

    private sealed class DescriptorExpressionHolder
    {
        public Func<string, object, object> valueFunc;
    }

    private sealed class FuncCaptureD
    {
        public Func<string, object, object> valueFunc;
    }

    /// <summary>
    /// Compares sort descriptions, group descriptions and summary columns with the name of the
    /// changed property. Summary columns are matched by MappingName, and all comparisons are
    /// ordinal.
    /// </summary>
    private sealed class PropertyChangeMatcher
    {
        public PropertyChangedEventArgs changedArgs;

        public bool MatchesSortChange(SortDescription sortDescription)
        {
            return sortDescription.PropertyName == this.changedArgs.PropertyName;
        }

        public bool MatchesGroupChange(PropertyGroupDescription propertyGroupDescription)
        {
            return propertyGroupDescription.PropertyName == this.changedArgs.PropertyName;
        }

        public bool MatchesColumn(ISummaryColumnDescriptor column)
        {
            return column.MappingName == this.changedArgs.PropertyName;
        }

        public bool MatchesColumnMapping(ISummaryColumnDescriptor column)
        {
            return column.MappingName == this.changedArgs.PropertyName;
        }

        public bool MatchesColumnField(ISummaryColumnDescriptor column)
        {
            return column.MappingName == this.changedArgs.PropertyName;
        }
    }

    private sealed class ItemMatcher
    {
        public object data;

        /// <summary>
        /// Reference comparison: a record matches only when its Data is this exact instance.
        /// </summary>
        public bool MatchesRecordData(RecordEntry recordEntry)
        {
            return recordEntry.Data == this.data;
        }
    }

    private sealed class ColumnNameMatcher
    {
        public ISummaryColumnDescriptor column;

        /// <summary>
        /// Aggregate states are matched by the column's Name, not by the MappingName used for
        /// property-change matching.
        /// </summary>
        public bool MatchesColumnDefinition(AggregateState state)
        {
            return state.Name == this.column.Name;
        }
    }

    private sealed class ColumnMatchContext
    {
        public ISummaryColumnDescriptor column;

        public bool MatchesColumnDefinitionAlt(AggregateState state)
        {
            return state.Name == this.column.Name;
        }
    }

    #endregion
}

#endregion
