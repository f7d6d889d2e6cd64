/*
 * Keeps a view's list of records in step with a source collection, and works out how the items'
 * properties are read. ApplyChange is the entry point for a change. Unless a refresh is deferred,
 * it sends grouped views to ApplyGroupedChange and other views to OnSourceChanged, then attaches
 * added items, detaches removed ones and refreshes. OnSourceChanged edits the records for each
 * action and re-raises every edit through OnSourceCollectionChanged2, using GetInsertIndex and
 * GetSortedIndex to place items when sort descriptions exist. On an add, while the updating flag
 * is still false, OnSourceChanged calls ResolveItemProperties, which fills itemProperties, sets
 * the flag, rebuilds the value adapter through CreateAdapter and decides the item type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Spire.Windows.Data;

/// <summary>
/// Represents a collection view over data in an item source.
/// </summary>
internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    #region private methods

    /// <summary>
    /// Handle a change of the source collection by updating the records of the view.
    /// </summary>
    /// <param name="sender">sender of the event.</param>
    /// <param name="changes">The NotifyCollectionChangedEventArgs containing the changes that were made to the list.</param>
    protected virtual void OnSourceChanged(object sender,
                                              NotifyCollectionChangedEventArgs changes)
    {
        RecordEntry record = null;
        switch (changes.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // Each new item is handled on its own, so a batch add raises one Add notification
                // per item that passes the filter, in the order the source lists them.
                foreach (object item in changes.NewItems)
                {
                    // Items rejected by the filter get no record and no notification.
                    if (!PassesFilter(item))
                    {
                        continue;
                    }

                    record = Records().sb(item);

                    // While the updating flag is false, no item properties have been resolved yet,
                    // so the add triggers resolution. Once ResolveItemProperties finds properties
                    // it sets the flag, and later adds skip this step.
                    if (!GetIsUpdating())
                    {
                        ResolveItemProperties(SourceCollection);
                    }

                    if (!emptyFlag)
                    {
                        emptyFlag = false;
                    }

                    int?
                        index
                            =
                            null;

                    // With sort descriptions, the source's index is only a hint, and the record
                    // goes where the sort order puts it.
                    if (SortDescriptions.Count > 0)
                    {
                        int insertionIndex = GetInsertIndex(item, changes.NewStartingIndex);
                        Records().Insert(insertionIndex, record);
                        index = insertionIndex;
                    }
                    else if (changes.NewStartingIndex <= -1 ||
                             changes.NewStartingIndex >= Records().Count)
                    {
                        // An index outside the record list, such as -1 when the source gives none
                        // or 10 with 8 records, appends the record at the end.
                        index = Records().Count;
                        Records().Add(record);
                    }
                    else
                    {
                        // Otherwise the record mirrors the source position.
                        Records().Insert(changes.NewStartingIndex, record);
                        index = changes.NewStartingIndex;
                    }

                    // Every branch above sets index, so a notification is raised for each added
                    // record, carrying its position in the view.
                    if (index.HasValue)
                    {
                        OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(
                            NotifyCollectionChangedAction.Add, item, index.Value));
                    }
                }

                break;
            case NotifyCollectionChangedAction.Remove:
                // When the removed position is the current one, the current item is refreshed
                // before the records change.
                if (changes.OldStartingIndex == CurrentPosition)
                {
                    RefreshCurrentItem();
                }

                // When the event lists the removed items, each one is looked up by value instead
                // of by OldStartingIndex, so removal still works when view order differs from
                // source order.
                if (changes.OldItems.Count > 0)
                {
                    foreach (object oldItem in changes.OldItems)
                    {
                        int indexRemove = -1;

                        if (changes.OldItems.Count > 0)
                        {
                            indexRemove = Records().sd(oldItem);

                            // A lookup result of -1 leaves the records untouched, yet the Remove
                            // notification below is still raised with that index.
                            if (indexRemove > -1)
                            {
                                Records().RemoveAt(indexRemove);
                            }
                        }

                        OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(
                            NotifyCollectionChangedAction.Remove, oldItem, indexRemove));
                    }
                }
                else
                {
                    // Without old items, the record at the source's starting index is dropped from
                    // the records field directly, and the notification carries an empty item list.
                    int oldIndex = changes.OldStartingIndex;
                    records.RemoveAt(changes.OldStartingIndex);
                    OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, new List<object>(), oldIndex));
                }

                // The current position is realigned after both removal paths.
                SyncCurrentPosition();
                break;
            case NotifyCollectionChangedAction.Move:
                // Only NewItems[0] is handled, so one record is relocated per Move event.
                record = Records().sb(changes.NewItems[0]);

                // we can simply remove the record because it is always unique
                Records().RemoveAt(changes.OldStartingIndex);

                // The new slot is found by sort order, with the source's new index as the hint.
                // The notification still reports the source's new and old indices.
                int movedIndex =
                    GetInsertIndex(changes.NewItems[0], changes.NewStartingIndex);

                Records().Insert(movedIndex, record);

                OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Move, record.Data,
                        changes.NewStartingIndex, changes.OldStartingIndex));
                break;
            case NotifyCollectionChangedAction.Replace:
                // A replace whose index falls outside 0 to GetCount()-1 is ignored entirely, and
                // no notification is raised.
                if (changes.NewStartingIndex <= -1 ||
                    changes.NewStartingIndex >= GetCount())
                {
                    return;
                }

                // Under sorting, a replaced item may belong elsewhere. The change is therefore
                // turned into a Remove of the old record followed by an Add at the sorted
                // position, each raised separately.
                if (SortDescriptions.Count > 0)
                {
                    List<object> removedItems =
                        new List<object>();

                    removedItems.Add(changes.OldItems[0]);
                    int indexRemove =
                        Records().sd(changes.OldItems[0]);
                    Records().RemoveAt(indexRemove);

                    OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Remove, removedItems, indexRemove));

                    object addedItem = changes.NewItems[0];
                    record = Records().sb(addedItem);
                    int insertionIndex = GetInsertIndex(
                        addedItem, changes.NewStartingIndex);
                    Records().Insert(insertionIndex, record);

                    OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add, record.Data,
                        insertionIndex));
                }
                else
                {
                    // Without sorting, the record at that index keeps its place and only its Data
                    // is swapped, so a single Replace is raised.
                    record = Records()[changes.NewStartingIndex];
                    record.Data = changes.NewItems[0];

                    OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Replace, changes.NewItems[0],
                        changes.OldItems[0], changes.NewStartingIndex));
                }
                break;

            case NotifyCollectionChangedAction.Reset:
                // Reset calls sg on the records field and then rebuilds through ResetView; no
                // per-item notifications are raised here.
                records.sg();
                ResetView();
                break;
        }
    }

    /// <summary>
    /// Determine where a record fits in the view based on its sort criteria.
    /// </summary>
    /// <param name="data">data from which to build a sort record.</param>
    /// <param name="newIndex">new index</param>
    /// <returns>The index where the item should be inserted.</returns>
    private int GetInsertIndex(object data, int newIndex)
    {
        // An empty property name bypasses the changed-property check in GetSortedIndex, so a full
        // binary search runs for every insert.
        return GetSortedIndex(data, newIndex, string.Empty);
    }

    /// <summary>
    /// Determine where a record fits in the view based on its sort criteria.
    /// </summary>
    /// <param name="data">data from which to build a sort index.</param>
    /// <param name="newIndex">new index</param>
    /// <param name="propertyName">the property that changed in the data object.</param>
    /// <returns>The index where the item should be inserted.</returns>
    private int GetSortedIndex(object data, int newIndex, string propertyName)
    {
        // The view's sort comparer is preferred. Without one, a GroupComparer2 built from the
        // records, the item and the hint index is used.
        IComparer<object> sortComparer = GetSortComparer();
        IComparer<object> comparer = sortComparer != null
            ? sortComparer
            : new GroupComparer2(records, data, newIndex);

        // For a property change, if no sort description names the changed property, the item keeps
        // its hint index and the search is skipped.
        if (comparer is SortComparer2 && !String.IsNullOrEmpty(propertyName))
        {
            bool searchSingleProp = false;
            foreach (SortDescription sd in
                ((SortComparer2)comparer).SortDescriptions)
            {
                if (sd.PropertyName == propertyName)
                {
                    searchSingleProp = true;
                }
            }

            if (!searchSingleProp)
            {
                return newIndex;
            }
        }

        // The search runs over a snapshot array of the records and relies on them already being in
        // the comparer's order.
        int index = Array.BinarySearch<object>(Records().ToArray(), data, comparer);

        // A negative result is the bitwise complement of the insertion point; for example, -3
        // becomes 2.
        if (index < 0)
        {
            index = ~index;
        }

        // Positions before the hint are shifted by one. Continuing the example, with newIndex 5
        // the result 2 becomes 3, while with newIndex 1 it stays 2.
        if (index < newIndex)
        {
            index++;
        }
        return index;
    }

    /// <summary>
    /// Apply a change of the source collection to the view and to the items.
    /// </summary>
    /// <param name="sender">sender of the event.</param>
    /// <param name="changes">information on the change.</param>
    private void ApplyChange(object sender, NotifyCollectionChangedEventArgs changes)
    {
        // While a refresh is deferred, the change is dropped here, including item attaching and
        // the final refresh.
        if (IsDeferringRefresh())
        {
            return;
        }

        if (HasGroupDescriptions())
        {
            // Deferring is switched on around the grouped update, so any change that reaches
            // ApplyChange in the meantime returns at the check above. It is switched off again
            // afterwards.
            SetDeferringRefresh(true);
            ApplyGroupedChange(sender, changes, string.Empty);
            SetDeferringRefresh(false);
        }
        else
        {
            OnSourceChanged(sender, changes);
        }

        // Only Add and Remove attach or detach items; Move, Replace and Reset leave attachments as
        // they are.
        switch (changes.Action)
        {
            case NotifyCollectionChangedAction.Add:
                foreach (object newItem in changes.NewItems)
                {
                    AttachItem(newItem);
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                foreach (object oldItem in changes.OldItems)
                {
                    DetachItem(oldItem);
                }
                break;
        }

        // The refresh runs only after both the records and the attachments are updated.
        RefreshAfterChange();
    }

    /// <summary>
    /// The updating flag is set by ResolveItemProperties once item properties are known, and it
    /// tells OnSourceChanged not to resolve them again.
    /// </summary>
    protected bool GetIsUpdating()
    {
        return updating;
    }

    private void SetIsUpdating2(bool value)
    {
        updating = value;
    }

    /// <summary>
    /// Determine the properties of the items in the source, covering
    /// instances populated by ITypedList or IListSource as well as
    /// instances whose definition is based on a CLR type.
    /// </summary>
    /// <param name="source">enumerable of data items.</param>
    private void ResolveItemProperties(IEnumerable source)
    {
        // A null source yields an empty property collection, and no new adapter is built.
        if (source == null)
        {
            itemProperties = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
        }
        else
        {
            IEnumerable list = source;

            // An IListSource is unwrapped to its list, but the source itself is checked for
            // ITypedList first.
            if (source is IListSource)
            {
                list = ((IListSource)source).GetList();
            }

            if (source is ITypedList)
            {
                // Typed lists supply their own property descriptors, and isGrouped is set along
                // with them.
                isGrouped = true;
                itemProperties = ((ITypedList)source).GetItemProperties(null);
                SetIsUpdating2(true);
            }
            else if (list is ITypedList)
            {
                isGrouped = true;
                itemProperties = ((ITypedList)list).GetItemProperties(null);
                SetIsUpdating2(true);
            }
            else if (list != null)
            {
                IEnumerator enumerator =
                    list.GetEnumerator();

                // A null enumerator ends the method early, skipping the adapter, item type and
                // notification steps.
                if (enumerator == null)
                {
                    return;
                }

                // Otherwise the first item's descriptors are taken, so later items are read
                // through the first item's properties.
                if (enumerator.MoveNext())
                {
                    itemProperties =
                        TypeDescriptor.GetProperties(enumerator.Current);
                    SetIsUpdating2(true);
                }
                else
                {
                    // An empty list falls back to a property looked up on the list's type, and
                    // that property's type supplies the descriptors. If no such property is found,
                    // the flag stays false.
                    PropertyInfo entityTypeProperty =
                        list.GetType().GetProperty(string.Empty);

                    if (entityTypeProperty != null)
                    {
                        itemProperties =
                            TypeDescriptor.GetProperties(
                                entityTypeProperty.PropertyType);
                        SetIsUpdating2(true);
                    }
                }
            }

            // The adapter is recreated for every non-null source, whether or not properties were
            // found.
            Adapter = CreateAdapter();
        }

        // The item type is decided only when properties were found in this call or an earlier one.
        if (GetIsUpdating())
        {
            // If ResolveItemTypeMatch holds, the item type is object.
            if (ResolveItemTypeMatch())
            {
                SetItemType(typeof(object));
            }
            else
            {
                // With a first item, an interface found in the source's generic arguments wins
                // over the item's runtime type, and emptyFlag records that the source had an item.
                object firstItem = GetFirstItem();

                if (firstItem != null)
                {
                    Type elementType = GetElementType(SourceCollection);

                    if (elementType != null)
                    {
                        SetItemType(elementType);
                    }
                    else
                    {
                        SetItemType(firstItem.GetType());
                    }

                    emptyFlag = false;
                }
                else
                {
                    // With no items, a property on the source's type supplies the item type,
                    // falling back to GetItemType(true), and emptyFlag is set.
                    PropertyInfo itemTypeProperty =
                        source.GetType().GetProperty(string.Empty);

                    if (itemTypeProperty != null)
                    {
                        SetItemType(itemTypeProperty.PropertyType);
                    }
                    else
                    {
                        SetItemType(GetItemType(true));
                    }

                    emptyFlag = true;
                }
            }
        }

        // Listeners are notified on every path except the early null-enumerator return.
        NotifyPropertyChanged(string.Empty);
    }

    /// <summary>
    /// Get the element type of the source collection.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <returns>The element type, or null if none was found.</returns>
    private static Type GetElementType(IEnumerable source)
    {
        // GetType returns the runtime type, so a subclass of a generic collection is resolved
        // through its base types.
        Type entityType = source.GetType();
        Type result = null;

        FindElementTypeFromBase(entityType, out result);

        return result;
    }

    /// <summary>
    /// Try to get the element type from the generic arguments of the type or its base types.
    /// </summary>
    /// <param name="type">The type information related to generic info.</param>
    /// <param name="entityType">The item type if possible.</param>
    private static void FindElementTypeFromBase(Type type, out Type entityType)
    {
        entityType = null;

        // The first generic type met ends the search. It yields its argument only when there is
        // exactly one and it is an interface, so List<int> gives null while a class deriving from
        // List<IFoo> gives IFoo.
        if (type.IsGenericType)
        {
            Type[] genericArgs = type.GetGenericArguments();

            if (genericArgs.Length == 1 && genericArgs[0].IsInterface)
            {
                entityType = genericArgs[0];
            }
            return;
        }

        // A non-generic type climbs to its base type until a generic one is found or the hierarchy
        // ends at null.
        if (type.BaseType != null)
        {
            FindElementTypeFromBase(type.BaseType, out entityType);
        }
    }

    #endregion

    /// <summary>
    /// Create the object that reads the values of the items.
    /// </summary>
    protected virtual IValueComparer CreateAdapter()
    {
        // The checks run in a fixed priority and the first match picks the accessor;
        // NestedPropertyAccessor is used when none applies.
        IValueComparer adapter = null;

        if (ResolveItemTypeMatch())
        {
            adapter = new ReflectionPropertyAccessor(this);
        }
        else if (HasXmlElementItems())
        {
            adapter = new XmlAttributeAccessor(this);
        }
        else if (IsInterfaceType())
        {
            adapter = new ExpandoAdapter(this);
        }
        else
        {
            adapter = new NestedPropertyAccessor(this);
        }

        return adapter;
    }

    /// <summary>
    /// Returns all of the properties for the current data source.
    /// </summary>
    public PropertyDescriptorCollection ReadItemProperties()
    {
        // Returns the collection last stored by ResolveItemProperties, so it reflects the source
        // as of that call.
        return itemProperties;
    }

    internal bool ReadIsCustomType()
    {
        // Only the first record's Data is inspected, and the answer is cached only once a record
        // exists. While the records are empty, the stored value is returned and the check repeats
        // on the next call.
        if (!customTypeChecked && Records().Count > 0)
        {
            isCustomType = Records()[0].Data is ICustomTypeDescriptor;
            customTypeChecked = true;
        }

        return isCustomType;
    }
}
