/*
 * Gives a NamedItem-typed view over the base collection. Each lookup delegates to the base and
 * casts with as, so a hit that is not a NamedItem comes back as null. Add and Contains first
 * register the item's prefix and namespace URI with its document's namespace manager, but only for
 * one node kind. Enumeration wraps the base items and casts each one the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class NamedObjectCollection : NamedCollectionBase, IEnumerable<NamedItem>
{
    internal NamedObjectCollection(CollectionContext context)
    : base(context)
    {
    }

    public bool ContainsName(string name)
    {
        // This is true whenever the base finds any item, even one that FindByName would return as
        // null.
        return !(this.GetByName(name) == null);
    }

    public NamedItem FindByName(string name)
    {
        return this.GetByName(name) as NamedItem;
    }

    public NamedItem Add(NamedItem item)
    {
        // The namespace is registered before the item is stored, so the document already knows the
        // prefix when the item joins the collection.
        this.RegisterNamespace(item);
        return this.AddItem(item) as NamedItem;
    }

    public NamedItem FindByKey(string key)
    {
        return this.GetByKey(key) as NamedItem;
    }

    public NamedItem Remove(NamedItem item)
    {
        // Matching is by reference, and only the first occurrence is removed; null means the item
        // was not present.
        for (int i = 0; i < this.GetCount(); i++)
        {
            if (this.Items()[i] == item)
            {
                this.RemoveAt(i);
                return item;
            }
        }
        return null;
    }

    public NamedItem this[int index]
    {
        get
        {
            return this.GetAt(index) as NamedItem;
        }
    }

    public NamedItem FindByNamespaceKey(string namespaceUri, string key)
    {
        return this.GetByNamespaceKey(namespaceUri, key) as NamedItem;
    }

    /// <summary>
    /// This returns the matching stored item or null, and may register the item's namespace as a
    /// side effect.
    /// </summary>
    public NamedItem Contains(NamedItem item)
    {
        this.RegisterNamespace(item);
        return this.FindItem(item) as NamedItem;
    }

    public NamedItem FindByNamespace(string namespaceUri, string name)
    {
        return this.GetByNamespace(namespaceUri, name) as NamedItem;
    }

    public IEnumerator<NamedItem> GetEnumerator()
    {
        return new NamedObjectCollection.WrappedEnumerator(this.Items());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    private void RegisterNamespace(NamedItem item)
    {
        int keyIndex = 4;
        // Only items whose node kind equals the string returned by PdfNamedAction.b get their
        // prefix registered; all others are left alone.
        if (item.GetNodeKind().Equals(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
        {
            item.GetDocument().GetNamespaceManager().AddNamespace(item.GetPrefix(), item.GetNamespaceUri());
        }
    }

    private partial class WrappedEnumerator : IEnumerator<NamedItem>, IDisposable, IEnumerator
    {
        public WrappedEnumerator(IEnumerable<Item> items)
        {
            this.inner = items.GetEnumerator();
        }

        public void Dispose()
        {
            this.inner.Dispose();
        }

        public bool MoveNext()
        {
            return this.inner.MoveNext();
        }

        public void Reset()
        {
            // Reset forwards to the wrapped enumerator, so it works only if that enumerator
            // supports resetting.
            this.inner.Reset();
        }

        NamedItem IEnumerator<NamedItem>.Current
        {
            get
            {
                return this.inner.Current as NamedItem;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return ((IEnumerator<NamedItem>)this).Current;
            }
        }
    }
}
