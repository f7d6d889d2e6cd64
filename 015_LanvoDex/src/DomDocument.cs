/*
 * Represents a document node that creates its own nodes and serves as the starting point for
 * lookups. Node creation goes through the shared DomImplementation. When it has a NodeFactory,
 * elements are built by that factory and attributes get their info from it; otherwise the plain
 * node classes are constructed directly. Lookups either scan the direct child list (FindChild) or
 * run the document's own iterators and walkers with name or id filters. The name table and
 * namespace manager both come from the implementation, so the implementation must be stored before
 * any name is atomized.
 */
using System.Collections.Generic;
using System.Xml;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class DomDocument : DomNode, INodeIteratorFactory, INamedItemSource
{
    private DomImplementation implementation;
    /// <summary>
    /// Name strings are atomized through the shared XmlNameTable, so each holds the table's single
    /// instance for its text and can be compared by reference.
    /// </summary>
    internal readonly string KnownNameA;
    internal readonly string KnownNameB;
    internal readonly string KnownNameC;
    internal readonly string DocumentNodeName;
    internal readonly string KnownNameD;
    internal readonly string KnownNameE;
    internal readonly string KnownNameF;
    internal string SharedNameA;
    internal string SharedNameB;
    internal string SharedNameC;
    internal string SharedNameD;
    internal string SharedNameE;
    internal string SharedNameF;
    internal string SharedNameG;
    private bool preserveWhitespace;
    private string documentUri;
    private DocumentResources resources;
    private DomNode contextNode;

    /// <summary>
    /// The implementation field must be assigned first: the NameTable getter dereferences it, so
    /// reading NameTable earlier would fail on a null implementation.
    /// </summary>
    protected internal DomDocument(DomImplementation implementation)
    {
        XmlNameTable nameTable;
        this.implementation = implementation;
        nameTable = NameTable;
        DocumentNodeName = nameTable.Add("");
        KnownNameC = nameTable.Add("");
        KnownNameB = nameTable.Add("");
        KnownNameF = nameTable.Add("");
        KnownNameA = nameTable.Add("");
        KnownNameE = nameTable.Add("");
        SharedNameG = nameTable.Add("");
        SharedNameF = nameTable.Add("");
        SharedNameB = nameTable.Add("");
        SharedNameA = nameTable.Add("");
        SharedNameC = nameTable.Add("");
    }

    /// <summary>
    /// Delegates to the implementation, so every document created from one DomImplementation shares
    /// a single name table.
    /// </summary>
    internal XmlNameTable NameTable
    {
        get { return implementation.NameTable; }
    }

    /// <summary>
    /// Also shared through the implementation, so scopes pushed here affect every document using
    /// the same implementation until they are popped.
    /// </summary>
    public XmlNamespaceManager NamespaceManager
    {
        get { return implementation.NamespaceManager; }
    }

    public DocumentType DocumentType
    {
        get { return FindChild(NodeType.DocumentType) as DocumentType; }
    }

    public DomImplementation Implementation
    {
        get { return implementation; }
    }

    /// <summary>
    /// Looks only at direct children, in sibling order, and returns the first match or null;
    /// descendants deeper than one level are never examined.
    /// </summary>
    protected virtual DomNode FindChild(NodeType nodeType)
    {
        DomNode node = FirstChild;
        while (node != null)
        {
            if (node.NodeType == nodeType)
            {
                return node;
            }
            node = node.NextSibling;
        }
        return null;
    }

    /// <summary>
    /// Uses the explicit INodeIteratorFactory implementation, hence the cast, and returns only the
    /// first node the NameFilter accepts; any match that is not an Element, or no match at all,
    /// yields null.
    /// </summary>
    protected virtual Element FindElement(string name)
    {
        NodeIterator iterator = ((INodeIteratorFactory)this).CreateIterator(FirstChild, 1, new NameFilter(name), false);
        return iterator.NextNode() as Element;
    }

    public Element DocumentElement
    {
        get
        {
            // If FindElement finds no match for this name, the fallback is the first direct child
            // that is an element.
            Element element = FindElement("");
            if (element != null)
            {
                return element;
            }
            return FindChild(NodeType.Element) as Element;
        }
    }

    public Element CreateElement(string qualifiedName)
    {
        string prefix, localName;
        SplitName(qualifiedName, out prefix, out localName);
        // The namespace is passed as null, so an element made from just a qualified name has no
        // namespace.
        return CreateElement(prefix, localName, (string)null);
    }

    public virtual Element CreateElement(string prefix, string localName, string namespaceUri)
    {
        if (implementation.NodeFactory != null)
        {
            // A configured NodeFactory takes over element construction completely, so it can
            // return a specialised Element subclass.
            return implementation.NodeFactory.CreateElement(new QualifiedName(prefix, localName, namespaceUri, this), this);
        }
        return new Element(new QualifiedName(prefix, localName, namespaceUri, this), this);
    }

    public DocumentFragment CreateDocumentFragment()
    {
        return new DocumentFragment(this);
    }

    public TextNode CreateTextNode(string text)
    {
        return new TextNode(text, this);
    }

    public CommentNode CreateComment(string data)
    {
        return new CommentNode(data, this);
    }

    public CDataSection CreateCDataSection(string data)
    {
        return new CDataSection(data, this);
    }

    public ProcessingInstruction CreateProcessingInstruction(string target, string data)
    {
        return new ProcessingInstruction(target, data, this);
    }

    public AttributeNode CreateAttribute(string qualifiedName)
    {
        string prefix = string.Empty;
        string localName = string.Empty;
        string namespaceUri = string.Empty;
        SplitName(qualifiedName, out prefix, out localName);
        return CreateAttribute(prefix, localName, namespaceUri);
    }

    public AttributeNode CreateAttribute(string namespaceUri, string qualifiedName)
    {
        string prefix = string.Empty;
        string localName = string.Empty;
        SplitName(qualifiedName, out prefix, out localName);
        return CreateAttribute(prefix, localName, namespaceUri);
    }

    public AttributeNode CreateAttribute(string prefix, string localName, string namespaceUri)
    {
        // Unlike elements, attributes are always constructed here; the factory only contributes
        // per-name info through SetInfo.
        QualifiedName name = new QualifiedName(prefix, localName, namespaceUri, this);
        AttributeNode attribute = new AttributeNode(name, this);
        if (implementation.NodeFactory != null)
        {
            attribute.SetInfo(implementation.NodeFactory.GetAttributeInfo(name));
        }
        return attribute;
    }

    public WhitespaceNode CreateWhitespace(string text)
    {
        return new WhitespaceNode(text, this);
    }

    public DeclarationNode CreateXmlDeclaration(string version, string encoding, string standalone)
    {
        return new DeclarationNode(version, encoding, standalone, this);
    }

    public DocumentType CreateDocumentType(string name, string publicId, string systemId, string internalSubset)
    {
        return new DocumentType(name, publicId, systemId, internalSubset, this);
    }

    public IElementList GetElementsByTagName(string tagName)
    {
        return new ElementList(this, tagName);
    }

    public IElementList GetElementsByTagName(IEnumerable<string> tagNames)
    {
        return new ElementList(this, tagNames);
    }

    protected IElementList GetElementsByAnyAttribute(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        // Any selects elements matching at least one of the given attribute conditions, while
        // GetElementsByAllAttributes with All requires every condition to match.
        return new ElementList(this, attributes, AttributeFilterOptions.Any);
    }

    protected IElementList GetElementsByAllAttributes(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributes)
    {
        return new ElementList(this, attributes, AttributeFilterOptions.All);
    }

    public DomNode ImportNode(DomNode node, bool deep)
    {
        node.CloneNode(deep);
        node.SetOwnerDocument(this);
        return node;
    }

    public Element CreateElement(string namespaceUri, string qualifiedName)
    {
        string prefix, localName;
        SplitName(qualifiedName, out prefix, out localName);
        // The prefix mapping exists only while the element is being created: the scope is pushed
        // just before creation and popped right after.
        NamespaceManager.PushScope();
        NamespaceManager.AddNamespace(prefix, namespaceUri);
        Element element = CreateElement(prefix, localName, namespaceUri);
        NamespaceManager.PopScope();
        return element;
    }

    public AttributeNode CreateAttributeNS(string namespaceUri, string qualifiedName)
    {
        string prefix, localName;
        SplitName(qualifiedName, out prefix, out localName);
        return CreateAttribute(prefix, localName, namespaceUri);
    }

    public IElementList GetElementsByTagName(string localName, string namespaceUri)
    {
        return new ElementList(this, localName, namespaceUri);
    }

    public Element GetElementById(string id)
    {
        // The walker comes from OwnerDocument's factory with this document as root, and the using
        // block disposes it once the first match, or null, has been read.
        using (TreeWalker walker = ((INodeIteratorFactory)OwnerDocument).CreateWalker(this, 1, new IdFilter(id), false))
        {
            return walker.NextNode() as Element;
        }
    }

    /// <summary>
    /// A declaration is recognised only when it is the very first child; otherwise this is null, so
    /// Version and Encoding read null and their setters do nothing.
    /// </summary>
    internal DeclarationNode Declaration
    {
        get { return FirstChild as DeclarationNode; }
    }

    public string SchemaLocation
    {
        get { return null; }
    }

    public string Version
    {
        get
        {
            DeclarationNode declaration = Declaration;
            if (declaration != null)
            {
                return declaration.Version;
            }
            return null;
        }
    }

    public bool Standalone
    {
        get
        {
            DeclarationNode declaration = Declaration;
            if (declaration != null)
            {
                return declaration.Standalone == "";
            }
            return false;
        }
        set
        {
            DeclarationNode declaration = Declaration;
            if (declaration != null)
            {
                declaration.Standalone = value ? "" : "";
            }
        }
    }

    public string Encoding
    {
        get
        {
            DeclarationNode declaration = Declaration;
            if (declaration != null)
            {
                return declaration.Encoding;
            }
            return null;
        }
        set
        {
            DeclarationNode declaration = Declaration;
            if (declaration != null)
            {
                declaration.Encoding = value;
            }
        }
    }

    public bool PreserveWhitespace
    {
        get { return preserveWhitespace; }
        set { preserveWhitespace = value; }
    }

    public string DocumentUri
    {
        get { return documentUri; }
        internal set { documentUri = value; }
    }

    /// <summary>
    /// Created lazily on first access and cached, so every later call returns the same
    /// DocumentResources instance.
    /// </summary>
    public DocumentResources Resources
    {
        get
        {
            if (resources == null)
            {
                resources = new DocumentResources();
            }
            return resources;
        }
    }

    public virtual void Normalize()
    {
    }

    /// <summary>
    /// The base URI is simply the document URI, which stays null until it is set internally, for
    /// example by CloneNode.
    /// </summary>
    public override string BaseUri
    {
        get { return documentUri; }
    }

    public override string NodeName
    {
        get { return DocumentNodeName; }
    }

    public override NodeType NodeType
    {
        get { return NodeType.Document; }
    }

    /// <summary>
    /// Builds a fresh document through Implementation.CreateDocument from this document's
    /// namespace, name and document type, and carries over only the DocumentUri.
    /// </summary>
    public override DomNode CloneNode(bool deep)
    {
        DomDocument clone = Implementation.CreateDocument(NamespaceUri, NodeName, DocumentType);
        clone.DocumentUri = DocumentUri;
        return clone;
    }

    /// <summary>
    /// Implemented explicitly, so callers reach these factories only through an
    /// INodeIteratorFactory reference, as FindElement and GetElementById do.
    /// </summary>
    NodeIterator INodeIteratorFactory.CreateIterator(DomNode root, int whatToShow, INodeFilter filter, bool expandEntities)
    {
        return new DocumentNodeIterator(root, whatToShow, filter, expandEntities);
    }

    TreeWalker INodeIteratorFactory.CreateWalker(DomNode root, int whatToShow, INodeFilter filter, bool expandEntities)
    {
        return new DocumentTreeWalker(root, whatToShow, filter, expandEntities);
    }

    internal override DomNode ContextNode
    {
        get { return contextNode; }
        set { contextNode = value; }
    }

    /// <summary>
    /// Always returns null; the explicit INamedItemSource member below forwards to this method.
    /// </summary>
    public NamedItem GetNamedItem(string name)
    {
        return null;
    }

    NamedItem INamedItemSource.GetNamedItem(string name)
    {
        return this.GetNamedItem(name);
    }
}
