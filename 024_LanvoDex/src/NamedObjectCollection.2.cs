/*
 * Gives typed access to a named-object collection held by the base class. Every lookup forwards to
 * a base method and casts the result with as, so an entry that is not an spr5353 comes back null.
 * Replace and Contains register the item's namespace first, and Remove scans by reference.
 * Enumeration wraps the base sequence of spr5589 in a casting enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class NamedObjectCollection : spr2742, IEnumerable<spr5353> {
    internal NamedObjectCollection(spr3796 owner) : base(owner) {
    }
    public bool ContainsKey(string name)
    {
        // True when the base name lookup finds any entry, even one the typed getters would turn
        // into null.
        return !(this.qsg(name) == null);
    }
    public spr5353 GetByName(string name)
    {
        return this.qsg(name) as spr5353;
    }
    public spr5353 Replace(spr5353 item)
    {
        // The namespace is registered before the base call sees the item.
        this.RegisterNamespace(item);
        return this.qsf(item) as spr5353;
    }
    public spr5353 FindByName(string name)
    {
        return this.qsd(name) as spr5353;
    }
    public spr5353 Remove(spr5353 item)
    {
        for (int index = 0; index < this.qsg(); index++)
        {
            // The object casts force a reference comparison, so only the first occurrence of this
            // exact instance is removed; null means it was absent.
            if ((object)this.qsb()[index] == (object)item)
            {
                this.qse(index);
                return item;
            }
        }
        return null;
    }
    public spr5353 this[int index]
    {
        get
        {
            return this.qsb(index) as spr5353;
        }
    }
    public spr5353 GetByNamespace(string name, string namespaceUri)
    {
        return this.qsb(name, namespaceUri) as spr5353;
    }
    public spr5353 Contains(spr5353 item)
    {
        this.RegisterNamespace(item);
        return this.qsb(item) as spr5353;
    }
    public spr5353 FindByQualifiedName(string name, string namespaceUri)
    {
        return this.qsg(name, namespaceUri) as spr5353;
    }
    public IEnumerator<spr5353> GetEnumerator()
    {
        return new NamedObjectCollection.Enumerator2(this.qsb());
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
    private void RegisterNamespace(spr5353 item)
    {
        // Only items whose __n6affdae3b3c1aa6aa7689e9b result equals this fixed string get their
        // iqt() and isy() pair added through AddNamespace on item.iqr().ahlk().
        if (item.__n6affdae3b3c1aa6aa7689e9b().Equals(PdfNamedAction.b("", 0)))
        {
            item.iqr().ahlk().AddNamespace(item.iqt(), item.isy());
        }
    }
    private partial class Enumerator2 : IDisposable, IEnumerator<spr5353> {
        public Enumerator2(IEnumerable<spr5589> items)
        {
            this.tpz = items.GetEnumerator();
        }
        public void Dispose()
        {
            this.tpz.Dispose();
        }
        public bool MoveNext()
        {
            return this.tpz.MoveNext();
        }
        public void Reset()
        {
            this.tpz.Reset();
        }
        spr5353 System.Collections.Generic.IEnumerator<spr5353>.Current
        {
            get
            {
                // Entries that are not spr5353 yield null instead of throwing.
                return this.tpz.Current as spr5353;
            }
        }
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return ((IEnumerator<spr5353>)this).Current;
            }
        }
    }
}
