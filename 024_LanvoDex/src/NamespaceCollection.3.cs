/*
 * Wraps a named-object collection, casting each result to NamedDestination so items of other types
 * come back as null. Add and FindItem register the item's namespace first when needed; Remove
 * matches by reference, and enumeration casts each inner element.
 */
using System.Collections;
using System.Collections.Generic;

internal class NamespaceCollection : NamedCollectionBase, IEnumerable<NamedDestination>
{
    internal NamespaceCollection(WorkbookContainer owner)
        : base(owner)
    {
    }

    public bool Contains(string name)
    {
        return qjk(name) != null;
    }

    public NamedDestination Get(string name)
    {
        return qjk(name) as NamedDestination;
    }

    /// <summary>
    /// Runs the namespace registration before handing the item to the base collection; the result
    /// is the base's return cast, or null if that is not a NamedDestination.
    /// </summary>
    public NamedDestination Add(NamedDestination item)
    {
        RegisterNamespace(item);
        return qjj(item) as NamedDestination;
    }

    public NamedDestination Find(string name)
    {
        return qjh(name) as NamedDestination;
    }

    /// <summary>
    /// Scans by index and removes only the first element that is the same instance; an equal but
    /// distinct object is not removed, and null is returned when nothing matches.
    /// </summary>
    public NamedDestination Remove(NamedDestination item)
    {
        for (int i = 0; i < qjk(); i++)
        {
            if (ReferenceEquals(qjf()[i], item))
            {
                qji(i);
                return item;
            }
        }
        return null;
    }

    public NamedDestination this[int index]
    {
        get
        {
            return qjf(index) as NamedDestination;
        }
    }

    public NamedDestination FindByKeys(string first, string second)
    {
        return qjf(first, second) as NamedDestination;
    }

    public NamedDestination FindItem(NamedDestination item)
    {
        RegisterNamespace(item);
        return qjf(item) as NamedDestination;
    }

    public NamedDestination Lookup(string first, string second)
    {
        return qjk(first, second) as NamedDestination;
    }

    public IEnumerator<NamedDestination> GetEnumerator()
    {
        return new ItemEnumerator(qjf());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Only items whose string value equals the empty string trigger registration, which passes two
    /// of the item's values to AddNamespace on an object reached through the item.
    /// </summary>
    private void RegisterNamespace(NamedDestination item)
    {
        if (item.__n6affdae3b3c1aa6aa7689e9b().Equals(""))
        {
            item.inz().afyu().AddNamespace(item.iob(), item.iqg());
        }
    }

    private class ItemEnumerator : IEnumerator<NamedDestination>
    {
        private IEnumerator<NamedObject> m_inner;

        public ItemEnumerator(IEnumerable<NamedObject> items)
        {
            m_inner = items.GetEnumerator();
        }

        public void Dispose()
        {
            m_inner.Dispose();
        }

        public bool MoveNext()
        {
            return m_inner.MoveNext();
        }

        public void Reset()
        {
            m_inner.Reset();
        }

        NamedDestination IEnumerator<NamedDestination>.Current
        {
            get
            {
                return m_inner.Current as NamedDestination;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return ((IEnumerator<NamedDestination>)this).Current;
            }
        }
    }
}
