/*
 * Element node of a DOM tree that keeps its name data in an ElementData object and its attributes
 * in an AttributeTable bound to the node at construction. Named and namespace-qualified attribute
 * reads, writes and removals go to that table, and writes either update an existing attribute in
 * place or create one through the document returned by god(). Most child and sibling element
 * lookups take a cursor from the document's INodeFactory and dispose it in a finally block. Parent
 * and owner document are kept in plain fields that are set from outside.
 */
using System;
using LanvoDex.General.Paper.Dom;
using LanvoDex.XmlAndXpath;
using LanvoDex.XmlAndXpath.Axes;

internal class ElementNode2 : DomNode, IElementTraversal
{
    /// <summary>
    /// Shared with subclasses; ChildCount, Prefix and NamespaceUri read straight from it, and
    /// AddClassName writes to it.
    /// </summary>
    protected ElementData Data;

    /// <summary>
    /// Created once in the constructor with this node as owner, so every attribute call works on
    /// the same table.
    /// </summary>
    private AttributeTable attributes;

    /// <summary>
    /// Only SetParentNode changes this, so ParentNode returns null until it is called.
    /// </summary>
    private DomNode parentNode;

    /// <summary>
    /// The constructor does not set this; OwnerDocument returns null until SetOwnerDocument is
    /// called.
    /// </summary>
    private DocumentOwner ownerDocument;

    protected internal ElementNode2(ElementData data, DocumentNode document)
        : base(document)
    {
        Data = data;
        attributes = new AttributeTable(this);
    }

    public override string ChildCount() => Data.ᜀ();

    public override string Prefix() => Data.ᜃ();

    public override string NamespaceUri() => Data.ᜁ();

    public override void AddClassName(string value)
    {
        // The value is added to the document's name table first, and the string Add returns is
        // what gets stored.
        Data.ᜀ(god().GetNameTable().Add(value));
    }

    /// <summary>
    /// Uppercases the ChildCount() value with current-culture rules; DisplayName returns this
    /// result.
    /// </summary>
    public string UpperLocalName()
    {
        return ChildCount().ToUpper();
    }

    public string GetAttributeValue(string name)
    {
        AttributeBuilder attribute = GetAttribute(name);
        if (attribute != null)
        {
            return attribute.ᜈ();
        }
        return null;
    }

    /// <summary>
    /// An existing attribute is updated in place. Otherwise a new one is created from the name,
    /// given the value and added through SetAttribute, so a second call with the same name reuses
    /// it.
    /// </summary>
    public void SetAttributeValue(string name, string value)
    {
        AttributeBuilder attribute = GetAttribute(name);
        if (attribute != null)
        {
            attribute.ᜀ(value);
            return;
        }
        attribute = god().CreateNamedAttribute(name);
        attribute.ᜀ(value);
        SetAttribute(attribute);
    }

    public void RemoveAttribute(string name)
    {
        attributes.ᜀ(name);
    }

    public AttributeBuilder GetAttribute(string name)
    {
        return attributes.ᜂ(name);
    }

    public override AttributeTable Attributes()
    {
        return attributes;
    }

    public AttributeBuilder SetAttribute(AttributeBuilder attribute)
    {
        return attributes.ᜂ(attribute);
    }

    public AttributeBuilder RemoveAttributeNode(AttributeBuilder attribute)
    {
        return attributes.ᜃ(attribute);
    }

    public NodeSet GetElementsByName(string name)
    {
        return new NodeSelection((DomNode)this, name);
    }

    /// <summary>
    /// Returns null without building a cursor when goc() is null. Otherwise the result is what ᜄ()
    /// yields from a cursor filtered by NameNodeFilter(name), or null if that is not an
    /// ElementNode2.
    /// </summary>
    public ElementNode2 QuerySelector(string name)
    {
        if (this.goc() == null)
        {
            return null;
        }
        ICursor cursor = new NodeCursor2(goc(), 1, new NameNodeFilter(name), false);
        return cursor.ᜄ() as ElementNode2;
    }

    public string GetAttributeValueNs(string localName, string namespaceUri)
    {
        AttributeBuilder attribute = attributes.ᜁ(localName, namespaceUri);
        // A missing attribute gives null here instead of an exception.
        return attribute?.ᜈ();
    }

    /// <summary>
    /// Same update-or-create steps as SetAttributeValue, but matching on local name plus namespace
    /// and creating through CreateAttributeWithValue.
    /// </summary>
    public void SetAttributeNs(string localName, string namespaceUri, string value)
    {
        AttributeBuilder attribute = attributes.ᜁ(localName, namespaceUri);
        if (attribute != null)
        {
            attribute.ᜀ(value);
            return;
        }
        attribute = god().CreateAttributeWithValue(localName, namespaceUri);
        attribute.ᜀ(value);
        SetAttribute(attribute);
    }

    public void RemoveAttributeNs(string localName, string namespaceUri)
    {
        attributes.ᜀ(localName, namespaceUri);
    }

    public AttributeBuilder GetAttributeNode(string localName, string namespaceUri)
    {
        return attributes.ᜁ(localName, namespaceUri);
    }

    public AttributeBuilder FindAttributeNode(AttributeBuilder attribute)
    {
        return attributes.ᜁ(attribute);
    }

    public NodeSet GetElementsByNameNs(string localName, string namespaceUri)
    {
        return new NodeSelection((DomNode)this, localName, namespaceUri);
    }

