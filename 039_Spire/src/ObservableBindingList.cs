/*
 * Mirrors a source collection into this List<T> and re-raises each change to subscribers of its
 * own handler chain. A source is attached through BindCollection (an INotifyCollectionChanged) or
 * BindBindingList (an IBindingList), and binding-list events are first translated into
 * NotifyCollectionChangedEventArgs. ApplyChange edits this list by index before handlers run, so
 * handlers see the updated contents. Binding copies no existing items, so indices only line up if
 * this list already matches the source or a Reset reloads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

internal class ObservableBindingList<T> : List<T>, ICollectionChangeSource
{
	public ObservableBindingList()
	{
	}

	public void AddChangedHandler(NotifyCollectionChangedEventHandler handler)
	{
		// Subscribes without a lock: it combines against a snapshot and retries if another thread
		// swapped the field in between, so no concurrent add is lost.
		NotifyCollectionChangedEventHandler current = this.collectionChanged;
		NotifyCollectionChangedEventHandler previous;
		do
		{
			previous = current;
			NotifyCollectionChangedEventHandler value = (NotifyCollectionChangedEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.collectionChanged, value, previous);
		}
		while (current != previous);
	}

	public void RemoveChangedHandler(NotifyCollectionChangedEventHandler handler)
	{
		// Uses the same retry loop as AddChangedHandler, and removing a handler that is not in the
		// chain leaves the chain unchanged.
		NotifyCollectionChangedEventHandler current = this.collectionChanged;
		NotifyCollectionChangedEventHandler previous;
		do
		{
			previous = current;
			NotifyCollectionChangedEventHandler value = (NotifyCollectionChangedEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.collectionChanged, value, previous);
		}
		while (current != previous);
	}

	public void BindCollection(INotifyCollectionChanged collection)
	{
		this.sourceCollection = collection;
		collection.CollectionChanged += this.OnSourceCollectionChanged;
	}

	private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// With no subscribers the change is dropped entirely, so this list is not updated either.
		if (this.collectionChanged == null)
		{
			return;
		}
		this.ApplyChange(sender, e);
		this.collectionChanged(this, e);
	}

	public void BindBindingList(IBindingList bindingList)
	{
		this.sourceBindingList = bindingList;
		bindingList.ListChanged += this.OnSourceListChanged;
	}

	private void OnSourceListChanged(object sender, ListChangedEventArgs e)
	{
		NotifyCollectionChangedEventArgs args = null;
		List<T> changedItems = new List<T>();
		IList list = null;
		// Reset carries no index, so the sender is only read, as an IList, for the other change
		// types, to fetch the affected item.
		if (e.ListChangedType != ListChangedType.Reset)
		{
			list = sender as IList;
		}
		switch (e.ListChangedType)
		{
		case ListChangedType.Reset:
			args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
			break;
		case ListChangedType.ItemAdded:
			changedItems.Add((T)list[e.NewIndex]);
			args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems, e.NewIndex);
			break;
		case ListChangedType.ItemDeleted:
			// The deleted item is no longer in the sender, so the args carry an empty item list
			// and only the index is used.
			args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, changedItems, e.NewIndex);
			break;
		case ListChangedType.ItemMoved:
			changedItems.Add((T)list[e.NewIndex]);
			args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, changedItems, e.NewIndex, e.OldIndex);
			break;
		case ListChangedType.ItemChanged:
			// The current item is passed as both new and old value, and both starting indices
			// become NewIndex, so ApplyChange removes and reinserts at the same position.
			args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, (T)list[e.NewIndex], (T)list[e.NewIndex], e.NewIndex);
			break;
		}
		this.ApplyChange(sender, args);
		if (this.collectionChanged != null)
		{
			this.collectionChanged(this, args);
		}
	}

	private void ApplyChange(object sender, NotifyCollectionChangedEventArgs e)
	{
		switch (e.Action)
		{
		case NotifyCollectionChangedAction.Add:
			// Only the first item is applied, which matches the single-item args built in
			// OnSourceListChanged.
			this.Insert(e.NewStartingIndex, (T)e.NewItems[0]);
			break;
		case NotifyCollectionChangedAction.Remove:
			this.RemoveAt(e.OldStartingIndex);
			break;
		case NotifyCollectionChangedAction.Replace:
			this.RemoveAt(e.OldStartingIndex);
			this.Insert(e.NewStartingIndex, (T)e.NewItems[0]);
			break;
		case NotifyCollectionChangedAction.Move:
			// For example, a move from index 0 to 2 removes at 0, which shifts later items down,
			// then inserts at 2 in the shortened list.
			this.RemoveAt(e.OldStartingIndex);
			this.Insert(e.NewStartingIndex, (T)e.NewItems[0]);
			break;
		case NotifyCollectionChangedAction.Reset:
			this.Clear();
			// The binding list takes precedence, and a collection that is not IEnumerable<T>
			// leaves this list empty after Clear.
			if (this.sourceBindingList != null)
			{
				this.AddItems(this.sourceBindingList.GetEnumerator());
			}
			else if (this.sourceCollection != null)
			{
				IEnumerable<T> items = this.sourceCollection as IEnumerable<T>;
				if (items != null)
				{
					this.AddItems(items.GetEnumerator());
				}
			}
			break;
		}
	}

	private void AddItems(IEnumerator enumerator)
	{
		while (enumerator.MoveNext())
		{
			this.Add((T)enumerator.Current);
		}
	}

	/// <summary>
	/// This is the backing chain for AddChangedHandler and RemoveChangedHandler, and null means
	/// there are no subscribers.
	/// </summary>
	private NotifyCollectionChangedEventHandler collectionChanged;

	private INotifyCollectionChanged sourceCollection;

	private IBindingList sourceBindingList;
}
