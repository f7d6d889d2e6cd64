/*
 * Presents NamespaceBase storage as a typed collection of XmlNodeItem. Each lookup forwards to a
 * base qw* method and casts the result with as, so a stored entry of another type comes back as
 * null. Register and GetMatching first call AddNamespaceDeclaration. When the node's
 * __n6affdae3b3c1aa6aa7689e9b() equals PdfNamedAction.b("", 0), that method adds the node's iqi()
 * and isn() pair to the owner reached through iqg().ahyy(). Enumeration wraps the base sequence
 * and casts each element when it is read.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class NamespaceCollection : NamespaceBase, IEnumerable<XmlNodeItem>
{
    internal NamespaceCollection(NamespaceHost host) : base(host)
    {
    }

    public bool ContainsName(string name)
    {
        // This returns true for any non-null entry, even one that GetByName would turn into null.
        return this.qwk(name) != null;
    }

    public XmlNodeItem GetByName(string name)
    {
        return this.qwk(name) as XmlNodeItem;
    }

    public XmlNodeItem Register(XmlNodeItem node)
    {
        this.AddNamespaceDeclaration(node);
        return this.qwj(node) as XmlNodeItem;
    }

    public XmlNodeItem GetByKey(string key)
    {
        return this.qwh(key) as XmlNodeItem;
    }

    public XmlNodeItem Remove(XmlNodeItem node)
    {
        // The scan compares by reference and removes only the first match through qwi(i); it
        // returns null if the node is absent.
        for (int i = 0; i < this.qwk(); i++)
        {
            if (this.qwf()[i] == node)
            {
                this.qwi(i);
                return node;
            }
        }
        return null;
    }

    public XmlNodeItem this[int index]
    {
        get
        {
            return this.qwf(index) as XmlNodeItem;
        }
    }

    public XmlNodeItem GetByNamespaceName(string localName, string namespaceUri)
    {
        return this.qwf(localName, namespaceUri) as XmlNodeItem;
    }

    public XmlNodeItem GetMatching(XmlNodeItem node)
    {
        // The namespace declaration is added even when no matching node is then found.
        this.AddNamespaceDeclaration(node);
        return this.qwf(node) as XmlNodeItem;
    }

    public XmlNodeItem LookupByName(string localName, string namespaceUri)
    {
        return this.qwk(localName, namespaceUri) as XmlNodeItem;
    }

    public IEnumerator<XmlNodeItem> GetEnumerator()
    {
        // Elements are cast one by one as the enumerator advances, not copied up front.
        return new NamespaceCollection.NodeEnumerator(this.qwf());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    private void AddNamespaceDeclaration(XmlNodeItem node)
    {
        if (node.__n6affdae3b3c1aa6aa7689e9b().Equals(PdfNamedAction.b("", 0)))
        {
            node.iqg().ahyy().AddNamespace(node.iqi(), node.isn());
        }
    }

    private partial class NodeEnumerator : IEnumerator<XmlNodeItem>, IEnumerator, IDisposable
    {
        public NodeEnumerator(IEnumerable<XmlNodeBase> nodes)
        {
            this.enumerator = nodes.GetEnumerator();
        }

        public void Dispose()
        {
            this.enumerator.Dispose();
        }

        public bool MoveNext()
        {
            return this.enumerator.MoveNext();
        }

        public void Reset()
        {
            this.enumerator.Reset();
        }

        XmlNodeItem IEnumerator<XmlNodeItem>.Current
        {
            get
            {
                // Elements that are not XmlNodeItem show up as null and are not skipped.
                return this.enumerator.Current as XmlNodeItem;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return this.__n6b86b273ff34fce19d6b804e();
            }
        }
    }
}
