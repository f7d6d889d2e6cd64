using System.Collections.Generic;
using System.Xml;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class DocumentNode : DomNode, DomIteratorFactory, INodeSource
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentNode"/>
    /// class.
    /// </summary>
    protected internal DocumentNode(DocumentContext document)
    {
        this.owner = document;

        var table = NameTable;
        atomNodeName = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomPrefix = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomLocalName = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomValue = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomTarget = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomData = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomVersion = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomEncoding = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomStandalone = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomXmlns = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
        atomLang = table.Add(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }

    /// <summary>
    /// Gets the name table of the owning context.
    /// </summary>
    internal XmlNameTable NameTable
    {
        get { return this.owner.GetNameTable(); }
    }

    /// <summary>
    /// Gets the namespace manager of the owning context.
    /// </summary>
    public XmlNamespaceManager NamespaceManager
    {
        get { return owner.GetNamespaceManager(); }
    }

    /// <summary>
    /// Gets the first child node of the declaration type.
    /// </summary>
    public AttributeNode ParentAttribute
    {
        get { return FindChild(NodeType.DocumentType) as AttributeNode; }
    }

    /// <summary>
    /// Gets the owning context.
    /// </summary>
    public DocumentContext Owner
    {
        get { return owner; }
    }

    /// <summary>
    /// Walks the children of this node to find the first node with
    /// the given type.
    /// </summary>
    /// <param name="type">The node type to search for.</param>
    /// <returns>The first matching node or null.</returns>
    protected virtual DomNode FindChild(NodeType type)
    {
        var node = FirstChild();

        while (node != null && node.GetNodeType() != type)
        {
            node = node.NextSibling();
        }

        return node;
    }

    /// <summary>
    /// Finds the first element with the given name.
    /// </summary>
    /// <param name="qname">Complete name of the element.</param>
    /// <returns>The matching element or null.</returns>
    protected virtual ElementNode FindElement(string qname)
    {
        ElementTask entry = ((DomIteratorFactory)this).CreateElementTask(this.FirstChild(), 1, new ElementName(qname), false);
        return entry.GetResult() as ElementNode;
    }

    /// <summary>
    /// Gets the root element of this document.
    /// </summary>
    public ElementNode RootElement
    {
        get
        {
            var element =
                FindElement(LanvoDex.Actions.PdfNamedAction.b("", 18));

            if (element != null)
            {
                return element;
            }

            return FindChild(NodeType.Element) as ElementNode;
        }
    }

    /// <summary>
    /// Creates an element from a qualified name.
    /// </summary>
    /// <returns>A new element.</returns>
    public ElementNode AddQualifiedElement(string qname)
    {
        string prefix;
        string localname;
        DomNode.SplitName(qname, out prefix, out localname);

        return CreateElement(prefix, localname, null);
    }

    /// <summary>
    /// Creates a new element.
    /// </summary>
    /// <param name="prefix">Registered prefix to use.</param>
    /// <param name="localName">Local name to use.</param>
    /// <param name="namespaceUri">Namespaceuri to use.</param>
    /// <returns>A new element.</returns>
    public virtual ElementNode CreateElement(string prefix, string localName, string namespaceUri)
    {
        var factory = owner.GetNodeFactory();

        if (factory != null)
        {
            return factory.CreateElement(new QualifiedName(prefix, localName, namespaceUri, this), this);
        }

        return new ElementNode(new QualifiedName(prefix, localName, namespaceUri, this), this);
    }

    /// <summary>
    /// Creates a new child node list.
    /// </summary>
    /// <returns>A valid new child node list.</returns>
    public ChildNodeList CreateChildList()
    {
        return new ChildNodeList(this);
    }

    /// <summary>
    /// Creates a new entity reference node.
    /// </summary>
    /// <param name="name">Name of the entity.</param>
    /// <returns>A new entity reference.</returns>
    public EntityReferenceNode CreateEntityReference(string name)
    {
        return new EntityReferenceNode(name, this);
    }

    /// <summary>
    /// Creates a new processing instruction node.
    /// </summary>
    /// <param name="value">Content of the processing instruction.</param>
    /// <returns>A new processing instruction.</returns>
    public ProcessingInstructionNode CreateProcessingInstruction(string value)
    {
        return new ProcessingInstructionNode(value, this);
    }

    /// <summary>
    /// Creates a new comment node.
    /// </summary>
    /// <param name="name">Text of this comment.</param>
    /// <returns>A new comment.</returns>
    public CommentNode CreateComment(string name)
    {
        return new CommentNode(name, this);
    }

    /// <summary>
    /// Creates a new attribute value node.
    /// </summary>
    /// <param name="name">Name of this node.</param>
    /// <param name="namespaceUri">Namespaceuri to use.</param>
    /// <returns>A new attribute value node.</returns>
    public AttributeValueNode CreateAttributeNode(string name, string namespaceUri)
    {
        return new AttributeValueNode(name, namespaceUri, this);
    }

    /// <summary>
    /// Creates a new attribute without a namespace.
    /// </summary>
    /// <param name="name">Qualified name of this attribute.</param>
    /// <returns>A new attribute.</returns>
    public AttributeItem CreateAttribute(string name)
    {
        string prefix = string.Empty;
        string localName = string.Empty;
        string namespaceUri = string.Empty;

        DomNode.SplitName(name, out prefix, out localName);
        return AttachAttribute(prefix, localName, namespaceUri);
    }

    /// <summary>
    /// Creates a new attribute in the given namespace.
    /// </summary>
    /// <param name="namespaceUri">Namespaceuri to use.</param>
    /// <param name="name">Qualified name of this attribute.</param>
    /// <returns>A new attribute.</returns>
    public AttributeItem CreateAttributeNs(string namespaceUri, string name)
    {
        string prefix = string.Empty;
        string localName = string.Empty;

        DomNode.SplitName(name, out prefix, out localName);
        return AttachAttribute(prefix, localName, namespaceUri);
    }

    /// <summary>
    /// Creates a new attribute and applies its defaults.
    /// </summary>
    /// <param name="prefix">Registered prefix to use.</param>
    /// <param name="name">Local name of this attribute.</param>
    /// <param name="namespaceUri">Namespaceuri to use.</param>
    /// <returns>A new attribute.</returns>
    public AttributeItem AttachAttribute(string prefix, string name, string namespaceUri)
    {
        AttributeItem attribute;
        QualifiedName qualifiedName;

        qualifiedName = new QualifiedName(prefix, name, namespaceUri, this);
        attribute = new AttributeItem(qualifiedName, this);

        if (owner.GetNodeFactory() != null)
        {
            attribute.SetDefaults(owner.GetNodeFactory().GetDefaults(qualifiedName));
        }

        return attribute;
    }

    /// <summary>
    /// Creates a new CDATA section.
    /// </summary>
    /// <param name="name">Content of this section.</param>
    /// <returns>A new CDATA section.</returns>
    public CdataNode CreateCdataSection(string name)
    {
        return new CdataNode(name, this);
    }

    /// <summary>
    /// Creates a new named node.
    /// </summary>
    /// <param name="prefix">Registered prefix to use.</param>
    /// <param name="name">Name of this node.</param>
    /// <param name="namespaceUri">Namespaceuri to use.</param>
    /// <returns>A new named node.</returns>
    public NamedElement CreateNamespaceNode(string prefix, string name, string namespaceUri)
    {
        return new NamedElement(prefix, name, namespaceUri, this);
    }

    /// <summary>
    /// Creates a new declaration node.
    /// </summary>
    /// <param name="prefix">Registered prefix to use.</param>
    /// <param name="name">Name of this node.</param>
    /// <param name="value">Content of this node.</param>
    /// <param name="namespaceUri">Namespaceuri to use.</param>
    /// <returns>A new declaration node.</returns>
    public AttributeNode CreateDeclaration(string prefix, string name, string value, string namespaceUri)
    {
        return new AttributeNode(prefix, name, value, namespaceUri, this);
    }

    /// <summary>
    /// Gets a static node iterator.
    /// </summary>
    /// <param name="name">Name of the element to match.</param>
    /// <returns>A node iterator.</returns>
    public NodeEnumeratorBase SelectNodes(string name)
    {
        return new NodeSelector((DomNode)this, name);
    }

    /// <summary>
    /// Gets a static node iterator.
    /// </summary>
    /// <param name="names">Names of the elements to match.</param>
    /// <returns>A node iterator.</returns>
    public NodeEnumeratorBase SelectNodes(IEnumerable<string> names)
    {
        return new NodeSelector((DomNode)this, names);
    }

    /// <summary>
    /// Gets a static node iterator matching any of the attributes.
    /// </summary>
    /// <param name="attributes">Attribute based pairs.</param>
    /// <returns>A node iterator.</returns>
    protected NodeEnumeratorBase SelectAnyNodesByAttributes(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        return new NodeSelector((DomNode)this, attributes, AttributeFilterOptions.Any);
    }

    /// <summary>
    /// Gets a static node iterator matching all of the attributes.
    /// </summary>
    /// <param name="attributes">Attribute based pairs.</param>
    /// <returns>A node iterator.</returns>
    protected NodeEnumeratorBase SelectAllNodesByAttributes(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        return new NodeSelector((DomNode)this, attributes, AttributeFilterOptions.All);
    }

    /// <summary>
    /// Makes a copy of the given node owned by this document.
    /// </summary>
    /// <param name="node">The node to copy.</param>
    /// <param name="deep">Indicates if this should be a deep copy or not.</param>
    /// <returns>The copied node.</returns>
    public DomNode ImportNode(DomNode node, bool deep)
    {
        var copy = node.CloneNode(deep);
        if (copy != null)
        {
            copy.SetOwnerDocument((DomNode)this);
        }
        return copy;
    }

    /// <summary>
    /// Creates an element with the given namespace in a temporary scope.
    /// </summary>
    /// <returns>A new element.</returns>
    public ElementNode SelectWithNamespace(string namespaceUri, string qname)
    {
        string prefix;
        string name;
        DomNode.SplitName(qname, out prefix, out name);

        NamespaceManager.PushScope();
        NamespaceManager.AddNamespace(prefix, namespaceUri);

        var value = CreateElement(prefix, name, namespaceUri);

        NamespaceManager.PopScope();
        return value;
    }

    public AttributeItem CreateAttributeWithPrefix(string namespaceUri, string name)
    {
        string prefix;
        string localname;
        DomNode.SplitName(name, out prefix, out localname);
        return AttachAttribute(prefix, localname, namespaceUri);
    }

    /// <summary>
    /// Gets a static node iterator.
    /// </summary>
    /// <param name="name">Name of the elements to match.</param>
    /// <param name="namespaceUri">Namespaceuri of the elements to match.</param>
    /// <returns>A node iterator.</returns>
    public NodeEnumeratorBase SelectNodes(string name, string namespaceUri)
    {
        return new NodeSelector((DomNode)this, name, namespaceUri);
    }

    /// <summary>
    /// Finds the first element with the given name.
    /// </summary>
    /// <returns>The matching element or null.</returns>
    public ElementNode SelectSingleElement(string name)
    {
        var list = ((DomIteratorFactory)OwnerDocument()).CreateQuery(this, 1, new ElementNameFilter(name), false);

        try
        {
            return list.NextNode() as ElementNode;
        }
        finally
        {
            if (list != null)
                list.Dispose();
        }
    }

    /// <summary>
    /// Gets the first child as a named node.
    /// </summary>
    internal NamedElement CurrentElement
    {
        get { return this.FirstChild() as NamedElement; }
    }

    /// <summary>
    /// Gets the default namespace of this node.
    /// </summary>
    public string DefaultNamespace
    {
        get { return null; }
    }

    /// <summary>
    /// Gets the value of the first named child.
    /// </summary>
    public string NodeValue
    {
        get
        {
            var surface = this.CurrentElement;

            if (surface != null)
            {
                return surface.GetValue();
            }

            return null;
        }
    }

    /// <summary>
    /// Gets or sets the hidden state kept on the first named child.
    /// </summary>
    public bool Hidden
    {
        get
        {
            NamedElement surface;

            if ((surface = CurrentElement) != null)
            {
                return surface.GetMode() == LanvoDex.Actions.PdfNamedAction.b("", 8);
            }

            return false;
        }
        set
        {
            NamedElement surface;

            if ((surface = CurrentElement) != null)
            {
                surface.SetLabel(value ? 
                LanvoDex.Actions.PdfNamedAction.b("", 13) : 
                LanvoDex.Actions.PdfNamedAction.b("", 13));
            }
        }
    }

    /// <summary>
    /// Gets the label of the first named child.
    /// </summary>
    public string Label
    {
        get
        {
            var surface = this.CurrentElement;

            if (surface != null)
            {
                return surface.GetLabel();
            }

            return null;
        }
    }

    /// <summary>
    /// Sets the value of the first named child.
    /// </summary>
    public void SetNodeValue(string value)
    {
        var surface = this.CurrentElement;

        if (surface != null)
        {
            surface.SetValue(value);
        }
    }

    /// <summary>
    /// Gets or sets whether this node is visible.
    /// </summary>
    public bool Visible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    /// <summary>
    /// Gets or sets the namespace uri of this node.
    /// </summary>
    public string NamespaceUri
    {
        get { return namespaceUri; }
        internal set { namespaceUri = value; }
    }

    /// <summary>
    /// Gets the named node map, creating it on first use.
    /// </summary>
    public NamedNodeMap NamedMap
    {
        get
        {
            if (namedMap == null)
            {
                namedMap = new NamedNodeMap();
            }

            return namedMap;
        }
    }

    public virtual void Normalize()
    {
    }

    /// <summary>
    /// Gets the prefix of this instance.
    /// </summary>
    public override string Prefix
    {
        get { return this.namespaceUri; }
    }

    /// <summary>
    /// Gets the node name of this instance.
    /// </summary>
    public override string NodeName
    {
        get { return this.atomNodeName; }
    }

    /// <summary>
    /// Gets the type of this instance.
    /// </summary>
    public override NodeType NodeType
    {
        get { return NodeType.Document; }
    }

    /// <summary>
    /// Makes a copy of this instance.
    /// </summary>
    /// <param name="deep">Indicates if this should be a deep copy or not.</param>
    /// <returns>A new cloned instance.</returns>
    public override DomNode CloneNode(bool deep)
    {
        DocumentNode surface;
        surface = this.Owner.CreateDocument(this.GetBaseUri(),
                                   this.NodeName,
                                   this.ParentAttribute);

        surface.NamespaceUri = this.NamespaceUri;
        return surface;
    }

    /// <summary>
    /// Creates a task that finds elements below the given node.
    /// </summary>
    /// <param name="node">The node to start from.</param>
    /// <param name="extended">Kind of nodes to include.</param>
    /// <param name="match">The filter that selects which nodes to use.</param>
    /// <param name="deep">True to search all descendants.</param>
    /// <returns>A new element task.</returns>
    ElementTask DomIteratorFactory.CreateElementTask(DomNode node, int extended, NodeNameFilter match, bool deep)
    {
        return new ElementCreator(node, extended, match, deep);
    }

    /// <summary>
    /// Creates a query that walks nodes below the given node.
    /// </summary>
    /// <param name="node">The node to start from.</param>
    /// <param name="extended">Kind of nodes to include.</param>
    /// <param name="match">The filter that selects which nodes to use.</param>
    /// <param name="deep">True to search all descendants.</param>
    /// <returns>A node query.</returns>
    ElementQuery DomIteratorFactory.CreateQuery(DomNode node, int extended, NodeNameFilter match, bool deep)
    {
        return new NodeCursor(node, extended, match, deep);
    }

    /// <summary>
    /// Gets or sets the parent node.
    /// </summary>
    internal override DomNode Parent
    {
        get { return this.parent; }
        set { this.parent = value; }
    }

    /// <summary>
    /// Looks up a namespace; this node has none.
    /// </summary>
    /// <returns>Always null.</returns>
    public NamespaceResolver LookupNamespace(string prefix)
    {
        return null;
    }
}
