/*
 * A named-node map of attribute nodes whose add and set operations also register a namespace with
 * the owning document's namespace manager. Lookups delegate to the base map and cast the result,
 * so an entry that is not an attribute comes back as null. Enumeration wraps the base item
 * enumerator and casts each item the same way.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class NamespaceCollection : NamedNodeMapBase, IEnumerable<XmlAttributeNode>
{
    internal NamespaceCollection(XmlOwnerNode owner) : base(owner)
    {
    }

    public bool Contains(string name) => 
		(this.GetNamedItem(name) != null);

    public XmlAttributeNode GetByName(string name) => 
		(this.GetNamedItem(name) as XmlAttributeNode);

    public XmlAttributeNode Add(XmlAttributeNode item)
    {
        // Registration happens before the item is appended, so the manager knows the namespace
        // even if appending fails.
        this.RegisterNamespace(item);
        return (this.AppendItem(item) as XmlAttributeNode);
    }

    public XmlAttributeNode Find(string name) => 
		(this.FindItem(name) as XmlAttributeNode);

    /// <summary>
    /// Scans by !=, removes only the first match, and returns null when the item is not present.
    /// </summary>
    public XmlAttributeNode Remove(XmlAttributeNode item)
    {
        int index = 0;
        while (true)
        {
            if (index < this.GetCount())
            {
                if (this.Items()[index] != item)
                {
                    index++;
                    continue;
                }
                this.RemoveItemAt(index);
                return item;
            }
            return null;
        }
    }

    public XmlAttributeNode this[int index] => 
		(this.ItemAt(index) as XmlAttributeNode);

    public XmlAttributeNode ContainsWithPrefix(string localName, string namespaceUri) => 
		(this.LookupItem(localName, namespaceUri) as XmlAttributeNode);

    /// <summary>
    /// Despite the name, this registers the namespace and then sets or replaces the named item,
    /// returning whatever SetNamedItem returns.
    /// </summary>
    public XmlAttributeNode ContainsItem(XmlAttributeNode item)
    {
        this.RegisterNamespace(item);
        return (this.SetNamedItem(item) as XmlAttributeNode);
    }

    public XmlAttributeNode FindWithPrefix(string localName, string namespaceUri) => 
		(this.GetNamedItem(localName, namespaceUri) as XmlAttributeNode);

    public IEnumerator<XmlAttributeNode> GetEnumerator() => 
		new NamespaceEnumerator(this.Items());

    IEnumerator IEnumerable.GetEnumerator() => 
		this.GetEnumerator();

    private void RegisterNamespace(XmlAttributeNode item)
    {
        // Only attributes whose prefix equals the string returned by PdfNamedAction.b are
        // recorded, mapping the local name to the attribute's value.
        if (item.Prefix().Equals(PdfNamedAction.b("", 8)))
        {
            item.OwnerDocument().NamespaceManager().AddNamespace(item.LocalName(), item.Value());
        }
    }

    private partial class NamespaceEnumerator : IEnumerator<XmlAttributeNode>, IDisposable, IEnumerator
    {
        /// <summary>
        /// Dispose, Reset and MoveNext all forward to this inner enumerator.
        /// </summary>
        private IEnumerator<XmlNodeBase> inner;

        public NamespaceEnumerator(IEnumerable<XmlNodeBase> items)
        {
            this.inner = items.GetEnumerator();
        }

        public void Dispose()
        {
            this.inner.Dispose();
        }

        public bool MoveNext() => 
			this.inner.MoveNext();

        public void Reset()
        {
            this.inner.Reset();
        }

        XmlAttributeNode IEnumerator<XmlAttributeNode>.Current => 
			(this.inner.Current as XmlAttributeNode);

        /// <summary>
        /// The non-generic Current goes through CurrentItem instead of the typed cast.
        /// </summary>
        object IEnumerator.Current => 
			this.CurrentItem();
    }
}
