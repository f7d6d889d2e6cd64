/*
 * Stores RecordEntry items in an ObservableCollection behind the IRecordEntryList interface.
 * Adding, inserting, removing and clearing go straight to that collection, while IndexOf, Contains
 * and update batching go through an EntryTracker built over the same collection. Every change the
 * collection reports is raised again, with this object as sender, to handlers registered through
 * CollectionChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Threading;
using Spire.Windows.Data;

internal class RecordCollection : IRecordEntryList
{
    //列表存储数据源
    private ObservableCollection<RecordEntry> _collection;
    private EntryTracker<RecordEntry> _internalList;
    //数据改变事件
    private NotifyCollectionChangedEventHandler _listenersCollectionChanged;

    public RecordCollection()
    {
        _collection = new ObservableCollection<RecordEntry>();
        _internalList = new EntryTracker<RecordEntry>(_collection);
        // The handler field is copied to a local before the null check, so a handler removed on
        // another thread between the check and the call cannot cause a null invocation.
        _collection.CollectionChanged += (sender, e) =>
        {
            var _handler = this._listenersCollectionChanged;
            if (_handler != null)
                _handler(this, e);
        };
    }

    public void Dispose()
    {
        // Clear runs first and raises the forwarded event to any handlers still attached, before
        // the tracker's c() is called.
        this._collection.Clear();
        this._internalList.c();
    }

    public void BeginRecordUpdate()
    {
        // b() is called only when GetIsUpdating reports false, so repeated calls during an update
        // are ignored rather than counted.
        if (!GetIsUpdating())
        {
            _internalList.b();
        }
    }

    public void EndRecordUpdate()
    {
        // e() likewise runs only while GetIsUpdating reports true, so an unmatched call does
        // nothing.
        if (GetIsUpdating())
        {
            _internalList.e();
        }
    }

    public bool GetIsUpdating()
    {
        return _internalList.d();
    }

    public int IndexOf(RecordEntry item)
    {
        return this._internalList.c(item);
    }

    public void Insert(int index, RecordEntry item)
    {
        this._collection.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
        this._collection.RemoveAt(index);
    }

    public RecordEntry this[int index]
    {
        get
        {
            return this._collection[index];
        }
        set
        {
        }
    }

    public void Add(RecordEntry item)
    {
        this._collection.Add(item);
    }

    public void Clear()
    {
        this._collection.Clear();
    }

    public bool Contains(RecordEntry item)
    {
        // A result of -1 means absent; zero or above counts as present.
        return this._internalList.b(item) > -1;
    }

    public void CopyTo(RecordEntry[] array, int arrayIndex)
    {
        this._collection.CopyTo(array, arrayIndex);
    }

    public int Count
    {
        get
        {
            return this._collection.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public bool Remove(RecordEntry item)
    {
        return this._collection.Remove(item);
    }

    public IEnumerator<RecordEntry> GetEnumerator()
    {
        return this._collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        add
        {
            // The current delegate list is read, combined with value, and published with
            // CompareExchange only if the field still holds what was read; if another thread
            // changed it in between, the loop retries with the new value so no subscription is
            // lost.
            NotifyCollectionChangedEventHandler _local;
            do
            {
                _local = this._listenersCollectionChanged;
                var _actual = (NotifyCollectionChangedEventHandler) Delegate.Combine(_local, value);
                // Casting to object makes this a reference comparison rather than the delegate
                // equality operator.
                if ((object) _local == (object) Interlocked.CompareExchange(ref this._listenersCollectionChanged, _actual, _local))
                    break;
            }
            while (true);
        }
        remove
        {
            // The same retry loop; when the last handler is removed, Delegate.Remove yields null,
            // which the forwarding lambda checks for.
            NotifyCollectionChangedEventHandler _local;
            do
            {
                _local = this._listenersCollectionChanged;
                var _actual = (NotifyCollectionChangedEventHandler) Delegate.Remove(_local, value);
                if ((object) _local == (object) Interlocked.CompareExchange(ref this._listenersCollectionChanged, _actual, _local))
                    break;
            }
            while (true);
        }
    }
}
