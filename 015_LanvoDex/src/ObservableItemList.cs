/*
 * Wraps an ArrayList of ValueBase items and invokes callbacks after each Add, Remove and Clear.
 * Every change is made to the list first and then reported to each handler of the matching
 * collection in turn, so handlers already see the new Count. Add and remove handlers receive the
 * sender with an ItemEventArgs, while clear handlers receive only the sender.
 */
using System;
using System.Collections;

internal class ObservableItemList : IEnumerable
{
    public ListenerCollection AddHandlers;
    public ListenerCollection2 RemoveHandlers;
    public SubscriberCollection ClearHandlers;
    private ArrayList intermediateList = new ArrayList();

    public ObservableItemList()
    {
        AddHandlers = new ListenerCollection();
        RemoveHandlers = new ListenerCollection2();
        ClearHandlers = new SubscriberCollection();
    }

    public void Add(ValueBase item)
    {
        intermediateList.Add(item);
        OnAddingNewItem(item);
    }

    public void Remove(ValueBase item)
    {
        // ArrayList.Remove takes out only the first equal element and does nothing if there is
        // none; the remove handlers are called either way.
        intermediateList.Remove(item);
        OnRemoveItem(item);
    }

    public void Clear()
    {
        intermediateList.Clear();
        OnClearItems();
    }

    public int Count
    {
        get
        {
            return intermediateList.Count;
        }
    }

    private void OnAddingNewItem(ValueBase item)
    {
        // With a null or empty collection there is nothing to call, and no event args are created.
        if (this.AddHandlers == null || AddHandlers.Count == 0)
        {
            return;
        }
        foreach (AddObserver handler in AddHandlers)
        {
            // Each handler gets its own ItemEventArgs instance.
            handler(this, new ItemEventArgs(item));
        }
    }

    private void OnRemoveItem(ValueBase item)
    {
        if (this.RemoveHandlers == null || RemoveHandlers.Count == 0)
        {
            return;
        }
        foreach (IWriter handler in RemoveHandlers)
        {
            handler(this, new ItemEventArgs(item));
        }
    }

    private void OnClearItems()
    {
        if (this.ClearHandlers == null || ClearHandlers.Count == 0)
        {
            return;
        }
        foreach (ClearObserver handler in ClearHandlers)
        {
            handler(this);
        }
    }

    /// <summary>
    /// A linear scan that calls Equals on each stored element, so that element's override decides
    /// equality; it stops at the first match.
    /// </summary>
    public bool Contains(ValueBase item)
    {
        bool result = false;
        foreach (ValueBase listItem in intermediateList)
        {
            if (listItem.Equals(item))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public ValueBase this[int index]
    {
        get
        {
            // An index outside the list makes ArrayList throw ArgumentOutOfRangeException.
            return (ValueBase)intermediateList[index];
        }
    }

    /// <summary>
    /// Changing the list while this enumerator is in use makes the ArrayList enumerator throw
    /// InvalidOperationException.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return intermediateList.GetEnumerator();
    }
}
