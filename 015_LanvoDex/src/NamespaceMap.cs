/*
 * Presents the owner element's child collection as DomAttribute entries, casting each base result
 * with as, so a node that is not an attribute comes back null. Resolve and ContainsItem first pass
 * the attribute to RegisterNamespace and then call SetChild or RemoveChild. RegisterNamespace adds
 * a namespace to the owner document when the attribute's local name equals the string from
 * PdfNamedAction.b. Lookup and LookupPair remove the matched node as well as returning it.
 * Enumeration yields the nodes of Items() cast to DomAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[DefaultMember("Item")]
internal partial class NamespaceMap : ChildNodeCollection, IEnumerable<DomAttribute>
{
    internal NamespaceMap(DomElement owner)
        : base(owner)
    {
    }

    public bool Contains(string name)
    {
        return (this.FindByName(name) != null);
    }

    public DomAttribute GetByName(string name)
    {
        return (this.FindByName(name) as DomAttribute);
    }

    public DomAttribute Resolve(DomAttribute attribute)
    {
        // Registration runs before SetChild, so the namespace is recorded even if SetChild then
        // throws.
        this.RegisterNamespace(attribute);
        return (this.SetChild(attribute) as DomAttribute);
    }

    public DomAttribute Lookup(string name)
    {
        return (this.RemoveByName(name) as DomAttribute);
    }

    public DomAttribute Remove(DomAttribute attribute)
    {
        // Matches by reference, not by name, and returns null when the attribute is absent.
        DomNode2[] items = this.Items();
        for (int index = 0; index < this.Count(); index++)
        {
            if ((object)items[index] == (object)attribute)
            {
                this.RemoveAt3(index);
                return attribute;
            }
        }
        return null;
    }

    public DomAttribute ItemAt(int index)
    {
        return (this.GetAt(index) as DomAttribute);
    }

    public DomAttribute ContainsPair(string localName, string namespaceUri)
    {
        return (this.FindByQualifiedName(localName, namespaceUri) as DomAttribute);
    }

    public DomAttribute ContainsItem(DomAttribute attribute)
    {
        this.RegisterNamespace(attribute);
        return (this.RemoveChild(attribute) as DomAttribute);
    }

    public DomAttribute LookupPair(string localName, string namespaceUri)
    {
        return (this.RemoveByQualifiedName(localName, namespaceUri) as DomAttribute);
    }

    public IEnumerator<DomAttribute> GetEnumerator()
    {
        NamespaceEnumerator enumerator = new NamespaceEnumerator(this.Items());
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    private void RegisterNamespace(DomAttribute attribute)
    {
        if (attribute.GetLocalName().Equals(LanvoDex.Actions.PdfNamedAction.b("", 2)))
        {
            attribute.GetOwnerDocument().afpd().AddNamespace(attribute.GetBaseUri(), attribute.Value());
        }
    }

    private partial class NamespaceEnumerator : IEnumerator<DomAttribute>
    {
        public NamespaceEnumerator(IEnumerable<DomNode2> nodes)
        {
            stz = nodes.GetEnumerator();
        }

        public void Dispose()
        {
            stz.Dispose();
        }

        public bool MoveNext()
        {
            return stz.MoveNext();
        }

        public void Reset()
        {
            stz.Reset();
        }

        DomAttribute IEnumerator<DomAttribute>.Current
        {
            get
            {
                // The as cast turns any non-attribute node into null.
                return stz.Current as DomAttribute;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return __n6b86b273ff34fce19d6b804e();
            }
        }
    }
}
