/*
 * Manages the teardown, lazy rebuilding and event wiring of a collection view. Reading Records
 * rebuilds the record list when the NeedsRefresh flag is set; the rebuild unhooks the source
 * listeners, swaps in a new list, raises a reset and hooks the listeners back up. Changes in the
 * record list are forwarded to CollectionChanged subscribers with the view as sender, and handlers
 * are added and removed through lock-free compare-and-swap loops. Weak PropertyChanging events
 * store each property's old value in three pending-aggregate maps, and PropertyChanged events go
 * to ProcessSourceChange. ReleaseResources undoes all of this and nulls the fields it releases.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Spire.Windows.Data;

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    /// <summary>
    /// Frees up all record which are currently being held by the cache.
    /// </summary>
    public virtual void Dispose()
    {
        // Passing true is the only way this method frees anything, since ReleaseResources returns
        // at once when disposing is false.
        ReleaseResources(true);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        // Listeners are detached while sourceCollection is still set, because
        // DetachSourceListeners decides by the source's type which handlers to remove. If the
        // field were nulled first, the source would keep its handlers on this view.
        DetachItems(sourceCollection);
        DetachSourceListeners();

        if (records != null)
        {
            records.sg();
            records.Dispose();
            records = null;
        }

        if (sortDescriptions != null)
        {
            sortDescriptions.Clear();
            sortDescriptions = null;
        }

        if (topLevelGroup != null)
        {
            topLevelGroup.Dispose();
            topLevelGroup = null;
        }

        Adapter = null;
        itemPropertyChangedHandler = null;

        // Clear runs while OnGroupDescriptionsChanged is still attached, so any change
        // notification the clear raises reaches that handler before it is unsubscribed.
        if (groupDescriptions2 != null)
        {
            if (groupDescriptions2.Count > 0)
            {
                groupDescriptions2.Clear();
            }
            groupDescriptions2.CollectionChanged -= OnGroupDescriptionsChanged;
            groupDescriptions2 = null;
        }
        if (bottomSummaryRows != null)
        {
            bottomSummaryRows.Clear();
            bottomSummaryRows = null;
        }
        if (groupDescriptions != null)
        {
            groupDescriptions.Clear();
            groupDescriptions = null;
        }
        if (groupSummaryRows != null)
        {
            groupSummaryRows.Clear();
            groupSummaryRows = null;
        }
        if (cachedItems != null)
        {
            cachedItems.Clear();
            cachedItems = null;
        }

        if (comparers != null)
        {
            comparers.Clear();
            comparers = null;
        }

        if (PendingTableAggregates != null)
        {
            PendingTableAggregates.Clear();
            PendingTableAggregates = null;
        }
        if (PendingGroupAggregates != null)
        {
            PendingGroupAggregates.Clear();
            PendingGroupAggregates = null;
        }
        if (PendingDetailAggregates != null)
        {
            PendingDetailAggregates.Clear();
            PendingDetailAggregates = null;
        }

        // The dispatcher is reset only when one is set, so a view that never had a dispatcher
        // skips SetDispatcher.
        if (GetDispatcher() != null)
        {
            SetDispatcher(null);
        }

        if (summaryRow != null)
        {
            summaryRow.SummaryColumns.Clear();
            summaryRow = null;
        }

        if (sourceCollection != null)
        {
            DetachItems(sourceCollection);
            sourceCollection = null;
        }
    }


    public IRecordsList Records
    {

        get
        {
            // The rebuild is lazy: an expensive rebuild happens on the first read after
            // NeedsRefresh is set, and later reads return the cached list until the flag is set
            // again.
            if ((flags & CollectionViewFlags.NeedsRefresh) == CollectionViewFlags.NeedsRefresh)
            {
                RebuildRecords();
            }
            return records;
        }
    }

    protected virtual void RebuildRecords()
    {
        // The flag is cleared first, so a read of Records during the rebuild, for example from a
        // NotifyReset subscriber, returns the field instead of starting a nested rebuild.
        this.SetFlag(CollectionViewFlags.NeedsRefresh, false);

        // Source and sort notifications are turned off while the list is replaced and turned back
        // on at the end, so no change is applied to a list that is half swapped.
        this.DetachSourceListeners();

        IRecordsList records = CreateRecordsList();

        if (this.records != null)
        {
            // The old list is unhooked before it is disposed, so events it raises while disposing
            // are not forwarded to subscribers of this view.
            this.records.CollectionChanged -= OnRecordsChanged;
            this.records.Dispose();
            this.records = null;
        }

        this.records = records;
        this.records.CollectionChanged += OnRecordsChanged;

        this.NotifyReset();

        this.AttachSourceListeners();
    }

    /// <summary>
    /// Adds a handler to CollectionChanged.
    /// </summary>
    /// <param name="value">The handler to add.</param>
    public void AddCollectionChanged(NotifyCollectionChangedEventHandler value)
    {
        // Lock-free add: if another thread changes the field between the read and the exchange,
        // CompareExchange returns that newer value, the loop tries again with it, and neither
        // update is lost.
        NotifyCollectionChangedEventHandler oldValue = collectionChangedHandler;
        NotifyCollectionChangedEventHandler newValue;
        NotifyCollectionChangedEventHandler previous;
        do
        {
            previous = oldValue;
            newValue = (NotifyCollectionChangedEventHandler)Delegate.Combine(previous, value);
            oldValue = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref collectionChangedHandler, newValue, previous);
        }
        while (oldValue != previous);
    }

    /// <summary>
    /// Removes a handler from CollectionChanged.
    /// </summary>
    /// <param name="value">The handler to remove.</param>
    public void RemoveCollectionChanged(NotifyCollectionChangedEventHandler value)
    {
        NotifyCollectionChangedEventHandler oldValue = collectionChangedHandler;
        NotifyCollectionChangedEventHandler newValue;
        NotifyCollectionChangedEventHandler previous;
        do
        {
            previous = oldValue;
            // Removing a handler that is not in the list gives back the same delegate, so the
            // exchange succeeds and nothing changes.
            newValue = (NotifyCollectionChangedEventHandler)Delegate.Remove(previous, value);
            oldValue = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref collectionChangedHandler, newValue, previous);
        }
        while (oldValue != previous);
    }

    /// <summary>
    /// Raises the CollectionChanged event.
    /// </summary>
    /// <param name="sender">NotifyCollectionChangedEventHandler for the object sending the event.</param>
    /// <param name="e">NotifyCollectionChangedEventArgs associated which describes the changed event.</param>
    private void OnRecordsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // The handler is copied into a local, so a handler removed by another thread after the
        // null check still leaves a non-null delegate to call. Subscribers get this view as
        // sender, not the inner records list.
        NotifyCollectionChangedEventHandler handler = collectionChangedHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// Subtract one from the count of active CollectionChanged events.
    /// </summary>
    internal void DetachSourceListeners()
    {
        // The counter works as an on/off guard: attach raises it only from 0 to 1, and detach
        // lowers it only when positive. Repeated calls cannot subscribe twice or unsubscribe
        // handlers that were never added.
        if (sortSubscriptionCount <= 0)
        {
            return;
        }

        sortSubscriptionCount--;
        INotifyCollectionChanged sortNotifier = SortDescriptions;
        sortNotifier.CollectionChanged -= this.OnSourceCollectionChanged;

        if (sourceCollection is ICollectionChangeSource)
        {
            ((ICollectionChangeSource)sourceCollection).RemoveChangedHandler(this.ApplyChange);
        }

        // A source that is both INotifyCollectionChanged and IBindingList is handled only through
        // CollectionChanged, matching the branch order used when attaching.
        if (sourceCollection is INotifyCollectionChanged)
        {
            ((INotifyCollectionChanged)sourceCollection).CollectionChanged -= this.HandleCollectionChanged;
        }
        else if (sourceCollection is IBindingList)
        {
            ((IBindingList)sourceCollection).ListChanged -= this.HandleListChanged;
        }

        GetTopSummaryRows().CollectionChanged -= this.HandleTopSummaryRowsChanged;
    }

    /// <summary>
    /// Increments the count of active CollectionChanged handlers
    /// </summary>
    private void AttachSourceListeners()
    {
        // Any non-zero count means the listeners are already attached, so a second attach does
        // nothing.
        if (sortSubscriptionCount != 0)
        {
            return;
        }

        sortSubscriptionCount++;
        INotifyCollectionChanged sortNotifier = SortDescriptions;
        sortNotifier.CollectionChanged += this.OnSourceCollectionChanged;

        if (sourceCollection is ICollectionChangeSource)
        {
            ((ICollectionChangeSource)sourceCollection).AddChangedHandler(this.ApplyChange);
        }

        if (sourceCollection is INotifyCollectionChanged)
        {
            ((INotifyCollectionChanged)sourceCollection).CollectionChanged += this.HandleCollectionChanged;
        }
        else if (sourceCollection is IBindingList)
        {
            ((IBindingList)sourceCollection).ListChanged += this.HandleListChanged;
        }

        GetTopSummaryRows().CollectionChanged += this.HandleTopSummaryRowsChanged;
    }

    public void AddPropertyChanged(PropertyChangedEventHandler value)
    {
        PropertyChangedEventHandler oldValue = propertyChangedHandler;
        PropertyChangedEventHandler newValue;
        PropertyChangedEventHandler previous;
        do
        {
            previous = oldValue;
            newValue = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
            oldValue = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChangedHandler, newValue, previous);
        }
        while (oldValue != previous);
    }


    public void RemovePropertyChanged(PropertyChangedEventHandler value)
    {
        PropertyChangedEventHandler oldValue = propertyChangedHandler;
        PropertyChangedEventHandler newValue;
        PropertyChangedEventHandler previous;
        do
        {
            previous = oldValue;
            newValue = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
            oldValue = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChangedHandler, newValue, previous);
        }
        while (oldValue != previous);
    }

    /// <summary>
    /// Raises the PropertyChanged event
    /// </summary>
    /// <param name="sender">PropertyChangedEventHandler for the object sending the event</param>
    /// <param name="e">PropertyChangedEventArgs associated which describes the changed event</param>
    protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        PropertyChangedEventHandler propChangedHandlerSnapShot = propertyChangedHandler;
        if (propChangedHandlerSnapShot != null)
        {
            propChangedHandlerSnapShot(sender, e);
        }
    }

    bool System.Windows.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
        // handled is true for every manager type, including ones this method does not route, and
        // only the two handlers called here can change it.
        bool handled = true;

        if (managerType == typeof(PropertyChangingEventManager))
        {
            this.HandlePropertyChanging(sender, e, ref handled);
        }
        else if (managerType == typeof(PropertyChangedEventManager))
        {
            this.ProcessSourceChange(sender, e, ref handled);
        }

        return handled;
    }

    private void HandlePropertyChanging(object sender, EventArgs e, ref bool handled)
    {
        // The name is checked for null on the cast result, with no separate check on the cast
        // itself, so this handler expects only PropertyChangingEventArgs from
        // PropertyChangingEventManager.
        System.ComponentModel.PropertyChangingEventArgs propertyChange = e as System.ComponentModel.PropertyChangingEventArgs;

        // A changing event with a null property name records nothing, because there is no single
        // property whose old value could be read.
        if (propertyChange.PropertyName == null)
        {
            return;
        }

        // The old value is read before the change takes effect. The three maps keep the first
        // value stored for each property: if Price changes from 10 and then from 12 before its
        // entry is removed, all three maps still hold 10.
        object oldItemValue = Adapter.GetComparableValue(sender, propertyChange.PropertyName);

        if (!PendingTableAggregates.ContainsKey(propertyChange.PropertyName))
        {
            PendingTableAggregates.Add(propertyChange.PropertyName, oldItemValue);
        }

        if (!PendingGroupAggregates.ContainsKey(propertyChange.PropertyName))
        {
            PendingGroupAggregates.Add(propertyChange.PropertyName, oldItemValue);
        }

        if (!PendingDetailAggregates.ContainsKey(propertyChange.PropertyName))
        {
            PendingDetailAggregates.Add(propertyChange.PropertyName, oldItemValue);
        }
    }

    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        bool isHandled = true;
        // Events from the direct PropertyChanged subscription take the same path as weak
        // PropertyChanged events, and the handled result is not used here.
        this.ProcessSourceChange(sender, e, ref isHandled);
    }
}
