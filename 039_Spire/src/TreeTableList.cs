/*
 * Exposes a TreeTableCore as a generic and non-generic list of items, with key, paging and cell
 * operations. Each item holds its entry in a slot numbered by the core's capacity value. SourceOf
 * only reads that slot, while EnsureEntry also creates and stores an entry when needed. Most
 * members convert the item to its entry, call the core, and turn the returned entry back into an
 * item, giving default(TItem) when it is null. Many members first call OnStatusChanged, whose
 * handlers are added and removed without locks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Spire.Windows.Collections;
using XamlGeneratedNamespace;

internal class TreeTableList<TItem, TMatrix> : IList<TItem>, System.Collections.IList, IDisposable, ISupportInitialize, ITypedGrid<TItem, TMatrix> where TItem : IIndexedItems, ITreeTableCounterSource where TMatrix : IMatrixAccessor
{
    /// <summary>
    /// Every member delegates to this core. Dispose sets it to null.
    /// </summary>
    private TreeTableCore<TItem, TMatrix> _theFactory;
    /// <summary>
    /// Multicast handler list, changed only through the compare-and-swap loops below.
    /// </summary>
    private EventHandler<NotifyEventArgs> _statusChanged;

    public TreeTableCore<TItem, TMatrix> GetCore()
    {
        return _theFactory;
    }

    public object GetSource()
    {
        return _theFactory.GetSource();
    }

    public void SetSource(object source)
    {
        _theFactory.SetSource(source);
    }

    public int GetCapacity()
    {
        return _theFactory.GetCapacity();
    }

    public void SetCapacity(int capacity)
    {
        _theFactory.SetCapacity(capacity);
    }

    /// <summary>
    /// Both constructors pass this list to the core as its source.
    /// </summary>
    public TreeTableList(TreeTableCore<TItem, TMatrix> theFactory)
    {
       _theFactory = theFactory;
       _theFactory.SetSource((object)this);
    }

    public TreeTableList(TMatrix accessor, bool enabled)
    {
        _theFactory = new TreeTableCore<TItem, TMatrix>(accessor, enabled);
        _theFactory.SetSource((object)this);
    }

    /// <summary>
    /// Only drops the core reference. The core is not disposed, and status handlers stay attached.
    /// </summary>
    public void Dispose()
    {
        _theFactory = null;
    }

    /// <summary>
    /// Looks up the existing entry without creating one. A missing entry, or a null result from the
    /// core, gives default(TItem); RemoveItem2 and the cell methods follow the same pattern.
    /// </summary>
    public TItem ApplyItem2(TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry = SourceOf(item);
        if (entry == null)
        {
            return default(TItem);
        }

        TypedTreeTableEntry<TItem, TMatrix> result = _theFactory.ApplyItem(entry);
        if (result == null)
        {
            return default(TItem);
        }

        return result.GetCounterSource();
    }

    public TItem RemoveItem2(TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry = SourceOf(item);
        if (entry == null)
        {
            return default(TItem);
        }

        TypedTreeTableEntry<TItem, TMatrix> result = _theFactory.RemoveItem(entry);
        if (result == null)
        {
            return default(TItem);
        }

        return result.GetCounterSource();
    }

    /// <summary>
    /// The entry comes from SourceOf, so none is created. The core's result is converted without a
    /// null check.
    /// </summary>
    public TItem AddWithKey2(object key, TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 12));
        entry = SourceOf(item);
        entry = _theFactory.AddWithKey(key, entry);
        return entry.GetCounterSource();
    }

    public int GetIndexByKey(object key)
    {
        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 14));
        return _theFactory.GetIndexByKey(key);
    }

    public TItem GetItemByKey(object key)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 15));
        // When the core returns no entry for the key, default(TItem) is returned.
        entry = _theFactory.GetItemByKey(key);
        if (entry != null)
        {
            return entry.GetCounterSource();
        }

        return default(TItem);
    }

    public TItem RemoveByKey(object key)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 17));
        entry = _theFactory.RemoveByKey(key);
        if (entry != null)
        {
            return entry.GetCounterSource();
        }

        return default(TItem);
    }

    public void BeginInit()
    {
        _theFactory.BeginInit();
    }

    public void EndInit()
    {
        _theFactory.EndInit();
    }

    public bool GetIsSorted()
    {
        return _theFactory.GetIsSorted();
    }

    /// <summary>
    /// Handlers run synchronously, before the calling operation goes on. With no handlers, no event
    /// args are allocated.
    /// </summary>
    public void OnStatusChanged(string status)
    {
        if (_statusChanged != null)
        {
            _statusChanged.Invoke(this, new NotifyEventArgs(status));
        }
    }

    /// <summary>
    /// Combines the handler with the current list and publishes the result with CompareExchange. If
    /// another thread changed the field in between, CompareExchange returns that newer list and the
    /// loop retries with it, so no concurrent registration is lost.
    /// </summary>
    public void AddStatusChanged(EventHandler<NotifyEventArgs> handler)
    {
        EventHandler<NotifyEventArgs> current = _statusChanged;
        EventHandler<NotifyEventArgs> original;

        do
        {
            original = current;
            EventHandler<NotifyEventArgs> combined = (EventHandler<NotifyEventArgs>)Delegate.Combine(original, handler);
            current = Interlocked.CompareExchange(ref _statusChanged, combined, original);
        }
        while ((object)current != (object)original);
    }

    /// <summary>
    /// Same retry loop using Delegate.Remove. A handler that was never added leaves the list
    /// unchanged.
    /// </summary>
    public void RemoveStatusChanged(EventHandler<NotifyEventArgs> handler)
    {
        EventHandler<NotifyEventArgs> current = _statusChanged;
        EventHandler<NotifyEventArgs> original;

        do
        {
            original = current;
            EventHandler<NotifyEventArgs> reduced = (EventHandler<NotifyEventArgs>)Delegate.Remove(original, handler);
            current = Interlocked.CompareExchange(ref _statusChanged, reduced, original);
        }
        while ((object)current != (object)original);
    }

    public int IndexOf(TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 6));
        entry = SourceOf(item);
        return _theFactory.IndexOf(entry);
    }

    /// <summary>
    /// EnsureEntry binds the item to an entry of this core before the core inserts it.
    /// </summary>
    public void Insert(int index, TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 16));
        entry = EnsureEntry(item);
        _theFactory.Insert(index, entry);
    }

    /// <summary>
    /// The indexer range-checks the index, then the item is removed. Together with Count and
    /// Remove, one call raises four status notifications.
    /// </summary>
    public void RemoveAt(int index)
    {
        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 19));
        Remove(this[index]);
    }

    public TItem this[int index]
    {
        get
        {
            TypedTreeTableEntry<TItem, TMatrix> entry;

            OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 14));
            // Count also raises a notification, so one read raises two. With Count 3, indexes 0 to
            // 2 pass, while 3 and -1 throw.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            entry = _theFactory[index];
            if (entry == null)
            {
                return default(TItem);
            }

            return entry.GetCounterSource();
        }
        set
        {
            TypedTreeTableEntry<TItem, TMatrix> entry;

            // Null is rejected before any notification. The index is not range-checked here and
            // goes straight to the core.
            if ((object)value == null)
            {
                throw new ArgumentNullException(GeneratedInternalTypeHelper.DecryptString("", 11));
            }

            OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 11));
            entry = EnsureEntry(value);
            _theFactory[index] = entry;
        }
    }

    /// <summary>
    /// Ensures an entry and returns what AddEntry returns. The non-generic Add passes that value
    /// back as its result.
    /// </summary>
    public int GetIndexOfItem2(TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 6));
        entry = EnsureEntry(item);
        return _theFactory.AddEntry(entry);
    }

    void ICollection<TItem>.Add(TItem item)
    {
        // Discards the value that GetIndexOfItem2 returns.
        this.GetIndexOfItem2(item);
    }

    public void Clear()
    {
        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 17));
        _theFactory.Clear();
    }

    public bool Contains(TItem item)
    {
        // Null returns false before any notification or entry lookup.
        if ((object)item == null)
        {
            return false;
        }

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 13));
        return _theFactory.Contains(SourceOf(item));
    }

    /// <summary>
    /// Fills the array in enumeration order starting at arrayIndex, so three items with arrayIndex
    /// 2 land in array[2], array[3] and array[4]. An array that is too short throws
    /// IndexOutOfRangeException after the earlier slots have been written.
    /// </summary>
    public void CopyTo(TItem[] array, int arrayIndex)
    {
        int num = 0;

        foreach (TItem item in this)
        {
            array[arrayIndex + num] = item;
            num++;
        }
    }

    public int Count
    {
        get
        {
            OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 13));
            return _theFactory.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return _theFactory.IsReadOnly;
        }
    }

    public bool Remove(TItem item)
    {
        // Uses SourceOf, so no entry is created for an item that never had one.
        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 4));
        return _theFactory.Remove(SourceOf(item));
    }

    public IEnumerator<TItem> GetEnumerator()
    {
        return new TreeTableEnumerator<TItem, TMatrix>(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    bool System.Collections.IList.IsFixedSize
    {
        get { return false; }
    }

    int System.Collections.IList.Add(object item)
    {
        // The non-generic members cast object to TItem, so an argument of another type throws
        // InvalidCastException.
        return this.GetIndexOfItem2((TItem)item);
    }

    bool System.Collections.IList.Contains(object item)
    {
        return Contains((TItem)item);
    }

    int System.Collections.IList.IndexOf(object item)
    {
        return IndexOf((TItem)item);
    }

    void System.Collections.IList.Insert(int index, object item)
    {
        Insert(index, (TItem)item);
    }

    void System.Collections.IList.Remove(object item)
    {
        Remove((TItem)item);
    }

    object System.Collections.IList.this[int index]
    {
        get { return this[index]; }
        set { this[index] = (TItem)value; }
    }

    void System.Collections.ICollection.CopyTo(Array array, int index)
    {
        // The cast needs a TItem[]. Any other array type throws InvalidCastException.
        CopyTo((TItem[])array, index);
    }

    bool System.Collections.ICollection.IsSynchronized
    {
        get { return false; }
    }

    object System.Collections.ICollection.SyncRoot
    {
        get { return null; }
    }

    /// <summary>
    /// Reads and casts whatever the item stores in the slot numbered by the capacity value. A null
    /// slot yields null.
    /// </summary>
    private TypedTreeTableEntry<TItem, TMatrix> SourceOf(TItem item)
    {
        return (TypedTreeTableEntry<TItem, TMatrix>)(object)item.GetItem(GetCapacity());
    }

    /// <summary>
    /// Reuses the stored entry only if it exists and its tree table is the same object as the
    /// core's. Otherwise a new entry for this core is created and written into the item's slot, so
    /// later SourceOf calls find it.
    /// </summary>
    private TypedTreeTableEntry<TItem, TMatrix> EnsureEntry(TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry = SourceOf(item);

        if (entry != null
            && entry.GetTreeTable() != null
            && (object)entry.GetTreeTable() == (object)_theFactory.GetTreeTable())
        {
            return entry;
        }

        entry = new TypedTreeTableEntry<TItem, TMatrix>(_theFactory, item);
        item.SetItem(_theFactory.GetCapacity(), (ITreeItem)entry);

        return entry;
    }

    public void SetIsPaged(bool value)
    {
        _theFactory.SetIsPaged(value);
    }

    public bool GetIsPaged()
    {
        return _theFactory.GetIsPaged();
    }

    public IElementNode[] GetPageElements(IElementListSource source)
    {
        return _theFactory.GetPageElements(source);
    }

    public void SetIsReadOnly(bool value)
    {
        _theFactory.SetIsReadOnly(value);
    }

    public TMatrix GetBase()
    {
        // GetBase raises a status notification, while GetRootNode below it does not.
        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 1));
        return _theFactory.GetBase();
    }

    public TMatrix GetRootNode()
    {
        return _theFactory.GetRootNode();
    }

    public TItem GetCellValue2(TMatrix matrix, int index)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 18));
        entry = _theFactory.GetCellValue(matrix, index);
        if (entry == null)
        {
            return default(TItem);
        }

        return entry.GetCounterSource();
    }

    public TItem SetCellValue2(TMatrix matrix, int index, bool create)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry;

        OnStatusChanged(GeneratedInternalTypeHelper.DecryptString("", 13));
        // The create flag goes to the core unchanged.
        entry = _theFactory.SetCellValue(matrix, index, create);
        if (entry == null)
        {
            return default(TItem);
        }

        return entry.GetCounterSource();
    }

    public TItem InsertCell2(TItem item, int index)
    {
        // Without an existing entry, nothing reaches the core. This holds for InsertCell2,
        // RemoveCell2, AppendCell2 and ClearCell2.
        TypedTreeTableEntry<TItem, TMatrix> entry = SourceOf(item);
        if (entry == null)
        {
            return default(TItem);
        }

        TypedTreeTableEntry<TItem, TMatrix> result = _theFactory.InsertCell(entry, index);
        if (result == null)
        {
            return default(TItem);
        }

        return result.GetCounterSource();
    }

    public TItem RemoveCell2(TItem item, int index)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry = SourceOf(item);
        if (entry == null)
        {
            return default(TItem);
        }

        TypedTreeTableEntry<TItem, TMatrix> result = _theFactory.RemoveCell(entry, index);
        if (result == null)
        {
            return default(TItem);
        }

        return result.GetCounterSource();
    }

    public TItem AppendCell2(TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry = SourceOf(item);
        if (entry == null)
        {
            return default(TItem);
        }

        TypedTreeTableEntry<TItem, TMatrix> result = _theFactory.AppendCell(entry);
        if (result == null)
        {
            return default(TItem);
        }

        return result.GetCounterSource();
    }

    public TItem ClearCell2(TItem item)
    {
        TypedTreeTableEntry<TItem, TMatrix> entry = SourceOf(item);
        if (entry == null)
        {
            return default(TItem);
        }

        TypedTreeTableEntry<TItem, TMatrix> result = _theFactory.ClearCell(entry);
        if (result == null)
        {
            return default(TItem);
        }

        return result.GetCounterSource();
    }
}
