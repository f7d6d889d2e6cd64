internal partial class DomDocument : DomNode2, INodeFactory, IFinder
{
    /// <summary>
    /// Supplies the name table, the namespace manager and the optional parent scope; every create
    /// and lookup method that needs them reads them through this reference.
    /// </summary>
    private readonly NamespaceResolver owner;
    /// <summary>
    /// These eleven names are filled once in the constructor by adding strings to the owner's name
    /// table, so each holds the table's atomized instance and can be matched by reference against
    /// other names from that table.
    /// </summary>
    internal readonly string localName;
    internal readonly string namespaceUri;
    internal readonly string prefixName;
    internal readonly string valueName;
    internal readonly string typeName;
    internal readonly string idName;
    internal readonly string textName;
    internal readonly string commentName;
    internal readonly string attributeName;
    internal readonly string elementName;
    internal readonly string documentName;
    private bool isEnabled;
    private string baseUri;
    /// <summary>
    /// Created lazily by GetNodeStack; stays null until first requested.
    /// </summary>
    private PropertyBag nameStack;
    /// <summary>
    /// Read and written only by the GetLastChildNode and SetLastChildNode overrides, so both always
    /// refer to the same node reference.
    /// </summary>
    private DomNode2 parentNode;

    protected internal DomDocument(NamespaceResolver owner)
    {
        System.Xml.XmlNameTable nameTable;
        int key = 19;
        this.owner = owner;
        // Must follow the owner assignment, because GetNameTable delegates to the owner and would
        // fail on a null field.
        nameTable = GetNameTable();
        // XmlNameTable.Add returns the already stored instance when an equal string is present, so
        // repeated names end up sharing one string object.
        localName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        namespaceUri = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        prefixName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        valueName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        typeName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        idName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        textName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        commentName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        attributeName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        elementName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
        documentName = nameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    internal System.Xml.XmlNameTable GetNameTable()
    {
        return owner.GetNameTable();
    }

    public System.Xml.XmlNamespaceManager GetNamespaceManager()
    {
        return owner.NamespaceManager();
    }

    public DocumentTypeNode GetDocumentElement()
    {
        // Only the direct children are searched; the result is null when no child is of the
        // document-type kind.
        return FindChildOfType(LanvoDex.General.Paper.Dom.NodeType.DocumentType) as DocumentTypeNode;
    }

    public NamespaceResolver GetOwner()
    {
        return owner;
    }

    protected virtual DomNode2 FindChildOfType(LanvoDex.General.Paper.Dom.NodeType nodeType)
    {
        // Walks the sibling chain from the first child and stops at the first match, so
        // grandchildren are never examined and the earliest match in document order wins.
        for (DomNode2 child = GetFirstChild(); child != null; child = child.FindNextSibling())
        {
            if (child.GetNodeType() == nodeType)
                return child;
        }
        return null;
    }

    protected virtual DomElement FindElementByName(string name)
    {
        // The cursor starts at the first child with mode 1 and a filter matching the given name,
        // excluding the start node itself; a match that is not a DomElement yields null.
        IElementCursor cursor = ((INodeFactory)this).CreateCursor(GetFirstChild(), 1, new NodeNameFilter(name), false);
        return cursor.FindFirst() as DomElement;
    }

    public DomElement GetDefaultNode()
    {
        DomElement element;
        int key = 6;
        // A named element is preferred; only when none is found does the first direct Element
        // child serve as the fallback, and null results when neither exists.
        element = FindElementByName(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (element != null)
            return element;
        return FindChildOfType(LanvoDex.General.Paper.Dom.NodeType.Element) as DomElement;
    }

    public DomElement CreateElement(string qualifiedName)
    {
        string prefix, name;
        // The split prefix and local name are passed on with a null namespace URI.
        DomNode2.SplitQualifiedName(qualifiedName, out prefix, out name);
        return CreateElement(prefix, name, (string)null);
    }

    public virtual DomElement CreateElement(string prefix, string name, string namespaceUri)
    {
        // With a parent scope present, creation is delegated to its Resolve, which may return an
        // element other than a plain DomElement; without one, a new DomElement is built directly.
        if (owner.ParentScope() != null)
        {
            return owner.ParentScope().Resolve(new PrefixedName(prefix, name, namespaceUri, this), this);
        }
        return new DomElement(new PrefixedName(prefix, name, namespaceUri, this), this);
    }

    public FragmentNode CreateNodeIterator()
    {
        return new FragmentNode(this);
    }

    /// <summary>
    /// Each of these factory methods passes this document as the new node's owner, so the nodes
    /// share its name table and namespace resolution.
    /// </summary>
    public TextNode CreateAttributeNode(string text)
    {
        return new TextNode(text, this);
    }

    public CommentNode CreateCommentNode(string text)
    {
        return new CommentNode(text, this);
    }

    public CharacterDataNode CreateProcessingNode(string text)
    {
        return new CharacterDataNode(text, this);
    }

    public NamedTextNode CreateNamespaceNode(string name, string text)
    {
        return new NamedTextNode(name, text, this);
    }

    public DomAttribute CreateNamespaceIterator(string qualifiedName)
    {
        string prefix = string.Empty;
        string name = string.Empty;
        string namespaceUri = string.Empty;
        // The namespace URI passed on stays empty; only the prefix and local name come from the
        // qualified name.
        DomNode2.SplitQualifiedName(qualifiedName, out prefix, out name);
        return CreateAttribute(prefix, name, namespaceUri);
    }

    public DomAttribute CreateAttributeNS(string namespaceUri, string qualifiedName)
    {
        string prefix = string.Empty;
        string name = string.Empty;
        DomNode2.SplitQualifiedName(qualifiedName, out prefix, out name);
        return CreateAttribute(prefix, name, namespaceUri);
    }

    public DomAttribute CreateAttribute(string prefix, string name, string namespaceUri)
    {
        PrefixedName attributeName = new PrefixedName(prefix, name, namespaceUri, this);
        DomAttribute attribute = new DomAttribute(attributeName, this);
        if (owner.ParentScope() != null)
        {
            // The read-only flag comes from the parent scope's answer for this name; without a
            // parent scope the attribute keeps whatever default DomAttribute sets.
            attribute.SetReadOnly(owner.ParentScope().Resolve(attributeName));
        }
        return attribute;
    }

    public EntityReferenceNode CreateTextNode(string text)
    {
        return new EntityReferenceNode(text, this);
    }

    public DeclarationNode CreateNamedActionNode(string version, string encoding, string standalone)
    {
        return new DeclarationNode(version, encoding, standalone, this);
    }

    public DocumentTypeNode CreateDocumentType(string name, string publicId, string systemId, string internalSubset)
    {
        return new DocumentTypeNode(name, publicId, systemId, internalSubset, this);
    }

    public NodeList CreateNodeQuery(string query)
    {
        // Each query overload builds a NodeSequence rooted at this document; QueryAny and QueryAll
        // differ only in whether any or all of the attribute filters must match.
        return new NodeSequence((DomNode2)this, query);
    }

    public NodeList CreateNodeQuery(System.Collections.Generic.IEnumerable<string> names)
    {
        return new NodeSequence((DomNode2)this, names);
    }

    protected NodeList QueryAny(System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> filters)
    {
        return new NodeSequence((DomNode2)this, filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any);
    }

    protected NodeList QueryAll(System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> filters)
    {
        return new NodeSequence((DomNode2)this, filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All);
    }

    public DomNode2 ImportNode(DomNode2 node, bool deep)
    {
        node.CloneNode(deep);
        node.SetParentNode((DomNode2)this);
        return node;
    }

    public DomElement CreateElementNS(string namespaceUri, string qualifiedName)
    {
        string prefix, name;
        DomNode2.SplitQualifiedName(qualifiedName, out prefix, out name);
        // The prefix mapping is pushed into a fresh scope so it is visible only while
        // CreateElement runs; PopScope afterwards leaves the manager with the same scopes it had
        // before.
        GetNamespaceManager().PushScope();
        GetNamespaceManager().AddNamespace(prefix, namespaceUri);
        DomElement element = CreateElement(prefix, name, namespaceUri);
        GetNamespaceManager().PopScope();
        return element;
    }

    public DomAttribute CreateAttributeWithNamespace(string namespaceUri, string qualifiedName)
    {
        string prefix, name;
        DomNode2.SplitQualifiedName(qualifiedName, out prefix, out name);
        return CreateAttribute(prefix, name, namespaceUri);
    }

    public NodeList QueryByName(string namespaceUri, string name)
    {
        return new NodeSequence((DomNode2)this, namespaceUri, name);
    }

    public DomElement FindElement(string id)
    {
        // The enumerator comes from the owner document's factory, starts at this node with mode 1
        // and excludes the start node; the finally block disposes it even if Advance throws.
        NodeEnumerator2 walker = ((INodeFactory)GetOwnerDocument()).CreateEnumerator(this, 1, new NameMatcher2(id), false);
        DomElement element;
        try
        {
            element = walker.Advance() as DomElement;
        }
        finally
        {
            if (walker != null)
                walker.Dispose();
        }
        return element;
    }

    internal DeclarationNode GetNamedActionNode()
    {
        // The declaration is expected as the very first child; if that child is anything else, the
        // action and flag accessors below return null or false, or do nothing.
        return GetFirstChild() as DeclarationNode;
    }

    public override string GetNodeName()
    {
        return null;
    }

    public string GetActionName()
    {
        DeclarationNode declaration = GetNamedActionNode();
        if (declaration != null)
        {
            // Returns null when no declaration node is first.
            return declaration.GetPrefix2();
        }
        return null;
    }

    public bool IsDeclarationFlagSet()
    {
        DeclarationNode declaration;
        int key = 4;
        declaration = GetNamedActionNode();
        if (declaration != null)
        {
            // String equality here compares contents, not references, so an equal but separately
            // built string still matches.
            return declaration.GetValue() == LanvoDex.Actions.PdfNamedAction.b("", key);
        }
        return false;
    }

    public void SetDeclarationFlag(bool value)
    {
        DeclarationNode declaration;
        int key = 2;
        declaration = GetNamedActionNode();
        if (declaration != null)
        {
            declaration.SetValue(value ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    public string GetActionValue()
    {
        DeclarationNode declaration = GetNamedActionNode();
        if (declaration != null)
        {
            // Returns null when no declaration node is first.
            return declaration.GetContent();
        }
        return null;
    }

    public void SetActionValue(string value)
    {
        DeclarationNode declaration = GetNamedActionNode();
        if (declaration != null)
        {
            // Does nothing when the first child is not a declaration node.
            declaration.SetContent(value);
        }
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void SetEnabled(bool value)
    {
        isEnabled = value;
    }

    public string GetBaseUri2()
    {
        return baseUri;
    }

    internal void SetBaseUri(string value)
    {
        baseUri = value;
    }

    public PropertyBag GetNodeStack()
    {
        // The bag is created on first use and the same instance is returned on every later call.
        if (nameStack == null)
        {
            nameStack = new PropertyBag();
        }
        return nameStack;
    }

    /// <summary>
    /// Empty virtual hook; subclasses override it to clear their own state.
    /// </summary>
    public virtual void Reset()
    {
    }

    public override string GetNamespaceUri()
    {
        return baseUri;
    }

    public override string GetLocalName()
    {
        return localName;
    }

    public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
    {
        return LanvoDex.General.Paper.Dom.NodeType.Document;
    }

    public override DomNode2 CloneNode(bool deep)
    {
        // The clone is built by the owner from this document's prefix, local name and
        // document-type child, then receives the same base URI.
        DomDocument clone = GetOwner().CreateDocument(GetPrefix(), GetLocalName(), GetDocumentElement());
        clone.SetBaseUri(GetBaseUri2());
        return clone;
    }

    IElementCursor INodeFactory.CreateCursor(DomNode2 start, int mode, ElementState filter, bool includeSelf)
    {
        // The cursor and the enumerator take identical arguments; FindElementByName uses the
        // cursor, while FindElement uses the enumerator and disposes it.
        return new NodeWalker(start, mode, filter, includeSelf);
    }

    NodeEnumerator2 INodeFactory.CreateEnumerator(DomNode2 start, int mode, ElementState filter, bool includeSelf)
    {
        return new FilteredNodeWalker(start, mode, filter, includeSelf);
    }

    internal override DomNode2 GetLastChildNode()
    {
        return parentNode;
    }

    internal override void SetLastChildNode(DomNode2 node)
    {
        parentNode = node;
    }

    /// <summary>
    /// Returns null for every event type.
    /// </summary>
    public DomEvent Find(string eventType)
    {
        return null;
    }
}
