/*
 * Keeps EquatableKey items in an ArrayList and reports each change after it is made. Add notifies
 * Listeners, Remove notifies Observers and Clear notifies Watchers. Each receiver gets the list
 * itself and, for Add and Remove, the affected item.
 */
using System;
using System.Collections;

internal class ObservableItemList : System.Collections.IEnumerable
{
  public HandlerCollection Listeners;
  public ObserverCollection Observers;
  public WatcherCollection Watchers;
  private ArrayList items = new ArrayList();

  public ObservableItemList()
  {
    this.Listeners = new HandlerCollection();
    this.Observers = new ObserverCollection();
    this.Watchers = new WatcherCollection();
  }

  public void Add(EquatableKey item)
  {
    this.items.Add(item);
    this.OnItemAdded(item);
  }

  public void Remove(EquatableKey item)
  {
    // The notification fires even when the item was not present, and only the first equal element
    // is removed.
    this.items.Remove(item);
    this.OnItemRemoved(item);
  }

  public void Clear()
  {
    this.items.Clear();
    this.OnCleared();
  }

  public int Count
  {
    get
    {
      return this.items.Count;
    }
  }

  private void OnItemAdded(EquatableKey item)
  {
    // The public collection fields can be replaced with null, so each notifier checks them before
    // iterating.
    if (this.Listeners != null && this.Listeners.Count != 0)
    {
      foreach (IItemAddedListener listener in this.Listeners)
        listener.Report(this, new ItemEventArgs(item));
    }
    else
      return;
  }

  private void OnItemRemoved(EquatableKey item)
  {
    if (this.Observers != null && this.Observers.Count != 0)
    {
      foreach (IItemRemovedObserver observer in this.Observers)
        observer.Report(this, new ItemEventArgs(item));
    }
    else
      return;
  }

  private void OnCleared()
  {
    if (this.Watchers != null && this.Watchers.Count != 0)
    {
      foreach (IClearWatcher watcher in this.Watchers)
        watcher.Report(this);
    }
    else
      return;
  }

  public bool Contains(EquatableKey item)
  {
    // A linear scan that calls each stored key's Equals with the argument.
    foreach (EquatableKey key in this.items)
    {
      if (key.Equals(item))
        return true;
    }
    return false;
  }

  public EquatableKey this[int index]
  {
    get
    {
      return (EquatableKey) this.items[index];
    }
  }

  /// <summary>
  /// The ArrayList enumerator throws if the list changes during enumeration.
  /// </summary>
  public IEnumerator GetEnumerator()
  {
    return this.items.GetEnumerator();
  }
}
