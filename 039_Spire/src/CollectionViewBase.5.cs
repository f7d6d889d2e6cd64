/*
 * Maps changes in the source collection to positions in the view, drives refresh and the
 * re-placing of the current position, builds the sort comparer, hooks property-change listeners on
 * items and tracks the item type. ComputeChangedIndex turns an action, an item and a source index
 * into a view index, shifting for the new-item placeholder and for an add in progress. Refresh and
 * ProcessRefresh set the NeedsRefresh flag and, when not deferred, call EnsureCurrency.
 * EnsureCurrency rebuilds the comparer and filter, re-places the current position, raises a Reset
 * change and then raises notifications for currency values that changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Windows;
using Spire.Windows.Data;
using XamlGeneratedNamespace;

/// <summary>
/// 表示一个ICollectionView的实现.
/// </summary>
internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    /// <summary>
    /// Returns -1 for Reset or for other non-add, non-remove actions under sort or filter, and -2
    /// when an added item fails the filter or a removed item is not found in the records. Otherwise
    /// it returns the index within the view. Example: placeholder at the beginning, not adding, no
    /// groups and no sort or filter; an item added at source index 3 yields 3 + 1 = 4.
    /// </summary>
    private int ComputeChangedIndex(NotifyCollectionChangedAction action, object item, int index)
    {
        if (action == NotifyCollectionChangedAction.Reset)
            return -1;

        // An item equal to CurrentItemStore maps to 0 when the placeholder is at the beginning,
        // and to the last record index otherwise.
        if (item == this.CurrentItemStore())
            return this.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning ? 0 : this.Records().Count - 1;

        // The item being added sits right after a leading placeholder, at index 1. With a trailing
        // placeholder and an active sort or filter it is second to last, just before the
        // placeholder. Otherwise the passed index is kept.
        if (this.IsAddingNew && this.NewItemPlaceholderPosition != NewItemPlaceholderPosition.None && object.Equals(item, this.addingNewItem))
        {
            if (this.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
                return 1;
            if (this.HasActiveSortOrFilter())
                return this.Records().Count - 2;
            return index;
        }

        // The offset counts rows the view places ahead of source items: the leading placeholder
        // and, while adding, the pending new item. Groups supply their own positions, so no offset
        // is applied.
        int offset;
        if (this.HasGroupDescriptions())
            offset = 0;
        else if (this.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
            offset = this.IsAddingNew ? 2 : 1;
        else
            offset = 0;

        IList sourceCollection = this.SourceCollection as IList;

        // For adds, a missing index is looked up in the source list, and a given index must hold a
        // record whose data equals the item; either mismatch throws.
        if (action == NotifyCollectionChangedAction.Add)
        {
            if (index < 0)
            {
                index = sourceCollection.IndexOf(item);
                if (index < 0)
                    throw new InvalidOperationException(GeneratedInternalTypeHelper.DecryptString("", 12));
            }
            else if (!object.Equals(item, this.Records()[index].Data))
            {
                throw new InvalidOperationException(GeneratedInternalTypeHelper.DecryptString("", 12));
            }
        }

        if (!this.HasActiveSortOrFilter())
        {
            // Without sort or filter the view follows source order, so an item after the pending
            // new item moves down one, because that item is already counted in the offset.
            // Example: newItemIndex 2, index 5, leading placeholder while adding gives 5 - 1 + 2 =
            // 6.
            if (this.IsAddingNew && index > this.newItemIndex)
                index--;
            return index + offset;
        }

        if (action == NotifyCollectionChangedAction.Add)
        {
            if (!this.PassesFilter(item))
                return -2;
            // A negative index is read as the bitwise complement of an insertion point and turned
            // back into it: ~(-4) is 3.
            if (index < 0)
                index = ~index;
        }
        else if (action == NotifyCollectionChangedAction.Remove)
        {
            // Removing the pending new item maps to its reserved slot, the same slots the add case
            // uses.
            if (this.IsAddingNew && item == this.addingNewItem)
            {
                switch (this.NewItemPlaceholderPosition)
                {
                    case NewItemPlaceholderPosition.None:
                        return this.Records().Count - 1;
                    case NewItemPlaceholderPosition.AtBeginning:
                        return 1;
                    case NewItemPlaceholderPosition.AtEnd:
                        return this.Records().Count - 2;
                }
            }
            else
            {
                index = this.Records().sd(item);
                if (index < 0)
                    return -2;
            }
        }
        else
        {
            index = -1;
        }

        // A negative index is returned as it is, without the offset.
        if (index < 0)
            return index;
        return index + offset;
    }

    public void Refresh()
    {
        // The flag is set before the deferral check, so a refresh skipped here is still recorded.
        this.SetFlag(CollectionViewFlags.NeedsRefresh, true);
        if (this.deferRefreshCount > -1)
            return;
        this.EnsureCurrency();
    }

    public void Rebuild()
    {
        this.DetachTopLevelGroup();
    }

    private bool HasFlag(CollectionViewFlags flag)
    {
        return (this.flags & flag) != 0;
    }

    protected bool IsRefreshDeferred()
    {
        return this.deferRefreshCount > 0;
    }

    /// <summary>
    /// The flag is cleared only after EnsureCurrency has run; while refresh is deferred it stays
    /// set, so the pending work is not lost.
    /// </summary>
    protected void ProcessRefresh()
    {
        if (this.IsRefreshDeferred())
        {
            this.SetFlag(CollectionViewFlags.NeedsRefresh, true);
            return;
        }
        this.EnsureCurrency();
        this.SetFlag(CollectionViewFlags.NeedsRefresh, false);
    }

    private void UpdateSortComparer()
    {
        // A new SortComparer2 is built only when sort descriptions exist; otherwise the previous
        // comparer is kept. The filter is reapplied in both cases.
        if (this.sortDescriptions != null && this.sortDescriptions.Count > 0)
        {
            Func<object, string, object> func = new Func<object, string, object>(this.GetRecordsFieldValue);
            this.sortComparer = new SortComparer2(this.sortDescriptions, this.GetPropertyComparers(), this.Culture, func);
        }
        this.SetFilter(this.Filter);
    }

    protected virtual void EnsureCurrency()
    {
        // Currency state is captured first, so the notifications at the end fire only for values
        // that differ afterwards.
        object oldCurrentItem = this.currentItem;
        bool wasAfterLast = this.HasFlag(CollectionViewFlags.IsCurrentAfterLast);
        bool wasBeforeFirst = this.HasFlag(CollectionViewFlags.IsCurrentBeforeFirst);
        int oldPosition = this.currentPosition;

        if (oldCurrentItem == null)
            this.RaiseCurrentChanging();

        this.UpdateSortComparer();

        // An empty view or a position before the first item moves to -1. A position after the last
        // item moves to the count of display elements when grouped, else to the record count. Any
        // other position is left as it is.
        if (this.IsEmpty || wasBeforeFirst)
        {
            this.MoveCurrentToPosition(-1);
        }
        else if (wasAfterLast)
        {
            int count = this.HasGroupDescriptions() ? this.EnsureRootGroup().DisplayElements.Count : this.Records().Count;
            this.MoveCurrentToPosition(count);
        }

        // The Reset notification follows the re-placing, so listeners rebuild against the new sort
        // and filter.
        this.OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

        // With no prior current item this pairs with the CurrentChanging raised at the start.
        if (this.HasGroupDescriptions() || oldCurrentItem == null)
            this.RaiseCurrentChanged();

        if (this.IsCurrentAfterLast != wasAfterLast)
            this.a(GeneratedInternalTypeHelper.DecryptString("", 1));
        if (this.IsCurrentBeforeFirst != wasBeforeFirst)
            this.a(GeneratedInternalTypeHelper.DecryptString("", 1));
        if (oldPosition != this.CurrentPosition)
            this.a(GeneratedInternalTypeHelper.DecryptString("", 1));
        if (oldCurrentItem != this.CurrentItem)
            this.a(GeneratedInternalTypeHelper.DecryptString("", 1));
    }

    /// <summary>
    /// Created on first access, so later reads return the same collection.
    /// </summary>
    public SortDescriptionCollection SortDescriptions => this.sortDescriptions != null ? this.sortDescriptions : (this.sortDescriptions = new SortDescriptionCollection());

    public Dictionary<string, IComparer<object>> GetPropertyComparers()
    {
        if (this.comparers == null)
            this.comparers = new Dictionary<string, IComparer<object>>();
        return this.comparers;
    }

    /// <summary>
    /// The enumerator is walked by hand so that, when it is disposable, it is disposed even if
    /// attaching throws.
    /// </summary>
    private void AttachItems(IEnumerable items)
    {
        if (!isDeferring)
        {
            isDeferring = true;
        }
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object obj = enumerator.Current;
                AttachItem(obj);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private void DetachItems(IEnumerable items)
    {
        // Returns without work when isDeferring is false or when items is null.
        if (!isDeferring)
        {
            return;
        }
        if (items == null)
        {
            return;
        }
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object obj = enumerator.Current;
                DetachItem(obj);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private void DetachItem(object item)
    {
        INotifyPropertyChanged notifyPropertyChanged = item as INotifyPropertyChanged;
        if (notifyPropertyChanged == null || !this.IsDataView())
            return;
        // PropertyChangedEventManager holds weak references, and the empty property name covers
        // changes to any property.
        PropertyChangedEventManager.RemoveListener(notifyPropertyChanged, (IWeakEventListener) this, string.Empty);
    }

    private void AttachItem(object item)
    {
        INotifyPropertyChanged notifyPropertyChanged = item as INotifyPropertyChanged;
        if (notifyPropertyChanged == null)
            return;
        if (!isDeferring)
            isDeferring = true;
        // Listeners are added only when the source is a DataTable or DataView.
        if (!this.IsDataView())
            return;
        PropertyChangedEventManager.AddListener(notifyPropertyChanged, (IWeakEventListener) this, string.Empty);
    }

    public IEnumerable SourceCollection => sourceCollection;

    /// <summary>
    /// A null type leaves the stored item type unchanged. Interface types get a new adapter, and so
    /// does one specific full type name, which also clears isDirty.
    /// </summary>
    protected void UpdateItemType(Type type)
    {
        if (type == null)
            return;
        this.SetItemType(type);
        if (this.GetItemType().IsInterface)
            this.Adapter = this.CreateAdapter();
        if (this.GetItemType().FullName == GeneratedInternalTypeHelper.DecryptString("", 19))
        {
            this.isDirty = false;
            this.Adapter = this.CreateAdapter();
        }
    }

    public Type GetItemType()
    {
        return this.itemType;
    }

    private void SetItemType(Type type)
    {
        this.itemType = type;
    }

    /// <summary>
    /// True only for DataTable or DataView sources; it decides whether items get property-change
    /// listeners.
    /// </summary>
    public bool IsDataView() => (this.SourceCollection is DataTable) || this.SourceCollection is DataView;
}