    public bool HasAttribute(string name)
    {
        return Attributes().ᜃ(name) != null;
    }

    public bool HasAttributeNs(string localName, string namespaceUri)
    {
        return attributes.ᜁ(localName, namespaceUri) != null;
    }

    public sprᫎ ChildNodes()
    {
        return new sprᫎ((DomNode)this);
    }

    /// <summary>
    /// Changes only an attribute that already exists; for a missing name nothing is created and the
    /// call does nothing.
    /// </summary>
    public void SetBooleanAttribute(string name, bool value)
    {
        AttributeBuilder attribute = GetAttribute(name);
        if (attribute != null)
        {
            attribute.ᜂ(value);
        }
    }

    public void SetBooleanAttributeNs(string localName, string namespaceUri, bool value)
    {
        AttributeBuilder attribute = GetAttributeNode(localName, namespaceUri);
        if (attribute != null)
        {
            attribute.ᜂ(value);
        }
    }

    /// <summary>
    /// Only the name from source.ᜃ() is used, so the attribute changed is the one this element
    /// holds under that name.
    /// </summary>
    public void SetBooleanAttributeNode(AttributeBuilder source, bool value)
    {
        AttributeBuilder attribute = GetAttribute(source.ᜃ());
        if (attribute != null)
        {
            attribute.ᜂ(value);
        }
    }

    public override string DisplayName()
    {
        return UpperLocalName();
    }

    public override NodeType NodeKind()
    {
        return NodeType.Element;
    }

    /// <summary>
    /// The copy is created with the same namespace, ChildCount() value and prefix.
    /// </summary>
    public override DomNode CloneNode(bool deep)
    {
        ElementNode2 clone = god().CreateElement(NamespaceUri(), ChildCount(), Prefix());
        // Attributes are copied only when ᜣ() is true. Each one is deep-cloned and added through
        // the table's IChildSink interface, not through SetAttribute.
        if (ᜣ())
        {
            foreach (AttributeBuilder item in attributes)
            {
                AttributeBuilder copy = (AttributeBuilder)item.CloneNode(true);
                ((IChildSink)clone.Attributes()).ᜁ(copy);
            }
        }
        // Walks from goc() along each node's ᜥ() until null, cloning every child with deep still
        // true so whole subtrees are copied, and hands the copies to clone.ᜆ in visiting order.
        if (deep)
        {
            DomNode child = goc();
            while (child != null)
            {
                clone.ᜆ(child.CloneNode(deep));
                child = child.ᜥ();
            }
        }
        return clone;
    }

    public ElementNode2 FirstChildElement()
    {
        // The cursor is disposed even if the lookup throws, and the as cast turns a non-element
        // result into null.
        NodeCursor cursor = ((INodeFactory)god()).ᜁ(this, 1, null, false);
        ElementNode2 result;
        try
        {
            result = cursor.ᜆ() as ElementNode2;
        }
        finally
        {
            if (cursor != null)
            {
                cursor.Dispose();
            }
        }
        return result;
    }

    ElementNode2 IElementTraversal.FirstElementChild()
    {
        return this.FirstChildElement();
    }

    /// <summary>
    /// Same cursor setup as FirstChildElement, but it reads ᜇ() instead of ᜆ().
    /// </summary>
    ElementNode2 IElementTraversal.LastElementChild()
    {
        NodeCursor cursor = ((INodeFactory)god()).ᜁ(this, 1, null, false);
        ElementNode2 result;
        try
        {
            result = cursor.ᜇ() as ElementNode2;
        }
        finally
        {
            if (cursor != null)
            {
                cursor.Dispose();
            }
        }
        return result;
    }

    public ElementNode2 PreviousElementSibling()
    {
        // With no ᜟ() node there is nothing to start from, so null is returned before a cursor is
        // made.
        DomNode start = ᜟ();
        if (start == null)
        {
            return null;
        }
        ICursor cursor = ((INodeFactory)god()).ᜀ(start, 1, null, false);
        try
        {
            return cursor.ᜅ() as ElementNode2;
        }
        finally
        {
            if (cursor != null)
            {
                cursor.Dispose();
            }
        }
    }

    public ElementNode2 LastChildElement()
    {
        // The cursor starts from ᜥ() rather than from this node, and the method returns null when
        // ᜥ() is null.
        if (this.ᜥ() == null)
        {
            return null;
        }
        ICursor cursor = ((INodeFactory)god()).ᜀ(ᜥ(), 1, null, false);
        ElementNode2 result;
        try
        {
            result = cursor.ᜄ() as ElementNode2;
        }
        finally
        {
            if (cursor != null)
            {
                cursor.Dispose();
            }
        }
        return result;
    }

    public ElementNode2 NextElementSibling()
    {
        return this.LastChildElement();
    }

    public long ElementCount()
    {
        // Counts a NodeSelection rooted at this node that is built with no name argument.
        return new NodeSelection((DomNode)this).Count();
    }

    long IElementTraversal.ChildElementCount()
    {
        return this.ElementCount();
    }

    internal override DomNode ParentNode()
    {
        return parentNode;
    }

    internal override void SetParentNode(DomNode node)
    {
        parentNode = node;
    }

    public DocumentOwner OwnerDocument()
    {
        return ownerDocument;
    }

    public void SetOwnerDocument(DocumentOwner owner)
    {
        ownerDocument = owner;
    }
}
