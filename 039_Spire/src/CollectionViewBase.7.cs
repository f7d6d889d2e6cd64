/*
 * Holds part of a collection view that hands enumeration to its source, publishes collection
 * changes through a lock-free event with a defer counter, and rebuilds grouping, sorting and
 * filtering once a deferred refresh is released. During that rebuild, BuildGroupKeys records which
 * groups were expanded as value and level keys, DetachTopLevelGroup replaces the group tree, and
 * ExpandGroups reapplies the keys to the new groups. Adding items runs through a lazily resolved
 * parameterless constructor: CanAddNew resolves it, AddNew starts init and edit on the new item,
 * and FinishPendingItem ends them in reverse order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using Spire.Windows.Data;

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    /// <summary>
    /// Scans the list in order and stops at the first match. Data view rows match when they wrap
    /// the same DataRow, so two wrappers of one row count as one item. Other items match by
    /// object.Equals. An empty list yields -1.
    /// </summary>
    private int FindItemIndex(IList list, object item)
    {
        int i = -1;
        foreach (object o in list)
        {
            i++;
            if (IsDataView())
            {
                if (object.ReferenceEquals(((DataRowView)o).Row, ((DataRowView)item).Row))
                {
                    break;
                }
            }
            else if (object.Equals(o, item))
            {
                break;
            }
        }

        return i;
    }

    /// <summary>
    /// Enumeration comes straight from the source collection's own enumerator.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return sourceCollection.GetEnumerator();
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        add
        {
            // Builds the combined delegate and stores it only if no other thread changed the field
            // in the meantime, otherwise it retries with the newer value. This keeps concurrent
            // subscriptions from being lost without taking a lock.
            NotifyCollectionChangedEventHandler current = collectionChanged;
            NotifyCollectionChangedEventHandler previous;
            do
            {
                previous = current;
                NotifyCollectionChangedEventHandler combined = (NotifyCollectionChangedEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref collectionChanged, combined, previous);
            }
            while (current != previous);
        }
        remove
        {
            // Same compare-and-retry loop as add, so a concurrent subscribe or unsubscribe is not
            // overwritten.
            NotifyCollectionChangedEventHandler current = collectionChanged;
            NotifyCollectionChangedEventHandler previous;
            do
            {
                previous = current;
                NotifyCollectionChangedEventHandler reduced = (NotifyCollectionChangedEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref collectionChanged, reduced, previous);
            }
            while (current != previous);
        }
    }

    /// <summary>
    /// Each BeginDefer pairs with one EndDefer. While the depth is above zero, OnCollectionChanged2
    /// raises nothing.
    /// </summary>
    public void BeginDefer()
    {
        deferDepth++;
    }

    public void EndDefer()
    {
        deferDepth--;
    }

    protected void OnCollectionChanged2(NotifyCollectionChangedEventArgs args)
    {
        // Events raised while deferred are dropped, not queued for later.
        if (deferDepth == 0 && collectionChanged != null)
        {
            collectionChanged(this, args);
        }
    }

    public bool GetIsUpdating2()
    {
        return isUpdating;
    }

    private void SetIsUpdating(bool value)
    {
        isUpdating = value;
    }

    /// <summary>
    /// The rebuild runs only when the decrement lands on -1, the value at which
    /// OnSourceCollectionChanged2 stops ignoring changes. For example, a count of 1 needs two
    /// calls: 1 to 0 does nothing, and 0 to -1 rebuilds. isUpdating is true for the whole rebuild.
    /// </summary>
    internal void ApplyDeferredRefresh()
    {
        deferRefreshCount--;
        if (deferRefreshCount == -1)
        {
            SetIsUpdating(true);
            RebuildGroups();
            SetIsUpdating(false);
        }
    }

    private void RebuildGroups()
    {
        // Source listeners are detached for the rebuild and attached again as its last step.
        DetachSourceListeners();
        // Expanded state is captured before DetachTopLevelGroup disposes the old root and
        // regroups, because afterwards only the new Group objects exist.
        if (IsDeferred() && HasGroupDescriptions())
        {
            groupKeys = new List<GroupKey>();
            BuildGroupKeys(EnsureRootGroup().Groups, 0);
        }

        DetachTopLevelGroup();
        var v = SortDescriptions.Count;
        RebuildSort();
        ObservableCollection<IFilterableColumn> descriptions = GetGroupDescriptions();
        if (groupFilter == null)
        {
            // The predicate delegate is created once and reused on later rebuilds.
            groupFilter = HasActiveFilters;
        }

        // If any group description reports active filters, OnRefreshed runs. Otherwise a leftover
        // Filter is cleared.
        bool hasActiveFilters = descriptions.FirstOrDefault(groupFilter) != null;
        if (hasActiveFilters)
        {
            OnRefreshed();
        }
        else if (Filter != null)
        {
            Filter = null;
        }

        if (IsDeferred())
        {
            // Captured keys are reapplied to the new tree and then discarded, so the next rebuild
            // captures afresh.
            if (HasGroupDescriptions() && groupKeys != null && groupKeys.Count > 0)
            {
                ExpandGroups(EnsureRootGroup().Groups, 0);
            }

            if (groupKeys != null)
            {
                groupKeys.Clear();
                groupKeys = null;
            }
        }

        // Refresh and position sync come after regrouping, so the current position refers to the
        // new layout.
        Refresh();
        SyncCurrentPosition();
        AttachSourceListeners();
    }

    /// <summary>
    /// Walks the new tree depth-first and expands each group whose key value and level appear in
    /// groupKeys, using GroupKey equality through IndexOf. An unmatched group is skipped together
    /// with its subgroups. Keys that are not IComparable are stored as null.
    /// </summary>
    private void ExpandGroups(List<Group> groups, int level)
    {
        foreach (Group group in groups)
        {
            GroupKey key = new GroupKey();
            key.SetValue(group.Key as IComparable);
            key.SetLevel(level);
            if (groupKeys.IndexOf(key) < 0)
            {
                continue;
            }

            group.IsExpanded = true;
            if (group.Groups != null)
            {
                ExpandGroups(group.Groups, level + 1);
            }
        }
    }

    /// <summary>
    /// Records only expanded groups and descends only into them, so the keys follow the expanded
    /// paths. The level keeps equal values at different depths apart.
    /// </summary>
    private void BuildGroupKeys(List<Group> groups, int level)
    {
        foreach (Group group in groups)
        {
            if (!group.IsExpanded)
            {
                continue;
            }

            GroupKey key = new GroupKey();
            key.SetValue(group.Key as IComparable);
            key.SetLevel(level);
            groupKeys.Add(key);
            if (group.Groups != null)
            {
                BuildGroupKeys(group.Groups, level + 1);
            }
        }
    }

    private void DetachTopLevelGroup()
    {
        // With group descriptions, the old root is unsubscribed and disposed, then a new root is
        // obtained and regrouped. Without them, an existing root is disposed, and a new one is
        // regrouped only if EnsureRootGroup returns one.
        if (HasGroupDescriptions())
        {
            if (topLevelGroup != null)
            {
                topLevelGroup.CollectionChanged -= OnSourceCollectionChanged2;
                topLevelGroup.Dispose();
                topLevelGroup = null;
            }

            TopLevelGroup rootGroup = EnsureRootGroup();
            rootGroup.RegroupInternal();
        }
        else if (topLevelGroup != null)
        {
            topLevelGroup.Dispose();
            topLevelGroup = null;
            TopLevelGroup rootGroup = EnsureRootGroup();
            if (rootGroup != null)
            {
                rootGroup.RegroupInternal();
            }
        }
    }

    /// <summary>
    /// Hook called from RebuildGroups when filters are active. It is empty here.
    /// </summary>
    public virtual void OnRefreshed()
    {
    }

    /// <summary>
    /// Hook called from RebuildGroups before filters are examined.
    /// </summary>
    protected virtual void RebuildSort()
    {
    }

    /// <summary>
    /// Clears addingNewItem first, then cancels or commits through IEditableObject, and calls
    /// EndInit whenever the item supports ISupportInitialize. This closes BeginEdit and BeginInit
    /// from AddNew in reverse order. It returns the pending item, or null when none was pending.
    /// </summary>
    private object FinishPendingItem(bool cancel)
    {
        object currentAddItem = addingNewItem;
        addingNewItem = null;
        var item = currentAddItem as IEditableObject;
        if (item != null)
        {
            if (cancel)
            {
                item.CancelEdit();
            }
            else
            {
                item.EndEdit();
            }
        }

        var supportInitialize = currentAddItem as ISupportInitialize;
        if (supportInitialize != null)
        {
            supportInitialize.EndInit();
        }

        return currentAddItem;
    }

    public object AddNew()
    {
        object currentAddItem = null;
        ISupportInitialize supportInitialize;
        IEditableObject item;
        if (!CanAddNew)
        {
            // Returns null rather than throwing when no source list or constructor is available.
            return null;
        }

        EnsureNotDeferred();
        GetSourceList();
        // An item under edit is committed first. CanAddNew is then checked again, and a failure at
        // this point throws.
        if (IsEditingItem)
        {
            CommitEdit();
        }

        if (!CanAddNew)
        {
            throw new InvalidOperationException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 17));
        }

        // Calls the parameterless constructor that ResolveNewItemConstructor cached.
        currentAddItem = cachedConstructor.Invoke(null);
        supportInitialize = currentAddItem as ISupportInitialize;
        if (supportInitialize != null)
        {
            supportInitialize.BeginInit();
        }

        item = currentAddItem as IEditableObject;
        if (item != null)
        {
            item.BeginEdit();
        }

        // Stays pending until FinishPendingItem clears it.
        addingNewItem = currentAddItem;
        return currentAddItem;
    }

    /// <summary>
    /// For a generic source with one type argument, such as List&lt;T&gt;, that argument is
    /// returned. If the argument is an interface, the first item's runtime type is used when an
    /// item exists. A non-generic source is examined only when emptyCtorRequired is set: the first
    /// item's type, else the base type's first generic argument. Otherwise the result is null.
    /// </summary>
    internal Type GetItemType(bool emptyCtorRequired)
    {
        Type sourceType = SourceCollection.GetType();
        if (sourceType.IsGenericType)
        {
            Type[] arguments = sourceType.GetGenericArguments();
            if (arguments.Length == 1)
            {
                if (arguments[0].IsInterface)
                {
                    object item2 = GetFirstItem();
                    if (item2 != null)
                    {
                        return item2.GetType();
                    }
                }

                return arguments[0];
            }
        }
        else if (emptyCtorRequired)
        {
            object item = GetFirstItem();
            if (item != null)
            {
                return item.GetType();
            }

            if (sourceType.BaseType.IsGenericType)
            {
                return sourceType.BaseType.GetGenericArguments()[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null both for an empty view and for a null first item.
    /// </summary>
    internal object GetFirstItem()
    {
        if (IsEmpty)
        {
            return null;
        }

        IEnumerator enumerator = SourceCollection.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            return null;
        }

        return enumerator.Current;
    }

    /// <summary>
    /// Resolution is marked done only when an item type is found, so a source whose type cannot yet
    /// be told is tried again on later calls. A type without a public parameterless constructor
    /// leaves cachedConstructor null.
    /// </summary>
    private void ResolveNewItemConstructor()
    {
        if (constructorResolved)
        {
            return;
        }

        Type newItemType = GetItemType(true);
        if (newItemType != null)
        {
            cachedConstructor = newItemType.GetConstructor(Type.EmptyTypes);
            constructorResolved = true;
        }
    }

    public bool GetIsRefreshNeeded()
    {
        return isRefreshNeeded;
    }

    public void SetIsRefreshNeeded(bool value)
    {
        isRefreshNeeded = value;
    }

    public bool GetIsDetached()
    {
        return isDetached;
    }

    public void SetIsDetached(bool value)
    {
        isDetached = value;
    }

    public PagedCollectionView GetPageView()
    {
        return pageView;
    }

    public void SetPageView(PagedCollectionView value)
    {
        pageView = value;
    }

    public bool CanAddNew
    {
        get
        {
            if (GetSourceList() == null)
            {
                return false;
            }

            // Resolving here lets AddNew rely on cachedConstructor once this returns true.
            if (!constructorResolved)
            {
                ResolveNewItemConstructor();
            }

            return constructorResolved && cachedConstructor != null;
        }
    }

    /// <summary>
    /// Chooses the index announced in the Add event. With no placeholder, it is the last record
    /// when sort or filter is active, otherwise the insertion position. With the placeholder at the
    /// beginning it is 1, right after it. At the end it is Records().Count - 2, the slot before it;
    /// for example, 10 records give 8.
    /// </summary>
    private void TrackAddedItem(object newItem, int newPosition)
    {
        addingNewItem = newItem;
        newItemIndex = newPosition;
        int currentHashtableLevel = -1;
        switch (NewItemPlaceholderPosition)
        {
            case NewItemPlaceholderPosition.None:
                currentHashtableLevel = HasActiveSortOrFilter() ? Records().Count - 1 : newItemIndex;
                break;
            case NewItemPlaceholderPosition.AtBeginning:
                currentHashtableLevel = 1;
                break;
            case NewItemPlaceholderPosition.AtEnd:
                currentHashtableLevel = Records().Count - 2;
                break;
        }

        // Grouped views raise no Add event from here.
        if (HasGroupDescriptions())
        {
            return;
        }

        ProcessCollectionChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem, currentHashtableLevel), null, -1, currentHashtableLevel);
    }

    public void OnSourceCollectionChanged2(NotifyCollectionChangedEventArgs args)
    {
        // Changes are ignored while a deferred refresh is pending.
        if (deferRefreshCount > -1)
        {
            return;
        }

        if (collectionChanged != null)
        {
            // BeforeSourceChange runs for a non-empty view on every action except Replace.
            if (Records().Count > 0 && args.Action != NotifyCollectionChangedAction.Replace)
            {
                BeforeSourceChange();
            }

            // A removal at lastOldIndex goes through HandleTrackedRemoval before subscribers are
            // told.
            if (args.Action == NotifyCollectionChangedAction.Remove && args.OldStartingIndex == lastOldIndex)
            {
                HandleTrackedRemoval();
            }

            if (collectionChanged != null)
            {
                collectionChanged(this, args);
            }
        }

        // Raised for every action except Replace and Move.
        if (args.Action != NotifyCollectionChangedAction.Replace && args.Action != NotifyCollectionChangedAction.Move)
        {
            RaisePropertyChanged(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 3));
        }

        bool isEmpty = IsEmpty;
        // The cached flag makes this notification fire only when emptiness actually flips.
        if (isEmpty != HasFlag(CollectionViewFlags.CachedIsEmpty))
        {
            SetFlag(CollectionViewFlags.CachedIsEmpty, isEmpty);
            RaisePropertyChanged(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 3));
        }
    }

    /// <summary>
    /// Depends on currentItem2, not on an item being added.
    /// </summary>
    public bool CanCancelEdit => currentItem2 is IEditableObject;

    public bool CanRemove
    {
        get
        {
            // True whenever GetSourceList returns a list.
            return GetSourceList() != null;
        }
    }
}
