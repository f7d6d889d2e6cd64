internal partial class DomElement : DomNode2, ISizeSource
{
    /// <summary>
    /// Name given at construction; SetPrefix updates its prefix in place.
    /// </summary>
    private PrefixedName qualifiedName;

    /// <summary>
    /// Attribute collection created with this element as its owner; the attribute methods below
    /// delegate their lookups, additions and removals to it.
    /// </summary>
    private NamespaceMap attributes;

    /// <summary>
    /// Storage read and written only through GetLastChildNode and SetLastChildNode.
    /// </summary>
    private DomNode2 parentNode;

    /// <summary>
    /// Style set through Style(IStyleSet); it stays null until assigned, and DisplayFilter reads it
    /// through Style().
    /// </summary>
    private IStyleSet style;

    protected internal DomElement(PrefixedName name, DomDocument owner)
        : base(owner)
    {
        qualifiedName = name;
        // The attribute map receives this element, so it exists before any attribute method can
        // run.
        attributes = new NamespaceMap(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetNamespaceUri() { return qualifiedName.LocalName(); }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetPrefix() { return qualifiedName.NamespaceUri(); }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetLocalName() { return qualifiedName.Prefix(); }

    /// <summary>
    /// The prefix goes through the owner document's name table, and whatever Add returns is stored.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetPrefix(string prefix) 
        { qualifiedName.Prefix(GetOwnerDocument().GetNameTable().Add(prefix)); }

    /// <summary>
    /// ToUpper without a culture argument uses the current culture, so the result can differ
    /// between locales.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string UpperTagName() { return GetBaseUri().ToUpper(); }

    /// <summary>
    /// Returns null when no attribute has the name, which tells a missing attribute apart from one
    /// with an empty value.
    /// </summary>
    public string GetAttributeValue(string name)
    {
        DomAttribute attribute = FindAttribute(name);
        if (attribute != null)
        {
            return attribute.Value();
        }
        return null;
    }

    /// <summary>
    /// An existing attribute is updated in place, so setting the same name twice never adds a
    /// duplicate; only when none is found is a new one created by the owner document, given the
    /// value, then added.
    /// </summary>
    public void SetAttribute(string name, string value)
    {
        DomAttribute attribute = FindAttribute(name);
        if (attribute != null)
        {
            attribute.AssignValue(value);
            return;
        }
        attribute = GetOwnerDocument().CreateNamespaceIterator(name);
        attribute.AssignValue(value);
        AddAttribute(attribute);
    }

    public void RemoveAttribute(string name) { attributes.Lookup(name); }

    /// <summary>
    /// Plain lookup by name; SetAttribute, GetAttributeValue and the name-based SetAttributeFlag
    /// all depend on it.
    /// </summary>
    public DomAttribute FindAttribute(string name) { return attributes.GetByName(name); }

    [System.Runtime.CompilerServices.SpecialName]
    public override NamespaceMap GetAttributes() { return attributes; }

    /// <summary>
    /// Returns whatever the attribute map's Resolve gives back for the added attribute.
    /// </summary>
    public DomAttribute AddAttribute(DomAttribute attribute) 
        { return attributes.Resolve(attribute); }

    public DomAttribute RemoveAttributeNode(DomAttribute attribute) { return attributes.Remove(attribute); }

    /// <summary>
    /// Each call builds a new NodeSequence rooted at this element.
    /// </summary>
    public NodeList GetElementsByTagName(string tagName) { return new NodeSequence((DomNode2)this, tagName); }

    /// <summary>
    /// Returns null at once for an element with no children; otherwise a walker starts at the first
    /// child with a name filter, and the first match is returned, or null if that node is not a
    /// DomElement.
    /// </summary>
    public DomElement FindElement(string tagName)
    {
        if (GetFirstChild() == null)
        {
            return null;
        }
        IElementCursor cursor = new NodeWalker(GetFirstChild(), 1, new NodeNameFilter(tagName), false);
        return cursor.FindFirst() as DomElement;
    }

    /// <summary>
    /// Namespace-qualified counterpart of GetAttributeValue(name); a missing attribute gives null.
    /// </summary>
    public string GetAttributeValue(string namespaceUri, string localName)
    {
        DomAttribute attribute = attributes.ContainsPair(namespaceUri, localName);
        if (attribute != null)
        {
            return attribute.Value();
        }
        return null;
    }

    /// <summary>
    /// Same update-or-create order as SetAttribute, but a new attribute is made with
    /// CreateAttributeNS from the namespace and local name.
    /// </summary>
    public void SetAttributeValue(string namespaceUri, string localName, string value)
    {
        DomAttribute attribute = attributes.ContainsPair(namespaceUri, localName);
        if (attribute != null)
        {
            attribute.AssignValue(value);
            return;
        }
        attribute = GetOwnerDocument().CreateAttributeNS(namespaceUri, localName);
        attribute.AssignValue(value);
        AddAttribute(attribute);
    }

    public void RemoveAttribute(string namespaceUri, string localName) { attributes.LookupPair(namespaceUri, localName); }

    public DomAttribute FindAttribute(string namespaceUri, string localName) 
        { return attributes.ContainsPair(namespaceUri, localName); }

    public DomAttribute TakeAttributeNode(DomAttribute attribute) { return attributes.ContainsItem(attribute); }

    public NodeList GetElementsByTagNameNs(string namespaceUri, string localName) 
        { return new NodeSequence((DomNode2)this, namespaceUri, localName); }

    /// <summary>
    /// True when the collection's name lookup finds an attribute.
    /// </summary>
    public bool HasAttribute(string name) 
        { return !(GetAttributes().FindByName(name) == null); }

    public bool HasAttribute(string namespaceUri, string localName) 
        { return !(attributes.ContainsPair(namespaceUri, localName) == null); }

    [System.Runtime.CompilerServices.SpecialName]
    public XmlNodeAdapter Children() { return new XmlNodeAdapter(this); }

    /// <summary>
    /// A missing attribute is ignored without error; the flag sets or clears the attribute's
    /// read-only state.
    /// </summary>
    public void SetAttributeFlag(string name, bool flag)
    {
        DomAttribute attribute = FindAttribute(name);
        if (attribute != null )
        {
            attribute.SetReadOnly(flag);
        }
    }

    public void SetAttributeFlag(string namespaceUri, string localName, bool flag)
    {
        DomAttribute attribute = FindAttribute(namespaceUri, localName);
        if (attribute != null)
        {
            attribute.SetReadOnly(flag);
        }
    }

    /// <summary>
    /// Only the source's local name is used, so the attribute changed is this element's attribute
    /// with that name, which need not be source itself.
    /// </summary>
    public void SetAttributeFlag(DomAttribute source, bool flag)
    {
        DomAttribute attribute = FindAttribute(source.LocalName());
        if (attribute != null)
        {
            attribute.SetReadOnly(flag);
        }
    }

    /// <summary>
    /// The node name is the uppercased value from UpperTagName.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetNodeName() { return UpperTagName(); }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType GetNodeType() 
        { return LanvoDex.General.Paper.Dom.NodeType.Element; }

    /// <summary>
    /// The copy is created by the owner document; attributes are always deep-copied, while children
    /// are copied only when deep is true.
    /// </summary>
    public override DomNode2 CloneNode(bool deep)
    {
        DomElement clone = GetOwnerDocument().CreateElement(GetLocalName(), GetBaseUri(), 
            GetPrefix());
        if (HasAttributes())
        {
            // Each attribute copy is appended to the clone's own map, so the original attributes
            // stay with this element.
            foreach (DomAttribute attribute in attributes)
            {
                DomAttribute attributeClone = (DomAttribute)attribute.CloneNode(true);
                clone.GetAttributes().AppendChild(attributeClone);
            }
        }
        if (deep)
        {
            for (DomNode2 child = GetFirstChild(); child != null; child = 
                child.FindNextSibling())
            {
                // Passing deep on makes the copy recurse through the whole subtree.
                clone.AppendChild(child.CloneNode(deep));
            }
        }
        return clone;
    }

    /// <summary>
    /// The enumerator is disposed by the using block; a first node that is not a DomElement gives
    /// null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public DomElement FirstChildElement()
    {
        DomElement result;
        using (NodeEnumerator2 enumerator = ((INodeFactory)GetOwnerDocument()).CreateEnumerator(this, 1, 
            null, false))
        {
            result = enumerator.FirstNode() as DomElement;
        }
        return result;
    }

    /// <summary>
    /// Same as FirstChildElement but takes the last node the enumerator reaches.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public DomElement LastChildElement()
    {
        DomElement result;
        using (NodeEnumerator2 enumerator = ((INodeFactory)GetOwnerDocument()).CreateEnumerator(this, 1, 
            null, false))
        {
            result = enumerator.LastNode() as DomElement;
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DomElement NextElementSibling()
    {
        DomNode2 previous = FindPreviousSibling();
        if (previous == null)
        {
            return null;
        }
        DomElement result;
        using (IElementCursor cursor = ((INodeFactory)GetOwnerDocument()).CreateCursor(previous, 1, null, 
            false))
        {
            result = cursor.FindLast() as DomElement;
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DomElement ParentElement()
    {
        if (FindNextSibling() == null)
        {
            return null;
        }
        using (IElementCursor cursor = ((INodeFactory)GetOwnerDocument()).CreateCursor(
            FindNextSibling(), 1, null, false))
        {
            return cursor.FindFirst() as DomElement;
        }
    }

    /// <summary>
    /// Builds a new NodeSequence over this element on every call and returns its Count.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public long Size()
        { return new NodeSequence((DomNode2)this).Count; }

    [System.Runtime.CompilerServices.SpecialName]
    internal override DomNode2 GetLastChildNode() { return parentNode; }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLastChildNode(DomNode2 value) { parentNode = value; }

    /// <summary>
    /// Returns null until a style has been assigned.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IStyleSet Style() { return style; }

    [System.Runtime.CompilerServices.SpecialName]
    public void Style(IStyleSet value) { style = value; }
}
